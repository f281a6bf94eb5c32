/*
 * Delays writes from controls until their changes pause. Each ResetTimeCount call starts or
 * restarts a count for a control, and a System.Threading.Timer ticking every 500 ms advances all
 * counts. When a count reaches delayMS, the control is dropped from the table. The addresses
 * chosen by WriteAddrsIndexs in its Tag dictionary are then sent as one Modbus write, through the
 * LinkModelOftenLogic and LinkModel stored in that dictionary. Reset and tick both lock
 * timerCount, because the timer callback runs on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame;
using System.Threading;
using Spring.Context.Support;
using VelriFen.Globals;
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;
using Spring.Context;
using CommManager.CusCls;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame.MemBaseEx.ControllersLocal;
using VelriFen.ControllerFrame.Core;
using VelriFen.LittleDB.MemDB;

namespace CommManager.Controllers
{
    public class WriteDelayer : ControllerBase
    {
        protected System.Threading.Timer timerDelayCalib = null;
        /// <summary>
        /// With 500 ms ticks and a 1000 ms delay, a count goes 0, then 500, then 1000 and is sent.
        /// The write therefore leaves on the second tick after the last reset, 500 to 1000 ms
        /// later.
        /// </summary>
        protected int delayMS = 1000;
        /// <summary>
        /// Maps each pending control to the milliseconds counted since its last reset, in 500 ms
        /// steps.
        /// </summary>
        Dictionary<object, int> timerCount = new Dictionary<object, int>();
        private Dictionary<string, ulong> lastWriteValues = new Dictionary<string, ulong>();
        public override void Initial()
        {
            base.Initial();
            // Ticking starts only once Initial has run. The first tick comes after 500 ms, then
            // one every 500 ms.
            timerDelayCalib = new System.Threading.Timer(timerDelayCalib_Tick, null, 500, 500);
        }
        /// <summary>
        /// 怎么处理timerCount,添加key，还是对现有key进行重置
        /// </summary>
        /// <param name="obj"></param>
        public void ResetTimeCount(object obj)
        {
            lock (timerCount)
            {
                // Resetting an existing key to 0 pushes its write back, so a control that keeps
                // changing is sent only once the changes pause.
                if (timerCount.ContainsKey(obj))
                    timerCount[obj] = 0;
                else
                    timerCount.Add(obj, 0);
            }
        }
        private void timerDelayCalib_Tick(object sender)
        {
            lock (timerCount)
            {
                try
                {
                    // New counts are gathered in a separate dictionary, so timerCount is not
                    // modified while its keys are being enumerated.
                    Dictionary<object, int> retDic = new Dictionary<object, int>();
                    int tmp = 0;
                    IEnumerator ie = timerCount.Keys.GetEnumerator();
                    while (ie.MoveNext())
                    {
                        tmp = timerCount[ie.Current] + 500;
                        if (tmp < delayMS)
                        {
                            retDic[ie.Current] = tmp;
                        }
                        else//写数据信息
                        {
                            // A count of 0 marks an entry that reached delayMS; such entries are
                            // removed and written below.
                            retDic[ie.Current] = 0;
                        }
                    }
                    ie = retDic.Keys.GetEnumerator();
                    while (ie.MoveNext())
                    {
                        timerCount[ie.Current] = retDic[ie.Current];
                        if (retDic[ie.Current] == 0)
                        {
                            timerCount.Remove(ie.Current);
                            if (ie.Current is Control
                                && (ie.Current as Control).Tag is Hashtable)
                            {
                                Hashtable cntDic = (ie.Current as Control).Tag as Hashtable;
                                if (cntDic != null)
                                {
                                    // Only controls whose Tag is a Hashtable are written. Their
                                    // address list is parsed fresh on each send.
                                    List<MemAddress> lsAddrEx = UIElePsr.ParseAddrs(cntDic);
                                    if (cntDic.Contains("WriteAddrsIndexs")
                                        && cntDic.Contains("LinkModel")
                                        && cntDic["LinkModel"] is LinkModel
                                        && cntDic.Contains("LinkModelOftenLogic")
                                        && cntDic["LinkModelOftenLogic"] is LinkModelOftenLogic)
                                    {
                                        List<ulong> writeIndexs = null;
                                        // WriteAddrsIndexs is either a List<ulong> or a single
                                        // value whose text parses as ulong. For example, "2"
                                        // selects the third parsed address, and indexes past the
                                        // end are skipped.
                                        if (cntDic["WriteAddrsIndexs"] is List<ulong>)
                                            writeIndexs = cntDic["WriteAddrsIndexs"] as List<ulong>;
                                        else
                                        {
                                            ulong index = 0;
                                            if (ulong.TryParse(cntDic["WriteAddrsIndexs"].ToString(), out index))
                                                writeIndexs = new List<ulong>() { index };
                                        }
                                        // An unusable index setting or function code skips this
                                        // control. It has already been removed from timerCount, so
                                        // it is not retried.
                                        if (writeIndexs == null)
                                            continue;
                                        List<MemAddress> lsWriteAddrs = new List<MemAddress>();
                                        foreach (ulong ll in writeIndexs)
                                        {
                                            if ((int)ll < lsAddrEx.Count)
                                            {
                                                MemAddress ms = lsAddrEx[(int)ll].MakeACopy();
                                                lsWriteAddrs.Add(ms);
                                            }
                                        }
                                        byte functionCode = (byte)EOftenUsedModbusFunCode.NoFunCode;
                                        if (!UIElePsr.TryParseFunCode(cntDic, ref functionCode))
                                            continue;
                                        // Sends copies of the selected addresses as a write with
                                        // the dictionary's function code and no completion
                                        // callback.
                                        if (lsWriteAddrs.Count > 0)
                                        {
                                            (cntDic["LinkModelOftenLogic"] as LinkModelOftenLogic)
                                                .SendCommonModbusReadWriteCmds(
                                                cntDic["LinkModel"] as LinkModel,
                                                lsWriteAddrs, null, true, null, (int)functionCode);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
