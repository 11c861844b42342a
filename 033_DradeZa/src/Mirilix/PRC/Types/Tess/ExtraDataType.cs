/*
 * Numbers extra-data kinds 0 to 17, leaving values 4 and 5 without a member.
 */
namespace Mirilix.PRC.Types.Tess
{
	public enum ExtraDataType
	{
		Pattern,
		Picture,
		Triangles,
		Quads,
		FaceViewMode = 6,
		FrameDrawModel,
		FixedSizeModel,
		Symbol,
		Cylinder,
		Color,
		LineStipple,
		Font,
		Text,
		Points,
		Polygon,
		LineWidth = 17
	}
}
