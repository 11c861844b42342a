/*
 * Gathers the line opacity of several selected annotations into one value, which is null when they
 * disagree. A new opacity is written to the editable items inside one document batch, and any
 * exception cancels the batch and re-reads the opacities.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    public class LineOpacitableViewModel : BaseMultiSelectViewModel
    {
        private readonly IEnumerable<ILineOpacitable> _opacitables;
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;
        /// <summary>
        /// Null when the items hold different opacities or the selection is empty.
        /// </summary>
        private float? _lineOpacity;

        public LineOpacitableViewModel(
            IEnumerable<ILineOpacitable> opacitables,
            IEditable editableHelper,
            IBatchDataManager batchManager,
            IDocumentModel document)
            : base(editableHelper, opacitables, batchManager, document)
        {
            _batchManager = batchManager;
            _document = document;
            _opacitables = opacitables;
            // Needs _opacitables assigned first, since the override reads it.
            UpdateDisplayedData();
        }

        /// <summary>
        /// The opacity of the lines
        /// </summary>
        public float? LineOpacity
        {
            get { return _lineOpacity; }
            set
            {
                // Equal values and null are both ignored, so no batch is opened for them.
                if (!Equals(value, _lineOpacity) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _lineOpacity = value;
                        foreach (var opacitable in _opacitables)
                        {
                            // Items that are not IEditable evaluate to null, then false through
                            // ??, so they are updated; only items with IsEditable false keep their
                            // opacity.
                            if (!(opacitable as IEditable)?.IsEditable ?? false) continue;
                            opacitable.LineOpacity = value.Value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        // Cancel undoes the batch and the exception goes no further; the opacity
                        // shown is recomputed from the items.
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    ResumeNotification();
                    RaisePropertyChanged();
                }
            }
        }

        protected override void UpdateDisplayedData()
        {
            // Opacities compare as floats, so 0.5 and 0.5 count as one value while 0.5 and 0.50001
            // make the selection mixed.
            if (_opacitables.Select(x => x.LineOpacity).Distinct().Count() == 1)
                _lineOpacity = _opacitables.FirstOrDefault()?.LineOpacity;
            else
                _lineOpacity = null;

            RaisePropertyChanged();
        }
    }
}
