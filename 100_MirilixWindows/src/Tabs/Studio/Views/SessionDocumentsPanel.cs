/*
 * Shows the documents of a studio session as a collapsible section of a panel, and adds local
 * files or document-management files to that session. The static AddToSession path, reached
 * through the two HandleAddFiles overloads, checks limits and file kinds before it queues
 * documents for upload. Each panel instance listens to its view model: changes to the session
 * document list or to the pending names rebuild m_oDocumentItems under a semaphore, and documents
 * that have stopped being pending are opened. The parent StudioPanel calls Draw and the mouse
 * handlers and passes in the scroll offsets; the header toggles m_bOpen, and the buttons made by
 * BuildSortButton offer sorting and, when permitted, adding files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Recents;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;
using static Mirilix.Windows.Tabs.Studio.StudioClientUtil;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    /// <summary>
    /// Keeps one row per session document followed by one row per pending document name, and
    /// renders these rows beneath a header that carries a sort button and, when allowed, an add
    /// button.
    /// </summary>
    public class SessionDocumentsPanel : ASessionPanel
    {
        /// <summary>
        /// Current sort choice. The constructor starts it as alphabetical, and SetRecentFileSort
        /// changes it and writes it to preferences.
        /// </summary>
        private RecentFileSortType m_eRecentFileSort;
        /// <summary>
        /// Rows that are drawn and hit-tested. RefreshDocumentsList rebuilds it with the session
        /// items first and the pending items after them.
        /// </summary>
        private readonly List<BaseItem> m_oDocumentItems;
        /// <summary>
        /// Passed as the last argument to DrawCollapsibleHeader each time the header is drawn.
        /// </summary>
        public bool Flash { get; set; }
        private readonly IWinDMSManager _dmsManager;

        /// <summary>
        /// AddToSession calls this only for documents with security enabled, and a false result
        /// leads only to a warning.
        /// </summary>
        private static bool SecurityCheck(DradeZa.Document pDoc)
        {
            return pDoc.DocSecurityFlags.CanComment;
        }

        /// <summary>
        /// Adds documents of a document management system to a session of 223's session layer (see
        /// AddToSession); an open document is found by its remote path.
        /// </summary>
        public static List<Mirilix.Studio.Client.IStudioSessionDocument> HandleAddFiles(Mirilix.Studio.Client.SessionDocuments pDocuments, List<Mirilix.Framework.DMS.ADMSDocument> pDMSDocuments)
        {
            // Each DMS document is opened from its local file, while its remote path is the name
            // looked up among the documents already open in the core.
            return AddToSession(pDocuments, pDMSDocuments.Select(dms => (dms.LocalFileName, dms.RemoteFilePath, dms)).ToList());
        }

        /// <summary>
        /// Adds files on disk to a session of 223's session layer (see AddToSession).
        /// </summary>
        public static List<Mirilix.Studio.Client.IStudioSessionDocument> HandleAddFiles(Mirilix.Studio.Client.SessionDocuments pDocuments, string[] pFiles)
        {
            // For a plain file the same path is used both to open it and to look it up among open
            // documents, and no DMS document is attached.
            return AddToSession(pDocuments, pFiles.Select(file => (file, file, (Mirilix.Framework.DMS.ADMSDocument)null)).ToList());
        }

        /// <summary>
        /// Queues each file for upload to the session, as a document: one already open is taken as
        /// it is, the others are opened here and closed again once queued. Files that would take
        /// the session over its file count limit are all refused. A name the session already has, a
        /// file over the size limit, a package and a PDF/A document are refused with a message; a
        /// secured file that takes no markups is queued with a warning; a file that does not open is
        /// left out.
        /// </summary>
        private static List<Mirilix.Studio.Client.IStudioSessionDocument> AddToSession(Mirilix.Studio.Client.SessionDocuments pDocuments, List<(string Path, string OpenName, Mirilix.Framework.DMS.ADMSDocument DMSDocument)> pFiles)
        {
            var core = Mirilix.Framework.Redline.Core;
            // The whole batch is counted against the documents already in the session. For
            // example, with a limit of 10, 8 documents in the session and 3 new files, the total
            // is 11, so none of the files are added, even though 2 would fit.
            if (pFiles.Count + pDocuments.Count > StudioClientUtil.FILE_COUNT_LIMIT)
            {
                core.DoErrorMessage(string.Format(Properties.Resources.ErrStrSessionFileLimitReached, StudioClientUtil.FILE_COUNT_LIMIT));
                return new List<Mirilix.Studio.Client.IStudioSessionDocument>();
            }

            // Password prompts raised while files open in this temporary collection go to the
            // core's handler. The handler is detached in finally, so the collection keeps no
            // reference to it.
            var docs = new Documents();
            docs.OnPromptPassword += core.DocumentsOnPromptPassword;
            try
            {
                var willUpload = new List<Document>();
                foreach (var file in pFiles)
                {
                    try
                    {
                        string fileName = System.IO.Path.GetFileName(file.Path);
                        // The match is by bare file name, so a file of the same name from another
                        // folder also counts as already present.
                        if (pDocuments.FindSessionDocumentByName(fileName) != null)
                        {
                            core.DoErrorMessage(string.Format(Properties.Resources.StrFileAlreadyExistsCanNotAdd, fileName));
                            continue;
                        }

                        // The document is looked up by OpenName first, which is the remote path
                        // for DMS files and the file path itself otherwise.
                        Document document = core.Documents[file.OpenName];
                        if (document == null)
                        {
                            // A file that fails to open is skipped here without any message of its
                            // own.
                            document = docs.Open(file.Path, false, out Documents.DocumentOpenResultEnu openResult, file.DMSDocument);
                            if (openResult != Documents.DocumentOpenResultEnu.Success)
                                continue;
                        }

                        // The size is read from the file on disk at file.Path, so for a DMS
                        // document it is the size of its local copy.
                        long fileSize = new System.IO.FileInfo(file.Path).Length;
                        if (fileSize > StudioClientUtil.FILE_SIZE_LIMIT)
                        {
                            core.DoErrorMessage(string.Format(Properties.Resources.ErrStudioFileLimitExceeded, System.IO.Path.GetFileName(document.FileName),
                                StudioClientUtil.FormatByteSize(fileSize), StudioClientUtil.FormatByteSize(StudioClientUtil.FILE_SIZE_LIMIT)));
                            continue;
                        }

                        // There is no continue here, so the document goes on to the package and
                        // PDF/A checks and can still be queued.
                        if (document.SecurityEnabled && !SecurityCheck(document))
                            core.DoWarningMessage(string.Format(Properties.Resources.StrCanNotMarkupFile, System.IO.Path.GetFileName(document.FileName)));

                        // The package and PDF/A checks come after the warning, so a secured
                        // package that takes no markups gets both the warning and the error.
                        if (document.IsPackage)
                        {
                            core.DoErrorMessage(Properties.Resources.StrCanNotAddPackageToSession);
                            continue;
                        }

                        // Any non-empty PDFArchiveFormat value marks the document as PDF/A and
                        // refuses it.
                        if (!string.IsNullOrEmpty(document.DocCatalog.PDFArchiveFormat))
                        {
                            core.DoErrorMessage(string.Format(Properties.Resources.StrCannotAddThePDFADocumentXToASession, document.FileName));
                            continue;
                        }

                        willUpload.Add(document);
                    }
                    catch (PDFFileFormateException e)
                    {
                        // A format error on one file is logged and shown, and the loop goes on
                        // with the next file. Any other exception leaves the method, still passing
                        // through finally.
                        PDFUtil.Report.Err(e);
                        core.DoErrorMessage(e.Message);
                    }
                }

                // The documents are enqueued before the finally block closes the temporary
                // collection.
                return pDocuments.EnqueueDocumentsForUpload(willUpload);
            }
            finally
            {
                docs.OnPromptPassword -= core.DocumentsOnPromptPassword;
                docs.CloseAll(false, false);
            }
        }
        /// <summary>
        /// BuildSortButton returns without adding buttons while the session is null. A later list
        /// change rebuilds the buttons once the refresh has run.
        /// </summary>
        public SessionDocumentsPanel(StudioSessionViewModel viewModel, IWinDMSManager dmsManager) : base(viewModel)
        {
            this._dmsManager = dmsManager;
            m_oDocumentItems = new List<BaseItem>();
            viewModel.PropertyChanged += ViewModelOnPropertyChanged;
            viewModel.PendingDocumentAdded += ViewModelOnPendingDocumentAdded;

            m_eRecentFileSort = RecentFileSortType.byAlpha;
            BuildSortButton();
        }

        /// <summary>
        /// Snapshot of the pending names taken at the last refresh or at the last
        /// PendingDocumentAdded event. It is used to find names that have since left the pending
        /// list.
        /// </summary>
        private readonly HashSet<string> PendingDocuments = new();
        /// <summary>
        /// A single slot, so refreshes started by overlapping async void handlers run one after
        /// another rather than interleaving their changes to the lists.
        /// </summary>
        private readonly SemaphoreSlim sync = new(1);

        /// <summary>
        /// Only the two list properties trigger a rebuild, and the buttons are rebuilt only after
        /// the refresh has finished.
        /// </summary>
        private async void ViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(StudioSessionViewModel.SessionDocumentList) || args.PropertyName == nameof(StudioSessionViewModel.PendingDocumentNames))
            {
                await RefreshDocumentsList();
                BuildSortButton();
            }
        }

        private async Task RefreshDocumentsList() 
        {
            await sync.WaitAsync();
            try
            {
                // Create clone of SessionDocumentList as a new list can overwrite the existing list during forEach
                var sessionDocList = _viewModel.SessionDocumentList?.ToList();

                // Old session rows drop their event subscriptions before the list is cleared.
                // Pending rows are not SessionDocumentItem, so OfType skips them.
                Parallel.ForEach(m_oDocumentItems.OfType<SessionDocumentItem>(), pDocument =>
                {
                    pDocument.UnregisterEvents();
                });

                m_oDocumentItems.Clear();

                // With no session list, the rows stay empty and the PendingDocuments snapshot is
                // left unchanged.
                if (sessionDocList is null)
                {
                    return;
                }

                foreach (var document in sessionDocList)
                {
                    m_oDocumentItems.Add(new SessionDocumentItem(document, _viewModel, _dmsManager));
                }

                // Example: the snapshot holds a.pdf and b.pdf and the view model now lists only
                // b.pdf as pending. a.pdf is looked up by Id.name in the new list and passed to
                // the open command; if no match is found, null is passed.
                foreach (var noLongerPendingDoc in PendingDocuments.Where(a => !_viewModel.PendingDocumentNames.Contains(a)))
                {
                    var doc = sessionDocList.FirstOrDefault(a => a.Id.name == noLongerPendingDoc);
                    _viewModel.OpenSessionDocumentCommand.Execute(doc);
                }
                // The snapshot is then replaced by the current pending names, and each of these
                // names also gets a row after the session rows.
                PendingDocuments.Clear();
                foreach (var doc in _viewModel.PendingDocumentNames)
                {
                    PendingDocuments.Add(doc);
                    m_oDocumentItems.Add(new StudioProjectPendingDocumentItem(doc, _dmsManager));
                }
            }
            finally
            {
                sync.Release();
            }
        }

        /// <summary>
        /// The snapshot is replaced without rebuilding any rows, so the next refresh compares
        /// against the names known when this event fired.
        /// </summary>
        private void ViewModelOnPendingDocumentAdded(object sender, EventArgs eventArgs)
        {
            PendingDocuments.Clear();
            foreach (var doc in _viewModel.PendingDocumentNames)
            {
                PendingDocuments.Add(doc);
            }
        }

        /// <summary>
        /// Counts both session rows and pending rows, but not the title. For example, 3 session
        /// rows and 2 pending rows give 5 * ROW_HEIGHT.
        /// </summary>
        public int HeightOfItems => m_oDocumentItems.Count * ROW_HEIGHT;

        /// <summary>
        /// The sort button is added first and the add button second. Draw places the first button
        /// at the far right, so the add button ends up to its left.
        /// </summary>
        public void BuildSortButton()
        {
            if (_viewModel.Session is null) return;
            m_oButtons.Clear();

            switch (m_eRecentFileSort)
            {
                case RecentFileSortType.byDate:
                    m_oButtons.Add(new ItemButton("SortDate", CoreLoc.Translated.StrByDate, ShowContextMenuSort));
                    break;
                case RecentFileSortType.byAlpha:
                    m_oButtons.Add(new ItemButton("SortAlphabetical", CoreLoc.Translated.StrByAlpha, ShowContextMenuSort));
                    break;
            }

            bool canAddDocuments = _viewModel.CanUploadSessionDocuments;

            // In version 1 sessions only the host may add files. In version 2, the AddDocuments or
            // FullControl permission is needed. Any other version relies only on
            // CanUploadSessionDocuments.
            if (_viewModel.Session.Info.Version == 1)
            {
                canAddDocuments = canAddDocuments && _viewModel.Session.MyPermissions.IsHost;
            }
            else if (_viewModel.Session.Info.Version == 2)
            {
                canAddDocuments = canAddDocuments && (_viewModel.Session.MyPermissions.AddDocuments ||
                                    _viewModel.Session.MyPermissions.FullControl);
            }

            if (canAddDocuments)
                m_oButtons.Add(new ItemButton("StudioUploadFile", CoreLoc.Translated.StrAddFile, AddFileToSession));
        }

        private void AddFileToSession(object sender, System.Windows.Forms.MouseEventArgs e, int pScrollOffset)
        {
            // The returned task is not awaited, so the click handler returns at once.
            _viewModel.UploadSessionDocumentsCommand.ExecuteAsync(null, false);
        }

        internal virtual void ShowContextMenuSort(object sender, System.Windows.Forms.MouseEventArgs e,
            int pScrollOffset)
        {
            try
            {
                // A click that closes the menu also reaches this button. Ignoring clicks within
                // 250 ms of the menu closing stops that click from opening the menu again, and a
                // click while the menu is open only hides it.
                if (m_oContextMenu == null && DateTime.Now - m_oContextMenuClosed < TimeSpan.FromMilliseconds(250))
                {
                    return;
                }

                if (m_oContextMenu != null)
                {
                    m_oContextMenu.Hide();
                    return;
                }

                List<System.Windows.Forms.ToolStripMenuItem> list = new List<System.Windows.Forms.ToolStripMenuItem>();
                list.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrByAlpha,
                    "SortAlphabetical", ButtonOnSortByApha));
                list.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrByDate,
                    "SortDate", ButtonOnSortByDate));
                // The index follows the order in which the items were added: 0 for alphabetical
                // and 1 for date.
                switch (m_eRecentFileSort)
                {
                    case RecentFileSortType.byDate:
                        list[1].Checked = true;
                        break;
                    case RecentFileSortType.byAlpha:
                        list[0].Checked = true;
                        break;
                }

                m_oContextMenu = new BBContextMenuStrip();
                m_oContextMenu.Items.AddRange(list.ToArray());
                var sourceControl = sender as System.Windows.Forms.Control;
                int barWidth = 0;
                if (sourceControl is RecentFilePanel control)
                {
                    barWidth = control.GetScrollBarWidth();
                }
                m_oContextMenu.Closed += ContextMenu_Closed;
                // The menu is anchored 20 px in from the right edge of the sender, further left by
                // the scroll bar width when the sender is a RecentFilePanel, and just below the
                // title after correcting for the scroll offset.
                m_oContextMenu.Show(sourceControl, new System.Drawing.Point(sourceControl.Width - 20 - barWidth, TitleRect.Bottom - pScrollOffset));
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private void ButtonOnSortByDate(object sender, EventArgs e)
        {
            this.SetRecentFileSort(RecentFileSortType.byDate);
        }

        private void ButtonOnSortByApha(object sender, EventArgs e)
        {
            this.SetRecentFileSort(RecentFileSortType.byAlpha);
        }

        private void SetRecentFileSort(RecentFileSortType pRecentFileSort)
        {
            switch (pRecentFileSort)
            {
                case RecentFileSortType.byDate:
                    _viewModel.SortDocumentsByDateCommand.Execute(null);
                    break;
                case RecentFileSortType.byAlpha:
                    _viewModel.SortDocumentsAlphabeticallyCommand.Execute(null);
                    break;
            }

            // The view model has already re-sorted by this point. The choice is then saved as an
            // int, the section is opened and the button is rebuilt to show the new order.
            m_eRecentFileSort = pRecentFileSort;
            APreferences.Keg.SessionFileSortOrder = (int)m_eRecentFileSort;
            m_bOpen = true;
            BuildSortButton();
        }


        private void ContextMenu_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
        {
            // ShowContextMenuSort reads this time stamp for its 250 ms guard.
            m_oContextMenuClosed = DateTime.Now;
            m_oContextMenu = null;
            if (sender is System.Windows.Forms.ToolStripDropDown closedMenu)
                closedMenu.BeginInvoke(new Action(closedMenu.Dispose));
        }

        /// <summary>
        /// Returns the section's Height from the base class, not the sum of the heights of the rows
        /// drawn.
        /// </summary>
        public int Draw(Graphics pGraphics, StudioPanel pParent, int pOffset, System.Drawing.Rectangle pDrawRect, int pDocumentsScrollOffset, int pDocumentsScrollBarWidth)
        {
            Matrix transform = pGraphics.Transform;

            try
            {
                // TitleFillRect, the clickable part of the header, leaves out one BUTTON_H_OFFSET
                // per button plus a scaled 4 px gap. For example, with a width of 300, an offset
                // of 30 and 2 buttons, at a scale where 4 maps to 4, the width is 300 - 60 - 4 =
                // 236.
                int offset = m_oButtons.Count > 0 ? FormsUtil.ScaleUIHiRes(4) : 0;
                TitleRect = new Rectangle(0, pOffset, pDrawRect.Width, TITLE_HEIGHT);
                TitleFillRect = new Rectangle(0, pOffset, pDrawRect.Width - (m_oButtons.Count * ItemButton.BUTTON_H_OFFSET) - offset, TITLE_HEIGHT);
                int headerWidth = pDrawRect.Width - (Math.Max(0, m_oButtons.Count - 1) * ItemButton.BUTTON_H_OFFSET);
                System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, pOffset, headerWidth, TITLE_HEIGHT);
                if (pDrawRect.IntersectsWith(TitleRect))
                {
                    ExtendedGraphics.DrawCollapsibleHeader(pGraphics, pParent.FontMenu, CoreLoc.Translated.StrDocuments, TitleFillRect, bounds, m_bMouseOverHeader, m_bMousePressedOnHeader, !m_bOpen, Flash);
                    
                    int buttonIndex = 1;
                    foreach (ItemButton button in m_oButtons)
                    {
                        // The button with 1-based index i is drawn i offsets in from the right
                        // edge and centred vertically in the title.
                        button.Draw(pGraphics, new Point(pDrawRect.Width - (ItemButton.BUTTON_H_OFFSET * buttonIndex) - offset, pOffset + ((TITLE_HEIGHT - button.Height) / 2)));
                        buttonIndex++;
                    }

                    using (SolidBrush brush = new SolidBrush(BBTheme.Theme.RecessedUIColor))
                    {
                        // A 2 px strip in the recessed color is drawn along the top of the title.
                        pGraphics.FillRectangle(brush, TitleRect.X, TitleRect.Y, TitleRect.Width, 2);
                    }
                }
                if (m_bOpen)
                {
                    // The clip keeps the scrolled rows below the title. The transform shifts the
                    // rows up by the scroll offset, and pDrawRect is shifted down by the same
                    // amount so that visibility tests are made in unscrolled coordinates.
                    pGraphics.SetClip(new System.Drawing.Rectangle(0, TitleRect.Bottom, TitleRect.Width, Height - TitleRect.Height));
                    pGraphics.TranslateTransform(0, -pDocumentsScrollOffset);
                    pDrawRect = new System.Drawing.Rectangle(pDrawRect.X, pOffset + pDocumentsScrollOffset, pDrawRect.Width - pDocumentsScrollBarWidth, m_iOpenHeight);

                    int itemTop = pOffset + TITLE_HEIGHT;
                    foreach (var documentItem in m_oDocumentItems.ToList())
                    {
                        // Each row returns its own height, which moves itemTop down to where the
                        // next row is drawn.
                        itemTop += documentItem.Draw(pGraphics, pParent.Font, pParent.FontBold, itemTop, ROW_HEIGHT, pDrawRect);
                    }
                }
                else
                {
                    foreach (var documentItem in m_oDocumentItems.ToList())
                    {
                        // While the section is collapsed, each row is told that it is not drawn.
                        documentItem.NoDraw();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                // The clip and transform are restored even when drawing fails, so the parent's
                // later painting is not affected.
                pGraphics.ResetClip();
                pGraphics.Transform = transform;
            }

            return Height;
        }

        /// <summary>
        /// Buttons are tested first with no scroll offset, since the title does not scroll. Next
        /// comes a left press on the header, and only then the rows, using the scroll offset; the
        /// first row hit ends the loop.
        /// </summary>
        internal void MouseDown(StudioPanel pPanel, System.Windows.Forms.MouseEventArgs e, int pDocumentsOffset)
        {
            if (!OverMouseSection(e.Y))
            {
                return;
            }

            for (int i = 0; i < m_oButtons.Count; i++)
            {
                if (m_oButtons[i].CheckMouseDown(pPanel, e, 0))
                {
                    pPanel.Invalidate();
                    return;
                }
            }

            Point mousePos = e.Location;
            if (TitleFillRect.Contains(mousePos) && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                m_bMousePressedOnHeader = true;
                pPanel.Invalidate();
            }
            else if (m_oDocumentItems is not null)
            {
                if (m_bOpen)
                {
                    foreach (var item in m_oDocumentItems)
                    {
                        var doc = (SessionDocumentItem)item;
                        if (doc.CheckMouseDown(pPanel, e, pDocumentsOffset))
                        {
                            pPanel.Invalidate();
                            break;
                        }
                    }
                }
            }
        }

        internal void MouseUp(StudioPanel pPanel, System.Windows.Forms.MouseEventArgs e, int pDocumentsOffset)
        {
            if (!OverMouseSection(e.Y))
            {
                return;
            }

            // The header press is cleared on every mouse-up inside the section. The final redraw
            // covers the case where no earlier branch has already invalidated the panel.
            bool headerWasPressed = false;
            if (m_bMousePressedOnHeader)
            {
                m_bMousePressedOnHeader = false;
                headerWasPressed = true;
            }
            for (int i = 0; i < m_oButtons.Count; i++)
            {
                if (m_oButtons[i].CheckMouseUp(pPanel, e, 0))
                {
                    pPanel.Invalidate();
                    return;
                }
            }

            Point mousePos = e.Location;
            // A left click anywhere in the title toggles the section, and a right click there is
            // used up without any action. Other buttons fall through to the rows.
            if (TitleRect.Contains(mousePos))
            {
                switch (e.Button)
                {
                    case System.Windows.Forms.MouseButtons.Left:
                        m_bOpen = !m_bOpen;
                        pPanel.Invalidate();
                        return;
                    case System.Windows.Forms.MouseButtons.Right:
                        return;
                }
            }

            if (m_oDocumentItems is not null)
            {
                if (m_bOpen)
                {
                    foreach (BaseItem item in m_oDocumentItems)
                    {
                        var doc = (SessionDocumentItem)item;
                        if (doc.CheckMouseUp(pPanel, e, pDocumentsOffset))
                        {
                            pPanel.Invalidate();
                            return;
                        }
                    }
                }
            }

            if (headerWasPressed)
            {
                pPanel.Invalidate();
            }
        }

        internal void MouseMove(StudioPanel pPanel, System.Windows.Forms.MouseEventArgs e, int pDocumentsOffset)
        {
            // Don't do any thing if there is a BBContextMenuStrip open
            if (m_oContextMenu != null)
            {
                return;
            }

            bool redraw = false;
            Point loc = e.Location;
            if (!OverMouseSection(e.Y))
            {
                // Outside the section the location is moved far off screen, so every title and
                // button hover state resolves to not-over and is cleared.
                loc = new Point(-10, int.MinValue);
            }

            bool isOver = TitleRect.Contains(loc);
            // The panel is told about a change of title hover only when the state flips.
            if (isOver != m_bSelected)
            {
                m_bSelected = isOver;
                redraw = true;
                ((IItemPreviewContainer)pPanel).SelectionChanged(this, m_bSelected);
            }

            isOver = TitleFillRect.Contains(loc);
            if (isOver != m_bMouseOverHeader)
            {
                m_bMouseOverHeader = isOver;
                redraw = true;
            }

            foreach (ItemButton button in m_oButtons)
            {
                if (button.CheckOverChanged(pPanel, loc))
                {
                    redraw = true;
                }
            }

            if (m_oDocumentItems is not null)
            {
                if (m_bOpen)
                {
                    foreach (SessionDocumentItem item in m_oDocumentItems.ToList())
                    {
                        // Rows are tested with the real location, not with loc, and use the scroll
                        // offset.
                        if (item.CheckMouseOverChanged(pPanel, e.Location, pDocumentsOffset))
                        {
                            redraw = true;
                        }
                    }
                }
            }

            if (redraw)
            {
                pPanel.Invalidate();
            }
        }

        internal bool MouseOnSizer(Point pMousePosition)
        {
            // A point within 3 px above or below the top of the title counts as being on the
            // sizer.
            return Math.Abs(pMousePosition.Y - TitleRect.Top) < 4;
        }

        internal new void MouseHover(StudioPanel pPanel, EventArgs e, Point pMousePosition, int pDocumentsOffset)
        {
            if (!OverMouseSection(pMousePosition.Y))
            {
                return;
            }

            // Button tooltips are anchored at the top right of the title. Whether any of them was
            // shown is passed on to the rows.
            Point loc = new Point(TitleRect.Width, TitleRect.Top);
            bool toolTipShown = false;
            foreach (ItemButton button in m_oButtons)
            {
                toolTipShown |= button.ShowToolTip(pPanel, pMousePosition, loc);
            }

            if (m_bOpen)
            {
                if (m_oDocumentItems is not null)
                {
                    foreach (SessionDocumentItem item in m_oDocumentItems.ToList())
                    {
                        item.ShowToolTip(pPanel, pMousePosition, pDocumentsOffset, toolTipShown);
                    }
                }
            }
        }
    }
}
