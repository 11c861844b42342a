/*
 * Reads a plane item: the shared base fields, an optional topology body reference and user data,
 * logged between Indent and Dedent markers. BuildPart and Write both throw
 * NotImplementedException.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.ASM;
using DradeZa.Annotations;
namespace Mirilix.PRC.Types.RI
{
	public class PRCPlane : APRCRepresentationItem
	{
		private bool hasBody;

		private uint topoIndex;

		private uint bodyIndex;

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

		/// <summary>
		/// Starts with no body and zero indices until Read fills them in.
		/// </summary>
		public PRCPlane()
			: base(235u)
		{
			this.HasBody = false;
			this.TopoIndex = 0u;
			this.BodyIndex = 0u;
			this.UserData = null;
		}

		internal static PRCPlane Read(PRCReader prcReader, bool pReadType = true)
		{
			// The type-code read is labeled for the trace; any code other than the plane's returns
			// null.
			if (pReadType && prcReader.ReadUnsignedInteger("RI_PLANE") != 235u)
			{
				return null;
			}
			prcReader.Indent("PRCPlane");
			PRCPlane pRCPlane = new PRCPlane();
			pRCPlane.ReadBase(prcReader);
			pRCPlane.HasBody = prcReader.ReadBoolean("HasBody");
			if (pRCPlane.HasBody)
			{
				// Unlike curves and models, these indices are kept exactly as read, with nothing
				// subtracted. They are in the stream only when HasBody is true.
				pRCPlane.TopoIndex = prcReader.ReadUnsignedInteger("TopoIndex");
				pRCPlane.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex");
			}
			pRCPlane.UserData = PRCUserData.Read(prcReader);
			prcReader.Dedent("PRCPlane");
			return pRCPlane;
		}

		internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO)
		{
			throw new NotImplementedException("plane.buildpart");
		}

		internal override void Write(PRCWriter pWriter)
		{
			throw new NotImplementedException();
		}
	}
}
