/*
 * Hatch styles numbered 0–2: normal, outer and ignore.
 */
namespace Mirilix.Interop.acad
{
	public enum AcHatchStyle
	{
		acHatchStyleNormal = 0,
		acHatchStyleOuter = 1,
		acHatchStyleIgnore = 2,
	}
}
