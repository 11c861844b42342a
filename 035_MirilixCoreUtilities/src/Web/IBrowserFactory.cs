/*
 * Declares a factory that builds an IWebBrowser for a URL from flags for download and Revu events
 * plus delegates that yield credentials and a progress model. It also declares an interface that
 * reads a named HTML element's value asynchronously. Last is that progress model, with settable
 * progress and message texts, a cancellation token, and a close method.
 */
using System;
using System.Net;
using System.Threading;
using Mirilix.Core.Utilities.UI.Dialogs;

namespace Mirilix.Core.Utilities.Web
{
    public interface IBrowserFactory
    {
        IWebBrowser Create(string url, bool provideDownloadEvents, bool enableRevuEvents,
            Func<NetworkCredential> funcGetCredentials, Func<IProgressNoUIViewModel> progress);
    }

    public interface IHtmlElementProvider
    {
        System.Threading.Tasks.Task<string> GetValue(string elementName);
    }

    public interface IProgressNoUIViewModel
    {
        double Progress { get; set; }
        string Message { get; set; }
        string SecondaryMessage { get; set; }
        string ProgressBarMessage { get; set; }
        CancellationToken CancellationToken { get; }

        void CloseProgress();
    }

}
