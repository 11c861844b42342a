namespace Mirilix.Framework.Support.Annotations
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using DradeZa.Util;
    using DradeZa.Annotations;
    using Mirilix.Properties;
    using Mirilix.Utilities.GUI.Support;

    /// <summary>
    /// Maps each annotation to its toolbar or list icon. Looked-up icons are cached for the life of
    /// the process.
    /// </summary>
    public static class AnnotationImages
    {
        private static Bitmap m_GroupImage;
        private static Dictionary<Int32, Bitmap> m_NewImages = new Dictionary<int, Bitmap>();
        /// <summary>
        /// Uses the application-wide choice of alternate icons for the dark setting.
        /// </summary>
        public static Bitmap GetImage(Annotation pAnnotation)
        {
            return GetImage(pAnnotation, ColorUtil.USE_ALTERNATE_ICONS, false);
        }
        /// <summary>
        /// Returns null for a null annotation, for a type with no case below, and for any
        /// exception. Exceptions are reported, not rethrown.
        /// </summary>
        public static Bitmap GetImage(Annotation pAnnotation, Boolean pDark, Boolean pIgnoreGroup = false)
        {
            try
            {
                if (pAnnotation == null)
                    return null;

                // A grouped parent shows its group's kind, not its own. A caret group shows the
                // insert icon, while a lone caret shows the replace icon further down. Passing
                // pIgnoreGroup true skips this so the parent's own icon is used.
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
                        // The generic group icon is loaded once and has no dark variant, so pDark
                        // is ignored here.
                        if (m_GroupImage == null)
                            m_GroupImage = Resources.markups_group;
                        return m_GroupImage;
                    }
                }

                // This matches the exact runtime type's full name. A subclass with no case of its
                // own falls to default and gets null. Renaming a type or namespace also silently
                // drops its icon.
                switch (pAnnotation.GetType().ToString())
                {
                    case "DradeZa.Annotations.AnnotationCircle":
                        return GetImage(AnnotationTypeEnu.Ellipse, pDark);
                    case "DradeZa.Annotations.AnnotationMeasureDiameter":
                        return GetImage(AnnotationTypeEnu.MeasureDiameter, pDark);
                    case "DradeZa.Annotations.AnnotationArc":
                        return GetImage(AnnotationTypeEnu.Arc, pDark);
                    case "DradeZa.Annotations.AnnotationFreeText":
                        // FreeText subtypes each get their own icon. Any unlisted subtype uses the
                        // plain text icon.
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
                        // Ink with Highlight set is shown as the highlighter tool. Otherwise it is
                        // shown as the pen.
                        if ((pAnnotation as AnnotationInk).Highlight == true)
                            return GetImage(AnnotationTypeEnu.Highlighter, pDark);
                        else
                            return GetImage(AnnotationTypeEnu.Pen, pDark);
                    case "DradeZa.Annotations.AnnotationLine":
                        switch ((pAnnotation as AnnotationLine).LineType)
                        {
                            case AnnotationLine.LineTypeEnum.None:
                                return GetImage(AnnotationTypeEnu.Line, pDark);
                            case AnnotationLine.LineTypeEnum.LineArrow:
                                // A leader line that measures is shown as a length measurement.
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
                        // A CloudPlus polygon maps to CloudPlus9, while a CloudPlus free text maps
                        // to CloudPlus. Both load the same bitmap.
                        if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
                            return GetImage(AnnotationTypeEnu.Cloud, pDark);
                        else if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9)
                            return GetImage(AnnotationTypeEnu.CloudPlus9, pDark);
                        else
                            return GetImage(AnnotationTypeEnu.Polygon, pDark);
                    case "DradeZa.Annotations.AnnotationPolyline":
                        return GetImage(AnnotationTypeEnu.Polyline, pDark);
                    case "DradeZa.Annotations.AnnotationMeasurePerimeter":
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
                        // A snapshot stamp shows the capture icon instead of the stamp icon.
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
                    case "DradeZa.Annotations.AnnotationCaret":
                        return GetImage(AnnotationTypeEnu.TextReplace, pDark);
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }
        /// <summary>
        /// Uses the application-wide choice of alternate icons for the dark setting.
        /// </summary>
        public static Bitmap GetImage(AnnotationTypeEnu pAnnType)
        {
            return GetImage(pAnnType, ColorUtil.USE_ALTERNATE_ICONS);
        }
        public static Bitmap GetImage(AnnotationTypeEnu pAnnType, Boolean pDark)
        {
            // The cache key puts the type in the low 16 bits and the dark flag in bit 16, so both
            // variants of a type can be cached side by side. For example, type value 5 gives 5
            // light and 65541 dark (5 + 65536). Enum values must fit in an Int16 for keys to stay
            // distinct.
            Int16 index16 = (Int16)pAnnType;
            Int32 darkVal = ((pDark ? 1 : 0) << 16);
            Int32 index32 = index16 + darkVal;
            Bitmap ret = null;
            if (m_NewImages.TryGetValue(index32, out ret))
                return ret;
            // The same bitmap is loaded for both dark and light, so pDark only affects the cache
            // key. Callers receive a shared Bitmap instance and must not dispose it.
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
                // Types with no case here get the group icon, and that result is cached like any
                // other.
                default: ret = Resources.markups_group; break;
            }
            // The cache is written after lookup, so each type and theme pair loads its resource
            // only once.
            m_NewImages[index32] = ret;
            return ret;
        }
    }
}
