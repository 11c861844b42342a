using System.Collections.Generic;
using System.Linq;
using DradeZa.Sequences;

namespace DradeZa.Annotations
{
	/// <summary>
	/// Represents a group of markups.
	/// </summary>
	public class MarkupGroupNode : IMarkupTreeNode
	{
		//This is the markup that holds the group within its State.
		public AnnotationMarkup Markup { get; private set; }

		//Child Nodes
		public List<IMarkupTreeNode> GroupChildren { get; private set; }

		//Group Parent(NULL on root-level groups)
		public IMarkupTreeNode GroupParent { get; set; }

		//This contains tracking numbers, applies for all items in the group.
		private BSISequenceItem _sequenceItem;

		/// <summary>
		/// Setting a sequence pushes the same item into every nested group node, recursively, so a
		/// whole subtree shares one numbering source. Non-group children are not touched.
		/// </summary>
		public BSISequenceItem Sequence
		{
			get { return _sequenceItem; }
			set
			{
				_sequenceItem = value;

				//forward down
				foreach (var grp in GroupChildren.OfType<MarkupGroupNode>())
				{
					grp.Sequence = value;
				}
			}
		}

		private bool _isSequenceToolChestItem;

		/// <summary>
		/// Forwarded down to nested group nodes the same way as Sequence, so the flag is uniform
		/// across a subtree.
		/// </summary>
		public bool IsSequenceToolChestItem
		{
			get { return _isSequenceToolChestItem; }
			set
			{
				_isSequenceToolChestItem = value;

				//forward down
				foreach (var grp in GroupChildren.OfType<MarkupGroupNode>())
				{
					grp.IsSequenceToolChestItem = value;
				}
			}
		}

		/// <summary>
		/// GroupParent starts null and must be assigned by whoever adds this node to a parent's
		/// children.
		/// </summary>
		public MarkupGroupNode(AnnotationMarkup markup)
		{
			Markup = markup;
			GroupChildren = new List<IMarkupTreeNode>();
			GroupParent = null; //set me when added to a list
			_isSequenceToolChestItem = false;
		}
	}
}
