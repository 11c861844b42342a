using Mirilix;
namespace DradeZa.Dependencies {
	using System.Collections.Generic;
	using System.Drawing.Drawing2D;
	using System.Drawing;

	using DradeZa.PDFGraphicsWin.GDI;
	using DradeZa.Util.Clipping;
	using DradeZa.Util;
	using Mirilix.Core.Graphics;

	/// <summary>
	/// Factory class for creating the WinHitTester 
	/// </summary>
	public static class WinHitTestFactory {
		/// <summary>
		/// Create an empty WinHitTester
		/// </summary>
		/// <returns>An empty hit tester</returns>
		public static IHitTester CreateEmpty() {
			// Cleared explicitly so the tester starts with no area and hit tests return false
			// until shapes are unioned in.
			RegionCluster oRegionCluster = new RegionCluster();
			oRegionCluster.MakeEmpty();
			return new WinHitTester(oRegionCluster);
		}

		/// <summary>
		/// Create an infinite WinHitTester
		/// </summary>
		/// <returns></returns>
		public static IHitTester CreateInfinite() {
			// An infinite region makes every point and rectangle test true.
			RegionCluster oRegionCluster = new RegionCluster();
			oRegionCluster.MakeInfinite();
			return new WinHitTester(oRegionCluster);
		}

		/// <summary>
		/// Create a rectangular hit tester
		/// </summary>
		/// <param name="pRectangle">Rectangle to base this off of</param>
		/// <returns>A rectangular hit tester based off the given rectangle</returns>
		public static IHitTester CreateRectangleHitTester(BBRectangleF pRectangle) {
			return new WinHitTester(new RegionCluster(pRectangle.ToGDI()));
		}

		/// <summary>
		/// Create a WinHitTester using a polygon
		/// </summary>
		/// <param name="pCorners">The arrray of points making up the hit tester polygon</param>
		/// <returns>The created hit tester</returns>
		public static IHitTester CreatePointsHitTester(IList<BBPointF> pCorners) {
			var gp = new GraphicsPath();
			// A list of fewer than two corners adds no lines and gives a tester that hits nothing.
			for (var i = 0; i < pCorners.Count - 1; i++) {
				var p1 = pCorners[i];
				var p2 = pCorners[i + 1];
				gp.AddLine(p1.X, p1.Y, p2.X, p2.Y);
			}
			gp.CloseFigure();

			return new WinHitTester(new RegionCluster(gp));
		}

		/// <summary>
		/// Create an ellipse hit tester
		/// </summary>
		/// <param name="pRectangle">Rectangle that defines the bounds of the ellipse</param>
		/// <param name="pTransform">Transform matrix to manipulate the ellipse with</param>
		/// <returns>An elliptical hit tester based on the rectangle an matrix</returns>
		public static IHitTester CreateEllipseHitTester(BBRectangleF pRectangle, BBMatrix pTransform) {
			var gp = new GraphicsPath();
			gp.AddEllipse(pRectangle.ToGDI());
			// The ellipse is built axis-aligned in the rectangle and then transformed, so
			// rotations and skews apply to the whole shape.
			gp.Transform(pTransform.ToGDI());
			
			return new WinHitTester(new RegionCluster(gp));
		}

		/// <summary>
		/// Creates a hit tester for a ring (donut shape)
		/// </summary>
		/// <param name="pOuterEllipse">The rectangle of the outer ring of the ellipse</param>
		/// <param name="pInnerEllipse">The rectangle of the inner ring of the ellipse</param>
		/// <param name="pTransform">The transform for this ellipse</param>
		/// <returns>An elliptical hit tester based on the inner ellipse, outer ellipse, and the matrix</returns>
		public static IHitTester CreateEllipseWithHoleHitTester(BBRectangleF pOuterEllipse, BBRectangleF pInnerEllipse,
			BBMatrix pTransform) {
			// The cast holds because CreateEllipseHitTester always returns a WinHitTester.
			WinHitTester oHitTester = CreateEllipseHitTester(pOuterEllipse, pTransform) as WinHitTester;

			GraphicsPath gp = new GraphicsPath();
			gp.AddEllipse(pInnerEllipse.ToGDI());
			gp.Transform(pTransform.ToGDI());
			// Xor cuts the inner ellipse out of the outer one, leaving the ring, when the inner
			// lies inside the outer; any part of the inner outside the outer is added instead.
			oHitTester.RegionCluster.Xor(gp);

			return oHitTester;
		}

