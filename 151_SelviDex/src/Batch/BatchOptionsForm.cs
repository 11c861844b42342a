/*
 * Shows and stores the batch processing options for a plugin. The values live in a DataHash, keyed
 * by the public constants, and are kept as string values under a current-user registry key. The
 * constructor fills the layout list from the plugin's supported plot kinds and also fills the
 * page-setup list. On Load the form rereads page setups, reads the registry and copies the values
 * into the controls; OK copies them back and writes the registry. Callers that never show the form
 * can still read settings through Data and the getters, which load the registry on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


using SelviDex.GUI;
using Mirilix.Plugin.Localization;

namespace SelviDex.Batch
{
	public partial class BatchOptionsForm : Form
	{
		/// <summary>
		/// Prefix for the method name passed to the error log, giving for example
		/// "Batch.BatchOptions.SaveSettings()".
		/// </summary>
		private const string CLASS_NAME = "Batch.BatchOptions.";
		#region defaults
		// File redirects
		private const string DEFAULT_DELETE_PS = "1";
		/// <summary>
		/// Defaults are strings because LoadSetting casts every registry value and every fallback
		/// to string before storing it.
		/// </summary>
		private const string DEFAULT_VIEW_IN_READER = "0";
		private const string DEFAULT_SILENT_PLOT = "1";
		private const string DEFAULT_SHOW_ON_STARTUP = "1";
		private const string DEFAULT_SHOW_COMPLETE = "1";
		private const string DEFAULT_SHOW_OVERWRITE = "1";

		private const string DEFAULT_FILENAME_BOOKMARKS = "1";
		// Quality
		private const string DEFAULT_LINE_QUALITY = "0";
		/// <summary>
		/// Line quality and the job options file have no control on this form; they are only loaded
		/// and written back, so values set elsewhere survive a save from here.
		/// </summary>
		private const string DEFAULT_JOB_OPTIONS = "Graphics [600 dpi]";
		private const string DEFAULT_DEFAULT_LAYOUT = "0";
		private const string DEFAULT_DEFAULT_PAGESETUP = "Native";
		#endregion

		#region const
		/// <summary>
		/// Each name is both the DataHash key and the registry value name, so renaming one moves
		/// where the setting is stored and drops the value already saved.
		/// </summary>
		public const string OPEN_IN_VIEWER = "OpenInViewer";
		public const string DELETE_PS = "DeleteTargetPs";
		public const string SILENT_PLOT = "SilentPlot";
		public const string SHOW_ON_STARTUP = "ShowOnStartup";
		public const string SHOW_COMPLETE = "ShowBatchComplete";
		public const string SHOW_OVERWRITE = "ShowOverwrite";

		public const string FILENAME_BOOKMARKS = "FilenameBookmarks";
		// Quality
		public const string LINE_MERGE = "LineMergeOn";
		public const string LINE_MERGE_BLENDMODE = "LineMergeBlendMode";
		public const string LINE_MERGE_ALPHA = "LineMergeAlpha";
		public const string LINE_QUALITY = "LineQuality";
		public const string JOB_OPT_FILE = "JobOptionsFile";
		public const string JOB_OPT_FILE_LIST = "JobOptionsFileList";
		public const string DEFAULT_LAYOUT = "DefaultLayout";
		public const string DEFAULT_PAGESETUP = "DefaultPageSetup";
		private const string TRANS_TEXT_HLINKS = "TransferTextHlinks";
		private const string TRANS_DRAW_HLINKS = "TransferDrawingHlinks";
		private const string TRANS_BLOCK_HLINKS = "TransferBlockHlinks";
		private const string TRANS_VPORT_HLINKS = "TransferVPortHlinks";
		private const string TRANS_ATTRIBUTES = "TransferAttributes";
		#endregion

		/// <summary>
		/// Stays true until LoadSettings runs, letting Data read the registry lazily for callers
		/// that never open the form.
		/// </summary>
		private Boolean m_notLoaded = true;
		private IBatchCommandManager m_oBatchCommandManager;

		public BatchOptionsForm(IBatchCommandManager pBcm)
		{
			m_oBatchCommandManager = pBcm;
			// LocalizeTextContent must follow InitializeComponent, whose ApplyResources calls
			// would otherwise overwrite the translated texts.
			InitializeComponent();
			LocalizeTextContent();

			m_oData = new DataHash();
			m_notLoaded = true;

			// Replaces the resource text with the plugin's own page descriptor word, so the label
			// matches what the layout list holds.
			this.labelDefaultLayout.Text = Utilities.GetLocalizedKeyword(m_oBatchCommandManager.PbPub.Plugin.PageDescriptor) + CoreLoc.Translated.StrColon;

			// Combo item order matches this list, so the stored DEFAULT_LAYOUT index and
			// GetDefaultLatout both depend on it; a stored 0 selects the first supported kind.
			List<string> whatToPlot = m_oBatchCommandManager.PbPub.Plugin.BatchSupportedWhatToPlot;
			foreach (string layouttype in whatToPlot){
				this.comboBoxDefaultLayout.Items.Add(Utilities.GetLocalizedKeyword(layouttype));
			}
			LoadPageSetups();
		}

		private void LoadPageSetups()
		{
			try{
				this.comboBoxDefaultPageSetup.Items.Clear();
				// Any failure is swallowed and leaves the list empty or partly filled; the
				// page-setup lookups then fall back to index 0.
				List<PageSetupListItem> thePageSetups = APageSetup.GetPageSetupItems(m_oBatchCommandManager.PbPub.Plugin, null, null);

				foreach (PageSetupListItem item in thePageSetups){
					this.comboBoxDefaultPageSetup.Items.Add(item);
				}
			}
			catch (Exception) {}
		}

		private void LocalizeTextContent()
		{
			this.Text = CoreLoc.Translated.Text_BatchOptionsForm;
			buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
			buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
			buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
			checkBoxDeleteTemporaryPostscriptFiles.Text = CoreLoc.Translated.CheckBoxDeleteTemporaryPostscriptFiles_BatchOptionsForm;
			checkBoxFileNameBookmarks.Text = CoreLoc.Translated.CheckBoxFileNameBookmarks;
			checkBoxShowComplete.Text = CoreLoc.Translated.CheckBoxShowComplete;
			checkBoxShowOverwrite.Text = CoreLoc.Translated.CheckBoxShowOverwrite;
			checkBoxShowStartup.Text = CoreLoc.Translated.CheckBoxShowStartup;
			checkBoxSilentProcessing.Text = CoreLoc.Translated.CheckBoxSilentProcessing;
			checkBoxViewResultsInPDFReader.Text = CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
			groupBoxAddDrawingDefaults.Text = CoreLoc.Translated.GroupBoxAddDrawingDefaults;
			groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
			labelDefaultSpageSetup.Text = CoreLoc.Translated.LabelPageSetupSelect;
			buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
			buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
		}

		/// <summary>
		/// Page setups are reread so the list reflects the moment the form opens, and reloading
		/// settings replaces any unsaved changes made through the properties with the registry
		/// values.
		/// </summary>
		private void FormBatchOptions_Load(object sender, EventArgs e)
		{
			LoadPageSetups();
			LoadSettings();
			RefreshSettings();
		}

		/// <summary>
		/// refresh all the controls with the batch options
		/// </summary>
		public void RefreshSettings()
		{
			// load vals
			checkBoxViewResultsInPDFReader.Checked	= m_oData.GetBool(OPEN_IN_VIEWER);
			checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oData.GetBool(DELETE_PS);
			checkBoxSilentProcessing.Checked	= m_oData.GetBool(SILENT_PLOT);
			checkBoxShowStartup.Checked		= m_oData.GetBool(SHOW_ON_STARTUP);
			checkBoxShowComplete.Checked		= m_oData.GetBool(SHOW_COMPLETE);
			checkBoxShowOverwrite.Checked		= m_oData.GetBool(SHOW_OVERWRITE);

			checkBoxFileNameBookmarks.Checked	= m_oData.GetBool(FILENAME_BOOKMARKS);

			// The stored index must fall inside the layout list built in the constructor.
			comboBoxDefaultLayout.SelectedIndex = m_oData.GetInt(DEFAULT_LAYOUT);

			bool found = false;
			// Matched by name; if the stored name, for example the default "Native", is not in the
			// list, the first entry is selected instead.
			string pageSetup = m_oData.GetString(DEFAULT_PAGESETUP);
			foreach (PageSetupListItem item in comboBoxDefaultPageSetup.Items){
				if (item.Name == pageSetup){
					comboBoxDefaultPageSetup.SelectedItem = item;
					found = true;
					break;
				}
			}
			if (!found)
			{
				comboBoxDefaultPageSetup.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Runs before the dialog closes with OK through the button's DialogResult, so the registry
		/// is written only on OK, never on Cancel.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			m_oData.Set(OPEN_IN_VIEWER, checkBoxViewResultsInPDFReader.Checked);
			m_oData.Set(DELETE_PS, checkBoxDeleteTemporaryPostscriptFiles.Checked);
			m_oData.Set(SILENT_PLOT, checkBoxSilentProcessing.Checked);
			m_oData.Set(SHOW_ON_STARTUP, checkBoxShowStartup.Checked);
			m_oData.Set(SHOW_COMPLETE, checkBoxShowComplete.Checked);
			m_oData.Set(SHOW_OVERWRITE, checkBoxShowOverwrite.Checked);
			m_oData.Set(FILENAME_BOOKMARKS, checkBoxFileNameBookmarks.Checked);
			m_oData.Set(DEFAULT_LAYOUT, comboBoxDefaultLayout.SelectedIndex);
			PageSetupListItem ps = (PageSetupListItem)comboBoxDefaultPageSetup.SelectedItem;
			// The page setup is stored by name rather than index, so the choice still resolves if
			// the list order changes.
			m_oData.Set(DEFAULT_PAGESETUP, ps.Name);
			SaveSettings();
		}

		/// <summary>
		/// First access reads the registry; later accesses return the same hash, including unsaved
		/// changes set through the properties below.
		/// </summary>
		public DataHash Data {
			get{
				if (m_notLoaded){	LoadSettings();		}
				return m_oData;
			}
		}

		public string GetDefaultLatout()
		{
			// Selects the stored index, then turns the combo's localized text back into the plugin
			// keyword; as a side effect the control's selection changes.
			comboBoxDefaultLayout.SelectedIndex = Data.GetInt(DEFAULT_LAYOUT);
			return Utilities.GetUnlocalizedKeyword(comboBoxDefaultLayout.Text);
		}

		public string GetDefaultPageSetup()
		{
			bool found = false;
			// Same matching as RefreshSettings but through Data, so it works before the form is
			// shown; with no match it returns the first item's name.
			string pageSetup = Data.GetString(DEFAULT_PAGESETUP);
			foreach (PageSetupListItem item in comboBoxDefaultPageSetup.Items){
				if (item.Name == pageSetup){
					comboBoxDefaultPageSetup.SelectedItem = item;
					found = true;
					break;
				}
			}
			if (!found){
				comboBoxDefaultPageSetup.SelectedIndex = 0;
			}
			PageSetupListItem ps = (PageSetupListItem)comboBoxDefaultPageSetup.SelectedItem;

			return ps.Name;
		}

		/// <summary>
		/// These setters change only the hash; the registry is updated only when SaveSettings runs.
		/// </summary>
		public bool ShowBatchCompleteDialog{
			get { return Data.GetBool(SHOW_COMPLETE); }
			set { Data.Set(SHOW_COMPLETE, value); }
		}

		public bool ShowBatchOverwriteDialog{
			get { return Data.GetBool(SHOW_OVERWRITE); }
			set { Data.Set(SHOW_OVERWRITE, value); }
		}

		public bool ShowStartupDialog{
			get { return Data.GetBool(SHOW_ON_STARTUP); }
			set { Data.Set(SHOW_ON_STARTUP, value); }
		}

		public bool FilenameBookmarks{
			get { return Data.GetBool(FILENAME_BOOKMARKS); }
			set { Data.Set(FILENAME_BOOKMARKS, value); }
		}

		/// <summary>
		/// read the batch settings from the registry, falling back to the defaults
		/// </summary>
		public void LoadSettings(){
			// CreateSubKey opens or creates the key; if it returns null the hash keeps its prior
			// contents, yet the form still counts as loaded.
			m_oRegKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
			if (m_oRegKey != null){
				LoadSetting(OPEN_IN_VIEWER, DEFAULT_VIEW_IN_READER);
				LoadSetting(DELETE_PS, DEFAULT_DELETE_PS);
				LoadSetting(SILENT_PLOT, DEFAULT_SILENT_PLOT);
				LoadSetting(SHOW_ON_STARTUP, DEFAULT_SHOW_ON_STARTUP);
				LoadSetting(SHOW_COMPLETE, DEFAULT_SHOW_COMPLETE);
				LoadSetting(SHOW_OVERWRITE, DEFAULT_SHOW_OVERWRITE);
				LoadSetting(FILENAME_BOOKMARKS, DEFAULT_FILENAME_BOOKMARKS);
				LoadSetting(LINE_QUALITY, DEFAULT_LINE_QUALITY);
				LoadSetting(JOB_OPT_FILE, DEFAULT_JOB_OPTIONS);
				LoadSetting(DEFAULT_LAYOUT, DEFAULT_DEFAULT_LAYOUT);
				LoadSetting(DEFAULT_PAGESETUP, DEFAULT_DEFAULT_PAGESETUP);
				m_oRegKey.Close();
			}
			m_notLoaded = false;
		}

		/// <summary>
		/// helper function for loading settings. this just avoids tons of try catch statments
		/// </summary>
		/// <param name="pKey"></param>
		/// <param name="pDefaultValue"></param>
		private void LoadSetting(string pKey, object pDefaultValue)
		{
			string value = null;
			try{
				// A stored value that is not a string makes the cast throw, and the default is
				// used instead.
				value = (string)m_oRegKey.GetValue(pKey, pDefaultValue);
			}
			catch (Exception){
				value = (string)pDefaultValue;
			}

			// A null result is skipped, so the hash keeps whatever it held for that key before.
			if (value != null){
				m_oData.Set(pKey, value);
			}
		}

		/// <summary>
		/// save the batch settings to registry
		/// </summary>
		public void SaveSettings()
		{
			try {
				// The key is reopened on each save because LoadSettings closes it; a failure
				// opening it is logged, while failures writing single values are ignored in
				// SaveSetting.
				m_oRegKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				if (m_oRegKey != null){
					SaveSetting(OPEN_IN_VIEWER);
					SaveSetting(DELETE_PS);
					SaveSetting(SILENT_PLOT);
					SaveSetting(SHOW_ON_STARTUP);
					SaveSetting(SHOW_COMPLETE);
					SaveSetting(SHOW_OVERWRITE);
					SaveSetting(FILENAME_BOOKMARKS);
					SaveSetting(LINE_QUALITY);
					SaveSetting(JOB_OPT_FILE);
					SaveSetting(DEFAULT_LAYOUT);
					SaveSetting(DEFAULT_PAGESETUP);
					m_oRegKey.Close();
				}
			} catch (System.Exception ex) {
				PushbuttonPub.log.Err(CLASS_NAME + "SaveSettings()", null, ex);
			}
		}

		/// <summary>
		/// used to dry up code
		/// </summary>
		/// <param name="pKey"></param>
		private void SaveSetting(string pKey)
		{
			// A null string leaves the registry value as it is; a failed write is ignored so the
			// remaining keys are still written.
			string value = m_oData.GetString(pKey);
			if (value != null){
				try {
					m_oRegKey.SetValue(pKey, value);
				} catch (Exception) {
				}
			}
		}

		private void buttonHelp_Click(object sender, EventArgs e){
			PushbuttonPub.ShowHelp(this, 411);
		}

	}
}
