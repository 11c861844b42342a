/*
 * Renders a radial (two-circle) shading. Parse reads the start and end circles, the parameter
 * Domain (0 to 1 by default), either one function or one function per color component, and the
 * Extend flags, and caches the colors at both ends of the domain. Fill rasterizes onto an
 * offscreen surface capped at 1024 pixels per side, stepping the parameter in hundredths of the
 * domain and filling the band between each circle and the next with that step's color.
 * CheckContainment decides how the Extend flags are honoured, and GetExtendedDomain widens the
 * stepped range when neither circle contains the other. SetColors can replace an exponential
 * function with a new one and updates the dictionary and cached colors to match.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Functions;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    #region Radial

    internal class ShadingRadial : AShading
    {
        /// <summary>
        /// AinB means the start circle lies inside the end circle, and BinA means the reverse.
        /// </summary>
        private enum CircleContainmentEnum
        {
            AinB,
            BinA,
            None
        }

        private const string KEY_COORDS = "Coords";
        private const string KEY_DOMAIN = "Domain";
        private const string KEY_EXTEND = "Extend";

        protected BBPointF m_oStartPoint;
        protected BBPointF m_oEndPoint;
        protected float m_fStartRadius;
        protected float m_fEndRadius;

        /// <summary>
        /// Always two entries; Calculate treats the first as the low end and the second as the high
        /// end.
        /// </summary>
        protected float[] m_fDomain;
        protected AFunction m_oFunction;
        /// <summary>
        /// Exactly one of m_oFunction and m_oFunctions is non-null after Parse; each entry here
        /// supplies one color component.
        /// </summary>
        protected AFunction[] m_oFunctions;

        protected bool[] m_bExtend;

        /// <summary>
        /// Colors at the two domain ends; Calculate returns them for any parameter at or beyond the
        /// ends, so they also color extended areas. SetColors recomputes them.
        /// </summary>
        protected BBColor m_oStartColor;
        protected BBColor m_oEndColor;

        public ShadingRadial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
            : base(pPtrResolver, pResourceResolver, pDict, pStream)
        {
        }

        /// <summary>
        /// Coords, and Function when it is not an array, must be present; the optional Domain and
        /// Extend arrays must hold numbers and booleans in their first two entries. The end colors
        /// are computed last because they need the function parsed first.
        /// </summary>
        protected override void Parse()
        {
            // Parses Base properties
            base.Parse();

            // Parses Radial properties

            PDFArray pCoords = m_oDict[KEY_COORDS] as PDFArray;
            // Coords is read as x0, y0, r0, x1, y1, r1: the start circle's centre and radius, then
            // the end circle's.
            PDFNumber pX1 = pCoords[0] as PDFNumber;
            PDFNumber pY1 = pCoords[1] as PDFNumber;

            PDFNumber pRadius1 = pCoords[2] as PDFNumber;

            PDFNumber pX2 = pCoords[3] as PDFNumber;
            PDFNumber pY2 = pCoords[4] as PDFNumber;

            PDFNumber pRadius2 = pCoords[5] as PDFNumber;

            m_oStartPoint = new BBPointF(pX1.ValueFloat, pY1.ValueFloat);
            m_oEndPoint = new BBPointF(pX2.ValueFloat, pY2.ValueFloat);

            m_fStartRadius = pRadius1.ValueFloat;
            m_fEndRadius = pRadius2.ValueFloat;

            m_fDomain = new float[2];

            PDFArray pDomain = m_oDict[KEY_DOMAIN] as PDFArray;

            if (pDomain != null)
            {
                m_fDomain[0] = (pDomain[0] as PDFNumber).ValueFloat;
                m_fDomain[1] = (pDomain[1] as PDFNumber).ValueFloat;
            }
            else
            {
                m_fDomain[0] = 0.0f;
                m_fDomain[1] = 1.0f;
            }

            // An array of functions means one function per component; any other object is parsed
            // as a single function giving every component.
            PDFObject pFunction = m_oDict[KEY_FUNCTION];

            if (pFunction is PDFArray)
            {
                m_oFunction = null;

                PDFArray pFunctionArray = pFunction as PDFArray;

                m_oFunctions = new AFunction[pFunctionArray.Length];

                for (int iFunc = 0; iFunc < pFunctionArray.Length; iFunc++)
                {
                    m_oFunctions[iFunc] = AFunction.FromPDFObject(m_oPtrResolver, pFunctionArray[iFunc]);
                }
            }
            else
            {
                m_oFunction = AFunction.FromPDFObject(m_oPtrResolver, pFunction);
                m_oFunctions = null;
            }

            m_bExtend = new bool[2];

            PDFArray pExtend = m_oDict[KEY_EXTEND] as PDFArray;

            if (pExtend != null)
            {
                m_bExtend[0] = (pExtend[0] as PDFBool).Value;
                m_bExtend[1] = (pExtend[1] as PDFBool).Value;
            }
            else
            {
                m_bExtend[0] = false;
                m_bExtend[1] = false;
            }

            // init first and last color
            m_oStartColor = CalculateNoCache(m_fDomain[0]);
            m_oEndColor = CalculateNoCache(m_fDomain[1]);
        }

        /// <summary>
        /// The larger circle contains the smaller one when its radius is at least the smaller
        /// radius plus the distance between centres. Example: A with radius 5 at (0,0) and B with
        /// radius 2 at (2,0) gives 5 &gt;= 2 + 2, so BinA.
        /// </summary>
        private CircleContainmentEnum CheckContainment(BBPointF pPointA, float pRadiusA, BBPointF pPointB, float pRadiusB)
        {
            float fLineLength = GraphicUtil.LineLength(pPointA, pPointB);

            if (pRadiusA > pRadiusB)
            {
                if (pRadiusA >= pRadiusB + fLineLength)
                {
                    // circleA wholy contains circleB
                    return CircleContainmentEnum.BinA;
                }
            }
            else
            {
                // Equal radii land here, so two identical circles report AinB, while equal radii
                // with centres apart report None.
                if (pRadiusB >= pRadiusA + fLineLength)
                {
                    // circleB wholy contains circleA
                    return CircleContainmentEnum.AinB;
                }
            }

            // there is no containment
            return CircleContainmentEnum.None;
        }

        /// <summary>
        /// Start and end colors are returned only for a single exponential function; every other
        /// setup returns null.
        /// </summary>
        internal override List<BBColor> GetColors()
        {
            if (m_oFunction is FuncExpo)
            {
                int iColorA = Calculate(m_fDomain[0]).ToArgb();
                int iColorB = Calculate(m_fDomain[0] + (m_fDomain[1] - m_fDomain[0])).ToArgb();
                return new List<BBColor> { BBColor.FromArgb(iColorA), BBColor.FromArgb(iColorB) };
            }

            return null;
        }

        internal override void SetColors(IDocumentEditor pEditor, BBColor pColorStart, BBColor pColorEnd)
        {
            if (m_oFunction is FuncExpo)
            {
                m_oFunctions = null;
                // The new function always interpolates three components over 0 to 1, and the
                // shading's Domain is reset to 0 to 1 to match.
                m_oFunction = new FuncExpo(m_oPtrResolver, new[] { 0.0f, 1.0f },
                    new[] { pColorStart.R / 255.0f, pColorStart.G / 255.0f, pColorStart.B / 255.0f },
                    new[] { pColorEnd.R / 255.0f, pColorEnd.G / 255.0f, pColorEnd.B / 255.0f }, 1.0f);


                // The owning object is registered with the editor before the dictionary entries
                // are changed.
                pEditor.Edit(m_oDict.PDFXRefPtrParentRoot);
                m_oDict[KEY_FUNCTION] = m_oFunction.Dict;
                // With the Domain key removed, a later parse falls back to the default 0 to 1,
                // which matches the new m_fDomain.
                m_oDict.Remove(KEY_DOMAIN);
                m_fDomain = new[] { 0.0f, 1.0f };
                m_oStartColor = CalculateNoCache(m_fDomain[0]);
                m_oEndColor = CalculateNoCache(m_fDomain[1]);
            }
        }

        /// <summary>
        /// One function yields all components from one call; with a function array, each function's
        /// first output becomes one component. The color space then turns the components into a
        /// color.
        /// </summary>
        private BBColor CalculateNoCache(float pT)
        {
            float[] arrComponents = null;

            if (m_oFunction != null)
            {
                arrComponents = m_oFunction.Calculate(new[] { pT });
            }
            else
            {
                arrComponents = new float[m_oFunctions.Length];

                for (int iFunc = 0; iFunc < m_oFunctions.Length; iFunc++)
                {
                    arrComponents[iFunc] = m_oFunctions[iFunc].Calculate(new[] { pT })[0];
                }
            }

            return m_oColorSpace.ParseColor(arrComponents);
        }

        /// <summary>
        /// Clamps to the cached end colors. Example with Domain 0 to 1: t = -0.3 returns the start
        /// color and t = 1.2 the end color without calling a function.
        /// </summary>
        private BBColor Calculate(float pT)
        {
            if (m_fDomain[0] >= pT)
            {
                return m_oStartColor;
            }
            if (m_fDomain[1] <= pT)
            {
                return m_oEndColor;
            }

            return CalculateNoCache(pT);
        }

        private BBColor GrayColor(BBColor pColor, byte pDimValue)
        {
            int iColor = pColor.ToArgb();

            // Converts to gray and blends toward white by pDimValue: gray * dim / 256 plus (255 -
            // dim). Example: gray 200 with dim 128 gives 100 + 127 = 227; dim 0 always gives 255.
            // The sum stays within a byte because gray * dim / 256 is below dim.
            byte bGrey = (byte)(((DeviceGray.ToGrayScale(iColor) * pDimValue) >> 8) + (255 - pDimValue));

            // Builds an opaque color with the same gray in red, green and blue.
            return BBColor.FromArgb(unchecked((int)0xFF000000) | (bGrey << 8 | bGrey) << 8 | bGrey);
        }


        #region fill

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            Fill(g, pBounds, pDim, pDimValue);
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue)
        {
            Fill(g, pGraphicsPath.GetBounds(), pDim, pDimValue);
        }

        /// <summary>
        /// pBounds is in the current user space; the shading is drawn at surface resolution and
        /// stretched back onto pBounds at the end.
        /// </summary>
        private void Fill(APDFGraphics g, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            #region degradation to circle

            if (pBounds.Height == 0 || pBounds.Width == 0)
            {
                //degradates to circle
                return;
            }

            BBPointF[] arrTranformBounds = new BBPointF[]
                {
                    new BBPointF(pBounds.X, pBounds.Y),
                    new BBPointF(pBounds.X + pBounds.Width, pBounds.Y),
                    new BBPointF(pBounds.X, pBounds.Y + pBounds.Height)
                 };

            // Three corners are mapped through the current transform so the edge lengths give the
            // device-space scale of the bounds.
            GraphicUtil.TransformPoints(g.TransformElements, arrTranformBounds);

            float fScaleX = GraphicUtil.LineLength(arrTranformBounds[0], arrTranformBounds[1]) / (float)pBounds.Height;
            float fScaleY = GraphicUtil.LineLength(arrTranformBounds[0], arrTranformBounds[2]) / (float)pBounds.Width;

            float fScale = Math.Max(fScaleX, fScaleY);
            // degradation max size 1024x1024px
            int iWidth = (int)Math.Ceiling(pBounds.Width * fScale);
            int iHeight = (int)Math.Ceiling(pBounds.Height * fScale);

            // Beyond 1024 pixels in either direction, the scale is reset so the longer side is
            // exactly 1024. Example: bounds 100x50 at scale 20 would need 2000x1000, so the scale
            // becomes 10.24 and the surface 1024x512.
            if (iWidth > 1024 || iHeight > 1024)
            {
                fScale = 1024.0f / Math.Max(pBounds.Width, pBounds.Height);
                iHeight = (int)(pBounds.Height * fScale);
                iWidth = (int)(pBounds.Width * fScale);
            }

            // Circle centres and radii are moved into surface pixels by subtracting the bounds
            // origin and applying the same scale.
            BBPointF oStartPoint = new BBPointF((m_oStartPoint.X - pBounds.X) * fScale, (m_oStartPoint.Y - pBounds.Y) * fScale);
            BBPointF oEndPoint = new BBPointF((m_oEndPoint.X - pBounds.X) * fScale, (m_oEndPoint.Y - pBounds.Y) * fScale);
            float fStartRadius = m_fStartRadius * fScale;
            float fEndRadius = m_fEndRadius * fScale;

            #endregion

            #region init

            // Truncation or ceiling can still yield zero for very thin bounds; a surface of zero
            // size is never created.
            if (iWidth == 0 || iHeight == 0)
            {
                return;
            }

            IRenderSurface prsSurface = g.PDFGraphicsFactory.CreateRenderSurface(iWidth, iHeight);

            APDFGraphics pG = g.PDFGraphicsFactory.CreatePDFGraphics(prsSurface, APDFGraphicsType.Normal, 1.0f);
            IPDFBrush oBrush = pG.CreateBrush(BBColor.Black);

            float fLocalStart = m_fDomain[0];
            float fLocalEnd = m_fDomain[1];

            // Containment is checked in surface pixels, after scaling, and decides how the Extend
            // flags are applied below.
            CircleContainmentEnum eContain = CheckContainment(oStartPoint, fStartRadius, oEndPoint, fEndRadius);

            switch (eContain)
            {
                // With the start circle inside the end circle, clearing to the end color leaves
                // that color wherever the bands do not paint, which covers the area outside the
                // end circle.
                case CircleContainmentEnum.AinB://startpoint is in encpsulated endpoint
                    // end circle extend
                    if (m_bExtend[1])
                    {
                        pG.Clear(m_oEndColor);
                    }
                    break;

                // With the end circle inside the start circle, the start color fills whatever the
                // bands leave, which covers the area outside the start circle.
                case CircleContainmentEnum.BinA://endpoint is in encapsulated starpoint
                    if (m_bExtend[0])
                    {
                        pG.Clear(m_oStartColor);
                    }
                    break;

                // Here extension happens by stepping past the domain: GetExtendedDomain widens
                // fLocalStart and fLocalEnd according to the Extend flags.
                case CircleContainmentEnum.None://startpoint is outside endpoint
                    pG.Clear(BBColor.Transparent);
                    GetExtendedDomain(oStartPoint, fStartRadius, oEndPoint, fEndRadius, iWidth, iHeight, ref fLocalStart, ref fLocalEnd);
                    break;

                default:
                    break;
            }

            // Upper limit for radii of circles stepped outside the original domain.
            float fMaxSize = Math.Max(iWidth, iHeight);

            // one hundred steps across the shading domain
            float fStep = Math.Abs(m_fDomain[1] - m_fDomain[0]) * 0.01f;
            // The step stays a hundredth of the original domain, so extending the domain adds
            // steps rather than stretching them. Example: Domain 0 to 1 unextended gives a step of
            // about 0.01 and 100 steps.
            double dSteps = Math.Floor(((double)fLocalEnd - fLocalStart) / fStep);
            // A negative, NaN or out-of-range count, such as from a zero-width domain where the
            // step is 0, becomes -1 so the loop does not run.
            int iSteps = (dSteps >= 0 && dSteps < int.MaxValue) ? (int)dSteps : -1;

            #endregion

            #region bresenham

            IPDFGraphicsPath oPath = null;
            IPDFGraphicsPath oPath2 = null;

            // Steps 0 to iSteps inclusive create iSteps + 1 circles and therefore iSteps bands.
            for (int iStep = 0; iStep <= iSteps; iStep++)
            {
                // The offset is computed in double from the step index, not by repeated addition,
                // so rounding does not accumulate over the steps.
                float ft = (float)(fLocalStart + iStep * (double)fStep);
                // Normalised position on the original domain; it falls below 0 or above 1 for
                // extended steps, which extrapolates the centre and radius along the line through
                // both circles.
                float fCurrStop = (ft - m_fDomain[0]) / (m_fDomain[1] - m_fDomain[0]);
                float fX = oStartPoint.X + (fCurrStop) * (oEndPoint.X - oStartPoint.X);
                float fY = oStartPoint.Y + (fCurrStop) * (oEndPoint.Y - oStartPoint.Y);
                float fR = fStartRadius + (fCurrStop) * (fEndRadius - fStartRadius);

                // Only extended steps are limited; circles inside the original domain keep their
                // exact radius.
                if (ft < m_fDomain[0] || ft > m_fDomain[1])//we have a cut radius on ends with new domain
                {
                    fR = Math.Min(fR, fMaxSize);
                }

                // oPath holds the previous circle and oPath2 the current one; the circle two steps
                // back is disposed before the pair moves on.
                if (null != oPath)
                {
                    oPath.Dispose();
                }

                oPath = oPath2;
                oPath2 = pG.CreateGraphicsPath();
                oPath2.AddEllipse(new BBRectangleF(fX - fR, fY - fR, fR * 2, fR * 2));

                // From the second step on, the previous and current circles are combined into one
                // path and filled with the color at ft, painting the band between consecutive
                // circles.
                if (oPath != null)
                {
                    if (pDim)
                    {
                        oBrush.Color = GrayColor(Calculate(ft), pDimValue);
                    }
                    else
                    {
                        oBrush.Color = Calculate(ft);
                    }

                    IPDFGraphicsPath oNewPath = pG.CreateGraphicsPath();

                    oNewPath.AddPath(oPath, false);
                    oNewPath.AddPath(oPath2, false);

                    pG.FillPath(oBrush, oNewPath);

                    oNewPath.Dispose();
                }
                else if (eContain == CircleContainmentEnum.AinB && m_bExtend[0])
                {
                    // Reached only on the first step, when the start circle lies inside the end
                    // circle and Extend[0] is set: the whole start circle is filled with the start
                    // color.
                    if (pDim)
                    {
                        oBrush.Color = GrayColor(m_oStartColor, pDimValue);
                    }
                    else
                    {
                        oBrush.Color = m_oStartColor;
                    }

                    pG.FillPath(oBrush, oPath2);
                }
            }

            // miror extend
            if (eContain == CircleContainmentEnum.BinA && m_bExtend[1] && null != oPath2)
            {
                // When the end circle lies inside the start circle and Extend[1] is set, the last
                // circle stepped, the end circle, is filled whole with the end color.
                if (pDim)
                {
                    oBrush.Color = GrayColor(m_oEndColor, pDimValue);
                }
                else
                {
                    oBrush.Color = m_oEndColor;
                }

                pG.FillPath(oBrush, oPath2);
            }

            #endregion

            #region cleanup

            oBrush.Dispose();

            if (null != oPath)
            {
                oPath.Dispose();
            }
            if (null != oPath2)
            {
                oPath2.Dispose();
            }

            // The shading's BBox clip is applied inside a pushed graphics state and popped after
            // drawing, so the caller's clip is left unchanged.
            if (!m_rBBox.IsEmpty)
            {
                g.PushGS(GSCloneEnum.Matrix);
                g.IntersectClip(m_rBBox);
            }

            // Nearest-neighbour sampling is used while the surface is stretched onto pBounds, and
            // the previous mode is restored afterwards.
            PDFInterpolationMode ePrevMode = g.InterpolationMode;
            g.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
            g.DrawRenderSurface(prsSurface, pBounds.X, pBounds.Y, pBounds.Width, pBounds.Height);
            g.InterpolationMode = ePrevMode;

            if (!m_rBBox.IsEmpty)
            {
                g.PopGS();
            }

            // While printing, the surface is left undisposed after being drawn.
            if (!g.IsPrinting)
            {
                prsSurface.Dispose();
            }

            pG.Dispose();

            #endregion
        }

        /// <summary>
        /// Widens the domain range by the distance the shading must reach beyond each circle, in
        /// proportion to the centre-to-centre length. Fill calls this only in the None case, where
        /// the centres are apart, so fLength is never zero.
        /// </summary>
        private void GetExtendedDomain(BBPointF pStartPoint, float pStartRadius, BBPointF pEndPoint, float pEndRadius, int pWidth, int pHeight, ref float pStartDomain,
            ref float pEndDomain)
        {
            // core vars
            BBPointF pNormA = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pStartRadius);
            // pNormA and pNormB come from GraphicUtil using the start radius and the negated end
            // radius; the line through them is tested against the surface edges and the centre
            // line below.
            BBPointF pNormB = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, -pEndRadius);

            BBPointF oPoint;

            // fill normals crossect lines

            BBPointF oStartLine = BBPointF.Empty;
            BBPointF oEndLine = BBPointF.Empty;

            BBPointF oStartIndent = BBPointF.Empty;
            BBPointF oEndIndent = BBPointF.Empty;

            // Corners of the surface in pixels; the four edges are tested in turn and a later
            // crossing overwrites an earlier one.
            BBPointF pTopLeft = new BBPointF(0, 0);
            BBPointF pTopRight = new BBPointF(pWidth, 0);
            BBPointF pBottomLeft = new BBPointF(0, pHeight);
            BBPointF pBottomRight = new BBPointF(pWidth, pHeight);

            // The infinite centre line is crossed with each edge and kept only when the crossing
            // lies on that edge's coordinate; a crossing nearer the start centre is taken as the
            // start limit, otherwise as the end limit, together with where the normal line meets
            // that edge.
            if (GraphicUtil.LinesCross(pStartPoint, pEndPoint, pTopLeft, pBottomLeft, false, out oPoint)
                && GraphicUtil.CompareFloat(oPoint.X, pTopLeft.X)) // left
            {
                if (GraphicUtil.LineLength(oPoint, pStartPoint) < GraphicUtil.LineLength(oPoint, pEndPoint))
                {
                    oStartLine = oPoint;
                    GraphicUtil.LinesCross(pNormA, pNormB, pTopLeft, pBottomLeft, false, out oStartIndent);
                }
                else
                {
                    oEndLine = oPoint;
                    GraphicUtil.LinesCross(pNormA, pNormB, pTopLeft, pBottomLeft, false, out oEndIndent);
                }
            }
            if (GraphicUtil.LinesCross(pStartPoint, pEndPoint, pTopRight, pBottomRight, false, out oPoint)
                && GraphicUtil.CompareFloat(oPoint.X, pTopRight.X)) // right
            {
                if (GraphicUtil.LineLength(oPoint, pStartPoint) < GraphicUtil.LineLength(oPoint, pEndPoint))
                {
                    oStartLine = oPoint;
                    GraphicUtil.LinesCross(pNormA, pNormB, pTopRight, pBottomRight, false, out oStartIndent);
                }
                else
                {
                    oEndLine = oPoint;
                    GraphicUtil.LinesCross(pNormA, pNormB, pTopRight, pBottomRight, false, out oEndIndent);
                }
            }
            if (GraphicUtil.LinesCross(pStartPoint, pEndPoint, pTopLeft, pTopRight, false, out oPoint)
                && GraphicUtil.CompareFloat(oPoint.Y, pTopLeft.Y)) // top
            {
                if (GraphicUtil.LineLength(oPoint, pStartPoint) < GraphicUtil.LineLength(oPoint, pEndPoint))
                {
                    oStartLine = oPoint;
                    GraphicUtil.LinesCross(pNormA, pNormB, pTopLeft, pTopRight, false, out oStartIndent);
                }
                else
                {
                    oEndLine = oPoint;
                    GraphicUtil.LinesCross(pNormA, pNormB, pTopLeft, pTopRight, false, out oEndIndent);
                }
            }
            if (GraphicUtil.LinesCross(pStartPoint, pEndPoint, pBottomLeft, pBottomRight, false, out oPoint)
                && GraphicUtil.CompareFloat(oPoint.Y, pBottomLeft.Y)) // bottom
            {
                if (GraphicUtil.LineLength(oPoint, pStartPoint) < GraphicUtil.LineLength(oPoint, pEndPoint))
                {
                    oStartLine = oPoint;
                    GraphicUtil.LinesCross(pNormA, pNormB, pBottomLeft, pBottomRight, false, out oStartIndent);
                }
                else
                {
                    oEndLine = oPoint;
                    GraphicUtil.LinesCross(pNormA, pNormB, pBottomLeft, pBottomRight, false, out oEndIndent);
                }
            }

            // find cross point on linesegments
            BBPointF pBridgeCross;

            // When the centre line crosses the normal line, the side whose centre is nearer that
            // crossing is limited to the closer of the crossing and the edge-derived point, and
            // the other side's limit is moved by the larger surface dimension.
            if (GraphicUtil.LinesCross(pStartPoint, pEndPoint, pNormA, pNormB, false, out pBridgeCross))
            {
                // min
                float fCrossStart = GraphicUtil.LineLength(pStartPoint, pBridgeCross);
                float fCrossEnd = GraphicUtil.LineLength(pEndPoint, pBridgeCross);

                if (fCrossStart < fCrossEnd)
                {
                    // compare with corner lines
                    float fCornStart = GraphicUtil.LineLength(pStartPoint, oStartLine);

                    // The crossing wins when it is nearer the start centre than the edge crossing.
                    if (fCrossStart < fCornStart)
                    {
                        oStartLine = pBridgeCross;
                    }
                    else
                    {
                        // compare with triangle bridge
                        float fBridge = GraphicUtil.LineLength(oStartLine, oStartIndent);
                        // Otherwise the start limit is moved from the edge crossing toward the
                        // start centre by the distance to the normal line's crossing, and compared
                        // again.
                        BBPointF oBridgeOutline = GraphicUtil.GetLineIndent(oStartLine, pStartPoint, fBridge);
                        fCornStart = GraphicUtil.LineLength(pStartPoint, oBridgeOutline);

                        if (fCrossStart < fCornStart)
                        {
                            oStartLine = pBridgeCross;
                        }
                        else
                        {
                            oStartLine = oBridgeOutline;
                        }
                    }
                    // extend end
                    oEndLine = GraphicUtil.GetLineIndent(oEndLine, pStartPoint, Math.Max(pWidth, pHeight));
                }
                else
                {
                    //start point with end point is switched so to start is +
                    //result rather *(-1)

                    // compare with corner lines
                    float fCornEnd = GraphicUtil.LineLength(pEndPoint, oEndLine);

                    // Mirror of the start side, measured from the end centre.
                    if (fCrossEnd < fCornEnd)
                    {
                        oEndLine = pBridgeCross;
                    }
                    else
                    {
                        // compare with triangle bridge
                        float fBridge = GraphicUtil.LineLength(oEndLine, oEndIndent);
                        BBPointF oBridgeOutline = GraphicUtil.GetLineIndent(oEndLine, pEndPoint, fBridge);
                        fCornEnd = GraphicUtil.LineLength(pEndPoint, oBridgeOutline);

                        if (fCrossEnd < fCornEnd)
                        {
                            oEndLine = pBridgeCross;
                        }
                        else
                        {
                            oEndLine = oBridgeOutline;
                        }
                    }
                    // The start side is the far side here and is moved by the larger surface
                    // dimension.
                    oStartLine = GraphicUtil.GetLineIndent(oStartLine, pEndPoint, Math.Max(pWidth, pHeight));
                }
            }
            else
            {
                // If no cross point was found cap not visible portion
                oStartLine = GraphicUtil.GetLineIndent(oStartLine, pStartPoint, pStartRadius);
                // Without a crossing, each limit is moved by its circle's radius.
                oEndLine = GraphicUtil.GetLineIndent(oEndLine, pEndPoint, pEndRadius);
            }

            // local vars need to be created to recalculate domain
            float fLength = GraphicUtil.LineLength(pStartPoint, pEndPoint);
            // Distances from each centre to its limit, measured along the centre line in pixels.
            float fStartToCross = GraphicUtil.LineLength(pStartPoint, oStartLine);
            float fEndToCross = GraphicUtil.LineLength(pEndPoint, oEndLine);
            float fDomain = Math.Abs(pEndDomain - pStartDomain);

            // Pixel distances become domain units in proportion. Example: centres 100 pixels
            // apart, Domain 0 to 1 and the start limit 50 pixels away give 0.5, so with Extend[0]
            // the range starts at -0.5.
            float fStartExtend = fStartToCross / fLength * fDomain;
            float fEndExtend = fEndToCross / fLength * fDomain;

            // depends on order
            if (pStartDomain < pEndDomain)
            {
                // An end is widened only when its Extend flag is set; otherwise the stepped range
                // stops at the original domain end.
                if (m_bExtend[0])
                {
                    pStartDomain = pStartDomain - fStartExtend;
                }
                if (m_bExtend[1])
                {
                    pEndDomain = pEndDomain + fEndExtend;
                }
            }
            else
            {
                // For a decreasing domain the signs flip, so each end still moves away from the
                // other.
                if (m_bExtend[0])
                {
                    pStartDomain = pStartDomain + fStartExtend;
                }
                if (m_bExtend[1])
                {
                    pEndDomain = pEndDomain - fEndExtend;
                }
            }
        }

        #endregion
    }

    #endregion
}
