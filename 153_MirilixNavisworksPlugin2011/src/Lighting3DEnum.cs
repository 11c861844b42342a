/*
 * Byte-backed lighting choices numbered upward from Artwork at 0, so Headlamp is 11.
 */
namespace Mirilix.NavisworksPlugin2011
{
	public enum Lighting3DEnum : byte	
	{
		Artwork = 0,
		None,
		White,
		Day,
		Night,
		Hard,
		Primary,
		Blue,
		Red,
		Cube,
		CAD,
		Headlamp
	};
}
