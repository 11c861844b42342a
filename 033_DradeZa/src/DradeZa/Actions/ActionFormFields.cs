/*
 * Reads the action's Fields entry and resolves it through the document catalog's AcroForm into a
 * list of strings, returning null if the document has no AcroForm.
 */
using System;
using System.Collections.Generic;
using DradeZa.Forms;
namespace DradeZa.Actions
{
    public class ActionFormFields:AAction
    {
        protected const string KEY_FIELDS = "Fields";

        internal ActionFormFields(Document pDoc, string key) : base(pDoc, key) { }
        internal ActionFormFields(Document pDoc, PDFTypes.PDFDictionary pDict) : base(pDoc, pDict) { }

        public List<String> GetFieldNamesLimitList()
        {
            // The AcroForm is looked up again on every call rather than cached, so the result
            // follows the document's current form.
            AcroForm acroForm = m_oDoc.DocCatalog.AcroForm;
            if (acroForm != null)
                return acroForm.GetCurrentValueGUIDs(m_dictionary[KEY_FIELDS]);
            else
                return null;
        }
    }
}
