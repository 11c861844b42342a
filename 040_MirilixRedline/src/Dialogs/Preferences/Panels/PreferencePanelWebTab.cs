/*
 * Maps the web-tab preferences between PreferenceKeg and this panel's check boxes, path text box
 * and two buttons. LoadSettings copies each of the six stored values into its control, and
 * SaveSettings writes the same six back, so the two lists must stay in step. Changing the standard
 * favorites check box or the path text marks favorites as changed, and SaveSettings then asks
 * Alexandria to reload favorites. The browse button fills the path from a file picker, the edit
 * button hands off to Alexandria, and unchecking the script errors box shows a warning at once.
 */
using System;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Util;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    /// <summary>
    /// Displays and allows the user to edit preferences relating to the web tabs,
    /// such as favorites and search.
    /// </summary>
    public class PreferencePanelWebTab : APreferencePanel
    {
        /// <summary>
        /// Set by the standard favorites check box and path text box handlers and not cleared
        /// anywhere after construction; SaveSettings reloads favorites only while it is true.
        /// </summary>
        private bool _favoritesChanged;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxWebTab;
        private CheckBox checkBoxShowScriptErrors;
        private CheckBox checkBoxOpenWebPdfsSplitView;
        private Button buttonBrowseStandardFavorites;
        private TextBox textBoxStandardFavoritesPath;
        private CheckBox checkBoxUseStandardFavorites;
        private CheckBox checkBoxFocusOnNewTab;
        private Button buttonEditWebFavorites;
        private OpenFileDialog openFileDialog;
        private CheckBox checkBoxOpenActionURIInWebTab;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencePanelWebTab"/> class.
        /// Resets the private data.
        /// </summary>
        public PreferencePanelWebTab()
        {
            InitializeComponent();

            // Cleared after InitializeComponent so the panel starts with no pending favorites
            // change.
            _favoritesChanged = false;
        }

        /// <summary>
        /// Gets the category name.
        /// </summary>
        public override string Category
        {
            get
            {
                return Resources.PreferencesWebTabsCategory;
            }
        }

        /// <summary>
        /// Loads our settings.
        /// </summary>
        internal override void LoadSettings()
        {
            this.checkBoxFocusOnNewTab.Checked = PreferenceKeg.WebFocusOnNewTab;
            this.checkBoxOpenActionURIInWebTab.Checked = PreferenceKeg.WebShowActionURIInTab;
            this.checkBoxOpenWebPdfsSplitView.Checked = PreferenceKeg.WebOpenPDFSplitView;
            this.checkBoxUseStandardFavorites.Checked = PreferenceKeg.WebUseStandardFavorites;
            // Enabled is set here as well as in the CheckedChanged handler because that event
            // fires only when the value actually changes, so loading an unchanged value would
            // otherwise leave the path controls in their designer state.
            this.textBoxStandardFavoritesPath.Enabled = this.checkBoxUseStandardFavorites.Checked;
            this.buttonBrowseStandardFavorites.Enabled = this.checkBoxUseStandardFavorites.Checked;
            this.textBoxStandardFavoritesPath.Text = PreferenceKeg.WebStandardFavoritesPath;
            this.checkBoxShowScriptErrors.Checked = PreferenceKeg.WebShowScriptErrors;
        }
        
        /// <summary>
        /// Saves our settings.
        /// </summary>
        internal override void SaveSettings()
        {
            PreferenceKeg.WebFocusOnNewTab = this.checkBoxFocusOnNewTab.Checked;
            PreferenceKeg.WebShowActionURIInTab = this.checkBoxOpenActionURIInWebTab.Checked;
            PreferenceKeg.WebOpenPDFSplitView = this.checkBoxOpenWebPdfsSplitView.Checked;
            PreferenceKeg.WebUseStandardFavorites = this.checkBoxUseStandardFavorites.Checked;
            PreferenceKeg.WebStandardFavoritesPath = this.textBoxStandardFavoritesPath.Text;
            PreferenceKeg.WebShowScriptErrors = this.checkBoxShowScriptErrors.Checked;

            // The reload runs after the new path and flag are stored above, and only when the
            // favorites settings were touched, so editing other preferences does not trigger it.
            if (_favoritesChanged)
            {
                m_oRedline.Alexandria.ReloadFavorites(true);
            }
        }

        /// <summary>
        /// Handles when the checkbox indicating whether to use standard favorites
        /// is changed.  This will enable or disable the path.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <param name="e">The event arguments.</param>
        private void checkBoxUseStandardFavorites_CheckedChanged(object sender, EventArgs e)
        {
            this.textBoxStandardFavoritesPath.Enabled = this.checkBoxUseStandardFavorites.Checked;
            this.buttonBrowseStandardFavorites.Enabled = this.checkBoxUseStandardFavorites.Checked;

            // Any toggle counts as a change, even one that returns the box to its stored value.
            _favoritesChanged = true;
        }

        /// <summary>
        /// Warns only when the box becomes unchecked; checking it again shows nothing.
        /// </summary>
        private void checkBoxShowScriptErrors_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxShowScriptErrors.Checked)
            {
                // The resource text holds literal backslash-n pairs, which are turned into Windows
                // line breaks before display.
                string sText = Resources.ShowScriptErrorsWarning.Replace("\\n", "\r\n");
                DialogMessage oMessage = new DialogMessage(m_oRedline,
                                                           DialogMessage.DialogMessageEnum.Warn,
                                                           sText);
                oMessage.ShowDialog(this);
                // Disposed by hand because ShowDialog does not dispose a modal form when it
                // closes.
                oMessage.Dispose();
            }
        }

        /// <summary>
        /// Sets the change flag.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <param name="e">The event arguments.</param>
        private void textBoxStandardFavoritesPath_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke or programmatic Text assignment, including the browse button filling
            // the path, sets the flag.
            _favoritesChanged = true;
        }

        /// <summary>
        /// Updates the standard Favorites path.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <param name="e">The event arguments.</param>
        private void OnButtonBrowseStandardFavorites_Click(object sender, EventArgs e)
        {
            try
            {
                // The picker opens on the desktop each time; RestoreDirectory, set in
                // InitializeComponent, puts the process's current directory back after it closes.
                this.openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                this.openFileDialog.Filter = Resources.HtmlFileFilter;

                if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Assigning Text raises TextChanged, which marks favorites as changed;
                    // cancelling the picker leaves the path untouched.
                    this.textBoxStandardFavoritesPath.Text = this.openFileDialog.FileName;
                }
            }
            catch (Exception ox)
            {
                // Any failure while opening the picker is reported here instead of escaping the
                // click handler.
                PDFUtil.Report.Err(ox);
            }
        }

        /// <summary>
        /// Handles editing web favorites.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <param name="e">The event arguments.</param>
        private void OnButtonEditWebFavorites_Click(object sender, EventArgs e)
        {
            // Editing is delegated entirely; nothing on this panel changes or is marked as changed
            // by this button.
            m_oRedline.Alexandria.LaunchEditFavorites();
        }

        /// <summary>
        /// Handle cleanup.
        /// </summary>
        /// <param name="disposing">True when disposing managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on the explicit Dispose path, not from the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The event hookups in this designer code tie the two check boxes, the path text box and
        /// both buttons to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelWebTab));
            this.groupBoxWebTab = new GroupBox();
            this.checkBoxOpenActionURIInWebTab = new CheckBox();
            this.checkBoxShowScriptErrors = new CheckBox();
            this.checkBoxOpenWebPdfsSplitView = new CheckBox();
            this.buttonBrowseStandardFavorites = new Button();
            this.textBoxStandardFavoritesPath = new TextBox();
            this.checkBoxUseStandardFavorites = new CheckBox();
            this.checkBoxFocusOnNewTab = new CheckBox();
            this.buttonEditWebFavorites = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.groupBoxWebTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxWebTab
            // 
            this.groupBoxWebTab.Controls.Add(this.checkBoxOpenActionURIInWebTab);
            this.groupBoxWebTab.Controls.Add(this.checkBoxShowScriptErrors);
            this.groupBoxWebTab.Controls.Add(this.checkBoxOpenWebPdfsSplitView);
            this.groupBoxWebTab.Controls.Add(this.buttonBrowseStandardFavorites);
            this.groupBoxWebTab.Controls.Add(this.textBoxStandardFavoritesPath);
            this.groupBoxWebTab.Controls.Add(this.checkBoxUseStandardFavorites);
            this.groupBoxWebTab.Controls.Add(this.checkBoxFocusOnNewTab);
            this.groupBoxWebTab.Controls.Add(this.buttonEditWebFavorites);
            resources.ApplyResources(this.groupBoxWebTab, "groupBoxWebTab");
            this.groupBoxWebTab.Name = "groupBoxWebTab";
            this.groupBoxWebTab.TabStop = false;
            // 
            // checkBoxOpenActionURIInWebTab
            // 
            resources.ApplyResources(this.checkBoxOpenActionURIInWebTab, "checkBoxOpenActionURIInWebTab");
            this.checkBoxOpenActionURIInWebTab.Name = "checkBoxOpenActionURIInWebTab";
            this.checkBoxOpenActionURIInWebTab.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowScriptErrors
            // 
            resources.ApplyResources(this.checkBoxShowScriptErrors, "checkBoxShowScriptErrors");
            this.checkBoxShowScriptErrors.Name = "checkBoxShowScriptErrors";
            this.checkBoxShowScriptErrors.UseVisualStyleBackColor = true;
            this.checkBoxShowScriptErrors.CheckedChanged += new EventHandler(this.checkBoxShowScriptErrors_CheckedChanged);
            // 
            // checkBoxOpenWebPdfsSplitView
            // 
            resources.ApplyResources(this.checkBoxOpenWebPdfsSplitView, "checkBoxOpenWebPdfsSplitView");
            this.checkBoxOpenWebPdfsSplitView.Name = "checkBoxOpenWebPdfsSplitView";
            this.checkBoxOpenWebPdfsSplitView.UseVisualStyleBackColor = true;
            // 
            // buttonBrowseStandardFavorites
            // 
            resources.ApplyResources(this.buttonBrowseStandardFavorites, "buttonBrowseStandardFavorites");
            this.buttonBrowseStandardFavorites.Name = "buttonBrowseStandardFavorites";
            this.buttonBrowseStandardFavorites.UseVisualStyleBackColor = true;
            this.buttonBrowseStandardFavorites.Click += new EventHandler(this.OnButtonBrowseStandardFavorites_Click);
            // 
            // textBoxStandardFavoritesPath
            // 
            resources.ApplyResources(this.textBoxStandardFavoritesPath, "textBoxStandardFavoritesPath");
            this.textBoxStandardFavoritesPath.Name = "textBoxStandardFavoritesPath";
            this.textBoxStandardFavoritesPath.TextChanged += new EventHandler(this.textBoxStandardFavoritesPath_TextChanged);
            // 
            // checkBoxUseStandardFavorites
            // 
            resources.ApplyResources(this.checkBoxUseStandardFavorites, "checkBoxUseStandardFavorites");
            this.checkBoxUseStandardFavorites.Name = "checkBoxUseStandardFavorites";
            this.checkBoxUseStandardFavorites.UseVisualStyleBackColor = true;
            this.checkBoxUseStandardFavorites.CheckedChanged += new EventHandler(this.checkBoxUseStandardFavorites_CheckedChanged);
            // 
            // checkBoxFocusOnNewTab
            // 
            resources.ApplyResources(this.checkBoxFocusOnNewTab, "checkBoxFocusOnNewTab");
            this.checkBoxFocusOnNewTab.Name = "checkBoxFocusOnNewTab";
            this.checkBoxFocusOnNewTab.UseVisualStyleBackColor = true;
            // 
            // buttonEditWebFavorites
            // 
            resources.ApplyResources(this.buttonEditWebFavorites, "buttonEditWebFavorites");
            this.buttonEditWebFavorites.Name = "buttonEditWebFavorites";
            this.buttonEditWebFavorites.UseVisualStyleBackColor = true;
            this.buttonEditWebFavorites.Click += new EventHandler(this.OnButtonEditWebFavorites_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            // 
            // PreferencePanelWebTab
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxWebTab);
            this.Name = "PreferencePanelWebTab";
            this.groupBoxWebTab.ResumeLayout(false);
            this.groupBoxWebTab.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
