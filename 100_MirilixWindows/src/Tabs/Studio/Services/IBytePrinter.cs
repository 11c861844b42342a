/*
 * Turns a byte count, given as a long, into display text.
 */
namespace Mirilix.Windows.Tabs.Studio.Services
{
  public interface IBytePrinter
  {
    string Print(long pByteSize);
  }
}
