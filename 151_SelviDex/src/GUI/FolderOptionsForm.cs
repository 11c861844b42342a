/*
 * Lets the user pick where output is saved and stores the choice in a DataHash under the key
 * passed to the constructor, as "0" (source folder), "1" (last saved folder) or "2" (custom
 * folder), with the custom path kept under "ProjectsFolder". The Load handler reads both values
 * back into the radio buttons and text box. The OK handler writes them back, checking a custom
 * path first. Cancel has no handler, so it leaves the stored values unchanged.
 */
using System;
using System.IO;
using Mirilix.Plugin.Localization;
using System.Windows.Forms;

namespace SelviDex.GUI
{
    public class FolderOptionsForm : Form
    {
        private DataHash m_oData;
        private string m_sOptionsKey;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxDefaultOutputFolder;
        private Button buttonHelp;
        private Button buttonOk;
        private Button buttonCancel;
        private Button buttonBrowse;
        private TextBox textBoxProjectsFolder;
        private RadioButton radioButtonCustomProjectsFolder;
        private RadioButton radioButtonLastSavedFolder;
        private RadioButton radioButtonSourceFolder;
        private Mirilix.Core.Utilities.UI.BBFolderBrowserDialog folderBrowserDialog;
        
        public FolderOptionsForm(DataHash pData, string pOptionsKey)
        {
            InitializeComponent();
            // This must run after InitializeComponent, which creates the controls. Its translated
            // texts replace any text that ApplyResources set there.
            LocalizeTextContent();
            m_oData = pData;
            m_sOptionsKey = pOptionsKey;
        }

