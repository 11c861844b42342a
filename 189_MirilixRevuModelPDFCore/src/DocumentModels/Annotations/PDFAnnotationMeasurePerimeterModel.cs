#region Includes

    using DradeZa.Annotations;
    using DradeZa.Measurement;
    using Mirilix.Revu.Model.Core.Enums.Annotations;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
    using Mirilix.Revu.Model.PDF.Core.Measurements;
    using Mirilix.Types.Core.Enums;
    using Mirilix.Types.Core.Measurements;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;

#endregion Includes


namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// Model object of <b>DradeZa.Annotations.AnnotationMeasurePerimeter</b>.
    /// Class represents Measure Perimeter annotation.
    /// </summary>
    public class PDFAnnotationMeasurePerimeterModel
        : PDFAnnotationPolylineModel, IAnnotationMeasurePerimeterModel
    {
        #region Fields and Properties

        /// <summary>
        /// Gets the AnnotationMeasurePerimeter of annotation.
        /// </summary>
        private AnnotationMeasurePerimeter AnnotationMeasurePerimeter => _annotation as AnnotationMeasurePerimeter;

        #endregion Fields and Properties


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFAnnotationMeasurePerimeterModel" /> class.
        /// </summary>
        /// <param name="pAnnotationMeasurePerimeter">Measure Perimeter annotation</param>
        public PDFAnnotationMeasurePerimeterModel(AnnotationMeasurePerimeter pAnnotationMeasurePerimeter) :
            base(pAnnotationMeasurePerimeter)
        {
            // StartEdit and EndEdit cast TextStyle to PDFAnnotationTextStyleModel, so it must stay
            // that concrete type.
            TextStyle = new PDFAnnotationTextStyleModel(this);
        }

        #endregion Constructors


        #region Methods

        /// <summary>
        /// Suspend Text Style Property Changed Event
        /// </summary>
        /// <param name="pPropertyName">Property Name</param>
        internal override void StartEdit([CallerMemberName] string pPropertyName = null)
        {
            ((PDFAnnotationTextStyleModel)TextStyle).SuspendPropertyChanged(null);

            // Text style notifications are suspended before the base edit starts, so style changes
            // made during the edit raise no events of their own.
            base.StartEdit(pPropertyName);
        }

        /// <summary>
        /// Resume Text Style Property Changed Event.
        /// </summary>
        /// <param name="pPropertyName">Property Name</param>
        internal override void EndEdit([CallerMemberName] string pPropertyName = null)
        {
            ((PDFAnnotationTextStyleModel)TextStyle).ResumePropertyChanged(null);

            // Resumes the text style before the base edit ends, mirroring the order in StartEdit.
            base.EndEdit(pPropertyName);
        }

        /// <summary>
        /// Recalcuate the scale based off the measure position.
        /// </summary>
        public void RecalcuateScaleBasedOffPosition()
        {
            // Wraps the reformat in an edit so the position update is reported as one change.
            StartEdit();

            // Unlike the property setters, this also updates positions, so the scale follows where
            // the measurement sits.
            AnnotationMeasurePerimeter.ReformatMeasure(forceUpdate: true);

            EndEdit();
        }

        #endregion Methods


        #region Interface Properties

        /// <summary>
        /// Gets the text style.
        /// </summary>
        public ITextStyleModel TextStyle { get; }

        /// <summary>
        /// Gets or sets the label of the annotation.
        /// </summary>
        public string Label
        {
            get => AnnotationMeasurePerimeter.Label;
            set
            {
                // Assigning the same label is a no-op, so no edit is opened and nothing is
                // reformatted.
                if (AnnotationMeasurePerimeter.Label != value)
                {
                    StartEdit();
                    AnnotationMeasurePerimeter.Label = value;
                    // The label is part of the formatted measure text, so the measure is
                    // reformatted inside the same edit.
                    AnnotationMeasurePerimeter.ReformatMeasure();
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation will <see cref="ICaptionable"/> per side.
        /// </summary>
        public bool ShowSegments
        {
            get => AnnotationMeasurePerimeter.ShowSegmentValues;
            set
            {
                if (AnnotationMeasurePerimeter.ShowSegmentValues != value)
                {
                    StartEdit();
                    // Only the flag changes, and the measure is not reformatted here.
                    AnnotationMeasurePerimeter.ShowSegmentValues = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to align caption of dimensions with the matching plan dimensions on a plan.
        /// </summary>
        public bool AlignOnSegment
        {
            get => AnnotationMeasurePerimeter.AlignOnSegment;
            set
            {
                if (AnnotationMeasurePerimeter.AlignOnSegment != value)
                {
                    StartEdit();
                    AnnotationMeasurePerimeter.AlignOnSegment = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the markup displays it's <see cref="ICaptionable"/>.
        /// </summary>
        public bool ShowCaption
        {
            get => AnnotationMeasurePerimeter.Caption;
            set
            {
                if (AnnotationMeasurePerimeter.Caption != value)
                {
                    StartEdit();
                    AnnotationMeasurePerimeter.Caption = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Gets or sets the caption types to show on the annotation.
        /// </summary>
        public MeasurementTypesEnu CaptionTypes
        {
            // The annotation stores the caption types as a uint bit set, and this casts it
            // straight to the enum.
            get => (MeasurementTypesEnu)AnnotationMeasurePerimeter.MeasurementTypes;
            set
            {
                if (AnnotationMeasurePerimeter.MeasurementTypes != (uint)value)
                {
                    StartEdit();
                    AnnotationMeasurePerimeter.MeasurementTypes = (uint)value;
                    // A caption type change alters the formatted text, so the measure is
                    // reformatted.
                    AnnotationMeasurePerimeter.ReformatMeasure();
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Gets the caption types available on this annotation.
        /// </summary>
        public virtual MeasurementTypesEnu SupportedCaptionTypes => (MeasurementTypesEnu)154;

        #endregion Interface Properties


        #region Interface Methods

        /// <summary>
        /// Depth of the wall this annotation represents, used to compute the wall area.
        /// </summary>
        public float Depth
        {
            get => AnnotationMeasurePerimeter.Depth;
            set
            {
                // float.Equals treats NaN as equal to NaN, so assigning NaN twice is a no-op.
                if (!AnnotationMeasurePerimeter.Depth.Equals(value))
                {
                    StartEdit();

                    AnnotationMeasurePerimeter.Depth = value;
                    // Depth feeds the wall area, so the measure is reformatted with the new value.
                    AnnotationMeasurePerimeter.ReformatMeasure();

                    EndEdit();

                    // The formula rebuild runs after EndEdit, outside the edit, and only when the
                    // label uses a custom column whose formula references Depth or Wall Area.
                    if (AnnotationMeasurePerimeter.LabelReferencesFormulaCustomColumnWithVariable("Depth") ||
                        AnnotationMeasurePerimeter.LabelReferencesFormulaCustomColumnWithVariable("Wall Area"))
                    {
                        AnnotationMeasurePerimeter.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        /// <summary>
        /// Depth Measure Unit Property.
        /// </summary>
        public MeasureUnit DepthUnit
        {
            // With no depth unit set, this falls back to the page X scale target unit, which is
            // null when the page has no X scale.
            get => AnnotationMeasurePerimeter.DepthUnit is null
                ? Page.XScale?.TargetUnit
                : MeasureUnitHelper.FindMatchingUnit(AnnotationMeasurePerimeter.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits);

            set
            {
                // The static Equals allows null on either side, and the comparison uses the
                // getter, so a value equal to the fallback unit changes nothing.
                if (!Equals(value, DepthUnit))
                {
                    StartEdit();
                    try
                    {
                        // A null value clears the depth unit; otherwise its FirstMeasureUnit
                        // supplies the scale and label unit for the depth format chain.
                        AnnotationMeasurePerimeter.DepthUnit = value is null ? null :
                            AnnotationMeasurePerimeter.Measure.CreateNumberFormatChain(pConversion: value.FirstMeasureUnit.Conversion, pUnit: value.FirstMeasureUnit.Unit, pPrecision: 100);
                        AnnotationMeasurePerimeter.ReformatMeasure();
                    }
                    finally
                    {
                        // EndEdit sits in finally, so the edit is closed even when building the
                        // format chain or reformatting throws.
                        EndEdit();
                    }

                    // A depth unit change only affects formulas that use Wall Area.
                    if (AnnotationMeasurePerimeter.LabelReferencesFormulaCustomColumnWithVariable("Wall Area"))
                    {
                       AnnotationMeasurePerimeter.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the displayed wall area.
        /// </summary>
        public float WallArea
        {
            get
            {
                // Without a Measure, the scaled value is returned unconverted.
                double vArea = AnnotationMeasurePerimeter.GetWallAreaScaled();
                if (AnnotationMeasurePerimeter.Measure == null) return (float)vArea;
                // Each area format multiplies the value in turn. For example, 10 with conversions
                // 2 and 0.5 gives 10; an empty AreaFormat leaves the value unchanged.
                return AnnotationMeasurePerimeter.Measure.AreaFormat.Aggregate((float)vArea, (pCurrent, pNumberFormat) => pCurrent * pNumberFormat.Conversion);
            }
        }

        /// <summary>
        /// Gets or sets the MeasureUnit for the Area.
        /// </summary>
        public MeasureUnit AreaUnit
        {
            // A null Measure passes null to the unit lookup.
            get => MeasureUnitHelper.FindMatchingUnit(AnnotationMeasurePerimeter.Measure?.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits);
            set
            {
                if (!Equals(value, AreaUnit))
                {
                    StartEdit();
                    try
                    {
                        // The Measure is rebuilt from its own X and Y definitions, so the scale
                        // stays as it is and only the units change.
                        MeasureDefinitionBundle vDefinitionBundle = MeasureParser.MeasureDefinitionsFromMeasure(AnnotationMeasurePerimeter.Measure);
                        // The unit is copied rather than stored by reference, and null is passed
                        // through.
                        MeasureUnit vAreaUnit = value is null ? null : new MeasureUnit(value);
                        // The current LengthUnit is passed back so that changing the area unit
                        // keeps the length unit.
                        Measure.PopulateMeasure(AnnotationMeasurePerimeter.Measure, vDefinitionBundle.XMeasureDefinition, vDefinitionBundle.YMeasureDefinition,
                            LengthUnit, vAreaUnit, null);
                        // The reformat runs before EndEdit, so listeners see the new unit and text
                        // together.
                        AnnotationMeasurePerimeter.ReformatMeasure();
                    }
                    finally
                    {
                        EndEdit();
                    }

                    // An area unit change only affects formulas that use Wall Area.
                    if (AnnotationMeasurePerimeter.LabelReferencesFormulaCustomColumnWithVariable("Wall Area"))
                    {
                        AnnotationMeasurePerimeter.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the MeasureUnit for the Perimeter.
        /// </summary>
        public MeasureUnit LengthUnit
        {
            get => MeasureUnitHelper.FindMatchingUnit(AnnotationMeasurePerimeter.Measure?.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits);
            set
            {
                if (!Equals(value, LengthUnit))
                {
                    StartEdit();
                    try
                    {
                        MeasureDefinitionBundle vDefinitionBundle = MeasureParser.MeasureDefinitionsFromMeasure(AnnotationMeasurePerimeter.Measure);
                        MeasureUnit vLengthUnit = value is null ? null : new MeasureUnit(value);
                        // AreaUnit is read here before PopulateMeasure replaces the Measure's
                        // contents, so the existing area unit is kept.
                        Measure.PopulateMeasure(AnnotationMeasurePerimeter.Measure, vDefinitionBundle.XMeasureDefinition, vDefinitionBundle.YMeasureDefinition,
                            vLengthUnit, AreaUnit, null);
                        AnnotationMeasurePerimeter.ReformatMeasure();
                    }
                    finally
                    {
                        EndEdit();
                    }

                    // A length unit change affects formulas that use Length or Measurement.
                    if (AnnotationMeasurePerimeter.LabelReferencesFormulaCustomColumnWithVariable("Length") ||
                        AnnotationMeasurePerimeter.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                    {
                        AnnotationMeasurePerimeter.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the displayed area.
        /// </summary>
        public float Area
        {
            get
            {
                double vArea = AnnotationMeasurePerimeter.GetAreaScaled();
                if (AnnotationMeasurePerimeter.Measure == null) return (float)vArea;
                // This is the same conversion chain as WallArea, applied to the enclosed area.
                return AnnotationMeasurePerimeter.Measure.AreaFormat.Aggregate((float)vArea, (pCurrent, pNumberFormat) => pCurrent * pNumberFormat.Conversion);
            }
        }

        /// <summary>
        /// Gets the displayed length.
        /// </summary>
        public float Length
        {
            get
            {
                double vLength = AnnotationMeasurePerimeter.GetPerimeterScaled();
                // Only the first distance format is applied. For example, 120 with a conversion of
                // 0.5 gives 60. A null Measure makes the product null, so this returns 0.
                return (float?)(vLength * AnnotationMeasurePerimeter.Measure?.DistanceFormat[0].Conversion) ?? default;
            }
        }

        /// <summary>
        /// Gets the <see cref="IAnnotationModel"/> subtype for this model
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Perimeter;

        /// <summary>
        /// Gets the precision.
        /// </summary>
        public APrecision Precision => AnnotationMeasurePerimeter.GetAnnotationMeasure().TranslateMeasurePrecisionToAPrecision(PrecisionType.Area);

        /// <summary>
        /// Gets the viewport.
        /// </summary>
        public IViewportModel Viewport
        {
            get
            {
                ViewPort vViewPort = AnnotationMeasurePerimeter.GetAnnotationViewPort();

                if (vViewPort != null)
                {
                    // The annotation's viewport is matched to a page viewport by key, and this
                    // returns null when the annotation has none.
                    return Page.Viewports.Find(vViewPort.Key);
                }

                return null;
            }
        }

        #endregion Interface Methods
    }
}
