/*
 * Creates FontTreeNode instances so font code can build tree view nodes.
 */
using Mirilix.Fonts;

namespace DradeZa.Tools.Fontifier
{
	public class FontTreeNodeFactory : ITreeNodeFactory
	{
		public FontTreeNodeFactory()
		{
		}

		public ITreeNode Create(string pName)
		{
			return new FontTreeNode(pName);
		}
	}
}
