/*
 * Builds a stamp drawing by wrapping one TSAnnotation whose bounds start at the origin and take
 * the size given to the constructor. The properties forward straight to that annotation. Each Add
 * method turns plain drawing arguments into a TS shape object, builds it with the annotation's
 * NextAvailableIndex, and passes it to AddObject. The shorter public overloads fill in defaults
 * and delegate to a private worker for each shape, which applies fill and gradient according to
 * boolean flags. Because the class derives from MarshalByRefObject, callers in another application
 * domain work on this instance through a proxy rather than a copy.
 */
using System;
using System.Drawing;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
    internal class BrxStamp : MarshalByRefObject, IBrxStamp
    {
        /// <summary>
        /// The only state of the stamp: every property and Add method reads or changes this one
        /// annotation, and SaveToFile writes it out.
        /// </summary>
        private Mirilix.Utilities.Stamp.TSAnnotation m_oTSAnnotation;
        public BrxStamp(float pWidth, float pHeight)
        {
            // The rectangle is anchored at (0,0), so a call with 200 and 80 gives bounds from
            // (0,0) to (200,80).
            m_oTSAnnotation = new Mirilix.Utilities.Stamp.TSAnnotation(new RectangleF(0, 0, pWidth, pHeight));
        }

        public void SaveToFile(string pFileName)
        {
            m_oTSAnnotation.SaveToFile(pFileName);
        }

        public Size Size
        {
            get { return m_oTSAnnotation.Size; }
            set { m_oTSAnnotation.Size = value; }
        }

        public string Name
        {
            get { return m_oTSAnnotation.Name; }
            set { m_oTSAnnotation.Name = value; }
        }

        public string Author
        {
            get { return m_oTSAnnotation.Author; }
            set { m_oTSAnnotation.Author = value; }
        }

        public int Opacity
        {
            get { return m_oTSAnnotation.Opacity; }
            set { m_oTSAnnotation.Opacity = value; }
        }

        public int BlendMode
        {
            get { return m_oTSAnnotation.BlendMode; }
            set { m_oTSAnnotation.BlendMode = value; }
        }

        public double Rotation
        {
            get { return m_oTSAnnotation.Rotation; }
            set { m_oTSAnnotation.Rotation = value; }
        }

        public bool UseMaskColor
        {
            get { return m_oTSAnnotation.TransparentColorSet; }
            set { m_oTSAnnotation.TransparentColorSet = value; }
        }

        /// <summary>
        /// Only the red, green and blue channels are kept. Color.FromArgb with three values
        /// rebuilds the colour with alpha 255, so setting a half-transparent (128,10,20,30) reads
        /// back as (255,10,20,30).
        /// </summary>
        public Color MaskColor
        {
            get { return Color.FromArgb(m_oTSAnnotation.TransparentColorR, m_oTSAnnotation.TransparentColorG, m_oTSAnnotation.TransparentColorB); }
            set
            {
                m_oTSAnnotation.TransparentColorR = value.R;
                m_oTSAnnotation.TransparentColorG = value.G;
                m_oTSAnnotation.TransparentColorB = value.B;
            }
        }

        /// <summary>
        /// This overload takes no line cap and passes 0 as the cap value.
        /// </summary>
        public void AddCurve(PointF pPoint1, PointF pPoint2, PointF pControl1, PointF pControl2, int pLineWidth, Color pStrokeColor)
        {
            AddCurve(pPoint1, pPoint2, pControl1, pControl2, pLineWidth, pStrokeColor, 0);
        }

        public void AddCurve(PointF pPoint1, PointF pPoint2, PointF pControl1, PointF pControl2, int pLineWidth, Color pStrokeColor, int pLineCap)
        {
            // The index is read from the annotation when the curve is built, before AddObject
            // runs. The stroke colour is handed over as a Color, unlike in AddLine and AddText.
            Mirilix.Utilities.Stamp.TSCurve oCurve = new Mirilix.Utilities.Stamp.TSCurve(m_oTSAnnotation.NextAvailableIndex, pPoint1, pPoint2, pControl1, pControl2);
            oCurve.PenWidth = pLineWidth;
            oCurve.StrokeColor = pStrokeColor;
            oCurve.LineCap = pLineCap;

            m_oTSAnnotation.AddObject(oCurve);
        }

        public void AddLine(PointF pPoint1, PointF pPoint2, int pLineWidth, System.Drawing.Color pStrokeColor)
        {
            // As with curves, leaving out the cap means cap value 0.
            AddLine(pPoint1, pPoint2, pLineWidth, pStrokeColor, 0);
        }

        public void AddLine(PointF pPoint1, PointF pPoint2, int pLineWidth, Color pStrokeColor, int pLineCap)
        {
            // Stroke channels are scaled from 0-255 to 0.0-1.0 doubles, so red 255 becomes 1.0 and
            // 128 becomes about 0.502. Alpha is not passed on.
            Mirilix.Utilities.Stamp.TSLine oLine = new Mirilix.Utilities.Stamp.TSLine(m_oTSAnnotation.NextAvailableIndex, pPoint1, pPoint2, pLineWidth, pStrokeColor.R / 255.0, pStrokeColor.G / 255.0, pStrokeColor.B / 255.0, pLineCap);
            m_oTSAnnotation.AddObject(oLine);
        }

        public void AddEllipse(RectangleF pRectangle, int pLineWidth, Color pStrokeColor)
        {
            // Outline only: the fill flag and the gradient flag are both false, so the transparent
            // fill and the empty gradient points are passed but not applied.
            AddEllipse(pRectangle, pLineWidth, pStrokeColor, System.Drawing.Color.Transparent, false, new PointF(), new PointF(), Color.Transparent, Color.Transparent, false);
        }

        public void AddEllipse(RectangleF pRectangle, int pLineWidth, Color pStrokeColor, Color pFillColor)
        {
            // Solid fill with no gradient; the gradient arguments are placeholders that the worker
            // ignores.
            AddEllipse(pRectangle, pLineWidth, pStrokeColor, pFillColor, true, new PointF(), new PointF(), Color.Transparent, Color.Transparent, false);
        }

        public void AddEllipse(RectangleF pRectangle, int pLineWidth, Color pStrokeColor, Color pFillColor, PointF pGradientPoint1, PointF pGradientPoint2, Color pGradientColor1, Color pGradientColor2)
        {
            // Both flags are set, so the worker applies the fill colour and then the gradient.
            AddEllipse(pRectangle, pLineWidth, pStrokeColor, pFillColor, true, pGradientPoint1, pGradientPoint2, pGradientColor1, pGradientColor2, true);
        }

        /// <summary>
        /// Shared worker for the three public ellipse overloads. It converts the bounding rectangle
        /// into the center-and-radius form that the ellipse constructor takes.
        /// </summary>
        private void AddEllipse(RectangleF pRectangle, int pLineWidth, System.Drawing.Color pStrokeColor, System.Drawing.Color pFillColor, bool pUseFillColor, System.Drawing.PointF pGradientPoint1, System.Drawing.PointF pGradientPoint2, System.Drawing.Color pGradientColor1, System.Drawing.Color pGradientColor2, bool pUseGradient)
        {
            float fXRadius = (float)(pRectangle.Width / 2.0);
            float fYRadius = (float)(pRectangle.Height / 2.0);
            // Example: a rectangle at (10,20) of size 100x50 gives radii 50 and 25 and center
            // (60,45).
            PointF pCenter = new PointF((float)(pRectangle.X + fXRadius), (float)(pRectangle.Y + fYRadius));
            Mirilix.Utilities.Stamp.TSEllipse oEllipse = new Mirilix.Utilities.Stamp.TSEllipse(m_oTSAnnotation.NextAvailableIndex, pCenter, fXRadius, fYRadius, (float)0.0, 8, false);
            oEllipse.PenWidth = pLineWidth;
            oEllipse.StrokeColor = pStrokeColor;
            // Without a fill, Fill and Outline keep whatever values the TSEllipse constructor
            // left.
            if (pUseFillColor)
            {
                oEllipse.Fill = true;
                oEllipse.FillColor = pFillColor;
                oEllipse.Outline = true;
            }

            // The gradient is applied after the fill colour, so the gradient overloads set both.
            if (pUseGradient)
            {
                oEllipse.SetGradient(pGradientPoint1, pGradientPoint2, pGradientColor1, pGradientColor2);
            }

            m_oTSAnnotation.AddObject(oEllipse);
        }

        public void AddRectangle(RectangleF pRectangle, int pLineWidth, Color pStrokeColor)
        {
            // Outline-only rectangle: placeholders for fill and gradient are passed with both
            // flags false.
            AddRectangle(pRectangle, pLineWidth, pStrokeColor, Color.Transparent, false, new PointF(), new PointF(), Color.Transparent, Color.Transparent, false);
        }

        public void AddRectangle(RectangleF pRectangle, int pLineWidth, Color pStrokeColor, Color pFillColor)
        {
            AddRectangle(pRectangle, pLineWidth, pStrokeColor, pFillColor, true, new PointF(), new PointF(), Color.Transparent, Color.Transparent, false);
        }

        public void AddRectangle(RectangleF pRectangle, int pLineWidth, Color pStrokeColor, Color pFillColor, PointF pGradientPoint1, PointF pGradientPoint2, Color pGradientColor1, Color pGradientColor2)
        {
            AddRectangle(pRectangle, pLineWidth, pStrokeColor, pFillColor, true, pGradientPoint1, pGradientPoint2, pGradientColor1, pGradientColor2, true);
        }

        private void AddRectangle(RectangleF pRectangle, int pLineWidth, System.Drawing.Color pStrokeColor, System.Drawing.Color pFillColor, bool pUseFillColor, System.Drawing.PointF pGradientPoint1, System.Drawing.PointF pGradientPoint2, System.Drawing.Color pGradientColor1, System.Drawing.Color pGradientColor2, bool pUseGradient)
        {
            // Unlike the ellipse, the rectangle receives the stroke, the fill colour and the fill
            // flag in its constructor. The lines below still set FillColor and Outline when the
            // flag is true.
            Mirilix.Utilities.Stamp.TSRectangle oRect = new Mirilix.Utilities.Stamp.TSRectangle(m_oTSAnnotation.NextAvailableIndex, pRectangle, pLineWidth, pStrokeColor, pFillColor, pUseFillColor);

            if (pUseFillColor)
            {
                oRect.FillColor = pFillColor;
                oRect.Outline = true; //outline same color as box
            }

            if (pUseGradient)
            {
                oRect.SetGradient(pGradientPoint1, pGradientPoint2, pGradientColor1, pGradientColor2);
            }

            m_oTSAnnotation.AddObject(oRect);
        }

        public void AddPolygon(PointF[] pPoints, int pLineWidth, int pLineJoin, Color pStrokeColor)
        {
            // Outline-only polygon, using the same placeholder pattern as the rectangle and
            // ellipse overloads.
            AddPolygon(pPoints, pLineWidth, pLineJoin, pStrokeColor, Color.Transparent, false, new PointF(), new PointF(), Color.Transparent, Color.Transparent, false);
        }

        public void AddPolygon(PointF[] pPoints, int pLineWidth, int pLineJoin, Color pStrokeColor, Color pFillColor)
        {
            AddPolygon(pPoints, pLineWidth, pLineJoin, pStrokeColor, pFillColor, true, new PointF(), new PointF(), Color.Transparent, Color.Transparent, false);
        }

        public void AddPolygon(PointF[] pPoints, int pLineWidth, int pLineJoin, Color pStrokeColor, Color pFillColor, PointF pGradientPoint1, PointF pGradientPoint2, Color pGradientColor1, Color pGradientColor2)
        {
            AddPolygon(pPoints, pLineWidth, pLineJoin, pStrokeColor, pFillColor, true, pGradientPoint1, pGradientPoint2, pGradientColor1, pGradientColor2, true);
        }

        /// <summary>
        /// Shared worker for the polygon overloads. It builds a TSLinePath with the line cap fixed
        /// at 0 and the join chosen by the caller.
        /// </summary>
        private void AddPolygon(PointF[] pPoints, int pLineWidth, int pLineJoin, System.Drawing.Color pStrokeColor, System.Drawing.Color pFillColor, bool pUseFillColor, System.Drawing.PointF pGradientPoint1, System.Drawing.PointF pGradientPoint2, System.Drawing.Color pGradientColor1, System.Drawing.Color pGradientColor2, bool pUseGradient)
        {
            // A null or empty array adds nothing and raises no error. A single point still
            // produces a one-point path.
            if (pPoints == null || pPoints.Length == 0)
            {
                return;
            }
            // The first point goes into the constructor, so the loop starts at index 1. For a
            // triangle {A,B,C} the path begins at A, then AddPoint appends B and then C.
            Mirilix.Utilities.Stamp.TSLinePath oPath = new Mirilix.Utilities.Stamp.TSLinePath(m_oTSAnnotation.NextAvailableIndex, pLineWidth, (int)0, pLineJoin, pStrokeColor, pPoints[0].X, pPoints[0].Y);
            for (int i = 1; i < pPoints.Length; i++)
            {
                oPath.AddPoint(pPoints[i].X, pPoints[i].Y);
            }

            // Setting Close is what separates a polygon from the path that AddPolyline builds with
            // the same type.
            oPath.Close = true;
            if (pUseFillColor)
            {
                oPath.Fill = true;
                oPath.FillColor = pFillColor;
                oPath.Outline = true; //outline same color as box
            }

            if (pUseGradient)
            {
                oPath.SetGradient(pGradientPoint1, pGradientPoint2, pGradientColor1, pGradientColor2);
            }

            m_oTSAnnotation.AddObject(oPath);
        }

        /// <summary>
        /// Open path: built the same way as in AddPolygon, but Close is never set, no fill or
        /// gradient is offered, and the caller picks the line cap. Null or empty input adds
        /// nothing.
        /// </summary>
        public void AddPolyline(PointF[] pPoints, int pLineWidth, int pLineCap, int pLineJoin, Color pStrokeColor)
        {
            if (pPoints == null || pPoints.Length == 0)
            {
                return;
            }
            Mirilix.Utilities.Stamp.TSLinePath oPath = new Mirilix.Utilities.Stamp.TSLinePath(m_oTSAnnotation.NextAvailableIndex, pLineWidth, pLineCap, pLineJoin, pStrokeColor, pPoints[0].X, pPoints[0].Y);
            for (int i = 1; i < pPoints.Length; i++)
            {
                oPath.AddPoint(pPoints[i].X, pPoints[i].Y);
            }
            m_oTSAnnotation.AddObject(oPath);
        }

        public void AddImage(PointF pPoint, string pImagePath, Size pSize)
        {
            Mirilix.Utilities.Stamp.TSImage oImage = new Mirilix.Utilities.Stamp.TSImage(m_oTSAnnotation.NextAvailableIndex, pPoint, pImagePath);
            // RealImageName keeps only the file name, so a path ending in "logo.png" gives
            // "logo.png". The object itself is built from the full path.
            oImage.RealImageName = System.IO.Path.GetFileName(pImagePath);
            m_oTSAnnotation.AddObject(oImage);
        }

        public void AddText(PointF pLocation, string pFontName, double pFontSize, string pText, System.Drawing.Color pColor)
        {
            // The text colour is scaled to 0.0-1.0 per channel as in AddLine, with alpha dropped.
            // Font name and size are passed unchanged.
            Mirilix.Utilities.Stamp.TSText oText = new Mirilix.Utilities.Stamp.TSText(m_oTSAnnotation.NextAvailableIndex, pLocation, pFontName, pFontSize, pText, pColor.R / 255.0, pColor.G / 255.0, pColor.B / 255.0);
            m_oTSAnnotation.AddObject(oText);
        }
    }
}
