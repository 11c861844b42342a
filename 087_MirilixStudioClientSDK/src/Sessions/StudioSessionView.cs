/*
 * Wraps one document view's ID and ThreeDViewDto and fetches its blob, downloading it first when
 * the cache state requires it. The read-through properties follow info.data, so Update changes
 * what they return.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using static Mirilix.Studio.Client.SDK.Sessions.ServerState.DocumentState;
using static Mirilix.Studio.Client.SDK.Sessions.ServerState.DocumentState.DynamicContent;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    public class StudioSessionView
    {
        private readonly StudioSessionViews _views;
        public readonly SessionViewInfo info;

        public SessionViewId id => info.id;
        public ThreeDViewDto data => info.data;
        public int AnnotationXRef => data.AnnotationXRef;
        public int PageIndex => data.PageIndex;
        public int Size => data.Size;

        public StudioSessionView(StudioSessionViews views, SessionViewId id, ThreeDViewDto data)
        {
            _views = views;
            info = new SessionViewInfo(id, data);
        }
        /// <summary>
        /// Reaches the documents collection through the owning views collection's document.
        /// </summary>
        private StudioSessionDocuments documents => _views.document.documents;

        public void Update(ThreeDViewDto data)
        {
            info.data = data;
        }

        /// <summary>
        /// A non-default PendingUploadGuid skips the cache check and download and reads storage
        /// directly. Otherwise only this view is downloaded when needed, then read.
        /// </summary>
        public async Task<byte[]> GetBlob()
        {
            if (info.id.PendingUploadGuid == default)
            {
                var state = await documents.Storage.ViewStorage.GetCacheState(info);
                if (state == SessionDocumentStorage.DocumentCacheState.DownloadRequired)
                {
                    await documents.Downloader.DownloadViews(id.document,new List<SessionViewInfo>{info});
                }
            }
            var blob = await documents.Storage.ViewStorage.GetBlob(info.id);
            return blob;
        }


    }
}
