/*
 * Writes the configuration values held in Mems to the device when an attached button or menu item
 * is clicked. After confirmation, the click handler raises a write lock, collects the addresses
 * the current permission allows (optionally with extra addresses placed in front), sorts them and
 * splits them into chunks by lenPerWrite. It then shows a progress form with one step per chunk.
 * Chunks go out one at a time: SendWriteCmd queues a prioritized batch for chunk i, and its
 * callback afterWritePreFinished sends chunk i+1 only after an OK result, so device replies drive
 * the chain. The cancel button sets the channel's cancel flag and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using CommManager.CusCls;
using System.Drawing;
using VelriFen.ModbusBase;
using VelriFen.Frms;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;


namespace CommManager.Controllers
{
    /// <summary>
    /// 写配置界面控制器
    /// </summary>
    public class WriteCfgCon : ControllerBase
    {
        /// <summary>
        /// Progress form for the running write; created on each click and closed by the callback,
        /// or closed and set to null by cancel.
        /// </summary>
        protected FrmProgress prgress;

        /// <summary>
        /// ToolStripItem is tested first because it does not derive from Control; any other Control
        /// gets the same click handler.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is ToolStripItem)
                (ctrl as ToolStripItem).Click += new EventHandler(WriteCfgCon_Click);
            else if (ctrl is Control)
                (ctrl as Control).Click += new EventHandler(WriteCfgCon_Click);
        }

        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is ToolStripItem)
                (ctrl as ToolStripItem).Click -= new EventHandler(WriteCfgCon_Click);
            else if (ctrl is Control)
                (ctrl as Control).Click -= new EventHandler(WriteCfgCon_Click);

        }

        protected LinkModel linkModel = null;
        public virtual LinkModel LinkModel
        {

            get
            {

                // The container is consulted only while the field is null, and the result is
                // cached.
                if (linkModel == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
                return linkModel;
            }
            set { linkModel = value; }
        }

        protected LinkModelOftenLogic linkModelOftenLogic = null;
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {

            get
            {

                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;
                return linkModelOftenLogic;
            }
            set { linkModelOftenLogic = value; }
        }

        /// <summary>
        /// Chunk size used to split addresses. Initial replaces it when the AppCfg value "单次写地址长度"
        /// parses as an int; a missing or non-numeric value keeps 350.
        /// </summary>
        protected int lenPerWrite = 350;//单次写数
        public override void Initial()
        {
            base.Initial();
            int parsedLen;
            if (int.TryParse(env.AppCfg["单次写地址长度"], out parsedLen))
                lenPerWrite = parsedLen;
        }

        /// <summary>
        /// Token placed in LinkModel.filterObjs while a write runs; every write batch also carries
        /// it as FilterPara.
        /// </summary>
        protected object writeLockObj = new object();
        /// <summary>
        /// Tag set on the para field of each write command.
        /// </summary>
        protected string cmdActionLabel = "writeCofig";
        /// <summary>
        /// 写配置锁,不能同时读取数据
        /// </summary>
        /// <param name="bLock"></param>
        protected void WriteLock(bool bLock = false)
        {
            // The memory flag is set to 1 or 0, and a change message is sent, only when the UI
            // reference resolves and Mems exists. The filter token below is updated in either
            // case.
            MemAddress isWriteCfgAddr = GetAddrFrmUIRef("IsWritingCfg");//写配置标志位
            if (isWriteCfgAddr != null && Mems != null)
            {
                Mems.SetAlignmentOrBitLenValue(isWriteCfgAddr, (ulong)(bLock ? 1 : 0));
                //必须发消息通知数据管理层其它控制器
                SendMemChangeMsg(isWriteCfgAddr);
            }
            if (bLock)
            {
                // The Contains checks keep the token from being added twice, or removed when it is
                // absent.
                if (LinkModel.filterObjs.Contains(writeLockObj) == false)                
                    LinkModel.filterObjs.Add(writeLockObj);                
            }
            else
            {
                if (LinkModel.filterObjs.Contains(writeLockObj))
                    LinkModel.filterObjs.Remove(writeLockObj);
            }

        }

        private void WriteCfgCon_Click(object sender, EventArgs e)
        {
            try
            {

                DialogResult res = MessageBox.Show(StrRes.GetString("Be Sure To Write"), StrRes.GetString("警告"), MessageBoxButtons.OKCancel);
                if (res != DialogResult.OK)
                    return;
                // The channel is opened, if needed, before the lock is raised.
                if (LinkModel.DataChannel.IsOpened == false)
                    LinkModel.DataChannel.Open();
            
                WriteLock(true);
                List<MemAddress> addrs = UIElePsr.ParseAddrs(ctrlDics[sender]);
                // Only addresses allowed by the current permission are kept; an empty result shows
                // a message and releases the lock before returning.
                addrs = UIElePsr.ParseExAddrsDependingPermission(ctrlDics[sender], Mems, false);//需读取的数据，必须隔控制项和显示项
                if (addrs.Count <= 0)
                {
                    LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "不具备写数据权限！", 500);
                    WriteLock(false);
                    return;
                }

                //断点扩充Addrs
                if ((ConfigFileManager.Current as ConfigFile).MemUnits.ContainsKey("WriteCfgExAddrsEnable"))
                {
                    // Extra addresses are used only when WriteCfgExAddrsEnable exists in the
                    // config, reads from Mems and is true, and the control's ExAddrsDelay2 entry
                    // names a List<object> in UICntDicRef.Dic.
                    MemAddress exAddressFlag = (ConfigFileManager.Current as ConfigFile).MemUnits["WriteCfgExAddrsEnable"].ToMemAddr();
                    if (Mems.GetAlignmentOrBitLenValue(exAddressFlag) && exAddressFlag.addrValue.b)
                    {
                        List<MemAddress> exAddress = null;
                        if (UICntDicRef.Dic != null && UICntDicRef.Dic.Contains(ctrlDics[sender]["ExAddrsDelay2"].ToString()) && UICntDicRef.Dic[ctrlDics[sender]["ExAddrsDelay2"].ToString()] is List<object>)
                        {
                            exAddress = UIElePsr.ParseAddrs(UICntDicRef.Dic[ctrlDics[sender]["ExAddrsDelay2"].ToString()] as List<object>);
                            if (exAddress != null && exAddress.Count > 0)
                            {
                                // The extra addresses come first, followed by the permitted ones;
                                // the sort below then reorders the whole list.
                                exAddress.AddRange(addrs);
                                addrs = exAddress;
                            }
                        }
                    }
                }


                LinkModelOftenLogic.ReadAddrsPreSort(addrs);//排序
                // Each inner list is one chunk and becomes one queued batch.
                List<List<MemAddress>> writeAddrs = LinkModelOftenLogic.AverageAddrsByLen(addrs, lenPerWrite);
                int writeIndex = 0;

                prgress = new FrmProgress();
                // Example: a bar from 0 to 100 with 3 chunks gives avgLen 33, so the steps are 33,
                // 66 and then the maximum of 100 for the last chunk, which absorbs the rounding
                // remainder.
                int avgLen = (int)((prgress.proBar.Maximum - prgress.proBar.Minimum) * 1.0 / writeAddrs.Count);
                for (int i = 0; i < writeAddrs.Count; i++)
                {
                    if (i != writeAddrs.Count - 1)
                        prgress.barField.Add(new KeyValuePair<int, int>(i, i * avgLen + prgress.proBar.Minimum + avgLen));
                    else
                        prgress.barField.Add(new KeyValuePair<int, int>(i, prgress.proBar.Maximum));
                }

                prgress.btnCancel.Click += new EventHandler(btnCancel_Click);
                prgress.lblHeader.ForeColor = Color.Black;
                prgress.lblHeader.Text = StrRes.GetString("正在写入配置......");
                prgress.StartPosition = FormStartPosition.CenterScreen;
                prgress.Show();

                // Defaults for the per-register write code and the closing code; the control's
                // first and second parsed codes override them in that order.
                byte funCode = 0x37;//写
                byte wFunCode = 0x38;

                List<ushort> funCodes = UIElePsr.TryParseFunCodes(ctrlDics[sender]);
                if (funCodes != null && funCodes.Count > 0)
                {
                    if(funCodes.Count > 0)
                        funCode = (byte)funCodes[0];
                    if (funCodes.Count > 1)
                        wFunCode = (byte)funCodes[1];
                }
                // Only the first chunk is sent here; each later chunk is sent from
                // afterWritePreFinished.
                if (writeIndex < writeAddrs.Count)
                    SendWriteCmd(writeAddrs, writeIndex, funCode, wFunCode);

            }
            catch (System.Exception ex)
            {
                WriteLock(false);
                Log.WriteLogWithTime("cusButton7_Click:" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one command per register of chunk writeIndex, moves the progress bar to that
        /// chunk's step, and queues the batch ahead of ordinary traffic with afterWritePreFinished
        /// as its callback.
        /// </summary>
        protected virtual void SendWriteCmd(List<List<MemAddress>> writeAddrs, int writeIndex, byte funCode, byte lastWFunCode)
        {
            try
            {
                int i = writeIndex;
                prgress.PerformField(i);
                byte singleOrMutiple = funCode;
                List<ModbusHostCmd> cmds = new List<ModbusHostCmd>();
                foreach (MemAddress item in writeAddrs[i])
                {
                    ulong[] vals = Mems.GetAlignmentValues(item);
                    // An item whose aligned values are missing, or whose value count differs from
                    // Len, produces no commands.
                    if (vals != null && vals.Length == item.Len)//强制转换须为对齐的
                    {
                        for (int j = 0; j < item.Len; j++)
                        {
                            // Example: an item at Addr 100 with Len 3 produces commands for
                            // registers 100, 101 and 102, each carrying one value from vals.
                            ModbusHostCmd cmd = LinkModel.MPTI.ConstructCmd(singleOrMutiple, (ushort)(item.Addr + j), (ushort)vals[j], true, item);
                            cmd.para = cmdActionLabel;
                            cmds.Add(cmd);
                            // The closing command is appended only after the last register of the
                            // last item of the last chunk, so the device receives it exactly once per write.
                            if (writeAddrs.Count == writeIndex + 1 && item == writeAddrs[i][writeAddrs[i].Count - 1] && j == item.Len - 1)//发送最后一条结尾指令
                            {
                                cmd = LinkModel.MPTI.ConstructCmd(lastWFunCode, 0, 0, true, item);//发送连续单个写结束
                                cmd.para = cmdActionLabel;
                                cmds.Add(cmd);
                            }                            
                        }
                    }
                }
                CMsg ogm = new CMsg();
                ogm.MsgType = EMsgType.ComCmdsOrdinal;
                ogm.MsgContent = cmds;
                ogm.PostProcessor = new afterProcess(afterWritePreFinished);
                // Para carries everything needed to rebuild the call for the next chunk, and the
                // callback reads it back in this order.
                ogm.Para = new object[] { writeAddrs, writeIndex, funCode, lastWFunCode };
                ogm.FilterPara = writeLockObj;
                LinkModel.ExeInstructionPrior(ogm);  
            }
            catch (System.Exception)
            {
                WriteLock(false);                
            }
            
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel sets the channel's cancel flag and closes the form; it does not release the
            // write lock itself.
            LinkModel.DataChannel.bOpCanceled = true;
            if (prgress != null)
            {
                prgress.Close();
                prgress = null;
            }
        }

        protected void afterWritePreFinished(object para, object retPara)
        {
            try
            {
                // retPara is read as an object[] with the command result at index 1; an array
                // shorter than three returns with no further step.
                object[] retF = (object[])retPara;
                if (retF.Length < 3)
                    return;
                EModbusCmdResult paraState = (EModbusCmdResult)(retF[1]);
                // OK moves the chain on or finishes it; Break only releases the lock and closes
                // the form; any other result shows the failure text first.
                if (paraState == EModbusCmdResult.OK)
                {
                    int index;
                    object[] paras = (object[])para;
                    List<List<MemAddress>> writeAddrs = paras[0] as List<List<MemAddress>>;
                    index = (int)paras[1];
                    byte funCode = (byte)paras[2];
                    byte wfunCode = (byte)paras[3];
                    index++;
                    // Example: with 3 chunks, the reply for index 2 raises index to 3, which ends
                    // the write, releases the lock and calls PerformField with 3.
                    if (index >= writeAddrs.Count)
                    {
                        WriteLock(false);
                        prgress.PerformField(index);
                        prgress.lblHeader.Text = StrRes.GetString("写入配置成功!");
                        prgress.lblHeader.ForeColor = Color.Green;
                        // The half-second pause keeps the result text visible before the form
                        // closes, and it blocks the thread running this callback.
                        Thread.Sleep(500);
                        prgress.Close();
                    }
                    else
                    {
                        SendWriteCmd(writeAddrs, index, funCode, wfunCode);
                    }
                }
                else if (paraState != EModbusCmdResult.Break)
                {
                    WriteLock(false);
                    prgress.lblHeader.Text = StrRes.GetString("写入配置失败!");
                    prgress.lblHeader.ForeColor = Color.Red;
                    Thread.Sleep(500);
                    prgress.Close();
                }
                else
                {                    
                    WriteLock(false);
                    prgress.Close();
                }

            }
            catch (System.Exception)
            {
                WriteLock(false);
            }
        }

    }
}
