/*
 * A calibration panel with three matching sensor groups, each holding an integer entry box limited
 * to 0–1000, a visible current-value label, two hidden labels and a calibrate button, with every
 * control tagged by a "Cnt/..." string. The only logic in this class sits behind button3 and
 * button4, which toggle AppCfg["不检验当前值"] between "Yes" and "No" on the shared work environment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VelriFen;
using VelriFen.UCs;
using VelriFen.ControllerFrame.WorkEnvironment;
using LControllerCommonCls.UCs;

namespace EvraVik.UCs
{
    public class UCAnalogCalib : VelriFen.UCs.General2.UCFocusOnClick
    {
        private Panel panel2;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button button2;
        private GroupBox groupBox3;
        public Label label4;
        public Label label6;
        public Label label7;
        private GroupBox groupBox4;
        public CusTextBoxInt cusTextBoxInt3;
        private Label label8;
        public Label label11;
        private GroupBox groupBox13;
        private GroupBox groupBox14;
        private Button button1;
        private GroupBox groupBox15;
        public Label label3;
        public Label label2;
        public Label label1;
        private GroupBox groupBox16;
        public CusTextBoxInt cusTextBoxInt2;
        private Label label5;
        private GroupBox groupBox17;
        private GroupBox groupBox18;
        private Button button5;
        private GroupBox groupBox19;
        public Label label21;
        public Label label25;
        public Label label24;
        private GroupBox groupBox20;
        public CusTextBoxInt cusTextBoxInt1;
        private Label label18;
        private Panel panel3;
        private TextBox textBox1;
        private Button button3;
        private Button button4;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Read once when the control is built, so a later reassignment of CWorkEnvRef.env does not
        /// reach this instance.
        /// </summary>
        private CWorkEnvironment env = CWorkEnvRef.env;

        public UCAnalogCalib()
        {
            InitializeComponent();
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Contains is checked before the indexer, so a missing "测试员密码" entry reports failure.
            if (env.AppCfg.Contains("测试员密码") && env.AppCfg["测试员密码"] == textBox1.Text)
            {
                env.AppCfg["不检验当前值"] = "Yes";
                // Cleared only on success; after a failed attempt the typed text stays in the box.
                textBox1.Text = "";
                MessageBox.Show("成功！");
            }
            else
                MessageBox.Show("失败！");
        }

        private void button4_Click(object sender, EventArgs e)
        {
            // Unlike button3, this needs no matching entry.
            env.AppCfg["不检验当前值"] = "No";
            MessageBox.Show("成功！");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Click handlers are wired only to button3 and button4; the three calibrate buttons get
        /// none here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new Panel();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.button2 = new Button();
            this.groupBox3 = new GroupBox();
            this.label4 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.groupBox4 = new GroupBox();
            this.cusTextBoxInt3 = new CusTextBoxInt();
            this.label8 = new Label();
            this.label11 = new Label();
            this.groupBox13 = new GroupBox();
            this.groupBox14 = new GroupBox();
            this.button1 = new Button();
            this.groupBox15 = new GroupBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.groupBox16 = new GroupBox();
            this.cusTextBoxInt2 = new CusTextBoxInt();
            this.label5 = new Label();
            this.groupBox17 = new GroupBox();
            this.groupBox18 = new GroupBox();
            this.button5 = new Button();
            this.groupBox19 = new GroupBox();
            this.label21 = new Label();
            this.label25 = new Label();
            this.label24 = new Label();
            this.groupBox20 = new GroupBox();
            this.cusTextBoxInt1 = new CusTextBoxInt();
            this.label18 = new Label();
            this.panel3 = new Panel();
            this.textBox1 = new TextBox();
            this.button3 = new Button();
            this.button4 = new Button();
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox13.SuspendLayout();
            this.groupBox14.SuspendLayout();
            this.groupBox15.SuspendLayout();
            this.groupBox16.SuspendLayout();
            this.groupBox17.SuspendLayout();
            this.groupBox18.SuspendLayout();
            this.groupBox19.SuspendLayout();
            this.groupBox20.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Controls.Add(this.label11);
            this.panel2.Controls.Add(this.groupBox13);
            this.panel2.Controls.Add(this.groupBox17);
            this.panel2.Location = new Point(3, 8);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(889, 643);
            this.panel2.TabIndex = 10;
            this.panel2.Paint += new PaintEventHandler(this.panel2_Paint);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.groupBox4);
            this.groupBox1.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.groupBox1.ForeColor = Color.Blue;
            this.groupBox1.Location = new Point(3, 297);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(710, 117);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "";
            this.groupBox1.Text = "可配置传感器3校准";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.button2);
            this.groupBox2.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.groupBox2.ForeColor = Color.Blue;
            this.groupBox2.Location = new Point(548, 40);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(129, 67);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            // 
            // button2
            // 
            this.button2.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.button2.ForeColor = Color.Black;
            this.button2.Location = new Point(15, 27);
            this.button2.Name = "button2";
            this.button2.Size = new Size(93, 25);
            this.button2.TabIndex = 0;
            this.button2.Tag = "Cnt/Sensor3校准按钮";
            this.button2.Text = "校准";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox3.ForeColor = Color.Blue;
            this.groupBox3.Location = new Point(280, 40);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(250, 67);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "当前值";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label4.ForeColor = Color.Purple;
            this.label4.Location = new Point(37, 31);
            this.label4.Name = "label4";
            this.label4.Size = new Size(31, 22);
            this.label4.TabIndex = 1;
            this.label4.Tag = "Cnt/Sensor3校准当前值";
            this.label4.Text = "---";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label6.ForeColor = Color.Purple;
            this.label6.Location = new Point(178, 13);
            this.label6.Name = "label6";
            this.label6.Size = new Size(31, 22);
            this.label6.TabIndex = 1;
            this.label6.Tag = "Cnt/Sensor3校准新系数显示";
            this.label6.Text = "---";
            this.label6.Visible = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label7.ForeColor = Color.Purple;
            this.label7.Location = new Point(112, 13);
            this.label7.Name = "label7";
            this.label7.Size = new Size(31, 22);
            this.label7.TabIndex = 1;
            this.label7.Tag = "Cnt/Sensor3校准旧系数显示";
            this.label7.Text = "---";
            this.label7.Visible = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.cusTextBoxInt3);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox4.ForeColor = Color.Blue;
            this.groupBox4.Location = new Point(30, 40);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(232, 67);
            this.groupBox4.TabIndex = 6;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "请输入实际值";
            // 
            // cusTextBoxInt3
            // 
            this.cusTextBoxInt3.BToolTipAuto = true;
            this.cusTextBoxInt3.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cusTextBoxInt3.FormatString = "0";
            this.cusTextBoxInt3.Location = new Point(170, 33);
            this.cusTextBoxInt3.Max = 1000D;
            this.cusTextBoxInt3.Min = 0D;
            this.cusTextBoxInt3.Name = "cusTextBoxInt3";
            this.cusTextBoxInt3.Size = new Size(50, 21);
            this.cusTextBoxInt3.TabIndex = 0;
            this.cusTextBoxInt3.Tag = "Cnt/Sensor3校准目标值";
            this.cusTextBoxInt3.Text = "0";
            this.cusTextBoxInt3.ToolTipStr = "0~1000";
            this.cusTextBoxInt3.Value = 0D;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label8.ForeColor = Color.Black;
            this.label8.Location = new Point(28, 35);
            this.label8.Name = "label8";
            this.label8.Size = new Size(114, 16);
            this.label8.TabIndex = 4;
            this.label8.Tag = "Cnt/Sensor3校准目标值Label";
            this.label8.Text = "油压/温度/燃油位";
            // 
            // label11
            // 
            this.label11.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label11.ForeColor = Color.Red;
            this.label11.Location = new Point(719, 56);
            this.label11.Name = "label11";
            this.label11.Size = new Size(154, 358);
            this.label11.TabIndex = 1;
            this.label11.Tag = "Cnt/校准结果显示Label1";
            this.label11.Text = "校准结果显示";
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.groupBox14);
            this.groupBox13.Controls.Add(this.groupBox15);
            this.groupBox13.Controls.Add(this.groupBox16);
            this.groupBox13.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.groupBox13.ForeColor = Color.Blue;
            this.groupBox13.Location = new Point(3, 48);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new Size(710, 117);
            this.groupBox13.TabIndex = 6;
            this.groupBox13.TabStop = false;
            this.groupBox13.Tag = "";
            this.groupBox13.Text = "可配置传感器1校准";
            // 
            // groupBox14
            // 
            this.groupBox14.Controls.Add(this.button1);
            this.groupBox14.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.groupBox14.ForeColor = Color.Blue;
            this.groupBox14.Location = new Point(549, 40);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new Size(129, 67);
            this.groupBox14.TabIndex = 6;
            this.groupBox14.TabStop = false;
            // 
            // button1
            // 
            this.button1.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.button1.ForeColor = Color.Black;
            this.button1.Location = new Point(15, 26);
            this.button1.Name = "button1";
            this.button1.Size = new Size(93, 25);
            this.button1.TabIndex = 0;
            this.button1.Tag = "Cnt/Sensor1校准按钮";
            this.button1.Text = "校准";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.label3);
            this.groupBox15.Controls.Add(this.label2);
            this.groupBox15.Controls.Add(this.label1);
            this.groupBox15.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox15.ForeColor = Color.Blue;
            this.groupBox15.Location = new Point(280, 40);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Size = new Size(250, 67);
            this.groupBox15.TabIndex = 6;
            this.groupBox15.TabStop = false;
            this.groupBox15.Text = "当前值";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label3.ForeColor = Color.Purple;
            this.label3.Location = new Point(37, 32);
            this.label3.Name = "label3";
            this.label3.Size = new Size(31, 22);
            this.label3.TabIndex = 1;
            this.label3.Tag = "Cnt/Sensor1校准当前值";
            this.label3.Text = "---";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label2.ForeColor = Color.Purple;
            this.label2.Location = new Point(178, 10);
            this.label2.Name = "label2";
            this.label2.Size = new Size(31, 22);
            this.label2.TabIndex = 1;
            this.label2.Tag = "Cnt/Sensor1校准新系数显示";
            this.label2.Text = "---";
            this.label2.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label1.ForeColor = Color.Purple;
            this.label1.Location = new Point(112, 10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(31, 22);
            this.label1.TabIndex = 1;
            this.label1.Tag = "Cnt/Sensor1校准旧系数显示";
            this.label1.Text = "---";
            this.label1.Visible = false;
            // 
            // groupBox16
            // 
            this.groupBox16.Controls.Add(this.cusTextBoxInt2);
            this.groupBox16.Controls.Add(this.label5);
            this.groupBox16.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox16.ForeColor = Color.Blue;
            this.groupBox16.Location = new Point(30, 40);
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Size = new Size(232, 67);
            this.groupBox16.TabIndex = 6;
            this.groupBox16.TabStop = false;
            this.groupBox16.Text = "请输入实际值";
            // 
            // cusTextBoxInt2
            // 
            this.cusTextBoxInt2.BToolTipAuto = true;
            this.cusTextBoxInt2.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cusTextBoxInt2.FormatString = "0";
            this.cusTextBoxInt2.Location = new Point(170, 33);
            this.cusTextBoxInt2.Max = 1000D;
            this.cusTextBoxInt2.Min = 0D;
            this.cusTextBoxInt2.Name = "cusTextBoxInt2";
            this.cusTextBoxInt2.Size = new Size(50, 21);
            this.cusTextBoxInt2.TabIndex = 0;
            this.cusTextBoxInt2.Tag = "Cnt/Sensor1校准目标值";
            this.cusTextBoxInt2.Text = "0";
            this.cusTextBoxInt2.ToolTipStr = "0~1000";
            this.cusTextBoxInt2.Value = 0D;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label5.ForeColor = Color.Black;
            this.label5.Location = new Point(28, 35);
            this.label5.Name = "label5";
            this.label5.Size = new Size(114, 16);
            this.label5.TabIndex = 4;
            this.label5.Tag = "Cnt/Sensor1校准目标值Label";
            this.label5.Text = "油压/温度/燃油位";
            // 
            // groupBox17
            // 
            this.groupBox17.Controls.Add(this.groupBox18);
            this.groupBox17.Controls.Add(this.groupBox19);
            this.groupBox17.Controls.Add(this.groupBox20);
            this.groupBox17.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.groupBox17.ForeColor = Color.Blue;
            this.groupBox17.Location = new Point(3, 174);
            this.groupBox17.Name = "groupBox17";
            this.groupBox17.Size = new Size(710, 117);
            this.groupBox17.TabIndex = 6;
            this.groupBox17.TabStop = false;
            this.groupBox17.Tag = "";
            this.groupBox17.Text = "可配置传感器2校准";
            // 
            // groupBox18
            // 
            this.groupBox18.Controls.Add(this.button5);
            this.groupBox18.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.groupBox18.ForeColor = Color.Blue;
            this.groupBox18.Location = new Point(548, 40);
            this.groupBox18.Name = "groupBox18";
            this.groupBox18.Size = new Size(129, 67);
            this.groupBox18.TabIndex = 6;
            this.groupBox18.TabStop = false;
            // 
            // button5
            // 
            this.button5.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.button5.ForeColor = Color.Black;
            this.button5.Location = new Point(15, 27);
            this.button5.Name = "button5";
            this.button5.Size = new Size(93, 25);
            this.button5.TabIndex = 0;
            this.button5.Tag = "Cnt/Sensor2校准按钮";
            this.button5.Text = "校准";
            this.button5.UseVisualStyleBackColor = true;
            // 
            // groupBox19
            // 
            this.groupBox19.Controls.Add(this.label21);
            this.groupBox19.Controls.Add(this.label25);
            this.groupBox19.Controls.Add(this.label24);
            this.groupBox19.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox19.ForeColor = Color.Blue;
            this.groupBox19.Location = new Point(280, 40);
            this.groupBox19.Name = "groupBox19";
            this.groupBox19.Size = new Size(250, 67);
            this.groupBox19.TabIndex = 6;
            this.groupBox19.TabStop = false;
            this.groupBox19.Text = "当前值";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label21.ForeColor = Color.Purple;
            this.label21.Location = new Point(37, 31);
            this.label21.Name = "label21";
            this.label21.Size = new Size(31, 22);
            this.label21.TabIndex = 1;
            this.label21.Tag = "Cnt/Sensor2校准当前值";
            this.label21.Text = "---";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label25.ForeColor = Color.Purple;
            this.label25.Location = new Point(178, 13);
            this.label25.Name = "label25";
            this.label25.Size = new Size(31, 22);
            this.label25.TabIndex = 1;
            this.label25.Tag = "Cnt/Sensor2校准新系数显示";
            this.label25.Text = "---";
            this.label25.Visible = false;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label24.ForeColor = Color.Purple;
            this.label24.Location = new Point(112, 13);
            this.label24.Name = "label24";
            this.label24.Size = new Size(31, 22);
            this.label24.TabIndex = 1;
            this.label24.Tag = "Cnt/Sensor2校准旧系数显示";
            this.label24.Text = "---";
            this.label24.Visible = false;
            // 
            // groupBox20
            // 
            this.groupBox20.Controls.Add(this.cusTextBoxInt1);
            this.groupBox20.Controls.Add(this.label18);
            this.groupBox20.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox20.ForeColor = Color.Blue;
            this.groupBox20.Location = new Point(30, 40);
            this.groupBox20.Name = "groupBox20";
            this.groupBox20.Size = new Size(232, 67);
            this.groupBox20.TabIndex = 6;
            this.groupBox20.TabStop = false;
            this.groupBox20.Text = "请输入实际值";
            // 
            // cusTextBoxInt1
            // 
            this.cusTextBoxInt1.BToolTipAuto = true;
            this.cusTextBoxInt1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cusTextBoxInt1.FormatString = "0";
            this.cusTextBoxInt1.Location = new Point(170, 33);
            this.cusTextBoxInt1.Max = 1000D;
            this.cusTextBoxInt1.Min = 0D;
            this.cusTextBoxInt1.Name = "cusTextBoxInt1";
            this.cusTextBoxInt1.Size = new Size(50, 21);
            this.cusTextBoxInt1.TabIndex = 0;
            this.cusTextBoxInt1.Tag = "Cnt/Sensor2校准目标值";
            this.cusTextBoxInt1.Text = "0";
            this.cusTextBoxInt1.ToolTipStr = "0~1000";
            this.cusTextBoxInt1.Value = 0D;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label18.ForeColor = Color.Black;
            this.label18.Location = new Point(28, 35);
            this.label18.Name = "label18";
            this.label18.Size = new Size(114, 16);
            this.label18.TabIndex = 4;
            this.label18.Tag = "Cnt/Sensor2校准目标值Label";
            this.label18.Text = "油压/温度/燃油位";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textBox1);
            this.panel3.Controls.Add(this.button3);
            this.panel3.Controls.Add(this.button4);
            this.panel3.Location = new Point(331, 15);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(382, 27);
            this.panel3.TabIndex = 191;
            this.panel3.Tag = "Cnt/校准范围修改panel";
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(5, 3);
            this.textBox1.Name = "textBox1";
            this.textBox1.PasswordChar = '*';
            this.textBox1.Size = new Size(100, 21);
            this.textBox1.TabIndex = 189;
            // 
            // button3
            // 
            this.button3.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.button3.ForeColor = Color.FromArgb(192, 0, 192);
            this.button3.Location = new Point(111, 1);
            this.button3.Name = "button3";
            this.button3.Size = new Size(131, 26);
            this.button3.TabIndex = 97;
            this.button3.Tag = "";
            this.button3.Text = "不限制范围";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.button4.ForeColor = Color.FromArgb(192, 0, 192);
            this.button4.Location = new Point(246, 1);
            this.button4.Name = "button4";
            this.button4.Size = new Size(131, 26);
            this.button4.TabIndex = 97;
            this.button4.Tag = "";
            this.button4.Text = "限制范围";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // UCAnalogCalib
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Name = "UCAnalogCalib";
            this.Size = new Size(894, 658);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.panel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox13.ResumeLayout(false);
            this.groupBox14.ResumeLayout(false);
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            this.groupBox16.ResumeLayout(false);
            this.groupBox16.PerformLayout();
            this.groupBox17.ResumeLayout(false);
            this.groupBox18.ResumeLayout(false);
            this.groupBox19.ResumeLayout(false);
            this.groupBox19.PerformLayout();
            this.groupBox20.ResumeLayout(false);
            this.groupBox20.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
