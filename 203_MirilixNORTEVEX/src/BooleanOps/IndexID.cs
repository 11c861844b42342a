/*
 * Value type pairing an integer index with a Polyhedron reference.
 */
namespace Mirilix.NORTEVEX.BooleanOps
{
	struct IndexID
	{
		public int Index;
		public Polyhedron Polyhedron;

		public IndexID(int pIndex, Polyhedron pPolyhedron)
		{
			Index		= pIndex;
			Polyhedron	= pPolyhedron;
		}

		public override string ToString ()
		{
			// Only the index appears in the text; the Polyhedron is left out.
			return Index.ToString();
		}
	}
}
