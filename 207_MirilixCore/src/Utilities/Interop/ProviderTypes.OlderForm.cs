/*
 * CryptoAPI provider type codes; they are listed out of numeric order, with each value fixed
 * explicitly.
 */
namespace Mirilix.Core.Utilities.Interop
{
	public enum ProviderTypes
	{
		PROV_RSA_FULL = 1,
		PROV_RSA_AES = 24,
		PROV_RSA_SIG = 2,
		PROV_RSA_SCHANNEL = 12,
		PROV_DSS = 3,
		PROV_DSS_DH = 13,
		PROV_DH_SCHANNEL = 18,
		PROV_FORTEZZA = 4,
		PROV_MS_EXCHANGE = 5,
		PROV_SSL = 6
	}
}
