/*
 * Camera quality levels numbered 0 to 2, from Low to High.
 */
namespace Mirilix.Utilities.MediaFoundation
{
	public enum CameraResolution
	{
		Low = 0,
		Medium = 1,
		High = 2,
	}
}
