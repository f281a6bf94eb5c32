/*
 * Reads a controller's fault history over Modbus in two exchanges and shows it in the form's grid.
 * btnReadAlertion_Click sends the first read with a DownDialog whose AfterDownEnd is
 * afterAlertionsRet. That handler loads the reply into the LmaAlertionRd held as the grid's
 * HisRdBaseObj and sends a second read, passing the CntrlDic entry named afterAlertionsRetOnForm
 * as its callback argument; that handler builds a record and refreshes the grid and buttons.
 * btnClearHisAlarm_Click writes a clear command asynchronously, then sends a read whose callback
 * argument is the AfterSendCmdOnFrm entry, which empties the grid. All steps share the grid entity
 * and the form's CntrlDic, so FRUI must be attached before any button handler runs.
 */
using System;
using System.Collections.Generic;
using VelriFen.Globals;
using VelriFen.Modbus;
using System.Collections;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame;
using VelriFen.Coding;
using CommManager.Frms.SmS;
using System.Windows.Forms;
using pictureView.Pic2D;
using CommManager.Frms.LXC7xxx;
using VelriFen.NetWork;
using CommManager.CusCls;
using VelriFen.ModbusBase;
using VelriFen.IUI;
using Spring.Context;
using VelriFen.EntityCommonClass;

namespace CommManager.Controllers.LM
{
    /// <summary>
    /// Each handler receives para as the sent ModbusHostCmd, whose CmdResult decides the branch,
    /// and retPara as the slave reply. LinkModel.Configs is indexed by entity type to get the
    /// Configs that builds read and write commands, and MPTI.ComCmd sends only the first command of
    /// each returned list.
    /// </summary>
    public class AlarmRdRead : VelriFen.ControllerFrame.Controllers.ControlClickCon
    {
        #region 变量/属性
        /// <summary>
        /// Supplies Configs, keyed by entity type, and CachedFmc, from which the address dictionary
        /// for a memory address config path is taken.
        /// </summary>
        public virtual LinkModel LinkModel { get; set; }
        /// <summary>
        /// Passed to GetReadCmds and GetWriteCmds as an extra argument, next to RecordLen in the
        /// read calls.
        /// </summary>
        public virtual LinkModelOftenLogic LinkModelOftenLogic { get; set; }

        /// <summary>
        /// 依用户情况，每次读条数
        /// 一次性读完，当前UI会非常难用
        /// </summary>
        public int EachReadCount { get; set; }
        /// <summary>
        /// Sent with the history reads and, under the simple config, used to find the marker word
        /// at index RecordLen*4-1; with RecordLen 3 that is word 11.
        /// </summary>
        public int RecordLen { get; set; }
        /// <summary>
        /// 用于界面初始化，接口的启停控制等处
        /// </summary>
        public bool BIsOpingAlarm { get { return true; } set { } }
        #endregion

        #region 程序实现

        /// <summary>
        /// 配置界面元素
        /// 
        /// 按钮会同步更改并不只是因为父类把界面元素的跨线程问题处理过了
        /// 
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="ctrlDic"></param>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            // BtnState later reads the button back from the form's CntrlDic under this same key.
            ctrlDic["btnReadAlertion"] = Ctrl.FindControlByName(((Control)ctrl), "btnReadAlertion");
        }
        /// <summary>
        /// Overridden with an empty body, so a click routed here does nothing.
        /// </summary>
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 界面加载时，便更改状态
        /// 界面加载时候状态变动，这时Infrastructure里面的为null
        /// </summary>
        /// <param name="bIsOpingAlarm"></param>
        protected void BtnState(bool bIsOpingAlarm)
        {
            // Returns with nothing changed when no form is attached yet.
            if (FRUI == null)
                return;
            ((Control)this.FRUI.CntrlDic["btnReadAlertion"]).Enabled = bIsOpingAlarm;

            // Unlike the button, the panel is searched for by name on each call instead of being
            // read from CntrlDic. Every caller in this class passes BIsOpingAlarm, whose getter
            // always returns true, so these calls enable both controls.
            TableLayoutPanel tblpnlAlertionOp = (TableLayoutPanel)Ctrl.FindControlByName(((Control)this.FRUI), "tblpnlAlertionOp");
            tblpnlAlertionOp.Enabled = bIsOpingAlarm;
        }

