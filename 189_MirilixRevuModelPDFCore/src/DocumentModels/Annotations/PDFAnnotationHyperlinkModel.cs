/*
 * Wraps a hyperlink annotation. The type name and description come from its click action, falling
 * back to a localized "none" text and an empty string. Color and border width pass through to the
 * annotation inside edit cycles. The derived HyperlinkStyle maps border width and border style to
 * a style value and back, changing both as needed within a single edit cycle.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using System;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    using PDF = DradeZa;

    public class PDFAnnotationHyperlinkModel : PDFAnnotationModel, IAnnotationHyperlinkModel
    {
        public PDFAnnotationHyperlinkModel(PDF.Annotations.AnnotationHyperlink pAnnotationHyperlink) : base(pAnnotationHyperlink)
        {
            _annotation = pAnnotationHyperlink;
        }

        private PDF.Annotations.AnnotationHyperlink Annotation => _annotation as PDF.Annotations.AnnotationHyperlink;
        /// <summary>
        /// The localized fallback is used when there is no click action or its type text is null.
        /// </summary>
        public string TypeName => Annotation.ActionClick?.TextType ?? CoreLoc.Translated.StrBlendModeNone;
        public string Description => Annotation.ActionClick?.TextDescription ?? string.Empty;

        public BBColor LineColor { get => Annotation.Color; set { if (!value.Equals(LineColor)) { StartEdit(); Annotation.Color = value; EndEdit(); } } }
        public float LineWeight
        {
            get => Annotation.BorderWidth;
            set
            {
                if (!value.Equals(LineWeight))
                {
                    StartEdit();
                    Annotation.BorderWidth = value;
                    EndEdit();
                    // Raised after the edit because HyperlinkStyle is derived from BorderWidth, so
                    // its listeners must re-read it.
                    NotifyPropertyChanged(nameof(HyperlinkStyle));
                }
            }
        }

        public HyperlinkStyleEnum HyperlinkStyle
        {
            get
            {
                // A zero width means None whatever the border style. Border styles not listed
                // below also read as None.
                if (Annotation.BorderWidth == 0)
                    return HyperlinkStyleEnum.None;
                switch (Annotation.BorderStyle)
                {
                    case PDF.Annotations.Annotation.BorderStyleEnu.Dashed:
                        return HyperlinkStyleEnum.Dashed;
                    case PDF.Annotations.Annotation.BorderStyleEnu.Underline:
                        return HyperlinkStyleEnum.Underline;
                    case PDF.Annotations.Annotation.BorderStyleEnu.Solid:
                        return HyperlinkStyleEnum.Solid;
                    case PDF.Annotations.Annotation.BorderStyleEnu.Inset:
                        return HyperlinkStyleEnum.Inset;
                    default:
                        return HyperlinkStyleEnum.None;
                }
            }
            // The whole change runs in one StartEdit/EndEdit pair, and LineWeight nests its own
            // pair inside it. For example, going from None with width 0 to Dashed sets the width
            // to 1, then the style to Dashed with a dash pattern of 3. Choosing None only zeroes
            // the width and leaves the border style as it was.
            set
            {
                if (!value.Equals(HyperlinkStyle))
                {
                    StartEdit();
                    if (value == HyperlinkStyleEnum.None)
                        LineWeight = 0f;
                    else
                    {
                        // A non-zero width is needed, or the getter would keep reporting None
                        // after the style is set.
                        if (LineWeight == 0f)
                            LineWeight = 1f;
                        switch (value)
                        {
                            case HyperlinkStyleEnum.Dashed:
                                Annotation.BorderStyle = PDF.Annotations.Annotation.BorderStyleEnu.Dashed;
                                Annotation.BorderPattern = new[] { 3f };
                                break;
                            case HyperlinkStyleEnum.Underline:
                                // Overrides the default width of 1 with 0.01, so the getter no
                                // longer sees zero and reports Underline. The width is written
                                // directly, so no HyperlinkStyle notification comes from
                                // LineWeight here.
                                Annotation.BorderWidth = 0.01f;
                                Annotation.BorderStyle = PDF.Annotations.Annotation.BorderStyleEnu.Underline;
                                break;
                            case HyperlinkStyleEnum.Solid:
                                Annotation.BorderStyle = PDF.Annotations.Annotation.BorderStyleEnu.Solid;
                                break;
                            case HyperlinkStyleEnum.Inset:
                                Annotation.BorderStyle = PDF.Annotations.Annotation.BorderStyleEnu.Inset;
                                break;
                        }
                    }
                    EndEdit();
                }
            }
        }
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Hyperlink;
    }
}
