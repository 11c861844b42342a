using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.Factories;
using Redline = DradeZa.GlobalRedlineSettings;
using DradeZa;
using DradeZa.Spaces;
using DradeZa.Concerns;
using DradeZa.Utilities;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Flags;
using Mirilix.Framework.Views;
namespace Mirilix.Framework.Tabs.Thumbnail
{
    /// <summary>
    /// Represents a page displayed on the thumbnail tab or controlled by the
    /// thumbnail tab.
    /// </summary>
public class ThumbnailItem2
{
  #region variables
  private static TextFormatFlags TEXT_FLAGS;
  private static Size _minLabelSize;
  private Font _font;
  private Point _location;
  private Size _size;
  private Page _page;
  private String _pageLabelString;
    
    

  private Rectangle _imageBox;
  private Rectangle _labelBox;
  private float _scale;
  private int _boxSize;
  private bool _activePage;
  private int _rotation;
  private bool _hasTrimLabel;
  private bool _selectedPage;
  #endregion

  #region public static methods
    /// <summary>
    /// The text flags must be set before Initialize measures anything with them.
    /// </summary>
    static ThumbnailItem2(){
        TEXT_FLAGS = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.WordEllipsis;
    }

  /// <summary>
  /// Initializes static parts of the class based on the Graphics context of the
  /// thumbnail tab.
  /// </summary>
  /// <param name="g">Graphics context belonging to the thumbnail tab.</param>
  /// <param name="font">Font to use to display page label strings.</param>
  internal static void Initialize(Graphics g, Font font) 
{
    // The measured width of "8888" is the smallest label width, so short labels still get a label
    // box of a steady size.
    _minLabelSize = TextRenderer.MeasureText(g, "8888", font, Size.Empty, TEXT_FLAGS);
}
  #endregion

  #region constructor - cloning constructor
  /// <summary>
  /// Constructs a ThumbnailItem2 object.
  /// </summary>
  /// <param name="pFont">Font to use to display page label string.</param>
  public ThumbnailItem2(Font pFont)
  {
    _font = pFont;
    this._location = Point.Empty;
    this._size = Size.Empty;
    this._page = null;
    this._pageLabelString = null;
    this._imageBox = Rectangle.Empty;
    this._labelBox = Rectangle.Empty;
    this._scale = 0.0f;
    this._boxSize = 0;
    this._activePage = false;
    this._hasTrimLabel = false;
    this._selectedPage = false;
  }

  /// <summary>
  /// Constructs a clone from an existing ThumbnailItem2 instance.
  /// </summary>
  /// <param name="pCloneSource">The source object to clone.</param>
  private ThumbnailItem2(ThumbnailItem2 pCloneSource)
  {
    _font = pCloneSource._font;
    // SetPage rebuilds the sizes and boxes from the source values, and shows the label again only
    // if the source had one. If the source page is null, SetPage returns early and the clone keeps
    // empty boxes.
    SetPage(pCloneSource._page, pCloneSource._boxSize, (pCloneSource._labelBox.Height != 0), pCloneSource._rotation);
    _activePage = pCloneSource._activePage;
    _location = pCloneSource._location;
    _selectedPage = pCloneSource._selectedPage;
  }
  #endregion

  #region public properties
  /// <summary>
  /// Retrieves a reference to the underlying page.
  /// </summary>
  public Page Page
  {
    get
    {
      return _page;
    }
  }

  /// <summary>
  /// Retrieves the zero-based index of the underlying page.
  /// </summary>
  public int PageIndex
  {
    get
    {
      // This throws if no page has been set yet.
      return _page.Index;
    }
  }

  /// <summary>
  /// Retrieves the width of the thumbnail region of the ThumbnailItem2, in pixels.
  /// </summary>
  public int Width
  {
    get
    {
      return _size.Width;
    }
  }

  /// <summary>
  /// Retrieves the height of the thumbnail region of the ThumbnailItem2, in pixels.
  /// </summary>
  public int Height
  {
    get
    {
      return _size.Height;
    }
  }

  /// <summary>
  /// Retrieves the location of the ThumbnailItem2, in pixels.
  /// </summary>
  public Point Location
  {
    get
    {
      return _location;
    }
    set
    {
      _location = value;
    }
  }

