/*
 * Abstract base that limits the markup model's constructor to text markup annotations and adds no
 * members.
 */
using DradeZa.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF TextMarkup Annotation Model
    /// </summary>
    public abstract class PDFAnnotationTextMarkupModel : PDFAnnotationMarkupModel
    {
        #region Ctor

        protected PDFAnnotationTextMarkupModel(AnnotationTextMarkup pAnnotationTextMarkup) :
            base(pAnnotationTextMarkup)
        {
        }

        #endregion Ctor
    }
}
