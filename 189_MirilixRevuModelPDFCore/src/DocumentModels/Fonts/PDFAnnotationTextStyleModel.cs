/*
 * Exposes the default text styling of an annotation's rich text (font, size, color, bold, italic,
 * strike-through, underline, subscript, superscript) as nullable properties. Getters read the
 * defaults straight from AnnotationMarkup.RichText. Each setter ignores null or unchanged values,
 * opens an edit on the wrapping PDFAnnotationMarkupModel named after the property, applies the
 * value with RichText.SetStyle and calls ReformatMeasure so the annotation is laid out again, then
 * closes the edit in a finally block. The markup model given to the constructor must be a
 * PDFAnnotationMarkupModel, because every member reaches the annotation through that cast.
 */
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Text;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;
using Mirilix.Core.Logger;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Fonts;
using DradeZa.Fonts.RichText;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts
{
    public class PDFAnnotationTextStyleModel : BasePDFModel, ITextStyleModel
    {
        /// <summary>
        /// Held as the interface and cast on each access through AnnotationMarkupModel.
        /// </summary>
        private IAnnotationMarkupModel _annotationMarkupModel;

        internal PDFAnnotationTextStyleModel(IAnnotationMarkupModel pAnnotationMarkupModel)
        {
            _annotationMarkupModel = pAnnotationMarkupModel; 
        }

        protected AnnotationMarkup AnnotationMarkup => AnnotationMarkupModel.AnnotationMarkup;

        /// <summary>
        /// The `as` cast yields null for any other IAnnotationMarkupModel implementation, and
        /// AnnotationMarkup then fails with a NullReferenceException.
        /// </summary>
        internal PDFAnnotationMarkupModel AnnotationMarkupModel => _annotationMarkupModel as PDFAnnotationMarkupModel;

        /// <summary>
        /// Re-raises the given property name through NotifyPropertyChanged inherited from
        /// BasePDFModel, so listeners bound to this style model see changes raised on the source.
        /// </summary>
        public void OnSourcePropertyChanged(string propertyName)
        {
            NotifyPropertyChanged(propertyName);
        }
                
        public IFontItem FontItem
        {
            get
            {
                // A PDFFontItem result is passed through PDFFactory.Worker.GetFontItem before it
                // is returned, and any other font item is returned unchanged.
                var fontItem = AnnotationMarkup.RichText.GetDefaultFontItem(true);
                if( fontItem is PDFFontItem )
                {
                    return PDFFactory.Worker.GetFontItem(fontItem as PDFFontItem);
                }
                return fontItem;
            }

            set
            {
                var currentValue = FontItem;

                // Besides null and the same instance, a font whose FamilyName equals the current
                // one is ignored. Picking another face of the same family is therefore a no-op
                // here, and weight and slant are changed only through IsBold and IsItalic.
                if (value == null || currentValue == value || (currentValue != null && value != null && FontItem.FamilyName == value.FamilyName))
                    return;
                
                // StartEdit sits inside the try, so EndEdit with the same name runs even when
                // SetStyle or ReformatMeasure throws.
                try
                {
                    AnnotationMarkupModel.StartEdit("FontItem");
                    AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, value);
                    AnnotationMarkup.ReformatMeasure(false, false);
                }
                finally
                {
                    AnnotationMarkupModel.EndEdit("FontItem");
                }
            }
        }

        public float? Size
        {
            get { return AnnotationMarkup.RichText.DefaultFontSize; }

            set
            {
                if (value == null || value == Size)
                    return;

                try
                {
                    // The value is normalized by RichTextHelper.GetValidFontSize before it is
                    // stored, so a later read of Size can differ from the value that was assigned.
                    float size = RichTextHelper.GetValidFontSize(value.Value);

                    AnnotationMarkupModel.StartEdit("Size");
                    AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, size);
                    AnnotationMarkup.ReformatMeasure(false, false);
                }
                finally
                {
                    AnnotationMarkupModel.EndEdit("Size");

                    // Runs after the edit is closed, even if applying the size threw. For a
                    // free-text annotation in a temporary document that has a Cloud9Friend, it
                    // refreshes that link through UpdateCloud9Start.
                    if( AnnotationMarkup.Document.IsTemp && AnnotationMarkup is AnnotationFreeText )
                    {
                        AnnotationFreeText freeText = AnnotationMarkup as AnnotationFreeText;
                        if( freeText.Cloud9Friend != null )
                        {
                            freeText.UpdateCloud9Start();
                        }
                    }
                }
            }
        }

        public BBColor? Color
        {
            get { return AnnotationMarkup.RichText.DefaultColor; }

            set
            {
                if (value == null || value == Color)
                    return;

                // While the annotation reports HasSessionStateHistoryColor, color assignments are
                // silently dropped.
                if (AnnotationMarkup.HasSessionStateHistoryColor)
                    return;

                try
                {
                    AnnotationMarkupModel.StartEdit("Color");
                    AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, value.Value);
                    AnnotationMarkup.ReformatMeasure(false, false);
                }
                finally
                {
                    AnnotationMarkupModel.EndEdit("Color");
                }
            }
        }

        public bool? IsBold
        {
            // Derived from the Bold flag of DefaultFontStyle, so a read never returns null even
            // though the type allows it.
            get { return AnnotationMarkup.RichText.DefaultFontStyle.HasFlag(Standard14.FontStyleEnu.Bold); }

            set
            {
                if (value == null || value == IsBold)
                    return;

                try
                {
                    AnnotationMarkupModel.StartEdit("IsBold");

                    // Read-modify-write on the flag set keeps the other style bits. For example,
                    // Bold|Italic with IsBold set to false becomes Italic alone, and then a single
                    // FontStyle SetStyle call is made.
                    Standard14.FontStyleEnu fontStyle = AnnotationMarkup.RichText.DefaultFontStyle;

                    if (value.Value)
                        fontStyle |= Standard14.FontStyleEnu.Bold;
                    else
                        fontStyle &= ~Standard14.FontStyleEnu.Bold;

                    AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, fontStyle);
                    AnnotationMarkup.ReformatMeasure(false, false);
                }
                finally
                {
                    AnnotationMarkupModel.EndEdit("IsBold");
                }
            }
        }

        public bool? IsItalic
        {
            get { return AnnotationMarkup.RichText.DefaultFontStyle.HasFlag(Standard14.FontStyleEnu.Italic); }

            set
            {
                if (value == null || value == IsItalic)
                    return;

                try
                {
                    AnnotationMarkupModel.StartEdit("IsItalic");

                    // Same flag update as IsBold, with the Italic bit. Setting IsItalic to true on
                    // a Bold style gives Bold|Italic.
                    Standard14.FontStyleEnu fontStyle = AnnotationMarkup.RichText.DefaultFontStyle;

                    if (value.Value)
                        fontStyle |= Standard14.FontStyleEnu.Italic;
                    else
                        fontStyle &= ~Standard14.FontStyleEnu.Italic;

                    AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, fontStyle);
                    AnnotationMarkup.ReformatMeasure(false, false);
                }
                finally
                {
                    AnnotationMarkupModel.EndEdit("IsItalic");
                }
            }
        }

        public bool? IsStrikeThrough
        {
            get { return AnnotationMarkup.RichText.DefaultStrikeThrough; }

            set
            {
                if (value == null || value == IsStrikeThrough)
                    return;

                try
                {
                    AnnotationMarkupModel.StartEdit("IsStrikeThrough");
                    AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.StrikeThrough, value.Value);
                    AnnotationMarkup.ReformatMeasure(false, false);
                }
                finally
                {
                    AnnotationMarkupModel.EndEdit("IsStrikeThrough");
                }
            }
        }

        public bool? IsUnderline
        {
            get { return AnnotationMarkup.RichText.DefaultUnderline; }

            set
            {
                if (value == null || value == IsUnderline)
                    return;

                try
                {
                    AnnotationMarkupModel.StartEdit("IsUnderline");
                    AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, value.Value);
                    AnnotationMarkup.ReformatMeasure(false, false);
                }
                finally
                {
                    AnnotationMarkupModel.EndEdit("IsUnderline");
                }
            }
        }

        public bool? IsSubscript
        {
            get { return AnnotationMarkup.RichText.DefaultSubscript; }

            set
            {
                if (value == null || value == IsSubscript)
                    return;

                try
                {
                    AnnotationMarkupModel.StartEdit("IsSubscript");
                    // Subscript and superscript are set independently here, and neither setter
                    // clears the other.
                    AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Subscript, value.Value);
                    AnnotationMarkup.ReformatMeasure(false, false);
                }
                finally
                {
                    AnnotationMarkupModel.EndEdit("IsSubscript");
                }
            }
        }

        public bool? IsSuperScript
        {
            get { return AnnotationMarkup.RichText.DefaultSuperscript; }

            set
            {
                if (value == null || value == IsSuperScript)
                    return;

                try
                {
                    AnnotationMarkupModel.StartEdit("IsSuperScript");
                    AnnotationMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Superscript, value.Value);
                    AnnotationMarkup.ReformatMeasure(false, false);
                }
                finally
                {
                    AnnotationMarkupModel.EndEdit("IsSuperScript");
                }
            }
        }

        /// <summary>
        /// Mirrors CanEditContents, but none of the setters in this class check it.
        /// </summary>
        public bool IsEditable => AnnotationMarkup.CanEditContents;
    }
}
