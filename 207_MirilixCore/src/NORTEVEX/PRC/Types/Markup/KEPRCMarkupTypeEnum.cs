/*
 * Numbers markup kinds from Unknown (0); no member takes 15, so Other is 16.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
	public enum KEPRCMarkupTypeEnum
	{
		// Types
		Unknown = 0,
		Text = 1,
		Dimension = 2,
		Arrow = 3,
		Balloon = 4,
		CircleCenter = 5,
		Coordinate = 6,
		Datum = 7,
		Fastener = 8,
		GDT = 9,
		Locator = 10,
		MeasurementPoint = 11,
		Roughness = 12,
		Welding = 13,
		Table = 14,
		Other = 16,
	}
}
