/*
 * A disposable hit-test region: the Union members add points, lines, ellipses, text commands,
 * polygons or another tester, Xor combines a rectangle, Transform applies a matrix, and the
 * HitTest overloads check a point or a rectangle against it.
 */
using System;
using DradeZa.Util.Clipping;
using DradeZa.Fonts.TextData.TextCommand;
using Mirilix.Core.Graphics;

namespace DradeZa.Dependencies
{
	public interface IHitTester : IDisposable
	{
		bool HitTest(Mirilix.Core.Graphics.BBPointF pPoint);
		bool HitTest(Mirilix.Core.Graphics.BBRectangleF pRectangle);

		void Union(DradeZa.Dependencies.IHitTester pHitTester);
		void UnionRectangle(Mirilix.Core.Graphics.BBRectangleF pRectangle);
		void UnionEllipses(Mirilix.Core.Graphics.BBPointF[] pCenters, float pRadius);
		void UnionTextCommand(APDFTextCommand pTextCommand);
		void UnionLine(Mirilix.Core.Graphics.BBPointF p1, Mirilix.Core.Graphics.BBPointF p2, float pBorderWidth, float pScale);
		/// <summary>
		/// This overload takes two separate border widths plus a scale, where the other UnionLine
		/// takes one width.
		/// </summary>
		void UnionLine(Mirilix.Core.Graphics.BBPointF p1, Mirilix.Core.Graphics.BBPointF p2, float pBorderAWidth, float pBorderBWidth, float pScale);
		void UnionPointArray(Mirilix.Core.Graphics.BBPointF[] pPoints);
		void UnionPolygon(DradeZa.Util.Clipping.Polygon pPolygonClip, Mirilix.Core.Graphics.BBMatrix pMatrix);

		void Xor(Mirilix.Core.Graphics.BBRectangleF pRectangle);

		void Transform(Mirilix.Core.Graphics.BBMatrix pMatrix);
	}
}
