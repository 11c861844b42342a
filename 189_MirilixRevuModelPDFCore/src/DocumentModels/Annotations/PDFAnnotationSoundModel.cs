using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// PDF model to represent an object of type <see cref="IAnnotationSoundModel"/>.
	/// </summary>
	public class PDFAnnotationSoundModel : PDFAnnotationMarkupModel, IAnnotationSoundModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFAnnotationSoundModel"/> class, instantiated with the corresponding PDF annotation.
		/// </summary>
		public PDFAnnotationSoundModel(AnnotationSound pAnnotationSound)
			: base(pAnnotationSound)
		{
		}

		/// <summary>
		/// Gets the annotation type.
		/// </summary>
		public override AnnotationTypeEnum AnnotationType
		{
			// Wraps an AnnotationSound directly on the markup base; no sound specific members are
			// added here, only the reported type.
			get { return AnnotationTypeEnum.Sound; }
		}
	}
}
