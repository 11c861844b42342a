/*
 * Manages the profile files (extension .bpx) in one folder: the user can create, rename, delete,
 * import and export them, and pick which one to activate. The folder path sits in a read-only text
 * box. Each action works on the files in that folder and then calls RefreshProfiles, which reloads
 * the list from disk into both the combo box and the list view and recomputes which buttons are
 * enabled. File changes take effect at once, and Add also activates its new profile straight away.
 * Otherwise the combo's choice is only written to the shared ProfileManager, together with the
 * folder, when OK runs Save. Cancel reloads the manager's own list instead.
 */
namespace Mirilix.Redline.Dialogs.Profiles
{
    using DradeZa.Util;
    using Mirilix.Redline.Properties;
    using Mirilix.Framework.Dialogs;
    using Mirilix.Redline.Support.Preferences;
    using Mirilix.Windows.Profiles;
    using Mirilix.Utilities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Redline = Mirilix.Framework.Redline;

    public class DialogManageProfiles : Dialog
    {
        /// <summary>
        /// Holds the last list loaded from the folder by RefreshProfiles. The same ProfileItem
        /// objects fill both the combo box and the list view, so a cast from either control gets
        /// one of them.
        /// </summary>
        private List<Mirilix.Redline.Support.Preferences.ProfileItem> m_profiles;
        /// <summary>
        /// Captured once in Init when the dialog opens and not updated afterwards. RefreshProfiles
        /// reselects the combo entry with this display name, and Add flags this profile with
        /// MarkToNotSave before switching to the new one.
        /// </summary>
        private Mirilix.Redline.Support.Preferences.ProfileItem m_activeProfile;
        /// <summary>
        /// Collects the names returned by ImportInternal during this dialog session. Save checks
        /// the combo's choice against them. Because it is a set, importing the same name twice
        /// keeps one entry.
        /// </summary>
        private System.Collections.Generic.HashSet<string> m_hsImportedProfiles;
        private IContainer components;
        private GroupBox groupBoxProfiles;
        private Panel panelProfileBrowseContainer;
        private ToolStrip toolStripProfileBrowse;
        private ToolStripSplitButton toolStripSplitButtonProfileBrowse;
        private ToolStripMenuItem browseToolStripMenuItem;
        private ToolStripMenuItem resetToolStripMenuItem;
        private Label labelProfileActive;
        private ComboBox comboBoxProfiles;
        private Button buttonProfileDelete;
        private Button buttonProfileExport;
        private Button buttonProfileImport;
        private Button buttonProfileEdit;
        private Button buttonProfileAdd;
        private ListView listViewProfiles;
        private ColumnHeader columnHeaderProfileName;
        private TextBox textBoxProfileLocation;
        private Label labelProfileLocation;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;
        private FolderBrowserDialog folderBrowserDialog;
        private CheckBox checkBoxIncludeDependencies;
        /// <summary>
        /// Every validation failure in the handlers below is reported through this object.
        /// Exceptions go to PDFUtil.Report.Err instead.
        /// </summary>
        private Mirilix.Windows.IShowMessage m_oMessageManager;

        /// <summary>
        /// The dialog over the main program, which shows its messages.
        /// </summary>
        public DialogManageProfiles()
            : this(Mirilix.Windows.Revu.Application)
        {
        }

        /// <summary>
        /// Init must run after InitializeComponent, because it fills the text box, combo box and
        /// list view that InitializeComponent creates.
        /// </summary>
        public DialogManageProfiles(Mirilix.Windows.IShowMessage pMessageManager)
        {
            this.InitializeComponent();
            this.m_hsImportedProfiles = new System.Collections.Generic.HashSet<string>();
            this.m_oMessageManager = pMessageManager;
            this.Init();
        }

        /// <summary>
        /// The main program's profile manager.
        /// </summary>
        private ProfileManager Profiles
        {
            // Read again on every access rather than cached, so each handler uses the
            // application's current manager.
            get { return Mirilix.Windows.Revu.Application.ProfileManager; }
        }

