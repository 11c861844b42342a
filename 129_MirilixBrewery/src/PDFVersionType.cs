/*
 * Names three PDF version choices, numbered 0, 1 and 2 in order.
 */
namespace Mirilix.Brewery
{
	public enum PDFVersionType
	{
		Version_1_4 = 0,
		Version_1_5,
		Version_PDFA_1_b,
	}
}
