using Mirilix.Core.Utilities.UI.Support;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels
{
  /// <summary>
  /// Plain text label, cut to its first line and shortened for the header; the static ListSeparator
  /// is also used between labels.
  /// </summary>
  public class FilterLabelString : IFilterLabel
  {
    /// <summary>
    /// Uses the current culture's list separator, read once when the class is first used.
    /// </summary>
    public static readonly FilterLabelString ListSeparator = new FilterLabelString(CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ");

    private string _fullText;

    private string _labelText;

    //-------------------------------------------------
    // FILTER LABEL STRING CLASS CONSTRUCTOR
    public FilterLabelString(string pLabelString)
    {
      // Null or empty text reads as the localized blank label.
      if (string.IsNullOrEmpty(pLabelString))
      {
        pLabelString = CLoc.Translated.FilterBlank;
      }

      _fullText = pLabelString;

      int lIndexOfNewLine = pLabelString.IndexOfAny(new char[] { '\r', '\n', '\t' });
      // Only a break after the first character cuts the text; one at index 0 leaves it intact.
      if (lIndexOfNewLine > 0)
      {
        pLabelString = pLabelString.Substring(0, lIndexOfNewLine);
      }

      // Text over 34 characters becomes the first 32 plus "...", 35 in all; text of up to 34
      // characters is shown whole.
      if (pLabelString.Length > 34)
      {
        pLabelString = pLabelString.Substring(0, 32) + "...";
      }

      _labelText = pLabelString;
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
      var lLabelSize = GetSize(pGraphics, pFont, pBoundingBox);
      DrawingUtil.DrawText(pGraphics, pFont, _labelText, pBoundingBox, pColor, false, false);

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
      return DrawingUtil.MeasureText(pGraphics, pFont, _labelText, pBoundingBox.Width, TextFormatFlags.NoPadding);
    }

    //-------------------------------------------------
    // TO STRING
    /*
     *  @param No parameters
     *  @retVal string
    */
    public override string ToString()
    {
      return _labelText;
    }


  }
}
