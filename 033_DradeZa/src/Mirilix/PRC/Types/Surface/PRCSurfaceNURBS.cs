/*
 * Holds a NURBS surface read from PRC data. It evaluates points, partial derivatives, normals and
 * iso-curves on the surface, and can draw its control net. Read parses the binary record, and the
 * PRCCompressedNurbs constructor expands a compressed form. Each of them fills in the degrees,
 * counts, control grid and knots, then calls CountKnotMultiplicities, ComputeControlPointBounds
 * and BuildDerivativeCoefficients in that order. Evaluation locates the knot span with FindSpan,
 * takes the nonzero basis values from BasisFunctionsU/V, and divides the weighted sum over the
 * (degree+1) by (degree+1) block of control points by the summed weight. DerivativeU/V also read
 * the per-span polynomial coefficients that BuildDerivativeCoefficients precomputes.
 */
using System;
using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Curve;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.Util._2D;
using Mirilix.Util._3D;
using SlimDX;
using SlimDX.Direct3D9;
using Matrix = SlimDX.Matrix;

namespace Mirilix.PRC.Types.Surface
{
	public class PRCSurfaceNURBS : APRCSurface
	{
		/// <summary>
		/// Counts each distinct U knot value, keyed by exact double equality. Filled by
		/// CountKnotMultiplicities.
		/// </summary>
		private Dictionary<double, uint> knotMultiplicityU = new Dictionary<double, uint>();

		private Dictionary<double, uint> knotMultiplicityV = new Dictionary<double, uint>();

		/// <summary>
		/// Set only by the compressed constructor and null for surfaces built by Read.
		/// </summary>
		private PRCCompressedNurbs compressedNurbs;

		/// <summary>
		/// Power-basis coefficients of the degree-U basis functions on each nonzero span, laid out
		/// as [basis offset 0..DegreeU, power minus one, compact span index]. DerivativeU
		/// differentiates them.
		/// </summary>
		private double[,,] derivativeCoefficientsU;

		private double[,,] derivativeCoefficientsV;

		/// <summary>
		/// Maps the knot index of each nonzero-length span at or above the degree to its compact
		/// index in the third dimension of the coefficient array.
		/// </summary>
		private Dictionary<int, int> spanIndexU;

		private Dictionary<int, int> spanIndexV;

		private bool isRational;

		private uint degreeU;

		private uint degreeV;

		private uint controlPointCountU;

		private uint controlPointCountV;

		private uint knotCountU;

		private uint knotCountV;

		/// <summary>
		/// Indexed [U index, V index]. W is the weight that every evaluation method multiplies in.
		/// </summary>
		private PRCControlPointNURBS[,] controlPoints;

		private double[] knotsU;

		private double[] knotsV;

		private PRCEKnotType knotType;

		private PRCEBSplineSurfaceForm surfaceForm;

		/// <summary>
		/// Per-axis bounds of the control points, not of the evaluated surface.
		/// </summary>
		private Vector3 controlPointMin;

		private Vector3 controlPointMax;

		public bool IsRational
		{
			get
			{
				return this.isRational;
			}
			private set
			{
				this.isRational = value;
			}
		}

		public uint DegreeU
		{
			get
			{
				return this.degreeU;
			}
			private set
			{
				this.degreeU = value;
			}
		}

		public uint DegreeV
		{
			get
			{
				return this.degreeV;
			}
			private set
			{
				this.degreeV = value;
			}
		}

		public uint ControlPointCountU
		{
			get
			{
				return this.controlPointCountU;
			}
			private set
			{
				this.controlPointCountU = value;
			}
		}

		public uint ControlPointCountV
		{
			get
			{
				return this.controlPointCountV;
			}
			private set
			{
				this.controlPointCountV = value;
			}
		}

		public uint KnotCountU
		{
			get
			{
				return this.knotCountU;
			}
			private set
			{
				this.knotCountU = value;
			}
		}

		public uint KnotCountV
		{
			get
			{
				return this.knotCountV;
			}
			private set
			{
				this.knotCountV = value;
			}
		}

		public PRCControlPointNURBS[,] ControlPoints
		{
			get
			{
				return this.controlPoints;
			}
			private set
			{
				this.controlPoints = value;
			}
		}

		public double[] KnotsU
		{
			get
			{
				return this.knotsU;
			}
			private set
			{
				this.knotsU = value;
			}
		}

		public double[] KnotsV
		{
			get
			{
				return this.knotsV;
			}
			private set
			{
				this.knotsV = value;
			}
		}

		public PRCEKnotType KnotType
		{
			get
			{
				return this.knotType;
			}
			private set
			{
				this.knotType = value;
			}
		}

		public PRCEBSplineSurfaceForm SurfaceForm
		{
			get
			{
				return this.surfaceForm;
			}
			private set
			{
				this.surfaceForm = value;
			}
		}

		public Vector3 ControlPointMin
		{
			get
			{
				return this.controlPointMin;
			}
			private set
			{
				this.controlPointMin = value;
			}
		}

		public Vector3 ControlPointMax
		{
			get
			{
				return this.controlPointMax;
			}
			private set
			{
				this.controlPointMax = value;
			}
		}