  /// <summary>
  /// Retrieves the region of a thumbnail without the label.
  /// </summary>
  public Rectangle ThumbnailBox
  {
    get
    {
      return new Rectangle(_location, _size);
    }
  }

  /// <summary>
  /// Retrieves the region of the ThumbnailItem2, in pixels.
  /// </summary>
  public Rectangle BBox
  {
    get
    {
      // This is the square thumbnail region without the label, unlike ThumbnailBox and
      // BBoxWithLabel, which include it.
      return new Rectangle(_location.X, _location.Y, _boxSize, _boxSize);
    }
  }

  /// <summary>
  /// Retrieves the region of the ThumbnailItem2, including label text, in pixels.
  /// </summary>
  public Rectangle BBoxWithLabel
  {
    get
    {
      return new Rectangle(this._location, this._size);
    }
  }
  #endregion

  #region public methods
  /// <summary>
  /// Sets the page of the thumbnail and updates the display dimensions.
  /// </summary>
  /// <param name="pPage">The underlying page of the thumbnail.</param>
  /// <param name="pBoxSize">The size of the thumbnail region, in pixels.</param>
  /// <param name="pDisplayLabel">True if the label should be drawn.</param>
  /// <param name="pRotation">The rotation in degrees.</param>
  public void SetPage(Page pPage, int pBoxSize, bool pDisplayLabel, int pRotation)
  {
    // A null page leaves the item unchanged; the earlier page, label and sizes are kept.
    if (pPage == null)
      return;

    _page = pPage;
    _pageLabelString = _page.PageLabel(true);
    // The label must be read before SetBoxSize, because its measured width decides the size of the
    // label box.
    SetBoxSize(pBoxSize, pDisplayLabel, pRotation);
  }

  /// <summary>
  /// Sets the size of the thumbnail region and updates display metrics.
  /// </summary>
  /// <param name="pBoxSize">The size of the thumbnail region, in pixels.</param>
  /// <param name="pDisplayLabel">True if the label should be drawn.</param>
  /// <param name="pRotation">The rotation in degrees.</param>
  public void SetBoxSize(int pBoxSize, bool pDisplayLabel, int pRotation)
  {
    _rotation = pRotation;

    if (pDisplayLabel)
    {
      this._hasTrimLabel = false; 
      Size size = Size.Empty;
      if (String.IsNullOrEmpty(_pageLabelString))
      {
        // The label is measured without the ellipsis flag, so the result gives its full width and
        // shows whether it needs trimming.
        size = TextRenderer.MeasureText("8888", _font, new Size(pBoxSize, int.MaxValue), TEXT_FLAGS ^ TextFormatFlags.WordEllipsis);
      }
      else
      {
        size = TextRenderer.MeasureText(_pageLabelString, _font, new Size(pBoxSize, int.MaxValue), TEXT_FLAGS ^ TextFormatFlags.WordEllipsis);
      }

      if (size.Width > pBoxSize)
      {
        // A label wider than the box is cut to the box width and drawn with an ellipsis. The full
        // text is then shown in the tooltip.
        _hasTrimLabel = true;
        _labelBox.Width = pBoxSize;
      }
      else if (size.Width < _minLabelSize.Width )
      {
          _labelBox.Width = _minLabelSize.Width;
      }
      else
      {
        _labelBox.Width = size.Width;
      }
      _labelBox.Height = size.Height;
    }
    else
    {
      _labelBox.Height = _labelBox.Width = 0;
    }
    // The total height is the box plus the label plus a 2-pixel gap. For example, a 100-pixel box
    // with a 14-pixel label gives 116.
    _size = new Size(pBoxSize, pBoxSize + _labelBox.Height + 2);
    _labelBox.Location = new Point((_size.Width - _labelBox.Width) / 2, _size.Height - _labelBox.Height);
    int yBound = _size.Height - _labelBox.Height - 2;

    // determine the correct scale
    float pageWidth = 0;
    float pageHeight = 0;
    // At 90 or 270 degrees, the page width and height are swapped before fitting.
    if (_rotation % 180 == 0)
    {
      pageWidth = _page.Width;
      pageHeight = _page.Height;
    }
    else
    {
      pageWidth = _page.Height;
      pageHeight = _page.Width;
    }
    float widthScale = (float)_size.Width / pageWidth;
    float heightScale = (float)yBound / pageHeight;
    // The smaller of the two scales is used so the whole page fits both across and down. For
    // example, a 612 by 792 page in a 100-pixel box above the label gives min(0.163, 0.126) =
    // 0.126.
    _scale = (widthScale < heightScale) ? widthScale : heightScale;

    float thumbWidth = pageWidth * _scale;
    float thumbHeight = pageHeight * _scale;
    // The image is centred across and placed at the bottom, against the label.
    _imageBox = new Rectangle((int)((_size.Width - thumbWidth) / 2),
      (int)((yBound - thumbHeight)),
      (int)thumbWidth, (int)thumbHeight);

    _boxSize = pBoxSize;
  }

