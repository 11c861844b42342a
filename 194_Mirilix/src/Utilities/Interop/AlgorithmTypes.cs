/*
 * CryptoAPI key-spec values: 1 for key exchange and 2 for signature keys.
 */
namespace Mirilix.Utilities.Interop
{
  public enum AlgorithmTypes
  {
    AT_KEYEXCHANGE = 1,
    AT_SIGNATURE = 2
  }
}
