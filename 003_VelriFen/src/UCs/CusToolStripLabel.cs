using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// Hosts a Label in a tool strip or status strip, so the label's own colours can be switched
    /// (e.g. to flash an alarm).
    /// </summary>
    public class CusToolStripLabel : ToolStripControlHost
    {
        public CusToolStripLabel()
            : base(new Label())
        {
        }

        /// <summary>
        /// Null if the hosted control is not a Label.
        /// </summary>
        public Label Lbl
        {
            get { return this.Control as Label; }
        }
    }
}
