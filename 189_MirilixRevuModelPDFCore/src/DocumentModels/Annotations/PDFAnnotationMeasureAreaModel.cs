/*
 * Extends the area measurement model with segment display, segment alignment, centroid, slope,
 * slope type and pitch run settings. It adds Slope, VerticalEquivalent and HorizontalEquivalent to
 * the inherited caption flags. The setters follow the base pattern: open an edit, write to the
 * annotation, often reformat, close the edit, then rebuild only when the label's formula
 * references an affected variable. It reports its annotation type as Area and derives its
 * precision from the annotation's measure.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    public class PDFAnnotationMeasureAreaModel : PDFAnnotationMeasureAreaBaseModel, IAnnotationMeasureAreaModel, ISupportsSlope
    {
        #region Construction

        /// <summary>
        /// Construct a new <see cref="PDFAnnotationMeasureAreaModel"/>.
        /// </summary>
        public PDFAnnotationMeasureAreaModel(AnnotationMeasureArea pAreaMeasurement) : base(pAreaMeasurement)
        {
        }

        #endregion

        #region Measurement
        /// <summary>
        /// Writes the segment-values flag without reformatting the measure.
        /// </summary>
        public bool ShowSegments
        {
            get { return AreaMeasurement.ShowSegmentValues; }
            set
            {
                if (AreaMeasurement.ShowSegmentValues != value)
                {
                    StartEdit();
                    AreaMeasurement.ShowSegmentValues = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Writes the segment alignment flag without reformatting.
        /// </summary>
        public bool AlignOnSegment
        {
            get { return AreaMeasurement.AlignOnSegment; }
            set
            {
                if (AreaMeasurement.AlignOnSegment != value)
                {
                    StartEdit();
                    AreaMeasurement.AlignOnSegment = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// This setter has no equality check, so every assignment opens an edit and reformats, even
        /// when the value is unchanged.
        /// </summary>
        public bool ShowCentroid 
        {
            get { return AreaMeasurement.ShowCentroid; }
            set 
            {
                StartEdit();
                AreaMeasurement.ShowCentroid = value;
                AreaMeasurement.ReformatMeasure(false, false);
                EndEdit();
            } 
        }

        /// <summary>
        /// Adds slope and the equivalent measurements to the base flag set.
        /// </summary>
        public override MeasurementTypesEnu SupportedCaptionTypes => base.SupportedCaptionTypes | MeasurementTypesEnu.Slope | 
                                                                    MeasurementTypesEnu.VerticalEquivalent |
                                                                    MeasurementTypesEnu.HorizontalEquivalent;
        #endregion Measurement

        #region ISupportsSlope 

        public SlopeTypeEnum SlopeType
        {
            get { return AreaMeasurement.SlopeType; }
            set
            {
                // Compares against the getter, which reads the annotation's current slope type.
                if (value != SlopeType)
                {
                    StartEdit();

                    // Runs while AreaMeasurement.SlopeType still holds the old type. The new type
                    // is written only on the next line.
                    this.UpdateSlopeValueToNewType(value);

                    AreaMeasurement.SlopeType = value;
                    AreaMeasurement.ReformatMeasure(false, false);
                    EndEdit();
                    // listen to Slope in formula custom column
                    if (AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Slope"))
                    {
                        // Only formulas that use Slope trigger the rebuild after a slope type
                        // change.
                        AreaMeasurement.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        /// <summary>
        /// A change in slope can alter area, depth, volume and measurement values, so the rebuild
        /// below checks all of those variables.
        /// </summary>
        public float Slope
        {
            get { return AreaMeasurement.Slope; }
            set
            {
                if (!AreaMeasurement.Slope.Equals(value))
                {
                    StartEdit();
                    AreaMeasurement.Slope = value;
                    AreaMeasurement.ReformatMeasure(false, false);
                    EndEdit();
                    // listen to Slope, Area, Depth, Measurement and Volume in formula custom column
                    if (AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Slope") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Area") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Depth") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Measurement") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Volume"))
                    {
                        // Runs after EndEdit, outside the edit bracket.
                        AreaMeasurement.EditReformatMeasureRebuild();
                    }
                }
            }
        }
        #endregion ISupportsSlope 

        #region ISupportsPitch 
        /// <summary>
        /// Pitch run feeds the area result, so the rebuild checks only the Area and Measurement
        /// variables.
        /// </summary>
        public float PitchRun
        {
            get { return AreaMeasurement.PitchRun; }
            set
            {
                if (!AreaMeasurement.PitchRun.Equals(value))
                {
                    StartEdit();
                    AreaMeasurement.PitchRun = value;
                    AreaMeasurement.ReformatMeasure(false, false);
                    EndEdit();
                    // listen to Area and Measurement in formula custom column
                    if (AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Area") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                    {
                        AreaMeasurement.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        #endregion

        #region Accessors
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Area;
        #endregion

        #region Overrides

        public APrecision Precision
        {
            // Read-only, and recomputed on each read from the annotation's measure, using area
            // precision.
            get { return MeasureScaleHelper.TranslateMeasurePrecisionToAPrecision(AreaMeasurement.GetAnnotationMeasure(), PrecisionType.Area); }
        }

        #endregion Overrides
    }
}
