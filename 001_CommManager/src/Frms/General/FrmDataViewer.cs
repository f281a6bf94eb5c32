/*
 * An empty Windows Forms window whose only setup is a component container, font-based scaling and
 * a title; the container is disposed along with the form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommManager.Frms.General
{
    public class FrmDataViewer : Form
    {
        private IContainer components = null;

        public FrmDataViewer()
        {
            InitializeComponent();
        }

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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "FrmDataViewer";
        }
    }
}
