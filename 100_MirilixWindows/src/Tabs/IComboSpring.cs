/*
 * Contract for items that report a preferred size and take a settable width.
 */
using System.Drawing;

namespace Mirilix.Windows.Tabs
{
    public interface IComboSpring
    {
        Size GetPreferredSize();

        int Width { get; set; }
    }
}
