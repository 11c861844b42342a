/*
 * Triangle orientations numbered 0 to 4: the four axis directions plus DownRight.
 */
namespace Mirilix.Utilities.GUI.Support
{
	public enum TriangleDirectionEnu
	{
		Left = 0,
		Right = 1,
		Up = 2,
		Down = 3,
		DownRight = 4,
	}
}
