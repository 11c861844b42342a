/*
 * Pairs one chain status flag value with its descriptive text.
 */
namespace Mirilix.Core.Utilities.Cryptography
{
    public interface IBBX509ChainStatus
    {
        SOLDAZA509ChainStatusFlags Status { get; }
        string StatusInformation { get; }
    }
}
