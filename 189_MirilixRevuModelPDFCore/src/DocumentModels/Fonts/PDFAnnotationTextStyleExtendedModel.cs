/*
 * Exposes four nullable layout settings of an annotation's rich text on top of the base text style
 * model: margin, line height, horizontal justification and vertical alignment. Each getter reads
 * the value straight from the markup's RichText or its Body. Each setter ignores null or an
 * unchanged value, opens an edit on the annotation markup model named after the property, applies
 * the value, and calls ReformatMeasure so the annotation is laid out again. EndEdit sits in a
 * finally block, so it runs even when applying the value or reformatting throws.
 */
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts
{
    /// <summary>
    /// PDF implementation for <see cref="ITextStyleExtendedModel"/>
    /// </summary>
    public class PDFAnnotationTextStyleExtendedModel : PDFAnnotationTextStyleModel, ITextStyleExtendedModel
    {
        internal PDFAnnotationTextStyleExtendedModel(IAnnotationMarkupModel pAnnotationMarkupModel)
            : base(pAnnotationMarkupModel)
        {
        }

        /// <summary>
        /// Margins
        /// </summary>
        public float? Margin
        {
            // Reads DefaultMargin of the rich text; the setter compares against this value to skip
            // edits that would change nothing.
            get => this.AnnotationMarkup.RichText.DefaultMargin;

            set
            {
                // Null means "no change requested" here, not "clear": assigning null leaves the
                // current margin in place and opens no edit.
                if (value == null || value == this.Margin)
                {
                    return;
                }

                try
                {
                    this.AnnotationMarkupModel.StartEdit(nameof(this.Margin));

                    // Unlike LineHeight and Justification, the margin is written directly on the
                    // rich text Body rather than through SetStyle.
                    this.AnnotationMarkup.RichText.Body.Margin = value.Value;

                    AnnotationMarkup.ReformatMeasure();
                }
                finally
                {
                    this.AnnotationMarkupModel.EndEdit(nameof(this.Margin));

                    // This runs inside finally, after the edit is closed, so it also runs if the
                    // edit threw; only temporary documents holding a free-text annotation with a
                    // non-null Cloud9Friend get UpdateCloud9Start.
                    if (AnnotationMarkup.Document.IsTemp)
                    {
                        if (AnnotationMarkup is AnnotationFreeText lFreeText && lFreeText.Cloud9Friend != null)
                        {
                            lFreeText.UpdateCloud9Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Difference between each line in the text
        /// </summary>
        public float? LineHeight
        {
            get => this.AnnotationMarkup.RichText.DefaultLineHeight;

            set
            {
                if (value == null || value == this.LineHeight)
                {
                    return;
                }

                try
                {
                    this.AnnotationMarkupModel.StartEdit(nameof(this.LineHeight));

                    // Line height goes through SetStyle with the LineHeight selector, while the
                    // getter reads DefaultLineHeight.
                    this.AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, value.Value);

                    this.AnnotationMarkup.ReformatMeasure();
                }
                finally
                {
                    this.AnnotationMarkupModel.EndEdit(nameof(this.LineHeight));
                }
            }
        }

        /// <summary>
        /// Justification
        /// </summary>
        public Types.Core.Enums.HorizontalAlignmentEnum? Justification
        {
            get => this.AnnotationMarkup.RichText.DefaultJustification;

            set
            {
                if (value == null || value == this.Justification)
                {
                    return;
                }

                try
                {
                    this.AnnotationMarkupModel.StartEdit(nameof(this.Justification));

                    this.AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, value.Value);

                    this.AnnotationMarkup.ReformatMeasure();
                }
                finally
                {
                    this.AnnotationMarkupModel.EndEdit(nameof(this.Justification));
                }
            }
        }

        /// <summary>
        /// Alignment
        /// </summary>
        public Types.Core.Enums.VerticalAlignmentEnum? VerticalAlignment
        {
            // Vertical alignment is read from and written to the same Body.VJustification field.
            get => this.AnnotationMarkup.RichText.Body.VJustification;

            set
            {
                if (value == null || value == this.VerticalAlignment)
                {
                    return;
                }

                try
                {
                    this.AnnotationMarkupModel.StartEdit(nameof(this.VerticalAlignment));

                    this.AnnotationMarkup.RichText.Body.VJustification = value.Value;

                    this.AnnotationMarkup.ReformatMeasure();
                }
                finally
                {
                    this.AnnotationMarkupModel.EndEdit(nameof(this.VerticalAlignment));
                }
            }
        }

        /// <summary>
        /// Marker for <see cref="ITextStyleExtendedModel"/>
        /// </summary>
        public bool HasTextStyleExtended => true;
    }
}
