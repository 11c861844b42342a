/*
 * Decides which selected batch nodes can take part in a multi-select move up or down by one place,
 * and gathers drawings into move collections. The helper base walks the selection in the order its
 * subclass supplies: top to bottom for up, reversed for down. While building NodesToMove it tracks
 * which slots are already held by blocked or moved nodes. The move collections apply a similar
 * rule within one plot file: they skip leading drawings packed against the edge and keep every
 * drawing from the first one with room onward. The path-keyed BatchCADDrawingCollection serves the
 * plain grouping helpers.
 */
#region Usings
using System.Collections.Generic;
using System.Linq;

using Mirilix.Plugins.UI.WinForms.TreeListView;
#endregion

namespace SelviDex.Batch
{
	/// <summary>
	/// Helper class for Batch's multiselect Move Operation to create the dictionary of IBatchMoveCADDrawingCollections.
	/// </summary>
	internal class BatchMultiSelectMoveUpHelper : BatchMultiSelectMoveHelperBase, IBatchMultiSelectMove
	{
		public BatchMultiSelectMoveUpHelper(List<TLNode> selectedNodes, BatchData batch) : base(selectedNodes, batch)
		{
		}

		internal override bool AvailableSlotCheck(int index, int lastSelectedIndex)
		{
			// A drawing at index 0 cannot move up, and neither can one directly below the
			// previously added drawing, because that slot is still taken.
			return index > 0 && !((index - 1) == lastSelectedIndex);
		}

		internal override IBatchMoveCADDrawingCollection CreateBatchCADCollection()
		{
			return new BatchMoveUpCADDrawingCollection();
		}

		internal override IEnumerable<TLNode> GetSelectedNodes()
		{
			return SelectedNodes;
		}

		internal override int NextIndex
		{
			get
			{
				return -1;
			}
		}

		internal override bool BoundsCheck(int index)
		{
			return (index > 0);
		}
	}

	internal class BatchMultiSelectMoveDownHelper : BatchMultiSelectMoveHelperBase, IBatchMultiSelectMove
	{
		public BatchMultiSelectMoveDownHelper(List<TLNode> selectedNodes, BatchData batch) : base(selectedNodes, batch)
		{
		}

		internal override bool AvailableSlotCheck(int index, int lastSelectedIndex)
		{
			// Reads CurrentNode, so a node with a parent must already be set when this is called.
			return index < CurrentNode.ParentNode.ChildCount - 1 && !((index + 1) == lastSelectedIndex);
		}

		internal override IBatchMoveCADDrawingCollection CreateBatchCADCollection()
		{
			return new BatchMoveDownCADDrawingCollection();
		}

		internal override IEnumerable<TLNode> GetSelectedNodes()
		{
			// Keeps every selected plot file tree but drops a drawing whose parent is the most
			// recently seen selected tree, since that drawing moves with its tree. The list is
			// then reversed so the lowest nodes are handled first and free the slots below them
			// for the nodes above.
			List<TLNode> reverseList = new List<TLNode>();
			BatchTLTree parent = null;

			foreach (IBatchTLNode node in SelectedNodes)
			{
				if (node is BatchTLTree)
				{
					parent = node as BatchTLTree;
					reverseList.Add(node as TLNode);
				}
				else if (node is BatchTLNode)
				{
					bool sameParent = BatchUtilities.IsSameParent(ref parent, node);
						
					if (!sameParent)
					{
						reverseList.Add(node as TLNode);
					}
				}
			}
			reverseList.Reverse();
			return reverseList;
		}

		internal override int NextIndex
		{
			get
			{
				return 1;
			}
		}

		internal override bool BoundsCheck(int index)
		{
			// GroupNodes sets CurrentNode before each call; a drawing is checked against its
			// sibling count and a top-level plot file against the batch size.
			if(CurrentNode.ParentNode != null)
			{
				return (index < CurrentNode.ParentNode.ChildCount - 1);
			}
			return (index < Batch.GetPlotFileCount() - 1);
		}

	}

	internal abstract class BatchMultiSelectMoveHelperBase
	{
		#region Private Variables
		Dictionary<uint, IBatchMoveCADDrawingCollection> m_oGroups;
		#endregion

