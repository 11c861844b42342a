/*
 * Pointer-down callback for a touch pointer ID, returning bool.
 */
namespace Mirilix.Utilities.Interop
{
  public delegate bool TouchPointerDown(uint pPointerID);
}
