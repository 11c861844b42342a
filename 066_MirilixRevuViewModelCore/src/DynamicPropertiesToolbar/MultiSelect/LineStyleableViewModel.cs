/*
 * Exposes one line style for a selection of line-styleable annotations, plus a child options view
 * model built from any cloud line-style options among them. Setting a style applies it to the
 * editable items in one document batch and logs an analytics event. It then rebuilds the child
 * options and disposes of the previous one, as every display refresh also does.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.AnalyticsHelpers;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    /// <summary>
    /// Provides operations for <see cref="ILineStyleable"/>
    /// </summary>
    public class LineStyleableViewModel : BaseMultiSelectViewModel
    {
        private readonly IEnumerable<ILineStyleable> _styleables;
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;
        /// <summary>
        /// Kept only to pass to each options view model created in BuildStyleOptions.
        /// </summary>
        private readonly IEditable _editable;

        private ILineStyleModel _lineStyle;
        /// <summary>
        /// Null when no selected item has cloud line-style options.
        /// </summary>
        private ILineStyleOptions _styleOptions;
        public LineStyleableViewModel(
            IEnumerable<ILineStyleable> styleables,
            IEditable editableHelper,
            IBatchDataManager batchManager,
            IDocumentModel document)
            : base(editableHelper, styleables, batchManager, document)
        {
            _batchManager = batchManager;
            _document = document;
            _styleables = styleables;
            _editable = editableHelper;
            // Set before UpdateDisplayedData so writes are accepted from the start; clearing
            // IsEnabled later makes the LineStyle setter ignore every value.
            IsEnabled = true;
            UpdateDisplayedData();
        }

        /// <summary>
        /// The visual line style
        /// </summary>
        public ILineStyleModel LineStyle
        {
            get { return _lineStyle; }
            set
            {
                // Null, a disabled view model, or a style equal to the current one opens no batch;
                // equality uses the style model's Equals.
                if (value != null && IsEnabled && (_lineStyle == null || !_lineStyle.Equals(value)))
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _lineStyle = value;
                        foreach (var styleable in _styleables)
                        {
                            // Items that do not implement IEditable pass this check; only those
                            // reporting IsEditable false are skipped.
                            if (!(styleable as IEditable)?.IsEditable ?? false) continue;
                            styleable.LineStyle = value;
                        }
                        // Logged inside the try and before End, so an exception from logging
                        // cancels the whole batch.
                        LogAnalyticsMultiSelectedMarkupsLineStyleChange(_styleables);
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    ResumeNotification();
                    RaisePropertyChanged();

                    // The new style can change which items expose cloud options; LineStyleOptions
                    // has no setter, so its change is raised by name.
                    BuildStyleOptions();
                    RaisePropertyChanged(nameof(LineStyleOptions));
                }
            }
        }

        public ILineStyleOptions LineStyleOptions
        {
            get { return _styleOptions; }
        }

        protected override void UpdateDisplayedData()
        {
            // First throws on an empty selection, so at least one styleable is required here.
            var firstStyleable = _styleables.First();
            // Shared only when the first style is non-null and every item's style equals it: for
            // styles A, A and B the Any check finds B and the result is null.
            if (firstStyleable.LineStyle == null || _styleables.Any(x => !firstStyleable.LineStyle.Equals(x.LineStyle)))
                _lineStyle = null;
            else
                _lineStyle = firstStyleable.LineStyle;

            BuildStyleOptions();
            RaisePropertyChanged();
        }

        private void BuildStyleOptions()
        {
            // The cast holds because _styleOptions is only ever assigned a
            // LineStyleOptionsViewModel or null below.
            if (_styleOptions != null)
                (_styleOptions as LineStyleOptionsViewModel).Dispose();

            // OfType drops null options and any that are not cloud options; the deferred query is
            // handed to the new view model unevaluated.
            var options = _styleables.Select(x => x.LineStyleOptions).OfType<ICloudLineStyleOptions>();
            if (options.Any())
                _styleOptions = new LineStyleOptionsViewModel(_editable, options, _batchManager, _document);
            else
                _styleOptions = null;
        }

        private void LogAnalyticsMultiSelectedMarkupsLineStyleChange(IEnumerable<ILineStyleable> styleables)
        {
            MultiSelectMarkupLineStyleChangeAnalyticsHelper.LogMultiSelectLineStyleChange(
                styleables
                    .Where(styleable => styleable is IAnnotationMarkupModel && styleable.SupportsLineStyle(_lineStyle.Data))
                    .Select(styleable => styleable as IAnnotationMarkupModel),
                _lineStyle.Data,
                "DPT"
                );
        }

        public bool IsEnabled { get; set; }
    }
}
