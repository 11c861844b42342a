using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using CLoc = Mirilix.Core.Localization.CoreLoc;
using System.Drawing;

namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels
{

  /// <summary>
  /// Draws an image thumbnail, square to the header height, on the theme background with a 2-pixel
  /// orange border.
  /// </summary>
  public class FilterLabelImage : IFilterLabel
  {
    private Bitmap _bmp;

    //-------------------------------------------------
    // FILTER LABEL IMAGE CLASS CONSTRUCTOR
    public FilterLabelImage(Bitmap pBitmap)
    {
      _bmp = pBitmap;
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
      // Padding is DPI-scaled so the thumbnail keeps its inset at any display scale.
      int lPadding = FormsUtil.ScaleUIHiRes(2);
      Size lLabelSize = GetSize(pGraphics, pFont, pBoundingBox);
      var lRect = new Rectangle(pBoundingBox.X + lPadding, pBoundingBox.Y, pBoundingBox.Height, lLabelSize.Width);
      lRect.Inflate(-lPadding, -lPadding);

      using (Brush lBrush = new SolidBrush(BBTheme.Theme.UIBackgroundColor))
      {
        pGraphics.FillRectangle(lBrush, lRect);
      }

      // A null bitmap still draws the empty framed square.
      if (_bmp != null)
      {
        pGraphics.DrawImage(_bmp, lRect);
      }

      using (Pen lPen = new Pen(BBTheme.Theme.DarkOrangeColor, 2))
      {
        pGraphics.DrawRectangle(lPen, lRect);
      }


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
      // Thumbnails are square: the header height sets both sides.
      return new Size(pBoundingBox.Height, pBoundingBox.Height);
    }

    public override string ToString()
    {
      // The text form only reports whether an image is present.
      if (_bmp != null)
      {
        return CLoc.Translated.StrTrue;
      }
      return CLoc.Translated.StrFalse;
    }


  }
}
