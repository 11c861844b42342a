/*
 * Turns a PRC tessellation into a renderer mesh and caches one result per tessellation object.
 * BuildMesh checks the cache first. GetMeshType then picks a layout from the data: texture
 * coordinates give position-normal-texture, otherwise per-vertex colours give
 * position-normal-diffuse, otherwise position-normal; with no positions there is no mesh. Each
 * builder walks every face, triangle and corner, checks indices with IsCornerInRange, and merges
 * corners with a repeated index combination into one vertex. It records one attribute per triangle
 * and hands the buffers to the renderer's factory. The PN and PNT builders make normals, splitting
 * vertices where needed, when the tessellation has none.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics;
using Mirilix.Core.Logger;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Annotations;

namespace DradeZa.PDFGraphics3D.PRC
{
    /// <summary>
    /// The mesh cache lives as long as the builder, so passing the same tessellation twice returns
    /// the same mesh instance.
    /// </summary>
    internal class Tess3DBuilder
    {
        /// <summary>
        /// Vertex layouts named by the initials of their attributes. GetMeshType only produces
        /// none, PN, PNT and PND, and BuildMesh sends any other value to the PN builder.
        /// </summary>
        internal enum MeshType
        {
            none,
            PN,
            PNT,
            PNTD,
            PNTDS,
            PND,
            PNDS,
        }
        #region Members
        private A3DRenderer m_oRenderer = null;
        private Annotation3D m_oAnnotation3D = null;
        /// <summary>
        /// Keyed by tessellation object. It also stores null results, so a tessellation that failed
        /// the index checks returns null from the cache instead of being rebuilt.
        /// </summary>
        private Dictionary<APRCTessBase, A3DMesh> m_oMeshDict = null;
        #endregion

        #region Constructors
        public Tess3DBuilder(A3DRenderer pRenderer, Annotation3D pAnnotation3D)
        {
            m_oRenderer = pRenderer;
            m_oAnnotation3D = pAnnotation3D;
            m_oMeshDict = new Dictionary<APRCTessBase, A3DMesh>();
        }
        #endregion

        internal A3DMesh BuildMesh(PRCTess3D pTess3D, List<Shader3D> pShaders = null)
        {
            A3DMesh retval = null;
            // A cache hit, including a cached null, returns at once, which also keeps the Add
            // below from meeting a duplicate key.
            if (m_oMeshDict.TryGetValue(pTess3D, out retval))
                return retval;

            MeshType type = GetMeshType(pTess3D);
            switch (type)
            {
                case MeshType.none: return null;
                case MeshType.PN: retval = BuildMeshPN(pTess3D); break;
                // The PNT path reads pShaders[0], so callers must pass at least one shader
                // whenever the tessellation has texture coordinates.
                case MeshType.PNT: retval = BuildMeshPNT(pTess3D, pShaders); break;
                case MeshType.PND: retval = BuildMeshPND(pTess3D, pShaders); break;
                default: retval = BuildMeshPN(pTess3D); break;
            }
            m_oMeshDict.Add(pTess3D, retval);
            return retval;
        }

        #region Building
        /// <summary>
        /// Texture coordinates take priority over vertex colours, so a tessellation with both is
        /// built as PNT and its colours are not used. One face with colours is enough to choose PND
        /// for the whole tessellation.
        /// </summary>
        private MeshType GetMeshType(PRCTess3D pTess3D)
        {
            bool hasVertexColors = false;
            for (int iFaceTess = 0; iFaceTess < pTess3D.FaceTessellationCount; iFaceTess++)
            {
                if (pTess3D.FaceTessellations[iFaceTess].HasVertexColors)
                {
                    hasVertexColors = true;
                    break;
                }
            }

            if (pTess3D.Positions.Length > 0)
            {
                if (pTess3D.TextureCoordCount > 0)
                {
                    return MeshType.PNT;
                }
                else if (hasVertexColors)
                {
                    return MeshType.PND;
                }
                else
                {
                    return MeshType.PN;
                }
            }
            else
            {
                return MeshType.none;
            }
        }

        /// <summary>
        /// Builds an interleaved list in which vertex i has its position at 2*i and its normal at
        /// 2*i+1, plus three index-buffer entries and one attribute entry per triangle. Returns
        /// null if any corner points outside the position array, or outside the normal array when
        /// normals exist, and also when no vertex was produced.
        /// </summary>
        private A3DMesh BuildMeshPN(PRCTess3D pTess3D)
        {
            uint positionCount = (uint)pTess3D.Positions.Length;
            uint normalCount = pTess3D.NormalCoordCount;
            uint triangleCount = 0;
            uint rawIndex = 0;
            ulong faceKey = 0;

            //Key is combination of index
            //For value its just incremental counter
            Dictionary<ulong, uint> indexDict = new Dictionary<ulong, uint>();

            //This will contain the final vertex normal list, normalindex * pointCount + pointIndex
            List<BBVector3> vertNrmCrdList = new List<BBVector3>();
            List<uint> indexBuffer = new List<uint>();
            List<uint> attribBuffer = new List<uint>();

            //For each face
            foreach (PRCTessFace tessFace in pTess3D.FaceTessellations)
            {
                triangleCount += (uint)tessFace.TriangleFaces.Count;

                //for each triangle
                foreach (TriangleFace triFace in tessFace.TriangleFaces)
                {
                    foreach (TriangleCorner corner in triFace.Corners)
                    {
                        if (!IsCornerInRange(pTess3D, corner, normalCount > 0))
                            return null;

                        // Corners that share both position and normal index collapse into one
                        // vertex. With 10 positions, normal 2 and position 3 give key 23, and any
                        // later corner with the same pair reuses that vertex.
                        faceKey = (ulong)corner.NormalIndex * positionCount + corner.PositionIndex;
                        if (!(indexDict.ContainsKey(faceKey)))
                        {
                            //Add new index and corresponding VBIndex
                            indexDict[faceKey] = rawIndex++;
                            vertNrmCrdList.Add(pTess3D.Positions[corner.PositionIndex]);

                            //If no normal then just use 0
                            if (normalCount == 0)
                                vertNrmCrdList.Add(default(BBVector3));
                            else
                                vertNrmCrdList.Add(pTess3D.Normals[corner.NormalIndex]);
                        }
                        indexBuffer.Add(indexDict[faceKey]);
                    }

                    //Add triangle colour
                    attribBuffer.Add((uint)tessFace.AttributeIndex);
                }
            }

            // The number of distinct vertices equals the dictionary size, since each new key
            // appended exactly one position/normal pair.
            int vertexBufferLength = indexDict.Count;
            indexDict.Clear();

            //Generate normals if we don't have them
            if (normalCount == 0)
            {
                // One SharedCorner per merged vertex, indexed like the vertex list, collects the
                // triangles that touch that vertex.
                SharedCorner[] sharedCorners = new SharedCorner[vertexBufferLength];
                for (int i = 0; i < vertexBufferLength; i++)
                    sharedCorners[i] = new SharedCorner(i);

                BBVector3 v1, v2;

                //Generate triangle normals and add to contributing vertices
                for (int j = 0; j < triangleCount; j++)
                {
                    // Triangle j occupies index-buffer slots 3j to 3j+2, which holds because each
                    // triangle added its three corners in order above.
                    int triStartIndex = j * 3;
                    int idx0 = (int)indexBuffer[triStartIndex];
                    int idx1 = (int)indexBuffer[triStartIndex + 1];
                    int idx2 = (int)indexBuffer[triStartIndex + 2];

                    // Multiplying by 2 skips the interleaved normal entries to reach positions.
                    v1 = vertNrmCrdList[idx1 * 2] - vertNrmCrdList[idx0 * 2];
                    v2 = vertNrmCrdList[idx1 * 2] - vertNrmCrdList[idx2 * 2];
                    // With the usual cross product, negating Cross(p1-p0, p1-p2) equals
                    // Cross(p1-p0, p2-p0), so the normal follows corner order. For example,
                    // p0=(0,0,0), p1=(1,0,0), p2=(0,1,0) give v1=(1,0,0) and v2=(1,-1,0); the
                    // cross is (0,0,-1) and the normal is (0,0,1).
                    BBVector3 triNormal = -BBVector3.Cross(v1, v2);
                    triNormal.Normalize();

                    //We need to add each corner's indexBuffer into the sharedNormal
                    sharedCorners[idx0].AddCorner(triStartIndex, triNormal, 0.9f);
                    sharedCorners[idx1].AddCorner(triStartIndex + 1, triNormal, 0.9f);
                    sharedCorners[idx2].AddCorner(triStartIndex + 2, triNormal, 0.9f);
                }

                //Now go back and set the normal and repeat vertices if necessary
                foreach (SharedCorner sharedCorner in sharedCorners)
                {
                    // The base SharedCorner's Normal overwrites the zero placeholder written in
                    // the first pass.
                    vertNrmCrdList[sharedCorner.OriginalVBIndex * 2 + 1] = sharedCorner.Normal;

                    //If we have an extra sharedFriend, we need to duplicate the vertex and place it in the VertNm list
                    //Then point it's corners to the end of the list
                    for (SharedCorner friend = sharedCorner.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int newVBIndex = vertNrmCrdList.Count / 2; //divide by 2 cause there are 2 numbers stored per VertexNormal
                        vertNrmCrdList.Add(vertNrmCrdList[friend.OriginalVBIndex * 2]); //position
                        vertNrmCrdList.Add(friend.Normal);
                        // Keeps the count in step with the appended pair, so the emptiness check
                        // below also counts duplicated vertices.
                        vertexBufferLength++;

                        foreach (SharedCorner.Corner corner in friend.Corners)
                        {
                            // Only the corners grouped under this friend move to the copy; other
                            // triangles keep the original vertex and its normal.
                            indexBuffer[corner.IBIndex] = (uint)newVBIndex;
                        }
                    }
                }
            }

            // Reached when the tessellation has positions but no triangles.
            if (vertexBufferLength == 0) return null;

            // The interleaved position/normal list goes to the factory unchanged, together with
            // the index array and the per-triangle attribute array.
            return m_oRenderer.Factory.CreateMeshPN(vertNrmCrdList, indexBuffer.ToArray(), attribBuffer.ToArray());
        }

        /// <summary>
        /// Vertices here are keyed by position, normal and every texture offset. They are stored
        /// first as index tuples and expanded into separate position, normal and flat
        /// texture-coordinate lists at the end. Only the first shader's texture items decide how
        /// many texture indices each corner carries and how many doubles each index reads. Returns
        /// null on any out-of-range position, normal or texture index.
        /// </summary>
        private A3DMesh BuildMeshPNT(PRCTess3D pTess3D, List<Shader3D> pShaders)
        {
            uint positionCount = (uint)pTess3D.Positions.Length;
            uint normalCount = pTess3D.NormalCoordCount;
            uint textureCount = pTess3D.TextureCoordCount;
            uint triangleCount = 0;

            // pShaders must be non-null with at least one shader. The dimensions are read before
            // the zero check below, and with no items that loop runs zero times.
            int texElementCount = pShaders[0].GetTextureItemCount();
            uint[] texDimension = new uint[texElementCount];

            for (int i = 0; i < texElementCount; i++)
                texDimension[i] = (uint)pShaders[0].GetTextureItem(i).Dimension;

            if (texElementCount == 0)
            {
                //If we don't have valid texture coords then just build in PN
                return BuildMeshPN(pTess3D);
            }

            uint rawIndex = 0;
            ulong faceKey = 0;

            //Key is combination of index
            //Value is just the incremental index
            Dictionary<ulong, uint> indexDict = new Dictionary<ulong, uint>();

            //This will contain position, normal and texture indices for each vertex
            List<uint> vertNrmTexCrdList = new List<uint>();
            List<uint> indexBuffer = new List<uint>();

            // Base multiplier for the texture part of the key: the span of the position/normal
            // part, or just the position count when there are no normals.
            ulong factorLevel = normalCount > 0 ? (ulong)normalCount * positionCount : positionCount;

            ulong faceKeyFactor = 0;

            List<uint> attribBuffer = new List<uint>();

            //For each face
            foreach (PRCTessFace tessFace in pTess3D.FaceTessellations)
            {
                triangleCount += (uint)tessFace.TriangleFaces.Count;

                //for each triangle
                foreach (TriangleFace triFace in tessFace.TriangleFaces)
                {
                    foreach (TriangleCorner corner in triFace.Corners)
                    {
                        if (!IsCornerInRange(pTess3D, corner, normalCount > 0))
                            return null;
                        // Each corner needs one texture index per texture item; a missing or short
                        // array rejects the whole mesh.
                        if (corner.TextureIndex == null || corner.TextureIndex.Length < texElementCount)
                            return null;
                        for (int texIndexCount = 0; texIndexCount < texElementCount; texIndexCount++)
                        {
                            // A texture index is the offset of that item's first double in
                            // TextureCoords, so offset plus dimension must fit. With 8 doubles and
                            // dimension 2, offset 6 passes and offset 7 fails. The ulong cast
                            // keeps the uint sum from wrapping.
                            if ((ulong)corner.TextureIndex[texIndexCount] + texDimension[texIndexCount] > (ulong)pTess3D.TextureCoords.Length)
                                return null;
                        }

                        faceKeyFactor = factorLevel;
                        faceKey = (ulong)corner.NormalIndex * positionCount + corner.PositionIndex;

                        //Generate UV key, and also increment the keyfactor
                        for (int texIndexCount = 0; texIndexCount < texElementCount; texIndexCount++)
                        {
                            faceKeyFactor *= textureCount;
                            // Each texture item is scaled by one more factor of textureCount. With
                            // 10 positions, 4 normals and 100 texture coords, factorLevel is 40,
                            // so position 3, normal 2 and texture offset 7 give 23 + 7*4000 =
                            // 28023.
                            faceKey += corner.TextureIndex[texIndexCount] * faceKeyFactor;
                        }

                        if (!(indexDict.ContainsKey(faceKey)))
                        {
                            //Add new index and corresponding VBIndex
                            indexDict[faceKey] = rawIndex++;
                            // Each new vertex appends 2 + texElementCount uints: the position
                            // index, the normal index, then one texture offset per item. This is
                            // the stride called mod below.
                            vertNrmTexCrdList.Add(corner.PositionIndex);
                            vertNrmTexCrdList.Add(corner.NormalIndex);
                            for (int texIndexCount = 0; texIndexCount < texElementCount; texIndexCount++)
                            {
                                vertNrmTexCrdList.Add(corner.TextureIndex[texIndexCount]);
                            }
                        }

                        indexBuffer.Add(indexDict[faceKey]);
                    }

                    attribBuffer.Add((uint)tessFace.AttributeIndex);
                }
            }

            int vertexBufferLength = indexDict.Count;
            indexDict.Clear();

            // Supplied normals are copied, so generated normals can be appended without changing
            // the tessellation. A vertex's normal slot is an index into this list.
            List<BBVector3> normalsList = normalCount > 0 ? new List<BBVector3>(pTess3D.Normals) : new List<BBVector3>();

            //Generate normals if we don't have them
            if (normalCount == 0)
            {
                int hackTriangleCount = (int)triangleCount;
                SharedCorner[] sharedCorners = new SharedCorner[vertexBufferLength];
                for (int i = 0; i < vertexBufferLength; i++)
                    sharedCorners[i] = new SharedCorner(i);

                BBVector3 v0, v1, v2;

                int mod = 2 + texElementCount;
                int triStartIndex, idx0, idx1, idx2;

                //Generate triangle normals and add to contributing vertices
                for (int j = 0; j < hackTriangleCount; j++)
                {
                    triStartIndex = j * 3;
                    idx0 = (int)indexBuffer[triStartIndex];
                    idx1 = (int)indexBuffer[triStartIndex + 1];
                    idx2 = (int)indexBuffer[triStartIndex + 2];

                    // Positions are looked up through the stored position index, since this list
                    // holds indices rather than vectors.
                    v0 = pTess3D.Positions[(int)vertNrmTexCrdList[idx0 * mod]];
                    v1 = pTess3D.Positions[(int)vertNrmTexCrdList[idx1 * mod]];
                    v2 = pTess3D.Positions[(int)vertNrmTexCrdList[idx2 * mod]];

                    // v2 becomes p1-p2 and v1 becomes p1-p0, the same edges as in BuildMeshPN, so
                    // both builders give the same corner-order normal.
                    v2 = v1 - v2;
                    v1 = v1 - v0;

                    BBVector3 triNormal = -BBVector3.Cross(v1, v2);
                    triNormal.Normalize();

                    //We need to add each corner's indexBuffer into the sharedNormal
                    sharedCorners[idx0].AddCorner(triStartIndex, triNormal, 0.9f);
                    sharedCorners[idx1].AddCorner(triStartIndex + 1, triNormal, 0.9f);
                    sharedCorners[idx2].AddCorner(triStartIndex + 2, triNormal, 0.9f);
                }

                //Now go back and set the normal and repeat vertices if necessary
                foreach (SharedCorner sharedCorner in sharedCorners)
                {
                    // The vertex's normal slot is repointed to the generated normal appended next.
                    vertNrmTexCrdList[sharedCorner.OriginalVBIndex * mod + 1] = (uint)normalsList.Count;
                    normalsList.Add(sharedCorner.Normal);

                    //If we have an extra sharedFriend, we need to duplicate the vertex and place it in the VertNm list
                    //Then point it's corners to the end of the list
                    for (SharedCorner friend = sharedCorner.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int newVBIndex = vertNrmTexCrdList.Count / mod; //divide by mod cause there are mod numbers stored per VertexNmTexCoord
                        // The copy repeats the original position index and texture offsets but
                        // gets its own generated normal index.
                        vertNrmTexCrdList.Add(vertNrmTexCrdList[friend.OriginalVBIndex * mod]); //position
                        vertNrmTexCrdList.Add((uint)normalsList.Count);
                        normalsList.Add(friend.Normal);
                        for (int i = 0; i < texElementCount; i++)
                            vertNrmTexCrdList.Add(vertNrmTexCrdList[friend.OriginalVBIndex * mod + 2 + i]);

                        vertexBufferLength++;

                        foreach (SharedCorner.Corner corner in friend.Corners)
                        {
                            indexBuffer[corner.IBIndex] = (uint)newVBIndex;
                        }
                    }
                }
            }

            List<BBVector3> positionsList = new List<BBVector3>(vertexBufferLength);
            List<BBVector3> normalList = new List<BBVector3>(vertexBufferLength);
            // Capacity is the vertex count times the summed item dimensions; for example, 5
            // vertices with dimensions 2 and 3 reserve 25 doubles.
            List<double> textureCoordList = new List<double>(vertexBufferLength * texDimension.Sum(x => (int)x));

            double[] texArray = pTess3D.TextureCoords;

            // vertexIndex moves through one stride-sized tuple per vertex: once for the position,
            // once for the normal, and once per texture item after copying that item's dimension
            // doubles in item order.
            for (int vertexIndex = 0, i; vertexIndex < vertNrmTexCrdList.Count;)
            {
                positionsList.Add(pTess3D.Positions[vertNrmTexCrdList[vertexIndex++]]);
                normalList.Add(normalsList[(int)(vertNrmTexCrdList[vertexIndex++])]);
                for (i = 0; i < texElementCount; i++)
                {
                    for (int texIndex = 0; texIndex < texDimension[i]; texIndex++)
                    {
                        textureCoordList.Add(texArray[vertNrmTexCrdList[vertexIndex] + texIndex]);
                    }
                    vertexIndex++;
                }
            }

            // The dimension list is passed beside the flat texture list, which has no separators
            // between items.
            return m_oRenderer.Factory.CreateMeshPNT(positionsList, normalList, textureCoordList, new List<uint>(texDimension), indexBuffer.ToArray(), attribBuffer.ToArray());
        }

        /// <summary>
        /// Builds a mesh with one ARGB colour per vertex. Colours from all faces are joined in face
        /// order, and a corner's DiffuseIndex counts from the start of its own face's block.
        /// Normals must be present, since every corner is checked against the normal array.
        /// </summary>
        internal A3DMesh BuildMeshPND(PRCTess3D pTess3D, List<Shader3D> pShaderList)
        {
            uint indexFactor = (uint)pTess3D.Positions.Length; //we use the number of positions 
            uint normalCount = pTess3D.NormalCoordCount; //but we multply by the number of normals
            uint triangleCount = 0;
            uint rawIndex = 0;
            ulong faceKey = 0;

            //Key is combination of index
            //Value is just the incremental index
            Dictionary<ulong, uint> indexDict = new Dictionary<ulong, uint>();
            ulong factorLevel = normalCount > 0 ? (ulong)normalCount * indexFactor : indexFactor; //as described above

            //This will contain the final vertex normal list, diffuseIndex*normalIndex*positionCount + normalindex * pointCount + pointIndex
            //Diffuse index starts at 0 for the first TessFace and increments by number of diffuse colours in the face

            List<Mirilix.Core.NORTEVEX.BBColor4> diffuseColors = new List<Mirilix.Core.NORTEVEX.BBColor4>();

            uint currNumColors = 0;
            List<uint> vertexBuffer = new List<uint>();
            List<uint> indexBuffer = new List<uint>();
            List<uint> attribBuffer = new List<uint>();

            //For each face
            foreach (PRCTessFace tessFace in pTess3D.FaceTessellations)
            {
                triangleCount += (uint)tessFace.TriangleFaces.Count;

                if (tessFace.VertexColorData != null)
                    foreach (Mirilix.Core.NORTEVEX.BBColor4 fColor in tessFace.VertexColorData.ColorData)
                        diffuseColors.Add(fColor);

                //for each triangle
                foreach (TriangleFace triFace in tessFace.TriangleFaces)
                {
                    foreach (TriangleCorner corner in triFace.Corners)
                    {
                        if (!IsCornerInRange(pTess3D, corner, true))
                            return null;

                        // The colour offset keeps equal DiffuseIndex values from different faces
                        // apart. With 10 positions and 4 normals factorLevel is 40; a face whose
                        // colours start at 5, with diffuse 1, normal 2 and position 3, gives 6*40
                        // + 23 = 263.
                        faceKey = ((ulong)currNumColors + corner.DiffuseIndex) * factorLevel + (ulong)corner.NormalIndex * indexFactor + corner.PositionIndex;
                        if (!(indexDict.ContainsKey(faceKey)))
                        {
                            //Add new index and corresponding VBIndex
                            indexDict[faceKey] = rawIndex++;
                            vertexBuffer.Add(corner.PositionIndex);
                            vertexBuffer.Add(corner.NormalIndex);
                            // Stores the global colour index: the face's offset plus the corner's
                            // own index.
                            vertexBuffer.Add(currNumColors + corner.DiffuseIndex);
                        }
                        indexBuffer.Add(indexDict[faceKey]);
                    }
                    attribBuffer.Add((uint)tessFace.AttributeIndex);
                }
                // The next face's offset is set only after this face's corners, which used the
                // count from before this face's colours were appended.
                currNumColors = (uint)diffuseColors.Count;
            }

            int vertexBufferLength = indexDict.Count;
            indexDict.Clear();

            //This is the final version of the vertex buffer
            List<BBVector3> retrieveVerts = new List<BBVector3>(vertexBufferLength);
            List<BBVector3> retrieveNormals = new List<BBVector3>(vertexBufferLength);
            List<int> retrieveArgbs = new List<int>(vertexBufferLength);

            int argbIndex;
            // Each vertex occupies three uints: position index, normal index and global colour
            // index.
            for (int i = 0; i < vertexBuffer.Count; )
            {
                retrieveVerts.Add(pTess3D.Positions[vertexBuffer[i++]]);
                retrieveNormals.Add(pTess3D.Normals[vertexBuffer[i++]]);
                argbIndex = (int)vertexBuffer[i++];
                // A colour index past the gathered colours falls back to the first colour; for
                // example, index 7 with 5 colours uses colour 0.
                if (argbIndex >= diffuseColors.Count)
                    argbIndex = 0;
                Mirilix.Core.NORTEVEX.BBColor4 argb = diffuseColors[argbIndex];
                retrieveArgbs.Add(argb.ToArgb());
            }
            
            return m_oRenderer.Factory.CreateMeshPND(retrieveVerts, retrieveNormals, retrieveArgbs, indexBuffer.ToArray(), attribBuffer.ToArray());
        }

        /// <summary>
        /// The position index must fall inside Positions. Normals are checked only when requested,
        /// and then a null normal array fails the corner. The indices are unsigned, so only the
        /// upper bound is tested.
        /// </summary>
        private static bool IsCornerInRange(PRCTess3D pTess3D, TriangleCorner pCorner, bool pCheckNormal)
        {
            if (pCorner.PositionIndex >= pTess3D.Positions.Length)
                return false;
            return !pCheckNormal || (pTess3D.Normals != null && pCorner.NormalIndex < pTess3D.Normals.Length);
        }

        #endregion
    }
}
