namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    /// Request type for rendering the PDF
    /// </summary>
    public enum RenderRequestType
    {
        /// <summary>
        /// Only render the markups.
        /// </summary>
        Markups,
        /// <summary>
        /// Render the document in its edit state on the document view
        /// </summary>
        DocumentView,
        /// <summary>
        /// Render a preview of the document (not used anymore).
        /// </summary>
        DocumentViewRealTime,
        /// <summary>
        /// Render the document in its edit state on the thumbnail view
        /// </summary>
        ThumbnailView,

        /// <summary>
        /// Background pressure load thumbnail. Also used on Mobile.
        /// </summary>
        Thumbnail,
        /// <summary>
        /// Unused behavior, left over from Floorplan
        /// </summary>
        ToolChest,
        /// <summary>
        /// Render the document on a background thread without firing the OnPageRendered event.
        /// Used to check how long the rendering will take.
        /// </summary>
        BackgroundPageLoad,
        /// <summary>
        /// Render a whole page into an image of its own, kept to show while the view is panned.
        /// </summary>
        PageThumbnail
    }
}
