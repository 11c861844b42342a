#region Usings

using Mirilix.Plugins.UI.WinForms.TreeListView;
using Mirilix.Core.Utilities;
#endregion

namespace SelviDex.Batch
{
	internal class BatchUtilities
	{
		#region Private Variables

		private static Iconinator s_oIconinator;

		#endregion

		#region Properties

		internal static Iconinator Iconinator
		{
			get
			{
				// Created lazily on first use; the check is not locked, so first access from
				// several threads could create more than one.
				if (s_oIconinator == null)
				{
					s_oIconinator = new Iconinator();
				}
				return BatchUtilities.s_oIconinator;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Sets the parent to a new plotfile if the given node is a new plotfile and checks to
		/// see if the selected nodes are part of the same parent.
		/// </summary>
		internal static bool IsSameParent(ref BatchTLTree parent, IBatchTLNode selectedNode)
		{
			// If selectedNode is a Batch Tree
			var tree = selectedNode as BatchTLTree;
			// A plot file row becomes the parent used when comparing the drawings that follow it.
			if (tree != null)
			{
				parent = tree;
			}

			//  Get this nodes parent
			var batchNode = selectedNode as BatchTLNode;
			if (batchNode != null)
			{
				var batchParent = batchNode.Parent as BatchTLTree;
				//  A different parent indicates a different plotfile
				if (batchParent != parent)
				{
					return false;
				}
			}
			
			return true;
		}
		#endregion
	}
}
