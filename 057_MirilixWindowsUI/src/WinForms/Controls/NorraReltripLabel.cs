/*
 * A tool-strip label that takes its text colour and font from the current BBTheme, matches its
 * background to its parent, and paints its own image and text. The constructor applies the theme
 * and hooks BBTheme.ThemeChanged, which Dispose unhooks. Each theme change runs UpdateColors and
 * then RefreshFont. UseMenuFont and FontSize choose which font the theme's font factory builds.
 * OnPaint draws a centred image, then the text, using the theme's disabled colour when the label
 * is disabled.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;
using Size = System.Drawing.Size;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	/// <summary>
	/// Toolstrip label, used for BB toolstrips
	/// </summary>
	public class NorraReltripLabel : ToolStripLabel
	{
		#region Member variables

		private ITheme _theme;

		private bool _useMenuFont = false;
		private float? _fontSize;

		private IContainer components;

		#endregion Member variables

		#region Designer generated constructor
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		public NorraReltripLabel()
		{
			// The theme is applied before InitializeComponent. Parent is null at this point, so
			// the background starts Transparent until OnPaint syncs it.
			UpdateToCurrentTheme();
			InitializeComponent();

			BBTheme.ThemeChanged += OnThemeChanged;
			Padding = new Padding(Core.Utilities.UI.Support.FormsUtil.ScaleUIHiRes(6));
			Margin = new Padding(0);
		}
		#endregion Designer generated constructor


		private void OnThemeChanged(object sender, System.EventArgs args)
		{
			UpdateToCurrentTheme();
		}

		private void UpdateToCurrentTheme()
		{
			Theme = BBTheme.Theme;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITheme Theme
		{
			get => _theme;
			set
			{
				// An equal theme skips recolouring and repainting.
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
				// The background copies the parent strip's colour, or is Transparent when the
				// label has no parent.
				BackColor = Parent?.BackColor ?? Color.Transparent;
				ForeColor = _theme.PrimaryTextColor;

				RefreshFont();
		    }
	    }

		private void RefreshFont()
		{
			if (_theme == null) { return; }

			// There are four font choices. Menu font with a size builds a body font at the size
			// truncated to a whole number, so 9.5 becomes 9. Menu font without a size uses the
			// menu font. Otherwise a bold font is used, at the stored size when one is set.
			if (_useMenuFont)
			{
				if (_fontSize.HasValue)
				{
					this.Font = _theme.FontFactory.CreateBodyFont((int)_fontSize.Value);
				}
				else
				{
					this.Font = _theme.FontFactory.CreateMenuFont();
				}
			}
			else
			{
				if (_fontSize.HasValue)
				{
					this.Font = _theme.FontFactory.CreateBoldFont(_fontSize.Value);
				}
				else
				{
					this.Font = _theme.FontFactory.CreateBoldFont();
				}
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool UseMenuFont
		{
			get => _useMenuFont;
			set
			{
				if (_useMenuFont != value)
				{
					_useMenuFont = value;
					RefreshFont();
				}
			}
		}
		public float FontSize
		{
			// When no size has been stored, the current font's size is reported.
			get => _fontSize ?? Font.Size;
			set
			{
				// Comparing with the effective size means that setting the size the font already
				// has stores nothing. For example, setting 9 on a 9-point font leaves _fontSize
				// null.
				if (value != FontSize)
				{
					_fontSize = value;
					// This keeps the current family and skips the theme font factory. Later
					// RefreshFont calls rebuild the font from the theme using _fontSize.
					this.Font = new Font(this.Font.FontFamily, value);
				}
			}
		}

		#region Overridden properties

		/// <summary>
		/// This control must handle its own font.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
		public override Font Font
		{
			// Hidden serialization keeps these theme-driven values out of designer-generated code,
			// for the font and both colours alike.
			get { return base.Font; }
			set { base.Font = value; }
		}

		/// <summary>
		/// This control must handle its own background color.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		/// <summary>
		/// This control must handle its own foreground color.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}
		#endregion Overridden properties

		#region Overridden methods

		/// <summary>
		/// Overridden method handles the drawing of the control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Let's ensure backcolor alignment just in case parent was changed after handle created, 
			// especially in case when we are in a menustrip control.
			if ((Parent?.BackColor ?? Color.Transparent) != BackColor)
			{
				// Syncing here picks up a parent change that happened after the theme was applied.
				BackColor = Parent?.BackColor ?? Color.Transparent;
			}

			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

			if (Image != null)
			{
				var width = Image.Width;
				var height = Image.Height;
				// The image is centred within the clip rectangle's right and bottom edges. For
				// example, a right edge of 40 and an image width of 16 give a left of 12.
				var left = (e.ClipRectangle.Right - width) / 2;
				var top = (e.ClipRectangle.Bottom - height) / 2;
				e.Graphics.DrawImage(Image, new Rectangle(left, top, width, height));
			}

			var foreColor = Enabled ? ForeColor : _theme.DisabledColor;

			// ContentRectangle already excludes the Padding set in the constructor, so the text is
			// inset by it.
			ExtendedGraphics.DrawText(e.Graphics, Text, ContentRectangle, Font, foreColor, TextAlign, false, true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				BBTheme.ThemeChanged -= OnThemeChanged;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Overridden methods

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
