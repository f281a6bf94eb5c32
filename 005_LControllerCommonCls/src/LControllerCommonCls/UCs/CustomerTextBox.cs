/*
 * Provides text boxes that accept only numbers within a range. CusTextBoxDouble keeps the last
 * accepted number in value and treats Text as an edit buffer. Keystrokes are filtered, and each
 * text change is parsed and checked against min and max. Leaving the box restores the last
 * accepted value unless the buffer holds a valid in-range number. The tooltip shows "min~max" in
 * the format string while BToolTipAuto is on. CusTextBoxInt narrows keystrokes to whole numbers
 * and uses format "0", on a base class from the VelriFen library.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;



namespace LControllerCommonCls.UCs
{
    public class CusTextBoxDouble : TextBox
    {
        protected bool bToolTipAuto = true;

        [CategoryAttribute("行为"), DescriptionAttribute("自动提示")]
        public bool BToolTipAuto
        {
            get { return bToolTipAuto; }
            set { bToolTipAuto = value; }
        }

        /// <summary>
        /// One ToolTip per box, reconfigured by SetToolTipInternal whenever ToolTipStr, Min or Max
        /// is set and on enter and leave.
        /// </summary>
        ToolTip t = new ToolTip();
        protected string toolTipStr = "";

        [CategoryAttribute("行为"), DescriptionAttribute("提示的内容")]
        public string ToolTipStr
        {
            get { return toolTipStr; }
            set { toolTipStr = value; SetToolTipInternal(); }
        }

        protected void SetToolTipInternal()
        {
            t.AutoPopDelay = 5000;
            t.InitialDelay = 100;
            t.ShowAlways = true;
            t.SetToolTip(this, toolTipStr);
        }

        protected double max = 1000;

        [CategoryAttribute("行为"), DescriptionAttribute("最大值")]
        public double Max
        {
            get { return max; }
            set
            {
                max = value;
                try
                {
                    // With BToolTipAuto off, a custom ToolTipStr is kept and only reapplied.
                    if (bToolTipAuto)
                        toolTipStr = min.ToString(formatString) + "~" + max.ToString(formatString);
                    SetToolTipInternal();
                }
                catch (Exception) { }
            }
        }

        protected double min = 0;

        [CategoryAttribute("行为"), DescriptionAttribute("最小值")]
        public virtual double Min
        {
            get { return min; }
            set
            {
                min = value;
                try
                {
                    if (bToolTipAuto)
                        toolTipStr = min.ToString(formatString) + "~" + max.ToString(formatString);
                    SetToolTipInternal();
                }
                catch (Exception) { }
            }
        }

        protected double value = 0;

        [CategoryAttribute("行为"), DescriptionAttribute("值")]
        public virtual double Value
        {
            get { return value; }
            set
            {
                // Out-of-range values are dropped silently. Setting Text runs OnTextChanged, which
                // parses the formatted text back, so value ends up rounded to the format: 1.26
                // with "0.0" is stored as 1.3.
                if (value >= min && value <= max)
                {
                    this.value = value;
                    this.Text = value.ToString(this.formatString);
                }
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Code 8 is backspace. Pasted text skips this filter and is checked by OnTextChanged
            // instead.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == '.' || e.KeyChar == 8 || e.KeyChar == '-')
            {
                base.OnKeyPress(e);
            }
            else
            {
                e.Handled = true;
            }
        }

        protected string formatString = "0.0";

        [CategoryAttribute("格式"), DescriptionAttribute("格式字符串")]
        public string FormatString
        {
            get { return formatString; }
            set { formatString = value; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Empty text leaves value unchanged, and OnLeave then puts the last value back.
            if (this.Text != null && this.Text != "")
            {
                double valTemp = value; //记录控制之前的值
                if (double.TryParse(this.Text, out valTemp))
                {
                    if (valTemp < min)
                    {
                        valTemp = value;
                        // A typed number below min may still be the start of one in range, so the
                        // text is kept; OnLeave puts the value back if it stays out of range.
                    }
                    else if (valTemp > max)
                    {
                        // Above max the text is replaced at once. With max 1000, typing a fifth
                        // digit after 1000 shows "1000.0" again, and the nested OnTextChanged
                        // accepts that text.
                        valTemp = value; //记录控制之前的值
                        this.Text = valTemp.ToString(formatString);
                    }
                }
                else
                {
                    valTemp = value;
                    // A lone "-" is the start of a negative number; OnLeave puts the value back if
                    // it stays.
                    if (this.Text != "-")
                        this.Text = valTemp.ToString(formatString);
                }
                // In the in-range case this stores the new number; in every other case it stores
                // the old one again.
                value = valTemp;

            }
            base.OnTextChanged(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            SetToolTipInternal();
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            double leaveVal;
            // The text is replaced by the last accepted value unless it parses to a number within
            // range. This catches below-min entries and a lone "-".
            if (this.Text == null || this.Text == "" || !double.TryParse(this.Text, out leaveVal) || leaveVal < min || leaveVal > max)
                this.Text = value.ToString(formatString);
            SetToolTipInternal();
            base.OnLeave(e);
        }



    }

    /// <summary>
    /// Integer version: format "0" and no decimal point in keystrokes. Min, Max and Value are still
    /// doubles. It is VelriFen's CusTextBoxDouble (the same box), which the controllers that bind
    /// such boxes cast to.
    /// </summary>
    public class CusTextBoxInt : VelriFen.UCs.CusTextBoxDouble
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
            components = new System.ComponentModel.Container();
        }

        public CusTextBoxInt()
        {
            InitializeComponent();
            this.formatString = "0";
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Same filter as CusTextBoxDouble minus '.', so a decimal point cannot be typed,
            // though pasted text does not pass through OnKeyPress.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == 8 || e.KeyChar == '-')
            {
                base.OnKeyPress(e);
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
