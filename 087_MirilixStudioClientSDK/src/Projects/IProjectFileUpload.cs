/*
 * A file upload that inherits Progress and Cancel from IStudioProgress, and carries its project,
 * file name, source path, ProjectUploadState, error text and a CancellationToken.
 */
using System.ComponentModel;
using System.Threading;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IProjectFileUpload : IStudioProgress, INotifyPropertyChanged
	{
		IStudioProject Project { get; }
		string FileName { get; set; }
		string SourcePath { get; set; }
		ProjectUploadState UploadState { get; set; }
		string UploadError { get; set; }
		CancellationToken Cancellation { get; }
	}
}
