/*
 * Holds one user's email and name with the documents they added or removed. Each item carries the
 * document name, action and time as strings.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data
{
    public struct DocumentsAddedRemoved
    {
        public string UserEmail;
        public string UserName;
        public List<DocumentAddedRemovedItem> Documents;
        public struct DocumentAddedRemovedItem
        {
            public string DocumentName;
            public string Action;
            public string Time;
        }
    }
}
