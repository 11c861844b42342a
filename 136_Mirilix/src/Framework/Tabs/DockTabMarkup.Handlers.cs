using System;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using Mirilix.Framework.Tabs.Markup;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Utilities.GUI;
using DradeZa;
using DradeZa.Spaces;
using Mirilix.Framework.Support.Annotations;
using DradeZa.Remote;
using Mirilix.Properties;

namespace Mirilix.Framework.Tabs
{
	/// <summary>
	/// Markup List tab for docked navigation window.
	/// </summary>
	public partial class DockTabMarkup : DockTab
	{
		/// <summary>
		/// Clear out the filter before closing tab.
		/// </summary>
		private void HandleTabClosing(object sender, EventArgs e)
		{
			// Runs the same steps as a search change so the tab closes with no filter or search
			// left on the list; all of it happens while bInSearchMode is set, and the finally block always
			// clears it.
			try
			{
				// Raised for the whole teardown and always lowered in the finally block, even when
				// the early return below is taken or a step throws.
				bInSearchMode = true;

				// clearing the search / filter
				if (m_oDocContext == null)
				{
					// With no active document there is no filter or node state to undo.
					return;
				}

				MarkupFilterInfo filter;

				filter = GetMarkupFilterInfo(m_oDocContext);

				if (filter.FilteringEnabled || filter.FilterAll)
				{
					// FilterAll is inverted through ToggleMarkups before Clear, so the toolbar's
					// filter mode is switched back and not merely wiped.
					if (filter.FilterAll)
					{
						// Invert the Filter option on the Markup Manager Toolbar
						filter.ToggleMarkups();
					}

					// Clear the filter options
					filter.Clear();
					filter.FilteringEnabled = false;

					// The list is rebuilt before the view refresh, so the page view redraws
					// against nodes that no longer carry the filter.
					RebuildMarkupList(m_oDocContext);

					Redline.Core.DoViewRefresh();
				}

				// Clear the search results
				bool searchHidden = true;
				string searchText = m_oSearchBox.Text;

				// Hidden nodes only need testing again when the new text does not extend the last
				// search (sLastSearchBoxText). For example, going from "wal" to "wall" can only hide more nodes,
				// so hidden ones stay hidden; going from "wall" to "" must unhide them.
				if (!string.IsNullOrEmpty(sLastSearchBoxText) && searchText.StartsWith(sLastSearchBoxText))
				{
					searchHidden = false;
				}

				// Set the filter for every node
				bool valuesChanged = false;
				m_oSearchFilteredAnnotations.Clear();

				// Only the children of each root node are searched; the root nodes themselves are
				// never hidden here.
				foreach (TLNode rootNode in tlView.Nodes)
				{
					foreach (TLNode tlNode in rootNode.Children)
					{
						if (ApplySearch(tlNode, searchText, searchHidden, ref valuesChanged))
						{
							if (!string.IsNullOrEmpty(searchText))
							{
								// A match under a root opens that root, but only for a non-empty
								// search, so clearing the text does not expand every group.
								rootNode.SetCollapse(false);
							}
						}
					}
				}
				// The text is saved only after every node has been checked, so the next call
				// compares against the search just applied.
				sLastSearchBoxText = searchText;

				// Node positions are recomputed on every pass, because hiding or unhiding rows
				// shifts the layout even when no annotation visibility changed.
				tlView.RebuildLocations(true);

				// Refresh
				if (valuesChanged)
				{
					// The page view is redrawn only when an annotation's visibility actually
					// flipped, so an unchanged search costs no redraw.
					Redline.Core.DoViewRefresh();
				}
			}
			finally
			{
				bInSearchMode = false;
			}
		}

