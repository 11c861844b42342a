/*
 * Represents a 3D view that is waiting to be uploaded to the server. It counts as ready only once
 * its session document is no longer pending. Upload then fetches the view's blob through the
 * supplied function and sends it with the view's name, page index and annotation reference.
 * Finally it announces the server-assigned ID over the realtime connection.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    public class PendingView : PendingItem
    {
        readonly Func<SessionViewId, Task<byte[]>> GetViewBlob;

        public PendingView( PendingViewData data, Func<SessionViewId, Task<byte[]>> getViewBlobFunc )
        {
            this.data = data;
            GetViewBlob = getViewBlobFunc;
        }

        public override PendingItemContent data
        {
            get => base.data;
            set
            {
                // A null value also fails this check, so the constructor throws for null data as
                // well.
                if ( !(value is PendingViewData) )
                    throw new ArgumentException( "PendingView data must be PendingViewData" );

                base.data = value;
            }
        }

        public SessionViewId viewId
        {
            get
            {
                // The ID is rebuilt on every read: a Dto ID of 0 maps to -1, and the item's own
                // Guid marks it as pending.
                var viewId = new SessionViewId( ViewData.SessionDocumentId, ViewData.Dto.ID != 0 ? ViewData.Dto.ID : -1 );
                viewId.SetPending( id.Guid );
                return viewId;
            }
        }

        public override bool Ready => !ViewData.SessionDocumentId.IsPending;
        public PendingViewData ViewData => data as PendingViewData;

        public override string Message => string.Format( CoreLoc.Translated.Pending3DViewMessage, ViewData.Dto.Name );
        protected override async Task Upload( IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken )
        {
            var blob = await GetViewBlob( viewId );

            var serverId = await connection.UploadView( viewId.document, new ThreeDViewCreateDto()
            {
                AnnotationXRef = ViewData.Dto.AnnotationXRef,
                PageIndex = ViewData.Dto.PageIndex,
                ViewName = ViewData.Dto.Name,
            }, blob );

            var uploadedViewId = viewId;
            // The server's annotation ID replaces the pending state before other participants are
            // notified.
            uploadedViewId.SetNonPending( serverId.AnnotationID );
            realtimeConnection.Notify3DView( uploadedViewId, ViewData.Dto, connection.UserInfo.SessionUserID );
        }
        /// <summary>
        /// The DTO carries the pending upload Guid, which ties it to this item.
        /// </summary>
        public ThreeDViewDto GetDto() => new PendingViewDto( ViewData.Dto, viewId.PendingUploadGuid );
    }
}
