/*
 * View model for the bookmark-creation dialog. It adds one Go To outline entry per selected page,
 * named by the page label or by text read from a chosen region. OnOkExecute records the naming
 * mode and zoom choice, then RunProcess validates the page range and starts the progress dialog.
 * The progress dialog calls back into ProcessCreateBookmarks, which wraps each document in its own
 * transaction and calls ApplyCreateBookmarks per document. Cancelling sets a static flag that the
 * page loop checks. That flag makes the current document's transaction roll back and stops the
 * remaining documents.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Fonts;
using DradeZa.Outlines;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static Mirilix.Windows.AutoMark.AutomarkUtil;
using Mirilix.Revu.ViewModel.Core;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.Dialogs.Actions;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Utilities.GUI;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    public class DialogCreateBookmarksViewModel : WindowViewModel
    {
        private const string KEY_CREATE_BOOKMARKS_MULTI_MOD_MSG = "CreateBookmarksMuiltiModMsg";

        /// <summary>
        /// Drives the progress UI and invokes ProcessCreateBookmarks and OnProgressCancel through
        /// the events wired in the constructor.
        /// </summary>
        private DialogProgressViewModel m_oDialogProgress;

        /// <summary>
        /// Result of the most recent ApplyCreateBookmarks call. The finally block in
        /// ProcessCreateBookmarks reads it to choose between committing and cancelling the
        /// transaction.
        /// </summary>
        private bool m_bSuccess = false;
        /// <summary>
        /// Progress added per processed page, set in RunProcess to 1 divided by the total page
        /// count of all documents.
        /// </summary>
        private float m_fFactor = 0.0f;
        private int m_iCounter = 0;

        private readonly IShowMessage _messageManager;
        /// <summary>
        /// Both modes are copied from the UI in OnOkExecute just before the run, so changes made
        /// while processing are not seen.
        /// </summary>
        private CreateModeEnum m_eMode = CreateModeEnum.PageLabel;
        private ScaleItem.ScaleItemEnum m_eScaleMode = ScaleItem.ScaleItemEnum.FitPage;

        private enum CreateModeEnum
        {
            PageLabel,
            Region
        }

        /// <summary>
        /// Objects for Region
        /// </summary>
        private readonly Windows.AutoMark.AutomarkUtil.RegionManager m_oRegionManager;

        public DialogCreateBookmarksViewModel(Document pActiveDocument, int pActivePage, 
            List<int> pSelectedPages, IShowMessage messageManager, DMS.IWinDMSManager dmsManager)
        {
            // The region manager receives a callback that protects each page's text while a region
            // string is evaluated on it.
            this.m_oRegionManager = new Windows.AutoMark.AutomarkUtil.RegionManager((p) =>
            {
                Redline.Core.PageManager.ProtectTextPage(p);
            });

            this.LoadScales();

            this.CurrentPageRangeViewModel = new PageRangeViewModel(true, pActiveDocument, pActivePage, pSelectedPages,
                RangeGroups.Default, dmsManager);
            this.CurrentPageRangeViewModel.RequiresSave = true;

            this.m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrCreatingBookmarks, true);
            this.m_oDialogProgress.OnProgressProcess += this.ProcessCreateBookmarks;
            this.m_oDialogProgress.OnProgressCancel += this.OnProgressCancel;

            this.SelectCommand = new RelayCommand<object>((e) => { this.Select(); });

            // Order matters here. Setting RectangleText also checks the region option, and the
            // next line then switches back to page labels, so page labels end up as the default.
            this.RectangleText = CoreLoc.Translated.StrFeatureSelect;
            this.PagesLabelsChecked = true;
            this.SelectingRegion = false;

            _messageManager = messageManager;
        }

        public override string Title => CoreLoc.Translated.StrCreateBookmarks;

        public PageRangeViewModel CurrentPageRangeViewModel { get; private set; }

        public ICommand SelectCommand { get; }

        private List<ScaleItem> _pageScaleItems;
        /// <summary>
        /// Zoom choices shown in the dialog. Setting a different list raises a change notification
        /// for the binding.
        /// </summary>
        public List<ScaleItem> PageScaleItems
        {
            get => this._pageScaleItems;
            set
            {
                if (this._pageScaleItems != value)
                {
                    this._pageScaleItems = value;
                    this.RaisePropertyChanged(nameof(this.PageScaleItems));
                }
            }
        }

        /// <summary>
        /// Fills the list with the four supported zoom modes and selects Fit Page, which matches
        /// the initial value of m_eScaleMode.
        /// </summary>
        private void LoadScales()
        {
            this.PageScaleItems = new List<ScaleItem>();
            ScaleItem defaultScale = new ScaleItem(ScaleItem.ScaleItemEnum.FitPage);
            this.PageScaleItems.Add(defaultScale);
            this.PageScaleItems.Add(new ScaleItem(ScaleItem.ScaleItemEnum.ActualSize));
            this.PageScaleItems.Add(new ScaleItem(ScaleItem.ScaleItemEnum.FitWidth));
            this.PageScaleItems.Add(new ScaleItem(ScaleItem.ScaleItemEnum.InheritZoom));

            this.SelectedPageScale = defaultScale;
        }

        private ScaleItem _selectedPageScale;
        public ScaleItem SelectedPageScale
        {
            get => _selectedPageScale;
            set
            {
                if (this._selectedPageScale != value)
                {
                    this._selectedPageScale = value;
                    this.RaisePropertyChanged(nameof(this.SelectedPageScale));
                }
            }
        }

        /// <summary>
        /// SelectingRegion is set before the dialog is asked to close with No, so it is already
        /// true when that result is handled. The label and the region option change only when
        /// GetRegions reports success.
        /// </summary>
        private void Select()
        {
            this.SelectingRegion = true;
            this.RequestClose(BBDialogResult.No);
            if (this.m_oRegionManager.GetRegions())
            {
                this.RectangleText = CoreLoc.Translated.StrEditEllipses;
                this.PageRegionChecked = true;
            }
        }

        private string _rectangleText;
        /// <summary>
        /// Any change of this text also checks the region option, which through PageRegionChecked
        /// unchecks page labels.
        /// </summary>
        public string RectangleText
        {
            get { return this._rectangleText; }
            set
            {
                if (this._rectangleText != value)
                {
                    this._rectangleText = value;
                    this.RaisePropertyChanged(nameof(this.RectangleText));

                    this.PageRegionChecked = true;
                }
            }
        }

        /// <summary>
        /// Documents with no selected pages are skipped. Each other document gets its own
        /// bookmark-rebuild transaction, and the loop stops at the first document that fails or is
        /// cancelled, so later documents stay untouched.
        /// </summary>
        private void ProcessCreateBookmarks(DialogProgressViewModel pDialogProgress)
        {
            foreach (var pageRangeDocItem in this.CurrentPageRangeViewModel.DocItemList)
            {
                if (pageRangeDocItem.Pages.Count == 0)
                    continue;

                var document = pageRangeDocItem.Document;
                var pages = pageRangeDocItem.Pages;

                document.TransactionStart(CoreLoc.Translated.StrCreateBookmarks, DocTransRebuildEnum.Bookmarks);

                try
                {
                    // Reset before the call so that an exception thrown inside
                    // ApplyCreateBookmarks leaves it false and the finally block cancels the
                    // transaction.
                    this.m_bSuccess = false;
                    this.m_bSuccess = ApplyCreateBookmarks(document, this.ProgressPageUpdate, pages, this.m_eMode,
                        this.m_eScaleMode, this.m_oRegionManager, out _);
                }
                finally
                {

                    if (this.m_bSuccess)
                    {
                        document.TransactionEnd();
                    }
                    else
                    {
                        document.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                    }
                }

                if (!this.m_bSuccess)
                    break;
            }
        }

        public bool SelectingRegion { get; set; }
        /// <summary>
        /// Static, so it is shared by every instance of this view model. RunProcess clears it
        /// before each run.
        /// </summary>
        private static bool UserCancel = false;

        /// <summary>
        /// Reuses the document's outline or creates one, then walks the page indices in order and
        /// appends root-level entries. The return value is false only when the user cancelled;
        /// pCount is set to zero.
        /// </summary>
        private static bool ApplyCreateBookmarks(Document pDoc, Handler pProgressPageUpdate, List<int> pPages, CreateModeEnum pMode,
            ScaleItem.ScaleItemEnum pScaleMode,
            Windows.AutoMark.AutomarkUtil.RegionManager pRegionManager,
            out int pCount)
        {
            pCount = 0;

            Outline outline = pDoc.DocCatalog.Outline ?? pDoc.DocCatalog.CreateOutline();

            for (int CountIndex = 0; CountIndex < pPages.Count; CountIndex++)
            {
                // Checked once per page, so a cancel takes effect before the next page is touched.
                if (UserCancel)
                    break;

                Page page = pDoc.DocCatalog.Pages[pPages[CountIndex]];

                // The ?? operator binds tighter than ?:, so the fallback applies only in
                // page-label mode. For example, an unlabeled page with Index 4 becomes the
                // localized word for page followed by " 5". In region mode the text comes from the
                // region manager.
                var bookmarkText = pMode == CreateModeEnum.PageLabel ?
                    page.PageLabel(false) ?? CoreLoc.Translated.StrPage + " " + (page.Index + 1).ToString() :
                    pRegionManager.EvaluateRegionString(page);
                
                // A page with no text gets no bookmark but still advances the progress.
                if (!string.IsNullOrEmpty(bookmarkText))
                {
                    ActionGoTo action = AAction.CreateAction(pDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                    var box = page.CropBox;
                    switch (pScaleMode)
                    {
                        case ScaleItem.ScaleItemEnum.FitPage: action.EditFit(page);
                            break;
                        // The XYZ destination is placed at the left-bottom corner of the crop box.
                        // A zoom of 1 is 100 percent, while the zoom of 0 in the InheritZoom case
                        // keeps the reader's current zoom, as defined for PDF XYZ destinations.
                        case ScaleItem.ScaleItemEnum.ActualSize: action.EditXYZ(page, new BBPointF(box.Left, box.Bottom), 1);
                            break;
                        case ScaleItem.ScaleItemEnum.FitWidth: action.EditFitH(page, -32768f);
                            break;
                        case ScaleItem.ScaleItemEnum.InheritZoom: action.EditXYZ(page, new BBPointF(box.Left, box.Bottom), 0);
                            break;
                    }
                    outline.AddChild(bookmarkText, action);
                }
                pProgressPageUpdate();
            }

            return !UserCancel;
        }

        /// <summary>
        /// Progress runs from 0 to 1 across all documents. With 4 pages in total, m_fFactor is 0.25
        /// and the third update sets 0.75.
        /// </summary>
        private void ProgressPageUpdate()
        {
            this.m_iCounter++;
            this.m_oDialogProgress.Progress = this.m_iCounter * this.m_fFactor;
        }

        /// <summary>
        /// Only sets flags; the page loop in ApplyCreateBookmarks notices the flag and stops.
        /// </summary>
        private void OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            UserCancel = true;
            this.m_bSuccess = false;
        }

        /// <summary>
        /// Detaches both handlers that the constructor attached to the progress dialog.
        /// </summary>
        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            pDialogProgress.OnProgressProcess -= this.ProcessCreateBookmarks;
            pDialogProgress.OnProgressCancel -= this.OnProgressCancel;
        }

        private void CleanUp(PageRangeViewModel.DlgResult result)
        {
            this.CurrentPageRangeViewModel.CleanUp(result);
        }

        /// <summary>
        /// In region mode a valid region is required. Otherwise an error is shown and the method
        /// returns, leaving the dialog open. The dialog closes through the base OK handling only
        /// when RunProcess actually ran.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            this.m_eScaleMode = this.SelectedPageScale.Scale;

            if (this.PagesLabelsChecked)
            {
                this.m_eMode = CreateModeEnum.PageLabel;
            }
            else
            {
                if (this.m_oRegionManager.IsValid == false)
                {
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrPleaseChooseRectangleWithText);
                    return;
                }

                this.m_eMode = CreateModeEnum.Region;
            }

            if (RunProcess())
            {
                base.OnOkExecute(arg);
            }
        }

        private bool _pagesLabelsChecked;
        /// <summary>
        /// Together with PageRegionChecked, this forms a mutually exclusive pair. The backing field
        /// is stored before the partner is set, so the partner's reverse assignment finds an equal
        /// value and the recursion stops after one round.
        /// </summary>
        public bool PagesLabelsChecked
        {
            get { return this._pagesLabelsChecked; }
            set
            {
                if (this._pagesLabelsChecked != value)
                {
                    this._pagesLabelsChecked = value;
                    this.PageRegionChecked = !value;
                    this.RaisePropertyChanged(nameof(PagesLabelsChecked));
                }
            }
        }

        private bool _pageRegionChecked;
        public bool PageRegionChecked
        {
            get { return this._pageRegionChecked; }
            set
            {
                if (this._pageRegionChecked != value)
                {
                    this._pageRegionChecked = value;
                    this.PagesLabelsChecked = !value;
                    this.RaisePropertyChanged(nameof(PageRegionChecked));
                }
            }
        }

        #region RunProcess

        /// <returns>true - We are running the process</returns>
        private bool RunProcess()
        {
            if (!CurrentPageRangeViewModel.ValidateNonZeroPagesSingleDoc(Title))
                return false;

            // The confirmation appears only when some documents in the range are temporary. The
            // key lets the show-again manager remember the user's choice.
            if (CurrentPageRangeViewModel.TmpDocuments.Count > 0
                && Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrAreYouSureModAndSave, KEY_CREATE_BOOKMARKS_MULTI_MOD_MSG).ToBB() != BBDialogResult.OK)
                return false;

            if (!CurrentPageRangeViewModel.RunProcessInit())
                return false;

            // Prepare for process run
            m_bSuccess = false;
            // Summed over every document, so progress spans the whole run rather than restarting
            // for each document.
            m_fFactor = 1.0f / CurrentPageRangeViewModel.DocItemList.Sum(prdi => prdi.Pages.Count);

            m_iCounter = 0;
            UserCancel = false;

            // Work and cancellation reach this class through the OnProgressProcess and
            // OnProgressCancel handlers. Once this call returns, the handlers are detached and the
            // page range is cleaned up with an OK result.
            m_oDialogProgress.RunProgressTask(progressOnly: false);

            CleanUpProgress(m_oDialogProgress);
            this.CleanUp(PageRangeViewModel.DlgResult.OK);

            Redline.Core.RefreshDisplay();

            return true;
        }

        #endregion
    }
}
