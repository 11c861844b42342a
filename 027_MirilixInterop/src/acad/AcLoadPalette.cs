/*
 * Palette loading source: by drawing (0) or by session (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcLoadPalette
	{
		acPaletteByDrawing = 0,
		acPaletteBySession = 1,
	}
}
