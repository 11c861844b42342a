/*
 * Shows the current package folder as a custom-drawn, scrollable table and lets the user open,
 * save, add, move, rename and delete its attachments and subfolders. SetAttachmentList does the
 * central rebuild: it recreates the header and breadcrumb buttons, lays out the columns and scroll
 * bars, rebuilds and sorts the row list while keeping the selection, and sizes the drop area.
 * OnPaint then draws from that state in scrolled content coordinates, and the mouse, key and drag
 * handlers convert pointer positions the same way before hit-testing. Adds are staged in fields
 * and run through a modal DialogProgress inside one document transaction, which is rolled back on
 * cancel or error. Thumbnails are built on a single background thread that stops when a save
 * starts.
 */
namespace Mirilix.Framework.View.PackageView
{
    using Mirilix.Framework.Dialogs;
    using Mirilix.Framework.DMS;
    using Mirilix.Framework.View.PackageView;
    using DradeZa;
    using DradeZa.PDFGraphics;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;
    using Mirilix.Properties;
    using Mirilix.Registration;
    using Mirilix.Utilities.GUI;
    using Mirilix.Utilities.GUI.Support;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    public class PDFPackagePanel : UserControl
    {
        /// <summary>
        /// Header buttons, recreated by every SetAttachmentList call. OnMouseUp maps _AddXButton to
        /// AddFileAttachments, _RemoveXButton to AddExistingFolder, _NewFolderButton to
        /// CreateNewFolder and _AddPDFsButton to ShowAllPreview.
        /// </summary>
        private PDFPackagePanel.PanelButton _AddXButton;
        private PDFPackagePanel.PanelButton _AddPDFsButton;
        private PDFPackagePanel.PanelButton _RemoveXButton;
        private PDFPackagePanel.PanelButton _NewFolderButton;
        /// <summary>
        /// One breadcrumb button per backslash-separated part of the shown folder's FolderPath. The
        /// last entry is the shown folder itself, so hit-testing, hover and drop-target loops all
        /// stop before it.
        /// </summary>
        private PDFPackagePanel.PanelButton[] _NavigationButtonArray;
        /// <summary>
        /// Rounded area behind the headers and rows. SetAttachmentList sizes it from the total
        /// column width and the row count, and OnPaint fills it whenever it is not empty.
        /// </summary>
        private Rectangle _dropAreaRect;
        /// <summary>
        /// The folder currently shown, which need not be the catalog root: OpenRow, the breadcrumbs
        /// and Home replace it. New attachments go into it when it is not null; when it is null the
        /// catalog's flat attachment list is used instead.
        /// </summary>
        private PackageFolder _packageFolderRoot;
        /// <summary>
        /// Five columns in a fixed order: preview, file name, description, size and modified.
        /// OnPaint, RefreshColumns and SetAttachmentList index them 0 to 4 directly, so their order
        /// and count must stay as built.
        /// </summary>
        private List<FAColumn> _faclist;
        /// <summary>
        /// Rows for the shown folder's subfolders and attachments, sorted by FAColumn.Compare. Each
        /// row's Index is its position after sorting, and _SelectRow indexes this list with it for
        /// shift ranges.
        /// </summary>
        private List<FARow> _farowlist;
        /// <summary>
        /// Column whose resize edge was pressed in OnMouseDown. While it is set, left-button moves
        /// change its width instead of starting a drag, and both mouse down and mouse up clear it.
        /// </summary>
        private FAColumn _resizingCol;
        /// <summary>
        /// Last pointer position in client coordinates, updated on down, move and up; OnPaint,
        /// MouseOverCheck and the click handlers hit-test against it. _dragMouse holds the press
        /// point and is reset to Point.Empty after release.
        /// </summary>
        private Point _downMouse;
        private Point _dragMouse;
        private Font _titleFont;
        private Font _labelFont;
        private Font _attachFont;
        /// <summary>
        /// Modifier state written by OnKeyDown and OnKeyUp. _maintainSelection (Control) makes a
        /// click toggle a row instead of replacing the selection, and _isShiftDown extends the
        /// selection from _shiftIndexStart. _shiftIndexStart is -1 when no anchor is set.
        /// </summary>
        private bool _isShiftDown;
        private bool _maintainSelection;
        private int _shiftIndexStart;
        /// <summary>
        /// Same text that SaveFileAttachments passes as the show-again key for its warning about
        /// non-PDF files.
        /// </summary>
        public const string KEY_OPEN_FILE_ATTACH_MSG = "OpenFileAttachMsg";
        /// <summary>
        /// _isGeneratingThumbnails allows only one preview thread at a time. _isSaving runs from
        /// the save event to the saved event and hides rows and stops preview work meanwhile.
        /// _isAdding blocks a second add while one runs, and _isCanceled tells the add loops to
        /// stop and roll back.
        /// </summary>
        private bool _isGeneratingThumbnails;
        private bool _isSaving;
        private bool _isAdding;
        private bool _isCanceled;
        /// <summary>
        /// Progress counter and total for the add dialog, reported as _workingInt / _progressMax;
        /// for example, 3 of 12 files gives 0.25.
        /// </summary>
        private int _workingInt;
        private int _progressMax;
        private DialogProgress _progressDialog;
        /// <summary>
        /// Add inputs staged by the BackgroundAdd wrappers for BackgroundProcess. It uses
        /// _multiFiles if set, else _multiFiles2, else _openPF with _filepath. Each wrapper clears
        /// its own field again once the modal dialog has closed.
        /// </summary>
        private string[] _multiFiles;
        private List<ADMSDocument> _multiFiles2;
        private PackageFolder _openPF;
        private string _filepath;
        /// <summary>
        /// Pointer position at the last middle-button move; the difference to the next position is
        /// the pan distance.
        /// </summary>
        private Point _downMiddle;
        private IContainer components;
        private Document _doc;
        private VScrollBar vScrollBar;
        private HScrollBar hScrollBar;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem openFileToolStripMenuItem;
        private ToolStripMenuItem saveFileToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem addFilesToolStripMenuItem;
        private ToolStripMenuItem addExistingFolderToolStripMenuItem;
        private ToolStripMenuItem createNewFolderToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem deselectAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        /// <summary>
        /// When false, GeneratePreviews never starts a thread and rows keep whatever preview they
        /// already have.
        /// </summary>
        private bool _renderThumbnails;
        /// <summary>
        /// Shared fill that PanelButton.Draw uses behind buttons created with pDrawBorder set.
        /// </summary>
        private static Color initialBorderDefault = SystemColors.ButtonFace;
        private static Brush initialBorderBrush = new SolidBrush(initialBorderDefault);

        public PDFPackagePanel(Document pDocument, bool pShowThumbnails = true)
        {
            this._isSaving = false;
            this.InitializeComponent();
            // The scroll bars take the system sizes because SetAttachmentList positions and sizes
            // them from these values.
            this.vScrollBar.Width = SystemInformation.VerticalScrollBarWidth;
            this.hScrollBar.Height = SystemInformation.HorizontalScrollBarHeight;
            this.ClearBegin();
            this._doc = pDocument;
            this._isGeneratingThumbnails = false;
            this._renderThumbnails = pShowThumbnails;
            this._resizingCol = null;
            // Starts at the catalog's root folder, which can be null.
            this._packageFolderRoot = this._doc.DocCatalog.PackageFolderRoot;
            this._titleFont = new Font(this.Font.FontFamily, 18f, FontStyle.Bold);
            this._attachFont = new Font(this.Font.FontFamily, 10f, FontStyle.Regular);
            this._labelFont = new Font(this.Font.FontFamily, 9f, FontStyle.Regular);
            // Must come after the fonts and _packageFolderRoot are set, because it calls
            // SetAttachmentList, which measures the buttons with _attachFont and reads the shown
            // folder.
            this.RefreshColumns();
            // Opaque stops the control from painting its own background; OnPaint clears the whole
            // surface itself.
            base.SetStyle(ControlStyles.Opaque, true);
            base.MouseWheel += new MouseEventHandler(this.OnMouseWheel);
            this.contextMenuStrip.Renderer = (ToolStripRenderer) Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;
            Mirilix.Utilities.GUI.Support.ColorUtil.UpdateContextMenu((ToolStripDropDownMenu) this.contextMenuStrip);
            // Redline.Core can be null; the panel then gets no save or color notifications and the
            // reader-mode hiding below is skipped.
            if (Redline.Core != null)
            {
                // Any document's save sets _isSaving. OnDocumentSaved reloads the folder tree only
                // for this document or a document packaged in it.
                Redline.Core.Documents.OnDocSave += new HandlerDocument(this.OnDocumentSaving);
                Redline.Core.Documents.OnDocSaved += new HandlerDocument(this.OnDocumentSaved);
                Redline.Core.OnColorUpdate += new Handler(this.RefreshColors);
                // Reader mode hides the editing items of the context menu; SetAttachmentList hides
                // the matching header buttons the same way.
                if (Redline.Core.Container.Reader)
                {
                    this.createNewFolderToolStripMenuItem.Visible = false;
                    this.deleteToolStripMenuItem.Visible = false;
                    this.addExistingFolderToolStripMenuItem.Visible = false;
                    this.addFilesToolStripMenuItem.Visible = false;
                    this.toolStripSeparator3.Visible = false;
                }
            }
        }

        /// <summary>
        /// Releases the three fonts if the panel is collected without Dispose having run;
        /// Component.Dispose suppresses finalization, so this does not run after a normal Dispose.
        /// </summary>
        ~PDFPackagePanel()
        {
            this._titleFont.Dispose();
            this._attachFont.Dispose();
            this._labelFont.Dispose();
        }

        /// <summary>
        /// Only a save of this document, or of a document whose ParentPackageDocument.PackageDoc is
        /// this document, reloads the view. SetOpenFolder receives the previously shown folder and
        /// its result becomes the shown folder; with no root the view falls back to the flat
        /// attachment list. _isSaving is cleared after every saved document, matching or not.
        /// </summary>
        private void OnDocumentSaved(Document d) {
            if((d != null) && ((object) d == (object) this._doc || (d.ParentPackageDocument != null && (object) d.ParentPackageDocument.PackageDoc == (object) this._doc))){
                if (_doc.DocCatalog.PackageFolderRoot != null){
                    this._packageFolderRoot = this._doc.DocCatalog.PackageFolderRoot.SetOpenFolder(this._packageFolderRoot);
                }
                else{
                    this._packageFolderRoot = this._doc.DocCatalog.PackageFolderRoot;
                }
                this.SetAttachmentList(true);
            }
            this._isSaving = false;
        }

        /// <summary>
        /// While set, OnPaint skips the document info and the rows, and BackgroundGeneratePreviews
        /// stops before its next attachment.
        /// </summary>
        private void OnDocumentSaving(Document a) {
            this._isSaving = true;
        }

        private void RefreshColors() {
            Mirilix.Utilities.GUI.Support.ColorUtil.UpdateContextMenu((ToolStripDropDownMenu) this.contextMenuStrip);
        }

        /// <summary>
        /// Clears the modifier-driven selection state and the shift anchor. OpenRow calls it after
        /// opening a row, so a Control or Shift state recorded earlier does not carry into the next
        /// click.
        /// </summary>
        private void ClearBegin() {
            this._maintainSelection = false;
            this._isShiftDown = false;
            this._shiftIndexStart = -1;
        }

        /// <summary>
        /// Builds the five columns from the saved preference widths, multiplied by
        /// ScaleFactorHiRes: a stored width of 200 at a factor of 1.5 gives 300 pixels.
        /// SetAttachmentList divides by the same factor when it writes widths back, so the
        /// preferences stay in unscaled units. Exceptions are reported and swallowed.
        /// </summary>
        private void RefreshColumns() {
            try {
                this._faclist = new List<FAColumn>();
                this._faclist.Add(new FAColumn("", (int) (PreferenceKeg.PackageColumn0Width * Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes), FAColumnSort.none, false, false, false));
                this._faclist.Add(new FAColumn(Resources.StrFileName, (int) (PreferenceKeg.PackageColumn1Width * Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes), FAColumnSort.filename, true, true, false));
                this._faclist.Add(new FAColumn(Resources.StrDescription, (int) (PreferenceKeg.PackageColumn2Width * Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes), FAColumnSort.description, true, true, false));
                this._faclist.Add(new FAColumn(Resources.StrSize, (int) (PreferenceKeg.PackageColumn3Width * Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes), FAColumnSort.size, true, true, true));
                this._faclist.Add(new FAColumn(Resources.StrModified, (int) (PreferenceKeg.PackageColumn4Width * Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes), FAColumnSort.modified, true, true, true));
                // The stored row size is applied to the preview column before the first row build,
                // so SetAttachmentList lays out rows with it.
                FAColumn.RowPrefUpdatePreview((FAColumn.RowSizeEnum) PreferenceKeg.PackageRowSize, this._faclist[0]);
                this.SetAttachmentList(false);
                // Starts the thumbnail thread once rows exist; while it is running, further calls
                // are ignored.
                this.GeneratePreviews();
            } catch (Exception a) {
                PDFUtil.Report.Err(a);
            }
        }

        /// <summary>
        /// Rebuilds all layout state from the document: the buttons, column X positions, scroll bar
        /// ranges, the row list and the drop area. pRefreshDisplay true repaints at once, while
        /// false leaves painting to later invalidation, as OnResize and RefreshColumns use it. It
        /// calls CreateGraphics and changes child controls, so background work reaches it through
        /// Invoke. Nothing happens when _doc or its catalog is null, and exceptions are reported
        /// and swallowed.
        /// </summary>
        internal void SetAttachmentList(bool pRefreshDisplay){
            try {
                if ((this._doc != null) && (this._doc.DocCatalog != null)) {
                    int num = 0;
                    List<FileAttachment> list = null;
                    // The Graphics is needed only to measure button text and is disposed once the
                    // buttons exist.
                    Graphics graphics = base.CreateGraphics();
                    // Missing edit rights leave the add buttons visible but disabled; reader mode
                    // hides them instead.
                    bool canEdit = this._doc.DocSecurityFlags.CanEdit;
                    bool readerMode = false;
                    if (Redline.Core != null) {
                        readerMode = Redline.Core.Container.Reader;
                    }
                    list = this._doc.DocCatalog.FileAttachments;
                    // Buttons are placed left to right, each 6 scaled pixels after the previous
                    // button's Right edge, so the creation order here sets their order on screen.
                    this._AddPDFsButton = new PDFPackagePanel.PanelButton(graphics, this._attachFont, Resources.StrOpenAll, FormsUtil.ScaleUIHiRes(350), FormsUtil.ScaleUIHiRes(0x63), Resources.open_all, false, true);
                    // Open-all appears only when the catalog has any attachments at all,
                    // independent of which folder is shown.
                    this._AddPDFsButton.ButtonVisable = (list != null) && (list.Count > 0);
                    this._AddXButton = new PDFPackagePanel.PanelButton(graphics, this._attachFont, Resources.StrAddFiles, this._AddPDFsButton.Right + FormsUtil.ScaleUIHiRes(6), FormsUtil.ScaleUIHiRes(0x63), Resources.plus, false, true);
                    this._AddXButton.ButtonVisable = !readerMode;
                    this._AddXButton.ButtonEnabled = canEdit;
                    this._RemoveXButton = new PDFPackagePanel.PanelButton(graphics, this._attachFont, Resources.StrAddFolder, this._AddXButton.Right + FormsUtil.ScaleUIHiRes(6), FormsUtil.ScaleUIHiRes(0x63), Resources.add_folder, false, true);
                    this._RemoveXButton.ButtonVisable = !readerMode;
                    this._RemoveXButton.ButtonEnabled = canEdit;
                    this._NewFolderButton = new PDFPackagePanel.PanelButton(graphics, this._attachFont, Resources.StrNewFolder, this._RemoveXButton.Right + FormsUtil.ScaleUIHiRes(6), FormsUtil.ScaleUIHiRes(0x63), Resources.file_access_new_folder, false, true);
                    this._NewFolderButton.ButtonVisable = !readerMode;
                    this._NewFolderButton.ButtonEnabled = canEdit;
                    if (this._packageFolderRoot != null) {
                        // One button per path part: a FolderPath of Root\A\B gives three buttons,
                        // each 5 pixels after the previous one. Only the last, the shown folder,
                        // is created non-selectable, so it gets no hover underline.
                        string[] pathParts = this._packageFolderRoot.FolderPath.Split(new char[] { '\\' });
                        this._NavigationButtonArray = new PDFPackagePanel.PanelButton[pathParts.Length];
                        num = FAColumn.Y_START;
                        for (int i = 0; i < pathParts.Length; i++) {
                            this._NavigationButtonArray[i] = new PDFPackagePanel.PanelButton(graphics, this._attachFont, pathParts[i], num, FormsUtil.ScaleUIHiRes(150), null, false, i != (pathParts.Length - 1));
                            num += 5 + this._NavigationButtonArray[i].Width;
                        }
                    }
                    graphics.Dispose();
                    // list is cleared here and reused below for the rows of the shown folder.
                    list = null;
                    // num walks each column's X position with a 2-pixel gap, and num3 adds up the
                    // table width. For example, widths 40, 200, 150, 60 and 100 give num3 = 560
                    // and leave num at Y_START + 560.
                    int num3 = 0;
                    num = FAColumn.Y_START;
                    if (this._faclist != null) {
                        foreach (FAColumn column in this._faclist) {
                            column.SetX(num);
                            num += column.Width + 2;
                            num3 += column.Width + 2;
                        }
                        // The vertical bar always sits at the right edge; 10 pixels plus its width
                        // are added to num so the last column can be scrolled clear of it.
                        this.vScrollBar.Location = new Point(this.Width - this.vScrollBar.Width, 0);
                        num += 10 + this.vScrollBar.Width;
                        // The horizontal bar appears only when the content is wider than the
                        // panel. Its Maximum is the full content width and LargeChange the visible
                        // width, so the thumb shows the visible share.
                        if (num > this.Width) {
                            this.vScrollBar.Height = this.Height - this.hScrollBar.Height;
                            this.hScrollBar.Location = new Point(0, this.Height - this.hScrollBar.Height);
                            this.hScrollBar.Width = this.Width - this.vScrollBar.Width;
                            this.hScrollBar.Visible = true;
                            this.hScrollBar.Maximum = num;
                            this.hScrollBar.LargeChange = this.Width - this.vScrollBar.Width;
                            this.hScrollBar.SmallChange = FormsUtil.ScaleUIHiRes(20);
                        }
                        else {
                            // Without overflow the horizontal range equals the panel width, which
                            // leaves nothing to scroll.
                            this.vScrollBar.Height = this.Height;
                            this.hScrollBar.Visible = false;
                            this.hScrollBar.Maximum = this.Width;
                            this.hScrollBar.LargeChange = this.Width;
                            this.hScrollBar.SmallChange = FormsUtil.ScaleUIHiRes(20);
                        }
                        // Writes the current widths back in unscaled units, so a drag-resized
                        // column is remembered. This runs on every rebuild, including each move of
                        // a column drag.
                        PreferenceKeg.PackageColumn0Width = (int) (this._faclist[0].Width / Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes);
                        PreferenceKeg.PackageColumn1Width = (int) (this._faclist[1].Width / Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes);
                        PreferenceKeg.PackageColumn2Width = (int) (this._faclist[2].Width / Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes);
                        PreferenceKeg.PackageColumn3Width = (int) (this._faclist[3].Width / Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes);
                        PreferenceKeg.PackageColumn4Width = (int) (this._faclist[4].Width / Mirilix.Utilities.GUI.Support.FormsUtil.ScaleFactorHiRes);
                    }
                    // Selection is kept by the identity of the underlying attachment or folder,
                    // because every row object is recreated below. Items that no longer exist
                    // simply drop out of the selection.
                    HashSet<FileAttachment> faOfSelectedRows = new HashSet<FileAttachment>();
                    HashSet<PackageFolder> pfOfSelectedRows = new HashSet<PackageFolder>();
                    if (this._farowlist != null) {
                        foreach (FARow row in this._farowlist) {
                            if (row.Selected) {
                                if (row.IsFileAttachment) {
                                    faOfSelectedRows.Add(row.FileAttachment);
                                }
                                else {
                                    pfOfSelectedRows.Add(row.PackageFolder);
                                }
                            }
                        }
                    }
                    this._farowlist = new List<FARow>();
                    if (this._packageFolderRoot != null) {
                        // Folder rows are added first, then attachment rows; the sort below
                        // decides the final order.
                        List<PackageFolder> subFolders = this._packageFolderRoot.SubFolders;
                        if (subFolders != null) {
                            foreach (PackageFolder folder in subFolders) {
                                FARow item = new FARow(folder);
                                item.Selected = pfOfSelectedRows.Contains(folder);
                                this._farowlist.Add(item);
                            }
                        }
                        list = this._packageFolderRoot.FileAttachments;
                    }
                    else {
                        // With no folder tree there are no folder rows, only the catalog's flat
                        // attachment list.
                        list = this._doc.DocCatalog.FileAttachments;
                    }
                    if (list != null) {
                        foreach (FileAttachment attachment in list) {
                            FARow row3 = new FARow(attachment);
                            row3.Selected = faOfSelectedRows.Contains(attachment);
                            this._farowlist.Add(row3);
                        }
                    }
                    if (this._farowlist != null) {
                        // FAColumn.Compare follows the sort state that column HeaderEvent changes.
                        // OnMouseUp calls this method right after a header click to apply the new
                        // order.
                        this._farowlist.Sort(new Comparison<FARow>(FAColumn.Compare));
                        int num4 = 0;
                        foreach (FARow row2 in this._farowlist) {
                            // SetIndex gives each row its position after sorting plus the table
                            // width num3. _SelectRow relies on Index equalling the row's position
                            // in _farowlist.
                            row2.SetIndex(num4++, num3);
                        }
                    }
                    // The drop area reaches 10 scaled pixels past the table on each side. Its
                    // width is num3 plus 20, and its height is ROW_START plus one ROW_DELTOID per
                    // row plus 20; for example, 4 rows give ROW_START + 4 * ROW_DELTOID + 20.
                    this._dropAreaRect = new Rectangle((FAColumn.Y_START - FormsUtil.ScaleUIHiRes(10)), (FAColumn.X_START - FormsUtil.ScaleUIHiRes(10)), (num3 + FormsUtil.ScaleUIHiRes(20)), (FAColumn.ROW_START + ((this._farowlist != null) ? (this._farowlist.Count * FAColumn.ROW_DELTOID) : 0)) + FormsUtil.ScaleUIHiRes(20));
                    if (pRefreshDisplay) {
                        base.Refresh();
                    }
                }
            } catch (Exception exception2) {
                PDFUtil.Report.Err(exception2);
            }
        }

        /// <summary>
        /// With more than one row selected, pOpenInSameWindow is true, which makes OpenRow skip
        /// folder rows. A multi-selection therefore opens only attachments and never navigates
        /// partway through the loop.
        /// </summary>
        public void OpenRows() {
            List<FARow> selectedItems = this.SelectedItems;
            bool pOpenInSameWindow = this.SelectedItems.Count > 1;
            foreach (FARow row in selectedItems) {
                this.OpenRow(row, pOpenInSameWindow);
            }
        }

        /// <summary>
        /// Extracts each selected attachment through one DialogFileExtract and skips folder rows.
        /// The trusted-source warning appears before the first non-PDF attachment, comparing the
        /// extension without regard to case. Cancel there stops the whole loop, while attachments
        /// handled earlier are already saved.
        /// </summary>
        public void SaveFileAttachments() {
            List<FARow> selectedItems = this.SelectedItems;
            if ((selectedItems != null) && (selectedItems.Count >= 1)){
                DialogFileExtract extract = new DialogFileExtract();
                bool openFileWarning = false;
                foreach (FARow row in selectedItems){
                    if (row.IsFileAttachment){
                        FileAttachment fileAttachment = row.FileAttachment;
                        extract.SetFileAttachment(fileAttachment);
                        if(!openFileWarning && (string.Compare(Path.GetExtension(fileAttachment.FileName), ".pdf", true) != 0)){
                            if (!(openFileWarning = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Warn, Resources.WarnStartOnlyOpenTrustedSourceFiles, "OpenFileAttachMsg") == DialogResult.OK)){
                                break;
                            }
                        }
                        extract.SaveFile();
                    }
                }
            }
        }

