/*
 * Moves one selected batch tree node up or down by one place and keeps the batch data and the
 * tree-list view in step. The abstract base does the work in Execute. The up and down subclasses
 * supply only the step (an Adder of -1 or +1) and the two bounds checks that Execute consults. A
 * drawing node moves within its plot file's drawing list and among its tree siblings, and a plot
 * file tree moves within the batch and among the view's top-level nodes. Any exception is logged
 * and reported as false.
 */
using System;
using Mirilix.Plugins.UI.WinForms.TreeListView;

namespace SelviDex.Batch
{
	internal abstract class BatchMoveNodeBase
	{
		#region Private Variables

		/// <summary>
		/// View whose manual nodes and selection are updated after a plot file or drawing has been
		/// moved in the data.
		/// </summary>
		private TLView m_oTLView;

		#endregion

		public abstract int Adder { get; }

		public abstract bool IndexCheck(int index);

		public abstract bool InsertIndexCheck(int newIndex);

		#region Constructors

		public IBatchTLNode Node { get; set; }
		public BatchData Batch { get; set; }

		public BatchMoveNodeBase(TLView tlView, BatchData batch,
			IBatchTLNode selectedNode)
			: base()
		{
			this.m_oTLView = tlView;
			this.Node = selectedNode;
			this.Batch = batch;
		}
		#endregion

		#region Properties

		#endregion

		#region Methods

		/// <summary>
		/// Returns true whenever no exception occurs, including when a bounds check blocks the
		/// move, so the result cannot tell a no-op from a real move.
		/// </summary>
		public bool Execute()
		{
			try
			{
				PlotFileData thisPlotFile = this.Node.PlotFile;
				CADDrawingData thisCADDrawing = this.Node.CADDrawing;
				var manipulatedIndex = 0;

				if (Node is BatchTLNode)
				{
					var thisNode = Node as BatchTLNode;
					var parent = thisNode.Parent as BatchTLTree;

					// The bounds check uses the drawing's position in the plot file data, but the
					// target slot comes from the node's position among its tree siblings, so the
					// two orders must match for the data and the view to stay aligned.
					manipulatedIndex = thisPlotFile.GetCADDrawingIndex(thisCADDrawing.ID);

					if (IndexCheck(manipulatedIndex))
					{
						int currentIndex = thisNode.Index;
						int newIndex = currentIndex + Adder;

						if (InsertIndexCheck(newIndex))
						{
							// Delete runs before Add so the drawing is never listed twice, and the
							// tree parent uses the same remove-then-insert order.
							thisPlotFile.Delete(thisCADDrawing.ID);
							thisPlotFile.Add(thisCADDrawing, newIndex);
							parent.RemoveChild(thisNode);
							parent.InsertChild(newIndex, thisNode);
							var selNodes = Node as TLNode;
							// Reselects the moved node so the selection follows it to its new row.
							this.m_oTLView.UpdateSelectedNode(selNodes, true);
						}
					}
				}

				if (Node is BatchTLTree)
				{
					var thisTree = Node as BatchTLTree;

					// For a plot file tree the check uses the plot file's position in the batch,
					// not a drawing position.
					manipulatedIndex = Batch.GetPlotFileIndex(thisPlotFile.ID);

					if (IndexCheck(manipulatedIndex))
					{
						var nextPlotFile = Batch.GetPlotFileByIndex(manipulatedIndex + Adder);
						int nextLineCount = nextPlotFile.CADDrawingCount + 2;
						int currentIndex = Node.Index;
						int newIndex = currentIndex + Adder;

						if (InsertIndexCheck(newIndex))
						{
							Batch.Delete(thisPlotFile.ID);
							Batch.AddPlotFile(thisPlotFile, newIndex);
							m_oTLView.RemoveManualNode(thisTree, true);
							m_oTLView.InsertManualNode(currentIndex + Adder, thisTree);
							var selNodes = Node as TLNode;
							this.m_oTLView.UpdateSelectedNode(selNodes, true);
						}
					}
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Log("Moving nodes failed:  " + ex.ToString());
				return false;
			}
			return true;
		}
		#endregion
	}

	internal class BatchMoveNodeUpOperation : BatchMoveNodeBase, IBatchSelectionOperation
	{
		public BatchMoveNodeUpOperation(TLView tlView, BatchData batch,
			IBatchTLNode selectedNode)
			: base(tlView, batch, selectedNode)
		{
		}

		public override int Adder
		{
			get
			{
				return -1;
			}
		}

		public override bool IndexCheck(int index)
		{
			// The entry at index 0 cannot move up, and a step of -1 needs no upper bound, which is
			// why InsertIndexCheck always passes.
			return index > 0;
		}

		public override bool InsertIndexCheck(int newIndex)
		{
			return true;
		}
	}

	internal class BatchMoveNodeDownOperation : BatchMoveNodeBase, IBatchSelectionOperation
	{
		public BatchMoveNodeDownOperation(TLView tlView, BatchData batch,
			IBatchTLNode selectedNode)
			: base(tlView, batch, selectedNode)
		{
		}

		public override int Adder
		{
			get
			{
				return 1;
			}
		}

		public override bool IndexCheck(int index)
		{
			if (Node.ParentNode != null)
			{
				// Example: with three drawings, index 2 fails because 2 < 3 - 1 is false, so the
				// last drawing cannot move down.
				return index < Node.ParentNode.ChildCount - 1;
			}

			// A node without a parent is a top-level plot file, so it is checked against the
			// number of plot files in the batch.
			return index < Batch.GetPlotFileCount() - 1;
		}

		public override bool InsertIndexCheck(int newIndex)
		{
			if (Node.ParentNode != null)
			{
				return newIndex < Node.ParentNode.ChildCount;
			}

			return newIndex < Batch.GetPlotFileCount();
		}
	}
}
