using System.Drawing;
using VelriFen.WorkFlow;

namespace VelriFen.UCs
{
    /// <summary>
    /// Base of the framework's user controls and pages. Border and gradient colours come from
    /// CPicViewerBackGround; the gradient is drawn only when OpenLinearGradient is on, and a
    /// Transparent BackColor lets the hosting panel show through.
    /// </summary>
    public class UCBaseController : pictureView.CPicViewerBackGround
    {
        public UCBaseController()
            : base()
        {
            // The chart base fills its draw part white; a plain control shows no parts. Its
            // Transparent ForeColor would hide the text of child controls that do not set their own.
            DrawPartColor = Color.Transparent;
            DrawPartBackColor = Color.Transparent;
            ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Messages forwarded by controllers; the base control ignores them.
        /// </summary>
        public virtual void MsgHandlerBody(CMsg msg)
        {
        }
    }
}
