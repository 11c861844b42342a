/*
 * Declares a factory for the download, upload and check-in operations on a project file, plus the
 * download of a past revision. Each operation is built against the IStudioWebService that is
 * passed in.
 */
using Mirilix.Studio.Client.Transfers;

namespace Mirilix.Studio.Client.Projects.Services
{
    public interface IOperationFactory
    {
        IDownloadOperation GetDownloadOperation(IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService);

        IDownloadOperation GetRevisionDownloadOperation(IStudioProject pProject, IProjectFileRevision pRevision,
            IStudioWebService pStudioWebService);

        IUploadOperation GetUploadOperation(IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService);
        ICheckInOperation GetCheckInOperation(IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService);
    }
}
