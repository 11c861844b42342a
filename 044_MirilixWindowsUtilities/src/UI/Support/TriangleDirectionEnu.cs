using System.Drawing;
using System.Windows.Media.Effects;

namespace Mirilix.Windows.Utilities.UI.Support
{
    /// <summary>
    /// List of possible directions a triangle can point to
    /// </summary>
	public enum TriangleDirectionEnu
	{
        /// <summary>Point Left</summary>
		Left = 0,
        /// <summary>Point Right</summary>
		Right,
        /// <summary>Point Up</summary>
		Up,
        /// <summary>Point Down</summary>
		Down,
        /// <summary>Point Down Right</summary>
        DownRight,
	}
}
