/*
 * Wraps an AnnotationMeasureCount and exposes its label, icon, colour, caption, unit and measured
 * quantities as model properties. Each setter compares against the current value and, only on a
 * change, brackets the write with StartEdit and EndEdit, which also suspend and resume change
 * notifications on the TextStyle model. Setters that affect measured values then call
 * ReformatMeasure. Each unit setter rebuilds the annotation's Measure through PopulateMeasure,
 * passing the other two current units so they survive. Computed getters take a scaled raw value
 * and multiply it by the conversion factors in the relevant format chain.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Revu.Model.PDF.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    public class PDFAnnotationMeasureCountModel : PDFAnnotationMarkupModel, IAnnotationMeasureCountModel
    {
        /// <summary>
        /// The as cast yields null when the wrapped annotation is not an AnnotationMeasureCount,
        /// and every member below dereferences this property.
        /// </summary>
        private AnnotationMeasureCount AnnotationMeasureCount => _annotation as AnnotationMeasureCount;

        public PDFAnnotationMeasureCountModel(AnnotationMeasureCount pAnnotationMeasureCount) : base(
            pAnnotationMeasureCount)
        {
            // StartEdit and EndEdit cast TextStyle back to PDFAnnotationTextStyleModel, so it must
            // stay that type; being get-only, it is set only here.
            TextStyle = new PDFAnnotationTextStyleModel(this);
        }

        /// <summary>
        /// Hides the base Parent; returns null when the group parent is not a count model.
        /// </summary>
        public new IAnnotationMeasureCountModel Parent => GroupParent as IAnnotationMeasureCountModel;

        /// <summary>
        /// Text style notifications are suspended before the base edit starts, and EndEdit resumes
        /// them before the base edit ends, so the two calls must always be paired; CallerMemberName
        /// supplies the calling setter's name, for example "Label".
        /// </summary>
        internal override void StartEdit([CallerMemberName] string pPropertyName = null)
        {
            (TextStyle as PDFAnnotationTextStyleModel).SuspendPropertyChanged(null);

            base.StartEdit(pPropertyName);
        }

        internal override void EndEdit([CallerMemberName] string pPropertyName = null)
        {
            (TextStyle as PDFAnnotationTextStyleModel).ResumePropertyChanged(null);

            base.EndEdit(pPropertyName);
        }

        public string Label
        {
            get { return AnnotationMeasureCount.Label; }
            set
            {
                // An unchanged value opens no edit; unlike IconScale, Opacity, Style or Color,
                // this setter also calls ReformatMeasure after storing the new label.
                if (AnnotationMeasureCount.Label != value)
                {
                    StartEdit();
                    AnnotationMeasureCount.Label = value;
                    AnnotationMeasureCount.ReformatMeasure();
                    EndEdit();
                }
            }
        }

        public float IconScale
        {
            get { return AnnotationMeasureCount.Scale; }
            set
            {
                if (AnnotationMeasureCount.Scale != value)
                {
                    StartEdit();
                    AnnotationMeasureCount.Scale = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Hides the base Opacity and reads and writes the count annotation's own value; the
        /// comparison is exact float inequality.
        /// </summary>
        public new float Opacity
        {
            get { return AnnotationMeasureCount.Opacity; }
            set
            {
                if (AnnotationMeasureCount.Opacity != value)
                {
                    StartEdit();
                    AnnotationMeasureCount.Opacity = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Two different MeasureCountStyleEnum types are cast into each other by underlying numeric
        /// value, so their members must line up one for one.
        /// </summary>
        public Mirilix.Types.Core.Enums.MeasureCountStyleEnum Style
        {
            get { return (Mirilix.Types.Core.Enums.MeasureCountStyleEnum)AnnotationMeasureCount.CountStyle; }
            set
            {
                if (AnnotationMeasureCount.CountStyle != (DradeZa.Annotations.MeasureCountStyleEnum)value)
                {
                    StartEdit();
                    AnnotationMeasureCount.CountStyle = (DradeZa.Annotations.MeasureCountStyleEnum)value;
                    EndEdit();
                }
            }
        }

        public new BBColor Color
        {
            get { return AnnotationMeasureCount.Color; }
            set
            {
                if (AnnotationMeasureCount.Color != value)
                {
                    StartEdit();
                    AnnotationMeasureCount.Color = value;
                    EndEdit();
                }
            }
        }

        public new ITextStyleModel TextStyle { get; }

        public MeasurementTypesEnu SupportedCaptionTypes
        {
            get
            {
                return MeasurementTypesEnu.DisplaySep | //for meas count, displaysep is appropriate
                       MeasurementTypesEnu.Distance |
                       MeasurementTypesEnu.Ratio |
                       MeasurementTypesEnu.Angle;
            }
        }

        public bool ShowCaption
        {
            get { return AnnotationMeasureCount.Caption; }
            set
            {
                if (AnnotationMeasureCount.Caption != value)
                {
                    StartEdit();
                    AnnotationMeasureCount.Caption = value;
                    EndEdit();
                }
            }
        }

        public MeasurementTypesEnu CaptionTypes
        {
            // Caption types are stored on the annotation as a raw uint flag set and cast to and
            // from MeasurementTypesEnu.
            get { return (MeasurementTypesEnu) AnnotationMeasureCount.MeasurementTypes; }
            set
            {
                if (AnnotationMeasureCount.MeasurementTypes != (uint) value)
                {
                    StartEdit();
                    AnnotationMeasureCount.MeasurementTypes = (uint) value;
                    AnnotationMeasureCount.ReformatMeasure();
                    EndEdit();
                }
            }
        }

        public float Depth
        {
            get { return AnnotationMeasureCount.Depth; }
            set
            {
                // float.Equals treats NaN as equal to NaN, so assigning NaN twice opens only one
                // edit, whereas the != checks above would open an edit every time.
                if (!AnnotationMeasureCount.Depth.Equals(value))
                {
                    StartEdit();
                    // try/finally makes EndEdit run even when ReformatMeasure throws, keeping the
                    // suspend and resume of notifications balanced.
                    try
                    {
                        AnnotationMeasureCount.Depth = value;
                        AnnotationMeasureCount.ReformatMeasure();
                    }
                    finally
                    {
                        EndEdit();
                    }
                }
            }
        }
        public MeasureUnit VolumeUnit
        {
            // With no Measure, null is handed to FindMatchingUnit, which searches the known volume
            // units.
            get {  return MeasureUnitHelper.FindMatchingUnit(AnnotationMeasureCount.Measure?.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits); }
            set
            {
                // The static Equals handles null on either side, so assigning null when the getter
                // already returns null is a no-op.
                if (!Equals(value, VolumeUnit))
                {
                    StartEdit();
                    try
                    {
                        // The existing X and Y measure definitions are read back first so
                        // PopulateMeasure can rebuild the measure with the same scale.
                        var measureDef = AnnotationMeasureCount.Measure.MeasureDefinitionsFromMeasure();
                        var measureUnit = value == null ? null : new MeasureUnit(value);
                        // LengthUnit and AreaUnit are evaluated before PopulateMeasure runs, so
                        // they hold the pre-change units and are carried over unchanged; a null
                        // value is passed straight through as the new volume unit.
                        DradeZa.Measurement.Measure.PopulateMeasure(AnnotationMeasureCount.Measure, measureDef.XMeasureDefinition, measureDef.YMeasureDefinition, LengthUnit, AreaUnit, measureUnit);
                        AnnotationMeasureCount.ReformatMeasure();
                    }
                    finally
                    {
                        EndEdit();
                    }
                }
            }
        }

        public MeasureUnit AreaUnit
        {
            get {  return MeasureUnitHelper.FindMatchingUnit(AnnotationMeasureCount.Measure?.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits); }
            set
            {
                if (!Equals(value, AreaUnit))
                {
                    StartEdit();
                    try
                    {
                        var measureDef = AnnotationMeasureCount.Measure.MeasureDefinitionsFromMeasure();
                        var measureUnit = value == null ? null : new MeasureUnit(value);
                        // Same rebuild as VolumeUnit, with the new unit in the area slot and
                        // current length and volume units kept.
                        DradeZa.Measurement.Measure.PopulateMeasure(AnnotationMeasureCount.Measure, measureDef.XMeasureDefinition, measureDef.YMeasureDefinition, LengthUnit, measureUnit, VolumeUnit);
                        AnnotationMeasureCount.ReformatMeasure();
                    }
                    finally
                    {
                        EndEdit();
                    }
                }
            }
        }

        public MeasureUnit LengthUnit
        {
            get { return MeasureUnitHelper.FindMatchingUnit(AnnotationMeasureCount.Measure?.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits); }
            set
            {
                if (!Equals(value, LengthUnit))
                {
                    StartEdit();
                    try
                    {
                        var measureDef = AnnotationMeasureCount.Measure.MeasureDefinitionsFromMeasure();
                        var measureUnit = value == null ? null : new MeasureUnit(value);
                        // Same rebuild, with the new unit in the length slot and current area and
                        // volume units kept.
                        DradeZa.Measurement.Measure.PopulateMeasure(AnnotationMeasureCount.Measure, measureDef.XMeasureDefinition, measureDef.YMeasureDefinition, measureUnit, AreaUnit, VolumeUnit);
                        AnnotationMeasureCount.ReformatMeasure();
                    }
                    finally
                    {
                        EndEdit();
                    }
                }
            }
        }

        public MeasureUnit DepthUnit
        {
            // When the annotation has no depth unit of its own, the page's X scale target unit is
            // reported instead, or null if the page has no X scale.
            get { return AnnotationMeasureCount.DepthUnit == null ? Page.XScale?.TargetUnit : MeasureUnitHelper.FindMatchingUnit(AnnotationMeasureCount.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits); }
            set
            {
                if (!Equals(value, DepthUnit))
                {
                    StartEdit();
                    try
                    {
                        // Assigning null clears the stored depth unit, which makes the getter fall
                        // back to the page scale; otherwise a number format chain is built from
                        // the first unit's conversion and unit.
                        AnnotationMeasureCount.DepthUnit = value == null ? null : AnnotationMeasureCount.Measure.CreateNumberFormatChain(value.FirstMeasureUnit.Conversion, value.FirstMeasureUnit.Unit, 100);
                        AnnotationMeasureCount.ReformatMeasure();
                    }
                    finally
                    {
                        EndEdit();
                    }
                }
            }
        }

        public float WallArea
        {
            get
            {
                var rWallArea = AnnotationMeasureCount.GetWallAreaScaled();

                if (AnnotationMeasureCount.Measure == null)
                    return rWallArea;

                // Aggregate seeds with the scaled area and multiplies by every Conversion in
                // AreaFormat; for example 2 with conversions 10 and 0.5 gives 2 × 10 × 0.5 = 10,
                // and an empty chain returns 2 unchanged.
                return AnnotationMeasureCount.Measure.AreaFormat.Aggregate(rWallArea, (pCurr, pNext) => pCurr * pNext.Conversion);
            }
        }

        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Count;

        /// <summary>
        /// Count reads NumCounts straight from the annotation, with no unit conversion.
        /// </summary>
        public int Count => AnnotationMeasureCount.NumCounts;

        public float Volume
        {
            get
            {
                var rVolume = AnnotationMeasureCount.GetVolumeScaled();

                if (AnnotationMeasureCount.Measure == null)
                    return rVolume;

                // Same chain multiplication as WallArea, but over VolumeFormat.
                return AnnotationMeasureCount.Measure.VolumeFormat.Aggregate(rVolume, (pCurr, pNext) => pCurr * pNext.Conversion);
            }
        }

        public float Area
        {
            get
            {
                var rArea = AnnotationMeasureCount.GetAreaScaled();

                if (AnnotationMeasureCount.Measure == null)
                    return rArea;

                // Same chain multiplication as WallArea, over AreaFormat, starting from the scaled
                // area.
                return AnnotationMeasureCount.Measure.AreaFormat.Aggregate(rArea, (pCurr, pNext) => pCurr * pNext.Conversion);
            }
        }

        /// <summary>
        /// Unlike the setters, this passes explicit arguments to ReformatMeasure, inside an edit
        /// bracket, and changes no stored property itself.
        /// </summary>
        public void RecalcuateScaleBasedOffPosition()
        {
            StartEdit();
            AnnotationMeasureCount.ReformatMeasure(false, true);
            EndEdit();
        }

        public float Width
        {
            get
            {
                // PDFWidth × TargetUnitConversion × the first DistanceFormat conversion, for
                // example 72 × 0.5 × 12 = 432; with no Measure the lifted nullable product is null
                // and ?? gives 0, and only the first chain entry is used, so DistanceFormat needs
                // at least one entry.
                return AnnotationMeasureCount.PDFWidth * AnnotationMeasureCount.Measure?.TargetUnitConversion * AnnotationMeasureCount.Measure?.DistanceFormat[0].Conversion ?? 0f;
            }

            set
            {
                // Compares against the converted Width, so with no Measure, where Width is 0,
                // setting 0 does nothing.
                if (!Width.Equals(value))
                {
                    StartEdit();
                    try
                    {
                        // Inverts the getter: 432 / 0.5 / 12 = 72 PDF units; with no Measure the
                        // quotient is null and PDFWidth becomes 0.
                        AnnotationMeasureCount.PDFWidth = value / AnnotationMeasureCount.Measure?.TargetUnitConversion / AnnotationMeasureCount.Measure?.DistanceFormat[0].Conversion ?? 0f;
                        AnnotationMeasureCount.ReformatMeasure();
                    }
                    finally
                    {
                        EndEdit();
                    }
                }
            }
        }

        public float Height
        {
            get
            {
                // Same conversion as Width, applied to PDFHeight.
                return AnnotationMeasureCount.PDFHeight * AnnotationMeasureCount.Measure?.TargetUnitConversion * AnnotationMeasureCount.Measure?.DistanceFormat[0].Conversion ?? 0f;
            }

            set
            {
                if (!Height.Equals(value))
                {
                    StartEdit();
                    try
                    {
                        // Inverse of the Height getter; with no Measure PDFHeight becomes 0.
                        AnnotationMeasureCount.PDFHeight = value / AnnotationMeasureCount.Measure?.TargetUnitConversion / AnnotationMeasureCount.Measure?.DistanceFormat[0].Conversion ?? 0f;
                        AnnotationMeasureCount.ReformatMeasure();
                    }
                    finally
                    {
                        EndEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Scaled perimeter times only the first distance conversion, without TargetUnitConversion,
        /// unlike Width and Height; 0 when there is no Measure.
        /// </summary>
        public float Length => AnnotationMeasureCount.GetPerimeterScaled() * AnnotationMeasureCount.Measure?.DistanceFormat[0].Conversion ?? 0f;

        /// <summary>
        /// Precision is derived from the annotation's measure using the area precision type.
        /// </summary>
        public APrecision Precision => MeasureScaleHelper.TranslateMeasurePrecisionToAPrecision(AnnotationMeasureCount.GetAnnotationMeasure(), PrecisionType.Area);

        public IViewportModel Viewport
        {
            get
            {
                // The annotation's viewport is resolved to the page's viewport model by key;
                // without a viewport the property is null.
                var viewPort = AnnotationMeasureCount.GetAnnotationViewPort();
                if (viewPort != null)
                {
                    return Page.Viewports.Find(viewPort.Key);
                }
                return null;
            }
        }
    }
}
