/*
 * Builds the drawings collection from the filing cabinet. For each latest published sheet version
 * whose sheet is found among the cabinet's drawing sheets, it wraps the version in a
 * SheetViewModel and starts downloads of the thumbnail and the version. Sheets is a cached notify
 * task that filters the loaded items down to sheet view models. Adding, removing or resetting
 * items clears that cache and raises a change for Sheets, so the next read rebuilds it from the
 * current items.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Mirilix.ComponentModel;
    using Mirilix.Core.Utilities.Collections;
    using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
    using Mirilix.Studio.Client.SDK.Drawings;

    public class DrawingViewModel :
        StudioCollectionViewModel<IDrawingItemViewModel>,
        IDrawingViewModel
    {
        private INotifyTask<IEnumerable<ISheetViewModel>> _sheets;

        private INotifyTask<string> _icon;

        /// <summary>
        /// Throws ArgumentNullException on a null cabinet, because creating items reads every sheet
        /// and version from it.
        /// </summary>
        public DrawingViewModel(IFilingCabinet filingCabinet)
        {
            if (filingCabinet == null)
                throw new ArgumentNullException(nameof(filingCabinet));

            this.FilingCabinet = filingCabinet;
        }

        public IFilingCabinet FilingCabinet { get; }

        public override string Name => "Drawings";

        public override INotifyTask<string> Icon
        {
            get
            {
                // The path is wrapped in an already completed task and kept after the first read.
                if (this._icon == null)
                    this._icon = NotifyTask.FromResult("Resources/Studio/studio_drawings<theme>.svg");

                return this._icon;
            }
        }

        public INotifyTask<IEnumerable<ISheetViewModel>> Sheets
        {
            get
            {
                if (this._sheets == null)
                {
                    // Built on the first read and kept until ResetSheets clears the field; the
                    // typed null makes the second argument an IEnumerable of sheet view models.
                    this._sheets = NotifyTask.Create(
                        this.GetSheets(),
                        (IEnumerable<ISheetViewModel>) null);
                }

                return this._sheets;
            }
        }

        /// <summary>
        /// Waits for the items task, keeps only items that are ISheetViewModel, and copies them
        /// into an array; gives null when the awaited items are null.
        /// </summary>
        public virtual async Task<IEnumerable<ISheetViewModel>> GetSheets()
        {
            var items = await this.Items.TaskCompleted;

            return items?.OfType<ISheetViewModel>().ToArray();
        }

        public override void ResetItems()
        {
            base.ResetItems();
            // Clearing the sheets after the base reset keeps Sheets from filtering a discarded
            // collection.
            this.ResetSheets();
        }

        protected override async Task<RangeObservableCollection<IDrawingItemViewModel>> CreateItemsOverride()
        {
            var items = new RangeObservableCollection<IDrawingItemViewModel>();
            var drawingSheets = await this.FilingCabinet.GetDrawingSheets();

            var latestInfo = await this.FilingCabinet.GetLatesetPublishedSheetVerions();

            // The loop runs over published versions, so a sheet with no published version gets no
            // item, and a version whose SheetId is missing from the dictionary is skipped.
            foreach (var info in latestInfo)
            {
                if (!drawingSheets.TryGetValue(info.SheetId, out IDrawingSheet sheet))
                    continue;

                // Each version is awaited in turn, so items keep the order of latestInfo.
                var sheetVersion = await sheet.GetLatestSheetVersion(info);

                items.Add(new SheetViewModel(sheetVersion));
                // Both downloads are started and not awaited, so item creation does not wait for
                // them to finish.
                var pThumbDownloadTask = this.FilingCabinet.Download(sheetVersion.Thumbnail, default(System.Threading.CancellationToken));
                var pDownloadTask = this.FilingCabinet.Download(sheetVersion, default(System.Threading.CancellationToken));
            }

            return items;
        }

        protected override bool AddChild(IDrawingItemViewModel pItem)
        {
            var value = base.AddChild(pItem);
            this.ResetSheets();
            return value;
        }

        protected override bool RemoveChild(IDrawingItemViewModel pItem)
        {
            var value = base.RemoveChild(pItem);
            this.ResetSheets();
            return value;
        }

        /// <summary>
        /// Nulling the field makes the next Sheets read call GetSheets again, and the event tells
        /// bindings to re-read it.
        /// </summary>
        protected void ResetSheets()
        {
            this._sheets = null;
            this.RaisePropertyChanged(nameof(this.Sheets));
        }
    }
}
