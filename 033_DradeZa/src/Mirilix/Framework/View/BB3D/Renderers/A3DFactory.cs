using System.Collections.Generic;
using System.Drawing;

using Mirilix.NORTEVEX;

namespace Mirilix.Framework.View.BB3D.Renderers
{
	/// <summary>
	/// Abstract source of every drawable object; each implementation builds shapes, lines, points
	/// and textures for its own renderer.
	/// </summary>
	public abstract class A3DFactory
	{
		public abstract A3DRenderer Renderer{ get;}

		public abstract A3DMesh CreateBox(float pWidth, float pHeight, float pDepth);

		public abstract A3DMesh CreateCylinder(float pRadiusStart, float pRadiusEnd, float pLength, int pSlice, int pStack);

		public abstract A3DMesh CreateSphere(float pRadius, int pSlice, int pStack);

		public abstract A3DMesh CreateTorus(float pInnerRadius, float pOuterRadius, int pSlice, int pStack);

		public abstract A3DMesh CreateText(Font pFont, string pText, float pDeviation, float pExtrusion);

		public abstract A3DPoints CreatePoints(PositionColored[] pVertices);

		/// <summary>
		/// With pIsLineStrip false the vertices are taken as separate segments, otherwise as one
		/// connected strip.
		/// </summary>
		public abstract A3DLines CreateLines(PositionColored[] pVertices, bool pIsLineStrip = false);
		/// <summary>
		/// Indexed overloads take 16-bit or 32-bit indices into pVertices.
		/// </summary>
		public abstract A3DLines CreateLines(PositionColored[] pVertices, short[] pIndices);
		public abstract A3DLines CreateLines(PositionColored[] pVertices, int[] pIndices);

		/// <summary>
		/// Indices in pIndexArr point into pVertexArr.
		/// </summary>
		public abstract A3DMesh CreateMesh(PositionColored[] pVertexArr, int[] pIndexArr);
		
		/// <param name="pVertexArr">no normal or color</param>
		public abstract A3DMesh CreateMesh(BBVector3[] pVertexArr, int[] pIndexArr);

		/// <param name="pVertexList">no normal or color</param>
		public abstract A3DMesh CreateMesh(List<BBVector3> pVertexList, List<int> pIndexList);

		/// <summary>
		/// Positions with an index buffer; the optional attribute buffer may be left null.
		/// </summary>
		public abstract A3DMesh CreateMeshPN(List<BBVector3> pIndexList, uint[] pIndexBuffer, uint[] pAttributBuffer = null);

		/// <summary>
		/// pPositionList[x] , pNormalList[y], and pDiffuseList[z] corrolate to eachother.
		/// pIndexBuffer must fall within one of those groups; do not use an index from 
		/// pPositionList and the next group from pNormalList.
		/// To share vertecies the pIndexBuffer must have multiple synced sets of x, y, and z in pIndexBuffer
		/// </summary>
		public abstract A3DMesh CreateMeshPND(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<int> pDiffuseList, uint[] pIndexBuffer, uint[] pAttributBuffer = null);

		/// <summary>
		/// pPositionList[x] , pNormalList[y], pDiffuseList[z] and pSpecularList[x] corrolate to eachother.
		/// pIndexBuffer must fall within one of those groups; do not use an index from 
		/// pPositionList and the next group from pNormalList.
		/// To share vertecies the pIndexBuffer must have multiple synced sets of x, y, z, and s in pIndexBuffer
		/// </summary>
		public abstract A3DMesh CreateMeshPNDS(List<BBVector3> pPositionList, 
                                                 List<BBVector3> pNormalList,
                                                 List<int> pDiffuseList,
                                                 List<int> pSpecularList,
                                                 uint[] pIndexBuffer, uint[] pAttributBuffer = null);

		/// <summary>
		/// Texture coordinates come as a flat list of doubles; pTextureDimensions gives how many
		/// values each coordinate uses.
		/// </summary>
		public abstract A3DMesh CreateMeshPNT(List<BBVector3> pPositionList,
                                               List<BBVector3> pNormalList,
                                               List<double> pTextureCoordList,
                                               List<uint> pTextureDimensions,
                                               uint[] pIndexBuffer, uint[] pAttributBuffer = null);

		public abstract A3DMesh CreateMeshPNTD(List<BBVector3> pPositionList,
                                                List<BBVector3> pNormalList,
                                                List<double> pTextureCoordList,
                                                List<uint> pTextureDimensions,
                                                List<int> pDiffuseList,
                                                uint[] pIndexBuffer, uint[] pAttributBuffer = null);

		public abstract A3DMesh CreateMeshPNTDS(List<BBVector3> pPositionList,
                                                 List<BBVector3> pNormalList,
                                                 List<double> pTextureCoordList,
                                                 List<uint> pTextureDimensions,
                                                 List<int> pDiffuseList,
                                                 List<int> pSpecularList,
                                                 uint[] pIndexBuffer, uint[] pAttributBuffer = null);

		/// <summary>
		/// Builds a texture from raw image bytes.
		/// </summary>
		public abstract A3DTexture CreateTexture(byte[] pBytes);
	}
}
