/*
 * Base for curves found in compressed PRC faces. It holds start and end points in a shared data
 * object, lets subclasses react when either point changes, reads the right curve subtype from a
 * compressed type code, and feeds its points into a mesh. Subclasses supply the points, length,
 * tangents and reversed clones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces {
	public abstract class APRCCompressedCurve {
		public bool OrientationWithSurface;
		protected PRCStartEndData m_oStartEndData {
			get;
			set;
		}

		/// <summary>
		/// Setting either end writes into m_oStartEndData, which must already exist, then calls the
		/// matching hook so a subclass can update derived data.
		/// </summary>
		public BBVector3 Start {
			get {
				return m_oStartEndData.Start;
			}
			set {
				m_oStartEndData.Start = value;
				OnSetStartPoint();
			}
		}

		public BBVector3 End {
			get {
				return m_oStartEndData.End;
			}
			set {
				m_oStartEndData.End = value;
				OnSetEndPoint();
			}
		}

		public uint Type {
			get;
			private set;
		}

		public APRCCompressedCurve(uint pType) {
			Type = pType;
		}

		internal static APRCCompressedCurve Read(PRCReader prcReader, TopoBodyData pBodyData, bool pFirstFlag, bool pSecondFlag, bool pThirdFlag, bool pFourthFlag) {
			uint type = prcReader.ReadCompressedEntityType(null);
			// Curve codes come from APRCCompressedFace. Lines and B-spline Hermite curves take no
			// second flag, while circles and composite curves take all four. Ellipse, code 12, has
			// no case and ends in the default message and null.
			switch (type) {
				case APRCCompressedFace.Line:
					return PRCCompressedLine.Read(prcReader, pBodyData, pFirstFlag, pThirdFlag, pFourthFlag);
				case APRCCompressedFace.Circle:
					return PRCCompressedCircle.Read(prcReader, pBodyData, pFirstFlag, pSecondFlag, pThirdFlag, pFourthFlag);
				case APRCCompressedFace.BsplineHermiteCurve:
					return PRCCompressedBSplineHermite.Read(prcReader, pBodyData, pFirstFlag, pThirdFlag, pFourthFlag);
				case APRCCompressedFace.CompositeCurve:
					return PRCCompositeCurve.Read(prcReader, pBodyData, pFirstFlag, pSecondFlag, pThirdFlag, pFourthFlag);
				default:
					prcReader.WriteString("compressed curve type: " + type + "=> null");
					return null;
			}
		}

		/// <summary>
		/// Adds each point to the mesh in forward order and collects the returned indices. pReverse
		/// only flips the index list, so points added as indices 5, 6, 7 come back as 7, 6, 5.
		/// </summary>
		internal List<int> ConvertTo2DIndex(Meshing.MeshInformation pMeshInformation, bool pReverse = false) {
			List<int> retVal = new List<int>();
			List<BBVector3> points = GetPoints();
			for (int i = 0; i < points.Count; i++) {
				retVal.Add(pMeshInformation.AddVertex(points[i]));
			}
			if (pReverse) {
				retVal.Reverse();
			}
			return retVal;
		}

		internal abstract APRCCompressedCurve GetReversedClone();

		internal abstract APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart);

		internal abstract double GetLength();

		internal abstract List<BBVector3> GetPoints(bool pReverse = false);

		internal abstract BBVector3 GetEndTangent();

		internal abstract BBVector3 GetStartTangent();

		protected virtual void OnSetStartPoint() {
		}

		protected virtual void OnSetEndPoint() {
		}
	}
}
