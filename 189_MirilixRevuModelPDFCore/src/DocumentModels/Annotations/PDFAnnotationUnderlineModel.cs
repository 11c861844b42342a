/*
 * Wraps a PDF underline annotation in the text-markup model and reports its type as Underline. Its
 * only override is AnnotationType; everything else comes from the base class.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    public class PDFAnnotationUnderlineModel
        : PDFAnnotationTextMarkupModel
            , IAnnotationUnderlineModel
    {
        public PDFAnnotationUnderlineModel(AnnotationUnderline pAnnotationUnderline) : base(pAnnotationUnderline)
        {

        }

        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Underline;
    }
}
