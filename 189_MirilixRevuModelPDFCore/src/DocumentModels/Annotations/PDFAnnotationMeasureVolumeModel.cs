/*
 * Adds volume-specific options to the area measurement model and reports volume as its annotation
 * type. Setters write to the area annotation inside the base StartEdit/EndEdit bracket. Precision
 * is read from the annotation's measure with the volume precision type.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Types.Core.Measurements;
using Mirilix.Revu.Model.PDF.Core.Measurements;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	public class PDFAnnotationMeasureVolumeModel : PDFAnnotationMeasureAreaBaseModel, IAnnotationMeasureVolumeModel
	{
		public PDFAnnotationMeasureVolumeModel(AnnotationMeasureArea pVolumeMeasurement) : base(pVolumeMeasurement) { }

		public bool ShowCentroid
		{
			get { return AreaMeasurement.ShowCentroid; }
			// This setter has no equality check, so even an unchanged value opens an edit and
			// reformats the measure.
			set
			{
				StartEdit();
				AreaMeasurement.ShowCentroid = value;
				AreaMeasurement.ReformatMeasure(false, false);
				EndEdit();
			}
		}

		public bool ShowSegments
		{
			get { return AreaMeasurement.ShowSegmentValues; }
			set
			{
				// Segment and alignment flags skip the edit when unchanged and do not reformat the
				// measure.
				if (AreaMeasurement.ShowSegmentValues != value)
				{
					StartEdit();
					AreaMeasurement.ShowSegmentValues = value;
					EndEdit();
				}
			}
		}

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

		public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Volume;

		public APrecision Precision
		{
			get
			{
				var measure = AreaMeasurement.GetAnnotationMeasure();
				// Uses the volume precision type, where the radius model uses distance.
				return MeasureScaleHelper.TranslateMeasurePrecisionToAPrecision(measure, PrecisionType.Volume);
			}
		}
	}
}
