using Mirilix.Core.Graphics;
using DradeZa.Actions;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF Annotation Arrow Model
    /// </summary>
    public class PDFAnnotationArrowModel : PDFAnnotationLineModel, IAnnotationArrowModel
    {
        /// <summary>
        /// Constructor for PDF Annotation Arrow Model
        /// </summary>
        /// <param name="pAnnotationLine">Annotation line</param>
        public PDFAnnotationArrowModel(AnnotationLine pAnnotationLine)
            : base(pAnnotationLine)
        { }

        /// <summary>
        /// Type of annotation
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Arrow;
    }
}
