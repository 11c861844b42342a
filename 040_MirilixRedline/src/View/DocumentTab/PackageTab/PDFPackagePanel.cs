/*
 * Shows a PDF package as a custom-painted table of the current package folder's subfolders and
 * file attachments, with document header text, action buttons, a clickable folder path, resizable
 * and sortable columns and row thumbnails, and lets the user add, delete, move, rename and open
 * those entries. SetTable rebuilds the buttons, column layout, scroll ranges and row list while
 * keeping the selection, and OnPaint draws everything from that state in scrolled content
 * coordinates. Mouse, keyboard, context menu and drag-and-drop handlers call actions that change
 * the document catalog, several of them inside document transactions, and then call SetTable and
 * m_redline.UpdateFileAttachment. Inserting files and folders goes through a modal progress dialog
 * that calls back into ProgressWork using the shared progress fields, and previews are built on a
 * background thread that stops while a document save is under way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;
using Mirilix.Registration;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Windows;

namespace Mirilix.Redline.View.DocumentTab.PackageTab
{
    /// <summary>
    /// Panel that shows and edits the files and folders of a PDF package.
    /// </summary>
    public class PDFPackagePanel : UserControl, IRedlineControl
    {
        #region Component Members
        /// <summary>
        /// Designer container that owns the context menu; Dispose disposes it only when disposing
        /// is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private VScrollBar vScrollBar;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem openFileToolStripMenuItem;
        private ToolStripMenuItem saveFileToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem addFilesToolStripMenuItem;
        private ToolStripMenuItem addExistingFolderToolStripMenuItem;
        private ToolStripMenuItem createNewFolderToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem deselectAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private HScrollBar hScrollBar;
        #endregion

        #region Local Variables
        /// <summary>
        /// Set by SetRedline rather than the constructor, so SetRedline must run before anything
        /// that shows dialogs, saves or calls UpdateFileAttachment; the save and color event
        /// subscriptions made there are removed in Dispose.
        /// </summary>
        private Redline m_redline;
        /// <summary>
        /// Filled by an "as" cast in the constructor, which reads Document on the very next use, so
        /// the tab passed in must be a PDFPackageTab.
        /// </summary>
        private PDFPackageTab m_ParentTab;
        /// <summary>
        /// Rebuilt on every SetTable call. It is enabled only when the document catalog holds at
        /// least one file attachment, it is drawn only while rows are drawn, and a click on it
        /// calls OpenAllFiles.
        /// </summary>
        private PanelButton m_btnUp;
        private PanelButton m_btnInsertFile;
        private PanelButton m_btnExistingFolder;
        private PanelButton m_btnNewFolder;
        /// <summary>
        /// One button per backslash-separated segment of the current folder's FolderPath. The last
        /// one stands for the current folder itself; it is built unselectable and every hover,
        /// click and drop loop stops before it, so button i always leads to GetParent(i).
        /// </summary>
        private PanelButton[] m_btnPath;
        /// <summary>
        /// Rounded white area painted behind the column headers and rows; SetTable sizes it from
        /// the column widths and the row count.
        /// </summary>
        private Rectangle m_rPathRect;

        /// <summary>
        /// Folder whose contents the table lists. It starts at the package root and changes when a
        /// folder row is opened or a path button is clicked. When it is null, the rows come
        /// straight from the catalog's file attachments, and AddExistingFolder and CreateNewFolder
        /// do nothing.
        /// </summary>
        private PackageFolder m_CurrentPackageFolder;

        //Column information and settings
        private List<FAColumn> m_Columns;
        /// <summary>
        /// Background color used both for clearing the panel and for filling PanelButton areas that
        /// have no rounded box.
        /// </summary>
        private static Color BG_COLOR =
            Color.FromArgb(100, 100, 100);

        private static Color BUTTONFACE = SystemColors.ButtonFace;
        /// <summary>
        /// Static brushes shared by every panel instance and by PanelButton.
        /// </summary>
        private static Brush BG_BRUSH = new SolidBrush(BG_COLOR);
        private static Brush BUTTONFACE_BRUSH = new SolidBrush(BUTTONFACE);

        //List of the file attachments/folders in the current directory that are selected
        private List<FARow> m_rows;
        /// <summary>
        /// Column whose resize edge was under the pointer when a left or right button went down;
        /// while the left button is held, Panel_MouseMove sets its width. Every mouse down and
        /// mouse up clears it.
        /// </summary>
        private FAColumn m_moveColumn;

        /// <summary>
        /// Last mouse position in client coordinates. Paint, hover and click code add the scroll
        /// bar values to it to get content coordinates.
        /// </summary>
        private Point m_mouseLocation;
        /// <summary>
        /// Where the current left or right press began. A mouse up within 5 pixels of it counts as
        /// a click and a move of 5 pixels or more starts a row drag; it is reset to Point.Empty on
        /// every mouse up.
        /// </summary>
        private Point m_mouseDownLocation;

        private Font m_titleFont;
        private Font m_headerFont;
        private Font m_regularFont;
        /// <summary>
        /// Set while a preview thread is running, so ThreadPreviews does not start a second one;
        /// ThreadPreview clears it in its finally block.
        /// </summary>
        private bool m_thumbRendering;

        /// <summary>
        /// Modifier state kept by Panel_KeyDown and Panel_KeyUp and read by SelectItems;
        /// InitControls clears it.
        /// </summary>
        private bool m_ctrlDown = false;
        private bool m_shiftDown = false;
        /// <summary>
        /// Row index that anchors a shift-click range; -1 means no anchor yet.
        /// </summary>
        private Int32 m_shiftSelectStart = -1;

        /// <summary>
        /// True from OnDocSave until OnDocSaved. While it is set, OnPaint skips the document header
        /// text, the Up button and every row, and ThreadPreview stops at its next file.
        /// </summary>
        private bool m_bInvalidated;

        //Progress anything thats required us to thread
        private int progressMax;
        private int progressCurrent;
        /// <summary>
        /// Set to true in BeingingFileProcessCommon and reset to false when ProgressWork finishes,
        /// so while it is true every new insert request returns at once.
        /// </summary>
        private bool progressAbort;
        /// <summary>
        /// When true, the insert loops stop and InsertFile or the two-argument ThreadFolderInsert
        /// delete what they added and cancel the transaction. Cancel, close and any exception set
        /// it; each new run starts it as false.
        /// </summary>
        private bool progressSuccess;
        private DialogProgress m_dialogProgress;

        //progress settings
        private string[] m_progressList;
        private PackageFolder m_progressParent;
        private string m_progressParentPath;

        //last location of a middle mouse pan
        private Point lastPanPoint;

        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Destructor
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, never from the
            // finalizer path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Removes the three handlers that SetRedline added. Removing works with a new delegate
            // instance because delegates compare equal by target and method.
            if (disposing && m_redline != null)
            {
                m_redline.Documents.OnDocSave -= new Documents.DocumentHandler(Documents_OnDocSave);
                m_redline.Documents.OnDocSaved -= new Documents.DocumentHandler(Documents_OnDocSaved);
                m_redline.OnColorUpdate -= new Redline.RedlineHandler(Documents_OnColorUpdate);
            }
            // The fonts are created in the constructor for every instance; the finalizer also
            // disposes them.
            if (disposing)
            {
                m_titleFont.Dispose();
                m_headerFont.Dispose();
                m_regularFont.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDFPackagePanel));
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addExistingFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createNewFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deselectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hScrollBar = new System.Windows.Forms.HScrollBar();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // vScrollBar
            // 
            resources.ApplyResources(this.vScrollBar, "vScrollBar");
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.ValueChanged += new System.EventHandler(this.Scroll_ValueChanged);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openFileToolStripMenuItem,
            this.saveFileToolStripMenuItem,
            this.toolStripSeparator1,
            this.addFilesToolStripMenuItem,
            this.addExistingFolderToolStripMenuItem,
            this.createNewFolderToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator2,
            this.selectAllToolStripMenuItem,
            this.deselectAllToolStripMenuItem,
            this.toolStripSeparator3,
            this.propertiesToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // openFileToolStripMenuItem
            // 
            this.openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
            resources.ApplyResources(this.openFileToolStripMenuItem, "openFileToolStripMenuItem");
            this.openFileToolStripMenuItem.Click += new System.EventHandler(this.openFileToolStripMenuItem_Click);
            // 
            // saveFileToolStripMenuItem
            // 
            this.saveFileToolStripMenuItem.Name = "saveFileToolStripMenuItem";
            resources.ApplyResources(this.saveFileToolStripMenuItem, "saveFileToolStripMenuItem");
            this.saveFileToolStripMenuItem.Click += new System.EventHandler(this.saveFileToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // addFilesToolStripMenuItem
            // 
            this.addFilesToolStripMenuItem.Name = "addFilesToolStripMenuItem";
            resources.ApplyResources(this.addFilesToolStripMenuItem, "addFilesToolStripMenuItem");
            this.addFilesToolStripMenuItem.Click += new System.EventHandler(this.addFilesToolStripMenuItem_Click);
            // 
            // addExistingFolderToolStripMenuItem
            // 
            this.addExistingFolderToolStripMenuItem.Name = "addExistingFolderToolStripMenuItem";
            resources.ApplyResources(this.addExistingFolderToolStripMenuItem, "addExistingFolderToolStripMenuItem");
            this.addExistingFolderToolStripMenuItem.Click += new System.EventHandler(this.addExistingFolderToolStripMenuItem_Click);
            // 
            // createNewFolderToolStripMenuItem
            // 
            this.createNewFolderToolStripMenuItem.Name = "createNewFolderToolStripMenuItem";
            resources.ApplyResources(this.createNewFolderToolStripMenuItem, "createNewFolderToolStripMenuItem");
            this.createNewFolderToolStripMenuItem.Click += new System.EventHandler(this.createNewFolderToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // deselectAllToolStripMenuItem
            // 
            this.deselectAllToolStripMenuItem.Name = "deselectAllToolStripMenuItem";
            resources.ApplyResources(this.deselectAllToolStripMenuItem, "deselectAllToolStripMenuItem");
            this.deselectAllToolStripMenuItem.Click += new System.EventHandler(this.deselectAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // hScrollBar
            // 
            resources.ApplyResources(this.hScrollBar, "hScrollBar");
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.ValueChanged += new System.EventHandler(this.hScrollBar_ValueChanged);
            // 
            // PDFPackagePanel
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.hScrollBar);
            this.Controls.Add(this.vScrollBar);
            this.DoubleBuffered = true;
            this.Name = "PDFPackagePanel";
            this.DoubleClick += new System.EventHandler(this.Panel_DoubleClick);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.PDFPackagePanel_DragOver);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.PDFPackagePanel_DragDrop);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Panel_KeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseDown);
            this.Resize += new System.EventHandler(this.Panel_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseUp);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.PDFPackagePanel_DragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Panel_KeyDown);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Constructors
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="pParentTab"></param>
        public PDFPackagePanel(ADocumentTab pParentTab)
        {
            // Starts false so that the first paint draws rows; the save events toggle it
            // afterwards.
            m_bInvalidated = false;
            // The designer controls must exist before LoadColumns runs below, because SetTable
            // places and sizes the two scroll bars.
            InitializeComponent();

            //ControlInit
            InitControls();

            // The cast result is dereferenced right away, in reading the package root.
            m_ParentTab = pParentTab as PDFPackageTab;
            m_thumbRendering = false;
            m_moveColumn = null;

            // Starting folder for the listing; SetTable reads it as soon as LoadColumns runs.
            m_CurrentPackageFolder = m_ParentTab.Document.DocCatalog.PackageFolderRoot;
     
            // The fonts must exist before LoadColumns, because SetTable measures button text with
            // m_headerFont and paint uses all three.
            m_titleFont = new Font(this.Font.FontFamily, 18, FontStyle.Bold);
            m_headerFont = new Font(this.Font.FontFamily, 10, FontStyle.Regular);
            m_regularFont = new Font(this.Font.FontFamily, 9, FontStyle.Regular);

            //ColumnInit
            LoadColumns();

            // OnPaint clears the whole surface itself, so the control skips background erasing;
            // double buffering is switched on by the designer code.
            this.SetStyle(
                ControlStyles.Opaque, true
            );
            // The wheel handler is attached here because the designer code does not attach one.
            this.MouseWheel += new MouseEventHandler(Panel_MouseScroll);

            // Applies the shared menu renderer and colors once; Documents_OnColorUpdate applies
            // the colors again whenever Redline reports a color change.
            contextMenuStrip.Renderer = ColorUtil.BB_RENDERER;
            ColorUtil.UpdateContextMenu(contextMenuStrip);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PDFPackagePanel()
        {
            // Runs only if the object is finalized; it disposes the same three fonts that
            // Dispose(true) disposes.
            m_titleFont.Dispose();
            m_headerFont.Dispose();
            m_regularFont.Dispose();
        }
        #endregion

        #region IRedlineControl Methods
        public void SetRedline(Redline pRedline)
        {
            // Each call adds another subscription to the three events, while Dispose removes one
            // of each, so this is meant to be called once per panel.
            m_redline = pRedline;
            m_redline.Documents.OnDocSave += new Documents.DocumentHandler(Documents_OnDocSave);
            m_redline.Documents.OnDocSaved += new Documents.DocumentHandler(Documents_OnDocSaved);
            m_redline.OnColorUpdate += new Redline.RedlineHandler(Documents_OnColorUpdate);
        }

        /// <summary>
        /// This is a callback from the Documents so we know when a document is saved.
        /// </summary>
        /// <param name="pDoc">Document thats being saved.</param>
        void Documents_OnDocSaved(Document pDoc)
        {
            // The table is refreshed only when the saved document is this package, or a document
            // whose ParentPackageDocument.PackageDoc is this package; since && binds tighter than
            // ||, the two parent checks form one condition.
            if (pDoc != null)
            {
                if (pDoc == m_ParentTab.Document || 
                    pDoc.ParentPackageDocument != null && 
                    pDoc.ParentPackageDocument.PackageDoc == m_ParentTab.Document)
                {
                    //refresh the table.
                    SetTable(true);
                }
            }
            // Cleared after any document is saved, matching OnDocSave, which sets it for any
            // document, so rows are painted again even when no refresh ran.
            m_bInvalidated = false;
        }

        /// <summary>
        /// This method calls when a document is about to save.
        /// </summary>
        /// <param name="pDoc"></param>
        void Documents_OnDocSave(Document pDoc)
        {
            // Set for every document being saved, not only this package, so painting of rows and
            // header details pauses and the preview thread stops until OnDocSaved.
            m_bInvalidated = true;
        }

        private void Documents_OnColorUpdate()
        {
            // Re-applies the current colors to the context menu items.
            ColorUtil.UpdateContextMenu(contextMenuStrip);
        }

        /// <summary>
        /// Intentionally left empty: the panel reads no per-user XML settings. Column widths and
        /// row size are stored through PreferenceKeg instead.
        /// </summary>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
        }

        /// <summary>
        /// Writes nothing; see LoadUserSettings.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
        }
        #endregion

        #region Init Methods
        /// <summary>
        /// Resets logic-flags used by controls and opertations in this panel
        /// </summary>
        //********************************************************
        //  -Initializes all variables that need to be reset when 
        //   this control is changed to a different document.
        // *******************************************************   
        private void InitControls()
        {
            // Called after opening a row or a folder, so a held Ctrl or Shift, or an old shift
            // anchor, does not carry into the next selection.
            m_shiftDown = false;
            m_ctrlDown = false;
            m_shiftSelectStart = -1;
        }

        /// <summary>
        /// Loads columns "default" values from the preference keg.
        /// </summary>
        //***********************************************
        // Loads the FAColumn settings into the local
        // variable that handles manipulation of the columns.
        //***********************************************
        private void LoadColumns()
        {
            // Builds the five columns from stored widths, restores the row size, lays out the
            // table and starts preview generation; any failure is reported and whatever columns
            // were already added stay in place.
            try
            {
                m_Columns = new List<FAColumn>();
                // The first column has no title and no sort key; OnPaint draws row previews in it.
                m_Columns.Add(new FAColumn("", PreferenceKeg.PackageColumn0Width,
                    FAColumnSort.none, false, false, false));
                m_Columns.Add(new FAColumn(Resources.FILE, PreferenceKeg.PackageColumn1Width,
                    FAColumnSort.filename, true, true, false));
                m_Columns.Add(new FAColumn(Resources.FILE_DESC, PreferenceKeg.PackageColumn2Width,
                    FAColumnSort.description, true, true, false));
                m_Columns.Add(new FAColumn(Resources.FILE_SIZE, PreferenceKeg.PackageColumn3Width,
                    FAColumnSort.size, true, true, true));
                m_Columns.Add(new FAColumn(Resources.FILE_MODIFIED, PreferenceKeg.PackageColumn4Width,
                    FAColumnSort.modified, true, true, true));

                // The stored row size is an integer cast to the enum and applied together with the
                // preview column.
                FAColumn.SetRowSize((FAColumn.RowSizeEnum)PreferenceKeg.PackageRowSize, m_Columns[0]);
                
                //resize the controls
                SetTable(false);
                // Starts building previews for the catalog's attachments straight after the first
                // layout.
                ThreadPreviews();
            }
            catch (Exception ex)
            {
                // A failure here leaves the panel with whatever columns were added before the
                // exception.
                PDFUtil.Report.Err(ex);
            }
        }
        #endregion

        #region SetTable and SetButtons Functions
        /// <summary>
        /// Sets up the interface of the form so that its enabled buttons reflect the actions available 
        /// as well as graphically insert and sort table entries
        /// </summary>
        //************************************************
        // Sets up the table for drawing.
        // Loads all the buttons so that only allowed buttons are on.
        //************************************************
        internal void SetTable(bool pRefreshDisplay)
        {
            // Rebuilds everything paint and hit testing rely on: the top buttons, the path
            // buttons, column positions, scroll bar geometry, the row list with its selection, and
            // the rounded table area. Errors are reported, not thrown, so the previous state can
            // remain partly replaced.
            try
            {
                //sanity check
                if (m_ParentTab == null || m_ParentTab.Document == null
                    || m_ParentTab.Document.DocCatalog == null)
                {
                    // Nothing is rebuilt without a document catalog; in that case the buttons stay
                    // as they were, or null on the first call, and CallInvalidates will
                    // dereference them.
                    return;
                }

                //get variables used throughout the table setting process
                int x = 0;
                List<FileAttachment> files = null;
                // Used only to measure button text in the PanelButton constructors, and disposed
                // once the path buttons are built.
                Graphics g = this.CreateGraphics();

                //insert buttons
                files = m_ParentTab.Document.DocCatalog.FileAttachments;
                // The four top buttons share y = 99 and sit left to right from x = 350, each 6
                // pixels after the previous one's right edge. Up is enabled from the catalog's
                // attachment list, not from the current folder's contents.
                m_btnUp = new PanelButton(g, m_headerFont, Resources.UP, 350, 99, Resources.UpIcon, false, true);
                m_btnUp.Enabled = (files != null && files.Count > 0);
                m_btnInsertFile = new PanelButton(g, m_headerFont, Resources.INSERT_FILE, m_btnUp.Right + 6, 99, Resources.InsertPlus, false, true);
                m_btnExistingFolder = new PanelButton(g, m_headerFont, Resources.INSERT_EXISTING, m_btnInsertFile.Right + 6, 99, Resources.FolderLink, false, true);
                m_btnNewFolder = new PanelButton(g, m_headerFont, Resources.INSERT_FOLDER, m_btnExistingFolder.Right + 6, 99, Resources.FolderPlus, false, true);

                //calculate path offset
                if (m_CurrentPackageFolder != null)
                {
                    //Create the path buttons
                    string[] split = m_CurrentPackageFolder.FolderPath.Split('\\');
                    // A FolderPath with three segments gives three buttons: the first at x = 30
                    // and each later one 5 pixels past the previous button's width.
                    m_btnPath = new PanelButton[split.Length];
                    
                    int xOffset = 30;
                    for (x = 0; x < split.Length; x++)
                    {
                        m_btnPath[x] = new PanelButton(g, m_headerFont, split[x],
                           xOffset, 150, null, false, !(x == split.Length-1));
                        xOffset = xOffset + 5 + m_btnPath[x].Width;
                    }

                }
                // The measuring graphics is released before layout; nothing after this point
                // draws.
                g.Dispose();
                // Cleared so the row-building step below chooses its own source list.
                files = null;

                //frame layout
                {
                    // Columns are placed from x = 30 with a 2 pixel gap: widths 40 and 100 give X
                    // positions 30 and 72 and a total of 144.
                    int totalColumnWidth = 0;
                    int drawPoint = 30;
                    if (m_Columns != null)
                    {
                        foreach (FAColumn column in m_Columns)
                        {
                            column.SetX(drawPoint);
                            drawPoint += column.Width + 2;
                            totalColumnWidth += column.Width + 2;
                        }

                        //setup the scroll bar locations
                        vScrollBar.Location =
                            new Point(this.Width - vScrollBar.Width, 0);
                        // Adds a 10 pixel margin and the vertical bar width to decide whether all
                        // columns fit in the control's width.
                        drawPoint += 10 + vScrollBar.Width;

                        // When the columns are wider than the control, the horizontal bar is shown
                        // and the vertical bar is shortened by its height; OnPaint fills the
                        // square corner this leaves.
                        if (drawPoint > this.Width)
                        {
                            vScrollBar.Height = this.Height - hScrollBar.Height;

                            //show horizontal scroll
                            hScrollBar.Location = new Point(0, this.Height - hScrollBar.Height);
                            hScrollBar.Width = this.Width - vScrollBar.Width;
                            hScrollBar.Visible = true;


                            // Maximum is the full content width and LargeChange the visible width,
                            // so a WinForms scroll bar lets the user reach at most Maximum -
                            // LargeChange + 1.
                            hScrollBar.Maximum = drawPoint;
                            hScrollBar.LargeChange = this.Width - vScrollBar.Width;
                            hScrollBar.SmallChange = 20;
                        }
                        else
                        {
                            // With the bar hidden, Maximum equals LargeChange, so it has no range
                            // to scroll.
                            vScrollBar.Height = this.Height;
                            hScrollBar.Visible = false;
                            hScrollBar.Maximum = this.Width;
                            hScrollBar.LargeChange = this.Width;
                            hScrollBar.SmallChange = 20;
                        }

                        // Widths are written back on every layout, so a column resize drag is
                        // stored as it happens.
                        PreferenceKeg.PackageColumn0Width = m_Columns[0].Width;
                        PreferenceKeg.PackageColumn1Width = m_Columns[1].Width;
                        PreferenceKeg.PackageColumn2Width = m_Columns[2].Width;
                        PreferenceKeg.PackageColumn3Width = m_Columns[3].Width;
                        PreferenceKeg.PackageColumn4Width = m_Columns[4].Width;
                    }

                    //select rows and save off selections
                    HashSet<FileAttachment> selectedFiles = new HashSet<FileAttachment>();
                    HashSet<PackageFolder> selectedDirs = new HashSet<PackageFolder>();

                    if (m_rows != null)
                    {
                        foreach (FARow fr in m_rows)
                        {
                            if (fr.Selected)
                            {
                                if (fr.IsFileAttachment)
                                {
                                    selectedFiles.Add(fr.FileAttachment);
                                }
                                else
                                {
                                    selectedDirs.Add(fr.PackageFolder);
                                }
                            }
                        }
                    }

                    //setup rows
                    m_rows = new List<FARow>();
                    // With a current folder, subfolder rows are added before attachment rows;
                    // without one, only the catalog's attachments are listed.
                    if (m_CurrentPackageFolder != null)
                    {
                        //sub folders
                        List<PackageFolder> dirs = m_CurrentPackageFolder.SubFolders;
                        if (dirs != null)
                        {
                            foreach (PackageFolder dir in dirs)
                            {
                                FARow dirRow = new FARow(dir);
                                dirRow.Selected = selectedDirs.Contains(dir);
                                m_rows.Add(dirRow);
                            }
                        }

                        //add files
                        files = m_CurrentPackageFolder.FileAttachments;
                    }
                    else
                    {
                        //get file attachments
                        files = m_ParentTab.Document.DocCatalog.FileAttachments;
                    }

                    //setup the file attachment rows
                    if (files != null)
                    {
                        foreach (FileAttachment fa in files)
                        {
                            FARow faRow = new FARow(fa);
                            faRow.Selected = selectedFiles.Contains(fa);
                            m_rows.Add(faRow);
                        }
                    }


                    //sort the table (if not null) and resize the background rectangle
                    if (m_rows != null)
                    {
                        // FAColumn.Compare is static, so the sort order lives in FAColumn; a
                        // header click calls Toggle and then SetTable to re-sort.
                        m_rows.Sort(new Comparison<FARow>(FAColumn.Compare));
                        int index = 0;
                        foreach (FARow row in m_rows)
                        {
                            // Indexes are given after sorting, so a row's Index matches its
                            // position in m_rows, which the shift-click range depends on.
                            row.SetIndex(index++, totalColumnWidth);
                        }
                    }
                    // Height is 25 for the header band plus one row height per row plus 20: with 3
                    // rows of 40 that gives 165.
                    m_rPathRect = new Rectangle(20, 180, totalColumnWidth + 20, 25 + ( m_rows != null ? m_rows.Count : 0 )* FAColumn.m_RowSize + 20);

                    // Callers that only need layout pass false, such as the resize handler and a
                    // column sort toggle, which invalidates afterwards itself.
                    if (pRefreshDisplay)
                    {
                        this.Refresh();
                    }
                }
            }
            catch (Exception exp)
            {
                PDFUtil.Report.Err(exp);
            }
        }
        #endregion

        #region Button Functions - File Manipulation
        /// <summary>
        /// Opens the selected file(s) or folder
        /// </summary>
        //************************************************
        // Open every selected row.
        //************************************************
        internal void MoveFolder()
        {
            //get all the required rows.
            List<FARow> rows = this.SelectedItems;
            // Folders are entered only when exactly one row is selected; with several rows, every
            // selected attachment is opened and folder rows are skipped. OpenFARow may rebuild
            // m_rows, but this loop walks its own separate list.
            bool multipleSelected = (this.SelectedItems.Count > 1);

            foreach (FARow row in rows)
            {
                OpenFARow(row, multipleSelected);
            }
        }

        /// <summary>
        /// Saves the selected file(s) to a user chosen location
        /// </summary>
        //************************************************
        // Launch the save dialog.
        //************************************************
        internal void SaveSelectedFiles()
        {
            //get all the required rows.
            List<FARow> rows = this.SelectedItems;

            // SelectedItems never returns null, so only the empty case is caught here.
            if (rows == null || rows.Count < 1)
            {
                return;
            }
            // One extract dialog is reused; each attachment row is handed to it and saved in turn,
            // and folder rows are passed over.
            DialogFileExtract dFileExtract = new DialogFileExtract();
            // Once the user accepts the warning for a non-PDF file, no further warnings are shown
            // for the rest of the loop.
            bool bImportedPDF = false;

            foreach (FARow row in rows)
            {
                FileAttachment fa;

                if (row.IsFileAttachment)
                {
                    fa = row.FileAttachment;

                    dFileExtract.SetFileAttachment(m_redline, fa);

                    //message dialog informing the user about formatting issues with embedded files
                    if (!bImportedPDF)
                    {
                        // PDF attachments never trigger the warning, so those selected before the
                        // first non-PDF file save without any prompt.
                        String fileExtension = Path.GetExtension(fa.FileName);

                        if (String.Compare(fileExtension, ".pdf", true) != 0)
                        {
                            // we are not dealing with a pdf - warn user about embedded file formatting issue.
                            bool doExtract = ((DialogResult.OK == m_redline.ShowMessageDlg(DialogMessage.DialogMessageEnum.Warn, Resources.ATTACHMENTS, "OpenFileAttachMsg", true)) ? true : false);

                            //advance the option
                            bImportedPDF = doExtract;

                            //the user can cancel the save operation here
                            if (!doExtract)
                            {
                                break;
                            }
                        }
                    } 

                    //save off
                    dFileExtract.SaveFile();
                }
            }
        }
        #endregion

        #region Progress-Threaded Functions
        /// <summary>
        /// This function counts the number of files that will be worked on for 
        /// progress setting
        /// </summary>
        /// <param name="pPath"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        private int CountNumber(string pPath, bool recursive)
        {
            // Counts the files under pPath, including every nested folder when recursive is set: a
            // folder with 2 files and one subfolder with 3 gives 5. Any exception in this call
            // reports and returns 0 for it, dropping counts already gathered at this level.
            try
            {
                int returnAmount = 0;
                //add folders
                if (recursive)
                {
                    string[] subDirs = Directory.GetDirectories(pPath);
                    foreach (string subDir in subDirs)
                    {
                        returnAmount += CountNumber(subDir, recursive);
                    }
                }

               //add files
                string[] files = Directory.GetFiles(pPath);
                // Every file counts, thumbs.db included; ThreadFolderInsert skips that file but
                // still advances progress for it, so the total matches the steps taken.
                returnAmount += files.Length;
                return returnAmount;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            //in the case of an error (don't know why that would happen, but just in case).
            return 0;
        }

        /// <summary>
        /// Counts the total number of files for progress display
        /// </summary>
        /// <param name="pList"></param>
        private int CountTotal(string[] pList)
        {
            // Each existing file counts 1 and each existing folder counts all files below it;
            // paths that are neither count nothing. ["a.txt", a folder holding 4 files] gives 5.
            int returnAmount = 0;
            if (pList != null && pList.Length > 0)
            {
                foreach (string path in pList)
                {
                    if (File.Exists(path))
                    {
                        returnAmount++;
                    }
                    else if (Directory.Exists(path))
                    {
                        returnAmount += CountNumber(path, true);
                    }
                }
            }
            return returnAmount;
        }

        /// <summary>
        /// Prepares all the local view members for a threaded call that does file attachments
        /// </summary>
        /// <param name="disableProgress">number of files to process</param>
        /// <param name="list">filepaths to insert</param>
        private void BeginingFileProcess(int disableProgress, string[] list)
        {
            // Returns without doing anything while another run is active.
            if (progressAbort)
            {
                return;
            }

            //set progress info
            m_progressList = list;
            // Selects list mode for ProgressWork by clearing the folder mode fields.
            m_progressParent = null;
            m_progressParentPath = null;

            // The dialog is modal, so this call returns only after the run's dialog closes, and
            // the list is reset only after that.
            BeingingFileProcessCommon(disableProgress);

            //reset progress info
            m_progressList = null;
        }

        /// <summary>
        /// Prepares all the local view members for a threaded call that creates a folder fileattachments
        /// </summary>
        /// <param name="disableProgress">number of files to process</param>
        /// <param name="parent">parent folder to insert the paths in</param>
        /// <param name="parentPath">folder path to insert</param>
        private void BeginingFileProcess(int disableProgress, PackageFolder parent, string parentPath)
        {
            // Same guard as the list overload: a run already active wins.
            if (progressAbort)
            {
                return;
            }

            //set progress info
            m_progressList = null;
            // Selects folder mode for ProgressWork; m_progressList was cleared above so that mode
            // is chosen.
            m_progressParent = parent;
            m_progressParentPath = parentPath;

            // Blocks in the modal dialog until it closes; the folder fields are cleared
            // afterwards.
            BeingingFileProcessCommon(disableProgress);

            //reset progress info
            m_progressParent = null;
            m_progressParentPath = null;
        }

        /// <summary>
        /// Common function that sets up an existing progress variables. Should
        /// be called after the process variables are set and before process variables
        /// are reset
        /// </summary>
        /// <param name="disableProgress">number of files to process</param>
        private void BeingingFileProcessCommon(int disableProgress)
        {
            // Callers set the mode fields before calling this and reset them after it returns; if
            // a run is already active, no dialog opens.
            if (!progressAbort)
            {

                // Starts the run as not stopped and marks it active before the dialog opens, so a
                // second request arriving during the run returns early.
                progressSuccess = false;
                progressAbort = true;

                progressCurrent = 0;
                // The count passed in becomes the denominator of the dialog's progress fraction.
                progressMax = disableProgress;

                m_dialogProgress = new DialogProgress();
                // The dialog starts with Abortable set to false; the cancel and close handlers
                // below still set the stop flag if they are raised.
                m_dialogProgress.Abortable = false;
                m_dialogProgress.Message = Resources.LOADING;
                // The dialog invokes ProgressWork for the actual work, and ProgressCancel or
                // ProgressClose when the user stops or closes it.
                m_dialogProgress.OnProgressProcess +=
                    new DialogProgress.ProgressProcess(ProgressWork);
                m_dialogProgress.OnProgressCancel +=
                    new DialogProgress.ProgressProcess(ProgressCancel);
                m_dialogProgress.OnProgressClose +=
                    new DialogProgress.ProgressProcess(ProgressClose);

                //show the dialog
                m_dialogProgress.ShowDialog(this);
            }
        }

        /// <summary>
        /// Function for progress dialog thread to start processing.
        /// </summary>
        private void ProgressWork()
        {
            // Runs the insert for whichever mode was set, then always refreshes and clears the
            // active flag, even when the insert throws.
            try
            {
                //handle the different thread processes available
                if (m_progressList != null)
                {
                    //list process
                    InsertFile(m_progressList);
                }
                else
                {
                    //folder processes
                    ThreadFolderInsert(m_progressParent, m_progressParentPath);
                }
            }
            finally
            {
                //so resresh the display
                this.Invoke(new RefreshTableHandler(SetTable), new object[] { true });
                this.Invoke(new Redline.RedlineHandler(m_redline.UpdateFileAttachment));

                //reset local progress variables
                progressAbort = false;
            }
        }

        /// <summary>
        /// Function that is called when the user clicks close on the progress bar.
        /// </summary>
        private void ProgressClose()
        {
            // Detaches the three handlers from this run's dialog; each run creates a new dialog
            // and attaches them again.
            if (m_dialogProgress != null)
            {
                //remove event handlers...not 100% sure this is necessary
                m_dialogProgress.OnProgressProcess -=
                    new DialogProgress.ProgressProcess(ProgressWork);
                m_dialogProgress.OnProgressCancel -=
                    new DialogProgress.ProgressProcess(ProgressCancel);
                m_dialogProgress.OnProgressClose -=
                    new DialogProgress.ProgressProcess(ProgressClose);
            }

            //reset progress variables
            progressCurrent = 0;
            // progressMax 1 keeps any late progress fraction finite; progressSuccess true stops
            // any loop still running, and the next run sets it back to false.
            progressMax = 1;
            progressSuccess = true;
        }

        /// <summary>
        /// Function that is called when the user presses cancel on the progress bar.
        /// </summary>
        private void ProgressCancel()
        {
            //reset progress variables
            progressCurrent = 0;
            // Setting progressSuccess makes the insert loops break at their next check, after
            // which the added items are deleted and the transaction is cancelled.
            progressMax = 1;
            progressSuccess = true;
        }

        /// <summary>
        /// Inserts a list of files and folders to the file attachment.
        /// 
        /// This call MUST be threaded because we set up the progress bar,
        /// which is a blocking window. (It has a show dialog)
        /// </summary>
        /// <param name="filePaths">list of paths to add</param>
        internal void InsertFilesAt(params string[] filePaths)
        {
            // The dialog object is always created but shown only when no paths are passed: the ||
            // short-circuits when drop paths are given.
            OpenFileDialog dialog =
                new OpenFileDialog();
            dialog.Title = Resources.INSERT_FILE;
            dialog.Multiselect = true;
            dialog.FileName = "";

            if ((filePaths != null && filePaths.Length > 0) ||
                dialog.ShowDialog(m_redline) == DialogResult.OK)
            {
                Document doc = m_ParentTab.Document;
                // When the dialog ran, its selected names replace the empty argument.
                if (filePaths == null || filePaths.Length == 0)
                {
                    filePaths = dialog.FileNames;
                }

                //process
                if (!progressAbort && filePaths != null)
                {
                    BeginingFileProcess(CountTotal(filePaths), filePaths);
                }
            }
        }

        /// <summary>
        /// This function is the logic that goes into doing the insertion process
        /// so it can run on a thread.
        /// </summary>
        /// <param name="list">List of string paths</param>
        internal void InsertFile(string[] list)
        {
            // An empty or null list returns before any transaction starts.
            if (list == null || list.Length == 0)
            {
                return;
            }

            // pMod gathers every attachment added, including those inside new folders, and
            // pParentFolder the top-level folders added, so both can be removed on cancel or
            // failure.
            List<FileAttachment> pMod = new List<FileAttachment>();
            List<PackageFolder> pParentFolder = new List<PackageFolder>();

            Document doc = m_ParentTab.Document;

            try
            {
                //begin the transaction 
                doc.TransactionStart(Resources.INSERT_ATTACHMENT, DocTransRebuildEnum.None);


                //do the threaded process of inserting 
                InsertProcess(list, pMod, pParentFolder);


                // When the run was stopped, the added attachments and folders are deleted first
                // and the transaction is cancelled after that.
                if (progressSuccess)
                {
                    //transaction cancel
                    foreach (FileAttachment file in pMod)
                    {
                        doc.DocCatalog.DeleteFileAttachment(file);
                    }

                    foreach (PackageFolder folder in pParentFolder)
                    {
                        folder.DeleteFolder();
                    }

                    //cancel the transaction
                    doc.TransactionCancelInvoke(this, true);
                }
                else
                {
                    //success
                    doc.TransactionEnd();
                }

            }
            catch (Exception ex)
            {
                // Marks the run as stopped, then reports the error, shows its message, removes
                // what was added and cancels the transaction.
                progressSuccess = true;
                PDFUtil.Report.Err(ex);
                m_redline.DoErrorMessage(ex.Message);

                //revert any added attachment/pcakge folder
                foreach (FileAttachment file in pMod)
                {
                    doc.DocCatalog.DeleteFileAttachment(file);
                }

                foreach (PackageFolder folder in pParentFolder)
                {
                    folder.DeleteFolder();
                }

                //cancel the transaction
                doc.TransactionCancelInvoke(this, true);
            }
        }

        /// <summary>
        /// Internal function that handles a recursive call so we can decouple it from the
        /// things the "InsertFile" function must do
        /// </summary>
        /// <param name="list">list of path in string</param>
        /// <param name="pMod">list of file attachments that were modified</param>
        /// <param name="pParentFolder">List of parent folder that were modified</param>
        internal void InsertProcess(string[] list, List<FileAttachment> pMod, List<PackageFolder> pParentFolder)
        {
            // Adds each path under the current folder, or to the catalog when there is no current
            // folder; folders are added through the recursive ThreadFolderInsert, and paths that
            // are neither a file nor a folder are skipped. The table is refreshed after each path.
            if (list != null && list.Length > 0)
            {
                Document doc = m_ParentTab.Document;
                foreach (string path in list)
                {
                    FileAttachment newFile = null;

                    // Checked before each path, so a stop takes effect between top-level entries.
                    if (progressSuccess)
                    {
                        break;
                    }

                    // Plain files go to the current folder when one is set, otherwise straight
                    // into the catalog.
                    if (File.Exists(path))
                    {
                        if (m_CurrentPackageFolder != null)
                        {
                            newFile = m_CurrentPackageFolder.AddFileAtachment(path);
                        }
                        else
                        {
                            newFile = doc.DocCatalog.AddFileAttachment(path);
                        }
                    }
                    else if (Directory.Exists(path))
                    {
                        // The new folder is recorded for rollback, while the files added inside it
                        // go into pMod through the recursive call.
                        pParentFolder.Add(ThreadFolderInsert(
                        m_CurrentPackageFolder, path, pMod));
                    }

                    //check for valid "File Added" 
                    if (newFile != null)
                    {
                        // Only attachments actually created are recorded; a null result is not
                        // tracked.
                        pMod.Add(newFile);
                    }

                    //force a refresh of the UI
                    this.Invoke(new RefreshTableHandler(SetTable), new object[] { true });

                    // The count goes up once per top-level file; ThreadFolderInsert counts each
                    // file inside a folder, as progressMax does.
                    if (m_dialogProgress != null && File.Exists(path))
                        m_dialogProgress.Progress = (++progressCurrent) / (float)progressMax;
                }
            }
        }

        /// <summary>
        /// This function is the logic that goes into doing the insertion process
        /// so it can run on a thread.
        /// </summary>
        /// <param name="pParent">parent files of the list files being inserted</param>
        /// <param name="pPath">List of paths in with the 'pParent' correspondes to</param>
        private void ThreadFolderInsert(PackageFolder pParent, string pPath)
        {
            // Folder-mode run: inserts one folder tree inside its own transaction and deletes the
            // new top folder if the run is stopped.
            PackageFolder toMod = null;
            Document doc = m_ParentTab.Document;
            List<FileAttachment> pMod = new List<FileAttachment>();

            try
            {
                //begin the transaction 
                doc.TransactionStart(Resources.INSERT_ATTACHMENT, DocTransRebuildEnum.None);


                //do the threaded process of inserting 
                toMod = ThreadFolderInsert(pParent, pPath, pMod);

                // If the run was stopped during the recursive call, the folder it returned is
                // deleted before the transaction is cancelled.
                if (progressSuccess)
                {
                    //transaction cancel
                    toMod.DeleteFolder();

                    //cancel the transaction
                    doc.TransactionCancelInvoke(this, true);
                }
                else
                {
                    //success
                    doc.TransactionEnd();
                }

            }
            catch (Exception ex)
            {
                // toMod is assigned only after the recursive call returns; if that call throws,
                // toMod stays null, the delete below is skipped and only TransactionCancelInvoke
                // runs.
                progressSuccess = true;
                PDFUtil.Report.Err(ex);
                m_redline.DoErrorMessage(ex.Message);

                //revert any added attachment/pcakge folder
                if (toMod != null)
                {
                    toMod.DeleteFolder();
                }

                //cancel the transaction 
                doc.TransactionCancelInvoke(this, true);
            }
        }

        /// <summary>
        /// Recursive call of the previously mentioned "ThreadFolderInsert."
        /// Differs by a list to store off applicable changes
        /// </summary>
        /// <param name="pParent">parent files of the list files being inserted</param>
        /// <param name="pPath">List of paths in with the 'pParent' correspondes to</param>
        /// <param name="pMod"> List to store off modifications if we need to rollback</param>
        /// <returns>Every new package folder that was created</returns>
        private PackageFolder ThreadFolderInsert(PackageFolder pParent, string pPath, List<FileAttachment> pMod)
        {
            // Creates a subfolder named after the last component of pPath (a path ending in Docs
            // gives a subfolder named Docs), adds its files, then recurses into its subfolders in
            // the order Directory returns them.
            string name = Path.GetFileName(pPath);
            PackageFolder newFolder = pParent.AddSubFolder(name);

            // Files of a folder are added before any of its subfolders are visited.
            string[] files = Directory.GetFiles(pPath);
            foreach (string file in files)
            {
                // A stop is noticed between files, so a folder can end up partly filled before
                // rollback.
                if (progressSuccess)
                {
                    break;
                }

                //common AddFileAttachment
                if (Path.GetFileName(file).ToLower() != "thumbs.db")
                {
                    // Only non-null attachments are recorded for rollback.
                    FileAttachment attach = newFolder.AddFileAtachment(file);
                    if (attach != null)
                    {
                        pMod.Add(attach);
                    }
                }

                // Advances for every file, skipped ones included: the 3rd of 12 files sets 3 / 12
                // = 0.25.
                if (m_dialogProgress != null)
                    m_dialogProgress.Progress = (++progressCurrent) / (float)progressMax;
            }

            // Subfolders are visited only if the run was not stopped while adding files, and the
            // flag is checked again before each one.
            if (!progressSuccess)
            {
                string[] dirs = Directory.GetDirectories(pPath);
                foreach (string dir in dirs)
                {
                    if (progressSuccess)
                    {
                        break;
                    }
                    ThreadFolderInsert(newFolder, dir, pMod);
                }
            }

            // Returns only the folder made by this call; nested folders are reached through it
            // rather than listed.
            return newFolder;
        }

        /// <summary>
        /// Inserts a package folder using the parents folder and the path
        /// to logically split
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pPath"></param>
        private void InsertPackageFolder(PackageFolder pParent, string pPath)
        {
            // Counts the whole tree first so the progress bar covers every nested file, then runs
            // in folder mode.
            if (!progressAbort)
            {
                BeginingFileProcess(CountNumber(pPath, true), pParent, pPath);
            }
        }

        /// <summary>
        /// Adds an existing folder (and any lingering files in it)
        /// into an existing package folder
        /// </summary>
        public void AddExistingFolder()
        {
            // Does nothing without a current folder; permission is checked by the callers, since
            // the mouse handler tests CanModifyPackage and the context menu disables the item.
            if (m_CurrentPackageFolder != null)
            {
                FolderBrowserDialog dialog =
                    new FolderBrowserDialog();
                if (dialog.ShowDialog(m_redline) == DialogResult.OK)
                {
                    List<PackageFolder> cFolders = m_CurrentPackageFolder.SubFolders;
                    List<String> listedNames = new List<string>();
                    // Existing subfolder names, used to reject a folder whose name is already
                    // present.
                    foreach (PackageFolder child in cFolders)
                    {
                        listedNames.Add(child.Name);
                    }

                    string path = dialog.SelectedPath;
                    string name = Path.GetFileName(path);

                    DialogMessage dlg;
                    // List.Contains uses ordinal string equality, so a name differing only in
                    // letter case is not caught here.
                    if (listedNames.Contains(name))
                    {
                        // On a duplicate name, an error dialog is shown and nothing is inserted.
                        dlg = new DialogMessage(m_redline, DialogMessage.DialogMessageEnum.Err, String.Format(Resources.FOLDER_ALREADY_EXISTS, name));
                        dlg.ShowDialog(this);
                        return;
                    }
                    else
                    {
                        //name not in the list
                        InsertPackageFolder(m_CurrentPackageFolder, path);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new folder in the current package folder.
        /// </summary>
        public void CreateNewFolder()
        {
            // Needs a current folder; the existing subfolder names are handed to the naming dialog
            // along with the title.
            if (m_CurrentPackageFolder != null)
            {
                List<PackageFolder> cFolders = m_CurrentPackageFolder.SubFolders;
                List<String> listedNames = new List<string>();
                foreach (PackageFolder child in cFolders)
                {
                    listedNames.Add(child.Name);
                }

                DialogSaveName dialog = new DialogSaveName();
                dialog.SetSaveSettingList(m_redline, Resources.CREATE_FOLDER, listedNames, "", true, false);

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Adds the folder directly, with no TransactionStart around it, then refreshes
                    // the table and the attachment view.
                    m_CurrentPackageFolder.AddSubFolder(dialog.SaveName);
                    SetTable(true);
                    m_redline.UpdateFileAttachment();
                }
            }
        }
        #endregion

        #region Delete/Select/Properties File Functions
        internal void DeleteSelectedFiles()
        {
            // Checks permission first, so without comment rights the user sees no prompt at all.
            if (!CanModifyPackage())
            {
                return;
            }

            //get all the files to delete
            List<FARow> rows = SelectedItems;
            if (rows == null || rows.Count < 1)
            {
                return;
            }

            //get message
            string message;
            // One row gives its quoted name, such as 'report.pdf'; three rows give "3" followed by
            // the FILES_SELECTED text. Either is then formatted into CONFIRM_DELETE.
            if (rows.Count == 1)
            {
                message = "'" + rows[0].FileName + "'";
            }
            else
            {
                message = rows.Count.ToString() + Resources.FILES_SELECTED;
            }
            message = String.Format(Resources.CONFIRM_DELETE, message);

            DialogQuestion dialog = new DialogQuestion();
            dialog.SetupQuestion(Resources.DELETE, message,
                DialogQuestion.DialogQuestionEnum.Yes_No);

            DialogResult dResult = dialog.ShowDialog(this);

            // Only a Yes answer deletes; any other result leaves the package unchanged.
            if (dResult == DialogResult.Yes)
            {
                Document doc = m_ParentTab.Document;
                try
                {
                    // All deletions in this batch share one transaction, which is cancelled if any
                    // of them throws.
                    doc.TransactionStart(Resources.DELETE_ATTACHMENT, DocTransRebuildEnum.None);

                    //remove the files
                    foreach (FARow row in rows)
                    {
                        if (row.IsFileAttachment)
                        {
                            doc.DocCatalog.DeleteFileAttachment(row.FileAttachment);
                        }
                        else if (row.IsPackageFolder)
                        {
                            row.PackageFolder.DeleteFolder();
                        }

                        // Rebuilds m_rows after each deletion; the loop still walks the separate
                        // SelectedItems list, and the remaining rows stay selected through
                        // identity matching.
                        SetTable(true);
                    }

                    doc.TransactionEnd();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    doc.TransactionCancelInvoke(this, true);
                }

                //update the screen
                SetTable(true);
                m_redline.UpdateFileAttachment();
            }
        }

        /// <summary>
        /// Adding and deleting need the comment permission, and a null document counts as no
        /// permission.
        /// </summary>
        private bool CanModifyPackage()
        {
            // Reading Document here needs m_ParentTab to be set; a null document returns false
            // without reading any flags.
            DocumentPerms perms = this.m_ParentTab.Document;
            return (perms != null) ? perms.DocSecurityFlags.CanComment : false;
        }

        internal void DeselectAll()
        {
            // Only repaints; unlike SelectItems, it does not call UpdateFileAttachment.
            if (m_rows != null)
            {
                foreach (FARow row in m_rows)
                {
                    row.Selected = false;
                }
                this.Invalidate();
            }
        }

        internal void SelectAll()
        {
            // Marks every listed row, folders included, and only repaints.
            if (m_rows != null)
            {
                foreach (FARow row in m_rows)
                {
                    row.Selected = true;
                }
                this.Invalidate();
            }
        }

        internal void EditFileProperties()
        {
            //Selected row
            List<FARow> selectedItems = SelectedItems;
            // Acts only when exactly one row is selected; with none or several it does nothing,
            // and the context menu hides the item in those cases.
            if (selectedItems.Count == 1)
            {
                Document doc = m_ParentTab.Document;
                FARow selected = selectedItems[0];

                DialogPackageProperties dialog =
                    new DialogPackageProperties();

                // The dialog receives the document's permissions together with the row to show.
                dialog.SetFARow((DocumentPerms)doc, selected);

                //show the dialog and see if they want to keep the changes.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Only fields whose values changed are assigned, all inside one edit
                    // transaction that is cancelled if an assignment throws.
                    try
                    {
                        doc.TransactionStart(Resources.EDIT_ATTACHMENT, DocTransRebuildEnum.None);

                        if (selected.IsFileAttachment)
                        {
                            //file attachment change
                            if (selected.FileAttachment.Description != dialog.Description)
                            {
                                selected.FileAttachment.Description = dialog.Description;
                            }

                            if (selected.FileAttachment.FileName != dialog.FileName)
                            {
                                selected.FileAttachment.FileName = dialog.FileName;
                            }
                        }
                        else if (selected.IsPackageFolder)
                        {
                            //package folder change
                            if (selected.PackageFolder.Description != dialog.Description)
                            {
                                selected.PackageFolder.Description = dialog.Description;
                            }

                            // For a folder, the dialog's FileName value becomes the folder Name.
                            if (selected.PackageFolder.Name != dialog.FileName)
                            {
                                selected.PackageFolder.Name = dialog.FileName;
                            }
                        }
                        doc.TransactionEnd();
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        doc.TransactionCancelInvoke(this, true);
                    }
                    // Refreshes after both success and failure.
                    SetTable(true);
                    m_redline.UpdateFileAttachment();
                }
            }

        }

        /// <summary>
        /// Paints the entire controll.
        /// 
        /// paints the main control first, then lays down the buttons which is required
        ///     for the main table of the package panel
        /// then it paints the headings (lets user know what the table columns are)
        /// then it paints the colums and their respective entries
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // CallInvalidates runs first so hover state and cursor match the pointer; its
            // Invalidate calls only schedule another paint. Errors are reported and the frame is
            // left partly drawn.
            try
            {
                //this is where we for the buttons to call onmouse over.
                CallInvalidates();

                //variables
                Point scrollPoint =
                    new Point(m_mouseLocation.X + hScrollBar.Value,
                        m_mouseLocation.Y + vScrollBar.Value);

                int width = this.Width;
                int height = this.Height;

                // Visible area in content coordinates, rebuilt from the scroll values; it is used
                // to skip headers and rows that are off screen, not the paint clip rectangle.
                Rectangle invalidateRect =
                    new Rectangle(hScrollBar.Value, vScrollBar.Value, width, height);

                //paint the background
                Graphics g = e.Graphics;
                // Shifting by the negative scroll values lets everything below draw in content
                // coordinates: with vScrollBar at 50, content y 180 lands at screen y 130.
                g.Transform =
                        new Matrix(1, 0, 0, 1, -hScrollBar.Value, -vScrollBar.Value);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.Clear(BG_COLOR);

                // The title, document details and top buttons occupy content y below 190, so they
                // are drawn only while the view's top is above that; scrolled down 200, they are
                // skipped.
                if (invalidateRect.Y < 190)
                {
                    //paint "Package Props
                    g.DrawString(Resources.PACKAGE_PROPS, m_titleFont,
                        Brushes.White, new PointF(20, 25));

                    int headerX = 30;
                    int headerOffset = 80;
                    Document doc = m_ParentTab.Document;
                    // Document details are not drawn while a save is in progress.
                    if (doc != null && m_bInvalidated == false)
                    {
                        g.DrawString(Resources.FILE, m_regularFont,
                            Brushes.White, new PointF(headerX, 65));
                        g.DrawString(": " + Path.GetFileName(doc.FileName), m_regularFont,
                            Brushes.White, new PointF(headerX + headerOffset, 65));
                        if (doc.DocumentInfo != null)
                        {
                            //draw additional header information
                            g.DrawString(Resources.DESCRIPTION, m_regularFont,
                                Brushes.White, new PointF(headerX, 85));

                            g.DrawString(": " + doc.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Description), m_regularFont,
                            Brushes.White, new PointF(headerX + headerOffset, 85));

                            g.DrawString(Resources.CREATION_DATE, m_regularFont,
                                Brushes.White, new PointF(headerX, 105));

                            g.DrawString(": " + doc.DocumentInfo.FormattedCreationDate, m_regularFont,
                                Brushes.White, new PointF(headerX + headerOffset, 105));
                           
                        }
                    }

                    //paint the buttons
                    m_btnInsertFile.Draw(g, scrollPoint);
                    m_btnExistingFolder.Draw(g, scrollPoint);
                    m_btnNewFolder.Draw(g, scrollPoint);
                }

                //build the path buttons
                if (m_btnPath != null)
                {
                    // Path buttons are drawn regardless of scroll position, with a backslash
                    // placed 6 pixels inside each button's right edge, except after the last one.
                    for (int i = 0; i < m_btnPath.Length; i++)
                    {
                        m_btnPath[i].Draw(g, scrollPoint);
                        if (i < m_btnPath.Length - 1)
                        {
                            g.DrawString("\\", m_headerFont, Brushes.White, new PointF(m_btnPath[i].Right - 6, m_btnPath[i].Top + 4));
                        }
                    }
                }

                //We're going to paint the background for the table in here...
                //  I know, its kind of dirty, but this control would benefit
                //  from a complete re-write
                if (!m_rPathRect.IsEmpty)
                {
                    // Table background drawn under the headers and rows so they appear on white.
                    GraphicsPath path =
                        GraphicUtil.BuildRoundedRectangle(m_rPathRect, 8);
                    g.FillPath(Brushes.White, path);
                    path.Dispose();
                }

                //draw the headings
                if (m_Columns != null)
                {
                    //draw column headers
                    foreach (FAColumn column in m_Columns)
                    {
                        // Headers outside the visible area are skipped.
                        if (column.HeaderRect.IntersectsWith(invalidateRect))
                        {
                            column.DrawHeader(g, m_regularFont);
                        }
                    }
                }

                Boolean increment;
                // Rows, the Up button and vertical scroll ranges are all skipped during a save,
                // and the vertical ranges are also left as they were when there are no rows.
                if (m_rows != null && !m_bInvalidated)
                {
                    if (m_btnUp != null)
                    {
                        m_btnUp.Draw(g, scrollPoint);
                    }

                    increment = false;

                    //draw columns
                    foreach (FARow row in m_rows)
                    {
                        if (row.Rectangle.IntersectsWith(invalidateRect))
                        {
                            // Only rows that are visible and still lack a preview trigger a
                            // preview pass.
                            increment |= row.NeedsPreview;
                            m_Columns[0].DrawRow(g, row.Preview, row);
                            m_Columns[1].DrawRow(g, m_regularFont, row.FileName, row);
                            m_Columns[2].DrawRow(g, m_regularFont, row.Description, row);
                            m_Columns[3].DrawRowSize(g, m_regularFont, row.FileSizeFormated, row);
                            m_Columns[4].DrawRowSize(g, m_regularFont, row.ModDateFormated, row);
                        }
                    }

                    // The vertical range is refreshed from the row count on every paint:
                    // LargeChange is the control height and one wheel step is one row.
                    vScrollBar.LargeChange = invalidateRect.Height;
                    vScrollBar.SmallChange = FAColumn.m_RowSize;
                    vScrollBar.Maximum = FAColumn.RowTotalHeight(m_rows.Count);

                    //On rows needing thumbs, say they have thumb stuff
                    if (increment)
                    {
                        // A pass is started only if none is running; the thread invalidates when a
                        // preview arrives, which brings paint back here.
                        ThreadPreviews();
                    }
                }
                //fill rectangle to hide scrollbar section
                g.ResetTransform();
                g.FillRectangle(SystemBrushes.ButtonFace, new Rectangle(width - vScrollBar.Width, height - hScrollBar.Height, vScrollBar.Width, hScrollBar.Height));

            }
            catch (Exception exp)
            {
                PDFUtil.Report.Err(exp);
            }
        }

        //Represents menu option for a selected list item
        internal bool OpenFARow(FARow pRow, bool multi)
        {
            // An attachment is opened through OpenFile; if its temp file is a PDF that Redline has
            // open, that document is selected. Returns true after a successful open, false after
            // an error message, and false for folders when multi is set.
            if (pRow.IsFileAttachment)
            {
                if (pRow.FileAttachment.OpenFile())
                {
                    string fileName = pRow.FileAttachment.GetTempFileName();

                    if (fileName != null)
                    {
                        if (Path.GetExtension(fileName).ToLower() == ".pdf")
                        {
                            // Documents are looked up by the temp file name; if no document is
                            // found, nothing is selected but the open still counts as a success.
                            Document newDoc = m_redline.Documents[fileName];
                            if (newDoc != null)
                            {
                                m_redline.DockContainer.DocumentManager.SelectDocument(newDoc);
                            }
                        }
                    }

                    InitControls();
                    return true;
                }
                else
                {
                    m_redline.DoErrorMessage(Resources.OPEN_ERROR);
                }
            }
            else if (!multi && pRow.IsPackageFolder)
            {
                //apply new folder options
                m_CurrentPackageFolder = pRow.PackageFolder;
                InitControls();
                this.SetTable(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens all the files currently in the 'file attachment' package.
        /// </summary>
        internal void OpenAllFiles()
        {
            // Opens every attachment in the catalog, not just the selected rows or the current
            // folder; attachments that fail to open are skipped silently. Nothing happens before
            // the table has been built.
            if (m_rows != null)
            {
                List<FileAttachment> files = m_ParentTab.Document.DocCatalog.FileAttachments;
                if (files != null)
                {
                    foreach (FileAttachment fa in files)
                    {
                        if (fa.OpenFile())
                        {
                            string fileName = fa.GetTempFileName();

                            if (fileName != null)
                            {
                                if (Path.GetExtension(fileName).ToLower() == ".pdf")
                                {
                                    Document newDoc = m_redline.Documents[fileName];
                                    if (newDoc != null)
                                    {
                                        m_redline.DockContainer.DocumentManager.SelectDocument(newDoc);
                                    }
                                }
                            }
                        }
                    }
                }
                InitControls();
            }
        }
        #endregion

        #region Selection
        /// <summary>
        /// Selects things in the table
        /// </summary>
        /// <param name="pRow">selected row, null if none where selected</param>
        /// <returns></returns>
        private bool SelectItems(FARow pRow, bool isRightMouse)
        {
            // Applies a click to the selection. Without Ctrl, a left click or a right click on an
            // unselected row clears every other row first, while a right click on an already
            // selected row keeps the selection so the context menu acts on all of it. A null row,
            // as passed by Escape, clears the selection on a left press.
            bool ret = false;

            //can't select if we don't have rows...
            if (m_rows != null)
            {
                // && binds tighter than ||, so this reads !ctrl && (!right || (row != null &&
                // !row.Selected)).
                bool deselectEverythingElse 
                    = !m_ctrlDown && (!isRightMouse || pRow != null && !pRow.Selected);

                //deselect everything else
                if (deselectEverythingElse)
                {
                    foreach (FARow row in m_rows)
                    {
                        row.Selected = false;
                    }
                }
             

                if (pRow != null)
                {
                    //select control
                    pRow.Selected = !m_ctrlDown || !pRow.Selected;
                    // The anchor moves to this row when there is none, when Shift is up, or when
                    // the old anchor is past the end of a shorter rebuilt list; the method returns
                    // true only in that case.
                    if (m_shiftSelectStart == -1 || !m_shiftDown || m_shiftSelectStart >= m_rows.Count)
                    {
                        m_shiftSelectStart = pRow.Index;
                        ret = true;
                    }

                    //shift select
                    int currIndex = pRow.Index;
                    // Shift selects the inclusive range between anchor and row: anchor 2 and a
                    // click on 5 select rows 2, 3, 4 and 5, on top of whatever selection survived
                    // the step above.
                    if (m_shiftDown && m_shiftSelectStart != -1 && currIndex != -1)
                    {
                        int min = Math.Min(m_shiftSelectStart, currIndex);
                        int max = Math.Max(m_shiftSelectStart, currIndex);

                        for (int z = min; z <= max; ++z)
                        {
                            m_rows[z].Selected = true;
                        }
                    }

                    //invalidate the table
                    this.Invalidate();
                }
            }

            // Always repaints and notifies Redline, even with no rows or a null row.
            this.Invalidate();
            m_redline.UpdateFileAttachment();
            return ret;
        }

        /// <summary>
        /// Gets the selected rows.
        /// </summary>
        /// <returns>selected rows</returns>
        public List<FARow> SelectedItems
        {
            get
            {
                // Builds a new list on every call, in m_rows order; it is empty, never null, when
                // nothing is selected.
                List<FARow> list = new List<FARow>();
                if (this.m_rows != null)
                {
                    foreach (FARow row in m_rows)
                    {
                        if (row.Selected)
                        {
                            list.Add(row);
                        }
                    }
                }
                return list;
            }
        }
        #endregion

        #region Private Local Functions/Methods
        #region Form Events
        private void Scroll_ValueChanged(object sender, EventArgs e)
        {
            // Paint reads the scroll values directly, so a repaint is enough to scroll.
            this.Invalidate();
        }

        private void hScrollBar_ValueChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        private void Panel_Resize(object sender, EventArgs e)
        {
            // Re-lays out columns and scroll bars for the new size; the repaint is left to the
            // normal invalidation.
            SetTable(false);
        }

        //call mouse functions to override color on buttons...if needed
        private void CallInvalidates()
        {
            // Updates each button's hover state against the pointer in content coordinates and
            // chooses the cursor; invalidates only when a hover state actually changes. Later
            // checks overwrite earlier cursor choices, so rows win over headers and headers over
            // buttons.
            Point mouseScroll =
                new Point(m_mouseLocation.X + hScrollBar.Value,
                    m_mouseLocation.Y + vScrollBar.Value);

            Cursor c = Cursors.Default;

            if (m_btnUp != null)
            {
                if (m_btnUp.Mouse_Down(mouseScroll))
                {
                    c = Cursors.Hand;
                }
                if (m_btnUp.Mouse_Override(mouseScroll))
                {
                    this.Invalidate();
                }
            }
            // These three buttons are used without a null check, so SetTable must have built them
            // before the first paint or mouse move.
            if (m_btnInsertFile.Mouse_Down(mouseScroll))
            {
                c = Cursors.Hand;
            }

            if (m_btnInsertFile.Mouse_Override(mouseScroll))
            {
                this.Invalidate();
            }

            if (m_btnExistingFolder.Mouse_Down(mouseScroll))
            {
                c = Cursors.Hand;
            }

            if (m_btnExistingFolder.Mouse_Override(mouseScroll))
            {
                this.Invalidate();
            }

            if (m_btnNewFolder.Mouse_Down(mouseScroll))
            {
                c = Cursors.Hand;
            }

            if (m_btnNewFolder.Mouse_Override(mouseScroll))
            {
                this.Invalidate();
            }

            //overload the path buttons for mouse over  
            if (m_btnPath != null)
            {
                // Stops before the last path button, which is the current folder and cannot be
                // clicked.
                for (int i = 0; i < m_btnPath.Length - 1; ++i)
                {
                    if (m_btnPath[i].Mouse_Down(mouseScroll))
                    {
                        c = Cursors.Hand;
                    }

                    //did the mouse get overridden so we can update?
                    if (m_btnPath[i].Mouse_Override(mouseScroll))
                    {
                        this.Invalidate();
                    }
                }
            }

            //refresh the head columns
            if (m_Columns != null)
            {
                foreach (FAColumn column in m_Columns)
                {
                    // A column's resize edge takes precedence over its sort area.
                    if (column.Mouse_Resize(mouseScroll))
                    {
                        c = Cursors.SizeWE;
                    }
                    else if (column.Mouse_Sort(mouseScroll))
                    {
                        c = Cursors.Hand;
                    }
                }
            }

            //refresh the table
            if (m_rows != null)
            {
                foreach (FARow row in m_rows)
                {
                    if (row.UpdateMouseOver(mouseScroll))
                    {
                        this.Invalidate();
                    }

                    if (row.MouseOver)
                    {
                        c = Cursors.Hand;
                    }
                }
            }

            // The cursor is set on every call, so it goes back to Default when the pointer is over
            // nothing active.
            this.Cursor = c;
        }

        /// <summary>
        /// Event handler for key down for dealing with ctrl and shift keys
        /// </summary>
        private void Panel_KeyDown(object sender, KeyEventArgs e)
        {
            // Both flags are cleared first and set again from this event's modifiers. Shift alone
            // sets only the Shift flag; Ctrl, alone or with Alt, ends with the Ctrl flag set; Alt
            // without Ctrl leaves both cleared. Ctrl+S and Ctrl+Shift+S return before any flag is
            // set.
            m_ctrlDown = false;
            m_shiftDown = false;

            if ((e.Modifiers & Keys.Control) != Keys.Control)
            {
                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    //shift
                    if ((e.Modifiers & Keys.Shift) == Keys.Shift)
                    {
                        // Shift with another key ends here, so Shift+Delete or Shift+Enter do
                        // nothing.
                        m_shiftDown = true;
                        return;
                    }

                    //regular key downs
                    switch (e.KeyCode)
                    {
                        case Keys.Delete:
                            DeleteSelectedFiles();
                            break;

                        case Keys.Escape:
                            // Passing no row clears the whole selection.
                            SelectItems(null, false);
                            break;

                        case Keys.Enter:
                            MoveFolder();
                            break;

                        case Keys.F5:
                            // SetTable(true) already refreshes the display; the extra Refresh
                            // paints once more.
                            SetTable(true);
                            this.Refresh();
                            break;
                    }
                }
            }
            else
            {
                //ctrl + Alt + Shift
                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    //ctrl + shift
                    if ((e.Modifiers & Keys.Shift) == Keys.Shift)
                    {
                        switch (e.KeyCode)
                        {
                            // Ctrl+Shift+S runs SaveAs whenever a document exists; the return
                            // skips setting either flag.
                            case Keys.S:
                                //SaveAs
                                if (m_ParentTab != null && m_ParentTab.Document != null)
                                {
                                    m_redline.SaveAs();
                                }
                                return;
                        }
                        // Any other Ctrl+Shift key sets both flags, through the fall-through to
                        // the Ctrl flag below.
                        m_shiftDown = true;
                    }
                    else
                    {
                        //ctrl
                        switch (e.KeyCode)
                        {
                            // Ctrl+S saves only when the document is dirty.
                            case Keys.S:
                                //Save
                                if (m_ParentTab != null && m_ParentTab.Document != null
                                    && m_ParentTab.Document.IsDirty)
                                {
                                    m_redline.Save();
                                }
                                return;
                        }
                    }
                }

                m_ctrlDown = true;
            }
        }

        /// <summary>
        /// Event handler for key up for dealing with ctrl and shift keys
        /// </summary>
        private void Panel_KeyUp(object sender, KeyEventArgs e)
        {
            // Each flag is recomputed from the modifiers still held once the key is released.
            m_ctrlDown = ((e.Modifiers & Keys.Control) == Keys.Control);
            m_shiftDown = ((e.Modifiers & Keys.Shift) == Keys.Shift);
        }

        /// <summary>
        /// Event handler for mouse down events.
        /// </summary>
        private void Panel_MouseDown(object sender, MouseEventArgs e)
        {
            // A left or right press records the press point and takes the column whose resize edge
            // is under it; if several columns report an edge, the last one wins. A middle press
            // only records where panning starts.
            m_moveColumn = null;

            m_mouseLocation = e.Location;
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                //record this points
                m_mouseDownLocation = e.Location;

                Point scrollPoint =
                    new Point(m_mouseLocation.X + hScrollBar.Value,
                        m_mouseLocation.Y + vScrollBar.Value);

                if (m_Columns != null)
                {
                    //check for click on column (resize)
                    foreach (FAColumn column in m_Columns)
                    {
                        if (column.Mouse_Resize(scrollPoint))
                        {
                            m_moveColumn = column;
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Middle)
            {
                //record PanLocation
                lastPanPoint = e.Location;
            }
        }

        /// <summary>
        /// Event handler for mouse up events.
        /// </summary>
        private void Panel_MouseUp(object sender, MouseEventArgs e)
        {
            // Treats a left or right release within 5 pixels of the press as a click. Hit tests
            // use m_mouseLocation, the position from the last mouse down or move, converted to
            // content coordinates.
            m_moveColumn = null;

            //update last point
            #region Click
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                //this is determining where a click (not a drag) did so we can determine
                //where the click did occur.
                if (GraphicUtil.LineLength(e.Location, m_mouseDownLocation) < 5)
                {
                    Point scrollPoint =
                        new Point(m_mouseLocation.X + hScrollBar.Value,
                            m_mouseLocation.Y + vScrollBar.Value);

                    //button clicks
                    if (m_btnUp != null && m_btnUp.Mouse_Down(scrollPoint))
                    {
                        OpenAllFiles();
                    }

                    // The three insert buttons act only with comment permission; Up does not check
                    // it.
                    if (m_btnInsertFile.Mouse_Down(scrollPoint) && CanModifyPackage())
                    {
                        InsertFilesAt();
                    }

                    if (m_btnExistingFolder.Mouse_Down(scrollPoint) && CanModifyPackage())
                    {
                        AddExistingFolder();
                    }

                    if (m_btnNewFolder.Mouse_Down(scrollPoint) && CanModifyPackage())
                    {
                        CreateNewFolder();
                    }

                    //path click
                    if (m_btnPath != null && m_CurrentPackageFolder != null)
                    {
                        // Path button i leads to GetParent(i); the last button, the current
                        // folder, is skipped.
                        for (int i = 0; i < m_btnPath.Length - 1; ++i)
                        {
                            if (m_btnPath[i].Mouse_Down(scrollPoint))
                            {
                                m_CurrentPackageFolder = m_CurrentPackageFolder.GetParent(i);
                                this.SetTable(true);
                                m_redline.UpdateFileAttachment();
                                break;
                            }
                        }
                    }

                    //column headings
                    if (m_Columns != null)
                    {
                        foreach (FAColumn column in m_Columns)
                        {
                            // Toggles the column's sort, then SetTable(false) re-sorts the rows
                            // before the repaint.
                            if (column.Mouse_Sort(scrollPoint))
                            {
                                column.Toggle();
                                SetTable(false);
                                this.Invalidate();
                            }
                        }
                    }

                    //row headings
                    if (m_rows != null)
                    {
                        foreach (FARow row in m_rows)
                        {
                            // Clicking empty space calls nothing here, so the selection stays as
                            // it was.
                            if (row.Rectangle.Contains(scrollPoint))
                            {
                                SelectItems(row, (e.Button == MouseButtons.Right) );
                            }
                        }
                    }

                    // A right click opens the menu wherever it lands, after any selection change
                    // above, so contextMenuStrip_Opening sees the updated selection.
                    if (e.Button == MouseButtons.Right)
                    {
                        //select system
                        contextMenuStrip.Show(this.PointToScreen(e.Location));
                    }
                }
            }
            #endregion

            // Resetting the press point means a mouse move without a new press measures its
            // distance from Point.Empty.
            m_mouseLocation = e.Location;
            m_mouseDownLocation = Point.Empty;
        }

        /// <summary>
        /// Event handler for double clicks - opens an attachment or package folder
        /// </summary>
        private void Panel_DoubleClick(object sender, EventArgs e)
        {
            // Double-click events carry no position, so the last mouse position recorded by the
            // mouse handlers is used.
            Point scrollPoint =
                new Point(m_mouseLocation.X + hScrollBar.Value,
                    m_mouseLocation.Y + vScrollBar.Value);

            //row headings
            if (m_rows != null)
            {
                foreach (FARow row in m_rows)
                {
                    if (row.Rectangle.Contains(scrollPoint))
                    {
                        // multi is false here, so a double-clicked folder is entered.
                        OpenFARow(row, false);
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for mouse movement/drag
        /// </summary>
        private void Panel_MouseMove(object sender, MouseEventArgs e)
        {
            // Hover updates run only while no button is held, so resizing and dragging do not
            // change cursors.
            m_mouseLocation = e.Location;

            //override mouse color if needed
            if (e.Button == MouseButtons.None)
            {
                CallInvalidates();
            }

            //if we have a resize column
            if (e.Button == MouseButtons.Left)
            {
                //check for click and drag
                if (m_moveColumn != null)
                {
                    // Width becomes the pointer's content x minus the header's left edge: header
                    // at 72 with the pointer at 150 and the horizontal bar at 20 gives 98. The
                    // whole table is rebuilt and repainted on each move.
                    m_moveColumn.Width = e.Location.X + hScrollBar.Value - m_moveColumn.HeaderRect.X;
                    SetTable(true);
                }
                else if (m_rows != null &&
                    GraphicUtil.LineLength(e.Location, m_mouseDownLocation) >= 5)
                {
                    //we didn't resize a column, so start a drag and drop of the rows
                    //under the mouse down location
                    bool result = false;

                    // The drag uses the row under the press point, not the current pointer
                    // position.
                    Point scrollPoint =
                        new Point(m_mouseDownLocation.X + hScrollBar.Value,
                            m_mouseDownLocation.Y + vScrollBar.Value);

                    foreach (FARow row in m_rows)
                    {
                        if (row.Rectangle.Contains(scrollPoint))
                        {
                            if (!row.Selected)
                            {
                                // A drag from an unselected row selects it first, clearing other
                                // rows unless Ctrl is held, so the row under the press is always
                                // part of the drag.
                                SelectItems(row, (e.Button == MouseButtons.Right) );
                            }
                            result = true;
                        }
                    }

                    if (result)
                    {
                        // DoDragDrop returns only when the drag ends; the payload is the selected
                        // row list, which the drag handlers recognize by its type.
                        this.DoDragDrop(this.SelectedItems, DragDropEffects.Move);
                    }
                }
            }
            else if (e.Button == MouseButtons.Middle)
            {
                // Pans by the distance moved since the last event and clamps each bar to the range
                // from Minimum to Maximum - LargeChange: at value 100 with Maximum 500 and
                // LargeChange 300, a pan of 150 stops at 200.
                int panX = lastPanPoint.X - e.Location.X;
                int panY = lastPanPoint.Y - e.Location.Y;

                if (vScrollBar.Value + panY > (vScrollBar.Maximum - vScrollBar.LargeChange))
                {
                    // When the content is shorter than the view, Maximum - LargeChange can fall
                    // below Minimum, so Math.Max keeps the value at Minimum.
                    vScrollBar.Value = Math.Max(vScrollBar.Minimum, vScrollBar.Maximum - vScrollBar.LargeChange);
                }
                else if (vScrollBar.Value + panY < vScrollBar.Minimum)
                {
                    vScrollBar.Value = vScrollBar.Minimum;
                }
                else
                {
                    vScrollBar.Value += panY;
                }
                if (hScrollBar.Value + panX > (hScrollBar.Maximum - hScrollBar.LargeChange))
                {
                    hScrollBar.Value = Math.Max(hScrollBar.Minimum, hScrollBar.Maximum - hScrollBar.LargeChange);
                }
                else if (hScrollBar.Value + panX < hScrollBar.Minimum)
                {
                    hScrollBar.Value = hScrollBar.Minimum;
                }
                else
                {
                    hScrollBar.Value += panX;
                }
                lastPanPoint = e.Location;
            }
        }

        /// <summary>
        /// Event handler for mouse scroll
        /// </summary>
        private void Panel_MouseScroll(object sender, MouseEventArgs e)
        {
            // Only wheel events inside the client area scroll.
            if (this.ClientRectangle.Contains(e.Location))
            {
                // One wheel notch with delta 120 moves 30 pixels, and upward when delta is
                // positive: a value of 90 becomes 60.
                float newScrollValue = this.vScrollBar.Value - (e.Delta / 4.0f);
                if (newScrollValue < vScrollBar.Minimum)
                {
                    vScrollBar.Value = vScrollBar.Minimum;
                }
                else if (newScrollValue > vScrollBar.Maximum - vScrollBar.LargeChange)
                {
                    //if the minimum is > the max because of the formula then just set to 0, long term fix is 
                    //to determine why this is occuring
                    if (vScrollBar.Minimum > vScrollBar.Maximum - vScrollBar.LargeChange)
                    {
                        vScrollBar.Value = vScrollBar.Minimum;
                    }
                    else
                    {
                        vScrollBar.Value = vScrollBar.Maximum - vScrollBar.LargeChange;
                    }
                }
                else
                {
                    vScrollBar.Value = (int)(newScrollValue);
                }
            }
        }

        /// <summary>
        /// Use thread to draw thumbnails
        /// </summary>
        private void ThreadPreviews()
        {
            // Starts at most one preview pass from here; a later paint starts another if rows
            // still need previews.
            if (!m_thumbRendering)
            {
                m_thumbRendering = true;
                Thread thumbThread = new Thread(ThreadPreview);
                // Background thread, so it does not keep the process alive on exit.
                thumbThread.Priority = ThreadPriority.BelowNormal;
                thumbThread.IsBackground = true;
                thumbThread.Name = "Generate Thumbnails";
                thumbThread.Start();
            }
        }

        /// <summary>
        /// GeneratePreviews and draw them
        /// </summary>
        private void ThreadPreview()
        {
            // Walks the catalog's attachments, not only the current folder, and fills in each
            // missing preview: a resource image for packages, a first-page render for other PDFs,
            // the shell icon for other files. PDFs not already open in Redline are opened in this
            // private collection and closed again.
            Documents t_documents = new Documents();
            try
            {
                List<FileAttachment> files = this.m_ParentTab.Document.DocCatalog.FileAttachments;
                if (files == null)
                {
                    return;
                }

                for (int i = 0; i < files.Count; ++i)
                {
                    // A save starting mid-pass ends the loop; the finally block still clears the
                    // running flag.
                    if (m_bInvalidated)
                    {
                        break;
                    }

                    try
                    {
                        FileAttachment file = files[i];
                        // A closed owning document ends the whole pass at once, not just this
                        // file.
                        if (file.Doc.IsClosed)
                        {
                            return;
                        }

                        string fileName = file.GetTempFileName();
                        // Only attachments without a preview are worked on, so repeated passes
                        // skip finished ones.
                        if (file.Preview == null)
                        {
                            if (Path.GetExtension(fileName).ToLower() == ".pdf")
                            {
                                Document doc = null;
                                if (m_redline != null)
                                {
                                    // A document already open in Redline is used as is, so it is
                                    // not opened a second time.
                                    doc = m_redline.Documents[fileName];
                                }

                                if (doc == null && file.OpenFile(t_documents))
                                {
                                    doc = t_documents[fileName];
                                }

                                if (doc != null)
                                {
                                    try
                                    {
                                        if (doc.IsPackage)
                                        {
                                            // Package documents get a fixed thumbnail instead of a
                                            // page render.
                                            file.Preview = Resources.PACKAGETHUMB;
                                        }
                                        else
                                        {
                                            // An empty page list throws here, and the per-file
                                            // catch reports it and moves on to the next
                                            // attachment.
                                            Page page = doc.DocCatalog.Pages[0];

                                            // If the lock is not obtained, the file keeps no
                                            // preview, and a later pass tries again.
                                            if (doc.PriorityLockEnter(9999.9f, page, true))
                                            {
                                                try
                                                {
                                                    float pageWidth = page.Width, pageHeight = page.Height;
                                                    float scale = 1.0f;
                                                    float ratio = pageWidth / pageHeight;
                                                    // Scales the longer side to 100 pixels: a 612 x 792
                                                    // page has ratio below 1, so scale is 100 / 792 and
                                                    // the bitmap is 77 x 100.
                                                    if (1.0f > ratio)
                                                    {
                                                        scale = 100.0f / pageHeight;
                                                    }
                                                    else
                                                    {
                                                        scale = 100.0f / pageWidth;
                                                    }

                                                    Bitmap previewBitmap = new Bitmap((int)Math.Round(pageWidth * scale),
                                                        (int)Math.Round(pageHeight * scale), PixelFormat.Format32bppArgb);

                                                    APDFGraphics graphics = APDFGraphics.FromImage(previewBitmap);
                                                    graphics.Clear(Color.WhiteSmoke);
                                                    page.Draw(graphics, -1, scale, 1.667f, true, false);
                                                    graphics.Dispose();
                                                    file.Preview = previewBitmap;
                                                }
                                                finally
                                                {
                                                    doc.PriorityLockExit(9999.9f);
                                                }
                                                // Repaints so the new thumbnail appears; that paint
                                                // may start another pass for rows still waiting.
                                                this.Invalidate();
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        // Only documents opened by this pass are closed; documents
                                        // open in Redline stay open.
                                        if (doc != null && doc.Documents == t_documents)
                                        {
                                            t_documents.Close(doc);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //load the file icon
                                try
                                {
                                    //load file icon
                                    Iconinator t_iconinator = PDFUtil.ICONINATOR;
                                    // Looks up the shell's large icon for the file extension; any
                                    // failure leaves Preview null, so a later pass retries.
                                    IconIndex t_iconIndex = t_iconinator.GetIconIndex(false, Path.GetExtension(fileName));

                                    Bitmap t_icon = (t_iconinator.IconImageListLargeShell.Images[t_iconIndex.ShellLargeIcon] as Bitmap);
                                    file.Preview = t_icon;
                                }
                                catch {}
                            }
                        }
                    }
                    catch (Exception ex)

                    {
                        PDFUtil.Report.Err(ex);
                    }

                }
            }
            finally
            {
                // Closes any document this pass left open, then allows a new pass.
                t_documents.CloseAll(false);
                m_thumbRendering = false;
            }
        }

        /// <summary>
        /// Increments the record size
        /// </summary>
        internal void IncreaseRecordSize()
        {
            // Steps the row size from large to medium to small; at small nothing changes, though
            // the table is still rebuilt and Redline notified.
            if (m_Columns != null)
            {
                // FAColumn.RowSize is shared static state, so the change applies to the whole
                // table.
                switch (FAColumn.RowSize)
                {
                    case FAColumn.RowSizeEnum.medium:
                        FAColumn.SetRowSize(FAColumn.RowSizeEnum.small, m_Columns[0]);
                        break;
                    case FAColumn.RowSizeEnum.large:
                        FAColumn.SetRowSize(FAColumn.RowSizeEnum.medium, m_Columns[0]);
                        break;
                }
                SetTable(true);
                m_redline.UpdateFileAttachment();
            }
        }

        /// <summary>
        /// Decrements the record size
        /// </summary>
        internal void DecreaseRecordSize()
        {
            // Steps the row size from small to medium to large; at large nothing changes.
            if (m_Columns != null)
            {
                switch (FAColumn.RowSize)
                {
                    case FAColumn.RowSizeEnum.medium:
                        FAColumn.SetRowSize(FAColumn.RowSizeEnum.large, m_Columns[0]);
                        break;
                    case FAColumn.RowSizeEnum.small:
                        FAColumn.SetRowSize(FAColumn.RowSizeEnum.medium, m_Columns[0]);
                        break;
                }
                SetTable(true);
                m_redline.UpdateFileAttachment();
            }
        }

        /// <summary>
        /// Can we get bigger?
        /// </summary>
        /// <value></value>
        internal bool CanIncreaseRecordSize
        {
            get 
            {
                // True exactly when IncreaseRecordSize would change something.
                switch (FAColumn.RowSize)
                {
                    case FAColumn.RowSizeEnum.medium:
                    case FAColumn.RowSizeEnum.large:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Can we get smaller?
        /// </summary>
        /// <value></value>
        internal bool CanDecreaseRecordSize
        {
            get
            {
                // True exactly when DecreaseRecordSize would change something.
                switch (FAColumn.RowSize)
                {
                    case FAColumn.RowSizeEnum.small:
                    case FAColumn.RowSizeEnum.medium:
                        return true;
                    default:
                        return false;
                }
            }
        }
        #endregion

        #region Context Menu Actions
        /// <summary>
        /// Menu items call the same actions as the keys and buttons; the add items check no
        /// permission here because contextMenuStrip_Opening disables them without comment rights.
        /// </summary>
        private void openFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveFolder();
        }
        private void saveFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveSelectedFiles();
        }
        private void addFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InsertFilesAt();
        }
        private void addExistingFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddExistingFolder();
        }
        private void createNewFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateNewFolder();
        }
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedFiles();
        }
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectAll();
        }
        private void deselectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeselectAll();
        }
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditFileProperties();
        }
        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Sets which items are usable for the current selection each time the menu opens:
            // adding needs comment permission, delete also needs a selection, open needs an
            // attachment or a single folder, save needs an attachment, and Properties is visible
            // only for exactly one row.
            List<FARow> rows = this.SelectedItems;
            bool isSelected = (rows.Count > 0);
            bool singleFolder = (rows.Count == 1 && rows[0].IsPackageFolder);
            #region Context Menu Enabled
            // Reads Document without a null check, so the menu needs a loaded document.
            bool userCanDelete = this.m_ParentTab.Document.DocSecurityFlags.CanComment;

            //Enables menu items if something is selected
            bool enableAttachFunction = false;
            if (rows != null)
            {
                foreach (FARow fr in rows)
                {
                    if (fr.IsFileAttachment)
                    {
                        enableAttachFunction = true;
                    }
                }
            }

            addFilesToolStripMenuItem.Enabled = userCanDelete;
            addExistingFolderToolStripMenuItem.Enabled = userCanDelete;
            createNewFolderToolStripMenuItem.Enabled = userCanDelete;
            deleteToolStripMenuItem.Enabled = (userCanDelete) ? isSelected : false;

            //open/save
            openFileToolStripMenuItem.Enabled = (enableAttachFunction) ? enableAttachFunction : singleFolder;
            saveFileToolStripMenuItem.Enabled = (enableAttachFunction) ? enableAttachFunction : false;

            //properties
            toolStripSeparator3.Visible = (rows.Count == 1);
            propertiesToolStripMenuItem.Visible = (rows.Count == 1);

            #endregion
        }

        internal void ResetRootDirectory()
        {
            // Returns to the package root and rebuilds the table.
            m_CurrentPackageFolder = m_ParentTab.Document.DocCatalog.PackageFolderRoot;
            this.SetTable(true);
            m_redline.UpdateFileAttachment();
        }
        #endregion

        #region Drag and Drop
        private void PDFPackagePanel_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts dropped files from outside, and row lists from this panel's own drag. An
            // effect already set by an earlier handler is kept as it is.
            try
            {
                if (e.Effect != DragDropEffects.None)
                {
                    return;
                }

                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    e.Effect = DragDropEffects.All;
                }
                else
                {
                    // The internal drag is recognized by the type of the data in the first listed
                    // format.
                    string[] list = e.Data.GetFormats();
                    if (list.Length > 0)
                    {
                        object o = e.Data.GetData(list[0]);
                        if (o is List<FARow>)
                        {
                            e.Effect = DragDropEffects.Move;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private void PDFPackagePanel_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // Dropped files go through InsertFilesAt with their paths, so no file dialog
                // opens, and only with comment permission.
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    //file drag and drop
                    string[] list = e.Data.GetData(DataFormats.FileDrop) as string[];
                    if (list != null && CanModifyPackage())
                    {
                        InsertFilesAt(list);
                    }
                }
                else if (m_rows != null)
                {
                    //data copy
                    string[] list = e.Data.GetFormats();

                    if (list.Length > 0)
                    {
                        object o = e.Data.GetData(list[0]);
                        if (o is List<FARow>)
                        {
                            PackageFolder folder = null;
                            // Drop coordinates are in screen space; they are converted to client
                            // coordinates and then to content coordinates like every other hit
                            // test.
                            Point point = this.PointToClient(
                                new Point(e.X, e.Y));
                            Point scrollPoint = new Point(point.X + hScrollBar.Value,
                                point.Y + vScrollBar.Value);

                            foreach (FARow fr in m_rows)
                            {
                                // The target must be a folder row that is not selected, so a
                                // dragged folder is never dropped onto itself.
                                if (fr.Rectangle.Contains(scrollPoint) && fr.IsPackageFolder
                                    && !fr.Selected)
                                {
                                    folder = fr.PackageFolder;
                                    break;
                                }
                            }

                            //check upper path DragDrop
                            if (m_btnPath != null && m_CurrentPackageFolder != null)
                            {
                                // A path button under the drop point replaces any row target,
                                // moving the items into that ancestor of the current folder.
                                for (int i = 0; i < m_btnPath.Length - 1; ++i)
                                {
                                    if (m_btnPath[i].Mouse_Down(scrollPoint))
                                    {
                                        folder = m_CurrentPackageFolder.GetParent(i);
                                        break;
                                    }
                                }
                            }

                            // Dropping on anything other than a folder row or path button moves
                            // nothing.
                            if (folder != null)
                            {
                                // Each dragged row is moved into the target; the table is rebuilt
                                // afterwards and Redline notified.
                                List<FARow> list2 = (List<FARow>)o;
                                foreach (FARow fr in list2)
                                {
                                    if (fr.IsFileAttachment)
                                    {
                                        folder.MoveFileAttachment(fr.FileAttachment);
                                    }
                                    else
                                    {
                                        folder.MovePackageFolder(fr.PackageFolder);
                                    }
                                }
                                this.SetTable(true);
                                m_redline.UpdateFileAttachment();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private void PDFPackagePanel_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                // Files from outside are always accepted; an internal row drag shows Move only
                // over a drop target that DragDrop would accept.
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    //file drag and drop
                    e.Effect = DragDropEffects.All;
                }
                else if (m_rows != null)
                {
                    string[] list = e.Data.GetFormats();

                    if (list.Length > 0)
                    {
                        object o = e.Data.GetData(list[0]);
                        if (o is List<FARow>)
                        {
                            bool justCheck = false;
                            Point point = this.PointToClient(
                                new Point(e.X, e.Y));
                            Point scrollPoint = new Point(point.X + hScrollBar.Value,
                                point.Y + vScrollBar.Value);

                            //Package Folder drag and drops
                            foreach (FARow fr in m_rows)
                            {
                                // Same target rule as DragDrop: an unselected folder row under the
                                // pointer.
                                if (fr.Rectangle.Contains(scrollPoint) && fr.IsPackageFolder
                                    && !fr.Selected)
                                {
                                    e.Effect = DragDropEffects.Move;
                                    justCheck = true;
                                    break;
                                }
                            }

                            //check upper path DragCheck
                            if (!justCheck && m_btnPath != null)
                            {
                                for (int i = 0; i < m_btnPath.Length - 1; ++i)
                                {
                                    if (m_btnPath[i].Mouse_Down(scrollPoint))
                                    {
                                        e.Effect = DragDropEffects.Move;
                                        justCheck = true;
                                        break;
                                    }
                                }
                            }

                            //nothing
                            if (!justCheck)
                            {
                                // Reached only for an internal drag that is over no target; for
                                // other data the effect is left unchanged.
                                e.Effect = DragDropEffects.None;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
        #endregion
        #endregion

        #region Private Local Class PanelButton
        //A button class that holds state info
        private class PanelButton
        {
            //Resource items - only loaded once
            private static Brush s_regularText = new SolidBrush(Color.FromArgb(101, 153, 200));
            /// <summary>
            /// Drawing resources shared by every button and never recreated.
            /// </summary>
            private static Pen s_regularPen = new Pen(s_regularText);

            private String m_text;
            /// <summary>
            /// When true, Draw fills a rounded ButtonFace box behind the button; otherwise the
            /// panel background is filled.
            /// </summary>
            private bool m_drawBox;
            private Font m_font;
            private Rectangle m_rectangle;
            private Bitmap m_image;
            /// <summary>
            /// Tracks hover only so Mouse_Override can report changes; Draw decides the underline
            /// from the point it is given.
            /// </summary>
            private bool m_mouseOver;
            private bool m_enabled;
            /// <summary>
            /// Unselectable buttons never draw the hover underline but still hit-test in
            /// Mouse_Down.
            /// </summary>
            private bool m_selectable;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="pGraphics">The graphics to measure text with</param>
            /// <param name="pFont">The font that will be used to draw</param>
            /// <param name="pText">Text of the button</param>
            /// <param name="pXPos">X coordinate of the button</param>
            /// <param name="pYPos">Y coordinate of the button</param>
            /// <param name="pImage">Icon image of the button if applicable</param>
            /// <param name="pDrawBorder">If true fills a rounded box behind the button</param>
            public PanelButton(Graphics pGraphics, Font pFont, string pText, 
                int pXPos, int pYPos, Bitmap pImage,
                bool pDrawBorder, bool pSelectable)
            {
                // Buttons start enabled; SetTable disables Up when there is nothing to open.
                this.m_selectable = pSelectable;
                m_enabled = true;
                m_mouseOver = false;
                m_text = pText;
                m_font = pFont;
                m_image = pImage;
                m_drawBox = pDrawBorder;

                //logic
                SizeF sizef = pGraphics.MeasureString(m_text, m_font);
                if (m_image != null)
                {
                    Size size = m_image.Size;
                    // Size comes from the measured text, rounded by adding 0.5 before truncating:
                    // with an image, width is text + image width + 30 and height is the larger of
                    // text and image height + 10.
                    m_rectangle = new Rectangle(pXPos, pYPos, ((int)(sizef.Width + 0.5f) + size.Width + 30), Math.Max((int)(sizef.Height + 0.5f), size.Height) + 10);
                }
                else
                {
                    // Without an image, text measuring 50.4 x 15.6 gives a 70 x 26 button: 50 + 20
                    // wide, 16 + 10 high.
                    m_rectangle = new Rectangle(pXPos, pYPos, ((int)(sizef.Width + 0.5f) + 20), (int)(sizef.Height + 0.5f) + 10); ;
                }
            }

            public void Draw(Graphics pGraphics, Point pLocation)
            {
                // A disabled button is not drawn at all, and every hit test treats it as absent.
                if (m_enabled == false)
                {
                    return;
                }

                if (m_drawBox)
                {
                    GraphicsPath path = GraphicUtil.BuildRoundedRectangle(m_rectangle, 5);
                    pGraphics.FillPath(BUTTONFACE_BRUSH, path);
                    path.Dispose();
                }
                else
                {
                    pGraphics.FillRectangle(BG_BRUSH, m_rectangle);
                }

                if (m_image == null)
                {
                    pGraphics.DrawString(m_text, m_font, s_regularText, m_rectangle.Location.X + 10, m_rectangle.Location.Y + 5);

                    //check for "Mouse/Line Locations"
                    if (m_selectable && m_rectangle.Contains(pLocation))
                    {
                        // The hover underline runs 12 pixels in from each side, 7 pixels above the
                        // bottom edge.
                        pGraphics.DrawLine(s_regularPen, m_rectangle.Left + 2 + 10, m_rectangle.Bottom - 2 - 5,
                            m_rectangle.Right - 2 - 10, m_rectangle.Bottom - 2 - 5);
                    }

                }
                else
                {
                    Size buttonSize = m_image.Size;
                    pGraphics.DrawImage(m_image, new Point(m_rectangle.X + 10, m_rectangle.Y + 5));
                    // Text starts after the image, both at the same 10 and 5 pixel offsets.
                    pGraphics.DrawString(m_text, m_font, s_regularText, m_rectangle.Location.X + buttonSize.Width + 10, m_rectangle.Location.Y + 5);

                    //check for "Mouse/Line Locations"
                    if (m_selectable && m_rectangle.Contains(pLocation))
                    {
                        // With an image, the underline starts after the image and ends 22 pixels
                        // before the right edge.
                        pGraphics.DrawLine(s_regularPen, m_rectangle.Left + 2 + buttonSize.Width + 10, m_rectangle.Bottom - 2 - 5,
                            m_rectangle.Right - 2 - 20, m_rectangle.Bottom - 2 - 5);
                    }
                }
            }
            internal bool Mouse_Down(Point pLocation)
            {
                // A plain hit test used for clicks, cursor choice and drop targets; a disabled
                // button never reports a hit.
                return (m_enabled && m_rectangle.Contains(pLocation));
            }

            internal bool Mouse_Override(Point p_newMousePoint)
            {
                // Returns true only when the hover state changes, so callers invalidate once on
                // enter and once on leave instead of on every move.
                if (!m_enabled)
                {
                    return false;
                }

                bool newMouse = m_rectangle.Contains(p_newMousePoint);
                if (m_mouseOver != newMouse)
                {
                    m_mouseOver = newMouse;
                    return true;
                }
                return false;
            }

            internal int Width
            {
                get { return m_rectangle.Width; }
            }

            internal int Height
            {
                get { return m_rectangle.Height; }
            }

            internal int Right
            {
                get { return m_rectangle.Right; }
            }

            internal int Left
            {
                get { return m_rectangle.Left; }
            }
            internal int Top
            {
                get { return m_rectangle.Top; }
            }

            internal int Bottom
            {
                get { return m_rectangle.Bottom; }
            }

            /// <summary>
            /// Hiding a button through this also removes it from hit tests.
            /// </summary>
            internal bool Enabled
            {
                get { return m_enabled; }
                set { m_enabled = value; }
            }
        }
        #endregion

        #region VerticalPaintPanel Delegates
        /// <summary>
        /// Lets the insert work call SetTable(bool) through Control.Invoke, which runs it on the
        /// thread that owns the control.
        /// </summary>
        private delegate void RefreshTableHandler(bool pRefreshDisplay);
        #endregion
    }
}