        /// <summary>
        /// Counts the files in a directory and, when pRecurseDirs is set, in all its
        /// subdirectories. An exception at any level is reported and makes that level return 0,
        /// discarding what it had counted so far.
        /// </summary>
        private int GetFileCount(string pFilePath, bool pRecurseDirs) {
            try {
                int num = 0;
                if (pRecurseDirs) {
                    foreach (string str in Directory.GetDirectories(pFilePath)) {
                        num += this.GetFileCount(str, pRecurseDirs);
                    }
                }
                num += Directory.GetFiles(pFilePath).Length;
                return num;
            } catch (Exception exception) {
                PDFUtil.Report.Err(exception);
                return 0;
            }
        }

        /// <summary>
        /// Progress total for a mixed list of paths: each existing file counts 1 and each directory
        /// counts every file beneath it, while paths that are neither add nothing. Two files plus a
        /// folder holding 5 files across two levels give 7.
        /// </summary>
        private int GetFilesTotal(string[] pFilePathArray) {
            int num = 0;
            if ((pFilePathArray != null) && (pFilePathArray.Length != 0)) {
                foreach (string str in pFilePathArray) {
                    if (File.Exists(str)) {
                        num++;
                    }
                    else if (Directory.Exists(str)) {
                        num += this.GetFileCount(str, true);
                    }
                }
            }
            return num;
        }


