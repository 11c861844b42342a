using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels
{
  /// <summary>
  /// Draws the "+N" marker for hidden labels and records where it was drawn for tooltip hit
  /// testing.
  /// </summary>
  public class FilterLabelMoreIndicator : IFilterLabel
  {
    private int _moreCount;

    private string _moreLabel;

    private Rectangle _boundingBox;

    //-------------------------------------------------
    // FILTER LABEL MORE INDICATOR CLASS CONSTRUCTOR
    public FilterLabelMoreIndicator(int count)
    {
      // The count is the number of hidden labels, used by the tooltip to find them at the end of
      // the list.
      _moreCount = count;
      _moreLabel = '+' + count.ToString();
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
      // Its bounds are stored so hover checks can test the mouse position against the drawn
      // marker.
      _boundingBox = new Rectangle(pBoundingBox.X, pBoundingBox.Y, lLabelSize.Width, lLabelSize.Height);

      using (Brush lBrush = new SolidBrush(pColor))
      {
        pGraphics.FillRectangle(lBrush, _boundingBox);
      }

      using (Pen lPen = new Pen(BBTheme.Theme.ControlOutlineColor))
      {
        pGraphics.DrawRectangle(lPen, _boundingBox);
      }

      // The label text is centred inside the filled box.
      DrawingUtil.DrawText(pGraphics, pFont, _moreLabel, _boundingBox, BBTheme.Theme.PrimaryTextColor, false, true);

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
      int lPadding = FormsUtil.ScaleUIHiRes(3);
      Size lTextSize = DrawingUtil.MeasureText(pGraphics, pFont, _moreLabel, pBoundingBox.Width + lPadding * 2, TextFormatFlags.NoPadding);
      // Width has padding on both sides, height one padding: 20 x 14 text with 3-pixel padding
      // gives 26 x 17.
      return new Size(lTextSize.Width + lPadding * 2, lTextSize.Height + lPadding);
    }

    //-------------------------------------------------
    // COUNT
    public int Count => _moreCount;

    //-------------------------------------------------
    // BOUNDING BOX
    public Rectangle BoundingBox => _boundingBox;


  }

}
