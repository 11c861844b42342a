using System.Drawing;

namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels
{
    /// <summary>
    /// Interface that describes the ability to draw a filter label.
    /// </summary>
    public interface IFilterLabel
    {
        /// <summary>
        /// Calculates the size of the draw label
        /// </summary>
        /// <param name="pGraphics">The graphics</param>
        /// <param name="pFont">The font to draw with</param>
        /// <param name="pBoundingBox">The bounds for the label</param>
        Size GetSize(Graphics pGraphics, Font pFont, Rectangle pBoundingBox);

        /// <summary>
        /// Draws the label at an x,y coordinate based on a bounding box
        /// </summary>
        /// <param name="pGraphics">The graphics</param>
        /// <param name="pFont">The font to draw with</param>
        /// <param name="pColor">The color to draw with</param>
        /// <param name="pBoundingBox">The bounds for the label</param>
        /// <returns>The actual area that the label occupies</returns>
        Rectangle DrawAt(Graphics pGraphics, Font pFont, Color pColor, Rectangle pBoundingBox);

        /// <summary>
        /// Allows the list box to determine how to add a delimitor between labels.
        /// </summary>
        bool UseListDelimitor { get; }

        /// <summary>
        /// Allows the list box to determine if a tooltip should be created for that label (partially, only if the label is off screen).
        /// </summary>
        bool SupportsToolTip { get; }
    }
}
