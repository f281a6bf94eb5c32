namespace pictureView
{
    partial class CPicViewerBackGround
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

        #region 组件设计器生成的代码
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CPicViewerBackGround
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ForeColor = System.Drawing.Color.Transparent;
            this.Name = "CPicViewerBackGround";
            this.Size = new System.Drawing.Size(571, 308);
            this.Load += new System.EventHandler(this.CPicViewerBackGround_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.CPicViewerBackGround_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CPicViewerBackGround_MouseMove);
            this.SizeChanged += new System.EventHandler(this.CPicViewerBackGround_SizeChanged);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
