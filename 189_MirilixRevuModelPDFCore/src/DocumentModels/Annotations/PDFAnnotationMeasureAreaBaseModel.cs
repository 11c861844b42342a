/*
 * Wraps an AnnotationMeasureArea in a model that exposes its caption, depth, units, label and
 * scaled measurement values. Every setter compares first, so an unchanged value does nothing. A
 * changed value is written inside a StartEdit/EndEdit bracket, and most setters call
 * ReformatMeasure(false, false) before closing it. Several setters then call
 * EditReformatMeasureRebuild after the edit, but only when the label's formula custom column
 * references a variable the change affects. The Area, Volume, WallArea, Width, Height and Length
 * getters read a scaled value from the annotation and multiply it by Conversion factors taken from
 * the annotation's Measure formats.
 */
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Revu.Model.PDF.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// Base model for model WITHOUT segments and centroid.
    /// </summary>
    public abstract class PDFAnnotationMeasureAreaBaseModel : PDFAnnotationPolygonModel, ITextStyleable, IVolumeMeasurable, IAreaMeasurable, ILengthMeasurable, ILabelable, IContainsWidthAndHeight
    {
        #region Accessors

        /// <summary>
        /// Annotation properties
        /// </summary>
        protected AnnotationMeasureArea AreaMeasurement => _annotation as AnnotationMeasureArea;
        #endregion

        #region Construction

        /// <summary>
        /// Construct a new <see cref="PDFAnnotationMeasureAreaBaseModel"/>.
        /// </summary>
        public PDFAnnotationMeasureAreaBaseModel(AnnotationMeasureArea pAreaMeasurement) : base(pAreaMeasurement) { TextStyle = new PDFAnnotationTextStyleModel(this); }

        #endregion

        #region IBaseModel

        /// <summary>
        /// Suspends property-changed notifications on the text style before the base edit starts,
        /// so text style changes made during the edit stay quiet until EndEdit resumes them. The
        /// cast always succeeds because TextStyle is get-only and the constructor sets it to a
        /// PDFAnnotationTextStyleModel.
        /// </summary>
        [SuppressMessage(SuppressMessageCategories.PerformanceCategory, SuppressMessageChecks.HotPathChecks, Justification = "CallerMemberName doesn't actually boxed.")]
        internal override void StartEdit([CallerMemberName] string pPropertyName = null) { (TextStyle as PDFAnnotationTextStyleModel).SuspendPropertyChanged(null); base.StartEdit(pPropertyName);}
        
        /// <summary>
        /// Mirrors StartEdit in the same order: it resumes text style notifications, then ends the
        /// base edit. Calls must come in pairs so that each suspend is matched by a resume.
        /// </summary>
        [SuppressMessage(SuppressMessageCategories.PerformanceCategory, SuppressMessageChecks.HotPathChecks, Justification = "CallerMemberName doesn't actually boxed.")]
        internal override void EndEdit([CallerMemberName] string pPropertyName = null) { (TextStyle as PDFAnnotationTextStyleModel).ResumePropertyChanged(null); base.EndEdit(pPropertyName);}
        #endregion

        #region ITextStyleable

        /// <summary>
        /// See <see cref="ITextStyleable.TextStyle"/>.
        /// </summary>
        public ITextStyleModel TextStyle { get; }

        #endregion ITextStyleable

        #region IMeasurable

        /// <summary>
        /// Toggles the annotation's Caption flag. Unlike the measurement setters, this one does not
        /// reformat the measure.
        /// </summary>
        public bool ShowCaption
        {
            get { return AreaMeasurement.Caption; }
            set
            {
                // Skipping equal values keeps a no-op assignment from opening an edit and raising
                // change notifications.
                if (AreaMeasurement.Caption != value)
                {
                    StartEdit();
                    AreaMeasurement.Caption = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// indicates how the measurement should show in the caption.
        /// </summary>
        public MeasurementTypesEnu CaptionTypes
        {
            // The annotation stores the flags as a uint, so the getter converts it through int to
            // reach the enum, and the setter casts back to uint.
            get { return (MeasurementTypesEnu)(int)AreaMeasurement.MeasurementTypes; }
            set
            {
                if (AreaMeasurement.MeasurementTypes != (uint)value)
                {
                    StartEdit();
                    AreaMeasurement.MeasurementTypes = (uint)value;
                    // Reformats so the caption text reflects the newly selected measurement types
                    // before the edit closes.
                    AreaMeasurement.ReformatMeasure(false, false);
                    EndEdit();
                }
            }
        }


        /// <summary>
        /// Flag set of caption types this model can show; a derived model ORs extra flags onto it.
        /// </summary>
        public virtual MeasurementTypesEnu SupportedCaptionTypes => MeasurementTypesEnu.Area | MeasurementTypesEnu.Width | MeasurementTypesEnu.Height | MeasurementTypesEnu.Length | MeasurementTypesEnu.WallArea | MeasurementTypesEnu.Volume | MeasurementTypesEnu.Diameter | MeasurementTypesEnu.Depth;

        #endregion

        #region ISupportsDepth

        public float Depth
        {
            get { return AreaMeasurement.Depth; }
            set
            {
                // float.Equals is used rather than ==, so assigning NaN over a stored NaN counts
                // as unchanged and is skipped.
                if (!AreaMeasurement.Depth.Equals(value))
                {
                    StartEdit();
                    AreaMeasurement.Depth = value;
                    AreaMeasurement.ReformatMeasure(false, false);
                    EndEdit();

                    // listen to Depth, Volume, WallArea and Measurement in formula custom column
                    if (AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Depth") 
                     || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Volume") 
                     || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Wall Area")
                     || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                    {
                        // Runs after EndEdit, outside the edit bracket, and only when the label
                        // formula uses Depth, Volume, Wall Area or Measurement.
                        AreaMeasurement.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        #endregion

        #region ISupportsWallArea
        /// <summary>
        /// Multiplies the scaled wall area by the Conversion of every AreaFormat entry. For
        /// example, a scaled value of 10 with conversions 2 and 3 gives 60. With no Measure, the
        /// scaled value is returned unconverted.
        /// </summary>
        public float WallArea
        {
            get
            {
                float wallArea = AreaMeasurement.GetWallAreaScaled();
                if (AreaMeasurement.Measure is null) return wallArea;

                foreach (var n in AreaMeasurement.Measure.AreaFormat)
                {
                    wallArea *= n.Conversion;
                }
                return wallArea;
            }
        }

        /// <summary>
        /// Gets the scaled wall area of the annotation.
        /// </summary>
        /// <returns>The scaled wall area.</returns>
        public float GetWallAreaScaled()
        {
            // Returns the raw scaled wall area, without the format conversions that WallArea
            // applies.
            return AreaMeasurement.GetWallAreaScaled();
        }
        #endregion

        #region IVolumeMeasurable

        /// <summary>
        /// Gets or sets the <see cref="MeasureUnit"/>. If setting, override model <see cref="MeasureUnit"/> (without changing backing unit).
        /// </summary>
        public MeasureUnit VolumeUnit
        {
            // Looks up the Measure's volume unit among the known volume units. The lookup is
            // passed null when the annotation has no Measure.
            get { return MeasureUnitHelper.FindMatchingUnit(AreaMeasurement.Measure?.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits); }
            set
            {
                // The static object.Equals handles a null value or a null current unit without
                // throwing.
                if (!Equals(value, VolumeUnit))
                {
                    StartEdit();
                    try
                    {
                        // Revu is treating Volume unit independently of length and area, hence unlike regular measure unit, we do NOT sync volume unit with others
                        var lMD = MeasureParser.MeasureDefinitionsFromMeasure(AreaMeasurement.Measure);

                        // A new MeasureUnit is built from the incoming value, and null is passed
                        // through as null.
                        var lNewUnit = value is null ? null : new MeasureUnit(value);
                        // Repopulates the Measure from its current X/Y definitions. It passes the
                        // current LengthUnit and AreaUnit unchanged, so only the volume unit slot
                        // receives the new value.
                        Measure.PopulateMeasure(AreaMeasurement.Measure, lMD.XMeasureDefinition, lMD.YMeasureDefinition, LengthUnit, AreaUnit, lNewUnit);
                        AreaMeasurement.ReformatMeasure(false, false);
                    }
                    finally
                    {
                        // EndEdit sits in finally so the edit bracket closes even if repopulating
                        // or reformatting throws.
                        EndEdit();
                    }
                    // listen to Measurement and Volume in formula custom column
                    if (AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Measurement") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Volume"))
                    {
                        // Unlike Depth, this rebuild is limited to formulas that use Measurement
                        // or Volume.
                        AreaMeasurement.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        #endregion

        #region IAreaMeasurable

        /// <summary>
        /// Gets or sets the <see cref="MeasureUnit"/>. If setting, override model <see cref="MeasureUnit"/> (without changing backing unit).
        /// </summary>
        public MeasureUnit AreaUnit
        {
            // Looks up the Measure's area unit among the known area units, passing null when there
            // is no Measure.
            get { return MeasureUnitHelper.FindMatchingUnit(AreaMeasurement.Measure?.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits); }
            set
            {
                if (!Equals(value, AreaUnit))
                {
                    StartEdit();
                    try
                    {
                        var lMD = MeasureParser.MeasureDefinitionsFromMeasure(AreaMeasurement.Measure);

                        var lNewUnit = value is null ? null : new MeasureUnit(value);
                        // Only the area unit slot changes; the current length and volume units are
                        // passed back in as they are.
                        Measure.PopulateMeasure(AreaMeasurement.Measure, lMD.XMeasureDefinition, lMD.YMeasureDefinition, LengthUnit, lNewUnit, VolumeUnit);
                        AreaMeasurement.ReformatMeasure(false, false);
                    }
                    finally
                    {
                        // Keeps the edit bracket balanced if repopulating or reformatting throws.
                        EndEdit();
                    }
                    // listen to Area, Volume and Measurement in formula custom column
                    if (AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Area") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Volume") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                    {
                        // The rebuild is limited to formulas that use Area, Volume or Measurement.
                        AreaMeasurement.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        #endregion

        #region ILengthMeasurable

        /// <summary>
        /// Gets or sets the <see cref="MeasureUnit"/>. If setting, override model <see cref="MeasureUnit"/> (without changing backing unit).
        /// </summary>
        public MeasureUnit LengthUnit
        {
            // The length unit comes from the Measure's culturally invariant distance unit, matched
            // against the target measure units.
            get { return MeasureUnitHelper.FindMatchingUnit(AreaMeasurement.Measure?.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits); }
            set
            {
                if (!Equals(value, LengthUnit))
                {
                    StartEdit();
                    try
                    {
                        var lMD = MeasureParser.MeasureDefinitionsFromMeasure(AreaMeasurement.Measure);

                        var lNewUnit = value is null ? null : new MeasureUnit(value);
                        // Only the length unit slot changes; the current area and volume units are
                        // passed back in.
                        Measure.PopulateMeasure(AreaMeasurement.Measure, lMD.XMeasureDefinition, lMD.YMeasureDefinition, lNewUnit, AreaUnit, VolumeUnit);
                        AreaMeasurement.ReformatMeasure(false, false);
                    }
                    finally
                    {
                        EndEdit();
                    }
                    // listen to Length, Width and Height in formula custom column
                    if (AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Length") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Width") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Height"))
                    {
                        // Only the Length, Width and Height variables trigger this rebuild;
                        // Measurement is not checked here.
                        AreaMeasurement.EditReformatMeasureRebuild();
                    }
                }
            }
        }

        #endregion

        #region ISupportsDepthUnit

        public MeasureUnit DepthUnit
        {
            get
            {
                // NOTE: 
                // While all boolean checks to see if units are compatible is based upon Measure.GetCulturallyInvariantDepthUnit() == null,
                // for display purposes we should give a valid answer
                // if a depth unit exists, return the matching unit
                // if not, return page unit
                if(AreaMeasurement.DepthUnit is null) 
                { 
                    // Falls back to the page's X scale target unit, which is null when the page
                    // has no X scale.
                    return Page.XScale?.TargetUnit;   
                }
                // A stored depth unit is matched against the same target unit list that LengthUnit
                // uses.
                return MeasureUnitHelper.FindMatchingUnit(AreaMeasurement.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits); 
            }
            set
            {
                // The comparison is against the getter's display value. So when no depth unit is
                // stored, assigning the page's target unit counts as unchanged and stores nothing.
                if (!Equals(value, DepthUnit))
                {
                    StartEdit();
                    try
                    {
                        // NOTE: only first unit is important, the rest are assumed to be equal to it
                        // See GetCulturallyInvariantDepthUnit()
                        AreaMeasurement.DepthUnit = value is null ? null : AreaMeasurement.Measure.CreateNumberFormatChain(value.FirstMeasureUnit.Conversion, value.FirstMeasureUnit.Unit, 100);
                        // Reformats after the new depth number format chain is stored, so Volume
                        // and Wall Area are recomputed with it.
                        AreaMeasurement.ReformatMeasure(false, false);
                    }
                    finally
                    {
                        // Here the rebuild check sits inside the finally block, so it also runs
                        // when building the chain or reformatting throws.
                        EndEdit();
                        if (AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Volume") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Wall Area") || AreaMeasurement.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                        {
                            AreaMeasurement.EditReformatMeasureRebuild();
                        }
                    }
                }
            }
        }
        #endregion

        #region Volume 
        /// <summary>
        /// Multiplies the scaled volume by every VolumeFormat Conversion. With no Measure, the
        /// scaled value is returned as is.
        /// </summary>
        public float Volume
        {
            get
            {
                float volume = AreaMeasurement.GetVolumeScaled();
                if (AreaMeasurement.Measure is null) return volume;

                foreach (var n in AreaMeasurement.Measure.VolumeFormat)
                {
                    volume *= n.Conversion;
                }
                return volume;
            }
        }
        #endregion

        #region Area
        /// <summary>
        /// Multiplies the scaled area by every AreaFormat Conversion. For example, a scaled value
        /// of 4 with a single conversion of 0.5 gives 2.
        /// </summary>
        public float Area
        {
            get
            {
                float area = AreaMeasurement.GetAreaScaled();
                if (AreaMeasurement.Measure is null) return area;

                foreach (var n in AreaMeasurement.Measure.AreaFormat)
                {
                    area *= n.Conversion;
                }
                return area;
            }
        }
        #endregion Area

        #region Width

        /// <summary>
        /// Asks the annotation for its width (argument true), then applies only the first
        /// DistanceFormat entry's Conversion. A null Measure makes the product null, and ?? turns
        /// that into 0.
        /// </summary>
        public float Width
        {
            get
            {
                float width = AreaMeasurement.GetWidthOrHeightScaled(true);
                return (width * AreaMeasurement.Measure?.DistanceFormat[0].Conversion) ?? 0;
            }
        }
        #endregion Width


        #region Height
        /// <summary>
        /// Same as Width, but passes false to get the height scaled by the first distance
        /// conversion. It yields 0 when there is no Measure.
        /// </summary>
        public float Height
        {
            get
            {
                float height = AreaMeasurement.GetWidthOrHeightScaled(false);
                return (height * AreaMeasurement.Measure?.DistanceFormat[0].Conversion) ?? 0;
            }
        }
        #endregion Height

        #region Length

        /// <summary>
        /// Uses the scaled perimeter as the length, with only the first distance conversion
        /// applied. It yields 0 when there is no Measure.
        /// </summary>
        public float Length
        {
            get
            {
                float maxLength = AreaMeasurement.GetPerimeterScaled();
                return (maxLength * AreaMeasurement.Measure?.DistanceFormat[0].Conversion) ?? 0 ;
            }
        }

        #endregion Length

        #region Label

        public string Label 
        {
            get 
            {
                return AreaMeasurement.Label;
            }
            set 
            {
                if (AreaMeasurement.Label != value)
                {
                    StartEdit();
                    AreaMeasurement.Label = value;
                    // Reformats so a measure text that uses the label picks up the new value.
                    AreaMeasurement.ReformatMeasure(false, false);
                    EndEdit();
                }
            }
        }

        #endregion

        #region
        /// <summary>
        /// Recalculates the scale based off of this annotations position in a viewport (scaled or unscaled).
        /// </summary>
        public void RecalcuateScaleBasedOffPosition()
        {
            // This is the only call here that passes true as the second ReformatMeasure argument;
            // the setters pass false. There is no equality check, so every call opens an edit.
            StartEdit();
            AreaMeasurement.ReformatMeasure(false, true);
            EndEdit();
        }
        #endregion


        /// <summary>
        /// Finds the page viewport whose key matches the annotation's viewport. It returns null
        /// when the annotation reports none, or when Find finds no match.
        /// </summary>
        public IViewportModel Viewport
        {
            get
            {
                // Reads the cast accessor once, rather than re-evaluating it.
                var lAreaMeasurement = AreaMeasurement;

                ViewPort lViewPort = lAreaMeasurement.GetAnnotationViewPort();
                if (lViewPort != null)
                    return Page.Viewports.Find(lViewPort.Key);

                return null;
            }
        }
    }
}
