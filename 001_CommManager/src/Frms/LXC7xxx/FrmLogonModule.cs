using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.Frms;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using VelriFen.Popedoms;
using CommManager.CusCls;
using VelriFen.ControllerFrame;

namespace CommManager.Frms.LXC7xxx
{
    /// <summary>
    /// Logon form. Non-common users can pick a target screen, and logon is confirmed by a command
    /// to the device.
    /// </summary>
    public class FrmLogonModule : FrmBaseController
    {
        #region 重载/非自动生成
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region 自动生成
        private void InitializeComponent()
        {
        }

        #endregion

        #region 构造函数
        public FrmLogonModule()
            : base()
        {
            ;
        }
        #endregion

        /// <summary>
        /// 测试的按钮，不要再调用了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button27_Click(object sender, EventArgs e)
        {
            // This closes with OK and no device check.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// 登录界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmLogonModule_Load(object sender, EventArgs e)
        {
            // The app type singleton is fetched before the check below reads it.
            VelriFen.Globals.SingleObject.SingletonObj("MyAppType");
            //如果用户类型为普通用户类型,则不显示该面板
            this.FRRCtrlDic["label2"].Visible =
            this.FRRCtrlDic["comboBoxRedict"].Visible =
            this.FRRCtrlDic["button27"].Visible =
            MyAppType.GetEnumCloneInstance().CommonUserInOperMods != UserOperationMods.CommonUser;
            // Common users see no redirect choices, so the list is left empty.
            if (MyAppType.GetEnumCloneInstance().CommonUserInOperMods == UserOperationMods.CommonUser)
                return;

            UserPowerDownCallBackPromise his = new UserPowerDownCallBackPromise(Globals.UserPowerDownCallback);
            UserOperationMods m = UserOperationMods.Debug;
            // Each entry pairs a mode with the screen it opens. Debug is added twice: once with
            // the power-down callback and once with FrmDebug.
            TypeDescription d = new TypeDescription((int)m, m.GetType(), m.ToString(), his);
            this.FRRCtrlDic["comboBoxRedict"].Items.Add(d);



            m = UserOperationMods.Factory;
            d = new TypeDescription((int)m, m.GetType(), m.ToString(), typeof(CommManager.Frms.Reporting.FrmRdSetting));
            this.FRRCtrlDic["comboBoxRedict"].Items.Add(d);
            d = new TypeDescription((int)m, m.GetType(), m.ToString(), typeof(Reporting.FrmBackupTabels));
            this.FRRCtrlDic["comboBoxRedict"].Items.Add(d);
            d = new TypeDescription((int)m, m.GetType(), m.ToString(), typeof(FrmOperationZhenDin));
            this.FRRCtrlDic["comboBoxRedict"].Items.Add(d);



            m = UserOperationMods.QualityKeeping;
            d = new TypeDescription((int)m, m.GetType(), m.ToString(), typeof(CommManager.Frms.LXC7xxx.FrmTeCeShi));
            this.FRRCtrlDic["comboBoxRedict"].Items.Add(d);

            m = UserOperationMods.Test;
            d = new TypeDescription((int)m, m.GetType(), m.ToString(), typeof(GenerateMac));
            this.FRRCtrlDic["comboBoxRedict"].Items.Add(d);
            m = UserOperationMods.Debug;
            d = new TypeDescription((int)m, m.GetType(), m.ToString(), typeof(FrmDebug));
            this.FRRCtrlDic["comboBoxRedict"].Items.Add(d);

        }

        public virtual LinkModel LinkModel { get; set; }
        public virtual LinkModelOftenLogic LinkModelOftenLogic { get; set; }

        /// <summary>
        /// 点击进入，在这个函数里面进行权限认证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLogon_Click(object sender, EventArgs e)
        {
            //如果用户类型为普通用户类型,输入密码不正确，点取消，白登了
            //如果没有重定向的目的窗体，也应走权限认证
            if (((MyAppType.GetEnumCloneInstance().CommonUserInOperMods == UserOperationMods.CommonUser ||
                this.FRRCtrlDic["comboBoxRedict"].SelectedItem == null) &&
                this.DialogResult == DialogResult.OK))
                return;
            if (this.MPTI != null)
            {
                // The dialog is stored before the command is sent, because afterLogon reads it
                // from CntrlDic.
                DownDialog d = DownDialog.GetDownDialog(this, this.FRUI);

                this.FRUI.CntrlDic["frmDownDialog"] = d;
                this.MPTI.BasicClassForInvokeBase.ChangeConnState(true);
                List<ModbusHostCmd> cmd = LogonModeWarp.GetModel(LinkModelOftenLogic).GetTimeModCmd();
                this.MPTI.ComCmd(cmd[0], FRUI.CntrlDic["afterLogon"]);
            }

        }

        /// <summary>
        /// 通讯委托的使用
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        protected void afterLogon(object para, object retPara)
        {
            DownDialog d = (DownDialog)this.FRUI.CntrlDic["frmDownDialog"];
            #region 命令执行返回
            ModbusHostCmd hc = (ModbusHostCmd)para;

            ModbusSlaveCmd sc = (ModbusSlaveCmd)retPara;

            this.MPTI.TransRelAdapter.DisableTransRel = false;
            #endregion
            #region 发送成功
            if (hc.CmdResult == EModbusCmdResult.ExecSucss)
            {
                // On success a cloned app type is stored, so later changes do not touch the shared
                // instance.
                SingleObject.SingletonObj("MyAppType", ((MyAppType)MyAppType.GetEnumCloneInstance()).Clone());
                this.DialogResult = DialogResult.OK;
                Close();

            }
            #endregion
            #region 发送失败
            else
            {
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
                d.Close();
                d.Dispose();
            }
            #endregion

        }

        private void FrmLogonModule_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any related download dialog is closed so that none outlives the logon form.
            DownDialog.CloseRelDownDialog();
        }
    }
}
