/*
 * Exposes an ink annotation's color, opacity, border width and a Highlight flag through the markup
 * model. Each setter compares with the current value first and wraps the write in
 * StartEdit/EndEdit. Highlight is stored as the annotation's blend mode: Multiply for true, Normal
 * for false.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using System;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    using PDF = DradeZa;

    public class PDFAnnotationInkModel : PDFAnnotationMarkupModel, IAnnotationInkModel
    {
        public PDFAnnotationInkModel(PDF.Annotations.AnnotationInk pAnnotationInk) : base(pAnnotationInk)
        {
            _annotation = pAnnotationInk;
        }

        private PDF.Annotations.AnnotationInk Annotation => _annotation as PDF.Annotations.AnnotationInk;
        public BBColor LineColor
        {
            get => Annotation.Color;
            set
            {
                if (!value.Equals(LineColor))
                {
                    StartEdit();
                    Annotation.Color = value;
                    EndEdit();
                }
            }
        }
        public float LineOpacity
        {
            get => Annotation.Opacity;
            set
            {
                // Compares the raw float directly, so only an exact match skips the edit cycle.
                if (Annotation.Opacity != value)
                {
                    StartEdit();
                    Annotation.Opacity = value;
                    EndEdit();
                }
            }
        }
        public float LineWeight
        {
            get => Annotation.BorderWidth;
            set
            {
                if (Annotation.BorderWidth != value)
                {
                    StartEdit();
                    Annotation.BorderWidth = value;
                    EndEdit();
                }
            }
        }
        public bool Highlight
        {
            // Only Multiply reads as true; any other blend mode reads as false.
            get => Annotation.BlendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply;
            set
            {
                // Because the check goes through the getter, setting false while the blend mode is
                // some non-Multiply mode other than Normal changes nothing. That mode is kept
                // rather than reset to Normal.
                if (Highlight != value)
                {
                    StartEdit();
                    Annotation.BlendMode = value ? Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply : Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
                    EndEdit();
                }
            }
        }

        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Ink;
    }
}
