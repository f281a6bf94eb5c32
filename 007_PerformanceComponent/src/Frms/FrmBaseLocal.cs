/*
 * Base form that ties windows to the component's work environment. The constructor turns on
 * culture handling and takes the resource set from env. Dispose releases the designer components
 * container along with the base form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelriFen.Frms;
using VelriFen.Globals;
using Microsoft.Win32;
using PerformanceComponent.WorkFlow;

namespace PerformanceComponent.Frms
{
    public class FrmBaseLocal : FrmBase
    {
        protected CWorkEnvironment env = CRefEnvironment.GetEnvironment();

        public FrmBaseLocal()
        {
            InitializeComponent();
            bOpenCulture = true;
            // The env field initializer runs before this constructor body, so env.res can be read
            // here.
            res = env.res;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // components stays null unless designer code creates it; the check skips disposing in
            // that case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmBaseLocal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(359, 245);
            this.Name = "FrmBaseLocal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FrmBaseLocal";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
