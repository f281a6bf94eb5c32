using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using VelriFen.Frms;
using pictureView;
using pictureView.Pic2D;
using VelriFen.WorkFlow;
using Point = System.Drawing.Point;

namespace CommManager.Frms
{
    /// <summary>
    /// 传感器曲线类
    /// </summary>
    public class FrmAreaScaleEmul : FrmBaseController
    {
        /// <summary>
        /// Passes straight to Form's disposal, which also disposes the viewer, panel and boxes held
        /// in Controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        { base.Dispose(disposing); }
        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.cFalse3DPicViewer1 = new pictureView.CFalse3DPicViewer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            this.cFalse3DPicViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cFalse3DPicViewer1.Name = "cFalse3DPicViewer1";
            this.cFalse3DPicViewer1.RenderToolTip += new System.EventHandler<ToolTipEventArgs>(this.cFalse3DPicViewer1_RenderToolTip);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Height = 60;
            // Four labelled boxes a row: the statistics of the chosen stretch of the curve.
            string[] names = new string[] { "最大值", "最小值", "平均值", "波动率(%)", "最大值偏差(%)", "最小值偏差(%)", "最大值稳定时间", "最小值稳定时间" };
            this.txtMax = new System.Windows.Forms.TextBox();
            this.txtMin = new System.Windows.Forms.TextBox();
            this.txtAve = new System.Windows.Forms.TextBox();
            this.txtWave = new System.Windows.Forms.TextBox();
            this.txtMaxAveWave = new System.Windows.Forms.TextBox();
            this.txtMinAveWave = new System.Windows.Forms.TextBox();
            this.txtMaxAve = new System.Windows.Forms.TextBox();
            this.txtMinAve = new System.Windows.Forms.TextBox();
            System.Windows.Forms.TextBox[] boxes = new System.Windows.Forms.TextBox[] { txtMax, txtMin, txtAve, txtWave, txtMaxAveWave, txtMinAveWave, txtMaxAve, txtMinAve };
            for (int i = 0; i < boxes.Length; i++)
            {
                System.Windows.Forms.Label lbl = new System.Windows.Forms.Label();
                lbl.Text = names[i];
                lbl.AutoSize = true;
                lbl.Location = new Point(8 + (i % 4) * 190, 8 + (i / 4) * 26);
                boxes[i].ReadOnly = true;
                boxes[i].Size = new Size(80, 21);
                boxes[i].Location = new Point(100 + (i % 4) * 190, 5 + (i / 4) * 26);
                this.panel1.Controls.Add(lbl);
                this.panel1.Controls.Add(boxes[i]);
            }
            this.ClientSize = new Size(770, 460);
            this.Controls.Add(this.cFalse3DPicViewer1);
            this.Controls.Add(this.panel1);
            this.Name = "FrmAreaScaleEmul";
            this.Text = "FrmAreaScaleEmul";
            this.Load += new System.EventHandler(this.FrmAreaScaleEmul_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The chart is docked Fill and added before the bottom-docked panel, so the chart takes
        /// whatever height the 60-pixel panel leaves.
        /// </summary>
        public pictureView.CFalse3DPicViewer cFalse3DPicViewer1;
        /// <summary>
        /// The layout loop places boxes[i] at column i % 4 and row i / 4. txtMax is i = 0, with its
        /// label at (8, 8) and its box at (100, 5). txtMaxAveWave is i = 4, so column 0 and row 1,
        /// which puts its box at (100, 31) under txtMax. txtMinAve is i = 7, giving (670, 31), and
        /// its 80-pixel width ends at 750 inside the 770-pixel client width.
        /// </summary>
        public System.Windows.Forms.TextBox txtMax;
        public System.Windows.Forms.TextBox txtMin;
        public System.Windows.Forms.TextBox txtAve;
        public System.Windows.Forms.TextBox txtWave;
        public System.Windows.Forms.TextBox txtMaxAveWave;
        public System.Windows.Forms.TextBox txtMinAveWave;
        public System.Windows.Forms.TextBox txtMaxAve;
        public System.Windows.Forms.TextBox txtMinAve;
        private System.Windows.Forms.Panel panel1;

        #endregion

        /// <summary>
        /// InitializeComponent must run before PicName is used, since both of its accessors go
        /// through cFalse3DPicViewer1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrmAreaScaleEmul()
        { InitializeComponent(); }

        /// <summary>
        /// 主窗体用来序列化自己的XML文件
        /// </summary>
        public string PicName 
        {
            // The name of the curve the stretch was taken from, shown on the chart.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set{ cFalse3DPicViewer1.PicName = value; }
            // Reads back whatever the viewer currently holds, not a copy kept by the form.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return cFalse3DPicViewer1.PicName; }
        }

        /// <summary>
        /// Hooked to Load by InitializeComponent; it changes nothing when the form loads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FrmAreaScaleEmul_Load(object sender, EventArgs e)
        {
        }

        #region 异步显示toolTip

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cFalse3DPicViewer1_RenderToolTip(object sender, ToolTipEventArgs e)
        { }

        #endregion

        /// <summary>
        /// Receives framework messages; none change the text boxes or the chart.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
        }
     

    }
}
