/*
 * Declares the formatting of a byte count, given as a long, into a string.
 */
namespace Mirilix.Studio.Client.Services
{
    public interface IBytePrinter
    {
        string Print(long pByteSize);
    }
}
