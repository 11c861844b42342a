using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF Annotation Caret Model
    /// </summary>
    public class PDFAnnotationCaretModel : PDFAnnotationMarkupModel, IAnnotationCaretModel
    {
        #region Constructor

        /// <summary>
        /// Constructor for PDF Annotation Caret Model
        /// </summary>
        /// <param name="pAnnotationCaret">Annotation caret</param>
        public PDFAnnotationCaretModel(AnnotationCaret pAnnotationCaret)
            : base(pAnnotationCaret)
        { }

        #endregion Constructor

        #region IAnnotationCaretModel Implementation

        /// <summary>
        /// Type of annotation
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Caret;

        #endregion IAnnotationCaretModel Implementation
    }
}
