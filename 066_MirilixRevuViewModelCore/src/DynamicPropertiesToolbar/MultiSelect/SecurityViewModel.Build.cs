// The constructor and Dispose of SecurityViewModel: it watches each selected item's IsEditable and the batch
// manager's BatchEnded, and unhooks both on Dispose.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    public partial class SecurityViewModel
    {
        public SecurityViewModel(IEnumerable<IEditable> editables, IBatchDataManager batchManager, IDocumentModel document)
        {
            _editables = editables?.ToList() ?? throw new ArgumentNullException(nameof(editables));
            _batchManager = batchManager ?? throw new ArgumentNullException(nameof(batchManager));
            _document = document;
            _propertyChangedHandler = new WeakEventListener<PropertyChangedEventArgs>(OnPropertyChanged);
            _endBatchHandler = new WeakEventListener<System.EventArgs>(BatchManagerOnBatchEnded);
            foreach (var editable in _editables)
            {
                editable.PropertyChanged += _propertyChangedHandler.HandleEvent;
            }
            _batchManager.BatchEnded += _endBatchHandler.HandleEvent;
            _isEditable = CalculateIsEditable();
        }

        public void Dispose()
        {
            foreach (var editable in _editables)
            {
                editable.PropertyChanged -= _propertyChangedHandler.HandleEvent;
            }
            _batchManager.BatchEnded -= _endBatchHandler.HandleEvent;
        }
    }
}
