using System;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// A horizontal scroll bar with three labels under it that show the value in up to three
    /// units. Setting Value in code does not raise ValueChanged; the user's scrolling does, and so
    /// does calling OnValueChanged.
    /// </summary>
    public class UCScrollbar3lbl : UserControl
    {
        public HScrollBar hScrollBar1;
        private Label lbl1;
        private Label lbl2;
        private Label lbl3;
        private Timer tFlash;
        private System.ComponentModel.IContainer components = null;

        protected string lbl1UnitName = "";
        protected string lbl2UnitName = "";
        protected string lbl3UnitName = "";
        /// <summary>
        /// True while FlashScrollBar is blinking the control, when Visible may read false for a
        /// moment although the control counts as shown.
        /// </summary>
        public bool bInflash = false;
        private int flashCount = 0;
        private bool bSettingValue = false;

        public event EventHandler ValueChanged;

        public UCScrollbar3lbl()
        {
            InitializeComponent();
        }

        #region 属性
        public int Min
        {
            get { return hScrollBar1.Minimum; }
            set { hScrollBar1.Minimum = value; }
        }

        public int Max
        {
            get { return hScrollBar1.Maximum; }
            set { hScrollBar1.Maximum = value; }
        }

        /// <summary>
        /// A value outside Min..Max throws, as on the inner scroll bar.
        /// </summary>
        public int Value
        {
            get { return hScrollBar1.Value; }
            set
            {
                bSettingValue = true;
                try
                {
                    hScrollBar1.Value = value;
                }
                finally
                {
                    bSettingValue = false;
                }
            }
        }

        public string Lbl1Name
        {
            get { return lbl1.Text; }
            set { lbl1.Text = value; }
        }
        public string Lbl2Name
        {
            get { return lbl2.Text; }
            set { lbl2.Text = value; }
        }
        public string Lbl3Name
        {
            get { return lbl3.Text; }
            set { lbl3.Text = value; }
        }
        public string Lbl1UnitName
        {
            get { return lbl1UnitName; }
            set { lbl1UnitName = value; }
        }
        public string Lbl2UnitName
        {
            get { return lbl2UnitName; }
            set { lbl2UnitName = value; }
        }
        public string Lbl3UnitName
        {
            get { return lbl3UnitName; }
            set { lbl3UnitName = value; }
        }
        #endregion

        public void OnValueChanged()
        {
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        private void hScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            if (!bSettingValue)
                OnValueChanged();
        }

        /// <summary>
        /// Blinks the whole control three times (six 100 ms steps) to show that it was pushed by a
        /// neighbour, and leaves it visible. A call during a blink is ignored.
        /// </summary>
        public void FlashScrollBar()
        {
            if (bInflash)
                return;
            bInflash = true;
            flashCount = 0;
            tFlash.Start();
        }

        private void tFlash_Tick(object sender, EventArgs e)
        {
            flashCount++;
            if (flashCount >= 6)
            {
                tFlash.Stop();
                Visible = true;
                bInflash = false;
                return;
            }
            Visible = !Visible;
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
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.lbl1 = new System.Windows.Forms.Label();
            this.lbl2 = new System.Windows.Forms.Label();
            this.lbl3 = new System.Windows.Forms.Label();
            this.tFlash = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // hScrollBar1
            // 
            // LargeChange 1 lets the user reach Maximum itself.
            this.hScrollBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.hScrollBar1.LargeChange = 1;
            this.hScrollBar1.Location = new System.Drawing.Point(0, 0);
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(240, 17);
            this.hScrollBar1.TabIndex = 0;
            this.hScrollBar1.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);
            // 
            // lbl1
            // 
            this.lbl1.Location = new System.Drawing.Point(0, 19);
            this.lbl1.Name = "lbl1";
            this.lbl1.Size = new System.Drawing.Size(80, 14);
            this.lbl1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl2
            // 
            this.lbl2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbl2.Location = new System.Drawing.Point(80, 19);
            this.lbl2.Name = "lbl2";
            this.lbl2.Size = new System.Drawing.Size(80, 14);
            this.lbl2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl3
            // 
            this.lbl3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lbl3.Location = new System.Drawing.Point(160, 19);
            this.lbl3.Name = "lbl3";
            this.lbl3.Size = new System.Drawing.Size(80, 14);
            this.lbl3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tFlash
            // 
            this.tFlash.Interval = 100;
            this.tFlash.Tick += new System.EventHandler(this.tFlash_Tick);
            // 
            // UCScrollbar3lbl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl3);
            this.Controls.Add(this.lbl2);
            this.Controls.Add(this.lbl1);
            this.Controls.Add(this.hScrollBar1);
            this.Name = "UCScrollbar3lbl";
            this.Size = new System.Drawing.Size(240, 34);
            this.ResumeLayout(false);
        }
    }
}
