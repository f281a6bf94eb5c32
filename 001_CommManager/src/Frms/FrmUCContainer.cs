using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelriFen.Frms;
using VelriFen.ControllerFrame;
using VelriFen.Globals;


namespace CommManager.Frms
{
    /// <summary>
    /// Borderless tool window sized to the hosted user control; it scrolls when docked smaller than the control.
    /// </summary>
    public class FrmUCContainer : FrmBaseController
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {

            //
            // FrmUCContainer
            //
            if (Cnt != null)
                this.Size = Cnt.Size;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.AutoScroll = true;

            this.Text = "";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
        }

        public FrmUCContainer()
        {
            InitializeComponent();
        }

        public UserControl Cnt
        {
            get;
            set;
        }

        /// <summary>
        /// The hosted control, set after construction, joins the form before the base load binds
        /// the form's controls; the form takes its size.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            if (Cnt != null && !Controls.Contains(Cnt))
            {
                this.ClientSize = Cnt.Size;
                Controls.Add(Cnt);
            }
            base.OnLoad(e);
        }
    }
}
