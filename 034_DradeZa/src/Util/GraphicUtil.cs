/*
 * Static helpers for plane geometry: points and lines, cubic Bézier curves, polygons, bounding
 * shapes and affine matrices stored as six floats [a, b, c, d, e, f]. In that layout x' = a·x +
 * c·y + e and y' = b·x + d·y + f. Shapes given as PolyPointItem lists become plain point lists
 * through FlattenCurve, which splits every curved segment at its midpoint until IsCurveFlat
 * accepts the piece. The length, area, containment and bounding-box helpers then work on those
 * lists. The "Scaled" variants pass vectors or points through a Measure's ConvertPointToScale
 * before measuring. No state is kept between calls; the static fields hold the selection settings,
 * the two flatness tolerances and KAPPA.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util.Clipping;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;

namespace DradeZa.Util
{
	public static class GraphicUtil
	{
		public static readonly float SELECTABLE_REGION_RADIUS = 5 * Mirilix.Core.Utilities.UI.Support.FormsUtil.ScaleFactorHiRes;
		/// <summary>
		/// Length of the probe segment that ProcessFindNearestPointOnBezier draws from the test
		/// point for snapped searches. LinesCross is then called without bounds checking, so only
		/// the probe's direction affects the crossing found.
		/// </summary>
		public const float SELECTABLE_REGION_CLAMP_SCALE = 10;
		public const char DEGREE_SYMBOL = '°';
		public static BBColor SELECT_COLOR = BBColor.FromArgb(128, 64, 128, 192);
		public static BBColor SELECT_COLOR_LIGHT = BBColor.FromArgb(64, 64, 128, 192);


		/// <summary>
		/// A quarter turn in radians. Arc splits every sweep into pieces of at most this angle, so
		/// each piece can be drawn as one cubic Bézier.
		/// </summary>
		private static float DEGREE_90 = (float)(Math.PI / 2.0);
		private const float CURVE_TOL_LOW = 1f;
		/// <summary>
		/// Squared flatness bound used by IsCurveFlat for every quality other than High: 1·1·16 =
		/// 16. The factor 16 makes the squared control-point test keep a flattened piece within
		/// about CURVE_TOL_LOW (1 unit) of the true curve.
		/// </summary>
		private static float CURVE_TOLERANCE_LOW = CURVE_TOL_LOW * CURVE_TOL_LOW * 16;

		private const float CURVE_TOL_HIGH = 0.1f;
		/// <summary>
		/// Squared flatness bound for CurveToleranceQuality.High: 0.1·0.1·16 = 0.16. This keeps a
		/// flattened piece within about 0.1 unit of the curve, at the cost of much deeper
		/// subdivision.
		/// </summary>
		private static float CURVE_TOLERANCE_HIGH = CURVE_TOL_HIGH * CURVE_TOL_HIGH * 16;

		/// <summary>
		/// 4·(√2 − 1)/3 ≈ 0.5523. A cubic whose control points sit KAPPA·r along the tangents from
		/// the ends of a quarter circle of radius r closely matches that arc. Arc and the ellipse
		/// converters rely on this.
		/// </summary>
		public static float KAPPA = (float)(4.0 * ((Math.Sqrt(2.0) - 1.0) / 3.0));

		/// <summary>
		/// A null matrix counts as no rotation (0); otherwise the six elements decide.
		/// </summary>
		public static int MatrixRotationBy90(BBMatrix pMatrix)
		{
			if (pMatrix == null)
			{
				return 0;
			}
			return MatrixRotationBy90(pMatrix.Elements);
		}
		/// <summary>
		/// Classifies the linear part by the signs of a, b, c and d as reported by BBMath.Compare,
		/// so near-zero entries count as zero. Returns 0, 90, 180 or 270 for axis-aligned forms and
		/// -1 for anything else. Example: the quarter turn [0, 1, -1, 0] gives signs (0, 1, -1, 0)
		/// and returns 90. A null array returns 0, like the matrix overload.
		/// </summary>
		public static int MatrixRotationBy90(float[] pMatrix)
		{
			if (pMatrix == null)
			{
				return 0;
			}
			int[] mc = new int[4];
			mc[0] = BBMath.Compare(pMatrix[0], 0);
			mc[1] = BBMath.Compare(pMatrix[1], 0);
			mc[2] = BBMath.Compare(pMatrix[2], 0);
			mc[3] = BBMath.Compare(pMatrix[3], 0);

			// Axis-aligned case: only a's sign chooses 0 or 180. d may have either sign, so a
			// vertical flip still reads as 0 or 180.
			if (mc[1] == 0 && mc[2] == 0)
			{
				if (mc[0] == 1 && (mc[3] == 1 || mc[3] == -1))
				{
					return 0;
				}
				if (mc[0] == -1 && (mc[3] == -1 || mc[3] == 1))
				{
					return 180;
				}
			}
			else if (mc[0] == 0 && mc[3] == 0)
			{
				// Quarter-turn case: only c's sign chooses 90 (c < 0) or 270 (c > 0); b may have
				// either sign.
				if ((mc[1] == 1 || mc[1] == -1) && mc[2] == -1)
				{
					return 90;
				}
				if ((mc[1] == -1 || mc[1] == 1) && mc[2] == 1)
				{
					return 270;
				}
			}
			// Reached for any other form, such as a 45° rotation, or when a, b, c and d are all
			// zero.
			return -1;
		}

		/// <summary>
		/// Snaps the angle from MatrixGetRotation to the nearest multiple of 90, in 0, 90, 180 or
		/// 270. Returns false, with pRotation 0, when that angle cannot be found.
		/// </summary>
		public static bool MatrixGetRotationNearest90(BBMatrix pMatrix, bool pFlippedVertically, out int pRotation)
		{
			pRotation = 0;
			float innerRot;
			if (GraphicUtil.MatrixGetRotation(pMatrix, pFlippedVertically, out innerRot))
			{
				// The angle is turned into quarter turns and brought into [0, 4). C#'s float %
				// keeps the sign of the dividend, hence the +4 step. Example: -45° gives -0.5,
				// then 3.5, which rounds to 4 and becomes 360 % 360 = 0.
				innerRot /= 90;
				innerRot %= 4;
				if (innerRot < 0)
				{
					innerRot = 4 + innerRot;
				}
				// Math.Round rounds halves to even by default, so exactly 45° (0.5) gives 0 and
				// 135° (1.5) gives 180.
				pRotation = (((int)Math.Round(innerRot)) * 90) % 360;
				return true;
			}
			return false;

		}
		/// <summary>
		/// Maps the origin and a unit vector along y through the matrix. The angle comes from the
		/// difference of the two images, so translation cancels out. The result is in degrees and
		/// is not normalized: for dx &lt; 0 &lt; dy it is negative, e.g. (-1, 1) gives -45. Returns
		/// false when the image vector has zero length, as for an all-zero linear part.
		/// </summary>
		public static bool MatrixGetRotation(BBMatrix pMatrix, bool pFlippedVertically, out float pRotation)
		{
			pRotation = 0;
			BBPointF[] pts = new BBPointF[2];
			pts[0] = BBPointF.Empty;
			// When flipped, the probe points along -y, so the angle is measured against the
			// flipped axis.
			pts[1] = new BBPointF(0, pFlippedVertically ? -1 : 1);

			pMatrix.TransformPoints(pts);

			float dx = pts[1].X - pts[0].X;
			float dy = pts[1].Y - pts[0].Y;

			if (dx == 0 && dy == 0)
			{
				return false;
			}
			// Uses atan(dx/dy) and fixes quadrants by the signs. dy > 0 with dx > 0 gives 360 −
			// atan, e.g. (1, 1) gives 315. Any dy < 0 gives 180 − atan, e.g. (1, -1) gives 180 +
			// 45 = 225.
			if (dy != 0)
			{
				pRotation = (float)(Math.Atan(dx / dy) * (180 / Math.PI));
				if (dy > 0)
				{
					if (dx > 0)
					{
						pRotation = 360 - pRotation;
					}
				}
				else
				{
					pRotation = 180 - pRotation;
				}
			}
			else
			{
				// Horizontal image vector: atan would divide by zero, so 90 or 270 is chosen by
				// the sign of dx, swapped when flipped. Example: the quarter-turn matrix [0, 1,
				// -1, 0] maps (0, 1) to (-1, 0), giving 270 when not flipped.
				if (dx < 0)
				{
					pRotation = pFlippedVertically ? 90 : 270;
				}
				else if (dx > 0)
				{
					pRotation = pFlippedVertically ? 270 : 90;
				}
			}
			return true;
		}

		public static bool MatrixDecompose(BBMatrix pMatrix, out float pRotation)
		{
			return MatrixDecompose(pMatrix.Elements, out pRotation);
		}

		/// <summary>
		/// Reads the rotation from the linear part. For a rotation by θ with uniform scale s, a + d
		/// = 2s·cosθ and b − c = 2s·sinθ, so normalizing (a + d, b − c) gives (cosθ, sinθ). θ is
		/// then recovered in degrees in [0, 360). Translation elements e and f do not take part.
		/// </summary>
		public static bool MatrixDecompose(float[] pMatrix, out float pRotation)
		{
			float a = pMatrix[0], b = pMatrix[1], c = pMatrix[2], d = pMatrix[3], e = pMatrix[4], f = pMatrix[5];
			float p1 = a + d;
			float p2 = b - c;
			float n1 = c - b;
			float n2 = d + a;
			float dist = (float)Math.Sqrt(p1 * p1 + p2 * p2);
			p1 = p1 / dist;
			p2 = p2 / dist;
			n1 = n1 / dist;
			n2 = n2 / dist;
			pRotation = 0;
			if (BBMath.Equals(p1, n2) && BBMath.Equals(p2, -n1))
			{
				// Quadrant mapping, e.g. (cos, sin) = (0.866, -0.5) gives asin = -30 and then 330;
				// (-0.866, -0.5) gives 180 − (-30) = 210; (0, 1), from the quarter turn [0, 1, -1,
				// 0], gives acos = 90.
				float acos = (float)(Math.Acos(p1) * (180f / (float)Math.PI));
				float asin = (float)(Math.Asin(p2) * (180f / (float)Math.PI));
				//Q1
				if (p1 >= 0 && p2 >= 0)
				{
					pRotation = acos;
				}//Q2
				else if (p1 >= 0 && p2 < 0)
				{
					pRotation = asin + 360;
				}//Q3
				else if (p1 < 0 && p2 >= 0)
				{
					pRotation = acos;
				}//Q4
				else
				{
					pRotation = 180 - asin;
				}

			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the point pIndent units from p1 on the side away from p2 along the line p1–p2,
		/// since p1·(direction·pIndent) is subtracted. A negative pIndent moves toward p2. Example:
		/// p1 (0,0), p2 (10,0), pIndent 2 gives (-2, 0). Coincident points return p1 unchanged.
		/// </summary>
		public static BBPointF GetLineIndent(this BBPointF p1, BBPointF p2, float pIndent)
		{
			float x = (p2.X - p1.X);
			float y = (p2.Y - p1.Y);
			float length = (float)Math.Sqrt(x * x + y * y);
			if (length != 0)
			{
				float distOut = length - pIndent;
				float outX = x == 0 ? 0 : x - (distOut / length) * x;
				float outY = y == 0 ? 0 : y - (distOut / length) * y;
				return new BBPointF(p1.X - outX, p1.Y - outY);
			}
			return p1;
		}

		/// <summary>
		/// Returns p1 shifted by pNormalLength at right angles to the direction p1→p2. The offset
		/// is (L·sin, −L·cos), where (cos, sin) is the unit direction. Example: p1 (0,0), p2
		/// (10,0), L 3 gives (0, -3); a negative L gives the other side. Coincident points return
		/// p1.
		/// </summary>
		public static BBPointF GetNormalFromLine(BBPointF p1, BBPointF p2, float pNormalLength)
		{
			float x = (p2.X - p1.X);
			float y = (p2.Y - p1.Y);
			float length = (float)Math.Sqrt(x * x + y * y);

			if (length != 0)
			{
				float sin = y / length;
				float cos = x / length;
				float normalX = pNormalLength * sin;
				float normalY = pNormalLength * cos;
				return new BBPointF(p1.X + normalX, p1.Y - normalY);
			}

			return p1;
		}


		/// <summary>
		/// Combines GetLineIndent and GetNormalFromLine in one step: first moves pIndent away from
		/// p2, then offsets sideways by pNormalLength. Example: p1 (0,0), p2 (10,0), indent 2,
		/// normal 3 gives (-2, -3).
		/// </summary>
		public static BBPointF GetNormalFromLine(BBPointF p1, BBPointF p2, float pIndent, float pNormalLength)
		{
			float x = (p2.X - p1.X);
			float y = (p2.Y - p1.Y);
			float length = (float)Math.Sqrt(x * x + y * y);

			if (length != 0)
			{
				float sin = y / length;
				float cos = x / length;

				float distOut = length - pIndent;
				float outX = x == 0 ? 0 : x - (distOut / length) * x;
				float outY = y == 0 ? 0 : y - (distOut / length) * y;

				float normalX = pNormalLength * sin;
				float normalY = pNormalLength * cos;
				return new BBPointF(p1.X - outX + normalX, p1.Y - outY - normalY);
			}

			return p1;
		}

		/// <summary>
		/// Foot of the perpendicular from pOffLinePoint onto the infinite line through the two line
		/// points. Vertical and horizontal lines are handled first so the slope is never divided by
		/// zero. Two identical line points fall into the vertical branch and give (A, Y1).
		/// </summary>
		public static BBPointF GetNormalOnLine(BBPointF pLinePoint1, BBPointF pLinePoint2, BBPointF pOffLinePoint)
		{
			float A = pLinePoint1.X;
			float B = pLinePoint1.Y;
			float C = pLinePoint2.X;
			float D = pLinePoint2.Y;
			float X1 = pOffLinePoint.X;
			float Y1 = pOffLinePoint.Y;
			// Vertical Line
			if (A == C)
			{
				return new BBPointF(A, Y1);
			}
			// Horizontal Line
			else if (B == D)
			{
				return new BBPointF(X1, B);
			}

			// With slope m, the foot is ((m²A + X1 − mB + mY1)/(m² + 1), (−mA + mX1 + B +
			// m²Y1)/(m² + 1)). Example: line (0,0)-(2,2), point (2,0) gives m = 1 and the foot
			// (1,1).
			float pDx = (B - D) / (A - C);
			float pDy = pDx * pDx;
			float gx = ((pDy * A) + X1 - (pDx * B) + (pDx * Y1)) / (pDy + 1f);
			float gy = ((-pDx * A) + (pDx * X1) + B + (pDy * Y1)) / (pDy + 1f);
			return new BBPointF(gx, gy);
		}

		/// <summary>
		/// Builds a closed quadrilateral of width pWidth centred on the segment: both endpoints
		/// shifted half the width to each side, the loop closed back at the first corner, filled
		/// with the winding rule. The endpoints must differ, since the direction is obtained by
		/// dividing by the length.
		/// </summary>
		public static PDFPath ExpandLine(BBPointF p1, BBPointF p2, float pWidth)
		{
			float x = (p2.X - p1.X);
			float y = (p2.Y - p1.Y);
			float length = (float)Math.Sqrt(x * x + y * y);

			float sin = y / length;
			float cos = x / length;

			float w = pWidth / 2;
			float normalX = w * sin;
			float normalY = w * cos;

			PDFPathBuilder builder = new PDFPathBuilder();
			builder.MoveTo(p1.X + normalX, p1.Y - normalY);
			builder.LineTo(p2.X + normalX, p2.Y - normalY);
			builder.LineTo(p2.X - normalX, p2.Y + normalY);
			builder.LineTo(p1.X - normalX, p1.Y + normalY);
			builder.LineTo(p1.X + normalX, p1.Y - normalY);
			return builder.CreateFillWinding();
		}

		/// <summary>
		/// Despite its name, returns the distance along the line p1–p2 from p1 to the foot of the
		/// perpendicular from p3, not the distance from p3 to the line. Example: p1 (0,0), p2
		/// (2,2), p3 (2,0) has its foot at (1,1) and gives √2. The value is never negative, so
		/// which side of p1 the foot lies on is lost.
		/// </summary>
		public static float GetNormalLength(BBPointF p1, BBPointF p2, BBPointF p3)
		{
			float A = p1.X;
			float B = p1.Y;
			float C = p2.X;
			float D = p2.Y;
			float X1 = p3.X;
			float Y1 = p3.Y;
			if (A == C)
			{
				return Math.Abs(B - Y1);
			}
			else if (B == D)
			{
				return Math.Abs(A - X1);
			}

			float pDx = (B - D) / (A - C);
			float pDy = pDx * pDx;
			float gx = ((pDy * A) + X1 - (pDx * B) + (pDx * Y1)) / (pDy + 1f);
			float gy = ((-pDx * A) + (pDx * X1) + B + (pDy * Y1)) / (pDy + 1f);
			float dx = gx - A;
			float dy = gy - B;

			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Tells which side of the directed line p1→p2 p3 is on. The y of the line at p3's x is
		/// compared with p3's y, and the comparison flips when the line runs toward smaller x.
		/// Example: p1 (0,0), p2 (10,0), p3 (5,1) is true; with p1 and p2 swapped it is false.
		/// Points exactly on a non-vertical line give false.
		/// </summary>
		public static bool OverTheLine(BBPointF p1, BBPointF p2, BBPointF p3)
		{
			float A = p1.X;
			float B = p1.Y;
			float C = p2.X;
			float D = p2.Y;
			float X1 = p3.X;
			float Y1 = p3.Y;

			// Vertical Line
			if (A == C)
			{
				// Vertical line: the test falls back to x and includes the line itself. Equal
				// points (B == D) take the second return, A <= X1.
				if (B < D)
				{
					return A >= X1;
				}
				return A <= X1;
			}

			// The slope is safe here because the vertical case has already returned.
			float m = (B - D) / (A - C);

			if (A < C)
			{
				return m * (X1 - A) + B < Y1;
			}
			return m * (X1 - A) + B > Y1;
		}

		/// <summary>
		/// Perpendicular distance from pPointOnLine1 to the infinite line through pLine2p1 and
		/// pLine2p2. The first line is not checked for being parallel; only the given point is
		/// used. A nearly horizontal second line (dy equal to 0 per BBMath) takes the direct y
		/// difference.
		/// </summary>
		public static float DistanceBetweenParallelLines(BBPointF pPointOnLine1, BBPointF pLine2p1, BBPointF pLine2p2)
		{
			float endPtDiffX = (pLine2p2.X - pLine2p1.X);
			float endPtDiffY = (pLine2p2.Y - pLine2p1.Y);

			if (GraphicUtil.CompareFloat(endPtDiffY, 0))
			{
				return Math.Abs(pPointOnLine1.Y - pLine2p1.Y);
			}

			// The line is written as x + a·y + c = 0 with a = −dx/dy, so the distance is |x + a·y
			// + c| / √(1 + a²). Example: line (0,0)-(0,5) gives a = 0 and c = 0, so point (3,1) is
			// 3 away.
			float a = -endPtDiffX / endPtDiffY;
			float c = (-pLine2p1.Y * a - pLine2p1.X);
			float x = pPointOnLine1.X;
			float y = pPointOnLine1.Y;

			return (float)(Math.Abs(x + a * y + c) / Math.Sqrt(1 + a * a));
		}

		/// <summary>
		/// Angle of p around pCenter in radians, in [0, 2π). atan(y/x) is shifted by π or 2π
		/// depending on the signs. Examples: (-1,1) gives π − π/4 = 3π/4; (0,-1) gives atan(−∞) +
		/// 2π = 3π/2. Points straight above or below the centre rely on x = 0 dividing to
		/// ±infinity.
		/// </summary>
		public static float CircleATan(BBPointF pCenter, BBPointF p)
		{
			float x = p.X - pCenter.X;
			float y = p.Y - pCenter.Y;
			float atan = (float)Math.Atan(y / x);

			if (x >= 0 && y >= 0)
			{
				return atan;
			}
			else if (x < 0 && y < 0)
			{
				return atan + (float)Math.PI;
			}
			else if (x < 0)
			{
				return (float)Math.PI + atan;
			}
			return (float)(2 * Math.PI) + atan;
		}

		/// <summary>
		/// True when the overlap covers at least pPercentage of pRect1's own area, expressed as a
		/// fraction. Example: a 10×10 rectangle half covered gives 50/100 = 0.5, so 0.5 passes and
		/// 0.6 does not. Only pRect1's area is the reference, so the test is not symmetric.
		/// </summary>
		public static bool OverlapsBy(BBRectangleF pRect1, BBRectangleF pRect2, float pPercentage)
		{
			float rect1Size = pRect1.Width * pRect1.Height;
			pRect1.Intersect(pRect2);
			float intersectArea = pRect1.Width * pRect1.Height;
			return intersectArea / rect1Size >= pPercentage;
		}

		public static BBPointF MidPoint(this BBPointF p1, BBPointF p2)
		{
			return new BBPointF((p1.X + p2.X) / 2f, (p1.Y + p2.Y) / 2f);
		}
		/// <summary>
		/// Integer midpoint: C# integer division truncates toward zero, so (1,2) and (2,3) give
		/// (1,2).
		/// </summary>
		public static BBPoint MidPoint(BBPoint p1, BBPoint p2)
		{
			return new BBPoint((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
		}

		/// <summary>
		/// Squared length, used where only comparisons or ratios are needed so the square root can
		/// be skipped.
		/// </summary>
		public static float LineLengthSquared(BBPointF p1, BBPointF p2)
		{
			float x = p1.X - p2.X;
			float y = p1.Y - p2.Y;
			return x * x + y * y;
		}
		public static float LineLength(this BBPointF p1, BBPointF p2)
		{
			float x = p1.X - p2.X;
			float y = p1.Y - p2.Y;
			return (float)Math.Sqrt(x * x + y * y);
		}

		public static float LineLength(float x1, float y1, float x2, float y2)
		{
			float x = x1 - x2;
			float y = y1 - y2;
			return (float)Math.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// A segment leaving a point with an outgoing control is treated as a cubic whose second
		/// control is the end point itself. It is flattened at High quality and its chords are
		/// summed. Chords never exceed the arc, so the sum can be slightly short, within the
		/// 0.1-unit flatness bound per piece.
		/// </summary>
		public static float LineLength(PolyPointItem pPoint1, BBPointF pPoint2)
		{
			if (pPoint1.HasControlPointNext)
			{
				float result = 0.0f;
				List<BBPointF> points = FlattenCurve(pPoint1.Point, pPoint1.ControlPointNext, pPoint2, pPoint2, CurveToleranceQuality.High, true);
				for (int i = 0; i < points.Count - 1; i++)
				{
					result += GraphicUtil.LineLength(points[i], points[i + 1]);
				}
				return result;
			}
			else
			{
				return LineLength(pPoint1.Point, pPoint2);
			}
		}

		/// <summary>
		/// A curve is used when either end has a control on the side facing the other. A missing
		/// control is replaced by its own corner, the same rule FlattenCurve applies. Only with no
		/// controls on either side is the straight distance returned.
		/// </summary>
		public static float LineLength(PolyPointItem pPoint1, PolyPointItem pPoint2)
		{
			bool hasControl1 = pPoint1.HasControlPointNext;
			bool hasControl2 = pPoint2.HasControlPointPrev;
			if (hasControl1 || hasControl2)
			{
				BBPointF corner1 = pPoint1.Point;
				BBPointF control1 = corner1;
				BBPointF corner2 = pPoint2.Point;
				BBPointF control2 = corner2;
				if (hasControl1)
				{
					control1 = pPoint1.ControlPointNext;
				}
				if (hasControl2)
				{
					control2 = pPoint2.ControlPointPrev;
				}

				float result = 0.0f;
				List<BBPointF> points = FlattenCurve(corner1, control1, control2, corner2, CurveToleranceQuality.High, true);
				for (int i = 0; i < points.Count - 1; i++)
				{
					result += GraphicUtil.LineLength(points[i], points[i + 1]);
				}
				return result;
			}
			else
			{
				return LineLength(pPoint1.Point, pPoint2.Point);
			}
		}

		/// <summary>
		/// Arc length of one cubic, approximated by summing the chords of its High-quality
		/// flattening, with p1 included as the first point.
		/// </summary>
		public static float LineLength(BBPointF p1, BBPointF c1, BBPointF c2, BBPointF p2)
		{
			float result = 0.0f;
			List<BBPointF> points = FlattenCurve(p1, c1, c2, p2, CurveToleranceQuality.High, true);
			for (int i = 0; i < points.Count - 1; i++)
			{
				result += GraphicUtil.LineLength(points[i], points[i + 1]);
			}
			return result;
		}

		/// <summary>
		/// A null measure yields 0. The difference vector, not each endpoint, goes through
		/// ConvertPointToScale, so the result is the length of the converted vector.
		/// </summary>
		public static float LineLengthScaled(BBPointF p1, BBPointF p2, Measure pMeasure)
		{
			if (pMeasure == null)
			{
				return 0.0f;
			}
			float x = p1.X - p2.X;
			float y = p1.Y - p2.Y;
			pMeasure.ConvertPointToScale(ref x, ref y);
			return (float)Math.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// Same as the point overload but on raw coordinates; a null measure yields 0.
		/// </summary>
		public static float LineLengthScaled(float x1, float y1, float x2, float y2, Measure pMeasure)
		{
			if (pMeasure == null)
			{
				return 0.0f;
			}
			float x = x1 - x2;
			float y = y1 - y2;
			pMeasure.ConvertPointToScale(ref x, ref y);
			return (float)Math.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// Curved counterpart of LineLengthScaled. Each chord of the High-quality flattening is
		/// converted and measured on its own, and the pieces are summed.
		/// </summary>
		public static float LineLengthScaled(PolyPointItem pPoint1, BBPointF pPoint2, Measure pMeasure)
		{
			if (pPoint1.HasControlPointNext)
			{
				float result = 0.0f;
				List<BBPointF> points = FlattenCurve(pPoint1.Point, pPoint1.ControlPointNext, pPoint2, pPoint2, CurveToleranceQuality.High, true);
				for (int i = 0; i < points.Count - 1; i++)
				{
					result += GraphicUtil.LineLengthScaled(points[i], points[i + 1], pMeasure);
				}
				return result;
			}
			else
			{
				return GraphicUtil.LineLengthScaled(pPoint1.Point, pPoint2, pMeasure);
			}
		}

		/// <summary>
		/// Chooses curve or straight line by the same control-point rule as the unscaled two-item
		/// LineLength, then converts and sums the flattened chords.
		/// </summary>
		public static float LineLengthScaled(PolyPointItem pPoint1, PolyPointItem pPoint2, Measure pMeasure)
		{
			bool hasControl1 = pPoint1.HasControlPointNext;
			bool hasControl2 = pPoint2.HasControlPointPrev;
			if (hasControl1 || hasControl2)
			{
				BBPointF corner1 = pPoint1.Point;
				BBPointF control1 = corner1;
				BBPointF corner2 = pPoint2.Point;
				BBPointF control2 = corner2;
				if (hasControl1)
				{
					control1 = pPoint1.ControlPointNext;
				}
				if (hasControl2)
				{
					control2 = pPoint2.ControlPointPrev;
				}

				float result = 0.0f;
				List<BBPointF> points = FlattenCurve(corner1, control1, control2, corner2, CurveToleranceQuality.High, true);
				for (int i = 0; i < points.Count - 1; i++)
				{
					result += GraphicUtil.LineLengthScaled(points[i], points[i + 1], pMeasure);
				}
				return result;
			}
			else
			{
				return GraphicUtil.LineLengthScaled(pPoint1.Point, pPoint2.Point, pMeasure);
			}
		}

		/// <summary>
		/// Scaled arc length of one cubic. Each flattened chord goes through ConvertPointToScale
		/// separately, so a null measure makes every chord, and the total, 0.
		/// </summary>
		public static float LineLengthScaled(BBPointF p1, BBPointF c1, BBPointF c2, BBPointF p2, Measure pMeasure)
		{
			float result = 0.0f;
			List<BBPointF> points = FlattenCurve(p1, c1, c2, p2, CurveToleranceQuality.High, true);
			for (int i = 0; i < points.Count - 1; i++)
			{
				result += GraphicUtil.LineLengthScaled(points[i], points[i + 1], pMeasure);
			}
			return result;
		}

		public static BBPointF AddPointF(BBPointF p1, BBPointF p2)
		{
			return new BBPointF(p1.X + p2.X, p1.Y + p2.Y);
		}

		/// <summary>
		/// Fewer than three points count as collinear. The reference line runs through the first
		/// two points. A vertical line needs every later point to have exactly the same x.
		/// Otherwise each point's y-intercept against the reference slope may differ by at most 1.
		/// Example: (0,0), (10,10), (5,6) gives an intercept difference of 1 and passes; (5,7)
		/// gives 2 and fails.
		/// </summary>
		public static bool IsColiniear(params BBPoint[] points)
		{
			if (points.Length < 3)
			{
				return true;
			}
			float x1x2Diff = points[0].X - points[1].X;
			float y1y2Diff = points[0].Y - points[1].Y;
			if (x1x2Diff == 0)
			{// Vertical Line - test for horizontal points
				if (y1y2Diff != 0)
				{
					for (int i = 2; i < points.Length; i++)
					{
						if (points[i].X != points[0].X)
						{
							return false;
						}
					}
				}
				else
				{// Zero length line, test other points
					// The first two points coincide, so they define no line. The first point is
					// dropped and the rest are tested again. All-equal input shrinks to two points
					// and returns true.
					BBPoint[] newpoints = new BBPoint[points.Length - 1];
					Array.Copy(points, 1, newpoints, 0, newpoints.Length);
					return IsColiniear(newpoints);
				}
			}
			else
			{// if line is not vertical
				// The tolerance is on the intercept b = y − m·x. On steep lines a small sideways
				// offset changes b a lot, so the test becomes stricter there.
				float m = y1y2Diff / x1x2Diff;
				float b = points[0].Y - m * points[0].X;
				for (int i = 2; i < points.Length; i++)
				{
					if (Math.Abs(b - (points[i].Y - m * points[i].X)) > 1)
					{
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Float counterpart. The vertical-line tests allow 0.001 of slack, while the intercept
		/// tolerance stays at 1.
		/// </summary>
		public static bool IsColiniear(params BBPointF[] points)
		{
			if (points.Length < 3)
			{
				return true;
			}
			float x1x2Diff = points[0].X - points[1].X;
			float y1y2Diff = points[0].Y - points[1].Y;
			if (Math.Abs(x1x2Diff) < 0.001f)
			{// Vertical Line - test for horizontal points
				if (Math.Abs(y1y2Diff) > 0.001f)
				{
					for (int i = 2; i < points.Length; i++)
					{
						if (Math.Abs(points[i].X - points[0].X) > 0.001f)
						{
							return false;
						}
					}
				}
				else
				{// Zero length line, test other points
					BBPointF[] newpoints = new BBPointF[points.Length - 1];
					Array.Copy(points, 1, newpoints, 0, newpoints.Length);
					return IsColiniear(newpoints);
				}
			}
			else
			{// if line is not vertical
				float m = y1y2Diff / x1x2Diff;
				float b = points[0].Y - m * points[0].X;
				for (int i = 2; i < points.Length; i++)
				{
					if (Math.Abs(b - (points[i].Y - m * points[i].X)) > 1)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Segment-crossing test that discards the crossing point; the bounds check stays on.
		/// </summary>
		public static bool LinesCross(BBPointF a, BBPointF b, BBPointF c, BBPointF d)
		{
			BBPointF intersection;
			return LinesCross(a, b, c, d, out intersection);
		}
		public static bool LinesCross(BBPointF a1, BBPointF b1, BBPointF a2, BBPointF b2, out BBPointF crossing)
		{
			return GraphicUtil.LinesCross(a1, b1, a2, b2, true, out crossing);
		}
		/// <summary>
		/// Intersects the lines through a1–b1 and a2–b2 with Cramer's rule. With pCheckBounding the
		/// crossing must lie within both segments, plus 0.003 of slack per coordinate. Without it,
		/// the crossing of the infinite lines is returned. Parallel and collinear pairs return
		/// false unless they share an endpoint.
		/// </summary>
		public static bool LinesCross(BBPointF a1, BBPointF b1, BBPointF a2, BBPointF b2, bool pCheckBounding, out BBPointF crossing)
		{
			// Helper explanation:
			// http://mathworld.wolfram.com/Line-LineIntersection.html

			// Helper to avoid roundoff errors
			if (a1 == a2 || a1 == b2)
			{
				// Shared endpoints are matched with exact equality and reported before the
				// parallel test. Collinear segments that touch end to end therefore still report a
				// crossing at the shared point.
				crossing = a1;
				return true;

			}
			if (b1 == a2 || b1 == b2)
			{
				crossing = b1;
				return true;
			}

			crossing = BBPointF.Empty;

			// Get A,B,C of first line - points : ps1 to pe1
			float A1 = b1.Y - a1.Y;
			// A1 and C1 are the x and y coefficients of the first line, and B1 and D1 those of the
			// second. Each line has the form coefX·x + coefY·y = E.
			float B1 = b2.Y - a2.Y;
			float C1 = a1.X - b1.X;
			float D1 = a2.X - b2.X;

			// Get A,B,C of second line - points : ps2 to pe2
			float E1 = A1 * a1.X + C1 * a1.Y;
			float E2 = B1 * a2.X + D1 * a2.Y;

			// Get delta and check if the lines are parallel
			float delta = A1 * D1 - B1 * C1;
			// No tolerance is applied: only an exactly zero determinant counts as parallel.
			if (delta == 0)
			{
				return false;
			}

			// Get intersection coordinates
			float x = (D1 * E1 - C1 * E2) / delta;
			// Example: (0,0)-(2,2) against (0,2)-(2,0) gives A1 = 2, C1 = -2, B1 = -2, D1 = -2, E1
			// = 0, E2 = -4 and delta = -8, so x = 1 and y = 1.
			float y = (A1 * E2 - B1 * E1) / delta;

			// All four range checks are needed: one axis alone can pass for a point that lies
			// beyond the segment's end on the other axis.
			if (pCheckBounding &&
				(!Bounded(a1.X, b1.X, x) || !Bounded(a2.X, b2.X, x) ||
				!Bounded(a1.Y, b1.Y, y) || !Bounded(a2.Y, b2.Y, y)))
			{
				return false;
			}

			crossing = new BBPointF(x, y);
			return true;
		}

		/// <summary>
		/// True when p lies between b1 and b2 in either order, widened by 0.003 on both sides so
		/// crossings computed with rounding error at an end still count.
		/// </summary>
		public static bool Bounded(float b1, float b2, float p)
		{
			return (p >= b1 - 0.003f && p <= b2 + 0.003f) || (p >= b2 - 0.003f && p <= b1 + 0.003f);
		}

		public static bool LineRectIntersect(BBRectangleF pRect, BBPointF pPt1, BBPointF pPt2, bool pContainedLineIsIntersect = true)
		{
			// A segment fully inside the rectangle is decided here by pContainedLineIsIntersect,
			// because the edge tests alone would find no crossing for it.
			if (pRect.Contains(pPt1) && pRect.Contains(pPt2))
			{
				return pContainedLineIsIntersect;
			}
			BBPointF a, b;
			return GraphicUtil.LineRectIntersect(pRect, pPt1, pPt2, out a, out b);
		}

		/// <summary>
		/// Crosses one polygon edge with the segment pPt1–pPt2 and keeps the crossings found so far
		/// in order of distance from pPt1. A new crossing becomes the farthest one, unless it is
		/// nearer than the current nearest; then the two swap and the old nearest becomes the
		/// farthest. An empty nearest point marks "no crossing yet".
		/// </summary>
		private static bool UpdateIntersectionPoints(BBPointF cornerPt1, BBPointF cornerPt2, BBPointF pPt1, BBPointF pPt2, ref BBPointF pNearestIntersection, ref BBPointF pFarthestIntersection)
		{
			bool retVal = false;
			BBPointF pTestPoint = BBPointF.Empty;
			if (GraphicUtil.LinesCross(cornerPt1, cornerPt2, pPt1, pPt2, out pTestPoint))
			{
				retVal = true;
				pFarthestIntersection = pTestPoint;
				if (pNearestIntersection.IsEmpty)
				{
					pNearestIntersection = pTestPoint;
				}
				else
				{
					if (GraphicUtil.LineLength(pPt1, pTestPoint) < GraphicUtil.LineLength(pPt1, pNearestIntersection))
					{
						pFarthestIntersection = pNearestIntersection;
						pNearestIntersection = pTestPoint;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Treats the four corners as a quadrilateral with edges 0–1, 1–2, 2–3 and 3–0, in the
		/// order listed, and reports the crossings nearest to and farthest from pPt1. Any corner
		/// count other than four returns false with both outputs empty.
		/// </summary>
		public static bool LineCornersIntersect(BBPointF[] pCornerPoints, BBPointF pPt1, BBPointF pPt2, out BBPointF pNearestIntersection, out BBPointF pFarthestIntersection)
		{
			pNearestIntersection = BBPointF.Empty;
			pFarthestIntersection = BBPointF.Empty;
			if (pCornerPoints.Length != 4)
			{
				return false;
			}
			// The non-short-circuit | makes every edge run, so both out points see all crossings
			// even after the first edge hits.
			Boolean retVal = UpdateIntersectionPoints(pCornerPoints[0], pCornerPoints[1], pPt1, pPt2, ref pNearestIntersection, ref pFarthestIntersection) |
				UpdateIntersectionPoints(pCornerPoints[0], pCornerPoints[3], pPt1, pPt2, ref pNearestIntersection, ref pFarthestIntersection) |
				UpdateIntersectionPoints(pCornerPoints[1], pCornerPoints[2], pPt1, pPt2, ref pNearestIntersection, ref pFarthestIntersection) |
				UpdateIntersectionPoints(pCornerPoints[2], pCornerPoints[3], pPt1, pPt2, ref pNearestIntersection, ref pFarthestIntersection);
			return retVal;
		}
		/// <summary>
		/// Same as LineCornersIntersect for an axis-aligned rectangle. Its edges are walked top,
		/// right, bottom, then left, through corners built from Left, Top, Right and Bottom.
		/// </summary>
		public static bool LineRectIntersect(BBRectangleF pRect, BBPointF pPt1, BBPointF pPt2, out BBPointF pNearestIntersection, out BBPointF pFarthestIntersection)
		{
			pNearestIntersection = BBPointF.Empty;
			pFarthestIntersection = BBPointF.Empty;

			Boolean retVal = UpdateIntersectionPoints(new BBPointF(pRect.Left, pRect.Top), new BBPointF(pRect.Right, pRect.Top), pPt1, pPt2, ref pNearestIntersection, ref pFarthestIntersection) |
				UpdateIntersectionPoints(new BBPointF(pRect.Right, pRect.Top), new BBPointF(pRect.Right, pRect.Bottom), pPt1, pPt2, ref pNearestIntersection, ref pFarthestIntersection) |
				UpdateIntersectionPoints(new BBPointF(pRect.Right, pRect.Bottom), new BBPointF(pRect.Left, pRect.Bottom), pPt1, pPt2, ref pNearestIntersection, ref pFarthestIntersection) |
				UpdateIntersectionPoints(new BBPointF(pRect.Left, pRect.Bottom), new BBPointF(pRect.Left, pRect.Top), pPt1, pPt2, ref pNearestIntersection, ref pFarthestIntersection);
			return retVal;
		}

		/// <summary>
		/// Signed perpendicular distance from pPt to the infinite line: the 2D cross product of the
		/// line vector and the point vector, divided by the line length. Example: line (0,0)-(10,0)
		/// gives 3 for (5,3) and −3 for (5,−3). The two line points must differ.
		/// </summary>
		public static float DistanceToLine(BBPointF pLinePt1, BBPointF pLinePt2, BBPointF pPt)
		{
			BBPointF lineVec = new BBPointF(pLinePt2.X - pLinePt1.X, pLinePt2.Y - pLinePt1.Y);
			BBPointF pltVec = new BBPointF(pPt.X - pLinePt1.X, pPt.Y - pLinePt1.Y);
			return (lineVec.X * pltVec.Y - lineVec.Y * pltVec.X) / LineLength(pLinePt1, pLinePt2);
		}

		/// <summary>
		/// Unsigned distance from pPt to the segment. The point's projection onto the line, as a
		/// fraction t of the segment, decides whether the nearer endpoint or the perpendicular
		/// gives the distance.
		/// </summary>
		public static float DistanceToLineSegment(BBPointF pLinePt1, BBPointF pLinePt2, BBPointF pPt)
		{
			BBPointF lineVec = new BBPointF(pLinePt2.X - pLinePt1.X, pLinePt2.Y - pLinePt1.Y);
			BBPointF pltVec = new BBPointF(pPt.X - pLinePt1.X, pPt.Y - pLinePt1.Y);
			float length = LineLengthSquared(pLinePt1, pLinePt2);
			// Examples on segment (0,0)-(10,0): for (15,4), t = 1.5, so the distance to (10,0) is
			// √41 ≈ 6.4; for (5,4), t = 0.5, so |cross| / length = 40/10 = 4.
			float dot = (lineVec.X * pltVec.X + lineVec.Y * pltVec.Y) / length;

			if (dot < 0)
			{
				return GraphicUtil.LineLength(pLinePt1, pPt);
			}
			if (dot > 1)
			{
				return GraphicUtil.LineLength(pLinePt2, pPt);
			}

			float cross = Math.Abs(lineVec.X * pltVec.Y - lineVec.Y * pltVec.X);
			// Despite its name, this variable holds the plain segment length, the square root of
			// the squared length.
			float lengthSquared = (float)Math.Sqrt(length);
			return cross / lengthSquared;
		}

		/// <summary>
		/// Perimeter of a PolyPointItem shape: its High-quality flattening with chords summed. The
		/// closing segment back to the first item counts only when pClose is set. Fewer than two
		/// items give 0.
		/// </summary>
		public static float GetLength(List<PolyPointItem> pPoints, bool pClose)
		{
			if (pPoints.Count < 2)
			{
				return 0.0f;
			}
			float result = 0.0f;
			List<BBPointF> points = FlattenCurve(pPoints, CurveToleranceQuality.High, pClose);
			for (int i = 0; i < points.Count - 1; i++)
			{
				result += GraphicUtil.LineLength(points[i], points[i + 1]);
			}
			return result;
		}

		/// <summary>
		/// Scaled perimeter from the same flattening. Each chord is converted through pMeasure
		/// before it is measured.
		/// </summary>
		public static float GetLengthScaled(List<PolyPointItem> pPoints, bool pClose, Measure pMeasure)
		{
			if (pPoints.Count < 2)
			{
				return 0.0f;
			}
			float result = 0.0f;
			List<BBPointF> points = FlattenCurve(pPoints, CurveToleranceQuality.High, pClose);
			for (int i = 0; i < points.Count - 1; i++)
			{
				result += GraphicUtil.LineLengthScaled(points[i], points[i + 1], pMeasure);
			}
			return result;
		}

		/// <summary>
		/// Scaled perimeter of a straight-edged polyline. pClose adds the edge from the last point
		/// back to the first; fewer than two points give 0.
		/// </summary>
		public static float GetLengthScaled(BBPointF[] pPoints, bool pClose, Measure pMeasure)
		{
			if (pPoints.Length < 2)
			{
				return 0.0f;
			}
			float result = 0.0f;
			for (int i = 0; i < pPoints.Length - 1; i++)
			{
				result += GraphicUtil.LineLengthScaled(pPoints[i], pPoints[i + 1], pMeasure);
			}
			if (pClose)
			{
				result += GraphicUtil.LineLengthScaled(pPoints[pPoints.Length - 1], pPoints[0], pMeasure);
			}
			return result;
		}

		/// <summary>
		/// Copies the list to an array and uses the array overload.
		/// </summary>
		public static float GetLengthScaled(List<BBPointF> pPoints, bool pClose, Measure pMeasure)
		{
			return GraphicUtil.GetLengthScaled(pPoints.ToArray(), pClose, pMeasure);
		}

		/// <summary>
		/// True when pPt lies within the segment's bounding box and has the same slope from pStart
		/// as the segment, both judged by BBMath.Compare. Vertical slopes compare as the
		/// float.MaxValue sentinel from LineSlope.
		/// </summary>
		public static bool SegmentContainsPoint(BBPointF pStart, BBPointF pEnd, BBPointF pPt)
		{
			return BBMath.Compare(Math.Min(pStart.X, pEnd.X), pPt.X) <= 0 &&
				BBMath.Compare(Math.Max(pStart.X, pEnd.X), pPt.X) >= 0 &&
				BBMath.Compare(Math.Min(pStart.Y, pEnd.Y), pPt.Y) <= 0 &&
				BBMath.Compare(Math.Max(pStart.Y, pEnd.Y), pPt.Y) >= 0 &&
				BBMath.Compare(GraphicUtil.LineSlope(pStart, pEnd), GraphicUtil.LineSlope(pStart, pPt)) == 0;
		}

		/// <summary>
		/// Flattens the shape as a closed outline at High quality and runs the Polygon point-inside
		/// test on it; fewer than two items give false.
		/// </summary>
		public static bool Contains(List<PolyPointItem> pPoints, BBPointF pPoint)
		{
			if (pPoints.Count < 2)
			{
				return false;
			}
			return Contains(FlattenCurve(pPoints, CurveToleranceQuality.High), pPoint);
		}

		/// <summary>
		/// Point-in-polygon on a plain outline through Polygon.CheckInside; the point is wrapped as
		/// a line-type Vertex. Fewer than two points give false.
		/// </summary>
		public static bool Contains(List<BBPointF> pPoints, BBPointF pPoint)
		{
			if (pPoints.Count < 2)
			{
				return false;
			}

			Polygon poly = new Polygon(pPoints);
			return poly.CheckInside(new Vertex(pPoint, VertexPathType.Line));
		}

		/// <summary>
		/// Flattens both shapes as closed outlines at medium quality, then tests whether the
		/// shifted source lies inside the target.
		/// </summary>
		public static bool Contains(List<PolyPointItem> pSource, List<PolyPointItem> pTarget, float pOffsetX, float pOffsetY)
		{
			List<BBPointF> source = GraphicUtil.FlattenCurve(pSource, CurveToleranceQuality.MedQuality, true);
			List<BBPointF> target = GraphicUtil.FlattenCurve(pTarget, CurveToleranceQuality.MedQuality, true);
			return GraphicUtil.Contains(source, target, pOffsetX, pOffsetY);
		}

		/// <summary>
		/// Shifts every point of pSource in place by the offset, so the caller's list keeps the
		/// shifted coordinates after the call. The result is the Polygon containment test, with a
		/// fallback described below.
		/// </summary>
		public static bool Contains(List<BBPointF> pSource, List<BBPointF> pTarget, float pOffsetX, float pOffsetY)
		{
			// Offset the source
			for (int i = 0; i < pSource.Count; i++)
			{
				BBPointF p = pSource[i];
				pSource[i] = new BBPointF(p.X + pOffsetX, p.Y + pOffsetY);
			}

			// Build Source
			Polygon source = new Polygon(pSource);
			Polygon target = new Polygon(pTarget);

			bool result = target.Contains(source);

			// If either polygon reports Perturbed, a fresh source polygon is built from the
			// shifted points and clipped against the target. Containment is then also accepted
			// when BBMath.ComparePercent, with 1f, matches the intersection area to the source
			// area, and both areas are positive. Otherwise the first test decides.
			if (source.Perturbed || target.Perturbed)
			{
				source = new Polygon(pSource);
				Polygon intersectPoly = target.ClipX(source, PolygonClipModeEnu.Intersection, true);
				if (intersectPoly != null)
				{
					BBPointF dummy;
					float intersection = GraphicUtil.GetArea(intersectPoly.ToPointsFirstFigure(), out dummy);
					float sourceArea = GraphicUtil.GetArea(source.ToPointsFirstFigure(), out dummy);
					if (intersection > 0 && sourceArea > 0 && BBMath.ComparePercent(intersection, sourceArea, 1f))
					{
						return true;
					}
				}
			}
			return result;
		}

		public static float GetArea(List<PolyPointItem> pPoints)
		{
			BBPointF dummy;
			return GraphicUtil.GetArea(pPoints, out dummy);
		}

		/// <summary>
		/// Area and centroid of the shape's closed High-quality flattening; fewer than two items
		/// give 0 and an empty centroid.
		/// </summary>
		public static float GetArea(List<PolyPointItem> pPoints, out BBPointF pCentroid)
		{
			pCentroid = BBPointF.Empty;
			if (pPoints.Count < 2)
			{
				return 0.0f;
			}
			return GraphicUtil.GetArea(FlattenCurve(pPoints, CurveToleranceQuality.High), out pCentroid);
		}

		/// <summary>
		/// Shoelace area with the matching centroid formula. Fewer than three points give 0 and an
		/// empty centroid. A closed flattening that repeats the first point at the end adds only a
		/// zero cross product, so the result is the same either way.
		/// </summary>
		public static float GetArea(List<BBPointF> pPoints, out BBPointF pCentroid)
		{
			float A = 0.0f;
			pCentroid = BBPointF.Empty;
			if (pPoints.Count < 3)
			{
				return 0.0f;
			}
			float cx = 0, cy = 0, crossProd;
			int i;
			for (i = 0; i < pPoints.Count - 1; i++)
			{
				// Each edge's cross product xi·yi+1 − xi+1·yi adds to twice the signed area and
				// weights the edge's coordinate sums for the centroid.
				crossProd = pPoints[i].X * pPoints[i + 1].Y - pPoints[i + 1].X * pPoints[i].Y;
				A += crossProd;
				cx += (pPoints[i].X + pPoints[i + 1].X) * crossProd;
				cy += (pPoints[i].Y + pPoints[i + 1].Y) * crossProd;
			}
			// The loop leaves i at the last index, so this term is the closing edge from the last
			// point back to the first.
			crossProd = pPoints[i].X * pPoints[0].Y - pPoints[0].X * pPoints[i].Y;
			A += crossProd;
			cx += (pPoints[i].X + pPoints[0].X) * crossProd;
			cy += (pPoints[i].Y + pPoints[0].Y) * crossProd;

			A = A / 2;
			// Zero area, e.g. all points on one line, leaves the centroid undefined, so both
			// coordinates are NaN.
			if (A == 0)
			{
				cx = float.NaN;
				cy = float.NaN;
			}
			else
			{
				// The centroid uses the signed area, so it is computed before the sign is dropped.
				// Example: the square (0,0), (2,0), (2,2), (0,2) gives A = 4 and cx = cy = 24/24 =
				// 1.
				cx = cx / (6.0f * A);
				cy = cy / (6.0f * A);
			}

			A = (float)Math.Abs(A);
			pCentroid = new BBPointF(cx, cy);
			return A;
		}

		public static float GetAreaScaled(List<PolyPointItem> pPoints, Measure pMeasure)
		{
			BBPointF dummy;
			// Scaled area without rotation; the centroid is discarded.
			return GetAreaScaled(pPoints, pMeasure, out dummy);
		}

		public static float GetAreaScaled(List<PolyPointItem> pPoints, Measure pMeasure, out BBPointF pCentroid)
		{
			BBPointF dummy = BBPointF.Empty;
			// No rotation, and an empty rotation point that would be filled with the bounding-box
			// centre if a rotation were applied.
			return GraphicUtil.GetAreaScaled(pPoints, pMeasure, 0.0f, ref dummy, out pCentroid);
		}

		/// <summary>
		/// Flattens the closed shape at High quality and uses the point-list overload; fewer than
		/// two items give 0.
		/// </summary>
		public static float GetAreaScaled(List<PolyPointItem> pPoints, Measure pMeasure, float pRotation, ref BBPointF pRotationPoint, out BBPointF pCentroid)
		{
			pCentroid = BBPointF.Empty;
			if (pPoints.Count < 2)
			{
				return 0.0f;
			}
			return GraphicUtil.GetAreaScaled(FlattenCurve(pPoints, CurveToleranceQuality.High), pMeasure, pRotation, ref pRotationPoint, out pCentroid);
		}

		public static float GetAreaScaled(List<BBPointF> pPoints, Measure pMeasure, out BBPointF pCentroid)
		{
			BBPointF dummy = BBPointF.Empty;
			return GraphicUtil.GetAreaScaled(pPoints, pMeasure, 0.0f, ref dummy, out pCentroid);
		}

		/// <summary>
		/// Area after an optional rotation and after converting every point through pMeasure. The
		/// rotation is applied first, so the conversion sees the rotated coordinates. pCentroid
		/// comes from the raw, unrotated and unscaled points, not from the converted ones.
		/// </summary>
		public static float GetAreaScaled(List<BBPointF> pPoints, Measure pMeasure, float pRotation, ref BBPointF pRotationPoint, out BBPointF pCentroid)
		{
			pCentroid = BBPointF.Empty;
			if (pPoints.Count < 3)
			{
				return 0.0f;
			}
			BBPointF dummy;
			GraphicUtil.GetArea(pPoints, out pCentroid);
			BBPointF[] points = pPoints.ToArray();
			BBPointF rotPt;
			// Without a given rotation point, the centre of the bounding box is used and written
			// back through the ref parameter, so later calls can rotate about the same point.
			if (pRotationPoint.IsEmpty)
			{
				rotPt = FindCenter(GraphicUtil.FindBoundingBoxPoints(points));
				pRotationPoint = rotPt;
			}
			else
			{
				rotPt = pRotationPoint;
			}
			// The rotation goes into RotateAt as given and changes only the local array copy, not
			// the caller's list.
			if (pRotation != 0)
			{
				BBMatrix layoutMtx = BBMatrix.Identity;
				layoutMtx.RotateAt(pRotation, rotPt);
				layoutMtx.TransformPoints(points);
			}

			for (int i = 0; i < points.Length; i++)
			{
				pMeasure.ConvertPointToScale(ref points[i]);
			}
			List<BBPointF> p = new List<BBPointF>();
			p.AddRange(points);
			return GraphicUtil.GetArea(p, out dummy);
		}

		/// <summary>
		/// Area of the axis-aligned rectangle with the two points as opposite corners, measured
		/// after both are converted.
		/// </summary>
		public static float GetAreaScaled(BBPointF pPt1, BBPointF pPt2, Measure pMeasure)
		{
			BBPointF p1 = pMeasure.ConvertPointToScale(pPt1);
			BBPointF p2 = pMeasure.ConvertPointToScale(pPt2);
			return Math.Abs((p1.X - p2.X) * (p1.Y - p2.Y));
		}

		/// <summary>
		/// Signed shoelace area of the corner points; control points are ignored. A negative value
		/// is reported as clockwise. Example: (0,0), (0,2), (2,2), (2,0) sums to −8, so the area is
		/// −4 and the result is true. Fewer than three items return true.
		/// </summary>
		public static bool IsPolygonClockWise(List<PolyPointItem> pPoints)
		{
			float area = 0;
			if (pPoints.Count < 3)
			{
				return true;
			}
			for (int i = 0; i < pPoints.Count - 1; i++)
			{
				area += (pPoints[i].Point.X * pPoints[i + 1].Point.Y) - (pPoints[i + 1].Point.X * pPoints[i].Point.Y);
			}
			area += pPoints[pPoints.Count - 1].Point.X * pPoints[0].Point.Y - pPoints[0].Point.X * pPoints[pPoints.Count - 1].Point.Y;
			area = area / 2;
			return area < 0;
		}

		/// <summary>
		/// Same signed-area test on plain points; fewer than three points return true.
		/// </summary>
		public static bool IsPolygonClockWise(List<BBPointF> pPoints)
		{
			float area = 0;
			if (pPoints.Count < 3)
			{
				return true;
			}
			for (int i = 0; i < pPoints.Count - 1; i++)
			{
				area += (pPoints[i].X * pPoints[i + 1].Y) - (pPoints[i + 1].X * pPoints[i].Y);
			}
			area += pPoints[pPoints.Count - 1].X * pPoints[0].Y - pPoints[0].X * pPoints[pPoints.Count - 1].Y;
			area = area / 2;
			return area < 0;
		}


		// http://mathworld.wolfram.com/Circle-CircleIntersection.html
		// Will return false if they are exactly the same, or
		// otherwise best fit impossible to find.
		public static bool ArcCenter(BBPointF pA, BBPointF pB, BBPointF pC, out BBPointF pCenter)
		{
			pCenter = BBPointF.Empty;
			BBPointF abMid = MidPoint(pA, pB);
			// Each perpendicular bisector is represented by a chord midpoint and a point 64 units
			// off it at right angles. The opposite signs only pick a side and do not change the
			// bisector lines.
			BBPointF abVertex = GetNormalFromLine(abMid, pA, -64);
			BBPointF bcMid = MidPoint(pB, pC);
			BBPointF bcVertex = GetNormalFromLine(bcMid, pB, 64);
			float x1 = abMid.X;
			float y1 = abMid.Y;
			float x2 = abVertex.X;
			float y2 = abVertex.Y;

			float xa = bcMid.X;
			float ya = bcMid.Y;
			float xb = bcVertex.X;
			float yb = bcVertex.Y;

			// A vertex equal to its midpoint means the chord had zero length, i.e. A equals B or B
			// equals C, and no bisector exists.
			if ((x1 == x2 && y1 == y2) || (xa == xb && ya == yb))
			{
				return false;
			}

			// Everything is moved so the AB midpoint is the origin.
			x2 -= x1;
			y2 -= y1;
			xa -= x1;
			ya -= y1;
			xb -= x1;
			yb -= y1;

			/* Now we rotate x2, y2 to align with the X axis, and rotate xa, ya and xb, yb 
			 * the same amount. The result will put both chords horizontal so we just have to
			 * compare points and use (caution if horizontal!) slope-intercept.
			 */
			float absAB = (float)Math.Sqrt(x2 * x2 + y2 * y2);
			// absAB is the 64-unit bisector offset. Rotating by −T puts the AB bisector on the x
			// axis, so the centre lies where the BC bisector crosses y = 0.
			float cosT = x2 / absAB, sinT = y2 / absAB;
			float temp = xa * cosT + ya * sinT;
			ya = ya * cosT - xa * sinT;
			xa = temp;

			temp = xb * cosT + yb * sinT;
			yb = yb * cosT - xb * sinT;
			xb = temp;

			if (ya == yb)
			{// zero slope, horizontal - hope not that. division by zero
				return false;
			}
			// On the BC bisector line from (xb, yb) toward (xa, ya), y becomes zero at the
			// fraction yb/(yb − ya). That gives the x distance m along the AB bisector, which is
			// rotated back and offset from the AB midpoint.
			float m = xb + (xa - xb) * yb / (yb - ya);
			pCenter = new BBPointF(x1 + m * cosT, y1 + m * sinT);
			return true;
		}

		/// <summary>
		/// Approximates a circular arc around pCenter with cubic Bézier pieces of at most 90°. The
		/// radius is the distance to pStart. The sweep always runs toward smaller CircleATan
		/// angles, and pExtraArc extends it past pEnd. Each piece adds four points (start, two
		/// controls, end), so shared endpoints repeat. Example: centre (0,0), start (1,0), end
		/// (0,1), no extra gives three pieces via (0,-1) and (-1,0), 12 points.
		/// </summary>
		public static BBPointF[] Arc(BBPointF pCenter, BBPointF pStart, BBPointF pEnd, float pExtraArc)
		{
			List<BBPointF> points = new List<BBPointF>();
			float renderRadius = LineLength(pCenter, pStart);
			float atanStart = GraphicUtil.CircleATan(pCenter, pStart);
			float atanEnd = GraphicUtil.CircleATan(pCenter, pEnd) - pExtraArc;
			float atanEndArc = 0;
			int clockWise = 1;

			// make sure we only draw the arc across the shorter distance, and factor in 
			// clockwise or not clockwise option.
			if (atanEnd > atanStart)
			{
				// After this the end angle is at or below the start angle, so the sweep atanStart
				// − atanEnd is non-negative.
				atanEnd -= 2 * (float)Math.PI;
			}

			int count = 0;
			// At most four pieces are built, enough for a full turn of 2π.
			while (clockWise != -1 && count < 4)
			{
				count++;
				// Caps each piece at a quarter turn; the last piece takes whatever sweep remains.
				if ((atanStart - atanEnd) > DEGREE_90)
				{
					atanEndArc = atanStart - DEGREE_90;
				}
				else
				{
					atanEndArc = atanEnd;
				}

				// just flip the direction of the arc around if we need to generate it
				// in the direction other wise we get no arc.
				if (Math.Abs(atanEndArc - atanStart) < 0.00001f)
				{
					// No sweep is left. With no extra arc the loop ends, and a zero sweep from the
					// start returns an empty array. Otherwise one more piece is built from the
					// current angle to current + pExtraArc, and setting clockWise to −1 ends the
					// loop after that piece.
					if (pExtraArc == 0)
					{
						break;
					}

					atanEndArc = atanStart + pExtraArc;
					clockWise = -1;
				}

				float x;
				// x = r·tan(Δ/2) is the distance from each piece end to the point where the end
				// tangents meet; clockWise flips its sign for the reverse piece.
				x = ((float)(renderRadius * Math.Tan((atanStart - atanEndArc) / 2))) * clockWise;
				BBPointF section1End = new BBPointF(
					(float)((renderRadius * Math.Cos(atanStart))) + pCenter.X,
					(float)((renderRadius * Math.Sin(atanStart))) + pCenter.Y);

				BBPointF section2End = new BBPointF(
					(float)((renderRadius * Math.Cos(atanEndArc))) + pCenter.X,
					(float)((renderRadius * Math.Sin(atanEndArc))) + pCenter.Y);

				// Stepping x along the tangent at the piece start, perpendicular to the radius,
				// reaches the tangents' meeting point.
				BBPointF sectionMidPoint =
					GetNormalFromLine(section1End, pCenter, -x * clockWise);

				// Each control lies KAPPA·x from its end toward the tangents' meeting point. For a
				// 90° piece x equals r, giving the usual KAPPA·r quarter-circle controls.
				BBPointF render1 = GetLineIndent(section1End, sectionMidPoint, -x * KAPPA);

				BBPointF render2 = GetLineIndent(section2End, sectionMidPoint, -x * KAPPA);
				points.Add(section1End);
				points.Add(render1);
				points.Add(render2);
				points.Add(section2End);
				// The next piece starts where this one ended.
				atanStart = atanEndArc;
			}
			return points.ToArray();
		}

		/// <summary>
		/// Converts all three points through pMeasure first, so the angle reflects the converted
		/// coordinates.
		/// </summary>
		public static float AngleScaled(BBPointF a, BBPointF b, BBPointF c, Measure pMeasure)
		{
			BBPointF pp1, pp2, pp3;

			pp1 = pMeasure.ConvertPointToScale(a);
			pp2 = pMeasure.ConvertPointToScale(b);
			pp3 = pMeasure.ConvertPointToScale(c);

			return GraphicUtil.Angle(pp1, pp2, pp3);
		}

		/// <summary>
		/// Interior angle at b between the rays to a and to c, in degrees from 0 to 180, from the
		/// normalized dot product of (b − a) and (b − c). Example: a (1,0), b (0,0), c (0,1) gives
		/// a dot product of 0 and 90°. A point equal to b divides by a zero length and yields NaN.
		/// </summary>
		public static float Angle(BBPointF a, BBPointF b, BBPointF c)
		{
			BBPointF diffAB = new BBPointF(b.X - a.X, b.Y - a.Y);
			BBPointF diffBC = new BBPointF(b.X - c.X, b.Y - c.Y);

			double product = ((diffAB.X * diffBC.X) + (diffAB.Y * diffBC.Y)) / GraphicUtil.LineLength(a, b) / GraphicUtil.LineLength(b, c);
			// Rounding can push the normalized dot product just outside [−1, 1], where Acos would
			// return NaN; clamping keeps the result defined.
			if (product < -1)
			{
				product = -1;
			}
			if (product > 1f)
			{
				product = 1;
			}
			return (float)((Math.Acos(product) * 180) / Math.PI);
		}

		/// <summary>
		/// Angle in degrees from 0 to 360 between the vectors, measured from the reverse of a. A
		/// zero-length vector makes the product NaN and yields 0. Examples with a = (1,0): b =
		/// (1,0) gives 180, b = (-1,0) gives 0, b = (0,-1) gives 90, and b = (0,1) gives 270.
		/// </summary>
		public static float VectorAngle(BBPointF a, BBPointF b)
		{
			double product = ((a.X * b.X) + (a.Y * b.Y)) / GraphicUtil.LineLength(a, BBPointF.Empty) / GraphicUtil.LineLength(b, BBPointF.Empty);
			if (Double.IsNaN(product))
			{
				return 0;
			}
			if (product < -1)
			{
				product = -1;
			}
			if (product > 1d)
			{
				product = 1;
			}
			// Acos of the negated product gives 180 minus the plain angle between the vectors; the
			// cross-product sign then picks which half of the circle applies.
			float result = (float)((Math.Acos(-product) * 180) / Math.PI);
			// Determine if angle should be greater than 180
			// This is equivalent of cross-product in 2D
			if ((a.X * b.Y - a.Y * b.X) > 0)
			{
				result = 360 - result;
			}
			return result;
		}

		/// <summary>
		/// Turn in degrees from ray b→a to ray b→c, from the difference of their CircleATan angles.
		/// Values at or below −180 get 360 added, so the result lies in (−180, 360). Example: a at
		/// 350° and c at 10° gives −340 + 360 = 20, while a at 10° and c at 350° stays 340.
		/// </summary>
		public static float AngleCircle(BBPointF a, BBPointF b, BBPointF c)
		{
			float atanA = GraphicUtil.CircleATan(b, a);
			float result = (float)((GraphicUtil.CircleATan(b, c) - atanA) * (180 / Math.PI));
			if (result <= -180)
			{
				result += 360;
			}
			return result;
		}

		/// <summary>
		/// Both coordinates must match within pEpsilon per BBMath.Compare.
		/// </summary>
		public static bool ComparePoints(BBPointF pPoint1, BBPointF pPoint2, double pEpsilon)
		{
			return BBMath.Compare(pPoint1.X, pPoint2.X, pEpsilon) == 0 && BBMath.Compare(pPoint1.Y, pPoint2.Y, pEpsilon) == 0;
		}
		/// <summary>
		/// Both coordinates must match within BBMath.Compare's default tolerance.
		/// </summary>
		public static bool ComparePoints(this BBPointF pPoint1, BBPointF pPoint2)
		{
			return BBMath.Compare(pPoint1.X, pPoint2.X) == 0 && BBMath.Compare(pPoint1.Y, pPoint2.Y) == 0;
		}

		public static bool CompareSize(BBSizeF pSize1, BBSizeF pSize2, double pEpsilon)
		{
			return BBMath.Compare(pSize1.Width, pSize2.Width, pEpsilon) == 0 && BBMath.Compare(pSize1.Height, pSize2.Height, pEpsilon) == 0;
		}
		public static bool CompareSize(BBSizeF pSize1, BBSizeF pSize2)
		{
			return BBMath.Compare(pSize1.Width, pSize2.Width) == 0 && BBMath.Compare(pSize1.Height, pSize2.Height) == 0;
		}

		/// <summary>
		/// True when either coordinate matches, not both.
		/// </summary>
		public static bool CompareWidthOrHeight(this BBPointF pPoint1, BBPointF pPoint2)
		{
			return BBMath.Compare(pPoint1.X, pPoint2.X) == 0 || BBMath.Compare(pPoint1.Y, pPoint2.Y) == 0;
		}

		public static bool CompareFloat(float pVal1, float pVal2)
		{
			return BBMath.Compare(pVal1, pVal2) == 0;
		}

		/// <summary>
		/// True when |a| differs from |d| or |b| from |c|. A rotation with uniform scale passes
		/// both checks; [2, 0, 0, 1] is reported as non-uniform.
		/// </summary>
		public static bool CheckNonUniformScale(float[] MatrixElements)
		{
			return BBMath.Compare(Math.Abs(MatrixElements[0]), Math.Abs(MatrixElements[3])) != 0 || BBMath.Compare(Math.Abs(MatrixElements[1]), Math.Abs(MatrixElements[2])) != 0;
		}

		/// <summary>
		/// Needed to calculate the size of stroke shapes based on current scale.
		/// </summary>
		/// <param name="pMatrix"></param>
		/// <returns></returns>
		public static float GetScale(BBMatrix pMatrix)
		{
			// Takes the larger of |a| and |b|, the components of the transformed x unit vector.
			// The scale [s, 0, 0, s] and the quarter turn [0, s, −s, 0] both give s; at 45° it
			// gives s·0.707.
			float[] elements = pMatrix.Elements;
			float compare1 = Math.Abs(elements[0]);
			float compare2 = Math.Abs(elements[1]);

			return compare1 < compare2 ? compare2 : compare1;
		}

		/// <summary>
		/// Needed to calculate the size of stroke shapes based on current scale.
		/// </summary>
		/// <param name="MatrixElements"></param>
		/// <returns></returns>
		public static float GetScale(float[] MatrixElements)
		{
			// Same rule as the matrix overload, applied to the raw elements.
			float compare1 = Math.Abs(MatrixElements[0]);
			float compare2 = Math.Abs(MatrixElements[1]);

			return compare1 < compare2 ? compare2 : compare1;
		}

		// http://msdn.microsoft.com/en-us/library/dd89332c.aspx
		public static void GetScaleXY(float[] MatrixElements, out float xScale, out float yScale)
		{
			BBPointF[] testVecs = new BBPointF[] { new BBPointF(0, 0), 
				new BBPointF(1, 0), new BBPointF(0, 1) };
			GraphicUtil.TransformPoints(MatrixElements, testVecs);
			xScale = Math.Abs(GraphicUtil.LineLength(testVecs[0], testVecs[1]));
			yScale = Math.Abs(GraphicUtil.LineLength(testVecs[0], testVecs[2]));
		}

		/// <summary>
		/// Box around every corner and both control points of each item. The controls are read
		/// without checking HasControlPointPrev or HasControlPointNext, so the box covers whatever
		/// those properties hold. A Bézier curve stays inside its control points, so the box
		/// contains the curves but can be larger than them. Null or empty input gives an empty
		/// rectangle.
		/// </summary>
		public static BBRectangleF FindBoundingBoxPoints(List<PolyPointItem> pPoints)
		{
			if (pPoints == null || pPoints.Count == 0)
			{
				return BBRectangleF.Empty;
			}

			float left = float.MaxValue;
			float top = float.MaxValue;
			float right = float.MinValue;
			float bottom = float.MinValue;

			foreach (PolyPointItem point in pPoints)
			{
				BBPointF p = point.Point;
				BBPointF prev = point.ControlPointPrev;
				BBPointF next = point.ControlPointNext;

				left = left < p.X ? left : p.X;
				top = top < p.Y ? top : p.Y;
				right = right > p.X ? right : p.X;
				bottom = bottom > p.Y ? bottom : p.Y;

				left = left < prev.X ? left : prev.X;
				top = top < prev.Y ? top : prev.Y;
				right = right > prev.X ? right : prev.X;
				bottom = bottom > prev.Y ? bottom : prev.Y;

				left = left < next.X ? left : next.X;
				top = top < next.Y ? top : next.Y;
				right = right > next.X ? right : next.X;
				bottom = bottom > next.Y ? bottom : next.Y;
			}

			return new BBRectangleF(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
		}

		/// <summary>
		/// Plain axis-aligned box of the points, starting from the extreme float values; null or
		/// empty input gives an empty rectangle.
		/// </summary>
		public static BBRectangleF FindBoundingBoxPoints(List<BBPointF> pPoints)
		{
			if (pPoints == null || pPoints.Count == 0)
			{
				return BBRectangleF.Empty;
			}

			float left = float.MaxValue;
			float top = float.MaxValue;
			float right = float.MinValue;
			float bottom = float.MinValue;

			foreach (BBPointF p in pPoints)
			{
				left = left < p.X ? left : p.X;
				top = top < p.Y ? top : p.Y;
				right = right > p.X ? right : p.X;
				bottom = bottom > p.Y ? bottom : p.Y;
			}

			return new BBRectangleF(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
		}

		/// <summary>
		/// Unlike the list overload there is no empty check. An empty array leaves left and top at
		/// float.MaxValue, and width and height overflow to infinity.
		/// </summary>
		public static BBRectangleF FindBoundingBoxPoints(params BBPointF[] pPoints)
		{
			float left = float.MaxValue;
			float top = float.MaxValue;
			float right = float.MinValue;
			float bottom = float.MinValue;

			foreach (BBPointF p in pPoints)
			{
				left = left < p.X ? left : p.X;
				top = top < p.Y ? top : p.Y;
				right = right > p.X ? right : p.X;
				bottom = bottom > p.Y ? bottom : p.Y;
			}

			return new BBRectangleF(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
		}

		public static BBRectangle FindBoundingBoxPoints(params BBPoint[] pPoints)
		{
			int left = int.MaxValue;
			int top = int.MaxValue;
			int right = int.MinValue;
			int bottom = int.MinValue;

			foreach (BBPoint p in pPoints)
			{
				left = left < p.X ? left : p.X;
				top = top < p.Y ? top : p.Y;
				right = right > p.X ? right : p.X;
				bottom = bottom > p.Y ? bottom : p.Y;
			}

			return new BBRectangle(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
		}

		/// <summary>
		/// Union of the rectangles, taking X and Y as the left and top edges and X+Width and
		/// Y+Height as the far edges.
		/// </summary>
		public static BBRectangleF FindBoundingBoxRectangles(params BBRectangleF[] pRectangles)
		{
			float left = float.MaxValue;
			float top = float.MaxValue;
			float right = float.MinValue;
			float bottom = float.MinValue;

			foreach (BBRectangleF pRect in pRectangles)
			{
				left = left < pRect.X ? left : pRect.X;
				top = top < pRect.Y ? top : pRect.Y;
				right = right > (pRect.X + pRect.Width) ? right : (pRect.X + pRect.Width);
				bottom = bottom > (pRect.Y + pRect.Height) ? bottom : (pRect.Y + pRect.Height);
			}

			return new BBRectangleF(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
		}

		public static BBRectangleF FindBoundingBoxRectangles(List<BBRectangleF> pRectangles)
		{
			float left = float.MaxValue;
			float top = float.MaxValue;
			float right = float.MinValue;
			float bottom = float.MinValue;

			foreach (BBRectangleF pRect in pRectangles)
			{
				left = left < pRect.X ? left : pRect.X;
				top = top < pRect.Y ? top : pRect.Y;
				right = right > (pRect.X + pRect.Width) ? right : (pRect.X + pRect.Width);
				bottom = bottom > (pRect.Y + pRect.Height) ? bottom : (pRect.Y + pRect.Height);
			}

			return new BBRectangleF(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
		}

		/// <summary>
		/// Boxes the raw shape, control points included, and converts only its top-left and
		/// bottom-right corners. Width and height are the signed differences of the converted
		/// corners. Fewer than three items or a null measure give an empty rectangle.
		/// </summary>
		public static BBRectangleF GetBoundingBoxScaled(List<PolyPointItem> pPoints, Measure pMeasure)
		{
			if (pPoints.Count < 3 || pMeasure == null)
			{
				return BBRectangleF.Empty;
			}
			BBRectangleF bbpts = GraphicUtil.FindBoundingBoxPoints(pPoints);
			BBPointF upperLeft = new BBPointF(bbpts.Left, bbpts.Top);
			BBPointF lowerRight = new BBPointF(bbpts.Right, bbpts.Bottom);
			upperLeft = pMeasure.ConvertPointToScale(upperLeft);
			lowerRight = pMeasure.ConvertPointToScale(lowerRight);

			return new BBRectangleF(upperLeft.X, upperLeft.Y, (lowerRight.X - upperLeft.X), (lowerRight.Y - upperLeft.Y));
		}

		/// <summary>
		/// This checks if the path equals the bounds of the rectangle.
		/// It is assumed the the rectangle is made up of straight lines.
		/// </summary>
		/// <param name="pPath"></param>
		/// <returns></returns>
		internal static bool CheckPathEqualsBounds(List<BBPointF> pPath)
		{
			if (pPath == null || pPath.Count < 4)
			{
				return false;
			}

			var rect = GraphicUtil.FindBoundingBoxPoints(pPath);
			var ptUpperLeft = new BBPointF(rect.Left, rect.Top);
			var ptUpperRight = new BBPointF(rect.Right, rect.Top);
			var ptLowerLeft = new BBPointF(rect.Left, rect.Bottom);
			var ptLowerRight = new BBPointF(rect.Right, rect.Bottom);

			bool hasUpperLeft = false, hasUpperRight = false, hasLowerLeft = false, hasLowerRight = false;
			bool b1, b2, b3, b4;
			foreach (var point in pPath)
			{
				hasUpperLeft |= b1 = GraphicUtil.ComparePoints(ptUpperLeft, point);
				hasUpperRight |= b2 = GraphicUtil.ComparePoints(ptUpperRight, point);
				hasLowerLeft |= b3 = GraphicUtil.ComparePoints(ptLowerLeft, point);
				hasLowerRight |= b4 = GraphicUtil.ComparePoints(ptLowerRight, point);
				if (!(b1 || b2 || b3 || b4))
				{
					return false;
				}
			}

			return hasUpperLeft && hasUpperRight && hasLowerLeft && hasLowerRight;
		}

		/// <summary>
		/// Corners in the order top-left, top-right, bottom-right, bottom-left, taking Top as the
		/// smaller y.
		/// </summary>
		public static BBPointF[] RectangleFToPointFArray(BBRectangleF pRectangle)
		{
			return new BBPointF[] { 
							new BBPointF(pRectangle.Left, pRectangle.Top),
							new BBPointF(pRectangle.Right, pRectangle.Top),
							new BBPointF(pRectangle.Right, pRectangle.Bottom),
							new BBPointF(pRectangle.Left, pRectangle.Bottom)
						};
		}

		public static BBPointF FindCenter(this BBRectangleF pRectangle)
		{
			return new BBPointF(pRectangle.X + (pRectangle.Width / 2), pRectangle.Y + (pRectangle.Height / 2));
		}

		/// <summary>
		/// Integer centre; halves of odd widths and heights are truncated toward zero.
		/// </summary>
		public static BBPoint FindCenter(this BBRectangle pRectangle)
		{
			return new BBPoint(pRectangle.X + (pRectangle.Width / 2), pRectangle.Y + (pRectangle.Height / 2));
		}

		public static BBRectangleF TransformRectangle(BBMatrix pTransfom, BBRectangleF pRectangle)
		{
			return PDFRectangle.TransformRectangle(pTransfom, pRectangle);
		}

		/// <summary>
		/// Applies the six-element layout directly, translation included, and returns the result.
		/// </summary>
		public static BBPointF TransformPoint(BBMatrix pMatrix, BBPointF pPoint)
		{
			float[] mE = pMatrix.Elements;
			float pX = pPoint.X;
			float pY = pPoint.Y;
			pPoint.X = mE[0] * pX + mE[2] * pY + mE[4];
			pPoint.Y = mE[1] * pX + mE[3] * pY + mE[5];
			return pPoint;
		}

		/// <summary>
		/// Transforms the array in place; the element array is read once before the loop.
		/// </summary>
		public static void TransformPoints(BBMatrix pMatrix, BBPointF[] pPoints)
		{
			float mX, mY, pX, pY;
			float[] mE = pMatrix.Elements;

			for (int i = pPoints.Length, j = 0; j < i; j++)
			{
				pX = pPoints[j].X;
				pY = pPoints[j].Y;

				mX = mE[0] * pX + mE[2] * pY + mE[4];
				mY = mE[1] * pX + mE[3] * pY + mE[5];

				pPoints[j].X = mX;
				pPoints[j].Y = mY;
			}
		}

		/// <summary>
		/// List version; each entry is replaced with a new point because list elements cannot be
		/// changed through the indexer.
		/// </summary>
		public static void TransformPoints(BBMatrix pMatrix, List<BBPointF> pPoints)
		{
			float mX, mY, pX, pY;
			float[] mE = pMatrix.Elements;

			for (int i = pPoints.Count, j = 0; j < i; j++)
			{
				pX = pPoints[j].X;
				pY = pPoints[j].Y;

				mX = mE[0] * pX + mE[2] * pY + mE[4];
				mY = mE[1] * pX + mE[3] * pY + mE[5];

				pPoints[j] = new BBPointF(mX, mY);
			}
		}

		/// <summary>
		/// Hands one affine mapping to each item's ProcessPoints, so every point the item passes
		/// in, corner or control, is replaced by its image.
		/// </summary>
		public static void TransformPoints(BBMatrix pMatrix, List<PolyPointItem> pPoints)
		{
			float[] mE = pMatrix.Elements;

			foreach (PolyPointItem p in pPoints)
			{
				p.ProcessPoints(new PointFHandler((pPoint) =>
				{
					float pX = pPoint.X;
					float pY = pPoint.Y;

					float mX = mE[0] * pX + mE[2] * pY + mE[4];
					float mY = mE[1] * pX + mE[3] * pY + mE[5];

					return new BBPointF(mX, mY);
				}));
			}
		}

		public static BBPointF TransformPoint(float[] pMatrix, BBPointF pPoint)
		{
			float pX = pPoint.X;
			float pY = pPoint.Y;
			pPoint.X = pMatrix[0] * pX + pMatrix[2] * pY + pMatrix[4];
			pPoint.Y = pMatrix[1] * pX + pMatrix[3] * pY + pMatrix[5];
			return pPoint;
		}

		/// <summary>
		/// Transforms a bare coordinate pair in place; both inputs are saved first because each
		/// output needs the original x and y.
		/// </summary>
		public static void TransformPoint(float[] pMatrix, ref float pX, ref float pY)
		{
			float mX = pX;
			float mY = pY;
			pX = pMatrix[0] * mX + pMatrix[2] * mY + pMatrix[4];
			pY = pMatrix[1] * mX + pMatrix[3] * mY + pMatrix[5];
		}

		public static void TransformPoints(float[] pMatrix, BBPointF[] pPoints)
		{
			float pX, pY;

			for (int i = pPoints.Length, j = 0; j < i; j++)
			{
				pX = pPoints[j].X;
				pY = pPoints[j].Y;
				pPoints[j].X = pMatrix[0] * pX + pMatrix[2] * pY + pMatrix[4];
				pPoints[j].Y = pMatrix[1] * pX + pMatrix[3] * pY + pMatrix[5];
			}
		}

		/// <summary>
		/// Composes two six-element matrices so the result applies pMb first and then pMa. Example:
		/// pMb translates by (5, 0) and pMa scales by 2; the result's e is 2·5 = 10, as moving then
		/// doubling requires.
		/// </summary>
		public static float[] MatrixMultiply(float[] pMa, float[] pMb)
		{
			return new float[] { pMa[0] * pMb[0] + pMa[2] * pMb[1],
								pMa[1] * pMb[0] + pMa[3] * pMb[1],
								pMa[0] * pMb[2] + pMa[2] * pMb[3], 
								pMa[1] * pMb[2] + pMa[3] * pMb[3],
								pMa[0] * pMb[4] + pMa[2] * pMb[5] + pMa[4],
								pMa[1] * pMb[4] + pMa[3] * pMb[5] + pMa[5]
							};
		}

		/// <summary>
		/// Scans from the last element down and reports one mismatch message at the first element
		/// where BBMath.Compare finds a difference. pM2 needs at least as many elements as pM1.
		/// </summary>
		internal static void CompareMatrixDebug(float[] pM1, float[] pM2)
		{
			for (int i = pM1.Length - 1; i >= 0; i--)
			{
				if (BBMath.Compare(pM1[i], pM2[i]) != 0)
				{
					PDFUtil.Report.Msg("Matrix Missmatch!");
					return;
				}
			}
		}

		/// <summary>
		/// Outline of a tag shape. The left end is a point at mid-height formed by two lines at
		/// 45°, since arcDistance is half the height. The top and bottom edges are straight, and
		/// the two right corners are quarter arcs of radius pRadius, each given by its bounding
		/// square. The figure is closed at the end.
		/// </summary>
		public static PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath BuildRoundedFlag(APDFGraphics pGraphics, BBRectangleF pRectangle, float pRadius)
		{
			PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();

			float x = pRectangle.X;
			float y = pRectangle.Y;
			float width = pRectangle.Width;
			float height = pRectangle.Height;
			float arcDistance = height / 2;

			path.AddLine(x, y + arcDistance, x + arcDistance, y);
			path.AddLine(x + arcDistance, y, x + width - pRadius * 2, y);
			path.AddArc(x + width - pRadius * 2, y, pRadius * 2, pRadius * 2, 270, 90);
			path.AddLine(x + width, y + pRadius, x + width, y + height - pRadius * 2);
			path.AddArc(x + width - (2 * pRadius), y + height - (2 * pRadius), pRadius * 2, pRadius * 2, 0, 90);
			path.AddLine(x + width - pRadius * 2, y + height, x + arcDistance, y + height);
			path.AddLine(x + arcDistance, y + height, x, y + arcDistance);
			path.CloseFigure();

			return path;
		}

		/// <summary>
		/// Breaks text into lines of at most pMaxLength characters, preferring the last whitespace
		/// before the limit. Every break, including each existing '\r' or '\n', is written as '\r',
		/// and a '\r' also follows the last line. Text shorter than the limit is returned
		/// unchanged; any exception, such as from null text, returns the input as given. Example:
		/// "aaa bbb" with a limit of 5 becomes "aaa\rbbb\r".
		/// </summary>
		public static string WordWrap(string pText, int pMaxLength)
		{
			try
			{
				int len = pText.Length;
				if (len < pMaxLength)
				{
					return pText;
				}
				List<int> lineBreaks = new List<int>();
				int spot = 0;
				int lastSpace = -1;
				for (int i = 0; i < len; i++)
				{
					char c = pText[i];
					// An existing line break starts a new line, resets the count and is removed
					// later when its break is emitted; "\r\n" therefore produces two '\r'
					// characters.
					if (c == '\n' || c == '\r')
					{
						lineBreaks.Add(i);
						lastSpace = -1;
						spot = 0;
						continue;
					}
					spot++;
					if (Char.IsWhiteSpace(pText[i]))
					{
						lastSpace = i;
					}
					if (spot > pMaxLength)
					{
						if (lastSpace > -1)
						{
							lineBreaks.Add(lastSpace);
							// The new line already holds the characters after the space, so the
							// count restarts at i − lastSpace rather than zero.
							spot = i - lastSpace;
							lastSpace = -1;
						}
						else
						{
							// No whitespace to break at: the word is cut before the current
							// character.
							lineBreaks.Add(i);
							lastSpace = -1;
							spot = 0;
						}
					}
				}
				lineBreaks.Add(len);
				StringBuilder sb = new StringBuilder();
				int lastBreak = 0;
				foreach (int j in lineBreaks)
				{
					int segmentLength = j - lastBreak;
					if (segmentLength > 0)
					{
						sb.Append(pText.Substring(lastBreak, segmentLength));
					}
					sb.Append('\r');
					lastBreak = j;
					// The whitespace or line-break character at a break position is skipped so no
					// line starts with it.
					if (lastBreak < len && Char.IsWhiteSpace(pText[lastBreak]))
					{
						lastBreak++;
					}
				}
				return sb.ToString();
			}
			catch
			{
				return pText;
			}
		}
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames"),
		SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods")]
		public static BBMatrix MatrixZeroTrunc(BBMatrix pMatrix)
		{
			float[] elements = pMatrix.Elements;
			for (int i = 0; i < elements.Length; i++)
			{
				if (Math.Abs(elements[i] - 1) < 0.0001f)
				{
					elements[i] = 1;
				}
				else if (Math.Abs(elements[i] - -1) < 0.0001f)
				{
					elements[i] = -1;
				}
				else if (Math.Abs(elements[i]) < 0.0001f)
				{
					elements[i] = 0;
				}
			}
			return new BBMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
		}

		/// <summary>
		/// Component-wise minimum, so the result need not be one of the points. An empty array
		/// fails on the first index.
		/// </summary>
		public static BBPointF FindMinimumPoint(BBPointF[] pPoints)
		{
			float x = pPoints[0].X;
			float y = pPoints[0].Y;

			for (int i = 0; i < pPoints.Length; i++)
			{
				BBPointF p = pPoints[i];
				x = x < p.X ? x : p.X;
				y = y < p.Y ? y : p.Y;
			}

			return new BBPointF(x, y);
		}

		/// <summary>
		/// Inverts a six-element affine matrix. Diagonal and anti-diagonal forms get direct
		/// formulas; everything else uses the 2×2 determinant. Example: [2, 0, 0, 4, 6, 8] gives
		/// [0.5, 0, 0, 0.25, −3, −2]. A zero determinant or zero scale yields infinite or NaN
		/// floats, not an exception.
		/// </summary>
		public static float[] InvertMatrix(float[] pElements)
		{
			float[] inv = new float[6];

			if ((pElements[1] == 0.0) && (pElements[2] == 0.0))
			{
				inv[0] = 1 / pElements[0];
				inv[1] = 0.0f;
				inv[2] = 0.0f;
				inv[3] = 1 / pElements[3];
				inv[4] = -pElements[4] * inv[0];
				inv[5] = -pElements[5] * inv[3];
			}
			else if ((pElements[0] == 0.0) && (pElements[3] == 0.0))
			{
				// Anti-diagonal form x' = c·y + e, y' = b·x + f inverts to x = (y' − f)/b and y =
				// (x' − e)/c, which places 1/b in slot 2 and 1/c in slot 1.
				inv[0] = 0.0f;
				inv[1] = 1 / pElements[2];
				inv[2] = 1 / pElements[1];
				inv[3] = 0.0f;
				inv[4] = -pElements[5] * inv[2];
				inv[5] = -pElements[4] * inv[1];
			}
			else
			{
				float det = 1 / (pElements[0] * pElements[3] - pElements[1] * pElements[2]);
				inv[0] = pElements[3] * det;
				inv[1] = -pElements[1] * det;
				inv[2] = -pElements[2] * det;
				inv[3] = pElements[0] * det;
				inv[4] = (pElements[5] * pElements[2] - pElements[3] * pElements[4]) * det;
				inv[5] = (pElements[1] * pElements[4] - pElements[5] * pElements[0]) * det;
			}

			return inv;
		}


		/// <summary>
		/// Mirrors the rectangle's four corners across the line through pLineA and pLineB and
		/// returns their bounding box.
		/// </summary>
		public static BBRectangleF Reflect(BBRectangleF pRect, BBPointF pLineA, BBPointF pLineB)
		{
			BBPointF[] points = GraphicUtil.RectangleFToPointFArray(pRect);
			GraphicUtil.Reflect(points, pLineA, pLineB);
			return GraphicUtil.FindBoundingBoxPoints(points);
		}

		/// <summary>
		/// Mirrors each point in place across the infinite line. Points that IsColiniear accepts as
		/// on the line, within its intercept tolerance of 1, are left unchanged. Example: line
		/// (0,0)-(10,0) and point (3,4) have foot (3,0) and distance 4; GetLineIndent steps 4
		/// beyond the foot away from the point, giving (3,−4).
		/// </summary>
		public static void Reflect(BBPointF[] pPoints, BBPointF pLineA, BBPointF pLineB)
		{
			for (int i = 0; i < pPoints.Length; i++)
			{
				BBPointF pOffLinePoint = pPoints[i];
				if (GraphicUtil.IsColiniear(pOffLinePoint, pLineA, pLineB))
				{
					continue;
				}
				BBPointF normal = GraphicUtil.GetNormalOnLine(pLineA, pLineB, pOffLinePoint);
				float distToLine = GraphicUtil.LineLength(normal, pOffLinePoint);
				pPoints[i] = GraphicUtil.GetLineIndent(normal, pOffLinePoint, distToLine);
			}
		}

		/// <summary>
		/// Flattens the whole shape as a closed outline.
		/// </summary>
		public static List<BBPointF> FlattenCurve(this List<PolyPointItem> pPoints, CurveToleranceQuality pQuality)
		{
			return FlattenCurve(pPoints, pQuality, true);
		}

		/// <summary>
		/// Flattens items pStart up to but not including pLimit as an open outline.
		/// </summary>
		public static List<BBPointF> FlattenCurve(List<PolyPointItem> pPoints, CurveToleranceQuality pQuality, int pStart, int pLimit)
		{
			return FlattenCurve(pPoints, pQuality, false, pStart, pLimit);
		}

		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames"),
		SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods")]
		public static List<BBPointF> FlattenCurve(this List<PolyPointItem> pPoints, CurveToleranceQuality pQuality, bool pClose)
		{
			return GraphicUtil.FlattenCurve(pPoints, pQuality, pClose, 0, pPoints.Count);
		}
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
		private static List<BBPointF> FlattenCurve(List<PolyPointItem> pPoints, CurveToleranceQuality pQuality, bool pClose, int pStart, int pLimit)
		{
			if (pPoints.Count == 0)
			{
				return null;
			}
			List<BBPointF> points = new List<BBPointF>();
			PolyPointItem p = pPoints[pStart];
			points.Add(p.Point);
			for (int i = pStart + 1; i < pLimit; i++)
			{
				PolyPointItem q = pPoints[i];
				// Three curved cases cover which ends have controls; only the last branch adds a
				// straight edge.
				if (p.HasControlPointNext && q.HasControlPointPrev)
				{
					GraphicUtil.ProcessFlattenCurve(points, p.Point, p.ControlPointNext, q.ControlPointPrev, q.Point, pQuality, false);
				}
				else if (!p.HasControlPointNext && q.HasControlPointPrev)
				{
					GraphicUtil.ProcessFlattenCurve(points, p.Point, p.Point, q.ControlPointPrev, q.Point, pQuality, false);
				}
				else if (p.HasControlPointNext && !q.HasControlPointPrev)
				{
					GraphicUtil.ProcessFlattenCurve(points, p.Point, p.ControlPointNext, q.Point, q.Point, pQuality, false);
				}
				else
				{
					points.Add(q.Point);
				}
				p = q;
			}
			// The closing segment goes back to item 0, not to pStart. A closed result ends with
			// the first point repeated.
			if (pClose)
			{
				PolyPointItem q = pPoints[0];
				if (q.HasControlPointPrev)
				{
					if (p.HasControlPointNext)
					{
						GraphicUtil.ProcessFlattenCurve(points, p.Point, p.ControlPointNext, q.ControlPointPrev, q.Point, pQuality, false);
					}
					else
					{
						GraphicUtil.ProcessFlattenCurve(points, p.Point, p.Point, q.ControlPointPrev, q.Point, pQuality, false);
					}
				}
				else if (p.HasControlPointNext)
				{
					GraphicUtil.ProcessFlattenCurve(points, p.Point, p.ControlPointNext, q.Point, q.Point, pQuality, false);
				}
				else
				{
					points.Add(q.Point);
				}
			}
			return points;
		}

		/// <summary>
		/// Flattens one cubic into a new list; with pAddFirstPoint the list starts with p1.
		/// </summary>
		public static List<BBPointF> FlattenCurve(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, CurveToleranceQuality pQuality, bool pAddFirstPoint)
		{
			List<BBPointF> points = new List<BBPointF>();
			GraphicUtil.ProcessFlattenCurve(points, p1, p2, p3, p4, pQuality, pAddFirstPoint);
			return points;
		}

		/// <summary>
		/// Splits the cubic at t = 0.5 by de Casteljau midpoints until IsCurveFlat accepts a piece,
		/// then appends only that piece's end point. The pieces are visited in order, so the output
		/// follows the curve from p1 to p4.
		/// </summary>
		public static void ProcessFlattenCurve(List<BBPointF> pPoints, BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, CurveToleranceQuality pQuality, bool pAddFirstPoint)
		{
			if (IsCurveFlat(p1, p2, p3, p4, pQuality))
			{
				// The start point is added only while the list is empty, so appending to a list
				// that already holds points never duplicates a start.
				if (pAddFirstPoint && pPoints.Count == 0)
				{
					pPoints.Add(p1);
				}
				pPoints.Add(p4);
			}
			else
			{
				// p1234 is the curve point at t = 0.5. (p1, p12, p123, p1234) and (p1234, p234,
				// p34, p4) are the control points of the two halves.
				BBPointF p12 = MidPoint(p1, p2);
				BBPointF p23 = MidPoint(p2, p3);
				BBPointF p34 = MidPoint(p3, p4);

				BBPointF p123 = MidPoint(p12, p23);
				BBPointF p234 = MidPoint(p23, p34);

				BBPointF p1234 = MidPoint(p123, p234);

				ProcessFlattenCurve(pPoints, p1, p12, p123, p1234, pQuality, pAddFirstPoint);
				ProcessFlattenCurve(pPoints, p1234, p234, p34, p4, pQuality, pAddFirstPoint);
			}
		}

		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
		private static bool IsCurveFlat(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, CurveToleranceQuality pQuality)
		{
			float ax = 3f * p2.X - 2f * p1.X - p4.X;
			float ay = 3f * p2.Y - 2f * p1.Y - p4.Y;
			float bx = 3f * p3.X - 2f * p4.X - p1.X;
			float by = 3f * p3.Y - 2f * p4.Y - p1.Y;

			ax *= ax;
			ay *= ay;
			bx *= bx;
			by *= by;

			if (ax < bx)
			{
				ax = bx;
			}
			if (ay < by)
			{
				ay = by;
			}

			// Only High selects the 0.1-unit tolerance; every other quality uses the 1-unit one.
			float curveTolerance = pQuality == CurveToleranceQuality.High ? CURVE_TOLERANCE_HIGH : CURVE_TOLERANCE_LOW;
			return ax + ay <= curveTolerance;
		}

		/// <summary>
		/// Plain nearest-point search: no snapping, medium-quality subdivision, end points allowed
		/// as fallbacks.
		/// </summary>
		public static bool TryFindNearestPointOnBezier(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, BBPointF pTestPoint, float pSensitivy, float pScale, out float pVal)
		{
			return GraphicUtil.TryFindNearestPointOnBezier(p1, p2, p3, p4, pTestPoint, DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.None, CurveToleranceQuality.MedQuality, true, pSensitivy, pScale,				
				out pVal);
		}

		[SuppressMessage("Microsoft.Design", "CA1031:ModifyMethodsThatSwallowExceptions"),
		SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
		public static bool TryFindNearestPointOnBezier(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, BBPointF pTestPoint, DradeZa.Measurement.Vector.PDFVectorDataSnapAngle pSnapAngle, CurveToleranceQuality pTolerance, bool pFindEndPoints, float pSensitivy, float pScale, out float pVal)
		{
			pVal = 0.0f;


			// Select Tollerance
			float pTestRadius = pSensitivy / pScale;

			// Test if even near bounding box
			BBRectangleF BOUNDBOX = GraphicUtil.FindBoundingBoxPoints(new BBPointF[] { p1, p2, p3, p4 });
			BOUNDBOX.Inflate(pTestRadius, pTestRadius);
			if (!BOUNDBOX.Contains(pTestPoint))
			{
				return false;
			}

			float nearestDistance = float.MaxValue;

			GraphicUtil.ProcessFindNearestPointOnBezier(p1, p2, p3, p4, pTestPoint, pSnapAngle, pTolerance, 0, 1, ref nearestDistance, ref pVal);

			// A piece was within range. The t values produced are clamped into [0, 1], or the
			// match is rejected when end points are not wanted.
			if (nearestDistance <= pTestRadius)
			{
				// If we can't find a line, find the end points if possible
				if (pVal < 0)
				{
					if (pFindEndPoints)
					{
						pVal = 0;
					}
					else
					{
						return false;
					}
				}
				if (pVal > 1)
				{
					if (pFindEndPoints)
					{
						pVal = 1;
					}
					else
					{
						return false;
					}
				}

				return true;
			}
			else if (pFindEndPoints)
			{
				// Fallback for a test point near an end but beyond any piece's chord: the end
				// within the radius gives t = 0 or t = 1.
				if (GraphicUtil.LineLength(p1, pTestPoint) <= pTestRadius)
				{
					pVal = 0;
					return true;
				}
				if (GraphicUtil.LineLength(p4, pTestPoint) <= pTestRadius)
				{
					pVal = 1;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Subdivides the cubic like ProcessFlattenCurve while tracking which t interval each piece
		/// covers. On a flat piece the chord p1–p4 stands in for the curve, and a crossing point on
		/// it is found for the test point. The closest crossing so far sets pDistance and pValue.
		/// The return value is always 0 and carries no result.
		/// </summary>
		private static float ProcessFindNearestPointOnBezier(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, BBPointF pTestPoint, DradeZa.Measurement.Vector.PDFVectorDataSnapAngle pSnapAngle, CurveToleranceQuality pTolerance, float pBeginVal, float pEndVal, ref float pDistance, [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")] ref float pValue)
		{
			if (IsCurveFlat(p1, p2, p3, p4, pTolerance))
			{
				BBPointF pCrossingPoint = BBPointF.Empty;
				// Without snapping, the crossing is the perpendicular foot. With a snap angle, it
				// is where a horizontal, vertical or ±45° line through the test point meets the
				// chord's infinite line; a parallel chord skips the piece.
				switch (pSnapAngle)
				{
					case DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.None:
						pCrossingPoint = GraphicUtil.GetNormalOnLine(p1, p4, pTestPoint);
						break;
					case DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree0:
						BBPointF testPt44 = new BBPointF(pTestPoint.X + SELECTABLE_REGION_CLAMP_SCALE, pTestPoint.Y);
						if (!GraphicUtil.LinesCross(pTestPoint, testPt44, p1, p4, false, out pCrossingPoint))
						{
							return 0.0f;
						}
						break;
					case DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree90:
						BBPointF testPt90 = new BBPointF(pTestPoint.X, pTestPoint.Y + SELECTABLE_REGION_CLAMP_SCALE);
						if (!GraphicUtil.LinesCross(pTestPoint, testPt90, p1, p4, false, out pCrossingPoint))
						{
							return 0.0f;
						}
						break;
					case DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree45:
						BBPointF testPt45 = new BBPointF(pTestPoint.X + SELECTABLE_REGION_CLAMP_SCALE,
																					pTestPoint.Y + SELECTABLE_REGION_CLAMP_SCALE);
						if (!GraphicUtil.LinesCross(pTestPoint, testPt45, p1, p4, false, out pCrossingPoint))
						{
							return 0.0f;
						}
						break;
					case DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.DegreeMinus45:
						BBPointF testPtMinus45 = new BBPointF(pTestPoint.X - SELECTABLE_REGION_CLAMP_SCALE,
																					pTestPoint.Y + SELECTABLE_REGION_CLAMP_SCALE);
						if (!GraphicUtil.LinesCross(pTestPoint, testPtMinus45, p1, p4, false, out pCrossingPoint))
						{
							return 0.0f;
						}
						break;
				}
				float distToLine = GraphicUtil.LineLength(pTestPoint, pCrossingPoint);
				if (distToLine < pDistance)
				{// Check if this is the closest line
					BBPointF mid = MidPoint(p1, p4);
					float top = LineLength(p1, mid);
					float bottom = LineLength(pCrossingPoint, mid);
					// A crossing beyond the chord's ends lies more than half the chord from its
					// midpoint and is ignored, so only points on the piece can win.
					if (bottom <= top)
					{
						float width = top * 2;
						bottom = LineLength(p1, pCrossingPoint);
						// t grows linearly with the distance along the chord. Example: a crossing
						// a quarter of the way along a piece covering [0.5, 1] gives 0.5 +
						// 0.25·0.5 = 0.625.
						pValue = ((bottom / width) * (pEndVal - pBeginVal)) + pBeginVal;
						pDistance = distToLine;
					}
				}
			}
			else
			{
				BBPointF p12 = MidPoint(p1, p2);
				BBPointF p23 = MidPoint(p2, p3);
				BBPointF p34 = MidPoint(p3, p4);
				BBPointF p123 = MidPoint(p12, p23);
				BBPointF p234 = MidPoint(p23, p34);
				BBPointF p1234 = MidPoint(p123, p234);

				// Each half of the curve covers half of the current t interval.
				float halfEndVal = (pEndVal - pBeginVal) / 2;
				GraphicUtil.ProcessFindNearestPointOnBezier(p1, p12, p123, p1234, pTestPoint, pSnapAngle, pTolerance, pBeginVal, pBeginVal + halfEndVal, ref pDistance, ref pValue);
				GraphicUtil.ProcessFindNearestPointOnBezier(p1234, p234, p34, p4, pTestPoint, pSnapAngle, pTolerance, pBeginVal + halfEndVal, pEndVal, ref pDistance, ref pValue);
			}

			return 0.0f;
		}

		/// <summary>
		/// Splits the cubic at parameter pT with de Casteljau's construction: three levels of
		/// linear interpolation between neighbouring points. pCurve1 runs from p1 to the split
		/// point and pCurve2 from the split point to p4; together they trace the same curve. With
		/// pT = 0.5 the points match the halves used by ProcessFlattenCurve.
		/// </summary>
		public static void SplitBezier(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, float pT, out BBPointF[] pCurve1, out BBPointF[] pCurve2)
		{
			// Returns the point the fraction pVar of the way from pPoint1 to pPoint2: pPoint1 +
			// pVar·(pPoint2 − pPoint1).
			ParameterizedPointHandler normalizedPoint = delegate(BBPointF pPoint1, BBPointF pPoint2, float pVar)
			{
				float pX = pPoint1.X - pPoint2.X;
				float pY = pPoint1.Y - pPoint2.Y;
				float length = (float)Math.Sqrt(pX * pX + pY * pY);
				if (length == 0)
				{
					return pPoint1;
				}
				float distOut = length * (1 - pVar);
				float localX = pX - (distOut / length) * pX;
				float localY = pY - (distOut / length) * pY;
				return new BBPointF(pPoint1.X - localX, pPoint1.Y - localY);
			};

			// Today we will find the new point using line interpolation.
			// Think of interpolating a line as like expanding it conceptually.
			// We can try with a curve, but that will be less accurate.
			BBPointF pMidHandleHelper1 = normalizedPoint(p1, p2, pT);
			BBPointF pMidHandleHelper2 = normalizedPoint(p2, p3, pT);
			BBPointF pMidHandleHelper3 = normalizedPoint(p3, p4, pT);
			BBPointF pMidHandle1 = normalizedPoint(pMidHandleHelper1, pMidHandleHelper2, pT);
			BBPointF pMidHandle2 = normalizedPoint(pMidHandleHelper2, pMidHandleHelper3, pT);

			BBPointF pMid1 = normalizedPoint(pMidHandle1, pMidHandle2, pT);

			// Control points of the two halves; the new mid-curve point ends the first half and
			// starts the second.
			pCurve1 = new BBPointF[] {p1, pMidHandleHelper1, pMidHandle1, pMid1};
			pCurve2 = new BBPointF[] {pMid1, pMidHandle2, pMidHandleHelper3, p4};
		}

		private delegate BBPointF ParameterizedPointHandler(BBPointF pPoint1, BBPointF pPoint2, float pVar);

		public delegate BBPointF PointFHandler(BBPointF pPoint);

		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
		public static BBPointF GetPointAndTangentOfCurve(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, float pT, out BBPointF pTangent)
		{
			float onemt = 1f - pT;
			float t0 = onemt * onemt * onemt;
			float t1 = pT * pT * pT;
			float t2 = pT * onemt * onemt;
			float t3 = pT * pT * onemt;

			float a0 = t0;
			float a1 = 3 * t2;
			float a2 = 3 * t3;
			float a3 = t1;

			// Derivatives of the weights: (1 − t)³ gives −3(1 − t)², 3t(1 − t)² gives 3((1 − t)² −
			// 2t(1 − t)), 3t²(1 − t) gives 3(2t(1 − t) − t²), and t³ gives 3t².
			float b0 = -3 * onemt * onemt;
			float b1 = 3 * (-2 * pT * onemt + onemt * onemt);
			float b2 = 3 * (-(pT * pT) + 2 * pT * onemt);
			float b3 = 3 * (pT * pT);

			float resultX = (a0 * p1.X) + (a1 * p2.X) + (a2 * p3.X) + (a3 * p4.X);
			float resulty = (a0 * p1.Y) + (a1 * p2.Y) + (a2 * p3.Y) + (a3 * p4.Y);

			float rTX = (b0 * p1.X) + (b1 * p2.X) + (b2 * p3.X) + (b3 * p4.X);
			float rTY = (b0 * p1.Y) + (b1 * p2.Y) + (b2 * p3.Y) + (b3 * p4.Y);

			pTangent = new BBPointF(rTX, rTY);
			return new BBPointF(resultX, resulty);
		}

		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields"),
		SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")]
		[Flags]
		private enum ClipOutCodeEnum
		{
			None = 0,
			Left = 1,
			Right = 2,
			Bottom = 4,
			Top = 8
		}

		/// <summary>
		/// Gives two handle points pNormalLength on either side of a corner, on the line at right
		/// angles to the direction from the corner toward its neighbours' midpoint. A closed shape
		/// wraps around to find missing neighbours; in an open shape the missing side gets the
		/// corner itself. Example: neighbours (-1,0) and (1,0) around (0,1) with length 2 give
		/// pPrev (-2,1) and pNext (2,1).
		/// </summary>
		public static void GetTangentLineFromCorner(List<PolyPointItem> pPoints, int pIndex, bool pIsClosed, float pNormalLength, out BBPointF pPrev, out BBPointF pNext)
		{
			int count = pPoints.Count;
			bool hasNext = false;
			bool hasPrev = false;
			BBPointF prevCorner = BBPointF.Empty;
			BBPointF nextCorner = BBPointF.Empty;
			BBPointF point = pPoints[pIndex].Point;

			// The first and last items take the other end as neighbour only when the shape is
			// closed.
			if (pIndex > 0)
			{
				prevCorner = pPoints[pIndex - 1].Point;
				hasPrev = true;
			}
			else if (pIsClosed)
			{// if we're first try for the last point if the shape is closed
				prevCorner = pPoints[count - 1].Point;
				hasPrev = true;
			}

			if (pIndex < count - 1)
			{
				nextCorner = pPoints[pIndex + 1].Point;
				hasNext = true;
			}
			else if (pIsClosed)
			{// if we're last try for the first point if the shape is closed
				nextCorner = pPoints[0].Point;
				hasNext = true;
			}

			bool flipped = false;

			BBPointF mid;
			if (hasPrev && hasNext)
			{
				// Mid point is direction of drawing
				mid = MidPoint(prevCorner, nextCorner);
				// Determine wether the polygon is clockwise.
				// http://stackoverflow.com/q/1165647
				// This is equivilent so we don't need to normalize
				// https://en.wikipedia.org/wiki/Cross_product#Two_dimensions
				if (((point.X - prevCorner.X) * (nextCorner.Y - point.Y) -
				     (point.Y - prevCorner.Y) * (nextCorner.X - point.X)) > 0)
				{
					flipped = true;
				}
			}
			else if (hasPrev)
			{
				mid = prevCorner;
			}
			else
			{
				mid = nextCorner;
			}

			// When the neighbours' midpoint falls on the corner, as for three evenly spaced
			// collinear points, there is no direction; both handles collapse onto the corner.
			if (GraphicUtil.ComparePoints(point, mid))
			{
				pPrev = point;
				pNext = point;
				return;
			}

			// Figure the normals things
			prevCorner = GetNormalFromLine(point, mid, pNormalLength);
			// pNext is the same distance from the corner as pPrev, on the opposite side.
			nextCorner = GetLineIndent(point, prevCorner, pNormalLength);
			pPrev = hasPrev ? prevCorner : point;
			pNext = hasNext ? nextCorner : point;

			// A positive turn at the corner swaps the handles so pPrev stays on the side of the
			// previous neighbour.
			if (flipped)
			{
				BBPointF swap = pPrev;
				pPrev = pNext;
				pNext = swap;
			}
		}

		/// <summary>
		/// Cohen–Sutherland clipping of segment pA–pB to the rectangle. Each round moves one
		/// outside endpoint onto the boundary it breaks and recomputes its code. The result is true
		/// with the clipped ends, or false once both ends lie outside the same boundary. Example:
		/// rectangle (0,0,10,10), A (-5,5), B (5,5) gives (0,5)-(5,5); a segment already inside
		/// comes back unchanged.
		/// </summary>
		public static bool ClipLine(BBRectangleF pRectangle, BBPointF pA, BBPointF pB, out BBPointF pNewA, out BBPointF pNewB)
		{
			pNewA = BBPointF.Empty;
			pNewB = BBPointF.Empty;

			float left = pRectangle.Left;
			float right = pRectangle.Right;
			float top = pRectangle.Top;
			float bottom = pRectangle.Bottom;
			ClipOutCodeEnum pOutCode0 = GetOutCode(pRectangle, pA);
			ClipOutCodeEnum pOutCode1 = GetOutCode(pRectangle, pB);

			// Modified from Cohen-Sutherland
			while ((pOutCode0 | pOutCode1) != ClipOutCodeEnum.None)
			{
				// If both are out on either side
				if ((pOutCode0 & pOutCode1) != ClipOutCodeEnum.None)
				{
					// Both ends beyond the same boundary: the segment cannot touch the rectangle.
					// This check also keeps the divisions below safe, because an end is moved
					// across a boundary only when the other end is not beyond it, so their y or x
					// values differ.
					return false;
				}

				// Init variables - probably not zero
				float X = 0;
				float Y = 0;

				// Pick one from outside the clip region
				ClipOutCodeEnum pOutCodeOut = (pOutCode0 != ClipOutCodeEnum.None) ? pOutCode0 : pOutCode1;

				// Get new points
				if ((pOutCodeOut & ClipOutCodeEnum.Top) == ClipOutCodeEnum.Top)
				{
					// The Top flag means y is beyond Bottom, so the end is moved onto y = bottom,
					// with x interpolated along the segment.
					X = pA.X + (pB.X - pA.X) * (bottom - pA.Y) / (pB.Y - pA.Y);
					Y = bottom;
				}
				// Bottom - use top instead of bottom becasue y is flipped
				else if ((pOutCodeOut & ClipOutCodeEnum.Bottom) == ClipOutCodeEnum.Bottom)
				{
					X = pA.X + (pB.X - pA.X) * (top - pA.Y) / (pB.Y - pA.Y);
					Y = top;
				}
				// Right
				else if ((pOutCodeOut & ClipOutCodeEnum.Right) == ClipOutCodeEnum.Right)
				{
					Y = pA.Y + (pB.Y - pA.Y) * (right - pA.X) / (pB.X - pA.X);
					X = right;
				}
				else if ((pOutCodeOut & ClipOutCodeEnum.Left) == ClipOutCodeEnum.Left)
				{
					Y = pA.Y + (pB.Y - pA.Y) * (left - pA.X) / (pB.X - pA.X);
					X = left;
				}

				// Which point is out
				if (pOutCodeOut == pOutCode0)
				{
					// Only the end that was moved gets a new code; the other keeps its own.
					pA = new BBPointF(X, Y);
					pOutCode0 = GetOutCode(pRectangle, pA);
				}
				else
				{
					pB = new BBPointF(X, Y);
					pOutCode1 = GetOutCode(pRectangle, pB);
				}
			}

			pNewA = pA;
			pNewB = pB;
			return true;
		}

		/// <summary>
		/// Comparisons are strict, so points on an edge count as inside.
		/// </summary>
		private static ClipOutCodeEnum GetOutCode(BBRectangleF pRect, BBPointF pPoint)
		{
			ClipOutCodeEnum pOutCode = ClipOutCodeEnum.None;
			if (pPoint.Y > pRect.Bottom)
			{
				pOutCode |= ClipOutCodeEnum.Top;
			}
			else if (pPoint.Y < pRect.Top)
			{
				pOutCode |= ClipOutCodeEnum.Bottom;
			}
			if (pPoint.X > pRect.Right)
			{
				pOutCode |= ClipOutCodeEnum.Right;
			}
			else if (pPoint.X < pRect.Left)
			{
				pOutCode |= ClipOutCodeEnum.Left;
			}
			return pOutCode;
		}

		/// <summary>
		/// Accepts exactly four items without control points forming an axis-aligned rectangle in a
		/// fixed traversal. Items 0 and 1 share x, 1 and 2 share y, 2 and 3 share x, and 3 and 0
		/// share y, per BBMath.Compare. Example: (0,0), (0,5), (8,5), (8,0) passes; (0,0), (8,0),
		/// (8,5), (0,5) fails because its first edge is horizontal.
		/// </summary>
		public static bool IsRectangle(List<PolyPointItem> pPoints)
		{
			if (pPoints.Count == 4)
			{
				if (pPoints[0].HasControlPoints || pPoints[1].HasControlPoints ||
					pPoints[2].HasControlPoints || pPoints[3].HasControlPoints)
				{
					return false;
				}
				// Check left x ~= right x
				if (!GraphicUtil.CompareFloat(pPoints[0].Point.X, pPoints[1].Point.X))
				{
					return false;
				}
				// Check top y ~= bottom y
				if (!GraphicUtil.CompareFloat(pPoints[0].Point.Y, pPoints[3].Point.Y))
				{
					return false;
				}
				// Check right y ~= left y
				if (!GraphicUtil.CompareFloat(pPoints[1].Point.Y, pPoints[2].Point.Y))
				{
					return false;
				}
				// Check top x ~= bottom x
				if (!GraphicUtil.CompareFloat(pPoints[2].Point.X, pPoints[3].Point.X))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Four-arc Bézier outline of the ellipse inscribed in pRect as 13 points. It starts at the
		/// top centre (rect Y), then gives control, control and end for each quarter through the
		/// right middle, the bottom centre and the left middle, back to the top centre. Controls
		/// are KAPPA times the half-width or half-height from each point along the box edges.
		/// </summary>
		public static List<BBPointF> ConvertEllipseToBezier(BBRectangleF pRect)
		{
			float halfWidth = pRect.Width / 2;
			float halfHeight = pRect.Height / 2;
			return new List<BBPointF>() {
				new BBPointF(pRect.X + halfWidth, pRect.Y),
				new BBPointF(pRect.X + halfWidth + halfWidth * KAPPA, pRect.Y),
				new BBPointF((pRect.X + pRect.Width), pRect.Y + halfHeight - halfHeight * KAPPA),
				new BBPointF(pRect.X + pRect.Width, pRect.Y + halfHeight),
				new BBPointF(pRect.X + pRect.Width, pRect.Y + halfHeight + halfHeight * KAPPA),
				new BBPointF(pRect.X + halfWidth + halfWidth * KAPPA, (pRect.Y + pRect.Height)),
				new BBPointF(pRect.X + halfWidth, (pRect.Y + pRect.Height)),
				new BBPointF(pRect.X + halfWidth - halfWidth * KAPPA, (pRect.Y + pRect.Height)), 
				new BBPointF(pRect.X, pRect.Y + halfHeight + halfHeight * KAPPA),
				new BBPointF(pRect.X, pRect.Y + halfHeight),
				new BBPointF(pRect.X, pRect.Y + halfHeight - halfHeight * KAPPA),
				new BBPointF(pRect.X + halfWidth - halfWidth * KAPPA, pRect.Y),
				new BBPointF(pRect.X + halfWidth, pRect.Y)
			};
		}

		/// <summary>
		/// The same ellipse as four PolyPointItems at the top, right, bottom and left midpoints.
		/// Each item gets two controls, the first pair on the side toward the previous item and the
		/// second toward the next. A closed flattening or path then draws the full ellipse.
		/// </summary>
		public static List<PolyPointItem> ConvertEllipseToBezierPolyPoints(BBRectangleF pRect)
		{
			float halfWidth = pRect.Width / 2;
			float halfHeight = pRect.Height / 2;
			var result = new List<PolyPointItem>();
			PolyPointItem item = new PolyPointItem(pRect.X + halfWidth, pRect.Y);
			item.SetControlPoints(pRect.X + halfWidth - halfWidth * KAPPA, pRect.Y, pRect.X + halfWidth + halfWidth * KAPPA, pRect.Y);
			result.Add(item);
			item = new PolyPointItem((pRect.X + pRect.Width), pRect.Y + halfHeight);
			item.SetControlPoints(pRect.X + pRect.Width, pRect.Y + halfHeight - halfHeight * KAPPA, pRect.X + pRect.Width, pRect.Y + halfHeight + halfHeight * KAPPA);
			result.Add(item);
			item = new PolyPointItem(pRect.X + halfWidth, (pRect.Y + pRect.Height));
			item.SetControlPoints(pRect.X + halfWidth + halfWidth * KAPPA, (pRect.Y + pRect.Height), pRect.X + halfWidth - halfWidth * KAPPA, (pRect.Y + pRect.Height));
			result.Add(item);
			item = new PolyPointItem(pRect.X, pRect.Y + halfHeight);
			item.SetControlPoints(pRect.X, pRect.Y + halfHeight + halfHeight * KAPPA, pRect.X, pRect.Y + halfHeight - halfHeight * KAPPA);
			result.Add(item);
			return result;
		}

		/// <summary>
		/// Square around the circle through the rectangle's corners: its radius is the
		/// half-diagonal. Example: a 6×8 rectangle gives a radius of 5 and a 10×10 square on the
		/// same centre.
		/// </summary>
		public static BBRectangleF GetBoundingCircle(BBRectangleF pRectangle)
		{
			BBPointF center = FindCenter(pRectangle);
			float dist = GraphicUtil.LineLength(pRectangle.X, pRectangle.Y, center.X, center.Y);
			return new BBRectangleF(center.X - dist, center.Y - dist, dist * 2, dist * 2);
		}

		[SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods")]
		public static BBPointF[] GetBoundingTriangle(BBRectangleF pRectangle, bool pFlipY)
		{
			float width = pRectangle.Width;
			float height = pRectangle.Height;
			double tan60 = Math.Tan(Math.PI / 3);
			double sin60 = Math.Sin(Math.PI / 3);
			float sideLen = (float)(width * tan60 / 2);
			float ahead = height;
			float near = sideLen / 3;
			float total = sideLen + ahead + near;
			float v = (float)(total / sin60);
			float half = width / 2;
			float valf2 = v / 2;
			if (pFlipY)
			{
				BBPointF p1, p2, p3;
				p1 = new BBPointF(pRectangle.X + half, pRectangle.Y + pRectangle.Height + sideLen);
				float secondY = p1.Y - total;
				p2 = new BBPointF(pRectangle.X + half - valf2, secondY);
				p3 = new BBPointF(pRectangle.X + half + valf2, secondY);
				return new BBPointF[] { p1, p2, p3 };
			}
			else
			{
				BBPointF p1, p2, p3;
				p1 = new BBPointF(pRectangle.X + half, pRectangle.Y - sideLen);
				float secondY = p1.Y + total;
				p2 = new BBPointF(pRectangle.X + half - valf2, secondY);
				p3 = new BBPointF(pRectangle.X + half + valf2, secondY);
				return new BBPointF[] { p1, p2, p3 };
			}
		}

		/// <summary>
		/// Regular hexagon centred on the rectangle, with vertices at 0°, 60°, 120°, 180°, 240° and
		/// 300° in that order, whatever the variable names say. The circumradius starts as
		/// (height/2)/tan 60° + width/2; if that exceeds the width, height/√3 is used instead.
		/// Example: a 10×4 rectangle gives radius 2/1.732 + 5 ≈ 6.155.
		/// </summary>
		public static BBPointF[] GetBoundingHexagon(BBRectangleF pRectangle)
		{
			float height = pRectangle.Height / 2;
			float tan60 = height / (float)Math.Tan(Math.PI / 3) + pRectangle.Width / 2;
			if (tan60 > pRectangle.Width)
			{
				tan60 = (2 * height) / (float)Math.Sqrt(3);
			}
			BBPointF at0 = FindCenter(pRectangle);
			BBPointF at30 = new BBPointF(at0.X + tan60, at0.Y);
			BBPointF at210 = new BBPointF(
				at0.X + (tan60 * (float)Math.Cos(Math.PI / 3)),
				at0.Y + (tan60 * (float)Math.Sin(Math.PI / 3)));
			BBPointF at150 = new BBPointF(
				at0.X + (tan60 * (float)Math.Cos(2 * Math.PI / 3)),
				at0.Y + (tan60 * (float)Math.Sin(2 * Math.PI / 3)));
			BBPointF at30_2 = new BBPointF(at0.X - tan60, at0.Y);
			BBPointF at390 = new BBPointF(
				at0.X + (tan60 * (float)Math.Cos(4 * Math.PI / 3)),
				at0.Y + (tan60 * (float)Math.Sin(4 * Math.PI / 3)));
			BBPointF at330 = new BBPointF(
				at0.X + (tan60 * (float)Math.Cos(5 * Math.PI / 3)),
				at0.Y + (tan60 * (float)Math.Sin(5 * Math.PI / 3)));
			return new BBPointF[] { 
				at30, at210, at150, at30_2, at390, at330 };
		}

		/// <summary>
		/// Builds a drawable path from the items with the same curve-or-line rule as FlattenCurve,
		/// passing every point through pPointProcessor. One item or none gives an empty path. The
		/// figure is not closed here.
		/// </summary>
		public static PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath CreateCurvedPath(List<PolyPointItem> pPoints, HandlerPointFRetPointF pPointProcessor, APDFGraphics pGraphics)
		{
			PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
			if (pPoints.Count > 1)
			{
				PolyPointItem p = pPoints[0];
				for (int i = 1; i < pPoints.Count; i++)
				{
					PolyPointItem q = pPoints[i];
					if (p.HasControlPointNext && q.HasControlPointPrev)
					{
						path.AddBezier(pPointProcessor(p.Point), pPointProcessor(p.ControlPointNext), pPointProcessor(q.ControlPointPrev), pPointProcessor(q.Point));
					}
					else if (!p.HasControlPointNext && q.HasControlPointPrev)
					{
						path.AddBezier(pPointProcessor(p.Point), pPointProcessor(p.Point), pPointProcessor(q.ControlPointPrev), pPointProcessor(q.Point));
					}
					else if (p.HasControlPointNext && !q.HasControlPointPrev)
					{
						path.AddBezier(pPointProcessor(p.Point), pPointProcessor(p.ControlPointNext), pPointProcessor(q.Point), pPointProcessor(q.Point));
					}
					else
					{
						path.AddLine(pPointProcessor(p.Point), pPointProcessor(q.Point));
					}
					p = q;
				}
				// The closing segment back to the first item is added only when one of its ends
				// has a control point; with no controls on either end, no closing line is added.
				PolyPointItem r = pPoints[0];
				if (r.HasControlPointPrev)
				{
					if (p.HasControlPointNext)
					{
						path.AddBezier(pPointProcessor(p.Point), pPointProcessor(p.ControlPointNext), pPointProcessor(r.ControlPointPrev), pPointProcessor(r.Point));
					}
					else
					{
						path.AddBezier(pPointProcessor(p.Point), pPointProcessor(p.Point), pPointProcessor(r.ControlPointPrev), pPointProcessor(r.Point));
					}
				}
				else if (p.HasControlPointNext)
				{
					path.AddBezier(pPointProcessor(p.Point), pPointProcessor(p.ControlPointNext), pPointProcessor(r.Point), pPointProcessor(r.Point));
				}
			}
			return path;
		}

		/// <summary>
		/// Slope of p1→p2. A vertical line returns float.MaxValue as a sentinel rather than
		/// dividing by zero.
		/// </summary>
		internal static float LineSlope(BBPointF p1, BBPointF p2)
		{
			float x = p2.X - p1.X;
			if ((x) == 0)
			{
				return float.MaxValue;
			}

			return (p2.Y - p1.Y) / x;
		}
	}
}
