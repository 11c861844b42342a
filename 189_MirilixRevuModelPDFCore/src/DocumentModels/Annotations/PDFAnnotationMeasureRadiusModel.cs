/*
 * Wraps a radius measurement annotation as an editable model, passing each property read straight
 * to the annotation and each write through an edit bracket. StartEdit and EndEdit extend the base
 * bracket by pausing the text style's change notifications for the whole edit. Most setters return
 * early when the value is unchanged, and several reformat the measure before the bracket closes.
 * The unit setter also rebuilds the measure when the label uses a formula on length or
 * measurement.
 */
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Revu.Model.PDF.Core.Measurements;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using System.Runtime.CompilerServices;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	public class PDFAnnotationMeasureRadiusModel : PDFAnnotationPolygonModel, IAnnotationMeasureRadiusModel
	{
		private AnnotationMeasureRadius AnnotationMeasureRadius => _annotation as AnnotationMeasureRadius;

		public PDFAnnotationMeasureRadiusModel(AnnotationMeasureRadius pAnnotationMeasureRadius)
			: base(pAnnotationMeasureRadius)
		{
			TextStyle = new PDFAnnotationTextStyleModel(this);
		}

		/// <summary>
		/// Pauses the text style's notifications before the base edit opens, so the style's changes
		/// made during the edit are held back.
		/// </summary>
		internal override void StartEdit([CallerMemberName] string pPropertyName = null)
		{
			(TextStyle as PDFAnnotationTextStyleModel).SuspendPropertyChanged(null);
			base.StartEdit(pPropertyName);
		}

		/// <summary>
		/// Resumes the text style's notifications before the base edit closes, so any held changes
		/// are raised before the bracket ends.
		/// </summary>
		internal override void EndEdit([CallerMemberName] string pPropertyName = null)
		{
			(TextStyle as PDFAnnotationTextStyleModel).ResumePropertyChanged(null);
			base.EndEdit(pPropertyName);
		}

		public void RecalcuateScaleBasedOffPosition()
		{
			StartEdit();
			AnnotationMeasureRadius.ReformatMeasure(false, true);
			EndEdit();
		}

		public ITextStyleModel TextStyle { get; }

		public string Label
		{
			get
			{
				return AnnotationMeasureRadius.Label;
			}
			set
			{
				// Unchanged labels skip the edit bracket and the reformat entirely.
				if (AnnotationMeasureRadius.Label != value)
				{
					StartEdit();
					AnnotationMeasureRadius.Label = value;
					AnnotationMeasureRadius.ReformatMeasure(false, false);
					EndEdit();
				}
			}
		}

		public bool ShowCaption
		{
			get
			{
				return AnnotationMeasureRadius.Caption;
			}
			set
			{
				if (AnnotationMeasureRadius.Caption != value)
				{
					StartEdit();
					AnnotationMeasureRadius.Caption = value;
					EndEdit();
				}
			}
		}

		public MeasurementTypesEnu CaptionTypes
		{
			get
			{
				return (MeasurementTypesEnu)AnnotationMeasureRadius.MeasurementTypes;
			}
			set
			{
				if (AnnotationMeasureRadius.MeasurementTypes != (uint)value)
				{
					StartEdit();
					AnnotationMeasureRadius.MeasurementTypes = (uint)value;
					AnnotationMeasureRadius.ReformatMeasure(false, false);
					EndEdit();
				}
			}
		}

		/// <summary>
		/// The fixed set of caption types this model offers; subclasses may override it.
		/// </summary>
		public virtual MeasurementTypesEnu SupportedCaptionTypes
		{
			get
			{
				return (MeasurementTypesEnu)5250;
			}
		}

		public MeasureUnit LengthUnit
		{
			get
			{
				// A missing measure passes null to the unit lookup.
				return MeasureUnitHelper.FindMatchingUnit(AnnotationMeasureRadius.Measure?.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits);
			}
			set
			{
				if (!Equals(value, LengthUnit))
				{
					StartEdit();
					// EndEdit sits in a finally block, so the text style's notifications resume
					// even if rebuilding the measure throws.
					try
					{
						var measureDefView = MeasureParser.MeasureDefinitionsFromMeasure(AnnotationMeasureRadius.Measure);

						// Keeps the existing X and Y definitions and only swaps the unit; a null
						// value passes a null unit instead of a copy.
						Measure.PopulateMeasure(AnnotationMeasureRadius.Measure, measureDefView.XMeasureDefinition, measureDefView.YMeasureDefinition, value == null ? null : new MeasureUnit(value));
						AnnotationMeasureRadius.ReformatMeasure(false, false);
					}
					finally
					{
						EndEdit();
					}

					// This rebuild runs after the edit closes, and only when the label refers to a
					// formula variable named "Length" or "Measurement".
					if (AnnotationMeasureRadius.LabelReferencesFormulaCustomColumnWithVariable("Length") || AnnotationMeasureRadius.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
					{
						AnnotationMeasureRadius.EditReformatMeasureRebuild();
					}
				}
			}
		}

		public float Length
		{
			get
			{
				// With fewer than two points there is no radius, so the length is 0.
				if (AnnotationMeasureRadius.Points.Count > 1)
				{
					var radius = AnnotationMeasureRadius.RadiusScaled;
					// Scales the radius by the first distance format's conversion; for example, a
					// radius of 2 with conversion 0.5 gives 1. With no measure the product is null
					// and falls back to 0.
					return radius * (AnnotationMeasureRadius.Measure?.DistanceFormat[0].Conversion ?? null) ?? 0;

				}
				return 0;
			}
		}

		public override AnnotationTypeEnum AnnotationType
		{
			get
			{
				return AnnotationTypeEnum.Radius;
			}
		}

		public APrecision Precision
		{
			get
			{
				var measure = AnnotationMeasureRadius.GetAnnotationMeasure();
				// Precision is read with the Distance precision type.
				return MeasureScaleHelper.TranslateMeasurePrecisionToAPrecision(measure, PrecisionType.Distance);
			}
		}

		public IViewportModel Viewport
		{
			get
			{
				var viewPort = AnnotationMeasureRadius.GetAnnotationViewPort();

				// Looks up the page's viewport by the key of the annotation's viewport, and gives
				// null when the annotation has none.
				return viewPort != null ? Page.Viewports.Find(viewPort.Key) : null;
			}
		}
	}
}
