/*
 * Draws a theme-aware checkbox by hand: it fills the background, draws a rounded box with a check
 * image or a dash, and then draws the text to its right. Colors and font come from the current
 * BBTheme theme when the control is built and again whenever the static ThemeChanged event fires.
 * Mouse enter, leave, down and up handlers track hover and press flags and repaint, and OnPaint
 * picks the box's fill and border colors from those flags and from the Enabled and Focused states.
 * An optional ICommand runs on click and keeps Enabled in step with its CanExecute result. Box
 * size, text gap, corner radius and border width are recomputed in OnPaint whenever the drawing
 * DPI changes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Controls;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;
using InputCommand = System.Windows.Input.ICommand;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// An extended, theme-able CheckBox that is modeled after the standard checkbox input to keep the same look and feel
    /// </summary>
    public class BBCheckBox : CheckBox, ITransparentBackgroundControl
	{
		#region ** ctors

        public BBCheckBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // The theme is applied before a parent exists, so UpdateColors takes BackColor from
            // the theme's UIBackgroundColor; OnPaint later replaces it with the parent's color.
            UpdateToCurrentTheme();

			InitializeComponent();

            // This runs after the theme has set the font, so the auto-sized control is measured
            // with the themed font.
            AutoSize = true;

            // The subscription is removed in Dispose, so the static ThemeChanged event does not
            // keep this control reachable after disposal.
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
		}

        private void BBTheme_ThemeChanged(object sender, System.EventArgs args)
        {
            // The Theme setter ignores a value equal to the current theme, so if BBTheme.Theme
            // still equals it, no colors are reapplied and nothing is repainted.
            UpdateToCurrentTheme();
        }

		#endregion

		#region ** constants

        /// <summary>
        /// These defaults are pixel sizes at 96 DPI; UpdateSizes scales each one to the DPI of the
        /// current Graphics.
        /// </summary>
        public const int DEFAULT_CHECKBOX_SIZE = 15;
        private const int DEFAULT_CHECKBOX_TEXT_BUFFER = 2;
        public const int DEFAULT_CHECKBOX_CORNER_RADIUS = 3;
        public const int DEFAULT_CHECKBOX_BORDER_WIDTH = 1;  
        
		#endregion

		#region ** fields


        /// <summary>
        /// Starting at 96 means the size fields below begin at their unscaled defaults, and the
        /// first paint at any other DPI rescales them.
        /// </summary>
        private float _currentCalculatedDpi = 96f;
        private int _checkboxSize = DEFAULT_CHECKBOX_SIZE;
        /// <summary>
        /// The tooltip is owned by this control and is disposed in Dispose.
        /// </summary>
        private BBToolTip _toolTip = new BBToolTip();
        private int _textBufferSize = DEFAULT_CHECKBOX_TEXT_BUFFER;
        private int _cornerRadius = DEFAULT_CHECKBOX_CORNER_RADIUS;
        private int _borderWidth = DEFAULT_CHECKBOX_BORDER_WIDTH;
        private InputCommand _command;
        private ITheme _theme;
        private bool _isMouseOver;
        private bool _isMouseDown;
        private IContainer components;


        #endregion

        #region ** properties

        /// <summary>
        /// The <see cref="InputCommand"/> associated with the checkbox. This command will be triggered on
        /// click events. The control's enabled state will also respect this command
        /// and become enabled/disabled depending on the command's <see cref="InputCommand.CanExecute"/> value
        /// </summary>
        [Bindable(BindableSupport.No, BindingDirection.OneWay)]
        public InputCommand Command
        {
            get { return _command; }
            set
            {
                // Assigning the same command again is ignored, so its CanExecuteChanged handler is
                // never attached twice.
                if (!Equals(value, _command))
                {
                    if (_command != null)
                    {
                        // The old command is detached first so it stops changing this control's
                        // Enabled state.
                        _command.CanExecuteChanged -= _command_CanExecuteChanged;
                    }

                    _command = value;
                    if (_command != null)
                    {
                        _command.CanExecuteChanged += _command_CanExecuteChanged;

                        // Set state without re-triggering the command
                        Enabled = _command.CanExecute(CommandParameter);
                    }
                    else
                    {
                        // With no command the control is always re-enabled, even if a previous
                        // command had disabled it.
                        Enabled = true;
                    }
                }
            }
        }

        private void _command_CanExecuteChanged(object sender, System.EventArgs e)
        {
            // CanExecute is re-evaluated with the current CommandParameter, so change the
            // parameter before the command raises CanExecuteChanged.
            Enabled = _command.CanExecute(CommandParameter);
        }

        /// <summary>
        /// The parameter that <see cref="InputCommand"/> will use as a parameter for <see cref="InputCommand.CanExecute"/> and <see cref="InputCommand.Execute"/> calls.
        /// </summary>
        public object CommandParameter
        {
            get; set;
        }

        protected override void OnClick(System.EventArgs e)
        {
            // base.OnClick runs first, so Click handlers run before the command executes.
            base.OnClick(e);

            if (_command != null)
            {
                _command.Execute(CommandParameter);
            }
        }


        /// <summary>
        /// Apply a theme defined colors and text rendering properties to the checkbox
        /// Users can override values after setting a theme, but Theme Color values will take priority on theme change
        /// </summary>
        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        // AutoSize is defaulted to true on this control to ensure the checkbox text is properly centered and respects the minimum height of the check box text
        [DefaultValue(true)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new bool AutoSize
        {
            // Declaring DefaultValue(true) means the designer writes no AutoSize line while the
            // value stays true, which matches the constructor's setting.
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                // Assigning an equal theme does nothing; this is what lets ThemeChanged skip work
                // when the theme is unchanged.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);
            // Both a parent change and an explicit UpdateBackground call hand the control and its
            // current theme to the same helper.
            WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
        }

        public void UpdateBackground()
        {
            WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
        }

        private void UpdateColors()
        {
            if (_theme != null)
            {
                // A parent's BackColor takes priority over the theme background, so the control
                // blends into whatever container holds it.
                BackColor = Parent?.BackColor ?? _theme.UIBackgroundColor;
                InteractionTintColor = _theme.ItemTintColor;
                ForeColor = _theme.PrimaryTextColor;

                BorderColor = _theme.ControlOutlineColor;
                FocusedBorderColor = _theme.ItemFocusedColor;

                // A new body font is requested from the theme's font factory on every theme
                // change, replacing any font set before.
                Font = _theme.FontFactory.CreateBodyFont();
            }
        }

        /// <summary>
        /// These overrides exist for their attributes: the property grid refreshes all properties
        /// when one changes, and Hidden keeps theme-driven values out of designer-generated code.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }
        

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush BackgroundBrush { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color FocusedBorderColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color InteractionTintColor { get; set; }

        /// <summary>
        /// When true, the box becomes a Height by Height square at the left edge, and the text
        /// starts after it instead of after the fixed box size.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ScaleCheckboxToControlHeight { get; set; }

        #endregion

        #region ** methods

        protected override void OnMouseEnter(System.EventArgs e)
        {
            _isMouseOver = true;
            base.OnMouseEnter(e);
            Invalidate();
        }
        protected override void OnMouseLeave(System.EventArgs e)
        {
            _isMouseOver = false;
            // The press flag is also cleared on leave, so a press that is dragged outside the
            // control is not left drawn as pressed.
            _isMouseDown = false;
            base.OnMouseLeave(e);
            Invalidate();
        }
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            _isMouseDown = true;
            base.OnMouseDown(mevent);
            Invalidate();
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            _isMouseDown = false;
            base.OnMouseUp(mevent);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Check for DPI change and rescale if needed
            if (System.Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                // UpdateSizes records the new DPI, so the rescale runs once per DPI change and not
                // on every paint.
                UpdateSizes(e.Graphics.DpiX);
            }

            if ((Parent?.BackColor ?? Color.Transparent) != BackColor)
            {
                // BackColor is kept in sync with the parent on every paint, so the control follows
                // a container whose color changes later; with no parent it becomes Transparent.
                BackColor = Parent?.BackColor ?? Color.Transparent;
            }

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            // Only a fully opaque BackColor is used to clear; for any partly transparent color,
            // including Transparent, the theme's UIBackgroundColor is used instead.
            e.Graphics.Clear(BackColor.A == 255 ? BackColor : _theme.UIBackgroundColor);

            DrawCheckBox(e.Graphics);
            DrawText(e.Graphics);
        }

        private void DrawCheckBox(Graphics g)
        {
            Color fill = CalculateFillColor();
            Color border = CalculateBorderColor();

            using (var fillBrush = new SolidBrush(fill))
            using (var borderPen = new Pen(border, _borderWidth))
            {
                // The box is centered vertically: a Height of 21 with a box of 15 gives an offset
                // of 3, and a Height of 10 gives -2, which Max clamps to 0.
                int yOffset = System.Math.Max(0, (Height - _checkboxSize) / 2);
                Rectangle checkBoxArea = ScaleCheckboxToControlHeight
                    ? new Rectangle(0, 0, Height, Height)
                    : new Rectangle(0, yOffset, _checkboxSize, _checkboxSize);
                

                g.DrawRoundedRectangleWithFill(checkBoxArea, _cornerRadius, borderPen, fillBrush, true);

                // The dash is drawn only when ThreeState is on, so an Indeterminate state with
                // ThreeState off shows an empty box.
                if (CheckState == CheckState.Checked)
                {
                    DrawCheckMark(g, checkBoxArea);
                }
                else if (ThreeState && CheckState == CheckState.Indeterminate)
                {
                    DrawDash(g, checkBoxArea);
                }
            }
        }

        private void DrawCheckMark(Graphics g, Rectangle pCheckboxArea)
        {
            // Shrinking by one pixel on each side keeps the image inside the border: a 15 by 15
            // box at (0, 3) becomes 13 by 13 at (1, 4).
            pCheckboxArea.Inflate(-1, -1);

            var checkMark = Enabled
                ? _theme.Images.CheckMark
                : _theme.Images.CheckMark.SetImageOpacity((float)_theme.DisabledTextOpacity);

            g.DrawImage(checkMark, pCheckboxArea);
            if (!Enabled)
            {
                // Only the image returned by SetImageOpacity is disposed; the theme's own
                // CheckMark image is left for reuse.
                checkMark.Dispose();
            }
        }

        /// <summary>
        /// This method is static, so it reads the icon color from the global BBTheme.Theme and not
        /// from this control's Theme property.
        /// </summary>
        public static void DrawDash(Graphics g, Rectangle pCheckboxArea)
        {
            var dashWidth = FormsUtil.ScaleUIHiRes(8);
            var dashHeight = FormsUtil.ScaleUIHiRes(1);

            // The dash is centered horizontally by placing it half of the leftover width from the
            // box's left edge.
            var checkboxFillArea = new RectangleF(pCheckboxArea.X + (pCheckboxArea.Width - dashWidth) / 2.0f,
            pCheckboxArea.Y + (pCheckboxArea.Width - dashHeight) / 2.0f,
            dashWidth, dashHeight);

            using (var brush = new SolidBrush(BBTheme.Theme.IconColor))
            {
                g.FillRectangle(brush, checkboxFillArea);
            }
        }

        private void DrawText(Graphics g)
        {
            // The text area starts after the box plus the gap: with a 15 pixel box and a gap of 2
            // it starts at x = 17 and is Width - 17 wide.
            Rectangle textRect = ScaleCheckboxToControlHeight
                ? new Rectangle(Height + _textBufferSize, 0, Width - Height - _textBufferSize, Height)
                : new Rectangle(_checkboxSize + _textBufferSize, 0, Width - _checkboxSize - _textBufferSize, Height);

            Color textColor = CalculateTextColor();

            // Text is drawn vertically centered and left-aligned, and AutoEllipsis is passed on to
            // the text drawing helper.
            g.DrawText(Text, textRect, Font, textColor,
                ContentAlignment.MiddleLeft, AutoEllipsis, false);
        }
        
        private Color CalculateTextColor()
        {
            if (!Enabled)
            {
                return Theme.DisabledColor;
            }
            return ForeColor;
        }


        private Color CalculateFillColor()
        {
            // Pressed takes priority over hover, so while the button is held the stronger
            // PressedOpacity tint is used even though the mouse is also over the control.
            if (_isMouseDown)
            {
                return BackColor.CalculateColorBlend(InteractionTintColor, Theme.PressedOpacity);
            }

            return _isMouseOver
                ? BackColor.CalculateColorBlend(InteractionTintColor, Theme.HoverOpacity)
                : BackColor;
        }

        private Color CalculateBorderColor()
        {
            // A disabled box always uses the theme's disabled color, whatever the focus state;
            // otherwise focus selects FocusedBorderColor.
            if (!Enabled) return Theme.DisabledColor;
            return Focused ? FocusedBorderColor : BorderColor;
        }

        private void UpdateSizes(float pNewDpi)
        {
            // Each size is derived from its 96 DPI default and not from its current value, so
            // repeated DPI changes do not compound rounding.
            _checkboxSize = ExtendedGraphics.DPIScaling(DEFAULT_CHECKBOX_SIZE, pNewDpi);
            _textBufferSize = ExtendedGraphics.DPIScaling(DEFAULT_CHECKBOX_TEXT_BUFFER, pNewDpi);
            _cornerRadius = ExtendedGraphics.DPIScaling(DEFAULT_CHECKBOX_CORNER_RADIUS, pNewDpi);
            _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_CHECKBOX_BORDER_WIDTH, pNewDpi);
            _currentCalculatedDpi = pNewDpi;
        }

        public string ToolTipText
        {
            // The text is stored only in the tooltip component, so reading it returns whatever the
            // tooltip holds for this control.
            get { return _toolTip.GetToolTip(this); }
            set { _toolTip.SetToolTip(this, value); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Detaching from the static ThemeChanged event releases the reference that would
                // otherwise keep this control alive after disposal.
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
                _toolTip.Dispose();
                if (_command != null)
                {
                    // The command may live longer than the control, so its handler is detached to
                    // stop it reaching a disposed control.
                    _command.CanExecuteChanged -= _command_CanExecuteChanged;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style initializer; it only suspends and resumes layout and adds no child
        /// components.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
