/*
 * Keeps the ordered list of hatch sets and mirrors it as checkable items in the drop-down of
 * redline.ᓶ, where a check means the set is not hidden. The menu is built lazily: the first
 * opening of the owning drop-down calls RefreshMenu, and after that it is rebuilt by the manage
 * dialog, by settings loads and by direct calls. Sets come from profile files, from imports into
 * the preference folder or from saved user settings, and the list order is what SaveUserSettings
 * writes and LoadUserSettings restores. Each rebuild or toggle also refreshes the shape properties
 * panel so it sees the current sets.
 */
using DradeZa.Util;
using Mirilix.Redline;
using Mirilix.Redline.Dialogs;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Redline;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Mirilix.Redline.DockTabs.PropertyPanels.Hatch
{
	public class HatchSetManager : IRedlineControl, IEnumerable<HatchSet>, IEnumerable
	{
		private Redline redline;

		private List<HatchSet> hatchSets;

		/// <summary>
		/// Created once and added back after the hatch set items on every rebuild; having no Tag,
		/// the separator and manage item keep their handlers when RefreshMenu unhooks the others.
		/// </summary>
		private ToolStripSeparator separator;

		private ToolStripMenuItem manageItem;

		/// <summary>
		/// False until the first RefreshMenu; LoadUserSettings rebuilds the menu only once it has
		/// been built.
		/// </summary>
		private bool menuInitialized;

		public HatchSetManager(Redline pRedline)
		{
			this.redline = pRedline;
			this.hatchSets = new List<HatchSet>();
			this.separator = new ToolStripSeparator();
			this.manageItem = new ToolStripMenuItem(Mirilix.Redline.Properties.Resources.ᙆ(), Mirilix.Redline.Properties.Resources.ᑰ());
			this.manageItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			this.manageItem.Click += new EventHandler(this.ManageClick);
			this.menuInitialized = false;
			ToolStripDropDownMenu toolStripDropDownMenu = this.redline.ᓶ.Owner as ToolStripDropDownMenu;
			if (toolStripDropDownMenu != null)
			{
				toolStripDropDownMenu.Opening += new CancelEventHandler(this.MenuOpening);
			}
			// Keeps the manage item's colour in step with colour table changes; hatch set items
			// pick up the colour at each rebuild.
			this.redline.OnColorUpdate += new Redline.RedlineHandler(this.UpdateColors);
		}

		private void UpdateColors()
		{
			this.manageItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
		}

		private void MenuOpening(object sender, CancelEventArgs e)
		{
			if (!this.menuInitialized)
			{
				this.RefreshMenu();
			}
		}

		private void ManageClick(object sender, EventArgs e)
		{
			using (DialogManageHatchSets dialogManageHatchSets = new DialogManageHatchSets(this.redline, this))
			{
				dialogManageHatchSets.ShowDialog(this.redline);
			}
			// Rebuilt after the dialog closes so the menu matches the list again.
			this.RefreshMenu();
		}

		internal void RefreshMenu()
		{
			this.menuInitialized = true;
			ToolStripMenuItem toolStripMenuItem = this.redline.ᓶ;
			// Only items with a Tag are hatch set items; their click handlers are removed before
			// Clear so the dropped items no longer call into this manager.
			foreach (ToolStripItem toolStripItem in toolStripMenuItem.DropDownItems)
			{
				ToolStripMenuItem toolStripMenuItem2 = toolStripItem as ToolStripMenuItem;
				if (toolStripMenuItem2 != null && toolStripMenuItem2.Tag != null)
				{
					toolStripMenuItem2.Click -= new EventHandler(this.HatchSetItemClick);
				}
			}
			toolStripMenuItem.DropDownItems.Clear();
			using (List<HatchSet>.Enumerator enumerator2 = this.hatchSets.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					HatchSet current = enumerator2.Current;
					ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem(current.Title);
					toolStripMenuItem3.Checked = !current.Hidden;
					toolStripMenuItem3.Tag = current;
					toolStripMenuItem3.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
					toolStripMenuItem.DropDownItems.Add(toolStripMenuItem3);
					toolStripMenuItem3.Click += new EventHandler(this.HatchSetItemClick);
				}
			}
			toolStripMenuItem.DropDownItems.Add(this.separator);
			toolStripMenuItem.DropDownItems.Add(this.manageItem);
			// When no properties tab is found, only the menu changes.
			DockTabProperties dockTabProperties = this.redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
			if (dockTabProperties != null)
			{
				dockTabProperties.ShapePropertiesPanel.ᐂ();
				if (dockTabProperties.ActiveAnnotationPropertyPanel == dockTabProperties.ShapePropertiesPanel)
				{
					dockTabProperties.ShapePropertiesPanel.RefreshDisplay();
				}
			}
		}

		private void HatchSetItemClick(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			HatchSet hatchSet = toolStripMenuItem.Tag as HatchSet;
			if (hatchSet != null)
			{
				// Flips Hidden and mirrors it in the check mark, so a hidden set becomes visible
				// and shows checked.
				hatchSet.Hidden = !hatchSet.Hidden;
				toolStripMenuItem.Checked = !hatchSet.Hidden;
				DockTabProperties dockTabProperties = this.redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
				if (dockTabProperties != null)
				{
					dockTabProperties.ShapePropertiesPanel.ᐂ();
					if (dockTabProperties.ActiveAnnotationPropertyPanel == dockTabProperties.ShapePropertiesPanel)
					{
						dockTabProperties.ShapePropertiesPanel.RefreshDisplay();
					}
				}
			}
		}

		internal void LoadProfileHatchSets()
		{
			// Reads the profile folder only while the list is empty, so sets that are already
			// loaded are not joined by a second scan; AddHatchSet also skips any path already
			// present.
			if (this.hatchSets.Count == 0)
			{
				string[] files = Directory.GetFiles(this.redline.ᐚ().ᐁ().ProfilePath, "*.bhx");
				for (int i = 0; i < files.Length; i++)
				{
					string text = files[i];
					this.AddHatchSet(text);
				}
			}
		}

		internal HatchSet FindHatchSet(string pFullPath)
		{
			// Matches paths with Win32Util.ComparePaths rather than plain string equality; returns
			// null when nothing matches.
			using (List<HatchSet>.Enumerator enumerator = this.hatchSets.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					HatchSet current = enumerator.Current;
					if (Win32Util.ComparePaths(current.FullPath, pFullPath))
					{
						return current;
					}
				}
			}
			return null;
		}

		internal HatchSet CreateHatchSet(string pFirst, string pSecond)
		{
			// Appends without the duplicate check that AddHatchSet makes.
			HatchSet hatchSet = new HatchSet(this.redline, pFirst, pSecond);
			this.hatchSets.Add(hatchSet);
			return hatchSet;
		}

		internal HatchSet AddHatchSet(string pFullPath)
		{
			HatchSet hatchSet = this.FindHatchSet(pFullPath);
			if (hatchSet != null)
			{
				return hatchSet;
			}
			hatchSet = new HatchSet(this.redline, pFullPath);
			this.hatchSets.Add(hatchSet);
			return hatchSet;
		}

		/// <summary>
		/// Calls Unload on each set but keeps all of them in the list.
		/// </summary>
		internal void UnloadAll()
		{
			using (List<HatchSet>.Enumerator enumerator = this.hatchSets.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					HatchSet current = enumerator.Current;
					current.Unload();
				}
			}
		}

		internal bool ImportHatchSet(string pFilePath, bool pSilent)
		{
			// Copies the file into the preference folder and loads it from there. Returns false
			// without copying when a set with the target path is already loaded, or when the
			// target file exists and the user answers No or pSilent is set; Yes deletes the old
			// file first. When the source already is the target, nothing is deleted or copied.
			string pPath = PreferenceCan.PREFERENCE_LOCATION_PATH;
			string text = Path.Combine(pPath, Path.GetFileName(pFilePath));
			bool sameFile = Win32Util.ComparePaths(Path.GetFullPath(pFilePath), Path.GetFullPath(text));
			HatchSet hatchSet = this.FindHatchSet(text);
			if (hatchSet != null)
			{
				if (!pSilent)
				{
					this.redline.DoErrorMessage(Mirilix.Redline.Properties.Resources.ᗻ());
				}
				return false;
			}
			if (File.Exists(text))
			{
				if (!pSilent)
				{
					using (DialogQuestion dialogQuestion = new DialogQuestion())
					{
						dialogQuestion.SetRedline(this.redline);
						dialogQuestion.SetupQuestion(Mirilix.Redline.Properties.Resources.ᐁᐚ(), Mirilix.Redline.Properties.Resources.ᗺ(), DialogQuestion.DialogQuestionEnum.Yes_No);
						if (dialogQuestion.ShowDialog(this.redline) == DialogResult.Yes)
						{
							if (!sameFile)
								File.Delete(text);
						}
						else
						{
							return false;
						}
					}
				}
				else
				{
					PDFUtil.Report.MsgSilent(string.Format(Mirilix.Redline.Properties.Resources.ᕑ(), Path.GetFileName(text)));
					return false;
				}
			}
			if (!sameFile)
				File.Copy(pFilePath, text);
			try
			{
				// For a read-only source under the temp folder, the copy's read-only flag is
				// cleared: OR sets the bit and XOR removes it, leaving the other flags, so
				// ReadOnly plus Archive becomes Archive. Both paths are lower-cased before the
				// prefix test, and a failure here is reported while the import still goes on.
				string temporaryFolder = Path.GetTempPath().ToLower();
				string fullFilePath = Path.GetFullPath(pFilePath).ToLower();
				if (fullFilePath.StartsWith(temporaryFolder))
				{
					FileAttributes originalFileAttributes = File.GetAttributes(pFilePath);
					if ((originalFileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						FileAttributes newFileAttributes = File.GetAttributes(text);
						newFileAttributes = ((newFileAttributes | FileAttributes.ReadOnly) ^ FileAttributes.ReadOnly);
						File.SetAttributes(text, newFileAttributes);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			this.AddHatchSet(text);
			return true;
		}

		internal void RemoveHatchSet(HatchSet pHatchSet)
		{
			this.hatchSets.Remove(pHatchSet);
		}

		/// <summary>
		/// Swaps the set with its upper neighbour, so [A, B, C] with B gives [B, A, C]; the first
		/// set, or one not in the list, is left alone. The menu is not rebuilt here.
		/// </summary>
		internal void MoveUp(HatchSet pHatchSet)
		{
			if (this.hatchSets.Contains(pHatchSet))
			{
				int num = this.hatchSets.IndexOf(pHatchSet);
				if (num > 0)
				{
					this.hatchSets.RemoveAt(num);
					this.hatchSets.Insert(num - 1, pHatchSet);
				}
			}
		}

		/// <summary>
		/// Mirror of MoveUp; the last set stays where it is.
		/// </summary>
		internal void MoveDown(HatchSet pHatchSet)
		{
			if (this.hatchSets.Contains(pHatchSet))
			{
				int num = this.hatchSets.IndexOf(pHatchSet);
				if (num != this.hatchSets.Count - 1)
				{
					this.hatchSets.RemoveAt(num);
					this.hatchSets.Insert(num + 1, pHatchSet);
				}
			}
		}

		public void SetRedline(Redline pRedline)
		{
			this.redline.ᐚ().Register("HatchSetManager", this, false);
		}

		public void LoadUserSettings(XmlNode pXmlNode)
		{
			// Replaces the current list. Sets are keyed by their Index attribute and added in
			// ascending key order, so indexes 2, 0, 1 in the file load as 0, 1, 2. A repeated
			// index keeps the later node, and a missing or non-numeric Index makes loading throw.
			this.hatchSets = new List<HatchSet>();
			Dictionary<int, HatchSet> dictionary = new Dictionary<int, HatchSet>();
			XmlNodeList xmlNodeList = pXmlNode.SelectNodes("HatchSet");
			if (xmlNodeList != null)
			{
				foreach (XmlNode xmlNode in xmlNodeList)
				{
					int key = int.Parse(xmlNode.Attributes.GetNamedItem("Index").Value);
					dictionary[key] = new HatchSet(this.redline, xmlNode);
				}
			}
			List<int> list = new List<int>(dictionary.Keys);
			list.Sort();
			foreach (int current in list)
			{
				this.hatchSets.Add(dictionary[current]);
			}
			if (this.menuInitialized)
			{
				this.RefreshMenu();
			}
		}

		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			// Index is the set's position in the list, which LoadUserSettings sorts on, so the
			// order survives a save and a load.
			for (int i = 0; i < this.hatchSets.Count; i++)
			{
				HatchSet hatchSet = this.hatchSets[i];
				pXmlTextWriter.WriteStartElement("HatchSet");
				pXmlTextWriter.WriteAttributeString("Index", i.ToString());
				hatchSet.ᐁ(pXmlTextWriter);
				pXmlTextWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Yields from the live list; changing the list while a caller iterates makes the
		/// enumerator throw.
		/// </summary>
		public IEnumerator<HatchSet> GetEnumerator()
		{
			foreach (HatchSet hatchSet in this.hatchSets)
			{
				yield return hatchSet;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (HatchSet hatchSet in this.hatchSets)
			{
				yield return hatchSet;
			}
		}
	}
}
