/*
 * Decimal handling modes, numbered 0 (Decimal) to 3 (Truncate).
 */
namespace DradeZa.Measurement
{
	public enum NumberFormatDecimalModeEnu : int
	{
		Decimal,
		Fraction,
		Round,
		Truncate
	}
}
