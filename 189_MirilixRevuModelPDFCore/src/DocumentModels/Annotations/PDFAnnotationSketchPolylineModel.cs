using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// PDF model to represent an object of type <see cref="IAnnotationSketchPolylineModel"/>.
	/// </summary>
	public class PDFAnnotationSketchPolylineModel : PDFAnnotationMeasurePerimeterModel, IAnnotationSketchPolylineModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFAnnotationSketchPolylineModel"/> class, instantiated with the corresponding PDF annotation.
		/// </summary>
		/// <param name = "pPerimeterMeasurement">The PDF annotation used for source data.</param>
		public PDFAnnotationSketchPolylineModel(AnnotationMeasurePerimeter pPerimeterMeasurement)
			: base(pPerimeterMeasurement)
		{
		}

		/// <summary>
		/// Gets the annotation type.
		/// </summary>
		public override AnnotationTypeEnum AnnotationType
		{
			// Built on the perimeter measurement base, not the area one, and gives no caption set
			// override, so its supported captions come from the perimeter base class.
			get { return AnnotationTypeEnum.SketchToScalePolyline; }
		}
	}
}
