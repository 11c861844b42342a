/*
 * Drag display modes: never, on request or automatically, numbered 0–2.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDragDisplayMode
	{
		acDragDoNotDisplay = 0,
		acDragDisplayOnRequest = 1,
		acDragDisplayAutomatically = 2,
	}
}
