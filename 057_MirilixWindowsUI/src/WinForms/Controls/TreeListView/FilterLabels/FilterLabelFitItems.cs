/*
 * Fits a row of filter labels into a rectangle, drawing as many as fit from left to right with
 * list separators and a "+N" marker for the rest, and shows the hidden labels in a tooltip. DrawAt
 * first calls FindFitCount, which measures the labels and also sets or clears
 * _filterLabelMoreIndicator, and then draws. Each label's DrawAt returns the box with its own
 * width cut off the left. When the marker is drawn it records its BoundingBox, which
 * ShowMoreIndicatorToolTip hit-tests, so the tooltip depends on an earlier DrawAt.
 */
using Mirilix.Core.Utilities.UI.Support;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CLoc = Mirilix.Core.Localization.CoreLoc;


namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels
{
  public class FilterLabelFitItems
  {
    /// <summary>
    /// Never empty: an empty array is replaced by a single StrCustom string label, and a null array
    /// throws at the Length check.
    /// </summary>
    private IFilterLabel[] _filterLabelItems;

    /// <summary>
    /// Null means every label fit on the last layout, or no layout has run yet.
    /// </summary>
    private FilterLabelMoreIndicator _filterLabelMoreIndicator;

    public FilterLabelFitItems(IFilterLabel[] pLabels)
    {
      if (pLabels.Length == 0)
      {
        _filterLabelItems = new IFilterLabel[] { new FilterLabelString(CLoc.Translated.StrCustom) };
      }
      else
      {
        _filterLabelItems = pLabels;
      }
      _filterLabelMoreIndicator = null;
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
      // Counts the labels after the current one, so a fully fitting row gets no separator after
      // its last label. When labels are hidden, a separator is drawn before the marker, for
      // example label0, separator, "+3".
      int lCountRemaining = _filterLabelItems.Length;
      var lFitItems = FindFitCount(pGraphics, pFont, pBoundingBox);
      for (int i = 0; i < lFitItems; i++)
      {
        var lItem = _filterLabelItems[i];
        pBoundingBox = lItem.DrawAt(pGraphics, pFont, pColor, pBoundingBox);
        if (--lCountRemaining > 0 && lItem.UseListDelimitor)
        {
          pBoundingBox = FilterLabelString.ListSeparator.DrawAt(pGraphics, pFont, pColor, pBoundingBox);
        }
      }

      if (_filterLabelMoreIndicator != null)
      {
        pBoundingBox = _filterLabelMoreIndicator.DrawAt(pGraphics, pFont, pColor, pBoundingBox);
      }

      return pBoundingBox;
    }

    //-------------------------------------------------
    // FIND FIT COUNT
    /*
     *  @param pGraphics Graphics object
     *  @param pFont Font
     *  @param pBoundingBox Rectangle
     *  @retVal Integer
    */
    public int FindFitCount(Graphics pGraphics, Font pFont, Rectangle pBoundingBox)
    {
      int lCountRemaining = _filterLabelItems.Length;
      double lWidthSum = 0;

      var lSepSize = FilterLabelString.ListSeparator.GetSize(pGraphics, pFont, pBoundingBox);
      for (int i = 0; i < _filterLabelItems.Length; i++)
      {
        var lItem = _filterLabelItems[i];
        var lItemSize = lItem.GetSize(pGraphics, pFont, pBoundingBox);

        lWidthSum += lItemSize.Width;
        if (--lCountRemaining > 0 && lItem.UseListDelimitor)
        {
          lWidthSum += lSepSize.Width;
        }

        if (lWidthSum > pBoundingBox.Width)
        {
          lWidthSum -= lItemSize.Width;
          // The increment counts the label that did not fit as hidden. Example: width 100, four
          // labels of 40 and separators of 5 give 135 at i=2, then 95 after removing label 2, and
          // the marker is "+2".
          _filterLabelMoreIndicator = new FilterLabelMoreIndicator(++lCountRemaining);
          var lMoreSize = _filterLabelMoreIndicator.GetSize(pGraphics, pFont, pBoundingBox);
          lWidthSum += lMoreSize.Width;

          // Steps back one label at a time until the marker fits. Continuing with a marker width
          // of 20: 115 > 100, so label 1 and its separator come off, the marker becomes "+3", and
          // 1 is returned. At i == 0 only the marker remains, even if it is too wide.
          while (i > 0 && lWidthSum > pBoundingBox.Width)
          {
            lWidthSum -= lMoreSize.Width;
            lItem = _filterLabelItems[--i];
            lItemSize = lItem.GetSize(pGraphics, pFont, pBoundingBox);
            lWidthSum -= lItemSize.Width + (lItem.UseListDelimitor ? lSepSize.Width : 0);
            _filterLabelMoreIndicator = new FilterLabelMoreIndicator(++lCountRemaining);
            lMoreSize = _filterLabelMoreIndicator.GetSize(pGraphics, pFont, pBoundingBox);
            lWidthSum += lMoreSize.Width;
          }
          // i is the number of labels drawn, so labels i through the end are hidden, which matches
          // the marker's Count.
          return i;
        }
      }

      // Everything fits; any marker from an earlier call is cleared.
      _filterLabelMoreIndicator = null;
      return _filterLabelItems.Length;
    }


    //-------------------------------------------------
    // SHOW MORE INDICATOR TOOLTIP
    internal bool ShowMoreIndicatorToolTip(TLView pTLView, Point pLocation)
    {
      // With no marker the rectangle is empty, and an empty rectangle contains no point.
      var lBoundingBox = _filterLabelMoreIndicator?.BoundingBox ?? Rectangle.Empty;
      if (lBoundingBox.Contains(pLocation))
      {
        // Checks all labels, hidden or not. If any of them has no text form, the tooltip is
        // skipped but true is still returned.
        if (_filterLabelItems.Any(x => !x.SupportsToolTip))
        {
          //Show default to when we are not going to show all items
          return true;
        }
        var lTooltipBldr = new StringBuilder();
        int lMoreCountRemaining = _filterLabelMoreIndicator.Count;

        // Length - Count is the first hidden index. For example, with 4 labels and Count 2 it
        // covers indices 2 and 3.
        for (int i = _filterLabelItems.Length - lMoreCountRemaining; i < _filterLabelItems.Length; i++)
        {
          var lItem = _filterLabelItems[i];
          lTooltipBldr.Append(lItem.ToString());
          if (--lMoreCountRemaining > 0 && lItem.UseListDelimitor)
          {
            lTooltipBldr.Append(FilterLabelString.ListSeparator.ToString());
          }
        }

        // Anchored at the marker's right edge, halfway down it.
        pTLView.ShowToolTip(new Point(lBoundingBox.Right, (lBoundingBox.Top + lBoundingBox.Bottom) / 2), lTooltipBldr.ToString());
        return true;
      }

      // Outside the marker, any tooltip is hidden and false tells the caller nothing was shown.
      pTLView.HideToolTip();
      return false;
    }
  }
}