        /// <summary>
        /// Prompts for a name, rejects invalid or duplicate names, and has the manager add the
        /// file. For example, the name "Review" in folder C:\Profiles gives C:\Profiles\Review.bpx.
        /// The new profile is then selected and activated at once, without waiting for OK.
        /// </summary>
        private void Add_Click(object sender, EventArgs e)
        {
            DialogInputBox box = new DialogInputBox(Resources.ParenthesisEmptySetCurlyBraces(), Resources.AddProfile(), string.Format("{0}:", Resources.ProfileName())) {
                Image = Dialog.DialogBoxImageEnu.Message
            };
            if (box.ShowDialog(this) == DialogResult.OK)
            {
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                string profileName = box.Value;
                // LastIndexOfAny returns -1 only when no invalid character occurs. Any position,
                // even 0, rejects the name: for "a\b" the result is 1.
                if (profileName.LastIndexOfAny(invalidFileNameChars) > -1)
                {
                    this.m_oMessageManager.DoErrorMessage(Resources.Shock());
                }
                else
                {
                    string path = Path.Combine(this.textBoxProfileLocation.Text, profileName + ".bpx");
                    // Checked before calling Add so that an existing profile file of that name is
                    // reported with Skein rather than passed to the manager.
                    if (File.Exists(path))
                    {
                        this.m_oMessageManager.DoErrorMessage(Resources.Skein());
                    }
                    else if (!this.Profiles.Add(path))
                    {
                        this.m_oMessageManager.DoErrorMessage(Resources.Division());
                    }
                    else
                    {
                        // Refreshing first puts the new file into the combo box before its Text is
                        // set to the name just below.
                        this.RefreshProfiles();
                        if (this.m_activeProfile != null)
                        {
                            this.m_activeProfile.MarkToNotSave = true;
                        }
                        this.comboBoxProfiles.Text = profileName;
                        ProfileManager profileManager = this.Profiles;
                        // The folder is written before the profile is activated by name, the same
                        // order Save uses.
                        profileManager.ProfilePath = this.textBoxProfileLocation.Text;
                        profileManager.ActivateProfile(profileName);
                    }
                }
            }
            // Reached on every path, including Cancel, because a form shown with ShowDialog is not
            // disposed when it closes.
            box.Dispose();
        }

        /// <summary>
        /// Also handles the split button's main click. The browser opens at the current folder, and
        /// cancelling it leaves the folder unchanged. A new folder reloads the list at once, but it
        /// reaches the manager only through Save or Add.
        /// </summary>
        private void browseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.folderBrowserDialog.SelectedPath = this.textBoxProfileLocation.Text;
            if (this.folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.textBoxProfileLocation.Text = this.folderBrowserDialog.SelectedPath;
                this.RefreshProfiles();
            }
        }

