/*
 * A node in a tree that other nodes can be attached to as children.
 */
namespace Mirilix.Fonts {
	public interface ITreeNode {
		void AddChild(ITreeNode pNode);
	}
}
