/*
 * A themed WinForms button that paints itself: a rounded or square filled body, an optional square
 * icon and centred text, coloured from the current theme and the button's ActionStyle (Normal,
 * Positive or Destructive). UpdateColors runs whenever the base class sets a new theme and
 * whenever the parent changes. It copies theme colours into the colour properties and private
 * fields, reloads the icon from ImageName and resets the font. OnPaint then picks the live colours
 * from the hover and press flags kept by the base class, through GetBackgroundColor,
 * GetBorderColor and GetForegroundColor. GetPreferredSize sizes the button from a cached text
 * measurement and from DPI-scaled inner sizes, which OnPaint recomputes whenever the drawing DPI
 * differs from the last one seen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class BBButton : BBButtonBase
    {
        /// <summary>
        /// Only UpdateColors reads this, so a change shows after the next theme or parent change.
        /// True fills the body with Theme.ControlFillColor, false with Theme.UIBackgroundColor.
        /// </summary>
        public bool UseControlFillAsBackgroundColor { get; set; } = true;

        /// <summary>
        /// Decides where OnPaint puts the icon. Left and right values also narrow the text area,
        /// but the centre values leave the text area untouched.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleLeft;

        /// <summary>
        /// Unscaled sizes. UpdateSizes derives _cornerRadius, _borderWidth and _margin from them
        /// for the DPI of the Graphics being painted.
        /// </summary>
        private const int DEFAULT_CORNER_RADIUS = 3;
        private const int DEFAULT_BORDER_WIDTH = 1;
        private const int DEFAULT_MARGIN = 3;
        /// <summary>
        /// The DPI the current scaled sizes belong to. It starts at 96, so the first paint at any
        /// other DPI triggers UpdateSizes.
        /// </summary>
        private float _currentCalculatedDpi = 96f;

        private int _cornerRadius = DEFAULT_CORNER_RADIUS;
        private int _borderWidth = DEFAULT_BORDER_WIDTH;
        private int _margin = DEFAULT_MARGIN;
        /// <summary>
        /// When true (the constructor sets it), GetPreferredSize lets the height grow until the
        /// icon plus its margins fits.
        /// </summary>
        protected bool _canResizeHeightToFitImage;

        /// <summary>
        /// These hold placeholders until UpdateColors assigns theme colours. A pressed Positive or
        /// Destructive button swaps roles: the border colour becomes the base of the fill and the
        /// background colour becomes the border.
        /// </summary>
        private Color _positiveBackgroundColor = Color.Green;
        private Color _positiveBorderColor = Color.DarkGreen;
        private Color _positiveForeColor = Color.Black;

        private Color _destructiveBackgroundColor = Color.Red;
        private Color _destructiveBorderColor = Color.DarkRed;
        private Color _destructiveForeColor = Color.Black;
        private string _imageName;
        /// <summary>
        /// Text measured with TextRenderer in the current Font. GetPreferredSize reads this instead
        /// of measuring on every layout pass.
        /// </summary>
        private SizeF _textSize;

        private IContainer components;

        public BBButton()
        {
            // By this point the base constructor has already run UpdateColors (when a theme
            // exists), while ImageName was still null.
            _canResizeHeightToFitImage = true;

            InitConttrols();

            InitializeComponent();
            // Measures the text even if UpdateColors never set Font, so _textSize is valid before
            // the first layout.
            CacheTextSize();
        }

        /// <summary>
        /// A value set here lasts only until OnPaint sees a new DPI, because UpdateSizes then
        /// recomputes _cornerRadius from DEFAULT_CORNER_RADIUS.
        /// </summary>
        public int CornerRadius
        {
            get => _cornerRadius;
            set => _cornerRadius = value;
        }

        private void InitConttrols()
        {
            ActionStyle = ActionStyle.Normal;
            TextImageRelation = TextImageRelation.ImageAboveText;
        }
      

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActionStyle ActionStyle { get; set; }

        /// <summary>
        /// Setting the same name does nothing. If no theme is set yet, UpdateColors loads the image
        /// later, and it reloads the image from this name on every theme change.
        /// </summary>
        public string ImageName
        {
            get => _imageName;
            set
            {
                if (_imageName == value)
                    return;

                _imageName = value;

                if (Theme != null)
                    Image = Theme.Images.GetImageFromName(_imageName);
            }
        }

        /// <summary>
        /// The setter is private, so from outside the icon is chosen by name through ImageName and
        /// stays in step with the theme.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image Image
        {
            get => base.Image;
            private set => base.Image = value;
        }

        protected override void UpdateColors()
        {
            // BackColor mirrors the parent so that the area outside the rounded corners blends in.
            // The body itself is filled with BackgroundColor.
            BackColor = Parent?.BackColor ?? Color.Transparent;
            BackgroundColor = UseControlFillAsBackgroundColor
                ? Theme.ControlFillColor
                : Theme.UIBackgroundColor;
            ForeColor = Theme.PrimaryTextColor;
            InteractionTintColor = Theme.ItemTintColor;
            BorderColor = Theme.ControlOutlineColor;
            FocusedBorderColor = Theme.ItemFocusedColor;

            _positiveBackgroundColor = Theme.LightGreenColor;
            _positiveBorderColor = Theme.GreenColor;
            _positiveForeColor = Theme.BlackColor;

            _destructiveBackgroundColor = Theme.LightRedColor;
            _destructiveBorderColor = Theme.RedColor;
            // Destructive text is white on the light red fill, while positive text is black.
            _destructiveForeColor = Theme.WhiteColor;

            if (!string.IsNullOrEmpty(ImageName))
                Image = Theme.Images.GetImageFromName(ImageName);

            // The assignment goes through BBButton.Font, which re-measures the text, so the
            // preferred size follows the theme font.
            Font = Theme.FontFactory.CreateBodyFont();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackgroundColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color InteractionTintColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color FocusedBorderColor { get; set; }


        /// <summary>
        /// Always MiddleCenter. OnPaint passes it to ExtendedGraphics.DrawText.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ContentAlignment TextAlign => ContentAlignment.MiddleCenter;


        /// <summary>
        /// This is declared with new, so only assignments through a BBButton reference refresh
        /// _textSize. Setting Font through a base-type reference skips CacheTextSize.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font Font
        {
            get => base.Font;
            set
            {
                base.Font = value;
                CacheTextSize();
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [RefreshProperties(RefreshProperties.All)]
        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                CacheTextSize();
            }
        }


        /// <summary>
        /// Only makes the border fully transparent. A focused button still draws
        /// FocusedBorderColor.
        /// </summary>
        [Description("Whether the border is visible.")]
        [Category("Appearance")]
        [DefaultValue(false)]
        [Browsable(true)]
        public bool Borderless { get; set; }

        /// <summary>
        /// Example: with Margin 3 on each side, Padding 0, text 40x15, _margin 3 and a 16-pixel
        /// icon, the width is 3+40+3=46, then +6 for the margins gives 52, +16 for the icon and +3
        /// for the icon-to-text gap gives 71. The height is 3+15+3+6=27, then the icon rule gives
        /// max(27, 3+6+16+3)=28.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Include margins, paddings, text, and then margins one more time.
            // Top-level margins are included to place the button properly when placed in a panel or sizer.
            // I manually add on other margins (_margin, and the image) to pad the button.

            float width = Margin.Left + Padding.Left +
                          _textSize.Width +
                          Padding.Right + Margin.Right;

            float height = Margin.Top + Padding.Top +
                           _textSize.Height +
                           Padding.Bottom + Margin.Bottom;

            // Margins
            width = _margin + width + _margin;
            height = _margin + height + _margin;

            // Space for the icon
            if (Image != null)
            {
                // The icon is treated as a square with a side of FormsUtil.ImageScalingSize.Width,
                // both here and in OnPaint.
                int imgHeight = FormsUtil.ImageScalingSize.Width;

                width += imgHeight;
                // The gap between icon and text is added only when the measured text has a width.
                if (_textSize.Width > 0)
                    width += _margin;

                if (_canResizeHeightToFitImage)
                    height = Math.Max(height, Margin.Top + Padding.Top + _margin * 2 +
                                              imgHeight + Padding.Bottom + Margin.Bottom);
            }

            // int.MaxValue means unconstrained. Any other proposed value acts as a minimum, so the
            // result never shrinks below it.
            if (proposedSize.Width != int.MaxValue)
                width = Math.Max(proposedSize.Width, width);
            if (proposedSize.Height != int.MaxValue)
                height = Math.Max(proposedSize.Height, height);

            return Size.Round(new SizeF((float)width, (float)height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Rescales the corner radius, border width and margin once per DPI change rather than
            // on every paint.
            if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
                UpdateSizes(e.Graphics.DpiX);

            // Re-syncs with the parent only on a difference, so BackColor is not reassigned on
            // every paint.
            if ((Parent?.BackColor ?? Color.Transparent) != BackColor)
                BackColor = Parent?.BackColor ?? Color.Transparent;

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // The clear paints the corners outside the rounded body in the parent's colour.
            e.Graphics.Clear(BackColor);

            using (var background = new SolidBrush(GetBackgroundColor()))
            using (var border = new Pen(GetBorderColor(), _borderWidth))
            {
                var bounds = new Rectangle(0, 0, Width, Height);
                DrawRectangle(e.Graphics, bounds, _cornerRadius, border, background);

                int startX = Margin.Left;
                // The icon's top edge sits below the outer margin, the padding and the inner
                // margin.
                int startY = Margin.Top + Padding.Top + _margin;
                int imgX = startX + _margin;
                int imgW = 0;

                // Draw the icon
                if (Image != null)
                {
                    int imgSize = FormsUtil.ImageScalingSize.Width;

                    // Position the icon
                    Rectangle imageBounds = default;
                    // Example for a left icon: with Margin.Left 3 and _margin 3, the icon starts
                    // at x=6 and imgX moves to 6+16+3=25, so the text begins after it. A right
                    // icon instead sets imgW so the text stops before it.
                    switch (ImageAlign)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            imageBounds = new Rectangle(imgX, startY, imgSize, imgSize);
                            imgX += imgSize + _margin;
                            break;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            imageBounds = new Rectangle(Width - imgSize - _margin, startY, imgSize, imgSize);
                            imgW = _margin + imgSize;
                            break;
                        // Example: Width 100, Height 40 and a 16-pixel icon give midX 50, midY 20
                        // and half-size 8, so the icon sits at (42,12).
                        case ContentAlignment.MiddleCenter:
                            // Image is centered if it is the only thing on the card. This does not take the text into account. It just centers it in the button.
                            var midX = (int)Math.Round(Width / 2.0);
                            var midY = (int)Math.Round(Height / 2.0);
                            var radious = (int)Math.Round(imgSize / 2.0);
                            imageBounds = new Rectangle(midX - radious, midY - radious, imgSize, imgSize);
                            break;
                        // Centred horizontally at the same top as the other alignments; the text
                        // area is not shifted.
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.BottomCenter:
                            imageBounds = new Rectangle(Width / 2 - imgSize / 2, startY, imgSize, imgSize);
                            break;
                    }

                    var img = Image;
                    // A disabled button draws a faded copy of the icon at the theme's disabled
                    // text opacity.
                    if (!Enabled)
                        img = img.SetImageOpacity((float)UI.Themes.BBTheme.Theme.DisabledTextOpacity);

                    e.Graphics.DrawImage(img, imageBounds);
                    // Only the derived faded copy is disposed; the control's own Image is kept.
                    if (!ReferenceEquals(img, Image))
                        img.Dispose();
                }

                // Draw the text
                var textLocation = new Point(imgX, 0);
                // Continuing the left-icon example with Width 100: 100-25-3-0 gives a
                // 72-pixel-wide text area spanning the full height.
                var textSize = new Size(Width - imgX - _margin - imgW, Height);
                var textBounds = new Rectangle(textLocation, textSize);
                var textColor = GetForegroundColor();

                ExtendedGraphics.DrawText(e.Graphics, Text, textBounds, Font, textColor, TextAlign, true, true);
            }
        }

        protected virtual void DrawRectangle(Graphics g, Rectangle pBounds, int pCornerRadius, Pen pPen,
            Brush pFillBrush)
        {
            // With radius zero, only the fill is drawn, on bounds grown by one pixel on each side.
            // The pen is unused, so no border appears.
            if (pCornerRadius == 0)
            {
                pBounds.Inflate(1, 1);
                g.FillRectangle(pFillBrush, pBounds);
            }
            else
            {
                ExtendedGraphics.DrawRoundedRectangleWithFill(g, pBounds, pCornerRadius, pPen, pFillBrush, true);
            }
        }

        /// <summary>
        /// Pressed beats hover. Pressed blends with the tint at Theme.PressedOpacity, and hover
        /// blends the resting fill at Theme.HoverOpacity.
        /// </summary>
        protected virtual Color GetBackgroundColor()
        {
            switch (ActionStyle)
            {
                case ActionStyle.Normal:
                    // A pressed Normal button blends from Theme.RecessedUIColor instead of from
                    // BackgroundColor.
                    if (_isMouseDown)
                        return ExtendedGraphics.CalculateColorBlend(Theme.RecessedUIColor, InteractionTintColor,
                            Theme.PressedOpacity);
                    if (_isMouseOver)
                        return ExtendedGraphics.CalculateColorBlend(BackgroundColor, InteractionTintColor,
                            Theme.HoverOpacity);
                    return BackgroundColor;
                case ActionStyle.Positive:
                    if (_isMouseDown)
                        return ExtendedGraphics.CalculateColorBlend(_positiveBorderColor, InteractionTintColor,
                            Theme.PressedOpacity);
                    if (_isMouseOver)
                        return ExtendedGraphics.CalculateColorBlend(_positiveBackgroundColor, InteractionTintColor,
                            Theme.HoverOpacity);
                    return _positiveBackgroundColor;
                case ActionStyle.Destructive:
                    if (_isMouseDown)
                        return ExtendedGraphics.CalculateColorBlend(_destructiveBorderColor, InteractionTintColor,
                            Theme.PressedOpacity);
                    if (_isMouseOver)
                        return ExtendedGraphics.CalculateColorBlend(_destructiveBackgroundColor, InteractionTintColor,
                            Theme.HoverOpacity);
                    return _destructiveBackgroundColor;
            }

            // Reached only for an ActionStyle value outside the three handled ones. The same holds
            // for the border and text colours.
            throw new ArgumentOutOfRangeException();
        }

        protected virtual Color GetBorderColor()
        {
            // Focus is checked first, so it wins over Borderless and over the disabled colour.
            if (Focused)
                return FocusedBorderColor;

            if (Borderless)
                return Color.FromArgb(0, Color.Black);

            switch (ActionStyle)
            {
                case ActionStyle.Normal:
                    if (Enabled)
                        return BorderColor;
                    return Theme.DisabledColor;
                case ActionStyle.Positive:
                    if (!Enabled)
                        return Theme.DisabledColor;
                    // While pressed, the border takes the light background colour, inverting the
                    // resting look.
                    if (!_isMouseDown)
                        return _positiveBorderColor;
                    return _positiveBackgroundColor;
                case ActionStyle.Destructive:
                    if (!Enabled)
                        return Theme.DisabledColor;
                    if (!_isMouseDown)
                        return _destructiveBorderColor;
                    return _destructiveBackgroundColor;
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Every style shows disabled text in Theme.DisabledColor.
        /// </summary>
        private Color GetForegroundColor()
        {
            switch (ActionStyle)
            {
                case ActionStyle.Normal:
                    if (!Enabled)
                        return Theme.DisabledColor;
                    return ForeColor;
                case ActionStyle.Positive:
                    if (!Enabled)
                        return Theme.DisabledColor;
                    return _positiveForeColor;
                case ActionStyle.Destructive:
                    if (!Enabled)
                        return Theme.DisabledColor;
                    return _destructiveForeColor;
            }

            throw new ArgumentOutOfRangeException();
        }

        private void UpdateSizes(float pNewDpi)
        {
            // All three sizes are recomputed from the DEFAULT_ constants, never from their current
            // values, so repeated DPI changes do not compound.
            _cornerRadius = ExtendedGraphics.DPIScaling(DEFAULT_CORNER_RADIUS, pNewDpi);
            _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, pNewDpi);
            _margin = ExtendedGraphics.DPIScaling(DEFAULT_MARGIN, pNewDpi);
            // Recording the DPI last makes the OnPaint comparison stop triggering until the DPI
            // changes again.
            _currentCalculatedDpi = pNewDpi;
        }

        private void CacheTextSize()
        {
            _textSize = TextRenderer.MeasureText(Text, Font);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container created by InitializeComponent.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
