using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// PDF model to represent an object of type <see cref="IAnnotationSketchRectangleModel"/>.
	/// </summary>
	public class PDFAnnotationSketchRectangleModel : PDFAnnotationMeasureAreaModel, IAnnotationSketchRectangleModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFAnnotationSketchRectangleModel"/> class, instantiated with the corresponding PDF annotation.
		/// </summary>
		/// <param name = "pAreaMeasurement">The PDF annotation used for source data.</param>
		public PDFAnnotationSketchRectangleModel(AnnotationMeasureArea pAreaMeasurement)
			: base(pAreaMeasurement)
		{
		}

		/// <summary>
		/// Gets the supported caption types for this annotation.
		/// </summary>
		public override MeasurementTypesEnu SupportedCaptionTypes
		{
			// Same flag set as ellipse and polygon, duplicated rather than shared; editing one
			// override leaves the other two shapes' captions unchanged.
			get { return MeasurementTypesEnu.Area | MeasurementTypesEnu.SectionArea | MeasurementTypesEnu.Diameter | MeasurementTypesEnu.Elevation | MeasurementTypesEnu.Perimeter | MeasurementTypesEnu.Slope | MeasurementTypesEnu.Volume | MeasurementTypesEnu.Custom; }
		}

		/// <summary>
		/// Gets the annotation type.
		/// </summary>
		public override AnnotationTypeEnum AnnotationType
		{
			// Rectangle shares the area base with ellipse and polygon; this value is the only
			// thing that separates them.
			get { return AnnotationTypeEnum.SketchToScaleRectangle; }
		}
	}
}
