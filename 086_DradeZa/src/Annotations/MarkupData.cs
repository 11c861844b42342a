/*
 * Turns annotation markups into flat, string-keyed values for listing and export. One half
 * computes measurements: each Get*Measure* method returns a unit label, a scaled float and a
 * decimal precision through out parameters. It does so either for one markup or summed over a
 * group's nested children, with each child rescaled to one reference measure's units. The other
 * half maps localized column names to fixed serialization keys and back, reads a markup's value
 * for a key as invariant-culture text, and formats that text for display in the current culture.
 * Keys outside the fixed set fall through to the custom columns in a document's BSIColumns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using DradeZa.Columns;
using DradeZa.PDFTypes.Extended;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Measurements;
using PDF_BSIColumns = DradeZa.Columns.BSIColumns;
using PDF_Document = DradeZa.Document;
using PDF_Page = DradeZa.Page;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Keeps no fields of its own: results depend only on the arguments, the objects they reach and
    /// the resource strings, so the methods need no set-up order between calls.
    /// </summary>
    public static class MarkupData
    {
        #region Serialization keys

        /// <summary>
        /// Stored keys that stay the same whatever the UI language, unlike the column names shown
        /// to users. SerializationKeyToColumnName, GetSerializableMarkupData,
        /// FormatSerializeableData and IsValidColumnKey all switch on these constants. A new
        /// built-in key needs a case in each of them, or it falls through to the custom-column
        /// lookups.
        /// </summary>
        public const string KEY_SUBJECT         = "Subject";
        public const string KEY_PAGE            = "Page";
        public const string KEY_PAGE_INDEX      = "Page Index";
        public const string KEY_LOCK            = "Lock";
        public const string KEY_STATUS          = "Status";
        public const string KEY_CHECKMARK       = "Checkmark";
        public const string KEY_AUTHOR          = "Author";
        public const string KEY_DATE            = "Date";
        public const string KEY_CREATION_DATE   = "Creation Date";
        public const string KEY_COLOR           = "Color";
        /// <summary>
        /// X and Y double as their own column names: ColumnNameToSerializationKey compares the name
        /// to these constants and SerializationKeyToColumnName returns them, so these two columns
        /// are not localized.
        /// </summary>
        public const string KEY_X               = "X";
        public const string KEY_Y               = "Y";
        public const string KEY_X_CENTER        = "X_Center";
        public const string KEY_Y_CENTER        = "Y_Center";
        /// <summary>
        /// Width and Height here are the markup's layout size from LayoutSize, shown under the
        /// document-width and document-height names. The scaled measurement width and height use
        /// the two Measurement keys below.
        /// </summary>
        public const string KEY_WIDTH           = "Width";
        public const string KEY_HEIGHT          = "Height";
        public const string KEY_COMMENTS        = "Comments";
        public const string KEY_LENGTH          = "Length";
        public const string KEY_AREA            = "Area";
        public const string KEY_VOLUME          = "Volume";
        /// <summary>
        /// These two read GetMeasureWidthOrHeight, which applies the drawing scale and reports only
        /// for area, diameter and count markups with no slope.
        /// </summary>
        public const string KEY_MEASUREMENT_WIDTH     = "Measurement Width";
        public const string KEY_MEASUREMENT_HEIGHT    = "Measurement Height";
        /// <summary>
        /// Besides naming the count column, this text is used by GetGroupMeasure as the unit label
        /// when a group has no qualifying measurement child.
        /// </summary>
        public const string KEY_COUNT           = "Count";
        public const string KEY_MEASUREMENT     = "Measurement";
        public const string KEY_WALL_AREA       = "Wall Area";
        public const string KEY_LABEL           = "Label";
        public const string KEY_SEQUENCE        = "Sequence";
        public const string KEY_VIEW_3D         = "View3D";
        public const string KEY_LAYER           = "Layer";
        public const string KEY_SPACE           = "Space";
        public const string KEY_DEPTH           = "Depth";
        public const string KEY_RISE_DROP       = "RiseDrop";
        public const string KEY_SLOPE           = "Slope";
        public const string KEY_CAPTURE         = "Capture";
        public const string KEY_FILE_NAME       = "File Name";
        public const string KEY_UNIT            = "Units";
        public const string KEY_LEGEND          = "Legend";
        public const string KEY_USER_DEFINED    = "UserDefined";

        #endregion
        #region Measurement-related functions

        /// <summary>
        /// Same resource text that GetMeasure reports as the unit for a markup that has no measure
        /// and is not a count markup, where the value is 1.
        /// </summary>
        public static string LocalizedCountUnit
        {
            get
            {
                return Properties.Resources.StrCountNoun;
            }
        }

        /// <summary>
        /// Returns a markup's main measurement as one number: distance for lines, perimeters,
        /// circles and radii, area or volume for area polygons depending on intent, the angle for
        /// angle markups and the item count for count markups. The type tests run top to bottom and
        /// the first match wins. Distance kinds are multiplied by DistanceFormat[0].Conversion; a
        /// scaled line length of 10 with a Conversion of 12 gives 120.
        /// </summary>
        public static void GetMeasure(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // C# requires every out parameter to be set before return. These defaults are what
            // callers get for a non-markup or a markup type no branch matches: no unit, value 0
            // and precision 0.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null)
            {
                var measure = markup.Measure;

                if (measure != null)
                {
                    // This method tests AnnotationCircle and reports its diameter, while
                    // GetMeasureLength, GetMeasureArea and the group methods test
                    // AnnotationMeasureDiameter.
                    if (markup is AnnotationLine)
                    {
                        var line = markup as AnnotationLine;
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = line.GetLengthScaled() * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (markup is AnnotationMeasurePerimeter)
                    {
                        var polygon = markup as AnnotationMeasurePerimeter;
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = polygon.GetPerimeterScaled() * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (markup is AnnotationCircle)
                    {
                        var circle = markup as AnnotationCircle;
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = circle.GetDiameterScaled() * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (markup is AnnotationMeasureArea)
                    {
                        var polygon = markup as AnnotationMeasureArea;
                        // Only MeasureVolume takes the volume branch. Every other intent,
                        // including the default and any unlisted intent, is reported as area,
                        // because default shares the area case.
                        switch (polygon.MeasureIntent)
                        {
                        case PolygonMeasureIntentEnum.MeasureArea:
                        case PolygonMeasureIntentEnum.DefaultPolygonIntent:
                        default:
                            // The unit is set only when the area format has an entry. An empty or
                            // null AreaFormat leaves the unit null, while the value and precision
                            // are still filled in.
                            if (polygon.Measure.AreaFormat != null && polygon.Measure.AreaFormat.Count > 0)
                            {
                                pTargetUnits = polygon.Measure.AreaFormat[0].Units;
                            }
                            pScaledValue = polygon.GetAreaScaled();
                            // Unlike the distance branches, the area is not multiplied by a
                            // distance conversion. It goes through AreaFormat.Convert only when
                            // the measure has its own area unit; otherwise GetAreaScaled is
                            // returned as is.
                            if (measure.HasIndependentAreaUnit)
                            {
                                pScaledValue = measure.AreaFormat.Convert(pScaledValue);
                            }
                            pPrecision = measure.RawAreaPrecision;
                            break;
                        // Volume mirrors area: the unit comes from the first VolumeFormat entry
                        // when one exists, precision from RawVolumePrecision, and Convert runs
                        // only with an independent volume unit. Setting precision before
                        // converting does not change the result.
                        case PolygonMeasureIntentEnum.MeasureVolume:
                            if (polygon.Measure.VolumeFormat != null && polygon.Measure.VolumeFormat.Count > 0)
                            {
                                pTargetUnits = polygon.Measure.VolumeFormat[0].Units;
                            }
                            pScaledValue = polygon.GetVolumeScaled();
                            pPrecision = measure.RawVolumePrecision;
                            if (measure.HasIndependentVolumeUnit)
                            {
                                pScaledValue = measure.VolumeFormat.Convert(pScaledValue);
                            }
                            break;
                        }
                    }
                    else if (markup is AnnotationMeasureRadius)
                    {
                        var radius = markup as AnnotationMeasureRadius;
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = radius.RadiusScaled * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (markup is AnnotationMeasureAngle)
                    {
                        // Angles take their unit from the markup's own MeasureUnit instead of the
                        // distance format, and their value gets no conversion factor.
                        var angle = markup as AnnotationMeasureAngle;
                        pTargetUnits = angle.MeasureUnit;
                        pScaledValue = angle.GetAngleScaled();
                        pPrecision = measure.RawAnglePrecision;
                    }
                    else if (markup is AnnotationMeasureCount)
                    {
                        var countMarkup = markup as AnnotationMeasureCount;
                        // A count markup counts itself plus its grouped children, so a
                        // GroupChildrenCount of 4 gives 5. Precision 0 makes callers that round to
                        // it show a whole number.
                        int countVal = countMarkup.GroupChildrenCount + 1;
                        pTargetUnits = countMarkup.FormattedMeasureUnit;
                        pScaledValue = countVal;
                        pPrecision = 0;
                    }
                }
                else
                {
                    // A markup without a measure still yields a value. A count markup reports its
                    // group size as above, and any other markup counts as one item under the
                    // localized count noun.
                    var countMarkup = markup as AnnotationMeasureCount;
                    if (countMarkup != null)
                    {
                        int countVal = countMarkup.GroupChildrenCount + 1;
                        pTargetUnits = countMarkup.FormattedMeasureUnit;
                        pScaledValue = countVal;
                        pPrecision = 0;
                    }
                    else
                    {
                        pTargetUnits = Properties.Resources.StrCountNoun;
                        pScaledValue = 1.0f;
                        pPrecision = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Sums one kind of quantity over every nested child of a group. The kind comes from the
        /// first child that is a measure, not a count or angle: area, volume or length. If any later
        /// child is of a different kind, the result is 0. In that case the units and precision
        /// taken from the first child stay set, so callers see a unit label with a zero value.
        /// </summary>
        public static void GetGroupMeasure(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            // A non-markup group parent returns the defaults. The parent is used only by the count
            // fallback below; the summed values come from the nested children returned by
            // GetChildMarkupsDeep.
            AnnotationMarkup groupMarkup = pAnnGroupParent as AnnotationMarkup;
            if (groupMarkup != null)
            {
                // Copying the deep child list into a List means the walk runs once, and both
                // passes below, choosing the kind and summing, see the same children in the same
                // order.
                List<AnnotationMarkup> annotationMarkupList = new List<AnnotationMarkup>();
                annotationMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep());

                // The measure of the first qualifying child becomes the reference. Its unit label,
                // precision and TargetUnitConversion apply to the whole group, and every other
                // child is rescaled to it.
                DradeZa.Measurement.Measure measureParent = null;

                // determine type of measurement from first child in group
                GroupMeasurementMeasureType measurementType = GroupMeasurementMeasureType.None;
                // Children without IsMeasure, counts and angles are passed over, and the loop
                // stops at the first child that sets a kind, so later children never change the
                // unit or precision.
                foreach (var childMarkup in annotationMarkupList)
                {
                    if ( (childMarkup.IsMeasure) && !(childMarkup is AnnotationMeasureCount) && !(childMarkup is AnnotationMeasureAngle) )
                    {
                        if (childMarkup is AnnotationMeasureArea)
                        {
                            // Default, MeasureArea and the sketch-to-scale intents make the group
                            // an area group; any other intent on an area polygon makes it a volume
                            // group.
                            if (((AnnotationMeasureArea)childMarkup).MeasureIntent == PolygonMeasureIntentEnum.DefaultPolygonIntent ||
                                ((AnnotationMeasureArea)childMarkup).MeasureIntent == PolygonMeasureIntentEnum.MeasureArea ||
                                AnnotationMeasureArea.IsSketchToScaleIntent(((AnnotationMeasureArea)childMarkup).MeasureIntent))
                            {
                                measurementType = GroupMeasurementMeasureType.Area;
                                pTargetUnits = childMarkup.MeasureUnit;
                                pPrecision = childMarkup.Measure.RawAreaPrecision;
                                measureParent = childMarkup.Measure;
                            }
                            else
                            {
                                measurementType = GroupMeasurementMeasureType.Volume;
                                pTargetUnits = childMarkup.MeasureUnit;
                                pPrecision = childMarkup.Measure.RawVolumePrecision;
                                measureParent = childMarkup.Measure;
                            }                            
                        }
                        else
                        {
                            // Every other measure type, such as a line, perimeter, diameter or
                            // radius, makes the group a length group.
                            measurementType = GroupMeasurementMeasureType.Length;
                            pTargetUnits = childMarkup.MeasureUnit;
                            pPrecision = childMarkup.Measure.RawDistancePrecision;
                            measureParent = childMarkup.Measure;
                        }
                    }
                    if (measurementType != GroupMeasurementMeasureType.None)
                    {
                        break;
                    }
                }

                // No child qualified, so the group is reported as a count. The unit here is the
                // fixed KEY_COUNT text, not the localized count noun that GetMeasure uses. A count
                // parent with GroupChildrenCount 2 gives 3, and any other parent gives 1.
                if ( (measureParent == null) || (measurementType == GroupMeasurementMeasureType.None) )
                {
                    var countMarkup = groupMarkup as AnnotationMeasureCount;
                    if (countMarkup != null)
                    {
                        int countVal = countMarkup.GroupChildrenCount + 1;
                        pTargetUnits = MarkupData.KEY_COUNT;
                        pScaledValue = countVal;
                        pPrecision = 0;
                        return;
                    }
                    else
                    {
                        pTargetUnits = MarkupData.KEY_COUNT;
                        pScaledValue = 1.0f;
                        pPrecision = 0;
                        return;
                    }
                }

                // sum all children
                foreach (var childMarkup in annotationMarkupList)
                {
                    // Angles are left out of the sum, as they are when the kind is chosen. Count
                    // children are also skipped, so they never abort the total.
                    if ( (childMarkup.IsMeasure) && !(childMarkup is AnnotationMeasureCount) && !(childMarkup is AnnotationMeasureAngle) )
                    {
                        // A child whose Measure is null adds nothing and cannot abort the sum,
                        // even when IsMeasure is true.
                        var measure = childMarkup.Measure;

                        // The value stays 0 for a length-group child whose type none of the
                        // branches below names, so such a child adds nothing but still passes the
                        // rescaling step.
                        float value = 0;
                        if (measure != null)
                        {
                            if (childMarkup is AnnotationMeasureArea)
                            {
                                var polygon = childMarkup as AnnotationMeasureArea;
                                // The intent split matches the selection pass: MeasureVolume is
                                // volume, and every other intent, sketch-to-scale included, lands
                                // in the area case through default.
                                switch (polygon.MeasureIntent)
                                {
                                case PolygonMeasureIntentEnum.MeasureArea:
                                case PolygonMeasureIntentEnum.DefaultPolygonIntent:
                                default:
                                    {
                                        if (measurementType != GroupMeasurementMeasureType.Area)
                                        {
                                            // the child type does not match the parent
                                            pScaledValue = 0;
                                            return;
                                        }
                                        value = polygon.GetAreaScaled();                                        
                                    }
                                        break;
                                    
                                case PolygonMeasureIntentEnum.MeasureVolume:
                                    {
                                        if (measurementType != GroupMeasurementMeasureType.Volume)
                                        {
                                            // the child type does not match the parent
                                            pScaledValue = 0;
                                            return;
                                        }
                                        value = polygon.GetVolumeScaled();
                                    }
                                    break;
                                    
                                }                                
                            }
                            else
                            {
                                if (measurementType != GroupMeasurementMeasureType.Length)
                                {
                                    // the child type does not match the parent
                                    pScaledValue = 0;
                                    return;
                                }

                                // Length children are summed as scaled values without a
                                // DistanceFormat[0].Conversion factor, unlike GetMeasure. A line's
                                // length is recomputed from its end points with the child's own
                                // measure rather than read from the line.
                                if (childMarkup is AnnotationLine)
                                {
                                    var line = childMarkup as AnnotationLine;
                                    value = GraphicUtil.LineLengthScaled(line.StartPoint, line.EndPoint, measure);
                                }
                                else if (childMarkup is AnnotationMeasurePerimeter)
                                {                                       
                                    value = (childMarkup as AnnotationMeasurePerimeter).GetPerimeterScaled();
                                }
                                else if (childMarkup is AnnotationMeasureDiameter)
                                {
                                    value = (childMarkup as AnnotationMeasureDiameter).GetDiameterScaled();
                                } 
                                else if (childMarkup is AnnotationMeasureRadius)
                                {
                                    value = (childMarkup as AnnotationMeasureRadius).RadiusScaled;
                                }
                            }

                            // we want to convert to the parent units before adding the value
                            if (measure.TargetUnitConversion != measureParent.TargetUnitConversion)
                            {                                    
                                // we need to divide the current converted value by this childs target conversion,
                                // and then multiply by the parent target conversion
                                value *= (float)Math.Pow(measureParent.TargetUnitConversion / measure.TargetUnitConversion,
                                    measurementType == GroupMeasurementMeasureType.Area ? 2 : (measurementType == GroupMeasurementMeasureType.Volume ? 3 : 1));
                            }

                            // Values are added in child order onto the 0 set at entry. Nothing is
                            // rounded here; callers round the total to pPrecision.
                            pScaledValue += value;
                        }
                    }
                }

                // Area and volume get the independent-unit conversion here, and only once, after
                // the sum. Converting each child would apply it repeatedly.
                if (measurementType == GroupMeasurementMeasureType.Area &&
                    measureParent.HasIndependentAreaUnit)
                {
                    pScaledValue = measureParent.AreaFormat.Convert(pScaledValue);
                }
                else if (measurementType == GroupMeasurementMeasureType.Volume &&
                    measureParent.HasIndependentVolumeUnit)
                {
                    pScaledValue = measureParent.VolumeFormat.Convert(pScaledValue);
                }
            }
        }

        /// <summary>
        /// Reports only a distance. Lines, perimeters, diameters and radii give their scaled
        /// length, and area polygons give their perimeter; each is multiplied by
        /// DistanceFormat[0].Conversion and carries RawDistancePrecision. Counts, angles and other
        /// types fall through with no unit, value 0 and precision 0.
        /// </summary>
        public static void GetMeasureLength(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null)
            {
                var measure = markup.Measure;
                if (measure != null)
                {
                    if (markup is AnnotationLine)
                    {
                        var line = markup as AnnotationLine;
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = line.GetLengthScaled() * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (markup is AnnotationMeasurePerimeter)
                    {
                        var polygon = markup as AnnotationMeasurePerimeter;
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = polygon.GetPerimeterScaled() * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (markup is AnnotationMeasureDiameter)
                    {
                        var circle = markup as AnnotationMeasureDiameter;
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = circle.GetDiameterScaled() * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (markup is AnnotationMeasureArea)
                    {
                        var polygon = markup as AnnotationMeasureArea;
                        // A sloped area polygon reports no length at all: with any non-zero Slope
                        // the outputs keep their defaults.
                        if (polygon.Slope == 0)
                        {
                            pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                            pScaledValue = polygon.GetPerimeterScaled() * measure.DistanceFormat[0].Conversion;
                            pPrecision = measure.RawDistancePrecision;
                        }
                    }
                    else if (markup is AnnotationMeasureRadius)
                    {
                        var radius = markup as AnnotationMeasureRadius;
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = radius.RadiusScaled * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                }
            }
        }

        /// <summary>
        /// Sums distances across a group's nested children. The reference measure is the group's
        /// own, or else that of the first child that has one; with no measure anywhere the defaults
        /// come back. Children without a measure are skipped, but a child with a measure and a type
        /// that has no length makes the whole result 0.
        /// </summary>
        public static void GetGroupMeasureLength(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup groupMarkup = pAnnGroupParent as AnnotationMarkup;
            if (groupMarkup != null) 
            {
                var childMarkups = pNestingNode.GetChildMarkupsDeep();
                var measure = groupMarkup.Measure;
                if (measure == null)
                {
                    foreach (var childMarkup in childMarkups)
                    {
                        if (childMarkup.Measure != null)
                        {
                            measure = childMarkup.Measure;
                            break;
                        }
                    }
                }

                if (measure != null)
                {
                    // Unit and precision are taken from the reference before the loop, so they
                    // stay set even when a later child aborts the total to 0.
                    pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                    pPrecision = measure.RawDistancePrecision;

                    foreach (var markup in childMarkups)
                    {
                        var childMeasure = markup.Measure;

                        float value = 0;
                        if (childMeasure != null)
                        {
                            if (markup is AnnotationLine)
                            {
                                var line = markup as AnnotationLine;
                                value = GraphicUtil.LineLengthScaled(line.StartPoint, line.EndPoint, childMeasure);
                            }
                            else if (markup is AnnotationMeasurePerimeter)
                            {
                                value = (markup as AnnotationMeasurePerimeter).GetPerimeterScaled();
                            }
                            else if (markup is AnnotationMeasureDiameter)
                            {
                                value = (markup as AnnotationMeasureDiameter).GetDiameterScaled();
                            }
                            else if (markup is AnnotationMeasureArea)
                            {
                                // Area polygons count with their perimeter here, and unlike
                                // GetMeasureLength their slope is not checked.
                                value = (markup as AnnotationMeasureArea).GetPerimeterScaled();
                            }
                            else if (markup is AnnotationMeasureRadius)
                            {
                                value = (markup as AnnotationMeasureRadius).RadiusScaled;
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }                            

                            // These two steps together leave the child value times the reference
                            // Conversion. A child length of 5 with Conversion 1 under a reference
                            // with Conversion 12 becomes 5 × 1 = 5, then 5 × 12 / 1 = 60.
                            value *= childMeasure.DistanceFormat[0].Conversion;

                            if (childMeasure.DistanceFormat[0].Conversion != measure.DistanceFormat[0].Conversion)
                            {
                                value *= measure.DistanceFormat[0].Conversion/childMeasure.DistanceFormat[0].Conversion;
                            }

                            pScaledValue += value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the area of an area polygon, a diameter markup or a count markup, converted when
        /// the measure has an independent area unit. The unit comes from AreaFormat[0] and is set
        /// only for a non-zero result, so an area of 0 reports a null unit.
        /// </summary>
        public static void GetMeasureArea(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null)
            {
                var measure = markup.Measure;
                if (measure != null)
                {
                    if (markup is AnnotationMeasureArea)
                    {
                        var polygon = markup as AnnotationMeasureArea;
                        pScaledValue = polygon.GetAreaScaled();
                        pPrecision = measure.RawAreaPrecision;
                    }
                    else if (markup is AnnotationMeasureDiameter)
                    {
                        var circle = markup as AnnotationMeasureDiameter;
                        pScaledValue = circle.GetAreaScaled();
                        pPrecision = measure.RawAreaPrecision;
                    }
                    else if (markup is AnnotationMeasureCount)
                    {
                        // A count markup takes its area from its own GetArea rather than from a
                        // scaled polygon area.
                        var markupCount = markup as AnnotationMeasureCount;
                        pScaledValue = markupCount.GetArea();
                        pPrecision = measure.RawAreaPrecision;
                    }
                    // The conversion runs even when no type branch matched; the value is then 0
                    // and the precision stays 0.
                    if (measure.HasIndependentAreaUnit)
                    {
                        pScaledValue = measure.AreaFormat.Convert(pScaledValue);
                    }
                    if (pScaledValue != 0 &&
                        measure.AreaFormat != null && measure.AreaFormat.Count > 0)
                    {
                        pTargetUnits = measure.AreaFormat[0].Units;
                    }
                }
            }
        }

        /// <summary>
        /// Sums areas over the nested children. Only area polygons and diameter markups may carry a
        /// measure; any other child with one makes the result 0. The reference is the group's
        /// measure or the first child's that has one, and it needs at least one AreaFormat entry,
        /// because the unit is read from index 0 without a check.
        /// </summary>
        public static void GetGroupMeasureArea(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup groupMarkup = pAnnGroupParent as AnnotationMarkup;
            if (groupMarkup != null) 
            {
                List<AnnotationMarkup> annotationMarkupList = new List<AnnotationMarkup>();
                annotationMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep());

                var measure = groupMarkup.Measure;
                if (measure == null)
                {
                    foreach (var childMarkup in annotationMarkupList)
                    {
                        if (childMarkup.Measure != null)
                        {
                            measure = childMarkup.Measure;
                            break;
                        }
                    }
                }

                if (measure != null)
                {
                    pTargetUnits = measure.AreaFormat[0].Units;
                    pPrecision = measure.RawAreaPrecision;

                    foreach (var markup in annotationMarkupList)
                    {
                        var childMeasure = markup.Measure;

                        float value = 0;
                        if (childMeasure != null)
                        {
                            if (markup is AnnotationMeasureArea)
                            {
                                value = (markup as AnnotationMeasureArea).GetAreaScaled();
                            }
                            else if (markup is AnnotationMeasureDiameter)
                            {
                                value = (markup as AnnotationMeasureDiameter).GetAreaScaled();
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }

                            // Squared because area grows with the square of length: a reference of
                            // 12 over a child of 1 multiplies a child area of 3 by 144, giving
                            // 432. The independent-unit conversion waits until after the sum.
                            if (childMeasure.TargetUnitConversion != measure.TargetUnitConversion)
                            {
                                value *= (float)Math.Pow(measure.TargetUnitConversion, 2) / (float)Math.Pow(childMeasure.TargetUnitConversion, 2);
                            }

                            pScaledValue += value;
                        }
                    }
                    // Converting once on the total, rather than per child, means no value goes
                    // through the conversion more than once.
                    if (measure.HasIndependentAreaUnit)
                    {
                        pScaledValue = measure.AreaFormat.Convert(pScaledValue);
                    }
                }
            }
        }

        /// <summary>
        /// Wall area is reported only for markups that support depth and whose depth is not zero.
        /// Precision is set only for a non-zero wall area, and the unit only when the converted
        /// value is non-zero, so a zero wall area reports a null unit.
        /// </summary>
        public static void GetMeasureWallArea(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null)
            {
                var measure = markup.Measure;
                if (measure != null)
                {
                    if (markup.SupportsDepth && !BBMath.IsZero(markup.Depth))
                    {
                        var wallArea = markup.GetWallAreaScaled();
                        if (wallArea != 0)
                        {
                            pScaledValue = wallArea;
                            pPrecision = measure.RawAreaPrecision;
                        }
                        // The conversion runs even when the wall area is 0, which leaves 0.
                        if (measure.HasIndependentAreaUnit)
                        {
                            pScaledValue = measure.AreaFormat.Convert(pScaledValue);
                        }
                        if (pScaledValue != 0 &&
                             measure.AreaFormat != null && measure.AreaFormat.Count > 0)
                        {
                            pTargetUnits = measure.AreaFormat[0].Units;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every child with a measure must have a non-zero wall area, or the whole total is 0;
        /// children without a measure are skipped. Each wall area is rescaled by the squared
        /// conversion ratio and summed. The total is converted once at the end when the reference
        /// has an independent area unit.
        /// </summary>
        public static void GetGroupMeasureWallArea(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup groupMarkup = pAnnGroupParent as AnnotationMarkup;
            if (groupMarkup != null) 
            {
                List<AnnotationMarkup> annotationMarkupList = new List<AnnotationMarkup>();
                annotationMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep());

                var measure = groupMarkup.Measure;
                if (measure == null)
                {
                    foreach (var childMarkup in annotationMarkupList)
                    {
                        if (childMarkup.Measure != null)
                        {
                            measure = childMarkup.Measure;
                            break;
                        }
                    }
                }

                if (measure != null)
                {
                    pTargetUnits = measure.AreaFormat[0].Units;
                    pPrecision = measure.RawAreaPrecision;

                    foreach (var markup in annotationMarkupList)
                    {
                        var childMeasure = markup.Measure;

                        float value = 0;
                        if (childMeasure != null)
                        {
                            float markupWallArea = markup.GetWallAreaScaled();
                            if(!BBMath.IsZero(markupWallArea))
                            {
                                value = markupWallArea;
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }

                            // The rescaling is squared, as in GetGroupMeasureArea, since wall area
                            // is an area.
                            if (childMeasure.TargetUnitConversion != measure.TargetUnitConversion)
                            {
                                value *= (float)Math.Pow(measure.TargetUnitConversion, 2) / (float)Math.Pow(childMeasure.TargetUnitConversion, 2);
                            }

                            pScaledValue += value;
                        }
                    }
                    if (measure.HasIndependentAreaUnit)
                    {
                        pScaledValue = measure.AreaFormat.Convert(pScaledValue);
                    }
                }
            }
        }
        
        /// <summary>
        /// Gives 0 for any markup that is not an AnnotationShapeBase, so the volume methods treat
        /// such markups as having no volume instead of failing the cast.
        /// </summary>
        private static float GetVolumeScaled(AnnotationMarkup pAnnMarkup)
        {
            AnnotationShapeBase volumeMarkup = pAnnMarkup as AnnotationShapeBase;
            if (volumeMarkup == null)
                return 0.0f;
            return volumeMarkup.GetVolumeScaled();
        }

        /// <summary>
        /// Needs a measure, a non-zero depth and a volume format; without any one of them the
        /// defaults come back.
        /// </summary>
        public static void GetMeasureVolume(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null && markup.Measure != null && !BBMath.IsZero(markup.Depth) && markup.Measure.VolumeFormat != null)
            {
                float scaledVol = GetVolumeScaled(markup);
                
                // Handle count type
                AnnotationMeasureCount countMarkup = pAnnotation as AnnotationMeasureCount;
                // A count markup first takes its own GetVolume value, with no unit and precision
                // 0. A non-zero shape volume below replaces it and also sets the unit and
                // precision, so the count volume shows only when the shape volume is zero.
                if (countMarkup != null)
                    pScaledValue = countMarkup.GetVolume();

                if (!BBMath.IsZero(scaledVol))
                {
                    pScaledValue = scaledVol;
                    pTargetUnits = markup.Measure.VolumeFormat[0].Units;
                    pPrecision = markup.Measure.RawVolumePrecision;
                    // The independent volume conversion applies only in this shape-volume branch,
                    // never to the count value set above.
                    if (markup.Measure.HasIndependentVolumeUnit)
                    {
                        pScaledValue = markup.Measure.VolumeFormat.Convert(pScaledValue);
                    }
                }
            }
        }

        /// <summary>
        /// Sums volumes over the nested children. A missing VolumeFormat on the reference is logged
        /// and gives an empty unit rather than null. A child with a measure but zero depth makes
        /// the result 0. A child with depth but no volume format, or a zero volume, adds 0 without
        /// aborting.
        /// </summary>
        public static void GetGroupMeasureVolume(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup groupMarkup = pAnnGroupParent as AnnotationMarkup;
            if (groupMarkup != null)
            {
                List<AnnotationMarkup> annotationMarkupList = new List<AnnotationMarkup>();
                annotationMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep());

                DradeZa.Measurement.Measure measure = groupMarkup.Measure;
                if (measure == null)
                {
                    foreach (var childMarkup in annotationMarkupList)
                    {
                        if (childMarkup.Measure != null)
                        {
                            measure = childMarkup.Measure;
                            break;
                        }
                    }
                }

                if (measure != null)
                {
                    if (measure.VolumeFormat == null)
                    {
                        PDFUtil.Report.Log("MarkupData.GetGroupMeasureVolume", "VolumeFormat is Null");
                        pTargetUnits = String.Empty;
                    }
                    else
                    {
                        pTargetUnits = measure.VolumeFormat[0]?.Units ?? String.Empty;
                    }
                    pPrecision = measure.RawVolumePrecision;

                    foreach (var markup in annotationMarkupList)
                    {
                        var childMeasure = markup.Measure;

                        float value = 0;
                        if (childMeasure != null)
                        {
                            if (!BBMath.IsZero(markup.Depth))
                            {
                                if (childMeasure.VolumeFormat != null)
                                {
                                    float scaledVol = GetVolumeScaled(markup);
                                    if (!BBMath.IsZero(scaledVol))
                                    {
                                        value = scaledVol;
                                    }
             
                                }
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }

                            // Cubed because volume grows with the cube of length: a reference of
                            // 12 over a child of 1 multiplies a child volume of 2 by 1728, giving
                            // 3456.
                            if (childMeasure.TargetUnitConversion != measure.TargetUnitConversion)
                            {
                                value *= (float)Math.Pow(measure.TargetUnitConversion, 3) / (float)Math.Pow(childMeasure.TargetUnitConversion, 3);
                            }

                            pScaledValue += value;
                        }
                    }

                    // The independent-unit conversion runs once, on the total.
                    if (measure.HasIndependentVolumeUnit)
                    {
                        pScaledValue = measure.VolumeFormat.Convert(pScaledValue);
                    }
                }
            }  
        }

        /// <summary>
        /// Only area polygons, diameters and counts have a width or height; any other annotation
        /// returns at once with the defaults. pIsWidth picks width when true and height when false.
        /// </summary>
        public static void GetMeasureWidthOrHeight(Annotation pAnnotation, bool pIsWidth, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (!(pAnnotation is AnnotationMeasureArea) &&
                !(pAnnotation is AnnotationMeasureDiameter) &&
                !(pAnnotation is AnnotationMeasureCount))
            {
                return;
            }
            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null)
            {
                var measure = markup.Measure;
                // A sloped markup reports nothing. With Slope 0, the scaled width or height is
                // multiplied by DistanceFormat[0].Conversion.
                if (measure != null && markup.Slope == 0)
                {
                    float value = markup.GetWidthOrHeightScaled(pIsWidth) * markup.Measure.DistanceFormat[0].Conversion;
                    // Only a positive product is reported: a width of 0 leaves value, unit and
                    // precision at their defaults.
                    if (value > 0 &&
                        markup.Measure.DistanceFormat != null)
                    {
                        pScaledValue = value;
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pPrecision = measure.RawDistancePrecision;
                    }
                }
            }
        }

        /// <summary>
        /// Sums widths or heights over the nested children. Unlike the single-markup version, a
        /// count child with a measure is not accepted and makes the result 0, as does any type
        /// other than area polygon or diameter.
        /// </summary>
        public static void GetGroupMeasureWidthOrHeight(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, bool pIsWidth, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup groupMarkup = pAnnGroupParent as AnnotationMarkup;
            if (groupMarkup != null)
            {
                List<AnnotationMarkup> annotationMarkupList = new List<AnnotationMarkup>();
                annotationMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep());

                var measure = groupMarkup.Measure;
                if (measure == null)
                {
                    foreach (var childMarkup in annotationMarkupList)
                    {
                        if (childMarkup.Measure != null)
                        {
                            measure = childMarkup.Measure;
                            break;
                        }
                    }
                }

                if (measure != null)
                {
                    pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                    pPrecision = measure.RawDistancePrecision;

                    foreach (var markup in annotationMarkupList)
                    {
                        var childMeasure = markup.Measure;

                        float value = 0;
                        if (childMeasure != null)
                        {
                            if ( (markup is AnnotationMeasureArea) || (markup is AnnotationMeasureDiameter) )
                            {
                                float width = markup.GetWidthOrHeightScaled(pIsWidth);
                                // A non-positive width adds 0 without aborting the sum, and slope
                                // is not checked. The rescaling below by the reference-to-child
                                // Conversion ratio makes the net result the width times the
                                // reference Conversion.
                                if (width > 0 &&
                                    markup.Measure.DistanceFormat != null)
                                {
                                    value = width * markup.Measure.DistanceFormat[0].Conversion;
                                }
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }
                            
                            if (childMeasure.DistanceFormat[0].Conversion != measure.DistanceFormat[0].Conversion)
                            {
                                value *= measure.DistanceFormat[0].Conversion/childMeasure.DistanceFormat[0].Conversion;
                            }

                            pScaledValue += value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums RiseDrop over the nested children; every child with a measure must be a polylength,
        /// or the result is 0. Values are added as read from RiseDrop with no Conversion factor,
        /// unlike GetMeasureRiseDrop. The unit and precision come from the reference measure.
        /// </summary>
        public static void GetGroupMeasureRiseDrop(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup groupMarkup = pAnnGroupParent as AnnotationMarkup;
            if (groupMarkup != null)
            {
                var childMarkups = pNestingNode.GetChildMarkupsDeep();
                var measure = groupMarkup.Measure;
                if (measure == null)
                {
                    foreach (var childMarkup in childMarkups)
                    {
                        if (childMarkup.Measure != null)
                        {
                            measure = childMarkup.Measure;
                            break;
                        }
                    }
                }

                if (measure != null)
                {
                    pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                    pPrecision = measure.RawDistancePrecision;

                    foreach (var markup in childMarkups)
                    {
                        var childMeasure = markup.Measure;

                        float value = 0;
                        if (childMeasure != null)
                        {
                            if (markup is AnnotationMeasurePolylength)
                            {
                                value = markup.RiseDrop;
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }
                            pScaledValue += value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the size of the count group a count markup belongs to. A grouped child reports its
        /// parent's GroupChildrenCount + 1, so every member under a parent with 3 children shows 4.
        /// A markup that is not grouped reports its own GroupChildrenCount + 1. The unit is empty
        /// and precision stays 0.
        /// </summary>
        public static void GetMeasureCount(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMeasureCount markup = pAnnotation as AnnotationMeasureCount;
            if (markup != null)
            {
                pTargetUnits = String.Empty;
                // The ?. yields null when the parent is not a count markup, adding 1 keeps it
                // null, and ?? 1 turns that into 1.
                pScaledValue = (markup.IsGroupedChild ? (markup.GroupParent as AnnotationMeasureCount)?.GroupChildrenCount + 1 ?? 1 : (markup.GroupChildrenCount + 1));
            }
        }

        /// <summary>
        /// Totals counts across a group. The parent adds 1 if it is itself a count markup, and each
        /// nested count child adds its GroupChildrenCount, with no extra 1 per child. A count
        /// parent whose nested count children have 2 and 0 grouped children gives 1 + 2 + 0 = 3.
        /// </summary>
        public static void GetGroupMeasureCount(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnGroupParent is AnnotationMarkup)
            {
                List<AnnotationMarkup> annotationMarkupList = new List<AnnotationMarkup>();
                annotationMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep());

                pTargetUnits = String.Empty;
                int countVal = (pAnnGroupParent is AnnotationMeasureCount) ? 1 : 0;
                foreach (var markup in annotationMarkupList)
                {
                    if (markup is AnnotationMeasureCount)
                    {
                        countVal += ((AnnotationMeasureCount)markup).GroupChildrenCount;
                    }
                }

                pScaledValue = countVal;
            }
        }

        /// <summary>
        /// Reports the markup's raw Depth with no conversion, and only when Slope is 0. The unit is
        /// set only when DepthUnit has entries, and precision only when a measure exists.
        /// GetSerializableMarkupData reads Depth directly for KEY_DEPTH, so this slope rule does
        /// not apply there.
        /// </summary>
        public static void GetMeasureDepth(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null && markup.Slope == 0)
            {
                pScaledValue = markup.Depth;
                if (markup.DepthUnit != null && markup.DepthUnit.Count > 0)
                {
                    pTargetUnits = markup.GetCulturallyInvariantDepthUnit();
                }
                if (markup.Measure != null)
                    pPrecision = markup.Measure.RawDistancePrecision;
            }
        }

        public static void GetMeasureRiseDrop(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup == null)
                return;
            
            var polylength = pAnnotation as AnnotationMeasurePolylength;
            // Only polylengths with a measure report a rise or drop, multiplied by
            // DistanceFormat[0].Conversion.
            if (polylength != null && markup.Measure != null)
            {
                pScaledValue = polylength.RiseDrop * markup.Measure.DistanceFormat[0].Conversion;
                pPrecision = markup.Measure.RawDistancePrecision;
            }
            
            // A non-zero value can only come from the branch above, which required Measure, so
            // this unit lookup never runs without a measure. A rise or drop of exactly 0 leaves
            // the unit null.
            if (pScaledValue != 0)
            {
                pTargetUnits = markup.Measure.GetCulturallyInvariantDistanceUnit();
            }
        }

        /// <summary>
        /// Returns display text rather than a number. It is empty unless the markup has a measure
        /// and a positive Slope; otherwise it is the text FormatSlope builds from the slope type,
        /// the slope and the pitch run. A negative slope also gives an empty string.
        /// </summary>
        public static string GetMeasureSlope(Annotation pAnnotation)
        {
            string slopeString = String.Empty;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null && markup.Measure != null && markup.Slope > 0)
            {
                slopeString = MeasureUnitHelper.FormatSlope(markup.SlopeType, markup.Slope, markup.PitchRun);
            }   

            return slopeString;
        }

        #endregion

        /// <summary>
        /// Maps a displayed column name to its stored key. Names are compared against the localized
        /// resource texts, which resolve in the current UI culture, so a match holds only for names
        /// produced under that culture. Built-in names are checked first, so a custom column
        /// sharing a built-in name maps to the built-in key.
        /// </summary>
        public static string ColumnNameToSerializationKey(string columnName, PDF_Document doc = null, PDF_BSIColumns pBsiColumns = null)
        {
            if (columnName == Properties.Resources.StrSubject)          return KEY_SUBJECT;
            if (columnName == Properties.Resources.StrPage)             return KEY_PAGE;
            if (columnName == Properties.Resources.StrPageIndex)        return KEY_PAGE_INDEX;
            if (columnName == Properties.Resources.StrLock)             return KEY_LOCK;
            if (columnName == Properties.Resources.StrStatus)           return KEY_STATUS;
            if (columnName == Properties.Resources.StrCheckmark)        return KEY_CHECKMARK;
            if (columnName == Properties.Resources.StrAuthor)           return KEY_AUTHOR;
            if (columnName == Properties.Resources.StrDate)             return KEY_DATE;
            if (columnName == Properties.Resources.StrCreationDate)     return KEY_CREATION_DATE;
            if (columnName == Properties.Resources.StrColor)            return KEY_COLOR;
            if (columnName == KEY_X)                                    return KEY_X;
            if (columnName == KEY_Y)                                    return KEY_Y;
            if (columnName == Mirilix.Core.Localization.CoreLoc.Translated.StrXCenter)          return KEY_X_CENTER;
            if (columnName == Mirilix.Core.Localization.CoreLoc.Translated.StrYCenter)          return KEY_Y_CENTER;
            if (columnName == Properties.Resources.StrDocumentWidth)    return KEY_WIDTH;
            if (columnName == Properties.Resources.StrDocumentHeight)   return KEY_HEIGHT;
            if (columnName == Properties.Resources.StrComments)         return KEY_COMMENTS;
            if (columnName == Properties.Resources.StrLength)           return KEY_LENGTH;
            if (columnName == Properties.Resources.StrWidth)            return KEY_MEASUREMENT_WIDTH;
            if (columnName == Properties.Resources.StrHeight)           return KEY_MEASUREMENT_HEIGHT;
            if (columnName == Properties.Resources.StrRiseDrop)         return KEY_RISE_DROP;
            if (columnName == Properties.Resources.StrSlope)            return KEY_SLOPE;
            if (columnName == Properties.Resources.StrArea)             return KEY_AREA;
            if (columnName == Properties.Resources.StrVolume)           return KEY_VOLUME;
            if (columnName == Properties.Resources.StrCount)            return KEY_COUNT;
            if (columnName == Properties.Resources.StrMeasurement)      return KEY_MEASUREMENT;
            if (columnName == Properties.Resources.StrWallArea)         return KEY_WALL_AREA;
            if (columnName == Properties.Resources.StrLabel)            return KEY_LABEL;
            if (columnName == Properties.Resources.StrSequence)         return KEY_SEQUENCE;
            if (columnName == Properties.Resources.Str3DView)           return KEY_VIEW_3D;
            if (columnName == Properties.Resources.StrLayer)            return KEY_LAYER;
            if (columnName == Properties.Resources.StrSpace)            return KEY_SPACE;
            if (columnName == Properties.Resources.StrDepth)            return KEY_DEPTH;
            if (columnName == Properties.Resources.StrCapture)          return KEY_CAPTURE;
            if (columnName == Properties.Resources.StrFileName)         return KEY_FILE_NAME;
            if (columnName == Properties.Resources.StrUnit)             return KEY_UNIT;
            if (columnName == Properties.Resources.StrLegend)           return KEY_LEGEND;

            // With neither a document nor an explicit column set there is nowhere to look up
            // custom columns.
            if ( (doc == null) && (pBsiColumns == null) )
            {
                return columnName;   // typically there is no conversion on custom columns, just return the column name.
            }

            // An explicit column set takes precedence over the document's own; the document is
            // read only when no set was passed.
            PDF_BSIColumns bsiColumns = pBsiColumns ?? doc.DocCatalog.BSIColumns;

            if (bsiColumns != null)
            {
                // Matching is on the display name, and with duplicate names the first column wins.
                // A name that matches nothing is returned unchanged.
                BSIColumnItem column = bsiColumns.FirstOrDefault(column_ => column_.Name == columnName);
                if (column != null)
                {
                    return column.SerializationKey;
                }
            }
            return columnName;
        }

        /// <summary>
        /// Lists the column names a caller can choose from: the built-in localized names, then the
        /// document's custom column names in collection order. With onlyAllowValidLabelColumns true
        /// only twelve built-ins remain: subject, page, page index, lock, status, checkmark,
        /// author, creation date, layer, space, unit and legend. As an iterator it runs only when
        /// enumerated, and it reads the document's columns when enumeration reaches the end.
        /// </summary>
        public static IEnumerable<string> GetColumnNames(Document doc, bool onlyAllowValidLabelColumns = false)
        {
            yield return Properties.Resources.StrSubject;
            yield return Properties.Resources.StrPage;
            yield return Properties.Resources.StrPageIndex;
            yield return Properties.Resources.StrLock;
            yield return Properties.Resources.StrStatus;
            yield return Properties.Resources.StrCheckmark;
            yield return Properties.Resources.StrAuthor;

            // With the label-only flag set, the modification date, color, position, size,
            // comments, every measurement column, label, sequence, 3D view, depth and capture are
            // left out.
            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrDate;

            yield return Properties.Resources.StrCreationDate;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrColor;

            if (!onlyAllowValidLabelColumns)
                yield return KEY_X;

            if (!onlyAllowValidLabelColumns)
                yield return KEY_Y;

            if (!onlyAllowValidLabelColumns)
                yield return Mirilix.Core.Localization.CoreLoc.Translated.StrXCenter;

            if (!onlyAllowValidLabelColumns)
                yield return Mirilix.Core.Localization.CoreLoc.Translated.StrYCenter;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrDocumentWidth;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrDocumentHeight;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrComments;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrLength;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrWidth;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrHeight;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrRiseDrop;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrSlope;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrArea;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrVolume;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrCount;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrMeasurement;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrWallArea;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrLabel;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrSequence;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.Str3DView;

            yield return Properties.Resources.StrLayer;

            yield return Properties.Resources.StrSpace;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrDepth;

            if (!onlyAllowValidLabelColumns)
                yield return Properties.Resources.StrCapture;

            yield return Properties.Resources.StrUnit;

            yield return Properties.Resources.StrLegend;

            // A null document yields only the built-in names.
            if (doc != null)
            {
                PDF_BSIColumns bsiColumns = doc.DocCatalog.BSIColumns;

                if (bsiColumns != null)
                {
                    foreach (BSIColumnItem column in bsiColumns)
                    {
                        yield return column.Name;
                    }                    
                }
            }
        }

        /// <summary>
        /// Inverse of ColumnNameToSerializationKey for the built-in keys: "Area" gives the
        /// localized area name, which maps back to "Area". Other keys are looked up among the
        /// document's custom columns by SerializationKey. With no document, no columns or no match,
        /// the key itself is returned, and there is no parameter for an explicit column set.
        /// </summary>
        public static string SerializationKeyToColumnName(string serializationKey, PDF_Document doc = null)
        {
            switch (serializationKey)
            {
                case MarkupData.KEY_SUBJECT:        return Properties.Resources.StrSubject;
                case MarkupData.KEY_PAGE:           return Properties.Resources.StrPage;
                case MarkupData.KEY_PAGE_INDEX:     return Properties.Resources.StrPageIndex;
                case MarkupData.KEY_LOCK:           return Properties.Resources.StrLock;
                case MarkupData.KEY_STATUS:         return Properties.Resources.StrStatus;
                case MarkupData.KEY_CHECKMARK:      return Properties.Resources.StrCheckmark;
                case MarkupData.KEY_AUTHOR:         return Properties.Resources.StrAuthor;
                case MarkupData.KEY_DATE:           return Properties.Resources.StrDate;
                case MarkupData.KEY_CREATION_DATE:  return Properties.Resources.StrCreationDate;
                case MarkupData.KEY_COLOR:          return Properties.Resources.StrColor;
                case MarkupData.KEY_X:              return MarkupData.KEY_X;
                case MarkupData.KEY_Y:              return MarkupData.KEY_Y;
                case MarkupData.KEY_X_CENTER:       return Mirilix.Core.Localization.CoreLoc.Translated.StrXCenter;
                case MarkupData.KEY_Y_CENTER:       return Mirilix.Core.Localization.CoreLoc.Translated.StrYCenter;
                case MarkupData.KEY_WIDTH:          return Properties.Resources.StrDocumentWidth;
                case MarkupData.KEY_HEIGHT:         return Properties.Resources.StrDocumentHeight;
                case MarkupData.KEY_COMMENTS:       return Properties.Resources.StrComments;
                case MarkupData.KEY_LENGTH:         return Properties.Resources.StrLength;
                case MarkupData.KEY_MEASUREMENT_WIDTH:   return Properties.Resources.StrWidth;
                case MarkupData.KEY_MEASUREMENT_HEIGHT:  return Properties.Resources.StrHeight;
                case MarkupData.KEY_RISE_DROP:      return Properties.Resources.StrRiseDrop;
                case MarkupData.KEY_SLOPE:          return Properties.Resources.StrSlope;
                case MarkupData.KEY_AREA:           return Properties.Resources.StrArea;
                case MarkupData.KEY_VOLUME:         return Properties.Resources.StrVolume;
                case MarkupData.KEY_COUNT:          return Properties.Resources.StrCount;
                case MarkupData.KEY_MEASUREMENT:    return Properties.Resources.StrMeasurement;
                case MarkupData.KEY_WALL_AREA:      return Properties.Resources.StrWallArea;
                case MarkupData.KEY_LABEL:          return Properties.Resources.StrLabel;
                case MarkupData.KEY_SEQUENCE:       return Properties.Resources.StrSequence;
                case MarkupData.KEY_VIEW_3D:        return Properties.Resources.Str3DView;
                case MarkupData.KEY_LAYER:          return Properties.Resources.StrLayer;
                case MarkupData.KEY_SPACE:          return Properties.Resources.StrSpace;
                case MarkupData.KEY_DEPTH:          return Properties.Resources.StrDepth;
                case MarkupData.KEY_CAPTURE:        return Properties.Resources.StrCapture;
                case MarkupData.KEY_FILE_NAME:      return Properties.Resources.StrFileName;
                case MarkupData.KEY_UNIT:           return Properties.Resources.StrUnit;
                case MarkupData.KEY_LEGEND:         return Properties.Resources.StrLegend;

                default:
                    if (doc == null)
                    {
                        return serializationKey;
                    }

                    PDF_BSIColumns bsiColumns = doc.DocCatalog.BSIColumns;

                    if (bsiColumns != null)
                    {
                        BSIColumnItem column = bsiColumns.FirstOrDefault(column_ => column_.SerializationKey == serializationKey);
                        if (column != null)
                        {
                            return column.Name;
                        }
                    }
                    // No custom column matched, so control leaves the switch and the key is
                    // returned as its own name.
                    break;
            }
            return serializationKey;
        }

        /// <summary>
        /// Reads one value from a markup as text for storing or comparing, not for showing. Numbers
        /// use the invariant culture so FormatSerializeableData can parse them back, and
        /// measurement values are first rounded to the precision their getter returns. Booleans
        /// come from bool.ToString, giving "True" or "False". The markup must not be null, since
        /// every case dereferences it.
        /// </summary>
        public static string GetSerializableMarkupData(string key, AnnotationMarkup markup, PDF_BSIColumns pColumns = null)
        {
            switch(key)
            {
                case KEY_SUBJECT:
                {
                    // A markup that has group nesting and is treated as a group reports its
                    // group's subject instead of its own.
                    if(markup.HasGroupNesting && markup.TreatAsGroup)
                    {
                        return markup.GroupNesting.Subject;
                    }
                    return markup.Subject;
                }
                case KEY_PAGE:
                {
                    PDF_Page page = markup.Page;
                    return page.PageLabel(true);
                }
                case KEY_PAGE_INDEX:
                {
                    PDF_Page page = markup.Page;
                    // Index is shifted by one, so Index 0 is written as "1".
                    return (page.Index + 1).ToString();
                }
                case KEY_LOCK:
                {
                    return markup.Locked.ToString();
                }
                case KEY_STATUS:
                {
                    return markup.GetLatestStatusText();
                }
                case KEY_CHECKMARK:
                {
                    return markup.Checked.ToString();
                }
                case KEY_AUTHOR:
                {
                    return markup.Author;
                }
                case KEY_DATE:
                {
                    // Dates are written as the stored PDF date string; FormatSerializeableData
                    // later turns that into a local date and time.
                    PDFDate pdfDate = markup.PDFModDate;
                    return pdfDate.DateString.Value;
                }
                case KEY_CREATION_DATE:
                {
                    PDFDate pdfDate = markup.PDFCreationDate;
                    return pdfDate.DateString.Value;
                }
                case KEY_COLOR:
                {
                    return markup.ColorToHex(markup.Color);
                }
                case KEY_X:
                {
                    BBPointF pt = markup.Location;
                    return pt.X.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_Y:
                {
                    BBPointF pt = markup.Location;
                    return pt.Y.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_X_CENTER:
                {
                    BBPointF pt = markup.Location;
                    BBSizeF sz = markup.LayoutSize;
                    // A center is the location plus half the layout size: X 100 with a width of 40
                    // gives 120.
                    float xCenter = pt.X + (sz.Width / 2);
                    return xCenter.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_Y_CENTER:
                {
                    BBPointF pt = markup.Location;
                    BBSizeF sz = markup.LayoutSize;
                    float yCenter = pt.Y + (sz.Height / 2);
                    return yCenter.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_WIDTH:
                {
                    BBSizeF sz = markup.LayoutSize;
                    return sz.Width.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_HEIGHT:
                {
                    BBSizeF sz = markup.LayoutSize;
                    return sz.Height.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_COMMENTS:
                {
                    return markup.Contents;
                }
                case KEY_LENGTH:
                {
                    string targetUnits;
                    float scaledValue;
                    int precision;
                    MarkupData.GetMeasureLength(markup, out targetUnits, out scaledValue, out precision);
                    // Math.Round works on the float widened to double, with the default
                    // round-half-to-even rule, and the precision must lie between 0 and 15. For
                    // example 12.3456 at precision 2 gives "12.35". A getter that kept its
                    // defaults rounds 0 to 0, so an unsupported markup writes "0", not an empty
                    // string.
                    scaledValue = (float)Math.Round(scaledValue, precision);
                    return scaledValue.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_MEASUREMENT_WIDTH:
                {
                    string targetUnits;
                    float scaledValue;
                    int precision;
                    MarkupData.GetMeasureWidthOrHeight(markup, true, out targetUnits, out scaledValue, out precision);
                    scaledValue = (float)Math.Round(scaledValue, precision);
                    return scaledValue.ToString(CultureInfo.InvariantCulture);                  
                }
                case KEY_MEASUREMENT_HEIGHT:
                {
                    string targetUnits;
                    float scaledValue;
                    int precision;
                    MarkupData.GetMeasureWidthOrHeight(markup, false, out targetUnits, out scaledValue, out precision);
                    scaledValue = (float)Math.Round(scaledValue, precision);
                    return scaledValue.ToString(CultureInfo.InvariantCulture);        
                }
                case KEY_UNIT:
                {
                    // A markup with group nesting takes the unit GetGroupMeasure picks for its
                    // group and discards the value; otherwise the markup's own MeasureUnit is
                    // used.
                    if (markup.GroupNesting != null)
                    {
                        string unit;
                        float scaledValue;
                        int precision;

                        GetGroupMeasure(markup, markup.GroupNesting, out unit, out scaledValue, out precision);
                        return unit;
                    }
                    else
                    {
                        return markup.MeasureUnit;
                    }
                }
                case KEY_RISE_DROP:
                {
                    string targetUnits;
                    float scaledValue;
                    int precision;
                    MarkupData.GetMeasureRiseDrop(markup, out targetUnits, out scaledValue, out precision);
                    scaledValue = (float)Math.Round(scaledValue, precision);
                    return scaledValue.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_SLOPE:
                {
                    // Slope is already text, so it is neither rounded nor written in the invariant
                    // culture here.
                    return MarkupData.GetMeasureSlope(markup);
                }
                case KEY_AREA:
                {
                    string targetUnits;
                    float scaledValue;
                    int precision;
                    MarkupData.GetMeasureArea(markup, out targetUnits, out scaledValue, out precision);
                    scaledValue = (float)Math.Round(scaledValue, precision);
                    return scaledValue.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_WALL_AREA:
                {
                    string targetUnits;
                    float scaledValue;
                    int precision;
                    MarkupData.GetMeasureWallArea(markup, out targetUnits, out scaledValue, out precision);
                    scaledValue = (float)Math.Round(scaledValue, precision);
                    return scaledValue.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_VOLUME:
                {
                    string targetUnits;
                    float scaledValue;
                    int precision;
                    MarkupData.GetMeasureVolume(markup, out targetUnits, out scaledValue, out precision);
                    scaledValue = (float)Math.Round(scaledValue, precision);
                    return scaledValue.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_COUNT:
                {
                    string targetUnits;
                    float scaledValue;
                    int precision;
                    // GetMeasureCount keeps precision at 0, so this always writes a whole number.
                    MarkupData.GetMeasureCount(markup, out targetUnits, out scaledValue, out precision);
                    scaledValue = (float)Math.Round(scaledValue, precision);
                    return scaledValue.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_MEASUREMENT:
                {
                    string targetUnits;
                    float scaledValue;
                    int precision;
                    MarkupData.GetMeasure(markup, out targetUnits, out scaledValue, out precision);
                    scaledValue = (float)Math.Round(scaledValue, precision);
                    return scaledValue.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_LABEL:
                {
                    return markup.Label;
                }
                case KEY_SEQUENCE:
                {
                    BSISequenceItem bsiItem = markup.Sequence;
                    // A markup with no sequence gives an empty string, and so does a negative
                    // SequenceIndex.
                    if (bsiItem == null)
                        return "";

                    string formattedSequence = "";
                    int sequenceValue = markup.SequenceIndex;
                    if (sequenceValue >= 0)
                    {
                        formattedSequence = bsiItem.Format(sequenceValue);
                    }
                    return formattedSequence;
                }
                case KEY_VIEW_3D:
                {
                    return markup.View3DName;
                }
                case KEY_LAYER:
                {
                    return markup.GetLayerName();
                }
                case KEY_SPACE:
                {
                    return markup.GetSpace();
                }
                case KEY_DEPTH:
                {
                    // Markups without depth support write an empty string; others write the raw
                    // Depth with no slope check.
                    if(!markup.SupportsDepth)
                    {
                        return "";
                    }
                    return markup.Depth.ToString(CultureInfo.InvariantCulture);
                }
                case KEY_CAPTURE:
                {
                    // Written as "True" when the markup has at least one attachment.
                    bool fHasAttachments = markup.Attachments.Count > 0;
                    return fHasAttachments.ToString();
                }
                case KEY_FILE_NAME:
                {
                    return markup.GetDocumentFileName();
                }
                case KEY_LEGEND:
                {
                    return markup.ContainingLegendTitle;
                }
                default:
                {
                    // For custom keys an explicit column set takes precedence over the one in the
                    // markup's document. The key is matched on SerializationKey, and the column's
                    // DisplayOrder serves as the index into the markup's per-column data list.
                    PDF_BSIColumns columns = pColumns ?? markup.Document.DocCatalog.BSIColumns;
                    if (columns == null)
                    {
                        return "";
                    }

                    var column = columns.FirstOrDefault(col => col.SerializationKey == key);
                    if (column == null)
                    {
                        return "";
                    }
                    var columnIndex = column.DisplayOrder;

                    var columnData = markup.GetBSIColumnData(columns);
                    // An index past the end of the data list, a missing list, or no matching
                    // column each give an empty string.
                    if (columnData != null && columnIndex < columnData.Count)
                    {
                        return columnData[columnIndex];
                    }

                    return "";
                }
            }
        }

        /// <summary>
        /// Turns text written by GetSerializableMarkupData into display text. Dates become the
        /// current culture's date and time, and numbers parsed with the invariant culture are
        /// rewritten in the current culture. Units go through FormatMeasureUnit, plain-text keys
        /// pass through unchanged, and custom keys are formatted by their column's type.
        /// </summary>
        public static string FormatSerializeableData(string key, string data, Document document, BSIColumns pBsiColumns = null)
        {
            switch(key)
            {
                case KEY_DATE:
                case KEY_CREATION_DATE:
                {
                    // The stored PDF date string is parsed back into a DateTime and shown in the
                    // current culture's default format.
                    PDFDate pdfDate = new PDFDate(data);
                    DateTime dt = pdfDate.DateTime;
                    return dt.ToString(CultureInfo.CurrentCulture);
                }
                case KEY_SLOPE:
                case KEY_LENGTH:
                case KEY_AREA:
                case KEY_WIDTH:
                case KEY_HEIGHT:
                case KEY_DEPTH:
                case KEY_VOLUME:
                case KEY_COUNT:
                case KEY_RISE_DROP:
                case KEY_X_CENTER:
                case KEY_Y_CENTER:
                case KEY_MEASUREMENT_WIDTH:
                case KEY_MEASUREMENT_HEIGHT:
                case KEY_MEASUREMENT:
                case KEY_WALL_AREA:
                case KEY_X:
                case KEY_Y:
                {
                    float val;
                    // NumberStyles.Any lets the parse accept signs, thousands separators,
                    // exponents and currency symbols, so "1234.5" shows as "1234,5" in a culture
                    // with a decimal comma. Text that does not parse, such as a formatted slope or
                    // an empty value, comes back unchanged.
                    if (float.TryParse(data, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                    {
                        return val.ToString(CultureInfo.CurrentCulture);
                    }
                    return data;
                }
                case KEY_UNIT:
                {
                    // Unit text is passed through FormatMeasureUnit rather than shown as stored.
                    return MeasureUnit.FormatMeasureUnit(data);
                }
                case KEY_SUBJECT:
                case KEY_PAGE:
                case KEY_PAGE_INDEX:
                case KEY_LOCK:
                case KEY_STATUS:
                case KEY_AUTHOR:
                case KEY_COLOR:
                case KEY_COMMENTS:
                case KEY_SEQUENCE:
                case KEY_CHECKMARK:
                case KEY_VIEW_3D:
                case KEY_LAYER:
                case KEY_SPACE:
                case KEY_CAPTURE:
                case KEY_FILE_NAME:
                case KEY_LEGEND:
                case KEY_LABEL:
                {
                    return data;
                }
                default:
                {
                    // For custom keys, when there is no column set or no column matches the key,
                    // the data passes through unchanged.
                    PDF_BSIColumns columns = pBsiColumns ?? document.DocCatalog.BSIColumns;
                    if (columns == null)
                    {
                        return data;
                    }

                    BSIColumnItem column = columns.FirstOrDefault(col => col.SerializationKey == key);
                    if (column == null)
                    {
                        return data;
                    }

                    switch (column.Type)
                    {
                        case BSIColumnItem.BSIColumnItemType.Number:
                        {
                            BSIColumnItemNumber numberCol = column as BSIColumnItemNumber;
                            decimal value;
                            // Number and formula columns parse the text into a decimal and
                            // re-encode it through the column. Unlike the built-in numeric keys,
                            // text that does not parse gives an empty string instead of the raw
                            // data.
                            if (BSIColumnItemNumeric.TryParse(data, out value))
                            {
                                return numberCol.EncodeNumberForDisplay(value);
                            }
                            return "";
                        }
                        case BSIColumnItem.BSIColumnItemType.Formula:
                        {
                            BSIColumnItemFormula formulaCol = column as BSIColumnItemFormula;
                            decimal value;
                            if (BSIColumnItemNumeric.TryParse(data, out value))
                            {
                                return formulaCol.EncodeNumberForDisplay(value);
                            }
                            return "";
                        }
                        case BSIColumnItem.BSIColumnItemType.Date:
                        {
                            // Empty date data gives an empty string; otherwise the column's Format
                            // is used when set, else the current culture's default.
                            if (!String.IsNullOrEmpty(data))
                            {
                                PDFDate pdfDate = new PDFDate(data);
                                DateTime dateTime = pdfDate.DateTime;
                                BSIColumnItemDate dateCol = column as BSIColumnItemDate;
                                return String.IsNullOrEmpty(dateCol.Format) ? dateTime.ToString(CultureInfo.CurrentCulture) : dateTime.ToString(dateCol.Format, CultureInfo.CurrentCulture);
                            }
                            return "";
                        }
                    }

                    // Column types not listed above show the stored text as is.
                    return data;
                }
            }
        }

        /// <summary>
        /// Tells whether a key can be used as a column. Every built-in key listed is accepted, and
        /// any other key only if the document's columns contain one with that SerializationKey. A
        /// null column set rejects every key outside the list. KEY_FILE_NAME and KEY_USER_DEFINED
        /// are not among the cases, so for them the answer depends on the document's columns.
        /// </summary>
        public static bool IsValidColumnKey(string key, BSIColumns docColumns)
        {
            switch (key)
            {
                case MarkupData.KEY_MEASUREMENT_WIDTH:
                case MarkupData.KEY_PAGE_INDEX:
                case MarkupData.KEY_MEASUREMENT_HEIGHT:
                case MarkupData.KEY_CREATION_DATE:
                case MarkupData.KEY_MEASUREMENT:
                case MarkupData.KEY_SUBJECT:
                case MarkupData.KEY_CAPTURE:
                case MarkupData.KEY_X:
                case MarkupData.KEY_Y:
                case MarkupData.KEY_X_CENTER:
                case MarkupData.KEY_Y_CENTER:
                case MarkupData.KEY_COMMENTS:
                case MarkupData.KEY_SEQUENCE:
                case MarkupData.KEY_RISE_DROP:
                case MarkupData.KEY_PAGE:
                case MarkupData.KEY_AREA:
                case MarkupData.KEY_LOCK:
                case MarkupData.KEY_DATE:
                case MarkupData.KEY_STATUS:
                case MarkupData.KEY_AUTHOR:
                case MarkupData.KEY_HEIGHT:
                case MarkupData.KEY_VIEW_3D:
                case MarkupData.KEY_LENGTH:
                case MarkupData.KEY_VOLUME:
                case MarkupData.KEY_LEGEND:
                case MarkupData.KEY_CHECKMARK:
                case MarkupData.KEY_WALL_AREA:
                case MarkupData.KEY_COLOR:
                case MarkupData.KEY_WIDTH:
                case MarkupData.KEY_UNIT:
                case MarkupData.KEY_LABEL:
                case MarkupData.KEY_LAYER:
                case MarkupData.KEY_SPACE:
                case MarkupData.KEY_DEPTH:
                case MarkupData.KEY_SLOPE:
                case MarkupData.KEY_COUNT:
                    return true;
                default:
                    {
                        if (docColumns == null)
                        {
                            return false;
                        }
                        return docColumns.Any(col => col.SerializationKey == key);
                    }
            }
        }

        /// <summary>
        /// The kind GetGroupMeasure chooses from the first qualifying child. None leads to the
        /// count fallback, and each other value picks the exponent 1, 2 or 3 used to rescale child
        /// values into the reference units.
        /// </summary>
        private enum GroupMeasurementMeasureType
        {
            None = 0,
            Length,
            Area,
            Volume
        }

    }
}
