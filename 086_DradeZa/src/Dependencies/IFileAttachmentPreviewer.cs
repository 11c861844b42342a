using System;
using System.IO;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// An interface for building file attachment previews.
    /// </summary>
    public interface IFileAttachmentPreviewer : IDisposable
    {
        /// <summary>
        /// Build preview bitmap for the specified file attachment, and output file attachment stream for possible further processing.
        /// </summary>
        /// <param name="pFileAttachment">The file attachment to build thumbnail for.</param>
        /// <param name="pAttachmentStream">The file attachment stream for possible further processing.</param>
        /// <returns>The thumbnail bitmap on success, or null on failure.</returns>
        /// <remarks>
        /// For file format-specific thumbnails, the caller is responsible to dispose the returned bitmap.
        /// </remarks>
        PDFBitmap BuildPreview(FileAttachment pFileAttachment, out Stream pAttachmentStream);

        /// <summary>
        /// Confirm whether the specified file attachment is video file.
        /// </summary>
        /// <param name="pFileAttachment">The file attachment.</param>
        /// <returns>True if the specified file attachment is video file, otherwise false.</returns>
        bool IsVideo(FileAttachment pFileAttachment);
    }
}
