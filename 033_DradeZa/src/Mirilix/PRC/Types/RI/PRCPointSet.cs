/*
 * Reads a point set item and renders it as colored points. Read takes the shared base fields, a
 * point count, that many vectors and then user data. BuildPart gives every point the same color,
 * black unless a line style is named, and wraps one point part in a group.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.ASM;
using DradeZa.Annotations;
namespace Mirilix.PRC.Types.RI
{
	public class PRCPointSet : APRCRepresentationItem
	{
		private uint pointCount;

		private PRCVector3d[] points;

		private PRCUserData userData;

		public uint PointCount
		{
			get
			{
				return this.pointCount;
			}
			private set
			{
				this.pointCount = value;
			}
		}

		public PRCVector3d[] Points
		{
			get
			{
				return this.points;
			}
			private set
			{
				this.points = value;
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

		public PRCPointSet()
			: base(236u)
		{
			this.PointCount = 0u;
			this.Points = null;
			this.UserData = null;
		}

		internal static PRCPointSet Read(PRCReader prcReader, bool pReadType = true)
		{
			if (pReadType && prcReader.ReadUnsignedInteger() != 236u)
			{
				return null;
			}
			PRCPointSet pRCPointSet = new PRCPointSet();
			pRCPointSet.ReadBase(prcReader);
			// The count drives the loop below; a count of 0 gives an empty Points array rather
			// than null.
			pRCPointSet.PointCount = prcReader.ReadUnsignedInteger();
			List<PRCVector3d> pointList = new List<PRCVector3d>();
			for (uint i = 0u; i < pRCPointSet.PointCount; i++)
			{
				pointList.Add(PRCVector3d.Read(prcReader, null));
			}
			pRCPointSet.Points = pointList.ToArray();
			pRCPointSet.UserData = PRCUserData.Read(prcReader);
			return pRCPointSet;
		}

		internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO)
		{
			Color4 color = new Color4(0f, 0f, 0f);
			if (base.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle != -1)
			{
				color = this.FileStructure.FileStructureGlobals.GlobalData.Styles[base.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle].GetColor();
			}
			PositionColored[] array = new PositionColored[this.PointCount];
			for (int i = 0; i < this.PointCount; i++)
			{
				// Each point is converted to a Vector3 and paired with the color's ARGB value, so
				// PointCount must not exceed the length of Points.
				array[i] = new PositionColored(this.Points[i].ToVector3(), color.ToArgb());
			}
			Part3DPoint part3DPoint = new Part3DPoint(pDevice, pAnnotation3D, "pointset", array, pParentMatrix);
			List<APart3D> list = new List<APart3D>(1);
			list.Add(part3DPoint);
			// The parent matrix is given to both the point part and the group, and
			// LocalCoordSystemIndex is not consulted here.
			return new Part3DGroup(pDevice, pAnnotation3D, "pointsetgroup", list, pParentMatrix);
		}

		internal override void Write(PRCWriter pWriter)
		{
			throw new NotImplementedException();
		}
	}
}
