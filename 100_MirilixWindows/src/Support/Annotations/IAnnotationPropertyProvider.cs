using System.Drawing;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using DradeZa.Fonts.Cache.FontItem;

namespace Mirilix.Windows.Support.Annotations
{
    /// <summary>
    /// Read-only view of an annotation's properties: colors, opacity, line, font, layout and
    /// measurement display. Opacity and OpacityFill range from 0 to 100, so 50 means half opacity,
    /// not 0.5. The layout values use NaN for unspecified; test them with float.IsNaN, because NaN
    /// never equals itself and a == check always fails. Layout location is a fraction of the
    /// screen, for example LayoutLocationX 0.5 with LayoutSizeWidth 0.25 places a quarter-width
    /// annotation starting at the middle. MeasurementTypes is a uint holding the requested
    /// measurements together.
    /// </summary>
    public interface IAnnotationPropertyProvider
    {
        /// <summary>
        /// The color of the annotation.
        /// 
        /// May be a function of the "subject" or the annotation type.
        /// </summary>
        Color Color { get; }

        /// <summary>
        /// The color of the interior fill of the annotation, if applicable.
        /// </summary>
        Color ColorFill { get; }
        /// <summary>
        /// The mask color of an image annotation.
        /// </summary>
        Color ColorMask { get; }
        /// <summary>
        /// The mask tolerance of an image annotation.
        /// </summary>
        float ColorMaskTolerance { get; }
        /// <summary>
        /// The color of the text of the annotation, is applicable.
        /// </summary>
        Color ColorFont { get; }

        /// <summary>
        /// Opacity of the annotation's border and/or interior, if applicable.
        /// </summary>
        /// <remarks>Applies only to strokes. 0-100.</remarks>
        float Opacity { get; }

        /// <summary>
        /// Opacity of the annotation's interior.
        /// </summary>
        /// <remarks>Applies only to shapes with fillable interiors. 0-100.</remarks>
        float OpacityFill { get; }

        /// <summary>
        /// Form dynamic opacity of the annotations.
        /// </summary>
        float OpacityDynamic { get; }

        /// <summary>
        /// Strokable line width.
        /// </summary>
        float LineWidth { get; }

        /// <summary>
        /// Strokable line dash style.
        ///     Includes solid line.
        /// </summary>
        LineStyleItem2 LineStyle2 { get; }

        /// <summary>
        /// Strokable line end decorations.
        /// </summary>
        LineEndEnum LineStart { get; }

        /// <summary>
        /// Strokable line end decorations.
        /// </summary>
        LineEndEnum LineEnd { get; }

        /// <summary>
        /// Strokable line end decoration scales.
        /// </summary>
        float LineStartScale { get; }

        /// <summary>
        /// Strokable line end decoration scales.
        /// </summary>
        float LineEndScale { get; }

        /// <summary>
        /// The font item.
        /// </summary>
        AFontItem FontItem { get; }

        /// <summary>
        /// Text font style.
        /// </summary>
        Standard14.FontStyleEnu FontStyle { get; }

        /// <summary>
        /// Text pixel width.
        /// </summary>
        float FontSize { get; }

        /// <summary>
        /// Text font size auto resizes to fit border
        /// </summary>
        bool FontSizeAuto { get; }

        /// <summary>
        /// Text alignment direction.
        /// </summary>
        HorizontalAlignmentEnum FontAlignment { get; }

        /// <summary>
        /// Text vertical alignment type.
        /// </summary>
        VerticalAlignmentEnum FontVAlignment { get; }

        /// <summary>
        /// Text decoration.
        /// </summary>
        bool FontUnderline { get; }

        /// <summary>
        /// Text decoration.
        /// </summary>
        bool FontStrikeThrough { get; }

        /// <summary>
        /// Text decoration.
        /// </summary>
        bool FontSubscript { get; }

        /// <summary>
        /// Text decoration.
        /// </summary>
        bool FontSuperscript { get; }

        /// <summary>
        /// Rotation for display annotations.
        /// </summary>
        float Rotation { get; }

        /// <summary>
        /// Author and Subject are plain strings; Color may depend on Subject.
        /// </summary>
        string Author { get; }
        string Subject { get; }
        /// <summary>
        /// Rich text formatted string.
        /// </summary>
        PDFRichText Comments { get; }

        /// <summary>
        /// Locked annotations cannot be moved or resized.
        /// </summary>
        bool Lock { get; }

        /// <summary>
        /// Relative X screen position of the annotation.
        /// NaN = relative X screen position unspecified.
        /// 0 = left, 1 = right.
        /// </summary>
        float LayoutLocationX { get; }

        /// <summary>
        /// Relative Y screen position of the annotation.
        /// NaN = relative Y screen position unspecified.
        /// 0 = top, 1 = bottom.
        /// </summary>
        float LayoutLocationY { get; }

        /// <summary>
        /// Relative size of the annotation. 
        /// NaN = relative width unspecified.
        /// 1 = full width.
        /// </summary>
        float LayoutSizeWidth { get; }

        /// <summary>
        /// Relative size of the annotation. 
        /// NaN = relative height unspecified.
        /// 1 = full height.
        /// </summary>
        float LayoutSizeHeight { get; }

        /// <summary>
        /// Determines the shape drawn for count measurements.
        /// </summary>
        MeasureCountStyleEnum CountStyle { get; }

        /// <summary>
        /// Determines the size of the shape drawn for count measurements.
        /// </summary>
        float CountScale { get; }

        /// <summary>
        /// If true, shows the label for a count measurement
        /// </summary>
        bool ShowLabel { get; }

        /// <summary>
        /// Label text of a count measurement, used with ShowLabel.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Determines the pattern and color used to hatch the fill color on an area markup.
        /// </summary>
        HatchPattern HatchPattern { get; }

        /// <summary>
        /// Determines the hatch color used on the fill color of an area markup.
        /// </summary>
        Color HatchColor { get; }

        /// <summary>
        /// Determines the hatch scale used on the fill color of an area markup.
        /// </summary>
        float HatchScale { get; }

        /// <summary>
        /// If true, shows the caption on the measurement
        /// </summary>
        bool ShowCaption { get; }

        /// <summary>
        /// If true, shows all of the measurements for the annotation
        /// </summary>
        bool ShowAllMeasurements { get; }

        /// <summary>
        /// The measurements requested by the user.
        /// </summary>
        uint MeasurementTypes { get; }

        /// <summary>
        /// If true, shows the measurement values of each segment on
        /// the annotation.
        /// </summary>
        bool ShowSegmentValues { get; }

        /// <summary>
        /// If true, aligns the measurement values on the annotation's
        /// segments
        /// </summary>
        bool AlignOnSegment { get; }

        /// <summary>
        /// If true, draws the markup with blend mode. If false, draws the markup with normal blending.
        /// </summary>
        bool BlendMode { get; }
    }
}
