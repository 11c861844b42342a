/*
 * Edits and persists the batch options: each option is held as a string in one DataHash, which is
 * filled from a current-user registry key with fallback defaults and written back to that key. The
 * constructor and the Load handler fill the layout and page setup lists. Load then reads the
 * registry and copies the stored values into the controls, and the OK handler copies the controls
 * back and saves. Other code can read the same values without showing the form through the Data
 * property and the accessors, which load the registry on first use. The layout and page setup
 * lists also serve as lookup tables for the stored index and name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Plugin;
using Mirilix.Plugin.Localization;
using SelviDex.GUI;

namespace SelviDex.Batch
{
    /// <summary>
    /// Modal options dialog: OK and Cancel close it through their DialogResult, and only OK writes
    /// the controls back to the data and the registry.
    /// </summary>
    public class BatchOptionsForm : System.Windows.Forms.Form
    {
        #region Form Controls
        private System.Windows.Forms.GroupBox groupBoxGeneral;
        private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
        private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
        private System.Windows.Forms.CheckBox checkBoxSilentProcessing;
        private System.Windows.Forms.Label labelDefaultLayout;
        private System.Windows.Forms.Label labelDefaultSpageSetup;
        private System.Windows.Forms.ComboBox comboBoxDefaultLayout;
        private System.Windows.Forms.ComboBox comboBoxDefaultPageSetup;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion
        #region Private fields

        /// <summary>
        /// Set again by each LoadSettings and SaveSettings call and closed at the end of it, so
        /// LoadSetting and SaveSetting only work while one of those two is running.
        /// </summary>
        private IBBRegistryKey m_oRegKey;
        /// <summary>
        /// Holds every option as a string under the value names below; created once in the
        /// constructor and shared by the controls, the accessors and the registry code.
        /// </summary>
        private DataHash m_oData;
        /// <summary>
        /// Prefix for the method name passed to the error log in SaveSettings.
        /// </summary>
        private const string CLASS_NAME = "Batch.BatchOptions.";

        /// <summary>
        /// Fallbacks used by LoadSetting when a value cannot be read; flag defaults are "1" or "0",
        /// and the layout default is a position in the layout list, "0" being its first entry.
        /// </summary>
        private const string DEFAULT_DELETE_PS = "1";
        private const string DEFAULT_VIEW_IN_READER = "0";
        private const string DEFAULT_SILENT_PLOT = "1";
        private const string DEFAULT_SHOW_ON_STARTUP = "1";
        private const string DEFAULT_SHOW_COMPLETE = "1";
        private const string DEFAULT_SHOW_OVERWRITE = "1";
        private const string DEFAULT_FILENAME_BOOKMARKS = "1";
        private const string DEFAULT_LINE_QUALITY = "0";
        private const string DEFAULT_JOB_OPTIONS = "Graphics [600 dpi]";
        private const string DEFAULT_DEFAULT_LAYOUT = "0";
        /// <summary>
        /// Compared with PageSetupListItem.Name; when no listed setup has this name, the first list
        /// entry is chosen instead.
        /// </summary>
        private const string DEFAULT_DEFAULT_PAGESETUP = "Native";
        #endregion

        /// <summary>
        /// Each name is both the DataHash key and the registry value name, so renaming one makes
        /// values saved under the old name unreadable and the option falls back to its default.
        /// </summary>
        public const string OPEN_IN_VIEWER = "OpenInViewer";
        public const string DELETE_PS = "DeleteTargetPs";
        public const string SILENT_PLOT = "SilentPlot";
        public const string SHOW_ON_STARTUP = "ShowOnStartup";
        public const string SHOW_COMPLETE = "ShowBatchComplete";
        public const string SHOW_OVERWRITE = "ShowOverwrite";
        public const string FILENAME_BOOKMARKS = "FilenameBookmarks";
        public const string LINE_MERGE = "LineMergeOn";
        public const string LINE_MERGE_BLENDMODE = "LineMergeBlendMode";
        public const string LINE_MERGE_ALPHA = "LineMergeAlpha";
        /// <summary>
        /// Line quality and the job options file have no control on this form, but LoadSettings and
        /// SaveSettings both include them, so whatever other code sets through Data is kept when
        /// the form saves.
        /// </summary>
        public const string LINE_QUALITY = "LineQuality";
        public const string JOB_OPT_FILE = "JobOptionsFile";
        public const string JOB_OPT_FILE_LIST = "JobOptionsFileList";
        public const string DEFAULT_LAYOUT = "DefaultLayout";
        public const string DEFAULT_PAGESETUP = "DefaultPageSetup";

        private System.Windows.Forms.CheckBox checkBoxShowStartup;
        private System.Windows.Forms.GroupBox groupBoxAddDrawingDefaults;
        private System.Windows.Forms.CheckBox checkBoxShowComplete;
        private System.Windows.Forms.CheckBox checkBoxShowOverwrite;
        private System.Windows.Forms.CheckBox checkBoxFileNameBookmarks;

        #region Hyperlink settings

        private const string TRANS_TEXT_HLINKS = "TransferTextHlinks";
        private const string TRANS_DRAW_HLINKS = "TransferDrawingHlinks";
        private const string TRANS_BLOCK_HLINKS = "TransferBlockHlinks";
        private const string TRANS_VPORT_HLINKS = "TransferVPortHlinks";
        private const string TRANS_ATTRIBUTES = "TransferAttributes";

        #endregion

        private IBatchCommandManager m_oBatchCommandManager;

        /// <summary>
        /// True until LoadSettings has run once; the Data property checks it so callers that never
        /// show the form still get the stored values.
        /// </summary>
        private bool m_notLoaded = true;

        /// <summary>
        /// Order matters: the controls must exist before LocalizeTextContent and the list filling
        /// touch them. The layout list follows the order of BatchSupportedWhatToPlot, so a stored
        /// layout index of 0 means that collection's first entry.
        /// </summary>
        public BatchOptionsForm (IBatchCommandManager pBcm)
        {
            m_oBatchCommandManager = pBcm;
            InitializeComponent();
            LocalizeTextContent();
            m_oData = new DataHash();
            m_notLoaded = true;

            // The label shows the page descriptor's localized keyword followed by a translated
            // colon.
            labelDefaultLayout.Text = m_oBatchCommandManager.PbPub.Plugin.PageDescriptor.GetLocalizedKeyword() + CoreLoc.Translated.StrColon;
            var items = m_oBatchCommandManager.PbPub.Plugin.BatchSupportedWhatToPlot;
            foreach(var item in items)
            {
                comboBoxDefaultLayout.Items.Add(item.GetLocalizedKeyword());
            }

            LoadPageSetups();
        }

        /// <summary>
        /// Rebuilds the page setup list; the Clear stops the second call from the Load handler from
        /// doubling every entry. Any exception is swallowed, leaving the list with whatever was
        /// added before it, possibly nothing.
        /// </summary>
        void LoadPageSetups()
        {
            try
            {
                comboBoxDefaultPageSetup.Items.Clear();
                var setups = APageSetup.GetPageSetupItems(m_oBatchCommandManager.PbPub.Plugin, null, null);
                foreach (var setup in setups)
                {
                    comboBoxDefaultPageSetup.Items.Add(setup);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchOptionsForm));
            this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.checkBoxShowOverwrite = new System.Windows.Forms.CheckBox();
            this.checkBoxShowComplete = new System.Windows.Forms.CheckBox();
            this.checkBoxShowStartup = new System.Windows.Forms.CheckBox();
            this.checkBoxSilentProcessing = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
            this.checkBoxFileNameBookmarks = new System.Windows.Forms.CheckBox();
            this.groupBoxAddDrawingDefaults = new System.Windows.Forms.GroupBox();
            this.comboBoxDefaultLayout = new System.Windows.Forms.ComboBox();
            this.comboBoxDefaultPageSetup = new System.Windows.Forms.ComboBox();
            this.labelDefaultLayout = new System.Windows.Forms.Label();
            this.labelDefaultSpageSetup = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.groupBoxGeneral.SuspendLayout();
            this.groupBoxAddDrawingDefaults.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Controls.Add(this.checkBoxShowOverwrite);
            this.groupBoxGeneral.Controls.Add(this.checkBoxShowComplete);
            this.groupBoxGeneral.Controls.Add(this.checkBoxShowStartup);
            this.groupBoxGeneral.Controls.Add(this.checkBoxSilentProcessing);
            this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
            this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
            this.groupBoxGeneral.Controls.Add(this.checkBoxFileNameBookmarks);
            resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.TabStop = false;
            // 
            // checkBoxShowOverwrite
            // 
            resources.ApplyResources(this.checkBoxShowOverwrite, "checkBoxShowOverwrite");
            this.checkBoxShowOverwrite.Name = "checkBoxShowOverwrite";
            // 
            // checkBoxShowComplete
            // 
            resources.ApplyResources(this.checkBoxShowComplete, "checkBoxShowComplete");
            this.checkBoxShowComplete.Name = "checkBoxShowComplete";
            // 
            // checkBoxShowStartup
            // 
            resources.ApplyResources(this.checkBoxShowStartup, "checkBoxShowStartup");
            this.checkBoxShowStartup.Name = "checkBoxShowStartup";
            // 
            // checkBoxSilentProcessing
            // 
            resources.ApplyResources(this.checkBoxSilentProcessing, "checkBoxSilentProcessing");
            this.checkBoxSilentProcessing.Name = "checkBoxSilentProcessing";
            // 
            // checkBoxDeleteTemporaryPostscriptFiles
            // 
            resources.ApplyResources(this.checkBoxDeleteTemporaryPostscriptFiles, "checkBoxDeleteTemporaryPostscriptFiles");
            this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
            // 
            // checkBoxViewResultsInPDFReader
            // 
            resources.ApplyResources(this.checkBoxViewResultsInPDFReader, "checkBoxViewResultsInPDFReader");
            this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
            // 
            // checkBoxFileNameBookmarks
            // 
            resources.ApplyResources(this.checkBoxFileNameBookmarks, "checkBoxFileNameBookmarks");
            this.checkBoxFileNameBookmarks.Name = "checkBoxFileNameBookmarks";
            // 
            // groupBoxAddDrawingDefaults
            // 
            this.groupBoxAddDrawingDefaults.Controls.Add(this.comboBoxDefaultLayout);
            this.groupBoxAddDrawingDefaults.Controls.Add(this.comboBoxDefaultPageSetup);
            this.groupBoxAddDrawingDefaults.Controls.Add(this.labelDefaultLayout);
            this.groupBoxAddDrawingDefaults.Controls.Add(this.labelDefaultSpageSetup);
            resources.ApplyResources(this.groupBoxAddDrawingDefaults, "groupBoxAddDrawingDefaults");
            this.groupBoxAddDrawingDefaults.Name = "groupBoxAddDrawingDefaults";
            this.groupBoxAddDrawingDefaults.TabStop = false;
            // 
            // comboBoxDefaultLayout
            // 
            this.comboBoxDefaultLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxDefaultLayout, "comboBoxDefaultLayout");
            this.comboBoxDefaultLayout.Name = "comboBoxDefaultLayout";
            // 
            // comboBoxDefaultPageSetup
            // 
            this.comboBoxDefaultPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxDefaultPageSetup, "comboBoxDefaultPageSetup");
            this.comboBoxDefaultPageSetup.Name = "comboBoxDefaultPageSetup";
            // 
            // labelDefaultLayout
            // 
            resources.ApplyResources(this.labelDefaultLayout, "labelDefaultLayout");
            this.labelDefaultLayout.Name = "labelDefaultLayout";
            // 
            // labelDefaultSpageSetup
            // 
            resources.ApplyResources(this.labelDefaultSpageSetup, "labelDefaultSpageSetup");
            this.labelDefaultSpageSetup.Name = "labelDefaultSpageSetup";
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
            resources.ApplyResources(this.buttonCancel, "ButtonCancel");
            this.buttonCancel.Name = "ButtonCancel";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // BatchOptionsForm
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.groupBoxAddDrawingDefaults);
            this.Controls.Add(this.groupBoxGeneral);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchOptionsForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormBatchOptions_Load);
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxAddDrawingDefaults.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Replaces the resource texts set by InitializeComponent with translated strings, so it
        /// has to run after InitializeComponent.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_BatchOptionsForm;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
            this.buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
            this.checkBoxDeleteTemporaryPostscriptFiles.Text = CoreLoc.Translated.CheckBoxDeleteTemporaryPostscriptFiles_BatchOptionsForm;
            this.checkBoxFileNameBookmarks.Text = CoreLoc.Translated.CheckBoxFileNameBookmarks;
            this.checkBoxShowComplete.Text = CoreLoc.Translated.CheckBoxShowComplete;
            this.checkBoxShowOverwrite.Text = CoreLoc.Translated.CheckBoxShowOverwrite;
            this.checkBoxShowStartup.Text = CoreLoc.Translated.CheckBoxShowStartup;
            this.checkBoxSilentProcessing.Text = CoreLoc.Translated.CheckBoxSilentProcessing;
            this.checkBoxViewResultsInPDFReader.Text = CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
            this.groupBoxAddDrawingDefaults.Text = CoreLoc.Translated.GroupBoxAddDrawingDefaults;
            this.groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
            this.labelDefaultSpageSetup.Text = CoreLoc.Translated.LabelPageSetupSelect;
            this.buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
            this.buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
        }
            
        #endregion

        /// <summary>
        /// Reloads the registry each time the form is shown, so the controls show the saved values
        /// rather than unsaved changes made through the setters.
        /// </summary>
        private void FormBatchOptions_Load(object sender, System.EventArgs e)
        {
            LoadPageSetups();
            LoadSettings();
            RefreshSettings();
        }

        /// <summary>
        /// Copies the data into the controls. The layout value is used directly as a list position,
        /// while the page setup is found by name. For example, a stored "Native" with no setup of
        /// that name selects index 0.
        /// </summary>
        public void RefreshSettings()
        {
            checkBoxViewResultsInPDFReader.Checked = m_oData.GetBool(OPEN_IN_VIEWER);
            checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oData.GetBool(DELETE_PS);
            checkBoxSilentProcessing.Checked = m_oData.GetBool(SILENT_PLOT);
            checkBoxShowStartup.Checked = m_oData.GetBool(SHOW_ON_STARTUP);
            checkBoxShowComplete.Checked = m_oData.GetBool(SHOW_COMPLETE);
            checkBoxShowOverwrite.Checked = m_oData.GetBool(SHOW_OVERWRITE);
            checkBoxFileNameBookmarks.Checked = m_oData.GetBool(FILENAME_BOOKMARKS);

            comboBoxDefaultLayout.SelectedIndex = m_oData.GetInt(DEFAULT_LAYOUT);

            // look for pagesetup with appropriate name, if not found, default to the first entry
            bool found = false;
            string layoutName = m_oData.GetString( DEFAULT_PAGESETUP );
            foreach (PageSetupListItem item in comboBoxDefaultPageSetup.Items)
            {
                if (item.Name == layoutName)
                {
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
        /// Runs before the OK DialogResult closes the form. It stores the seven flags, the layout
        /// position and the selected page setup's name, then writes every listed value to the
        /// registry.
        /// </summary>
        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            m_oData.Set( OPEN_IN_VIEWER, checkBoxViewResultsInPDFReader.Checked );
            m_oData.Set( DELETE_PS, checkBoxDeleteTemporaryPostscriptFiles.Checked );
            m_oData.Set( SILENT_PLOT, checkBoxSilentProcessing.Checked );
            m_oData.Set( SHOW_ON_STARTUP, checkBoxShowStartup.Checked );
            m_oData.Set( SHOW_COMPLETE, checkBoxShowComplete.Checked );
            m_oData.Set( SHOW_OVERWRITE, checkBoxShowOverwrite.Checked );
            m_oData.Set( FILENAME_BOOKMARKS, checkBoxFileNameBookmarks.Checked );

            m_oData.Set( DEFAULT_LAYOUT, comboBoxDefaultLayout.SelectedIndex );
            m_oData.Set( DEFAULT_PAGESETUP, ((PageSetupListItem)comboBoxDefaultPageSetup.SelectedItem).Name );
            SaveSettings();
        }

        /// <summary>
        /// Loads from the registry only on first access; later reads return the same object, so
        /// values set through the setters are seen by every caller before any save.
        /// </summary>
        public DataHash Data
        {
            get
            {
                if ( m_notLoaded ) LoadSettings();
                return m_oData;
            }
        }

        /// <summary>
        /// Turns the stored index back into a keyword through the layout list: it selects that
        /// position and passes the shown text through GetUnlocalizedKeyword. As a side effect, the
        /// combo box is left showing the stored layout.
        /// </summary>
        public string GetDefaultLatout()
        {
            comboBoxDefaultLayout.SelectedIndex = Data.GetInt( DEFAULT_LAYOUT );
            return comboBoxDefaultLayout.Text.GetUnlocalizedKeyword();                
        }

        /// <summary>
        /// Uses the same name search and first-entry fallback as RefreshSettings, and returns the
        /// selected entry's name. An unknown stored name therefore yields the first entry's name,
        /// not the stored one.
        /// </summary>
        public string GetDefaultPageSetup()
        {
            // look for pagesetup with appropriate name, if not found, default to the first entry
            bool found = false;
            string layoutName = Data.GetString( DEFAULT_PAGESETUP );
            foreach (PageSetupListItem item in comboBoxDefaultPageSetup.Items)
            {
                if (item.Name == layoutName)
                {
                    comboBoxDefaultPageSetup.SelectedItem = item;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                comboBoxDefaultPageSetup.SelectedIndex = 0;
            }

            return ((PageSetupListItem)comboBoxDefaultPageSetup.SelectedItem).Name;                
        }

        /// <summary>
        /// These accessors go through Data, so their first use loads the registry; a set changes
        /// only memory until SaveSettings runs.
        /// </summary>
        public bool ShowBatchCompleteDialog
        {
            get { return Data.GetBool(SHOW_COMPLETE); }
            set { Data.Set( SHOW_COMPLETE, value ); }
        }

        public bool ShowBatchOverwriteDialog
        {
            get { return Data.GetBool(SHOW_OVERWRITE); }
            set { Data.Set(SHOW_OVERWRITE, value); }
        }

        public bool ShowStartupDialog
        {
            get { return Data.GetBool(SHOW_ON_STARTUP); }
            set { Data.Set(SHOW_ON_STARTUP, value); }
        }

        public bool FilenameBookmarks
        {
            get { return Data.GetBool(FILENAME_BOOKMARKS); }
            set { Data.Set(FILENAME_BOOKMARKS, value); }
        }

        /// <summary>
        /// Reads every listed value with its default into m_oData, overwriting earlier entries. If
        /// the key cannot be obtained, nothing is read, but the flag still clears, so Data does not
        /// try again.
        /// </summary>
        public void LoadSettings()
        {
            m_oRegKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
            if ( m_oRegKey != null )
            {
                LoadSetting( OPEN_IN_VIEWER,    DEFAULT_VIEW_IN_READER    );
                LoadSetting( DELETE_PS,         DEFAULT_DELETE_PS         );
                LoadSetting( SILENT_PLOT,       DEFAULT_SILENT_PLOT       );
                LoadSetting( SHOW_ON_STARTUP,   DEFAULT_SHOW_ON_STARTUP   );
                LoadSetting( SHOW_COMPLETE,     DEFAULT_SHOW_COMPLETE     );
                LoadSetting( SHOW_OVERWRITE,    DEFAULT_SHOW_OVERWRITE    );
                LoadSetting( FILENAME_BOOKMARKS,DEFAULT_FILENAME_BOOKMARKS);

                LoadSetting( LINE_QUALITY,      DEFAULT_LINE_QUALITY      );
                LoadSetting( JOB_OPT_FILE,      DEFAULT_JOB_OPTIONS       );
                LoadSetting( DEFAULT_LAYOUT,    DEFAULT_DEFAULT_LAYOUT    );
                LoadSetting( DEFAULT_PAGESETUP, DEFAULT_DEFAULT_PAGESETUP );
                m_oRegKey.Close();
            }
            m_notLoaded = false;
        }

        /// <summary>
        /// A stored value that is not a string makes the cast throw, and the catch then uses the
        /// default instead. A null result leaves any earlier entry for that key in m_oData
        /// unchanged.
        /// </summary>
        private void LoadSetting( string pKey, object pDefaultValue )
        {
            string sReadValue = null;
            try {
                sReadValue = (string)m_oRegKey.GetValue( pKey, pDefaultValue );
            }
            catch (Exception) {
                sReadValue = (string)pDefaultValue;
            }
            
            if ( sReadValue != null )
            {
                m_oData.Set( pKey, sReadValue );
            }
        }

       
        /// <summary>
        /// Writes the same value names LoadSettings reads, so a new setting must be added to both
        /// lists. A failure to get the key is logged under this method's name. A failure on a
        /// single value is ignored in SaveSetting, and the remaining values are still written.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                m_oRegKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
                if (m_oRegKey != null)
                {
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
            }
            catch ( Exception e )
            {
                PushbuttonPub.log.Err( CLASS_NAME + "SaveSettings()", null, e );
            }
        }

        /// <summary>
        /// Keys with no value in m_oData are skipped, leaving the registry value as it was.
        /// </summary>
        private void SaveSetting( string pKey )
        {
            string sValue = m_oData.GetString(pKey);
            if ( sValue != null )
            {
                try { 
                    m_oRegKey.SetValue( pKey, sValue );
                }
                catch (Exception) {}
            }
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // "Batch Processing...Options"
            PushbuttonPub.ShowHelp(this, 411);
        }
    }
}