		/// <summary>
		/// Recursively searches nodes for any that should be hidden based on a search text
		/// </summary>
		/// <param name="pNode">The node that is currently being manipulated</param>
		/// <param name="pSearchText">The search text being looked for in node</param>
		/// <param name="pSearchHidden">Whether hidden nodes have to be searched again</param>
		/// <param name="pVisibilityChanged">Whether the visibilty of nodes have changed</param>
		/// <returns>Whether the search text was found in node or a subnode of node</returns>
		private bool ApplySearch(TLNode pNode, string pSearchText, bool pSearchHidden, ref bool pVisibilityChanged)
		{
			// To speed up the filter search, avoid searching markups that aren't visible
			// However, if the search is different than the last one, we need to unhide nodes
			if (!pSearchHidden && pNode.Hidden)
			{
				// A hidden node is skipped along with its whole subtree and reports no match, so a
				// narrowing search never reveals anything under it. Its markup stays among those
				// the search hides, as the set was emptied before this pass.
				if (pNode.Tag is AnnotationMarkup hiddenAnnotation)
					m_oSearchFilteredAnnotations.Add(hiddenAnnotation);
				return false;
			}
			// A node with no match is hidden, which also hides all its children, even children
			// that would match.
			bool hideCurrentNode = !pNode.Search(pSearchText, true);
			if (hideCurrentNode && pNode.Tag is AnnotationMarkup searchedAnnotation)
				m_oSearchFilteredAnnotations.Add(searchedAnnotation);
			if (pNode.Hidden != hideCurrentNode)
			{
				pNode.Hidden = hideCurrentNode;
				AnnotationMarkup annotation = pNode.Tag as AnnotationMarkup;
				if (annotation != null)
				{
					// Only nodes tagged with a markup count as a visibility change and pass the
					// new state on; group or header nodes change only in the list.
					pVisibilityChanged = true;

					SetAnnotationFiltered(annotation, hideCurrentNode);
				}
			}
			bool found = !hideCurrentNode;
			// Children are searched only under a visible node; a hidden parent's subtree keeps its
			// old hidden flags.
			if (!pNode.Hidden)
			{
				foreach (TLNode tlnode in pNode.Children)
				{
					bool childFound = ApplySearch(tlnode, pSearchText, pSearchHidden, ref pVisibilityChanged);
					if (childFound)
					{
						found = true;
						if (!string.IsNullOrEmpty(pSearchText))
						{
							// A match below this node expands it, but only for a non-empty search.
							pNode.SetCollapse(false);
						}
					}
				}
			}
			return found;
		}

		/// <summary>
		/// True when the last search of the list hid the markup's row, or the row of a group the
		/// markup belongs to; a context other than the list's own always gives false.
		/// </summary>
		public bool AnnotationIsSearchFiltered(DocumentContext pContext, AnnotationMarkup pAnnotation)
		{
			if (m_oDocContext != pContext)
				return false;
			bool filtered = false;
			while (pAnnotation != null && !filtered)
			{
				filtered = m_oSearchFilteredAnnotations.Contains(pAnnotation);
				pAnnotation = pAnnotation.GroupParent as AnnotationMarkup;
			}
			return filtered;
		}

		public override ContextMenuStrip BuildContextMenu()
		{
			ContextMenuStrip c = FormsUtil.BuildContextMenu();

			this.copyMenuItem = new ToolStripMenuItem(Resources.StrCopy, Resources.copy, new EventHandler(OnCopyClick));
			this.expandMenuItem = new ToolStripMenuItem(Resources.StrExpand, null, new EventHandler(OnExpandClick));

			c.Items.AddRange(new ToolStripItem[] { this.copyMenuItem, this.expandMenuItem });
			ColorUtil.UpdateContextMenu(c);
			return c;
		}

		private void OnCopyClick(object sender, EventArgs e)
		{
			// The Copy item reads its text from its own Tag, which this method never sets; with an
			// empty or null Tag nothing reaches the clipboard.
			string text = (sender as ToolStripMenuItem).Tag as string;
			if (!string.IsNullOrEmpty(text))
			{
				Clipboard.SetText(text);
			}
		}

		private void OnExpandClick(object sender, EventArgs e)
		{
			if (tlView.SelectedNode != null)
			{
				tlView.SelectedNode.Collapsed = !tlView.SelectedNode.Collapsed;
			}
		}

		public TLView TLView
		{
			get
			{
				return tlView;
			}
		}

		public bool DisableEvents
		{
			get
			{
				return bSettingSelectedNodes;
			}

			set
			{
				this.bSettingSelectedNodes = value;
			}
		}
		
		public DocumentContext DocumentContext
		{
			get
			{
				return m_oDocContext;
			}
		}

		/// <summary>
		/// True when the hide-all filter of the tab's document is on; false without a document.
		/// </summary>
		public bool HasHiddenAllMarkups
		{
			get { return m_oDocContext != null && GetMarkupFilterInfo(m_oDocContext).FilterAll; }
		}

		public List<TLColumn> UserDefinedColumns
		{
			get
			{
				return lastVisible;
			}
		}
		
		public List<TLColumn> DefaultColumns
		{
			get
			{
				return new List<TLColumn>
				{
					m_oSubject, m_oPage, m_oPageIndex, m_oLock, m_oStatus, m_oCheckmark, m_oAuthor, m_oDate, m_oCreationDate, m_oDepth, m_oColor, m_oDisplayDateX, m_oDisplayDateY, m_oWidth, m_oHeight, m_oComments, m_oLength, m_oArea, m_oWallArea, m_oVolume, m_oCount, m_oMeasurement, m_oLabel, m_oSequence, m_o3D, m_oLayer, m_oSpace, m_oCapture
				};
			}
		}

		/// <summary>
		/// The built-in column with the given serialization key, or null when none has it.
		/// </summary>
		public TLColumn GetBuiltInColumn(string pKey)
		{
			return DefaultColumns.Find(c => c != null && c.SerializationKey == pKey);
		}

