using System;
using System.Linq;
using System.Windows.Forms.Design;
using SWF = System.Windows.Forms;
using System.Drawing.Drawing2D;
using VelriFen.Win32;
using VelriFen.ControllerFrame.Controllers;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.UCs.PopupCtrl
{
    /// <summary>
    /// Flags that can be combined with OR. The values follow the Win32 AnimateWindow AW_ constants.
    /// </summary>
    [Flags]
    public enum PopupAnimations
    {
        /// <summary>
        /// No animation is used when showing or hiding a popup window.
        /// </summary>
        None = 0,

        /// <summary>
        /// Animates the popup window from left to right.
        /// </summary>
        LeftToRight = 0x00000001,

        /// <summary>
        /// Animates the popup window from right to left.
        /// </summary>
        RightToLeft = 0x00000002,

        /// <summary>
        /// Animates the popup window from top to bottom.
        /// </summary>
        TopToBottom = 0x00000004,

        /// <summary>
        /// Animates the popup window from bottom to top.
        /// </summary>
        BottomToTop = 0x00000008,

        /// <summary>
        /// Animates the popup window outward from its center.
        /// </summary>
        Center = 0x00000010,

        /// <summary>
        /// Uses slide animation. This flag is ignored when used with Center.
        /// </summary>
        Slide = 0x00040000,

        /// <summary>
        /// Uses a fade effect. This flag can only be used if hwnd is a top-level window
        /// </summary>
        Blend = 0x00080000,

        /// <summary>
        /// Uses a roll animation. This flag is ignored when used with Center.
        /// </summary>
        Roll = 0x00100000,

        /// <summary>
        /// Uses the system default animation.
        /// </summary>
        SystemDefault = 0x00200000
    }
}
