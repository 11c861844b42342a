/*
 * Declares download calls for four kinds of Studio remote item: documents, markups, markup
 * resources and views. Each kind has a path lookup, a download returning an IDownloadOperation,
 * and a bool verification.
 */
using System;
using Mirilix.Studio.Client;
using DradeZa.Remote;

namespace Mirilix.Windows.Tabs.Studio.Sessions.Services
{
    using IDownloadOperation = Mirilix.Windows.Tabs.Studio.Transfers.IDownloadOperation;

    /// <summary>
    /// Describes a contract for synchronous interactions with the Studio client on downloading.
    /// </summary>
    public interface IStudioRemoteDownloadService
    {
        String GetDownloadPathFor(StudioRemoteDocument target);
        String GetDownloadPathFor(StudioRemoteMarkup target);
        String GetDownloadPathFor(StudioRemoteMarkupResource target);
        String GetDownloadPathFor(StudioRemoteView target);

        /// <summary>
        /// Returns an operation object rather than a finished result; IDownloadOperation is the
        /// Transfers type aliased above.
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