		/// <summary>
		/// Expands each basis function of the actual degree into power-basis coefficients on every
		/// nonzero knot span, applying the B-spline recurrence to polynomial coefficients level by
		/// level. Derivatives then become polynomial derivatives. Knots, degrees and counts must
		/// already be set. Example: for degree 1 and knots [0,0,1,1] the only span is index 1, the
		/// functions come out as 1 - u and u, and the stored derivative coefficients are -1 and 1.
		/// </summary>
		private void BuildDerivativeCoefficients()
		{
			PRCSurfaceNURBS.FindSpan(this.KnotsU[0], (int)this.DegreeU, (int)this.ControlPointCountU, this.KnotsU);
			PRCSurfaceNURBS.FindSpan(this.KnotsU[this.KnotsU.Length - 1], (int)this.DegreeU, (int)this.ControlPointCountU, this.KnotsU);
			int num4 = 0;
			this.spanIndexU = new Dictionary<int, int>();
			List<int> list = new List<int>(this.KnotsU.Length);
			// Index i-1 starts a usable span when the next knot is strictly larger and i-1 is at
			// least the degree. Repeated knots make zero-length spans, which are skipped. For
			// [0,0,1,1] with degree 1, only index 1 qualifies, with compact index 0.
			for (int i = 1; i < this.KnotsU.Length; i++)
			{
				if (this.KnotsU[i] != this.KnotsU[i - 1] && i - 1 >= (int)this.DegreeU)
				{
					list.Add(i - 1);
					this.spanIndexU[i - 1] = num4;
					num4++;
				}
			}
			int num5 = (int)this.DegreeU;
			// Working table [offset m, level l, power p, span]. Each entry is the coefficient of
			// u^p in basis function (span - degree + m) of degree l, restricted to that span.
			double[,,,] array = new double[this.KnotsU.Length - 1, num5 + 1, num5 + 1, num4];
			for (int j = 0; j < num4; j++)
			{
				int num6 = list[j];
				// At level 0 only the function whose index equals the span (offset equal to
				// degree) is 1, and all others are 0.
				for (int k = 0; k < this.KnotsU.Length - num6 + num5 - 1; k++)
				{
					int num7 = num6 - num5 + k;
					array[k, 0, 0, j] = (double)((num6 == num7) ? 1 : 0);
				}
				// Constant terms come from N(i,l) = (u - t_i)/(t_{i+l} - t_i) N(i,l-1) +
				// (t_{i+l+1} - u)/(t_{i+l+1} - t_{i+1}) N(i+1,l-1). The u^0 coefficient takes
				// t_{i+l+1} times the neighbour's constant, minus t_i times its own. A zero-length
				// denominator drops its term.
				for (int l = 1; l <= num5; l++)
				{
					for (int m = 0; m < this.KnotsU.Length - l - num6 + num5 - 1; m++)
					{
						int num8 = num6 - num5 + m;
						double num9 = 0.0;
						double num10 = this.KnotsU[num8 + l + 1] - this.KnotsU[num8 + 1];
						double num11 = this.KnotsU[num8 + l] - this.KnotsU[num8];
						if (num10 != 0.0)
						{
							num9 = this.KnotsU[num8 + l + 1] * array[m + 1, l - 1, 0, j] / num10;
						}
						if (num11 != 0.0)
						{
							num9 -= this.KnotsU[num8] * array[m, l - 1, 0, j] / num11;
						}
						array[m, l, 0, j] = num9;
					}
				}
				// Only the u factors raise the power, so the u^n coefficient at level n is the
				// previous leading coefficient over the left width, minus the neighbour's over the
				// right width.
				for (int n = 1; n <= num5; n++)
				{
					for (int num12 = 0; num12 < this.KnotsU.Length - n - num6 + num5 - 1; num12++)
					{
						int num13 = num6 - num5 + num12;
						double num14 = 0.0;
						double num15 = this.KnotsU[num13 + n + 1] - this.KnotsU[num13 + 1];
						double num16 = this.KnotsU[num13 + n] - this.KnotsU[num13];
						if (num16 != 0.0)
						{
							num14 = array[num12, n - 1, n - 1, j] / num16;
						}
						if (num15 != 0.0)
						{
							num14 -= array[num12 + 1, n - 1, n - 1, j] / num15;
						}
						array[num12, n, n, j] = num14;
					}
				}
				// Mixed powers combine the previous level's u^(p-1) and u^p coefficients through
				// the same recurrence. The inner loop stops when the level index reaches the power
				// index.
				for (int num17 = 1; num17 <= num5; num17++)
				{
					for (int num18 = 1; num18 <= num5; num18++)
					{
						for (int num19 = 0; num19 < this.KnotsU.Length - num18 - num6 + num5 - 1; num19++)
						{
							if (num18 == num17)
							{
								break;
							}
							int num20 = num6 - num5 + num19;
							double num21 = 0.0;
							double num22 = this.KnotsU[num20 + num18 + 1] - this.KnotsU[num20 + 1];
							double num23 = this.KnotsU[num20 + num18] - this.KnotsU[num20];
							if (num23 != 0.0)
							{
								num21 = (array[num19, num18 - 1, num17 - 1, j] - this.KnotsU[num20] * array[num19, num18 - 1, num17, j]) / num23;
							}
							if (num22 != 0.0)
							{
								num21 -= (array[num19 + 1, num18 - 1, num17 - 1, j] - this.KnotsU[num20 + num18 + 1] * array[num19 + 1, num18 - 1, num17, j]) / num22;
							}
							array[num19, num18, num17, j] = num21;
						}
					}
				}
			}
			// Keeps only the top level and powers 1..degree, with index p-1 holding the u^p
			// coefficient. The constant term vanishes under differentiation.
			this.derivativeCoefficientsU = new double[num5 + 1, num5, num4];
			for (int num24 = 0; num24 < num5 + 1; num24++)
			{
				for (int num25 = 0; num25 < num5; num25++)
				{
					for (int num26 = 0; num26 < num4; num26++)
					{
						this.derivativeCoefficientsU[num24, num25, num26] = array[num24, num5, num25 + 1, num26];
					}
				}
			}
			// The same construction is repeated for the V knots, filling spanIndexV and
			// derivativeCoefficientsV.
			PRCSurfaceNURBS.FindSpan(this.KnotsV[0], (int)this.DegreeV, (int)this.ControlPointCountV, this.KnotsV);
			PRCSurfaceNURBS.FindSpan(this.KnotsV[this.KnotsV.Length - 1], (int)this.DegreeV, (int)this.ControlPointCountV, this.KnotsV);
			num4 = 0;
			this.spanIndexV = new Dictionary<int, int>();
			list = new List<int>(this.KnotsV.Length);
			for (int i = 1; i < this.KnotsV.Length; i++)
			{
				if (this.KnotsV[i] != this.KnotsV[i - 1] && i - 1 >= (int)this.DegreeV)
				{
					list.Add(i - 1);
					this.spanIndexV[i - 1] = num4;
					num4++;
				}
			}
			num5 = (int)this.DegreeV;
			double[,,,] array2 = new double[this.KnotsV.Length - 1, num5 + 1, num5 + 1, num4];
			for (int j = 0; j < num4; j++)
			{
				int num30 = list[j];
				for (int k = 0; k < this.KnotsV.Length - num30 + num5 - 1; k++)
				{
					int num31 = num30 - num5 + k;
					array2[k, 0, 0, j] = (double)((num30 == num31) ? 1 : 0);
				}
				for (int l = 1; l <= num5; l++)
				{
					for (int m = 0; m < this.KnotsV.Length - l - num30 + num5 - 1; m++)
					{
						int num32 = num30 - num5 + m;
						double num33 = 0.0;
						double num34 = this.KnotsV[num32 + l + 1] - this.KnotsV[num32 + 1];
						double num35 = this.KnotsV[num32 + l] - this.KnotsV[num32];
						if (num34 != 0.0)
						{
							num33 = this.KnotsV[num32 + l + 1] * array2[m + 1, l - 1, 0, j] / num34;
						}
						if (num35 != 0.0)
						{
							num33 -= this.KnotsV[num32] * array2[m, l - 1, 0, j] / num35;
						}
						array2[m, l, 0, j] = num33;
					}
				}
				for (int n = 1; n <= num5; n++)
				{
					for (int num36 = 0; num36 < this.KnotsV.Length - n - num30 + num5 - 1; num36++)
					{
						int num37 = num30 - num5 + num36;
						double num38 = 0.0;
						double num39 = this.KnotsV[num37 + n + 1] - this.KnotsV[num37 + 1];
						double num40 = this.KnotsV[num37 + n] - this.KnotsV[num37];
						if (num40 != 0.0)
						{
							num38 = array2[num36, n - 1, n - 1, j] / num40;
						}
						if (num39 != 0.0)
						{
							num38 -= array2[num36 + 1, n - 1, n - 1, j] / num39;
						}
						array2[num36, n, n, j] = num38;
					}
				}
				for (int num41 = 1; num41 <= num5; num41++)
				{
					for (int num42 = 1; num42 <= num5; num42++)
					{
						for (int num43 = 0; num43 < this.KnotsV.Length - num42 - num30 + num5 - 1; num43++)
						{
							if (num42 == num41)
							{
								break;
							}
							int num44 = num30 - num5 + num43;
							double num45 = 0.0;
							double num46 = this.KnotsV[num44 + num42 + 1] - this.KnotsV[num44 + 1];
							double num47 = this.KnotsV[num44 + num42] - this.KnotsV[num44];
							if (num47 != 0.0)
							{
								num45 = (array2[num43, num42 - 1, num41 - 1, j] - this.KnotsV[num44] * array2[num43, num42 - 1, num41, j]) / num47;
							}
							if (num46 != 0.0)
							{
								num45 -= (array2[num43 + 1, num42 - 1, num41 - 1, j] - this.KnotsV[num44 + num42 + 1] * array2[num43 + 1, num42 - 1, num41, j]) / num46;
							}
							array2[num43, num42, num41, j] = num45;
						}
					}
				}
			}
			this.derivativeCoefficientsV = new double[num5 + 1, num5, num4];
			for (int num24 = 0; num24 < num5 + 1; num24++)
			{
				for (int num25 = 0; num25 < num5; num25++)
				{
					for (int num26 = 0; num26 < num4; num26++)
					{
						this.derivativeCoefficientsV[num24, num25, num26] = array2[num24, num5, num25 + 1, num26];
					}
				}
			}
		}

