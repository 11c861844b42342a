using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs
{
    /// <summary>
    /// A tool strip combo box that a NorraReltripWithSpring widens into the room its other items
    /// leave free; it reports the size the combo box prefers at its current font as its narrowest.
    /// </summary>
    public class ToolStripSpringComboBox : ToolStripComboBox, IComboSpring
    {
        public Size GetPreferredSize()
        {
            return GetPreferredSize(Size.Empty);
        }
    }
}
