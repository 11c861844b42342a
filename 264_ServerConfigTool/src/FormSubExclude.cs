/*
 * A dialog built on ASub that edits one excluded folder path. The path can be typed, picked with a
 * folder browser, or dropped onto the form as an extensionless entry. The scaling constructor also
 * stores a base folder and an input folder, which are used only in the existence check on OK. On
 * OK, a blank path or one that fails the ServerConfigData character checks resets DialogResult to
 * None and keeps the dialog open. A path that cannot be found on disk only produces a warning and
 * does not block the result.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace Server_Config_Tool
{
	public class FormSubExclude : ASub
	{
		#region Variables
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// With the parameterless constructor this stays null, and the existence check then
        /// concatenates it as an empty string.
        /// </summary>
        private String m_sInputFolder = null;
        private String m_sBaseFolder = null;
        private System.Windows.Forms.TextBox textBoxExcludePath;
        private System.Windows.Forms.Button buttonExcludeBrowse;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogExclude;
        private System.Windows.Forms.Label labelExcludePath;
		#endregion: Variables

		public FormSubExclude()
		{
			InitializeComponent();
            this.AllowDrop = true;
            // This replaces the 418x395 size set by InitializeComponent. The controls are anchored
            // to the bottom, so they move up into the smaller area.
            this.ClientSize = new System.Drawing.Size(424, 86);
		}

		public FormSubExclude(float pDpiFactor, String pBasePath, String pInputPath)
		{
 			InitializeComponent();
           
            this.AllowDrop = true;

            // The cast truncates, so with a factor of 1.25 the size is 530 by 102, because 82
            // times 1.25 is 102.5.
            int sWidth = (int)(pDpiFactor * 424);
            int sHeight = (int)(pDpiFactor * 82);
            this.ClientSize = new System.Drawing.Size(sWidth, sHeight);

            this.m_sInputFolder = pInputPath;
            this.m_sBaseFolder = pBasePath;
		}

        protected override void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.textBoxExcludePath.Text == "")
            {
                this.DialogResult = DialogResult.None;
                MessageBox.Show(this, "The Path cannot be blank!", "Exclude Path Editor Error");
                return;
            }

            String spFilenameValidate;
            try
            {
                // Only the last segment is checked as a filename. For example, "C:\Data\Logs"
                // gives "Logs", while a trailing backslash gives an empty segment.
                if (this.textBoxExcludePath.Text.Contains("\\"))
                {
                    int spIndex = this.textBoxExcludePath.Text.LastIndexOf("\\");
                    spFilenameValidate = this.textBoxExcludePath.Text.Substring((spIndex + 1), this.textBoxExcludePath.Text.Length - spIndex - 1);
                }
                else
                {
                    spFilenameValidate = this.textBoxExcludePath.Text;
                }
            }
            catch
            {
                spFilenameValidate = this.textBoxExcludePath.Text;
            }

            if (!ServerConfigData.IsPathValid(this.textBoxExcludePath.Text) || !ServerConfigData.IsFilenameValid(spFilenameValidate))
            {
                this.DialogResult = DialogResult.None;
                MessageBox.Show(this, "The Path contains illegal characters!", "Exclude Path Editor Error");
                return;
            }

            // Three locations are tried: the path as typed, the path under the input folder, and
            // the path under base plus input. For example, "C:\Srv" with "Content" and "Cache"
            // gives "C:\Srv\Content\Cache". DialogResult is not changed here, so the dialog still
            // closes after the warning.
            if (!Directory.Exists(this.textBoxExcludePath.Text) && !Directory.Exists(this.m_sInputFolder + "\\" + this.textBoxExcludePath.Text) && !Directory.Exists(this.m_sBaseFolder + "\\" + this.m_sInputFolder + "\\" + this.textBoxExcludePath.Text))
            {
                MessageBox.Show(this, "Please be aware that this path cannot be verified.", "Exclude Path Editor Warning");
            }
        }

        public String ExcludePath
        {
            get
            {
                return this.textBoxExcludePath.Text;
            }
            set
            {
                this.textBoxExcludePath.Text = value;
            }
        }

        private void buttonExcludeBrowse_Click(object sender, EventArgs e)
        {
            DialogResult sResult = this.folderBrowserDialogExclude.ShowDialog(this);

            // A cancelled browse leaves the current text untouched.
            if (sResult == DialogResult.OK)
            {
                this.textBoxExcludePath.Text = this.folderBrowserDialogExclude.SelectedPath;
            }
        }

        private void FormSubExclude_DragEnter(object sender, DragEventArgs e)
        {
            // Harvest all the filenames
            try
            {
                // An effect that is already set is left alone.
                if (e.Effect != DragDropEffects.None)
                {
                    return;
                }

                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    String[] spFiles = (String[])e.Data.GetData(DataFormats.FileDrop);

                    // Protect against importing invalid filenames
                    foreach (String spFile in spFiles)
                    {
                        // One entry with an extension refuses the whole drop, and the effect stays
                        // None. A folder named "v1.2" is refused this way, while an extensionless
                        // file is accepted.
                        if (Path.GetExtension(spFile).ToLower() != "")
                        {
                            return;
                        }
                    }

                    // Setting Copy is what allows the DragDrop event to follow.
                    e.Effect = DragDropEffects.Copy;
                }
            }
            catch (Exception)
            {
            }
        }

        private void FormSubExclude_DragDrop(object sender, DragEventArgs e)
        {
            // Harvest all the filenames and import
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    String[] spFiles = (String[])e.Data.GetData(DataFormats.FileDrop);

                    // Protect against importing invalid filenames
                    foreach (String spFile in spFiles)
                    {
                        // Every extensionless entry overwrites the box, so the last one in the
                        // list wins.
                        if (Path.GetExtension(spFile).ToLower() == "")
                        {
                            this.textBoxExcludePath.Text = spFile;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void FormSubExclude_Shown(object sender, EventArgs e)
        {
            this.textBoxExcludePath.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#region InitializeComponent
		private void InitializeComponent()
		{
            this.textBoxExcludePath = new System.Windows.Forms.TextBox();
            this.buttonExcludeBrowse = new System.Windows.Forms.Button();
            this.folderBrowserDialogExclude = new System.Windows.Forms.FolderBrowserDialog();
            this.labelExcludePath = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxExcludePath
            // 
            this.textBoxExcludePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxExcludePath.Location = new System.Drawing.Point(67, 331);
            this.textBoxExcludePath.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxExcludePath.Name = "textBoxExcludePath";
            this.textBoxExcludePath.Size = new System.Drawing.Size(313, 20);
            this.textBoxExcludePath.TabIndex = 23;
            // 
            // buttonExcludeBrowse
            // 
            this.buttonExcludeBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExcludeBrowse.Location = new System.Drawing.Point(383, 331);
            this.buttonExcludeBrowse.Margin = new System.Windows.Forms.Padding(2);
            this.buttonExcludeBrowse.Name = "buttonExcludeBrowse";
            this.buttonExcludeBrowse.Size = new System.Drawing.Size(25, 20);
            this.buttonExcludeBrowse.TabIndex = 24;
            this.buttonExcludeBrowse.Text = "...";
            this.buttonExcludeBrowse.UseVisualStyleBackColor = true;
            this.buttonExcludeBrowse.Click += new System.EventHandler(this.buttonExcludeBrowse_Click);
            // 
            // folderBrowserDialogExclude
            // 
            this.folderBrowserDialogExclude.Description = "Select Folder to Exclude:";
            this.folderBrowserDialogExclude.ShowNewFolderButton = false;
            // 
            // labelExcludePath
            // 
            this.labelExcludePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelExcludePath.Location = new System.Drawing.Point(11, 330);
            this.labelExcludePath.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelExcludePath.Name = "labelExcludePath";
            this.labelExcludePath.Size = new System.Drawing.Size(52, 20);
            this.labelExcludePath.TabIndex = 25;
            this.labelExcludePath.Text = "Path:";
            this.labelExcludePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FormSubExclude
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(418, 395);
            this.Controls.Add(this.labelExcludePath);
            this.Controls.Add(this.buttonExcludeBrowse);
            this.Controls.Add(this.textBoxExcludePath);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "FormSubExclude";
            this.Text = "Exclude Path Editor";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FormSubExclude_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FormSubExclude_DragEnter);
            this.Shown += new System.EventHandler(this.FormSubExclude_Shown);
            this.Controls.SetChildIndex(this.textBoxExcludePath, 0);
            this.Controls.SetChildIndex(this.buttonExcludeBrowse, 0);
            this.Controls.SetChildIndex(this.labelExcludePath, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion: Initialize Component
	}
}
