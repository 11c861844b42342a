namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// PresentationTransitionEnum defines all kinds of different transition effects available for presentation-mode navigating
    /// </summary>
	public enum PresentationTransitionEnum
	{
        /// <summary>
        /// None: no effect between page transition.
        /// </summary>
		None = 0,
        /// <summary>
        /// Blind: show a blinds of (Horizontal, Vertical) moving in to show the next page.
        /// </summary>
		Blind,
        /// <summary>
        /// Box: show a box of (Horizontal In, Horizontal Out, Vertical In, Vertial Out) moving to show the next page.
        /// </summary>
		Box,
        /// <summary>
        /// Comb: show a comb of (Horizontal, Vertical) moving in to show the next page.
        /// </summary>
		Comb,
        /// <summary>
        /// Cover: show the next page sliding over the current one with a moving direction of
        /// {Left, Right, Up, Down, FromLeft, FromRight, FromUp, FromBottom, FromTopLeft, FromTopRight, FromBottomLeft, FromBottomRight}.
        /// </summary>
		Cover,
        /// <summary>
        /// Desolve: show random pixels of the current page to disappear to show the next page progressively
        /// </summary>
		Desolve,
        /// <summary>
        /// Fade: fade in the next page on top of the current page by changing transparency from 0.0 to 1.0
        /// </summary>
		Fade,
        /// <summary>
        /// Glitter: a variation of Cover effect, it show a streamer sliding from {Left, Right, Up, Down, HorizontalOut, VerticalOut} to uncover the next page progressively
        /// </summary>
		Glitter,
        /// <summary>
        /// Push: a variation of Cover effect show display window Sliding from {Left, Right, Up, Down} to uncover the next page progressively
        /// </summary>
		Push,
        /// <summary>
        /// Random: show a random bars of (Horizontal, Verical) to uncover the next page
        /// </summary>
		Random,
        /// <summary>
        /// Replace: show the next page immediate on top of the current page
        /// </summary>
		Replace,
        /// <summary>
        /// Split: main streamer of horizontal width outward or vertical width inward to uncover the next page
        /// </summary>
		Split,
        /// <summary>
        /// Uncover: slide the current page to uncover the next page to those of {Left, Right, Up, Down, FromLeft, FromRight, FromUp, FromBottom, FromTopLeft, FromTopRight, FromBottomLeft, FromBottomRight}
        /// </summary>
		Uncover,
        /// <summary>
        /// Wipe: sweep or 'show a band of randomly long from left to right or top to bottome' to uncover the next page
        /// </summary>
		Wipe,
        /// <summary>
        /// Zoom In: the next page grow from small to full screen to cover the current page
        /// </summary>
		ZoomIn,
        /// <summary>
        /// Zoom Out: the current page shrinks from full to small to reveal the next page
        /// </summary>
		ZoomOut,
        /// <summary>
        /// Spin: a variation of Zoom In/Out that the current page spinning around the center while growing/shrinking to reveal the next page 
        /// </summary>
		Spin,
	}
}
