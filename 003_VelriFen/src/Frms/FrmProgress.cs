using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.Frms
{
    /// <summary>
    /// Progress window: a header line, a bar and a cancel button. The caller fills barField with
    /// one entry per step, whose Value is the bar position once that step is done, and hooks its
    /// own handler to btnCancel.
    /// </summary>
    public class FrmProgress : Form
    {
        public Label lblHeader;
        public ProgressBar proBar;
        public Button btnCancel;
        public List<KeyValuePair<int, int>> barField = new List<KeyValuePair<int, int>>();

        public FrmProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// iField counts the finished steps: 0 puts the bar at Minimum, n at the Value of entry
        /// n-1, and a count past the last entry at the last one.
        /// </summary>
        public void PerformField(int iField)
        {
            int val = proBar.Minimum;
            if (iField > 0 && barField.Count > 0)
                val = barField[Math.Min(iField, barField.Count) - 1].Value;
            proBar.Value = val;
            proBar.Refresh();
        }

        private void InitializeComponent()
        {
            this.lblHeader = new Label();
            this.proBar = new ProgressBar();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblHeader.Location = new Point(12, 12);
            this.lblHeader.Size = new Size(336, 20);
            this.proBar.Location = new Point(12, 38);
            this.proBar.Size = new Size(336, 20);
            this.proBar.Minimum = 0;
            this.proBar.Maximum = 100;
            this.btnCancel.Location = new Point(273, 68);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";
            this.ClientSize = new Size(360, 104);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.proBar);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "";
            this.ResumeLayout(false);
        }
    }
}
