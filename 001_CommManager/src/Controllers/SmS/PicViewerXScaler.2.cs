/*
 * Declares a ControllerBase subclass whose AddUIEle and RemoveUIEle overrides are empty, so
 * binding it to a control subscribes no events and leaves the control unchanged.
 */
using System;
using VelriFen.ControllerFrame;
using System.Collections;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using System.Windows.Forms;

namespace CommManager.Controllers.SmS
{
    public class PicViewerXScaler : ControllerBase
    {

        public override void RemoveUIEle(object ctrl)
        {
        }


        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
        }

        private void PicViewerXScaler_Click(object sender, EventArgs e)
        {
        }
    }
}
