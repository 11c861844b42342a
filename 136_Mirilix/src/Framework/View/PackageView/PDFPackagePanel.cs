/*
 * Owner-draws a scrollable table of a PDF package document's folders and file attachments, with a
 * title area showing document details, action buttons, a clickable folder path and sortable,
 * resizable columns. RefreshTable rebuilds the buttons, column layout and row list from the
 * current folder, and OnPaint draws them with the scroll offsets applied. Mouse and keyboard
 * handlers change the selection, open rows, navigate folders and drag selected rows into other
 * folders. Adding files goes through a modal progress dialog: an AddFilesPreProcess overload
 * stores its inputs in fields, and the dialog's process callback reads them and does the work
 * inside a document transaction, which is rolled back on cancel or error. Row thumbnails are built
 * on a background thread, and the save events pause drawing and thumbnail work while a save is
 * running.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using Mirilix;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.PDF.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Properties;

namespace Mirilix.Framework.View.PackageView
{
    /// <summary>
	/// Represents a <b>PDFPackagePanel</b>.
	/// </summary>
	public class PDFPackagePanel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Key used for 'Don't ask me again'
        /// </summary>
        public const string KEY_OPEN_FILE_ATTACH_MSG = "OpenFileAttachMsg";

        /// <summary>
        /// Package document whose catalog and folder tree fill the table; every add, delete, rename
        /// and move below runs as a transaction on it.
        /// </summary>
        private DradeZa.Document mDocument;

		private PanelButton mOpenAllButton;
		private PanelButton mAddFilesButton;
        private PanelButton mAddFolderButton;
        private PanelButton mNewFolderButton;
		/// <summary>
		/// One button per segment of the current folder's path. The last one is built
		/// non-selectable, and every hit-test loop stops before it, so only ancestor segments
		/// react.
		/// </summary>
		private PanelButton[] mPathButtons;
		/// <summary>
		/// Rounded background behind the column headers and rows, recomputed by RefreshTable with a
		/// scaled 10-pixel margin on each side.
		/// </summary>
		private BBRectangle mTableRectangle;
		/// <summary>
		/// Folder whose subfolders and attachments are listed; when null the table lists the
		/// catalog's top-level attachments instead.
		/// </summary>
		private PackageFolder mCurrentFolder;
        /// <summary>
        /// Column order is fixed: index 0 preview, 1 file name, 2 description, 3 size, 4 modified
        /// date. OnPaint and the width-saving code in RefreshTable address columns by these
        /// indexes.
        /// </summary>
        private List<FAColumn> mColumns;
		/// <summary>
		/// Replaced on every RefreshTable; after the sort each row's Index equals its position in
		/// this list, which the shift-range loop in SelectRow relies on.
		/// </summary>
		private List<FARow> mRows;
		/// <summary>
		/// Column whose width follows a left-button drag; set in OnMouseDown when the press lands
		/// on a resize handle, cleared on every press and release.
		/// </summary>
		private FAColumn mSizingColumn;
        /// <summary>
        /// Last pointer position in client coordinates; hit tests add the scroll bar values to turn
        /// it into table coordinates.
        /// </summary>
        private BBPoint mMouseLocation;
		/// <summary>
		/// Press position, used to tell a click (under 5 pixels of travel) from a drag; reset to
		/// empty on mouse up.
		/// </summary>
		private BBPoint mMouseDownLocation;
		private Font mTitleFont;
        private Font mButtonFont;
		private Font mTextFont;
		/// <summary>
		/// Modifier state kept by OnKeyDown and OnKeyUp, because the mouse handlers read it when
		/// changing the selection.
		/// </summary>
		private bool mShiftPressed;
        private bool mControlPressed;
		/// <summary>
		/// Anchor row index for Shift range selection; -1 means no anchor.
		/// </summary>
		private int mSelectFromIndex;
		/// <summary>
		/// Keeps UpdateProportion from starting a second thumbnail thread; cleared in that thread's
		/// finally block.
		/// </summary>
		private bool mGeneratingThumbnails;
        private bool mShowThumbnails;
        /// <summary>
        /// True between the OnDocSave and OnDocSaved events; while set, OnPaint skips the document
        /// details and rows, and the thumbnail loop stops.
        /// </summary>
        private bool mSaving;
        /// <summary>
        /// True from AddFilesPreProcess until the finally block of AddFilesStart; every add entry
        /// point checks it so a second add cannot start.
        /// </summary>
        private bool mAddingFiles;
        /// <summary>
        /// Checked between items by the add loops; set by cancel, by closing the dialog or by an
        /// error, and read afterwards to choose rollback or commit.
        /// </summary>
        private bool mAddFilesCancelled;
        /// <summary>
        /// Progress is shown as mAddFilesDone divided by mAddFilesTotal, with the total counted
        /// before the dialog opens.
        /// </summary>
        private int mAddFilesTotal;
        private int mAddFilesDone;
        private Mirilix.Framework.Dialogs.DialogProgress mProgressDialog;
        /// <summary>
        /// Inputs for AddFilesStart, set by an AddFilesPreProcess overload just before the modal
        /// dialog opens and cleared after it closes. AddFilesStart checks the file names first,
        /// then the document-management documents, and otherwise adds the folder.
        /// </summary>
        private string[] mAddFileNames;
        private List<ADMSDocument> mAddDMSDocuments;
        private PackageFolder mAddFolderParent;
        private string mAddFolderPath;
		/// <summary>
		/// Client point of the last middle-button event; each pan move scrolls by the difference
		/// from it, then stores the new point.
		/// </summary>
		private Point mPanLocation;

		/// <summary>
		/// The document must be non-null with a catalog, since the root folder is read from it at
		/// once. Fonts are made before InitTable because RefreshTable measures button text with
		/// them. In reader mode the editing menu items are hidden.
		/// </summary>
		public PDFPackagePanel(DradeZa.Document pDocument, bool pShowThumbnails = true)
		{
            InitializeComponent();
            vScrollBar.Width = SystemInformation.VerticalScrollBarWidth;
            hScrollBar.Height = SystemInformation.HorizontalScrollBarHeight;
			InitControl();
			mDocument = pDocument;
			mGeneratingThumbnails = false;
            mShowThumbnails = pShowThumbnails;
			mSizingColumn = null;
			mCurrentFolder = mDocument.DocCatalog.PackageFolderRoot; 
			mTitleFont = new System.Drawing.Font(Font.FontFamily, 18.0f, FontStyle.Bold);
            mButtonFont = new System.Drawing.Font(Font.FontFamily, 10.0f, FontStyle.Regular);
			mTextFont = new System.Drawing.Font(Font.FontFamily, 9.0f, FontStyle.Regular);
			InitTable();
			// Opaque means no separate background paint, since OnPaint starts by clearing the
			// whole surface itself.
			this.SetStyle(ControlStyles.Opaque, true);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.PDFPackagePanel_MouseWheel);
			contextMenuStrip.Renderer = ColorUtil.BB_RENDERER;
			ColorUtil.UpdateContextMenu(contextMenuStrip);
			if(Redline.Core != null)
			{
				// These subscriptions are removed again in Dispose.
				Redline.Core.Documents.OnDocSave += new HandlerDocument(this.Documents_OnDocSave);
				Redline.Core.Documents.OnDocSaved += new HandlerDocument(this.Documents_OnDocSaved);
				Redline.Core.OnColorUpdate += new Handler(this.RefreshDisplay);
				if (Redline.Core.Container.Reader)
				{
					addFilesToolStripMenuItem.Visible = false;
					addExistingFolderToolStripMenuItem.Visible = false;
					createNewFolderToolStripMenuItem.Visible = false;
					deleteToolStripMenuItem.Visible = false;
					toolStripSeparator1.Visible = false;
				}
			}
		}

		/// <summary>
		/// Releases the three fonts created in the constructor.
		/// </summary>
		~PDFPackagePanel()
		{
            mTitleFont.Dispose();
            mButtonFont.Dispose();
			mTextFont.Dispose();
		}

		#region Methods
		/// <summary>
		/// Acts only on saves of this document or of a document whose parent package is this one.
		/// It looks the current folder up again under the root and rebuilds the table. mSaving is
		/// cleared after every saved event, whichever document it was for.
		/// </summary>
		private void Documents_OnDocSaved(DradeZa.Document pDocument)
		{
			if(pDocument != null)
			{
				if(pDocument == mDocument || (pDocument.ParentPackageDocument != null && pDocument.ParentPackageDocument.PackageDoc == mDocument))
				{
					if(mDocument.DocCatalog.PackageFolderRoot != null)
					{
						mCurrentFolder = mDocument.DocCatalog.PackageFolderRoot.GetFolder(mCurrentFolder);
					}
					else
					{
						mCurrentFolder = mDocument.DocCatalog.PackageFolderRoot;
					}
					RefreshTable(true);
				}
			}
			mSaving = false;
		}

		/// <summary>
		/// Raised for any document's save, so drawing and thumbnail work pause even for saves of
		/// unrelated documents.
		/// </summary>
		private void Documents_OnDocSave(DradeZa.Document pDocument)
		{
			mSaving = true;
		}

		/// <summary>
		/// Runs on the core's colour-update event and re-applies the theme colours to the context
		/// menu.
		/// </summary>
		private void RefreshDisplay()
		{
			ColorUtil.UpdateContextMenu(contextMenuStrip);
		}

		/// <summary>
		/// Clears the modifier flags and the shift anchor, so the next click starts a new
		/// selection.
		/// </summary>
		private void InitControl()
		{
			mControlPressed = false;
			mShiftPressed = false;
            mSelectFromIndex = -1;
        }

		/// <summary>
		/// Builds the five columns with widths read from preferences and multiplied by the hi-res
		/// scale factor; a stored 100 at factor 1.5 gives 150 pixels. The saved row size is applied
		/// through column 0, then the layout is built without painting and thumbnail generation
		/// starts. Exceptions are reported, not thrown.
		/// </summary>
		private void InitTable()
		{
			try
			{
                mColumns = new List<FAColumn>();
				mColumns.Add(new FAColumn("", (int)(APreferences.Keg.PackageColumn0Width * FormsUtil.ScaleFactorHiRes), FAColumnSort.none, false, false, false));
				mColumns.Add(new FAColumn(Resources.StrFileName, (int)(APreferences.Keg.PackageColumn1Width * FormsUtil.ScaleFactorHiRes), FAColumnSort.filename, true, true, false));
				mColumns.Add(new FAColumn(Resources.StrDescription, (int)(APreferences.Keg.PackageColumn2Width * FormsUtil.ScaleFactorHiRes), FAColumnSort.description, true, true, false));
                mColumns.Add(new FAColumn(Resources.StrSize, (int)(APreferences.Keg.PackageColumn3Width * FormsUtil.ScaleFactorHiRes), FAColumnSort.size, true, true, true));
				mColumns.Add(new FAColumn(Resources.StrModified, (int)(APreferences.Keg.PackageColumn4Width * FormsUtil.ScaleFactorHiRes), FAColumnSort.modified, true, true, true));
				FAColumn.SetSize((FAColumn.RowSizeEnum)APreferences.Keg.PackageRowSize, mColumns[0]);

				RefreshTable(false);

				UpdateProportion();
            }
            catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Recreates the header buttons and path buttons, places the columns, sets up the scroll
		/// bars, saves the column widths and rebuilds the rows while keeping their selection. It
		/// returns at once without a document or catalog. Only when pRefreshDisplay is true does it
		/// repaint straight away.
		/// </summary>
		internal void RefreshTable(bool pRefreshDisplay)
		{
			try
			{
				if(mDocument == null || mDocument.DocCatalog == null) { return; }
				int aStart = 0;
				List<FileAttachment> aFileAttachments = null;
				// This Graphics object is used only to measure button text and is disposed once
				// the buttons exist.
				Graphics aGraphics = this.CreateGraphics();
				bool aCanWrite = mDocument.DocSecurityFlags.CanEdit;
				bool aIsReader = false;
				if (Redline.Core != null)
				{
					aIsReader = Redline.Core.Container.Reader;
				}
				aFileAttachments = mDocument.DocCatalog.FileAttachments;

				// Open All is visible only when the catalog has top-level attachments. The buttons
				// are laid out left to right with a 6-pixel scaled gap, each starting at the
				// previous one's Right.
				mOpenAllButton = new PanelButton(aGraphics, mButtonFont, Resources.StrOpenAll, FormsUtil.ScaleUIHiRes(350), FormsUtil.ScaleUIHiRes(99), Resources.open_all, false, true);
				mOpenAllButton.Visible = aFileAttachments != null && aFileAttachments.Count > 0;
                mAddFilesButton = new PanelButton(aGraphics, mButtonFont, Resources.StrAddFiles, mOpenAllButton.Right + FormsUtil.ScaleUIHiRes(6), FormsUtil.ScaleUIHiRes(99), Resources.plus, false, true);
                mAddFilesButton.Visible = !aIsReader;
                mAddFilesButton.Enabled = aCanWrite;
				mAddFolderButton = new PanelButton(aGraphics, mButtonFont, Resources.StrAddFolder, mAddFilesButton.Right + FormsUtil.ScaleUIHiRes(6), FormsUtil.ScaleUIHiRes(99), Resources.add_folder, false, true);
				mAddFolderButton.Visible = !aIsReader;
                mAddFolderButton.Enabled = aCanWrite;
				mNewFolderButton = new PanelButton(aGraphics, mButtonFont, Resources.StrNewFolder, mAddFolderButton.Right + FormsUtil.ScaleUIHiRes(6), FormsUtil.ScaleUIHiRes(99), Resources.file_access_new_folder, false, true);
				mNewFolderButton.Visible = !aIsReader;
                mNewFolderButton.Enabled = aCanWrite;

				if (mCurrentFolder != null)
				{
					// A path such as "Root\Docs\Specs" gives three buttons; each starts 5 pixels
					// after the previous one ends, and only the last is made non-selectable.
					String[] names = mCurrentFolder.FolderPath.Split('\\');
					mPathButtons = new PanelButton[names.Length];
					aStart = FAColumn.SortBarHeight;
					for (int i = 0; i < names.Length; ++i)
					{
						mPathButtons[i] = new PanelButton(aGraphics, mButtonFont, names[i], aStart, FormsUtil.ScaleUIHiRes(150), null, false, i != names.Length - 1);
						aStart += 5 + mPathButtons[i].Width;
					}
				}
				aGraphics.Dispose();

				// Cleared so the branch below can fill it from the current folder or the catalog.
				aFileAttachments = null;
				
				// pTotalHeight adds up each column width plus a 2-pixel gap. Widths 40, 200, 150,
				// 80 and 120 give 600, which becomes the row width and the table rectangle's
				// width.
				int pTotalHeight = 0;
				aStart = FAColumn.SortBarHeight;
				if(mColumns != null)
				{
					foreach(FAColumn aColumn in mColumns)
					{
						aColumn.SetLocationInternal(aStart);
						aStart += aColumn.Width + 2;
						pTotalHeight += aColumn.Width + 2;
					}
                    vScrollBar.Location = new Point(Width - vScrollBar.Width, 0);
                    aStart += 10 + vScrollBar.Width;
                    // A horizontal bar is needed when the last column's right edge, plus 10 pixels
                    // and the vertical bar's width, passes the control width. The vertical bar is
                    // then shortened so the two bars do not overlap.
                    if (aStart > this.Width)
					{
                        vScrollBar.Height = Height - hScrollBar.Height;
                        hScrollBar.Location = new Point(0, Height - hScrollBar.Height);
                        hScrollBar.Width = this.Width - vScrollBar.Width;
                        hScrollBar.Visible = true;
                        hScrollBar.Maximum = aStart;
                        hScrollBar.LargeChange = this.Width - vScrollBar.Width;
                        hScrollBar.SmallChange = FormsUtil.ScaleUIHiRes(20);
					}
					else
                    {
                        vScrollBar.Height = this.Height;
						hScrollBar.Visible = false;
						hScrollBar.Maximum = this.Width;
						hScrollBar.LargeChange = this.Width;
						hScrollBar.SmallChange = FormsUtil.ScaleUIHiRes(20);
					}
                    // Widths are divided back by the scale factor and truncated, so a 151-pixel
                    // column at factor 1.5 is stored as 100.
                    APreferences.Keg.PackageColumn0Width = (int)(mColumns[0].Width / FormsUtil.ScaleFactorHiRes);
                    APreferences.Keg.PackageColumn1Width = (int)(mColumns[1].Width / FormsUtil.ScaleFactorHiRes);
                    APreferences.Keg.PackageColumn2Width = (int)(mColumns[2].Width / FormsUtil.ScaleFactorHiRes);
                    APreferences.Keg.PackageColumn3Width = (int)(mColumns[3].Width / FormsUtil.ScaleFactorHiRes);
                    APreferences.Keg.PackageColumn4Width = (int)(mColumns[4].Width / FormsUtil.ScaleFactorHiRes);
                }
				// The old rows' selection is kept by object identity, so an attachment or folder
				// that is still present stays selected after the rebuild.
				HashSet<FileAttachment> aSelectedFiles = new HashSet<FileAttachment>();
				HashSet<PackageFolder> aSelectedFolders = new HashSet<PackageFolder>();
				if (mRows != null)
				{
					foreach (FARow aRow in mRows)
					{
						if (aRow.Selected)
						{
							if (aRow.IsFileAttachment)
							{
								aSelectedFiles.Add(aRow.FileAttachment);
							}
							else
                            {
                                aSelectedFolders.Add(aRow.PackageFolder);
							}
						}
					}
				}
				// Subfolders are added first, then attachments, and the whole list is then sorted
				// by the active column's comparison.
				mRows = new List<FARow>();
				if (mCurrentFolder != null)
				{
					List<PackageFolder> aSubFolders = mCurrentFolder.SubFolders;
					if (aSubFolders != null)
					{
						foreach (PackageFolder aFolder in aSubFolders)
						{
							FARow aRow = new FARow(aFolder);
							aRow.Selected = aSelectedFolders.Contains(aFolder);
							mRows.Add(aRow);
						}
					}
					aFileAttachments = mCurrentFolder.FileAttachments;
				}
				else
				{
					aFileAttachments = mDocument.DocCatalog.FileAttachments;
				}
				if (aFileAttachments != null)
				{
					foreach (FileAttachment aFile in aFileAttachments)
					{
						FARow aRow = new FARow(aFile);
						aRow.Selected = aSelectedFiles.Contains(aFile);
						mRows.Add(aRow);
					}
				}
				if (mRows != null)
				{
					mRows.Sort(FAColumn.Compare);
					int aIndex = 0;
					foreach (FARow pRow in mRows)
					{
						// Indexes follow the sorted order, so a row's Index equals its position in
						// mRows.
						pRow.SetIndex(aIndex++, pTotalHeight);
					}
				}
				// Height is the title height plus one RowHeight per row plus 20 scaled pixels; the
				// X and Y start 10 scaled pixels before the table.
				mTableRectangle = new BBRectangle(FAColumn.SortBarHeight - FormsUtil.ScaleUIHiRes(10), FAColumn.TitleBarY - FormsUtil.ScaleUIHiRes(10), pTotalHeight + FormsUtil.ScaleUIHiRes(20), FAColumn.TitleHeight + (mRows != null ? mRows.Count : 0) * FAColumn.RowHeight + FormsUtil.ScaleUIHiRes(20));
				if(pRefreshDisplay)
				{
					this.Refresh();
				}
			}
			catch(Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// With more than one row selected, OpenRow is told so, and folders are then skipped while
		/// files still open.
		/// </summary>
		public void OpenRows()
		{
			List<FARow> aSelectedRows = this.SelectedItems;
			bool aMultiple = this.SelectedItems.Count > 1;
			foreach (FARow pRow in aSelectedRows )
			{
				this.OpenRow(pRow, aMultiple);
			}
		}

		/// <summary>
		/// Saves each selected file attachment through one extract dialog; folder rows are skipped.
		/// </summary>
		public void SaveFileAttachments()
		{
			List<FARow> aRows = this.SelectedItems;
			if (aRows != null && aRows.Count >= 1)
			{
				DialogFileExtract aDialogSave = new DialogFileExtract();
				bool isShowed = false;
				foreach (FARow aRow in aRows)
				{
					if (aRow.IsFileAttachment)
					{
						FileAttachment aFileAttach = aRow.FileAttachment;
						aDialogSave.SetFileAttachment(aFileAttach);
						// The warning is shown only for the first non-PDF file (the extension test
						// ignores case) and can be suppressed with the "don't ask again" key. If
						// it is not answered with OK, the loop stops before that file, though
						// earlier PDFs were already saved.
						if (!isShowed && String.Compare(Path.GetExtension(aFileAttach.FileName), ".pdf", true) != 0)
						{
							isShowed = Redline.Core.DialogShowAgainManager.ShowDialog(Dialogs.DialogQuestion.DialogQuestionEnum.OK_Cancel, Dialogs.DialogMessage.DialogMessageEnum.Warn, Resources.WarnStartOnlyOpenTrustedSourceFiles, KEY_OPEN_FILE_ATTACH_MSG) == System.Windows.Forms.DialogResult.OK ? true : false;
							if (!isShowed)
							{
								break;
							}
						}
						aDialogSave.SaveFile();
					}
				}
			}
		}

		/// <summary>
		/// Counts the files directly in pPath, plus, when recursive, those in every subdirectory; a
		/// folder with 3 files and a subfolder of 2 gives 5. An exception at any level is reported
		/// and that call returns 0, so the parent total just lacks that subtree.
		/// </summary>
		private int GetTotalCountOfFiles(string pPath, bool pRecursive)
		{
			try
			{
				int aTotal = 0;
				if (pRecursive)
				{
					string[] aDirs = Directory.GetDirectories(pPath);
					foreach (string aDir in aDirs)
					{
						aTotal += GetTotalCountOfFiles(aDir, pRecursive);
					}
				}
				string[] aFiles = Directory.GetFiles(pPath);
				aTotal += aFiles.Length;
				return aTotal;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return 0;
		}

		/// <summary>
		/// Each existing file counts 1 and each directory counts its recursive file total; paths
		/// that are neither count 0. A file plus a directory holding 5 files gives 6.
		/// </summary>
		private int GetTotalCountOfFilesFromFolders(String[] pFolders)
		{
			int aTotal = 0;
			if (pFolders != null && pFolders.Length > 0)
			{
				foreach (String pFolder in pFolders)
				{
					if (File.Exists(pFolder))
					{
						aTotal += 1;
					}
					else if (Directory.Exists(pFolder))
					{
						aTotal += GetTotalCountOfFiles(pFolder, true);
					}
				}
			}
			return aTotal;
		}

		/// <summary>
		/// Each overload stores its own inputs and clears the others before calling the core
		/// overload, so AddFilesStart picks the right source.
		/// </summary>
		private void AddFilesPreProcess(int pNumberOfFiles, string[] pInitialFileNames)
		{
			if(!mAddingFiles)
			{
				mAddFileNames = pInitialFileNames;
				mAddFolderParent = null;
				mAddFolderPath = null;
				AddFilesPreProcess(pNumberOfFiles);
				mAddFileNames = null;
			}
		}

		private void AddFilesPreProcess(List<ADMSDocument> pInitialFiles)
		{
			if (!mAddingFiles)
			{
				mAddDMSDocuments = pInitialFiles;
				mAddFolderParent = null;
				mAddFolderPath = null;
				AddFilesPreProcess(pInitialFiles.Count);
				mAddDMSDocuments = null;
			}
		}

		private void AddFilesPreProcess(int pNumberOfFiles, PackageFolder pFolder, string pPath)
		{
			if (!mAddingFiles)
			{
				mAddFileNames = null;
				mAddFolderParent = pFolder;
				mAddFolderPath = pPath;
				AddFilesPreProcess(pNumberOfFiles);
				mAddFolderParent = null;
				mAddFolderPath = null;
			}
		}

		/// <summary>
		/// Resets the progress state and opens a progress dialog that cannot be aborted, wired to
		/// the start, cancel and close callbacks. ShowDialog is modal, so the caller clears its
		/// input fields only after the dialog has closed.
		/// </summary>
		private void AddFilesPreProcess(int pNumberOfFiles)
		{
			if (!mAddingFiles)
			{
				mAddFilesCancelled = false;
				mAddingFiles = true;
				mAddFilesDone = 0;
				mAddFilesTotal = pNumberOfFiles;
				mProgressDialog = new DialogProgress();
				mProgressDialog.Abortable = false;
				mProgressDialog.Message = Resources.StrAddingFiles;
				mProgressDialog.OnProgressProcess += new DialogProgress.ProgressProcess(this.AddFilesStart);
				mProgressDialog.OnProgressCancel += new DialogProgress.ProgressProcess(this.AddFilesCancel);
				mProgressDialog.OnProgressClose += new DialogProgress.ProgressProcess(this.AddFilesClose);
				mProgressDialog.ShowDialog(this);
			}
		}
	
		/// <summary>
		/// Sends the work to the add routine matching the stored inputs. The finally block
		/// refreshes the table and the core display through Invoke on the control's thread and
		/// clears mAddingFiles, even when the add throws.
		/// </summary>
		private void AddFilesStart(Mirilix.Framework.Dialogs.DialogProgress sender)
		{
			try
			{
				if (mAddFileNames != null)
                {
					AddFilesFromFileNames(mAddFileNames);
				}
				else if(mAddDMSDocuments != null)
				{
					AddFilesFromDMS(mAddDMSDocuments);
				}
                else
                {
					AddExistingFolderPerformAction(mAddFolderParent, mAddFolderPath);
                }

			}
			finally
			{
				Invoke(new RefreshTableHandler(RefreshTable), new object[] { true });
				if(Redline.Core != null)
				{
					Invoke(new Handler(Redline.Core.RefreshDisplay));
				}
				mAddingFiles = false;
			}
		}

		/// <summary>
		/// Unhooks this panel's handlers from the dialog, then marks the add as cancelled, so any
		/// add loop still running stops at its next check.
		/// </summary>
		private void AddFilesClose(Mirilix.Framework.Dialogs.DialogProgress sender)
		{
			if (sender != null)
			{
				sender.OnProgressProcess -= new DialogProgress.ProgressProcess(this.AddFilesStart);
				sender.OnProgressCancel -= new DialogProgress.ProgressProcess(this.AddFilesCancel);
				sender.OnProgressClose -= new DialogProgress.ProgressProcess(this.AddFilesClose);
			}
			mAddFilesDone = 0;
			mAddFilesTotal = 1;
            mAddFilesCancelled = true;
		}

		/// <summary>
		/// Resetting the counters to 0 of 1 keeps the progress division from using the old total;
		/// the cancelled flag stops the loops.
		/// </summary>
		private void AddFilesCancel(Mirilix.Framework.Dialogs.DialogProgress sender)
		{
			mAddFilesDone = 0;
			mAddFilesTotal = 1;
            mAddFilesCancelled = true;
		}

		/// <summary>
		/// BeginInvoke posts the call and returns at once; called with no arguments, pFiles is an
		/// empty array, so the file-picking dialogs run.
		/// </summary>
		public void AddFileAttachments(params string[] pFiles)
		{
            BeginInvoke(new HandlerStringArray(this.AddFileAttachmentsDo), new object[] { pFiles });
		}

        /// <summary>
        /// Paths given by the caller go straight to the add. Otherwise the document-management open
        /// dialog runs: OK with documents adds them, Retry falls back to the standard file dialog,
        /// and any other result ends the call.
        /// </summary>
        private void AddFileAttachmentsDo(string[] pFiles)
        {
			if (pFiles != null && pFiles.Length > 0)
			{
				if (!mAddingFiles && pFiles != null)
				{
					AddFilesPreProcess(GetTotalCountOfFilesFromFolders(pFiles), pFiles);
				}
				return;
			}

			List<ADMSDocument> aFilesOpened;
			DialogResult aOperation = Redline.Core.DMSManager.OpenFilesDialog(APreferences.Keg.InitialOpenDirectory, true, true , false, false, DMSFileFilterType.PDF , out aFilesOpened, "");
			switch (aOperation)
			{
			case DialogResult.OK:
				if (aFilesOpened != null && aFilesOpened.Count > 0)
				{
					if (!mAddingFiles)
					{
						AddFilesPreProcess(aFilesOpened);
					}
					return;
				}
				return;
			case DialogResult.Retry:
                break;
			default:
                return;
			}

			// Standard multi-select dialog; the edition decides which filter list is used.
			OpenFileDialog aOpenFileDialog = new OpenFileDialog();
			aOpenFileDialog.Title = Resources.StrSelectFilesToAttach;
			aOpenFileDialog.Multiselect = true;
			aOpenFileDialog.FileName = "";
			switch (Redline.Edition)
			{
				default:
					aOpenFileDialog.Filter = Resources.StrFilterOpenFiles;
					break;
				case Mirilix.Core.Registration.EditionEnum.CAD:
				case Mirilix.Core.Registration.EditionEnum.EDGE:
				case Mirilix.Core.Registration.EditionEnum.RLXTREME:
					aOpenFileDialog.Filter = Resources.StrFilterOpenFilesCAD;
					break;
			}
			// FilterIndex is 1-based, so this picks the fourth entry of the chosen filter string.
			aOpenFileDialog.FilterIndex = 4;

			if (aOpenFileDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
			{
                pFiles = aOpenFileDialog.FileNames;
                if (!mAddingFiles && pFiles != null)
                {
                    AddFilesPreProcess(GetTotalCountOfFilesFromFolders(pFiles), pFiles);
                }
            }
		}

		/// <summary>
		/// Runs the add inside one transaction. On cancel or error it deletes every attachment and
		/// folder the inner call created, then cancels the transaction; otherwise it commits.
		/// </summary>
		internal void AddFilesFromFileNames(string[] pFiles)
		{
			if (pFiles == null || pFiles.Length == 0)
			{
				return;
			}

			List<FileAttachment> aFileAttachments = new List<FileAttachment>();
			List<PackageFolder> aFolders = new List<PackageFolder>();
			
			try
			{
				mDocument.TransactionStart(Resources.StrAddFileAttachment, DocTransRebuildEnum.none);
				// The inner call adds each created item to these lists, which makes the rollback
				// below possible.
				AddFilesFromFileNames(pFiles, aFileAttachments, aFolders);
				if (mAddFilesCancelled)
				{
					foreach (FileAttachment aFileAttachment in aFileAttachments)
					{
						mDocument.DocCatalog.DeleteFileAttachment(aFileAttachment);
					}
					foreach (PackageFolder aFolder in aFolders)
					{
						aFolder.DeleteFolder();
					}
					mDocument.TransactionCancelInvoke(this.GetInvoker(), true);
				}
				else
				{
					mDocument.TransactionEnd();
				}
			}
			catch (Exception e)
			{
				// The flag is set here too, so code that checks it after an error sees the add as
				// cancelled.
				mAddFilesCancelled = true;
				PDFUtil.Report.Err(e);
				Redline.Core.DoErrorMessage(e.Message);
				foreach (FileAttachment aFileAttachment in aFileAttachments)
				{
					mDocument.DocCatalog.DeleteFileAttachment(aFileAttachment);
				}
				foreach (PackageFolder aFolder in aFolders)
				{
					aFolder.DeleteFolder();
				}
				mDocument.TransactionCancelInvoke(this.GetInvoker(), true);
			}
		}

		internal void AddFilesFromDMS(List<ADMSDocument> pInitialFiles)
		{
			if (pInitialFiles == null || pInitialFiles.Count == 0)
			{
				return;
			}

			List<FileAttachment> aFileAttachments = new List<FileAttachment>();
			List<PackageFolder> aFolders = new List<PackageFolder>();

			try
			{
				mDocument.TransactionStart(Resources.StrAddFileAttachment, DocTransRebuildEnum.none);
				AddFilesFromDMS(pInitialFiles, aFileAttachments, aFolders);
				if (mAddFilesCancelled)
				{
					foreach (FileAttachment aFileAttachment in aFileAttachments)
					{
						mDocument.DocCatalog.DeleteFileAttachment(aFileAttachment);
					}
					foreach (PackageFolder aFolder in aFolders)
					{
						aFolder.DeleteFolder();
					}
					mDocument.TransactionCancelInvoke(this.GetInvoker(), true);
				}
				else
				{
					mDocument.TransactionEnd();
				}
			}
			catch (Exception e)
			{
				mAddFilesCancelled = true;
				PDFUtil.Report.Err(e);
				Redline.Core.DoErrorMessage(e.Message);
				foreach (FileAttachment aFileAttachment in aFileAttachments)
				{
					mDocument.DocCatalog.DeleteFileAttachment(aFileAttachment);
				}
				foreach (PackageFolder aFolder in aFolders)
				{
					aFolder.DeleteFolder();
				}
				mDocument.TransactionCancelInvoke(this.GetInvoker(), true);
			}
		}

		/// <summary>
		/// Adds each path: an existing file becomes an attachment of the current folder, or of the
		/// catalog when there is none, and a directory becomes a subfolder tree built by AddFolder.
		/// The table refreshes after every item.
		/// </summary>
		internal void AddFilesFromFileNames(string[] pFiles, List<FileAttachment> pFileAttachments, List<PackageFolder> pFolders)
		{
			if (pFiles == null || pFiles.Length == 0)
			{
				return;
			}
			foreach (string aFileName in pFiles)
			{
				FileAttachment aFile = null;
				// Checked before each item; items already added stay in the lists so the caller
				// can roll them back.
				if(mAddFilesCancelled) { return; }
				if (File.Exists(aFileName))
				{
					if (mCurrentFolder != null)
					{
						aFile = mCurrentFolder.AddFileAtachment(aFileName);
					}
					else
					{
						aFile = mDocument.DocCatalog.AddFileAttachment(aFileName);
					}
				}
				else if(Directory.Exists(aFileName))
				{
					// The new folder goes to pFolders and every attachment inside it goes to
					// pFileAttachments.
					pFolders.Add(AddFolder(mCurrentFolder, aFileName, pFileAttachments));
				}
				if (aFile != null)
				{
					pFileAttachments.Add(aFile);
				}
				// Invoke runs the refresh on the control's thread and waits for it before the next
				// item.
				this.Invoke(new RefreshTableHandler(RefreshTable), new object[] { true });
				if (mProgressDialog != null && File.Exists(aFileName))
				{
					// Progress counts each top-level file as one step. A directory path instead
					// advances the counter once per file it contains inside AddFolder, matching
					// the recursive total from GetTotalCountOfFilesFromFolders.
					mProgressDialog.Progress = (float)(++mAddFilesDone) / (float)mAddFilesTotal;
				}
			}
		}

		/// <summary>
		/// Like the file-name loop, but it reads each document's local file. A format error is
		/// reported for that document only and the loop goes on; other exceptions reach the
		/// caller's rollback.
		/// </summary>
		internal void AddFilesFromDMS(List<ADMSDocument> pFiles, List<FileAttachment> pFileAttachments, List<PackageFolder> pFolders)
		{
			if (pFiles == null || pFiles.Count == 0)
			{
				return;
			}
			foreach (ADMSDocument aFileName in pFiles)
			{
				FileAttachment aFile = null;
				if (mAddFilesCancelled) { break; }
				try
				{
					// UndoCheckOut runs before the local file is read, whether or not that file
					// exists.
					aFileName.UndoCheckOut();
					if (File.Exists(aFileName.LocalFileName))
					{
						if (mCurrentFolder != null)
						{
							aFile = mCurrentFolder.AddFileAtachment(aFileName.LocalFileName);
						}
						else
						{
							aFile = mDocument.DocCatalog.AddFileAttachment(aFileName.LocalFileName);
						}
					}
					if (aFile != null)
					{
						pFileAttachments.Add(aFile);
					}
					this.Invoke(new RefreshTableHandler(RefreshTable), new object[] { true });
					if (mProgressDialog != null)
					{
						mProgressDialog.Progress = (float)(++mAddFilesDone) / (float)mAddFilesTotal;
					}
				}
				catch (PDFFileFormateException pPDFFileFormateException)
				{
					PDFUtil.Report.Err(pPDFFileFormateException);
					Redline.Core.DoErrorMessage(pPDFFileFormateException.Message);
				}
			}
		}

        /// <summary>
        /// The progress total counts the folder's files recursively, which matches the steps
        /// AddFolder takes.
        /// </summary>
        private void AddExistingFolderPreProcess(PackageFolder pFolder, string pPath)
        {
            if (!mAddingFiles)
            {
                AddFilesPreProcess(GetTotalCountOfFiles(pPath, true), pFolder, pPath);
            }
        }

		/// <summary>
		/// Adds the folder tree in a transaction; on cancel or error it deletes the top folder it
		/// created and cancels the transaction.
		/// </summary>
		private void AddExistingFolderPerformAction(PackageFolder pFolder, string pPath)
		{
			PackageFolder aCreatedFolder = null;
			List<FileAttachment> aFileAttachments = new List<FileAttachment>();
			try
			{
				mDocument.TransactionStart(Resources.StrAddFileAttachment, DocTransRebuildEnum.none);
				aCreatedFolder = AddFolder(pFolder, pPath, aFileAttachments);
				if (mAddFilesCancelled)
				{
					aCreatedFolder.DeleteFolder();
					mDocument.TransactionCancelInvoke(this.GetInvoker(), true);
				}
				else
				{
					mDocument.TransactionEnd();
				}
			}
			catch (Exception e)
			{
				mAddFilesCancelled = true;
				PDFUtil.Report.Err(e);
				Redline.Core.DoErrorMessage(e.Message);
				// Null when AddFolder threw before the folder was created.
				if (aCreatedFolder != null)
				{
					aCreatedFolder.DeleteFolder();
				}
				mDocument.TransactionCancelInvoke(this.GetInvoker(), true);
			}
		}

		/// <summary>
		/// Creates a subfolder named after the path's last segment, adds its files, then does the
		/// same for each subdirectory unless the add was cancelled. It returns the new folder even
		/// when filled only in part.
		/// </summary>
		private PackageFolder AddFolder(PackageFolder pParentFolder, string pPath, List<FileAttachment> pFileAttachments)
		{
			string aFolderName = Path.GetFileName(pPath);
			PackageFolder aNewFolder = pParentFolder.AddSubFolder(aFolderName);
			string[] aFilesPaths = Directory.GetFiles(pPath);
			foreach (string aFile in aFilesPaths)
			{
				if(mAddFilesCancelled) { break; }
				// thumbs.db is skipped whatever its case, but the progress still advances for it,
				// since the recursive count includes it.
				if (Path.GetFileName(aFile).ToLower() != "thumbs.db")
				{
					FileAttachment aNewFile = aNewFolder.AddFileAtachment(aFile);
					if (aNewFile != null)
					{
						pFileAttachments.Add(aNewFile);
					}
				}
				if (mProgressDialog != null)
				{
					mProgressDialog.Progress = (float)(++mAddFilesDone) / (float)mAddFilesTotal;
				}
			}
			if(!mAddFilesCancelled)
			{
				string[] aFolders = Directory.GetDirectories(pPath);
				foreach (string aFolder in aFolders)
				{
					if (mAddFilesCancelled) { break; }
					AddFolder(aNewFolder, aFolder, pFileAttachments);
				}
			}
			return aNewFolder;
		}
			
		/// <summary>
		/// Lets the user pick a directory and adds it under the current folder, unless a subfolder
		/// with the same name already exists there.
		/// </summary>
		public void AddExistingFolder()
		{
			if (mCurrentFolder != null)
			{
				Mirilix.Utilities.GUI.BBFolderBrowserDialog aFolderBrowser = new Mirilix.Utilities.GUI.BBFolderBrowserDialog();
				if (aFolderBrowser.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
				{
					List<PackageFolder> aSubFolders = mCurrentFolder.SubFolders;
					List<string> aCurrentFolderNames = new List<string>();
					foreach (PackageFolder aSubFolder in aSubFolders)
					{
						aCurrentFolderNames.Add(aSubFolder.Name);
					}

					string aFolderPath = aFolderBrowser.SelectedPath;
					string aFolderName = Path.GetFileName(aFolderPath);
					// List.Contains compares names exactly, so "Specs" and "specs" count as
					// different names.
					if (aCurrentFolderNames.Contains(aFolderName))
					{
						DialogMessage aDialogError = new DialogMessage(DialogMessage.DialogMessageEnum.Err, String.Format(Resources.StrAlreadyExists, aFolderName));
						aDialogError.ShowDialog(Redline.Core.ParentWindow);
						return;
					}
					AddExistingFolderPreProcess(mCurrentFolder, aFolderPath);
				}
			}
		}

		/// <summary>
		/// Adds the given path straight away, with no check for a subfolder of the same name.
		/// </summary>
		public void DoAddExistingFolder(string selectedPath)
		{
			if (mCurrentFolder != null)
			{
				AddExistingFolderPreProcess(mCurrentFolder, selectedPath);
			}
		}

		/// <summary>
		/// Passes the current subfolder names to the naming dialog, then adds the entered name
		/// under the current folder and refreshes.
		/// </summary>
		public void CreateNewFolder()
		{
			if (mCurrentFolder != null)
			{
				DialogSaveName aNameDialog = new DialogSaveName();
				List<PackageFolder> aSubFolders = mCurrentFolder.SubFolders;
				List<string> aCurrentFolderNames = new List<string>();
				foreach (PackageFolder aSubFolder in aSubFolders)
				{
					aCurrentFolderNames.Add(aSubFolder.Name);
				}
				aNameDialog.SetSaveSettingList(Resources.StrEnterNewFolderName, Resources.StrEnterNewFolderNameAs, aCurrentFolderNames, "", true, false);
				if (aNameDialog.ShowDialog(this) == DialogResult.OK)
				{
					mCurrentFolder.AddSubFolder(aNameDialog.SaveName);
					this.RefreshTable(true);
					Redline.Core.RefreshDisplay();
				}
			}
		}

		/// <summary>
		/// Needs edit permission and at least one selected row. After a Yes answer it deletes every
		/// selected attachment or folder in a single transaction, which is cancelled if any
		/// deletion throws.
		/// </summary>
		public void RemoveRows()
		{
			bool aCanWrite = mDocument != null && mDocument.DocSecurityFlags.CanEdit;
			if (aCanWrite)
			{
				List<FARow> aSelectedRows = this.SelectedItems;
				if (aSelectedRows != null && aSelectedRows.Count >= 1)
				{
					DialogQuestion aDialog = new DialogQuestion();
					// One row is named in quotes; several are shown as a count, as in "3" followed
					// by the items suffix.
					String itemList = (aSelectedRows.Count == 1) ? "'" + aSelectedRows[0].FileName + "'" : aSelectedRows.Count.ToString() + Resources.StrSpaceItems;
					String aQuestion = String.Format(Resources.StrAreYouSureYouWantToDelete, itemList);
					aDialog.SetupQuestion(Resources.StrDeleteSettings, aQuestion, DialogQuestion.DialogQuestionEnum.Yes_No);
					if (aDialog.ShowDialog(this) == DialogResult.Yes)
					{
						try
						{
							mDocument.TransactionStart(Resources.StrDeleteFileAttachments, DocTransRebuildEnum.none);
							// aSelectedRows is its own list, so rebuilding mRows with RefreshTable
							// inside this loop does not disturb the loop.
							foreach (FARow aSelectedRow in aSelectedRows)
							{
								if (aSelectedRow.IsFileAttachment)
								{
									mDocument.DocCatalog.DeleteFileAttachment(aSelectedRow.FileAttachment);
								}
								else if (aSelectedRow.IsPackageFolder)
								{
									aSelectedRow.PackageFolder.DeleteFolder();
								}
								this.RefreshTable(true);
							}
							mDocument.TransactionEnd();
						}
						catch (Exception e)
						{
							PDFUtil.Report.Err(e);
							mDocument.TransactionCancelInvoke(this.GetInvoker(), true);
						}
						// Runs whether the transaction ended or was cancelled, so the table always
						// shows the catalog's current state.
						this.RefreshTable(true);
						Redline.Core.RefreshDisplay();
					}
				}
			}
		}

		/// <summary>
		/// Marks every row selected and repaints; the shift anchor is left as it is.
		/// </summary>
		internal void MISelectAll()
		{
			if (mRows != null)
			{
				foreach (FARow pRow in mRows)
				{
					pRow.Selected = true;
				}
				Invalidate();
			}
		}

		internal void MIDeselectAll()
		{
			if (mRows != null)
			{
				foreach (FARow pRow in mRows)
				{
					pRow.Selected = false;
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Works only with exactly one row selected. After OK, only the values that changed are
		/// written, inside one transaction, for either an attachment or a folder.
		/// </summary>
		internal void MIProperties()
		{
			List<FARow> aRows = this.SelectedItems;
			if (aRows.Count == 1)
			{
				FARow aRow = aRows[0];
				DialogPackageProperties aDialogPackageProperties = new DialogPackageProperties();
				aDialogPackageProperties.SetFARow(mDocument, aRow);
				if (aDialogPackageProperties.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						mDocument.TransactionStart(Resources.StrFileAttachmentDescription, DocTransRebuildEnum.none);
						if (aRow.IsFileAttachment)
						{
							if (aRow.FileAttachment.Description != aDialogPackageProperties.Description)
							{
								aRow.FileAttachment.Description = aDialogPackageProperties.Description;
							}
							if (aRow.FileAttachment.FileName != aDialogPackageProperties.FileName)
							{
								aRow.FileAttachment.FileName = aDialogPackageProperties.FileName;
							}
						}
						else if (aRow.IsPackageFolder)
						{
							if (aRow.PackageFolder.Description != aDialogPackageProperties.Description)
							{
								aRow.PackageFolder.Description = aDialogPackageProperties.Description;
							}
							if (aRow.PackageFolder.Name != aDialogPackageProperties.FileName)
							{
								aRow.PackageFolder.Name = aDialogPackageProperties.FileName;
							}
						}
						mDocument.TransactionEnd();

					}
					catch (Exception e)
					{
						PDFUtil.Report.Err(e);
						mDocument.TransactionCancelInvoke(this.GetInvoker(), true);
					}
					this.RefreshTable(true);
					Redline.Core.RefreshDisplay();
				}
			}
		}

		/// <summary>
		/// Draws in table coordinates. Hover state updates first, then the title area (only near
		/// the top), path buttons, table background, headers and visible rows. At the end it resets
		/// the transform and fills the corner between the scroll bars.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				// Updates hover flags and the cursor, so the buttons draw their underline for the
				// current pointer position.
				HandleMouseMove();
				Point aOffNature = new Point(mMouseLocation.X + hScrollBar.Value, mMouseLocation.Y + vScrollBar.Value);
				int aWidthControl = this.Width;
				int aHeightControl = this.Height;
				// aDirty is the visible area in table coordinates; rows and headers outside it are
				// not drawn.
				BBRectangle aDirty = new BBRectangle(hScrollBar.Value, vScrollBar.Value, aWidthControl, aHeightControl);

				Graphics aGraphics = e.Graphics;
				aGraphics.Clear(ColorUtil.BB_COLOR_TABLE.DocumentBackground);
				// Moves everything by the scroll offsets so items can be drawn at their table
				// positions.
				aGraphics.Transform = new Matrix(1, 0, 0, 1, -hScrollBar.Value, -vScrollBar.Value);
				aGraphics.SmoothingMode = SmoothingMode.AntiAlias;
				aGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				if (aDirty.Y < FAColumn.TitleBarY)
				{
					aGraphics.DrawString(Resources.StrPackage, mTitleFont, ColorUtil.BB_COLOR_TABLE.BrushForeColor, new System.Drawing.PointF(FormsUtil.ScaleUIHiRes(20), FormsUtil.ScaleUIHiRes(25)));
					if(mDocument != null && !mSaving)
					{
						String[] aHeaders = new String[] { Resources.StrFileName + Resources.StrColon, Resources.StrAuthor + Resources.StrColon, Resources.StrCreated + Resources.StrColon };
						int aX = FormsUtil.ScaleUIHiRes(30);
						// The value column starts after the widest label plus 8 scaled pixels;
						// labels 60, 48 and 55 wide put it 68 pixels after aX.
						int aColumnWidth = 0;
						foreach(String aHeader in aHeaders)
						{
                            int aWidth = (int)aGraphics.MeasureString(aHeader, mTextFont).Width + FormsUtil.ScaleUIHiRes(8);
							if(aWidth > aColumnWidth)
							{
								aColumnWidth = aWidth;
							}
						}
						aGraphics.DrawString(aHeaders[0], mTextFont, ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF(aX, FormsUtil.ScaleUIHiRes(65)));
                        aGraphics.DrawString(Path.GetFileName(mDocument.FileName), mTextFont, ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF(aX + aColumnWidth, FormsUtil.ScaleUIHiRes(65)));
						if(mDocument.DocumentInfo != null)
						{
							aGraphics.DrawString(aHeaders[1], mTextFont, ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF(aX, FormsUtil.ScaleUIHiRes(85)));
							aGraphics.DrawString(mDocument.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Author), mTextFont, ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF(aX + aColumnWidth, FormsUtil.ScaleUIHiRes(85)));
							aGraphics.DrawString(aHeaders[2], mTextFont, ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF(aX, FormsUtil.ScaleUIHiRes(105)));
							aGraphics.DrawString(mDocument.DocumentInfo.FormattedCreationDate, mTextFont, ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF(aX + aColumnWidth, FormsUtil.ScaleUIHiRes(105)));
						}
					}
					mAddFilesButton.Draw(aGraphics, aOffNature);
					mAddFolderButton.Draw(aGraphics, aOffNature);
					mNewFolderButton.Draw(aGraphics, aOffNature);
				}
				if (mPathButtons != null)
				{
					for (int i = 0; i < mPathButtons.Length; ++i)
					{
						mPathButtons[i].Draw(aGraphics, aOffNature);
						if (i < mPathButtons.Length - 1)
						{
                            aGraphics.DrawString("\\", mButtonFont, ColorUtil.BB_COLOR_TABLE.BrushForeColor, new PointF(mPathButtons[i].Right - FormsUtil.ScaleUIHiRes(6), mPathButtons[i].Top + FormsUtil.ScaleUIHiRes(4)));
						}
					}
				}
				if (!mTableRectangle.IsEmpty)
				{
					GraphicsPath aPathRect = WinGraphicUtil.BuildRoundedRectangle(mTableRectangle, FormsUtil.ScaleUIHiRes(8));
					aGraphics.FillPath(ColorUtil.BB_COLOR_TABLE.BrushForeColor, aPathRect);
					aPathRect.Dispose();
				}
				if (mColumns != null)
				{
					foreach (FAColumn aColumn in mColumns)
					{
						if (aColumn.HeaderRect.IntersectsWith(aDirty))
						{
							aColumn.Draw(aGraphics, mTextFont);
						}
					}
				}
				if (mRows != null && !mSaving)
				{
					if (mOpenAllButton != null)
					{
						mOpenAllButton.Draw(aGraphics, aOffNature);
					}
					bool aDrawImages = false;
					foreach (FARow aRow in mRows )
					{
						if (aRow.Rectangle.IntersectsWith(aDirty))
						{
							// Set if any visible row still lacks a preview, which then starts a
							// thumbnail run after the loop.
							aDrawImages |= aRow.NeedsPreview;
							mColumns[0].DrawFile(aGraphics, (System.Drawing.Image)aRow.Preview, aRow);
							mColumns[1].DrawText(aGraphics, mTextFont, aRow.FileName, aRow, false);
							mColumns[2].DrawText(aGraphics, mTextFont, aRow.Description, aRow, true);
							mColumns[3].DrawNumber(aGraphics, mTextFont, aRow.FileSizeFormated, aRow);
							mColumns[4].DrawNumber(aGraphics, mTextFont, aRow.ModDateFormated, aRow);
						}
					}
					vScrollBar.LargeChange = aDirty.Height;
					vScrollBar.SmallChange = FAColumn.RowHeight;
					// Scroll range and steps are reset on each paint, so they follow the row count
					// and control height.
					vScrollBar.Maximum = FAColumn.GetRowOffset(mRows.Count);
					if (aDrawImages)
					{
						UpdateProportion();
					}
				}
				aGraphics.ResetTransform();
                // Drawn after ResetTransform, so this fills the corner square between the two
                // scroll bars in client coordinates.
                aGraphics.FillRectangle(SystemBrushes.ButtonFace, new Rectangle(aWidthControl - vScrollBar.Width, aHeightControl - hScrollBar.Height, vScrollBar.Width, hScrollBar.Height));
			}
			catch (Exception aError)
			{
				PDFUtil.Report.Err(aError);
			}
		}
		
		/// <summary>
		/// A file row is opened; if it is a PDF that then appears among the core's documents, that
		/// document is activated. A folder row is entered only when pMultiple is false. It returns
		/// true when a file opened or a folder was entered; a failed open shows the busy error.
		/// </summary>
		internal bool OpenRow(FARow pRow, bool pMultiple)
		{
			if (pRow.IsFileAttachment)
			{
				if (pRow.FileAttachment.OpenFile())
				{
					String aFileName = pRow.FileAttachment.GetTempFileName();
					if (aFileName != null && Path.GetExtension(aFileName).ToLower() == ".pdf")
					{
						DradeZa.Document aDocument = Redline.Core.Documents[aFileName];
						if (aDocument != null)
						{
							Redline.Core.ActivateDocument(aDocument);
						}
					}
					InitControl();
					return true;
				}
				else
				{
					Redline.Core.DoErrorMessage(Resources.ErrStrOpeningFileBusy);
				}
			}
			else if (!pMultiple && pRow.IsPackageFolder)
			{
				mCurrentFolder = pRow.PackageFolder;
				InitControl();
				this.RefreshTable(true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Opens every top-level attachment of the catalog, whatever folder is shown; mRows is only
		/// checked for null.
		/// </summary>
		internal void OpenAllFiles()
		{
			if (mRows != null)
			{
				List<FileAttachment> aFileAttachments = mDocument.DocCatalog.FileAttachments;
				if (aFileAttachments != null)
				{
					foreach (FileAttachment aFileAttachment in aFileAttachments)
					{
						if (aFileAttachment.OpenFile())
						{
							String aFileName = aFileAttachment.GetTempFileName();
							if (aFileName != null && Path.GetExtension(aFileName).ToLower() == ".pdf")
							{
								DradeZa.Document aDocument = Redline.Core.Documents[aFileName];
								if (aDocument != null)
								{
									Redline.Core.ActivateDocument(aDocument);
								}
							}
						}
					}
				}
				InitControl();
			}
		}
		
		/// <summary>
		/// Without Ctrl, the other rows are cleared first. The clicked row is then selected, or
		/// toggled when Ctrl is held, and Shift extends from the anchor. It returns true when the
		/// anchor moved to this row. With a null row it only clears the selection and repaints.
		/// </summary>
		private bool SelectRow(FARow pRow, bool pOptionUsed)
		{
			bool aSelectFrom = false;
			if (mRows != null)
			{
				if (!mControlPressed)
				{
					// A right click on a row that is already selected keeps the selection, so the
					// context menu acts on all selected rows.
					if (!pOptionUsed || (pRow != null && !pRow.Selected))
					{
						foreach (FARow aRow in mRows)
						{
							aRow.Selected = false;
						}
					}
				}
				if (pRow != null)
				{
					// Without Ctrl the row always ends up selected; with Ctrl its state flips.
					pRow.Selected = !mControlPressed || !pRow.Selected;
					// The anchor for shift-range selection moves to the clicked row unless Shift
					// is held and a valid anchor already exists.
					if (mSelectFromIndex == -1 || !mShiftPressed || mSelectFromIndex >= mRows.Count)
					{
						mSelectFromIndex = pRow.Index;
						aSelectFrom = true;
					}
					int aIndex = pRow.Index;
					// With anchor 2 and a shift click on row 5, rows 2 through 5 are all selected;
					// clicking row 1 instead selects rows 1 and 2.
					if (mShiftPressed && mSelectFromIndex != -1 && aIndex != -1)
					{
						int aStart = System.Math.Min(mSelectFromIndex, aIndex);
						int aEnd = System.Math.Max(mSelectFromIndex, aIndex);
						for (int i = aStart; i <= aEnd; ++i)
						{
							mRows[i].Selected = true;
						}
					}
					this.Invalidate();
				}
			}
			this.Invalidate();
			// The core display is refreshed after any selection change.
			Redline.Core.RefreshDisplay();
			return aSelectFrom;
		}

		/// <summary>
		/// Builds a new list of the selected rows in table order on every read.
		/// </summary>
		public List<FARow> SelectedItems
		{
			get
			{
				List<FARow> aSelectedRows = new List<FARow>();
				if (mRows != null)
				{
					foreach (FARow aRow in mRows)
					{
						if (aRow.Selected)
						{
							aSelectedRows.Add(aRow);
						}
					}
				}
				return aSelectedRows;
			}
		}

		#endregion

		#region Events
		#region Attached
		/// <summary>
		/// Wired to the horizontal scroll bar's value change; repaints at the new offset.
		/// </summary>
		private void OnSelectedChange(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		/// <summary>
		/// Wired to the vertical scroll bar's value change; repaints at the new offset.
		/// </summary>
		private void OnExpandedChange(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		/// <summary>
		/// Sets the cursor from what is under the pointer and repaints when a button's or row's
		/// hover state changes. It uses the header buttons without null checks, so RefreshTable
		/// must have run first. Later matches override earlier ones, so rows have the last say.
		/// </summary>
		private void HandleMouseMove()
		{
			BBPoint aOffNature = new BBPoint(mMouseLocation.X + hScrollBar.Value, mMouseLocation.Y + vScrollBar.Value);
			Cursor aCursor = Cursors.Default;
			if (mOpenAllButton != null)
			{
				if (mOpenAllButton.HitTestPerformAction(aOffNature))
				{
					aCursor = Cursors.Hand;
				}
				if (mOpenAllButton.HitTestPaint(aOffNature))
				{
					this.Invalidate();
				}
			}
			if (mAddFilesButton.HitTestPerformAction(aOffNature))
			{
				aCursor = Cursors.Hand;
			}
			if (mAddFilesButton.HitTestPaint(aOffNature))
			{
				this.Invalidate();
			}
			if (mAddFolderButton.HitTestPerformAction(aOffNature))
			{
				aCursor = Cursors.Hand;
			}
			if (mAddFolderButton.HitTestPaint(aOffNature))
			{
				this.Invalidate();
			}
			if (mNewFolderButton.HitTestPerformAction(aOffNature))
			{
				aCursor = Cursors.Hand;
			}
			if (mNewFolderButton.HitTestPaint(aOffNature))
			{
				this.Invalidate();
			}
			if (mPathButtons != null)
			{
				// Stops before the last segment, the current folder, which is not clickable.
				for (int i = 0; i < mPathButtons.Length - 1; ++i)
				{
					if (mPathButtons[i].HitTestPerformAction(aOffNature))
					{
						aCursor = Cursors.Hand;
					}
					if (mPathButtons[i].HitTestPaint(aOffNature))
					{
						this.Invalidate();
					}
				}
			}

			if (mColumns != null)
			{
				foreach (FAColumn aColumn in mColumns)
				{
					// Within one column the resize handle wins over the sort area.
					if (aColumn.HitTestResize(aOffNature))
					{
						aCursor = Cursors.SizeWE;
					}
					else if (aColumn.HitTestSort(aOffNature))
					{
						aCursor = Cursors.Hand;
					}
				}
			}
			if (mRows != null)
			{
				foreach (FARow aRow in mRows)
				{
					if(aRow.UpdateMouseOver(aOffNature))
					{
						this.Invalidate();
					}
					if(aRow.MouseOver)
					{
						aCursor = Cursors.Hand;
					}
				}
			}
			this.Cursor = aCursor;
		}

		/// <summary>
		/// Flags are reset on each key press. Unmodified Delete, Escape, Enter and F5 delete, clear
		/// the selection, open, and refresh. Ctrl+S saves only a dirty document, and Ctrl+Shift+S
		/// opens Save As; both return before any flag is set. Shift alone sets mShiftPressed, and
		/// any other Ctrl key sets mControlPressed.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			mControlPressed = false;
			mShiftPressed = false;
			if ((e.Modifiers & Keys.Control) != Keys.Control)
			{
				if((e.Modifiers & Keys.Alt) != Keys.Alt)
				{
					if((e.Modifiers & Keys.Shift) != Keys.Shift)
					{
						switch (e.KeyCode)
						{
							case Keys.Delete:
								this.RemoveRows();
								break;
							case Keys.Escape:
								this.SelectRow(null, false);
								break;
							case Keys.Return:
								this.OpenRows();
								break;
							case Keys.F5:
								this.RefreshTable(true);
								this.Refresh();
								break;
						}
					}
					else
					{
						mShiftPressed = true;
					}
				}
			}
			else
			{
				if ((e.Modifiers & Keys.Alt) != Keys.Alt)
				{
					if ((e.Modifiers & Keys.Shift) != Keys.Shift)
					{
						switch (e.KeyCode)
						{
							case Keys.S:
								if (mDocument != null && mDocument.IsDirty)
								{
									Redline.Core.Save();
								}
								return;
						}
					}
					else
					{
						switch (e.KeyCode)
						{
							case Keys.S:
								if (mDocument != null)
								{
									Redline.Core.SaveAs();
								}
								return;
						}
						mShiftPressed = true;
					}
				}
				mControlPressed = true;
			}
		}

		/// <summary>
		/// Reads the modifiers still held after the release, so letting go of one key keeps the
		/// other's flag.
		/// </summary>
		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			mControlPressed = (e.Modifiers & Keys.Control) == Keys.Control;
			mShiftPressed = (e.Modifiers & Keys.Shift) == Keys.Shift;
		}
		#endregion

		#region Mouse
		/// <summary>
		/// For a left or right press it records the press point and looks for a column resize
		/// handle under it; a middle press starts a pan.
		/// </summary>
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mSizingColumn = null;
			mMouseLocation = e.Location.ToBB();
			if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
			{
				mMouseDownLocation = mMouseLocation;
				BBPoint aOffNature = new BBPoint(mMouseLocation.X + hScrollBar.Value, mMouseLocation.Y + vScrollBar.Value);
				if (mColumns != null)
				{
					foreach (FAColumn aColumn in mColumns)
					{
						if (aColumn.HitTestResize(aOffNature))
						{
							mSizingColumn = aColumn;
						}
					}
				}
			}
			else if (e.Button == MouseButtons.Middle)
			{
				mPanLocation = e.Location;
			}
		}

		/// <summary>
		/// A release under 5 pixels from the press is a click. Every button, path, sort and row hit
		/// test is then checked on its own, and a right click also opens the context menu at the
		/// pointer.
		/// </summary>
		private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mSizingColumn = null;
			if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
			{
				// Is a Click!
				if (GraphicUtil.LineLength(e.Location.ToBB(), mMouseDownLocation) < 5)
				{
					// Uses mMouseLocation, the last move or press position, plus the scroll
					// offsets.
					BBPoint aOffNature = new BBPoint(mMouseLocation.X + hScrollBar.Value, mMouseLocation.Y + vScrollBar.Value);
                    if (mOpenAllButton != null && mOpenAllButton.HitTestPerformAction(aOffNature))
                    {
                        OpenAllFiles();
                    }
					if (mAddFilesButton.HitTestPerformAction(aOffNature))
					{
						AddFileAttachments();
					}
					if (mAddFolderButton.HitTestPerformAction(aOffNature))
					{
						AddExistingFolder();
					}
					if (mNewFolderButton.HitTestPerformAction(aOffNature))
					{
						CreateNewFolder();
					}
					if (mPathButtons != null && mCurrentFolder != null)
					{
						for (int i = 0; i < mPathButtons.Length - 1; i++)
						{
							if (mPathButtons[i].HitTestPerformAction(aOffNature))
							{
								// The button's index is passed to GetParent; the table is then
								// rebuilt for the folder it returns.
								mCurrentFolder = mCurrentFolder.GetParent(i);
								RefreshTable(true);
								Redline.Core.RefreshDisplay();
								break;
							}
						}
					}
					if (mColumns != null)
					{
						foreach (FAColumn aColumn in mColumns)
						{
							if (aColumn.HitTestSort(aOffNature))
							{
								// The column changes its sort state; rebuilding the rows applies
								// the new order.
								aColumn.PerformSort();
								RefreshTable(false);
								Invalidate();
							}
						}
					}
					if (mRows != null)
					{
						foreach (FARow aRow in mRows)
						{
							if (aRow.Rectangle.Contains(aOffNature))
							{
								SelectRow(aRow, e.Button == MouseButtons.Right);
							}
						}
					}
					if (e.Button == MouseButtons.Right)
					{
						// Context
						this.contextMenuStrip.Show(this.PointToScreen(e.Location));
					}
				}
			}
			// Reset Mouse Down
			mMouseLocation = e.Location.ToBB();
			mMouseDownLocation = BBPoint.Empty;
		}
		
		/// <summary>
		/// Opens each row under the last pointer position as a single item, so a folder row is
		/// entered.
		/// </summary>
		private void OnDoubleClick(object sender, EventArgs e)
		{
			BBPoint aOffNature = new BBPoint(mMouseLocation.X + hScrollBar.Value, mMouseLocation.Y + vScrollBar.Value);
			if (mRows != null)
			{
				foreach (FARow aRow in mRows)
				{
					if (aRow.Rectangle.Contains(aOffNature))
					{
						OpenRow(aRow, false);
					}
				}
			}
		}

		/// <summary>
		/// With no button held it only updates hover. A left drag resizes the active column or
		/// starts a row drag, and a middle drag pans both scroll bars.
		/// </summary>
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			mMouseLocation = e.Location.ToBB();
			if (e.Button == MouseButtons.None)
			{
				HandleMouseMove();
			}
			if (e.Button == MouseButtons.Left)
			{
				if (mSizingColumn != null)
				{
					// The new width runs from the column's left edge to the pointer in table
					// coordinates; with the header at X 300 and the pointer at table X 420, the
					// width becomes 120.
					mSizingColumn.Width = (e.Location.X + hScrollBar.Value) - mSizingColumn.HeaderRect.X;
					RefreshTable(true);
					return;
				}
				else if (mRows != null)
				{
					// A drag starts on a move while still within 5 pixels of the press point over
					// a row; an unselected row is selected first.
					if (GraphicUtil.LineLength(mMouseLocation, mMouseDownLocation) < 5)
					{
						bool aStartDrag = false;
						BBPoint aOffNature = new BBPoint(mMouseDownLocation.X + hScrollBar.Value, mMouseDownLocation.Y + vScrollBar.Value);
						foreach (FARow aRow in mRows)
						{
							if (aRow.Rectangle.Contains(aOffNature))
							{
								if (!aRow.Selected)
								{
									SelectRow(aRow, e.Button == MouseButtons.Right);
								}
								aStartDrag = true;
							}
						}
						if (aStartDrag)
						{
							// Drags the selected rows as a List of FARow with a Move effect;
							// DoDragDrop returns when the drag ends.
							DoDragDrop(SelectedItems, DragDropEffects.Move);
							return;
						}
					}
				}
			}
			else if (e.Button == MouseButtons.Middle)
			{
                int aChangeX = mPanLocation.X - e.Location.X;
                int aChangeY = mPanLocation.Y - e.Location.Y;

                // Values are kept within Minimum and Maximum minus LargeChange. With Value 100,
                // Maximum 1000, LargeChange 400 and a move of 550, 650 is past 600, so Value
                // becomes 600.
                if (vScrollBar.Value + aChangeY > vScrollBar.Maximum - vScrollBar.LargeChange)
                {
                    vScrollBar.Value = Math.Max(vScrollBar.Minimum, vScrollBar.Maximum - vScrollBar.LargeChange);
                }
                else if(vScrollBar.Value + aChangeY < vScrollBar.Minimum)
                {
                    vScrollBar.Value = vScrollBar.Minimum;
                }
                else
                {
                    vScrollBar.Value += aChangeY;
                }

                if (hScrollBar.Value + aChangeX > hScrollBar.Maximum - hScrollBar.LargeChange)
                {
                    hScrollBar.Value = Math.Max(hScrollBar.Minimum, hScrollBar.Maximum - hScrollBar.LargeChange);
                }
                else if (hScrollBar.Value + aChangeX < hScrollBar.Minimum)
                {
                    hScrollBar.Value = hScrollBar.Minimum;
                }
                else
                {
                    hScrollBar.Value += aChangeX;
                }

                mPanLocation = e.Location;
			}
		}

		private void PDFPackagePanel_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if (this.ClientRectangle.Contains(e.Location))
            {
                // One standard 120-unit wheel notch moves the view 30 pixels; rolling toward the
                // user scrolls down.
                float aNewValue = vScrollBar.Value - (e.Delta / 4f);
                if (aNewValue < vScrollBar.Minimum)
                {
                    vScrollBar.Value = vScrollBar.Minimum;
                }
                else if (aNewValue > vScrollBar.Maximum - vScrollBar.LargeChange)
                {
                    // When the content is shorter than the view, Maximum minus LargeChange falls
                    // below Minimum, so Minimum is used.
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
                    vScrollBar.Value = (int)aNewValue;
                }
            }
		}
		#endregion
		#region Preview
		/// <summary>
		/// Starts a background, below-normal-priority thread to make previews when thumbnails are
		/// enabled and none is running yet.
		/// </summary>
		private void UpdateProportion()
		{
			if(!mGeneratingThumbnails && mShowThumbnails)
			{
				mGeneratingThumbnails = true;
				Thread aThread = new Thread(new ThreadStart(this.GenerateThumbnails));
				aThread.Priority = System.Threading.ThreadPriority.BelowNormal;
				aThread.IsBackground = true;
				aThread.Name = "Generate Thumbnails";
				aThread.Start();
			}
		}

		/// <summary>
		/// Makes previews for the catalog's top-level attachments that have none. A PDF gets its
		/// first page drawn into a bitmap; a package gets the package icon, and any other file gets
		/// the icon for its extension. The loop stops when a save starts and returns if the
		/// attachment's document is closed. Errors are reported for each attachment, and the
		/// finally block closes the documents it opened and clears the running flag.
		/// </summary>
		private void GenerateThumbnails()
		{
			DradeZa.Documents aDocuments = new DradeZa.Documents();
			try
			{
				List<FileAttachment> aFileAttachments = mDocument.DocCatalog.FileAttachments;
				if (aFileAttachments == null)
				{
					return;
				}
				for (int i = 0; i < aFileAttachments.Count; ++i )
				{
                    if (mSaving)
                    {
                        break;
                    }

					try
					{
						FileAttachment aFileAttachment = aFileAttachments[i];
						if (aFileAttachment.Document.IsClosed) { return; }
						string fileName = aFileAttachment.GetTempFileName();
						if (String.IsNullOrEmpty(fileName)) { continue; }
						if (aFileAttachment.Preview == null)
						{
							if (Path.GetExtension(fileName).ToLower() == ".pdf")
							{
								DradeZa.Document aDocument = null;
								// An already open document is reused; otherwise the file is opened
								// into the private collection made at the top.
								aDocument = Redline.Core != null ? Redline.Core.Documents[fileName] : null;
								if(aDocument == null)
								{
									if(aFileAttachment.OpenFile(aDocuments))
									{
										aDocument = aDocuments[fileName];
									}
								}
								if (aDocument != null)
								{
									try
									{
										if (aDocument.IsPackage)
										{
											aFileAttachment.Preview = new PDFBitmapGDI(Resources.package_50x50);
										}
										else
										{
											Page aPage = aDocument.DocCatalog.Pages[0];
											if (aDocument.PriorityLockEnter(9999.9f, aPage, true))
											{
                                                
												try
												{
													float aPageWidth = aPage.Width;
													float aPageHeight = aPage.Height;
													float aScale = 1.0f;
													float aPageProp = aPageWidth / aPageHeight;
													// The longer side is scaled to 100 pixels; a 612 by
													// 792 page gets scale 100/792, about 0.126, and a 77
													// by 100 bitmap.
													if (1.0f > aPageProp)
													{
														aScale = 100.0f / aPageHeight;
													}
													else
													{
														aScale = 100.0f / aPageWidth;
													}
													PDFBitmapGDI aBitmap = new PDFBitmapGDI((int)Math.Round(aPageWidth * aScale), (int)Math.Round(aPageHeight * aScale), PDFPixelFormat.Format32bppRgb);
													APDFGraphics aGraphics = APDFGraphics.FromImage(aBitmap, APDFGraphicsType.Normal);
													aGraphics.Clear(BBColor.WhiteSmoke);
													aPage.Draw(aGraphics, -1, aScale, 1.667f, true, false);
													aGraphics.Dispose();
													aFileAttachment.Preview = aBitmap;
												}
												finally
												{
													aDocument.PriorityLockExit(9999.9f);
												}
												this.Invalidate();
											}
										}
									}
									finally
									{
										// Closes the document only if it was opened into the
										// private collection, so documents the user has open stay
										// open.
										if (aDocument != null && aDocument.Documents == aDocuments)
										{
											aDocuments.Close(aDocument, false);
										}
									}
								}
							}
							else
							{
								try
								{
									String aExtension = Path.GetExtension(fileName);
									Bitmap aIconImage = DradeZa.Dependencies.WinPDFFactoryBase.ICONINATOR.GetIcon(aExtension, true) as Bitmap;
									aFileAttachment.Preview = new PDFBitmapGDI(aIconImage);
								}
								catch { }
							}
						}
					}
					catch (Exception e)
					{
						PDFUtil.Report.Err(e);
					}
				}
			}
			finally
			{
				aDocuments.CloseAll(false, false);
				mGeneratingThumbnails = false;
			}
		}

        /// <summary>
        /// Steps the row size down one level, from large to medium or medium to small; at small the
        /// size stays as it is, but the table is still rebuilt.
        /// </summary>
        public void SmallerPreview()
        {
            if (mColumns != null)
            {
                switch (FAColumn.m_rowsize)
                {
                    case FAColumn.RowSizeEnum.medium:
                        FAColumn.SetSize(FAColumn.RowSizeEnum.small, mColumns[0]);
                        break;
                    case FAColumn.RowSizeEnum.large:
                        FAColumn.SetSize(FAColumn.RowSizeEnum.medium, mColumns[0]);
                        break;
                }
                RefreshTable(true);
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Steps the row size up one level, from small to medium or medium to large; at large the
        /// size is unchanged.
        /// </summary>
        public void LargerPreview()
        {
            if (mColumns != null)
            {
                switch (FAColumn.m_rowsize)
                {
                    case FAColumn.RowSizeEnum.medium:
                        FAColumn.SetSize(FAColumn.RowSizeEnum.large, mColumns[0]);
                        break;
                    case FAColumn.RowSizeEnum.small:
                        FAColumn.SetSize(FAColumn.RowSizeEnum.medium, mColumns[0]);
                        break;
                }
                RefreshTable(true);
                Redline.Core.RefreshDisplay();
            }
        }


        /// <summary>
        /// True unless the row size is already small.
        /// </summary>
        public bool CanDoSmallerPreview
        {
            get
            {
                switch (FAColumn.m_rowsize)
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
        /// True unless the row size is already large.
        /// </summary>
        public bool CanDoLargerPreview
        {
            get
            {
                switch (FAColumn.m_rowsize)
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
		#region Tools
		private void OpenFileToolStrip_Click(object sender, EventArgs e)
		{
			OpenRows();
		}

        private void SaveFileToolStrip_Click(object sender, EventArgs e)
        {
            SaveFileAttachments();
        }

		private void AddFilesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddFileAttachments();
		}

		private void AddExistingFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddExistingFolder();
		}

		private void CreateNewFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			CreateNewFolder();
		}

		private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RemoveRows();
		}

		private void SelectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MISelectAll();
		}

		private void DeselectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MIDeselectAll();
		}

		private void PropertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MIProperties();
		}

		/// <summary>
		/// Adding and deleting need edit permission, and deleting also needs a selection. Open is
		/// enabled when any selected row is a file attachment (aInnerFolders) or exactly one folder
		/// is selected, and Save only in the first case. Properties shows only for exactly one
		/// selected row.
		/// </summary>
		private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			List<FARow> aSelectedRows = SelectedItems;
			bool aIsOneSelected = aSelectedRows.Count > 0;
			bool aIsOneFolderSelected = aSelectedRows.Count == 1 && aSelectedRows[0].IsPackageFolder;
            bool aCanWrite = mDocument.DocSecurityFlags.CanEdit;
            bool aInnerFolders = false;
			if (aSelectedRows != null)
			{
				foreach (FARow aRow in aSelectedRows)
				{
					if (aRow.IsFileAttachment)
					{
						aInnerFolders = true;
					}
				}
			}

			this.addFilesToolStripMenuItem.Enabled = aCanWrite;
			this.addExistingFolderToolStripMenuItem.Enabled = aCanWrite;
			this.createNewFolderToolStripMenuItem.Enabled = aCanWrite;
            this.openFileToolStripMenuItem.Enabled = aInnerFolders ? true : aIsOneFolderSelected;
			this.saveFileToolStripMenuItem.Enabled = aInnerFolders;
			this.deleteToolStripMenuItem.Enabled = !aCanWrite ? false : aIsOneSelected;

			toolStripSeparator3.Visible = aCanWrite && aSelectedRows.Count == 1;
			propertiesToolStripMenuItem.Visible = aSelectedRows.Count == 1;
		}
		#endregion

		/// <summary>
		/// Goes back to the package root folder and rebuilds the table.
		/// </summary>
		public void Home()
		{
			mCurrentFolder = mDocument.DocCatalog.PackageFolderRoot;
			RefreshTable(true);
			Redline.Core.RefreshDisplay();
		}

		/// <summary>
		/// Rebuilds the layout for the new size without forcing a repaint.
		/// </summary>
		private void PDFPackagePanel_Resize(object sender, EventArgs e)
		{
			RefreshTable(false);
		}

		/// <summary>
		/// Leaves an effect already set alone. An external file drop is accepted with All, and a
		/// dragged List of FARow with Move.
		/// </summary>
		private void OnDragEnter(object sender, DragEventArgs e)
		{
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
					string[] pFormats = e.Data.GetFormats();
					if (pFormats.Length > 0)
					{
						Object pDragData = e.Data.GetData(pFormats[0]);
						if ((pDragData as List<FARow>) != null)
						{
							e.Effect = DragDropEffects.Move;
						}
					}
				}
			}
			catch (Exception pError)
			{
				PDFUtil.Report.Err(pError);
			}
		}

		/// <summary>
		/// External files are added through AddFileAttachments. Dragged rows move into an
		/// unselected folder row under the drop point or into the folder of a path segment; a
		/// path-segment hit replaces a row target. The moves share one transaction.
		/// </summary>
		private void OnDragDrop(object sender, DragEventArgs e)
        {
			try
			{
				if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
				{
					string[] pFiles = e.Data.GetData(DataFormats.FileDrop) as string[];
					if (pFiles != null)
					{
						AddFileAttachments(pFiles);
					}
				}
				else if (mRows != null)
				{
					string[] pFormats = e.Data.GetFormats();
					if (pFormats.Length > 0)
					{
						Object pDragData = e.Data.GetData(pFormats[0]);
						if(pDragData is List<FARow>)
						{
							PackageFolder pPackageFolder = null;
							Point aPoint = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
							BBPoint aBBPoint = new BBPoint(aPoint.X + hScrollBar.Value, aPoint.Y + vScrollBar.Value);
							foreach (FARow pRow in mRows)
							{
								if(pRow.Rectangle.Contains(aBBPoint) && pRow.IsPackageFolder && !pRow.Selected)
								{
									pPackageFolder = pRow.PackageFolder;
									break;
								}
							}
							if (mPathButtons != null && mCurrentFolder != null)
							{
								for (int i = 0; i < mPathButtons.Length - 1; i++)
								{
									if (mPathButtons[i].HitTestPerformAction(aBBPoint))
									{
										pPackageFolder = mCurrentFolder.GetParent(i);
										break;
									}
								}
							}
							if (pPackageFolder != null)
							{
								try
								{
									mDocument.TransactionStart(Resources.StrPackageMoveFiles, DocTransRebuildEnum.none);
									List<FARow> pRows = (List<FARow>)pDragData;
									foreach (FARow pMoveRow in pRows)
									{
										if (pMoveRow.IsFileAttachment)
										{
											pPackageFolder.MoveFileAttachment(pMoveRow.FileAttachment);
										}
										else
										{
											pPackageFolder.MovePackageFolder(pMoveRow.PackageFolder);
										}
									}
								}
								finally
								{
									// The transaction is ended in finally, so a move that throws
									// still ends the transaction rather than cancelling it.
									mDocument.TransactionEnd();
								}
								RefreshTable(true);
								Redline.Core.RefreshDisplay();
							}
						}
					}
				}
			}
			catch (Exception pError)
			{
				PDFUtil.Report.Err(pError);
			}
		}

		/// <summary>
		/// For dragged rows, Move is allowed only over an unselected folder row or an ancestor path
		/// segment, so a selected folder cannot be dropped onto itself; anywhere else the effect is
		/// None.
		/// </summary>
		private void OnDragOver(object sender, DragEventArgs e)
		{
			try
			{
				if(e.Data.GetDataPresent(DataFormats.FileDrop, false))
				{
					e.Effect = DragDropEffects.All;
				}
				else if (mRows != null)
				{
					bool aEnableDrop = false;
					string[] pFormats = e.Data.GetFormats();
					if (pFormats.Length > 0)
					{
						Object pDragData = e.Data.GetData(pFormats[0]);
						if (pDragData is List<FARow>)
						{
							Point aPoint = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
							BBPoint aBBPoint = new BBPoint(aPoint.X + hScrollBar.Value, aPoint.Y + vScrollBar.Value);
							foreach (FARow pRow in mRows)
							{
								if (pRow.Rectangle.Contains(aBBPoint) && pRow.IsPackageFolder && !pRow.Selected)
								{
									e.Effect = DragDropEffects.Move;
									aEnableDrop = true;
									break;
								}
							}
							if (!aEnableDrop && mPathButtons != null)
							{
								for (int i = 0; i < mPathButtons.Length - 1; i++)
								{
									if (mPathButtons[i].HitTestPerformAction(aBBPoint))
									{
										e.Effect = DragDropEffects.Move;
										aEnableDrop = true;
										break;
									}
								}
							}
							if (!aEnableDrop)
							{
								e.Effect = DragDropEffects.None;
							}
						}
					}
				}
			}
			catch (Exception pError)
			{
				PDFUtil.Report.Err(pError);
			}
		}
		#endregion
		#region Hierarchy

		private HScrollBar hScrollBar;
		private VScrollBar vScrollBar;

		private IContainer components;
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

		/// <summary>
		/// Unhooks the document and colour events subscribed in the constructor and releases the
		/// fonts before the base dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing && Redline.Core != null)
			{
				Redline.Core.Documents.OnDocSave -= new HandlerDocument(this.Documents_OnDocSave);
				Redline.Core.Documents.OnDocSaved -= new HandlerDocument(this.Documents_OnDocSaved);
				Redline.Core.OnColorUpdate -= new Handler(this.RefreshDisplay);
			}
			if (disposing)
			{
				mTitleFont.Dispose();
				mButtonFont.Dispose();
				mTextFont.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Generated Code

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
            this.vScrollBar.ValueChanged += new System.EventHandler(this.OnExpandedChange);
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
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_Opening);
            // 
            // openFileToolStripMenuItem
            // 
            this.openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
            resources.ApplyResources(this.openFileToolStripMenuItem, "openFileToolStripMenuItem");
            this.openFileToolStripMenuItem.Click += new System.EventHandler(this.OpenFileToolStrip_Click);
            // 
            // saveFileToolStripMenuItem
            // 
            this.saveFileToolStripMenuItem.Name = "saveFileToolStripMenuItem";
            resources.ApplyResources(this.saveFileToolStripMenuItem, "saveFileToolStripMenuItem");
            this.saveFileToolStripMenuItem.Click += new System.EventHandler(this.SaveFileToolStrip_Click);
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
            this.addFilesToolStripMenuItem.Click += new System.EventHandler(this.AddFilesToolStripMenuItem_Click);
            // 
            // addExistingFolderToolStripMenuItem
            // 
            this.addExistingFolderToolStripMenuItem.Name = "addExistingFolderToolStripMenuItem";
            resources.ApplyResources(this.addExistingFolderToolStripMenuItem, "addExistingFolderToolStripMenuItem");
            this.addExistingFolderToolStripMenuItem.Click += new System.EventHandler(this.AddExistingFolderToolStripMenuItem_Click);
            // 
            // createNewFolderToolStripMenuItem
            // 
            this.createNewFolderToolStripMenuItem.Name = "createNewFolderToolStripMenuItem";
            resources.ApplyResources(this.createNewFolderToolStripMenuItem, "createNewFolderToolStripMenuItem");
            this.createNewFolderToolStripMenuItem.Click += new System.EventHandler(this.CreateNewFolderToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);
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
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.SelectAllToolStripMenuItem_Click);
            // 
            // deselectAllToolStripMenuItem
            // 
            this.deselectAllToolStripMenuItem.Name = "deselectAllToolStripMenuItem";
            resources.ApplyResources(this.deselectAllToolStripMenuItem, "deselectAllToolStripMenuItem");
            this.deselectAllToolStripMenuItem.Click += new System.EventHandler(this.DeselectAllToolStripMenuItem_Click);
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
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.PropertiesToolStripMenuItem_Click);
            // 
            // hScrollBar
            // 
            resources.ApplyResources(this.hScrollBar, "hScrollBar");
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.ValueChanged += new System.EventHandler(this.OnSelectedChange);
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
            this.DoubleClick += new System.EventHandler(this.OnDoubleClick);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.Resize += new System.EventHandler(this.PDFPackagePanel_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
		#endregion
		#region ChildObjects
		/// <summary>
		/// Shared by every PanelButton that draws a border.
		/// </summary>
		private static Color stBorderColor = SystemColors.ButtonFace;
		private static Brush stBorderBrush = new SolidBrush(stBorderColor);

		/// <summary>
		/// Text button, optionally with an image, drawn in table coordinates. Its size comes from
		/// the measured text; it underlines on hover when selectable and greys out when disabled.
		/// </summary>
		private class PanelButton
		{
			#region Tools
			private static Brush stEnabledBrush;

			private static Brush stDisabledBrush;
			private static Pen stEnabledPen;
			private static Pen stDisabledPen;
			private static readonly int stShiftPosition;

			/// <summary>
			/// Shared brushes and pens, plus one scaled padding unit used for the button's size and
			/// layout.
			/// </summary>
			static PanelButton()
			{
				stEnabledBrush = new SolidBrush(System.Drawing.Color.FromArgb(101, 153, 200));
				stEnabledPen = new Pen(stEnabledBrush);
                stShiftPosition = FormsUtil.ScaleUIHiRes(10);
                stDisabledBrush = new SolidBrush(System.Drawing.SystemColors.GrayText);
				stDisabledPen = new Pen(stDisabledBrush);
			}
			#endregion

			#region Local
			private String mText;
			private BBRectangle mRectangle;
			private Font mFont;
			private bool mMouseOver;
			private bool mEnabled;
			private bool mVisible;
			private bool mBorder;
			private Bitmap mImage;
			private bool mSelectable;
			#endregion

			/// <summary>
			/// With padding unit P, the width is the rounded text width plus 2P, or plus the image
			/// width and 3P with an image; the height is the taller of text and image plus P. With
			/// P 10, a 60 by 15 text gives 80 by 25.
			/// </summary>
			public PanelButton(System.Drawing.Graphics pGraphics, Font pFont, String pText, int pXPos, int pYPos, Bitmap pImage, bool pDrawBorder, bool pSelectable)
			{
				mSelectable = pSelectable;
				mVisible = true;
				mEnabled = true;
				mMouseOver = false;
				mText = pText;
				mFont = pFont;
				mImage = pImage;
				mBorder = pDrawBorder;

				SizeF measureSize = pGraphics.MeasureString(mText, mFont);
				if (mImage != null)
				{
					Size pImageSize = FormsUtil.ImageScalingSize;
					mRectangle = new BBRectangle(pXPos, pYPos, (int)(measureSize.Width + 0.5f) + pImageSize.Width + stShiftPosition * 3, Math.Max((int)(measureSize.Height + 0.5f), pImageSize.Height) + stShiftPosition);
				}
				else
				{
					mRectangle = new BBRectangle(pXPos, pYPos, (int)(measureSize.Width + 0.5f) + stShiftPosition * 2, (int)(measureSize.Height + 0.5f) + stShiftPosition);
				}
			}

			/// <summary>
			/// pLocation is the pointer in table coordinates; the underline is drawn only for
			/// selectable buttons under it. A disabled image is drawn with the disabled-image
			/// helper.
			/// </summary>
			public void Draw(System.Drawing.Graphics pGraphics, System.Drawing.Point pLocation)
			{
				if(!mVisible) { return; }
				if (mBorder)
				{
					GraphicsPath aPathRect = WinGraphicUtil.BuildRoundedRectangle(mRectangle, 5);
					pGraphics.FillPath(stBorderBrush, aPathRect);
					aPathRect.Dispose();
				}

				Brush aColor = mEnabled ? stEnabledBrush : stDisabledBrush;
				Pen aFocus = mEnabled ? stEnabledPen : stDisabledPen;
				if (mImage == null)
				{
					pGraphics.DrawString(mText, mFont, aColor, mRectangle.Location.X + stShiftPosition, mRectangle.Location.Y + stShiftPosition / 2);
					if(mSelectable && mRectangle.Contains(pLocation.ToBB()))
					{
						pGraphics.DrawLine(stEnabledPen, mRectangle.Left + 2 + stShiftPosition, mRectangle.Bottom - 2 - stShiftPosition / 2, mRectangle.Right - 2 - stShiftPosition, mRectangle.Bottom - 2 - stShiftPosition/2);
					}
				}
				else
				{
					Size pImageSize = FormsUtil.ImageScalingSize;
					Rectangle pRect = new Rectangle(mRectangle.X + stShiftPosition, mRectangle.Y + stShiftPosition / 2, pImageSize.Width, pImageSize.Height);
					if (mEnabled)
					{
						pGraphics.DrawImage(mImage, pRect);
					}
					else
					{
						DrawingUtil.DrawImageDisabled(pGraphics, mImage, pRect);
					}
					pGraphics.DrawString(mText, mFont, aColor, mRectangle.Location.X + pImageSize.Width + stShiftPosition, mRectangle.Location.Y + stShiftPosition / 2);
					if (mSelectable && mRectangle.Contains(pLocation.ToBB()))
					{
						pGraphics.DrawLine(aFocus, mRectangle.Left + 2 + pImageSize.Width + stShiftPosition, mRectangle.Bottom - 2 - stShiftPosition / 2, mRectangle.Right - 2 - stShiftPosition * 2, mRectangle.Bottom - 2 - stShiftPosition / 2);
					}
				}
			}

			/// <summary>
			/// Hidden or disabled buttons never report a hit, so clicks and drops on them do
			/// nothing.
			/// </summary>
			internal bool HitTestPerformAction(BBPoint pPoint)
			{
				if(!mVisible || !mEnabled) { return false; }
				return mRectangle.Contains(pPoint);
			}

			/// <summary>
			/// Returns true only when the hover state changes, so callers repaint on entering or
			/// leaving the button rather than on every move.
			/// </summary>
			internal bool HitTestPaint(BBPoint pPoint)
			{
				if(!mVisible) { return false; }
				if(!mEnabled) { return false; }
				bool aContains = mRectangle.Contains(pPoint);
				if (mMouseOver != aContains)
				{
					mMouseOver = aContains;
					return true;
				}
				return false;
			}

			internal int Width
			{
				get { return mRectangle.Width; }
			}

			internal int Height
			{
				get { return mRectangle.Height; }
			}

			internal int Right
			{
				get { return mRectangle.Right; }
			}

			internal int Left
			{
				get { return mRectangle.Left; }
			}

			internal int Top
			{
				get { return mRectangle.Top; }
			}

			internal int Bottom
			{
				get { return mRectangle.Bottom; }
			}

			internal bool Visible
			{
				get { return mVisible; }
				set { mVisible = value; }
			}

			internal bool Enabled
			{
				get { return mEnabled; }
				set { mEnabled = value; }
			}
		}
		#endregion

		/// <summary>
		/// Lets RefreshTable be called through Invoke from the add routines.
		/// </summary>
		private delegate void RefreshTableHandler(bool pRefreshDisplay);
    }
}
