using System.Collections.Generic;
using DradeZa;

namespace Mirilix.MIP
{
    /// <summary>
    /// Stand-in for the program's protected-documents service over the vendor's information
    /// protection SDK (MIP: sensitivity labels and the rights they carry), which cannot be had here.
    /// Only the members the program calls. No protection service is reached: no label is offered,
    /// no right is granted and nothing is protected or unprotected.
    /// </summary>
    public class ProtectedDocuments
    {
        /// <summary>
        /// The service would watch the open documents for protected ones; without it there are none.
        /// </summary>
        public ProtectedDocuments(Documents pDocuments)
        {
        }

        /// <summary>
        /// Whether the signed-in user may change the protection of a document: never, as no
        /// protection service grants the right.
        /// </summary>
        public bool CanChangeProtection(Document pDocument)
        {
            return false;
        }

        /// <summary>
        /// The sensitivity labels that can be applied: none, as no protection service offers any.
        /// </summary>
        public IList<string> GetLabels()
        {
            return new List<string>();
        }

        /// <summary>
        /// Applies a sensitivity label to a document: refused, as no protection service grants it.
        /// </summary>
        public bool SetLabel(Document pDocument, string pLabel)
        {
            return false;
        }
    }
}
