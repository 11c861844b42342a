/*
 * Holds one user's email and a list, dmsa, of document names with the status action taken on each.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Data
{
    public struct MarkupStatusChange
    {
        public string UserEmail;
        public List<DocumentStatusAction> dmsa;
        public struct DocumentStatusAction
        {
            public string DocumentName;
            public string Action;
        }
    }
}
