/*
 * Shows and edits the cloud size and inverted flag shared by a multi-selection of cloud line style
 * options. UpdateDisplayedData reduces the items to one shared value, or to null when they differ.
 * Each setter writes a non-null value to every item inside a single batch on the document, then
 * raises a change for all properties. A failed write cancels the batch and re-reads the items, so
 * the cached value is taken from the items rather than from the requested value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    public class LineStyleOptionsViewModel : BaseMultiSelectViewModel, ILineStyleOptions
    {
        private readonly IEnumerable<ICloudLineStyleOptions> _options;
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;

        private float? _cloudSize;
        private bool? _inverted;

        public LineStyleOptionsViewModel(IEditable editable, IEnumerable<ICloudLineStyleOptions> optionables, IBatchDataManager batchManager, IDocumentModel document)
            : base(editable, optionables, batchManager, document)
        {
            _batchManager = batchManager;
            _document = document;

            _options = optionables;
            // This runs after _options is assigned because it enumerates it; it fills the cached
            // values shown before the first edit.
            UpdateDisplayedData();
        }

        public bool? Inverted
        {
            get { return _inverted; }
            set
            {
                // Null means the items are mixed, which is only shown and never written; setting
                // the value it already holds opens no batch.
                if (!Equals(value, _inverted) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    _suspendNotification = true;
                    try
                    {
                        _inverted = value;
                        foreach (ICloudLineStyleOptions opt in _options)
                            opt.Inverted = value.Value;
                        _batchManager.EndAndForceCanvasRefresh(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    _suspendNotification = false;
                    // A null property name tells INotifyPropertyChanged listeners that every
                    // property may have changed.
                    RaisePropertyChanged(null);
                }
            }
        }

        public float? CloudSize
        {
            get { return _cloudSize; }
            set
            {
                if (!Equals(value, _cloudSize) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    _suspendNotification = true;
                    try
                    {
                        _cloudSize = value;
                        foreach (ICloudLineStyleOptions opt in _options)
                            opt.CloudSize = value.Value;
                        _batchManager.EndAndForceCanvasRefresh(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    _suspendNotification = false;
                    RaisePropertyChanged(null);
                }
            }
        }

        protected override void UpdateDisplayedData()
        {
            // Sizes 2, 2, 2 give one distinct value, so 2 is shown; sizes 2 and 3 give two, so
            // null (mixed) is shown. An empty selection gives a count of zero and also shows null.
            // The collection is enumerated again for each query.
            if (_options.Select(x => x.CloudSize).Distinct().Count() == 1)
                _cloudSize = _options.FirstOrDefault()?.CloudSize;
            else
                _cloudSize = null;

            if (_options.Select(x => x.Inverted).Distinct().Count() == 1)
                _inverted = _options.FirstOrDefault()?.Inverted;
            else
                _inverted = null;

            RaisePropertyChanged(null);
        }
    }
}
