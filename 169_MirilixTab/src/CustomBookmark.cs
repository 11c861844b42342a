/*
 * Edits a bookmark node in place. The constructor fills the layout and page lists from the given
 * layouts and attaches the units to the four coordinate boxes. LoadBookmark then copies the node's
 * fields into the controls, and ProcessSettings shows the one panel that matches the chosen type.
 * Changing the type runs ProcessSettings again, and the first time the hyperlink panel appears it
 * sets blue, italic defaults. OK and Get Rect both call SaveBookmark to write the controls back
 * into the node, and OK then keeps the dialog open when a required field is blank.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SelviDex;


namespace Mirilix.Tab
{
	public class CustomBookmark : System.Windows.Forms.Form
	{
		// Member Variables
		private System.Windows.Forms.GroupBox groupBoxStep1;
		private System.Windows.Forms.GroupBox groupBoxStep2;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelStyle;
		private System.Windows.Forms.Label labelColor;
		private System.Windows.Forms.Button buttonColor;
		private System.Windows.Forms.ComboBox comboBoxStyle;
		private System.Windows.Forms.Label labelY2;
		private System.Windows.Forms.Label labelY1;
		private System.Windows.Forms.Label labelX2;
		private System.Windows.Forms.Label labelX1;
		private SelviDex.PushbuttonTextBox textBoxY2;
		private SelviDex.PushbuttonTextBox textBoxY1;
		private SelviDex.PushbuttonTextBox textBoxX2;
		private SelviDex.PushbuttonTextBox textBoxX1;
		private System.Windows.Forms.Label labelLayoutTab;
		private System.Windows.Forms.ComboBox comboBoxLayoutTab;
		private System.Windows.Forms.Button buttonGetRect;
		private System.Windows.Forms.Label labelSnapshotView;
		private System.Windows.Forms.Label labelJumpToPage;
		private System.Windows.Forms.Label labelPage;
		private System.Windows.Forms.ComboBox comboBoxPage;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Label labelOpenFile;
		private System.Windows.Forms.Label labelFileName;
		private System.Windows.Forms.TextBox textBoxFileName;
		private System.Windows.Forms.Label labelHyperlink;
		private System.Windows.Forms.Label labelURL;
		private System.Windows.Forms.TextBox textBoxURL;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.ComboBox comboBoxSelectType;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.Panel panelJumpToPage;
		private System.Windows.Forms.Panel panelOpenFile;
		private System.Windows.Forms.Panel panelHyperlink;
		private System.Windows.Forms.Panel panelSnapshot;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		/// <summary>
		/// The node being edited; LoadBookmark reads it, SaveBookmark writes into it, and the
		/// Bookmark property returns this same object.
		/// </summary>
		private BookmarkNode Bookmark_;
		private Units Units_;
		private APlugin Plugin_;
		/// <summary>
		/// True while the hyperlink defaults of blue color and Italics style are still to be
		/// applied; ProcessSettings clears it after applying them once.
		/// </summary>
		private bool ColorChanged;

		// constructor
		public CustomBookmark(BookmarkNode bookMark, APlugin pPlugin, System.Collections.ArrayList Layouts, string CurrentLayout, Units pUnits)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Plugin_ = pPlugin;

			// Add layouts to combo boxes
			foreach (string layoutName in Layouts)
			{
				comboBoxLayoutTab.Items.Add(layoutName);
			}

			// If current layout doesn't exist
			buttonGetRect.Enabled = Plugin_.EnableGetPoint;
			comboBoxLayoutTab.Text = CurrentLayout;
			// If CurrentLayout matches no item, the selection stays at -1 and falls back to the
			// first layout.
			if (comboBoxLayoutTab.SelectedIndex == -1)
			{
				comboBoxLayoutTab.SelectedIndex = 0;
			}

			// Create some page numbers
			for (int i = 1; i < (Layouts.Count + 1); i++)
			{
				// One page entry per layout, so 3 layouts give "Page 1" to "Page 3".
				comboBoxPage.Items.Add("Page " + i.ToString());
			}

			Bookmark_ = bookMark;
			Units_ = pUnits;
			ColorChanged = true;

			// The units are attached before LoadBookmark, so the boxes already carry them when it
			// formats their text.
			textBoxX1.Attachment = Units_;
			textBoxY1.Attachment = Units_;
			textBoxX2.Attachment = Units_;
			textBoxY2.Attachment = Units_;
			LoadBookmark();
			// Panels are set here as well, even when setting the type text in LoadBookmark raised
			// no selection change.
			ProcessSettings();
		}

		// Load Bookmark
		public void LoadBookmark()
		{
			switch (Bookmark_.Type)
			{
				case BookmarkType.SnapshotView:
					comboBoxSelectType.Text = "Snapshot View";
					break;
				case BookmarkType.Hyperlink:
					// The flag is cleared before the type text is set, so a selection-change run
					// of ProcessSettings does not replace a saved hyperlink's own color and style.
					ColorChanged = false;
					comboBoxSelectType.Text = "Hyperlink";
					break;
				case BookmarkType.LinkToFile:
					comboBoxSelectType.Text = "Open a File";
					break;
				case BookmarkType.JumpToPage:
					comboBoxSelectType.Text = "Jump to Page";
					break;
				default:
					comboBoxSelectType.Text = "Jump to Page";
					break;
			}

			comboBoxStyle.SelectedIndex = Bookmark_.Style;
			textBoxTitle.Text = Bookmark_.Title;
			buttonColor.BackColor =	Color.FromArgb(Bookmark_.TextColor);

			// Page is 1-based; with 5 pages, Page 3 selects index 2, and Page 0 or 6 falls back to
			// index 0.
			if (Bookmark_.Page >= 1 && Bookmark_.Page <= comboBoxPage.Items.Count)
			{
				comboBoxPage.SelectedIndex = Bookmark_.Page - 1;
			}
			else
			{
				comboBoxPage.SelectedIndex = 0;
			}

			// Each value gets the plugin's default unit appended, and the plugin then reformats
			// the box below.
			textBoxX1.Text = Bookmark_.X1.ToString() + Plugin_.DefaultUnit();
			textBoxX2.Text = Bookmark_.X2.ToString() + Plugin_.DefaultUnit();
			textBoxY1.Text = Bookmark_.Y1.ToString() + Plugin_.DefaultUnit();
			textBoxY2.Text = Bookmark_.Y2.ToString() + Plugin_.DefaultUnit();

			comboBoxLayoutTab.Text = Bookmark_.Layout;

			Plugin_.OnTextFormat(textBoxX1);
			Plugin_.OnTextFormat(textBoxX2);
			Plugin_.OnTextFormat(textBoxY1);
			Plugin_.OnTextFormat(textBoxY2);

			textBoxFileName.Text = Bookmark_.FileName;
			textBoxURL.Text = Bookmark_.URL;
		}

		// Save Bookmark
		public void SaveBookmark()
		{
			// Text that matches no case leaves Type unchanged.
			switch (comboBoxSelectType.Text)
			{
				case "Snapshot View":
					Bookmark_.Type = BookmarkType.SnapshotView;
					break;
				case "Hyperlink":
					Bookmark_.Type = BookmarkType.Hyperlink;
					break;
				case "Open a File":
					Bookmark_.Type = BookmarkType.LinkToFile;
					break;
				case "Jump to Page":
					Bookmark_.Type = BookmarkType.JumpToPage;
					break;
			}

			Bookmark_.Style = comboBoxStyle.SelectedIndex;
			Bookmark_.Title = textBoxTitle.Text;
			Bookmark_.TextColor = buttonColor.BackColor.ToArgb();

			// Page and Layout are written only for these two types, so other types keep their
			// earlier values.
			if (Bookmark_.Type == BookmarkType.JumpToPage)
			{
				Bookmark_.Page = comboBoxPage.SelectedIndex + 1;
				Bookmark_.Layout = (string) comboBoxLayoutTab.Items[comboBoxPage.SelectedIndex];
			}
			else if (Bookmark_.Type == BookmarkType.SnapshotView)
			{
				// For a snapshot, Page holds the 1-based position of the chosen layout.
				Bookmark_.Page = comboBoxLayoutTab.SelectedIndex + 1;
				Bookmark_.Layout = comboBoxLayoutTab.Text;
			}

			// Unboxing requires each box's Data to hold a boxed Double.
			Bookmark_.X1 = (Double) textBoxX1.Data;
			Bookmark_.X2 = (Double) textBoxX2.Data;
			Bookmark_.Y1 = (Double) textBoxY1.Data;
			Bookmark_.Y2 = (Double) textBoxY2.Data;

			// File name and URL are stored whatever the type is.
			Bookmark_.FileName = textBoxFileName.Text;
			Bookmark_.URL = textBoxURL.Text;
		}

		// Process Type
		public void ProcessSettings()
		{
			// Set each bookmark type panel to be invisible
			panelSnapshot.Visible = false;
			panelHyperlink.Visible = false;
			panelOpenFile.Visible = false;
			panelJumpToPage.Visible = false;

			// Set panel according to selected type
			switch (comboBoxSelectType.Text)
			{
				case "Snapshot View":
					panelSnapshot.Visible = true;
					break;
				case "Hyperlink":
					panelHyperlink.Visible = true;
					break;
				case "Open a File":
					panelOpenFile.Visible = true;
					break;
				case "Jump to Page":
					panelJumpToPage.Visible = true;
					break;
			}

			// If hyperlink and default hyperlink colors not yet applied
			if ((panelHyperlink.Visible == true) && (ColorChanged == true))
			{
				// Index 1 of the style list is "Italics".
				buttonColor.BackColor = Color.Blue;
				comboBoxStyle.SelectedIndex = 1;
				ColorChanged = false;
			}
		}

		// Bookmark Property
		public BookmarkNode Bookmark
		{
			get {return Bookmark_;}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxStep1 = new System.Windows.Forms.GroupBox();
			this.comboBoxStyle = new System.Windows.Forms.ComboBox();
			this.labelStyle = new System.Windows.Forms.Label();
			this.buttonColor = new System.Windows.Forms.Button();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelColor = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.groupBoxStep2 = new System.Windows.Forms.GroupBox();
			this.panelSnapshot = new System.Windows.Forms.Panel();
			this.textBoxY2 = new SelviDex.PushbuttonTextBox();
			this.textBoxX2 = new SelviDex.PushbuttonTextBox();
			this.textBoxY1 = new SelviDex.PushbuttonTextBox();
			this.textBoxX1 = new SelviDex.PushbuttonTextBox();
			this.buttonGetRect = new System.Windows.Forms.Button();
			this.comboBoxLayoutTab = new System.Windows.Forms.ComboBox();
			this.labelLayoutTab = new System.Windows.Forms.Label();
			this.labelY2 = new System.Windows.Forms.Label();
			this.labelY1 = new System.Windows.Forms.Label();
			this.labelX2 = new System.Windows.Forms.Label();
			this.labelX1 = new System.Windows.Forms.Label();
			this.labelSnapshotView = new System.Windows.Forms.Label();
			this.panelJumpToPage = new System.Windows.Forms.Panel();
			this.comboBoxPage = new System.Windows.Forms.ComboBox();
			this.labelPage = new System.Windows.Forms.Label();
			this.labelJumpToPage = new System.Windows.Forms.Label();
			this.comboBoxSelectType = new System.Windows.Forms.ComboBox();
			this.panelOpenFile = new System.Windows.Forms.Panel();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxFileName = new System.Windows.Forms.TextBox();
			this.labelFileName = new System.Windows.Forms.Label();
			this.labelOpenFile = new System.Windows.Forms.Label();
			this.panelHyperlink = new System.Windows.Forms.Panel();
			this.textBoxURL = new System.Windows.Forms.TextBox();
			this.labelURL = new System.Windows.Forms.Label();
			this.labelHyperlink = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxStep1.SuspendLayout();
			this.groupBoxStep2.SuspendLayout();
			this.panelSnapshot.SuspendLayout();
			this.panelJumpToPage.SuspendLayout();
			this.panelOpenFile.SuspendLayout();
			this.panelHyperlink.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxStep1
			// 
			this.groupBoxStep1.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								this.comboBoxStyle,
																																								this.labelStyle,
																																								this.buttonColor,
																																								this.labelTitle,
																																								this.labelColor,
																																								this.textBoxTitle});
			this.groupBoxStep1.Location = new System.Drawing.Point(16, 24);
			this.groupBoxStep1.Name = "groupBoxStep1";
			this.groupBoxStep1.Size = new System.Drawing.Size(504, 136);
			this.groupBoxStep1.TabIndex = 0;
			this.groupBoxStep1.TabStop = false;
			this.groupBoxStep1.Text = "Step 1: Bookmark Appearance";
			// 
			// comboBoxStyle
			// 
			this.comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxStyle.Items.AddRange(new object[] {
																											 "None",
																											 "Italics",
																											 "Bold",
																											 "Bold-Italics"});
			this.comboBoxStyle.Location = new System.Drawing.Point(368, 32);
			this.comboBoxStyle.Name = "comboBoxStyle";
			this.comboBoxStyle.Size = new System.Drawing.Size(120, 25);
			this.comboBoxStyle.TabIndex = 1;
			// 
			// labelStyle
			// 
			this.labelStyle.Location = new System.Drawing.Point(288, 32);
			this.labelStyle.Name = "labelStyle";
			this.labelStyle.Size = new System.Drawing.Size(64, 25);
			this.labelStyle.TabIndex = 4;
			this.labelStyle.Text = "Style:";
			this.labelStyle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonColor
			// 
			this.buttonColor.BackColor = System.Drawing.Color.Black;
			this.buttonColor.Location = new System.Drawing.Point(368, 72);
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.Size = new System.Drawing.Size(32, 32);
			this.buttonColor.TabIndex = 2;
			this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(16, 40);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(136, 25);
			this.labelTitle.TabIndex = 5;
			this.labelTitle.Text = "Title:";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelColor
			// 
			this.labelColor.Location = new System.Drawing.Point(288, 80);
			this.labelColor.Name = "labelColor";
			this.labelColor.Size = new System.Drawing.Size(64, 25);
			this.labelColor.TabIndex = 3;
			this.labelColor.Text = "Color:";
			this.labelColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.Location = new System.Drawing.Point(16, 72);
			this.textBoxTitle.MaxLength = 128;
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.Size = new System.Drawing.Size(256, 25);
			this.textBoxTitle.TabIndex = 0;
			this.textBoxTitle.Text = "";
			// 
			// groupBoxStep2
			// 
			this.groupBoxStep2.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								this.panelSnapshot,
																																								this.panelJumpToPage,
																																								this.comboBoxSelectType,
																																								this.panelOpenFile,
																																								this.panelHyperlink});
			this.groupBoxStep2.Location = new System.Drawing.Point(16, 176);
			this.groupBoxStep2.Name = "groupBoxStep2";
			this.groupBoxStep2.Size = new System.Drawing.Size(504, 272);
			this.groupBoxStep2.TabIndex = 1;
			this.groupBoxStep2.TabStop = false;
			this.groupBoxStep2.Text = "Step 2: Bookmark Functionality";
			// 
			// panelSnapshot
			// 
			this.panelSnapshot.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								 this.textBoxY2,
																																								 this.textBoxX2,
																																								 this.textBoxY1,
																																								 this.textBoxX1,
																																								 this.buttonGetRect,
																																								 this.comboBoxLayoutTab,
																																								 this.labelLayoutTab,
																																								 this.labelY2,
																																								 this.labelY1,
																																								 this.labelX2,
																																								 this.labelX1,
																																								 this.labelSnapshotView});
			this.panelSnapshot.Location = new System.Drawing.Point(16, 64);
			this.panelSnapshot.Name = "panelSnapshot";
			this.panelSnapshot.Size = new System.Drawing.Size(472, 192);
			this.panelSnapshot.TabIndex = 3;
			// 
			// textBoxY2
			// 
			this.textBoxY2.Attachment = null;
			this.textBoxY2.Buffer = null;
			this.textBoxY2.Data = null;
			this.textBoxY2.Location = new System.Drawing.Point(224, 96);
			this.textBoxY2.Name = "textBoxY2";
			this.textBoxY2.Precision = ((System.Int16)(0));
			this.textBoxY2.Size = new System.Drawing.Size(88, 25);
			this.textBoxY2.TabIndex = 4;
			this.textBoxY2.Text = "";
			this.textBoxY2.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxY2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			// 
			// textBoxX2
			// 
			this.textBoxX2.Attachment = null;
			this.textBoxX2.Buffer = null;
			this.textBoxX2.Data = null;
			this.textBoxX2.Location = new System.Drawing.Point(224, 56);
			this.textBoxX2.Name = "textBoxX2";
			this.textBoxX2.Precision = ((System.Int16)(0));
			this.textBoxX2.Size = new System.Drawing.Size(88, 25);
			this.textBoxX2.TabIndex = 2;
			this.textBoxX2.Text = "";
			this.textBoxX2.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxX2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			// 
			// textBoxY1
			// 
			this.textBoxY1.Attachment = null;
			this.textBoxY1.Buffer = null;
			this.textBoxY1.Data = null;
			this.textBoxY1.Location = new System.Drawing.Point(80, 96);
			this.textBoxY1.Name = "textBoxY1";
			this.textBoxY1.Precision = ((System.Int16)(0));
			this.textBoxY1.Size = new System.Drawing.Size(88, 25);
			this.textBoxY1.TabIndex = 3;
			this.textBoxY1.Text = "";
			this.textBoxY1.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxY1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			// 
			// textBoxX1
			// 
			this.textBoxX1.Attachment = null;
			this.textBoxX1.Buffer = null;
			this.textBoxX1.Data = null;
			this.textBoxX1.Location = new System.Drawing.Point(80, 56);
			this.textBoxX1.Name = "textBoxX1";
			this.textBoxX1.Precision = ((System.Int16)(0));
			this.textBoxX1.Size = new System.Drawing.Size(88, 25);
			this.textBoxX1.TabIndex = 1;
			this.textBoxX1.Text = "";
			this.textBoxX1.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxX1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			// 
			// buttonGetRect
			// 
			this.buttonGetRect.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.buttonGetRect.Location = new System.Drawing.Point(336, 56);
			this.buttonGetRect.Name = "buttonGetRect";
			this.buttonGetRect.Size = new System.Drawing.Size(104, 24);
			this.buttonGetRect.TabIndex = 0;
			this.buttonGetRect.Text = "Get Rect >";
			this.buttonGetRect.Click += new System.EventHandler(this.buttonGetRect_Click);
			// 
			// comboBoxLayoutTab
			// 
			this.comboBoxLayoutTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLayoutTab.Location = new System.Drawing.Point(144, 144);
			this.comboBoxLayoutTab.Name = "comboBoxLayoutTab";
			this.comboBoxLayoutTab.Size = new System.Drawing.Size(296, 25);
			this.comboBoxLayoutTab.TabIndex = 5;
			// 
			// labelLayoutTab
			// 
			this.labelLayoutTab.Location = new System.Drawing.Point(48, 144);
			this.labelLayoutTab.Name = "labelLayoutTab";
			this.labelLayoutTab.Size = new System.Drawing.Size(96, 25);
			this.labelLayoutTab.TabIndex = 10;
			this.labelLayoutTab.Text = "Layout Tab:";
			this.labelLayoutTab.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelY2
			// 
			this.labelY2.Location = new System.Drawing.Point(184, 96);
			this.labelY2.Name = "labelY2";
			this.labelY2.Size = new System.Drawing.Size(40, 25);
			this.labelY2.TabIndex = 9;
			this.labelY2.Text = "Y2:";
			this.labelY2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelY1
			// 
			this.labelY1.Location = new System.Drawing.Point(40, 96);
			this.labelY1.Name = "labelY1";
			this.labelY1.Size = new System.Drawing.Size(40, 25);
			this.labelY1.TabIndex = 8;
			this.labelY1.Text = "Y1:";
			this.labelY1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelX2
			// 
			this.labelX2.Location = new System.Drawing.Point(184, 56);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(40, 25);
			this.labelX2.TabIndex = 7;
			this.labelX2.Text = "X2:";
			this.labelX2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelX1
			// 
			this.labelX1.Location = new System.Drawing.Point(40, 56);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(40, 25);
			this.labelX1.TabIndex = 6;
			this.labelX1.Text = "X1:";
			this.labelX1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelSnapshotView
			// 
			this.labelSnapshotView.Location = new System.Drawing.Point(16, 16);
			this.labelSnapshotView.Name = "labelSnapshotView";
			this.labelSnapshotView.Size = new System.Drawing.Size(248, 24);
			this.labelSnapshotView.TabIndex = 11;
			this.labelSnapshotView.Text = "Snapshot View Rectangle:";
			// 
			// panelJumpToPage
			// 
			this.panelJumpToPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																																									 this.comboBoxPage,
																																									 this.labelPage,
																																									 this.labelJumpToPage});
			this.panelJumpToPage.Location = new System.Drawing.Point(16, 64);
			this.panelJumpToPage.Name = "panelJumpToPage";
			this.panelJumpToPage.Size = new System.Drawing.Size(472, 192);
			this.panelJumpToPage.TabIndex = 4;
			// 
			// comboBoxPage
			// 
			this.comboBoxPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPage.Location = new System.Drawing.Point(224, 64);
			this.comboBoxPage.Name = "comboBoxPage";
			this.comboBoxPage.Size = new System.Drawing.Size(120, 25);
			this.comboBoxPage.TabIndex = 0;
			// 
			// labelPage
			// 
			this.labelPage.Location = new System.Drawing.Point(136, 72);
			this.labelPage.Name = "labelPage";
			this.labelPage.Size = new System.Drawing.Size(72, 24);
			this.labelPage.TabIndex = 1;
			this.labelPage.Text = "Page:";
			// 
			// labelJumpToPage
			// 
			this.labelJumpToPage.Location = new System.Drawing.Point(16, 16);
			this.labelJumpToPage.Name = "labelJumpToPage";
			this.labelJumpToPage.Size = new System.Drawing.Size(136, 24);
			this.labelJumpToPage.TabIndex = 2;
			this.labelJumpToPage.Text = "Jump to Page:";
			// 
			// comboBoxSelectType
			// 
			this.comboBoxSelectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSelectType.Items.AddRange(new object[] {
																														"Snapshot View",
																														"Open a File",
																														"Hyperlink",
																														"Jump to Page"});
			this.comboBoxSelectType.Location = new System.Drawing.Point(16, 24);
			this.comboBoxSelectType.Name = "comboBoxSelectType";
			this.comboBoxSelectType.Size = new System.Drawing.Size(296, 25);
			this.comboBoxSelectType.TabIndex = 1;
			this.comboBoxSelectType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectType_SelectedIndexChanged);
			// 
			// panelOpenFile
			// 
			this.panelOpenFile.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								this.buttonBrowse,
																																								this.textBoxFileName,
																																								this.labelFileName,
																																								this.labelOpenFile});
			this.panelOpenFile.Location = new System.Drawing.Point(16, 64);
			this.panelOpenFile.Name = "panelOpenFile";
			this.panelOpenFile.Size = new System.Drawing.Size(472, 192);
			this.panelOpenFile.TabIndex = 2;
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(336, 112);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(104, 24);
			this.buttonBrowse.TabIndex = 1;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// textBoxFileName
			// 
			this.textBoxFileName.Location = new System.Drawing.Point(120, 72);
			this.textBoxFileName.Name = "textBoxFileName";
			this.textBoxFileName.Size = new System.Drawing.Size(320, 25);
			this.textBoxFileName.TabIndex = 2;
			this.textBoxFileName.Text = "";
			// 
			// labelFileName
			// 
			this.labelFileName.Location = new System.Drawing.Point(32, 72);
			this.labelFileName.Name = "labelFileName";
			this.labelFileName.Size = new System.Drawing.Size(80, 23);
			this.labelFileName.TabIndex = 3;
			this.labelFileName.Text = "File Name:";
			// 
			// labelOpenFile
			// 
			this.labelOpenFile.Location = new System.Drawing.Point(16, 16);
			this.labelOpenFile.Name = "labelOpenFile";
			this.labelOpenFile.Size = new System.Drawing.Size(120, 24);
			this.labelOpenFile.TabIndex = 0;
			this.labelOpenFile.Text = "Open a File:";
			// 
			// panelHyperlink
			// 
			this.panelHyperlink.Controls.AddRange(new System.Windows.Forms.Control[] {
																																									this.textBoxURL,
																																									this.labelURL,
																																									this.labelHyperlink});
			this.panelHyperlink.Location = new System.Drawing.Point(16, 64);
			this.panelHyperlink.Name = "panelHyperlink";
			this.panelHyperlink.Size = new System.Drawing.Size(464, 192);
			this.panelHyperlink.TabIndex = 0;
			// 
			// textBoxURL
			// 
			this.textBoxURL.Location = new System.Drawing.Point(32, 104);
			this.textBoxURL.Name = "textBoxURL";
			this.textBoxURL.Size = new System.Drawing.Size(408, 25);
			this.textBoxURL.TabIndex = 0;
			this.textBoxURL.Text = "";
			// 
			// labelURL
			// 
			this.labelURL.Location = new System.Drawing.Point(32, 72);
			this.labelURL.Name = "labelURL";
			this.labelURL.Size = new System.Drawing.Size(272, 24);
			this.labelURL.TabIndex = 1;
			this.labelURL.Text = "Enter a URL for the Link:";
			// 
			// labelHyperlink
			// 
			this.labelHyperlink.Location = new System.Drawing.Point(16, 16);
			this.labelHyperlink.Name = "labelHyperlink";
			this.labelHyperlink.Size = new System.Drawing.Size(168, 24);
			this.labelHyperlink.TabIndex = 2;
			this.labelHyperlink.Text = "Hyperlink:";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(248, 464);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(80, 24);
			this.buttonOk.TabIndex = 2;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(344, 464);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(440, 464);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(80, 24);
			this.buttonHelp.TabIndex = 4;
			this.buttonHelp.Text = "Help";
			// 
			// CustomBookmark
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(538, 502);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																 this.buttonHelp,
																																 this.buttonCancel,
																																 this.buttonOk,
																																 this.groupBoxStep2,
																																 this.groupBoxStep1});
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomBookmark";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Custom Bookmark";
			this.groupBoxStep1.ResumeLayout(false);
			this.groupBoxStep2.ResumeLayout(false);
			this.panelSnapshot.ResumeLayout(false);
			this.panelJumpToPage.ResumeLayout(false);
			this.panelOpenFile.ResumeLayout(false);
			this.panelHyperlink.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Form Events

		// Color Tab Button Clicked
		private void buttonColor_Click(object sender, System.EventArgs e)
		{
			// The dialog opens on the current color, and the button's color changes only if the
			// user confirms.
			colorDialog.Color = buttonColor.BackColor;
			DialogResult dr = colorDialog.ShowDialog(this);
			if (dr == DialogResult.OK)
			{
				buttonColor.BackColor = colorDialog.Color;
			}
		}

		// Bookmark Type Selection Changed
		private void comboBoxSelectType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ProcessSettings();
		}

		// Browse Button Clicked
		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				textBoxFileName.Text = openFileDialog.FileName;
			}
		}

		// Get Rect Button Clicked
		private void buttonGetRect_Click(object sender, System.EventArgs e)
		{
			// Saves the current entries into the node before the button's Retry result closes the
			// dialog.
			SaveBookmark();
		}

		// OK Button Clicked
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// The node is updated before validation, so it already holds the entries even when the
			// dialog stays open.
			SaveBookmark();

			if (textBoxTitle.Text.Trim() == "")
			{
				// Setting None here cancels the OK result of the button, which keeps the form open
				// while the message is shown.
				DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(Handle, "MSG_ERR_BOOKMARK_NOTITLE");
			}
			else if (Bookmark_.Type == BookmarkType.Hyperlink)
			{
				if (textBoxURL.Text.Trim() == "")
				{
					DialogResult = DialogResult.None;
					PushbuttonPub.MsgBox(Handle, "MSG_ERR_BOOKMARK_NOURL");
				}
			}
			else if (Bookmark_.Type == BookmarkType.LinkToFile)
			{
				if (textBoxFileName.Text.Trim() == "")
				{
					DialogResult = DialogResult.None;
					PushbuttonPub.MsgBox(Handle, "MSG_ERR_BOOKMARK_NOFILENAME");
				}
			}
		}
		#endregion

		#region Event Procedures
		// Key Pressed in Text Box
		private void textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				// Marking Enter as handled stops the key from being processed any further, and the
				// box is then formatted just as it is when it loses focus.
				e.Handled = true;
				Plugin_.OnTextFormat(sender);
			}
		}

		// Text Box Losing Focus - Do OnTextFormat
		public void OnTextFormat(object sender, System.EventArgs e)
		{
			// The Leave handler formats the box only when a plugin is set.
			if (Plugin_ != null)
			{
				Plugin_.OnTextFormat(sender);
			}
		}
		#endregion
	}
}
