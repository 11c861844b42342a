/*
 * Shows and edits the JavaScript preferences: whether scripts are enabled, whether certified
 * documents are trusted, and a list of trusted file and folder locations. LoadSettings copies the
 * stored values into the controls and SaveSettings writes them back. The add buttons first try the
 * document-management dialogs, and fall back to the standard file or folder pickers when that call
 * returns Retry. Each addition passes through AddLocation, which rejects duplicates. SyncUI keeps
 * the delete button enabled only while at least one location is selected.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	/// <summary>
	/// Preference panel for JavaScript settings and trusted locations.
	/// </summary>
	public class PreferencePanelJavaScript : APreferencePanel
	{
		private System.Windows.Forms.CheckBox checkBoxEnableJavaScript;
		private System.Windows.Forms.GroupBox groupBoxOptions;
		private System.Windows.Forms.GroupBox groupBoxTrust;
		private System.Windows.Forms.CheckBox checkBoxTrustCertified;
		private System.Windows.Forms.ListView listViewLocations;
		private System.Windows.Forms.Label labelTrustInformation;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonAddFolder;
		private System.Windows.Forms.Button buttonAddFile;
		private System.Windows.Forms.ColumnHeader columnHeaderLocation;

		public PreferencePanelJavaScript()
		{
			InitializeComponent();

			// Runs once at construction so the delete button starts disabled while nothing is
			// selected.
			SyncUI();
		}

		protected override void OnLoad(EventArgs e)
		{
			// Sizes the single location column once the list is on screen.
			FormsUtil.LayoutListViewColumns(listViewLocations);
		}

		public override string Key
		{
			get { return "JavaScript"; }
		}

		public override string Category
		{
			get { return Mirilix.Properties.Resources.StrPreferencePanelJavaScript; }
		}

		public override void LoadSettings()
		{
			checkBoxEnableJavaScript.Checked			= APreferences.Keg.EnableJavaScript;
			checkBoxTrustCertified.Checked				= APreferences.Keg.JavaScriptTrustCertified;

			string[] pLocations							= APreferences.Keg.JavaScriptTrustedLocations;
			// A null stored list means no trusted locations, and then nothing is added.
			if (pLocations != null)
				foreach (string pLocation in pLocations)
					listViewLocations.Items.Add(pLocation);
		}

		public override void SaveSettings()
		{
			APreferences.Keg.EnableJavaScript			= checkBoxEnableJavaScript.Checked;
			APreferences.Keg.JavaScriptTrustCertified	= checkBoxTrustCertified.Checked;
			string[] pLocations							= null;

			// An empty list is saved as null rather than as an empty array, which matches the null
			// check in LoadSettings.
			if (listViewLocations.Items.Count > 0)
			{
				pLocations								= new string[listViewLocations.Items.Count];

				for (int i=0; i<listViewLocations.Items.Count; i++)
					pLocations[i]						= listViewLocations.Items[i].Text;
			}

			APreferences.Keg.JavaScriptTrustedLocations	= pLocations;
		}

		private void SyncUI()
		{
			buttonDelete.Enabled				= ((listViewLocations.SelectedItems != null) && (listViewLocations.SelectedItems.Count > 0));
		}

		private void DeleteSelectedLocations()
		{
			if ((listViewLocations.SelectedItems != null) && (listViewLocations.SelectedItems.Count > 0))
			{
				// The selection is copied into an array first, because removing items changes
				// SelectedItems while it is being walked.
				ListViewItem[] pItems = new ListViewItem[listViewLocations.SelectedItems.Count];
				listViewLocations.SelectedItems.CopyTo(pItems, 0);

				foreach (ListViewItem pLocation in pItems)
					listViewLocations.Items.Remove(pLocation);

				SyncUI();
			}
		}

		private void AddLocation(string pLocation)
		{
			// The comparison ignores case, so adding "C:\Docs" when "c:\docs" is already listed
			// shows the already-exists error and adds nothing.
			foreach (ListViewItem pWidget in listViewLocations.Items)
				if (pWidget.Text.ToLower() == pLocation.ToLower())
				{
					Redline.Core.DoErrorMessage(String.Format(Mirilix.Properties.Resources.StrAlreadyExists, pLocation));
					return;
				}

			listViewLocations.Items.Add(pLocation);
		}

		private void buttonAddFile_Click(object sender, EventArgs e)
		{
			List<ADMSDocument> pFiles;
			DialogResult pDMSResult  = Redline.Core.DMSManager.OpenFilesDialog((string)null, true, true, false, false, DMSFileFilterType.PDF, out pFiles, "");
			// Any result other than OK or Retry, such as Cancel, leaves the list unchanged.
			switch(pDMSResult)
			{
				case DialogResult.OK:
				{
					foreach(ADMSDocument pFile in pFiles)
					{
						// Each chosen remote file path is turned into a URI before it is added.
						string pURI = DMSManager.GetURI(pFile.RemoteFilePath);
						AddLocation(pURI);
					}
					SyncUI();
				}
				break;
				case DialogResult.Retry:
				{
					// On Retry the standard picker is used instead, limited to PDF files and
					// allowing several files to be selected.
					OpenFileDialog pFileDialog = new OpenFileDialog();
					pFileDialog.Filter			= "PDF Files (*.pdf)|*.pdf"; 
					pFileDialog.Multiselect		= true; 
					if (pFileDialog.ShowDialog(this) == DialogResult.OK)
					{
						foreach (string pFileName in pFileDialog.FileNames)
							AddLocation(pFileName);

						SyncUI();
					}
				}
				break;
			}
		}

		private void buttonAddFolder_Click(object sender, EventArgs e)
		{
			ADMSFolder pFolder;
			DialogResult pDMSFolderResult  = Redline.Core.DMSManager.SelectFolderDialog(null, false, Mirilix.Properties.Resources.StrSelectFolder, out pFolder);
			switch(pDMSFolderResult)
			{
				case DialogResult.OK:
					{
						// The folder's path is converted to a URI, just as file paths are in
						// buttonAddFile_Click.
						string pURI = DMSManager.GetURI(pFolder.Path);
						AddLocation(pURI);
					}
					break;
				case DialogResult.Retry:
					{
						BBFolderBrowserDialog pFolderBrowser = new BBFolderBrowserDialog();
						if (pFolderBrowser.ShowDialog(this) == DialogResult.OK)
						{
							AddLocation(pFolderBrowser.SelectedPath);
						}
					}
					break;
			}
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			DeleteSelectedLocations();
		}

		private void listViewLocations_SelectedIndexChanged( object sender, EventArgs e )
		{
			SyncUI();
		}

		private void listViewLocations_KeyDown( object sender, KeyEventArgs e )
		{
			// Pressing Delete in the list removes the selected locations, the same as the delete
			// button.
			if (e.KeyCode == Keys.Delete)
				DeleteSelectedLocations();
		}

		#region IDisposable Support

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Webform Designer generated code

		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelJavaScript));
            this.checkBoxEnableJavaScript = new System.Windows.Forms.CheckBox();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.groupBoxTrust = new System.Windows.Forms.GroupBox();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonAddFolder = new System.Windows.Forms.Button();
            this.buttonAddFile = new System.Windows.Forms.Button();
            this.listViewLocations = new System.Windows.Forms.ListView();
            this.columnHeaderLocation = new System.Windows.Forms.ColumnHeader();
            this.labelTrustInformation = new System.Windows.Forms.Label();
            this.checkBoxTrustCertified = new System.Windows.Forms.CheckBox();
            this.groupBoxOptions.SuspendLayout();
            this.groupBoxTrust.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxEnableJavaScript
            // 
            resources.ApplyResources(this.checkBoxEnableJavaScript, "checkBoxEnableJavaScript");
            this.checkBoxEnableJavaScript.Name = "checkBoxEnableJavaScript";
            this.checkBoxEnableJavaScript.UseVisualStyleBackColor = true;
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.checkBoxEnableJavaScript);
            resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.TabStop = false;
            // 
            // groupBoxTrust
            // 
            this.groupBoxTrust.Controls.Add(this.buttonDelete);
            this.groupBoxTrust.Controls.Add(this.buttonAddFolder);
            this.groupBoxTrust.Controls.Add(this.buttonAddFile);
            this.groupBoxTrust.Controls.Add(this.listViewLocations);
            this.groupBoxTrust.Controls.Add(this.labelTrustInformation);
            this.groupBoxTrust.Controls.Add(this.checkBoxTrustCertified);
            resources.ApplyResources(this.groupBoxTrust, "groupBoxTrust");
            this.groupBoxTrust.Name = "groupBoxTrust";
            this.groupBoxTrust.TabStop = false;
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonAddFolder
            // 
            resources.ApplyResources(this.buttonAddFolder, "buttonAddFolder");
            this.buttonAddFolder.Name = "buttonAddFolder";
            this.buttonAddFolder.UseVisualStyleBackColor = true;
            this.buttonAddFolder.Click += new System.EventHandler(this.buttonAddFolder_Click);
            // 
            // buttonAddFile
            // 
            resources.ApplyResources(this.buttonAddFile, "buttonAddFile");
            this.buttonAddFile.Name = "buttonAddFile";
            this.buttonAddFile.UseVisualStyleBackColor = true;
            this.buttonAddFile.Click += new System.EventHandler(this.buttonAddFile_Click);
            // 
            // listViewLocations
            // 
            this.listViewLocations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderLocation});
            this.listViewLocations.FullRowSelect = true;
            this.listViewLocations.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewLocations.HideSelection = false;
            resources.ApplyResources(this.listViewLocations, "listViewLocations");
            this.listViewLocations.Name = "listViewLocations";
            this.listViewLocations.UseCompatibleStateImageBehavior = false;
            this.listViewLocations.View = System.Windows.Forms.View.Details;
            this.listViewLocations.SelectedIndexChanged += new System.EventHandler(this.listViewLocations_SelectedIndexChanged);
            this.listViewLocations.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewLocations_KeyDown);
            // 
            // labelTrustInformation
            // 
            resources.ApplyResources(this.labelTrustInformation, "labelTrustInformation");
            this.labelTrustInformation.Name = "labelTrustInformation";
            // 
            // checkBoxTrustCertified
            // 
            resources.ApplyResources(this.checkBoxTrustCertified, "checkBoxTrustCertified");
            this.checkBoxTrustCertified.Name = "checkBoxTrustCertified";
            this.checkBoxTrustCertified.UseVisualStyleBackColor = true;
            // 
            // PreferencePanelJavaScript
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxTrust);
            this.Controls.Add(this.groupBoxOptions);
            this.Name = "PreferencePanelJavaScript";
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.groupBoxTrust.ResumeLayout(false);
            this.groupBoxTrust.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion // Webform Designer generated code

	}	// PreferencePanelJavaScript
}
