/*
 * For each annotation, reports whether it is dimmed and its dim factor.
 */
using DradeZa.Annotations;

namespace DradeZa.PDFGraphics
{
	public interface IAnnotationDimInfo
	{
		bool AnnotationIsDimmed(Annotation pAnnotation);

		float AnnotationDimFactor(Annotation pAnnotation);
	}
}
