/*
 * A column whose caption string holds an integer ARGB value, drawn as a filled colour square of
 * TLSubItemColor.COLOR_SIZE, vertically centred in the caption area, instead of as text.
 */
using System.Drawing;
using Mirilix.Plugins.UI.Themes;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
  public class TLColumnColor : TLColumn
  {
    public TLColumnColor(string pKey, string pText, int pWidth, bool pVisible, bool pReadOnly): base(pKey, pText, pWidth, pVisible, pReadOnly)
    {
    }

    protected override void DrawCaptionString(Graphics g, Rectangle pRect, string pCaption)
    {
      // The caption must parse as an int; int.Parse throws on any other text.
      Brush colorBrush = new SolidBrush(Color.FromArgb( int.Parse(pCaption) ));
      Rectangle rect = new Rectangle(pRect.X, pRect.Y + (pRect.Height - TLSubItemColor.COLOR_SIZE)/2, TLSubItemColor.COLOR_SIZE, TLSubItemColor.COLOR_SIZE);
      g.FillRectangle(colorBrush, rect);
      colorBrush.Dispose();
    }
  }
}
