namespace Mirilix.Utilities.GUI.Support
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Defines a ToolStripDropDownButton that shifts its drop-down 2 pixels to the right or 2 pixels down.
    /// </summary>
    public class NorraReltripDropDownButton : ToolStripDropDownButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripDropDownButton"/> class with a specified image for its display.
        /// </summary>
        /// <param name="pImage">The image to display for the NorraReltripDropDownButton.</param>
        public NorraReltripDropDownButton(Image pImage) : base(pImage) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripDropDownButton"/> class with a specified text for its display.
        /// </summary>
        /// <param name="pText">The text to display for the NorraReltripDropDownButton.</param>
        /// <param name="pImage">The image to display for the NorraReltripDropDownButton.</param>
        public NorraReltripDropDownButton(String pText, Image pImage) : base(pText, pImage) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripDropDownButton" /> class with a specified text for its display.
        /// </summary>
        /// <param name="pText">The text to display for the NorraReltripDropDownButton.</param>
        /// <param name="pImage">The image to display for the NorraReltripDropDownButton.</param>
        /// <param name="pOnClick">The event handler for the event that is raised when the NorraReltripDropDownButton is clicked.</param>
        public NorraReltripDropDownButton(String pText, Image pImage, EventHandler pOnClick) : base(pText, pImage, pOnClick) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripDropDownButton"/> class with the specified text and image for display, and with the specified submenu items associated with the button.
        /// </summary>
        /// <param name="pText">The text to display for the NorraReltripDropDownButton.</param>
        /// <param name="pImage">The image to display for the NorraReltripDropDownButton.</param>
        /// <param name="pItems">An array containing the submenu items associated with this drop-down menu item.</param>
        public NorraReltripDropDownButton(String pText, Image pImage, params ToolStripItem[] pItems) : base(pText, pImage, pItems) { }

        /// <summary>
        /// Gets the drop down location.
        /// </summary>
        /// <returns>The Location the Drop-Down to go.</returns>
        protected override Point DropDownLocation
        {
            get
            {
                // Without a parent the screen bounds cannot be found, so the base location is used
                // unchanged.
                Point location = base.DropDownLocation;
                if (Parent == null)
                {
                    return location;
                }

                // The button's bounds are converted to screen coordinates so they can be compared
                // with the drop-down location, which is also in screen coordinates.
                Rectangle rect = Parent.RectangleToScreen(Bounds);

                // Note that this implementation assumes the drop displays either up or down. If the default behavior changes, this 
                // will break.
                if (location.X > rect.X)
                {
                    // A drop-down starting to the right of the button's left edge is treated as
                    // opening sideways and is moved 2 pixels right.
                    return new Point(location.X + 2, location.Y);
                }

                // Otherwise the drop-down is treated as opening below and is moved 2 pixels down.
                return new Point(location.X, location.Y + 2);
            }
        }
    }
}
