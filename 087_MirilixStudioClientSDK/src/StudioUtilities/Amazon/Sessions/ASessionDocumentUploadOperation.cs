using System;
using System.IO;
using System.Threading.Tasks;

using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;

namespace Mirilix.Studio.Client.SDK.StudioUtilities.Amazon.Sessions
{
    /// <summary>
    /// Session Document Upload Operation
    /// </summary>
    public abstract class ASessionDocumentUploadOperation : ISessionDocumentUploadOperation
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
        /// Task holding the upload result.
        /// </returns>
        public abstract Task<SessionDocumentUploadResult> Upload(Stream inputStream);
    }
}
