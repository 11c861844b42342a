/*
 * Keeps a keyed, observable list of the latest published drawings of a project and starts
 * downloads for them. The list is built lazily on first access from the filing cabinet provider.
 * Update later reconciles it with a fresh query: it reuses items by drawing number, detaches the
 * ones that are gone and resets the collection in provider order. Every item gets this object as
 * parent and has its Opened event forwarded, and Update then also requests older published
 * versions as the preference mode says.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Core.Utilities.Collections;
using Mirilix.ComponentModel;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// Root collection of drawings associated with a Studio project.
    /// </summary>
    public class DrawingsViewModel : StudioItemViewModel, IDrawingsViewModel
    {
        private readonly Lazy<RangeObservableCollectionKeyed<DrawingItemViewModel>> _collection;
        private readonly IFilingCabinetProvider _cabinetProvider;
        private readonly IDrawingProvider _drawingProvider;
        private readonly IProjectDashboardPreferences Preferences;

        /// <summary>
        /// A completed task, since the icon never changes.
        /// </summary>
        private readonly INotifyTask<string> _icon = NotifyTask.FromResult("Resources/Studio/studio_drawings<theme>.svg");

        public DrawingsViewModel(IFilingCabinetProvider cabinetProvider,
                                 IDrawingProvider drawingProvider,
                                 IProjectDashboardPreferences preferences)
        {
            _cabinetProvider = cabinetProvider;
            _drawingProvider = drawingProvider;
            _collection = new Lazy<RangeObservableCollectionKeyed<DrawingItemViewModel>>(CreateItems);
            Preferences = preferences;
        }

        public override string Name => "Drawings";

        public override INotifyTask<string> Icon => _icon;

        protected RangeObservableCollectionKeyed<DrawingItemViewModel> Collection => _collection.Value;

        public IReadOnlyCollectionNotifyCollectionChanged<IDrawingItemViewModel> Items => _collection.Value;

        /// <summary>
        /// Returns the <see cref="DrawingItemViewModel"/> for <paramref name="drawingNumber"/>,
        /// or null if it doesn't exist.
        /// </summary>
        public IDrawingItemViewModel GetDrawing(string drawingNumber) => Collection.Find(drawingNumber);

        /// <summary>
        /// Begin downloading the full sheet and the thumbnail.
        /// </summary>
        private void KickOffDownloads(DrawingSheetVersionInfo info)
        {
            // The results are disposed as soon as they arrive and nothing is kept here, so these
            // calls only start the provider's work.
            _drawingProvider.GetPDFSheet(info).ContinueWith(task => task.Result?.Dispose());
            _drawingProvider.GetThumbnail(info).ContinueWith(task => task.Result?.Dispose());
        }

        public void Update()
        {
            var items = _cabinetProvider.GetLatestPublishedVersions();
            var drawingNumbers = new HashSet<string>(items.Select(p => p.DrawingNumber));

            // Remove dead items
            var deadItems = Collection
                .Where(i => !drawingNumbers.Contains(i.DrawingNumber));

            // Detach clears only the parent and the Opened subscription, so the lazy query is
            // enumerated over an unchanged Collection; the items leave the list at ResetToRange.
            // If Collection was never read, this first access builds it through CreateItems, and
            // every drawing is then found as existing.
            foreach (var deadItem in deadItems) Detach(deadItem);

            // Create / update current items
            var newItems = new List<DrawingItemViewModel>(items.Count());

            DrawingItemViewModel item;

            foreach (var drawingInfo in items)
            {
                // Items are matched by drawing number; a match keeps the same view model object in
                // the list and only gets the new info.
                if (Collection.TryGetValue(drawingInfo.DrawingNumber, out item))
                {
                    item.Info = drawingInfo;
                }
                else
                {
                    item = new DrawingItemViewModel(drawingInfo, _drawingProvider);
                    Attach(item);
                }

                newItems.Add(item);
                // Downloads are started for every current drawing, not only for new ones.
                KickOffDownloads(drawingInfo);
            }

            ((RangeObservableCollection<DrawingItemViewModel>)Collection).ResetToRange(newItems);
            UpdateOldVersionsCache(Preferences.DrawingsExplorerPreferences.DownloadOldVersionsMode);
        }

        protected virtual RangeObservableCollectionKeyed<DrawingItemViewModel> CreateItems()
        {
            // Does the same work as the create branch of Update, run once by the Lazy on first
            // access; it does not request old versions.
            var items = _cabinetProvider.GetLatestPublishedVersions();
            var collection = new List<DrawingItemViewModel>(items.Count());

            foreach (var drawingInfo in items)
            {
                var item = new DrawingItemViewModel(drawingInfo, _drawingProvider);
                Attach(item);
                collection.Add(item);
                KickOffDownloads(drawingInfo);
            }

            return new RangeObservableCollectionKeyed<DrawingItemViewModel>(collection);
        }

        protected void Attach(DrawingItemViewModel item)
        {
            item.Parent = this;
            item.Opened += OnItemOpened;
        }

        protected void Detach(DrawingItemViewModel item)
        {
            item.Parent = null;
            item.Opened -= OnItemOpened;
        }

        /// <summary>
        /// Re-raises an item's Opened event from this collection, so listeners subscribe once here
        /// rather than on every item.
        /// </summary>
        protected virtual void OnItemOpened(object sender, StudioItemEventArgs e) => RaiseOpened(e);

        /// <summary>
        /// Downloads the old versions of the drawings based on the caching mode
        /// </summary>
        protected void UpdateOldVersionsCache(DownloadOldVersionMode cacheMode)
        {
            var activeVersions = _cabinetProvider.GetAllActivePublishedVersions();

            // Groups every active published version by drawing number: the first version of a
            // drawing starts a new list and later ones are appended to it.
            var allActivePublishedVersion = new Dictionary<string, List<DrawingSheetVersionInfo>>();

            //Create a dictionary of all active published verions for each drawing
            foreach (var drawing in activeVersions)
            {
                var activeSheet = new List<DrawingSheetVersionInfo>();

                if (allActivePublishedVersion.ContainsKey(drawing.DrawingNumber) && allActivePublishedVersion[drawing.DrawingNumber] != null)
                    activeSheet = allActivePublishedVersion[drawing.DrawingNumber];

                activeSheet.Add(drawing);

                allActivePublishedVersion[drawing.DrawingNumber] = activeSheet;
            }

            //For each drawing number, order the active published versions in descending order and
            //begin downloading the full sheet of the older versions based on the caching mode
            foreach (var pair in allActivePublishedVersion)
            {
                // Versions are ordered newest first. In RecentVersion mode the loop breaks when
                // counter reaches 3, so for versions 5, 4, 3, 2 only 4 and 3 are requested. Any
                // other mode requests every version below the newest.
                var allActivePublishedVersionSorted = pair.Value.OrderByDescending(f => f.PublishVersion).ToList();
                int counter = 0;

                foreach (var dr in allActivePublishedVersionSorted)
                {
                    if (counter == 0) //Skip the first result as it has already been downloaded before
                    {
                        counter++;
                        continue;
                    }

                    if (cacheMode == DownloadOldVersionMode.RecentVersion && counter > 2) //Allow only 2 results in recent version mode
                    {
                        break;
                    }

                    // Each request gets a default CancellationToken, which cannot be cancelled,
                    // and the returned object is disposed on arrival.
                    _drawingProvider.GetPDFSheetOldVersion(dr, new CancellationToken()).ContinueWith(task => task.Result?.Dispose());
                    counter++;
                }

            }
        }
    }
}
