/*
 * Numbers markup kinds 0 through 14, then Other as 16, leaving value 15 without a member.
 */
namespace Mirilix.PRC.Types.Markup
{
	public enum KEPRCMarkupTypeEnum
	{
		Unknown,
		Text,
		Dimension,
		Arrow,
		Balloon,
		CircleCenter,
		Coordinate,
		Datum,
		Fastener,
		GDT,
		Locator,
		MeasurementPoint,
		Roughness,
		Welding,
		Table,
		Other = 16
	}
}
