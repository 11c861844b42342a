/*
 * Builds transfer operations for a project file: download, upload and check-in, each bound to the
 * IStudioWebService passed in. A revision download takes the project and an IProjectFileRevision
 * instead of a file.
 */
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Transfers;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
  public interface IOperationFactory
  {
    IDownloadOperation GetDownloadOperation (IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService);
    IDownloadOperation GetRevisionDownloadOperation (IStudioProject pProject, IProjectFileRevision pRevision, IStudioWebService pStudioWebService);
    IUploadOperation GetUploadOperation (IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService);
    ICheckInOperation GetCheckInOperation (IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService);
  }
}
