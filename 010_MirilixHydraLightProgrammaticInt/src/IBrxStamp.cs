/*
 * A drawable stamp built from vector shapes, images and text, with size, opacity, blend, rotation
 * and mask-colour settings, which SaveToFile writes to a file. Instances come from GetNewBrxStamp
 * on a task or controller. The task version returns null while it has no server connection, so
 * callers must check for null.
 */
using System;
using System.Drawing;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	public interface IBrxStamp
	{
		void SaveToFile(string pFileName);
		Size Size { get; set; }
		string Name { get; set; }
		string Author { get; set; }
		int Opacity { get; set; }
		int BlendMode { get; set; }
		double Rotation {get; set; }
		bool UseMaskColor { get; set; }
		Color MaskColor { get; set; }

		/// <summary>
		/// Each shape has overloads that add arguments at the end. The line-cap form extends the
		/// plain one, and closed shapes first add a fill colour, then a gradient given by two
		/// points and two colours.
		/// </summary>
		void AddCurve(PointF pPoint1, PointF pPoint2, PointF pControl1, PointF pControl2, int pLineWidth, Color pStrokeColor);
		void AddCurve(PointF pPoint1, PointF pPoint2, PointF pControl1, PointF pControl2, int pLineWidth, Color pStrokeColor, int pLineCap);
		void AddLine(PointF pPoint1, PointF pPoint2, int pLineWidth, Color pStrokeColor);
		void AddLine(PointF pPoint1, PointF pPoint2, int pLineWidth, Color pStrokeColor, int pLineCap);
		void AddEllipse(RectangleF pRectangle, int pLineWidth, Color pStrokeColor);
		void AddEllipse(RectangleF pRectangle, int pLineWidth, Color pStrokeColor, Color pFillColor);
		void AddEllipse(RectangleF pRectangle, int pLineWidth, Color pStrokeColor, Color pFillColor, PointF pGradientPoint1, PointF pGradientPoint2, Color pGradientColor1, Color pGradientColor2);
		void AddRectangle(RectangleF pRectangle, int pLineWidth, Color pStrokeColor);
		void AddRectangle(RectangleF pRectangle, int pLineWidth, Color pStrokeColor, Color pFillColor);
		void AddRectangle(RectangleF pRectangle, int pLineWidth, Color pStrokeColor, Color pFillColor, PointF pGradientPoint1, PointF pGradientPoint2, Color pGradientColor1, Color pGradientColor2);
		/// <summary>
		/// pLineJoin sets how segments meet. Only polylines also take pLineCap.
		/// </summary>
		void AddPolygon(PointF[] pPoints, int pLineWidth, int pLineJoin, Color pStrokeColor);
		void AddPolygon(PointF[] pPoints, int pLineWidth, int pLineJoin, Color pStrokeColor, Color pFillColor);
		void AddPolygon(PointF[] pPoints, int pLineWidth, int pLineJoin, Color pStrokeColor, Color pFillColor, PointF pGradientPoint1, PointF pGradientPoint2, Color pGradientColor1, Color pGradientColor2);
		void AddPolyline(PointF[] pPoints, int pLineWidth, int pLineCap, int pLineJoin, Color pStrokeColor);

		void AddImage(PointF pPoint, String pImagePath, Size pSize);
		
		void AddText(PointF pLocation, String pFontName, double pFontSize, String pText, Color pColor);
	}
}
