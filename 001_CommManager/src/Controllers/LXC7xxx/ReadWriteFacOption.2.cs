/*
 * Runs the exchanges behind the factory settings page: reading whether the controller is in
 * factory state, writing an automatically made serial number, and acting on logon and password
 * reset replies. Each handler takes para as the sent ModbusHostCmd and retPara as the reply,
 * branches on CmdResult and, on failure, shows one resource message per result code. The
 * controller works either on a form, where FRUI.CntrlDic holds the grid dgvLmaInitAndCorrt, the
 * DownDialog under frmDownDialog and callback entries named after the handlers, or without one,
 * when afterGetPwdStatus turns to FRReadWriteUcx. EnterInFactoryStatus sends the status read that
 * afterGetPwdStatus handles, afterEnterInFactoryStatus sends its serial number write with the
 * AfterWriteExAddrs entry as callback argument, and AfterResettingPwd rereads the status on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using VelriFen.ControllerFrame.Controllers;
using CommManager.Frms.SmS;
using VelriFen.Globals;
using VelriFen.EntityCommonClass;
using VelriFen.NetWork;
using VelriFen.ControllerFrame;
using VelriFen.ModbusBase;
using CommManager.CusCls;
using VelriFen.IUI;

namespace CommManager.Controllers.LXC7xxx
{
    /// <summary>
    /// 控制器端工厂设置页面解析
    /// 这是发送命令的入口
    /// </summary>
    public class ReadWriteFacOption : VelriFen.ControllerFrame.Controllers.ControlClickCon
    {
        #region 变量/属性
        /// <summary>
        /// When false, afterEnterInFactoryStatus returns on success without writing a serial number
        /// and without touching the dialog.
        /// </summary>
        public bool AutoGenSNo { set; get; }
        /// <summary>
        /// Supplies Configs keyed by entity type and CachedFmc, the cache of address dictionaries
        /// looked up by the grid's InterfaceMemAddressConfig.
        /// </summary>
        public virtual LinkModel LinkModel { get; set; }
        public virtual LinkModelOftenLogic LinkModelOftenLogic { get; set; }
        #endregion
        #region 程序实现

        /// <summary>
        /// 获取到的版本号回调函数
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        private void afterGetModuleVer(object para, object retPara)
        {
            //暂无需解析
            #region 命令执行返回
            ModbusHostCmd hc = (ModbusHostCmd)para;

            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;

            // The transport relation is re-enabled before the result is read, on success and
            // failure alike.
            this.MPTI.TransRelAdapter.DisableTransRel = false;
            #endregion
            #region 发送成功
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {

                //用于显示
                if (this.FRUI != null)
                {

                }
                //弹出窗体
                else
                {

                }
            }
            #endregion
            #region 发送失败
            else
            {

                // Each listed result shows its own resource message; a result not listed shows
                // nothing. The other handlers in this class repeat the same mapping.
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
        /// Overridden with an empty body, so a click routed here does nothing.
        /// </summary>
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 获取是否处于工厂状态回调
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        private void afterGetPwdStatus(object para, object retPara)
        {
            #region 命令执行返回
            ModbusHostCmd hc = (ModbusHostCmd)para;
            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;
            // With no form attached there is no dialog, and the grid is taken from
            // FRReadWriteUcx.FRUI instead.
            DownDialog d = this.FRUI != null ? (DownDialog)this.FRUI.CntrlDic["frmDownDialog"] : null;
            DataGridViewWarp dgvw = this.FRUI != null ? (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"] : (DataGridViewWarp)this.FRReadWriteUcx.FRUI;
            // The dialog is closed before the result is looked at, but only when IsNormalClose is
            // set.
            if (d != null && d.IsNormalClose)
            {
                d.Close();
                d.Dispose();
            }
            #endregion
            #region 发送成功
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                // The address dictionary comes from the cache by the grid's
                // InterfaceMemAddressConfig, so the grid chosen above decides which addresses the
                // reply is checked against.
                CachedFacMemAddressReadMemUIDic fm = LinkModel.CachedFmc.GetFacMemAddressAndCreate<CachedFacMemAddressReadMemUIDic>(dgvw.InterfaceMemAddressConfig);
                // The reply words are picked by the key "21-3A" and then converted with
                // ValuesFromWord(1).
                ushort[] values = SlaveCmdParaDispDics.GetSingleCmdValues(hc, sc, "21-3A");
                ushort[] fmPara = values.ValuesFromWord(1);
                object retObj;
                // When CheckRetVal rejects the words the method returns at once: no state flag is
                // stored, SetActiveState is not called and no message appears.
                if (!fm.ReadParas.CheckRetVal(fmPara, out retObj))
                    return;
                (((DataGridViewRowTemplate)retObj).UIWarp as DataGridViewWarp).SetOrRestore(((DataGridViewRowTemplate)retObj));

                // Read from the row template CheckRetVal returned, after its grid has been updated
                // by SetOrRestore.
                bool bIsInFacState = ((DataGridViewRowTemplate)retObj).ValueObj.IsInFacStatus;
                if (this.FRUI != null)
                {
                    // The flag is stored in CntrlDic before SetActiveState runs for this
                    // controller type.
                    this.FRUI.CntrlDic["bIsInFacState"] = bIsInFacState;
                    (((DataGridViewRowTemplate)retObj).UIWarp as DataGridViewWarp).SetOrRestore(((DataGridViewRowTemplate)retObj));
                    Controller.SetActiveState(this.FRUI, typeof(ReadWriteFacOption));
                }
                else
                {
                    DataGridViewRowTemplate resObj = (DataGridViewRowTemplate)retObj;

                    DataGridViewWarp dgvrw = resObj.UIWarp as  DataGridViewWarp;
                    UcxTextBoxRange1 pwdboxrange = (UcxTextBoxRange1)dgvrw.FRUI.CntrlDic["ucxTextBoxRange1"];
                    // Without a form, the entry is set to true only when the typed text equals
                    // FacSetingsPwd() from GeneralFun.frcLinkModel; on a mismatch it keeps its
                    // previous value.
                    if (pwdboxrange.Text == GeneralFun.frcLinkModel.LinkModelOftenLogic.FacSetingsPwd())
                    {
                        this.FRReadWriteUcx[(int)ReadWriteFacOptionUcx.ReadWriteFacOptionUcxIndex.enumEnterInFactory] = true;
                    }
                }
            }
            #endregion
            #region 发送失败
            else
            {
                if (this.FRUI != null)
                {
                    // On failure the factory state is recorded as false in whichever place the
                    // success branch would have used.
                    this.FRUI.CntrlDic["bIsInFacState"] = false;
                    Controller.SetActiveState(this.FRUI, typeof(ReadWriteFacOption));
                }
                else
                {
                    this.FRReadWriteUcx[(int)ReadWriteFacOptionUcx.ReadWriteFacOptionUcxIndex.enumEnterInFactory] = false;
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
                // On failure the dialog is closed whenever one exists, whatever IsNormalClose
                // holds.
                if (d != null)
                {
                    d.Close();
                    d.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// 登陆回调函数
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        protected void afterLogon(object para, object retPara)
        {
            // The dialog is read before the result is checked, so a form and a frmDownDialog entry
            // must exist when this runs.
            DownDialog d = (DownDialog)this.FRUI.CntrlDic["frmDownDialog"];
            #region 命令执行返回
            ModbusHostCmd hc = (ModbusHostCmd)para;
            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;
            #endregion
            #region 发送成功
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                // On success the dialog is kept and only its Counter set to 1; on failure it is
                // closed and disposed.
                d.Counter = 1;

            }
            #endregion
            #region 发送失败
            else
            {
                d.Close();
                d.Dispose();
            }
            #endregion
           
        }
        private void EnterInFactoryStatus(Hashtable ctrlDic)
        {
            #region 进入前先获取工作状态
            DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
            // This Configs builds read index 0 here and read index 1 in AfterResettingPwd.
            Configs myConfigs = LinkModel.Configs[typeof(LmaInitAndCorrt)];
            List<ModbusHostCmd> readCmds = myConfigs.GetReadCmds(false, 0, ((LmaInitAndCorrt)dgvw.HisRdBaseObj).Mems2Entity);

            CachedFacMemAddressReadMemUIDic fm = LinkModel.CachedFmc.GetFacMemAddressAndCreate<CachedFacMemAddressReadMemUIDic>(dgvw.InterfaceMemAddressConfig);
            // The command's memory list is replaced by one assembled from a zero-filled array of
            // ReadMemAddrLen words, so the addresses read are those of the grid's interface
            // config.
            readCmds[0].RelMems = fm.ReadParas.Assemble2RelMems(new ushort[fm.ReadParas.ReadMemAddrLen()]);

            // The command carries this controller under "thisObj" for the AfterGetPwdStatus
            // post-process.
            readCmds[0].SetValue("thisObj", this);
            readCmds[0].ExecCmdPostProcess = OtherSendingProcessUtility.AfterGetPwdStatus;
            // The callback argument is the CntrlDic entry named afterGetPwdStatus.
            this.MPTI.ComCmd(readCmds[0], this.FRUI.CntrlDic["afterGetPwdStatus"]);
            #endregion
            // The dialog is made and stored only after the command has gone to ComCmd;
            // afterGetPwdStatus reads frmDownDialog and sees whatever is stored there when it
            // runs.
            DownDialog d = DownDialog.GetDownDialog(null, FRUI);
            this.FRUI.CntrlDic["frmDownDialog"] = d;
        }

        /// <summary>
        /// 基类的EnterInFactoryStatus的回调函数
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        private void afterEnterInFactoryStatus(object para, object retPara)
        {
            #region 命令执行返回
            ModbusHostCmd hc = (ModbusHostCmd)para;

            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;

            this.MPTI.TransRelAdapter.DisableTransRel = false;
            // Both branches below use this dialog, so it must already be stored.
            DownDialog d = (DownDialog)this.FRUI.CntrlDic["frmDownDialog"];
            #endregion
            #region 发送成功
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                if (!this.AutoGenSNo)
                    return;
                DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
                CachedFacMemAddressReadMemUIDic fm = LinkModel.CachedFmc.GetFacMemAddressAndCreate<CachedFacMemAddressReadMemUIDic>(dgvw.InterfaceMemAddressConfig);
                // The reply words are copied into a buffer of TotalLenByteByWrite entries; slots
                // past the reply stay 0 and reply words past the buffer are dropped. With a
                // 10-entry buffer and a 6-word reply, slots 6 to 9 stay 0.
                ushort[] vs = SlaveCmdParaDispDics.GetSingleCmdValues(hc, sc);
                ushort[] writeValues = new ushort[LinkModelOftenLogic.TotalLenByteByWrite];
                for (int i = 0; i < writeValues.Length; i++)
                {
                    if (i < vs.Length)
                        writeValues[i] = vs[i];
                }
                {
                    // The serial number goes to the slot for address 0x50 counted from
                    // BeginAddrByteByWrite: with a start of 0x40 that is index 16, so the buffer
                    // must be longer than that offset.
                    writeValues[0x50 - LinkModelOftenLogic.BeginAddrByteByWrite] = LinkModel.GetOtherAddFactoryInfo().SerialNum();
                }

                // The filled buffer is turned into the write parameters' memory list, which then
                // replaces the entity's Mems.
                List<Nullable<UInt16>> retArrUShort = fm.WriteParas.Assemble2RelMems(writeValues);
                // The write command names EnterInFactoryStatus as its DescpDelegate.
                HostCmd_PreReadInverse wcmd = new HostCmd_PreReadInverse
                { DescpDelegate = EnterInFactoryStatus };
                Configs myConfigs = LinkModel.Configs[typeof(LmaInitAndCorrt)];
                // The entity type is taken from the HisRdBaseObj of the grid behind
                // FRReadWriteUcx, not from the form's grid.
                LmaInitAndCorrt entitys = (LmaInitAndCorrt)(HostCmd_PreReadInverse.GetEntityByTypeObj(((DataGridViewWarp)this.FRReadWriteUcx.FRUI).HisRdBaseObj.GetType()));
                entitys.Mems = retArrUShort;
                ModbusHostCmd setSNoCmd = (myConfigs.GetWriteCmds(0, wcmd, entitys))[0];
                // The dialog is stored again before the write goes out so AfterWriteExAddrs reads
                // the same one.
                this.FRUI.CntrlDic["frmDownDialog"] = d;
                this.MPTI.ComCmd(setSNoCmd, this.FRUI.CntrlDic["AfterWriteExAddrs"]);
                // Counter is set after the write has been handed to ComCmd.
                d.Counter = 1;
            }
            #endregion
            #region 发送失败
            else
            {
                // On failure the dialog is closed only when IsNormalClose is set, and the message
                // follows.
                if (d.IsNormalClose)
                {
                    d.Close();
                    d.Dispose();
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
            }
            #endregion
        }

        /// <summary>
        /// 基类的EnterInFactoryStatus的回调函数
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        private void AfterWriteExAddrs(object para, object retPara)
        {
            #region 命令执行返回
            ModbusHostCmd hc = (ModbusHostCmd)para;

            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;

            this.MPTI.TransRelAdapter.DisableTransRel = false;
            DownDialog d = (DownDialog)this.FRUI.CntrlDic["frmDownDialog"];
            #endregion
            #region 发送成功
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                // On success the dialog is marked finished, with the serial number success text
                // and no FinishedHandler.
                d.FinishedState = DownDialog.EDialogState.Finish;
                DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
                // The written values are taken from the entity of the FRReadWriteUcx grid:
                // ResetDispValuesByParaRange resets the display values from its Mems, then
                // SetOrRestore updates the form's grid.
                LmaInitAndCorrt wEntity = (LmaInitAndCorrt)(((DataGridViewWarp)this.FRReadWriteUcx.FRUI).HisRdBaseObj);
                wEntity.Mems2Entity.GetValues(wEntity);
                CachedFacMemAddressReadMemUIDic fm = LinkModel.CachedFmc.GetFacMemAddressAndCreate<CachedFacMemAddressReadMemUIDic>(dgvw.InterfaceMemAddressConfig);
                //显示
                fm.ReadParas.ResetDispValuesByParaRange(wEntity.Mems2Entity,wEntity.Mems);
                dgvw.SetOrRestore(wEntity.Mems2Entity);
                d.FinishedText = FRceDescp.ResourceRequest("ALERTION_RESET_SNO_SUCCESS_MSG");
                d.FinishedHandler = null;
            }
            #endregion
            #region 发送失败
            else
            {
                // On failure only the message is shown; the dialog is left as it is.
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
        /// 基类的EnterInFactoryStatus的回调函数
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        private void AfterResettingPwd(object para, object retPara)
        {
            #region 命令执行返回
            ModbusHostCmd hc = (ModbusHostCmd)para;

            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;

            this.MPTI.TransRelAdapter.DisableTransRel = false;
            DownDialog d = (DownDialog)this.FRUI.CntrlDic["frmDownDialog"];
            #endregion

            #region 发送成功
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                // On success only the dialog Counter changes.
                d.Counter = 1;
            }
            #endregion
            #region 发送失败
            else
            {
                DataGridViewWarp dgvw = (DataGridViewWarp)this.FRUI.CntrlDic["dgvLmaInitAndCorrt"];
                //读状态
                Configs myConfigs = LinkModel.Configs[typeof(LmaInitAndCorrt)];
                // On failure the status is read again, and the result is handled by
                // afterGetPwdStatus.
                List<ModbusHostCmd> readCmds = myConfigs.GetReadCmds(false, 1, ((LmaInitAndCorrt)dgvw.HisRdBaseObj).Mems2Entity);
                CachedFacMemAddressReadMemUIDic fm = LinkModel.CachedFmc.GetFacMemAddressAndCreate<CachedFacMemAddressReadMemUIDic>(dgvw.InterfaceMemAddressConfig);
                // Built the same way as in EnterInFactoryStatus, except that the read index is 1.
                readCmds[0].RelMems = fm.ReadParas.Assemble2RelMems(new ushort[fm.ReadParas.ReadMemAddrLen()]);

                readCmds[0].SetValue("thisObj", this);
                readCmds[0].ExecCmdPostProcess = OtherSendingProcessUtility.AfterGetPwdStatus;
                this.MPTI.ComCmd(readCmds[0], this.FRUI.CntrlDic["afterGetPwdStatus"]);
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
                // The dialog is closed, disposed and its CntrlDic entry set to null;
                // afterGetPwdStatus checks for a null dialog before using it.
                d.Close();
                d.Dispose();
                this.FRUI.CntrlDic["frmDownDialog"] = null;
            }
            #endregion
        }


        #endregion
    }
}
