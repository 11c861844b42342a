/*
 * Callback shapes for touch, stylus and mouse pointer input. Each takes the pointer id and returns
 * a bool, covering down and up events as well as frame processing.
 */
namespace Mirilix.Core.Utilities.Interop
{
	public delegate bool TouchPointerDown(uint pPointerID);
	public delegate bool TouchPointerUp(uint pPointerID);

	public delegate bool StylusPointerDown(uint pPointerID);
	public delegate bool StylusPointerUp(uint pPointerID);

	public delegate bool MousePointerDown(uint pPointerID);
	public delegate bool MousePointerUp(uint pPointerID);

	public delegate bool ProcessTouchPointerFrames(uint pPointerID);
	public delegate bool ProcessStylusPointerFrames(uint pPointerID);
	public delegate bool ProcessMousePointerFrames(uint pPointerID);
}
