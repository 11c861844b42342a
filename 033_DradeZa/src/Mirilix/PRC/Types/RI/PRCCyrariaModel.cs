/*
 * Reads a solid or surface model item and builds it as a 3D part. Besides the shared base fields,
 * it reads an optional topology body reference and a closed flag. BuildPart tries the tessellation
 * first and returns that part directly. Only when there is no tessellation index, or the entry is
 * null, does it fall back to the exact topology body, scaled by its context. That body is shaded
 * from extra-geometry graphics information, or else from a style, the caller's shader or a default
 * shader.
 */
using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Misc;
using Mirilix.PRC.Types.Tess;
using Mirilix.PRC.Types.Topology;
using DradeZa.Annotations;
using SlimDX.Direct3D9;
using SlimDX;

namespace Mirilix.PRC.Types.RI
{
	public class PRCCyrariaModel : APRCRepresentationItem
	{
		public static int m_iCyrariaCount;

		private bool hasBody;

		private uint topoIndex;

		private uint bodyIndex;

		private bool isClosed;

		private PRCUserData userData;

		public bool HasBody
		{
			get
			{
				return this.hasBody;
			}
			private set
			{
				this.hasBody = value;
			}
		}

		public uint TopoIndex
		{
			get
			{
				return this.topoIndex;
			}
			private set
			{
				this.topoIndex = value;
			}
		}

		public uint BodyIndex
		{
			get
			{
				return this.bodyIndex;
			}
			private set
			{
				this.bodyIndex = value;
			}
		}

		public bool IsClosed
		{
			get
			{
				return this.isClosed;
			}
			private set
			{
				this.isClosed = value;
			}
		}

		public PRCUserData UserData
		{
			get
			{
				return this.userData;
			}
			private set
			{
				this.userData = value;
			}
		}

		public PRCCyrariaModel()
			: base(232u)
		{
			this.HasBody = false;
			this.TopoIndex = 0u;
			this.BodyIndex = 0u;
			this.IsClosed = false;
			this.UserData = null;
		}

		internal static PRCCyrariaModel Read(PRCReader prcReader, PRCFileStructure pFileStructure, bool pReadType = true)
		{
			if (pReadType && prcReader.ReadUnsignedInteger() != 232u)
			{
				return null;
			}
			prcReader.Indent("CyrariaModel");
			PRCCyrariaModel pRCCyrariaModel = new PRCCyrariaModel();
			pRCCyrariaModel.FileStructure = pFileStructure;
			pRCCyrariaModel.ReadBase(prcReader);
			pRCCyrariaModel.HasBody = prcReader.ReadBoolean("HasBody");
			if (pRCCyrariaModel.HasBody)
			{
				// These indices are in the stream only when HasBody is true, and are converted
				// from the stored one-based form to zero-based.
				pRCCyrariaModel.TopoIndex = prcReader.ReadUnsignedInteger("TopoIndex") - 1u;
				pRCCyrariaModel.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex") - 1u;
			}
			pRCCyrariaModel.IsClosed = prcReader.ReadBoolean("IsClosed");
			pRCCyrariaModel.UserData = PRCUserData.Read(prcReader);
			prcReader.Dedent("CyrariaModel");
			return pRCCyrariaModel;
		}

		internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO)
		{
			Matrix matrix = pParentMatrix;
			if (base.LocalCoordSystemIndex != -1)
			{
				// As with curves, when the index is not -1 the local coordinate system matrix is
				// applied before the parent matrix.
				matrix = this.FileStructure.FileStructureGlobals.GlobalData.CoordSystems[this.LocalCoordSystemIndex].GetTransformMatrix() * matrix;
			}
			string text = this.ContentPRCBaseWithGraphics.ContentPRCBase.Name;
			if (text == null)
			{
				text = "node";
			}
			if (base.TessIndex != -1)
			{
				int indexOfLineStyle = this.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
				// For the tessellation, the item's own line style wins, then the caller's shader.
				// With neither, the list stays null and is passed on as null.
				List<Shader3D> list = null;
				if (indexOfLineStyle != -1)
				{
					Shader3D shader3D = this.FileStructure.GetShader(indexOfLineStyle, pDevice);
					list = new List<Shader3D>(1);
					list.Add(shader3D);
				}
				else if (pShader != null)
				{
					list = new List<Shader3D>(1);
					list.Add(pShader);
				}
				APRCTessBase aPRCTessBase = this.FileStructure.FileStructureTessellation.Tessellations[base.TessIndex];
				if (aPRCTessBase != null)
				{
					return aPRCTessBase.BuildPart(pDevice, pAnnotation3D, text, matrix, ModelVisible.FrontAndBack, list);
				}
			}
			if (this.HasBody)
			{
				// Reaching the body path without exact geometry throws rather than returning null.
				if (this.FileStructure.FileStructureGeometry.ExactGeometry == null)
				{
					throw new Exception("null exact geometry in brepmodel buildpart");
				}
				PRCTopoContext pRCTopoContext = this.FileStructure.FileStructureGeometry.ExactGeometry.TopoContexts[(int)this.TopoIndex];
				if (pRCTopoContext == null)
				{
					return null;
				}
				// The context's scale factor is applied first, uniformly on all axes. With a
				// factor of 1000, a vertex at x = 0.001 reaches x = 1 before the local and parent
				// transforms.
				matrix = Matrix.Scaling((float)pRCTopoContext.ScaleFactor, (float)pRCTopoContext.ScaleFactor, (float)pRCTopoContext.ScaleFactor) * matrix;
				APRCTopoBody aPRCTopoBody = pRCTopoContext.Bodies[(int)this.BodyIndex];
				if (aPRCTopoBody == null)
				{
					return null;
				}

				PRCExtraGeometry pRCExtraGeometry;
				PRCGraphicsInformation pI;
				// Extra-geometry graphics are used only when all of these hold: the caller passed
				// no shader, extra-geometry contexts exist, and the context at the same topology
				// index has treat types. The per-body entry is then looked up by BodyIndex and
				// prepared before the body is built with it.
				if (pShader == null && this.FileStructure.FileStructureExtraGeometry.ContextCount > 0u && this.FileStructure.FileStructureExtraGeometry.Contexts[(int)this.TopoIndex].ContextGraphics.TreatTypeCount > 0u)
				{
					pRCExtraGeometry = this.FileStructure.FileStructureExtraGeometry.Contexts[(int)this.TopoIndex];
					pI = pRCExtraGeometry.ContextGraphics.GraphicInformation[(int)this.BodyIndex];
					pI.Prepare();
					return aPRCTopoBody.BuildPart(new Part3DData(pDevice, pAnnotation3D, text, matrix, pI, pRCTopoContext), this, pParentPO);
				}
				// Otherwise the shader comes from the line style's CreateShader, then from the
				// caller's shader, and finally from a default Shader3D, so the body always gets a
				// non-null shader.
				Shader3D shader3D2 = null;
				int indexOfLineStyle2 = this.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
				if (indexOfLineStyle2 != -1)
				{
					shader3D2 = this.FileStructure.FileStructureGlobals.GlobalData.Styles[indexOfLineStyle2].CreateShader(pDevice);
				}
				else if (pShader != null)
				{
					shader3D2 = pShader;
				}
				if (shader3D2 == null)
				{
					shader3D2 = new Shader3D();
				}
				return aPRCTopoBody.BuildPart(new Part3DData(pDevice, pAnnotation3D, text, matrix, shader3D2), this, pParentPO);
			}
			else
			{
				return null;
			}
		}

		internal override void Write(PRCWriter pWriter)
		{
			throw new NotImplementedException();
		}
	}
}
