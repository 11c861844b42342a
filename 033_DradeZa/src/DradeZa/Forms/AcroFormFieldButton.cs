/*
 * Abstract base for button-type form fields that adds nothing beyond AcroFormField.
 */
namespace DradeZa.Forms
{
    using DradeZa;

    public abstract class AcroFormFieldButton : AcroFormField
    {
        /// <summary>
        /// Being internal, this constructor lets only this assembly derive from the class; it
        /// forwards every argument unchanged.
        /// </summary>
        internal AcroFormFieldButton(Document pDoc, AcroForm pAcroForm, PDFTypes.PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum pFlags) : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
        }
    }
}
