/*
 * Adapts a MarkupLegend to IPainter so that format painting can read its look and write another
 * look onto it. AddToColorCaches, GetOpacity and PopulateFontProperties fold this legend's values
 * into accumulators shared across the selection. ApplyColor, SetOpacity, SetDynamicOpacity,
 * SetLineWidth and SetFontProperties write values back to the legend. Body, title and header text
 * each keep their own style, underline, strike-through and size. On writing, the title and header
 * fall back to the body values when their own are unset. Line style, hatch, line ends, highlight,
 * measurement and text shape report no value and leave the legend unchanged.
 */
using System;
using System.Collections.Generic;
using DradeZa.Legend;
using DradeZa.Annotations;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;

namespace Mirilix.Windows.View.Input.Edit.FormatPainter
{
	internal class LegendPainter : IPainter
	{
		/// <summary>
		/// The legend is held by reference, and each Set method writes straight to it.
		/// </summary>
		private MarkupLegend _legend;

		public MarkupLegend Legend { get { return _legend; } }

		public LegendPainter(MarkupLegend legend)
		{
			_legend = legend;
		}

		/// <summary>
		/// Feeds only three roles: the stamp color as the line color, the fill color and the font
		/// color. The line end and hatch caches get nothing from a legend.
		/// </summary>
		public void AddToColorCaches(ColorCaches caches, bool allowTransparent)
		{
			ColorCaches.AddColor(caches.ColorCache, _legend.Stamp.Color, allowTransparent);
			ColorCaches.AddColor(caches.FillCache, _legend.FillColor, allowTransparent);
			ColorCaches.AddColor(caches.TextCache, _legend.FontColor, allowTransparent);
		}
		
		/// <summary>
		/// Stamp and fill colors are replaced only when CheckTransparent passes for the legend's
		/// current value, so a transparent fill stays transparent unless allowTransparent is true.
		/// The font color is replaced whenever a text color exists.
		/// </summary>
		public void ApplyColor(PrimaryColors primaryColors, bool allowTransparent)
		{
			if (primaryColors.Color.HasValue && PrimaryColors.CheckTransparent(_legend.Stamp.Color, allowTransparent))
				_legend.Stamp.Color = primaryColors.Color.Value;

			if (primaryColors.Fill.HasValue && PrimaryColors.CheckTransparent(_legend.FillColor, allowTransparent))
				_legend.FillColor = primaryColors.Fill.Value;

			if (primaryColors.Text.HasValue)
				_legend.FontColor = primaryColors.Text.Value;
		}

		public float? LineWidth
		{
			get { return _legend.LineWidth; }
		}

		/// <summary>
		/// A legend whose width is zero keeps it unless allowZero is set. For example, width 0 with
		/// allowZero false stays 0, while width 1 becomes lineWidth.
		/// </summary>
		public void SetLineWidth(float lineWidth, bool allowZero)
		{
			if (_legend.LineWidth > 0 || allowZero)
				_legend.LineWidth = lineWidth;
		}

		/// <summary>
		/// Folds this legend's opacity into a value shared across painters. A null primaryOpacity
		/// on entry is taken as not yet seen, and this opacity is stored. A later equal value, by
		/// BBMath.Equals, leaves it unchanged. A different value sets it to null and sets
		/// primaryOpacityDetermined to true, which marks the selection as mixed.
		/// </summary>
		public void GetOpacity(ref float? primaryOpacity, out bool primaryOpacityDetermined)
		{
			primaryOpacityDetermined = false;

            var opacity = _legend.Opacity;

            if (!primaryOpacity.HasValue)
            {
                primaryOpacity = opacity;
                return;
            }
            else
            {
                if (!BBMath.Equals(primaryOpacity.Value, opacity))
                {
                    primaryOpacity = null;
                    primaryOpacityDetermined = true;
                    return;
                }
            }
		}

		public float? GetFillOpacity()
		{
			return _legend.FillOpacity;
		}

		/// <summary>
		/// Each value is applied only when it is given, so a null leaves that opacity as it is.
		/// </summary>
		public void SetOpacity(float? opacity, float? fillOpacity)
		{
			if (fillOpacity.HasValue)
				_legend.FillOpacity = fillOpacity.Value;

            if (opacity.HasValue)
                _legend.Opacity = opacity.Value;
		}

