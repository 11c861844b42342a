/*
 * Holds a triangle mesh in Direct3D 11 buffers through SharpDX, and turns it back into U3D faces,
 * vertex lists and index lists when asked. Each public constructor packs per-vertex lists into one
 * of six interleaved vertex layouts, groups faces by attribute, and passes the result to
 * CreateVertexBuffers, which splits it into vertex buffers and index buffers sized to the
 * renderer's limits. Every read-back path copies a GPU buffer into a CPU-readable staging buffer
 * under the renderer's SyncRoot lock before reading it. Vertex buffers and their index buffers are
 * walked in the same order everywhere, so a global index from GetIndices points into the
 * concatenated output of GetBBVertices, and face order matches GetAttributes. Outline geometry is
 * built lazily by ResetLines on the first DrawOutlineBuffer call and kept in mLineVBs until it
 * must be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util._3D;
using DradeZa.Util._3D.Processing;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
	/// <summary>
	/// A3DMesh for the SharpDX renderer. After construction mVertexBuffers is null when the input
	/// had fewer than three vertices or no whole triangle, or when the renderer had no device;
	/// otherwise it holds the split buffers.
	/// </summary>
	public class SharpDXMesh : A3DMesh
	{
		/// <summary>
		/// One GPU vertex buffer plus the index buffers that draw from it. Indices in those buffers
		/// are local to this vertex buffer and start at 0, and Count is its number of vertices;
		/// GetIndices adds the counts of earlier containers to make the indices global. Because it
		/// is a class, Dispose can clear its fields through the foreach variable.
		/// </summary>
		private class VertexBufferContainer
		{
			public Buffer VertexBuffer;
			public Int32 Count;
			public IndexBufferContainer[] IndexBuffers;
		}
		/// <summary>
		/// Count is the number of indices, three per triangle, not the number of triangles. Format
		/// is R16_UInt on feature level 9_1 and R32_UInt otherwise; it fixes both the bytes per
		/// index on read-back and the format passed to SetIndexBuffer. AttributeIndex is the
		/// attribute group of every triangle in the buffer, used to pick a shader in Draw and
		/// reported per face by GetAttributes.
		/// </summary>
		private struct IndexBufferContainer
		{
			public Buffer IndexBuffer;
			public Format Format;
			public Int32 Count;
			public Int32 AttributeIndex;
		}

		/// <summary>
		/// Interleaved vertex layouts made only of float fields, with Position first and Normal
		/// second in every one; Marshal.SizeOf gives the stride used for drawing and read-back.
		/// Counting 12 bytes per Vector3, 8 per Vector2 and 16 per Color4, the sizes are 24 for PN,
		/// 40 for PND, 56 for PNDS, 32 for PNT, 48 for PNTD and 64 for PNTDS. The read-back loops
		/// read fields in declaration order, so reordering fields would break them.
		/// </summary>
		private struct VertexPN
		{
			public Vector3 Position;
			public Vector3 Normal;
		}
		/// <summary>
		/// Diffuse sits at byte offset 24 and is read back as a Color4 right after the normal.
		/// </summary>
		private struct VertexPND
		{
			public Vector3 Position;
			public Vector3 Normal;
			public Color4 Diffuse;
		}
		/// <summary>
		/// Specular follows Diffuse at offset 40; GetFaces_PNDS reads the two colors in that order.
		/// </summary>
		private struct VertexPNDS
		{
			public Vector3 Position;
			public Vector3 Normal;
			public Color4 Diffuse;
			public Color4 Specular;
		}
		/// <summary>
		/// TexCoord at offset 24 holds two floats; GetTextureCoords reads it according to the
		/// mesh's texture coordinate dimensions.
		/// </summary>
		private struct VertexPNT
		{
			public Vector3 Position;
			public Vector3 Normal;
			public Vector2 TexCoord;
		}
		/// <summary>
		/// Diffuse follows TexCoord at offset 32, so GetFaces_PNTD reads the color only after the
		/// texture coordinate floats.
		/// </summary>
		private struct VertexPNTD
		{
			public Vector3 Position;
			public Vector3 Normal;
			public Vector2 TexCoord;
			public Color4 Diffuse;
		}
		/// <summary>
		/// The largest layout, 64 bytes, with the texture coordinate at 24, diffuse at 32 and
		/// specular at 48.
		/// </summary>
		private struct VertexPNTDS
		{
			public Vector3 Position;
			public Vector3 Normal;
			public Vector2 TexCoord;
			public Color4 Diffuse;
			public Color4 Specular;
		}
		
		#region Data
		/// <summary>
		/// This _isn't_ quite what you would expect.  This class holds an
		/// array of vertex buffers.  Each vertex buffer has its own set of index buffers.
		/// The set of index buffers all share a common attribute index across the entire
		/// set of index buffers.
		/// </summary>
		private VertexBufferContainer[] mVertexBuffers;	
		
		/// <summary>
		/// Owns the device, immediate context and SyncRoot lock used for every buffer creation and
		/// read-back in this class. Each constructor sets it first, so Renderer works even when
		/// construction stops early.
		/// </summary>
		private ASharpDXRenderer mRenderer;
		/// <summary>
		/// Byte size of one vertex of the chosen layout, for example 40 for PND. It is used as the
		/// binding stride, as the staging buffer's structure stride, and to seek to vertex x at x *
		/// mVertexSize.
		/// </summary>
		private Int32 mVertexSize;
		/// <summary>
		/// Selects the rasterizer state in Draw and DrawOutlineBuffer. It also tells HasDiffuse,
		/// HasSpecular, HasTexture and GetU3DFaces which vertex layout the buffers hold.
		/// </summary>
		private SharpDXShaderBank.ShaderType mType;
		/// <summary>
		/// False after construction, so the first DrawOutlineBuffer call builds the outline buffers
		/// through ResetLines.
		/// </summary>
		private Boolean mLinesInit;
		/// <summary>
		/// On feature level 9 these are vertex buffers of colored line vertices; on other levels it
		/// is a single index buffer of triangle-with-adjacency indices. Each entry pairs with the
		/// mLineCounts entry at the same position.
		/// </summary>
		private List<Buffer> mLineVBs;
		/// <summary>
		/// Vertex count per line buffer on feature level 9, or the adjacency index count on other
		/// levels; used as the draw count.
		/// </summary>
		private List<Int32> mLineCounts;
		/// <summary>
		/// ARGB color baked into the feature level 9 line vertices; a different color forces
		/// ResetLines on that level.
		/// </summary>
		private Int32 mLineColor;
		#endregion Data

		public override A3DRenderer Renderer
		{
			get { return mRenderer; }
		}
		
		/// <summary>
		/// Total vertices across all vertex buffers, or 0 when none exist. It equals the length of
		/// GetBBVertices and bounds the global indices from GetIndices.
		/// </summary>
		private Int32 VertexCount
		{
			get { return mVertexBuffers != null ? mVertexBuffers.Sum(vb => vb.Count) : 0; }
		}
		/// <summary>
		/// Total indices across all index buffers, three per triangle, or 0 without buffers.
		/// </summary>
		private int IndexCount
		{
			get { return mVertexBuffers != null ? mVertexBuffers.Sum(vb => vb.IndexBuffers.Sum(ib => ib.Count)) : 0; }
		}
		
		/// <summary>
		/// Copies the four channels unchanged into SharpDX's float color.
		/// </summary>
		private static Color4 ConvertColor(BBColor4 pColor)
		{
			return new Color4(pColor.Red, pColor.Green, pColor.Blue, pColor.Alpha);
		}

		#region PN Mesh Constructor
		/// <summary>
		/// Builds a position and normal mesh. faceCount is the integer part of the index count over
		/// three, so 10 indices give 3 faces and the last index is ignored. With fewer than three
		/// vertices or no face, the constructor returns after storing the renderer, leaving
		/// mVertexBuffers null and mType at its default value.
		/// </summary>
		public SharpDXMesh(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
		{
			mRenderer = pRenderer;
			var faceCount = pIndexBuffer.Length/3;
			if(pVertexBuffer.Count < 3 || faceCount < 1)
				return;
			
			// 24 bytes for VertexPN: two Vector3 fields.
			mVertexSize = Marshal.SizeOf(typeof (VertexPN));
			VertexPN[] PNVertices;
			// The U3D decoder sometimes will return mismatched vertex and normal buffers,
			// these occurances seem to be rare and are usually caused by analytical shaded mehses
			// with cutting planes.
			// This is our cleanup and recovery code, which happens infrequently.
			if(pVertexBuffer.Count != pNormalBuffer.Count)
			{
				List<BBVector3> interleaved;
				// In this branch the vertices come from the interleaved list that Optimize writes.
				// It is read as position at 2k and normal at 2k + 1 for each of the
				// pVertexBuffer.Count entries present after Optimize returns, and pNormalBuffer is
				// not read. Optimize also gets the index buffer by ref, so the later steps use
				// whatever indices it leaves.
				SharpDXFactory.Optimize(pVertexBuffer, ref pIndexBuffer, out interleaved);
				PNVertices = new VertexPN[pVertexBuffer.Count];
				// Every PN mesh has a minimum of 2 attributes, position and normal
				for(Int32 posIndex = 0; posIndex < pVertexBuffer.Count; posIndex++)
				{
					PNVertices[posIndex].Position = ASharpDXRenderer.ConvertToSharpDX(interleaved[2 * posIndex]);
					PNVertices[posIndex].Normal = ASharpDXRenderer.ConvertToSharpDX(interleaved[2 * posIndex + 1]);
				}
			}
			else
			{
				// The usual case: the lists line up one to one, so vertex k takes position k and
				// normal k.
				PNVertices = new VertexPN[pVertexBuffer.Count];
				// Every PN mesh has a minimum of 2 attributes, position and normal
				for(Int32 posIndex = 0; posIndex < pVertexBuffer.Count; posIndex++)
				{
					PNVertices[posIndex].Position = ASharpDXRenderer.ConvertToSharpDX(pVertexBuffer[posIndex]);
					PNVertices[posIndex].Normal = ASharpDXRenderer.ConvertToSharpDX(pNormalBuffer[posIndex]);
				}
			}

			// The step shared by all six constructors. It groups faces by attribute, splits them
			// into GPU buffers and sets mVertexBuffers. mType is assigned only after it returns.
			CreateVertexBuffers(pVertexBuffer.Count, faceCount, ref pIndexBuffer, ref pAttributeBuffer, ref PNVertices);
			
			mType = SharpDXShaderBank.ShaderType.ModelPN;
			mLinesInit = false;
		}
		#endregion PN Mesh Constructor
		
		#region PND Mesh Constructor
		/// <summary>
		/// Mesh with position, normal and a diffuse color per vertex. Unlike the PN constructor, a
		/// normal list whose length differs from the vertex list is not repaired. pDiffuseBuffer is
		/// indexed by vertex, so it needs at least one entry per vertex.
		/// </summary>
		public SharpDXMesh(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBColor4> pDiffuseBuffer, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
		{
			mRenderer = pRenderer;
			var faceCount = pIndexBuffer.Length/3;
			if(pVertexBuffer.Count < 3 || faceCount < 1)
				return;
			
			mVertexSize = Marshal.SizeOf(typeof (VertexPND));
			
			var PNDVertices = new VertexPND[pVertexBuffer.Count];
			for(var posIndex = 0; posIndex < pVertexBuffer.Count; posIndex++)
			{
				PNDVertices[posIndex].Position = ASharpDXRenderer.ConvertToSharpDX(pVertexBuffer[posIndex]);
				// When the counts differ, every vertex gets a zero normal instead of a normal from
				// the mismatched list.
				if(pNormalBuffer.Count != pVertexBuffer.Count)
					PNDVertices[posIndex].Normal = Vector3.Zero;
				else
					PNDVertices[posIndex].Normal = ASharpDXRenderer.ConvertToSharpDX(pNormalBuffer[posIndex]);
				PNDVertices[posIndex].Diffuse = ConvertColor(pDiffuseBuffer[posIndex]);
			}

			CreateVertexBuffers(pVertexBuffer.Count, faceCount, ref pIndexBuffer, ref pAttributeBuffer, ref PNDVertices);

			mType = SharpDXShaderBank.ShaderType.ModelPND;
			mLinesInit = false;
		}
		#endregion PND Mesh Constructor
		
		#region PNDS Mesh Constructor
		/// <summary>
		/// Adds a specular color per vertex to the PND layout. The specular list is indexed like
		/// the diffuse list, so it needs at least one entry per vertex.
		/// </summary>
		public SharpDXMesh(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBColor4> pDiffuseBuffer, List<BBColor4> pSpecularBuffer, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
		{
			mRenderer = pRenderer;
			var faceCount = pIndexBuffer.Length / 3;
			if (pVertexBuffer.Count < 3 || faceCount < 1)
				return;

			mVertexSize = Marshal.SizeOf(typeof(VertexPNDS));

			var PNDVertices = new VertexPNDS[pVertexBuffer.Count];
			for (var posIndex = 0; posIndex < pVertexBuffer.Count; posIndex++)
			{
				PNDVertices[posIndex].Position = ASharpDXRenderer.ConvertToSharpDX(pVertexBuffer[posIndex]);
				if (pNormalBuffer.Count != pVertexBuffer.Count)
					PNDVertices[posIndex].Normal = Vector3.Zero;
				else
					PNDVertices[posIndex].Normal = ASharpDXRenderer.ConvertToSharpDX(pNormalBuffer[posIndex]);
				PNDVertices[posIndex].Diffuse = ConvertColor(pDiffuseBuffer[posIndex]);
				PNDVertices[posIndex].Specular = ConvertColor(pSpecularBuffer[posIndex]);
			}

			CreateVertexBuffers(pVertexBuffer.Count, faceCount, ref pIndexBuffer, ref pAttributeBuffer, ref PNDVertices);

			mType = SharpDXShaderBank.ShaderType.ModelPNDS;
			mLinesInit = false;
		}
		#endregion PNDS Mesh Constructor
		
		#region PNT mesh Constructor
		/// <summary>
		/// Mesh with position, normal and one two-float texture coordinate per vertex. Only a
		/// single Vector2 is stored per vertex, and pTexCoords is indexed by vertex like the other
		/// lists.
		/// </summary>
		public SharpDXMesh(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBVector2> pTexCoords, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
		{
			mRenderer = pRenderer;
			var faceCount = pIndexBuffer.Length/3;
			if(pVertexBuffer.Count < 3 || faceCount < 1)
				return;
			
			mVertexSize = Marshal.SizeOf(typeof (VertexPNT));
			
			var PNTVertices = new VertexPNT[pVertexBuffer.Count];
			for(var posIndex = 0; posIndex < pVertexBuffer.Count; posIndex++)
			{
				PNTVertices[posIndex].Position = ASharpDXRenderer.ConvertToSharpDX(pVertexBuffer[posIndex]);
				if(pNormalBuffer.Count != pVertexBuffer.Count)
					PNTVertices[posIndex].Normal = Vector3.Zero;
				else
					PNTVertices[posIndex].Normal = ASharpDXRenderer.ConvertToSharpDX(pNormalBuffer[posIndex]);
				
				PNTVertices[posIndex].TexCoord = ASharpDXRenderer.ConvertToSharpDX(pTexCoords[posIndex]);
			}
			
			CreateVertexBuffers(pVertexBuffer.Count, faceCount, ref pIndexBuffer, ref pAttributeBuffer, ref PNTVertices);
			
			mType = SharpDXShaderBank.ShaderType.ModelPNT;
			mLinesInit = false;
		}
		#endregion PNT Mesh Constructor
		
		#region PNTD Mesh Constructor
		/// <summary>
		/// Stores the texture coordinate before the diffuse color, in the VertexPNTD field order
		/// that GetFaces_PNTD reads back.
		/// </summary>
		public SharpDXMesh(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBVector2> pTexCoords, List<BBColor4> pDiffuseBuffer, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
		{
			mRenderer = pRenderer;
			var faceCount = pIndexBuffer.Length/3;
			if(pVertexBuffer.Count < 3 || faceCount < 1)
				return;
			
			mVertexSize = Marshal.SizeOf(typeof (VertexPNTD));
			
			var PNTDVertices = new VertexPNTD[pVertexBuffer.Count];
			for(var posIndex = 0; posIndex < pVertexBuffer.Count; posIndex++)
			{
				PNTDVertices[posIndex].Position = ASharpDXRenderer.ConvertToSharpDX(pVertexBuffer[posIndex]);
				if(pNormalBuffer.Count != pVertexBuffer.Count)
					PNTDVertices[posIndex].Normal = Vector3.Zero;
				else
					PNTDVertices[posIndex].Normal = ASharpDXRenderer.ConvertToSharpDX(pNormalBuffer[posIndex]);
				
				PNTDVertices[posIndex].TexCoord = ASharpDXRenderer.ConvertToSharpDX(pTexCoords[posIndex]);
				PNTDVertices[posIndex].Diffuse = ConvertColor(pDiffuseBuffer[posIndex]);
			}
			
			CreateVertexBuffers(pVertexBuffer.Count, faceCount, ref pIndexBuffer, ref pAttributeBuffer, ref PNTDVertices);
			
			mType = SharpDXShaderBank.ShaderType.ModelPNTD;
			mLinesInit = false;
		}
		#endregion PNTD Mesh Constructor
		
		#region PNTDS Mesh Constructor
		/// <summary>
		/// Full layout with texture coordinate, diffuse and specular. Every per-vertex list is
		/// indexed by vertex position, so each must be at least as long as pVertexBuffer.
		/// </summary>
		public SharpDXMesh(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer, List<BBVector2> pTexCoords, List<BBColor4> pDiffuseBuffer, List<BBColor4> pSpecularBuffer, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
		{
			mRenderer = pRenderer;
			var faceCount = pIndexBuffer.Length/3;
			if(pVertexBuffer.Count < 3 || faceCount < 1)
				return;
			
			mVertexSize = Marshal.SizeOf(typeof (VertexPNTDS));
			
			var PNTDVertices = new VertexPNTDS[pVertexBuffer.Count];
			for(var posIndex = 0; posIndex < pVertexBuffer.Count; posIndex++)
			{
				PNTDVertices[posIndex].Position = ASharpDXRenderer.ConvertToSharpDX(pVertexBuffer[posIndex]);
				if(pNormalBuffer.Count != pVertexBuffer.Count)
					PNTDVertices[posIndex].Normal = Vector3.Zero;
				else
					PNTDVertices[posIndex].Normal = ASharpDXRenderer.ConvertToSharpDX(pNormalBuffer[posIndex]);
				PNTDVertices[posIndex].TexCoord = ASharpDXRenderer.ConvertToSharpDX(pTexCoords[posIndex]);
				PNTDVertices[posIndex].Diffuse = ConvertColor(pDiffuseBuffer[posIndex]);
				PNTDVertices[posIndex].Specular = ConvertColor(pSpecularBuffer[posIndex]);

			}
			
			CreateVertexBuffers(pVertexBuffer.Count, faceCount, ref pIndexBuffer, ref pAttributeBuffer, ref PNTDVertices);
			
			mType = SharpDXShaderBank.ShaderType.ModelPNTDS;
			mLinesInit = false;
		}
		#endregion PNTDS Mesh Constructor

		/// <summary>
		/// Copies another mesh onto pRenderer's device, which may be a different device from the
		/// source's. For each vertex buffer and each of its index buffers, it copies the source GPU
		/// buffer into a staging buffer on the source device, reads the bytes into a managed array,
		/// then creates a buffer with the same description on the target device. The source lock
		/// and the target lock are taken one after the other and never nested. Outline buffers are
		/// not copied: mLinesInit is false, so they are rebuilt on first use.
		/// </summary>
		private SharpDXMesh(ASharpDXRenderer pRenderer, SharpDXMesh pMesh)
		{
			mRenderer = pRenderer;
			mVertexSize = pMesh.mVertexSize;
			
			// The array matches the source in length; slot vbIndex is filled only at the end of
			// its iteration.
			mVertexBuffers = new VertexBufferContainer[pMesh.mVertexBuffers.Length];
			for (var vbIndex = 0; vbIndex < pMesh.mVertexBuffers.Length; vbIndex++)
			{
				var vbc = new VertexBufferContainer();
				var oldVbc = pMesh.mVertexBuffers[vbIndex];
				
				// Byte size of the source buffer; for example, 1000 PNT vertices at 32 bytes give
				// 32000. The staging buffer is created with this size so that CopyResource copies
				// the whole buffer.
				int size = oldVbc.Count*pMesh.mVertexSize;
				var srcSVB = new byte[size];
				lock(pMesh.Renderer.SyncRoot)
				{
					// Checked before the device is used; if the source renderer is disposed or
					// lacks a device or context, construction stops here.
					if(pMesh.Renderer.Disposed || pMesh.mRenderer.Device == null || pMesh.mRenderer.Context == null)
						return;
					var newSVB = new Buffer(pMesh.mRenderer.Device,
					                        size,
					                        ResourceUsage.Staging, BindFlags.None,
					                        CpuAccessFlags.Read, ResourceOptionFlags.None,
					                        pMesh.mVertexSize);
					// Default-usage buffers cannot be mapped for reading, so the data goes through
					// a staging buffer with CPU read access. That buffer is mapped, copied out and
					// released within the same lock.
					pMesh.mRenderer.Context.CopyResource(oldVbc.VertexBuffer, newSVB);
					DataStream stream;
					pMesh.mRenderer.Context.MapSubresource(newSVB, 0, MapMode.Read, MapFlags.None, out stream);
					stream.Read(srcSVB, 0, size);
					pMesh.mRenderer.Context.UnmapSubresource(newSVB, 0);
					newSVB.Dispose();
				}
				
				lock(pRenderer.SyncRoot)
				{
					// Reuses the source description, so the new buffer has the original's usage,
					// bind flags and size.
					if(pRenderer.Device != null)
						vbc.VertexBuffer = Buffer.Create(mRenderer.Device, srcSVB, oldVbc.VertexBuffer.Description);
				}
				
				vbc.Count = oldVbc.Count;
				
				// Index buffers keep their order and AttributeIndex, so the clone draws and
				// reports faces the same way as the source.
				vbc.IndexBuffers = new IndexBufferContainer[oldVbc.IndexBuffers.Length];
				for(int ibIndex = 0; ibIndex < oldVbc.IndexBuffers.Length; ibIndex++)
				{
					var oldIBC = oldVbc.IndexBuffers[ibIndex];
					
					// Indices are 2 bytes in R16_UInt buffers and 4 bytes otherwise
					var unitSize = oldIBC.Format == Format.R16_UInt ? 2 : 4;
					// For example, 300 indices take 600 bytes in an R16_UInt buffer and 1200 in an
					// R32_UInt buffer.
					size = oldIBC.Count*unitSize;
					var srcSIB = new byte[size];
					lock(pMesh.Renderer.SyncRoot)
					{
						if(pMesh.Renderer.Disposed)
							return;
						var newSIB = new Buffer(pMesh.mRenderer.Device,
						                        size,
						                        ResourceUsage.Staging, BindFlags.None,
						                        CpuAccessFlags.Read, ResourceOptionFlags.None,
						                        unitSize);
						pMesh.mRenderer.Context.CopyResource(oldIBC.IndexBuffer, newSIB);
						DataStream stream;
						pMesh.mRenderer.Context.MapSubresource(newSIB, 0, MapMode.Read, MapFlags.None, out stream);
						stream.Read(srcSIB, 0, size);
						pMesh.mRenderer.Context.UnmapSubresource(newSIB, 0);
						newSIB.Dispose();
					}
					// The format is copied as it is, so a 16-bit source keeps 16-bit indices on
					// the target device whatever its feature level.
					vbc.IndexBuffers[ibIndex].Count = oldIBC.Count;
					vbc.IndexBuffers[ibIndex].Format = oldIBC.Format;
					vbc.IndexBuffers[ibIndex].AttributeIndex = oldIBC.AttributeIndex;
					lock(mRenderer.SyncRoot)
					{
						if(mRenderer.Device != null)
							vbc.IndexBuffers[ibIndex].IndexBuffer = Buffer.Create(mRenderer.Device, srcSIB, oldIBC.IndexBuffer.Description);
					}
				}
				
				mVertexBuffers[vbIndex] = vbc;
			}
			
			// The layout, vertex size and mType all come from the source, so the target draws with
			// the same shader type.
			mType = pMesh.mType;
			mLinesInit = false;
		}
		
		/// <summary>
		/// Groups the triangle indices of a mesh by attribute index.
		/// When no attribute buffer with one entry per face is given, all indices are put under attribute 0.
		/// </summary>
		/// <param name="pFaceCount">The number of faces in the mesh.</param>
		/// <param name="pIndexBuffer">Three vertex indices per face.</param>
		/// <param name="pAttributeBuffer">One attribute index per face, or null.</param>
		/// <returns>The face indices of each attribute, keyed by attribute index.</returns>
		private Dictionary<UInt32, List<UInt32>> CalculateAdjacencyData(Int32 pFaceCount, ref UInt32[] pIndexBuffer, ref UInt32[] pAttributeBuffer)
		{
			var groups = new Dictionary<UInt32, List<UInt32>>();
			// An attribute buffer of any other length, such as one entry per vertex, is ignored,
			// and the mesh falls into the single-group branch.
			if (pAttributeBuffer != null && pAttributeBuffer.Length == pFaceCount)
			{
				for(var i = 0; i < pFaceCount; i++)
				{
					UInt32 attributeIndex = pAttributeBuffer[i];
					List<UInt32> item = null;
					if (!groups.TryGetValue(attributeIndex, out item))
					{
						// A capacity of the full index count is an upper bound for any one group.
						// Faces keep their relative order inside a group.
						item = new List<UInt32>(pIndexBuffer.Length);
						groups.Add(attributeIndex, item);
					}
					item.Add(pIndexBuffer[3*i]);
					item.Add(pIndexBuffer[3*i + 1]);
					item.Add(pIndexBuffer[3*i + 2]);
				}
			}
			else 
			{
				// Copies the indices of the pFaceCount faces as they are, so face order is kept
				// when there is a single group.
				groups.Add(0, new List<UInt32>(pIndexBuffer.Take(pFaceCount*3)));
			}
			
			return groups;
		}

		private void CreateVertexBuffers<T>(Int32 pVertexCount, Int32 pFaceCount, ref UInt32[] pIndexBuffer, ref UInt32[] pAttributeBuffer, ref T[] pVertices) where T : struct
		{
			// Without a device nothing is built and mVertexBuffers stays null. pVertices is
			// indexed by the original vertex indices of each face.
			if (mRenderer.Device == null)
				return;
			var dict = CalculateAdjacencyData(pFaceCount, ref pIndexBuffer, ref pAttributeBuffer);
			CreateVertexBuffers(ref pVertices, ref dict);
		}

		/// <summary>
		/// Walks each attribute group's triangles and copies only referenced vertices into the
		/// current vertex buffer, remapping each original index to its local position through
		/// indexMap. indexMap is kept across groups, so groups share vertices, and their index
		/// buffers attach to the same vertex buffer until it fills. When it fills, the open index
		/// buffers are attached to it and a fresh vertex list and map start, so a vertex used on
		/// both sides is copied into both buffers. Vertices that no face references are dropped.
		/// </summary>
		private void CreateVertexBuffers<T>(ref T[] pVertices, ref Dictionary<UInt32, List<UInt32>> pIndexGroups) where T : struct
		{
			// Limits come from the renderer: at most MaxVertexCountPerBuffer vertices per vertex
			// buffer and MaxPrimitiveCount triangles per index buffer.
			var maxVertexBufferCount = mRenderer.MaxVertexCountPerBuffer;
			var maxIndexBufferCount = mRenderer.MaxPrimitiveCount * 3;
			var verts = new List<T>();

			var indexMap = new Dictionary<uint, uint>();
			var indices = new List<UInt32>();

			var containers = new List<VertexBufferContainer>();
			var ibContainers = new List<IndexBufferContainer>();

			// Holds the key of the group being processed, so index buffers closed after the loop
			// are tagged with the last group.
			uint currentAttributeIndex = 0;
			foreach (var dataSet in pIndexGroups)
			{
				currentAttributeIndex = dataSet.Key;
				var data = dataSet.Value;
				// data holds three indices per triangle, so i advances one triangle at a time.
				for (var i = 0; i < data.Count; i += 3)
				{
					// Detect if we need to split buffer based on count
					uint p1Index = data[i];
					uint p2Index = data[i + 1];
					uint p3Index = data[i + 2];
					uint newMapIndex;

					// An original index seen for the first time in this vertex buffer gets the
					// next local slot. For example, a first triangle (7, 3, 9) maps to local 0, 1,
					// 2, and a next triangle (3, 9, 12) maps to 1, 2, 3, with only vertex 12
					// copied.
					if (!indexMap.TryGetValue(p1Index, out newMapIndex))
					{
						newMapIndex = (uint)verts.Count;
						verts.Add(pVertices[p1Index]);
						indexMap.Add(p1Index, newMapIndex);
					}
					indices.Add(newMapIndex);

					if (!indexMap.TryGetValue(p2Index, out newMapIndex))
					{
						newMapIndex = (uint)verts.Count;
						verts.Add(pVertices[p2Index]);
						indexMap.Add(p2Index, newMapIndex);
					}
					indices.Add(newMapIndex);
					
					if (!indexMap.TryGetValue(p3Index, out newMapIndex))
					{
						newMapIndex = (uint)verts.Count;
						verts.Add(pVertices[p3Index]);
						indexMap.Add(p3Index, newMapIndex);
					}
					indices.Add(newMapIndex);

					// Detect if we need to start a new disjoint index buffer
					// Remember, the idea here is that we want to split when we hit the max face count size
					if (indices.Count == maxIndexBufferCount)
					{
						// Indices grow by exactly three per triangle and the limit is
						// MaxPrimitiveCount * 3, so the equality is reached exactly. With a limit
						// of 1000 triangles, every 3000 indices close an index buffer for the
						// current attribute.
						ibContainers.Add(CreateIndexBuffer(indices.ToArray(), currentAttributeIndex));
						indices = new List<uint>();
					}

					// Checked after each triangle. A triangle adds at most three new vertices, so
					// closing once the count passes the limit minus three keeps every buffer
					// within the limit. With a limit of 65535, a count of 65532 stays open and can
					// grow to at most 65535, while 65533 or more closes the buffer.
					if (verts.Count > maxVertexBufferCount - 3)
					{
						// Close out indicies
						if (indices.Count > 0)
						{
							ibContainers.Add(CreateIndexBuffer(indices.ToArray(), currentAttributeIndex));
							indices = new List<uint>();
						}

						// Close out the vertices
						containers.Add(CreateVertexBuffer(verts.ToArray(), ibContainers.ToArray()));
						// The capacity is only a preallocation; the split rule above, not the
						// capacity, limits the size.
						verts = new List<T>(65535);

						// A new map restarts local indices at 0 for the next vertex buffer, since
						// index buffers address only their own vertex buffer.
						indexMap = new Dictionary<uint, uint>();
						ibContainers = new List<IndexBufferContainer>();
					}
				}

				// Close out indices
				if (indices.Count > 0)
				{
					// Each group closes its own index buffer here, so no index buffer mixes two
					// attributes.
					ibContainers.Add(CreateIndexBuffer(indices.ToArray(), currentAttributeIndex));
					indices = new List<uint>();
				}
			}
			
			// Each group's leftover indices were already closed above, so indices is empty here.
			// The remaining work is to attach the open index buffers to the last, partly filled
			// vertex buffer.
			if (verts.Count > 0)
			{
				// Close out indicies
				if (indices.Count > 0)
				{
					ibContainers.Add(CreateIndexBuffer(indices.ToArray(), currentAttributeIndex));
					indices = new List<uint>();
				}

				// Close out the vertices
				containers.Add(CreateVertexBuffer(verts.ToArray(), ibContainers.ToArray()));
				verts = new List<T>(65535);

				indexMap = new Dictionary<uint, uint>();
				ibContainers = new List<IndexBufferContainer>();
			}

			// With no triangles this stores an empty array, not null.
			mVertexBuffers = containers.ToArray();
		}

		private IndexBufferContainer CreateIndexBuffer(UInt32[] pIndices, UInt32 pAttributeIndex)
		{
			var ibc = new IndexBufferContainer();
			lock (mRenderer.SyncRoot)
			{
				if (mRenderer.Device != null)
				{
					// Feature level 9_1 devices accept only 16-bit index buffers, so each index is
					// narrowed to ushort there; higher levels keep 32-bit indices. Without a
					// device the buffer stays null, but Count and AttributeIndex are still set.
					if (mRenderer.Device.FeatureLevel == FeatureLevel.Level_9_1)
					{
						var shorts = new ushort[pIndices.Length];
						int iter = 0;
						foreach (var index in pIndices)
						{
							shorts[iter++] = (ushort)index;
						}
						ibc.IndexBuffer = Buffer.Create(mRenderer.Device, BindFlags.IndexBuffer, shorts);
						ibc.Format = Format.R16_UInt;
					}
					else
					{
						ibc.IndexBuffer = Buffer.Create(mRenderer.Device, BindFlags.IndexBuffer, pIndices);
						ibc.Format = Format.R32_UInt;
					}
				}
			}

			ibc.Count = pIndices.Length;
			ibc.AttributeIndex = (int)pAttributeIndex;
			return ibc;
		}
		
		private VertexBufferContainer CreateVertexBuffer<T>(T[] pVertices, IndexBufferContainer[] pIndexBuffers) where T : struct
		{
			var container = new VertexBufferContainer();
			lock (mRenderer.SyncRoot)
			{
				if (mRenderer.Device != null)
					container.VertexBuffer = Buffer.Create(mRenderer.Device, BindFlags.VertexBuffer, pVertices);
			}
			// The vertex count later drives strides, global index offsets and read-back sizes. The
			// index containers are copied into a new array owned by this container.
			container.Count = pVertices.Length;
			container.IndexBuffers = pIndexBuffers.ToArray();
			
			return container;
		}

		/// <summary>
		/// Clones a mesh for use on a different renderer instance.
		/// </summary>
		/// <param name="pRenderer">A renderer instance to use when translating this mesh.</param>
		public override A3DMesh Clone(A3DRenderer pRenderer)
		{
			// pRenderer must be an ASharpDXRenderer; the as cast gives null for any other renderer
			// type.
			return new SharpDXMesh(pRenderer as ASharpDXRenderer, this);
		}

		/// <summary>
		/// Releases the resources associated with this mesh.
		/// </summary>
		public override void Dispose()
		{
			// Releases every vertex, index and outline buffer and clears the references, so a
			// second call finds only nulls. In the adjacency path mLineVBs holds an index buffer,
			// which is released here with the rest.
			if(mVertexBuffers != null)
			{
				foreach (var vertexBufferContainer in mVertexBuffers)
				{
					if(vertexBufferContainer.VertexBuffer != null)
						vertexBufferContainer.VertexBuffer.Dispose();
					vertexBufferContainer.VertexBuffer = null;
					
					if(vertexBufferContainer.IndexBuffers != null)
					{
						foreach (var indexBufferContainer in vertexBufferContainer.IndexBuffers)
						{
							if(indexBufferContainer.IndexBuffer != null)
								indexBufferContainer.IndexBuffer.Dispose();
						}
					}
					vertexBufferContainer.IndexBuffers = null;
				}
			}
			mVertexBuffers = null;
			
			if(mLineVBs != null)
			{
				foreach (var buffer in mLineVBs)
				{
					buffer.Dispose();
				}
				mLineVBs.Clear();
			}
			mLineVBs = null;

			m_bDisposed = true;
		}

		/// <summary>
		/// Whole triangles across all index buffers, each Count divided by three; GetAttributes
		/// sizes its result from it.
		/// </summary>
		public Int32 FaceCount
		{
			get { return mVertexBuffers.Sum(vertexBuffer => vertexBuffer.IndexBuffers.Sum(indexBuffer => indexBuffer.Count / 3)); }
		}

		/// <summary>
		/// Derived from mType: the four layouts with a Color4 diffuse field report true.
		/// </summary>
		public override Boolean HasDiffuse
		{
			get
			{
				switch (mType)
				{
					case SharpDXShaderBank.ShaderType.ModelPND:
					case SharpDXShaderBank.ShaderType.ModelPNDS:
					case SharpDXShaderBank.ShaderType.ModelPNTD:
					case SharpDXShaderBank.ShaderType.ModelPNTDS:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Only the two layouts that carry a specular color report true.
		/// </summary>
		public override Boolean HasSpecular
		{
			get
			{
				switch (mType)
				{
					case SharpDXShaderBank.ShaderType.ModelPNDS:
					case SharpDXShaderBank.ShaderType.ModelPNTDS:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// The three layouts with a TexCoord field report true.
		/// </summary>
		public override Boolean HasTexture
		{
			get
			{
				switch (mType)
				{
					case SharpDXShaderBank.ShaderType.ModelPNT:
					case SharpDXShaderBank.ShaderType.ModelPNTD:
					case SharpDXShaderBank.ShaderType.ModelPNTDS:
						return true;
					default:
						return false;
				}
			}
		}
		
		#region U3D Methods
		/// <summary>
		/// Rebuilds U3D faces from the GPU mesh by dispatching on mType. All outputs start null, so
		/// outputs the layout does not carry stay null; for example, a PN mesh returns null colors
		/// and texture coordinates. Only the texture layouts use pCLODMesh, to learn texture
		/// coordinate dimensions from its shading descriptions.
		/// </summary>
		public override U3DBaseFace[] GetU3DFaces(U3DBlockCLODMesh pCLODMesh, out BBVector3[] pVertices, out BBVector3[] pNormals, out BBColor4[] pDiffuseColors, out BBColor4[] pSpecularColors, out U3DTextureCoord[] pTextureCoords)
		{
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;
			pSpecularColors = null;
			pTextureCoords = null;
			switch(mType)
			{
				case SharpDXShaderBank.ShaderType.ModelPN:
					return GetFaces_PN(out pVertices, out pNormals);
					
				case SharpDXShaderBank.ShaderType.ModelPND:
					return GetFaces_PND(out pVertices, out pNormals, out pDiffuseColors);
					
				case SharpDXShaderBank.ShaderType.ModelPNDS:
					return GetFaces_PNDS(out pVertices, out pNormals, out pDiffuseColors, out pSpecularColors);
					
				case SharpDXShaderBank.ShaderType.ModelPNT:
					return GetFaces_PNT(pCLODMesh, out pVertices, out pNormals, out pTextureCoords);
					
				case SharpDXShaderBank.ShaderType.ModelPNTD:
					return GetFaces_PNTD(pCLODMesh, out pVertices, out pNormals, out pDiffuseColors, out pTextureCoords);
				
				case SharpDXShaderBank.ShaderType.ModelPNTDS:
					return GetFaces_PNTDS(pCLODMesh, out pVertices, out pNormals, out pDiffuseColors, out pSpecularColors, out pTextureCoords);

				default:
					return new U3DBaseFace[0];
			}
		}
		
		/// <summary>
		/// Reads every vertex from the GPU, merges equal positions and equal normals into separate
		/// tables, and records for each vertex the table index of each. Faces are then rebuilt from
		/// GetIndices: its global vertex indices select entries of vertexIndices and normalIndices,
		/// because both lists are filled in the same buffer order. Triangles whose corners share a
		/// position after merging are left out, so the output can have fewer faces than FaceCount.
		/// </summary>
		private U3DBaseFace[] GetFaces_PN(out BBVector3[] pVertices, out BBVector3[] pNormals)
		{
			// Need to remove duplicate vertices
			pVertices = null;
			pNormals = null;
			int vertexCount = VertexCount;
			
			// BBVector3.Comparer decides when two positions count as the same, and the index
			// stored is the table size at insertion. For example, positions A, B, A give the table
			// [A, B] and the per-vertex indices 0, 1, 0.
			var vertexMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var vertexIndices = new List<int>(vertexCount);
			var normalIndices = new List<int>(vertexCount);

			int i;
			for (i = 0; i < mVertexBuffers.Length; i++)
			{
				var vb = mVertexBuffers[i];
				var vertexBufferSize = vb.Count*mVertexSize;
				lock(mRenderer.SyncRoot)
				{
					// Because our verterx buffers are DEFAULT bind Context.MapSubresource will not work on them
					// This effectively clones the buffer stream into a read, staging buffer, that we can read from.
					var srcSVB = new Buffer(mRenderer.Device,
						               vertexBufferSize,
						               ResourceUsage.Staging, BindFlags.None,
						               CpuAccessFlags.Read, ResourceOptionFlags.None,
						               mVertexSize);
					try
					{
						mRenderer.Context.CopyResource(vb.VertexBuffer, srcSVB);
						DataStream stream;
						mRenderer.Context.MapSubresource(srcSVB, 0, MapMode.Read, MapFlags.None, out stream);
						for (var x = 0; x < vb.Count; x++)
						{
							// Seeking to x * mVertexSize starts each vertex at its own offset, for
							// example vertex 3 of the 24-byte PN layout at byte 72, so fields left
							// unread do not shift later vertices.
							stream.Seek(x * mVertexSize, System.IO.SeekOrigin.Begin);
							var p = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); // Position
							int index;
							if (!vertexMap.TryGetValue(p, out index))
							{
								index = vertexMap.Count;
								vertexMap[p] = index;
							}
							vertexIndices.Add(index);

							var n = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); //Normal
							if (!normalMap.TryGetValue(n, out index))
							{
								index = normalMap.Count;
								normalMap[n] = index;
							}
							normalIndices.Add(index);
						}
					}
					finally
					{
						mRenderer.Context.UnmapSubresource(srcSVB, 0);
						srcSVB.Dispose();
					}
				}
			}

			// Keys are only added, never removed, and each key was given the table size at
			// insertion as its index. The arrays are taken in Keys order to line up with those
			// indices.
			pVertices = vertexMap.Keys.ToArray();
			pNormals = normalMap.Keys.ToArray();
			
			var faces = new List<U3DBaseFace>();
			
			// GetIndices and GetAttributes take the lock themselves and read the GPU again. Both
			// walk the buffers in the same order as the loop above.
			var allIndices = GetIndices();
			var attributes = GetAttributes();
			
			for(i = 0; i < allIndices.Length; i+=3)
			{
				// faceIndex counts triangles in GetIndices order, which is also the order of
				// GetAttributes, so attributes[faceIndex] is this triangle's attribute.
				int faceIndex = i / 3;
				
				var cornerInfo = new []
				{
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo()
				};
				
				cornerInfo[0].PositionIndex = (uint)vertexIndices[allIndices[i]];
				cornerInfo[0].NormalIndex = (uint)normalIndices[allIndices[i]];
				
				cornerInfo[1].PositionIndex = (uint)vertexIndices[allIndices[i+1]];
				cornerInfo[1].NormalIndex = (uint)normalIndices[allIndices[i+1]];

				cornerInfo[2].PositionIndex = (uint)vertexIndices[allIndices[i+2]];
				cornerInfo[2].NormalIndex = (uint)normalIndices[allIndices[i+2]];
				
				// A triangle with two corners at one merged position has no area and is skipped.
				// Its faceIndex is still used up, so later faces keep their own attributes.
				if(cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex
				   || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex
				   || cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
				{
					continue;
				}
				
				faces.Add(new U3DBaseFace(attributes[faceIndex], cornerInfo));
			}
			
			return faces.ToArray();
		}
		
		/// <summary>
		/// Same as GetFaces_PN with a third table for diffuse colors. Colors are compared by their
		/// packed 8-bit RGBA value, so two colors that differ by less than one step per channel
		/// share an entry.
		/// </summary>
		private U3DBaseFace[] GetFaces_PND(out BBVector3[] pVertices, out BBVector3[] pNormals, out BBColor4[] pDiffuseColors)
		{
			// Need to remove duplicate vertices
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;
			int vertexCount = VertexCount;
			
			var vertexMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var diffuseMap = new Dictionary<Int32, int>();
			var vertexIndices = new List<int>(vertexCount);
			var normalIndices = new List<int>(vertexCount);
			var diffuseIndices = new List<int>(vertexCount);

			int i;
			for(i = 0; i < mVertexBuffers.Length; i++)
			{
				var vb = mVertexBuffers[i];
				var vertexBufferSize = vb.Count*mVertexSize;
				lock(mRenderer.SyncRoot)
				{
					// Because our verterx buffers are DEFAULT bind Context.MapSubresource will not work on them
					// This effectively clones the buffer stream into a read, staging buffer, that we can read from.
					var srcSVB = new Buffer(mRenderer.Device,
					                        vertexBufferSize,
					                        ResourceUsage.Staging, BindFlags.None,
					                        CpuAccessFlags.Read, ResourceOptionFlags.None,
					                        mVertexSize);
					try
					{
						mRenderer.Context.CopyResource(vb.VertexBuffer, srcSVB);
						DataStream stream;
						mRenderer.Context.MapSubresource(srcSVB, 0, MapMode.Read, MapFlags.None, out stream);
						for(var x = 0; x < vb.Count; x++)
						{
							stream.Seek(x*mVertexSize, System.IO.SeekOrigin.Begin);
							var  p = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); // Position
							int index;
							if(!vertexMap.TryGetValue(p, out index))
							{
								index = vertexMap.Count;
								vertexMap[p] = index;
							}
							vertexIndices.Add(index);
							
							var n = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); //Normal
							if(!normalMap.TryGetValue(n, out index))
							{
								index = normalMap.Count;
								normalMap[n] = index;
							}
							normalIndices.Add(index);
							
							// ToRgba packs the Color4 into one Int32 with 8 bits per channel, and
							// that integer is the merge key. The color is read after the normal,
							// 24 bytes into the vertex, as in VertexPND.
							var dif = stream.ReadColor4().ToRgba();
							if(!diffuseMap.TryGetValue(dif, out index))
							{
								index = diffuseMap.Count;
								diffuseMap[dif] = index;
							}

							diffuseIndices.Add(index);
						}
					}
					finally
					{
						mRenderer.Context.UnmapSubresource(srcSVB, 0);
						srcSVB.Dispose();
					}
				}
			}

			pVertices = vertexMap.Keys.ToArray();
			pNormals = normalMap.Keys.ToArray();
			pDiffuseColors = new BBColor4[diffuseMap.Keys.Count];
			int iter = 0;
			foreach (var color in diffuseMap.Keys)
			{
				// The packed integer is passed to BBColor4's constructor, so the returned colors
				// carry only 8-bit precision.
				pDiffuseColors[iter++] = new BBColor4(color);
			}
			
			var faces = new List<U3DBaseFace>();
			
			var allIndices = GetIndices();
			var attributes = GetAttributes();
			
			for(i = 0; i < allIndices.Length; i+=3)
			{
				int faceIndex = i/3;
				
				var cornerInfo = new []
				{
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo()
				};
				
				cornerInfo[0].PositionIndex = (uint)vertexIndices[allIndices[i]];
				cornerInfo[0].NormalIndex = (uint)normalIndices[allIndices[i]];
				cornerInfo[0].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i]];
				
				cornerInfo[1].PositionIndex = (uint)vertexIndices[allIndices[i+1]];
				cornerInfo[1].NormalIndex = (uint)normalIndices[allIndices[i+1]];
				cornerInfo[1].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i+1]];

				
				cornerInfo[2].PositionIndex = (uint)vertexIndices[allIndices[i+2]];
				cornerInfo[2].NormalIndex = (uint)normalIndices[allIndices[i+2]];
				cornerInfo[2].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i + 2]];
				
				if(cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex
				   || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex
				   || cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
				{
					continue;
				}
				
				faces.Add(new U3DBaseFace(attributes[faceIndex], cornerInfo));
			}
			
			return faces.ToArray();
		}
		
		/// <summary>
		/// Extends the PND read-back with a fourth table for specular colors, read after the
		/// diffuse color as in VertexPNDS. Diffuse and specular are merged separately, so a vertex
		/// can share its diffuse entry with one vertex and its specular entry with another.
		/// </summary>
		private U3DBaseFace[] GetFaces_PNDS(out BBVector3[] pVertices, out BBVector3[] pNormals, out BBColor4[] pDiffuseColors, out BBColor4[] pSpecularColors)
		{
			// Need to remove duplicate vertices
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;
			pSpecularColors = null;
			int vertexCount = VertexCount;

			var vertexMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var vertexIndices = new List<int>(vertexCount);
			var normalIndices = new List<int>(vertexCount);
			
			var diffuseMap = new Dictionary<Int32, int>();
			var specularMap = new Dictionary<Int32, int>();
			var diffuseIndices = new List<int>(vertexCount);
			var specularIndices = new List<int>(vertexCount);

			int i;
			for(i = 0; i < mVertexBuffers.Length; i++)
			{
				var vb = mVertexBuffers[i];
				var vertexBufferSize = vb.Count*mVertexSize;
				lock(mRenderer.SyncRoot)
				{
					// Because our verterx buffers are DEFAULT bind Context.MapSubresource will not work on them
					// This effectively clones the buffer stream into a read, staging buffer, that we can read from.
					var srcSVB = new Buffer(mRenderer.Device,
					                        vertexBufferSize,
					                        ResourceUsage.Staging, BindFlags.None,
					                        CpuAccessFlags.Read, ResourceOptionFlags.None,
					                        mVertexSize);
					try
					{
						mRenderer.Context.CopyResource(vb.VertexBuffer, srcSVB);
						DataStream stream;
						mRenderer.Context.MapSubresource(srcSVB, 0, MapMode.Read, MapFlags.None, out stream);
						for(var x = 0; x < vb.Count; x++)
						{
							stream.Seek(x*mVertexSize, System.IO.SeekOrigin.Begin);
							var p = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); // Position
							int index;
							if(!vertexMap.TryGetValue(p, out index))
							{
								index = vertexMap.Count;
								vertexMap[p] = index;
							}
							vertexIndices.Add(index);
							
							var n = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); //Normal
							if(!normalMap.TryGetValue(n, out index))
							{
								index = normalMap.Count;
								normalMap[n] = index;
							}
							normalIndices.Add(index);
							
							var dif = stream.ReadColor4().ToRgba();
							if(!diffuseMap.TryGetValue(dif, out index))
							{
								index = diffuseMap.Count;
								diffuseMap[dif] = index;
							}
							diffuseIndices.Add(index);
							
							var spec = stream.ReadColor4().ToRgba();
							if(!specularMap.TryGetValue(spec, out index))
							{
								index = specularMap.Count;
								specularMap[spec] = index;
							}
							specularIndices.Add(index);
						}
					}
					finally
					{
						mRenderer.Context.UnmapSubresource(srcSVB, 0);
						srcSVB.Dispose();
					}
				}
			}

			pVertices = vertexMap.Keys.ToArray();
			pNormals = normalMap.Keys.ToArray();
			
			pDiffuseColors = new BBColor4[diffuseMap.Keys.Count];
			int iter = 0;
			foreach (var color in diffuseMap.Keys)
			{
				pDiffuseColors[iter++] = new BBColor4(color);
			}
			
			// Specular colors are rebuilt from their packed values in the same way as the diffuse
			// ones.
			pSpecularColors = new BBColor4[specularMap.Keys.Count];
			iter = 0;
			foreach (var color in specularMap.Keys)
			{
				pSpecularColors[iter++] = new BBColor4(color);
			}
			
			var faces = new List<U3DBaseFace>();
			
			var allIndices = GetIndices();
			var attributes = GetAttributes();
			
			for(i = 0; i < allIndices.Length; i+=3)
			{
				var faceIndex = i/3;
				
				var cornerInfo = new []
				{
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo()
				};
				
				cornerInfo[0].PositionIndex = (uint)vertexIndices[allIndices[i]];
				cornerInfo[0].NormalIndex = (uint)normalIndices[allIndices[i]];
				cornerInfo[0].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i]];
				cornerInfo[0].SpecularColorIndex = (uint)specularIndices[allIndices[i]];
				
				cornerInfo[1].PositionIndex = (uint)vertexIndices[allIndices[i+1]];
				cornerInfo[1].NormalIndex = (uint)normalIndices[allIndices[i+1]];
				cornerInfo[1].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i+1]];
				cornerInfo[1].SpecularColorIndex = (uint)specularIndices[allIndices[i+1]];

				
				cornerInfo[2].PositionIndex = (uint)vertexIndices[allIndices[i+2]];
				cornerInfo[2].NormalIndex = (uint)normalIndices[allIndices[i+2]];
				cornerInfo[2].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i+2]];
				cornerInfo[2].SpecularColorIndex = (uint)specularIndices[allIndices[i+2]];
				
				if(cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex
				   || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex
				   || cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
				{
					continue;
				}
				
				faces.Add(new U3DBaseFace(attributes[faceIndex], cornerInfo));
			}
			
			return faces.ToArray();
		}
		
		/// <summary>
		/// Like GetFaces_PN plus texture coordinates. Each vertex yields one coordinate per texture
		/// layer, taken from the first shading description of pCLODMesh, and every coordinate is
		/// merged into a shared table. A corner then takes as many coordinate indices as the
		/// shading description of its face's attribute lists.
		/// </summary>
		private U3DBaseFace[] GetFaces_PNT(U3DBlockCLODMesh pCLODMesh, out BBVector3[] pVertices, out BBVector3[] pNormals, out U3DTextureCoord[] pTextureCoords)
		{
			// Need to remove duplicate vertices
			pVertices = null;
			pNormals = null;
			pTextureCoords = null;
			var vertexCount = VertexCount;
			
			var vertexMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var coordMap = new Dictionary<U3DTextureCoord, int>();
			
			var vertexIndices = new List<int>(vertexCount);
			var normalIndices = new List<int>(vertexCount);
			// One list per vertex, since a vertex can carry several texture layers; each inner
			// list holds table indices in layer order.
			var coordIndices = new List<List<int>>(vertexCount);

			int i;
			for(i = 0; i < mVertexBuffers.Length; i++)
			{
				var vb = mVertexBuffers[i];
				var vertexBufferSize = vb.Count*mVertexSize;
				lock(mRenderer.SyncRoot)
				{
					// Because our verterx buffers are DEFAULT bind Context.MapSubresource will not work on them
					// This effectively clones the buffer stream into a read, staging buffer, that we can read from.
					var srcSVB = new Buffer(mRenderer.Device,
					                        vertexBufferSize,
					                        ResourceUsage.Staging, BindFlags.None,
					                        CpuAccessFlags.Read, ResourceOptionFlags.None,
					                        mVertexSize);
					try
					{
						mRenderer.Context.CopyResource(vb.VertexBuffer, srcSVB);
						DataStream stream;
						mRenderer.Context.MapSubresource(srcSVB, 0, MapMode.Read, MapFlags.None, out stream);
						for(var x = 0; x < vb.Count; x++)
						{
							stream.Seek(x*mVertexSize, System.IO.SeekOrigin.Begin);
							var p = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); // Position
							int index;
							if(!vertexMap.TryGetValue(p, out index))
							{
								index = vertexMap.Count;
								vertexMap[p] = index;
							}
							vertexIndices.Add(index);
							
							var n = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); //Normal
							if(!normalMap.TryGetValue(n, out index))
							{
								index = normalMap.Count;
								normalMap[n] = index;
							}
							normalIndices.Add(index);
							
							// Consumes this vertex's texture coordinate floats from the stream,
							// which is positioned just after the normal, at byte 24 of the vertex.
							var coords = GetTextureCoords(stream, pCLODMesh);
							var indexList = new List<int>(coords.Length);
							foreach (var coord in coords)
							{
								if(!coordMap.TryGetValue(coord, out index))
								{
									index = coordMap.Count;
									coordMap[coord] = index;
								}
								indexList.Add(index);
							}
							coordIndices.Add(indexList);
						}
					}
					finally
					{
						mRenderer.Context.UnmapSubresource(srcSVB, 0);
						srcSVB.Dispose();
					}
				}
			}

			pVertices = vertexMap.Keys.ToArray();
			pNormals = normalMap.Keys.ToArray();
			// No comparer is passed, so U3DTextureCoord's own equality decides which coordinates
			// merge.
			pTextureCoords = coordMap.Keys.ToArray();
			
			var faces = new List<U3DBaseFace>();
			
			var allIndices = GetIndices();
			var attributes = GetAttributes();
			
			for(i = 0; i < allIndices.Length; i+=3)
			{
				var faceIndex = i/3;
				// The layer count comes from the shading description indexed by this face's
				// attribute. The attribute must therefore be a valid index into
				// ShadingDescriptions, and its layer count must not exceed the coordinates read
				// per vertex.
				var texCoordCount = pCLODMesh.MeshDescription.ShadingDescriptions[(int)attributes[faceIndex]].TextureCoordDimensions.Count;
				
				var cornerInfo = new []
				{
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo()
				};
				
				cornerInfo[0].PositionIndex = (uint)vertexIndices[allIndices[i]];
				cornerInfo[0].NormalIndex = (uint)normalIndices[allIndices[i]];
				cornerInfo[0].TextureCoordIndex = new uint[texCoordCount];
				var _indices = coordIndices[allIndices[i]];
				for(var x = 0; x < texCoordCount; x++)
				{
					cornerInfo[0].TextureCoordIndex[x] = (uint)_indices[x];
				}
				
				cornerInfo[1].PositionIndex = (uint)vertexIndices[allIndices[i+1]];
				cornerInfo[1].NormalIndex = (uint)normalIndices[allIndices[i+1]];
				cornerInfo[1].TextureCoordIndex = new uint[texCoordCount];
				_indices = coordIndices[allIndices[i+1]];
				for(var x = 0; x < texCoordCount; x++)
				{
					cornerInfo[1].TextureCoordIndex[x] = (uint)_indices[x];
				}
				
				cornerInfo[2].PositionIndex = (uint)vertexIndices[allIndices[i+2]];
				cornerInfo[2].NormalIndex = (uint)normalIndices[allIndices[i+2]];
				cornerInfo[2].TextureCoordIndex = new uint[texCoordCount];
				_indices = coordIndices[allIndices[i+2]];
				for(var x = 0; x < texCoordCount; x++)
				{
					cornerInfo[2].TextureCoordIndex[x] = (uint)_indices[x];
				}
				
				if(cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex
				   || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex
				   || cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
				{
					continue;
				}
				
				faces.Add(new U3DBaseFace(attributes[faceIndex], cornerInfo));
			}
			
			return faces.ToArray();
		}
		
		/// <summary>
		/// Combines the PNT read-back with a diffuse table. Reads follow VertexPNTD's field order,
		/// so the diffuse color is read after the texture coordinate floats.
		/// </summary>
		private U3DBaseFace[] GetFaces_PNTD(U3DBlockCLODMesh pCLODMesh, out BBVector3[] pVertices, out BBVector3[] pNormals, out BBColor4[] pDiffuseColors, out U3DTextureCoord[] pTextureCoords)
		{
			// Need to remove duplicate vertices
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;
			pTextureCoords = null;
			
			var vertexCount = VertexCount;
			
			var vertexMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var coordMap = new Dictionary<U3DTextureCoord, int>();
			var diffuseMap = new Dictionary<Int32, int>();
			
			var vertexIndices = new List<int>(vertexCount);
			var normalIndices = new List<int>(vertexCount);
			var coordIndices = new List<List<int>>(vertexCount);
			var diffuseIndices = new List<int>(vertexCount);

			int i;
			for(i = 0; i < mVertexBuffers.Length; i++)
			{
				var vb = mVertexBuffers[i];
				var vertexBufferSize = vb.Count*mVertexSize;
				lock(mRenderer.SyncRoot)
				{
					// Because our verterx buffers are DEFAULT bind Context.MapSubresource will not work on them
					// This effectively clones the buffer stream into a read, staging buffer, that we can read from.
					var srcSVB = new Buffer(mRenderer.Device,
					                        vertexBufferSize,
					                        ResourceUsage.Staging, BindFlags.None,
					                        CpuAccessFlags.Read, ResourceOptionFlags.None,
					                        mVertexSize);
					try
					{
						mRenderer.Context.CopyResource(vb.VertexBuffer, srcSVB);
						DataStream stream;
						mRenderer.Context.MapSubresource(srcSVB, 0, MapMode.Read, MapFlags.None, out stream);
						for(var x = 0; x < vb.Count; x++)
						{
							stream.Seek(x*mVertexSize, System.IO.SeekOrigin.Begin);
							var p = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); // Position
							int index;
							if(!vertexMap.TryGetValue(p, out index))
							{
								index = vertexMap.Count;
								vertexMap[p] = index;
							}
							vertexIndices.Add(index);
							
							var n = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); //Normal
							if(!normalMap.TryGetValue(n, out index))
							{
								index = normalMap.Count;
								normalMap[n] = index;
							}
							normalIndices.Add(index);
							
							var coords = GetTextureCoords(stream, pCLODMesh);
							var indexList = new List<int>(coords.Length);
							foreach (var coord in coords)
							{
								if(!coordMap.TryGetValue(coord, out index))
								{
									index = coordMap.Count;
									coordMap[coord] = index;
								}
								indexList.Add(index);
							}
							coordIndices.Add(indexList);
							
							// With the two texture floats of VertexPNTD consumed, this read starts
							// at byte 32 of the vertex.
							var dif = stream.ReadColor4().ToRgba();
							if(!diffuseMap.TryGetValue(dif, out index))
							{
								index = diffuseMap.Count;
								diffuseMap[dif] = index;
							}
							diffuseIndices.Add(index);
						}
					}
					finally
					{
						mRenderer.Context.UnmapSubresource(srcSVB, 0);
						srcSVB.Dispose();
					}
				}
			}

			pVertices = vertexMap.Keys.ToArray();
			pNormals = normalMap.Keys.ToArray();
			pTextureCoords = coordMap.Keys.ToArray();
			pDiffuseColors = new BBColor4[diffuseMap.Keys.Count];
			int iter = 0;
			foreach (var color in diffuseMap.Keys)
			{
				pDiffuseColors[iter++] = new BBColor4(color);
			}
			
			var faces = new List<U3DBaseFace>();
			
			var allIndices = GetIndices();
			var attributes = GetAttributes();
			
			for(i = 0; i < allIndices.Length; i+=3)
			{
				var faceIndex = i/3;
				var texCoordCount = pCLODMesh.MeshDescription.ShadingDescriptions[(int)attributes[faceIndex]].TextureCoordDimensions.Count;
				
				var cornerInfo = new []
				{
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo()
				};
				
				cornerInfo[0].PositionIndex = (uint)vertexIndices[allIndices[i]];
				cornerInfo[0].NormalIndex = (uint)normalIndices[allIndices[i]];
				cornerInfo[0].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i]];
				cornerInfo[0].TextureCoordIndex = new uint[texCoordCount];
				var _indices = coordIndices[allIndices[i]];
				for(var x = 0; x < texCoordCount; x++)
				{
					cornerInfo[0].TextureCoordIndex[x] = (uint)_indices[x];
				}
				
				cornerInfo[1].PositionIndex = (uint)vertexIndices[allIndices[i+1]];
				cornerInfo[1].NormalIndex = (uint)normalIndices[allIndices[i+1]];
				cornerInfo[1].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i+1]];
				cornerInfo[1].TextureCoordIndex = new uint[texCoordCount];
				_indices = coordIndices[allIndices[i+1]];
				for(var x = 0; x < texCoordCount; x++)
				{
					cornerInfo[1].TextureCoordIndex[x] = (uint)_indices[x];
				}
				
				cornerInfo[2].PositionIndex = (uint)vertexIndices[allIndices[i+2]];
				cornerInfo[2].NormalIndex = (uint)normalIndices[allIndices[i+2]];
				cornerInfo[2].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i + 2]];
				cornerInfo[2].TextureCoordIndex = new uint[texCoordCount];
				_indices = coordIndices[allIndices[i+2]];
				for(var x = 0; x < texCoordCount; x++)
				{
					cornerInfo[2].TextureCoordIndex[x] = (uint)_indices[x];
				}
				
				if(cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex
				   || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex
				   || cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
				{
					continue;
				}
				
				faces.Add(new U3DBaseFace(attributes[faceIndex], cornerInfo));
			}
			
			return faces.ToArray();
		}
		
		/// <summary>
		/// Reads all five attributes per vertex in VertexPNTDS order: position, normal, texture
		/// coordinates, diffuse, specular. Each goes into its own merge table, and each corner
		/// receives an index into every table.
		/// </summary>
		private U3DBaseFace[] GetFaces_PNTDS(U3DBlockCLODMesh pCLODMesh, out BBVector3[] pVertices, out BBVector3[] pNormals, out BBColor4[] pDiffuseColors, out BBColor4[] pSpecularColors, out U3DTextureCoord[] pTextureCoords)
		{
			// Need to remove duplicate vertices
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;
			pSpecularColors = null;
			pTextureCoords = null;
			
			int vertexCount = VertexCount;

			var vertexMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalMap = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var coordMap = new Dictionary<U3DTextureCoord, int>();

			var vertexIndices = new List<int>(vertexCount);
			var normalIndices = new List<int>(vertexCount);
			var coordIndices = new List<List<int>>(vertexCount);
			
			var diffuseMap = new Dictionary<Int32, int>();
			var specularMap = new Dictionary<Int32, int>();
			var diffuseIndices = new List<int>(vertexCount);
			var specularIndices = new List<int>(vertexCount);

			int i;
			for(i = 0; i < mVertexBuffers.Length; i++)
			{
				var vb = mVertexBuffers[i];
				var vertexBufferSize = vb.Count*mVertexSize;
				lock(mRenderer.SyncRoot)
				{
					// Because our verterx buffers are DEFAULT bind Context.MapSubresource will not work on them
					// This effectively clones the buffer stream into a read, staging buffer, that we can read from.
					var srcSVB = new Buffer(mRenderer.Device,
					                        vertexBufferSize,
					                        ResourceUsage.Staging, BindFlags.None,
					                        CpuAccessFlags.Read, ResourceOptionFlags.None,
					                        mVertexSize);
					try
					{
						mRenderer.Context.CopyResource(vb.VertexBuffer, srcSVB);
						DataStream stream;
						mRenderer.Context.MapSubresource(srcSVB, 0, MapMode.Read, MapFlags.None, out stream);
						for(var x = 0; x < vb.Count; x++)
						{
							stream.Seek(x*mVertexSize, System.IO.SeekOrigin.Begin);
							var p = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); // Position
							int index;
							if(!vertexMap.TryGetValue(p, out index))
							{
								index = vertexMap.Count;
								vertexMap[p] = index;
							}
							vertexIndices.Add(index);
							
							var n = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); //Normal
							if(!normalMap.TryGetValue(n, out index))
							{
								index = normalMap.Count;
								normalMap[n] = index;
							}
							normalIndices.Add(index);
							
							var coords = GetTextureCoords(stream, pCLODMesh);
							var indexList = new List<int>(coords.Length);
							foreach (var coord in coords)
							{
								if(!coordMap.TryGetValue(coord, out index))
								{
									index = coordMap.Count;
									coordMap[coord] = index;
								}
								indexList.Add(index);
							}
							coordIndices.Add(indexList);
							
							var dif = stream.ReadColor4().ToRgba();
							if(!diffuseMap.TryGetValue(dif, out index))
							{
								index = diffuseMap.Count;
								diffuseMap[dif] = index;
							}
							diffuseIndices.Add(index);
							
							var spec = stream.ReadColor4().ToRgba();
							if(!specularMap.TryGetValue(spec, out index))
							{
								index = specularMap.Count;
								specularMap[spec] = index;
							}
							specularIndices.Add(index);
						}
					}
					finally
					{
						mRenderer.Context.UnmapSubresource(srcSVB, 0);
						srcSVB.Dispose();
					}
				}
			}

			pVertices = vertexMap.Keys.ToArray();
			pNormals = normalMap.Keys.ToArray();
			pTextureCoords = coordMap.Keys.ToArray();
			
			pDiffuseColors = new BBColor4[diffuseMap.Keys.Count];
			int iter = 0;
			foreach (var color in diffuseMap.Keys)
			{
				pDiffuseColors[iter++] = new BBColor4(color);
			}
			
			pSpecularColors = new BBColor4[specularMap.Keys.Count];
			iter = 0;
			foreach (var color in specularMap.Keys)
			{
				pSpecularColors[iter++] = new BBColor4(color);
			}
			
			var faces = new List<U3DBaseFace>();
			
			var allIndices = GetIndices();
			var attributes = GetAttributes();
			
			for(i = 0; i < allIndices.Length; i+=3)
			{
				var faceIndex = i/3;
				var texCoordCount = pCLODMesh.MeshDescription.ShadingDescriptions[(int)attributes[faceIndex]].TextureCoordDimensions.Count;
				
				var cornerInfo = new []
				{
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo()
				};
				
				cornerInfo[0].PositionIndex = (uint)vertexIndices[allIndices[i]];
				cornerInfo[0].NormalIndex = (uint)normalIndices[allIndices[i]];
				cornerInfo[0].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i]];
				cornerInfo[0].SpecularColorIndex = (uint)specularIndices[allIndices[i]];
				cornerInfo[0].TextureCoordIndex = new uint[texCoordCount];
				var _indices = coordIndices[allIndices[i]];
				for(var x = 0; x < texCoordCount; x++)
				{
					cornerInfo[0].TextureCoordIndex[x] = (uint)_indices[x];
				}
				
				cornerInfo[1].PositionIndex = (uint)vertexIndices[allIndices[i+1]];
				cornerInfo[1].NormalIndex = (uint)normalIndices[allIndices[i+1]];
				cornerInfo[1].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i+1]];
				cornerInfo[1].SpecularColorIndex = (uint)specularIndices[allIndices[i+1]];
				cornerInfo[1].TextureCoordIndex = new uint[texCoordCount];
				_indices = coordIndices[allIndices[i+1]];
				for(var x = 0; x < texCoordCount; x++)
				{
					cornerInfo[1].TextureCoordIndex[x] = (uint)_indices[x];
				}
				
				cornerInfo[2].PositionIndex = (uint)vertexIndices[allIndices[i+2]];
				cornerInfo[2].NormalIndex = (uint)normalIndices[allIndices[i+2]];
				cornerInfo[2].DiffuseColorIndex = (uint)diffuseIndices[allIndices[i+2]];
				cornerInfo[2].SpecularColorIndex = (uint)specularIndices[allIndices[i+2]];
				cornerInfo[2].TextureCoordIndex = new uint[texCoordCount];
				_indices = coordIndices[allIndices[i+2]];
				for(var x = 0; x < texCoordCount; x++)
				{
					cornerInfo[2].TextureCoordIndex[x] = (uint)_indices[x];
				}
				
				if(cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex
				   || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex
				   || cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
				{
					continue;
				}
				
				faces.Add(new U3DBaseFace(attributes[faceIndex], cornerInfo));
			}
			
			return faces.ToArray();
		}
		
		/// <summary>
		/// Reads one U3DTextureCoord per texture layer from the stream's current position. The
		/// dimensions always come from ShadingDescriptions[0]. For each layer, a dimension of 1 to
		/// 4 reads that many floats into U, V, S and T in that order, and any other value reads
		/// nothing and leaves a default coordinate. For example, dimensions [2] read two floats,
		/// the layout's single Vector2. An empty dimension list returns an empty array.
		/// </summary>
		private U3DTextureCoord[] GetTextureCoords(DataStream pStream, U3DBlockCLODMesh pMesh)
		{
			var textureCoordDimensions = pMesh.MeshDescription.ShadingDescriptions[0].TextureCoordDimensions;
			var output = new U3DTextureCoord[textureCoordDimensions.Count];
			for(int i = 0; i < textureCoordDimensions.Count; i++)
			{
				var coordinates = new U3DTextureCoord();
				
				// A dimension of 1 fills only U; the remaining fields keep their default values.
				switch(textureCoordDimensions[i])
				{
					case 1:
						coordinates.U = pStream.ReadFloat();
						break;
					case 2:
						coordinates.U = pStream.ReadFloat();
						coordinates.V = pStream.ReadFloat();
						break;
					case 3:
						coordinates.U = pStream.ReadFloat();
						coordinates.V = pStream.ReadFloat();
						coordinates.S = pStream.ReadFloat();
						break;
					case 4:
						coordinates.U = pStream.ReadFloat();
						coordinates.V = pStream.ReadFloat();
						coordinates.S = pStream.ReadFloat();
						coordinates.T = pStream.ReadFloat();
						break;
				}
				output[i] = coordinates;
			}

			return output;
		}
		#endregion U3D Methods

		/// <summary>
		/// Draws the mesh assuming the shader has already been initialized.
		/// </summary>
		/// <param name="pWorldPosition">The world matrix of the mesh.</param>
		/// <param name="pShaders">One shader per attribute; when empty the mesh is drawn with its own attributes.</param>
		/// <param name="pRenderState">The current render state.</param>
		public override void Draw(BBMatrix44 pWorldPosition, List<Shader3D> pShaders, RenderState3D pRenderState)
		{
			// Does nothing once the renderer is disposed. The world matrix and rasterizer state
			// are set before the lock, and the buffers are bound and drawn inside it. Each vertex
			// buffer is bound, then each of its index buffers is drawn in full from offset 0,
			// because its indices are local to that vertex buffer.
			if (mRenderer == null || mRenderer.Disposed) return;
			// Build World Matrix
			Matrix worldMatrix = ASharpDXRenderer.ConvertToSharpDX(pWorldPosition);

			mRenderer.SetWorldMatrix(worldMatrix);
			

			// The vertex-mode rasterizer state is used only above feature level 9; on level 9,
			// vertex mode is handled below by switching to a point list.
			if (pRenderState.InVertexMode && !mRenderer.IsFeatureLevel9)
				mRenderer.SetVertexRasterizerState(mType);
			else
				mRenderer.SetRasterizerState(mType);
			
			lock(mRenderer.SyncRoot)
			{
				// A mesh whose constructor stopped early has null mVertexBuffers and draws
				// nothing.
				if (mRenderer.Context != null && mVertexBuffers != null)
				{
			
					for(var bufferIndex = 0; bufferIndex < mVertexBuffers.Length; bufferIndex++)
					{
						var bufferContainer = mVertexBuffers[bufferIndex];
						
						// This is strangely necessary, because Draw(x) does not work properly for 9_3 devices in vertex mode.
						// Please do not ask how this works.
						if (mRenderer.IsFeatureLevel9 && pRenderState.InVertexMode)
							mRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;
						else
							mRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
						
						
						// Bound at slot 0 with stride mVertexSize, for example 48 for PNTD.
						mRenderer.Context.InputAssembler.SetVertexBuffers(0,
						                                                  new VertexBufferBinding(
							                                                  bufferContainer.VertexBuffer,
							                                                  mVertexSize, 0));
						// Will be null if an error occured
						if(bufferContainer.IndexBuffers == null)
							return;
	
						// With no shaders, every index buffer is drawn with whatever shader is
						// already active.
						if(pShaders.Count == 0)
						{
							// Draw with meshes default attributes
							for (var index = 0; index < bufferContainer.IndexBuffers.Length; index++)
							{
								var indexBufferContainer = bufferContainer.IndexBuffers[index];
								mRenderer.Context.InputAssembler.SetIndexBuffer(indexBufferContainer.IndexBuffer, indexBufferContainer.Format, 0);
								mRenderer.Context.DrawIndexed(indexBufferContainer.Count, 0, 0);
							}
						}
						else
						{
							// Draw with provided attribtues
							for (var index = 0; index < bufferContainer.IndexBuffers.Length; index++)
							{
								var indexBufferContainer = bufferContainer.IndexBuffers[index];
								var attributeIndex = indexBufferContainer.AttributeIndex;
								// Index buffers whose attribute has no matching shader are not
								// drawn at all; with two shaders, for example, attribute 2 is
								// skipped.
								if(attributeIndex >= 0 && attributeIndex < pShaders.Count)
								{
									mRenderer.BeginShader(pShaders[attributeIndex]);
									mRenderer.Context.InputAssembler.SetIndexBuffer(indexBufferContainer.IndexBuffer,
								                                                indexBufferContainer.Format, 0);
									mRenderer.Context.DrawIndexed(indexBufferContainer.Count, 0, 0);
									mRenderer.EndShader(pShaders[attributeIndex]);
								}
							}
							
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws the outline of faces.
		/// </summary>
		/// <param name="pRenderState">The current render state, which supplies the line color.</param>
		/// <param name="pWorldMatrix">The world matrix of the mesh.</param>
		public override void DrawOutlineBuffer(RenderState3D pRenderState, BBMatrix44 pWorldMatrix)
		{
			// Draws face outlines in one of two ways. On feature level 9 it draws pre-built
			// colored line vertices as a line list. On other levels it binds each mesh vertex
			// buffer with an adjacency index buffer and draws triangles with adjacency under an
			// outline shader built from the line color. The color is read before the device check
			// so it can be compared with mLineColor.
			var argb = pRenderState.LineColor.ToArgb();
			if(mRenderer.Device == null || mRenderer.Device.IsDisposed)
				return;
			
			Matrix worldMatrix = ASharpDXRenderer.ConvertToSharpDX(pWorldMatrix);
			
			mRenderer.SetWorldMatrix(worldMatrix);
			
			// Reset our lines if we are switching from wireframe to other render mode, or we are in 9_3 and our line color changed.
			if(!mLinesInit || (mRenderer.IsFeatureLevel9 && argb != mLineColor))
				ResetLines(argb);
			
			// Level 9 bakes the color into the line vertices, which is why a new color forces new
			// buffers above. On other levels the color lives in the shader, and the buffers are
			// reused.
			if(mRenderer.IsFeatureLevel9)
			{
				mRenderer.SetRasterizerState(SharpDXShaderBank.ShaderType.Line);
				lock(mRenderer.SyncRoot)
				{
					if(mRenderer.Context != null)
					{
						mRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.LineList;
						for(var index = 0; index < mLineVBs.Count; index++)
						{
							// A non-indexed draw: mLineCounts holds each line buffer's vertex
							// count, two vertices per line, bound with a fixed 28-byte stride.
							mRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(mLineVBs[index], 28, 0));
							mRenderer.Context.Draw(mLineCounts[index], 0);
						}
					}
				}
			}
			else
			{
				// Set our line shader
				var outlineShader = new Shader3D(pRenderState.LineColor, 1f);
				// The shader gets the line color and 1f. It is begun before the locked draw and
				// ended after the lock is released.
				mRenderer.BeginShader(outlineShader);
				mRenderer.SetOutlineRasterizerState(mType);
				// strange dx bug only appears when in wireframe...
				lock(mRenderer.SyncRoot)
				{
					if(mRenderer.Context != null)
					{
						// Here mLineVBs[index] is an index buffer paired with the mesh vertex
						// buffer at the same position. ResetLines builds one such buffer on this
						// path, so one draw is issued.
						for(var index = 0; index < mLineVBs.Count; index++)
						{
							mRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleListWithAdjacency;
							mRenderer.Context.InputAssembler.SetVertexBuffers(0,
							                                                  new VertexBufferBinding(mVertexBuffers[index].VertexBuffer, mVertexSize, 0));
							mRenderer.Context.InputAssembler.SetIndexBuffer(mLineVBs[index],
							                                                Format.R32_UInt, 0);
							mRenderer.Context.DrawIndexed(mLineCounts[index], 0, 0);
						}
					}
				}
				mRenderer.EndShader(outlineShader);
			}
		}

		/// <summary>
		/// Rebuilds outline data from the mesh read back from the GPU. Positions from GetBBVertices
		/// and global indices from GetIndices feed an IndexProcessor, and ProcessPoints runs before
		/// either output is requested. Level 9 gets colored line vertex buffers from
		/// GetFaceOutlines, split by the primitive limit; other levels get one 32-bit index buffer
		/// from GetAdjacencyList. mLinesInit is set only when the method runs to the end.
		/// </summary>
		private void ResetLines(Int32 pLineColor)
		{
			var bbVerts = GetBBVertices().ToList();
			var indices = GetIndices().ToList();
			var indexProcessor = new IndexProcessor(bbVerts, indices);
			indexProcessor.ProcessPoints();
			List<PositionColored> lines;
			
			if(mRenderer.IsFeatureLevel9)
			{
				// Old line buffers are released before new ones replace them.
				if(mLineVBs != null)
				{
					foreach (var buffer in mLineVBs)
					{
						buffer.Dispose();
					}
				}
				
				mLineVBs = null;
				mLineCounts = null;
				lines = indexProcessor.GetFaceOutlines(pLineColor);
				mLineColor = pLineColor;
				lock(mRenderer.SyncRoot)
				{
					if(mRenderer.Disposed)
						return;
					// Two vertices per line, so maxPrim counts vertices. Lines are taken in pairs,
					// and a buffer closes once it holds more than maxPrim - 2 vertices. With
					// MaxPrimitiveCount 4, maxPrim is 8, so each buffer closes at 8 vertices, or
					// four lines.
					var maxPrim = mRenderer.MaxPrimitiveCount*2;
					mLineVBs = new List<Buffer>();
					mLineCounts = new List<int>();
					var currentLines = new List<SharpDXPositionColored>();
					
					// GetFaceOutlines is consumed two entries at a time, the start and end of one
					// line, so its count is expected to be even.
					for(int index = 0; index < lines.Count; index += 2)
					{
						var line = lines[index];
						var next = lines[index + 1];
						currentLines.Add(new SharpDXPositionColored(line));
						currentLines.Add(new SharpDXPositionColored(next));
						if(currentLines.Count > maxPrim - 2)
						{
							mLineVBs.Add(Buffer.Create(mRenderer.Device, BindFlags.VertexBuffer, currentLines.ToArray()));
							mLineCounts.Add(currentLines.Count);
							currentLines = new List<SharpDXPositionColored>();
						}
					}
					// Flushes the last, partly filled buffer; with no lines mLineVBs stays empty
					// and nothing is drawn.
					if(currentLines.Count > 0)
					{
						mLineVBs.Add(Buffer.Create(mRenderer.Device, BindFlags.VertexBuffer, currentLines.ToArray()));
						mLineCounts.Add(currentLines.Count);
						currentLines = new List<SharpDXPositionColored>();
					}
				}
			}
			else
			{
				var adjacencyList = indexProcessor.GetAdjacencyList();
				// Converted to uint to match the R32_UInt format DrawOutlineBuffer binds it with.
				var adjacencyIndices = adjacencyList.Select(i => (uint)i).ToArray();
				lock(mRenderer.SyncRoot)
				{
					if(mRenderer.Disposed)
						return;
					
					mLineVBs = new List<Buffer>(1){Buffer.Create(mRenderer.Device, BindFlags.IndexBuffer, adjacencyIndices)};
				}
				
				// This index count becomes the DrawIndexed count.
				mLineCounts = new List<Int32>(1){adjacencyList.Count};
			}
			
			mLinesInit = true;
		}
		/// <summary>
		/// Copies all sixteen elements under the same row and column names, without transposing.
		/// </summary>
		public BBMatrix44 ConvertMatrix(Matrix pM)
		{
			var mout = new BBMatrix44
			{
				M11 = pM.M11,
				M12 = pM.M12,
				M13 = pM.M13,
				M14 = pM.M14,

				M21 = pM.M21,
				M22 = pM.M22,
				M23 = pM.M23,
				M24 = pM.M24,

				M31 = pM.M31,
				M32 = pM.M32,
				M33 = pM.M33,
				M34 = pM.M34,

				M41 = pM.M41,
				M42 = pM.M42,
				M43 = pM.M43,
				M44 = pM.M44
			};
			return mout;
		}
		
		/// <summary>
		/// Returns all triangle indices as one array, reading each index buffer back through a
		/// staging buffer. Local indices are shifted by globalIndexOffset, the vertex count of all
		/// earlier vertex buffers, so they address the concatenated vertices of GetBBVertices. For
		/// example, with 100 vertices in the first buffer, local index 5 of the second becomes 105.
		/// The order is vertex buffer, then index buffer, the same as in GetAttributes.
		/// </summary>
		public override Int32[] GetIndices()
		{
			// IndexCount is 0 when there are no buffers, so sizing the array before the null check
			// is harmless.
			var output = new Int32[IndexCount];
			var outputIndex = 0;
			var globalIndexOffset = 0;
			
			if(mVertexBuffers == null)
				return new Int32[0];
			for (var index = 0; index < mVertexBuffers.Length; index++)
			{
				var bufferContainer = mVertexBuffers[index];
				foreach (var indexBuffer in bufferContainer.IndexBuffers)
				{
					lock(mRenderer.SyncRoot)
					{
						var unitSize = indexBuffer.Format == Format.R16_UInt ? 2 : 4;
						var vertexBufferSize = indexBuffer.Count*unitSize;
						// Because our verterx buffers are DEFAULT bind Context.MapSubresource will not work on them
						// This effectively clones the buffer stream into a read, staging buffer, that we can read from.
						var bufferClone = new Buffer(mRenderer.Device,
						                        vertexBufferSize,
						                        ResourceUsage.Staging, BindFlags.None,
						                        CpuAccessFlags.Read, ResourceOptionFlags.None, unitSize);
						mRenderer.Context.CopyResource(indexBuffer.IndexBuffer, bufferClone);
						DataStream stream;
						mRenderer.Context.MapSubresource(bufferClone, 0, MapMode.Read, MapFlags.None, out stream);
						if (indexBuffer.Format == Format.R16_UInt)
						{
							for(var x = 0; x < indexBuffer.Count; x++)
							{
								// The cast to ushort reads the 16-bit value as unsigned, so 40000
								// stays 40000 instead of turning negative.
								output[outputIndex + x] = (ushort)stream.ReadShort() + globalIndexOffset;
							}
						}
						else
						{
							for(var x = 0; x < indexBuffer.Count; x++)
							{
								output[outputIndex + x] = stream.ReadInt() + globalIndexOffset;
							}
						}
						mRenderer.Context.UnmapSubresource(bufferClone, 0);
						bufferClone.Dispose();
					}
					outputIndex += indexBuffer.Count;
				}
				// The offset grows by the vertex count, not the index count, because indices
				// address vertices.
				globalIndexOffset += bufferContainer.Count;
			}
			
			return output;
		}
		
		/// <summary>
		/// Gives one value per whole triangle, in the same order as GetIndices. The value is the
		/// stored AttributeIndex of the triangle's index buffer.
		/// </summary>
		public UInt32[] GetAttributes()
		{
			// Sized by FaceCount, which reads mVertexBuffers, so buffers must exist when this is
			// called.
			var output = new UInt32[FaceCount];
			var outputIndex = 0;
			for (var index = 0; index < mVertexBuffers.Length; index++)
			{
				var bufferContainer = mVertexBuffers[index];
				foreach (var indexBuffer in bufferContainer.IndexBuffers)
				{
					for(var x = 0; x < indexBuffer.Count; x+=3)
					{
						output[outputIndex++] = (uint)indexBuffer.AttributeIndex;
					}
				}
			}
			
			return output;
		}
		
		/// <summary>
		/// Returns an array of all vertices in the mesh in BB vector format.
		/// </summary>
		public override BBVector3[] GetBBVertices()
		{
			// Yes, we could have used a List<v>, however we know exactly what the VertexCount is.
			var buffer = new BBVector3[VertexCount];
			// With no buffers the array is empty; without a usable device it has the right length,
			// but every entry keeps its default value.
			if(mVertexBuffers==null)
				return buffer;
			lock(mRenderer.SyncRoot)
			{
				if(mRenderer.Device != null && !mRenderer.Device.IsDisposed)
				{
					var currentBufferIndex = 0;
					for (var i = 0; i < mVertexBuffers.Length; i++)
					{
						var vb = mVertexBuffers[i];
						var vertexBufferSize = vb.Count*mVertexSize;
						// Because our verterx buffers are DEFAULT bind Context.MapSubresource will not work on them
						// This effectively clones the buffer stream into a read, staging buffer, that we can read from.
						var srcSVB = new Buffer(mRenderer.Device,
						                        vertexBufferSize,
						                        ResourceUsage.Staging, BindFlags.None,
						                        CpuAccessFlags.Read, ResourceOptionFlags.None,
						                        mVertexSize);
						mRenderer.Context.CopyResource(vb.VertexBuffer, srcSVB);
						DataStream stream;
						mRenderer.Context.MapSubresource(srcSVB, 0, MapMode.Read, MapFlags.None, out stream);
						for(var x = 0; x < vb.Count; x++)
						{
							stream.Seek(x*mVertexSize, System.IO.SeekOrigin.Begin);
							// Only the first 12 bytes of each vertex are read, since Position
							// comes first in every layout.
							buffer[currentBufferIndex + x] = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); // Position
						}
						currentBufferIndex += vb.Count;
						mRenderer.Context.UnmapSubresource(srcSVB, 0);
						srcSVB.Dispose();
					}
				}
			}
			
			return buffer;
		}
		
		/// <summary>
		/// Returns an array of all vertices in the mesh in BB vector format, multiplying by an optional world matrix
		/// This was put in place since we need a fast Bounding box calculation.
		/// </summary>
		public override BBVector3[] GetBBVertices(Boolean pTransform, BBMatrix44 pWorldMatrix)
		{
			// Transforms the returned array in place; the GPU data is not changed.
			var verts = GetBBVertices();
			if(pTransform)
			{
				var m = pWorldMatrix;
				BBVector3.TransformCoordinate(ref verts, ref m);
			}
			return verts;
		}
		
		/// <summary>
		/// Returns each vertex position paired with its normal, together with the indices of the mesh.
		/// </summary>
		private void GetPointsAndNormals(out List<Tuple<BBVector3, BBVector3>> pPoints,  out List<Int32> pIndices)
		{
			// Pairs each position with the normal that follows it in the vertex, across all
			// buffers in order, so list positions match the global indices. GetIndices is called
			// after this lock is released and takes the lock itself.
			lock(mRenderer.SyncRoot)
			{
				// Yes, we could have used a List<v>, however we know exactly what the VertexCount is.
				pPoints = new List<Tuple<BBVector3, BBVector3>>(VertexCount);
				if(mRenderer.Device!=null)
				{
					for (var i = 0; i < mVertexBuffers.Length; i++)
					{
						var vb = mVertexBuffers[i];
						var vertexBufferSize = vb.Count*mVertexSize;
						// Because our verterx buffers are DEFAULT bind Context.MapSubresource will not work on them
						// This effectively clones the buffer stream into a read, staging buffer, that we can read from.
						var srcSVB = new Buffer(mRenderer.Device,
						                        vertexBufferSize,
						                        ResourceUsage.Staging, BindFlags.None,
						                        CpuAccessFlags.Read, ResourceOptionFlags.None,
						                        mVertexSize);
						mRenderer.Context.CopyResource(vb.VertexBuffer, srcSVB);
						DataStream stream;
						mRenderer.Context.MapSubresource(srcSVB, 0, MapMode.Read, MapFlags.None, out stream);
						for(var x = 0; x < vb.Count; x++)
						{
							stream.Seek(x * mVertexSize, System.IO.SeekOrigin.Begin);
							var point = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); // Position
							var normal = ASharpDXRenderer.ConvertToBBVector3(stream.ReadVector3()); //Normal
							pPoints.Add(new Tuple<BBVector3, BBVector3>(point, normal));
						}
						mRenderer.Context.UnmapSubresource(srcSVB, 0);
						srcSVB.Dispose();
					}
				}
			}
			pIndices = new List<int>(GetIndices());
		}
		
		/// <summary>
		/// Returns three empty lists and reads nothing from the GPU.
		/// </summary>
		private void GetVertexBuffers(out List<BBVector3> points,  out List<BBVector3> normals, out List<Tuple<Int32, Int32>> indices)
		{
			points = new List<BBVector3>(0);
			
			normals = new List<BBVector3>(0);
			
			indices = new List<Tuple<Int32, Int32>>(0);
		}
		
		/// <summary>
		/// Normally this would need to take a ray in vertex space.
		/// However, our verrtex space is currently mapped flatly into world space.
		/// </summary>
		/// <param name="pRay">The ray to test against the faces of the mesh.</param>
		/// <param name="pDistance">The distance to the nearest intersected face.</param>
		/// <returns>True if any face is intersected.</returns>
		public override Boolean Intersects(BBRay pRay, out Single pDistance)
		{
			// Tests every triangle against the ray and keeps the smallest distance. With no hit it
			// returns false, and pDistance stays Single.MaxValue. Positions are used as read from
			// the buffers, with no world transform applied.
			pDistance = Single.MaxValue;
			var intersected = false;
			Double dist;
			var verts = GetBBVertices();
			var indices = GetIndices();
			for (var i = 0; i < indices.Length; i+=3)
			{
				var p1 = verts[indices[i]];
				var p2 = verts[indices[i+1]];
				var p3 = verts[indices[i+2]];
				if (pRay.Intersect(p1, p2, p3, out dist))
				{
					intersected = true;
					if(dist < pDistance)
					{
						// The ray distance is a Double and is narrowed to Single for the result.
						pDistance = (Single)dist;
					}
				}
			}
			return intersected;
		}
	}
}
