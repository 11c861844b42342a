/*
 * Declares an asynchronous batch upload of file paths that reports progress and can be cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Drawings
{
	public interface IDrawingUploader
	{
		Task UploadFiles(string[] paths, IProgress<DrawingUploadEventArgs> progress, CancellationToken cancellationToken);
	}
}
