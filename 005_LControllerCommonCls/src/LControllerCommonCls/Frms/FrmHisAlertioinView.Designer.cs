namespace LControllerCommonCls.Frms
{
    partial class FrmHisAlertioinView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblJump1;
        private System.Windows.Forms.Label lblStop1;
        private System.Windows.Forms.Label lblAlertion1;
        private System.Windows.Forms.Label lblPowerGentorStatusHis;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label lblPGL3L1;
        private System.Windows.Forms.Label label100;
        private System.Windows.Forms.Label label103;
        private System.Windows.Forms.Label label99;
        private System.Windows.Forms.Label lblPGL2L3;
        private System.Windows.Forms.Label lblPGL1L2;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Label lblGPC3;
        private System.Windows.Forms.Label lblGPC2;
        private System.Windows.Forms.Label label109;
        private System.Windows.Forms.Label label105;
        private System.Windows.Forms.Label label106;
        private System.Windows.Forms.Label lblGPC1;
        private System.Windows.Forms.Label lblGLYSL4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label55;
        private System.Windows.Forms.Label label62;
        private System.Windows.Forms.Label lblNoTempratureSensor1;
        private System.Windows.Forms.Label lblTemprature1SensorType0;
        private System.Windows.Forms.Label lblPGP;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblGPYouGongP4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblGPShiZaiP4;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblVelocity;
        private System.Windows.Forms.Label label71;
        private System.Windows.Forms.Label label86;
        private System.Windows.Forms.Label lblModuleDate;
        private System.Windows.Forms.Label label82;
        private System.Windows.Forms.Label lblModuleTime;
        private VelriFen.UCs.ListBoxItemTip lbJump;
        private VelriFen.UCs.ListBoxItemTip lbStop;
        private VelriFen.UCs.ListBoxItemTip lbAlertion;
        public System.Windows.Forms.Label label27911;
        public System.Windows.Forms.Label label263;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbJump = new VelriFen.UCs.ListBoxItemTip();
            this.lbStop = new VelriFen.UCs.ListBoxItemTip();
            this.lbAlertion = new VelriFen.UCs.ListBoxItemTip();
            this.lblJump1 = new System.Windows.Forms.Label();
            this.lblStop1 = new System.Windows.Forms.Label();
            this.lblAlertion1 = new System.Windows.Forms.Label();
            this.lblPowerGentorStatusHis = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.lblPGL3L1 = new System.Windows.Forms.Label();
            this.label100 = new System.Windows.Forms.Label();
            this.label103 = new System.Windows.Forms.Label();
            this.label99 = new System.Windows.Forms.Label();
            this.lblPGL2L3 = new System.Windows.Forms.Label();
            this.lblPGL1L2 = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.lblGPC3 = new System.Windows.Forms.Label();
            this.lblGPC2 = new System.Windows.Forms.Label();
            this.label109 = new System.Windows.Forms.Label();
            this.label105 = new System.Windows.Forms.Label();
            this.label106 = new System.Windows.Forms.Label();
            this.lblGPC1 = new System.Windows.Forms.Label();
            this.lblGLYSL4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label55 = new System.Windows.Forms.Label();
            this.label62 = new System.Windows.Forms.Label();
            this.lblNoTempratureSensor1 = new System.Windows.Forms.Label();
            this.lblTemprature1SensorType0 = new System.Windows.Forms.Label();
            this.lblPGP = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblGPYouGongP4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblGPShiZaiP4 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblVelocity = new System.Windows.Forms.Label();
            this.label71 = new System.Windows.Forms.Label();
            this.label86 = new System.Windows.Forms.Label();
            this.lblModuleDate = new System.Windows.Forms.Label();
            this.label82 = new System.Windows.Forms.Label();
            this.lblModuleTime = new System.Windows.Forms.Label();
            this.label27911 = new System.Windows.Forms.Label();
            this.label263 = new System.Windows.Forms.Label();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbJump
            // 
            this.lbJump.BackColor = System.Drawing.SystemColors.Window;
            this.lbJump.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lbJump.FormattingEnabled = true;
            this.lbJump.ItemHeight = 12;
            this.lbJump.Location = new System.Drawing.Point(385, 33);
            this.lbJump.Name = "lbJump";
            this.lbJump.Size = new System.Drawing.Size(193, 220);
            this.lbJump.TabIndex = 15;
            // 
            // lbStop
            // 
            this.lbStop.BackColor = System.Drawing.SystemColors.Window;
            this.lbStop.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lbStop.FormattingEnabled = true;
            this.lbStop.ItemHeight = 12;
            this.lbStop.Location = new System.Drawing.Point(192, 33);
            this.lbStop.Name = "lbStop";
            this.lbStop.Size = new System.Drawing.Size(193, 220);
            this.lbStop.TabIndex = 16;
            // 
            // lbAlertion
            // 
            this.lbAlertion.BackColor = System.Drawing.SystemColors.Window;
            this.lbAlertion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lbAlertion.FormattingEnabled = true;
            this.lbAlertion.ItemHeight = 12;
            this.lbAlertion.Location = new System.Drawing.Point(-1, 33);
            this.lbAlertion.Name = "lbAlertion";
            this.lbAlertion.Size = new System.Drawing.Size(193, 220);
            this.lbAlertion.TabIndex = 17;
            // 
            // lblJump1
            // 
            this.lblJump1.BackColor = System.Drawing.Color.Silver;
            this.lblJump1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblJump1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
            this.lblJump1.Location = new System.Drawing.Point(385, 0);
            this.lblJump1.Name = "lblJump1";
            this.lblJump1.Size = new System.Drawing.Size(193, 32);
            this.lblJump1.TabIndex = 13;
            this.lblJump1.Text = "跳闸";
            this.lblJump1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStop1
            // 
            this.lblStop1.BackColor = System.Drawing.Color.Silver;
            this.lblStop1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblStop1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
            this.lblStop1.Location = new System.Drawing.Point(192, 0);
            this.lblStop1.Name = "lblStop1";
            this.lblStop1.Size = new System.Drawing.Size(193, 32);
            this.lblStop1.TabIndex = 12;
            this.lblStop1.Text = "停机";
            this.lblStop1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblAlertion1
            // 
            this.lblAlertion1.BackColor = System.Drawing.Color.Silver;
            this.lblAlertion1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAlertion1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
            this.lblAlertion1.Location = new System.Drawing.Point(-1, 0);
            this.lblAlertion1.Name = "lblAlertion1";
            this.lblAlertion1.Size = new System.Drawing.Size(193, 32);
            this.lblAlertion1.TabIndex = 14;
            this.lblAlertion1.Text = "警告";
            this.lblAlertion1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblPowerGentorStatusHis
            // 
            this.lblPowerGentorStatusHis.AutoSize = true;
            this.lblPowerGentorStatusHis.Font = new System.Drawing.Font("宋体", 9F);
            this.lblPowerGentorStatusHis.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblPowerGentorStatusHis.Location = new System.Drawing.Point(374, 270);
            this.lblPowerGentorStatusHis.Name = "lblPowerGentorStatusHis";
            this.lblPowerGentorStatusHis.Size = new System.Drawing.Size(29, 12);
            this.lblPowerGentorStatusHis.TabIndex = 19;
            this.lblPowerGentorStatusHis.Text = "----";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("宋体", 9F);
            this.label5.ForeColor = System.Drawing.Color.Blue;
            this.label5.Location = new System.Drawing.Point(216, 270);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 18;
            this.label5.Text = "发电机状态";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.lblPGL3L1);
            this.groupBox6.Controls.Add(this.label100);
            this.groupBox6.Controls.Add(this.label103);
            this.groupBox6.Controls.Add(this.label99);
            this.groupBox6.Controls.Add(this.lblPGL2L3);
            this.groupBox6.Controls.Add(this.lblPGL1L2);
            this.groupBox6.Location = new System.Drawing.Point(3, 259);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(202, 77);
            this.groupBox6.TabIndex = 20;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "发电机L-L";
            this.groupBox6.Enter += new System.EventHandler(this.groupBox6_Enter);
            // 
            // lblPGL3L1
            // 
            this.lblPGL3L1.AutoSize = true;
            this.lblPGL3L1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblPGL3L1.Location = new System.Drawing.Point(153, 51);
            this.lblPGL3L1.Name = "lblPGL3L1";
            this.lblPGL3L1.Size = new System.Drawing.Size(23, 12);
            this.lblPGL3L1.TabIndex = 0;
            this.lblPGL3L1.Text = "0 V";
            // 
            // label100
            // 
            this.label100.AutoSize = true;
            this.label100.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label100.Location = new System.Drawing.Point(91, 25);
            this.label100.Name = "label100";
            this.label100.Size = new System.Drawing.Size(35, 12);
            this.label100.TabIndex = 0;
            this.label100.Text = "L2-L3";
            // 
            // label103
            // 
            this.label103.AutoSize = true;
            this.label103.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label103.Location = new System.Drawing.Point(152, 25);
            this.label103.Name = "label103";
            this.label103.Size = new System.Drawing.Size(35, 12);
            this.label103.TabIndex = 0;
            this.label103.Text = "L3-L1";
            // 
            // label99
            // 
            this.label99.AutoSize = true;
            this.label99.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label99.Location = new System.Drawing.Point(28, 25);
            this.label99.Name = "label99";
            this.label99.Size = new System.Drawing.Size(35, 12);
            this.label99.TabIndex = 0;
            this.label99.Text = "L1-L2";
            // 
            // lblPGL2L3
            // 
            this.lblPGL2L3.AutoSize = true;
            this.lblPGL2L3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblPGL2L3.Location = new System.Drawing.Point(92, 51);
            this.lblPGL2L3.Name = "lblPGL2L3";
            this.lblPGL2L3.Size = new System.Drawing.Size(23, 12);
            this.lblPGL2L3.TabIndex = 0;
            this.lblPGL2L3.Text = "0 V";
            // 
            // lblPGL1L2
            // 
            this.lblPGL1L2.AutoSize = true;
            this.lblPGL1L2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblPGL1L2.Location = new System.Drawing.Point(29, 51);
            this.lblPGL1L2.Name = "lblPGL1L2";
            this.lblPGL1L2.Size = new System.Drawing.Size(23, 12);
            this.lblPGL1L2.TabIndex = 0;
            this.lblPGL1L2.Text = "0 V";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.lblGPC3);
            this.groupBox7.Controls.Add(this.lblGPC2);
            this.groupBox7.Controls.Add(this.label109);
            this.groupBox7.Controls.Add(this.label105);
            this.groupBox7.Controls.Add(this.label106);
            this.groupBox7.Controls.Add(this.lblGPC1);
            this.groupBox7.Location = new System.Drawing.Point(3, 339);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(202, 72);
            this.groupBox7.TabIndex = 21;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "发电机电流";
            this.groupBox7.Enter += new System.EventHandler(this.groupBox7_Enter);
            // 
            // lblGPC3
            // 
            this.lblGPC3.AutoSize = true;
            this.lblGPC3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblGPC3.Location = new System.Drawing.Point(150, 49);
            this.lblGPC3.Name = "lblGPC3";
            this.lblGPC3.Size = new System.Drawing.Size(23, 12);
            this.lblGPC3.TabIndex = 0;
            this.lblGPC3.Text = "0 A";
            // 
            // lblGPC2
            // 
            this.lblGPC2.AutoSize = true;
            this.lblGPC2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblGPC2.Location = new System.Drawing.Point(89, 49);
            this.lblGPC2.Name = "lblGPC2";
            this.lblGPC2.Size = new System.Drawing.Size(23, 12);
            this.lblGPC2.TabIndex = 0;
            this.lblGPC2.Text = "0 A";
            // 
            // label109
            // 
            this.label109.AutoSize = true;
            this.label109.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label109.Location = new System.Drawing.Point(155, 26);
            this.label109.Name = "label109";
            this.label109.Size = new System.Drawing.Size(17, 12);
            this.label109.TabIndex = 0;
            this.label109.Text = "L3";
            // 
            // label105
            // 
            this.label105.AutoSize = true;
            this.label105.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label105.Location = new System.Drawing.Point(31, 26);
            this.label105.Name = "label105";
            this.label105.Size = new System.Drawing.Size(17, 12);
            this.label105.TabIndex = 0;
            this.label105.Text = "L1";
            // 
            // label106
            // 
            this.label106.AutoSize = true;
            this.label106.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label106.Location = new System.Drawing.Point(94, 26);
            this.label106.Name = "label106";
            this.label106.Size = new System.Drawing.Size(17, 12);
            this.label106.TabIndex = 0;
            this.label106.Text = "L2";
            // 
            // lblGPC1
            // 
            this.lblGPC1.AutoSize = true;
            this.lblGPC1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblGPC1.Location = new System.Drawing.Point(26, 49);
            this.lblGPC1.Name = "lblGPC1";
            this.lblGPC1.Size = new System.Drawing.Size(23, 12);
            this.lblGPC1.TabIndex = 0;
            this.lblGPC1.Text = "0 A";
            // 
            // lblGLYSL4
            // 
            this.lblGLYSL4.AutoSize = true;
            this.lblGLYSL4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblGLYSL4.Location = new System.Drawing.Point(343, 301);
            this.lblGLYSL4.Name = "lblGLYSL4";
            this.lblGLYSL4.Size = new System.Drawing.Size(29, 12);
            this.lblGLYSL4.TabIndex = 22;
            this.lblGLYSL4.Text = "0.00";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Location = new System.Drawing.Point(216, 301);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 23;
            this.label1.Text = "功率因素：";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.ForeColor = System.Drawing.Color.Blue;
            this.label55.Location = new System.Drawing.Point(413, 301);
            this.label55.Name = "label55";
            this.label55.Size = new System.Drawing.Size(47, 12);
            this.label55.TabIndex = 31;
            this.label55.Text = "温度1：";
            // 
            // label62
            // 
            this.label62.AutoSize = true;
            this.label62.ForeColor = System.Drawing.Color.Blue;
            this.label62.Location = new System.Drawing.Point(413, 324);
            this.label62.Name = "label62";
            this.label62.Size = new System.Drawing.Size(47, 12);
            this.label62.TabIndex = 30;
            this.label62.Text = "油压1：";
            // 
            // lblNoTempratureSensor1
            // 
            this.lblNoTempratureSensor1.AutoSize = true;
            this.lblNoTempratureSensor1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblNoTempratureSensor1.Location = new System.Drawing.Point(513, 301);
            this.lblNoTempratureSensor1.Name = "lblNoTempratureSensor1";
            this.lblNoTempratureSensor1.Size = new System.Drawing.Size(0, 12);
            this.lblNoTempratureSensor1.TabIndex = 33;
            // 
            // lblTemprature1SensorType0
            // 
            this.lblTemprature1SensorType0.AutoSize = true;
            this.lblTemprature1SensorType0.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblTemprature1SensorType0.Location = new System.Drawing.Point(513, 301);
            this.lblTemprature1SensorType0.Name = "lblTemprature1SensorType0";
            this.lblTemprature1SensorType0.Size = new System.Drawing.Size(41, 12);
            this.lblTemprature1SensorType0.TabIndex = 29;
            this.lblTemprature1SensorType0.Text = "XXX ℃";
            // 
            // lblPGP
            // 
            this.lblPGP.AutoSize = true;
            this.lblPGP.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblPGP.Location = new System.Drawing.Point(343, 332);
            this.lblPGP.Name = "lblPGP";
            this.lblPGP.Size = new System.Drawing.Size(41, 12);
            this.lblPGP.TabIndex = 34;
            this.lblPGP.Text = "0.0 Hz";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Blue;
            this.label2.Location = new System.Drawing.Point(216, 332);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 12);
            this.label2.TabIndex = 23;
            this.label2.Text = "发电机频率+：";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // lblGPYouGongP4
            // 
            this.lblGPYouGongP4.AutoSize = true;
            this.lblGPYouGongP4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblGPYouGongP4.Location = new System.Drawing.Point(343, 363);
            this.lblGPYouGongP4.Name = "lblGPYouGongP4";
            this.lblGPYouGongP4.Size = new System.Drawing.Size(29, 12);
            this.lblGPYouGongP4.TabIndex = 35;
            this.lblGPYouGongP4.Text = "0 kW";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Blue;
            this.label3.Location = new System.Drawing.Point(215, 363);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 12);
            this.label3.TabIndex = 23;
            this.label3.Text = "有功功率总数：";
            // 
            // lblGPShiZaiP4
            // 
            this.lblGPShiZaiP4.AutoSize = true;
            this.lblGPShiZaiP4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblGPShiZaiP4.Location = new System.Drawing.Point(343, 394);
            this.lblGPShiZaiP4.Name = "lblGPShiZaiP4";
            this.lblGPShiZaiP4.Size = new System.Drawing.Size(35, 12);
            this.lblGPShiZaiP4.TabIndex = 36;
            this.lblGPShiZaiP4.Text = "0 KVA";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Blue;
            this.label4.Location = new System.Drawing.Point(215, 394);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 12);
            this.label4.TabIndex = 23;
            this.label4.Text = "视在功率总数：";
            // 
            // lblVelocity
            // 
            this.lblVelocity.AutoSize = true;
            this.lblVelocity.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblVelocity.Location = new System.Drawing.Point(513, 347);
            this.lblVelocity.Name = "lblVelocity";
            this.lblVelocity.Size = new System.Drawing.Size(23, 12);
            this.lblVelocity.TabIndex = 38;
            this.lblVelocity.Text = "XXX";
            // 
            // label71
            // 
            this.label71.AutoSize = true;
            this.label71.ForeColor = System.Drawing.Color.Blue;
            this.label71.Location = new System.Drawing.Point(413, 347);
            this.label71.Name = "label71";
            this.label71.Size = new System.Drawing.Size(41, 12);
            this.label71.TabIndex = 37;
            this.label71.Text = "速度：";
            // 
            // label86
            // 
            this.label86.AutoSize = true;
            this.label86.ForeColor = System.Drawing.Color.Blue;
            this.label86.Location = new System.Drawing.Point(413, 370);
            this.label86.Name = "label86";
            this.label86.Size = new System.Drawing.Size(65, 12);
            this.label86.TabIndex = 11;
            this.label86.Text = "模块日期：";
            // 
            // lblModuleDate
            // 
            this.lblModuleDate.AutoSize = true;
            this.lblModuleDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblModuleDate.Location = new System.Drawing.Point(513, 370);
            this.lblModuleDate.Name = "lblModuleDate";
            this.lblModuleDate.Size = new System.Drawing.Size(23, 12);
            this.lblModuleDate.TabIndex = 12;
            this.lblModuleDate.Text = "XXX";
            // 
            // label82
            // 
            this.label82.AutoSize = true;
            this.label82.ForeColor = System.Drawing.Color.Blue;
            this.label82.Location = new System.Drawing.Point(413, 393);
            this.label82.Name = "label82";
            this.label82.Size = new System.Drawing.Size(65, 12);
            this.label82.TabIndex = 15;
            this.label82.Text = "模块时间：";
            // 
            // lblModuleTime
            // 
            this.lblModuleTime.AutoSize = true;
            this.lblModuleTime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblModuleTime.Location = new System.Drawing.Point(513, 393);
            this.lblModuleTime.Name = "lblModuleTime";
            this.lblModuleTime.Size = new System.Drawing.Size(23, 12);
            this.lblModuleTime.TabIndex = 16;
            this.lblModuleTime.Text = "XXX";
            // 
            // label27911
            // 
            this.label27911.AutoSize = true;
            this.label27911.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label27911.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.label27911.Location = new System.Drawing.Point(512, 325);
            this.label27911.Name = "label27911";
            this.label27911.Size = new System.Drawing.Size(41, 12);
            this.label27911.TabIndex = 40;
            this.label27911.Tag = "Cnt/lblNoOilPa1Sensor";
            this.label27911.Text = "XXXKPa";
            // 
            // label263
            // 
            this.label263.AutoSize = true;
            this.label263.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label263.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.label263.Location = new System.Drawing.Point(512, 325);
            this.label263.Name = "label263";
            this.label263.Size = new System.Drawing.Size(41, 12);
            this.label263.TabIndex = 39;
            this.label263.Text = "XXXKpa";
            // 
            // FrmHisAlertioinView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(577, 418);
            this.Controls.Add(this.label27911);
            this.Controls.Add(this.label263);
            this.Controls.Add(this.lblVelocity);
            this.Controls.Add(this.label71);
            this.Controls.Add(this.lblGPShiZaiP4);
            this.Controls.Add(this.lblGPYouGongP4);
            this.Controls.Add(this.lblPGP);
            this.Controls.Add(this.label55);
            this.Controls.Add(this.label62);
            this.Controls.Add(this.lblNoTempratureSensor1);
            this.Controls.Add(this.lblTemprature1SensorType0);
            this.Controls.Add(this.lblModuleTime);
            this.Controls.Add(this.label82);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblGLYSL4);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.lblModuleDate);
            this.Controls.Add(this.lblPowerGentorStatusHis);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label86);
            this.Controls.Add(this.lbJump);
            this.Controls.Add(this.lbStop);
            this.Controls.Add(this.lbAlertion);
            this.Controls.Add(this.lblJump1);
            this.Controls.Add(this.lblStop1);
            this.Controls.Add(this.lblAlertion1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmHisAlertioinView";
            this.Text = "历史报警数据显示";
            this.Load += new System.EventHandler(this.FrmHisAlertioinView_Load);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
