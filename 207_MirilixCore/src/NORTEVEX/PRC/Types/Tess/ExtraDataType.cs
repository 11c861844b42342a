/*
 * Numbers kinds of extra data from Pattern (0) to LineWidth (17); no member takes 4 or 5.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
	public enum ExtraDataType
	{
		Pattern = 0,
		Picture = 1,
		Triangles = 2,
		Quads = 3,
		FaceViewMode = 6,
		FrameDrawMode = 7,
		FixedSizeMode = 8,
		Symbol = 9,
		Cylinder = 10,
		Color = 11,
		LineStipple = 12,
		Font = 13,
		Text = 14,
		Points = 15,
		Polygon = 16,
		LineWidth = 17,
	}
}