		public void SetDynamicOpacity(float dynamicOpacity)
		{
			bool shouldChangeOpacity, shouldChangeFillOpacity;
			Support.Annotations.AnnotationPropertyManager.ShouldChangeOpacitiesDynamically(
				_legend.FillColor, false, _legend.Opacity, _legend.FillOpacity,
				out shouldChangeOpacity, out shouldChangeFillOpacity);
			// Nothing is written unless at least one flagged opacity differs from dynamicOpacity.
			// When one does, every flagged opacity is set, including one that is already equal.
			bool isOpacityAlreadySet = BBMath.Equals(_legend.Opacity, dynamicOpacity);
			bool isFillOpacityAlreadySet = BBMath.Equals(_legend.FillOpacity, dynamicOpacity);
			if ((shouldChangeOpacity && !isOpacityAlreadySet) || (shouldChangeFillOpacity && !isFillOpacityAlreadySet))
			{
				if (shouldChangeOpacity)
					_legend.Opacity = dynamicOpacity;
				if (shouldChangeFillOpacity)
					_legend.FillOpacity = dynamicOpacity;
			}
		}
		
		public LineStyleItem2 GetLineStyle()
		{
			return null;
		}

		public void SetLineStyle(LineStyleItem2 lineStyleItem)
		{
			
		}

		public HatchPattern GetHatchPattern(out bool supportsHatchPatterns, out float? hatchScale)
		{
			supportsHatchPatterns = false;
			hatchScale = null;
			return null;
		}

		public void SetHatchPattern(HatchPattern hatchPattern, float? hatchScale, bool hatchScaleMismatch, BBColor? hatchColor)
		{
			
		}

		/// <summary>
		/// Returning false reports that the legend has no line start to read; the same pattern
		/// holds for the line end below.
		/// </summary>
		public bool GetLineStart(out LineEndEnum lineStart, out float? lineStartScale)
		{
			lineStart = default(LineEndEnum);
			lineStartScale = null;
			return false;
		}

		public void SetLineStart(LineEndEnum? lineStart, float? lineScale, bool lineScaleMismatch)
		{
			
		}

		public bool GetLineEnd(out LineEndEnum lineEnd, out float? lineEndScale)
		{
			lineEnd = default(LineEndEnum);
			lineEndScale = null;
			return false;
		}

		public void SetLineEnd(LineEndEnum? lineEnd, float? LineScale, bool lineScaleMismatch)
		{
			
		}