		public PRCSurfaceNURBS() : base(PRCEType.PRC_TYPE_SURF_NURBS)
		{
		}

		/// <summary>
		/// Rebuilds the control grid from delta-coded data. The first U row is built first, then
		/// the first V column, then the interior in increasing index order. Each interior point
		/// needs its already-built neighbours at [k-1,j], [k,j-1] and [k-1,j-1].
		/// </summary>
		public PRCSurfaceNURBS(PRCCompressedNurbs pCompNurbs) : base(PRCEType.PRC_TYPE_SURF_NURBS)
		{
			this.compressedNurbs = pCompNurbs;
			this.IsRational = pCompNurbs.IsRational;
			this.DegreeU = pCompNurbs.DegreeInU;
			this.DegreeV = pCompNurbs.DegreeInV;
			this.ControlPointCountU = (uint)pCompNurbs.ControlPointCountU;
			this.ControlPointCountV = (uint)pCompNurbs.ControlPointCountV;
			this.KnotCountU = pCompNurbs.KnotCountInU;
			this.KnotCountV = pCompNurbs.KnotCountInV;
			this.ControlPoints = new PRCControlPointNURBS[this.ControlPointCountU, this.ControlPointCountV];
			for (int i = 0; i < (int)this.ControlPointCountU; i++)
			{
				for (int j = 0; j < (int)this.ControlPointCountV; j++)
				{
					// Copies the raw compressed vectors. Only [0,0] keeps its raw value as a
					// point, and the rest are overwritten below.
					PRCVector3d pRCVector3d = pCompNurbs.CompressedControlPoints[i, j];
					this.ControlPoints[i, j] = new PRCControlPointNURBS();
					this.ControlPoints[i, j].X = ( (double)pRCVector3d.X);
					this.ControlPoints[i, j].Y = (double)pRCVector3d.Y;
					this.ControlPoints[i, j].Z = (double)pRCVector3d.Z;
				}
			}
			// Running sum along V: raw (1,0,0), (2,0,0), (0,1,0) become (1,0,0), (3,0,0), (3,1,0).
			for (int j = 1; j < (int)this.ControlPointCountV; j++)
			{
				this.ControlPoints[0, j] = this.ControlPoints[0, j - 1] + pCompNurbs.CompressedControlPoints[0, j];
			}
			for (int k = 1; k < (int)this.ControlPointCountU; k++)
			{
				this.ControlPoints[k, 0] = this.ControlPoints[k - 1, 0] + pCompNurbs.CompressedControlPoints[k, 0];
			}
			for (int k = 1; k < (int)this.ControlPointCountU; k++)
			{
				for (int j = 1; j < (int)this.ControlPointCountV; j++)
				{
					// res is the V-step edge and res2 the U-step edge of the previous cell. res4
					// completes the parallelogram from [k-1,j-1] as the predicted [k,j].
					PRCControlPointNURBS res = this.ControlPoints[k - 1, j] - this.ControlPoints[k - 1, j - 1];
					PRCControlPointNURBS res2 = this.ControlPoints[k, j - 1] - this.ControlPoints[k - 1, j - 1];
					PRCControlPointNURBS res3 = res2 * res;
					PRCControlPointNURBS pRCControlPointNURBS  = new PRCControlPointNURBS(res2);
					pRCControlPointNURBS.ᐂ();
					res3.ᐂ();
					PRCControlPointNURBS res4 = this.ControlPoints[k - 1, j - 1] + res2 + res;
					// The point type picks the correction added to the prediction. Undefined adds
					// none. ControlPolyhedron adds res3 scaled by the stored Z.
					// CartesianToControlPolyhedron adds res2's copy scaled by X plus res5 scaled
					// by Y. Cartesian adds the stored vector itself.
					switch (pCompNurbs.ControlPointTypes[k, j])
					{
					case PRCBSplineSurfaceControlPointType.Undefined:
						this.ControlPoints[k, j] = res4;
						break;
					case PRCBSplineSurfaceControlPointType.ControlPolyhedron:
						this.ControlPoints[k, j] = res4 + res3 * (double)pCompNurbs.CompressedControlPoints[k, j].Z;
						break;
					case PRCBSplineSurfaceControlPointType.CartesianToControlPolyhedron:
					{
						PRCControlPointNURBS res5 = res3 * pRCControlPointNURBS ;
						this.ControlPoints[k, j] = res4 + pRCControlPointNURBS  * (double)pCompNurbs.CompressedControlPoints[k, j].X + res5 * (double)pCompNurbs.CompressedControlPoints[k, j].Y;
						break;
					}
					case PRCBSplineSurfaceControlPointType.Cartesian:
						this.ControlPoints[k, j] = res4 + pCompNurbs.CompressedControlPoints[k, j];
						break;
					}
				}
			}
			// Weights come as one flat list in U-outer, V-inner grid order.
			if (this.IsRational)
			{
				int num = 0;
				for (int k = 0; k < (int)this.ControlPointCountU; k++)
				{
					for (int j = 0; j < (int)this.ControlPointCountV; j++)
					{
						this.ControlPoints[k, j].W = (double)pCompNurbs.Weights[num++];
					}
				}
			}
			this.KnotsU = new double[pCompNurbs.CompressedKnotsU.Length];
			for (int l = 0; l < pCompNurbs.CompressedKnotsU.Length; l++)
			{
				this.KnotsU[l] = (double)pCompNurbs.CompressedKnotsU[l];
			}
			this.KnotsV = new double[pCompNurbs.CompressedKnotsV.Length];
			for (int m = 0; m < pCompNurbs.CompressedKnotsV.Length; m++)
			{
				this.KnotsV[m] = (double)pCompNurbs.CompressedKnotsV[m];
			}
			this.KnotType = PRCEKnotType.Unspecified;
			this.SurfaceForm = PRCEBSplineSurfaceForm.Unspecified;
			// These helpers read the knots, counts and points set above, so they must run last.
			this.CountKnotMultiplicities();
			this.ComputeControlPointBounds();
			this.BuildDerivativeCoefficients();
		}

