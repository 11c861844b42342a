using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using System.Drawing;

namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels
{

  /// <summary>
  /// Draws a filled colour swatch, square to the header height, bounded by the theme outline
  /// colour.
  /// </summary>
  public class FilterLabelColor : IFilterLabel
  {
    private Color _color;

    //-------------------------------------------------
    // FILTER LABEL COLOR CLASS CONSTRUCTOR
    public FilterLabelColor(Color pColor)
    {
      _color = pColor;
    }

    //-------------------------------------------------
    // USE LIST DELIMITOR
    /*
     *  Get property indicating whether to use a list delimitor
     *  @dev This should return True if you want to use a list delimitor, otherwise False
     *  @param No parameters
     *  @retVal Boolean
    */
    public bool UseListDelimitor => false;

    //-------------------------------------------------
    // SUPPORTS TOOL TIP
    /*
     *  Get property indicating whether to support tooltip
     *  @dev This should return True if you want to support tooltips, otherwise False
     *  @param No parameters
     *  @retVal Boolean
    */
    public bool SupportsToolTip => false;

    //-------------------------------------------------
    // DRAW AT
    /*
     *  @param pGraphics Graphics object
     *  @param pFont Font
     *  @param pColor Color
     *  @param pBoundingBox Rectangle
     *  @retVal Rectangle
    */
    public Rectangle DrawAt(Graphics pGraphics, Font pFont, Color pColor, Rectangle pBoundingBox)
    {
      // Padding scales with display DPI so the swatch keeps its inset on high-resolution screens.
      int lPadding = FormsUtil.ScaleUIHiRes(4);
      Size lLabelSize = GetSize(pGraphics, pFont, pBoundingBox);
      //Color box will be placed up to the edge of the bounding box so text
      //doesn't get cut off.
      var lRect = new Rectangle(pBoundingBox.X + lPadding, pBoundingBox.Y, pBoundingBox.Height, lLabelSize.Width);
      // Shrinking by the padding on every side keeps the outline inside the header row.
      lRect.Inflate(-lPadding, -lPadding);

      using (Brush lBrush = new SolidBrush(_color))
      {
        pGraphics.FillRectangle(lBrush, lRect);
      }

      using (Pen lPen = new Pen(BBTheme.Theme.ControlOutlineColor))
      {
        pGraphics.DrawRectangle(lPen, lRect);
      }

      // Advances the box past the swatch so the next label starts to its right; the width reported
      // is always the header height.
      pBoundingBox.Width -= lLabelSize.Width;
      pBoundingBox.X += lLabelSize.Width;

      return pBoundingBox;
    }

    //-------------------------------------------------
    // GET SIZE
    /*
     *  @param pGraphics Graphics object
     *  @param pFont Font
     *  @param pBoundingBox
     *  @retVal Size
    */
    public Size GetSize(Graphics pGraphics, Font pFont, Rectangle pBoundingBox)
    {
      // A swatch is square: a 20-pixel-high box gives a 20 x 20 label, whatever the font.
      return new Size(pBoundingBox.Height, pBoundingBox.Height);
    }


    //-------------------------------------------------
    // TO STRING
    /*
     *  @param No parameters
     *  @retVal string
    */
    public override string ToString()
    {
      // A named colour shows its name; any other colour falls back to Color's own text form.
      if (_color.IsKnownColor && _color.ToKnownColor() is KnownColor lColor)
      {
        return lColor.ToString();
      }
      return _color.ToString();
    }


  }
}
