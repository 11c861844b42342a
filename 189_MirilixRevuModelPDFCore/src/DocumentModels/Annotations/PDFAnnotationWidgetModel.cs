/*
 * Wraps a PDF widget annotation in the general annotation model, exposes it through the widget
 * interface and reports its type as Widget. It adds no other members.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    public class PDFAnnotationWidgetModel 
        : PDFAnnotationModel
        , IAnnotationWidgetModel
    {
        public PDFAnnotationWidgetModel(AnnotationWidget pAnnotationWidget) : base(pAnnotationWidget)
        {

        }

        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Widget;
    }
}
