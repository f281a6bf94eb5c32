/*
 * Hosts a NumericUpDown on a ToolStrip so that a numeric spinner can sit on a toolbar or menu
 * strip.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Resources;

namespace CommManager.UCs
{
    /// <summary>
    /// 宿主数字框
    /// </summary>
    public class ToolStripNumericUpdown : ToolStripControlHost
    {
        /// <summary>
        /// The spinner is created here and handed to ToolStripControlHost, which returns it through
        /// Control.
        /// </summary>
        public ToolStripNumericUpdown()
            : base(new NumericUpDown())
        {
        }

        /// <summary>
        /// The hosted NumericUpDown.
        /// </summary>
        public NumericUpDown NumericUpdown
        {
            // The as cast gives null rather than throwing if Control is not a NumericUpDown.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Control as NumericUpDown; }
        }
        public override string Text
        {
            // Reads return null and writes are ignored, so the spinner's value must be read
            // through NumericUpdown.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ;}
        }
    }
}
