using System;
using Mirilix.Core.Utilities;

namespace Mirilix.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Wraps a position with an index
    /// </summary>
    public class IndexedVertex
    {
        /// <summary>
        /// Held by reference, so renumbering the shared IndexHouse also renumbers this vertex.
        /// </summary>
        public IndexHouse Index;
        public BBVector3 Position;

        public IndexedVertex(IndexHouse pIndex, BBVector3 pPosition)
        {
            this.Index = pIndex;
            this.Position = pPosition;
        }
    }
}
