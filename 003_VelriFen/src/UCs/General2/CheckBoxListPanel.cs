/*
 * Builds a scrollable vertical list of check boxes from CheckBoxCnt entries and reports each box's
 * change through CheckChanged. InitialCheckBox creates one box per entry, stores the entry in the
 * box's Tag table and grows the panel to fit. chkbox_CheckedChanged reads that entry back into
 * CheckBoxSelEventArgs. The constructor's 150 by 200 size replaces the designer size, and
 * InitialCheckBox only enlarges it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs.General2
{
    public class CheckBoxListPanel : UCBaseController
    {
        /// <summary>
        /// Holds the entries from the last InitialCheckBox call, and is the fallback list when that
        /// method gets no argument.
        /// </summary>
        public List<CheckBoxCnt> chkCnts = null;
        protected int oriW = 150, oriH = 200;
        protected Graphics measureObj = null;
        private System.ComponentModel.IContainer components = null;
        public CheckBoxListPanel():base()
        {
            InitializeComponent();
            Width = oriW;
            Height = oriH;
        }

        /// <summary>
        /// Each call lays boxes out again from the top, and existing controls are not removed.
        /// </summary>
        public void InitialCheckBox(List<CheckBoxCnt> chkCnts = null) 
        {
            if (chkCnts == null)
                chkCnts = this.chkCnts;
            if (chkCnts != null)
            {
                // All spacing comes from left: left 15, top 3, sep 5. The first box therefore sits
                // at (15, 8), and with 17-pixel boxes the second lands at y 30 and top reaches 47.
                int left = 15, top = left / 5, sep = left / 3;
                int maxRight = 0;
                foreach (CheckBoxCnt chkCnt in chkCnts)
                {
                    CheckBox chk = new CheckBox();
                    chk.Text = chkCnt.txt;
                    chk.Tag = new Hashtable { 
                          {"NoCulture","1"}
                        , {"chkCnt",chkCnt}
                    };
                    // The handler is attached before CheckState is set, so an entry with bChecked
                    // true raises CheckChanged inside this loop if a listener is already
                    // subscribed.
                    chk.CheckedChanged += chkbox_CheckedChanged;
                    chk.BackColor = Color.Transparent;
                    chk.AutoSize = true;
                    chk.CheckState = (chkCnt.bChecked ? CheckState.Checked : CheckState.Unchecked);
                    
                    Controls.Add(chk);
                    chk.Location = new Point(left, top + sep);
                    top += sep + chk.Height;

                    if (measureObj == null)
                        measureObj = Graphics.FromImage(new Bitmap(2,2));
                    SizeF sz = measureObj.MeasureString(chk.Text, chk.Font);
                    if ((int)Math.Ceiling(sz.Width) > maxRight)
                        maxRight = (int)Math.Ceiling(sz.Width);
                }

                // The width needed is 30 plus the widest measured text plus 20, applied only if
                // larger; a 120-pixel text gives 170, which replaces 150.
                if (left * 2 + maxRight + 20 > Width)
                    Width = left * 2 + maxRight + 20;
                // The height needed is top plus 8; with two 17-pixel boxes that is 55, so 200
                // stays.
                if (top + 3 + sep > Height)
                    Height = top + 3 + sep;

                this.chkCnts = chkCnts;
            }
        }

        public event EventHandler<CheckBoxListPanel.CheckBoxSelEventArgs> CheckChanged;
        private void CheckBoxListPanel_Load(object sender, EventArgs e)
        {
        }

        public class CheckBoxSelEventArgs : EventArgs
        {
            public CheckBoxCnt state; public CheckBox chkBox;
        }
        public class CheckBoxCnt
        {
            public string id;
            public string txt;
            public bool bChecked;
            public bool bPreChecked;
        }

        private void chkbox_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckChanged != null)
            {
                CheckBoxSelEventArgs x = new CheckBoxSelEventArgs();
                x.chkBox = sender as CheckBox;
                // state is the original entry and its bChecked is not updated here; the new state
                // is on chkBox.Checked.
                x.state = ((x.chkBox.Tag as Hashtable)["chkCnt"] as CheckBoxCnt);
                CheckChanged(sender, x);
            }
        }

        private void CheckBoxListPanel_SizeChanged(object sender, EventArgs e)
        {
        }

        private void CheckBoxListPanel_Scroll(object sender, ScrollEventArgs e)
        {
            Refresh();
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
            this.SuspendLayout();
            // 
            // CheckBoxListPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderColor = System.Drawing.Color.CornflowerBlue;
            this.FromColor = System.Drawing.Color.Snow;
            this.Name = "CheckBoxListPanel";
            this.Size = new System.Drawing.Size(140, 177);
            this.ToColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.Load += new System.EventHandler(this.CheckBoxListPanel_Load);
            this.Scroll += new System.Windows.Forms.ScrollEventHandler(this.CheckBoxListPanel_Scroll);
            this.SizeChanged += new System.EventHandler(this.CheckBoxListPanel_SizeChanged);
            this.ResumeLayout(false);
        }
    }
}
