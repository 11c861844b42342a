/*
 * Lets the user pick a text stamp file from a stamp folder, preview it, and set its position,
 * page, blend mode, opacity, scale and rotation, writing the result into the TextStampItem passed
 * to the constructor. The constructor fills the page list and builds a file watcher that stays off
 * until Load has run LoadSettings, copied the item into the controls and pointed the watcher at
 * the stamp folder. Choosing a stamp loads it into the previewer, which resets the appearance
 * controls to that stamp's defaults. OK and Get Point both call SaveStamp to copy the controls
 * back into the item. OK then validates and keeps the dialog open on failure. File watcher events
 * arrive on the UI thread and rebuild the stamp list while keeping the current selection.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using SelviDex;
using System.Collections.Generic;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Core.Utilities;
using LocalizationUtil = Mirilix.Windows.Utilities.LocalizationUtil;
using System.Text;
using Mirilix.Windows.Utilities.Stamp;
using System.IO;
using SelviDex.GUI;
using System.Diagnostics;

namespace Mirilix.Tab
{
	/// <summary>
	/// Dialog for adding or editing a text stamp.
	/// </summary>
	public class FormAddTextStamp : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Dialog Controls

		private System.Windows.Forms.GroupBox groupBoxStampPosition;
		private System.Windows.Forms.ComboBox comboBoxLayoutTab;
		private System.Windows.Forms.Label labelLayoutTab;
		private System.Windows.Forms.Button buttonGetPoint;
		private SelviDex.PushbuttonTextBox textBoxY;
		private SelviDex.PushbuttonTextBox textBoxX;
		private System.Windows.Forms.Label labelY;
		private System.Windows.Forms.Label labelX;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.GroupBox groupBoxStampSelection;
		private System.Windows.Forms.Button buttonBrowseTemplate;
		private System.Windows.Forms.Label labelBrowseStamp;
		private System.Windows.Forms.ComboBox comboBoxStamps;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.Label labelCreationDate;
		private System.Windows.Forms.Label labelSize;
		private Mirilix.Core.Utilities.UI.BBFolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Button buttonEditStamps;
		private ToolTip toolTipFolderPreview;

		#endregion

		#region Properties

		public SelviDex.GUI.StampPreviewer StampPreviewer
		{
			get { return stampPreviewer; }
		}

		public TextStampItem Stamp
		{
			get { return m_oStampItem; }
		}

		/// <summary>
		/// Set by SaveStamp to a copy of the edited item when the existing-stamp set already
		/// contains it, otherwise null.
		/// </summary>
		public TextStampItem OldStamp
		{
			get;
			private set;
		}

		/// <summary>
		/// Null until the dialog closes with DialogResult.OK; FormAddTextStamp_FormClosing then
		/// fills it from the previewer.
		/// </summary>
		public Bitmap PreviewBitmap
		{
			get { return m_oPreviewBitmap; }
		}

		/// <summary>
		/// Scale is held as a percentage, so a Scale of 150 gives 1.5.
		/// </summary>
		public double PreviewBitmapScale
		{
			get { return ((double) m_oStampItem.Scale) / 100.0; }
		}

		public Point HotSpot
		{
			get { return stampPreviewer.HotSpot; }
		}

		#endregion

		#region Members

		private Label labelRotation;
		private Label labelDegrees;
		private NumericUpDown numericUpDownRotate;
		private Label labelName;
		private Label labelBlendMode;
		private Label labelOpacity;
		private ComboBox comboBoxBlendMode;
		private Label labelScale;
		private Label labelScalePercent;
		private Label labelOpacityPercent;
		private NumericUpDown numericUpDownOpacity;
		private NumericUpDown numericUpDownScale;
		private Label labelInchY;
		private Label labelInchX;
		private StampPreviewer stampPreviewer;
		/// <summary>
		/// Created in the constructor but only enabled in FormAddTextStamp_Load, after LoadSettings
		/// has settled m_sTemplateFolder.
		/// </summary>
		private FileSystemWatcher m_oFileWatcher;
		private APlugin m_oPlugin;
		/// <summary>
		/// Folder that holds the listed stamp files; every stamp path is built as this folder plus
		/// "\\" plus the combo box text. It is set from StampUtil, then from the edited item's
		/// path, or from the folder browser.
		/// </summary>
		private string m_sTemplateFolder;
		private Bitmap m_oPreviewBitmap;
		/// <summary>
		/// Remembers the selected file name across list rebuilds; it is cleared only once the name
		/// is reselected, so it survives an event in which the file is briefly missing.
		/// </summary>
		private string m_sCachedStamp;

		private TextStampItem m_oStampItem;
		/// <summary>
		/// Stamps already present; used by buttonOK_Click to reject duplicates and by SaveStamp to
		/// decide OldStamp.
		/// </summary>
		private HashSet<TextStampItem> m_oExistingStamps;

		#endregion

		#region Constructors

		/// <summary>
		/// pItem is kept by reference and written to by SaveStamp, so the caller's object holds the
		/// new values after OK or Get Point.
		/// </summary>
		public FormAddTextStamp(TextStampItem pItem, APlugin pPlugin, Units pUnits, HashSet<TextStampItem> pStamps)
		{
			m_oPlugin = pPlugin;
			m_oStampItem = pItem; 
			m_oExistingStamps = pStamps;
			InitializeComponent();

			labelLayoutTab.Text = LocalizationUtil.GetDescriptorWithTabLabel(m_oPlugin.PageDescriptor);

			// Fill combo box with all the options. 
			comboBoxLayoutTab.Items.Add(LocalizationUtil.GetLocalizedKeyword(LocalizationUtil.GetPluralAllDescriptor(m_oPlugin.PageDescriptor)));

			// Index 0 of the page list is the localized "all" entry and each sheet follows it;
			// SaveStamp relies on index 0 meaning "All".
			for (int nIndex = 0; nIndex < m_oPlugin.GetActiveDoc().SheetCount; nIndex++)
			{
				//add pages
				comboBoxLayoutTab.Items.Add(LocalizationUtil.GetLocalizedKeyword( m_oPlugin.GetActiveDoc().GetSheetName(nIndex)));
			}

			// Enable / disable the get point button based on the plugin settings
			buttonGetPoint.Enabled = m_oPlugin.EnableGetPoint;
			buttonGetPoint.Visible = m_oPlugin.VisibleGetPoint;

			//If office add measure markup with inches
			string sAppName = m_oPlugin.GlobalConversionSettings.AppName;
			// These four application names show the inch labels and narrow the coordinate boxes
			// from 96 to 72 pixels to make room for them.
			if (sAppName == "Word.plugin" || sAppName == "Excel.plugin"
				|| sAppName == "PowerPoint.plugin" || sAppName == "Outlook.plugin")
			{
				labelInchX.Visible = true;
				labelInchY.Visible = true;
				textBoxX.Width = 72;
				textBoxY.Width = 72;
			}
			else
			{
				labelInchX.Visible = false;
				labelInchY.Visible = false;
				textBoxX.Width = 96;
				textBoxY.Width = 96;
			}

			// Pricise Placement
			textBoxX.Attachment = pUnits;
			// Both coordinate boxes get the same units object for precise placement.
			textBoxY.Attachment = pUnits;

			m_sCachedStamp = null;

			// Set up a file watcher on the main textstamp directory
			m_oFileWatcher = new FileSystemWatcher();
			// Only file name changes are watched: files created, deleted or renamed in the folder.
			m_oFileWatcher.NotifyFilter = NotifyFilters.FileName;
			// Raises watcher events on this form's UI thread, so the handlers can rebuild the
			// combo box directly.
			m_oFileWatcher.SynchronizingObject = this;
			m_oFileWatcher.Changed += new FileSystemEventHandler(OnFileSystemChanged);
			m_oFileWatcher.Created += new FileSystemEventHandler(OnFileSystemChanged);
			m_oFileWatcher.Deleted += new FileSystemEventHandler(OnFileSystemChanged);
			m_oFileWatcher.Renamed += new RenamedEventHandler(OnFileSystemRenamed);

			FormClosing += new FormClosingEventHandler(FormAddTextStamp_FormClosing);

			m_oPreviewBitmap = null;
		}

		// Event handler for when the text stamp dialog has been closed
		void FormAddTextStamp_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Store off the current preview bitmap
			if (DialogResult == DialogResult.OK)
			{
				// Captured here only for OK, while the previewer control still exists, so the
				// caller can read PreviewBitmap after ShowDialog returns.
				m_oPreviewBitmap = stampPreviewer.GetGDIBitmap();
			}
		} //FormAddTextStamp_FormClosing()

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (m_oFileWatcher != null)
				{
					// Events are switched off before disposal so that no handler runs against a
					// form being torn down.
					m_oFileWatcher.EnableRaisingEvents = false;
					m_oFileWatcher.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		///// <summary>
		///// Required method for Designer support - Do not modify
		///// the contents of this method with the code editor
		///// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddTextStamp));
			this.groupBoxStampPosition = new System.Windows.Forms.GroupBox();
			this.labelInchX = new System.Windows.Forms.Label();
			this.labelInchY = new System.Windows.Forms.Label();
			this.comboBoxLayoutTab = new System.Windows.Forms.ComboBox();
			this.labelLayoutTab = new System.Windows.Forms.Label();
			this.buttonGetPoint = new System.Windows.Forms.Button();
			this.textBoxY = new SelviDex.PushbuttonTextBox();
			this.textBoxX = new SelviDex.PushbuttonTextBox();
			this.labelY = new System.Windows.Forms.Label();
			this.labelX = new System.Windows.Forms.Label();
			this.groupBoxStampSelection = new System.Windows.Forms.GroupBox();
			this.stampPreviewer = new SelviDex.GUI.StampPreviewer();
			this.labelOpacityPercent = new System.Windows.Forms.Label();
			this.labelScalePercent = new System.Windows.Forms.Label();
			this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
			this.labelScale = new System.Windows.Forms.Label();
			this.numericUpDownOpacity = new System.Windows.Forms.NumericUpDown();
			this.comboBoxBlendMode = new System.Windows.Forms.ComboBox();
			this.labelOpacity = new System.Windows.Forms.Label();
			this.labelBlendMode = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.labelDegrees = new System.Windows.Forms.Label();
			this.labelRotation = new System.Windows.Forms.Label();
			this.numericUpDownRotate = new System.Windows.Forms.NumericUpDown();
			this.labelSize = new System.Windows.Forms.Label();
			this.labelCreationDate = new System.Windows.Forms.Label();
			this.labelAuthor = new System.Windows.Forms.Label();
			this.comboBoxStamps = new System.Windows.Forms.ComboBox();
			this.buttonBrowseTemplate = new System.Windows.Forms.Button();
			this.labelBrowseStamp = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
			this.buttonEditStamps = new System.Windows.Forms.Button();
			this.toolTipFolderPreview = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxStampPosition.SuspendLayout();
			this.groupBoxStampSelection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotate)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxStampPosition
			// 
			this.groupBoxStampPosition.Controls.Add(this.labelInchX);
			this.groupBoxStampPosition.Controls.Add(this.labelInchY);
			this.groupBoxStampPosition.Controls.Add(this.comboBoxLayoutTab);
			this.groupBoxStampPosition.Controls.Add(this.labelLayoutTab);
			this.groupBoxStampPosition.Controls.Add(this.buttonGetPoint);
			this.groupBoxStampPosition.Controls.Add(this.textBoxY);
			this.groupBoxStampPosition.Controls.Add(this.textBoxX);
			this.groupBoxStampPosition.Controls.Add(this.labelY);
			this.groupBoxStampPosition.Controls.Add(this.labelX);
			resources.ApplyResources(this.groupBoxStampPosition, "groupBoxStampPosition");
			this.groupBoxStampPosition.Name = "groupBoxStampPosition";
			this.groupBoxStampPosition.TabStop = false;
			// 
			// labelInchX
			// 
			resources.ApplyResources(this.labelInchX, "labelInchX");
			this.labelInchX.Name = "labelInchX";
			// 
			// labelInchY
			// 
			resources.ApplyResources(this.labelInchY, "labelInchY");
			this.labelInchY.Name = "labelInchY";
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
			// buttonGetPoint
			// 
			this.buttonGetPoint.DialogResult = System.Windows.Forms.DialogResult.Retry;
			resources.ApplyResources(this.buttonGetPoint, "buttonGetPoint");
			this.buttonGetPoint.Name = "buttonGetPoint";
			this.buttonGetPoint.Click += new System.EventHandler(this.buttonGetPoint_Click);
			// 
			// textBoxY
			// 
			this.textBoxY.Attachment = null;
			this.textBoxY.Buffer = null;
			this.textBoxY.Data = null;
			resources.ApplyResources(this.textBoxY, "textBoxY");
			this.textBoxY.Name = "textBoxY";
			this.textBoxY.Precision = ((short)(0));
			this.textBoxY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			this.textBoxY.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxX
			// 
			this.textBoxX.Attachment = null;
			this.textBoxX.Buffer = null;
			this.textBoxX.Data = null;
			resources.ApplyResources(this.textBoxX, "textBoxX");
			this.textBoxX.Name = "textBoxX";
			this.textBoxX.Precision = ((short)(0));
			this.textBoxX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			this.textBoxX.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// labelY
			// 
			resources.ApplyResources(this.labelY, "labelY");
			this.labelY.Name = "labelY";
			// 
			// labelX
			// 
			resources.ApplyResources(this.labelX, "labelX");
			this.labelX.Name = "labelX";
			// 
			// groupBoxStampSelection
			// 
			this.groupBoxStampSelection.Controls.Add(this.stampPreviewer);
			this.groupBoxStampSelection.Controls.Add(this.labelOpacityPercent);
			this.groupBoxStampSelection.Controls.Add(this.labelScalePercent);
			this.groupBoxStampSelection.Controls.Add(this.numericUpDownScale);
			this.groupBoxStampSelection.Controls.Add(this.labelScale);
			this.groupBoxStampSelection.Controls.Add(this.numericUpDownOpacity);
			this.groupBoxStampSelection.Controls.Add(this.comboBoxBlendMode);
			this.groupBoxStampSelection.Controls.Add(this.labelOpacity);
			this.groupBoxStampSelection.Controls.Add(this.labelBlendMode);
			this.groupBoxStampSelection.Controls.Add(this.labelName);
			this.groupBoxStampSelection.Controls.Add(this.labelDegrees);
			this.groupBoxStampSelection.Controls.Add(this.labelRotation);
			this.groupBoxStampSelection.Controls.Add(this.numericUpDownRotate);
			this.groupBoxStampSelection.Controls.Add(this.labelSize);
			this.groupBoxStampSelection.Controls.Add(this.labelCreationDate);
			this.groupBoxStampSelection.Controls.Add(this.labelAuthor);
			this.groupBoxStampSelection.Controls.Add(this.comboBoxStamps);
			this.groupBoxStampSelection.Controls.Add(this.buttonBrowseTemplate);
			this.groupBoxStampSelection.Controls.Add(this.labelBrowseStamp);
			resources.ApplyResources(this.groupBoxStampSelection, "groupBoxStampSelection");
			this.groupBoxStampSelection.Name = "groupBoxStampSelection";
			this.groupBoxStampSelection.TabStop = false;
			// 
			// stampPreviewer
			// 
			this.stampPreviewer.KeepAnnotAlive = false;
			resources.ApplyResources(this.stampPreviewer, "stampPreviewer");
			this.stampPreviewer.Name = "stampPreviewer";
			this.stampPreviewer.Opacity = 1D;
			this.stampPreviewer.Rotation = 0D;
			this.stampPreviewer.ToolTip = "";
			// 
			// labelOpacityPercent
			// 
			resources.ApplyResources(this.labelOpacityPercent, "labelOpacityPercent");
			this.labelOpacityPercent.Name = "labelOpacityPercent";
			// 
			// labelScalePercent
			// 
			resources.ApplyResources(this.labelScalePercent, "labelScalePercent");
			this.labelScalePercent.Name = "labelScalePercent";
			// 
			// numericUpDownScale
			// 
			this.numericUpDownScale.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			resources.ApplyResources(this.numericUpDownScale, "numericUpDownScale");
			this.numericUpDownScale.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownScale.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownScale.Name = "numericUpDownScale";
			this.numericUpDownScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			// 
			// labelScale
			// 
			resources.ApplyResources(this.labelScale, "labelScale");
			this.labelScale.Name = "labelScale";
			// 
			// numericUpDownOpacity
			// 
			this.numericUpDownOpacity.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			resources.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
			this.numericUpDownOpacity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownOpacity.Name = "numericUpDownOpacity";
			this.numericUpDownOpacity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.numericUpDownOpacity.ValueChanged += new System.EventHandler(this.numericUpDownOpacity_ValueChanged);
			// 
			// comboBoxBlendMode
			// 
			this.comboBoxBlendMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxBlendMode.Items"),
            resources.GetString("comboBoxBlendMode.Items1"),
            resources.GetString("comboBoxBlendMode.Items2"),
            resources.GetString("comboBoxBlendMode.Items3"),
            resources.GetString("comboBoxBlendMode.Items4"),
            resources.GetString("comboBoxBlendMode.Items5"),
            resources.GetString("comboBoxBlendMode.Items6"),
            resources.GetString("comboBoxBlendMode.Items7"),
            resources.GetString("comboBoxBlendMode.Items8"),
            resources.GetString("comboBoxBlendMode.Items9"),
            resources.GetString("comboBoxBlendMode.Items10"),
            resources.GetString("comboBoxBlendMode.Items11"),
            resources.GetString("comboBoxBlendMode.Items12"),
            resources.GetString("comboBoxBlendMode.Items13"),
            resources.GetString("comboBoxBlendMode.Items14"),
            resources.GetString("comboBoxBlendMode.Items15")});
			resources.ApplyResources(this.comboBoxBlendMode, "comboBoxBlendMode");
			this.comboBoxBlendMode.Name = "comboBoxBlendMode";
			// 
			// labelOpacity
			// 
			resources.ApplyResources(this.labelOpacity, "labelOpacity");
			this.labelOpacity.Name = "labelOpacity";
			// 
			// labelBlendMode
			// 
			resources.ApplyResources(this.labelBlendMode, "labelBlendMode");
			this.labelBlendMode.Name = "labelBlendMode";
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// labelDegrees
			// 
			resources.ApplyResources(this.labelDegrees, "labelDegrees");
			this.labelDegrees.Name = "labelDegrees";
			// 
			// labelRotation
			// 
			resources.ApplyResources(this.labelRotation, "labelRotation");
			this.labelRotation.Name = "labelRotation";
			// 
			// numericUpDownRotate
			// 
			this.numericUpDownRotate.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
			resources.ApplyResources(this.numericUpDownRotate, "numericUpDownRotate");
			this.numericUpDownRotate.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
			this.numericUpDownRotate.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
			this.numericUpDownRotate.Name = "numericUpDownRotate";
			this.numericUpDownRotate.ValueChanged += new System.EventHandler(this.numericUpDownRotate_ValueChanged);
			// 
			// labelSize
			// 
			resources.ApplyResources(this.labelSize, "labelSize");
			this.labelSize.Name = "labelSize";
			// 
			// labelCreationDate
			// 
			resources.ApplyResources(this.labelCreationDate, "labelCreationDate");
			this.labelCreationDate.Name = "labelCreationDate";
			// 
			// labelAuthor
			// 
			resources.ApplyResources(this.labelAuthor, "labelAuthor");
			this.labelAuthor.Name = "labelAuthor";
			// 
			// comboBoxStamps
			// 
			this.comboBoxStamps.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxStamps, "comboBoxStamps");
			this.comboBoxStamps.Name = "comboBoxStamps";
			this.comboBoxStamps.SelectedIndexChanged += new System.EventHandler(this.comboBoxStamps_SelectedIndexChanged);
			// 
			// buttonBrowseTemplate
			// 
			resources.ApplyResources(this.buttonBrowseTemplate, "buttonBrowseTemplate");
			this.buttonBrowseTemplate.Name = "buttonBrowseTemplate";
			this.buttonBrowseTemplate.Click += new System.EventHandler(this.buttonBrowseTemplate_Click);
			// 
			// labelBrowseStamp
			// 
			resources.ApplyResources(this.labelBrowseStamp, "labelBrowseStamp");
			this.labelBrowseStamp.Name = "labelBrowseStamp";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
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
			// buttonEditStamps
			// 
			resources.ApplyResources(this.buttonEditStamps, "buttonEditStamps");
			this.buttonEditStamps.Name = "buttonEditStamps";
			this.buttonEditStamps.Click += new System.EventHandler(this.buttonEditStamps_Click);
			// 
			// FormAddTextStamp
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonEditStamps);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.groupBoxStampSelection);
			this.Controls.Add(this.groupBoxStampPosition);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddTextStamp";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.FormAddTextStamp_Load);
			this.groupBoxStampPosition.ResumeLayout(false);
			this.groupBoxStampPosition.PerformLayout();
			this.groupBoxStampSelection.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotate)).EndInit();
			this.ResumeLayout(false);

		}
		#region Member Functions

		/// <summary>
		/// The order matters. The folder comes first, then the list, then the stamp chosen by name.
		/// Selecting the stamp fires comboBoxStamps_SelectedIndexChanged, and LoadStamp resets
		/// blend, opacity, scale and rotation to the stamp's defaults. The item's own values are
		/// assigned after that, so they win. Any exception silently skips the remaining steps.
		/// </summary>
		private void LoadSettings()
		{
			try
			{
				//get the current standard stamp folder
				m_sTemplateFolder = StampUtil.GetStampFolder();
				RebuildTemplateBox();
				RebuildFolderPreview();

				// Make sure we have a stamp set
				if (m_oStampItem.Name != "")
				{
					// Try to select the text stamp of that name
					foreach (string sStamp in comboBoxStamps.Items)
					{
						// Matches the stored name against each file name without its extension,
						// ignoring case, so a name of "approved" selects "Approved.stp".
						if (Path.GetFileNameWithoutExtension(sStamp).Equals(m_oStampItem.Name, StringComparison.OrdinalIgnoreCase))
						{
							comboBoxStamps.SelectedItem = sStamp;
							break;
						}
					}
				}

				// The coordinate is shown with the plugin's default unit appended, and
				// OnTextFormat then lets the plugin reformat the text.
				textBoxX.Text = m_oStampItem.X + m_oPlugin.DefaultUnit();
				textBoxY.Text = m_oStampItem.Y + m_oPlugin.DefaultUnit();

				OnTextFormat(textBoxX, null);
				OnTextFormat(textBoxY, null);

				// Layout is stored unlocalized, so it is localized before lookup; an unknown page
				// falls back to index 0, the "all" entry.
				if (comboBoxLayoutTab.Items.Contains(LocalizationUtil.GetLocalizedKeyword(m_oStampItem.Layout)) == true)
				{
					comboBoxLayoutTab.SelectedItem = LocalizationUtil.GetLocalizedKeyword(m_oStampItem.Layout);
				}
				else
				{
					comboBoxLayoutTab.SelectedIndex = 0;
				}

				comboBoxBlendMode.SelectedIndex = m_oStampItem.BlendMode;
				numericUpDownOpacity.Value = m_oStampItem.Opacity;
				numericUpDownScale.Value = m_oStampItem.Scale;

				if (m_oStampItem.Path != "")
				{
					// After the list has been built, the folder becomes the directory of the saved
					// stamp path. Later stamp paths and the watcher path use this folder.
					m_sTemplateFolder = Path.GetDirectoryName(m_oStampItem.Path);
				}

				int nRotation = m_oStampItem.Rotation;
				// Stored rotation runs 0–359 and the control runs -180 to 180: 270 becomes -90,
				// and SaveStamp turns -90 back into 270.
				if (nRotation > 180) { nRotation -= 360; }
				numericUpDownRotate.Value = nRotation;
			}
			catch (Exception)
			{ }
		} //LoadSettings()

		// Create the template combo box
		private void RebuildTemplateBox()
		{
			// Entries are bare file names, not full paths, and the text is cleared afterwards so
			// nothing is selected.
			comboBoxStamps.Items.Clear();

			HashSet<string> oStampList = StampUtil.GetStampList();

			foreach (string sFile in oStampList)
			{
				comboBoxStamps.Items.Add(Path.GetFileName(sFile));
			}

			comboBoxStamps.Text = "";
		} //RebuildTemplateBox()

		// Create the preview on the folder
		private void RebuildFolderPreview()
		{
			int nCharLength = 50;
			int nCharStart = 12;

			// Paths of 50 or more characters are shortened to the first 12 characters, "...", and
			// the last 38. An 80-character path shows as 53 characters, and the full path goes
			// into the tooltip.
			if (m_sTemplateFolder.Length < nCharLength)
			{
				labelBrowseStamp.Text = m_sTemplateFolder;
			}
			else
			{
				StringBuilder sb = new StringBuilder();

				sb.Append(m_sTemplateFolder.Substring(0,nCharStart));
				sb.Append("...");
				sb.Append(m_sTemplateFolder.Substring(m_sTemplateFolder.Length - ((nCharLength - nCharStart)), (nCharLength - nCharStart)));

				labelBrowseStamp.Text = sb.ToString();
			}

			toolTipFolderPreview.RemoveAll();
			toolTipFolderPreview.SetToolTip(labelBrowseStamp, m_sTemplateFolder);
		} //RebuildFolderPreview()

		/// <summary>Save the current stamp to pStamp</summary>
		private void SaveStamp()
		{
			try
			{
				string sFilePath = m_sTemplateFolder + "\\" + comboBoxStamps.Text;

				m_oStampItem.Name = Path.GetFileNameWithoutExtension(sFilePath);
				m_oStampItem.Path = sFilePath; ;
				// Data is unboxed to double; if a box holds no parsed number the cast throws and
				// the catch below handles it.
				m_oStampItem.X = (double) textBoxX.Data;
				m_oStampItem.Y = (double) textBoxY.Data;
				m_oStampItem.Scale = decimal.ToInt32(numericUpDownScale.Value);
				m_oStampItem.BlendMode = comboBoxBlendMode.SelectedIndex;
				m_oStampItem.Opacity = decimal.ToInt32(numericUpDownOpacity.Value);

				if (comboBoxLayoutTab.SelectedIndex == 0)
				{
					m_oStampItem.Layout = "All";
				}
				else
				{
					m_oStampItem.Layout = LocalizationUtil.GetUnlocalizedKeyword(comboBoxLayoutTab.Text);
				}

				m_oStampItem.Rotation = decimal.ToInt32(numericUpDownRotate.Value);
				// Maps a negative rotation back into 0–359, so -45 becomes 315.
				if (m_oStampItem.Rotation < 0) { m_oStampItem.Rotation = m_oStampItem.Rotation + 360; }

				// If we get a match, we're editing an existing stamp
				if (m_oExistingStamps.Contains(m_oStampItem))
				{
					this.OldStamp = m_oStampItem.copy();
				}
				else
				{
					this.OldStamp = null;
				}
			}
			catch (Exception)
			{
				// OK keeps the dialog open; Get Point still closes with Retry, as the picked point
				// replaces the coordinates.
				if (this.DialogResult == DialogResult.OK)
				{
					this.DialogResult = DialogResult.None;
				}
			}
		} //SaveStamp()

		#endregion

		#region Event Handlers

		// Opens up the folder browser so a new stamp folder can be selected
		private void buttonBrowseTemplate_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The browser opens on the current folder. On OK the new folder is persisted
				// through StampUtil and the watcher is retargeted. The rebuilt list clears the
				// selection, so a stamp must be chosen again.
				folderBrowserDialog.SelectedPath = m_sTemplateFolder;
				if (folderBrowserDialog.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					m_sTemplateFolder = folderBrowserDialog.SelectedPath;
					m_oFileWatcher.Path = m_sTemplateFolder;

					StampUtil.SetStampFolder(m_sTemplateFolder);

					RebuildTemplateBox();
					RebuildFolderPreview();
				}
			}
			catch (Exception)
			{ }
		} //buttonBrowseTemplate_Click()

		// Updates the preview when the stamp box is changed
		private void comboBoxStamps_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				//check to make sure we are not changing the selection
				//for no reason. Required to prevent the mouse down inside
				//stamp editing from catching multiple mouse clicks.
				if (comboBoxStamps.Text == "") { return; }
				// Builds the full path from the current folder and the selected file name.
				LoadStamp(m_sTemplateFolder + "\\" + comboBoxStamps.Text);
			}
			catch (Exception)
			{ }
		} //comboBoxStamps_SelectedIndexChanged()

		/// <summary>
		/// On success, fills the info labels and resets the controls to the stamp's defaults.
		/// Opacity is a fraction, so 0.8 becomes 80. Scale returns to 100. Setting rotation and
		/// opacity fires their ValueChanged handlers, which update the preview. On failure the
		/// selection is cleared and the preview closed.
		/// </summary>
		private void LoadStamp(string pFileName)
		{
			if (stampPreviewer.LoadStamp(pFileName))
			{
				labelName.Text = Properties.Resources.LabelName + " " + stampPreviewer.StampName;
				labelAuthor.Text = Properties.Resources.LabelAuthor + " " + stampPreviewer.StampAuthor;
				comboBoxBlendMode.SelectedIndex = ((int) stampPreviewer.DefaultBlendMode);
				numericUpDownOpacity.Value = (decimal) (stampPreviewer.DefaultOpacity * 100);
				numericUpDownScale.Value = (decimal) 100;
				numericUpDownRotate.Value = (decimal) stampPreviewer.DefaultRotation;

				SizeF stampDimensions = new SizeF((float)stampPreviewer.StampWidth, (float)stampPreviewer.StampHeight );
				// Stamp dimensions are divided by 72 per inch, so 144 x 72 displays as "2.00 in  x
				// 1.00 in".
				double dblWidth = stampDimensions.Width / 72.0;
				double dblHeight = stampDimensions.Height / 72.0;
				labelSize.Text = Properties.Resources.LabelSize + " " + dblWidth.ToString("0.00") + " in  x " + dblHeight.ToString("0.00") + " in";

				DateTime oDateCreated = File.GetCreationTime(m_sTemplateFolder + "\\" + comboBoxStamps.Text);
				labelCreationDate.Text = Properties.Resources.LabelDate + " " + oDateCreated.ToShortDateString() + "  " + oDateCreated.ToShortTimeString();
			}
			else
			{
				comboBoxStamps.Text = "";
				stampPreviewer.CloseStamp();
			}	
		}

		// Validates the selection when OK is pressed
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Saving first makes m_oStampItem.Path current for the existence and duplicate checks.
			// Each failed check sets DialogResult.None so the dialog stays open.
			SaveStamp();

			if (comboBoxStamps.Text == "")
			{
				PushbuttonPub.MsgBox(this.Handle, Properties.Resources.TEXT_STAMP_EX_NO_STAMP_SELECTED);			
				this.DialogResult = DialogResult.None;
			}
			else if (File.Exists(m_oStampItem.Path) == false)
			{
				PushbuttonPub.MsgBox(this.Handle, Properties.Resources.TEXT_STAMP_EX_STAMP_NOT_FOUND);		
				this.DialogResult = DialogResult.None;
			}
			else if (m_oExistingStamps.Contains(m_oStampItem))
			{
				PushbuttonPub.MsgBox(this.Handle, Properties.Resources.WARN_ADD_DUPLICATE);
				this.DialogResult = DialogResult.None;
			}
		} //buttonOK_Click()

		// Store the current settings before picking a point
		private void buttonGetPoint_Click(object sender, System.EventArgs e)
		{
			// The button's DialogResult is Retry, so the dialog closes after this save and the
			// caller can pick the point.
			SaveStamp();
		}

		public void OnTextFormat(object sender, EventArgs e)
		{
			if (m_oPlugin != null)
			{
				// Formatting of the coordinate text is left entirely to the plugin; nothing
				// happens when no plugin is set.
				m_oPlugin.OnTextFormat(sender);
			}
		}

		private void OnKeyPress_Handler(object sender, KeyPressEventArgs e)
		{
			// Pressing Enter in a coordinate box formats it the same way as leaving the box.
			if (e.KeyChar == '\r')
			{
				m_oPlugin.OnTextFormat(sender);
			}		
		}//OnKeyPress_Handler()
		#endregion

		private void numericUpDownRotate_ValueChanged(object sender, EventArgs e)
		{
			// The previewer receives the opposite sign of the control value, so 90 in the control
			// is drawn as -90.
			stampPreviewer.Rotation = -decimal.ToDouble(numericUpDownRotate.Value);
		}

		private void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
		{
			// The percentage becomes a fraction, so 40 gives 0.4.
			stampPreviewer.Opacity = decimal.ToDouble(numericUpDownOpacity.Value) / 100.0;
		}

		private void buttonEditStamps_Click(object sender, EventArgs e)
		{
			try
			{
				PushbuttonPub.log.Begin("Mirilix.Tab.FormAddTextStamp.buttonEditStamps_Click");

				// The editor executable is the default target. When a stamp is selected, the stamp
				// file path replaces it as the file to start.
				string sRevuPath = Mirilix.Utilities.Stamp.StampUtil.GetRevuPath();
				ProcessStartInfo oProcInfo = new ProcessStartInfo();
				oProcInfo.FileName = sRevuPath;

				//if we have a stamp selected, pass it to the editor
				if (comboBoxStamps.SelectedIndex >= 0)
				{
					oProcInfo.FileName = m_sTemplateFolder + "\\" + comboBoxStamps.Text;
					PushbuttonPub.log.Log("Passing File: " + comboBoxStamps.Text);
				}

				//we need to close the stamp we are previewing
				//so that it is not locked by the Tab and will
				//open okay in Revu.
				stampPreviewer.CloseStamp();

				PushbuttonPub.log.Log("Starting Stamp Editor...");
				// Failures are logged by the catch, and the finally block always calls End to pair
				// with Begin.
				Process.Start(oProcInfo);
			}
			catch (Exception eErr)
			{
				PushbuttonPub.log.Err(null, null, eErr);
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		} //buttonEditStamps_Click()
		
		/// <summary>
		/// Ignores events outside the current stamp folder. For anything but a deletion it waits
		/// for the file to settle, caches the selection, and rebuilds the list, which clears the
		/// selection. It then reselects the cached name if it is listed again.
		/// </summary>
		private void OnFileSystemChanged(Object sender, FileSystemEventArgs e)
		{
			try
			{
				string sFolderPath = Path.GetDirectoryName(e.FullPath);

				if (sFolderPath == m_sTemplateFolder)
				{
					//if the file was not deleted, we will check the time
					//of the file to make sure it has finished copying to the directory
					if (e.ChangeType != WatcherChangeTypes.Deleted)
					{
						//this method will wait and see if the file is still changing, up to
						//10 times.
						WaitForFile(e.FullPath);
					}

					//remember the currently selected stamp
					if (comboBoxStamps.Text != "")
					{
						m_sCachedStamp = comboBoxStamps.Text;
					}

					RebuildTemplateBox();
					RebuildFolderPreview();

					//reselect the stamps
					if (m_sCachedStamp != null && m_sCachedStamp != "")
					{
						//if the cached stamp exist in the list, select the stamp
						if (comboBoxStamps.Items.Contains(m_sCachedStamp))
						{
							comboBoxStamps.Text = m_sCachedStamp;
							m_sCachedStamp = null;
						}
					}
				}
			}
			catch(Exception)
			{ }
		} //OnFileSystemChange()

		/// <summary>
		/// Polls up to 10 times at 500 ms, about five seconds at most. It stops once the file's
		/// last write is more than 500 ms old. Application.DoEvents lets other queued messages,
		/// including further watcher events, run during the wait.
		/// </summary>
		private void WaitForFile(string pPath)
		{
			//lets wait up to 5 seconds to see if the file copy has
			//finished before we start doing RevuCore stuff.
			int WaitCount = 0;
			while (WaitCount++ < 10)
			{
				Thread.Sleep(500);
				Application.DoEvents();
				FileInfo oInfo = new FileInfo(pPath);
				DateTime dtLast = oInfo.LastWriteTime;
				DateTime dtNow = System.DateTime.Now;

				TimeSpan tDelta = dtNow - dtLast;

				double dblDiff = tDelta.TotalMilliseconds;

				//if the file has not been updated in the
				//last 500 milliseconds, we are done.
				if (dblDiff > 500)
				{
					break;
				}
			}

		} //WaitForFile()

		private void OnFileSystemRenamed(Object sender, RenamedEventArgs e)
		{
			try
			{
				string FolderPath = Path.GetDirectoryName(e.FullPath);

				if (FolderPath == m_sTemplateFolder)
				{
					//if the updated file was once selected, we need to
					//re-select it so it shows up correctly in the select.
					bool isSelected = comboBoxStamps.Text == e.OldName;
					RebuildTemplateBox();
					RebuildFolderPreview();

					//reselect the stamps
					if (isSelected)
					{
						comboBoxStamps.Text = e.Name;
					}
				}
			}
			catch(Exception)
			{ }
		} //OnFileSystemRenamed()

		private void FormAddTextStamp_Load(object sender, EventArgs e)
		{
			try
			{
				// Settings load before the watcher starts, so the list rebuilt here is not
				// disturbed by watcher events. If the folder is empty or invalid, setting Path
				// throws and the watcher stays off.
				LoadSettings();

				// Enable the file watcher after everything has been loaded
				m_oFileWatcher.Path = m_sTemplateFolder;
				m_oFileWatcher.EnableRaisingEvents = true;
			}
			catch (Exception)
			{ 
				
			}
		} //FormAddTextStamp_Load()

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			SelviDex.PushbuttonPub.ShowHelp(this, 45);
		}
	}
}
