using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.UI.WinForms.Controls.Utilities.DropDown;

namespace Mirilix.Windows.Support.Renderers
{
    /// <summary>
    /// Draws the font family items of a drop-down the way they draw themselves in a combo box:
    /// each family in its own face (or its preview), the separators as lines. Items that are no
    /// font family are shown as text.
    /// </summary>
    public class FontFamilyRenderer : IDropDownItemRenderer
    {
        public void DrawItem(Graphics g, Rectangle bounds, Font font, Color textColor, Brush backgroundBrush, object item)
        {
            g.FillRectangle(backgroundBrush, bounds);

            FontFamilyItem familyItem = item as FontFamilyItem;
            if (familyItem == null)
            {
                DefaultDropDownItemRenderer.Renderer.DrawItem(g, bounds, font, textColor, backgroundBrush, item);
                return;
            }

            familyItem.DrawItem(new DrawItemEventArgs(g, font, bounds, 0, DrawItemState.None, textColor, Color.Empty));
        }
    }
}
