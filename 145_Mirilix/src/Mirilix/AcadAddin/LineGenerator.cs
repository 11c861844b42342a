/*
 * Converts AutoCAD curve entities into ordered point lists and turns such a list into a U3D
 * line-set block added to a U3D file's model resource palette. FromEntity dispatches through
 * dynamic to the Process overload matching the entity's runtime type. Lines give their endpoints
 * and plain polylines their vertices. Bulged polylines are exploded and their pieces chained, 3D
 * polylines give their vertex positions, and other curves are sampled through their spline
 * converted to a polyline. CreateLineSet then expands the points into position pairs, one pair per
 * segment, colours every position with the entity's or its layer's colour, and registers the block
 * under the line name.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Diagnostics;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D;
using RuntimeException = Autodesk.AutoCAD.Runtime.Exception;
using SelviDex;
using Autodesk.AutoCAD.ApplicationServices;
using System.Linq;

namespace Mirilix.AcadAddin
{
    public class LineGenerator
    {

        /// <summary>
        /// Enumerating a Polyline3d can yield ObjectId values rather than opened vertices, so the
        /// runtime type name is compared with this to decide whether the item must be opened first.
        /// </summary>
        private const string OBJECT_ID = "ObjectId";
        /// <summary>
        /// Compared with the entity's display colour name to detect a colour inherited from its
        /// layer.
        /// </summary>
        private const string BY_LAYER_UPPERCASE = "BYLAYER";

        private void Process(Line line, List<Point3d> linePoints)
        {
            linePoints.Add(line.StartPoint);
            linePoints.Add(line.EndPoint);
        }

        private void Process(Polyline poly, List<Point3d> linePoints)
        {
            // Bulges mean arc segments, so the polyline is exploded into lines and arcs and each
            // piece is converted through FromEntity, which samples arcs via their spline.
            if (poly.HasBulges)
            {
                DBObjectCollection objList = new DBObjectCollection();
                poly.Explode(objList);
                foreach (DBObject dbo in objList)
                {
                    List<Point3d> points = FromEntity((Entity)dbo);
                    // The first piece fixes the chain's direction: if it does not start at
                    // polyline vertex 0 it is reversed, and later pieces are then oriented against
                    // the chain's end by AddPointsToList.
                    if (linePoints.Count == 0 && !points[0].Equals(poly.GetPoint3dAt(0)))
                    {
                        points.Reverse();
                    }
                    AddPointsToList(points, linePoints);
                    // Exploded pieces are new objects outside the database, so each is disposed
                    // once its points are copied.
                    dbo.Dispose();
                }
            }
            else
            {
                // Without bulges every segment is straight, so the vertices alone describe the
                // shape exactly.
                AddPolylinePoints(poly, linePoints);
            }
        }

        private void Process(Polyline3d poly3d, List<Point3d> linePoints)
        {
            // Needed only to open vertex ObjectIds for read; disposing it closes them again.
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                foreach (var o in poly3d)
                {
                    PolylineVertex3d pVertex;

                    if (o.GetType().Name == OBJECT_ID)
                    {
                        pVertex = (PolylineVertex3d)tr.GetObject((ObjectId)(o), OpenMode.ForRead, false);
                    }
                    else
                    {
                        pVertex = o as PolylineVertex3d;
                    }

                    linePoints.Add(pVertex.Position);
                }
            }
        }

        private void Process(Spline spline, List<Point3d> linePoints)
        {
            try
            {
                // The conversion may yield a 2D Polyline or a Polyline3d, so both cases are
                // handled below; the temporary curve is disposed afterwards.
                using (Curve poly = spline.ToPolyline(false, true))
                {
                    if (poly is Polyline)
                    {
                        AddPolylinePoints(poly, linePoints);
                    }

                    if (poly is Polyline3d)
                    {
                        Polyline3d poly3d = poly as Polyline3d;

                        if (poly3d == null)
                        {
                            return;
                        }

                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            foreach (var o in poly3d)
                            {
                                PolylineVertex3d pVertex;

                                if (o.GetType().Name == OBJECT_ID)
                                {
                                    pVertex = (PolylineVertex3d)tr.GetObject((ObjectId)(o), OpenMode.ForRead, false);
                                }
                                else
                                {
                                    pVertex = o as PolylineVertex3d;
                                }

                                linePoints.Add(pVertex.Position);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Points added before the failure stay in the list, and FromEntity returns null
                // only if none were added.
                PushbuttonPub.log.Err(this.GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Error converting spline!", ex);
                return;
            }
        }
        /// <summary>
        /// Fallback for curves without a more specific overload, such as arcs or circles: the
        /// curve's spline form is sampled instead.
        /// </summary>
        private void Process(Curve curve, List<Point3d> linePoints)
        {
            using (Spline spline = GetSpline(curve))
            {
                if (spline == null)
                {
                    return;
                }

                Process(spline, linePoints);
            }
        }

        /// <summary>
        /// Returns null when the curve cannot supply a spline and throws an AutoCAD runtime
        /// exception, so the caller adds no points.
        /// </summary>
        private Spline GetSpline(Curve curve) 
        {
            try
            {
                return curve.Spline;
            }
            catch (RuntimeException)
            {
                return null;
            }
        }
        /// <summary>
        /// Appends a piece, reversing it when it does not begin at the chain's current last point;
        /// the shared joint point appears twice. Example: chain ends at (5,0,0), piece is
        /// [(10,0,0),(5,0,0)] and becomes [(5,0,0),(10,0,0)].
        /// </summary>
        private void AddPointsToList(List<Point3d> points, List<Point3d> linePoints)
        {
            Point3d firstPoint = points[0];
            Point3d lastPoint;
            lastPoint = new Point3d();
            if (linePoints.Count != 0)
            {
                lastPoint = linePoints[linePoints.Count - 1];
                if (!lastPoint.Equals(firstPoint))
                {
                    points.Reverse();
                }
            }

            linePoints.AddRange(points);

        }

        /// <summary>
        /// The cast means the entity must be a 2D Polyline; the spline path calls this only after
        /// checking that.
        /// </summary>
        private void AddPolylinePoints(Entity entity, List<Point3d> linePoints)
        {
            Polyline polyline = (Polyline)entity;
            int numVertices = polyline.NumberOfVertices;
            for (int i = 0; i < numVertices; i++)
            {
                linePoints.Add(polyline.GetPoint3dAt(i));
            }
        }

        /// <summary>
        /// Writes one position pair per segment: interior points are added twice so consecutive
        /// positions pair up, and when lineCount equals the point count a closing pair from the
        /// last to the first point is added. Example: open A,B,C with lineCount 2 gives A,B,B,C;
        /// closed with lineCount 3 gives A,B,B,C,C,A.
        /// </summary>
        private static void AddLineVertices(List<BBVector3> vertices, List<Point3d> entityEdges, int lineCount)
        {
            for (int edgesCount = 0; edgesCount < entityEdges.Count; edgesCount++)
            {
                vertices.Add(new BBVector3(entityEdges[edgesCount].X, entityEdges[edgesCount].Y, entityEdges[edgesCount].Z));
                if (edgesCount != 0 && edgesCount != entityEdges.Count - 1)
                {
                    vertices.Add(new BBVector3(entityEdges[edgesCount].X, entityEdges[edgesCount].Y, entityEdges[edgesCount].Z));
                }
                if (edgesCount == entityEdges.Count - 1 && entityEdges.Count == lineCount)
                {
                    vertices.Add(new BBVector3(entityEdges[edgesCount].X, entityEdges[edgesCount].Y, entityEdges[edgesCount].Z));
                    vertices.Add(new BBVector3(entityEdges[0].X, entityEdges[0].Y, entityEdges[0].Z));
                }
            }

        }

        /// <summary>
        /// Returns null instead of an empty list when no points could be extracted, so callers must
        /// check before use.
        /// </summary>
        public List<Point3d> FromEntity(Entity entity)
        {
            List<Point3d> linePoints = new List<Point3d>();

            Process(entity as dynamic, linePoints);

            if (linePoints.Count == 0)
                linePoints = null;

            return linePoints;
        }

        public void CreateLineSet(U3DFile u3d, List<Point3d> entityEdges, string lineName, int objectCounter, Entity entity)
        {
            // Stays 1 for entities that are not curves.
            int lineCount = 1;

            try
            {
                if (entity is Curve)
                {
                    // A closed curve's point list does not repeat its first point, so it has as
                    // many segments as points; an open one has one fewer.
                    if ((entity as Curve).Closed)
                    {
                        lineCount = entityEdges.Count;
                    }
                    else
                    {
                        lineCount = entityEdges.Count - 1;
                    }
                }

                var block = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(u3d);

                var vertices = new List<BBVector3>();
                AddLineVertices(vertices, entityEdges, lineCount);

                block.Positions = vertices.ToArray();
                block.PositionCount = (uint)vertices.Count;

                block.LineSetDescription.PositionCount = block.PositionCount;
                // Each segment owns two consecutive positions, so the line count is half the
                // position count.
                block.LineSetDescription.LineCount = block.PositionCount / 2;

                var continuationBlock = new U3DBlockLineSetContinuation(block, lineName, vertices.ToArray());
                block.SetContinuation(continuationBlock);

                block.SetName(lineName);

                // RGB bytes are scaled to 0..1, e.g. 255 becomes 1.0 and 128 about 0.502.
                var color = new BBColor4(entity.Color.ColorValue.R / 255.0F,
                        entity.Color.ColorValue.G / 255.0F,
                            entity.Color.ColorValue.B / 255.0F);

                // For ByLayer entities the entity's own colour value is not the one shown, so the
                // layer record's colour replaces it.
                if (entity.Color.ColorNameForDisplay == BY_LAYER_UPPERCASE)
                {
                    using (OpenCloseTransaction tr = new OpenCloseTransaction())
                    {
                        var layerRecord = tr.GetObject(entity.LayerId, OpenMode.ForRead, false) as LayerTableRecord;
                        color.Red = layerRecord.Color.ColorValue.R / 255.0F;
                        color.Green = layerRecord.Color.ColorValue.G / 255.0F;
                        color.Blue = layerRecord.Color.ColorValue.B / 255.0F;
                    }
                }

                // One colour per position, filled into both the array and the list.
                block.DiffuseColors = new BBColor4[block.PositionCount];
                block.DiffuseColorsList = new List<BBColor4>();

                for (int i = 0; i < block.PositionCount; i++)
                {
                    block.DiffuseColors[i] = color;
                    block.DiffuseColorsList.Add(color);
                }
                block.LineSetDescription.DiffuseColorCount = block.PositionCount;
                block.DiffuseCount = block.PositionCount;

                // Each line's two endpoint colour indices reuse its position indices, which
                // matches because colours are stored one per position.
                int noOfNewLines = block.LineInfo.Count();

                for (int i = 0; i < noOfNewLines; i++)
                {
                    block.LineInfo[i].HasDiffuseColors[0] = true;
                    block.LineInfo[i].HasDiffuseColors[1] = true;

                    block.LineInfo[i].DiffuseColorIndices[0] = block.LineInfo[i].FirstPositionIndex;
                    block.LineInfo[i].DiffuseColorIndices[1] = block.LineInfo[i].SecondPositionIndex;
                }

                var shadingDescription = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription()
                {
                    Attributes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription.ShadingFlags.MaterialID | Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription.ShadingFlags.Diffuse,
                    OriginalShadingID = (uint)(objectCounter + 1)
                };
                block.LineSetDescription.AddShadingDescription(shadingDescription);

                u3d.ModelResourcePalette.Add(block.Name, block);
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the block is not added to the palette.
                PushbuttonPub.log.Err(this.GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Creating line set failed!", ex);
                return;
            }
        }
    }
}
