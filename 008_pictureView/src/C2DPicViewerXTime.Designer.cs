namespace pictureView
{
    partial class C2DPicViewerXTime
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected double yMax = 10.0;
        protected double yMin = 0.0;
        protected double yMaxOriginal = 10.0;
        protected double yMinOriginal = 00.0;
        protected bool bLeftMouseClicked = false;
        protected System.Drawing.Point leftMouseClickPos = new System.Drawing.Point();

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C2DPicViewerXTime));
            this.SuspendLayout();
            // 
            // C2DPicViewerXTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CursorBackGroundColor = System.Drawing.Color.Silver;
            this.DrawPartColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "C2DPicViewerXTime";
            this.Size = new System.Drawing.Size(861, 472);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.C2DPicViewerXTime_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseMove);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseDown);
            this.MouseHover += new System.EventHandler(this.C2DPicViewerXTime_MouseHover);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseUp);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
