/*
 * Abstract model base with no members of its own. Its protected constructor only passes the
 * AnnotationRectBase on to PDFAnnotationShapeBaseModel.
 */
namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

public abstract class PDFAnnotationRectBaseModel : PDFAnnotationShapeBaseModel, IAnnotationRectBaseModel
{
    /// <summary>
    /// Called via sub class.
    /// </summary>
    /// <param name="pAnnotationRectBase"></param>
    protected PDFAnnotationRectBaseModel(AnnotationRectBase pAnnotationRectBase) : base(pAnnotationRectBase)
    {
    }
}