		public TLNode SelectedNode
		{
			get
			{
				return this.tlView.SelectedNode;
			}
		}

		/// <summary>
		/// Selects the <see cref="SelectedNode"/> associated to the group.
		/// </summary>
		/// <param name="pGroupMember">The annotation that is a member of a group</param>
		public void SelectGroupNode(Annotation pGroupMember)
		{
			// Anything that is not a markup clears the selection, so the list never keeps a stale
			// row for an annotation it cannot show.
			if (pGroupMember == null || !(pGroupMember is AnnotationMarkup))
			{
				tlView.SelectedNode = null;
				return;
			}

			AnnotationMarkup member = (AnnotationMarkup)pGroupMember;
			AnnotationMarkup group = null;

			if (member.IsGroupedParent)
			{
				group = member;
			}
			else if (member.IsGroupedChild)
			{
				// A grouped child resolves to its group parent; a markup that is neither parent
				// nor child falls through and clears the selection.
				group = member.GroupParent as AnnotationMarkup;
			}

			if (group != null)
			{
				// Attempt to locate the group node
				foreach (TLNode aNode in TLView.AutoNodes)
				{
					if (aNode.GroupTag == group)
					{
						TLView.SelectedNode = aNode;
						return;
					}
				}
			}

			TLView.SelectedNode = null;
		}

		/// <summary>
		/// Selects the <see cref="SelectedNode"/> associated to the annotation.
		/// </summary>
		/// <param name="pAnnotation"></param>
		public void SelectNodeForAnnotation(Annotation pAnnotation)
		{
			TLNode aNode = FindNode(pAnnotation);
			if (aNode != null)
			{
				tlView.SelectedNode = aNode;
				tlView.ForceNodeVisible(aNode, true);
			}
		}

		private bool ForwardMouseWheel(object sender, MouseEventArgs e)
		{

			// pass this onto the zoom window to process
			Point screenPoint = this.tlView.PointToScreen(e.Location);
			screenPoint = PointToClient(screenPoint);
			// Returns true without forwarding when the point falls inside this tab; the
			// wheel goes to the input manager only when the point is outside.
			if (ClientRectangle.Contains(screenPoint))
			{
				return true;
			}

			Redline.Core.InputManager.MouseWheel(tlView, e);
			return false;
		}

		public override void OnMouseWheel(object sender, MouseEventArgs e)
		{
			Control c = sender as Control;
			if (c != null)
			{
				// The point is converted from the sender's coordinates to the list's own, so
				// scrolling lands on the right rows whichever child control raised the event.
				Point mouseClientPt = c.PointToScreen(e.Location);
				Point convertedPt = this.tlView.PointToClient(mouseClientPt);
				e = new MouseEventArgs(e.Button, e.Clicks, convertedPt.X, convertedPt.Y, e.Delta);
			}

			this.tlView.DoMouseWheel((object)tlView, (MouseEventArgs)e);
		}

		private void ForwardKeyDown(object sender, KeyEventArgs e)
		{
			base.OnKeyDown(sender, e);
		}

		private void ForwardKeyUp(object sender, KeyEventArgs e)
		{
			base.OnKeyUp(sender, e);
		}

		/// <summary>
		/// Left empty, so key events reach the base handlers only through ForwardKeyDown and
		/// ForwardKeyUp.
		/// </summary>
		protected override void OnKeyDown(object sender, KeyEventArgs e)
		{
		}

		protected override void OnKeyUp(object sender, KeyEventArgs e)
		{
		}

		protected override void OnKeyPress(object sender, KeyPressEventArgs e)
		{
		}

		public override DockSideEnu DefaultDockSide
		{
			get
			{
				return DockSideEnu.Bottom;
			}
		}

