/*
 * Turns AutoCAD curve entities into lists of 3D points and then into U3D line-set blocks.
 * FromEntity takes points straight from lines and straight-segment polylines, and samples every
 * other supported curve by converting it to a spline and then to a polyline whose vertices are
 * read. CreateLineSet takes such a point list, makes a start/end position pair for each segment,
 * colors every position with the entity or layer color, and adds the block to the file's model
 * resource palette. Entity types that are not handled give an empty point list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using SelviDex;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Mirilix.Acad21Addin
{
    /// <summary>
    /// Keeps no state between calls, so one instance can serve many entities.
    /// </summary>
    public class LineGenerator
    {
        /// <summary>
        /// Returns the points in drawing order, or an empty list when the entity's type is not
        /// handled or its conversion failed.
        /// </summary>
        public List<Point3d> FromEntity(Entity entity)
        {
            // Matching is on the exact runtime type name, so a subclass of a listed type gets no
            // points.
            string curveType = entity.GetType().Name;
            var linePoints = new List<Point3d>();
            switch (curveType)
            {
                case "Line":
                    var lineEntity = (Line)entity;
                    linePoints.Add(lineEntity.StartPoint);
                    linePoints.Add(lineEntity.EndPoint);
                    break;
                case "Polyline":
                    var polyLineEntity = (Polyline)entity;
                    if (polyLineEntity.HasBulges)
                    {
                        // A polyline with bulges has arc segments that its vertices alone do not
                        // describe, so it is converted to a Polyline2d and sampled through its
                        // spline.
                        using (var polyline2d = polyLineEntity.ConvertTo(false))
                        using (var spline = polyline2d.Spline)
                        { ConvertSplineToPolyline(linePoints, spline);}
                    }
                    else
                    { AddPolylinePoints(polyLineEntity, linePoints); }
                    break;
                case "Polyline2d":
                    var polyLine2dEntity = (Polyline2d)entity;
                    // The entity is only read, so the caller's Polyline2d keeps its own segments.
                    using (var spline = polyLine2dEntity.Spline)
                    { ConvertSplineToPolyline(linePoints, spline);}
                    break;
                case "Polyline3d":
                    var polyline3dEntity = (Polyline3d)entity;
                    // Vertices may be given as ObjectIds and need a transaction to open them. An
                    // OpenCloseTransaction lets them be read without starting a database
                    // transaction.
                    using (var transaction = new OpenCloseTransaction())
                    {
                        foreach (var vertexId in polyline3dEntity)
                        {
                            // Enumerating a Polyline3d can give either ObjectIds or the vertex
                            // objects themselves, and this check handles both forms.
                            if (vertexId.GetType().Name == "ObjectId")
                            {
                                var polylineVertex = (PolylineVertex3d)transaction.GetObject((ObjectId)vertexId, OpenMode.ForRead);
                                linePoints.Add(polylineVertex.Position);
                            }
                            else
                            {
                                var polylineVertex = vertexId as PolylineVertex3d;
                                linePoints.Add(polylineVertex.Position);
                            }
                        }
                    }
                    break;
                case "Spline":
                    var splineEntity = (Spline)entity;
                    ConvertSplineToPolyline(linePoints, splineEntity);
                    break;
                case "Arc":
                // An AutoCAD exception while getting the spline is only logged at debug level, so
                // the list stays empty and the entity gives no line set.
                case "Curve":
                    var curveEntity = (Curve)entity;
                    try
                    {
                        using (var spline = curveEntity.Spline)
                        { ConvertSplineToPolyline(linePoints, spline);}
                    }
                    catch (Exception)
                    { PushbuttonPub.log.Debug(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Error retrieving spline from curve!"); }
                    break;
            }
            return linePoints;
        }

        /// <summary>
        /// Adds the polyline's vertices in index order. For a closed polyline the closing segment
        /// is not repeated as a point, so CreateLineSet adds that edge itself.
        /// </summary>
        private void AddPolylinePoints(Entity entity, List<Point3d> linePoints)
        {
            var polyline = (Polyline)entity;
            int numberOfVertices = polyline.NumberOfVertices;
            for (int i = 0; i < numberOfVertices; i++)
            { linePoints.Add(polyline.GetPoint3dAt(i)); }
        }

        /// <summary>
        /// Samples the spline by converting it to a polyline and appending that polyline's
        /// vertices. Any exception is logged, and points already appended stay in the list.
        /// </summary>
        private void ConvertSplineToPolyline(List<Point3d> linePoints, Spline spline)
        {
            try
            {
                // The converted polyline is a temporary object and is disposed once its points
                // have been read.
                using (var aecSpline = spline.ToPolyline(false, true))
                {
                    if (aecSpline is Polyline)
                    { AddPolylinePoints(aecSpline, linePoints);
                    }
                    // The conversion can give either a 2D Polyline or a Polyline3d, so both result
                    // types are checked. Vertex reading here works the same way as in FromEntity.
                    if (aecSpline is Polyline3d)
                    {
                        var polyline3d = (Polyline3d)aecSpline;
                        using (var transaction = new OpenCloseTransaction())
                        {
                            foreach (object id in polyline3d)
                            {
                                if (id.GetType().Name == "ObjectId")
                                {
                                    var polylineVertex = (PolylineVertex3d)transaction.GetObject((ObjectId)id, OpenMode.ForRead);
                                    linePoints.Add(polylineVertex.Position);
                                }
                                else
                                {
                                    var polylineVertex = id as PolylineVertex3d;
                                    linePoints.Add(polylineVertex.Position);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            { PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Error converting spline!", e); }
        }

        /// <summary>
        /// Creates line set for PDF 3D.
        /// </summary>
        /// <param name="u3d">U3D File.</param>
        /// <param name="entityEdges">Entity edges. </param>
        /// <param name="lineName">Line name.</param>
        /// <param name="objectCounter">Shading ID for shading description - Shading ID cannot be 0.</param>
        /// <param name="entity">Entity.</param>
        public void CreateLineSet(U3DFile u3d, List<Point3d> entityEdges, string lineName, int objectCounter, Entity entity)
        {
            // Stays 1 for entities that are not curves, and then the closing edge is added only
            // when exactly one point is given.
            int lineCount = 1;
            try
            {
                if (entity is Curve)
                {
                    var curve = (Curve)entity;
                    // Example: four points from a closed curve give 4 segments, and from an open
                    // curve 3 segments. AddLineVertices closes the figure only when the point
                    // count equals this value.
                    lineCount = curve.Closed ? entityEdges.Count : entityEdges.Count - 1;
                }
                // Initializes a new line set. This is an object that draw a number of segments.
                var u3DBlockLineSet = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(u3d);
                // Sets the position of the vertices that defines a line.
                var vertices = new List<BBVector3>();
                // Each segment becomes two consecutive positions, so inner points are stored
                // twice. Four open points give 6 positions, and four closed points give 8.
                AddLineVertices(vertices, entityEdges, lineCount);
                u3DBlockLineSet.Positions = vertices.ToArray();
                u3DBlockLineSet.PositionCount = (uint)vertices.Count;
                u3DBlockLineSet.LineSetDescription.PositionCount = u3DBlockLineSet.PositionCount;
                // Integer division, so the line count equals the number of position pairs built
                // above.
                u3DBlockLineSet.LineSetDescription.LineCount = u3DBlockLineSet.PositionCount / 2;
                // The continuation gets its own copy of the vertex array.
                var continuation = new U3DBlockLineSetContinuation(u3DBlockLineSet, lineName, vertices.ToArray());
                u3DBlockLineSet.SetContinuation(continuation);

                // Gives a name to the block.
                u3DBlockLineSet.SetName(lineName);

                // Set default line color.
                var color = new BBColor4((float)entity.Color.ColorValue.R / 255,
                                                (float)entity.Color.ColorValue.G / 255,
                                                (float)entity.Color.ColorValue.B / 255);
                // If child has ByLayer color, use that instead.
                if (entity.Color.ColorNameForDisplay == "BYLAYER")
                {
                    using (var transaction = new OpenCloseTransaction())
                    {
                        // Layer colors are read in the same 0 to 1 float scale as the entity color
                        // above.
                        var layer = transaction.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;
                        color.Red = (float)layer.Color.ColorValue.R / 255;
                        color.Green = (float)layer.Color.ColorValue.G / 255;
                        color.Blue = (float)layer.Color.ColorValue.B / 255;
                    }
                }
                // Sets a color for each vertex.
                u3DBlockLineSet.DiffuseColors = new BBColor4[u3DBlockLineSet.PositionCount];
                u3DBlockLineSet.DiffuseColorsList = new List<BBColor4>();
                // Gives every position the same color, so the diffuse color arrays line up index
                // by index with Positions.
                for (int j = 0; j < (long)u3DBlockLineSet.PositionCount; ++j)
                {
                    u3DBlockLineSet.DiffuseColors[j] = color;
                    u3DBlockLineSet.DiffuseColorsList.Add(color);
                }
                u3DBlockLineSet.LineSetDescription.DiffuseColorCount = u3DBlockLineSet.PositionCount;
                u3DBlockLineSet.DiffuseCount = u3DBlockLineSet.PositionCount;

                // Update each line with two colors updating color index.
                // Add both vertices color indices of the line.
                int numberOfLines = u3DBlockLineSet.LineInfo.Count();
                // Each line's color indices reuse its own position indices. This is valid only
                // because each position has exactly one color at the same index.
                for (int j = 0; j < numberOfLines; j++)
                {
                    u3DBlockLineSet.LineInfo[j].HasDiffuseColors[0] = true;
                    u3DBlockLineSet.LineInfo[j].HasDiffuseColors[1] = true;
                    u3DBlockLineSet.LineInfo[j].DiffuseColorIndices[0] = u3DBlockLineSet.LineInfo[j].FirstPositionIndex;
                    u3DBlockLineSet.LineInfo[j].DiffuseColorIndices[1] = u3DBlockLineSet.LineInfo[j].SecondPositionIndex;
                }
                // The shading ID is the counter plus one, so a counter of 0 still gives ID 1,
                // since 0 is not allowed.
                var description = new U3DShadingDescription
                {
                    Attributes = U3DShadingDescription.ShadingFlags.DiffuseColor,
                    OriginalShadingID = (uint)(objectCounter + 1)
                };
                u3DBlockLineSet.LineSetDescription.AddShadingDescription(description);
                //Adds the block to the block dictionary.
                u3d.ModelResourcePalette.Add(u3DBlockLineSet.Name, u3DBlockLineSet);
            }
            catch (System.Exception e)
            { PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Creating line set failed!", e); }
        }

        /// <summary>
        /// The first and last points are pushed once and each inner point twice, so consecutive
        /// pairs form the segments. Example with open points A, B, C: A, B, B, C.
        /// </summary>
        private static void AddLineVertices(List<BBVector3> vertices, List<Point3d> entityEdges, int lineCount)
        {
            for (int i = 0; i < entityEdges.Count; i++)
            {
                vertices.Add(new BBVector3(entityEdges[i].X, entityEdges[i].Y, entityEdges[i].Z));
                // Create a vertex pair for each AutoCAD edge.
                // Since every point is processed twice, skip the first and last point.
                if (i != 0 && i != entityEdges.Count - 1)
                { vertices.Add(new BBVector3(entityEdges[i].X, entityEdges[i].Y, entityEdges[i].Z)); }
                // Draw an edge from first point to last point if the figure is closed.
                if (i == entityEdges.Count - 1 && entityEdges.Count == lineCount)
                {
                    // Closing segment: example with closed points A, B, C gives A, B, B, C, C, A,
                    // which is three segments.
                    vertices.Add(new BBVector3(entityEdges[i].X, entityEdges[i].Y, entityEdges[i].Z));
                    vertices.Add(new BBVector3(entityEdges[0].X, entityEdges[0].Y, entityEdges[0].Z));
                }
            }
        }
    }
}
