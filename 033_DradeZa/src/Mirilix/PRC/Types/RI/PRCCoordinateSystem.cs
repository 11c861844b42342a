/*
 * Represents a coordinate system item. Curves and solid models apply its Transformation matrix
 * when their LocalCoordSystemIndex points at it in the global data. Read fills the shared base
 * fields, then the transformation and user data, between Indent and Dedent trace markers. Building
 * a 3D part or writing throws NotImplementedException.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Misc;
using DradeZa.Annotations;
namespace Mirilix.PRC.Types.RI
{
	public class PRCCoordinateSystem : APRCRepresentationItem
	{
		private APRCTransformation transformation;

		private PRCUserData userData;

		public APRCTransformation Transformation
		{
			get
			{
				return this.transformation;
			}
			private set
			{
				this.transformation = value;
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

		public PRCCoordinateSystem()
			: base(240u)
		{
			this.Transformation = null;
			this.UserData = null;
		}

		/// <summary>
		/// When pReadType is true, the type code is read and checked first. A mismatch returns null
		/// after that code has already been consumed.
		/// </summary>
		internal static PRCCoordinateSystem Read(PRCReader prcReader, bool pReadType = true)
		{
			if (pReadType && prcReader.ReadUnsignedInteger() != 240u)
			{
				return null;
			}
			prcReader.Indent("CoordinateSystem");
			PRCCoordinateSystem pRCCoordinateSystem = new PRCCoordinateSystem();
			pRCCoordinateSystem.ReadBase(prcReader);
			pRCCoordinateSystem.Transformation = APRCTransformation.Read(prcReader);
			pRCCoordinateSystem.UserData = PRCUserData.Read(prcReader);
			prcReader.Dedent("CoordinateSystem");
			return pRCCoordinateSystem;
		}

		internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO)
		{
			throw new NotImplementedException("coordinateSystem.BuildPart");
		}

		/// <summary>
		/// Requires Transformation to have been filled by Read.
		/// </summary>
		internal Matrix GetTransformMatrix()
		{
			return this.Transformation.TransformMatrix;
		}

		internal override void Write(PRCWriter pWriter)
		{
			throw new NotImplementedException();
		}
	}
}
