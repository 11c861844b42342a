/*
 * Wraps a markup as a node in a tree of group nodes. Setting the sequence item or tool chest flag
 * on a node pushes the same value down through its descendant group nodes.
 */
using System.Collections.Generic;
using System.Linq;
using DradeZa.Sequences;

namespace DradeZa.Annotations
{
	public class MarkupGroupNode : IMarkupTreeNode
	{
		private BSISequenceItem _sequenceItem;
		private bool _isSequenceToolChestItem;

		public AnnotationMarkup Markup { get; private set; }
		public List<IMarkupTreeNode> GroupChildren { get; private set; }
		public IMarkupTreeNode GroupParent { get; set; }
		public BSISequenceItem Sequence
		{
			get { return _sequenceItem; }
			set
			{
				_sequenceItem = value;
				// Only group-node children receive the value, and each child's setter carries it
				// further down; other node types are left unchanged.
				foreach (var g in GroupChildren.OfType<MarkupGroupNode>())
				{
					g.Sequence = value;
				}
			}
		}
		public bool IsSequenceToolChestItem
		{
			get { return _isSequenceToolChestItem; }
			set
			{
				_isSequenceToolChestItem = value;
				foreach (var g in GroupChildren.OfType<MarkupGroupNode>())
				{
					g.IsSequenceToolChestItem = value;
				}
			}
		}

		public MarkupGroupNode(AnnotationMarkup markup)
		{
			Markup = markup;
			GroupChildren = new List<IMarkupTreeNode>();
			GroupParent = null;
			_isSequenceToolChestItem = false;
		}

	}
}
