/*
 * Models the parametric surfaces of the PRC geometry stream. An abstract base reads and writes the
 * header that all surfaces share, dispatches on a numeric type code to the concrete reader, and
 * declares the evaluation and meshing operations that concrete surfaces supply. PRCPtrSurface lets
 * a surface appear either inline or as a reference to one read earlier, and it numbers inline
 * surfaces in a context dictionary in the order they begin to be read. PRCDomain stores a UV
 * rectangle, while NurbsPoint and NurbsFace hold sampled four-corner patches with averaging
 * helpers. The two blend surface classes read their data but throw from every evaluation and
 * meshing method they override.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
	/// <summary>
	/// Base for concrete surfaces; the type code is handed to PRCDataType together with false, and
	/// subclass readers call ReadBase before their own fields because the shared header comes first
	/// in the stream.
	/// </summary>
	public abstract class APRCSurface : PRCDataType
	{
		protected int m_iCount;
		

		public PRCBaseGeometry GeometricInformation { get; private set; }
		public uint ExtendType { get; private set; }

		public APRCSurface(uint pType)
			: base(pType, false) {
		}

		/// <summary>
		/// Reads the header common to all surfaces: the base geometry first, then the extend type.
		/// WriteBase emits the same two values in the same order, so a change to one must be
		/// mirrored in the other.
		/// </summary>
		protected void ReadBase(PRCReader prcReader) {
			GeometricInformation = PRCBaseGeometry.Read(prcReader);
			ExtendType = prcReader.ReadUnsignedInteger("ExtendType");
		}
		protected void WriteBase(PRCWriter pWriter) {
			GeometricInformation.Write(pWriter);
			pWriter.WriteUnsignedInteger(ExtendType);
		}

		/// <summary>
		/// Reads a surface type code and passes the rest of the stream to the matching subclass
		/// reader, with pReadType set to false because the code is already consumed. Codes with no
		/// implementation throw NotSupportedException. A code outside the table is logged through
		/// the reader and yields null, so callers must handle a null surface. Example: code 86
		/// reads a PRCSurfacePlane, and code 93 throws.
		/// </summary>
		internal static new APRCSurface Read(PRCReader prcReader, PRCTopoContext pContext) {
			uint type = prcReader.ReadUnsignedInteger("Surface type");
			switch (type) {
				case 77:
					return PRCSurfaceBlend01.Read(prcReader, pContext, false);
				case 78:
					return PRCSurfaceBlend02.Read(prcReader, pContext, false);
				case 79:
					return PRCSurfaceBlend03.Read(prcReader, pContext, false);
				case 94:
					throw new System.NotSupportedException("surf_blend04");
				case 81:
					return PRCSurfaceCone.Read(prcReader, false);
				case 82:
					return PRCSurfaceCylinder.Read(prcReader, false);
				case 83:
					throw new System.NotSupportedException("surf_cylindrical");
				case 90:
					throw new System.NotSupportedException("surf_extrusion");
				case 91:
					throw new System.NotSupportedException("surf_fromcurves");
				case 80:
					return PRCSurfaceNURBS.Read(prcReader, false);
				case 84:
					return PRCSurfaceOffset.Read(prcReader, pContext, false);
				case 85:
					return PRCSurfacePipe.Read(prcReader, pContext, false);
				case 86:
					return PRCSurfacePlane.Read(prcReader, false);
				case 89:
					return PRCSurfaceRevolution.Read(prcReader, pContext, false);
				case 87:
					throw new System.NotSupportedException("surf_ruled");
				case 88:
					return PRCSurfaceSphere.Read(prcReader, false);
				case 92:
					return PRCSurfaceTorus.Read(prcReader, false);
				case 93:
					throw new System.NotSupportedException("surf_transform");
			}
			prcReader.WriteString("bad surface type: " + type);
			return null;
		}

		/// <summary>
		/// Evaluates the surface at parameters (u, v); the BBVector2 overload below passes X as u
		/// and Y as v.
		/// </summary>
		internal abstract BBVector3 GetPoint(double pU, double pV);

		internal BBVector3 GetPoint(BBVector2 pUV) {
			return GetPoint(pUV.X, pUV.Y);
		}

		internal abstract bool UIsPeriodic();

		internal abstract bool VIsPeriodic();

		/// <summary>
		/// By default no interior points are generated; the base CreateInteriorPoints throws, so
		/// only an override can produce them.
		/// </summary>
		internal virtual bool HasInteriorPoints() {
			return false;
		}

		/// <summary>
		/// The default parameter span in u and in v is one full turn, 2π (about 6.283); surfaces
		/// with other ranges override these.
		/// </summary>
		internal virtual double GetLengthU() {
			return 2 * Math.PI;
		}

		internal virtual double GetLengthV() {
			return 2 * Math.PI;
		}

		/// <summary>
		/// Inverse of GetPoint: maps a 3D point back to its (u, v) parameters.
		/// </summary>
		internal abstract BBVector2 Parameterize(BBVector3 pPoint);

		internal abstract BBVector3 GetNormal(double pU, double pV);

		/// <summary>
		/// Edge-flip strategy handed to the triangulator; it defaults to DELAUNAY_2D unless a
		/// surface overrides it.
		/// </summary>
		internal virtual MeshTriangulator.FlipMode GetFlipMode() {
			return MeshTriangulator.FlipMode.DELAUNAY_2D;
		}

		/// <summary>
		/// Each concrete surface implements its own meshing into pMeshInfo; the blend surfaces in
		/// this file throw instead.
		/// </summary>
		internal abstract void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace);

		/// <summary>
		/// The base version always throws; surfaces that create interior sample points must
		/// override it.
		/// </summary>
		internal virtual List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints, Meshing.ParameterizedLoops.ParameterizedLoopSet m_oLoopSet) {
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Holder that pairs a (U, V) parameter with the position evaluated there.
	/// </summary>
	public class NurbsPoint
    {
        public double U { get; set; }
        public double V { get; set; }
        public BBVector3 Position { get; set; }

        public NurbsPoint(double pU, double pV, BBVector3 pPosition) {
            U = pU;
            V = pV;
            Position = pPosition;
        }
	}

	/// <summary>
	/// Four-corner patch. The constructor fills every slot with a zero point at (0, 0), so the
	/// averaging methods work on a freshly created face before real corners are assigned.
	/// </summary>
	public class NurbsFace
	{
		public NurbsPoint[] points;

		public NurbsFace() {
            points = new NurbsPoint[4];
            for (int i = 0; i < 4; i++) {
                points[i] = new NurbsPoint(0, 0, BBVector3.Zero);
            }
		}

        /// <summary>
        /// Arithmetic mean over exactly four corners: U values 0, 1, 1 and 0 give 0.5. GetAverageV
        /// and GetAveragePosition work the same way, and the latter gives the centroid of the
        /// corners.
        /// </summary>
        internal double GetAverageU() {
            double sum = 0;
            for (int i = 0; i < 4; ++i) {
                sum += points[i].U;
            }
            return sum / 4d;
        }

        internal double GetAverageV() {
            double sum = 0;
            for (int i = 0; i < 4; ++i) {
                sum += points[i].V;
            }
            return sum / 4d;
        }

        internal BBVector3 GetAveragePosition() {
            BBVector3 sum = BBVector3.Zero;
            for (int i = 0; i < 4; ++i) {
                sum += points[i].Position;
            }
            return sum / 4d;
        }
    }

	/// <summary>
	/// Axis-aligned UV rectangle from Min to Max; the default constructor gives the degenerate zero
	/// rectangle.
	/// </summary>
	public class PRCDomain
	{
		public BBVector2 Min;
		public BBVector2 Max;

		public PRCDomain() {
			Min = BBVector2.Zero;
			Max = BBVector2.Zero;
		}

		public PRCDomain(BBVector2 pMin, BBVector2 pMax) {
			Min = pMin;
			Max = pMax;
		}

		/// <summary>
		/// Reads four doubles in the order Min.x, Min.y, Max.x, Max.y inside an indented Domain
		/// block. Write emits the same order without indent markers.
		/// </summary>
		internal static PRCDomain Read(PRCReader prcReader) {
			prcReader.Indent("Domain");
			PRCDomain dom = new PRCDomain();
			double minX = prcReader.ReadDouble("Min.x");
			double minY = prcReader.ReadDouble("Min.y");
			dom.Min = new BBVector2(minX, minY);
			minX = prcReader.ReadDouble("Max.x");
			minY = prcReader.ReadDouble("Max.y");
			dom.Max = new BBVector2(minX, minY);
			prcReader.Dedent("Domain");
			return dom;
		}

		internal void Write(PRCWriter pWriter) {
			pWriter.WriteDouble(Min.X);
			pWriter.WriteDouble(Min.Y);
			pWriter.WriteDouble(Max.X);
			pWriter.WriteDouble(Max.Y);
		}
	}

	/// <summary>
	/// Surface slot that is either stored inline or refers by index to an inline surface read
	/// earlier in the same PRCTopoContext.
	/// </summary>
	public class PRCPtrSurface
	{
		public bool IsReference { get; private set; }
		public APRCSurface ActualEntity { get; private set; }
		public uint EntityId { get; private set; }

		public PRCPtrSurface() {
			IsReference = false;
			ActualEntity = null;
			EntityId = 0;
		}

		/// <summary>
		/// Inline surfaces are numbered from 1 in the context dictionary. The slot is reserved with
		/// null before the nested read, so surfaces read inside it take later numbers and the
		/// numbering follows the order in which surfaces begin. Example: with an empty dictionary
		/// the outer surface gets 1, and an inline surface nested inside it gets 2. A reference
		/// reads an Index and looks it up directly; an index pointing at a slot still being read
		/// yields null.
		/// </summary>
		internal static PRCPtrSurface Read(PRCReader prcReader, PRCTopoContext pContext) {
			PRCPtrSurface surf = new PRCPtrSurface();
			prcReader.Indent("PtrSurface");

			surf.IsReference = prcReader.ReadBoolean("IsReference");
			if (!surf.IsReference) {
				int thisPos = pContext.SurfaceReferenceDictionary.Count + 1;
				pContext.SurfaceReferenceDictionary[thisPos] = null;
				surf.ActualEntity = APRCSurface.Read(prcReader, pContext);
				pContext.SurfaceReferenceDictionary[thisPos] = surf.ActualEntity;
			} else {
				surf.EntityId = prcReader.ReadUnsignedInteger("Index");
				surf.ActualEntity = pContext.SurfaceReferenceDictionary[(int)surf.EntityId];
			}

			prcReader.Dedent("PtrSurface");
			return surf;
		}

		/// <summary>
		/// For references the dictionary is consulted again on every call, so a slot filled after
		/// Read is seen here; inline surfaces return the stored object.
		/// </summary>
		internal APRCSurface GetSurface(PRCTopoContext pContext) {
			if (IsReference) {
				return pContext.SurfaceReferenceDictionary[(int)EntityId];
			} else {
				return ActualEntity;
			}
		}
	}

	/// <summary>
	/// First blend surface variant, which serves only as a data holder; every geometric override
	/// throws NotSupportedException.
	/// </summary>
	public class PRCSurfaceBlend01 : APRCSurface
	{
		public PRCSurfaceTransformation Transformation { get; private set; }
		public PRCSurfaceUVParameterization UVParameterization { get; private set; }
		public Curve.APRCCurve CenterCurve { get; private set; }
		public Curve.APRCCurve OriginCurve { get; private set; }
		public Curve.APRCCurve TangentCurve { get; private set; }

		public PRCSurfaceBlend01() : base(77) {
		}

		/// <summary>
		/// Reads the shared header, the transformation, the UV parameterization and three curve
		/// pointers, in that order. Each curve pointer is resolved at once through GetCurve, so
		/// only the resolved curves are kept.
		/// </summary>
		internal static new PRCSurfaceBlend01 Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true) {
			prcReader.Indent("SurfaceBlend01");
			PRCSurfaceBlend01 surf = new PRCSurfaceBlend01();

			surf.ReadBase(prcReader);
			surf.Transformation = PRCSurfaceTransformation.Read(prcReader, false);
			surf.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader, true);
			surf.CenterCurve = Curve.PRCPtrCurve.Read(prcReader, pContext).GetCurve(pContext);
			surf.OriginCurve = Curve.PRCPtrCurve.Read(prcReader, pContext).GetCurve(pContext);
			surf.TangentCurve = Curve.PRCPtrCurve.Read(prcReader, pContext).GetCurve(pContext);

			prcReader.Dedent("SurfaceBlend01");
			return surf;
		}

		internal override BBVector3 GetPoint(double pU, double pV) {
			throw new NotSupportedException();
		}

		internal override bool UIsPeriodic() {
			throw new NotSupportedException();
		}

		internal override bool VIsPeriodic() {
			throw new NotSupportedException();
		}

		internal override BBVector2 Parameterize(BBVector3 pPoint) {
			throw new NotSupportedException();
		}

		internal override BBVector3 GetNormal(double pU, double pV) {
			throw new NotSupportedException();
		}

		internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace) {
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Second blend variant; like the first, it can be read but not evaluated or meshed.
	/// </summary>
	public class PRCSurfaceBlend02 : APRCSurface
	{
		public PRCSurfaceTransformation Transformation { get; private set; }
		public PRCSurfaceUVParameterization UVParameterization { get; private set; }
		public PRCPtrSurface BoundSurface0 { get; private set; }
		public Curve.PRCPtrCurve BoundCurve0 { get; private set; }
		public PRCPtrSurface BoundSurface1 { get; private set; }
		public Curve.PRCPtrCurve BoundCurve1 { get; private set; }
		public Curve.PRCPtrCurve CenterCurve { get; private set; }
		public bool CenterCurveSense { get; private set; }
		public bool BoundSurface0Sense { get; private set; }
		public bool BoundSurface1Sense { get; private set; }
		public double Radius0 { get; private set; }
		public double Radius1 { get; private set; }
		public PRCPtrSurface CliffSurface0 { get; private set; }
		public PRCPtrSurface CliffSurface1 { get; private set; }
		public byte ParameterizationType { get; private set; }

		public PRCSurfaceBlend02() : base(78) {
		}

		/// <summary>
		/// When pReadType is true, the leading code must be 78 or the method returns null; the
		/// dispatcher passes false after reading the code itself. Unlike PRCSurfaceBlend01, the
		/// surface and curve pointers are kept unresolved, so reaching their targets requires
		/// GetSurface or GetCurve with the same context. The field order must match the stream
		/// exactly.
		/// </summary>
		internal static new PRCSurfaceBlend02 Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true) {
			if (pReadType && prcReader.ReadUnsignedInteger("SurfaceBlend02Type") != 78) {
				return null;
			}
			prcReader.Indent("SurfaceBlend02");
			PRCSurfaceBlend02 surf = new PRCSurfaceBlend02();

			surf.ReadBase(prcReader);
			surf.Transformation = PRCSurfaceTransformation.Read(prcReader, false);
			surf.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader, true);
			surf.BoundSurface0 = PRCPtrSurface.Read(prcReader, pContext);
			surf.BoundCurve0 = Curve.PRCPtrCurve.Read(prcReader, pContext);
			surf.BoundSurface1 = PRCPtrSurface.Read(prcReader, pContext);
			surf.BoundCurve1 = Curve.PRCPtrCurve.Read(prcReader, pContext);
			surf.CenterCurve = Curve.PRCPtrCurve.Read(prcReader, pContext);
			surf.CenterCurveSense = prcReader.ReadBoolean("CenterCurveSense");
			surf.BoundSurface0Sense = prcReader.ReadBoolean("BoundSurface0Sense");
			surf.BoundSurface1Sense = prcReader.ReadBoolean("BoundSurface1Sense");
			surf.Radius0 = prcReader.ReadDouble("Radius0");
			surf.Radius1 = prcReader.ReadDouble("Radius1");
			surf.CliffSurface0 = PRCPtrSurface.Read(prcReader, pContext);
			surf.CliffSurface1 = PRCPtrSurface.Read(prcReader, pContext);
			// Stored as a single byte read through ReadCharacter.
			surf.ParameterizationType = prcReader.ReadCharacter("ParameterizationType");

			prcReader.Dedent("SurfaceBlend02");
			return surf;
		}

		internal override BBVector3 GetPoint(double pU, double pV) {
			throw new NotSupportedException();
		}

		internal override bool UIsPeriodic() {
			throw new NotSupportedException();
		}

		internal override bool VIsPeriodic() {
			throw new NotSupportedException();
		}

		internal override BBVector2 Parameterize(BBVector3 pPoint) {
			throw new NotSupportedException();
		}

		internal override BBVector3 GetNormal(double pU, double pV) {
			throw new NotSupportedException();
		}

		internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace) {
			throw new NotSupportedException();
		}
	}
}
