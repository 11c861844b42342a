/*
 * Async contract for handling an UploadErrorHandler value from StudioSessionDocuments.
 */
using static Mirilix.Studio.Client.SDK.Sessions.StudioSessionDocuments;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    public interface ILostPermissionHandler
    {
        Task HandleLostPermission(UploadErrorHandler uploadError);
    }
}
