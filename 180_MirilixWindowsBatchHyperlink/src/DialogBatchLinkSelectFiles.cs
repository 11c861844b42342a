/*
 * Lets the user build the list of PDF files and folders for a batch search, shown in a grid bound
 * to the controller's BatchSearchData.SearchLocations list. Entries come from the document
 * management dialogs, from standard file and folder pickers when those dialogs return Retry, from
 * documents already open, or from typing a path into the grid. Adds, removals and path edits are
 * passed to the BatchSearchController. After changes to the list or its check boxes,
 * UpdateButtonState enables Next only when a checked, valid location exists and no checked
 * location is an unsaved new document. The path column is painted by hand with an icon for each
 * location type, and a context menu checks, unchecks, removes or inserts rows next to the row last
 * right-clicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.BatchHyperlink;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Support.Search;
using Mirilix.Core.Utilities.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.UI;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Windows.Utilities.UI.Support;

namespace Mirilix.Windows.BatchHyperlink
    {
    using Redline = Mirilix.Framework.Redline;

    public partial class DialogBatchLinkSelectFiles : Form
        {
        #region Member Variables

        /// <summary>
        /// Grid row index where the context menu was last opened; the insert command puts its new
        /// entry right after it. It holds -1 after a header click and Count - 1 after a click in
        /// the blank area.
        /// </summary>
        private int m_iClickedRow = 0;

        /// <summary>
        /// Owns the BatchSearchData shown in the grid and receives every add, remove and check
        /// change made here.
        /// </summary>
        private BatchSearchController m_oController = null;
        private IShowMessage m_oMessageManager = null;
        /// <summary>
        /// True only when the last left button press landed outside all rows, headers and cells, so
        /// MouseUp can tell a click in the empty area from a drag that ends there.
        /// </summary>
        private bool m_bMouseDownInEmpty = false;

        #endregion


        #region Construction & Destruction

        /// <summary>
        /// Needs a controller whose Data is already filled in, because the binding sources read it
        /// straight away and the Next button state is computed from it before the form appears.
        /// </summary>
        public DialogBatchLinkSelectFiles( BatchSearchController pController, IShowMessage pMessageManager )
            {
            InitializeComponent();

            m_oController = pController;
            m_oMessageManager = pMessageManager;

            // The designer binds the grid to SearchLocations through this outer source, so adding
            // the controller's data object here is what fills the grid; OnClosed removes it again.
            batchSearchDataBindingSource.Add( m_oController.Data );
            searchLocationsBindingSource.AddingNew += this.OnAddingNew;

            // Sizes the check box column and the header from the icon scaling size. For example,
            // with a 16x16 scaling size the column is 20 pixels wide and the header 18 pixels
            // high.
            dataGridViewSearchLocations.Columns[0].Width = (int) (FormsUtil.ImageScalingSize.Width * 1.25f);
            dataGridViewSearchLocations.ColumnHeadersHeight = (int) (FormsUtil.ImageScalingSize.Height * 1.125f);
            // Centres the check-all box over the check box column header. The box and the grid
            // share groupBox1, so both use the same coordinates. With a 20 px column, an 18 px
            // header and a 15x14 box, X is grid.X + 10 - 7.5 + 2, truncated to grid.X + 4, and Y
            // is grid.Y + 9 - 7 + 1 = grid.Y + 3.
            checkBoxCheckAllPaths.Location
                = new Point(
                        (int) (dataGridViewSearchLocations.Location.X 
                            + doSearchDataGridViewCheckBoxColumn.Width / 2f 
                            - checkBoxCheckAllPaths.Width / 2f 
                            + 2f),
                        (int) (dataGridViewSearchLocations.Location.Y 
                            + dataGridViewSearchLocations.ColumnHeadersHeight / 2f 
                            - checkBoxCheckAllPaths.Height / 2f 
                            + 1f) );

            // Counts the open documents that the controller's CanAddDocument predicate accepts.
            // The check runs once, so the button stays disabled even if a document opens later.
            if( Redline.Core.Documents.Count( m_oController.CanAddDocument ) == 0 )
                {
                buttonAddOpenFiles.Enabled = false;
                }

            UpdateButtonState();

            UpdateText();
            }

        #endregion


        #region Properties

        #region HasPaths

        /// <summary>
        /// True when at least one row is checked and its Type is not Invalid. An empty list gives
        /// false, which keeps Next disabled.
        /// </summary>
        private bool HasPaths
            {
            get
                {
                return m_oController.Data.SearchLocations.Any( x => x.DoSearch && x.Type != BatchSearchLocation.LocationType.Invalid );
                }
            }

        #endregion HasPaths

        #region NoNewDocuments

        /// <summary>
        /// True when no checked row is a NewDocument. Unchecked new documents do not count, so
        /// unchecking one is enough to re-enable Next.
        /// </summary>
        private bool NoNewDocuments
            {
            get
                {
                return !m_oController.Data.SearchLocations.Any( x => x.DoSearch && x.Type == BatchSearchLocation.LocationType.NewDocument );
                }
            }

        #endregion NoNewDocuments

        #region SearchListChanged

        /// <summary>
        /// Passes the controller's flag through so the caller can read it after the dialog closes.
        /// </summary>
        public bool SearchListChanged
            {
            get
                {
                return m_oController.SearchListChanged;
                }
            }

        #endregion SearchListChanged

        #endregion Properties


        #region Member Functions

        #region UpdateButtonState

        /// <summary>
        /// Example: a checked File row and an unchecked NewDocument row enable Next. Checking the
        /// NewDocument row disables it, and so does unchecking the File row.
        /// </summary>
        private void UpdateButtonState()
            {
            buttonNext.Enabled = HasPaths && NoNewDocuments;
            }

        #endregion UpdateButtonState

        #region Event Handlers

        #region FormUI Event Handlers

        #region OnAddingNew

        /// <remarks>
        /// When the empty row is clicked on  in the datagridview to begin editing, it automatically adds a blank object through the bindingsource.
        /// Since the line above already adds a blank object, we remove the empty object in the bindingsource.
        /// </remarks>
        private void OnAddingNew( object sender, AddingNewEventArgs e )
            {
            // The last item is removed only when the grid and the binding source report the same
            // count. No NewObject is supplied here, so the binding source creates the item itself.
            if( dataGridViewSearchLocations.Rows.Count == searchLocationsBindingSource.Count )
                {
                searchLocationsBindingSource.RemoveAt( searchLocationsBindingSource.Count - 1 );
                }
            }

        #endregion OnAddingNew

        #region OnAddFileClicked

        private void OnAddFileClicked( object sender, System.EventArgs e )
            {
            List<ADMSDocument> dmsDocuments = null;
            // The DMS dialog is opened at the stored initial directory and limited to PDF files. A
            // Retry result sends the user to the standard file picker below; any other result adds
            // nothing.
            DialogResult openResult = Redline.Core.DMSManager.OpenFilesDialog( APreferences.Keg.InitialOpenDirectory, true, true, false, false, DMSFileFilterType.PDF, out dmsDocuments, "" );

            switch( openResult )
                {
                case DialogResult.OK:
                    // The out list may be null even when the result is OK, so the loop runs only
                    // when a list came back.
                    if( dmsDocuments != null )
                        {
                        foreach( ADMSDocument file in dmsDocuments )
                            {
                            m_oController.AddSearchLocation( new BatchSearchLocation( file ) );
                            }
                        }
                    break;
                case DialogResult.Retry:
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.CheckFileExists = true;
                    dialog.Multiselect = true;
                    // The filter comes from the localized PDF filter string, and CheckFileExists
                    // rejects names the user types that do not exist.
                    dialog.Filter = Mirilix.Core.Localization.Properties.Resources.StrFilterPDF;
                
                    if( dialog.ShowDialog( this ) == DialogResult.OK )
                        {
                        foreach( string file in dialog.FileNames )
                            {
                            m_oController.AddSearchLocation( new BatchSearchLocation( file ) );
                            }

                        // FileName is the first selected file, so its folder becomes the next
                        // starting directory. It is stored only when that folder still exists.
                        String sDir = Path.GetDirectoryName( dialog.FileName );
                        if( Directory.Exists( sDir ) )
                            {
                            APreferences.Keg.InitialOpenDirectory = sDir;
                            }
                        }
                    break;
                }
            }

        #endregion OnAddFileClicked

        #region OnAddOpenFilesClicked

        private void OnAddOpenFilesClicked( object sender, System.EventArgs e )
            {
            // The controller decides which open documents to add; rows reach this form through the
            // binding.
            m_oController.AddOpenFiles();
            }

        #endregion OnAddOpenFilesClicked

        #region OnCheckAllPathsCheckedChanged

        private void OnCheckAllPathsCheckedChanged( object sender, EventArgs e )
            {
            // Sets DoSearch on every location to the box's new state. The grid is repainted so the
            // check column and the gray background for unchecked rows show the new values.
            m_oController.CheckAllLocations( checkBoxCheckAllPaths.Checked );
            UpdateButtonState();

            dataGridViewSearchLocations.Invalidate();
            }

        #endregion OnCheckAllPathsCheckedChanged

        #region OnCurrentCellDirtyStateChanged

        private void OnCurrentCellDirtyStateChanged( object sender, EventArgs e )
            {
            // A check box cell commits its value only when it loses focus. Committing as soon as
            // it turns dirty makes OnCellValueChanged run on the click itself, so the Next button
            // follows each tick.
            if( dataGridViewSearchLocations.IsCurrentCellDirty && dataGridViewSearchLocations.CurrentCell.ColumnIndex == 0 )
                {
                dataGridViewSearchLocations.CommitEdit( DataGridViewDataErrorContexts.Commit );
                }
            }

        #endregion OnCurrentCellDirtyStateChanged

        #region OnCellValueChanged

        private void OnCellValueChanged( object sender, DataGridViewCellEventArgs e )
            {
            // Only the DoSearch column affects button state and the gray background, so edits to
            // the path column are ignored here.
            if( e.ColumnIndex == 0 )
                {
                DataGridViewCell cell = dataGridViewSearchLocations.Rows[e.RowIndex].Cells[e.ColumnIndex];
                BatchSearchLocation searchLocation = cell.OwningRow.DataBoundItem as BatchSearchLocation;
                if( searchLocation != null )
                    {
                    UpdateButtonState();
                    dataGridViewSearchLocations.Invalidate();
                    }
                }
            }

        #endregion OnCellValueChanged

        #region OnButtonAddFolderClick

        private void OnAddFolderClick( object sender, EventArgs e )
            {
            List<ADMSFolder> returnList;
            // On OK each chosen DMS folder is walked. On Retry the user picks local folders
            // instead. Folders with no PDF anywhere in the searched depth are collected in
            // folderList and reported in one message at the end.
            DialogResult result = Redline.Core.DMSManager.SelectFoldersDialog( null, true, Mirilix.Core.Localization.Properties.Resources.StrSelectFolder, out returnList );

            StringBuilder folderList = new StringBuilder();
            if (result == DialogResult.OK )
                {
                foreach( ADMSFolder admsFolder in returnList )
                    {
                    List<ADMSDocument> filelist = new List<ADMSDocument>();
                    // The first pass only tests whether the folder holds any PDF at all, recursing
                    // when Include subfolders is checked. Folders that fail this test go to the
                    // error list instead of being walked.
                    admsFolder.GetAllFilesInFolder( checkBoxIncludeSubfolders.Checked, ".pdf", filelist );

                    if( filelist.Count > 0 )
                        {
                        filelist.Clear();
                        // The list is refilled with the folder's own files only, because a folder
                        // becomes a location only when it contains PDFs directly. Example: if A
                        // has none and A/B has two, A is skipped and B is added below.
                        admsFolder.GetAllFilesInFolder( false, ".pdf", filelist );

                        if( filelist.Count > 0 )
                            {
                            m_oController.AddSearchLocation( new BatchSearchLocation( admsFolder ) );
                            }

                        if( checkBoxIncludeSubfolders.Checked )
                            {
                            // Breadth-first walk over all nested folders. Each folder that holds
                            // PDFs directly is added as a separate location, so no file is covered
                            // by two recursive entries.
                            Queue<ADMSFolder> folders = new Queue<ADMSFolder>();
                            var dmsFolders = admsFolder.GetDMSFolders();
                            if( dmsFolders != null )
                                {
                                foreach( ADMSFolder folder in admsFolder.GetDMSFolders() )
                                    {
                                    folders.Enqueue( folder );
                                    }
                                }

                            while( folders.Count > 0 )
                                {
                                ADMSFolder folder = folders.Dequeue();
                                filelist.Clear();
                                folder.GetAllFilesInFolder( false, ".pdf", filelist );

                                if( filelist.Count > 0 )
                                    {
                                    m_oController.AddSearchLocation( new BatchSearchLocation( folder ) );
                                    }

                                dmsFolders = folder.GetDMSFolders();
                                if( dmsFolders != null )
                                    {
                                    foreach( ADMSFolder folder2 in dmsFolders )
                                        {
                                        folders.Enqueue( folder2 );
                                        }
                                    }
                                }
                            }
                        }
                    else
                        {
                        folderList.AppendLine( admsFolder.Path );
                        }
                    }
                }
            else if( result == DialogResult.Retry )
                {
                // Local counterpart of the DMS branch: multi-select folder picker, the same
                // any-PDF test, and a top-level-only check before a folder is added.
                BBFolderBrowserDialog dialog = new BBFolderBrowserDialog();
                dialog.ShowNewFolderButton = false;
                dialog.AllowMultiselect = true;

                if( dialog.ShowDialog( this ) == DialogResult.OK )
                    {
                    foreach( string sPath in dialog.SelectedPaths )
                        {
                        string[] arFiles;
                        if( checkBoxIncludeSubfolders.Checked )
                            {
                            arFiles = Directory.GetFiles( sPath, "*.pdf", SearchOption.AllDirectories );
                            }
                        else
                            {
                            arFiles = Directory.GetFiles( sPath, "*.pdf", SearchOption.TopDirectoryOnly );
                            }

                        if( arFiles.Length != 0 )
                            {
                            // Same as the DMS branch: a folder that passed the recursive test is
                            // added only when it has PDFs at its top level.
                            arFiles = Directory.GetFiles( sPath, "*.pdf", SearchOption.TopDirectoryOnly );
                            if( arFiles.Length != 0 )
                                {
                                m_oController.AddSearchLocation( new BatchSearchLocation( sPath ) );
                                }
                            }
                        else
                            {
                            folderList.AppendLine( sPath );
                            }
                        }

                    // Subfolders of every selected root are enumerated at any depth, and each one
                    // holding PDFs directly is added. Roots that failed the test have no PDFs
                    // below them, so nothing is added for them here.
                    if( checkBoxIncludeSubfolders.Checked )
                        {
                        foreach( string sPath in dialog.SelectedPaths.SelectMany( sRoot => Directory.EnumerateDirectories( sRoot, "*", SearchOption.AllDirectories ) ) )
                            {
                            string[] arFiles = Directory.GetFiles( sPath, "*.pdf", SearchOption.TopDirectoryOnly );

                            if( arFiles.Length != 0 )
                                {
                                m_oController.AddSearchLocation( new BatchSearchLocation( sPath ) );
                                }
                            }
                        }
                    }
                }

            if( folderList.Length > 0 )
                {
                // The localized message stores line breaks as the literal two-character sequences
                // backslash-r and backslash-n. These are turned into real CR and LF before the
                // collected paths, one per line, are inserted.
                m_oMessageManager.DoErrorMessage( string.Format( Mirilix.Core.Localization.Properties.Resources.ErrStrFolderContainsNoPDFFiles.Replace( "\\r", "\r" ).Replace( "\\n", "\n" ), folderList.ToString() ) );
                }
            }

        #endregion OnButtonAddFolderClick

        #region OnCellBeginEdit

        /// <summary>
        /// Editing the path column is sent to the controller as a removal of the current path
        /// followed, in OnCellEndEdit, by an addition of the edited one. Only valid locations are
        /// reported as removed, matching the validity check on the add side.
        /// </summary>
        private void OnCellBeginEdit( object sender, DataGridViewCellCancelEventArgs e )
            {
            //  If enter in the new row is hit this will still fire and an index out of range error will occur. Only capture a valid column entry.
            if( e.RowIndex >= 0 && e.ColumnIndex == 1 )
                {
                try
                    {
                    DataGridViewCell cell = dataGridViewSearchLocations.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    BatchSearchLocation searchLocation = cell.OwningRow.DataBoundItem as BatchSearchLocation;
                    if( searchLocation != null && searchLocation.IsValid )
                        {
                        m_oController.OnSearchLocationRemoved( searchLocation.Clone() );
                        }
                    }
                catch( IndexOutOfRangeException ) { }
                }
            }

        #endregion OnCellBeginEdit

        #region OnCellEndEdit

        /// <summary>
        /// CheckPath recomputes the location from the typed text. Only a valid result is reported
        /// as added, so a path that does not resolve leaves the controller with the removal from
        /// OnCellBeginEdit alone.
        /// </summary>
        private void OnCellEndEdit( object sender, DataGridViewCellEventArgs e )
            {
            //  If enter in the new row is hit this will still fire and an index out of range error will occur. Only capture a valid column entry.
            if( e.RowIndex >= 0 && e.ColumnIndex == 1 )
                {
                try
                    {
                    DataGridViewCell cell = dataGridViewSearchLocations.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    BatchSearchLocation searchLocation = cell.OwningRow.DataBoundItem as BatchSearchLocation;
                    if( searchLocation != null )
                        {
                        searchLocation.CheckPath();

                        if( searchLocation.IsValid )
                            {
                            m_oController.OnSearchLocationsAdded( new List<BatchSearchLocation>() { searchLocation.Clone() } );
                            }
                        }
                    }
                catch( IndexOutOfRangeException ) { }
                }

            // Runs for edits in any column, because a changed path can change its Type between
            // Invalid and valid.
            UpdateButtonState();
            }

        #endregion OnCellEndEdit

        #region OnCellPainting

        /// <summary>
        /// Draws the path column itself: background, a type icon at the left, then the text to its
        /// right. Setting Handled stops the grid's default painting from drawing over it.
        /// </summary>
        private void OnCellPainting( object sender, DataGridViewCellPaintingEventArgs e )
            {
            if( e.RowIndex >= 0 && e.ColumnIndex == 1 && e.Value != null )
                {
                DataGridViewCell cell = dataGridViewSearchLocations.Rows[e.RowIndex].Cells[e.ColumnIndex];
                BatchSearchLocation searchLocation = cell.OwningRow.DataBoundItem as BatchSearchLocation;

                Image image;
                // Local paths and DMS locations get their own icons. Every other Type, such as an
                // invalid path or an unsaved document, gets the warning icon.
                switch( searchLocation.Type )
                    {
                    case BatchSearchLocation.LocationType.File:
                    case BatchSearchLocation.LocationType.Folder:
                        image = BBTheme.Theme.Images.RecentFiles;
                        break;
                    case BatchSearchLocation.LocationType.DMSFile:
                    case BatchSearchLocation.LocationType.DMSFolder:
                        image = Mirilix.Windows.Properties.Resources.open;
                        break;
                    default:
                        image = Mirilix.Windows.Properties.Resources.pdf_a_warning;
                        break;
                    }

                e.PaintBackground( e.ClipBounds, cell.Selected );

                // Example: cell bounds Top 40 and Bottom 60 give a centre of 50. With a 16 px
                // scaling size the icon sits at Left + 3, Y 42, and the text starts at Left + 22,
                // vertically centred on the grid font.
                int iCenter = (e.CellBounds.Top + e.CellBounds.Bottom) / 2;
                Rectangle iconBounds
                    = new Rectangle(
                            e.CellBounds.Left + 3,
                            iCenter - FormsUtil.ImageScalingSize.Height / 2,
                            FormsUtil.ImageScalingSize.Width,
                            FormsUtil.ImageScalingSize.Height );
                e.Graphics.DrawImage( image, iconBounds );

                if( cell.Value != null )
                    {
                    // Text is white on selected rows and black otherwise, to stay readable against
                    // the selection background painted above.
                    TextRenderer.DrawText(
                            e.Graphics,
                            cell.Value.ToString(),
                            dataGridViewSearchLocations.Font,
                            new Point(
                                    e.CellBounds.Left + 6 + FormsUtil.ImageScalingSize.Width,
                                    iCenter - dataGridViewSearchLocations.Font.Height / 2),
                            cell.Selected ? Color.White : Color.Black );
                    }

                e.Handled = true;
                }
            }

        #endregion OnCellPainting

        #region OnShown

        /// <summary>
        /// The row handlers are attached here rather than in the constructor, so rows the grid
        /// creates before the form first appears do not go through them.
        /// </summary>
        protected override void OnShown( EventArgs e )
            {
            base.OnShown( e );

            dataGridViewSearchLocations.RowsAdded += dataGridViewSearchLocations_RowsAdded;
            dataGridViewSearchLocations.UserDeletingRow += dataGridViewSearchLocations_UserDeletingRow;
            }

        #endregion OnShown

        #region OnClosed

        protected override void OnClosed( EventArgs e )
            {
            base.OnClosed( e );

            // Removing the data object unbinds the grid, so the controller's data no longer feeds
            // this form's binding sources after it closes.
            batchSearchDataBindingSource.Remove( m_oController.Data );

            dataGridViewSearchLocations.RowsAdded -= dataGridViewSearchLocations_RowsAdded;
            dataGridViewSearchLocations.UserDeletingRow -= dataGridViewSearchLocations_UserDeletingRow;
            }

        #endregion OnClosed

        #region dataGridView_RowsAdded

        /// <summary>
        /// Sets each new row's height to 1.25 times the icon height (16 gives 20) and reports every
        /// valid new location to the controller in one call. The call is made even when the list
        /// ends up empty.
        /// </summary>
        private void dataGridViewSearchLocations_RowsAdded( object sender, DataGridViewRowsAddedEventArgs e )
            {
            List<BatchSearchLocation> list = new List<BatchSearchLocation>( e.RowCount );
            for( int j = 0; j < e.RowCount; j++ )
                {
                dataGridViewSearchLocations.Rows[e.RowIndex + j].Height = (int) (FormsUtil.ImageScalingSize.Height * 1.25);
                BatchSearchLocation location = dataGridViewSearchLocations.Rows[j + e.RowIndex].DataBoundItem as BatchSearchLocation;
                if( location != null && location.IsValid )
                    {
                    list.Add( location.Clone() );
                    }
                }

            m_oController.OnSearchLocationsAdded( list );

            UpdateButtonState();
            }

        #endregion OnRowsAdded



        /// <summary>
        /// Raised before the grid removes a row the user deleted with the keyboard. Nothing here
        /// cancels it; a valid location is reported to the controller as removed first.
        /// </summary>
        private void dataGridViewSearchLocations_UserDeletingRow( object sender, DataGridViewRowCancelEventArgs e )
            {
            BatchSearchLocation location = e.Row.DataBoundItem as BatchSearchLocation;
            if( location != null && location.IsValid )
                {
                m_oController.OnSearchLocationRemoved( location.Clone() );
                }

            UpdateButtonState();
            }

        #endregion FormUI Event Handlers

        #region ContextMenu Event Handlers

        /// <summary>
        /// Sets DoSearch directly on the bound objects of the selected rows, skipping the new row.
        /// The grid is invalidated because the checks and gray backgrounds are drawn from those
        /// objects.
        /// </summary>
        private void checkToolStripMenuItemSL_Click( object sender, EventArgs e )
        {
            foreach( DataGridViewRow row in dataGridViewSearchLocations.SelectedRows )
                {
                if( !row.IsNewRow )
                    {
                    BatchSearchLocation location = row.DataBoundItem as BatchSearchLocation;
                    if( location != null )
                        {
                        location.DoSearch = true;
                        }
                    }
                }

            UpdateButtonState();
            dataGridViewSearchLocations.Invalidate();
        }

        /// <summary>
        /// Mirror of the check command, with DoSearch set to false. This can enable or disable
        /// Next, since both HasPaths and NoNewDocuments look only at checked rows.
        /// </summary>
        private void uncheckToolStripMenuItemSL_Click( object sender, EventArgs e )
        {
            foreach( DataGridViewRow row in dataGridViewSearchLocations.SelectedRows )
                {
                if( !row.IsNewRow )
                    {
                    BatchSearchLocation location = row.DataBoundItem as BatchSearchLocation;
                    if( location != null )
                        {
                        location.DoSearch = false;
                        }
                    }
                }

            UpdateButtonState();
            dataGridViewSearchLocations.Invalidate();
        }

        /// <summary>
        /// Inserts after the recorded row. Example: with three locations, right-clicking row 1
        /// inserts at index 2, and right-clicking the blank area, which sets the row to 2, inserts
        /// at index 3, the end.
        /// </summary>
        private void insertNewToolStripMenuItemSL_Click( object sender, EventArgs e )
        {
            m_oController.InsertNewSearchLocation( (m_iClickedRow + 1) );
            dataGridViewSearchLocations.Invalidate();
        }

        private void removeToolStripMenuItemSL_Click( object sender, EventArgs e )
        {
            // Each valid location is reported to the controller before its grid row is removed.
            // Invalid ones are dropped from the grid without a report, matching how they were
            // never reported as added.
            foreach( DataGridViewRow row in dataGridViewSearchLocations.SelectedRows )
                {
                if( !row.IsNewRow )
                    {
                    BatchSearchLocation location = row.DataBoundItem as BatchSearchLocation;
                    if( location != null && location.IsValid )
                        {
                        m_oController.OnSearchLocationRemoved( location.Clone() );
                        }

                    dataGridViewSearchLocations.Rows.Remove( row );
                    }
                }

            dataGridViewSearchLocations.Invalidate();
            UpdateButtonState();
        }

        #endregion ContextMenu Event Handlers

        #endregion Event Handlers

        #region UpdateText

        /// <summary>
        /// The window title shows the open file's name after the localized base title when the
        /// controller has one, and only the base title otherwise.
        /// </summary>
        private void UpdateText()
            {
            if( string.IsNullOrEmpty( m_oController.OpenFilename ) )
                {
                Text = Mirilix.Core.Localization.Properties.Resources.StrBatchLink;
                }
            else
                {
                Text = Mirilix.Core.Localization.Properties.Resources.StrBatchLink + " - " + m_oController.OpenFilename;
                }
            }

        #endregion UpdateText

        #endregion Member Functions

        /// <summary>
        /// Runs when a cell asks for its menu. The row is stored for the insert command, and a
        /// header click (row -1) returns without changing the selection.
        /// </summary>
        private void dataGridViewSearchLocations_CellContextMenuStripNeeded( object sender, DataGridViewCellContextMenuStripNeededEventArgs e )
        {
            m_iClickedRow = e.RowIndex;

            if( m_iClickedRow < 0 )
            {
                return;
            }


            // A right-click on a row outside the current selection selects only that row. A
            // right-click inside a multi-row selection keeps it, so the menu acts on all selected
            // rows.
            if( !dataGridViewSearchLocations.SelectedRows.Contains( dataGridViewSearchLocations.Rows[e.RowIndex] ) )
            {

                dataGridViewSearchLocations.ClearSelection();
                dataGridViewSearchLocations.Rows[e.RowIndex].Selected = true;
            }

            // Multi select insert new isn't valid
            if( dataGridViewSearchLocations.SelectedRows.Count > 1 )
            {
                insertNewToolStripMenuItemSL.Visible = false;
            }
            else
            {
                insertNewToolStripMenuItemSL.Visible = true;
            }
        }

        #region dataGridViewSearchLocations_CellFormatting

        /// <summary>
        /// Unchecked rows get a light gray background in every column. Path cells also get a
        /// tooltip explaining an Invalid or NewDocument location, and any other type has its
        /// tooltip cleared.
        /// </summary>
        private void dataGridViewSearchLocations_CellFormatting( object sender, DataGridViewCellFormattingEventArgs e )
        {
            DataGridViewCell cell = dataGridViewSearchLocations.Rows[e.RowIndex].Cells[e.ColumnIndex];
            BatchSearchLocation searchLocation = cell.OwningRow.DataBoundItem as BatchSearchLocation;
            if( searchLocation != null )
            {
                if( !searchLocation.DoSearch )
                {
                    e.CellStyle.BackColor = Color.LightGray;
                }

                if( e.RowIndex >= 0 && e.ColumnIndex == 1 && e.Value != null )
                {
                    switch( searchLocation.Type )
                    {
                        case BatchSearchLocation.LocationType.Invalid:
                            cell.ToolTipText = Mirilix.Core.Localization.Properties.Resources.ErrFileFolderNotFoundAtPath;
                            break;
                        case BatchSearchLocation.LocationType.NewDocument:
                            cell.ToolTipText = Mirilix.Core.Localization.Properties.Resources.ErrPleaseSaveDocument;
                            break;
                        default:
                            cell.ToolTipText = null;
                            break;
                    }
                }
            }
        }

        #endregion dataGridViewSearchLocations_CellFormatting

        #region dataGridViewSearchLocations_MouseDown

        /// <summary>
        /// Records whether a left press started outside all grid parts, for MouseUp to check. Other
        /// buttons reset the flag.
        /// </summary>
        private void dataGridViewSearchLocations_MouseDown( object sender, MouseEventArgs e )
        {
            m_bMouseDownInEmpty = false;
            if( e.Button == MouseButtons.Left )
            {
                DataGridView.HitTestInfo info = dataGridViewSearchLocations.HitTest( e.X, e.Y );

                if( info.Type == DataGridViewHitTestType.None )
                {
                    m_bMouseDownInEmpty = true;
                }
            }
        }

        #endregion dataGridViewSearchLocations_MouseDown

        #region dataGridViewSearchLocations_MouseUp

        /// <summary>
        /// Both the press and the release have to land in the empty area before the edit is ended
        /// and the current cell and selection are cleared. A release on a cell makes that cell
        /// current.
        /// </summary>
        private void dataGridViewSearchLocations_MouseUp( object sender, MouseEventArgs e )
        {
            if( e.Button == MouseButtons.Left )
            {
                DataGridView.HitTestInfo info = dataGridViewSearchLocations.HitTest( e.X, e.Y );

                if( info.Type == DataGridViewHitTestType.None && m_bMouseDownInEmpty )
                {
                    if( dataGridViewSearchLocations.IsCurrentCellInEditMode )
                    {
                        dataGridViewSearchLocations.EndEdit();
                    }

                    dataGridViewSearchLocations.CurrentCell = null;
                    dataGridViewSearchLocations.ClearSelection();

                    return;
                }

                if( info.Type == DataGridViewHitTestType.Cell )
                {
                    dataGridViewSearchLocations.CurrentCell = dataGridViewSearchLocations.Rows[info.RowIndex].Cells[info.ColumnIndex];
                }
            }
        }

        #endregion dataGridViewSearchLocations_MouseUp

        #region dataGridViewSearchLocations_KeyDown

        /// <summary>
        /// Escape only clears the row selection; it does not touch the list or the current edit.
        /// </summary>
        private void dataGridViewSearchLocations_KeyDown( object sender, KeyEventArgs e )
        {
            if( e.KeyCode == Keys.Escape )
            {
                dataGridViewSearchLocations.ClearSelection();
            }
        }

        #endregion dataGridViewSearchLocations_KeyDown

        #region contextMenuStripSearchLocations_Opening

        /// <summary>
        /// All four items are made visible first, so hiding done for an earlier blank-area click
        /// does not carry over. The row test runs only when the cursor falls inside the strip's
        /// client rectangle; otherwise every item stays visible.
        /// </summary>
        private void contextMenuStripSearchLocations_Opening( object sender, CancelEventArgs e )
        {
            uncheckToolStripMenuItemSL.Visible = true;
            checkToolStripMenuItemSL.Visible = true;
            removeToolStripMenuItemSL.Visible = true;
            insertNewToolStripMenuItemSL.Visible = true;

            ContextMenuStrip strip = sender as ContextMenuStrip;

            if( strip != null )
            {
                Point mousePos = strip.PointToClient( Control.MousePosition );

                if( strip.ClientRectangle.Contains( mousePos ) )
                {
                    // Find the row that the right-click opened the context menu.
                    Point clientPoint = dataGridViewSearchLocations.PointToClient( Control.MousePosition );
                    DataGridView.HitTestInfo hitTestInfo = dataGridViewSearchLocations.HitTest( clientPoint.X, clientPoint.Y );

                    // If the blank row was clicked.
                    if( hitTestInfo.RowIndex == -1 )
                    {
                        // Set the index after the last element, which will insert the new blank row at the end of the list.
                        m_iClickedRow = m_oController.Data.SearchLocations.Count - 1;

                        // Check, uncheck and remove need a row, so only the insert command stays
                        // visible for a blank-area click, and the selection is cleared to match.
                        uncheckToolStripMenuItemSL.Visible = false;
                        checkToolStripMenuItemSL.Visible = false;
                        removeToolStripMenuItemSL.Visible = false;

                        dataGridViewSearchLocations.ClearSelection();

                        return;
                    }

                    // With a row under the cursor, insert is shown only for a single-row
                    // selection, so the insert position is never ambiguous.
                    insertNewToolStripMenuItemSL.Visible = (dataGridViewSearchLocations.SelectedRows.Count == 1);
                }
            }
        }

        #endregion contextMenuStripSearchLocations_Opening

        #region dataGridViewSearchLocations_CellDoubleClick

        /// <summary>
        /// Double-clicking a path cell starts editing with its whole text selected. The check box
        /// column, index 0, is skipped because a click there already toggles the box.
        /// </summary>
        private void dataGridViewSearchLocations_CellDoubleClick( object sender, DataGridViewCellEventArgs e )
        {
            if( e.RowIndex >= 0 && e.ColumnIndex > 0 )
            {
                dataGridViewSearchLocations.CurrentCell = dataGridViewSearchLocations.Rows[e.RowIndex].Cells[e.ColumnIndex];
                dataGridViewSearchLocations.BeginEdit( true );
            }
        }

        #endregion dataGridViewSearchLocations_CellDoubleClick
        }
    }