  /// <summary>
  /// Determines if this thumbnail page is the page displayed on the canvas.
  /// </summary>
  public bool ActivatePage
  {
    get
    {
      return _activePage;
    }
    set
    {
        // Making a page active also selects it, and clearing active also clears the selection.
        _activePage = value;
      _selectedPage = value;
    }
  }

  /// <summary>
  /// Determines if this thumbnail page is selected. 
  /// </summary>
  public bool SelectedPage
  {
    get
    {
      return _selectedPage;
    }
    set
    {
      this._selectedPage = value;
    }
  }

  /// <summary>
  /// Retrieves the rendering scale at which this thumbnail page is drawn.
  /// </summary>
  public float Scale
  {
    get
    {
      // Unlike _scale, this ignores rotation and the label height, and fits the page to the full
      // square box.
      float scaleX = _boxSize / (float)_page.Width;
      float scaleY = _boxSize / (float)_page.Height;
      return (scaleX > scaleY) ? scaleY : scaleX;
    }
  }

   

  /// <summary>
  /// Returns the ThumbnailItem2's drawing region as it appears on the page.
  /// </summary>
  /// <returns>The correct drawing region.</returns>
  internal Rectangle GetImageBox() 
{
    Rectangle rect = _imageBox;
    Point p = rect.Location;
    // The stored boxes are relative to the item, so _location is added to get panel coordinates.
    rect.Location = new Point(p.X + _location.X, rect.Location.Y + _location.Y);
    return rect;
}

  /// <summary>
  /// Returns the ThumbnailItem2's label box as it appears on the page.
  /// </summary>
  /// <returns>The correct label box.</returns>
  internal Rectangle GetLabelBox() 
{
    Rectangle rect = _labelBox;
    Point p = rect.Location;
    rect.Location = new Point(p.X + _location.X, rect.Location.Y + _location.Y);
    return rect;
}

  /// <summary>
  /// Gets a cloned copy of this ThumbnailItem2.  Used during drag-an-drop translation.
  /// </summary>
  /// <returns>The cloned ThumbnailItem2 copy.</returns>
  public Object Clone()
  {
    return new ThumbnailItem2(this);
  }

  /// <summary>
  /// Draws the label portion of the ThumbnailItem2.
  /// </summary>
  /// <param name="pGraphics">Graphics object of the thumbnail panel.</param>
  public void PostDraw(Graphics pGraphics)
  {
    Rectangle rect = _labelBox;
    Point p = rect.Location;
    rect.Location = new Point(p.X + _location.X, rect.Location.Y + _location.Y);
    if (rect.Height > 0)
    {
      TextRenderer.DrawText(pGraphics, _pageLabelString, _font, rect, ColorUtil.BB_COLOR_TABLE.ForeColor, TEXT_FLAGS);
    }
  }

