namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// PresentationMouseEnum defines the method on how to handle the cursor on a presentation-mode screen
    /// </summary>
	public enum PresentationMouseEnum
	{
        /// <summary>
        /// Show: always show the cursor
        /// </summary>
		Show = 0,

        /// <summary>
        /// Hide: always hide the cursor
        /// </summary>
	    Hide,

        /// <summary>
        /// DelayHide: hide the cursor when there is no movement
        /// </summary>
	    DelayHide,
	}
}
