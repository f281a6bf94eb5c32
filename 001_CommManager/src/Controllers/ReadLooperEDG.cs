/*
 * Modbus polling variant. ConsRemoteCmds turns the loop dictionary's addresses into read commands,
 * pairing each address with a function code by index. ComCmdResult handles each successful reply:
 * it writes into the memory named on the command and announces the changed range. The announcement
 * goes to the controllers listed in the message's Para3, or to all controllers when Para3 is
 * absent. Replies with any other result are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.LittleDB.MemDB;
using System.Collections;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame.MemBaseEx;
using CommManager.CusCls;

namespace CommManager.Controllers
{
    public class ReadLooperEDG : ReadLooperBase
    {
        protected override void ComCmdResult(CMsg msg, ModbusHostCmd cmd,
            EModbusCmdResult result, ModbusSlaveCmd retCmd)
        {
            byte funCode = cmd.fucCode;
            if (result == (EModbusCmdResult.OK))
            {
                {
                    string masterName = "MemRemote";
                    // para1 carries the memory name that ConsRemoteCmds put on the command;
                    // "MemRemote" is used when it is missing.
                    if (cmd.para1 != null) masterName = cmd.para1.ToString();
                    Mems.SetUshortValues(masterName,(int)cmd.memAddr,0, retCmd.addrCnt);
                    if (msg.Para3 != null)
                    {
                        List<string> namesToInform = CCommon.StrSplitToList(msg.Para3.ToString(), ",");
                        // An empty name list ends the handling without any announcement.
                        if (namesToInform == null || namesToInform.Count <= 0)
                            return;
                        {
                            foreach (string name in namesToInform)
                            {
                                // The range is inclusive: for memAddr 100 and a count of 10 it
                                // covers 100 to 109. Each listed name resolves to a container
                                // controller, or to null when the container does not hold it.
                                SendMemChangeMsgSync2Controller(new List<MemRange> { new MemRange(masterName, (int)cmd.memAddr, (int)(cmd.memAddr + cmd.rwCountOrCnt - 1)) },
                                    SpringIoc.Cxt.ContainsObject(name) ? SpringIoc.Cxt[name] as ControllerBase : null, null, msg.Para3);
                            }
                        }
                    }
                    else
                    {
                        // Without Para3, the change is announced with no target list.
                        SendMemChangeMsg(new List<MemRange> { new MemRange(masterName, (int)cmd.memAddr, (int)(cmd.memAddr + cmd.rwCountOrCnt - 1)) },
                            (List<object>)null,msg.Para3);
                    }
                }
            }
        }
        protected override void ConsRemoteCmds(Hashtable loopDic, List<MemAddress> addrs)
        {
            // Each call replaces the whole command table.
            tabCmds.Clear();
            //从loopDic中获取功能号
            Hashtable ht = loopDic;
            // Works on a copy, so ReadAddrsPreSort does not reorder the caller's list.
            addrs = UIElePsr.CopyLsAddrs(addrs);
            LinkModelOftenLogic.ReadAddrsPreSort(addrs);
            List<ushort> funCodes = UIElePsr.TryParseFunCodes(ht);
            //1.首先获取地址；
            if (addrs != null && addrs.Count > 0)
            {
                //2.通过连接对象构造读取命令；
                for (int ii = 0; ii < addrs.Count && ii < funCodes.Count; ii++)
                {
                    // The function code is truncated to a byte, and the address and length to
                    // ushort.
                    ModbusHostCmd cmdTmp = LinkModel.MPTI.ConstructCmd((byte)(funCodes[ii]),
                      (ushort)(addrs[ii].Addr), (ushort)(addrs[ii].Len), true, null);
                    cmdTmp.para1 = (addrs[ii].MemName);
                    tabCmds.Add(cmdTmp);
                }
            }
        }
    }
}