		/// <summary>
		/// Registers each value only while CanRegisterValue holds, so a value that has proved mixed
		/// across the selection is not read again from later legends.
		/// </summary>
		public void PopulateFontProperties(FontProperties properties)
		{
			Standard14.FontStyleEnu fontStyle;
			if (properties.FamilyItem.CanRegisterValue)
			{
				AFontItem fontItem = null;
				FontFamilyItem fontFamilyItem = null;
				// The family comes from the first font's matching font item. A MissingFontItem
				// registers null, which leaves the family unknown for every later painter as well.
				// With no font, fontItem stays null and is passed to FindFamily as null.
				DradeZa.Fonts.PDFFont pdfFont = _legend.GetFirstFont();
				if (pdfFont != null)
                {
					fontItem = pdfFont.MatchingFontItem;
				}
				if (!(fontItem is MissingFontItem))
				{
					fontFamilyItem = Revu.Application.AnnotationPropertyManager.FindFamily(fontItem);
				}
				properties.FamilyItem.RegisterValue(fontFamilyItem);
			}
            // Each of the body, title and header blocks reads bold and italic from that section's
            // FontStyleEnu flags, and underline and strike-through from separate booleans.
            fontStyle = _legend.BodyFontStyle;
            if (properties.Style.Bold.CanRegisterValue)
			{
                var value = fontStyle.HasFlag(Standard14.FontStyleEnu.Bold);
                properties.Style.Bold.RegisterValue(value);
			}
			if (properties.Style.Italic.CanRegisterValue)
			{
                var value = fontStyle.HasFlag(Standard14.FontStyleEnu.Italic);
                properties.Style.Italic.RegisterValue(value);
            }
            if (properties.Style.Underline.CanRegisterValue)
            {
                var value = _legend.BodyUnderline;
                properties.Style.Underline.RegisterValue(value);
            }
            if (properties.Style.StrikeThrough.CanRegisterValue)
            {
                var value = _legend.BodyStrikethrough;
                properties.Style.StrikeThrough.RegisterValue(value);
            }
            fontStyle = _legend.TitleFontStyle;
            if (properties.legendTitleStyle.Bold.CanRegisterValue)
            {
                var value = fontStyle.HasFlag(Standard14.FontStyleEnu.Bold);
                properties.legendTitleStyle.Bold.RegisterValue(value);
            }
            if (properties.legendTitleStyle.Italic.CanRegisterValue)
            {
                var value = fontStyle.HasFlag(Standard14.FontStyleEnu.Italic);
                properties.legendTitleStyle.Italic.RegisterValue(value);
            }
            if (properties.legendTitleStyle.Underline.CanRegisterValue)
            {
                var value = _legend.TitleUnderline;
                properties.legendTitleStyle.Underline.RegisterValue(value);
            }
            if (properties.legendTitleStyle.StrikeThrough.CanRegisterValue)
            {
                var value = _legend.TitleStrikethrough;
                properties.legendTitleStyle.StrikeThrough.RegisterValue(value);
            }
            fontStyle = _legend.HeaderFontStyle;
            if (properties.legendHeaderStyle.Bold.CanRegisterValue)
            {
                var value = fontStyle.HasFlag(Standard14.FontStyleEnu.Bold);
                properties.legendHeaderStyle.Bold.RegisterValue(value);
            }
            if (properties.legendHeaderStyle.Italic.CanRegisterValue)
            {
                var value = fontStyle.HasFlag(Standard14.FontStyleEnu.Italic);
                properties.legendHeaderStyle.Italic.RegisterValue(value);
            }
            if (properties.legendHeaderStyle.Underline.CanRegisterValue)
            {
                var value = _legend.HeaderUnderline;
                properties.legendHeaderStyle.Underline.RegisterValue(value);
            }
            if (properties.legendHeaderStyle.StrikeThrough.CanRegisterValue)
            {
                var value = _legend.HeaderStrikethrough;
                properties.legendHeaderStyle.StrikeThrough.RegisterValue(value);
            }
            // Font sizes are registered last, once for each of the three sections.
            if (properties.Style.FontSize.CanRegisterValue)
            {
                var value = _legend.BodyFontSize;
                properties.Style.FontSize.RegisterValue(value);
            }
            if (properties.legendTitleStyle.FontSize.CanRegisterValue)
            {
                var value = _legend.TitleFontSize;
                properties.legendTitleStyle.FontSize.RegisterValue(value);
            }
            if (properties.legendHeaderStyle.FontSize.CanRegisterValue)
            {
                var value = _legend.HeaderFontSize;
                properties.legendHeaderStyle.FontSize.RegisterValue(value);
            }
            // ForceValue overwrites whatever earlier painters registered, so any selection that
            // contains a legend reports auto font size as off.
            properties.AutoFontSize.ForceValue(false);
			if (properties.FontAlignment.CanRegisterValue)
			{
				HorizontalAlignmentEnum value = _legend.Alignment;
				properties.FontAlignment.RegisterValue(value);
			}
			if (properties.TextMargin.CanRegisterValue)
			{
				float? value = _legend.Margin;
				properties.TextMargin.RegisterValue(value);
			}
		}
		
