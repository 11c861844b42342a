using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Represents an object to handle failed uploaded processes
    /// </summary>
    public interface IFailedUploadHandler
    {
        /// <summary>
        /// Tells the application what to do when an upload has failed. This should be implemeted natively
        /// </summary>
        /// <param name="item">The item that failed</param>
        /// <returns>The process to use</returns>
        Task<FailedUploadProcessEnum> UploadFailed(PendingItem item);
    }
}
