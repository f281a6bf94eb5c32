/*
 * Contract for applying styling to a DataGridView cell during formatting, chosen by column name.
 */
using System.Windows.Forms;

namespace VelriFen.CtrlRelCls
{
   public interface ICellClrCmpt
    {
       void SetCellStyle(DataGridViewCellFormattingEventArgs e, string colName);//更改样式的业务逻辑
    }
}
