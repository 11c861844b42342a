/*
 * Describes one header column of a tree-list view and draws it. TLColumn holds the column's key,
 * text, width and layout position, and reads its metrics, colours and state from the TLView passed
 * to AttachTLView. Because X and the drawing code read that view, AttachTLView must run before the
 * column is drawn, positioned or invalidated. DrawHeader paints the filter strip, the
 * right-aligned header buttons, the background, the sort bar, an optional collapse button, the
 * text and the sort arrow. The mouse-state setters repaint only the column's header area.
 * TLColumnHeaderButton delays its click callback with a short UI timer, and TLColumnColor draws
 * its caption as a colour swatch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.UI.Themes.BBTheme;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView
{
    // ********************************************************************************************

    public class TLColumn : IColumnItem
    {
        /// <summary>
        /// Stays null until AttachTLView, yet X, DropDownButtonRectangle and all drawing read it.
        /// </summary>
        protected TLView m_oTLView = null;

        protected string m_sKey;
        protected string m_sText;
        protected int m_iWidth;
        protected int m_iX;
        protected bool m_bVisible;
        protected bool m_bReadonly;
        protected int m_iMinimumWidth;
        /// <summary>
        /// Holds the width from before the most recent Width assignment and starts at the
        /// constructor width.
        /// </summary>
        protected int m_iCachedWidth;
        /// <summary>
        /// Set in AttachTLView to the measured text width plus 24 pixels.
        /// </summary>
        private int m_iPreferredHeaderWidth;
        private bool m_bFiltered;

        private bool _mouseDown = false;
        private bool _mouseDownFilter = false;
        private bool _mouseOver = false;
        private bool _mouseOverFilter = false;

        /// <summary>
        /// Rebuilt by the ThemeChanged handler in the constructor, so header text follows the
        /// current theme's body size.
        /// </summary>
        protected Font _headerFont = BBTheme.Theme.FontFactory.CreateBoldFont(BBTheme.Theme.FontFactory.BodySize);

        /// <summary>
        /// DrawHeader lays these out from right to left, starting at DropDownButtonRectangle, and
        /// draws only those whose VisibleCheck returns true.
        /// </summary>
        public List<TLColumnHeaderButton> HeaderButtons = new List<TLColumnHeaderButton>();

        /// <summary>
        /// Layout from the most recent filter-strip draw, kept so CheckMouseOverMoreFilterIndicator
        /// can hit-test the "more" indicator.
        /// </summary>
        private FilterLabelFitItems _filterLabelFitItems;

        static readonly int HEADER_MARGIN = FormsUtil.ScaleUIHiRes(7);
        static readonly int HEADER_COLLAPSE_ALL_SIZE = FormsUtil.ScaleUIHiRes(30);

        // ====================================================================================================

        // Shim for legacy column calls
        public TLColumn(string pText, int pWidth, bool pVisible, bool pReadOnly) : this(pText, pText, pWidth, pVisible, pReadOnly) { }
        /// <summary>
        /// The width is not clamped here because the minimum width is only known once a view is
        /// attached.
        /// </summary>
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

            BBTheme.ThemeChanged += (sender, args) =>
            {
                _headerFont = BBTheme.Theme.FontFactory.CreateBoldFont(BBTheme.Theme.FontFactory.BodySize);
            };
        }
        // ====================================================================================================

        // the parent will call this when the column is added so we can access its data
        internal void AttachTLView(TLView pTLView)
        {
            m_oTLView = pTLView;
            // If the text measures 60 pixels, the preferred header width becomes 84.
            m_iPreferredHeaderWidth = pTLView.Font.MeasureText(m_sText, m_iWidth, TextFormatFlags.Default).Width + 24;
            // The minimum width equals one standard text height of the view, and a narrower
            // initial width is raised to it.
            m_iMinimumWidth = m_oTLView.StandardTextHeight;

            if (m_iWidth < m_iMinimumWidth)
            {
                m_iWidth = m_iMinimumWidth;
            }
        }

        // ====================================================================================================

        public TLView TLView => m_oTLView;

        public string Text
        {
            get => m_sText;
            set => m_sText = value;
        }

        public int Width
        {
            get => m_iWidth;
            set
            {
                // The previous value is cached before the clamp. With width 100, minimum 16 and a
                // new value of 5, CachedWidth becomes 100 and Width becomes 16. Setting Width does
                // not invalidate.
                m_iCachedWidth = m_iWidth;
                m_iWidth = value;

                if (m_iWidth < m_iMinimumWidth)
                {
                    m_iWidth = m_iMinimumWidth;
                }
            }
        }

        public int PreferredHeaderWidth => m_iPreferredHeaderWidth;

        public Rectangle DropDownButtonRectangle
        {
            get
            {
                var hh = m_oTLView.HeaderHeight;
                // This is a square the size of the header height at the column's right edge, just
                // below the filter strip. With X 200, width 120, header height 24 and filter
                // height 30, it is (296, 30, 24, 24).
                return new Rectangle(X + m_iWidth - hh, m_oTLView.FilterHeight, hh, hh);
            }
        }

        public bool Filtered
        {
            get => m_bFiltered;
            set => m_bFiltered = value;
        }

        /// <summary>
        /// This is the layout position shifted by the view's horizontal scroll offset, while GetX
        /// returns the unshifted layout value.
        /// </summary>
        public int X => (m_iX + m_oTLView.HScrollOffset);

        internal void SetX(int pX)
        {
            m_iX = pX;
        }

        internal int GetX()
        {
            return m_iX;
        }

        internal int CachedWidth => m_iCachedWidth;

        public bool Visible
        {
            get => m_bVisible;
            set => m_bVisible = value;
        }

        public bool ReadOnly => m_bReadonly;

        /// <summary>
        /// Fills the header background, draws the collapse button at pXOffset, then draws the
        /// caption through the overridable DrawCaptionString.
        /// </summary>
        public void DrawCaption(Graphics g, Rectangle pRect, bool pCollapsed, int pXOffset, string pCaption)
        {
            var hRect = pRect;

            g.DrawHeader(hRect);

            var cRect = new Rectangle(pRect.X + pXOffset, pRect.Y, pRect.Width, pRect.Height);
            var cbRect = g.DrawCollapseButton(cRect, pCollapsed, DrawingJustificationEnu.Left);

            // The caption starts after the rectangle returned for the collapse button plus
            // BUTTON_SPACER, and keeps the full width of pRect.
            var tRect = new Rectangle(pRect.X + pXOffset + cbRect.X + cbRect.Width + DrawingUtil.BUTTON_SPACER, pRect.Y, pRect.Width, pRect.Height);

            DrawCaptionString(g, tRect, pCaption);
        }

        /// <summary>
        /// Each mouse-state setter repaints only when the value actually changes, so repeated mouse
        /// events with the same state cause no redraw.
        /// </summary>
        internal bool MouseDown
        {
            get => _mouseDown;
            set
            {
                if (value != _mouseDown)
                {
                    _mouseDown = value;
                    Invalidate();
                }
            }
        }

        internal bool MouseDownFilter
        {
            get => _mouseDownFilter;
            set
            {
                if (value != _mouseDownFilter)
                {
                    _mouseDownFilter = value;
                    Invalidate();
                }
            }
        }

        internal bool MouseOver
        {
            get => _mouseOver;
            set
            {
                if (value != _mouseOver)
                {
                    _mouseOver = value;
                    Invalidate();
                }
            }
        }

        internal bool MouseOverFilter
        {
            get => _mouseOverFilter;
            set
            {
                if (value != _mouseOverFilter)
                {
                    _mouseOverFilter = value;
                    Invalidate();
                }
            }
        }

        // ====================================================================================================

        private void DrawFilterHeader(Graphics g, int stringOffset)
        {
            // The strip covers the column from y 0 to FilterHeight and is drawn only when the view
            // has filtering enabled.
            if (TLView.FilterEnabled)
            {
                var barHeight = FormsUtil.ScaleUIHiRes(2);
                var hMargin = HEADER_MARGIN;
                var sep = BBTheme.Theme.ControlFillSecondaryColor;

                // The pressed state takes precedence over hover, and each blends the secondary
                // fill towards the focus colour by a different opacity.
                if (MouseDownFilter)
                {
                    sep = sep.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.PressedOpacity);
                }
                else if (MouseOverFilter)
                {
                    sep = sep.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity);
                }

                using (var b = new SolidBrush(sep))
                {
                    g.FillRectangle(b, new Rectangle(X, 0, Width, m_oTLView.FilterHeight));
                }

                // A thin scaled bar across the top of the strip, orange or the disabled colour.
                var r = new RectangleF(X, 0, Width, barHeight);
                var c = BBTheme.Theme.DarkOrangeColor;
                if (!m_oTLView.Enabled)
                {
                    c = BBTheme.Theme.DisabledColor;
                }
                using (var b = new SolidBrush(c))
                {
                    g.FillRectangle(b, r);
                }

                // With width 120, margin 7 and an active column (offset 20), the label gets 120 -
                // 14 - 20 = 86 pixels. Header buttons are not yet counted here because DrawHeader
                // calls this before laying them out.
                var w = Width - (hMargin * 2) - stringOffset;
                var filterText = m_oTLView.GetColumnFilterText(this);
                // Vertically centres one text line in the strip: the top is FilterHeight/2 -
                // StandardTextHeight/2.
                var filterTextR = new Rectangle(X + hMargin, m_oTLView.FilterHeight / 2 - m_oTLView.StandardTextHeight / 2, w, m_oTLView.StandardTextHeight);

                if (filterText != null)
                {
                    // A new layout is built on every paint from the current filter text and stored
                    // for the tooltip check.
                    _filterLabelFitItems = new FilterLabelFitItems(filterText);
                    _filterLabelFitItems.DrawAt(g, _headerFont, BBTheme.Theme.DarkOrangeColor, filterTextR);
                }
                else
                {
                    // When the view returns null filter text, the localized StrAll label is drawn
                    // in the disabled colour.
                    DrawingUtil.DrawText(g, _headerFont, CoreLoc.Translated.StrAll, filterTextR, BBTheme.Theme.DisabledColor, verticalCenter: true);
                }
            }
        }

        /// <summary>
        /// Paints in a fixed order so later layers sit on top: filter strip, buttons, background,
        /// sort bar, collapse button, text, then arrow. A null lastSettingWasAllCollapsed means no
        /// collapse button is drawn.
        /// </summary>
        public void DrawHeader(Graphics g, bool active, bool highlight, bool? lastSettingWasAllCollapsed)
        {
            var stringOffset = 0;

            if (active)
            {
                // An active column reserves 20 pixels on the right so the text does not run under
                // the sort arrow.
                stringOffset = 20;
            }

            var barHeight = FormsUtil.ScaleUIHiRes(2);
            var hMargin = HEADER_MARGIN;

            var textColor = m_oTLView.TextColor;

            DrawFilterHeader(g, stringOffset);

            var buttonWidth = 0;
            foreach (var headerButton in HeaderButtons)
            {
                if (headerButton.VisibleCheck())
                {
                    var r = DropDownButtonRectangle;
                    // Each visible button is shifted left by the widths already placed. With
                    // header height 24, the first button sits at the right edge, the second 24
                    // pixels to its left, and buttonWidth ends at 48.
                    r.X -= buttonWidth;
                    headerButton.Bounds = r;
                    buttonWidth += r.Width;
                    var headerImage = BBTheme.Theme.Images.GetImageFromName(headerButton.ImageName);
                    var imageWidth = FormsUtil.ImageScalingSize.Width;
                    var imageHeight = FormsUtil.ImageScalingSize.Height;

                    // Centres the scaled image inside the button rectangle, nudged one pixel right
                    // and down.
                    var cp = new Point(((r.Width - imageWidth) / 2) + r.X + 1, ((r.Height - imageHeight) / 2) + r.Y + 1);
                    if (headerButton.MouseDown)
                    {
                        using (var b = new SolidBrush(BBTheme.Theme.ControlFillColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.PressedOpacity)))
                        {
                            g.FillRectangle(b, headerButton.Bounds);
                        }
                    }
                    else if (headerButton.MouseOver)
                    {
                        using (var b = new SolidBrush(BBTheme.Theme.ControlFillColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity)))
                        {
                            g.FillRectangle(b, headerButton.Bounds);
                        }
                    }
                    if (m_oTLView.Enabled)
                    {
                        g.DrawImage(headerImage, new Rectangle(cp.X, cp.Y, imageWidth, imageHeight));
                    }
                    else
                    {
                        // When the view is disabled, a faded copy of the image is drawn and then
                        // disposed.
                        using (var fadedImage = headerImage.SetImageOpacity((float)BBTheme.Theme.DisabledTextOpacity))
                        {
                            g.DrawImage(fadedImage, new Rectangle(cp.X, cp.Y, imageWidth, imageHeight));
                        }
                    }
                    // Widens the reserved text offset by each button plus a 2-pixel gap.
                    stringOffset += r.Width + 2;
                }
            }

            var bgColor = BBTheme.Theme.ControlFillColor;
            if (MouseDown)
            {
                bgColor = bgColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.PressedOpacity);
            }
            else if (MouseOver)
            {
                bgColor = bgColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity);
            }

            using (var b = new SolidBrush(bgColor))
            {
                // The background stops short of the buttons (Width - buttonWidth), so the button
                // fills painted above are not covered.
                g.FillRectangle(b, new Rectangle(X, m_oTLView.FilterHeight, Width - buttonWidth, m_oTLView.HeaderHeight));
            }

            if (m_oTLView.SortItems && active)
            {
                var c = BBTheme.Theme.ItemFocusedColor;
                if (!m_oTLView.Enabled)
                {
                    c = BBTheme.Theme.DisabledColor;
                }
                // The sort bar sits at the bottom edge of the full header, spanning the whole
                // column width.
                var r = new Rectangle(X, m_oTLView.FullHeaderHeight - barHeight, Width, barHeight);
                using (var b = new SolidBrush(c))
                {
                    g.FillRectangle(b, r);
                }
            }

            if (lastSettingWasAllCollapsed.HasValue)
            {
                var collapseRect = new Rectangle(X, m_oTLView.FilterHeight, Width, m_oTLView.HeaderHeight);

                var collapseButtonColor = BBTheme.Theme.PrimaryTextColor;
                if (!m_oTLView.Enabled)
                {
                    collapseButtonColor = BBTheme.Theme.DisabledColor;
                }

                // The collapse button shows the opposite of the last all-collapsed setting, and
                // the text margin switches to the tree offset so the text clears the button.
                g.DrawCollapseButton(collapseRect, !lastSettingWasAllCollapsed.Value, DrawingJustificationEnu.Left, collapseButtonColor, true);

                hMargin = m_oTLView.StandardTreeOffset;
            }

            //====================================
            // DRAW COLUMN TEXT
            //====================================

            var textRect = new Rectangle(X + hMargin, m_oTLView.FilterHeight + (m_oTLView.HeaderHeight / 2) - (m_oTLView.StandardTextHeight / 2), Width - hMargin - stringOffset, m_oTLView.StandardTextHeight);

            // The text rectangle starts after hMargin, is vertically centred in the header band
            // below the filter strip, and loses stringOffset on the right for the arrow and
            // buttons.
            DrawingUtil.DrawText(g, _headerFont, Text, textRect, textColor, verticalCenter: true);

            //=============================================
            // DRAW INDICATOR ON RHS OF COLUMN IF SORTED
            //=============================================

            if (m_oTLView.SortItems && active)
            {
                // The arrow sits four arrow sizes plus the button widths in from the right edge.
                // With X 200, Width 120, arrowSize 4 and one 24-pixel button, centerX is 200 + 120
                // - (16 + 24) = 280.
                var arrowSize = FormsUtil.ScaleUIHiRes(4);
                var centerX = X + Width - ((arrowSize * 4) + buttonWidth);
                var centerY = m_oTLView.FilterHeight + ((m_oTLView.HeaderHeight - arrowSize) / 2);

                if (centerX > X) // Draw only if the arrow fits in the column
                {
                    var arrowColor = BBTheme.Theme.PrimaryTextColor;
                    if (!m_oTLView.Enabled)
                    {
                        arrowColor = BBTheme.Theme.DisabledColor;
                    }
                    var dir = TriangleDirectionEnu.DROP_DOWN;
                    var pos = new Point(centerX, centerY + arrowSize);
                    // A true SortDirection draws an upward triangle at centerY. Otherwise a
                    // downward triangle is drawn one arrow size lower.
                    if (m_oTLView.SortDirection)
                    {
                        dir = TriangleDirectionEnu.POINTS_UP;
                        pos = new Point(centerX, centerY);
                    }
                    g.DrawTriangleArrow(arrowColor, dir, pos, arrowSize);
                }
            }
        }

        // ====================================================================================================

        protected virtual void DrawCaptionString(Graphics g, Rectangle pRect, string pCaption)
        {
            // The default caption uses the view's font and the primary text colour; TLColumnColor
            // overrides this method.
            DrawingUtil.DrawText(g, m_oTLView.Font, pCaption, pRect, BBTheme.Theme.PrimaryTextColor, verticalCenter: true);
        }

        // ====================================================================================================

        public virtual string Key => m_sKey;

        // ====================================================================================================

        public virtual string SerializationKey => m_sKey;

        // ====================================================================================================

        public virtual string DisplayType => CoreLoc.Translated.StrBuiltIn;

        internal void Invalidate()
        {
            // The repaint area is the column's full header height, grown by one pixel on every
            // side.
            var r = new Rectangle(X, 0, Width, m_oTLView.FullHeaderHeight);
            r.Inflate(1, 1);
            m_oTLView?.Invalidate(r);
        }

        internal bool CheckMouseOverMoreFilterIndicator(Point pLocation)
        {
            if (MouseOverFilter)
            {
                // Delegates to the last filter layout only while the pointer is over the filter
                // strip, and returns false when no layout has been drawn yet.
                return _filterLabelFitItems?.ShowMoreIndicatorToolTip(TLView, pLocation) ?? false;
            }

            return false;
        }
    }

    // ********************************************************************************************

    public class TLColumnHeaderButton
    {
        /// <summary>
        /// Assigned during DrawHeader, so hit-testing uses the position from the last paint.
        /// </summary>
        public Rectangle Bounds;
        public TLColumn Column;
        public string ImageName;
        /// <summary>
        /// Evaluated on every header paint to decide whether the button is laid out and drawn.
        /// </summary>
        public Func<bool> VisibleCheck;

        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread after the current mouse
        /// handling has returned.
        /// </summary>
        private Timer m_oDropDownButtonShowTimer;

        public Action<TLColumn, int> OnClick;

        /// <summary>
        /// Captured at mouse-up and passed to OnClick when the timer fires.
        /// </summary>
        int _clickedColumnIndex;

        private bool _mouseDown = false;
        private bool _mouseOver = false;

        internal bool MouseDown
        {
            get => _mouseDown;
            set
            {
                if (value != _mouseDown)
                {
                    _mouseDown = value;
                    Column.Invalidate();
                }
            }
        }

        internal bool MouseOver
        {
            get => _mouseOver;
            set
            {
                if (value != _mouseOver)
                {
                    _mouseOver = value;
                    Column.Invalidate();
                }
            }
        }

        public TLColumnHeaderButton(TLColumn column, string imageName, Func<bool> visibleCheck)
        {
            Column = column;
            ImageName = imageName;
            VisibleCheck = visibleCheck;
            // The 10 ms interval defers the click callback until after mouse-up processing has
            // finished.
            m_oDropDownButtonShowTimer = new Timer()
            {
                Interval = 10
            };
            m_oDropDownButtonShowTimer.Tick += m_oDropDownButtonShowTimer_Tick;
        }

        // ====================================================================================================

        private void m_oDropDownButtonShowTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each mouse-up produce exactly one OnClick call.
            m_oDropDownButtonShowTimer.Stop();
            OnClick?.Invoke(Column, _clickedColumnIndex);
        }

        // ====================================================================================================

        internal void OnMouseUp(int columnIndex)
        {
            // Clearing MouseDown repaints the pressed fill away before the deferred click runs.
            MouseDown = false;
            _clickedColumnIndex = columnIndex;
            m_oDropDownButtonShowTimer.Start();
        }
    }

    // ********************************************************************************************

    public class TLColumnColor: TLColumn
    {
        // ====================================================================================================

        public TLColumnColor(string pKey, string pText, int pWidth, bool pVisible, bool pReadOnly) : base(pKey, pText, pWidth, pVisible, pReadOnly)
        {
        }

        // ====================================================================================================

        protected override void DrawCaptionString(Graphics g, Rectangle pRect, string pCaption)
        {
            // The caption must be an integer ARGB value, and int.Parse throws otherwise. For
            // example, "-65536" is 0xFFFF0000, which is opaque red.
            Brush colorBrush = new SolidBrush(Color.FromArgb(int.Parse(pCaption)));

            // Draws a COLOR_SIZE square at the left of the rectangle, vertically centred, and then
            // disposes the brush.
            var colorRect = new Rectangle(pRect.X, pRect.Y + (pRect.Height - TLSubItemColor.COLOR_SIZE) / 2, TLSubItemColor.COLOR_SIZE, TLSubItemColor.COLOR_SIZE);
            g.FillRectangle(colorBrush, colorRect);
            colorBrush.Dispose();
        }
    }
}
