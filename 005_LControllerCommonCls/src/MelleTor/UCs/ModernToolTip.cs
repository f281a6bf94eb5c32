using System.Windows.Forms;
using System.Drawing.Design;


namespace MelleTor.UCs
{
	/// <summary>
	/// Strongly typed balloon appearance.
	/// </summary>
	public enum TooltipIcon
	{
        /// <summary>
        /// No icon.
        /// </summary>
        None = 0,
        /// <summary>
        /// Shows 'i' in white circle.
        /// </summary>
        Info = 1,
        /// <summary>
        /// Shows '!' in yellow triangle.
        /// </summary>
        Warning = 2,
        /// <summary>
        /// Shows 'X' in white circle in red background.
        /// </summary>
        Error = 3
	}
	
	/// <summary>
	/// Strongly typed balloon position.
	/// </summary>
	public enum BalloonPosition
	{
		/// <summary>
		/// The balloon is positioned by providing screen coordinates.
		/// </summary>
		Absolute, 
		
		/// <summary>
		/// The balloon is anchored to a specific control.
		/// </summary>
		Track 
	}
	
	/// <summary>
	/// The position of the control tip around the control. It assumes the alignment setting.
	/// </summary>
	public enum BalloonAlignment
	{
		/// <summary>
		/// The balloon is shown to the 'north west' of the control - the tip's root is on the 
		/// top side and toward the left side of this control.
		/// </summary>
		TopLeft,
		
		/// <summary>
		///  The balloon is shown to the 'north' of the control - the tip's root is on the 
		/// top side and centered with respect to that side.
		/// </summary>
		TopMiddle,
		
		/// <summary>
		/// The balloon is shown to the 'north east' of the control - the tip's root is on the 
		/// top side and toward the right side of this control.
		/// </summary>
		TopRight,
		
		/// <summary>
		/// The balloon is shown to the 'west' of the control - the tip's root is on the
		/// left side and centered with respect to that side.
		/// </summary>
		LeftMiddle,
		
		/// <summary>
		/// The balloon is shown to the 'east' of the control, with the tip's root on the right side
		/// and centered on that side; listed in the same order as its neighbours, so it takes the
		/// next implicit value after LeftMiddle.
		/// </summary>
		RightMiddle,
		
		/// <summary>
		/// The balloon is shown to the 'south west' of the control - the tip's root is on the
		/// bottom side and toward the left side of this control.
		/// </summary>
		BottomLeft,
		
		/// <summary>
		/// The balloon is shown to the 'south' of the control - the tip's root is on the 
		/// bottom side and centered with respect to that side.
		/// </summary>
		BottomMiddle,
		
		/// <summary>
		/// The balloon is shown to the 'south east' of the control - the tip's root is on the 
		/// bottom side and toward the right side of this control.
		/// </summary>
		BottomRight
	}


    /// <summary>
    /// This delegate is invoked when the balloon is deactivated. This event should
    /// be handled in case the properties specific to the balloon have to be initialized
    /// again, i.e. there are changes in some attached controls - when the balloon is
    /// autoreattachable.
    /// </summary>
    public delegate void DeActivateEventHandler();
	
}
