/*
 * Turns annotation markups into the values shown in markup list columns and maps column names to
 * and from the fixed serialization keys used to store them. The Get methods each fill three out
 * values (unit text, scaled number, precision), first resetting them to null, 0 and 0, then
 * overwriting them only when the annotation's type and Measure qualify. The GetGroup variants take
 * a group nesting node, pick a reference Measure, rescale each child from GetChildMarkupsDeep to
 * it and add the results. GetSerializableMarkupData dispatches on a key and uses those methods to
 * build an invariant-culture string, rounded to the returned precision. FormatSerializeableData
 * then turns that stored string into current-culture display text, and any key that is not built
 * in falls back to the document's BSIColumns catalog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DradeZa.Columns;
using DradeZa.Measurement;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Measurements;

namespace DradeZa.Annotations
{
    //---------------------------------------------------------------------------
    // General markup data.
    //---------------------------------------------------------------------------
    public static class MarkupData
    {
        // Serialization keys for all of the built-in columns
        public const string KEY_SUBJECT                 = "Subject";
        /// <summary>
        /// The two name and key conversions, GetSerializableMarkupData and FormatSerializeableData
        /// all match these exact strings, so a key and every case that tests it must change
        /// together. X and Y are the only keys that also serve, unchanged, as their own column
        /// names.
        /// </summary>
        public const string KEY_PAGE                    = "Page";
        /// <summary>
        /// The page index column holds a one-based number, the page's Index plus one, while the
        /// page column holds the page label text.
        /// </summary>
        public const string KEY_PAGE_INDEX              = "Page Index";
        public const string KEY_LOCK                    = "Lock";
        public const string KEY_STATUS                  = "Status";
        public const string KEY_CHECKMARK               = "Checkmark";
        public const string KEY_AUTHOR                  = "Author";
        public const string KEY_DATE                    = "Date";
        public const string KEY_CREATION_DATE           = "Creation Date";
        /// <summary>
        /// Color is stored as the hex text that the markup's ColorToHex produces and is shown
        /// unchanged.
        /// </summary>
        public const string KEY_COLOR                   = "Color";
        public const string KEY_X                       = "X";
        public const string KEY_Y                       = "Y";
        /// <summary>
        /// Width and Height are the markup's layout box size in document units, mapped to the
        /// document width and height column names, and are separate from the measured width and
        /// height keys further down.
        /// </summary>
        public const string KEY_WIDTH                   = "Width";
        public const string KEY_HEIGHT                  = "Height";
        public const string KEY_COMMENTS                = "Comments";
        public const string KEY_LENGTH                  = "Length";
        public const string KEY_AREA                    = "Area";
        public const string KEY_VOLUME                  = "Volume";
        /// <summary>
        /// Measured width and height come from GetMeasureWidthOrHeight and exist only for polygons,
        /// diameters and counts, which is what separates them from KEY_WIDTH and KEY_HEIGHT.
        /// </summary>
        public const string KEY_MEASUREMENT_WIDTH       = "Measurement Width";
        public const string KEY_MEASUREMENT_HEIGHT      = "Measurement Height";
        public const string KEY_COUNT                   = "Count";
        /// <summary>
        /// The generic measurement column uses GetMeasure, which picks length, perimeter, diameter,
        /// area, volume, radius, angle or count according to the markup's type.
        /// </summary>
        public const string KEY_MEASUREMENT             = "Measurement";
        public const string KEY_WALL_AREA               = "Wall Area";
        public const string KEY_LABEL                   = "Label";
        public const string KEY_SEQUENCE                = "Sequence";
        public const string KEY_VIEW_3D                 = "View3D";
        public const string KEY_LAYER                   = "Layer";
        public const string KEY_SPACE                   = "Space";
        public const string KEY_DEPTH                   = "Depth";
        public const string KEY_RISE_DROP               = "RiseDrop";
        public const string KEY_SLOPE                   = "Slope";
        /// <summary>
        /// Capture is stored as the text of a bool that is true when the markup has at least one
        /// attachment.
        /// </summary>
        public const string KEY_CAPTURE                 = "Capture";
        public const string KEY_FILE_NAME               = "File Name";
        /// <summary>
        /// For a markup with group nesting, the units column is taken from GetGroupMeasure over the
        /// whole group, not from the markup's own MeasureUnit.
        /// </summary>
        public const string KEY_UNIT                    = "Units";
        public const string KEY_LEGEND                  = "Legend";

        /// <summary>
        /// Returns the localized "count" measure unit
        /// </summary>
        public static string LocalizedCountUnit => Resources.StrCountNoun;

        // Calculates all the numbers for the given annotation ////////////////////////
        public static void GetMeasure(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // These defaults are what callers receive when nothing below matches;
            // GetSerializableMarkupData rounds the zero with precision 0 and stores "0".
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            // Only AnnotationMarkup carries a Measure, so any other annotation returns the
            // defaults unchanged.
            if (pAnnotation is AnnotationMarkup pAnnMarkup)
            {
                DradeZa.Measurement.Measure measure = pAnnMarkup.Measure;
                // A markup that has a Measure but matches none of the types tested below also
                // keeps the defaults, so its units stay null.
                if (measure != null)
                {
                    // The type tests run in order and the first match wins, so a markup that
                    // matches more than one of these types takes the earliest branch.
                    if (pAnnMarkup is AnnotationLine pAnnLine)
                    {
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        // Distance results are the scaled length times the first distance format's
                        // Conversion, so DistanceFormat must hold at least one entry; for example,
                        // a scaled length of 3 with conversion 12 gives 36 in the target unit.
                        pScaledValue = pAnnLine.GetLengthScaled() * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (pAnnMarkup is AnnotationMeasurePerimeter pAnnMeasurePerim)
                    {
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        // Perimeter markups report their whole scaled perimeter, converted the
                        // same way as a line's length.
                        pScaledValue = pAnnMeasurePerim.GetPerimeterScaled() * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (pAnnMarkup is AnnotationCircle pAnnCircle)
                    {
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        // Circles report their diameter, not their radius or area, in the distance
                        // unit.
                        pScaledValue = pAnnCircle.GetDiameterScaled() * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (pAnnMarkup is AnnotationMeasureArea pAnnMeasureArea)
                    {
                        // MeasureArea and every intent without its own case share one branch and
                        // produce an area; only MeasureVolume produces a volume.
                        switch (pAnnMeasureArea.MeasureIntent)
                        {
                            case PolygonMeasureIntentEnum.MeasureArea:
                            default:
                                // Units are read only when the area format exists and has an
                                // entry; otherwise pTargetUnits stays null while value and
                                // precision are still set.
                                if (pAnnMeasureArea.Measure.AreaFormat != null && pAnnMeasureArea.Measure.AreaFormat.Count > 0)
                                {
                                    pTargetUnits = pAnnMeasureArea.Measure.AreaFormat[0].Units;
                                }

                                pScaledValue = pAnnMeasureArea.GetAreaScaled();

                                // When the measure has a separate area unit, the scaled area goes
                                // through the area format's Convert; otherwise it is reported as
                                // GetAreaScaled returns it, with no distance conversion.
                                if (measure.HasIndependentAreaUnit)
                                {
                                    pScaledValue = measure.AreaFormat.Convert(pScaledValue);
                                }

                                pPrecision = measure.RawAreaPrecision;
                                break;
                            case PolygonMeasureIntentEnum.MeasureVolume:
                                // The volume branch mirrors the area branch: units only from a
                                // non-empty volume format, and Convert only when the measure has
                                // its own volume unit.
                                if (pAnnMeasureArea.Measure.VolumeFormat != null && pAnnMeasureArea.Measure.VolumeFormat.Count > 0)
                                {
                                    pTargetUnits = pAnnMeasureArea.Measure.VolumeFormat[0].Units;
                                }
                                pScaledValue = pAnnMeasureArea.GetVolumeScaled();
                                pPrecision = measure.RawVolumePrecision;
                                if (measure.HasIndependentVolumeUnit)
                                {
                                    pScaledValue = measure.VolumeFormat.Convert(pScaledValue);
                                }
                                break;
                        }
                    }
                    else if (pAnnMarkup is AnnotationMeasureRadius pAnnMeasureRadius)
                    {
                        pTargetUnits = measure.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = pAnnMeasureRadius.RadiusScaled * measure.DistanceFormat[0].Conversion;
                        pPrecision = measure.RawDistancePrecision;
                    }
                    else if (pAnnMarkup is AnnotationMeasureAngle pAnnMeasureAngle)
                    {
                        // Angles use the markup's own MeasureUnit and the raw scaled angle, with
                        // no distance conversion applied.
                        pTargetUnits = pAnnMeasureAngle.MeasureUnit;
                        pScaledValue = pAnnMeasureAngle.GetAngleScaled();
                        pPrecision = measure.RawAnglePrecision;
                    }
                    else if (pAnnMarkup is AnnotationMeasureCount pAnnMeasureCount)
                    {
                        // A count markup counts itself plus its group children, so one with 4
                        // group children reports 5 at precision 0.
                        int groupChildrenCount = pAnnMeasureCount.GroupChildrenCount + 1;
                        pTargetUnits = pAnnMeasureCount.FormattedMeasureUnit;
                        pScaledValue = groupChildrenCount;
                        pPrecision = 0;
                    }
                }
                else if (pAnnMarkup is AnnotationMeasureCount pAnnMeasureCount)
                {
                    int groupChildrenCount = pAnnMeasureCount.GroupChildrenCount + 1;
                    pTargetUnits = pAnnMeasureCount.FormattedMeasureUnit;
                    pScaledValue = groupChildrenCount;
                    pPrecision = 0;
                }
                else
                {
                    // Any other markup without a Measure counts as a single item, using the
                    // localized count noun as its unit.
                    pTargetUnits = Resources.StrCountNoun;
                    pScaledValue = 1;
                    pPrecision = 0;
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        // This routine is called to sum up the measurement of all children group annotations/measures
        // We only sum up the child row measurements if they match the same measurement type as the top level annotation.
        // -------------------------------------------------------------------------------------------
        public static void GetGroupMeasure(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Resetting the outputs first means every early return below leaves defined values for
            // whatever the loops have not yet set.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;
            // measureType records which quantity the group adds up; the first qualifying child
            // fixes it, and every later child must agree or the total becomes zero.
            GroupMeasurementMeasureType measureType = GroupMeasurementMeasureType.None;

            if (pAnnGroupParent is AnnotationMarkup pAnnMarkup)
            {
                // The descendant markups are gathered once into a list and walked twice: first to
                // choose the quantity type, then to add up the values.
                List<AnnotationMarkup> allChildMarkups = new List<AnnotationMarkup>();
                allChildMarkups.AddRange(pNestingNode.GetChildMarkupsDeep());

                // pMeasureFirst is the reference Measure; later children are rescaled to its
                // TargetUnitConversion, and its own area or volume unit is applied to the final
                // total.
                DradeZa.Measurement.Measure pMeasureFirst = null;

                foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                {
                    // The first measuring child that is not a count decides type, units and
                    // precision. An angle child passes this test and lands in the Length branch,
                    // although the adding pass skips angles.
                    if (pAnnMarkupChild.IsMeasure && !(pAnnMarkupChild is AnnotationMeasureCount))
                    {
                        if (pAnnMarkupChild is AnnotationMeasureArea measureArea)
                        {
                            // Default and sketch-to-scale intents are grouped with plain area; any other
                            // polygon intent is treated as volume.
                            if (measureArea.MeasureIntent == PolygonMeasureIntentEnum.DefaultPolygonIntent || measureArea.MeasureIntent == PolygonMeasureIntentEnum.MeasureArea || AnnotationMeasureArea.IsSketchToScaleIntent(measureArea.MeasureIntent))
                            {
                                // Units come from the child's MeasureUnit here, not from the
                                // distance or area format used by the single-markup methods.
                                measureType = GroupMeasurementMeasureType.Area;
                                pTargetUnits = pAnnMarkupChild.MeasureUnit;
                                pPrecision = pAnnMarkupChild.Measure.RawAreaPrecision;
                            }
                            else
                            {
                                measureType = GroupMeasurementMeasureType.Volume;
                                pTargetUnits = pAnnMarkupChild.MeasureUnit;
                                pPrecision = pAnnMarkupChild.Measure.RawVolumePrecision;
                            }
                        }
                        else
                        {
                            measureType = GroupMeasurementMeasureType.Length;
                            pTargetUnits = pAnnMarkupChild.MeasureUnit;
                            pPrecision = pAnnMarkupChild.Measure.RawDistancePrecision;
                        }

                        // The reference is taken from that deciding child, not from the group
                        // parent, so the group's units follow its first measuring child.
                        pMeasureFirst = pAnnMarkupChild.Measure;
                    }

                    // Stopping as soon as a type is known means any children after the first
                    // measuring child play no part in choosing units or precision.
                    if (measureType != GroupMeasurementMeasureType.None)
                    {
                        break;
                    }
                }

                // With no measuring child other than a count, the group is reported as a count,
                // using the fixed KEY_COUNT text as its unit rather than the localized noun that
                // GetMeasure uses.
                if (pMeasureFirst == null || measureType == GroupMeasurementMeasureType.None)
                {
                    if (pAnnMarkup is AnnotationMeasureCount pAnnMeasureCount)
                    {
                        // A count parent with 3 group children reports 4; any other parent reports
                        // 1.
                        int groupChildrenCount = pAnnMeasureCount.GroupChildrenCount + 1;
                        pTargetUnits = MarkupData.KEY_COUNT;
                        pScaledValue = groupChildrenCount;
                        pPrecision = 0;
                    }
                    else
                    {
                        pTargetUnits = MarkupData.KEY_COUNT;
                        pScaledValue = 1;
                        pPrecision = 0;
                    }

                    return;
                }

                // The adding pass skips count and angle children, and it also skips children whose
                // IsMeasure is false, without any effect on the total.
                foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                {
                    if (pAnnMarkupChild.IsMeasure && !(pAnnMarkupChild is AnnotationMeasureCount) && !(pAnnMarkupChild is AnnotationMeasureAngle))
                    {
                        DradeZa.Measurement.Measure measure = pAnnMarkupChild.Measure;

                        // A child that matches none of the branches below, yet passes the type
                        // checks, adds zero.
                        float childMeasureScaledValue = 0;
                        if (measure != null)
                        {
                            if (pAnnMarkupChild is AnnotationMeasureArea pAnnMeasureArea)
                            {
                                // In this pass only MeasureVolume counts as volume and every other
                                // intent is read as area, which differs from the intent split used
                                // to choose the type above.
                                switch (pAnnMeasureArea.MeasureIntent)
                                {
                                    case PolygonMeasureIntentEnum.MeasureArea:
                                    default:
                                        // An area child inside a length or volume group makes the
                                        // whole total zero rather than a partial sum; units and
                                        // precision keep the values already chosen.
                                        if (measureType != GroupMeasurementMeasureType.Area)
                                        {
                                            pScaledValue = 0;
                                            return;
                                        }

                                        childMeasureScaledValue = pAnnMeasureArea.GetAreaScaled();
                                        break;
                                    case PolygonMeasureIntentEnum.MeasureVolume:
                                        if (measureType != GroupMeasurementMeasureType.Volume)
                                        {
                                            pScaledValue = 0;
                                            return;
                                        }

                                        childMeasureScaledValue = pAnnMeasureArea.GetVolumeScaled();
                                        break;
                                }
                            }
                            else
                            {
                                // Any child that is not a polygon must fit a length group;
                                // otherwise the call ends with a zero total.
                                if (measureType != GroupMeasurementMeasureType.Length)
                                {
                                    pScaledValue = 0;
                                    return;
                                }

                                if (pAnnMarkupChild is AnnotationLine pAnnLine)
                                {
                                    // Line length is computed from the start and end points with
                                    // the child's own Measure through GraphicUtil, instead of
                                    // GetLengthScaled.
                                    childMeasureScaledValue = GraphicUtil.LineLengthScaled(pAnnLine.StartPoint, pAnnLine.EndPoint, measure);
                                }
                                else if (pAnnMarkupChild is AnnotationMeasurePerimeter pAnnMeasurePerim)
                                {
                                    childMeasureScaledValue = pAnnMeasurePerim.GetPerimeterScaled();
                                }
                                else if (pAnnMarkupChild is AnnotationMeasureDiameter pAnnMeasureCircle)
                                {
                                    childMeasureScaledValue = pAnnMeasureCircle.GetDiameterScaled();
                                }
                                else if (pAnnMarkupChild is AnnotationMeasureRadius pAnnMeasureRadius)
                                {
                                    childMeasureScaledValue = pAnnMeasureRadius.RadiusScaled;
                                }
                            }

                            // They may not be the same expressed in different measurement types
                            if (measure.TargetUnitConversion != pMeasureFirst.TargetUnitConversion)
                            {
                                // Each child is rescaled to the first child's target unit, so a
                                // length child with conversion 12 joining a group whose first
                                // conversion is 1 is multiplied by 1/12; area and volume use the
                                // square and cube of that ratio.
                                childMeasureScaledValue = childMeasureScaledValue * (float)Math.Pow(pMeasureFirst.TargetUnitConversion / measure.TargetUnitConversion,
                                    measureType == GroupMeasurementMeasureType.Area ? 2 : (measureType == GroupMeasurementMeasureType.Volume ? 3 : 1));
                            }

                            // The total builds up in the reference measure's scaled units; unlike
                            // GetMeasure and GetGroupMeasureLength, no distance format Conversion
                            // is multiplied in here.
                            pScaledValue += childMeasureScaledValue;
                        }
                    }
                }

                // The independent area or volume unit is applied once to the finished sum, never
                // to each child, so the conversion is not applied twice.
                if (measureType == GroupMeasurementMeasureType.Area && pMeasureFirst.HasIndependentAreaUnit)
                {
                    // Length totals pass through unchanged, since only Area and Volume groups take
                    // the reference's independent unit.
                    pScaledValue = pMeasureFirst.AreaFormat.Convert(pScaledValue);
                }
                else if (measureType == GroupMeasurementMeasureType.Volume && pMeasureFirst.HasIndependentVolumeUnit)
                {
                    pScaledValue = pMeasureFirst.VolumeFormat.Convert(pScaledValue);
                }
            }
        }

        /// <summary>
        /// The quantity kinds GetGroupMeasure uses to decide which children may be added together;
        /// None means no qualifying child has been seen yet.
        /// </summary>
        private enum GroupMeasurementMeasureType
        {
            None,
            Length,
            Area,
            Volume,
        }

        /// <summary>
        /// Fills the length column. Lines give their length, perimeter markups and polygons their
        /// perimeter, diameters their diameter and radii their radius, each multiplied by the first
        /// distance format's Conversion, with precision taken from the distance precision.
        /// </summary>
        public static void GetMeasureLength(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnotation is AnnotationMarkup pAnnMarkup)
            {
                // Without measure settings nothing is reported, so a markup without a Measure gets
                // a length of 0 and null units.
                DradeZa.Measurement.Measure pMeasureSettings = pAnnMarkup.Measure;
                if (pMeasureSettings != null)
                {
                    if (pAnnMarkup is AnnotationLine pAnnMarkupLine)
                    {
                        pTargetUnits = pMeasureSettings.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = pAnnMarkupLine.GetLengthScaled() * pMeasureSettings.DistanceFormat[0].Conversion;
                        pPrecision = pMeasureSettings.RawDistancePrecision;
                    }
                    else if (pAnnMarkup is AnnotationMeasurePerimeter)
                    {
                        // Each branch pairs a type check with an as cast, so the cast cannot yield
                        // null inside its own branch.
                        AnnotationMeasurePerimeter pAnnMarkupCustom = pAnnMarkup as AnnotationMeasurePerimeter;
                        pTargetUnits = pMeasureSettings.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = pAnnMarkupCustom.GetPerimeterScaled() * pMeasureSettings.DistanceFormat[0].Conversion;
                        pPrecision = pMeasureSettings.RawDistancePrecision;
                    }
                    else if (pAnnMarkup is AnnotationMeasureDiameter)
                    {
                        AnnotationMeasureDiameter pAnnMarkupCustom = pAnnMarkup as AnnotationMeasureDiameter;
                        pTargetUnits = pMeasureSettings.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = pAnnMarkupCustom.GetDiameterScaled() * pMeasureSettings.DistanceFormat[0].Conversion;
                        pPrecision = pMeasureSettings.RawDistancePrecision;
                    }
                    else if (pAnnMarkup is AnnotationMeasureArea)
                    {
                        AnnotationMeasureArea pAnnMarkupCustom = pAnnMarkup as AnnotationMeasureArea;
                        // Polygons report a perimeter length only when Slope is exactly zero; a
                        // sloped polygon keeps the defaults, including null units.
                        if (pAnnMarkupCustom.Slope == 0)
                        {
                            pTargetUnits = pMeasureSettings.GetCulturallyInvariantDistanceUnit();
                            pScaledValue = pAnnMarkupCustom.GetPerimeterScaled() * pMeasureSettings.DistanceFormat[0].Conversion;
                            pPrecision = pMeasureSettings.RawDistancePrecision;
                        }
                    }
                    else if (pAnnMarkup is AnnotationMeasureRadius)
                    {
                        AnnotationMeasureRadius pAnnMarkupCustom = pAnnMarkup as AnnotationMeasureRadius;
                        pTargetUnits = pMeasureSettings.GetCulturallyInvariantDistanceUnit();
                        pScaledValue = pAnnMarkupCustom.RadiusScaled * pMeasureSettings.DistanceFormat[0].Conversion;
                        pPrecision = pMeasureSettings.RawDistancePrecision;
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        // This routine is called to sum up the measurement of all children group annotations/measures
        // We only sum up the child row measurements if they match the same measurement type as the top level annotation.
        // -------------------------------------------------------------------------------------------
        public static void GetGroupMeasureLength(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Like the other group methods, the outputs keep their defaults when the parent is not
            // a markup or no reference Measure can be found.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnGroupParent is AnnotationMarkup pAnnMarkup)
            {
                AnnotationMarkup[] allChildMarkups = pNestingNode.GetChildMarkupsDeep();

                // The reference is the parent's own Measure, or else the Measure of the first
                // descendant that has one.
                DradeZa.Measurement.Measure pMeasureFirst = pAnnMarkup.Measure;
                if (pMeasureFirst == null)
                {
                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        if (pAnnMarkupChild.Measure != null)
                        {
                            pMeasureFirst = pAnnMarkupChild.Measure;
                            break;
                        }
                    }
                }

                if (pMeasureFirst != null)
                {
                    // Units and precision are fixed from the reference before any child is read,
                    // so they do not change even if a later child makes the total zero.
                    pTargetUnits = pMeasureFirst.GetCulturallyInvariantDistanceUnit();
                    pPrecision = pMeasureFirst.RawDistancePrecision;

                    // Children without a Measure are skipped; a child that has one but is not
                    // among the listed types ends the call with a total of zero.
                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        DradeZa.Measurement.Measure pMeasureChild = pAnnMarkupChild.Measure;

                        float childMeasureScaledValue = 0;
                        if (pMeasureChild != null)
                        {
                            if (pAnnMarkupChild is AnnotationLine pAnnLine)
                            {
                                childMeasureScaledValue = GraphicUtil.LineLengthScaled(pAnnLine.StartPoint, pAnnLine.EndPoint, pMeasureChild);
                            }
                            else if (pAnnMarkupChild is AnnotationMeasurePerimeter)
                            {
                                childMeasureScaledValue = (pAnnMarkupChild as AnnotationMeasurePerimeter).GetPerimeterScaled();
                            }
                            else if (pAnnMarkupChild is AnnotationMeasureDiameter)
                            {
                                childMeasureScaledValue = (pAnnMarkupChild as AnnotationMeasureDiameter).GetDiameterScaled();
                            }
                            else if (pAnnMarkupChild is AnnotationMeasureArea)
                            {
                                // Polygons add their perimeter to the group's length, regardless
                                // of slope, whereas the single-markup version requires a zero
                                // slope.
                                childMeasureScaledValue = (pAnnMarkupChild as AnnotationMeasureArea).GetPerimeterScaled();
                            }
                            else if (pAnnMarkupChild is AnnotationMeasureRadius)
                            {
                                childMeasureScaledValue = (pAnnMarkupChild as AnnotationMeasureRadius).RadiusScaled;
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }

                            // Each child is first turned into its own target unit with its own
                            // distance conversion, just as GetMeasureLength does for a single
                            // markup.
                            childMeasureScaledValue = childMeasureScaledValue * pMeasureChild.DistanceFormat[0].Conversion;

                            // They may not be the same expressed in different measurement types
                            if (pMeasureChild.DistanceFormat[0].Conversion != pMeasureFirst.DistanceFormat[0].Conversion)
                            {
                                // It is then rescaled by the reference conversion over the child's
                                // conversion. Since value × c_child × (c_ref / c_child) equals
                                // value × c_ref, a child of scaled length 10 with conversion 12
                                // under a reference conversion of 1 ends at 10.
                                childMeasureScaledValue = childMeasureScaledValue * (pMeasureFirst.DistanceFormat[0].Conversion / pMeasureChild.DistanceFormat[0].Conversion);
                            }

                            pScaledValue += childMeasureScaledValue;
                        }
                    }
                }
            }
        }

        // Calculates all the area numbers for the given annotation ////////////////////////
        public static void GetMeasureArea(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Units stay null and the value stays zero when the annotation is not a markup or has
            // no Measure.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnotation is AnnotationMarkup pAnnMarkup)
            {
                DradeZa.Measurement.Measure pMeasureSettings = pAnnMarkup.Measure;
                if (pMeasureSettings != null)
                {
                    // Polygons and diameters report a scaled area, while count markups use
                    // GetArea; other markup types leave the value at zero.
                    if (pAnnMarkup is AnnotationMeasureArea pAnnMarkupArea)
                    {
                        pScaledValue = pAnnMarkupArea.GetAreaScaled();
                        pPrecision = pMeasureSettings.RawAreaPrecision;
                    }
                    else if (pAnnMarkup is AnnotationMeasureDiameter pAnnMarkupDiameter)
                    {
                        pScaledValue = pAnnMarkupDiameter.GetAreaScaled();
                        pPrecision = pMeasureSettings.RawAreaPrecision;
                    }
                    else if (pAnnMarkup is AnnotationMeasureCount pAnnMarkupCount)
                    {
                        pScaledValue = pAnnMarkupCount.GetArea();
                        pPrecision = pMeasureSettings.RawAreaPrecision;
                    }

                    // The independent-unit conversion runs whenever the measure has its own area
                    // unit, even when no branch matched and the value is still zero.
                    if (pMeasureSettings.HasIndependentAreaUnit)
                    {
                        pScaledValue = pMeasureSettings.AreaFormat.Convert(pScaledValue);
                    }

                    // Units are reported only for a nonzero area, so a zero result keeps
                    // pTargetUnits null even though precision may already be set.
                    if (pScaledValue != 0 && pMeasureSettings.AreaFormat != null && pMeasureSettings.AreaFormat.Count > 0)
                    {
                        pTargetUnits = pMeasureSettings.AreaFormat[0].Units;
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        // This routine is called to sum up the measurement of all children group annotations/measures
        // We only sum up the child row measurements if they match the same measurement type as the top level annotation.
        // -------------------------------------------------------------------------------------------
        public static void GetGroupMeasureArea(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Adds up the areas of the descendant polygons and diameters; any other child with a
            // Measure makes the total zero.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnGroupParent is AnnotationMarkup pAnnMarkup)
            {
                List<AnnotationMarkup> allChildMarkups = new List<AnnotationMarkup>();
                allChildMarkups.AddRange(pNestingNode.GetChildMarkupsDeep());

                // The reference is the parent's Measure, or else the Measure of the first
                // descendant that has one.
                DradeZa.Measurement.Measure pMeasureFirst = pAnnMarkup.Measure;
                if (pMeasureFirst == null)
                {
                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        if (pAnnMarkupChild.Measure != null)
                        {
                            pMeasureFirst = pAnnMarkupChild.Measure;
                            break;
                        }
                    }
                }

                if (pMeasureFirst != null)
                {
                    // Units come straight from the reference's first area format entry, so the
                    // reference needs a non-empty AreaFormat for this line to succeed.
                    pTargetUnits = pMeasureFirst.AreaFormat[0].Units;
                    pPrecision = pMeasureFirst.RawAreaPrecision;

                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        DradeZa.Measurement.Measure pMeasureChild = pAnnMarkupChild.Measure;

                        float childMeasureScaledValue = 0;
                        if (pMeasureChild != null)
                        {
                            // Only polygon and diameter children contribute; a child of any other
                            // type that has a Measure ends the call with zero, while children
                            // without a Measure are skipped.
                            if (pAnnMarkupChild is AnnotationMeasureArea pAnnMeasureArea)
                            {
                                childMeasureScaledValue = pAnnMeasureArea.GetAreaScaled();
                            }
                            else if (pAnnMarkupChild is AnnotationMeasureDiameter pAnnMeasureDiameter)
                            {
                                childMeasureScaledValue = pAnnMeasureDiameter.GetAreaScaled();
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }

                            // They may not be the same expressed in different measurement types
                            if (pMeasureChild.TargetUnitConversion != pMeasureFirst.TargetUnitConversion)
                            {
                                // Area scales with the square of the linear conversion: with a
                                // reference conversion of 1 and a child conversion of 12, the
                                // child's area is multiplied by 1/144.
                                childMeasureScaledValue = childMeasureScaledValue * ((float)Math.Pow(pMeasureFirst.TargetUnitConversion, 2) / (float)Math.Pow(pMeasureChild.TargetUnitConversion, 2));
                            }

                            pScaledValue += childMeasureScaledValue;
                        }
                    }

                    // The reference's independent area unit is applied once, to the finished
                    // total.
                    if (pMeasureFirst.HasIndependentAreaUnit)
                    {
                        pScaledValue = pMeasureFirst.AreaFormat.Convert(pScaledValue);
                    }
                }
            }
        }

        // Calculates all the wall area numbers for the given annotation ////////////////////////
        public static void GetMeasureWallArea(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // The outputs keep their defaults unless the markup has a Measure, supports depth and
            // has a nonzero depth.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnotation is AnnotationMarkup pAnnMarkup)
            {
                DradeZa.Measurement.Measure pMeasureSettings = pAnnMarkup.Measure;
                if (pMeasureSettings != null)
                {
                    // BBMath.IsZero is used rather than == 0, so a depth that is treated as zero
                    // also counts as no depth.
                    if (pAnnMarkup.SupportsDepth && !BBMath.IsZero(pAnnMarkup.Depth))
                    {
                        float value = pAnnMarkup.GetWallAreaScaled();
                        // A wall area of exactly zero leaves the value and precision at their
                        // defaults, and the units check further down then also stays unset.
                        if( value != 0)
                        {
                            pScaledValue = value;
                            pPrecision = pMeasureSettings.RawAreaPrecision;
                        }

                        // The independent unit is applied to the wall area through the area
                        // format, the same way as for plain area.
                        if (pMeasureSettings.HasIndependentAreaUnit)
                        {
                            pScaledValue = pMeasureSettings.AreaFormat.Convert(pScaledValue);
                        }

                        // Units are set only when the final value is nonzero and an area format
                        // entry exists.
                        if (pScaledValue != 0 && pMeasureSettings.AreaFormat != null && pMeasureSettings.AreaFormat.Count > 0)
                        {
                            pTargetUnits = pMeasureSettings.AreaFormat[0].Units;
                        }
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        // This routine is called to sum up the wall area measurement of all children group annotations/measures
        // We only sum up the child row measurements if they match the same measurement type as the top level annotation.
        // -------------------------------------------------------------------------------------------
        public static void GetGroupMeasureWallArea(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Adds up the wall areas of every descendant that has a Measure, rescaled to the
            // reference's target unit.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnGroupParent is AnnotationMarkup pAnnMarkup)
            {
                List<AnnotationMarkup> allChildMarkups = new List<AnnotationMarkup>();
                allChildMarkups.AddRange(pNestingNode.GetChildMarkupsDeep());

                DradeZa.Measurement.Measure pMeasureFirst = pAnnMarkup.Measure;
                if (pMeasureFirst == null)
                {
                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        if (pAnnMarkupChild.Measure != null)
                        {
                            pMeasureFirst = pAnnMarkupChild.Measure;
                            break;
                        }
                    }
                }

                if (pMeasureFirst != null)
                {
                    // Units come from the reference's first area format entry, with no null or
                    // count check.
                    pTargetUnits = pMeasureFirst.AreaFormat[0].Units;
                    pPrecision = pMeasureFirst.RawAreaPrecision;

                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        DradeZa.Measurement.Measure pMeasureChild = pAnnMarkupChild.Measure;

                        float childMeasureScaledValue = 0;
                        if (pMeasureChild != null)
                        {
                            // Every child that has a Measure must have a nonzero wall area; a
                            // single zero child makes the whole group total zero.
                            float wallAreaValue = pAnnMarkupChild.GetWallAreaScaled();
                            if (!BBMath.IsZero(wallAreaValue))
                            {
                                childMeasureScaledValue = wallAreaValue;
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }

                            // They may not be the same expressed in different measurement types
                            if (pMeasureChild.TargetUnitConversion != pMeasureFirst.TargetUnitConversion)
                            {
                                // Wall area is rescaled by the square of the conversion ratio, the
                                // same as plain area.
                                childMeasureScaledValue = childMeasureScaledValue * ((float)Math.Pow(pMeasureFirst.TargetUnitConversion, 2) / (float)Math.Pow(pMeasureChild.TargetUnitConversion, 2));
                            }

                            pScaledValue += childMeasureScaledValue;
                        }
                    }

                    if (pMeasureFirst.HasIndependentAreaUnit)
                    {
                        pScaledValue = pMeasureFirst.AreaFormat.Convert(pScaledValue);
                    }
                }
            }
        }

        /// <summary>
        /// Only shape-based markups have a volume; anything else yields zero, which the callers
        /// treat as no contribution.
        /// </summary>
        private static float GetVolumeScaled(AnnotationMarkup pAnnMarkup)
        {
            if (!(pAnnMarkup is AnnotationShapeBase pShape))
            {
                return 0;
            }

            return pShape.GetVolumeScaled();
        }

        // Calculates all the volume columns for the given annotation ////////////////////////
        public static void GetMeasureVolume(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Returns the defaults unless the markup has a Measure, a nonzero depth and a volume
            // format.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnotation is AnnotationMarkup pAnnMarkup &&
                pAnnMarkup.Measure != null &&
                !BBMath.IsZero(pAnnMarkup.Depth) &&
                pAnnMarkup.Measure.VolumeFormat != null)
            {
                // The shape volume is read before the count branch so that a nonzero shape volume
                // can override the count's value.
                float floatValue = GetVolumeScaled(pAnnMarkup);

                // Count markups first take their own GetVolume value. It survives only when the
                // shape volume is zero, and in that case units stay null and precision stays 0.
                if (pAnnMarkup is AnnotationMeasureCount pAnnMarkupCount)
                {
                    pScaledValue = pAnnMarkupCount.GetVolume();
                }

                if (!BBMath.IsZero(floatValue))
                {
                    DradeZa.Measurement.Measure pMeasure = pAnnMarkup.Measure;

                    // A nonzero shape volume sets the value, units from the first volume format
                    // entry and volume precision, then applies the independent volume unit if the
                    // measure has one.
                    pScaledValue = floatValue;
                    pTargetUnits = pMeasure.VolumeFormat[0].Units;
                    pPrecision = pMeasure.RawVolumePrecision;

                    if (pMeasure.HasIndependentVolumeUnit)
                    {
                        pScaledValue = pMeasure.VolumeFormat.Convert(pScaledValue);
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        // This routine is called to sum up the measurement of all children group annotations/measures
        // We only sum up the child row measurements if they match the same measurement type as the top level annotation.
        // -------------------------------------------------------------------------------------------
        public static void GetGroupMeasureVolume(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Adds up the shape volumes of the descendants, rescaled by the cube of the conversion
            // ratio.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnGroupParent is AnnotationMarkup pAnnMarkup)
            {
                List<AnnotationMarkup> allChildMarkups = new List<AnnotationMarkup>();
                allChildMarkups.AddRange(pNestingNode.GetChildMarkupsDeep());

                DradeZa.Measurement.Measure pMeasureFirst = pAnnMarkup.Measure;
                if (pMeasureFirst == null)
                {
                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        if (pAnnMarkupChild.Measure != null)
                        {
                            pMeasureFirst = pAnnMarkupChild.Measure;
                            break;
                        }
                    }
                }

                if (pMeasureFirst != null)
                {
                    // A reference without a volume format is logged and given empty units instead
                    // of null; the adding pass still runs.
                    if (pMeasureFirst.VolumeFormat == null)
                    {
                        PDFUtil.Report.Log(nameof(MarkupData) + "." + nameof(GetGroupMeasureVolume), "VolumeFormat is Null");
                        pTargetUnits = string.Empty;
                    }
                    else
                    {
                        // The null-conditional and null-coalescing operators turn a null first
                        // entry, or null Units, into empty units.
                        pTargetUnits = pMeasureFirst.VolumeFormat[0]?.Units ?? string.Empty;
                    }
                    pPrecision = pMeasureFirst.RawVolumePrecision;

                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        DradeZa.Measurement.Measure pMeasureChild = pAnnMarkupChild.Measure;

                        float childMeasureScaledValue = 0;
                        if (pMeasureChild != null)
                        {
                            // A child with zero depth ends the call with a total of zero; a child
                            // with depth but no volume format, or with zero volume, adds nothing
                            // and the loop goes on.
                            if (!BBMath.IsZero(pAnnMarkupChild.Depth))
                            {
                                if (pMeasureChild.VolumeFormat != null)
                                {
                                    float volumeValue = GetVolumeScaled(pAnnMarkupChild);
                                    if (!BBMath.IsZero(volumeValue))
                                    {
                                        childMeasureScaledValue = volumeValue;
                                    }
                                }
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }

                            // They may not be the same expressed in different measurement types
                            if (pMeasureChild.TargetUnitConversion != pMeasureFirst.TargetUnitConversion)
                            {
                                // Volume scales with the cube of the linear ratio: a reference
                                // conversion of 1 and a child conversion of 12 multiply the
                                // child's volume by 1/1728.
                                childMeasureScaledValue = childMeasureScaledValue * ((float)Math.Pow(pMeasureFirst.TargetUnitConversion, 3) / (float)Math.Pow(pMeasureChild.TargetUnitConversion, 3));
                            }

                            pScaledValue += childMeasureScaledValue;
                        }
                    }

                    // The reference's independent volume unit is applied once, to the finished
                    // total.
                    if (pMeasureFirst.HasIndependentVolumeUnit)
                    {
                        pScaledValue = pMeasureFirst.VolumeFormat.Convert(pScaledValue);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the measured width or height column; pIsWidth selects the width when true and the
        /// height when false.
        /// </summary>
        public static void GetMeasureWidthOrHeight(Annotation pAnnotation, Boolean pIsWidth, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            // Only polygons, diameters and counts have a measured width or height, so every other
            // annotation returns the defaults.
            if (!(pAnnotation is AnnotationMeasureArea) && !(pAnnotation is AnnotationMeasureDiameter) && !(pAnnotation is AnnotationMeasureCount))
            {
                return;
            }

            if (pAnnotation is AnnotationMarkup pAnnMarkup)
            {
                DradeZa.Measurement.Measure pMeasureSettings = pAnnMarkup.Measure;
                // A sloped markup reports no width or height; the slope must be exactly zero.
                if (pMeasureSettings != null && pAnnMarkup.Slope == 0)
                {
                    // The scaled width or height is multiplied by the first distance format's
                    // Conversion, just as the length values are.
                    var measureValue = pAnnMarkup.GetWidthOrHeightScaled(pIsWidth) * pAnnMarkup.Measure.DistanceFormat[0].Conversion;

                    // A zero or negative result keeps all three outputs at their defaults, so
                    // units appear only alongside a positive value.
                    if (measureValue > 0 && pAnnMarkup.Measure.DistanceFormat != null)
                    {
                        pScaledValue = measureValue;
                        pTargetUnits =  pMeasureSettings.GetCulturallyInvariantDistanceUnit();
                        pPrecision = pMeasureSettings.RawDistancePrecision;
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        // This routine is called to sum up the measurement of all children group annotations/measures
        // We only sum up the child row measurements if they match the same measurement type as the top level annotation.
        // -------------------------------------------------------------------------------------------
        public static void GetGroupMeasureWidthOrHeight(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, Boolean pIsWidth, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Adds up the widths or heights of the descendant polygons and diameters, in the
            // reference's distance unit.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnGroupParent is AnnotationMarkup pAnnMarkup)
            {
                List<AnnotationMarkup> allChildMarkups = new List<AnnotationMarkup>();
                allChildMarkups.AddRange(pNestingNode.GetChildMarkupsDeep());

                DradeZa.Measurement.Measure pMeasureFirst = pAnnMarkup.Measure;
                if (pMeasureFirst == null)
                {
                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        if (pAnnMarkupChild.Measure != null)
                        {
                            pMeasureFirst = pAnnMarkupChild.Measure;
                            break;
                        }
                    }
                }

                if (pMeasureFirst != null)
                {
                    // Units and precision are taken from the reference's distance settings before
                    // any child is read.
                    pTargetUnits = pMeasureFirst.GetCulturallyInvariantDistanceUnit();
                    pPrecision = pMeasureFirst.RawDistancePrecision;

                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        DradeZa.Measurement.Measure pMeasureChild = pAnnMarkupChild.Measure;

                        float childMeasureScaledValue = 0;
                        if (pMeasureChild != null)
                        {
                            // Only polygon and diameter children contribute; a count child,
                            // allowed by the single-markup version, ends the call here with a
                            // total of zero.
                            if (pAnnMarkupChild is AnnotationMeasureArea || pAnnMarkupChild is AnnotationMeasureDiameter)
                            {
                                var measuredValue = pAnnMarkupChild.GetWidthOrHeightScaled(pIsWidth);
                                if (measuredValue > 0 && pAnnMarkupChild.Measure.DistanceFormat != null)
                                {
                                    // A child whose width or height is not positive adds zero but
                                    // does not stop the loop.
                                    childMeasureScaledValue = measuredValue * pAnnMarkupChild.Measure.DistanceFormat[0].Conversion;
                                }
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }

                            // They may not be the same expressed in different measurement types
                            if (pMeasureChild.DistanceFormat[0].Conversion != pMeasureFirst.DistanceFormat[0].Conversion)
                            {
                                // As with length, multiplying by the child's conversion and then
                                // by the reference-to-child ratio leaves value × c_ref; for
                                // example, a width of 2 with child conversion 12 and reference
                                // conversion 1 adds 2.
                                childMeasureScaledValue = childMeasureScaledValue * (pMeasureFirst.DistanceFormat[0].Conversion / pMeasureChild.DistanceFormat[0].Conversion);
                            }

                            pScaledValue += childMeasureScaledValue;
                        }
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        // This routine is called to sum up the measurement of all children group annotations/measures
        // We only sum up the child row measurements if they match the same measurement type as the top level annotation.
        // -------------------------------------------------------------------------------------------
        public static void GetGroupMeasureRiseDrop(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Adds up the RiseDrop of the descendant polylength markups, with units and precision
            // taken from the reference's distance settings.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnGroupParent is AnnotationMarkup pAnnMarkup)
            {
                AnnotationMarkup[] allChildMarkups = pNestingNode.GetChildMarkupsDeep();

                DradeZa.Measurement.Measure pMeasureFirst = pAnnMarkup.Measure;
                if (pMeasureFirst == null)
                {
                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        if (pAnnMarkupChild.Measure != null)
                        {
                            pMeasureFirst = pAnnMarkupChild.Measure;
                            break;
                        }
                    }
                }

                if (pMeasureFirst != null)
                {
                    pTargetUnits = pMeasureFirst.GetCulturallyInvariantDistanceUnit();
                    pPrecision = pMeasureFirst.RawDistancePrecision;

                    foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                    {
                        DradeZa.Measurement.Measure pMeasureChild = pAnnMarkupChild.Measure;

                        float childMeasureScaledValue = 0;
                        if (pMeasureChild != null)
                        {
                            // Only polylength children contribute; any other child that has a
                            // Measure makes the total zero. RiseDrop values are added as they are,
                            // with no rescaling between children that have different measures.
                            if (pAnnMarkupChild is AnnotationMeasurePolylength)
                            {
                                childMeasureScaledValue = pAnnMarkupChild.RiseDrop;
                            }
                            else
                            {
                                pScaledValue = 0;
                                return;
                            }

                            pScaledValue += childMeasureScaledValue;
                        }
                    }
                }
            }
        }

        // Calculates all the measure count numbers for the given annotation ////////////////////////
        public static void GetMeasureCount(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Fills the count column; the precision stays 0, so the stored count is a whole
            // number.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;
            // Only count markups produce a value; every other annotation returns null units and
            // zero.
            AnnotationMeasureCount pAnnMarkup = pAnnotation as AnnotationMeasureCount;
            if (pAnnMarkup != null)
            {
                // Counts use empty units rather than null, so callers get a non-null unit string
                // for every count markup.
                pTargetUnits = string.Empty;
                int childrenCount = 0;
                if (pAnnMarkup.IsGroupedChild)
                {
                    // In the group, the count of children is group level, if the children is a count also the count has
                    // to be aggregated in the itself
                    childrenCount = (pAnnMarkup.GroupParent is AnnotationMeasureCount pAnnParent ? pAnnParent.GroupChildrenCount : 0) + 1;
                }
                else
                {
                    // A count markup outside a group reports itself plus its group children: 2
                    // children give 3.
                    childrenCount = pAnnMarkup.GroupChildrenCount + 1;
                }

                pScaledValue = childrenCount;
            }
        }

        //--------------------------------------------------------------------------------------------
        // This routine is called to sum up the measurement of all children group annotations/measures
        // -------------------------------------------------------------------------------------------
        public static void GetGroupMeasureCount(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Totals the count column over a group; the outputs keep their defaults unless the
            // parent is a markup.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            if (pAnnGroupParent is AnnotationMarkup)
            {
                List<AnnotationMarkup> allChildMarkups = new List<AnnotationMarkup>();
                allChildMarkups.AddRange(pNestingNode.GetChildMarkupsDeep());
                pTargetUnits = string.Empty;
                // The parent counts as one only when it is itself a count markup.
                int counter = pAnnGroupParent is AnnotationMeasureCount ? 1 : 0;
                foreach (AnnotationMarkup pAnnMarkupChild in allChildMarkups)
                {
                    // Each descendant count adds its GroupChildrenCount, not one for itself. A
                    // count parent whose descendants are two counts with 2 and 3 group children
                    // totals 1 + 2 + 3 = 6.
                    if (pAnnMarkupChild is AnnotationMeasureCount)
                    {
                        counter += pAnnMarkupChild.GroupChildrenCount;
                    }
                }

                pScaledValue = counter;
            }
        }

        // Calculates all the depth numbers for the given annotation ////////////////////////
        public static void GetMeasureDepth(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Reports the depth column without any unit conversion.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            // Depth is reported only for markups with exactly zero slope, and the value is the raw
            // Depth property.
            if (pAnnotation is AnnotationMarkup pAnnMarkup && pAnnMarkup.Slope == 0)
            {
                pScaledValue = pAnnMarkup.Depth;
                // Units are set only when the markup has depth units, so a depth without units
                // keeps pTargetUnits null.
                if (pAnnMarkup.DepthUnit != null && pAnnMarkup.DepthUnit.Count > 0)
                {
                    pTargetUnits = pAnnMarkup.GetCulturallyInvariantDepthUnit();
                }

                // Precision comes from the Measure's distance precision when there is a Measure;
                // otherwise it stays 0 and the depth rounds to a whole number in
                // GetSerializableMarkupData.
                if (pAnnMarkup.Measure != null)
                {
                    pPrecision = pAnnMarkup.Measure.RawDistancePrecision;
                }
            }
        }

        // Calculates all the rise/drop numbers for the given annotation ////////////////////////
        public static void GetMeasureRiseDrop(Annotation pAnnotation, out String pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            // Non-markup annotations return immediately with the defaults.
            pTargetUnits = null;
            pScaledValue = 0;
            pPrecision = 0;

            AnnotationMarkup pAnnMarkup = pAnnotation as AnnotationMarkup;
            if (pAnnMarkup == null)
            {
                return;
            }

            AnnotationMeasurePolylength pAnnMarkupCustom = pAnnotation as AnnotationMeasurePolylength;
            // Only polylength markups that have a Measure report a RiseDrop, along with the
            // distance precision.
            if (pAnnMarkupCustom != null && pAnnMarkup.Measure != null)
            {
                pScaledValue = pAnnMarkupCustom.RiseDrop;
                pPrecision = pAnnMarkup.Measure.RawDistancePrecision;
            }

            // A nonzero value can only come from the branch above, so the Measure cannot be null
            // when the units are read here.
            if (pScaledValue != 0)
            {
                pTargetUnits = pAnnMarkup.Measure.GetCulturallyInvariantDistanceUnit();
            }
        }

        /// <summary>
        /// Returns the formatted slope text from MeasureUnitHelper.FormatSlope for a markup with a
        /// Measure and a positive slope, and an empty string otherwise. The text is stored under
        /// the slope key as it is, because it does not parse as a number in
        /// FormatSerializeableData.
        /// </summary>
        public static String GetMeasureSlope(Annotation pAnnotation)
        {
            String pTargetUnits = String.Empty;
            AnnotationMarkup pAnnMarkup = pAnnotation as AnnotationMarkup;
            if (pAnnMarkup != null && pAnnMarkup.Measure != null && pAnnMarkup.Slope > 0)
            {
                pTargetUnits = MeasureUnitHelper.FormatSlope(pAnnMarkup.SlopeType, pAnnMarkup.Slope, pAnnMarkup.PitchRun);
            }

            return pTargetUnits;
        }

        // Convert the name of the column to its serialization key ////////////////////////
        public static String ColumnNameToSerializationKey(String columnName, Document doc = null)
        {
            // Names are compared with exact, case-sensitive equality against the localized
            // resource strings, in this order, and the first match wins; X and Y are compared with
            // their keys directly. Resource texts that are equal would map to the earlier key.
            if (columnName == Resources.StrSubject)
                return MarkupData.KEY_SUBJECT;
            else if (columnName == Resources.StrPage)
                return MarkupData.KEY_PAGE;
            else if (columnName == Resources.StrPageIndex)
                return MarkupData.KEY_PAGE_INDEX;
            else if (columnName == Resources.StrLock)
                return MarkupData.KEY_LOCK;
            else if (columnName == Resources.StrStatus)
                return MarkupData.KEY_STATUS;
            else if (columnName == Resources.StrCheckmark)
                return MarkupData.KEY_CHECKMARK;
            else if (columnName == Resources.StrAuthor)
                return MarkupData.KEY_AUTHOR;
            else if (columnName == Resources.StrDate)
                return MarkupData.KEY_DATE;
            else if (columnName == Resources.StrCreationDate)
                return MarkupData.KEY_CREATION_DATE;
            else if (columnName == Resources.StrColor)
                return MarkupData.KEY_COLOR;
            else if (columnName == MarkupData.KEY_X)
                return MarkupData.KEY_X;
            else if (columnName == MarkupData.KEY_Y)
                return MarkupData.KEY_Y;
            else if (columnName == Resources.StrDocumentWidth)
                return MarkupData.KEY_WIDTH;
            else if (columnName == Resources.StrDocumentHeight)
                return MarkupData.KEY_HEIGHT;
            else if (columnName == Resources.StrComments)
                return MarkupData.KEY_COMMENTS;
            else if (columnName == Resources.StrLength)
                return MarkupData.KEY_LENGTH;
            else if (columnName == Resources.StrWidth)
                return MarkupData.KEY_MEASUREMENT_WIDTH;
            else if (columnName == Resources.StrHeight)
                return MarkupData.KEY_MEASUREMENT_HEIGHT;
            else if (columnName == Resources.StrRiseDrop)
                return MarkupData.KEY_RISE_DROP;
            else if (columnName == Resources.StrSlope)
                return MarkupData.KEY_SLOPE;
            else if (columnName == Resources.StrArea)
                return MarkupData.KEY_AREA;
            else if (columnName == Resources.StrVolume)
                return MarkupData.KEY_VOLUME;
            else if (columnName == Resources.StrCount)
                return MarkupData.KEY_COUNT;
            else if (columnName == Resources.StrMeasurement)
                return MarkupData.KEY_MEASUREMENT;
            else if (columnName == Resources.StrWallArea)
                return MarkupData.KEY_WALL_AREA;
            else if (columnName == Resources.StrLabel)
                return MarkupData.KEY_LABEL;
            else if (columnName == Resources.StrSequence)
                return MarkupData.KEY_SEQUENCE;
            else if (columnName == Resources.Str3DView)
                return MarkupData.KEY_VIEW_3D;
            else if (columnName == Resources.StrLayer)
                return MarkupData.KEY_LAYER;
            else if (columnName == Resources.StrSpace)
                return MarkupData.KEY_SPACE;
            else if (columnName == Resources.StrDepth)
                return MarkupData.KEY_DEPTH;
            else if (columnName == Resources.StrCapture)
                return MarkupData.KEY_CAPTURE;
            else if (columnName == Resources.StrFileName)
                return MarkupData.KEY_FILE_NAME;
            else if (columnName == Resources.StrUnit)
                return MarkupData.KEY_UNIT;
            else if (columnName == Resources.StrLegend)
                return MarkupData.KEY_LEGEND;
            else if (doc != null)
            {
                // Names that are not built in are looked up among the document's custom columns by
                // Name, and the first column with that name supplies its key; without a document
                // or a catalog, the name is returned unchanged.
                var bsiColumns = doc.DocCatalog.BSIColumns;
                if (bsiColumns != null)
                {
                    BSIColumnItem item = bsiColumns.FirstOrDefault(column => column.Name == columnName);
                    if (item != null)
                        return item.SerializationKey;
                }
            }

            // No column found, pass it on through
            return columnName;
        }

        // Convert the serialization key to the column name ////////////////////////
        public static String SerializationKeyToColumnName(String serializationKey, Document doc = null)
        {
            // This reverses ColumnNameToSerializationKey for the built-in keys. A switch is
            // possible here because the keys are constants, while the localized names are not.
            switch (serializationKey)
            {
                case MarkupData.KEY_SUBJECT: return Resources.StrSubject;
                case MarkupData.KEY_PAGE: return Resources.StrPage;
                case MarkupData.KEY_PAGE_INDEX: return Resources.StrPageIndex;
                case MarkupData.KEY_LOCK: return Resources.StrLock;
                case MarkupData.KEY_STATUS: return Resources.StrStatus;
                case MarkupData.KEY_CHECKMARK: return Resources.StrCheckmark;
                case MarkupData.KEY_AUTHOR: return Resources.StrAuthor;
                case MarkupData.KEY_DATE: return Resources.StrDate;
                case MarkupData.KEY_CREATION_DATE: return Resources.StrCreationDate;
                case MarkupData.KEY_COLOR: return Resources.StrColor;
                case MarkupData.KEY_X: return MarkupData.KEY_X;
                case MarkupData.KEY_Y: return MarkupData.KEY_Y;
                case MarkupData.KEY_WIDTH: return Resources.StrDocumentWidth;
                case MarkupData.KEY_HEIGHT: return Resources.StrDocumentHeight;
                case MarkupData.KEY_COMMENTS: return Resources.StrComments;
                case MarkupData.KEY_LENGTH: return Resources.StrLength;
                case MarkupData.KEY_MEASUREMENT_WIDTH: return Resources.StrWidth;
                case MarkupData.KEY_MEASUREMENT_HEIGHT: return Resources.StrHeight;
                case MarkupData.KEY_RISE_DROP: return Resources.StrRiseDrop;
                case MarkupData.KEY_SLOPE: return Resources.StrSlope;
                case MarkupData.KEY_AREA: return Resources.StrArea;
                case MarkupData.KEY_VOLUME: return Resources.StrVolume;
                case MarkupData.KEY_COUNT: return Resources.StrCount;
                case MarkupData.KEY_MEASUREMENT: return Resources.StrMeasurement;
                case MarkupData.KEY_WALL_AREA: return Resources.StrWallArea;
                case MarkupData.KEY_LABEL: return Resources.StrLabel;
                case MarkupData.KEY_SEQUENCE: return Resources.StrSequence;
                case MarkupData.KEY_VIEW_3D: return Resources.Str3DView;
                case MarkupData.KEY_LAYER: return Resources.StrLayer;
                case MarkupData.KEY_SPACE: return Resources.StrSpace;
                case MarkupData.KEY_DEPTH: return Resources.StrDepth;
                case MarkupData.KEY_CAPTURE: return Resources.StrCapture;
                case MarkupData.KEY_FILE_NAME: return Resources.StrFileName;
                case MarkupData.KEY_UNIT: return Resources.StrUnit;
                case MarkupData.KEY_LEGEND: return Resources.StrLegend;
                default:
                    if (doc != null)
                    {
                        var bsiColumns = doc.DocCatalog.BSIColumns;
                        if (bsiColumns != null)
                        {
                            // The first custom column whose SerializationKey matches supplies its
                            // display Name; if none matches, the switch falls through to return
                            // the key itself.
                            BSIColumnItem item = bsiColumns.FirstOrDefault(column => column.SerializationKey == serializationKey);
                            if (item != null)
                                return item.Name;
                        }
                    }
                    break;
            }
            // No column found, return the provided key.
            return serializationKey;
        }

        // Provide access to all the serializable data for the given key
        public static String GetSerializableMarkupData(String key, AnnotationMarkup markup, BSIColumns pColumns = null)
        {
            // Produces the stored text for one column of one markup: built-in keys read markup
            // properties or call the measure methods above, and any other key is looked up among
            // the custom columns.
            switch (key)
            {
                case MarkupData.KEY_PAGE: return markup.Page.PageLabel(true);
                // The stored page index is one-based, so the first page is stored as "1".
                case KEY_PAGE_INDEX: return (markup.Page.Index + 1).ToString();
                case MarkupData.KEY_LOCK: return markup.Locked.ToString();
                case MarkupData.KEY_STATUS: return markup.GetLatestStatusText();
                case MarkupData.KEY_CHECKMARK: return markup.Checked.ToString();
                case MarkupData.KEY_AUTHOR: return markup.Author;
                // Dates are stored as the raw PDF date string, which FormatSerializeableData later
                // parses with PDFDate for display.
                case MarkupData.KEY_DATE: return markup.PDFModDate.DateString.Value;
                case MarkupData.KEY_CREATION_DATE: return markup.PDFCreationDate.DateString.Value;
                case MarkupData.KEY_COLOR: return markup.ColorToHex(markup.Color);
                // Numbers are written with the invariant culture so that FormatSerializeableData
                // can parse them back whatever the current culture is.
                case MarkupData.KEY_X: return markup.Location.X.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_Y: return markup.Location.Y.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_WIDTH: return markup.LayoutSize.Width.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_HEIGHT: return markup.LayoutSize.Height.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_COMMENTS: return markup.Contents;
                case MarkupData.KEY_LENGTH: 
                    // Each measured value is rounded to the precision its method returns and
                    // written in the invariant culture; 12.3456 at precision 2 becomes "12.35".
                    // Math.Round rounds halves to even by default.
                    GetMeasureLength(markup, out _, out float lengthValue, out int precision);
                    lengthValue = (float)Math.Round(lengthValue, precision);
                    return lengthValue.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_MEASUREMENT_WIDTH:
                    {
                        // The braces give each of these cases its own scope, which lets the width
                        // and height cases reuse the same local names.
                        GetMeasureWidthOrHeight(markup, true, out _, out float value, out int precisionValue);
                        value = (float)Math.Round(value, precisionValue);
                        return value.ToString(CultureInfo.InvariantCulture);
                    }
                case MarkupData.KEY_MEASUREMENT_HEIGHT:
                    {
                        GetMeasureWidthOrHeight(markup, false, out _, out float value, out int precisionValue);
                        value = (float)Math.Round(value, precisionValue);
                        return value.ToString(CultureInfo.InvariantCulture);
                    }
                case MarkupData.KEY_RISE_DROP:
                    // Sets value that needs to be displayed for RiseDrop in column
                    GetMeasureRiseDrop(markup, out _, out float riseDrop, out int precisionRiseDrop);
                    // RiseDrop is rounded to the distance precision, or to a whole number when the
                    // markup is not a polylength with a Measure.
                    riseDrop = (float)Math.Round(riseDrop, precisionRiseDrop);
                    return riseDrop.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_SLOPE: return MarkupData.GetMeasureSlope(markup);
                case MarkupData.KEY_AREA:
                    GetMeasureArea(markup, out _, out float areaValue, out int areaPrecision);
                    areaValue = (float)Math.Round(areaValue, areaPrecision);
                    return areaValue.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_VOLUME:
                    GetMeasureVolume(markup, out _, out float volumeValue, out int volumePrecision);
                    volumeValue = (float)Math.Round(volumeValue, volumePrecision);
                    return volumeValue.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_COUNT:
                    // Count precision is always 0, so the rounding has no effect on a whole-number
                    // count.
                    GetMeasureCount(markup, out _, out float countValue, out int countPrecision);
                    countValue = (float)Math.Round(countValue, countPrecision);
                    return countValue.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_MEASUREMENT:
                    // The generic measurement rounds with whichever precision GetMeasure picked
                    // for the markup's type.
                    GetMeasure(markup, out _, out float measureValue, out int countPrecisionValue);
                    measureValue = (float)Math.Round(measureValue, countPrecisionValue);
                    return measureValue.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_WALL_AREA:
                    GetMeasureWallArea(markup, out _, out float wallAreaValue, out int wallAreaPrecision);
                    wallAreaValue = (float)Math.Round(wallAreaValue, wallAreaPrecision);
                    return wallAreaValue.ToString(CultureInfo.InvariantCulture);
                case MarkupData.KEY_LABEL: return markup.Label;
                case MarkupData.KEY_SEQUENCE:
                    BSISequenceItem seqItem = markup.Sequence;
                    // Sequence text is produced only when the markup has a sequence item and a
                    // non-negative index; otherwise the stored value is an empty string.
                    if (seqItem != null && markup.SequenceIndex >= 0)
                        return seqItem.Format(markup.SequenceIndex);
                    else
                        return String.Empty;
                case MarkupData.KEY_VIEW_3D: return markup.View3DName;
                case MarkupData.KEY_LAYER: return markup.GetLayerName();
                case MarkupData.KEY_SPACE: return markup.GetSpace();
                // Depth is stored unrounded in the invariant culture, or as an empty string when
                // the markup does not support depth.
                case MarkupData.KEY_DEPTH: return markup.SupportsDepth ? markup.Depth.ToString(CultureInfo.InvariantCulture) : "";
                case MarkupData.KEY_CAPTURE: return (markup.Attachments.Count > 0).ToString();
                case MarkupData.KEY_FILE_NAME: return markup.GetDocumentFileName();
                case MarkupData.KEY_UNIT:
                    // Markups with group nesting store the unit GetGroupMeasure chooses for the
                    // whole group, which is the KEY_COUNT text when the group has no measuring
                    // child; the value and precision it returns are discarded.
                    if (markup.GroupNesting != null)
                    {
                        MarkupData.GetGroupMeasure(markup, markup.GroupNesting, out string pTargetUnits, out float pScaledValue, out int pPrecision);
                        return pTargetUnits;
                    }
                    return markup.MeasureUnit;
                case MarkupData.KEY_LEGEND:
                    return markup.ContainingLegendTitle;
                case MarkupData.KEY_SUBJECT:
                    // A markup that has group nesting and is treated as a group reports the
                    // nesting's subject instead of its own.
                    if (markup.HasGroupNesting && markup.TreatAsGroup)
                    {
                        return markup.GroupNesting.Subject;
                    }
                    return markup.Subject;
                default:

                    // An explicit pColumns is used in place of the document's catalog; with
                    // neither, the custom value is an empty string.
                    BSIColumns cols = pColumns ?? markup.Document.DocCatalog.BSIColumns;
                    if (cols == null)
                        return "";

                    // Unknown keys yield an empty string here, unlike the name and key
                    // conversions, which pass unknown values through.
                    BSIColumnItem col = cols.FirstOrDefault(column => column.SerializationKey == key);
                    if (col == null)
                        return ""; // we don't have this column

                    // The column's DisplayOrder serves as the position in the list
                    // GetBSIColumnData returns, so that list must follow display order; a position
                    // past its end yields an empty string.
                    int index = col.DisplayOrder;

                    List<string> serializedData = markup.GetBSIColumnData(cols);
                    if (serializedData != null && index < serializedData.Count)
                    {
                        return serializedData[index];
                    }

                    return "";
            }
        }

        // Convert any internal serializable value into the proper format ////////////////////////
        public static String FormatSerializeableData(String key, String data, Document document)
        {
            // Dates are parsed back from their PDF string and printed in the current culture's
            // default date and time format.
            if (key == MarkupData.KEY_DATE || key == MarkupData.KEY_CREATION_DATE)
            {
                DateTime time = new PDFDate(data).DateTime;
                return time.ToString(CultureInfo.CurrentCulture);
            }
            else if (key == MarkupData.KEY_AREA ||
                key == MarkupData.KEY_WIDTH ||
                key == MarkupData.KEY_SLOPE ||
                key == MarkupData.KEY_COUNT ||
                key == MarkupData.KEY_DEPTH ||
                key == MarkupData.KEY_HEIGHT ||
                key == MarkupData.KEY_LENGTH ||
                key == MarkupData.KEY_VOLUME ||
                key == MarkupData.KEY_X ||
                key == MarkupData.KEY_Y ||
                key == MarkupData.KEY_MEASUREMENT_WIDTH ||
                key == MarkupData.KEY_MEASUREMENT_HEIGHT ||
                key == MarkupData.KEY_RISE_DROP ||
                key == MarkupData.KEY_MEASUREMENT ||
                key == MarkupData.KEY_WALL_AREA)
            {
                // Numeric built-in values were written in the invariant culture, so they are
                // parsed the same way and printed in the current culture; "1234.5" becomes
                // "1234,5" where the decimal separator is a comma. NumberStyles.Any also accepts
                // thousands separators and currency symbols.
                bool parsed = float.TryParse(data, NumberStyles.Any, CultureInfo.InvariantCulture, out float value);

                if (parsed)
                {
                    return value.ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    // Text that does not parse, such as a formatted slope or an empty value, is
                    // returned unchanged.
                    return data;
                }
            }
            else if (key == MarkupData.KEY_UNIT)
            {
                // Stored units go through MeasureUnit.FormatMeasureUnit for display.
                return MeasureUnit.FormatMeasureUnit(data);
            }
            else if (key == MarkupData.KEY_PAGE ||
                key == MarkupData.KEY_LOCK ||
                key == MarkupData.KEY_COLOR ||
                key == MarkupData.KEY_LABEL ||
                key == MarkupData.KEY_LAYER ||
                key == MarkupData.KEY_SPACE ||
                key == MarkupData.KEY_STATUS ||
                key == MarkupData.KEY_AUTHOR ||
                key == MarkupData.KEY_VIEW_3D ||
                key == MarkupData.KEY_LEGEND ||
                key == MarkupData.KEY_COMMENTS ||
                key == MarkupData.KEY_SEQUENCE ||
                key == MarkupData.KEY_CHECKMARK ||
                key == MarkupData.KEY_FILE_NAME ||
                key == MarkupData.KEY_SUBJECT ||
                key == MarkupData.KEY_CAPTURE ||
                key == MarkupData.KEY_PAGE_INDEX)
            {
                // These get serialized as they should be displayed so no further formatting is necessary
                return data;
            }
            else
            {
                // For custom keys the document is read without a null check, so callers must pass
                // one; without a catalog, the data is returned unchanged.
                var bsiColumns = document.DocCatalog.BSIColumns;
                if (bsiColumns != null)
                {
                    BSIColumnItem item = bsiColumns.FirstOrDefault(col => col.SerializationKey == key);
                    if (item == null)
                        return data; // we don't have this column

                    BSIColumnItem.BSIColumnItemType type = item.Type;
                    switch (type)
                    {
                        case BSIColumnItem.BSIColumnItemType.Number:
                            {
                                BSIColumnItemNumber pDisplayItem = item as BSIColumnItemNumber;
                                // Number and formula columns that fail to parse display as an
                                // empty string, whereas built-in numeric values that fail are
                                // returned as they are.
                                if (BSIColumnItemNumeric.TryParse(data, out var number))
                                {
                                    return pDisplayItem.EncodeNumberForDisplay(number);
                                }
                                else
                                {
                                    return "";
                                }
                            }
                        case BSIColumnItem.BSIColumnItemType.Formula:
                            {
                                BSIColumnItemFormula pDisplayItem = item as BSIColumnItemFormula;
                                if (BSIColumnItemNumeric.TryParse(data, out var formula))
                                {
                                    return pDisplayItem.EncodeNumberForDisplay(formula);
                                }
                                else
                                {
                                    return "";
                                }
                            }

                        case BSIColumnItem.BSIColumnItemType.Date:
                            {
                                // An empty date stays empty instead of being parsed.
                                if (string.IsNullOrEmpty(data))
                                {
                                    return "";
                                }

                                DateTime time = new PDFDate(data).DateTime;
                                BSIColumnItemDate pDisplayItem = item as BSIColumnItemDate;
                                // A date column with a format string uses it with the current
                                // culture; without one it falls back to the culture's default
                                // format.
                                if (string.IsNullOrEmpty(pDisplayItem.Format))
                                {
                                    return time.ToString(CultureInfo.CurrentCulture);
                                }
                                else
                                {
                                    return time.ToString(pDisplayItem.Format, CultureInfo.CurrentCulture);
                                }
                            }
                    }
                }
                // Custom columns of any other type, such as plain text, are returned as stored.
                return data;
            }
        }
    }
}
