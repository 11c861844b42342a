using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Revu.Model.PDF.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Mirilix.Core.Utilities;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// PDF implementation of <see cref="IAnnotationMeasureAngleModel"/>
	/// </summary>
	/// <seealso cref="PDFAnnotationPolylineModel" />
	/// <seealso cref="IAnnotationMeasureAngleModel" />
	public class PDFAnnotationMeasureAngleModel : PDFAnnotationPolylineModel, IAnnotationMeasureAngleModel
	{
		private AnnotationMeasureAngle AnnotationMeasureAngle
		{
			get { return _annotation as AnnotationMeasureAngle; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFAnnotationMeasureAngleModel"/> class.
		/// </summary>
		/// <param name="pAnnotationMeasureAngle">The angle measurement annotation.</param>
		public PDFAnnotationMeasureAngleModel(AnnotationMeasureAngle pAnnotationMeasureAngle)
			: base(pAnnotationMeasureAngle)
		{
			// TextStyle is created here and never replaced. StartEdit and EndEdit depend on it
			// existing.
			TextStyle = new PDFAnnotationTextStyleModel(this);
		}

		internal override void StartEdit([System.Runtime.CompilerServices.CallerMemberName] string pPropertyName = null)
		{
			(TextStyle as PDFAnnotationTextStyleModel).SuspendPropertyChanged(null);

			base.StartEdit(pPropertyName);
		}

		internal override void EndEdit([System.Runtime.CompilerServices.CallerMemberName] string pPropertyName = null)
		{
			(TextStyle as PDFAnnotationTextStyleModel).ResumePropertyChanged(null);

			base.EndEdit(pPropertyName);
		}

		#region ILabelable

		/// <summary>
		/// Gets or sets the label for this measurement.
		/// </summary>
		/// <value>
		/// The label of the measurement.
		/// </value>
		public string Label
		{
			get { return AnnotationMeasureAngle.Label; }
			set
			{
				if (AnnotationMeasureAngle.Label != value)
				{
					StartEdit();

					AnnotationMeasureAngle.Label = value;

					// The label is part of the measure text, so the text is reformatted inside the
					// same edit session.
					AnnotationMeasureAngle.ReformatMeasure(false, false);

					EndEdit();
				}
			}
		}
		#endregion

		#region ITextStyleable

		/// <summary>
		/// Gets the text style.
		/// </summary>
		/// <value>
		/// The text style.
		/// </value>
		public ITextStyleModel TextStyle { get; }
		#endregion

		#region ICaptionable

		/// <summary>
		/// Gets or sets a value indicating whether the caption is shown on the annotation
		/// </summary>
		/// <value>
		///   <c>true</c> if [show caption]; otherwise, <c>false</c>.
		/// </value>
		public bool ShowCaption
		{
			get { return AnnotationMeasureAngle.Caption; }
			set
			{
				if (AnnotationMeasureAngle.Caption != value)
				{
					StartEdit();

					AnnotationMeasureAngle.Caption = value;

					EndEdit();
				}
			}
		}
		#endregion

		#region IMeasureable
		/// <summary>
		/// Gets or sets the type of the measure in the caption. <see cref="MeasurementTypesEnu"/>
		/// </summary>
		/// <value>
		/// The type of the caption.
		/// </value>
		public MeasurementTypesEnu CaptionTypes
		{
			// The measurement types are kept as a uint bit field and cast straight to and from the
			// enum, so flags combine with bitwise OR.
			get { return (MeasurementTypesEnu)AnnotationMeasureAngle.MeasurementTypes; }
			set
			{
				if (AnnotationMeasureAngle.MeasurementTypes != (uint)value)
				{
					StartEdit();

					AnnotationMeasureAngle.MeasurementTypes = (uint)value;

					AnnotationMeasureAngle.ReformatMeasure(false, false);

					EndEdit();
				}
			}
		}

		/// <summary>
		/// Gets the supported types of the caption. <see cref="MeasurementTypesEnu"/>
		/// </summary>
		/// <value>
		/// The supported types of the measure.
		/// </value>
		public MeasurementTypesEnu SupportedCaptionTypes
		{
			get
			{
				// An angle measure can caption only the angle and the alignment angle.
				return MeasurementTypesEnu.Angle
					| MeasurementTypesEnu.AlignmentAngle;
			}
		}
		#endregion

		/// <summary>
		/// Gets the type of the annotation.
		/// </summary>
		/// <value>
		/// The type of the annotation.
		/// </value>
		public override AnnotationTypeEnum AnnotationType
		{
			get { return AnnotationTypeEnum.Angle; }
		}

		public void RecalcuateScaleBasedOffPosition()
		{
			StartEdit();

			// The second argument is true only here: the scale is taken again from the
			// annotation's position.
			AnnotationMeasureAngle.ReformatMeasure(false, true);

			EndEdit();
		}

		public APrecision Precision => MeasureScaleHelper.TranslateMeasurePrecisionToAPrecision(AnnotationMeasureAngle.GetAnnotationMeasure(), PrecisionType.Angle);

		public IViewportModel Viewport
		{
			get
			{
				// Null when the annotation has no viewport of the PDF ViewPort type; otherwise the
				// page's model with the same key.
				return (AnnotationMeasureAngle.GetAnnotationViewPort() is ViewPort viewport)
				? Page.Viewports.Find(viewport.Key)
				: null;
			}
		}
	}
}
