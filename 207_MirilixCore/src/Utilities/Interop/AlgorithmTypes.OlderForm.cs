/*
 * CryptoAPI key-pair kinds: the exchange key is 1 and the signature key is 2.
 */
namespace Mirilix.Core.Utilities.Interop
{
	public enum AlgorithmTypes
	{
		AT_KEYEXCHANGE = 1,
		AT_SIGNATURE = 2
	}
}
