using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ModbusBase;
using VelriFen.UCs;
using VelriFen.WorkFlow;

namespace CommManager.CusCls
{
    /// <summary>
    /// The read and write steps the controllers share, over LinkModel and its command queue:
    /// address lists are sorted and cut into blocks, sent as one combined read (0x36) or write
    /// (0x38 unless the caller names another code), and the replies are put into the device
    /// memory and announced. A post processor gets (para, retPara) with retPara as LinkModel
    /// returns it: { host command, EModbusCmdResult, reply } for one command, and a list form
    /// { commands, last result, last reply, results, replies } for a list of commands.
    /// </summary>
    public class LinkModelOftenLogic
    {
        protected CWorkEnvironment env = CWorkEnvRef.env;

        protected byte readFunCode = (byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_READ_CONFIGINFO_2;
        protected byte writeFunCode = 0x38;

        #region 地址排序与分段
        /// <summary>
        /// Registers an address takes: one for a single unit, Len for a run of units, and the
        /// words its bits span for a bit field.
        /// </summary>
        protected virtual int AddrWordLen(MemAddress ma)
        {
            if (ma.AddrType == MemAddress.AddressType.MultiAlignment)
                return ma.Len;
            if (ma.AddrType == MemAddress.AddressType.BitAlignment && ma.Len > 0)
                return (Math.Max(ma.BitAddr, 0) + ma.Len + 15) / 16;
            return 1;
        }

        /// <summary>
        /// Sorts in place: the memories keep the order in which they first appear, and inside each
        /// memory the addresses go up (bit addresses of one word by bit).
        /// </summary>
        public virtual void ReadAddrsPreSort(List<MemAddress> addrs)
        {
            List<string> memOrder = addrs.Select(a => a.MemName).Distinct().ToList();
            List<MemAddress> sorted = addrs.OrderBy(a => memOrder.IndexOf(a.MemName))
                .ThenBy(a => a.Addr).ThenBy(a => a.BitAddr).ToList();
            addrs.Clear();
            addrs.AddRange(sorted);
        }

        /// <summary>
        /// Cuts a sorted list into blocks of at most len registers each, one memory per block; a
        /// run of units longer than len is cut into pieces of len.
        /// </summary>
        public virtual List<List<MemAddress>> AverageAddrsByLen(List<MemAddress> addrs, int len)
        {
            List<List<MemAddress>> blocks = new List<List<MemAddress>>();
            List<MemAddress> cur = null;
            int curLen = 0;
            foreach (MemAddress ma in addrs)
            {
                List<MemAddress> pieces = new List<MemAddress>();
                if (ma.AddrType == MemAddress.AddressType.MultiAlignment && ma.Len > len)
                {
                    for (int start = 0; start < ma.Len; start += len)
                    {
                        MemAddress piece = ma.MakeACopy();
                        piece.Addr = ma.Addr + start;
                        piece.Len = Math.Min(len, ma.Len - start);
                        pieces.Add(piece);
                    }
                }
                else
                    pieces.Add(ma);
                foreach (MemAddress piece in pieces)
                {
                    int pieceLen = AddrWordLen(piece);
                    if (cur == null || cur[0].MemName != piece.MemName || curLen + pieceLen > len)
                    {
                        cur = new List<MemAddress>();
                        blocks.Add(cur);
                        curLen = 0;
                    }
                    cur.Add(piece);
                    curLen += pieceLen;
                }
            }
            return blocks;
        }
        #endregion

        #region 发送读写命令
        /// <summary>
        /// One command for the whole list, in ReadAddrsPreSort order: a read carries one sub-read
        /// per address, a write one sub-write per address with the values now in memory. The
        /// command's para holds the sorted list, so GeneralReadCnt2Mem finds where each reply
        /// word goes. funCode below 0 takes 0x36 for a read and 0x38 for a write.
        /// </summary>
        public virtual void SendCommonModbusReadWriteCmds(LinkModel linkModel, List<MemAddress> addrs,
            afterProcess postProcessor, bool bWrite, object para, int funCode = -1, bool bPrior = false)
        {
            CMsg msg = ConsReadWriteMsg(linkModel, addrs, postProcessor, bWrite, para, funCode);
            if (bPrior)
                linkModel.ExeInstructionPrior(msg);
            else
                linkModel.ExeInstruction(msg);
        }

        protected virtual CMsg ConsReadWriteMsg(LinkModel linkModel, List<MemAddress> addrs,
            afterProcess postProcessor, bool bWrite, object para, int funCode)
        {
            List<MemAddress> sorted = new List<MemAddress>(addrs);
            ReadAddrsPreSort(sorted);
            byte code = funCode >= 0 ? (byte)funCode : (bWrite ? writeFunCode : readFunCode);
            ModbusHostCmd cmd = linkModel.MPTI.ConstructCmd(code, 0, 0, true);
            cmd.para = sorted;
            foreach (MemAddress ma in sorted)
            {
                ushort wordLen = (ushort)AddrWordLen(ma);
                ModbusHostCmd sub = linkModel.MPTI.ConstructCmd(code, (ushort)ma.Addr, wordLen, true);
                if (bWrite)
                {
                    ulong[] vals = env.GeneralRefCon.Mems.GetAlignmentValues(ma.MemName, ma.Addr, wordLen);
                    sub.memCnt = vals.Select(v => (ushort)v).ToArray();
                }
                cmd.lsSubCmd.Add(sub);
            }
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.ComCmdNeedPostProccess;
            msg.MsgContent = cmd;
            msg.Para = para;
            msg.PostProcessor = postProcessor;
            return msg;
        }

        /// <summary>
        /// Reads or writes the "ExAddrs" of a control's dictionary, with its "ModbusFucCode" if
        /// it names one; the dictionary is the post processor's para.
        /// </summary>
        public virtual void ReadWriteActionExAddrs(LinkModel linkModel, afterProcess postProcessor, object para, bool bWrite)
        {
            Hashtable ctrlDic = para as Hashtable;
            List<MemAddress> exAddrs = env.GeneralRefCon.UIElePsr.CopyLsAddrs(ctrlDic["ExAddrs"] as List<MemAddress>);
            if (exAddrs.Count <= 0) return;
            byte funCode = 0;
            int code = env.GeneralRefCon.UIElePsr.TryParseFunCode(ctrlDic, ref funCode) ? funCode : -1;
            SendCommonModbusReadWriteCmds(linkModel, exAddrs, postProcessor, bWrite, ctrlDic, code);
        }

        /// <summary>
        /// After ReadWriteActionExAddrs: a read reply goes to memory and is announced, and the
        /// outcome is shown.
        /// </summary>
        public virtual void ReadWritePostProcessor(object para, object retPara)
        {
            GeneralReadCnt2MemBroadCast(para, retPara);
            GeneralSuccessFailMsgBox(GetCmdResult(para, retPara) == EModbusCmdResult.OK, para as Hashtable);
        }
        #endregion

        #region 处理应答
        /// <summary>
        /// False when retPara is not a LinkModel reply; result is then left as it was.
        /// </summary>
        public virtual bool GetCmdResult(object para, object retPara, ref EModbusCmdResult result)
        {
            object[] rets = retPara as object[];
            if (rets == null || rets.Length < 3 || !(rets[1] is EModbusCmdResult))
                return false;
            result = (EModbusCmdResult)rets[1];
            return true;
        }

        public virtual EModbusCmdResult GetCmdResult(object para, object retPara)
        {
            EModbusCmdResult result = EModbusCmdResult.ERROR;
            GetCmdResult(para, retPara, ref result);
            return result;
        }

        /// <summary>
        /// Pairs each sent command with its reply; empty when the exchange failed.
        /// </summary>
        protected virtual List<KeyValuePair<ModbusHostCmd, ModbusSlaveCmd>> GetReadReplies(object retPara)
        {
            List<KeyValuePair<ModbusHostCmd, ModbusSlaveCmd>> ret = new List<KeyValuePair<ModbusHostCmd, ModbusSlaveCmd>>();
            if (GetCmdResult(null, retPara) != EModbusCmdResult.OK)
                return ret;
            object[] rets = (object[])retPara;
            if (rets[0] is ModbusHostCmd)
                ret.Add(new KeyValuePair<ModbusHostCmd, ModbusSlaveCmd>((ModbusHostCmd)rets[0], rets[2] as ModbusSlaveCmd));
            else if (rets[0] is List<ModbusHostCmd> && rets.Length >= 5 && rets[4] is List<object>)
            {
                List<ModbusHostCmd> cmds = (List<ModbusHostCmd>)rets[0];
                List<object> replies = (List<object>)rets[4];
                for (int i = 0; i < cmds.Count && i < replies.Count; i++)
                    ret.Add(new KeyValuePair<ModbusHostCmd, ModbusSlaveCmd>(cmds[i], replies[i] as ModbusSlaveCmd));
            }
            return ret;
        }

        /// <summary>
        /// The addresses a read command filled: its sub-reads paired with the list in its para
        /// (or the caller's list), or for a plain read the memory named in its para1.
        /// </summary>
        protected virtual List<MemRange> ReplyToMem(ModbusHostCmd cmd, ModbusSlaveCmd reply, object para, bool bStore)
        {
            List<MemRange> ranges = new List<MemRange>();
            if (reply == null || reply.addrCnt == null)
                return ranges;
            MemsManager mems = env.GeneralRefCon.Mems;
            if (cmd.lsSubCmd.Count > 0)
            {
                List<MemAddress> addrs = (cmd.para as List<MemAddress>) ?? (para as List<MemAddress>);
                if (addrs == null)
                    return ranges;
                int pos = 0;
                for (int i = 0; i < cmd.lsSubCmd.Count && i < addrs.Count; i++)
                {
                    ModbusHostCmd sub = cmd.lsSubCmd[i];
                    if (bStore)
                        mems.SetUshortValues(addrs[i].MemName, sub.memAddr, 0, reply.addrCnt, pos, sub.rwCountOrCnt);
                    ranges.Add(new MemRange(addrs[i].MemName, sub.memAddr, sub.memAddr + sub.rwCountOrCnt - 1));
                    pos += sub.rwCountOrCnt;
                }
            }
            else if (cmd.para1 is string)
            {
                int len = Math.Min(cmd.rwCountOrCnt, reply.addrCnt.Length);
                if (bStore)
                    mems.SetUshortValues((string)cmd.para1, cmd.memAddr, 0, reply.addrCnt, 0, len);
                ranges.Add(new MemRange((string)cmd.para1, cmd.memAddr, cmd.memAddr + len - 1));
            }
            return ranges;
        }

        /// <summary>
        /// Puts the words of a successful read reply into the device memory.
        /// </summary>
        public virtual void GeneralReadCnt2Mem(object para, object retPara)
        {
            foreach (KeyValuePair<ModbusHostCmd, ModbusSlaveCmd> kv in GetReadReplies(retPara))
                ReplyToMem(kv.Key, kv.Value, para, true);
        }

        /// <summary>
        /// Announces the memory a successful read reply filled, so bound controls refresh.
        /// </summary>
        public virtual void GeneralReadCntBroadCast(object para, object retPara)
        {
            List<MemRange> ranges = new List<MemRange>();
            foreach (KeyValuePair<ModbusHostCmd, ModbusSlaveCmd> kv in GetReadReplies(retPara))
                ranges.AddRange(ReplyToMem(kv.Key, kv.Value, para, false));
            if (ranges.Count > 0)
                env.GeneralRefCon.SendMemChangeMsg(ranges);
        }

        public virtual void GeneralReadCnt2MemBroadCast(object para, object retPara)
        {
            GeneralReadCnt2Mem(para, retPara);
            GeneralReadCntBroadCast(para, retPara);
        }

        /// <summary>
        /// Tells the user how a command ended, in the main window's thread. The text is
        /// translated; empty text gives a general success or failure text. With showMs above 0 a
        /// note closes by itself after that many ms, otherwise a message box waits for OK.
        /// </summary>
        public virtual void GeneralSuccessFailMsgBox(bool bSuccess, Hashtable ctrlDic, string successStr = "",
            string failStr = "", int showMs = 0)
        {
            string text = bSuccess ? successStr : failStr;
            if (string.IsNullOrEmpty(text))
                text = bSuccess ? "操作成功。" : "操作失败。";
            text = env.StrRes.GetString(text);
            Form owner = env.MFrm;
            MethodInvoker show = delegate
            {
                if (showMs > 0)
                {
                    Form note = new Form();
                    note.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                    note.StartPosition = FormStartPosition.CenterScreen;
                    note.ShowInTaskbar = false;
                    note.Size = new Size(260, 90);
                    Label lbl = new Label();
                    lbl.Dock = DockStyle.Fill;
                    lbl.TextAlign = ContentAlignment.MiddleCenter;
                    lbl.ForeColor = bSuccess ? Color.Green : Color.Red;
                    lbl.Text = text;
                    note.Controls.Add(lbl);
                    System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
                    t.Interval = showMs;
                    t.Tick += delegate { t.Stop(); note.Close(); };
                    note.Show(owner);
                    t.Start();
                }
                else
                    MessageBox.Show(owner, text, "", MessageBoxButtons.OK,
                        bSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            };
            if (owner != null && owner.InvokeRequired)
                owner.Invoke(show);
            else
                show();
        }
        #endregion

        #region 密码状态与登录
        protected MemAddress PwdStatusAddr
        {
            get { return env.GeneralRefCon.GetAddrFrmUIRef("Password status"); }
        }

        /// <summary>
        /// Reads "Password status" from the controller into memory; postProcessor gets (para,
        /// the status as a short), -1 when the read failed.
        /// </summary>
        public virtual void GetPwdStatus(LinkModel linkModel, afterProcess postProcessor, object para,
            object filterObj = null, object para3 = null)
        {
            CMsg msg = ConsReadWriteMsg(linkModel, new List<MemAddress> { PwdStatusAddr.MakeACopy() },
                delegate(object p, object retPara)
                {
                    GeneralReadCnt2MemBroadCast(p, retPara);
                    short status = GetCmdResult(p, retPara) == EModbusCmdResult.OK ? GetBufferedPwdStatus() : (short)-1;
                    if (postProcessor != null)
                        postProcessor(para, status);
                }, false, null, -1);
            msg.FilterPara = filterObj;
            msg.Para3 = para3;
            linkModel.ExeInstructionPrior(msg);
        }

        /// <summary>
        /// GetPwdStatus that waits for the reply; call it off the link's own thread.
        /// </summary>
        public virtual short GetPwdStatus(LinkModel linkModel)
        {
            short status = -1;
            ManualResetEvent done = new ManualResetEvent(false);
            GetPwdStatus(linkModel, delegate(object para, object retPara)
            {
                status = (short)retPara;
                done.Set();
            }, null);
            done.WaitOne();
            return status;
        }

        /// <summary>
        /// The status last read into memory, -1 when there is none.
        /// </summary>
        public virtual short GetBufferedPwdStatus()
        {
            MemAddress addr = PwdStatusAddr;
            if (addr != null && env.GeneralRefCon.Mems.GetAlignmentOrBitLenValue(addr))
                return (short)addr.addrValue.u16;
            return -1;
        }

        /// <summary>
        /// Logs on with the password in memory: "Current password" (and its complement when the
        /// module has one) is written, then the status is read back. postProcessor gets (para,
        /// { EModbusCmdResult, the status as a ushort }).
        /// </summary>
        public virtual void LogonController(LinkModel linkModel, afterProcess postProcessor, object para)
        {
            List<MemAddress> pwdAddrs = new List<MemAddress>();
            foreach (string name in new string[] { "Current password", "Compliment of current password" })
            {
                MemAddress addr = env.GeneralRefCon.GetAddrFrmUIRef(name);
                if (addr != null)
                    pwdAddrs.Add(addr.MakeACopy());
            }
            SendCommonModbusReadWriteCmds(linkModel, pwdAddrs, delegate(object p, object retPara)
            {
                EModbusCmdResult result = GetCmdResult(p, retPara);
                short status = -1;
                if (result == EModbusCmdResult.OK)
                    status = GetPwdStatus(linkModel);
                if (status < 0 && result == EModbusCmdResult.OK)
                    result = EModbusCmdResult.ERROR;
                postProcessor(para, new object[] { result, (ushort)(status < 0 ? 0 : status) });
            }, true, null, -1, true);
        }

        /// <summary>
        /// Reads "Module Version" and "Password status" into memory and announces them, so the
        /// configuration of that module version is switched to; then postProcessor runs.
        /// </summary>
        public virtual void GetModuleVerAndPwdForSwitchingAsyn(LinkModel linkModel, afterProcess postProcessor)
        {
            List<MemAddress> addrs = new List<MemAddress>();
            foreach (string name in new string[] { "Module Version", "Password status" })
            {
                MemAddress addr = env.GeneralRefCon.GetAddrFrmUIRef(name);
                if (addr != null)
                    addrs.Add(addr.MakeACopy());
            }
            if (addrs.Count <= 0) return;
            SendCommonModbusReadWriteCmds(linkModel, addrs, delegate(object para, object retPara)
            {
                GeneralReadCnt2MemBroadCast(para, retPara);
                if (postProcessor != null)
                    postProcessor(para, retPara);
            }, false, null);
        }
        #endregion

        #region 控件值存入配置文件
        /// <summary>
        /// The app config key a control keeps its value under ("DefaultTarValueCfgName").
        /// </summary>
        protected virtual string GetCfgName(Control ctrl)
        {
            Hashtable ctrlDic = env.UIControllerBinder.GetCtrlDic(ctrl);
            if (ctrlDic == null || !ctrlDic.Contains("DefaultTarValueCfgName"))
                return null;
            return ctrlDic["DefaultTarValueCfgName"].ToString();
        }

        /// <summary>
        /// Sets a numeric control from the app config; a value that does not parse or lies out
        /// of the control's range is ignored.
        /// </summary>
        public virtual void TryLoadControlCfgDataEach(Control ctrl)
        {
            string cfgName = GetCfgName(ctrl);
            if (string.IsNullOrEmpty(cfgName))
                return;
            string cfgValue = env.AppCfg.GetValue(cfgName);
            if (ctrl is NumericUpDown)
            {
                NumericUpDown ud = (NumericUpDown)ctrl;
                decimal v = 0;
                if (decimal.TryParse(cfgValue, out v) && v >= ud.Minimum && v <= ud.Maximum)
                    ud.Value = v;
            }
            else if (ctrl is CusTextBoxDouble)
            {
                CusTextBoxDouble cusTxt = (CusTextBoxDouble)ctrl;
                double v = 0;
                if (double.TryParse(cfgValue, out v) && v >= cusTxt.Min && v <= cusTxt.Max)
                    cusTxt.Value = v;
            }
        }

        public virtual void TrySaveControlCfgDataEach(Control ctrl)
        {
            string cfgName = GetCfgName(ctrl);
            if (string.IsNullOrEmpty(cfgName))
                return;
            if (ctrl is NumericUpDown)
                env.AppCfg.SetValue(cfgName, ((NumericUpDown)ctrl).Value.ToString());
            else if (ctrl is CusTextBoxDouble)
                env.AppCfg.SetValue(cfgName, ((CusTextBoxDouble)ctrl).Value.ToString());
        }
        #endregion
    }
}
