using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces;
using System.Threading;

namespace Mirilix.Core.Interface
{
    /// <summary>
    /// Interface of the render handler for a page
    /// </summary>
    public interface IPageRenderAdapter
    {
        /// <summary>
        /// Handle to page in native code
        /// </summary>
        object PageHandle { get; }

        /// <summary>
        /// Page index in the document.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Width of the page in PDF space.
        /// </summary>
        float Width { get; }

        /// <summary>
        /// Height of the page in PDF space.
        /// </summary>
        float Height { get; }

        /// <summary>
        /// Converts from user (device) space to PDF space
        /// </summary>
        BBPointF ConvertToPDF(float x, float y);

        /// <summary>
        /// Converts from PDF space to user (device) space
        /// </summary>
        BBPointF ConvertFromPDF(float x, float y);

        /// <summary>
        /// Returns true if there is an active annotation
        /// </summary>
        bool HasActiveAnnotations { get; }

        /// <summary>
        /// Returns true if there is selectable text
        /// </summary>
        bool HasSelectedText { get; }

        /// <summary>
        /// Handler for the active annotation
        /// </summary>
        IActiveAnnotations ActiveAnnotations { get; }

        /// <summary>
        /// Returns true if there are foreground annotations
        /// </summary>
        bool HasForegroundAnnotations { get; }

        /// <summary>
        /// Subscribe to opacity change events
        /// </summary>
        void SubscribeToDrawProgressing(System.Action<bool> pageOnDrawProgressing);

        /// <summary>
        /// Unsubscribe to opacity change events
        /// </summary>
        void UnSubscribeToDrawProgressing();

        /// <summary>
        /// Load non-uniform opacity to thread
        /// </summary>
        Task LoadDrawInfo();

        /// <summary>
        /// Draws the foreground annotations
        /// </summary>
        void DrawForegroundAnnotations(IGraphicsContext graphics, BBRectangleF pdfClip, int rotation, float currentScale, float baseScale);
        
        /// <summary>
        /// Draws the background annotations
        /// </summary>
        void DrawBackgroundAnnotations(IGraphicsContext graphics, BBRectangleF pdfClip, CancellationToken cancel, int progressId, int rotation, float currentScale, float baseScale, bool drawSpaces);
        
        /// <summary>
        /// Draws the page text
        /// </summary>
        bool DrawPageContent(IGraphicsContext graphics, BBRectangleF pdfClip, CancellationToken cancel, int progressId, int rotation, float currentScale, float baseScale, bool dim);

        /// <summary>
        /// Returns true if there is a cached image
        /// </summary>
        bool HasCachedImage();

        /// <summary>
        /// Sets the cached image
        /// </summary>
        void SetCachedImage(IGraphicsSurface surface, float currentScale);

        /// <summary>
        /// Draws the cached image
        /// </summary>
        void DrawCachedImage(IGraphicsContext graphics, BBPointF offset, float currentScale, float baseScale);

        /// <summary>
        /// Gets a lock on a certain document necessary for certain write operations in the document model
        /// </summary>
        bool GetDocumentDrawLockIfNecessary();

        /// <summary>
        /// Tries to get a lock on a certain document necessary for certain write operations in the document model
        /// </summary>
        bool TryGetDocumentDrawLockIfNecessary(out bool canContinue);

        /// <summary>
        /// Releases a lock taken from <see cref="TryGetDocumentDrawLockIfNecessary"/> if <paramref name="gotLock"/> is true. 
        /// </summary>
        void ReleaseDocumentDrawLock(bool gotLock);
    }
}
