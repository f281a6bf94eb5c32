/*
 * Delegate for pager notifications carrying the sender and a PagerEventArgus.
 */
using System.Windows.Forms;


namespace VelriFen.CtrlRelCls
{
    public delegate void PagerEvent(object sender, PagerEventArgus e);
}
