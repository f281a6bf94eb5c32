/*
 * Shows and hides a separate form when the bound control is clicked, keeping the same form
 * instance between uses. Initial hooks FormClosing, so FrmToggle must be set before Initial runs.
 * A user close is turned into a hide, and the next click shows the same instance again, owned by
 * env.MFrm.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using pictureView;
using VelriFen.ControllerFrame.Interface;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.UCs;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ToggleFrm : ControlClickCon
    {
        protected Form frmToggle = null;

        public Form FrmToggle
        {
            get { return frmToggle; }
            set { frmToggle = value; }
        }

        public override void Initial()
        {
            if (FrmToggle != null)
                FrmToggle.FormClosing 
                    += new FormClosingEventHandler(FrmToggle_FormClosing);
        }

        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
        }

        void FrmToggle_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only user closes are cancelled; other close reasons let the form close.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                FrmToggle.Hide();
                e.Cancel = true;
            }
        }

        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            if (FrmToggle != null)
            {
                if (FrmToggle.Visible)
                    FrmToggle.Hide();
                else
                    FrmToggle.Show(env.MFrm);
            }
        }
    }
}
