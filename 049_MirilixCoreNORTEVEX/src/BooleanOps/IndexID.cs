/*
 * Pairs an integer index with the Polyhedron it refers to; ToString prints only the index and
 * leaves out the polyhedron.
 */
namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    struct IndexID
    {
        public int Index;
        public Polyhedron Polyhedron;
        public IndexID(int pIndex, Polyhedron pPolyhedron)
        {
            Index = pIndex;
            Polyhedron = pPolyhedron;
        }

        public override string ToString()
        {
            return Index.ToString();
        }
    }
}