        /*****************************************************************Form Events*****************************************************************/
        private void FolderOptionsForm_Load(object sender, EventArgs e)
        {
            string path = m_oData.GetString(m_sOptionsKey);
            if (string.IsNullOrEmpty(path))
            {
                // A missing or empty setting falls back to "0", the source-folder option. A stored
                // value other than "0", "1" or "2" matches no case, so no radio button is checked
                // and the text box and Browse button keep their designer state.
                path = "0";
            }
            string projectsDir = m_oData.GetString("ProjectsFolder");
            // A missing path shows as an empty box rather than null.
            textBoxProjectsFolder.Text = projectsDir != null ? projectsDir : "";

            switch (path)
            {
                case "0":
                    radioButtonSourceFolder.Checked = true;
                    textBoxProjectsFolder.Enabled = false;
                    buttonBrowse.Enabled = false;
                    break;
                case "1":
                    radioButtonLastSavedFolder.Checked = true;
                    textBoxProjectsFolder.Enabled = false;
                    buttonBrowse.Enabled = false;
                    break;
                case "2":
                    radioButtonCustomProjectsFolder.Checked = true;
                    textBoxProjectsFolder.Enabled = true;
                    buttonBrowse.Enabled = true;
                    break;
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // If a custom Projects Folder has been entered try to open that folder. If it's invalid, open Documents instead.
            if (textBoxProjectsFolder.Text != null && textBoxProjectsFolder.Text != "" && Directory.Exists(textBoxProjectsFolder.Text))
            {
                folderBrowserDialog.SelectedPath = textBoxProjectsFolder.Text;
            }
            else
            {
                folderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                textBoxProjectsFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void radioButtonCustomProjectsFolder_CheckedChanged(object sender, EventArgs e)
        {
            // Only the custom radio button has this handler. Choosing another button in the same
            // group unchecks this one and raises the event too, so the text box and Browse button
            // stay in step with it either way.
            textBoxProjectsFolder.Enabled = radioButtonCustomProjectsFolder.Checked;
            buttonBrowse.Enabled = radioButtonCustomProjectsFolder.Checked;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // The final else also runs when no radio button is checked, so that case is checked
            // and saved as a custom folder.
            if (radioButtonSourceFolder.Checked)
            {
                m_oData.SetString(m_sOptionsKey, "0");
            }
            else if (radioButtonLastSavedFolder.Checked)
            {
                m_oData.SetString(m_sOptionsKey, "1");
            }
            else
            {
                try
                {
                    // A relative entry such as "Projects" is rejected, while "C:\Projects" passes
                    // on to the existence check.
                    if (!Path.IsPathRooted(textBoxProjectsFolder.Text))
                    {
                        // buttonOk has DialogResult.OK, which would close the form. Resetting it
                        // to None keeps the dialog open so the user can correct the path.
                        this.DialogResult = DialogResult.None;
                        string errMsg = string.Format(CoreLoc.Translated.MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED, textBoxProjectsFolder.Text);
                        PushbuttonPub.MsgBox(this.Handle, errMsg);
                        return;
                    }
                    
                    if (!Directory.Exists(textBoxProjectsFolder.Text))
                    {
                        // Any answer other than Cancel goes on to create the folder.
                        DialogResult response = PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY);
                        if (response == DialogResult.Cancel)
                        {
                            this.DialogResult = DialogResult.None;
                            return;
                        }

                        try
                        {
                            Directory.CreateDirectory(textBoxProjectsFolder.Text);
                        }
                        catch
                        {
                            // A failed create keeps the dialog open and shows its own message. The
                            // outer catch handles exceptions from the rooted and existence checks
                            // instead.
                            this.DialogResult = DialogResult.None;
                            PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED);
                            return;
                        }
                    }
                }
                catch
                {
                    // Any exception from checking the path text lands here and is reported as an
                    // invalid path, with the typed text in the message.
                    this.DialogResult = DialogResult.None;
                    string errMsg = string.Format(CoreLoc.Translated.MSG_ERR_FOLDER_OPTIONS_INVALID_PATH, textBoxProjectsFolder.Text);
                    PushbuttonPub.MsgBox(this.Handle, errMsg);
                    return;
                }

                // Both keys are written only after every check passes, so a rejected entry leaves
                // the earlier option and folder in place.
                m_oData.SetString(m_sOptionsKey, "2");
                m_oData.SetString("ProjectsFolder", textBoxProjectsFolder.Text);
            }
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            PushbuttonPub.ShowHelp(null, 537);
        }

        /*****************************************************************Misc Methods*****************************************************************/
        private void LocalizeTextContent()
        {
            Text = CoreLoc.Translated.Text_FolderOptionsForm;
            buttonBrowse.Text = CoreLoc.Translated.ButtonSetPtrConfigLoc;
            groupBoxDefaultOutputFolder.Text = CoreLoc.Translated.GroupBoxOutputFolder;
            radioButtonCustomProjectsFolder.Text = CoreLoc.Translated.RadioButtonProjectsFolder;
            radioButtonLastSavedFolder.Text = CoreLoc.Translated.RadioButtonLastSavedFolder;
            radioButtonSourceFolder.Text = CoreLoc.Translated.RadioButtonSourceFolder;
            buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
            buttonOk.Text = CoreLoc.Translated.StrOK;
            buttonCancel.Text = CoreLoc.Translated.StrCancelAmp;
        }

        /*****************************************************************Designer Code*****************************************************************/
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ApplyResources loads each control's layout and text from the form's resources, and the
        /// Load and Click handlers are wired here. The form's AcceptButton and CancelButton let
        /// Enter and Esc act as OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderOptionsForm));
            this.groupBoxDefaultOutputFolder = new System.Windows.Forms.GroupBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxProjectsFolder = new System.Windows.Forms.TextBox();
            this.radioButtonCustomProjectsFolder = new System.Windows.Forms.RadioButton();
            this.radioButtonLastSavedFolder = new System.Windows.Forms.RadioButton();
            this.radioButtonSourceFolder = new System.Windows.Forms.RadioButton();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
            this.groupBoxDefaultOutputFolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDefaultOutputFolder
            // 
            resources.ApplyResources(this.groupBoxDefaultOutputFolder, "groupBoxDefaultOutputFolder");
            this.groupBoxDefaultOutputFolder.Controls.Add(this.buttonBrowse);
            this.groupBoxDefaultOutputFolder.Controls.Add(this.textBoxProjectsFolder);
            this.groupBoxDefaultOutputFolder.Controls.Add(this.radioButtonCustomProjectsFolder);
            this.groupBoxDefaultOutputFolder.Controls.Add(this.radioButtonLastSavedFolder);
            this.groupBoxDefaultOutputFolder.Controls.Add(this.radioButtonSourceFolder);
            this.groupBoxDefaultOutputFolder.Name = "groupBoxDefaultOutputFolder";
            this.groupBoxDefaultOutputFolder.TabStop = false;
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxProjectsFolder
            // 
            resources.ApplyResources(this.textBoxProjectsFolder, "textBoxProjectsFolder");
            this.textBoxProjectsFolder.Name = "textBoxProjectsFolder";
            // 
            // radioButtonCustomProjectsFolder
            // 
            resources.ApplyResources(this.radioButtonCustomProjectsFolder, "radioButtonCustomProjectsFolder");
            this.radioButtonCustomProjectsFolder.Name = "radioButtonCustomProjectsFolder";
            this.radioButtonCustomProjectsFolder.TabStop = true;
            this.radioButtonCustomProjectsFolder.UseVisualStyleBackColor = true;
            this.radioButtonCustomProjectsFolder.CheckedChanged += new System.EventHandler(this.radioButtonCustomProjectsFolder_CheckedChanged);
            // 
            // radioButtonLastSavedFolder
            // 
            resources.ApplyResources(this.radioButtonLastSavedFolder, "radioButtonLastSavedFolder");
            this.radioButtonLastSavedFolder.Name = "radioButtonLastSavedFolder";
            this.radioButtonLastSavedFolder.TabStop = true;
            this.radioButtonLastSavedFolder.UseVisualStyleBackColor = true;
            // 
            // radioButtonSourceFolder
            // 
            resources.ApplyResources(this.radioButtonSourceFolder, "radioButtonSourceFolder");
            this.radioButtonSourceFolder.Name = "radioButtonSourceFolder";
            this.radioButtonSourceFolder.TabStop = true;
            this.radioButtonSourceFolder.UseVisualStyleBackColor = true;
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
            // 
            // $this
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxDefaultOutputFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FolderOptionsForm";
            this.Load += new System.EventHandler(this.FolderOptionsForm_Load);
            this.groupBoxDefaultOutputFolder.ResumeLayout(false);
            this.groupBoxDefaultOutputFolder.PerformLayout();
            this.ResumeLayout(false);

        }

    }
}