  /// <summary>
  /// Draws everything in the ThumbnailItem2.
  /// </summary>
  /// <param name="g2">Graphics object of the thumbnail panel.</param>
  /// <param name="pDrawCursor">True if the mouse cursor is over the pane.</param>
  /// <returns>True if the cached page image was drawn completely.</returns>
  public bool Draw(APDFGraphics g2, bool pDrawCursor)
  {
    Rectangle imageBox = _imageBox;
    Rectangle labelBox = _labelBox;
    Point p = imageBox.Location;
    imageBox.Location = new Point(p.X + _location.X, imageBox.Location.Y + _location.Y);
    p = labelBox.Location;
    labelBox.Location = new Point(p.X + _location.X, labelBox.Location.Y + _location.Y);

    SmoothingMode oldMode = g2.SmoothingMode;

    if (_selectedPage)
    {
      // The selection fill extends 3 pixels outside the image on each side; the cursor outline
      // below extends 4, so it sits outside the fill.
      Rectangle rect = new Rectangle(imageBox.Left - 3, imageBox.Top - 3, imageBox.Width + 5, imageBox.Height + 5);
      g2.SmoothingMode = SmoothingMode.None;
      IPDFBrush selBrush = g2.CreateBrush(PDFColors.BB_BLUE10);
      g2.FillRectangle(selBrush, (RectangleF)rect);
      selBrush.Dispose();
      g2.SmoothingMode = oldMode;
    }

    // Draw cursor if we're inside this control.
    if (pDrawCursor)
    {
      IPDFPen pen = g2.CreatePen(SystemColors.ControlText, 1);
      pen.DashPattern = new float[] { 1, 1 };

      Rectangle rect = new Rectangle(imageBox.Left - 4, imageBox.Top - 4, imageBox.Width + 9, imageBox.Height + 9);
      g2.SmoothingMode = SmoothingMode.None;
      g2.DrawRectangle(pen, rect);
      g2.SmoothingMode = oldMode;
      pen.Dispose();
    }

    // Draw image in the drawing area
    Rectangle r = imageBox;

    // The clip keeps the cached image inside the image box. It is reset before the flags and
    // border are drawn.
    g2.ClipPath = g2.CreateClipPath(r);

    // Decode image
    bool allDrawn = true;

    // If no cached image exists yet, a light placeholder is drawn and allDrawn stays true, so a
    // page with no cache still reports that it was fully drawn.
    if (_page.HasCachedImage(PageCachedImageType.Thumb))
    {
      // Draw image
      if (!_page.DrawCachedImage(g2, imageBox.Location, _scale, Redline.BaseScaleX, true, PageCachedImageType.Thumb))
        { allDrawn = false; }
    }
    else
    {
      g2.SmoothingMode = SmoothingMode.None;
      // Page not loaded, draw blank image
      Rectangle rect = imageBox;
      rect.Inflate(-1, -1);
      IPDFBrush blankBrush = g2.CreateBrush(PDFColors.AliceBlue);
      g2.FillRectangle(blankBrush, (RectangleF)rect);
      blankBrush.Dispose();
      g2.SmoothingMode = oldMode;
    }



    g2.ResetClip();

    // With no catalog there are no flags to draw; the border step below still runs.
    // Draw flags on top
    BSIFlags flags = _page.Document.DocCatalog != null ? _page.Document.DocCatalog.Flags : null;
    if (flags != null)
    {
      // Workaround for page flags not being cached
      if(allDrawn){
          foreach (BSIFlagItem flagItem in flags)
          {
              if (flagItem.TargetPage == _page)
              {
                  IPDFGraphicsPath path = g2.CreateGraphicsPath();
                  
                  // These lines build an arrow-shaped tag on the right edge, 10 pixels tall, that
                  // starts 6 pixels below the top.
                  path.AddLine(imageBox.Right-1, imageBox.Top + 6, imageBox.Right - 18, imageBox.Top + 6);
                  path.AddLine(imageBox.Right-18, imageBox.Top + 6, imageBox.Right - 18 - 5, imageBox.Top + 6 + 5);
                  path.AddLine(imageBox.Right - 18 - 5, imageBox.Top + 6 + 5, imageBox.Right - 18, imageBox.Top + 6 + 10);
                  path.AddLine(imageBox.Right - 18, imageBox.Top + 6 + 10, imageBox.Right - 1, imageBox.Top + 6 + 10);
                  path.CloseFigure();
                  IPDFBrush brush = g2.CreateBrush(Color.FromArgb(128, flagItem.Color));
                  g2.FillPath(brush, path);

                  brush.Dispose();
                  path.Dispose();
                  // Only the first flag that matches this page is drawn.
                  break;
              }
          }
      }
    }
    
    // Draw a border if neither active nor selected
    if (!_activePage &&
        !_selectedPage)
    {
      g2.SmoothingMode = SmoothingMode.None;
      // The pen made for the border is disposed after drawing.
      IPDFPen borderPen = g2.CreatePen(PDFColors.DarkGray);
      DrawPageBorder(g2, borderPen, imageBox);
      borderPen.Dispose();
      g2.SmoothingMode = oldMode;
    }

    return allDrawn;
  }

