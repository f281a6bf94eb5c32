/*
 * Callback delegate taking a single Control.
 */
using System.Windows.Forms;

namespace VelriFen.Globals
{
    public delegate void FindControlCallBack(Control ctrl);
}
