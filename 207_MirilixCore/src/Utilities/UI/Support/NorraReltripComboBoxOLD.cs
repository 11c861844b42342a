/*
 * Toolstrip combo box with a default margin of 3 above and below, whose top edge is never placed
 * above 3.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Support
{
    public class NorraReltripComboBoxOLD : ToolStripComboBox
    {
        private const int PADDING = 3;

        #region Overrides

        protected override Padding DefaultMargin
        {
            get
            {
                return new Padding(2, PADDING, 2, PADDING);
            }
        }

        protected override void SetBounds(Rectangle bounds)
        {
            // Example: a bounds.Y of 0 becomes 3, while a Y of 5 stays. The height is kept, so the
            // box shifts down.
            if (bounds.Y < PADDING)
            {
                bounds.Y = PADDING;
            }

            base.SetBounds(bounds);
        }
        #endregion
    }
}
