/*
 * Snap angle choices, where None is 0 and the four angle members are 1 to 4.
 */
namespace DradeZa.Measurement.Vector
{
	public enum PDFVectorDataSnapAngle : int
	{
		None,
		Degree0,
		Degree45,
		Degree90,
		DegreeMinus45,
	}
}
