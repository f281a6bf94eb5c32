/*
 * Builds a fixed settings panel for custom time period 3: a group with two delay/output-time
 * inputs (numeric box plus horizontal scroll bar, each capped at 3600) and sixteen stage
 * checkboxes, and a second group with two four-item combo boxes and sixteen more checkboxes. The
 * class has no logic beyond construction and disposal, and each editable control carries a
 * "Cnt/..." Tag string.
 */
using VelriFen.UCs;
using LControllerCommonCls.UCs;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvraVik.UCs.继电器输出
{
	public class 自定义时间段输出3 : VelriFen.UCs.General2.UCFocusOnClick
	{
		private GroupBox groupBox3;

		private GroupBox groupBox2;

		private CusComboBox cusComboBox2;

		private CusComboBox cusComboBox1;

		private CheckBox checkBox33;

		private CheckBox checkBox34;

		private CheckBox checkBox35;

		private CheckBox checkBox36;

		private CheckBox checkBox37;

		private CheckBox checkBox38;

		private CheckBox checkBox39;

		private CheckBox checkBox40;

		private CheckBox checkBox41;

		private CheckBox checkBox42;

		private CheckBox checkBox43;

		private Label label22;

		private CheckBox checkBox44;

		private CheckBox checkBox45;

		private CheckBox checkBox46;

		private CheckBox checkBox47;

		private CheckBox checkBox48;

		private UCPictureBox ucPictureBox2;

		private GroupBox groupBox1;

		private CheckBox checkBox32;

		private Label label11;

		private CheckBox checkBox31;

		private Label label7;

		private CheckBox checkBox30;

		private ScrollBarEx scrollBarEx2;

		private CheckBox checkBox29;

		private Label label8;

		private CheckBox checkBox28;

		private ScrollBarEx scrollBarEx3;

		private CheckBox checkBox27;

		private NumericUpDown numericUpDown2;

		private CheckBox checkBox26;

		private NumericUpDown numericUpDown3;

		private CheckBox checkBox25;

		private Label label9;

		private CheckBox checkBox24;

		private Label label10;

		private CheckBox checkBox23;

		private Label label12;

		private CheckBox checkBox22;

		private Label label13;

		private CheckBox checkBox21;

		private Label label14;

		private CheckBox checkBox20;

		private Label label15;

		private CheckBox checkBox19;

		private CheckBox checkBox17;

		private CheckBox checkBox18;

		private Label label16;

		/// <summary>
		/// Never assigned in this class, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public 自定义时间段输出3()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// The null check lets disposal run safely when no designer components were created.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is suspended and numeric boxes are inside BeginInit/EndInit while properties are
		/// set. Maximum (3600) is assigned before Value (5), so the value lies in range.
		/// SetChildIndex(groupBox3, 0) places the outer group at the front of the base control's
		/// children.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvraVik.UCs.继电器输出.自定义时间段输出3));
			groupBox3 = new System.Windows.Forms.GroupBox();
			groupBox2 = new System.Windows.Forms.GroupBox();
			cusComboBox2 = new LControllerCommonCls.UCs.CusComboBox();
			cusComboBox1 = new LControllerCommonCls.UCs.CusComboBox();
			checkBox33 = new System.Windows.Forms.CheckBox();
			checkBox34 = new System.Windows.Forms.CheckBox();
			checkBox35 = new System.Windows.Forms.CheckBox();
			checkBox36 = new System.Windows.Forms.CheckBox();
			checkBox37 = new System.Windows.Forms.CheckBox();
			checkBox38 = new System.Windows.Forms.CheckBox();
			checkBox39 = new System.Windows.Forms.CheckBox();
			checkBox40 = new System.Windows.Forms.CheckBox();
			checkBox41 = new System.Windows.Forms.CheckBox();
			checkBox42 = new System.Windows.Forms.CheckBox();
			checkBox43 = new System.Windows.Forms.CheckBox();
			label22 = new System.Windows.Forms.Label();
			checkBox44 = new System.Windows.Forms.CheckBox();
			checkBox45 = new System.Windows.Forms.CheckBox();
			checkBox46 = new System.Windows.Forms.CheckBox();
			checkBox47 = new System.Windows.Forms.CheckBox();
			checkBox48 = new System.Windows.Forms.CheckBox();
			ucPictureBox2 = new VelriFen.UCs.UCPictureBox();
			groupBox1 = new System.Windows.Forms.GroupBox();
			checkBox32 = new System.Windows.Forms.CheckBox();
			label11 = new System.Windows.Forms.Label();
			checkBox31 = new System.Windows.Forms.CheckBox();
			label7 = new System.Windows.Forms.Label();
			checkBox30 = new System.Windows.Forms.CheckBox();
			scrollBarEx2 = new VelriFen.UCs.ScrollBarEx();
			checkBox29 = new System.Windows.Forms.CheckBox();
			label8 = new System.Windows.Forms.Label();
			checkBox28 = new System.Windows.Forms.CheckBox();
			scrollBarEx3 = new VelriFen.UCs.ScrollBarEx();
			checkBox27 = new System.Windows.Forms.CheckBox();
			numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			checkBox26 = new System.Windows.Forms.CheckBox();
			numericUpDown3 = new System.Windows.Forms.NumericUpDown();
			checkBox25 = new System.Windows.Forms.CheckBox();
			label9 = new System.Windows.Forms.Label();
			checkBox24 = new System.Windows.Forms.CheckBox();
			label10 = new System.Windows.Forms.Label();
			checkBox23 = new System.Windows.Forms.CheckBox();
			label12 = new System.Windows.Forms.Label();
			checkBox22 = new System.Windows.Forms.CheckBox();
			label13 = new System.Windows.Forms.Label();
			checkBox21 = new System.Windows.Forms.CheckBox();
			label14 = new System.Windows.Forms.Label();
			checkBox20 = new System.Windows.Forms.CheckBox();
			label15 = new System.Windows.Forms.Label();
			checkBox19 = new System.Windows.Forms.CheckBox();
			checkBox17 = new System.Windows.Forms.CheckBox();
			checkBox18 = new System.Windows.Forms.CheckBox();
			label16 = new System.Windows.Forms.Label();
			groupBox3.SuspendLayout();
			groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)ucPictureBox2).BeginInit();
			groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)numericUpDown2).BeginInit();
			((System.ComponentModel.ISupportInitialize)numericUpDown3).BeginInit();
			SuspendLayout();
			groupBox3.Controls.Add(groupBox2);
			groupBox3.Controls.Add(ucPictureBox2);
			groupBox3.Controls.Add(groupBox1);
			groupBox3.Controls.Add(label16);
			groupBox3.Location = new System.Drawing.Point(3, 25);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new System.Drawing.Size(740, 500);
			groupBox3.TabIndex = 38;
			groupBox3.TabStop = false;
			groupBox2.Controls.Add(cusComboBox2);
			groupBox2.Controls.Add(cusComboBox1);
			groupBox2.Controls.Add(checkBox33);
			groupBox2.Controls.Add(checkBox34);
			groupBox2.Controls.Add(checkBox35);
			groupBox2.Controls.Add(checkBox36);
			groupBox2.Controls.Add(checkBox37);
			groupBox2.Controls.Add(checkBox38);
			groupBox2.Controls.Add(checkBox39);
			groupBox2.Controls.Add(checkBox40);
			groupBox2.Controls.Add(checkBox41);
			groupBox2.Controls.Add(checkBox42);
			groupBox2.Controls.Add(checkBox43);
			groupBox2.Controls.Add(label22);
			groupBox2.Controls.Add(checkBox44);
			groupBox2.Controls.Add(checkBox45);
			groupBox2.Controls.Add(checkBox46);
			groupBox2.Controls.Add(checkBox47);
			groupBox2.Controls.Add(checkBox48);
			groupBox2.Font = new System.Drawing.Font("微软雅黑", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
			groupBox2.ForeColor = System.Drawing.Color.Blue;
			groupBox2.Location = new System.Drawing.Point(443, 23);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(277, 118);
			groupBox2.TabIndex = 36;
			groupBox2.TabStop = false;
			groupBox2.Text = "S2";
			cusComboBox2.DropDownHeight = 390;
			cusComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cusComboBox2.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			cusComboBox2.FormattingEnabled = true;
			cusComboBox2.IntegralHeight = false;
			cusComboBox2.Items.AddRange(new object[4] { "三相四线(3P4L)", "三相三线(3P3L)", "两相三线(2P3L)", "单相两线(1P2L)" });
			cusComboBox2.Location = new System.Drawing.Point(14, 44);
			cusComboBox2.Name = "cusComboBox2";
			cusComboBox2.Size = new System.Drawing.Size(249, 23);
			cusComboBox2.TabIndex = 7;
			cusComboBox2.Tag = "Cnt/UserCfgTime3Type选择";
			cusComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cusComboBox1.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			cusComboBox1.FormattingEnabled = true;
			cusComboBox1.Items.AddRange(new object[4] { "三相四线(3P4L)", "三相三线(3P3L)", "两相三线(2P3L)", "单相两线(1P2L)" });
			cusComboBox1.Location = new System.Drawing.Point(14, 76);
			cusComboBox1.Name = "cusComboBox1";
			cusComboBox1.Size = new System.Drawing.Size(249, 23);
			cusComboBox1.TabIndex = 7;
			cusComboBox1.Tag = "Cnt/UserCfgTime3Active选择";
			checkBox33.AutoSize = true;
			checkBox33.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox33.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox33.Location = new System.Drawing.Point(567, 243);
			checkBox33.Name = "checkBox33";
			checkBox33.Size = new System.Drawing.Size(87, 22);
			checkBox33.TabIndex = 42;
			checkBox33.Tag = "Cnt/自定义时间段1停稳后使能";
			checkBox33.Text = "16 停稳后";
			checkBox33.UseVisualStyleBackColor = true;
			checkBox34.AutoSize = true;
			checkBox34.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox34.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox34.Location = new System.Drawing.Point(567, 215);
			checkBox34.Name = "checkBox34";
			checkBox34.Size = new System.Drawing.Size(101, 22);
			checkBox34.TabIndex = 42;
			checkBox34.Tag = "Cnt/自定义时间段1停机失败使能";
			checkBox34.Text = "15 停机失败";
			checkBox34.UseVisualStyleBackColor = true;
			checkBox35.AutoSize = true;
			checkBox35.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox35.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox35.Location = new System.Drawing.Point(567, 187);
			checkBox35.Name = "checkBox35";
			checkBox35.Size = new System.Drawing.Size(101, 22);
			checkBox35.TabIndex = 42;
			checkBox35.Tag = "Cnt/自定义时间段1等待停稳使能";
			checkBox35.Text = "14 等待停稳";
			checkBox35.UseVisualStyleBackColor = true;
			checkBox36.AutoSize = true;
			checkBox36.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox36.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox36.Location = new System.Drawing.Point(567, 159);
			checkBox36.Name = "checkBox36";
			checkBox36.Size = new System.Drawing.Size(101, 22);
			checkBox36.TabIndex = 42;
			checkBox36.Tag = "Cnt/自定义时间段1得电停机使能";
			checkBox36.Text = "13 得电停机";
			checkBox36.UseVisualStyleBackColor = true;
			checkBox37.AutoSize = true;
			checkBox37.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox37.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox37.Location = new System.Drawing.Point(378, 243);
			checkBox37.Name = "checkBox37";
			checkBox37.Size = new System.Drawing.Size(101, 22);
			checkBox37.TabIndex = 42;
			checkBox37.Tag = "Cnt/自定义时间段1停机怠速使能";
			checkBox37.Text = "12 停机怠速";
			checkBox37.UseVisualStyleBackColor = true;
			checkBox38.AutoSize = true;
			checkBox38.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox38.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox38.Location = new System.Drawing.Point(378, 215);
			checkBox38.Name = "checkBox38";
			checkBox38.Size = new System.Drawing.Size(101, 22);
			checkBox38.TabIndex = 42;
			checkBox38.Tag = "Cnt/自定义时间段1高速散热使能";
			checkBox38.Text = "11 高速散热";
			checkBox38.UseVisualStyleBackColor = true;
			checkBox39.AutoSize = true;
			checkBox39.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox39.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox39.Location = new System.Drawing.Point(378, 187);
			checkBox39.Name = "checkBox39";
			checkBox39.Size = new System.Drawing.Size(101, 22);
			checkBox39.TabIndex = 42;
			checkBox39.Tag = "Cnt/自定义时间段1正常运行使能";
			checkBox39.Text = "10 正常运行";
			checkBox39.UseVisualStyleBackColor = true;
			checkBox40.AutoSize = true;
			checkBox40.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox40.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox40.Location = new System.Drawing.Point(378, 159);
			checkBox40.Name = "checkBox40";
			checkBox40.Size = new System.Drawing.Size(94, 22);
			checkBox40.TabIndex = 42;
			checkBox40.Tag = "Cnt/自定义时间段1准备带载使能";
			checkBox40.Text = "9 准备带载";
			checkBox40.UseVisualStyleBackColor = true;
			checkBox41.AutoSize = true;
			checkBox41.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox41.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox41.Location = new System.Drawing.Point(196, 243);
			checkBox41.Name = "checkBox41";
			checkBox41.Size = new System.Drawing.Size(94, 22);
			checkBox41.TabIndex = 42;
			checkBox41.Tag = "Cnt/自定义时间段1高速暖机使能";
			checkBox41.Text = "8 高速暖机";
			checkBox41.UseVisualStyleBackColor = true;
			checkBox42.AutoSize = true;
			checkBox42.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox42.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox42.Location = new System.Drawing.Point(42, 243);
			checkBox42.Name = "checkBox42";
			checkBox42.Size = new System.Drawing.Size(66, 22);
			checkBox42.TabIndex = 42;
			checkBox42.Tag = "Cnt/自定义时间段1起动使能";
			checkBox42.Text = "4 起动";
			checkBox42.UseVisualStyleBackColor = true;
			checkBox43.AutoSize = true;
			checkBox43.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox43.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox43.Location = new System.Drawing.Point(196, 215);
			checkBox43.Name = "checkBox43";
			checkBox43.Size = new System.Drawing.Size(94, 22);
			checkBox43.TabIndex = 42;
			checkBox43.Tag = "Cnt/自定义时间段1开机怠速使能";
			checkBox43.Text = "7 开机怠速";
			checkBox43.UseVisualStyleBackColor = true;
			label22.AutoSize = true;
			label22.Font = new System.Drawing.Font("微软雅黑", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label22.ForeColor = System.Drawing.Color.Blue;
			label22.Location = new System.Drawing.Point(39, 129);
			label22.Name = "label22";
			label22.Size = new System.Drawing.Size(126, 21);
			label22.TabIndex = 36;
			label22.Text = "选择有效时间段:";
			checkBox44.AutoSize = true;
			checkBox44.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox44.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox44.Location = new System.Drawing.Point(42, 215);
			checkBox44.Name = "checkBox44";
			checkBox44.Size = new System.Drawing.Size(94, 22);
			checkBox44.TabIndex = 42;
			checkBox44.Tag = "Cnt/自定义时间段1燃油输出使能";
			checkBox44.Text = "3 燃油输出";
			checkBox44.UseVisualStyleBackColor = true;
			checkBox45.AutoSize = true;
			checkBox45.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox45.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox45.Location = new System.Drawing.Point(196, 187);
			checkBox45.Name = "checkBox45";
			checkBox45.Size = new System.Drawing.Size(94, 22);
			checkBox45.TabIndex = 42;
			checkBox45.Tag = "Cnt/自定义时间段1安全延时使能";
			checkBox45.Text = "6 安全延时";
			checkBox45.UseVisualStyleBackColor = true;
			checkBox46.AutoSize = true;
			checkBox46.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox46.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox46.Location = new System.Drawing.Point(42, 187);
			checkBox46.Name = "checkBox46";
			checkBox46.Size = new System.Drawing.Size(66, 22);
			checkBox46.TabIndex = 42;
			checkBox46.Tag = "Cnt/自定义时间段1预热使能";
			checkBox46.Text = "2 预热";
			checkBox46.UseVisualStyleBackColor = true;
			checkBox47.AutoSize = true;
			checkBox47.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox47.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox47.Location = new System.Drawing.Point(42, 159);
			checkBox47.Name = "checkBox47";
			checkBox47.Size = new System.Drawing.Size(66, 22);
			checkBox47.TabIndex = 42;
			checkBox47.Tag = "Cnt/自定义时间段1待机使能";
			checkBox47.Text = "1 待机";
			checkBox47.UseVisualStyleBackColor = true;
			checkBox48.AutoSize = true;
			checkBox48.Font = new System.Drawing.Font("Trebuchet MS", 10f);
			checkBox48.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox48.Location = new System.Drawing.Point(196, 159);
			checkBox48.Name = "checkBox48";
			checkBox48.Size = new System.Drawing.Size(94, 22);
			checkBox48.TabIndex = 42;
			checkBox48.Tag = "Cnt/自定义时间段1起动间隔使能";
			checkBox48.Text = "5 起动间隔";
			checkBox48.UseVisualStyleBackColor = true;
			ucPictureBox2.Image = (System.Drawing.Image)resources.GetObject("ucPictureBox2.Image");
			ucPictureBox2.ImageTransColor = System.Drawing.Color.FromArgb(236, 233, 216);
			ucPictureBox2.ImgNormal = null;
			ucPictureBox2.ImgSpecial = null;
			ucPictureBox2.Location = new System.Drawing.Point(100, 159);
			ucPictureBox2.Name = "ucPictureBox2";
			ucPictureBox2.Size = new System.Drawing.Size(518, 45);
			ucPictureBox2.TabIndex = 9;
			ucPictureBox2.TabStop = false;
			groupBox1.Controls.Add(checkBox32);
			groupBox1.Controls.Add(label11);
			groupBox1.Controls.Add(checkBox31);
			groupBox1.Controls.Add(label7);
			groupBox1.Controls.Add(checkBox30);
			groupBox1.Controls.Add(scrollBarEx2);
			groupBox1.Controls.Add(checkBox29);
			groupBox1.Controls.Add(label8);
			groupBox1.Controls.Add(checkBox28);
			groupBox1.Controls.Add(scrollBarEx3);
			groupBox1.Controls.Add(checkBox27);
			groupBox1.Controls.Add(numericUpDown2);
			groupBox1.Controls.Add(checkBox26);
			groupBox1.Controls.Add(numericUpDown3);
			groupBox1.Controls.Add(checkBox25);
			groupBox1.Controls.Add(label9);
			groupBox1.Controls.Add(checkBox24);
			groupBox1.Controls.Add(label10);
			groupBox1.Controls.Add(checkBox23);
			groupBox1.Controls.Add(label12);
			groupBox1.Controls.Add(checkBox22);
			groupBox1.Controls.Add(label13);
			groupBox1.Controls.Add(checkBox21);
			groupBox1.Controls.Add(label14);
			groupBox1.Controls.Add(checkBox20);
			groupBox1.Controls.Add(label15);
			groupBox1.Controls.Add(checkBox19);
			groupBox1.Controls.Add(checkBox17);
			groupBox1.Controls.Add(checkBox18);
			groupBox1.Font = new System.Drawing.Font("微软雅黑", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
			groupBox1.ForeColor = System.Drawing.Color.Blue;
			groupBox1.Location = new System.Drawing.Point(19, 204);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(701, 279);
			groupBox1.TabIndex = 36;
			groupBox1.TabStop = false;
			groupBox1.Text = "S1";
			checkBox32.AutoSize = true;
			checkBox32.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox32.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox32.Location = new System.Drawing.Point(567, 245);
			checkBox32.Name = "checkBox32";
			checkBox32.Size = new System.Drawing.Size(89, 20);
			checkBox32.TabIndex = 42;
			checkBox32.Tag = "Cnt/自定义时间段3停稳后使能";
			checkBox32.Text = "16 停稳后";
			checkBox32.UseVisualStyleBackColor = true;
			label11.AutoSize = true;
			label11.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label11.ForeColor = System.Drawing.Color.Black;
			label11.Location = new System.Drawing.Point(42, 47);
			label11.Name = "label11";
			label11.Size = new System.Drawing.Size(92, 16);
			label11.TabIndex = 36;
			label11.Text = "延时输出时间";
			checkBox31.AutoSize = true;
			checkBox31.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox31.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox31.Location = new System.Drawing.Point(567, 217);
			checkBox31.Name = "checkBox31";
			checkBox31.Size = new System.Drawing.Size(103, 20);
			checkBox31.TabIndex = 42;
			checkBox31.Tag = "Cnt/自定义时间段3停机失败使能";
			checkBox31.Text = "15 停机失败";
			checkBox31.UseVisualStyleBackColor = true;
			label7.AutoSize = true;
			label7.BackColor = System.Drawing.Color.Transparent;
			label7.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label7.ForeColor = System.Drawing.Color.FromArgb(192, 64, 0);
			label7.Location = new System.Drawing.Point(515, 47);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(21, 15);
			label7.TabIndex = 40;
			label7.Tag = "Cnt/UserCfgTime3OutputDelayvalue";
			label7.Text = "5s";
			checkBox30.AutoSize = true;
			checkBox30.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox30.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox30.Location = new System.Drawing.Point(567, 189);
			checkBox30.Name = "checkBox30";
			checkBox30.Size = new System.Drawing.Size(103, 20);
			checkBox30.TabIndex = 42;
			checkBox30.Tag = "Cnt/自定义时间段3等待停稳使能";
			checkBox30.Text = "14 等待停稳";
			checkBox30.UseVisualStyleBackColor = true;
			scrollBarEx2.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			scrollBarEx2.Location = new System.Drawing.Point(269, 45);
			scrollBarEx2.Maximum = 3600;
			scrollBarEx2.Name = "scrollBarEx2";
			scrollBarEx2.Orientation = VelriFen.UCs.ScrollBarOrientation.Horizontal;
			scrollBarEx2.Size = new System.Drawing.Size(240, 19);
			scrollBarEx2.TabIndex = 39;
			scrollBarEx2.Tag = "Cnt/UserCfgTime3OutputDelayscroll";
			scrollBarEx2.Text = "scrollBarEx1";
			checkBox29.AutoSize = true;
			checkBox29.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox29.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox29.Location = new System.Drawing.Point(567, 161);
			checkBox29.Name = "checkBox29";
			checkBox29.Size = new System.Drawing.Size(103, 20);
			checkBox29.TabIndex = 42;
			checkBox29.Tag = "Cnt/自定义时间段3得电停机使能";
			checkBox29.Text = "13 得电停机";
			checkBox29.UseVisualStyleBackColor = true;
			label8.AutoSize = true;
			label8.BackColor = System.Drawing.Color.Transparent;
			label8.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label8.ForeColor = System.Drawing.Color.FromArgb(192, 64, 0);
			label8.Location = new System.Drawing.Point(515, 77);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(21, 15);
			label8.TabIndex = 40;
			label8.Tag = "Cnt/UserCfgTime3OutputTimevalue";
			label8.Text = "5s";
			checkBox28.AutoSize = true;
			checkBox28.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox28.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox28.Location = new System.Drawing.Point(380, 245);
			checkBox28.Name = "checkBox28";
			checkBox28.Size = new System.Drawing.Size(103, 20);
			checkBox28.TabIndex = 42;
			checkBox28.Tag = "Cnt/自定义时间段3停机怠速使能";
			checkBox28.Text = "12 停机怠速";
			checkBox28.UseVisualStyleBackColor = true;
			scrollBarEx3.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			scrollBarEx3.Location = new System.Drawing.Point(269, 75);
			scrollBarEx3.Maximum = 3600;
			scrollBarEx3.Name = "scrollBarEx3";
			scrollBarEx3.Orientation = VelriFen.UCs.ScrollBarOrientation.Horizontal;
			scrollBarEx3.Size = new System.Drawing.Size(240, 19);
			scrollBarEx3.TabIndex = 39;
			scrollBarEx3.Tag = "Cnt/UserCfgTime3OutputTimescroll";
			scrollBarEx3.Text = "scrollBarEx1";
			checkBox27.AutoSize = true;
			checkBox27.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox27.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox27.Location = new System.Drawing.Point(380, 217);
			checkBox27.Name = "checkBox27";
			checkBox27.Size = new System.Drawing.Size(103, 20);
			checkBox27.TabIndex = 42;
			checkBox27.Tag = "Cnt/自定义时间段3高速散热使能";
			checkBox27.Text = "11 高速散热";
			checkBox27.UseVisualStyleBackColor = true;
			numericUpDown2.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			numericUpDown2.Location = new System.Drawing.Point(177, 44);
			int[] bits = new int[4] { 3600, 0, 0, 0 };
			numericUpDown2.Maximum = new decimal(bits);
			numericUpDown2.Name = "numericUpDown2";
			numericUpDown2.Size = new System.Drawing.Size(65, 21);
			numericUpDown2.TabIndex = 38;
			numericUpDown2.Tag = "Cnt/UserCfgTime3OutputDelayupDown";
			numericUpDown2.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
			bits = new int[4] { 5, 0, 0, 0 };
			numericUpDown2.Value = new decimal(bits);
			checkBox26.AutoSize = true;
			checkBox26.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox26.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox26.Location = new System.Drawing.Point(380, 189);
			checkBox26.Name = "checkBox26";
			checkBox26.Size = new System.Drawing.Size(103, 20);
			checkBox26.TabIndex = 42;
			checkBox26.Tag = "Cnt/自定义时间段3正常运行使能";
			checkBox26.Text = "10 正常运行";
			checkBox26.UseVisualStyleBackColor = true;
			numericUpDown3.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			numericUpDown3.Location = new System.Drawing.Point(177, 74);
			bits = new int[4] { 3600, 0, 0, 0 };
			numericUpDown3.Maximum = new decimal(bits);
			numericUpDown3.Name = "numericUpDown3";
			numericUpDown3.Size = new System.Drawing.Size(65, 21);
			numericUpDown3.TabIndex = 38;
			numericUpDown3.Tag = "Cnt/UserCfgTime3OutputTimeupDown";
			numericUpDown3.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
			bits = new int[4] { 5, 0, 0, 0 };
			numericUpDown3.Value = new decimal(bits);
			checkBox25.AutoSize = true;
			checkBox25.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox25.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox25.Location = new System.Drawing.Point(380, 161);
			checkBox25.Name = "checkBox25";
			checkBox25.Size = new System.Drawing.Size(95, 20);
			checkBox25.TabIndex = 42;
			checkBox25.Tag = "Cnt/自定义时间段3准备带载使能";
			checkBox25.Text = "9 准备带载";
			checkBox25.UseVisualStyleBackColor = true;
			label9.AutoSize = true;
			label9.BackColor = System.Drawing.Color.Transparent;
			label9.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label9.ForeColor = System.Drawing.Color.Blue;
			label9.Location = new System.Drawing.Point(589, 47);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(61, 15);
			label9.TabIndex = 41;
			label9.Text = "(0-7200s)";
			checkBox24.AutoSize = true;
			checkBox24.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox24.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox24.Location = new System.Drawing.Point(202, 245);
			checkBox24.Name = "checkBox24";
			checkBox24.Size = new System.Drawing.Size(95, 20);
			checkBox24.TabIndex = 42;
			checkBox24.Tag = "Cnt/自定义时间段3高速暖机使能";
			checkBox24.Text = "8 高速暖机";
			checkBox24.UseVisualStyleBackColor = true;
			label10.AutoSize = true;
			label10.BackColor = System.Drawing.Color.Transparent;
			label10.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label10.ForeColor = System.Drawing.Color.Blue;
			label10.Location = new System.Drawing.Point(589, 77);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(61, 15);
			label10.TabIndex = 41;
			label10.Text = "(0-7200s)";
			checkBox23.AutoSize = true;
			checkBox23.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox23.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox23.Location = new System.Drawing.Point(42, 245);
			checkBox23.Name = "checkBox23";
			checkBox23.Size = new System.Drawing.Size(67, 20);
			checkBox23.TabIndex = 42;
			checkBox23.Tag = "Cnt/自定义时间段3起动使能";
			checkBox23.Text = "4 起动";
			checkBox23.UseVisualStyleBackColor = true;
			label12.AutoSize = true;
			label12.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label12.ForeColor = System.Drawing.Color.Black;
			label12.Location = new System.Drawing.Point(42, 77);
			label12.Name = "label12";
			label12.Size = new System.Drawing.Size(64, 16);
			label12.TabIndex = 36;
			label12.Text = "输出时间";
			checkBox22.AutoSize = true;
			checkBox22.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox22.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox22.Location = new System.Drawing.Point(202, 217);
			checkBox22.Name = "checkBox22";
			checkBox22.Size = new System.Drawing.Size(95, 20);
			checkBox22.TabIndex = 42;
			checkBox22.Tag = "Cnt/自定义时间段3开机怠速使能";
			checkBox22.Text = "7 开机怠速";
			checkBox22.UseVisualStyleBackColor = true;
			label13.AutoSize = true;
			label13.Font = new System.Drawing.Font("微软雅黑", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label13.ForeColor = System.Drawing.Color.Blue;
			label13.Location = new System.Drawing.Point(37, 131);
			label13.Name = "label13";
			label13.Size = new System.Drawing.Size(126, 21);
			label13.TabIndex = 36;
			label13.Text = "选择有效时间段:";
			checkBox21.AutoSize = true;
			checkBox21.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox21.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox21.Location = new System.Drawing.Point(42, 217);
			checkBox21.Name = "checkBox21";
			checkBox21.Size = new System.Drawing.Size(95, 20);
			checkBox21.TabIndex = 42;
			checkBox21.Tag = "Cnt/自定义时间段3燃油输出使能";
			checkBox21.Text = "3 燃油输出";
			checkBox21.UseVisualStyleBackColor = true;
			label14.AutoSize = true;
			label14.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label14.ForeColor = System.Drawing.Color.Black;
			label14.Location = new System.Drawing.Point(245, 46);
			label14.Name = "label14";
			label14.Size = new System.Drawing.Size(14, 15);
			label14.TabIndex = 37;
			label14.Text = "s";
			checkBox20.AutoSize = true;
			checkBox20.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox20.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox20.Location = new System.Drawing.Point(202, 189);
			checkBox20.Name = "checkBox20";
			checkBox20.Size = new System.Drawing.Size(95, 20);
			checkBox20.TabIndex = 42;
			checkBox20.Tag = "Cnt/自定义时间段3安全延时使能";
			checkBox20.Text = "6 安全延时";
			checkBox20.UseVisualStyleBackColor = true;
			label15.AutoSize = true;
			label15.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label15.ForeColor = System.Drawing.Color.Black;
			label15.Location = new System.Drawing.Point(245, 76);
			label15.Name = "label15";
			label15.Size = new System.Drawing.Size(14, 15);
			label15.TabIndex = 37;
			label15.Text = "s";
			checkBox19.AutoSize = true;
			checkBox19.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox19.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox19.Location = new System.Drawing.Point(42, 189);
			checkBox19.Name = "checkBox19";
			checkBox19.Size = new System.Drawing.Size(67, 20);
			checkBox19.TabIndex = 42;
			checkBox19.Tag = "Cnt/自定义时间段3预热使能";
			checkBox19.Text = "2 预热";
			checkBox19.UseVisualStyleBackColor = true;
			checkBox17.AutoSize = true;
			checkBox17.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox17.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox17.Location = new System.Drawing.Point(42, 161);
			checkBox17.Name = "checkBox17";
			checkBox17.Size = new System.Drawing.Size(67, 20);
			checkBox17.TabIndex = 42;
			checkBox17.Tag = "Cnt/自定义时间段3待机使能";
			checkBox17.Text = "1 待机";
			checkBox17.UseVisualStyleBackColor = true;
			checkBox18.AutoSize = true;
			checkBox18.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkBox18.ForeColor = System.Drawing.SystemColors.ControlText;
			checkBox18.Location = new System.Drawing.Point(202, 161);
			checkBox18.Name = "checkBox18";
			checkBox18.Size = new System.Drawing.Size(95, 20);
			checkBox18.TabIndex = 42;
			checkBox18.Tag = "Cnt/自定义时间段3起动间隔使能";
			checkBox18.Text = "5 起动间隔";
			checkBox18.UseVisualStyleBackColor = true;
			label16.AutoSize = true;
			label16.Font = new System.Drawing.Font("微软雅黑", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			label16.ForeColor = System.Drawing.Color.Blue;
			label16.Location = new System.Drawing.Point(18, 23);
			label16.Name = "label16";
			label16.Size = new System.Drawing.Size(24, 26);
			label16.TabIndex = 8;
			label16.Text = "3";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(groupBox3);
			base.Name = "自定义时间段输出3";
			base.Size = new System.Drawing.Size(747, 529);
			base.Controls.SetChildIndex(groupBox3, 0);
			groupBox3.ResumeLayout(false);
			groupBox3.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)ucPictureBox2).EndInit();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)numericUpDown2).EndInit();
			((System.ComponentModel.ISupportInitialize)numericUpDown3).EndInit();
			ResumeLayout(false);
		}
	}
}
