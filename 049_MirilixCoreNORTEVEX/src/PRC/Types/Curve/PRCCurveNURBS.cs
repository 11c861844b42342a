/*
 * Represents a NURBS curve in PRC type 13 form. It can be built from explicit degree, control
 * points and knots, from Hermite anchor points and tangents, from one boundary edge of a NURBS
 * surface, or by Read from a PRC stream. Each construction path that is not a bare instance sets
 * the knots and control points first, then counts knot multiplicities, builds the first and second
 * derivative curves, and samples search points. The evaluation and parameterization code depends
 * on that order. Points are evaluated by finding the knot span, computing the basis values and
 * taking a weighted sum of the control points. Built on that evaluation are uniform sampling,
 * adaptive chord-error sampling (also through a surface when the curve lies in UV space) and point
 * inversion, which starts from the nearest search point and refines the guess with the stored
 * derivative curves.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
	/// <summary>
	/// Every constructor passes type code 13 to the base, and Read checks the same code when it
	/// reads the type tag.
	/// </summary>
	public class PRCCurveNURBS : APRCCurve
	{
		public bool IsRational
		{
			get;
			private set;
		}
		public UInt32 Degree
		{
			get;
			private set;
		}
		public UInt32 ControlPointCount
		{
			get;
			private set;
		}
		public UInt32 KnotCount
		{
			get;
			private set;
		}
		public PRCControlPointNURBS[] ControlPoints
		{
			get;
			private set;
		}
		public double[] Knots
		{
			get;
			private set;
		}
		public PRCEKnotType KnotType
		{
			get;
			private set;
		}
		public PRCEBsplineCurveForm CurveForm
		{
			get;
			private set;
		}

		/// <summary>
		/// Maps each distinct knot value to the number of times it occurs. Entries only accumulate
		/// and are never cleared, so CalculateMultiplicities must run exactly once per instance or
		/// the counts double.
		/// </summary>
		Dictionary<double, uint> m_dMultiplicities = new Dictionary<double, uint>();

		/// <summary>
		/// Result of the first GetPointsAdaptive call. Later calls return a copy of it whatever
		/// tolerance they pass.
		/// </summary>
		private List<BBVector3> m_oPoints;

		/// <summary>
		/// First derivative of this curve.
		/// Initialized after reading the curve from the PRC, or with the alternative constructors.
		/// </summary>
		private PRCCurveNURBS m_oDerivative;

		/// <summary>
		/// Second derivative of this curve.
		/// Initialized after reading the curve from the PRC, or with the alternative constructors.
		/// </summary>
		private PRCCurveNURBS m_oSecondDerivative;

		/// <summary>
		/// Parallel lists: m_oSearchParameters[i] is the parameter at which m_oSearchPoints[i] was
		/// evaluated.
		/// </summary>
		private List<BBVector3> m_oSearchPoints;
		private List<double> m_oSearchParameters;

		/// <summary>
		/// Leaves every property and field at its default. Read and GetDerivativeCurve fill in the
		/// geometry afterwards.
		/// </summary>
		public PRCCurveNURBS()
			: base((byte)13)
		{
		}

		public PRCCurveNURBS(UInt32 pDegree, List<PRCControlPointNURBS> pControlPoints, double[] pKnots, bool pIsRational)
			: base((byte)13)
		{
			IsRational = pIsRational;
			Degree = pDegree;

			ControlPointCount = (uint)pControlPoints.Count;
			ControlPoints = pControlPoints.ToArray();

			KnotCount = (uint)pKnots.Length;
			// The array is stored without copying, so later writes to the caller's array change
			// this curve's knots.
			Knots = pKnots;

			CalculateMultiplicities();

			// The second derivative is taken from the first derivative curve. For a degree-1 curve
			// it is the zero-valued degree-0 curve that GetDerivativeCurve returns for degree 0.
			m_oDerivative = GetDerivativeCurve() as PRCCurveNURBS;
			m_oSecondDerivative = m_oDerivative.GetDerivativeCurve() as PRCCurveNURBS;
			InitializeSearchPoints();
		}

		/// <summary>
		/// Builds a non-rational cubic made of one Bezier segment between each pair of consecutive
		/// Hermite points, joined at knots of multiplicity three.
		/// </summary>
		public PRCCurveNURBS(PRCCompressedBSplineHermite hermite, BBVector3[] Points, BBVector3[] Tangents)
			: base(13)
		{
			IsRational = false;
			Degree = 3;

			// With n Hermite points there are n-1 segments sharing end points, so 3n-2 control
			// points and cp+degree+1 knots. For example, n=2 gives 4 control points and 8 knots,
			// and n=3 gives 7 and 11.
			ControlPointCount = hermite.NumberPoints * 3 - 2;
			KnotCount = (uint)8 + 3 * Math.Max(0, (hermite.NumberPoints - 2));

			ControlPoints = new PRCControlPointNURBS[ControlPointCount];

			ControlPoints[0] = new PRCControlPointNURBS(hermite.Start);
			ControlPoints[ControlPointCount - 1] = new PRCControlPointNURBS(hermite.End);

			// Anchor points sit at every third index. Each interior anchor is the previous anchor
			// offset by Points[i-1], so Points holds deltas rather than absolute positions.
			for (int i = 1; i < hermite.NumberPoints - 1; ++i)
			{
				ControlPoints[i * 3] = ControlPoints[(i - 1) * 3] + Points[i - 1];
			}

			// For each segment, i is the index just after an anchor. The two inner control points
			// step from the segment's end anchors along that end's tangent, scaled by the chord
			// length between the anchors. For n=2 this sets CP[1]=CP[0]+T[0]*d and
			// CP[2]=CP[3]-T[1]*d, so Tangents needs one entry per Hermite point.
			for (int i = 1; i < ControlPointCount - 2; i += 3)
			{
				PRCControlPointNURBS p0 = ControlPoints[i - 1];
				PRCControlPointNURBS p3 = ControlPoints[i + 2];
				var dist = (p3.To3DIgnoreW() - p0.To3DIgnoreW()).Length();
				ControlPoints[i] = p0 + Tangents[i / 3] * dist;
				ControlPoints[i + 1] = p3 - Tangents[(i / 3) + 1] * dist;
			}

			Knots = new double[KnotCount];

			// Four zeros clamp the start of the cubic.
			int j = 0;
			for (; j < 4; ++j)
			{
				Knots[j] = 0;
			}

			// Each pass adds the chord length between a segment's two anchors to the previous knot
			// and writes it three times. For n=3 with chords d1 and d2 the vector becomes
			// 0,0,0,0,d1,d1,d1,d1+d2,d1+d2,d1+d2, and the next line completes it.
			for (; j < KnotCount - 3; j += 3)
			{
				var p0 = ControlPoints[j - 4].To3DIgnoreW();
				var p1 = ControlPoints[(((j - 4) / 3) + 1) * 3].To3DIgnoreW();
				var d = (p0 - p1).Length();
				double KnotI = Knots[j - 1] + d;

				Knots[j] = KnotI;
				Knots[j + 1] = KnotI;
				Knots[j + 2] = KnotI;
			}
			// Repeats the final value so the end knot has multiplicity four and the curve ends at
			// the last anchor.
			Knots[KnotCount - 1] = Knots[KnotCount - 2];
			CurveForm = PRCEBsplineCurveForm.Unspecified;

			CalculateMultiplicities();

			m_oDerivative = GetDerivativeCurve() as PRCCurveNURBS;
			m_oSecondDerivative = m_oDerivative.GetDerivativeCurve() as PRCCurveNURBS;

			InitializeSearchPoints();
		}

		/// <summary>
		/// Extracts the boundary row or column of a surface control net as a curve. pEdgeId picks
		/// the edge, and pReverse flips its direction.
		/// </summary>
		public PRCCurveNURBS(PRCSurfaceNURBS pNurbs, int pEdgeId, bool pReverse)
			: base((byte)13)
		{
			IsRational = false;
			KnotType = PRCEKnotType.Unspecified;
			CurveForm = PRCEBsplineCurveForm.Unspecified;
			int MaxU = (int)pNurbs.ControlPointCountU - 1;
			int MaxV = (int)pNurbs.ControlPointCountV - 1;

			List<PRCControlPointNURBS> lPoints = new List<PRCControlPointNURBS>((int)this.ControlPointCount);

			// Going through edges 1, 2, 3, 0 traces a closed loop over the net: (0,0) to (MaxU,0),
			// then to (MaxU,MaxV), then to (0,MaxV), then back to (0,0). Edges 0 and 3 read their
			// row or column backwards, so their knot vectors are reversed to match. Other ids
			// match no case and leave the degree, counts and knots unset.
			switch (pEdgeId)
			{
				//----------------------------------------------------------------------------------
				case (int)0:
					{
						Degree = pNurbs.DegreeV;
						ControlPointCount = pNurbs.ControlPointCountV;
						for (var i = 0; i < ControlPointCount; i++)
						{
							lPoints.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[0, ControlPointCount - 1 - i]));
						}

						KnotCount = pNurbs.KnotCountV;
						Knots = ReverseKnotVector(pNurbs.KnotsV);

						break;
					}
				//----------------------------------------------------------------------------------
				case (int)1:
					{
						Degree = pNurbs.DegreeU;
						ControlPointCount = pNurbs.ControlPointCountU;
						ControlPoints = new PRCControlPointNURBS[ControlPointCount];
						for (var i = 0; i < ControlPointCount; i++)
						{
							lPoints.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[i, 0]));
						}

						KnotCount = pNurbs.KnotCountU;
						Knots = new double[KnotCount];
						for (var i = 0; i < KnotCount; i++)
						{
							Knots[i] = pNurbs.KnotsU[i];
						}
						break;
					}
				//----------------------------------------------------------------------------------
				case (int)2:
					{
						Degree = pNurbs.DegreeV;
						ControlPointCount = pNurbs.ControlPointCountV;
						ControlPoints = new PRCControlPointNURBS[ControlPointCount];
						for (var i = 0; i < ControlPointCount; i++)
						{
							lPoints.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[MaxU, i]));
						}

						KnotCount = pNurbs.KnotCountV;
						Knots = new double[KnotCount];
						for (var i = 0; i < KnotCount; i++)
						{
							Knots[i] = pNurbs.KnotsV[i];
						}
						break;
					}
				//----------------------------------------------------------------------------------
				case (int)3:
					{
						Degree = pNurbs.DegreeU;
						ControlPointCount = pNurbs.ControlPointCountU;
						ControlPoints = new PRCControlPointNURBS[ControlPointCount];
						for (var i = 0; i < ControlPointCount; i++)
						{
							lPoints.Add(new PRCControlPointNURBS(pNurbs.ControlPoints[ControlPointCount - 1 - i, MaxV]));
						}

						KnotCount = pNurbs.KnotCountU;
						Knots = ReverseKnotVector(pNurbs.KnotsU);
						break;
					}
			}
			// Points and knots are reversed together so each control point keeps its position
			// relative to the knot spacing.
			if (pReverse)
			{
				lPoints.Reverse();

				Knots = ReverseKnotVector(Knots);
			}

			// The point list always replaces any array allocated inside the switch.
			this.ControlPoints = lPoints.ToArray();
			CalculateMultiplicities();

			m_oDerivative = GetDerivativeCurve() as PRCCurveNURBS;
			m_oSecondDerivative = m_oDerivative.GetDerivativeCurve() as PRCCurveNURBS;
			InitializeSearchPoints();
		}

		/// <summary>
		/// Reads an entire NURBS geometry from a PRC file.
		/// </summary>
		/// <param name="prcReader">prcread type</param>
		/// <param name="pReadType">if type is not known</param>
		/// <returns>PRC NURBS geometry</returns>
		internal static PRCCurveNURBS Read(PRCReader prcReader, bool pReadType = true)
		{
			PRCCurveNURBS curveNURBS;
			if (pReadType)
			{
				// The tag is consumed even when it is not 13. In that case null is returned with
				// the reader already past it.
				uint type = prcReader.ReadUnsignedInteger(null);
				if (type != 13)
				{
					return null;
				}
			}

			curveNURBS = new PRCCurveNURBS();

			prcReader.Indent("CurveNURBS");

			curveNURBS.ReadBase(prcReader);
			curveNURBS.IsRational = prcReader.ReadBoolean("IsRational");
			curveNURBS.Degree = prcReader.ReadUnsignedInteger("Degree");
			// The stream stores both counts minus one.
			curveNURBS.ControlPointCount = prcReader.ReadUnsignedInteger(null) + 1;
			prcReader.WriteString("ControlPointCount: " + curveNURBS.ControlPointCount);
			curveNURBS.KnotCount = prcReader.ReadUnsignedInteger(null) + 1;
			prcReader.WriteString("KnotCount: " + curveNURBS.KnotCount);

			// Rejects degree 0, too few control points, and any knot count other than control
			// points + degree + 1. The ulong casts keep that sum from wrapping in uint arithmetic.
			if (curveNURBS.Degree == 0 ||
				curveNURBS.ControlPointCount <= curveNURBS.Degree ||
				(ulong)curveNURBS.KnotCount != (ulong)curveNURBS.ControlPointCount + curveNURBS.Degree + 1)
			{
				throw new InvalidDataException("curvenurbs.read: inconsistent degree, control point count and knot count");
			}

			List<PRCControlPointNURBS> controlPoints = new List<PRCControlPointNURBS>();
			for (uint i = 0; i < curveNURBS.ControlPointCount; ++i)
			{
				PRCControlPointNURBS point = new PRCControlPointNURBS();
				point.X = prcReader.ReadDouble(null);
				point.Y = prcReader.ReadDouble(null);
				// Z is present only for 3D curves and W only for rational ones. Otherwise those
				// components keep their values from the parameterless PRCControlPointNURBS
				// constructor.
				if (curveNURBS.Is3D == true)
				{
					point.Z = prcReader.ReadDouble(null);
				}
				if (curveNURBS.IsRational == true)
				{
					point.W = prcReader.ReadDouble(null);
				}
				controlPoints.Add(point);
				prcReader.WriteString("ControlPoints[" + i + "]: " + point);
			}
			curveNURBS.ControlPoints = controlPoints.ToArray();

			uint knotCount = 1;
			curveNURBS.Knots = new double[curveNURBS.KnotCount];
			curveNURBS.Knots[0] = prcReader.ReadDouble("Knots[0]: " + curveNURBS.Knots[0]);
			for (uint i = 1; i < curveNURBS.KnotCount; ++i)
			{
				curveNURBS.Knots[i] = prcReader.ReadDouble("Knots[" + i + "]: " + curveNURBS.Knots[i]);
				if (curveNURBS.Knots[i] != curveNURBS.Knots[i - 1]) knotCount++;
			}

			curveNURBS.CalculateMultiplicities();

			// The knot type and curve form follow the knots in the stream, so this read order must
			// be kept.
			curveNURBS.KnotType = (PRCEKnotType)prcReader.ReadUnsignedInteger(null);
			prcReader.WriteString("KnotType: " + curveNURBS.KnotType);
			curveNURBS.CurveForm = (PRCEBsplineCurveForm)prcReader.ReadUnsignedInteger(null);
			prcReader.WriteString("CurveForm: " + curveNURBS.CurveForm);

			// Runs after all stream data is in place, because the derivatives and the search
			// points need both the knots and the control points.
			curveNURBS.m_oDerivative = curveNURBS.GetDerivativeCurve() as PRCCurveNURBS;
			curveNURBS.m_oSecondDerivative = curveNURBS.m_oDerivative.GetDerivativeCurve() as PRCCurveNURBS;
			curveNURBS.InitializeSearchPoints();

			prcReader.Dedent("CurveNURBS");

			return curveNURBS;
		}

		/// <summary>
		/// Initializes the search points for the curve, which is a point set that is used to speed up
		/// the parameterization algorithm, <seealso cref="Parameterize(BBVector3)"/>.
		/// </summary>
		private void InitializeSearchPoints()
		{
			double rangeStart = Knots.First();
			double rangeEnd = Knots.Last();
			var rangeLength = rangeEnd - rangeStart;

			// The search density scales with the control point count, at two samples per control
			// point.
			int numSearchPoints = (int)ControlPointCount * 2;

			// initialize search points
			m_oSearchPoints = new List<BBVector3>(numSearchPoints);
			m_oSearchParameters = new List<double>(numSearchPoints);
			for (int i = 0; i < numSearchPoints; ++i)
			{
				var param = rangeStart + (rangeLength * i) / (numSearchPoints - 1);
				// Samples are evenly spaced and then pulled inward from both ends by 5% of one
				// sample step. For the range [0,1] with 4 control points there are 8 samples at
				// i/7, clamped to [0.00625, 0.99375].
				param = Math.Min(rangeEnd - 0.05 * rangeLength / (double)numSearchPoints, Math.Max(rangeStart + 0.05 * rangeLength / (double)numSearchPoints, param));
				m_oSearchPoints.Add(GetPoint(param));
				m_oSearchParameters.Add(param);
			}
		}

		/// <summary>
		/// Calculates the multiplicities for all knot values
		/// </summary>
		private void CalculateMultiplicities()
		{
			// Counts occurrences of each exact knot value, so 0,0,0,1,1,1 gives {0:3, 1:3}.
			for (uint i = 0; i < KnotCount; ++i)
			{
				if (m_dMultiplicities.ContainsKey(Knots[i]))
					++m_dMultiplicities[Knots[i]];
				else
					m_dMultiplicities.Add(Knots[i], 1);
			}
		}

		/// <summary>
		/// Determine knot span index
		/// </summary>
		/// <param name="param">Parameter</param>
		/// <returns>Knot span index</returns>
		private int FindSpan(double pParam)
		{
			DoubleComparer comparer = new DoubleComparer();
			int low = (int)Degree;
			// For degree of at least 1 this is ControlPointCount + 1. On a clamped vector, that
			// index holds the end parameter.
			int high = (int)Math.Min(ControlPointCount + 1, KnotCount - 1);

			// At the end parameter the code walks down from index ControlPointCount-1 past knots
			// equal to it. This returns the last span of non-zero length. For knots 0,0,0,1,2,2,2
			// with degree 2, the parameter 2 returns span 3, which is [1,2).
			if (comparer.Equals(pParam, Knots[high]))
			{
				int result = (int)(ControlPointCount - 1);
				while (comparer.Equals(pParam, Knots[result]))
					result--;
				return result;
			}

			int counter = 0;
			int mid = (low + high) / 2;
			// Bisection runs until Knots[mid] <= param < Knots[mid+1], with the upper bound
			// compared through the comparer's Equals. For the same knots and parameter 0.5, mid
			// goes 3 then 2, and the search stops at span 2, which is [0,1).
			while (pParam < Knots[mid] || pParam > Knots[mid + 1] || comparer.Equals(pParam, Knots[mid + 1]))
			{
				if (pParam < Knots[mid])
					high = mid;
				else
					low = mid;

				mid = (low + high) / 2;

				// Once low and high are adjacent, mid equals low and is returned as the span.
				if (low + 1 == high)
				{
					break;
				}

				counter++;
				// Guard that throws instead of looping forever if the bisection stops narrowing.
				if (counter > KnotCount * 2)
					throw new Exception("detected infinite loop: curvenurbs.findspan(" + pParam + ")");

			}
			return mid;
		}

		/// <summary>
		/// Calculate the basis functions values
		/// </summary>
		/// <param name="span">Span index in Knot vector</param>
		/// <param name="param">Parameter</param>
		/// <returns>Basis fuction values</returns>
		private double[] CalculateBasisValues_ITS0(int pSpan, double pParam)
		{
			// Computes the degree+1 non-zero basis functions of the span by building them up one
			// degree at a time from N[0]=1. N[r] belongs to control point span-degree+r, and the
			// values sum to 1.
			int span = pSpan;
			int degree = (int)Degree;
			double param = pParam;

			double[] left = new double[degree + 1];
			double[] right = new double[degree + 1];
			double[] N = new double[degree + 1];

			N[0] = 1.0;
			for (int j = 1; j <= degree; j++)
			{
				double saved = 0;
				left[j] = param - Knots[span + 1 - j];
				right[j] = Knots[span + j] - param;
				for (int r = 0; r < j; r++)
				{
					double temp = N[r] / (right[r + 1] + left[j - r]);
					N[r] = saved + right[r + 1] * temp;
					saved = left[j - r] * temp;
				}
				N[j] = saved;
			}
			return N;
		}


		/// <summary>
		/// Calculate point on the curve
		/// </summary>
		/// <param name="pParam">Parameter</param>
		/// <returns>Point</returns>
		private BBVector3 GetPoint_ITS0(double pParam)
		{
			// Parameters outside the knot range are clamped, so evaluation never extrapolates.
			pParam = Math.Min(Math.Max(pParam, Knots.First()), Knots.Last());
			int span = FindSpan(pParam);
			int degree = (int)Degree;
			double[] BasisFunctionValues = CalculateBasisValues_ITS0(span, pParam);

			double sumWeights = 0;
			BBVector3 sumPoints = BBVector3.Zero;
			for (int i = 0; i <= degree; i++)
			{
				// Each coordinate is weighted by basis value times W and divided by the weight
				// sum, which is the rational form. Coordinates are read without W, so they are
				// stored as plain positions rather than premultiplied by the weight.
				var product = BasisFunctionValues[i] * ControlPoints[span - degree + i].W;
				sumWeights += product;
				sumPoints += ControlPoints[span - degree + i].To3DIgnoreW() * product;
			}
			// A zero weight sum returns the undivided sum instead of dividing by zero.
			if (sumWeights == 0)
			{
				return sumPoints;
			}

			return sumPoints / sumWeights;
		}

		internal double GetPolygonLength()
		{
			double length = 0;
			// Length of the control polygon, which bounds the curve length from above.
			for (uint i = 0; i < ControlPointCount - 1; ++i)
			{
				length += (this.ControlPoints[i].To3D() - this.ControlPoints[i + 1].To3D()).Length();
			}
			return length;
		}

		internal List<PositionNormal> GetPoints()
		{
			var points = new List<PositionNormal>();

			BBVector3 normal = new BBVector3(0.0, 0.0, 1.0);

			double length = 0;
			for (uint i = 0; i < ControlPointCount - 1; ++i)
			{
				length += (this.ControlPoints[i].To3D() - this.ControlPoints[i + 1].To3D()).Length();
			}
			// Uses one segment per whole unit of control polygon length, with a minimum of 10. A
			// polygon length of 37.6 gives 37 segments and 38 points, all carrying the normal
			// (0,0,1).
			int verticalSegments = Math.Max(10, (int)length);

			double param = Knots[KnotCount - 1] - Knots[0];
			for (int i = 0; i <= verticalSegments; ++i)
			{
				double u = Knots[0] + (double)(i) * param / verticalSegments;

				points.Add(new PositionNormal(GetPoint(u), normal));
			}

			return points;
		}

		/// <summary>
		/// True when more than Degree spans lie between the two parameters. In that case the basis
		/// functions at the two ends share no control point.
		/// </summary>
		internal bool LargeKnotSpanDifference(double pA, double pB)
		{
			int spanB = FindSpan(pB);
			int spanA = FindSpan(pA);

			return Math.Abs(spanB - spanA) > Degree;
		}

		internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
		{
			// Returns a copy so callers cannot change the cached list.
			if (m_oPoints != null)
			{
				return new List<BBVector3>(m_oPoints);
			}

			DoubleComparer comparer = new DoubleComparer();
			LinkedList<BBVector3> points = new LinkedList<BBVector3>();
			var start = Knots[0];
			var end = Knots[KnotCount - 1];
			// Starts from three points so that the middle of a closed or symmetric curve is not
			// missed by a first chord test that spans the whole curve.
			var middle = (start + end) / 2.0;
			var startNode = points.AddLast(GetPoint_ITS0(start));
			var midNode = points.AddLast(GetPoint_ITS0(middle));
			var endNode = points.AddLast(GetPoint_ITS0(end));

			Queue<NodePair> queue = new Queue<NodePair>();
			queue.Enqueue(new NodePair(startNode, start, midNode, middle));
			queue.Enqueue(new NodePair(midNode, middle, endNode, end));

			List<NodePair> pairsAdded = new List<NodePair>();

			// The queue processes parameter intervals breadth-first, each holding its two list
			// nodes and their parameters.
			while (queue.Count > 0)
			{
				var pair = queue.Dequeue();
				var newParam = (pair.tA + pair.tB) / 2;
				var newPoint = GetPoint_ITS0(newParam);
				var middleA = (pair.nodeA.Value + pair.nodeB.Value) / 2;
				// Squared distances are compared with pMinimumEdgeLength directly, so that
				// argument acts as a squared length. An interval whose midpoint lands that close
				// to either end is dropped.
				if ((pair.nodeA.Value - newPoint).LengthSquared() < pMinimumEdgeLength)
				{
					continue;
				}
				if ((pair.nodeB.Value - newPoint).LengthSquared() < pMinimumEdgeLength)
				{
					continue;
				}

				// An interval is split when its curve midpoint lies more than pTolerance (also
				// squared) from the chord midpoint, or when its ends are many spans apart, so
				// short, flat-looking chords over several spans still get sampled.
				if ((newPoint - middleA).LengthSquared() > pTolerance ||
					LargeKnotSpanDifference(pair.tA, pair.tB))
				{
					// Inserting right after nodeA keeps the linked list in parameter order.
					var segAMidNode = pair.nodeA.List.AddAfter(pair.nodeA, newPoint);
					// Halves are queued only while the midpoint still differs from their ends
					// under the comparer, which ends subdivision once parameters stop changing.
					if (!comparer.Equals(pair.tA, newParam))
					{
						queue.Enqueue(new NodePair(pair.nodeA, pair.tA, segAMidNode, newParam));
					}
					if (!comparer.Equals(newParam, pair.tB))
					{
						queue.Enqueue(new NodePair(segAMidNode, newParam, pair.nodeB, pair.tB));
					}

					pairsAdded.Add(pair);
				}
			}

			m_oPoints = points.ToList();
			return points.ToList();
		}

		internal List<BBVector3> GetPointsAdaptiveAsUVCurve(APRCSurface pSurface, double pTolerance,
			double pMinimumEdgeLength, double pIntervalMin = 0, double pIntervalMax = 1)
		{
			DoubleComparer comparer = new DoubleComparer();
			LinkedList<BBVector3> points = new LinkedList<BBVector3>();
			// Only the full interval [0,1] is accepted, and it has no other effect.
			if (pIntervalMin != 0.0 || pIntervalMax != 1.0)
			{
				throw new NotImplementedException("curvenurbs.getpointsasuvcurve with interval");
			}

			var start = Knots[0];
			var end = Knots[KnotCount - 1];
			var middle = (start + end) / 2.0;
			var start3D = GetPoint_ITS0(start);
			// The curve's X and Y are treated as surface (u,v) parameters. Chord error is
			// therefore measured on the resulting 3D surface points.
			var startNode = points.AddLast(pSurface.GetPoint(start3D.X, start3D.Y));
			var mid3D = GetPoint_ITS0(middle);
			var midNode = points.AddLast(pSurface.GetPoint(mid3D.X, mid3D.Y));
			var end3D = GetPoint_ITS0(end);
			var endNode = points.AddLast(pSurface.GetPoint(end3D.X, end3D.Y));

			Queue<NodePair> queue = new Queue<NodePair>();
			queue.Enqueue(new NodePair(startNode, start, midNode, middle));
			queue.Enqueue(new NodePair(midNode, middle, endNode, end));

			List<NodePair> pairsAdded = new List<NodePair>();

			while (queue.Count > 0)
			{
				var pair = queue.Dequeue();
				var newParam = (pair.tA + pair.tB) / 2;
				var new3D = GetPoint_ITS0(newParam);
				var newPoint = pSurface.GetPoint(new3D.X, new3D.Y);
				var middleA = (pair.nodeA.Value + pair.nodeB.Value) / 2;

				if ((pair.nodeA.Value - newPoint).LengthSquared() < pMinimumEdgeLength)
				{
					continue;
				}
				if ((pair.nodeB.Value - newPoint).LengthSquared() < pMinimumEdgeLength)
				{
					continue;
				}

				// Unlike GetPointsAdaptive, this uses no knot span test and stores no cache.
				if ((newPoint - middleA).LengthSquared() > pTolerance)
				{
					var segAMidNode = pair.nodeA.List.AddAfter(pair.nodeA, newPoint);
					if (!comparer.Equals(pair.tA, newParam))
					{
						queue.Enqueue(new NodePair(pair.nodeA, pair.tA, segAMidNode, newParam));
					}
					if (!comparer.Equals(newParam, pair.tB))
					{
						queue.Enqueue(new NodePair(segAMidNode, newParam, pair.nodeB, pair.tB));
					}

					pairsAdded.Add(pair);
				}
			}

			return points.ToList();
		}


		internal List<BBVector3> GetPointsAtResolution(int pResolution)
		{
			List<BBVector3> points = new List<BBVector3>();

			double length = 0;
			for (uint i = 0; i < ControlPointCount - 1; ++i)
			{
				length += (this.ControlPoints[i] - this.ControlPoints[i + 1]).Length();
			}

			double param = Knots[KnotCount - 1] - Knots[0];
			// Produces pResolution+1 points evenly spaced in parameter, so pResolution must be at
			// least 1.
			for (int i = 0; i <= pResolution; ++i)
			{
				double u = Knots[0] + (double)(i) * param / (double)pResolution;

				points.Add(GetPoint(u));
			}
			return points;
		}

		/// <summary>
		/// calculate curve point at certain parameter
		/// </summary>
		/// <param name="pParam">Parameter</param>
		/// <returns>curve point</returns>
		internal override BBVector3 GetPoint(double pParam)
		{
			return GetPoint_ITS0(pParam);
		}

		/// <summary>
		/// Generate the derivative geometry of this curve.
		/// </summary>
		/// <returns>Derivative curve</returns>
		internal override APRCCurve GetDerivativeCurve()
		{
			// The result gets only knot multiplicities. It has no derivatives or search points of
			// its own, so GetTangent and Parameterize on it would find those fields null.
			PRCCurveNURBS derivative = new PRCCurveNURBS();
			derivative.IsRational = IsRational;
			derivative.Is3D = Is3D;
			derivative.KnotType = KnotType;
			derivative.Extend = Extend;
			derivative.CurveForm = CurveForm;
			derivative.BaseGeometry = null;

			// Reached for the second derivative of a degree-1 curve. It keeps the same knots and
			// count, with every control point at the origin and W=1.
			if (Degree == 0)
			{
				// the derivative of a piecewise constant curve vanishes
				derivative.Degree = 0;
				derivative.ControlPointCount = ControlPointCount;
				derivative.ControlPoints = new PRCControlPointNURBS[ControlPointCount];
				for (uint i = 0; i < ControlPointCount; ++i)
				{
					derivative.ControlPoints[i] = new PRCControlPointNURBS(0, 0, 0, 1);
				}
				derivative.KnotCount = KnotCount;
				derivative.Knots = (double[])Knots.Clone();
				derivative.CalculateMultiplicities();
				return derivative;
			}

			derivative.Degree = Degree - 1;
			derivative.ControlPointCount = ControlPointCount - 1;
			derivative.ControlPoints = new PRCControlPointNURBS[derivative.ControlPointCount];
			for (uint i = 0; i < derivative.ControlPointCount; ++i)
			{
				PRCControlPointNURBS point = new PRCControlPointNURBS();
				// Q_i = p/(U[i+p+1]-U[i+1]) * (P_{i+1}-P_i). For degree 2 with knots 0,0,0,1,1,1
				// both factors are 2/(1-0) = 2. For rational curves W is differenced in the same
				// way.
				double factor = Degree / (Knots[i + Degree + 1] - Knots[i + 1]);
				point.X = (ControlPoints[i + 1].X - ControlPoints[i].X) * factor;
				point.Y = (ControlPoints[i + 1].Y - ControlPoints[i].Y) * factor;
				point.Z = (ControlPoints[i + 1].Z - ControlPoints[i].Z) * factor;
				if (IsRational)
				{
					point.W = (ControlPoints[i + 1].W - ControlPoints[i].W) * factor;
				}
				else
				{
					point.W = 1;
				}
				derivative.ControlPoints[i] = point;
			}

			// Dropping the first and last knot keeps knots = control points + degree + 1. The
			// example above gives 0,0,1,1.
			derivative.KnotCount = KnotCount - 2;
			derivative.Knots = new double[derivative.KnotCount];
			for (UInt32 i = 0; i < derivative.KnotCount; ++i)
			{
				derivative.Knots[i] = Knots[i + 1];
			}

			derivative.CalculateMultiplicities();

			return derivative;
		}

		/// <summary>
		/// invert a knot vector <paramref name="pKnots">Knot Vector</paramref>
		/// </summary>
		/// <param name="pKnots">Knot vector to invert</param>
		/// <returns>Inverted Knot Vector</returns>
		private double[] ReverseKnotVector(double[] pKnots)
		{
			// Rebuilds the vector from the reversed gaps between knots, starting at 0. For
			// 0,0,1,3,3 the gaps reversed are 0,2,1,0, which gives 0,0,2,3,3, so each u maps to
			// 3-u. The input must hold at least one knot.
			double[] knots = new double[pKnots.Length];
			knots[0] = 0;
			for (int i = 1; i < pKnots.Length; ++i)
			{
				knots[i] = knots[i - 1] - pKnots[pKnots.Length - 1 - i] + pKnots[pKnots.Length - i];
			}
			return knots;
		}

		/// <summary>
		/// Get the curve's first point
		/// </summary>
		/// <returns>Curve's first point</returns>
		internal override BBVector3 GetStartPoint()
		{
			return GetPoint(Knots[0]);
		}

		/// <summary>
		/// Get the curve's last point
		/// </summary>
		/// <returns>Curve's last point</returns>
		internal override BBVector3 GetEndPoint()
		{
			return GetPoint(Knots.Last());
		}

		/// <summary>
		/// Get the curve's tangent at a certain parameter.
		/// </summary>
		/// <param name="pParam">Curve parameter</param>
		/// <returns>Curve normalized tangent</returns>
		internal override BBVector3 GetTangent(double pParam)
		{
			// calculate Tangent from Derivative
			var tangent = m_oDerivative.GetPoint(pParam);
			// Direction comes from the stored first derivative curve. GetPoint clamps the
			// parameter, so tangents outside the range equal those at the ends.
			tangent.Normalize();
			return tangent;
		}

		private BBVector3 GetTangent_TangentFormula(double pParam)
		{
			return BBVector3.Zero;
		}

		private BBVector3 GetTangnet_HodographFormula(double pParam)
		{
			// Sums a lambda weight times each control polygon edge across all control points.
			var span = FindSpan(pParam);
			BBVector3 tangent = BBVector3.Zero;

			for (int i = 1; i < ControlPointCount; ++i)
			{
				tangent += HodographLambda(i, pParam, span) * (ControlPoints[i].To3DIgnoreW() - ControlPoints[i - 1].To3DIgnoreW());
			}

			return tangent;

		}

		/// <summary>
		/// Compute the Hodograph Lambda function (currently not in use due to performance issues)
		/// </summary>
		/// <param name="i"></param>
		/// <param name="u"></param>
		/// <param name="I"></param>
		/// <returns></returns>
		private double HodographLambda(int i, double u, int I)
		{
			// Accumulates cross terms N'_l*N_j - N_l*N'_j weighted by W_j*W_l over index pairs
			// around the span. It divides by the square of the collected weighted basis sum when
			// that sum is non-zero.
			var k = (int)Degree;
			double numerator = 0.0, denom = 0.0;

			for (int j = I - k + 1; j <= i - 1; j++)
			{
				double Numj = N(j, k, I, u);
				double pNumj = N_Prime(j, k, I, u);

				if (j == (I - k + 1))
				{
					denom += Numj * ControlPoints[j].W;
				}

				for (int l = i; l <= I + 1; l++)
				{
					double Numl = N(l, k, I, u);

					if (l == i)
					{
						denom += Numl * ControlPoints[l].W;
					}

					numerator += (((N_Prime(l, k, I, u) * Numj) - (Numl * pNumj)) * ControlPoints[j].W * ControlPoints[l].W);
				}

			}

			if (denom != 0.0)
				numerator /= (denom * denom);
			return numerator;
		}

		/// <summary>
		/// Computes the derivative to the N function
		/// </summary>
		/// <param name="i"></param>
		/// <param name="k"></param>
		/// <param name="span"></param>
		/// <param name="u"></param>
		/// <returns></returns>
		private double N_Prime(int i, int k, int span, double u)
		{
			// Derivative of N(i,k) through its two order k-1 terms, skipping any term whose knot
			// gap is zero.
			double derivative = 0.0;
			var leftDenom = Knots[i + k - 1] - Knots[i - 1];

			var rightDenom = Knots[i + k] - Knots[i];
			if (leftDenom != 0.0)
			{
				derivative += k * N(i, k - 1, span, u) / leftDenom;
			}

			if (rightDenom != 0.0)
			{
				derivative -= k * N(i + 1, k - 1, span, u) / rightDenom;

			}

			return derivative;


		}

		/// <summary>
		/// Computes N blending function at u dependent on control points
		/// </summary>
		/// <param name="i"></param>
		/// <param name="k"></param>
		/// <param name="span"></param>
		/// <param name="u"></param>
		/// <returns></returns>
		private double N(int i, int k, int span, double u)
		{
			// The recursion uses shifted indexing, where N(i,k) rests on Knots[i-1] through
			// Knots[i+k]. The order-zero case tests i against the given span instead of the
			// parameter. A zero knot gap drops its term, treating 0/0 as 0.
			if (k == 0)
			{
				return i == span ? 1 : 0;
			}

			double basisValue = 0;

			var leftDenom = Knots[i + k - 1] - Knots[i - 1];
			var rightDenom = Knots[i + k] - Knots[i];
			var numW = u - Knots[i - 1];
			var numWButTheOtherWay = Knots[i + k] - u;

			if (leftDenom != 0.0)
			{
				basisValue += (numW * N(i, k - 1, span, u) / leftDenom);
			}
			if (rightDenom != 0.0)
			{
				basisValue += numWButTheOtherWay * N(i + 1, k - 1, span, u) / rightDenom;
			}
			return basisValue;
		}

		/// <summary>
		/// Finds the closest point on the search point set as a start parameter for the Parameterizing
		/// </summary>
		/// <param name="pPoint">Given point</param>
		/// <returns>Closest point on the search point set</returns>
		private BBVector3 GetInitialIterationPoint(BBVector3 pPoint, out double guess)
		{
			// Linear scan for the search sample with the smallest squared distance. On a tie the
			// earliest sample is kept, and guess receives its parameter.
			double closestParam = double.MaxValue;
			BBVector3 closestPoint = BBVector3.Zero;
			guess = 0;

			for (int i = 0; i < m_oSearchPoints.Count; ++i)
			{
				BBVector3 point = m_oSearchPoints[i];
				double distSquare = (pPoint - point).LengthSquared();
				if (distSquare < closestParam)
				{
					closestParam = distSquare;
					closestPoint = point;
					guess = m_oSearchParameters[i];
				}
			}

			return closestPoint;
		}

		internal override double Parameterize(BBVector3 pPoint)
		{
			// tolerance is subject to revision based on observations
			double tolerance = 0.0001;
			// Iteration stops once the evaluated point is within 0.0001 of the target, or after 30
			// refinement steps. Either way the current guess is returned.
			int maxIterations = 30;

			int count = 0;
			double e1 = 0;
			double guess = 0;
			BBVector3 newPoint = GetInitialIterationPoint(pPoint, out guess);


			while ((newPoint - pPoint).Length() > tolerance && (count++ < maxIterations))
			{
				var d1 = m_oDerivative.GetPoint(guess);
				var d2 = m_oSecondDerivative.GetPoint(guess);

				var d1Length = d1.Length();
				var deno = d1Length * d1Length * d1Length;
				// Curvature of the curve at the guess: |d1 x d2| / |d1|^3.
				var a1 = BBVector3.Cross(d1, d2).Length() / deno;

				if (a1 != 0)
				{
					double t2tc = 1.0 / a1;

					d2.Normalize();

					// Treats the point as lying on a circle of radius 1/curvature centred along
					// the normalized second derivative. It then projects the target onto that
					// circle to get Cc.
					var Oc = newPoint + d2 * t2tc;
					var Pc = pPoint - Oc;
					Pc.Normalize();

					var Cc = Oc + Pc * t2tc;

					// The step size comes from the cross product of d1 with the offset to Cc,
					// using the curvature and the cubed speed. Because of left-to-right
					// evaluation, the division by a1 happens before the multiplication by deno.
					e1 = Math.Sqrt(
						2.0 * BBVector3.Cross(d1, Cc - newPoint).Length()
							/ a1 * deno);

					// The step is made negative when Cc lies behind the current point along the
					// first derivative, and positive otherwise.
					if (BBVector3.Dot(d1, Cc - newPoint) < 0.0)
					{
						e1 = -1.0 * Math.Abs(e1);
					}
					else
					{
						e1 = Math.Abs(e1);
					}


				}
				else
				{
					// With zero curvature the step is a first-order Newton step: the offset
					// projected onto the unit tangent, divided by the speed.
					BBVector3 diff = pPoint - newPoint;
					var d1Normalized = d1;
					d1Normalized.Normalize();
					e1 = BBVector3.Dot(d1Normalized, diff) / d1Length;
				}

				// update
				guess = guess + e1;
				// The guess itself is never clamped, so the returned parameter can lie outside the
				// knot range even though evaluation clamps it.
				newPoint = GetPoint(guess);
			}

			return guess;

		}

	}
}
