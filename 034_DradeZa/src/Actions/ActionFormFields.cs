using System;
using System.Collections.Generic;

using DradeZa.PDFTypes;

namespace DradeZa.Actions
{
    /// <summary>
    /// Base class for actions that work on form fields.
    /// </summary>
    public class ActionFormFields:AAction
    {
        /// <summary>
        /// Fields
        /// Optional
        /// An array identifying which fields to include in the submission or which to exclude, depending
        /// on the setting of the Include/Exclude flag in the Flags entry Fflags; see Table 8.69. Each element of
        /// the array is a text string (named by dictionary key V in each member of the field tree) or an indirect
        /// reference to a field dictionary. If this entry is absent, the Include/Exclude flag is ignored
        /// and all fields in the document's interactive form are submitted.
        /// </summary>
        protected const string KEY_FIELDS="Fields";

        /// <summary>
        /// Creates a new form-field action whose S entry is set to the given type name.
        /// </summary>
        internal ActionFormFields(Document pDoc,string key):
            base(pDoc,key)
        {
        }

        internal ActionFormFields(Document pDoc,PDFDictionary pDict):
            base(pDoc,pDict)
        {
        }

        /// <summary>
        /// Gets a list of field names.
        /// </summary>
        /// <returns>The array of strings.</returns>
        public List<string> GetFieldNamesLimitList()
        {
            // Without an interactive form there are no fields to match, so null is returned
            // instead of an empty list.
            Forms.AcroForm frm=m_oDoc.DocCatalog.AcroForm;
            if(frm!=null)
            {
                // The Fields entry is passed unresolved; when it is absent, the result depends on
                // how GenerateFieldList treats a null entry.
                return frm.GenerateFieldList(m_oDict[KEY_FIELDS]); 
            }

            return null;
        }
    }
}
