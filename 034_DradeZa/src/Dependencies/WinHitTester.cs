using Mirilix;
namespace DradeZa.Dependencies {
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using DradeZa.PDFGraphicsWin.GDI;
	using DradeZa.Util.Clipping;

	using PDFCore = DradeZa.PDFTypes;
	using DradeZa.Util;
	using DradeZa.Fonts.TextData.TextCommand;
	using Mirilix.Core.Graphics;

	/// <summary>
	/// A hittester for Windows
	/// </summary>
	public class WinHitTester : IHitTester, IDisposable {
		/// <summary>
		/// Create a hittester
		/// </summary>
		/// <param name="pRegionCluster">Inner region cluster for this Hit tester to act upon</param>
		public WinHitTester(RegionCluster pRegionCluster) {
			// The cluster is held by reference, not copied, so disposing this tester disposes the
			// caller's cluster too.
			RegionCluster = pRegionCluster;
			Disposed = false;
		}

		/// <summary>
		/// Create a hittester
		/// </summary>
		/// <param name="pRegion">Region to create this instance from.</param>
		public WinHitTester(Region pRegion) {
			// The region's shape is unioned into a fresh cluster, so the caller keeps ownership of
			// pRegion and must dispose it separately.
			RegionCluster = new RegionCluster();
			RegionCluster.Union(pRegion);

			Disposed = false;
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~WinHitTester() {
			// The finalizer reuses Dispose, so the cluster is released even when callers forget to
			// dispose; the Disposed flag stops a second release.
			if (!Disposed) {
				Dispose();
			}
		}

		/// <summary>
		/// Dispose of this IHitTester
		/// </summary>
		public void Dispose() {
			if (Disposed) {
				return;
			}

			// The flag is set only after the cluster is disposed, so an exception here leaves the
			// tester marked live.
			RegionCluster.Dispose();

			Disposed = true;
		}

		/// <summary>
		/// WinRegion RegionCluster
		/// </summary>
		public RegionCluster RegionCluster { get; private set; }

		/// <summary>
		/// True is this class is disposed
		/// </summary>
		public bool Disposed { get; private set; }

		/// <summary>
		/// Do the point hit test
		/// </summary>
		/// <param name="pPoint">Point to test</param>
		/// <returns>True if in cluster; false otherwise</returns>
		public bool HitTest(BBPointF pPoint) {
			return RegionCluster.IsVisible(pPoint.X, pPoint.Y);
		}

		/// <summary>
		/// Do a rectangle hit test
		/// </summary>
		/// <param name="pRectangle">Rectangle to test</param>
		/// <returns>True if intersects the region clsuter; false otherwise</returns>
		public bool HitTest(BBRectangleF pRectangle) {
			// This is true when any part of the rectangle overlaps the cluster, not only when it
			// lies wholly inside.
			return RegionCluster.IsVisible(pRectangle.ToGDI());

		}

		/// <summary>
		/// Do a union operation with the target hit tester
		/// </summary>
		/// <param name="pHitTester">Target hitter; must be a WintHitTester</param>
		public void Union(IHitTester pHitTester) {
			// Only another WinHitTester has a RegionCluster to merge, so other IHitTester kinds
			// are rejected.
			WinHitTester oWinHitTester = pHitTester as WinHitTester;
			if (oWinHitTester == null) {
				throw new ArgumentException();
			}
			// The other tester's cluster is unioned in but stays owned and disposable by that
			// tester.
			RegionCluster.Union(oWinHitTester.RegionCluster);
		}

		/// <summary>
		/// Do a union operation with the target rectangle
		/// </summary>
		/// <param name="pRectangle">Target rectangle</param>
		public void UnionRectangle(BBRectangleF pRectangle) {
			RegionCluster.Union(pRectangle.ToGDI());
		}

		/// <summary>
		/// Do a union operation with the specified ellipses
		/// </summary>
		/// <param name="pCenters">The centers of the ellipses to be auto-radiused</param>
		/// <param name="pRadius">The radius of the ellipses to </param>
		public void UnionEllipses(BBPointF[] pCenters, float pRadius) {
			// Each ellipse has width and height 2 × pRadius around its center; radius 3 at (10,10)
			// gives the box (7,7,6,6). An empty center array unions an empty path and leaves the
			// cluster unchanged.
			using (var oGP = new GraphicsPath()) {
				foreach (var item in pCenters) {
					oGP.AddEllipse(item.X - pRadius, item.Y - pRadius, (pRadius * 2), (pRadius * 2));
				}

				RegionCluster.Union(oGP);
			}
		}

		/// <summary>
		/// Do a union operation with the target text command
		/// </summary>
		/// <param name="pTextCommand">Target text command</param>
		public void UnionTextCommand(APDFTextCommand pTextCommand) {
			// The text command decides its own shape and calls back into this tester to add it.
			pTextCommand.Union(this);
		}

		/// <summary>
		/// Do a union operation for a line
		/// </summary>
		/// <param name="p1">Start point of the line</param>
		/// <param name="p2">End point of the line</param>
		/// <param name="pBorderWidth">The border width of the line</param>
		/// <param name="pScale">The view scale of the screen</param>
		public void UnionLine(BBPointF p1, BBPointF p2, float pBorderWidth, float pScale) {
			// The temporary region is disposed after the union, so the cluster must not hold onto
			// it.
			using (Region oPath = WinGraphicUtil.GetSelectableRegionFromLine(p1, p2, pBorderWidth, pScale)) {
				RegionCluster.Union(oPath);
			}
		}

		/// <summary>
		/// Do a union operation for a line
		/// </summary>
		/// <param name="p1">Start point of the line</param>
		/// <param name="p2">End point of the line</param>
		/// <param name="pBorderAWidth">The first border width of the line</param>
		/// <param name="pBorderBWidth">The second border width of the line</param>
		/// <param name="pScale">The view scale of the screen</param>
		public void UnionLine(BBPointF p1, BBPointF p2, float pBorderAWidth, float pBorderBWidth, float pScale) {
			using (Region oPath = WinGraphicUtil.GetSelectableRegionFromLine(p1, p2, pBorderAWidth, pBorderBWidth, pScale)) {
				RegionCluster.Union(oPath);
			}
		}

		/// <summary>
		/// Creates a Region using an array of points
		/// </summary>
		/// <param name="pPoints">The points of the Region</param>
		public void UnionPointArray(BBPointF[] pPoints) {
			using (var gp = new GraphicsPath()) {
				// Consecutive points are joined in order; fewer than two points add no lines, and
				// CloseFigure then joins the last point back to the first.
				for (var i = 0; i < pPoints.Length - 1; i++) {
					var p1 = pPoints[i];
					var p2 = pPoints[i + 1];
					gp.AddLine(p1.X, p1.Y, p2.X, p2.Y);
				}
				gp.CloseFigure();
				RegionCluster.Union(gp);
			}
		}

		/// <summary>
		/// Do a union operation for the given polygon
		/// </summary>
		/// <param name="pPolygonClip">The polygon to union with</param>
		/// <param name="pMatrix">The matrix to manipulate the points by before performing the union</param>
		public void UnionPolygon(Polygon pPolygonClip, BBMatrix pMatrix) {
			using (var pg = new PDFGraphicsPathGDI(pPolygonClip.ToPDFPath()))
			using (var m = pMatrix.ToGDI()) {
				var gp = pg.GraphicsPath;
				// The matrix moves the path before it joins the cluster, so the polygon is given in
				// untransformed coordinates.
				gp.Transform(m);
				RegionCluster.Union(gp);
			}
		}

		/// <summary>
		/// Do a xor operation with the given rectangle
		/// </summary>
		/// <param name="pRectangle">The rectangle for which to xor on the hit tester</param>
		public void Xor(BBRectangleF pRectangle) {
			// Xor removes areas already covered and adds areas not yet covered, so xoring the same
			// rectangle twice restores the earlier shape.
			RegionCluster.Xor(pRectangle.ToGDI());
		}

		/// <summary>
		/// Transform this region based on the incoming Matrix
		/// </summary>
		/// <param name="pMatrix"></param>
		public void Transform(BBMatrix pMatrix) {
			RegionCluster.Transform(pMatrix.ToGDI());
		}
	}
}
