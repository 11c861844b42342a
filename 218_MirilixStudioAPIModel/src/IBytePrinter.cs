/*
 * Byte-count-to-text contract; BytePrinter implements it, and TransferEventArgs.Message uses it.
 */
namespace Mirilix.Studio.API.Model
{
    public interface IBytePrinter
    {
        string Print(long pByteSize);
    }
}