		public bool ContainsRedactMarkup
		{
			get
			{
				foreach (TLNode cNode in tlView.AutoNodes)
				{
					AnnotationRedact annot = cNode.Tag as AnnotationRedact;
					if (annot != null)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Performs the same functionality as if you had pressed the 'Filter Mode' button on the markup manager
		/// </summary>
		public void ToggleMarkups()
		{
			// Clear any search text
			if (!string.IsNullOrEmpty(m_oSearchBox.Text))
			{
				// The search text is cleared first so the toggled filter is not combined with an
				// old search.
				m_oSearchBox.Text = string.Empty;
			}

			// Execute as the user clicking on the 'Filter Mode' button
			if (m_oDocContext != null)
			{
				// The active and input annotations are cleared before toggling, since the one
				// being edited may be filtered out of the list.
				m_oDocContext.ActiveAnnotation = null;
				Redline.Core.InputManager.CurrentInputAnnotation = null;

				MarkupFilterInfo filter = GetMarkupFilterInfo(m_oDocContext);
				filter.ToggleMarkups();

				RebuildMarkupList(m_oDocContext);

				Redline.Core.DoViewRefresh();
			}
		}

		/// <summary>
		/// Attempts to find the matching data in md Column and adds to outString.
		/// </summary>
		/// <param name="pMarkup"></param>
		/// <param name="pKey"></param>
		/// <param name="pGetGroupDataIfAvailable">If the markup is a member of a group, passing 
		/// <b>true</b> will look for the group data instead of the markup member data</param>
		/// <param name="pColumnName"></param>
		/// <param name="pMarkupData"></param>
		public void GetData(AnnotationMarkup pMarkup, string pKey, bool pGetGroupDataIfAvailable,
			out string pColumnName, out string pMarkupData)
		{
			pColumnName = null;
			pMarkupData = null;

			TLNode aMarkupNode;
			if (!pGetGroupDataIfAvailable)
			{
				aMarkupNode = FindNode(pMarkup);
			}
			else
			{
				// The group node is tried first; a markup with no group node falls back to its own
				// node.
				aMarkupNode = (FindGroupNode(pMarkup) ?? FindNode(pMarkup));
			}

			// The out values stay null when no node exists or no column has the key.
			if (aMarkupNode == null) { return; }

			foreach (TLColumn aColumn in tlView.TLColumns)
			{
				if (aColumn.SerializationKey == pKey)
				{
					pColumnName = aColumn.Text;
					pMarkupData = aMarkupNode.GetSubItem(aColumn).GetSummaryString(true);
					return;
				}
			}
		}

		public void RefreshSpaces(Page pPage)
		{
			bool changed = false;

			foreach (TLNode aNode in tlView.AutoNodes)
			{
				AnnotationMarkup aMarkup = aNode.Tag as AnnotationMarkup;
				if (aMarkup != null && pPage == aMarkup.Page)
				{
					// Each markup node is expected to hold a textbox sub-item in the space column;
					// the cast throws if it does not.
					TLSubItemTextbox sub = (TLSubItemTextbox)(aNode.GetSubItem(m_oSpace));
					string ss = aMarkup.GetSpace();
					if (ss != sub.Text)
					{
						sub.Text = ss;
						changed = true;
					}
				}
			}

			// A full rebuild runs only when some text changed, since new text can alter sorting
			// and row heights; otherwise a repaint is enough.
			if (changed)
			{
				tlView.Rebuild(true);
			}
			else
			{
				tlView.Invalidate();
			}
		}

		public void RefreshSpaces()
		{
			bool changed = false;

			foreach (TLNode aNode in tlView.AutoNodes)
			{
				AnnotationMarkup aMarkup = aNode.Tag as AnnotationMarkup;
				if (aMarkup != null)
				{
					TLSubItemTextbox sub = (TLSubItemTextbox)(aNode.GetSubItem(m_oSpace));
					string ss = aMarkup.GetSpace();
					if (ss != sub.Text)
					{
						sub.Text = ss;
						changed = true;
					}
				}
			}

			if (changed)
			{
				tlView.Rebuild(true);
			}
			else
			{
				tlView.Invalidate();
			}
		}

		/// <summary>
		/// Refreshes the display based on changes to the 3D view name
		/// </summary>
		public void RefreshView3D()
		{
			bool changed = false;

			foreach (TLNode aNode in tlView.AutoNodes)
			{
				AnnotationMarkup aMarkup = aNode.Tag as AnnotationMarkup;
				if (aMarkup != null)
				{
					TLSubItemTextbox sub = (TLSubItemTextbox)(aNode.GetSubItem(m_o3D));
					string ss = aMarkup.View3DName;
					if (ss != sub.Text)
					{
						sub.Text = ss;
						changed = true;
					}
				}
			}

			if (changed)
			{
				tlView.Rebuild(true);
			}
			else
			{
				tlView.Invalidate();
			}
		}

		/// <summary>
		/// To be able to update specific columns based on annotation updates, we need to expose the columns to anything using the tab.
		/// </summary>
		public TLColumn ColumnSubject
		{
			get
			{
				return this.m_oSubject;
			}
		}

		public TLColumn ColumnPage
		{
			get
			{
				return this.m_oPage;
			}
		}

		public TLColumn ColumnPageIndex
		{
			get
			{
				return this.m_oPageIndex;
			}
		}

		public TLColumn ColumnLock
		{
			get
			{
				return this.m_oLock;
			}
		}

		public TLColumn ColumnStatus
		{
			get
			{
				return this.m_oStatus;
			}
		}

		public TLColumn ColumnChecked
		{
			get
			{
				return this.m_oCheckmark;
			}
		}

		public TLColumn ColumnAuthor
		{
			get
			{
				return this.m_oAuthor;
			}
		}

		public TLColumn ColumnDate
		{
			get
			{
				return this.m_oDate;
			}
		}

		public TLColumn ColumnDateCreation
		{
			get
			{
				return this.m_oCreationDate;
			}
		}

		public TLColumn ColumnColor
		{
			get
			{
				return this.m_oColor;
			}
		}

		public TLColumn ColumnX
		{
			get
			{
				return this.m_oDisplayDateX;
			}
		}

		public TLColumn ColumnY
		{
			get
			{
				return this.m_oDisplayDateY;
			}
		}

		public TLColumn ColumnWidth
		{
			get
			{
				return this.m_oWidth;
			}
		}

		public TLColumn ColumnHeight
		{
			get
			{
				return this.m_oHeight;
			}
		}

		public TLColumn ColumnDepth
		{
			get
			{
				return this.m_oDepth;
			}
		}

		public TLColumn ColumnComments
		{
			get
			{
				return this.m_oComments;
			}
		}

		public TLColumn ColumnMeasureLength
		{
			get
			{
				return this.m_oLength;
			}
		}

		public TLColumn ColumnMeasureArea
		{
			get
			{
				return this.m_oArea;
			}
		}

		public TLColumn ColumnMeasureWallArea
		{
			get
			{
				return this.m_oWallArea;
			}
		}

		public TLColumn ColumnMeasureVolume
		{
			get
			{
				return this.m_oVolume;
			}
		}

		public TLColumn ColumnMeasureCount
		{
			get
			{
				return this.m_oCount;
			}
		}

		public TLColumn ColumnMeasureMeasurement
		{
			get
			{
				return this.m_oMeasurement;
			}
		}

		public TLColumn ColumnLabel
		{
			get
			{
				return this.m_oLabel;
			}
		}

		public TLColumn ColumnSequence
		{
			get
			{
				return this.m_oSequence;
			}
		}

		public TLColumn ColumnView3D
		{
			get
			{
				return this.m_o3D;
			}
		}

		public TLColumn ColumnLayer
		{
			get
			{
				return this.m_oLayer;
			}
		}

		public TLColumn ColumnSpace
		{
			get
			{
				return this.m_oSpace;
			}
		}

		public TLColumn ColumnCapture
		{
			get
			{
				return this.m_oCapture;
			}
		}

		#region Annotation Handlers
		private void OnBatchAnnotationsProcessed(List<BatchAnnotationManager.AnnEventItem> pItems, string pDescription, bool pInvalid, bool pOption1, bool pOption2)
		{
			// Nothing to process when the batch is invalid or no document is active.
			if (pInvalid || m_oDocContext == null)
			{
				return;
			}

			bool wasChange = false;

			// Rebuilds are suspended while the whole batch is applied, so N items cost one rebuild
			// instead of N.
			tlView.SuspendRebuild();
			foreach (BatchAnnotationManager.AnnEventItem item in pItems)
			{
				Annotation pAnnotation = item.Annotation;

				if (IgnoreDocTemp(pAnnotation.Document))
				{
					continue;
				}

				// Items from temporary remote documents are applied even though they belong to a
				// document other than the active one.
				if (pAnnotation.Document.IsTempRemote || m_oDocContext.Document == pAnnotation.Document)
				{
					bool triggerRebuild = false;
					switch (item.ItemType)
					{
						case BatchAnnotationManager.AnnEventEnum.Add:
							InternalAnnotationModifiedMarkup(pAnnotation, out triggerRebuild);
							break;
							
						case BatchAnnotationManager.AnnEventEnum.Delete:
							InternalAnnotationRemovedMarkup(pAnnotation, out triggerRebuild);
							break;
							
						case BatchAnnotationManager.AnnEventEnum.Update:
							UpdateNode(pAnnotation, out triggerRebuild);
							break;
							
						case BatchAnnotationManager.AnnEventEnum.UpdateParent:
							UpdateNode(pAnnotation, out triggerRebuild);
							break;
					}

					// The rebuild flag accumulates over the batch, so one item that needs a
					// rebuild is enough to trigger it.
					wasChange |= triggerRebuild;
				}
			}
			tlView.ResumeRebuild();

			if (wasChange)
			{
				tlView.Rebuild(false);
			}

			//if an annotation is already selected, we want to make sure that it stays selected after any forced rebuild
			List<Annotation> activeAnnots = m_oDocContext.ActiveAnnotations;
			if (activeAnnots == null || activeAnnots.Count == 0)
			{
				tlView.SelectedNode = null;
				return;
			}

			if (Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotationsCount == 0)
			{
				List<TLNode> nodes = FindNodes(activeAnnots);
				tlView.UpdateSelectedNodes(nodes, false);
				if (nodes.Count == 1)
				{
					tlView.ForceNodeVisible(nodes[0], true);
				}
			}
			else
			{
				List<TLNode> groupNodes = FindNodes(Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations);
				bool flag = false;
				foreach (TLNode node in groupNodes)
				{
					// The selection is replaced only when some group member is not already
					// selected, so an unchanged selection is not reset.
					if (!tlView.SelectedNodes.Contains(node))
					{
						flag = true;
					}
				}
				if (flag)
				{
					tlView.UpdateSelectedNodes(groupNodes, false);
				}
			}
		}

		/// <summary>
		/// Call when we need to rebuild the entire markup list.
		/// </summary>
		private void EndRebuild()
		{
			// The flag is cleared before rebuilding, so work done during the rebuild is not
			// deferred again.
			bDeletingAnnot = false;
			if (bUpdateMarkupList)
			{
				RebuildMarkupList(m_oDocContext);
			}
			else
			{
				tlView.Rebuild(false);
			}

			RefreshDisplay();
		}
		
		/// <summary>
		/// Call before any time we want to rebuild the markup tab
		/// </summary>
		private void BeginRebuild()
		{
			bDeletingAnnot = true;
			bUpdateMarkupList = false;
		}

		/// <summary>
		/// Updates the list for the current display scale.
		/// </summary>
		private void UpdateDpi()
		{
			// The list is scaled from a base of 72 units per inch; for example, a scale of 1.5
			// gives 108.
			tlView.UpdateDPI(72 * Redline.BaseScaleX, 72 * Redline.BaseScaleY);
			this.Refresh();
		}

		private void OnPreferencesChanged()
		{
			tlView.WordWrap = APreferences.Keg.MarkupTabWordWrap;

			//- Update the user-defined columns, so we can toggle the rich-text support
			if (bResizingColumn != APreferences.Keg.MarkupTabUseRichText)
			{
				bResizingColumn = APreferences.Keg.MarkupTabUseRichText;
				RebuildMarkupList(m_oDocContext);
			}
		}

		private void OnDocumentRedraw(Document pDocument, bool pValue)
		{

			RefreshDisplay();
		}

		private void OnDocumentRebuildRequested(DradeZa.Document pDocument)
		{
			if (this.m_oDocContext == null || this.m_oDocContext.Document != pDocument)
			{
				return;
			}
			this.RebuildMarkupList(this.m_oDocContext);
		}

		/// <summary>
		/// Event handler for new spaces.
		/// </summary>
		/// <param name="pSpace"></param>
		private void OnSpaceAdded(Space pSpace)
		{
			if (this.m_oDocContext == null)
			{
				return;
			}

			// Space events during a batch transaction are ignored here.
			if (pSpace.Page.InBatchSpaceTransaction)
			{
				return;
			}

			if (pSpace.Document == this.m_oDocContext.Document)
			{
				this.RefreshSpaces(pSpace.Page);
			}
		}

		/// <summary>
		/// Event handler for space deletion.
		/// </summary>
		/// <param name="pPage"></param>
		private void OnPageSpacesDeleted(Page pPage)
		{
			if (this.m_oDocContext == null)
			{
				return;
			}

			if (pPage.Document == this.m_oDocContext.Document)
			{
				this.RefreshSpaces(pPage);
			}
		}

		/// <summary>
		/// Event handler for Space deletion
		/// </summary>
		/// <param name="pSpace"></param>
		private void OnSpaceDeleted(Space pSpace)
		{
			if (this.m_oDocContext == null)
			{
				return;
			}

			if (pSpace.Page.InBatchSpaceTransaction)
			{
				return;
			}

			if (pSpace.Document == this.m_oDocContext.Document)
			{
				this.RefreshSpaces(pSpace.Page);
			}
		}

		/// <summary>
		/// Event handler for space change.
		/// </summary>
		/// <param name="pSpace"></param>
		private void OnSpaceChanged(Space pSpace)
		{
			if (this.m_oDocContext == null)
			{
				return;
			}

			if (pSpace.Page.InBatchSpaceTransaction)
			{
				return;
			}

			if (pSpace.Document == this.m_oDocContext.Document)
			{
				this.RefreshSpaces(pSpace.Page);
			}
		}

		/// <summary>
		/// Event handler for page moves.
		/// </summary>
		/// <param name="pPage"></param>
		private void OnPageMoved(Page pPage)
		{
			if (this.m_oDocContext == null)
			{
				return;
			}

			if (pPage.Document == this.m_oDocContext.Document)
			{
				this.RefreshSpaces(pPage);
			}
		}

		/// <summary>
		/// Event handler for space renames.
		/// </summary>
		/// <param name="pDoc"></param>
		private void OnSpacesRenamed(Document pDoc)
		{
			if (this.m_oDocContext == null)
			{
				return;
			}

			if (pDoc == this.m_oDocContext.Document)
			{
				this.RefreshSpaces();
			}
		}

		private void OnView3DChanged(Annotation3D pAnnotation, View3D pView)
		{
			if (this.m_oDocContext == null)
			{
				return;
			}

			if (pAnnotation.Document == this.m_oDocContext.Document)
			{
				this.RefreshView3D();
			}
		}

		private void OnDocumentViewChanged(DocumentView pView)
		{
			RefreshDisplay();
		}

		void OnUnitsChanged(UnitsEnu pUnits)
		{
			RebuildMarkupList(m_oDocContext);
		}

		private void OnAnnotationSelectedChanged(List<Annotation> pAnnotations)
		{
			// Deny recursive calls to annotation selected changed.
			// The bSettingSelectedNodes guard and the batch check stop this handler from running again while it
			// is changing the selection, and from running mid-batch; the finally block clears
			// bSettingSelectedNodes once this call has set it.
			if (bSettingSelectedNodes || Redline.Core.BatchAnnotationManager.AnyQueing) { return; }
			try
			{
				bSettingSelectedNodes = true;

				if (pAnnotations == null || pAnnotations.Count == 0)
				{
					tlView.SelectedNode = null;
				}
				else
				{
					List<TLNode> nodes = FindNodes(pAnnotations);
					// When the lookup finds nothing, nodes are matched again by tag directly,
					// taking at most one node per annotation.
					if (nodes.Count == 0)
					{
						// we can only fail to find a node if an annotation was deleted earlier
						// we don't want the node to select a group that doesn't exist
						// so search Twice

						// Search for ones with tags.
						foreach (Annotation aMarkup in pAnnotations)
						{
							foreach (TLNode aNode in tlView.AutoNodes)
							{
								if (aNode.Tag == aMarkup && !nodes.Contains(aNode))
								{
									nodes.Add(aNode);
									break;
								}
							}
						}
					}

					// Update the selected nodes.
					tlView.UpdateSelectedNodes(nodes, false);

					// Single nodes force visibility.
					if (nodes.Count == 1)
					{
						tlView.ForceNodeVisible(nodes[0], true);
					}

					// If all nodes are part of the same group, select the group node if it exists
					bool sameGroup = true;
					AnnotationMarkup lastGroup = null;
					TLNode lastParent = null;

					foreach (TLNode aNode in nodes)
					{
						Annotation aMarkup = aNode.Tag as Annotation;
						if (aMarkup != null)
						{
							bool ok = false;
							if (aNode.Parent != null &&
								aNode.Parent.GroupTag != null)
							{
								// Get the first parent that has a Tag (so we have to check our direct parent, and then our parents
								// until we find the group that started all of this)
								lastParent = aNode.Parent;
								// Walks up while the parent has a tag, so lastParent ends at the
								// outermost tagged ancestor of the group.
								while (lastParent.Parent != null && lastParent.Parent.Tag != null)
								{
									lastParent = lastParent.Parent;
								}

								AnnotationMarkup pParent = aNode.Parent.GroupTag as AnnotationMarkup;

								if (lastGroup == null)
								{
									lastGroup = pParent;
									ok = true;
								}
								else if (lastGroup == pParent)
								{
									ok = true;
								}
							}
							// One markup outside a group, or in a different group, marks the whole
							// selection as mixed.
							sameGroup &= ok;
						}
					}

					// When every selected markup belongs to one group, the selection moves to that
					// group's top node.
					if (sameGroup && lastParent != null)
					{
						tlView.UpdateSelectedNodes(new List<TLNode>() { lastParent }, false);
						tlView.ForceNodeVisible(lastParent, true);
					}
				}

				// clear the alt key-downs
				if ((Control.ModifierKeys & Keys.Alt) != Keys.Alt)
				{
					Redline.Core.InputManager.SetAltDown(false);
				}

				// We sync all the the selections in native order, so no need to refresh "DisplayOrder"
				RefreshDisplay();
			}
			finally
			{
				bSettingSelectedNodes = false;
			}
		}

		void OnDocumentContextClosed(DocumentContext pContext)
		{
			if (pContext.Document != null && pContext.Document.RemoteDocument is StudioRemoteDocument)
			{
				StudioRemoteDocument remote = pContext.Document.RemoteDocument as StudioRemoteDocument;
				// Unsubscribes the handler added when the context opened, so a closed remote
				// document no longer delivers attached annotations.
				remote.OnAnnotationAttached -= new HandlerAnnotation(DocumentContextEvents_AnnotationAdded);
			}

			if (m_oDocContext == pContext)
			{
				StopRefreshTimer();
				tlView.ClearAutoNodes(false);
				RefreshDisplay();
			}
		}

		void OnActiveDocumentContextChanged(DocumentContext pContext)
		{

			// clear the last one
			StopRefreshTimer();
			// update, but don't set tag info
			m_oDocContext = pContext;
			// A context that is set but not yet opened gets no rebuild here; the rebuild waits for
			// the open event.
			if (m_oDocContext != null && !m_oDocContext.Opened)
			{
				return;
			}

			RebuildMarkupList(m_oDocContext);
			RefreshDisplay();
		}

		void OnDocumentContextOpened(DocumentContext pContext, bool pActivate)
		{
			if (pContext.Document != null && pContext.Document.RemoteDocument is StudioRemoteDocument)
			{
				StudioRemoteDocument remote = pContext.Document.RemoteDocument as StudioRemoteDocument;
				remote.OnAnnotationAttached += new HandlerAnnotation(DocumentContextEvents_AnnotationAdded);
			}

			if (pActivate)
			{
				m_oDocContext = pContext;
				RebuildMarkupList(m_oDocContext);
				RefreshDisplay();
			}
		}

#if REPEATED_DECLARATION
		void OnDocumentLoaded(Document pDocument)
		{
			DocumentContext context = Redline.Core.ActiveDocumentContext;
			if (context != null && context.Document == pDocument && Document.IsLoaded(pDocument))
			{
				RebuildMarkupList(context);
			}
		}
#endif

		void OnDocumentChanged(Document pDocument)
		{
			if (m_oDocContext == null)
			{
				return;
			}

			if (pDocument == m_oDocContext.Document)
			{
				RebuildMarkupList(m_oDocContext);
			}
		}
		#endregion

		#region Redline handlers

		private void OnAnnotationUpdated(DradeZa.Annotations.Annotation pAnnotation)
		{
			// This event is a NOP during batch transactions. Handled when batch transaction ends.
			if (Redline.Core.BatchAnnotationManager.AnyQueing || IgnoreDocTemp(pAnnotation.Document))
			{
				return;
			}
			this.ProcessAnnotationUpdate(pAnnotation);
		}

		/// <summary>
		/// Called when an annotation has been updated.
		/// </summary>
		public void ProcessAnnotationUpdate(Annotation pAnnotation)
		{
			// Annotation events may come from another thread; the update is marshalled to the UI
			// thread before touching the list.
			if (InvokeRequired)
			{
				BeginInvoke(new HandlerAnnotation(UpdateAnnotationNode), pAnnotation);
			}
			else
			{
				UpdateAnnotationNode(pAnnotation);
			}
		}

		private void UpdateAnnotationNode(DradeZa.Annotations.Annotation pAnnotation)
		{
			bool triggerRebuild;
			this.UpdateNode(pAnnotation, out triggerRebuild);

			// A full rebuild only when the node update says layout changed; otherwise a repaint.
			if (triggerRebuild)
			{
				this.tlView.Rebuild(true);
			}
			else
			{
				this.tlView.Invalidate();
			}
		}

		private void OnAnnotationsPasted(System.Collections.Generic.List<DradeZa.Annotations.Annotation> pAnnotations)
		{
			this.ProcessAnnotationPaste(pAnnotations);
		}

		/// <summary>
		/// Called when annotations have been pasted.
		/// </summary>
		public void ProcessAnnotationPaste(List<Annotation> pAnnotations)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new HandlerAnnotationList(PasteAnnotationNodes), pAnnotations);
			}
			else
			{
				PasteAnnotationNodes(pAnnotations);
			}
		}

