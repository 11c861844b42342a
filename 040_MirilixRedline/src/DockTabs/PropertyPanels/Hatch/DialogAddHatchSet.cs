/*
 * Collects the settings for adding a hatch set: either a new set file to create or an existing
 * file to open, with its location shown relative to, or absolute from, a start path. The mode
 * radio buttons enable the title box and reset the location. While the user has not picked a path
 * with the save dialog, each title edit derives a ".bhx" file name in the browse directory. When
 * OK is clicked, the location and title are checked and the user must confirm overwriting an
 * existing file; callers then read New, FileName, Title and FullPath.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Mirilix.Framework.Dialogs;
using Mirilix.Core.Localization;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;

namespace Mirilix.Redline.DockTabs.PropertyPanels.Hatch
{
	using Redline = Mirilix.Framework.Redline;
	using Revu = Mirilix.Windows.Revu;

	public class DialogAddHatchSet : Dialog
	{
		#region Private Fields

		private string _strStartFilePath;
		private string _strBrowseDirPath;
		/// <summary>
		/// Set true after a path is picked with the save dialog; while false, title edits rewrite
		/// the file name. Switching to the new mode resets it.
		/// </summary>
		private bool _bUserChangedPath;
		private string _strFileName;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.GroupBox groupBoxType;
		private System.Windows.Forms.RadioButton radioButtonExisting;
		private System.Windows.Forms.RadioButton radioButtonNew;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.Label labelLocation;
		private System.Windows.Forms.GroupBox groupBoxLocation;
		private System.Windows.Forms.TextBox textBoxLocation;
		private System.Windows.Forms.CheckBox checkBoxRelativePath;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

		#endregion

		#region Constructor

		public DialogAddHatchSet( string pProfilePath )
		{
			InitializeComponent();

			_strStartFilePath	= pProfilePath;
			// Directory that title-derived file names are placed in; starts at the start path and
			// follows the last save-dialog pick.
			_strBrowseDirPath	= pProfilePath;
			_bUserChangedPath	= false;
			_strFileName		= null;

			// The designer already checks this button, so setting it again raises no
			// CheckedChanged; the explicit call applies the initial mode state.
			radioButtonNew.Checked = true;
			OnModeTypeChanged();
		}

		#endregion

		#region UI Processing

		private void OnModeTypeChanged()
		{
			_strBrowseDirPath = _strStartFilePath;
			if ( radioButtonNew.Checked )
			{
				// Until a title is typed, the new mode shows the start path itself as the
				// location.
				CurrentFileName = GetUIPath( _strStartFilePath );
				_bUserChangedPath = false;
			}
			else
			{
				CurrentFileName = "";
			}
			textBoxTitle.Enabled = radioButtonNew.Checked;
			if ( !textBoxTitle.Enabled )
			{
				textBoxTitle.Text = "";
			}
		}

		/// <summary>
		/// Holds the path in its displayed form, relative or full, and mirrors it into the
		/// read-only location box.
		/// </summary>
		private string CurrentFileName
		{
			get { return _strFileName; }
			set
			{
				_strFileName = value;
				if ( _strFileName != null && _strFileName.Length > 0 )
				{
					textBoxLocation.Text = GetTrimmedPath( _strFileName );
				}
				else
				{
					textBoxLocation.Text = "";
				}
			}
		}

		private void OnPathButtonClick( object sender, EventArgs e )
		{
			string filename = CurrentFileName;
			if ( radioButtonNew.Checked ) // createSet
			{
				// An empty name opens the dialog in the preference location; otherwise the current
				// file is preselected by its full path.
				if ( filename.Length == 0 )
				{
					saveFileDialog.InitialDirectory = PreferenceCan.PREFERENCE_LOCATION_PATH;
				}
				else
				{
					saveFileDialog.FileName = FullPath;
				}
				if ( saveFileDialog.ShowDialog( this ) == DialogResult.OK )
				{
					_strBrowseDirPath = System.IO.Path.GetDirectoryName( saveFileDialog.FileName );
					CurrentFileName = GetUIPath( saveFileDialog.FileName );
					// Fills an empty title from the picked file, e.g. "C:\Sets\Brick.bhx" gives
					// "Brick".
					if ( textBoxTitle.Text.Length == 0 )
					{
						textBoxTitle.Text = System.IO.Path.GetFileNameWithoutExtension( FullPath );
					}

					_bUserChangedPath = true;
				}
			}
			else
			{
				if ( filename.Length == 0 )
				{
					openFileDialog.InitialDirectory = PreferenceCan.PREFERENCE_LOCATION_PATH;
				}
				else
				{
					openFileDialog.FileName = FullPath;
				}
				if ( openFileDialog.ShowDialog( this ) == DialogResult.OK )
				{
					CurrentFileName = GetUIPath( openFileDialog.FileName );
				}
			}
		}

		private string GetUIPath( string pPath )
		{
			if ( checkBoxRelativePath.Checked )
			{
				// Both branches resolve against the start path, so toggling the checkbox only
				// changes how the same file is written.
				return Win32Util.GetRelativePath( _strStartFilePath, pPath );
			}
			else
			{
				return Win32Util.GetFullPath( _strStartFilePath, pPath );
			}
		}

		private string GetTrimmedPath( string pPath )
		{
			if ( checkBoxRelativePath.Checked )
			{
				return pPath;
			}
			// Absolute paths are shortened with ellipses to fit the text box; relative ones are
			// shown unchanged.
			return FormsUtil.PathEllipsesString( pPath, textBoxLocation, Redline.BaseScaleX, 0 );
		}

		private void OnRadioButtonNew_CheckedChanged( object sender, EventArgs e )
		{
			OnModeTypeChanged();
		}

		private void OnButtonOK_Click( object sender, EventArgs e )
		{
			if ( CurrentFileName == null || CurrentFileName == "" )
			{
				// Clearing the result keeps the dialog open so the user can correct the input.
				DialogResult = DialogResult.None;
				Redline.Core.DoErrorMessage( CoreLoc.Translated.StrNoHatchSetFileLocationSelected );
				return;
			}
			if ( radioButtonNew.Checked && textBoxTitle.Text == "" )
			{
				DialogResult = DialogResult.None;
				Redline.Core.DoErrorMessage( CoreLoc.Translated.StrNoHatchSetTitleSelected );
				return;
			}
			string fullpath = FullPath;
			if ( radioButtonNew.Checked && System.IO.File.Exists( fullpath ) )
			{
				DialogQuestion question = new DialogQuestion();
				question.SetupQuestion( CoreLoc.Translated.StrOverwriteHatchSet, string.Format( CoreLoc.Translated.StrAreYouSureYouWantToOverwriteExistingHatchSet, System.IO.Path.GetFileName( fullpath ) ), DialogQuestion.DialogQuestionEnum.Yes_No );
				if ( question.ShowDialog( Redline.Core.ParentWindow ) != DialogResult.Yes )
				{
					DialogResult = DialogResult.None;
					return;
				}
				// After the overwrite is confirmed, a set already loaded from this path is passed
				// to ReloadHatchSet.
				HatchSet oExistingSet = Revu.Application.HatchSetManager.FindHatchSetByPath( fullpath );
				if ( oExistingSet != null )
				{
					Revu.Application.HatchSetManager.ReloadHatchSet( oExistingSet );
				}
			}
		}

		public bool New
		{
			get { return radioButtonNew.Checked; }
		}

		public string FileName
		{
			get { return CurrentFileName; }
		}

		public string Title
		{
			get { return textBoxTitle.Text; }
		}

		public string FullPath
		{
			// Resolved against the start path, so it gives the full path in both relative and
			// absolute display modes.
			get { return Win32Util.GetFullPath( _strStartFilePath, CurrentFileName ); }
		}

		private void OnAbsoluteRelative_CheckedChanged( object sender, EventArgs e )
		{
			if ( CurrentFileName != null && CurrentFileName.Length > 0 )
			{
				// Rewrites the current name in the newly chosen relative or absolute form.
				CurrentFileName = GetUIPath( CurrentFileName );
			}
		}

		private void OnTextBoxTitle_TextChanged( object sender, EventArgs e )
		{
			if ( !_bUserChangedPath && radioButtonNew.Checked )
			{
				if ( textBoxTitle.Text == "" )
				{
					// Clearing the title returns the location to the start path.
					CurrentFileName = GetUIPath( _strStartFilePath );
				}
				else
				{
					string title = textBoxTitle.Text;
					char[] aInvalidChars = System.IO.Path.GetInvalidFileNameChars();
					int iPos = -1;
					// Removes invalid file-name characters one at a time, e.g. "Brick|Red" becomes
					// "BrickRed.bhx" in the browse directory.
					while ( ( iPos = title.IndexOfAny( aInvalidChars ) ) >= 0 )
					{
						title = title.Remove( iPos, 1 );
					}
					string fullpath = System.IO.Path.Combine( _strBrowseDirPath, title + ".bhx" );
					CurrentFileName = GetUIPath( fullpath );
				}
			}
		}

		#endregion

		#region Designer

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the controls from the form's resources and wires the event handlers, with layout
		/// suspended until all controls are added.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DialogAddHatchSet ) );
			this.labelTitle = new System.Windows.Forms.Label();
			this.groupBoxType = new System.Windows.Forms.GroupBox();
			this.radioButtonExisting = new System.Windows.Forms.RadioButton();
			this.radioButtonNew = new System.Windows.Forms.RadioButton();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelLocation = new System.Windows.Forms.Label();
			this.groupBoxLocation = new System.Windows.Forms.GroupBox();
			this.checkBoxRelativePath = new System.Windows.Forms.CheckBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxLocation = new System.Windows.Forms.TextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.groupBoxType.SuspendLayout();
			this.groupBoxLocation.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources( this.buttonOK, "buttonOK" );
			this.buttonOK.Click += new System.EventHandler( this.OnButtonOK_Click );
			// 
			// buttonCancel
			// 
			resources.ApplyResources( this.buttonCancel, "buttonCancel" );
			// 
			// labelTitle
			// 
			resources.ApplyResources( this.labelTitle, "labelTitle" );
			this.labelTitle.Name = "labelTitle";
			// 
			// groupBoxType
			// 
			resources.ApplyResources( this.groupBoxType, "groupBoxType" );
			this.groupBoxType.Controls.Add( this.radioButtonExisting );
			this.groupBoxType.Controls.Add( this.radioButtonNew );
			this.groupBoxType.Name = "groupBoxType";
			this.groupBoxType.TabStop = false;
			// 
			// radioButtonExisting
			// 
			resources.ApplyResources( this.radioButtonExisting, "radioButtonExisting" );
			this.radioButtonExisting.Name = "radioButtonExisting";
			this.radioButtonExisting.UseVisualStyleBackColor = true;
			// 
			// radioButtonNew
			// 
			resources.ApplyResources( this.radioButtonNew, "radioButtonNew" );
			this.radioButtonNew.Checked = true;
			this.radioButtonNew.Name = "radioButtonNew";
			this.radioButtonNew.TabStop = true;
			this.radioButtonNew.UseVisualStyleBackColor = true;
			this.radioButtonNew.CheckedChanged += new System.EventHandler( this.OnRadioButtonNew_CheckedChanged );
			// 
			// textBoxTitle
			// 
			resources.ApplyResources( this.textBoxTitle, "textBoxTitle" );
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.TextChanged += new System.EventHandler( this.OnTextBoxTitle_TextChanged );
			// 
			// labelLocation
			// 
			resources.ApplyResources( this.labelLocation, "labelLocation" );
			this.labelLocation.Name = "labelLocation";
			// 
			// groupBoxLocation
			// 
			resources.ApplyResources( this.groupBoxLocation, "groupBoxLocation" );
			this.groupBoxLocation.Controls.Add( this.checkBoxRelativePath );
			this.groupBoxLocation.Controls.Add( this.buttonBrowse );
			this.groupBoxLocation.Controls.Add( this.labelTitle );
			this.groupBoxLocation.Controls.Add( this.textBoxTitle );
			this.groupBoxLocation.Controls.Add( this.labelLocation );
			this.groupBoxLocation.Controls.Add( this.textBoxLocation );
			this.groupBoxLocation.Name = "groupBoxLocation";
			this.groupBoxLocation.TabStop = false;
			// 
			// checkBoxRelativePath
			// 
			resources.ApplyResources( this.checkBoxRelativePath, "checkBoxRelativePath" );
			this.checkBoxRelativePath.Name = "checkBoxRelativePath";
			this.checkBoxRelativePath.UseVisualStyleBackColor = true;
			this.checkBoxRelativePath.CheckedChanged += new System.EventHandler( this.OnAbsoluteRelative_CheckedChanged );
			// 
			// buttonBrowse
			// 
			resources.ApplyResources( this.buttonBrowse, "buttonBrowse" );
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new System.EventHandler( this.OnPathButtonClick );
			// 
			// textBoxLocation
			// 
			resources.ApplyResources( this.textBoxLocation, "textBoxLocation" );
			this.textBoxLocation.Name = "textBoxLocation";
			this.textBoxLocation.ReadOnly = true;
			// 
			// openFileDialog
			// 
			resources.ApplyResources( this.openFileDialog, "openFileDialog" );
			this.openFileDialog.RestoreDirectory = true;
			this.openFileDialog.SupportMultiDottedExtensions = true;
			// 
			// saveFileDialog
			// 
			resources.ApplyResources( this.saveFileDialog, "saveFileDialog" );
			this.saveFileDialog.RestoreDirectory = true;
			this.saveFileDialog.SupportMultiDottedExtensions = true;
			// 
			// DialogAddHatchSet
			// 
			resources.ApplyResources( this, "$this" );
			this.Controls.Add( this.groupBoxType );
			this.Controls.Add( this.groupBoxLocation );
			this.Name = "DialogAddHatchSet";
			this.Controls.SetChildIndex( this.buttonOK, 0 );
			this.Controls.SetChildIndex( this.buttonCancel, 0 );
			this.Controls.SetChildIndex( this.groupBoxLocation, 0 );
			this.Controls.SetChildIndex( this.groupBoxType, 0 );
			this.groupBoxType.ResumeLayout( false );
			this.groupBoxType.PerformLayout();
			this.groupBoxLocation.ResumeLayout( false );
			this.groupBoxLocation.PerformLayout();
			this.ResumeLayout( false );
		}

		#endregion
	}
}
