/*
 * Lets the user replace a page range of the active document with a page range taken from another
 * document, and runs the replacement behind a progress dialog. Init on the view model finds the
 * source document in the shared Documents collection, or opens it into a private collection from a
 * file path or the first DMS entry. Init then checks that the source allows assembly and seeds the
 * range text boxes. Each text setter parses and clamps its value, and CheckPages copies the target
 * range onto the source range until the user edits the source range. On OK the window checks the
 * ranges and runs ProcessInsertion through the progress dialog, inside a document transaction;
 * progress events are matched by REPLACE_ID, and afterwards the handlers are removed and the view
 * model's CleanUp closes any privately opened documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.DMS;
using DradeZa.Util;
using DradeZa.Outlines;
using System.Windows.Input;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using UniqueID = DradeZa.UniqueID;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    public partial class DialogReplacePages : ViewModelWindow
    {
        #region Private Fields

        /// <summary>
        /// Created once per window. Its events are wired in the constructor and unwired by
        /// CleanUpProgress.
        /// </summary>
        private DialogProgressViewModel m_oDialogProgress;
        /// <summary>
        /// One value shared by every instance of this dialog. It is handed to the view model, which
        /// passes it to ApplyReplacePages. Documents_OnProgressDoc compares it with incoming events
        /// so that progress from other operations on the shared Documents event is ignored.
        /// </summary>
        private static readonly int REPLACE_ID = UniqueID.Get();

        #endregion

        public DialogReplacePages(DialogReplacePagesViewModel dialogReplacePagesViewModel)
        {
            InitializeComponent();
            m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrInsertingPages, true, 0, 100);

            dialogReplacePagesViewModel.ReplaceID = REPLACE_ID;
            m_oDialogProgress.OnProgressProcess += dialogReplacePagesViewModel.ProcessInsertion;
            m_oDialogProgress.OnProgressCancel += m_oDialogProgress_OnProgressCancel;
            // This subscribes to the shared Documents collection, which keeps a reference to this
            // window until CleanUpProgress removes the handler. Each exit path therefore has to
            // reach CleanUp or CleanUpProgress.
            Redline.Core.Documents.OnProgressDoc += Documents_OnProgressDoc;
            dialogReplacePagesViewModel.OkCommand = new RelayCommand<object>(e =>
            {
                buttonOK_Click();
                // DialogResult is a nullable bool, so comparing with true treats both null and
                // false as failure.
                if (DialogResult == true)
                {
                    Close();
                }
                else
                {
                    // Setting DialogResult to false has already closed the window.
                    CleanUp();
                    dialogReplacePagesViewModel.CleanUp();
                }
            });

            dialogReplacePagesViewModel.CancelCommand = new RelayCommand<object>(e =>
            {
                CleanUp();
                dialogReplacePagesViewModel.CleanUp();
                Close();
            });

            // DataContext is set last, but the handlers and CleanUpProgress cast it back to the
            // view model, so it must not be replaced while the window is open.
            DataContext = dialogReplacePagesViewModel;
        }

        #region Event Handlers

        /// <summary>
        /// Runs when the user cancels the progress dialog. Marking Success false keeps the failure
        /// in place when buttonOK_Click later copies Success into DialogResult.
        /// </summary>
        internal void m_oDialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            DialogResult = false;
            ((DialogReplacePagesViewModel)DataContext).Success = false;
        }

        /// <summary>
        /// Helper method for cleaning up progress dialog.
        /// </summary>
        /// <param name="pDialogProgress"></param>
        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            // Removes exactly the three subscriptions made in the constructor. It reads
            // DataContext, so it has to run while the view model is still attached.
            pDialogProgress.OnProgressProcess -= ((DialogReplacePagesViewModel)this.DataContext).ProcessInsertion;
            pDialogProgress.OnProgressCancel -= m_oDialogProgress_OnProgressCancel;
            Redline.Core.Documents.OnProgressDoc -= Documents_OnProgressDoc;
        }

        private void Documents_OnProgressDoc(Document pDoc, float pProgress, int pProgressID)
        {
            if (pProgressID == REPLACE_ID)
            {
                m_oDialogProgress.Progress = pProgress;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Checks the two ranges, stores the content-only preference, runs the replacement and
        /// reports the outcome through DialogResult. Each check that fails shows a message and sets
        /// DialogResult to false without touching the document.
        /// </summary>
        private void buttonOK_Click()
        {
            DialogReplacePagesViewModel dialogReplacePagesViewModel = (DialogReplacePagesViewModel)this.DataContext;
            // Reset first so that every early return below reports failure.
            dialogReplacePagesViewModel.Success = false;

            // PageInDiff + 1 is the number of pages in the range. The end setter never moves the
            // start down, so end can fall below start: with start 5 and end 3 the diff is -2, the
            // count is -1, and the range is rejected.
            if (dialogReplacePagesViewModel.PageInDiff + 1 <= 0)
            {
                DialogMessage oNoPages = new DialogMessage(DialogMessage.DialogMessageEnum.Msg)
                {
                    Statement = CoreLoc.Regional.StrThereAreNoPagesToRemove
                };

                oNoPages.ShowDialog(this);
                DialogResult = false;
                return;
            }

            if (dialogReplacePagesViewModel.PageOutDiff + 1 <= 0)
            {
                DialogMessage oNoPages = new DialogMessage(DialogMessage.DialogMessageEnum.Msg)
                {
                    Statement = CoreLoc.Regional.StrThereAreNoPagesToAdd
                };

                oNoPages.ShowDialog(this);
                DialogResult = false;
                return;
            }

            // Content-only replacement needs equally long ranges. Target pages 2–4 with source
            // pages 1–3 both have diff 2 and are accepted; source pages 1–2 would be rejected.
            if (dialogReplacePagesViewModel.ReplaceContentOnly && (dialogReplacePagesViewModel.PageInDiff != dialogReplacePagesViewModel.PageOutDiff))
            {
                DialogMessage oNoPages = new DialogMessage(DialogMessage.DialogMessageEnum.Msg)
                {
                    Statement = CoreLoc.Translated.StrReplaceContentOnlyMsg
                };

                oNoPages.ShowDialog(this);
                DialogResult = false;
                return;
            }

            // The preference is saved only after validation passes. Init reads it back the next
            // time the dialog opens.
            APreferences.Keg.DocReplacePagesContentOnly = dialogReplacePagesViewModel.ReplaceContentOnly;

            m_oDialogProgress.Message = String.Format(CoreLoc.Translated.StrReplacingPagesIn, Path.GetFileName(dialogReplacePagesViewModel.DocInFileName));
            // ProcessInsertion runs as this task's work. The lines after it rely on the Success
            // value that ProcessInsertion leaves behind.
            m_oDialogProgress.RunProgressTask(false);

            CleanUpProgress(m_oDialogProgress);

            // This step for cleanup
            dialogReplacePagesViewModel.CleanUp();

            this.DialogResult = dialogReplacePagesViewModel.Success;
        }

        /// <summary>
        /// Cleans the dialog up.
        /// </summary>
        private void CleanUp()
        {
            CleanUpProgress(m_oDialogProgress);
        }
        #endregion

        /// <summary>
        /// Pushes the text to the bound property on every keystroke, so the range setters run while
        /// the user is typing. That is why they return early on empty text instead of rewriting it.
        /// </summary>
        public void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            ((System.Windows.Controls.TextBox)sender).GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
        }
    }

    /// <summary>
    /// Holds the two documents and their 1-based inclusive page ranges. It parses and clamps range
    /// text typed by the user and performs the replacement when the progress dialog calls it.
    /// </summary>
    public class DialogReplacePagesViewModel : Mirilix.Core.Utilities.Eventing.Weak.WeakPropertyChangedNotifier
    {
        #region Private Fields

        /// <summary>
        /// The document whose pages are removed. Its file name feeds RemovePagesHeader.
        /// </summary>
        private Document m_oDocIn;
        private int m_iStartPageIn;
        private int m_iEndPageIn;
        private bool m_bReplaceContentOnly;

        /// <summary>
        /// Non-null only when Init opened the source document privately. CleanUp closes everything
        /// in it.
        /// </summary>
        private Documents m_oDocuments;
        /// <summary>
        /// The document that supplies the new pages.
        /// </summary>
        private Document m_oDocOut;
        private int m_iStartPageOut;
        private int m_iEndPageOut;

        private int m_iReplaceID;

        /// <summary>
        /// True while the source range still follows the target range. The source-range change
        /// handlers clear it, which stops CheckPages from overwriting the source range.
        /// </summary>
        private bool m_bUnchanged = true;

        /// <summary>
        /// Re-entrancy guard. While a change handler writes other text properties, it makes their
        /// handlers return at once, so those setters only store and announce the value.
        /// </summary>
        private bool m_bDisableUpdates;
        private bool m_bSuccess;

        private string _removePagesHeader;
        private string _replacePagesHeader;

        private string _ofPagesInText;
        private string _ofPagesOutText;

        private string _startPageInText;
        private string _endPageInText;
        private string _startPageOutText;
        private string _endPageOutText;

        private bool _replacePageContentOnlyChecked;

        #endregion

        #region members
        /// <summary>
        /// Creates a new instance of DialogReplacePagesViewModel.
        /// </summary>
        public DialogReplacePagesViewModel()
            : base()
        {
            m_bSuccess = false;
            m_bUnchanged = true;
            m_bDisableUpdates = false;
            m_oDocuments = null;
            m_iReplaceID = 0;
        }
        #endregion

        #region Public Properties

        public System.Windows.Input.ICommand CancelCommand { get; set; }

        public System.Windows.Input.ICommand OkCommand { get; set; }
        #endregion

        #region Public Methods
        public bool Init(Document pActiveDocument, int pActivePage, string pReplaceWithFile, List<ADMSDocument> pDMSDocumentList, IShowMessage messageManager)
        {
            m_bSuccess = false;
            m_oDocIn = pActiveDocument;
            // The incoming page index is zero-based. Index 0 becomes page 1 in both the start and
            // end fields.
            m_iStartPageIn = pActivePage + 1;
            m_iEndPageIn = pActivePage + 1;
            m_bReplaceContentOnly = APreferences.Keg.DocReplacePagesContentOnly;

            // Looks for the source document in the shared collection first, keyed by the DMS
            // remote path when a list is given, otherwise by the file path. Only the first list
            // entry is used.
            m_oDocOut = Redline.Core.Documents[pDMSDocumentList != null? pDMSDocumentList[0].RemoteFilePath : pReplaceWithFile];
            if (m_oDocOut == null)
            {
                try
                {
                    m_oDocuments = new Documents(null);
                    // Password prompts are routed to the application handler only while opening.
                    // Both the normal path and the catch path remove the handler again.
                    m_oDocuments.OnPromptPassword += Revu.Application.DocumentsOnPromptPassword;

                    Documents.DocumentOpenResultEnu eDocOpenResult;
                    if (pDMSDocumentList != null)
                    {    // open DMS document
                        ADMSDocument oDMSDocument = pDMSDocumentList[0];
                        m_oDocOut = m_oDocuments.Open(oDMSDocument.LocalFileName, false, out eDocOpenResult, false, oDMSDocument, null, default, true, false);
                    }
                    else
                    {
                        m_oDocOut = m_oDocuments.OpenShared(null, pReplaceWithFile, false, out eDocOpenResult);
                    }

                    // A locked or inaccessible file is reported here. m_oDocOut then stays null,
                    // so the null check below cleans up and returns false.
                    if (m_oDocOut == null && eDocOpenResult == Documents.DocumentOpenResultEnu.FileLocked)
                    {
                        string sMsg = String.Format(CoreLoc.Translated.StrFileLockedByUser, pReplaceWithFile);
                        PDFUtil.Report.Err(sMsg);
                        messageManager.DoErrorMessage(sMsg);
                    }
                    else if (m_oDocOut == null && eDocOpenResult == Documents.DocumentOpenResultEnu.FileNotAccessible)
                    {
                        string sMsg = String.Format(CoreLoc.Translated.StrUnableToAccessFile, pReplaceWithFile);
                        PDFUtil.Report.Err(sMsg);
                        messageManager.DoErrorMessage(sMsg);
                    }

                    m_oDocuments.OnPromptPassword -= Revu.Application.DocumentsOnPromptPassword;
                }
                catch (PDFFileFormateException oPDFFileFormatException)
                {
                    m_oDocuments.OnPromptPassword -= Revu.Application.DocumentsOnPromptPassword;
                    PDFUtil.Report.Err(oPDFFileFormatException);
                    messageManager.DoErrorMessage(oPDFFileFormatException.Message);
                    CleanUp();
                    return (false);
                }
            }
            if (m_oDocOut == null)
            {
                CleanUp();
                return (false);
            }

            // Assembly rights are checked only when the document has security enabled.
            if (m_oDocOut.SecurityEnabled && !m_oDocOut.DocSecurityFlags.CanAssembleDocument)
            {
                StringBuilder sMsg = new StringBuilder();
                sMsg.AppendFormat(CoreLoc.Translated.StrFileIsProtectedCannotReplacePages, Path.GetFileName(m_oDocOut.FileName));
                DialogMessage msg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sMsg.ToString());
                msg.ShowDialog();
                msg.Dispose();
                CleanUp();
                return (false);
            }


            RemovePagesHeader = Path.GetFileName(m_oDocIn.FileName);
            ReplacePagesHeader = Path.GetFileName(m_oDocOut.FileName);

            OfPagesInText = CoreLoc.Translated.StrOf + " " + m_oDocIn.DocCatalog.Pages.Count;
            OfPagesOutText = CoreLoc.Translated.StrOf + " " + m_oDocOut.DocCatalog.Pages.Count;

            // Setting the start text runs StartPageInChanged, which clamps the value and calls
            // CheckPages, and that seeds the source range text.
            StartPageInText = m_iStartPageIn.ToString();
            EndPageInText = m_iEndPageIn.ToString();
            ReplacePageContentOnlyChecked = m_bReplaceContentOnly;
            CheckPages();

            // Everything is valid, lets reset this
            m_bUnchanged = true;

            return (true);
        }

        public string RemovePagesHeader
        {
            get
            {
                return _removePagesHeader;
            }
            set
            {
                if (this._removePagesHeader != value)
                {
                    this._removePagesHeader = value;
                    RaisePropertyChanged("RemovePagesHeader");
                }
            }
        }

        public string ReplacePagesHeader
        {
            get
            {
                return _replacePagesHeader;
            }
            set
            {
                if (this._replacePagesHeader != value)
                {
                    this._replacePagesHeader = value;
                    RaisePropertyChanged("ReplacePagesHeader");
                }
            }
        }

        public string OfPagesInText
        {
            get
            {
                return _ofPagesInText;
            }
            set
            {
                if (this._ofPagesInText != value)
                {
                    this._ofPagesInText = value;
                    RaisePropertyChanged("OfPagesInText");
                }
            }
        }

        public string OfPagesOutText
        {
            get
            {
                return _ofPagesOutText;
            }
            set
            {
                if (this._ofPagesOutText != value)
                {
                    this._ofPagesOutText = value;
                    RaisePropertyChanged("OfPagesOutText");
                }
            }
        }

        /// <summary>
        /// Applies a new target start page. Empty text returns without rewriting, so the box can be
        /// cleared while typing. Unparseable text keeps the previous number, because the exception
        /// is swallowed and iStart keeps its old value. In a 10-page document, typing "25" also
        /// keeps the old value and writes it back.
        /// </summary>
        private void StartPageInChanged()
        {
            if (m_bDisableUpdates == false)
            {
                int iStart = m_iStartPageIn;
                try
                {
                    if (StartPageInText.Length > 0)
                        iStart = System.Int32.Parse(StartPageInText);
                    else
                        return;
                }
                catch (Exception)
                {
                }

                if ((iStart <= m_oDocIn.DocCatalog.Pages.Count) && (iStart > 0))
                {
                    m_iStartPageIn = iStart;
                }

                m_bDisableUpdates = true;
                // Writes the backing field directly, because the setter that called this method
                // raises the change notification after it returns.
                _startPageInText = m_iStartPageIn.ToString();

                // Keeps start ≤ end by raising the end. The guard is set, so EndPageInChanged
                // returns without reparsing.
                if (m_iStartPageIn > m_iEndPageIn)
                {
                    m_iEndPageIn = m_iStartPageIn;
                    EndPageInText = m_iEndPageIn.ToString();
                }
                CheckPages();
                m_bDisableUpdates = false;
            }
        }

        public string StartPageInText
        {
            get
            {
                return _startPageInText;
            }
            set
            {
                if (this._startPageInText != value)
                {
                    // The order is store, then handle, then notify. The handler may overwrite the
                    // stored text with a corrected value, and that corrected text is what gets
                    // announced.
                    this._startPageInText = value;
                    StartPageInChanged();
                    RaisePropertyChanged("StartPageInText");
                }
            }
        }

        public string EndPageInText
        {
            get
            {
                return _endPageInText;
            }
            set
            {
                if (this._endPageInText != value)
                {
                    this._endPageInText = value;
                    EndPageInChanged();
                    RaisePropertyChanged("EndPageInText");
                }
            }
        }

        public string StartPageOutText
        {
            get
            {
                return _startPageOutText;
            }
            set
            {
                if (this._startPageOutText != value)
                {
                    this._startPageOutText = value;
                    StartPageOutChanged();
                    RaisePropertyChanged("StartPageOutText");
                }
            }
        }

        public string EndPageOutText
        {
            get
            {
                return _endPageOutText;
            }
            set
            {
                if (this._endPageOutText != value)
                {
                    this._endPageOutText = value;
                    EndPageOutChanged();
                    RaisePropertyChanged("EndPageOutText");
                }
            }
        }

        /// <summary>
        /// Drops both document references and closes only the privately opened collection. A source
        /// document found in the shared collection stays open. After this, the range handlers and
        /// ProcessInsertion would dereference null documents, so CleanUp must be the last call on
        /// this object.
        /// </summary>
        public void CleanUp()
        {
            m_oDocIn = null;
            m_oDocOut = null;
            if (m_oDocuments != null)
            {
                m_oDocuments.CloseAll(false, false);
                m_oDocuments = null;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Updates the dialog boxes based on user input.
        /// Makes sure the "out" page ranges end up in appropriate places
        /// with respect to their corresponding "in" ranges
        /// </summary>
        private void CheckPages()
        {
            // only update out ranges if user has not changed out ranges
            if (m_bUnchanged)
            {
                int iPageCountOut = m_oDocOut.DocCatalog.Pages.Count;
                if (m_iStartPageIn <= iPageCountOut)
                {
                    m_iStartPageOut = m_iStartPageIn;
                }
                else
                {
                    m_iStartPageOut = 1;
                }

                if (m_iEndPageIn <= iPageCountOut)
                {
                    m_iEndPageOut = m_iEndPageIn;
                }
                else if (m_iEndPageIn >= m_iStartPageIn)
                {
                    m_iEndPageOut = m_iStartPageOut + m_iEndPageIn - m_iStartPageIn;
                    if (m_iEndPageOut > iPageCountOut)
                    {
                        m_iEndPageOut = iPageCountOut;
                    }
                }

                // When this runs inside a change handler, the guard is set, so these setters do
                // not reach the source handlers and m_bUnchanged stays true.
                StartPageOutText = m_iStartPageOut.ToString();
                EndPageOutText = m_iEndPageOut.ToString();
            }
        }

        /// <summary>
        /// Callback function for Replace Pages progress dialog
        /// </summary>
        /// <param name="pDialogProgress"></param>
        internal void ProcessInsertion(DialogProgressViewModel pDialogProgress)
        {
            // create array of page numbers to be removed
            List<int> listPagesToRemove = new List<int>();
            for (int i = m_iStartPageIn - 1; i < m_iEndPageIn; i++)
            {
                listPagesToRemove.Add(i);
            }

            // create array of page numbers to be added
            List<int> listPagesToAdd = new List<int>();
            for (int i = m_iStartPageOut - 1; i < m_iEndPageOut; i++)
            {
                listPagesToAdd.Add(i);
            }
            m_oDocIn.TransactionStart(CoreLoc.Translated.StrReplacePages, DocTransRebuildEnum.Partial, null);
            List<DestinationInfo> allDestinationInfo = new List<DestinationInfo>();
            try
            {
                // Cleared before the call so that an exception from ApplyReplacePages leaves it
                // false. The finally block then cancels the transaction before the exception
                // continues upward.
                m_bSuccess = false;

                m_bSuccess = Mirilix.Windows.Dialogs.SlipSheet.SlipSheetManager.ApplyReplacePages(m_oDocIn, listPagesToRemove,
                    m_oDocOut, listPagesToAdd,
                    m_bReplaceContentOnly,
                    m_iReplaceID, allDestinationInfo, false, false);
            }
            finally
            {
                if (m_bSuccess)
                {
                    // Runs before TransactionEnd, so the measurement update is recorded in the
                    // same transaction as the page replacement.
                    MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(m_oDocIn, "Page Index");
                    m_oDocIn.TransactionEnd();
                }
                else
                {
                    m_oDocIn.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                }
            }
        }

        public bool ReplacePageContentOnlyChecked
        {
            set
            {
                if (_replacePageContentOnlyChecked != value)
                {
                    this._replacePageContentOnlyChecked = value;
                    RaisePropertyChanged("ReplacePageContentOnlyChecked");
                    // Init sets this property with updates enabled, so the stored preference
                    // reaches m_bReplaceContentOnly. A change made while another handler is
                    // running only updates the checkbox value.
                    if (m_bDisableUpdates == false)
                    {
                        m_bDisableUpdates = true;
                        m_bReplaceContentOnly = value;
                        m_bDisableUpdates = false;
                    }
                }
            }
            get
            {
                return _replacePageContentOnlyChecked;
            }
        }

        /// <summary>
        /// Applies a new target end page using the same parse and clamp rules as the start. It
        /// never moves the start, so an end below the start is possible here and is caught only by
        /// the OK check.
        /// </summary>
        private void EndPageInChanged()
        {
            if (m_bDisableUpdates == false)
            {
                int iEnd = m_iEndPageIn;
                try
                {
                    if (EndPageInText.Length > 0)
                        iEnd = System.Int32.Parse(EndPageInText);
                    else
                        return;
                }
                catch (Exception)
                {
                }

                if ((iEnd <= m_oDocIn.DocCatalog.Pages.Count) && (iEnd > 0))
                {
                    m_iEndPageIn = iEnd;
                }

                m_bDisableUpdates = true;
                // Goes through the setter with the guard set. The nested EndPageInChanged returns
                // at once, and the setter announces the corrected text if it differs.
                EndPageInText = m_iEndPageIn.ToString();
                CheckPages();
                m_bDisableUpdates = false;
            }
        }

        /// <summary>
        /// Applies a new source end page without calling CheckPages. Even a rejected value clears
        /// m_bUnchanged, so later edits to the target range no longer move the source range.
        /// </summary>
        private void EndPageOutChanged()
        {
            if (m_bDisableUpdates == false)
            {
                int iEnd = m_iEndPageOut;
                try
                {
                    if (EndPageOutText.Length > 0)
                        iEnd = System.Int32.Parse(EndPageOutText);
                    else
                        return;
                }
                catch (Exception)
                {
                }

                if ((iEnd <= m_oDocOut.DocCatalog.Pages.Count) && (iEnd > 0))
                {
                    m_iEndPageOut = iEnd;
                }

                m_bDisableUpdates = true;
                EndPageOutText = m_iEndPageOut.ToString();
                m_bDisableUpdates = false;
                m_bUnchanged = false;       // indicate that out page ranges have been changed manually
            }
        }

        /// <summary>
        /// Applies a new source start page and raises the source end if the start passes it. Like
        /// the end handler, it detaches the source range from the target range.
        /// </summary>
        private void StartPageOutChanged()
        {
            if (m_bDisableUpdates == false)
            {
                int iStart = m_iStartPageOut;
                try
                {
                    if (StartPageOutText.Length > 0)
                        iStart = System.Int32.Parse(StartPageOutText);
                    else
                        return;
                }
                catch (Exception)
                {
                }

                if ((iStart <= m_oDocOut.DocCatalog.Pages.Count) && (iStart > 0))
                {
                    m_iStartPageOut = iStart;
                }

                m_bDisableUpdates = true;
                StartPageOutText = m_iStartPageOut.ToString();
                if (m_iStartPageOut > m_iEndPageOut)
                {
                    m_iEndPageOut = m_iStartPageOut;
                    EndPageOutText = m_iEndPageOut.ToString();
                }
                m_bDisableUpdates = false;
                m_bUnchanged = false;   // indicate that out page ranges have been changed manually
            }
        }

        #endregion

        #region Internal Properties

        internal bool Success
        {
            get
            {
                return m_bSuccess;
            }
            set
            {
                m_bSuccess = value;
            }
        }

        /// <summary>
        /// Write-only. The window sets it to REPLACE_ID, and ProcessInsertion passes it on so its
        /// progress events can be recognised.
        /// </summary>
        internal int ReplaceID
        {
            set
            {
                m_iReplaceID = value;
            }
        }

        /// <summary>
        /// End minus start, which is one less than the number of pages in the range. A single-page
        /// range gives 0.
        /// </summary>
        internal int PageInDiff
        {
            get
            {
                return m_iEndPageIn - m_iStartPageIn;
            }
        }

        internal int PageOutDiff
        {
            get
            {
                return m_iEndPageOut - m_iStartPageOut;
            }
        }

        internal bool ReplaceContentOnly
        {
            get
            {
                return m_bReplaceContentOnly;
            }
        }

        internal string DocInFileName
        {
            get
            {
                return m_oDocIn.FileName;
            }
        }
        #endregion //Internal Properties
    }
}
