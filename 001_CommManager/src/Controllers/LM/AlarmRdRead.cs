/*
 * Reads the controller's alarm history into a pageable grid in batches, and clears it on command.
 * A read click loads the record length and per-channel batch size from AppCfg, raises the busy
 * flag and queues a request for the record count. Its reply, handled by afterAlertionsRetNo,
 * queues the first batch. Each batch reply goes through GeneralRefCon to afterAlertionsRetOnForm,
 * which checks each record's CRC, adds the good records to the grid and queues the next batch
 * until none are left. The busy flag is mirrored into a bound memory address. Clearing goes
 * through the SystemControlBtn object and empties the grid on an OK reply.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using VelriFen;
using VelriFen.ModbusBase;
using CommManager.CusCls;
using VelriFen.CtrlRelCls;
using VelriFen.UCs;
using CommManager.CusCls.AlertionHis;

namespace CommManager.Controllers.LM
{
    public class AlarmRdRead : ControlClickCon
    {

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is UCDGVPagableList)
            {
                // Grids are registered under their Name entry. The read and clear buttons find
                // theirs through a DgvName entry that must match it.
                if (ctrlDic.Contains("Name"))
                    dgvLss[ctrlDic["Name"].ToString()] = ctrl as UCDGVPagableList;
            }
        }

        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            base.ControlClickCon_Click(sender, e);

            // Command names other than these three do nothing here.
            switch (this.commandName)
            {
                case "ReadAlarm":
                    this.btnReadAlertion_Click(sender,e);
                    break;
                case "ClearAlarm":
                    this.btnClearHisAlarm_Click(sender, e);
                    break;
                case "CancelReadAlarm":
                    // Raises the cancel flag on the channel in use: the read in progress ends as
                    // UserCanceled, and the chain below stops there.
                    LinkModel.DataChannel.bOpCanceled = true;
                    break;

            }
        }

        protected Dictionary<string, UCDGVPagableList> dgvLss = new Dictionary<string, UCDGVPagableList>();

        protected CommManager.CusCls.LinkModel linkModel = null;
        protected LinkModelOftenLogic linkModelOftenLogic = null;

        /// <summary>
        /// Looked up in the SpringIoc context on first use and then cached. While the context lacks
        /// it, each get tries again and returns null. A value assigned through the setter is used
        /// instead of the lookup.
        /// </summary>
        public virtual CommManager.CusCls.LinkModel LinkModel
        {
            get
            {
                if (linkModel == null && SpringIoc.Cxt!=null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as CommManager.CusCls.LinkModel;
                return linkModel;
            }
            set { linkModel = value; }
        }
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                // Resolved and cached the same way as LinkModel.
                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;
                return linkModelOftenLogic;
            }
            set { linkModelOftenLogic = value; }
        }
        protected int eachReadCount = 4;
        /// <summary>
        /// 每次读取遗闻的个数
        /// </summary>
        public int EachReadCount
        {
            get
            {
                return eachReadCount;
            }
            set
            {
                eachReadCount = value;
            }
        }
        protected int recordLen = 93;
        /// <summary>
        /// 遗闻参数总长度包括上位机添加的部分
        /// </summary>
        public int RecordLen
        {
            get
            {
                return recordLen;
            }
            set
            {
                recordLen = value;
            }
        }
        protected string cmdActionLabel = "readHisAlertion";
        //读取遗闻的线程暂停标志，在DCC通道上进行
        protected bool bIsOpingAlarm = false;
        /// <summary>
        /// 读取遗闻的线程暂停标志，在DCC通道上进行
        /// </summary>
        public bool BIsOpingAlarm
        {
            get
            {
                return bIsOpingAlarm;
            }
            set
            {
                bIsOpingAlarm = value;
                // Besides storing the field, the flag is written as 1 or 0 into the memory address
                // bound to the bIsOpingAlarm name, and a change message is sent for that address.
                // With no bound address or no Mems, only the field changes.
                MemAddress addr = GetAddrFrmUIRef("bIsOpingAlarm");
                if (addr != null && Mems!=null)
                {
                    Mems.SetAlignmentOrBitLenValue(addr, (ulong)(value ? 1 : 0));
                    SendMemChangeMsg(addr, null, null, null);
                }
            }
        }

        protected void BtnState(bool bIsOpingAlarm)
        {
            IEnumerator itr = ctrlDics.Keys.GetEnumerator();
            while(itr.MoveNext())
            {
            }
        }

        #region 实现读取遗闻的接口

        private void btnReadAlertion_Click(object sender, EventArgs e)
        {
            try
            {
                Hashtable ctrlDic = null;
                if (ctrlDics.ContainsKey(sender))
                    ctrlDic = ctrlDics[sender];
                else
                    return;
                UCDGVPagableList dgv = null;
                if (ctrlDic.Contains("DgvName") && dgvLss.ContainsKey(ctrlDic["DgvName"].ToString()))
                    dgv = dgvLss[ctrlDic["DgvName"].ToString()];
                else
                    return;
                // int.TryParse stores 0 when a value is missing or does not parse, so these keys
                // replace the defaults of 93 and 4 at every read. The data channel index picks the
                // batch-size key: 1, 2 and 3 select the COM, USB and DTU keys, and any other index
                // keeps the last value.
                int.TryParse(env.AppCfg["事件日志参数长度"], out recordLen);
                if (LinkModel.DataChIndex == 1)
                {
                    int.TryParse(env.AppCfg["COM单次日志读取个数"], out eachReadCount);

                }
                else if (LinkModel.DataChIndex == 2)
                {
                    int.TryParse(env.AppCfg["USB单次日志读取个数"], out eachReadCount);

                }
                else if (LinkModel.DataChIndex == 3)
                {
                    int.TryParse(env.AppCfg["DTU单次日志读取个数"], out eachReadCount);

                }
                // The busy flag must be set before the first command is queued. Every failure path
                // later clears it, and so does a successful read that ends normally.
                BIsOpingAlarm = true;//暂停通道周期通讯功能
                // The grid is emptied first, so record numbering in afterAlertionsRetOnForm starts
                // again at 1.
                dgv.Clear();
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.ComCmdNeedPostProccess;
                ModbusHostCmd hostCmdA = LinkModel.MPTI.ConstructCmd((byte)MBFuncCode.ReadFileRecord, 0, 0, true, cmdActionLabel);
                hostCmdA.lsSubCmd.Add(LinkModel.MPTI.ConstructCmd((byte)MBFuncCode.ReadFileRecord, 0x6000, 2, true));//读告警历史记录总数量
                msg.MsgContent = hostCmdA;
                // The grid travels as the message parameter and comes back as para in each
                // post-processor, so no field has to hold it between steps.
                msg.Para = dgv;
                msg.PostProcessor = new afterProcess(afterAlertionsRetNo);
                LinkModel.ExeInstructionPrior(msg);
            }
            catch(Exception me)
            {
                env.LogWraper.WriteLogWithTime("btnReadLog_Click:" + me.Message);
            }
        }

        protected void afterAlertionsRetNo(object para, object retPara)
        {
            try
            {
                object[] parasA = retPara as object[];
                if (parasA.Length < 3)
                    return;
                EModbusCmdResult rest = (EModbusCmdResult)parasA[1];
                if (rest == EModbusCmdResult.OK)
                {
                    ModbusSlaveCmd scd = parasA[2] as ModbusSlaveCmd;
                    // The first two address words of the reply give the number of records left and
                    // the address to start at. Example: 10 records left with a batch size of 4
                    // makes the first batch ask for 4 records at that address.
                    int residueCount = scd.addrCnt[0];
                    int curStartAddr = scd.addrCnt[1];
                    ushort thisOpNum = (ushort)Math.Min(eachReadCount, residueCount);
                    CMsg msg = new CMsg();
                    msg.MsgType = EMsgType.ComCmdNeedPostProccess;
                    msg.MsgContent = LinkModel.MPTI.ConstructCmd((byte)0x39, (ushort)curStartAddr, thisOpNum, true, cmdActionLabel);
                    // The remaining count travels with the grid in the parameter array, so each
                    // reply can work out the next batch.
                    msg.Para = new object[] { residueCount, para };
                    msg.PostProcessor = new afterProcess(afterAlertionsRet);
                    LinkModel.ExeInstructionPrior(msg);
                }
                else
                {
                    BIsOpingAlarm = false;//恢复读取遗闻功能
                }
            }
            catch (Exception)
            {
            }
        }

        protected void afterAlertionsRet(object para, object retPara)
        {
            // The reply is passed to afterAlertionsRetOnForm through
            // GeneralRefCon.InvokeAfterProcessOnMainForm, the same route the clear reply takes
            // before it touches a grid.
            GeneralRefCon.InvokeAfterProcessOnMainForm(new afterProcess(afterAlertionsRetOnForm), para, retPara);
        }

        protected void afterAlertionsRetOnForm(object para, object retPara)
        {
            try
            {
                object[] parasA = para as object[];
                int residueCount = (int)parasA[0];
                UCDGVPagableList dgv = parasA[1] as UCDGVPagableList;
                object[] retParasA = retPara as object[];
                if (retParasA.Length < 3)
                    return;
                if (dgv.Tag == null || !(dgv.Tag is Hashtable))
                    return;
                ModbusHostCmd hCmd = (ModbusHostCmd)retParasA[0];
                EModbusCmdResult rest = (EModbusCmdResult)retParasA[1];
                if (rest == EModbusCmdResult.OK)
                {
                    List<ModbusSlaveCmd> lsRet = (List<ModbusSlaveCmd>)retParasA[2];
                    foreach (ModbusSlaveCmd scd in lsRet)//一响应报文中一般情况下只有一个ModbusSlaveCmd
                    {
                        // Each record takes recordLen*2 bytes after a 4-byte head. Example with
                        // recordLen 93: a 748-byte reply gives (748-4)/186 = 4 records, and
                        // integer division drops any partial trailing record.
                        int residueSubSegCount = (scd.byteCnt.Length - 4) / (recordLen * 2);
                        byte curLen = (byte)dgv.dataGridView1.Rows.Count;
                        for (int a = 0; a < residueSubSegCount; a++)
                        {
                            IAlertionRd nv = CCommon.MakeACopy(dgv.RecordObj) as IAlertionRd;
                            // Numbering continues from the rows already shown: with 8 rows, this
                            // batch gets 9, 10, 11 and 12. Both values are held as bytes.
                            nv.Xuhao = (byte)(curLen + 1 + a);
                            int startOnBsArr = a * (recordLen * 2) + 4;
                            ushort[] aSegU = CCommon.bsArrToUshortArr(scd.byteCnt, startOnBsArr, recordLen * 2);
                            // The last word of each record is compared with a CRC over its first
                            // recordLen-1 words. Only matching records are added, and the CRC word
                            // is not copied into AlertionPara. A failing record is skipped and the
                            // read goes on.
                            if (CCommon.GenCRCCode(aSegU, recordLen - 1) == aSegU[aSegU.Length - 1])
                            {
                                nv.AlertionPara = new ushort[(recordLen - 1)];
                                Array.Copy(aSegU, 0, nv.AlertionPara, 0, recordLen - 1);
                                dgv.AddObj(nv as IDataObjForDataGridView, true);
                            }
                        }
                    }
                    #region 如果当前报文未读取完毕，并且调整报文各参数成功，继续读取
                    // Reading walks downward, with the next start being the last start minus the
                    // count just requested. Example: 10 left at address 20 with batch size 4 asks
                    // for 4 at 20, then 4 at 16 with 6 left, then 2 at 12 with 2 left, and then
                    // none are left. Skipped records still count as read, and a negative next
                    // address also ends the read.
                    residueCount -= hCmd.rwCountOrCnt;
                    int curAddr = hCmd.memAddr - hCmd.rwCountOrCnt;
                    if (residueCount > 0 && curAddr >=0)//未读完，继续读取
                    {
                        ushort thisOpNum = (ushort)Math.Min(eachReadCount, residueCount);
                        CMsg msg = new CMsg();
                        msg.MsgType = EMsgType.ComCmdNeedPostProccess;
                        msg.MsgContent = LinkModel.MPTI.ConstructCmd((byte)0x39, (ushort)curAddr, thisOpNum, true);
                        msg.Para = new object[] { residueCount, dgv };
                        msg.PostProcessor = new afterProcess(afterAlertionsRet);
                        LinkModel.ExeInstructionPrior(msg);
                    }
                    else
                    {
                        BIsOpingAlarm = false;//恢复读取遗闻功能
                    }
                    #endregion
                }
                else
                {
                    BIsOpingAlarm = false;//恢复读取遗闻功能
                }
            }
            catch (Exception)
            {
                BIsOpingAlarm = false;//恢复读取遗闻功能
            }
        }
        #endregion

        #region 清除遗闻栏数据
        private void btnClearHisAlarm_Click(object sender, EventArgs e)
        {
            // Nothing happens when the context holds no SystemControlBtn. The clicked control's
            // Tag hashtable is passed on and comes back as para in the callbacks below.
            if (SpringIoc.Cxt.ContainsObject("SystemControlBtn"))
            {
                (SpringIoc.Cxt["SystemControlBtn"] as SystemControlBtn).SystemControlBtnDo((sender as Control).Tag as Hashtable, e, new afterProcess(AfterSendCmd));
            }
        }
        protected void AfterSendCmd(object para, object retPara)
        {
            GeneralRefCon.InvokeAfterProcessOnMainForm(new afterProcess(AfterSendCmdOnFrm), para, retPara);
        }
        protected void AfterSendCmdOnFrm(object para, object retPara)
        {
            object[] retParasA = retPara as object[];
            if (retParasA.Length < 3)
                return;
            ModbusHostCmd hCmd = (ModbusHostCmd)retParasA[0];
            EModbusCmdResult rest = (EModbusCmdResult)retParasA[1];
            Hashtable ul = para as Hashtable;
            if (rest == EModbusCmdResult.OK)
            {
                ModbusSlaveCmd scd = (ModbusSlaveCmd)retParasA[2];
                // Success is reported when byte 2 of the reply is 1. The grid named by DgvName is
                // emptied on any OK reply, whatever that byte holds.
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(scd.byteCnt[2] == (byte)1, ul);


                if (ul.Contains("DgvName") && dgvLss.ContainsKey(ul["DgvName"].ToString()))
                    dgvLss[ul["DgvName"].ToString()].Clear();
            }
            else if (rest == EModbusCmdResult.Break)
            {
                // A Break result shows a fixed disconnect message instead of the text configured
                // for the button.
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "与控制器的连接已断开。");
            }
            else
            {
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, ul);
            }
        }
        #endregion
    }
}
