/*
 * GetBytes writes into the array the caller passes, returning nothing.
 */
namespace Mirilix.Core.Utilities.Cryptography
{
    public interface IBBRNGCryptoServiceProvider
    {
        void GetBytes(byte[] data);
    }
}
