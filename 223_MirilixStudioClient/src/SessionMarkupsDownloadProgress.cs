/*
 * Four stages valued 0 to 3, from Initial through Finished.
 */
namespace Mirilix.Studio.Client
{
    public enum SessionMarkupsDownloadProgress
    {
        Initial,
        Downloading_Session_Markups,
        Downloading_Markup_Blobs,
        Finished
    }
}
