/*
 * Maps an annotation, or an annotation type, to the name of its icon and loads that icon from a
 * theme's image set. The annotation overload picks an AnnotationTypeEnu value from the
 * annotation's runtime class and a few of its properties, then hands it to the type overload,
 * which turns the enum into the image name. The two GetImage methods are thin wrappers: each gets
 * the name and resolves it through IImagesExtensions.GetImageFromName. Grouped parents are checked
 * before the class switch, so a group icon wins unless the caller asks to ignore groups.
 */
using System;
using System.Drawing;
using System.Windows.Controls;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Types.Core;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

namespace Mirilix.Windows.Support.Annotations
{
    /// <summary>
    /// Provides a mapping between annotations/annotation types and their respective images.
    /// </summary>
    public static class AnnotationImages
    {
        /// <summary>
        /// Statically provides a default image for the given annotation.
        /// </summary>
        /// <param name="pAnnotation">The annotation.</param>
        /// <param name="pIgnoreGroup">Optionally elide group parent icons.</param>
        /// <param name="theme">Theme for which to request image.</param>
        /// <returns>Returns the default image of the annotation.</returns>
        public static System.Drawing.Bitmap GetImage(Annotation pAnnotation, bool pIgnoreGroup = false, ITheme theme = null)
        {
            // The name is computed before any theme lookup, so a null annotation or an unmatched
            // class yields a null name here.
            var imageName = GetImageName(pAnnotation, pIgnoreGroup);
            // A null theme falls back to the global BBTheme.Theme, so callers that omit the
            // argument get the current application theme.
            return IImagesExtensions.GetImageFromName((theme ?? BBTheme.Theme).Images, imageName);
        }