        /// <summary>
        /// Stages the path list for BackgroundProcess and clears the single-folder inputs.
        /// BackgroundAdd does not return until the modal progress dialog has closed, so clearing
        /// _multiFiles afterwards is safe from the running add.
        /// </summary>
        private void BackgroundAdddMultiAttachments(int progressMax, string[] pFiles)
        {
            if (!this._isAdding)
            {
                this._multiFiles = pFiles;
                this._openPF = null;
                this._filepath = null;
                this.BackgroundAdd(progressMax);
                this._multiFiles = null;
            }
        }

        /// <summary>
        /// DMS variant; its progress total is simply the number of documents.
        /// </summary>
        private void BackgroundAddMultiAttachDownload(List<ADMSDocument> pDocuments)
        {
            if (!this._isAdding)
            {
                this._multiFiles2 = pDocuments;
                this._openPF = null;
                this._filepath = null;
                this.BackgroundAdd(pDocuments.Count);
                this._multiFiles2 = null;
            }
        }

        /// <summary>
        /// Single-folder add. _multiFiles is cleared, so BackgroundProcess takes the folder branch
        /// as long as _multiFiles2 is also null.
        /// </summary>
        private void BackgroundAddAttachment(int progressMax, PackageFolder pPackageFolder, string pFilePath)
        {
            if (!this._isAdding)
            {
                this._multiFiles = null;
                this._openPF = pPackageFolder;
                this._filepath = pFilePath;
                this.BackgroundAdd(progressMax);
                this._openPF = null;
                this._filepath = null;
            }
        }

        /// <summary>
        /// Resets the cancel and progress state, marks an add as running and shows a modal,
        /// non-abortable DialogProgress. The dialog performs the work through its OnProgressProcess
        /// callback, and ShowDialog returns only after the dialog closes.
        /// </summary>
        private void BackgroundAdd(int progressMax)
        {
            if (!this._isAdding)
            {
                this._isCanceled = false;
                this._isAdding = true;
                this._workingInt = 0;
                this._progressMax = progressMax;
                this._progressDialog = new DialogProgress
                {
                    Abortable = false,
                    Message = Resources.StrAddingFiles
                };
                // BackGroundCleanUp removes these same three handlers when the dialog closes.
                this._progressDialog.OnProgressProcess += new DialogProgress.ProgressProcess(this.BackgroundProcess);
                this._progressDialog.OnProgressCancel += new DialogProgress.ProgressProcess(this.BackGroundCanceled);
                this._progressDialog.OnProgressClose += new DialogProgress.ProgressProcess(this.BackGroundCleanUp);
                this._progressDialog.ShowDialog(this);
            }
        }


        /// <summary>
        /// Runs the add for whichever staged input is set. The finally block rebuilds the table and
        /// refreshes the main display through Invoke, which runs them on the control's thread, and
        /// clears _isAdding even when the add throws.
        /// </summary>
        private void BackgroundProcess(DialogProgress sender)
        {
            try
            {
                if (this._multiFiles != null)
                {
                    this.DoAdddMultiAttachments(this._multiFiles);
                }
                else if (this._multiFiles2 != null)
                {
                    this.DoAdddMultiAttachments(this._multiFiles2);
                }
                else
                {
                    this.DoAddAttachment(this._openPF, this._filepath);
                }
            }
            finally
            {
                base.Invoke(new RefreshTableHandler(this.SetAttachmentList), new object[] { true });
                if (Redline.Core != null)
                {
                    base.Invoke(new Handler(Redline.Core.RefreshDisplay));
                }
                this._isAdding = false;
            }
        }

        /// <summary>
        /// Runs when the dialog closes. It detaches the handlers and sets _isCanceled; the next add
        /// is not affected, because BackgroundAdd resets _isCanceled before it starts.
        /// </summary>
        private void BackGroundCleanUp(DialogProgress sender)
        {
            if (sender != null)
            {
                sender.OnProgressProcess -= new DialogProgress.ProgressProcess(this.BackgroundProcess);
                sender.OnProgressCancel -= new DialogProgress.ProgressProcess(this.BackGroundCanceled);
                sender.OnProgressClose -= new DialogProgress.ProgressProcess(this.BackGroundCleanUp);
            }
            this._workingInt = 0;
            this._progressMax = 1;
            this._isCanceled = true;
        }

        /// <summary>
        /// The add loops check _isCanceled before each item, and the DoAdd methods then delete
        /// everything recorded in their undo lists.
        /// </summary>
        private void BackGroundCanceled(DialogProgress sender)
        {
            this._workingInt = 0;
            this._progressMax = 1;
            this._isCanceled = true;
        }

        /// <summary>
        /// BeginInvoke queues the validation, so the caller (a button, a menu item or a drop)
        /// returns before any dialog opens. An empty array means ask the user; a non-empty one
        /// means add these paths.
        /// </summary>
        public void AddFileAttachments(params string[] pFiles)
        {
            base.BeginInvoke(new HandlerStringArray(this.DoValidateFileAttachments), new object[] { pFiles });
        }

        /// <summary>
        /// With no paths, the DMS open dialog comes first. OK with documents adds them from the
        /// DMS, Retry falls back to a standard multi-select file dialog whose filter depends on the
        /// edition, and any other result does nothing. Paths passed in skip both dialogs; in every
        /// case an add already running makes this a no-op.
        /// </summary>
        private void DoValidateFileAttachments(string[] pFiles)
        {
            if ((pFiles == null) || (pFiles.Length <= 0)){
                List<ADMSDocument> pDocuments;

                DialogResult dResult = Redline.Core.DMSManager.OpenFilesDialog(PreferenceKeg.InitialOpenDirectory, true, true, false, false, DMSFileFilterType.PDF, out pDocuments);
                switch (dResult)
                {
                    case DialogResult.OK:
                    if(pDocuments != null && pDocuments.Count > 0 && !this._isAdding){
                        this.BackgroundAddMultiAttachDownload(pDocuments);
                        return;
                    }
                    break;
                    case DialogResult.Retry:
                        OpenFileDialog openFileDialog1 = new OpenFileDialog();
                        openFileDialog1.Title = Resources.StrSelectFilesToAttach;
                        openFileDialog1.Multiselect = true;
                        openFileDialog1.FileName = "";
                        openFileDialog1.Filter = Resources.StrFilterOpenFiles;
                        switch (Redline.Edition) {
                            case EditionEnum.ARCHITECT:
                            case EditionEnum.CAD_PROJECT_EXCHANGE:
                            case EditionEnum.CAD_REVU_EXT_CAPABLE:
                                openFileDialog1.Filter = Resources.StrFilterOpenFilesCAD;
                                break;
                            default:
                                openFileDialog1.Filter = Resources.StrFilterOpenFiles;
                                break;
                        }
                        // FilterIndex is 1-based in OpenFileDialog, so this selects the fourth
                        // entry of whichever filter string was chosen above.
                        openFileDialog1.FilterIndex = 4;
                        if (openFileDialog1.ShowDialog(Redline.Core.ParentControl) == DialogResult.OK)
                        {
                            pFiles = openFileDialog1.FileNames;
                            if (!this._isAdding && (pFiles != null))
                            {
                                // The progress total is computed from the chosen paths before the
                                // add starts, recursing into any selected folders.
                                this.BackgroundAdddMultiAttachments(this.GetFilesTotal(pFiles), pFiles);
                            }
                    }
                    break;
                }
            }
            else if (!this._isAdding)
            {
                this.BackgroundAdddMultiAttachments(this.GetFilesTotal(pFiles), pFiles);
            }
        }

        /// <summary>
        /// Adds all paths inside one document transaction. The undo lists collect each attachment
        /// and top-level folder actually created. On cancel or on any exception, those are deleted
        /// and the transaction is cancelled; only an uncancelled run ends it normally. An exception
        /// is also reported, shown to the user and sets _isCanceled.
        /// </summary>
        internal void DoAdddMultiAttachments(string[] pFiles)
        {
            if ((pFiles != null) && (pFiles.Length != 0)){
                List<FileAttachment> pFAUndoList = new List<FileAttachment>();
                List<PackageFolder> pPFUndoList = new List<PackageFolder>();
                try{
                    this._doc.TransactionStart(Resources.StrAddFileAttachment, DocTransRebuildEnum.doc, null);
                    this.AddMultiAttachments(pFiles, pFAUndoList, pPFUndoList);
                    if (this._isCanceled){
                        foreach (FileAttachment attachment in pFAUndoList)
                        {
                            this._doc.DocCatalog.DeleteFileAttachment(attachment);
                        }
                        foreach (PackageFolder folder in pPFUndoList)
                        {
                            folder.DeleteFolder();
                        }
                        this._doc.TransactionCancelInvoke(this, true);
                    }
                    else{
                        this._doc.TransactionEnd();
                    }
                } catch (Exception exception) {
                    this._isCanceled = true;
                    PDFUtil.Report.Err(exception);
                    Redline.Core.DoErrorMessage(exception.Message);
                    foreach (FileAttachment attachment2 in pFAUndoList) {
                        this._doc.DocCatalog.DeleteFileAttachment(attachment2);
                    }
                    foreach (PackageFolder folder2 in pPFUndoList) {
                        folder2.DeleteFolder();
                    }
                    this._doc.TransactionCancelInvoke(this, true);
                }
            }
        }

        /// <summary>
        /// DMS variant with the same transaction and rollback rules. Format errors for single
        /// documents are handled inside the loop, so only other exceptions reach this catch.
        /// </summary>
        internal void DoAdddMultiAttachments(List<ADMSDocument> pDocuments)
        {
            if ((pDocuments != null) && (pDocuments.Count != 0)){
                List<FileAttachment> pFAUndoList = new List<FileAttachment>();
                List<PackageFolder> pPFUndoList = new List<PackageFolder>();
                try{
                    this._doc.TransactionStart(Resources.StrAddFileAttachment, DocTransRebuildEnum.doc, null);
                    this.AddMultiAttachments(pDocuments, pFAUndoList, pPFUndoList);
                    if (this._isCanceled){
                        foreach (FileAttachment attachment in pFAUndoList){
                            this._doc.DocCatalog.DeleteFileAttachment(attachment);
                        }
                        foreach (PackageFolder folder in pPFUndoList){
                            folder.DeleteFolder();
                        }
                        this._doc.TransactionCancelInvoke(this, true);
                    }
                    else{
                        this._doc.TransactionEnd();
                    }
                }
                catch (Exception exception){
                    this._isCanceled = true;
                    PDFUtil.Report.Err(exception);
                    Redline.Core.DoErrorMessage(exception.Message);
                    foreach (FileAttachment attachment2 in pFAUndoList){
                        this._doc.DocCatalog.DeleteFileAttachment(attachment2);
                    }
                    foreach (PackageFolder folder2 in pPFUndoList){
                        folder2.DeleteFolder();
                    }
                    this._doc.TransactionCancelInvoke(this, true);
                }
            }
        }
        /// <summary>
        /// Handles paths in order until _isCanceled is set. A file goes into the shown folder, or
        /// into the catalog when there is no folder tree. A directory becomes a new subfolder
        /// holding its whole tree, and that folder goes into the folder undo list. After each path
        /// the table is rebuilt through Invoke, so rows appear while the add runs.
        /// </summary>
        internal void AddMultiAttachments(string[] pFiles, List<FileAttachment> pFAUndoList, List<PackageFolder> pPFUndoList){
            if ((pFiles != null) && (pFiles.Length != 0)){
                foreach (string str in pFiles){
                    FileAttachment item = null;
                    if (this._isCanceled) {
                        break;
                    }
                    else if (File.Exists(str)) {
                        if (this._packageFolderRoot != null) {
                            item = this._packageFolderRoot.AddFileAtachment(str);
                        }
                        else {
                            item = this._doc.DocCatalog.AddFileAttachment(str);
                        }
                    }
                    else if (Directory.Exists(str)) {
                        // Adding a directory passes _packageFolderRoot as the parent, so it needs
                        // a non-null folder tree.
                        pPFUndoList.Add(this.AddMultiPackageFolderAttachments(this._packageFolderRoot, str, pFAUndoList));
                    }
                    if (item != null) {
                        pFAUndoList.Add(item);
                    }
                    base.Invoke(new RefreshTableHandler(this.SetAttachmentList), new object[] { true });
                    // A folder's files are counted inside AddMultiPackageFolderAttachments.
                    if (this._progressDialog != null && File.Exists(str)) {
                        this._progressDialog.Progress = ((float) (++this._workingInt)) / ((float) this._progressMax);
                    }
                }
            }
        }

