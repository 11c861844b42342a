/*
 * Base view model for the second step of batch page matching: it wraps a MatchPagesViewModel that
 * holds the current and revised matched page lists, and it re-checks whether OK is allowed
 * whenever either list changes. OK runs a fixed sequence of steps: guard against re-entry, rebuild
 * the unmatched lists in sets mode, commit the page changes to the manager, then call the
 * overridable prepare, validate and batch-operation hooks. The dialog closes only when every step
 * succeeds. Back clears the manager's unmatched lists and closes the dialog with a Yes result.
 */
using System.Collections.Specialized;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.PagesManagement;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    public abstract class BatchMatchStepTwoViewModel : WindowViewModel
    {
        /// <summary>
        /// May be null because the constructor parameter defaults to null; this class only stores
        /// it for derived classes.
        /// </summary>
        protected DialogBatchPageMatchBaseViewModel _stepOneVM;
        protected BatchMatchManager             _batchMatchManager;
        protected BatchMatchTypeEnu             _matchType;
        protected bool                          _setsMode;

        /// <summary>
        /// Set while OK is running so that a second click does nothing; it is cleared on any
        /// failure so the user can retry, and stays set after success.
        /// </summary>
        private bool    _selectedOK = false;


        public BatchMatchStepTwoViewModel(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType,
            bool pSetsMode, DialogBatchPageMatchBaseViewModel pStepOneVM = null)
        {
            _batchMatchManager = pBatchMatchManager;
            _stepOneVM = pStepOneVM;
            _matchType = pMatchType;
            _setsMode = pSetsMode;
            // Both list subscriptions are needed because OnOkCanExecute depends on the counts of
            // both lists.
            MatchPagesVM = new MatchPagesViewModel(_batchMatchManager, _matchType, _setsMode);
            MatchPagesVM.CurrentMatchedPageItems.CollectionChanged += MatchedPageItems_CollectionChanged;
            MatchPagesVM.RevisedMatchedPageItems.CollectionChanged += MatchedPageItems_CollectionChanged;

            BackCommand = new RelayCommand<object>(e =>
            {
                _batchMatchManager.ClearUnmatchedLists();
                RequestClose(Core.Utilities.GUI.BBDialogResult.Yes);
            });

            // Back is hidden in sets mode.
            ShowBack = !_setsMode;
        }

        public IBBCommand BackCommand { get; }

        public MatchPagesViewModel MatchPagesVM { get; private set; }

        public bool ShowBack { get; }

        /// <summary>
        /// Props up a new MatchPagesVM for the step two viewmodel based on a new match type.
        /// </summary>
        /// <param name="pMatchType">The new match type.</param>
        public void ResetPageLists(BatchMatchTypeEnu pMatchType)
        {
            _matchType = pMatchType;

            if (MatchPagesVM != null)
            {
                // Detaching from the old lists before replacing the view model stops lists that
                // are no longer shown from refreshing the OK command.
                MatchPagesVM.CurrentMatchedPageItems.CollectionChanged -= MatchedPageItems_CollectionChanged;
                MatchPagesVM.RevisedMatchedPageItems.CollectionChanged -= MatchedPageItems_CollectionChanged;
            }

            MatchPagesVM = new MatchPagesViewModel(_batchMatchManager, _matchType, _setsMode);
            MatchPagesVM.CurrentMatchedPageItems.CollectionChanged += MatchedPageItems_CollectionChanged;
            MatchPagesVM.RevisedMatchedPageItems.CollectionChanged += MatchedPageItems_CollectionChanged;
        }

        protected override void OnOkExecute(object arg)
        {
            if (_selectedOK)
                return;

            _selectedOK = true;

            // Runs before the commit, so the commit works against freshly initialised unmatched
            // lists.
            if (_setsMode)
                _batchMatchManager.InitUnmatchedLists();

            MatchPagesVM.CommitPageChangesToManager();

            // Because || short-circuits, ValidateDMSFolder runs only if DerivedPrepareDMSDocs
            // returned true.
            if ((!DerivedPrepareDMSDocs()) || (!ValidateDMSFolder()))
            {
                _selectedOK = false;
                return;
            }

            if (DoBatchOperation())
                base.OnOkExecute(arg);
            else
                _selectedOK = false;

            //In all cases - checkout for revision documents should be automatically un-done
            _batchMatchManager.UndoCheckoutRevisionDocuments();
        }

        private void MatchedPageItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Enabled only when the derived output check passes and both lists have items; for example
        /// 3 current and 0 revised items leave OK disabled.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            if ( ValidateOutputProvidedIfNeeded() &&
                 MatchPagesVM.CurrentMatchedPageItems.Count > 0 &&
                 MatchPagesVM.RevisedMatchedPageItems.Count > 0 )
                return true;
            else
                return false;
        }

        #region virtual method 

        /// <summary>
        /// Both default to false; derived classes override them to report which document set their
        /// operation changes.
        /// </summary>
        public virtual bool ModifiesCurrentDocs()
        {
            return false;
        }

        public virtual bool ModifiesRevisedDocs()
        {
            return false;
        }
        #endregion

        #region methods that need to be defined for each inheriting step two view model

        /// <summary>
        /// Called by OnOkExecute in this order: prepare, validate folder, batch operation. Each
        /// default returns true, so a class that overrides nothing just commits and closes.
        /// </summary>
        protected virtual bool DerivedPrepareDMSDocs()
        {
            return true;
        }

        protected virtual bool ValidateDMSFolder()
        {
            return true;
        }

        protected virtual bool ValidateOutputProvidedIfNeeded()
        {
            return true;
        }

        protected virtual bool DoBatchOperation()
        {
            return true;
        }

        #endregion
    }
}