        /// <summary>
        /// 读全部故障记录，和读单条故障记录分开，主要是看着像两个需求，并且通讯流程不太一样
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadAlertion_Click(object sender, EventArgs e)
        {
            #region 重读历史记录标致
            //已经读出项计数归0
            DownDialog d = DownDialog.GetDownDialog(null, FRUI);
            // The grid's HisRdBaseObj is the LmaAlertionRd instance that every handler here reads
            // and fills.
            DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
            dgvw.HisRdBaseObj.ClearCachedKeys();
            // Saved so other code on the form can reach this dialog through the frmDownDialog
            // entry.
            this.FRUI.CntrlDic["frmDownDialog"] = d;
            LmaAlertionRd alertionRdMain = (LmaAlertionRd)dgvw.HisRdBaseObj;
            #endregion
            #region 故障记录页面呈现
            // The Configs is found by the runtime type of a fresh instance from getNewInstance, so
            // a subclass of LmaAlertionRd resolves to its own Configs.
            Configs LmaHisAlertionRd = LinkModel.Configs[((LmaAlertionRd)dgvw.HisRdBaseObj).getNewInstance().GetType()];
            // The second argument is 1 for this first read, 2 for the follow-up read and 0 in the
            // clear path; RecordLen and LinkModelOftenLogic go in as extra arguments.
            List<ModbusHostCmd> cmd = LmaHisAlertionRd.GetReadCmds(false, 1, null, new object[] { this.RecordLen, LinkModelOftenLogic });

            #endregion
            // Set before the dialog is handed to ComCmd, so afterAlertionsRet is attached when the
            // exchange ends.
            d.AfterDownEnd = afterAlertionsRet;
            // Stays true until afterAlertionsRet sets it back to false as its first step, on
            // success and failure alike.
            this.MPTI.TransRelAdapter.DisableTransRel = true;
            this.MPTI.ComCmd(cmd[0], d);
        }
        /// <summary>
        /// 读取故障记录成功返回记录的执行函数
        /// 这里结合改造的硬件及硬件协议否使用ModbusRecord
        /// </summary>
        /// <param name="para">执行命令后传递的参数</param>
        /// <param name="retPara">执行命令后返回的参数</param>
        protected void afterAlertionsRetNo(object para, object retPara)
        {
            #region 命令执行返回
            // Does the same as afterAlertionsRet, except that a failure only shows a message: the
            // DownDialog is not closed and BtnState is not called.
            ModbusHostCmd hc = (ModbusHostCmd)para;

            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;

            this.MPTI.TransRelAdapter.DisableTransRel = false;
            #endregion
            #region 发送成功
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                #region 重读历史记录标致
                //已经读出项计数归0
                DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
                dgvw.HisRdBaseObj.ClearCachedKeys();
                #endregion
                #region 故障记录页面呈现
                Configs LmaHisAlertionRd = LinkModel.Configs[((LmaAlertionRd)dgvw.HisRdBaseObj).getNewInstance().GetType()];
                LmaAlertionRd alertionRd = (LmaAlertionRd)dgvw.HisRdBaseObj;
                alertionRd.Mems.ResponseParas = hc.RelMems.SetValues;
                alertionRd.CacheMems = hc.RespondMemsStart;
                alertionRd.Mems2Entity.UnLockedGetValue(dgvw.HisRdBaseObj);
                alertionRd.FillHisParaInTmpMem();
                List<ModbusHostCmd> cmd = LmaHisAlertionRd.GetReadCmds(false, 2, null);
                #endregion
                this.MPTI.ComCmd(cmd[0], this.FRUI.CntrlDic["afterAlertionsRetOnForm"]);
            }
            #endregion
            #region 发送失败
            else
            {

                // Each listed failure result maps to one resource message; any result not listed
                // shows nothing.
                switch (hc.CmdResult)
                {
                    case EModbusCmdResult.BlockErr:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_BLOCK"));
                        break;
                    case EModbusCmdResult.CRCErr:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_CRC"));
                        break;
                    case EModbusCmdResult.NoData:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_NO_DATA"));
                        break;
                    case EModbusCmdResult.PermissionDeny:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_PERMISSION_DENY"));
                        break;
                    case EModbusCmdResult.UnSupportCMD:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_UN_SUPPORT_CMD"));
                        break;
                    case EModbusCmdResult.Error:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_OTHERS"));
                        break;
                    default:
                        break;
                }
            }
            #endregion
        }
        /// <summary>
        /// 读取故障记录成功返回记录的执行函数
        /// 这里
        /// </summary>
        /// <param name="para">执行命令后传递的参数</param>
        /// <param name="retPara">执行命令后返回的参数</param>
        protected void afterAlertionsRet(object para, object retPara)
        {
            #region 命令执行返回
            // para is the ModbusHostCmd that was sent and carries CmdResult; retPara is the reply.
            ModbusHostCmd hc = (ModbusHostCmd)para;

            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;

            this.MPTI.TransRelAdapter.DisableTransRel = false;
            #endregion
            #region 发送成功
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                #region 重读历史记录标致
                //已经读出项计数归0
                DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
                // Cached keys are cleared again so parsing this reply starts from an empty set.
                dgvw.HisRdBaseObj.ClearCachedKeys();
                #endregion
                #region 故障记录页面呈现
                // LmaHisAlertionRd is only used to build the second read; the entity itself is
                // filled from hc below.
                Configs LmaHisAlertionRd = LinkModel.Configs[((LmaAlertionRd)dgvw.HisRdBaseObj).getNewInstance().GetType()];
                LmaAlertionRd alertionRd = (LmaAlertionRd)dgvw.HisRdBaseObj;
                // The reply values and their start address are set on the entity before
                // UnLockedGetValue and FillHisParaInTmpMem run on it, so both work on this reply
                // rather than an older one.
                alertionRd.Mems.ResponseParas = hc.RelMems.SetValues;
                alertionRd.CacheMems = hc.RespondMemsStart;
                alertionRd.Mems2Entity.UnLockedGetValue(dgvw.HisRdBaseObj);
                alertionRd.FillHisParaInTmpMem();
                List<ModbusHostCmd> cmd = LmaHisAlertionRd.GetReadCmds(false, 2, null);
                #endregion
                // The dialog stays open; the second read's callback argument is whatever the form
                // stored under afterAlertionsRetOnForm.
                this.MPTI.ComCmd(cmd[0], this.FRUI.CntrlDic["afterAlertionsRetOnForm"]);
            }
            #endregion
            #region 发送失败
            else
            {
                // Fetched with the same arguments btnReadAlertion_Click used.
                DownDialog d = DownDialog.GetDownDialog(null, FRUI);
                // The buttons are re-enabled only when the dialog counted no record.
                if (d.RecordCounter == 0)
                {
                    BtnState(this.BIsOpingAlarm);
                } 
                switch (hc.CmdResult)
                {
                    case EModbusCmdResult.BlockErr:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_BLOCK"));
                        break;
                    case EModbusCmdResult.CRCErr:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_CRC"));
                        break;
                    case EModbusCmdResult.NoData:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_NO_DATA"));
                        break;
                    case EModbusCmdResult.PermissionDeny:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_PERMISSION_DENY"));
                        break;
                    case EModbusCmdResult.UnSupportCMD:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_UN_SUPPORT_CMD"));
                        break;
                    case EModbusCmdResult.Error:
                        BasicClassForInvoke.GrapWrongMessage(null, FRceDescp.ResourceRequest("COMM_ERROR_BECAUSE_OTHERS"));
                        break;
                    default:
                        break;
                }
                // On failure the dialog is closed and disposed here; on success this method leaves
                // it open.
                d.Close();
                d.Dispose();
            }
            #endregion
        }
        /// <summary>
        /// 读取故障记录成功返回记录的执行函数
        /// 弹出窗体
        /// </summary>
        /// <param name="para">执行命令后传递的参数</param>
        /// <param name="retPara">执行命令后返回的参数</param>
        protected void afterAlertionsRetOnForm(object para, object retPara)
        {
            #region 命令执行返回
            ModbusHostCmd hc = (ModbusHostCmd)para;
            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;
            #endregion
            #region 发送成功-解析结果-弹出窗体
            // Success and failure both end in BtnState, so the buttons are re-enabled whatever the
            // result; a failure shows no message here.
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                #region 解析
                DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
                LmaAlertionRd alertionRd = (LmaAlertionRd)dgvw.HisRdBaseObj;
                // The address dictionary is taken from the link model's cache by the entity's
                // MemAddressCfgPath, and its read parameters supply the record words below.
                CachedFacMemAddressReadMemUIDic fm = LinkModel.CachedFmc.GetFacMemAddressAndCreate<CachedFacMemAddressReadMemUIDic>(alertionRd.HisRdParas.MemAddressCfgPath);
                alertionRd.Mems.ResponseParas = hc.RelMems.SetValues;
                alertionRd.CacheMems = hc.RespondMemsStart;
                alertionRd.Mems2Entity.UnLockedGetValue(alertionRd);
                // With fewer than 4 words storagedCount is 0, the loop starts at -1 and builds no
                // record, and the grid is still reinitialised afterwards.
                alertionRd.FillHisParaInTmpMem();
                //每条记录的长度为
                ushort[] fmPara = fm.ReadParas.UIObjParas.ValuesToWord();

                // Each stored record takes four words, so 12 words give 3 records.
                ushort storagedCount = (ushort)(fmPara.Length / 4);
                
                //循环截取字内的为0的部分，然后再将各块拷贝到DataRow
                for (int xuhaoCount = (int)(storagedCount - 1); xuhaoCount >= 0; --xuhaoCount)
                {
                    //字内的位
                    int biLen = 16;
                    #region 特殊处理
                    // Applies only under the simple config, and only if the array has more than 3
                    // words and index RecordLen*4-1 exists: with RecordLen 3 and 12 words, index
                    // 11 is below 12 and passes.
                    if (LinkModel.LinkModelCfg.LinkModelLogicBase.BIsSimpleCfg)
                    {
                        if (fmPara.Length > 3 && (this.RecordLen * 4 - 1) < fmPara.Length)
                        {
                            // Only on the first pass, which has the highest record index. If that
                            // word already holds 16 the record is skipped by continue; otherwise
                            // its value becomes biLen for this record and the word is overwritten
                            // with 16.
                            if (xuhaoCount == storagedCount - 1)
                            {
                                biLen = fmPara[this.RecordLen * 4 - 1];
                                if (biLen != 16)
                                {
                                    fmPara[this.RecordLen * 4 - 1] = 16;
                                }
                                else
                                    continue;
                            }
                        }
                    }
                    #endregion


                    LmaAlertionRd amRd = (LmaAlertionRd)alertionRd.getNewInstance();
                    // Bits xuhaoCount*biLen up to (xuhaoCount+1)*biLen, and words from offset
                    // xuhaoCount*4, are cut out using the dictionary's InverseYkIndex; with 3
                    // records and biLen 16 the first pass takes bits 32 to 48 from word offset 8.
                    amRd.Mems = YkArrayExpand.SelfWordValues(fmPara, fm.InverseYkIndex, (xuhaoCount * biLen), ((xuhaoCount + 1) * biLen), xuhaoCount * 4);
                    amRd.Xuhao = (byte)(xuhaoCount + 1);
                    // For xuhaoCount 2, Xuhao is 3 and ID is "9" (2*4+1).
                    amRd.ID = (xuhaoCount * 4 + 1).ToString();
                    // A fourth FacMems word equal to 1 sets the frmLmaEditFaultMsg entry in
                    // CntrlDic to true; this method never sets it back.
                    if (amRd.FacMems[3]==1)
                        this.FRUI.CntrlDic["frmLmaEditFaultMsg"] = true;
                    // The loop ends after the first record it builds, so only the highest-indexed
                    // record not skipped is processed for each reply.
                    break;

                }
                // Runs after the loop even when no record was built.
                dgvw.InitializeRow();
                #endregion
                #region 弹出窗体
                BtnState(this.BIsOpingAlarm);
                #endregion
            }
            #endregion
            #region 发送已结束
            else
            {
                BtnState(this.BIsOpingAlarm);
            }
            #endregion
        }

        private void btnClearHisAlarm_Click(object sender, EventArgs e)
        {

            #region 故障记录页面呈现
            DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
            // The same Configs serves the clear write and the reread that follows.
            Configs myConfigs = LinkModel.Configs[((LmaAlertionRd)dgvw.HisRdBaseObj).getNewInstance().GetType()];
            LmaAlertionRd alertionRd = (LmaAlertionRd)dgvw.HisRdBaseObj;
            // GetValues runs on the entity before its Mems2Entity goes into GetWriteCmds.
            alertionRd.Mems2Entity.GetValues(alertionRd);
            List<ModbusHostCmd> cmd = myConfigs.GetWriteCmds(0, null, alertionRd.Mems2Entity, LinkModel.CachedFmc, new object[]{ LinkModelOftenLogic});
            #endregion
            Delgate_CommManager1Arg_Obj delgate_execCommand = this.MPTI.ComCmd;
            // EndInvoke completes the asynchronous call; any exception it rethrows is caught and
            // dropped, so a failed clear write shows no message.
            AsyncCallback callback = new AsyncCallback(
                (ar) =>
                {
                    try
                    {
                        delgate_execCommand.EndInvoke(ar);
                    }
                    catch (Exception ee)
                    {
                        
                    }
                }
                );
            // The write starts through BeginInvoke and this method goes on at once.
            delgate_execCommand.BeginInvoke(cmd[0],callback,null );
            #region 故障记录页面呈现
            // The read is built and sent without waiting for the write to end.
            cmd = myConfigs.GetReadCmds(false, 0, null, new object[] { this.RecordLen, LinkModelOftenLogic });

            #endregion
            // The command carries this controller under "ThisObject" together with the
            // post-process delegate AfterWrtHisAlertionClear.
            cmd[0].SetValue("ThisObject", this);
            cmd[0].ExecCmdPostProcess = OtherSendingProcessUtility.AfterWrtHisAlertionClear;
            // The callback argument is the CntrlDic entry named AfterSendCmdOnFrm.
            this.MPTI.ComCmd(cmd[0], this.FRUI.CntrlDic["AfterSendCmdOnFrm"]);


        }
        protected void AfterSendCmd(object para, object retPara)
        {

        }
        protected void AfterSendCmdOnFrm(object para, object retPara)
        {
            #region 命令执行返回
            ModbusHostCmd hc = (ModbusHostCmd)para;

            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;

            this.MPTI.TransRelAdapter.DisableTransRel = false;
            #endregion
            #region 发送成功
            // On success both the cached keys and the grid rows are cleared; on failure nothing
            // else happens.
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                #region 重读历史记录标致
                //已经读出项计数归0
                DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
                dgvw.HisRdBaseObj.ClearCachedKeys();
                ((DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"]).Clear();
                #endregion
            }
            #endregion
        }

        #endregion

    }
}
