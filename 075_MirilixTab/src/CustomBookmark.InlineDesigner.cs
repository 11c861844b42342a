/*
 * Edits one BookmarkNode in a modal dialog. The constructor fills the layout and page lists and
 * copies the node into the controls with LoadBookmark. ProcessSettings then shows only the panel
 * for the chosen type, and it runs again on every change of the type combo. OK and the Get Rect
 * button write the controls back into the same node with SaveBookmark, and the caller reads that
 * node through the Bookmark property. When a required field is empty, the handler sets
 * DialogResult to None so the dialog stays open. The four coordinate boxes share one Units object
 * and are formatted through the plugin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelviDex;
using Mirilix.Plugin.Localization;
using System.Diagnostics;

namespace Mirilix.Tab
{
	/// <summary>
	/// Summary description for CustomBookmark.
	/// </summary>
	public class CustomBookmark : Form
	{
		private GroupBox groupBoxStep1;
		private GroupBox groupBoxStep2;
		private Label labelTitle;
		private Label labelStyle;
		private Label labelColor;
		private Button buttonColor;
		private ComboBox comboBoxStyle;
		private Label labelSnapshotView;
		private Label labelX1;
		private Label labelX2;
		private Label labelY1;
		private Label labelY2;
		private PushbuttonTextBox textBoxX1;
		private PushbuttonTextBox textBoxY1;
		private PushbuttonTextBox textBoxX2;
		private PushbuttonTextBox textBoxY2;
		private Label labelLayoutTab;
		private ComboBox comboBoxLayoutTab;
		private Button buttonGetRect;
		private Label labelHyperlink;
		private Label labelURL;
		private TextBox textBoxURL;
		private Label labelOpenFile;
		private Label labelFileName;
		private Button buttonBrowse;
		private Label labelJumpToPage;
		private Label labelPage;
		private TextBox textBoxFileName;
		private ComboBox comboBoxPage;
		private Button buttonOk;
		private Button buttonCancel;
		private Button buttonHelp;
		private ComboBox comboBoxSelectType;
		private TextBox textBoxTitle;
		private System.ComponentModel.Container components = null;
		private ColorDialog colorDialog;
		private Panel panelJumpToPage;
		private Panel panelOpenFile;
		private Panel panelHyperlink;
		private Panel panelSnapshot;
		private OpenFileDialog openFileDialog;

		/// <summary>
		/// The node being edited. SaveBookmark writes into this same instance, and the Bookmark
		/// property returns it, so the caller sees every saved change on the object it passed in.
		/// </summary>
		private BookmarkNode m_oBookmark = null;
		/// <summary>
		/// Shared as the Attachment of all four coordinate text boxes.
		/// </summary>
		private Units m_oUnits = null;
		/// <summary>
		/// Supplies the unit suffix for coordinates, the text formatting for the coordinate boxes,
		/// and whether Get Rect is enabled.
		/// </summary>
		private APlugin m_oPlugin = null;
		/// <summary>
		/// Stays true until the hyperlink defaults have been applied or the loaded bookmark is
		/// already a hyperlink. This keeps ProcessSettings from overwriting the colour and style
		/// every time Hyperlink is chosen.
		/// </summary>
		private Boolean HyperFirstTime;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="bookMark">BookmarkNode</param>
		/// <param name="pPlugin">plugin object</param>
		/// <param name="Layouts">names of layouts inside the PDF</param>
		/// <param name="CurrentLayout">Current layout</param>
		/// <param name="pUnits">units</param>
		public CustomBookmark(BookmarkNode bookMark, APlugin pPlugin, System.Collections.Generic.List<string> Layouts, string CurrentLayout, Units pUnits)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because it replaces comboBoxStyle.Items[0..3] by
			// index, and those four items are only added there.
			LocalizeTextContent();

			m_oPlugin = pPlugin;
			foreach (string oName in Layouts)
			{
				comboBoxLayoutTab.Items.Add(oName);
			}

			buttonGetRect.Enabled = m_oPlugin.EnableGetPoint;

			// On a DropDownList combo, setting Text selects the matching item. If CurrentLayout is
			// not in the list, SelectedIndex stays -1 and the first layout is used instead.
			// Layouts must hold at least one name, because setting index 0 on an empty list
			// throws.
			comboBoxLayoutTab.Text = CurrentLayout;
			if (comboBoxLayoutTab.SelectedIndex == -1)
				comboBoxLayoutTab.SelectedIndex = 0;

			// Adds one page entry per layout, so entry i is page i+1 of Layouts[i]. For example,
			// {"A","B"} gives page 1 (A) and page 2 (B). SaveBookmark relies on this alignment
			// with comboBoxLayoutTab's items.
			for (Int32 i = 0; i < Layouts.Count; i++)
			{
				comboBoxPage.Items.Add(CoreLoc.Translated.MsgPage + (i + 1).ToString() +
					" (" + Layouts[i] + ")");
			}

			m_oBookmark = bookMark;
			m_oUnits = pUnits;
			// Set before LoadBookmark, which clears it for a bookmark that is already a hyperlink.
			HyperFirstTime = true;

			textBoxX1.Attachment = m_oUnits;
			textBoxY1.Attachment = m_oUnits;
			textBoxX2.Attachment = m_oUnits;
			textBoxY2.Attachment = m_oUnits;

			// Load first so the type combo holds the node's type, then ProcessSettings shows the
			// matching panel.
			LoadBookmark();
			ProcessSettings();
		}
		/// <summary>
		/// Localizes the text content of dialog.
		/// </summary>
		private void LocalizeTextContent()
		{
			//
			// Localize Various Texts
			//
			Text = CoreLoc.Translated.Text_CustomBookmark;

			//
			// Localize Content
			//
			buttonGetRect.Text = CoreLoc.Translated.ButtonGetRect;
			// These positions matter because the selected index itself is stored as the bookmark's
			// Style, so entries 0 to 3 must keep their order.
			comboBoxStyle.Items[0] = CoreLoc.Translated.StrNone;
			comboBoxStyle.Items[1] = CoreLoc.Translated.ComboBoxStyleItems1;
			comboBoxStyle.Items[2] = CoreLoc.Translated.ComboBoxStyleItems2;
			comboBoxStyle.Items[3] = CoreLoc.Translated.ComboBoxStyleItems3;
			groupBoxStep1.Text = CoreLoc.Translated.GroupBoxStep1_CustomBookmark;
			groupBoxStep2.Text = CoreLoc.Translated.GroupBoxStep2_CustomBookmark;
			labelColor.Text = CoreLoc.Translated.LabelColor;
			labelFileName.Text = CoreLoc.Translated.LabelFileName;
			labelHyperlink.Text = CoreLoc.Translated.LabelHyperlink;
			labelJumpToPage.Text = CoreLoc.Translated.LabelJumpToPage;
			labelLayoutTab.Text = CoreLoc.Translated.LabelLayoutTab ;
			labelOpenFile.Text = CoreLoc.Translated.LabelOpenFile;
			labelPage.Text = CoreLoc.Translated.LabelPage;
			labelSnapshotView.Text = CoreLoc.Translated.LabelSnapshotView;
			labelStyle.Text = CoreLoc.Translated.LabelStyle;
			labelTitle.Text = CoreLoc.Translated.LabelTitle_CustomBookmark;
			labelURL.Text = CoreLoc.Translated.StrEnterAURLForTheLinkColon;
			labelX1.Text = CoreLoc.Translated.LabelX1;
			labelX2.Text = CoreLoc.Translated.LabelX2;
			labelY1.Text = CoreLoc.Translated.LabelY1;
			labelY2.Text = CoreLoc.Translated.LabelY2;
			buttonBrowse.Text = CoreLoc.Translated.ButtonSetFolder;
			buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
			buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
			buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
		}

		/// <summary>
		/// Loads bookmark object into its output window
		/// </summary>
		public void LoadBookmark()
		{
			// Setting the combo's Text selects that entry, which raises SelectedIndexChanged and
			// so runs ProcessSettings. DrawingRoot, Layout, DrawingLayout and any other value fall
			// through to JumpToPage.
			switch (m_oBookmark.Type)
			{
				case BookmarkType.SnapshotView:
					comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems;
					break;
				case BookmarkType.Hyperlink:
					// Clearing the flag means a loaded hyperlink keeps its stored colour and style
					// rather than getting the blue defaults.
					HyperFirstTime = false;
					comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems2;
					break;
				case BookmarkType.LinkToFile:
					comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems1;
					break;
				case BookmarkType.JumpToPage:
				default:
					comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
					break;
			}

			// Style is used directly as the index. -1 clears the selection, and any value outside
			// -1 to 3 makes the setter throw.
			comboBoxStyle.SelectedIndex = m_oBookmark.Style;

			textBoxTitle.Text = m_oBookmark.Title;
			// TextColor is a packed ARGB integer, and ToArgb in SaveBookmark packs it back the
			// same way.
			buttonColor.BackColor = Color.FromArgb(m_oBookmark.TextColor);

			//Bookmark page references are 1 base
			if ((m_oBookmark.Page >= 1) && (m_oBookmark.Page <= comboBoxPage.Items.Count))
			{
				// Converts the 1-based page to a 0-based index, so Page 3 selects index 2. Zero,
				// negative or too-large pages fall back to the first entry.
				comboBoxPage.SelectedIndex = m_oBookmark.Page - 1;
			}
			else
			{
				//reset to first page
				comboBoxPage.SelectedIndex = 0;
			}

			// Each value gets the plugin's default unit appended, then the same plugin formatting
			// pass that each box gets on Leave or Enter.
			textBoxX1.Text = m_oBookmark.X1.ToString() + m_oPlugin.DefaultUnit();
			textBoxX2.Text = m_oBookmark.X2.ToString() + m_oPlugin.DefaultUnit();
			textBoxY1.Text = m_oBookmark.Y1.ToString() + m_oPlugin.DefaultUnit();
			textBoxY2.Text = m_oBookmark.Y2.ToString() + m_oPlugin.DefaultUnit();
			comboBoxLayoutTab.Text = m_oBookmark.Layout;

			m_oPlugin.OnTextFormat(textBoxX1);
			m_oPlugin.OnTextFormat(textBoxX2);
			m_oPlugin.OnTextFormat(textBoxY1);
			m_oPlugin.OnTextFormat(textBoxY2);

			textBoxFileName.Text = m_oBookmark.FileName;
			textBoxURL.Text = m_oBookmark.URL;
		}

		/// <summary>
		/// Saves the data from the dialog into the bookmark object
		/// </summary>
		public void SaveBookmark()
		{
			// The type is found by comparing the displayed text with the localized entries. If
			// none match, Type is left as it was.
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems)
				m_oBookmark.Type = BookmarkType.SnapshotView;
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems2)
				m_oBookmark.Type = BookmarkType.Hyperlink;
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems1)
				m_oBookmark.Type = BookmarkType.LinkToFile;
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems3)
				m_oBookmark.Type = BookmarkType.JumpToPage;

			m_oBookmark.Style = comboBoxStyle.SelectedIndex;
			m_oBookmark.Title = textBoxTitle.Text;
			m_oBookmark.TextColor = buttonColor.BackColor.ToArgb();

			//Bookmarkpage references are 1 based
			if (m_oBookmark.Type == BookmarkType.JumpToPage)
			{
				m_oBookmark.Page = comboBoxPage.SelectedIndex + 1;
				m_oBookmark.Layout = (String)comboBoxLayoutTab.Items[comboBoxPage.SelectedIndex];
			}
			else if(m_oBookmark.Type == BookmarkType.SnapshotView)
			{
				m_oBookmark.Page = comboBoxLayoutTab.SelectedIndex + 1;
				m_oBookmark.Layout = comboBoxLayoutTab.Text;
			}

			// Runs for every type, not only SnapshotView. Each box's Data must hold a boxed
			// Double, because null or another boxed type throws on this cast.
			m_oBookmark.X1 = (Double)textBoxX1.Data;
			m_oBookmark.X2 = (Double)textBoxX2.Data;
			m_oBookmark.Y1 = (Double)textBoxY1.Data;
			m_oBookmark.Y2 = (Double)textBoxY2.Data;

			m_oBookmark.FileName = textBoxFileName.Text;
			m_oBookmark.URL = textBoxURL.Text;
		}

		#region Overrides

		/// <summary>
		/// Process bookmark dialog settings
		/// </summary>
		public void ProcessSettings()
		{
			// Hides every panel first so only one is shown. If the text matches no entry, all
			// panels stay hidden.
			panelSnapshot.Visible = false;
			panelHyperlink.Visible = false;
			panelOpenFile.Visible = false;
			panelJumpToPage.Visible = false;

			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems)
				panelSnapshot.Visible = true;
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems2)
				panelHyperlink.Visible = true;
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems1)
				panelOpenFile.Visible = true;
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems3)
				panelJumpToPage.Visible = true;

			// Applies the defaults once only: blue text and style entry 1. After that, the user's
			// own choices survive switching the type back and forth.
			if (panelHyperlink.Visible && HyperFirstTime)
			{
				//set up defaults for hyperlinks
				buttonColor.BackColor = Color.Blue;
				comboBoxStyle.SelectedIndex = 1;
				HyperFirstTime = false;
			}
		}

		/// <summary>
		/// Gets the latest Bookmark node 
		/// </summary>
		public BookmarkNode Bookmark
		{
			get
			{
				return m_oBookmark;
			}
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer's component container only when called from Dispose, not from
			// the finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomBookmark));
			this.groupBoxStep1 = new System.Windows.Forms.GroupBox();
			this.comboBoxStyle = new System.Windows.Forms.ComboBox();
			this.labelStyle = new System.Windows.Forms.Label();
			this.buttonColor = new System.Windows.Forms.Button();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelColor = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.groupBoxStep2 = new System.Windows.Forms.GroupBox();
			this.comboBoxSelectType = new System.Windows.Forms.ComboBox();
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
			this.groupBoxStep1.Controls.Add(this.comboBoxStyle);
			this.groupBoxStep1.Controls.Add(this.labelStyle);
			this.groupBoxStep1.Controls.Add(this.buttonColor);
			this.groupBoxStep1.Controls.Add(this.labelTitle);
			this.groupBoxStep1.Controls.Add(this.labelColor);
			this.groupBoxStep1.Controls.Add(this.textBoxTitle);
			resources.ApplyResources(this.groupBoxStep1, "groupBoxStep1");
			this.groupBoxStep1.Name = "groupBoxStep1";
			this.groupBoxStep1.TabStop = false;
			// 
			// comboBoxStyle
			// 
			this.comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxStyle.Items.AddRange(new object[] {
            "comboBoxStyle.Items",
            "comboBoxStyle.Items1",
            "comboBoxStyle.Items2",
            "comboBoxStyle.Items3"});
			resources.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
			this.comboBoxStyle.Name = "comboBoxStyle";
			// 
			// labelStyle
			// 
			resources.ApplyResources(this.labelStyle, "labelStyle");
			this.labelStyle.Name = "labelStyle";
			// 
			// buttonColor
			// 
			this.buttonColor.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.buttonColor, "buttonColor");
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.UseVisualStyleBackColor = false;
			this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// labelColor
			// 
			resources.ApplyResources(this.labelColor, "labelColor");
			this.labelColor.Name = "labelColor";
			// 
			// textBoxTitle
			// 
			resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			// 
			// groupBoxStep2
			// 
			this.groupBoxStep2.Controls.Add(this.comboBoxSelectType);
			this.groupBoxStep2.Controls.Add(this.panelSnapshot);
			this.groupBoxStep2.Controls.Add(this.panelJumpToPage);
			this.groupBoxStep2.Controls.Add(this.panelOpenFile);
			this.groupBoxStep2.Controls.Add(this.panelHyperlink);
			resources.ApplyResources(this.groupBoxStep2, "groupBoxStep2");
			this.groupBoxStep2.Name = "groupBoxStep2";
			this.groupBoxStep2.TabStop = false;
			// 
			// comboBoxSelectType
			// 
			this.comboBoxSelectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSelectType.Items.AddRange(new object[] {
            Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxSelectTypeItems,
            Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxSelectTypeItems1,
            Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxSelectTypeItems2,
            Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxSelectTypeItems3});
			resources.ApplyResources(this.comboBoxSelectType, "comboBoxSelectType");
			this.comboBoxSelectType.Name = "comboBoxSelectType";
			this.comboBoxSelectType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectType_SelectedIndexChanged);
			// 
			// panelSnapshot
			// 
			this.panelSnapshot.Controls.Add(this.textBoxY2);
			this.panelSnapshot.Controls.Add(this.textBoxX2);
			this.panelSnapshot.Controls.Add(this.textBoxY1);
			this.panelSnapshot.Controls.Add(this.textBoxX1);
			this.panelSnapshot.Controls.Add(this.buttonGetRect);
			this.panelSnapshot.Controls.Add(this.comboBoxLayoutTab);
			this.panelSnapshot.Controls.Add(this.labelLayoutTab);
			this.panelSnapshot.Controls.Add(this.labelY2);
			this.panelSnapshot.Controls.Add(this.labelY1);
			this.panelSnapshot.Controls.Add(this.labelX2);
			this.panelSnapshot.Controls.Add(this.labelX1);
			this.panelSnapshot.Controls.Add(this.labelSnapshotView);
			resources.ApplyResources(this.panelSnapshot, "panelSnapshot");
			this.panelSnapshot.Name = "panelSnapshot";
			// 
			// textBoxY2
			// 
			this.textBoxY2.Attachment = null;
			this.textBoxY2.Buffer = null;
			this.textBoxY2.Data = null;
			resources.ApplyResources(this.textBoxY2, "textBoxY2");
			this.textBoxY2.Name = "textBoxY2";
			this.textBoxY2.Precision = ((short)(0));
			this.textBoxY2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxY2.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxX2
			// 
			this.textBoxX2.Attachment = null;
			this.textBoxX2.Buffer = null;
			this.textBoxX2.Data = null;
			resources.ApplyResources(this.textBoxX2, "textBoxX2");
			this.textBoxX2.Name = "textBoxX2";
			this.textBoxX2.Precision = ((short)(0));
			this.textBoxX2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxX2.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxY1
			// 
			this.textBoxY1.Attachment = null;
			this.textBoxY1.Buffer = null;
			this.textBoxY1.Data = null;
			resources.ApplyResources(this.textBoxY1, "textBoxY1");
			this.textBoxY1.Name = "textBoxY1";
			this.textBoxY1.Precision = ((short)(0));
			this.textBoxY1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxY1.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxX1
			// 
			this.textBoxX1.Attachment = null;
			this.textBoxX1.Buffer = null;
			this.textBoxX1.Data = null;
			resources.ApplyResources(this.textBoxX1, "textBoxX1");
			this.textBoxX1.Name = "textBoxX1";
			this.textBoxX1.Precision = ((short)(0));
			this.textBoxX1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxX1.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// buttonGetRect
			// 
			this.buttonGetRect.DialogResult = System.Windows.Forms.DialogResult.Retry;
			resources.ApplyResources(this.buttonGetRect, "buttonGetRect");
			this.buttonGetRect.Name = "buttonGetRect";
			this.buttonGetRect.Click += new System.EventHandler(this.buttonGetRect_Click);
			// 
			// comboBoxLayoutTab
			// 
			this.comboBoxLayoutTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxLayoutTab, "comboBoxLayoutTab");
			this.comboBoxLayoutTab.Name = "comboBoxLayoutTab";
			// 
			// labelLayoutTab
			// 
			resources.ApplyResources(this.labelLayoutTab, "labelLayoutTab");
			this.labelLayoutTab.Name = "labelLayoutTab";
			// 
			// labelY2
			// 
			resources.ApplyResources(this.labelY2, "labelY2");
			this.labelY2.Name = "labelY2";
			// 
			// labelY1
			// 
			resources.ApplyResources(this.labelY1, "labelY1");
			this.labelY1.Name = "labelY1";
			// 
			// labelX2
			// 
			resources.ApplyResources(this.labelX2, "labelX2");
			this.labelX2.Name = "labelX2";
			// 
			// labelX1
			// 
			resources.ApplyResources(this.labelX1, "labelX1");
			this.labelX1.Name = "labelX1";
			// 
			// labelSnapshotView
			// 
			resources.ApplyResources(this.labelSnapshotView, "labelSnapshotView");
			this.labelSnapshotView.Name = "labelSnapshotView";
			// 
			// panelJumpToPage
			// 
			this.panelJumpToPage.Controls.Add(this.comboBoxPage);
			this.panelJumpToPage.Controls.Add(this.labelPage);
			this.panelJumpToPage.Controls.Add(this.labelJumpToPage);
			resources.ApplyResources(this.panelJumpToPage, "panelJumpToPage");
			this.panelJumpToPage.Name = "panelJumpToPage";
			// 
			// comboBoxPage
			// 
			this.comboBoxPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxPage, "comboBoxPage");
			this.comboBoxPage.Name = "comboBoxPage";
			// 
			// labelPage
			// 
			resources.ApplyResources(this.labelPage, "labelPage");
			this.labelPage.Name = "labelPage";
			// 
			// labelJumpToPage
			// 
			resources.ApplyResources(this.labelJumpToPage, "labelJumpToPage");
			this.labelJumpToPage.Name = "labelJumpToPage";
			// 
			// panelOpenFile
			// 
			this.panelOpenFile.Controls.Add(this.buttonBrowse);
			this.panelOpenFile.Controls.Add(this.textBoxFileName);
			this.panelOpenFile.Controls.Add(this.labelFileName);
			this.panelOpenFile.Controls.Add(this.labelOpenFile);
			resources.ApplyResources(this.panelOpenFile, "panelOpenFile");
			this.panelOpenFile.Name = "panelOpenFile";
			// 
			// buttonBrowse
			// 
			resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// textBoxFileName
			// 
			resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
			this.textBoxFileName.Name = "textBoxFileName";
			// 
			// labelFileName
			// 
			resources.ApplyResources(this.labelFileName, "labelFileName");
			this.labelFileName.Name = "labelFileName";
			// 
			// labelOpenFile
			// 
			resources.ApplyResources(this.labelOpenFile, "labelOpenFile");
			this.labelOpenFile.Name = "labelOpenFile";
			// 
			// panelHyperlink
			// 
			this.panelHyperlink.Controls.Add(this.textBoxURL);
			this.panelHyperlink.Controls.Add(this.labelURL);
			this.panelHyperlink.Controls.Add(this.labelHyperlink);
			resources.ApplyResources(this.panelHyperlink, "panelHyperlink");
			this.panelHyperlink.Name = "panelHyperlink";
			// 
			// textBoxURL
			// 
			resources.ApplyResources(this.textBoxURL, "textBoxURL");
			this.textBoxURL.Name = "textBoxURL";
			// 
			// labelURL
			// 
			resources.ApplyResources(this.labelURL, "labelURL");
			this.labelURL.Name = "labelURL";
			// 
			// labelHyperlink
			// 
			resources.ApplyResources(this.labelHyperlink, "labelHyperlink");
			this.labelHyperlink.Name = "labelHyperlink";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// CustomBookmark
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.groupBoxStep2);
			this.Controls.Add(this.groupBoxStep1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomBookmark";
			this.ShowInTaskbar = false;
			this.groupBoxStep1.ResumeLayout(false);
			this.groupBoxStep1.PerformLayout();
			this.groupBoxStep2.ResumeLayout(false);
			this.panelSnapshot.ResumeLayout(false);
			this.panelSnapshot.PerformLayout();
			this.panelJumpToPage.ResumeLayout(false);
			this.panelOpenFile.ResumeLayout(false);
			this.panelOpenFile.PerformLayout();
			this.panelHyperlink.ResumeLayout(false);
			this.panelHyperlink.PerformLayout();
			this.ResumeLayout(false);

		}
        #endregion

		private void buttonColor_Click(object sender, System.EventArgs e)
		{
			// Seeds the dialog with the current colour. Cancel leaves the button colour unchanged.
			colorDialog.Color = buttonColor.BackColor;
			DialogResult dialogResult;
			dialogResult = colorDialog.ShowDialog(this);
			if (dialogResult == DialogResult.OK)
				buttonColor.BackColor = colorDialog.Color;
		}

		private void comboBoxSelectType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ProcessSettings();
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
				textBoxFileName.Text = openFileDialog.FileName;
		}

		private void buttonGetRect_Click(object sender, System.EventArgs e)
		{
			// The button's DialogResult is Retry, so a click normally closes the dialog with
			// Retry. With an empty or blank title, resetting to None keeps the dialog open and
			// nothing is saved.
			if (textBoxTitle.Text.Trim() == "")
			{
				this.DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_BOOKMARK_NOTITLE);
				return;
			}

			// The node is saved before the dialog closes with Retry, so the caller gets the
			// current values.
			SaveBookmark();
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// Saving comes before the checks, so the node holds the edited values even when a
			// check fails and the dialog stays open.
			SaveBookmark();

			//we need to check for any errors before we exit those errors are:
			if (textBoxTitle.Text.Trim() == "")
			{
				this.DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_BOOKMARK_NOTITLE);
				return;
			}

			// A URL is required only for Hyperlink and a file name only for LinkToFile.
			// SnapshotView and JumpToPage need just a title.
			switch (m_oBookmark.Type)
			{
				case BookmarkType.Hyperlink:
					if (textBoxURL.Text.Trim() == "")
					{
						this.DialogResult = DialogResult.None;
						PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_BOOKMARK_NOURL);
						return;
					}
					break;

				case BookmarkType.LinkToFile:
					if (textBoxFileName.Text.Trim() == "")
					{
						this.DialogResult = DialogResult.None;
						PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_BOOKMARK_NOFILENAME);
						return;
					}
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Super simple event to help with textboxes not loosing focus when 'Enter' is hit.
		/// </summary>
		private void textBoxKeyPressHandler(Object sender, KeyPressEventArgs e)
		{
			// Enter arrives as '\r'. Marking it handled stops the default key processing, and the
			// box is formatted just as on Leave.
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
				m_oPlugin.OnTextFormat(sender);
			}

		}

		/// <summary>
		/// Handles the PushbuttonTextBox Leave event.
		/// </summary>
		public void OnTextFormat(object sender, EventArgs e)
		{
			// Skips formatting when no plugin is set. This can happen if Leave fires before the
			// constructor assigns the plugin.
			if (m_oPlugin != null)
				m_oPlugin.OnTextFormat(sender);
		}

		/// <summary>
		/// Handles the Click event of the buttonHelp Button.
		/// </summary>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			PushbuttonPub.ShowHelp(this, 490);
		}
	}
	/// <summary>
	/// BookmarkType is used to inform a custom bookmark dialog what the valid tabs to display are.
	/// </summary>
	public enum BookmarkType
	{
		/// <summary>
		/// NOTE: functionality not complete. drawing root was not present in mirilix opj parse code.
		/// </summary>
		DrawingRoot = 1,
		/// <summary>
		/// NOTE: currently there is no functionality for this type
		/// Another reclassification
		/// </summary>
		Layout,
		/// <summary>
		/// NOTE: Another example where you think the functionality would be there, but its user error
		/// to not appreciate the nuances in the PDF page structure. There is no sane way to determine what
		/// to do here in a generic way...what do you move to and how?
		/// A reclassification...
		/// </summary>
		DrawingLayout,
		/// <summary>
		/// creates a snapshot view custom bookmark
		/// </summary>
		SnapshotView,
		/// <summary>
		/// creates a hyperlink bookmark
		/// </summary>
		Hyperlink,
		/// <summary>
		/// creates a link to an external file bookmark
		/// </summary>
		LinkToFile,
		/// <summary>
		/// creates a bookmark that will navigate you to the specific page and layout you enter
		/// </summary>
		JumpToPage
	}  
}
