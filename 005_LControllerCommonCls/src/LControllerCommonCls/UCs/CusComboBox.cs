using System.Windows.Forms;

namespace LControllerCommonCls.UCs
{
    /// <summary>
    /// The combo box of the settings panels (006); they use only what ComboBox gives, and a tag
    /// "Cnt/..." binds it to memory like any combo box.
    /// </summary>
    public class CusComboBox : ComboBox
    {
    }
}
