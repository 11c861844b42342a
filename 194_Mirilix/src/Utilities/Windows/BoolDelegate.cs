/*
 * Callback taking a single bool state.
 */
namespace Mirilix.Utilities.Windows
{
  public delegate void BoolDelegate(bool pState);
}
