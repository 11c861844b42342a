using System.Threading;
using JetBrains.Annotations;
using Mirilix.Studio.Client.SDK.Drawings;

namespace Mirilix.Studio.Client.SDK.Providers
{
    /// <summary>
    /// This just wraps a request for a new sheet download. Used right now only
    /// in the Network Drawing Provider.
    /// When it comes time to cancel a download, you cancel the token source, and then check if the token
    /// source associated with a sheetversion Id is canceled
    /// </summary>
    public class DrawingPendingRequest
    {
        /// <summary>
        /// Both arguments are required at runtime; the NotNull attributes only inform analysis
        /// tools.
        /// </summary>
        public DrawingPendingRequest([NotNull]DownloadResponse response, [NotNull] CancellationTokenSource tokenSource)
        {
            Response = response ?? throw new System.ArgumentNullException(nameof(response));
            TokenSource = tokenSource ?? throw new System.ArgumentNullException(nameof(tokenSource));
        }

        public DownloadResponse Response { get; }
        /// <summary>
        /// Cancelling this source is how the pending download is cancelled; disposing it is left to
        /// whoever owns the request.
        /// </summary>
        public CancellationTokenSource TokenSource { get; }
    }
}
