/*
 * Creates a tree node from a name, so callers can assemble ITreeNode trees.
 */
namespace Mirilix.Fonts {
	public interface ITreeNodeFactory {
		ITreeNode Create(string pName);
	}
}
