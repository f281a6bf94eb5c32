using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// Panel with the border, gradient and rounded corners of CPicViewerBackGround. With
    /// BHoriMiddle on, child controls that are not docked are kept centred across its width.
    /// </summary>
    public class UCBorderClrPannel : pictureView.CPicViewerBackGround
    {
        protected bool bHoriMiddle = false;

        public UCBorderClrPannel()
            : base()
        {
            DrawPartColor = Color.Transparent;
            DrawPartBackColor = Color.Transparent;
            ForeColor = SystemColors.ControlText;
        }

        public bool BHoriMiddle
        {
            get { return bHoriMiddle; }
            set
            {
                bHoriMiddle = value;
                PerformLayout();
            }
        }

        /// <summary>
        /// For example, a 600 wide panel puts a 400 wide page at Left 100.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (!bHoriMiddle)
                return;
            foreach (Control ctrl in Controls)
            {
                if (ctrl.Dock == DockStyle.None)
                    ctrl.Left = Math.Max(0, (ClientSize.Width - ctrl.Width) / 2);
            }
        }
    }
}
