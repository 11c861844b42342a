/*
 * Builds hit testers by wrapping GDI+ regions made from rectangles, polygons, ellipses, arc wedges
 * and quad lists, with empty and infinite regions at the extremes. Shapes are traced into a
 * GraphicsPath, moved by the given matrix where one is passed, and turned into a Region. Arc and
 * quad testers combine several paths by XOR or union.
 */
using System.Collections.Generic;
using System.Windows;
using System.Drawing.Drawing2D;

using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Util;
using System.Drawing;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.PDF.Dependencies
{
	public class WinHitTestFactory : IHitTestFactory
	{
		public IHitTester CreateEmpty()
		{
			var r = new Region();
			r.MakeEmpty();
			return new WinHitTester(r);
		}

		public IHitTester CreateInfinite()
		{
			var r = new Region();
			r.MakeInfinite();
			return new WinHitTester(r);
		}

		public IHitTester CreateRectangleHitTester(BBRectangleF pRectangle)
		{
			return new WinHitTester(new Region(pRectangle.ToGDI()));
		}

		public IHitTester CreatePointsHitTester(IList<BBPointF> pCorners)
		{
			using (var path = new GraphicsPath())
			{
				// Consecutive corners are joined by lines, and CloseFigure joins the last corner
				// back to the first; fewer than two corners add no lines.
				for (int i = 0; i < pCorners.Count - 1; i++)
				{
					BBPointF p1 = pCorners[i];
					BBPointF p2 = pCorners[i + 1];
					path.AddLine(p1.X, p1.Y, p2.X, p2.Y);
				}

				path.CloseFigure();

				return new WinHitTester(new Region(path));
			}
		}
		public IHitTester CreateEllipseHitTester(BBRectangleF pRectangle, BBMatrix pTransform)
		{
			using (var gp = new GraphicsPath())
			{
				gp.AddEllipse(pRectangle.ToGDI());
				gp.Transform(pTransform.ToGDI());
				return new WinHitTester(new Region(gp));
			}
		}

		public IHitTester CreateEllipseWithHoleHitTester(BBRectangleF pOuterEllipse, BBRectangleF pInnerEllipse, BBMatrix pTransform)
		{
			// This delegates to a static method of a same-named class in another namespace, not to
			// this class.
			return DradeZa.Dependencies.WinHitTestFactory.CreateEllipseWithHoleHitTester(pOuterEllipse, pInnerEllipse, pTransform);
		}

		public IHitTester CreateArcHitTester(BBPointF pCenter, float pA, float pB, float pBorderA, float pBorderB, float pAngle1, float pAngle2,
			bool pIsEmpty, BBMatrix pMatrix)
		{
			Region r = null;
			using (GraphicsPath gp = new GraphicsPath())
			{
				var arc = new ArcBuilder(pCenter, pA + pBorderA, pB + pBorderB, pAngle1, pAngle2);
				BBPointF startPoint = BBPointF.Empty;
				// The first callback gives the arc's start point; each curve callback appends a
				// Bezier from the current start and moves the start to its end, so the pieces join
				// end to end.
				arc.BuildPath((p1) =>
				{
					startPoint = Transform(p1, pMatrix);
				}, (p2, p3, p4) =>
				{
					BBPointF T2 = Transform(p2, pMatrix);
					BBPointF T3 = Transform(p3, pMatrix);
					BBPointF T4 = Transform(p4, pMatrix);
					gp.AddBezier(startPoint.X, startPoint.Y, T2.X, T2.Y, T3.X, T3.Y, T4.X, T4.Y);
					startPoint = T4;
				});

				var center = Transform(pCenter, pMatrix);
				// Closing back through the center turns the arc into a pie wedge.
				gp.AddLine(startPoint.X, startPoint.Y, center.X, center.Y);

				gp.CloseFigure();

				r = new Region(gp);
			}

			// For a hollow arc, a second wedge with radii shrunk by the borders is XORed in, which
			// cuts the inner wedge out of the outer one and leaves a band around the arc.
			if (pIsEmpty)
			{
				using (GraphicsPath gp = new GraphicsPath())
				{
					var arc = new ArcBuilder(pCenter, pA - pBorderA, pB - pBorderB, pAngle1, pAngle2);
					BBPointF startPoint = BBPointF.Empty;
					arc.BuildPath((p1) =>
					{
						startPoint = Transform(p1, pMatrix);
					}, (p2, p3, p4) =>
					{
						BBPointF T2 = Transform(p2, pMatrix);
						BBPointF T3 = Transform(p3, pMatrix);
						BBPointF T4 = Transform(p4, pMatrix);
						gp.AddBezier(startPoint.X, startPoint.Y, T2.X, T2.Y, T3.X, T3.Y, T4.X, T4.Y);
						startPoint = T4;
					});

					var center = Transform(pCenter, pMatrix);
					gp.AddLine(startPoint.X, startPoint.Y, center.X, center.Y);

					gp.CloseFigure();
					r.Xor(gp);
				}
			}

			return new WinHitTester(r);
		}

		BBPointF Transform(BBPointF b, BBMatrix c)
		{
			// A null matrix leaves the point unchanged.
			if (c == null)
				return b;
			var pts = new[] { b };
			c.TransformPoints(pts);
			return pts[0];
		}

		public IHitTester CreateQuadPointsHitTester(List<BBPointF[]> pQuadPoints, bool pReorderPoints)
		{
			var result = new Region();
			result.MakeEmpty();
			foreach (var qpoints in pQuadPoints)
				using (var path = new GraphicsPath())
				{
					// The reordering visits corners 0, 1, 3, 2, which traces the quad's outline
					// when points 2 and 3 come in the opposite order around it.
					if (pReorderPoints)
						path.AddLines(new[] { qpoints[0].ToGDI(), qpoints[1].ToGDI(), qpoints[3].ToGDI(), qpoints[2].ToGDI() });
					else
						path.AddLines(qpoints.ToGDI());

					// Starting from an empty region, each quad is unioned in, so a point inside
					// any of them hits.
					result.Union(path);
				}

			return new WinHitTester(result);
		}
	}
}
