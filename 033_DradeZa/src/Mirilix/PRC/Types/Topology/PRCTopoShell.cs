/*
 * Reads a shell and its faces from a PRC stream and builds a Direct3D mesh from them. Each
 * PRCFaceInShell reads one face pointer and its orientation, then links the face back to the
 * shell. The shell itself must receive its connex through SetParentConnex before BoundingBoxMajor
 * or any face tolerance is used. Meshing walks the faces, registers one shader per face and lets
 * each face add itself. The orientation it passes comes from the stored byte and from whether the
 * shell is closed.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Content.Data;
using DradeZa.Util;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.Util._3D;
using SlimDX;


namespace Mirilix.PRC.Types.Topology
{
	public class PRCFaceInShell
	{
		private PRCTopoFace _Face;

		public PRCTopoFace Face
		{
			get { return _Face; }
			private set { _Face = value; }
		}

		private byte _Orientation;

		public byte Orientation
		{
			get { return _Orientation; }
			private set { _Orientation = value; }
		}

		public PRCFaceInShell(){}
		
		internal static PRCFaceInShell ReadPRCFaceInShell(PRCReader pReader, PRCTopoContext pContext, PRCTopoShell pShell)
		{
			PRCFaceInShell fis = new PRCFaceInShell();

			pReader.Indent("FaceInShell");
				fis.Face = PRCPtrTopology.ReadPRCPtrTopology(pReader, pContext) as PRCTopoFace;
				// A pointer that does not resolve to a face stops reading with an exception rather
				// than leaving a null face in the shell.
				if(fis.Face == null)
					throw new Exception("Null face in shell");
                    
				// The parent link is set here so the face can later reach the shell's IsClosed
				// flag, its bounding box and its connex.
				fis.Face.SetParentShell(pShell);
				fis.Orientation = pReader.ReadCharacter("Orientation");
			pReader.Dedent("FaceInShell");

		   return fis;
		}

		internal void AddToMesh(MeshInformation meshInfo, int shaderIndex)
		{
			// Orientation 0 and 2 give false and any other value gives true; an open shell then
			// flips the result, so value 1 in an open shell meshes with false.
			bool orientation = true;
			if(Orientation == 0)
				orientation = false;
			if(Orientation == 2)
			{
				orientation = false;
				PDFUtil.Report.MsgSilent("Uknown Face Orientation");
			}
			// Not all shells are closed (some are rendered as open)
			if(Face.Shell.IsClosed == false)
				orientation = !orientation;
			Face.AddToMesh(meshInfo, shaderIndex, orientation);
		}
	}

	public class PRCTopoShell : APRCTopo
	{
		private PRCBaseTopology _BaseTopology;

		public PRCBaseTopology BaseTopology
		{
			get { return _BaseTopology; }
			private set { _BaseTopology = value; }
		}

		private bool _IsClosed;

		public bool IsClosed
		{
			get { return _IsClosed; }
			private set { _IsClosed = value; }
		}

		private UInt32 _FaceCount;

		public UInt32 FaceCount
		{
			get { return _FaceCount; }
			private set { _FaceCount = value; }
		}

		private PRCFaceInShell[] _Faces;

		public PRCFaceInShell[] Faces
		{
			get { return _Faces; }
			private set { _Faces = value; }
		}

		private PRCTopoConnex _Connex;

		public PRCTopoConnex Connex
		{
			get { return _Connex; }
			private set { _Connex = value; }
		}

		public void SetParentConnex(PRCTopoConnex pConnex)
		{
			this.Connex = pConnex;
		}

        List<PRCVector3d> _pointList;

        public List<PRCVector3d> PointList
        {
            get { return _pointList; }
            private set { _pointList = value; }
        }
        
        /// <summary>
        /// Depends on Connex, which stays null until SetParentConnex is called.
        /// </summary>
        internal double BoundingBoxMajor()
		{
			return this.Connex.BoundingBoxMajor();
		}

		public PRCTopoShell() : base(PRCConstants.PRC_TYPE_TOPO_Shell, false) { }

		internal static PRCTopoShell ReadPRCTopoShell(PRCReader pReader, PRCTopoContext pContext, bool readType = true)
		{
			if (readType && pReader.ReadUnsignedInteger(null) != PRCConstants.PRC_TYPE_TOPO_Shell)
				return null;

			// Base Access
			pReader.Indent("TopoShell");
			PRCTopoShell shell = new PRCTopoShell();
			shell.BaseTopology = PRCBaseTopology.ReadPRCBaseTopology(pReader);

			// PHYSICALLY STORED
			shell.IsClosed = pReader.ReadBoolean("IsClosed");
			shell.FaceCount = pReader.ReadUnsignedInteger("FaceCount");

			List<PRCFaceInShell> faces = new List<PRCFaceInShell>();
			for(int i = 0; i < shell.FaceCount; i++)
			{
				pReader.WriteString("FaceInShell " + i);
				faces.Add(PRCFaceInShell.ReadPRCFaceInShell(pReader, pContext, shell));
			}
			shell.Faces = faces.ToArray();

			pReader.Dedent("TopoShell");
			return shell;
		}

		// The meshInfo passed in is filled with mesh data including texture array,
		// position/normal/uv for all vertices.
		internal void AddToMesh(MeshInformation meshInfo, Part3DData pData)
		{
			foreach(PRCFaceInShell face in this.Faces)
			{
				// A new shader is registered for every face, so the shader list grows by one per
				// face.
				int shaderIndex = meshInfo.AddShader(pData.GetShader());
				face.AddToMesh(meshInfo, shaderIndex);
			}
		}

		internal APart3D BuildPart(Part3DData pData)
		{
			// The mesh is sized from the shell's bounding box, so Connex must be set before this
			// call.
			MeshInformation meshInfo = new MeshInformation(this.BoundingBoxMajor());
			foreach(var face in Faces)
			{
				int shaderIndex = meshInfo.AddShader(pData.GetShader());
				face.AddToMesh(meshInfo, shaderIndex);
			}

			// BuildMesh uses the device held by pData, and the shader list collected above goes
			// with the mesh into the Part3DMesh.
			SlimDX.Direct3D9.Mesh mesh = meshInfo.BuildMesh(pData.ParentDevice);
			if(mesh == null) // this can happen if all triangles are degenerate
				return null;

			return new Part3DMesh(pData.ParentAnnotation, pData.Name, mesh, pData.ParentTransform, ModelVisible.Front, meshInfo.ShaderList);
		}
	}
}
