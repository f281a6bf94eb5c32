/*
 * Lays out a fixed settings page: six output panels in a two-column, three-row grid, each holding
 * three source sub-panels with a pair of list-only drop-downs and a picture read from the form's
 * resources. All work happens in InitializeComponent, which the constructor runs once. The class
 * adds no event handlers, so a selection only changes the drop-down's own state. Layout is
 * suspended on every container before its properties and children are set, and resumed afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelriFen;

namespace EvraVik.UCs.继电器输出
{
    /// <summary>
    /// Settings panel for six combined outputs, each with sources S1 to S3 and two drop-downs per
    /// source. Every drop-down's Tag names the stored setting it binds to, so the Tag string, not
    /// the field name, decides which value a drop-down reads and writes.
    /// </summary>
    public class 自定义组合输出 : VelriFen.UCs.General2.UCFocusOnClick
    {
        /// <summary>
        /// Field numbers do not follow output order. Panel 2 holds output 6, panel 5 output 1, 9
        /// output 2, 13 output 3, 17 output 4 and 21 output 5. Check the Text and Tag values before
        /// editing one.
        /// </summary>
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel2;
        /// <summary>
        /// Inside every output panel the children sit at the same offsets: S1 at (32, 29), the
        /// picture at (32, 129), S2 at (32, 223) and S3 at (257, 223), so S1 is alone on the top
        /// row.
        /// </summary>
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel4;
        /// <summary>
        /// Within each output the combo pairs are declared S2, then S3, then S1. So cusComboBox5/6
        /// are output 6 S2 and cusComboBox7/8 are output 1 S2. In each pair the first binds to the
        /// Type key and the second to the Active key.
        /// </summary>
        private LControllerCommonCls.UCs.CusComboBox cusComboBox5;
        /// <summary>
        /// DropDownList style limits a pick to the four listed items. No entry is selected when the
        /// control is built, so SelectedIndex starts at -1.
        /// </summary>
        private LControllerCommonCls.UCs.CusComboBox cusComboBox6;
        /// <summary>
        /// Despite its number, this is the S3 group of output 6; borderClrGroupPannel3 is its S1
        /// group.
        /// </summary>
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel1;
        /// <summary>
        /// Only the first combo of each pair sets DropDownHeight 390 and DropDownWidth 300. Both
        /// combos list the same four wiring items in the same order.
        /// </summary>
        private LControllerCommonCls.UCs.CusComboBox cusComboBox1;
        /// <summary>
        /// All combos share TabIndex 7 and all source groups share 35, so tab order among them
        /// falls back to their order in each Controls collection.
        /// </summary>
        private LControllerCommonCls.UCs.CusComboBox cusComboBox2;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel3;
        /// <summary>
        /// Here the numbering flips: cusComboBox4 is the Type drop-down of output 6 S1 and
        /// cusComboBox3 is its Active drop-down.
        /// </summary>
        private LControllerCommonCls.UCs.CusComboBox cusComboBox4;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox3;
        /// <summary>
        /// Its image is looked up under the literal key "ucPictureBox1.Image", so the resource
        /// entry must keep that name. Each picture box follows the same pattern with its own key.
        /// </summary>
        private VelriFen.UCs.UCPictureBox ucPictureBox1;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel5;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel6;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox7;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox8;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel7;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox9;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox10;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel8;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox11;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox12;
        private VelriFen.UCs.UCPictureBox ucPictureBox2;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel9;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel10;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox13;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox14;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel11;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox15;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox16;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel12;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox17;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox18;
        private VelriFen.UCs.UCPictureBox ucPictureBox3;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel13;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel14;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox19;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox20;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel15;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox21;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox22;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel16;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox23;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox24;
        private VelriFen.UCs.UCPictureBox ucPictureBox4;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel17;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel18;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox25;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox26;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel19;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox27;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox28;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel20;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox29;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox30;
        private VelriFen.UCs.UCPictureBox ucPictureBox5;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel21;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel22;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox31;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox32;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel23;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox33;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox34;
        private VelriFen.UCs.BorderClrGroupPannel borderClrGroupPannel24;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox35;
        private LControllerCommonCls.UCs.CusComboBox cusComboBox36;
        private VelriFen.UCs.UCPictureBox ucPictureBox6;
        /// <summary>
        /// Stays null unless a designer-created component registers with it. Dispose checks for
        /// that.
        /// </summary>
        private IContainer components = null;


        public 自定义组合输出()
        {
            // Every field above stays null until this call returns.
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the container's components only when disposing is true and the container
        /// exists. It then always hands off to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Output panels are 481 by 324, placed at x 3 or 500 and y 25, 352 or 682. That puts
        /// outputs 1 and 2 on top, 3 and 4 in the middle, and 5 and 6 at the bottom of the 984 by
        /// 1021 control. The six SetChildIndex calls each move a panel to index 0, so they end as
        /// 21, 17, 13, 9, 5, 2 at indices 0 to 5, ahead of any controls the base class holds.
        /// ResumeLayout(false) ends suspension without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(自定义组合输出));
            this.borderClrGroupPannel2 = new VelriFen.UCs.BorderClrGroupPannel();
            this.borderClrGroupPannel4 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox5 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox6 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel1 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox1 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox2 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel3 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox4 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox3 = new LControllerCommonCls.UCs.CusComboBox();
            this.ucPictureBox1 = new VelriFen.UCs.UCPictureBox();
            this.borderClrGroupPannel5 = new VelriFen.UCs.BorderClrGroupPannel();
            this.borderClrGroupPannel6 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox7 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox8 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel7 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox9 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox10 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel8 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox11 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox12 = new LControllerCommonCls.UCs.CusComboBox();
            this.ucPictureBox2 = new VelriFen.UCs.UCPictureBox();
            this.borderClrGroupPannel9 = new VelriFen.UCs.BorderClrGroupPannel();
            this.borderClrGroupPannel10 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox13 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox14 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel11 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox15 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox16 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel12 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox17 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox18 = new LControllerCommonCls.UCs.CusComboBox();
            this.ucPictureBox3 = new VelriFen.UCs.UCPictureBox();
            this.borderClrGroupPannel13 = new VelriFen.UCs.BorderClrGroupPannel();
            this.borderClrGroupPannel14 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox19 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox20 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel15 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox21 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox22 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel16 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox23 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox24 = new LControllerCommonCls.UCs.CusComboBox();
            this.ucPictureBox4 = new VelriFen.UCs.UCPictureBox();
            this.borderClrGroupPannel17 = new VelriFen.UCs.BorderClrGroupPannel();
            this.borderClrGroupPannel18 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox25 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox26 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel19 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox27 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox28 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel20 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox29 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox30 = new LControllerCommonCls.UCs.CusComboBox();
            this.ucPictureBox5 = new VelriFen.UCs.UCPictureBox();
            this.borderClrGroupPannel21 = new VelriFen.UCs.BorderClrGroupPannel();
            this.borderClrGroupPannel22 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox31 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox32 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel23 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox33 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox34 = new LControllerCommonCls.UCs.CusComboBox();
            this.borderClrGroupPannel24 = new VelriFen.UCs.BorderClrGroupPannel();
            this.cusComboBox35 = new LControllerCommonCls.UCs.CusComboBox();
            this.cusComboBox36 = new LControllerCommonCls.UCs.CusComboBox();
            this.ucPictureBox6 = new VelriFen.UCs.UCPictureBox();
            this.borderClrGroupPannel2.SuspendLayout();
            this.borderClrGroupPannel4.SuspendLayout();
            this.borderClrGroupPannel1.SuspendLayout();
            this.borderClrGroupPannel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox1)).BeginInit();
            this.borderClrGroupPannel5.SuspendLayout();
            this.borderClrGroupPannel6.SuspendLayout();
            this.borderClrGroupPannel7.SuspendLayout();
            this.borderClrGroupPannel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox2)).BeginInit();
            this.borderClrGroupPannel9.SuspendLayout();
            this.borderClrGroupPannel10.SuspendLayout();
            this.borderClrGroupPannel11.SuspendLayout();
            this.borderClrGroupPannel12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox3)).BeginInit();
            this.borderClrGroupPannel13.SuspendLayout();
            this.borderClrGroupPannel14.SuspendLayout();
            this.borderClrGroupPannel15.SuspendLayout();
            this.borderClrGroupPannel16.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox4)).BeginInit();
            this.borderClrGroupPannel17.SuspendLayout();
            this.borderClrGroupPannel18.SuspendLayout();
            this.borderClrGroupPannel19.SuspendLayout();
            this.borderClrGroupPannel20.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox5)).BeginInit();
            this.borderClrGroupPannel21.SuspendLayout();
            this.borderClrGroupPannel22.SuspendLayout();
            this.borderClrGroupPannel23.SuspendLayout();
            this.borderClrGroupPannel24.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox6)).BeginInit();
            this.SuspendLayout();
            // 
            // borderClrGroupPannel2
            // 
            this.borderClrGroupPannel2.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel2.BBasePaint = false;
            this.borderClrGroupPannel2.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel2.BorderWidth = 1;
            this.borderClrGroupPannel2.Controls.Add(this.borderClrGroupPannel4);
            this.borderClrGroupPannel2.Controls.Add(this.borderClrGroupPannel1);
            this.borderClrGroupPannel2.Controls.Add(this.borderClrGroupPannel3);
            this.borderClrGroupPannel2.Controls.Add(this.ucPictureBox1);
            this.borderClrGroupPannel2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel2.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel2.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel2.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel2.Location = new System.Drawing.Point(500, 682);
            this.borderClrGroupPannel2.Name = "borderClrGroupPannel2";
            this.borderClrGroupPannel2.OpenLinearGradient = true;
            this.borderClrGroupPannel2.Size = new System.Drawing.Size(481, 324);
            this.borderClrGroupPannel2.TabIndex = 36;
            this.borderClrGroupPannel2.TabStop = false;
            this.borderClrGroupPannel2.Text = "6";
            this.borderClrGroupPannel2.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel2.ToColor = System.Drawing.SystemColors.Control;
            // 
            // borderClrGroupPannel4
            // 
            this.borderClrGroupPannel4.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel4.BBasePaint = false;
            this.borderClrGroupPannel4.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel4.BorderWidth = 1;
            this.borderClrGroupPannel4.Controls.Add(this.cusComboBox5);
            this.borderClrGroupPannel4.Controls.Add(this.cusComboBox6);
            this.borderClrGroupPannel4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel4.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel4.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel4.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel4.Location = new System.Drawing.Point(32, 223);
            this.borderClrGroupPannel4.Name = "borderClrGroupPannel4";
            this.borderClrGroupPannel4.OpenLinearGradient = true;
            this.borderClrGroupPannel4.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel4.TabIndex = 35;
            this.borderClrGroupPannel4.TabStop = false;
            this.borderClrGroupPannel4.Text = "S2";
            this.borderClrGroupPannel4.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel4.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox5
            // 
            this.cusComboBox5.DropDownHeight = 390;
            this.cusComboBox5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox5.DropDownWidth = 300;
            this.cusComboBox5.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox5.FormattingEnabled = true;
            this.cusComboBox5.IntegralHeight = false;
            this.cusComboBox5.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox5.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox5.Name = "cusComboBox5";
            this.cusComboBox5.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox5.TabIndex = 7;
            this.cusComboBox5.Tag = "Cnt/UserCombineOutput6S2Type选择";
            // 
            // cusComboBox6
            // 
            this.cusComboBox6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox6.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox6.FormattingEnabled = true;
            this.cusComboBox6.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox6.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox6.Name = "cusComboBox6";
            this.cusComboBox6.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox6.TabIndex = 7;
            this.cusComboBox6.Tag = "Cnt/UserCombineOutput6S2Active选择";
            // 
            // borderClrGroupPannel1
            // 
            this.borderClrGroupPannel1.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel1.BBasePaint = false;
            this.borderClrGroupPannel1.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel1.BorderWidth = 1;
            this.borderClrGroupPannel1.Controls.Add(this.cusComboBox1);
            this.borderClrGroupPannel1.Controls.Add(this.cusComboBox2);
            this.borderClrGroupPannel1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel1.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel1.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel1.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel1.Location = new System.Drawing.Point(257, 223);
            this.borderClrGroupPannel1.Name = "borderClrGroupPannel1";
            this.borderClrGroupPannel1.OpenLinearGradient = true;
            this.borderClrGroupPannel1.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel1.TabIndex = 35;
            this.borderClrGroupPannel1.TabStop = false;
            this.borderClrGroupPannel1.Text = "S3";
            this.borderClrGroupPannel1.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel1.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox1
            // 
            this.cusComboBox1.DropDownHeight = 390;
            this.cusComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox1.DropDownWidth = 300;
            this.cusComboBox1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox1.FormattingEnabled = true;
            this.cusComboBox1.IntegralHeight = false;
            this.cusComboBox1.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox1.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox1.Name = "cusComboBox1";
            this.cusComboBox1.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox1.TabIndex = 7;
            this.cusComboBox1.Tag = "Cnt/UserCombineOutput6S3Type选择";
            // 
            // cusComboBox2
            // 
            this.cusComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox2.FormattingEnabled = true;
            this.cusComboBox2.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox2.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox2.Name = "cusComboBox2";
            this.cusComboBox2.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox2.TabIndex = 7;
            this.cusComboBox2.Tag = "Cnt/UserCombineOutput6S3Active选择";
            // 
            // borderClrGroupPannel3
            // 
            this.borderClrGroupPannel3.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel3.BBasePaint = false;
            this.borderClrGroupPannel3.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel3.BorderWidth = 1;
            this.borderClrGroupPannel3.Controls.Add(this.cusComboBox4);
            this.borderClrGroupPannel3.Controls.Add(this.cusComboBox3);
            this.borderClrGroupPannel3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel3.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel3.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel3.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel3.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel3.Location = new System.Drawing.Point(32, 29);
            this.borderClrGroupPannel3.Name = "borderClrGroupPannel3";
            this.borderClrGroupPannel3.OpenLinearGradient = true;
            this.borderClrGroupPannel3.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel3.TabIndex = 35;
            this.borderClrGroupPannel3.TabStop = false;
            this.borderClrGroupPannel3.Text = "S1";
            this.borderClrGroupPannel3.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel3.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox4
            // 
            this.cusComboBox4.DropDownHeight = 390;
            this.cusComboBox4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox4.DropDownWidth = 300;
            this.cusComboBox4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox4.FormattingEnabled = true;
            this.cusComboBox4.IntegralHeight = false;
            this.cusComboBox4.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox4.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox4.Name = "cusComboBox4";
            this.cusComboBox4.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox4.TabIndex = 7;
            this.cusComboBox4.Tag = "Cnt/UserCombineOutput6S1Type选择";
            // 
            // cusComboBox3
            // 
            this.cusComboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox3.FormattingEnabled = true;
            this.cusComboBox3.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox3.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox3.Name = "cusComboBox3";
            this.cusComboBox3.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox3.TabIndex = 7;
            this.cusComboBox3.Tag = "Cnt/UserCombineOutput6S1Active选择";
            // 
            // ucPictureBox1
            // 
            this.ucPictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("ucPictureBox1.Image")));
            this.ucPictureBox1.ImageTransColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.ucPictureBox1.ImgNormal = null;
            this.ucPictureBox1.ImgSpecial = null;
            this.ucPictureBox1.Location = new System.Drawing.Point(32, 129);
            this.ucPictureBox1.Name = "ucPictureBox1";
            this.ucPictureBox1.Size = new System.Drawing.Size(353, 88);
            this.ucPictureBox1.TabIndex = 9;
            this.ucPictureBox1.TabStop = false;
            // 
            // borderClrGroupPannel5
            // 
            this.borderClrGroupPannel5.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel5.BBasePaint = false;
            this.borderClrGroupPannel5.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel5.BorderWidth = 1;
            this.borderClrGroupPannel5.Controls.Add(this.borderClrGroupPannel6);
            this.borderClrGroupPannel5.Controls.Add(this.borderClrGroupPannel7);
            this.borderClrGroupPannel5.Controls.Add(this.borderClrGroupPannel8);
            this.borderClrGroupPannel5.Controls.Add(this.ucPictureBox2);
            this.borderClrGroupPannel5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel5.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel5.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel5.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel5.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel5.Location = new System.Drawing.Point(3, 25);
            this.borderClrGroupPannel5.Name = "borderClrGroupPannel5";
            this.borderClrGroupPannel5.OpenLinearGradient = true;
            this.borderClrGroupPannel5.Size = new System.Drawing.Size(481, 324);
            this.borderClrGroupPannel5.TabIndex = 38;
            this.borderClrGroupPannel5.TabStop = false;
            this.borderClrGroupPannel5.Text = "1";
            this.borderClrGroupPannel5.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel5.ToColor = System.Drawing.SystemColors.Control;
            // 
            // borderClrGroupPannel6
            // 
            this.borderClrGroupPannel6.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel6.BBasePaint = false;
            this.borderClrGroupPannel6.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel6.BorderWidth = 1;
            this.borderClrGroupPannel6.Controls.Add(this.cusComboBox7);
            this.borderClrGroupPannel6.Controls.Add(this.cusComboBox8);
            this.borderClrGroupPannel6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel6.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel6.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel6.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel6.Location = new System.Drawing.Point(32, 223);
            this.borderClrGroupPannel6.Name = "borderClrGroupPannel6";
            this.borderClrGroupPannel6.OpenLinearGradient = true;
            this.borderClrGroupPannel6.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel6.TabIndex = 35;
            this.borderClrGroupPannel6.TabStop = false;
            this.borderClrGroupPannel6.Text = "S2";
            this.borderClrGroupPannel6.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel6.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox7
            // 
            this.cusComboBox7.DropDownHeight = 390;
            this.cusComboBox7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox7.DropDownWidth = 300;
            this.cusComboBox7.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox7.FormattingEnabled = true;
            this.cusComboBox7.IntegralHeight = false;
            this.cusComboBox7.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox7.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox7.Name = "cusComboBox7";
            this.cusComboBox7.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox7.TabIndex = 7;
            this.cusComboBox7.Tag = "Cnt/UserCombineOutput1S2Type选择";
            // 
            // cusComboBox8
            // 
            this.cusComboBox8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox8.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox8.FormattingEnabled = true;
            this.cusComboBox8.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox8.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox8.Name = "cusComboBox8";
            this.cusComboBox8.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox8.TabIndex = 7;
            this.cusComboBox8.Tag = "Cnt/UserCombineOutput1S2Active选择";
            // 
            // borderClrGroupPannel7
            // 
            this.borderClrGroupPannel7.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel7.BBasePaint = false;
            this.borderClrGroupPannel7.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel7.BorderWidth = 1;
            this.borderClrGroupPannel7.Controls.Add(this.cusComboBox9);
            this.borderClrGroupPannel7.Controls.Add(this.cusComboBox10);
            this.borderClrGroupPannel7.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel7.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel7.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel7.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel7.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel7.Location = new System.Drawing.Point(257, 223);
            this.borderClrGroupPannel7.Name = "borderClrGroupPannel7";
            this.borderClrGroupPannel7.OpenLinearGradient = true;
            this.borderClrGroupPannel7.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel7.TabIndex = 35;
            this.borderClrGroupPannel7.TabStop = false;
            this.borderClrGroupPannel7.Text = "S3";
            this.borderClrGroupPannel7.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel7.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox9
            // 
            this.cusComboBox9.DropDownHeight = 390;
            this.cusComboBox9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox9.DropDownWidth = 300;
            this.cusComboBox9.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox9.FormattingEnabled = true;
            this.cusComboBox9.IntegralHeight = false;
            this.cusComboBox9.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox9.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox9.Name = "cusComboBox9";
            this.cusComboBox9.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox9.TabIndex = 7;
            this.cusComboBox9.Tag = "Cnt/UserCombineOutput1S3Type选择";
            // 
            // cusComboBox10
            // 
            this.cusComboBox10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox10.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox10.FormattingEnabled = true;
            this.cusComboBox10.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox10.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox10.Name = "cusComboBox10";
            this.cusComboBox10.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox10.TabIndex = 7;
            this.cusComboBox10.Tag = "Cnt/UserCombineOutput1S3Active选择";
            // 
            // borderClrGroupPannel8
            // 
            this.borderClrGroupPannel8.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel8.BBasePaint = false;
            this.borderClrGroupPannel8.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel8.BorderWidth = 1;
            this.borderClrGroupPannel8.Controls.Add(this.cusComboBox11);
            this.borderClrGroupPannel8.Controls.Add(this.cusComboBox12);
            this.borderClrGroupPannel8.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel8.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel8.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel8.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel8.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel8.Location = new System.Drawing.Point(32, 29);
            this.borderClrGroupPannel8.Name = "borderClrGroupPannel8";
            this.borderClrGroupPannel8.OpenLinearGradient = true;
            this.borderClrGroupPannel8.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel8.TabIndex = 35;
            this.borderClrGroupPannel8.TabStop = false;
            this.borderClrGroupPannel8.Text = "S1";
            this.borderClrGroupPannel8.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel8.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox11
            // 
            this.cusComboBox11.DropDownHeight = 390;
            this.cusComboBox11.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox11.DropDownWidth = 300;
            this.cusComboBox11.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox11.FormattingEnabled = true;
            this.cusComboBox11.IntegralHeight = false;
            this.cusComboBox11.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox11.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox11.Name = "cusComboBox11";
            this.cusComboBox11.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox11.TabIndex = 7;
            this.cusComboBox11.Tag = "Cnt/UserCombineOutput1S1Type选择";
            // 
            // cusComboBox12
            // 
            this.cusComboBox12.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox12.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox12.FormattingEnabled = true;
            this.cusComboBox12.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox12.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox12.Name = "cusComboBox12";
            this.cusComboBox12.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox12.TabIndex = 7;
            this.cusComboBox12.Tag = "Cnt/UserCombineOutput1S1Active选择";
            // 
            // ucPictureBox2
            // 
            this.ucPictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("ucPictureBox2.Image")));
            this.ucPictureBox2.ImageTransColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.ucPictureBox2.ImgNormal = null;
            this.ucPictureBox2.ImgSpecial = null;
            this.ucPictureBox2.Location = new System.Drawing.Point(32, 129);
            this.ucPictureBox2.Name = "ucPictureBox2";
            this.ucPictureBox2.Size = new System.Drawing.Size(353, 88);
            this.ucPictureBox2.TabIndex = 9;
            this.ucPictureBox2.TabStop = false;
            // 
            // borderClrGroupPannel9
            // 
            this.borderClrGroupPannel9.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel9.BBasePaint = false;
            this.borderClrGroupPannel9.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel9.BorderWidth = 1;
            this.borderClrGroupPannel9.Controls.Add(this.borderClrGroupPannel10);
            this.borderClrGroupPannel9.Controls.Add(this.borderClrGroupPannel11);
            this.borderClrGroupPannel9.Controls.Add(this.borderClrGroupPannel12);
            this.borderClrGroupPannel9.Controls.Add(this.ucPictureBox3);
            this.borderClrGroupPannel9.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel9.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel9.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel9.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel9.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel9.Location = new System.Drawing.Point(500, 25);
            this.borderClrGroupPannel9.Name = "borderClrGroupPannel9";
            this.borderClrGroupPannel9.OpenLinearGradient = true;
            this.borderClrGroupPannel9.Size = new System.Drawing.Size(481, 324);
            this.borderClrGroupPannel9.TabIndex = 39;
            this.borderClrGroupPannel9.TabStop = false;
            this.borderClrGroupPannel9.Text = "2";
            this.borderClrGroupPannel9.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel9.ToColor = System.Drawing.SystemColors.Control;
            // 
            // borderClrGroupPannel10
            // 
            this.borderClrGroupPannel10.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel10.BBasePaint = false;
            this.borderClrGroupPannel10.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel10.BorderWidth = 1;
            this.borderClrGroupPannel10.Controls.Add(this.cusComboBox13);
            this.borderClrGroupPannel10.Controls.Add(this.cusComboBox14);
            this.borderClrGroupPannel10.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel10.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel10.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel10.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel10.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel10.Location = new System.Drawing.Point(32, 223);
            this.borderClrGroupPannel10.Name = "borderClrGroupPannel10";
            this.borderClrGroupPannel10.OpenLinearGradient = true;
            this.borderClrGroupPannel10.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel10.TabIndex = 35;
            this.borderClrGroupPannel10.TabStop = false;
            this.borderClrGroupPannel10.Text = "S2";
            this.borderClrGroupPannel10.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel10.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox13
            // 
            this.cusComboBox13.DropDownHeight = 390;
            this.cusComboBox13.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox13.DropDownWidth = 300;
            this.cusComboBox13.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox13.FormattingEnabled = true;
            this.cusComboBox13.IntegralHeight = false;
            this.cusComboBox13.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox13.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox13.Name = "cusComboBox13";
            this.cusComboBox13.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox13.TabIndex = 7;
            this.cusComboBox13.Tag = "Cnt/UserCombineOutput2S2Type选择";
            // 
            // cusComboBox14
            // 
            this.cusComboBox14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox14.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox14.FormattingEnabled = true;
            this.cusComboBox14.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox14.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox14.Name = "cusComboBox14";
            this.cusComboBox14.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox14.TabIndex = 7;
            this.cusComboBox14.Tag = "Cnt/UserCombineOutput2S2Active选择";
            // 
            // borderClrGroupPannel11
            // 
            this.borderClrGroupPannel11.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel11.BBasePaint = false;
            this.borderClrGroupPannel11.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel11.BorderWidth = 1;
            this.borderClrGroupPannel11.Controls.Add(this.cusComboBox15);
            this.borderClrGroupPannel11.Controls.Add(this.cusComboBox16);
            this.borderClrGroupPannel11.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel11.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel11.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel11.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel11.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel11.Location = new System.Drawing.Point(257, 223);
            this.borderClrGroupPannel11.Name = "borderClrGroupPannel11";
            this.borderClrGroupPannel11.OpenLinearGradient = true;
            this.borderClrGroupPannel11.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel11.TabIndex = 35;
            this.borderClrGroupPannel11.TabStop = false;
            this.borderClrGroupPannel11.Text = "S3";
            this.borderClrGroupPannel11.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel11.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox15
            // 
            this.cusComboBox15.DropDownHeight = 390;
            this.cusComboBox15.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox15.DropDownWidth = 300;
            this.cusComboBox15.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox15.FormattingEnabled = true;
            this.cusComboBox15.IntegralHeight = false;
            this.cusComboBox15.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox15.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox15.Name = "cusComboBox15";
            this.cusComboBox15.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox15.TabIndex = 7;
            this.cusComboBox15.Tag = "Cnt/UserCombineOutput2S3Type选择";
            // 
            // cusComboBox16
            // 
            this.cusComboBox16.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox16.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox16.FormattingEnabled = true;
            this.cusComboBox16.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox16.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox16.Name = "cusComboBox16";
            this.cusComboBox16.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox16.TabIndex = 7;
            this.cusComboBox16.Tag = "Cnt/UserCombineOutput2S3Active选择";
            // 
            // borderClrGroupPannel12
            // 
            this.borderClrGroupPannel12.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel12.BBasePaint = false;
            this.borderClrGroupPannel12.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel12.BorderWidth = 1;
            this.borderClrGroupPannel12.Controls.Add(this.cusComboBox17);
            this.borderClrGroupPannel12.Controls.Add(this.cusComboBox18);
            this.borderClrGroupPannel12.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel12.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel12.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel12.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel12.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel12.Location = new System.Drawing.Point(32, 29);
            this.borderClrGroupPannel12.Name = "borderClrGroupPannel12";
            this.borderClrGroupPannel12.OpenLinearGradient = true;
            this.borderClrGroupPannel12.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel12.TabIndex = 35;
            this.borderClrGroupPannel12.TabStop = false;
            this.borderClrGroupPannel12.Text = "S1";
            this.borderClrGroupPannel12.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel12.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox17
            // 
            this.cusComboBox17.DropDownHeight = 390;
            this.cusComboBox17.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox17.DropDownWidth = 300;
            this.cusComboBox17.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox17.FormattingEnabled = true;
            this.cusComboBox17.IntegralHeight = false;
            this.cusComboBox17.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox17.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox17.Name = "cusComboBox17";
            this.cusComboBox17.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox17.TabIndex = 7;
            this.cusComboBox17.Tag = "Cnt/UserCombineOutput2S1Type选择";
            // 
            // cusComboBox18
            // 
            this.cusComboBox18.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox18.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox18.FormattingEnabled = true;
            this.cusComboBox18.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox18.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox18.Name = "cusComboBox18";
            this.cusComboBox18.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox18.TabIndex = 7;
            this.cusComboBox18.Tag = "Cnt/UserCombineOutput2S1Active选择";
            // 
            // ucPictureBox3
            // 
            this.ucPictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("ucPictureBox3.Image")));
            this.ucPictureBox3.ImageTransColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.ucPictureBox3.ImgNormal = null;
            this.ucPictureBox3.ImgSpecial = null;
            this.ucPictureBox3.Location = new System.Drawing.Point(32, 129);
            this.ucPictureBox3.Name = "ucPictureBox3";
            this.ucPictureBox3.Size = new System.Drawing.Size(353, 88);
            this.ucPictureBox3.TabIndex = 9;
            this.ucPictureBox3.TabStop = false;
            // 
            // borderClrGroupPannel13
            // 
            this.borderClrGroupPannel13.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel13.BBasePaint = false;
            this.borderClrGroupPannel13.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel13.BorderWidth = 1;
            this.borderClrGroupPannel13.Controls.Add(this.borderClrGroupPannel14);
            this.borderClrGroupPannel13.Controls.Add(this.borderClrGroupPannel15);
            this.borderClrGroupPannel13.Controls.Add(this.borderClrGroupPannel16);
            this.borderClrGroupPannel13.Controls.Add(this.ucPictureBox4);
            this.borderClrGroupPannel13.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel13.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel13.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel13.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel13.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel13.Location = new System.Drawing.Point(3, 352);
            this.borderClrGroupPannel13.Name = "borderClrGroupPannel13";
            this.borderClrGroupPannel13.OpenLinearGradient = true;
            this.borderClrGroupPannel13.Size = new System.Drawing.Size(481, 324);
            this.borderClrGroupPannel13.TabIndex = 40;
            this.borderClrGroupPannel13.TabStop = false;
            this.borderClrGroupPannel13.Text = "3";
            this.borderClrGroupPannel13.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel13.ToColor = System.Drawing.SystemColors.Control;
            // 
            // borderClrGroupPannel14
            // 
            this.borderClrGroupPannel14.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel14.BBasePaint = false;
            this.borderClrGroupPannel14.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel14.BorderWidth = 1;
            this.borderClrGroupPannel14.Controls.Add(this.cusComboBox19);
            this.borderClrGroupPannel14.Controls.Add(this.cusComboBox20);
            this.borderClrGroupPannel14.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel14.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel14.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel14.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel14.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel14.Location = new System.Drawing.Point(32, 223);
            this.borderClrGroupPannel14.Name = "borderClrGroupPannel14";
            this.borderClrGroupPannel14.OpenLinearGradient = true;
            this.borderClrGroupPannel14.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel14.TabIndex = 35;
            this.borderClrGroupPannel14.TabStop = false;
            this.borderClrGroupPannel14.Text = "S2";
            this.borderClrGroupPannel14.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel14.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox19
            // 
            this.cusComboBox19.DropDownHeight = 390;
            this.cusComboBox19.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox19.DropDownWidth = 300;
            this.cusComboBox19.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox19.FormattingEnabled = true;
            this.cusComboBox19.IntegralHeight = false;
            this.cusComboBox19.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox19.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox19.Name = "cusComboBox19";
            this.cusComboBox19.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox19.TabIndex = 7;
            this.cusComboBox19.Tag = "Cnt/UserCombineOutput3S2Type选择";
            // 
            // cusComboBox20
            // 
            this.cusComboBox20.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox20.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox20.FormattingEnabled = true;
            this.cusComboBox20.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox20.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox20.Name = "cusComboBox20";
            this.cusComboBox20.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox20.TabIndex = 7;
            this.cusComboBox20.Tag = "Cnt/UserCombineOutput3S2Active选择";
            // 
            // borderClrGroupPannel15
            // 
            this.borderClrGroupPannel15.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel15.BBasePaint = false;
            this.borderClrGroupPannel15.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel15.BorderWidth = 1;
            this.borderClrGroupPannel15.Controls.Add(this.cusComboBox21);
            this.borderClrGroupPannel15.Controls.Add(this.cusComboBox22);
            this.borderClrGroupPannel15.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel15.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel15.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel15.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel15.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel15.Location = new System.Drawing.Point(257, 223);
            this.borderClrGroupPannel15.Name = "borderClrGroupPannel15";
            this.borderClrGroupPannel15.OpenLinearGradient = true;
            this.borderClrGroupPannel15.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel15.TabIndex = 35;
            this.borderClrGroupPannel15.TabStop = false;
            this.borderClrGroupPannel15.Text = "S3";
            this.borderClrGroupPannel15.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel15.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox21
            // 
            this.cusComboBox21.DropDownHeight = 390;
            this.cusComboBox21.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox21.DropDownWidth = 300;
            this.cusComboBox21.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox21.FormattingEnabled = true;
            this.cusComboBox21.IntegralHeight = false;
            this.cusComboBox21.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox21.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox21.Name = "cusComboBox21";
            this.cusComboBox21.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox21.TabIndex = 7;
            this.cusComboBox21.Tag = "Cnt/UserCombineOutput3S3Type选择";
            // 
            // cusComboBox22
            // 
            this.cusComboBox22.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox22.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox22.FormattingEnabled = true;
            this.cusComboBox22.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox22.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox22.Name = "cusComboBox22";
            this.cusComboBox22.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox22.TabIndex = 7;
            this.cusComboBox22.Tag = "Cnt/UserCombineOutput3S3Active选择";
            // 
            // borderClrGroupPannel16
            // 
            this.borderClrGroupPannel16.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel16.BBasePaint = false;
            this.borderClrGroupPannel16.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel16.BorderWidth = 1;
            this.borderClrGroupPannel16.Controls.Add(this.cusComboBox23);
            this.borderClrGroupPannel16.Controls.Add(this.cusComboBox24);
            this.borderClrGroupPannel16.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel16.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel16.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel16.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel16.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel16.Location = new System.Drawing.Point(32, 29);
            this.borderClrGroupPannel16.Name = "borderClrGroupPannel16";
            this.borderClrGroupPannel16.OpenLinearGradient = true;
            this.borderClrGroupPannel16.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel16.TabIndex = 35;
            this.borderClrGroupPannel16.TabStop = false;
            this.borderClrGroupPannel16.Text = "S1";
            this.borderClrGroupPannel16.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel16.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox23
            // 
            this.cusComboBox23.DropDownHeight = 390;
            this.cusComboBox23.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox23.DropDownWidth = 300;
            this.cusComboBox23.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox23.FormattingEnabled = true;
            this.cusComboBox23.IntegralHeight = false;
            this.cusComboBox23.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox23.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox23.Name = "cusComboBox23";
            this.cusComboBox23.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox23.TabIndex = 7;
            this.cusComboBox23.Tag = "Cnt/UserCombineOutput3S1Type选择";
            // 
            // cusComboBox24
            // 
            this.cusComboBox24.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox24.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox24.FormattingEnabled = true;
            this.cusComboBox24.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox24.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox24.Name = "cusComboBox24";
            this.cusComboBox24.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox24.TabIndex = 7;
            this.cusComboBox24.Tag = "Cnt/UserCombineOutput3S1Active选择";
            // 
            // ucPictureBox4
            // 
            this.ucPictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("ucPictureBox4.Image")));
            this.ucPictureBox4.ImageTransColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.ucPictureBox4.ImgNormal = null;
            this.ucPictureBox4.ImgSpecial = null;
            this.ucPictureBox4.Location = new System.Drawing.Point(32, 129);
            this.ucPictureBox4.Name = "ucPictureBox4";
            this.ucPictureBox4.Size = new System.Drawing.Size(353, 88);
            this.ucPictureBox4.TabIndex = 9;
            this.ucPictureBox4.TabStop = false;
            // 
            // borderClrGroupPannel17
            // 
            this.borderClrGroupPannel17.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel17.BBasePaint = false;
            this.borderClrGroupPannel17.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel17.BorderWidth = 1;
            this.borderClrGroupPannel17.Controls.Add(this.borderClrGroupPannel18);
            this.borderClrGroupPannel17.Controls.Add(this.borderClrGroupPannel19);
            this.borderClrGroupPannel17.Controls.Add(this.borderClrGroupPannel20);
            this.borderClrGroupPannel17.Controls.Add(this.ucPictureBox5);
            this.borderClrGroupPannel17.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel17.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel17.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel17.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel17.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel17.Location = new System.Drawing.Point(500, 352);
            this.borderClrGroupPannel17.Name = "borderClrGroupPannel17";
            this.borderClrGroupPannel17.OpenLinearGradient = true;
            this.borderClrGroupPannel17.Size = new System.Drawing.Size(481, 324);
            this.borderClrGroupPannel17.TabIndex = 41;
            this.borderClrGroupPannel17.TabStop = false;
            this.borderClrGroupPannel17.Text = "4";
            this.borderClrGroupPannel17.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel17.ToColor = System.Drawing.SystemColors.Control;
            // 
            // borderClrGroupPannel18
            // 
            this.borderClrGroupPannel18.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel18.BBasePaint = false;
            this.borderClrGroupPannel18.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel18.BorderWidth = 1;
            this.borderClrGroupPannel18.Controls.Add(this.cusComboBox25);
            this.borderClrGroupPannel18.Controls.Add(this.cusComboBox26);
            this.borderClrGroupPannel18.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel18.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel18.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel18.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel18.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel18.Location = new System.Drawing.Point(32, 223);
            this.borderClrGroupPannel18.Name = "borderClrGroupPannel18";
            this.borderClrGroupPannel18.OpenLinearGradient = true;
            this.borderClrGroupPannel18.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel18.TabIndex = 35;
            this.borderClrGroupPannel18.TabStop = false;
            this.borderClrGroupPannel18.Text = "S2";
            this.borderClrGroupPannel18.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel18.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox25
            // 
            this.cusComboBox25.DropDownHeight = 390;
            this.cusComboBox25.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox25.DropDownWidth = 300;
            this.cusComboBox25.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox25.FormattingEnabled = true;
            this.cusComboBox25.IntegralHeight = false;
            this.cusComboBox25.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox25.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox25.Name = "cusComboBox25";
            this.cusComboBox25.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox25.TabIndex = 7;
            this.cusComboBox25.Tag = "Cnt/UserCombineOutput4S2Type选择";
            // 
            // cusComboBox26
            // 
            this.cusComboBox26.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox26.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox26.FormattingEnabled = true;
            this.cusComboBox26.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox26.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox26.Name = "cusComboBox26";
            this.cusComboBox26.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox26.TabIndex = 7;
            this.cusComboBox26.Tag = "Cnt/UserCombineOutput4S2Active选择";
            // 
            // borderClrGroupPannel19
            // 
            this.borderClrGroupPannel19.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel19.BBasePaint = false;
            this.borderClrGroupPannel19.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel19.BorderWidth = 1;
            this.borderClrGroupPannel19.Controls.Add(this.cusComboBox27);
            this.borderClrGroupPannel19.Controls.Add(this.cusComboBox28);
            this.borderClrGroupPannel19.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel19.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel19.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel19.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel19.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel19.Location = new System.Drawing.Point(257, 223);
            this.borderClrGroupPannel19.Name = "borderClrGroupPannel19";
            this.borderClrGroupPannel19.OpenLinearGradient = true;
            this.borderClrGroupPannel19.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel19.TabIndex = 35;
            this.borderClrGroupPannel19.TabStop = false;
            this.borderClrGroupPannel19.Text = "S3";
            this.borderClrGroupPannel19.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel19.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox27
            // 
            this.cusComboBox27.DropDownHeight = 390;
            this.cusComboBox27.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox27.DropDownWidth = 300;
            this.cusComboBox27.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox27.FormattingEnabled = true;
            this.cusComboBox27.IntegralHeight = false;
            this.cusComboBox27.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox27.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox27.Name = "cusComboBox27";
            this.cusComboBox27.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox27.TabIndex = 7;
            this.cusComboBox27.Tag = "Cnt/UserCombineOutput4S3Type选择";
            // 
            // cusComboBox28
            // 
            this.cusComboBox28.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox28.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox28.FormattingEnabled = true;
            this.cusComboBox28.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox28.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox28.Name = "cusComboBox28";
            this.cusComboBox28.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox28.TabIndex = 7;
            this.cusComboBox28.Tag = "Cnt/UserCombineOutput4S3Active选择";
            // 
            // borderClrGroupPannel20
            // 
            this.borderClrGroupPannel20.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel20.BBasePaint = false;
            this.borderClrGroupPannel20.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel20.BorderWidth = 1;
            this.borderClrGroupPannel20.Controls.Add(this.cusComboBox29);
            this.borderClrGroupPannel20.Controls.Add(this.cusComboBox30);
            this.borderClrGroupPannel20.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel20.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel20.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel20.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel20.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel20.Location = new System.Drawing.Point(32, 29);
            this.borderClrGroupPannel20.Name = "borderClrGroupPannel20";
            this.borderClrGroupPannel20.OpenLinearGradient = true;
            this.borderClrGroupPannel20.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel20.TabIndex = 35;
            this.borderClrGroupPannel20.TabStop = false;
            this.borderClrGroupPannel20.Text = "S1";
            this.borderClrGroupPannel20.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel20.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox29
            // 
            this.cusComboBox29.DropDownHeight = 390;
            this.cusComboBox29.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox29.DropDownWidth = 300;
            this.cusComboBox29.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox29.FormattingEnabled = true;
            this.cusComboBox29.IntegralHeight = false;
            this.cusComboBox29.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox29.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox29.Name = "cusComboBox29";
            this.cusComboBox29.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox29.TabIndex = 7;
            this.cusComboBox29.Tag = "Cnt/UserCombineOutput4S1Type选择";
            // 
            // cusComboBox30
            // 
            this.cusComboBox30.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox30.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox30.FormattingEnabled = true;
            this.cusComboBox30.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox30.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox30.Name = "cusComboBox30";
            this.cusComboBox30.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox30.TabIndex = 7;
            this.cusComboBox30.Tag = "Cnt/UserCombineOutput4S1Active选择";
            // 
            // ucPictureBox5
            // 
            this.ucPictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("ucPictureBox5.Image")));
            this.ucPictureBox5.ImageTransColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.ucPictureBox5.ImgNormal = null;
            this.ucPictureBox5.ImgSpecial = null;
            this.ucPictureBox5.Location = new System.Drawing.Point(32, 129);
            this.ucPictureBox5.Name = "ucPictureBox5";
            this.ucPictureBox5.Size = new System.Drawing.Size(353, 88);
            this.ucPictureBox5.TabIndex = 9;
            this.ucPictureBox5.TabStop = false;
            // 
            // borderClrGroupPannel21
            // 
            this.borderClrGroupPannel21.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel21.BBasePaint = false;
            this.borderClrGroupPannel21.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel21.BorderWidth = 1;
            this.borderClrGroupPannel21.Controls.Add(this.borderClrGroupPannel22);
            this.borderClrGroupPannel21.Controls.Add(this.borderClrGroupPannel23);
            this.borderClrGroupPannel21.Controls.Add(this.borderClrGroupPannel24);
            this.borderClrGroupPannel21.Controls.Add(this.ucPictureBox6);
            this.borderClrGroupPannel21.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel21.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel21.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel21.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel21.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel21.Location = new System.Drawing.Point(3, 682);
            this.borderClrGroupPannel21.Name = "borderClrGroupPannel21";
            this.borderClrGroupPannel21.OpenLinearGradient = true;
            this.borderClrGroupPannel21.Size = new System.Drawing.Size(481, 324);
            this.borderClrGroupPannel21.TabIndex = 42;
            this.borderClrGroupPannel21.TabStop = false;
            this.borderClrGroupPannel21.Text = "5";
            this.borderClrGroupPannel21.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel21.ToColor = System.Drawing.SystemColors.Control;
            // 
            // borderClrGroupPannel22
            // 
            this.borderClrGroupPannel22.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel22.BBasePaint = false;
            this.borderClrGroupPannel22.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel22.BorderWidth = 1;
            this.borderClrGroupPannel22.Controls.Add(this.cusComboBox31);
            this.borderClrGroupPannel22.Controls.Add(this.cusComboBox32);
            this.borderClrGroupPannel22.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel22.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel22.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel22.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel22.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel22.Location = new System.Drawing.Point(32, 223);
            this.borderClrGroupPannel22.Name = "borderClrGroupPannel22";
            this.borderClrGroupPannel22.OpenLinearGradient = true;
            this.borderClrGroupPannel22.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel22.TabIndex = 35;
            this.borderClrGroupPannel22.TabStop = false;
            this.borderClrGroupPannel22.Text = "S2";
            this.borderClrGroupPannel22.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel22.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox31
            // 
            this.cusComboBox31.DropDownHeight = 390;
            this.cusComboBox31.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox31.DropDownWidth = 300;
            this.cusComboBox31.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox31.FormattingEnabled = true;
            this.cusComboBox31.IntegralHeight = false;
            this.cusComboBox31.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox31.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox31.Name = "cusComboBox31";
            this.cusComboBox31.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox31.TabIndex = 7;
            this.cusComboBox31.Tag = "Cnt/UserCombineOutput5S2Type选择";
            // 
            // cusComboBox32
            // 
            this.cusComboBox32.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox32.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox32.FormattingEnabled = true;
            this.cusComboBox32.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox32.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox32.Name = "cusComboBox32";
            this.cusComboBox32.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox32.TabIndex = 7;
            this.cusComboBox32.Tag = "Cnt/UserCombineOutput5S2Active选择";
            // 
            // borderClrGroupPannel23
            // 
            this.borderClrGroupPannel23.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel23.BBasePaint = false;
            this.borderClrGroupPannel23.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel23.BorderWidth = 1;
            this.borderClrGroupPannel23.Controls.Add(this.cusComboBox33);
            this.borderClrGroupPannel23.Controls.Add(this.cusComboBox34);
            this.borderClrGroupPannel23.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel23.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel23.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel23.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel23.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel23.Location = new System.Drawing.Point(257, 223);
            this.borderClrGroupPannel23.Name = "borderClrGroupPannel23";
            this.borderClrGroupPannel23.OpenLinearGradient = true;
            this.borderClrGroupPannel23.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel23.TabIndex = 35;
            this.borderClrGroupPannel23.TabStop = false;
            this.borderClrGroupPannel23.Text = "S3";
            this.borderClrGroupPannel23.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel23.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox33
            // 
            this.cusComboBox33.DropDownHeight = 390;
            this.cusComboBox33.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox33.DropDownWidth = 300;
            this.cusComboBox33.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox33.FormattingEnabled = true;
            this.cusComboBox33.IntegralHeight = false;
            this.cusComboBox33.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox33.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox33.Name = "cusComboBox33";
            this.cusComboBox33.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox33.TabIndex = 7;
            this.cusComboBox33.Tag = "Cnt/UserCombineOutput5S3Type选择";
            // 
            // cusComboBox34
            // 
            this.cusComboBox34.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox34.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox34.FormattingEnabled = true;
            this.cusComboBox34.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox34.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox34.Name = "cusComboBox34";
            this.cusComboBox34.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox34.TabIndex = 7;
            this.cusComboBox34.Tag = "Cnt/UserCombineOutput5S3Active选择";
            // 
            // borderClrGroupPannel24
            // 
            this.borderClrGroupPannel24.BackColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel24.BBasePaint = false;
            this.borderClrGroupPannel24.BorderColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel24.BorderWidth = 1;
            this.borderClrGroupPannel24.Controls.Add(this.cusComboBox35);
            this.borderClrGroupPannel24.Controls.Add(this.cusComboBox36);
            this.borderClrGroupPannel24.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.borderClrGroupPannel24.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.borderClrGroupPannel24.ForeColor = System.Drawing.Color.Blue;
            this.borderClrGroupPannel24.FromColor = System.Drawing.SystemColors.Control;
            this.borderClrGroupPannel24.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.borderClrGroupPannel24.Location = new System.Drawing.Point(32, 29);
            this.borderClrGroupPannel24.Name = "borderClrGroupPannel24";
            this.borderClrGroupPannel24.OpenLinearGradient = true;
            this.borderClrGroupPannel24.Size = new System.Drawing.Size(206, 88);
            this.borderClrGroupPannel24.TabIndex = 35;
            this.borderClrGroupPannel24.TabStop = false;
            this.borderClrGroupPannel24.Text = "S1";
            this.borderClrGroupPannel24.TextColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.borderClrGroupPannel24.ToColor = System.Drawing.SystemColors.Control;
            // 
            // cusComboBox35
            // 
            this.cusComboBox35.DropDownHeight = 390;
            this.cusComboBox35.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox35.DropDownWidth = 300;
            this.cusComboBox35.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox35.FormattingEnabled = true;
            this.cusComboBox35.IntegralHeight = false;
            this.cusComboBox35.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox35.Location = new System.Drawing.Point(6, 24);
            this.cusComboBox35.Name = "cusComboBox35";
            this.cusComboBox35.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox35.TabIndex = 7;
            this.cusComboBox35.Tag = "Cnt/UserCombineOutput5S1Type选择";
            // 
            // cusComboBox36
            // 
            this.cusComboBox36.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cusComboBox36.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cusComboBox36.FormattingEnabled = true;
            this.cusComboBox36.Items.AddRange(new object[] {
            "三相四线(3P4L)",
            "三相三线(3P3L)",
            "两相三线(2P3L)",
            "单相两线(1P2L)"});
            this.cusComboBox36.Location = new System.Drawing.Point(6, 51);
            this.cusComboBox36.Name = "cusComboBox36";
            this.cusComboBox36.Size = new System.Drawing.Size(187, 23);
            this.cusComboBox36.TabIndex = 7;
            this.cusComboBox36.Tag = "Cnt/UserCombineOutput5S1Active选择";
            // 
            // ucPictureBox6
            // 
            this.ucPictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("ucPictureBox6.Image")));
            this.ucPictureBox6.ImageTransColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.ucPictureBox6.ImgNormal = null;
            this.ucPictureBox6.ImgSpecial = null;
            this.ucPictureBox6.Location = new System.Drawing.Point(32, 129);
            this.ucPictureBox6.Name = "ucPictureBox6";
            this.ucPictureBox6.Size = new System.Drawing.Size(353, 88);
            this.ucPictureBox6.TabIndex = 9;
            this.ucPictureBox6.TabStop = false;
            // 
            // 自定义组合输出
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.borderClrGroupPannel21);
            this.Controls.Add(this.borderClrGroupPannel17);
            this.Controls.Add(this.borderClrGroupPannel13);
            this.Controls.Add(this.borderClrGroupPannel9);
            this.Controls.Add(this.borderClrGroupPannel5);
            this.Controls.Add(this.borderClrGroupPannel2);
            this.Name = "自定义组合输出";
            this.Size = new System.Drawing.Size(984, 1021);
            this.Controls.SetChildIndex(this.borderClrGroupPannel2, 0);
            this.Controls.SetChildIndex(this.borderClrGroupPannel5, 0);
            this.Controls.SetChildIndex(this.borderClrGroupPannel9, 0);
            this.Controls.SetChildIndex(this.borderClrGroupPannel13, 0);
            this.Controls.SetChildIndex(this.borderClrGroupPannel17, 0);
            this.Controls.SetChildIndex(this.borderClrGroupPannel21, 0);
            this.borderClrGroupPannel2.ResumeLayout(false);
            this.borderClrGroupPannel4.ResumeLayout(false);
            this.borderClrGroupPannel1.ResumeLayout(false);
            this.borderClrGroupPannel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox1)).EndInit();
            this.borderClrGroupPannel5.ResumeLayout(false);
            this.borderClrGroupPannel6.ResumeLayout(false);
            this.borderClrGroupPannel7.ResumeLayout(false);
            this.borderClrGroupPannel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox2)).EndInit();
            this.borderClrGroupPannel9.ResumeLayout(false);
            this.borderClrGroupPannel10.ResumeLayout(false);
            this.borderClrGroupPannel11.ResumeLayout(false);
            this.borderClrGroupPannel12.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox3)).EndInit();
            this.borderClrGroupPannel13.ResumeLayout(false);
            this.borderClrGroupPannel14.ResumeLayout(false);
            this.borderClrGroupPannel15.ResumeLayout(false);
            this.borderClrGroupPannel16.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox4)).EndInit();
            this.borderClrGroupPannel17.ResumeLayout(false);
            this.borderClrGroupPannel18.ResumeLayout(false);
            this.borderClrGroupPannel19.ResumeLayout(false);
            this.borderClrGroupPannel20.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox5)).EndInit();
            this.borderClrGroupPannel21.ResumeLayout(false);
            this.borderClrGroupPannel22.ResumeLayout(false);
            this.borderClrGroupPannel23.ResumeLayout(false);
            this.borderClrGroupPannel24.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ucPictureBox6)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
