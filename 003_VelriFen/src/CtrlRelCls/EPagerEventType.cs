/*
 * Pager event kinds, 0 to 4: page or record count and current-position changes, plus a general
 * event.
 */
using System.Windows.Forms;
namespace VelriFen.CtrlRelCls
{
    public enum EPagerEventType: int
    {
        PageCountChange = 0,
        PageCurrentChange = 1,
        RecordCountChange = 2,
        RecordCurrentChange = 3,
        GeneralEvent = 4
    }
}
