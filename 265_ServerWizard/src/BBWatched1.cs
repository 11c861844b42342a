/*
 * A wizard page for setting up watched folders, choosing either in-place conversion on an existing
 * folder or a new drag/drop folder, plus a folder path and subfolder and sample options. The
 * constructor builds the controls and fills the path box from the shared data object. The path box
 * is read-only, so the Browse and Use Default buttons are the only ways it changes. UpdateData
 * copies the control states back into the data object.
 */
using System;
using System.Windows.Forms;

namespace Server_Wizard
{
	public class BBWatched1 : ABB
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelWatchedSource;
		private System.Windows.Forms.GroupBox groupBoxWatchedMode;
		private System.Windows.Forms.RadioButton radioButtonNewWatched;
		private System.Windows.Forms.RadioButton radioButtonInPlace;
		private System.Windows.Forms.Button buttonDefault;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.TextBox textBoxFolder;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogWatched;
		private System.Windows.Forms.CheckBox checkBoxScanSub;
		private System.Windows.Forms.ToolTip toolTipWatchedSource;
		private System.Windows.Forms.CheckBox checkBoxSamples;


		#region Windows Form Designer generated code


		/// <summary>
		/// Disposes the designer container, which owns the tooltip, only when called from Dispose
		/// rather than from a finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BBWatched1));
			this.labelWatchedSource = new System.Windows.Forms.Label();
			this.groupBoxWatchedMode = new System.Windows.Forms.GroupBox();
			this.buttonDefault = new System.Windows.Forms.Button();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxFolder = new System.Windows.Forms.TextBox();
			this.radioButtonNewWatched = new System.Windows.Forms.RadioButton();
			this.radioButtonInPlace = new System.Windows.Forms.RadioButton();
			this.folderBrowserDialogWatched = new System.Windows.Forms.FolderBrowserDialog();
			this.checkBoxScanSub = new System.Windows.Forms.CheckBox();
			this.toolTipWatchedSource = new System.Windows.Forms.ToolTip(this.components);
			this.checkBoxSamples = new System.Windows.Forms.CheckBox();
			this.groupBoxWatchedMode.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelWatchedSource
			// 
			this.labelWatchedSource.Location = new System.Drawing.Point(23, 53);
			this.labelWatchedSource.Name = "labelWatchedSource";
			this.labelWatchedSource.Size = new System.Drawing.Size(390, 47);
			this.labelWatchedSource.TabIndex = 6;
			this.labelWatchedSource.Text = resources.GetString("labelWatchedSource.Text");
			// 
			// groupBoxWatchedMode
			// 
			this.groupBoxWatchedMode.Controls.Add(this.buttonDefault);
			this.groupBoxWatchedMode.Controls.Add(this.buttonBrowse);
			this.groupBoxWatchedMode.Controls.Add(this.textBoxFolder);
			this.groupBoxWatchedMode.Controls.Add(this.radioButtonNewWatched);
			this.groupBoxWatchedMode.Controls.Add(this.radioButtonInPlace);
			this.groupBoxWatchedMode.Location = new System.Drawing.Point(23, 103);
			this.groupBoxWatchedMode.Name = "groupBoxWatchedMode";
			this.groupBoxWatchedMode.Size = new System.Drawing.Size(390, 91);
			this.groupBoxWatchedMode.TabIndex = 7;
			this.groupBoxWatchedMode.TabStop = false;
			this.groupBoxWatchedMode.Text = "Watched Folder Mode";
			// 
			// buttonDefault
			// 
			this.buttonDefault.Location = new System.Drawing.Point(299, 26);
			this.buttonDefault.Name = "buttonDefault";
			this.buttonDefault.Size = new System.Drawing.Size(81, 23);
			this.buttonDefault.TabIndex = 4;
			this.buttonDefault.Text = "Use Default";
			this.buttonDefault.UseVisualStyleBackColor = true;
			this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(299, 59);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(81, 23);
			this.buttonBrowse.TabIndex = 3;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// textBoxFolder
			// 
			this.textBoxFolder.Location = new System.Drawing.Point(15, 61);
			this.textBoxFolder.Name = "textBoxFolder";
			this.textBoxFolder.ReadOnly = true;
			this.textBoxFolder.Size = new System.Drawing.Size(274, 20);
			this.textBoxFolder.TabIndex = 2;
			// 
			// radioButtonNewWatched
			// 
			this.radioButtonNewWatched.AutoSize = true;
			this.radioButtonNewWatched.Checked = true;
			this.radioButtonNewWatched.Location = new System.Drawing.Point(15, 38);
			this.radioButtonNewWatched.Name = "radioButtonNewWatched";
			this.radioButtonNewWatched.Size = new System.Drawing.Size(228, 17);
			this.radioButtonNewWatched.TabIndex = 1;
			this.radioButtonNewWatched.TabStop = true;
			this.radioButtonNewWatched.Text = "Create new folder for drag/drop conversion";
			this.radioButtonNewWatched.UseVisualStyleBackColor = true;
			this.radioButtonNewWatched.CheckedChanged += new System.EventHandler(this.radioButtonNewWatched_CheckedChanged);
			// 
			// radioButtonInPlace
			// 
			this.radioButtonInPlace.AutoSize = true;
			this.radioButtonInPlace.Location = new System.Drawing.Point(15, 18);
			this.radioButtonInPlace.Name = "radioButtonInPlace";
			this.radioButtonInPlace.Size = new System.Drawing.Size(221, 17);
			this.radioButtonInPlace.TabIndex = 0;
			this.radioButtonInPlace.Text = "Use existing folder for in-place conversion";
			this.radioButtonInPlace.UseVisualStyleBackColor = true;
			this.radioButtonInPlace.CheckedChanged += new System.EventHandler(this.radioButtonInPlace_CheckedChanged);
			// 
			// folderBrowserDialogWatched
			// 
			this.folderBrowserDialogWatched.Description = "Please choose a base watched folder:";
			// 
			// checkBoxScanSub
			// 
			this.checkBoxScanSub.AutoSize = true;
			this.checkBoxScanSub.Checked = true;
			this.checkBoxScanSub.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxScanSub.Location = new System.Drawing.Point(38, 201);
			this.checkBoxScanSub.Name = "checkBoxScanSub";
			this.checkBoxScanSub.Size = new System.Drawing.Size(141, 17);
			this.checkBoxScanSub.TabIndex = 8;
			this.checkBoxScanSub.Text = "Scan Source Subfolders";
			this.toolTipWatchedSource.SetToolTip(this.checkBoxScanSub, "Recursively scan all folders within the input folder.  Note that \r\nspecific sub-f" +
					"olders may be excluded via further customization.");
			this.checkBoxScanSub.UseVisualStyleBackColor = true;
			// 
			// checkBoxSamples
			// 
			this.checkBoxSamples.AutoSize = true;
			this.checkBoxSamples.Checked = true;
			this.checkBoxSamples.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxSamples.Location = new System.Drawing.Point(230, 200);
			this.checkBoxSamples.Name = "checkBoxSamples";
			this.checkBoxSamples.Size = new System.Drawing.Size(173, 17);
			this.checkBoxSamples.TabIndex = 9;
			this.checkBoxSamples.Text = "Include Sample Source Folders";
			this.toolTipWatchedSource.SetToolTip(this.checkBoxSamples, "Include additional drag/drop\r\nsample folders which show\r\nsome of the parameters y" +
					"ou\r\ncan configure in XML.");
			this.checkBoxSamples.UseVisualStyleBackColor = true;
			// 
			// BBWatched1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.checkBoxSamples);
			this.Controls.Add(this.checkBoxScanSub);
			this.Controls.Add(this.groupBoxWatchedMode);
			this.Controls.Add(this.labelWatchedSource);
			this.Name = "BBWatched1";
			this.Controls.SetChildIndex(this.labelWatchedSource, 0);
			this.Controls.SetChildIndex(this.groupBoxWatchedMode, 0);
			this.Controls.SetChildIndex(this.checkBoxScanSub, 0);
			this.Controls.SetChildIndex(this.checkBoxSamples, 0);
			this.groupBoxWatchedMode.ResumeLayout(false);
			this.groupBoxWatchedMode.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		/// <summary>
		/// Constructor for the wizard page.
		/// </summary>
		/// <param name="pData">Wizard Options and settings</param>
		public BBWatched1(ABB pParent,SrvWizData pData) : base(pParent,pData)
		{
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			// Set the page Title
			// 
			labelTitle.Text="Configure Watched Folders" +
				"    (Step 1 of 3)";
			// Start from the path already stored in the data object, since the user cannot type
			// into this box.
			textBoxFolder.Text=pData.WatchedFolderPath;
		}