		private	void PasteAnnotationNodes(System.Collections.Generic.List<DradeZa.Annotations.Annotation> pAnnotations)
		{
			this.AddMarkup(pAnnotations);
		}

		private void OnAnnotationSelectedForInput(Annotation pAnnotation)
		{
			this.ProcessAnnotationSelectForInput(pAnnotation);
		}

		/// <summary>
		/// Called when an annotation becomes selected for input
		/// </summary>
		public void ProcessAnnotationSelectForInput(Annotation pAnnotation)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new HandlerAnnotation(SelectAnnotationForInput), pAnnotation);
			}
			else
			{
				SelectAnnotationForInput(pAnnotation);
			}
		}

		private void SelectAnnotationForInput(DradeZa.Annotations.Annotation pAnnotation)
		{
			// The new annotation isn't always selected in the group, even though it's part of the group.
			// So, select the annotation if it is not selected.
			if (!Redline.Core.ActiveDocumentContext.IsAnnotationSelectedInGroup(pAnnotation))
			{
				// bSetCheckedMarkupNodeCollapseStates is set only around the selection call, so handlers can tell a selection made
				// for input from one the user made.
				bSetCheckedMarkupNodeCollapseStates = true;
				SelectNodeForAnnotation(pAnnotation);
				bSetCheckedMarkupNodeCollapseStates = false;
			}
		}
		#endregion
	}
}
