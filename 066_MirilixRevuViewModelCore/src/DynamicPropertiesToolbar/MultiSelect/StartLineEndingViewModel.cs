/*
 * Lets the user set the start line ending style and scale on many selected annotations at once.
 * Each property shows a value only when every item agrees. Setting a property writes the value to
 * every editable item inside one batch of the batch manager; if anything throws, the batch is
 * cancelled and the items are read again. UpdateDisplayedData recomputes the shown values from the
 * items and raises a change for all properties.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    /// <summary>
    /// ViewModel used for collectively changing the Start LineEnding on all selected
    /// editables that implement the IStartLineEndable interface.
    /// </summary>
    public class StartLineEndingViewModel : BaseMultiSelectViewModel
    {
        private readonly IBatchDataManager      _batchManager;
        private readonly IDocumentModel         _document;
        /// <summary>
        /// This is enumerated several times per update, so it should return the same items each
        /// time it is walked.
        /// </summary>
        private readonly IEnumerable<IStartLineEndable> _endables;

        /// <summary>
        /// Null means the items disagree or there are none.
        /// </summary>
        private LineEndEnum? _lineStyle;
        private float?       _lineScale;

        public StartLineEndingViewModel(IEnumerable<IStartLineEndable> endables,
                                        IEditable                      editableHelper,
                                        IBatchDataManager              batchManager,
                                        IDocumentModel                 document)
            : base(editableHelper, endables, batchManager, document)
        {
            _batchManager = batchManager;
            _document = document;
            _endables = endables;
            // Fills the shown values before any binding reads them.
            UpdateDisplayedData();
        }

        /// <summary>
        /// Gets and sets the line style to use on all the annotations provided.
        /// </summary>
        public LineEndEnum? LineStyle
        {
            get => _lineStyle;
            set
            {
                // A null value and an unchanged value do nothing, so these setters cannot clear
                // the shared value.
                if (!Equals(value, _lineStyle) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        // The field is set before the loop; if an item throws, the catch below
                        // restores it from the items.
                        _lineStyle = value;
                        foreach (var annot in _endables)
                        {
                            //Lets not actually edit any that cannot edit
                            if (annot is IEditable editable && !editable.IsEditable)
                                continue;

                            annot.LineStartStyle = value.Value;
                        }
                        // End runs only when every item has taken the value. On failure the batch
                        // is cancelled instead, and the exception goes no further.
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    // This runs on both success and failure, and the null name signals that all
                    // properties may have changed.
                    ResumeNotification();
                    RaisePropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// Gets and sets the line scale to use on all the annotations provided.
        /// </summary>
        public float? LineScale
        {
            get => _lineScale;
            set
            {
                // Same flow as LineStyle, applied to LineStartScale.
                if (!Equals(value, _lineScale) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _lineScale = value;
                        foreach (var annot in _endables)
                        {
                            //Lets not actually edit any that cannot edit
                            if (annot is IEditable editable && !editable.IsEditable)
                                continue;

                            annot.LineStartScale = value.Value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    ResumeNotification();
                    RaisePropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// The count of distinct values decides what is shown. For example, scales 1.0 and 1.0 give
        /// 1.0, scales 1.0 and 2.0 give null, and an empty set counts zero and also gives null. The
        /// line style follows the same rule.
        /// </summary>
        protected override void UpdateDisplayedData()
        {
            /* Only show scale and The line style in common if all items have the same values */
            if (_endables.Select(x => x.LineStartScale).Distinct().Count() == 1)
            {
                _lineScale = _endables.FirstOrDefault()?.LineStartScale;
            }
            else
            {
                _lineScale = null;
            }

            if (_endables.Select(x => x.LineStartStyle).Distinct().Count() == 1)
            {
                _lineStyle = _endables.FirstOrDefault()?.LineStartStyle;
            }
            else
            {
                _lineStyle = null;
            }

            // When the Collaboration.MarkupProperties feature is not enabled, AddClosedArrow
            // becomes true if any item is an IAnnotationLineModel. When the feature is enabled,
            // the flag keeps its previous value, which is false at first.
            if (!UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("Collaboration.MarkupProperties"))
            {
                this.AddClosedArrow = _endables.Any(e => e is IAnnotationLineModel);
            }

            RaisePropertyChanged(null);
        }

        public bool AddClosedArrow { get; private set; } = false;
    }
}
