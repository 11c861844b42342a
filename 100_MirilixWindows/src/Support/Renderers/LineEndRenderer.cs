using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.UI.WinForms.Controls.Utilities.DropDown;

namespace Mirilix.Windows.Support.Renderers
{
    /// <summary>
    /// Draws the line-end items of a drop-down (the selected slot and the list alike) the way the
    /// items draw themselves in a combo box: the arrow, circle, square ... of the line end, not
    /// its name. Items that draw nothing of their own are shown as text.
    /// </summary>
    public class LineEndRenderer : IDropDownItemRenderer
    {
        public void DrawItem(Graphics g, Rectangle bounds, Font font, Color textColor, Brush backgroundBrush, object item)
        {
            g.FillRectangle(backgroundBrush, bounds);

            AStyleItem oItem = item as AStyleItem;
            if (oItem == null)
            {
                DefaultDropDownItemRenderer.Renderer.DrawItem(g, bounds, font, textColor, backgroundBrush, item);
                return;
            }

            oItem.DrawItem(new DrawItemEventArgs(g, font, bounds, 0, DrawItemState.None, textColor, Color.Empty));
        }
    }
}
