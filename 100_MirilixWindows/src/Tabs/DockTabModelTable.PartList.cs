/*
 * Builds and maintains the part tree of the active 3D scene in the tree-list view, with one row
 * per part group and one cell per column. RebuildPartList drives the work: it clears the view and
 * its lookup dictionaries, moves event subscriptions from the previous scene to the new one, and,
 * once annotations are loaded, sets up columns, builds the root node and fills its children
 * recursively before running the filter. Metadata columns, column display order and filter
 * settings are stored as document data, so each document keeps its own. The node lookups map scene
 * nodes to tree nodes so that FindNode and UpdateNode can find rows without walking the whole
 * tree. While annotations are still loading, a timer-driven spinner is drawn over the view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Application;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using Mirilix.Core.Logger.PDF;
using Mirilix.Core.Framework.DocumentView;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D.Shading;
using DradeZa.Util;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.Tabs.Model3D;
using Mirilix.Windows.Tabs.Snippets;
using Mirilix.Windows.UI.Themes.BBTheme;
using Mirilix.Windows.UI.WinForms.Common;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;
using Color = Mirilix.Core.Graphics.BBColor;

namespace Mirilix.Windows.Tabs
{
	public partial class DockTabModelTable : Windows.Dock.DockTab
	{
		// Provides a compare function for column sorting.
		private int ColumnComparer(TLColumn pColumn1, TLColumn pColumn2) => pColumn1.Key.CompareTo(pColumn2.Key);

		private void RebuildPartList(IDocumentContextCore pDocumentContext)
		{
			// While refresh is suspended, the rebuild is not done; the flag records that one is
			// owed, and the view is left unchanged.
			if (_suspendRefresh)
			{
				_rebuildRequiredOnResume = true;
				return;
			}

			List<TLNode> expandedNodes = TLView.GetExpandedNodes();
			HashSet<int> expandedNodeHashes = new HashSet<int>();

			foreach (TLNode expandedNode in expandedNodes)
				if (expandedNode.NestingNode != null)
					expandedNodeHashes.Add((expandedNode.NestingNode as GroupNestingNode).GetHashCode());

			// Clearing nodes and lookups together keeps the scene-node-to-row dictionaries from
			// pointing at rows of the previous tree.
			TLView.ClearAutoNodes();
			ClearLookupDicts();

			// Skipped while the search-text handler is running, so the text being handled is not
			// changed from inside that handler.
			if (!_inSearchTextChanged && string.IsNullOrEmpty(_searchBox.Text) == false)
				_searchBox.Text = string.Empty;

			//Load Model Tab with blank data when no Document open
			if (pDocumentContext == null)
			{
				TLView.ClearAutoNodes(true);
				ClearLookupDicts();
			}

			// The null-conditional chain passes null when there is no document, active scene or 3D
			// annotation.
			GlobalSceneContext scene = GlobalSceneContextFactory.GetWrapper(pDocumentContext?.ActiveScene3D?.Annotation3D?.Scene, PDFUtil.Report);

			// Metadata columns are set up again only when the scene changes or there is none, so
			// the column set is rebuilt once per scene and not on every refresh.
			if (_activeScene3D != scene || scene == null)
				_metadataColumnsInitialized = false;

			// Handlers are removed from the previous scene before any are added. When the same
			// scene is rebuilt, this remove-then-add keeps a single subscription instead of
			// stacking duplicates.
			if (_activeScene3D != null && _activeScene3D.IsDisposed == false)
			{
				//Ensure this is always reset when leaving this tab
				if (_activeScene3D.PartGroup != null)
					_activeScene3D.PartGroup.ForceTransparent = false;

				_activeScene3D.PartEdited -= CurrentSceneOnPartEdited;
				_activeScene3D.RenderMetaStateChanged -= RefreshDisplay;
				_activeScene3D.AnimationEngine.AnimationStarted -= RefreshDisplay;
				_activeScene3D.AnimationEngine.AnimationStopped -= RefreshDisplay;
			}

			// If the page's annotations are not loaded yet, the scene reference is dropped and
			// nothing is subscribed, so no scene events reach this tab until a later rebuild.
			if (pDocumentContext?.ActivePage?.Annotations != null && !pDocumentContext.ActivePage.Annotations.IsLoaded)
			{
				_activeScene3D = null;
				return;
			}

			_activeScene3D = scene;

			if (_activeScene3D == null || _activeScene3D.IsDisposed)
				return;

			_activeScene3D.PartEdited += CurrentSceneOnPartEdited;
			_activeScene3D.RenderMetaStateChanged += RefreshDisplay;
			_activeScene3D.AnimationEngine.AnimationStarted += RefreshDisplay;
			_activeScene3D.AnimationEngine.AnimationStopped += RefreshDisplay;

			Document doc = pDocumentContext.Document;
			// The tree is filled only when annotation loading reports Complete and the scene has a
			// part group; otherwise the spinner runs and the view is rebuilt empty.
			if (Redline.Core.AnnotationManager.LoadAnnotationsStart(doc) == Windows.Support.Annotations.AnnotationManager.LoadStatus.Complete
				&& scene.PartGroup != null)
			{
				SpinnerStop();

				MarkupTabFilterInfo mfi = GetPartFilterInfo(pDocumentContext);

				if (!_metadataColumnsInitialized)
				{
					InitializeMetadataColumns(_activeScene3D, mfi);
					_metadataColumnsInitialized = true;
				}

				RebuildColumnOrder();
				RebuildColumnDropDown();

				// Each column's Filtered flag mirrors the stored filter info, so a column shows as
				// filtered only while filtering as a whole is enabled.
				TLView.FilteringEnabled = mfi.FilteringEnabled;

				foreach (TLColumn mc in TLView.TLColumns)
					mc.Filtered = mfi.FilteringEnabled && mfi.IsColumnFiltered(mc);


				SceneNode part = scene.PartGroup;

				// The root row stands for the scene's whole part group; its children are added
				// depth-first by FillGroupNode after it is registered in the lookup.
				TLNode node = new TLNode(true, false)
				{
					Tag = part
				};

				AddGroupNodeSubItems(node, part);

				TLView.AddAutoNode(node);
				AddLookup(part, node);

				FillGroupNode(part.Children, node);
				ProcessFilterNode(pDocumentContext, node, false);
				_activeScene3D?.InvalidateAll();
			}
			else
				SpinnerStart();

			TLView.Rebuild();

			// Root expansion state is kept per document, keyed by the full file name;
			// pDocumentContext is known non-null here because a null context returned earlier.
			if (_documentRootNodeExpansionState.ContainsKey(pDocumentContext.Document.FullFileName))
				TLView.RestoreRootNodeExpansionState(_documentRootNodeExpansionState[pDocumentContext.Document.FullFileName]);

			RefreshDisplay();
		}

		/// <summary>
		/// If the document has no metadata columns yet, this method also adds the most common metadata keys as columns (up to a maximum of 10)
		/// </summary>
		private void InitializeMetadataColumns(GlobalSceneContext scene, MarkupTabFilterInfo mfi)
		{
			// Keys come back sorted by how many part groups carry a non-empty value for them, most
			// common first.
			var keys = GetMetadataKeys(scene);

			//Remove current metadata columns from the TLView and convert display order into a flat list for manipulation
			List<string> currentDisplayOrder = new List<string>(_columnDisplayOrder);

			// The previous scene's metadata columns are taken out of both the view and a working
			// copy of the display order. The copy then seeds this document's stored order if it
			// has none yet.
			foreach (var mc in _metadataColumns.Values)
			{
				TLView.TLColumns.Remove(mc);
				currentDisplayOrder.Remove(mc.Key);
			}

			//Pull in metadata column info for this document
			DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext;


			//Get the metadata columns for this document. This also automatically inserts any new columns at the end of the column order list.
			_metadataColumns = GetMetadataColumnInfo(pDocumentContext, scene.Annotation3D.NameID);
			_columnDisplayOrder = GetColumnDisplayOrder(pDocumentContext, scene.Annotation3D.NameID, currentDisplayOrder);

			//Add the first 10 default columns
			if (_metadataColumns.Count == 0)
			{
				// Take(10) is applied before duplicates and default column keys are skipped. If,
				// for example, 3 of the top ten keys are default columns, only 7 columns are
				// added.
				foreach (string key in keys.Take(10))
				{
					if (_metadataColumns.ContainsKey(key) || DefaultColumns.Any(c => c.Key == key))
						continue;
					// The metadata columns were removed from the view above, so the index counts
					// the remaining columns plus those added so far. With 4 columns left and 2
					// added, the next column gets index 6.
					TLColumn3DMetadata newcolumn = new TLColumn3DMetadata(TLView.TLColumns.Count + _metadataColumns.Count, key, 200, true);
					// These columns go into the dictionary held in document data, so later
					// rebuilds of the same document see a non-empty set and skip the defaults.
					_metadataColumns.Add(newcolumn.Key, newcolumn);

					//Add new columns into the end of the display column order. Other columns already exist there.
					_columnDisplayOrder.Add(newcolumn.Key);
				}
			}

			//Add metadata columns to the TLView
			foreach (var mc in _metadataColumns)
			{
				// Every metadata column is added to the view and registered with the filter info.
				TLView.AddColumn(mc.Value);
				mfi.Update(mc.Value);
			}
		}

		private void CurrentSceneOnPartEdited(SceneNode sceneNode)
		{
			UpdateNodeAndChildren(sceneNode);
			Invalidate();
		}

		/// <summary>
		/// Counts, for each metadata key, the part groups in the scene that give it a non-empty
		/// value, then returns the keys ordered by that count. If "Material" is set on 5 groups and
		/// "Mass" on 2, "Material" comes first. List.Sort does not keep the order of keys with
		/// equal counts. The scene must have a part group.
		/// </summary>
		internal List<string> GetMetadataKeys(GlobalSceneContext scene)
		{
			//Use a dictionary of strings to counts to track found columns.
			Dictionary<string, int> foundColumns = new Dictionary<string, int>();

			//Query all child and nested part groups for metadata
			foreach (SceneNode part in scene.PartGroup.AllGroups)
			{
				Dictionary<string, string> mdDict = GetMetadataDict(part);
				if (mdDict != null)
				{
					//Iterate through metadata keys and only register ones that have values set
					foreach (KeyValuePair<string, string> md in mdDict)
					{
						string key = md.Key;
						if (!string.IsNullOrEmpty(md.Value))
						{
							if (!foundColumns.TryGetValue(key, out _))
								foundColumns[key] = 1;
							else
								foundColumns[key]++;
						}
					}
				}
			}

			//Sort by found count (descending).
			List<string> foundColumnList = foundColumns.Keys.ToList();
			foundColumnList.Sort((s1, s2) => foundColumns[s2].CompareTo(foundColumns[s1]));

			return foundColumnList;
		}

		private ColumnDisplayOrderList GetColumnDisplayOrder(IDocumentContextCore pDocumentContext, string annotation3DNameID, IEnumerable<string> currentDisplayOrder)
		{
			// Fetches the per-annotation display order from document data, creating and storing
			// one from currentDisplayOrder on first use.
			ColumnDisplayOrderList displayOrder = pDocumentContext.GetData(COLUMNDISPLAYORDER + annotation3DNameID) as ColumnDisplayOrderList;
			if (displayOrder == null)
			{
				displayOrder = new ColumnDisplayOrderList(currentDisplayOrder);
				pDocumentContext.SetData(COLUMNDISPLAYORDER + annotation3DNameID, displayOrder);
			}

			return displayOrder;
		}

		private MetadataColumnDictionary GetMetadataColumnInfo(IDocumentContextCore pDocumentContext, string annotation3DNameID)
		{
			// Gets or creates the per-annotation metadata column dictionary; the stored object is
			// returned, so changes to it persist with the document.
			MetadataColumnDictionary mcs = pDocumentContext.GetData(METADATACOLUMNS + annotation3DNameID) as MetadataColumnDictionary;
			if (mcs == null)
			{
				mcs = new MetadataColumnDictionary();
				pDocumentContext.SetData(METADATACOLUMNS + annotation3DNameID, mcs);
			}
			return mcs;
		}

		// Returns part filter info document data.
		// Document data can't be used after closing the document.
		private MarkupTabFilterInfo GetPartFilterInfo(IDocumentContextCore pDocumentContext)
		{
			if (pDocumentContext == null)
				return null;

			// One filter info object is shared by the whole document under a single key. A new one
			// is sized to the current column count.
			MarkupTabFilterInfo pfi = pDocumentContext.GetData(FILTERS) as MarkupTabFilterInfo;

			if (pfi == null)
			{
				pfi = new MarkupTabFilterInfo(TLView.TLColumns.Count);
				pDocumentContext.SetData(FILTERS, pfi);
			}

			return pfi;
		}

		// Checks a specific part against the filter.
		// Only checks the specified column (not ignored columns).
		private bool Filter3(IDocumentContextCore pDocumentContext, SceneNode partGroup, TLColumn pIgnoreColumn)
		{
			// The filter info is read here without a null check, so this method needs a non-null
			// document context.
			MarkupTabFilterInfo pfi = GetPartFilterInfo(pDocumentContext);

			// For performance don't bother filtering if there are too many parts selected
			if (pfi.FilterAll)
				return true;

			// If filtering isn't turned on, there's no work to do.
			if (!pfi.FilteringEnabled)
				return false;

			// If part isn't valid, hide.
			if (partGroup == null)
				return false;

			// Name
			if (pIgnoreColumn != ColumnName)
				if (pfi.IsColumnFiltered(ColumnName))
					if (pfi.GetFilter3(ColumnName).Filter(partGroup.Name))
						return true;

			// Color (uses sub item text)
			if (pIgnoreColumn != _columnColor)
				if (pfi.IsColumnFiltered(_columnColor))
					if (pfi.GetFilter3(_columnColor).Filter(partGroup.GetColor()))
						return true;

			// Visible
			if (pIgnoreColumn != _columnVisible)
				if (pfi.IsColumnFiltered(_columnVisible))
					if (pfi.GetFilter3(_columnVisible).Filter(partGroup.Visible))
						return true;

			// Render Mode
			if (pIgnoreColumn != ColumnRenderMode)
				if (pfi.IsColumnFiltered(ColumnRenderMode))
				{
					// The override render mode's enum value indexes the dropdown objects, so the
					// filter is matched against the same text the render-mode cell shows.
					MarkupFilter f = pfi.GetFilter3(ColumnRenderMode);
					RenderMode3D.RenderModeEnum renderMode = partGroup.OverrideRenderMode;
					var value = RenderModeMenuItem.RenderModeDropdownObjects[(int)renderMode];
					if (f.Filter(value.ToString()))
						return true;
				}

			// A part with no metadata gives a null dictionary, and GetMetadata turns that into an
			// empty string for each column.
			Dictionary<string, string> mdDict = GetMetadataDict(partGroup);

			// Metadata
			foreach (TLColumn mc in _metadataColumns.Values)
			{
				if (pIgnoreColumn != mc)
					if (pfi.IsColumnFiltered(mc))
						if (pfi.GetFilter3(mc).Filter(GetMetadata(mdDict, mc.Key)))
							return true;
			}

			return false;
		}

		private bool FilterGroupNode(IDocumentContextCore pDocumentContext, TLNode pGroupNode)
		{
			return FilterGroupNode(pDocumentContext, pGroupNode, null);
		}

		/// <summary>
		/// Uses the same column order as Filter3, but reads values from the row's cells instead of
		/// the scene node, so it depends on cells being in TLColumns order. pIgnoreColumn leaves
		/// one column out of the check, and the first column whose filter returns true ends it. A
		/// row whose tag is not a scene node gives false.
		/// </summary>
		private bool FilterGroupNode(IDocumentContextCore pDocumentContext, TLNode pGroupNode, TLColumn pIgnoreColumn)
		{
			MarkupTabFilterInfo pfi = GetPartFilterInfo(pDocumentContext);

			// For performance don't bother filtering if there are too many parts selected
			if (pfi.FilterAll)
				return true;

			// If filtering isn't turned on, there's no work to do.
			if (!pfi.FilteringEnabled)
				return false;

			SceneNode partGroup = pGroupNode.Tag as SceneNode;

			if (partGroup != null)
			{
				// Name
				if (pIgnoreColumn != ColumnName)
				{
					if (pfi.IsColumnFiltered(ColumnName))
					{
						MarkupFilter f = pfi.GetFilter3(ColumnName);
						TLSubItemTextbox textbox = pGroupNode.GetSubItem(GetColumnIndex(ColumnName)) as TLSubItemTextbox;

						if (textbox != null && f.Filter(textbox.Text))
							return true;
					}
				}

				// Color
				if (pIgnoreColumn != _columnColor)
				{
					if (pfi.IsColumnFiltered(_columnColor))
					{
						MarkupFilter f = pfi.GetFilter3(_columnColor);
						// The color cell is a text box rather than a color cell when the part has
						// no color, so the cast gives null here.
						TLSubItemColor colorSIBB = pGroupNode.GetSubItem(GetColumnIndex(_columnColor)) as TLSubItemColor;

						// A node with no color sub-item is checked against the filter with an
						// empty color value.
						if (f.Filter(colorSIBB != null ? WinExtentions.ToBBColor(colorSIBB.Color) : (Color?)null))
							return true;
					}
				}

				// Visible
				if (pIgnoreColumn != _columnVisible)
				{
					if (pfi.IsColumnFiltered(_columnVisible))
					{
						MarkupFilter f = pfi.GetFilter3(_columnVisible);
						TLSubItemCheckbox si = pGroupNode.GetSubItem(GetColumnIndex(_columnVisible)) as TLSubItemCheckbox;

						if (si != null && f.Filter(si.Checked))
							return true;
					}
				}

				// Render Mode
				if (pIgnoreColumn != ColumnRenderMode)
				{
					if (pfi.IsColumnFiltered(ColumnRenderMode))
					{
						MarkupFilter f = pfi.GetFilter3(ColumnRenderMode);
						TLSubItemCombobox si = pGroupNode.GetSubItem(GetColumnIndex(ColumnRenderMode)) as TLSubItemCombobox;

						// The combobox's selected item is cast to RenderModeMenuItem so its
						// display string is what gets filtered.
						if (si != null && f.Filter((si.SelectedItem as RenderModeMenuItem).String))
							return true;
					}
				}

				Dictionary<string, string> mdDict = GetMetadataDict(partGroup);

				//Metadata
				foreach (TLColumn mc in _metadataColumns.Values)
				{
					if (pIgnoreColumn != mc)
						if (pfi.IsColumnFiltered(mc))
							if (pfi.GetFilter3(mc).Filter(GetMetadata(mdDict, mc.Key)))
								return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Linear search by reference; returns -1 when the column is not in the view.
		/// </summary>
		private int GetColumnIndex(TLColumn pColumn)
		{
			for (int i = 0; i < TLView.TLColumns.Count; i++)
				if (TLView.TLColumns[i] == pColumn) return i;
			return -1;
		}

		public void UpdateNode(SceneNode group, out bool pRebuildRequired)
		{
			// NOTE: "pRebuildRequired" is never set to false because it is possible for the array of sub items to get out of order with the main node array.
			pRebuildRequired = true;
			// The row's cells are discarded and rebuilt from the scene node, so they follow the
			// current column order.
			TLNode node = FindNode(group);
			if (node != null)
			{
				node.ClearSubItems();
				AddNodeSubItems(node, group);
			}
		}

		public void UpdateNodeAndChildren(SceneNode node)
		{
			UpdateNode(node, out bool rebuildRequired);
			// AllGroups is walked after the node itself, so every nested group's row is refreshed.
			// Because UpdateNode always reports true, the view is always rebuilt.
			foreach (SceneNode item in node.AllGroups)
				UpdateNode(item, out rebuildRequired);

			if (rebuildRequired)
				TLView.Rebuild();
		}

		private void FillGroupNode(IEnumerable<SceneNode> childParts, TLNode pNode)
		{
			// Depth-first: each child row inherits its parent's image, is registered in the
			// lookup, and then has its own children filled before the next sibling.
			foreach (SceneNode part in childParts)
			{
				List<SceneNode> children = part.Children;
				TLNode node = new TLNode(true, false)
				{
					Tag = part,
					ImageName = pNode.ImageName
				};

				AddGroupNodeSubItems(node, part);

				pNode.AddChild(node);
				AddLookup(part, node);

				FillGroupNode(children, node);
			}
		}

		public Dictionary<string, string> GetMetadataDict(SceneNode part)
		{
			if (part.MetaData == null)
				return null;

			// Only the "RHAdobeMeta" entry supplies column metadata; a part without it yields
			// null, like a part with no metadata at all.
			if (part.MetaData.TryGetValue("RHAdobeMeta", out U3DMetaData md))
				return md.RHAdobeMetaData;

			return null;
		}

		private string GetMetadata(IReadOnlyDictionary<string, string> metadataDict, string key)
		{
			return metadataDict != null && metadataDict.TryGetValue(key, out string value) ? value : string.Empty;
		}

		private void AddNodeSubItems(TLNode pNode, SceneNode group)
		{
			Dictionary<string, string> sMetaDataDictionary = null;

			if (group.MetaData != null && group.MetaData.TryGetValue("RHAdobeMeta", out U3DMetaData md))
				sMetaDataDictionary = md.RHAdobeMetaData;

			// Holds the scene's read-only state; it sets ReadOnly on color cells and is passed to
			// the editable text cells.
			bool is3dWritable = _activeScene3D.IsReadOnly;

			// Exactly one cell is added per column, in column order. GetColumnIndex and
			// FilterGroupNode rely on this to find a column's cell by index.
			foreach (TLColumn column in TLView.TLColumns)
			{
				if (column == ColumnName)
				{
					string sName = group.Name;
					bool isRoot = group.Parent == null;
					// A group without a parent is labelled "Model", and its name cell gets true
					// for the third argument whatever the scene's state.
					if (isRoot)
						sName = "Model";
					pNode.AddSubItem(new TLSubItemTextbox(sName, false, is3dWritable || isRoot));
				}
				else if (column == _columnColor)
				{
					Color? color = group.GetColor();
					// A part with no color gets an empty text cell instead of a color cell;
					// FilterGroupNode then filters it as a null color.
					if (color != null)
						pNode.AddSubItem(new TLSubItemColor(color.Value.ToGDIColor()) { ReadOnly = is3dWritable });
					else
						pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
				}
				else if (column == _columnVisible)
				{
					bool visible = group.Visible;
					pNode.AddSubItem(new TLSubItemCheckbox(visible));
				}
				else if (column == ColumnRenderMode)
				{
					RenderMode3D.RenderModeEnum renderMode = group.OverrideRenderMode;
					pNode.AddSubItem(new TLSubItemCombobox(RenderModeMenuItem.RenderModeDropdownObjects, (int)renderMode, false));
				}
				else if (sMetaDataDictionary != null)
				{
					if (sMetaDataDictionary.TryGetValue(column.Key, out string metaValue))
						pNode.AddSubItem(new TLSubItemTextbox(metaValue, false, is3dWritable));
					else
						pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false));
				}
				else
				{
					pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false));
				}
			}
		}

		private void AddGroupNodeSubItems(TLNode pNode, SceneNode groupParent)
		{
			AddNodeSubItems(pNode, groupParent);
		}

		private TLNode FindGroupNode(SceneNode group)
		{
			// Falls back to scanning the top-level auto nodes for one whose GroupTag is this
			// group.
			if (_groupNodeLookup.TryGetValue(group, out TLNode node))
				return node;

			return TLView.AutoNodes.FirstOrDefault(x => x.GroupTag == group);
		}

		// Returns the node containing a context, or null if it isn't in the table.
		public int CachedNodeLocationIndex { get; set; }
		public TLNode FindNode(SceneNode group)
		{
			if (group != null)
			{
				// The row stored in the lookup is checked with TryFindNode, which accepts it only
				// if it is tagged with the group and has no GroupTag; otherwise its subtree is
				// searched. The group lookup is tried next.
				if (_nodeLookupDict.TryGetValue(group, out TLNode node))
				{
					TLNode foundNode = TryFindNode(group, node);
					if (foundNode != null)
						return foundNode;
				}

				if (_groupNodeLookup.TryGetValue(group, out node))
					return TryFindNode(group, node);
			}

			return null;
		}

		// Checks to see if this node is the specified group, otherwise searches
		// the children recursively until the group is found.
		private TLNode TryFindNode(SceneNode group, TLNode pNode)
		{
			// Returns the first match in depth-first order, or null when the subtree has none.
			if ((pNode.Tag == group) && (pNode.GroupTag == null))
			{
				return pNode;
			}
			else
			{
				foreach (var node in pNode.Children)
				{
					TLNode foundNode = TryFindNode(group, node);
					if (foundNode != null)
						return foundNode;
				}
			}
			return null;
		}

		protected void ClearLookupDicts()
		{
			_nodeLookupDict.Clear();
			_groupNodeLookup.Clear();
		}

		protected void AddLookup(SceneNode group, TLNode pNode)
		{
			// A later registration for the same scene node replaces the earlier one.
			_nodeLookupDict[group] = pNode;
		}

		private void CopyTreeContextMenuToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The menu item's Tag holds the text to copy; null or empty text leaves the clipboard
			// unchanged.
			string copyText = _copyTreeContextMenuToolStripMenuItem.Tag as string;

			if (!String.IsNullOrEmpty(copyText))
				Clipboard.SetText(copyText);
		}

		private void ExpandTreeContextMenuToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The context menu's Tag holds the cell that was clicked, and its parent row's
			// collapsed state is toggled.
			ATLSubItem si = _contextMenuStripTree.Tag as ATLSubItem;

			si.Parent.Collapsed = !si.Parent.Collapsed;
		}

		private void SpinnerStart()
		{
			// The timer's Enabled state serves as the loading flag read by TLViewPaint and
			// SpinnerStop.
			_spinner.Reset();
			_timerLoading.Start();
		}

		private void SpinnerStop()
		{
			if (_timerLoading.Enabled)
			{
				// The extra refresh repaints the view without the spinner once loading ends; it
				// only happens if the spinner was running.
				_timerLoading.Stop();
				TLView.Refresh();
			}
		}

		private void TLViewPaint(object sender, PaintEventArgs e)
		{
			if (_timerLoading.Enabled)
			{
				// The spinner radius is a quarter of the view height, capped at 64: a
				// 200-pixel-high view gets 50, and a 400-pixel one gets 64. It is drawn at the
				// centre of the view.
				int r = Math.Min(TLView.Height / 4, 64);
				int x = TLView.Width / 2;
				int y = TLView.Height / 2;
				_spinner.Draw(e.Graphics, BBTheme.Theme.UIBackgroundColor, r, new Point(x, y));
			}
		}

		private void TimerLoadingTick(object sender, EventArgs e)
		{
			// Each tick advances the animation and forces a repaint, which draws the new frame
			// through TLViewPaint.
			_spinner.Tick();
			TLView.Refresh();
		}

		public void ShowSelectedModelNode(SceneNode pPart, IEnumerable<SceneNode> pSelectedParts)
		{
			// The recursive overload visits each top-level node and collects every row it changes.
			// The selection is then applied to all of them in one call, followed by a single
			// repaint.
			List<TLNode> updatedNodes = new List<TLNode>();

			foreach (var node in TLView.Nodes)
			{
				ShowSelectedModelNode(node, pPart, pSelectedParts, updatedNodes);
			}

			TLView.UpdateSelectedNodes(updatedNodes, false);
			TLView.Invalidate();
		}
	}
}
