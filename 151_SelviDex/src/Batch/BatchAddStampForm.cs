/*
 * Shows a fixed dialog where the user picks a stamp file from a folder, previews it, and sets its
 * position, blend mode, opacity, rotation and scale, writing the result into the BatchStampData
 * passed to the constructor. The Load event first fills the controls from that object through
 * LoadSettings, then starts a FileSystemWatcher on the chosen folder. Watcher events rebuild the
 * stamp list and try to restore the previous selection. Picking a stamp loads it into the
 * StampPreviewer and resets the settings to the stamp's own defaults. OK copies the controls back
 * into the data object, then keeps the dialog open if no stamp is chosen, the file is missing or
 * the set already holds an equal entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using Mirilix.Windows.Utilities.Stamp;
using Mirilix.Windows.Utilities.UI;

using SelviDex.GUI;

namespace SelviDex.Batch
{
	/**************************************************************************************
	 * Class: BatchAddStampForm
	 **************************************************************************************/
	public class BatchAddStampForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonEditStamps;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.GroupBox groupBoxStampSelection;
		private System.Windows.Forms.Label labelOpacityPercent;
		private System.Windows.Forms.NumericUpDown numericUpDownOpacity;
		private System.Windows.Forms.ComboBox comboBoxBlendMode;
		private System.Windows.Forms.Label labelOpacity;
		private System.Windows.Forms.Label labelBlendMode;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelDegrees;
		private System.Windows.Forms.Label labelRotation;
		private System.Windows.Forms.NumericUpDown numericUpDownRotate;
		private System.Windows.Forms.Label labelSize;
		private System.Windows.Forms.Label labelCreationDate;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.ComboBox comboBoxStamps;
		private System.Windows.Forms.Button buttonBrowseTemplate;
		private System.Windows.Forms.Label labelBrowseStamp;
		private System.Windows.Forms.Label labelX;
		private System.Windows.Forms.Label labelY;
		private System.Windows.Forms.TextBox textBoxX;
		private System.Windows.Forms.TextBox textBoxY;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTipFolderPreview;
		private Mirilix.Core.Utilities.UI.BBFolderBrowserDialog folderBrowserDialog; // 207's (Mirilix.Core.Utilities.UI)
		private Label labelXInches;
		private Label labelYInches;
		private Label labelScale;
		private NumericUpDown numericUpDownScale;
		private Label labelScalePercent;
		private StampPreviewer stampPreviewer;

		private FileSystemWatcher m_oFileWatcher = null;
		private APlugin m_oPlugin = null;
		
		/// <summary>
		/// Folder whose file names fill the stamp list; stamp paths are built as this folder, a
		/// backslash and the combo box text.
		/// </summary>
		private string m_sTemplateFolder = null;
		/// <summary>
		/// Selection saved across a list rebuild in OnFileSystemChanged; it is cleared only once it
		/// has been restored.
		/// </summary>
		private string m_sCachedStamp = null;

		/// <summary>
		/// Same instance given to the constructor; SaveStamp changes it in place and the
		/// BatchStampData property returns it.
		/// </summary>
		private BatchStampData m_oBatchStampData;
		/// <summary>
		/// Entries already present; buttonOK_Click rejects the edited data if this set reports it
		/// as contained.
		/// </summary>
		private HashSet<BatchStampData> m_oExistingStamps;

		/**********************************************************************************
		 * Constructor: BatchAddStampForm
		 **********************************************************************************/
		internal BatchAddStampForm(APlugin pPlugin, BatchStampData pBatchStampData, HashSet<BatchStampData> pStamps)
		{
			m_oPlugin = pPlugin;
			m_oExistingStamps = pStamps;

			InitializeComponent();

			m_oBatchStampData = pBatchStampData;

			// The watcher gets no Path here and does not raise events until the Load handler sets
			// the folder.
			m_oFileWatcher = new FileSystemWatcher();
			// Only name changes are watched, so files being created, deleted or renamed are what
			// drive the handlers.
			m_oFileWatcher.NotifyFilter = NotifyFilters.FileName;
			// Events are marshalled to the form's UI thread so the handlers can touch controls.
			m_oFileWatcher.SynchronizingObject = this;
            m_sCachedStamp = null;

			// Add event handlers.
			m_oFileWatcher.Changed += OnFileSystemChanged;
			m_oFileWatcher.Created += OnFileSystemChanged;
			m_oFileWatcher.Deleted += OnFileSystemChanged;
			// Renames get their own handler because RenamedEventArgs carries the old name needed
			// to follow a selected stamp.
			m_oFileWatcher.Renamed += OnFileSystemRenamed;
		}

		/**********************************************************************************
		 * Method: Dispose
		 * Class:  BatchAddStampForm
		 * 
		 * Purpose: Clean up any resources being used.
		 **********************************************************************************/
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// The watcher is not held in components, so it is disposed here on its own.
				if (m_oFileWatcher != null)
				{
					m_oFileWatcher.Dispose();
					m_oFileWatcher = null;
				}
			}

			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/**********************************************************************************
		 * Method: InitializeComponent
		 * Class:  BatchAddStampForm
		 * 
		 * Purpose: Initializes the components.
		 **********************************************************************************/
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchAddStampForm));
			this.buttonEditStamps = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.groupBoxStampSelection = new System.Windows.Forms.GroupBox();
			this.stampPreviewer = new SelviDex.GUI.StampPreviewer();
			this.labelScalePercent = new System.Windows.Forms.Label();
			this.labelScale = new System.Windows.Forms.Label();
			this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
			this.labelYInches = new System.Windows.Forms.Label();
			this.labelXInches = new System.Windows.Forms.Label();
			this.textBoxY = new System.Windows.Forms.TextBox();
			this.textBoxX = new System.Windows.Forms.TextBox();
			this.labelY = new System.Windows.Forms.Label();
			this.labelX = new System.Windows.Forms.Label();
			this.labelOpacityPercent = new System.Windows.Forms.Label();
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
			this.toolTipFolderPreview = new System.Windows.Forms.ToolTip(this.components);
			this.folderBrowserDialog = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
			this.groupBoxStampSelection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotate)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonEditStamps
			// 
			resources.ApplyResources(this.buttonEditStamps, "buttonEditStamps");
			this.buttonEditStamps.Name = "buttonEditStamps";
			this.buttonEditStamps.Click += new System.EventHandler(this.buttonEditStamps_Click);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// groupBoxStampSelection
			// 
			resources.ApplyResources(this.groupBoxStampSelection, "groupBoxStampSelection");
			this.groupBoxStampSelection.Controls.Add(this.stampPreviewer);
			this.groupBoxStampSelection.Controls.Add(this.labelScalePercent);
			this.groupBoxStampSelection.Controls.Add(this.labelScale);
			this.groupBoxStampSelection.Controls.Add(this.numericUpDownScale);
			this.groupBoxStampSelection.Controls.Add(this.labelYInches);
			this.groupBoxStampSelection.Controls.Add(this.labelXInches);
			this.groupBoxStampSelection.Controls.Add(this.textBoxY);
			this.groupBoxStampSelection.Controls.Add(this.textBoxX);
			this.groupBoxStampSelection.Controls.Add(this.labelY);
			this.groupBoxStampSelection.Controls.Add(this.labelX);
			this.groupBoxStampSelection.Controls.Add(this.labelOpacityPercent);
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
			this.stampPreviewer.ToolTip = SelviDex.Properties.Resources.BatchStatus_Idle;
			// 
			// labelScalePercent
			// 
			resources.ApplyResources(this.labelScalePercent, "labelScalePercent");
			this.labelScalePercent.Name = "labelScalePercent";
			// 
			// labelScale
			// 
			resources.ApplyResources(this.labelScale, "labelScale");
			this.labelScale.Name = "labelScale";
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
			this.numericUpDownScale.Name = "numericUpDownScale";
			// 
			// labelYInches
			// 
			resources.ApplyResources(this.labelYInches, "labelYInches");
			this.labelYInches.Name = "labelYInches";
			// 
			// labelXInches
			// 
			resources.ApplyResources(this.labelXInches, "labelXInches");
			this.labelXInches.Name = "labelXInches";
			// 
			// textBoxY
			// 
			resources.ApplyResources(this.textBoxY, "textBoxY");
			this.textBoxY.Name = "textBoxY";
			// 
			// textBoxX
			// 
			resources.ApplyResources(this.textBoxX, "textBoxX");
			this.textBoxX.Name = "textBoxX";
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
			// labelOpacityPercent
			// 
			resources.ApplyResources(this.labelOpacityPercent, "labelOpacityPercent");
			this.labelOpacityPercent.Name = "labelOpacityPercent";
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
			this.comboBoxBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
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
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
			// 
			// BatchAddStampForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonEditStamps);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.groupBoxStampSelection);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchAddStampForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.BatchAddStampForm_Load);
			this.groupBoxStampSelection.ResumeLayout(false);
			this.groupBoxStampSelection.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotate)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/**********************************************************************************
		 * Property: BatchStampData
		 * Class:    BatchAddStampForm
		 * 
		 * Purpose: Stamp data that has been added by the user.
		 **********************************************************************************/
		internal BatchStampData BatchStampData
		{
			get
			{
				return m_oBatchStampData;
			}
		}

		/**********************************************************************************
		 * Method: LoadStamp
		 * Class:  BatchAddStampForm
		 * 
		 * Purpose: Loads a stamp and initializes settings to defaults.
		 **********************************************************************************/
		private void LoadStamp(string pFileName)
		{
			// When the previewer accepts the file, the controls are enabled and filled with the
			// stamp's defaults, replacing any values the user had set.
			if (stampPreviewer.LoadStamp(pFileName))
			{
				UpdateControlState(true);

				labelName.Text = SelviDex.Properties.Resources.MsgLabelName + " " + stampPreviewer.StampName;
				labelAuthor.Text = SelviDex.Properties.Resources.MsgLabelAuthor + " " + stampPreviewer.StampAuthor;

				// The blend mode enum value is used directly as the combo index, so the item order
				// has to match the enum order.
				comboBoxBlendMode.SelectedIndex = (int)stampPreviewer.DefaultBlendMode;
				// Default opacity is a fraction, so 0.5 becomes 50 in the percent control.
				numericUpDownOpacity.Value = (decimal)(stampPreviewer.DefaultOpacity * 100.0);
				numericUpDownScale.Value = (decimal)100;
				numericUpDownRotate.Value = (decimal)stampPreviewer.DefaultRotation;

				SizeF oSize = new SizeF(stampPreviewer.StampWidth, stampPreviewer.StampHeight);
				// Width and height are divided by 72 and shown with two decimals and an "in"
				// suffix; a width of 144 shows as 2.00 in.
				Double dWidth = oSize.Width / (double)72;
				Double dHeight = oSize.Height / (double)72;
				labelSize.Text = SelviDex.Properties.Resources.MsgLabelSize + " " + dWidth.ToString("0.00") + " in  x " + dHeight.ToString("0.00") + " in"; 

				// The creation date is read from the folder plus the combo text, not from
				// pFileName; callers build pFileName the same way.
				DateTime fileDate = File.GetCreationTime(m_sTemplateFolder + "\\" + comboBoxStamps.Text);
				labelCreationDate.Text = SelviDex.Properties.Resources.MsgLabelDate + " " +
					fileDate.ToShortDateString() + "  " + fileDate.ToShortTimeString();
			}
			else
			{
				// On failure the selection is cleared and the previewer is closed so it no longer
				// holds the file.
				UpdateControlState(false);

				comboBoxStamps.Text = "";
				stampPreviewer.CloseStamp();
			}
		}
		
		/**********************************************************************************
		 * Method: LoadSettings
		 * Class:  BatchAddStampForm
		 * 
		 * Purpose: Loads current settings to the form.
		 **********************************************************************************/
		private void LoadSettings()
		{
			try
			{
				// Get the current folder or create a default one.
				if (m_oBatchStampData.FileName != "")
				{
					// An existing stamp path decides the folder; otherwise the default stamp
					// folder is used and created if it is missing.
					m_sTemplateFolder = System.IO.Path.GetDirectoryName(m_oBatchStampData.FileName);
				}
				else
				{
					m_sTemplateFolder = StampUtil.GetStampFolder();
					if (!System.IO.Directory.Exists(m_sTemplateFolder))
					{
						System.IO.Directory.CreateDirectory(m_sTemplateFolder);
					}
				}

				RebuildTemplateBox();
				RebuildFolderPreview();

				if (m_oBatchStampData.FileName != "")
				{
					// Selecting the item raises SelectedIndexChanged, which calls LoadStamp and
					// resets the controls to the stamp's defaults; the saved values below must
					// come after it to win.
					comboBoxStamps.SelectedItem = System.IO.Path.GetFileName(m_oBatchStampData.FileName);
				}

				textBoxX.Text = m_oBatchStampData.X.ToString();
				textBoxY.Text = m_oBatchStampData.Y.ToString();
				comboBoxBlendMode.SelectedIndex = m_oBatchStampData.BlendMode;
				numericUpDownOpacity.Value = m_oBatchStampData.Opacity;

				// The rotate must be fixed.
				int iValue = m_oBatchStampData.Rotation;
				// Stored rotation runs from 0 to 359 while the control allows -180 to 180; for
				// example 270 becomes -90.
				if (iValue > 180) iValue = iValue - 360;
				numericUpDownRotate.Value = iValue;

				numericUpDownScale.Value = m_oBatchStampData.Scale;

				// The whole body sits inside a catch-all, so a failure at any step leaves the
				// remaining controls as they were.
				UpdateControlState(comboBoxStamps.Text != "");
			}
			catch { }
		}

		/**********************************************************************************
		 * Method: UpdateControlState
		 * Class:  BatchAddStampForm
		 * 
		 * Purpose: Updates the enable state of controls.
		 **********************************************************************************/
		private void UpdateControlState(bool pState)
		{
			// The stamp list, browse and edit buttons stay usable so that a stamp can still be
			// chosen.
			textBoxX.Enabled = pState;
			textBoxY.Enabled = pState;
			numericUpDownOpacity.Enabled = pState;
			numericUpDownRotate.Enabled = pState;
			numericUpDownScale.Enabled = pState;
			comboBoxBlendMode.Enabled = pState;
		}

		/**********************************************************************************
		 * Method: SaveStamp
		 * Class:  BatchAddStampForm
		 * 
		 * Purpose: Updates stamp data in memory.
		 **********************************************************************************/
		private void SaveStamp()
		{
			try
			{
				// The file name is taken from the list text; buttonOK_Click rejects an empty
				// selection before the path is used.
				string sFileName = m_sTemplateFolder + "\\" + comboBoxStamps.Text;
				m_oBatchStampData.FileName = sFileName;
				
				try
				{
					// Text that fails to parse leaves the previous X or Y unchanged.
					m_oBatchStampData.X = Double.Parse(textBoxX.Text, PushbuttonPub.NFI);
				}
				catch { }
				try
				{
					m_oBatchStampData.Y = Double.Parse(textBoxY.Text, PushbuttonPub.NFI);
				}
				catch { }

				m_oBatchStampData.BlendMode = comboBoxBlendMode.SelectedIndex;
				m_oBatchStampData.Opacity = Decimal.ToInt32(numericUpDownOpacity.Value);
				m_oBatchStampData.Rotation = Decimal.ToInt32(numericUpDownRotate.Value);
				// This undoes the mapping in LoadSettings: -90 is stored as 270, so stored values
				// stay between 0 and 359.
				if (m_oBatchStampData.Rotation < 0) m_oBatchStampData.Rotation = m_oBatchStampData.Rotation + 360;
				m_oBatchStampData.Scale = Decimal.ToInt32(numericUpDownScale.Value);
			}
			catch { }
		}

		/**********************************************************************************
		 * Method: RebuildTemplateBox
		 * Class:  BatchAddStampForm
		 **********************************************************************************/
		private void RebuildTemplateBox()
		{
			// The list holds bare file names from StampUtil.GetStampList; the folder is added back
			// whenever a path is needed.
			comboBoxStamps.Items.Clear();
			HashSet<string> oStampList = StampUtil.GetStampList();
			foreach (string sStampPath in oStampList)
			{
				comboBoxStamps.Items.Add(System.IO.Path.GetFileName(sStampPath));
			}
			// The rebuild leaves nothing selected, so callers that want to keep a selection must
			// save it first and set it again.
			comboBoxStamps.Text = "";
		}

		/**********************************************************************************
		 * Method: RebuildFolderPreview
		 * Class:  BatchAddStampForm
		 **********************************************************************************/
		private void RebuildFolderPreview()
		{
			// Truncates the folder preview. Done instead of using AutoEllipses because
			// tooltips and truncated tooltips make more sense than always show AutoEllipses
			int iMaxChars = 50;
			// Paths of 50 characters or more show the first 12, then "...", then the last 38. A
			// 60-character path keeps characters 0–11 and 22–59.
			int iBeginChars = 12;

			if (m_sTemplateFolder.Length < iMaxChars)
			{
				labelBrowseStamp.Text = m_sTemplateFolder;
			}
			else
			{
				StringBuilder oBuilder = new StringBuilder();
				oBuilder.Append(m_sTemplateFolder.Substring(0, iBeginChars));
				oBuilder.Append("...");
				oBuilder.Append(m_sTemplateFolder.Substring(m_sTemplateFolder.Length - (iMaxChars - iBeginChars), iMaxChars - iBeginChars));
				labelBrowseStamp.Text = oBuilder.ToString();
			}

			// The tooltip always holds the full path, even when the label is shortened.
			toolTipFolderPreview.RemoveAll();
			toolTipFolderPreview.SetToolTip(labelBrowseStamp, m_sTemplateFolder);
		}

		/**********************************************************************************
		 * Event: BatchAddStampForm_Load
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void BatchAddStampForm_Load(object sender, EventArgs e)
		{
			try
			{
				// Settings load first because the watcher needs m_sTemplateFolder before it can be
				// given a Path.
				LoadSettings();

				// Setup file watcher after settings are loaded.
				m_oFileWatcher.Path = m_sTemplateFolder;
				m_oFileWatcher.EnableRaisingEvents = true;
			}
			catch { }
		}

		/**********************************************************************************
		 * Event: OnFileSystemChanged
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void OnFileSystemChanged(object sender, FileSystemEventArgs e)
		{
			try
			{
                // Events for paths outside the current folder are ignored.
                if (Path.GetDirectoryName(e.FullPath) == m_sTemplateFolder)
                {
                    if (e.ChangeType != WatcherChangeTypes.Deleted)
                    {
                        // New or changed files are given time to finish writing before the list is
                        // rebuilt.
                        WaitForFile(e.FullPath);
                    }
                    
                    // The selection is remembered because RebuildTemplateBox clears it.
                    if (comboBoxStamps.Text != "")
				    {
                        m_sCachedStamp = comboBoxStamps.Text;
				    }
				
                    RebuildTemplateBox();
                    RebuildFolderPreview();

                    // If the remembered stamp is gone, the cache is kept, so a later event can
                    // restore it if the file comes back.
                    if (m_sCachedStamp != null && m_sCachedStamp != "" &&
                        comboBoxStamps.Items.Contains(m_sCachedStamp))
                    {
                        // After the rebuild the index is -1, so setting the text raises
                        // SelectedIndexChanged and LoadStamp reloads the stamp with its default
                        // settings.
                        comboBoxStamps.Text = m_sCachedStamp;
                        m_sCachedStamp = null;
                    }
                }
			}
			catch { }
		}

        private void WaitForFile(string pPath)
        {
            // Checks up to 10 times, 500 ms apart, so it waits at most about 5 seconds. It stops
            // once the last write is more than 500 ms old.
            int count = 0;
            while (count++ < 10)
            {
                Thread.Sleep(500);
                // The handler runs on the UI thread because of SynchronizingObject, so messages
                // are pumped here to keep the form responsive during the sleeps.
                Application.DoEvents();

                // A file that does not exist reports a very old write time, so the loop ends after
                // the first pass.
                FileInfo fileInfo = new FileInfo(pPath);
                var lastMod = fileInfo.LastWriteTime;
                var now = DateTime.Now;
                var msLastWrite = (now - lastMod).TotalMilliseconds;
                if (msLastWrite > 500)
                {
                    break;
                }
            }
        }

		/**********************************************************************************
		 * Event: OnFileSystemRenamed
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void OnFileSystemRenamed(object sender, RenamedEventArgs e)
		{
			try
			{
				if (Path.GetDirectoryName(e.FullPath) == m_sTemplateFolder)
				{
					// Handle renaming of a template currently in use.
					bool bChangeText = (comboBoxStamps.Text == e.OldName);

					// The old name is compared with the selection before the rebuild clears it, so
					// a renamed stamp that was selected stays selected under its new name.
					RebuildTemplateBox();
					RebuildFolderPreview();

					if (bChangeText)
					{
						comboBoxStamps.Text = e.Name;
					}
				}
			}
			catch { }
		}

		/**********************************************************************************
		 * Event: buttonBrowseTemplate_Click
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void buttonBrowseTemplate_Click(object sender, EventArgs e)
		{
			try
			{
				// The dialog opens at the current folder. The new folder is saved through
				// StampUtil, and a failure to save it is ignored.
				folderBrowserDialog.SelectedPath = m_sTemplateFolder;
				if (folderBrowserDialog.ShowDialog(this.ParentForm) == System.Windows.Forms.DialogResult.OK)
				{
					m_sTemplateFolder = folderBrowserDialog.SelectedPath;
					// The watcher is pointed at the new folder; whether it raises events is left
					// as it was.
					m_oFileWatcher.Path = m_sTemplateFolder;

					try
					{
						StampUtil.SetStampFolder(m_sTemplateFolder);
					}
					catch { }

					RebuildTemplateBox();
					RebuildFolderPreview();
				}
			}
			catch { }
		}

		/**********************************************************************************
		 * Event: comboBoxStamps_SelectedIndexChanged
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void comboBoxStamps_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// With no stamp chosen, the settings controls are disabled and nothing is loaded.
				if (comboBoxStamps.Text == "")
				{
					UpdateControlState(false);
					return;
				}

				LoadStamp(m_sTemplateFolder + "\\" + comboBoxStamps.Text);
			}
			catch { }		
		}
		
		/**********************************************************************************
		 * Event: numericUpDownOpacity_ValueChanged
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
		{
			// Percent becomes a fraction for the previewer, so 50 becomes 0.5.
			stampPreviewer.Opacity = (double)Decimal.ToDouble(numericUpDownOpacity.Value) / 100.0f;
		}

		/**********************************************************************************
		 * Event: numericUpDownRotate_ValueChanged
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void numericUpDownRotate_ValueChanged(object sender, EventArgs e)
		{
			// The previewer gets the opposite sign, so 90 in the control is passed as -90.
			stampPreviewer.Rotation = -Decimal.ToDouble(numericUpDownRotate.Value);
		}	
		
		/**********************************************************************************
		 * Event: buttonOK_Click
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// The data object is updated before validation, so it keeps the edited values even
			// when the dialog stays open.
			SaveStamp();

			if (comboBoxStamps.Text == "")
			{
				PushbuttonPub.MsgBox(this.Handle,
					SelviDex.Properties.Resources.TEXT_STAMP_EX_NO_STAMP_SELECTED);
				// The button's DialogResult is OK, so setting it to None here keeps the dialog
				// from closing.
				DialogResult = System.Windows.Forms.DialogResult.None;
				return;
			}

			if (!System.IO.File.Exists(m_oBatchStampData.FileName))
			{
				PushbuttonPub.MsgBox(this.Handle,
					SelviDex.Properties.Resources.TEXT_STAMP_EX_STAMP_NOT_FOUND);
				DialogResult = System.Windows.Forms.DialogResult.None;
				return;
			}
			
			// The duplicate test depends on how BatchStampData's equality is defined for the
			// HashSet.
			if (m_oExistingStamps.Contains(m_oBatchStampData))
			{
				PushbuttonPub.MsgBox(this.Handle, SelviDex.Properties.Resources.WARN_ADD_DUPLICATE);
				DialogResult = System.Windows.Forms.DialogResult.None;
				return;
			}
		}

		/**********************************************************************************
		 * Event: buttonEditStamps_Click
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void buttonEditStamps_Click(object sender, EventArgs e)
		{
			try
			{
				string sRevuPath = Mirilix.Utilities.Stamp.StampUtil.GetRevuPath(); // 194's StampUtil (Mirilix.Utilities.Stamp)

				System.Diagnostics.Process oProcess = new System.Diagnostics.Process();
				oProcess.StartInfo.FileName = sRevuPath;

				if (comboBoxStamps.SelectedIndex >= 0)
				{
					// With a stamp selected, the stamp file path replaces the program path as the
					// process target.
					oProcess.StartInfo.FileName = m_sTemplateFolder + "\\" + comboBoxStamps.Text;
				}
				
				// The preview is closed before the launch so the external program can open the
				// file; it is not loaded again here.
				stampPreviewer.CloseStamp();
				
				oProcess.Start();
			}
			catch { }
		}

		/**********************************************************************************
		 * Event: buttonHelp_Click
		 * Class: BatchAddStampForm
		 **********************************************************************************/
		private void buttonHelp_Click(object sender, EventArgs e)
		{
			PushbuttonPub.ShowHelp(this, 45);
		}
	}
}
