/*
 * How alignment points are acquired: automatically (0) or by holding Shift (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcAlignmentPointAcquisition
	{
		acAlignPntAcquisitionAutomatic = 0,
		acAlignPntAcquisitionShiftToAcquire = 1,
	}
}
