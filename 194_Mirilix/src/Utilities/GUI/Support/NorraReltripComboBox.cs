namespace Mirilix.Utilities.GUI.Support
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Defines a ToolStripComboBox that is removed from the Margin
    /// </summary>
    public class NorraReltripComboBox : ToolStripComboBox
    {
        /// <summary>
        /// Gets the DefaultMarign from the <see cref="NorraReltripComboBox"/>
        /// </summary>
        protected override Padding DefaultMargin => new Padding(2, 3, 2, 3);


        /// <summary>
        /// Sets the bounds of the ComboBox.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        protected override void SetBounds(Rectangle bounds)
        {
            // Keeps the combo box at least 3 pixels below the top of its strip, matching the 3
            // pixel top margin, however the layout places it.
            if (bounds.Y < 3)
            {
                bounds.Y = 3;
            }
            base.SetBounds(bounds);
        }
    }
}
