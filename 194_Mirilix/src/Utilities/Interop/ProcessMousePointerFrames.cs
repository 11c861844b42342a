/*
 * Frame-processing callback for a mouse pointer ID, returning bool.
 */
namespace Mirilix.Utilities.Interop
{
  public delegate bool ProcessMousePointerFrames(uint pPointerID);
}
