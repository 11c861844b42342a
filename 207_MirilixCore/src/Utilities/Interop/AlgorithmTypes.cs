namespace Mirilix.Core.Utilities.Interop;
/// <summary>
/// Values must equal the CryptoAPI key spec constants.
/// </summary>
public enum AlgorithmTypes
{
    AT_KEYEXCHANGE = 1,
    AT_SIGNATURE = 2
}
