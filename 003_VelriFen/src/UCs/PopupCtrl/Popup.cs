using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs.PopupCtrl
{
    /// <summary>
    /// A drop-down window that hosts one control and closes when the user clicks elsewhere.
    /// </summary>
    public class Popup : ToolStripDropDown
    {
        private ToolStripControlHost host;
        protected PopupAnimations showingAnimation = PopupAnimations.None;
        protected PopupAnimations hidingAnimation = PopupAnimations.None;

        /// <summary>
        /// The popup takes the content's size.
        /// </summary>
        public Popup(Control content)
        {
            AutoSize = false;
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            host = new ToolStripControlHost(content);
            host.AutoSize = false;
            host.Padding = Padding.Empty;
            host.Margin = Padding.Empty;
            host.Size = content.Size;
            Size = content.Size;
            Items.Add(host);
        }

        /// <summary>
        /// How the window should appear and disappear, as AnimateWindow flags. They are kept for
        /// the caller; the window itself opens and closes at once.
        /// </summary>
        public PopupAnimations ShowingAnimation
        {
            get { return showingAnimation; }
            set { showingAnimation = value; }
        }

        public PopupAnimations HidingAnimation
        {
            get { return hidingAnimation; }
            set { hidingAnimation = value; }
        }

        /// <summary>
        /// Opens the popup just below control, lined up with its left edge.
        /// </summary>
        public void Show(Control control)
        {
            Show(control, new Point(0, control.Height));
        }

        /// <summary>
        /// A popup is shown once: closing it disposes it together with its content. Under Mono an
        /// undisposed drop-down that has been painted crashes the finalizer thread when collected.
        /// </summary>
        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            Dispose();
        }
    }
}
