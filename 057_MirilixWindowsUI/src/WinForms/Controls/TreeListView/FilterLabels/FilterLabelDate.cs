using Mirilix.Core.Utilities.UI.Support;
using System;
using System.Drawing;
using System.Windows.Forms;
using CLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels
{
  /// <summary>
  /// Shows a single date as text, or the localized blank label when the date is DateTime.MinValue.
  /// </summary>
  public class FilterLabelDate : IFilterLabel
  {
    private string _dateStr;

    //-------------------------------------------------
    // FILTER LABEL DATE
    public FilterLabelDate(DateTime pDate, string pFormat)
    {
      // DateTime.MinValue marks an empty value, so it reads as blank rather than as a year-one
      // date.
      if (pDate != DateTime.MinValue)
      {
        // A null format falls back to the short date pattern "d" of the current culture.
        _dateStr = pDate.ToString(pFormat ?? "d");
      }
      else
      {
        _dateStr = CLoc.Translated.FilterBlank;
      }
    }

    //-------------------------------------------------
    // USE LIST DELIMITOR
    /*
     *  Get property indicating whether to use a list delimitor
     *  @dev This should return True if you want to use a list delimitor, otherwise False
     *  @param No parameters
     *  @retVal Boolean
    */
    public bool UseListDelimitor => true;

    //-------------------------------------------------
    // SUPPORTS TOOL TIP
    /*
     *  Get property indicating whether to support tooltip
     *  @dev This should return True if you want to support tooltips, otherwise False
     *  @param No parameters
     *  @retVal Boolean
    */
    public bool SupportsToolTip => true;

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
      Size lLabelSize = GetSize(pGraphics, pFont, pBoundingBox);
      // Text is drawn over the whole remaining box; only the measured width is consumed
      // afterwards.
      DrawingUtil.DrawText(pGraphics, pFont, _dateStr, pBoundingBox, pColor, false, false);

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
      // Measured with no padding so the fit calculation matches the width taken in DrawAt.
      return DrawingUtil.MeasureText(pGraphics, pFont, _dateStr, pBoundingBox.Width, TextFormatFlags.NoPadding);
    }

    //-------------------------------------------------
    // TO STRING
    /*
     *  @param No parameters
     *  @retVal string
    */
    public override string ToString()
    {
      return _dateStr;
    }

  }
}
