/*
 * Maps annotations and annotation types to their icons, both as bitmaps and as theme image names.
 * The annotation overloads choose a type from the annotation's exact runtime type name and a few
 * of its properties. They then pass that type to the type overloads, which hold the actual mapping
 * to a resource or a name. Bitmaps are loaded once and kept in static caches that every caller
 * shares. The annotation overloads report any exception and return null instead of throwing.
 */
namespace Mirilix.Framework.Support.Annotations
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using DradeZa.Util;
    using DradeZa.Annotations;
    using Mirilix.Properties;
    using Mirilix.Utilities.GUI.Support;

    public static class AnnotationImages
    {
        /// <summary>
        /// The group icon. It is read from the resources the first time a grouped parent needs it,
        /// and the same Bitmap object is returned on every later call.
        /// </summary>
        private static Bitmap m_GroupImage;
        /// <summary>
        /// Holds the bitmaps already chosen by GetImage(AnnotationTypeEnu, Boolean), keyed by the
        /// type's value plus 65536 when pDark is true, so one type has separate light and dark
        /// entries. Entries are added on first request and never removed.
        /// </summary>
        private static Dictionary<Int32, Bitmap> m_NewImages = new Dictionary<int, Bitmap>();
        /// <summary>
        /// Takes the dark flag from the application-wide setting ColorUtil.USE_ALTERNATE_ICONS and
        /// lets a grouped parent show its group icon.
        /// </summary>
        public static Bitmap GetImage(Annotation pAnnotation)
        {
            return GetImage(pAnnotation, ColorUtil.USE_ALTERNATE_ICONS, false);
        }
        /// <summary>
        /// Returns null for a null annotation, for a runtime type the switch below does not name,
        /// and when any step throws (the exception is reported first). With pIgnoreGroup set, a
        /// grouped parent gets the icon of its own type instead of the group's.
        /// </summary>
        public static Bitmap GetImage(Annotation pAnnotation, Boolean pDark, Boolean pIgnoreGroup = false)
        {
            try
            {
                if (pAnnotation == null)
                    return null;

                // A grouped parent shows the group icon, except for three kinds that keep a type
                // icon: a caret shows TextInsert, a count measure shows MeasureCount and a cloud+
                // free text shows CloudPlus. These tests use is, so subclasses match here too.
                if (pAnnotation.IsGroupedParent == true && pIgnoreGroup == false)
                {
                    if (pAnnotation is AnnotationCaret)
                        return GetImage(AnnotationTypeEnu.TextInsert, pDark);
                    else if (pAnnotation is AnnotationMeasureCount)
                        return GetImage(AnnotationTypeEnu.MeasureCount, pDark);
                    else if (pAnnotation is AnnotationFreeText && (pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                        return GetImage(AnnotationTypeEnu.CloudPlus, pDark);
                    else
                    {
                        // The group icon does not go through m_NewImages or the dark flag, so the
                        // same bitmap comes back whatever pDark is.
                        if (m_GroupImage == null)
                            m_GroupImage = Resources.markups_group;
                        return m_GroupImage;
                    }
                }

                // Matches on the exact full type name, so an instance of a subclass matches none
                // of these cases, falls to default and gets null.
                switch (pAnnotation.GetType().ToString())
                {
                    case "DradeZa.Annotations.AnnotationCircle":
                        return GetImage(AnnotationTypeEnu.Ellipse, pDark);
                    case "DradeZa.Annotations.AnnotationMeasureDiameter":
                        return GetImage(AnnotationTypeEnu.MeasureDiameter, pDark);
                    case "DradeZa.Annotations.AnnotationArc":
                        return GetImage(AnnotationTypeEnu.Arc, pDark);
                    case "DradeZa.Annotations.AnnotationFreeText":
                        // The free text kind picks the icon; a kind with no case here gets the
                        // plain FreeText icon.
                        switch ((pAnnotation as AnnotationFreeText).FreeTextType)
                        {
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                                return GetImage(AnnotationTypeEnu.Callout, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                                return GetImage(AnnotationTypeEnu.TypeWriter, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
                                return GetImage(AnnotationTypeEnu.Flag, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9:
                                return GetImage(AnnotationTypeEnu.CloudPlus, pDark);
                            default:
                                return GetImage(AnnotationTypeEnu.FreeText, pDark);
                        }
                    case "DradeZa.Annotations.AnnotationHyperlink":
                        return GetImage(AnnotationTypeEnu.Hyperlink, pDark);
                    case "DradeZa.Annotations.AnnotationInk":
                        // A highlight ink stroke shows the highlighter icon; any other stroke
                        // shows the pen.
                        if ((pAnnotation as AnnotationInk).Highlight == true)
                            return GetImage(AnnotationTypeEnu.Highlighter, pDark);
                        else
                            return GetImage(AnnotationTypeEnu.Pen, pDark);
                    case "DradeZa.Annotations.AnnotationLine":
                        // A plain line and any line type not listed get the Line icon. An arrow
                        // line shows MeasureLength when IsMeasure is set and Leader otherwise;
                        // IsMeasure is read only for arrow lines.
                        switch ((pAnnotation as AnnotationLine).LineType)
                        {
                            case AnnotationLine.LineTypeEnum.None:
                                return GetImage(AnnotationTypeEnu.Line, pDark);
                            case AnnotationLine.LineTypeEnum.LineArrow:
                                if ((pAnnotation as AnnotationLine).IsMeasure == true)
                                    return GetImage(AnnotationTypeEnu.MeasureLength, pDark);
                                else
                                    return GetImage(AnnotationTypeEnu.Leader, pDark);
                            default:
                                return GetImage(AnnotationTypeEnu.Line, pDark);
                        }
                    case "DradeZa.Annotations.AnnotationMarkup":
                        return GetImage(AnnotationTypeEnu.FlattenedMarkup, pDark);
                    case "DradeZa.Annotations.AnnotationPolygon":
                        // Cloud and cloud+ polygons have icons of their own; every other polygon
                        // type gets the plain Polygon icon.
                        if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
                            return GetImage(AnnotationTypeEnu.Cloud, pDark);
                        else if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9)
                            return GetImage(AnnotationTypeEnu.CloudPlus9, pDark);
                        else
                            return GetImage(AnnotationTypeEnu.Polygon, pDark);
                    case "DradeZa.Annotations.AnnotationPolyline":
                        return GetImage(AnnotationTypeEnu.Polyline, pDark);
                    case "DradeZa.Annotations.AnnotationMeasurePerimeter":
                        // Only the sketch-to-scale intent changes the icon; every other perimeter
                        // intent shows MeasurePerimeter.
                        switch ((pAnnotation as AnnotationMeasurePerimeter).MeasureIntent)
                        {
                            case PolylineMeasureIntentEnum.PolylineSketchToScale:
                                return GetImage(AnnotationTypeEnu.PolylineSketchToScale, pDark);
                            default:
                                return GetImage(AnnotationTypeEnu.MeasurePerimeter, pDark);
                        }
                    case "DradeZa.Annotations.AnnotationMeasureAngle":
                        return GetImage(AnnotationTypeEnu.MeasureAngle, pDark);
                    case "DradeZa.Annotations.AnnotationMeasureRadius":
                        return GetImage(AnnotationTypeEnu.MeasureRadius, pDark);
                    case "DradeZa.Annotations.AnnotationPopup":
                        return GetImage(AnnotationTypeEnu.Popup, pDark);
                    case "DradeZa.Annotations.AnnotationSquare":
                        return GetImage(AnnotationTypeEnu.Square, pDark);
                    case "DradeZa.Annotations.AnnotationText":
                        return GetImage(AnnotationTypeEnu.PostIt, pDark);
                    case "DradeZa.Annotations.AnnotationBBImage":
                        return GetImage(AnnotationTypeEnu.Image, pDark);
                    case "DradeZa.Annotations.AnnotationMeasureArea":
                        // An intent with no case of its own falls back to the area icon, the same
                        // as MeasureArea.
                        switch ((pAnnotation as AnnotationMeasureArea).MeasureIntent)
                        {
                            case PolygonMeasureIntentEnum.MeasureVolume:
                                return GetImage(AnnotationTypeEnu.MeasureVolume, pDark);
                            case PolygonMeasureIntentEnum.MeasureArea:
                                return GetImage(AnnotationTypeEnu.MeasureArea, pDark);
                            case PolygonMeasureIntentEnum.SketchToScalePolygon:
                                return GetImage(AnnotationTypeEnu.PolygonSketchToScale, pDark);
                            case PolygonMeasureIntentEnum.SketchToScaleRectangle:
                                return GetImage(AnnotationTypeEnu.RectangleSketchToScale, pDark);
                            case PolygonMeasureIntentEnum.SketchToScaleEllipse:
                                return GetImage(AnnotationTypeEnu.EllipseSketchToScale, pDark);
                            default:
                                return GetImage(AnnotationTypeEnu.MeasureArea, pDark);
                        }
                    case "DradeZa.Annotations.AnnotationMeasureCount":
                        return GetImage(AnnotationTypeEnu.MeasureCount, pDark);
                    case "DradeZa.Annotations.AnnotationFileAttachment":
                        return GetImage(AnnotationTypeEnu.FileAttachment, pDark);
                    case "DradeZa.Annotations.AnnotationRedact":
                        return GetImage(AnnotationTypeEnu.Redact, pDark);
                    case "DradeZa.Annotations.AnnotationBRXStamp":
                        // A snapshot stamp shows the Capture icon; any other stamp shows Stamp.
                        if ((pAnnotation as AnnotationBRXStamp).Snapshot)
                            return GetImage(AnnotationTypeEnu.Capture, pDark);
                        return GetImage(AnnotationTypeEnu.Stamp, pDark);
                    case "DradeZa.Annotations.AnnotationHighlight":
                        return GetImage(AnnotationTypeEnu.TextHighlight, pDark);
                    case "DradeZa.Annotations.AnnotationUnderline":
                        // Underline mode is a plain underline. Every other mode is shown
                        // as squiggly.
                        if ((pAnnotation as AnnotationUnderline).Mode == AnnotationUnderline.UnderlineModeEnum.Underline)
                            return GetImage(AnnotationTypeEnu.TextUnderline, pDark);
                        else
                            return GetImage(AnnotationTypeEnu.TextSquigly, pDark);
                    case "DradeZa.Annotations.AnnotationStrikeOut":
                        return GetImage(AnnotationTypeEnu.TextStrikeOut, pDark);
                    // A caret outside a group asks for TextReplace, while a grouped caret above
                    // asks for TextInsert.
                    case "DradeZa.Annotations.AnnotationCaret":
                        return GetImage(AnnotationTypeEnu.TextReplace, pDark);
                    // An unlisted runtime type leaves the switch and reaches the final return
                    // null, the same result as a caught exception.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error is reported and swallowed, so a caller gets null instead of an
                // exception and must cope with a null image.
                PDFUtil.Report.Err(ex);
            }
            return null;
        }
        /// <summary>
        /// Uses ColorUtil.USE_ALTERNATE_ICONS as the dark flag.
        /// </summary>
        public static Bitmap GetImage(AnnotationTypeEnu pAnnType)
        {
            return GetImage(pAnnType, ColorUtil.USE_ALTERNATE_ICONS);
        }
        /// <summary>
        /// Returns the cached bitmap for the type and flag if there is one. Otherwise it picks the
        /// resource, stores it and returns it. A type with no case gets the group icon rather than
        /// null.
        /// </summary>
        public static Bitmap GetImage(AnnotationTypeEnu pAnnType, Boolean pDark)
        {
            // For example, a type whose value is 7 gives key 7 when pDark is false and 7 + 65536 =
            // 65543 when it is true. Because the type value is read as 16 bits, light keys stay
            // below 65536 and cannot meet the dark ones.
            Int16 typeValue = (Int16)pAnnType;
            Int32 darkVal = ((pDark ? 1 : 0) << 16);
            Int32 cacheKey = typeValue + darkVal;
            Bitmap ret = null;
            // A hit returns the very Bitmap object handed out before. Callers share it, so
            // disposing it would affect every other user of that entry.
            if (m_NewImages.TryGetValue(cacheKey, out ret))
                return ret;
            // Some types share a resource: CloudPlus and CloudPlus9 both use cloud9, and Popup and
            // PostIt both use postit.
            switch (pAnnType)
            {
                case AnnotationTypeEnu.Line: ret = Resources.line; break;
                case AnnotationTypeEnu.Leader: ret = Resources.leaderline; break;
                case AnnotationTypeEnu.BubbleBall: ret = Resources.line_arrow; break;
                case AnnotationTypeEnu.Square: ret = Resources.rectangle; break;
                case AnnotationTypeEnu.Ellipse: ret = Resources.ellipse; break;
                case AnnotationTypeEnu.MeasureDiameter: ret = Resources.measure_diameter; break;
                case AnnotationTypeEnu.MeasureCount: ret = Resources.measure_counter; break;
                case AnnotationTypeEnu.Arc: ret = Resources.arc; break;
                case AnnotationTypeEnu.Polyline: ret = Resources.polyline; break;
                case AnnotationTypeEnu.MeasurePerimeter: ret = Resources.measure_perimeter; break;
                case AnnotationTypeEnu.MeasureAngle: ret = Resources.measure_angle; break;
                case AnnotationTypeEnu.MeasureRadius: ret = Resources.measure_radius; break;
                case AnnotationTypeEnu.Polygon: ret = Resources.polygon; break;
                case AnnotationTypeEnu.PolygonSketchToScale: ret = Resources.polygon_sketch_to_scale; break;
                case AnnotationTypeEnu.RectangleSketchToScale: ret = Resources.rectangle_sketch_to_scale; break;
                case AnnotationTypeEnu.EllipseSketchToScale: ret = Resources.ellipse_sketch_to_scale; break;
                case AnnotationTypeEnu.PolylineSketchToScale: ret = Resources.polyline_sketch_to_scale; break;
                case AnnotationTypeEnu.Cloud: ret = Resources.cloud; break;
                case AnnotationTypeEnu.Pen: ret = Resources.pen; break;
                case AnnotationTypeEnu.FreeText: ret = Resources.text; break;
                case AnnotationTypeEnu.TypeWriter: ret = Resources.typewriter; break;
                case AnnotationTypeEnu.Callout: ret = Resources.callout; break;
                case AnnotationTypeEnu.CloudPlus: ret = Resources.cloud9; break;
                case AnnotationTypeEnu.CloudPlus9: ret = Resources.cloud9; break;
                case AnnotationTypeEnu.Flag: ret = Resources.flag; break;
                case AnnotationTypeEnu.Hyperlink: ret = Resources.hyperlink; break;
                case AnnotationTypeEnu.PostIt: ret = Resources.postit; break;
                case AnnotationTypeEnu.Image: ret = Resources.image; break;
                case AnnotationTypeEnu.ImageRaw: ret = Resources.take_picture; break;
                case AnnotationTypeEnu.MeasureArea: ret = Resources.measure_area; break;
                case AnnotationTypeEnu.MeasureVolume: ret = Resources.measure_volume; break;
                case AnnotationTypeEnu.MeasureLength: ret = Resources.measure_length; break;
                case AnnotationTypeEnu.FileAttachment: ret = Resources.file_attachment; break;
                case AnnotationTypeEnu.Redact: ret = Resources.redaction; break;
                case AnnotationTypeEnu.Capture: ret = Resources.snapshot_markup; break;
                case AnnotationTypeEnu.Stamp: ret = Resources.stamp; break;
                case AnnotationTypeEnu.Highlighter: ret = Resources.highlighter; break;
                case AnnotationTypeEnu.TextHighlight: ret = Resources.text_highlight; break;
                case AnnotationTypeEnu.TextUnderline: ret = Resources.text_underline; break;
                case AnnotationTypeEnu.TextSquigly: ret = Resources.text_squigly; break;
                case AnnotationTypeEnu.TextStrikeOut: ret = Resources.text_strikeout; break;
                case AnnotationTypeEnu.TextReplace: ret = Resources.text_insert; break;
                case AnnotationTypeEnu.TextInsert: ret = Resources.text_replace; break;
                case AnnotationTypeEnu.Popup: ret = Resources.postit; break;
                // Types with no icon of their own, such as FlattenedMarkup, fall here and show the
                // group icon.
                default: ret = Resources.markups_group; break;
            }
            // The result is stored even for the default case, so the next call for that type and
            // flag is a plain lookup.
            m_NewImages[cacheKey] = ret;
            return ret;
        }
        /// <summary>
        /// The theme's image name for the annotation's icon (the name an undo step or a result row
        /// keeps). Returns null for a null annotation, for a type with no case below, and for any
        /// exception. A grouped parent gets its group's name unless pIgnoreGroup is set.
        /// </summary>
        public static string GetImageName(Annotation pAnnotation, bool pIgnoreGroup = false)
        {
            try
            {
                if (pAnnotation == null)
                    return null;

                // A grouped caret returns the literal name ReviewText, not a name from the type
                // mapping. Count measures and cloud+ free text keep their type names, and every
                // other grouped parent gets MarkupGroup.
                if (pAnnotation.IsGroupedParent && !pIgnoreGroup)
                {
                    if (pAnnotation is AnnotationCaret)
                        return "ReviewText";
                    if (pAnnotation is AnnotationMeasureCount)
                        return GetImageName(AnnotationTypeEnu.MeasureCount);
                    if (pAnnotation is AnnotationFreeText && (pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                        return GetImageName(AnnotationTypeEnu.CloudPlus);
                    return "MarkupGroup";
                }

                // As in GetImage, the match is on the exact runtime type name, so subclasses fall
                // through to the final null.
                switch (pAnnotation.GetType().ToString())
                {
                    case "DradeZa.Annotations.AnnotationCircle":
                        // AnnotationCircle asks for Circle, which the type overload turns into the
                        // same name as Ellipse.
                        return GetImageName(AnnotationTypeEnu.Circle);
                    case "DradeZa.Annotations.AnnotationMeasureDiameter":
                        return GetImageName(AnnotationTypeEnu.MeasureDiameter);
                    case "DradeZa.Annotations.AnnotationArc":
                        return GetImageName(AnnotationTypeEnu.Arc);
                    case "DradeZa.Annotations.AnnotationFreeText":
                        // A free text kind without its own case asks for TextBox and gets the name
                        // TextBox.
                        switch ((pAnnotation as AnnotationFreeText).FreeTextType)
                        {
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter: return GetImageName(AnnotationTypeEnu.Typewriter);
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9: return GetImageName(AnnotationTypeEnu.CloudPlus);
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout: return GetImageName(AnnotationTypeEnu.Callout);
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag: return GetImageName(AnnotationTypeEnu.Flag);
                            default: return GetImageName(AnnotationTypeEnu.TextBox);
                        }
                    case "DradeZa.Annotations.AnnotationHyperlink":
                        return GetImageName(AnnotationTypeEnu.Hyperlink);
                    case "DradeZa.Annotations.AnnotationInk":
                        if ((pAnnotation as AnnotationInk).Highlight)
                            return GetImageName(AnnotationTypeEnu.Highlight);
                        return GetImageName(AnnotationTypeEnu.Pen);
                    case "DradeZa.Annotations.AnnotationLine":
                        // A measuring line is a length measurement whatever its line type.
                        if ((pAnnotation as AnnotationLine).IsMeasure)
                            return GetImageName(AnnotationTypeEnu.MeasureLength);
                        // An arrow line gives Arrow, a dimension line gives LineDimension and
                        // every other line type gives Line.
                        switch ((pAnnotation as AnnotationLine).LineType)
                        {
                            case AnnotationLine.LineTypeEnum.LineArrow: return GetImageName(AnnotationTypeEnu.Arrow);
                            case AnnotationLine.LineTypeEnum.LineDimension: return GetImageName(AnnotationTypeEnu.LineDimension);
                            default: return GetImageName(AnnotationTypeEnu.Line);
                        }
                    case "DradeZa.Annotations.AnnotationMarkup":
                        // FlattenedMarkup has no case in the type overload, so a flattened markup
                        // gets MarkupGroup, the same name as a group.
                        return GetImageName(AnnotationTypeEnu.FlattenedMarkup);
                    case "DradeZa.Annotations.AnnotationPolygon":
                        if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
                            return GetImageName(AnnotationTypeEnu.Cloud);
                        if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9)
                            return GetImageName(AnnotationTypeEnu.CloudPlus9);
                        return GetImageName(AnnotationTypeEnu.Polygon);
                    case "DradeZa.Annotations.AnnotationPolyline":
                        return GetImageName(AnnotationTypeEnu.Polyline);
                    case "DradeZa.Annotations.AnnotationMeasurePerimeter":
                        if ((pAnnotation as AnnotationMeasurePerimeter).MeasureIntent == PolylineMeasureIntentEnum.PolylineSketchToScale)
                            return GetImageName(AnnotationTypeEnu.PolylineSketchToScale);
                        return GetImageName(AnnotationTypeEnu.MeasurePerimeter);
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
                        // BBImage and Image are aliases there, so this gives AnnotationImage.
                        return GetImageName(AnnotationTypeEnu.BBImage);
                    case "DradeZa.Annotations.AnnotationMeasureArea":
                        // Plain area measures and any intent not listed share the name
                        // MeasureArea.
                        switch ((pAnnotation as AnnotationMeasureArea).MeasureIntent)
                        {
                            case PolygonMeasureIntentEnum.MeasureVolume: return GetImageName(AnnotationTypeEnu.MeasureVolume);
                            case PolygonMeasureIntentEnum.SketchToScalePolygon: return GetImageName(AnnotationTypeEnu.PolygonSketchToScale);
                            case PolygonMeasureIntentEnum.SketchToScaleRectangle: return GetImageName(AnnotationTypeEnu.RectangleSketchToScale);
                            case PolygonMeasureIntentEnum.SketchToScaleEllipse: return GetImageName(AnnotationTypeEnu.EllipseSketchToScale);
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
                        // A markup legend shows the legend icon, except in a Studio session's
                        // document, where it shows as the stamp or snapshot it is.
                        if (stamp.IsMarkupLegend && !(pAnnotation.Document.RemoteDocument is DradeZa.Remote.StudioRemoteDocument))
                            return GetImageName(AnnotationTypeEnu.Legend);
                        // Snapshot is tested only after the legend test. A legend that is also a
                        // snapshot therefore gets Legends, unless its document's RemoteDocument is
                        // a StudioRemoteDocument, in which case it gets Snapshot.
                        if (stamp.Snapshot)
                            return GetImageName(AnnotationTypeEnu.SnapShot);
                        return GetImageName(AnnotationTypeEnu.Stamp);
                    case "DradeZa.Annotations.AnnotationHighlight":
                        return GetImageName(AnnotationTypeEnu.TextHighlight);
                    case "DradeZa.Annotations.AnnotationUnderline":
                        if ((pAnnotation as AnnotationUnderline).Mode == AnnotationUnderline.UnderlineModeEnum.Underline)
                            return GetImageName(AnnotationTypeEnu.TextUnderline);
                        return GetImageName(AnnotationTypeEnu.TextSquigly);
                    case "DradeZa.Annotations.AnnotationStrikeOut":
                        return GetImageName(AnnotationTypeEnu.TextStrikeOut);
                    case "DradeZa.Annotations.AnnotationCaret":
                        // A caret that is not a grouped parent, or any caret when pIgnoreGroup is
                        // set, gives TextInsert; a grouped caret got ReviewText above.
                        return GetImageName(AnnotationTypeEnu.TextInsert);
                }
            }
            catch (Exception ex)
            {
                // The error is reported and swallowed; the caller gets null.
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        /// <summary>
        /// The theme's image name for the icon of an annotation type; a type with no icon of its
        /// own gets the group icon's name.
        /// </summary>
        public static string GetImageName(AnnotationTypeEnu pAnnType)
        {
            // Several enum members are aliases for one icon and return the same name. For example,
            // LineArrow, Arrow and Leader all give Arrow, and Circle and Ellipse both give
            // Ellipse.
            switch (pAnnType)
            {
                case AnnotationTypeEnu.Line: return "Line";
                case AnnotationTypeEnu.LineDimension: return "LineDimension";
                case AnnotationTypeEnu.LineArrow:
                case AnnotationTypeEnu.Arrow:
                case AnnotationTypeEnu.Leader: return "Arrow";
                case AnnotationTypeEnu.Square:
                case AnnotationTypeEnu.Rectangle: return "Rectangle";
                case AnnotationTypeEnu.Circle:
                case AnnotationTypeEnu.Ellipse: return "Ellipse";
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
                case AnnotationTypeEnu.Ink:
                case AnnotationTypeEnu.Pen: return "Pen";
                case AnnotationTypeEnu.FreeText:
                case AnnotationTypeEnu.TextBox: return "TextBox";
                case AnnotationTypeEnu.Typewriter:
                case AnnotationTypeEnu.TypeWriter: return "Typewriter";
                case AnnotationTypeEnu.Callout: return "Callout";
                // The free text and the polygon forms of the cloud+ share one image name.
                case AnnotationTypeEnu.CloudPlus:
                case AnnotationTypeEnu.CloudPlus9:
                case AnnotationTypeEnu.Cloud9Cloud: return "CloudPlus";
                case AnnotationTypeEnu.Flag: return "Flag";
                case AnnotationTypeEnu.Link:
                case AnnotationTypeEnu.Hyperlink:
                case AnnotationTypeEnu.Annot_Link: return "Hyperlink";
                // A sticky note and its popup both show the note image.
                case AnnotationTypeEnu.Text:
                case AnnotationTypeEnu.Popup:
                case AnnotationTypeEnu.popup:
                case AnnotationTypeEnu.PostIt: return "Note";
                case AnnotationTypeEnu.BBImage:
                case AnnotationTypeEnu.Image: return "AnnotationImage";
                case AnnotationTypeEnu.Capture: return "Capture";
                case AnnotationTypeEnu.MeasureArea: return "MeasureArea";
                case AnnotationTypeEnu.MeasureVolume: return "MeasureVolume";
                case AnnotationTypeEnu.MeasureLength: return "MeasureLength";
                case AnnotationTypeEnu.FileAttachment: return "FileAttachment";
                case AnnotationTypeEnu.Redact: return "Redact";
                // The strings are not always the member names: SnapShot gives Snapshot, Legend
                // gives Legends, TextSquigly gives TextSquiggly and TextStrikeOut gives
                // TextStrikeout. A caller therefore cannot derive a name from the enum.
                case AnnotationTypeEnu.SnapShot: return "Snapshot";
                case AnnotationTypeEnu.Stamp: return "Stamp";
                case AnnotationTypeEnu.Legend: return "Legends";
                case AnnotationTypeEnu.Highlight:
                case AnnotationTypeEnu.Highlighter: return "Highlight";
                case AnnotationTypeEnu.TextHighlight: return "TextHighlight";
                case AnnotationTypeEnu.Underline:
                case AnnotationTypeEnu.TextUnderline: return "TextUnderline";
                case AnnotationTypeEnu.Squiggly:
                case AnnotationTypeEnu.TextSquigly: return "TextSquiggly";
                case AnnotationTypeEnu.StrikeOut:
                case AnnotationTypeEnu.TextStrikeOut: return "TextStrikeout";
                case AnnotationTypeEnu.Caret:
                case AnnotationTypeEnu.TextInsert: return "TextInsert";
                case AnnotationTypeEnu.RoomExtraction: return "RoomExtraction";
                // Any member not listed, including FlattenedMarkup, gets MarkupGroup, the same
                // name a grouped parent gets.
                default: return "MarkupGroup";
            }
        }
    }
}
