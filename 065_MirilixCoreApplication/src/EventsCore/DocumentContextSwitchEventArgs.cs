using System;
using Mirilix.Core.Framework.DocumentView;

namespace EventsCore
{
    /// <summary>
    /// The document context that became the active one when the program switched documents.
    /// </summary>
    public class DocumentContextSwitchEventArgs : EventArgs
    {
        public DocumentContextSwitchEventArgs(IDocumentContextCore pDocumentContext)
        {
            DocumentContext = pDocumentContext;
        }

        public IDocumentContextCore DocumentContext { get; }
    }
}
