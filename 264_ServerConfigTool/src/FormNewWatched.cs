/*
 * A dialog that collects one folder path, which the user can type, pick with a folder browser or
 * drag in from the shell. The constructor takes a DPI factor, a base folder and an editing flag.
 * It stores the base folder so that WatchedPath can shorten paths that lie one or two levels below
 * it. The OK override checks the text through ServerConfigData before the dialog may close.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Server_Config_Tool
{
	/// <summary>
	/// Dialog for entering or editing a watched folder path.
	/// </summary>
	public class FormNewWatched : Server_Config_Tool.ASub
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelWatchedPath;
        private System.Windows.Forms.Button buttonWatchedBrowse;
        private System.Windows.Forms.TextBox textBoxWatchedPath;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogWatched;

        /// <summary>
        /// The base folder passed to the constructor; when null, WatchedPath always returns the
        /// text unchanged.
        /// </summary>
        private string m_sBaseWatched;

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
            this.labelWatchedPath = new System.Windows.Forms.Label();
            this.buttonWatchedBrowse = new System.Windows.Forms.Button();
            this.textBoxWatchedPath = new System.Windows.Forms.TextBox();
            this.folderBrowserDialogWatched = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // labelWatchedPath
            // 
            this.labelWatchedPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelWatchedPath.Location = new System.Drawing.Point(11, 331);
            this.labelWatchedPath.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelWatchedPath.Name = "labelWatchedPath";
            this.labelWatchedPath.Size = new System.Drawing.Size(41, 20);
            this.labelWatchedPath.TabIndex = 28;
            this.labelWatchedPath.Text = "Path:";
            this.labelWatchedPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonWatchedBrowse
            // 
            this.buttonWatchedBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonWatchedBrowse.Location = new System.Drawing.Point(383, 331);
            this.buttonWatchedBrowse.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonWatchedBrowse.Name = "buttonWatchedBrowse";
            this.buttonWatchedBrowse.Size = new System.Drawing.Size(25, 20);
            this.buttonWatchedBrowse.TabIndex = 27;
            this.buttonWatchedBrowse.Text = "...";
            this.buttonWatchedBrowse.UseVisualStyleBackColor = true;
            this.buttonWatchedBrowse.Click += new System.EventHandler(this.buttonWatchedBrowse_Click);
            // 
            // textBoxWatchedPath
            // 
            this.textBoxWatchedPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxWatchedPath.Location = new System.Drawing.Point(56, 331);
            this.textBoxWatchedPath.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.textBoxWatchedPath.Name = "textBoxWatchedPath";
            this.textBoxWatchedPath.Size = new System.Drawing.Size(324, 20);
            this.textBoxWatchedPath.TabIndex = 26;
            // 
            // folderBrowserDialogWatched
            // 
            this.folderBrowserDialogWatched.Description = "Select Watched Folder:";
            // 
            // FormNewWatched
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(418, 395);
            this.Controls.Add(this.labelWatchedPath);
            this.Controls.Add(this.buttonWatchedBrowse);
            this.Controls.Add(this.textBoxWatchedPath);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "FormNewWatched";
            this.Text = "Set the New Watched Folder Path";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FormNewWatched_DragDrop);
            this.Shown += new System.EventHandler(this.FormNewWatched_Shown);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FormNewWatched_DragEnter);
            this.Controls.SetChildIndex(this.textBoxWatchedPath, 0);
            this.Controls.SetChildIndex(this.buttonWatchedBrowse, 0);
            this.Controls.SetChildIndex(this.labelWatchedPath, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion


        public FormNewWatched()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Scales a 424 x 82 client area by the DPI factor, so a factor of 1.5 gives 636 x 123,
        /// replacing the designer size.
        /// </summary>
        public FormNewWatched(float pDpiFactor, string pBase, bool pEditing)
        {
            InitializeComponent();
            // Without AllowDrop the DragEnter and DragDrop handlers never fire.
            AllowDrop = true;

            int lTmpWidth = 0, lTmpHight = 0;
            lTmpWidth = (int)(424 * pDpiFactor);
            lTmpHight = (int)(82 * pDpiFactor);

            ClientSize = new Size(lTmpWidth, lTmpHight);

            m_sBaseWatched = pBase;

            if (pEditing)
                Text = "Edit the Watched Folder Path";
        }

        public string WatchedPath
        {
            get
            {
                try
                {
                    // With base C:\Data, the text C:\Data\In becomes "In" and C:\Data\In\Sub
                    // becomes "In\Sub". Any other path, including one deeper than two levels, is
                    // returned as typed. The matches are exact string comparisons, so a change in
                    // letter case or a trailing separator on the base also falls through to the
                    // full path.
                    if (m_sBaseWatched != null && textBoxWatchedPath.Text != "" &&
                        System.IO.Path.GetDirectoryName(textBoxWatchedPath.Text) == m_sBaseWatched)
                    {
                        /// If Base folder is agreed then no change. 
                        return System.IO.Path.GetFileName(textBoxWatchedPath.Text);
                    }
                    else if (m_sBaseWatched != null &&
                        System.IO.Path.GetDirectoryName(textBoxWatchedPath.Text) != "" &&
                        System.IO.Path.GetDirectoryName
                        (System.IO.Path.GetDirectoryName(textBoxWatchedPath.Text)) == m_sBaseWatched)
                    {
                        /// If Base folder is parent then combine.
                        return System.IO.Path.GetFileName
                            (System.IO.Path.GetDirectoryName(textBoxWatchedPath.Text)) + @"\" +
                            System.IO.Path.GetFileName(textBoxWatchedPath.Text);
                    }
                    else
                    {
                        /// If Base folder is not the paretnt then its an absolute path, return it.
                        return textBoxWatchedPath.Text;
                    }

                }
                catch
                {
                }
                // Any exception from the path functions yields an empty string rather than the raw
                // text.
                return "";
            }
            set
            {
                textBoxWatchedPath.Text = value;
            }
        }

        protected override void buttonOK_Click(object sender, EventArgs e)
        {
            string sWatchedPathNoParent;

            try
            {
                // Takes the part after the last backslash for the file name check; C:\Data\In
                // gives "In", while C:\Data\ gives an empty string.
                if (textBoxWatchedPath.Text.Contains("\\"))
                {
                    int position = textBoxWatchedPath.Text.LastIndexOf("\\");

                    sWatchedPathNoParent = textBoxWatchedPath.Text.Substring(position + 1, textBoxWatchedPath.Text.Length - position - 1);
                }
                else
                {
                    sWatchedPathNoParent = textBoxWatchedPath.Text;
                }
            }
            catch
            {
                sWatchedPathNoParent = textBoxWatchedPath.Text;
            }


            // An empty box skips validation entirely, so OK proceeds with an empty path.
            if (textBoxWatchedPath.Text != "")
                if (ServerConfigData.IsPathValid(textBoxWatchedPath.Text) == false ||
                    ServerConfigData.IsFilenameValid(sWatchedPathNoParent) == false)
                {
                    // Open a message box indicating that "The Watched Folder Path contains illegal characters!"
                    this.DialogResult = DialogResult.None;
                    // Resetting DialogResult to None before the message keeps a modal dialog open
                    // so the user can correct the path.
                    MessageBox.Show(this, "The Path contains illegal characters!", "Input Path Editor Error");
                }
        }

        private void buttonWatchedBrowse_Click(object sender, EventArgs e)
        {
            DialogResult dlgBrowse = folderBrowserDialogWatched.ShowDialog(this);

            if (dlgBrowse == DialogResult.OK)
                textBoxWatchedPath.Text = folderBrowserDialogWatched.SelectedPath;
        }

        private void FormNewWatched_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // An effect already chosen is left alone. Copy is allowed only when every dropped
                // item has no extension, and one item with an extension returns early and leaves
                // the drop refused.
                if (e.Effect != DragDropEffects.None) return;

                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    string[] newFiles = (string[])e.Data.GetData(DataFormats.FileDrop);

                    foreach (string file in newFiles)
                    {
                        string extension = System.IO.Path.GetExtension(file).ToLower();
                        if (extension != "") return;
                    }

                    e.Effect = DragDropEffects.Copy;
                }
            }
            catch (Exception)
            {
            }
        }

        private void FormNewWatched_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    string[] newFiles = (string[])e.Data.GetData(DataFormats.FileDrop);

                    foreach (string file in newFiles)
                    {
                        string extension = System.IO.Path.GetExtension(file).ToLower();
                        // Each extension-less item overwrites the box in turn, so with several
                        // items the last one wins.
                        if (extension == "")
                        {
                            textBoxWatchedPath.Text = file;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void FormNewWatched_Shown(object sender, EventArgs e)
        {
            // Puts the caret in the path box as soon as the dialog appears.
            textBoxWatchedPath.Focus();
        }
    }
}
