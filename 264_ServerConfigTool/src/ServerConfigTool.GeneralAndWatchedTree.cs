/*
 * Drives the General tab and the watched-folder tree of the configuration form. Browse buttons
 * fill folder text boxes, and double-clicks open those folders in the shell. Check boxes enable
 * their dependent controls, some only after an OK/Cancel warning. The Allow and Deny filter lists
 * are edited one at a time, and edits set m_bWatchedConfigDirty. The Refresh methods copy watched
 * and basicConfig into the controls while m_bRefreshing is set, so change handlers that test it
 * leave the dirty flags alone. Tree edits change watched.watchedDirs and then rebuild the tree,
 * whose selection sets curWatched.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Data;
using System.Data.OleDb;
using FirebirdSql.Data;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Diagnostics;

namespace Server_Config_Tool 
{
	public partial class ServerConfigTool : System.Windows.Forms.Form 
	{
		/// <summary>
		/// Passes the folder to Process.Start only if it exists. Any exception is swallowed, so a
		/// failure has no visible effect. The other double-click handlers below follow the same
		/// pattern.
		/// </summary>
		private void labelGeneralInstructions_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				if (Directory.Exists(m_sConversionServerFolder))
				{
					System.Diagnostics.Process.Start(m_sConversionServerFolder);
				}
			}
			catch
			{
			}
		}

		private void buttonDefaultOutputBrowse_Click(object sender, System.EventArgs e)
		{
			// The browse handlers share folderBrowserDialogOutput, so each one resets Description
			// before showing it. Only OK copies SelectedPath into the text box; Cancel leaves the
			// text unchanged.
			this.folderBrowserDialogOutput.Description = @"Please select an output directory:";
			DialogResult dialotResult = this.folderBrowserDialogOutput.ShowDialog(this);
			if (dialotResult == DialogResult.OK)
			{
				textBoxDefaultOutputDirectory.Text = this.folderBrowserDialogOutput.SelectedPath;
			}
		}

		private void buttonArchiveBrowse_Click(object sender, System.EventArgs e)
		{
			this.folderBrowserDialogOutput.Description = @"Please select an archive directory:";
			DialogResult dialotResult = this.folderBrowserDialogOutput.ShowDialog(this);
			if (dialotResult == DialogResult.OK)
			{
				textBoxArchiveDirectory.Text = folderBrowserDialogOutput.SelectedPath;
			}
		}

		private void buttonDatabaseBrowse_Click(object sender, System.EventArgs e)
		{
			this.folderBrowserDialogOutput.Description = @"Please select a location for the Firebird Database:";
			DialogResult dialotResult = this.folderBrowserDialogOutput.ShowDialog(this);
			if (dialotResult == DialogResult.OK)
			{
				textBoxDatabaseFolder.Text = folderBrowserDialogOutput.SelectedPath;
			}
		}

		private void buttonBaseWatchedBrowse_Click(object sender, System.EventArgs e)
		{
			this.folderBrowserDialogOutput.Description = @"Please select a base Watched directory:";
			DialogResult dialotResult = this.folderBrowserDialogOutput.ShowDialog(this);
			if (dialotResult == DialogResult.OK)
			{
				textBoxBaseWatched.Text = folderBrowserDialogOutput.SelectedPath;
			}
		}

		private void textBoxBaseWatched_TextChanged(object sender, System.EventArgs e)
		{
			// RefreshBaseWatched sets this text with m_bRefreshing raised, so loading a
			// configuration returns here without marking anything changed.
			if (m_bRefreshing)
				return;

			// A user edit writes straight into watched.baseDirectory on every keystroke, then
			// flags both the base change and the watched configuration as dirty.
			watched.baseDirectory = textBoxBaseWatched.Text;
			m_bBaseChanged = true;
			m_bWatchedConfigDirty = true;
		}

		private void textBoxBaseWatched_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				if (Directory.Exists(textBoxBaseWatched.Text))
				{
					System.Diagnostics.Process.Start(textBoxBaseWatched.Text);
				}
			}
			catch
			{
			}
		}

		private void textBoxDefaultOutputDirectory_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				if (Directory.Exists(textBoxDefaultOutputDirectory.Text))
				{
					System.Diagnostics.Process.Start(textBoxDefaultOutputDirectory.Text);
				}
			}
			catch
			{
			}
		}
		private void textBoxArchiveDirectory_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				// Expands a leading placeholder to the user's Documents folder before opening.
				string sDirToOpen = "";
				if (textBoxArchiveDirectory.Text.Contains("[My Documents]"))
				{
					string sMyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					// Example: "[My Documents]\Archive" becomes "\Archive" after Replace, then
					// "Archive" after TrimStart, and is joined to the Personal folder. Without
					// TrimStart, Path.Combine would return the rooted "\Archive" alone and drop
					// the Documents part.
					sDirToOpen = Path.Combine(sMyDocuments,
						textBoxArchiveDirectory.Text.Replace("[My Documents]", "").TrimStart('\\', '/'));
				}
				else
				{
					sDirToOpen = textBoxArchiveDirectory.Text;
				}
				if (Directory.Exists(sDirToOpen))
				{
					System.Diagnostics.Process.Start(sDirToOpen);
				}
			}
			catch
			{
			}
		}
		private void textBoxDatabaseFolder_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				if (Directory.Exists(textBoxDatabaseFolder.Text))
				{
					System.Diagnostics.Process.Start(textBoxDatabaseFolder.Text);
				}
			}
			catch
			{
			}
		}

		private void radioButtonGlobalFilterDeny_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableDisableGlobalFilters();
		}

		private void radioButtonGlobalFilterAllow_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableDisableGlobalFilters();
		}

		/// <summary>
		/// Called from both radio buttons, so it runs once for each side of a switch. The inactive
		/// side's selection and text are cleared. Their SelectionChanged and TextChanged handlers
		/// then disable the shared Add and Delete buttons, so those buttons cannot act on hidden
		/// input.
		/// </summary>
		private void EnableDisableGlobalFilters()
		{
			if (radioButtonGlobalFilterAllow.Checked)
			{
				listViewAllow.Enabled = true;
				textBoxGlobalAllow.Enabled = true;
				listViewDeny.Enabled = false;
				textBoxGlobalDeny.Enabled = false;
				listViewDeny.SelectedItems.Clear();
				textBoxGlobalDeny.Text = "";
			}
			else
			{
				listViewAllow.Enabled = false;
				textBoxGlobalAllow.Enabled = false;
				listViewDeny.Enabled = true;
				textBoxGlobalDeny.Enabled = true;
				listViewAllow.SelectedItems.Clear();
				textBoxGlobalAllow.Text = "";
			}
			// Skipped during RefreshGlobalAllowDisplay, which sets the radio buttons while
			// loading.
			if ( !m_bRefreshing)
				m_bWatchedConfigDirty = true;
		}

		private void checkBoxEnableLogging_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only the change to unchecked asks for confirmation. Checking the box just enables
			// the database folder controls at the end.
			if (! checkBoxEnableLogging.Checked)
			{
				// its going from checked to unchecked
				string sMessageBoxMessage = @"Disable Database Logging?";
				string sMessageBoxCaption = "The Web Reporting tools will not provide metrics and job pass/fail data\n" +
					"if you disable the database logging feature.  Note that you can instead disable per-watched-folder\n" +
					"filtering under Watched Folders -> Filters tab to allow multiple re-conversion of the same filename.";
				DialogResult result = MessageBox.Show(this, sMessageBoxCaption, sMessageBoxMessage, MessageBoxButtons.OKCancel);

				if (result == DialogResult.Cancel)
				{
					// Setting Checked back to true raises CheckedChanged again. The nested call
					// skips the prompt and re-enables the database controls.
					checkBoxEnableLogging.Checked = true;
				}
				else // OK
				{
					bool bAbort = false;
					// Any single watched folder that keeps its input files after conversion is
					// enough to refuse the change.
					foreach (ServerConfigData.WatchedDirectoryType localWatched in watched.watchedDirs)
					{
						if (! localWatched.archiveAndDelete)
						{
							bAbort = true;
							break;
						}
					}
					if (bAbort)
					{
						DialogResult result2;
						string sMessageBoxMessage2 = @"Cannot Disable Database Logging";
						string sMessageBoxCaption2 = "There is at least one watched folder configured to have input files remain after conversion.\n" +
							"Thus, disabling the database would result in infinite repetitive conversions of any input files in that folder.\n" +
							"Please first change the Archive Settings under the Advanced tab for all applicable folders.";
						result2 = MessageBox.Show(sMessageBoxCaption2, sMessageBoxMessage2);
						checkBoxEnableLogging.Checked = true;
					}
				}
			}
			// Runs for every outcome, so the database folder box and browse button always end up
			// matching the final checked state.
			textBoxDatabaseFolder.Enabled = buttonDatabaseBrowse.Enabled = checkBoxEnableLogging.Checked;
		}
		private void checkBoxTempCleanup_CheckedChanged(object sender, System.EventArgs e)
		{
			// Temp cleanup has no warning prompt, unlike the three cleanups below.
			numericUpDownTempCleanupAge.Enabled = checkBoxTempCleanup.Checked;
			numericUpDownTempCleanupFrequency.Enabled = checkBoxTempCleanup.Checked;
		}
		private void checkBoxWatchedCleanup_CheckedChanged(object sender, System.EventArgs e)
		{
            // The warning appears only when the box becomes checked. If the user refuses, setting
            // Unchecked raises this handler again, and that nested call disables the numeric
            // controls. So the return skips only redundant lines.
            if ((checkBoxWatchedCleanup.CheckState == CheckState.Checked) && !userAcceptsCleanerWarning(false))
			{
                checkBoxWatchedCleanup.CheckState = CheckState.Unchecked;
				return;
			}
			numericUpDownWatchedCleanupAge.Enabled = checkBoxWatchedCleanup.Checked;
			numericUpDownWatchedCleanupFrequency.Enabled = checkBoxWatchedCleanup.Checked;
		}
		private void checkBoxOutputCleanup_CheckedChanged(object sender, System.EventArgs e)
		{
            // The second argument selects the output-folder wording of the warning.
            if ((checkBoxOutputCleanup.CheckState == CheckState.Checked) && !userAcceptsCleanerWarning(false, true))
			{
                checkBoxOutputCleanup.CheckState = CheckState.Unchecked;
				return;
			}
			numericUpDownOutputCleanupAge.Enabled = checkBoxOutputCleanup.Checked;
			numericUpDownOutputCleanupFrequency.Enabled = checkBoxOutputCleanup.Checked;
		}
		private void checkBoxArchiveCleanup_CheckedChanged(object sender, System.EventArgs e)
		{
            if ((checkBoxArchiveCleanup.CheckState == CheckState.Checked) && !userAcceptsCleanerWarning(true))
			{
                checkBoxArchiveCleanup.CheckState = CheckState.Unchecked;
				return;
			}
			numericUpDownArchiveCleanupAge.Enabled = checkBoxArchiveCleanup.Checked;
			numericUpDownArchiveCleanupFrequency.Enabled = checkBoxArchiveCleanup.Checked;
		}
		private bool userAcceptsCleanerWarning(bool pArchive)
		{
			// Convenience overload that leaves pOutput false, giving either the archive wording or
			// the watched-folder wording.
			return userAcceptsCleanerWarning(pArchive, false);
		}
		private bool userAcceptsCleanerWarning(bool pArchive, bool pOutput)
		{
			string sMessageBoxCaption = "Automated File Cleanup";
			string sMessageBoxMessage;
			// pArchive is tested first, so it wins over pOutput. Example: (false, true) gives
			// "Output folders", and (false, false) gives the watched-folder text.
			if (pArchive)
			{
				sMessageBoxMessage = "Archive folder";
			}
			else if (pOutput)
			{
				sMessageBoxMessage = "Output folders";
			}
			else
			{
				sMessageBoxMessage = "watched folders which have \"Move input files after conversion\" enabled";
			}
			string sMessageBoxText = String.Format(
				"Warning:  Files will be deleted automatically from the {0}.\nIf you are not sure this is what you want, please choose Cancel.", sMessageBoxMessage);

			DialogResult result = MessageBox.Show(this, sMessageBoxText, sMessageBoxCaption, MessageBoxButtons.OKCancel);

			// Closing the box any way other than Cancel counts as acceptance.
			if (result == DialogResult.Cancel)
			{
				return false;
			}
			else // OK
			{
				return true;
			}
		}
		
		private void textBoxGlobalDeny_TextChanged(object sender, System.EventArgs e)
		{
			// The Add button follows whichever filter box changed last. Because the inactive box
			// is emptied on a mode switch, this normally reflects the active box.
			if (textBoxGlobalDeny.Text != "")
			{
				buttonGlobalFilterAdd.Enabled = true;
			}
			else
			{
				buttonGlobalFilterAdd.Enabled = false;
			}
		}

		private void textBoxGlobalAllow_TextChanged(object sender, System.EventArgs e)
		{
			if (textBoxGlobalAllow.Text != "")
			{
				buttonGlobalFilterAdd.Enabled = true;
			}
			else
			{
				buttonGlobalFilterAdd.Enabled = false;
			}
		}
		private void textBoxGlobalAllow_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			// Return adds the text directly, bypassing the button. Empty text is ignored, but the
			// same pattern can be added more than once.
			if (e.KeyCode == Keys.Return && textBoxGlobalAllow.Text != "")
			{
				GlobalAllowAdd();
			}
		}

		private void textBoxGlobalDeny_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return && textBoxGlobalDeny.Text != "")
			{
				GlobalDenyAdd();
			}
		}
		private void buttonGlobalFilterAdd_Click(object sender, System.EventArgs e)
		{
			// The radio button, not focus, decides which list receives the new entry.
			if (radioButtonGlobalFilterAllow.Checked)
			{
				GlobalAllowAdd();
			}
			else
			{
				GlobalDenyAdd();
			}
		}
		private void GlobalDenyAdd()
		{
			listViewDeny.Items.Add(textBoxGlobalDeny.Text);
			// Clearing the box raises TextChanged, which disables the Add button again.
			textBoxGlobalDeny.Text = "";
			m_bWatchedConfigDirty = true;
		}
		private void GlobalAllowAdd()
		{
			listViewAllow.Items.Add(textBoxGlobalAllow.Text);
			textBoxGlobalAllow.Text = "";
			m_bWatchedConfigDirty = true;
		}
		private void buttonGlobalFilterDelete_Click(object sender, System.EventArgs e)
		{
			// Deletes from the list of the active mode only.
			if (radioButtonGlobalFilterAllow.Checked)
			{
				GlobalAllowDelete();
			}
			else
			{
				GlobalDenyDelete();
			}
		}
		private void listViewDeny_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				GlobalDenyDelete();
			}
		}
		private void listViewAllow_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				GlobalAllowDelete();
			}
		}

		private void GlobalDenyDelete()
		{
			// Nothing selected or a Cancel in the confirmation leaves the list untouched. Only the
			// first selected item is removed.
			if (listViewDeny.SelectedItems.Count == 0)
				return;

			if (! ConfirmDelete("Delete", "Ignore Filter"))
				return;

            listViewDeny.Items.Remove(listViewDeny.SelectedItems[0]);

			m_bWatchedConfigDirty = true;
		}
		private void GlobalAllowDelete()
		{
			if (listViewAllow.SelectedItems.Count == 0)
				return;

			if (! ConfirmDelete("Delete", "Include Only Filter"))
				return;

            listViewAllow.Items.Remove(listViewAllow.SelectedItems[0]);

			m_bWatchedConfigDirty = true;
		}
		private void listViewDeny_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The Delete button is shared by both lists and follows the selection of whichever
			// list changed last.
			if (listViewDeny.SelectedItems.Count != 0)
			{
				buttonGlobalFilterDelete.Enabled = true;
			}
			else
			{
				buttonGlobalFilterDelete.Enabled = false;
			}
		}

		private void listViewAllow_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listViewAllow.SelectedItems.Count != 0)
			{
				buttonGlobalFilterDelete.Enabled = true;
			}
			else
			{
				buttonGlobalFilterDelete.Enabled = false;
			}
		}
		
		/// <summary>
		/// Rebuilds the Deny list from watched.denys. A null watched or a null list leaves the view
		/// empty. It does not raise m_bRefreshing, because filling the list view triggers none of
		/// the dirty-marking handlers above.
		/// </summary>
		private void RefreshGlobalDenyDisplay()
		{
			listViewDeny.Items.Clear();
			if (watched != null && watched.denys != null)
			{
				foreach (string deny in watched.denys)
				{
					listViewDeny.Items.Add(deny);
				}
			}
		}
		private void RefreshGlobalAllowDisplay()
		{
			// Raised because changing the radio buttons below runs EnableDisableGlobalFilters,
			// which would otherwise mark the configuration dirty.
			m_bRefreshing = true;
			listViewAllow.Items.Clear();
			if (watched != null && watched.allows != null)
			{
				// The filter mode is derived from the data. Example: two allow entries select
				// Allow mode and disable the Deny side; an empty allows list selects Deny mode. If
				// allows is null, the radio buttons keep their current state.
				if (watched.allows.Count > 0)
				{
					radioButtonGlobalFilterAllow.Checked = true;
				}
				else
				{
					radioButtonGlobalFilterDeny.Checked = true;
				}
				foreach (string allow in watched.allows)
				{
					listViewAllow.Items.Add(allow);
				}
			}
			m_bRefreshing = false;
		}
		
		private void RefreshBasicConfigDisplay()
		{
			// Guards handlers that test m_bRefreshing. The cleanup and logging check box handlers
			// do not test it, so setting them here can still raise their prompts.
			m_bRefreshing = true;
			textBoxArchiveDirectory.Text = basicConfig.archiveDir;
			// defOutputDir is read through the type itself, not through basicConfig.
			textBoxDefaultOutputDirectory.Text = ServerConfigData.BasicConfigData.defOutputDir;
			textBoxDatabaseFolder.Text = basicConfig.actualDbDir;
			checkBoxDefaultOverwrite.Checked = basicConfig.defOverwrite;
			checkBoxEnableLogging.Checked = basicConfig.enableLogging;
			checkBoxReconvertSameType.Checked = basicConfig.reconvertSameType;
			checkBoxTempCleanup.Checked = basicConfig.tempCleanActive;
			checkBoxWatchedCleanup.Checked = basicConfig.watchedCleanActive;
			checkBoxOutputCleanup.Checked = basicConfig.outputCleanActive;
			checkBoxArchiveCleanup.Checked = basicConfig.archiveCleanActive;
			try
			{
				// The catch covers a port string that does not parse as a number. It also covers a
				// parsed value outside the control's Minimum and Maximum, which makes the Value
				// setter throw. Either way the control falls back to 4041.
				numericUpDownNetPrinterPort.Value = Decimal.Parse(NetPrinterPort);
			}
			catch
			{
				numericUpDownNetPrinterPort.Value = 4041;
			}

			numericUpDownTimeout.Value = basicConfig.timeout;
			numericUpDownTempCleanupFrequency.Value = basicConfig.tempCleanFrequency;
			numericUpDownTempCleanupAge.Value = basicConfig.tempCleanAge;
			numericUpDownWatchedCleanupFrequency.Value = basicConfig.watchedCleanFrequency;
			numericUpDownWatchedCleanupAge.Value = basicConfig.watchedCleanAge;
			numericUpDownOutputCleanupFrequency.Value = basicConfig.outputCleanFrequency;
			numericUpDownOutputCleanupAge.Value = basicConfig.outputCleanAge;
			numericUpDownArchiveCleanupFrequency.Value = basicConfig.archiveCleanFrequency;
			numericUpDownArchiveCleanupAge.Value = basicConfig.archiveCleanAge;
			m_bRefreshing = false;
		}

		private void RefreshBaseWatched()
		{
			m_bRefreshing = true;
			textBoxBaseWatched.Text = watched.baseDirectory;
			m_bRefreshing = false;
		}

		/// <summary>
		/// The getter reads the port once and then serves the cached value. Only a null or empty
		/// cache triggers another read.
		/// </summary>
		private string NetPrinterPort
		{
			get
			{
				if (m_sNetPrinterPort != null && m_sNetPrinterPort != "")
					return m_sNetPrinterPort;

				RegistryKey rk = null;
				// The default is set before the read, so a missing key, missing value or failed
				// read all leave "4041". A stored value that is not a string makes the cast throw;
				// that is logged, and "4041" remains.
				m_sNetPrinterPort = "4041";
				try {
					rk = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Brewery\V45\BBPrintClient", false);
					if (rk != null)
						m_sNetPrinterPort = (string)rk.GetValue("portNumber", "4041");
				} catch (Exception e) {
					log.Err("NetPrinterPort", "Problem reading port number from registry", e);
				} finally {
					if (rk != null)
						rk.Close();
				}
				return m_sNetPrinterPort;
			}

			set
			{
				// Writes only when the value differs from the cache. The cache is updated before
				// the write, so a failed write still leaves the new value cached, and the getter
				// returns it afterward.
				if (value != m_sNetPrinterPort)
				{
					RegistryKey rk = null;
					m_sNetPrinterPort = value;
					try
					{
						rk = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Brewery\V45\BBPrintClient", true);
						rk.SetValue("portNumber", value);
						rk.Close();
					}
					catch (Exception e)
					{
						log.Err("NetPrinterPort", "Problem writing port number to registry", e);
					}
					finally
					{
						if (rk != null)
							rk.Close();
					}
				}
			}
		}

		/// <summary>
		/// These buttons and the context menu items below call the same three methods.
		/// </summary>
		private void buttonNewInputFolder_Click(object sender, System.EventArgs e)
		{
			AddWatched(false, null);
		}
		private void buttonCopyFolder_Click(object sender, System.EventArgs e)
		{
			CopyWatchedFolder();
		}
		private void buttonDeleteInputFolder_Click(object sender, System.EventArgs e)
		{
			DeleteWatched();
		}

		#region Context Menu callbacks
		private void contextMenuStripInputs_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// If nothing is selected, disable all menu items
			if (treeViewFolders.SelectedNode == null)
			{
				// With no node selected, every item that needs a target is disabled. New stays
				// enabled.
				toolStripMenuItemCopyFolder.Enabled = false;
				toolStripMenuItemDelete.Enabled = false;
				toolStripMenuItemRename.Enabled = false;
				toolStripMenuItemExploreFolder.Enabled = false;
				return;
			}

			toolStripMenuItemCopyFolder.Enabled = true;
			toolStripMenuItemDelete.Enabled = true;
			toolStripMenuItemRename.Enabled = true;
			try
			{
				// Explore is enabled only when curWatched's full input path exists on disk. An
				// exception leaves Explore in its previous state.
				if (Directory.Exists(curWatched.fullInputPath))
				{
					toolStripMenuItemExploreFolder.Enabled = true;
				}
                else
				{
					toolStripMenuItemExploreFolder.Enabled = false;
				}
			}
			catch
			{
			}
		}

		private void toolStripMenuItemNew_Click(object sender, System.EventArgs e)
		{
			AddWatched(false, null);
		}		
		private void toolStripMenuItemCopyFolder_Click(object sender, System.EventArgs e)
		{
			CopyWatchedFolder();
		}
		private void toolStripMenuItemDelete_Click(object sender, System.EventArgs e)
		{
			DeleteWatched();
		}
		private void toolStripMenuItemRename_Click(object sender, System.EventArgs e)
		{
			AddWatched(true, null);
		}
		private void toolStripMenuItemExploreFolder_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (Directory.Exists(curWatched.fullInputPath))
				{
					System.Diagnostics.Process.Start(curWatched.fullInputPath);
				}
			}
			catch
			{
			}
		}
		#endregion

		private void treeViewFolders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// updateDpiList runs before curWatched is switched, so it runs while curWatched still
			// holds the previously selected folder.
			updateDpiList();
			// Each node's Tag holds its watched folder object, set by InsertNodeInTree.
			curWatched = (ServerConfigData.WatchedDirectoryType)treeViewFolders.SelectedNode.Tag;
			RefreshWatchedDisplay();
		}
		private void treeViewFolders_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Right-click moves the selection to the node under the cursor. The context menu
			// actions use SelectedNode, and AfterSelect updates curWatched as well.
			if (e.Button == MouseButtons.Right)
			{
				System.Windows.Forms.TreeNode oRightClickNode = treeViewFolders.GetNodeAt(e.X, e.Y);
				if (oRightClickNode != null)
				{
					treeViewFolders.SelectedNode = oRightClickNode;
				}
			}
		}
		private void treeViewFolders_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click opens the rename dialog for the selected folder.
			AddWatched(true, null);
		}
		private void treeViewFolders_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteWatched();
			}
		}
		private void treeViewFolders_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				// If an effect was already chosen, it is kept.
				if (e.Effect != DragDropEffects.None)
				{
					return;
				}

				if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
				{
					String[] fileNames = (String[])e.Data.GetData(DataFormats.FileDrop);
					// Only accept folders, not files
					foreach (string item in fileNames)
					{
						// A drop is accepted only if every dropped path lacks an extension. So a
						// folder named "data.old" rejects the whole drop, while an extensionless
						// file is accepted.
						if (Path.GetExtension(item).ToLower() != "")
						{
							// A file extension indicates a file
							return;
						}
					}
					e.Effect = DragDropEffects.Copy;
				}
				else if (e.Data.GetDataPresent(DataFormats.StringFormat, false))
				{
					string sDragType = (string)e.Data.GetData(DataFormats.StringFormat);
					// Three drag tokens from the stamp, set and interval lists are accepted as
					// Copy. Any other string leaves the effect at None.
					if (sDragType == "stampdrag")
					{
						e.Effect = DragDropEffects.Copy;
					}
					else if (sDragType == "setcalldrag")
					{
						e.Effect = DragDropEffects.Copy;
					}
					else if (sDragType == "intervaldrag")
					{
						e.Effect = DragDropEffects.Copy;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		private void treeViewFolders_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
				{
					String[] fileNames = (String[])e.Data.GetData(DataFormats.FileDrop);
					// Only accept folders; ignore any files
					foreach (string item in fileNames)
					{
						// Only the first extensionless path becomes a new watched folder. It opens
						// the add dialog with that path filled in, and later paths are ignored.
						if (Path.GetExtension(item).ToLower() == "")
						{
							AddWatched(false, item);
							break;
						}
					}
				}
				else if (e.Data.GetDataPresent(DataFormats.StringFormat, false))
				{
					string sDragType = (string)e.Data.GetData(DataFormats.StringFormat);
					// The drop point arrives in screen coordinates and is converted to tree client
					// coordinates to find the target node.
					System.Drawing.Point ptTarget = new System.Drawing.Point(e.X, e.Y);
					TreeNode targetNode = treeViewFolders.GetNodeAt(treeViewFolders.PointToClient(ptTarget));
					ServerConfigData.WatchedDirectoryType targetWatchedFolder =
						(ServerConfigData.WatchedDirectoryType)(targetNode).Tag;
					if (sDragType == "stampdrag")
					{
						// The dragged entry is taken from the source list's current selection, not
						// from the drag data.
						System.Windows.Forms.ListViewItem item = listViewStamps.SelectedItems[0];
						if (item == null)
							return;

						ServerConfigData.StampType stamp = (ServerConfigData.StampType)item.Tag;
						// Appends the result of ShallowCopy, with the target folder passed in,
						// rather than the dragged object itself.
						targetWatchedFolder.stamps.Add(stamp.ShallowCopy(targetWatchedFolder));
						this.m_bWatchedConfigDirty = true;
						// Selecting the target raises AfterSelect, which updates curWatched and
						// the display so the added item shows up.
						treeViewFolders.SelectedNode = targetNode;
					}
					else if (sDragType == "setcalldrag")
					{
						System.Windows.Forms.ListViewItem item = listViewSet.SelectedItems[0];
						if (item == null)
							return;
						ServerConfigData.SetType setType = (ServerConfigData.SetType)item.Tag;
						targetWatchedFolder.sets.Add(setType.ShallowCopy(targetWatchedFolder));
						this.m_bWatchedConfigDirty = true;
						treeViewFolders.SelectedNode = targetNode;
					}
					else if (sDragType == "intervaldrag")
					{
						System.Windows.Forms.ListViewItem item = listViewInterval.SelectedItems[0];
						if (item == null)
							return;

						ServerConfigData.IntervalType intervalType = (ServerConfigData.IntervalType)item.Tag;
						targetWatchedFolder.intervals.Add(intervalType.ShallowCopy(targetWatchedFolder));
						this.m_bWatchedConfigDirty = true;
						treeViewFolders.SelectedNode = targetNode;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		// Pass null for pNewName to browse for path; otherwise pass a folder name
		private void AddWatched(bool pEdit, string pNewName)
		{
			// Create the new config if we are creating a new config, or pass
			// the existing object if we are renaming.
			using FormNewWatched dialog = new FormNewWatched(this.m_fDpiScaleFactor, watched.baseDirectory, pEdit);
			// Works in three modes. Rename edits the selected folder's inputDirectory in place. A
			// non-null pNewName pre-fills the dialog with a dropped path. Otherwise the selected
			// folder's path is offered as a prefix. Cancel returns before any configuration
			// change, and the using declaration disposes the dialog.
			ServerConfigData.WatchedDirectoryType newWatched = null;
			if (pEdit) // rename
			{
				// Rename with no selection returns before the dialog is shown.
				if (treeViewFolders.SelectedNode == null)
					return;
				newWatched = (ServerConfigData.WatchedDirectoryType)treeViewFolders.SelectedNode.Tag;
				dialog.WatchedPath = newWatched.inputDirectory;
			}
			else if (pNewName != null)
			{
				dialog.WatchedPath = pNewName;
			}
			else if (treeViewFolders.SelectedNode != null)
			{
				// Here newWatched is the selected folder and serves only to pre-fill the dialog.
				// After OK it is replaced by a new object.
				newWatched = (ServerConfigData.WatchedDirectoryType)treeViewFolders.SelectedNode.Tag;
				// Attempt to make this watched folder a subfolder of the selected folder
				// Set the box text to display the start of the InputDirectory property
				if (newWatched.inputDirectory != "")
				{
					// Example: a selected folder "Invoices" pre-fills "Invoices\", so the new
					// folder starts as its subfolder. The base folder, whose inputDirectory is
					// empty, pre-fills an empty string.
					dialog.WatchedPath = newWatched.inputDirectory + @"\";
				}
				else
				{
					dialog.WatchedPath = newWatched.inputDirectory;
				}
			}

			DialogResult result = dialog.ShowDialog(this);
			if (result == DialogResult.Cancel)
			{
				return;
			}

			if (pEdit)
			{
				// The new inputDirectory is followed by UpdateFullInputPath. The tree rebuild
				// reads fullInputPath for tooltips and for top-level node text.
				newWatched.inputDirectory = dialog.WatchedPath;
				newWatched.UpdateFullInputPath();
			}
			else
			{
				// New folders get "pdf" and the static default output folder, or "output" when
				// that default is null or empty.
				string sDefFolder = "output";
				if (ServerConfigData.BasicConfigData.defOutputDir != null && ServerConfigData.BasicConfigData.defOutputDir != "")
				{
					sDefFolder = ServerConfigData.BasicConfigData.defOutputDir;
				}
				newWatched = new ServerConfigData.WatchedDirectoryType(
					watched, dialog.WatchedPath, "pdf", sDefFolder,
					null, null, null, null,
					null, null, null, null,
					null, null, null, null,
					null, null, null, null,
					null, null, null);
				// Checked before Add, since the count is 1 afterward. This re-enables the controls
				// that AdjustForZeroWatchedFolders disabled.
				if (watched.watchedDirs.Count == 0)
					AddedFirstWatchedFolder();
				watched.watchedDirs.Add(newWatched);
			}
			// The rebuild selects the node tagged with newWatched.
			RefreshInputsTreeviewDisplay(newWatched);

			m_bWatchedConfigDirty = true;
		}
		private void CopyWatchedFolder()
		{
			if (treeViewFolders.SelectedNode == null)
				return;

			// No dialog is shown. The DeepCopy result is added as is and selected after the
			// rebuild.
			ServerConfigData.WatchedDirectoryType OriginalWatchedFolder = (ServerConfigData.WatchedDirectoryType)treeViewFolders.SelectedNode.Tag;
			ServerConfigData.WatchedDirectoryType NewWatchedFolder = OriginalWatchedFolder.DeepCopy();

			watched.watchedDirs.Add(NewWatchedFolder);

			RefreshInputsTreeviewDisplay(NewWatchedFolder);

			m_bWatchedConfigDirty = true;
		}

		private void DeleteWatched()
		{
			if (treeViewFolders.SelectedNode == null)
				return;

			if (! ConfirmDelete("Delete", "Watched Folder Configuration"))
				return;

			// Removes by object reference, using the node's Tag.
			watched.watchedDirs.Remove(treeViewFolders.SelectedNode.Tag);

			// Null means no folder to reselect. The rebuild then selects the first top-level node,
			// or disables the folder controls if the list is now empty.
			RefreshInputsTreeviewDisplay(null);

			m_bWatchedConfigDirty = true;
		}

		private bool ConfirmDelete(string pDelete, string pItem)
		{
			// Example: ("Delete", "Ignore Filter") gives the text "Please confirm that you want to
			// delete the selected Ignore Filter." and the caption "Delete Ignore Filter?". Only OK
			// returns true.
			string sMessageBoxMessage = "Please confirm that you want to " + pDelete.ToLower() + " the selected " + pItem + ".";
			string sMessageBoxCaption = pDelete + " " + pItem + "?";
			DialogResult result = MessageBox.Show(sMessageBoxMessage, sMessageBoxCaption, MessageBoxButtons.OKCancel);
			if (result == DialogResult.OK)
				return true;

			return false;
		}

		private void RefreshInputsTreeviewDisplay(ServerConfigData.WatchedDirectoryType pSelectedFolder)
		{
			// Refresh tree
			this.treeViewFolders.Nodes.Clear();
			// Create a rootNode if we have a sufficiently new XML to have non-blank multipleBaseDirectories;
			// otherwise just leave rootNode as null.
			TreeNode rootNode = null;
			TreeNode newSelectedNode = null;

			TreeNodeCollection nodes = null;

			// Create holding area for multiple base directories.
			ArrayList arrayMultipleBaseDirectories = new ArrayList();

			// These initial pass is to populate rootNode without base auto-wildcarded WatchedFolders

			foreach (ServerConfigData.WatchedDirectoryType folder in watched.watchedDirs)
			{
				// The first pass sorts folders three ways. An empty inputDirectory becomes the
				// node labelled with the base directory, and nodes returned this way become
				// rootNode; with several, the last one wins. A rooted path becomes a top-level
				// node labelled with that path. A relative path is queued, with tempInputSubPath
				// as a copy to consume.
				if (folder.inputDirectory == "")
				{
					rootNode = InsertNodeInTree(folder, null, pSelectedFolder, ref newSelectedNode, watched.baseDirectory);
				}
				else if (System.IO.Path.IsPathRooted(folder.inputDirectory))
				{
					InsertNodeInTree(folder, null, pSelectedFolder, ref newSelectedNode, folder.inputDirectory);
				}
				else
				{
					arrayMultipleBaseDirectories.Add(folder);
					folder.tempInputSubPath = folder.inputDirectory;
				}
			}

			// Now populate nodes in rootNode with base-auto-wildcarded WatchedFolders

			if (rootNode == null)
			{
				nodes = this.treeViewFolders.Nodes;
			}
			else
			{
				nodes = rootNode.Nodes;
			}

			// Continue looping until we finish any base-auto-wildcarded WatchedFolders.

			bool first = true;
			// Each pass inserts and dequeues every folder whose remaining path has no backslash,
			// and strips one leading segment from the rest. Example: "A" is inserted in pass one,
			// "A\B" in pass two, and "A\B\C" in pass three. Folders are therefore inserted in
			// order of depth, and only later passes try CompareNodeText first.
			while (arrayMultipleBaseDirectories.Count > 0)
			{
				for ( int i = 0; i < arrayMultipleBaseDirectories.Count; i++ )
				{
					// Separate unparsed folder path from below base directory
					ServerConfigData.WatchedDirectoryType folder = (ServerConfigData.WatchedDirectoryType)arrayMultipleBaseDirectories[i];

					// If we are at the end of string, insert then break
					if (! folder.tempInputSubPath.Contains(@"\"))
					{
						// Now create new nodes for 1st base-auto-wildcard-directory-parsed folders.
						// Also handle grouping of folder nodes 
						// Create new node
						if ( ( !first ) && ( CompareNodeText(folder, nodes, pSelectedFolder, ref newSelectedNode ) ) )
						{
							// Do nothing as CompareNodeText returns true if an appropriate node
							// has been found and has been inserted in tree
						}
						else // The first time through we always create the node
						{
							if (rootNode == null)
							{
								// Without a base node, labels show the full input path. Under the
								// base node, they show the relative inputDirectory.
								InsertNodeInTree(folder, nodes, pSelectedFolder, ref newSelectedNode, folder.fullInputPath);
							}
							else
							{
								InsertNodeInTree(folder, nodes, pSelectedFolder, ref newSelectedNode, folder.inputDirectory);
							}
						}
						// Remove folder and reset index
						arrayMultipleBaseDirectories.Remove(folder);
						// Remove shifts later items left, so stepping i back prevents the item now
						// at index i from being skipped.
						i--; // reset:  setting to -1 so after the for loop control reaches 0.
					}
					else // Cut out parsed off part of path and replace with truncated path.
					{
						// Example: "A\B\C" has its backslash at index 1, so Remove(0, 2) leaves
						// "B\C".
						int iIndex = folder.tempInputSubPath.IndexOf(@"\");
						folder.tempInputSubPath = folder.tempInputSubPath.Remove(0, iIndex + 1);
					}
				}
				// Set first to false so first round no folder name comparisons are carried out.
				first = false;
			}

			// Sorting orders nodes by their text at every level. Only the base node's subtree is
			// expanded.
			this.treeViewFolders.Sort();
			if (rootNode != null)
			{
				rootNode.ExpandAll();
			}

			// Set last window select to selected folder
			if (newSelectedNode == null)
			{
				if (watched.watchedDirs.Count == 0)
				{
					AdjustForZeroWatchedFolders();
				}
				else
				{
					this.treeViewFolders.SelectedNode = this.treeViewFolders.Nodes[0];
				}
			}
			else
			{
				this.treeViewFolders.SelectedNode = newSelectedNode;
			}
		}

		private void AdjustForZeroWatchedFolders()
		{
			// Inverse of AddedFirstWatchedFolder; toggles the same three controls.
			tabControlFolderSettings.Enabled = false;
			buttonCopyFolder.Enabled = false;
			buttonDeleteInputFolder.Enabled = false;
		}
		private void AddedFirstWatchedFolder()
		{
			tabControlFolderSettings.Enabled = true;
			buttonCopyFolder.Enabled = true;
			buttonDeleteInputFolder.Enabled = true;
		}
		private TreeNode InsertNodeInTree(ServerConfigData.WatchedDirectoryType pFolder, TreeNodeCollection pParentNodes, ServerConfigData.WatchedDirectoryType pSelectedFolder, ref TreeNode pSelectedNode, string pNodeText)
		{
			// The node's Tag links it to its configuration object. Selection, rename, copy, delete
			// and drag-drop all read that Tag to find the folder. A null pParentNodes puts the
			// node at top level, and a reference match with pSelectedFolder reports it through
			// pSelectedNode. The node is returned so the caller can use it as the base node.
			TreeNode newNode = new TreeNode(pNodeText);
			newNode.Tag = pFolder;
			newNode.ToolTipText = pFolder.fullInputPath;
			if (pParentNodes == null)  // Use Treeview root nodes
			{
				this.treeViewFolders.Nodes.Add(newNode);
			}
			else  // Use specified parent nodes
			{
				pParentNodes.Add(newNode);
			}

			// Compare current node to last window select to selected folder
			if (pSelectedFolder != null)
			{
				if (pSelectedFolder == pFolder)
				{
					pSelectedNode = newNode;
				}
			}
			return newNode;
		}
	}
}
