using System.Collections.Generic;
using System.Collections.ObjectModel;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Support.Undo.Recovery;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// Lists the documents left over after a crash. The user marks the selected one to be
    /// recovered later or removed, or undoes that choice; the caller acts on each item's status
    /// once the dialog closes.
    /// </summary>
    public class DialogRecoverDocumentsViewModel : WindowViewModel
    {
        private IRecoverable _selectedItem;

        public DialogRecoverDocumentsViewModel(List<IRecoverable> pRecoverable)
        {
            Items = new ReadOnlyCollection<IRecoverable>(pRecoverable ?? new List<IRecoverable>());
            LaterCommand = new RelayCommand<object>(e => SetStatus(RecoverDocumentStatus.Later), e => CanMarkLater);
            RemoveCommand = new RelayCommand<object>(e => SetStatus(RecoverDocumentStatus.Remove), e => CanRemove);
            RecoverCommand = new RelayCommand<object>(e => Recover(), e => CanRecover);
        }

        public override string Title => CoreLoc.Translated.StrRecoverUnsavedChanges;

        public ReadOnlyCollection<IRecoverable> Items { get; }

        public IBBCommand LaterCommand { get; }

        public IBBCommand RemoveCommand { get; }

        public IBBCommand RecoverCommand { get; }

        public IRecoverable SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(nameof(SelectedItem));
                    RefreshCommands();
                }
            }
        }

        /// <summary>
        /// An item not yet marked Later that can be recovered (new, found, not found or marked
        /// Remove).
        /// </summary>
        public bool CanMarkLater
        {
            get
            {
                switch (_selectedItem?.Status)
                {
                    case RecoverDocumentStatus.New:
                    case RecoverDocumentStatus.Found:
                    case RecoverDocumentStatus.NotFound:
                    case RecoverDocumentStatus.Remove:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// An item that can be marked Remove (new, found, not found or marked Later).
        /// </summary>
        public bool CanRemove
        {
            get
            {
                switch (_selectedItem?.Status)
                {
                    case RecoverDocumentStatus.New:
                    case RecoverDocumentStatus.Found:
                    case RecoverDocumentStatus.NotFound:
                    case RecoverDocumentStatus.Later:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// An item marked Later or Remove, whose choice can be undone.
        /// </summary>
        public bool CanRecover
        {
            get
            {
                RecoverDocumentStatus? status = _selectedItem?.Status;
                return status == RecoverDocumentStatus.Later || status == RecoverDocumentStatus.Remove;
            }
        }

        private void SetStatus(RecoverDocumentStatus pStatus)
        {
            if (_selectedItem != null)
            {
                _selectedItem.Status = pStatus;
                RefreshCommands();
            }
        }

        /// <summary>
        /// Forgets the choice made for the selected item and reads its state again.
        /// </summary>
        private void Recover()
        {
            if (_selectedItem != null)
            {
                _selectedItem.ResetStatus();
                RefreshCommands();
            }
        }

        private void RefreshCommands()
        {
            LaterCommand.RaiseCanExecuteChanged();
            RemoveCommand.RaiseCanExecuteChanged();
            RecoverCommand.RaiseCanExecuteChanged();
        }
    }
}
