/*
 * Reads a range of device memory in chunks when a bound UI element is clicked, and shows progress
 * in a dialog. The click handler expands the element's address list, sorts it, and splits it by
 * lenPerRead into groups. It fills the progress steps and sends only the first group. Each group's
 * completion callback runs on the main form, stores the data and sends the next group, so the
 * reads chain one after another. For the whole chain, readLockObj sits in LinkModel.filterObjs and
 * the "IsReadingCfg" memory flag is set; both are cleared on completion, failure, break or
 * exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using CommManager.CusCls;
using VelriFen.ControllerFrame;
using VelriFen.ModbusBase;
using VelriFen.WorkFlow;
using VelriFen.Frms;
using VelriFen.Globals;
using System.Resources;
namespace CommManager.Controllers
{
    /// <summary>
    /// Controller whose click handler reads device configuration one address group at a time
    /// through the shared LinkModel.
    /// </summary>
    public class ReadCfgCon : VelriFen.ControllerFrame.ControllerBase
    {
        /// <summary>
        /// Filled lazily by the LinkModel getter, unless the setter assigns it first.
        /// </summary>
        protected LinkModel linkModel = null;
        protected LinkModelOftenLogic linkModelOftenLogic = null;

      

        /// <summary>
        /// Replaced in Initial by the app config value "单此读地址长度" when that parses.
        /// </summary>
        protected int lenPerRead = 100;//单次读取数据的最大长度

        /// <summary>
        /// The same instance is added to LinkModel.filterObjs and sent as FilterPara on every read
        /// message, so it must stay a single object for the controller's lifetime.
        /// </summary>
        protected object readLockObj = new object();

        /// <summary>
        /// Stamped into para on every read command built by SendReadCmd.
        /// </summary>
        protected string cmdActionLabel = "readCofig";

      

        /// <summary>
        /// Progress dialog for the current read: created on each click, and closed and set to null
        /// by the cancel button.
        /// </summary>
        protected FrmProgress prgress;

        /// <summary>
        /// ToolStripItem is tested first because it is not a Control; either kind gets the same
        /// click handler.
        /// </summary>
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is ToolStripItem)
                (ctrl as ToolStripItem).Click += new EventHandler(ReadCfgCon_Click);
            else if (ctrl is Control)
                (ctrl as Control).Click += new EventHandler(ReadCfgCon_Click);
        }

        /// <summary>
        /// Unhooking with a new delegate works because delegates compare equal by target and
        /// method.
        /// </summary>
        public override void RemoveUIEle(Object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is ToolStripItem)
                (ctrl as ToolStripItem).Click -= new EventHandler(ReadCfgCon_Click);
            else if (ctrl is Control)
                (ctrl as Control).Click -= new EventHandler(ReadCfgCon_Click);
        }

        /// <summary>
        /// On first use, resolved from the SpringIoc context under the key "LinkModel" and cached;
        /// stays null if the context is missing or lacks that key.
        /// </summary>
        public virtual LinkModel LinkModel
        {
            get
            {
                if (linkModel == null && VelriFen.ControllerFrame.SpringIoc.Cxt != null
                    && VelriFen.ControllerFrame.SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = VelriFen.ControllerFrame.SpringIoc.Cxt["LinkModel"] as LinkModel;

                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }

        /// <summary>
        /// Resolved and cached like LinkModel, under the key "LinkModelOftenLogic".
        /// </summary>
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                if (linkModelOftenLogic == null && VelriFen.ControllerFrame.SpringIoc.Cxt != null
                    && VelriFen.ControllerFrame.SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = VelriFen.ControllerFrame.SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;

                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }
        }

        public override void Initial()
        {
            base.Initial();
            int cfgLenPerRead;
            // If the key is absent or not an integer, lenPerRead keeps its default of 100.
            if (Int32.TryParse(env.AppCfg["单此读地址长度"], out cfgLenPerRead))
                lenPerRead = cfgLenPerRead;
        }

        /// <summary>
        /// With true, sets the flag to 1 and adds readLockObj; with false, sets it to 0 and removes
        /// it. The Contains checks keep at most one entry, so repeated calls add no duplicates.
        /// </summary>
        protected void ReadLock(bool bLock = false)
        {
            MemAddress readLockAddr = GetAddrFrmUIRef("IsReadingCfg");
            // Without an "IsReadingCfg" UI reference or a memory set, only the filter list
            // changes.
            if (readLockAddr != null && Mems != null)
            {
                Mems.SetAlignmentOrBitLenValue(readLockAddr, (ulong)(bLock ? 1 : 0));
                SendMemChangeMsg(readLockAddr);
            }

            if (bLock)
            {
                if(!LinkModel.filterObjs.Contains(readLockObj))
                    LinkModel.filterObjs.Add(readLockObj);
            }
            else
            {
                if (LinkModel.filterObjs.Contains(readLockObj))
                    LinkModel.filterObjs.Remove(readLockObj);
            }
        }

        //按地址范围读取配置
        public void ReadCfgCon_Click(Object sender, EventArgs e)
        {
            try
            {
                // The channel is opened before locking, so an open failure goes to the catch with
                // no progress dialog shown.
                if (!LinkModel.DataChannel.IsOpened)
                    LinkModel.DataChannel.Open();

                ReadLock(true);

                List<MemAddress> memAddrs = new List<MemAddress>(); //所有读地址集合

                // ctrlDics[sender] is the dictionary registered for this control in AddUIEle.
                memAddrs.AddRange(UIElePsr.ParseExAddrsDelay2LsAddrs(ctrlDics[sender]));

                // Nothing to read: release the lock and return before any dialog appears.
                if (memAddrs.Count <= 0)
                {
                    ReadLock(false);
                    return;
                }

                memAddrs = UIElePsr.CopyLsAddrs(memAddrs);

                LinkModelOftenLogic.ReadAddrsPreSort(memAddrs);


                List<List<MemAddress>> afterGenerateMemAddrs;
                afterGenerateMemAddrs = LinkModelOftenLogic.AverageAddrsByLen(memAddrs, lenPerRead);


                int readCount = 0;

                prgress = new FrmProgress();
                // Gives each group an equal share of the bar. Example: range 0 to 100 with 4
                // groups gives avg 25, so steps 0→25, 1→50, 2→75 and 3→100; the last step is
                // pinned to Maximum so rounding can't leave the bar short.
                double avg = (prgress.proBar.Maximum - prgress.proBar.Minimum) * 1.0 / afterGenerateMemAddrs.Count;

                for (int i = 0; i < afterGenerateMemAddrs.Count; i++)
                {
                    if (i != afterGenerateMemAddrs.Count - 1)
                        prgress.barField.Add(new KeyValuePair<int, int>(i, (int)(i * avg + prgress.proBar.Minimum + avg)));
                    else
                        prgress.barField.Add(new KeyValuePair<int, int>(i, prgress.proBar.Maximum));
                }


                prgress.btnCancel.Click += new EventHandler(btnCancel_Click);

                prgress.lblHeader.ForeColor = Color.Black;
                prgress.lblHeader.Text = StrRes.GetString("正在读取配置......");
                prgress.StartPosition = FormStartPosition.CenterScreen;
                prgress.Show(env.MFrm);
                prgress.BringToFront();

                // Defaults to 55 unless the control's dictionary supplies a function code.
                byte funCode = 55;
                UIElePsr.TryParseFunCode(ctrlDics[sender], ref funCode);
                Label label_You_Dont_Remove = new Label();
                // readCount is still 0 here, so this sends the first group whenever one exists;
                // later groups are sent from afterReadCfgFinishedOnFrm.
                if (readCount < afterGenerateMemAddrs.Count)
                {
                    SendReadCmd(afterGenerateMemAddrs, readCount, funCode);
                }
            }
            catch (Exception ex)
            {
                // Any failure in setup releases the read lock.
                ReadLock(false);
                Log.WriteLogWithTime("cusButton7_Click:" + ex.Message);
            }
        }

        /// <summary>
        /// Marks the channel operation as cancelled and closes the dialog.
        /// </summary>
        void btnCancel_Click(object sender, EventArgs e)
        {
            LinkModel.DataChannel.bOpCanceled = true;

            if (prgress != null)
            {
                prgress.Close();
                prgress = null;
            }
        }

        //发送读取地址范围的命令
        protected virtual void SendReadCmd(List<List<MemAddress>> readAddrs, int readIndex, byte funCode)
        {
            // Builds one command per address in group readIndex, with Addr and Len cast to ushort,
            // and sends them all as one ordered message after moving the bar to that group's step.
            try
            {
                int readCount = readIndex;
                prgress.PerformField(readCount);
                List<ModbusHostCmd> hostCmds = new List<ModbusHostCmd>();
                foreach (MemAddress memAddr in readAddrs[readCount])
                {
                    ModbusHostCmd d = LinkModel.MPTI.ConstructCmd(funCode, (ushort)(memAddr.Addr), (ushort)(memAddr.Len), true, memAddr);
                    d.para = cmdActionLabel;
                    d.para1 = memAddr.MemName;
                    hostCmds.Add(d);
                }

                CMsg m = new CMsg();
                m.MsgType = EMsgType.ComCmdsOrdinal;
                m.MsgContent = hostCmds;
                m.PostProcessor = afterReadCfgFinished;

                // Index order matters: afterReadCfgFinishedOnFrm reads [0] as the group list, [1]
                // as the index and [2] as the function code.
                m.Para = new object[] { readAddrs, readIndex, funCode };
                m.FilterPara = readLockObj;

                // The reply comes back to afterReadCfgFinished through PostProcessor.
                LinkModel.ExeInstructionPrior(m);
            }
            catch (Exception ex)
            {
                ReadLock(false);
            }
        }

        protected void afterReadCfgFinished(object para, object retPara)
        {
            // Handed to the main form because the follow-up updates dialog controls.
            InvokeAfterProcessOnMainForm(afterReadCfgFinishedOnFrm, para, retPara);
        }

        protected void afterReadCfgFinishedOnFrm(object para, object retPara)
        {
            try
            {
                object[] param = (object[])retPara;
                // retPara must be an object array with at least 5 entries, where [1] is the
                // result; shorter arrays are ignored.
                if (param.Length < 5)
                    return;

                List<ModbusHostCmd> sndCmd = (List<ModbusHostCmd>)param[0];
                EModbusCmdResult result = (EModbusCmdResult)param[1];
                List<object> tipPara = (List<object>)param[4];

                if (result == EModbusCmdResult.OK)
                {
                    int readCount = (int)((object[])para)[1];
                    byte funCode = (byte)((object[])para)[2];
                    // The data for this group is stored before the next group is requested.
                    LinkModelOftenLogic.GeneralReadCnt2Mem(para, retPara);

                    List<List<MemAddress>> readAddrs = (((object[])para)[0]) as List<List<MemAddress>>;
                    readCount++;

                    // Example: with 3 groups, the callback for index 2 raises readCount to 3,
                    // which is not below 3, so the chain finishes.
                    if (readCount < readAddrs.Count)
                    {
                        SendReadCmd(readAddrs, readCount, funCode);
                    }
                    else
                    {
                        ReadLock(false);
                        // The change notice covers the whole memory of the last address in the
                        // last group, from 0 to Len-1.
                        string lastName = "memName";
                        if(readAddrs.Count > 0)
                        {
                            List<MemAddress> lastAddrSec = readAddrs[readAddrs.Count - 1];
                            lastName = lastAddrSec[lastAddrSec.Count - 1].MemName;
                        }
                        
                        SendMemChangeMsg(UIElePsr.ConsMmRange(lastName, 0, (Mems[lastName].Len - 1)));
                        prgress.PerformField(readCount);

                        prgress.lblHeader.Text = StrRes.GetString("读取配置成功!");
                        prgress.lblHeader.ForeColor = Color.Green;
                        prgress.lblHeader.Refresh();
                        // Blocks the UI thread for half a second so the success text stays visible
                        // before the dialog closes.
                        System.Threading.Thread.Sleep(500);
                        prgress.Close();
                    }
                }
                else if(result != EModbusCmdResult.Break)
                {
                    ReadLock(false);

                    prgress.lblHeader.Text = StrRes.GetString("读取配置失败!");
                    prgress.lblHeader.ForeColor = Color.Red;
                    prgress.lblHeader.Refresh();
                    System.Threading.Thread.Sleep(500);
                    prgress.Close();
                }
                else if (result == EModbusCmdResult.Break)
                {
                    // On Break the dialog simply closes, without a status message.
                    ReadLock(false);

                    prgress.Close();
                }

            }
            catch (Exception ex)
            {
                // Any error while handling a reply releases the read lock.
                ReadLock(false);
            }
        }
    }
}
