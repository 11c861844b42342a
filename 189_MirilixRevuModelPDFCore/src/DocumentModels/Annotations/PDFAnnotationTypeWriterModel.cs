/*
 * Wraps a free text annotation and reports it as the Typewriter type; all other behaviour comes
 * from the free text base model.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    public class PDFAnnotationTypeWriterModel : PDFAnnotationFreeTextModel, IAnnotationTypeWriterModel
    {
        #region Ctor

        /// <summary>
        /// Any AnnotationFreeText is accepted and passed to the base unchanged.
        /// </summary>
        public PDFAnnotationTypeWriterModel(AnnotationFreeText pAnnotationFreeText) : base(pAnnotationFreeText)
        {
        }

        #endregion Ctor

        #region IAnnotationFreeTextModel implementation

        #region IAnnotationBaseModel implementation

        /// <summary>
        /// Only the reported type differs from the base free text model.
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Typewriter;

        #endregion IAnnotationBaseModel implementation

        #endregion IAnnotationFreeTextModel implementation
    }
}
