/*
 * Sets page labels for the chosen pages of one or more documents. Each label comes either from the
 * title of a bookmark that targets the page or from text read in a page region picked through
 * RegionManager. On OK, OnOkExecute checks the chosen source, then RunProcess validates the range,
 * confirms when temporary documents are involved, and runs the progress task. That task labels
 * each document in its own transaction and stops at the first failure. Markups whose label refers
 * to the "Page" column are rebuilt, so they show the new labels. A static UserCancel flag, set by
 * the progress dialog's cancel event, stops the per-page work.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Outlines;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;

using static Mirilix.Windows.AutoMark.AutomarkUtil;
using Mirilix.Windows.Support;

using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using static Mirilix.Framework.Dialogs.DialogQuestion;
using static Mirilix.Framework.Dialogs.DialogMessage;
using Mirilix.Core.Framework;
using Mirilix.Windows.DMS;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Revu.ViewModel.Core;
using RefreshFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    public class DialogAutoLabelPagesViewModel : WindowViewModel
    {
        #region Constants
        /// <summary>
        /// Key for the "don't show again" setting of the confirmation shown when several documents
        /// will be changed and saved.
        /// </summary>
        private const string KEY_AUTO_LABEL_MULTI_MOD_MSG = "AutoPageLabelMultiModMsg";
        #endregion

        #region Properties
        public PageRangeViewModel CurrentPageRangeViewModel { get; private set; }
        #endregion

        #region Commands
        public ICommand SelectCommand { get; private set; }
        #endregion

        #region Constructor
        public DialogAutoLabelPagesViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IShowMessage messageManager, IWinDMSManager dmsManager)
        {
            m_bSuccess = false;
            m_fFactor = 0;
            m_iCounter = 0;
            m_eMode = CreateModeEnum.BookMarks;
            // The manager reads label text from regions of each page, and its callback asks the
            // page manager to protect the text page it reads.
            m_oRegionManager = new RegionManager(p => Redline.Core.PageManager.ProtectTextPage(p)); // $3066
            m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrAutoLabelingPages, true, 0, 100);
            // Both handlers stay attached until CleanUpProgress runs after the task.
            m_oDialogProgress.OnProgressProcess += ProcessAutoLabelPages;
            m_oDialogProgress.OnProgressCancel += OnProgressCancel;
            CurrentPageRangeViewModel = new PageRangeViewModel(true, pActiveDocument, pActivePage, pSelectedPages, RangeGroups.Default, dmsManager);
            // Labels may be applied to documents that are not open, so the range picker has to
            // save them.
            CurrentPageRangeViewModel.RequiresSave = true;
            SelectCommand = new RelayCommand<object>(e => Select());
            // Order matters here. Setting RectangleText also checks PageRegionChecked, which
            // clears BookmarksChecked, so the BookmarksChecked line that follows must come after
            // it to start in bookmark mode.
            RectangleText = CoreLoc.Translated.StrSelectItem;
            BookmarksChecked = true;
            SelectingRegion = false;
            _messageManager = messageManager;
        }
        #endregion

        #region public Overrides
        public override string Title { get { return CoreLoc.Translated.StrAutoLabelingPages; } }
        #endregion

        #region private Methods
        /// <summary>
        /// Closes the dialog as Cancel so that regions can be picked in the view, then shows the
        /// dialog again. When a region was captured, the button text changes and region mode is
        /// selected.
        /// </summary>
        private void Select()
        {
            SelectingRegion = true;
            RequestClose(BBDialogResult.Cancel);

            // Pretty bad workaround for $2655, but absolutely needed in order for the dialog to interact with Redline.
            // We retrieve out regions from redline and redraw the dialog box afterwards.
            if (m_oRegionManager.GetRegions())
            {
                RectangleText = CoreLoc.Translated.StrEditEllipses;
                PageRegionChecked = true;
            }
        }
        #endregion

        #region Properties

        public string RectangleText
        {
            get { return _rectangleText; }
            // Any change to the button text also switches the dialog to region mode.
            set
            {
                if (_rectangleText != value)
                {
                    _rectangleText = value;
                    RaisePropertyChanged("RectangleText");
                    PageRegionChecked = true;
                }
            }
        }
        public bool PageRegionChecked
        {
            get { return _pageRegionChecked; }
            // PageRegionChecked and BookmarksChecked always hold opposite values. Each setter
            // stores its field before setting the other one, so the other setter's call back finds
            // the value unchanged and the recursion ends.
            set
            {
                if (_pageRegionChecked != value)
                {
                    _pageRegionChecked = value;
                    BookmarksChecked = !value;
                    RaisePropertyChanged("PageRegionChecked");
                }
            }
        }
        public bool BookmarksChecked
        {
            get { return _bookmarksChecked; }
            set
            {
                if (_bookmarksChecked != value)
                {
                    _bookmarksChecked = value;
                    PageRegionChecked = !value;
                    RaisePropertyChanged("BookmarksChecked");
                }
            }
        }

        /// <summary>
        /// Set when the dialog closed only so a region could be picked, which lets the caller tell
        /// that close apart from a real cancel.
        /// </summary>
        public bool SelectingRegion { get; set; }
        #endregion
        #region Automark
        /// <summary>
        /// Passed to ApplyAutoLabelPages as the per-page callback. With 4 pages the factor is 0.25,
        /// so progress goes 0.25, 0.5, 0.75, 1.
        /// </summary>
        private void ProgressPageUpdate()
        {
            ++m_iCounter;
            m_oDialogProgress.Progress = m_iCounter * m_fFactor;
        }

        /// <summary>
        /// Each document in the range gets its own transaction. Documents with no chosen pages are
        /// skipped, and after the first failure the remaining documents are left untouched.
        /// </summary>
        private void ProcessAutoLabelPages(DialogProgressViewModel pDialogProgress)
        {
            foreach (IPageRangeDocItem docItem in CurrentPageRangeViewModel.DocItemList)
            {
                if (docItem.Pages.Count == 0)
                {
                    continue;
                }

                Document doc = docItem.Document;
                List<int> pagesList = docItem.Pages;

                doc.TransactionStart(CoreLoc.Translated.StrAutoLabelingPages, DocTransRebuildEnum.Global);
                try
                {
                    // Cleared before the call, so if ApplyAutoLabelPages throws, the finally
                    // cancels the transaction instead of committing it.
                    m_bSuccess = false;
                    int _;
                    m_bSuccess = ApplyAutoLabelPages(doc, ProgressPageUpdate, pagesList, m_eMode, m_oRegionManager, out _);
                }
                finally
                {
                    if (m_bSuccess)
                    {
                        doc.TransactionEnd();
                    }
                    else
                    {
                        doc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                    }
                }

                if (!m_bSuccess)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the shared flag that ApplyAutoLabelPages reads on each page, and marks the run as
        /// failed so its transaction is cancelled.
        /// </summary>
        private void OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            UserCancel = true;
            m_bSuccess = false;
        }

        /// <summary>
        /// Follows only the Next chain from the outline's First item and returns the title of the
        /// first item whose target page has the given index. Returns null when there is no outline
        /// or no match.
        /// </summary>
        private static string GetBookmarkText(Outline pOutline, int pPageIndex)
        {
            if (pOutline != null)
            {
                for (OutlineItem oOutlineItem = pOutline.First; oOutlineItem != null; oOutlineItem = oOutlineItem.Next)
                {
                    Page oPage = oOutlineItem.TargetPage;
                    if (oPage != null && oPage.Index == pPageIndex)
                    {
                        return oOutlineItem.Title;
                    }
                }
            }
            return null;
        }

        private static bool ApplyAutoLabelPages(Document pDoc, Handler pProgressPageUpdate, List<int> pPages, CreateModeEnum pMode, RegionManager pRegionManager, out int pCount)
        {
            pCount = 0;

            Outline oOutLine = pDoc.DocCatalog.Outline;

            // Need to have a book mark to go with in order to continue.
            if (pMode == CreateModeEnum.BookMarks)
            {
                if (oOutLine == null)
                    return false;
            }

            bool markupsRebuilt = false;
            for (int i = 0; i < pPages.Count; ++i)
            {
                // After a cancel, the remaining pages are passed over without labelling or
                // progress updates, and the method then returns false.
                if (UserCancel)
                {
                    continue;
                }

                Page oPage = pDoc.DocCatalog.Pages[pPages[i]];

                string sLabelCandidate = null;
                switch (pMode)
                {
                    case CreateModeEnum.BookMarks:
                        sLabelCandidate = GetBookmarkText(oOutLine, oPage.Index);
                        break;
                    case CreateModeEnum.Region:
                        sLabelCandidate = pRegionManager.EvaluateRegionString(oPage);
                        break;
                }
                // Pages with no bookmark title or no region text keep their current label.
                if (!string.IsNullOrEmpty(sLabelCandidate))
                {
                    // We will always use linked target (bookmarks and text), 
                    // if the bookmark or text has 2 or more space at the start, 
                    // we will use the rest of the string behind the spaces as link target, 
                    // otherwise we will use the bookmark text or the text in pagelabel setup dialog

                    string sLinkTargetPath = sLabelCandidate.Trim();
                    // A candidate made only of whitespace trims to nothing, so the untrimmed text
                    // is kept as the label.
                    if (sLinkTargetPath.Length > 0)
                    {
                        sLabelCandidate = sLinkTargetPath;
                    }

                    List<int> aPages = new List<int>();
                    aPages.Add(oPage.Index);
                    // Labels only this one page, with no numbering sequence and the candidate as
                    // the label text.
                    oPage.Document.DocCatalog.SetPageLabels(aPages, SequenceStyle.None, sLabelCandidate, 0, false);
                }

                // The page's annotations are loaded first so that markups showing the "Page"
                // column can be found and rebuilt with the new label.
                oPage.Annotations.Load(false, true);

                foreach (Annotation oAnnot in oPage.Annotations)
                {
                    AnnotationMarkup oMarkupIter = oAnnot as AnnotationMarkup;
                    if (oMarkupIter != null && oMarkupIter.LabelReferencesColumn("Page"))
                    {
                        oMarkupIter.Edit();
                        // The measure is reformatted because its column text depends on the label,
                        // and Rebuild then refreshes the markup's appearance.
                        oMarkupIter.ReformatMeasure(false, false);// measure is dirty (used by columns), but graphic object is not.
                        oMarkupIter.Rebuild();
                        markupsRebuilt = true;
                    }
                }

                pProgressPageUpdate();
            }

            // The view is refreshed once per document, and only when at least one markup was
            // rebuilt.
            if (markupsRebuilt)
            {
                ((IRefreshView)Redline.Core).DoViewRefresh(pDoc, (RefreshFlags)1);
            }

            pCount = 0;

            return !UserCancel;
        }
        #endregion //Automark

        #region Event functions
        /// <summary>
        /// Detaches both progress handlers after the task has finished.
        /// </summary>
        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            pDialogProgress.OnProgressProcess -= ProcessAutoLabelPages;
            pDialogProgress.OnProgressCancel -= OnProgressCancel;
        }


        private void CleanUp(PageRangeViewModel.DlgResult result)
        {
            CurrentPageRangeViewModel.CleanUp(result);
        }
        #endregion

        #region Overrides
        protected override void OnOkExecute(object arg)
        {
            // Region mode needs a valid region first. Without one an error is shown and the dialog
            // stays open.
            if (BookmarksChecked)
            {
                m_eMode = CreateModeEnum.BookMarks;
            }
            else
            {
                if (!m_oRegionManager.IsValid)
                {
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrPleaseChooseRectangleWithText);
                    return;
                }
                m_eMode = CreateModeEnum.Region;
            }

            // The thumbnails are refreshed and the dialog closes only when the process actually
            // ran.
            if (RunProcess())
            {
                Redline.Core.RefreshDockTabThumbnails();
                base.OnOkExecute(arg);
            }
        }
        #endregion // Overrides

        /// <summary>
        /// Method for running the process.
        /// </summary>
        /// <returns>
        /// bool, whether or not the process was run
        /// </returns>
        private bool RunProcess()
        {            
            // Stops when the range is empty, which checks the range before any confirmation or
            // save step.
            if (!CurrentPageRangeViewModel.ValidateNonZeroPagesSingleDoc(Title)) //$6443
            {
                return false;
            }

            // Asks for confirmation only when temporary documents are in the range, because those
            // are changed and saved. Any answer other than OK aborts the run.
            if (CurrentPageRangeViewModel.TmpDocuments.Count > 0 && Redline.Core.DialogShowAgainManager.ShowDialog(
                    DialogQuestionEnum.OK_Cancel,
                    DialogMessageEnum.Msg,
                    CoreLoc.Translated.StrAreYouSureModAndSave,
                    KEY_AUTO_LABEL_MULTI_MOD_MSG).ToBB() != BBDialogResult.OK)
            {
                return false;
            }

            if (!CurrentPageRangeViewModel.RunProcessInit()) // for save... should be compatible for measurement prior to B21.x
            {
                return false;
            }

            m_bSuccess = false;
            // The progress step comes from the page count of the current document item.
            m_fFactor = 1F / CurrentPageRangeViewModel.CurrentDocItem.Pages.Count;
            m_iCounter = 0;

            // The flag is static and shared by every instance, so it is reset before each run.
            UserCancel = false;

            //start process
            m_oDialogProgress.RunProgressTask(false);

            //clean up dialog progress
            CleanUpProgress(m_oDialogProgress);
            CleanUp(PageRangeViewModel.DlgResult.OK);

            Redline.Core.RefreshDisplay();

            return true;
        }

        private static bool UserCancel;

        #region private / protected members

        /// <summary>
        /// Chooses whether a page's label comes from its bookmark title or from its region text.
        /// </summary>
        private enum CreateModeEnum { BookMarks = 0, Region, }

        private DialogProgressViewModel m_oDialogProgress;
        private bool m_bSuccess;
        private float m_fFactor;
        private int m_iCounter;

        private CreateModeEnum m_eMode;
        private RegionManager m_oRegionManager;
        private string _rectangleText;
        private bool _pageRegionChecked;
        private bool _bookmarksChecked;
        private readonly IShowMessage _messageManager;
        #endregion
    }
}
