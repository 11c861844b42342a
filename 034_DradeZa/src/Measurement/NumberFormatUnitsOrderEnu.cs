/*
 * Unit placement, where Prefix is 0 and Suffix is 1.
 */
namespace DradeZa.Measurement
{
	public enum NumberFormatUnitsOrderEnu : int
	{
		Prefix,
		Suffix
	}
}
