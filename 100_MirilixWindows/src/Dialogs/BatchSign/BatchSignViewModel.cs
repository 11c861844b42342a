/*
 * Drives the file selection page of the batch sign wizard. The constructor builds a
 * FileSelectorViewModel for the sign and seal operation with a SignAndSealFileValidator. It
 * listens to the selector's document list so the OK command is re-evaluated whenever files are
 * added or removed. OK stays disabled while the list is empty. When pressed, OK first checks for
 * zero-page files, then runs page size extraction; a cancelled or failed extraction cancels the
 * whole page.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.BatchSign;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.UI.WPF.Controls;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public class BatchSignViewModel : WindowViewModel
    {
        private readonly BatchSignPageSizeExtractor _pageSizeExtractor;
        public FileSelectorViewModel FilesViewModel { get; }
        public BatchSignViewModel(BatchSignPageSizeExtractor pPageSizeExtractor, Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager)
        {
            _pageSizeExtractor = pPageSizeExtractor;
            var rangeGroupsFlag = RangeGroups.Default;
            var fileValidator = new SignAndSealFileValidator(BatchOperationEnu.SignSeal);
            FilesViewModel = new FileSelectorViewModel(
                pActiveDocument, 
                pActivePage, 
                pSelectedPages, 
                rangeGroupsFlag, 
                BatchOperationEnu.SignSeal, 
                dmsManager, 
                Title, 
                null, 
                fileValidator, 
                true, 
                false, 
                true);
            FilesViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;
        }

        private void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ((RelayCommand<object>)OkCommand).RaiseCanExecuteChanged();
        }

        protected override bool OnOkCanExecute(object arg)
        {
            return FilesViewModel.DocItems.Any();
        }

        protected override void OnOkExecute(object arg)
        {
            // When the zero-page check fails, the base OK handling is not run.
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles()) 
                return;
            // Extraction fills the preview groups of the state model that the sign and seal dialog
            // is refreshed from; a false result ends the page through the cancel path.
            if (!_pageSizeExtractor.ExtractPageSizes(FilesViewModel.DocItems))
            {
                OnCancelExecute(arg);
                return;
            }
            base.OnOkExecute(arg);
        }

        public override string Title => CoreLoc.Translated.StrSignSeal;
    }
}
