/*
 * Reads a direction item: the shared base fields, an optional origin, a vector and user data, with
 * no Indent or Dedent trace markers around them. Building a 3D part and writing both throw
 * NotImplementedException, so a direction is available only as parsed data.
 */
using System;
using SlimDX.Direct3D9;
using SlimDX;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.ASM;
using DradeZa.Annotations;
namespace Mirilix.PRC.Types.RI
{
	public class PRCDirection : APRCRepresentationItem
	{
		private bool hasOrigin;

		private PRCVector3d origin;

		private PRCVector3d vector;

		private PRCUserData userData;

		public bool HasOrigin
		{
			get
			{
				return this.hasOrigin;
			}
			private set
			{
				this.hasOrigin = value;
			}
		}

		public PRCVector3d Origin
		{
			get
			{
				return this.origin;
			}
			private set
			{
				this.origin = value;
			}
		}

		public PRCVector3d Vector
		{
			get
			{
				return this.vector;
			}
			private set
			{
				this.vector = value;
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

		public PRCDirection()
			: base(234u)
		{
			this.HasOrigin = false;
			this.UserData = null;
		}

		internal static PRCDirection Read(PRCReader prcReader, bool pReadType = true)
		{
			// With pReadType true, the type code is read and checked; a mismatch returns null.
			if (pReadType && prcReader.ReadUnsignedInteger() != 234u)
			{
				return null;
			}
			PRCDirection pRCDirection = new PRCDirection();
			pRCDirection.ReadBase(prcReader);
			pRCDirection.HasOrigin = prcReader.ReadBoolean(null);
			// The origin is in the stream only when the flag is set; otherwise Origin keeps its
			// default.
			if (pRCDirection.HasOrigin)
			{
				pRCDirection.Origin = PRCVector3d.Read(prcReader, null);
			}
			// The vector always follows, whether or not an origin was present.
			pRCDirection.Vector = PRCVector3d.Read(prcReader, null);
			pRCDirection.UserData = PRCUserData.Read(prcReader);
			return pRCDirection;
		}

		internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO)
		{
			throw new NotImplementedException("direction.buildpart");
		}

		internal override void Write(PRCWriter pWriter)
		{
			throw new NotImplementedException();
		}
	}
}
