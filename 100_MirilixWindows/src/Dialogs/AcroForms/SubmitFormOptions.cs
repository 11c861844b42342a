// SubmitFormOptions's callers are SubmitFormOptionsViewModel (beside this file), which the submit-form
// options dialog binds, and ActionsViewModel (src/Dialogs/Actions), which fills it from an
// ActionSubmitForm's URL, field list and ASubmitForm.SubmitFormFlags bits and writes it back to the
// action. It holds the target URL, the chosen and the available field names, and one switch per
// submit-form flag.
using System.Collections.Generic;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    public class SubmitFormOptions
    {
        public string URL { get; set; }

        /// <summary>The fields named in the action (included, or excluded when Exclude is set).</summary>
        public List<string> Fields { get; set; }

        /// <summary>Every field name of the document.</summary>
        public List<string> AllFields { get; set; }

        public bool Exclude { get; set; }
        public bool IncludeNoValueFields { get; set; }
        public bool ExportFormat { get; set; }
        public bool GetMethod { get; set; }
        public bool SubmitCoordinates { get; set; }
        public bool XFDF { get; set; }
        public bool IncludeAppendSave { get; set; }
        public bool IncludeAnnotations { get; set; }
        public bool SubmitPDF { get; set; }
        public bool CanonicalFormat { get; set; }
        public bool ExclNonUserAnnots { get; set; }
        public bool ExclFKey { get; set; }
        public bool EmbedForm { get; set; }
    }
}
