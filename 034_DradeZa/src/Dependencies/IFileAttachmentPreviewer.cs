using DradeZa.PDFGraphics.Rendering;
using System.IO;

namespace DradeZa.Dependencies
{
	/// <summary>
	/// Implementing class must have a non trivial implementation of IDisposable.
	/// </summary>
	public interface IFileAttachmentPreviewer : System.IDisposable
	{
		/// <summary>
		/// The attachment stream comes back through an out parameter, separately from the preview
		/// bitmap.
		/// </summary>
		DradeZa.PDFGraphics.Rendering.PDFBitmap BuildPreview(FileAttachment pFileAttachment, out Stream pAttachmentStream);
		bool IsVideo(FileAttachment pFileAttachment);
	}
}
