/*
 * Names blend modes; Compatible aliases Normal, so both equal zero and compare equal.
 */
namespace Mirilix.Core.Utilities.GraphicsUtil
{
	public enum BlendModeEnum
	{
		Compatible = Normal,
		Normal = 0,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		HardLight,
		SoftLight,
		Difference,
		Exclusion,
		Luminosity,
		Hue,
		Saturation,
		Color
	}
}
