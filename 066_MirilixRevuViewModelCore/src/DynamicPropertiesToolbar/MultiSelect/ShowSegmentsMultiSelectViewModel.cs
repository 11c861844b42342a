/*
 * Shows one show-segments state and a slope for a selection of objects that can display segments.
 * UpdateDisplayedData reduces the objects' ShowSegments values to one bool when all agree and to
 * null otherwise. The setter writes a chosen value to every editable object inside one undo batch
 * on the document and cancels the batch if any write throws. Slope is computed on every read from
 * those objects that also support a slope.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    /// <summary>
    /// View model for handling properties dealing with ICanShowSegments
    /// </summary>
    public class ShowSegmentsMultiSelectViewModel : BaseMultiSelectViewModel
    {
        private readonly IEnumerable<ICanShowSegments> _segmentables;
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;

        #region properties

        private bool? _showSegments;

        #endregion properties

        #region constructor/destructor

        public ShowSegmentsMultiSelectViewModel(IEnumerable<ICanShowSegments> segmentables,
                                        IEditable editableHelper,
                                        IBatchDataManager batchManager,
                                        IDocumentModel document)
            : base(editableHelper, segmentables, batchManager, document)
        {
            _batchManager = batchManager;
            _document = document;
            _segmentables = segmentables;

            // Fills _showSegments from the objects before anything reads the property.
            UpdateDisplayedData();
        }

        #endregion constructor/destructor

        #region ICanShowSegments properties

        public bool? ShowSegments
        {
            get => _showSegments;
            set
            {
                // Null stands for mixed values, so it is ignored rather than written.
                if (!Equals(value, _showSegments) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();

                    try
                    {
                        _showSegments = value;

                        foreach (var model in _segmentables)
                        {
                            // Objects that do not implement IEditable are treated as editable
                            // through the ?? true fallback.
                            if ((model as IEditable)?.IsEditable ?? true)
                            {
                                model.ShowSegments = value.Value;
                            }
                        }

                        // On success _showSegments keeps the assigned value; only the cancel path
                        // re-reads the objects.
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        // Any exception from an object cancels the whole batch, and the re-read
                        // restores the display from the objects.
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }


                    ResumeNotification();
                    RaisePropertyChanged(null);
                }
            }
        }

        #endregion ICanShowSegments properties

        /// <summary>
        /// Returns the first positive slope in enumeration order. It returns 0 when no slope is
        /// positive or no object supports a slope. For example, slopes 0, -2, 3, 5 give 3.
        /// </summary>
        public float Slope
        {
            get
            {
                float slope = 0;

                foreach (var segmentable in _segmentables)
                {
                    if (segmentable is ISupportsSlope supportsSlope)
                    {
                        // Only a positive slope is taken; negative and zero slopes are skipped.
                        if (supportsSlope.Slope > 0)
                        {
                            slope = supportsSlope.Slope;
                        }
                    }

                    // Stops at the first positive slope, so later objects cannot replace it.
                    if (slope > 0)
                    {
                        break;
                    }
                }

                return slope;
            }
        }

        #region private methods

        protected override void UpdateDisplayedData()
        {
            // Exactly one group means every object shares the same value. An empty selection gives
            // zero groups, so the display becomes null.
            if (_segmentables.GroupBy(x => x.ShowSegments).Count() == 1)
            {
                _showSegments = _segmentables.FirstOrDefault()?.ShowSegments;
            }
            else
            {
                _showSegments = null;
            }

            // Announces every property at once after the display field is rebuilt.
            RaisePropertyChanged(null);
        }

        #endregion
    }
}
