using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using SelviDex;
using PolyFaceMesh = Autodesk.AutoCAD.DatabaseServices.PolyFaceMesh;
using PolygonMesh = Autodesk.AutoCAD.DatabaseServices.PolygonMesh;
using Surface = Autodesk.AutoCAD.DatabaseServices.Surface;

namespace Mirilix.Acad21Addin
{
    /// <summary>
    /// Builds indexed triangle meshes from faces, meshes, surfaces and solids and writes them as
    /// U3D right hemispheres. The texture coordinates kept in a field are replaced on each textured
    /// call.
    /// </summary>
    public class MeshGenerator
    {
        private Point3d[] _textureCoordinates;

        /// <summary>
        /// Returns distinct corner points, and indexes gets three entries per triangle that point
        /// into the returned list. Errors are logged, and whatever was gathered before the failure
        /// is returned.
        /// </summary>
        public List<Point3d> FromEntity(Entity entity, ref List<int> indexes)
        {

            // Creates a List of 3dPoints.
            var cornerList = new List<Point3d>();
            // Stores all the corners in a dictionary and their index as value.
            var pointAndIndex = new Dictionary<Point3d, int>();
            Cyraria cyraria = null;
            try
            {
                // Face must be tested before the others, because later branches would catch it and
                // the path for Face does not explode into faces.
                if (entity is Face)
                {
                    // Face must be checked first as Regions and Surfaces pass the test,
                    // But do not explode into 3d Faces
                    var face = entity as Face;
                    ProcessFaces(cornerList, indexes, face, pointAndIndex);
                }
                else if (entity is PolygonMesh || entity is PolyFaceMesh || entity is SubDMesh)
                {
                    ProcessMeshes(entity, indexes, cornerList, pointAndIndex);
                }
                else if (entity is PlaneSurface || entity is Surface)
                {
                    var aecEntity = (Surface)entity;
                    using (cyraria = new Cyraria((Entity)aecEntity))
                    { CreateMesh(cornerList, indexes, cyraria, pointAndIndex); }
                }
                else if (entity is Solid3d || entity is Region || entity is Body)
                {
                    cyraria = new Cyraria(entity);
                    using (cyraria)
                    { CreateMesh(cornerList, indexes, cyraria, pointAndIndex); }
                }
            }
            catch (System.Exception e)
            { PushbuttonPub.log.Err(GetType().FullName + "." + new System.Diagnostics.StackFrame().GetMethod().Name + "()", "Error creating Cyraria object!", e); }
            // For a single Face the result keeps duplicate corners, while indexes refer to
            // deduplicated positions. The mesh and Cyraria paths return deduplicated keys.
            return cornerList;
        }

        /// <summary>
        /// Convert all mesh entities to faces as they are not faces already and can be present in regions, escplodable entities etc.
        /// </summary>
        /// <param name="entity">Entity (PolyfaceMesh, PolygonMesh or SubDMesh).</param>
        /// <param name="indexes">Index Array. Always have to be 3 points grouped by 3.</param>
        /// <param name="result">Result List.</param>
        /// <param name="pointsAndIndexes">Points and their indexes.</param>
        private void ProcessMeshes(Entity entity, List<int> indexes, List<Point3d> result, Dictionary<Point3d, int> pointsAndIndexes)
        {
            // One counter is shared by all exploded faces, so equal points across faces get the
            // same index and the mesh shares vertices.
            int cornerIndex = 0;
            var dbObjectCollection = new DBObjectCollection();
            entity.Explode(dbObjectCollection);
            // The exploded Face objects are disposed after use. Objects of other types are ignored
            // and are not disposed.
            for (int j = dbObjectCollection.Count, i = 0; i < j; i++)
            {
                if (dbObjectCollection[i] is Face)
                {
                    var face = dbObjectCollection[i] as Face;
                    using (face)
                    {
                        var currentFacePoints = new List<Point3d>();
                        ProcessMeshFaces(currentFacePoints, face);
                        for (int k = currentFacePoints.Count, l = 0; l < k; l++)
                        { CheckIndices(indexes, pointsAndIndexes, currentFacePoints[l], ref cornerIndex); }
                    }
                }
            }
            // The Dictionary keeps keys in insertion order only while nothing is removed. That
            // makes the key order match the assigned indices 0,1,2…
            result.AddRange(pointsAndIndexes.Keys);
        }

        /// <summary>
        /// Creates point array gathering the entity data converting them to mm and invert the y axis for 3D block coordinates consistency.
        /// </summary>
        /// <param name="entityDict">Entity dictionary.</param>
        /// <param name="transformMatrix">Transform Matrix.</param>
        /// <returns>Texture Coordinates.</returns>
        private Point3d[] GatherUVPoints(KeyValuePair<Entity, List<Point3d>> entityDict, Matrix3d transformMatrix)
        {
            // Takes U and V from the absolute X and Y of each transformed corner, and Z is
            // dropped. Example: a corner at (-2,3,5) gives UV (2,3).
            var textureCoordinates = new Point3d[entityDict.Value.Count];
            for (int n = textureCoordinates.Length, j = 0; j < n; ++j)
            {
                var corner = entityDict.Value[j].TransformBy(transformMatrix);
                textureCoordinates[j] = new Point3d(Math.Abs(corner.X), Math.Abs(corner.Y), 0.0d);
            }
            return textureCoordinates;
        }

