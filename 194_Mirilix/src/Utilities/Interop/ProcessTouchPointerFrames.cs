/*
 * Frame-processing callback for a touch pointer ID, returning bool.
 */
namespace Mirilix.Utilities.Interop
{
  public delegate bool ProcessTouchPointerFrames(uint pPointerID);
}
