/*
 * Wraps a 3D annotation in the PDF annotation model hierarchy. All behaviour comes from
 * PDFAnnotationModel except the reported annotation type, which is fixed to Model3D.
 */
using System;

using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using DradeZa.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF Annotation 3D model
    /// </summary>
    public class PDFAnnotation3DModel : PDFAnnotationModel, IAnnotation3DModel
    {
        /// <summary>
        /// Being internal, this constructor can be called only from this assembly; the annotation
        /// goes straight to the base model.
        /// </summary>
        internal PDFAnnotation3DModel(Annotation pAnnotation)
            : base(pAnnotation)
        { }

        /// <summary>
        /// Type of annotation
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Model3D;
    }
}
