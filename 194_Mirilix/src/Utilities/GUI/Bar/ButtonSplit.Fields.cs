// The drop-down minimum size fields that ButtonSplit's constructors clear.
namespace Mirilix.Utilities.GUI.Bar
{
	public partial class ButtonSplit
	{
		private int iDropMinWidth;
		private int iDropMinHeight;
	}
}
