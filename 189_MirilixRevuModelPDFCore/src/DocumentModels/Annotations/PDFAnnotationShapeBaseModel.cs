using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// Abstract base class for shape annotations (<see cref="IAnnotationShapeBaseModel"/>).
	/// </summary>
	public abstract class PDFAnnotationShapeBaseModel : PDFAnnotationMarkupModel, IAnnotationShapeBaseModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFAnnotationShapeBaseModel"/> class, instantiated with the corresponding PDF annotation.
		/// </summary>
		/// <param name = "pAnnotationShapeBase">The PDF annotation used for source data.</param>
		protected PDFAnnotationShapeBaseModel(AnnotationShapeBase pAnnotationShapeBase)
			: base(pAnnotationShapeBase)
		{
		}
	}
}
