/*
 * Tab control that paints its own tabs as a centred strip of text segments straddling the top of a
 * rounded border, and handles the mouse itself to track hover, press and selection. Each tab is
 * its text width plus a buffer on both sides, and GetMouseOverTabIndex repeats the centred layout
 * OnPaint draws, so hit tests match what is shown. Mouse handlers store the tab under the cursor
 * and a pressed flag; GetFillColor combines that state with SelectedIndex into a tint blended from
 * the theme's opacities, and a mouse up after a press selects the pressed tab. Colours follow the
 * global BBTheme theme, the background follows the parent's back colour, and pixel sizes are
 * rescaled when the painting DPI changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class BBDialogTabControl : TabControl
    {
        private float _currentCalculatedDpi = 96f;
        /// <summary>
        /// Index of the tab under the cursor, or -1 when none; OnMouseUp selects it if a press is
        /// still pending.
        /// </summary>
        private int _mouseTabIndex = - 1;
        private bool _isMouseOver;
        private bool _isMouseDown;
        private ITheme _theme;
        private int _textBufferSize = DEFAULT_TEXT_BUFFER;
        private int _cornerRadius = DEFAULT_CORNER_RADIUS;
        private int _borderWidth = DEFAULT_BORDER_WIDTH;
        private int _tabHeight = DEFAULT_TAB_HEIGHT;
        private IContainer components;

        private const int DEFAULT_TEXT_BUFFER = 8;
        private const int DEFAULT_CORNER_RADIUS = 3;
        private const int DEFAULT_BORDER_WIDTH = 1;
        private const int DEFAULT_TAB_HEIGHT = 24;
        
        private const int WM_NCHITTEST = 0x0084;
        private const int HTCLIENT = 1;

        public BBDialogTabControl()
        {
            // UserMouse makes the control process the mouse itself, so tabs are selected through
            // OnMouseUp.
            SetStyle(ControlStyles.UserPaint | ControlStyles.UserMouse | ControlStyles.OptimizedDoubleBuffer, true);
            
            UpdateToCurrentTheme();
            InitializeComponent();

            // change theme when the application's theme changes
            BBTheme.ThemeChanged += OnThemeChanged;
        }

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            // Keeps the background in step with the parent, since tabs are drawn over the parent
            // colour rather than a theme colour.
            BackgroundColor = Parent.BackColor;
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get => _theme;

            set
            {
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        private void UpdateColors()
        {
            if (_theme != null)
            {
                // Without a parent, as during construction, both colours fall back to transparent
                // until the parent colour is picked up in OnParentBackColorChanged or OnPaint.
                BackColor = Parent?.BackColor ?? Color.Transparent;
                BackgroundColor = Parent?.BackColor ?? Color.Transparent;
                ForeColor = _theme.PrimaryTextColor;
                TabBorderColor = _theme.ControlOutlineColor;
                InteractionTintColor = _theme.ItemTintColor;
                FocusedBorderColor = _theme.ItemFocusedColor;
                BorderColor = _theme.RecessedUIColor;
                Font = _theme.FontFactory.CreateBodyFont();
            }
        }

        /// <summary>
        /// Font, BackColor and ForeColor are set from the theme, so they are hidden from designer
        /// serialization.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get => base.Font;
            set => base.Font = value;
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

        /// <summary>
        /// Hidden from the designer because layout and painting here use text widths and
        /// _tabHeight, not ItemSize.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Size ItemSize
        {
            get => base.ItemSize;
            set => base.ItemSize = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackgroundColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TabBorderColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color InteractionTintColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color FocusedBorderColor { get; set; }

        //HACK - tab hit tests were broken for single rows of tabs about 850 pixels into the second dpi monitor.
        // handling the window messages avoids this issue
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCHITTEST)
            {
                // The lParam of WM_NCHITTEST holds the screen position, x in the low word,
                // sign-extended through short so positions left of zero stay negative, and y in
                // the high word.
                int lParam = unchecked((int)m.LParam.ToInt64());
                int x = (int) (short) (lParam & 0xFFFF);
                int y = (int) (lParam & 0xFFFF0000)>>16;
                Point point = PointToClient(new Point(x, y));

                // Only the tab band is handled here: over a tab the result is HTCLIENT so mouse
                // messages reach the control, elsewhere in the band it is zero (HTNOWHERE), and
                // returning skips the default hit test; points below the band go to the base
                // handler.
                if (point.Y >= 0 && point.Y <= _tabHeight)
                {
                    if (GetMouseOverTabIndex(point) != -1)
                    {
                        m.Result = new IntPtr(HTCLIENT);
                    }
                    else
                    {
                        m.Result = IntPtr.Zero;
                    }
                    return;
                }
            }

            base.WndProc(ref m);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = GetMouseOverTabIndex(e.Location);
            if (index != -1)
            {
                // Pressing outside every tab changes nothing, so a later mouse up selects nothing.
                _mouseTabIndex = index;
                _isMouseDown = true;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_isMouseDown)
            {
                _isMouseDown = false;
                // Selects the pressed tab; moving onto another tab before release clears the
                // pressed flag in OnMouseMove and so cancels the selection.
                SelectedIndex = _mouseTabIndex;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _isMouseDown = false;
            _isMouseOver = false;
            _mouseTabIndex = -1;
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            var currentMouseTabIndex = GetMouseOverTabIndex(e.Location);
            // Repaints only when the tab under the cursor changes.
            if (currentMouseTabIndex != _mouseTabIndex)
            {
                _mouseTabIndex = currentMouseTabIndex;
                _isMouseOver = currentMouseTabIndex != -1;
                _isMouseDown = false;
                Invalidate();
            }
        }

        private int GetMouseOverTabIndex(Point pPoint)
        {
            // get the tab index at a specific point
            if (pPoint.Y <= _tabHeight)
            {
                // Total strip width: each tab is its text width plus the buffer on both sides.
                int offset = TabPages.Cast<TabPage>().Sum(item => TextRenderer.MeasureText(item.Text, Font).Width + _textBufferSize * 2);
                // The strip is centred: Width 300 with texts 40 and 60 wide and buffer 8 gives a
                // total of 132, tab 0 spanning 84 to 140 and tab 1 140 to 216, so x 150 returns 1.
                int currentOffset = (Width - offset) / 2;
                for (int i = 0; i < TabCount; i++)
                {
                    int textWidth = TextRenderer.MeasureText(TabPages[i].Text, Font).Width;
                    int rightBound = currentOffset + textWidth + _textBufferSize * 2;
                    if (pPoint.X >= currentOffset && pPoint.X < rightBound)
                    {
                        return i;
                    }

                    // The right bound is exclusive, so a point on a shared edge belongs to the
                    // later tab.
                    currentOffset = rightBound;
                }
            }

            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                UpdateSizes(e.Graphics.DpiX);
            }

            // The parent colour is also picked up on each paint, so the cleared background matches
            // the parent.
            if ((Parent?.BackColor ?? Color.Transparent) != BackgroundColor)
            {
                BackgroundColor = Parent?.BackColor ?? Color.Transparent;
            }

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            e.Graphics.Clear(this.BackgroundColor);

            // We need to keep track of the tabs inside the clicky area
            int offset = TabPages.Cast<TabPage>().Sum(item => TextRenderer.MeasureText(item.Text, Font).Width + _textBufferSize * 2);
            int currentOffset = (Width - offset) / 2;
            // The cleared area is one buffer wider than the strip on each side and covers the
            // whole tab height.
            Rectangle tabArea = new Rectangle(currentOffset - _textBufferSize, 0, offset + _textBufferSize * 2, _tabHeight);
            //Draw the outline
            DrawControlBorder(e.Graphics, tabArea);

            // startOffset keeps the strip's left edge for the outline drawn after the loop, since
            // currentOffset advances per tab.
            int startOffset = currentOffset;
            using (Pen borderPen = new Pen(TabBorderColor, _borderWidth))
            {
                for (int i = 0; i < TabCount; i++)
                {
                    TabPage currentPage = TabPages[i];
                    int textWidth = TextRenderer.MeasureText(currentPage.Text, Font).Width;
                    //fill item
                    DrawTabFill(e.Graphics, currentOffset, textWidth, i);
                    // draw text 
                    DrawText(e.Graphics, currentOffset, textWidth, currentPage.Text);
                    // draw item border
                    if (i != 0)
                    {
                        // Separators sit on the left edge of every tab after the first, from y 1
                        // to the band height minus the border width, so they stay inside the
                        // outline.
                        e.Graphics.DrawLine(borderPen, currentOffset, 1, currentOffset, _tabHeight - _borderWidth);
                    }
                    
                    // move to the next segments offset
                    currentOffset += textWidth + _textBufferSize * 2;
                }

                // The outline around the whole strip is drawn last so it lies over the tab fills
                // and separators.
                var tabDollForClickTest = new Rectangle(startOffset, 0, offset, _tabHeight);

                using (Brush brush = new SolidBrush(Color.Transparent))
                {
                    ExtendedGraphics.DrawRoundedRectangleWithFill(e.Graphics, tabDollForClickTest, _cornerRadius, borderPen, brush, true);
                }
            }
        }

        private void DrawText(Graphics g, int pCurrentOffset, int pTextWidth, string pText)
        {
            Color currentTextColor = GetTextColor();
            Rectangle textBounds = new Rectangle(pCurrentOffset, 0, pTextWidth + _textBufferSize * 2, _tabHeight);
            TextRenderer.DrawText(g, pText, Font, textBounds, currentTextColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private void DrawTabFill(Graphics g, int pCurrentOffset, int pTextWidth, int pIndex)
        {
            Color itemFillColor = GetFillColor(pIndex);
            // Unselected, idle tabs get the background colour and need no fill, because the area
            // was already cleared to it.
            if (itemFillColor != BackgroundColor)
            {
                using (Brush fillBrush = new SolidBrush(itemFillColor))
                {
                    // The first tab gets rounded left corners and the last rounded right corners;
                    // with a single tab only the first-tab shape is used.
                    if (pIndex == 0)
                    {
                        DrawFirstItemFill(g, new Rectangle(pCurrentOffset, 0, pTextWidth + _textBufferSize * 2, _tabHeight), fillBrush);
                    }
                    else if (pIndex == TabCount - 1)
                    {
                        DrawLastItemFill(g, new Rectangle(pCurrentOffset, 0, pTextWidth + _textBufferSize * 2, _tabHeight), fillBrush);
                    }
                    else
                    {
                        g.FillRectangle(fillBrush, new Rectangle(pCurrentOffset, 0, pTextWidth + _textBufferSize * 2, _tabHeight));
                    }
                }
            }
        }

        private void DrawControlBorder(Graphics g, Rectangle pTabArea)
        {
            using (Brush backgroundBrush = new SolidBrush(BackgroundColor))
            {
                using (var borderPen = new Pen(BorderColor, _borderWidth))
                {
                    
                    // The body outline starts at half the tab height, so the strip straddles its
                    // top edge; filling the tab area afterwards hides the outline behind the tabs.
                    ExtendedGraphics.DrawRoundedRectangleWithFill(g, new Rectangle(0, _tabHeight / 2, Width, Height - _tabHeight / 2), _cornerRadius, borderPen, Brushes.Transparent, true);
                    g.FillRectangle(backgroundBrush, pTabArea);
                }
            }
        }
        
        private void DrawFirstItemFill(Graphics g, Rectangle pBounds, Brush pBrush)
        {
            using (var path = new GraphicsPath())
            {
                // The arcs use _cornerRadius as their diameter; 180 to 270 degrees is the top-left
                // corner and 90 to 180 the bottom-left.
                path.AddArc(pBounds.X, pBounds.Y, _cornerRadius, _cornerRadius, 180, 90);
                path.AddLine(pBounds.X, pBounds.Y, pBounds.X + pBounds.Width, pBounds.Y);
                path.AddLine(pBounds.X + pBounds.Width, pBounds.Y, pBounds.X + pBounds.Width, pBounds.Y + pBounds.Height);
                path.AddLine(pBounds.X, pBounds.Y + pBounds.Height, pBounds.X + pBounds.Width, pBounds.Y + pBounds.Height);
                path.AddArc(pBounds.X, pBounds.Y + pBounds.Height - _cornerRadius, _cornerRadius, _cornerRadius, 90, 90);
                path.CloseAllFigures();

                g.FillPath(pBrush, path);
            }
        }

        private void DrawLastItemFill(Graphics g, Rectangle pBounds, Brush pBrush)
        {
            using (var path = new GraphicsPath())
            {
                path.AddLine(pBounds.X, pBounds.Y, pBounds.X + pBounds.Width, pBounds.Y);
                // 270 to 360 degrees rounds the top-right corner and 0 to 90 the bottom-right.
                path.AddArc(pBounds.X + pBounds.Width - _cornerRadius, pBounds.Y, _cornerRadius, _cornerRadius, 270, 90);
                path.AddArc(pBounds.X + pBounds.Width - _cornerRadius, pBounds.Y + pBounds.Height - _cornerRadius, _cornerRadius, _cornerRadius, 0, 90);
                path.AddLine(pBounds.X + pBounds.Width, pBounds.Y + pBounds.Height, pBounds.X, pBounds.Y + pBounds.Height);
                path.AddLine(pBounds.X, pBounds.Y, pBounds.X, pBounds.Y + pBounds.Height);
                path.CloseAllFigures();

                g.FillPath(pBrush, path);
            }
        }

        private void UpdateSizes(float pNewDpi)
        {
            // All four sizes are rescaled together from their defaults and the DPI is recorded, so
            // OnPaint rescales only after a DPI change.
            _textBufferSize = ExtendedGraphics.DPIScaling(DEFAULT_TEXT_BUFFER, pNewDpi);
            _cornerRadius = ExtendedGraphics.DPIScaling(DEFAULT_CORNER_RADIUS, pNewDpi);
            _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, pNewDpi);
            _tabHeight = ExtendedGraphics.DPIScaling(DEFAULT_TAB_HEIGHT, pNewDpi);
            _currentCalculatedDpi = pNewDpi;
        }

        private Color GetFillColor(int pTabIndex)
        {
            // Precedence: the selected tab blends with a selected opacity (pressed, then hover,
            // then plain), the tab under the cursor with the pressed or hover opacity, and any
            // other tab keeps the background.
            if (pTabIndex == SelectedIndex)
            {
                if (pTabIndex == _mouseTabIndex)
                {
                    if (_isMouseDown)
                    {
                        return ExtendedGraphics.CalculateColorBlend(BackgroundColor, InteractionTintColor, Theme.SelectedPressedOpacity);
                    }

                    if (_isMouseOver)
                    {
                        return ExtendedGraphics.CalculateColorBlend(BackgroundColor, InteractionTintColor, Theme.SelectedHoverOpacity);
                    }
                }

                // A selected tab is tinted even when the mouse is elsewhere.
                return ExtendedGraphics.CalculateColorBlend(BackgroundColor, InteractionTintColor, Theme.SelectedOpacity);
            }

            if (pTabIndex == _mouseTabIndex)
            {
                if (_isMouseDown)
                {
                    return ExtendedGraphics.CalculateColorBlend(BackgroundColor, InteractionTintColor, Theme.PressedOpacity);
                }

                if (_isMouseOver)
                {
                    return ExtendedGraphics.CalculateColorBlend(BackgroundColor, InteractionTintColor, Theme.HoverOpacity);
                }
            }
            
            return BackgroundColor;
        }

        private Color GetTextColor()
        {
            if (!Enabled)
            {
                // A disabled control draws every tab's text in the theme's disabled colour.
                return _theme.DisabledColor;
            }

            return ForeColor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= OnThemeChanged;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
