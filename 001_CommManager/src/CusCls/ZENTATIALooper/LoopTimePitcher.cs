/*
 * Returns the polling interval for a monitor loop. The first argument picks the COM (1), USB (2)
 * or DTU (any other value) interval from the application configuration. An optional Hashtable can
 * turn the timer off, multiply the interval or replace it with a fixed value. The configuration
 * object is resolved lazily from the Spring context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using Spring.Context;
using Spring.Context.Support;
using Spring.Objects.Factory;

namespace CommManager.CusCls.ZENTATIALooper
{
    public class LoopTimePitcher : IWorkAndRet
    {

        protected SimpleCfgFile appCfg = null;
        public virtual SimpleCfgFile AppCfg
        {
            get{
                // The configuration is looked up once in SpringIoc under AppCfg; a non-null value
                // set through the setter is kept as it is.
                if (appCfg == null &&SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("AppCfg"))
                 appCfg = SpringIoc.Cxt["AppCfg"] as SimpleCfgFile;

                return appCfg;
                }
            set { appCfg = value; }
        }
        #region IWorkAndRet 成员
        //param0: type:(1,2,3)
        //param1:param1.OpenTimer=0
        public object Work(params object[] paras)
        {
            // The default is 60 s, used when the configured value is missing or not positive.
            int retns = 60*1000;
            int param0 = 0;

            // Without an int first argument, the 60 s default is returned.
            if (paras.Length >= 1 && paras[0] is int)
            {
                param0 = (int)paras[0];
            }
            else
                return retns;

            if (param0 == 1)
                int.TryParse(AppCfg.GetValue("COM监控轮询时间"), out retns);
            else if (param0 == 2)
                int.TryParse(AppCfg.GetValue("USB监控轮询时间"), out retns);
            else
                int.TryParse(AppCfg.GetValue("DTU监控轮询时间"), out retns);
            // A failed TryParse sets retns to 0, so this check also covers a missing or
            // non-numeric setting.
            if (retns <= 0)
                retns = 60 * 1000;



            Hashtable param1;
            if (paras.Length >= 2 && paras[1] is Hashtable)
                param1 = paras[1] as Hashtable;
            else
                return retns;

            // An OpenTimer value of 0 returns -1 before any other option is applied.
            if (param1 != null && param1.Contains("OpenTimer") && param1["OpenTimer"].ToString() == "0")
            {
                return -1;
            }

            //间隔采样次数
            if (param1 != null && param1.Contains("SampIntervalTimes"))
            {
                int times = 1;
                // SampIntervalTimes multiplies the interval, for example 5000 × 3 gives 15000;
                // values that are not numbers or not positive are ignored.
                if (int.TryParse(param1["SampIntervalTimes"].ToString(),out times) && times > 0)
                    retns *= times;
            }

            if (param1 != null && param1.Contains("AbsoluteTime"))
            {
               List<ulong> absoluteTimes = CCommon.ConvertStrList2ULongList(CCommon.StrSplitToList( param1["AbsoluteTime"].ToString(),","));
               // AbsoluteTime needs at least three comma-separated values. It then replaces the
               // result, including any multiplier, with the value at position 0, 1 or 2 according
               // to the type.
               if (absoluteTimes!=null && absoluteTimes.Count>=3)
               {
                  if (param0 == 1)
                      retns = (int)absoluteTimes[0];
                  else if (param0 == 2)
                      retns = (int)absoluteTimes[1];
                  else
                      retns = (int)absoluteTimes[2];
               }
            }
            return retns;
        }

        #endregion
    }
}
