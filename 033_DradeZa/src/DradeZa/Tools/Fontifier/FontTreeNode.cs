/*
 * Tree view node that lets font code add child nodes through ITreeNode.
 */
using System.Windows.Forms;
using Mirilix.Fonts;

namespace DradeZa.Tools.Fontifier
{
	public class FontTreeNode : TreeNode, ITreeNode
	{
		public FontTreeNode(string pName) : base(pName)
		{
		}

		public void AddChild(ITreeNode pNode)
		{
			Nodes.Add(pNode as FontTreeNode);
		}
	}
}
