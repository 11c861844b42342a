/*
 * Provides an owner-drawn WinForms tooltip whose colors and font come from the current BBTheme and
 * follow it when the theme changes. Init picks up the theme, subscribes to the static
 * BBTheme.ThemeChanged event and wires Popup and Draw, so OnPopup sets the popup size and OnDraw
 * paints it. OnPopup sizes the popup from the measured text plus scaled padding. It also cancels a
 * repeat of the same text within one second. OnDraw fills the background, draws a DPI-scaled
 * border and renders the text with the theme font, which the control owns and disposes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls;

public class BBToolTip : ToolTip
{
    #region Constants

    /// <summary>
    /// Reference DPI at which DEFAULT_BORDER_WIDTH applies; UpdateSizes scales from it.
    /// </summary>
    private const float DEFAULT_DPI = 96f;
    private const int DEFAULT_BORDER_WIDTH = 1;

    #endregion Constants

    #region Private Variables

    private ITheme _theme;

    /// <summary>
    /// DPI that _borderWidth was last computed for; OnDraw recomputes only when the drawing surface
    /// reports a different DPI.
    /// </summary>
    private float _currentCalculatedDpi = DEFAULT_DPI;
    private int _borderWidth = DEFAULT_BORDER_WIDTH;
    private Font _font;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Text and time of the last popup, kept so OnPopup can cancel an identical popup shown again
    /// within 1000 ms.
    /// </summary>
    string _prevText = "";
    DateTime _prevShow = DateTime.MinValue;

    #endregion Private Variables

    #region Constructor(s)

    public BBToolTip() : base()
    {
        Init();
    }

    public BBToolTip(IContainer pContainer) : base(pContainer)
    {
        Init();
    }

    /// <summary>
    /// The theme is applied first, so the colors and font exist before any popup. OwnerDraw must be
    /// true for the Draw event to fire, and ShowAlways lets the tip appear even when the owning
    /// form is not active.
    /// </summary>
    private void Init()
    {
        UpdateToCurrentTheme();
        InitializeComponent();
        // BBTheme.ThemeChanged is static and holds this instance until Dispose unsubscribes.
        BBTheme.ThemeChanged += OnThemeChanged;
        ShowAlways = true;
        OwnerDraw = true;
        Draw += OnDraw;
        Popup += OnPopup;
    }

    private void UpdateToCurrentTheme()
    {
        Theme = BBTheme.Theme;
    }

    private void OnThemeChanged(object sender, EventArgs args)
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
            // Assigning the same theme again is a no-op, so no new font is created for it.
            if (!Equals(value, _theme))
            {
                _theme = value;
                UpdateColors();
            }
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color BorderColor { set; get; }
    #endregion Properties

    #region Methods
    /// <summary>
    /// With a null theme the current colors and font stay as they are; otherwise each call creates
    /// a new body font, and the Font setter disposes the old one.
    /// </summary>
    private void UpdateColors()
    {
        if (_theme != null)
        {
            ForeColor = _theme.PrimaryTextColor;
            BackColor = _theme.UIForegroundColor;
            BorderColor = _theme.RecessedUIColor;
            Font = _theme.FontFactory.CreateBodyFont();
        }
    }

    /// <summary>
    /// The tooltip owns this font: the setter disposes the previous instance before storing the new
    /// one, and Dispose releases the last one.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Font Font {
		get {
			return _font;
		}
		set {
			_font?.Dispose();
			_font = value;
		}
	}

	/// <summary>
	/// Sizes the popup to the measured text plus the scaled padding on every side, e.g. text
	/// measured at 100x16 with a padding of 3 gives a 106x22 popup.
	/// </summary>
	void OnPopup(object o, PopupEventArgs e)
	{
		string text = this.GetToolTip(e.AssociatedControl);
		Size s = TextRenderer.MeasureText(text, _font);
		int pad = FormsUtil.ScaleUIHiRes(3);
		e.ToolTipSize = new(s.Width + pad * 2, s.Height + pad *2);
		// Same text as the previous popup less than a second ago is cancelled; the text and time
		// are recorded even for a cancelled popup, so steady repeats keep being suppressed.
		if (text.Equals(_prevText)) {
			if ((DateTime.Now - _prevShow).TotalMilliseconds < 1000) {
				e.Cancel = true;
			}
		}
		_prevText = text;
		_prevShow = DateTime.Now;
	}

	/// <summary>
	/// Paints the whole popup itself: it rescales the border width if the DPI changed, fills the
	/// bounds with BackColor, outlines it with BorderColor and draws the text vertically centred.
	/// </summary>
	private void OnDraw(object sender, DrawToolTipEventArgs e)
    {
        //The ToolTip API does not call this method on HighDpi so repainting of parent elements causes flickering.
        if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
        {
            UpdateSizes(e.Graphics.DpiX);
        }

        Rectangle textSpace;
        using (SolidBrush brushBack = new (BackColor))
        using (Pen penBorder = new Pen(BorderColor, _borderWidth))
        {
            e.Graphics.FillRectangle(brushBack, e.Bounds);
            // Width and height are reduced by one because a GDI+ outline rectangle reaches one
            // pixel past its width and height, which would clip the right and bottom edges.
            e.Graphics.DrawRectangle(
                    penBorder,
                    new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));
        }
        var flags = TextFormatFlags.VerticalCenter;
        int pad = FormsUtil.ScaleUIHiRes(3);
        // Only the left edge is inset by the padding; the text area is also narrowed by the same
        // amount, so the right edge stays at the bounds.
        textSpace = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
        textSpace.X += pad;
        textSpace.Width -= pad;

		TextRenderer.DrawText(e.Graphics, e.ToolTipText, this.Font,
			textSpace, this.ForeColor, flags);
	}

    private void UpdateSizes(float pNewDpi)
    {
        // Scales the one-pixel default border from 96 DPI to the new DPI and records that DPI, so
        // the work is redone only on a change.
        _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, DEFAULT_DPI, pNewDpi);
        _currentCalculatedDpi = pNewDpi;
    }
    #endregion Methods

    #region Overrides

    [RefreshProperties(RefreshProperties.All)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new Color BackColor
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
    public new Color ForeColor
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
    /// Besides the container, disposing removes the static ThemeChanged handler and releases the
    /// owned font.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        if (disposing)
        {
            BBTheme.ThemeChanged -= OnThemeChanged;
            _font?.Dispose();
            _font = null;
        }
        base.Dispose(disposing);
    }

    #endregion Overrides

    #region Controls


    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }

    #endregion
}