        /// <summary>
        /// Creates a mesh entity in PDF 3D.
        /// </summary>
        /// <param name="u3d">U3D file.</param>
        /// <param name="entityName">Entity name to identify the U3D Right hemisphere.</param>
        /// <param name="entityDict">Entity dictionary.</param>
        /// <param name="indexes">Indexes.</param>
        /// <param name="hasTexture">Whether the entity has a texture or not.</param>
        /// <param name="transformMatrix">Transform matrix.</param>
        /// <param name="description">Shading description.</param>
        /// <returns>U3D Right hemisphere.</returns>
        public U3DBlockRightHemisphere CreateU3dMesh(U3DFile u3d, string entityName, KeyValuePair<Entity, List<Point3d>> entityDict, List<int> indexes, bool hasTexture, Matrix3d transformMatrix, U3DShadingDescription description)
        {
            int vCorners = entityDict.Value.Count;
            var vertices = new BBVector3[vCorners];
            AddVertices(vertices, entityDict.Value, vCorners);
            int indexCount = indexes.Count;
            // Integer division drops a trailing partial triangle, and the loop below assumes a
            // count that is a multiple of 3.
            var faceIndexes = new U3DBaseFace[indexCount / 3];
            int faceCount = 0;
            for (int i = 0; i < indexCount; i += 3)
            {
                var face = AddFace(i, indexes);
                faceIndexes[faceCount] = face;
                faceCount++;
            }
            // Without a texture an empty array is passed, not null.
            var textCoords = new U3DTextureCoord[] { };
            if (hasTexture)
            {
                var textureCollection = new List<U3DTextureCoord>();
                _textureCoordinates = GatherUVPoints(entityDict, transformMatrix);
                CollectTextureVertices(_textureCoordinates, ref textureCollection);
                textCoords = textureCollection.ToArray();
            }
            return new U3DBlockRightHemisphere(u3d, entityName, new List<U3DShadingDescription> {description}, vertices, null, faceIndexes, new BBColor4[] { }, new BBColor4[] { }, textCoords);
        }

        private void CollectTextureVertices(Point3d[] textureCoords, ref List<U3DTextureCoord> textCoordList)
        {
            textCoordList.AddRange(textureCoords.Select(textureCoord => new U3DTextureCoord
            {
                U = textureCoord.X,
                V = textureCoord.Y
            }));
        }

        /// <summary>
        /// Convert face entities to process the faces clockwise.
        /// </summary>
        /// <param name="result">Result list.</param>
        /// <param name="indexes">Indexes.</param>
        /// <param name="face">Face.</param>
        /// <param name="pointsAndIndexes">Points and their indexes.</param>
        private void ProcessFaces(List<Point3d> result, List<int> indexes, Face face, Dictionary<Point3d, int> pointsAndIndexes)
        {
            int cornerIndex = 0;
            ProcessMeshFaces(result, face);
            // Create a clockwise order of the corner list indexes.
            for (int n = result.Count, i = 0; i < n; i++)
            { CheckIndices(indexes, pointsAndIndexes, result[i], ref cornerIndex); }
        }