		/// <summary>
		/// When pExpectID is set, the type tag is consumed first and a mismatch returns null.
		/// Indent, Dedent and WriteString produce the reader's trace of each field.
		/// </summary>
		internal static PRCSurfaceNURBS Read(PRCReader pInput, bool pExpectID = true)
		{
			if (pExpectID && (PRCEType)((int)pInput.ReadUnsignedInteger(null)) != PRCEType.PRC_TYPE_SURF_NURBS)
			{
				return null;
			}
			pInput.Indent("SurfaceNURBS");
			PRCSurfaceNURBS PRCSurfaceNURBS = new PRCSurfaceNURBS();
			PRCSurfaceNURBS.ReadBase(pInput);
			PRCSurfaceNURBS.IsRational = pInput.ReadBoolean("IsRational");
			PRCSurfaceNURBS.DegreeU = pInput.ReadUnsignedInteger("DegreeU");
			PRCSurfaceNURBS.DegreeV = pInput.ReadUnsignedInteger("DegreeV");
			// Counts are stored minus one.
			PRCSurfaceNURBS.ControlPointCountU = pInput.ReadUnsignedInteger(null) + 1u;
			pInput.WriteString("ControlPointCountU: " + PRCSurfaceNURBS.ControlPointCountU);
			PRCSurfaceNURBS.ControlPointCountV = pInput.ReadUnsignedInteger(null) + 1u;
			pInput.WriteString("ControlPointCountV: " + PRCSurfaceNURBS.ControlPointCountV);
			PRCSurfaceNURBS.KnotCountU = pInput.ReadUnsignedInteger(null) + 1u;
			pInput.WriteString("KnotCountU: " + PRCSurfaceNURBS.KnotCountU);
			PRCSurfaceNURBS.KnotCountV = pInput.ReadUnsignedInteger(null) + 1u;
			pInput.WriteString("KnotCountV: " + PRCSurfaceNURBS.KnotCountV);
			// Rejects counts above int.MaxValue (the loops cast them to int), control counts not
			// above the degree, or knot counts other than control points + degree + 1. For
			// example, degree 3 with 4 control points needs 8 knots.
			if (PRCSurfaceNURBS.KnotCountU > (uint)int.MaxValue || PRCSurfaceNURBS.KnotCountV > (uint)int.MaxValue
				|| PRCSurfaceNURBS.ControlPointCountU <= PRCSurfaceNURBS.DegreeU || PRCSurfaceNURBS.ControlPointCountV <= PRCSurfaceNURBS.DegreeV
				|| (long)PRCSurfaceNURBS.KnotCountU != (long)PRCSurfaceNURBS.ControlPointCountU + (long)PRCSurfaceNURBS.DegreeU + 1L
				|| (long)PRCSurfaceNURBS.KnotCountV != (long)PRCSurfaceNURBS.ControlPointCountV + (long)PRCSurfaceNURBS.DegreeV + 1L)
			{
				throw new Exception("inconsistent NURBS surface dimensions");
			}
			List<PRCControlPointNURBS> readPoints = new List<PRCControlPointNURBS>();
			for (int i = 0; i < (int)PRCSurfaceNURBS.ControlPointCountU; i++)
			{
				for (int j = 0; j < (int)PRCSurfaceNURBS.ControlPointCountV; j++)
				{
					PRCControlPointNURBS point = new PRCControlPointNURBS();
					point.X = pInput.ReadDouble(null);
					point.Y = pInput.ReadDouble(null);
					point.Z = pInput.ReadDouble(null);
					// Divides the stored coordinates by W: read (2,4,6) with W 2 becomes (1,2,3).
					if (PRCSurfaceNURBS.IsRational)
					{
						point.W = pInput.ReadDouble(null);
						point.X = point.X / point.W;
						point.Y = point.Y / point.W;
						point.Z = point.Z / point.W;
					}
					pInput.WriteString(string.Concat(new object[]
					{
						"ControlPoints[",
						i,
						",",
						j,
						"]: ",
						point
					}));
					readPoints.Add(point);
				}
			}
			// Lays the flat list into the grid in the order it was read.
			PRCSurfaceNURBS.ControlPoints = new PRCControlPointNURBS[PRCSurfaceNURBS.ControlPointCountU, PRCSurfaceNURBS.ControlPointCountV];
			int pointIndex = 0;
			for (int i = 0; i < (int)PRCSurfaceNURBS.ControlPointCountU; i++)
			{
				for (int j = 0; j < (int)PRCSurfaceNURBS.ControlPointCountV; j++)
				{
					PRCSurfaceNURBS.ControlPoints[i, j] = readPoints[pointIndex++];
				}
			}
			List<double> readKnots = new List<double>();
			for (int i = 0; i < (int)PRCSurfaceNURBS.KnotCountU; i++)
			{
				readKnots.Add(pInput.ReadDouble("KnotsU[" + i + "]"));
			}
			PRCSurfaceNURBS.KnotsU = readKnots.ToArray();
			readKnots = new List<double>();
			for (int i = 0; i < (int)PRCSurfaceNURBS.KnotCountV; i++)
			{
				readKnots.Add(pInput.ReadDouble("KnotsV[" + i + "]"));
			}
			PRCSurfaceNURBS.KnotsV = readKnots.ToArray();
			// Derived data is built once all geometry is read. The knot type and surface form that
			// follow are not used by these helpers.
			PRCSurfaceNURBS.CountKnotMultiplicities();
			PRCSurfaceNURBS.ComputeControlPointBounds();
			PRCSurfaceNURBS.BuildDerivativeCoefficients();
			PRCSurfaceNURBS.KnotType = (PRCEKnotType)pInput.ReadUnsignedInteger(null);
			pInput.WriteString("KnotType: " + PRCSurfaceNURBS.KnotType);
			PRCSurfaceNURBS.SurfaceForm = (PRCEBSplineSurfaceForm)pInput.ReadUnsignedInteger(null);
			pInput.WriteString("SurfaceForm: " + PRCSurfaceNURBS.SurfaceForm);
			if (PRCSurfaceNURBS.SurfaceForm != PRCEBSplineSurfaceForm.Unspecified)
			{
				Console.WriteLine(PRCSurfaceNURBS.SurfaceForm);
			}
			pInput.Dedent("SurfaceNURBS");
			return PRCSurfaceNURBS;
		}