		/// <summary>
		/// The body style comes from the body group. Title and header use their own group unless
		/// neither bold nor italic was set there; in that case the body group is applied to their
		/// current style. For example, with body Bold true and nothing set for the title, an Italic
		/// title becomes Bold|Italic.
		/// </summary>
		public void SetFontProperties(FontProperties properties, Dictionary<Standard14.FontStyleEnu, AFontItem> fontItems)
		{
            var fontStyle = properties.Style.GetFontStyle(_legend.BodyFontStyle);
			_legend.BodyFontStyle = fontStyle;
            var legendTitleFontStyle = properties.legendTitleStyle.GetFontStyle(_legend.TitleFontStyle);
            if (!properties.legendTitleStyle.IsBoldItalicSet)
                legendTitleFontStyle = properties.Style.GetFontStyle(_legend.TitleFontStyle);
            _legend.TitleFontStyle = legendTitleFontStyle;
            var legendHeaderFontStyle = properties.legendHeaderStyle.GetFontStyle(_legend.HeaderFontStyle);
            if (!properties.legendHeaderStyle.IsBoldItalicSet)
                legendHeaderFontStyle = properties.Style.GetFontStyle(_legend.HeaderFontStyle);
            _legend.HeaderFontStyle = legendHeaderFontStyle;

            AFontItem fontItem;
			// The font is looked up in fontItems by the body style just computed, so its bold and
			// italic match that style. If there is no entry for that style, the font is left as it
			// is.
			if (properties.FamilyItem.HasValue && fontItems.TryGetValue(fontStyle, out fontItem))
				_legend.SetFont(fontItem);
			if (properties.Style.Underline.HasValue)
				_legend.BodyUnderline = properties.Style.Underline.Value;
			// Underline, strike-through and size all follow the same rule for each section: the
			// section's own value wins, otherwise the body value applies, otherwise the property
			// stays unchanged.
			if (properties.legendTitleStyle.Underline.HasValue)
                _legend.TitleUnderline = properties.legendTitleStyle.Underline.Value;
			else if (properties.Style.Underline.HasValue)
				_legend.TitleUnderline = properties.Style.Underline.Value;
			if (properties.legendHeaderStyle.Underline.HasValue)
                _legend.HeaderUnderline = properties.legendHeaderStyle.Underline.Value;
			else if (properties.Style.Underline.HasValue)
				_legend.HeaderUnderline = properties.Style.Underline.Value;
            if (properties.Style.StrikeThrough.HasValue)
                _legend.BodyStrikethrough = properties.Style.StrikeThrough.Value;
            if (properties.legendTitleStyle.StrikeThrough.HasValue)
                _legend.TitleStrikethrough = properties.legendTitleStyle.StrikeThrough.Value;
			else if (properties.Style.StrikeThrough.HasValue)
				_legend.TitleStrikethrough = properties.Style.StrikeThrough.Value;
			if (properties.legendHeaderStyle.StrikeThrough.HasValue)
                _legend.HeaderStrikethrough = properties.legendHeaderStyle.StrikeThrough.Value;
			else if (properties.Style.StrikeThrough.HasValue)
				_legend.HeaderStrikethrough = properties.Style.StrikeThrough.Value;
            if (properties.Style.FontSize.HasValue)
                _legend.BodyFontSize = properties.Style.FontSize.Value;
            if (properties.legendTitleStyle.FontSize.HasValue)
                _legend.TitleFontSize = properties.legendTitleStyle.FontSize.Value;
			else if (properties.Style.FontSize.HasValue)
				_legend.TitleFontSize = properties.Style.FontSize.Value;
			if (properties.legendHeaderStyle.FontSize.HasValue)
                _legend.HeaderFontSize = properties.legendHeaderStyle.FontSize.Value;
			else if (properties.Style.FontSize.HasValue)
				_legend.HeaderFontSize = properties.Style.FontSize.Value;
            if (properties.FontAlignment.HasValue)
				_legend.Alignment = properties.FontAlignment.Value;
			if (properties.TextMargin.HasValue)
				_legend.Margin = properties.TextMargin.Value;
			
		}

		public bool? GetHighlight()
		{
			return null;
		}

		public void SetHighlight(bool highlight)
		{
			
		}

		public void PopulateMeasurementProperties(MeasurementProperties properties)
		{

		}

		public void SetMeasurementProperties(MeasurementProperties properties)
		{
		
		}

		public bool GetTextShape(out FreeTextShapeEnu? shape)
		{
			shape = null;
			return false;
		}

		public void SetTextShape(FreeTextShapeEnu shape)
		{
			
		}

		public bool HasSessionStateHistoryColor
		{
			get
			{
				return _legend.Stamp.HasSessionStateHistoryColor;
			}
		}
	}
}