        /// <summary>
        /// For each DMS document, UndoCheckOut is called first and the file is then added from its
        /// LocalFileName if that file exists. A PDFFileFormateException for one document is
        /// reported, that document adds no progress step, and the loop goes on. Any other exception
        /// escapes to the caller's rollback.
        /// </summary>
        internal void AddMultiAttachments(List<ADMSDocument> pDocuments, List<FileAttachment> pFAUndoList, List<PackageFolder> pPFUndoList)
        {
            if ((pDocuments != null) && (pDocuments.Count != 0)){
                foreach (ADMSDocument document in pDocuments){
                    FileAttachment item = null;
                    if (this._isCanceled) {
                        break;
                    }
                    try{
                        document.UndoCheckOut();
                        if (File.Exists(document.LocalFileName)){
                            if (this._packageFolderRoot != null){
                                item = this._packageFolderRoot.AddFileAtachment(document.LocalFileName);
                            }
                            else {
                                item = this._doc.DocCatalog.AddFileAttachment(document.LocalFileName);
                            }
                        }
                        if (item != null) {
                            pFAUndoList.Add(item);
                        }
                        base.Invoke(new RefreshTableHandler(this.SetAttachmentList), new object[] { true });
                        if (this._progressDialog != null) {
                            this._progressDialog.Progress = ((float) (++this._workingInt)) / ((float) this._progressMax);
                        }
                    } catch (PDFFileFormateException exception) {
                        PDFUtil.Report.Err(exception);
                        Redline.Core.DoErrorMessage(exception.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Progress total is the recursive file count, which matches the one step per file that
        /// AddMultiPackageFolderAttachments reports.
        /// </summary>
        private void StartAddFolder(PackageFolder pOpenPF, string pFilePath) {
            if (!this._isAdding) {
                this.BackgroundAddAttachment(this.GetFileCount(pFilePath, true), pOpenPF, pFilePath);
            }
        }

        /// <summary>
        /// Single-folder add in its own transaction. On cancel the new top-level folder, and with
        /// it its contents, is deleted and the transaction cancelled. If the exception came from
        /// the folder add itself, undoPF is still null and only the transaction is cancelled.
        /// </summary>
        private void DoAddAttachment(PackageFolder pOpenPF, string pFilePath) {
            PackageFolder undoPF = null;
            List<FileAttachment> faList = new List<FileAttachment>();
            try {
                this._doc.TransactionStart(Resources.StrAddFileAttachment, DocTransRebuildEnum.doc, null);
                undoPF = this.AddMultiPackageFolderAttachments(pOpenPF, pFilePath, faList);
                if (this._isCanceled) {
                    undoPF.DeleteFolder();
                    this._doc.TransactionCancelInvoke(this, true);
                }
                else {
                    this._doc.TransactionEnd();
                }
            }
            catch (Exception exception) {
                this._isCanceled = true;
                PDFUtil.Report.Err(exception);
                Redline.Core.DoErrorMessage(exception.Message);
                if (undoPF != null) {
                    undoPF.DeleteFolder();
                }
                this._doc.TransactionCancelInvoke(this, true);
            }
        }
        /// <summary>
        /// Copies a disk directory into the package: it creates a subfolder of pOpenPF named after
        /// the directory's last path part, adds its files, then recurses into each subdirectory.
        /// Every created attachment goes into pFAUndoList, but only the top folder is returned.
        /// _isCanceled is checked before each file and each subdirectory, and a partly filled
        /// folder is still returned so the caller can delete it.
        /// </summary>
        private PackageFolder AddMultiPackageFolderAttachments(PackageFolder pOpenPF, string pFilePath, List<FileAttachment> pFAUndoList)
        {
            string directoryName = Path.GetFileName(pFilePath);
            PackageFolder pFolder = pOpenPF.AddSubFolder(directoryName);
            foreach (string str2 in Directory.GetFiles(pFilePath)){
                FileAttachment item;
                if (this._isCanceled) {
                    break;
                }
                else if (Path.GetFileName(str2).ToLower() != "thumbs.db") {
                    item = pFolder.AddFileAtachment(str2);
                    if (item != null) {
                        pFAUndoList.Add(item);
                    }
                }
                // Progress advances for every file, including a skipped thumbs.db, so it matches
                // GetFileCount. A folder of 9 files plus thumbs.db counts 10 and reaches 1.0 at
                // its last file.
                if (this._progressDialog != null) {
                    this._progressDialog.Progress = ((float) (++this._workingInt)) / ((float) this._progressMax);
                }
            }

            if (this._isCanceled) {
                return pFolder;
            }

            foreach (string str3 in Directory.GetDirectories(pFilePath)) {
                if (this._isCanceled) {
                    break;
                }
                this.AddMultiPackageFolderAttachments(pFolder, str3, pFAUndoList);
            }
            return pFolder;
        }

        /// <summary>
        /// Lets the user pick a disk folder and adds it under the shown folder. It refuses a name
        /// already used by a direct subfolder, using an exact, case-sensitive match on the last
        /// path part. Does nothing without a folder tree.
        /// </summary>
        public void AddExistingFolder()
        {
            if (this._packageFolderRoot != null) {
                BBFolderBrowserDialog dialog1 = new BBFolderBrowserDialog();
                if (dialog1.ShowDialog(Redline.Core.ParentControl) == DialogResult.OK){
                    List<PackageFolder> subFolders = this._packageFolderRoot.SubFolders;
                    List<string> pSaveNames = new List<string>();
                    foreach (PackageFolder folder in subFolders) {
                        pSaveNames.Add(folder.Name);
                    }
                    string selectedPath1 = dialog1.SelectedPath;
                    string fileName = Path.GetFileName(selectedPath1);
                    if (pSaveNames.Contains(fileName)){
                        new DialogMessage(DialogMessage.DialogMessageEnum.Err, string.Format(Resources.StrAlreadyExists, fileName)).ShowDialog(Redline.Core.ParentControl);
                    }
                    else {
                        this.StartAddFolder(this._packageFolderRoot, selectedPath1);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the given path under the shown folder without the duplicate-name check that
        /// AddExistingFolder performs.
        /// </summary>
        public void DoAddExistingFolder(string selectedPath)
        {
            if (this._packageFolderRoot != null) {
                this.StartAddFolder(this._packageFolderRoot, selectedPath);
            }
        }

        /// <summary>
        /// Asks for a name, passing the existing subfolder names to DialogSaveName, and adds an
        /// empty subfolder to the shown folder. Unlike adds and deletes, no transaction is started
        /// here.
        /// </summary>
        public void CreateNewFolder()
        {
            if (this._packageFolderRoot != null) {
                List<PackageFolder> subFolders = this._packageFolderRoot.SubFolders;
                List<string> pSaveName = new List<string>();
                foreach (PackageFolder folder in subFolders) {
                    pSaveName.Add(folder.Name);
                }
                DialogSaveName name = new DialogSaveName();
                name.SetSaveSettingList(Mirilix.Properties.Resources.StrEnterNewFolderName, Mirilix.Properties.Resources.StrEnterNewFolderNameAs, pSaveName, "", true, false);
                if (name.ShowDialog(this) == DialogResult.OK) {
                    this._packageFolderRoot.AddSubFolder(name.SaveName);
                    this.SetAttachmentList(true);
                    Redline.Core.RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Deletes the selected rows after a Yes/No question naming the single item or giving the
        /// count. It runs only when the document allows editing. All deletions share one
        /// transaction, and an exception cancels it. The table is rebuilt after each deletion and
        /// once more at the end.
        /// </summary>
        public void RemoveRows() {
            bool canEdit = (this._doc != null) && this._doc.DocSecurityFlags.CanEdit;
            if (canEdit){
                List<FARow> selectedItems = this.SelectedItems;
                if ((selectedItems != null) && (selectedItems.Count >= 1)){
                    DialogQuestion question = new DialogQuestion();
                    // One item is named in quotes, while several are described by their count
                    // followed by StrSpaceItems.
                    string str = (selectedItems.Count == 1) ? ("'" + selectedItems[0].FileName + "'") : (selectedItems.Count.ToString() + Resources.StrSpaceItems);
                    string str2 = string.Format(Resources.StrAreYouSureYouWantToDelete, str);
                    question.SetupQuestion(Resources.StrDeleteSettings, str2, DialogQuestion.DialogQuestionEnum.Yes_No);
                    if (question.ShowDialog(this) == DialogResult.Yes) {
                        try {
                            this._doc.TransactionStart(Resources.StrDeleteFileAttachments, DocTransRebuildEnum.doc, null);
                            foreach (FARow row in selectedItems) {
                                if (row.IsFileAttachment) {
                                    this._doc.DocCatalog.DeleteFileAttachment(row.FileAttachment);
                                }
                                else if (row.IsPackageFolder) {
                                    row.PackageFolder.DeleteFolder();
                                }
                                this.SetAttachmentList(true);
                            }
                            this._doc.TransactionEnd();
                        }
                        catch (Exception exception) {
                            PDFUtil.Report.Err(exception);
                            this._doc.TransactionCancelInvoke(this, true);
                        }
                        this.SetAttachmentList(true);
                        Redline.Core.RefreshDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Only changes selection flags and repaints; the row list and layout stay as they are.
        /// </summary>
        internal void SelectAll() {
            if (this._farowlist != null) {
                foreach (FARow row in this._farowlist) {
                    row.Selected = true;
                }
                this.Invalidate();
            }
        }

        internal void DeselectAll() {
            if (this._farowlist != null) {
                foreach (FARow row in this._farowlist) {
                    row.Selected = false;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Only a single selection opens the properties dialog. On OK, a changed description and
        /// name are written inside one transaction: FileName for attachments, Name for folders.
        /// Values equal to the current ones are not reassigned.
        /// </summary>
        internal void ShowProperties(){
            List<FARow> selectedItems = this.SelectedItems;
            if (selectedItems.Count == 1){
                FARow pFARow = selectedItems[0];
                DialogPackageProperties pp = new DialogPackageProperties();
                pp.SetFARow(this._doc, pFARow);
                if (pp.ShowDialog(this) == DialogResult.OK){
                    try{
                        this._doc.TransactionStart(Resources.StrFileAttachmentDescription, DocTransRebuildEnum.doc, null);
                        if (pFARow.IsFileAttachment){
                            if (pFARow.FileAttachment.Description != pp.Description){
                                pFARow.FileAttachment.Description = pp.Description;
                            }
                            if (pFARow.FileAttachment.FileName != pp.FileName){
                                pFARow.FileAttachment.FileName = pp.FileName;
                            }
                        }
                        else if (pFARow.IsPackageFolder){
                            if (pFARow.PackageFolder.Description != pp.Description){
                                pFARow.PackageFolder.Description = pp.Description;
                            }
                            if (pFARow.PackageFolder.Name != pp.FileName){
                                pFARow.PackageFolder.Name = pp.FileName;
                            }
                        }
                        this._doc.TransactionEnd();
                    }
                    catch (Exception exception){
                        PDFUtil.Report.Err(exception);
                        this._doc.TransactionCancelInvoke(this, true);
                    }
                    this.SetAttachmentList(true);
                    Redline.Core.RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Paints in content coordinates: the transform shifts drawing by the scroll values, so
        /// stored rectangles are unscrolled and the pointer is converted by adding the same values.
        /// The title, document info and add buttons are drawn only while the band above X_START is
        /// visible; the breadcrumbs, drop area, visible headers and visible rows follow. Exceptions
        /// are reported, so painting does not throw.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Runs first so hover state and cursor match the latest pointer position before
                // the buttons draw.
                this.MouseOverCheck();
                Point point = new Point(this._downMouse.X + this.hScrollBar.Value, this._downMouse.Y + this.vScrollBar.Value);
                int width = base.Width;
                int height = base.Height;
                Rectangle pVisibleRect = new Rectangle(this.hScrollBar.Value, this.vScrollBar.Value, width, height);
                Graphics graphics = e.Graphics;
                graphics.Clear(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.DocumentBackground);
                // With vScrollBar.Value 120, a row stored at Y 300 is drawn at client Y 180.
                graphics.Transform = new Matrix(1f, 0f, 0f, 1f, (float) -this.hScrollBar.Value, (float) -this.vScrollBar.Value);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                if (pVisibleRect.Y < FAColumn.X_START)
                {
                    graphics.DrawString(Resources.StrPackage, this._titleFont, Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF((float) FormsUtil.ScaleUIHiRes(20), (float) FormsUtil.ScaleUIHiRes(0x19)));
                    if ((this._doc != null) && !this._isSaving)
                    {
                        // Values start at one shared X: the widest label plus 8 scaled pixels,
                        // measured with the label font.
                        string[] strArray = new string[] { Resources.StrFileName + Resources.StrColon, Resources.StrAuthor + Resources.StrColon, Resources.StrCreated + Resources.StrColon };
                        int val1 = FormsUtil.ScaleUIHiRes(30);
                        int num3 = 0;
                        foreach (string str2 in strArray)
                        {
                            int rhs = ((int) graphics.MeasureString(str2, this._labelFont).Width) + FormsUtil.ScaleUIHiRes(8);
                            if (rhs > num3)
                            {
                                num3 = rhs;
                            }
                        }
                        graphics.DrawString(strArray[0], this._labelFont, Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF((float) val1, (float) FormsUtil.ScaleUIHiRes(0x41)));
                        graphics.DrawString(Path.GetFileName(this._doc.FileName), this._labelFont, Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF((float) (val1 + num3), (float) FormsUtil.ScaleUIHiRes(0x41)));
                        if (this._doc.DocumentInfo != null)
                        {
                            graphics.DrawString(strArray[1], this._labelFont, Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF((float) val1, (float) FormsUtil.ScaleUIHiRes(0x55)));
                            graphics.DrawString(this._doc.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Author), this._labelFont, Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF((float) (val1 + num3), (float) FormsUtil.ScaleUIHiRes(0x55)));
                            graphics.DrawString(strArray[2], this._labelFont, Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF((float) val1, (float) FormsUtil.ScaleUIHiRes(0x69)));
                            graphics.DrawString(this._doc.DocumentInfo.FormattedCreationDate, this._labelFont, Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF((float) (val1 + num3), (float) FormsUtil.ScaleUIHiRes(0x69)));
                        }
                    }
                    // Buttons get the pointer in content coordinates so they can draw their hover
                    // underline.
                    this._AddXButton.Draw(graphics, point);
                    this._RemoveXButton.Draw(graphics, point);
                    this._NewFolderButton.Draw(graphics, point);
                }
                if (this._NavigationButtonArray != null)
                {
                    for (int i = 0; i < this._NavigationButtonArray.Length; i++)
                    {
                        this._NavigationButtonArray[i].Draw(graphics, point);
                        if (i < (this._NavigationButtonArray.Length - 1))
                        {
                            // A backslash drawn between breadcrumbs, overlapping the end of the
                            // previous button by 6 scaled pixels.
                            graphics.DrawString(@"\", this._attachFont, Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF((float) (this._NavigationButtonArray[i].Right - FormsUtil.ScaleUIHiRes(6)), (float) (this._NavigationButtonArray[i].Top + FormsUtil.ScaleUIHiRes(4))));
                        }
                    }
                }
                if (!this._dropAreaRect.IsEmpty)
                {
                    GraphicsPath path = GraphicUtil.BuildRoundedRectangle(this._dropAreaRect, FormsUtil.ScaleUIHiRes(8));
                    graphics.FillPath(Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor, path);
                    path.Dispose();
                }
                if (this._faclist != null)
                {
                    foreach (FAColumn column in this._faclist)
                    {
                        if (column.HeaderRect.IntersectsWith(pVisibleRect))
                        {
                            column.DrawColumnHeader(graphics, this._labelFont);
                        }
                    }
                }
                if ((this._farowlist != null) && !this._isSaving)
                {
                    if (this._AddPDFsButton != null)
                    {
                        this._AddPDFsButton.Draw(graphics, point);
                    }
                    bool flag = false;
                    foreach (FARow row in this._farowlist)
                    {
                        if (row.Rectangle.IntersectsWith(pVisibleRect))
                        {
                            // Any visible row still needing a preview triggers GeneratePreviews
                            // after the loop. While a thread already runs, that call is ignored
                            // and a later paint tries again.
                            flag |= row.NeedsPreview;
                            this._faclist[0].DrawColumn(graphics, row.Preview, row);
                            this._faclist[1].DrawColumn(graphics, this._labelFont, row.FileName, row, false);
                            this._faclist[2].DrawColumn(graphics, this._labelFont, row.Description, row, true);
                            this._faclist[3].DrawColumn(graphics, this._labelFont, row.FileSizeFormated, row);
                            this._faclist[4].DrawColumn(graphics, this._labelFont, row.ModDateFormated, row);
                        }
                    }
                    // Vertical range is refreshed on every paint from the visible height and the
                    // row count, so SmallChange scrolls exactly one row.
                    this.vScrollBar.LargeChange = pVisibleRect.Height;
                    this.vScrollBar.SmallChange = FAColumn.ROW_DELTOID;
                    this.vScrollBar.Maximum = FAColumn.ROW_START + (this._farowlist.Count * FAColumn.ROW_DELTOID);
                    if (flag)
                    {
                        this.GeneratePreviews();
                    }
                }
                graphics.ResetTransform();
                // After the transform is reset, this covers the corner square between the two
                // scroll bars in client coordinates.
                graphics.FillRectangle(SystemBrushes.ButtonFace, new Rectangle((width - this.vScrollBar.Width), (height - this.hScrollBar.Height), this.vScrollBar.Width, this.hScrollBar.Height));
            } catch (Exception exception) {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// An attachment is opened with OpenFile. If its temp file is a PDF already loaded in
        /// Redline.Core.Documents, that document is activated. A failed open shows the busy error
        /// and returns false. A folder row navigates into the folder only when pOpenInSameWindow is
        /// false; otherwise the method returns false.
        /// </summary>
        internal bool OpenRow(FARow pRow, bool pOpenInSameWindow){
            if (pRow.IsFileAttachment){
                if (pRow.FileAttachment.OpenFile()){
                    string tempFileName = pRow.FileAttachment.GetTempFileName();
                    if ((tempFileName != null) && (Path.GetExtension(tempFileName).ToLower() == ".pdf")){
                        Document pActiveRow = Redline.Core.Documents[tempFileName];
                        if (pActiveRow != null){
                            Redline.Core.ActivateDocument(pActiveRow);
                        }
                    }
                    this.ClearBegin();
                    return true;
                }
                Redline.Core.DoErrorMessage(Resources.ErrStrOpeningFileBusy);
                return false;
            }
            if (!pOpenInSameWindow && pRow.IsPackageFolder){
                this._packageFolderRoot = pRow.PackageFolder;
                this.ClearBegin();
                this.SetAttachmentList(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens every attachment of the catalog, not only those in the shown folder, and activates
        /// each PDF already present in Redline.Core.Documents. Runs only once rows exist.
        /// </summary>
        internal void ShowAllPreview(){
            if (this._farowlist != null){
                List<FileAttachment> fileAttachments = this._doc.DocCatalog.FileAttachments;
                if (fileAttachments != null){
                    foreach (FileAttachment attachment in fileAttachments){
                        string tempFileName;
                        if (attachment.OpenFile()){
                            tempFileName = attachment.GetTempFileName();
                            if ((tempFileName != null) && (Path.GetExtension(tempFileName).ToLower() == ".pdf")){
                                Document pActiveView = Redline.Core.Documents[tempFileName];
                                if (pActiveView != null){
                                    Redline.Core.ActivateDocument(pActiveView);
                                }
                            }
                        }
                    }
                }
                this.ClearBegin();
            }
        }

        /// <summary>
        /// Applies a click to the selection and returns true when the shift anchor was set anew.
        /// Without Control, all other rows are cleared, except when a right click lands on an
        /// already selected row, so the context menu acts on the whole selection. With Control the
        /// clicked row toggles; otherwise it becomes selected. A null row without Control clears
        /// everything, which is how Escape deselects.
        /// </summary>
        private bool _SelectRow(FARow pSelectRow, bool pIsPopup){
            bool flag = false;
            if (this._farowlist != null){
                if (!this._maintainSelection){
                    if (!pIsPopup || ((pSelectRow != null) && !pSelectRow.Selected)){
                        foreach (FARow row in this._farowlist){
                            row.Selected = false;
                        }
                    }
                }
                if (pSelectRow != null){
                    pSelectRow.Selected = !this._maintainSelection || !pSelectRow.Selected;
                    // The anchor moves to the clicked row unless Shift is held with a valid
                    // anchor. With Shift held and no anchor yet, the clicked row becomes the
                    // anchor and the range is that single row.
                    if (this._shiftIndexStart == -1 || !this._isShiftDown || this._shiftIndexStart >= this._farowlist.Count){
                        this._shiftIndexStart = pSelectRow.Index;
                        flag = true;
                    }
                    int index = pSelectRow.Index;
                    // Anchor 2 and a shift-click on row 5 select rows 2 through 5, whichever order
                    // the two were clicked in.
                    if ((this._isShiftDown && (this._shiftIndexStart != -1)) && (index != -1))
                    {
                        int num3 = Math.Min(this._shiftIndexStart, index);
                        int num4 = Math.Max(this._shiftIndexStart, index);
                        for (int i = num3; i <= num4; i++)
                        {
                            this._farowlist[i].Selected = true;
                        }
                    }
                    this.Invalidate();
                }

            }
            this.Invalidate();
            Redline.Core.RefreshDisplay();
            return flag;
        }

        /// <summary>
        /// Builds a new list on each call, in row order; it is empty rather than null when there
        /// are no rows.
        /// </summary>
        public List<FARow> SelectedItems {
            get {
                List<FARow> list = new List<FARow>();
                if (this._farowlist != null){
                    foreach (FARow row in this._farowlist) {
                        if (row.Selected) {
                            list.Add(row);
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Scroll changes only need a repaint, because OnPaint reads both scroll values directly.
        /// </summary>
        private void OnRefreshColumns(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        private void OnRefreshColumnRows(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Picks the cursor and updates hover state from the last pointer position in content
        /// coordinates. The cursor is Hand over enabled buttons, non-final breadcrumbs, headers and
        /// hovered rows, and SizeWE over a column's resize edge. Checks run in this order and later
        /// matches overwrite the cursor. A hover change invalidates, and because OnPaint calls this
        /// method, such a change during painting queues one more paint.
        /// </summary>
        private void MouseOverCheck()
        {
            Point point = new Point(this._downMouse.X + this.hScrollBar.Value, this._downMouse.Y + this.vScrollBar.Value);
            Cursor cursor = Cursors.Default;
            if (this._AddPDFsButton != null)
            {
                if (this._AddPDFsButton.Contains(point))
                {
                    cursor = Cursors.Hand;
                }
                if (this._AddPDFsButton.UpdateMouseOver(point))
                {
                    this.Invalidate();
                }
            }
            if (this._AddXButton.Contains(point))
            {
                cursor = Cursors.Hand;
            }
            if (this._AddXButton.UpdateMouseOver(point))
            {
                this.Invalidate();
            }
            if (this._RemoveXButton.Contains(point))
            {
                cursor = Cursors.Hand;
            }
            if (this._RemoveXButton.UpdateMouseOver(point))
            {
                this.Invalidate();
            }
            if (this._NewFolderButton.Contains(point))
            {
                cursor = Cursors.Hand;
            }
            if (this._NewFolderButton.UpdateMouseOver(point))
            {
                this.Invalidate();
            }
            if (this._NavigationButtonArray != null)
            {
                // The last breadcrumb is the shown folder, so the loop stops before it.
                for (int i = 0; i < (this._NavigationButtonArray.Length - 1); i++)
                {
                    if (this._NavigationButtonArray[i].Contains(point))
                    {
                        cursor = Cursors.Hand;
                    }
                    if (this._NavigationButtonArray[i].UpdateMouseOver(point))
                    {
                        this.Invalidate();
                    }
                }
            }
            if (this._faclist != null)
            {
                foreach (FAColumn column in this._faclist)
                {
                    if (column.ContainsColumn(point))
                    {
                        cursor = Cursors.SizeWE;
                        continue;
                    }
                    if (column.HeaderRect.Contains(point))
                    {
                        cursor = Cursors.Hand;
                    }
                }
            }
            if (this._farowlist != null)
            {
                foreach (FARow row in this._farowlist)
                {
                    if (row.UpdateMouseOver(point))
                    {
                        this.Invalidate();
                    }
                    if (row.MouseOver)
                    {
                        cursor = Cursors.Hand;
                    }
                }
            }
            this.Cursor = cursor;
        }

        /// <summary>
        /// Resets both flags, then dispatches. With no modifiers: Delete removes, Escape clears the
        /// selection, Enter opens and F5 rebuilds. Shift alone only records _isShiftDown. Control+S
        /// saves when the document is dirty, and Control+Shift+S runs Save As. Any other Control
        /// combination sets _maintainSelection, plus _isShiftDown when Shift is held. Alt without
        /// Control leaves both flags false.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            this._maintainSelection = false;
            this._isShiftDown = false;
            if ((e.Modifiers & Keys.Control) != Keys.Control){
                if ((e.Modifiers & Keys.Alt) != Keys.Alt) {
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift){
                        switch (e.KeyCode){
                            case Keys.Delete:
                                this.RemoveRows();
                                return;

                            case Keys.Escape:
                                this._SelectRow(null, false);
                                return;

                            case Keys.Return:
                                this.OpenRows();
                                return;

                            case Keys.F5:
                                this.SetAttachmentList(true);
                                this.Refresh();
                                return;
                        }
                    }
                    else{
                        this._isShiftDown = true;
                    }
                    return;
                }
            }
            else{
                if ((e.Modifiers & Keys.Alt) != Keys.Alt){
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift){
                        if (e.KeyCode == Keys.S){
                            if ((this._doc != null) && this._doc.IsDirty){
                                Redline.Core.Save();
                            }
                            return;
                        }
                    }
                    else{
                        if (e.KeyCode == Keys.S){
                            if (this._doc != null){
                                Redline.Core.SaveAs();
                            }
                            return;
                        }
                        this._isShiftDown = true;
                    }
                }
                this._maintainSelection = true;
            }
        }

        /// <summary>
        /// Both flags are recomputed from the modifiers still held, so releasing Control ends
        /// toggle mode even while Shift stays down.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            this._maintainSelection = (e.Modifiers & Keys.Control) == Keys.Control;
            this._isShiftDown = (e.Modifiers & Keys.Shift) == Keys.Shift;
        }

        /// <summary>
        /// Records the press point. For left or right it also becomes the drag origin, and the
        /// column whose resize edge lies under it becomes _resizingCol, the last match winning. A
        /// middle press starts panning from this point.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            this._resizingCol = null;
            this._downMouse = e.Location;
            if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right))
            {
                this._dragMouse = e.Location;
                Point point = new Point(this._downMouse.X + this.hScrollBar.Value, this._downMouse.Y + this.vScrollBar.Value);
                if (this._faclist != null)
                {
                    foreach (FAColumn column in this._faclist)
                    {
                        if (column.ContainsColumn(point))
                        {
                            this._resizingCol = column;
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Middle)
            {
                this._downMiddle = e.Location;
            }
        }

        /// <summary>
        /// A release within 5 pixels of the press counts as a click. It is hit-tested at the last
        /// pointer position recorded by OnMouseMove, converted to content coordinates. Buttons,
        /// breadcrumbs, headers and rows are all checked, and a right click then opens the context
        /// menu at the release point. Larger moves are ignored as drags.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            this._resizingCol = null;
            if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right))
            {
                // Distance is measured from _dragMouse, the press point, not from the last move.
                if (GraphicUtil.LineLength(e.Location, this._dragMouse) < 5f)
                {
                    Point pLocation = new Point(this._downMouse.X + this.hScrollBar.Value, this._downMouse.Y + this.vScrollBar.Value);
                    if ((this._AddPDFsButton != null) && this._AddPDFsButton.Contains(pLocation))
                    {
                        this.ShowAllPreview();
                    }
                    if (this._AddXButton.Contains(pLocation))
                    {
                        this.AddFileAttachments(new string[0]);
                    }
                    if (this._RemoveXButton.Contains(pLocation))
                    {
                        this.AddExistingFolder();
                    }
                    if (this._NewFolderButton.Contains(pLocation))
                    {
                        this.CreateNewFolder();
                    }
                    if ((this._NavigationButtonArray != null) && (this._packageFolderRoot != null))
                    {
                        for (int i = 0; i < (this._NavigationButtonArray.Length - 1); i++)
                        {
                            if (this._NavigationButtonArray[i].Contains(pLocation))
                            {
                                // GetParent receives the breadcrumb index i, and the folder it
                                // returns becomes the shown folder.
                                this._packageFolderRoot = this._packageFolderRoot.GetParent(i);
                                this.SetAttachmentList(true);
                                Redline.Core.RefreshDisplay();
                                break;
                            }
                        }
                    }
                    if (this._faclist != null)
                    {
                        foreach (FAColumn column in this._faclist)
                        {
                            if (column.HeaderRect.Contains(pLocation))
                            {
                                // Header click: HeaderEvent changes the sort, and the rebuild
                                // applies it to the rows.
                                column.HeaderEvent();
                                this.SetAttachmentList(false);
                                this.Invalidate();
                            }
                        }
                    }
                    if (this._farowlist != null)
                    {
                        foreach (FARow row in this._farowlist)
                        {
                            if (row.Rectangle.Contains(pLocation))
                            {
                                this._SelectRow(row, e.Button == MouseButtons.Right);
                            }
                        }
                    }
                    if (e.Button == MouseButtons.Right)
                    {
                        this.contextMenuStrip.Show(base.PointToScreen(e.Location));
                    }
                }
            }
            this._downMouse = e.Location;
            // No drag origin is kept until the next left or right press.
            this._dragMouse = Point.Empty;
        }

        /// <summary>
        /// Opens the row under the last pointer position; pOpenInSameWindow false lets a folder row
        /// navigate into the folder.
        /// </summary>
        private void OnDoubleClick(object sender, EventArgs e)
        {
            Point point = new Point(this._downMouse.X + this.hScrollBar.Value, this._downMouse.Y + this.vScrollBar.Value);
            if (this._farowlist != null)
            {
                foreach (FARow row in this._farowlist)
                {
                    if (row.Rectangle.Contains(point))
                    {
                        this.OpenRow(row, false);
                    }
                }
            }
        }

        /// <summary>
        /// Tracks the pointer. With no button it only updates hover. The left button either resizes
        /// _resizingCol or starts a drag of the selection, and the middle button pans both bars by
        /// the pointer movement, clamped to their scrollable range.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            this._downMouse = e.Location;
            if (e.Button == MouseButtons.None)
            {
                this.MouseOverCheck();
            }
            if (e.Button == MouseButtons.Left){
                if (this._resizingCol != null){
                    // New width is the pointer X in content coordinates minus the header's left
                    // edge: pointer 180 with scroll 20 and a header at 100 gives 100. Each move
                    // rebuilds the layout and repaints.
                    this._resizingCol.Width = e.Location.X + this.hScrollBar.Value - this._resizingCol.HeaderRect.X;
                    this.SetAttachmentList(true);
                    return;
                }
                // A drag starts only while the pointer is still within 5 pixels of the press, the
                // same threshold OnMouseUp uses for clicks. The unselected row under the press is
                // selected first, so the drag carries it.
                if ((this._farowlist != null) && (GraphicUtil.LineLength(e.Location, this._dragMouse) < 5f)){
                    bool flag = false;
                    Point point2 = new Point(this._dragMouse.X + this.hScrollBar.Value, this._dragMouse.Y + this.vScrollBar.Value);
                    foreach (FARow row in this._farowlist){
                        if (row.Rectangle.Contains(point2)){
                            if (!row.Selected){
                                this._SelectRow(row, e.Button == MouseButtons.Right);
                            }
                            flag = true;
                        }
                    }
                    if (flag){
                        // The payload is the selected-row list itself; OnDragEnter, OnDragOver and
                        // OnDragDrop recognise it by its type. DoDragDrop does not return until
                        // the drop ends.
                        base.DoDragDrop(this.SelectedItems, DragDropEffects.Move);
                        return;
                    }
                }
            }
            else if (e.Button == MouseButtons.Middle){
                int num = this._downMiddle.X - e.Location.X;
                int num2 = this._downMiddle.Y - e.Location.Y;
                // Clamps to Maximum - LargeChange, the largest value a scroll bar reaches through
                // user input. Math.Max keeps Minimum when the content is shorter than the view.
                if ((this.vScrollBar.Value + num2) > (this.vScrollBar.Maximum - this.vScrollBar.LargeChange)){
                    this.vScrollBar.Value = Math.Max(this.vScrollBar.Minimum, this.vScrollBar.Maximum - this.vScrollBar.LargeChange);
                }
                else if ((this.vScrollBar.Value + num2) < this.vScrollBar.Minimum){
                    this.vScrollBar.Value = this.vScrollBar.Minimum;
                }
                else{
                    this.vScrollBar.Value += num2;
                }
                if ((this.hScrollBar.Value + num) > (this.hScrollBar.Maximum - this.hScrollBar.LargeChange)){
                    this.hScrollBar.Value = Math.Max(this.hScrollBar.Minimum, this.hScrollBar.Maximum - this.hScrollBar.LargeChange);
                }
                else if ((this.hScrollBar.Value + num) < this.hScrollBar.Minimum){
                    this.hScrollBar.Value = this.hScrollBar.Minimum;
                }
                else{
                    this.hScrollBar.Value += num;
                }
                this._downMiddle = e.Location;
            }
        }

        /// <summary>
        /// Scrolls by a quarter of the wheel delta, so one standard notch of 120 moves 30 pixels.
        /// The result is clamped to Minimum and to Maximum - LargeChange, and falls back to Minimum
        /// when the content is shorter than the view.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (this.ClientRectangle.Contains(e.Location))
            {
                float num = this.vScrollBar.Value - (((float) e.Delta) / 4f);
                if (num < this.vScrollBar.Minimum)
                {
                    this.vScrollBar.Value = this.vScrollBar.Minimum;
                }
                else if (num > (this.vScrollBar.Maximum - this.vScrollBar.LargeChange))
                {
                    if (this.vScrollBar.Minimum > (this.vScrollBar.Maximum - this.vScrollBar.LargeChange))
                    {
                        this.vScrollBar.Value = this.vScrollBar.Minimum;
                    }
                    else
                    {
                        this.vScrollBar.Value = this.vScrollBar.Maximum - this.vScrollBar.LargeChange;
                    }
                }
                else
                {
                    this.vScrollBar.Value = (int) num;
                }
            }
        }

        /// <summary>
        /// Starts at most one thread, at below-normal priority. It is a background thread, so it
        /// does not keep the process alive. The flag is set here before Start and cleared by the
        /// thread itself in its finally block.
        /// </summary>
        private void GeneratePreviews()
        {
            if (!this._isGeneratingThumbnails && this._renderThumbnails)
            {
                this._isGeneratingThumbnails = true;
                Thread thread1 = new Thread(new ThreadStart(this.BackgroundGeneratePreviews));
                thread1.Priority = ThreadPriority.BelowNormal;
                thread1.IsBackground = true;
                thread1.Name = "Generate Thumbnails";
                thread1.Start();
            }
        }

        /// <summary>
        /// Fills missing previews for every attachment of the catalog. PDFs get a first-page
        /// thumbnail, or the package image if the PDF is itself a package; other files get an icon
        /// for their extension. PDFs already loaded in Redline.Core are reused, and others are
        /// opened into a private Documents collection. The loop stops when a save starts and ends
        /// the method when an attachment's document is closed; the finally block always closes the
        /// collection and clears the flag.
        /// </summary>
        private void BackgroundGeneratePreviews()
        {
            Documents documents = new Documents();
            try
            {
                List<FileAttachment> fileAttachments = this._doc.DocCatalog.FileAttachments;
                if (fileAttachments != null)
                {
                    for (int i = 0; i < fileAttachments.Count; i++)
                    {
                        if (this._isSaving)
                        {
                            break;
                        }
                        try
                        {
                            FileAttachment attachment = fileAttachments[i];
                            if (attachment.Document.IsClosed) {
                                return;
                            }
                            string tempFileName = attachment.GetTempFileName();
                            // Attachments without a temp file are skipped and keep no preview.
                            if (String.IsNullOrEmpty(tempFileName)) {
                                continue;
                            }
                            if (attachment.Preview == null)
                            {
                                if (Path.GetExtension(tempFileName).ToLower() == ".pdf")
                                {
                                    Document pDoc = null;
                                    pDoc = (Redline.Core != null) ? Redline.Core.Documents[tempFileName] : null;
                                    if ((pDoc == null) && attachment.OpenFile(documents))
                                    {
                                        pDoc = documents[tempFileName];
                                    }
                                    if (pDoc != null)
                                    {
                                        try
                                        {
                                            if (pDoc.IsPackage)
                                            {
                                                attachment.Preview = Resources.package_50x50;
                                            }
                                            else
                                            {
                                                Page page = pDoc.DocCatalog.Pages[0];
                                                // If PriorityLockEnter returns false nothing is
                                                // drawn and the preview stays null, so a later run
                                                // can try again.
                                                if (pDoc.PriorityLockEnter(9999.9f, page, true))
                                                {
                                                    try
                                                    {
                                                        float width = page.Width;
                                                        float height = page.Height;
                                                        float s = 1f;
                                                        float aspectratio = (float) (((float) width) / ((float) height));
                                                        // Scales the longer side to 100: a 612 by 792 page
                                                        // has an aspect of about 0.77, so s = 100/792 and
                                                        // the bitmap is 77 by 100. A landscape page gets
                                                        // width 100 instead.
                                                        s = (1f > aspectratio) ? (100f / height) : (100f / width);
                                                        Bitmap pBit = new Bitmap(((int) Math.Round(((double) (width * s)))), ((int) Math.Round(((double) (height * s)))), PixelFormat.Format32bppArgb);
                                                        APDFGraphics pDrawing = APDFGraphics.FromImage(pBit, APDFGraphicsType.Normal);
                                                        pDrawing.Clear(Color.WhiteSmoke);
                                                        page.Draw(pDrawing, -1, s, 1.667f, true, false);
                                                        pDrawing.Dispose();
                                                        attachment.Preview = pBit;
                                                    }
                                                    finally
                                                    {
                                                        // The lock is released even if drawing throws; the
                                                        // Invalidate after it runs only when drawing
                                                        // succeeded.
                                                        pDoc.PriorityLockExit(9999.9f);
                                                    }
                                                    base.Invalidate();
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            // Only documents opened into the private collection
                                            // are closed; documents belonging to Redline.Core stay
                                            // open.
                                            if ((pDoc != null) && (pDoc.Documents == documents)){
                                                documents.Close(pDoc, false);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // Icon failures are ignored and leave the preview null.
                                        Bitmap bitmap = PDFUtil.ICONINATOR.GetIcon(Path.GetExtension(tempFileName), true) as Bitmap;
                                        attachment.Preview = bitmap;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }catch (Exception exception) {
                            PDFUtil.Report.Err(exception);
                        }
                    }
                }
            } finally {
                documents.CloseAll(false, false);
                this._isGeneratingThumbnails = false;
            }
        }

        /// <summary>
        /// Steps the row size down one level, large to medium or medium to small; small stays as it
        /// is. The table is rebuilt in every case.
        /// </summary>
        public void SmallerPreview()
        {
            if (this._faclist != null)
            {
                switch (FAColumn.ROW_REC)
                {
                    case FAColumn.RowSizeEnum.medium:
                        FAColumn.RowPrefUpdatePreview(FAColumn.RowSizeEnum.small, this._faclist[0]);
                        break;

                    case FAColumn.RowSizeEnum.large:
                        FAColumn.RowPrefUpdatePreview(FAColumn.RowSizeEnum.medium, this._faclist[0]);
                        break;
                }
                this.SetAttachmentList(true);
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Steps the row size up one level, small to medium or medium to large; large stays as it
        /// is.
        /// </summary>
        public void LargerPreview()
        {
            if (this._faclist != null)
            {
                switch (FAColumn.ROW_REC)
                {
                    case FAColumn.RowSizeEnum.medium:
                        FAColumn.RowPrefUpdatePreview(FAColumn.RowSizeEnum.large, this._faclist[0]);
                        break;

                    case FAColumn.RowSizeEnum.small:
                        FAColumn.RowPrefUpdatePreview(FAColumn.RowSizeEnum.medium, this._faclist[0]);
                        break;
                }
                this.SetAttachmentList(true);
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// True while a smaller row size exists, that is, at medium or large.
        /// </summary>
        public bool CanDoSmallerPreview {
            get {
                switch (FAColumn.ROW_REC){
                    case FAColumn.RowSizeEnum.medium:
                    case FAColumn.RowSizeEnum.large:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True while a larger row size exists, that is, at small or medium.
        /// </summary>
        public bool CanDoLargerPreview{
            get{
                switch (FAColumn.ROW_REC){
                    case FAColumn.RowSizeEnum.small:
                    case FAColumn.RowSizeEnum.medium:
                        return true;
                }
                return false;
            }
        }

        private void OnOpenRow(object sender, EventArgs e)
        {
            this.OpenRows();
        }

        private void OnSavePDFs(object sender, EventArgs e)
        {
            this.SaveFileAttachments();
        }

        private void OnAddPDFs(object sender, EventArgs e)
        {
            // An empty array makes DoValidateFileAttachments show the open dialogs.
            this.AddFileAttachments(new string[0]);
        }

        private void OnAddExistingFolder(object sender, EventArgs e)
        {
            this.AddExistingFolder();
        }

        private void onCreateNewFolder(object sender, EventArgs e)
        {
            this.CreateNewFolder();
        }

        private void OnRemoveRows(object sender, EventArgs e)
        {
            this.RemoveRows();
        }

        private void OnSelectAll(object sender, EventArgs e)
        {
            this.SelectAll();
        }

        private void OnDeselectAll(object sender, EventArgs e)
        {
            this.DeselectAll();
        }

        private void OnShowProperties(object sender, EventArgs e)
        {
            this.ShowProperties();
        }

        /// <summary>
        /// Sets the items' state from the selection before the menu opens. Open needs an attachment
        /// or exactly one folder, and save needs at least one attachment. Delete needs edit rights
        /// and a selection, and the add items need edit rights. Properties shows only for a single
        /// selection, and its separator only when editing is also allowed.
        /// </summary>
        private void OnContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            List<FARow> selectedItems = this.SelectedItems;
            bool flag = selectedItems.Count > 0;
            bool flag2 = (selectedItems.Count == 1) && selectedItems[0].IsPackageFolder;
            bool canEdit = this._doc.DocSecurityFlags.CanEdit;
            bool flag4 = false;
            if (selectedItems != null)
            {
                foreach (FARow row in selectedItems)
                {
                    if (row.IsFileAttachment)
                    {
                        flag4 = true;
                    }
                }
            }
            this.addFilesToolStripMenuItem.Enabled = canEdit;
            this.addExistingFolderToolStripMenuItem.Enabled = canEdit;
            this.createNewFolderToolStripMenuItem.Enabled = canEdit;
            this.openFileToolStripMenuItem.Enabled = flag4 ? true : flag2;
            this.saveFileToolStripMenuItem.Enabled = flag4;
            this.deleteToolStripMenuItem.Enabled = canEdit ? flag : false;
            this.toolStripSeparator2.Visible = canEdit && (selectedItems.Count == 1);
            this.propertiesToolStripMenuItem.Visible = selectedItems.Count == 1;
        }

        /// <summary>
        /// Returns to the catalog's root folder; selection carries over only for items that are
        /// also in the root.
        /// </summary>
        public void Home()
        {
            this._packageFolderRoot = this._doc.DocCatalog.PackageFolderRoot;
            this.SetAttachmentList(true);
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Recomputes scroll bar placement and ranges for the new size without forcing an immediate
        /// repaint.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            this.SetAttachmentList(false);
        }

        /// <summary>
        /// An effect already chosen is left alone. Otherwise files from outside are accepted with
        /// every effect, and a selected-row list from this panel as Move. Only the first data
        /// format is checked for a row list.
        /// </summary>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            try {
                if(e.Effect != DragDropEffects.None){
                    return;
                }
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false)){
                    e.Effect = DragDropEffects.All;
                }
                else{
                    string[] formats = e.Data.GetFormats();
                    if (formats.Length > 0){
                        if (e.Data.GetData(formats[0]) is List<FARow>){
                            e.Effect = DragDropEffects.Move;
                        }
                    }
                }
            }catch (Exception exception){
                PDFUtil.Report.Err(exception);
            }
        }
        /// <summary>
        /// Dropped files are added like a file selection. A dropped row list moves into a target
        /// folder: an unselected folder row under the pointer or a non-final breadcrumb, and the
        /// breadcrumb wins when both match. With no target nothing moves. All moves share one
        /// transaction that the finally block always ends.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e){
            try{
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false)){
                    string[] data = e.Data.GetData(DataFormats.FileDrop) as string[];
                    if (data != null){
                        this.AddFileAttachments(data);
                    }
                }
                else if (this._farowlist != null){
                    string[] formats = e.Data.GetFormats();
                    if (formats.Length > 0){
                        object data = e.Data.GetData(formats[0]);
                        if (data is List<FARow>){
                            PackageFolder pOpenPF = null;
                            Point point = base.PointToClient(new Point(e.X, e.Y));
                            Point point2 = new Point(point.X + this.hScrollBar.Value, point.Y + this.vScrollBar.Value);
                            foreach (FARow row in this._farowlist){
                                // Selected rows are excluded, so a dragged folder is never its own
                                // target.
                                if (row.Rectangle.Contains(point2) && !row.Selected && row.IsPackageFolder){
                                    pOpenPF = row.PackageFolder;
                                    break;
                                }
                            }
                            if (this._NavigationButtonArray != null && this._packageFolderRoot != null) {
                                for (int i = 0; i < (this._NavigationButtonArray.Length - 1); i++) {
                                    if (this._NavigationButtonArray[i].Contains(point2)) {
                                        pOpenPF = this._packageFolderRoot.GetParent(i);
                                        break;
                                    }
                                }
                            }
                            if (pOpenPF != null) {
                                try {
                                    this._doc.TransactionStart(Resources.StrPackageMoveFiles, DocTransRebuildEnum.doc, null);
                                    List<FARow> list = (List<FARow>) data;
                                    foreach (FARow row2 in list) {
                                        if (row2.IsFileAttachment){
                                            pOpenPF.MoveFileAttachment(row2.FileAttachment);
                                        }
                                        else {
                                            pOpenPF.MovePackageFolder(row2.PackageFolder);
                                        }
                                    }
                                }
                                finally{
                                    this._doc.TransactionEnd();
                                }
                                this.SetAttachmentList(true);
                                Redline.Core.RefreshDisplay();
                            }
                        }
                    }
                }
            }catch (Exception exception){
                    PDFUtil.Report.Err(exception);
            }
        }
        /// <summary>
        /// Uses the same target rules as OnDragDrop, so the cursor shows Move only where a drop
        /// would move rows and None elsewhere. File drops are always accepted.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e) {
            try {
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false)){
                    e.Effect = DragDropEffects.All;
                }
                else if (this._farowlist != null){
                    string[] formats = e.Data.GetFormats();
                    if (formats.Length > 0){
                        object data = e.Data.GetData(formats[0]);
                        if (data is List<FARow>){
                            bool flag = false;
                            Point point = base.PointToClient(new Point(e.X, e.Y));
                            Point point2 = new Point(point.X + this.hScrollBar.Value, point.Y + this.vScrollBar.Value);
                            foreach (FARow row in this._farowlist){
                                if (row.Rectangle.Contains(point2) && !row.Selected && row.IsPackageFolder){
                                    e.Effect = DragDropEffects.Move;
                                    flag = true;
                                    break;
                                }
                            }
                            if (!flag && this._NavigationButtonArray != null){
                                for (int i = 0; i < (this._NavigationButtonArray.Length - 1); i++){
                                    if (this._NavigationButtonArray[i].Contains(point2)){
                                        e.Effect = DragDropEffects.Move;
                                        flag = true;
                                        break;
                                    }
                                }
                            }
                            if (!flag){
                                e.Effect = DragDropEffects.None;
                            }
                        }
                    }
                }
            }catch (Exception exception){
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Unsubscribes from Redline.Core's events, whose handlers would otherwise keep the panel
        /// reachable and call into it after disposal, then releases the fonts.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            if (disposing && Redline.Core != null)
            {
                Redline.Core.Documents.OnDocSave -= new HandlerDocument(this.OnDocumentSaving);
                Redline.Core.Documents.OnDocSaved -= new HandlerDocument(this.OnDocumentSaved);
                Redline.Core.OnColorUpdate -= new Handler(this.RefreshColors);
            }
            if (disposing)
            {
                this._titleFont.Dispose();
                this._attachFont.Dispose();
                this._labelFont.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the scroll bars and the context menu items and applies the localized resources.
        /// It wires every mouse, key, drag, resize and scroll handler used above. Both scroll bars'
        /// ValueChanged events only invalidate the panel.
        /// </summary>
        private void InitializeComponent(){
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PDFPackagePanel));
            this.vScrollBar = new VScrollBar();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.openFileToolStripMenuItem = new ToolStripMenuItem();
            this.saveFileToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.addFilesToolStripMenuItem = new ToolStripMenuItem();
            this.addExistingFolderToolStripMenuItem = new ToolStripMenuItem();
            this.createNewFolderToolStripMenuItem = new ToolStripMenuItem();
            this.deleteToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.selectAllToolStripMenuItem = new ToolStripMenuItem();
            this.deselectAllToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.propertiesToolStripMenuItem = new ToolStripMenuItem();
            this.hScrollBar = new HScrollBar();
            this.contextMenuStrip.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.vScrollBar, "vScrollBar");
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.ValueChanged += new EventHandler(this.OnRefreshColumnRows);
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] { this.openFileToolStripMenuItem, this.saveFileToolStripMenuItem, this.toolStripSeparator3, this.addFilesToolStripMenuItem, this.addExistingFolderToolStripMenuItem, this.createNewFolderToolStripMenuItem, this.deleteToolStripMenuItem, this.toolStripSeparator1, this.selectAllToolStripMenuItem, this.deselectAllToolStripMenuItem, this.toolStripSeparator2, this.propertiesToolStripMenuItem });
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new CancelEventHandler(this.OnContextMenuStripOpening);
            this.openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
            resources.ApplyResources(this.openFileToolStripMenuItem, "openFileToolStripMenuItem");
            this.openFileToolStripMenuItem.Click += new EventHandler(this.OnOpenRow);
            this.saveFileToolStripMenuItem.Name = "saveFileToolStripMenuItem";
            resources.ApplyResources(this.saveFileToolStripMenuItem, "saveFileToolStripMenuItem");
            this.saveFileToolStripMenuItem.Click += new EventHandler(this.OnSavePDFs);
            this.toolStripSeparator3.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator1");
            this.addFilesToolStripMenuItem.Name = "addFilesToolStripMenuItem";
            resources.ApplyResources(this.addFilesToolStripMenuItem, "addFilesToolStripMenuItem");
            this.addFilesToolStripMenuItem.Click += new EventHandler(this.OnAddPDFs);
            this.addExistingFolderToolStripMenuItem.Name = "addExistingFolderToolStripMenuItem";
            resources.ApplyResources(this.addExistingFolderToolStripMenuItem, "addExistingFolderToolStripMenuItem");
            this.addExistingFolderToolStripMenuItem.Click += new EventHandler(this.OnAddExistingFolder);
            this.createNewFolderToolStripMenuItem.Name = "createNewFolderToolStripMenuItem";
            resources.ApplyResources(this.createNewFolderToolStripMenuItem, "createNewFolderToolStripMenuItem");
            this.createNewFolderToolStripMenuItem.Click += new EventHandler(this.onCreateNewFolder);
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new EventHandler(this.OnRemoveRows);
            this.toolStripSeparator1.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator2");
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new EventHandler(this.OnSelectAll);
            this.deselectAllToolStripMenuItem.Name = "deselectAllToolStripMenuItem";
            resources.ApplyResources(this.deselectAllToolStripMenuItem, "deselectAllToolStripMenuItem");
            this.deselectAllToolStripMenuItem.Click += new EventHandler(this.OnDeselectAll);
            this.toolStripSeparator2.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator3");
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new EventHandler(this.OnShowProperties);
            resources.ApplyResources(this.hScrollBar, "hScrollBar");
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.ValueChanged += new EventHandler(this.OnRefreshColumns);
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.hScrollBar);
            this.Controls.Add(this.vScrollBar);
            this.DoubleBuffered = true;
            this.Name = "PDFPackagePanel";
            this.DoubleClick += new EventHandler(this.OnDoubleClick);
            this.DragOver += new DragEventHandler(this.OnDragOver);
            this.MouseMove += new MouseEventHandler(this.OnMouseMove);
            this.DragDrop += new DragEventHandler(this.OnDragDrop);
            this.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.MouseDown += new MouseEventHandler(this.OnMouseDown);
            this.Resize += new EventHandler(this.OnResize);
            this.MouseUp += new MouseEventHandler(this.OnMouseUp);
            this.DragEnter += new DragEventHandler(this.OnDragEnter);
            this.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.contextMenuStrip.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Signature that BackgroundProcess and AddMultiAttachments use with Invoke to run
        /// SetAttachmentList on the control's thread.
        /// </summary>
        private delegate void RefreshTableHandler(bool pRefreshDisplay);

        /// <summary>
        /// Text or icon-plus-text button that the panel draws itself. Its bounds are measured once,
        /// in the constructor, from the text size plus margins. Hit-testing and hover ignore it
        /// while it is hidden or disabled.
        /// </summary>
        private class PanelButton
        {
            
            private static Brush _BorderBrush;
            private static Brush _TextBrush;
            private static Pen _BorderPen;
            private static Pen _TextPen;
            /// <summary>
            /// MARGIN is scaled once, in the static constructor, and shared by all buttons.
            /// </summary>
            private static readonly int MARGIN;
            private string _Text;
            private bool _DrawBorder;
            private Font _Font;
            private Rectangle _Bounds;
            private Bitmap _Image;
            private bool _MouseOver;
            private bool _isVisable;
            private bool _isEnabled;
            private bool _isSelectable;

            /// <summary>
            /// Enabled buttons draw in the border color and disabled ones in GrayText; the pens
            /// match the brushes.
            /// </summary>
            static PanelButton() {
                MARGIN = FormsUtil.ScaleUIHiRes(10);
                _BorderBrush = new SolidBrush(Color.FromArgb(0x65, 0x99, 200));
                _BorderPen = new Pen(_BorderBrush);
                _TextBrush = new SolidBrush(SystemColors.GrayText);
                _TextPen = new Pen(_TextBrush);
            }

            /// <summary>
            /// Width is the text width plus two margins, or plus the scaled image width and three
            /// margins when there is an image. Height is the taller of text and image plus one
            /// margin. Text measuring 60 by 15 with MARGIN 10 and no image gives 80 by 25.
            /// </summary>
            public PanelButton(Graphics pGraphics, Font pFont, string pText, int pXPos, int pYPos, Bitmap pImage, bool pDrawBorder, bool pSelectable) {
                this._isSelectable = pSelectable;
                this._isVisable = true;
                this._isEnabled = true;
                this._MouseOver = false;
                this._Text = pText;
                this._Font = pFont;
                this._Image = pImage;
                this._DrawBorder = pDrawBorder;
                 SizeF ef = pGraphics.MeasureString(this._Text, this._Font);
                if (this._Image != null)
                {
                     Size imageScalingSize = FormsUtil.ImageScalingSize;
                    this._Bounds = new Rectangle(pXPos, pYPos, ((int) (ef.Width + 0.5f)) + imageScalingSize.Width + (MARGIN * 3), Math.Max(((int) (ef.Height + 0.5f)), imageScalingSize.Height) + MARGIN);
                }
                else
                {
                    this._Bounds = new Rectangle(pXPos, pYPos, ((int) (ef.Width + 0.5f)) + (MARGIN * 2), ((int) (ef.Height + 0.5f)) + MARGIN);
                }
            }

            /// <summary>
            /// Draws nothing while hidden. pLocation is the pointer in content coordinates; over a
            /// selectable button an underline is drawn below the text. Disabled buttons get grey
            /// text and a disabled rendering of the image.
            /// </summary>
            public void Draw(Graphics pGraphics, Point pLocation)
            {
                if (!this._isVisable)
                {
                    return;
                }
                if (this._DrawBorder)
                {
                    GraphicsPath path = GraphicUtil.BuildRoundedRectangle(this._Bounds, 5f);
                    pGraphics.FillPath(initialBorderBrush, path);
                    path.Dispose();
                }
                Brush pTextBrush = this._isEnabled ? _BorderBrush : _TextBrush;
                Pen pPen = this._isEnabled ? _BorderPen : _TextPen;
                if (this._Image == null)
                {
                    pGraphics.DrawString(this._Text, this._Font, pTextBrush, (float) (this._Bounds.Location.X + MARGIN), (float) (this._Bounds.Location.Y + (MARGIN / 2)));
                    if (this._isSelectable && this._Bounds.Contains(pLocation))
                    {
                        // Underline runs from MARGIN + 2 inside the left edge to MARGIN + 2 inside
                        // the right edge, just above the bottom margin.
                        pGraphics.DrawLine(_BorderPen, (int) ((this._Bounds.Left + 2) + MARGIN), (int) ((this._Bounds.Bottom - 2) - (MARGIN / 2)), (int) ((this._Bounds.Right - 2) - MARGIN), (int) ((this._Bounds.Bottom - 2) - (MARGIN / 2)));
                    }
                }
                else
                {
                    Size imageScalingSize = FormsUtil.ImageScalingSize;
                    Rectangle rect = new Rectangle((this._Bounds.X + MARGIN), (this._Bounds.Y + (MARGIN / 2)), imageScalingSize.Width, imageScalingSize.Height);
                    if (this._isEnabled)
                    {
                        pGraphics.DrawImage(this._Image, rect);
                    }
                    else
                    {
                        DrawingUtil.DrawImageDisabled(pGraphics, this._Image, rect);
                    }
                    pGraphics.DrawString(this._Text, this._Font, pTextBrush, (float) ((this._Bounds.Location.X + imageScalingSize.Width) + MARGIN), (float) (this._Bounds.Location.Y + (MARGIN / 2)));
                    if (this._isSelectable && this._Bounds.Contains(pLocation))
                    {
                        pGraphics.DrawLine(pPen, (int) ((this._Bounds.Left + 2) + imageScalingSize.Width) + MARGIN, (int) ((this._Bounds.Bottom - 2) - (MARGIN / 2)), (int) ((this._Bounds.Right - 2) - (MARGIN * 2)), (int) ((this._Bounds.Bottom - 2) - (MARGIN / 2)));
                    }
                }
            }

            /// <summary>
            /// Hidden or disabled buttons never report a hit, so clicks on them do nothing;
            /// selectability is not checked here.
            /// </summary>
            internal bool Contains(Point pPoint)
            {
                return (this._isVisable && this._isEnabled) && this._Bounds.Contains(pPoint);
            }

            /// <summary>
            /// Returns true only when the hover state flips, so callers invalidate once per enter
            /// or leave. Hidden or disabled buttons keep their old state and return false.
            /// </summary>
            internal bool UpdateMouseOver(Point pPoint)
            {
                if (!this._isVisable)
                {
                    return false;
                }
                if (!this._isEnabled)
                {
                    return false;
                }
                bool vValue = this._Bounds.Contains(pPoint);
                if (this._MouseOver != vValue)
                {
                    this._MouseOver = vValue;
                    return true;
                }
                return false;
            }

            internal int Width {
                get { return this._Bounds.Width; }
            }

            internal int Height {
                get { return this._Bounds.Height; }
            }

            internal int Right {
                get { return this._Bounds.Right; }
            }

            internal int Left {
                get { return this._Bounds.Left; }
            }

            internal int Top {
                get { return this._Bounds.Top; }
            }

            internal int Bottom {
                get { return this._Bounds.Bottom; }
            }

            /// <summary>
            /// Setting this does not repaint the button; it shows on the next paint.
            /// </summary>
            internal bool ButtonVisable {
                get { return this._isVisable; }
                set { this._isVisable = value; }
            }

            internal bool ButtonEnabled {
                get { return this._isEnabled; }
                set { this._isEnabled = value; }
            }
        }
    }
}
