/*
 * Owner-drawn track bar colored from the global BBTheme, with its back color kept equal to the
 * parent's. The mouse and arrow-key overrides turn pointer positions and key presses into Value
 * changes, and OnValueChanged repaints. Painting and hit-testing share one geometry:
 * GetTrackLength, GetCenterTrackOffset and GetStartAndEndPoints place the track inset by the thumb
 * radius plus padding. The track runs left to right when horizontal and bottom to top when
 * vertical. Sizes start at unscaled defaults and are rescaled when the paint DPI changes; Dispose
 * detaches the ThemeChanged handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class BBSlider : TrackBar, ITransparentBackgroundControl
    {
	    /// <summary>
	    /// DPI the size fields were last computed for; rescaling happens on the first paint at any
	    /// other DPI.
	    /// </summary>
	    private float _currentCalculatedDpi = 96f;

	    private int _trackHeight = (int)DEFAULT_TRACK_HEIGHT;
	    private int _thumbDiameter = (int) DEFAULT_THUMB_DIAMETER;
	    private float _focusedThickness = DEFAULT_FOCUSED_THICKNESS;
	    private int _controlPadding = (int)DEFAULT_CONTROL_PADDING;

		private const int DEFAULT_TRACK_HEIGHT = 4;
	    private const int DEFAULT_THUMB_DIAMETER = 12;
	    private const float DEFAULT_FOCUSED_THICKNESS = 1f;
	    private const int DEFAULT_CONTROL_PADDING = 2;

        #region Private Variables

        private ITheme _theme;
        private bool _isMouseOver;
        private bool _isMouseDown;
        #endregion

        #region Constructors

        public BBSlider()
        {
	        // SupportsTransparentBackColor must be set before the theme is applied, because
	        // UpdateColors may assign Color.Transparent while Parent is still null. WinForms
	        // rejects a transparent BackColor on a control without that style. UserPaint hands all
	        // drawing to OnPaint.
	        SetStyle( ControlStyles.UserPaint | 
	        ControlStyles.UserMouse |
	        ControlStyles.SupportsTransparentBackColor | 
	        ControlStyles.DoubleBuffer, 
	        true );

            UpdateToCurrentTheme();
            InitializeComponent();

            BBTheme.ThemeChanged += OnThemeChanged;
        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Maps a point to a value by its fraction along the track. Example: Width 100, thumb 12
        /// and padding 2 give a track of 84 starting at x = 8. A click at x = 50 is (50 - 8) / 84 =
        /// 0.5, which for Minimum 0 and Maximum 10 gives 5. Points before the start or past the end
        /// clamp to Minimum or Maximum.
        /// </summary>
        private int ValueFromLocation(Point pLocation)
        {
	        var trackLength = GetTrackLength();
	        var centerTrackOffset = GetCenterTrackOffset();
	        var startPoint = GetStartAndEndPoints(centerTrackOffset, trackLength)[0];

	        // Vertically the distance is measured upward from the bottom start point, so higher
	        // points give larger values.
	        double locationPercentage = (double)((int) Orientation == (int) Orientation.Horizontal
		        ? pLocation.X - startPoint.X
		        : startPoint.Y - pLocation.Y) / trackLength;

	        if (locationPercentage < 0d)
	        {
		        return Minimum;
	        }
	        if (locationPercentage > 1d)
	        {
		        return Maximum;
	        }
	        return (int)Math.Round((Maximum - Minimum) * locationPercentage) + Minimum;
        }

        protected override void OnValueChanged(EventArgs e)
        {
	        base.OnValueChanged(e);
	        Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
			if(e.Button == MouseButtons.Left)
			{
				_isMouseDown = true;
				int tValue = ValueFromLocation(e.Location);
				// When the value does not change, OnValueChanged's repaint does not run, so
				// Invalidate is called here to show the pressed thumb color.
				if (Value != tValue)
				{
					Value = tValue;
				}
				else
				{
					Invalidate();
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Clears the pressed state for any button, though only the left button sets it.
			_isMouseDown = false;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			_isMouseDown = false;
			_isMouseOver = false;
			Invalidate();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			_isMouseOver = true;
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// While pressed, the value follows the pointer, and ValueFromLocation's clamping pins
			// it at the ends when the pointer leaves the track.
			if (_isMouseDown)
			{
				this.Value = ValueFromLocation(e.Location);
			}
		}

		public int GetTrackLength()
		{
			var oppositeSide = (int)Orientation == (int)Orientation.Horizontal ? this.Width : this.Height;
			// The thumb radius plus padding is taken off each end so the thumb stays inside the
			// control at both extremes; Width 100 with thumb 12 and padding 2 gives 84.
			var length = oppositeSide - (_thumbDiameter) - _controlPadding * 2;
			return length;
		}

		/// <summary>
		/// Half the track width plus half of the remaining space, both by integer division: Height
		/// 20 with track 4 gives 8 + 2 = 10, and Height 21 gives the same 10.
		/// </summary>
		private int GetCenterTrackOffset()
		{
			if ((int)Orientation == (int)Orientation.Horizontal)
			{
				// If the control is horizontal, return the center of the track vertically
				return ((this.Height - _trackHeight) / 2) + _trackHeight / 2;
			}
			if (Orientation == Orientation.Vertical)
			{
				// If the control is vertical, return the center of the track horizontally
				return ((this.Width - _trackHeight) / 2) + _trackHeight / 2;
			}

			// Return 0 if the orientation is not horizontal or vertical
			return 0;
		}

		private Point[] GetStartAndEndPoints(int pCenterTrackOffset, int pTrackLength)
		{
			// Horizontal: start at the left inset and end one track length to the right. Vertical:
			// start near the bottom and end near the top; Height 100 gives start y = 92 and end y
			// = 8, 84 apart, matching GetTrackLength.
			var startPoint = (int) Orientation == (int) Orientation.Horizontal


				? new Point(_thumbDiameter/2 + _controlPadding, pCenterTrackOffset)
				: new Point(pCenterTrackOffset, this.Height - _thumbDiameter/2 - _controlPadding);

				var endPoint = (int) Orientation == (int) Orientation.Horizontal
					? new Point(startPoint.X + pTrackLength, pCenterTrackOffset)
					: new Point(pCenterTrackOffset, _thumbDiameter/2 + _controlPadding);

				return new[] {startPoint, endPoint};
			}

		protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);
            // Runs on every parent change, with no opt-out flag.
            this.UpdateFakeTransparentBackground(_theme);
        }
        public void UpdateBackground()
        {
            this.UpdateFakeTransparentBackground(_theme);
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        [DefaultValue(false)]
        [Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new bool AutoSize
        {
            get => base.AutoSize;
            set => base.AutoSize = value;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
			// With no parent yet, as during construction, the back color is transparent; OnPaint
			// later resyncs it with the parent.
			BackColor = this.Parent?.BackColor ?? Color.Transparent;
                this.ThumbColor = _theme.ControlOutlineColor;
                this.TrackOnColor = _theme.LightGreenColor;
                this.InteractionTintColor = _theme.ItemTintColor;
                this.TrackOffColor = _theme.ControlFillColor;
                this.FocusedBorderColor = _theme.ItemFocusedColor;
                }
            }

        [RefreshProperties(RefreshProperties.All),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        [RefreshProperties(RefreshProperties.All),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

	    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public Color TrackOnColor { get; set; }
	    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public Color InteractionTintColor { get; set; }
	    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public Color TrackOffColor { get; set; }
	    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public Color ThumbColor { get; set; }
	    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public Color FocusedBorderColor { get; set; }
	    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only exact key matches are handled, so modified keys such as Shift+Left fall through
            // to the base handler. Returning true stops further processing of the key. The step is
            // SmallChange, clamped to Minimum or Maximum.
            if (keyData == Keys.Left || keyData == Keys.Down)
            {
                Value = Math.Max(this.Minimum, this.Value - SmallChange);
                return true;
            }

            if (keyData == Keys.Right || keyData == Keys.Up)
            {
                Value = Math.Min(this.Maximum, this.Value + SmallChange);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region Rendering

        protected override void OnPaint(PaintEventArgs e)
        {
	        if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
	        {
		        UpdateSizes(e.Graphics.DpiX);
	        }

			// The back color is resynced with the parent on every paint and assigned only when it
			// differs.
			Color backColor = this.Parent?.BackColor ?? Color.Transparent;
			if (backColor != BackColor)
			{
				BackColor = this.Parent?.BackColor ?? Color.Transparent;
			}

			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.Clear(BackColor);
            DrawTrackAndThumb(e.Graphics);
        }

        /// <summary>
        /// OnPaint clears the whole surface with BackColor, so nothing is lost by skipping the base
        /// background paint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
	        // Don't paint the background to prevent artifacts.
        }

        private void DrawTrackAndThumb(Graphics g)
        {
	        var trackLength = GetTrackLength();
            var centerTrackOffset = GetCenterTrackOffset();
            var points = GetStartAndEndPoints(centerTrackOffset, trackLength);
            var startPoint = points[0];
            var endPoint = points[1];

            // Example: Minimum 0, Maximum 10 and Value 5 give 0.5, and with a track of 84 starting
            // at x = 8 the thumb center lands at x = 50.
            int sliderRange = Maximum - Minimum;
            // If Maximum equals Minimum, the thumb is placed at the start of the track.
            double valuePercentage = sliderRange == 0 ? 0d : (double)(Value - Minimum) / sliderRange;

            Point thumbLocation = (int) Orientation == (int) Orientation.Horizontal
                ? new Point(startPoint.X + (int)Math.Round(trackLength*valuePercentage), centerTrackOffset)
                : new Point(centerTrackOffset, startPoint.Y - (int)Math.Round(trackLength*valuePercentage));

            // One round-capped pen is shared by both track segments; each Draw*Track call recolors
            // it before drawing, and the using block disposes it after the thumb is drawn.
            var pen = new Pen(Color.Gray, (float) _trackHeight)
            {
                StartCap = LineCap.Round,
                EndCap = LineCap.Round
            };

            using (pen)
            {
                // The drawing order puts the thumb on top of both segments.
                DrawFilledTrack(g, startPoint, thumbLocation, pen);
                DrawUnfilledTrack(g, thumbLocation, endPoint, pen);
                DrawThumb(g, thumbLocation);
            }
        }

        private void DrawFilledTrack(Graphics g, Point pStartPoint, Point pEndPoint, Pen pPen)
        {
	        // At Minimum the filled segment is skipped, and at Maximum the unfilled one is, so
	        // only one track color shows at either end.
	        if (Value > Minimum)
            {
                pPen.Color = GetFilledTrackColor();

                g.DrawLine(pPen, pStartPoint, pEndPoint);
            }
        }

        private void DrawUnfilledTrack(Graphics g, Point pStartPoint, Point pEndPoint, Pen pPen)
        {
	        if (Value < Maximum)
            {
                pPen.Color = GetUnfilledTrackColor();

                g.DrawLine(pPen, pStartPoint, pEndPoint);
            }
        }

        private void DrawThumb(Graphics g, Point pLocation)
        {
            using (var brush = new SolidBrush(GetThumbColor()))
            {
                // The ellipse's bounding box is centered on the thumb location by subtracting the
                // radius.
                g.FillEllipse(brush,
                    pLocation.X - _thumbDiameter / 2,
                    pLocation.Y - _thumbDiameter / 2,
                    _thumbDiameter,
                    _thumbDiameter);
            }
        }

		/// <summary>
		/// Disabled wins over pressed, and pressed over hover; the interaction states blend
		/// ThumbColor with InteractionTintColor at the theme's opacity.
		/// </summary>
		private Color GetThumbColor()
		{
			if (!Enabled)
			{
				return Theme.DisabledColor;
			}
			if (_isMouseDown)
			{
				return ExtendedGraphics.CalculateColorBlend(ThumbColor, InteractionTintColor, Theme.PressedOpacity);
			}
			if (_isMouseOver)
			{
				return ExtendedGraphics.CalculateColorBlend(ThumbColor, InteractionTintColor, Theme.HoverOpacity);
			}
			return ThumbColor;
		}

        private Color GetFilledTrackColor()
        {
            if (!Enabled)
            {
                return Theme.DisabledColor;
            }
            return TrackOnColor;
        }

        private Color GetUnfilledTrackColor()
        {
            if (!Enabled)
            {
                return Theme.DisabledColor;
            }
            return TrackOffColor;
        }

		private void UpdateSizes(float pNewDpi)
		{
			_trackHeight = ExtendedGraphics.DPIScaling(DEFAULT_TRACK_HEIGHT, pNewDpi);
			_thumbDiameter = ExtendedGraphics.DPIScaling(DEFAULT_THUMB_DIAMETER, pNewDpi);
			_focusedThickness = ExtendedGraphics.DPIScaling(DEFAULT_FOCUSED_THICKNESS, pNewDpi);
			_controlPadding = ExtendedGraphics.DPIScaling(DEFAULT_CONTROL_PADDING, pNewDpi);
			_currentCalculatedDpi = pNewDpi;
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
