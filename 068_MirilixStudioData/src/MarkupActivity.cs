/*
 * Holds one user's email and a list, dma, pairing each document name with the markup action taken
 * on it.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Data
{
    public struct MarkupActivity
    {
        public string UserEmail;
        public List<DocumentMarkupActivity> dma;
        public struct DocumentMarkupActivity
        {
            public string DocumentName;
            public string Action;
        }
    }
}
