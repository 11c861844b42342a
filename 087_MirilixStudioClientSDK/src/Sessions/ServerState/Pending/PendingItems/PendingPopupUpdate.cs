/*
 * Queues a change to one markup's popup text. When enqueued, it writes the new text into the
 * locally cached markup once the markup state has finished its initial refresh. When uploaded, it
 * sends the text over the REST connection and then broadcasts it on the realtime connection. It
 * stays not ready until the target markup has a server-assigned id.
 */
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    public class PendingPopupUpdate : PendingItem, IPendingItemWithModifyTime
    {
        public PendingPopupUpdate(PendingPopupData popup)
        {
            this.data = popup;
        }

        public sealed override PendingItemContent data
        {
            get => base.data;
            set
            {
                if (!(value is PendingPopupData)) throw new ArgumentException("PendingPopup data must be PendingPopupData");
                base.data = value;
            }
        }
        public PendingPopupData popupData => data as PendingPopupData;
        public override string Message => Core.Localization.CoreLoc.Translated.StrUploadMarkupPopupUpdate;
        /// <summary>
        /// False while the markup id is still pending, that is, before the markup upload has
        /// assigned its server id.
        /// </summary>
        public override bool Ready => !popupData.markupId.IsPending;

        internal override async Task Enqueued(SessionServerState serverState)
        {
            var content = serverState.Documents.GetDynamicContentState(popupData.markupId.document);
            await content.Markups.InitialRefresh;
            // If the markup is absent from the cached state, the local copy is left untouched.
            if (!content.Markups.TryGetValue(popupData.markupId, out SessionMarkupDto markupDto)) return;
            markupDto.Popup = popupData.popup;
        }

        protected override async Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
        {
            // Cancellation is checked before each call, so a cancel that arrives after the REST
            // update skips only the realtime broadcast.
            if (uploadCancellationToken.IsCancellationRequested) return;
            await connection.UpdateMarkupPopup(popupData.markupId, popupData.popup);

            if (uploadCancellationToken.IsCancellationRequested) return;
            await realtimeConnection.SendPopupUpdate(popupData.markupId, popupData.pageIndex, popupData.popup);
        }

        public DateTime ModifyTime => popupData.ModifyTime;
    }
}
