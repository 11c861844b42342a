/*
 * Represents a circular arc, half circle or full circle as a center, a radius vector from center
 * to start, a rotation axis and a swept angle, and turns it into points. The factory methods, the
 * constructors and Read (when endpoints are available) finish by setting Radius, caching the swept
 * angle in m_fPeriodLength and computing m_oEndOffset, and GetPoint depends on all three.
 * GetPoints passes GetPoint and Subdivide to an adaptive evaluator over the parameter range 0 to
 * 1. The clone methods build reversed or moved copies, and the endpoint hooks refresh the cached
 * values when an endpoint changes.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.SharedUtilities;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCCompressedCircle : APRCCompressedCurve
	{
		internal class NodePair
		{
			public LinkedListNode<BBVector3> nodeA;
			public double tA;

			public LinkedListNode<BBVector3> nodeB;
			public double tB;

			public NodePair(LinkedListNode<BBVector3> pA, double pTA,
				LinkedListNode<BBVector3> pB, double pTB)
			{
				nodeA = pA; tA = pTA; nodeB = pB; tB = pTB;
			}
		}

		/// <summary>
		/// Swept angle in radians cached from GetPeriodLength; GetPoint multiplies the 0..1
		/// parameter by it, and GetPointsAdaptive treats 0 as a straight segment.
		/// </summary>
		double m_fPeriodLength = 0.0;
		public bool IsParticularCircle { get; private set; }
		public bool IsFullCircle { get; private set; }
		public BBVector3 Center { get; private set; }
		public BBVector3 Normal { get; private set; }
		/// <summary>
		/// Set for half circles, where together with Start and End it fixes the plane and the side
		/// the arc bulges to; null otherwise.
		/// </summary>
		public BBVector3? MiddlePoint { get; private set; }
		public BBVector3 Radius { get; private set; }
		public bool LargeAngle { get; private set; }

		/// <summary>
		/// Gap between the stored End and where rotating the start radius by the full period lands;
		/// GetPoint adds it scaled by the parameter so t = 1 hits End exactly even when End lies
		/// slightly off the circle.
		/// </summary>
		BBVector3 m_oEndOffset;
		double m_fTolerance;
		/// <summary>
		/// Tolerance that Subdivide compares against; GetPointsAdaptive sets it before each
		/// evaluation.
		/// </summary>
		double m_fSubdivideTolerance;

		/// <summary>
		/// Start and End are both Center + pRadius, so the arc sweeps 2π from that point back to
		/// itself and m_oEndOffset is only rounding error. The given normal is stored negated, as
		/// Read does for a full circle.
		/// </summary>
		public static PRCCompressedCircle CreateFullCircle(BBVector3 pCenter, BBVector3 pRadius,
			BBVector3 pNormal, double pTolerance)
		{
			PRCCompressedCircle result = new PRCCompressedCircle();
			result.IsParticularCircle = true;
			result.IsFullCircle = true;
			result.m_oStartEndData = new PRCStartEndData(
												   pCenter + pRadius, pCenter + pRadius);
			result.Center = pCenter;
			result.LargeAngle = false;
			result.Normal = -pNormal;
			result.OrientationWithSurface = true;
			result.Radius = result.m_oStartEndData.Start - result.Center;
			result.m_fTolerance = pTolerance;

			result.m_fPeriodLength = result.GetPeriodLength();
			result.CalculateEndOffset();

			return result;
		}

		public static PRCCompressedCircle CreateHalfCircle(BBVector3 pCenter, BBVector3 pStart,
			BBVector3 pEnd, BBVector3 pNormal, BBVector3 pMiddlePoint, double pTolerance)
		{
			// The caller supplies the center and normal directly; with IsParticularCircle set and
			// IsFullCircle clear, GetPeriodLength returns π.
			PRCCompressedCircle result = new PRCCompressedCircle()
			{
				IsParticularCircle = true,
				IsFullCircle = false,
				m_oStartEndData = new PRCStartEndData(pStart, pEnd),
				Center = pCenter,
				LargeAngle = false,
				Normal = -pNormal,
				MiddlePoint = pMiddlePoint,
				OrientationWithSurface = true,
				Radius = pStart - pCenter,
				m_fTolerance = pTolerance,
			};

			result.m_fPeriodLength = result.GetPeriodLength();
			result.CalculateEndOffset();

			return result;
		}

		/// <summary>
		/// Derives the rotation axis from the cross product of the unit start and end directions.
		/// Negating it for the short arc and keeping it for LargeAngle flips the rotation sense, so
		/// a sweep of θ one way and 2π − θ the other both end on End. If Start and End are parallel
		/// or opposite as seen from Center, the cross product is zero and gives no usable axis.
		/// </summary>
		public PRCCompressedCircle(BBVector3 pCenter, BBVector3 pStart, BBVector3 pEnd,
			bool pLargeAngle, double pTolerance)
			: base(1)
		{
			this.IsParticularCircle = false;
			this.IsFullCircle = false;
			this.m_oStartEndData = new PRCStartEndData(pStart, pEnd);
			this.Center = pCenter;
			this.LargeAngle = pLargeAngle;

			BBVector3 startVector = this.m_oStartEndData.Start - this.Center;
			startVector.Normalize();

			BBVector3 endVector = this.m_oStartEndData.End - this.Center;
			endVector.Normalize();

			BBVector3 normal = BBVector3.Cross(startVector, endVector);
			normal.Normalize();

			this.Normal = (this.LargeAngle) ? normal : -normal;
			this.OrientationWithSurface = true;
			this.Radius = this.m_oStartEndData.Start - this.Center;
			this.m_fTolerance = pTolerance;

			this.m_fPeriodLength = GetPeriodLength();
			CalculateEndOffset();
		}

		/// <summary>
		/// Takes the normal as given, so unlike the other constructor it does not depend on Start
		/// and End spanning a plane with the center.
		/// </summary>
		public PRCCompressedCircle(BBVector3 pCenter, BBVector3 pNormal, BBVector3 pStart,
			BBVector3 pEnd, bool pLargeAngle, double pTolerance)
			: base(1)
		{
			this.IsParticularCircle = false;
			this.IsFullCircle = false;
			this.m_oStartEndData = new PRCStartEndData(pStart, pEnd);
			this.Center = pCenter;
			this.LargeAngle = pLargeAngle;
			this.Normal = pNormal;
			this.OrientationWithSurface = true;
			this.Radius = this.m_oStartEndData.Start - this.Center;
			this.m_fTolerance = pTolerance;

			this.m_fPeriodLength = GetPeriodLength();
			CalculateEndOffset();
		}

		public PRCCompressedCircle()
			: base(1)
		{
		}

		/// <summary>
		/// Reads fields in stream order, so the reads must not be reordered. With pReadType it
		/// first checks the type code and returns null if it is not 1; with pCompressedIsoSpline
		/// the endpoints come from pStartEndData instead of the stream.
		/// </summary>
		internal static PRCCompressedCircle Read(PRCReader prcReader, TopoBodyData pBodyData,
			bool pCurveTrimmingFace, bool pCompressedIsoSpline, bool pIsIsoFace, bool pOrientationWithSurface,
			bool pReadType = true, PRCStartEndData pStartEndData = null)
		{
			if (pReadType)
			{
				if (prcReader.ReadCompressedEntityType(string.Format("TypeCircle{{{0}}}",
					1u)) != 1u)
					return null;
			}

			prcReader.Indent("CompressedCircle");
			PRCCompressedCircle circle = new PRCCompressedCircle();
			circle.m_fTolerance = pBodyData.Tolerance;
			circle.IsParticularCircle = prcReader.ReadBoolean("IsParticularCircle");

			if (circle.IsParticularCircle)
			{
				circle.IsFullCircle = prcReader.ReadBoolean("IsFullCircle");

				if (!pCompressedIsoSpline)
					circle.m_oStartEndData = PRCStartEndData.Read(prcReader, pBodyData,
						pCurveTrimmingFace, pIsIsoFace);
				else
					circle.m_oStartEndData = pStartEndData;

				if (circle.IsFullCircle)
				{
					circle.Center = PRCCompressedPoint.Read(prcReader,
						pBodyData.CompressedTolerance).Position;
					// The stream holds the center and then the normal; the normal is negated
					// because GetPoint rotates about -Normal.
					circle.Normal = -PRCCompressedPoint.Read(prcReader,
						pBodyData.CompressedTolerance).Position;
				}
				else
				{
					// A half circle stores only its middle point; Start and End are taken as the
					// ends of a diameter, so the center is their midpoint, e.g. Start (1,0,0) and
					// End (-1,0,0) give Center (0,0,0), and the plane follows from the three
					// points.
					circle.MiddlePoint = PRCCompressedPoint.Read(prcReader,
						pBodyData.CompressedTolerance).Position;

					if (circle.m_oStartEndData != null)
					{
						BBVector3 normal = BBVector3.Cross(
							circle.MiddlePoint.Value - circle.m_oStartEndData.Start,
							circle.m_oStartEndData.End - circle.m_oStartEndData.Start);
						normal.Normalize();
						circle.Normal = -normal;
						circle.Center = (circle.m_oStartEndData.Start + circle.m_oStartEndData.End) * 0.5;
					}
				}
			}
			else
			{
				if (!pCompressedIsoSpline)
					circle.m_oStartEndData = PRCStartEndData.Read(prcReader, pBodyData,
						pCurveTrimmingFace, pIsIsoFace);
				else
					circle.m_oStartEndData = pStartEndData;
				circle.Center = PRCCompressedPoint.Read(prcReader,
					pBodyData.CompressedTolerance).Position;
				circle.LargeAngle = prcReader.ReadBoolean("Angle > PI");

				if (circle.m_oStartEndData != null)
				{
					BBVector3 startVector = circle.m_oStartEndData.Start - circle.Center;
					startVector.Normalize();

					BBVector3 endVector = circle.m_oStartEndData.End - circle.Center;
					endVector.Normalize();

					BBVector3 normal = BBVector3.Cross(startVector, endVector);
					normal.Normalize();

					circle.Normal = (circle.LargeAngle) ? normal : -normal;
				}
			}
			circle.OrientationWithSurface = pOrientationWithSurface;

			// Radius, period and end offset need both endpoints, so they stay at their defaults
			// when none were read or passed in.
			if (circle.m_oStartEndData != null)
			{
				circle.Radius = circle.m_oStartEndData.Start - circle.Center;
				circle.m_fPeriodLength = circle.GetPeriodLength();
				circle.CalculateEndOffset();
			}
			else
				prcReader.WriteString("!! something needs to be done here maybe");

			prcReader.Dedent("CompressedCircle");
			return circle;
		}

		/// <summary>
		/// Arc length is radius times swept angle, e.g. a quarter arc of radius 2 gives π/2 · 2 =
		/// π. The angle is recomputed here rather than taken from the cached field.
		/// </summary>
		internal override double GetLength()
		{
			double periodLength = GetPeriodLength();

			if (this.IsParticularCircle)
				return periodLength * Radius.Length();
			else
			{
				BBVector3 start = this.m_oStartEndData.Start - this.Center;
				double startLength = start.Length();
				return periodLength * startLength;
			}
		}

		/// <summary>
		/// Full circles sweep 2π, and the other particular case, the half circle, sweeps π; general
		/// arcs use the angle between the unit start and end directions.
		/// </summary>
		internal double GetPeriodLength()
		{
			if (this.IsFullCircle)
			{
				return 2.0 * Math.PI;
			}
			else if (this.IsParticularCircle)
			{
				return Math.PI;
			}
			else
			{
				BBVector3 startVector = this.m_oStartEndData.Start - this.Center;
				startVector.Normalize();
				BBVector3 endVector = this.m_oStartEndData.End - this.Center;
				endVector.Normalize();

				double dot = BBVector3.Dot(startVector, endVector);
				// Rounding can push the dot product of two unit vectors slightly past ±1, where
				// Math.Acos returns NaN.
				if (dot < -1.0)
					dot = -1.0;
				if (dot > 1.0)
					dot = 1.0;
				double angle = Math.Acos(dot);
				// Example: start direction (1,0,0) and end (0,1,0) give dot 0 and angle π/2; with
				// LargeAngle the arc sweeps 3π/2 instead.
				angle = (this.LargeAngle) ? (2.0 * Math.PI) - angle : angle;

				return angle;
			}
		}

		public static double Spacing = 0.0966643893412244;

		/// <summary>
		/// Decides whether the segment between two evaluated nodes needs a point in between. It
		/// evaluates the curve at the mid parameter and splits when its squared distance from the
		/// chord midpoint exceeds m_fSubdivideTolerance. It also splits any span wider than 2π/3
		/// radians, so a full circle is cut into halves and then quarters, giving at least four
		/// segments.
		/// </summary>
		private bool Subdivide(AAdaptiveEvaluator<double, BBVector3>.NodePair pPair,
			out AAdaptiveEvaluator<double, BBVector3>.Node pSubdividedNode)
		{
			double midParam = (pPair.NodeA.Value.ParameterValue +
									pPair.NodeB.Value.ParameterValue) / 2.0;
			BBVector3 midpoint = GetPoint(midParam);
			BBVector3 if_middle_value = (pPair.NodeA.Value.OutValue + pPair.NodeB.Value.OutValue) / 2.0;

			if (((midpoint - if_middle_value).LengthSquared() > m_fSubdivideTolerance ||
				 (Math.Abs(pPair.NodeA.Value.ParameterValue * m_fPeriodLength -
						   pPair.NodeB.Value.ParameterValue * m_fPeriodLength) > (2.0 * Math.PI / 3.0))))
			{
				pSubdividedNode = new AAdaptiveEvaluator<double, BBVector3>.Node(midpoint, midParam);
				return true;
			}
			else
			{
				pSubdividedNode = null;
				return false;
			}
		}

		/// <summary>
		/// A zero swept angle, as when a general arc's start and end point the same way from the
		/// center, returns just the two endpoints.
		/// </summary>
		internal List<BBVector3> GetPointsAdaptive(double pTolerance, bool pReverse = false)
		{
			if (this.m_fPeriodLength == 0.0)
			{
				var result = new List<BBVector3>(2)
				{
					this.m_oStartEndData.Start,
					this.m_oStartEndData.End
				};
				if (pReverse)
					result.Reverse();
				return result;
			}

			// The requested tolerance drives the subdivision, and pReverse flips the output order.
			this.m_fSubdivideTolerance = pTolerance;
			// Subdivide reads m_fSubdivideTolerance, so it must be set before evaluating; the
			// evaluator samples GetPoint over parameters 0 to 1.
			AdaptiveCurveEvaluator evaluator = new AdaptiveCurveEvaluator(GetPoint,
				0.0, 1.0, pTolerance);
			List<BBVector3> points = evaluator.EvaluateToValueList(Subdivide);
			if (pReverse)
				points.Reverse();
			return points;
		}

		internal BBVector3 GetPoint(double pParam)
		{
			// The offset grows linearly from zero at t = 0 to m_oEndOffset at t = 1, so t = 0
			// gives Center + Radius, the start, and t = 1 gives End.
			BBVector3 offset = pParam * this.m_oEndOffset;
			pParam *= m_fPeriodLength;

			return Center + BBVector3.RotateAxisAngle(Radius, -Normal, pParam) + offset;
		}

		internal List<BBVector3> GetPoints(double pResolutionScale, bool pReverse = false)
		{
			// Finer than the default: tolerance 0.01 and scale 2 give 0.01 / 10 / 2 = 0.0005; a
			// larger scale means a smaller tolerance and more points.
			return this.GetPointsAdaptive(this.m_fTolerance / 10.0 / pResolutionScale, pReverse);
		}

		internal override List<BBVector3> GetPoints(bool pReverse = false)
		{
			return this.GetPointsAdaptive(this.m_fTolerance / 2.0, pReverse);
		}

		/// <summary>
		/// Moves the arc so its old End lands on pNewStart and runs it backwards: the translated
		/// End becomes the start, the translated Start the end, and the negated Normal reverses the
		/// rotation sense. The period is copied because translation and reversal leave the swept
		/// angle unchanged.
		/// </summary>
		internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart)
		{
			BBVector3 dif = pNewStart - m_oStartEndData.End;

			PRCCompressedCircle result = new PRCCompressedCircle();
			result.m_oStartEndData = new PRCStartEndData(pNewStart,
										   this.m_oStartEndData.Start + dif);
			result.IsFullCircle = this.IsFullCircle;
			result.IsParticularCircle = this.IsParticularCircle;
			result.Center = this.Center + dif;
			result.Normal = -Normal;
			result.MiddlePoint = (MiddlePoint == null) ? null : MiddlePoint + dif;
			result.Radius = result.m_oStartEndData.Start - result.Center;
			result.LargeAngle = this.LargeAngle;
			result.m_fTolerance = this.m_fTolerance;
			result.m_fPeriodLength = this.m_fPeriodLength;
			result.CalculateEndOffset();
			return result;
		}

		/// <summary>
		/// Same reversal as the inverted clone, without the translation.
		/// </summary>
		internal override APRCCompressedCurve GetReversedClone()
		{
			PRCCompressedCircle result = new PRCCompressedCircle();
			result.m_oStartEndData = new PRCStartEndData(m_oStartEndData.End,
										   m_oStartEndData.Start);
			result.IsFullCircle = this.IsFullCircle;
			result.IsParticularCircle = this.IsParticularCircle;
			result.Center = this.Center;
			result.Normal = -Normal;
			result.MiddlePoint = MiddlePoint;
			result.Radius = result.m_oStartEndData.Start - result.Center;
			result.LargeAngle = this.LargeAngle;
			result.m_fTolerance = this.m_fTolerance;
			result.m_fPeriodLength = this.m_fPeriodLength;
			result.CalculateEndOffset();
			return result;
		}


		/// <summary>
		/// The cross product of the radial vector and the axis lies in the circle's plane,
		/// perpendicular to the radius, so it is tangent; the start tangent uses the same formula,
		/// keeping one orientation for both ends.
		/// </summary>
		internal override BBVector3 GetEndTangent()
		{
			BBVector3 normal = BBVector3.Cross(this.m_oStartEndData.End - this.Center,
				this.Normal);
			normal.Normalize();

			return normal;
		}

		internal override BBVector3 GetStartTangent()
		{
			BBVector3 normal = BBVector3.Cross(this.m_oStartEndData.Start - this.Center,
				this.Normal);
			normal.Normalize();

			return normal;
		}

		/// <summary>
		/// If End lies exactly where rotating Start − Center about -Normal by the period lands, the
		/// offset is zero; any mismatch is spread along the arc by GetPoint.
		/// </summary>
		private void CalculateEndOffset()
		{
			m_oEndOffset = m_oStartEndData.End - Center - BBVector3.RotateAxisAngle(
								 m_oStartEndData.Start - Center, -Normal, m_fPeriodLength);
		}

		/// <summary>
		/// Radius depends only on the start point, so the end-point hook below leaves it unchanged.
		/// </summary>
		protected override void OnSetStartPoint()
		{
			this.Radius = this.m_oStartEndData.Start - this.Center;
			this.m_fPeriodLength = GetPeriodLength();
			this.CalculateEndOffset();
		}

		protected override void OnSetEndPoint()
		{
			this.m_fPeriodLength = GetPeriodLength();
			this.CalculateEndOffset();
		}

		public override string ToString()
		{
			return "Circle: " + ((this.m_oStartEndData != null) ?
				("Start<" + this.m_oStartEndData.Start.ToString() + "> End<" +
					this.m_oStartEndData.End.ToString() + ">") : "") +
				" Center<" + this.Center.ToString() + ">" +
				(this.MiddlePoint != null ?
				" Middle<" + this.MiddlePoint.Value.ToString() + ">" : "");
		}
	}
}
