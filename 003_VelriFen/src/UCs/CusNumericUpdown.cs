using System;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// Two number boxes side by side, hours (Value0) and minutes (Value1), as one control. Each box
    /// raises its own change event, also when set in code.
    /// </summary>
    public class CusNumericUpdown : UserControl
    {
        private NumericUpDown numericUpDown0;
        private NumericUpDown numericUpDown1;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler Value0Changed;
        public event EventHandler Value1Changed;

        public CusNumericUpdown()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 0 to 1092, so Value0 * 60 + Value1 still fits a 16-bit word.
        /// </summary>
        public int Value0
        {
            get { return (int)numericUpDown0.Value; }
            set { numericUpDown0.Value = value; }
        }

        /// <summary>
        /// 0 to 59.
        /// </summary>
        public int Value1
        {
            get { return (int)numericUpDown1.Value; }
            set { numericUpDown1.Value = value; }
        }

        private void numericUpDown0_ValueChanged(object sender, EventArgs e)
        {
            if (Value0Changed != null)
                Value0Changed(this, e);
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (Value1Changed != null)
                Value1Changed(this, e);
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
            this.numericUpDown0 = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // numericUpDown0
            // 
            this.numericUpDown0.Location = new System.Drawing.Point(0, 0);
            this.numericUpDown0.Maximum = new decimal(new int[] { 1092, 0, 0, 0 });
            this.numericUpDown0.Name = "numericUpDown0";
            this.numericUpDown0.Size = new System.Drawing.Size(50, 21);
            this.numericUpDown0.TabIndex = 0;
            this.numericUpDown0.ValueChanged += new System.EventHandler(this.numericUpDown0_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(52, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.Text = ":";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(64, 0);
            this.numericUpDown1.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(40, 21);
            this.numericUpDown1.TabIndex = 1;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // CusNumericUpdown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numericUpDown0);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDown1);
            this.Name = "CusNumericUpdown";
            this.Size = new System.Drawing.Size(105, 21);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
