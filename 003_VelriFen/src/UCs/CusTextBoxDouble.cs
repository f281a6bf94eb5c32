/*
 * Numeric text box that holds a double Value inside Min..Max and shows the range in a tooltip. Key
 * presses are limited to digits, '.', '-' and backspace. OnTextChanged takes in-range numbers as
 * Value and puts back the old text at once when a number is above Max. Text below Min, or text
 * that does not parse, stays on screen until OnLeave puts back the formatted Value.
 */
using System;

using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// 一个可设定数值范围的 
    /// </summary>
    public class CusTextBoxDouble : TextBox
    {
        /// <summary>
        /// While true, each Min or Max change overwrites toolTipStr with the range text; while
        /// false, text given through ToolTipStr is kept.
        /// </summary>
        protected bool bToolTipAuto = true;


        System.Windows.Forms.ToolTip t = new ToolTip();
        protected String toolTipStr = "";
        public bool BToolTipAuto
        {
            get { return bToolTipAuto; }
            set
            {
                bToolTipAuto = value;
            }
        }
        public string ToolTipStr
        {
            get { return toolTipStr; }
            set
            {
                toolTipStr = value;
                SetToolTipInternal();
            }
        }
        /// <summary>
        /// Applies the delays and the current toolTipStr to the one shared ToolTip; the setters,
        /// OnEnter and OnLeave call it so the shown text follows the latest value.
        /// </summary>
        protected void SetToolTipInternal()
        {
            t.AutoPopDelay = 5000;
            t.InitialDelay = 100;
            t.ShowAlways = true;
            t.SetToolTip(this, toolTipStr);
        }
        /// <summary>
        /// 最大值
        /// </summary>
        protected double max = 1000;

        public double Max
        {
            get { return max; }
            set
            {
                max = value;
                try
                {
                    // With Min 0, Max 1000 and format "0.0" the tooltip reads "0.0~1000.0"; an
                    // exception from formatting is swallowed after the new bound is stored.
                    if (bToolTipAuto)
                        toolTipStr = min.ToString(formatString) + "~" + max.ToString(formatString);
                    SetToolTipInternal();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        protected double min = 0;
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
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// 值
        /// </summary>
        protected double value = 0;
        /// <summary>
        /// 显示值
        /// 如果超出范围则无效设定
        /// </summary>
        public virtual double Value
        {
            get { return value; }
            set
            {
                // Out-of-range values are ignored silently; setting Text runs OnTextChanged, which
                // parses the formatted text back, so with "0.0" setting 12.34 leaves Value at
                // 12.3.
                if (value >= min && value <= max)
                {

                    this.value = value;

                    this.Text = value.ToString(formatString);
                }
            }
        }
        /// <summary>
        /// 输入限制
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Char 8 is backspace; '-' and '.' pass at any position, so malformed text is left to
            // OnTextChanged and OnLeave.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == '.' || e.KeyChar == 8 || e.KeyChar == '-')
            {
                base.OnKeyPress(e);
            }
            else
            {
                e.Handled = true;
            }
        }
        protected String formatString = "0.0";
        public string FormatString
        {
            get { return formatString; }
            set { formatString = value; }
        }

        /// <summary>
        /// 文本改变时触发
        /// 检测输入，判断是否正确
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            if (Text != null && Text != "")
            {
                double tempD = value;
                // tempD starts as the last accepted value; each rejecting branch puts that value
                // back before the assignment below.
                if (double.TryParse(this.Text, out tempD))
                {
                    if (tempD < min)
                    {
                        // An entry below Min is kept while typing, since it may be the start of a
                        // larger number; Value keeps the last accepted number and OnLeave restores it.
                        tempD = value;
                    }
                    else if (tempD > max)
                    {
                        tempD = value;
                        // The reset text re-enters OnTextChanged with the old in-range number;
                        // e.g. Max 1000, Text "500", typing "0" gives "5000", shown again as
                        // "500.0".
                        this.Text = tempD.ToString(formatString);
                    }
                    else
                    {
                    }
                }
                else
                {

                    // Unparsable text such as "-" or "." alone is kept while typing; Value keeps
                    // the last accepted number and OnLeave restores the text.
                    tempD = value;
                }
                value = tempD;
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
            double tempD;
            // Empty text, text that does not parse, and numbers below Min are replaced by the
            // formatted last accepted value.
            if (Text == null || Text == "" || !double.TryParse(Text, out tempD) || tempD < min)
                this.Text = value.ToString(formatString);

            SetToolTipInternal();
            base.OnLeave(e);
        }
    }


}