		/// <summary>
		/// Tallies each exact knot value, so [0,0,0,1,1,1] gives {0:3, 1:3}. The dictionaries are
		/// never cleared, so a second call would add to the counts. Loops run to KnotCountU/V,
		/// which must not exceed the array lengths.
		/// </summary>
		private void CountKnotMultiplicities()
		{
			for (int i = 0; i < (int)this.KnotCountU; i++)
			{
				if (this.knotMultiplicityU.ContainsKey(this.KnotsU[i]))
				{
					this.knotMultiplicityU[this.KnotsU[i]]++;
				}
				else
				{
					this.knotMultiplicityU.Add(this.KnotsU[i], 1u);
				}
			}
			for (int i = 0; i < (int)this.KnotCountV; i++)
			{
				if (this.knotMultiplicityV.ContainsKey(this.KnotsV[i]))
				{
					this.knotMultiplicityV[this.KnotsV[i]]++;
				}
				else
				{
					this.knotMultiplicityV.Add(this.KnotsV[i], 1u);
				}
			}
		}

		private void ComputeControlPointBounds()
		{
			// Starting at the float extremes lets the first point set both bounds. An empty grid
			// leaves these extremes as the result.
			Vector3 vector = new Vector3(float.MinValue);
			Vector3 vector2 = new Vector3(float.MaxValue);
			for (int i = 0; i < (int)this.ControlPointCountU; i++)
			{
				for (int j = 0; j < (int)this.ControlPointCountV; j++)
				{
					Vector3 vector3 = this.ControlPoints[i, j].pqb();
					if (vector2.X > vector3.X)
					{
						vector2.X = vector3.X;
					}
					if (vector2.Y > vector3.Y)
					{
						vector2.Y = vector3.Y;
					}
					if (vector2.Z > vector3.Z)
					{
						vector2.Z = vector3.Z;
					}
					if (vector.X < vector3.X)
					{
						vector.X = vector3.X;
					}
					if (vector.Y < vector3.Y)
					{
						vector.Y = vector3.Y;
					}
					if (vector.Z < vector3.Z)
					{
						vector.Z = vector3.Z;
					}
				}
			}
			this.ControlPointMin = vector2;
			this.ControlPointMax = vector;
		}

		internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
		{
			// The face tolerance is used as is, and 1E-11 replaces a zero tolerance.
			double num = pTrimmingFace.Tolerance;
			if (num == 0.0)
			{
				num = 1E-11;
			}
			NurbsBuilder nurbsBuilder = new NurbsBuilder(this, num, pOutwardFacingNormals, false);
			// Trimmed faces supply the domain through pTrimmingFace.ᐁ. Untrimmed faces use the
			// DomainMin to DomainMax rectangle.
			if (pTrimmingFace.SurfaceIsTrimmed)
			{
				nurbsBuilder.AddToMesh(pMeshInfo, pTrimmingFace.ᐁ(pMeshInfo), pShaderIndex);
				return;
			}
			nurbsBuilder.AddToMesh(pMeshInfo, new PRCDomain(pTrimmingFace.DomainMin, pTrimmingFace.DomainMax), pShaderIndex);
		}

		/// <summary>
		/// Builds a magenta line list of vertex pairs: one segment between each neighbouring pair
		/// along V in every U row, then along U in every V column. A 3 by 4 grid gives 3*3 + 4*2 =
		/// 17 segments, or 34 vertices.
		/// </summary>
		public APart3D GetControlNet(Device pDevice, Annotation3D pAnnotation3D, Matrix pParentTransform)
		{
			List<PositionColored> list = new List<PositionColored>();
			Color4 pColor = new Color4(1f, 0f, 1f);
			for (int i = 0; i < (int)this.ControlPointCountU; i++)
			{
				for (int j = 0; j < (int)(this.ControlPointCountV - 1u); j++)
				{
					list.Add(new PositionColored(this.ControlPoints[i, j].pqe(), pColor));
					list.Add(new PositionColored(this.ControlPoints[i, j + 1].pqe(), pColor));
				}
			}
			for (int i = 0; i < (int)this.ControlPointCountV; i++)
			{
				for (int j = 0; j < (int)(this.ControlPointCountU - 1u); j++)
				{
					list.Add(new PositionColored(this.ControlPoints[j, i].pqe(), pColor));
					list.Add(new PositionColored(this.ControlPoints[j + 1, i].pqe(), pColor));
				}
			}
			return new Part3DLines(pDevice, pAnnotation3D, "isoNurbsLines", list.ToArray(), pParentTransform);
		}

		/// <summary>
		/// Binary-searches the knot index of the span containing pU between the degree and
		/// pNumControlPoints + 1, with the comparer deciding equality at span ends. Example with
		/// degree 1, two points and knots [0,0,1,1] at u = 0.5: low 1, high 3, mid 2. Since 0.5
		/// &lt; knots[2], high becomes 2 and mid 1. The bounds are then adjacent, so it returns 1.
		/// </summary>
		private static int FindSpan(double pU, int pDegree, int pNumControlPoints, double[] pKnots)
		{
			DoubleComparer doubleComparer = new DoubleComparer(1E+11f);
			int num = pDegree;
			int num2 = pNumControlPoints + 1;
			int num3;
			// A parameter the comparer matches with this knot walks down from pNumControlPoints -
			// 1 past knots equal to pU. For [0,0,1,1] at u = 1 this returns 1.
			if (doubleComparer.Equals(pU, pKnots[num2]))
			{
				num3 = pNumControlPoints - 1;
				while (doubleComparer.Equals(pU, pKnots[num3]))
				{
					num3--;
				}
				return num3;
			}
			num3 = 0;
			int num4 = (num + num2) / 2;
			// Keeps searching while pU lies outside [knots[mid], knots[mid+1]), where matching the
			// upper knot also counts as outside.
			while (pU < pKnots[num4] || pU > pKnots[num4 + 1] || doubleComparer.Equals(pU, pKnots[num4 + 1]))
			{
				if (pU < pKnots[num4])
				{
					num2 = num4;
				}
				else
				{
					num = num4;
				}
				num4 = (num + num2) / 2;
				if (num + 1 == num2)
				{
					break;
				}
				// More than twice the knot count in iterations means the bounds are not
				// converging, so it throws.
				num3++;
				if (num3 > pKnots.Length * 2)
				{
					throw new Exception("detected infinite loop: findspanu(" + pU + ")");
				}
			}
			return num4;
		}

		/// <summary>
		/// Builds the DegreeU + 1 basis values for functions pI - DegreeU through pI, raising the
		/// degree from the constant 1. array2[i] is u minus knot[pI+1-i], and array3[i] is
		/// knot[pI+i] minus u. With degree 1, knots [0,0,1,1], span 1 and u = 0.25, the distances
		/// are 0.25 and 0.75 and the values 0.75 and 0.25, which sum to 1.
		/// </summary>
		private double[] BasisFunctionsU(int pI, double pU)
		{
			int num = pI;
			int num2 = (int)this.DegreeU;
			double pU2 = pU;
			double[] array = new double[num2 + 1];
			double[] array2 = new double[num2 + 1];
			double[] array3 = new double[num2 + 1];
			array[0] = 1.0;
			for (int i = 1; i <= num2; i++)
			{
				double num4 = 0.0;
				array2[i] = pU2 - this.KnotsU[num + 1 - i];
				array3[i] = this.KnotsU[num + i] - pU2;
				for (int j = 0; j < i; j++)
				{
					// Splits each previous value between two neighbours in proportion to these
					// distances. num4 carries the share passed to the next entry.
					double num5 = array[j] / (array3[j + 1] + array2[i - j]);
					array[j] = num4 + array3[j + 1] * num5;
					num4 = array2[i - j] * num5;
				}
				array[i] = num4;
			}
			return array;
		}

		/// <summary>
		/// Same computation on the V knots and degree.
		/// </summary>
		private double[] BasisFunctionsV(int pK, double pV)
		{
			int num = pK;
			int num2 = (int)this.DegreeV;
			double pU = pV;
			double[] array = new double[num2 + 1];
			double[] array2 = new double[num2 + 1];
			double[] array3 = new double[num2 + 1];
			array[0] = 1.0;
			for (int i = 1; i <= num2; i++)
			{
				double num4 = 0.0;
				array2[i] = pU - this.KnotsV[num + 1 - i];
				array3[i] = this.KnotsV[num + i] - pU;
				for (int j = 0; j < i; j++)
				{
					double num5 = array[j] / (array3[j + 1] + array2[i - j]);
					array[j] = num4 + array3[j + 1] * num5;
					num4 = array2[i - j] * num5;
				}
				array[i] = num4;
			}
			return array;
		}

