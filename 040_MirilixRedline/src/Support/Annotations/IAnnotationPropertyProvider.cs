/*
 * Defines a read-only source of the style and metadata values an annotation can carry: stroke,
 * fill, mask and font colors with opacities, line width, style and end shapes, font face and
 * decoration, rotation, author, subject, rich-text comments, lock state, layout position and size,
 * count style and scale, and a label. Every member is a getter only, so each implementer decides
 * where each value comes from and when it changes.
 */
using System.Drawing;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Utilities;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using ColorManagement=DradeZa.ColorManagement;

using PSLayout = DradeZa.Annotations.PSLayout;
using PSMeasure = DradeZa.Annotations.PSMeasure;
using PSText = DradeZa.Annotations.PSText;
using PSTypewriter = DradeZa.Annotations.PSTypewriter;
using PSGeom = DradeZa.Annotations.PSGeom;

namespace Mirilix.Redline.Support.Annotations
{
    public interface IAnnotationPropertyProvider
    {
        Color   Color               { get; }
        Color   ColorFill           { get; }
        Color   ColorMask           { get; }
        float   ColorMaskTolerance  { get; }
        Color   ColorFont           { get; }
        float   Opacity             { get; }
        float   OpacityFill         { get; }
        float   OpacityDynamic      { get; }
        float   LineWidth           { get; }
        LineStyleItem LineStyle     { get; }
        /// <summary>
        /// Start and end line endings are separate values, so each end of a line can take its own
        /// shape.
        /// </summary>
        Annotation.LineEndEnum LineStart { get; }
        Annotation.LineEndEnum LineEnd   { get; }

        DradeZa.Fonts.Cache.FontItem.AFontItem   FontItem        { get; }
        Standard14.FontStyleEnu FontStyle  { get; }
        float   FontSize            { get; }
        Annotation.JustificationEnu   FontAlignment  { get; }
        bool    FontUnderline       { get; }
        bool    FontStrikeThrough   { get; }
        /// <summary>
        /// Subscript and superscript are independent flags here; nothing in the interface stops
        /// both being true at once.
        /// </summary>
        bool    FontSubscript       { get; }
        bool    FontSuperscript     { get; }

        float   Rotation            { get; }
        string  Author              { get; }
        string  Subject             { get; }
        PDFRichText Comments        { get; }
        bool    Lock                { get; }
        float   LayoutLocationX     { get; }
        float   LayoutLocationY     { get; }
        float   LayoutSizeWidth     { get; }
        float   LayoutSizeHeight    { get; }
        MeasureCountStyleEnum CountStyle   { get; }
        float   CountScale          { get; }

        string  Label               { get; }
    }
}
