namespace DradeZa
{
    public partial class Documents
    {
        /// <summary>
        /// Raised when a document's custom columns were changed, so lists and models showing them reload.
        /// </summary>
        public event HandlerDocument OnDocumentCustomColumnsUpdated;

        /// <summary>
        /// Raised when the Studio project state of a document changed (its permissions and security follow it).
        /// </summary>
        public event HandlerDocument OnUpdatedProjectDocumentState;

        public void DoDocumentCustomColumnsUpdated(Document pDocument)
        {
            var oHandler = OnDocumentCustomColumnsUpdated;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void UpdatedProjectDocumentState(Document pDocument)
        {
            var oHandler = OnUpdatedProjectDocumentState;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }
    }
}
