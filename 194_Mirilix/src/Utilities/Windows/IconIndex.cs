/*
 * Holds three icon indexes: small, open small and large.
 */
namespace Mirilix.Utilities.Windows
{
  public struct IconIndex
  {
    public int SmallIcon;
    public int OpenSmallIcon;
    public int LargeIcon;
  }
}
