/*
 * Runs the batch rotate pages dialog: the user picks documents and page ranges in a
 * FileSelectorViewModel and one of three rotation choices. The OK command stays enabled only while
 * at least one document is listed. OnOkExecute calls RotatePages, which saves the chosen angle as
 * the next default and runs the file selector's zero-page, save and check-in prompts. It then
 * rotates each document's pages inside its own transaction and rebuilds affected measurement
 * annotations on every rotated page. The window closes only when RotatePages returns true, and
 * cancel paths close all files without saving.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using System;
using System.Collections.Generic;
using System.Linq;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// ViewModel for the batch rotate pages.
    /// </summary>
    public class DialogBatchRotatePagesViewModel : WindowViewModel
    {
        /// <summary>
        /// Wraps the enum so a list bound to PageRotationItems shows localized text through
        /// ToString while the selection keeps the enum value.
        /// </summary>
        public class PageRotationItem
        {
            public enum PageRotationEnum
            {
                Clockwise90Degrees,
                Degrees180,
                Counterclockwise90Degrees
            }

            private PageRotationEnum _pageRotation;

            public PageRotationEnum PageRotation
            {
                get { return _pageRotation; }
            }

            public PageRotationItem(PageRotationEnum pPageRotation)
            {
                _pageRotation = pPageRotation;
            }

            public override string ToString()
            {
                switch(_pageRotation)
                {
                    case PageRotationEnum.Clockwise90Degrees:
                        return CoreLoc.Translated.StrClockwise90Degrees;
                    case PageRotationEnum.Degrees180:
                        return CoreLoc.Translated.Str180Degrees;
                    case PageRotationEnum.Counterclockwise90Degrees:
                        return CoreLoc.Translated.StrCounterclockwise90Degrees;
                }

                // Reached only for values outside the three named members, such as an integer cast
                // to the enum; these show the clockwise text.
                return CoreLoc.Translated.StrClockwise90Degrees;
            }
        }

        #region Private Members
        /// <summary>
        /// Passed to PromptForSaveMultipleFiles when the listed documents have unsaved changes.
        /// </summary>
        private const string KEY_ROTATE_MULTI_MOD_MSG = "RotateMuiltiModMsg";
        private List<PageRotationItem> _pageRotationItems;

        private PageRotationItem _selectedPageRotation;
        #endregion

        #region Class Constructor
        public DialogBatchRotatePagesViewModel(int pRotationDefault, Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager)
        {
            // The page range picker offers the default groups plus even/odd/orientation groups,
            // and the validator is handed to the file selector for each document it checks.
            PageRangeFlags rangeFlags = RangeGroups.Default | RangeGroups.EvenOddOrientation;
            RotatePagesFileValidator editValidator = new RotatePagesFileValidator(BatchOperationEnu.RotatePages);
            FilesViewModel = new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages,
                rangeFlags, BatchOperationEnu.RotatePages, dmsManager, CoreLoc.Translated.StrFeatureBatchRotatePages, null, editValidator);

            // Without this handler OnOkCanExecute would not be re-queried, and OK would stay
            // disabled or enabled after documents were added or removed.
            FilesViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;

            InitPageRotationItems(pRotationDefault);

            // Closes all files without saving before asking for a Cancel result, the same order
            // OnCancelExecute uses.
            CleanupClosingCommand = new RelayCommand<object>(e =>
            {
                FilesViewModel.Close(false);
                RequestClose(BBDialogResult.Cancel);
            });
        }
        #endregion

        #region Public Internal Properties

        public IBBCommand CleanupClosingCommand  { get; private set; }

        /// When we are asked to cancel, make sure that all open documents are 
        /// back in their startup state before telling the user its OK to quit.
        protected override void OnCancelExecute(object arg)
        {
            // Force all files closing without saves
            FilesViewModel.Close(false);
            base.OnCancelExecute(arg);
        }
        #endregion

        #region Private Methods
        private void InitPageRotationItems(int pRotationDefault)
        {
            List<PageRotationItem> ret = new List<PageRotationItem>();

            PageRotationItem c90 = new PageRotationItem(PageRotationItem.PageRotationEnum.Clockwise90Degrees);
            ret.Add(c90);

            PageRotationItem c180 = new PageRotationItem(PageRotationItem.PageRotationEnum.Degrees180);
            ret.Add(c180);

            PageRotationItem cc90 = new PageRotationItem(PageRotationItem.PageRotationEnum.Counterclockwise90Degrees);
            ret.Add(cc90);

            PageRotationItems = ret;

            // Normalizes the stored angle into 0..359 before matching: -90 becomes 270
            // (counterclockwise) and 450 becomes 90. Values below -360, for example -450, stay
            // negative after C#'s % and fall to the default, as do non-right angles such as 45.
            switch ((pRotationDefault + 360) % 360)
            {
                case 90:
                    SelectedPageRotation = c90;
                    break;

                case 180:
                    SelectedPageRotation = c180;
                    break;

                case 270:
                    SelectedPageRotation = cc90;
                    break;

                default:
                    SelectedPageRotation = c90;
                    break;
            }
        }

        private void DocItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Move and Replace leave the count unchanged, so they cannot change OnOkCanExecute's
            // result and are ignored.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add ||
                e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove ||
                e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A false result from RotatePages (no documents, or a prompt declined) leaves the dialog
        /// open.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            if (RotatePages())
            {
                base.OnOkExecute(arg);
            }
        }

        protected override bool OnOkCanExecute(object arg)
        {
            return FilesViewModel.DocItems.Count > 0;
        }

        /// <summary>
        /// Returns true only after every listed document has been processed and the files closed.
        /// silentMode only matters together with the rotate-all-pages preference, which then
        /// overrides each item's page selection.
        /// </summary>
        internal bool RotatePages(bool silentMode = false)
        {
            if (FilesViewModel.DocItems.Count == 0)
            {
                return false;
            }

            // Remember the last item the user selected to use as the next default.
            switch (SelectedPageRotation.PageRotation)
            {
                case PageRotationItem.PageRotationEnum.Clockwise90Degrees:
                    APreferences.Keg.LastPageRotation = 90;
                    break;
                case PageRotationItem.PageRotationEnum.Degrees180:
                    APreferences.Keg.LastPageRotation = 180;
                    break;
                case PageRotationItem.PageRotationEnum.Counterclockwise90Degrees:
                    APreferences.Keg.LastPageRotation = 270;
                    break;
            }

            // The last-rotation preference above is already stored even if one of these checks
            // returns false.
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles()) return (false);

            if (!FilesViewModel.PromptForSaveMultipleFiles(KEY_ROTATE_MULTI_MOD_MSG)) return false;

            DMSCheckInToken token = FilesViewModel.PromptForCheckInMessage();
            
            foreach (IPageRangeDocItem item in FilesViewModel.DocItems)
            {
                // Documents whose range produced no pages are skipped, even in silent mode with
                // the rotate-all preference set.
                if(item.Pages.Count == 0)
                {
                    continue;
                }

                Document doc = item.Document;
                List<int> selectedPages = item.Pages;

                // This replaces the selection with every page index from zero: a 5-page document
                // gives 0, 1, 2, 3, 4.
                if (silentMode && APreferences.Keg.DocumentRotateAllPagesByDefault)
                {
                    selectedPages = Enumerable.Range(0, item.Document.Pages.Count).ToList();
                }

                // Each document gets its own transaction, and the finally ensures TransactionEnd
                // runs even if ApplyRotation throws partway through the pages.
                doc.TransactionStart(CoreLoc.Translated.StrFeatureBatchRotatePages, DocTransRebuildEnum.Normal);
                try
                {
                    ApplyRotation(doc, selectedPages, SelectedPageRotation.PageRotation);
                }
                finally
                {
                    doc.TransactionEnd();
                }
            }

            // Unlike the Close(false) calls on the cancel paths, this passes true and the check-in
            // token obtained before the loop.
            FilesViewModel.Close(true, token);

            Redline.Core.RefreshDocument();

            return true;
        }

        /// <summary>
        /// Indexes pages by the given indices and skips any null page. Counterclockwise 90 is
        /// applied as a 270-degree clockwise RotateBy. Both measurement rebuild passes run after
        /// each page rotates, so captions and text are laid out for the new orientation.
        /// </summary>
        private static void ApplyRotation(Document pDoc, List<int> pages, PageRotationItem.PageRotationEnum pageRotation)
        {
            if (pDoc == null)
            {
                return;
            }

            Pages docPages = pDoc.DocCatalog.Pages;

            foreach (int i in pages)
            {
                Page page = docPages[i];
                if(page == null)
                {
                    continue;
                }

                switch(pageRotation)
                {
                    case PageRotationItem.PageRotationEnum.Clockwise90Degrees:
                        page.RotateBy(90);
                        break;
                    case PageRotationItem.PageRotationEnum.Degrees180:
                        page.RotateBy(180);
                        break;
                    case PageRotationItem.PageRotationEnum.Counterclockwise90Degrees:
                        page.RotateBy(270);
                        break;
                }

                RebuildMeasurementsWithHorizontalSegmentText(page);

                RebuildMeasurementsWithWidthHeightCaption(page);
            }
        }

        /// <summary>
        /// Does nothing when the document forbids commenting. Otherwise it edits and rebuilds each
        /// eligible area or perimeter measurement on the page.
        /// </summary>
        private static void RebuildMeasurementsWithHorizontalSegmentText(Page pPage)
        {
            if (!pPage.Document.DocSecurityFlags.CanComment)
            {
                return;
            }

            foreach (var item in pPage.Annotations.Where(i => CanRebuildMeasurementWithHorizontalSegmentText(i)))
            {
                item.Edit();

                item.Rebuild();
            }
        }

        /// <summary>
        /// Selects area and perimeter measurements that are not aligned on a segment and are not
        /// read-only.
        /// </summary>
        private static bool CanRebuildMeasurementWithHorizontalSegmentText(Annotation pAnnotation)
        {
            return (pAnnotation is AnnotationMeasureArea && !(pAnnotation as AnnotationMeasureArea).AlignOnSegment && !(pAnnotation as AnnotationMeasureArea).ReadOnly) ||
                   (pAnnotation is AnnotationMeasurePerimeter && !(pAnnotation as AnnotationMeasurePerimeter).AlignOnSegment && !(pAnnotation as AnnotationMeasurePerimeter).ReadOnly);
        }

        /// <summary>
        /// Also requires commenting rights. Each match gets ReformatMeasure(false) between Edit and
        /// Rebuild. An area annotation that also passes the segment-text test is rebuilt in both
        /// passes.
        /// </summary>
        private static void RebuildMeasurementsWithWidthHeightCaption(Page pPage)
        {
            if (!pPage.Document.DocSecurityFlags.CanComment)
            {
                return;
            }

            foreach (var item in pPage.Annotations.Where(CanRebuildMeasurementsWithWidthHeightCaption))
            {
                item.Edit();

                item.ReformatMeasure(false);

                item.Rebuild();
            }
        }

        /// <summary>
        /// Selects area measurements that show a caption and whose MeasurementTypes bit mask has
        /// the Width or Height bit set. Read-only and segment alignment are not checked here.
        /// </summary>
        private static bool CanRebuildMeasurementsWithWidthHeightCaption(Annotation pAnnotation)
        {
            var annotation = pAnnotation as AnnotationMeasureArea;
            return annotation != null && annotation.Caption && (
                (annotation.MeasurementTypes & (uint)MeasurementTypeEnu.Width) != 0 ||
                (annotation.MeasurementTypes & (uint)MeasurementTypeEnu.Height) != 0 );
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Files selected for rotation
        /// </summary>
        public FileSelectorViewModel FilesViewModel { get; private set; }

        /// <summary>
        /// The window title.
        /// </summary>
        public override string Title
        {
            get { return CoreLoc.Translated.StrFeatureBatchRotatePages; }
        }

        /// <summary>
        /// Raises PropertyChanged only when a different list instance is assigned, not when items
        /// inside it change.
        /// </summary>
        public List<PageRotationItem> PageRotationItems
        {
            get { return _pageRotationItems; }
            set
            {
                if (_pageRotationItems != value)
                {
                    _pageRotationItems = value;
                    RaisePropertyChanged(nameof(PageRotationItems));
                }
            }
        }

        /// <summary>
        /// Holds one of the instances in PageRotationItems; the comparison is by reference, so a
        /// new item with the same enum value still counts as a change.
        /// </summary>
        public PageRotationItem SelectedPageRotation
        {
            get { return _selectedPageRotation; }
            set
            {
                if (_selectedPageRotation != value)
                {
                    _selectedPageRotation = value;
                    RaisePropertyChanged(nameof(SelectedPageRotation));
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// File validator for the rotate operation; its only change to the base class is the document
    /// security test below.
    /// </summary>
    internal class RotatePagesFileValidator : BaseEditActionFileValidator
    {
        public RotatePagesFileValidator(BatchOperationEnu pOperation) : base(pOperation)
        {

        }

        protected override bool CheckFeatureSecurity(Document pDoc)
        {
            //Applying Rotation requires CanAssemble
            return !pDoc.DocSecurityFlags.CanAssembleDocument;
        }
    }
}
