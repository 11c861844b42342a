/*
 * Each remote studio type (document, markup, markup resource and view) gets three overloads: a
 * local download path, a download operation and a bool verification.
 */
using DradeZa.Remote;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IStudioRemoteDownloadService
    {
        string GetDownloadPathFor(StudioRemoteDocument target);
        string GetDownloadPathFor(StudioRemoteMarkup target);
        string GetDownloadPathFor(StudioRemoteMarkupResource target);
        string GetDownloadPathFor(StudioRemoteView target);

        /// <summary>
        /// Download returns an IDownloadOperation, so callers get an operation object instead of
        /// the file.
        /// </summary>
        IDownloadOperation Download(StudioRemoteDocument target);
        IDownloadOperation Download(StudioRemoteMarkup target);
        IDownloadOperation Download(StudioRemoteMarkupResource target);
        IDownloadOperation Download(StudioRemoteView target);

        bool Verify(StudioRemoteDocument target);
        bool Verify(StudioRemoteMarkup target);
        bool Verify(StudioRemoteMarkupResource target);
        bool Verify(StudioRemoteView target);
    }
}
