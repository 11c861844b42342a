using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// PDF model to represent an object of type <see cref="IAnnotationSketchEllipseModel"/>.
	/// </summary>
	public class PDFAnnotationSketchEllipseModel : PDFAnnotationMeasureAreaModel, IAnnotationSketchEllipseModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFAnnotationSketchEllipseModel"/> class, instantiated with the corresponding PDF annotation.
		/// </summary>
		/// <param name = "pAreaMeasurement">The PDF annotation used for source data.</param>
		public PDFAnnotationSketchEllipseModel(AnnotationMeasureArea pAreaMeasurement)
			: base(pAreaMeasurement)
		{
		}

		/// <summary>
		/// Gets the supported caption types for this annotation.
		/// </summary>
		public override MeasurementTypesEnu SupportedCaptionTypes
		{
			// Flags combined with bitwise OR; callers test membership with a mask. Adding or
			// removing a flag here changes only ellipse captions, since polygon and rectangle
			// repeat the same set separately.
			get { return MeasurementTypesEnu.Area | MeasurementTypesEnu.SectionArea | MeasurementTypesEnu.Diameter | MeasurementTypesEnu.Elevation | MeasurementTypesEnu.Perimeter | MeasurementTypesEnu.Slope | MeasurementTypesEnu.Volume | MeasurementTypesEnu.Custom; }
		}

		/// <summary>
		/// Gets the annotation type.
		/// </summary>
		public override AnnotationTypeEnum AnnotationType
		{
			// Ellipse shares the area measurement base with polygon and rectangle; this value
			// alone tells them apart.
			get { return AnnotationTypeEnum.SketchToScaleEllipse; }
		}
	}
}
