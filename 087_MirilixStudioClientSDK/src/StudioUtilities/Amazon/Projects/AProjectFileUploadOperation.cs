using System;
using System.IO;
using System.Threading.Tasks;

using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;

namespace Mirilix.Studio.Client.SDK.StudioUtilities.Amazon.Projects
{
    
    /// <summary>
    /// Project File Upload Operation
    /// </summary>
    public abstract class AProjectFileUploadOperation : IProjectFileUploadOperation
    {
        /// <summary>
        /// Occurs when [upload progress event].
        /// </summary>
        public abstract event EventHandler<TransferEventArgs> UploadProgressEvent;

        /// <summary>
        /// Upload the document
        /// </summary>
        /// <param name="inputStream">The input stream to upload to the server.</param>
        /// <returns>
        /// Transfer Result.
        /// </returns>
        public abstract Task<ProjectDocumentUploadResult> Upload(Stream inputStream);
    }
}
