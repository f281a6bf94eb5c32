/*
 * Builds a WinForms settings page for one analog sensor. A top group holds sensor and curve-type
 * combo boxes, an open-circuit action combo and a name box. Below it are four alarm groups: low
 * shutdown, low warning, high warning and high shutdown. Each group pairs up-down boxes with
 * scroll bars and value labels. The constructor only runs InitializeComponent, and no event
 * handlers are attached in this file.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelriFen.UCs;

namespace EvraVik.UCs
{
	public class UCAnalog3 : VelriFen.UCs.General2.UCFocusOnClick
	{
		private Panel panel2;

		private Panel panel3;

		private CheckBox checkBox1;

		private CheckBox checkBox7;

		private CheckBox checkBox6;

		private CheckBox checkBox5;

		private GroupBox groupBox2;

		private UCBorderClrPannel ucBorderClrPannel1;

		private Label label3;

		private Label label4;

		private NumericUpDown numericUpDown1;

		private Label label5;

		private Label label6;

		private NumericUpDown numericUpDown2;

		private Label label7;

		private Label label8;

		private ScrollBarEx scrollBarEx1;

		private Label label9;

		private ScrollBarEx scrollBarEx2;

		private Label label10;

		private GroupBox groupBox5;

		private UCBorderClrPannel ucBorderClrPannel9;

		private Label label69;

		private Label label70;

		private NumericUpDown numericUpDown17;

		private Label label71;

		private Label label72;

		private NumericUpDown numericUpDown18;

		private Label label73;

		private Label label74;

		private ScrollBarEx scrollBarEx17;

		private Label label75;

		private ScrollBarEx scrollBarEx18;

		private Label label76;

		private GroupBox groupBox4;

		private UCBorderClrPannel ucBorderClrPannel8;

		private Label label57;

		private NumericUpDown numericUpDown14;

		private Label label58;

		private NumericUpDown numericUpDown15;

		private Label label59;

		private Label label60;

		private NumericUpDown numericUpDown16;

		private Label label61;

		private Label label62;

		private Label label63;

		private Label label64;

		private Label label65;

		private ScrollBarEx scrollBarEx14;

		private Label label66;

		private ScrollBarEx scrollBarEx15;

		private Label label67;

		private Label label68;

		private ScrollBarEx scrollBarEx16;

		private GroupBox groupBox3;

		private UCBorderClrPannel ucBorderClrPannel5;

		private Label label1;

		private NumericUpDown numericUpDown6;

		private Label label2;

		private NumericUpDown numericUpDown7;

		private Label label11;

		private Label label13;

		private NumericUpDown numericUpDown13;

		private Label label49;

		private Label label50;

		private Label label51;

		private Label label52;

		private Label label53;

		private ScrollBarEx scrollBarEx3;

		private Label label54;

		private ScrollBarEx scrollBarEx4;

		private Label label55;

		private Label label56;

		private ScrollBarEx scrollBarEx13;

		private GroupBox groupBox1;

		private UCBorderClrPannel ucBorderClrPannel7;

		private Label label20;

		private TextBox textBox2;

		private Label label21;

		private LControllerCommonCls.UCs.CusComboBox cusComboBox7;

		private LControllerCommonCls.UCs.CusComboBox cusComboBox8;

		private LControllerCommonCls.UCs.CusComboBox cusComboBox9;

		private LControllerCommonCls.UCs.CusComboBox cusComboBox10;

		private Label label48;

		private Label label16;

		private LControllerCommonCls.UCs.CusComboBox cusComboBox6;

		private CusButton cusButton4;

		private CusButton cusButton5;

		private CusButton cusButton6;

		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose only forwards to
		/// the base.
		/// </summary>
		private IContainer components = null;

		public UCAnalog3()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Threshold and return up-downs range from 30 to 30000 and start at 30000. Their scroll
		/// bars share that range but start at 30. Delay up-downs range from 0 to 3600 and start at
		/// 5, which matches the "5s" value labels. The three curve-type combos share one location,
		/// and so do their three buttons.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(UCAnalog3));
			this.panel2 = new Panel();
			this.panel3 = new Panel();
			this.checkBox1 = new CheckBox();
			this.checkBox7 = new CheckBox();
			this.checkBox6 = new CheckBox();
			this.checkBox5 = new CheckBox();
			this.groupBox2 = new GroupBox();
			this.ucBorderClrPannel1 = new UCBorderClrPannel();
			this.label3 = new Label();
			this.label4 = new Label();
			this.numericUpDown1 = new NumericUpDown();
			this.label5 = new Label();
			this.label6 = new Label();
			this.numericUpDown2 = new NumericUpDown();
			this.label7 = new Label();
			this.label8 = new Label();
			this.scrollBarEx1 = new ScrollBarEx();
			this.label9 = new Label();
			this.scrollBarEx2 = new ScrollBarEx();
			this.label10 = new Label();
			this.groupBox5 = new GroupBox();
			this.ucBorderClrPannel9 = new UCBorderClrPannel();
			this.label69 = new Label();
			this.label70 = new Label();
			this.numericUpDown17 = new NumericUpDown();
			this.label71 = new Label();
			this.label72 = new Label();
			this.numericUpDown18 = new NumericUpDown();
			this.label73 = new Label();
			this.label74 = new Label();
			this.scrollBarEx17 = new ScrollBarEx();
			this.label75 = new Label();
			this.scrollBarEx18 = new ScrollBarEx();
			this.label76 = new Label();
			this.groupBox4 = new GroupBox();
			this.ucBorderClrPannel8 = new UCBorderClrPannel();
			this.label57 = new Label();
			this.numericUpDown14 = new NumericUpDown();
			this.label58 = new Label();
			this.numericUpDown15 = new NumericUpDown();
			this.label59 = new Label();
			this.label60 = new Label();
			this.numericUpDown16 = new NumericUpDown();
			this.label61 = new Label();
			this.label62 = new Label();
			this.label63 = new Label();
			this.label64 = new Label();
			this.label65 = new Label();
			this.scrollBarEx14 = new ScrollBarEx();
			this.label66 = new Label();
			this.scrollBarEx15 = new ScrollBarEx();
			this.label67 = new Label();
			this.label68 = new Label();
			this.scrollBarEx16 = new ScrollBarEx();
			this.groupBox3 = new GroupBox();
			this.ucBorderClrPannel5 = new UCBorderClrPannel();
			this.label1 = new Label();
			this.numericUpDown6 = new NumericUpDown();
			this.label2 = new Label();
			this.numericUpDown7 = new NumericUpDown();
			this.label11 = new Label();
			this.label13 = new Label();
			this.numericUpDown13 = new NumericUpDown();
			this.label49 = new Label();
			this.label50 = new Label();
			this.label51 = new Label();
			this.label52 = new Label();
			this.label53 = new Label();
			this.scrollBarEx3 = new ScrollBarEx();
			this.label54 = new Label();
			this.scrollBarEx4 = new ScrollBarEx();
			this.label55 = new Label();
			this.label56 = new Label();
			this.scrollBarEx13 = new ScrollBarEx();
			this.groupBox1 = new GroupBox();
			this.ucBorderClrPannel7 = new UCBorderClrPannel();
			this.label20 = new Label();
			this.textBox2 = new TextBox();
			this.label21 = new Label();
			this.cusButton4 = new CusButton();
			this.cusComboBox7 = new LControllerCommonCls.UCs.CusComboBox();
			this.cusButton5 = new CusButton();
			this.cusComboBox8 = new LControllerCommonCls.UCs.CusComboBox();
			this.cusButton6 = new CusButton();
			this.cusComboBox9 = new LControllerCommonCls.UCs.CusComboBox();
			this.cusComboBox10 = new LControllerCommonCls.UCs.CusComboBox();
			this.label48 = new Label();
			this.label16 = new Label();
			this.cusComboBox6 = new LControllerCommonCls.UCs.CusComboBox();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.ucBorderClrPannel1.SuspendLayout();
			((ISupportInitialize)this.numericUpDown1).BeginInit();
			((ISupportInitialize)this.numericUpDown2).BeginInit();
			this.groupBox5.SuspendLayout();
			this.ucBorderClrPannel9.SuspendLayout();
			((ISupportInitialize)this.numericUpDown17).BeginInit();
			((ISupportInitialize)this.numericUpDown18).BeginInit();
			this.groupBox4.SuspendLayout();
			this.ucBorderClrPannel8.SuspendLayout();
			((ISupportInitialize)this.numericUpDown14).BeginInit();
			((ISupportInitialize)this.numericUpDown15).BeginInit();
			((ISupportInitialize)this.numericUpDown16).BeginInit();
			this.groupBox3.SuspendLayout();
			this.ucBorderClrPannel5.SuspendLayout();
			((ISupportInitialize)this.numericUpDown6).BeginInit();
			((ISupportInitialize)this.numericUpDown7).BeginInit();
			((ISupportInitialize)this.numericUpDown13).BeginInit();
			this.groupBox1.SuspendLayout();
			this.ucBorderClrPannel7.SuspendLayout();
			base.SuspendLayout();
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.groupBox1);
			this.panel2.Location = new Point(3, 20);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(717, 690);
			this.panel2.TabIndex = 45;
			this.panel3.Controls.Add(this.checkBox1);
			this.panel3.Controls.Add(this.checkBox7);
			this.panel3.Controls.Add(this.checkBox6);
			this.panel3.Controls.Add(this.checkBox5);
			this.panel3.Controls.Add(this.groupBox2);
			this.panel3.Controls.Add(this.groupBox5);
			this.panel3.Controls.Add(this.groupBox4);
			this.panel3.Controls.Add(this.groupBox3);
			this.panel3.Location = new Point(0, 168);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(717, 523);
			this.panel3.TabIndex = 45;
			this.panel3.Tag = "Cnt/Sensor3类型选中有效传感器";
			this.checkBox1.AutoSize = true;
			this.checkBox1.BackColor = SystemColors.Control;
			this.checkBox1.Font = new Font("微软雅黑", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
			this.checkBox1.ForeColor = Color.Blue;
			this.checkBox1.Location = new Point(21, 3);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new Size(93, 26);
			this.checkBox1.TabIndex = 36;
			this.checkBox1.Tag = "Cnt/Sensor3Under停机选项使能能";
			this.checkBox1.Text = "过低停机";
			this.checkBox1.UseVisualStyleBackColor = false;
			this.checkBox7.AutoSize = true;
			this.checkBox7.BackColor = SystemColors.Control;
			this.checkBox7.Font = new Font("微软雅黑", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
			this.checkBox7.ForeColor = Color.Blue;
			this.checkBox7.Location = new Point(21, 405);
			this.checkBox7.Name = "checkBox7";
			this.checkBox7.Size = new Size(93, 26);
			this.checkBox7.TabIndex = 36;
			this.checkBox7.Tag = "Cnt/Sensor3Over停机选项使能能";
			this.checkBox7.Text = "过高停机";
			this.checkBox7.UseVisualStyleBackColor = false;
			this.checkBox6.AutoSize = true;
			this.checkBox6.BackColor = SystemColors.Control;
			this.checkBox6.Font = new Font("微软雅黑", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
			this.checkBox6.ForeColor = Color.Blue;
			this.checkBox6.Location = new Point(21, 262);
			this.checkBox6.Name = "checkBox6";
			this.checkBox6.Size = new Size(93, 26);
			this.checkBox6.TabIndex = 36;
			this.checkBox6.Tag = "Cnt/Sensor3Over警告选项使能能";
			this.checkBox6.Text = "过高警告";
			this.checkBox6.UseVisualStyleBackColor = false;
			this.checkBox5.AutoSize = true;
			this.checkBox5.BackColor = SystemColors.Control;
			this.checkBox5.Font = new Font("微软雅黑", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
			this.checkBox5.ForeColor = Color.Blue;
			this.checkBox5.Location = new Point(21, 119);
			this.checkBox5.Name = "checkBox5";
			this.checkBox5.Size = new Size(93, 26);
			this.checkBox5.TabIndex = 36;
			this.checkBox5.Tag = "Cnt/Sensor3Under警告选项使能能";
			this.checkBox5.Text = "过低警告";
			this.checkBox5.UseVisualStyleBackColor = false;
			this.groupBox2.Controls.Add(this.ucBorderClrPannel1);
			this.groupBox2.Location = new Point(3, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(710, 107);
			this.groupBox2.TabIndex = 43;
			this.groupBox2.TabStop = false;
			this.ucBorderClrPannel1.BHoriMiddle = false;
			this.ucBorderClrPannel1.BorderColor = Color.Transparent;
			this.ucBorderClrPannel1.BorderWidth = 1;
			this.ucBorderClrPannel1.Controls.Add(this.label3);
			this.ucBorderClrPannel1.Controls.Add(this.label4);
			this.ucBorderClrPannel1.Controls.Add(this.numericUpDown1);
			this.ucBorderClrPannel1.Controls.Add(this.label5);
			this.ucBorderClrPannel1.Controls.Add(this.label6);
			this.ucBorderClrPannel1.Controls.Add(this.numericUpDown2);
			this.ucBorderClrPannel1.Controls.Add(this.label7);
			this.ucBorderClrPannel1.Controls.Add(this.label8);
			this.ucBorderClrPannel1.Controls.Add(this.scrollBarEx1);
			this.ucBorderClrPannel1.Controls.Add(this.label9);
			this.ucBorderClrPannel1.Controls.Add(this.scrollBarEx2);
			this.ucBorderClrPannel1.Controls.Add(this.label10);
			this.ucBorderClrPannel1.FromColor = SystemColors.Control;
			this.ucBorderClrPannel1.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.ucBorderClrPannel1.Location = new Point(39, 29);
			this.ucBorderClrPannel1.Name = "ucBorderClrPannel1";
			this.ucBorderClrPannel1.OpenLinearGradient = false;
			this.ucBorderClrPannel1.Radius = 0;
			this.ucBorderClrPannel1.Size = new Size(667, 74);
			this.ucBorderClrPannel1.TabIndex = 30;
			this.ucBorderClrPannel1.Tag = "Cnt/Sensor3Under停机选项panel";
			this.ucBorderClrPannel1.ToColor = SystemColors.ControlLightLight;
			this.label3.AutoSize = true;
			this.label3.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label3.ForeColor = Color.Black;
			this.label3.Location = new Point(3, 17);
			this.label3.Name = "label3";
			this.label3.Size = new Size(36, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "阈值";
			this.label4.AutoSize = true;
			this.label4.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label4.ForeColor = Color.Black;
			this.label4.Location = new Point(161, 44);
			this.label4.Name = "label4";
			this.label4.Size = new Size(14, 15);
			this.label4.TabIndex = 5;
			this.label4.Tag = "Cnt/";
			this.label4.Text = "s";
			this.numericUpDown1.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown1.Location = new Point(87, 15);
			this.numericUpDown1.Maximum = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.numericUpDown1.Minimum = new decimal(new int[4]
			{
				30,
				0,
				0,
				0
			});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new Size(65, 21);
			this.numericUpDown1.TabIndex = 6;
			this.numericUpDown1.Tag = "Cnt/Sensor3Under停机阀值updown";
			this.numericUpDown1.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown1.Value = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.label5.AutoSize = true;
			this.label5.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label5.ForeColor = Color.Black;
			this.label5.Location = new Point(3, 43);
			this.label5.Name = "label5";
			this.label5.Size = new Size(50, 16);
			this.label5.TabIndex = 5;
			this.label5.Text = "延时值";
			this.label6.AutoSize = true;
			this.label6.BackColor = Color.Transparent;
			this.label6.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label6.ForeColor = Color.Blue;
			this.label6.Location = new Point(576, 44);
			this.label6.Name = "label6";
			this.label6.Size = new Size(61, 15);
			this.label6.TabIndex = 35;
			this.label6.Text = "(0-3600s)";
			this.numericUpDown2.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown2.Location = new Point(87, 41);
			this.numericUpDown2.Maximum = new decimal(new int[4]
			{
				3600,
				0,
				0,
				0
			});
			this.numericUpDown2.Name = "numericUpDown2";
			this.numericUpDown2.Size = new Size(65, 21);
			this.numericUpDown2.TabIndex = 6;
			this.numericUpDown2.Tag = "Cnt/Sensor3Under停机延时upDown";
			this.numericUpDown2.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown2.Value = new decimal(new int[4]
			{
				5,
				0,
				0,
				0
			});
			this.label7.AutoSize = true;
			this.label7.BackColor = Color.Transparent;
			this.label7.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label7.ForeColor = Color.FromArgb(192, 64, 0);
			this.label7.Location = new Point(443, 18);
			this.label7.Name = "label7";
			this.label7.Size = new Size(19, 15);
			this.label7.TabIndex = 35;
			this.label7.Tag = "Cnt/Sensor3Under停机阀值Label";
			this.label7.Text = "℃";
			this.label8.AutoSize = true;
			this.label8.BackColor = Color.Transparent;
			this.label8.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label8.ForeColor = Color.Blue;
			this.label8.Location = new Point(576, 18);
			this.label8.Name = "label8";
			this.label8.Size = new Size(59, 15);
			this.label8.TabIndex = 35;
			this.label8.Tag = "Cnt/Sensor3范围显示";
			this.label8.Text = "(0-140℃)";
			this.scrollBarEx1.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx1.Location = new Point(200, 42);
			this.scrollBarEx1.Maximum = 3600;
			this.scrollBarEx1.Name = "scrollBarEx1";
			this.scrollBarEx1.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx1.Size = new Size(240, 19);
			this.scrollBarEx1.TabIndex = 7;
			this.scrollBarEx1.Tag = "Cnt/Sensor3Under停机延时scroll";
			this.scrollBarEx1.Text = "scrollBarEx1";
			this.label9.AutoSize = true;
			this.label9.BackColor = Color.Transparent;
			this.label9.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label9.ForeColor = Color.FromArgb(192, 64, 0);
			this.label9.Location = new Point(443, 44);
			this.label9.Name = "label9";
			this.label9.Size = new Size(21, 15);
			this.label9.TabIndex = 35;
			this.label9.Tag = "Cnt/Sensor3Under停机延时value";
			this.label9.Text = "5s";
			this.scrollBarEx2.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx2.LargeChange = 2;
			this.scrollBarEx2.Location = new Point(200, 16);
			this.scrollBarEx2.Maximum = 30000;
			this.scrollBarEx2.Minimum = 30;
			this.scrollBarEx2.Name = "scrollBarEx2";
			this.scrollBarEx2.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx2.Size = new Size(240, 19);
			this.scrollBarEx2.TabIndex = 7;
			this.scrollBarEx2.Tag = "Cnt/Sensor3Under停机阀值scroll";
			this.scrollBarEx2.Text = "scrollBarEx1";
			this.scrollBarEx2.Value = 30;
			this.label10.AutoSize = true;
			this.label10.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label10.ForeColor = Color.Black;
			this.label10.Location = new Point(158, 18);
			this.label10.Name = "label10";
			this.label10.Size = new Size(19, 15);
			this.label10.TabIndex = 5;
			this.label10.Tag = "Cnt/Sensor3单位显示";
			this.label10.Text = "℃";
			this.groupBox5.Controls.Add(this.ucBorderClrPannel9);
			this.groupBox5.Location = new Point(3, 410);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new Size(710, 107);
			this.groupBox5.TabIndex = 43;
			this.groupBox5.TabStop = false;
			this.ucBorderClrPannel9.BHoriMiddle = false;
			this.ucBorderClrPannel9.BorderColor = Color.Transparent;
			this.ucBorderClrPannel9.BorderWidth = 1;
			this.ucBorderClrPannel9.Controls.Add(this.label69);
			this.ucBorderClrPannel9.Controls.Add(this.label70);
			this.ucBorderClrPannel9.Controls.Add(this.numericUpDown17);
			this.ucBorderClrPannel9.Controls.Add(this.label71);
			this.ucBorderClrPannel9.Controls.Add(this.label72);
			this.ucBorderClrPannel9.Controls.Add(this.numericUpDown18);
			this.ucBorderClrPannel9.Controls.Add(this.label73);
			this.ucBorderClrPannel9.Controls.Add(this.label74);
			this.ucBorderClrPannel9.Controls.Add(this.scrollBarEx17);
			this.ucBorderClrPannel9.Controls.Add(this.label75);
			this.ucBorderClrPannel9.Controls.Add(this.scrollBarEx18);
			this.ucBorderClrPannel9.Controls.Add(this.label76);
			this.ucBorderClrPannel9.FromColor = SystemColors.Control;
			this.ucBorderClrPannel9.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.ucBorderClrPannel9.Location = new Point(39, 29);
			this.ucBorderClrPannel9.Name = "ucBorderClrPannel9";
			this.ucBorderClrPannel9.OpenLinearGradient = false;
			this.ucBorderClrPannel9.Radius = 0;
			this.ucBorderClrPannel9.Size = new Size(667, 72);
			this.ucBorderClrPannel9.TabIndex = 30;
			this.ucBorderClrPannel9.Tag = "Cnt/Sensor3Over停机选项panel";
			this.ucBorderClrPannel9.ToColor = SystemColors.ControlLightLight;
			this.label69.AutoSize = true;
			this.label69.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label69.ForeColor = Color.Black;
			this.label69.Location = new Point(3, 17);
			this.label69.Name = "label69";
			this.label69.Size = new Size(36, 16);
			this.label69.TabIndex = 5;
			this.label69.Text = "阈值";
			this.label70.AutoSize = true;
			this.label70.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label70.ForeColor = Color.Black;
			this.label70.Location = new Point(161, 44);
			this.label70.Name = "label70";
			this.label70.Size = new Size(14, 15);
			this.label70.TabIndex = 5;
			this.label70.Tag = "Cnt/";
			this.label70.Text = "s";
			this.numericUpDown17.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown17.Location = new Point(87, 15);
			this.numericUpDown17.Maximum = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.numericUpDown17.Minimum = new decimal(new int[4]
			{
				30,
				0,
				0,
				0
			});
			this.numericUpDown17.Name = "numericUpDown17";
			this.numericUpDown17.Size = new Size(65, 21);
			this.numericUpDown17.TabIndex = 6;
			this.numericUpDown17.Tag = "Cnt/Sensor3Over停机阀值updown";
			this.numericUpDown17.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown17.Value = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.label71.AutoSize = true;
			this.label71.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label71.ForeColor = Color.Black;
			this.label71.Location = new Point(3, 43);
			this.label71.Name = "label71";
			this.label71.Size = new Size(50, 16);
			this.label71.TabIndex = 5;
			this.label71.Text = "延时值";
			this.label72.AutoSize = true;
			this.label72.BackColor = Color.Transparent;
			this.label72.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label72.ForeColor = Color.Blue;
			this.label72.Location = new Point(576, 44);
			this.label72.Name = "label72";
			this.label72.Size = new Size(61, 15);
			this.label72.TabIndex = 35;
			this.label72.Text = "(0-3600s)";
			this.numericUpDown18.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown18.Location = new Point(87, 41);
			this.numericUpDown18.Maximum = new decimal(new int[4]
			{
				3600,
				0,
				0,
				0
			});
			this.numericUpDown18.Name = "numericUpDown18";
			this.numericUpDown18.Size = new Size(65, 21);
			this.numericUpDown18.TabIndex = 6;
			this.numericUpDown18.Tag = "Cnt/Sensor3Over停机延时upDown";
			this.numericUpDown18.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown18.Value = new decimal(new int[4]
			{
				5,
				0,
				0,
				0
			});
			this.label73.AutoSize = true;
			this.label73.BackColor = Color.Transparent;
			this.label73.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label73.ForeColor = Color.FromArgb(192, 64, 0);
			this.label73.Location = new Point(443, 18);
			this.label73.Name = "label73";
			this.label73.Size = new Size(19, 15);
			this.label73.TabIndex = 35;
			this.label73.Tag = "Cnt/Sensor3Over停机阀值Label";
			this.label73.Text = "℃";
			this.label74.AutoSize = true;
			this.label74.BackColor = Color.Transparent;
			this.label74.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label74.ForeColor = Color.Blue;
			this.label74.Location = new Point(576, 18);
			this.label74.Name = "label74";
			this.label74.Size = new Size(59, 15);
			this.label74.TabIndex = 35;
			this.label74.Tag = "Cnt/Sensor3范围显示";
			this.label74.Text = "(0-140℃)";
			this.scrollBarEx17.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx17.Location = new Point(200, 42);
			this.scrollBarEx17.Maximum = 3600;
			this.scrollBarEx17.Name = "scrollBarEx17";
			this.scrollBarEx17.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx17.Size = new Size(240, 19);
			this.scrollBarEx17.TabIndex = 7;
			this.scrollBarEx17.Tag = "Cnt/Sensor3Over停机延时scroll";
			this.scrollBarEx17.Text = "scrollBarEx1";
			this.label75.AutoSize = true;
			this.label75.BackColor = Color.Transparent;
			this.label75.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label75.ForeColor = Color.FromArgb(192, 64, 0);
			this.label75.Location = new Point(443, 44);
			this.label75.Name = "label75";
			this.label75.Size = new Size(21, 15);
			this.label75.TabIndex = 35;
			this.label75.Tag = "Cnt/Sensor3Over停机延时value";
			this.label75.Text = "5s";
			this.scrollBarEx18.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx18.LargeChange = 2;
			this.scrollBarEx18.Location = new Point(200, 16);
			this.scrollBarEx18.Maximum = 30000;
			this.scrollBarEx18.Minimum = 30;
			this.scrollBarEx18.Name = "scrollBarEx18";
			this.scrollBarEx18.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx18.Size = new Size(240, 19);
			this.scrollBarEx18.TabIndex = 7;
			this.scrollBarEx18.Tag = "Cnt/Sensor3Over停机阀值scroll";
			this.scrollBarEx18.Text = "scrollBarEx1";
			this.scrollBarEx18.Value = 30;
			this.label76.AutoSize = true;
			this.label76.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label76.ForeColor = Color.Black;
			this.label76.Location = new Point(158, 18);
			this.label76.Name = "label76";
			this.label76.Size = new Size(19, 15);
			this.label76.TabIndex = 5;
			this.label76.Tag = "Cnt/Sensor3单位显示";
			this.label76.Text = "℃";
			this.groupBox4.Controls.Add(this.ucBorderClrPannel8);
			this.groupBox4.Location = new Point(3, 267);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new Size(710, 134);
			this.groupBox4.TabIndex = 43;
			this.groupBox4.TabStop = false;
			this.ucBorderClrPannel8.BHoriMiddle = false;
			this.ucBorderClrPannel8.BorderColor = Color.Transparent;
			this.ucBorderClrPannel8.BorderWidth = 1;
			this.ucBorderClrPannel8.Controls.Add(this.label57);
			this.ucBorderClrPannel8.Controls.Add(this.numericUpDown14);
			this.ucBorderClrPannel8.Controls.Add(this.label58);
			this.ucBorderClrPannel8.Controls.Add(this.numericUpDown15);
			this.ucBorderClrPannel8.Controls.Add(this.label59);
			this.ucBorderClrPannel8.Controls.Add(this.label60);
			this.ucBorderClrPannel8.Controls.Add(this.numericUpDown16);
			this.ucBorderClrPannel8.Controls.Add(this.label61);
			this.ucBorderClrPannel8.Controls.Add(this.label62);
			this.ucBorderClrPannel8.Controls.Add(this.label63);
			this.ucBorderClrPannel8.Controls.Add(this.label64);
			this.ucBorderClrPannel8.Controls.Add(this.label65);
			this.ucBorderClrPannel8.Controls.Add(this.scrollBarEx14);
			this.ucBorderClrPannel8.Controls.Add(this.label66);
			this.ucBorderClrPannel8.Controls.Add(this.scrollBarEx15);
			this.ucBorderClrPannel8.Controls.Add(this.label67);
			this.ucBorderClrPannel8.Controls.Add(this.label68);
			this.ucBorderClrPannel8.Controls.Add(this.scrollBarEx16);
			this.ucBorderClrPannel8.FromColor = SystemColors.Control;
			this.ucBorderClrPannel8.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.ucBorderClrPannel8.Location = new Point(39, 41);
			this.ucBorderClrPannel8.Name = "ucBorderClrPannel8";
			this.ucBorderClrPannel8.OpenLinearGradient = false;
			this.ucBorderClrPannel8.Radius = 0;
			this.ucBorderClrPannel8.Size = new Size(667, 84);
			this.ucBorderClrPannel8.TabIndex = 30;
			this.ucBorderClrPannel8.Tag = "Cnt/Sensor3Over警告选项panel";
			this.ucBorderClrPannel8.ToColor = SystemColors.ControlLightLight;
			this.label57.AutoSize = true;
			this.label57.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label57.ForeColor = Color.Black;
			this.label57.Location = new Point(3, 6);
			this.label57.Name = "label57";
			this.label57.Size = new Size(50, 16);
			this.label57.TabIndex = 5;
			this.label57.Text = "返回值";
			this.numericUpDown14.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown14.Location = new Point(87, 31);
			this.numericUpDown14.Maximum = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.numericUpDown14.Minimum = new decimal(new int[4]
			{
				30,
				0,
				0,
				0
			});
			this.numericUpDown14.Name = "numericUpDown14";
			this.numericUpDown14.Size = new Size(65, 21);
			this.numericUpDown14.TabIndex = 6;
			this.numericUpDown14.Tag = "Cnt/Sensor3Over警告阀值updown";
			this.numericUpDown14.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown14.Value = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.label58.AutoSize = true;
			this.label58.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label58.ForeColor = Color.Black;
			this.label58.Location = new Point(161, 60);
			this.label58.Name = "label58";
			this.label58.Size = new Size(14, 15);
			this.label58.TabIndex = 5;
			this.label58.Tag = "Cnt/Sensor3Over停机选项panel";
			this.label58.Text = "s";
			this.numericUpDown15.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown15.Location = new Point(87, 4);
			this.numericUpDown15.Maximum = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.numericUpDown15.Minimum = new decimal(new int[4]
			{
				30,
				0,
				0,
				0
			});
			this.numericUpDown15.Name = "numericUpDown15";
			this.numericUpDown15.Size = new Size(65, 21);
			this.numericUpDown15.TabIndex = 6;
			this.numericUpDown15.Tag = "Cnt/Sensor3Over警告返回updown";
			this.numericUpDown15.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown15.Value = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.label59.AutoSize = true;
			this.label59.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label59.ForeColor = Color.Black;
			this.label59.Location = new Point(3, 59);
			this.label59.Name = "label59";
			this.label59.Size = new Size(50, 16);
			this.label59.TabIndex = 5;
			this.label59.Text = "延时值";
			this.label60.AutoSize = true;
			this.label60.BackColor = Color.Transparent;
			this.label60.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label60.ForeColor = Color.Blue;
			this.label60.Location = new Point(576, 60);
			this.label60.Name = "label60";
			this.label60.Size = new Size(61, 15);
			this.label60.TabIndex = 35;
			this.label60.Text = "(0-3600s)";
			this.numericUpDown16.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown16.Location = new Point(87, 57);
			this.numericUpDown16.Maximum = new decimal(new int[4]
			{
				3600,
				0,
				0,
				0
			});
			this.numericUpDown16.Name = "numericUpDown16";
			this.numericUpDown16.Size = new Size(65, 21);
			this.numericUpDown16.TabIndex = 6;
			this.numericUpDown16.Tag = "Cnt/Sensor3Over警告延时upDown";
			this.numericUpDown16.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown16.Value = new decimal(new int[4]
			{
				5,
				0,
				0,
				0
			});
			this.label61.AutoSize = true;
			this.label61.BackColor = Color.Transparent;
			this.label61.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label61.ForeColor = Color.FromArgb(192, 64, 0);
			this.label61.Location = new Point(443, 7);
			this.label61.Name = "label61";
			this.label61.Size = new Size(19, 15);
			this.label61.TabIndex = 35;
			this.label61.Tag = "Cnt/Sensor3Over警告返回Label";
			this.label61.Text = "℃";
			this.label62.AutoSize = true;
			this.label62.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label62.ForeColor = Color.Black;
			this.label62.Location = new Point(3, 33);
			this.label62.Name = "label62";
			this.label62.Size = new Size(36, 16);
			this.label62.TabIndex = 5;
			this.label62.Text = "阈值";
			this.label63.AutoSize = true;
			this.label63.BackColor = Color.Transparent;
			this.label63.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label63.ForeColor = Color.Blue;
			this.label63.Location = new Point(576, 7);
			this.label63.Name = "label63";
			this.label63.Size = new Size(59, 15);
			this.label63.TabIndex = 35;
			this.label63.Tag = "Cnt/Sensor3范围显示";
			this.label63.Text = "(0-140℃)";
			this.label64.AutoSize = true;
			this.label64.BackColor = Color.Transparent;
			this.label64.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label64.ForeColor = Color.FromArgb(192, 64, 0);
			this.label64.Location = new Point(443, 34);
			this.label64.Name = "label64";
			this.label64.Size = new Size(19, 15);
			this.label64.TabIndex = 35;
			this.label64.Tag = "Cnt/Sensor3Over警告阀值Label";
			this.label64.Text = "℃";
			this.label65.AutoSize = true;
			this.label65.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label65.ForeColor = Color.Black;
			this.label65.Location = new Point(158, 34);
			this.label65.Name = "label65";
			this.label65.Size = new Size(19, 15);
			this.label65.TabIndex = 5;
			this.label65.Tag = "Cnt/Sensor3单位显示";
			this.label65.Text = "℃";
			this.scrollBarEx14.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx14.Location = new Point(200, 58);
			this.scrollBarEx14.Maximum = 3600;
			this.scrollBarEx14.Name = "scrollBarEx14";
			this.scrollBarEx14.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx14.Size = new Size(240, 19);
			this.scrollBarEx14.TabIndex = 7;
			this.scrollBarEx14.Tag = "Cnt/Sensor3Over警告延时scroll";
			this.scrollBarEx14.Text = "scrollBarEx1";
			this.label66.AutoSize = true;
			this.label66.BackColor = Color.Transparent;
			this.label66.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label66.ForeColor = Color.FromArgb(192, 64, 0);
			this.label66.Location = new Point(443, 60);
			this.label66.Name = "label66";
			this.label66.Size = new Size(21, 15);
			this.label66.TabIndex = 35;
			this.label66.Tag = "Cnt/Sensor3Over警告延时value";
			this.label66.Text = "5s";
			this.scrollBarEx15.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx15.LargeChange = 2;
			this.scrollBarEx15.Location = new Point(200, 5);
			this.scrollBarEx15.Maximum = 30000;
			this.scrollBarEx15.Minimum = 30;
			this.scrollBarEx15.Name = "scrollBarEx15";
			this.scrollBarEx15.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx15.Size = new Size(240, 19);
			this.scrollBarEx15.TabIndex = 7;
			this.scrollBarEx15.Tag = "Cnt/Sensor3Over警告返回scroll";
			this.scrollBarEx15.Text = "scrollBarEx1";
			this.scrollBarEx15.Value = 30;
			this.label67.AutoSize = true;
			this.label67.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label67.ForeColor = Color.Black;
			this.label67.Location = new Point(158, 7);
			this.label67.Name = "label67";
			this.label67.Size = new Size(19, 15);
			this.label67.TabIndex = 5;
			this.label67.Tag = "Cnt/Sensor3单位显示";
			this.label67.Text = "℃";
			this.label68.AutoSize = true;
			this.label68.BackColor = Color.Transparent;
			this.label68.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label68.ForeColor = Color.Blue;
			this.label68.Location = new Point(576, 34);
			this.label68.Name = "label68";
			this.label68.Size = new Size(59, 15);
			this.label68.TabIndex = 35;
			this.label68.Tag = "Cnt/Sensor3范围显示";
			this.label68.Text = "(0-140℃)";
			this.scrollBarEx16.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx16.LargeChange = 2;
			this.scrollBarEx16.Location = new Point(200, 32);
			this.scrollBarEx16.Maximum = 30000;
			this.scrollBarEx16.Minimum = 30;
			this.scrollBarEx16.Name = "scrollBarEx16";
			this.scrollBarEx16.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx16.Size = new Size(240, 19);
			this.scrollBarEx16.TabIndex = 7;
			this.scrollBarEx16.Tag = "Cnt/Sensor3Over警告阀值scroll";
			this.scrollBarEx16.Text = "scrollBarEx1";
			this.scrollBarEx16.Value = 30;
			this.groupBox3.Controls.Add(this.ucBorderClrPannel5);
			this.groupBox3.Location = new Point(3, 124);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(710, 134);
			this.groupBox3.TabIndex = 43;
			this.groupBox3.TabStop = false;
			this.ucBorderClrPannel5.BHoriMiddle = false;
			this.ucBorderClrPannel5.BorderColor = Color.Transparent;
			this.ucBorderClrPannel5.BorderWidth = 1;
			this.ucBorderClrPannel5.Controls.Add(this.label1);
			this.ucBorderClrPannel5.Controls.Add(this.numericUpDown6);
			this.ucBorderClrPannel5.Controls.Add(this.label2);
			this.ucBorderClrPannel5.Controls.Add(this.numericUpDown7);
			this.ucBorderClrPannel5.Controls.Add(this.label11);
			this.ucBorderClrPannel5.Controls.Add(this.label13);
			this.ucBorderClrPannel5.Controls.Add(this.numericUpDown13);
			this.ucBorderClrPannel5.Controls.Add(this.label49);
			this.ucBorderClrPannel5.Controls.Add(this.label50);
			this.ucBorderClrPannel5.Controls.Add(this.label51);
			this.ucBorderClrPannel5.Controls.Add(this.label52);
			this.ucBorderClrPannel5.Controls.Add(this.label53);
			this.ucBorderClrPannel5.Controls.Add(this.scrollBarEx3);
			this.ucBorderClrPannel5.Controls.Add(this.label54);
			this.ucBorderClrPannel5.Controls.Add(this.scrollBarEx4);
			this.ucBorderClrPannel5.Controls.Add(this.label55);
			this.ucBorderClrPannel5.Controls.Add(this.label56);
			this.ucBorderClrPannel5.Controls.Add(this.scrollBarEx13);
			this.ucBorderClrPannel5.FromColor = SystemColors.Control;
			this.ucBorderClrPannel5.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.ucBorderClrPannel5.Location = new Point(39, 41);
			this.ucBorderClrPannel5.Name = "ucBorderClrPannel5";
			this.ucBorderClrPannel5.OpenLinearGradient = false;
			this.ucBorderClrPannel5.Radius = 0;
			this.ucBorderClrPannel5.Size = new Size(667, 84);
			this.ucBorderClrPannel5.TabIndex = 30;
			this.ucBorderClrPannel5.Tag = "Cnt/Sensor3Under警告选项panel";
			this.ucBorderClrPannel5.ToColor = SystemColors.ControlLightLight;
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label1.ForeColor = Color.Black;
			this.label1.Location = new Point(3, 7);
			this.label1.Name = "label1";
			this.label1.Size = new Size(36, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "阈值";
			this.numericUpDown6.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown6.Location = new Point(87, 31);
			this.numericUpDown6.Maximum = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.numericUpDown6.Minimum = new decimal(new int[4]
			{
				30,
				0,
				0,
				0
			});
			this.numericUpDown6.Name = "numericUpDown6";
			this.numericUpDown6.Size = new Size(65, 21);
			this.numericUpDown6.TabIndex = 6;
			this.numericUpDown6.Tag = "Cnt/Sensor3Under警告返回updown";
			this.numericUpDown6.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown6.Value = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.label2.AutoSize = true;
			this.label2.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label2.ForeColor = Color.Black;
			this.label2.Location = new Point(161, 60);
			this.label2.Name = "label2";
			this.label2.Size = new Size(14, 15);
			this.label2.TabIndex = 5;
			this.label2.Tag = "Cnt/";
			this.label2.Text = "s";
			this.numericUpDown7.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown7.Location = new Point(87, 5);
			this.numericUpDown7.Maximum = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.numericUpDown7.Minimum = new decimal(new int[4]
			{
				30,
				0,
				0,
				0
			});
			this.numericUpDown7.Name = "numericUpDown7";
			this.numericUpDown7.Size = new Size(65, 21);
			this.numericUpDown7.TabIndex = 6;
			this.numericUpDown7.Tag = "Cnt/Sensor3Under警告阀值updown";
			this.numericUpDown7.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown7.Value = new decimal(new int[4]
			{
				30000,
				0,
				0,
				0
			});
			this.label11.AutoSize = true;
			this.label11.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label11.ForeColor = Color.Black;
			this.label11.Location = new Point(3, 59);
			this.label11.Name = "label11";
			this.label11.Size = new Size(50, 16);
			this.label11.TabIndex = 5;
			this.label11.Text = "延时值";
			this.label13.AutoSize = true;
			this.label13.BackColor = Color.Transparent;
			this.label13.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label13.ForeColor = Color.Blue;
			this.label13.Location = new Point(576, 60);
			this.label13.Name = "label13";
			this.label13.Size = new Size(61, 15);
			this.label13.TabIndex = 35;
			this.label13.Text = "(0-3600s)";
			this.numericUpDown13.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown13.Location = new Point(87, 57);
			this.numericUpDown13.Maximum = new decimal(new int[4]
			{
				3600,
				0,
				0,
				0
			});
			this.numericUpDown13.Name = "numericUpDown13";
			this.numericUpDown13.Size = new Size(65, 21);
			this.numericUpDown13.TabIndex = 6;
			this.numericUpDown13.Tag = "Cnt/Sensor3Under警告延时upDown";
			this.numericUpDown13.UpDownAlign = LeftRightAlignment.Left;
			this.numericUpDown13.Value = new decimal(new int[4]
			{
				5,
				0,
				0,
				0
			});
			this.label49.AutoSize = true;
			this.label49.BackColor = Color.Transparent;
			this.label49.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label49.ForeColor = Color.FromArgb(192, 64, 0);
			this.label49.Location = new Point(443, 8);
			this.label49.Name = "label49";
			this.label49.Size = new Size(19, 15);
			this.label49.TabIndex = 35;
			this.label49.Tag = "Cnt/Sensor3Under警告阀值Label";
			this.label49.Text = "℃";
			this.label50.AutoSize = true;
			this.label50.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label50.ForeColor = Color.Black;
			this.label50.Location = new Point(3, 33);
			this.label50.Name = "label50";
			this.label50.Size = new Size(50, 16);
			this.label50.TabIndex = 5;
			this.label50.Text = "返回值";
			this.label51.AutoSize = true;
			this.label51.BackColor = Color.Transparent;
			this.label51.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label51.ForeColor = Color.Blue;
			this.label51.Location = new Point(576, 8);
			this.label51.Name = "label51";
			this.label51.Size = new Size(59, 15);
			this.label51.TabIndex = 35;
			this.label51.Tag = "Cnt/Sensor3范围显示";
			this.label51.Text = "(0-140℃)";
			this.label52.AutoSize = true;
			this.label52.BackColor = Color.Transparent;
			this.label52.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label52.ForeColor = Color.FromArgb(192, 64, 0);
			this.label52.Location = new Point(443, 34);
			this.label52.Name = "label52";
			this.label52.Size = new Size(19, 15);
			this.label52.TabIndex = 35;
			this.label52.Tag = "Cnt/Sensor3Under警告返回Label";
			this.label52.Text = "℃";
			this.label53.AutoSize = true;
			this.label53.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label53.ForeColor = Color.Black;
			this.label53.Location = new Point(158, 34);
			this.label53.Name = "label53";
			this.label53.Size = new Size(19, 15);
			this.label53.TabIndex = 5;
			this.label53.Tag = "Cnt/Sensor3单位显示";
			this.label53.Text = "℃";
			this.scrollBarEx3.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx3.Location = new Point(200, 58);
			this.scrollBarEx3.Maximum = 3600;
			this.scrollBarEx3.Name = "scrollBarEx3";
			this.scrollBarEx3.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx3.Size = new Size(240, 19);
			this.scrollBarEx3.TabIndex = 7;
			this.scrollBarEx3.Tag = "Cnt/Sensor3Under警告延时scroll";
			this.scrollBarEx3.Text = "scrollBarEx1";
			this.label54.AutoSize = true;
			this.label54.BackColor = Color.Transparent;
			this.label54.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label54.ForeColor = Color.FromArgb(192, 64, 0);
			this.label54.Location = new Point(443, 60);
			this.label54.Name = "label54";
			this.label54.Size = new Size(21, 15);
			this.label54.TabIndex = 35;
			this.label54.Tag = "Cnt/Sensor3Under警告延时value";
			this.label54.Text = "5s";
			this.scrollBarEx4.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx4.LargeChange = 2;
			this.scrollBarEx4.Location = new Point(200, 6);
			this.scrollBarEx4.Maximum = 30000;
			this.scrollBarEx4.Minimum = 30;
			this.scrollBarEx4.Name = "scrollBarEx4";
			this.scrollBarEx4.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx4.Size = new Size(240, 19);
			this.scrollBarEx4.TabIndex = 7;
			this.scrollBarEx4.Tag = "Cnt/Sensor3Under警告阀值scroll";
			this.scrollBarEx4.Text = "scrollBarEx1";
			this.scrollBarEx4.Value = 30;
			this.label55.AutoSize = true;
			this.label55.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label55.ForeColor = Color.Black;
			this.label55.Location = new Point(158, 8);
			this.label55.Name = "label55";
			this.label55.Size = new Size(19, 15);
			this.label55.TabIndex = 5;
			this.label55.Tag = "Cnt/Sensor3单位显示";
			this.label55.Text = "℃";
			this.label56.AutoSize = true;
			this.label56.BackColor = Color.Transparent;
			this.label56.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label56.ForeColor = Color.Blue;
			this.label56.Location = new Point(576, 34);
			this.label56.Name = "label56";
			this.label56.Size = new Size(59, 15);
			this.label56.TabIndex = 35;
			this.label56.Tag = "Cnt/Sensor3范围显示";
			this.label56.Text = "(0-140℃)";
			this.scrollBarEx13.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.scrollBarEx13.LargeChange = 2;
			this.scrollBarEx13.Location = new Point(200, 32);
			this.scrollBarEx13.Maximum = 30000;
			this.scrollBarEx13.Minimum = 30;
			this.scrollBarEx13.Name = "scrollBarEx13";
			this.scrollBarEx13.Orientation = ScrollBarOrientation.Horizontal;
			this.scrollBarEx13.Size = new Size(240, 19);
			this.scrollBarEx13.TabIndex = 7;
			this.scrollBarEx13.Tag = "Cnt/Sensor3Under警告返回scroll";
			this.scrollBarEx13.Text = "scrollBarEx1";
			this.scrollBarEx13.Value = 30;
			this.groupBox1.Controls.Add(this.ucBorderClrPannel7);
			this.groupBox1.Controls.Add(this.label16);
			this.groupBox1.Controls.Add(this.cusComboBox6);
			this.groupBox1.Location = new Point(3, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(710, 162);
			this.groupBox1.TabIndex = 43;
			this.groupBox1.TabStop = false;
			this.ucBorderClrPannel7.BHoriMiddle = false;
			this.ucBorderClrPannel7.BorderColor = Color.Transparent;
			this.ucBorderClrPannel7.BorderWidth = 1;
			this.ucBorderClrPannel7.Controls.Add(this.label20);
			this.ucBorderClrPannel7.Controls.Add(this.textBox2);
			this.ucBorderClrPannel7.Controls.Add(this.label21);
			this.ucBorderClrPannel7.Controls.Add(this.cusButton4);
			this.ucBorderClrPannel7.Controls.Add(this.cusComboBox7);
			this.ucBorderClrPannel7.Controls.Add(this.cusButton5);
			this.ucBorderClrPannel7.Controls.Add(this.cusComboBox8);
			this.ucBorderClrPannel7.Controls.Add(this.cusButton6);
			this.ucBorderClrPannel7.Controls.Add(this.cusComboBox9);
			this.ucBorderClrPannel7.Controls.Add(this.cusComboBox10);
			this.ucBorderClrPannel7.Controls.Add(this.label48);
			this.ucBorderClrPannel7.FromColor = SystemColors.Control;
			this.ucBorderClrPannel7.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.ucBorderClrPannel7.Location = new Point(42, 48);
			this.ucBorderClrPannel7.Name = "ucBorderClrPannel7";
			this.ucBorderClrPannel7.OpenLinearGradient = false;
			this.ucBorderClrPannel7.Radius = 0;
			this.ucBorderClrPannel7.Size = new Size(574, 104);
			this.ucBorderClrPannel7.TabIndex = 14;
			this.ucBorderClrPannel7.Tag = "Cnt/Sensor3类型选中有效传感器";
			this.ucBorderClrPannel7.ToColor = SystemColors.ControlLightLight;
			this.label20.AutoSize = true;
			this.label20.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label20.ForeColor = Color.Black;
			this.label20.Location = new Point(0, 13);
			this.label20.Name = "label20";
			this.label20.Size = new Size(106, 16);
			this.label20.TabIndex = 7;
			this.label20.Tag = "Cnt/Sensor3曲线类型Label";
			this.label20.Text = "传感器曲线类型";
			this.textBox2.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.textBox2.Location = new Point(197, 63);
			this.textBox2.MaxLength = 19;
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new Size(358, 21);
			this.textBox2.TabIndex = 13;
			this.textBox2.Tag = "Cnt/Sensor3名字输入";
			this.label21.AutoSize = true;
			this.label21.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label21.ForeColor = Color.Black;
			this.label21.Location = new Point(0, 68);
			this.label21.Name = "label21";
			this.label21.Size = new Size(78, 16);
			this.label21.TabIndex = 7;
			this.label21.Text = "传感器名称";
			this.cusButton4.BackgroundImageLayout = ImageLayout.Center;
			this.cusButton4.Image = (Image)componentResourceManager.GetObject("cusButton4.Image");
			this.cusButton4.ImageTransColor = Color.White;
			this.cusButton4.Location = new Point(373, 4);
			this.cusButton4.Name = "cusButton4";
			this.cusButton4.Size = new Size(33, 26);
			this.cusButton4.TabIndex = 12;
			this.cusButton4.Tag = "Cnt/Sensor3曲线类型燃油自定义";
			this.cusButton4.UseVisualStyleBackColor = true;
			this.cusComboBox7.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cusComboBox7.DropDownWidth = 280;
			this.cusComboBox7.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.cusComboBox7.FormattingEnabled = true;
			this.cusComboBox7.Items.AddRange(new object[4]
			{
				"三相四线(3P4L)",
				"三相三线(3P3L)",
				"两相三线(2P3L)",
				"单相两线(1P2L)"
			});
			this.cusComboBox7.Location = new Point(197, 6);
			this.cusComboBox7.Name = "cusComboBox7";
			this.cusComboBox7.Size = new Size(170, 23);
			this.cusComboBox7.TabIndex = 6;
			this.cusComboBox7.Tag = "Cnt/Sensor3曲线类型油压选择";
			this.cusButton5.BackgroundImageLayout = ImageLayout.Center;
			this.cusButton5.Image = (Image)componentResourceManager.GetObject("cusButton5.Image");
			this.cusButton5.ImageTransColor = Color.White;
			this.cusButton5.Location = new Point(373, 4);
			this.cusButton5.Name = "cusButton5";
			this.cusButton5.Size = new Size(33, 26);
			this.cusButton5.TabIndex = 12;
			this.cusButton5.Tag = "Cnt/Sensor3曲线类型温度自定义";
			this.cusButton5.UseVisualStyleBackColor = true;
			this.cusComboBox8.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cusComboBox8.DropDownWidth = 280;
			this.cusComboBox8.Font = new Font("Trebuchet MS", 14f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
			this.cusComboBox8.FormattingEnabled = true;
			this.cusComboBox8.Items.AddRange(new object[4]
			{
				"三相四线(3P4L)",
				"三相三线(3P3L)",
				"两相三线(2P3L)",
				"单相两线(1P2L)"
			});
			this.cusComboBox8.Location = new Point(197, 6);
			this.cusComboBox8.Name = "cusComboBox8";
			this.cusComboBox8.Size = new Size(170, 26);
			this.cusComboBox8.TabIndex = 6;
			this.cusComboBox8.Tag = "Cnt/Sensor3曲线类型温度选择";
			this.cusButton6.BackgroundImageLayout = ImageLayout.Center;
			this.cusButton6.Image = (Image)componentResourceManager.GetObject("cusButton6.Image");
			this.cusButton6.ImageTransColor = Color.White;
			this.cusButton6.Location = new Point(373, 4);
			this.cusButton6.Name = "cusButton6";
			this.cusButton6.Size = new Size(33, 26);
			this.cusButton6.TabIndex = 12;
			this.cusButton6.Tag = "Cnt/Sensor3曲线类型油压自定义";
			this.cusButton6.UseVisualStyleBackColor = true;
			this.cusComboBox9.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cusComboBox9.DropDownWidth = 280;
			this.cusComboBox9.Font = new Font("Trebuchet MS", 14f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
			this.cusComboBox9.FormattingEnabled = true;
			this.cusComboBox9.Items.AddRange(new object[4]
			{
				"三相四线(3P4L)",
				"三相三线(3P3L)",
				"两相三线(2P3L)",
				"单相两线(1P2L)"
			});
			this.cusComboBox9.Location = new Point(197, 6);
			this.cusComboBox9.Name = "cusComboBox9";
			this.cusComboBox9.Size = new Size(170, 26);
			this.cusComboBox9.TabIndex = 6;
			this.cusComboBox9.Tag = "Cnt/Sensor3曲线类型燃油选择";
			this.cusComboBox10.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cusComboBox10.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.cusComboBox10.FormattingEnabled = true;
			this.cusComboBox10.Items.AddRange(new object[4]
			{
				"三相四线(3P4L)",
				"三相三线(3P3L)",
				"两相三线(2P3L)",
				"单相两线(1P2L)"
			});
			this.cusComboBox10.Location = new Point(197, 34);
			this.cusComboBox10.Name = "cusComboBox10";
			this.cusComboBox10.Size = new Size(170, 23);
			this.cusComboBox10.TabIndex = 6;
			this.cusComboBox10.Tag = "Cnt/Sensor3Over开路动作选择";
			this.label48.AutoSize = true;
			this.label48.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label48.ForeColor = Color.Black;
			this.label48.Location = new Point(0, 40);
			this.label48.Name = "label48";
			this.label48.Size = new Size(64, 16);
			this.label48.TabIndex = 7;
			this.label48.Text = "开路动作";
			this.label16.AutoSize = true;
			this.label16.Font = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label16.ForeColor = Color.Black;
			this.label16.Location = new Point(42, 23);
			this.label16.Name = "label16";
			this.label16.Size = new Size(78, 16);
			this.label16.TabIndex = 7;
			this.label16.Text = "传感器选择";
			this.cusComboBox6.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cusComboBox6.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.cusComboBox6.FormattingEnabled = true;
			this.cusComboBox6.Items.AddRange(new object[4]
			{
				"三相四线(3P4L)",
				"三相三线(3P3L)",
				"两相三线(2P3L)",
				"单相两线(1P2L)"
			});
			this.cusComboBox6.Location = new Point(239, 19);
			this.cusComboBox6.Name = "cusComboBox6";
			this.cusComboBox6.Size = new Size(170, 23);
			this.cusComboBox6.TabIndex = 6;
			this.cusComboBox6.Tag = "Cnt/Sensor3类型选择";
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.panel2);
			base.Name = "UCAnalog";
			base.Size = new Size(719, 716);
			base.Controls.SetChildIndex(this.panel2, 0);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.ucBorderClrPannel1.ResumeLayout(false);
			this.ucBorderClrPannel1.PerformLayout();
			((ISupportInitialize)this.numericUpDown1).EndInit();
			((ISupportInitialize)this.numericUpDown2).EndInit();
			this.groupBox5.ResumeLayout(false);
			this.ucBorderClrPannel9.ResumeLayout(false);
			this.ucBorderClrPannel9.PerformLayout();
			((ISupportInitialize)this.numericUpDown17).EndInit();
			((ISupportInitialize)this.numericUpDown18).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.ucBorderClrPannel8.ResumeLayout(false);
			this.ucBorderClrPannel8.PerformLayout();
			((ISupportInitialize)this.numericUpDown14).EndInit();
			((ISupportInitialize)this.numericUpDown15).EndInit();
			((ISupportInitialize)this.numericUpDown16).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.ucBorderClrPannel5.ResumeLayout(false);
			this.ucBorderClrPannel5.PerformLayout();
			((ISupportInitialize)this.numericUpDown6).EndInit();
			((ISupportInitialize)this.numericUpDown7).EndInit();
			((ISupportInitialize)this.numericUpDown13).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ucBorderClrPannel7.ResumeLayout(false);
			this.ucBorderClrPannel7.PerformLayout();
			base.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			// Guards against the null components field before disposing it.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
