/*
 * Shows and edits one line weight across a multi-selection. The cached decimal is the float weight
 * shared by all items, or null when they differ. The setter converts the value back to float and
 * writes it to each editable item inside one document batch. On failure it cancels the batch and
 * re-reads the items.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    public class LineWeightableViewModel : BaseMultiSelectViewModel
    {
        private readonly IEnumerable<ILineWeightable> _weightables;
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;

        private decimal? _lineWeight;

        public LineWeightableViewModel(IEnumerable<ILineWeightable> weightables, IEditable editableHelper, IBatchDataManager batchManager, IDocumentModel document)
            : base(editableHelper, weightables, batchManager, document)
        {
            _batchManager = batchManager;
            _document = document;

            _weightables = weightables;
            UpdateDisplayedData();
        }

        public decimal? LineWeight
        {
            get { return _lineWeight; }
            set
            {
                // Null stands for mixed weights and is never written; assigning the current value
                // does nothing.
                if (value != null && !Equals(value, _lineWeight))
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _lineWeight = value;
                        foreach (ILineWeightable w in _weightables)
                        {
                            // Items that expose IEditable with IsEditable false are skipped, while
                            // items that do not implement IEditable are always written.
                            if ((w as IEditable)?.IsEditable ?? true)
                                w.LineWeight = (float) value.Value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        // This re-reads the items, so the shown weight matches what they hold
                        // after the batch is cancelled.
                        UpdateDisplayedData();
                    }
                    ResumeNotification();
                    RaisePropertyChanged(null);
                }
            }
        }

        protected override void UpdateDisplayedData()
        {
            bool allHaveSame = _weightables.Select(x => x.LineWeight).Distinct().Count() == 1;
            // The count check guarantees at least one item, so FirstOrDefault is not null here. A
            // shared 0.5f shows as 0.5, while a mixed or empty selection shows null.
            _lineWeight = allHaveSame ? (decimal?)_weightables.FirstOrDefault()?.LineWeight : null;
            RaisePropertyChanged(null);
        }
    }
}