		/// <summary>
		/// For one V column, sums the DegreeU + 1 points of pU's span, each scaled by basis value
		/// times W, without dividing. pWeight receives the weight sum so that EvaluatePoint can
		/// blend columns before a single normalisation.
		/// </summary>
		private PRCControlPointNURBS EvaluateAlongU(double pU, int pColumn, out double pWeight)
		{
			int span = PRCSurfaceNURBS.FindSpan(pU, (int)this.DegreeU, (int)this.ControlPointCountU, this.KnotsU);
			int degreeU = (int)this.DegreeU;
			double[] basis = this.BasisFunctionsU(span, pU);
			double weightSum = 0.0;
			PRCControlPointNURBS result = new PRCControlPointNURBS();
			for (int i = 0; i <= degreeU; i++)
			{
				double factor = basis[i] * this.ControlPoints[span - degreeU + i, pColumn].W;
				weightSum += factor;
				result += this.ControlPoints[span - degreeU + i, pColumn] * factor;
			}
			pWeight = weightSum;
			return result;
		}

		/// <summary>
		/// Row counterpart, summing along V at a fixed U index.
		/// </summary>
		private PRCControlPointNURBS EvaluateAlongV(double pV, int pRow, out double pWeight)
		{
			int span = PRCSurfaceNURBS.FindSpan(pV, (int)this.DegreeV, (int)this.ControlPointCountV, this.KnotsV);
			int degreeV = (int)this.DegreeV;
			double[] basis = this.BasisFunctionsV(span, pV);
			double weightSum = 0.0;
			PRCControlPointNURBS result = new PRCControlPointNURBS();
			for (int i = 0; i <= degreeV; i++)
			{
				double factor = basis[i] * this.ControlPoints[pRow, span - degreeV + i].W;
				weightSum += factor;
				result += this.ControlPoints[pRow, span - degreeV + i] * factor;
			}
			pWeight = weightSum;
			return result;
		}

		/// <summary>
		/// Evaluates a rational curve with the surface's V degree and knots over points indexed
		/// like a V column. pV is reused as the weight sum after the basis is computed.
		/// </summary>
		private PRCControlPointNURBS EvaluateCurve(double pV, List<PRCControlPointNURBS> pInputControlPoints)
		{
			int num = PRCSurfaceNURBS.FindSpan(pV, (int)this.DegreeV, (int)this.ControlPointCountV, this.KnotsV);
			int degreeV = (int)this.DegreeV;
			double[] array = this.BasisFunctionsV(num, pV);
			pV = 0.0;
			PRCControlPointNURBS PRCControlPointNURBS = new PRCControlPointNURBS();
			for (int i = 0; i <= degreeV; i++)
			{
				double num2 = array[i] * pInputControlPoints[num - degreeV + i].W;
				pV += num2;
				PRCControlPointNURBS += pInputControlPoints[num - degreeV + i] * num2;
			}
			return PRCControlPointNURBS / pV;
		}

		/// <summary>
		/// For each V-span column, blends the weighted U sum and its weight by that column's V
		/// basis value. One division by the total weight then gives the rational point.
		/// </summary>
		internal PRCVector3d EvaluatePoint(double pU, double pV)
		{
			PRCControlPointNURBS res = new PRCControlPointNURBS();
			double num;
			double num2 = 0.0;
			int num3 = PRCSurfaceNURBS.FindSpan(pV, (int)this.DegreeV, (int)this.ControlPointCountV, this.KnotsV);
			int num4 = (int)this.DegreeV;
			double[] array = this.BasisFunctionsV(num3, pV);
			for (int i = 0; i <= num4; i++)
			{
				res += this.EvaluateAlongU(pU, num3 - num4 + i, out num) * array[i];
				num2 += num * array[i];
			}
			res /= num2;
			return new PRCVector3d(res.X, res.Y, res.Z);
		}

		/// <summary>
		/// Collapses each V column at fixed u into one Cartesian point carrying its combined weight
		/// in W, giving a curve along V.
		/// </summary>
		internal PRCCurveNURBS GetIsoCurveU(double pU)
		{
			List<PRCControlPointNURBS> list = new List<PRCControlPointNURBS>((int)this.ControlPointCountV);
			for (int i = 0; i < (int)this.ControlPointCountV; i++)
			{
				double num;
				PRCControlPointNURBS PRCControlPointNURBS = this.EvaluateAlongU(pU, i, out num);
				PRCControlPointNURBS /= num;
				PRCControlPointNURBS.W = num;
				list.Add(PRCControlPointNURBS);
			}
			return new PRCCurveNURBS(this.DegreeV, list, this.KnotsV, true);
		}

		/// <summary>
		/// Collapses each U row at fixed v, giving a curve along U. The list capacity is only a
		/// size hint.
		/// </summary>
		internal PRCCurveNURBS GetIsoCurveV(double pV)
		{
			List<PRCControlPointNURBS> list = new List<PRCControlPointNURBS>((int)this.ControlPointCountV);
			for (int i = 0; i < (int)this.ControlPointCountU; i++)
			{
				double num;
				PRCControlPointNURBS PRCControlPointNURBS = this.EvaluateAlongV(pV, i, out num);
				PRCControlPointNURBS /= num;
				PRCControlPointNURBS.W = num;
				list.Add(PRCControlPointNURBS);
			}
			return new PRCCurveNURBS(this.DegreeU, list, this.KnotsU, true);
		}

