/*
 * Builds an undirected edge key from two vertex indexes, stored smaller first, so edges 7–3 and
 * 3–7 compare equal; it is used as its own equality comparer.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public struct EdgeKey : IEqualityComparer<EdgeKey>
    {
        private int _i1;
        private int _i2;

        public EdgeKey(Vertex pStart, Vertex pEnd)
        {
            this._i1 = System.Math.Min(pStart.Index, pEnd.Index);
            this._i2 = System.Math.Max(pStart.Index, pEnd.Index);
        }

        public bool Equals(EdgeKey x, EdgeKey y)
        {
            return x._i1 == y._i1 && x._i2 == y._i2;
        }

        public int GetHashCode(EdgeKey obj)
        {
            // Example: indexes 3 and 7 hash to 3 * 16759 + 7 = 50284.
            return obj._i1 * 16759 + obj._i2;
        }
    }
}
