/*
 * Attribute mode bits: Normal is 0 and every other member is a distinct power of two, so modes
 * combine by bitwise OR.
 */
namespace Mirilix.Interop.acad
{
	public enum AcAttributeMode
	{
		acAttributeModeNormal = 0,
		acAttributeModeInvisible = 1,
		acAttributeModeConstant = 2,
		acAttributeModeVerify = 4,
		acAttributeModePreset = 8,
		acAttributeModeLockPosition = 16,
		acAttributeModeMultipleLine = 32,
	}
}
