/*
 * One triangle stored as three indices into its mesh's Vertices list, in the order its corners
 * were reported.
 */
namespace NavisworksRibbon.U3D
{
  public class MeshTriangle
  {
    public int C1Index;
    public int C2Index;
    public int C3Index;

    public MeshTriangle(int c1Index, int c2Index, int c3Index)
    {
      C1Index = c1Index;
      C2Index = c2Index;
      C3Index = c3Index;
    }
  }

}
