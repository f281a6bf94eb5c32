using System;
using CommManager.Frms;
using CommManager.Frms.LXC7xxx;
using VelriFen.ControllerFrame.Controllers;
using VelriFen;
using CommManager.CusCls;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using Spring.Objects.Factory;
using VelriFen.ControllerFrame;
using VelriFen.LittleDB;
using VelriFen.ModbusBase;

namespace CommManager.Controllers.DORTALIA7xxx
{
    public class LogonController : ControlClickCon
    {
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            FrmLogonModule logon = new FrmLogonModule();
            logon.afterPara = logon;
            logon.logonSucceed = new VelriFen.WorkFlow.afterProcess(afterSucceed);
            logon.logonFailed = new VelriFen.WorkFlow.afterProcess(afterFailed);

            logon.ShowDialog(env.MFrm);
        }

        private void afterSucceed(object para, object retPara)
        {
            if ((para != null) && (para is FrmLogonModule))
                (para as FrmLogonModule).Close();
            LinkModelOftenLogic.GeneralSuccessFailMsgBox(true, null, "登录成功。", "", 500);
        }

        private void afterFailed(object para, object retPara)
        {
            LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "登录失败。", 500);
        }

        //键值为LinkModel到ControllerBase时发生强制转化错误。
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                if ((linkModelOftenLogic == null) && (SpringIoc.Cxt != null))
                    if (SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                        linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;

                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }

        }
        protected LinkModelOftenLogic linkModelOftenLogic = null;


    }

}
