/*
 * Contract for an object with an ID that supplies a DataTable schema and converts itself to a row.
 */
using System.Data;

namespace VelriFen.CtrlRelCls
{
   public interface IDataObjForDataGridView
    {
        string ID { get; set; }
        DataTable GetDtScheme();
        DataRow toDataRow(Globals.ResourceCulture res);
    }
}
