/*
 * Pointer-up callback for a mouse pointer ID, returning a bool result.
 */
namespace Mirilix.Utilities.Interop
{
  public delegate bool MousePointerUp(uint pPointerID);
}