		/// <summary>
		/// Create an arc hit tester given the parameters
		/// </summary>
		/// <param name="pCenter">The center of the arc</param>
		/// <param name="pA">The width of the arc.</param>
		/// <param name="pB">The height of the arc</param>
		/// <param name="pBorderA">The border thickness of the arc A</param>
		/// <param name="pBorderB">The border thickness of the arc B</param>
		/// <param name="pAngle1">The first angle of the arc</param>
		/// <param name="pAngle2">The last angle of the arc</param>
		/// <param name="pIsEmpty">True if no fill exists for the arc; False if fill exists</param>
		/// <param name="pMatrix">Transform matrix</param>
		/// <returns>An arc hit tester based on the parameters listed.</returns>
		public static IHitTester CreateArcHitTester(BBPointF pCenter, float pA, float pB,
			float pBorderA, float pBorderB, float pAngle1, float pAngle2, bool pIsEmpty, BBMatrix pMatrix) {
			RegionCluster cluster = null;
			{
				using (GraphicsPath gp = new GraphicsPath()) {
					// The outer arc is widened by the border thicknesses so hits on the stroke's
					// outer half still count.
					ArcBuilder curves = new ArcBuilder(pCenter, pA + pBorderA, pB + pBorderB, pAngle1, pAngle2);

					BBPointF last = BBPointF.Empty;
					curves.BuildPath(p1 => {
										// The move-to callback only records the start point; each
										// Bezier callback then draws from the last end point.
										last = TransformPoint(p1, pMatrix);						
									},
									(p2, p3, p4) => {
										var p2Local = TransformPoint(p2, pMatrix);
										var p3Local = TransformPoint(p3, pMatrix);
										var p4Local = TransformPoint(p4, pMatrix);
										gp.AddBezier(last.X, last.Y,
													p2Local.X, p2Local.Y,
													p3Local.X, p3Local.Y,
													p4Local.X, p4Local.Y);
										last = p4Local;
									});

					BBPointF c1 = TransformPoint(pCenter, pMatrix);
					// Joining the arc end back to the center closes a pie-shaped wedge.
					gp.AddLine(last.X, last.Y, c1.X, c1.Y);
					gp.CloseFigure();

					cluster = new RegionCluster(gp);
				}
			}

			// With no fill, the inner wedge shrunk by the borders is xored out, leaving only the
			// border band around the arc.
			if (pIsEmpty) {
				using (GraphicsPath gp = new GraphicsPath()) {
					ArcBuilder curves = new ArcBuilder(pCenter, pA - pBorderA, pB - pBorderB, pAngle1, pAngle2);

					BBPointF last = BBPointF.Empty;
					curves.BuildPath(p1 => {
										last = TransformPoint(p1, pMatrix);						
									},
									(p2, p3, p4) => {
										var p2Local = TransformPoint(p2, pMatrix);
										var p3Local = TransformPoint(p3, pMatrix);
										var p4Local = TransformPoint(p4, pMatrix);
										gp.AddBezier(last.X, last.Y,
													p2Local.X, p2Local.Y,
													p3Local.X, p3Local.Y,
													p4Local.X, p4Local.Y);
										last = p4Local;
									});

					BBPointF c2 = TransformPoint(pCenter, pMatrix);
					gp.AddLine(last.X, last.Y, c2.X, c2.Y);
					gp.CloseFigure();

					cluster.Xor(gp);
				}
			}
			return new WinHitTester(cluster);
		}

		static private BBPointF TransformPoint(BBPointF pPoint, BBMatrix pMatrix) {
			// A null matrix leaves points unchanged.
			if (pMatrix == null)
				return pPoint;

			// The point goes through a one-element array because the matrix transforms points in
			// place.
			var arr = new BBPointF[] { pPoint };
			pMatrix.TransformPoints(arr);
			return arr[0];
		}

		/// <summary>
		/// Create a hit tester for given quad points
		/// </summary>
		/// <param name="pQuadPoints">The quad point array</param>
		/// <param name="pReorderPoints">True if the points need to be reordered due to text ordering</param>
		/// <returns>A hit tester for Quad Points</returns>
		public static IHitTester CreateQuadPointsHitTester(List<BBPointF[]> pQuadPoints, bool pReorderPoints) {
			RegionCluster regionCluster = new RegionCluster();
			regionCluster.MakeEmpty();

			foreach (var quadRect in pQuadPoints) {
				using (GraphicsPath path = new GraphicsPath()) {
					// Reordering visits corners 0, 1, 3, 2 so each quad is traced round its edge
					// instead of crossing itself; quad points for text list their corners in the
					// order 0, 1, 2, 3.
					if (pReorderPoints) {
						path.AddLines(new PointF[]
							{
								quadRect[0].ToGDI(),
								quadRect[1].ToGDI(),
								quadRect[3].ToGDI(),
								quadRect[2].ToGDI()
							});
					} else {
						path.AddLines(quadRect.ToGDI());
					}
					// Each quad is unioned separately, so overlapping quads merge into one area.
					regionCluster.Union(path);
				}
			}
			return new WinHitTester(regionCluster);
		}
	}
}
