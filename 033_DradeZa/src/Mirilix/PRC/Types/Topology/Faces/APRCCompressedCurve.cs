using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC;
using Mirilix.PRC.Zalretia;
using Mirilix.PRC.Types.Curve;

namespace Mirilix.PRC.Types.Topology.Faces
{
	/// <summary>
	/// Corresponds to the class defined in the PRC specs
	/// </summary>
	public abstract class APRCCompressedCurve
	{


		public uint Type { get; private set; }

		protected PRCStartEndData m_oStartEndData { get; set; }
		public PRCVector3d Start {
			get
			{
				return m_oStartEndData.Start;
			}
			set
			{
				// Setting Start or End writes into the shared start/end data first and then calls
				// the hook, so subclasses can rebuild any state that depends on the new point.
				m_oStartEndData.Start = value;
				OnSetStartPoint();
			}
		}
		public PRCVector3d End {
			get
			{
				return m_oStartEndData.End;
			}
			set
			{
				m_oStartEndData.End = value;
				OnSetEndPoint();
			}
		}
		public bool OrientationWithSurface;

		/// <summary>
		/// Initializes the CompressedCurve
		/// </summary>
		/// <param name="pType">Type</param>
		public APRCCompressedCurve(uint pType)
		{
			this.Type = pType;
		}

		/// <summary>
		/// Reads the entity type and then dispatches on it. Only ids 0, 1, 2 and CompositeCurve
		/// produce a curve; any other id is logged and returns null, so callers must cope with a
		/// null curve.
		/// </summary>
		internal static APRCCompressedCurve ReadCompressedCurve(PRCReader pPRCReader, TopoBodyData pTopoBodyData, bool pOrientationWithSurface, bool pAnaBlendDomainIsBounded, bool pIsLastCurveOfLoop, bool pIsLastInLoop)
		{
			uint id = pPRCReader.ReadCompressedEntityType();
			switch (id)
			{
				case 0: return PRCCompressedLine.ReadCurve(pPRCReader, pTopoBodyData, pOrientationWithSurface, pIsLastCurveOfLoop, pIsLastInLoop);
				case 1: return PRCCompressedCircle.ReadCurve(pPRCReader, pTopoBodyData, pOrientationWithSurface, pAnaBlendDomainIsBounded, pIsLastCurveOfLoop, pIsLastInLoop);
				case 2: return PRCCompressedBSplineHermite.ReadCurve(pPRCReader, pTopoBodyData, pOrientationWithSurface, pIsLastCurveOfLoop, pIsLastInLoop);
				
				case APRCCompressedFace.CompositeCurve:
                        return PRCCompositeCurve.ReadCurve(pPRCReader, pTopoBodyData, pOrientationWithSurface, pAnaBlendDomainIsBounded, pIsLastCurveOfLoop, pIsLastInLoop);

				default:
					pPRCReader.WriteString("compressed curve type: " + id + "=> null");
					return null;
			}
		}

		/// <summary>
		/// Adds the points of this curve to the mesh and returns their vertex indices
		/// </summary>
		/// <param name="pMeshInfo"></param>
		/// <param name="pIgnoreLast"></param>
		/// <returns></returns>
		internal List<int> AddToMesh(MeshInformation pMeshInfo, bool pIgnoreLast = false)
		{
			List<int> list;
			// A curve already sampled for this mesh returns its cached index list. A shared edge
			// therefore reuses the same vertices instead of adding duplicates.
			if (pMeshInfo.GetCurvePoints(this,out list))
			{
				return list;
			}
			list = new List<int>();
			List<PRCVector3d> points = GetPoints();
			for (int i = 0; i < points.Count; i++)
			{
				list.Add(pMeshInfo.AddVertex(points[i]));
			}
			// The cache keeps the list in curve order, before any reversal below.
			pMeshInfo.SetCurvePoints(this, new List<int>(list));
			// Reversal only happens on the call that fills the cache; a cache hit returns the
			// stored list as it is.
			if (pIgnoreLast)
			{
				list.Reverse();
			}
			return list;
		}

		/// <summary>
		/// Returns a reversed clone of this compressed curve
		/// </summary>
		/// <returns>Reversed compressed curve</returns>
		internal abstract APRCCompressedCurve GetReversedClone();

		/// <summary>
		/// Returns a clone with the curve reversed and the new start point
		/// </summary>
		/// <param name="pNewStart"></param>
		/// <returns>Points list</returns>
		internal abstract APRCCompressedCurve GetInvertedCloneWithNewStartPosition(PRCVector3d pNewStart);

		/// <summary>
		/// Gets the length of this curve
		/// </summary>
		/// <returns>Length</returns>
		internal abstract double GetLength();

		/// <summary>
		/// Returns the ordered points between the start and end points of this compressed curve
		/// </summary>
		/// <param name="pReverse">Whether to reverse the returned points list</param>
		/// <returns>Points list</returns>
		internal abstract List<PRCVector3d> GetPoints(bool pReverse = false);

		/// <summary>
		/// This should be an unit vector
		/// </summary>
		/// <returns>The tangent</returns>
		internal abstract PRCVector3d GetEndTangent();

		/// <summary>
		/// This should be an unit vector
		/// </summary>
		/// <returns>The tangent</returns>
		internal abstract PRCVector3d GetStartTangent();

		/// <summary>
		/// Called after Start is assigned; the default does nothing.
		/// </summary>
		protected virtual void OnSetStartPoint()
		{ }

		/// <summary>
		/// Called after End is assigned; the default does nothing.
		/// </summary>
		protected virtual void OnSetEndPoint()
		{ }
	}
}
