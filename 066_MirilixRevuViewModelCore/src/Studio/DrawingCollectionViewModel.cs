#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.FilingCabinet;

#endregion Namespaces

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// Root manager for all drawings under the Studio project root.
    /// </summary>
    public class DrawingCollectionViewModel : StudioItemViewModel, IDrawingCollectionViewModel
    {
        #region Private Members

        /// <summary>
        /// Both lists are built on first access rather than in the constructor, so no provider
        /// query runs until a view reads Items or AllItems.
        /// </summary>
        private readonly Lazy<RangeObservableCollectionKeyed<DrawingItemViewModel>> _latestVersionsCollection;
        private readonly Lazy<RangeObservableCollectionKeyed<LogItemViewModel>> _allVersionsCollection;

        private readonly IFilingCabinetProvider _cabinetProvider;
        private readonly IDrawingProvider _drawingProvider;
        private readonly IProjectSettings _settings;
        private readonly INotifyTask<string> _icon = NotifyTask.FromResult("Resources/Studio/studio_drawings<theme>.svg");

        #endregion Private Members

        #region Constructors

        /// <summary>
        /// Base Drawing Collection View Model for Studio Drawings.
        /// </summary>
        /// <param name="cabinetProvider">The filing cabinet provider.</param>
        /// <param name="drawingProvider">The drawing provider.</param>
        /// <param name="settings">The ProjectSettings.</param>
        public DrawingCollectionViewModel(IFilingCabinetProvider cabinetProvider, IDrawingProvider drawingProvider, IProjectSettings settings)
        {
            _cabinetProvider = cabinetProvider;
            _drawingProvider = drawingProvider;

            // Subscribed for the life of this object; the handler only touches items already in
            // the latest-version list.
            _drawingProvider.SheetCacheUpdated += OnSheetCacheUpdated;

            // The factories read _cabinetProvider and _drawingProvider, so both must be assigned
            // before either Lazy value is first read.
            _latestVersionsCollection = new Lazy<RangeObservableCollectionKeyed<DrawingItemViewModel>>(CreateItems);
            _allVersionsCollection = new Lazy<RangeObservableCollectionKeyed<LogItemViewModel>>(CreateAllItems);
            _settings = settings;
        }

        #endregion Constructors

        #region Public Properties

        /// <inheritdoc />
        public override string Name => CoreLoc.Translated.StrDrawings;

        /// <inheritdoc />
        public override INotifyTask<string> Icon => _icon;

        /// <summary>
        /// The backing collection for the DrawingItemViewModels.
        /// </summary>
        protected RangeObservableCollectionKeyed<DrawingItemViewModel> LatestVersionCollection => _latestVersionsCollection.Value;

        /// <summary>
        /// The backing collection for the LogItemViewModels.
        /// </summary>
        protected RangeObservableCollectionKeyed<LogItemViewModel> AllVersionsCollection => _allVersionsCollection.Value;

        /// <summary>
        /// All loaded Drawings.
        /// </summary>
        public IReadOnlyCollectionNotifyCollectionChanged<IDrawingItemViewModel> Items => _latestVersionsCollection.Value;

        /// <summary>
        /// All Drawings regardless of Active status.
        /// </summary>
        /// <remarks>
        /// i.e. All Active and Deactivated Drawings loaded.
        /// </remarks>
        public IReadOnlyCollectionNotifyCollectionChanged<IDrawingItemViewModel> AllItems => _allVersionsCollection.Value;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Get a specific Drawing by drawing number.
        /// </summary>
        /// <param name="drawingNumber">Drawing number inc Rev Mark.</param>
        /// <returns>The Drawing or null if not found.</returns>
        public IDrawingItemViewModel GetDrawing(string drawingNumber)
        {
            // Only the latest-version list is searched, keyed by drawing number, so versions that
            // exist only in the all-versions list are never returned.
            return LatestVersionCollection.Find(drawingNumber);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <inheritdoc/>
        public void Update()
        {
            // Both refreshes call the provider on their own, so each list reflects the state at
            // the moment of its own query.
            UpdateLatestItems();
            UpdateAllItems();
        }

        /// <summary>
        /// Gets a disciplineInfo for the sheetVersion, creating a new one if required.
        /// </summary>
        private DrawingDisciplineInfo GetOrCreateDiscipline(Dictionary<int, DrawingDisciplineInfo> lookup, DrawingSheetVersionInfo info)
        {
            // Discipline ids the provider does not list get a placeholder entry that is added to
            // the lookup, so later sheets with the same id share one instance.
            if (!lookup.TryGetValue(info.DisciplineId, out var disciplineInfo))
            {
                // The placeholder keeps the id and name from the sheet so DrawingItemViewModel's
                // id-match check passes; the other fields are fixed fill values.
                disciplineInfo = new DrawingDisciplineInfo(info.DisciplineId, info.Discipline, "", 0, int.MaxValue, "", DateTimeOffset.MinValue);
                lookup.Add(info.DisciplineId, disciplineInfo);
            }

            return disciplineInfo;
        }

        /// <summary>
        /// Updates/refreshes the items within the LatestVersion collection.
        /// </summary>
        private void UpdateLatestItems()
        {
            var cabinetInfo = _cabinetProvider.GetLatestPublishedVersions();
            var disciplines = _cabinetProvider.GetDisciplines().ToDictionary(x => x.Id, x => x);
            var drawingNumbers = new HashSet<string>(cabinetInfo.Select(p => p.DrawingNumber));

            // Items whose drawing number is no longer published are unhooked here; ResetToRange
            // below drops them from the list itself.
            foreach (var itemToRemove in LatestVersionCollection.Where(i => !drawingNumbers.Contains(i.DrawingNumber)))
                Detach(itemToRemove);

            // cabinetInfo is enumerated several times in this method, so a lazy sequence from the
            // provider would be evaluated again on each pass.
            var updatedItems = new List<DrawingItemViewModel>(cabinetInfo.Count());
            foreach (var info in cabinetInfo)
            {
                var disciplineInfo = GetOrCreateDiscipline(disciplines, info);

                // Existing items are updated in place and keep their identity, so bindings and
                // cached state such as the thumbnail survive a refresh.
                if (LatestVersionCollection.TryGetValue(info.DrawingNumber, out var item))
                {
                    item.UpdateInfo(info, disciplineInfo);
                }
                else
                {
                    item = new DrawingItemViewModel(info, disciplineInfo, _drawingProvider);
                    Attach(item);
                }

                updatedItems.Add(item);
            }

            // One reset replaces the whole contents, and the list order follows the provider's
            // order.
            LatestVersionCollection.ResetToRange(updatedItems);
        }

        /// <summary>
        /// Updates/refreshes the items within the AllVersions collection.
        /// </summary>
        private void UpdateAllItems()
        {
            var cabinetInfo = _cabinetProvider.GetAllActivePublishedVersions();
            var disciplines = _cabinetProvider.GetDisciplines().ToDictionary(x => x.Id, x => x);
            var drawingNumbers = new HashSet<string>(cabinetInfo.Select(p => p.DrawingNumber));

            // Removal here is by drawing number only, so versions dropped from a number that is
            // still published are not detached.
            foreach (var itemToRemove in AllVersionsCollection.Where(i => !drawingNumbers.Contains(i.DrawingNumber)))
                Detach(itemToRemove);

            var updatedItems = new List<LogItemViewModel>(cabinetInfo.Count());
            foreach (var info in cabinetInfo)
            {
                var disciplineInfo = GetOrCreateDiscipline(disciplines, info);

                // Unlike the latest list, every version gets a new item on each refresh, and items
                // replaced this way are not detached.
                var item = new LogItemViewModel(info, disciplineInfo, _drawingProvider);
                Attach(item);

                updatedItems.Add(item);
            }

            AllVersionsCollection.ResetToRange(updatedItems);
        }

        /// <summary>
        /// Creates the items for the LatestVersion collections.
        /// </summary>
        protected virtual RangeObservableCollectionKeyed<DrawingItemViewModel> CreateItems()
        {
            // Runs once through the Lazy on first access; later changes go through
            // UpdateLatestItems.
            var cabinetInfo = _cabinetProvider.GetLatestPublishedVersions();
            var disciplines = _cabinetProvider.GetDisciplines().ToDictionary(x => x.Id, x => x);

            var items = new List<DrawingItemViewModel>(cabinetInfo.Count());
            foreach (var info in cabinetInfo)
            {
                var disciplineInfo = GetOrCreateDiscipline(disciplines, info);
                var item = new DrawingItemViewModel(info, disciplineInfo, _drawingProvider);
                Attach(item);
                items.Add(item);
            }

            // The keyed collection indexes items by Key, which for a latest-version item is the
            // drawing number.
            return new RangeObservableCollectionKeyed<DrawingItemViewModel>(items);
        }

        /// <summary>
        /// Creates the items for the AllVersions collections.
        /// </summary>
        protected virtual RangeObservableCollectionKeyed<LogItemViewModel> CreateAllItems()
        {
            var cabinetInfo = _cabinetProvider.GetAllActivePublishedVersions();
            var disciplines = _cabinetProvider.GetDisciplines().ToDictionary(x => x.Id, x => x);

            var items = new List<LogItemViewModel>(cabinetInfo.Count());
            foreach (var info in cabinetInfo)
            {
                var disciplineInfo = GetOrCreateDiscipline(disciplines, info);
                var item = new LogItemViewModel(info, disciplineInfo, _drawingProvider);
                Attach(item);
                items.Add(item);
            }

            return new RangeObservableCollectionKeyed<LogItemViewModel>(items);
        }

        /// <summary>
        /// Only the latest-version item with the matching number is reset; all-versions items keep
        /// their cached flag.
        /// </summary>
        private void OnSheetCacheUpdated(object sender, SheetCacheUpdatedEventArgs e)
        {
            // This can be called from any thread but to avoid race conditions in IsCached update
            // from the main thread/dispatcher
            MainThreadInvoker.BeginInvoke(() =>
            {
                (GetDrawing(e.Info.DrawingNumber) as DrawingItemViewModel)?.ResetIsCached();
            });
        }

        /// <summary>
        /// Hook up an item to the Collection.
        /// </summary>
        protected void Attach(DrawingItemViewModel item)
        {
            // Attach and Detach must stay paired so each item has at most one Opened subscription
            // to this parent.
            item.Parent = this;
            item.Opened += OnItemOpened;
        }

        /// <summary>
        /// Unhook an item from the Collection.
        /// </summary>
        protected void Detach(DrawingItemViewModel item)
        {
            item.Parent = null;
            item.Opened -= OnItemOpened;
        }

        #endregion Protected Methods

        #region Event Handlers

        /// <summary>
        ///  Routed Event Propagation of IStudioItemViewModel.Opened events.
        /// </summary>
        protected virtual void OnItemOpened(object sender, StudioItemEventArgs e)
        {
            // Re-raised from this collection so open requests from any drawing reach the parent.
            RaiseOpened(e);
        }

        #endregion Event Handlers
    }
}
