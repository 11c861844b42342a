using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Double;

namespace Mirilix.NORTEVEX.PRC
{
    /// <summary>
    /// This class implements a reader for binary PRC streams.
    /// </summary>
    public partial class PRCReader
    {
        private class PRCcofdeComparer : IComparer<PRCCodageOfFrequentDoubleOrExponent>
        {
            public int Compare(PRCCodageOfFrequentDoubleOrExponent a, PRCCodageOfFrequentDoubleOrExponent b)
            {
                // Orders codes by their bit pattern only; the subtraction is done on the raw Bits
                // values and cast to int, so the sign of the result follows that difference.
                return (int)(a.Bits - b.Bits);
            }
        }
    }
}
