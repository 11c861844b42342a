/*
 * Collects the triangles that Navisworks reports through the COM primitive callbacks into one
 * shared Mesh, and ignores lines, points and snap points. Each triangle corner is read from its
 * coordinate array, moved by ActiveTransformationMatrix and then passed through GetVertexPosition.
 * That method looks the vertex up in CoordinatePositions, so equal corners share one index. The
 * triangle stored in ActiveMesh holds those indices. The mesh and both matrices are public fields
 * that callers set before the callbacks arrive.
 */
using System.Collections.Generic;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Mirilix.Core.NORTEVEX;
using NavisworksRibbon.U3D;

namespace NavisworksRibbon
{
  internal class CallbackGeomListener : InwSimplePrimitivesCB
  {
    public void Line(InwSimpleVertex v1, InwSimpleVertex v2)
    {
      // Nop
    }

    public void Point(InwSimpleVertex v1)
    {
      // Nop
    }

    public void SnapPoint(InwSimpleVertex v1)
    {
      // Nop
    }

    public void Triangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
    {
      // Get the values - Assumes single precision
      var cArray1 = (System.Array)v1.coord;
      // Reads indices 1 to 3 as x, y and z, so the array is expected to start at index 1. The cast
      // to float throws InvalidCastException unless each element is a boxed single.
      var x1 = (float)cArray1.GetValue(1);
      var y1 = (float)cArray1.GetValue(2);
      var z1 = (float)cArray1.GetValue(3);

      var cArray2 = (System.Array)v2.coord;
      var x2 = (float)cArray2.GetValue(1);
      var y2 = (float)cArray2.GetValue(2);
      var z2 = (float)cArray2.GetValue(3);

      var cArray3 = (System.Array)v3.coord;
      var x3 = (float)cArray3.GetValue(1);
      var y3 = (float)cArray3.GetValue(2);
      var z3 = (float)cArray3.GetValue(3);

      // Transform with the active transformation matrix
      var matrix = ActiveTransformationMatrix;
      var v1Transformed = BBVector3.TransformCoordinate(new BBVector3(x1, y1, z1), matrix);
      var v2Transformed = BBVector3.TransformCoordinate(new BBVector3(x2, y2, z2), matrix);
      var v3Transformed = BBVector3.TransformCoordinate(new BBVector3(x3, y3, z3), matrix);

      var p1Index = GetVertexPosition(v1Transformed);
      var p2Index = GetVertexPosition(v2Transformed);
      var p3Index = GetVertexPosition(v3Transformed);

      var oTriangle = new MeshTriangle(p1Index, p2Index, p3Index);
      ActiveMesh.Triangles.Add(oTriangle);
    }

    /// <summary>
    /// Returns the index of the vertex in ActiveMesh.Vertices and adds the vertex when it is new.
    /// The first distinct vertex gets 0 and the next gets 1. A repeat of the first returns 0 again
    /// and adds nothing.
    /// </summary>
    public int GetVertexPosition(BBVector3 vertex)
    {
      int iVertexPosition;
      if (!CoordinatePositions.TryGetValue(vertex, out iVertexPosition))
      {
        // The next index equals the dictionary count, which matches the list position only while
        // CoordinatePositions and ActiveMesh.Vertices are filled together here.
        iVertexPosition = CoordinatePositions.Count;
        CoordinatePositions.Add(vertex, iVertexPosition);
        ActiveMesh.Vertices.Add(vertex);
        // The bounding box grows only for new vertices and uses the vertex after
        // OFfsetTransformationMatrix, while the stored vertex stays untransformed.
        ActiveMesh.WorldBoundingBox.Union(BBVector3.TransformCoordinate(vertex, OFfsetTransformationMatrix));
      }

      return iVertexPosition;
    }

    /// <summary>
    /// Keys are matched with BBVector3.Comparer, so that comparer alone decides which corners count
    /// as the same vertex.
    /// </summary>
    public Dictionary<BBVector3, int> CoordinatePositions = new Dictionary<BBVector3, int>(BBVector3.Comparer);
    public Mesh ActiveMesh = new Mesh();
    public BBMatrix44 ActiveTransformationMatrix = new BBMatrix44();
    public BBMatrix44 OFfsetTransformationMatrix = new BBMatrix44();
  }
}
