/*
 * Works out the memory addresses a polling loop should read. It starts from the GlobalReadAddrs
 * entry in UICntDicRef.Dic. A Hashtable passed as the first argument can replace that list with
 * its own GlobalReadAddrs, and its ExAddrs are then appended. Without a Hashtable, the global list
 * is returned as it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame;
using WorkEnvironment = VelriFen.ControllerFrame.WorkEnvironment;

namespace CommManager.CusCls.ZENTATIALooper
{
    public class LoopAddrsPitcher : IWorkAndRet
    {
        #region IWorkAndRet 成员
//param0：param0.GlobalReadAddrs



        public object Work(params object[] paras)
        {
            List<MemAddress> retns = new List<MemAddress>();

            if (UICntDicRef.Dic.Contains("GlobalReadAddrs") && UICntDicRef.Dic["GlobalReadAddrs"] is List<object>)
            {
                retns = WorkEnvironment.CWorkEnvRef.env.GeneralRefCon.UIElePsr.AddrsObjLs2Addrs(UICntDicRef.Dic["GlobalReadAddrs"] as List<object>);
            }


            Hashtable param0;
            if (paras != null && paras.Length >= 1 && paras[0] is Hashtable)
                param0 = paras[0] as Hashtable;
            else
                return retns;

            // A GlobalReadAddrs key whose value is not a List<object> empties the list instead of
            // keeping the global one.
            if (param0.Contains("GlobalReadAddrs"))
            {
                if (param0["GlobalReadAddrs"] is List<object>)
                    retns = WorkEnvironment.CWorkEnvRef.env.GeneralRefCon.UIElePsr.AddrsObjLs2Addrs(param0["GlobalReadAddrs"] as List<object>);
                else
                    retns = new List<MemAddress>();
            }


            // A null conversion result becomes an empty list so that ExAddrs can still be
            // appended.
            if (retns == null) retns = new List<MemAddress>();

            // ExAddrs must be a List<MemAddress>; the as cast turns any other value into null
            // before AddRange.
            if (param0.Contains("ExAddrs"))
                retns.AddRange(param0["ExAddrs"] as List<MemAddress>);


            return retns;
        }

        #endregion
    }
}