		/// <summary>
		/// Update the data object with any user changed data.
		/// </summary>
		public override void UpdateData()
		{
			// True means new-folder mode and false means in-place mode, because the two radio
			// buttons share one group box.
			m_oData.bWatchedMode = radioButtonNewWatched.Checked;
			m_oData.bScanSubFolders = checkBoxScanSub.Checked;
			m_oData.WatchedFolderPath = textBoxFolder.Text;

			// Samples are kept only in new-folder mode. In-place mode always records false, even
			// if the hidden box is still checked.
			if ( radioButtonNewWatched.Checked == true )
				m_oData.bIncludeSamples = checkBoxSamples.Checked;
			else
				m_oData.bIncludeSamples = false;
		}


		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			DialogResult dlgResult;

			// Cancelling the dialog leaves the current path unchanged.
			dlgResult=folderBrowserDialogWatched.ShowDialog( this );
			if ( dlgResult == DialogResult.OK )
			{
				textBoxFolder.Text=folderBrowserDialogWatched.SelectedPath;
			}
		}

		private void buttonDefault_Click(object sender, System.EventArgs e)
		{
			textBoxFolder.Text=m_oData.DEFAULT_WATCHED_FOLDER;
		}

		private void radioButtonNewWatched_CheckedChanged(object sender, System.EventArgs e)
		{
			// Both handlers run on each mode switch, so the sample box is visible only while
			// new-folder mode is selected.
			checkBoxSamples.Visible=true;
		}

		private void radioButtonInPlace_CheckedChanged(object sender, System.EventArgs e)
		{
			checkBoxSamples.Visible=false;
		}
	}
}
