using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;



namespace SelviDex.Batch
{
	/// <summary>
	/// Modal startup dialog. Yes from New Batch means a new job, No from Open Existing means browse
	/// for one, and OK means open the recent file given by SelectedFileName.
	/// </summary>
	public class BatchStartupForm : System.Windows.Forms.Form
	{
		#region " Private variables "

		private const string CLASS_NAME = "Batch.BatchStartupForm.";

		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Button buttonNewBatch;
		private System.Windows.Forms.Button buttonOpenExisting;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Label labelRecent;
		private System.Windows.Forms.CheckBox checkBoxShowOnStatup;
		private System.Windows.Forms.ColumnHeader columnHeaderFileName;
		private System.Windows.Forms.ColumnHeader columnHeaderPath;
		private System.Windows.Forms.ListView listViewRecent;
		private System.Windows.Forms.LinkLabel linkLabel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		#region " Constructor and Desctructor "
		/// <summary>
		/// Constructor
		/// </summary>
		public BatchStartupForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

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
		#endregion

		#region " Windows Form Designer generated code "

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchStartupForm));
			this.panelMain = new System.Windows.Forms.Panel();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.buttonNewBatch = new System.Windows.Forms.Button();
			this.buttonOpenExisting = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.labelRecent = new System.Windows.Forms.Label();
			this.checkBoxShowOnStatup = new System.Windows.Forms.CheckBox();
			this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
			this.listViewRecent = new System.Windows.Forms.ListView();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.panelMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			resources.ApplyResources(this.panelMain, "panelMain");
			this.panelMain.BackColor = System.Drawing.Color.White;
			this.panelMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelMain.Controls.Add(this.listViewRecent);
			this.panelMain.Controls.Add(this.labelRecent);
			this.panelMain.Controls.Add(this.buttonOpenExisting);
			this.panelMain.Controls.Add(this.buttonNewBatch);
			this.panelMain.Controls.Add(this.linkLabel1);
			this.panelMain.Name = "panelMain";
			// 
			// listViewRecent
			// 
			resources.ApplyResources(this.listViewRecent, "listViewRecent");
			this.listViewRecent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileName,
            this.columnHeaderPath});
			this.listViewRecent.FullRowSelect = true;
			this.listViewRecent.HideSelection = false;
			this.listViewRecent.MultiSelect = false;
			this.listViewRecent.Name = "listViewRecent";
			this.listViewRecent.UseCompatibleStateImageBehavior = false;
			this.listViewRecent.View = System.Windows.Forms.View.Details;
			this.listViewRecent.SelectedIndexChanged += new System.EventHandler(this.listViewRecent_SelectedIndexChanged);
			this.listViewRecent.DoubleClick += new System.EventHandler(this.listViewRecent_DoubleClick);
			// 
			// columnHeaderFileName
			// 
			resources.ApplyResources(this.columnHeaderFileName, "columnHeaderFileName");
			// 
			// columnHeaderPath
			// 
			resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
			// 
			// labelRecent
			// 
			resources.ApplyResources(this.labelRecent, "labelRecent");
			this.labelRecent.Name = "labelRecent";
			// 
			// buttonOpenExisting
			// 
			this.buttonOpenExisting.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOpenExisting.DialogResult = System.Windows.Forms.DialogResult.No;
			resources.ApplyResources(this.buttonOpenExisting, "buttonOpenExisting");
			this.buttonOpenExisting.ImageList = this.imageList;
			this.buttonOpenExisting.Name = "buttonOpenExisting";
			this.buttonOpenExisting.UseVisualStyleBackColor = false;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.FromArgb(255, 128, 255);
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			// 
			// buttonNewBatch
			// 
			this.buttonNewBatch.BackColor = System.Drawing.SystemColors.Control;
			this.buttonNewBatch.DialogResult = System.Windows.Forms.DialogResult.Yes;
			resources.ApplyResources(this.buttonNewBatch, "buttonNewBatch");
			this.buttonNewBatch.ImageList = this.imageList;
			this.buttonNewBatch.Name = "buttonNewBatch";
			this.buttonNewBatch.UseVisualStyleBackColor = false;
			// 
			// linkLabel1
			// 
			resources.ApplyResources(this.linkLabel1, "linkLabel1");
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.TabStop = true;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = false;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = false;
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.BackColor = System.Drawing.SystemColors.Control;
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.UseVisualStyleBackColor = false;
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// checkBoxShowOnStatup
			// 
			resources.ApplyResources(this.checkBoxShowOnStatup, "checkBoxShowOnStatup");
			this.checkBoxShowOnStatup.Checked = true;
			this.checkBoxShowOnStatup.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxShowOnStatup.Name = "checkBoxShowOnStatup";
			// 
			// BatchStartupForm
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.checkBoxShowOnStatup);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchStartupForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.BatchStartupForm_Load);
			this.panelMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region " Events "

		//*****************************
		//Method Name:	BatchStartupForm_Load
		//Inputs:      sender, e -- the sender of the event and the arguments
		//Outputs:      None.
		//Description:	Handles the Load event on the form. Populates the file list and
		//              disables the OK button.
		//*****************************
		private void BatchStartupForm_Load(object sender, EventArgs e)
		{
			try
			{
				//get values to pre-populate the 'Recent Batch Files' with.
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				// The value holds full paths joined by '|'. CreateSubKey opens the key or creates
				// it, so a first run just reads null here.
				string regValue = (string) regKey.GetValue("RecentFiles");
				regKey.Close();
				listViewRecent.Items.Clear();
				if (regValue != null && regValue.Length>0)
				{
					string[] parms = regValue.Split(new Char[]{'|'});
					foreach (string pms in parms)
					{
						// Paths that no longer exist are hidden from the list but stay stored
						// until UpdateRecent rewrites the value.
						if (File.Exists(pms))
						{
							ListViewItem index =new ListViewItem(Path.GetFileName(pms));
							index.SubItems.Add(Path.GetDirectoryName(pms));
							listViewRecent.Items.Add(index);
						}
					}
				}
				// OK stays disabled until a recent file is selected.
				buttonOK.Enabled = false;
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "BatchStartupForm_Load()", null, ex);
			}
		}
		#endregion

		#region " Public properties and methods "
		//*****************************
		//Method Name:	UpdateRecent
		//Inputs:		pTouchedFile - the file that has been acceced
		//Outputs:      None.
		//Description:	add a file to the list of recenty accessed batch files
		//*****************************
		public void UpdateRecent(string pTouchedFile)
		{
			try
			{
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				string regValue = (string) regKey.GetValue("RecentFiles");

				ArrayList aryList =new ArrayList(4);
				// The touched file always goes first, followed by at most five earlier entries, so
				// six are stored at most.
				aryList.Add(pTouchedFile);
                
				if (regValue != null && regValue.Length>0)
				{
					int ind = 0;
					string[] parms = regValue.Split(new Char[]{'|'});
					foreach (string pms in parms)
					{
						// The comparison is exact and case-sensitive, so the same path in a
						// different case is kept as a separate entry.
						if (pTouchedFile!=pms)
						{
							ind++;
							aryList.Add(pms);
							// Example: stored "a|b|c|d|e|f|g" and touching "c" gives
							// "c|a|b|d|e|f".
							if (ind>=5)
							{
								break;
							}
						}
					}
				}
				StringBuilder values = new StringBuilder();
				foreach (string st in aryList)
				{
					values.Append(st);
					values.Append('|');
				}
				if (values.Length>0)
				{
					// Drops the trailing '|' so the value splits back into exactly the stored
					// paths.
					values.Length--;
				}
				
				regKey.SetValue("RecentFiles", values.ToString());
				regKey.Close();
			}//try
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "UpdateRecent()", null, ex);
			}
		}

		/// <summary>
		/// gets which file has been selected
		/// </summary>
		public string SelectedFileName
		{
			get
			{
				string retVal = "";
				if (listViewRecent.SelectedItems.Count>0)
				{
					// Rebuilds the full path from the directory column and the name column.
					// Returns "" when nothing is selected.
					retVal = listViewRecent.SelectedItems[0].SubItems[1].Text + "\\" +  listViewRecent.SelectedItems[0].SubItems[0].Text;
				}
				return retVal;
			}
		}

		/// <summary>
		/// gets the setting for show at startup
		/// </summary>
		public bool ShowOnStartup
		{
			get
			{
				return checkBoxShowOnStatup.Checked;
			}
		}
		#endregion


		//*****************************
		//Method Name:	listViewRecent_SelectedIndexChanged
		//Inputs:		sender, e - the seander of the method and its arguments
		//Outputs:      None.
		//Description:	Handles the selected index changed event.
		//*****************************
		private void listViewRecent_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Enables OK while a file is selected; a later deselection disables it again.
			buttonOK.Enabled = listViewRecent.SelectedItems.Count > 0;
		}

		//*****************************
		//Method Name:	listViewRecent_DoubleClick
		//Inputs:		sender, e - the seander of the event and the arguments.  
		//Outputs:      None.
		//Description:	Handles the double click event.
		//*****************************
		private void listViewRecent_DoubleClick(object sender, System.EventArgs e)
		{
			if (listViewRecent.SelectedItems.Count>0)
			{
				// Setting DialogResult closes the modal dialog just as the OK button would.
				this.DialogResult = DialogResult.OK;
			}
		}

		//*****************************
		//Method Name:	buttonHelp_Click
		//Inputs:		sender, e -the sender of the event and the arguments. 
		//Outputs:      None.
		//Description:	Handles the click event.
		//*****************************
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
            PushbuttonPub.ShowHelp(this, 410); // help topic 410, as BatchOptionsForm (411) and BatchBookmarksForm (425) show theirs
		}

		//*****************************
		//Method Name:	linkLabel1_LinkClicked
		//Inputs:		sender, e - the sender and the arguments.
		//Outputs:      None.
		//Description:	clears the list of recently-accessed files
		//*****************************
		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				// An absent value is ignored, so the key is still closed and the list cleared.
				regKey.DeleteValue("RecentFiles", false);
				regKey.Close();
				listViewRecent.Items.Clear();
				buttonOK.Enabled = false;
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "BatchStartupForm_Load()", null, ex);
			}
		}
	}
}