		/// <summary>
		/// Applies the quotient rule: A and W are the weighted point and weight sums, A' and W' the
		/// same sums with U basis derivatives, and the result is (A' W - A W') / W². The span must
		/// be a key in spanIndexU, or the lookup throws.
		/// </summary>
		internal PRCVector3d DerivativeU(double pU, double pV)
		{
			int pPartition = PRCSurfaceNURBS.FindSpan(pU, (int)this.DegreeU, (int)this.ControlPointCountU, this.KnotsU);
			int pPartition2 = PRCSurfaceNURBS.FindSpan(pV, (int)this.DegreeV, (int)this.ControlPointCountV, this.KnotsV);
			int degreeU = (int)this.DegreeU;
			int degreeV = (int)this.DegreeV;
			double[] array = this.BasisFunctionsU(pPartition, pU);
			double[] array2 = this.BasisFunctionsV(pPartition2, pV);
			// Each basis derivative is the sum of p * u^(p-1) times the u^p coefficient. On
			// [0,0,1,1] with degree 1 this gives -1 and 1.
			double[] array3 = new double[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				double num = 0.0;
				for (int j = 1; j <= degreeU; j++)
				{
					num += (double)j * Math.Pow(pU, (double)(j - 1)) * this.derivativeCoefficientsU[i, j - 1, this.spanIndexU[pPartition]];
				}
				array3[i] = num;
			}
			PRCControlPointNURBS res = new PRCControlPointNURBS();
			PRCControlPointNURBS PRCControlPointNURBS = new PRCControlPointNURBS();
			double pDrop = 0.0;
			double num2 = 0.0;
			// Reduces each U index of the block along V first, so one pass yields both the value
			// sums and the derivative sums.
			for (int k = 0; k <= degreeU; k++)
			{
				PRCControlPointNURBS PRCControlPointNURBS2 = new PRCControlPointNURBS();
				double num3 = 0.0;
				for (int l = 0; l <= degreeV; l++)
				{
					double num4 = this.ControlPoints[pPartition - degreeU + k, pPartition2 - degreeV + l].W;
					PRCControlPointNURBS2 += this.ControlPoints[pPartition - degreeU + k, pPartition2 - degreeV + l] * array2[l] * num4;
					num3 += array2[l] * num4;
				}
				res += PRCControlPointNURBS2 * array[k];
				PRCControlPointNURBS += PRCControlPointNURBS2 * array3[k];
				pDrop += num3 * array[k];
				num2 += num3 * array3[k];
			}
			double num5 = pDrop * pDrop;
			// A zero weight sum returns a zero vector rather than dividing by zero.
			if (num5 == 0.0)
			{
				return new PRCVector3d(0.0, 0.0, 0.0);
			}
			PRCControlPointNURBS derivative = (PRCControlPointNURBS * pDrop - res * num2) / num5;
			return new PRCVector3d(derivative.X, derivative.Y, derivative.Z);
		}

		/// <summary>
		/// Mirrors DerivativeU with u and v swapped, using derivativeCoefficientsV and reducing
		/// along U first.
		/// </summary>
		internal PRCVector3d DerivativeV(double pU, double pV)
		{
			int pPartition = PRCSurfaceNURBS.FindSpan(pU, (int)this.DegreeU, (int)this.ControlPointCountU, this.KnotsU);
			int pPartition2 = PRCSurfaceNURBS.FindSpan(pV, (int)this.DegreeV, (int)this.ControlPointCountV, this.KnotsV);
			int degreeU = (int)this.DegreeU;
			int degreeV = (int)this.DegreeV;
			double[] array = this.BasisFunctionsU(pPartition, pU);
			double[] array2 = this.BasisFunctionsV(pPartition2, pV);
			double[] array3 = new double[array2.Length];
			for (int i = 0; i < array2.Length; i++)
			{
				double num = 0.0;
				for (int j = 1; j <= degreeV; j++)
				{
					num += (double)j * Math.Pow(pV, (double)(j - 1)) * this.derivativeCoefficientsV[i, j - 1, this.spanIndexV[pPartition2]];
				}
				array3[i] = num;
			}
			PRCControlPointNURBS res = new PRCControlPointNURBS();
			PRCControlPointNURBS PRCControlPointNURBS = new PRCControlPointNURBS();
			double pDrop = 0.0;
			double num2 = 0.0;
			for (int k = 0; k <= degreeV; k++)
			{
				PRCControlPointNURBS PRCControlPointNURBS2 = new PRCControlPointNURBS();
				double num3 = 0.0;
				for (int l = 0; l <= degreeU; l++)
				{
					double num4 = this.ControlPoints[pPartition - degreeU + l, pPartition2 - degreeV + k].W;
					PRCControlPointNURBS2 += this.ControlPoints[pPartition - degreeU + l, pPartition2 - degreeV + k] * array[l] * num4;
					num3 += array[l] * num4;
				}
				res += PRCControlPointNURBS2 * array2[k];
				PRCControlPointNURBS += PRCControlPointNURBS2 * array3[k];
				pDrop += num3 * array2[k];
				num2 += num3 * array3[k];
			}
			double num5 = pDrop * pDrop;
			if (num5 == 0.0)
			{
				return new PRCVector3d(0.0, 0.0, 0.0);
			}
			PRCControlPointNURBS derivative = (PRCControlPointNURBS * pDrop - res * num2) / num5;
			return new PRCVector3d(derivative.X, derivative.Y, derivative.Z);
		}

		internal override PRCVector3d GetPoint(double pU, double pV)
		{
			return this.EvaluatePoint(pU, pV);
		}

		internal override PRCVector3d GetNormal(double pU, double pV)
		{
			PRCVector3d pRCVector3d = this.DerivativeU(pU, pV);
			// A zero u-tangent is retried at v plus 0.1, 0.2, 0.4, doubling, while the shifted v
			// stays below 1. From v = 0.5 the tries are 0.6, 0.7 and 0.9.
			double num = 0.1;
			while (pRCVector3d.LengthSquared() == 0.0 && pV + num < 1.0)
			{
				pRCVector3d = this.DerivativeU(pU, pV + num);
				num *= 2.0;
			}
			PRCVector3d pRCVector3d2 = this.DerivativeV(pU, pV);
			num = 0.1;
			// A zero v-tangent is retried the same way by shifting u.
			while (pRCVector3d2.LengthSquared() == 0.0 && pU + num < 1.0)
			{
				pRCVector3d2 = this.DerivativeV(pU + num, pV);
				num *= 2.0;
			}
			// Combines the two tangents through PRCVector3d.ᐁ and applies ᐂ to the result.
			PRCVector3d pRCVector3d3 = PRCVector3d.ᐁ(pRCVector3d, pRCVector3d2);
			pRCVector3d3.ᐂ();
			return pRCVector3d3;
		}
	}
}
