/*
 * Contract for downloading a session document into a caller-supplied stream, reporting progress
 * through an event and finishing with a bool.
 */
using Mirilix.Studio.API.Model;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
    public interface ISessionDocumentDownloadOperation
    {
        event EventHandler<TransferEventArgs> DownloadProgressEvent;
        Task<bool> Download(Stream outputStream);
    }
}
