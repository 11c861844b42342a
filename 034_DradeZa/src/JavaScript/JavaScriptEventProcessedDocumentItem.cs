/*
 * Immutable record pairing one document with the refresh-document and refresh-display flags stored
 * by JavaScriptEvent.AddProcessedDocument; only the constructor sets its values.
 */
namespace DradeZa.JavaScript
{
    public class JavaScriptEventProcessedDocumentItem
    {
        public JavaScriptEventProcessedDocumentItem(Document pDocument, bool pRefreshDocument, bool pRefreshDisplay)
        {
            Document = pDocument;
            RefreshDocument = pRefreshDocument;
            RefreshDisplay = pRefreshDisplay;
        }
        public Document Document { get; private set; }
        public bool RefreshDocument { get; private set; }
        public bool RefreshDisplay { get; private set; }
    }
}
