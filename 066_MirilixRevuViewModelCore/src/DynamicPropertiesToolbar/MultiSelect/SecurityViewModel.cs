/*
 * Tracks whether every object in a selection can be edited and exposes the result as one
 * IsEditable flag. Only property changes that are whole-object changes or IsEditable changes are
 * acted on. Outside a batch on the document the flag is recomputed at once. Inside a batch a flag
 * records that a recomputation is owed, and the batch-ended handler performs it once when the
 * batch closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    /// <summary>
    /// View model for determining whether the user can edit the current annotation(s)
    /// </summary>
    public partial class SecurityViewModel : WeakPropertyChangedNotifier, IDisposable, IEditable
    {
        private readonly IEnumerable<IEditable> _editables;
        private readonly WeakEventListener<PropertyChangedEventArgs> _propertyChangedHandler;
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;

        #region properties

        private bool _isEditable;

        #endregion properties

        #region constructor/destructor

        /// <summary>
        /// Raises a change notification only when the computed value actually changes.
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable;
            private set
            {
                if (value != _isEditable)
                {
                    _isEditable = value;
                    RaisePropertyChanged(nameof(IsEditable));
                }
            }
        }

        private readonly WeakEventListener<System.EventArgs> _endBatchHandler;
        /// <summary>
        /// Set by OnPropertyChanged during a batch and cleared by BatchManagerOnBatchEnded, so many
        /// changes inside one batch cause a single recomputation.
        /// </summary>
        private bool _updateRequiredAfterBatch;

        #endregion constructor/destructor

        #region private methods

        #region Event Handlers

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var inBatch = _batchManager.IsInBatch(_document);
            // A null property name means all properties changed and so may include IsEditable;
            // changes to any other named property are ignored.
            if (!inBatch && (e.PropertyName == null || string.Equals(e.PropertyName, nameof(IsEditable))))
            {
                IsEditable = CalculateIsEditable();
            }
            else if (inBatch && (e.PropertyName == null || string.Equals(e.PropertyName, nameof(IsEditable))))
            {
                _updateRequiredAfterBatch = true;
            }
        }

        private void BatchManagerOnBatchEnded(object sender, System.EventArgs eventArgs)
        {
            if (_updateRequiredAfterBatch)
            {
                IsEditable = CalculateIsEditable();
            }

            // Cleared even when no update was owed, so the next batch starts with no pending work.
            _updateRequiredAfterBatch = false;
        }

        #endregion

        private bool CalculateIsEditable()
        {
            // All returns true for an empty selection, so an empty selection reads as editable.
            return _editables.All(x => x.IsEditable);
        }

        #endregion private methods

        #region common accessors

        /// <summary>
        /// First throws on an empty selection, and the cast yields null when the first object is
        /// not an IAnnotationModel.
        /// </summary>
        public IAnnotationModel FirstAnnotation => _editables.First() as IAnnotationModel;

        #endregion common accessors
    }
}
