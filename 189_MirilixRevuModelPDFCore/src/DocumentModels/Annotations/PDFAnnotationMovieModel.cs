/*
 * Wraps a movie annotation and reports its type as Movie; all other behaviour, such as editing and
 * layer handling, comes from the base model.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	public class PDFAnnotationMovieModel : PDFAnnotationModel, IAnnotationMovieModel
	{
		public PDFAnnotationMovieModel(AnnotationMovie pAnnotationMovie) : base(pAnnotationMovie) { }

		public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Movie;
	}
}
