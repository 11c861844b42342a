/*
 * Exposes a highlight annotation's color and opacity through the text markup model. Each setter
 * skips unchanged values and wraps the write in the base StartEdit/EndEdit pair.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using System;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    using PDF = DradeZa;

    public class PDFAnnotationHighlightModel : PDFAnnotationTextMarkupModel, IAnnotationHighlightModel
    {
        /// <summary>
        /// Yields null when the wrapped annotation is not a highlight, in which case the accessors
        /// below would fail.
        /// </summary>
        private PDF.Annotations.AnnotationHighlight SourceAnnotation => _annotation as PDF.Annotations.AnnotationHighlight;

        public PDFAnnotationHighlightModel(PDF.Annotations.AnnotationHighlight pAnnotationHighlight) : base(pAnnotationHighlight)
        {
        }

        /// <summary>
        /// Compares with Equals against the current color, so setting the same color opens no edit
        /// cycle.
        /// </summary>
        public BBColor LineColor { get => SourceAnnotation.Color; set { if (!value.Equals(LineColor)) { StartEdit(); SourceAnnotation.Color = value; EndEdit(); } } }
        /// <summary>
        /// Kept only on this object. It is never written to the annotation and never triggers an
        /// edit cycle.
        /// </summary>
        public float LineWeight { get; set; }
        public float LineOpacity { get => SourceAnnotation.Opacity; set { if (!value.Equals(LineOpacity)) { StartEdit(); SourceAnnotation.Opacity = value; EndEdit(); } } }
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.TextHighlight;
    }
}
