/*
 * Reads a curve item and builds it as a renderable group. After the shared base fields, it reads
 * an optional wire body reference made of topology context and body indices. BuildPart combines
 * the optional local coordinate system with the parent matrix and makes a single-color shader from
 * the line style. It prefers the wire body over the tessellation, and wraps either result in a
 * Part3DGroup keyed by name, GetUniqueKey and the parent product occurrence identifier.
 */
using System;
using System.Collections.Generic;
using DradeZa.Annotations;
using SlimDX.Direct3D9;
using SlimDX;
using Mirilix.PRC.Types.Misc;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.ASM;
using System.Drawing;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.Tess;
namespace Mirilix.PRC.Types.RI
{
	public class PRCCurve : APRCRepresentationItem
	{
		private bool hasWireBody;

		private uint topoIndex;

		private uint bodyIndex;

		private PRCUserData userData;

		public bool HasWireBody
		{
			get
			{
				return this.hasWireBody;
			}
			private set
			{
				this.hasWireBody = value;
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

		public PRCCurve()
			: base(233u)
		{
			this.HasWireBody = false;
			this.TopoIndex = 0u;
			this.BodyIndex = 0u;
			this.UserData = null;
		}

		internal static PRCCurve Read(PRCReader prcReader, PRCFileStructure pFileStructure, bool pReadType = true)
		{
			if (pReadType && prcReader.ReadUnsignedInteger() != 233u)
			{
				return null;
			}
			prcReader.Indent("Curve");
			PRCCurve pRCCurve = new PRCCurve();
			pRCCurve.FileStructure = pFileStructure;
			pRCCurve.ReadBase(prcReader);
			// The two indices are in the stream only when HasWireBody is true. One is subtracted
			// from each to make it zero-based.
			pRCCurve.HasWireBody = prcReader.ReadBoolean("HasWireBody");
			if (pRCCurve.HasWireBody)
			{
				pRCCurve.TopoIndex = prcReader.ReadUnsignedInteger("TopoIndex") - 1u;
				pRCCurve.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex") - 1u;
			}
			pRCCurve.UserData = PRCUserData.Read(prcReader);
			prcReader.Dedent("Curve");
			return pRCCurve;
		}

		internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO)
		{
			Matrix pParentMatrix2 = pParentMatrix;
			// A -1 index means no local system. Otherwise its matrix is multiplied on the left, so
			// under SlimDX's row-vector convention the local transform applies before the
			// parent's.
			if (base.LocalCoordSystemIndex != -1)
			{
				pParentMatrix2 = this.FileStructure.FileStructureGlobals.GlobalData.CoordSystems[base.LocalCoordSystemIndex].GetTransformMatrix() * pParentMatrix2;
			}
			// The color is white unless the graphics data names a line style. The chosen color
			// sets both ambient and diffuse of a new material.
			Color4 color = (Color4)Color.White;
			int indexOfLineStyle = base.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
			if (indexOfLineStyle != -1)
			{
				color = this.FileStructure.FileStructureGlobals.GlobalData.Styles[indexOfLineStyle].GetColor();
			}
			Shader3D shader3D = new Shader3D(new Material
			{
				Ambient = color,
				Diffuse = color
			});
			string text = this.ContentPRCBaseWithGraphics.ContentPRCBase.Name;
			if (text == null)
			{
				text = "nodeCurve";
			}
			// A wire body takes precedence. If the referenced body is null, the method returns
			// null without trying the tessellation.
			if (this.HasWireBody)
			{
				PRCTopoContext pRCTopoContext = this.FileStructure.FileStructureGeometry.ExactGeometry.TopoContexts[(int)this.TopoIndex];
				APRCTopoBody aPRCTopoBody = pRCTopoContext.Bodies[(int)this.BodyIndex];
				if (aPRCTopoBody != null)
				{
					APart3D item = aPRCTopoBody.BuildPart(new Part3DData(pDevice, pAnnotation3D, text, pParentMatrix2, shader3D), this, pParentPO);
					List<APart3D> list = new List<APart3D>();
					if (item != null)
					{
						list.Add(item);
					}
					// The group is created even when the body built nothing, in which case it
					// holds an empty child list. pParentPO must be non-null because its identifier
					// is part of the key.
					return new Part3DGroup(pDevice, pAnnotation3D, text, text + "." + this.GetUniqueKey() + pParentPO.GetIdentifier(), list, pParentMatrix2);
				}
				return null;
			}
			if (base.TessIndex != -1)
			{
				APRCTessBase aPRCTessBase = this.FileStructure.FileStructureTessellation.Tessellations[base.TessIndex];
				if (aPRCTessBase != null)
				{
					List<Shader3D> list2 = new List<Shader3D>(1);
					list2.Add(shader3D);
					// The tessellation is drawn front and back with the single curve shader.
					APart3D item2 = aPRCTessBase.BuildPart(pDevice, pAnnotation3D, text, pParentMatrix2, ModelVisible.FrontAndBack, list2);
					List<APart3D> list3 = new List<APart3D>();
					if (item2 != null)
					{
						list3.Add(item2);
					}
					return new Part3DGroup(pDevice, pAnnotation3D, text, text + "." + this.GetUniqueKey() + pParentPO.GetIdentifier(), list3, pParentMatrix2);
				}
				return null;
			}
			Console.WriteLine("TODO: prccurve with no body and no tess index");
			return null;
		}

		internal override void Write(PRCWriter pWriter)
		{
			throw new NotImplementedException();
		}
	}
}
