// The base of this folder's multi-select view models: the constructor (editable helper, selected items, batch
// manager, document), Editables, IsEditable (the toolbar binds "IsEditable"), UpdateDisplayedData,
// Suspend/ResumeNotification around a write to all items, and Dispose.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    public abstract class BaseMultiSelectViewModel : WeakPropertyChangedNotifier, IEditable, IDisposable
    {
        protected readonly IEditable _editableHelper;
        /// <summary>Shared handler hooked to every selected item's PropertyChanged; derived classes hook more items to it.</summary>
        protected readonly WeakEventListener<PropertyChangedEventArgs> _propertyChangedHandler;
        protected bool _suspendNotification;

        protected BaseMultiSelectViewModel(IEditable editableHelper, IEnumerable<object> editables, IBatchDataManager batchManager, IDocumentModel document)
        {
            if (editables == null || !editables.Any()) throw new ArgumentNullException(nameof(editables));
            _editableHelper = editableHelper ?? throw new ArgumentNullException(nameof(editableHelper));
            if (batchManager == null) throw new ArgumentNullException(nameof(batchManager));
            if (document == null) throw new ArgumentNullException(nameof(document));
            Editables = editables;
            _editableHelper.PropertyChanged += OnEditableHelperPropertyChanged;
            _propertyChangedHandler = new WeakEventListener<PropertyChangedEventArgs>(OnEditablePropertyChanged);
            foreach (var item in Editables.OfType<INotifyPropertyChanged>())
            {
                item.PropertyChanged += _propertyChangedHandler.HandleEvent;
            }
        }

        /// <summary>The selected items this view model edits.</summary>
        public IEnumerable<object> Editables { get; }

        /// <summary>Whether the selection may be edited, as the editable helper says.</summary>
        public bool IsEditable => _editableHelper.IsEditable;

        /// <summary>Reads the shown values again from the selected items.</summary>
        protected abstract void UpdateDisplayedData();

        protected void SuspendNotification() => _suspendNotification = true;

        protected void ResumeNotification() => _suspendNotification = false;

        protected override void RaisePropertyChanged(string pPropertyName = null)
        {
            if (!_suspendNotification)
            {
                base.RaisePropertyChanged(pPropertyName);
            }
        }

        private void OnEditableHelperPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == null || e.PropertyName == nameof(IEditable.IsEditable))
            {
                RaisePropertyChanged(nameof(IsEditable));
            }
        }

        /// <summary>A selected item changed outside this view model's own write: show its values again.</summary>
        private void OnEditablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_suspendNotification)
            {
                UpdateDisplayedData();
            }
        }

        public virtual void Dispose()
        {
            _editableHelper.PropertyChanged -= OnEditableHelperPropertyChanged;
            foreach (var item in Editables.OfType<INotifyPropertyChanged>())
            {
                item.PropertyChanged -= _propertyChangedHandler.HandleEvent;
            }
        }
    }
}
