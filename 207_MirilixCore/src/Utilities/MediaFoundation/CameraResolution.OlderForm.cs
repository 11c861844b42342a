/*
 * Coarse camera resolution choice; Low is zero, so it is the default value.
 */
namespace Mirilix.Core.Utilities.MediaFoundation
{
	public enum CameraResolution
	{
		Low,
		Medium,
		High
	}
}
