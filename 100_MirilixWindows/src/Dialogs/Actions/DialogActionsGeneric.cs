/*
 * Collects a link action for annotations: the user either types a hyperlink, giving a URI action,
 * or browses to an existing file, giving a Launch action, with an option to store the path as
 * relative. Editing the hyperlink or picking a file selects the matching radio button, and the OK
 * handler keeps the dialog open with an error message until the chosen option has usable input.
 * Callers read Action, Hyperlink, FilePath and Relative after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using DradeZa.Actions;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Dialogs.Actions
{
    using Redline = Mirilix.Framework.Redline;
    using static Mirilix.Framework.Redline;

    /// <summary>
    /// Dialog for creating actions for many annotations
    /// </summary>
    public class DialogActionsGeneric : Mirilix.Framework.Dialogs.Dialog
    {
        public DialogActionsGeneric()
        {
            this.InitializeComponent();
        }

        #region properties
        /// <summary>
        /// Property of the selected action type
        /// </summary>
        public AAction.ActionTypeEnu Action
        {
            get
            {
                // Anything other than the hyperlink option, including no option at all, reports
                // Launch; the OK handler is what stops the no-selection case from closing the
                // dialog.
                if (this.radioButtonHyperlink.Checked)
                    return AAction.ActionTypeEnu.URI;
                else
                    return AAction.ActionTypeEnu.Launch;
            }
        }

        /// <summary>
        /// Property of the hyperlink
        /// </summary>
        public string Hyperlink
        {
            get
            { return this.textBoxHyperlink.Text; }
        }

        /// <summary>
        /// The path of the file
        /// </summary>
        public string FilePath
        {
            get { return this.textBoxFilePath.Text; }
        }

        /// <summary>
        /// Property of the option to add as Relative or Absolute path
        /// True - Relative
        /// False - Absolute
        /// </summary>
        public Boolean Relative
        {
            // The dialog does not convert FilePath itself; this flag is only reported.
            get { return this.checkBoxRelativePath.Checked; }
        }
        #endregion

        #region events
        /// <summary>
        /// Event that is called when the Browse button is clicked.
        /// Opens a File Open Prompt
        /// </summary>
        private void buttonFileBrowse_Click(object sender, EventArgs e)
        {
            // The path box is read-only, so this browse is the only way to fill it; a cancelled
            // browse leaves both the path and the selected option unchanged.
            if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.textBoxFilePath.Text = this.openFileDialog.FileName;
                // select the radio button
                this.radioButtonOpenFile.Checked = true;
            }
        }
        private void textBoxHyperlink_TextChanged(object sender, EventArgs e)
        {
            // Any edit switches the option to hyperlink, even one that clears the box to empty.
            if (!this.radioButtonHyperlink.Checked)
                this.radioButtonHyperlink.Checked = true;
        }
        /// <summary>
        /// Event that is called when the OK button is clicked.
        /// This stops any OK button presses if the user has not selected 
        /// an hyperlink or file path
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.radioButtonHyperlink.Checked)
            {
                string hyperlink = this.textBoxHyperlink.Text;
                if (string.IsNullOrEmpty(hyperlink))
                {
                    // Resetting DialogResult to None keeps the form open after this click, so the
                    // user can correct the input.
                    this.DialogResult = DialogResult.None;
                    Core.DoErrorMessage(Resources.ErrStrPleaseChooseAHyperlink);
                }
            }
            else if (this.radioButtonOpenFile.Checked)
            {
                string file_path = this.textBoxFilePath.Text;
                // File.Exists is false for an empty path as well as a missing file, so a path that
                // was never browsed is caught here too.
                if (!File.Exists(file_path))
                {
                    this.DialogResult = DialogResult.None;
                    Core.DoErrorMessage(Resources.ErrStrPleaseChooseAValidFile);
                }
            }
            else
            {
                // Reached when neither option is checked.
                this.DialogResult = DialogResult.None;
                Core.DoErrorMessage(Resources.ErrStrPleaseChooseAnAction);
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogActionsGeneric));
            this.groupBoxAction = new System.Windows.Forms.GroupBox();
            this.checkBoxRelativePath = new System.Windows.Forms.CheckBox();
            this.buttonFileBrowse = new System.Windows.Forms.Button();
            this.textBoxHyperlink = new System.Windows.Forms.TextBox();
            this.radioButtonHyperlink = new System.Windows.Forms.RadioButton();
            this.radioButtonOpenFile = new System.Windows.Forms.RadioButton();
            this.textBoxFilePath = new System.Windows.Forms.TextBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxAction.SuspendLayout();
            this.SuspendLayout();

            // buttonOk
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            resources.ApplyResources(this.buttonOK, "buttonOK");

            // buttonCancel
            resources.ApplyResources(this.buttonCancel, "buttonCancel");

            // groupBoxAction
            resources.ApplyResources(this.groupBoxAction, "groupBoxAction");
            this.groupBoxAction.Controls.Add(this.checkBoxRelativePath);
            this.groupBoxAction.Controls.Add(this.buttonFileBrowse);
            this.groupBoxAction.Controls.Add(this.textBoxHyperlink);
            this.groupBoxAction.Controls.Add(this.radioButtonHyperlink);
            this.groupBoxAction.Controls.Add(this.radioButtonOpenFile);
            this.groupBoxAction.Controls.Add(this.textBoxFilePath);
            this.groupBoxAction.Name = "groupBoxAction";
            this.groupBoxAction.TabStop = false;

            // checkBoxRelativePath
            resources.ApplyResources(this.checkBoxRelativePath, "checkBoxRelativePath");
            this.checkBoxRelativePath.Name = "checkBoxRelativePath";
            this.checkBoxRelativePath.UseVisualStyleBackColor = true;

            // buttonFileBrowse
            resources.ApplyResources(this.buttonFileBrowse, "buttonFileBrowse");
            this.buttonFileBrowse.Name = "buttonFileBrowse";
            this.buttonFileBrowse.UseVisualStyleBackColor = true;
            this.buttonFileBrowse.Click += new System.EventHandler(this.buttonFileBrowse_Click);

            // textBoxHyperlink
            resources.ApplyResources(this.textBoxHyperlink, "textBoxHyperlink");
            this.textBoxHyperlink.Name = "textBoxHyperlink";
            this.textBoxHyperlink.TextChanged += new System.EventHandler(this.textBoxHyperlink_TextChanged);

            // radioButtonHyperlink
            resources.ApplyResources(this.radioButtonHyperlink, "radioButtonHyperlink");
            this.radioButtonHyperlink.Name = "radioButtonHyperlink";
            this.radioButtonHyperlink.TabStop = true;
            this.radioButtonHyperlink.UseVisualStyleBackColor = true;

            // radioButtonOpenFile
            resources.ApplyResources(this.radioButtonOpenFile, "radioButtonOpenFile");
            this.radioButtonOpenFile.Name = "radioButtonOpenFile";
            this.radioButtonOpenFile.TabStop = true;
            this.radioButtonOpenFile.UseVisualStyleBackColor = true;

            // textBoxFilePath
            resources.ApplyResources(this.textBoxFilePath, "textBoxFilePath");
            this.textBoxFilePath.Name = "textBoxFilePath";
            this.textBoxFilePath.ReadOnly = true;

            // openFileDialog
            resources.ApplyResources(this.openFileDialog, "openFileDialog");

            //--dialog box stuff
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxAction);
            this.Name = "DialogActionsGeneric";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxAction, 0);
            this.groupBoxAction.ResumeLayout(false);
            this.groupBoxAction.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Variables
        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxAction;
        private CheckBox checkBoxRelativePath;
        private Button buttonFileBrowse;
        private TextBox textBoxHyperlink;
        private RadioButton radioButtonHyperlink;
        private RadioButton radioButtonOpenFile;
        private TextBox textBoxFilePath;
        private OpenFileDialog openFileDialog;
        #endregion
    }
}
