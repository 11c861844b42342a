/*
 * Describes one built-in line style that is known by a key and a display name and is defined by
 * either a dash pattern or a cloud intensity. Match tells whether a given pattern and intensity
 * describe this style. DrawItem paints a preview in one of three ways: with a dashed pen when a
 * pattern exists, as a plain line, or as a row of overlapping, clipped circles when the style is
 * cloud-like and the rectangle has height. It then hands the same arguments to the base DrawItem.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Annotations;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line
{
    public class LineStyleBuiltIn : ALineStyle
    {
        public const string KEY_SOLID = "Solid";
        public const string KEY_DASHED1 = "Dashed 1";
        public const string KEY_DASHED2 = "Dashed 2";
        public const string KEY_DASHED3 = "Dashed 3";
        public const string KEY_DASHED4 = "Dashed 4";
        public const string KEY_DASHED5 = "Dashed 5";
        public const string KEY_DASHED6 = "Dashed 6";
        public const string KEY_CLOUD1 = "Cloud";

        private string fKey;
        private string fName;
        private float[] fPattern;
        private float fCloudIntensity;
        private bool fInverted;

        public LineStyleBuiltIn(string pKey, string pName, float[] pPattern, float pCloudIntensity)
        {
            fKey = pKey;
            fName = pName;
            fPattern = pPattern;
            fCloudIntensity = pCloudIntensity;
            fInverted = false;
        }

        #region Properties and Functions

        public string Key
        { get { return fKey; } }
        public override string Name 
        { get { return fName; } }
        public override string Description
        { get { return null; } }

        public float[] Pattern
        { get { return fPattern; } }
        public float CloudIntensity
        { get{ return fCloudIntensity; } set { fCloudIntensity = value; }}
        public bool CloudInverted
        { get{ return fInverted; } set{ fInverted = value; }}

        /// <summary>
        /// Intensities only need the same sign class: both non-negative or both negative. Their
        /// values are not compared, so 0.5 matches 2.0 when the patterns agree. Patterns match when
        /// both are null, or when they have equal length and CompareFloat accepts each element
        /// pair.
        /// </summary>
        public bool Match(float[] pPattern, float pCloudIntensity)
        {
            if (fCloudIntensity >= 0 && pCloudIntensity < 0)
                return false;
            if (fCloudIntensity < 0 && pCloudIntensity >= 0)
                return false;

            if (pPattern != null && fPattern != null && pPattern.Length == fPattern.Length)
            {
                for (int i = 0; i < pPattern.Length; i++)
                {
                    if (!pPattern[i].CompareFloat(fPattern[i]))
                        return false;
                }
                return true;
            }
            if (pPattern == null && fPattern == null)
                return true;
            return false;
        }
        #endregion

        #region ALineStyle

        public override void DrawItem(System.Drawing.Graphics pGraphics, Rectangle pRectangle, Point p1, Point p2, bool pSelected, bool pDisabled, Annotation.LineEndEnum pStart, Annotation.LineEndEnum pEnd, Color pLineColor)
        {
            Pen lPen = new Pen(pLineColor, 2.0f);
            if (fPattern != null)
            {
                lPen.DashPattern = fPattern;
                pGraphics.DrawLine(lPen, p1, p2);
            }
            else
            {
                bool lDraw = false;
                int lHeight = 0;
                // Only exactly -1 selects the plain line. Any other value, including other
                // negatives, takes the cloud path whenever the rectangle has positive height.
                if (fCloudIntensity == -1)
                {
                    pGraphics.DrawLine(lPen, p1, p2);
                }
                else
                {
                    lHeight = pRectangle.Height;
                    if (lHeight > 0)
                        lDraw = true;
                    else
                        pGraphics.DrawLine(lPen, p1, p2);
                }

                if (lDraw)
                {
                    int lCircleCount = (pRectangle.Width - 6) / Math.Max(lHeight - 4, 1) + 1;
                    var m = pGraphics.SmoothingMode;
                    pGraphics.SmoothingMode = SmoothingMode.HighQuality;
                    // Insets the drawing area by 3 px left and right and by 2 px top and bottom,
                    // so the arcs stay inside the item rectangle.
                    pGraphics.SetClip(new Rectangle(pRectangle.X + 3, pRectangle.Y + 2, pRectangle.Width - 6, pRectangle.Height - 4));
                    for (int i = 0; i < lCircleCount; i++)
                    {
                        var yOff = 2;
                        // When the height is under 4, each circle is pushed further down by the
                        // missing amount.
                        if (lHeight < 4)
                            yOff += (4 - lHeight);
                        var circleRect = new Rectangle(pRectangle.X + 3 + i * Math.Max(lHeight - 4, 1), pRectangle.Y + yOff, lHeight,
                            lHeight);
                        var oldClip = pGraphics.Clip;
                        var overlapRect = new Rectangle(circleRect.X + Math.Max(lHeight - 4, 0), circleRect.Y, lHeight, lHeight);
                        var gp = new GraphicsPath();
                        gp.AddEllipse(overlapRect);

                        var clip = new Region();
                        clip.MakeInfinite();
                        clip.Xor(gp);
                        clip.Intersect(oldClip);
                        pGraphics.Clip = clip;
                        pGraphics.DrawEllipse(lPen, circleRect);
                        pGraphics.Clip = oldClip;
                        oldClip.Dispose();
                        clip.Dispose();
                        gp.Dispose();

                    }

                    pGraphics.SmoothingMode = m;
                    // ResetClip removes the inset clip. It also removes any clip the caller had
                    // set, so the Graphics is left unclipped.
                    pGraphics.ResetClip();
                }
            }
            lPen.Dispose();

            base.DrawItem(pGraphics, pRectangle, p1, p2, pSelected, pDisabled, pStart, pEnd, pLineColor);
        }
        #endregion
    }
}
