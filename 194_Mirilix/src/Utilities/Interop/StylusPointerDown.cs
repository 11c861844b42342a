/*
 * Pointer-down callback for a stylus pointer ID, returning bool.
 */
namespace Mirilix.Utilities.Interop
{
  public delegate bool StylusPointerDown(uint pPointerID);
}
