/*
 * Coordinate system choices numbered 0–4: world, UCS, two DCS variants and OCS.
 */
namespace Mirilix.Interop.acad
{
	public enum AcCoordinateSystem
	{
		acWorld = 0,
		acUCS = 1,
		acDisplayDCS = 2,
		acPaperSpaceDCS = 3,
		acOCS = 4,
	}
}
