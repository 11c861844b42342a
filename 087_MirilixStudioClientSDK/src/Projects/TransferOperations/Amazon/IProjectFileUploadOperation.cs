using Mirilix.Studio.API.Client.Model;
using System.IO;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon
{
	public interface IProjectFileUploadOperation
	{
		// Fired as the data is uploading
		event System.EventHandler<TransferEventArgs> UploadProgressEvent;

		// Handle the upload of data to the server
		// All you need to do is write out a Stream of bytes and we'll handle the rest!
		Task<ProjectDocumentUploadResult> Upload(Stream inputStream);
	}

	/// <summary>
	/// Success must be checked before Data is read, because Data is a default value on failure.
	/// </summary>
	public struct ProjectDocumentUploadResult
	{
		public bool Success;

		// This setup allows us to change what we return if needed and allows for
		// expanded capability in future releases
		public StudioProjectFileInfo Data;
	}
}