        /// <summary>
        /// Manages the points added to the entity meshes.
        /// </summary>
        /// <param name="currentFacePoints">Current face points.</param>
        /// <param name="face">Face to process.</param>
        private void ProcessMeshFaces(List<Point3d> currentFacePoints, Face face)
        {
            // Each quad is split into two triangles, (1,2,0) and (3,0,2), sharing the 0–2
            // diagonal. This order sets the winding.
            currentFacePoints.Add(face.GetVertexAt(1));
            currentFacePoints.Add(face.GetVertexAt(2));
            currentFacePoints.Add(face.GetVertexAt(0));
            // Since it seems that surface only can have triangular shaped faces,
            // If there is an exception, it means it is a triangular face.

            try
            {
                // GetVertexAt(3) throws on three-vertex faces, so a triangle adds only the first
                // three points. Any other failure after a partial add would leave a count that is
                // not a multiple of 3.
                currentFacePoints.Add(face.GetVertexAt(3));
                currentFacePoints.Add(face.GetVertexAt(0));
                currentFacePoints.Add(face.GetVertexAt(2));
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            { PushbuttonPub.log.Err(GetType().FullName + "." + new System.Diagnostics.StackFrame().GetMethod().Name + "()", "The face has only three vertices!", e); }
        }

        /// <summary>
        /// Processes the elements collected from the entities.
        /// </summary>
        /// <param name="result">Result list.</param>
        /// <param name="indexes">Indexes.</param>
        /// <param name="elements">Element collection.</param>
        /// <param name="pointsAndIndexes">Points and their indexes.</param>
        private void ProcessElements(List<Point3d> result, List<int> indexes, Mesh2dElement2dCollection elements, Dictionary<Point3d, int> pointsAndIndexes)
        {
            // Node points are deduplicated exactly by Point3d equality, so nearly equal points
            // from adjacent elements stay separate vertices.
            int cornerIndex = 0;
            using (var elementEnumerator = elements.GetEnumerator())
            {
                while (elementEnumerator.MoveNext())
                {
                    var element = elementEnumerator.Current;
                    using (element)
                    {
                        using (var nodeEnumerator = element.Nodes.GetEnumerator())
                        {
                            while (nodeEnumerator.MoveNext())
                            {
                                var node = nodeEnumerator.Current;
                                using (node)
                                { CheckIndices(indexes, pointsAndIndexes, node.Point, ref cornerIndex); }
                            }
                        }
                    }
                }
            }
            result.AddRange(pointsAndIndexes.Keys);
        }

        /// <summary>
        /// Check the indexes of the points in the entities to determine whether is a new point or needs to be replaced for an existing point index. 
        /// </summary>
        /// <param name="indexes">Indexes.</param>
        /// <param name="pointsAndIndexes">Points and their indexes.</param>
        /// <param name="point">Point.</param>
        /// <param name="index">Index.</param>
        private void CheckIndices(List<int> indexes, Dictionary<Point3d, int> pointsAndIndexes, Point3d point, ref int index)
        {
            // The lookup uses exact equality, so identical coordinates share one index and the
            // first index seen wins.
            if (pointsAndIndexes.ContainsKey(point))
            {
                int key = pointsAndIndexes[point];
                indexes.Add(key);
            }
            else
            {
                pointsAndIndexes.Add(point, index);
                indexes.Add(index);
                index++;
            }            
        }

        /// <summary>
        /// Create Mesh.
        /// </summary>
        /// <param name="result">Result points.</param>
        /// <param name="indexes">Indexes.</param>
        /// <param name="cyraria">Cyraria entity.</param>
        /// <param name="pointsAndIndexes">Points and their indexes.</param>
        private void CreateMesh(List<Point3d> result, List<int> indexes, Cyraria cyraria, Dictionary<Point3d, int> pointsAndIndexes)
        {
            using (var parameters = new Mesh2dControl())
            {
                // All elements are forced to triangles, so every element adds exactly three
                // indexes, matching the grouping by three that AddFace expects.
                parameters.ElementShape = Element2dShape.AllTriangles;
                using (var filter = new Mesh2dFilter())
                {
                    filter.Insert(cyraria, parameters);
                    using (var mesh = new Mesh2d(filter))
                    { ProcessElements(result, indexes, mesh.Element2ds, pointsAndIndexes); }
                }
            }
        }

        /// <summary>
        /// Adds the vertices.
        /// </summary>
        /// <param name="vertices">Vertices.</param>
        /// <param name="entityEdges">Points list.</param>
        /// <param name="entityEdgesCount">Points list count.</param>
        private void AddVertices(BBVector3[] vertices, List<Point3d> entityEdges, int entityEdgesCount)
        {
            for (int i = 0; i < entityEdgesCount; i++)
            { vertices[i] = new BBVector3(entityEdges[i].X, entityEdges[i].Y, entityEdges[i].Z); }
        }

        /// <summary>
        /// Adds a face per three indexes.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="indexes">Indexes.</param>
        /// <returns>Face.</returns>
        private U3DBaseFace AddFace(int index, List<int> indexes)
        {
            var cornerInfos = new U3DBaseCornerInfo[3];
            try
            {
                // The texture index equals the position index, so texture coordinates must be in
                // the same order as vertices. GatherUVPoints keeps that order.
                cornerInfos[0] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint)indexes[index],
                    NormalIndex = 0, // Normal won't be set as it flattens the model.
                    TextureCoordIndex = new uint[] { (uint)indexes[index] }
                };
                cornerInfos[1] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint)indexes[index + 1],
                    NormalIndex = 0, // Normal won't be set as it flattens the model.
                    TextureCoordIndex = new uint[] { (uint)indexes[index + 1] }
                };
                cornerInfos[2] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint)indexes[index + 2],
                    NormalIndex = 0, // Normal won't be set as it flattens the model.
                    TextureCoordIndex = new uint[] { (uint)indexes[index + 2] }
                };

                var face = new U3DBaseFace(0, cornerInfos);
                return face;
            }
            catch (IndexOutOfRangeException e)
            {
                PushbuttonPub.log.Err(GetType().FullName + "." + new System.Diagnostics.StackFrame().GetMethod().Name + "()", "Incorrect position index!", e);
                return null;
            }
        }
    }
}
