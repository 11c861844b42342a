/*
 * States a project file upload can be in; Failed is the default value 0.
 */
namespace Mirilix.Studio.Client.SDK.Projects
{
	public enum ProjectUploadState
	{
		Failed,
		Queued,
		Uploading,
		Paused,
		Complete
	}
}
