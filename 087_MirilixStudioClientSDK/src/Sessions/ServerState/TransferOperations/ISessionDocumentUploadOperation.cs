/*
 * Uploads a session document from an input stream, yielding the result asynchronously, with
 * UploadProgressEvent carrying TransferEventArgs.
 */
using System.IO;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
	public interface ISessionDocumentUploadOperation
	{
		event System.EventHandler<TransferEventArgs> UploadProgressEvent;

		Task<SessionDocumentUploadResult> Upload(Stream inputStream);
	}
}
