namespace CommManager.Frms.LXC7xxx
{
    partial class FrmGeneralSensorCurve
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

        private void InitializeComponent()
        {
            pictureView.CLineStyle cLineStyle1 = new pictureView.CLineStyle();
            pictureView.CStringStyle cStringStyle1 = new pictureView.CStringStyle();
            pictureView.CLineStyle cLineStyle2 = new pictureView.CLineStyle();
            pictureView.CDrawPointStyle cDrawPointStyle1 = new pictureView.CDrawPointStyle();
            pictureView.CStringStyle cStringStyle2 = new pictureView.CStringStyle();
            pictureView.CDrawPointStyle cDrawPointStyle2 = new pictureView.CDrawPointStyle();
            pictureView.CLineStyle cLineStyle3 = new pictureView.CLineStyle();
            pictureView.CStringStyle cStringStyle3 = new pictureView.CStringStyle();
            pictureView.CStringStyle cStringStyle4 = new pictureView.CStringStyle();
            pictureView.CStringStyle cStringStyle5 = new pictureView.CStringStyle();
            this.ucxIntervalEqualPic1 = new pictureView.Pic2D.C2DPicSingleTargetPt();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblXValue = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.txtYkPa = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtYBar = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.updownResis = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownResis)).BeginInit();
            this.SuspendLayout();
            // 
            // ucxIntervalEqualPic1
            // 
            this.ucxIntervalEqualPic1.BackColor = System.Drawing.Color.White;
            this.ucxIntervalEqualPic1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ucxIntervalEqualPic1.BorderColor = System.Drawing.Color.Transparent;
            this.ucxIntervalEqualPic1.BorderWidth = 1;
            this.ucxIntervalEqualPic1.BottomReminderOfDrawPart = 40D;
            this.ucxIntervalEqualPic1.BViewCursor = false;
            this.ucxIntervalEqualPic1.BVisualMsg = false;
            this.ucxIntervalEqualPic1.BXLogViewed = false;
            this.ucxIntervalEqualPic1.CoordinateFontColor = System.Drawing.Color.Black;
            this.ucxIntervalEqualPic1.CoordinateLineColor = System.Drawing.Color.Gray;
            cLineStyle1.Color = System.Drawing.Color.Gray;
            cLineStyle1.Style = System.Drawing.Drawing2D.DashStyle.Solid;
            cLineStyle1.Width = 1F;
            this.ucxIntervalEqualPic1.CoordinateLineStyle = cLineStyle1;
            cStringStyle1.Color = System.Drawing.Color.Black;
            cStringStyle1.Font = new System.Drawing.Font("新宋体", 8F);
            this.ucxIntervalEqualPic1.CoordinateStrStyle = cStringStyle1;
            this.ucxIntervalEqualPic1.CursorBackGroundColor = System.Drawing.Color.LightGoldenrodYellow;
            this.ucxIntervalEqualPic1.CursorFontColor = System.Drawing.Color.Black;
            this.ucxIntervalEqualPic1.CursorLineColor = System.Drawing.Color.Red;
            cLineStyle2.Color = System.Drawing.Color.Red;
            cLineStyle2.Style = System.Drawing.Drawing2D.DashStyle.Solid;
            cLineStyle2.Width = 1F;
            this.ucxIntervalEqualPic1.CursorLineStyle = cLineStyle2;
            cDrawPointStyle1.Color = System.Drawing.Color.Red;
            cDrawPointStyle1.DrawPointType = pictureView.EDrawPointType.Circle;
            this.ucxIntervalEqualPic1.CursorPointStyle = cDrawPointStyle1;
            cStringStyle2.Color = System.Drawing.Color.Black;
            cStringStyle2.Font = new System.Drawing.Font("新宋体", 10F);
            this.ucxIntervalEqualPic1.CursorStrStyle = cStringStyle2;
            this.ucxIntervalEqualPic1.DivisionPointXPercent = 1D;
            this.ucxIntervalEqualPic1.DivisionPointYPercent = 1D;
            this.ucxIntervalEqualPic1.DrawOnWhichPart = pictureView.EDrawOnWhichPart.TopLeft;
            this.ucxIntervalEqualPic1.DrawPartBackColor = System.Drawing.SystemColors.Control;
            this.ucxIntervalEqualPic1.DrawPartColor = System.Drawing.SystemColors.Control;
            cDrawPointStyle2.Color = System.Drawing.Color.Red;
            cDrawPointStyle2.DrawPointType = pictureView.EDrawPointType.Circle;
            this.ucxIntervalEqualPic1.DrawPointStyle = cDrawPointStyle2;
            this.ucxIntervalEqualPic1.ForeColor = System.Drawing.Color.Transparent;
            this.ucxIntervalEqualPic1.FromColor = System.Drawing.SystemColors.Control;
            this.ucxIntervalEqualPic1.LeftMousePurpose = pictureView.ELeftMousePurpose.None;
            this.ucxIntervalEqualPic1.LeftReminderOfDrawPart = 40D;
            this.ucxIntervalEqualPic1.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.ucxIntervalEqualPic1.Location = new System.Drawing.Point(23, 25);
            this.ucxIntervalEqualPic1.MsgAtWhichPart = pictureView.EDrawOnWhichPart.TopRight;
            this.ucxIntervalEqualPic1.MsgStr = "";
            this.ucxIntervalEqualPic1.Name = "ucxIntervalEqualPic1";
            this.ucxIntervalEqualPic1.OpenLinearGradient = false;
            this.ucxIntervalEqualPic1.OriginalPointXPercent = 0D;
            this.ucxIntervalEqualPic1.OriginalPointYPercent = 1D;
            cLineStyle3.Color = System.Drawing.Color.Red;
            cLineStyle3.Style = System.Drawing.Drawing2D.DashStyle.Solid;
            cLineStyle3.Width = 1F;
            this.ucxIntervalEqualPic1.PicLineStyle = cLineStyle3;
            this.ucxIntervalEqualPic1.PicName = "";
            this.ucxIntervalEqualPic1.PicNameHorizontalDistance = 0;
            cStringStyle3.Color = System.Drawing.Color.Black;
            cStringStyle3.Font = new System.Drawing.Font("新宋体", 12F);
            this.ucxIntervalEqualPic1.PicNameStrStyle = cStringStyle3;
            this.ucxIntervalEqualPic1.PicNameVerticalDistance = 0;
            this.ucxIntervalEqualPic1.Radius = 0;
            this.ucxIntervalEqualPic1.RightReminderOfDrawPart = 0D;
            this.ucxIntervalEqualPic1.SelectedItemColor = System.Drawing.Color.Blue;
            this.ucxIntervalEqualPic1.Size = new System.Drawing.Size(555, 229);
            this.ucxIntervalEqualPic1.TabIndex = 0;
            this.ucxIntervalEqualPic1.ToColor = System.Drawing.SystemColors.ControlLightLight;
            this.ucxIntervalEqualPic1.TopReminderOfDrawPart = 0D;
            this.ucxIntervalEqualPic1.XCoordinateLinePercent = 0.015D;
            this.ucxIntervalEqualPic1.XCoordinateName = "Ω";
            this.ucxIntervalEqualPic1.XCoordinatePrecisionStr = "0.";
            this.ucxIntervalEqualPic1.XCoordinateUnitName = "Ω";
            this.ucxIntervalEqualPic1.XCoordinateUnitPercent = 0.06666D;
            this.ucxIntervalEqualPic1.XCursorPrecisionStr = "0.";
            this.ucxIntervalEqualPic1.XMax = 0D;
            this.ucxIntervalEqualPic1.XMaxOriginal = 0D;
            this.ucxIntervalEqualPic1.XMin = 0D;
            this.ucxIntervalEqualPic1.XMinOriginal = 0D;
            cStringStyle4.Color = System.Drawing.Color.Black;
            cStringStyle4.Font = new System.Drawing.Font("新宋体", 8F);
            this.ucxIntervalEqualPic1.XUnitStrStyle = cStringStyle4;
            this.ucxIntervalEqualPic1.YCoordinateLinePercent = 1D;
            this.ucxIntervalEqualPic1.YCoordinateName = "";
            this.ucxIntervalEqualPic1.YCoordinatePrecisionStr = "0";
            this.ucxIntervalEqualPic1.YCoordinateUnitName = "";
            this.ucxIntervalEqualPic1.YCoordinateUnitPercent = 0.2D;
            this.ucxIntervalEqualPic1.YCursorPrecisionStr = "0.";
            this.ucxIntervalEqualPic1.YMax = 250D;
            this.ucxIntervalEqualPic1.YMaxOriginal = 250D;
            this.ucxIntervalEqualPic1.YMin = 0D;
            this.ucxIntervalEqualPic1.YMinOriginal = 0D;
            cStringStyle5.Color = System.Drawing.Color.Black;
            cStringStyle5.Font = new System.Drawing.Font("新宋体", 8F);
            this.ucxIntervalEqualPic1.YUnitStrStyle = cStringStyle5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 12F);
            this.label1.Location = new System.Drawing.Point(228, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "油压传感器曲线";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(77, 274);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(154, 274);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(43, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(23, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "PSI";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(253, 281);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "当前选项数值";
            // 
            // lblXValue
            // 
            this.lblXValue.AutoSize = true;
            this.lblXValue.Location = new System.Drawing.Point(338, 242);
            this.lblXValue.Name = "lblXValue";
            this.lblXValue.Size = new System.Drawing.Size(35, 12);
            this.lblXValue.TabIndex = 2;
            this.lblXValue.Text = "20 Ω";
            this.lblXValue.Visible = false;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(390, 276);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(43, 21);
            this.numericUpDown1.TabIndex = 4;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(435, 285);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(23, 12);
            this.label4.TabIndex = 2;
            this.label4.Text = "PSI";
            // 
            // txtYkPa
            // 
            this.txtYkPa.Enabled = false;
            this.txtYkPa.Location = new System.Drawing.Point(466, 275);
            this.txtYkPa.Name = "txtYkPa";
            this.txtYkPa.Size = new System.Drawing.Size(33, 21);
            this.txtYkPa.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(500, 285);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(23, 12);
            this.label5.TabIndex = 2;
            this.label5.Text = "kPa";
            // 
            // txtYBar
            // 
            this.txtYBar.Enabled = false;
            this.txtYBar.Location = new System.Drawing.Point(531, 276);
            this.txtYBar.Name = "txtYBar";
            this.txtYBar.Size = new System.Drawing.Size(33, 21);
            this.txtYBar.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(564, 286);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(23, 12);
            this.label6.TabIndex = 2;
            this.label6.Text = "Bar";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(575, 198);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(18, 18);
            this.button1.TabIndex = 3;
            this.button1.Text = "<";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(592, 198);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(18, 18);
            this.button2.TabIndex = 3;
            this.button2.Text = ">";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // updownResis
            // 
            this.updownResis.Location = new System.Drawing.Point(333, 276);
            this.updownResis.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this.updownResis.Name = "updownResis";
            this.updownResis.Size = new System.Drawing.Size(43, 21);
            this.updownResis.TabIndex = 4;
            this.updownResis.ValueChanged += new System.EventHandler(this.updownResis_ValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(375, 286);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(17, 12);
            this.label7.TabIndex = 2;
            this.label7.Text = "Ω";
            // 
            // FrmGeneralSensorCurve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 309);
            this.Controls.Add(this.updownResis);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblXValue);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtYBar);
            this.Controls.Add(this.txtYkPa);
            this.Controls.Add(this.ucxIntervalEqualPic1);
            this.Controls.Add(this.label1);
            this.Name = "FrmGeneralSensorCurve";
            this.Text = "FrmGeneralSensorCurve";
            this.Load += new System.EventHandler(this.FrmGeneralSensorCurve_Load);
            this.Click += new System.EventHandler(this.FrmGeneralSensorCurve_Click);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownResis)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected pictureView.Pic2D.C2DPicSingleTargetPt ucxIntervalEqualPic1;
        public System.Windows.Forms.Label label2;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.Label label3;
        public System.Windows.Forms.Label lblXValue;
        public System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox txtYkPa;
        public System.Windows.Forms.Label label5;
        public System.Windows.Forms.TextBox txtYBar;
        public System.Windows.Forms.Label label6;
        public System.Windows.Forms.NumericUpDown numericUpDown1;
        public System.Windows.Forms.Button button1;
        public System.Windows.Forms.Button button2;
        public System.Windows.Forms.NumericUpDown updownResis;
        public System.Windows.Forms.Label label7;
    }
}
