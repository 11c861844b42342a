/*
 * Converts a U3D continuous-level-of-detail mesh block into an A3DMesh through the given factory,
 * choosing one of six vertex layouts from the attribute counts in the mesh description. Each
 * layout builder walks the current base faces corner by corner and merges corners that share the
 * same combination of attribute indices into one output vertex. It also writes, for every corner,
 * the number of its merged vertex into an index array laid out three entries per face. When the
 * description declares no normals, face normals are computed and grouped per vertex through
 * SharedCorner with a crease threshold; each extra group chained from a vertex gets a duplicated
 * vertex and its corners are redirected to it. Finally the records are expanded into position,
 * normal, colour and texture lists, with colour alpha taken from the first shader's material, and
 * passed with per-face shading IDs to the factory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace DradeZa.PDFGraphics3D.U3D
{
	/// <summary>
	/// Holds one CLOD mesh block; BuildMesh is the entry point and reads the block's description
	/// and current base faces on every call without changing the block's face data.
	/// </summary>
	public class CLODMeshBuilder
	{
		/// <summary>
		/// Source block whose MeshDescription supplies counts and shading descriptions and whose
		/// MeshData supplies faces, positions, normals, colours and texture coordinates.
		/// </summary>
		private U3DBlockCLODMesh m_oCLODMesh;
		/// <summary>
		/// Threshold handed to SharedCorner.AddCorner together with each generated face normal when
		/// normals are computed.
		/// </summary>
		private const float CREASE_ANGLE = 0.86f;

		public CLODMeshBuilder(U3DBlockCLODMesh u3DBlockCLODMesh)
		{
			this.m_oCLODMesh = u3DBlockCLODMesh;
		}

		/// <summary>
		/// Maps the declared attribute counts to a layout: positions are required (none otherwise),
		/// then texture coordinates, diffuse colours and specular colours each add a component.
		/// Specular colours count only when diffuse colours are present; otherwise a message is
		/// reported and the specular data is ignored.
		/// </summary>
		private A3DMesh.MeshType GetMeshType(U3DMeshDescription pBaseMeshDesc)
		{
			// With zero positions nothing can be built, so the none result makes BuildMesh return
			// null.
			if (pBaseMeshDesc.PositionCount > 0)
			{
				if (pBaseMeshDesc.TextureCoordCount > 0)
				{
					if (pBaseMeshDesc.DiffuseColorCount > 0)
					{
						if (pBaseMeshDesc.SpecularColorCount > 0)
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
						// Specular without diffuse has no layout of its own, so the mesh falls
						// back to PNT and the specular indices are dropped.
						if (pBaseMeshDesc.SpecularColorCount > 0)
						{
							PDFUtil.Report.Msg("Specular Color w/o diffuse color");
						}

						return A3DMesh.MeshType.PNT;
					}
				}
				else
				{
					if (pBaseMeshDesc.DiffuseColorCount > 0)
					{
						if (pBaseMeshDesc.SpecularColorCount > 0)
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
						if (pBaseMeshDesc.SpecularColorCount > 0)
						{
							PDFUtil.Report.Msg("Specular Color w/o diffuse color");
						}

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
		/// Returns null for a block with no base continuations, no base faces or no positions;
		/// otherwise it dispatches to the builder for the detected layout. The shader list is only
		/// needed by the coloured layouts, which read the material of its first entry.
		/// </summary>
		internal A3DMesh BuildMesh(A3DFactory pFactory, List<Shader3D> pShaderList)
		{
			if (this.m_oCLODMesh.CLODMeshBaseContinuations.Count == 0)
				return null;

			if (this.m_oCLODMesh.MeshData.BaseFaces.Length == 0)
				return null;

			// The default branch sits first but still only catches values not listed below, which
			// here means the plain PN layout.
			switch (this.GetMeshType(this.m_oCLODMesh.MeshDescription))
			{
				case A3DMesh.MeshType.none:
					return null;
				default:
					return this.BuildMeshPN(pFactory);
				case A3DMesh.MeshType.PNT:
					return this.BuildMeshPNT(pFactory);
				case A3DMesh.MeshType.PNTD:
					return this.BuildMeshPNTD(pFactory, pShaderList);
				case A3DMesh.MeshType.PNTDS:
					return this.BuildMeshPNTDS(pFactory, pShaderList);
				case A3DMesh.MeshType.PND:
					return this.BuildMeshPND(pFactory, pShaderList);
				case A3DMesh.MeshType.PNDS:
					return this.BuildMeshPNDS(pFactory, pShaderList);
			}
		}

		/// <summary>
		/// Builds a layout of positions and normals only. Unique position/normal pairs become
		/// vertices in vbList, stored two entries per vertex (position, then normal), so vertex k
		/// lives at vbList[2k] and vbList[2k+1].
		/// </summary>
		internal A3DMesh BuildMeshPN(A3DFactory pFactory)
		{
			U3DMeshDescription meshDescription = this.m_oCLODMesh.MeshDescription;
			uint positionCount = meshDescription.PositionCount;
			uint normalCount = meshDescription.NormalCount;
			uint ibIndex = 0;
			uint nextVertex = 0;
			ulong key = 0;
			// Maps a combined corner key to the output vertex number, so repeated corners reuse a
			// vertex instead of adding a new one.
			Dictionary<ulong, uint> d = new Dictionary<ulong, uint>();
			var vbList = new List<BBVector3>();
			// Index buffer of three entries per face, sized from the described face count rather
			// than from the faces actually enumerated.
			uint[] ibArr = new uint[(int)this.m_oCLODMesh.MeshDescription.FaceCount * 3];
			int faceCount = 0;
			foreach (var face in m_oCLODMesh.MeshData.CurrentBaseFaces)
			{
				faceCount++;
				foreach (var pCI in face.CornerInfoArr)
				{
					// Packs the two indices into one number: with positionCount 100, normal 3 and
					// position 7 the key is 3 * 100 + 7 = 307. The cast to ulong comes before the
					// multiply so the product is computed in 64 bits.
					key = ((ulong)pCI.NormalIndex * positionCount) + pCI.PositionIndex;

					if (!d.ContainsKey(key))
					{
						d[key] = nextVertex++;
						vbList.Add(m_oCLODMesh.MeshData.Positions[(int)pCI.PositionIndex]);
						// A normal index outside the normal array stores a zero vector instead of
						// reading past the array.
						if (pCI.NormalIndex < m_oCLODMesh.MeshData.Normals.Length)
						{
							vbList.Add(m_oCLODMesh.MeshData.Normals[(int)pCI.NormalIndex]);
						}
						else
							vbList.Add(BBVector3.Zero);
					}

					// Add this to the IB and keep track number of the IB's.
					ibArr[ibIndex++] = d[key];
				}
			}

			// Number of merged vertices before any duplicates are added for computed normals; it
			// sizes the SharedCorner array.
			int numVert = d.Count;
			d.Clear();

			// Only a mesh that declares no normals gets computed normals; otherwise the stored
			// normals are used as they are.
			bool doFlat = (normalCount == 0);

			if (doFlat)
			{
				// One SharedCorner per merged vertex, created with that vertex's own index so
				// later duplicates can copy its position.
				SharedCorner[] sharedCornerArr = new SharedCorner[numVert];
				for (int index = 0; index < numVert; ++index)
					sharedCornerArr[index] = new SharedCorner(index);
				for (int faceIndex = 0; faceIndex < faceCount; ++faceIndex)
				{
					int offset = faceIndex * 3;
					int vbInd0 = (int)ibArr[offset];
					int vbInd1 = (int)ibArr[offset + 1];
					int vbInd2 = (int)ibArr[offset + 2];
					// Computing -(u x v) with u = p1 - p0 and v = p1 - p2 equals (p1 - p0) x (p2 -
					// p0), the normal of the triangle taken in corner order p0, p1, p2.
					BBVector3 u = vbList[vbInd1 * 2] - vbList[vbInd0 * 2];
					BBVector3 v = vbList[vbInd1 * 2] - vbList[vbInd2 * 2];
					BBVector3 newNormal = -BBVector3.Cross(u, v);
					newNormal.Normalize();
					// Each corner is registered by its position in ibArr (face * 3 + corner), so a
					// group of corners can later be redirected by rewriting those ibArr slots.
					sharedCornerArr[vbInd0].AddCorner(offset, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd1].AddCorner(offset + 1, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd2].AddCorner(offset + 2, newNormal, CREASE_ANGLE);
				}
				// Runs after every face has been added, because a vertex's groups are complete
				// only once all faces touching it are known.
				foreach (SharedCorner friends in sharedCornerArr)
				{
					// Writes the first group's normal into the original vertex's normal slot,
					// replacing the zero or stored value placed there in the first pass.
					vbList[friends.OriginalVBIndex * 2 + 1] = friends.Normal;
					for (SharedCorner pFriend = friends.GetSharedcornerFriend(); pFriend != null; pFriend = pFriend.GetSharedcornerFriend())
					{
						// Taken before the two Add calls, so it is the number the new duplicate
						// vertex will get; for example with 10 vertices stored (20 entries) the
						// duplicate becomes vertex 10.
						int count = vbList.Count / 2;
						vbList.Add(vbList[pFriend.OriginalVBIndex * 2]);
						vbList.Add(pFriend.Normal);
						++numVert;
						foreach (var corner in pFriend.Corners)
						{
							// Points every corner of this group at the duplicate, so faces on
							// different sides of a crease stop sharing one normal.
							ibArr[corner.IBIndex] = (uint)count;
						}
					}
				}
			}

			// One shading ID per current base face, in the same order as the faces went into the
			// index buffer.
			uint[] shadings = m_oCLODMesh.MeshData.CurrentBaseFaces.Select(x => x.ShadingID).ToArray();

			return pFactory.CreateMeshPN(vbList, ibArr, shadings);
		}

		/// <summary>
		/// Appends the texture coordinates of one vertex record: for each of the tDimsCount layers
		/// it reads one texture-coordinate index at position i and advances i, then adds 1 to 4
		/// components (U, V, S, T) as that layer's dimension asks. A dimension outside 1 to 4
		/// consumes the index but adds nothing. Because i is passed by ref, the caller's cursor
		/// ends at the next record.
		/// </summary>
		private void AddTextureCoord(List<uint> tDims, int tDimsCount, List<uint> vbListIndexes, List<double> pCoordList, ref int i)
		{
			for (int j = 0; j < tDimsCount; j++)
			{
				// Each index in vbListIndexes points into MeshData.TextureCoords; the record
				// layout puts one such index per layer at the end of the record.
				var pCoord = m_oCLODMesh.MeshData.TextureCoords[(int)vbListIndexes[i++]];
				switch (tDims[j])
				{
					case 1:
						pCoordList.Add((float)pCoord.U);
						break;
					case 2:
						pCoordList.Add((float)pCoord.U);
						pCoordList.Add((float)pCoord.V);
						break;
					case 3:
						pCoordList.Add((float)pCoord.U);
						pCoordList.Add((float)pCoord.V);
						pCoordList.Add((float)pCoord.S);
						break;
					case 4:
						pCoordList.Add((float)pCoord.U);
						pCoordList.Add((float)pCoord.V);
						pCoordList.Add((float)pCoord.S);
						pCoordList.Add((float)pCoord.T);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Builds positions, normals and texture coordinates. Returns null when the description has
		/// no shading entries and falls back to BuildMeshPN when the chosen shading entry has no
		/// texture layers. Records in newIBList are position index, normal index, then one texture
		/// index per layer.
		/// </summary>
		internal A3DMesh BuildMeshPNT(A3DFactory pFactory)
		{
			U3DMeshDescription meshDescription = this.m_oCLODMesh.MeshDescription;
			uint positionCount = meshDescription.PositionCount;
			uint normalCount = meshDescription.NormalCount;
			uint textureCoordCount = meshDescription.TextureCoordCount;
			if (m_oCLODMesh.MeshDescription.ShadingCount == 0)
				return null;

			// Uses the first shading description that has texture layers, else the first one; its
			// layer dimensions define the texture part of every vertex.
			U3DShadingDescription pShadingDesc = m_oCLODMesh.MeshDescription.ShadingDescriptions.FirstOrDefault(desc => desc.TextureCoordDimensions.Count > 0);
			if (pShadingDesc == null)
				pShadingDesc = m_oCLODMesh.MeshDescription.ShadingDescriptions[0];

			var textCoordDims = pShadingDesc.TextureCoordDimensions;
			int textCoordDimCount = textCoordDims.Count;

			// should not come here if texture co ord is not present
			if (textCoordDimCount == 0)
				return BuildMeshPN(pFactory);

			uint ibIndex = 0;
			uint nextVertex = 0;
			ulong key = 0;
			Dictionary<ulong, uint> d = new Dictionary<ulong, uint>();
			// Each unique vertex is stored as a record of attribute indices rather than attribute
			// values; the values are looked up only in the final expansion loop.
			var newIBList = new List<uint>(); // this list does as a vb now, so we don't have to duplicate vertical data while the faces form.
			uint[] newIBs = new uint[(int)this.m_oCLODMesh.MeshDescription.FaceCount * 3];
			// Size of the position/normal part of the key: normalCount * positionCount when
			// normals exist, else positionCount.
			ulong baseStride = normalCount > 0 ? (ulong)normalCount * (ulong)positionCount : (ulong)positionCount;
			ulong stride = 0;
			foreach (var face in m_oCLODMesh.MeshData.CurrentBaseFaces)
			{
				foreach (var info in face.CornerInfoArr)
				{
					stride = baseStride;
					// Builds the key as normal * positionCount + position, then adds each layer's
					// texture index times a stride grown by textureCoordCount per layer. With
					// positionCount 10, normalCount 4, textureCoordCount 5 and one layer of index
					// 2: baseStride 40, stride 200, key = n * 10 + p + 400.
					key = ((ulong)info.NormalIndex * positionCount) + info.PositionIndex;
					for (int j = 0; j < textCoordDimCount; j++)
					{
						stride *= textureCoordCount;
						// With no texture indices on the corner, no texture term is added and the
						// record below stores index 0 for each layer.
						if (info.TextureCoordIndex.Length > 0)
						{
							key += info.TextureCoordIndex[j] * stride;
						}
					}

					// Only the first corner with a given key adds a record; later corners with
					// that key reuse its vertex number through d.
					if (!d.ContainsKey(key))
					{
						d[key] = nextVertex++;
						newIBList.Add(info.PositionIndex);
						newIBList.Add(info.NormalIndex);
						for (int j = 0; j < textCoordDimCount; j++)
						{
							if (info.TextureCoordIndex.Length > 0)
							{
								newIBList.Add(info.TextureCoordIndex[j]);
							}
							else
							{
								newIBList.Add(0);
							}
						}
					}

					// Add this to the IB and keep track number of the IB's.
					newIBs[ibIndex++] = d[key];
				}
			}

			// Count of records before duplicates for computed normals are appended.
			int numVert = d.Count;
			d.Clear();

			BBVector3[] positions = m_oCLODMesh.MeshData.Positions;
			// With stored normals the list starts as a copy of them, so record normal indices
			// point straight into it; without them it starts empty and is filled from the computed
			// groups.
			var normals = (normalCount > 0) ? m_oCLODMesh.MeshData.Normals.ToList() : new List<BBVector3>();

			bool doFlat = (normalCount == 0);

			if (doFlat)
			{
				// Number of faces actually written into newIBs, taken from the corners processed.
				int numFaceVBI = (int)ibIndex / 3;

				SharedCorner[] sharedCornerArr = new SharedCorner[numVert];
				for (int index = 0; index < numVert; ++index)
					sharedCornerArr[index] = new SharedCorner(index);

				// Width of one record: position, normal, then one entry per texture layer, so
				// record k starts at newIBList[k * texStride].
				int texStride = 2 + textCoordDimCount;

				// Process faces in "new" forms, i.e., originals + texture coords.
				for (int i = 0; i < numFaceVBI; ++i)
				{
					int offsetFaceVBIs = i * 3;

					int vbInd0 = (int)newIBs[offsetFaceVBIs];
					int vbInd1 = (int)newIBs[offsetFaceVBIs + 1];
					int vbInd2 = (int)newIBs[offsetFaceVBIs + 2];

					// Get position data.
					BBVector3 pos0 = positions[(int)newIBList[vbInd0 * texStride]];
					// The position index is the first entry of each record, so these reads fetch
					// the three corner positions of the face.
					BBVector3 pos1 = positions[(int)newIBList[vbInd1 * texStride]];
					BBVector3 pos2 = positions[(int)newIBList[vbInd2 * texStride]];

					BBVector3 u = pos1 - pos0;
					BBVector3 v = pos1 - pos2;

					// Same orientation rule as in BuildMeshPN: the result equals (pos1 - pos0) x
					// (pos2 - pos0).
					BBVector3 newNormal = -BBVector3.Cross(u, v);
					newNormal.Normalize();

					sharedCornerArr[vbInd0].AddCorner(offsetFaceVBIs, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd1].AddCorner(offsetFaceVBIs + 1, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd2].AddCorner(offsetFaceVBIs + 2, newNormal, CREASE_ANGLE);
				}

				// Add these copied vertices to the VB list.
				foreach (var friends in sharedCornerArr)
				{
					// The group's normal is appended to normals and the record's normal slot is
					// set to its new index, since there is no stored normal to point at.
					newIBList[friends.OriginalVBIndex * texStride + 1] = (uint)normals.Count;
					normals.Add(friends.Normal);

					for (var expCorner = friends.GetSharedcornerFriend(); expCorner != null; expCorner = expCorner.GetSharedcornerFriend())
					{
						// Record count before the append, hence the vertex number of the duplicate
						// record built below.
						int offsetFaceVBIs = newIBList.Count / texStride;
						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride]);
						newIBList.Add((uint)normals.Count);
						normals.Add(expCorner.Normal);
						// The duplicate copies the texture indices of the original record, so only
						// its normal differs.
						for (int k = 0; k < textCoordDimCount; ++k)
						{
							newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 2 + k]);
						}
						++numVert;

						foreach (var corner in expCorner.Corners)
						{
							newIBs[corner.IBIndex] = (uint)offsetFaceVBIs;
						}
					}
				}
			}

			// Shading IDs in face order, matching the triples in newIBs.
			uint[] shadings = m_oCLODMesh.MeshData.CurrentBaseFaces.Select(x => x.ShadingID).ToArray();

			var vbPositions = new List<BBVector3>(numVert);
			var vbNormals = new List<BBVector3>(numVert);
			// Capacity is the vertex count times the sum of all layer dimensions, e.g. 10 vertices
			// with layers of 2 and 3 reserve 50 values.
			var vbTextureCoords = new List<double>(numVert * textCoordDims.Sum(x => (int)x));
			// buildOutputVB: outputtting extend vertex buffer
			{
				// The cursor moves by whole records: two steps here for position and normal, then
				// one per layer inside AddTextureCoord, so it never increments in the loop header.
				for (int i = 0; i < newIBList.Count; )
				{
					vbPositions.Add(positions[newIBList[i]]);
					i++;
					vbNormals.Add(normals[(int)newIBList[i]]);
					i++;
					AddTextureCoord(textCoordDims, textCoordDimCount, newIBList, vbTextureCoords, ref i);
				}
			}
			// newIBs holds vertex numbers that match the order of the expanded lists, because each
			// record produces exactly one entry in each list.
			return pFactory.CreateMeshPNT(vbPositions, vbNormals, vbTextureCoords, textCoordDims, newIBs, shadings);
		}

		/// <summary>
		/// Builds positions, normals, texture coordinates and diffuse colours. Falls back to
		/// BuildMeshPND when the chosen shading entry has no texture layers and returns null when
		/// there are no shading entries. Records are position, normal, diffuse, then one texture
		/// index per layer.
		/// </summary>
		internal A3DMesh BuildMeshPNTD(A3DFactory pFactory, List<Shader3D> pShaderList)
		{
			U3DMeshDescription meshDescription = this.m_oCLODMesh.MeshDescription;
			uint positionCount = meshDescription.PositionCount;
			uint normalCount = meshDescription.NormalCount;
			uint textureCoordCount = meshDescription.TextureCoordCount;
			uint diffuseColorCount = meshDescription.DiffuseColorCount;
			if (m_oCLODMesh.MeshDescription.ShadingCount == 0)
				return null;

			U3DShadingDescription pShadingDesc = m_oCLODMesh.MeshDescription.ShadingDescriptions.FirstOrDefault(desc => desc.TextureCoordDimensions.Count > 0);
			if (pShadingDesc == null)
				pShadingDesc = m_oCLODMesh.MeshDescription.ShadingDescriptions[0];

			var textCoordDims = pShadingDesc.TextureCoordDimensions;
			int textCoordDimCount = textCoordDims.Count;

			// should not come here if texture co ord is not present
			if (textCoordDimCount == 0)
				return BuildMeshPND(pFactory, pShaderList);

			uint ibIndex = 0;
			uint nextVertex = 0;
			// String keys list each index followed by a colon: position 7, normal 3, diffuse 2 and
			// one layer of index 5 give "7:3:2:5:". The separators keep, for example, indices 1
			// and 23 apart from 12 and 3.
			StringBuilder buf = new StringBuilder();
			string key = null;
			Dictionary<string, uint> d = new Dictionary<string, uint>();
			var newIBList = new List<uint>(); // this list does as a vb now, so we don't have to duplicate vertical data while the faces form.
			uint[] newIBs = new uint[(int)this.m_oCLODMesh.MeshDescription.FaceCount * 3];
			foreach (var face in m_oCLODMesh.MeshData.CurrentBaseFaces)
			{
				foreach (var info in face.CornerInfoArr)
				{
					// since the sizes of positions(normals) arrays may differ, we need 
					// separate indexes for them. 
					buf.Append(info.PositionIndex);
					buf.Append(":");
					buf.Append(info.NormalIndex);
					buf.Append(":");
					buf.Append(info.DiffuseColorIndex);
					buf.Append(":");
					for (int j = 0; j < textCoordDimCount; j++)
					{
						if (info.TextureCoordIndex.Length > 0)
						{
							buf.Append(info.TextureCoordIndex[j]);
						}
						else
						{
							buf.Append(0);
						}
						buf.Append(":");
					}
					// The builder is emptied right after each key is taken, so it can be reused
					// for the next corner.
					key = buf.ToString();
					buf.Length = 0;
					if (!d.ContainsKey(key))
					{
						d[key] = nextVertex++;
						// buildBaseVB: building the vertex buffer
						newIBList.Add(info.PositionIndex);
						// Record order must match the expansion loop below: position, normal,
						// diffuse, then texture layers.
						newIBList.Add(info.NormalIndex);
						newIBList.Add(info.DiffuseColorIndex);
						for (int j = 0; j < textCoordDimCount; j++)
						{
							if (info.TextureCoordIndex.Length > 0)
							{
								newIBList.Add(info.TextureCoordIndex[j]);
							}
							else
							{
								newIBList.Add(0);
							}
						}
					}

					// Add this to the IB and keep track number of the IB's.
					newIBs[ibIndex++] = d[key];
				}
			}

			int numVert = d.Count;
			d.Clear();

			BBVector3[] positions = m_oCLODMesh.MeshData.Positions;
			var normals = (normalCount > 0) ? m_oCLODMesh.MeshData.Normals.ToList() : new List<BBVector3>();

			bool doFlat = (normalCount == 0);

			if (doFlat)
			{
				int numFaceVBI = (int)ibIndex / 3;

				SharedCorner[] sharedCornerArr = new SharedCorner[numVert];
				for (int index = 0; index < numVert; ++index)
					sharedCornerArr[index] = new SharedCorner(index);

				// Three fixed slots (position, normal, diffuse) come before the texture layers in
				// each record.
				int texStride = 3 + textCoordDimCount;

				// Process faces in "new" forms, i.e., originals + texture coords.
				for (int i = 0; i < numFaceVBI; ++i)
				{
					int offsetFaceVBIs = i * 3;

					int vbInd0 = (int)newIBs[offsetFaceVBIs];
					int vbInd1 = (int)newIBs[offsetFaceVBIs + 1];
					int vbInd2 = (int)newIBs[offsetFaceVBIs + 2];

					// Get position data.
					BBVector3 pos0 = positions[(int)newIBList[vbInd0 * texStride]];
					BBVector3 pos1 = positions[(int)newIBList[vbInd1 * texStride]];
					BBVector3 pos2 = positions[(int)newIBList[vbInd2 * texStride]];

					BBVector3 u = pos1 - pos0;
					BBVector3 v = pos1 - pos2;

					BBVector3 newNormal = -BBVector3.Cross(u, v);
					newNormal.Normalize();

					sharedCornerArr[vbInd0].AddCorner(offsetFaceVBIs, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd1].AddCorner(offsetFaceVBIs + 1, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd2].AddCorner(offsetFaceVBIs + 2, newNormal, CREASE_ANGLE);
				}

				// Add these copied vertices to the VB list.
				foreach (var friends in sharedCornerArr)
				{
					// Slot 1 of a record is always its normal index; the group's computed normal
					// is appended and referenced there.
					newIBList[friends.OriginalVBIndex * texStride + 1] = (uint)normals.Count;
					normals.Add(friends.Normal);

					for (var expCorner = friends.GetSharedcornerFriend(); expCorner != null; expCorner = expCorner.GetSharedcornerFriend())
					{
						int offsetFaceVBIs = newIBList.Count / texStride;

						// A duplicate keeps the original's position (slot 0), diffuse index (slot
						// 2) and texture indices (slots 3 and up), and gets only a new normal.
						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 0]);
						newIBList.Add((uint)normals.Count);
						normals.Add(expCorner.Normal);

						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 2]);

						for (int k = 0; k < textCoordDimCount; ++k)
						{
							newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 3 + k]);
						}


						++numVert;

						foreach (var corner in expCorner.Corners)
						{
							newIBs[corner.IBIndex] = (uint)offsetFaceVBIs;
						}
					}
				}
			}

			// Requires at least one shader; its current material supplies the alpha for every
			// diffuse colour.
			var material = pShaderList[0].GetCurrentMaterial();
			var diffuseColors = m_oCLODMesh.MeshData.DiffuseColors;
			var vbPositions = new List<BBVector3>(numVert);
			var vbNormals = new List<BBVector3>(numVert);
			var vbTextureCoords = new List<double>(numVert * textCoordDims.Sum(x => (int)x));
			var vbColors = new List<int>(numVert);

			uint[] shadings = m_oCLODMesh.MeshData.CurrentBaseFaces.Select(x => x.ShadingID).ToArray();

			{
				for (int i = 0; i < newIBList.Count; )
				{
					vbPositions.Add(positions[newIBList[i]]);
					i++;
					vbNormals.Add(normals[(int)newIBList[i]]);
					i++;
					// Only the colour channels come from the mesh data; the alpha is replaced by
					// the material's diffuse alpha before it is packed with ToArgb.
					var col = diffuseColors[newIBList[i]];
					col.Alpha = material.Diffuse.Alpha;
					vbColors.Add(col.ToArgb());
					i++;
					AddTextureCoord(textCoordDims, textCoordDimCount, newIBList, vbTextureCoords, ref i);
				}
			}
			// Colours are handed over as packed ARGB integers, one per vertex, in the same order
			// as positions.
			return pFactory.CreateMeshPNTD(vbPositions, vbNormals, vbTextureCoords, textCoordDims, vbColors, newIBs, shadings);
		}

		/// <summary>
		/// Builds positions, normals, texture coordinates, diffuse and specular colours. Falls back
		/// to BuildMeshPNDS when the chosen shading entry has no texture layers and returns null
		/// when there are no shading entries. Records are position, normal, diffuse, specular, then
		/// one texture index per layer.
		/// </summary>
		internal A3DMesh BuildMeshPNTDS(A3DFactory pFactory, List<Shader3D> pShaderList)
		{
			U3DMeshDescription meshDescription = this.m_oCLODMesh.MeshDescription;
			uint positionCount = meshDescription.PositionCount;
			uint normalCount = meshDescription.NormalCount;
			uint textureCoordCount = meshDescription.TextureCoordCount;
			uint diffuseColorCount = meshDescription.DiffuseColorCount;
			uint specularColorCount = meshDescription.SpecularColorCount;

			if (m_oCLODMesh.MeshDescription.ShadingCount == 0)
				return null;

			U3DShadingDescription pShadingDesc = m_oCLODMesh.MeshDescription.ShadingDescriptions.FirstOrDefault(desc => desc.TextureCoordDimensions.Count > 0);
			if (pShadingDesc == null)
				pShadingDesc = m_oCLODMesh.MeshDescription.ShadingDescriptions[0];

			var textCoordDims = pShadingDesc.TextureCoordDimensions;
			int textCoordDimCount = textCoordDims.Count;
			// should not come here if texture co ord is not present
			if (textCoordDimCount == 0)
				return BuildMeshPNDS(pFactory, pShaderList);

			uint ibIndex = 0;
			uint nextVertex = 0;
			StringBuilder buf = new StringBuilder();
			string key = null;
			Dictionary<string, uint> d = new Dictionary<string, uint>();
			var newIBList = new List<uint>(); // this list does as a vb now, so we don't have to duplicate vertical data while the faces form.
			uint[] newIBs = new uint[(int)this.m_oCLODMesh.MeshDescription.FaceCount * 3];
			foreach (var face in m_oCLODMesh.MeshData.CurrentBaseFaces)
			{
				foreach (var info in face.CornerInfoArr)
				{
					// since the sizes of positions(normals) arrays may differ, we need 
					// separate indexes for them. 
					buf.Append(info.PositionIndex);
					buf.Append(":");
					buf.Append(info.NormalIndex);
					buf.Append(":");
					buf.Append(info.DiffuseColorIndex);
					buf.Append(":");
					// The specular index is part of the key, so corners that differ only in
					// specular colour become separate vertices.
					buf.Append(info.SpecularColorIndex);
					buf.Append(":");
					for (int j = 0; j < textCoordDimCount; j++)
					{
						if (info.TextureCoordIndex.Length > 0)
						{
							buf.Append(info.TextureCoordIndex[j]);
						}
						else
						{
							buf.Append(0);
						}
						buf.Append(":");
					}
					key = buf.ToString();
					buf.Length = 0;
					if (!d.ContainsKey(key))
					{
						d[key] = nextVertex++;
						// buildBaseVB: building the vertex buffer
						newIBList.Add(info.PositionIndex);
						newIBList.Add(info.NormalIndex);
						newIBList.Add(info.DiffuseColorIndex);
						newIBList.Add(info.SpecularColorIndex);
						for (int j = 0; j < textCoordDimCount; j++)
						{
							if (info.TextureCoordIndex.Length > 0)
							{
								newIBList.Add(info.TextureCoordIndex[j]);
							}
							else
							{
								newIBList.Add(0);
							}
						}
					}

					// Add this to the IB and keep track number of the IB's.
					newIBs[ibIndex++] = d[key];
				}
			}

			int numVert = d.Count;
			d.Clear();

			BBVector3[] positions = m_oCLODMesh.MeshData.Positions;
			var normals = (normalCount > 0) ? m_oCLODMesh.MeshData.Normals.ToList() : new List<BBVector3>();

			bool doFlat = (normalCount == 0);

			if (doFlat)
			{
				int numFaceVBI = (int)ibIndex / 3;

				SharedCorner[] sharedCornerArr = new SharedCorner[numVert];
				for (int index = 0; index < numVert; ++index)
					sharedCornerArr[index] = new SharedCorner(index);

				// Four fixed slots (position, normal, diffuse, specular) come before the texture
				// layers.
				int texStride = 4 + textCoordDimCount;

				// Process faces in "new" forms, i.e., originals + texture coords.
				for (int i = 0; i < numFaceVBI; ++i)
				{
					int offsetFaceVBIs = i * 3;

					int vbInd0 = (int)newIBs[offsetFaceVBIs];
					int vbInd1 = (int)newIBs[offsetFaceVBIs + 1];
					int vbInd2 = (int)newIBs[offsetFaceVBIs + 2];

					// Get position data.
					BBVector3 pos0 = positions[(int)newIBList[vbInd0 * texStride]];
					BBVector3 pos1 = positions[(int)newIBList[vbInd1 * texStride]];
					BBVector3 pos2 = positions[(int)newIBList[vbInd2 * texStride]];

					BBVector3 u = pos1 - pos0;
					BBVector3 v = pos1 - pos2;

					BBVector3 newNormal = -BBVector3.Cross(u, v);
					newNormal.Normalize();

					sharedCornerArr[vbInd0].AddCorner(offsetFaceVBIs, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd1].AddCorner(offsetFaceVBIs + 1, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd2].AddCorner(offsetFaceVBIs + 2, newNormal, CREASE_ANGLE);
				}

				// Add these copied vertices to the VB list.
				foreach (var friends in sharedCornerArr)
				{
					newIBList[friends.OriginalVBIndex * texStride + 1] = (uint)normals.Count;
					normals.Add(friends.Normal);

					for (var expCorner = friends.GetSharedcornerFriend(); expCorner != null; expCorner = expCorner.GetSharedcornerFriend())
					{
						int offsetFaceVBIs = newIBList.Count / texStride;

						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride]);
						newIBList.Add((uint)normals.Count);
						normals.Add(expCorner.Normal);

						// Slots 2 and 3 copy the original's diffuse and specular indices; slots 4
						// and up copy its texture indices.
						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 2]);
						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 3]);
						for (int k = 0; k < textCoordDimCount; ++k)
						{
							newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 4 + k]);
						}
						++numVert;

						foreach (var corner in expCorner.Corners)
						{
							newIBs[corner.IBIndex] = (uint)offsetFaceVBIs;
						}
					}
				}
			}

			// Requires at least one shader; the material gives the diffuse alpha for vbColors and
			// the specular alpha for vbSpecColors.
			var material = pShaderList[0].GetCurrentMaterial();
			var diffuseColors = m_oCLODMesh.MeshData.DiffuseColors;
			var specularColors = m_oCLODMesh.MeshData.SpecularColors;

			var vbPositions = new List<BBVector3>(numVert);
			var vbNormals = new List<BBVector3>(numVert);
			var vbTextureCoords = new List<double>(numVert * textCoordDims.Sum(x => (int)x));
			var vbColors = new List<int>(numVert);
			var vbSpecColors = new List<int>(numVert);

			uint[] shadings = m_oCLODMesh.MeshData.CurrentBaseFaces.Select(x => x.ShadingID).ToArray();

			{
				for (int i = 0; i < newIBList.Count; )
				{
					vbPositions.Add(positions[newIBList[i]]);
					i++;
					vbNormals.Add(normals[(int)newIBList[i]]);
					i++;
					var col1 = diffuseColors[newIBList[i]];
					col1.Alpha = material.Diffuse.Alpha;
					vbColors.Add(col1.ToArgb());
					i++;
					// Slot 3 of the record indexes the specular colours; its alpha is replaced by
					// the material's specular alpha.
					var col2 = specularColors[newIBList[i]];
					col2.Alpha = material.Specular.Alpha;
					vbSpecColors.Add(col2.ToArgb());
					i++;
					AddTextureCoord(textCoordDims, textCoordDimCount, newIBList, vbTextureCoords, ref i);
				}
			}
			return pFactory.CreateMeshPNTDS(vbPositions, vbNormals, vbTextureCoords, textCoordDims, vbColors, vbSpecColors, newIBs, shadings);
		}

		/// <summary>
		/// Builds positions, normals and diffuse colours, with three-slot records: position,
		/// normal, diffuse. Returns null when the description has no shading entries; the shading
		/// descriptions themselves are not read here.
		/// </summary>
		internal A3DMesh BuildMeshPND(A3DFactory pFactory, List<Shader3D> pShaderList)
		{
			U3DMeshDescription meshDescription = this.m_oCLODMesh.MeshDescription;
			uint positionCount = meshDescription.PositionCount;
			uint normalCount = meshDescription.NormalCount;
			uint diffuseColorCount = meshDescription.DiffuseColorCount;
			if (m_oCLODMesh.MeshDescription.ShadingCount == 0)
				return null;

			uint ibIndex = 0;
			uint nextVertex = 0;
			ulong key = 0;
			Dictionary<ulong, uint> d = new Dictionary<ulong, uint>();
			var newIBList = new List<uint>(); // this list does as a vb now, so we don't have to duplicate vertical data while the faces form.
			uint[] newIBs = new uint[(int)this.m_oCLODMesh.MeshDescription.FaceCount * 3];
			// Size of the position/normal part of the key, so the diffuse index moves the key past
			// every position/normal combination.
			ulong colorStride = normalCount > 0 ? normalCount * (ulong)positionCount : (ulong)positionCount;
			foreach (var face in m_oCLODMesh.MeshData.CurrentBaseFaces)
			{
				foreach (var info in face.CornerInfoArr)
				{
					// With positionCount 10 and normalCount 4, colorStride is 40; diffuse 2,
					// normal 3 and position 7 give 2 * 40 + 3 * 10 + 7 = 117.
					key = (info.DiffuseColorIndex * colorStride) + (info.NormalIndex * positionCount) + info.PositionIndex;

					if (!d.ContainsKey(key))
					{
						d[key] = nextVertex++;
						newIBList.Add(info.PositionIndex);
						newIBList.Add(info.NormalIndex);
						newIBList.Add(info.DiffuseColorIndex);
					}

					// Add this to the IB and keep track number of the IB's.
					newIBs[ibIndex++] = d[key];
				}
			}

			int numVert = d.Count;
			d.Clear();

			BBVector3[] positions = m_oCLODMesh.MeshData.Positions;
			var normals = (normalCount > 0) ? m_oCLODMesh.MeshData.Normals.ToList() : new List<BBVector3>();

			bool doFlat = (normalCount == 0);

			if (doFlat)
			{
				int numFaceVBI = (int)ibIndex / 3;

				SharedCorner[] sharedCornerArr = new SharedCorner[numVert];
				for (int index = 0; index < numVert; ++index)
					sharedCornerArr[index] = new SharedCorner(index);

				// Three slots per record: position, normal and diffuse index, with no texture
				// layers.
				int texStride = 3;

				// Process faces in "new" forms, i.e., originals + texture coords.
				for (int i = 0; i < numFaceVBI; ++i)
				{
					int offsetFaceVBIs = i * 3;

					int vbInd0 = (int)newIBs[offsetFaceVBIs];
					int vbInd1 = (int)newIBs[offsetFaceVBIs + 1];
					int vbInd2 = (int)newIBs[offsetFaceVBIs + 2];

					// Get position data.
					BBVector3 pos0 = positions[(int)newIBList[vbInd0 * texStride]];
					BBVector3 pos1 = positions[(int)newIBList[vbInd1 * texStride]];
					BBVector3 pos2 = positions[(int)newIBList[vbInd2 * texStride]];

					BBVector3 u = pos1 - pos0;
					BBVector3 v = pos1 - pos2;

					BBVector3 newNormal = -BBVector3.Cross(u, v);
					newNormal.Normalize();

					sharedCornerArr[vbInd0].AddCorner(offsetFaceVBIs, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd1].AddCorner(offsetFaceVBIs + 1, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd2].AddCorner(offsetFaceVBIs + 2, newNormal, CREASE_ANGLE);
				}

				// Add these copied vertices to the VB list.
				foreach (var friends in sharedCornerArr)
				{
					newIBList[friends.OriginalVBIndex * texStride + 1] = (uint)normals.Count;
					normals.Add(friends.Normal);

					for (var expCorner = friends.GetSharedcornerFriend(); expCorner != null; expCorner = expCorner.GetSharedcornerFriend())
					{
						int offsetFaceVBIs = newIBList.Count / texStride;
						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride]);
						newIBList.Add((uint)normals.Count);
						normals.Add(expCorner.Normal);
						// The duplicate copies the original's diffuse index from slot 2 and gets
						// only a new normal.
						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 2]);

						++numVert;

						foreach (var corner in expCorner.Corners)
						{
							newIBs[corner.IBIndex] = (uint)offsetFaceVBIs;
						}
					}
				}
			}

			// Requires at least one shader; its material's diffuse alpha replaces the alpha of
			// every diffuse colour.
			var material = pShaderList[0].GetCurrentMaterial();
			var diffuseColors = m_oCLODMesh.MeshData.DiffuseColors;
			var vbPositions = new List<BBVector3>(numVert);
			var vbNormals = new List<BBVector3>(numVert);
			var vbColors = new List<int>(numVert);

			uint[] shadings = m_oCLODMesh.MeshData.CurrentBaseFaces.Select(x => x.ShadingID).ToArray();

			// The header's i++ is the third step of each record, so together with the two inner
			// increments the cursor advances exactly three slots per vertex.
			for (int i = 0; i < newIBList.Count; i++)
			{
				vbPositions.Add(positions[newIBList[i]]);
				i++;
				vbNormals.Add(normals[(int)newIBList[i]]);
				i++;
				var col = diffuseColors[newIBList[i]];
				col.Alpha = material.Diffuse.Alpha;
				vbColors.Add(col.ToArgb());
			}
			// Position, normal and colour lists are filled in lockstep, so their indices match the
			// vertex numbers in newIBs.
			return pFactory.CreateMeshPND(vbPositions, vbNormals, vbColors, newIBs, shadings);
		}

		/// <summary>
		/// Builds positions, normals, diffuse and specular colours, with four-slot records:
		/// position, normal, diffuse, specular. Returns null when the description has no shading
		/// entries.
		/// </summary>
		internal A3DMesh BuildMeshPNDS(A3DFactory pFactory, List<Shader3D> pShaderList)
		{
			U3DMeshDescription meshDescription = this.m_oCLODMesh.MeshDescription;
			uint positionCount = meshDescription.PositionCount;
			uint normalCount = meshDescription.NormalCount;
			uint diffuseColorCount = meshDescription.DiffuseColorCount;
			uint specularColorCount = meshDescription.SpecularColorCount;
			// Setting normalCount to zero makes the normals list start empty and doFlat true, so
			// this layout always computes face normals and does not read the stored normals.
			normalCount = 0;
			if (m_oCLODMesh.MeshDescription.ShadingCount == 0)
				return null;

			uint ibIndex = 0;
			uint nextVertex = 0;
			StringBuilder buf = new StringBuilder();
			string key = null;
			Dictionary<string, uint> d = new Dictionary<string, uint>();
			var newIBList = new List<uint>(); // this list does as a vb now, so we don't have to duplicate vertical data while the faces form.
			uint[] newIBs = new uint[(int)this.m_oCLODMesh.MeshDescription.FaceCount * 3];
			foreach (var face in m_oCLODMesh.MeshData.CurrentBaseFaces)
			{
				foreach (var info in face.CornerInfoArr)
				{
					// since the sizes of positions(normals) arrays may differ, we need 
					// separate indexes for them. 
					buf.Append(info.PositionIndex);
					buf.Append(":");
					buf.Append(info.NormalIndex);
					buf.Append(":");
					buf.Append(info.DiffuseColorIndex);
					buf.Append(":");
					buf.Append(info.SpecularColorIndex);
					buf.Append(":");
					// Keys here have four colon-terminated fields, for example "7:3:2:1:" for
					// position 7, normal 3, diffuse 2 and specular 1.
					key = buf.ToString();
					buf.Length = 0;
					if (!d.ContainsKey(key))
					{
						d[key] = nextVertex++;
						// buildBaseVB: building the vertex buffer
						newIBList.Add(info.PositionIndex);
						newIBList.Add(info.NormalIndex);
						newIBList.Add(info.DiffuseColorIndex);
						newIBList.Add(info.SpecularColorIndex);
					}

					// Add this to the IB and keep track number of the IB's.
					newIBs[ibIndex++] = d[key];
				}
			}

			int numVert = d.Count;
			d.Clear();

			BBVector3[] positions = m_oCLODMesh.MeshData.Positions;
			// Always an empty list here because normalCount was set to zero above; every normal
			// comes from the computed groups.
			var normals = (normalCount > 0) ? m_oCLODMesh.MeshData.Normals.ToList() : new List<BBVector3>();

			bool doFlat = (normalCount == 0);

			if (doFlat)
			{
				int numFaceVBI = (int)ibIndex / 3;

				SharedCorner[] sharedCornerArr = new SharedCorner[numVert];
				for (int index = 0; index < numVert; ++index)
					sharedCornerArr[index] = new SharedCorner(index);

				// Four slots per record, with no texture layers.
				int texStride = 4;

				// Process faces in "new" forms, i.e., originals + texture coords.
				for (int i = 0; i < numFaceVBI; ++i)
				{
					int offsetFaceVBIs = i * 3;

					int vbInd0 = (int)newIBs[offsetFaceVBIs];
					int vbInd1 = (int)newIBs[offsetFaceVBIs + 1];
					int vbInd2 = (int)newIBs[offsetFaceVBIs + 2];

					// Get position data.
					BBVector3 pos0 = positions[(int)newIBList[vbInd0 * texStride]];
					BBVector3 pos1 = positions[(int)newIBList[vbInd1 * texStride]];
					BBVector3 pos2 = positions[(int)newIBList[vbInd2 * texStride]];

					BBVector3 u = pos1 - pos0;
					BBVector3 v = pos1 - pos2;

					BBVector3 newNormal = -BBVector3.Cross(u, v);
					newNormal.Normalize();

					sharedCornerArr[vbInd0].AddCorner(offsetFaceVBIs, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd1].AddCorner(offsetFaceVBIs + 1, newNormal, CREASE_ANGLE);
					sharedCornerArr[vbInd2].AddCorner(offsetFaceVBIs + 2, newNormal, CREASE_ANGLE);
				}

				// Add these copied vertices to the VB list.
				foreach (var friends in sharedCornerArr)
				{
					newIBList[friends.OriginalVBIndex * texStride + 1] = (uint)normals.Count;
					normals.Add(friends.Normal);

					for (var expCorner = friends.GetSharedcornerFriend(); expCorner != null; expCorner = expCorner.GetSharedcornerFriend())
					{
						int offsetFaceVBIs = newIBList.Count / texStride;

						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride]);
						newIBList.Add((uint)normals.Count);
						normals.Add(expCorner.Normal);

						// The duplicate keeps the original's diffuse (slot 2) and specular (slot
						// 3) indices and differs only in its normal.
						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 2]);
						newIBList.Add(newIBList[expCorner.OriginalVBIndex * texStride + 3]);

						++numVert;

						foreach (var corner in expCorner.Corners)
						{
							newIBs[corner.IBIndex] = (uint)offsetFaceVBIs;
						}
					}
				}
			}

			var material = pShaderList[0].GetCurrentMaterial();
			var diffuseColors = m_oCLODMesh.MeshData.DiffuseColors;
			var specularColors = m_oCLODMesh.MeshData.SpecularColors;
			var vbPositions = new List<BBVector3>(numVert);
			var vbNormals = new List<BBVector3>(numVert);
			var vbColors = new List<int>(numVert);
			var vbSpecColors = new List<int>(numVert);

			uint[] shadings = m_oCLODMesh.MeshData.CurrentBaseFaces.Select(x => x.ShadingID).ToArray();

			// Three inner increments plus the header's i++ advance the cursor four slots, one
			// whole record, per vertex.
			for (int i = 0; i < newIBList.Count; i++)
			{
				vbPositions.Add(positions[newIBList[i]]);
				i++;
				vbNormals.Add(normals[(int)newIBList[i]]);
				i++;
				var col1 = diffuseColors[newIBList[i]];
				col1.Alpha = material.Diffuse.Alpha;
				vbColors.Add(col1.ToArgb());
				i++;
				// The specular colour keeps its channels but takes the material's specular alpha
				// before being packed.
				var col2 = specularColors[newIBList[i]];
				col2.Alpha = material.Specular.Alpha;
				vbSpecColors.Add(col2.ToArgb());
			}
			// Diffuse and specular lists are parallel to positions and normals, one entry per
			// vertex in the same order.
			return pFactory.CreateMeshPNDS(vbPositions, vbNormals, vbColors, vbSpecColors, newIBs, shadings);

		}
	}
}
