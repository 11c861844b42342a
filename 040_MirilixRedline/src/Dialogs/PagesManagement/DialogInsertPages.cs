/*
 * Runs a dialog that gathers source PDF files and page choices and puts them into a target
 * document, or into a new one when the target has no pages. Pages go in as plain pages, one at a
 * time between the target's pages, or as layers on one page. The caller fills the list through
 * PreInit, or leaves it empty so Start asks for files. Start also sets the insert location and
 * hooks up a progress dialog. List edits and option changes restart a short timer, and UpdateGUI
 * then refreshes the buttons. OK turns the location into a zero-based insert index and copies the
 * list to InsertFileData. It then shows the progress dialog, whose process handler calls the
 * static Apply methods inside an undo transaction. The static WorkingDoc lets progress events name
 * the current source file, and Cleanup releases everything Start set up.
 */
#region Using Directives
using DradeZa;
using DradeZa.Actions;
using DradeZa.Util;
using Mirilix.Redline.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI.Support;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
#endregion

using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Works only after Start has set m_document, m_documents and the helper dialogs. Cleanup
	/// clears them on OK, on Cancel and when Start gives up.
	/// </summary>
	public class DialogInsertPages : Dialog
	{
		private IContainer components;

		private GroupBox groupBoxInsertFiles;

		private GroupBox groupBoxLcation;

		private ListView listViewInsertFiles;

		private ColumnHeader columnHeaderFile;

		private ColumnHeader columnHeaderPath;

		private ColumnHeader columnHeaderPages;

		private Button buttonAddFiles;

		private Label labelOfPages;

		private TextBox textBoxPageNumber;

		private RadioButton radioButtonPage;

		private RadioButton radioButtonLast;

		private RadioButton radioButtonFirst;

		private ComboBox comboBoxLocation;

		private OpenFileDialog openFileDialog;

		private Button buttonDelete;

		private Button buttonDown;

		private Button buttonUp;

		private Button buttonSort;

		private ToolTip toolTip;

		/// <summary>
		/// Delays UpdateGUI so that a burst of events causes one refresh; see TriggerGUIUpdate.
		/// </summary>
		private Timer updateTimer;

		private Button buttonModify;

		private ContextMenuStrip menuSort;

		private ToolStripMenuItem filenameToolStripMenuItem;

		private ToolStripMenuItem fullPathToolStripMenuItem;

		private ToolStripMenuItem dateToolStripMenuItem;

		private ToolStripMenuItem byStartPageToolStripMenuItem;

		private ToolStripMenuItem byEndPageToolStripMenuItem;

		private Button buttonUseOpenFiles;

		private CheckBox checkBoxIncludeBookmarks;

		private CheckBox checkBoxMergeDocProperties;

		private CheckBox checkBoxIncludeFileAttachments;

		private GroupBox groupBoxOptions;

		private CheckBox checkBoxInterleavePages;

		private Document m_document;

		/// <summary>
		/// Target location. Start first sets it zero-based, then the page box's TextChanged
		/// replaces it with the one-based number shown. buttonOK_Click turns it into the zero-based
		/// index where the pages are inserted.
		/// </summary>
		private int m_nPageSelected;

		/// <summary>
		/// Documents this dialog opened itself for files not already open in the application. They
		/// are closed in Cleanup, and when Start begins another pass.
		/// </summary>
		private Documents m_documents;

		/// <summary>
		/// Set while code rewrites the page box, so the TextChanged and Leave handlers this raises
		/// return at once instead of running again.
		/// </summary>
		private bool m_bSkipEvents;

		/// <summary>
		/// True when building a new document. The location group is then hidden, and no undo
		/// transaction wraps the insert.
		/// </summary>
		private bool m_bIsDocWithoutPages;

		private bool m_bIsInsertLayeredPage;

		private bool m_bAddToActivePage;

		private bool m_bIncludeBookmarks;

		private bool m_bIncludeFileAttach;

		private bool m_bMergeDocProp;

		private bool m_bInterleavePages;

		/// <summary>
		/// Source document the progress message last named. It is compared with WorkingDoc to
		/// notice when the engine moves on to the next file.
		/// </summary>
		private Document m_docInsertingFrom;

		/// <summary>
		/// Result of the Apply call. It decides whether the transaction is ended or cancelled, and
		/// whether OK moves the view to the inserted location.
		/// </summary>
		private bool m_bHasChanges;

		/// <summary>
		/// Share of the progress bar for one file, that is 1 / file count, set on OK.
		/// </summary>
		private float m_fNextFileProgress;

		/// <summary>
		/// Index of the file now being inserted. OK sets it to -1, so the first source change in
		/// m_redline_OnProgressDoc makes it 0.
		/// </summary>
		private int m_iNextFileProgressOffset;

		/// <summary>
		/// Snapshot of the list items taken on OK, so the progress handler reads data rather than
		/// list view items.
		/// </summary>
		private List<InsertFileData> m_InsertFileList;

		private DialogProgress m_progress;

		private DialogInsertPagesSelect m_docSelect;

		/// <summary>
		/// Id given to the engine with each insert and matched in m_redline_OnProgressDoc, so
		/// progress reports from other operations are ignored.
		/// </summary>
		private static readonly int m_iProgressID = UniqueID.Get();

		/// <summary>
		/// The document whose pages are being inserted; the progress handler names it and moves to its
		/// share of the bar when it changes.
		/// </summary>
		public static Document WorkingDoc { get; set; }

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls from resources and wires their events. Double-clicking the list runs
		/// the same handler as the Modify button, and the update timer waits 50 ms.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogInsertPages));
			this.groupBoxInsertFiles = new GroupBox();
			this.groupBoxOptions = new GroupBox();
			this.checkBoxMergeDocProperties = new CheckBox();
			this.checkBoxIncludeBookmarks = new CheckBox();
			this.checkBoxIncludeFileAttachments = new CheckBox();
			this.buttonUseOpenFiles = new Button();
			this.buttonModify = new Button();
			this.buttonDelete = new Button();
			this.buttonDown = new Button();
			this.buttonUp = new Button();
			this.buttonSort = new Button();
			this.buttonAddFiles = new Button();
			this.listViewInsertFiles = new ListView();
			this.columnHeaderFile = new ColumnHeader();
			this.columnHeaderPath = new ColumnHeader();
			this.columnHeaderPages = new ColumnHeader();
			this.groupBoxLcation = new GroupBox();
			this.checkBoxInterleavePages = new CheckBox();
			this.comboBoxLocation = new ComboBox();
			this.labelOfPages = new Label();
			this.textBoxPageNumber = new TextBox();
			this.radioButtonPage = new RadioButton();
			this.radioButtonLast = new RadioButton();
			this.radioButtonFirst = new RadioButton();
			this.openFileDialog = new OpenFileDialog();
			this.toolTip = new ToolTip(this.components);
			this.menuSort = new ContextMenuStrip(this.components);
			this.filenameToolStripMenuItem = new ToolStripMenuItem();
			this.fullPathToolStripMenuItem = new ToolStripMenuItem();
			this.dateToolStripMenuItem = new ToolStripMenuItem();
			this.byStartPageToolStripMenuItem = new ToolStripMenuItem();
			this.byEndPageToolStripMenuItem = new ToolStripMenuItem();
			this.updateTimer = new Timer(this.components);
			this.groupBoxInsertFiles.SuspendLayout();
			this.groupBoxOptions.SuspendLayout();
			this.groupBoxLcation.SuspendLayout();
			this.menuSort.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			resources.ApplyResources(this.groupBoxInsertFiles, "groupBoxInsertFiles");
			this.groupBoxInsertFiles.Controls.Add(this.groupBoxOptions);
			this.groupBoxInsertFiles.Controls.Add(this.buttonUseOpenFiles);
			this.groupBoxInsertFiles.Controls.Add(this.buttonModify);
			this.groupBoxInsertFiles.Controls.Add(this.buttonDelete);
			this.groupBoxInsertFiles.Controls.Add(this.buttonDown);
			this.groupBoxInsertFiles.Controls.Add(this.buttonUp);
			this.groupBoxInsertFiles.Controls.Add(this.buttonSort);
			this.groupBoxInsertFiles.Controls.Add(this.buttonAddFiles);
			this.groupBoxInsertFiles.Controls.Add(this.listViewInsertFiles);
			this.groupBoxInsertFiles.Name = "groupBoxInsertFiles";
			this.groupBoxInsertFiles.TabStop = false;
			resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
			this.groupBoxOptions.Controls.Add(this.checkBoxMergeDocProperties);
			this.groupBoxOptions.Controls.Add(this.checkBoxIncludeBookmarks);
			this.groupBoxOptions.Controls.Add(this.checkBoxIncludeFileAttachments);
			this.groupBoxOptions.Name = "groupBoxOptions";
			this.groupBoxOptions.TabStop = false;
			resources.ApplyResources(this.checkBoxMergeDocProperties, "checkBoxMergeDocProperties");
			this.checkBoxMergeDocProperties.Name = "checkBoxMergeDocProperties";
			this.checkBoxMergeDocProperties.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.checkBoxIncludeBookmarks, "checkBoxIncludeBookmarks");
			this.checkBoxIncludeBookmarks.Name = "checkBoxIncludeBookmarks";
			this.checkBoxIncludeBookmarks.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.checkBoxIncludeFileAttachments, "checkBoxIncludeFileAttachments");
			this.checkBoxIncludeFileAttachments.Name = "checkBoxIncludeFileAttachments";
			this.checkBoxIncludeFileAttachments.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.buttonUseOpenFiles, "buttonAddOpenFiles");
			this.buttonUseOpenFiles.Name = "buttonAddOpenFiles";
			this.buttonUseOpenFiles.UseVisualStyleBackColor = true;
			this.buttonUseOpenFiles.Click += new EventHandler(this.buttonUseOpenFiles_Click);
			resources.ApplyResources(this.buttonModify, "buttonModify");
			this.buttonModify.Name = "buttonModify";
			this.buttonModify.UseVisualStyleBackColor = true;
			this.buttonModify.Click += new EventHandler(this.buttonModify_Click);
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Image = Resources.DeleteImage();
			this.buttonDelete.Name = "buttonDelete";
			this.toolTip.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
			resources.ApplyResources(this.buttonDown, "buttonDown");
			this.buttonDown.Image = Resources.ArrowDownImage();
			this.buttonDown.Name = "buttonDown";
			this.toolTip.SetToolTip(this.buttonDown, resources.GetString("buttonDown.ToolTip"));
			this.buttonDown.UseVisualStyleBackColor = true;
			this.buttonDown.Click += new EventHandler(this.buttonDown_Click);
			resources.ApplyResources(this.buttonUp, "buttonUp");
			this.buttonUp.Image = Resources.ArrowUpImage();
			this.buttonUp.Name = "buttonUp";
			this.toolTip.SetToolTip(this.buttonUp, resources.GetString("buttonUp.ToolTip"));
			this.buttonUp.UseVisualStyleBackColor = true;
			this.buttonUp.Click += new EventHandler(this.buttonUp_Click);
			resources.ApplyResources(this.buttonSort, "buttonSort");
			this.buttonSort.Image = Resources.SortImage();
			this.buttonSort.Name = "buttonSort";
			this.toolTip.SetToolTip(this.buttonSort, resources.GetString("buttonSort.ToolTip"));
			this.buttonSort.UseVisualStyleBackColor = true;
			this.buttonSort.Click += new EventHandler(this.buttonSort_Click);
			resources.ApplyResources(this.buttonAddFiles, "buttonAddFiles");
			this.buttonAddFiles.Name = "buttonAddFiles";
			this.buttonAddFiles.UseVisualStyleBackColor = true;
			this.buttonAddFiles.Click += new EventHandler(this.buttonAddFiles_Click);
			resources.ApplyResources(this.listViewInsertFiles, "listViewInsertFiles");
			this.listViewInsertFiles.Columns.AddRange(new ColumnHeader[]
			{
				this.columnHeaderFile,
				this.columnHeaderPath,
				this.columnHeaderPages
			});
			this.listViewInsertFiles.FullRowSelect = true;
			this.listViewInsertFiles.HideSelection = false;
			this.listViewInsertFiles.MultiSelect = false;
			this.listViewInsertFiles.Name = "listViewInsertFiles";
			this.listViewInsertFiles.UseCompatibleStateImageBehavior = false;
			this.listViewInsertFiles.View = System.Windows.Forms.View.Details;
			this.listViewInsertFiles.DoubleClick += new EventHandler(this.buttonModify_Click);
			this.listViewInsertFiles.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.listViewInsertFiles_ItemSelectionChanged);
			this.listViewInsertFiles.KeyDown += new KeyEventHandler(this.listViewInsertFiles_KeyDown);
			resources.ApplyResources(this.columnHeaderFile, "columnHeaderFile");
			resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
			resources.ApplyResources(this.columnHeaderPages, "columnHeaderPages");
			resources.ApplyResources(this.groupBoxLcation, "groupBoxLcation");
			this.groupBoxLcation.Controls.Add(this.checkBoxInterleavePages);
			this.groupBoxLcation.Controls.Add(this.comboBoxLocation);
			this.groupBoxLcation.Controls.Add(this.labelOfPages);
			this.groupBoxLcation.Controls.Add(this.textBoxPageNumber);
			this.groupBoxLcation.Controls.Add(this.radioButtonPage);
			this.groupBoxLcation.Controls.Add(this.radioButtonLast);
			this.groupBoxLcation.Controls.Add(this.radioButtonFirst);
			this.groupBoxLcation.Name = "groupBoxLcation";
			this.groupBoxLcation.TabStop = false;
			resources.ApplyResources(this.checkBoxInterleavePages, "checkBoxInterleavePages");
			this.checkBoxInterleavePages.Name = "checkBoxInterleavePages";
			this.checkBoxInterleavePages.UseVisualStyleBackColor = true;
			this.comboBoxLocation.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLocation.FormattingEnabled = true;
			this.comboBoxLocation.Items.AddRange(new object[]
			{
				resources.GetString("comboBoxLocation.Items"),
				resources.GetString("comboBoxLocation.Items1")
			});
			resources.ApplyResources(this.comboBoxLocation, "comboBoxLocation");
			this.comboBoxLocation.Name = "comboBoxLocation";
			this.comboBoxLocation.SelectedIndexChanged += new EventHandler(this.comboBoxLocation_SelectedIndexChanged);
			resources.ApplyResources(this.labelOfPages, "labelOfPages");
			this.labelOfPages.Name = "labelOfPages";
			resources.ApplyResources(this.textBoxPageNumber, "textBoxPageNumber");
			this.textBoxPageNumber.Name = "textBoxPageNumber";
			this.textBoxPageNumber.TextChanged += new EventHandler(this.textBoxPageNumber_TextChanged);
			this.textBoxPageNumber.Leave += new EventHandler(this.textBoxPageNumber_Leave);
			resources.ApplyResources(this.radioButtonPage, "radioButtonPage");
			this.radioButtonPage.Name = "radioButtonPage";
			this.radioButtonPage.TabStop = true;
			this.radioButtonPage.UseVisualStyleBackColor = true;
			this.radioButtonPage.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
			resources.ApplyResources(this.radioButtonLast, "radioButtonLast");
			this.radioButtonLast.Name = "radioButtonLast";
			this.radioButtonLast.TabStop = true;
			this.radioButtonLast.UseVisualStyleBackColor = true;
			this.radioButtonLast.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
			resources.ApplyResources(this.radioButtonFirst, "radioButtonFirst");
			this.radioButtonFirst.Name = "radioButtonFirst";
			this.radioButtonFirst.TabStop = true;
			this.radioButtonFirst.UseVisualStyleBackColor = true;
			this.radioButtonFirst.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
			this.openFileDialog.DefaultExt = "pdf";
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			this.openFileDialog.Multiselect = true;
			this.menuSort.ImageScalingSize = new Size(0, 0);
			this.menuSort.Items.AddRange(new ToolStripItem[]
			{
				this.filenameToolStripMenuItem,
				this.fullPathToolStripMenuItem,
				this.dateToolStripMenuItem,
				this.byStartPageToolStripMenuItem,
				this.byEndPageToolStripMenuItem
			});
			this.menuSort.Name = "contextMenuStripSort";
			this.menuSort.RenderMode = ToolStripRenderMode.System;
			this.menuSort.ShowImageMargin = false;
			resources.ApplyResources(this.menuSort, "contextMenuStripSort");
			this.filenameToolStripMenuItem.Name = "filenameToolStripMenuItem";
			resources.ApplyResources(this.filenameToolStripMenuItem, "filenameToolStripMenuItem");
			this.filenameToolStripMenuItem.Click += new EventHandler(this.filenameToolStripMenuItem_Click);
			this.fullPathToolStripMenuItem.Name = "fullPathToolStripMenuItem";
			resources.ApplyResources(this.fullPathToolStripMenuItem, "fullPathToolStripMenuItem");
			this.fullPathToolStripMenuItem.Click += new EventHandler(this.fullPathToolStripMenuItem_Click);
			this.dateToolStripMenuItem.Name = "dateToolStripMenuItem";
			resources.ApplyResources(this.dateToolStripMenuItem, "dateToolStripMenuItem");
			this.dateToolStripMenuItem.Click += new EventHandler(this.dateToolStripMenuItem_Click);
			this.byStartPageToolStripMenuItem.Name = "byStartPageToolStripMenuItem";
			resources.ApplyResources(this.byStartPageToolStripMenuItem, "byStartPageToolStripMenuItem");
			this.byStartPageToolStripMenuItem.Click += new EventHandler(this.byStartPageToolStripMenuItem_Click);
			this.byEndPageToolStripMenuItem.Name = "byEndPageToolStripMenuItem";
			resources.ApplyResources(this.byEndPageToolStripMenuItem, "byEndPageToolStripMenuItem");
			this.byEndPageToolStripMenuItem.Click += new EventHandler(this.byEndPageToolStripMenuItem_Click);
			this.updateTimer.Interval = 50;
			this.updateTimer.Tick += new EventHandler(this.updateTimer_Tick);
			resources.ApplyResources(this, "$this");
			base.Controls.Add(this.groupBoxInsertFiles);
			base.Controls.Add(this.groupBoxLcation);
			base.FormBorderStyle = FormBorderStyle.Sizable;
			base.Name = "DialogInsertPages";
			base.Load += new EventHandler(this.DialogInsertPages_Load);
			base.Shown += new EventHandler(this.DialogInsertPages_Shown);
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.groupBoxLcation, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			base.Controls.SetChildIndex(this.groupBoxInsertFiles, 0);
			this.groupBoxInsertFiles.ResumeLayout(false);
			this.groupBoxInsertFiles.PerformLayout();
			this.groupBoxOptions.ResumeLayout(false);
			this.groupBoxOptions.PerformLayout();
			this.groupBoxLcation.ResumeLayout(false);
			this.groupBoxLcation.PerformLayout();
			this.menuSort.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Sets defaults before the controls exist. Start must run before the dialog is shown,
		/// since the location fields and helper dialogs are set there.
		/// </summary>
		public DialogInsertPages()
		{
			this.m_docInsertingFrom = null;
			this.m_InsertFileList = null;
			this.m_bHasChanges = false;
			this.m_fNextFileProgress = 1f;
			this.m_iNextFileProgressOffset = 0;
			this.m_bSkipEvents = false;
			this.InitializeComponent();
		}

		/// <summary>
		/// Returns false only when the user cancels the file prompt, after Cleanup has run.
		/// Otherwise it returns true with at least one usable source, or with open documents that
		/// could be added.
		/// </summary>
		internal bool Start(Redline _Redline, Document _Document, int _Location, string[] _Files, bool _bIsDocWithoutPages, bool _bIsInsertLayeredPage)
		{
			this.Text = Resources.InsertPagesTitle();
			this.m_document = _Document;
			this.m_bIsDocWithoutPages = _bIsDocWithoutPages;
			this.m_bIsInsertLayeredPage = _bIsInsertLayeredPage;
			this.m_bIncludeBookmarks = false;
			this.m_bIncludeFileAttach = false;
			this.m_bMergeDocProp = false;
			this.m_bInterleavePages = false;
			this.checkBoxIncludeBookmarks.Checked = false;
			this.checkBoxIncludeFileAttachments.Checked = false;
			this.checkBoxMergeDocProperties.Checked = false;
			// Used only when building a new document, to shrink the form once the location group
			// is hidden.
			int height;
			int buttonGap;
			int bottomMargin;
			if (this.m_bIsDocWithoutPages)
			{
				this.Text = (this.m_bIsInsertLayeredPage ? Resources.NewLayeredPageDocumentTitle() : Resources.NewDocumentFromFilesTitle());
				this.m_nPageSelected = 0;
				// With no pages, location index 1 and First give insert index 1 - 1 = 0 on OK.
				this.comboBoxLocation.SelectedIndex = 1;
				this.radioButtonFirst.Checked = true;
				this.groupBoxLcation.Visible = false;
				// Attachments are included by default only when building a new document.
				this.checkBoxIncludeFileAttachments.Checked = true;
				height = this.groupBoxInsertFiles.Height;
				buttonGap = this.buttonOK.Top - this.groupBoxLcation.Bottom;
				bottomMargin = this.Height - this.buttonOK.Bottom;
				// Form height = bottom of the file group + gap that stood above OK + OK's height +
				// bottom margin. This closes up the space the hidden location group used.
				this.Height = this.groupBoxInsertFiles.Bottom + buttonGap + this.buttonOK.Height + bottomMargin;
				// Puts back the file group's height saved above, since changing the form's height
				// can resize it.
				this.groupBoxInsertFiles.Height = height;
			}
			else
			{
				this.MinimumSize = new Size(this.MinimumSize.Width, 550);
				if (this.m_bIsInsertLayeredPage)
				{
					// A third location, index 2, exists only for layered inserts. On OK it sets
					// m_bAddToActivePage.
					this.comboBoxLocation.Items.Add(Resources.ActivePageLocation());
				}
				// Below zero means the first page, and a value past the end means the last page.
				// Anything else selects that zero-based page, and the box shows it one-based.
				if (_Location < 0)
				{
					this.radioButtonFirst.Checked = true;
					this.comboBoxLocation.SelectedIndex = 1;
					this.m_nPageSelected = 0;
				}
				else if (_Location >= _Document.DocCatalog.Pages.Count)
				{
					this.radioButtonLast.Checked = true;
					this.comboBoxLocation.SelectedIndex = 0;
					this.m_nPageSelected = _Document.DocCatalog.Pages.Count - 1;
				}
				else
				{
					this.radioButtonPage.Checked = true;
					this.comboBoxLocation.SelectedIndex = 0;
					this.m_nPageSelected = _Location;
				}
				this.Text = (this.m_bIsInsertLayeredPage ? Resources.InsertLayeredPageTitle() : Resources.InsertPagesTitle());
			}
			// Setting the text raises TextChanged, which parses it back and stores it when it lies
			// in 1..page count. From here m_nPageSelected holds a one-based number. With no pages
			// the check fails, so the field stays 0 and the box is reset to "0".
			this.textBoxPageNumber.Text = (this.m_nPageSelected + 1).ToString();
			this.labelOfPages.Text = Resources.OfPagesLabel() + " " + this.m_document.DocCatalog.Pages.Count.ToString();
			this.groupBoxLcation.Text = string.Format(Resources.InsertLocationFormat(), Path.GetFileName(this.m_document.FileName));
			// Loops until a pass yields sources or the user cancels the file prompt. A pass that
			// adds no file clears _Files so that the next pass prompts again.
			bool done = false;
			while (!done)
			{
				bool haveItems = false;
				if (_Files == null)
				{
					// TryAddOpenFiles only checks whether an open document could be offered and
					// adds none, so the dialog can open with an empty list and the Use Open Files
					// button enabled.
					if (this.listViewInsertFiles.Items.Count > 0 || this.TryAddOpenFiles())
					{
						haveItems = true;
					}
					else
					{
						if (this.openFileDialog.ShowDialog(_Redline.ParentWindow) != DialogResult.OK)
						{
							this.Cleanup();
							return false;
						}
						_Files = this.openFileDialog.FileNames;
					}
				}
				// A collection left from an earlier pass is closed before a new one is made for
				// this pass's files.
				if (this.m_documents != null)
				{
					this.m_documents.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
					this.m_documents.CloseAll(false, true);
				}
				this.m_documents = new Documents();
				this.m_documents.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
				if (haveItems)
				{
					done = true;
				}
				else
				{
					done = this.TryAdInsertFileFiles(_Files);
				}
				// Clears the prompt's file name so that a repeated prompt starts empty.
				this.openFileDialog.FileName = null;
				_Files = null;
			}
			this.m_docSelect = new DialogInsertPagesSelect();
			this.m_progress = new DialogProgress();
			// The insert runs to the end once started, because the progress dialog offers no
			// abort.
			this.m_progress.Abortable = false;
			if (this.m_bIsInsertLayeredPage)
			{
				// The layered and plain modes take different process handlers, and Cleanup must
				// remove the same one, so it tests m_bIsInsertLayeredPage the same way.
				this.m_progress.OnProgressProcess += this.ProcessProgress_InsertLayeredPage;
			}
			else
			{
				this.m_progress.OnProgressProcess += this.ProcessProgress_InsertFiles;
			}
			this.m_progress.OnProgressCancel += this.ProcessProgress_Cancel;
			this.m_progress.OnProgressClose += this.ProcessProgress_End;
			// Subscribes to progress of the application's document collection. Cleanup
			// unsubscribes, but only while m_progress still exists.
			Redline.Core.Documents.OnProgressDoc += this.m_redline_OnProgressDoc;
			return true;
		}

		/// <summary>
		/// Lists the pages of the given documents (a set's pages, say) as the files to insert, so
		/// that Init asks for none.
		/// </summary>
		internal void PreInit(List<PageRangeDocItem> pDocItems)
		{
			foreach (PageRangeDocItem docItem in pDocItems)
			{
				// Entries with no document or no pages are skipped, so a set can pass all its
				// documents unfiltered.
				if (docItem.Document == null || docItem.Pages.Count == 0)
				{
					continue;
				}
				InsertFileItem insertFileItem = new InsertFileItem(docItem.Document);
				// The page choice comes from the caller instead of the item's default, and
				// UpdateSubitems refreshes the columns to show it.
				insertFileItem.SelectedPages = docItem.Pages;
				insertFileItem.UpdateSubitems();
				this.listViewInsertFiles.Items.Add(insertFileItem);
			}
		}

		/// <summary>
		/// Wraps Start with the application's core object, which supplies the parent window for the
		/// file prompt.
		/// </summary>
		internal bool Init(Document pDocument, int pLocation, string[] pFiles, bool pIsDocWithoutPages, bool pIsInsertLayeredPage)
		{
			return this.Start(Redline.Core, pDocument, pLocation, pFiles, pIsDocWithoutPages, pIsInsertLayeredPage);
		}

		/// <summary>
		/// Called from OK, Cancel and a cancelled Start, so every step checks for null and can run
		/// more than once.
		/// </summary>
		private void Cleanup()
		{
			this.m_document = null;
			this.m_docInsertingFrom = null;
			DialogInsertPages.WorkingDoc = null;
			this.m_InsertFileList = null;
			if (this.m_progress != null)
			{
				if (this.m_bIsInsertLayeredPage)
				{
					this.m_progress.OnProgressProcess -= this.ProcessProgress_InsertLayeredPage;
				}
				else
				{
					this.m_progress.OnProgressProcess -= this.ProcessProgress_InsertFiles;
				}
				this.m_progress.OnProgressCancel -= this.ProcessProgress_Cancel;
				this.m_progress.OnProgressClose -= this.ProcessProgress_End;
				Redline.Core.Documents.OnProgressDoc -= this.m_redline_OnProgressDoc;
				this.m_progress.Dispose();
				this.m_progress = null;
			}
			if (this.m_documents != null)
			{
				// Closes only documents this dialog opened. Sources that were already open in the
				// application are left open.
				this.m_documents.CloseAll(false, false);
				this.m_documents = null;
			}
			if (this.m_docSelect != null)
			{
				this.m_docSelect.Dispose();
				this.m_docSelect = null;
			}
		}

		private void ProcessProgress_End(DialogProgress pDialog)
		{
			if (this.m_documents != null)
			{
				this.m_documents.OnPromptPassword -= new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
			}
		}

		/// <summary>
		/// Opens each file, or reuses it when the application already has it open. Files that fail
		/// to open are skipped without a message. Files whose security forbids assembly get a
		/// warning, and file-format errors are reported. Returns true when at least one file was
		/// added.
		/// </summary>
		private bool TryAdInsertFileFiles(string[] _Files)
		{
			this.m_documents.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
			bool result;
			try
			{
				List<Document> list = new List<Document>();
				string[] files = _Files;
				for (int i = 0; i < files.Length; i++)
				{
					string fileName = files[i];
					try
					{
						// An already open document is used as it is, so its in-memory state is the
						// one inserted.
						Document document = Redline.Core.Documents[fileName];
						if (document == null)
						{
							Documents.DocumentOpenResultEnu openResult;
							document = this.m_documents.Open(fileName, out openResult);
							if (openResult != Documents.DocumentOpenResultEnu.Success)
							{
								continue;
							}
						}
						if (document.SecurityEnabled && !document.DocSecurityFlags.CanAssembleDocument)
						{
							StringBuilder stringBuilder = new StringBuilder();
							stringBuilder.AppendFormat(Resources.CannotAssembleDocumentFormat(), Path.GetFileName(document.FileName));
							DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, stringBuilder.ToString());
							dialogMessage.ShowDialog();
						}
						else
						{
							list.Add(document);
						}
					}
					catch (PDFFileFormateException ex)
					{
						PDFUtil.Report.Err(ex);
						Redline.Core.DoErrorMessage(ex.Message);
					}
				}
				// Items are added only after every file has been tried, in the order the files
				// were given.
				foreach (Document current in list)
				{
					InsertFileItem value = new InsertFileItem(current);
					this.listViewInsertFiles.Items.Add(value);
				}
				result = (list.Count > 0);
			}
			finally
			{
				this.m_documents.OnPromptPassword -= new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
			}
			return result;
		}

		/// <summary>
		/// Empty text returns without rewriting, so the user can clear the box and type again. Text
		/// that fails to parse or is outside 1..page count leaves the stored number as it was.
		/// Example: with 10 pages, typing 12 puts the earlier number back in the box.
		/// </summary>
		private void textBoxPageNumber_TextChanged(object sender, EventArgs e)
		{
			if (!this.m_bSkipEvents)
			{
				int pageNumber = this.m_nPageSelected;
				try
				{
					if (this.textBoxPageNumber.Text.Length > 0)
					{
						pageNumber = int.Parse(this.textBoxPageNumber.Text);
					}
					else
					{
						return;
					}
				}
				catch (Exception)
				{
				}
				// The range check tests a one-based page number against the count, so 0 and values
				// above the count are refused.
				if (pageNumber <= this.m_document.DocCatalog.Pages.Count && pageNumber > 0)
				{
					this.m_nPageSelected = pageNumber;
				}
				// Rewriting the text raises TextChanged again, and the flag makes that second call
				// do nothing.
				this.m_bSkipEvents = true;
				this.textBoxPageNumber.Text = this.m_nPageSelected.ToString();
				this.m_bSkipEvents = false;
				this.TriggerGUIUpdate();
			}
		}

		/// <summary>
		/// Leaving the box restores the stored number, which matters after the user cleared it and
		/// left it empty.
		/// </summary>
		private void textBoxPageNumber_Leave(object sender, EventArgs e)
		{
			if (!this.m_bSkipEvents)
			{
				this.m_bSkipEvents = true;
				this.textBoxPageNumber.Text = this.m_nPageSelected.ToString();
				this.m_bSkipEvents = false;
			}
		}

		private void radioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.m_bSkipEvents)
			{
				// A page number can be typed only while the Page option is selected.
				this.textBoxPageNumber.Enabled = this.radioButtonPage.Checked;
				this.TriggerGUIUpdate();
			}
		}

		/// <summary>
		/// Turning the timer off and on restarts its 50 ms wait, so only the last of several quick
		/// calls leads to an update.
		/// </summary>
		private void TriggerGUIUpdate()
		{
			this.updateTimer.Enabled = false;
			this.updateTimer.Enabled = true;
		}

		private void updateTimer_Tick(object sender, EventArgs e)
		{
			// The timer is stopped first, so each trigger causes exactly one refresh.
			this.updateTimer.Enabled = false;
			this.UpdateGUI();
		}

		private void UpdateGUI()
		{
			ListView.SelectedListViewItemCollection selectedItems = this.listViewInsertFiles.SelectedItems;
			if (selectedItems.Count > 0)
			{
				this.buttonDelete.Enabled = true;
				this.buttonModify.Enabled = true;
				// Down is off for the last item and Up for the first, since they cannot move
				// further.
				this.buttonDown.Enabled = (selectedItems[0] != this.listViewInsertFiles.Items[this.listViewInsertFiles.Items.Count - 1]);
				this.buttonUp.Enabled = (selectedItems[0] != this.listViewInsertFiles.Items[0]);
			}
			else
			{
				this.buttonDelete.Enabled = false;
				this.buttonDown.Enabled = false;
				this.buttonUp.Enabled = false;
				this.buttonModify.Enabled = false;
			}
			// OK needs at least one listed file, which also keeps the per-file progress share on
			// OK from dividing by zero.
			if (this.listViewInsertFiles.Items.Count > 0)
			{
				this.buttonSort.Enabled = true;
				this.buttonOK.Enabled = true;
			}
			else
			{
				this.buttonSort.Enabled = false;
				this.buttonOK.Enabled = false;
			}
			// Stays -1 when no target is set, which turns off every count-based interleave test
			// below.
			int pageCount = -1;
			if (this.m_document != null)
			{
				pageCount = this.m_document.DocCatalog.Pages.Count;
			}
			// Location index 0 inserts after the chosen page, and index 1 before it (see
			// buttonOK_Click). Interleaving needs at least one target page after the insert point.
			// After page 1, that means more than one page. Before page 1, one page is enough.
			if (this.radioButtonFirst.Checked)
			{
				if (this.comboBoxLocation.SelectedIndex == 0)
				{
					this.checkBoxInterleavePages.Enabled = (pageCount > 1);
				}
				else
				{
					this.checkBoxInterleavePages.Enabled = (pageCount > 0);
				}
			}
			else if (this.radioButtonLast.Checked)
			{
				if (this.comboBoxLocation.SelectedIndex == 0)
				{
					// After the last page there is no target page left to interleave with.
					this.checkBoxInterleavePages.Enabled = false;
				}
				else
				{
					this.checkBoxInterleavePages.Enabled = (pageCount > 0);
				}
			}
			else
			{
				int enteredPage = -1;
				// Text that fails to parse gives 0, which passes both tests below.
				int.TryParse(this.textBoxPageNumber.Text, out enteredPage);
				if (this.comboBoxLocation.SelectedIndex == 0)
				{
					this.checkBoxInterleavePages.Enabled = (enteredPage <= pageCount - 1);
				}
				else
				{
					this.checkBoxInterleavePages.Enabled = (enteredPage <= pageCount);
				}
			}
			if (!this.checkBoxInterleavePages.Enabled)
			{
				// A disabled box is also unchecked, so OK never reads a stale choice.
				this.checkBoxInterleavePages.Checked = false;
			}
			this.buttonUseOpenFiles.Enabled = this.TryAddOpenFiles();
		}

		private void DialogInsertPages_Shown(object sender, EventArgs e)
		{
			this.TriggerGUIUpdate();
		}

		private void listViewInsertFiles_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			this.TriggerGUIUpdate();
		}

		/// <summary>
		/// SortBy is static and is set before List.Sort orders the items with their default
		/// comparer. The list view is then cleared and refilled in the sorted order.
		/// </summary>
		private void Sort(InsertFileItem.SortByEnum SortBy)
		{
			InsertFileItem.SortBy = SortBy;
			List<InsertFileItem> list = new List<InsertFileItem>();
			foreach (InsertFileItem item in this.listViewInsertFiles.Items)
			{
				list.Add(item);
			}
			list.Sort();
			this.listViewInsertFiles.Items.Clear();
			foreach (InsertFileItem current in list)
			{
				this.listViewInsertFiles.Items.Add(current);
			}
			this.listViewInsertFiles.Focus();
		}

		private void filenameToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Sort(InsertFileItem.SortByEnum.Name);
		}

		private void fullPathToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Sort(InsertFileItem.SortByEnum.Path);
		}

		private void dateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Sort(InsertFileItem.SortByEnum.Date);
		}

		private void byStartPageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Sort(InsertFileItem.SortByEnum.StartPage);
		}

		private void byEndPageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Sort(InsertFileItem.SortByEnum.EndPage);
		}

		private void buttonSort_Click(object sender, EventArgs e)
		{
			// Opens the sort menu at the button's top right corner. The button's position is taken
			// in the group box and converted to screen coordinates.
			this.menuSort.Show(this.groupBoxInsertFiles.PointToScreen(new Point(this.buttonSort.Location.X + this.buttonSort.Size.Width, this.buttonSort.Location.Y)));
			this.TriggerGUIUpdate();
		}

		private void buttonUp_Click(object sender, EventArgs e)
		{
			ListView.SelectedListViewItemCollection selectedItems = this.listViewInsertFiles.SelectedItems;
			if (selectedItems.Count > 0)
			{
				// Moves the selected item one place up by removing it and inserting it again at
				// the index before.
				int index = selectedItems[0].Index;
				if (index > 0)
				{
					ListViewItem value = this.listViewInsertFiles.Items[index];
					this.listViewInsertFiles.Items.Remove(value);
					this.listViewInsertFiles.Items.Insert(--index, value);
				}
			}
			this.listViewInsertFiles.Focus();
		}

		private void buttonDown_Click(object sender, EventArgs e)
		{
			ListView.SelectedListViewItemCollection selectedItems = this.listViewInsertFiles.SelectedItems;
			if (selectedItems.Count > 0)
			{
				int index = selectedItems[0].Index;
				if (index < this.listViewInsertFiles.Items.Count - 1)
				{
					ListViewItem value = this.listViewInsertFiles.Items[index];
					this.listViewInsertFiles.Items.Remove(value);
					this.listViewInsertFiles.Items.Insert(++index, value);
				}
			}
			this.listViewInsertFiles.Focus();
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			ListView.SelectedListViewItemCollection selectedItems = this.listViewInsertFiles.SelectedItems;
			if (selectedItems.Count > 0)
			{
				// After removal the same index is selected again, or the new last item if the
				// removed one was last. Nothing is selected once the list is empty.
				int index = selectedItems[0].Index;
				foreach (ListViewItem item in selectedItems)
				{
					this.listViewInsertFiles.Items.Remove(item);
				}
				while (index > this.listViewInsertFiles.Items.Count - 1)
				{
					index--;
				}
				if (index > -1)
				{
					this.listViewInsertFiles.Items[index].Selected = true;
				}
			}
			this.listViewInsertFiles.Focus();
		}

		private void buttonAddFiles_Click(object sender, EventArgs e)
		{
			// Files the user picks are added after the current items. Files that fail are reported
			// or skipped as in TryAdInsertFileFiles.
			if (this.openFileDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
			{
				this.TryAdInsertFileFiles(this.openFileDialog.FileNames);
			}
			this.TriggerGUIUpdate();
			this.listViewInsertFiles.Focus();
		}

		private void buttonModify_Click(object sender, EventArgs e)
		{
			if (this.listViewInsertFiles.SelectedItems.Count > 0)
			{
				InsertFileItem insertFileItem = this.listViewInsertFiles.SelectedItems[0] as InsertFileItem;
				// The select dialog is created once in Start and reused. Its choices replace the
				// item's pages and active page only when it returns OK.
				this.m_docSelect.Start(Redline.Core, insertFileItem.HBDocument, insertFileItem.SelectedPages, insertFileItem.ActivePage);
				if (this.m_docSelect.ShowDialog(this) == DialogResult.OK)
				{
					insertFileItem.SelectedPages = this.m_docSelect.GetSelectedInfo();
					insertFileItem.ActivePage = this.m_docSelect.GetActivePage();
					insertFileItem.UpdateSubitems();
				}
				this.listViewInsertFiles.Focus();
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// First gives 1 and Last gives the page count. Page gives the typed one-based number.
			// Index 0 keeps this value as the insert index, which means after that page. Index 1
			// or 2 subtracts one, which means before it. Example: 10 pages, Page 4: index 0 gives
			// insert index 4, so the new pages follow page 4, and index 1 gives 3, so they precede
			// it.
			this.m_nPageSelected = 0;
			if (this.radioButtonFirst.Checked)
			{
				this.m_nPageSelected = 1;
			}
			else if (this.radioButtonLast.Checked)
			{
				this.m_nPageSelected = this.m_document.DocCatalog.Pages.Count;
			}
			else
			{
				this.m_nPageSelected = int.Parse(this.textBoxPageNumber.Text);
			}
			if (this.comboBoxLocation.SelectedIndex >= 1)
			{
				this.m_nPageSelected--;
			}
			this.m_InsertFileList = new List<InsertFileData>();
			foreach (InsertFileItem insertFileItem in this.listViewInsertFiles.Items)
			{
				this.m_InsertFileList.Add(insertFileItem.ToInsertFileData());
			}
			this.m_progress.Message = Resources.InsertingPagesMessage();
			this.m_bHasChanges = false;
			// Each file gets an equal share of the bar. With 4 files the share is 0.25.
			this.m_fNextFileProgress = 1f / (float)this.listViewInsertFiles.Items.Count;
			this.m_docInsertingFrom = null;
			DialogInsertPages.WorkingDoc = null;
			this.m_bIncludeBookmarks = this.checkBoxIncludeBookmarks.Checked;
			this.m_bIncludeFileAttach = this.checkBoxIncludeFileAttachments.Checked;
			this.m_bMergeDocProp = this.checkBoxMergeDocProperties.Checked;
			this.m_iNextFileProgressOffset = -1;
			this.m_bAddToActivePage = (this.comboBoxLocation.SelectedIndex == 2);
			this.m_bInterleavePages = this.checkBoxInterleavePages.Checked;
			// Runs before the insert, while the open action's target page still has its old index.
			this.VerifyGoTo();
			// The progress dialog runs the process handler chosen in Start, and it returns when
			// the insert has finished.
			this.m_progress.ShowDialog(this);
			Mirilix.Framework.View.DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;
			if (this.m_bHasChanges && oDocumentContext != null)
			{
				// After a change, the active view goes to the insert index.
				oDocumentContext.SetPage(this.m_nPageSelected, true);
			}
			this.Cleanup();
		}

		/// <summary>
		/// When the document's open action jumps to a page at or after the insert index, inserting
		/// shifts that page. The user is asked whether to delete the open action. Errors are
		/// reported and the insert goes on.
		/// </summary>
		private void VerifyGoTo()
		{
			try
			{
				if (this.m_document != null)
				{
					ActionGoTo actionGoTo = this.m_document.DocCatalog.TriggerDocument.ActionOpen as ActionGoTo;
					if (actionGoTo != null)
					{
						Page page = actionGoTo.Destination.Page;
						if (page != null && this.m_nPageSelected <= page.Index)
						{
							DialogQuestion dialogQuestion = new DialogQuestion();
							// The resource text holds the two characters backslash r backslash n
							// where a line break should be, and they are turned into a real line
							// break here.
							dialogQuestion.SetupQuestion(Resources.OpenActionQuestionTitle(), Resources.OpenActionQuestionMessage().Replace("\\r\\n", "\r\n"), DialogQuestion.DialogQuestionEnum.Yes_No);
							if (dialogQuestion.ShowDialog(this) == DialogResult.Yes)
							{
								this.m_document.DocCatalog.DeleteOpenAction(true);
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

		/// <summary>
		/// Wraps the insert in one undo transaction unless a new document is being built. When the
		/// insert reports no change, the transaction is cancelled instead of ended.
		/// </summary>
		private void ProcessProgress_InsertFiles(DialogProgress pDialog)
		{
			Document document = this.m_document;
			if (!this.m_bIsDocWithoutPages)
			{
				document.TransactionStart(Resources.InsertPagesTitle(), DocTransRebuildEnum.All, null);
			}
			try
			{
				this.m_bHasChanges = false;
				this.m_bHasChanges = DialogInsertPages.ApplyInsertPages(document, this.m_nPageSelected, this.m_InsertFileList, this.m_bIncludeBookmarks, this.m_bIncludeFileAttach, this.m_bMergeDocProp, this.m_bInterleavePages, DialogInsertPages.m_iProgressID);
			}
			finally
			{
				if (!this.m_bIsDocWithoutPages)
				{
					if (this.m_bHasChanges)
					{
						document.TransactionEnd();
					}
					else
					{
						document.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
					}
				}
			}
		}

		/// <summary>
		/// Same transaction handling as ProcessProgress_InsertFiles, but it calls ApplyLayeredPage.
		/// </summary>
		private void ProcessProgress_InsertLayeredPage(DialogProgress pDialog)
		{
			Document document = this.m_document;
			if (!this.m_bIsDocWithoutPages)
			{
				document.TransactionStart(Resources.InsertLayeredPageTitle(), DocTransRebuildEnum.All, null);
			}
			try
			{
				this.m_bHasChanges = false;
				this.m_bHasChanges = DialogInsertPages.ApplyLayeredPage(document, this.m_nPageSelected, this.m_InsertFileList, this.m_bAddToActivePage, DialogInsertPages.m_iProgressID);
			}
			finally
			{
				if (!this.m_bIsDocWithoutPages)
				{
					if (this.m_bHasChanges)
					{
						document.TransactionEnd();
					}
					else
					{
						document.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
					}
				}
			}
		}

		private void ProcessProgress_Cancel(DialogProgress pDialog)
		{
			// Marks the dialog as cancelled and clears the change flag, so OK does not move the
			// view.
			this.DialogResult = DialogResult.Cancel;
			this.m_bHasChanges = false;
		}

		private void m_redline_OnProgressDoc(Document _Document, float _Progress, int _ProgressId)
		{
			if (_ProgressId == DialogInsertPages.m_iProgressID)
			{
				// ApplyInsertPages sets WorkingDoc before each file. A new value means the next
				// file has started, so the message changes and the offset moves up by one.
				if (DialogInsertPages.WorkingDoc != this.m_docInsertingFrom)
				{
					this.m_progress.Message = string.Format(Resources.InsertingFromFileFormat(), Path.GetFileName(DialogInsertPages.WorkingDoc.FileName));
					this.m_docInsertingFrom = DialogInsertPages.WorkingDoc;
					this.m_iNextFileProgressOffset++;
				}
				// Overall progress = (progress within the file + index of the file) × share per
				// file. Example: the third of 4 files at half done gives (0.5 + 2) × 0.25 = 0.625.
				this.m_progress.Progress = (_Progress + (float)this.m_iNextFileProgressOffset) * this.m_fNextFileProgress;
			}
		}

		/// <summary>
		/// Converts the dialog's file data to the engine's form with a custom range of the chosen
		/// pages. It then calls the full overload with layer merging on, file names not used as
		/// page labels, no bookmark offset, and no page maps or outline list.
		/// </summary>
		public static bool ApplyInsertPages(Document pDoc, int pLocation, List<InsertFileData> pInsertFileDataList, bool pIncludeBookmarks, bool pIncludeFileAttach, bool pMergeDocProp, bool pInterleavePages, int pProgressID)
		{
			List<Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData> insertFileDataList = pInsertFileDataList?.ConvertAll(ifd => new Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData(ifd.Document, PageRangeEnum.Custom, ifd.GetPagesList()));
			return DialogInsertPages.ApplyInsertPages(pDoc, pLocation, insertFileDataList, null, pIncludeBookmarks, pIncludeFileAttach, pMergeDocProp, true, pInterleavePages, false, pProgressID, 0, null);
		}

		/// <summary>
		/// Inserts the pages of each file at pLocation, or one by one between the document's pages
		/// when interleaving. The engine's map of each insert's source pages to the new ones is
		/// added to pPageMaps, in insert order, when a list is given; the outline items the inserts
		/// leave to post-process are added to pOutlineItemsToPostProcess.
		/// </summary>
		public static bool ApplyInsertPages(Document pDoc, int pLocation, List<Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData> pInsertFileDataList, List<UpdateHyperlinkPageMap> pPageMaps, bool pIncludeBookmarks, bool pIncludeFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pInterleavePages, bool pUseFileNameAsPageLabel, int pProgressID, int pBookmarkPageOffset, List<DradeZa.Outlines.DestinationInfo> pOutlineItemsToPostProcess)
		{
			try
			{
				// pLocation may equal the page count, which appends at the end. Any other value
				// outside 0..count returns false.
				if (pDoc == null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pInsertFileDataList == null)
				{
					return false;
				}
				int interleaveLocation = pLocation;
				UpdateHyperlinkPageMap pageMap;
				for (int i = 0; i < pInsertFileDataList.Count; i++)
				{
					Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData insertFileData = pInsertFileDataList[i];
					DialogInsertPages.WorkingDoc = insertFileData.Document;
					List<int> pagesList = insertFileData.Pages;
					if (pInterleavePages)
					{
						// Bookmarks, attachments and document properties are copied only with a
						// file's first page, so they are not repeated for each single-page insert.
						bool isFirstPage = true;
						foreach (int current in pagesList)
						{
							List<int> pPgLst = new List<int>
							{
								current
							};
							pDoc.DocCatalog.Pages.Insert(interleaveLocation, insertFileData.Document, pPgLst, pIncludeBookmarks && isFirstPage, pIncludeFileAttach && isFirstPage, pMergeDocProp && isFirstPage, pMergeLayers, pUseFileNameAsPageLabel, pProgressID, pBookmarkPageOffset, out pageMap, pOutlineItemsToPostProcess);
							pPageMaps?.Add(pageMap);
							// Steps past the page just inserted and one target page. Example:
							// target A B C, location 1, source X Y gives A X B C and then A X B Y
							// C.
							interleaveLocation += 2;
							isFirstPage = false;
						}
					}
					else
					{
						// Inserts at pLocation, which moves past each earlier file's pages, so the
						// files come out in list order. In interleave mode the position interleaveLocation runs
						// on its own and carries over between files.
						pDoc.DocCatalog.Pages.Insert(pLocation, insertFileData.Document, pagesList, pIncludeBookmarks, pIncludeFileAttach, pMergeDocProp, pMergeLayers, pUseFileNameAsPageLabel, pProgressID, pBookmarkPageOffset, out pageMap, pOutlineItemsToPostProcess);
						pPageMaps?.Add(pageMap);
					}
					pLocation += pagesList.Count;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return false;
			}
			// Returns false when the guard above fails or an insert throws, which cancels the
			// transaction.
			return true;
		}

		/// <summary>
		/// Builds one page from every chosen source page: one blank page as large as the largest
		/// source page, then a layer set added on it per file. With pAddToActivePage no page is
		/// inserted, and the layers go onto the existing page at pLocation.
		/// </summary>
		public static bool ApplyLayeredPage(Document pDoc, int pLocation, List<InsertFileData> pInsertFileDataList, bool pAddToActivePage, int pProgressID)
		{
			try
			{
				if (pDoc == null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pInsertFileDataList == null)
				{
					return false;
				}
				float maxHeight = 0f;
				float maxWidth = 0f;
				for (int i = 0; i < pInsertFileDataList.Count; i++)
				{
					InsertFileData insertFileData = pInsertFileDataList[i];
					List<int> pagesList = insertFileData.GetPagesList();
					Pages pages = insertFileData.Document.DocCatalog.Pages;
					foreach (int current in pagesList)
					{
						if (pages[current].Height > maxHeight)
						{
							maxHeight = pages[current].Height;
						}
						if (pages[current].Width > maxWidth)
						{
							maxWidth = pages[current].Width;
						}
					}
				}
				// Sizes are in points, 72 to the inch, and the insert takes inches. Example: the
				// largest width 612 and the largest height 842 give 8.5 by about 11.69 inches.
				maxHeight /= 72f;
				maxWidth /= 72f;
				// When the blank insert returns false, no layers are added, but the method still
				// returns true.
				if (pAddToActivePage || pDoc.DocCatalog.Pages.Insert(pLocation, maxWidth, maxHeight, 1, Page.PageStyleEnum.Blank))
				{
					for (int j = 0; j < pInsertFileDataList.Count; j++)
					{
						InsertFileData insertFileData = pInsertFileDataList[j];
						DialogInsertPages.WorkingDoc = insertFileData.Document;
						List<int> pagesList = insertFileData.GetPagesList();
						// Every file's layers go onto the same page at pLocation. WorkingDoc is
						// set first so progress names the file.
						pDoc.DocCatalog.Pages[pLocation].AddPageLayers(out List<DradeZa.OptionalContent.OCGroup> ocGroups, null, new Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData(insertFileData.Document, PageRangeEnum.Custom, pagesList), -1, pAddToActivePage, false, false, pProgressID);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Lays the source layers over the pages pPageIndexes of pDoc: the i-th of those pages takes
		/// page i of every source, placed relative to page i of pDestInfo when given. With isTarget the
		/// layers go onto the document's existing pages; otherwise each page is first inserted blank at
		/// its index, as large as the largest source page it takes. With addLayersToBackground the
		/// layers go under the page's content. The optional content groups made for the layers are
		/// given in pOCGroupList.
		/// </summary>
		public static bool ApplyLayeredPage(Document pDoc, List<int> pPageIndexes, IInsertLayerData pDestInfo, List<Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData> pSourceInfos, bool isTarget, bool keepOverlayOCIfNeeded, bool addLayersToBackground, out List<DradeZa.OptionalContent.OCGroup> pOCGroupList, int processID)
		{
			// The out list is created before the guard, so callers get an empty list even when
			// false is returned.
			pOCGroupList = new List<DradeZa.OptionalContent.OCGroup>();
			if (pDoc == null || pPageIndexes == null || pSourceInfos == null)
			{
				return false;
			}
			try
			{
				for (int i = 0; i < pPageIndexes.Count; i++)
				{
					int pageIndex = pPageIndexes[i];
					if (!isTarget)
					{
						float width = 0f;
						float height = 0f;
						foreach (Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData source in pSourceInfos)
						{
							// A source with fewer pages than i adds nothing to this page's size.
							// When no source has a page i, the size stays zero and the index is
							// skipped without inserting.
							if (i < source.Pages.Count)
							{
								Page sourcePage = source.Document.DocCatalog.Pages[source.Pages[i]];
								width = Math.Max(width, sourcePage.Width);
								height = Math.Max(height, sourcePage.Height);
							}
						}
						if (width <= 0f || height <= 0f)
						{
							continue;
						}
						// Page sizes are given to the insert in inches.
						if (!pDoc.DocCatalog.Pages.Insert(pageIndex, width / 72f, height / 72f, 1, Page.PageStyleEnum.Blank))
						{
							return false;
						}
					}
					// Indexes outside the document are skipped rather than failing the whole call.
					if (pageIndex < 0 || pageIndex >= pDoc.DocCatalog.Pages.Count)
					{
						continue;
					}
					Page page = pDoc.DocCatalog.Pages[pageIndex];
					// Destination placement is used only while pDestInfo has a page for this
					// position; otherwise the layers are added with no destination.
					IInsertLayerData destInfo = (pDestInfo != null && i < pDestInfo.Pages.Count) ? pDestInfo : null;
					foreach (Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData source in pSourceInfos)
					{
						DialogInsertPages.WorkingDoc = source.Document;
						page.AddPageLayers(out List<DradeZa.OptionalContent.OCGroup> ocGroups, destInfo, source, i, isTarget, false, addLayersToBackground, processID);
						pOCGroupList.AddRange(ocGroups);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return false;
			}
			return true;
		}

		private void DialogInsertPages_Load(object sender, EventArgs e)
		{
			// Stacks the sort, up, down and delete buttons beside the list when the form loads.
			FormsUtil.LayoutVerticalButtons(this.listViewInsertFiles, new Button[]
			{
				this.buttonSort,
				this.buttonUp,
				this.buttonDown,
				this.buttonDelete
			});
		}

		private void buttonUseOpenFiles_Click(object sender, EventArgs e)
		{
			foreach (Document current in Redline.Core.Documents)
			{
				// The target document itself is left out, compared by file name without regard to
				// case, except when building a new document. Only documents that allow extraction
				// and remote saving are offered, and files already listed are skipped.
				if (this.m_bIsDocWithoutPages || this.m_document == null || string.Compare(this.m_document.FileName, current.FileName, true) != 0)
				{
					if (current.DocSecurityFlags.CanExtract && current.DocSecurityFlags.CanSaveAsRemote)
					{
						bool alreadyListed = false;
						foreach (InsertFileItem insertFileItem in this.listViewInsertFiles.Items)
						{
							if (string.Compare(insertFileItem.FileName, current.FileName, true) == 0)
							{
								alreadyListed = true;
								break;
							}
						}
						if (!alreadyListed)
						{
							this.listViewInsertFiles.Items.Add(new InsertFileItem(current));
						}
					}
				}
			}
			this.UpdateGUI();
		}

		/// <summary>
		/// Applies the same tests as buttonUseOpenFiles_Click, but returns true at the first
		/// document that would be added and adds nothing. Start uses it to skip the file prompt,
		/// and UpdateGUI to enable the button, so both methods must keep the same tests.
		/// </summary>
		private bool TryAddOpenFiles()
		{
			if (Redline.Core == null || Redline.Core.Documents == null || Redline.Core.Documents.Count == 0)
			{
				return false;
			}
			foreach (Document document in Redline.Core.Documents)
			{
				if (this.m_bIsDocWithoutPages || this.m_document == null || string.Compare(this.m_document.FileName, document.FileName, true) != 0)
				{
					if (document.DocSecurityFlags.CanExtract && document.DocSecurityFlags.CanSaveAsRemote)
					{
						bool alreadyListed = false;
						foreach (InsertFileItem insertFileItem in this.listViewInsertFiles.Items)
						{
							if (string.Compare(insertFileItem.FileName, document.FileName, true) == 0)
							{
								alreadyListed = true;
								break;
							}
						}
						if (!alreadyListed)
						{
							bool result = true;
							return result;
						}
					}
				}
			}
			return false;
		}

		private void listViewInsertFiles_KeyDown(object sender, KeyEventArgs e)
		{
			// The Delete key removes the selection exactly as the Delete button does.
			if (e.KeyCode == Keys.Delete)
			{
				this.buttonDelete_Click(sender, e);
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Releases the helper dialogs and closes the documents this dialog opened, leaving the
			// target document unchanged.
			this.Cleanup();
		}

		private void comboBoxLocation_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Changing between before, after and active page can change whether interleaving is
			// possible, so the buttons are refreshed.
			if (!this.m_bSkipEvents)
			{
				this.TriggerGUIUpdate();
			}
		}
	}
}
