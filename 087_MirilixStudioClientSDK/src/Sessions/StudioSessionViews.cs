/*
 * Mirrors a ViewState's views as StudioSessionView objects keyed by SessionViewId. The constructor
 * replays every existing entry as an Add through the same handler the live events use. It then
 * subscribes to add, remove and update events unless the document has events disabled, in which
 * case the collection keeps only the constructor's contents. Each added view also starts a
 * download of that view when a downloader is present.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using static Mirilix.Studio.Client.SDK.Sessions.ServerState.DocumentState;
using static Mirilix.Studio.Client.SDK.Sessions.ServerState.DocumentState.DynamicContent;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    public class StudioSessionViews: BindingDictionary<SessionViewId, StudioSessionView>
    {
        public readonly StudioSessionDocument document;
        private readonly SessionDocumentDownloader downloader;
        private readonly ViewState state;
        public StudioSessionViews(
            StudioSessionDocument document,
            ViewState state,
            SessionDocumentDownloader downloader)
        {
            this.document = document;
            this.state = state;
            this.downloader = downloader;
            // Replaying before subscribing means existing views go through the same Add path,
            // including the per-view download.
            foreach (var pair in state)
            {
                OnViewsChanged(this, new BindingDictionary<SessionViewId, ThreeDViewDto>.ChangeEventArgs
                {
                    ChangeEventType = BindingDictionary<SessionViewId, ThreeDViewDto>.ChangeEventType.Add,
                    key = pair.Key,
                    value = pair.Value,
                });
            }
            if (!document.EventsDisabled)
            {
                state.ItemAdded += OnViewsChanged;
                state.ItemRemoved += OnViewsChanged;
                state.ItemUpdated += OnViewsChanged;
            }
        }

        public Task InitialRefresh => state.InitialRefresh;

        /// <summary>
        /// An Add for an existing key, or an Update or Remove for a missing key, throws, so this
        /// collection must stay one-to-one with the state.
        /// </summary>
        private void OnViewsChanged(object sender, BindingDictionary<SessionViewId, ThreeDViewDto>.ChangeEventArgs e)
        {
            switch (e.ChangeEventType)
            {
                case BindingDictionary<SessionViewId, ThreeDViewDto>.ChangeEventType.Add:
                    if (ContainsKey(e.key))
                    {
                        throw new Exception("Received add for view which already exists");
                    }
                    var view = new StudioSessionView(this, e.key, e.value);
                    Add(e.key, view);
                    // The ?. allows a null downloader, and the returned task is not awaited, so
                    // the Add returns before the download ends.
                    downloader?.DownloadViews(document.Id, new List<SessionViewInfo>{view.info});
                    break;

                case BindingDictionary<SessionViewId, ThreeDViewDto>.ChangeEventType.Update:
                    if (!TryGetValue(e.key, out var existingView))
                    {
                        throw new Exception("Received an update for view that hasn't been added. Consider creating anyway?");
                    }
                    existingView.Update(e.value);
                    break;

                case BindingDictionary<SessionViewId, ThreeDViewDto>.ChangeEventType.Remove:
                    // Remove returns false when the key is absent, which leads to the throw below.
                    if (!Remove(e.key))
                    {
                        throw new Exception("Received a delete for view that hasn't been added. Consider not throwing this?");
                    }
                    break;
            }
        }
        /// <summary>
        /// Downloads every view on the document in one call, using the document's Info.
        /// </summary>
        public async Task Download() => await downloader.DownloadAllViewsOnDocument(document.Info);
    }
}
