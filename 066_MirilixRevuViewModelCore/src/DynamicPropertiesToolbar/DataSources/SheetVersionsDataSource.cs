/*
 * Exposes a drawing's alternate versions as a list of items, plus the item whose Info.Id equals
 * the drawing's own Id, for binding. The list is built in the constructor. It is rebuilt whenever
 * the drawing reports an AlternateVersions change, and then change notifications are raised for
 * the list and the title. Dispose detaches the handler that the constructor attached to the
 * drawing.
 */
using System;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources
{
    public class SheetVersionsDataSource : WeakPropertyChangedNotifier, IDisposable
    {
        private readonly IStudioDrawingDocumentModel _drawing;
        private readonly WeakEventListener<PropertyChangedEventArgs> SheetVersionsChanged;

        /// <summary>
        /// This public field raises no change notification of its own, so bindings see updates
        /// through SelectedVersionItemTitle. It is null when no item's Info.Id equals the drawing's
        /// Id.
        /// </summary>
        public SheetVersionItem SelectedVersionItem;
        public SheetVersionsDataSource(IStudioDrawingDocumentModel drawing)
        {
            _drawing = drawing;
            VersionItems = BuildDataSource();
            SelectedVersionItem = VersionItems.FirstOrDefault(x => x.Info.Id == _drawing.Id);

            // The listener instance is kept in a field so that Dispose can remove the same
            // HandleEvent delegate that is added here.
            SheetVersionsChanged = new WeakEventListener<PropertyChangedEventArgs>(SheetVersionsOnPropertyChanged);
            _drawing.PropertyChanged += SheetVersionsChanged.HandleEvent;
        }

        public string SelectedVersionItemTitle => SelectedVersionItem?.Display;

        public IEnumerable<SheetVersionItem> VersionItems { get; private set; }

        private void SheetVersionsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IStudioDrawingDocumentModel.AlternateVersions))
            {
                VersionItems = BuildDataSource();
                SelectedVersionItem = VersionItems.FirstOrDefault(x => x.Info.Id == _drawing.Id);
                RaisePropertyChanged(nameof(VersionItems));
                RaisePropertyChanged(nameof(SelectedVersionItemTitle));
            }
        }

        /// <summary>
        /// Items are ordered by PublishVersion from highest to lowest, and a null version counts as
        /// -1, so versions 3, null and 5 give 5, 3, null. Only the first item gets true. A null or
        /// empty AlternateVersions yields an empty list. The cast throws if
        /// OpenDrawingVersionCommand is not a RelayCommandAsync&lt;object&gt;.
        /// </summary>
        private List<SheetVersionItem> BuildDataSource()
        {
            var resultList = new List<SheetVersionItem>();
            if (_drawing.AlternateVersions?.Count() > 0)
            {
                var versions = _drawing.AlternateVersions.OrderBy(x => x.PublishVersion ?? -1).Reverse();

                resultList.Add(new SheetVersionItem(versions.First(), (RelayCommandAsync<object>)_drawing.OpenDrawingVersionCommand, true));

                foreach (var version in versions.Skip(1))
                {
                    resultList.Add(new SheetVersionItem(version, (RelayCommandAsync<object>)_drawing.OpenDrawingVersionCommand, false));
                }
            }

            return resultList;
        }

        public void Dispose()
        {
            _drawing.PropertyChanged -= SheetVersionsChanged.HandleEvent;
        }
    }
}