		public BatchMultiSelectMoveHelperBase(List<TLNode> selectedNodes, BatchData batch)
		{
			//  Init
			this.m_oGroups = new Dictionary<uint, IBatchMoveCADDrawingCollection>();
			// Positions of plot files that are blocked or that a moved plot will occupy.
			this.SelectedPlotIndices = new HashSet<int>();
			this.SelectedDrawingIndices = new Dictionary<uint, HashSet<int>>();
			this.NodesToMove = new List<IBatchTLNode>();

			this.SelectedNodes = selectedNodes;
			this.Batch = batch;

			// Group the nodes
			GroupNodes();
		}

		internal abstract bool AvailableSlotCheck(int index, int lastSelectedIndex);

		internal abstract IBatchMoveCADDrawingCollection CreateBatchCADCollection();

		internal abstract IEnumerable<TLNode> GetSelectedNodes();

		internal abstract int NextIndex { get; }
		internal abstract bool BoundsCheck(int index);

		#region Properties
		public BatchData Batch { get; private set; }
		public List<TLNode> SelectedNodes { get; set; }

		public IBatchTLNode CurrentNode { get; set; }

		/// <summary>
		/// Contains the indices of the plotfiles in the batch that were selected
		/// </summary>
		public HashSet<int> SelectedPlotIndices { get; private set; }

		/// <summary>
		/// Contains the plotfile Id as the key, and the value contains a hash of the indices of the drawings
		/// that were selected. We should only ever find selected nodes for a single plotfile.
		/// </summary>
		public Dictionary<uint, HashSet<int>> SelectedDrawingIndices { get; private set; }

		/// <summary>
		/// List of nodes to move
		/// </summary>
		public List<IBatchTLNode> NodesToMove { get; private set; }



