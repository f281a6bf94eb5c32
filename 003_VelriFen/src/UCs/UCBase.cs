using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// Base type of the user controls loaded from a DLL by type name and hosted on a tab page.
    /// </summary>
    public class UCBase : UserControl
    {
    }
}
