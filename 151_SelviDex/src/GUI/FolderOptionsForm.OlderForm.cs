/*
 * Edits where output is saved and keeps the choice in a shared DataHash under a key the caller
 * supplies. The stored values are "0" for the source folder, "1" for the last saved folder and "2"
 * for a custom folder, with the custom path kept under "ProjectsFolder". Load copies the stored
 * values into the radio buttons, and the radio handler enables the path box and Browse only for
 * the custom choice. OK writes the values back after validating a custom path. On any problem it
 * keeps the form open by resetting DialogResult to None, which overrides the OK result the button
 * carries.
 */
using System;
using System.Windows.Forms;
using System.IO;

using Mirilix.Plugin.Localization;
using Mirilix.Core.Utilities.UI;

namespace SelviDex.GUI
{
	public class FolderOptionsForm : System.Windows.Forms.Form
	{
		private DataHash m_oData;													// host data
		private string m_sOptionsKey;												// key used to store options in host data object

		private System.Windows.Forms.GroupBox groupBoxDefaultOutputFolder;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.TextBox textBoxProjectsFolder;
		private System.Windows.Forms.RadioButton radioButtonCustomProjectsFolder;
		private System.Windows.Forms.RadioButton radioButtonLastSavedFolder;
		private System.Windows.Forms.RadioButton radioButtonSourceFolder;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private BBFolderBrowserDialog folderBrowserDialog;

		#region Initialization and Disposition

		/// <summary>
		/// Conctructor for the Folder Options Form
		/// </summary>
		public FolderOptionsForm(DataHash pData, string pOptionsKey)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent, because it sets text on the controls that method
			// creates.
			LocalizeTextContent ();

			m_oData = pData;
			m_sOptionsKey = pOptionsKey;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}
		#endregion

		#region Events Handlers

		/// <summary>
		/// Event handler for main form load
		/// </summary>
		private void FolderOptionsForm_Load(object sender, EventArgs e)
		{			
			// Any other value, such as null when the key is unset, checks no radio button and
			// leaves the designer's enabled states in place.
			string sOption = m_oData.GetString(m_sOptionsKey);
			string sData = m_oData.GetString("ProjectsFolder");
			textBoxProjectsFolder.Text = (sData != null) ? sData : "";

			switch(sOption)
			{
				case "0":
				{
					radioButtonSourceFolder.Checked = true;
					textBoxProjectsFolder.Enabled = false;
					buttonBrowse.Enabled = false;
				}
					break;
				case "1":
				{
					radioButtonLastSavedFolder.Checked = true;
					textBoxProjectsFolder.Enabled = false;
					buttonBrowse.Enabled = false;
				}
					break;
				case "2":
				{
					radioButtonCustomProjectsFolder.Checked = true;
					textBoxProjectsFolder.Enabled = true;
					buttonBrowse.Enabled = true;
				}
					break;
			}
		}

		/// <summary>
		/// Event handler for browse button
		/// </summary>
		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			// Browsing starts from the typed folder when it exists, and from the user's documents
			// folder otherwise.
			if (textBoxProjectsFolder.Text != null && textBoxProjectsFolder.Text != "" && Directory.Exists (textBoxProjectsFolder.Text))
			{
				folderBrowserDialog.SelectedPath = textBoxProjectsFolder.Text;
			}
			else
			{
				folderBrowserDialog.SelectedPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal);
			}

			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				textBoxProjectsFolder.Text = folderBrowserDialog.SelectedPath;
			}	
		}

		/// <summary>
		/// Event handler for radio button
		/// </summary>
		private void radioButtonCustomProjectsFolder_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps the path box and Browse usable only while the custom choice is checked.
			textBoxProjectsFolder.Enabled = radioButtonCustomProjectsFolder.Checked;
			buttonBrowse.Enabled = radioButtonCustomProjectsFolder.Checked;
		}

		/// <summary>
		/// Event handler for OK button
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// Choices 0 and 1 leave "ProjectsFolder" untouched, so an earlier custom path
			// survives.
			if (radioButtonSourceFolder.Checked)
			{
				m_oData.SetString(m_sOptionsKey, "0");
				return;
			}
			if (radioButtonLastSavedFolder.Checked)
			{
				m_oData.SetString(m_sOptionsKey, "1");
				return;
			}

			// The path checks can throw on malformed text. The outer catch reports this as an
			// invalid path and keeps the dialog open.
			try
			{
				// A relative path such as "out\projects" is rejected here, and DialogResult None
				// keeps the dialog open.
				if (!Path.IsPathRooted(textBoxProjectsFolder.Text))
				{
					this.DialogResult = System.Windows.Forms.DialogResult.None;
					string sMessage = string.Format(CoreLoc.Translated.MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED, 
												textBoxProjectsFolder.Text);
					PushbuttonPub.MsgBox (this.Handle, sMessage);
					return;
				}

				if (!Directory.Exists (textBoxProjectsFolder.Text))
				{
						// Any answer other than Cancel goes on to create the folder.
						DialogResult dialogResult = PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY);
						if (dialogResult == DialogResult.Cancel)
						{
							this.DialogResult = System.Windows.Forms.DialogResult.None;
							return;
						}

						try
						{
							Directory.CreateDirectory(textBoxProjectsFolder.Text);
						}
						catch
						{
							this.DialogResult = System.Windows.Forms.DialogResult.None;
							PushbuttonPub.MsgBox (this.Handle, CoreLoc.Translated.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED);
							return;
						}
				}
			}
			catch
			{
				this.DialogResult = System.Windows.Forms.DialogResult.None;
				string sMessage = string.Format(CoreLoc.Translated.MSG_ERR_FOLDER_OPTIONS_INVALID_PATH, 
					textBoxProjectsFolder.Text);
				PushbuttonPub.MsgBox (this.Handle, sMessage);
				return;
			}

			// Reached only when the custom path is rooted and either already exists or was just
			// created.
			m_oData.SetString(m_sOptionsKey, "2");
			m_oData.SetString("ProjectsFolder", textBoxProjectsFolder.Text);
		}

		/// <summary>
		/// Event handler for help button
		/// </summary>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			PushbuttonPub.ShowHelp(null, 537);
		}
		#endregion

		#region Utility

		private void LocalizeTextContent ()
		{
			this.Text = CoreLoc.Translated.Text_FolderOptionsForm;
			this.buttonBrowse.Text = CoreLoc.Translated.ButtonSetPtrConfigLoc;
			this.groupBoxDefaultOutputFolder.Text = CoreLoc.Translated.GroupBoxOutputFolder;
			this.radioButtonCustomProjectsFolder.Text = CoreLoc.Translated.RadioButtonProjectsFolder;
			this.radioButtonLastSavedFolder.Text = CoreLoc.Translated.RadioButtonLastSavedFolder;
			this.radioButtonSourceFolder.Text = CoreLoc.Translated.RadioButtonSourceFolder;
			this.buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
			this.buttonOk.Text = CoreLoc.Translated.StrOK;
			this.buttonCancel.Text = CoreLoc.Translated.StrCancelAmp;
		}
		#endregion

		#region Windows Form Designer generated code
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
            // FolderOptionsForm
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
		#endregion
	}
}
