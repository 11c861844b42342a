using System.Collections.Generic;

using Mirilix.Types.Core.Enums;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.Fonts.Cache.FontItem;


namespace Mirilix.Windows.View.Input.Edit.FormatPainter {
  /// <summary>
  /// Interface for implementing behavior specific to different types of markup.
  /// </summary>
  interface IPainter {
    /// <summary>
    /// Adds the colors from the Format Painter markup to the cache.
    /// </summary>
    /// <param name="caches"></param>
    /// <param name="allowTransparent"></param>
    void AddToColorCaches(ColorCaches caches, bool allowTransparent);

    /// <summary>
    /// Applies the specified colors to the assigned markup.
    /// </summary>
    /// <param name="primaryColors">The collection of mappings between primary and alternate colors to use in the new markup annotation.</param>
    /// <param name="allowTransparent">Whether the method call should be allowed to succeed even if the primary color is none.</param>
    void ApplyColor(PrimaryColors primaryColors, bool allowTransparent);

    /// <summary>
    /// Gets a nullable value indicating the line width of the current markup annotation.
    /// </summary>
    float? LineWidth { get; }
    /// <summary>
    /// Sets the line width of the current markup annotation.
    /// </summary>
    /// <param name="lineWidth">The new line width, or null if the value is not known.</param>
    /// <param name="allowZero">Whether the method call should be allowed to succeed even if the line width is zero.</param>
    void SetLineWidth(float lineWidth, bool allowZero);

    /// <summary>
    /// The caller passes primaryOpacity in by ref so this markup can refine it, and the out flag
    /// reports whether it was settled.
    /// </summary>
    void GetOpacity(ref float? primaryOpacity, out bool primaryOpacityDetermined);
    /// <summary>
    /// Returns null when no fill opacity applies.
    /// </summary>
    float? GetFillOpacity();
    /// <summary>
    /// A null value for either argument leaves that opacity without a new value.
    /// </summary>
    void SetOpacity(float? opacity, float? fillOpacity);
    void SetDynamicOpacity(float dynamicOpacity);

    LineStyleItem2 GetLineStyle();
    void SetLineStyle(LineStyleItem2 lineStyleItem);

    /// <summary>
    /// The out flag reports whether this markup type supports hatch patterns at all.
    /// </summary>
    HatchPattern GetHatchPattern(out bool supportsHatchPatterns, out float? hatchScale);
    /// <summary>
    /// The mismatch flag records that the source hatch scale differed between markups.
    /// </summary>
    void SetHatchPattern(HatchPattern hatchPattern, float? hatchScale, bool hatchScaleMismatch, BBColor? hatchColor);

    /// <summary>
    /// Returns whether a line start applies, and outputs its style and scale.
    /// </summary>
    bool GetLineStart(out LineEndEnum lineStart, out float? lineStartScale);
    /// <summary>
    /// A null style or scale means that value is not known.
    /// </summary>
    void SetLineStart(LineEndEnum? lineStart, float? lineScale, bool lineScaleMismatch);

    /// <summary>
    /// Returns whether a line end applies, and outputs its style and scale.
    /// </summary>
    bool GetLineEnd(out LineEndEnum lineEnd, out float? LineEndScale);
    /// <summary>
    /// A null style or scale means that value is not known.
    /// </summary>
    void SetLineEnd(LineEndEnum? lineEnd, float? LineScale, bool lineScaleMismatch);

    /// <summary>
    /// Fills the shared properties object from this markup.
    /// </summary>
    void PopulateFontProperties(FontProperties properties);
    /// <summary>
    /// The font items are keyed by Standard 14 style, so a style can be matched to a concrete font.
    /// </summary>
    void SetFontProperties(FontProperties properties, Dictionary<Standard14.FontStyleEnu, AFontItem> fontItems);

    /// <summary>
    /// Querys the Highlight Property of the current markup annotation.
    /// </summary>
    bool? GetHighlight();
    /// <summary>
    /// Sets the Highlight property of the current markup annotation.
    /// </summary>
    /// <param name="highlight">The new highlight value for FreeText, or null if the value is not known.</param>
    void SetHighlight(bool highlight);

    /// <summary>
    /// Fills the shared measurement properties from this markup.
    /// </summary>
    void PopulateMeasurementProperties(MeasurementProperties properties);
    void SetMeasurementProperties(MeasurementProperties properties);

    /// <summary>
    /// Returns whether a text shape applies; the shape itself may still be null.
    /// </summary>
    bool GetTextShape(out FreeTextShapeEnu? shape);
    void SetTextShape(FreeTextShapeEnu shape);

		/// <summary>
		/// Reports whether the session history already holds a color for this markup.
		/// </summary>
		bool HasSessionStateHistoryColor { get; }
  }
}
