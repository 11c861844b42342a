/*
 * Represents one column of a tree-list view and paints its header cell. It holds the key, caption,
 * width, position, visibility and read-only flag. The header painting covers the icon buttons, the
 * background, the sort underline and arrow, the filter or highlight line, an optional collapse-all
 * toggle, and the caption. A column is created unattached, and AttachTLView must run before X,
 * DropDownButtonRectangle, DrawHeader or the Filter button's visibility check, because they all
 * dereference m_oTLView. The view places the column with SetX. Hover and press state changes
 * repaint only this column's header strip through Invalidate.
 */
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Plugins.UI.Themes;
using Mirilix.Plugins.UI.Utilities;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
  public class TLColumn : IColumnItem
  {
    protected TLView m_oTLView;
    protected string m_sKey;
    protected string m_sText;
    protected int m_iWidth;
    protected int m_iX;
    protected bool m_bVisible;
    protected bool m_bReadonly;
    protected int m_iMinimumWidth;
    /// <summary>
    /// Holds the width in effect before the most recent Width assignment; it starts equal to the
    /// constructor width.
    /// </summary>
    protected int m_iCachedWidth;

    /// <summary>
    /// Computed only in AttachTLView, so a later change to Text does not update it.
    /// </summary>
    private int m_iPreferredHeaderWidth;
    private bool m_bFiltered;
    /// <summary>
    /// Left inset of the header caption when no collapse-all toggle is drawn.
    /// </summary>
    private static readonly int HEADER_MARGIN = FormsUtil.ScaleUIHiRes(7);
    private static readonly int HEADER_COLLAPSE_ALL_SIZE = FormsUtil.ScaleUIHiRes(30);

    /// <summary>
    /// The key defaults to the caption text.
    /// </summary>
    public TLColumn(string pText, int pWidth, bool pVisible, bool pReadOnly) : this(pText, pText, pWidth, pVisible, pReadOnly)
    {
    }

    public TLColumn(string pKey, string pText, int pWidth, bool pVisible, bool pReadOnly)
    {
      m_sKey = pKey;
      m_sText = pText;
      m_iWidth = pWidth;
      m_iCachedWidth = pWidth;
      m_iX = 0;
      m_bVisible = pVisible;
      m_bReadonly = pReadOnly;
      m_bFiltered = false;

      m_oTLView = null;
      // Inserted at index 0, so DrawHeader lays it out first, at the rightmost slot. The
      // visibility lambda and the click lambda read m_oTLView when they run, so they work once the
      // column is attached.
      HeaderButtons.Insert(0, new TLColumnHeaderButton (this, "Filter", () => m_oTLView.FilteringEnabled) 
                 { OnClick = (TLColumn column, int index) => {
                     m_oTLView.OnOnDropDownButtonClick(column, index);
                   }
              });

      // Rebuilds the bold header font whenever the theme changes, so headers follow the new
      // theme's font factory.
      BBTheme.ThemeChanged += (object sender, System.EventArgs args) => {
        _headerFont = BBTheme.Theme.FontFactory.CreateBoldFont(BBTheme.Theme.FontFactory.DefaultBodySize);
      };
    }

    internal void AttachTLView(TLView pTLView)
    {
      m_oTLView = pTLView;

      // The text width is measured in the view's font, plus 24 pixels; for example, a 60-pixel
      // caption gives 84.
      m_iPreferredHeaderWidth = DrawingUtil.MeasureText(pTLView.Font, m_sText, m_iWidth, TextFormatFlags.Default).Width + 24;

      // The view's standard text height is the floor for the width, and a smaller starting width
      // is raised to it.
      m_iMinimumWidth = m_oTLView.StandardTextHeight;
      if (m_iWidth < m_iMinimumWidth)
      {
        m_iWidth = m_iMinimumWidth;
      }
    }

    public TLView TLView
    {
      get { return m_oTLView; }
    }

    public string Text
    {
      get { return m_sText; }
      set { m_sText = value; }
    }

    public int Width
    {
      get { return m_iWidth; }
      set
      {
        // Saves the old width before assigning the new one. Before attach the minimum is still 0,
        // so only negative values are clamped then.
        m_iCachedWidth = m_iWidth;
        m_iWidth = value;
        if (m_iWidth < m_iMinimumWidth)
        {
          m_iWidth = m_iMinimumWidth;
        }
      }
    }

    public int PreferredHeaderWidth
    {
      get { return m_iPreferredHeaderWidth; }
    }

    public Rectangle DropDownButtonRectangle
    {
      get
      {
        // A square the height of the header, placed flush with the right edge. With X=100, width
        // 150 and header height 24, it is (226, 0, 24, 24).
        int length = m_oTLView.HeaderHeight;

        return new Rectangle(X + (m_iWidth - length), 0, length, length);
      }
    }

    public bool Filtered
    {
      get { return m_bFiltered; }
      set { m_bFiltered = value; }
    }

    public int X
    {
      // Adds the view's horizontal scroll offset to the stored position; GetX returns the stored
      // value without it.
      get { return m_iX + m_oTLView.HScrollOffset; }
    }

    internal void SetX(int pX)
    {
      m_iX = pX;
    }

    internal int GetX()
    {
      return m_iX;
    }

    internal int CachedWidth
    {
      get { return m_iCachedWidth; }
    }

    public bool Visible
    {
      get { return m_bVisible; }
      set { m_bVisible = value; }
    }

    public bool ReadOnly
    {
      get { return m_bReadonly; }
    }

    /// <summary>
    /// Draws the header background, then a left-aligned collapse button shifted by pXOffset. The
    /// caption goes to the right of that button plus DrawingUtil.BUTTON_SPACER, drawn through the
    /// virtual DrawCaptionString so subclasses can replace the text rendering.
    /// </summary>
    public void DrawCaption(Graphics g, Rectangle pRect, bool pCollapsed, int pXOffset, string pCaption)
    {
      ExtendedGraphics.DrawHeader(g, pRect);
      Rectangle clipRect = new Rectangle(pRect.X + pXOffset, pRect.Y, pRect.Width, pRect.Height);
      var collapseRect = ExtendedGraphics.DrawCollapseButton(g, clipRect, pCollapsed, DrawingJustificationEnu.Left);
      var clipRect2 = new Rectangle(pRect.X + pXOffset + collapseRect.X + collapseRect.Width + DrawingUtil.BUTTON_SPACER, pRect.Y, pRect.Width, pRect.Height);

      DrawCaptionString(g, clipRect2, pCaption);
    }

    protected Font _headerFont = BBTheme.Theme.FontFactory.CreateBoldFont(BBTheme.Theme.FontFactory.DefaultBodySize);

    private bool _mouseDown;
    private bool _mouseOver;

    /// <summary>
    /// Both setters repaint only when the value actually changes.
    /// </summary>
    internal bool MouseDown { get => _mouseDown; set { if (value != _mouseDown) { _mouseDown = value; Invalidate(); } } }
    internal bool MouseOver { get => _mouseOver; set { if (value != _mouseOver) { _mouseOver = value; Invalidate(); } } }

    /// <summary>
    /// List order sets the layout: the first visible button sits at the right edge and each later
    /// one sits further left.
    /// </summary>
    public System.Collections.Generic.List<TLColumnHeaderButton> HeaderButtons = new System.Collections.Generic.List<TLColumnHeaderButton>();

    public void DrawHeader(Graphics g, bool active, bool highlight, bool? lastSettingWasAllCollapsed)
    {
      // Space on the right that the caption must not overlap: 20 pixels when the column is active,
      // plus each visible button's width and 2 more.
      int rightSidePadding = 0;
      if (active)
      {
        rightSidePadding = 20;
      }

      int bottomLineHeight = FormsUtil.ScaleUIHiRes(2);

      // Draw the buttons
      int buttonOffsetRight = 0;
      // Each visible button is shifted left by the widths already used. With a header height of
      // 24, the first starts at X+Width-24 and the second at X+Width-48.
      foreach (TLColumnHeaderButton buttol in HeaderButtons)
      {
        if (buttol.VisibleCheck())
        {
          Rectangle bounds = DropDownButtonRectangle;
          bounds.X -= buttonOffsetRight;
          buttol.Bounds = bounds;
          buttonOffsetRight += bounds.Width;
          var image = BBTheme.Theme.Images.GetImageFromName(buttol.ImageName);
          var imageWidth = FormsUtil.ImageScalingSize.Width;
          var imageHeight = FormsUtil.ImageScalingSize.Height;
          // Centres the icon inside the button bounds, offset one pixel right and down.
          Point fcPoint = new Point((bounds.Width - imageWidth) / 2 + bounds.X + 1, (bounds.Height - imageHeight) / 2 + bounds.Y + 1);
          // The pressed tint takes precedence over the hover tint.
          if (buttol.MouseDown)
          {
            using (SolidBrush backBrush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.ControlFillColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.PressedOpacity)))
            {
              g.FillRectangle(backBrush, buttol.Bounds);
            }
          }
          else if (buttol.MouseOver)
          {
            using (SolidBrush backBrush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.ControlFillColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity)))
            {
              g.FillRectangle(backBrush, buttol.Bounds);
            }
          }
          if (m_oTLView.Enabled)
          {
            g.DrawImage(image, new Rectangle(fcPoint.X, fcPoint.Y, imageWidth, imageHeight));
          }
          else
          {
            // When the view is disabled, a faded copy of the icon is drawn and disposed right
            // after.
            using (var fadedImage = ExtendedGraphics.SetImageOpacity(image, (float)BBTheme.Theme.DisabledTextOpacity))
            {
              g.DrawImage(fadedImage, new Rectangle(fcPoint.X, fcPoint.Y, imageWidth, imageHeight));
            }
          }
          rightSidePadding += bounds.Width + 2;
        }
      }

      var fillColor = BBTheme.Theme.ControlFillColor;
      if (MouseDown) fillColor = ExtendedGraphics.CalculateColorBlend(fillColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.PressedOpacity);
      else if (MouseOver) fillColor = ExtendedGraphics.CalculateColorBlend(fillColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity);
      using (SolidBrush backBrush = new SolidBrush(fillColor))
      {
        // The fill width excludes the buttons' total width, so the button backgrounds painted
        // above are not covered.
        g.FillRectangle(backBrush, m_iX, 0, m_iWidth - buttonOffsetRight, m_oTLView.HeaderHeight);
      }

      // The bottom underline marks the sort column and is drawn only when the view sorts and this
      // column is active.
      if (m_oTLView.SortItems & active)
      {
        var bottomLineColor = BBTheme.Theme.ItemFocusedColor;
        if (!m_oTLView.Enabled) bottomLineColor = BBTheme.Theme.DisabledColor;

        Rectangle bottomLineRect = new Rectangle(X, m_oTLView.HeaderHeight - bottomLineHeight, Width, bottomLineHeight);
        using (SolidBrush bottomLineBrush = new SolidBrush(bottomLineColor))
        {
          g.FillRectangle(bottomLineBrush, bottomLineRect);
        }
      }

      // A filtered or highlighted column gets a line across the top edge.
      if ((Filtered | highlight))
      {
        Rectangle bottomLineRect = new Rectangle(X, 0, Width, bottomLineHeight);
        var bottomLineColor = BBTheme.Theme.OrangeColor;
        if (!m_oTLView.Enabled) bottomLineColor = BBTheme.Theme.DisabledColor;
        using (SolidBrush bottomLineBrush = new SolidBrush(bottomLineColor))
        {
          g.FillRectangle(bottomLineBrush, bottomLineRect);
        }
      }

      Color capTextColor = m_oTLView.TextColor;

      int dx = HEADER_MARGIN;
      // A non-null value draws the collapse-all toggle with the negated state and moves the
      // caption right by the view's tree offset instead of HEADER_MARGIN.
      if (lastSettingWasAllCollapsed != null)
      {
        Rectangle collapseRect = new Rectangle(X, 0, Width, m_oTLView.HeaderHeight);
        Color btnColor = BBTheme.Theme.PrimaryTextColor;
        if (!m_oTLView.Enabled) btnColor = BBTheme.Theme.DisabledColor;

        ExtendedGraphics.DrawCollapseButton(g, collapseRect, !lastSettingWasAllCollapsed.Value, DrawingJustificationEnu.Left, btnColor, true);
        dx = m_oTLView.StandardTreeOffset;
      }

      // Centres the caption vertically; a header of 24 with a text height of 16 gives y=4. The
      // width leaves out both the left inset and the right-side padding.
      Rectangle clipRect = new Rectangle(X + dx, (m_oTLView.HeaderHeight/2) - (m_oTLView.StandardTextHeight/2), Width - dx - rightSidePadding, m_oTLView.StandardTextHeight);
      DrawingUtil.DrawText(g, _headerFont, Text, clipRect, capTextColor, true, false);

      if (m_oTLView.SortItems & active)
      {
        int ARROW_WIDTH = FormsUtil.ScaleUIHiRes(4);
        // The arrow sits four arrow-widths left of the buttons. With an arrow width of 4, X=100,
        // Width=150 and buttons totalling 24, x=210. It is skipped when x would not lie right of
        // X.
        int x = X + Width - ARROW_WIDTH * 4 - buttonOffsetRight;
        int y = (m_oTLView.HeaderHeight - ARROW_WIDTH)/2;
        if (x > X)
        {
          var directionColor = BBTheme.Theme.PrimaryTextColor;
          if (!m_oTLView.Enabled) directionColor = BBTheme.Theme.DisabledColor;
          TriangleDirectionEnu direction = TriangleDirectionEnu.Down;
          Point arrowLocation = new Point(x, y + ARROW_WIDTH);

          // A true SortDirection draws an up arrow at y; otherwise a down arrow is drawn one
          // arrow-width lower.
          if (m_oTLView.SortDirection)
          {
            direction = TriangleDirectionEnu.Up;
            arrowLocation = new Point(x, y);
          }
          ExtendedGraphics.DrawTriangleArrow(g, directionColor, direction, arrowLocation, ARROW_WIDTH);
        }
      }
    }

    /// <summary>
    /// Default caption rendering in the view's font and the theme's primary text colour; subclasses
    /// override this to draw something other than text.
    /// </summary>
    protected virtual void DrawCaptionString(Graphics g, Rectangle pRect, string pCaption)
    {
      DrawingUtil.DrawText(g, m_oTLView.Font, pCaption, pRect, BBTheme.Theme.PrimaryTextColor, true, false);
    }

    public virtual string Key
    {
      get { return m_sKey; }
    }

    /// <summary>
    /// Defaults to Key; subclasses may override it independently.
    /// </summary>
    public virtual string SerializationKey
    {
      get { return m_sKey; }
    }

    public virtual string DisplayType
    {
      get { return CoreLoc.Translated.StrBuiltIn; }
    }

    /// <summary>
    /// Does nothing while unattached. Otherwise it repaints the header rectangle built from the
    /// stored, unscrolled position, grown by one pixel on every side.
    /// </summary>
    internal void Invalidate()
    {
      if (m_oTLView == null)
      {
        return;
      }
      Rectangle rect = new Rectangle(m_iX, 0, m_iWidth, m_oTLView.HeaderHeight);
      rect.Inflate(1, 1);
      m_oTLView?.Invalidate(rect);
    }
  }
}
