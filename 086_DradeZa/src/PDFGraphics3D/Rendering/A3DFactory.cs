/*
 * Declares the abstract factory that renderer-neutral code calls to build drawable objects. A
 * derived factory picks the concrete type behind each returned A3DMesh, A3DPoints, A3DLines or
 * A3DTexture, and Renderer names the A3DRenderer they belong to. Geometry comes in as shape
 * dimensions, as text in a font, as vertex arrays or lists with index data, or as an IMesh3D, and
 * textures come in as raw bytes.
 */
using System;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util._3D;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics3D.Rendering
{
	public abstract class A3DFactory
	{
		// Properties //
		public abstract A3DRenderer Renderer { get; }

		// Shapes //
		public abstract A3DMesh CreateBox(float pWidth, float pHeight, float pDepth);
		/// <summary>
		/// Separate start and end radii let the two ends of the shape differ in size.
		/// </summary>
		public abstract A3DMesh CreateCylinder(float pRadiusStart, float pRadiusEnd, float pLength, int pSlice, int pStack);
		public abstract A3DMesh CreateSphere(float pRadius, int pSlice, int pStack);
		public abstract A3DMesh CreateTorus(float pInnerRadius, float pOuterRadius, int pSlice, int pStack);
		public abstract A3DMesh CreateText(IBBFont pFont, string pText, float pDeviation, float pExtrusion);
		public abstract A3DPoints CreatePoints(PositionColored[] pVertices);
		/// <summary>
		/// This overload takes no index data, and pIsLineStrip is false when the caller omits it.
		/// </summary>
		public abstract A3DLines CreateLines(PositionColored[] pVertices, bool pIsLineStrip = false);
		/// <summary>
		/// The Int16 and int overloads differ only in the width of the index array.
		/// </summary>
		public abstract A3DLines CreateLines(PositionColored[] pVertices, Int16[] pIndices);
		public abstract A3DLines CreateLines(PositionColored[] pVertices, int[] pIndices);
		public abstract A3DMesh CreateMesh(IMesh3D pMesh, float pMaterialAlpha = 1f);
		public abstract A3DMesh CreateMesh(PositionColored[] pVertexArr, int[] pIndexArr);

		// 3DBlock meshes	
		public abstract A3DMesh CreateMesh(BBVector3[] pVertexArr, int[] pIndexArr);
		public abstract A3DMesh CreateMesh(List<BBVector3> pVertexList, List<int> pIndexList);
		/// <summary>
		/// Every CreateMeshP* overload takes a UInt32 index buffer and an optional attribute buffer
		/// that is null when omitted. The overloads differ only in which per-vertex lists come with
		/// the positions.
		/// </summary>
		public abstract A3DMesh CreateMeshPN(List<BBVector3> pVertexList, UInt32[] pIndexBuffer, UInt32[] pAttributBuffer = null);
		public abstract A3DMesh CreateMeshPN(List<BBVector3> pPositionList, List<BBVector3> pNormalList, UInt32[] pIndexBuffer, UInt32[] pAttributBuffer = null);
		public abstract A3DMesh CreateMeshPND(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<int> pDiffuseList, UInt32[] pIndexBuffer, UInt32[] pAttributBuffer = null);
		public abstract A3DMesh CreateMeshPNDS(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<int> pDiffuseList, List<int> pSpecularList, UInt32[] pIndexBuffer, UInt32[] pAttributBuffer = null);
		/// <summary>
		/// Texture coordinates arrive as one flat list of doubles, with a separate UInt32 list of
		/// texture dimensions beside them.
		/// </summary>
		public abstract A3DMesh CreateMeshPNT(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<double> pTextureCoordList, List<UInt32> pTextureDimensions, UInt32[] pIndexBuffer, UInt32[] pAttributBuffer = null);
		public abstract A3DMesh CreateMeshPNTD(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<double> pTextureCoordList, List<UInt32> pTextureDimensions, List<int> pDiffuseList, UInt32[] pIndexBuffer, UInt32[] pAttributBuffer = null);
		public abstract A3DMesh CreateMeshPNTDS(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<double> pTextureCoordList, List<UInt32> pTextureDimensions, List<int> pDiffuseList, List<int> pSpecularList, UInt32[] pIndexBuffer, UInt32[] pAttributBuffer = null);

		// Textures //
		public abstract A3DTexture CreateTexture(byte[] pBytes);
	}
}
