/*
 * Shows the line color shared by a selection of line-colorable annotations, or null when they
 * differ. A newly chosen color is applied to the editable ones in one batch on the document, and
 * the batch is cancelled and the colors re-read if any assignment throws.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    public class LineColorableViewModel : BaseMultiSelectViewModel
    {
        private readonly IEnumerable<ILineColorable> _colorables;
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;
        /// <summary>
        /// Null means the selection holds more than one color, or none at all.
        /// </summary>
        private BBColor? _lineColor;

        public LineColorableViewModel(
            IEnumerable<ILineColorable> colorables,
            IEditable editableHelper,
            IBatchDataManager batchManager,
            IDocumentModel document)
            : base(editableHelper, colorables, batchManager, document)
        {
            _batchManager = batchManager;
            _document = document;
            _colorables = colorables;
            // Called once the selection is stored, because the override reads _colorables.
            UpdateDisplayedData();
        }

        /// <summary>
        /// The border color used for drawing the annotation
        /// </summary>
        public BBColor? LineColor
        {
            get { return _lineColor; }
            set
            {
                if (!Equals(value, _lineColor) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _lineColor = value;
                        foreach (var colorable in _colorables)
                        {
                            // The ! applies to the nullable IsEditable before ?? false, so items
                            // that do not implement IEditable give null, then false, and are still
                            // recolored; only items reporting IsEditable false are skipped.
                            if (!(colorable as IEditable)?.IsEditable ?? false) continue;
                            colorable.LineColor = value.Value;
                        }
                        // On success the displayed color stays as the value just assigned; it is
                        // not re-read from the items.
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        // The exception is swallowed after cancelling, and the displayed color is
                        // recomputed from the items.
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
            // For colors red, red and blue there are two distinct values, so the displayed color
            // is null.
            if (_colorables.Select(x => x.LineColor).Distinct().Count() == 1)
                _lineColor = _colorables.FirstOrDefault()?.LineColor;
            else
                _lineColor = null;

            RaisePropertyChanged();
        }
    }
}
