/*
 * Groups a multi-selection of batch tree nodes by the ID of the plot file they belong to, and each
 * group gathers its selected drawing nodes keyed by drawing path. Both helpers do the grouping in
 * their constructor, so Groupings is already filled once an instance exists. The layout helper
 * also lists the full paths of the selected drawings. It works out one layout name shared by all
 * of them, or an empty string when they differ.
 */
#region Usings
using System.Collections.Generic;
using System.Linq;

using Mirilix.Plugins.UI.WinForms.TreeListView;
#endregion

namespace SelviDex.Batch
{
	/// <summary>
	/// Helper class for Batch's multiselect to create the dictionary of BatchCADDrawingCollections.
	/// </summary>
	class BatchMultiSelectHelper : IBatchMultiSelect
	{
		#region Private Variables
		Dictionary<uint, BatchCADDrawingCollection> m_oGroups;
		List<TLNode> m_oSelectedNodes;
		#endregion

		#region Constructors
		public BatchMultiSelectHelper(List<TLNode> selectedNodes)
		{
			//  Init
			this.m_oGroups = new Dictionary<uint, BatchCADDrawingCollection>();
			// The list is kept by reference, and GroupNodes reads it during construction.
			this.m_oSelectedNodes = selectedNodes;

			// Group the nodes
			GroupNodes();
		}
		#endregion

		#region Properties
		public Dictionary<uint, BatchCADDrawingCollection> Groupings
		{
			get
			{
				return this.m_oGroups;
			}
		}
		#endregion

		#region Methods
	
		public void GroupNodes()
		{
			if (m_oSelectedNodes.Count > 0)
			{
				foreach (var node in m_oSelectedNodes)
				{
					var batchNode = node as BatchTLNode;
					var batchTree = node as BatchTLTree;
					// A selected plot file tree forms its own group, a drawing node is grouped
					// under its parent tree, and a node that is neither is skipped.
					if (batchTree == null)
					{
						batchTree = node.Parent as BatchTLTree;
					}

					if (batchTree != null)
					{
						BatchCADDrawingCollection collection = null;
						// Selecting a plot file tree alone creates an empty group for it, so the
						// presence of a group does not mean it holds drawings.
						if (!Groupings.TryGetValue(batchTree.PlotFile.ID, out collection))
						{
							collection = new BatchCADDrawingCollection();
							Groupings.Add(batchTree.PlotFile.ID, collection);
						}
						if (batchNode != null)
						{
							collection.Add(batchNode);
						}
					}
				}
			}
		}


		#endregion
	}

	internal class BatchMultiSelectLayoutHelper : IBatchMultiSelect
	{
		#region Private Variables
		Dictionary<uint, BatchCADDrawingCollection> m_oGroups;
		List<string> m_oFileNames;
		string m_sLayoutName;
		private List<TLNode> m_oSelectedNodes;
		#endregion

		#region Constructor

		public BatchMultiSelectLayoutHelper(List<TLNode> selectedNodes)
		{
			//  Init
			this.m_oGroups = new Dictionary<uint, BatchCADDrawingCollection>();
			this.m_oFileNames = new List<string>();
			this.m_sLayoutName = string.Empty;
			this.m_oSelectedNodes = selectedNodes;


			// Group the nodes
			GroupNodes();
		}
		#endregion

		#region Properties

		public Dictionary<uint, BatchCADDrawingCollection> Groupings
		{
			get
			{
				return this.m_oGroups;
			}
		}

		internal List<string> FileNames
		{
			get { return this.m_oFileNames; }
		}

		internal string Layout
		{
			get { return this.m_sLayoutName; }
		}
		#endregion

		#region Methods

		public void GroupNodes()
		{
			// Get layout from first selected node
			// Make sure all the selected nodes are using the same layout.
			// If not clear layout name.
			if (m_oSelectedNodes.Count > 0)
			{
				// The reference layout comes from the first selected node, and if that node is a
				// plot file tree with no children the name stays empty.
				var selectedNode = m_oSelectedNodes[0] as IBatchTLNode;

				if (selectedNode is BatchTLTree)
				{
                    var tree = selectedNode as BatchTLTree;
					if (tree.ChildCount > 0)
					{
						// Only the first child of a selected tree sets the reference layout, and
						// the tree's other children are not compared.
						var childNode = tree.Children.First() as BatchTLNode;
						m_sLayoutName = childNode.CADDrawing.Layout;
					}
				}
				else
				{
					m_sLayoutName = selectedNode.CADDrawing.Layout;
				}

				foreach (var node in m_oSelectedNodes)
				{
					var batchNode = node as BatchTLNode;
					if (batchNode != null)
					{
						// File names are recorded in selection order with duplicates kept, and a
						// selected tree's drawings are listed only if they are selected
						// themselves.
						m_oFileNames.Add(batchNode.CADDrawing.FullPath);
						// After the name has been cleared, any later drawing with a non-empty
						// layout differs from the empty string, so the result stays empty.
						if (batchNode.CADDrawing.Layout != m_sLayoutName)
						{
							m_sLayoutName = string.Empty;
						}
					}

					var batchTree = node as BatchTLTree;
					if (batchTree == null)
					{
						batchTree = node.Parent as BatchTLTree;
					}

					if (batchTree != null)
					{
						BatchCADDrawingCollection collection = null;
						if (!Groupings.TryGetValue(batchTree.PlotFile.ID, out collection))
						{
							collection = new BatchCADDrawingCollection();
							Groupings.Add(batchTree.PlotFile.ID, collection);
						}
						if (batchNode != null)
						{
							collection.Add(batchNode);
						}
					}
				}
			}
		}

		#endregion
	}

}
