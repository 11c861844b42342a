/*
 * Keeps a toolstrip combo box at least BORDER pixels from the top: the default margin pads top and
 * bottom by BORDER, and SetBounds pushes any smaller Y down to BORDER.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Support
{
    public class NorraReltripComboBoxOLD : ToolStripComboBox
    {
        protected override Padding DefaultMargin
        {
            get
            {
                return new Padding(2, BORDER, 2, BORDER);
            }
        }

        private const int BORDER = 3;

        protected override void SetBounds(Rectangle bounds)
        {
            if (bounds.Y < BORDER)
                bounds.Y = BORDER;

            base.SetBounds(bounds);
        }
    }
}
