using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Content;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Geometry;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
	public abstract class APRCSurface : PRCDataType
	{
		protected int m_iCount;

		/// <summary>
		/// Get or sets a BaseGeometryData-data type. All geometric datatypes have this structure
		/// at the beginning or at least to a large extent.
		/// </summary>
		/// <value>The geometric information.</value>
		public PRCBaseGeometry GeometricInformation
		{
			get;
			private set;
		}

		/// <summary>
		/// Indicates whether the curve is extened by the parameter values to the trimmed
		/// surface's boundaries.
		/// </summary>
		/// <value>The type of the extend.</value>
		public uint ExtendType
		{
			get;
			private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="APRCSurface"/> class.
		/// </summary>
		/// <param name="pType">Type of the P.</param>
		public APRCSurface(uint pType) : base(pType, false)
		{
		}

		/// <summary>
		/// Reads the base.
		/// </summary>
		/// <param name="prcReader">The PRC reader.</param>
		protected void ReadBase(PRCReader prcReader)
		{
			GeometricInformation = PRCBaseGeometry.CreatePRCBaseGeometry(prcReader);
			ExtendType = prcReader.ReadUnsignedInteger("ExtendType");
		}

		/// <summary>
		/// Base method to write a surface.
		/// </summary>
		/// <param name="pWriter"></param>
		protected void WriteBase(PRCWriter pWriter)
		{
			GeometricInformation.Write(pWriter);
			pWriter.WriteUnsignedInteger(ExtendType);
		}

		/// <summary>
		/// Factories the method to create the surface object.
		/// </summary>
		/// <param name="prcReader">The PRC reader.</param>
		/// <returns></returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal static APRCSurface CreateAPRCSurface(PRCReader pPRCReader, PRCTopoContext pContext)
		{
			uint l_iSurfaceType = pPRCReader.ReadUnsignedInteger("Surface type");
			switch (l_iSurfaceType)
			{
				case (uint)Geometry.Type.SURFACE_BLEND_01:
					return PRCSurfaceBlend01.Read(pPRCReader, pContext, false);
				case (uint)Geometry.Type.SURFACE_BLEND_02:
					return PRCSurfaceBlend02.Read(pPRCReader, pContext, false);
				case (uint)Geometry.Type.SURFACE_BLEND_03:
					return PRCSurfaceBlend03.Read(pPRCReader, pContext, false);
				case (uint)Geometry.Type.SURFACE_BLEND_04:
					throw new NotImplementedException("surf_blend04");
				case (uint)Geometry.Type.SURFACE_CONE:
					return PRCSurfaceCone.Read(pPRCReader, false);
				case (uint)Geometry.Type.SURFACE_CYLINDER:
					return PRCSurfaceCylinder.Read(pPRCReader, false);
				case (uint)Geometry.Type.SURFACE_CYLINDRICAL:
					throw new NotImplementedException("surf_cylindrical");
				case (uint)Geometry.Type.SURFACE_EXTRUSION:
					throw new NotImplementedException("surf_extrusion");
				case (uint)Geometry.Type.SURFACE_FROMCURVES:
					throw new NotImplementedException("surf_fromcurves");
				case (uint)Geometry.Type.SURFACE_NURBS:
					return PRCSurfaceNURBS.Read(pPRCReader, false);
				case (uint)Geometry.Type.SURFACE_OFFSET:
					return PRCSurfaceOffset.Read(pPRCReader, pContext, false);
				case (uint)Geometry.Type.SURFACE_PIPE:
					return PRCSurfacePipe.Read(pPRCReader, pContext, false);
				case (uint)Geometry.Type.SURFACE_PLANE:
					return PRCSurfacePlane.Read(pPRCReader, false);
				case (uint)Geometry.Type.SURFACE_REVOLUTION:
					return PRCSurfaceRevolution.Read(pPRCReader, pContext, false);
				case (uint)Geometry.Type.SURFACE_RULED:
					throw new NotImplementedException("surf_ruled");
				case (uint)Geometry.Type.SURFACE_SPHERE:
					return PRCSurfaceSphere.Read(pPRCReader, false);
				case (uint)Geometry.Type.SURFACE_TORUS:
					return PRCSurfaceTorus.Read(pPRCReader, false);
				case (uint)Geometry.Type.SURFACE_TRANSFORM:
					throw new NotImplementedException("surf_transform");
				default:
					pPRCReader.WriteString("bad surface type: " + l_iSurfaceType);
					return null;
			}
		}

		/// <summary>
		/// Returns a 3D point at parameter UV represented as a 2d point
		/// </summary>
		/// <param name="pUV">The UV.</param>
		/// <returns></returns>
		internal BBVector3 GetPoint(BBVector2 pUV)
		{
			return GetPoint(pUV.X, pUV.Y);
		}

		/// <summary>
		/// Gets a 3D point at parameter u and v
		/// </summary>
		/// <param name="pU">The p U.</param>
		/// <param name="pV">The p V.</param>
		/// <returns></returns>
		internal abstract BBVector3 GetPoint(double pU, double pV);

		/// <summary>
		/// Determines whether [is u periodic].
		/// </summary>
		/// <returns>
		///   <c>true</c> if [is u periodic]; otherwise, <c>false</c>.
		/// </returns>
		internal abstract bool UIsPeriodic();

		/// <summary>
		/// Determines whether [is v periodic].
		/// </summary>
		/// <returns>
		///   <c>true</c> if [is v periodic]; otherwise, <c>false</c>.
		/// </returns>
		internal abstract bool VIsPeriodic();

		/// <summary>
		/// Parameterizes the specified p point.
		/// </summary>
		/// <param name="pPoint">The p point.</param>
		/// <returns></returns>
		internal abstract BBVector2 Parameterize(BBVector3 pPoint);

		/// <summary>
		/// Gets the normal.
		/// </summary>
		/// <param name="pU">The p U.</param>
		/// <param name="pV">The p V.</param>
		/// <returns></returns>
		internal abstract BBVector3 GetNormal(double pU, double pV);

		/// <summary>
		/// Adds the triangles to the mesh.
		/// </summary>
		/// <param name="pMeshInfo">The p mesh information.</param>
		/// <param name="pShaderIndex">Index of the p shader.</param>
		/// <param name="pOutwardFacingNormals">if set to <c>true</c> [p outward facing normals].</param>
		/// <param name="pTrimmingFace">The p trimming face.</param>
		internal abstract void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace);

		/// <summary>
		/// Determines whether this instance has interior points.
		/// </summary>
		internal virtual bool HasInteriorPoints()
		{
			return false;
		}

		/// <summary>
		/// Gets the length of U.
		/// </summary>
		/// <returns></returns>
		internal virtual double GetLengthU()
		{
			return Math.PI * 2;
		}

		/// <summary>
		/// Gets the length of V.
		/// </summary>
		/// <returns></returns>
		internal virtual double GetLengthV()
		{
			return Math.PI * 2;
		}

		/// <summary>
		/// Gets the flip mode.
		/// </summary>
		/// <returns></returns>
		internal virtual MeshTriangulator.FlipMode GetFlipMode()
		{
			return MeshTriangulator.FlipMode.DELAUNAY_2D;
		}

		/// <summary>
		/// Creates the interior points.
		/// </summary>
		/// <param name="pIndexLoops">The p index loops.</param>
		/// <param name="pTotalPoints">The p total points.</param>
		/// <param name="m_oLoopSet">The m_o loop set.</param>
		/// <returns></returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal virtual List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints, ParameterizedLoops.ParameterizedLoopSet m_oLoopSet)
		{
			throw new NotImplementedException();
		}
	}

	public class NurbsPoint
	{
		private double U_;
		private double V_;
		private BBVector3 m_oPosition;

		public NurbsPoint(double pU, double pV, BBVector3 pPosition)
		{
			U = pU;
			V = pV;
			Position = pPosition;
		}

		public double U {
			get { return U_; }
			set { U_ = value; }
		}

		public double V {
			get { return V_; }
			set { V_ = value; }
		}

		public BBVector3 Position {
			get { return m_oPosition; }
			set { m_oPosition = value; }
		}
	}

	public class NurbsFace
	{
		public NurbsPoint[] points;

		public NurbsFace()
		{
			points = new NurbsPoint[4];
			for (int l_iLoop = 0; l_iLoop < 4; l_iLoop++)
			{
				points[l_iLoop] = new NurbsPoint(0, 0, BBVector3.Zero);
			}
		}

		internal double u_average()
		{
			double l_fAverage = 0;
			for (int j = 0; j < 4; j++)
			{
				l_fAverage += points[j].U;
			}
			return l_fAverage / 4;
		}

		internal double v_average()
		{
			double l_fAverage = 0;
			for (int j = 0; j < 4; j++)
			{
				l_fAverage += points[j].V;
			}
			return l_fAverage / 4;
		}

		internal BBVector3 pos_average()
		{
			BBVector3 l_oAverage = BBVector3.Zero;
			for (int j = 0; j < 4; j++)
			{
				l_oAverage += points[j].Position;
			}
			return l_oAverage / 4;
		}
	}

	public class PRCDomain
	{
		public BBVector2 Min;
		public BBVector2 Max;

		public PRCDomain()
		{
			Min = BBVector2.Zero;
			Max = BBVector2.Zero;
		}

		public PRCDomain(BBVector2 pMin, BBVector2 pMax)
		{
			Min = pMin;
			Max = pMax;
		}

		/// <summary>
		/// Reads the specified pr c reader.
		/// </summary>
		/// <param name="pPRCReader">The pr c reader.</param>
		/// <returns></returns>
		internal static PRCDomain Read(PRCReader pPRCReader)
		{
			pPRCReader.Indent("Domain");
			var l_oPRCDomain = new PRCDomain();

			double l_fMinX = pPRCReader.ReadDouble("Min.x");
			double l_fMinY = pPRCReader.ReadDouble("Min.y");
			l_oPRCDomain.Min = new BBVector2(l_fMinX, l_fMinY);

			double l_fMaxX = pPRCReader.ReadDouble("Max.x");
			double l_fMaxY = pPRCReader.ReadDouble("Max.y");
			l_oPRCDomain.Max = new BBVector2(l_fMaxX, l_fMaxY);

			pPRCReader.Dedent("Domain");
			return l_oPRCDomain;
		}

		/// <summary>
		/// Writes the specified pWriter.
		/// </summary>
		/// <param name="pWriter">The pWriter.</param>
		internal void Write(PRCWriter pWriter)
		{
			pWriter.WriteDouble(Min.X);
			pWriter.WriteDouble(Min.Y);
			pWriter.WriteDouble(Max.X);
			pWriter.WriteDouble(Max.Y);
		}
	}

	public class PRCPtrSurface
	{
		/// <summary>
		/// Gets or sets a value indicating whether a surface is just a reference to another surface.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is reference; otherwise, <c>false</c>.
		/// </value>
		public bool IsReference
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the actual surface itself
		/// </summary>
		/// <value>
		/// The actual entity.
		/// </value>
		public APRCSurface ActualEntity
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the entity id - to reference another surface which has already been read.
		/// </summary>
		/// <value>
		/// The entity id.
		/// </value>
		public uint EntityId
		{
			get;
			private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PRCPtrSurface"/> class.
		/// </summary>
		public PRCPtrSurface()
		{
			IsReference = false;
			ActualEntity = null;
			EntityId = 0;
		}

		/// <summary>
		/// Reads a PRCPtrSurface.
		/// </summary>
		/// <param name="pPRCReader">The pPRCReader.</param>
		/// <param name="pContext">The pContext.</param>
		/// <returns></returns>
		/// <exception cref="System.IndexOutOfRangeException">Index was outside the bounds of the array.</exception>
		internal static PRCPtrSurface Read(PRCReader pPRCReader, PRCTopoContext pContext)
		{
			var l_oSurface = new PRCPtrSurface();
			pPRCReader.Indent("PtrSurface");
			{
				l_oSurface.IsReference = pPRCReader.ReadBoolean("IsReference");

				if (!l_oSurface.IsReference)
				{
					int l_iIndex = pContext.SurfaceReferenceDictionary.Count + 1;
					pContext.SurfaceReferenceDictionary[l_iIndex] = null;

					l_oSurface.ActualEntity = APRCSurface.CreateAPRCSurface(pPRCReader, pContext);

					pContext.SurfaceReferenceDictionary[l_iIndex] = l_oSurface.ActualEntity;
				}
				else
				{
					l_oSurface.EntityId = pPRCReader.ReadUnsignedInteger("Index");
					l_oSurface.ActualEntity = pContext.SurfaceReferenceDictionary[(int)l_oSurface.EntityId];
				}
			}
			pPRCReader.Dedent("PtrSurface");

			return l_oSurface;
		}

		/// <summary>
		/// Gets the actual surface.
		/// </summary>
		/// <param name="pContext">The pContext.</param>
		/// <returns></returns>
		internal APRCSurface GetActualSurface(PRCTopoContext pContext)
		{
			if (IsReference)
			{
				return pContext.SurfaceReferenceDictionary[(int)EntityId];
			}

			return ActualEntity;
		}

	}

	public class PRCSurfaceBlend01 : APRCSurface
	{
		/// <summary>
		/// Gets or sets the transformation.
		/// </summary>
		/// <value>
		/// The transformation.
		/// </value>
		public PRCSurfaceTransformation Transformation
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the UV parameterization.
		/// </summary>
		/// <value>
		/// The UV parameterization.
		/// </value>
		public PRCSurfaceUVParameterization UVParameterization
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the center curve.
		/// </summary>
		/// <value>
		/// The center curve.
		/// </value>
		public APRCCurve CenterCurve
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the origin curve.
		/// </summary>
		/// <value>
		/// The origin curve.
		/// </value>
		public APRCCurve OriginCurve
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the tangent curve.
		/// </summary>
		/// <value>
		/// The tangent curve.
		/// </value>
		public APRCCurve TangentCurve
		{
			get;
			private set;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="PRCSurfaceBlend01"/> class.
		/// </summary>
		public PRCSurfaceBlend01() : base((uint)Geometry.Type.SURFACE_BLEND_01)
		{
		}

		/// <summary>
		/// Reads a PRCSurfaceBlend01.
		/// </summary>
		/// <param name="pPRCReader">The pPRCReader.</param>
		/// <param name="pContext">The pContext.</param>
		/// <param name="pReadType">if set to <c>true</c> [p read type].</param>
		internal static PRCSurfaceBlend01 Read(PRCReader pPRCReader, PRCTopoContext pContext, bool pReadType = true)
		{
			pPRCReader.Indent("SurfaceBlend01");
			var l_oSurfaceBlend01 = new PRCSurfaceBlend01();
			l_oSurfaceBlend01.ReadBase(pPRCReader);
			l_oSurfaceBlend01.Transformation = PRCSurfaceTransformation.Read(pPRCReader, false);
			l_oSurfaceBlend01.UVParameterization = PRCSurfaceUVParameterization.Read(pPRCReader, true);

			l_oSurfaceBlend01.CenterCurve = PRCPtrCurve.Read(pPRCReader, pContext).GetActualCurve(pContext);
			l_oSurfaceBlend01.OriginCurve = PRCPtrCurve.Read(pPRCReader, pContext).GetActualCurve(pContext);
			l_oSurfaceBlend01.TangentCurve = PRCPtrCurve.Read(pPRCReader, pContext).GetActualCurve(pContext);

			pPRCReader.Dedent("SurfaceBlend01");
			return l_oSurfaceBlend01;
		}

		/// <summary>
		/// Returns a 3D point at parameter u and v
		/// </summary>
		/// <param name="pU"></param>
		/// <param name="pV"></param>
		/// <returns></returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override BBVector3 GetPoint(double pU, double pV)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Determines whether [is u periodic].
		/// </summary>
		/// <returns>
		///   <c>true</c> if [is u periodic]; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override bool UIsPeriodic()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Determines whether [is v periodic].
		/// </summary>
		/// <returns>
		///   <c>true</c> if [is v periodic]; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override bool VIsPeriodic()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Parameterizes the specified p point.
		/// </summary>
		/// <param name="pPoint">The p point.</param>
		/// <returns></returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override BBVector2 Parameterize(BBVector3 pPoint)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gets the normal.
		/// </summary>
		/// <param name="pU">The p U.</param>
		/// <param name="pV">The p V.</param>
		/// <returns></returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override BBVector3 GetNormal(double pU, double pV)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds the triangles to the mesh.
		/// </summary>
		/// <param name="pMeshInfo">The p mesh information.</param>
		/// <param name="pShaderIndex">Index of the p shader.</param>
		/// <param name="pOutwardFacingNormals">if set to <c>true</c> [p outward facing normals].</param>
		/// <param name="pTrimmingFace">The p trimming face.</param>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
		{
			throw new NotImplementedException();
		}
	}

	public class PRCSurfaceBlend02 : APRCSurface
	{
		/// <summary>
		/// Gets or sets the transformation.
		/// </summary>
		/// <value>
		/// The transformation.
		/// </value>
		public PRCSurfaceTransformation Transformation
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the UV parameterization.
		/// </summary>
		/// <value>
		/// The UV parameterization.
		/// </value>
		public PRCSurfaceUVParameterization UVParameterization
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the bound surface0.
		/// </summary>
		/// <value>
		/// The bound surface0.
		/// </value>
		public PRCPtrSurface BoundSurface0
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the bound curve0.
		/// </summary>
		/// <value>
		/// The bound curve0.
		/// </value>
		public PRCPtrCurve BoundCurve0
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the bound surface1.
		/// </summary>
		/// <value>
		/// The bound surface1.
		/// </value>
		public PRCPtrSurface BoundSurface1
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the bound curve1.
		/// </summary>
		/// <value>
		/// The bound curve1.
		/// </value>
		public PRCPtrCurve BoundCurve1
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the center curve.
		/// </summary>
		/// <value>
		/// The center curve.
		/// </value>
		public PRCPtrCurve CenterCurve
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the center curve sense.
		/// </summary>
		/// <value>
		/// The center curve sense.
		/// </value>
		public bool CenterCurveSense
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the bound surface0 sense.
		/// </summary>
		/// <value>
		/// The bound surface0 sense.
		/// </value>
		public bool BoundSurface0Sense
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the bound surface1 sense.
		/// </summary>
		/// <value>
		/// The bound surface1 sense.
		/// </value>
		public bool BoundSurface1Sense
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the radius0.
		/// </summary>
		/// <value>
		/// The radius0.
		/// </value>
		public double Radius0
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the radius1.
		/// </summary>
		/// <value>
		/// The radius1.
		/// </value>
		public double Radius1
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the cliff surface0.
		/// </summary>
		/// <value>
		/// The cliff surface0.
		/// </value>
		public PRCPtrSurface CliffSurface0
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the cliff surface1.
		/// </summary>
		/// <value>
		/// The cliff surface1.
		/// </value>
		public PRCPtrSurface CliffSurface1
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the type of the parameterization.
		/// </summary>
		/// <value>
		/// The type of the parameterization.
		/// </value>
		public byte ParameterizationType
		{
			get;
			private set;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="PRCSurfaceBlend02"/> class.
		/// </summary>
		public PRCSurfaceBlend02() : base((uint)Geometry.Type.SURFACE_BLEND_02)
		{
		}

		/// <summary>
		/// Reads a PRCSurfaceBlend02.
		/// </summary>
		/// <param name="pPRCReader">The pPRCReader.</param>
		/// <param name="pContext">The pContext.</param>
		/// <param name="pReadType">if set to <c>true</c> [p read type].</param>
		internal static PRCSurfaceBlend02 Read(PRCReader pPRCReader, PRCTopoContext pContext, bool pReadType = true)
		{
			if (pReadType && pPRCReader.ReadUnsignedInteger("SurfaceBlend02Type") != (uint)Geometry.Type.SURFACE_BLEND_02)
			{
				return null;
			}

			pPRCReader.Indent("SurfaceBlend02");
			var l_oSurfaceBlend02 = new PRCSurfaceBlend02();
			l_oSurfaceBlend02.ReadBase(pPRCReader);
			l_oSurfaceBlend02.Transformation = PRCSurfaceTransformation.Read(pPRCReader, false);
			l_oSurfaceBlend02.UVParameterization = PRCSurfaceUVParameterization.Read(pPRCReader, true);
			l_oSurfaceBlend02.BoundSurface0 = PRCPtrSurface.Read(pPRCReader, pContext);
			l_oSurfaceBlend02.BoundCurve0 = PRCPtrCurve.Read(pPRCReader, pContext);
			l_oSurfaceBlend02.BoundSurface1 = PRCPtrSurface.Read(pPRCReader, pContext);
			l_oSurfaceBlend02.BoundCurve1 = PRCPtrCurve.Read(pPRCReader, pContext);
			l_oSurfaceBlend02.CenterCurve = PRCPtrCurve.Read(pPRCReader, pContext);
			l_oSurfaceBlend02.CenterCurveSense = pPRCReader.ReadBoolean("CenterCurveSense");
			l_oSurfaceBlend02.BoundSurface0Sense = pPRCReader.ReadBoolean("BoundSurface0Sense");
			l_oSurfaceBlend02.BoundSurface1Sense = pPRCReader.ReadBoolean("BoundSurface1Sense");
			l_oSurfaceBlend02.Radius0 = pPRCReader.ReadDouble("Radius0");
			l_oSurfaceBlend02.Radius1 = pPRCReader.ReadDouble("Radius1");
			l_oSurfaceBlend02.CliffSurface0 = PRCPtrSurface.Read(pPRCReader, pContext);
			l_oSurfaceBlend02.CliffSurface1 = PRCPtrSurface.Read(pPRCReader, pContext);
			l_oSurfaceBlend02.ParameterizationType = pPRCReader.ReadCharacter("ParameterizationType");
			pPRCReader.Dedent("SurfaceBlend02");
			return l_oSurfaceBlend02;
		}

		/// <summary>
		/// Returns a 3D point at parameter u and v
		/// </summary>
		/// <param name="pU">The p U.</param>
		/// <param name="pV">The p V.</param>
		/// <returns></returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override BBVector3 GetPoint(double pU, double pV)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Determines whether [is u periodic].
		/// </summary>
		/// <returns>
		///   <c>true</c> if [is u periodic]; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override bool UIsPeriodic()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Determines whether [is v periodic].
		/// </summary>
		/// <returns>
		///   <c>true</c> if [is v periodic]; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override bool VIsPeriodic()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Parameterizes the specified p point.
		/// </summary>
		/// <param name="pPoint">The p point.</param>
		/// <returns></returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override BBVector2 Parameterize(BBVector3 pPoint)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gets the normal.
		/// </summary>
		/// <param name="pU">The p U.</param>
		/// <param name="pV">The p V.</param>
		/// <returns></returns>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override BBVector3 GetNormal(double pU, double pV)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds the triangles to the mesh.
		/// </summary>
		/// <param name="pMeshInfo">The p mesh information.</param>
		/// <param name="pShaderIndex">Index of the p shader.</param>
		/// <param name="pOutwardFacingNormals">if set to <c>true</c> [p outward facing normals].</param>
		/// <param name="pTrimmingFace">The p trimming face.</param>
		/// <exception cref="System.NotImplementedException"></exception>
		internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
		{
			throw new NotImplementedException();
		}
	}
}
