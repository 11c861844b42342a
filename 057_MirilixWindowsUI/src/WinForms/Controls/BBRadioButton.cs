/*
 * Owner-drawn radio button colored from the global BBTheme, with an optional ICommand. Each paint
 * clears to BackColor and draws a circle whose fill reacts to hover and press and whose border
 * reacts to focus and enabled state. When checked it fills an inner dot, and it draws the text to
 * the right of the circle. Sizes start at unscaled defaults and are rescaled whenever the paint
 * DPI changes. A bound Command drives Enabled through CanExecute and runs when a click checks the
 * button; Dispose detaches both the theme and command handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Input;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	public class BBRadioButton : RadioButton
	{
		/// <summary>
		/// DPI the size fields were last computed for; the fields start at the unscaled constants
		/// with 96, so rescaling first happens on a paint at another DPI.
		/// </summary>
		private float _currentCalculatedDpi = 96;
		private int _radioButtonSize = (int) DEFAULT_RADIOBUTTON_SIZE;
		private int _textBufferSize = (int)DEFAULT_RADIOBUTTON_TEXT_BUFFER;
		private int _checkBufferSize = (int)DEFAULT_CHECK_BUFFER;
		private int _borderWidth = (int)DEFAULT_BORDER_WIDTH;

		private const int DEFAULT_RADIOBUTTON_SIZE = 12;
		private const int DEFAULT_RADIOBUTTON_TEXT_BUFFER = 2;
		/// <summary>
		/// Negative, so inflating the circle's rectangle by it shrinks the checked dot inside the
		/// outline.
		/// </summary>
		private const int DEFAULT_CHECK_BUFFER = -3;
		private const int DEFAULT_BORDER_WIDTH = 1;

		public BBRadioButton()
		{
			UpdateToCurrentTheme();
			InitializeComponent();

			BBTheme.ThemeChanged += OnThemeChanged;
		}

		private void OnThemeChanged(object sender, object args)
		{
			UpdateToCurrentTheme();
		}

		public object CommandParameter
		{
			get; set;
		}

		private ICommand _command;

		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.No,
			System.ComponentModel.BindingDirection.OneWay)]
		public ICommand Command
		{
			get { return _command; }
			set
			{
				// On a real change the old command's CanExecuteChanged handler is removed before
				// the new one is attached, so only one command drives Enabled at a time.
				if (!object.Equals(value, _command))
				{
					if (_command != null)
					{
						_command.CanExecuteChanged -= _command_CanExecuteChanged;
					}

					_command = value;
					if (_command != null)
					{
						_command.CanExecuteChanged += _command_CanExecuteChanged;

						// CanExecute is evaluated with the CommandParameter in place at assignment
						// time; a parameter set later is only seen at the next CanExecuteChanged.
						Enabled = _command.CanExecute(CommandParameter);
					}
					else
					{
						// Clearing the command re-enables the button instead of leaving it
						// disabled by the last CanExecute result.
						this.Enabled = true;
					}
				}
			}
		}

		private void _command_CanExecuteChanged(object sender, System.EventArgs e)
		{
			this.Enabled = _command.CanExecute(CommandParameter);
		}

		protected override void OnClick(System.EventArgs e)
		{
			// Checked is read before base.OnClick because the base click checks the button when
			// AutoCheck is on. The command runs only when the click turned an unchecked button on,
			// not when an already checked one is clicked again.
			bool isChecked = this.Checked;

			base.OnClick(e);

			if (!isChecked)
			{
				_command?.Execute(CommandParameter);
			}
		}

		private void UpdateToCurrentTheme()
		{
			Theme = BBTheme.Theme;
		}

		[DefaultValue(true)]
		[Browsable(true),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new bool AutoSize
		{
			get => base.AutoSize;
			set => base.AutoSize = value;
		}

		private ITheme _theme;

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

		/// <summary>
		/// Does nothing while the theme is null; otherwise every color is replaced and a new body
		/// font is taken from the theme's FontFactory.
		/// </summary>
		private void UpdateColors()
		{
			if (_theme != null)
			{
				this.BackColor = Theme.UIBackgroundColor;
				this.InteractionTintColor = Theme.ItemTintColor;
				this.ForeColor = Theme.PrimaryTextColor;
				this.CheckColor = Theme.PrimaryTextColor;
				this.BorderColor = Theme.ControlOutlineColor;
				this.FocusedColor = Theme.ItemFocusedColor;
				this.Font = Theme.FontFactory.CreateBodyFont();
			}
		}

		[RefreshProperties(RefreshProperties.All), Browsable(true),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font Font
		{
			get { return base.Font; }
			set { base.Font = value; }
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
		public Color BorderColor { get; set; }
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color FocusedColor { get; set; }
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color InteractionTintColor { get; set; }
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color CheckColor { get; set; }

		protected override void OnMouseEnter(System.EventArgs e)
		{
			_isMouseOver = true;
			base.OnMouseEnter(e);
			this.Invalidate();
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			// Leaving also clears the pressed flag, so a press dragged out of the control does not
			// keep the pressed fill.
			_isMouseOver = false;
			_isMouseDown = false;
			base.OnMouseLeave(e);
			this.Invalidate();
		}

		private bool _isMouseOver;
		private bool _isMouseDown;

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mevent)
		{
			_isMouseDown = true;
			base.OnMouseDown(mevent);
			this.Invalidate();
		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs mevent)
		{
			_isMouseDown = false;
			base.OnMouseUp(mevent);
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Sizes are recomputed only when the drawing DPI differs from the cached one by more
			// than ExtendedGraphics.GraphicsEpsilon.
			if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
			{
				UpdateSizes(e.Graphics.DpiX);
			}

			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			e.Graphics.Clear(this.BackColor);
			DrawRadioButton(e.Graphics);
			DrawText(e.Graphics);
		}

		private void DrawRadioButton(System.Drawing.Graphics g)
		{
			Color fillColor = CalculateFillColor();
			Color borderColor = CalculateBorderColor();

			int xPosition = 0;
			// Centers the circle vertically, clamped to 0 when the control is shorter than the
			// circle. Example: Height 20 and size 12 give y = 4.
			int yPosition= Math.Max(0, (this.Height - _radioButtonSize) / 2);
			var buttonRectangle = new Rectangle(xPosition, yPosition, _radioButtonSize, _radioButtonSize);
			// Shrinks the box by the border width on every side so the outline stays inside the
			// size box: 12x12 at (0,4) with border 1 becomes 10x10 at (1,5).
			buttonRectangle.Inflate(-_borderWidth, -_borderWidth);

			using (var brush = new SolidBrush(fillColor))
			using (var pen = new Pen(borderColor, _borderWidth))
			{
				g.FillEllipse(brush, buttonRectangle);
				g.DrawEllipse(pen, buttonRectangle);

				if (this.Checked)
				{
					DrawCheck(g, buttonRectangle);
				}
			}
		}

		private void DrawCheck(System.Drawing.Graphics g, Rectangle pArea)
		{
			using (var brush = new SolidBrush(this.Enabled ? this.CheckColor : this.Theme.DisabledColor))
			{
				// pArea is a copy, so inflating it leaves the caller's rectangle alone. With the
				// default buffer of -3, the 10x10 circle gives a 4x4 dot at (4,8).
				pArea.Inflate(_checkBufferSize, _checkBufferSize);
				g.FillEllipse(brush, pArea);
			}
		}

		private void DrawText(System.Drawing.Graphics g)
		{
			int xPosition = _radioButtonSize + _textBufferSize;
			// Text starts past the circle and the gap and takes the rest of the width: Width 100
			// with sizes 12 and 2 gives a box from x = 14 that is 86 wide.
			var textRectangle = new Rectangle(xPosition, 0, this.Width - _radioButtonSize - _textBufferSize, this.Height);

			var color = this.Enabled ? this.ForeColor : this.Theme.DisabledColor;

			ExtendedGraphics.DrawText(g,
				this.Text,
				textRectangle,
				this.Font,
				color,
				ContentAlignment.MiddleLeft,
				this.AutoEllipsis,
				false);
		}

		/// <summary>
		/// Pressed takes precedence over hover; both blend BackColor with InteractionTintColor
		/// using the theme's opacity for that state.
		/// </summary>
		private Color CalculateFillColor()
		{
			if (_isMouseDown)
			{
				return ExtendedGraphics.CalculateColorBlend(BackColor, InteractionTintColor, Theme.PressedOpacity);
			}
			if (_isMouseOver)
			{
				return ExtendedGraphics.CalculateColorBlend(BackColor, InteractionTintColor, Theme.HoverOpacity);
			}
			return BackColor;
		}

		/// <summary>
		/// Disabled takes precedence over focus, and focus over the normal border color.
		/// </summary>
		private Color CalculateBorderColor()
		{
			if (!Enabled)
			{
				return Theme.DisabledColor;
			}
			if (Focused)
			{
				return FocusedColor;
			}
			return BorderColor;
		}

		private void UpdateSizes(float pNewDpi)
		{
			_radioButtonSize = ExtendedGraphics.DPIScaling(DEFAULT_RADIOBUTTON_SIZE, pNewDpi);
			_textBufferSize = ExtendedGraphics.DPIScaling(DEFAULT_RADIOBUTTON_TEXT_BUFFER, pNewDpi);
			_checkBufferSize = ExtendedGraphics.DPIScaling(DEFAULT_CHECK_BUFFER, pNewDpi);
			_borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, pNewDpi);
			_currentCalculatedDpi = pNewDpi;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				BBTheme.ThemeChanged -= OnThemeChanged;
				if (_command != null)
				{
					_command.CanExecuteChanged -= _command_CanExecuteChanged;
				}
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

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
