/*
 * Wraps a strike-out annotation and adds nothing to the text markup base except reporting its type
 * as StrikeOut.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF StrikeOut Annotation Model
    /// </summary>
    public class PDFAnnotationStrikeOutModel : PDFAnnotationTextMarkupModel, IAnnotationStrikeOutModel
    {
        #region Ctor

        /// <summary>
        /// The annotation is passed straight to the base, and this class keeps no state of its own.
        /// </summary>
        public PDFAnnotationStrikeOutModel(AnnotationStrikeOut pAnnotationStrikeOut) :
            base(pAnnotationStrikeOut)
        {
        }

        #endregion Ctor

        #region IAnnotationTextMarkupModel implementation

        #region IAnnotationMarkupModel implementation

        /// <summary>
        /// This override is the only thing that separates this model from other text markup models.
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.StrikeOut;

        #endregion IAnnotationMarkupModel implementation

        #endregion IAnnotationTextMarkupModel implementation
    }
}
