/*
 * Product editions take the values 0 to 5 in declaration order, with Unknown as 5.
 */
namespace Mirilix.Registration
{
	public enum EditionEnum
	{
		Standard,
		CAD,
		Extreme,
		Q,
		Vu,
		Unknown
	}
}
