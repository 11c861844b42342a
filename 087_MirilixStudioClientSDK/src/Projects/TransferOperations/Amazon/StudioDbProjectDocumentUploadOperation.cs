/*
 * Implements IProjectFileUploadOperation with an Upload that always throws NotSupportedException.
 * Nothing in this class raises UploadProgressEvent, so progress subscribers are never called.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon
{
    public class StudioDbProjectDocumentUploadOperation : IProjectFileUploadOperation
    {
        public event EventHandler<TransferEventArgs> UploadProgressEvent;

        public Task<ProjectDocumentUploadResult> Upload(System.IO.Stream inputStream)
        {
            throw new NotSupportedException();
        }
    }
}
