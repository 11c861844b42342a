/*
 * Presents a line annotation as a length-measurement model with a label, slope, pitch run, depth,
 * wall area and units. Setters do nothing when the value is unchanged. Otherwise they open an edit
 * with StartEdit, write to the annotation, call ReformatMeasure(false, false) and close with
 * EndEdit. All but Label then call EditReformatMeasureRebuild, after the edit closes, when the
 * label uses a formula custom column with an affected variable. The unit setters rebuild the
 * annotation's Measure with Measure.PopulateMeasure and pass the other unit's current value so
 * that it is kept.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

public class PDFAnnotationMeasureLengthModel : PDFAnnotationDimensionModel, IAnnotationMeasureLengthModel, ISupportsSlope
{
    /// <summary>
    /// This is null when the annotation held by the base class is not an AnnotationLine. Every
    /// member below dereferences it without a check.
    /// </summary>
    private AnnotationLine LengthMeasurement => _annotation as AnnotationLine;

    public PDFAnnotationMeasureLengthModel(AnnotationLine pAnnotationLine) : base(pAnnotationLine)
    {
    }

    public string Label
    {
        get
        {
            return LengthMeasurement.Label;
        }
        set
        {
            // An unchanged label returns before StartEdit, so a no-op assignment opens no edit and
            // triggers no reformat.
            if (LengthMeasurement.Label != value)
            {
                StartEdit(nameof(Label));

                LengthMeasurement.Label = value;
                // Unlike the other setters, a label change never triggers
                // EditReformatMeasureRebuild.
                LengthMeasurement.ReformatMeasure(false, false);

                EndEdit(nameof(Label));
            }
        }
    }

    public override MeasurementTypesEnu SupportedCaptionTypes
    {
        get
        {
            // The flags are combined with a bitwise OR, so a caller tests one caption type by
            // masking it against this value.
            return MeasurementTypesEnu.Length |
                   MeasurementTypesEnu.Slope |
                   MeasurementTypesEnu.SlopeDistance |
                   MeasurementTypesEnu.PitchRise |
                   MeasurementTypesEnu.Depth |
                   MeasurementTypesEnu.WallArea |
                   MeasurementTypesEnu.Angle;
        }
    }

    public float Depth
    {
        get
        {
            return LengthMeasurement.Depth;
        }
        set
        {
            // float.Equals compares exactly and treats NaN as equal to NaN, so assigning NaN over
            // NaN is skipped, whereas != would report a change.
            if (LengthMeasurement.Depth.Equals(value) == false)
            {
                StartEdit(nameof(Depth));

                LengthMeasurement.Depth = value;
                LengthMeasurement.ReformatMeasure(false, false);

                EndEdit(nameof(Depth));

                // Wall area depends on depth, so formulas that use either variable are rebuilt.
                // The rebuild runs only after EndEdit has closed the edit.
                if (LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Depth") ||
                    LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Wall Area"))
                {
                    LengthMeasurement.EditReformatMeasureRebuild();
                }
            }
        }
    }

    public float WallArea
    {
        get 
        {
            // Only the first area format's conversion is applied, as for Length; with no Measure
            // the raw scaled value is returned.
            var wallArea = LengthMeasurement.GetWallAreaScaled();
            
            if (LengthMeasurement.Measure != null)
            {
                // AreaFormat must hold at least one entry. For example, a scaled value of 12 with
                // a first conversion of 0.5 returns 6.
                wallArea *= LengthMeasurement.Measure.AreaFormat[0].Conversion;
            }

            return wallArea;
        }
    }

    public SlopeTypeEnum SlopeType
    {
        get
        {
            return LengthMeasurement.SlopeType;
        }
        set
        {
            if (value != SlopeType)
            {
                StartEdit(nameof(SlopeType));

                // This runs before SlopeType is assigned, so while the slope value is updated the
                // getter still reports the old type and the argument carries the new one.
                this.UpdateSlopeValueToNewType(value);
                LengthMeasurement.SlopeType = value;
                LengthMeasurement.ReformatMeasure(false, false);

                EndEdit(nameof(SlopeType));

                if (LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Slope"))
                {
                    LengthMeasurement.EditReformatMeasureRebuild();
                }
            }
        }
    }

    public float Slope
    {
        get
        {
            return LengthMeasurement.Slope;
        }
        set
        {
            if (LengthMeasurement.Slope.Equals(value) == false)
            {
                StartEdit(nameof(Slope));

                LengthMeasurement.Slope = value;
                LengthMeasurement.ReformatMeasure(false, false);

                EndEdit(nameof(Slope));

                // A slope change can affect the slope, the depth and the measurement itself, so
                // formulas that use any of these three variables are rebuilt.
                if (LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Slope") ||
                    LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Depth") ||
                    LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                {
                    LengthMeasurement.EditReformatMeasureRebuild();
                }
            }
        }
    }

    public float PitchRun
    {
        get
        {
            return LengthMeasurement.PitchRun;
        }
        set
        {
            if (LengthMeasurement.PitchRun.Equals(value) == false)
            {
                StartEdit(nameof(PitchRun));

                LengthMeasurement.PitchRun = value;
                LengthMeasurement.ReformatMeasure(false, false);

                EndEdit(nameof(PitchRun));

                // Pitch run changes the measured value, so only formulas that use "Measurement"
                // are rebuilt.
                if (LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                {
                    LengthMeasurement.EditReformatMeasureRebuild();
                }
            }
        }
    }

    public MeasureUnit AreaUnit
    {
        get
        {
            // With no Measure, null is passed as the unit to match against the area unit list.
            return MeasureUnitHelper.FindMatchingUnit(LengthMeasurement.Measure?.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits);
        }
        set
        {
            // The static Equals(object, object) treats two nulls as equal, so assigning null when
            // no unit matches is a no-op.
            if (Equals(value, AreaUnit) == false)
            {
                StartEdit(nameof(AreaUnit));

                // Wrapping the work in finally closes the edit even if PopulateMeasure throws. In
                // that case the formula rebuild below is not reached.
                try
                {
                    var measureBundle = MeasureParser.MeasureDefinitionsFromMeasure(LengthMeasurement.Measure);
                    var newArea = (value == null) ? null : new MeasureUnit(value);
                    // The current LengthUnit is passed back unchanged, so only the area unit is
                    // replaced in the rebuilt Measure.
                    Measure.PopulateMeasure(LengthMeasurement.Measure, measureBundle.XMeasureDefinition, measureBundle.YMeasureDefinition, LengthUnit, newArea, null);
                    LengthMeasurement.ReformatMeasure(false, false);
                }
                finally
                {
                    EndEdit(nameof(AreaUnit));
                }

                if (LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Wall Area"))
                {
                    LengthMeasurement.EditReformatMeasureRebuild();
                }
            }
        }
    }

    public MeasureUnit LengthUnit
    {
        get
        {
            return MeasureUnitHelper.FindMatchingUnit(LengthMeasurement.Measure?.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits);
        }
        set
        {
            if (Equals(value, LengthUnit) == false)
            {
                StartEdit(nameof(LengthUnit));

                try
                {
                    var measureBundle = MeasureParser.MeasureDefinitionsFromMeasure(LengthMeasurement.Measure);
                    var newOrigin = (value == null) ? null : new MeasureUnit(value);
                    // The current AreaUnit is passed back unchanged, so changing the length unit
                    // keeps the area unit.
                    Measure.PopulateMeasure(LengthMeasurement.Measure, measureBundle.XMeasureDefinition, measureBundle.YMeasureDefinition, newOrigin, AreaUnit, null);
                    LengthMeasurement.ReformatMeasure(false, false);
                }
                finally
                {
                    EndEdit(nameof(LengthUnit));
                }

                // Length formulas and the measurement value both depend on the distance unit, so
                // formulas that use either one are rebuilt.
                if (LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Length") ||
                    LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                {
                    LengthMeasurement.EditReformatMeasureRebuild();
                }
            }
        }
    }

    public MeasureUnit DepthUnit
    {
        get
        {
            // With no depth unit set, the page X scale's target unit is reported instead, or null
            // when the page has no X scale.
            if (LengthMeasurement.DepthUnit == null)
            {
                return Page.XScale?.TargetUnit;
            }

            return MeasureUnitHelper.FindMatchingUnit(LengthMeasurement.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits);
        }
        set
        {
            if (Equals(value, DepthUnit) == false)
            {
                StartEdit(nameof(DepthUnit));

                try
                {
                    // A null unit clears the depth unit, like the length and area units.
                    LengthMeasurement.DepthUnit = value == null ? null : LengthMeasurement.Measure.CreateNumberFormatChain(value.FirstMeasureUnit.Conversion, value.FirstMeasureUnit.Unit, 100);

                    // The reformat is inside the try block, so EndEdit still runs if it throws.
                    LengthMeasurement.ReformatMeasure(false, false);
                }
                finally
                {
                    EndEdit(nameof(DepthUnit));
                }

                // Only wall area depends on the depth unit, so only formulas that use "Wall Area"
                // are rebuilt.
                if (LengthMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Wall Area"))
                {
                    LengthMeasurement.EditReformatMeasureRebuild();
                }
            }
        }
    }

    /// <summary>
    /// Area, Width and Height are fixed at zero for a length measurement.
    /// </summary>
    public float Area => 0.0f;

    public float Width => 0.0f;

    public float Height => 0.0f;

    public float Length
    {
        get
        {
            var length = LengthMeasurement.GetLengthScaled();
            // With no Measure, the factor is null, the product is null and the property returns 0.
            // A WallArea without a Measure returns the raw scaled value instead. For example, a
            // length of 10 with a first conversion of 2 returns 20.
            var conversionFactor = LengthMeasurement.Measure?.DistanceFormat[0].Conversion;
            return (length * conversionFactor).GetValueOrDefault();
        }
    }

    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Length;

    public APrecision Precision => LengthMeasurement.GetAnnotationMeasure().TranslateMeasurePrecisionToAPrecision(PrecisionType.Area);

    /// <summary>
    /// This is the only call in this class that passes true as the second argument to
    /// ReformatMeasure. It is wrapped in an edit like the setters.
    /// </summary>
    public void RecalcuateScaleBasedOffPosition()
    {
        StartEdit(nameof(RecalcuateScaleBasedOffPosition));

        LengthMeasurement.ReformatMeasure(false, true);

        EndEdit(nameof(RecalcuateScaleBasedOffPosition));
    }

    public IViewportModel Viewport
    {
        get
        {
            var viewport = LengthMeasurement.GetAnnotationViewPort();
            // The annotation's viewport is mapped to the page's viewport model by key, and null is
            // returned when the annotation has none.
            return (viewport == null) ? null : Page.Viewports.Find(viewport.Key);
        }
    }
}
