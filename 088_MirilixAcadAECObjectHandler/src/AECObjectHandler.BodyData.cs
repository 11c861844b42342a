/*
 * Builds one indexed triangle mesh from a list of body components. Each component is triangulated,
 * and the corner points of every face are added to a shared vertex list and index list. A vertex
 * seen before gets its earlier index back instead of a new entry. The caller's running index is
 * passed by ref, so numbering carries on across calls. A second helper reports whether an object's
 * mesh has both vertices and indexes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;

namespace Mirilix.AcadAECObjectHandler
{
    public partial class AECObjectHandler : IAECObjectHandler
    {

        private TriangleFacesInfo CollectBodyData(Matrix3d transformMatrix, List<dynamic> allBodyComponents, ref int overallIndex)
        {
            // Maps each untransformed vertex position seen so far to the index it was given, so a
            // point shared by several triangles, even across components, is stored once and
            // referenced by that index.
            Dictionary<Point3d, int> existingVertices = new Dictionary<Point3d, int>();
            TriangleFacesInfo triangleFacesInfo = new TriangleFacesInfo(new List<Point3d>(), new List<int>());
            using (OpenCloseTransaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
            {
                for (int i = 0; i < allBodyComponents.Count; i++)
                {
                    dynamic bodyComponent = allBodyComponents[i];
                    using (bodyComponent)
                    {
                        // do a if to do TriangulateAllFaces
                        if (bodyComponent == null) continue;
                        // Faces are triangulated first so that each face's Edges yields the
                        // corners of one triangle, one point per edge.
                        bodyComponent.TriangulateAllFaces();
                        dynamic faces = bodyComponent.Faces;
                        if (faces == null)
                        {
                            // A null Faces ends the whole collection: the remaining components are
                            // skipped, the transaction is not committed, and the data gathered so
                            // far is returned.
                            return triangleFacesInfo;
                        }

                        try
                        {
                            foreach (dynamic face in faces)
                            {
                                // foreach edge，从 edge.Point能拿到这个三角形 face的一个顶点
                                foreach (dynamic edge in face.Edges) // 2d
                                {
                                    dynamic vertexPoint = edge.Point;
                                    // The lookup uses the raw point, before the transform below is
                                    // applied, while the stored vertex is the transformed one.
                                    if (existingVertices.ContainsKey(vertexPoint))
                                    {
                                        int existingTriangleFaceIndex = existingVertices[vertexPoint];
                                        triangleFacesInfo.Indexes.Add(existingTriangleFaceIndex);
                                    }
                                    else
                                    {
                                        // 如果 existingVertices里面没这个顶点坐标，保存底顶点坐标和overallindex
                                        existingVertices.Add(vertexPoint, overallIndex);
                                        // 记录对应顶点的index
                                        triangleFacesInfo.Indexes.Add(overallIndex);
                                        // we apply the transformation from the AECObject here
                                        triangleFacesInfo.Vertices.Add(vertexPoint.TransformBy(transformMatrix));
                                        // Because overallIndex is passed by ref, numbering
                                        // continues for the caller: if it passes 10 and three new
                                        // points are found, they get 10, 11 and 12, and the caller
                                        // sees 13 afterwards.
                                        overallIndex++;
                                    }
                                }
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            // Any InvalidOperationException while walking faces discards
                            // everything collected, earlier components included, and returns empty
                            // lists.
                            return new TriangleFacesInfo(new List<Point3d>(), new List<int>());
                        }
                    }
                }
                trans.Commit();
            }
            return triangleFacesInfo;
        }

        //checks if a triangle faces info is full
        private bool IsTriangleFacesFull(AECObject currentAECObject)
        {
            // A mesh counts as full only when both lists are non-empty; either count being zero
            // gives false.
            if (currentAECObject.TriangleFacesInfo.Vertices.Count == 0 || currentAECObject.TriangleFacesInfo.Indexes.Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
