/*
 * Represents one font family as an owner-drawn entry in the font combo box, wrapping a
 * PDFFontFamilyModel built from the shared font cache and exposing its styled faces by index,
 * style lookup and enumeration. Two static instances with no model act as separator rows, and the
 * name properties fall back to UNDEFINED_STRING for them. InitializeForDisplay picks the shown
 * name and decides whether the family's own font may render it, optionally rasterizing a preview
 * bitmap. DrawItem then paints either that bitmap, tinted through a cached color matrix, or plain
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Windows.Tools;
using Mirilix.Windows.UI.Themes;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Windows.Tabs;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems
{
	using Redline = Mirilix.Framework.Redline;
	public class FontFamilyItem : IComparable<FontFamilyItem>, IEnumerable<AFontItem>
	{

		/// <summary>
		/// Separator instances are told apart only by reference, through IsSeparator; their model
		/// is null.
		/// </summary>
		public static FontFamilyItem SEPARATOR_ITEM_PDF = new FontFamilyItem();
		public static FontFamilyItem SEPARATOR_ITEM_STANDARD = new FontFamilyItem();
		public const string UNDEFINED_STRING = "UNDEFINED";

		private Image _preview;
		private int _previewWidth;
		private int _previewHeight;
		private string _displayName;
		/// <summary>
		/// Set by InitializeForDisplay; true only when the regular face is judged able to render
		/// the display name, which gates both preview generation and drawing text in the family's
		/// own font.
		/// </summary>
		private bool _useFontForDisplay;

		private readonly IFontFamilyModel _fontFamilyModel;

		#region Static

		/// <summary>
		/// Tinting attributes keyed by ARGB value, so each distinct text color builds its
		/// ColorMatrix once; entries are never removed.
		/// </summary>
		private static readonly Dictionary<int, ImageAttributes> IMAGE_ATTRIBUTES = new Dictionary<int, ImageAttributes>();

		private static ImageAttributes GetImageAttributes(Color pColor)
		{
			var colorInt = pColor.ToArgb();

			ImageAttributes attr;
			if (!IMAGE_ATTRIBUTES.TryGetValue(colorInt, out attr))
			{
				var r = pColor.R / 255f;
				var g = pColor.G / 255f;
				var b = pColor.B / 255f;
				// Identity matrix with r, g and b in the translation row: each pixel's RGB gets
				// the color's normalized channels added and alpha is unchanged, so a black pixel
				// becomes exactly pColor's RGB and sums clamp at full intensity; for RGB (255,
				// 128, 0) the offsets are 1, about 0.5 and 0.
				var matrix = new ColorMatrix(new[]
				{
				new[] { 1.0f, 0f, 0f, 0f, 0f },
				new[] { 0f, 1.0f, 0f, 0f, 0f },
				new[] { 0f, 0f, 1.0f, 0f, 0f },
				new[] { 0f, 0f, 0f, 1.0f, 0f },
				new[] { r,  g,  b,  0, 1.0f }
				});

				attr = new ImageAttributes();
				attr.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Default);
				IMAGE_ATTRIBUTES.Add(colorInt, attr);
			}

			return attr;
		}

		#endregion Static

		private FontFamilyItem() //for "--------"
		{
			_preview = null;
		}

		internal FontFamilyItem(string pFamilyName, IFontItem pFontItem)
		{
			_preview = null;
			// The family starts with this one face; further faces arrive through Add.
			_fontFamilyModel = new PDFFontFamilyModel(pFamilyName, pFontItem, PDFFactory.Worker.GetFontCache());
		}

		internal void Add(AFontItem pFontItem)
		{
			_fontFamilyModel.Add(pFontItem);
		}

		public bool Contains(AFontItem pFontItem)
		{
			return _fontFamilyModel.Contains(pFontItem);
		}

		public string FamilyName
		{
			get
			{
				// Separators have no model, so they report UNDEFINED_STRING; a model whose name is
				// null also falls through to it.
				return _fontFamilyModel?.FamilyName ?? UNDEFINED_STRING;
			}
		}

		private string GetAlternativeName()
		{
			// PostScript name of the first face that has a non-empty one, or null when no face has
			// one or there is no model.
			return _fontFamilyModel?.FirstOrDefault(x => !string.IsNullOrEmpty(x.PostscriptName))?.PostscriptName;
		}

		/// <summary>
		/// Display name may be a localized name instead of font family name
		/// </summary>
		public string DisplayName => _displayName ?? _fontFamilyModel?.FamilyName
									 ?? GetAlternativeName() ?? UNDEFINED_STRING;

		public bool UseFontForDisplay => _useFontForDisplay;

		public bool IsSeparator => this == SEPARATOR_ITEM_STANDARD || this == SEPARATOR_ITEM_PDF;

		public Image Preview
		{
			get
			{
				return _preview;
			}
			set
			{
				// Dimensions are captured so DrawItem can scale the image without querying it;
				// assigning null leaves the previous dimensions in place.
				_preview = value;
				if (_preview != null)
				{
					_previewWidth = _preview.Width;
					_previewHeight = _preview.Height;
				}
			}
		}

		public void CheckSupportedStyles(out bool pItalic, out bool pBold, out bool pBoldItalic)
		{
			if (IsSeparator)
				throw new InvalidOperationException(CoreLoc.Translated.StrCannotCallMethodOnSeparator);
			_fontFamilyModel.CheckSupportedStyles(out pItalic, out pBold, out pBoldItalic);
		}

		public AFontItem Lookup(bool pItalic, bool pBold)
		{
			if (IsSeparator)
				throw new InvalidOperationException(CoreLoc.Translated.StrCannotCallMethodOnSeparator);
			// Returns null when the model's match is not an AFontItem.
			return _fontFamilyModel.Lookup(pItalic, pBold) as AFontItem;
		}

		private void GeneratePreview()
		{
			// A preview is built once; later calls keep the existing bitmap.
			if (_preview != null)
				return;

			if (!_useFontForDisplay || _fontFamilyModel == null)
				return;

			var toolstripComboBox = Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.Font];
			var itemHeight = toolstripComboBox.ComboBox.ItemHeight;
			// Font size follows the combo's item height, e.g. a 26-pixel item gives 20 units,
			// leaving room around the glyphs in a 256-pixel-wide strip.
			var fontSize = itemHeight / 1.3f;

			var bmp = new Bitmap(256, itemHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			bmp.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), g =>
			{
				g.Clear(BBColor.Transparent);
				g.SmoothingMode = PDFSmoothingMode.AntiAlias;

				// Scales glyph space by the font size and moves the origin 2 pixels right and
				// fontSize pixels down, so the baseline sits near the bottom of the strip.
				g.Transform = new BBMatrix(_1: fontSize, _2: 0, _3: 0, _4: fontSize, _5: 2, _6: fontSize);

				var fontItem = _fontFamilyModel.Lookup(pItalic: false, pBold: false);
				try
				{
					var font = fontItem.LoadFontForPreview();
					FontRenderer.DrawString(g, font, g.CreateBrush(PDFColors.DarkText), DisplayName, (int)fontSize);
					// Preview is set only when drawing succeeds; on failure the error is reported,
					// _preview stays null and DrawItem falls back to text.
					Preview = bmp;
					fontItem.UnloadFontForPreview();
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e, "Error Rendering Font: " + DisplayName);
				}
			});
		}

		public void InitializeForDisplay(bool generatePreview = false)
		{
			_useFontForDisplay = false;
			// Resets state so repeated calls recompute from the current cache priorities; the
			// family name is the default display name.
			_displayName = _fontFamilyModel?.FamilyName ?? GetAlternativeName() ?? UNDEFINED_STRING;

			if (_fontFamilyModel == null)
				return;

			var regularFont = _fontFamilyModel.Lookup(pItalic: false, pBold: false);

			var displayPriorities = FontCache.FontDisplayPriority;

			//for font symbol families such as zapf dingbats
			//don't bother with all the display checks
			if (!regularFont.IsSymbol)
			{
				var systemFont = regularFont as SystemFontItem;
				if (systemFont?.Coverage != null)
				{
					if (displayPriorities.Count > 0)
					{
						// A localized name replaces the family name only when the face's
						// best-covered CMap is one of the prioritized ones and the face's coverage
						// accepts that name.
						var bestCMap = systemFont.Coverage.BestCMapCovered;
						if (displayPriorities.Contains(bestCMap))
						{
							var regionalizedName = systemFont.GetFamilyName(bestCMap);
							if (!string.IsNullOrEmpty(regionalizedName))
							{
								if (systemFont.Coverage.IsCovered(regionalizedName))
								{
									//localized name covered, so display normally
									_displayName = regionalizedName;
								}
							}
						}
					}

					// Whatever name won, the family's own font is used for display only if its
					// coverage accepts that name.
					_useFontForDisplay = systemFont.Coverage.IsCovered(_displayName);
				}
				else if (regularFont.IsLatin)
				{
					//can't check due to missing coverage table, so assume it's okay even though it might not display correctly
					//do this for latin fonts
					_useFontForDisplay = true;
				}
			}

			// Symbol faces, and non-Latin faces without coverage data, leave _useFontForDisplay
			// false, so GeneratePreview returns without drawing.
			if (generatePreview)
			{
				GeneratePreview();
			}
		}

		public override string ToString()
		{
			return _fontFamilyModel?.FamilyName ?? "";
		}

		public void DrawItem(System.Windows.Forms.DrawItemEventArgs e)
		{
			if (IsSeparator)
			{
				//line
				Color color;
				// Disabled separators repaint with the control color because DrawBackground is not
				// called on this path.
				if ((e.State & System.Windows.Forms.DrawItemState.Disabled) == System.Windows.Forms.DrawItemState.Disabled)
				{
					//reset background of combobox since we don't draw it
					color = BBTheme.Theme.DisabledColor;
					var brush = new SolidBrush(SystemColors.Control);
					e.Graphics.FillRectangle(brush, e.Bounds);
					brush.Dispose();
				}
				else if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected)
				{
					//redraw selected line as is
					//a java script might set an item to selected
					//this hides the "off state" of the line, but since it is both the same, it will look the same as off
					color = BBTheme.Theme.ControlOutlineColor;
				}
				else
				{
					//all other states - do normal background then draw separator line
					color = BBTheme.Theme.ControlOutlineColor;
					e.DrawBackground();
				}

				Pen pen = new Pen(color);
				// Horizontal rule through the vertical middle of the row, e.g. Y 40 and height 20
				// put it at y 50.
				e.Graphics.DrawLine(pen, 0, e.Bounds.Y + e.Bounds.Height / 2, e.Bounds.Width, e.Bounds.Y + e.Bounds.Height / 2);
				pen.Dispose();
			}
			else
			{
				if ((e.State & System.Windows.Forms.DrawItemState.Disabled) == System.Windows.Forms.DrawItemState.Disabled)
				{
					e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
				}
				else
				{
					e.DrawBackground();
				}

				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

				var color = e.ForeColor;
				if ((e.State & System.Windows.Forms.DrawItemState.Disabled) == System.Windows.Forms.DrawItemState.Disabled)
				{
					color = SystemColors.GrayText;
				}

				if (_preview == null)
				{
					// Without a preview the text uses the parent control's font, or the installed
					// GDI+ family of the same name when the family may render its own name.
					var font = Redline.Core.ParentControl.Font;

					if (_useFontForDisplay)
					{
						try
						{
							var fontFamily = FontFamily.Families.FirstOrDefault(f => f.Name.Equals(FamilyName));
							if (fontFamily != null)
							{
								font = new Font(fontFamily, font.Size, FontStyle.Regular);
							}
						}
						catch (Exception) { /* FontFamily wasn't found */ }
					}

					var textSize = System.Windows.Forms.TextRenderer.MeasureText(e.Graphics, DisplayName, font);
					// Text keeps its measured size and is centered vertically within the row.
					var drawingBounds = new Rectangle(e.Bounds.X, e.Bounds.Y + (e.Bounds.Height - textSize.Height) / 2, textSize.Width, textSize.Height);
					System.Windows.Forms.TextRenderer.DrawText(e.Graphics, DisplayName, font, drawingBounds, color);
				}
				else
				{
					// The preview is tinted to the current text color, so selected and disabled
					// rows recolor the same bitmap.
					var fontColorAttr = GetImageAttributes(color);
					Rectangle bounds;
					// Shorter rows scale the image down keeping its aspect ratio, e.g. a 256×26
					// preview in a 20-pixel row is drawn 196 pixels wide.
					if (e.Bounds.Height < _previewHeight)
					{
						//image is too tall and would be clipped
						//resize to fit
						bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, (int)((float)e.Bounds.Height / _previewHeight * _previewWidth), e.Bounds.Height);
					}
					else
					{
						//leave image alone
						bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, _previewWidth, _previewHeight);
					}
					e.Graphics.DrawImage(_preview, bounds, 0, 0, _previewWidth, _previewHeight, GraphicsUnit.Pixel, fontColorAttr);
				}
			}
		}

		public override bool Equals(object obj)
		{
			// Equality is by reference, matching the base GetHashCode below.
			return obj == this;
		}

		#region IEnumerable<FFamilyItemStyleItem> Members

		public int Count
		{
			get
			{
				return _fontFamilyModel.Count;
			}
		}

		public AFontItem this[int pIndex]
		{
			get
			{
				return _fontFamilyModel[pIndex] as AFontItem;
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion

		#region IComparable<FFamilyItem> Members

		public int CompareTo(FontFamilyItem other)
		{
			// A null other sorts after this item.
			if (other == null)
				return -1;

			// The same model, including two model-less separators, compares equal before the
			// model's own ordering is consulted.
			if (_fontFamilyModel == other._fontFamilyModel)
				return 0;

			return _fontFamilyModel.CompareTo(other._fontFamilyModel);
		}

		#endregion

		#region IEnumerable<AFontItem> Members

		public IEnumerator<AFontItem> GetEnumerator()
		{
			for (int i = 0; i < _fontFamilyModel.Count; ++i)
			{
				// Faces that are not AFontItem are yielded as null here, while the non-generic
				// enumerator below yields them unchanged.
				yield return _fontFamilyModel[i] as AFontItem;
			}
		}

		#endregion IEnumerable<AFontItem> Members

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			for (int i = 0; i < _fontFamilyModel.Count; ++i)
			{
				yield return _fontFamilyModel[i];
			}
		}

		#endregion IEnumerable Members
	}
}
