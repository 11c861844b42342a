/*
 * Turns AutoCAD entities into indexed triangle lists and builds U3D mesh blocks from such lists.
 * FromEntity clears TriangleFacesInfo and then chooses a path by entity type. Faces give their
 * corners directly. Mesh types are exploded into faces. Surfaces, solids, regions and bodies go
 * through a Cyraria object and a triangulating Mesh2d. Every path feeds points one at a time into
 * FillTriangleFacesInfo, which merges repeated points and appends to the shared TriangleFacesInfo,
 * counting with GlobalIndex. A caller later passes the vertex and index lists to CreateU3dMesh,
 * which turns each triple of indexes into a U3D face and can add one texture coordinate per
 * vertex.
 */
namespace Mirilix.AcadAddin
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Mirilix.Core.NORTEVEX;
    using Mirilix.Core.NORTEVEX.U3D;
    using Mirilix.Core.NORTEVEX.U3D.Blocks;
    using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
    using Mirilix.Plugin.Localization;
    using SelviDex;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Holds the triangle list being built across calls. Both public properties are settable, so a
    /// caller can also feed in lists of its own.
    /// </summary>
    public class MeshGenerator
    {
        /// <summary>
        /// The last UV set built by CreateU3dMesh. It is only written there and is overwritten on
        /// every textured call.
        /// </summary>
        private Point3d[] _textureCoordinates;

        public MeshGenerator()
        {
            TriangleFacesInfo = new TriangleFacesInfo(new List<Point3d>(), new List<int>());
            GlobalIndex = 0;
        }

        public TriangleFacesInfo TriangleFacesInfo { get; set; }

        /// <summary>
        /// The index the next new vertex gets. FromEntity leaves it as it is, so indexes keep
        /// counting from any earlier call on the same instance.
        /// </summary>
        public int GlobalIndex { get; set; }

        /// <summary>
        /// The entity's triangles, in a list of its own: a face gives its corners, a mesh the faces it
        /// explodes into, a surface, solid, region or body the triangles the modeler meshes it into.
        /// Null when the entity gives no triangles, so the caller captures its graphics instead.
        /// </summary>
        public TriangleFacesInfo FromEntity(Entity entity)
        {
            // A fresh list on each call, so the result holds only this entity's triangles.
            TriangleFacesInfo = new TriangleFacesInfo(new List<Point3d>(), new List<int>());
            try
            {
                if (entity is Face)
                {
                    ProcessFace(entity as Face);
                }
                else if (entity is PolygonMesh || entity is PolyFaceMesh || entity is SubDMesh)
                {
                    ProcessMeshes(entity);
                }
                else if (entity is Surface || entity is Solid3d || entity is Region || entity is Body)
                {
                    // The Cyraria object is disposed once the triangles have been copied out as
                    // Point3d values.
                    using (var cyraria = new Autodesk.AutoCAD.BoundaryRepresentation.Cyraria(entity))
                    {
                        CreateMesh(cyraria);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Whatever was gathered before the exception is still returned below. An error
                // raised midway can therefore give a partial triangle list.
                PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Error creating Cyraria object!", e);
            }

            // An empty vertex list is reported as null, which covers unsupported types and
            // entities whose triangulation yields nothing.
            return TriangleFacesInfo.Vertices.Count == 0 ? null : TriangleFacesInfo;
        }

        /// <summary>
        /// One dictionary spans all exploded faces, so a corner shared by neighbouring faces gets a
        /// single vertex index.
        /// </summary>
        private void ProcessMeshes(Entity entity)
        {
            DBObjectCollection entities = new DBObjectCollection();
            var pointsAndIndexes = new Dictionary<Point3d, int>();
            // Explode fills the collection with new objects. Each Face among them is disposed
            // after use.
            entity.Explode(entities);

            var count = entities.Count;
            for (var index = 0; index < count; index++)
            {
                if (entities[index] is Face)
                {
                    var face = entities[index] as Face;
                    using (face)
                    {
                        var currentFacePoints = new List<Point3d>();
                        GetVertexPointsFromFaces(face, currentFacePoints);

                        var origPointsCount = currentFacePoints.Count;
                        for (var origPointIdx = 0; origPointIdx < origPointsCount; origPointIdx++)
                        {
                            FillTriangleFacesInfo(pointsAndIndexes, currentFacePoints[origPointIdx]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one UV per vertex, in vertex order, by transforming the point and keeping the
        /// absolute X and Y. For example, a point that transforms to (-2, 3, 5) gives UV (2, 3).
        /// </summary>
        private Point3d[] GatherUVPoints(List<Point3d> entityDictPoints, Matrix3d transformMatrix)
        {
            var points = new Point3d[entityDictPoints.Count];
            var count = points.Length;
            for (var index = 0; index < count; index++)
            {
                Point3d transformedPoint = entityDictPoints[index].TransformBy(transformMatrix);
                points[index] = new Point3d(Math.Abs(transformedPoint.X), Math.Abs(transformedPoint.Y), 0);
            }

            return points;
        }

        public U3DBlockRightHemisphere CreateU3dMesh(
            U3DFile u3d,
            string entityName,
            List<Point3d> entityDictPoints,
            List<int> indexes,
            bool hasTexture,
            Matrix3d transformMatrix,
            U3DShadingDescription description)
        {
            var entityDictPointsCount = entityDictPoints.Count;
            BBVector3[] vertices = new BBVector3[entityDictPointsCount];
            AddVertices(vertices, entityDictPoints, entityDictPointsCount);

            var indexesCount = indexes.Count;
            // Each group of three indexes becomes one face, so 12 indexes give 4 faces.
            U3DBaseFace[] faces = new U3DBaseFace[indexesCount / 3];
            int j = 0;
            for (int index = 0; index < indexesCount; index += 3)
            {
                // AddFace returns null when it cannot read three indexes at this position.
                var face = AddFace(index, indexes);
                faces[j] = face;
                j++;
            }

            // Diffuse and specular colours are empty and normals are null, so the block carries
            // positions, faces and optional texture coordinates only.
            BBColor4[] vertexDiffuseColors = new BBColor4[0] { };
            var textureCoords = new U3DTextureCoord[0];
            if (hasTexture == true)
            {
                var textureCoordList = new List<U3DTextureCoord>();
                // There is one texture coordinate per vertex. AddFace reuses the position index as
                // the texture index, so the two lists must stay the same length and order.
                _textureCoordinates = GatherUVPoints(entityDictPoints, transformMatrix);
                CollectTextureVertices(_textureCoordinates, ref textureCoordList);
                textureCoords = textureCoordList.ToArray();
            }
            BBColor4[] vertexSpecularColors = new BBColor4[0] { };
            BBVector3[] vertexNormals = null;
            var descriptions = new List<U3DShadingDescription> { description };
            // U3DBlockRightHemisphere is used because DWG coordinate system
            U3DBlockRightHemisphere mesh = new U3DBlockRightHemisphere(
                u3d,
                entityName,
                descriptions,
                vertices,
                vertexNormals,
                faces,
                vertexDiffuseColors,
                vertexSpecularColors,
                textureCoords);

            return mesh;
        }

        private void CollectTextureVertices(Point3d[] textureCoords, ref List<U3DTextureCoord> textCoordList)
        {
            textCoordList.AddRange(textureCoords.Select(
                textureCoord => new U3DTextureCoord() { U = textureCoord.X, V = textureCoord.Y }));
        }

        /// <summary>
        /// A lone face gets its own dictionary, so its repeated corners are merged only within that
        /// face.
        /// </summary>
        private void ProcessFace(Face face)
        {
            var currentFacePoints = new List<Point3d>();
            GetVertexPointsFromFaces(face, currentFacePoints);

            var origPointsCount = currentFacePoints.Count;
            var pointsAndIndexes = new Dictionary<Point3d, int>();
            for (var origPointIdx = 0; origPointIdx < origPointsCount; origPointIdx++)
            {
                FillTriangleFacesInfo(pointsAndIndexes, currentFacePoints[origPointIdx]);
            }
        }

        /// <summary>
        /// Emits the face as two triangles, (v1, v2, v0) and (v3, v0, v2), that share the v0–v2
        /// diagonal.
        /// </summary>
        private void GetVertexPointsFromFaces(Face face, List<Point3d> currentFacePoints)
        {
            currentFacePoints.Add(face.GetVertexAt(1));
            currentFacePoints.Add(face.GetVertexAt(2));
            currentFacePoints.Add(face.GetVertexAt(0));

            // If reading vertex 3 throws, nothing from the second triangle has been added yet, so
            // the list still holds exactly one whole triangle.
            try
            {
                currentFacePoints.Add(face.GetVertexAt(3));
                currentFacePoints.Add(face.GetVertexAt(0));
                currentFacePoints.Add(face.GetVertexAt(2));
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "The face has only three vertices!", ex);
            }
        }

        /// <summary>
        /// Walks every node of every triangle element and disposes each element and node after
        /// reading it. One dictionary covers the whole collection, so nodes shared by triangles
        /// become one vertex.
        /// </summary>
        private void ProcessElements(Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dElement2dCollection elements)
        {
            Dictionary<Point3d, int> pointsAndIndexes = new Dictionary<Point3d, int>();
            using (var elementsEnumerator = elements.GetEnumerator())
            {
                while (elementsEnumerator.MoveNext())
                {
                    var element = elementsEnumerator.Current;
                    using (element)
                    {
                        using (var elementNodes = element.Nodes.GetEnumerator())
                        {
                            while (elementNodes.MoveNext())
                            {
                                var node = elementNodes.Current;
                                using (node)
                                {
                                    FillTriangleFacesInfo(pointsAndIndexes, node.Point);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one index per call and adds a vertex only for a point not yet seen in this
        /// dictionary. For example, with GlobalIndex 0, the points A, B, C, A give indexes 0, 1, 2,
        /// 0, vertices A, B, C and GlobalIndex 3.
        /// </summary>
        private void FillTriangleFacesInfo(Dictionary<Point3d, int> pointsAndIndexes, Point3d point)
        {
            if (pointsAndIndexes.ContainsKey(point) == true)
            {
                var elementPointIdx = pointsAndIndexes[point];
                TriangleFacesInfo.Indexes.Add(elementPointIdx);
            }
            else
            {
                pointsAndIndexes.Add(point, GlobalIndex);

                TriangleFacesInfo.Indexes.Add(GlobalIndex);
                TriangleFacesInfo.Vertices.Add(point);

                GlobalIndex++;
            }
        }

        /// <summary>
        /// Runs the Cyraria object through a Mesh2dFilter with a control set to all triangles,
        /// builds the Mesh2d, and hands its elements to ProcessElements.
        /// </summary>
        private void CreateMesh(Autodesk.AutoCAD.BoundaryRepresentation.Cyraria cyraria)
        {
            using (var mesh2DControl = new Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dControl())
            {
                // Requesting triangles only is what lets the node stream be read as triples of
                // indexes later.
                mesh2DControl.ElementShape = Autodesk.AutoCAD.BoundaryRepresentation.Element2dShape.AllTriangles;
                using (var mesh2DFilter = new Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dFilter())
                {
                    mesh2DFilter.Insert(cyraria, mesh2DControl);
                    using (var triMesh = new Autodesk.AutoCAD.BoundaryRepresentation.Mesh2d(mesh2DFilter))
                    {
                        var elements = triMesh.Element2ds;

                        ProcessElements(elements);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the points into BBVector3 values index for index. The array must be at least
        /// entityEdgesCount long.
        /// </summary>
        private void AddVertices(BBVector3[] vertices, List<Point3d> entityEdges, int entityEdgesCount)
        {
            for (var index = 0; index < entityEdgesCount; index++)
            {
                vertices[index] = new BBVector3(entityEdges[index].X, entityEdges[index].Y, entityEdges[index].Z);
            }
        }

        /// <summary>
        /// Builds one three-corner face from indexes[index] to indexes[index + 2]. Each corner uses
        /// the same value for position and texture coordinate, with normal index 0.
        /// </summary>
        private U3DBaseFace AddFace(int index, List<int> indexes)
        {
            U3DBaseCornerInfo[] cornerInfos = new U3DBaseCornerInfo[3];
            try
            {
                cornerInfos[0] = new U3DBaseCornerInfo { PositionIndex = (uint)indexes[index], NormalIndex = 0, TextureCoordIndex = new uint[] { (uint)indexes[index] } };
                cornerInfos[1] = new U3DBaseCornerInfo { PositionIndex = (uint)indexes[index + 1], NormalIndex = 0, TextureCoordIndex = new uint[] { (uint)indexes[index + 1] } };
                cornerInfos[2] = new U3DBaseCornerInfo { PositionIndex = (uint)indexes[index + 2], NormalIndex = 0, TextureCoordIndex = new uint[] { (uint)indexes[index + 2] } };

                return new U3DBaseFace(0, cornerInfos);
            }
            catch (IndexOutOfRangeException ex)
            {
                // The error is logged and null is returned, which then ends up in the caller's
                // face array.
                PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Incorrect position index!", ex);
                return null;
            }
        }
    }
}
