using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// PDF model to represent an object of type <see cref="IAnnotationSketchPolygonModel"/>.
	/// </summary>
	public class PDFAnnotationSketchPolygonModel : PDFAnnotationMeasureAreaModel, IAnnotationSketchPolygonModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFAnnotationSketchPolygonModel"/> class, instantiated with the corresponding PDF annotation.
		/// </summary>
		/// <param name = "pAreaMeasurement">The PDF annotation used for source data.</param>
		public PDFAnnotationSketchPolygonModel(AnnotationMeasureArea pAreaMeasurement)
			: base(pAreaMeasurement)
		{
		}

		/// <summary>
		/// Gets the supported caption types for this annotation.
		/// </summary>
		public override MeasurementTypesEnu SupportedCaptionTypes
		{
			// Same flag set as ellipse and rectangle but kept in its own override, so a change
			// here affects polygon captions only and must be repeated elsewhere to stay in step.
			get { return MeasurementTypesEnu.Area | MeasurementTypesEnu.SectionArea | MeasurementTypesEnu.Diameter | MeasurementTypesEnu.Elevation | MeasurementTypesEnu.Perimeter | MeasurementTypesEnu.Slope | MeasurementTypesEnu.Volume | MeasurementTypesEnu.Custom; }
		}

		/// <summary>
		/// Gets the annotation type.
		/// </summary>
		public override AnnotationTypeEnum AnnotationType
		{
			// Polygon shares the area base with ellipse and rectangle; only this value
			// distinguishes the three.
			get { return AnnotationTypeEnum.SketchToScalePolygon; }
		}
	}
}
