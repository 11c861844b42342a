/*
 * One triangle, given as three zero-based indices into the owning Mesh's Vertices list.
 */
namespace Mirilix.NavisworksPlugin2011
{
    public class MeshTriangle
    {
        public int C1Index;
        public int C2Index;
        public int C3Index;

        public MeshTriangle(int c1Index, int c2Index, int c3Index)
        {
            this.C1Index = c1Index;
            this.C2Index = c2Index;
            this.C3Index = c3Index;
        }
    }
}
