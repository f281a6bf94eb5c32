/*
 * Takes focus away from child controls when the control's own surface is clicked, by moving a
 * zero-size panel under the cursor and focusing it.
 */
using System;
using System.Windows.Forms;

namespace VelriFen.UCs.General2
{
    public class UCFocusOnClick : UCBaseController
    {
        private System.Windows.Forms.Panel panel1;
        private System.ComponentModel.IContainer components = null;

        public UCFocusOnClick()
            : base()
        {
            InitializeComponent();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Cursor.Position is in screen coordinates, so it is converted to client coordinates
            // before placing the panel.
            var final = PointToClient(Cursor.Position);

            panel1.Location = final;
            panel1.Focus();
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(0, 0);
            this.panel1.TabIndex = 1;
            // 
            // UCFocusOnClick
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "UCFocusOnClick";
            this.ResumeLayout(false);
        }
    }
}