        /// <summary>
        /// Statically provides the default image name for the given annotation.
        /// </summary>
        /// <param name="pAnnotation">The annotation.</param>
        /// <param name="pIgnoreGroup">Optionally elide group parent icons.</param>
        /// <returns>Returns the default image name of the annotation.</returns>
        public static string GetImageName(Annotation pAnnotation, bool pIgnoreGroup = false)
        {
            // Any exception thrown while inspecting the annotation, such as from a property read
            // or cast, is reported through PDFUtil.Report.Err, and the method then returns null
            // instead of propagating it.
            try
            {
                // A null annotation gives a null name rather than the "MarkupGroup" fallback.
                if (pAnnotation == null)
                    return null;

                // Grouped parents take precedence over the class switch below. Passing
                // pIgnoreGroup = true skips this block, so a grouped caret gets "TextInsert"
                // instead of "ReviewText".
                if (pAnnotation.IsGroupedParent && !pIgnoreGroup)
                {
                    // These checks use "is", which also matches subclasses. The switch below
                    // matches the exact type name.
                    if (pAnnotation is AnnotationCaret)
                        return GetImageName(AnnotationTypeEnu.ReviewText);
                    if (pAnnotation is AnnotationMeasureCount)
                        return GetImageName(AnnotationTypeEnu.MeasureCount);
                    // Only a paper-cloud free-text parent gets its own group icon; every other
                    // grouped free-text or other class falls to "MarkupGroup".
                    if (pAnnotation is AnnotationFreeText && (pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.PaperCloud)
                        return GetImageName(AnnotationTypeEnu.CloudPlus);
                    else return "MarkupGroup";
                }

                // The switch compares the fully qualified runtime type name. A subclass of a
                // listed annotation class has a different name, matches no case and ends with the
                // null return after the try block.
                switch (pAnnotation.GetType().ToString())
                {
                    case "DradeZa.Annotations.AnnotationCircle":
                        return GetImageName(AnnotationTypeEnu.Circle);
                    case "DradeZa.Annotations.AnnotationMeasureDiameter":
                        return GetImageName(AnnotationTypeEnu.MeasureDiameter);
                    case "DradeZa.Annotations.AnnotationArc":                    
                        return GetImageName(AnnotationTypeEnu.Arc);                    
                    case "DradeZa.Annotations.AnnotationFreeText":
                        // Free text is split by FreeTextType. Example: a Flag free text maps to
                        // AnnotationTypeEnu.Flag and then to "Flag", while any type not listed
                        // here gets the "TextBox" icon.
                        switch ((pAnnotation as AnnotationFreeText).FreeTextType)
                        {
                            case AnnotationFreeText.FreeTextTypeEnu.Typewriter: return GetImageName(AnnotationTypeEnu.Typewriter);
                            case AnnotationFreeText.FreeTextTypeEnu.PaperCloud: return GetImageName(AnnotationTypeEnu.CloudPlus);
                            case AnnotationFreeText.FreeTextTypeEnu.Callout: return GetImageName(AnnotationTypeEnu.Callout);
                            case AnnotationFreeText.FreeTextTypeEnu.Flag: return GetImageName(AnnotationTypeEnu.Flag);
                            default: return GetImageName(AnnotationTypeEnu.TextBox);
                        }
                    case "DradeZa.Annotations.AnnotationHyperlink":
                        return GetImageName(AnnotationTypeEnu.Hyperlink);
                    case "DradeZa.Annotations.AnnotationInk":
                        // Ink marked as Highlight maps to "Highlight". This is a different icon
                        // from the text-markup AnnotationHighlight class, which maps to
                        // "TextHighlight".
                        if ((pAnnotation as AnnotationInk).Highlight)
                            return GetImageName(AnnotationTypeEnu.Highlight);
                        else return GetImageName(AnnotationTypeEnu.Pen);                    
                    case "DradeZa.Annotations.AnnotationLine":
                        // Only SingleArrow and Dimension lines get their own icons; any other
                        // LineType is shown as a plain "Line".
                        switch ((pAnnotation as AnnotationLine).LineType)
                        {
                            case AnnotationLine.LineTypeEnum.SingleArrow: return GetImageName(AnnotationTypeEnu.Arrow);
                            case AnnotationLine.LineTypeEnum.Dimension:
                                // A dimension line that is also a measurement, for example a
                                // measured length, gets "MeasureLength"; otherwise it gets
                                // "LineDimension".
                                if ((pAnnotation as AnnotationLine).IsMeasure)
                                    return GetImageName(AnnotationTypeEnu.MeasureLength);
                                else
                                    return GetImageName(AnnotationTypeEnu.LineDimension);
                            default: return GetImageName(AnnotationTypeEnu.Line);
                        }
                    case "DradeZa.Annotations.AnnotationMarkup":
                        return GetImageName(AnnotationTypeEnu.Sticker);
                    case "DradeZa.Annotations.AnnotationPolygon":
                        // Cloud polygons map to "Cloud". CloudPlus polygons map to
                        // CloudPlusClosed, which shares the "CloudPlus" image name with
                        // paper-cloud free text. Other polygon types get "Polygon".
                        if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud)
                            return GetImageName(AnnotationTypeEnu.Cloud);
                        else if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.CloudPlus)
                            return GetImageName(AnnotationTypeEnu.CloudPlusClosed);
                        else
                            return GetImageName(AnnotationTypeEnu.Polygon);
                    case "DradeZa.Annotations.AnnotationPolyline":
                        return GetImageName(AnnotationTypeEnu.Polyline);
                    case "DradeZa.Annotations.AnnotationMeasurePerimeter":
                        // Only the SketchToScale intent changes the perimeter icon; every other
                        // intent uses "MeasurePerimeter".
                        switch ((pAnnotation as AnnotationMeasurePerimeter).MeasureIntent)
                        {
                            case PolylineMeasureIntentEnum.SketchToScale: return GetImageName(AnnotationTypeEnu.PolylineSketchToScale);
                            default: return GetImageName(AnnotationTypeEnu.MeasurePerimeter);
                        }
                    case "DradeZa.Annotations.AnnotationMeasurePolylength":
                        return GetImageName(AnnotationTypeEnu.MeasurePolylength);                        
                    case "DradeZa.Annotations.AnnotationMeasureAngle":
                        return GetImageName(AnnotationTypeEnu.MeasureAngle);
                    case "DradeZa.Annotations.AnnotationMeasureRadius":
                        return GetImageName(AnnotationTypeEnu.MeasureRadius);
                    case "DradeZa.Annotations.AnnotationPopup":
                        return GetImageName(AnnotationTypeEnu.Popup);
                    case "DradeZa.Annotations.AnnotationSquare":
                        return GetImageName(AnnotationTypeEnu.Square);
                    case "DradeZa.Annotations.AnnotationText":
                        return GetImageName(AnnotationTypeEnu.Text);                    
                    case "DradeZa.Annotations.AnnotationBBImage":
                        return GetImageName(AnnotationTypeEnu.AnnotationImage);
                    case "DradeZa.Annotations.AnnotationMeasureArea":
                        // Each sketch-to-scale intent maps to its own enum value:
                        // AreaSketchToScale to PolygonSketchToScale, PerimeterSketchToScale to
                        // RectangleSketchToScale and VolumeSketchToScale to EllipseSketchToScale.
                        // Any other intent falls back to the plain area icon.
                        switch ((pAnnotation as AnnotationMeasureArea).MeasureIntent)
                        {
                            case PolygonMeasureIntentEnum.Measure: return GetImageName(AnnotationTypeEnu.MeasureArea);
                            case PolygonMeasureIntentEnum.Volume: return GetImageName(AnnotationTypeEnu.MeasureVolume);
                            case PolygonMeasureIntentEnum.AreaSketchToScale: return GetImageName(AnnotationTypeEnu.PolygonSketchToScale);
                            case PolygonMeasureIntentEnum.PerimeterSketchToScale: return GetImageName(AnnotationTypeEnu.RectangleSketchToScale);
                            case PolygonMeasureIntentEnum.VolumeSketchToScale: return GetImageName(AnnotationTypeEnu.EllipseSketchToScale);
                            default: return GetImageName(AnnotationTypeEnu.MeasureArea);
                        }
                    case "DradeZa.Annotations.AnnotationMeasureCount":
                        return GetImageName(AnnotationTypeEnu.MeasureCount);
                    case "DradeZa.Annotations.AnnotationFileAttachment":
                        return GetImageName(AnnotationTypeEnu.FileAttachment);
                    case "DradeZa.Annotations.AnnotationRedact":
                        return GetImageName(AnnotationTypeEnu.Redact);
                    case "DradeZa.Annotations.AnnotationBRXStamp":
                        var stamp = pAnnotation as AnnotationBRXStamp;
                        // The legend icon applies only when the owning document's RemoteDocument
                        // is not a StudioRemoteDocument. Otherwise a legend stamp is tested as a
                        // snapshot and then as a plain stamp. This reads pAnnotation.Document, so
                        // an exception there is handled by the catch below.
                        if (stamp.IsMarkupLegend && !(pAnnotation.Document.RemoteDocument is StudioRemoteDocument))
                        {
                            return GetImageName(AnnotationTypeEnu.Legends);
                        }
                        else if (stamp.Snapshot)
                        {
                            return GetImageName(AnnotationTypeEnu.Snapshot);
                        }
                        else return GetImageName(AnnotationTypeEnu.Stamp);
                    case "DradeZa.Annotations.AnnotationHighlight":
                        return GetImageName(AnnotationTypeEnu.TextHighlight);
                    case "DradeZa.Annotations.AnnotationUnderline":
                        // Only the Underline mode gets "TextUnderline"; every other underline mode
                        // is shown with the squiggly icon.
                        if ((pAnnotation as AnnotationUnderline).Mode == AnnotationUnderline.UnderlineModeEnum.Underline)
                            return GetImageName(AnnotationTypeEnu.TextUnderline);
                        return GetImageName(AnnotationTypeEnu.TextSquiggly);
                    case "DradeZa.Annotations.AnnotationStrikeOut":
                        return GetImageName(AnnotationTypeEnu.TextStrikeout);
                    case "DradeZa.Annotations.AnnotationCaret":
                        return GetImageName(AnnotationTypeEnu.TextInsert);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            // Reached after a caught exception or when the runtime type matched no case.
            return null;
        }

        #region Types

        /// <summary>
        /// Statically provides a default image for the given annotation type.
        /// </summary>
        /// <param name="pAnnType">The annotation type.</param>
        /// <returns>Returns the default image of the annotation type.</returns>
        public static System.Drawing.Bitmap GetImage(AnnotationTypeEnu pAnnType)
        {
            // Unlike the annotation overload, this one takes no theme and always uses
            // BBTheme.Theme.
            var imageName = GetImageName(pAnnType);
            return IImagesExtensions.GetImageFromName(BBTheme.Theme.Images, imageName);
        }

        /// <summary>
        /// Statically provides the default image name for the given annotation type.
        /// </summary>
        /// <param name="pAnnType">The annotation type.</param>
        /// <returns>Returns the default image name of the annotation type.</returns>
        public static string GetImageName(AnnotationTypeEnu pAnnType)
        {
            // Several enum values share an image name. Square maps to "Rectangle" and Circle to
            // "Ellipse". Text and Popup both map to "Note", and CloudPlus and CloudPlusClosed both
            // map to "CloudPlus". Any value not listed falls to "MarkupGroup", the same name used
            // for grouped parents.
            switch (pAnnType)
            {
                case AnnotationTypeEnu.Line: return "Line";
                case AnnotationTypeEnu.LineDimension: return "LineDimension";
                case AnnotationTypeEnu.Arrow: return "Arrow";
                case AnnotationTypeEnu.Square: return "Rectangle";
                case AnnotationTypeEnu.Circle: return "Ellipse";
                case AnnotationTypeEnu.MeasureDiameter: return "MeasureDiameter";
                case AnnotationTypeEnu.MeasureCount: return "MeasureCount";
                case AnnotationTypeEnu.Arc: return "Arc";
                case AnnotationTypeEnu.Polyline: return "Polyline";
                case AnnotationTypeEnu.MeasurePerimeter: return "MeasurePerimeter";
                case AnnotationTypeEnu.MeasurePolylength: return "MeasurePolylength";
                case AnnotationTypeEnu.MeasureAngle: return "MeasureAngle";
                case AnnotationTypeEnu.MeasureRadius: return "MeasureRadius";
                case AnnotationTypeEnu.Polygon: return "Polygon";
                case AnnotationTypeEnu.PolygonSketchToScale: return "PolygonSketchToScale";
                case AnnotationTypeEnu.RectangleSketchToScale: return "RectangleSketchToScale";
                case AnnotationTypeEnu.EllipseSketchToScale: return "EllipseSketchToScale";
                case AnnotationTypeEnu.PolylineSketchToScale: return "PolylineSketchToScale";
                case AnnotationTypeEnu.Cloud: return "Cloud";
                case AnnotationTypeEnu.Pen: return "Pen";
                case AnnotationTypeEnu.TextBox: return "TextBox";
                case AnnotationTypeEnu.Typewriter: return "Typewriter";
                case AnnotationTypeEnu.Callout: return "Callout";
                case AnnotationTypeEnu.CloudPlus: return "CloudPlus";
                case AnnotationTypeEnu.CloudPlusClosed: return "CloudPlus";
                case AnnotationTypeEnu.Flag: return "Flag";
                case AnnotationTypeEnu.Hyperlink: return "Hyperlink";
                case AnnotationTypeEnu.Text: return "Note";
                case AnnotationTypeEnu.AnnotationImage: return "AnnotationImage";
                // Capture and RoomExtraction are never chosen by the annotation overload above;
                // only callers that pass the type directly reach them.
                case AnnotationTypeEnu.Capture: return "Capture";
                case AnnotationTypeEnu.MeasureArea: return "MeasureArea";
                case AnnotationTypeEnu.MeasureVolume: return "MeasureVolume";
                case AnnotationTypeEnu.MeasureLength: return "MeasureLength";
                case AnnotationTypeEnu.FileAttachment: return "FileAttachment";
                case AnnotationTypeEnu.Redact: return "Redact";
                case AnnotationTypeEnu.Snapshot: return "Snapshot";
                case AnnotationTypeEnu.Stamp: return "Stamp";
                case AnnotationTypeEnu.Legends: return "Legends";
                case AnnotationTypeEnu.Highlight: return "Highlight";
                case AnnotationTypeEnu.TextHighlight: return "TextHighlight";
                case AnnotationTypeEnu.TextUnderline: return "TextUnderline";
                case AnnotationTypeEnu.TextSquiggly: return "TextSquiggly";
                case AnnotationTypeEnu.TextStrikeout: return "TextStrikeout";
                case AnnotationTypeEnu.TextInsert: return "TextInsert";
                case AnnotationTypeEnu.ReviewText: return "ReviewText";
                case AnnotationTypeEnu.Popup: return "Note";
                case AnnotationTypeEnu.RoomExtraction: return "RoomExtraction";
                default: return "MarkupGroup";
            }
        }

        #endregion
    }
}
