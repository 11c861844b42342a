/*
 * Lets the user manage the page setups held by the document's PageSetup object: choose the folder
 * of global setups, add, delete and reorder global entries, and pick the default. The list box
 * always starts with two fixed entries, Native and Custom, followed by global entries whose Index
 * equals list position minus 2. Every handler that changes the list keeps that rule. List edits
 * stay in the list box until OK, where buttonOK_Click compares the list with the loaded names,
 * passes additions, removals and indexes to m_oPageSetup and saves. Setting a default, deleting
 * the default or changing the folder writes to m_oPageSetup at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Utilities.UI;

using Mirilix.Plugin.Localization;

namespace SelviDex.GUI
{
	public class PageSetupManagementForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Prefix for log messages; each handler appends its own method name, for example
		/// "SelviDex.GUI.PageSetupManagementForm.LoadPageSetups()".
		/// </summary>
		private const string CLASS_NAME = "SelviDex.GUI.PageSetupManagementForm.";
		private System.Windows.Forms.GroupBox groupBoxLocation;
		private System.Windows.Forms.GroupBox groupBoxPageSetups;
		private System.Windows.Forms.TextBox textBoxPath;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Label labelPath;
		private System.Windows.Forms.ListBox listBoxPageSetups;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonSetDefault;
		private System.Windows.Forms.Label labelCurrentDefault;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Label labelInfo;
		private Mirilix.Core.Utilities.UI.BBFolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Panel panelListBox;
		private System.Windows.Forms.ToolStrip toolBarListBox;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ToolStripButton toolBarButtonUp;
		private System.Windows.Forms.ToolStripButton toolBarButtonDown;

		private System.ComponentModel.IContainer components = null;

		private ANativeDoc m_oNativeDoc = null;

		/// <summary>
		/// Taken from m_oNativeDoc once in the constructor; every read and write of page setups in
		/// this form goes through it.
		/// </summary>
		private APageSetup m_oPageSetup = null;

		public PageSetupManagementForm( ANativeDoc pNativeDoc)
		{
			m_oNativeDoc = pNativeDoc;

			m_oPageSetup = m_oNativeDoc.PageSetup;

			//
			// Required for Win32 Form Designer support
			//
			InitializeComponent();

			// Must follow InitializeComponent, which creates the controls it sets.
			LocalizeTextContent();

			textBoxPath.Text = m_oPageSetup.ConfigFolder;

			// Runs after localization, so the default label text written here replaces the
			// localized placeholder.
			LoadPageSetups();
		}

		/// <summary>
		/// Rebuilds the list from scratch. Native and Custom go at positions 0 and 1 with Index -1,
		/// then each global name from the current folder goes in with Index i, so position = Index
		/// + 2. Any exception is logged, and the list keeps whatever was added before it.
		/// </summary>
		private void LoadPageSetups()
		{
			try
			{
				listBoxPageSetups.Items.Clear();

				string appName = "";
				try
				{
					// AppName is cut at its first dot, so "Foo.Bar" gives " (Foo)"; if the lookup
					// throws, the suffix stays empty and the entry reads just "Native".
					appName = " (" + m_oNativeDoc.Plugin.GlobalConversionSettings.AppName.Split('.')[0] + ")";
				}
				catch (Exception) { }

				string nativeName = "Native" + appName;
				listBoxPageSetups.Items.Add( new PageSetupListItem( pbPageSetupTypeEnu.pbNativePageSetup, nativeName, -1, false));
				listBoxPageSetups.Items.Add( new PageSetupListItem( pbPageSetupTypeEnu.pbCustomPageSetup, "Custom", -1, false));

				m_oPageSetup.LoadGlobalPageSetups( m_oNativeDoc);

				for( int i=0; i<m_oPageSetup.GlobalPageSetupNames.Length; i++)
					listBoxPageSetups.Items.Add( new PageSetupListItem( pbPageSetupTypeEnu.pbGlobalPageSetup, m_oPageSetup.GlobalPageSetupNames[i], i, false));

				UpdateDefaultLabel( m_oPageSetup.DefaultPageSetup);
			}
			catch( Exception e)
			{
				PushbuttonPub.log.Err( CLASS_NAME + "LoadPageSetups()", null, e);
			}
		}

		private void UpdateDefaultLabel( string pName)
		{
			// Shows "<localized Default>: <localized name>". Callers pass the plain "Native" for
			// the native entry, not its suffixed list text.
			this.labelCurrentDefault.Text = 
				String.Format( "{0}: {1}", Utilities.GetLocalizedKeyword( "Default"), 
											Utilities.GetLocalizedKeyword( pName));
		}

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSetupManagementForm));
			this.groupBoxLocation = new System.Windows.Forms.GroupBox();
			this.labelPath = new System.Windows.Forms.Label();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxPath = new System.Windows.Forms.TextBox();
			this.groupBoxPageSetups = new System.Windows.Forms.GroupBox();
			this.panelListBox = new System.Windows.Forms.Panel();
			this.listBoxPageSetups = new System.Windows.Forms.ListBox();
			this.toolBarListBox = new System.Windows.Forms.ToolStrip();
			this.toolBarButtonUp = new System.Windows.Forms.ToolStripButton();
			this.toolBarButtonDown = new System.Windows.Forms.ToolStripButton();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.labelInfo = new System.Windows.Forms.Label();
			this.labelCurrentDefault = new System.Windows.Forms.Label();
			this.buttonSetDefault = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxLocation.SuspendLayout();
			this.groupBoxPageSetups.SuspendLayout();
			this.panelListBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxLocation
			// 
			this.groupBoxLocation.Controls.Add(this.labelPath);
			this.groupBoxLocation.Controls.Add(this.buttonBrowse);
			this.groupBoxLocation.Controls.Add(this.textBoxPath);
			resources.ApplyResources(this.groupBoxLocation, "groupBoxLocation");
			this.groupBoxLocation.Name = "groupBoxLocation";
			this.groupBoxLocation.TabStop = false;
			// 
			// labelPath
			// 
			resources.ApplyResources(this.labelPath, "labelPath");
			this.labelPath.Name = "labelPath";
			// 
			// buttonBrowse
			// 
			resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// textBoxPath
			// 
			resources.ApplyResources(this.textBoxPath, "textBoxPath");
			this.textBoxPath.Name = "textBoxPath";
			this.textBoxPath.ReadOnly = true;
			// 
			// groupBoxPageSetups
			// 
			this.groupBoxPageSetups.Controls.Add(this.panelListBox);
			this.groupBoxPageSetups.Controls.Add(this.labelInfo);
			this.groupBoxPageSetups.Controls.Add(this.labelCurrentDefault);
			this.groupBoxPageSetups.Controls.Add(this.buttonSetDefault);
			this.groupBoxPageSetups.Controls.Add(this.buttonDelete);
			this.groupBoxPageSetups.Controls.Add(this.buttonAdd);
			resources.ApplyResources(this.groupBoxPageSetups, "groupBoxPageSetups");
			this.groupBoxPageSetups.Name = "groupBoxPageSetups";
			this.groupBoxPageSetups.TabStop = false;
			// 
			// panelListBox
			// 
			this.panelListBox.Controls.Add(this.listBoxPageSetups);
			this.panelListBox.Controls.Add(this.toolBarListBox);
			resources.ApplyResources(this.panelListBox, "panelListBox");
			this.panelListBox.Name = "panelListBox";
			// 
			// listBoxPageSetups
			// 
			resources.ApplyResources(this.listBoxPageSetups, "listBoxPageSetups");
			this.listBoxPageSetups.Name = "listBoxPageSetups";
			this.listBoxPageSetups.SelectedIndexChanged += new System.EventHandler(this.listBoxPageSetups_SelectedIndexChanged);
			// 
			// toolBarListBox
			// 
			resources.ApplyResources(this.toolBarListBox, "toolBarListBox");
			this.toolBarListBox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolBarButtonUp,
            this.toolBarButtonDown});
			this.toolBarListBox.ImageList = this.imageList;
			this.toolBarListBox.Name = "toolBarListBox";
			this.toolBarListBox.TabStop = true;
			this.toolBarListBox.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolBarListBox_ButtonClick);
			// 
			// toolBarButtonUp
			// 
			resources.ApplyResources(this.toolBarButtonUp, "toolBarButtonUp");
			this.toolBarButtonUp.Name = "toolBarButtonUp";
			// 
			// toolBarButtonDown
			// 
			resources.ApplyResources(this.toolBarButtonDown, "toolBarButtonDown");
			this.toolBarButtonDown.Name = "toolBarButtonDown";
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Yellow;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			// 
			// labelInfo
			// 
			resources.ApplyResources(this.labelInfo, "labelInfo");
			this.labelInfo.Name = "labelInfo";
			// 
			// labelCurrentDefault
			// 
			resources.ApplyResources(this.labelCurrentDefault, "labelCurrentDefault");
			this.labelCurrentDefault.Name = "labelCurrentDefault";
			// 
			// buttonSetDefault
			// 
			resources.ApplyResources(this.buttonSetDefault, "buttonSetDefault");
			this.buttonSetDefault.Name = "buttonSetDefault";
			this.buttonSetDefault.Click += new System.EventHandler(this.buttonSetDefault_Click);
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// PageSetupManagementForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBoxPageSetups);
			this.Controls.Add(this.groupBoxLocation);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PageSetupManagementForm";
			this.ShowInTaskbar = false;
			this.groupBoxLocation.ResumeLayout(false);
			this.groupBoxLocation.PerformLayout();
			this.groupBoxPageSetups.ResumeLayout(false);
			this.panelListBox.ResumeLayout(false);
			this.panelListBox.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
		
		private void LocalizeTextContent()
		{
			this.Text = CoreLoc.Translated.Text_PageSetupManagementForm;
			buttonAdd.Text = CoreLoc.Translated.ButtonAdd_PageSetupManagementForm;
			buttonBrowse.Text = CoreLoc.Translated.ButtonSetFolder;
			buttonDelete.Text = CoreLoc.Translated.DeleteToolStripMenuItem;
			buttonSetDefault.Text = CoreLoc.Translated.ButtonSetDefault;
			groupBoxLocation.Text = CoreLoc.Translated.GroupBoxLocation;
			groupBoxPageSetups.Text = CoreLoc.Translated.GroupBoxPageSetups;
			labelCurrentDefault.Text = CoreLoc.Translated.LabelCurrentDefault;
			labelInfo.Text = CoreLoc.Translated.LabelInfo;
			labelPath.Text = CoreLoc.Translated.LabelPath;
			buttonOK.Text = CoreLoc.Translated.StrOK;
			buttonCancel.Text = CoreLoc.Translated.StrCancelAmp;
			buttonHelp.Text = CoreLoc.Translated.ShowHelpToolStripMenuItem;
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			try
			{
				// Starts the dialog at the current folder only if that folder still exists.
				if (System.IO.Directory.Exists(textBoxPath.Text)) folderBrowserDialog.SelectedPath = textBoxPath.Text;
				if (folderBrowserDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
				{
					// A folder is accepted only if it holds "<AppName>.xml"; AppName "Foo.Bar"
					// needs Foo.Bar.xml, using the full name and not the cut one shown in the
					// list.
					string configFile = folderBrowserDialog.SelectedPath + @"\" + m_oNativeDoc.Plugin.GlobalConversionSettings.AppName + ".xml";
					if (System.IO.File.Exists(configFile))
					{
						m_oPageSetup.UpdateGlobalFolder(folderBrowserDialog.SelectedPath);

						// Update the PageSetups
						textBoxPath.Text = folderBrowserDialog.SelectedPath;
						// Reloading clears the list, so adds, deletes and moves made before
						// browsing and not yet saved are dropped.
						LoadPageSetups();
					}
					else
					{
						string msg = string.Format(CoreLoc.Translated.MSG_ERR_MGSPS_CONFIG_NOT_FOUND, configFile);
						PushbuttonPub.MsgBox(this.Handle, msg);
					}

				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME+"buttonBrowse_Click()", null, ex);
			}
		}

		/// <summary>
		/// Runs before the dialog closes, since buttonOK carries DialogResult.OK. A name only in
		/// the list is added, a name only in the original set is removed, then each entry's Index
		/// is passed by name and everything is saved.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Save changes
			List<string> orgGlobalNames = new List<string>(m_oPageSetup.GlobalPageSetupNames);

			// Look for Additions
			List<string> curGlobalNames = new List<string>();
			foreach( PageSetupListItem item in listBoxPageSetups.Items)
			{
				if( item.PageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup)
				{
					curGlobalNames.Add( item.Name);
				}
			}

			foreach(string gitemName in curGlobalNames)
			{
				if( !orgGlobalNames.Contains( gitemName))
					m_oPageSetup.AddNewGlobalPageSetup( gitemName);
			}

			// Look for Deletions
			foreach(string orgName in orgGlobalNames)
			{
				if( !curGlobalNames.Contains( orgName))
					m_oPageSetup.RemoveGlobalPageSetup( orgName);
			}

			// Update Index
			foreach( PageSetupListItem item in listBoxPageSetups.Items)
			{
				// Also runs for Native and Custom, passing their names with Index -1.
				m_oPageSetup.UpdatePageSetupIndex( item.Name, item.Index);
			}

			// Save
			m_oPageSetup.SaveGlobalPageSetups(m_oNativeDoc);
		}

		/// <summary>
		/// Does nothing itself; the button's DialogResult closes the form and the list edits are
		/// never applied. Default and folder changes already assigned to m_oPageSetup stay.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			PushbuttonPub.ShowHelp( this, 733);
		}

		/// <summary>
		/// Removes the selected global entry from the list only; the stored setup is removed on OK.
		/// If the selection was the default, the default falls back to "Native" first.
		/// </summary>
		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				PageSetupListItem selItem = (PageSetupListItem)listBoxPageSetups.SelectedItem;

				// update default label if item being deleted is new default
				if( m_oPageSetup.DefaultPageSetup == selItem.Name)
				{
					m_oPageSetup.DefaultPageSetup = "Native";
					UpdateDefaultLabel( "Native");
				}
				
				if( selItem.PageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup)
				{
					listBoxPageSetups.Items.Remove( selItem);
					// Renumbers the globals after removal: with A, B and C at Index 0 to 2,
					// deleting B leaves C at position 3 with Index 1.
					for( int i=2; i<listBoxPageSetups.Items.Count; i++)
						((PageSetupListItem)listBoxPageSetups.Items[i]).Index = i - 2;
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME+"buttonDelete_Click()", null, ex);
			}
		}

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
				InputForm inputForm = new InputForm( ValidateNameChars, ValidateNameDuplicate);

				inputForm.Caption = CoreLoc.Translated.PageSetupManMsgEnterName;

				if(inputForm.ShowDialog(this) == DialogResult.OK)
				{
					string inputText = inputForm.InputText;

					// The new entry is appended. With Native, Custom and two globals, Count is 4,
					// so the entry lands at position 4 with Index 2.
					int index = listBoxPageSetups.Items.Count - 2;  // -2 because List contains 'Native' and 'Custom' at this point
					if( index < 0) index = 0;

					PageSetupListItem newItem = new PageSetupListItem(pbPageSetupTypeEnu.pbGlobalPageSetup, inputText, index, false);
					listBoxPageSetups.Items.Add( newItem);
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME+"buttonAdd_Click()", null, ex);
			}
		}

		/// <summary>
		/// Accepts a non-empty name made only of letters, digits, underscores and spaces: "My
		/// Setup_2" passes and "A-B" fails.
		/// </summary>
		private bool ValidateNameChars( string pName)
		{
			if( pName.Length == 0) return false;

			foreach( char c in pName)
			{
				if( char.IsLetterOrDigit(c) == false && c != '_' && c != ' ')
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns false for "native" in any case, and for any name that matches an existing entry
		/// case-insensitively, Custom and the suffixed native text included.
		/// </summary>
		private bool ValidateNameDuplicate ( string pName)
		{
			if( pName.ToLower() == "native")
				return false;

			foreach( PageSetupListItem item in listBoxPageSetups.Items)
			{
				if( item.Name.ToLower() == pName.ToLower())
					return false;
			}

			return true;
		}

		/// <summary>
		/// Enables actions by position: Set Default for any selection, and Delete and the move
		/// buttons only for global entries at position 2 or later.
		/// </summary>
		private void listBoxPageSetups_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PageSetupListItem selItem = (PageSetupListItem)listBoxPageSetups.SelectedItem;

			if( selItem == null)
			{
				buttonDelete.Enabled = false;
				buttonSetDefault.Enabled = false;
				toolBarButtonDown.Enabled = false;
				toolBarButtonUp.Enabled = false;
			}
			else
			{
				buttonSetDefault.Enabled = true;

				if( selItem.PageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup)
				{
					// Disable toolbars if there is only one Global PageSetup
					if( listBoxPageSetups.Items.Count == 3)
					{
						toolBarButtonDown.Enabled = false;
						toolBarButtonUp.Enabled = false;
					}
					else if( listBoxPageSetups.SelectedIndex == 2)  // If selected first item, disable button up
					{
						toolBarButtonDown.Enabled = true;
						toolBarButtonUp.Enabled = false;
					}
					else if( listBoxPageSetups.SelectedIndex == (listBoxPageSetups.Items.Count - 1)) // if selected last item, disable button down
					{
						toolBarButtonDown.Enabled = false;
						toolBarButtonUp.Enabled = true;
					}
					else  // All other indices, enable both buttons
					{
						toolBarButtonDown.Enabled = true;
						toolBarButtonUp.Enabled = true;
					}

					buttonDelete.Enabled = true;
				}
				else
				{
					toolBarButtonDown.Enabled = false;
					toolBarButtonUp.Enabled = false;
					buttonDelete.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Swaps the selected global with its neighbour and keeps Index = position - 2 for both.
		/// The neighbour's Index is set before Remove and Insert, at a moment when selInd already
		/// points to the neighbour's current position.
		/// </summary>
		private void toolBarListBox_ButtonClick(object sender, ToolStripItemClickedEventArgs e)
		{
			try
			{
				// Update the list and items
				PageSetupListItem selItem = (PageSetupListItem)listBoxPageSetups.SelectedItem;
				int selInd = listBoxPageSetups.SelectedIndex;

				bool updatedList = false;

				switch(toolBarListBox.Items.IndexOf(e.ClickedItem))
				{
					case 0:	// Up
						// Stops at position 2 so a global never moves above Native and Custom.
						// Moving up from position 4: selInd becomes 3, the neighbour there gets
						// Index 2 (its later position 4 minus 2), and the selected item is
						// reinserted at 3 with Index 1.
						if( selInd > 2) 
						{
							selInd--;				// move both selection and index
							((PageSetupListItem)listBoxPageSetups.Items[selInd]).Index = selInd - 1;
							updatedList = true;
						}
						break;

					case 1:	// Down
						if( selInd < (listBoxPageSetups.Items.Count-1))
						{
							selInd++;				// move both selection and index
							((PageSetupListItem)listBoxPageSetups.Items[selInd]).Index = selInd - 3;
							updatedList = true;
						}
						break;
				}

				if( updatedList)
				{
					listBoxPageSetups.BeginUpdate();
					listBoxPageSetups.Items.Remove( selItem);
					listBoxPageSetups.Items.Insert( selInd, selItem);
					((PageSetupListItem)listBoxPageSetups.Items[selInd]).Index = selInd - 2;
					// Reselecting raises SelectedIndexChanged, which resets the move buttons for
					// the new position.
					listBoxPageSetups.SelectedItem = selItem;
					listBoxPageSetups.EndUpdate();
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME+"toolBarListBox_ButtonClick()", null, ex);
			}
		}

		/// <summary>
		/// Maps the selection to a stored default name. The native entry is stored as plain
		/// "Native" rather than its displayed text, and an unmatched type leaves the default
		/// unchanged.
		/// </summary>
		private void buttonSetDefault_Click(object sender, System.EventArgs e)
		{
			PageSetupListItem selItem = (PageSetupListItem)listBoxPageSetups.SelectedItem;

			string defaultName = "";
			switch( selItem.PageSetupType)
			{
				case pbPageSetupTypeEnu.pbNativePageSetup:	defaultName = "Native"; break;
				case pbPageSetupTypeEnu.pbCustomPageSetup:	defaultName = "Custom"; break;
				case pbPageSetupTypeEnu.pbGlobalPageSetup:	defaultName = selItem.Name; break;
			}

			if( defaultName != "")
			{
				m_oPageSetup.DefaultPageSetup = defaultName;
				UpdateDefaultLabel( defaultName);
			}
		}
	}
}