		public Dictionary<uint, IBatchMoveCADDrawingCollection> Groupings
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
			if (SelectedNodes.Count > 0)
			{
				BatchTLTree parent = null;

				foreach (IBatchTLNode node in GetSelectedNodes())
				{
					// Set first because the down helper's BoundsCheck reads it.
					this.CurrentNode = node;

					// This sets the parent for us! Make sure to call this function first.
					bool sameParent = BatchUtilities.IsSameParent(ref parent, node);

					if (node is BatchTLTree)
					{
						uint plotFileID = node.PlotFile.ID;
						int plotFileIndex = Batch.GetPlotFileIndex(plotFileID);
						int index = plotFileIndex + NextIndex;
						// A plot file moves only if it is not at the edge and no plot already
						// recorded holds its target slot. A moved plot then occupies its target
						// index and a blocked one keeps its own, so the plots behind a blocked one
						// are blocked in turn.
						if (BoundsCheck(plotFileIndex) && !SelectedPlotIndices.Contains(index))
						{
							NodesToMove.Add(node);
							SelectedPlotIndices.Remove(plotFileIndex);
							SelectedPlotIndices.Add(index);
						}
						else
						{
							SelectedPlotIndices.Add(plotFileIndex);
						}
					}
					else if (node is BatchTLNode)
					{
						uint plotFileID = node.PlotFile.ID;
						HashSet<int> visitedIndices = null;
						if (!SelectedDrawingIndices.TryGetValue(plotFileID, out visitedIndices))
						{
							visitedIndices = new HashSet<int>();
							SelectedDrawingIndices.Add(plotFileID, visitedIndices);
						}

						int drawingIndex = node.PlotFile.GetCADDrawingIndex(node.CADDrawing.ID);
						int index = drawingIndex + NextIndex;
						// Example moving up drawings at 0, 1 and 3 of one plot file: 0 fails the
						// bounds check and records 0; 1 targets 0, which is taken, so it records
						// 1; 3 targets 2, which is free, so it moves and records 2. A drawing
						// whose parent is the most recently seen selected tree (sameParent) is
						// never added on its own.
						if (BoundsCheck(drawingIndex) && !sameParent && !visitedIndices.Contains(index))
						{
							visitedIndices.Remove(drawingIndex);
							visitedIndices.Add(index);
							NodesToMove.Add(node);
						}
						else
						{
							visitedIndices.Add(drawingIndex);
						}
					}
				}
			}			
		}
		#endregion
	}

	internal class BatchCADDrawingCollection
	{
		#region Private Variables

		/// <summary>
		/// Keys compare case-insensitively under the current culture, so paths that differ only in
		/// letter case share one list.
		/// </summary>
		Dictionary<string, List<IBatchTLNode>> m_oChildren;

		#endregion

		public BatchCADDrawingCollection()
		{
			this.m_oChildren = new Dictionary<string, List<IBatchTLNode>>(System.StringComparer.CurrentCultureIgnoreCase);
		}

		#region Properties

		internal Dictionary<string, List<IBatchTLNode>> Children
		{
			get { return this.m_oChildren; }
		}

		internal int Count
		{
			// Counts distinct drawing paths, not nodes.
			get { return this.Children.Count; }
		}
		#endregion

		#region Methods

		public void Add(BatchTLNode batchNode)
		{
			if (batchNode != null)
			{
				List<IBatchTLNode> cadNodes = null;
				if (!this.m_oChildren.TryGetValue(batchNode.CADDrawing.FullPath, out cadNodes))
				{
					cadNodes = new List<IBatchTLNode>();
					m_oChildren.Add(batchNode.CADDrawing.FullPath, cadNodes);
				}
				cadNodes.Add(batchNode);
			}
				
		}
		#endregion
	}


	internal class BatchMoveUpCADDrawingCollection : BatchMoveCADDrawingCollectionBase, IBatchMoveCADDrawingCollection
	{
		internal BatchMoveUpCADDrawingCollection() : base()
		{
		}

		internal override bool AvailableSlotCheck(int index, int lastSelectedIndex)
		{
			return index > 0 && !((index - 1) == lastSelectedIndex);
		}
	}

	internal class BatchMoveDownCADDrawingCollection : BatchMoveCADDrawingCollectionBase, IBatchMoveCADDrawingCollection
	{
		internal BatchMoveDownCADDrawingCollection() : base()
		{
		}

		internal override bool AvailableSlotCheck(int index, int lastSelectedIndex)
		{
			// CurrentNode is the node being added, so that node must have a parent node.
			return index < CurrentNode.ParentNode.ChildCount - 1 && !((index + 1) == lastSelectedIndex);
		}
	}

	internal abstract class BatchMoveCADDrawingCollectionBase
	{
		#region Private Variables

		List<IBatchTLNode> m_oChildren;
		/// <summary>
		/// Drawing index of the node added just before, or -1 before any.
		/// </summary>
		int m_iLastSelected;
		/// <summary>
		/// Set once a drawing with room to move is seen, and from then on every added drawing is
		/// kept.
		/// </summary>
		bool m_bFoundThreshold;

		#endregion

		internal abstract bool AvailableSlotCheck(int index, int lastSelectedIndex);

		#region Constructors

		public IBatchTLNode CurrentNode { get; set; }

		public BatchMoveCADDrawingCollectionBase()
		{
			this.m_oChildren = new List<IBatchTLNode>();
			this.m_iLastSelected = -1;
			this.m_bFoundThreshold = false;
		}
		#endregion

		#region Properties

		public List<IBatchTLNode> Children
		{
			get { return this.m_oChildren; }
		}

		internal int Count
		{
			get { return this.Children.Count; }
		}
		#endregion

		#region Methods



		/// <summary>
		/// Clears the edge tracking but keeps the children already collected.
		/// </summary>
		internal void Reset()
		{
			m_iLastSelected = -1;
			m_bFoundThreshold = false;
		}

		public void Add(BatchTLNode batchNode)
		{
			if (batchNode != null)
			{
				CurrentNode = batchNode;
				int index = batchNode.PlotFile.GetCADDrawingIndex(batchNode.CADDrawing.ID);
				// Example moving up indices 0, 1 and 3 in that order: 0 and 1 are packed against
				// the top and are dropped; 3 has a free slot at 2, so it and every later drawing
				// are kept.
				if (!m_bFoundThreshold && AvailableSlotCheck(index, m_iLastSelected))
				{
					m_bFoundThreshold = true;
				}

				if (m_bFoundThreshold)
				{
					this.m_oChildren.Add(batchNode);
				}
				// Updated for every node, kept or not, so each check compares against the node
				// just before it.
				m_iLastSelected = index;
			}
		}
		#endregion
	}
}
