/*
 * Wraps a single AnnotationMarkup so that the format painter can read its styling into shared
 * accumulators and write styling back onto it. Each getter and setter first checks the matching
 * AnnotationPropertyEnu flag in SupportedProperties, then uses type tests to reach the subclass
 * that actually holds the value (free text, line, polyline, shape, ink or one of the measurement
 * kinds). The Populate and GetOpacity methods merge values across several markups: the first value
 * seen is recorded, and a differing value clears it and sets a mismatch marker. The Set methods
 * read those same accumulator fields and skip any value that is absent or flagged as mismatched,
 * so one merged set of properties can be applied to each target painter.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText;
using static DradeZa.Fonts.RichText.PDFRichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Line;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using MeasureCountStyleEnum = DradeZa.Annotations.MeasureCountStyleEnum;

namespace Mirilix.Windows.View.Input.Edit.FormatPainter;

internal class MarkupPainter : IPainter
{
	/// <summary>
	/// Every member reads and writes through this reference. It is assigned only in the
	/// constructor.
	/// </summary>
	private AnnotationMarkup _markup;

	public AnnotationMarkup Markup => _markup;

	public MarkupPainter(AnnotationMarkup markup)
	{
		_markup = markup;
	}

	/// <summary>
	/// Adds this markup's colours to the per-slot caches. For free text the stroke slot takes
	/// LineColor instead of Color, and the line-end slot is filled only for free text. A hatch
	/// colour is added only when the shape supports hatching and has a non-empty HatchName, so a
	/// shape with no hatch adds nothing to HatchCache.
	/// </summary>
	public void AddToColorCaches(ColorCaches caches, bool allowTransparent)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.Color))
		{
			if (_markup is AnnotationFreeText)
			{
				ColorCaches.AddColor(caches.ColorCache, ((AnnotationFreeText)_markup).LineColor, allowTransparent);
			}
			else
			{
				ColorCaches.AddColor(caches.ColorCache, _markup.Color, allowTransparent);
			}
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill))
		{
			ColorCaches.AddColor(caches.FillCache, _markup.InteriorColor, allowTransparent);
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFont))
		{
			ColorCaches.AddColor(caches.TextCache, _markup.RichText.DefaultColor, allowTransparent);
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineEnd) && _markup is AnnotationFreeText)
		{
			ColorCaches.AddColor(caches.LineEndCache, ((AnnotationFreeText)_markup).LineEndColor, allowTransparent);
		}
		// The "not false" pattern accepts any SupportsHatchPatterns value other than false.
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.HatchPattern) && _markup is AnnotationShapeBase { SupportsHatchPatterns: not false } annotationShapeBase && !string.IsNullOrEmpty(annotationShapeBase.HatchName))
		{
			ColorCaches.AddColor(caches.HatchCache, annotationShapeBase.HatchColor, allowTransparent);
		}
	}

	/// <summary>
	/// Each colour slot is written only when primaryColors carries a value for it and
	/// PrimaryColors.CheckTransparent accepts the current colour under allowTransparent. The text
	/// colour skips that check and goes through RichText.SetStyle. Hatch colour is applied in
	/// SetHatchPattern, not here.
	/// </summary>
	public void ApplyColor(PrimaryColors primaryColors, bool allowTransparent)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.Color))
		{
			if (_markup is AnnotationFreeText)
			{
				if (primaryColors.Color.HasValue && PrimaryColors.CheckTransparent(((AnnotationFreeText)_markup).LineColor, allowTransparent))
				{
					((AnnotationFreeText)_markup).LineColor = primaryColors.Color.Value;
				}
			}
			else if (primaryColors.Color.HasValue && PrimaryColors.CheckTransparent(_markup.Color, allowTransparent))
			{
				_markup.Color = primaryColors.Color.Value;
			}
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill) && primaryColors.Fill.HasValue && PrimaryColors.CheckTransparent(_markup.InteriorColor, allowTransparent))
		{
			_markup.InteriorColor = primaryColors.Fill.Value;
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFont) && primaryColors.Text.HasValue)
		{
			_markup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, primaryColors.Text.Value);
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineEnd) && _markup is AnnotationFreeText && primaryColors.LineEnd.HasValue && PrimaryColors.CheckTransparent(((AnnotationFreeText)_markup).LineEndColor, allowTransparent))
		{
			((AnnotationFreeText)_markup).LineEndColor = primaryColors.LineEnd.Value;
		}
	}

	/// <summary>
	/// Null means the markup has no line width property, which is different from a width of zero.
	/// </summary>
	public float? LineWidth
	{
		get
		{
			if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineWidth))
			{
				return _markup.BorderWidth;
			}
			return null;
		}
	}

	/// <summary>
	/// The allowZero test looks at the current width, not the new one. For example, a shape with
	/// BorderWidth 0 painted with width 2 stays at 0 unless allowZero is true, while a shape at
	/// width 1 takes the 2.
	/// </summary>
	public void SetLineWidth(float lineWidth, bool allowZero)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineWidth) && (_markup.BorderWidth > 0f || allowZero))
		{
			_markup.BorderWidth = lineWidth;
		}
	}

	/// <summary>
	/// Merges this markup's opacity into primaryOpacity. A null input is treated as not yet seeded
	/// and takes this opacity. An equal value leaves it alone. A conflicting value clears it and
	/// sets primaryOpacityDetermined to true. Example: 0.5, then 0.5, then 0.8 gives 0.5, 0.5, then
	/// null with determined true. Because null means unseeded, the next call after a conflict seeds
	/// it again.
	/// </summary>
	public void GetOpacity(ref float? primaryOpacity, out bool primaryOpacityDetermined)
	{
		primaryOpacityDetermined = false;
		if (!_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.Opacity))
		{
			return;
		}
		float opacity = _markup.Opacity;
		if (!primaryOpacity.HasValue)
		{
			primaryOpacity = opacity;
		}
		else
		{
			if (BBMath.Equals(primaryOpacity.Value, opacity))
			{
				return;
			}
			AnnotationShapeBase annotationShapeBase = _markup as AnnotationShapeBase;
			// A shape with zero border width and opacity 1 is left out of the comparison, so it
			// neither conflicts with nor replaces the recorded value.
			if (annotationShapeBase != null && BBMath.IsZero(annotationShapeBase.BorderWidth) && BBMath.Equals(opacity, 1f))
			{
				return;
			}
			primaryOpacity = null;
			primaryOpacityDetermined = true;
		}
	}

	/// <summary>
	/// When the flag is set but the markup is neither a shape nor free text, 1 is reported. Null is
	/// returned only when fill opacity is unsupported.
	/// </summary>
	public float? GetFillOpacity()
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.OpacityFill))
		{
			float opacity = 1f;
			if (_markup is AnnotationShapeBase)
			{
				opacity = ((AnnotationShapeBase)_markup).OpacityFill;
			}
			else if (_markup is AnnotationFreeText)
			{
				opacity = ((AnnotationFreeText)_markup).OpacityFill;
			}
			return opacity;
		}
		return null;
	}

	/// <summary>
	/// Fill and stroke opacity are applied independently. Each one needs both a value and its own
	/// support flag.
	/// </summary>
	public void SetOpacity(float? opacity, float? fillOpacity)
	{
		if (fillOpacity.HasValue && _markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.OpacityFill))
		{
			if (_markup is AnnotationShapeBase)
			{
				((AnnotationShapeBase)_markup).OpacityFill = fillOpacity.Value;
			}
			else if (_markup is AnnotationFreeText)
			{
				((AnnotationFreeText)_markup).OpacityFill = fillOpacity.Value;
			}
		}
		if (opacity.HasValue && _markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.Opacity))
		{
			_markup.Opacity = opacity.Value;
		}
	}

	/// <summary>
	/// Passes a one-element list to the property manager, so dynamic opacity uses the same path as
	/// a multi-selection update.
	/// </summary>
	public void SetDynamicOpacity(float dynamicOpacity)
	{
		Revu.Application.AnnotationPropertyManager.UpdateOpacityDyanmic(new List<Annotation> { _markup }, dynamicOpacity, false);
	}

	/// <summary>
	/// The matching is done by LineSetManager.MatchStyleItem2 against this markup.
	/// </summary>
	public LineStyleItem2 GetLineStyle()
	{
		return Revu.Application.LineSetManager.MatchStyleItem2(_markup);
	}

	/// <summary>
	/// Built-in styles marked as line effects need the LineEffect flag, and custom styles need
	/// LineStyleCustom. When that extra flag is missing, the markup keeps its current style. Any
	/// other style is applied as soon as LineStyle is supported.
	/// </summary>
	public void SetLineStyle(LineStyleItem2 lineStyleItem)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyle))
		{
			Mirilix.Types.Core.Interfaces.ILineStyle lineStyle = lineStyleItem?.LineStyle;
			if (!(lineStyle is LineStyleBuiltIn lineStyleBuiltIn))
			{
				if (lineStyle is LineStyleCustom && !_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyleCustom))
				{
					return;
				}
			}
			else if (lineStyleBuiltIn.IsLineEffect && !_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineEffect))
			{
				return;
			}
			_markup.SetLineStyle(lineStyleItem.LineStyle);
		}
	}

	/// <summary>
	/// When the shape supports hatching but HatchName is empty, control falls through to the reset
	/// below. That case therefore reports false and a null scale, the same as an unsupported
	/// markup. True and a scale are reported only together with a FindHatchPattern lookup.
	/// </summary>
	public HatchPattern GetHatchPattern(out bool supportsHatchPatterns, out float? hatchScale)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.HatchPattern) && _markup is AnnotationShapeBase { SupportsHatchPatterns: not false } annotationShapeBase)
		{
			supportsHatchPatterns = true;
			hatchScale = annotationShapeBase.HatchScale;
			if (!string.IsNullOrEmpty(annotationShapeBase.HatchName))
			{
				return Revu.Application.HatchSetManager.FindHatchPattern(annotationShapeBase.HatchName);
			}
		}
		supportsHatchPatterns = false;
		hatchScale = null;
		return null;
	}

	/// <summary>
	/// A null pattern clears the hatch and returns before scale or colour are touched. The scale is
	/// copied only when the sources agreed on it, and the colour only when one is given.
	/// </summary>
	public void SetHatchPattern(HatchPattern hatchPattern, float? hatchScale, bool hatchScaleMismatch, BBColor? hatchColor)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.HatchPattern) && _markup is AnnotationShapeBase { SupportsHatchPatterns: not false } annotationShapeBase)
		{
			if (hatchPattern == null)
			{
				annotationShapeBase.ClearHatchPattern();
				return;
			}
			annotationShapeBase.SetHatchPattern(hatchPattern);
			if (!hatchScaleMismatch && hatchScale.HasValue)
			{
				annotationShapeBase.HatchScale = hatchScale.Value;
			}
			if (hatchColor.HasValue)
			{
				annotationShapeBase.HatchColor = hatchColor.Value;
			}
		}
	}

	/// <summary>
	/// Only lines and polylines carry a start marker. Any other markup returns false with the
	/// default marker and a null scale, even if the flag is set.
	/// </summary>
	public bool GetLineStart(out LineEndEnum lineStart, out float? lineStartScale)
	{
		lineStart = default(LineEndEnum);
		lineStartScale = null;
		if (!_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStart))
		{
			return false;
		}
		if (_markup is AnnotationLine)
		{
			lineStart = ((AnnotationLine)_markup).StartLine;
			lineStartScale = ((AnnotationLine)_markup).StartLineScale;
			return true;
		}
		if (_markup is AnnotationPolyline)
		{
			lineStart = ((AnnotationPolyline)_markup).StartLine;
			lineStartScale = ((AnnotationPolyline)_markup).StartLineScale;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The marker style is written before the scale check, so a mismatched or absent scale still
	/// lets the style through. lineStart.Value requires a value whenever the markup is a line or
	/// polyline.
	/// </summary>
	public void SetLineStart(LineEndEnum? lineStart, float? lineScale, bool lineScaleMismatch)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStart))
		{
			if (_markup is AnnotationLine)
			{
				((AnnotationLine)_markup).StartLine = lineStart.Value;
			}
			else if (_markup is AnnotationPolyline)
			{
				((AnnotationPolyline)_markup).StartLine = lineStart.Value;
			}
			if (lineScaleMismatch || !lineScale.HasValue)
			{
				return;
			}
			if (_markup is AnnotationLine)
			{
				((AnnotationLine)_markup).StartLineScale = lineScale.Value;
			}
			else if (_markup is AnnotationPolyline)
			{
				((AnnotationPolyline)_markup).StartLineScale = lineScale.Value;
			}
		}
	}

	/// <summary>
	/// Unlike the line start, free text also reports an end marker, through its LineEnd and
	/// LineEndScale properties.
	/// </summary>
	public bool GetLineEnd(out LineEndEnum lineEnd, out float? lineEndScale)
	{
		lineEnd = default(LineEndEnum);
		lineEndScale = null;
		if (!_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineEnd))
		{
			return false;
		}
		if (_markup is AnnotationLine)
		{
			lineEnd = ((AnnotationLine)_markup).EndLine;
			lineEndScale = ((AnnotationLine)_markup).EndLineScale;
			return true;
		}
		if (_markup is AnnotationPolyline)
		{
			lineEnd = ((AnnotationPolyline)_markup).EndLine;
			lineEndScale = ((AnnotationPolyline)_markup).EndLineScale;
			return true;
		}
		if (_markup is AnnotationFreeText)
		{
			lineEnd = ((AnnotationFreeText)_markup).LineEnd;
			lineEndScale = ((AnnotationFreeText)_markup).LineEndScale;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Follows the same order as SetLineStart: the marker always goes first, and the scale only
	/// when it is present and not mismatched.
	/// </summary>
	public void SetLineEnd(LineEndEnum? lineEnd, float? lineScale, bool lineScaleMismatch)
	{
		if (!_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineEnd))
		{
			return;
		}
		if (_markup is AnnotationLine)
		{
			((AnnotationLine)_markup).EndLine = lineEnd.Value;
		}
		else if (_markup is AnnotationPolyline)
		{
			((AnnotationPolyline)_markup).EndLine = lineEnd.Value;
		}
		else if (_markup is AnnotationFreeText)
		{
			((AnnotationFreeText)_markup).LineEnd = lineEnd.Value;
		}
		if (lineScaleMismatch || !lineScale.HasValue)
		{
			return;
		}
		if (_markup is AnnotationLine)
		{
			((AnnotationLine)_markup).EndLineScale = lineScale.Value;
		}
		else if (_markup is AnnotationPolyline)
		{
			((AnnotationPolyline)_markup).EndLineScale = lineScale.Value;
		}
		else if (_markup is AnnotationFreeText)
		{
			((AnnotationFreeText)_markup).LineEndScale = lineScale.Value;
		}
	}

	/// <summary>
	/// Registers the font settings only into slots whose CanRegisterValue is true. Font size and
	/// auto size are the exception: they are also forced so the two stay exclusive. With autosize
	/// on, FontSize is forced to null and AutoFontSize is registered true. Otherwise FontSize is
	/// registered and AutoFontSize is forced false.
	/// </summary>
	public void PopulateFontProperties(FontProperties properties)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.Font))
		{
			if (properties.FamilyItem.CanRegisterValue)
			{
				AFontItem fontItem;
				// A MissingFontItem default registers a null family instead of searching for one
				// through FindFamily.
				FontFamilyItem value = ((!((fontItem = _markup.RichText.GetDefaultFontItem(false)) is MissingFontItem)) ? Revu.Application.AnnotationPropertyManager.FindFamily(fontItem) : null);
				properties.FamilyItem.RegisterValue(value);
			}
			Standard14.FontStyleEnu defaultFontStyle2 = _markup.RichText.DefaultFontStyle;
			if (properties.Style.Bold.CanRegisterValue)
			{
				bool value2 = defaultFontStyle2.HasFlag(Standard14.FontStyleEnu.Bold);
				properties.Style.Bold.RegisterValue(value2);
			}
			if (properties.Style.Italic.CanRegisterValue)
			{
				bool value3 = defaultFontStyle2.HasFlag(Standard14.FontStyleEnu.Italic);
				properties.Style.Italic.RegisterValue(value3);
			}
			if (properties.Style.Underline.CanRegisterValue)
			{
				bool value4 = _markup.RichText.DefaultUnderline;
				properties.Style.Underline.RegisterValue(value4);
			}
			if (properties.Style.StrikeThrough.CanRegisterValue)
			{
				bool value5 = _markup.RichText.DefaultStrikeThrough;
				properties.Style.StrikeThrough.RegisterValue(value5);
			}
		}
		// Autosize can be true only for free text. Any other markup falls through to the fixed
		// font size branch.
		bool autosizeText = false;
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoFontSize))
		{
			AnnotationFreeText annotationFreeText = _markup as AnnotationFreeText;
			if (annotationFreeText != null)
			{
				autosizeText = annotationFreeText.AutosizeText;
			}
		}
		if (autosizeText)
		{
			// ForceValue is not gated by CanRegisterValue, so it applies on every call that
			// reaches this branch.
			properties.Style.FontSize.ForceValue(null);
			if (properties.AutoFontSize.CanRegisterValue)
			{
				properties.AutoFontSize.RegisterValue(true);
			}
		}
		else if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontSize))
		{
			if (properties.Style.FontSize.CanRegisterValue)
			{
				float defaultFontSize = _markup.RichText.DefaultFontSize;
				properties.Style.FontSize.RegisterValue(defaultFontSize);
			}
			properties.AutoFontSize.ForceValue(false);
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontAlignment) && properties.FontAlignment.CanRegisterValue)
		{
			HorizontalAlignmentEnum defaultJustification = _markup.RichText.DefaultJustification;
			properties.FontAlignment.RegisterValue(defaultJustification);
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontVAlignment) && properties.FontVAlignment.CanRegisterValue)
		{
			// Vertical alignment is read from RichText.Body rather than from a default style, and
			// the setter writes it back there too.
			VerticalAlignmentEnum vJustification = _markup.RichText.Body.VJustification;
			properties.FontVAlignment.RegisterValue(vJustification);
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.TextMargin) && properties.TextMargin.CanRegisterValue)
		{
			// When no default margin has been set, null is registered.
			float? value6 = null;
			if (_markup.RichText.DefaultMarginSet)
			{
				value6 = _markup.RichText.DefaultMargin;
			}
			properties.TextMargin.RegisterValue(value6);
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineHeight) && properties.LineHeight.CanRegisterValue)
		{
			float defaultLineHeight = _markup.RichText.DefaultLineHeight;
			properties.LineHeight.RegisterValue(defaultLineHeight);
		}
	}

	/// <summary>
	/// First the new font style is derived by passing the current default style to
	/// Style.GetFontStyle, and it is written only if it changed. The font item is then looked up
	/// under that resulting style, so the face matches the chosen bold or italic variant. If there
	/// is no family value or no dictionary entry for that style, the font is left unchanged.
	/// </summary>
	public void SetFontProperties(FontProperties properties, Dictionary<Standard14.FontStyleEnu, AFontItem> fontItems)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.Font))
		{
			Standard14.FontStyleEnu fontStyle = properties.Style.GetFontStyle(_markup.RichText.DefaultFontStyle);
			if (fontStyle != _markup.RichText.DefaultFontStyle)
			{
				_markup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, fontStyle);
			}
			if (properties.FamilyItem.HasValue && fontItems.TryGetValue(fontStyle, out var value))
			{
				_markup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, value);
			}
			if (properties.Style.Underline.HasValue)
			{
				_markup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, properties.Style.Underline.Value);
			}
			if (properties.Style.StrikeThrough.HasValue)
			{
				_markup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.StrikeThrough, properties.Style.StrikeThrough.Value);
			}
		}
		// The cast assumes the AutoFontSize flag appears only on free text markups.
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoFontSize) && properties.AutoFontSize.HasValue)
		{
			(_markup as AnnotationFreeText).AutosizeText = properties.AutoFontSize.Value;
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontSize) && properties.Style.FontSize.HasValue)
		{
			_markup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, properties.Style.FontSize.Value);
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontAlignment) && properties.FontAlignment.HasValue)
		{
			_markup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, properties.FontAlignment.Value);
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontVAlignment) && properties.FontVAlignment.HasValue)
		{
			// Vertical alignment and margin are assigned on RichText.Body directly, while the
			// other text settings go through SetStyle.
			_markup.RichText.Body.VJustification = properties.FontVAlignment.Value;
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.TextMargin) && properties.TextMargin.HasValue)
		{
			_markup.RichText.Body.Margin = properties.TextMargin.Value;
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineHeight) && properties.LineHeight.HasValue)
		{
			_markup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, properties.LineHeight.Value);
		}
	}

	/// <summary>
	/// Highlight means the Multiply blend mode. Null is returned only when blending is unsupported.
	/// A supported markup that is not a shape, line or ink reports false.
	/// </summary>
	public bool? GetHighlight()
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.BlendMode))
		{
			bool value = false;
			if (_markup is AnnotationShapeBase)
			{
				value = ((AnnotationShapeBase)_markup).BlendMode == GraphicsUtil.BlendModeEnum.Multiply;
			}
			else if (_markup is AnnotationLine)
			{
				value = ((AnnotationLine)_markup).BlendMode == GraphicsUtil.BlendModeEnum.Multiply;
			}
			else if (_markup is AnnotationInk)
			{
				value = ((AnnotationInk)_markup).BlendMode == GraphicsUtil.BlendModeEnum.Multiply;
			}
			return value;
		}
		return null;
	}

	/// <summary>
	/// Setting false always writes Normal, so any other blend mode is replaced rather than kept.
	/// </summary>
	public void SetHighlight(bool highlight)
	{
		if (!_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.BlendMode))
		{
			return;
		}
		if (_markup is AnnotationShapeBase)
		{
			((AnnotationShapeBase)_markup).BlendMode = (highlight ? GraphicsUtil.BlendModeEnum.Multiply : GraphicsUtil.BlendModeEnum.Normal);
		}
		else if (_markup is AnnotationLine)
		{
			((AnnotationLine)_markup).BlendMode = (highlight ? GraphicsUtil.BlendModeEnum.Multiply : GraphicsUtil.BlendModeEnum.Normal);
		}
		else if (_markup is AnnotationInk)
		{
			((AnnotationInk)_markup).BlendMode = (highlight ? GraphicsUtil.BlendModeEnum.Multiply : GraphicsUtil.BlendModeEnum.Normal);
		}
	}

	/// <summary>
	/// Merges each measurement setting with the same rule: the first value seen is stored, a
	/// differing value sets that field's mismatch flag and clears the value, and once a mismatch is
	/// set the field is left alone. The caption tests are separate if statements, so when a markup
	/// matches more than one type, the last match decides.
	/// </summary>
	public void PopulateMeasurementProperties(MeasurementProperties properties)
	{
		AnnotationMeasureArea annotationMeasureArea = _markup as AnnotationMeasureArea;
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ShowCaption))
		{
			bool? caption = null;
			AnnotationLine annotationLine = _markup as AnnotationLine;
			if (annotationLine != null)
			{
				caption = annotationLine.Caption;
			}
			AnnotationMeasurePerimeter annotationMeasurePerimeter = _markup as AnnotationMeasurePerimeter;
			if (annotationMeasurePerimeter != null)
			{
				caption = annotationMeasurePerimeter.Caption;
			}
			AnnotationMeasureAngle annotationMeasureAngle = _markup as AnnotationMeasureAngle;
			if (annotationMeasureAngle != null)
			{
				caption = annotationMeasureAngle.Caption;
			}
			if (annotationMeasureArea != null)
			{
				caption = annotationMeasureArea.Caption;
			}
			AnnotationMeasureRadius annotationMeasureRadius = _markup as AnnotationMeasureRadius;
			if (annotationMeasureRadius != null)
			{
				caption = annotationMeasureRadius.Caption;
			}
			AnnotationMeasureDiameter annotationMeasureDiameter = _markup as AnnotationMeasureDiameter;
			if (annotationMeasureDiameter != null)
			{
				caption = annotationMeasureDiameter.Caption;
			}
			// Example: captions true, true, then false leave showCaption null with
			// showCaptionMismatch true. Any later markup then changes nothing.
			if (caption.HasValue && !properties.showCaptionMismatch)
			{
				if (!properties.showCaption.HasValue)
				{
					properties.showCaption = caption;
				}
				else if (properties.showCaption.Value != caption.Value)
				{
					properties.showCaptionMismatch = true;
					properties.showCaption = null;
				}
			}
		}
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ShowAllMeasurements))
		{
			bool? captionEx = null;
			if (annotationMeasureArea != null)
			{
				captionEx = annotationMeasureArea.CaptionEx;
			}
			AnnotationMeasureRadius annotationMeasureRadius2 = _markup as AnnotationMeasureRadius;
			if (annotationMeasureRadius2 != null)
			{
				captionEx = annotationMeasureRadius2.CaptionEx;
			}
			AnnotationMeasureDiameter annotationMeasureDiameter2 = _markup as AnnotationMeasureDiameter;
			if (annotationMeasureDiameter2 != null)
			{
				captionEx = annotationMeasureDiameter2.CaptionEx;
			}
			if (captionEx.HasValue && !properties.showAllMeasurementsMismatch)
			{
				if (!properties.showAllMeasurements.HasValue)
				{
					properties.showAllMeasurements = captionEx;
				}
				else if (properties.showAllMeasurements.Value != captionEx.Value)
				{
					properties.showAllMeasurementsMismatch = true;
					properties.showAllMeasurements = null;
				}
			}
		}
		// Count style and scale are gathered for any count markup without checking
		// SupportedProperties. The scale is compared with BBMath.Equals rather than with !=.
		if (_markup is AnnotationMeasureCount annotationMeasureCount)
		{
			MeasureCountStyleEnum countStyle = annotationMeasureCount.CountStyle;
			float scale = annotationMeasureCount.Scale;
			if (!properties.countStyleMismatch)
			{
				if (!properties.countStyle.HasValue)
				{
					properties.countStyle = countStyle;
				}
				else if (properties.countStyle.Value != countStyle)
				{
					properties.countStyleMismatch = true;
					properties.countStyle = null;
				}
			}
			if (!properties.countScaleMismath)
			{
				if (!properties.countScale.HasValue)
				{
					properties.countScale = scale;
				}
				else if (!BBMath.Equals(properties.countScale.Value, scale))
				{
					properties.countScaleMismath = true;
					properties.countScale = null;
				}
			}
		}
		if (annotationMeasureArea != null)
		{
			bool showCentroid = annotationMeasureArea.ShowCentroid;
			// This return only skips the centroid merge, because it is the last block in the
			// method.
			if (properties.showCentroidMismatch)
			{
				return;
			}
			if (!properties.showCentroid.HasValue)
			{
				properties.showCentroid = showCentroid;
			}
			else if (properties.showCentroid.Value != showCentroid)
			{
				properties.showCentroidMismatch = true;
				properties.showCentroid = null;
			}
		}
	}

	/// <summary>
	/// Writes back only the values that are present and not mismatched. The centroid and count
	/// settings depend only on the markup type, not on SupportedProperties flags.
	/// </summary>
	public void SetMeasurementProperties(MeasurementProperties properties)
	{
		AnnotationMeasureArea annotationMeasureArea = _markup as AnnotationMeasureArea;
		if (properties.showCaption.HasValue && !properties.showCaptionMismatch && _markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ShowCaption))
		{
			AnnotationLine annotationLine = _markup as AnnotationLine;
			if (annotationLine != null)
			{
				annotationLine.Caption = properties.showCaption.Value;
			}
			AnnotationMeasurePerimeter annotationMeasurePerimeter = _markup as AnnotationMeasurePerimeter;
			if (annotationMeasurePerimeter != null)
			{
				annotationMeasurePerimeter.Caption = properties.showCaption.Value;
			}
			AnnotationMeasureAngle annotationMeasureAngle = _markup as AnnotationMeasureAngle;
			if (annotationMeasureAngle != null)
			{
				annotationMeasureAngle.Caption = properties.showCaption.Value;
			}
			if (annotationMeasureArea != null)
			{
				annotationMeasureArea.Caption = properties.showCaption.Value;
			}
			AnnotationMeasureRadius annotationMeasureRadius = _markup as AnnotationMeasureRadius;
			if (annotationMeasureRadius != null)
			{
				annotationMeasureRadius.Caption = properties.showCaption.Value;
			}
			AnnotationMeasureDiameter annotationMeasureDiameter = _markup as AnnotationMeasureDiameter;
			if (annotationMeasureDiameter != null)
			{
				annotationMeasureDiameter.Caption = properties.showCaption.Value;
			}
		}
		if (properties.showAllMeasurements.HasValue && !properties.showAllMeasurementsMismatch && _markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ShowAllMeasurements))
		{
			if (annotationMeasureArea != null)
			{
				annotationMeasureArea.CaptionEx = properties.showAllMeasurements.Value;
			}
			AnnotationMeasureRadius annotationMeasureRadius2 = _markup as AnnotationMeasureRadius;
			if (annotationMeasureRadius2 != null)
			{
				annotationMeasureRadius2.CaptionEx = properties.showAllMeasurements.Value;
			}
			AnnotationMeasureDiameter annotationMeasureDiameter2 = _markup as AnnotationMeasureDiameter;
			if (annotationMeasureDiameter2 != null)
			{
				annotationMeasureDiameter2.CaptionEx = properties.showAllMeasurements.Value;
			}
		}
		if (properties.showCentroid.HasValue && !properties.showCentroidMismatch && annotationMeasureArea != null)
		{
			annotationMeasureArea.ShowCentroid = properties.showCentroid.Value;
		}
		// Non-count markups stop here, because only count style and scale remain.
		if (!(_markup is AnnotationMeasureCount annotationMeasureCount))
		{
			return;
		}
		if (properties.countStyle.HasValue && !properties.countStyleMismatch)
		{
			annotationMeasureCount.CountStyle = properties.countStyle.Value;
		}
		if (properties.countScale.HasValue && !properties.countScaleMismath)
		{
			annotationMeasureCount.Scale = properties.countScale.Value;
		}
	}

	/// <summary>
	/// The cast assumes the TextShape flag appears only on free text. When the flag is absent,
	/// shape is null and false is returned.
	/// </summary>
	public bool GetTextShape(out FreeTextShapeEnu? shape)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.TextShape))
		{
			shape = (_markup as AnnotationFreeText).Shape;
			return true;
		}
		shape = null;
		return false;
	}

	public void SetTextShape(FreeTextShapeEnu shape)
	{
		if (_markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.TextShape))
		{
			(_markup as AnnotationFreeText).Shape = shape;
		}
	}

	public bool HasSessionStateHistoryColor => _markup.HasSessionStateHistoryColor;
}
