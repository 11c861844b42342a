/*
 * Groups the accumulators that collect font settings from a selection of annotations.
 * FontStyleProperties holds bold, italic, underline, strike-through and size. FontProperties adds
 * family, alignment, margin and line height, plus three style groups that LegendPainter uses for
 * body, title and header text.
 */
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.View.Input.Edit.FormatPainter
{
	internal class FontStyleProperties
	{
        /// <summary>
        /// These are mutable structs kept as fields so that RegisterValue changes them in place; if
        /// they were properties, the calls would act on a copy.
        /// </summary>
        public PainterProperty<bool> Bold;
        public PainterProperty<bool> Italic;
        public PainterProperty<bool> Underline;
        public PainterProperty<bool> StrikeThrough;
        public PainterProperty<float> FontSize;
        

		/// <summary>
		/// Uses IsSet, so a bold or italic value that was seen but proved mixed still counts as
		/// set.
		/// </summary>
		public bool IsBoldItalicSet
		{
			get { return Bold.IsSet || Italic.IsSet; }
		}

		/// <summary>
		/// Applies only the values that are known, e.g. a current Bold|Italic with Bold false and
		/// Italic empty returns Italic.
		/// </summary>
		public Standard14.FontStyleEnu GetFontStyle(Standard14.FontStyleEnu currentFontStyle)
		{
			var fontStyle = currentFontStyle;

			if (Bold.HasValue)
			{
				if (Bold.Value)
					fontStyle |= Standard14.FontStyleEnu.Bold;
				else
					fontStyle &= ~Standard14.FontStyleEnu.Bold;
			}

			if (Italic.HasValue)
			{
				if (Italic.Value)
					fontStyle |= Standard14.FontStyleEnu.Italic;
				else
					fontStyle &= ~Standard14.FontStyleEnu.Italic;
			}

			return fontStyle;
		}
	}

	internal class FontProperties
	{
		public PainterObject<FontFamilyItem> FamilyItem;

		public PainterProperty<bool> AutoFontSize;
		public PainterProperty<HorizontalAlignmentEnum> FontAlignment;
		public PainterProperty<VerticalAlignmentEnum> FontVAlignment;
		public PainterProperty<float> TextMargin;
		public PainterProperty<float> LineHeight;

        public FontStyleProperties Style = new FontStyleProperties();
        public FontStyleProperties legendTitleStyle = new FontStyleProperties();
        public FontStyleProperties legendHeaderStyle = new FontStyleProperties();
	}
}
