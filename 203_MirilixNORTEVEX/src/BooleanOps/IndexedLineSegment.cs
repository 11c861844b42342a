/*
 * Holds two IndexedVertex references as a segment's start and end; the parameterless constructor
 * leaves both null.
 */
using Mirilix.Core.Utilities;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public class IndexedLineSegment
    {
        public IndexedVertex Start;
        public IndexedVertex End;

        public IndexedLineSegment()
        {
            this.Start = null;
            this.End = null;
        }

        public IndexedLineSegment(IndexedVertex pStart, IndexedVertex pEnd)
        {
            this.Start = pStart;
            this.End = pEnd;
        }
    }
}
