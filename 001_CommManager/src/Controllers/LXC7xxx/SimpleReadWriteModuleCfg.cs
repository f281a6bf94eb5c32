/*
 * Runs a one-shot Modbus read or write of a control's ExAddrs when it is clicked, through link
 * objects taken from the Spring context. The click validates when UIVali is set, lets the base
 * handler run, then sends copies of the addresses. The reply comes back to ReadWritePostProcessor,
 * which records the command, result and reply in fields. For a read it also stores the data into
 * memory and broadcasts the change, and in every case it reports success or failure in a message
 * box.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using VelriFen.ModbusBase;
using VelriFen.WorkFlow;
using System.Linq;
using CommManager.CusCls;

namespace CommManager.Controllers.LXC7xxx
{
    public class SimpleReadWriteModuleCfg : VelriFen.ControllerFrame.Controllers.ControlClickCon
    {
        protected LinkModel linkModel = null;
        protected LinkModelOftenLogic linkModelOftenLogic = null;

        /// <summary>
        /// Last command, result and reply seen by GetRetCmdInfo. The result starts as ERROR, so a
        /// reply too short to parse, with no earlier reply, is reported as a failure.
        /// </summary>
        protected ModbusHostCmd cmd = null;
        protected EModbusCmdResult result = EModbusCmdResult.ERROR;
        protected ModbusSlaveCmd retCmd = null;

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
        }
        public virtual LinkModel LinkModel
        {
            get
            {
                // Resolved from the Spring context on first use and then cached. It stays null
                // while the context lacks an object of that name, and a value set through the
                // setter is used without any lookup.
                if (linkModel == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;
                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }
        }

        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            Hashtable ht = ctrlDics[sender];
            if (ht.Contains("UIVali"))
            {
                // A failed validation stops the click before the base handler or any command runs.
                if (!UIValidateMan.Validate(ht, false)) return;
            }

            base.ControlClickCon_Click(sender, e);
            // The command is a write when commandName is WriteSimpleCfg and a read otherwise.
            ReadWriteActionExAddrs(ReadWritePostProcessor, ctrlDics[sender], commandName == "WriteSimpleCfg");
        }

        protected virtual void ReadWritePostProcessor(object para, object retPara)
        {
            GetRetCmdInfo(para, retPara);
            if (commandName == "ReadSimpleCfg")
            {
                List<MemAddress> exAddrs = (para as Hashtable)["ExAddrs"] as List<MemAddress>;
                ReadResult2MemAndBroad(exAddrs, retPara);
            }
            LinkModelOftenLogic.GeneralSuccessFailMsgBox(this.result == EModbusCmdResult.OK, para as Hashtable, "", "", 500);
        }

        protected void ReadWriteActionExAddrs(afterProcess afterProcessor, object para, bool bWrite = true)
        {
            Hashtable ht = para as Hashtable;
            List<MemAddress> exAddrs = ht["ExAddrs"] as List<MemAddress>;
            List<MemAddress> copyExAddrs = this.UIElePsr.CopyLsAddrs(exAddrs);
            // With no addresses nothing is sent and no result message appears.
            if (copyExAddrs.Count <= 0) return;
            LinkModelOftenLogic.SendCommonModbusReadWriteCmds(
                LinkModel, copyExAddrs, afterProcessor.Invoke, bWrite, ht, -1);
        }

        protected virtual void GetRetCmdInfo(object para, object retPara)
        {
            object[] ret = (object[])retPara;
            // A reply with fewer than three items leaves the fields as an earlier reply set them.
            if (ret.Length < 3) return;
            cmd = (ModbusHostCmd)ret[0];
            result = (EModbusCmdResult)ret[1];
            retCmd = (ModbusSlaveCmd)ret[2];
        }

        protected virtual void ReadResult2MemAndBroad(object para, object retPara)
        {
            GetRetCmdInfo(para, retPara);
            if (this.result == EModbusCmdResult.OK)
            {
                List<MemAddress> exAddrs = para as List<MemAddress>;
                string curMemName = "MemRemote";
                // The memory name comes from the first address; MemRemote is used when the list is
                // absent or empty.
                if (exAddrs != null && exAddrs.Count > 0) curMemName = exAddrs[0].MemName;
                //应答放数据
                int i = 0;
                ulong[] vals = CCommon.ushortLs2ulongLs(retCmd.addrCnt.ToList()).ToArray();
                // The reply's registers are split across the sub-commands in order. With
                // sub-command counts 4 and 6, the first writes vals[0..3] at its address and the
                // second writes vals[4..9] at its own.
                foreach (ModbusHostCmd cmdSub in cmd.lsSubCmd)
                {
                    Mems.SetAlignmentValues(curMemName, (int)cmdSub.memAddr, vals, i, (int)cmdSub.rwCountOrCnt);
                    i += cmdSub.rwCountOrCnt;
                }
                SendMemChangeMsg(UIElePsr.ConsMmRangeFromMemAddr(exAddrs), null);
            }
        }
    }
}
