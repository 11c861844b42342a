/*
 * Draws a themed on/off switch on top of a CheckBox, taking all its colours from BBTheme.Theme and
 * updating them whenever that theme changes. The mouse enter, leave, down and up handlers only set
 * two flags and invalidate. OnPaint then reads those flags together with Checked and Enabled to
 * choose the thumb position and the track and thumb colours. Sizes are stored in fields scaled
 * from the default-DPI constants, and OnPaint recomputes them only when the drawing surface
 * reports a new horizontal DPI. An optional ICommand runs after each click, and its CanExecute
 * result sets Enabled.
 */
using Mirilix.Windows.UI.Themes.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using System.Windows.Input;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Switch control that allows turning a setting on or off.
    /// </summary>
    public class BBSwitch : CheckBox
    {
        #region Fields

        /// <summary>
        /// Height of the switch's track in the default DPI.
        /// </summary>
        private const int DEFAULT_TRACK_HEIGHT = 8;

        /// <summary>
        /// Distance in points between the ends of the switch's track in the
        /// default DPI.
        /// </summary>
        private const int DEFAULT_TRACK_WIDTH = 20;

        /// <summary>
        /// Thumb's diameter in the default DPI.
        /// </summary>
        private const int DEFAULT_THUMB_DIAMETER = 12;

        /// <summary>
        /// Focus border thickness in the default DPI.
        /// </summary>
        private const float DEFAULT_FOCUSED_THICKNESS = 1f;

        /// <summary>
        /// The bound command. The Command setter and Dispose keep its CanExecuteChanged
        /// subscription paired with this field, so replace it only through the property.
        /// </summary>
        private ICommand _command;
        #endregion Fields

        #region Constructor

        public BBSwitch()
        {
            // The theme is applied while Parent is still null, so UpdateColors starts BackColor as
            // Transparent; OnPaint later replaces it with the parent's colour.
            UpdateToCurrentTheme();
            InitializeComponent();

            // Dispose removes this subscription; if it were left attached, the theme event would
            // keep calling into the control after disposal.
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
        }

        private void BBTheme_ThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Hidden since this doesn't work for this control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize
        {
            // Always reports false and ignores assignments, so the switch is never sized to its
            // text and drawing relies on the Width and Height the caller sets.
            get => false; 
            set { }
        }



        /// <summary>
        /// The parameter passed to Command
        /// </summary>
        public object CommandParameter { get; set; }

        /// <summary>
        /// The command to run on click. Control automatically enabled/disabled with CanExecute
        /// </summary>
        [System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.No, System.ComponentModel.BindingDirection.OneWay)]
        public ICommand Command
        {
            get { return _command; }
            set
            {
                // Assigning the same command again does nothing, which keeps the handler from
                // being subscribed twice.
                if (!Equals(value, _command))
                {
                    if (_command != null)
                    {
                        // Detaching from the previous command first stops its later
                        // CanExecuteChanged raises from toggling this control.
                        _command.CanExecuteChanged -= _command_CanExecuteChanged;
                    }

                    _command = value;

                    if (_command != null)
                    {
                        _command.CanExecuteChanged += _command_CanExecuteChanged;
                        // This uses the CommandParameter held at assignment time, so when both are
                        // set in code, set the parameter first.
                        Enabled = _command.CanExecute(CommandParameter);
                    }
                    else
                    {
                        // Removing the command forces Enabled back to true, even if other code had
                        // turned it off.
                        Enabled = true;
                    }
                }
            }
        }

        private void _command_CanExecuteChanged(object sender, EventArgs e)
        {
            // Re-evaluated with whatever CommandParameter holds at the moment the event fires.
            Enabled = _command.CanExecute(CommandParameter);
        }

        protected override void OnClick(EventArgs e)
        {
            // The base handler runs first; for a CheckBox with AutoCheck it flips Checked, so the
            // command sees the new state.
            base.OnClick(e);
            Command?.Execute(CommandParameter);
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                // Setting the same theme again skips recolouring and repainting; a null theme gets
                // through but leaves every colour unchanged, because UpdateColors returns early.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// BackColor and ForeColor are re-declared only to change designer attributes: they show in
        /// the property grid, but Hidden keeps them out of generated code, so the theme values are
        /// not frozen there.
        /// </summary>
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

        private void UpdateColors()
        {
            if (_theme != null)
            {
                // The background is copied from the parent so the area cleared in OnPaint blends
                // with the container; the other colours come from fixed theme slots.
                BackColor = Parent?.BackColor ?? Color.Transparent;
                TrackOffColor = _theme.LightRedColor;
                TrackOnColor = _theme.LightGreenColor;
                ThumbColor = _theme.ControlOutlineColor;
                PressedTrackColor = _theme.ControlFillColor;
                FocusedBorderColor = _theme.ItemFocusedColor;
                InteractionTintColor = _theme.ItemTintColor;
            }
        }

        /// <summary>
        /// These colours are written by UpdateColors and read on every paint; a value assigned in
        /// code lasts until the next theme change overwrites it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TrackOffColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TrackOnColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color PressedTrackColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color FocusedBorderColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color ThumbColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color InteractionTintColor { get; set; }

        #endregion Properties

        #region Events

        protected override void OnMouseEnter(EventArgs e)
        {
            //  This is done before the base OnMouseEnter to capture
            //  potential checks in the base event calling before this flag
            //  is set.
            _isMouseOver = true;

            base.OnMouseEnter(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _isMouseOver = false;
            // Leaving also clears the pressed flag, so a press dragged off the control stops
            // drawing the centred thumb and the pressed track.
            _isMouseDown = false;

            base.OnMouseLeave(e);
            Invalidate();

        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Set before the repaint so the next paint puts the thumb in the middle position.
            _isMouseDown = true;

            base.OnMouseDown(mevent);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // Clearing the flag lets the repaint move the thumb to the end that matches Checked.
            _isMouseDown = false;

            base.OnMouseUp(mevent);
            Invalidate();
        }

        #endregion Events

        #region Drawing

        protected override void OnPaint(PaintEventArgs e)
        {
            // Sizes are rescaled only when DpiX differs from the last computed value by more than
            // the epsilon. At 96 DPI this never happens, so the defaults are used as they are.
            // DpiX scales both axes.
            if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                UpdateSizes(e.Graphics.DpiX);
            }

            // The parent's colour is checked on every paint, and BackColor is assigned only when
            // it differs.
            if ((Parent?.BackColor ?? Color.Transparent) != BackColor)
            {
                BackColor = Parent?.BackColor ?? Color.Transparent;
            }

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.Clear(BackColor);
            // Example: with Height 24 and a track height of 8, y = (24-8)/2 + 8/2 = 12, which is
            // the vertical centre and the stroke's centre line. With Width 40 and a track width of
            // 20, x = 10, so the line runs from 10 to 30.
            var pTrackYLocation = (Height - _trackHeight) / 2 + _trackHeight / 2;
            var pTrackXLocation = (Width - _trackWidth) / 2;

            DrawTrack(e.Graphics, pTrackXLocation, pTrackYLocation);
            DrawThumb(e.Graphics, pTrackXLocation, pTrackYLocation);

            using (var focusedStatePen = new Pen(FocusedBorderColor, _focusedThickness))
            {
                if (Focused)
                {
                    // The border is inset by the thickness rounded to an int. At the default of 1,
                    // the rectangle is (1, 1, Width-2, Height-2), which keeps the border inside
                    // the client area.
                    var offset = Convert.ToInt32(_focusedThickness);
                    e.Graphics.DrawRectangle(focusedStatePen, new Rectangle(offset, offset, Width - offset * 2, Height - offset * 2));
                }
            }
        }

        private void DrawTrack(Graphics g, int pTrackXLocation, int pTrackYLocation)
        {
            // The track is one line stroked as thick as the track height. Its round caps add half
            // that height past each end, so with the numbers above the visible track spans x 6 to
            // 34.
            using (var p = new Pen(GetTrackColor(), _trackHeight)
            {
                StartCap = System.Drawing.Drawing2D.LineCap.Round,
                EndCap = System.Drawing.Drawing2D.LineCap.Round
            })
            {
                g.DrawLine(p, pTrackXLocation, pTrackYLocation, pTrackXLocation + _trackWidth, pTrackYLocation);
            }
        }

        private void DrawThumb(Graphics g, int pTrackXLocation, int pTrackYLocation)
        {
            Rectangle thumbRect;
            // While pressed, the thumb is always centred whatever Checked is; otherwise Checked
            // picks the end. Vertically, y = 12 - 6 = 6 centres the thumb on the track line.
            if (!Checked && !_isMouseDown)
            {
                // Off: the thumb starts at the left cap's edge, x = 10 - 4 = 6, so the 12-wide
                // thumb covers 6 to 18.
                thumbRect = new Rectangle(pTrackXLocation - _trackHeight / 2, pTrackYLocation - _thumbDiameter / 2, _thumbDiameter, _thumbDiameter);
            }
            else if (Checked && !_isMouseDown)
            {
                // On: the thumb ends at the right cap's edge, x = 10 + 20 + 4 - 12 = 22, covering
                // 22 to 34.
                thumbRect = new Rectangle(pTrackXLocation + _trackWidth + _trackHeight / 2 - _thumbDiameter, pTrackYLocation - _thumbDiameter / 2, _thumbDiameter, _thumbDiameter);
            }
            else
            {
                // Pressed: the thumb is centred on the track's midpoint, x = 10 + 10 - 6 = 14,
                // covering 14 to 26.
                thumbRect = new Rectangle(pTrackXLocation + _trackWidth / 2 - _thumbDiameter / 2, pTrackYLocation - _thumbDiameter / 2, _thumbDiameter, _thumbDiameter);
            }

            using (var b = new SolidBrush(GetThumbColor()))
            {
                g.FillEllipse(b, thumbRect);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Both subscriptions the control took out are undone, but only on the disposing
                // path.
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
                if (_command != null)
                {
                    _command.CanExecuteChanged -= _command_CanExecuteChanged;
                }
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        #endregion Drawing

        #region Private Helpers

        /// <summary>
        /// Checked in this order: disabled, then pressed, then hover, then the plain state colour.
        /// The pressed colour is the same whether on or off; hover tints the on or off colour at
        /// HoverOpacity.
        /// </summary>
        private Color GetTrackColor()
        {
            if (!Enabled)
            {
                return Theme.DisabledColor;
            }
            else if (_isMouseDown)
            {
                return ExtendedGraphics.CalculateColorBlend(PressedTrackColor, InteractionTintColor, Theme.PressedOpacity);
            }
            else if (_isMouseOver)
            {
                return !Checked ? ExtendedGraphics.CalculateColorBlend(TrackOffColor, InteractionTintColor, Theme.HoverOpacity) :
                                               ExtendedGraphics.CalculateColorBlend(TrackOnColor, InteractionTintColor, Theme.HoverOpacity);
            }
            return !Checked ? TrackOffColor : TrackOnColor;
        }

        /// <summary>
        /// Follows the same order as GetTrackColor, but the base is always ThumbColor and only the
        /// tint strength changes.
        /// </summary>
        private Color GetThumbColor()
        {
            if (!Enabled)
            {
                return Theme.DisabledColor;
            }
            else if (_isMouseDown)
            {
                return ExtendedGraphics.CalculateColorBlend(ThumbColor, InteractionTintColor, Theme.PressedOpacity);
            }
            else if (_isMouseOver)
            {
                return ExtendedGraphics.CalculateColorBlend(ThumbColor, InteractionTintColor, Theme.HoverOpacity);
            }
            return ThumbColor;
        }

        /// <summary>
        /// All four sizes are scaled from the default-DPI constants. The DPI is stored last, so
        /// OnPaint compares against the value these sizes were computed for.
        /// </summary>
        private void UpdateSizes(float pNewDpi)
        {
            _trackWidth = ExtendedGraphics.DPIScaling(DEFAULT_TRACK_WIDTH, pNewDpi);
            _trackHeight = ExtendedGraphics.DPIScaling(DEFAULT_TRACK_HEIGHT, pNewDpi);
            _thumbDiameter = ExtendedGraphics.DPIScaling(DEFAULT_THUMB_DIAMETER, pNewDpi);
            _focusedThickness = ExtendedGraphics.DPIScaling(DEFAULT_FOCUSED_THICKNESS, pNewDpi);
            _currentCalculatedDpi = pNewDpi;
        }

        /// <summary>
        /// Starts at 96, so the unscaled defaults below count as already calculated for that DPI.
        /// </summary>
        private float _currentCalculatedDpi = 96.0f;
        private int _trackWidth = DEFAULT_TRACK_WIDTH;
        private int _trackHeight = DEFAULT_TRACK_HEIGHT;
        private int _thumbDiameter = DEFAULT_THUMB_DIAMETER;
        private float _focusedThickness = DEFAULT_FOCUSED_THICKNESS;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Set only by the mouse handlers and read only while painting; they never change Checked.
        /// </summary>
        private bool _isMouseOver;
        private bool _isMouseDown;

        private ITheme _theme;

        #endregion Private Helpers

    }
}
