/*
 * Reads a device's configuration in chunks when a registered toolbar item is clicked. The click
 * collects the addresses configured for that item: optional version and permission units first,
 * then delayed extended addresses. It copies and presorts them, then splits them into groups by
 * lenPerRead. Only the first group's read command is sent from the click. Each reply is handled on
 * the UI thread, which writes the values into "MemFlash" and sends the next group, so the chain
 * runs one group at a time. A reading flag and a filter object stay registered from the click
 * until the chain finishes, fails, is cancelled or throws. A progress form shared across the chain
 * shows one bar segment per group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.LittleDB.MemDB;
using VelriFen.WorkFlow;
using VelriFen.ModbusBase;
using VelriFen.Globals;
using VelriFen.Frms;


namespace CommManager.Controllers.LXC7xxx
{
    /// <summary>
    /// 执行读配置的控制器
    /// </summary>
    public class ReadCfgCon : ControllerBase
    {
        /// <summary>
        /// 地址段分块读取时每次读取的长度
        /// </summary>
        protected int lenPerRead = 350;

        /// <summary>
        /// 读取进度窗体
        /// </summary>
        private FrmProgress prgress;

        /// <summary>
        /// 链接模型
        /// </summary>
        protected CusCls.LinkModel linkModel = null;
        /// <summary>
        /// Resolved lazily from the SpringIoc context on the first get if not already set; returns
        /// null when neither a setter value nor a "LinkModel" context entry exists.
        /// </summary>
        public virtual CusCls.LinkModel LinkModel
        {
            get
            {
                if (linkModel == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as CusCls.LinkModel;
                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }

        protected CusCls.LinkModelOftenLogic linkModelOftenLogic = null;
        /// <summary>
        /// Resolved the same lazy way as LinkModel, from the "LinkModelOftenLogic" context entry.
        /// </summary>
        public virtual CusCls.LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as CusCls.LinkModelOftenLogic;
                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }
        }

        /// <summary>
        /// 添加控件
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="ctrlDic"></param>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);

            // Only ToolStripItem controls get the read click handler; other controls are only
            // registered with the base class.
            if (ctrl is ToolStripItem)
                (ctrl as ToolStripItem).Click += new EventHandler(ReadCfgCon_Click);
        }

        /// <summary>
        /// 移除控件
        /// </summary>
        /// <param name="ctrl"></param>
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            // Unsubscribing with a new delegate instance works because delegates compare equal by
            // target and method.
            if (ctrl is ToolStripItem)
                (ctrl as ToolStripItem).Click -= new EventHandler(ReadCfgCon_Click);
        }

        public override void Initial()
        {
            base.Initial();
            // If the key is missing or cannot be parsed, lenPerRead keeps the default of 350.
            int cfgLenPerRead;
            if (int.TryParse(env.AppCfg["单此读地址长度"], out cfgLenPerRead))
                lenPerRead = cfgLenPerRead;
        }

        /// <summary>
        /// 读取配置锁定，防止其他请求进入。只发出读取指令，其他不产生报文交换。
        /// 防止写配置时进行读取操作
        /// </summary>
        protected object readLockObj = new object();
        /// <summary>
        /// Toggles the read lock in two places: the "IsReadingCfg" memory flag with a refresh
        /// message, and readLockObj in LinkModel.filterObjs. The Contains checks keep the list free
        /// of duplicates, so repeated lock or unlock calls from the several exit paths have no
        /// extra effect.
        /// </summary>
        protected void ReadLock(bool bLock = false)
        {
            //设置标志位
            MemAddress memAddr = GetAddrFrmUIRef("IsReadingCfg");
            // If the UI reference is not mapped or Mems is null, the flag step is skipped but the
            // filter list is still updated.
            if (memAddr != null && Mems != null)
            {
                Mems.SetAlignmentOrBitLenValue(memAddr, (ulong)(bLock ? 1 : 0));
                //发送刷新界面消息
                SendMemChangeMsg(memAddr, null, null, null);
            }

            if (bLock)
            {
                if (!LinkModel.filterObjs.Contains(readLockObj))
                    LinkModel.filterObjs.Add(readLockObj);
            }
            else
            {
                if (LinkModel.filterObjs.Contains(readLockObj))
                    LinkModel.filterObjs.Remove(readLockObj);
            }
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        public void ReadCfgCon_Click(object sender, EventArgs e)
        {
            try
            {
                // The channel is opened before the lock is taken, so a failed Open ends in the
                // catch block, which still calls ReadLock(false).
                if (!LinkModel.DataChannel.IsOpened)
                    LinkModel.DataChannel.Open();

                //锁定写配置逻辑
                ReadLock(true);

                List<MemAddress> lsReadAddr = new List<MemAddress>();

                // Reset on every click; afterReadCfgFinishedOnFrm uses them to find the version
                // and password values by position in the first group's reply.
                VersionJudge = false;
                PermissionJudge = false;

                MemAddress mmVer = null, mmPmss = null;
                // ctrlDics[sender] is the property table passed to AddUIEle for this item.
                if (ctrlDics[sender].Contains("VersionJudge"))
                {
                    VersionJudge = true;
                    mmVer = (ctrlDics[sender]["VersionJudge"] as MemUnit).ToMemAddr();
                    lsReadAddr.Add(mmVer);
                }
                if (ctrlDics[sender].Contains("PermissionJudge"))
                {
                    PermissionJudge = true;
                    mmPmss = (ctrlDics[sender]["PermissionJudge"] as MemUnit).ToMemAddr();
                    lsReadAddr.Add(mmPmss);
                }

                //扩充了的延时地址一并读出
                lsReadAddr.AddRange(UIElePsr.ParseExAddrsDelay2LsAddrs(ctrlDics[sender]));

                // With nothing to read, the lock is released at once and no progress form is
                // shown.
                if (lsReadAddr.Count <= 0)
                {
                    ReadLock(false);
                    return;
                }

                //先copy，不影响UI内部的控件集合
                lsReadAddr = UIElePsr.CopyLsAddrs(lsReadAddr);

                //预排序
                LinkModelOftenLogic.ReadAddrsPreSort(lsReadAddr);

                //分发集合
                //  表内连续，满足距离要求。如果相邻的两个地址超过距离到要求则重新分组
                //  地址段大小为一定值，
                List<List<MemAddress>> readAddrs = LinkModelOftenLogic.AverageAddrsByLen(lsReadAddr, lenPerRead);

                int readIndex = 0;

                //show
                prgress = new FrmProgress();
                // Splits the bar evenly per group, with integer truncation. For example, with
                // Minimum 0, Maximum 100 and 3 groups, subBarVal is 33 and the fields are (0,32),
                // (33,65) and (66,100). The last field runs to Maximum so it absorbs the
                // remainder.
                int subBarVal = (int)((prgress.proBar.Maximum - prgress.proBar.Minimum) * 1.0 / readAddrs.Count);
                for (int i = 0; i < readAddrs.Count; i++)
                {
                    if (i != readAddrs.Count - 1)
                        prgress.barField.Add(new KeyValuePair<int, int>(i * subBarVal + prgress.proBar.Minimum, i * subBarVal + prgress.proBar.Minimum + subBarVal - 1));
                    else
                        prgress.barField.Add(new KeyValuePair<int, int>(i * subBarVal + prgress.proBar.Minimum, prgress.proBar.Maximum));
                }
                // Cancel sets the channel's cancel flag and closes the form.
                prgress.btnCancel.Click += new EventHandler(btnCancel_Click);
                prgress.lblHeader.ForeColor = Color.Black;
                prgress.lblHeader.Text = StrRes.GetString("正在读取配置......");
                prgress.StartPosition = FormStartPosition.CenterScreen;
                prgress.Show(env.MFrm);
                prgress.BringToFront();

                // readIndex is 0 here, so this starts the chain with the first group; later groups
                // are sent from afterReadCfgFinishedOnFrm.
                if (readIndex < readAddrs.Count)
                {
                    SendReadCmd(readAddrs, readIndex);
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup releases the lock before it is logged.
                ReadLock(false);
                Log.WriteLogWithTime("cusButton7_Click:" + ex.Message);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // bOpCanceled is set on the shared data channel, and prgress is cleared so the form is
            // not closed twice from here.
            LinkModel.DataChannel.bOpCanceled = true;
            if (prgress != null)
            {
                prgress.Close();
                prgress = null;
            }
        }

        /// <summary>
        /// 和HostCmd中的para一致
        /// </summary>
        protected string cmdActionLabel = "readCofig";
        /// <summary>
        /// 读取指令
        /// </summary>
        /// <param name="readAddrs"></param>
        /// <param name="readIndex"></param>
        protected void SendReadCmd(List<List<MemAddress>> readAddrs, int readIndex)
        {
            try
            {
                int tReadIndex = readIndex;
                // Advances the bar into the field of this group, which was built in
                // ReadCfgCon_Click.
                prgress.PerformField(tReadIndex);

                //构建命令byte
                ModbusHostCmd mobHostRead = LinkModel.MPTI.ConstructCmd(0x36, 0, 0, true);
                // cmdActionLabel tags the parent command through its para field.
                mobHostRead.para = cmdActionLabel;
                // The parent command built with zero address and length only groups the reads.
                // Each address of the group becomes one sub-command carrying its own Addr and Len.
                foreach (MemAddress ma in readAddrs[readIndex])
                    mobHostRead.lsSubCmd.Add(LinkModel.MPTI.ConstructCmd(0x36, (ushort)ma.Addr, (ushort)ma.Len, true));

                //构建消息
                CMsg rdMsg = new CMsg();
                rdMsg.MsgType = EMsgType.ComCmdNeedPostProccess;
                rdMsg.MsgContent = mobHostRead;
                rdMsg.PostProcessor = afterReadCfgFinished;
                // The whole group list and the current index travel with the message, so the
                // post-processor can send the next group.
                rdMsg.Para = new object[] { readAddrs, readIndex };

                //添加过滤对象
                rdMsg.FilterPara = readLockObj;

                // The reply arrives later through PostProcessor, that is, afterReadCfgFinished.
                LinkModel.ExeInstructionPrior(rdMsg);
            }
            catch (Exception ex)
            {
                // A failure while building or queuing the command releases the lock; the error
                // itself is not logged.
                ReadLock(false);
            }
        }

        /// <summary>
        /// 读取指令完成，后续处理，子线程中调
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        protected void afterReadCfgFinished(object para, object retPara)
        {
            // Marshals to the main form, because the handler updates the progress form and sends
            // memory change messages.
            InvokeAfterProcessOnMainForm(new afterProcess(afterReadCfgFinishedOnFrm), para, retPara);
        }

        //在UI线程中调
        protected void afterReadCfgFinishedOnFrm(object para, object retPara)
        {
            try
            {
                object[] retParas = (object[])retPara;
                // retPara is expected as [host command, result, slave command]; a shorter array
                // ends processing here.
                if (retParas.Length < 3)
                    return;
                ModbusHostCmd hostCmd = (ModbusHostCmd)retParas[0];
                EModbusCmdResult retState = (EModbusCmdResult)retParas[1];
                ModbusSlaveCmd slaveCmd = (ModbusSlaveCmd)retParas[2];
                if (retState == EModbusCmdResult.OK)
                {
                    int readIndex = (int)((object[])para)[1];
                    int readValQuePs = 0;

                    //将返回结果取出并复制到MemF中
                    ulong[] values = CCommon.ushortLs2ulongLs(slaveCmd.addrCnt.ToList()).ToArray();

                    // The version and permission addresses can only appear in the first group's
                    // reply.
                    if (readIndex == 0)
                    {
                        MemAddress mmVer = env.GeneralRefCon.GetAddrFrmUIRef("Module Version");
                        MemAddress mmPmss = env.GeneralRefCon.GetAddrFrmUIRef("Password status");

                        if (VersionJudge)
                            this.Mems.SetAlignmentOrBitLenValue(mmVer, values[0]);
                        if (PermissionJudge)
                        {
                            // The password value shifts position: it is values[1] after a version
                            // value, otherwise values[0].
                            if (VersionJudge)
                                this.Mems.SetAlignmentOrBitLenValue(mmPmss, values[1]);
                            else
                                this.Mems.SetAlignmentOrBitLenValue(mmPmss, values[0]);
                        }

                        // Both ranges are synced to the "OpenFileCon" controller when the context
                        // has one, or to null otherwise. The password status change is also
                        // broadcast.
                        List<MemRange> mmVerPmss = env.GeneralRefCon.UIElePsr.ConsMmRangeFromMemAddr(new List<MemAddress> { mmVer, mmPmss });
                        base.SendMemChangeMsgSync2Controller(mmVerPmss, SpringIoc.Cxt.ContainsObject("OpenFileCon") ? SpringIoc.Cxt["OpenFileCon"] as ControllerBase : null);
                        base.SendMemChangeMsg(mmPmss);
                    }

                    // Copies each sub-command's slice into "MemFlash" at its address, with
                    // readValQuePs walking through values. For example, sub-commands of lengths 4
                    // and 10 take values[0..3] and values[4..13].
                    foreach (ModbusHostCmd cmd in hostCmd.lsSubCmd)
                    {
                        Mems.SetAlignmentValues("MemFlash", (int)cmd.memAddr, values, readValQuePs, (int)cmd.rwCountOrCnt);
                        readValQuePs += cmd.rwCountOrCnt;
                    }

                    List<List<MemAddress>> readAddrs = ((object[])para)[0] as List<List<MemAddress>>;
                    readIndex++;
                    // Sends the next group, or finishes once the last group has been stored.
                    if (readIndex < readAddrs.Count)
                    {
                        SendReadCmd(readAddrs, readIndex);
                    }
                    else
                    {
                        //解锁写配置逻辑
                        ReadLock(false);

                        //显示配置参数,发送对应消息
                        base.SendMemChangeMsg(base.UIElePsr.ConsMmRange("MemFlash", 0, Mems["MemFlash"].Len - 1));

                        prgress.PerformField(readIndex);
                        prgress.lblHeader.Text = StrRes.GetString("读取配置成功!");
                        prgress.lblHeader.ForeColor = Color.Green;
                        prgress.lblHeader.Refresh();
                        // Blocks the UI thread for half a second so the success text stays visible
                        // before the form closes.
                        System.Threading.Thread.Sleep(500);
                        prgress.Close();
                    }
                }
                else if (retState != EModbusCmdResult.UserCanceled)
                {
                    // Every result other than OK or UserCanceled is reported as a failure in red
                    // after the lock is released.
                    ReadLock(false);

                    prgress.lblHeader.Text = StrRes.GetString("读取配置失败!");
                    prgress.lblHeader.ForeColor = Color.Red;
                    prgress.lblHeader.Refresh();
                    System.Threading.Thread.Sleep(500);
                    prgress.Close();
                }
                else if (retState == EModbusCmdResult.UserCanceled)
                {
                    // After a user cancel, the lock is released and the form is closed without a
                    // message.
                    ReadLock(false);
                    prgress.Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception while handling the reply still releases the lock.
                ReadLock(false);
            }
        }

        /// <summary>
        /// Set per click in ReadCfgCon_Click and read by the first-group handling in
        /// afterReadCfgFinishedOnFrm.
        /// </summary>
        private bool VersionJudge = false, PermissionJudge = false;
    }
}
