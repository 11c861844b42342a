using Mirilix.Core.Utilities.UI.Support;
using System;
using System.Drawing;
using CLoc = Mirilix.Core.Localization.CoreLoc;
using System.Windows.Forms;


namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels
{
  /// <summary>
  /// Shows a date as a relative span from today: today, past N days, or blank.
  /// </summary>
  public class FilterLabelDateRange : IFilterLabel
  {
    private string _dateStr;

    //-------------------------------------------------
    // FILTER LABEL DATE RANGE CLASS CONSTRUCTOR
    public FilterLabelDateRange(DateTime pDate)
    {
      // DateTime.MinValue marks an empty value and reads as the blank label.
      if (pDate == DateTime.MinValue)
      {
        _dateStr = CLoc.Translated.FilterBlank;
      }
      else
      {
        // Today is at midnight, so a date earlier today gives a span under one day.
        var lSpan = DateTime.Today - pDate;
        // The cast truncates toward zero: 36 hours back gives 1, and a date less than a day ahead
        // also gives 0.
        int lDays = (int)lSpan.TotalDays;
        // Zero days reads as today; any other count, including a negative one for a future date,
        // goes into the past-days text.
        if (lDays == 0)
        {
          _dateStr = CLoc.Translated.StrToday;
        }
        else
        {
          _dateStr = string.Format(CLoc.Translated.StrPastXDays, lDays);
        }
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
    public bool UseListDelimitor
    {
      get
      {
        return true;
      }
    }

    //-------------------------------------------------
    // SUPPORTS TOOL TIP
    /*
     *  Get property indicating whether to support tooltip
     *  @dev This should return True if you want to support tooltips, otherwise False
     *  @param No parameters
     *  @retVal Boolean
    */
    public bool SupportsToolTip
    {
      get
      {
        return true;
      }
    }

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
      var lLabelSize = GetSize(pGraphics, pFont, pBoundingBox);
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
      // Measured with no padding so FilterLabelFitItems adds up the same widths that DrawAt
      // consumes.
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
