// Written for the build: ButtonSplit's constructors clear iDropMinWidth / iDropMinHeight, fields of
// a missing half of the class that stand nowhere in the tree.
namespace Mirilix.Utilities.GUI.Bar
{
	public partial class ButtonSplit
	{
		private int iDropMinWidth;
		private int iDropMinHeight;
	}
}
