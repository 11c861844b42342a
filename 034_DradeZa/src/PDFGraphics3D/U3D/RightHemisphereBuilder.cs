/*
 * Turns one U3DBlockRightHemisphere into an A3DMesh. It picks a vertex layout from the attribute
 * arrays the block holds, then runs the matching builder. Each builder walks the three corners of
 * every face and merges corners with identical attribute indices into one output vertex. It fills
 * a triangle index buffer with the merged vertex numbers. When normals must be computed, face
 * normals are fed to SharedCorner objects, whose results can duplicate vertices and repoint
 * index-buffer slots. The merged data is finally expanded into flat position, normal, colour and
 * texture lists and handed to the matching A3DFactory method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;

namespace DradeZa.PDFGraphics3D.U3D
{
    /// <summary>
    /// The block field is the only state shared between calls. Every builder keeps its
    /// dictionaries, index records and output lists in locals, so BuildMesh can be called again on
    /// the same instance and starts from scratch each time.
    /// </summary>
    class RightHemisphereBuilder
    {
        /// <summary>
        /// Passed unchanged as the last argument of every SharedCorner.AddCorner call in all six
        /// builders. Changing it alters the outcome of the normal-splitting step everywhere at
        /// once.
        /// </summary>
        const float CREASE_ANGLE = 0.86f;
        /// <summary>
        /// Source of all mesh data: positions, normals, colours, texture coordinates, their
        /// per-corner index arrays, the face count and the per-face material IDs. BuildMesh returns
        /// null when this is null.
        /// </summary>
        private U3DBlockRightHemisphere m_oRHBlock;

        /// <summary>
        /// Stores the block without checking it. A null block is accepted here and only shows up
        /// later as a null result from BuildMesh.
        /// </summary>
        public RightHemisphereBuilder(U3DBlockRightHemisphere pBlockRightHemisphere)
        {
            m_oRHBlock = pBlockRightHemisphere;
        }

        /// <summary>
        /// Chooses the layout from which attribute arrays are non-empty. No positions gives none.
        /// Otherwise texture coordinates, then diffuse, then specular decide the suffix. Every
        /// array read here must be non-null, since Length is taken unconditionally. Specular
        /// colours only count together with diffuse ones.
        /// </summary>
        private A3DMesh.MeshType GetMeshType()
        {
            if (m_oRHBlock.Positions.Length > 0)                   //Positions
            {
                if (m_oRHBlock.TexCoords.Length > 0)               //Texture Coord
                {
                    if (m_oRHBlock.Diffuse.Length > 0)             //Diffuse Color
                    {
                        if (m_oRHBlock.Specular.Length > 0)        //Specular Color
                        {
                            return A3DMesh.MeshType.PNTDS;
                        }
                        else
                        {
                            return A3DMesh.MeshType.PNTD;
                        }
                    }
                    else
                    {
                        // Specular without diffuse has no matching layout, so after the message
                        // the specular array is ignored and the texture-only layout is chosen.
                        if (m_oRHBlock.Specular.Length > 0)        //Specular Color
                        { PDFUtil.Report.Msg("Specular Color w/o diffuse color"); }   // should not have specular without diffuse
                        return A3DMesh.MeshType.PNT;
                    }
                }
                else
                {
                    if (m_oRHBlock.Diffuse.Length > 0)             //Diffuse Color
                    {
                       if (m_oRHBlock.Specular.Length > 0)        //Specular Color
                        {
                            return A3DMesh.MeshType.PNDS;
                        }
                        else
                        {
                            return A3DMesh.MeshType.PND;
                        }
                    }
                    else
                    {
                        // Same case without texture coordinates: the specular data is skipped and
                        // the plain position/normal layout is returned.
                        if (m_oRHBlock.Specular.Length > 0)
                        { PDFUtil.Report.Msg("Specular Color w/o diffuse color"); }   // should not have specular without diffuse
                        return A3DMesh.MeshType.PN;
                    }
                }
            }
            else
            {
                return A3DMesh.MeshType.none;
            }
        }

        /// <summary>
        /// Returns null for a missing block or one without positions, otherwise the mesh from the
        /// builder for the chosen layout. Only the colour builders use pShaderList; they read the
        /// current material of its first entry, so for them the list must hold at least one shader.
        /// Each texture builder hands over to its texture-free counterpart when TexCoordDimensions
        /// is empty.
        /// </summary>
        internal A3DMesh BuildMesh(A3DFactory pFactory, List<Shader3D> pShaderList)
        {
            if (m_oRHBlock == null) return null;

            switch (GetMeshType())
            {

                case A3DMesh.MeshType.none:
                    {
                        return null;
                    }
                case A3DMesh.MeshType.PN:
                // Any layout value not listed below shares the PN branch.
                default:
                    {
                        return BuildMeshPN(pFactory);
                    }
                case A3DMesh.MeshType.PNT:
                    {
                        return BuildMeshPNT(pFactory);
                    }
                case A3DMesh.MeshType.PNTD:
                    {
                        return BuildMeshPNTD(pFactory, pShaderList);
                    }
                case A3DMesh.MeshType.PNTDS:
                    {
                        return BuildMeshPNTDS(pFactory, pShaderList);
                    }
                case A3DMesh.MeshType.PND:
                    {
                        return BuildMeshPND(pFactory, pShaderList);
                    }
                case A3DMesh.MeshType.PNDS:
                    {
                        return BuildMeshPNDS(pFactory, pShaderList);
                    }
            }

        }

        /// <summary>
        /// Builds one interleaved vector list in which vertex k has its position at 2k and its
        /// normal at 2k+1, plus an index buffer with three entries per face. Corners with the same
        /// position and normal index pair reuse one vertex. Out-of-range indices yield a zero
        /// vector instead of an exception. When the block has no normals, every normal slot starts
        /// as zero and is replaced by a computed normal.
        /// </summary>
        private A3DMesh BuildMeshPN(A3DFactory pFactory)
        {
            uint nNumPositions = (uint)(m_oRHBlock.Positions.Length);
            // Zero here selects the normal-generation branch after the merge loop.
            uint nNumNormals = (uint)(m_oRHBlock.Normals.Length);
            uint nJ3DMeshIndex = 0;
            uint nJ3DMeshCE = 0;
            UInt64 nTemplateVaIndex = 0;
            Dictionary<UInt64, uint> oVertexAttIndicies = new Dictionary<UInt64, uint>();
            List<BBVector3> oVertexBufferList = new List<BBVector3>();

            // Triangles only: slot 3f+c holds corner c of face f, which is how the normal pass
            // finds the three vertices of a face.
            uint[] nJ3DIndexBufferList = new uint[m_oRHBlock.FaceCount * 3];

            // Integer copy of the face count for the normal pass below.
            int iFaceCount = (int)m_oRHBlock.FaceCount;

            for (int i = 0; i < m_oRHBlock.FaceCount * 3; i++)
            {
                // A null normal index array gives every corner normal index 0, so only the
                // position index separates vertices.
                uint tNormalPositionIndex = m_oRHBlock.NormalFaceIndices == null ? 0 : m_oRHBlock.NormalFaceIndices[i];
                uint tVertexPositionIndex = m_oRHBlock.PositionFaceIndices[i];

                // The key is normal index times position count plus position index. For example,
                // with 10 positions, normal 3 and position 7 give 37. The product is done in 64
                // bits so large arrays cannot overflow it.
                nTemplateVaIndex = ((UInt64)tNormalPositionIndex * nNumPositions) + tVertexPositionIndex;

                if (!oVertexAttIndicies.ContainsKey(nTemplateVaIndex))
                {
                    // On a key's first sighting it gets the next vertex number, and exactly two
                    // vectors are appended. This keeps the 2k/2k+1 layout aligned with that
                    // number.
                    oVertexAttIndicies.Add(nTemplateVaIndex, nJ3DMeshCE++);
                    // A position index past the end of the array becomes the origin rather than
                    // throwing. The normal check below does the same.
                    if (tVertexPositionIndex < m_oRHBlock.Positions.Length)
                    {
                        oVertexBufferList.Add(m_oRHBlock.Positions[tVertexPositionIndex]);
                    }
                    else
                    {
                        oVertexBufferList.Add(BBVector3.Zero);
                    }
                    if (tNormalPositionIndex < m_oRHBlock.Normals.Length)
                    {
                        oVertexBufferList.Add(m_oRHBlock.Normals[tNormalPositionIndex]);
                    }
                    else
                    {
                        oVertexBufferList.Add(BBVector3.Zero);
                    }
                }
                // Every corner, new or repeated, stores the vertex number its key maps to, so the
                // buffer always has FaceCount*3 filled slots.
                nJ3DIndexBufferList[nJ3DMeshIndex++] = oVertexAttIndicies[nTemplateVaIndex];
            }
            // Number of distinct merged vertices. This sizes the SharedCorner array, after which
            // the key dictionary is no longer needed.
            int nNumVerts = oVertexAttIndicies.Count;
            oVertexAttIndicies.Clear();
            oVertexAttIndicies = null;

            // Normals are generated only when the block has none at all; otherwise the block's
            // normals already sit in the odd slots.
            if (nNumNormals == 0)
            {
                BBVector3 tLeg1, tLeg2, tNormal;
                // One SharedCorner per merged vertex, constructed with that vertex number so that
                // OriginalVBIndex can find the vertex's slots again.
                SharedCorner[] oSharedcorners = new SharedCorner[nNumVerts];
                for (int i = 0; i < nNumVerts; i++)
                {
                    oSharedcorners[i] = new SharedCorner(i);
                }
                for (int i = 0; i < iFaceCount; i++)
                {
                    int nFaceBeginIndex = i * 3,
                        VertIndex1 = (int)nJ3DIndexBufferList[nFaceBeginIndex],
                        VertIndex2 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 1],
                        VertIndex3 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 2];

                    // Positions are read from the even slots. With the usual cross product,
                    // negating Cross(B-A, B-C) gives Cross(B-A, C-A). For example, A=(0,0,0),
                    // B=(1,0,0) and C=(0,1,0) give legs (1,0,0) and (1,-1,0), cross (0,0,-1),
                    // negated (0,0,1). So counter-clockwise corners face +Z.
                    tLeg1 = oVertexBufferList[VertIndex2 * 2] - oVertexBufferList[VertIndex1 * 2];
                    tLeg2 = oVertexBufferList[VertIndex2 * 2] - oVertexBufferList[VertIndex3 * 2];
                    tNormal = -BBVector3.Cross(tLeg1, tLeg2); // flip normal to match orientation
                    tNormal.Normalize();
                    // Each corner is registered with its own index-buffer slot and the unit face
                    // normal. This lets SharedCorner report later which slots belong to which
                    // normal.
                    oSharedcorners[VertIndex1].AddCorner(nFaceBeginIndex, tNormal, CREASE_ANGLE);
                    oSharedcorners[VertIndex2].AddCorner(nFaceBeginIndex + 1, tNormal, CREASE_ANGLE);
                    oSharedcorners[VertIndex3].AddCorner(nFaceBeginIndex + 2, tNormal, CREASE_ANGLE);
                }

                // Must run after all faces are registered, because each SharedCorner's Normal and
                // friend chain depend on every corner added to it.
                foreach (SharedCorner item in oSharedcorners)
                {
                    // The vertex keeps its slot and receives the SharedCorner's own Normal,
                    // overwriting the zero placeholder.
                    oVertexBufferList[item.OriginalVBIndex * 2 + 1] = item.Normal;
                    // Each SharedCorner reached through GetSharedcornerFriend becomes a new vertex
                    // at the end of the list. It carries the original position and the friend's
                    // normal.
                    for (SharedCorner OtherOneNearSharedCorner = item.GetSharedcornerFriend(); OtherOneNearSharedCorner != null; OtherOneNearSharedCorner = OtherOneNearSharedCorner.GetSharedcornerFriend())
                    {
                        // The new vertex number is taken before appending. For example, with 6
                        // entries (3 vertices) it is 3, which matches the slots 6 and 7 filled
                        // next.
                        int index = oVertexBufferList.Count / 2;
                        oVertexBufferList.Add(oVertexBufferList[OtherOneNearSharedCorner.OriginalVBIndex * 2]);
                        oVertexBufferList.Add(OtherOneNearSharedCorner.Normal);
                        nNumVerts++;
                        // The index-buffer slots of the friend's corners are repointed to the
                        // duplicate, so those faces stop using the original vertex.
                        foreach (SharedCorner.Corner c in OtherOneNearSharedCorner.Corners)
                        {
                            nJ3DIndexBufferList[(int)c.IBIndex] = (uint)index;
                        }
                    }
                }
            }


            // The factory receives the interleaved list, the index buffer as rewritten by the
            // normal pass, and the block's per-face material IDs.
            return pFactory.CreateMeshPN(oVertexBufferList, nJ3DIndexBufferList, m_oRHBlock.FaceMaterialIDs);
        }

        /// <summary>
        /// Instead of vectors, stores per merged vertex a record of indices: position, normal, then
        /// one texture index per channel, so a record is 2 + channel count entries long. Normals
        /// come from a copy of the block's normals or, without them, from computed normals. A final
        /// pass expands each record into separate position, normal and flat texture-coordinate
        /// lists.
        /// </summary>
        private A3DMesh BuildMeshPNT(A3DFactory pFactory)
        {
            uint nNumPositions = (uint)(m_oRHBlock.Positions.Length);
            uint nNumNormals = (uint)(m_oRHBlock.Normals.Length);
            uint nNumTexCoords = (uint)(m_oRHBlock.TexCoords.Length);

            //Find the max number of texture channels
            List<uint> oTexCoordDimensions = m_oRHBlock.TexCoordDimensions;
            // One entry per texture channel, each giving how many components that channel has.
            int nTexCoordCount = oTexCoordDimensions.Count;
            // No channels means no texture indices to key on or expand, so the PN builder produces
            // the mesh instead.
            if (nTexCoordCount == 0) { return BuildMeshPN(pFactory); }
            uint nJ3DMeshIndex = 0;
            uint nJ3DMeshCE = 0;
            int i = 0;

            UInt64 nTemplateVaIndex = 0;
            Dictionary<UInt64, uint> oVertexAttIndicies = new Dictionary<UInt64, uint>();
            List<uint> oVertexBufferIndexes = new List<uint>();

            uint[] nJ3DIndexBufferList = new uint[m_oRHBlock.FaceCount * 3];

            ///*** Generate the Vertex Avoidance Index Table  ***
            //calculate the highest vertex avoidance table index value
            UInt64 nMaxTemplateVaIndex = nNumNormals > 0 ? (UInt64)nNumNormals * nNumPositions : nNumPositions;
            // Multiplier restarted for every corner at normals × positions, or at positions alone
            // when the block has no normals. Call that M.
            UInt64 VaTableStackRunningSum = 0;

            ///***  Generate the numbered Hull Vertex Buffer with no duplicates ***
            for (i = 0; i < m_oRHBlock.FaceCount * 3; i++)
            {
                uint tNormalPositionIndex = m_oRHBlock.NormalFaceIndices == null ? 0 : m_oRHBlock.NormalFaceIndices[i];
                uint tVertexPositionIndex = m_oRHBlock.PositionFaceIndices[i];
                uint tTexCoordIndex = 0;

                VaTableStackRunningSum = nMaxTemplateVaIndex;
                // The key adds normal × M plus position, then each channel j adds its texture
                // index × M × T^(j+1), where T is the texture-coordinate count. For example, 4
                // positions, no normals (M=4) and 5 coordinates: position 2 with texture index 3
                // gives 2 + 3 × 20 = 62.
                nTemplateVaIndex = ((UInt64)tNormalPositionIndex * VaTableStackRunningSum) + tVertexPositionIndex;
                for (int j = 0; j < nTexCoordCount; j++)
                {
                    // Texture face indices are corner-major: channel j of corner i is at i ×
                    // channel count + j.
                    tTexCoordIndex = m_oRHBlock.TexCoordFaceIndices[i * nTexCoordCount + j];
                    VaTableStackRunningSum *= nNumTexCoords;
                    nTemplateVaIndex += tTexCoordIndex * VaTableStackRunningSum;
                }

                if (!oVertexAttIndicies.ContainsKey(nTemplateVaIndex))
                {
                    oVertexAttIndicies.Add(nTemplateVaIndex, nJ3DMeshCE++);
                    // The record is written in the order every later pass expects: position index,
                    // normal index, then texture indices by channel.
                    oVertexBufferIndexes.Add(tVertexPositionIndex);
                    oVertexBufferIndexes.Add(tNormalPositionIndex);
                    for (int j = 0; j < nTexCoordCount; j++)
                    {
                        //Texture Coords
                        oVertexBufferIndexes.Add(m_oRHBlock.TexCoordFaceIndices[i * nTexCoordCount + j]);
                    }
                }
                // As in BuildMeshPN, each corner stores its merged vertex number, whether new or
                // repeated.
                nJ3DIndexBufferList[nJ3DMeshIndex++] = oVertexAttIndicies[nTemplateVaIndex];
            }
            //*** Done creating the Vertex Buffer "indexes" from the jas3D attribute set
            //*** These indexes will still need to be dereferenced into a per channel list of vertex attributes later in this code block
            int nNumVerts = oVertexAttIndicies.Count;
            oVertexAttIndicies.Clear();
            oVertexAttIndicies = null;

            ///*** Calculate the normals for this Uncompressed Mesh ***
            BBVector3[] VBCPositions = m_oRHBlock.Positions;
            List<BBVector3> oVertexBufferList;
            {
                if (nNumNormals > 0)
                {
                    // With block normals, the list starts as a copy of them, so record slot 1 can
                    // index it directly and no normals are computed.
                    oVertexBufferList = new List<BBVector3>(m_oRHBlock.Normals);
                }
                else
                {
                    // Without block normals the list starts empty and receives only computed
                    // normals, one per vertex, in creation order.
                    oVertexBufferList = new List<BBVector3>();
                }

                //Calculate the normals for this Uncompressed Mesh
                if (nNumNormals == 0)
                {
                    BBVector3 tLeg1, tLeg2, tNormal;
                    // Integer copy of the face count for the normal loop.
                    int nFaceCount = (int)m_oRHBlock.FaceCount;
                    SharedCorner[] oSharedcorners = new SharedCorner[nNumVerts];
                    for (i = 0; i < nNumVerts; i++)
                    {
                        oSharedcorners[i] = new SharedCorner(i);
                    }
                    // For example, two channels give stride 4, so vertex 5's position index is at
                    // entry 20 and its normal index at 21.
                    int nVertexStride = 2 + nTexCoordCount;         //Vertex index + Normal index + Texture Coordinate index...
                    for (i = 0; i < nFaceCount; i++)
                    {
                        int nFaceBeginIndex = i * 3,
                        nVertIndex1 = (int)nJ3DIndexBufferList[nFaceBeginIndex],
                        nVertIndex2 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 1],
                        nVertIndex3 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 2];

                        // Records hold indices, so positions are looked up in the block array
                        // through slot 0 of each corner's record.
                        BBVector3 vertA = VBCPositions[oVertexBufferIndexes[nVertIndex1 * nVertexStride]];
                        BBVector3 vertB = VBCPositions[oVertexBufferIndexes[nVertIndex2 * nVertexStride]];
                        BBVector3 vertC = VBCPositions[oVertexBufferIndexes[nVertIndex3 * nVertexStride]];

                        tLeg1 = vertB - vertA;
                        tLeg2 = vertB - vertC; // - Math is used to mirror the normals
                        tNormal = -BBVector3.Cross(tLeg1, tLeg2);
                        tNormal.Normalize();
                        // Registration is the same as in BuildMeshPN; only how positions are
                        // fetched differs.
                        oSharedcorners[nVertIndex1].AddCorner(nFaceBeginIndex, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex2].AddCorner(nFaceBeginIndex + 1, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex3].AddCorner(nFaceBeginIndex + 2, tNormal, CREASE_ANGLE);
                    }

                    foreach (SharedCorner item in oSharedcorners)
                    {
                        // Slot 1 of the original record now points at the computed normal appended
                        // next. Whatever normal index was used for merging is replaced.
                        oVertexBufferIndexes[item.OriginalVBIndex * nVertexStride + 1] = (uint)oVertexBufferList.Count;
                        oVertexBufferList.Add(item.Normal);
                        for (SharedCorner OtherOneNearSharedCorner = item.GetSharedcornerFriend(); OtherOneNearSharedCorner != null; OtherOneNearSharedCorner = OtherOneNearSharedCorner.GetSharedcornerFriend())
                        {
                            //... we need to duplicate this vertex / Normal pair... so that they are unique
                            int index = oVertexBufferIndexes.Count / nVertexStride;
                            // The duplicate record copies the original's position index, gets a
                            // fresh normal slot, then copies the original's texture indices. This
                            // keeps the stride, so Count / stride taken before appending names the
                            // new vertex. For example, 3 records at stride 3 hold 9 entries, so
                            // the copy is vertex 3.
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride]);
                            oVertexBufferIndexes.Add((uint)oVertexBufferList.Count);
                            oVertexBufferList.Add(OtherOneNearSharedCorner.Normal);
                            for (int j = 0; j < nTexCoordCount; j++)
                            {
                                // Texture indices start at slot 2 in this layout, after position
                                // and normal.
                                oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride + 2 + j]);
                            }
                            nNumVerts++;
                            foreach (SharedCorner.Corner c in OtherOneNearSharedCorner.Corners)
                            {
                                // Faces that used the friend's corners now reference the duplicate
                                // record.
                                nJ3DIndexBufferList[c.IBIndex] = (uint)index;
                            }
                        }
                    }
                }
            }

            //*** done with the Vertex Buffer List
            //Translate the vertext attribute template into an iterable vertex list(s)
            uint[] nJ3DFaceMtlList = m_oRHBlock.FaceMaterialIDs;

            // The capacities are estimates; the texture list reserves the sum of all channel
            // dimensions per vertex.
            List<BBVector3> lNormals = new List<BBVector3>(nNumVerts);
            List<BBVector3> lPositions = new List<BBVector3>(nNumVerts);
            List<double> lTexCoords = new List<double>(nNumVerts * oTexCoordDimensions.Sum(x => (int)x));
            // Walks records in order. Position and normal are consumed here; AddTextureCoord
            // consumes the channel entries and advances j past them, which is why the loop header
            // has no increment.
            for (int j = 0; j < oVertexBufferIndexes.Count; )
            {
                // A position index past the end falls back to the first position instead of
                // throwing; the normal lookup below falls back to the first normal.
                if (VBCPositions.Length > oVertexBufferIndexes[j])       //Position
                {
                    lPositions.Add(VBCPositions[(int)oVertexBufferIndexes[j]]);
                }
                else
                {
                    lPositions.Add(VBCPositions[0]);
                }
                j++;
                // The normal slot indexes either the copied block normals or the computed list,
                // depending on which branch filled it.
                if (oVertexBufferList.Count > oVertexBufferIndexes[j])   //Normals
                {
                    lNormals.Add(oVertexBufferList[(int)oVertexBufferIndexes[j]]);
                }
                else
                {
                    lNormals.Add(oVertexBufferList[0]);
                }
                j++;
                // Passes j by reference so that it lands on the next record's position index.
                AddTextureCoord(oTexCoordDimensions, nTexCoordCount, oVertexBufferIndexes, lTexCoords, ref j);     //Texture Coord
            }
            //*** Done with the per channel vertex list(s)
            return pFactory.CreateMeshPNT(lPositions, lNormals, lTexCoords, oTexCoordDimensions, nJ3DIndexBufferList, nJ3DFaceMtlList);
        }

        /// <summary>
        /// Same record scheme as BuildMeshPNT, with a diffuse colour index after the normal index:
        /// stride 3 + channel count, texture indices from slot 3. Merge keys are built as text.
        /// Unlike the PNT path, the expansion pass has no range fallbacks, so every stored index
        /// must be valid for its array.
        /// </summary>
        private A3DMesh BuildMeshPNTD(A3DFactory pFactory, List<Shader3D> pShaderList)
        {
            uint nNumPositions = (uint)(m_oRHBlock.Positions.Length);
            uint nNumNormals = (uint)(m_oRHBlock.Normals.Length);
            uint nNumTexCoords = (uint)(m_oRHBlock.TexCoords.Length);
            uint nNumDiffuseCols = (uint)(m_oRHBlock.Diffuse.Length); //...we already check that this existed in order to go into this routine

            //Find the max number of texture channels
            List<uint> oTexCoordDimensions = m_oRHBlock.TexCoordDimensions;
            int nTexCoordCount = oTexCoordDimensions.Count;
            // Without texture channels the mesh is built by the diffuse-only builder instead.
            if (nTexCoordCount == 0) { return BuildMeshPND(pFactory, pShaderList); }
            uint nJ3DMeshIndex = 0;
            uint nJ3DMeshCE = 0;
            int i = 0;

            // Reused for every corner's key and cleared after each one.
            System.Text.StringBuilder VIAttString = new System.Text.StringBuilder();
            string tVertIndexAttString = null;
            Dictionary<string, uint> oVertexAttIndicies = new Dictionary<string, uint>();
            List<uint> oVertexBufferIndexes = new List<uint>();
            uint[] nJ3DIndexBufferList = new uint[m_oRHBlock.FaceCount * 3];

            ///// *** Generate the Vertex Avoidance Index Table ***
            for (i = 0; i < m_oRHBlock.FaceCount * 3; i++)
            {
                //.... make a key to identify the vertex .... there is a simpler way.. but we need debug data
                uint tNormalPositionIndex = m_oRHBlock.NormalFaceIndices == null ? 0 : m_oRHBlock.NormalFaceIndices[i];
                uint tVertexPositionIndex = m_oRHBlock.PositionFaceIndices[i];
                // DiffuseFaceIndices is indexed per corner just like the position indices, so it
                // needs FaceCount × 3 entries.
                uint tDiffuseColorPositionIndex = m_oRHBlock.DiffuseFaceIndices[i];
                uint tTexCoordIndex = 0;

                // The key lists position, normal, diffuse and each texture index, each followed by
                // a colon. For example, position 5, normal 0, diffuse 2 and texture 7 give
                // "5:0:2:7:". The separators keep indices 1 and 23 apart from 12 and 3.
                VIAttString.Append(tVertexPositionIndex);
                VIAttString.Append(':');
                VIAttString.Append(tNormalPositionIndex);
                VIAttString.Append(':');
                VIAttString.Append(tDiffuseColorPositionIndex);
                VIAttString.Append(':');
                for (int j = 0; j < nTexCoordCount; j++)
                {
                    tTexCoordIndex = m_oRHBlock.TexCoordFaceIndices[i * nTexCoordCount + j];
                    VIAttString.Append(tTexCoordIndex);
                    VIAttString.Append(':');
                }
                tVertIndexAttString = VIAttString.ToString();
                // Resets the builder; without this every key would contain all earlier corners'
                // indices.
                VIAttString.Length = 0;

                if (!oVertexAttIndicies.ContainsKey(tVertIndexAttString))
                {
                    // Same first-sighting rule as the numeric keys: the next vertex number plus
                    // one record in the fixed slot order.
                    oVertexAttIndicies[tVertIndexAttString] = nJ3DMeshCE++;
                    oVertexBufferIndexes.Add(tVertexPositionIndex);
                    oVertexBufferIndexes.Add(tNormalPositionIndex);
                    oVertexBufferIndexes.Add(tDiffuseColorPositionIndex);
                    for (int j = 0; j < nTexCoordCount; j++)
                    {
                        //Add the texture coordinate index to the texture coordinate lists
                        oVertexBufferIndexes.Add(m_oRHBlock.TexCoordFaceIndices[i * nTexCoordCount + j]);
                    }
                }
                // Each corner gets its vertex number, whether just created or found.
                nJ3DIndexBufferList[nJ3DMeshIndex++] = oVertexAttIndicies[tVertIndexAttString];
            }
            //*** Done creating the Vertex Buffer "indexes" from the jas3D attribute set
            //*** These indexes will still need to be dereferenced into a per channel list of vertex attributes later on in this code block
            int nNumVerts = oVertexAttIndicies.Count;
            oVertexAttIndicies.Clear();
            oVertexAttIndicies = null;

            ///*** Calculate the normals for this Uncompressed Mesh ***
            BBVector3[] VBCPositions = m_oRHBlock.Positions;
            List<BBVector3> oVertexBufferList;
            {
                // Block normals, when present, are used through slot 1 and no normals are
                // computed.
                if (nNumNormals > 0)
                {
                    oVertexBufferList = new List<BBVector3>(m_oRHBlock.Normals);
                }
                else
                {
                    oVertexBufferList = new List<BBVector3>();
                }

                //*** Calculate the normals for this Uncompressed Mesh
                if (nNumNormals == 0)
                {
                    // Integer copy of the face count for the normal loop.
                    int nFaceCount = (int)m_oRHBlock.FaceCount;
                    BBVector3 tLeg1, tLeg2, tNormal;
                    SharedCorner[] oSharedcorners = new SharedCorner[nNumVerts];
                    for (i = 0; i < nNumVerts; i++)
                    {
                        oSharedcorners[i] = new SharedCorner(i);
                    }

                    // The diffuse index sits in slot 2, so texture indices start at slot 3.
                    int nVertexStride = 3 + nTexCoordCount;         //Vertex index + Normal index + Texture Coordinate index...
                    for (i = 0; i < nFaceCount; i++)
                    {
                        int nFaceBeginIndex = i * 3,
                        nVertIndex1 = (int)nJ3DIndexBufferList[nFaceBeginIndex],
                        nVertIndex2 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 1],
                        nVertIndex3 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 2];

                        // Face corner positions are read through each record's slot 0.
                        BBVector3 tA = VBCPositions[(int)oVertexBufferIndexes[nVertIndex1 * nVertexStride]];
                        BBVector3 tB = VBCPositions[(int)oVertexBufferIndexes[nVertIndex2 * nVertexStride]];
                        BBVector3 tC = VBCPositions[(int)oVertexBufferIndexes[nVertIndex3 * nVertexStride]];

                        tLeg1 = tB - tA;
                        tLeg2 = tB - tC;                                                 // - Math is used to mirror the normals
                        tNormal = -BBVector3.Cross(tLeg1, tLeg2);
                        tNormal.Normalize();
                        oSharedcorners[nVertIndex1].AddCorner(nFaceBeginIndex, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex2].AddCorner(nFaceBeginIndex + 1, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex3].AddCorner(nFaceBeginIndex + 2, tNormal, CREASE_ANGLE);
                    }

                    foreach (SharedCorner item in oSharedcorners)
                    {
                        // The original record's normal slot is pointed at the newly computed
                        // normal.
                        oVertexBufferIndexes[item.OriginalVBIndex * nVertexStride + 1] = (uint)oVertexBufferList.Count;
                        oVertexBufferList.Add(item.Normal);
                        for (SharedCorner OtherOneNearSharedCorner = item.GetSharedcornerFriend(); OtherOneNearSharedCorner != null; OtherOneNearSharedCorner = OtherOneNearSharedCorner.GetSharedcornerFriend())
                        {
                            //... we need to duplicate this vertex / Normal pair... so that they are unique
                            int index = oVertexBufferIndexes.Count / nVertexStride;
                            // The duplicate copies the original's position index; its normal slot
                            // is filled next with the friend's normal.
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride]);
                            oVertexBufferIndexes.Add((uint)oVertexBufferList.Count);
                            oVertexBufferList.Add(OtherOneNearSharedCorner.Normal);
                            // The duplicate keeps the original's diffuse index, so splitting a
                            // vertex for normals never changes its colour.
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride + 2]);
                            for (int j = 0; j < nTexCoordCount; j++)
                            {
                                // Texture indices are copied from slot 3 onward, keeping the
                                // stride intact.
                                oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride + 3 + j]);
                            }
                            nNumVerts++;
                            foreach (SharedCorner.Corner c in OtherOneNearSharedCorner.Corners)
                            {
                                // The friend's corners in the index buffer now point at the
                                // duplicate.
                                nJ3DIndexBufferList[c.IBIndex] = (uint)index;
                            }
                        }
                    }
                }
            }
            //*** done with the "connectivity" Solving.. It is a fun exercise... but I probably would not do it again... didin't have time to figure out a better way.
            //*** Translate the vertext attribute template into an iterable vertex list(s)
            Material3D oSharedVertexColorMateral = pShaderList[0].GetCurrentMaterial();
            // Colours are taken from the block, but their alpha comes from the current material of
            // the first shader (read just above), so pShaderList must not be empty.
            BBColor4[] oVertexColorList = m_oRHBlock.Diffuse;
            uint[] nJ3DFaceMtlList = m_oRHBlock.FaceMaterialIDs;

            // Capacities come from the vertex count after duplication; the lists grow as needed.
            List<BBVector3> lNormals = new List<BBVector3>(nNumVerts);
            List<BBVector3> lPositions = new List<BBVector3>(nNumVerts);
            List<double> lTexCoords = new List<double>(nNumVerts * oTexCoordDimensions.Sum(x => (int)x));
            List<int> lVertexColors = new List<int>(nNumVerts);
            // Each pass consumes one record: position, normal and diffuse here, then the texture
            // entries in AddTextureCoord.
            for (int j = 0; j < oVertexBufferIndexes.Count; )
            {
                // Indexed without a range check, unlike the PNT path.
                lPositions.Add(VBCPositions[(int)oVertexBufferIndexes[j]]);      //Position
                j++;
                lNormals.Add(oVertexBufferList[(int)oVertexBufferIndexes[j]]);   //Normals
                j++;

                //Solid Color
                BBColor4 tSolidColor = oVertexColorList[(int)oVertexBufferIndexes[j]];
                // The block colour's alpha is replaced by the material's diffuse alpha before
                // packing to ARGB, so all vertices share one opacity.
                tSolidColor.Alpha = oSharedVertexColorMateral.Diffuse.Alpha;
                lVertexColors.Add(tSolidColor.ToArgb());
                j++;

                // Advances j past this record's texture indices to the next record.
                AddTextureCoord(oTexCoordDimensions, nTexCoordCount, oVertexBufferIndexes, lTexCoords, ref j);     //Texture Coord
            }

            //*** Done with the per channel vertex list(s)
            return pFactory.CreateMeshPNTD(lPositions, lNormals, lTexCoords, oTexCoordDimensions, lVertexColors, nJ3DIndexBufferList, nJ3DFaceMtlList);
        }

        /// <summary>
        /// Extends BuildMeshPNTD with a specular colour index after the diffuse one: stride 4 +
        /// channel count, texture indices from slot 4. It falls back to BuildMeshPNDS when there
        /// are no texture channels. Diffuse colours take the material's diffuse alpha and specular
        /// colours its specular alpha.
        /// </summary>
        private A3DMesh BuildMeshPNTDS(A3DFactory pFactory, List<Shader3D> pShaderList)
        {
            uint nNumPositions = (uint)(m_oRHBlock.Positions.Length);
            uint nNumNormals = (uint)(m_oRHBlock.Normals.Length);
            uint nNumTexCoords = (uint)(m_oRHBlock.TexCoords.Length);
            uint nNumDiffuseCols = (uint)(m_oRHBlock.Diffuse.Length);
            uint nNumSpecularCols = (uint)(m_oRHBlock.Specular.Length);

            //Find the max number of texture channels
            List<uint> oTexCoordDimensions = m_oRHBlock.TexCoordDimensions;
            int nTexCoordCount = oTexCoordDimensions.Count;
            // Without texture channels the mesh is built by the diffuse-and-specular builder.
            if (nTexCoordCount == 0) { return BuildMeshPNDS(pFactory, pShaderList); }
            uint nJ3DMeshIndex = 0;
            uint nJ3DMeshCE = 0;
            int i = 0;

            // Shared key builder, cleared after each corner.
            System.Text.StringBuilder VIAttString = new System.Text.StringBuilder();
            string tVertIndexAttString = null;
            Dictionary<string, uint> oVertexAttIndicies = new Dictionary<string, uint>();
            List<uint> oVertexBufferIndexes = new List<uint>();
            uint[] nJ3DIndexBufferList = new uint[m_oRHBlock.FaceCount * 3];

            ///***** Generate the Vertex Avoidance Index Table  *****
            for (i = 0; i < m_oRHBlock.FaceCount * 3; i++)
            {
                //.... make a key to identify the vertex .... there is a simpler way.. but we need debug data
                uint tNormalPositionIndex = m_oRHBlock.NormalFaceIndices == null ? 0 : m_oRHBlock.NormalFaceIndices[i];
                uint tVertexPositionIndex = m_oRHBlock.PositionFaceIndices[i];
                uint tDiffuseColorPositionIndex = m_oRHBlock.DiffuseFaceIndices[i];
                uint tSpecularColorPositionIndex = m_oRHBlock.SpecularFaceIndices[i];
                uint tTexCoordIndex = 0;

                VIAttString.Append(tVertexPositionIndex);
                VIAttString.Append(':');
                VIAttString.Append(tNormalPositionIndex);
                VIAttString.Append(':');
                VIAttString.Append(tDiffuseColorPositionIndex);
                VIAttString.Append(':');
                // The specular index extends the key, so corners with equal other indices but
                // different specular colours stay separate vertices. For example, "5:0:2:4:7:"
                // versus "5:0:2:1:7:".
                VIAttString.Append(tSpecularColorPositionIndex);
                VIAttString.Append(':');
                for (int j = 0; j < nTexCoordCount; j++)
                {
                    tTexCoordIndex = m_oRHBlock.TexCoordFaceIndices[i * nTexCoordCount + j];
                    VIAttString.Append(tTexCoordIndex);
                    VIAttString.Append(':');
                }
                tVertIndexAttString = VIAttString.ToString();
                VIAttString.Length = 0;

                if (!oVertexAttIndicies.ContainsKey(tVertIndexAttString))
                {
                    // The record is written as position, normal, diffuse, specular, then texture
                    // indices; both later passes depend on this order.
                    oVertexAttIndicies[tVertIndexAttString] = nJ3DMeshCE++;
                    oVertexBufferIndexes.Add(tVertexPositionIndex);
                    oVertexBufferIndexes.Add(tNormalPositionIndex);
                    oVertexBufferIndexes.Add(tDiffuseColorPositionIndex);
                    oVertexBufferIndexes.Add(tSpecularColorPositionIndex);
                    for (int j = 0; j < nTexCoordCount; j++)
                    {
                        //Add the texture coordinate index to the texture coordinate lists
                        oVertexBufferIndexes.Add(m_oRHBlock.TexCoordFaceIndices[i * nTexCoordCount + j]);
                    }
                }
                // Each corner stores its merged vertex number.
                nJ3DIndexBufferList[nJ3DMeshIndex++] = oVertexAttIndicies[tVertIndexAttString];
            }
            //*** Done creating the Vertex Buffer "indexes" from the jas3D attribute set
            //*** These indexes will still need to be dereferenced into a per channel list of vertex attributes later on in this code block
            int nNumVerts = oVertexAttIndicies.Count;
            oVertexAttIndicies.Clear();
            oVertexAttIndicies = null;

            ///**** Calculate the normals for this Uncompressed Mesh ***
            BBVector3[] VBCPositions = m_oRHBlock.Positions;
            List<BBVector3> oVertexBufferList;
            {
                if (nNumNormals > 0)
                {
                    oVertexBufferList = new List<BBVector3>(m_oRHBlock.Normals);
                }
                else
                {
                    oVertexBufferList = new List<BBVector3>();
                }

                //**** Calculate the normals for this Uncompressed Mesh ***
                if (nNumNormals == 0)
                {
                    int nFaceCount = (int)m_oRHBlock.FaceCount;
                    BBVector3 tLeg1, tLeg2, tNormal;
                    SharedCorner[] oSharedcorners = new SharedCorner[nNumVerts];
                    for (i = 0; i < nNumVerts; i++)
                    {
                        oSharedcorners[i] = new SharedCorner(i);
                    }

                    // Specular sits in slot 3, so texture indices start at slot 4.
                    int nVertexStride = 4 + nTexCoordCount;         //Vertex index + Normal index + Texture Coordinate index...
                    for (i = 0; i < nFaceCount; i++)
                    {
                        int nFaceBeginIndex = i * 3,
                        nVertIndex1 = (int)nJ3DIndexBufferList[nFaceBeginIndex],
                        nVertIndex2 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 1],
                        nVertIndex3 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 2];

                        BBVector3 tA = VBCPositions[(int)oVertexBufferIndexes[nVertIndex1 * nVertexStride]];
                        BBVector3 tB = VBCPositions[(int)oVertexBufferIndexes[nVertIndex2 * nVertexStride]];
                        BBVector3 tC = VBCPositions[(int)oVertexBufferIndexes[nVertIndex3 * nVertexStride]];

                        tLeg1 = tB - tA;
                        tLeg2 = tB - tC;            // - Math is used to mirror the normals
                        tNormal = -BBVector3.Cross(tLeg1, tLeg2);
                        tNormal.Normalize();
                        oSharedcorners[nVertIndex1].AddCorner(nFaceBeginIndex, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex2].AddCorner(nFaceBeginIndex + 1, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex3].AddCorner(nFaceBeginIndex + 2, tNormal, CREASE_ANGLE);
                    }

                    foreach (SharedCorner item in oSharedcorners)
                    {
                        // The original record's normal slot is redirected to the computed normal.
                        oVertexBufferIndexes[item.OriginalVBIndex * nVertexStride + 1] = (uint)oVertexBufferList.Count;
                        oVertexBufferList.Add(item.Normal);
                        for (SharedCorner OtherOneNearSharedCorner = item.GetSharedcornerFriend(); OtherOneNearSharedCorner != null; OtherOneNearSharedCorner = OtherOneNearSharedCorner.GetSharedcornerFriend())
                        {
                            //... we need to duplicate this vertex / Normal pair... so that they are unique
                            int index = oVertexBufferIndexes.Count / nVertexStride;
                            // The duplicate copies position, gets a new normal slot, then copies
                            // both colour indices and the texture indices.
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride]);
                            oVertexBufferIndexes.Add((uint)oVertexBufferList.Count);
                            oVertexBufferList.Add(OtherOneNearSharedCorner.Normal);
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride + 2]);
                            // Both colour indices are copied, so a vertex split for normals keeps
                            // both its colours.
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride + 3]);
                            for (int j = 0; j < nTexCoordCount; j++)
                            {
                                // Texture indices are copied from slot 4 onward.
                                oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride + 4 + j]);
                            }
                            nNumVerts++;
                            foreach (SharedCorner.Corner c in OtherOneNearSharedCorner.Corners)
                            {
                                nJ3DIndexBufferList[c.IBIndex] = (uint)index;
                            }
                        }
                    }
                }
            }
            //*** done with the "connectivity" Solving.. It is a fun exercise... but I probably would not do it again... didin't have time to figure out a better way.
            //*** Translate the vertext attribute template into an iterable vertex list(s)
            Material3D oSharedVertexColorMateral = pShaderList[0].GetCurrentMaterial();
            // Diffuse and specular arrays are indexed through record slots 2 and 3 without range
            // checks.
            BBColor4[] oDiffuseVertexColorList = m_oRHBlock.Diffuse;
            BBColor4[] oSpecularVertexColorList = m_oRHBlock.Specular;
            uint[] nJ3DFaceMtlList = m_oRHBlock.FaceMaterialIDs;

            List<BBVector3> lNormals = new List<BBVector3>(nNumVerts);
            List<BBVector3> lPositions = new List<BBVector3>(nNumVerts);
            List<double> lTexCoords = new List<double>(nNumVerts * oTexCoordDimensions.Sum(x => (int)x));
            List<int> lDiffuseVertexColor = new List<int>(nNumVerts);
            List<int> lSpecularVertexColor = new List<int>(nNumVerts);
            // Each pass consumes position, normal, diffuse and specular entries here, and the
            // texture entries in AddTextureCoord.
            for (int j = 0; j < oVertexBufferIndexes.Count; )
            {
                lPositions.Add(VBCPositions[(int)oVertexBufferIndexes[j]]);      //Position
                j++;
                lNormals.Add(oVertexBufferList[(int)oVertexBufferIndexes[j]]);   //Normals
                j++;
                //Diffuse Color
                BBColor4 tSolidColor = oDiffuseVertexColorList[(int)oVertexBufferIndexes[j]];
                // Diffuse alpha comes from the material's diffuse alpha, overriding the block
                // value.
                tSolidColor.Alpha = oSharedVertexColorMateral.Diffuse.Alpha;
                lDiffuseVertexColor.Add(tSolidColor.ToArgb());
                j++;
                //Specular Color
                tSolidColor = oSpecularVertexColorList[(int)oVertexBufferIndexes[j]];
                // Specular alpha comes from the material's specular alpha, not its diffuse one.
                tSolidColor.Alpha = oSharedVertexColorMateral.Specular.Alpha;
                lSpecularVertexColor.Add(tSolidColor.ToArgb());
                j++;

                AddTextureCoord(oTexCoordDimensions, nTexCoordCount, oVertexBufferIndexes, lTexCoords, ref j);     //Texture Coord
            }
            //*** Done with the per channel vertex list(s)
            return pFactory.CreateMeshPNTDS(lPositions, lNormals, lTexCoords, oTexCoordDimensions, lDiffuseVertexColor, lSpecularVertexColor, nJ3DIndexBufferList, nJ3DFaceMtlList);
        }

        /// <summary>
        /// Handles position, normal and diffuse colour without textures, with three-entry records
        /// (position, normal, diffuse) keyed as "p:n:d:". The block's normals are never used:
        /// normals are always computed. The block's normal index still enters the key, so corners
        /// differing only in it stay separate vertices before normal generation.
        /// </summary>
        private A3DMesh BuildMeshPND(A3DFactory pFactory, List<Shader3D> pShaderList)
        {
            //First we estimate the required Vertex Buffer Size from the Attribute counts
            //  build the "template Vertex Attribute Index Tables" representing the original attributes of the USD 3D Mesh
            uint nNumPositions = (uint)(m_oRHBlock.Positions.Length);
            uint nNumNormals = (uint)(m_oRHBlock.Normals.Length);
            uint nNumDiffuseCols = (uint)(m_oRHBlock.Diffuse.Length);
            // Forces the normal-generation branch below whether or not the block has normals.
            nNumNormals = 0;

            uint nJ3DMeshIndex = 0;
            uint nJ3DMeshCE = 0;

            System.Text.StringBuilder VIAttString = new System.Text.StringBuilder();
            string tVertIndexAttString = null;
            Dictionary<string, uint> oVertexAttIndicies = new Dictionary<string, uint>();
            List<uint> oVertexBufferIndexes = new List<uint>();
            // Three slots per face, in corner order.
            uint[] nJ3DIndexBufferList = new uint[m_oRHBlock.FaceCount * 3];

            ///**** Generate the Vertex Avoidance Index Table  *****
            for (int i = 0; i < m_oRHBlock.FaceCount * 3; i++)
            {
                //*** NOTE: Vertex Positions can actually be "missing" entirely (just not a lot of normals or colors)
                uint tNormalPositionIndex = m_oRHBlock.NormalFaceIndices == null ? 0 : m_oRHBlock.NormalFaceIndices[i];
                uint tVertexPositionIndex = m_oRHBlock.PositionFaceIndices[i];
                uint tDiffuseColorPositionIndex = m_oRHBlock.DiffuseFaceIndices[i];

                // For example, position 4, normal 0 and diffuse 1 give the key "4:0:1:".
                VIAttString.Append(tVertexPositionIndex);
                VIAttString.Append(':');
                VIAttString.Append(tNormalPositionIndex);
                VIAttString.Append(':');
                VIAttString.Append(tDiffuseColorPositionIndex);
                VIAttString.Append(':');
                tVertIndexAttString = VIAttString.ToString();
                VIAttString.Length = 0;

                // Record slots: 0 position, 1 normal (later replaced), 2 diffuse.
                if (!oVertexAttIndicies.ContainsKey(tVertIndexAttString))
                {
                    oVertexAttIndicies[tVertIndexAttString] = nJ3DMeshCE++;
                    oVertexBufferIndexes.Add(tVertexPositionIndex);
                    oVertexBufferIndexes.Add(tNormalPositionIndex);
                    oVertexBufferIndexes.Add(tDiffuseColorPositionIndex);
                }

                // Each corner stores its merged vertex number.
                nJ3DIndexBufferList[nJ3DMeshIndex++] = oVertexAttIndicies[tVertIndexAttString];
            }
            // Distinct vertex count, used to size the SharedCorner array.
            int nNumVerts = oVertexAttIndicies.Count;
            oVertexAttIndicies.Clear();
            oVertexAttIndicies = null;

            ///***** Calculate the normals for this Uncompressed Mesh *****
            BBVector3[] VBCPositions = m_oRHBlock.Positions;
            List<BBVector3> oVertexBufferList;
            {
                if (nNumNormals > 0)
                {
                    oVertexBufferList = new List<BBVector3>(m_oRHBlock.Normals);
                }
                else
                {
                    oVertexBufferList = new List<BBVector3>();
                }

                ///**** Calculate the normals for this Uncompressed Mesh ****
                if (nNumNormals == 0)
                {
                    int nFaceCount = (int)m_oRHBlock.FaceCount;
                    BBVector3 tLeg1, tLeg2, tNormal;
                    SharedCorner[] oSharedcorners = new SharedCorner[nNumVerts];
                    for (int i = 0; i < nNumVerts; i++)
                    {
                        oSharedcorners[i] = new SharedCorner(i);
                    }
                    // For example, vertex 5's position index is at entry 15 and its diffuse index
                    // at 17.
                    int nVertexStride = 3;       //Vertex index + Normal index + Diffuse Color index
                    for (int i = 0; i < nFaceCount; i++)
                    {
                        int nFaceBeginIndex = i * 3,
                        nVertIndex1 = (int)nJ3DIndexBufferList[nFaceBeginIndex],
                        nVertIndex2 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 1],
                        nVertIndex3 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 2];

                        // Face positions are read through each corner record's slot 0.
                        BBVector3 tA = VBCPositions[(int)oVertexBufferIndexes[nVertIndex1 * nVertexStride]];
                        BBVector3 tB = VBCPositions[(int)oVertexBufferIndexes[nVertIndex2 * nVertexStride]];
                        BBVector3 tC = VBCPositions[(int)oVertexBufferIndexes[nVertIndex3 * nVertexStride]];

                        tLeg1 = tB - tA;
                        tLeg2 = tB - tC;
                        tNormal = -BBVector3.Cross(tLeg1, tLeg2);       // - Math is used to mirror the normals
                        tNormal.Normalize();
                        oSharedcorners[nVertIndex1].AddCorner(nFaceBeginIndex, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex2].AddCorner(nFaceBeginIndex + 1, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex3].AddCorner(nFaceBeginIndex + 2, tNormal, CREASE_ANGLE);
                    }

                    foreach (SharedCorner item in oSharedcorners)
                    {
                        // Every merged vertex passes through here, so no block normal index
                        // survives into the expansion pass.
                        oVertexBufferIndexes[item.OriginalVBIndex * nVertexStride + 1] = (uint)oVertexBufferList.Count;
                        oVertexBufferList.Add(item.Normal);
                        for (SharedCorner OtherOneNearSharedCorner = item.GetSharedcornerFriend(); OtherOneNearSharedCorner != null; OtherOneNearSharedCorner = OtherOneNearSharedCorner.GetSharedcornerFriend())
                        {
                            //... we need to duplicate this vertex / Normal pair... so that they are unique
                            int index = oVertexBufferIndexes.Count / nVertexStride;
                            // The duplicate copies position and diffuse indices and gets a new
                            // normal slot, keeping the three-entry stride.
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride]);
                            oVertexBufferIndexes.Add((uint)oVertexBufferList.Count);
                            oVertexBufferList.Add(OtherOneNearSharedCorner.Normal);
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride + 2]);
                            nNumVerts++;
                            foreach (SharedCorner.Corner c in OtherOneNearSharedCorner.Corners)
                            {
                                // The friend's corners now point at the duplicate vertex.
                                nJ3DIndexBufferList[c.IBIndex] = (uint)index;
                            }
                        }
                    }
                }
            }
            //*** done with the "connectivity" Solving.. It is a fun exercise... but I probably would not do it again... didin't have time to figure out a better way.
            //*** Done with the Vertex Buffer List

            //Translate the vertext attribute template into an iterable vertex list(s)
            Material3D oSharedVertexColorMateral = pShaderList[0].GetCurrentMaterial();
            // Diffuse colours are indexed through record slot 2 without range checks.
            BBColor4[] oVertexColorList = m_oRHBlock.Diffuse;
            uint[] nJ3DFaceMtlList = m_oRHBlock.FaceMaterialIDs;

            List<BBVector3> lNormals = new List<BBVector3>(nNumVerts);
            List<BBVector3> lPositions = new List<BBVector3>(nNumVerts);
            // One colour per vertex, packed as ARGB integers.
            List<int> lVertexColors = new List<int>(nNumVerts);
            //Loop through all
            for (int j = 0; j < oVertexBufferIndexes.Count; j++)
            {
                // The for header supplies the third increment, so each iteration consumes exactly
                // one record: position at j, normal at j+1, diffuse at j+2.
                lPositions.Add(VBCPositions[(int)oVertexBufferIndexes[j]]);      //Position
                j++;
                lNormals.Add(oVertexBufferList[(int)oVertexBufferIndexes[j]]);   //Normals
                j++;
                //Solid Color
                BBColor4 tSolidColor = oVertexColorList[(int)oVertexBufferIndexes[j]];
                // Alpha comes from the current material's diffuse alpha, so all vertices share it.
                tSolidColor.Alpha = oSharedVertexColorMateral.Diffuse.Alpha;
                lVertexColors.Add(tSolidColor.ToArgb());
            }
            //*** Done with the per channel vertex list(s)
            return pFactory.CreateMeshPND(lPositions, lNormals, lVertexColors, nJ3DIndexBufferList, nJ3DFaceMtlList);
        }

        /// <summary>
        /// Handles position, normal, diffuse and specular without textures, with four-entry records
        /// keyed as "p:n:d:s:". As in BuildMeshPND, block normals are ignored and normals are
        /// always computed. The block normal index still takes part in merging.
        /// </summary>
        private A3DMesh BuildMeshPNDS(A3DFactory pFactory, List<Shader3D> pShaderList)
        {
            //First we estimate the required Vertex Buffer Size from the Attribute counts
            //  build the "template Vertex Attribute Index Tables" representing the original attributes of the USD 3D Mesh
            uint nNumPositions = (uint)(m_oRHBlock.Positions.Length);
            uint nNumNormals = (uint)(m_oRHBlock.Normals.Length);
            uint nNumDiffuseCols = (uint)(m_oRHBlock.Diffuse.Length);
            uint nNumSpecularCols = (uint)(m_oRHBlock.Specular.Length);
            // Forces normal generation regardless of block normals.
            nNumNormals = 0;

            uint nJ3DMeshIndex = 0;
            uint nJ3DMeshCE = 0;

            System.Text.StringBuilder VIAttString = new System.Text.StringBuilder();
            string tVertIndexAttString = null;
            Dictionary<string, uint> oVertexAttIndicies = new Dictionary<string, uint>();
            List<uint> oVertexBufferIndexes = new List<uint>();
            uint[] nJ3DIndexBufferList = new uint[m_oRHBlock.FaceCount * 3];

            ///***** Generate the Vertex Avoidance Index Table  *****
            for (int i = 0; i < m_oRHBlock.FaceCount * 3; i++)
            {
                //*** NOTE: Vertex Positions can actually be "missing" entirely (just not a lot of normals or colors)
                uint tNormalPositionIndex = m_oRHBlock.NormalFaceIndices == null ? 0 : m_oRHBlock.NormalFaceIndices[i];
                uint tVertexPositionIndex = m_oRHBlock.PositionFaceIndices[i];
                uint tDiffuseColorPositionIndex = m_oRHBlock.DiffuseFaceIndices[i];
                // Specular indices are read per corner alongside the diffuse ones.
                uint tSpecularColorPositionIndex = m_oRHBlock.SpecularFaceIndices[i];

                // For example, position 4, normal 0, diffuse 1 and specular 2 give the key
                // "4:0:1:2:".
                VIAttString.Append(tVertexPositionIndex);
                VIAttString.Append(':');
                VIAttString.Append(tNormalPositionIndex);
                VIAttString.Append(':');
                VIAttString.Append(tDiffuseColorPositionIndex);
                VIAttString.Append(':');
                VIAttString.Append(tSpecularColorPositionIndex);
                VIAttString.Append(':');
                tVertIndexAttString = VIAttString.ToString();
                VIAttString.Length = 0;

                if (!oVertexAttIndicies.ContainsKey(tVertIndexAttString))
                {
                    oVertexAttIndicies[tVertIndexAttString] = nJ3DMeshCE++;
                    oVertexBufferIndexes.Add(tVertexPositionIndex);
                    oVertexBufferIndexes.Add(tNormalPositionIndex);
                    oVertexBufferIndexes.Add(tDiffuseColorPositionIndex);
                    oVertexBufferIndexes.Add(tSpecularColorPositionIndex);
                }

                // Each corner stores its merged vertex number.
                nJ3DIndexBufferList[nJ3DMeshIndex++] = oVertexAttIndicies[tVertIndexAttString];
            }
            int nNumVerts = oVertexAttIndicies.Count;
            oVertexAttIndicies.Clear();
            oVertexAttIndicies = null;


            ///***** Calculate the normals for this Uncompressed Mesh *****
            BBVector3[] VBCPositions = m_oRHBlock.Positions;
            List<BBVector3> oVertexBufferList;
            {
                if (nNumNormals > 0)
                {
                    oVertexBufferList = new List<BBVector3>(m_oRHBlock.Normals);
                }
                else
                {
                    oVertexBufferList = new List<BBVector3>();
                }

                ///***** Calculate the normals for this Uncompressed Mesh #####
                if (nNumNormals == 0)
                {
                    int iFaceCount = (int)m_oRHBlock.FaceCount;
                    BBVector3 tLeg1, tLeg2, tNormal;
                    SharedCorner[] oSharedcorners = new SharedCorner[nNumVerts];
                    for (int i = 0; i < nNumVerts; i++)
                    {
                        oSharedcorners[i] = new SharedCorner(i);
                    }
                    // For example, vertex 5's record spans entries 20 to 23.
                    int nVertexStride = 4;       //Vertex index + Normal index + Diffuse Color index + Specular Color index
                    for (int i = 0; i < iFaceCount; i++)
                    {
                        int nFaceBeginIndex = i * 3,
                        nVertIndex1 = (int)nJ3DIndexBufferList[nFaceBeginIndex],
                        nVertIndex2 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 1],
                        nVertIndex3 = (int)nJ3DIndexBufferList[nFaceBeginIndex + 2];

                        BBVector3 vertA = VBCPositions[(int)oVertexBufferIndexes[nVertIndex1 * nVertexStride]];
                        BBVector3 vertB = VBCPositions[(int)oVertexBufferIndexes[nVertIndex2 * nVertexStride]];
                        BBVector3 vertC = VBCPositions[(int)oVertexBufferIndexes[nVertIndex3 * nVertexStride]];

                        tLeg1 = vertB - vertA;
                        tLeg2 = vertB - vertC;
                        tNormal = -BBVector3.Cross(tLeg1, tLeg2);                // - Math is used to mirror the normals
                        tNormal.Normalize();
                        oSharedcorners[nVertIndex1].AddCorner(nFaceBeginIndex, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex2].AddCorner(nFaceBeginIndex + 1, tNormal, CREASE_ANGLE);
                        oSharedcorners[nVertIndex3].AddCorner(nFaceBeginIndex + 2, tNormal, CREASE_ANGLE);
                    }

                    foreach (SharedCorner item in oSharedcorners)
                    {
                        // Every original record's normal slot is overwritten with its computed
                        // normal's index.
                        oVertexBufferIndexes[item.OriginalVBIndex * nVertexStride + 1] = (uint)oVertexBufferList.Count;
                        oVertexBufferList.Add(item.Normal);
                        for (SharedCorner OtherOneNearSharedCorner = item.GetSharedcornerFriend(); OtherOneNearSharedCorner != null; OtherOneNearSharedCorner = OtherOneNearSharedCorner.GetSharedcornerFriend())
                        {
                            //... we need to duplicate this vertex / Normal pair... so that they are unique
                            int index = oVertexBufferIndexes.Count / nVertexStride;
                            // The duplicate copies position, then gets a new normal, then copies
                            // diffuse and specular indices, keeping the stride of 4.
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride]);
                            oVertexBufferIndexes.Add((uint)oVertexBufferList.Count);
                            oVertexBufferList.Add(OtherOneNearSharedCorner.Normal);
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride + 2]);
                            oVertexBufferIndexes.Add(oVertexBufferIndexes[OtherOneNearSharedCorner.OriginalVBIndex * nVertexStride + 3]);
                            nNumVerts++;
                            foreach (SharedCorner.Corner c in OtherOneNearSharedCorner.Corners)
                            {
                                // Repoints the friend's corners in the index buffer to the
                                // duplicate.
                                nJ3DIndexBufferList[c.IBIndex] = (uint)index;
                            }
                        }
                    }
                }
            }
            //*** done with the "connectivity" Solving.. It is a fun exercise... but I probably would not do it again... didin't have time to figure out a better way.
            //*** Done with the Vertex Buffer List


            //Translate the vertext attribute template into an iterable vertex list(s)
            Material3D oSharedVertexColorMateral = pShaderList[0].GetCurrentMaterial();
            // Colour arrays are indexed through record slots 2 and 3 without range checks.
            BBColor4[] oDiffuseVertexColorList = m_oRHBlock.Diffuse;
            BBColor4[] oSpecularVertexColorList = m_oRHBlock.Specular;
            uint[] nJ3DFaceMtlList = m_oRHBlock.FaceMaterialIDs;

            //one per vert... not one per Normal
            List<BBVector3> lNormals = new List<BBVector3>(nNumVerts);
            List<BBVector3> lPositions = new List<BBVector3>(nNumVerts);
            List<int> lDiffuseVertexColor = new List<int>(nNumVerts);
            List<int> lSpecularVertexColor = new List<int>(nNumVerts);
            //Loop through all
            for (int j = 0; j < oVertexBufferIndexes.Count; j++)
            {
                // The loop header supplies the fourth increment, so each iteration consumes one
                // four-entry record.
                lPositions.Add(VBCPositions[(int)oVertexBufferIndexes[j]]);      //Position
                j++;
                lNormals.Add(oVertexBufferList[(int)oVertexBufferIndexes[j]]);   //Normals
                j++;
                //Diffuse Color
                BBColor4 tSolidColor = oDiffuseVertexColorList[(int)oVertexBufferIndexes[j]];
                tSolidColor.Alpha = oSharedVertexColorMateral.Diffuse.Alpha;
                lDiffuseVertexColor.Add(tSolidColor.ToArgb());
                j++;
                //Specular Color
                tSolidColor = oSpecularVertexColorList[(int)oVertexBufferIndexes[j]];
                // Specular alpha is taken from the material's specular alpha.
                tSolidColor.Alpha = oSharedVertexColorMateral.Specular.Alpha;
                lSpecularVertexColor.Add(tSolidColor.ToArgb());
            }
            //*** Done with the per channel vertex list(s)
            return pFactory.CreateMeshPNDS(lPositions, lNormals, lDiffuseVertexColor, lSpecularVertexColor, nJ3DIndexBufferList, nJ3DFaceMtlList);
        }

        /// <summary>
        /// Reads tDimsCount texture indices from vbListIndexes starting at i and leaves i just past
        /// them. Each index selects a BBColor4 in the block's TexCoords whose channels hold the
        /// coordinate components. A dimension of 1 to 4 appends that many components to pCoordList,
        /// in Red, Green, Blue, Alpha order.
        /// </summary>
        void AddTextureCoord(List<uint> tDims, int tDimsCount, List<uint> vbListIndexes, List<double> pCoordList, ref int i)
        {
            BBColor4 tTextureCoord;
            for (int j = 0; j < tDimsCount; j++)
            {
                //Texture Coords
                tTextureCoord = m_oRHBlock.TexCoords[(int)vbListIndexes[i++]];
                // For example, dimensions [2,3] append Red and Green, then Red, Green and Blue:
                // five values for one vertex.
                switch (tDims[j])
                {
                    case 1:
                        {
                            pCoordList.Add((float)tTextureCoord.Red);
                            break;
                        }
                    case 2:
                        {
                            pCoordList.Add((float)tTextureCoord.Red);
                            pCoordList.Add((float)tTextureCoord.Green);
                            break;
                        }
                    case 3:
                        {
                            pCoordList.Add((float)tTextureCoord.Red);
                            pCoordList.Add((float)tTextureCoord.Green);
                            pCoordList.Add((float)tTextureCoord.Blue);
                            break;
                        }
                    case 4:
                        {
                            pCoordList.Add((float)tTextureCoord.Red);
                            pCoordList.Add((float)tTextureCoord.Green);
                            pCoordList.Add((float)tTextureCoord.Blue);
                            pCoordList.Add((float)tTextureCoord.Alpha);
                            break;
                        }
                    // Any other dimension appends nothing, but its index was already consumed, so
                    // later records stay aligned.
                    default:
                        {
                            break;
                        }
                }
            }
        }

    }
}
