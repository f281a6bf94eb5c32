/*
 * Lets an implementer be given, and report, the ID of the DTU currently being monitored.
 */
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using CommManager.CusCls.General;
using VelriFen.CtrlRelCls;
using VelriFen;
using VelriFen.UCs;
using VelriFen.Globals;
using VelriFen.ModbusBase;

namespace CommManager.CusCls.General
{
    public interface IDCCSetCurDTU
    {
        string curMonitorDTUID { set; get;}
    }
}
