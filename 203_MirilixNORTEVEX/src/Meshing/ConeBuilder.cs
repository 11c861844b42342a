/*
 * Meshes a trimmed cone by mapping its points to a (U, V) plane, where U is the angle around the
 * axis from the reference direction m_bbMajorAxis2 and V is the signed distance from the apex
 * along the unit axis m_bbMajorAxis. Each constructor fixes the apex and axis from a different
 * source. AddToMesh then fills in a missing semi-angle and reference direction from the first
 * trim-loop point that BBVector3.Compare does not match to the apex, and hands nearly flat cones
 * to PlaneBuilder instead. During meshing VertexAdded tracks the largest |V| and
 * VertexAddedToFinalIndexLoop rescales V by it. ProcessDegenerateSegment replaces loop corners at
 * the apex with runs of apex points at V = 0, which VertexIsOnCollapsedEdge then recognizes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Mirilix.NORTEVEX.Meshing.ParameterizedLoops;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;

namespace Mirilix.NORTEVEX.Meshing
{
	public class ConeBuilder : MeshBuilder
	{
		public ConeBuilder(double pSemiAngle, PRCTopoFace pTrimmingFace, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
			: base(true, false, true, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pTrimmingFace.Tolerance)
		{
			var surfCone = (PRCSurfaceCone)pTrimmingFace.Surface;
			m_bbMajorAxis = surfCone.Transform.Transformation.RotateVector(new BBVector3(0.0, 0.0, 1.0));
			m_bbMajorAxis.Normalize();
			// The apex sits BottomRadius / tan(SemiAngle) below the local origin along local Z;
			// for example, radius 2 and a semi-angle of 45° put it at local (0, 0, -2), so the
			// axis points from the apex toward the base.
			double vDistXY = surfCone.BottomRadius/Math.Tan(surfCone.SemiAngle);
			m_bbConeApex = surfCone.Transform.Transformation.TransformVector(new BBVector3(0d, 0d, -vDistXY));
			
			// The semi-angle used for meshing is pSemiAngle, not the surface's own value; passing
			// 0 makes AddToMesh derive it from the loops.
			m_dSemiAngle = pSemiAngle;

			// Local X of the surface transform becomes the direction of U = 0, so SetSemiAngle
			// keeps it.
			m_bbMajorAxis2 = surfCone.Transform.Transformation.RotateVector(new BBVector3(1.0, 0.0, 0.0));
			m_bbMajorAxis2.Normalize();
		}

		public ConeBuilder(PRCIsoCone pIsoCone)
			: base(true, false, !pIsoCone.Boundary.OrientationLoopWithSurface, pIsoCone.Boundary.OrientationSurfaceWithShell, pIsoCone.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pIsoCone.Shell.CyrariaData.Context.Tolerance)
		{
			PRCCompressedCircle firstCircle, secondCircle;
			// The boundary must hold circle, line, circle, starting at either the first or the
			// second trim curve; any other curve types make these casts throw.
			if (pIsoCone.Boundary.FirstTrimCurve is PRCCompressedCircle)
			{
				firstCircle = (PRCCompressedCircle)pIsoCone.Boundary.FirstTrimCurve;
				var line = (PRCCompressedLine)pIsoCone.Boundary.SecondTrimCurve;
				secondCircle = (PRCCompressedCircle)pIsoCone.Boundary.ThirdTrimCurve;
			}
			else
			{
				firstCircle = (PRCCompressedCircle)pIsoCone.Boundary.SecondTrimCurve;
				var line = (PRCCompressedLine)pIsoCone.Boundary.ThirdTrimCurve;
				secondCircle = (PRCCompressedCircle)pIsoCone.Boundary.FourthTrimCurve;
			}

			// Swapping makes firstCircle the larger one, so bLen - cLen below is positive and the
			// apex lands beyond the smaller circle.
			if (firstCircle.Radius.LengthSquared() < secondCircle.Radius.LengthSquared())
			{
				var temp = firstCircle;
				firstCircle = secondCircle;
				secondCircle = temp;
			}

			var v0 = secondCircle.Center - firstCircle.Center;
			var vBLen = v0.Length();
			var bLen = firstCircle.Radius.Length();
			var cLen = secondCircle.Radius.Length();
			// Similar triangles give the apex distance from the larger centre: radii 3 and 1 with
			// centres 4 apart give 3 * 4 / (3 - 1) = 6, so the apex is 2 past the smaller circle.
			var vALen = bLen*vBLen/(bLen - cLen);
			v0.Normalize();
			m_bbConeApex = firstCircle.Center + v0*vALen;
			// The axis points from the apex toward the larger circle; the U reference is left for
			// SetSemiAngle to derive.
			m_bbMajorAxis = firstCircle.Center - m_bbConeApex;
			m_bbMajorAxis.Normalize();
		}

		public ConeBuilder(PRCAnaCone pAnaCone)
			: base(true, false, false, pAnaCone.Boundary.OrientationSurfaceWithShell, pAnaCone.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pAnaCone.Shell.CyrariaData.Context.Tolerance)
		{
			// The axis runs from the apex toward the given axis point; the semi-angle and U
			// reference are derived later in AddToMesh.
			m_bbMajorAxis = pAnaCone.Axis.Position - pAnaCone.Apex.Position;
			m_bbMajorAxis.Normalize();
			m_bbConeApex = pAnaCone.Apex.Position;
		}

		public ConeBuilder(BBVector3 pAxisPoint, BBVector3 pApexPoint, List<List<BBVector3>> pTrimLoops, double pTolerance = 0.01f,
		                   bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
			: base(true, false, true, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pTolerance)
		{
			// The axis runs from pApexPoint toward pAxisPoint; the semi-angle and U reference are
			// derived later in AddToMesh.
			m_bbMajorAxis = pAxisPoint - pApexPoint;
			m_bbMajorAxis.Normalize();
			m_bbConeApex = pApexPoint;
		}

		/// <summary>
		/// Walks the loops in order, reading points through MeshInfo.Points while BBVector3.Compare
		/// matches the current point to the apex, and returns the first point it does not match. If
		/// every point matches, it returns the last point of the last loop. paramLoops[0] must be
		/// non-empty.
		/// </summary>
		private BBVector3 GetMeshPointCloseToApex(List<List<int>> paramLoops)
		{
			var loopIndex = 0;
			var loopPtIndex = 0;
			var loopPt = MeshInfo.Points[paramLoops[0][0]];
			while (BBVector3.Compare(loopPt, m_bbConeApex, m_fTolerance))
			{
				if (loopPtIndex == paramLoops[loopIndex].Count)
				{
					++loopIndex;
					loopPtIndex = 0;
					if (loopIndex == paramLoops.Count)
					{
						break;
					}
				}
				loopPt = MeshInfo.Points[paramLoops[loopIndex][loopPtIndex++]];
			}
			return loopPt;
		}

		/// <summary>
		/// Same walk as the index overload, over raw positions.
		/// </summary>
		private BBVector3 GetMeshPointCloseToApex(List<List<BBVector3>> paramLoops)
		{
			var loopIndex = 0;
			var loopPtIndex = 0;
			var loopPt = paramLoops[0][0];
			while (BBVector3.Compare(loopPt, m_bbConeApex, m_fTolerance))
			{
				if (loopPtIndex == paramLoops[loopIndex].Count)
				{
					++loopIndex;
					loopPtIndex = 0;
					if (loopIndex == paramLoops.Count)
					{
						break;
					}
				}
				loopPt = paramLoops[loopIndex][loopPtIndex++];
			}
			return loopPt;
		}

		/// <summary>
		/// Same walk again, over the Position of each parameterized point.
		/// </summary>
		private BBVector3 GetMeshPointCloseToApex(List<List<PositionNormalUV>> paramLoops)
		{
			var loopIndex = 0;
			var loopPtIndex = 0;
			var loopPt = paramLoops[0][0].Position;
			while (BBVector3.Compare(loopPt, m_bbConeApex, m_fTolerance))
			{
				if (loopPtIndex == paramLoops[loopIndex].Count)
				{
					++loopIndex;
					loopPtIndex = 0;
					if (loopIndex == paramLoops.Count)
					{
						break;
					}
				}
				loopPt = paramLoops[loopIndex][loopPtIndex++].Position;
			}
			return loopPt;
		}

		/// <summary>
		/// Acts only on values still unset. A zero-length reference direction becomes the radial
		/// direction from the axis to the point. A semi-angle of 0 becomes the angle at the apex
		/// between the axis and the point; for example, a point 1 along the axis and 1 out gives
		/// acos(1/√2) = π/4. Values already set by the face constructor or by an earlier call are
		/// kept.
		/// </summary>
		private void SetSemiAngle(BBVector3 pMeshPointCloseToApex)
		{
			var pPt = pMeshPointCloseToApex;

			// vIntPt is the foot of the perpendicular from the point to the axis.
			var vIntPt = m_bbConeApex + m_bbMajorAxis*BBVector3.Dot(m_bbMajorAxis, pPt - m_bbConeApex);

			if (m_bbMajorAxis2.LengthSquared() == 0.0)
			{
				m_bbMajorAxis2 = pPt - vIntPt;
				m_bbMajorAxis2.Normalize();
			}

			if (m_dSemiAngle == 0.0)
			{
				var vApexToIntPt = vIntPt - m_bbConeApex;
				vApexToIntPt.Normalize();
				var vApexToPt = pPt - m_bbConeApex;
				vApexToPt.Normalize();
				m_dSemiAngle = Math.Acos(BBVector3.Dot(vApexToIntPt, vApexToPt));
				MeshBuilder.WriteLine("semiangle: " + m_dSemiAngle);
			}
		}

		/// <summary>
		/// Keeps m_dMaxRadSq at the largest |V| seen so far, the distance along the axis from the
		/// apex. AddToMesh resets it to double.MinValue so that the first vertex always sets it.
		/// </summary>
		internal override void VertexAdded(PositionNormalUV pnuv)
		{
			if (Math.Abs(pnuv.UV.Y) > m_dMaxRadSq)
			{
				m_dMaxRadSq = Math.Abs(pnuv.UV.Y);
			}
		}

		/// <summary>
		/// Rescales V so that the largest |V| becomes 5: with a maximum of 20, V = 8 becomes 2.
		/// ConvertFromUV multiplies it back.
		/// </summary>
		internal override void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
		{
			pnuv.UV.Y = (pnuv.UV.Y/m_dMaxRadSq)*5.0;
		}

		public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
		{
			// timer and BuildCount are static, so run time and call count accumulate over
			// AddToMesh calls on every instance.
			timer.Start();
			// MeshInfo must be set before the apex search, which reads MeshInfo.Points.
			MeshInfo = pMeshInfo;
			m_dMaxRadSq = double.MinValue;

			SetSemiAngle(GetMeshPointCloseToApex(pTrimLoops));

			// Above 89.1° the cone is nearly flat, so the loops are meshed as a plane through the
			// apex. The axis, flipped when material is to the left, serves as the normal, and the
			// first edge of the first loop gives the in-plane direction, so that loop needs at
			// least two points.
			if (m_dSemiAngle > 89.1*(Math.PI/180))
			{
				var v = MeshInfo.Points[pTrimLoops[0][1]] - MeshInfo.Points[pTrimLoops[0][0]];
				v.Normalize();
				var vPlaneNorm = m_bbMajorAxis;
				if (m_bMaterialToLeft)
				{
					vPlaneNorm = -vPlaneNorm;
				}
				var planeBuilder = new PlaneBuilder(vPlaneNorm, m_bbConeApex, v, BBVector3.Cross(vPlaneNorm, v), m_fTolerance);
				planeBuilder.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
			}
			else
			{
				SetTrimLoops(pTrimLoops);
				base.AuxAddToMesh(pAttributeIndex);
			}
			timer.Stop();
			BuildCount++;
		}

		/// <summary>
		/// Takes the point's height dLenH and radius r about the axis, then returns the vector to
		/// the point from the axis point at height dLenH + r·tan(semi-angle), which for a point on
		/// the cone is perpendicular to its surface line. For example, at 45° with height 1 and
		/// radius 1, the axis point is at height 2 and the normal is (1, 0, -1)/√2 in axis-aligned
		/// terms.
		/// </summary>
		public override BBVector3 GetNormal(BBVector3 pPosition)
		{
			var pPt = pPosition;

			var vAP = pPt - m_bbConeApex;
			var dLenH = BBVector3.Dot(vAP, m_bbMajorAxis);
			var vIntPt = m_bbConeApex + m_bbMajorAxis*dLenH;
			var vIntPtToPt = pPt - vIntPt;
			var dRadAtPt = vIntPtToPt.Length();

			var pExtPt = pPt - (m_bbConeApex + m_bbMajorAxis*(dLenH + Math.Tan(m_dSemiAngle)*dRadAtPt));
			pExtPt.Normalize();

			if (!OutwardFacingNormals)
			{
				return -pExtPt;
			}
			return pExtPt;
		}

		public override BBVector3 GetNormal(BBVector2 pUV)
		{
			// Tilts the axis by PI/2 minus the half angle toward the reference direction, with the
			// sign chosen by which side of the apex V lies on, then turns it by U around the axis.
			var v1 = (pUV.Y > 0.0) ? BBVector3.Rotate(-m_bbMajorAxis, BBVector3.Cross(m_bbMajorAxis2, m_bbMajorAxis), System.Math.PI / 2 - m_dSemiAngle) : BBVector3.Rotate(m_bbMajorAxis, -BBVector3.Cross(m_bbMajorAxis2, m_bbMajorAxis), System.Math.PI / 2 - m_dSemiAngle);
			return BBVector3.Rotate(OutwardFacingNormals ? v1 : (-v1), m_bbMajorAxis, pUV.X);
		}

		/// <summary>
		/// U is the angle from m_bbMajorAxis2 around the axis, in [0, 2π); V is dLenH, the signed
		/// distance from the apex along the axis; the normal is computed as in GetNormal.
		/// </summary>
		public override PositionNormalUV ConvertToUV(BBVector3 pPoint)
		{
			var pnuv = new PositionNormalUV(MeshInfo);
			pnuv.Position = pPoint;
			var vAP = pnuv.Position - m_bbConeApex;
			var dLenH = BBVector3.Dot(vAP, m_bbMajorAxis);
			var vIntPt = m_bbConeApex + m_bbMajorAxis*dLenH;
			var vIntPtToPt = pnuv.Position - vIntPt;
			var dRadAtPt = vIntPtToPt.Length();

			var pExtPt = pnuv.Position - (m_bbConeApex + m_bbMajorAxis*(dLenH + Math.Tan(m_dSemiAngle)*dRadAtPt));
			pExtPt.Normalize();

			pnuv.Normal = OutwardFacingNormals ? pExtPt : (-pExtPt);

			vIntPtToPt.Normalize();
			var dotProd = BBVector3.Dot(vIntPtToPt, m_bbMajorAxis2);
			double angleToX;
			// Clamping near ±1 keeps Math.Acos from getting an argument just outside its domain
			// through rounding, which would give NaN.
			if (dotProd >= 0.99999999)
			{
				angleToX = 0.0;
			}
			else if (dotProd <= -0.99999999)
			{
				angleToX = Math.PI;
			}
			else
			{
				angleToX = Math.Acos(dotProd);
			}

			// The sign of the cross product chooses the half turn: with the axis along Z and the
			// reference along X, a point toward +Y gives π/2 and one toward -Y gives 2π - π/2 =
			// 3π/2. The 1e-7 threshold leaves points on the reference line at 0 or π.
			if (BBVector3.Dot(BBVector3.Cross(vIntPtToPt, m_bbMajorAxis2), m_bbMajorAxis) > 10e-8)
			{
				angleToX = 2.0*Math.PI - angleToX;
			}

			pnuv.UV = new BBVector2(angleToX, dLenH);

			return pnuv;
		}

		/// <summary>
		/// Undoes the rescaling from VertexAddedToFinalIndexLoop, then places the point on the
		/// circle at that height with radius height·tan(semi-angle), turned by U from
		/// m_bbMajorAxis2. For example, with a maximum of 20, V = 2 gives height 8, and at 30° the
		/// radius is about 4.62.
		/// </summary>
		public override BBVector3 ConvertFromUV(BBVector2 pUV)
		{
			var _center = m_bbConeApex + m_bbMajorAxis*pUV.Y*m_dMaxRadSq/5.0;
			var vProjXOnYPlane = BBVector3.Rotate(m_bbMajorAxis2, m_bbMajorAxis, pUV.X);
			vProjXOnYPlane.Normalize();
			return _center + vProjXOnYPlane*(pUV.Y*m_dMaxRadSq/5.0*Math.Tan(m_dSemiAngle));
		}

		/// <summary>
		/// Replaces a degenerate segment, whose first point is taken as the apex, with points that
		/// share that position but spread over a range of U at V = 0. They come from a circle
		/// tessellated at height m_dMaxRadSq around the axis, oriented by the material side.
		/// </summary>
		internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
		{
			// A loop made of this segment alone is replaced by a whole tessellated circle, so the
			// apex covers every U.
			if (segmentNode.List.Count == 1)
			{
				var apexPoint = m_oLoopSet.Points[segmentNode.Value.First.Value];

				var loopZAxis = m_bbMajorAxis;

				if (!m_bMaterialToLeft)
				{
					loopZAxis = -loopZAxis;
				}

				var loopLateralArm = System.Math.Tan(m_dSemiAngle)*m_dMaxRadSq;

				PRCCompressedCircle circle = PRCCompressedCircle.CreateFullCircle(m_bbConeApex + m_bbMajorAxis*m_dMaxRadSq, m_bbMajorAxis2*loopLateralArm, loopZAxis, m_fTolerance);
				ParameterizedLoop newLoop = new ParameterizedLoop(m_oLoopSet, MeshInfo.ProcessVertexList(circle.TessWithoutEnd(m_fTolerance)), null);

				// Walks once round the new loop until the iterator comes back to its start, moving
				// each point onto the apex with V = 0.
				ParameterizedLoop.LoopIterator iter = new ParameterizedLoop.LoopIterator(newLoop.Segments.First, newLoop.Segments.First.Value.First);
				m_oLoopSet.Points[iter.Value.Value].UV.Y = 0.0;
				m_oLoopSet.Points[iter.Value.Value].Position = apexPoint.Position;
				iter.Advance();
				while (iter.Value != newLoop.Segments.First.Value.First)
				{
					m_oLoopSet.Points[iter.Value.Value].UV.Y = 0.0;
					m_oLoopSet.Points[iter.Value.Value].Position = apexPoint.Position;
					iter.Advance();
				}

				m_oLoopSet.Loops.Remove(segmentNode.Value.Loop);
				m_oLoopSet.Loops.AddLast(newLoop);

				return;
			}

			// Here the apex vertex lies between neighbours: the previous point's U (outUV) and the
			// next point's U (inUV) bound the range to fill, and the circle starts at angle
			// outUV.X.
			var vListIter = new ParameterizedLoop.LoopIterator(segmentNode, segmentNode.Value.First);
			PositionNormalUV apexPt = m_oLoopSet.Points[vListIter.Value.Value];
			BBVector2 outUV = m_oLoopSet.Points[vListIter.Previous.Value].UV;
			BBVector2 inUV = m_oLoopSet.Points[vListIter.Next.Value].UV;

			BBVector3 zAxis = m_bbMajorAxis;
			if (!m_bMaterialToLeft)
			{
				zAxis = -zAxis;
			}

			double lateralArm = System.Math.Tan(m_dSemiAngle)*m_dMaxRadSq;

			PRCCompressedCircle circleNew = PRCCompressedCircle.CreateFullCircle(m_bbConeApex + m_bbMajorAxis*m_dMaxRadSq, BBVector3.Rotate(m_bbMajorAxis2*lateralArm, zAxis, outUV.X), zAxis, m_fTolerance);
			List<PositionNormalUV> newPoints = m_oLoopSet.ConvertPoints(circleNew.TessWithoutEnd(m_fTolerance));

			PositionNormalUV pnuvPrev;
			int iPrev;
			// With material to the left and outUV.X < inUV.X, or to the right and outUV.X >
			// inUV.X, circle points whose U lies between the two are appended to this segment as
			// apex points; all but the last circle point are tested. The original apex vertex is
			// then dropped.
			if ((m_bMaterialToLeft && outUV.X < inUV.X) || (!m_bMaterialToLeft && outUV.X > inUV.X))
			{
				for (int i = 0; i < newPoints.Count - 1; ++i)
				{
					pnuvPrev = newPoints[i];
					if ((m_bMaterialToLeft && (pnuvPrev.UV.X < outUV.X || pnuvPrev.UV.X > inUV.X)) || (!m_bMaterialToLeft && (pnuvPrev.UV.X > outUV.X || pnuvPrev.UV.X < inUV.X)))
					{
						continue;
					}

					pnuvPrev.Position = apexPt.Position;
					pnuvPrev.UV.Y = 0.0;
					iPrev = m_oLoopSet.Points.Count;
					m_oLoopSet.Points.Add(pnuvPrev);
					segmentNode.Value.AddVertex(iPrev, m_oLoopSet.Points);
				}
				segmentNode.Value.RemoveFirst();

				return;
			}

			// Otherwise the circle becomes a temporary loop. Its first, second and last segments
			// are spliced after this segment into the loop that owns the previous segment, so the
			// temporary loop must have at least those segments.
			vListIter.Retreat();
			var loopToInsert = vListIter.CurrentSegment.Value.Loop;

			var lSingularLoopToInsert = new ParameterizedLoop(m_oLoopSet, newPoints, false);
			LinkedListNode<ALoopSegment> iroNode = segmentNode;


			LinkedListNode<ALoopSegment> newSeg1Node = lSingularLoopToInsert.Segments.First;
			LinkedListNode<ALoopSegment> newSeg2Node = lSingularLoopToInsert.Segments.First.Next;
			LinkedListNode<ALoopSegment> newSeg3Node = lSingularLoopToInsert.Segments.Last;

			// Drops points from the front of the first segment until one lies past outUV.X in the
			// material's direction; the remaining points become apex points.
			LinkedListNode<int> indexInNewSegment1 = newSeg1Node.Value.First;
			while (indexInNewSegment1 != null)
			{
				var point = m_oLoopSet.Points[indexInNewSegment1.Value];
				if ((m_bMaterialToLeft && point.UV.X > outUV.X) || (!m_bMaterialToLeft && point.UV.X <= outUV.X))
				{
					break;
				}
				newSeg1Node.Value.RemoveFirst();
				indexInNewSegment1 = newSeg1Node.Value.First;
			}

			PositionNormalUV newPoint;
			if (newSeg1Node.Value.Count > 0)
			{
				foreach (var vertIdx in newSeg1Node.Value.List)
				{
					newPoint = m_oLoopSet.Points[vertIdx];
					newPoint.Position = apexPt.Position;
					newPoint.UV.Y = 0.0;
				}
				newSeg1Node.Value.Loop = loopToInsert;
				lSingularLoopToInsert.Segments.Remove(newSeg1Node);
				loopToInsert.Segments.AddAfter(iroNode, newSeg1Node);
				iroNode = iroNode.Next;
			}

			// Only the end points of the second segment are moved onto the apex.
			m_oLoopSet.Points[newSeg2Node.Value.First.Value].Position = apexPt.Position;
			m_oLoopSet.Points[newSeg2Node.Value.First.Value].UV.Y = 0.0;
			m_oLoopSet.Points[newSeg2Node.Value.Last.Value].Position = apexPt.Position;
			m_oLoopSet.Points[newSeg2Node.Value.Last.Value].UV.Y = 0.0;
			newSeg2Node.Value.Loop = loopToInsert;
			lSingularLoopToInsert.Segments.Remove(newSeg2Node);
			loopToInsert.Segments.AddAfter(iroNode, newSeg2Node);
			iroNode = iroNode.Next;

			// Drops points from the back of the last segment until one lies before inUV.X in the
			// material's direction.
			LinkedListNode<int> indexInNewSegment3 = newSeg3Node.Value.Last;
			while (indexInNewSegment3 != null)
			{
				var point = m_oLoopSet.Points[indexInNewSegment3.Value];
				if ((m_bMaterialToLeft && point.UV.X < inUV.X) || (!m_bMaterialToLeft && point.UV.X >= inUV.X))
				{
					break;
				}
				newSeg3Node.Value.RemoveLast();
				indexInNewSegment3 = newSeg3Node.Value.Last;
			}

			PositionNormalUV newPoint3;
			if (newSeg3Node.Value.Count > 0)
			{
				foreach (var vertIdx in newSeg3Node.Value.List)
				{
					newPoint3 = m_oLoopSet.Points[vertIdx];
					newPoint3.Position = apexPt.Position;
					newPoint3.UV.Y = 0.0;
				}

				newSeg3Node.Value.Loop = loopToInsert;
				lSingularLoopToInsert.Segments.Remove(newSeg3Node);
				loopToInsert.Segments.AddAfter(iroNode, newSeg3Node);
				iroNode = iroNode.Next;
			}

			// The degenerate segment is removed last, because every splice above was anchored on
			// it.
			loopToInsert.Segments.Remove(segmentNode);
		}

		/// <summary>
		/// Matches the points that ProcessDegenerateSegment places at the apex; their V of 0 stays
		/// 0 after the rescaling in VertexAddedToFinalIndexLoop.
		/// </summary>
		public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
		{
			return FloatUtil.Equals(pnuv.UV.Y, 0.0);
		}

		/// <summary>
		/// Largest |V| seen; used to rescale V into [-5, 5] and as the height of the circle built
		/// in ProcessDegenerateSegment.
		/// </summary>
		double m_dMaxRadSq = 0.0;
		BBVector3 m_bbConeApex;
		/// <summary>
		/// Unit axis; every constructor points it away from the apex.
		/// </summary>
		BBVector3 m_bbMajorAxis;
		/// <summary>
		/// Direction of U = 0; it has zero length until the face constructor or SetSemiAngle sets
		/// it.
		/// </summary>
		BBVector3 m_bbMajorAxis2;
		/// <summary>
		/// Half angle of the cone in radians; 0 means it has not been derived yet.
		/// </summary>
		double m_dSemiAngle;

		public static Stopwatch timer = new Stopwatch();
		public static int BuildCount = 0;
	}
}