        /// <summary>
        /// On success, Save runs before the preference save so the new folder and active profile
        /// are included in what is written.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            ProfileItem item = this.comboBoxProfiles.SelectedItem as ProfileItem;
            if (item == null)
            {
                // Setting DialogResult to None here keeps the form open after the click, so the
                // user can pick a profile and try again.
                this.DialogResult = DialogResult.None;
                this.m_oMessageManager.DoErrorMessage(Resources.PleaseSelectProfile());
            }
            else
            {
                this.Save();
                Redline.Core.PreferenceManager.Save();
            }
        }

        /// <summary>
        /// Works only when exactly one list item is selected and its file exists, and only after
        /// the user answers Yes. The file is deleted directly, not through the manager. Any
        /// exception is reported with the SetContinuous text.
        /// </summary>
        private void buttonProfileDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if ((this.listViewProfiles.SelectedItems != null) && (this.listViewProfiles.SelectedItems.Count == 1))
                {
                    Mirilix.Redline.Support.Preferences.ProfileItem item = this.listViewProfiles.SelectedItems[0] as Mirilix.Redline.Support.Preferences.ProfileItem;
                    if (item != null)
                    {
                        // The path is built from ProfileName, not DisplayName. The display name is
                        // used only in the confirmation text.
                        string path = Path.Combine(this.textBoxProfileLocation.Text, item.ProfileName + ".bpx");
                        if (File.Exists(path))
                        {
                            DialogQuestion question = new DialogQuestion();
                            question.SetupQuestion(Resources.Overlapped(), string.Format(Resources.Underline(), "'" + item.DisplayName + "'"), DialogQuestion.DialogQuestionEnum.Yes_No);
                            if (question.ShowDialog(this) == DialogResult.Yes)
                            {
                                File.Delete(path);
                                this.RefreshProfiles();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.SetContinuous());
            }
        }

        /// <summary>
        /// The rename prompt is prefilled with the display name, and the new name passes the same
        /// invalid-character and duplicate checks as Add. The file is then moved to
        /// &lt;folder&gt;\&lt;new name&gt;.bpx.
        /// </summary>
        private void buttonProfileEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if ((this.listViewProfiles.SelectedItems != null) && (this.listViewProfiles.SelectedItems.Count == 1))
                {
                    Mirilix.Redline.Support.Preferences.ProfileItem item = this.listViewProfiles.SelectedItems[0] as Mirilix.Redline.Support.Preferences.ProfileItem;
                    if (item != null)
                    {
                        string editFilePath = Path.Combine(this.textBoxProfileLocation.Text, item.ProfileName + ".bpx");
                        if (File.Exists(editFilePath))
                        {
                            DialogInputBox box = new DialogInputBox(Resources.Monad(), Resources.RenameProfile(), string.Format("{0}:", Resources.ProfileName())) {
                                Image = Dialog.DialogBoxImageEnu.Message,
                                Value = item.DisplayName
                            };
                            if (box.ShowDialog(this) == DialogResult.OK)
                            {
                                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                                string newProfileName = box.Value;
                                if (newProfileName.LastIndexOfAny(invalidFileNameChars) > -1)
                                {
                                    this.m_oMessageManager.DoErrorMessage(Resources.Shock());
                                }
                                else
                                {
                                    string newfile = Path.Combine(this.textBoxProfileLocation.Text, newProfileName + ".bpx");
                                    if (File.Exists(newfile))
                                    {
                                        this.m_oMessageManager.DoErrorMessage(Resources.Skein());
                                    }
                                    else
                                    {
                                        // If the move throws, the outer catch reports it and the
                                        // list is not refreshed. Once the move succeeds, the
                                        // finally block reloads the list even if ChangeDisplayName
                                        // throws, and that exception still reaches the catch.
                                        File.Move(editFilePath, newfile);
                                        try
                                        {
                                            // Only when LocalizationUtil.IsInternational is true
                                            // is the new name also written into the moved file
                                            // through ChangeDisplayName.
                                            if (LocalizationUtil.IsInternational)
                                            {
                                                Mirilix.Redline.Support.Preferences.ProfileItem.ChangeDisplayName(newfile, newProfileName);
                                            }
                                        }
                                        finally
                                        {
                                            this.RefreshProfiles();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.StartWElementXPath());
            }
        }

        /// <summary>
        /// The save dialog suggests the profile's own file name. The checkbox state is passed as
        /// the export's third argument, and both the checkbox and this button are enabled only for
        /// a single selection.
        /// </summary>
        private void buttonProfileExport_Click(object sender, EventArgs e)
        {
            try
            {
                if ((this.listViewProfiles.SelectedItems != null) && (this.listViewProfiles.SelectedItems.Count == 1))
                {
                    Mirilix.Redline.Support.Preferences.ProfileItem item = this.listViewProfiles.SelectedItems[0] as Mirilix.Redline.Support.Preferences.ProfileItem;
                    if (item != null)
                    {
                        string path = Path.Combine(this.textBoxProfileLocation.Text, item.ProfileName + ".bpx");
                        if (File.Exists(path))
                        {
                            this.saveFileDialog.FileName = Path.GetFileName(path);
                            this.saveFileDialog.Filter = Resources.CreateProgressInstance();
                            if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK)
                            {
                                this.Profiles.Export(path, this.saveFileDialog.FileName, this.checkBoxIncludeDependencies.Checked);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.FillView());
            }
        }

        /// <summary>
        /// The open dialog starts on the desktop. The target keeps the source's file name:
        /// importing C:\x\Review.bpx into C:\Profiles is refused with Skein if
        /// C:\Profiles\Review.bpx already exists.
        /// </summary>
        private void buttonProfileImport_Click(object sender, EventArgs e)
        {
            try
            {
                this.openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                this.openFileDialog.Filter = Resources.CreateProgressInstance();
                if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string sourceFilePath = this.openFileDialog.FileName;
                    string targetFilePath = Path.Combine(this.textBoxProfileLocation.Text, Path.GetFileName(sourceFilePath));
                    if (File.Exists(targetFilePath))
                    {
                        this.m_oMessageManager.DoErrorMessage(Resources.Skein());
                    }
                    else
                    {
                        string importedName;
                        // ImportInternal reports the imported profile's name through the out
                        // parameter, and that name is recorded for Save.
                        this.Profiles.ImportInternal(sourceFilePath, targetFilePath, false, out importedName);
                        if (!this.m_hsImportedProfiles.Contains(importedName))
                        {
                            this.m_hsImportedProfiles.Add(importedName);
                        }
                        this.RefreshProfiles();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.DialogManageProfilesImport());
            }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // Nothing here writes ProfilePath. A folder chosen with Browse or Reset is dropped,
            // but a folder already set by Add stays.
            this.Profiles.LoadProfileList();
            Redline.Core.PreferenceManager.Save();
            // Cancel_Click takes the combo selection after ProfileManager.LoadProfileList has
            // run. If nothing is selected, for example because the folder holds no profiles, the
            // manager is reset so it is not left without a profile.
            ProfileItem item = this.comboBoxProfiles.SelectedItem as ProfileItem;
            if (item == null)
            {
                this.Profiles.ForceSelectProfile();
            }
        }

        /// <summary>
        /// Wired to the list view's SelectedIndexChanged, not the combo's, so the button states
        /// follow the list selection.
        /// </summary>
        private void comboBoxProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetControlsEnabled();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The active profile must be read before RefreshProfiles, which uses it to preselect the
        /// combo box.
        /// </summary>
        private void Init()
        {
            ProfileManager profileManager = this.Profiles;
            this.m_activeProfile = profileManager.ActiveProfile;
            this.textBoxProfileLocation.Text = profileManager.ProfilePath;
            this.RefreshProfiles();
        }

        /// <summary>
        /// Builds and wires the controls. The dependency checkbox starts checked, the combo box
        /// accepts only listed items (DropDownList), and the list view allows a single selection.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogManageProfiles));
            this.groupBoxProfiles = new GroupBox();
            this.checkBoxIncludeDependencies = new CheckBox();
            this.panelProfileBrowseContainer = new Panel();
            this.toolStripProfileBrowse = new ToolStrip();
            this.toolStripSplitButtonProfileBrowse = new ToolStripSplitButton();
            this.browseToolStripMenuItem = new ToolStripMenuItem();
            this.resetToolStripMenuItem = new ToolStripMenuItem();
            this.labelProfileActive = new Label();
            this.comboBoxProfiles = new ComboBox();
            this.buttonProfileDelete = new Button();
            this.buttonProfileExport = new Button();
            this.buttonProfileImport = new Button();
            this.buttonProfileEdit = new Button();
            this.buttonProfileAdd = new Button();
            this.listViewProfiles = new ListView();
            this.columnHeaderProfileName = new ColumnHeader();
            this.textBoxProfileLocation = new TextBox();
            this.labelProfileLocation = new Label();
            this.openFileDialog = new OpenFileDialog();
            this.saveFileDialog = new SaveFileDialog();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.groupBoxProfiles.SuspendLayout();
            this.panelProfileBrowseContainer.SuspendLayout();
            this.toolStripProfileBrowse.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new EventHandler(this.Cancel_Click);
            resources.ApplyResources(this.groupBoxProfiles, "groupBoxProfiles");
            this.groupBoxProfiles.Controls.Add(this.checkBoxIncludeDependencies);
            this.groupBoxProfiles.Controls.Add(this.panelProfileBrowseContainer);
            this.groupBoxProfiles.Controls.Add(this.labelProfileActive);
            this.groupBoxProfiles.Controls.Add(this.comboBoxProfiles);
            this.groupBoxProfiles.Controls.Add(this.buttonProfileDelete);
            this.groupBoxProfiles.Controls.Add(this.buttonProfileExport);
            this.groupBoxProfiles.Controls.Add(this.buttonProfileImport);
            this.groupBoxProfiles.Controls.Add(this.buttonProfileEdit);
            this.groupBoxProfiles.Controls.Add(this.buttonProfileAdd);
            this.groupBoxProfiles.Controls.Add(this.listViewProfiles);
            this.groupBoxProfiles.Controls.Add(this.textBoxProfileLocation);
            this.groupBoxProfiles.Controls.Add(this.labelProfileLocation);
            this.groupBoxProfiles.Name = "groupBoxProfiles";
            this.groupBoxProfiles.TabStop = false;
            resources.ApplyResources(this.checkBoxIncludeDependencies, "checkBoxIncludeDependencies");
            this.checkBoxIncludeDependencies.Checked = true;
            this.checkBoxIncludeDependencies.CheckState = CheckState.Checked;
            this.checkBoxIncludeDependencies.Name = "checkBoxIncludeDependencies";
            this.checkBoxIncludeDependencies.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.panelProfileBrowseContainer, "panelProfileBrowseContainer");
            this.panelProfileBrowseContainer.Controls.Add(this.toolStripProfileBrowse);
            this.panelProfileBrowseContainer.Name = "panelProfileBrowseContainer";
            resources.ApplyResources(this.toolStripProfileBrowse, "toolStripProfileBrowse");
            this.toolStripProfileBrowse.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripProfileBrowse.Items.AddRange(new ToolStripItem[] { this.toolStripSplitButtonProfileBrowse });
            this.toolStripProfileBrowse.Name = "toolStripProfileBrowse";
            this.toolStripSplitButtonProfileBrowse.AutoToolTip = false;
            this.toolStripSplitButtonProfileBrowse.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripSplitButtonProfileBrowse.DropDownItems.AddRange(new ToolStripItem[] { this.browseToolStripMenuItem, this.resetToolStripMenuItem });
            resources.ApplyResources(this.toolStripSplitButtonProfileBrowse, "toolStripSplitButtonProfileBrowse");
            this.toolStripSplitButtonProfileBrowse.Name = "toolStripSplitButtonProfileBrowse";
            this.toolStripSplitButtonProfileBrowse.Overflow = ToolStripItemOverflow.Never;
            this.toolStripSplitButtonProfileBrowse.ButtonClick += new EventHandler(this.browseToolStripMenuItem_Click);
            this.browseToolStripMenuItem.Name = "browseToolStripMenuItem";
            resources.ApplyResources(this.browseToolStripMenuItem, "browseToolStripMenuItem");
            this.browseToolStripMenuItem.Click += new EventHandler(this.browseToolStripMenuItem_Click);
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            resources.ApplyResources(this.resetToolStripMenuItem, "resetToolStripMenuItem");
            this.resetToolStripMenuItem.Click += new EventHandler(this.resetToolStripMenuItem_Click);
            resources.ApplyResources(this.labelProfileActive, "labelProfileActive");
            this.labelProfileActive.Name = "labelProfileActive";
            resources.ApplyResources(this.comboBoxProfiles, "comboBoxProfiles");
            this.comboBoxProfiles.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxProfiles.FormattingEnabled = true;
            this.comboBoxProfiles.Name = "comboBoxProfiles";
            resources.ApplyResources(this.buttonProfileDelete, "buttonProfileDelete");
            this.buttonProfileDelete.Name = "buttonProfileDelete";
            this.buttonProfileDelete.UseVisualStyleBackColor = true;
            this.buttonProfileDelete.Click += new EventHandler(this.buttonProfileDelete_Click);
            resources.ApplyResources(this.buttonProfileExport, "buttonProfileExport");
            this.buttonProfileExport.Name = "buttonProfileExport";
            this.buttonProfileExport.UseVisualStyleBackColor = true;
            this.buttonProfileExport.Click += new EventHandler(this.buttonProfileExport_Click);
            resources.ApplyResources(this.buttonProfileImport, "buttonProfileImport");
            this.buttonProfileImport.Name = "buttonProfileImport";
            this.buttonProfileImport.UseVisualStyleBackColor = true;
            this.buttonProfileImport.Click += new EventHandler(this.buttonProfileImport_Click);
            resources.ApplyResources(this.buttonProfileEdit, "buttonProfileEdit");
            this.buttonProfileEdit.Name = "buttonProfileEdit";
            this.buttonProfileEdit.UseVisualStyleBackColor = true;
            this.buttonProfileEdit.Click += new EventHandler(this.buttonProfileEdit_Click);
            resources.ApplyResources(this.buttonProfileAdd, "buttonProfileAdd");
            this.buttonProfileAdd.Name = "buttonProfileAdd";
            this.buttonProfileAdd.UseVisualStyleBackColor = true;
            this.buttonProfileAdd.Click += new EventHandler(this.Add_Click);
            resources.ApplyResources(this.listViewProfiles, "listViewProfiles");
            this.listViewProfiles.AutoArrange = false;
            this.listViewProfiles.Columns.AddRange(new ColumnHeader[] { this.columnHeaderProfileName });
            this.listViewProfiles.FullRowSelect = true;
            this.listViewProfiles.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewProfiles.HideSelection = false;
            this.listViewProfiles.MultiSelect = false;
            this.listViewProfiles.Name = "listViewProfiles";
            this.listViewProfiles.UseCompatibleStateImageBehavior = false;
            this.listViewProfiles.View = View.Details;
            this.listViewProfiles.SelectedIndexChanged += new EventHandler(this.comboBoxProfiles_SelectedIndexChanged);
            resources.ApplyResources(this.columnHeaderProfileName, "columnHeaderProfileName");
            resources.ApplyResources(this.textBoxProfileLocation, "textBoxProfileLocation");
            this.textBoxProfileLocation.Name = "textBoxProfileLocation";
            this.textBoxProfileLocation.ReadOnly = true;
            resources.ApplyResources(this.labelProfileLocation, "labelProfileLocation");
            this.labelProfileLocation.Name = "labelProfileLocation";
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.SupportMultiDottedExtensions = true;
            resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
            resources.ApplyResources(this, "$this");
            base.Controls.Add(this.groupBoxProfiles);
            base.Name = "DialogManageProfiles";
            base.Controls.SetChildIndex(this.buttonOK, 0);
            base.Controls.SetChildIndex(this.groupBoxProfiles, 0);
            base.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxProfiles.ResumeLayout(false);
            this.groupBoxProfiles.PerformLayout();
            this.panelProfileBrowseContainer.ResumeLayout(false);
            this.panelProfileBrowseContainer.PerformLayout();
            this.toolStripProfileBrowse.ResumeLayout(false);
            this.toolStripProfileBrowse.PerformLayout();
            base.ResumeLayout(false);
        }

        private void RefreshProfiles()
        {
            // The static overload reads the folder shown in the text box, and its out value is
            // discarded. One array then fills both controls.
            this.m_profiles = ProfileManager.LoadProfileList(this.textBoxProfileLocation.Text, out _);
            ProfileItem[] items = this.m_profiles.ToArray();
            this.comboBoxProfiles.Items.Clear();
            this.comboBoxProfiles.Items.AddRange(items);
            if (this.m_activeProfile == null)
            {
                this.comboBoxProfiles.SelectedItem = null;
            }
            else
            {
                // The active profile is reselected by display name. On a DropDownList combo box,
                // this selects the item whose text matches.
                this.comboBoxProfiles.Text = this.m_activeProfile.DisplayName;
            }
            this.listViewProfiles.Items.Clear();
            this.listViewProfiles.Items.AddRange(items);
            // Called last, because clearing and refilling the list view drops its selection, which
            // changes which buttons should be enabled.
            this.SetControlsEnabled();
        }

        /// <summary>
        /// Returns the folder to PREFERENCE_LOCATION_PATH. As with Browse, the manager's path
        /// changes only on OK.
        /// </summary>
        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.textBoxProfileLocation.Text = Mirilix.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH;
            this.RefreshProfiles();
        }

        /// <summary>
        /// Expects a non-null combo selection, which buttonOK_Click checks before calling this
        /// method. If the chosen profile was imported in this session and has the same display name
        /// as the manager's active profile, that active profile is flagged MarkToNotSave before the
        /// chosen one is activated.
        /// </summary>
        private void Save()
        {
            ProfileManager profileManager = this.Profiles;
            profileManager.ProfilePath = this.textBoxProfileLocation.Text;
            ProfileItem pItem = this.comboBoxProfiles.SelectedItem as ProfileItem;
            if (this.m_hsImportedProfiles.Contains(pItem.DisplayName))
            {
                ProfileItem activeProfile = profileManager.ActiveProfile;
                if ((activeProfile != null) && (pItem.DisplayName == activeProfile.DisplayName))
                {
                    activeProfile.MarkToNotSave = true;
                }
            }
            profileManager.ActivateProfile(pItem.ProfileName);
        }

        private void SetControlsEnabled()
        {
            // Export, the dependency checkbox, Delete and Edit all need exactly one list item
            // selected. Add and Import are never changed here.
            bool hasSingleSelection = (this.listViewProfiles.SelectedItems != null) && (this.listViewProfiles.SelectedItems.Count == 1);
            bool flag2 = false;
            this.buttonProfileExport.Enabled = hasSingleSelection;
            this.checkBoxIncludeDependencies.Enabled = hasSingleSelection;
            this.buttonProfileDelete.Enabled = hasSingleSelection && !flag2;
            this.buttonProfileEdit.Enabled = hasSingleSelection && !flag2;
        }
    }
}
