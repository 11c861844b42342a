/*
 * Lets the user pick a tool set file, either a new one to create or an existing one, and hands
 * back the choice through New, FileName, FullPath, Title and Display. For a new set, the typed
 * title becomes a .btx file name in mLocationBase until the user picks a file with Browse; after
 * that, title edits no longer move the location. The location is stored either relative to the
 * profile path or as a full path, following the relative-path box, while FullPath always resolves
 * it to a full path. Clicking OK keeps the dialog open on missing input or a declined overwrite.
 */
using System;
using System.IO;

using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Support.Preferences;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Tabs;

namespace Mirilix.Redline.Dialogs.Preferences
{
	using Redline = Mirilix.Framework.Redline;

	public class DialogAddToolSet : Dialog
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogAddToolSet));
			this.radioButtonNew = new System.Windows.Forms.RadioButton();
			this.radioButtonExisting = new System.Windows.Forms.RadioButton();
			this.textBoxLocation = new System.Windows.Forms.TextBox();
			this.labelLocation = new System.Windows.Forms.Label();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.checkBoxDisplay = new System.Windows.Forms.CheckBox();
			this.groupBoxType = new System.Windows.Forms.GroupBox();
			this.groupBoxLocation = new System.Windows.Forms.GroupBox();
			this.checkBoxRelativePath = new System.Windows.Forms.CheckBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.groupBoxType.SuspendLayout();
			this.groupBoxLocation.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// radioButtonNew
			// 
			resources.ApplyResources(this.radioButtonNew, "radioButtonNew");
			this.radioButtonNew.Checked = true;
			this.radioButtonNew.Name = "radioButtonNew";
			this.radioButtonNew.TabStop = true;
			this.radioButtonNew.UseVisualStyleBackColor = true;
			this.radioButtonNew.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
			// 
			// radioButtonExisting
			// 
			resources.ApplyResources(this.radioButtonExisting, "radioButtonExisting");
			this.radioButtonExisting.Name = "radioButtonExisting";
			this.radioButtonExisting.UseVisualStyleBackColor = true;
			// 
			// textBoxLocation
			// 
			resources.ApplyResources(this.textBoxLocation, "textBoxLocation");
			this.textBoxLocation.Name = "textBoxLocation";
			this.textBoxLocation.ReadOnly = true;
			// 
			// labelLocation
			// 
			resources.ApplyResources(this.labelLocation, "labelLocation");
			this.labelLocation.Name = "labelLocation";
			// 
			// buttonBrowse
			// 
			resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// checkBoxDisplay
			// 
			resources.ApplyResources(this.checkBoxDisplay, "checkBoxDisplay");
			this.checkBoxDisplay.Checked = true;
			this.checkBoxDisplay.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxDisplay.Name = "checkBoxDisplay";
			this.checkBoxDisplay.UseVisualStyleBackColor = true;
			// 
			// groupBoxType
			// 
			resources.ApplyResources(this.groupBoxType, "groupBoxType");
			this.groupBoxType.Controls.Add(this.radioButtonExisting);
			this.groupBoxType.Controls.Add(this.radioButtonNew);
			this.groupBoxType.Name = "groupBoxType";
			this.groupBoxType.TabStop = false;
			// 
			// groupBoxLocation
			// 
			resources.ApplyResources(this.groupBoxLocation, "groupBoxLocation");
			this.groupBoxLocation.Controls.Add(this.checkBoxRelativePath);
			this.groupBoxLocation.Controls.Add(this.labelTitle);
			this.groupBoxLocation.Controls.Add(this.textBoxTitle);
			this.groupBoxLocation.Controls.Add(this.labelLocation);
			this.groupBoxLocation.Controls.Add(this.buttonBrowse);
			this.groupBoxLocation.Controls.Add(this.checkBoxDisplay);
			this.groupBoxLocation.Controls.Add(this.textBoxLocation);
			this.groupBoxLocation.Name = "groupBoxLocation";
			this.groupBoxLocation.TabStop = false;
			// 
			// checkBoxRelativePath
			// 
			resources.ApplyResources(this.checkBoxRelativePath, "checkBoxRelativePath");
			this.checkBoxRelativePath.Name = "checkBoxRelativePath";
			this.checkBoxRelativePath.UseVisualStyleBackColor = true;
			this.checkBoxRelativePath.CheckedChanged += new System.EventHandler(this.checkBoxRelativePath_CheckedChanged);
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// textBoxTitle
			// 
			resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.TextChanged += new System.EventHandler(this.textBoxTitle_TextChanged);
			// 
			// openFileDialog
			// 
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			this.openFileDialog.RestoreDirectory = true;
			this.openFileDialog.SupportMultiDottedExtensions = true;
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.RestoreDirectory = true;
			this.saveFileDialog.SupportMultiDottedExtensions = true;
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// DialogAddToolSet
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxType);
			this.Controls.Add(this.groupBoxLocation);
			this.Name = "DialogAddToolSet";
			this.Controls.SetChildIndex(this.groupBoxLocation, 0);
			this.Controls.SetChildIndex(this.groupBoxType, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxType.ResumeLayout(false);
			this.groupBoxType.PerformLayout();
			this.groupBoxLocation.ResumeLayout(false);
			this.groupBoxLocation.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		
		#region Data members ////////////////////////////////////////////////////////////////////////////////////////////////
		//UI, Actions
		private System.Windows.Forms.RadioButton radioButtonNew;
		private System.Windows.Forms.RadioButton radioButtonExisting;
		private System.Windows.Forms.TextBox textBoxLocation;
		private System.Windows.Forms.Label labelLocation;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.CheckBox checkBoxDisplay;
		private System.Windows.Forms.GroupBox groupBoxType;
		private System.Windows.Forms.GroupBox groupBoxLocation;

		//Dialogs
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.CheckBox checkBoxRelativePath;

		//Pref info
		private string mProfilePath;
		/// <summary>
		/// Titles are turned into file names in this folder. It starts as the profile path
		/// and becomes the folder of the file last browsed for a new set.
		/// </summary>
		private string mLocationBase;
		/// <summary>
		/// Set once a file is picked with Browse for a new set; while true, typing a title no
		/// longer rewrites the location. Reapplying the radio buttons with New checked clears it.
		/// </summary>
		private bool mUserEdited;
		/// <summary>
		/// Chosen location in the form TransformedPath produced, relative to mProfilePath or full;
		/// null or empty means nothing is chosen, which OK rejects. Set it only through
		/// FileLocation so the text box stays in step.
		/// </summary>
		private string mFileLocation;
		#endregion  //Data members ///////////////////////////////////////////////////////////////////////////////////////////

		#region Constructor /////////////////////////////////////////////////////////////////////////////////////////////////
		public DialogAddToolSet(string pProfilePath) : base()
		{
			InitializeComponent();

			mProfilePath = pProfilePath;
			mLocationBase = pProfilePath;

			mUserEdited = false;
			mFileLocation = null;
			radioButtonNew.Checked = true;
			// radioButtonNew is already checked by the designer, so assigning true raises no
			// CheckedChanged; the handler is called directly to set the starting location and
			// title state.
			radioButton_CheckedChanged();
		}
		#endregion  //Constructor /////////////////////////////////////////////////////////////////////////////////////////

		#region Internal operations /////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Hooked only to radioButtonNew, but that button raises CheckedChanged both when it gains
		/// and when it loses the check, so switching either way lands here. Any folder picked by an
		/// earlier browse is dropped, and a new set points at the profile folder itself until a
		/// title is typed.
		/// </summary>
		private void radioButton_CheckedChanged()
		{
			mLocationBase = mProfilePath;

			if(radioButtonNew.Checked)
			{
				FileLocation = TransformedPath(mProfilePath);
				mUserEdited = false;				
			}
			else
			{
				FileLocation = "";
			}

			textBoxTitle.Enabled = radioButtonNew.Checked;

			if(!textBoxTitle.Enabled)
			{
				// Clearing the title raises textBoxTitle_TextChanged, which does nothing here
				// because New is unchecked.
				textBoxTitle.Text = "";
			}
		}

		private string FileLocation
		{
			get { return mFileLocation; }
			set
			{
				mFileLocation = value; 
				if(mFileLocation != null && mFileLocation.Length > 0)
				{
					// FixText may shorten only the displayed text; mFileLocation keeps the whole
					// path, so read the location from FileLocation, never from textBoxLocation.
					textBoxLocation.Text = FixText(mFileLocation);
				}
				else
				{
					textBoxLocation.Text = "";
				}
			}
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			string sCurPath = FileLocation;
			
			if(radioButtonNew.Checked)
			{
				if(sCurPath.Length == 0)
				{
					saveFileDialog.InitialDirectory = Mirilix.Windows.Revu.Application.ConfigurationPath;
				}
				else
				{
					// Preselects the current location resolved to a full path, which right after
					// switching to New is the profile folder.
					saveFileDialog.FileName = FullPath;
				}
			
				if(saveFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					// Titles typed afterwards become file names in the folder of the picked file.
					mLocationBase = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);
					FileLocation = TransformedPath(saveFileDialog.FileName);
					// mUserEdited is still false here unless an earlier browse set it, so filling
					// the title runs textBoxTitle_TextChanged, which rebuilds the location as
					// folder plus title plus .btx. For example, picking Draw.btx with an empty
					// title gives the title Draw and the same path again, while a file with
					// another extension ends up as its name plus .btx.
					if(textBoxTitle.Text.Length == 0)
					{
						textBoxTitle.Text = System.IO.Path.GetFileNameWithoutExtension(FullPath);
					}

					mUserEdited = true;
				}
			}
			else
			{
				if(sCurPath.Length == 0)
				{
					openFileDialog.InitialDirectory = Mirilix.Windows.Revu.Application.ConfigurationPath;
				}
				else
				{
					openFileDialog.FileName = FullPath;
				}
			
				if(openFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					FileLocation = TransformedPath(openFileDialog.FileName);
				}
			}
		}

		/// <summary>
		/// When the relative box is checked, the path is stored relative to mProfilePath; otherwise
		/// it is stored as a full path resolved against mProfilePath. FullPath and
		/// checkBoxRelativePath_CheckedChanged rely on this same anchor.
		/// </summary>
		private string TransformedPath(string pPath)
		{
			if(checkBoxRelativePath.Checked)
			{
				return Win32Util.GetRelativePath(mProfilePath, pPath);
			}

			return Win32Util.GetFullPath(mProfilePath, pPath);
		}

		/// <summary>
		/// Relative paths are shown whole; full paths are shortened with an ellipsis to fit the
		/// width of textBoxLocation at the current scale.
		/// </summary>
		private string FixText(string pText)
		{
			if(checkBoxRelativePath.Checked)
			{
				return pText;
			}

			return FormsUtil.PathEllipsesString(pText, textBoxLocation, Redline.BaseScaleX, 0);
		}

		private void radioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			radioButton_CheckedChanged();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if(FileLocation == null || FileLocation == "")
			{
				// Setting DialogResult back to None keeps the dialog open after the OK click so
				// the input can be corrected.
				DialogResult = DialogResult.None;
				Redline.Core.DoErrorMessage(Properties.Resources.ErrorNoToolSetSelected());
				return;
			}
			
			if(radioButtonNew.Checked && textBoxTitle.Text == "")
			{
				DialogResult = DialogResult.None;
				Redline.Core.DoErrorMessage(Properties.Resources.ErrorNoToolSetTitleSelected());
				return;
			}

			string sFullPath = this.FullPath;
			// Only a new set can overwrite a file, so the existence check applies only when New is
			// checked.
			if(radioButtonNew.Checked && File.Exists(sFullPath))
			{
				DialogQuestion oDlg = new DialogQuestion();
				oDlg.SetupQuestion(Properties.Resources.Question(), String.Format(Properties.Resources.ConfirmToolSetReplace(),
					System.IO.Path.GetFileName(sFullPath)), DialogQuestion.DialogQuestionEnum.Yes_No);
				if(oDlg.ShowDialog(Redline.Core.ParentWindow) != DialogResult.Yes)
				{
					DialogResult = DialogResult.None;
					return;
				}

				// Once the user agrees to replace the file, any Tool Chest view already showing
				// that path is removed from the tool chest.
				DockTabToolChest oDockTabToolChest = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
				Mirilix.Windows.Tabs.ToolChest.ToolChestView oToolChestView = oDockTabToolChest.FindToolChestViewByPath(sFullPath, false);
				if(oToolChestView != null)
				{
					oDockTabToolChest.RemoveToolChestViewToolSet(oToolChestView);
				}
			}
		}

		#endregion  //Internal operations //////////////////////////////////////////////////////////////////////////////////

		#region Properties //////////////////////////////////////////////////////////////////////////////////////////////////
		public bool New
		{
			get { return radioButtonNew.Checked; }
		}

		/// <summary>
		/// Returns the stored form, which may be relative to the profile path; use FullPath for a
		/// path that can be opened.
		/// </summary>
		public string FileName
		{
			get { return FileLocation; }
		}
		
		public string Title
		{
			get { return textBoxTitle.Text; }
		}

		public bool Display
		{
			get { return checkBoxDisplay.Checked; }
		}

		public string FullPath
		{
			get { return Win32Util.GetFullPath(mProfilePath, FileLocation); }
		}
		#endregion  //Properties //////////////////////////////////////////////////////////////////////////////////////////

		#region Event handlers - User /////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Re-expresses the current location in the newly chosen form, so toggling the box converts
		/// between relative and full paths; an unset location is left alone.
		/// </summary>
		private void checkBoxRelativePath_CheckedChanged(object sender, EventArgs e)
		{
			if(mFileLocation != null && mFileLocation.Length > 0)
			{
				FileLocation = TransformedPath(mFileLocation);
			}
		}
		private void textBoxTitle_TextChanged(object sender, EventArgs e)
		{
			// Runs only for a new set that has not been browsed for; clearing the title points the
			// location back at the profile folder.
			if(!mUserEdited && radioButtonNew.Checked)
			{
				if(textBoxTitle.Text == "")
				{
					FileLocation = TransformedPath(mProfilePath);
				}
				else
				{
					string sName = textBoxTitle.Text;
					char[] pInvalidChars = System.IO.Path.GetInvalidFileNameChars();
					// Each pass removes the first character not allowed in a file name until none
					// remain; for example, the title A/B:C becomes ABC and the location becomes
					// ABC.btx in mLocationBase.
					for(int nIndex = -1; (nIndex = sName.IndexOfAny(pInvalidChars)) >= 0; sName = sName.Remove(nIndex, 1));
					
					string sPath = System.IO.Path.Combine(mLocationBase, sName + ".btx");
					FileLocation = TransformedPath(sPath);
				}
			}
		}
		#endregion  //Event handlers - User /////////////////////////////////////////////////////////////////////////////
	}
}
