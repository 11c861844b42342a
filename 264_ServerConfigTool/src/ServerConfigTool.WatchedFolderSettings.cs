/*
 * Lets the user edit the settings of the selected watched folder (`curWatched`) on the
 * Input/Output, Page Setup, Stamp, Layout and Filters tabs, and places a watched folder's node in
 * the folder tree. Control event handlers first adjust which related controls are enabled, then
 * copy the new value into `curWatched` and set `m_bWatchedConfigDirty`. The `Refresh*` methods
 * push `curWatched` back into the controls while `m_bRefreshing` is set, so the events they raise
 * change enable states but write nothing back. Interval, exclude and stamp lists are edited
 * through modal sub-forms, and each list view is rebuilt from `curWatched` after every change.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Mirilix.Utilities;
using XmlAttribute =	System.Xml.Serialization.XmlAttributeAttribute; using XmlArray=System.Xml.Serialization.XmlArrayAttribute; using XmlArrayItem =System.Xml.Serialization.XmlArrayItemAttribute; using XmlElement=System.Xml.Serialization.XmlElementAttribute; using XmlText = System.Xml.Serialization.XmlTextAttribute; using XmlInclude = System.Xml.Serialization.XmlIncludeAttribute;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.DirectoryServices;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Win32;

namespace Server_Config_Tool
{
	public partial class ServerConfigTool : System.Windows.Forms.Form
	{
		/// <summary>
		/// Searches the tree depth-first, children before the node itself, so the deepest node
		/// whose tooltip path lies inside `pWatched.fullInputPath` receives the new node. For
		/// example, with node tooltip "C:\In" and watched path "C:\In\A\B", removing "C:\In\"
		/// leaves "A\B", which is not rooted, so `InsertNodeInTree` runs under that node and true
		/// ends the whole search. If removing the prefix leaves a rooted path, the loop moves on.
		/// Returns false when no node matched.
		/// </summary>
		private bool CompareNodeText(ServerConfigData.WatchedDirectoryType pWatched, TreeNodeCollection pParentNodes, ServerConfigData.WatchedDirectoryType pSelectedFolder, ref TreeNode pSelectedNode)
		{
			foreach (TreeNode node in pParentNodes)
			{
				if (node.Nodes.Count > 0)
				{
					if (CompareNodeText(pWatched, node.Nodes, pSelectedFolder, ref pSelectedNode))
					{
						return true;
					}
				}

				// The inequality check stops a folder from being inserted under a node with its
				// own path.
				if (pWatched.fullInputPath != (string)node.ToolTipText && pWatched.fullInputPath.Contains(( (string)node.ToolTipText)))
				{
					string fullInputPathMinusNodeText = pWatched.fullInputPath.Replace(( (string)node.ToolTipText + "\\"), "");

					//---Linux paths wont have drive letter
					if(!Path.IsPathRooted(fullInputPathMinusNodeText))
					{
						InsertNodeInTree(pWatched, node.Nodes, pSelectedFolder, ref pSelectedNode, (fullInputPathMinusNodeText));
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Every tab refresh runs with m_bRefreshing set, so the control change events they raise
		/// do not write back into curWatched or mark the config dirty. The flag must be cleared
		/// again at the end, or later user edits would be ignored. With no watched folder there is
		/// nothing to show (the folder settings stay disabled).
		/// </summary>
		private void RefreshWatchedDisplay()
		{
			if (curWatched == null)
				return;
			// While the flag is set, the handlers still update enable states, because they set
			// those before checking the flag. Only writing to `curWatched` is skipped.
			m_bRefreshing = true;

			// Fills the Input/Output tab, including the recursive checkbox and the output radio
			// buttons, whose change events also set the enabled state of the mirrored checkbox and
			// the output directory controls.
			RefreshInputOutputTab();
			RefreshPageSetupTab();
			RefreshStampDisplay();
			RefreshFiltersTab();
			RefreshAdvancedTab();

			m_bRefreshing = false;
		}
		//
		//---Input/Output Tab--------------------------------------------------------------------------
		//
		private void radioButtonOutputSource_CheckedChanged(object sender, System.EventArgs e)
		{
			DoOutputRadioButtonActions();
		}

		private void radioButtonOutputDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			//---This event gets called then set and source output
			//---so just check that one for the do*actions
		}

		private void radioButtonOutputSet_CheckedChanged(object sender, System.EventArgs e)
		{
			DoOutputRadioButtonActions();
		}

		/// <summary>
		/// Sets the output controls from the radio buttons. The directory box and browse button are
		/// usable only for a set output directory. The mirrored checkbox can be enabled only when
		/// the folder is recursive and output does not go to the source folder. The two stored
		/// flags cover the three choices: a set directory leaves both `ignoreOutput` and
		/// `sourceOutput` false.
		/// </summary>
		private void DoOutputRadioButtonActions()
		{
			if (radioButtonOutputSet.Checked)
			{
				textBoxOutputDirectory.Enabled = true;
				textBoxOutputDirectory.BackColor = SystemColors.ActiveCaptionText;
				buttonOutputBrowse.Enabled = true;

				// When recursive is off, this leaves `checkBoxMirrored` as it was;
				// `checkBoxRecursive_CheckStateChanged` disables it then.
				if (checkBoxRecursive.Checked)
				{
					checkBoxMirrored.Enabled = true;
				}
			}
			else if (radioButtonOutputDefault.Checked)
			{
				textBoxOutputDirectory.Enabled = false;
				textBoxOutputDirectory.BackColor = SystemColors.Control;
				buttonOutputBrowse.Enabled = false;

				if (checkBoxRecursive.Checked)
				{
					checkBoxMirrored.Enabled = true;
				}
			}
			else	//---sourceOutput option
			{
				textBoxOutputDirectory.Enabled = false;
				textBoxOutputDirectory.BackColor = SystemColors.Control;
				buttonOutputBrowse.Enabled = false;
				checkBoxMirrored.Enabled = false;
			}

			if (!m_bRefreshing)
			{
				curWatched.ignoreOutput = radioButtonOutputDefault.Checked;
				curWatched.sourceOutput = radioButtonOutputSource.Checked;
				m_bWatchedConfigDirty = true;
			}
		}

		/// <summary>
		/// DWF turns off every raster option. PDF, PSD and PCL-XL keep DPI and line merge but not
		/// color depth. Any other format enables all of them. The blend mode box follows the line
		/// merge checkbox in both of those cases.
		/// </summary>
		private void comboBoxExtension_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (comboBoxExtension.Text)
			{
				case "DWF":
					comboBoxColorDepth.Enabled = false;
					comboBoxDpi.Enabled = false;
					comboBoxBlendMode.Enabled = false;
					checkBoxLineMergeOn.Enabled = false;
					break;
				case "PDF":
				case "PSD":
				case "PCL-XL":
					comboBoxColorDepth.Enabled = false;
					comboBoxDpi.Enabled = true;
					comboBoxBlendMode.Enabled = checkBoxLineMergeOn.Checked;
					checkBoxLineMergeOn.Enabled = true;
					break;
				default:
					comboBoxColorDepth.Enabled = true;
					comboBoxDpi.Enabled = true;
					comboBoxBlendMode.Enabled = checkBoxLineMergeOn.Checked;
					checkBoxLineMergeOn.Enabled = true;
					break;
			}

			if (m_bRefreshing)
			{
				return;
			}

			// The combo shows display names; `m_oFileTypesReverse` maps a display name back to the
			// stored extension value, the reverse of the lookup in `RefreshInputOutputTab`.
			curWatched.extension = ((string)m_oFileTypesReverse[comboBoxExtension.Text]);
			m_bWatchedConfigDirty = true;
		}

		private void comboBoxState_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any state whose text contains "Interval" enables the schedule list. In other states
			// the selection is cleared, which raises the list's selection event and disables the
			// edit and delete buttons.
			if (comboBoxState.Text.Contains("Interval"))
			{
				listViewInterval.Enabled = true;
				buttonIntervalAdd.Enabled = true;
			}
			else
			{
				listViewInterval.Enabled = false;
				buttonIntervalAdd.Enabled = false;
				listViewInterval.SelectedItems.Clear();
			}

			if (m_bRefreshing)
			{
				return;
			}

			curWatched.state = (comboBoxState.Text);
			m_bWatchedConfigDirty = true;
		}

		private void checkBoxRecursive_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Exclude paths apply only to recursive folders, so the exclude list is usable only
			// while recursive is checked. Mirrored input also needs output that does not go to the
			// source folder.
			if (checkBoxRecursive.Checked)
			{
				listViewExclude.Enabled = true;
				buttonExcludeAdd.Enabled = true;

				if (!radioButtonOutputSource.Checked)
				{
					checkBoxMirrored.Enabled = true;
				}
			}
			else
			{
				listViewExclude.Enabled = false;
				buttonExcludeAdd.Enabled = false;
				checkBoxMirrored.Enabled = false;
				listViewExclude.SelectedItems.Clear();
			}

			if (m_bRefreshing)
			{
				return;
			}

			curWatched.recursive = (checkBoxRecursive.Checked);
			m_bWatchedConfigDirty = true;
		}

		private void checkBoxMirrored_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			curWatched.mirroredinput = (checkBoxMirrored.Checked);
			m_bWatchedConfigDirty = true;
		}
		private void checkBoxLineMergeOn_CheckedChanged(object sender, System.EventArgs e)
		{
			comboBoxBlendMode.Enabled = checkBoxLineMergeOn.Checked;

			if (m_bRefreshing)
			{
				return;
			}

			curWatched.lineMergeOn = checkBoxLineMergeOn.Checked;
			m_bWatchedConfigDirty = true;
		}

		private void comboBoxOverwriteOutput_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			curWatched.overwrite = comboBoxOverwriteOutput.Text;
			m_bWatchedConfigDirty = true;
		}

		/// <summary>
		/// Also raised when the browse dialog fills the box, so a browsed path is stored and marked
		/// dirty the same way as a typed one.
		/// </summary>
		private void textBoxOutputDirectory_TextChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			curWatched.outputDirectory = (textBoxOutputDirectory.Text);
			m_bWatchedConfigDirty = true;

		}

		/// <summary>
		/// A rooted path is passed straight to `Process.Start`. A relative path is combined with
		/// the folder's `fullInputPath` and opened only if that directory exists. Any exception is
		/// swallowed, so a bad path does nothing.
		/// </summary>
		private void textBoxOutputDirectory_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				//---Open relative or absolute output path with Explorer
				if(textBoxOutputDirectory.Text != "")
				{
					if(Path.IsPathRooted(textBoxOutputDirectory.Text))
					{
						Process.Start(textBoxOutputDirectory.Text);
					}
					else
					{
						string relOutputPath = System.IO.Path.Combine(curWatched.fullInputPath, textBoxOutputDirectory.Text);
						if (Directory.Exists(relOutputPath))
						{
							Process.Start (relOutputPath);
						}
					}
				}
			}
			catch
			{
			}
		}

		private void listViewInterval_DoubleClick(object sender, System.EventArgs e)
		{
			AddInterval(true);
		}

		private void listViewInterval_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteInterval();
			}
		}

		private void listViewInterval_SelectedIndexChanged(object sender, EventArgs e)
		{
			AdjustIntervalButtonStates();
		}

		/// <summary>
		/// The drag carries only the marker string, not the interval itself.
		/// </summary>
		private void listViewInterval_ItemDrag(object sender, ItemDragEventArgs e)
		{
			DoDragDrop("intervaldrag", DragDropEffects.Copy);
		}

		private void listViewExclude_DoubleClick(object sender, System.EventArgs e)
		{
			AddExclude(true);
		}

		private void listViewExclude_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteExclude();
			}
		}

		private void listViewExclude_SelectedIndexChanged(object sender, EventArgs e)
		{
			AdjustExcludeButtonStates();
		}

		private void buttonOutputBrowse_Click(object sender, System.EventArgs e)
		{
			folderBrowserDialogOutput.Description = "Please select an output directory:";
			DialogResult Result = folderBrowserDialogOutput.ShowDialog(this);
			if (Result == DialogResult.OK)
			{
				textBoxOutputDirectory.Text = folderBrowserDialogOutput.SelectedPath;
			}
		}

		private void buttonIntervalAdd_Click(object sender, System.EventArgs e)
		{
			AddInterval(false);
		}

		private void buttonIntervalEdit_Click(object sender, System.EventArgs e)
		{
			AddInterval(true);
		}

		private void buttonIntervalDelete_Click(object sender, System.EventArgs e)
		{
			DeleteInterval();
		}

		private void buttonExcludeAdd_Click(object sender, System.EventArgs e)
		{
			AddExclude(false);
		}

		private void buttonExcludeEdit_Click(object sender, System.EventArgs e)
		{
			AddExclude(true);
		}

		private void buttonExcludeDelete_Click(object sender, System.EventArgs e)
		{
			DeleteExclude();
		}

		/// <summary>
		/// Edit and delete act on the first selected item, so they are enabled only while at least
		/// one item is selected.
		/// </summary>
		private void AdjustIntervalButtonStates()
		{
			if (listViewInterval.SelectedItems.Count == 0)
			{
				buttonIntervalEdit.Enabled = false;
				buttonIntervalDelete.Enabled = false;
			}
			else
			{
				buttonIntervalEdit.Enabled = true;
				buttonIntervalDelete.Enabled = true;
			}
		}

		private void AdjustExcludeButtonStates()
		{
			if (listViewExclude.SelectedItems.Count == 0)
			{
				buttonExcludeEdit.Enabled = false;
				buttonExcludeDelete.Enabled = false;
			}
			else
			{
				buttonExcludeEdit.Enabled = true;
				buttonExcludeDelete.Enabled = true;
			}
		}

		/// <summary>
		/// When `pEdit` is true, copies the first selected interval into the sub-form and later
		/// writes the results back into that same object. The list item's `Tag` holds the object
		/// from `curWatched.intervals`, so the edit changes the config directly. Otherwise a new
		/// interval owned by `curWatched` is appended. Cancel leaves everything unchanged; any
		/// other dialog result is taken as accepted. The `using` declaration disposes the form when
		/// the method returns.
		/// </summary>
		private void AddInterval(bool pEdit)
		{
			using FormSubInterval intervalEditForm = new FormSubInterval(m_fDpiScaleFactor);
			ServerConfigData.IntervalType selectedInterval = null;

			if (pEdit)
			{
				if (listViewInterval.SelectedItems.Count == 0)
				{
					return;
				}

				selectedInterval = ((ServerConfigData.IntervalType)(listViewInterval.SelectedItems[0].Tag));
				intervalEditForm.Minute = selectedInterval.minute;
				intervalEditForm.Hour = selectedInterval.hour;
				intervalEditForm.Day = selectedInterval.day;
				intervalEditForm.Period = selectedInterval.period;
			}

			// Shown modal, so the dialog closes before the fields are read below.
			DialogResult dlgResult = intervalEditForm.ShowDialog(this);

			if (dlgResult == DialogResult.Cancel)
			{
				return;
			}

			//
			//---Write data back
			//
			if (pEdit)
			{
				selectedInterval.period = (intervalEditForm.Period);
				selectedInterval.minute = (intervalEditForm.Minute);
				selectedInterval.hour = (intervalEditForm.Hour);
				selectedInterval.day = (intervalEditForm.Day);

			}
			else
			{
				curWatched.intervals.Add(new ServerConfigData.IntervalType(curWatched, intervalEditForm.Period, intervalEditForm.Day, intervalEditForm.Hour, intervalEditForm.Minute));
			}

			RefreshIntervalDisplay();
			m_bWatchedConfigDirty = true;
		}

		/// <summary>
		/// Exclude list items are plain strings without a `Tag`, so the selected row is matched to
		/// `curWatched.excludes` by index. This relies on `RefreshExcludeDisplay` adding the items
		/// in the same order as that list. An edit replaces the string at that index; an add
		/// appends one.
		/// </summary>
		private void AddExclude(bool pEdit)
		{
			using FormSubExclude excludeEditForm = new FormSubExclude(m_fDpiScaleFactor, watched.baseDirectory, curWatched.inputDirectory);
			int selectedIndex = 0;
			string selectedExclude = null;

			if (pEdit)
			{
				if (listViewExclude.SelectedItems.Count == 0)
				{
					return;
				}

				selectedIndex = listViewExclude.Items.IndexOf(listViewExclude.SelectedItems[0]);
				selectedExclude = ((string)(curWatched.excludes[selectedIndex]));
				excludeEditForm.ExcludePath = (selectedExclude);
			}

			DialogResult dlgResult = excludeEditForm.ShowDialog(this);

			if (dlgResult == DialogResult.Cancel)
			{
				return;
			}

			//
			//---Write data back
			//
			if (pEdit)
			{
				curWatched.excludes[selectedIndex] = (excludeEditForm.ExcludePath);
			}
			else
			{
				curWatched.excludes.Add(excludeEditForm.ExcludePath);
			}

			RefreshExcludeDisplay();
			m_bWatchedConfigDirty = true;
		}

		private void DeleteInterval()
		{
			// The `||` short-circuits, so the confirmation prompt appears only when something is
			// selected.
			if (listViewInterval.SelectedItems.Count == 0 || !ConfirmDelete("Delete", "Interval"))
			{
				return;
			}

			// Removed by reference using the object stored in the item's `Tag`. Rebuilding the
			// list afterwards clears the selection, so the button update below disables edit and
			// delete.
			curWatched.intervals.Remove(((ServerConfigData.IntervalType)(listViewInterval.SelectedItems[0].Tag)));

			RefreshIntervalDisplay();
			AdjustIntervalButtonStates();
			m_bWatchedConfigDirty = true;
		}

		private void DeleteExclude()
		{
			if (listViewExclude.SelectedItems.Count == 0 || !ConfirmDelete("Delete", "Exclude Path"))
			{
				return;
			}

			// Index-based removal works only because the exclude list view mirrors
			// `curWatched.excludes` in order.
			int selectedIndex = listViewExclude.Items.IndexOf(listViewExclude.SelectedItems[0]);
			curWatched.excludes.RemoveAt(selectedIndex);

			RefreshExcludeDisplay();
			AdjustExcludeButtonStates();
			m_bWatchedConfigDirty = true;
		}

		/// <summary>
		/// Rebuilds the interval rows as period, minute, hour and day columns, and stores each
		/// interval object in its row's `Tag` for later edits and deletes.
		/// </summary>
		private void RefreshIntervalDisplay()
		{
			listViewInterval.Items.Clear();

			foreach (ServerConfigData.IntervalType intervals in curWatched.intervals)
			{
				string day;

				// A missing day is shown as "Daily" only when the period is also missing. A
				// missing day with a period shows an empty cell.
				if (intervals.day == null)
				{
					if (intervals.period == null)	//---this is due to an error by initial GUI programmer
					{
						day = "Daily";
					}
					else
					{
						day = "";
					}
				}
				else
				{
					day = intervals.day;
				}

				ListViewItem lvi = new ListViewItem(new string[] { intervals.period, intervals.minute, intervals.hour, day });
				lvi.Tag = (intervals);
				listViewInterval.Items.Add(lvi);
			}
		}

		private void RefreshExcludeDisplay()
		{
			listViewExclude.Items.Clear();

			foreach (string excludes in curWatched.excludes)
			{
				listViewExclude.Items.Add(excludes);
			}
		}

		/// <summary>
		/// Fills the Input/Output tab from `curWatched` and then rebuilds the interval and exclude
		/// lists.
		/// </summary>
		private void RefreshInputOutputTab()
		{
			textBoxOutputDirectory.Text = (curWatched.outputDirectory);
			checkBoxMirrored.Checked = (curWatched.mirroredinput);
			checkBoxLineMergeOn.Checked = (curWatched.lineMergeOn);
			checkBoxRecursive.Checked = (curWatched.recursive);

			// The extension is looked up in lower case. An extension not in `m_oFileTypes`
			// displays as "PDF". Nothing is stored, because refreshing is in progress.
			if(m_oFileTypes.ContainsKey(curWatched.extension.ToLower()))
			{
				comboBoxExtension.Text = ((string)m_oFileTypes[curWatched.extension.ToLower()]);
			}
			else
			{
				comboBoxExtension.Text = ("PDF");
			}

			comboBoxOverwriteOutput.Text = (curWatched.overwrite);
			comboBoxState.Text = (curWatched.state);

			//---Output section
			if (curWatched.ignoreOutput)
			{
				radioButtonOutputDefault.Checked = true;
			}
			else if (curWatched.sourceOutput)
			{
				radioButtonOutputSource.Checked = true;
			}
			else
			{
				radioButtonOutputSet.Checked = true;
			}
			RefreshIntervalDisplay();
			RefreshExcludeDisplay();
		}
		//
		//---Page Setup Tab---------------------------------------------------------------------------
		//
		private void comboBoxBookmarks_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			PageSetupWarningCheck();
			m_bWatchedConfigDirty = true;
		}

		private void comboBoxProperties_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			PageSetupWarningCheck();
			m_bWatchedConfigDirty = true;
		}

		private void comboBoxHyperlinks_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			PageSetupWarningCheck();
			m_bWatchedConfigDirty = true;
		}

		private void checkBoxBookmarks_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			// The warning is shown before the value is stored. Because it is modal, the store
			// waits until the user closes it, the first time only.
			PageSetupWarningCheck();
			curWatched.bookmarks = (checkBoxBookmarks.Checked);
			m_bWatchedConfigDirty = true;
		}

		private void checkBoxProperties_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			PageSetupWarningCheck();
			curWatched.properties = (checkBoxProperties.Checked);
			m_bWatchedConfigDirty = true;
		}

		private void checkBoxHyperlinks_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			PageSetupWarningCheck();
			curWatched.hyperlinks = (checkBoxHyperlinks.Checked);
			m_bWatchedConfigDirty = true;
		}

		private void comboBoxColorDepth_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			//---Convert to the stored color depth format
			curWatched.colordepth = (string)m_oColorDepthsReverse[comboBoxColorDepth.Text];
			m_bWatchedConfigDirty = true;
		}

		private void comboBoxBlendMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			curWatched.blendmode = comboBoxBlendMode.Text;
			m_bWatchedConfigDirty = true;
		}

		private void comboBoxPageSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			PageSetupWarningCheck();
			curWatched.pagesize = (comboBoxPageSize.Text);
			m_bWatchedConfigDirty = true;
		}

		private void comboBoxOrientation_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			PageSetupWarningCheck();
			curWatched.orientation = (comboBoxOrientation.Text);
			m_bWatchedConfigDirty = true;
		}

		/// <summary>
		/// `TextUpdate` covers typed text and `SelectedIndexChanged` covers picks from the list, so
		/// both ways of changing the scale reach `changeScale`.
		/// </summary>
		private void comboBoxScale_TextUpdate(object sender, System.EventArgs e)
		{
			changeScale();
		}

		private void comboBoxScale_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			changeScale();
		}

		private void comboBoxScale_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			//---Only allow numeric and decimal point keystrokes
			if (!IsNumericInput(e, true))
			{
				// Suppressing the key press stops the character from reaching the combo text, so
				// only the keys accepted by `IsNumericInput` can be typed.
				e.SuppressKeyPress = true;
			}
		}

		private void changeScale()
		{
			if (m_bRefreshing)
			{
				return;
			}

			PageSetupWarningCheck();
			curWatched.scale = (comboBoxScale.Text);
			m_bWatchedConfigDirty = true;
		}

		private void comboBoxDpi_TextUpdate(object sender, System.EventArgs e)
		{
			changeDPI();
		}

		private void comboBoxDpi_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			changeDPI();
		}

		private void comboBoxDpi_KeyDown(object sender, KeyEventArgs e)
		{
			//---Only allow numeric keystrokes
			if (!IsNumericInput(e, false))
			{
				e.SuppressKeyPress = true;
			}
		}

		private void changeDPI()
		{
			if (m_bRefreshing)
			{
				return;
			}

			curWatched.dpi = (comboBoxDpi.Text);
			m_bWatchedConfigDirty = true;
		}

		/// <summary>
		/// Adds a DPI value typed into the combo by creating a value named after that text, with
		/// data 1, under `IMAGE_RESOLUTIONS_KEY` in the local machine hive. The list is reloaded
		/// only if the write succeeded, so a failed write leaves the combo as it was.
		/// </summary>
		private void updateDpiList()
		{
			if (!comboBoxDpi.Items.Contains(comboBoxDpi.Text))
			{
				//---This is one of our allowed items, so add it to the list
				RegistryKey key = null;
				bool registryWritten = false;

				try
				{
					key = Registry.LocalMachine.CreateSubKey(IMAGE_RESOLUTIONS_KEY);
					key.SetValue(comboBoxDpi.Text, 1);
					registryWritten = true;
				}
				catch
				{
					//Do nothing
				}
				finally	// Close registry key even on failure
				{
					if (key != null)
					{
						key.Close();
					}
				}

				//---If we wrote the registry, find out the list again
				if (registryWritten)
				{
					GetDpiListFromRegistry();
				}
			}
		}

		/// <summary>
		/// Rebuilds the DPI choices from the value names under `IMAGE_RESOLUTIONS_KEY`, ordered
		/// numerically, with "[Use default]" first. As strings, "1200" would sort before "300"; as
		/// numbers, "300", "600", "1200" become 300, 600, 1200. If the key is missing, or a name
		/// does not parse as an integer, an exception is thrown and caught. The combo then keeps
		/// its previous items, since it is cleared only after every name has parsed.
		/// </summary>
		private void GetDpiListFromRegistry()
		{
			RegistryKey key = null;

			try
			{
				key = Registry.LocalMachine.OpenSubKey(IMAGE_RESOLUTIONS_KEY);
				string[] valueNames = key.GetValueNames();

				//---Sort the valueNames from smallest to largest,
				//---Because they are alphabetized to the key we use to set them (which messes up the display)
				if (valueNames.Length > 0)
				{
					List<string> valueList = new List<string>(valueNames);
					List<int> intvalueList = new List<int>();
					foreach (string str in valueList)
					{
						intvalueList.Add(Int32.Parse(str));
					}
					intvalueList.Sort();
					valueList.Clear();
					foreach (int i in intvalueList)
					{
						valueList.Add(i.ToString());
					}

					comboBoxDpi.Items.Clear();
					comboBoxDpi.Items.AddRange(valueList.ToArray());
					comboBoxDpi.Items.Insert(0, "[Use default]");
				}
			}
			catch
			{
			}
			finally
			{
				if (key != null)
				{
					key.Close();
				}
			}
		}

		/// <summary>
		/// Decides whether a key may be typed into a numeric combo. Any key with Shift held is
		/// rejected. Delete, Backspace and the Left and Right arrows are accepted. The decimal keys
		/// are accepted only when `pDecimalAllowed` is true, as for scale but not DPI. Top-row and
		/// keypad digits are accepted. Every other key, such as Tab or Home, returns false and is
		/// suppressed by the caller.
		/// </summary>
		private bool IsNumericInput(KeyEventArgs e, bool pDecimalAllowed)
		{
			if (e.Shift)
			{
				//---Shift-anything should be stopped. sadly, this doesn't cover 0-9 the regular way, only the numpad on the right!
				return false;
			}

			if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
			{
				return true;
			}

			if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
			{
				return true;
			}

			if (pDecimalAllowed)
			{
				if (e.KeyValue == 190 || e.KeyValue == 110)	//---decimal point options (period and dot on number pad)
				{
					return true;
				}
			}

			if (e.KeyValue >= 48 && e.KeyValue <= 57)	//---0-9
			{
				return true;
			}

			if (e.KeyValue >= 96 && e.KeyValue <= 105)	//---0-9 again
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// `m_bShowedPageSetupWarning` is never reset here, so the message appears at most once
		/// after it is set, whichever page setup control triggers it.
		/// </summary>
		private void PageSetupWarningCheck()
		{
			if (!m_bShowedPageSetupWarning)
			{
				string warningTitle = "Setting Applies to Plugin Input Files";
				string warningMessage = ("Please note that changes to most Page Setup options (including this one) will ONLY\n" +
										 "affect conversions of input files from AutoCAD, SolidWorks, Word, Excel, and Powerpoint.");

				MessageBox.Show(this, warningMessage, warningTitle);

				m_bShowedPageSetupWarning = true;
			}
		}

		private void RefreshPageSetupTab()
		{
			//---Work around for a missing color depth setting
			if (curWatched.colordepth != null)
			{
				if (m_oColorDepths.ContainsKey(curWatched.colordepth.ToLower()))
				{
					comboBoxColorDepth.Text = ((string)m_oColorDepths[curWatched.colordepth.ToLower()]);
				}
				else
				{
					comboBoxColorDepth.Text = "[Use default]";
				}
			}
			else
			{
				comboBoxColorDepth.Text = null;
			}

			comboBoxPageSize.Text = (curWatched.pagesize);
			comboBoxOrientation.Text = (curWatched.orientation);
			comboBoxBlendMode.Text = (curWatched.blendmode);
			comboBoxScale.Text = (curWatched.scale);
			comboBoxDpi.Text = (curWatched.dpi);
			checkBoxBookmarks.Checked = (curWatched.bookmarks);
			checkBoxProperties.Checked = (curWatched.properties);
			checkBoxHyperlinks.Checked = (curWatched.hyperlinks);
		}
		//
		//---Stamp Tab--------------------------------------------------------------------------------
		//
		private void listViewStamps_DoubleClick(object sender, System.EventArgs e)
		{
			AddStamp(true);
		}

		private void listViewStamps_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteStamp();
			}
		}

		private void listViewStamps_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			AdjustStampsButtonStates();
		}

		private void listViewStamps_ItemDrag(object sender, ItemDragEventArgs e)
		{
			DoDragDrop("stampdrag", DragDropEffects.Copy);
		}

		private void buttonStampAdd_Click(object sender, System.EventArgs e)
		{
			AddStamp(false);
		}

		private void buttonStampEdit_Click(object sender, System.EventArgs e)
		{
			AddStamp(true);
		}

		private void buttonStampDelete_Click(object sender, System.EventArgs e)
		{
			DeleteStamp();
		}

		private void AdjustStampsButtonStates()
		{
			if (listViewStamps.SelectedItems.Count == 0)
			{
				buttonStampEdit.Enabled = false;
				buttonStampDelete.Enabled = false;
			}
			else
			{
				buttonStampEdit.Enabled = true;
				buttonStampDelete.Enabled = true;
			}
		}

		/// <summary>
		/// Works like `AddInterval`: an edit copies the selected stamp's fields into the sub-form
		/// and writes them back into the object in the row's `Tag`. A new stamp is appended to
		/// `curWatched.stamps`. `m_sCurrentMode` is passed on to the sub-form.
		/// </summary>
		private void AddStamp(bool pEdit)
		{
			using FormSubStamp stampEditForm = new FormSubStamp(m_fDpiScaleFactor, m_sCurrentMode);
			ServerConfigData.StampType selectedStamp = null;

			if (pEdit)
			{
				if (listViewStamps.SelectedItems.Count == 0)
				{
					return;
				}

				selectedStamp = ((ServerConfigData.StampType)(listViewStamps.SelectedItems[0].Tag));
				stampEditForm.Stamp = (selectedStamp.brx);
				stampEditForm.StampOpacity = (selectedStamp.opacity);
				stampEditForm.Blendmode = (selectedStamp.blendmode);
				stampEditForm.Rotation = (selectedStamp.rotation);
				stampEditForm.X = (selectedStamp.x);
				stampEditForm.Y = (selectedStamp.y);
				stampEditForm.Page = (selectedStamp.page);
			}

			DialogResult dlgResult = stampEditForm.ShowDialog(this);

			if (dlgResult == DialogResult.Cancel)
			{
				return;
			}

			//
			//---Write data back
			//
			if (pEdit)
			{
				selectedStamp.brx = (stampEditForm.Stamp);
				selectedStamp.opacity = (stampEditForm.StampOpacity);
				selectedStamp.blendmode = (stampEditForm.Blendmode);
				selectedStamp.rotation = (stampEditForm.Rotation);
				selectedStamp.x = (stampEditForm.X);
				selectedStamp.y = (stampEditForm.Y);
				selectedStamp.page = (stampEditForm.Page);
			}
			else
			{
				curWatched.stamps.Add(new ServerConfigData.StampType(curWatched, stampEditForm.Stamp, stampEditForm.StampOpacity, stampEditForm.Blendmode, stampEditForm.Rotation, stampEditForm.X, stampEditForm.Y, stampEditForm.Page));
			}

			RefreshStampDisplay();
			m_bWatchedConfigDirty = true;

		}

		private void DeleteStamp()
		{
			if (listViewStamps.SelectedItems.Count == 0 || !ConfirmDelete("Delete", "Stamp Configuration"))
			{
				return;
			}

			// Removed by reference through the row's `Tag`. Rebuilding the list empties the
			// selection, which the button update then reflects.
			curWatched.stamps.Remove(((ServerConfigData.StampType)(listViewStamps.SelectedItems[0].Tag)));
			RefreshStampDisplay();
			AdjustStampsButtonStates();
			m_bWatchedConfigDirty = true;
		}

		private void RefreshStampDisplay()
		{
			listViewStamps.Items.Clear();

			foreach (ServerConfigData.StampType stamps in curWatched.stamps)
			{
				// Only the file name of the stamp path is shown; for example, "C:\stamps\a.pdf"
				// displays as "a.pdf". The full path stays in the object held by `Tag`.
				ListViewItem lvi = new ListViewItem(new string[] { Path.GetFileName(stamps.brx), stamps.x, stamps.y, stamps.page, stamps.opacity, stamps.rotation, stamps.blendmode });
				lvi.Tag = (stamps);
				listViewStamps.Items.Add(lvi);
			}
		}
		//
		//---Layout Tab
		//
		private void comboBoxLayout_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Both picking a layout and typing one go through `changeLayout`, which does nothing
			// while refreshing.
			changeLayout();
		}

		private void comboBoxLayout_TextUpdate(object sender, EventArgs e)
		{
			changeLayout();
		}

		private void changeLayout()
		{
			if (m_bRefreshing)
			{
				return;
			}

			curWatched.layout = (comboBoxLayout.Text);
			m_bWatchedConfigDirty = true;
		}
		//
		//---Filters Tab
		//
		private void checkBoxDatabaseFilter_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			// Database filtering is kept on while the archive checkbox is off. Setting `Checked`
			// back to true raises this handler again; that second call passes the check and stores
			// true, so the stored value stays on.
			if (!checkBoxDatabaseFilter.Checked && !checkBoxArchive.Checked)
			{
				string title = "Cannot Disable Database Filtering";
				string message = ("Since this folder is configured to have input files remain after conversion,\n" +
								  "disabling the database filter would result in infinite repetitive conversions of any input files.\n" +
								  "Please first change the Archive Settings under the Advanced tab.");
				MessageBox.Show(message, title);
				checkBoxDatabaseFilter.Checked = true;
				return;
			}

			curWatched.filterFromDatabase = (checkBoxDatabaseFilter.Checked);
			m_bWatchedConfigDirty = true;
		}

		private void dateTimePickerDateFilter_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
			{
				return;
			}

			// Stores the picker's formatted display text, not its `DateTime` value.
			curWatched.datefilter = dateTimePickerDateFilter.Text;
			m_bWatchedConfigDirty = true;
		}

		/// <summary>
		/// The picker's checkbox state is read on mouse up and stored in `isDateTimeEnabled`. This
		/// handler has no `m_bRefreshing` check and marks the config dirty on every mouse up.
		/// </summary>
		private void dateTimePickerDateFilter_MouseUp(object sender, MouseEventArgs e)
		{
			if (!(dateTimePickerDateFilter.Checked))
			{
				curWatched.isDateTimeEnabled = false;
			}
			else
			{
				curWatched.isDateTimeEnabled = true;
			}

			m_bWatchedConfigDirty = true;
		}

		private void listViewSubDeny_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteDeny();
			}
		}

		private void listViewSubAllow_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteAllow();
			}
		}

		/// <summary>
		/// Allow and deny share one add button, so whichever box was edited last sets it. Clearing
		/// the box, as `AddDeny` and `EnableDisableFilters` do, disables it.
		/// </summary>
		private void textBoxDeny_TextChanged(object sender, System.EventArgs e)
		{
			if (textBoxDeny.Text != "")
			{
				buttonFilterAdd.Enabled = true;
			}
			else
			{
				buttonFilterAdd.Enabled = false;
			}
		}

		private void textBoxAllow_TextChanged(object sender, System.EventArgs e)
		{
			if (textBoxAllow.Text != "")
			{
				buttonFilterAdd.Enabled = true;
			}
			else
			{
				buttonFilterAdd.Enabled = false;
			}
		}

		private void textBoxDeny_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return && textBoxDeny.Text != "")
			{
				AddDeny();
			}
		}

		private void textBoxAllow_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return && textBoxAllow.Text != "")
			{
				AddAllow();
			}
		}

		/// <summary>
		/// The filter radio buttons choose which list the shared add and delete buttons act on.
		/// </summary>
		private void buttonFilterAdd_Click(object sender, System.EventArgs e)
		{
			if (radioButtonFilterAllow.Checked)
			{
				AddAllow();
			}
			else
			{
				AddDeny();
			}
		}

		private void buttonFilterDelete_Click(object sender, System.EventArgs e)
		{
			if (radioButtonFilterAllow.Checked)
			{
				DeleteAllow();
			}
			else
			{
				DeleteDeny();
			}
		}

		private void listViewSubDeny_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listViewSubDeny.SelectedItems.Count != 0)
			{
				buttonFilterDelete.Enabled = true;
			}
			else
			{
				buttonFilterDelete.Enabled = false;
			}
		}

		private void listViewSubAllow_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listViewSubAllow.SelectedItems.Count != 0)
			{
				buttonFilterDelete.Enabled = true;
			}
			else
			{
				buttonFilterDelete.Enabled = false;
			}
		}

		private void radioButtonFilterDeny_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableDisableFilters();
		}

		private void radioButtonFilterAllow_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableDisableFilters();
		}

		/// <summary>
		/// Switches between allow and deny filtering. Only the active list and its text box stay
		/// enabled. The inactive side's selection and typed text are cleared, and the add button is
		/// disabled until new text is entered. `useAllows` is stored only outside a refresh.
		/// </summary>
		private void EnableDisableFilters()
		{
			buttonFilterAdd.Enabled = false;

			if (!m_bRefreshing)
			{
				curWatched.useAllows = radioButtonFilterAllow.Checked;
				m_bWatchedConfigDirty = true;
			}

			if (radioButtonFilterAllow.Checked)
			{
				listViewSubAllow.Enabled = true;
				textBoxAllow.Enabled = true;
				listViewSubDeny.Enabled = false;
				textBoxDeny.Enabled = false;

				listViewSubDeny.SelectedItems.Clear();
				textBoxDeny.Text = "";
			}
			else
			{
				listViewSubAllow.Enabled = false;
				textBoxAllow.Enabled = false;
				listViewSubDeny.Enabled = true;
				textBoxDeny.Enabled = true;

				listViewSubAllow.SelectedItems.Clear();
				textBoxAllow.Text = "";
			}
		}

		/// <summary>
		/// Appends the typed pattern to both the list view and `curWatched.denys`, which keeps the
		/// two in the same order without a full rebuild. Clearing the text box afterwards disables
		/// the add button through `textBoxDeny_TextChanged`.
		/// </summary>
		private void AddDeny()
		{
			if (textBoxDeny.Text == "")
			{
				return;
			}

			listViewSubDeny.Items.Add(textBoxDeny.Text);
			curWatched.denys.Add(textBoxDeny.Text);
			textBoxDeny.Text = "";

			m_bWatchedConfigDirty = true;

		}
	}
}