  private void DrawPageBorder(APDFGraphics pGraphics, IPDFPen pPen, Rectangle pRect)
  {
    // Shift the rect to draw it on the page itself rather than the label box.
    pRect.X += 1;
    pRect.Y += 1;

    pGraphics.DrawLine(pPen, pRect.Left - 1, pRect.Top, pRect.Right, pRect.Top);
    pGraphics.DrawLine(pPen, pRect.Right, pRect.Top, pRect.Right, pRect.Bottom);
    pGraphics.DrawLine(pPen, pRect.Right, pRect.Bottom, pRect.Left, pRect.Bottom);
    pGraphics.DrawLine(pPen, pRect.Left, pRect.Bottom, pRect.Left, pRect.Top);
  }
  #endregion

  #region ThumbnailItem2 drag and drop methods
  /// <summary>
  /// Draws the ThumbnailItem2 to the thumbnail panel while being dragged.
  /// </summary>
  /// <param name="pGraphics">Graphics object of the thumbnails panel.</param>
  /// <param name="pDragRect">The rectangle to draw taken from the list.</param>
  /// <returns>The bounds of the draw, in control coordinates.</returns>
  internal Rectangle DrawDragRect(APDFGraphics pGraphics, RectangleF pDragRect) 
{
    if (_activePage)
    {
      Rectangle imageBox = _imageBox;
      Point p = imageBox.Location;
      imageBox.Location = new Point(p.X + _location.X, imageBox.Location.Y + _location.Y);

      // The drag rectangle is in page units; multiplying by _scale and adding the image origin
      // gives panel pixels.
      Rectangle newRect = Rectangle.Truncate(new RectangleF(pDragRect.X*_scale + imageBox.X,
        pDragRect.Y*_scale + imageBox.Y, pDragRect.Width*_scale, pDragRect.Height*_scale));


      // The preview is drawn only when the rectangle differs from the image box, allowing 1 pixel
      // of rounding in width and height.
      if (newRect.Location != imageBox.Location ||
          Math.Abs(newRect.Width - imageBox.Width) > 1 ||
          Math.Abs(newRect.Height - imageBox.Height) > 1)
      {
        SmoothingMode oldMode = pGraphics.SmoothingMode;
        pGraphics.SmoothingMode = SmoothingMode.None;
        IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
        path.AddRectangle(imageBox);
        // The two rectangles go into one path, so the default alternate fill shades only the area
        // where they do not overlap.
        path.AddRectangle(newRect);
        IPDFBrush dragBrush = pGraphics.CreateBrush(PDFColors.BB_SELECT_LIGHT);
        pGraphics.FillPath(dragBrush, path);
        dragBrush.Dispose();
        path.Dispose();
        IPDFPen dragPen = pGraphics.CreatePen(PDFColors.Red);
        DrawPageBorder(pGraphics, dragPen, newRect);
        dragPen.Dispose();
        pGraphics.SmoothingMode = oldMode;
      }

      return newRect;
    }
    else
    {
      // Only the active page draws a drag preview; for other pages this returns an empty
      // rectangle.
      return Rectangle.Empty;
    }
  }
  #endregion

  #region Selection method related methods
  internal void ToggleSelection(bool pToggle) 
{
    if (pToggle)
    {
        this._selectedPage = !this._selectedPage;
    }
}
  #endregion

  #region Mouse event related methods
  internal string GetToolTipText(Point pPoint) 
{
    // The tooltip is shown only when the label was trimmed to fit the box.
    if (this._hasTrimLabel)
    {
        return _pageLabelString;
    }
    else
    {
        return null;
    }
}
  #endregion
}
}
