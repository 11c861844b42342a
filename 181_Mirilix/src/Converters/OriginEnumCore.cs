/*
 * Origin choices for placing stamps; BottomLeft, value zero, is also the default.
 */
namespace Mirilix.Converters
{
	public enum OriginEnumCore
	{
		BottomLeft
	}
}
