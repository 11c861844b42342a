/*
 * Paints one drop-down item within bounds using supplied font, text color and brush.
 */
using System.Drawing;

namespace Mirilix.Windows.UI.WinForms.Controls.Utilities.DropDown
{
    public interface IDropDownItemRenderer
    {
        void DrawItem(Graphics g, Rectangle bounds, Font font, Color textColor, Brush backgroundBrush, object item);
    }
}
