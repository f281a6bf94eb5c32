/*
 * Drawing states for a scroll bar and its orientation; the arrow button states list five up
 * states, then the same five for down.
 */
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public enum ScrollBarState
    {
        Normal,
        Hot,
        Active,
        Pressed,
        Disabled
    }
    public enum ScrollBarOrientation
    {
        Horizontal,
        Vertical
    }
    public enum ScrollBarArrowButtonState
    {
        UpNormal,
        UpHot,
        UpActive,
        UpPressed,
        UpDisabled,
        DownNormal,
        DownHot,
        DownActive,
        DownPressed,
        DownDisabled
    }
}
