/*
 * Contract for collecting a list of strings from a control's settings hashtable.
 */
using System.Collections.Generic;
using System.Collections;

namespace VelriFen.ControllerFrame.MemBaseEx.Interface
{
    public interface IGetAlarmLst
    {
        List<string> GetAlrsFromCtrlDic( Hashtable ctrlDic );
    }
}
