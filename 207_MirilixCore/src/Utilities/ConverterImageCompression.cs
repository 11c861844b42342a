/*
 * Default is -1, so a zero or default-initialized value means Flate, not Default.
 */
namespace Mirilix.Core.Utilities
{
	public enum ConverterImageCompression
	{
		Default = -1,
		Flate = 0,
		JPEG = 1,
	}
}
