/*
 * Downloads the stored views of a session one by one, letting the caller decide for each view
 * whether it is needed and where its bytes go. The view list is copied when the operation is
 * built, and DownloadFunc fetches the bytes for a given id.
 */
using Mirilix.Core.Utilities.Studio.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
    internal class SessionViewsDownloadOperation : ISessionViewsDownloadOperation
    {
        private readonly Func<SessionViewId, Task<byte[]>> DownloadFunc;

        private readonly IStudioLogger logger;

        private readonly List<SessionViewInfo> views;
        

        public SessionViewsDownloadOperation(IStudioLogger logger, IEnumerable<SessionViewInfo> views, Func<SessionViewId, Task<byte[]>> downloadfunc)
        {
            this.logger = logger;
            this.views = views.ToList();
            DownloadFunc = downloadfunc;
        }

  
        
        public async Task<Boolean> Download(Func<SessionViewInfo, Task<Boolean>> DownloadRequired, Func<SessionViewId, Byte[], Task<Boolean>> Save)
        {
            if (DownloadRequired == null)
            {
                throw new ArgumentNullException("DownloadRequired");
            }
            if (Save == null)
            {
                throw new ArgumentNullException("Save");
            }

            foreach (var view in this.views)
            {
                // Views whose id is still pending are skipped without asking the caller.
                if (view.id.IsPending)
                {
                    continue;
                }
                var download = await DownloadRequired(view);
                if (download)
                {
                    this.logger.Debug("Downloading a view with id " + view.id.value);
                    var data = await DownloadFunc(view.id);
                    var success = await Save(view.id, data);
                    if (!success)
                    {
                        // Stops at the first failed save: views saved before it stay saved, and
                        // later ones are not tried.
                        return false;
                    }
                }
            }

            // Also returned for an empty list or when no view needed downloading.
            return true;
        }
    }
}
