/*
 * Turns a PRC 3D tessellation into a renderer mesh. GetMesh returns the cached mesh for a
 * tessellation it has already seen. Otherwise it asks GetMeshType for a vertex layout, hands the
 * tessellation to BuildMeshPN, BuildMeshPNT or BuildMeshPND, and caches the result. Each builder
 * walks every face, triangle and corner, merging corners whose attribute indices match into one
 * output vertex through a dictionary keyed on a packed ulong, and records three indices and one
 * attribute index per triangle. When the tessellation has no normals, the PN and PNT builders
 * compute face normals and use SharedCorner objects to split vertices whose corners get different
 * normals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.PRC;
using Mirilix.NORTEVEX.PRC.Types;
using Mirilix.NORTEVEX.PRC.Types.Tess;

using Mirilix.Framework.View.BB3D;
using Mirilix.Framework.View.BB3D.Renderers;

using DradeZa.Annotations;

using Mirilix.NORTEVEX.Meshing;

namespace Mirilix.PRC
{
	/// <summary>
	/// Builds renderer meshes from PRC tessellations
	/// </summary>
	internal class Tess3DBuilder
	{
		/// <summary>
		/// Its Factory creates each mesh the builders return.
		/// </summary>
		A3DRenderer renderer;
		Annotation3D annotation3D;
		/// <summary>
		/// Meshes already built, keyed by tessellation; an entry may hold null when BuildMeshPN
		/// found no vertices, so such a tessellation is not rebuilt either.
		/// </summary>
		Dictionary<APRCTessBase, A3DMesh> meshCache;


		/// <summary>
		/// Initializes a new instance of the <see cref="Tess3DBuilder"/> class.
		/// </summary>
		/// <param name="pRenderer"></param>
		/// <param name="pAnnotation3D"></param>
		public Tess3DBuilder(A3DRenderer pRenderer, Annotation3D pAnnotation3D)
		{
			this.renderer = pRenderer;
			this.annotation3D = pAnnotation3D;
			this.meshCache = new Dictionary<APRCTessBase, A3DMesh>();
		}

		/// <summary>
		/// Gets the mesh for a tessellation, creating and caching it when needed
		/// </summary>
		/// <param name="pTessellation3D"></param>
		/// <param name="pShaders"></param>
		/// <returns></returns>
		internal A3DMesh GetMesh(PRCTess3D pTessellation3D, List<Shader3D> pShaders = null)
		{
            A3DMesh lMesh = null;
			// A hit returns the stored mesh, even a null one, and ignores pShaders, so a
			// tessellation first built without shaders stays a PN mesh on later calls.
			if (this.meshCache.TryGetValue(pTessellation3D, out lMesh))
            {
                return lMesh;
            }
            
            switch (GetMeshType(pTessellation3D))
            {
            // Tessellations without positions return null here and are not cached, so each later
            // call examines them again.
            case MeshType.none:
                return null;
            case MeshType.PN:
                lMesh = BuildMeshPN(pTessellation3D);
                break;
            case MeshType.PNT:
                lMesh = BuildMeshPNT(pTessellation3D, pShaders);
                break;
            case MeshType.PND:
                lMesh = BuildMeshPND(pTessellation3D, pShaders);
                break;
            // PNTD and PNTDS use the plain position/normal layout; GetMeshType as shown yields
            // only none, PN, PNT or PND.
            case MeshType.PNTD:
                lMesh = BuildMeshPN(pTessellation3D);
                break;
            case MeshType.PNTDS:
            default:
                lMesh = BuildMeshPN(pTessellation3D);
                break;
            }
            // Add cannot meet a duplicate key here because the lookup above missed.
            this.meshCache.Add(pTessellation3D, lMesh);
            return lMesh;
		}


        internal enum MeshType
        {
            none,
            PN,
            PNT,
            PNTD,
            PNTDS,
            PND,
            PNDS
        }
        /// <summary>
        /// Texture coordinates take precedence over vertex colors, so a tessellation with both is
        /// built as PNT; a single face reporting HasVertexColors is enough for PND.
        /// </summary>
        MeshType GetMeshType(PRCTess3D mesh)
        {
            bool hasVertexColors = false;

            for (int j = 0; j < mesh.FaceTessellationCount; j++)
            {
                if (mesh.FaceTessellations[j].HasVertexColors)
                {
                    hasVertexColors = true;
                    break;
                }
            }


            // An empty position array means nothing can be drawn, whatever the faces hold.
            if (mesh.Positions.Length > 0)
            {
                if (mesh.TextureCoordCount > 0)
                {
                    return MeshType.PNT;
                }
                if (hasVertexColors)
                {
                    return MeshType.PND;
                }
                return MeshType.PN;
            }
            return MeshType.none;
        }


        /// <summary>
        /// Creates a mesh with interleaved positions and normals
        /// </summary>
        /// <param name="mesh"></param>
        /// <returns></returns>
        A3DMesh BuildMeshPN(PRCTess3D mesh)
        {
            // NormalCoordCount is only tested against zero here; zero means placeholder normals
            // are written first and replaced by computed ones below.
            uint normalsPerVertex = mesh.NormalCoordCount;
            uint totalVerticeCount = (uint) mesh.Positions.Length;

            uint totalTriangleCount = 0U;
            uint newVertexCount = 0U;

            ulong key = 0U;
            Dictionary<ulong, uint> cornerMap = new Dictionary<ulong, uint>();

            // Interleaved output: vertex v keeps its position at 2v and its normal at 2v+1, which
            // the normal pass below relies on.
            List<BBVector3> positions = new List<BBVector3>();
            List<uint> indices = new List<uint>();
            List<uint> attributeIndices = new List<uint>();

            foreach (PRCTessFace face in mesh.FaceTessellations)
            {
                // The normal pass reads indices in groups of three per counted triangle, so each
                // TriangleFace is expected to contribute three corners.
                totalTriangleCount += (uint)face.TriangleFaces.Count;

                foreach (TriangleFace lFace in face.TriangleFaces)
                {
                    foreach (TriangleCorner lCorner in lFace.Corners)
                    {
                        // Packs the (normal, position) pair into one number; since PositionIndex
                        // is below the position count each pair gets its own key, e.g. with 10
                        // positions, normal 2 and position 3 give 23.
                        key = (ulong)lCorner.NormalIndex * totalVerticeCount + lCorner.PositionIndex;
                        if (!cornerMap.ContainsKey(key))
                        {
                            // A new corner combination gets the next vertex number, in first-seen
                            // order.
                            cornerMap[key] = newVertexCount++;
                            positions.Add(mesh.Positions[lCorner.PositionIndex]);

                            if (normalsPerVertex == 0)
                            {
                                positions.Add(default(BBVector3));
                            }
                            else
                            {
                                positions.Add(mesh.Normals[lCorner.NormalIndex]);
                            }
                        }

                        indices.Add(cornerMap[key]);
                    }
                    // One attribute index per triangle, taken from the face that owns it.
                    attributeIndices.Add((uint)face.AttributeIndex);
                }
            }

            // clean-up
            int positionsSize = cornerMap.Count;
            // The map is only needed for merging; positionsSize keeps the vertex count and grows
            // as vertices are split below.
            cornerMap.Clear();

            SharedCorner[] sharedcorners = null;

            if (normalsPerVertex == 0)
            {
                uint n = (uint)positionsSize;
                // One SharedCorner per merged vertex, indexed by vertex number, collects the
                // normals of every triangle that uses it.
                sharedcorners = new SharedCorner[n];
                for (uint i = 0; i < n; i++)
                {
                    sharedcorners[i] = new SharedCorner((int)i);
                }

                for (uint i = 0; i < totalTriangleCount; i++)
                {
                    // t is the index-buffer slot of the triangle's first corner; each corner
                    // passes its own slot so it can be redirected if its vertex is split.
                    int t = (int)(3 * i);
                    int i0 = (int)indices[(int)(3*i)];
                    int i1 = (int)indices[(int)(3*i + 1)];
                    int i2 = (int)indices[(int)(3*i + 2)];

                    // Both edges start at the middle corner; the negated cross of (v1 - v0) and
                    // (v1 - v2) equals the negated cross(v0 - v1, v2 - v1) that BuildMeshPNT
                    // computes.
                    var p0 = positions[i1*2] - positions[i0*2];
                    var p1 = positions[i1*2] - positions[i2*2];

                    var normal = -BBVector3.Cross(p0, p1);
                    normal.Normalize();

                    sharedcorners[i0].Add(t, normal, 0.9f);
                    sharedcorners[i1].Add(t + 1, normal, 0.9f);
                    sharedcorners[i2].Add(t + 2, normal, 0.9f);
                }



                foreach (var it in sharedcorners)
                {

                    // The vertex's placeholder normal slot receives the SharedCorner's Normal.
                    positions[it.OriginalVBIndex * 2 + 1] = it.Normal;

                    // Each friend returned by GetSharedcornerFriend becomes a new vertex, a copy
                    // of the original position with the friend's normal, appended after all merged
                    // vertices.
                    var scf = it.GetSharedcornerFriend();
                    while (scf != null)
                    {
                        // The new vertex number is taken before appending, e.g. 8 entries (4
                        // vertices) make the copy vertex 4.
                        int index = positions.Count / 2;
                        positions.Add(positions[scf.OriginalVBIndex * 2]);
                        positions.Add(scf.Normal);
                        positionsSize++;

                        foreach (var c in scf.Corners)
                        {
                            // Only the index-buffer slots listed in the friend's Corners move to
                            // the copy; the other corners keep the original vertex.
                            indices[c.IBIndex] = (uint)index;
                        }

                        scf = scf.GetSharedcornerFriend();
                    }
                }
            }

            // No corners at all leaves nothing to draw; GetMesh caches this null.
            if (positionsSize == 0)
            {
                return null;
            }


            return this.renderer.Factory.CreateMeshPN(positions, indices.ToArray(), attributeIndices.ToArray());
        }

		/// <summary>
		/// Creates a position/normal mesh with texture coordinates on n channels
		/// </summary>
		/// <param name="mesh"></param>
		/// <param name="pShaders"></param>
		/// <returns></returns>
		A3DMesh BuildMeshPNT(PRCTess3D mesh, List<Shader3D> pShaders)
		{
            uint nPositions = (uint) mesh.Positions.Length;
            uint nNormals = mesh.NormalCoordCount;
            uint textureCoordCount = mesh.TextureCoordCount;

            uint totalTriangleCount = 0U;
            uint newVertexCount = 0U;

            // Only the first shader's channels are used; with no shader list or no channels, the
            // tessellation is built as a PN mesh instead.
            int channelCount = pShaders != null ? pShaders[0].GetChannelCount() : 0;

            uint[] channelCoordCount = new uint[channelCount];
            for (int i = 0; i < channelCount; i++)
            {
                // Dimension is the number of doubles read from TextureCoords per vertex for that
                // channel.
                channelCoordCount[i] = (uint)pShaders[0].GetChannel(i).Dimension;
            }

            if (channelCount == 0)
            {
                return BuildMeshPN(mesh);
            }

            ulong key = 0U;
            Dictionary<ulong, uint> cornerMap = new Dictionary<ulong, uint>();

            List<uint> positionBuffer = new List<uint>();
            List<uint> indices = new List<uint>();

            int i3;
            // Texture terms of the key start above the largest (normal, position) value; with no
            // normals the base is just the position count.
            ulong totalUVCount = nNormals > 0 ? (ulong)nNormals * nPositions : nPositions;
            
            ulong channelScale = 0;

            List<uint> attributeIndices = new List<uint>();    

            foreach (PRCTessFace face in mesh.FaceTessellations)
            {
                totalTriangleCount += (uint)face.TriangleFaces.Count;

                foreach (TriangleFace triangle in face.TriangleFaces)
                {
                    foreach (TriangleCorner lCorner in triangle.Corners)
                    {
                        channelScale = totalUVCount;
                        key = (ulong)lCorner.NormalIndex * nPositions + lCorner.PositionIndex;
                        // Each channel multiplies the scale by textureCoordCount before adding its
                        // index, e.g. 10 positions, 4 normals and a count of 6 give N*10 + P +
                        // T0*240 + T1*1440 for two channels.
                        for (i3 = 0; i3 < channelCount; i3++)
                        {
                            channelScale *= textureCoordCount;
                            key += lCorner.TextureIndex[i3] * channelScale;
                        }

                        if (!cornerMap.ContainsKey(key))
                        {
                            cornerMap[key] = newVertexCount++;
                            // Each new vertex appends a record of 2 + channelCount uints to
                            // positionBuffer: position index, normal index, then one texture index
                            // per channel.
                            positionBuffer.Add(lCorner.PositionIndex);
                            positionBuffer.Add(lCorner.NormalIndex);
                            for (i3 = 0; i3 < channelCount; i3++)
                            {
                                positionBuffer.Add(lCorner.TextureIndex[i3]);
                            }
                        }

                        indices.Add(cornerMap[key]);
                    }
                    attributeIndices.Add((uint) face.AttributeIndex);
                }             
            }

            // clean-up
            int positionsSize = cornerMap.Count;
            cornerMap.Clear();

            SharedCorner[] sharedcorners = null;

            // With normals present the original array is copied and records keep their indices;
            // without them the list starts empty and is filled with computed normals below.
            List<BBVector3> modifiedNormals = nNormals > 0 ? mesh.Normals.ToList() : new List<BBVector3>();

            if (nNormals == 0)
            {
                int faceIndicesSize = (int)totalTriangleCount;

                sharedcorners = new SharedCorner[positionsSize];
                for (int i = 0; i < positionsSize; i++)
                {
                    sharedcorners[i] = new SharedCorner(i);
                }

                int uvLayoutLen = 2 + channelCount; // [0] = position index, [1] = normal index, [2...] = texture index per channel

                for (int i = 0; i < faceIndicesSize; i++)
                {
                    int t = i * 3;
                    int i0 = (int)indices[t];
                    int i1 = (int)indices[t + 1];
                    int i2 = (int)indices[t + 2];

                    // Positions are looked up through the first field of each vertex record.
                    BBVector3 p0 = mesh.Positions[positionBuffer[i0 * uvLayoutLen]] - mesh.Positions[positionBuffer[i1 * uvLayoutLen]];
                    BBVector3 p1 = mesh.Positions[positionBuffer[i2 * uvLayoutLen]] - mesh.Positions[positionBuffer[i1 * uvLayoutLen]];
                    BBVector3 normal = -BBVector3.Cross(p0, p1);
                    normal.Normalize();

                    sharedcorners[i0].Add(t, normal, 0.9f);
                    sharedcorners[i1].Add(t + 1, normal, 0.9f);
                    sharedcorners[i2].Add(t + 2, normal, 0.9f);
                }

                foreach (SharedCorner scorner in sharedcorners)
                {
                    // The record's normal field is pointed at the entry appended next, so
                    // modifiedNormals grows by one per merged vertex.
                    positionBuffer[scorner.OriginalVBIndex * uvLayoutLen + 1] = (uint)modifiedNormals.Count;
                    modifiedNormals.Add(scorner.Normal);                   

                    SharedCorner scornerFriend = scorner.GetSharedcornerFriend();
                    while (scornerFriend != null)
                    {

                        // Same split as in BuildMeshPN, but the copy is a new record repeating the
                        // original's position and texture indices with a fresh normal index.
                        int index = positionBuffer.Count / uvLayoutLen;

                        // copy position of existing point
                        positionBuffer.Add(positionBuffer[scornerFriend.OriginalVBIndex * uvLayoutLen]);

                        // set our new normal position
                        positionBuffer.Add((uint)modifiedNormals.Count);
                        modifiedNormals.Add(scornerFriend.Normal);

                        for (i3 = 0; i3 < channelCount; i3++)
                        {
                            positionBuffer.Add(positionBuffer[scornerFriend.OriginalVBIndex * uvLayoutLen + 2 + i3]);
                        }


                        positionsSize++;


                        foreach (var c in scornerFriend.Corners)
                        {
                            indices[c.IBIndex] = (uint)index;
                        }

                        scornerFriend = scornerFriend.GetSharedcornerFriend();
                    }
                }
            }

            // construct float buffers

            List<BBVector3> bPositions = new List<BBVector3>(positionsSize);
            // positionsSize only sets list capacities; the loop below walks positionBuffer itself,
            // so split vertices are included.
            List<BBVector3> bNormals = new List<BBVector3>(positionsSize);
            int upSize = positionsSize;
            uint[] cch = channelCoordCount;
            List<double> floats = new List<double>(upSize * cch.Sum(i => (int)i));

            double[] tCoords = mesh.TextureCoords;

            for (int i = 0; i < positionBuffer.Count; i += (2 + channelCount))
            {
                bPositions.Add(mesh.Positions[positionBuffer[i]]);
                bNormals.Add(modifiedNormals[(int)positionBuffer[i + 1]]);

                for (int c = 0; c < channelCount; c++)
                {
                    for (int k = 0; k < channelCoordCount[c]; k++)
                    {
                        // A texture index is an offset into the flat TextureCoords array, e.g.
                        // index 8 with dimension 2 reads tCoords[8] and tCoords[9].
                        floats.Add(tCoords[(uint) positionBuffer[i + 2 + c] + k]);
                    }
                }

            }



            // floats holds, vertex by vertex, each channel's coordinates back to back; cch lists
            // the dimensions that give that layout.
            return this.renderer.Factory.CreateMeshPNT(bPositions, bNormals, floats, cch.ToList(), indices.ToArray(), attributeIndices.ToArray());
		}

		/// <summary>
		/// Position Normal Double with Vertex colors layout
		/// </summary>
		/// <param name="mesh"></param>
		/// <param name="pShaders"></param>
		/// <returns></returns>
		internal A3DMesh BuildMeshPND(PRCTess3D mesh, List<Shader3D> pShaders)
		{
            uint nPositions = (uint) mesh.Positions.Length;
            uint nNormals = mesh.NormalCoordCount;

            uint totalTriangleCount = 0U;
            uint newVertexCount = 0U;

            ulong key = 0U;
            Dictionary<ulong, uint> cornerMap = new Dictionary<ulong, uint>();

            // Color terms of the key are scaled by normal count times position count, or by
            // position count alone when there are no normals.
            ulong scale = nNormals > 0 ? (ulong)nNormals * nPositions : nPositions;

            List<BBColor4> colors = new List<BBColor4>();
            uint nColors = 0U;


            List<uint> positionBuffer = new List<uint>();
            List<uint> indices = new List<uint>();
            List<uint> attributeIndices = new List<uint>();

            foreach (PRCTessFace face in mesh.FaceTessellations)
            {
                totalTriangleCount += (uint)face.TriangleFaces.Count;

                // Each face's colors are appended before its corners are read, so DiffuseIndex is
                // local to the face and is shifted by nColors, the count of colors from earlier
                // faces.
                if (face.VertexColorData != null)
                {
                    foreach (var item in face.VertexColorData.ColorData)
                    {
                        colors.Add(item);
                    }
                }
                foreach (TriangleFace triangle in face.TriangleFaces)
                {
                    foreach (TriangleCorner lCorner in triangle.Corners)
                    {
                        // Example: 10 positions and 4 normals give scale 40; with 5 earlier
                        // colors, diffuse 2, normal 1 and position 3 the key is 7*40 + 1*10 + 3 =
                        // 293.
                        key = ((ulong)nColors + lCorner.DiffuseIndex) * scale + (ulong)lCorner.NormalIndex * nPositions + lCorner.PositionIndex;

                        if (!cornerMap.ContainsKey(key))
                        {
                            cornerMap[key] = newVertexCount++;
                            positionBuffer.Add(lCorner.PositionIndex);
                            positionBuffer.Add(lCorner.NormalIndex);
                            // Records are three uints: position index, normal index, global color
                            // index.
                            positionBuffer.Add(nColors + lCorner.DiffuseIndex); /* diffuse index */
                        }

                        indices.Add(cornerMap[key]);
                    }                    
                    attributeIndices.Add((uint) face.AttributeIndex);
                }
                // Updated only after the face is done, so all corners of a face share the same
                // color offset.
                nColors = (uint) colors.Count;                    
            }

            int positionsSize = cornerMap.Count;
            cornerMap.Clear();

            List<BBVector3> positions = new List<BBVector3>(positionsSize);
            List<BBVector3> normals = new List<BBVector3>(positionsSize);
            List<int> colorBuffer = new List<int>(positionsSize);

            for (int i = 0; i < positionBuffer.Count; )
            {
                positions.Add(mesh.Positions[positionBuffer[i++]]);
                // Normals are read straight from mesh.Normals by stored index; this layout
                // computes none.
                normals.Add(mesh.Normals[positionBuffer[i++]]);
                BBColor4 c = colors[(int) positionBuffer[i++]];
                // Colors are packed to one int per vertex with ToArgb.
                colorBuffer.Add(c.ToArgb());
            }
        
            return this.renderer.Factory.CreateMeshPND(positions, normals, colorBuffer, indices.ToArray(), attributeIndices.ToArray());
        }
	}
}
