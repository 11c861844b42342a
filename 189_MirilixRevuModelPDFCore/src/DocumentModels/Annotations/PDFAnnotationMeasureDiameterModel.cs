/*
 * Wraps a diameter measurement annotation as a document model and exposes its caption, label,
 * depth, units and computed quantities as properties. Most setters return early when the value is
 * unchanged, then place the change between StartEdit and EndEdit and call ReformatMeasure so the
 * displayed measurement is regenerated. The unit setters rebuild the measure's unit chain from its
 * current X and Y definitions, passing the new unit together with the two units currently in
 * effect. After such an edit, if the label's formula custom column uses a variable the change
 * affects, EditReformatMeasureRebuild runs. Quantity getters scale raw values by conversion
 * factors from the measure's format chains.
 */
using DradeZa.Annotations;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Revu.Model.PDF.Core.Measurements;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	public class PDFAnnotationMeasureDiameterModel : PDFAnnotationCircleModel, IAnnotationMeasureDiameterModel
	{
		/// <summary>
		/// Typed view of the base annotation; it is null if _annotation is not an
		/// AnnotationMeasureDiameter, and every member below dereferences it without a check.
		/// </summary>
		private AnnotationMeasureDiameter AnnotationMeasureDiameter => _annotation as AnnotationMeasureDiameter;

		/// <inheritdoc />
		public PDFAnnotationMeasureDiameterModel(AnnotationMeasureDiameter pAnnotationMeasureDiameter) : base(pAnnotationMeasureDiameter)
		{
			// StartEdit and EndEdit cast TextStyle back to PDFAnnotationTextStyleModel, so it must
			// stay that concrete type.
			TextStyle = new PDFAnnotationTextStyleModel(this);
		}

		#region OverRides

		/// <summary>
		/// Suspends the text style's change notifications before the base edit begins, so they stay
		/// held for the whole edit.
		/// </summary>
		internal override void StartEdit([CallerMemberName]string pPropertyName = null)
		{
			(TextStyle as PDFAnnotationTextStyleModel).SuspendPropertyChanged(null);
			base.StartEdit(pPropertyName);
		}

		/// <summary>
		/// Resumes the text style's notifications before the base edit ends, mirroring the order in
		/// StartEdit.
		/// </summary>
		internal override void EndEdit([CallerMemberName]string pPropertyName = null)
		{
			(TextStyle as PDFAnnotationTextStyleModel).ResumePropertyChanged(null);
			base.EndEdit(pPropertyName);
		}

		#endregion

		/// <summary>
		/// Passes (false, true) to ReformatMeasure, unlike the property setters, which pass (false,
		/// false).
		/// </summary>
		public void RecalcuateScaleBasedOffPosition()
		{
			StartEdit();
			AnnotationMeasureDiameter.ReformatMeasure(false, true);
			EndEdit();
		}

		#region Tools Measure Drawing Tool

		public ITextStyleModel TextStyle { get; }

		public bool ShowCaption
		{
			get => AnnotationMeasureDiameter.Caption;
			set
			{
				if (AnnotationMeasureDiameter.Caption != value)
				{
					StartEdit();
					AnnotationMeasureDiameter.Caption = value;
					EndEdit();
				}
			}
		}

		public MeasurementTypesEnu CaptionTypes
		{
			get => (MeasurementTypesEnu)AnnotationMeasureDiameter.MeasurementTypes;
			set
			{
				// Compares the stored uint with the enum's numeric value, so assigning the same
				// flags is a no-op.
				if (AnnotationMeasureDiameter.MeasurementTypes == (uint)value)
				{
					return;
				}

				StartEdit();
				AnnotationMeasureDiameter.MeasurementTypes = (uint)value;
				AnnotationMeasureDiameter.ReformatMeasure(false, false);
				EndEdit();
			}
		}

		/// <summary>
		/// Virtual so derived models can report a different set of caption types.
		/// </summary>
		public virtual MeasurementTypesEnu SupportedCaptionTypes => (MeasurementTypesEnu)415;

		public float Depth
		{
			get => AnnotationMeasureDiameter.Depth;
			set
			{
				// float.Equals treats NaN as equal to NaN, so assigning NaN again also returns
				// early.
				if (AnnotationMeasureDiameter.Depth.Equals(value))
				{
					return;
				}

				StartEdit();
				AnnotationMeasureDiameter.Depth = value;
				AnnotationMeasureDiameter.ReformatMeasure(false, false);
				EndEdit();

				// Runs after EndEdit, outside the edit, and only when the label formula uses
				// Depth, Wall Area or Volume.
				if (AnnotationMeasureDiameter.LabelReferencesFormulaCustomColumnWithVariable("Depth") || AnnotationMeasureDiameter.LabelReferencesFormulaCustomColumnWithVariable("Wall Area") || AnnotationMeasureDiameter.LabelReferencesFormulaCustomColumnWithVariable("Volume"))
				{
					AnnotationMeasureDiameter.EditReformatMeasureRebuild();
				}
			}
		}

		public float WallArea
		{
			get
			{
				var value = AnnotationMeasureDiameter.GetWallAreaScaled();
				if (AnnotationMeasureDiameter.Measure == null)
				{
					return value;
				}

				// Multiplies the raw value by each conversion in the area format chain; for
				// example, a raw 2 with conversions 0.5 and 3 gives 3. An empty chain returns the
				// raw value.
				return AnnotationMeasureDiameter.Measure.AreaFormat.Aggregate(value, (current, unit) => current * unit.Conversion);
			}
		}

		public string Label
		{
			get => AnnotationMeasureDiameter.Label;
			set
			{
				if (AnnotationMeasureDiameter.Label != value)
				{
					StartEdit();
					AnnotationMeasureDiameter.Label = value;
					AnnotationMeasureDiameter.ReformatMeasure(false, false);
					EndEdit();
				}
			}
		}

		public MeasureUnit VolumeUnit
		{
			get
			{
				return MeasureUnitHelper.FindMatchingUnit(
					AnnotationMeasureDiameter.Measure?.VolumeMeasureUnit,
					MeasureUnitHelper.VolumeMeasureUnits);
			}
			set
			{
				// The static Equals handles null on either side and compares against the unit
				// currently matched by the getter.
				if (Equals(value, VolumeUnit))
				{
					return;
				}

				StartEdit();
				// try/finally ensures EndEdit, and so the resumed text style notifications, runs
				// even if parsing or PopulateMeasure throws.
				try
				{
					// The X and Y definitions are read from the current measure and passed back
					// unchanged, with LengthUnit and AreaUnit supplying the other units, so only
					// the volume unit changes.
					var definitions =
						DradeZa.Measurement.MeasureParser.MeasureDefinitionsFromMeasure(
							AnnotationMeasureDiameter.Measure);
					// A null value passes a null volume unit to PopulateMeasure.
					var volume = value == null ? null : new Types.Core.Measurements.MeasureUnit(value);
					DradeZa.Measurement.Measure.PopulateMeasure(AnnotationMeasureDiameter.Measure,
						definitions.XMeasureDefinition, definitions.YMeasureDefinition, LengthUnit, AreaUnit, volume);
					AnnotationMeasureDiameter.ReformatMeasure(false, false);
				}
				finally
				{
					EndEdit();
				}

				// Only the Volume variable is checked for a rebuild.
				if (AnnotationMeasureDiameter.LabelReferencesFormulaCustomColumnWithVariable("Volume"))
				{
					AnnotationMeasureDiameter.EditReformatMeasureRebuild();
				}
			}
		}

		public MeasureUnit AreaUnit
		{
			get
			{
				return MeasureUnitHelper.FindMatchingUnit(
					AnnotationMeasureDiameter.Measure?.AreaMeasureUnit,
					MeasureUnitHelper.AreaMeasureUnits);
			}
			set
			{
				if (Equals(value, AreaUnit))
				{
					return;
				}

				StartEdit();
				try
				{
					var definitions =
						DradeZa.Measurement.MeasureParser.MeasureDefinitionsFromMeasure(
							AnnotationMeasureDiameter.Measure);
					var area = value == null ? null : new Types.Core.Measurements.MeasureUnit(value);
					DradeZa.Measurement.Measure.PopulateMeasure(AnnotationMeasureDiameter.Measure,
						definitions.XMeasureDefinition, definitions.YMeasureDefinition, LengthUnit, area,
						VolumeUnit);
					AnnotationMeasureDiameter.ReformatMeasure(false, false);
				}
				finally
				{
					EndEdit();
				}

				// Only the Area variable is checked; Wall Area is not.
				if (AnnotationMeasureDiameter.LabelReferencesFormulaCustomColumnWithVariable("Area"))
				{
					AnnotationMeasureDiameter.EditReformatMeasureRebuild();
				}
			}
		}

		public MeasureUnit LengthUnit
		{
			get
			{
				return MeasureUnitHelper.FindMatchingUnit(
					AnnotationMeasureDiameter.Measure?.GetCulturallyInvariantDistanceUnit(),
					MeasureUnitHelper.TargetMeasureUnits);
			}
			set
			{
				if (Equals(value, LengthUnit))
				{
					return;
				}

				StartEdit();
				try
				{
					var definitions =
						DradeZa.Measurement.MeasureParser.MeasureDefinitionsFromMeasure(
							AnnotationMeasureDiameter.Measure);
					var length = value == null ? null : new Types.Core.Measurements.MeasureUnit(value);
					DradeZa.Measurement.Measure.PopulateMeasure(AnnotationMeasureDiameter.Measure,
						definitions.XMeasureDefinition, definitions.YMeasureDefinition, length, AreaUnit,
						VolumeUnit);
					AnnotationMeasureDiameter.ReformatMeasure(false, false);
				}
				finally
				{
					EndEdit();
				}

				// A length change rebuilds when the label formula uses either Length or
				// Measurement.
				if (AnnotationMeasureDiameter.LabelReferencesFormulaCustomColumnWithVariable("Length") ||
					AnnotationMeasureDiameter.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
				{
					AnnotationMeasureDiameter.EditReformatMeasureRebuild();
				}
			}
		}

		public MeasureUnit DepthUnit
		{
			get
			{
				// With no depth unit stored, the page's X scale target unit is used, or null if
				// the page has no X scale.
				return AnnotationMeasureDiameter.DepthUnit == null
					? Page.XScale?.TargetUnit
					: MeasureUnitHelper.FindMatchingUnit(AnnotationMeasureDiameter.GetCulturallyInvariantDepthUnit(),
						MeasureUnitHelper.TargetMeasureUnits);
			}
			set
			{
				if (Equals(value, DepthUnit))
				{
					return;
				}

				StartEdit();
				try
				{
					// A null value clears the depth unit; otherwise its first unit supplies the
					// conversion and unit for the new depth format chain.
					AnnotationMeasureDiameter.DepthUnit = value == null ? null :
						AnnotationMeasureDiameter.Measure.CreateNumberFormatChain(value.FirstMeasureUnit.Conversion,
							value.FirstMeasureUnit.Unit, 100);
					AnnotationMeasureDiameter.ReformatMeasure(false, false);
				}
				finally
				{
					EndEdit();
				}

				// The Depth variable itself is not checked here, only Wall Area and Volume.
				if (AnnotationMeasureDiameter.LabelReferencesFormulaCustomColumnWithVariable("Wall Area") ||
					AnnotationMeasureDiameter.LabelReferencesFormulaCustomColumnWithVariable("Volume"))
				{
					AnnotationMeasureDiameter.EditReformatMeasureRebuild();
				}
			}
		}

		public float Volume
		{
			get
			{
				var value = AnnotationMeasureDiameter.GetVolumeScaled();
				if (AnnotationMeasureDiameter.Measure == null)
				{
					return value;
				}

				// Same chained multiplication as Area, but over the volume format chain.
				return AnnotationMeasureDiameter.Measure.VolumeFormat.Aggregate(value,
					(current, unit) => current * unit.Conversion);
			}
		}

		public float Area
		{
			get
			{
				var value = AnnotationMeasureDiameter.GetAreaScaled();
				if (AnnotationMeasureDiameter.Measure == null)
				{
					return value;
				}

				return AnnotationMeasureDiameter.Measure.AreaFormat.Aggregate(value,
					(current, unit) => current * unit.Conversion);
			}
		}

		public float Width
		{
			get
			{
				// Returns 0 when there is no measure, whereas Area, Volume and WallArea return the
				// unconverted value.
				if (AnnotationMeasureDiameter.Measure == null)
				{
					return 0f;
				}

				var value = AnnotationMeasureDiameter.GetWidthOrHeightScaled(true);
				// Only the first distance format entry's conversion is applied, not the whole
				// chain, and DistanceFormat must have at least one entry or the index throws.
				return (value * AnnotationMeasureDiameter.Measure?.DistanceFormat[0].Conversion) ?? default(float);
			}
		}

		public float Height
		{
			get
			{
				if (AnnotationMeasureDiameter.Measure == null)
				{
					return 0f;
				}

				var value = AnnotationMeasureDiameter.GetWidthOrHeightScaled(false);
				return (value * AnnotationMeasureDiameter.Measure?.DistanceFormat[0].Conversion) ?? default(float);
			}
		}

		public float Length
		{
			get
			{
				if (AnnotationMeasureDiameter.Measure == null)
				{
					return 0f;
				}

				// The perimeter is converted with the same first distance format entry as Width
				// and Height.
				var value = AnnotationMeasureDiameter.GetPerimeterScaled();
				return (value * AnnotationMeasureDiameter.Measure?.DistanceFormat[0].Conversion) ?? default(float);
			}
		}

		public bool ShowCentroid
		{
			get => AnnotationMeasureDiameter.ShowCenterPoint;
			set
			{
				// There is no equality check, so every assignment opens an edit and reformats,
				// even when the value is unchanged.
				StartEdit();
				AnnotationMeasureDiameter.ShowCenterPoint = value;
				AnnotationMeasureDiameter.ReformatMeasure(false, false);
				EndEdit();
			}
		}

		#endregion

		/// <inheritdoc />
		public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Diameter;

		/// <summary>
		/// Precision is always translated for the area precision type, whatever caption types are
		/// shown.
		/// </summary>
		public APrecision Precision => AnnotationMeasureDiameter.GetAnnotationMeasure()
			.TranslateMeasurePrecisionToAPrecision(PrecisionType.Area);

		public IViewportModel Viewport
		{
			get
			{
				var viewport = AnnotationMeasureDiameter.GetAnnotationViewPort();
				// Resolves the annotation's own viewport by key against the page's viewport
				// collection, and returns null when the annotation has no viewport.
				return viewport == null ? null : Page.Viewports.Find(viewport.Key);
			}
		}
	}
}
