/*
 * Callback that takes no arguments and returns nothing.
 */
namespace Mirilix.Utilities.Windows
{
  public delegate void VoidDelegate();
}
