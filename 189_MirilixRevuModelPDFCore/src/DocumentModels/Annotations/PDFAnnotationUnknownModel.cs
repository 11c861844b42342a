/*
 * Fallback model for an annotation of any kind. It reports its type as AnnotationUnknown and
 * otherwise behaves as the base annotation model.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    public class PDFAnnotationUnknownModel : PDFAnnotationModel
    {
        public PDFAnnotationUnknownModel(Annotation pAnnotation) : base(pAnnotation)
        {

        }

        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.AnnotationUnknown;
    }
}
