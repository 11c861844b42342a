namespace DradeZa
{
    public partial class Documents
    {
        /// <summary>
        /// Raised when a page's spaces were reloaded from the file, so views redraw them.
        /// </summary>
        public event HandlerDocument OnSpacesRebuild;

        public void DoSpacesRebuild(Document pDocument)
        {
            var oHandler = OnSpacesRebuild;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }
    }
}
