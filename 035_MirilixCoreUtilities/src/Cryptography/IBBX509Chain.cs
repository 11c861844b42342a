/*
 * Exposes a chain's certificates and status entries as two read-only enumerables.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Cryptography
{
    public interface IBBX509Chain
    {
        IEnumerable<IBBX509Certificate2> ChainElements { get; }
        IEnumerable<IBBX509ChainStatus> ChainStatus { get; }
    }
}
