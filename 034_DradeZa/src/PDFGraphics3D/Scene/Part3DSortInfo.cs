/*
 * Keeps a part's bounding box after moving it through a transform, and orders two parts by where
 * those boxes lie along Z.
 */
using System.Linq;
using Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics3D.Scene
{
  public class Part3DSortInfo
  {
    private BBBoundingBox m_oBoundingBox;

    public Part3DSortInfo(BBMatrix44 pTransform, BBBoundingBox worldBB)
    {
      // Every corner of the box is transformed and a new axis-aligned box is built around the
      // results, so the box stays axis-aligned after rotation.
      System.Collections.Generic.IEnumerable<BBVector3> source = worldBB.Vertices.Select<BBVector3, BBVector3>((v => BBVector3.TransformCoordinate(v, ref pTransform)));
      this.m_oBoundingBox = BBBoundingBox.FromPoints((System.Collections.Generic.IEnumerable<BBVector3>) source);
    }

    public int Compare(Part3DSortInfo pOther)
    {
      if (pOther == this)
        return 0;
      // Returns -1 when this box's Z range lies strictly inside the other's and 1 when it strictly
      // contains it; otherwise the minimum Z values decide, e.g. this [0,5] against other [2,8]
      // gives 1.
      int minComparison = pOther.m_oBoundingBox.Minimum.Z.CompareTo(this.m_oBoundingBox.Minimum.Z);
      int maxComparison = this.m_oBoundingBox.Maximum.Z.CompareTo(pOther.m_oBoundingBox.Maximum.Z);
      if (minComparison < 0 && maxComparison < 0)
        return -1;
      return minComparison > 0 && maxComparison > 0 ? 1 : minComparison;
    }
  }
}
