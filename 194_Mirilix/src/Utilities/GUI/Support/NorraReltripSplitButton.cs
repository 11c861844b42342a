namespace Mirilix.Utilities.GUI.Support
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Defines a ToolStripSplitButton that shifts its drop-down 1 pixel to the right or 2 pixels down.
    /// </summary>
    public class NorraReltripSplitButton : ToolStripSplitButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripSplitButton"/> class.
        /// </summary>
        public NorraReltripSplitButton()
            : base()
        {
            // Each constructor scales the arrow section width after the base constructor runs, so
            // the width tracks the screen resolution whichever overload is used.
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripSplitButton"/> class
        /// </summary>
        /// <param name="pImage">The image.</param>
        public NorraReltripSplitButton(Image pImage)
            : base(pImage)
        {
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripSplitButton"/> class
        /// </summary>
        /// <param name="pText">The text.</param>
        /// <param name="pImage">The image.</param>
        public NorraReltripSplitButton(string pText, Image pImage)
            : base(pText, pImage)
        {
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripSplitButton" /> class
        /// </summary>
        /// <param name="pText">The text.</param>
        /// <param name="pImage">The image.</param>
        /// <param name="pOnClick">The on click.</param>
        public NorraReltripSplitButton(string pText, Image pImage, EventHandler pOnClick)
            : base(pText, pImage, pOnClick)
        {
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripSplitButton"/> class 
        /// </summary>
        /// <param name="pText">The text.</param>
        /// <param name="pImage">The image.</param>
        /// <param name="pItems">The drop down items.</param>
        public NorraReltripSplitButton(string pText, Image pImage, params ToolStripItem[] pItems)
            : base(pText, pImage, pItems)
        {
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
        }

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
                    // A sideways opening moves only 1 pixel right here, against 2 in the drop-down
                    // button.
                    return new Point(location.X + 1, location.Y);
                }

                // Otherwise the drop-down is treated as opening below and is moved 2 pixels down.
                return new Point(location.X, location.Y + 2);
            }
        }
    }
}
