/*
 * Draws a WinForms group box in the current BBTheme with a themed bold title and no standard
 * frame. The constructor applies the theme, subscribes to the static BBTheme.ThemeChanged event
 * and sets Padding, so child content starts below the title area. The Theme setter pushes colors
 * and a new bold font and repaints. OnPaint clears the client area and draws only the title. When
 * the paint surface reports a new DPI, UpdateSizes rescales the text buffers and the content
 * offset and reapplies Padding.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls;

public class BBWebGroupBox : GroupBox
{
	#region Constants

	private const int DEFAULT_HORIZONTAL_TEXT_BUFFER = 6;
	private const int DEFAULT_VERTICAL_TEXT_BUFFER = 12;
	/// <summary>
	/// Top padding that keeps child content below the title text.
	/// </summary>
	private const int DEFAULT_VERTICAL_CONTENT_OFFSET = 24;

	#endregion Constants

	#region Private Variables

	private ITheme _theme;

	/// <summary>
	/// DPI for which the buffer fields were last computed; OnPaint compares against it to decide
	/// whether to rescale.
	/// </summary>
	private float _currentCalculatedDpi = 96f;
	private int _horizontalTextBuffer = DEFAULT_HORIZONTAL_TEXT_BUFFER;
	private int _verticalTextBuffer = DEFAULT_VERTICAL_TEXT_BUFFER;
	private int _verticalContentOffset = DEFAULT_VERTICAL_CONTENT_OFFSET;
	private System.ComponentModel.IContainer components;
	/// <summary>
	/// Bold font created by this control, kept so it can be disposed when a later theme replaces
	/// it.
	/// </summary>
	private Font _themeFont;

	#endregion Private Variables

	#region Constructor(s)

	public BBWebGroupBox()
	{
		UpdateToCurrentTheme();
		InitializeComponent();
		BBTheme.ThemeChanged += BBTheme_ThemeChanged;

		// The top uses the content offset while left, right and bottom all use the horizontal
		// buffer.
		Padding = new Padding(_horizontalTextBuffer, _verticalContentOffset, _horizontalTextBuffer, _horizontalTextBuffer);
	}

	private void UpdateToCurrentTheme()
	{
		Theme = BBTheme.Theme;
	}

	private void BBTheme_ThemeChanged(object sender, EventArgs args)
	{
		UpdateToCurrentTheme();
	}

	#endregion Constructor(s)

	#region Properties

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public ITheme Theme
	{
		get
		{
			return _theme;
		}
		set
		{
			// Reassigning the same theme skips the color update, the font creation and the
			// repaint.
			if (!Equals(value, _theme))
			{
				_theme = value;
				UpdateColors();
				Invalidate();
			}
		}
	}

	#endregion

	#region Methods

	private void UpdateColors()
	{
		if (_theme != null)
		{
			BackColor = _theme.UIForegroundColor;
			ForeColor = _theme.PrimaryTextColor;

			// The old font is disposed only after base.Font points to the new one, so the control
			// never refers to a disposed font.
			var previousFont = _themeFont;
			_themeFont = _theme.FontFactory.CreateBoldFont();
			Font = _themeFont;
			previousFont?.Dispose();
		}
	}

	#endregion

	#region Overrides

	[RefreshProperties(RefreshProperties.All)]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Font Font
	{
		get
		{
			return base.Font;
		}
		set
		{
			base.Font = value;
		}
	}

	[RefreshProperties(RefreshProperties.All)]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Color BackColor
	{
		get
		{
			return base.BackColor;
		}
		set
		{
			base.BackColor = value;
		}
	}

	[RefreshProperties(RefreshProperties.All)]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Color ForeColor
	{
		get
		{
			return base.ForeColor;
		}
		set
		{
			base.ForeColor = value;
		}
	}

	/// <summary>
	/// base.OnPaint is not called, so the normal group frame is never drawn; the background is
	/// cleared and the title is drawn at the buffer offsets, sized to its measured extent.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e)
	{
		//The Groupbox API does not call this method on HighDpi so repainting of parent elements causes flickering.
		if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
			UpdateSizes(e.Graphics.DpiX);

		e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
		//Draw the background
		e.Graphics.Clear(BackColor);

		//Get the dimensions of the title text
		var textDimensions = TextRenderer.MeasureText(Text, Font);

		//Draw the title text
		ExtendedGraphics.DrawText(e.Graphics, Text, new Rectangle(_horizontalTextBuffer, _verticalTextBuffer, textDimensions.Width, textDimensions.Height), Font, ForeColor, ContentAlignment.MiddleLeft, false, true);
	}

	/// <summary>
	/// Rescales the three layout values for the new DPI, reapplies Padding so children move with
	/// them, and then records the DPI.
	/// </summary>
	private void UpdateSizes(float pNewDpi)
	{
		_horizontalTextBuffer = ExtendedGraphics.DPIScaling(DEFAULT_HORIZONTAL_TEXT_BUFFER, pNewDpi);
		_verticalTextBuffer = ExtendedGraphics.DPIScaling(DEFAULT_VERTICAL_TEXT_BUFFER, pNewDpi);
		_verticalContentOffset = ExtendedGraphics.DPIScaling(DEFAULT_VERTICAL_CONTENT_OFFSET, pNewDpi);
		Padding = new Padding(_horizontalTextBuffer, _verticalContentOffset, _horizontalTextBuffer, _horizontalTextBuffer);
		_currentCalculatedDpi = pNewDpi;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// The static ThemeChanged event would otherwise keep this control reachable after
			// disposal.
			BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
		}
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#endregion

	#region Controls

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
	}

	#endregion
}
