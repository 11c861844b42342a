/*
 * Turns the base mesh of a U3D CLOD mesh block into a renderer mesh and caches the result per
 * block, so later requests get a clone instead of a rebuild. CreateCLODMesh checks the builder's
 * MeshDictionary first, then calls CreateMesh, which rejects empty or out-of-range data, picks a
 * vertex layout with GetMeshType and hands off to one of six layout builders. Each builder works
 * in the same order. It merges face corners whose attribute indices are identical into shared
 * vertices and fills a triangle index buffer. When the description has no normals, it generates
 * them per face through SharedCorner. It then expands the index rows into attribute lists and
 * passes them to the factory with one shading ID per face. All builders read the same source block
 * held in pOrigin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Framework.View.BB3D;
using Mirilix.Framework.View.BB3D.Renderers;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.Util;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;
namespace Mirilix.U3D
{
	/// <summary>
	/// Builds the mesh for one CLOD mesh block, keeping the block and the U3DBuilder that owns the
	/// shared mesh cache.
	/// </summary>
	public class CLODMeshBuilder
	{
       /// <summary>
       /// Owning builder; its MeshDictionary maps source blocks to meshes already built, and all
       /// instances created by the same builder share it.
       /// </summary>
       internal U3DBuilder nav; //navigator
       /// <summary>
       /// Source block; its CLODMeshBaseContinuation supplies positions, normals, colors, texture
       /// coordinates and base faces, and its MeshDescription supplies face and shading counts.
       /// </summary>
       internal U3DBlockCLODMesh pOrigin;
       /// <summary>
       /// Stores both references and does no other work, so no mesh exists until CreateCLODMesh or
       /// CreateMesh is called.
       /// </summary>
       public CLODMeshBuilder(U3DBuilder pBuilder, U3DBlockCLODMesh pSelf)
		{
           nav = pBuilder;
           pOrigin = pSelf;
		} 
        /// <summary>
        /// Returns a Part3DMesh for this block in the given annotation. Returns null when the block
        /// has no base continuation or the layout builder produces no mesh. The first successful
        /// build is cached under pOrigin; later calls return clones of it.
        /// </summary>
        internal DradeZa.PDFGraphics3D.APart3D CreateCLODMesh(A3DRenderer pRenderer, DradeZa.Annotations.Annotation3D pActive3DAnnot, BBMatrix44 pPriorTransform, ModelVisible pVisible, List<Shader3D> pShaders)
		{
            Part3DMesh nat=null;
            if (nav.MeshDictionary.TryGetValue(pOrigin, out nat))
			{
                // A disposed cached mesh cannot be cloned. Removing its entry keeps the key free
                // for the Add below, which stores the rebuilt mesh.
                if (nat.Disposed)
				{
                    nav.MeshDictionary.Remove(pOrigin);
                    nat=null;
				}
                if (nat != null)
				{
                    // A live cached mesh is cloned with the caller's transform, visibility and
                    // shaders. The clone is named from the block name plus the annotation's hash
                    // code, and the cached original stays in the dictionary.
                    return nat=nat.Clone(pRenderer,pOrigin.Name+"-Clone("+pActive3DAnnot.HashCode+")",pPriorTransform,pVisible,pShaders);  
				}
			}

			// Without a base continuation there are no faces or attributes to build from.
			if (pOrigin.CLODMeshBaseContinuation == null)
				return null;
             A3DMesh naawb = CreateMesh(pRenderer.Factory, pShaders);
            if (naawb == null)
                return null;
            // Only a successfully built mesh is wrapped and cached. A null result returns early
            // above without caching, so the next call tries the build again.
            nat = new Part3DMesh(pActive3DAnnot, pOrigin.Name,naawb, pPriorTransform, pVisible, pShaders);
			
            if (nat != null)
			{
                nav.MeshDictionary.Add(pOrigin, nat);
			}
            return nat;
		}
        /// <summary>
        /// Chooses the vertex layout from the attribute counts. Positions are required, and
        /// texture, diffuse and specular attributes add to the layout in that order. Example:
        /// counts of position 8, texture 4, diffuse 0, specular 2 give PositionNormalTexture, and
        /// the specular colors are dropped.
        /// </summary>
        U3DBlockCLODMesh.MeshType GetMeshType(U3DBaseMeshDescription pDescr)
		{
            // With no positions, none of the branches below applies and the result is NullType.
            if (pDescr.PositionCount > 0)
			{
                if (pDescr.TextureCoordCount > 0)
				{
                    if (pDescr.DiffuseColorCount > 0)
					{
                        if (pDescr.SpecularColorCount > 0)
						{
							return U3DBlockCLODMesh.MeshType.PositionNormalTextureDiffuseColorSpecularColor;
						}
						return U3DBlockCLODMesh.MeshType.PositionNormalTextureDiffuseColor;
					}
                    else
					{
                        // Specular colors are kept only together with diffuse colors; here they
                        // are reported silently and ignored.
                        if (pDescr.SpecularColorCount > 0)
						{
							PDFUtil.Report.MsgSilent("Specular Color w/o diffuse color");
						}
						return U3DBlockCLODMesh.MeshType.PositionNormalTexture;
					}
				}
                else
				{
                    if (pDescr.DiffuseColorCount > 0)
					{
                        if (pDescr.SpecularColorCount > 0)
						{
							return U3DBlockCLODMesh.MeshType.PositionNormalDiffuseColorSpecularColor;
						}
						return U3DBlockCLODMesh.MeshType.PositionNormalDiffuseColor;
					}
                    else
					{
                        if (pDescr.SpecularColorCount > 0)
						{
							PDFUtil.Report.MsgSilent("Specular Color w/o diffuse color");
						}
						return U3DBlockCLODMesh.MeshType.PositionNormal;
					}
				}
				
			}
			// NullType makes CreateMesh return null, so a block without positions produces no
			// mesh.
			return U3DBlockCLODMesh.MeshType.NullType;
		}
        /// <summary>
        /// Checks the base continuation, then builds the mesh in the layout GetMeshType selects.
        /// Returns null when there is no continuation, no base faces, an index out of range, or no
        /// positions.
        /// </summary>
        internal A3DMesh CreateMesh(A3DFactory pFactory, List<Shader3D> pShaders)
		{
 
            if (pOrigin.CLODMeshBaseContinuation == null)
				return null;

            // An empty face list would give an empty index buffer, so no mesh is built.
            if(pOrigin.CLODMeshBaseContinuation.BaseFaces.Length==0)
                return null;
            // Must run before any builder. The builders index position, color and texture arrays
            // and the index buffer without checking bounds themselves.
            if (!IndicesInRange())
                return null;
            // Every builder except PositionNormal returns null when the block has no shading
            // descriptions. The texture builders fall back to the matching non-texture builder
            // when the chosen shading description has no texture layers.
            switch (GetMeshType(pOrigin.CLODMeshBaseContinuation.MeshDescription))
            {
                case U3DBlockCLODMesh.MeshType.NullType:
                    return null;
                case U3DBlockCLODMesh.MeshType.PositionNormal:
                    return CreateMesh_PositionNormal(pFactory);
                case U3DBlockCLODMesh.MeshType.PositionNormalTexture:
                    return CreateMesh_PositionNormalTexture(pFactory);
                case U3DBlockCLODMesh.MeshType.PositionNormalTextureDiffuseColor:
                    return CreateMesh_PositionNormalTextureDiffuseColor(pFactory, pShaders);
                case U3DBlockCLODMesh.MeshType.PositionNormalTextureDiffuseColorSpecularColor:
                    return CreateMesh_PositionNormalTextureDiffuseColorSpecularColor(pFactory, pShaders);
                case U3DBlockCLODMesh.MeshType.PositionNormalDiffuseColor:
                    return CreateMesh_PositionNormalDiffuseColor(pFactory, pShaders);
                case U3DBlockCLODMesh.MeshType.PositionNormalDiffuseColorSpecularColor:
                    return CreateMesh_PositionNormalDiffuseColorSpecularColor(pFactory, pShaders);
                // Any other enum value falls back to the position-and-normal layout.
                default:
                    return CreateMesh_PositionNormal(pFactory);
            }

		}

        /// <summary>
        /// Checks each index the builders will use without a bounds check. Every base face must be
        /// non-null and have exactly three corners. Position indices are checked always, color
        /// indices only when colors are present, and every texture coordinate index when texture
        /// coordinates are present.
        /// </summary>
        private bool IndicesInRange()
        {
            var cont = pOrigin.CLODMeshBaseContinuation;
            U3DBaseMeshDescription descr = cont.MeshDescription;
            // Three corners per base face, counted in ulong so the multiplication cannot wrap for
            // any face count.
            ulong cornerCount = (ulong)cont.BaseFaces.Length * 3;
            // The builders size their index buffers as FaceCount * 3, from the block's description
            // or the continuation's description. The corners must fit in both. Example: 4 base
            // faces give 12 corners, so a FaceCount of 3 in either description (9 slots) fails.
            if (cornerCount > (ulong)(pOrigin.MeshDescription.FaceCount * 3) || cornerCount > (ulong)(descr.FaceCount * 3))
                return false;
            foreach (U3DBaseFace bf in cont.BaseFaces)
            {
                // Each builder assumes triangles and writes three index slots per face, so any
                // other corner count is rejected.
                if (bf == null || bf.CornerInfoArr == null || bf.CornerInfoArr.Length != 3)
                    return false;
                foreach (U3DBaseCornerInfo ci in bf.CornerInfoArr)
                {
                    // Normal indices are not checked here. Each builder either reads normals
                    // through NormalAt or a length check, or replaces them with generated normals.
                    if (ci.PositionIndex >= cont.Positions.Length)
                        return false;
                    // Specular indices are checked only inside the diffuse branch. This matches
                    // GetMeshType, which selects a specular layout only when diffuse colors exist.
                    if (descr.DiffuseColorCount > 0)
                    {
                        if (ci.DiffuseColorIndex >= cont.DiffuseColors.Length)
                            return false;
                        if (descr.SpecularColorCount > 0 && ci.SpecularColorIndex >= cont.SpecularColors.Length)
                            return false;
                    }
                    // Each corner may carry several texture layer indices, and all of them must
                    // address TextureCoords.
                    if (descr.TextureCoordCount > 0)
                    {
                        foreach (uint tci in ci.TextureCoordIndex)
                            if (tci >= cont.TextureCoords.Length)
                                return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the normal at pIndex, or the zero vector when the index is past the end of the
        /// list, so a bad normal index gives a flat zero normal instead of an exception.
        /// </summary>
        private static BBVector3 NormalAt(List<BBVector3> pNormals, uint pIndex)
        {
            return pIndex < pNormals.Count ? pNormals[(int)pIndex] : BBVector3.Zero;
        }

        /// <summary>
        /// Builds a mesh with only positions and normals, stored interleaved in one list: element
        /// 2v is vertex v's position and element 2v+1 its normal. Corners with the same position
        /// and normal index share a vertex.
        /// </summary>
        internal A3DMesh CreateMesh_PositionNormal(A3DFactory pFactory)
        {
            U3DBaseMeshDescription meshDescr = pOrigin.CLODMeshBaseContinuation.MeshDescription;
            uint posCount = meshDescr.PositionCount;
            uint normCount = meshDescr.NormalCount;
            uint locIndPointer = 0;
            uint locVertPointer = 0;
            ulong key = 0;
            Dictionary<ulong, uint> map = new Dictionary<ulong, uint>();

            List<BBVector3> arrPN = new List<BBVector3>();
            // Sized from the block's FaceCount. Any slots beyond the base-face corners keep the
            // value 0.
            uint[] pInds = new uint[pOrigin.MeshDescription.FaceCount * 3];

            // Counts the faces visited, so the normal generation below walks exactly the triangles
            // written into pInds.
            int i = 0;
            foreach (U3DBaseFace bf in pOrigin.CLODMeshBaseContinuation.BaseFaces)
            {
                i++;
                foreach (U3DBaseCornerInfo ci in bf.CornerInfoArr)
                {
                    // Mixed-radix key of normal and position index. Example: with posCount 10,
                    // normal 2 and position 3 give 23, and every corner with that pair reuses the
                    // same vertex.
                    key = (ulong)ci.NormalIndex * posCount + ci.PositionIndex;
                    if (!map.ContainsKey(key))
                    {
                        map[key] = locVertPointer++;
                        arrPN.Add(pOrigin.CLODMeshBaseContinuation.Positions[ci.PositionIndex]);
                        // Normal indices are not range-checked earlier, so an out-of-range one
                        // gives a zero normal.
                        if (ci.NormalIndex < pOrigin.CLODMeshBaseContinuation.Normals.Length)
                        {
                            arrPN.Add(pOrigin.CLODMeshBaseContinuation.Normals[ci.NormalIndex]);
                        }
                        else
                        {
                            arrPN.Add(BBVector3.Zero);
                        }
                    }
                    // Slots 3f, 3f+1 and 3f+2 hold face f's three corner vertices. The normal
                    // generation below depends on this layout.
                    pInds[locIndPointer++] = map[key];
                }
            }

            // The number of unique vertices, which is also the number of SharedCorner slots
            // created below.
            int numEntries = map.Count;
            map.Clear();
            // With no normals in the description, face normals are computed and combined per
            // vertex. A vertex whose faces SharedCorner groups separately is split into copies
            // with their own normals.
            if (normCount == 0)
            {
                SharedCorner[] arrSCs = new SharedCorner[numEntries];
                for (int x = 0; x < numEntries; x++)
                    arrSCs[x] = new SharedCorner(x);
                // Each iteration reads one triangle's three vertex numbers from its slots in the
                // index buffer.
                for (int face = 0; face < i; face++)
                {
                    int bindex = face * 3;
                    int p0 = (int)pInds[bindex];
                    int p1 = (int)pInds[bindex+1];
                    int p2 = (int)pInds[bindex+2];

                    // Positions sit at even elements of arrPN. Example: p0=(0,0,0), p1=(1,0,0),
                    // p2=(0,1,0) give a=(1,0,0) and b=(1,-1,0), so Cross(a,b)=(0,0,-1), and
                    // negating it gives n=(0,0,1).
                    BBVector3 a = arrPN[p1*2] - arrPN[p0*2];
                    BBVector3 b = arrPN[p1*2] - arrPN[p2*2];
                    BBVector3 n = -BBVector3.Cross(a, b);
                    n.Normalize();

                    // Each vertex's SharedCorner records the index-buffer slot of the corner and
                    // the face normal, so it can later give the vertex a normal and retarget
                    // corners.
                    arrSCs[p0].AddCorner(bindex, n, 0.9f);
                    arrSCs[p1].AddCorner(bindex+1, n, 0.9f);
                    arrSCs[p2].AddCorner(bindex+2, n, 0.9f);
                }
                // Must run after all faces are added, because each SharedCorner's Normal and its
                // friends depend on every corner registered for that vertex.
                foreach (SharedCorner sc in arrSCs)
                {
                    // Writes the vertex's resulting normal over the odd element of the interleaved
                    // list.
                    arrPN[sc.OriginalVBIndex * 2 + 1] = sc.Normal;
                    SharedCorner ftemp;
                    // Each friend returned stands for corners that get a separate vertex. The copy
                    // takes the original vertex's position and the friend's normal, and the chain
                    // ends at null.
                    for (ftemp = sc.GetSharedcornerFriend(); ftemp != null; ftemp = ftemp.GetSharedcornerFriend())
                    {
                        // The new vertex number equals the current pair count, read before its
                        // position and normal are appended.
                        int bindex = arrPN.Count / 2;
                        arrPN.Add( arrPN[ftemp.OriginalVBIndex * 2] );
                        arrPN.Add( ftemp.Normal );
                        numEntries++;
                        foreach (SharedCorner.Corner t in ftemp.Corners)
                            pInds[t.IBIndex] = (uint)bindex;
                    }
                }
            }

            // One shading ID per base face, in face order, matching the triangle order in pInds.
            U3DBaseFace[] arrBFs = pOrigin.CLODMeshBaseContinuation.BaseFaces;
            uint[] arrShaderIDs = arrBFs.Select(a => a.ShadingID).ToArray();
            return pFactory.CreateMeshPN(arrPN, pInds, arrShaderIDs);

        }
        /// <summary>
        /// Appends the texture components for one vertex. It reads numTCDims texture coordinate
        /// indices from vertArray starting at locVertPointer and advances the caller's pointer by
        /// exactly numTCDims. Example: tcDims {2,3} appends U,V for the first layer and U,V,S for
        /// the second, five doubles in all.
        /// </summary>
        void AddTexCoordIndexToVertArray_1(List<uint> tcDims, int numTCDims, List<uint> vertArray, List<double> finalArr, ref int locVertPointer)
        {
            for (int i = 0; i < numTCDims; i++)
            {
                // Texture coordinate indices were range-checked in IndicesInRange, including the 0
                // stored for missing layers.
                U3DTextureCoord tc = pOrigin.CLODMeshBaseContinuation.TextureCoords[vertArray[locVertPointer++]];
                // The layer's dimension, 1 to 4, sets how many of U, V, S, T are appended.
                switch (tcDims[i])
                {
                    case 1:
                        finalArr.Add(tc.U);
                        continue;

                    case 2:
                        finalArr.Add(tc.U);
                        finalArr.Add(tc.V);
                        continue;
                    case 3:
                        finalArr.Add(tc.U);
                        finalArr.Add(tc.V);
                        finalArr.Add(tc.S);
                        continue;
                    case 4:
                        finalArr.Add(tc.U);
                        finalArr.Add(tc.V);
                        finalArr.Add(tc.S);
                        finalArr.Add(tc.T);
                        continue;
                    // A dimension outside 1 to 4 appends nothing but still uses up its index, so
                    // the caller's pointer stays aligned to the row stride.
                    default:
                        continue;

                }
            }
            return;
        }
        /// <summary>
        /// Builds a mesh with positions, normals and texture layers. It first collects one row of
        /// indices per unique vertex: position, normal, then one texture index per layer. It then
        /// expands these rows into position, normal and flattened UV lists.
        /// </summary>
        internal A3DMesh CreateMesh_PositionNormalTexture(A3DFactory pFactory)
        {
            U3DBaseMeshDescription meshDescr = pOrigin.CLODMeshBaseContinuation.MeshDescription;
            uint posCount = meshDescr.PositionCount;
            uint normCount = meshDescr.NormalCount;
            uint texCount = meshDescr.TextureCoordCount;

            // Texture layer dimensions come from a shading description, so a block without any
            // shading descriptions produces no mesh.
            if (pOrigin.MeshDescription.ShadingCount == 0)
                return null;

            List<U3DShadingDescription> smass =  pOrigin.MeshDescription.ShadingDescriptions;
            // Uses the first shading description that has texture layers, or else the first one.
            // Its dimensions apply to every vertex of the mesh.
            U3DShadingDescription descr = smass.FirstOrDefault(a => a.TextureCoordDimensions.Count > 0) ?? pOrigin.MeshDescription.ShadingDescriptions[0];
            List<uint> tcDims = descr.TextureCoordDimensions;
            int numTCDims = tcDims.Count;

            // With no texture layers the texture indices are dropped and the mesh is built as
            // positions and normals only.
            if (numTCDims == 0)
                return CreateMesh_PositionNormal(pFactory);

            uint locIndPointer = 0;
            uint locVertPointer = 0;
            ulong key = 0;
            Dictionary<ulong, uint> map = new Dictionary<ulong, uint>();

            List<uint> arrPNT = new List<uint>();
            uint[] pInds = new uint[pOrigin.MeshDescription.FaceCount * 3];

            // Base multiplier for the texture digits: the number of distinct normal and position
            // pairs, or just posCount when there are no normals.
            ulong secondaryKeyAttribBaseNum = (normCount > 0) ? (normCount * posCount) : posCount;
            ulong secondaryKeyAttribCheckSum = 0;
            foreach (U3DBaseFace bf in pOrigin.CLODMeshBaseContinuation.BaseFaces)
            {
                foreach (U3DBaseCornerInfo ci in bf.CornerInfoArr)
                {
                    secondaryKeyAttribCheckSum = secondaryKeyAttribBaseNum;
                    // Example with posCount 10, normCount 4 and texCount 5: the base is 40, and
                    // layer 0 uses multiplier 200 (layer 1 would use 1000). Normal 1, position 3
                    // and texture index 2 give 10+3+400=413.
                    key = (ulong)ci.NormalIndex * posCount + ci.PositionIndex;
                    for (int i = 0; i < numTCDims; i++)
                    {
                        secondaryKeyAttribCheckSum *= texCount;
                        // A corner with fewer texture indices than layers adds nothing to the key
                        // for the missing layers, and 0 is stored for them below.
                        if (i < ci.TextureCoordIndex.Length)
                        key += ci.TextureCoordIndex[i] * secondaryKeyAttribCheckSum;
                        
                    }

                    // The first occurrence of a key appends a new row, so vertex v's row starts at
                    // v * stride.
                    if (!map.ContainsKey(key))
                    {
                        map[key] = locVertPointer++;
                        arrPNT.Add(ci.PositionIndex);
                        arrPNT.Add(ci.NormalIndex);
                        for (int i = 0; i < numTCDims; i++)
                        {
                            
                            if (i < ci.TextureCoordIndex.Length)
                                arrPNT.Add(ci.TextureCoordIndex[i]);
                            else
                                arrPNT.Add(0);
                        }
                    }
                    pInds[locIndPointer++] = map[key];
                }
            }

            int numEntries = map.Count;
            map.Clear();

            // Holds file normals when present. Otherwise it starts empty and receives one
            // generated normal per vertex and one per friend copy.
            BBVector3[] allVerts = pOrigin.CLODMeshBaseContinuation.Positions;
            List<BBVector3> allNormMaps = null;
            if (normCount > 0)
                allNormMaps = pOrigin.CLODMeshBaseContinuation.Normals.ToList();
            else
                allNormMaps = new List<BBVector3>();

            // Same face-normal generation as the position-normal layout, except that vertex rows
            // hold a normal index, not the normal itself.
            if (normCount == 0)
            {
                int numFaces = pOrigin.CLODMeshBaseContinuation.BaseFaces.Length;
                SharedCorner[] arrSCs = new SharedCorner[numEntries];
                for (int x = 0; x < numEntries; x++)
                    arrSCs[x] = new SharedCorner(x);
                // Row stride is position, normal, then one texture index per layer. Example: 2
                // layers give stride 4, so vertex 5's position index is at element 20.
                int arrPNTStride = 2 + numTCDims;
                for (int face = 0; face < numFaces; face++)
                {
                    int bindex = face * 3;
                    int p0 = (int)pInds[bindex];
                    int p1 = (int)pInds[bindex + 1];
                    int p2 = (int)pInds[bindex + 2];

                    // Rows hold position indices, so positions are looked up in the continuation's
                    // array. The normal is the negated cross product of p1-p0 and p1-p2.
                    BBVector3 a = allVerts[arrPNT[p1 * arrPNTStride]] - allVerts[arrPNT[p0 * arrPNTStride]];
                    BBVector3 b = allVerts[arrPNT[p1 * arrPNTStride]] - allVerts[arrPNT[p2 * arrPNTStride]];
                    BBVector3 n = -BBVector3.Cross(a, b);
                    n.Normalize();

                    arrSCs[p0].AddCorner(bindex, n, 0.9f);
                    arrSCs[p1].AddCorner(bindex + 1, n, 0.9f);
                    arrSCs[p2].AddCorner(bindex + 2, n, 0.9f);
                }
                foreach (SharedCorner sc in arrSCs)
                {
                    // The vertex's normal index is pointed at the generated normal appended next.
                    arrPNT[sc.OriginalVBIndex * arrPNTStride + 1] = (uint)allNormMaps.Count;
                    allNormMaps.Add(sc.Normal);

                    SharedCorner friend;
                    // Each friend becomes a new row copied from the original vertex, and the index
                    // slots of its corners are retargeted to that row.
                    for (friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        // The new row's number is read before appending. Position and texture
                        // indices are copied from the original row, and the normal index points at
                        // the friend's generated normal.
                        int index = arrPNT.Count / arrPNTStride;
                        arrPNT.Add(arrPNT[friend.OriginalVBIndex * arrPNTStride]);
                        arrPNT.Add((uint)allNormMaps.Count);
                        allNormMaps.Add(friend.Normal);
                        for (int i = 0; i < numTCDims; i++)
                        {
                            arrPNT.Add(arrPNT[friend.OriginalVBIndex * arrPNTStride + 2 + i]);
                        }
                        numEntries++;
                        foreach (SharedCorner.Corner t in friend.Corners)
                            pInds[t.IBIndex] = (uint)index;
                    }
                }
            }

            U3DBaseFace[] arrBFs = pOrigin.CLODMeshBaseContinuation.BaseFaces;
            uint[] arrShaderIDs = arrBFs.Select(a => a.ShadingID).ToArray();
            List<BBVector3> arrPN = new List<BBVector3>(numEntries);
            List<BBVector3> arrDN = new List<BBVector3>(numEntries);
            // Capacities are only size hints. Each vertex adds the sum of the layer dimensions in
            // doubles.
            List<double> arrUV = new List<double>(numEntries * tcDims.Sum(a => (int)a));
            // One iteration per row. The position and normal use two elements, and
            // AddTexCoordIndexToVertArray_1 advances i past the texture indices, leaving i at the
            // next row.
            for (int i = 0; i < arrPNT.Count; )
            {
                arrPN.Add(allVerts[arrPNT[i]]);
                i++;
                // NormalAt gives a zero normal for out-of-range file normal indices. Generated
                // indices always fall inside allNormMaps.
                arrDN.Add(NormalAt(allNormMaps, arrPNT[i]));
                i++;
                AddTexCoordIndexToVertArray_1(tcDims, numTCDims, arrPNT, arrUV, ref i);
            }
            
            // tcDims is passed along so the factory can split the flat UV list back into per-layer
            // components.
            return pFactory.CreateMeshPNT(arrPN, arrDN, arrUV, tcDims, pInds, arrShaderIDs);

        }
        
        /// <summary>
        /// Like the position-normal-texture builder, but each row also carries a diffuse color
        /// index. Corners are merged by a string key because a numeric key would need more digits.
        /// </summary>
        internal A3DMesh CreateMesh_PositionNormalTextureDiffuseColor(A3DFactory pFactory, List<Shader3D> pShaders)
        {
            U3DBaseMeshDescription meshDescr = pOrigin.CLODMeshBaseContinuation.MeshDescription;
            uint posCount = meshDescr.PositionCount;
            uint normCount = meshDescr.NormalCount;
            uint texCount = meshDescr.TextureCoordCount;
            uint dcCount = meshDescr.DiffuseColorCount;

            if (pOrigin.MeshDescription.ShadingCount == 0)
                return null;

            List<U3DShadingDescription> smass =  pOrigin.MeshDescription.ShadingDescriptions;
            U3DShadingDescription descr = smass.FirstOrDefault(a => a.TextureCoordDimensions.Count > 0) ?? pOrigin.MeshDescription.ShadingDescriptions[0];
            List<uint> tcDims = descr.TextureCoordDimensions;
            int numTCDims = tcDims.Count;

            // With no texture layers this becomes the position-normal-diffuse layout.
            if (numTCDims == 0)
                return CreateMesh_PositionNormalDiffuseColor(pFactory, pShaders);

            uint locIndPointer = 0;
            uint locVertPointer = 0;
            StringBuilder sb = new StringBuilder();
            string key = null;
            // Keys join the indices with colons. Example: position 3, normal 1, diffuse 0 and
            // texture index 2 give "3:1:0:2:". The separators keep 1 then 23 distinct from 12 then
            // 3.
            Dictionary<string, uint> map = new Dictionary<string, uint>();

            List<uint> arrPNTD = new List<uint>();
            // Sized from the continuation's FaceCount, not the block's. IndicesInRange checked the
            // corner count against both.
            uint[] pInds = new uint[pOrigin.CLODMeshBaseContinuation.MeshDescription.FaceCount * 3];

            foreach (U3DBaseFace bf in pOrigin.CLODMeshBaseContinuation.BaseFaces.Where(a => a != null))
            {
                foreach (U3DBaseCornerInfo ci in bf.CornerInfoArr)
                {
                    sb.Append(ci.PositionIndex);
                    sb.Append(':');
                    sb.Append(ci.NormalIndex);
                    sb.Append(':');
                    sb.Append(ci.DiffuseColorIndex);
                    sb.Append(':');
                    for (int i = 0; i < numTCDims; i++)
                    {
                        if (i < ci.TextureCoordIndex.Length)
                            sb.Append(ci.TextureCoordIndex[i]);
                        else
                            sb.Append(0);
                        sb.Append(':');
                    }
                    key = sb.ToString();
                    // Clears the builder so it can be reused for the next corner's key.
                    sb.Length = 0;

                    if (!map.ContainsKey(key))
                    {
                        map[key] = locVertPointer++;
                        arrPNTD.Add(ci.PositionIndex);
                        arrPNTD.Add(ci.NormalIndex);
                        arrPNTD.Add(ci.DiffuseColorIndex);
                        for (int i = 0; i < numTCDims; i++)
                        {
                            if (i < ci.TextureCoordIndex.Length)
                                arrPNTD.Add(ci.TextureCoordIndex[i]);
                            else
                                arrPNTD.Add(0);
                        }
                    }
                    pInds[locIndPointer++] = map[key];
                }
            }

            int numEntries = map.Count;
            map.Clear();

            BBVector3[] allVerts = pOrigin.CLODMeshBaseContinuation.Positions;
            List<BBVector3> allNormMaps = null;
            if (normCount > 0)
                allNormMaps = pOrigin.CLODMeshBaseContinuation.Normals.ToList();
            else
                allNormMaps = new List<BBVector3>();

            if (normCount == 0)
            {
                int numFaces = pOrigin.CLODMeshBaseContinuation.BaseFaces.Length;
                SharedCorner[] arrSCs = new SharedCorner[numEntries];
                for (int x = 0; x < numEntries; x++)
                    arrSCs[x] = new SharedCorner(x);
                // Row stride is position, normal, diffuse, then one texture index per layer.
                int arrPNTDStride = 3 + numTCDims;
                for (int face = 0; face < numFaces; face++)
                {
                    int bindex = face * 3;
                    int p0 = (int)pInds[bindex];
                    int p1 = (int)pInds[bindex + 1];
                    int p2 = (int)pInds[bindex + 2];

                    BBVector3 a = allVerts[arrPNTD[p1 * arrPNTDStride]] - allVerts[arrPNTD[p0 * arrPNTDStride]];
                    BBVector3 b = allVerts[arrPNTD[p1 * arrPNTDStride]] - allVerts[arrPNTD[p2 * arrPNTDStride]];
                    BBVector3 n = -BBVector3.Cross(a, b);
                    n.Normalize();

                    arrSCs[p0].AddCorner(bindex, n, 0.9f);
                    arrSCs[p1].AddCorner(bindex + 1, n, 0.9f);
                    arrSCs[p2].AddCorner(bindex + 2, n, 0.9f);
                }
                foreach (SharedCorner sc in arrSCs)
                {
                    arrPNTD[sc.OriginalVBIndex * arrPNTDStride + 1] = (uint)allNormMaps.Count;
                    allNormMaps.Add(sc.Normal);

                    SharedCorner friend;
                    for (friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int index = arrPNTD.Count / arrPNTDStride;
                        arrPNTD.Add(arrPNTD[friend.OriginalVBIndex * arrPNTDStride]);
                        arrPNTD.Add((uint)allNormMaps.Count);
                        allNormMaps.Add(friend.Normal);
                        // The diffuse index is at offset 2 of the original row, and the texture
                        // indices start at offset 3.
                        arrPNTD.Add(arrPNTD[friend.OriginalVBIndex * arrPNTDStride + 2]);
                        for (int i = 0; i < numTCDims; i++)
                        {
                            arrPNTD.Add(arrPNTD[friend.OriginalVBIndex * arrPNTDStride + 3 + i]);
                        }
                        numEntries++;
                        foreach (SharedCorner.Corner t in friend.Corners)
                            pInds[t.IBIndex] = (uint)index;
                    }
                }
            }
            // Vertex color alpha comes from the first shader's material, so pShaders must hold at
            // least one shader.
            Material3D mat = pShaders[0].Material3D;
            BBColor4[] allDiffuses = pOrigin.CLODMeshBaseContinuation.DiffuseColors;

            U3DBaseFace[] arrBFs = pOrigin.CLODMeshBaseContinuation.BaseFaces;
            uint[] arrShaderIDs = arrBFs.Select(a => a.ShadingID).ToArray();
            List<BBVector3> arrPN = new List<BBVector3>(numEntries);
            List<BBVector3> arrDN = new List<BBVector3>(numEntries);
            List<int> arrPD = new List<int>(numEntries);
            List<double> arrUV = new List<double>(numEntries * tcDims.Sum(a => (int)a));

            int curIndex = 0;

            for (int i = 0; i < arrPNTD.Count; )
            {
                curIndex = (int)arrPNTD[i++];
                arrPN.Add(allVerts[curIndex]);

                curIndex = (int)arrPNTD[i++];
                arrDN.Add(NormalAt(allNormMaps, (uint)curIndex));

                curIndex = (int)arrPNTD[i++];

                // The vertex's diffuse color has its alpha replaced by the material's diffuse
                // alpha and is then packed into an ARGB integer.
                BBColor4 c = allDiffuses[curIndex];
                c.Alpha = mat.Diffuse.Alpha;

                arrPD.Add(c.ToArgb());
                AddTexCoordIndexToVertArray_1(tcDims, numTCDims, arrPNTD, arrUV, ref i);
            }

            // Diffuse colors go to the factory as one ARGB integer per vertex, parallel to the
            // position and normal lists.
            return pFactory.CreateMeshPNTD(arrPN, arrDN, arrUV, tcDims, arrPD, pInds, arrShaderIDs);

        }
        
        /// <summary>
        /// Like the position-normal-texture-diffuse builder, with a specular color index after the
        /// diffuse index in each row and in each key.
        /// </summary>
        internal A3DMesh CreateMesh_PositionNormalTextureDiffuseColorSpecularColor(A3DFactory pFactory, List<Shader3D> pShaders)
        {
            U3DBaseMeshDescription meshDescr = pOrigin.CLODMeshBaseContinuation.MeshDescription;
            uint posCount = meshDescr.PositionCount;
            uint normCount = meshDescr.NormalCount;
            uint texCount = meshDescr.TextureCoordCount;
            uint dcCount = meshDescr.DiffuseColorCount;
            uint scCount = meshDescr.SpecularColorCount;
            dcCount = 0;
            if (pOrigin.MeshDescription.ShadingCount == 0)
                return null;

            List<U3DShadingDescription> smass = pOrigin.MeshDescription.ShadingDescriptions;
            U3DShadingDescription descr = smass.FirstOrDefault(a => a.TextureCoordDimensions.Count > 0) ?? pOrigin.MeshDescription.ShadingDescriptions[0];
            List<uint> tcDims = descr.TextureCoordDimensions;
            int numTCDims = tcDims.Count;

            // With no texture layers this becomes the position-normal-diffuse-specular layout.
            if (numTCDims == 0)
                return CreateMesh_PositionNormalDiffuseColorSpecularColor(pFactory, pShaders);

            uint locIndPointer = 0;
            uint locVertPointer = 0;
            StringBuilder sb = new StringBuilder();
            string key = null;
            Dictionary<string, uint> map = new Dictionary<string, uint>();

            List<uint> arrPNTDS = new List<uint>();
            // Sized from the block's FaceCount. IndicesInRange ensures the base-face corners fit.
            uint[] pInds = new uint[pOrigin.MeshDescription.FaceCount * 3];

            foreach (U3DBaseFace bf in pOrigin.CLODMeshBaseContinuation.BaseFaces)
            {
                foreach (U3DBaseCornerInfo ci in bf.CornerInfoArr)
                {
                    sb.Append(ci.PositionIndex);
                    sb.Append(':');
                    sb.Append(ci.NormalIndex);
                    sb.Append(':');
                    sb.Append(ci.DiffuseColorIndex);
                    sb.Append(':');
                    sb.Append(ci.SpecularColorIndex);
                    sb.Append(':');

                    for (int i = 0; i < numTCDims; i++)
                    {
                        if (i < ci.TextureCoordIndex.Length)
                            sb.Append(ci.TextureCoordIndex[i]);
                        else
                            sb.Append(0);
                        sb.Append(':');
                    }
                    key = sb.ToString();
                    sb.Length = 0;

                    if (!map.ContainsKey(key))
                    {
                        map[key] = locVertPointer++;
                        arrPNTDS.Add(ci.PositionIndex);
                        arrPNTDS.Add(ci.NormalIndex);
                        arrPNTDS.Add(ci.DiffuseColorIndex);
                        arrPNTDS.Add(ci.SpecularColorIndex);
                        for (int i = 0; i < numTCDims; i++)
                        {
                            if (i < ci.TextureCoordIndex.Length)
                                arrPNTDS.Add(ci.TextureCoordIndex[i]);
                            else
                                arrPNTDS.Add(0);
                        }

                    }
                    pInds[locIndPointer++] = map[key];
                }
            }

            int numEntries = map.Count;
            map.Clear();

            BBVector3[] allVerts = pOrigin.CLODMeshBaseContinuation.Positions;
            List<BBVector3> allNormMaps = null;
            if (normCount > 0)
                allNormMaps = pOrigin.CLODMeshBaseContinuation.Normals.ToList();
            else
                allNormMaps = new List<BBVector3>();

            if (normCount == 0)
            {
                int numFaces = pOrigin.CLODMeshBaseContinuation.BaseFaces.Length;
                SharedCorner[] arrSCs = new SharedCorner[numEntries];
                for (int x = 0; x < numEntries; x++)
                    arrSCs[x] = new SharedCorner(x);
                // Row stride is position, normal, diffuse, specular, then texture indices.
                // Example: one layer gives stride 5.
                int arrPNTDStride = 4 + numTCDims;
                for (int face = 0; face < numFaces; face++)
                {
                    int bindex = face * 3;
                    int p0 = (int)pInds[bindex];
                    int p1 = (int)pInds[bindex + 1];
                    int p2 = (int)pInds[bindex + 2];

                    BBVector3 a = allVerts[arrPNTDS[p1 * arrPNTDStride]] - allVerts[arrPNTDS[p0 * arrPNTDStride]];
                    BBVector3 b = allVerts[arrPNTDS[p1 * arrPNTDStride]] - allVerts[arrPNTDS[p2 * arrPNTDStride]];
                    BBVector3 n = -BBVector3.Cross(a, b);
                    n.Normalize();

                    arrSCs[p0].AddCorner(bindex, n, 0.9f);
                    arrSCs[p1].AddCorner(bindex + 1, n, 0.9f);
                    arrSCs[p2].AddCorner(bindex + 2, n, 0.9f);
                }
                foreach (SharedCorner sc in arrSCs)
                {
                    arrPNTDS[sc.OriginalVBIndex * arrPNTDStride + 1] = (uint)allNormMaps.Count;
                    allNormMaps.Add(sc.Normal);

                    SharedCorner friend;
                    for (friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int index = arrPNTDS.Count / arrPNTDStride;
                        arrPNTDS.Add(arrPNTDS[friend.OriginalVBIndex * arrPNTDStride]);
                        arrPNTDS.Add((uint)allNormMaps.Count);
                        allNormMaps.Add(friend.Normal);
                        // Diffuse and specular indices at offsets 2 and 3 are copied to the split
                        // vertex, and the texture indices follow from offset 4.
                        arrPNTDS.Add(arrPNTDS[friend.OriginalVBIndex * arrPNTDStride + 2]);
                        arrPNTDS.Add(arrPNTDS[friend.OriginalVBIndex * arrPNTDStride + 3]);

                        for (int i = 0; i < numTCDims; i++)
                        {
                            arrPNTDS.Add(arrPNTDS[friend.OriginalVBIndex * arrPNTDStride + 4 + i]);
                        }
                        numEntries++;
                        foreach (SharedCorner.Corner t in friend.Corners)
                            pInds[t.IBIndex] = (uint)index;
                    }
                }
            }
            // Both alphas come from the first shader's material: diffuse alpha for diffuse colors
            // and specular alpha for specular colors.
            Material3D mat = pShaders[0].Material3D;
            BBColor4[] allDiffuses = pOrigin.CLODMeshBaseContinuation.DiffuseColors;
            BBColor4[] allSpecular = pOrigin.CLODMeshBaseContinuation.SpecularColors;

            List<BBVector3> arrPN = new List<BBVector3>(numEntries);
            List<BBVector3> arrDN = new List<BBVector3>(numEntries);
            List<int> arrPD = new List<int>(numEntries);
            List<int> arrPS = new List<int>(numEntries);
            List<double> arrUV = new List<double>(numEntries * tcDims.Sum(a => (int)a));

            int curIndex = 0;

            for (int i = 0; i < arrPNTDS.Count; )
            {
                curIndex = (int)arrPNTDS[i++];
                arrPN.Add(allVerts[curIndex]);

                curIndex = (int)arrPNTDS[i++];
                arrDN.Add(NormalAt(allNormMaps, (uint)curIndex));

                curIndex = (int)arrPNTDS[i++];
                BBColor4 c = allDiffuses[curIndex];
                c.Alpha = mat.Diffuse.Alpha;
                arrPD.Add(c.ToArgb());

                // The fourth element of the row selects the specular color, whose alpha is
                // replaced by the material's specular alpha.
                curIndex = (int)arrPNTDS[i++];
                c = allSpecular[curIndex];
                c.Alpha = mat.Specular.Alpha;
                arrPS.Add(c.ToArgb());

                AddTexCoordIndexToVertArray_1(tcDims, numTCDims, arrPNTDS, arrUV, ref i);
            }
            // Shading IDs are taken per base face in the same order the triangles were written.
            return pFactory.CreateMeshPNTDS(arrPN, arrDN, arrUV, tcDims, arrPD, arrPS, pInds, pOrigin.CLODMeshBaseContinuation.BaseFaces.Select(a => a.ShadingID).ToArray());

        }
        /// <summary>
        /// Builds a mesh with positions, normals and diffuse colors. Corners are merged by a
        /// numeric key, and no texture data is used.
        /// </summary>
        internal A3DMesh CreateMesh_PositionNormalDiffuseColor(A3DFactory pFactory, List<Shader3D> pShaders)
        {
            U3DBaseMeshDescription meshDescr = pOrigin.CLODMeshBaseContinuation.MeshDescription;
            uint posCount = meshDescr.PositionCount;
            uint normCount = meshDescr.NormalCount;
            uint texCount = meshDescr.TextureCoordCount;
            uint dcCount = meshDescr.DiffuseColorCount;

            // Returns null for a block without shading descriptions, like the other color
            // builders.
            if (pOrigin.MeshDescription.ShadingCount == 0)
                return null;

            uint locIndPointer = 0;
            uint locVertPointer = 0;
            ulong key = 0;
            Dictionary<ulong, uint> map = new Dictionary<ulong, uint>();

            List<uint> arrPND = new List<uint>();
            uint[] pInds = new uint[pOrigin.MeshDescription.FaceCount * 3];

            // Multiplier for the diffuse digit: the count of distinct normal and position pairs,
            // or posCount when there are no normals.
            ulong secondaryKeyAttribCheckSum = (normCount > 0) ? (normCount * posCount) : posCount;
            foreach (U3DBaseFace bf in pOrigin.CLODMeshBaseContinuation.BaseFaces)
            {
                foreach (U3DBaseCornerInfo ci in bf.CornerInfoArr)
                {
                    // Example with posCount 10 and normCount 4 (multiplier 40): diffuse 2, normal
                    // 1 and position 3 give 80+10+3=93.
                    key  = ci.DiffuseColorIndex * secondaryKeyAttribCheckSum + ci.NormalIndex * posCount + ci.PositionIndex ;

                    if (!map.ContainsKey(key))
                    {
                        map[key] = locVertPointer++;
                        arrPND.Add(ci.PositionIndex);
                        arrPND.Add(ci.NormalIndex);
                        arrPND.Add(ci.DiffuseColorIndex);
                    }
                    pInds[locIndPointer++] = map[key];
                }
            }

            int numEntries = map.Count;
            map.Clear();

            BBVector3[] allVerts = pOrigin.CLODMeshBaseContinuation.Positions;
            List<BBVector3> allNormMaps = null;
            if (normCount > 0) allNormMaps = pOrigin.CLODMeshBaseContinuation.Normals.ToList();
            else allNormMaps = new List<BBVector3>();

            if (normCount == 0)
            {
                int numFaces = pOrigin.CLODMeshBaseContinuation.BaseFaces.Length;
                SharedCorner[] arrSCs = new SharedCorner[numEntries];
                for (int x = 0; x < numEntries; x++)
                    arrSCs[x] = new SharedCorner(x);
                // Row stride is position, normal, diffuse.
                int arrPNDStride = 3;
                for (int face = 0; face < numFaces; face++)
                {
                    int bindex = face * 3;
                    int p0 = (int)pInds[bindex];
                    int p1 = (int)pInds[bindex + 1];
                    int p2 = (int)pInds[bindex + 2];

                    BBVector3 a = allVerts[arrPND[p1 * arrPNDStride]] - allVerts[arrPND[p0 * arrPNDStride]];
                    BBVector3 b = allVerts[arrPND[p1 * arrPNDStride]] - allVerts[arrPND[p2 * arrPNDStride]];
                    BBVector3 n = -BBVector3.Cross(a, b);
                    n.Normalize();

                    arrSCs[p0].AddCorner(bindex, n, 0.9f);
                    arrSCs[p1].AddCorner(bindex + 1, n, 0.9f);
                    arrSCs[p2].AddCorner(bindex + 2, n, 0.9f);
                }
                foreach (SharedCorner sc in arrSCs)
                {
                    arrPND[sc.OriginalVBIndex * arrPNDStride + 1] = (uint)allNormMaps.Count;
                    allNormMaps.Add(sc.Normal);

                    SharedCorner friend;
                    for (friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int index = arrPND.Count / arrPNDStride;
                        arrPND.Add(arrPND[friend.OriginalVBIndex * arrPNDStride]);
                        arrPND.Add((uint)allNormMaps.Count);
                        allNormMaps.Add(friend.Normal);
                        arrPND.Add(arrPND[friend.OriginalVBIndex * arrPNDStride + 2]);
                        numEntries++;
                        foreach (SharedCorner.Corner t in friend.Corners)
                            pInds[t.IBIndex] = (uint)index;
                    }
                }
            }
            Material3D mat = pShaders[0].Material3D;
            BBColor4[] allDiffuses = pOrigin.CLODMeshBaseContinuation.DiffuseColors;

            List<BBVector3> arrPN = new List<BBVector3>(numEntries);
            List<BBVector3> arrDN = new List<BBVector3>(numEntries);
            List<int> arrPD = new List<int>(numEntries);
            int curIndex = 0;

            // Each three-element row becomes one position, one normal and one ARGB diffuse color
            // whose alpha comes from the material.
            for (int i = 0; i < arrPND.Count; )
            {
                curIndex = (int)arrPND[i++];
                arrPN.Add(allVerts[curIndex]);

                curIndex = (int)arrPND[i++];
                arrDN.Add(NormalAt(allNormMaps, (uint)curIndex));

                curIndex = (int)arrPND[i++];
                BBColor4 c = allDiffuses[curIndex];
                c.Alpha = mat.Diffuse.Alpha;
                arrPD.Add(c.ToArgb());
            }
        
            // Passes the lists, the index buffer and one shading ID per face.
            return pFactory.CreateMeshPND(arrPN, arrDN, arrPD, pInds, pOrigin.CLODMeshBaseContinuation.BaseFaces.Select(a => a.ShadingID).ToArray());
        }
        /// <summary>
        /// Builds a mesh with positions, normals, diffuse and specular colors. Corners are merged
        /// by a string key of the four indices.
        /// </summary>
        internal A3DMesh CreateMesh_PositionNormalDiffuseColorSpecularColor(A3DFactory pFactory, List<Shader3D> pShaders)
        {
            U3DBaseMeshDescription meshDescr = pOrigin.CLODMeshBaseContinuation.MeshDescription;
            uint posCount = meshDescr.PositionCount;
            uint normCount = meshDescr.NormalCount;
            uint texCount = meshDescr.TextureCoordCount;
            uint dcCount = meshDescr.DiffuseColorCount;
            uint scCount = meshDescr.SpecularColorCount;
            // Forcing the normal count to zero makes this layout always generate normals from face
            // geometry. The continuation's normals are never read.
            normCount = 0;
            if (pOrigin.MeshDescription.ShadingCount == 0)
                return null;

            uint locIndPointer = 0;
            uint locVertPointer = 0;
            StringBuilder sb = new StringBuilder();
            string key = null;
            Dictionary<string, uint> map = new Dictionary<string, uint>();

            List<uint> arrPNDS = new List<uint>();
            uint[] pInds = new uint[pOrigin.MeshDescription.FaceCount * 3];

            // Each corner is keyed as position:normal:diffuse:specular:, for example "3:1:0:2:".
            foreach (U3DBaseFace bf in pOrigin.CLODMeshBaseContinuation.BaseFaces)
            {
                foreach (U3DBaseCornerInfo ci in bf.CornerInfoArr)
                {
                    sb.Append(ci.PositionIndex);
                    sb.Append(':');
                    sb.Append(ci.NormalIndex);
                    sb.Append(':');
                    sb.Append(ci.DiffuseColorIndex);
                    sb.Append(':');
                    sb.Append(ci.SpecularColorIndex);
                    sb.Append(':');
                    key = sb.ToString();
                    sb.Length = 0;
                    if (!map.ContainsKey(key))
                    {
                        map[key] = locVertPointer++;
                        arrPNDS.Add(ci.PositionIndex);
                        arrPNDS.Add(ci.NormalIndex);
                        arrPNDS.Add(ci.DiffuseColorIndex);
                        arrPNDS.Add(ci.SpecularColorIndex);
                    }
                    pInds[locIndPointer++] = map[key];
                }
            }

            int numEntries = map.Count;
            map.Clear();


            BBVector3[] allVerts = pOrigin.CLODMeshBaseContinuation.Positions;
            List<BBVector3> allNormMaps = null;
            if (normCount > 0)
                allNormMaps = pOrigin.CLODMeshBaseContinuation.Normals.ToList();
            else
                allNormMaps = new List<BBVector3>();

            if (normCount == 0)
            {
                int numFaces = pOrigin.CLODMeshBaseContinuation.BaseFaces.Length;
                SharedCorner[] arrSCs = new SharedCorner[numEntries];
                for (int x = 0; x < numEntries; x++)
                    arrSCs[x] = new SharedCorner(x);
                // Row stride is position, normal, diffuse, specular.
                int arrPDNSStride = 4;
                for (int face = 0; face < numFaces; face++)
                {
                    int bindex = face * 3;
                    int p0 = (int)pInds[bindex];
                    int p1 = (int)pInds[bindex + 1];
                    int p2 = (int)pInds[bindex + 2];

                    BBVector3 a = allVerts[arrPNDS[p1 * arrPDNSStride]] - allVerts[arrPNDS[p0 * arrPDNSStride]];
                    BBVector3 b = allVerts[arrPNDS[p1 * arrPDNSStride]] - allVerts[arrPNDS[p2 * arrPDNSStride]];
                    BBVector3 n = -BBVector3.Cross(a, b);
                    n.Normalize();

                    arrSCs[p0].AddCorner(bindex, n, 0.9f);
                    arrSCs[p1].AddCorner(bindex + 1, n, 0.9f);
                    arrSCs[p2].AddCorner(bindex + 2, n, 0.9f);
                }
                foreach (SharedCorner sc in arrSCs)
                {
                    arrPNDS[sc.OriginalVBIndex * arrPDNSStride + 1] = (uint)allNormMaps.Count;
                    allNormMaps.Add(sc.Normal);

                    SharedCorner friend;
                    for (friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int index = arrPNDS.Count / arrPDNSStride;
                        arrPNDS.Add(arrPNDS[friend.OriginalVBIndex * arrPDNSStride]);
                        arrPNDS.Add((uint)allNormMaps.Count);
                        allNormMaps.Add(friend.Normal);
                        arrPNDS.Add(arrPNDS[friend.OriginalVBIndex * arrPDNSStride + 2]);
                        arrPNDS.Add(arrPNDS[friend.OriginalVBIndex * arrPDNSStride + 3]);


                        numEntries++;
                        foreach (SharedCorner.Corner t in friend.Corners)
                            pInds[t.IBIndex] = (uint)index;
                    }
                }
            }

            Material3D mat = pShaders[0].Material3D;
            BBColor4[] allDiffuses = pOrigin.CLODMeshBaseContinuation.DiffuseColors;
            BBColor4[] allSpecular = pOrigin.CLODMeshBaseContinuation.SpecularColors;

            List<BBVector3> arrPN = new List<BBVector3>(numEntries);
            List<BBVector3> arrDN = new List<BBVector3>(numEntries);
            List<int> arrPD = new List<int>(numEntries);
            List<int> arrPS = new List<int>(numEntries);

            // One iteration per four-element row, with i advanced past each element as it is used.
            for (int i = 0; i < arrPNDS.Count; )
            {
                arrPN.Add(allVerts[arrPNDS[i++]]);
                // Direct indexing works here because every row's normal slot was rewritten to a
                // generated normal in allNormMaps.
                arrDN.Add(allNormMaps[(int)arrPNDS[i++]]);
                BBColor4 c = allDiffuses[arrPNDS[i]];
                c.Alpha = mat.Diffuse.Alpha;
                arrPD.Add(c.ToArgb());

                i++;
                c = allSpecular[arrPNDS[i]];
                c.Alpha = mat.Specular.Alpha;
                arrPS.Add(c.ToArgb());
                i++;
            }

            // Specular colors go to the factory as ARGB integers parallel to the diffuse list.
            return pFactory.CreateMeshPNDS(arrPN, arrDN, arrPD, arrPS, pInds, pOrigin.CLODMeshBaseContinuation.BaseFaces.Select(a => a.ShadingID).ToArray());
        }
            
	}
}
