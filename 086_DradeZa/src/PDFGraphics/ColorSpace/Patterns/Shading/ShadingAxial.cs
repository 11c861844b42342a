using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Functions;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Axial shading: a colour blend along the line from m_oStartPoint to m_oEndPoint, constant
    /// across lines perpendicular to it. It is rendered into one bitmap that is stretched over the
    /// fill bounds.
    /// </summary>
    internal class ShadingAxial : AShading
    {
        #region Constants
        private const string KEY_COORDS = "Coords";
        private const string KEY_DOMAIN = "Domain";
        private const string KEY_EXTEND = "Extend";
        private const int MAX_SINGLE_LINE = 1000000;
        #endregion

        #region Private Variables
        protected BBPointF m_oStartPoint;
        protected BBPointF m_oEndPoint;
        protected float[] m_fDomain;
        protected AFunction m_oFunction;
        protected AFunction[] m_oFunctions;
        protected bool[] m_bExtend;
        #endregion

        #region Constructor
        public ShadingAxial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
            : base(pPtrResolver, pResourceResolver, pDict, pStream)
        {
        }

        /// <summary>
        /// Builds a DeviceRGB shading of type 2 from a function and two points, with both ends
        /// extended. Parse then loads the fields from this dictionary, so every entry must be set
        /// before it runs.
        /// </summary>
        public ShadingAxial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, AFunction pFunction, BBPointF pStartPoint, BBPointF pEndPoint)
            : base(pPtrResolver, pResourceResolver)
        {
            m_oDict = new PDFDictionary();
            m_oStream = null;
            m_oDict["Type"] = new PDFName(KEY_SHADING, false);
            m_oDict[KEY_SHADINGTYPE] = new PDFNumberInt(0x02);
            m_oDict[KEY_COLORSPACE] = new PDFName("DeviceRGB", false);
            m_oDict[KEY_FUNCTION] = pFunction.Dict;
            var extend = new PDFArray();
            extend.Add(new PDFBool(true));
            extend.Add(new PDFBool(true));
            m_oDict[KEY_EXTEND] = extend;
            var points = new PDFArray();
            points.Add(new PDFNumberFloat(pStartPoint.X));
            points.Add(new PDFNumberFloat(pStartPoint.Y));
            points.Add(new PDFNumberFloat(pEndPoint.X));
            points.Add(new PDFNumberFloat(pEndPoint.Y));
            m_oDict[KEY_COORDS] = points;
            Parse();
        }

        protected override void Parse()
        {
            base.Parse();

            // Coords is required and must hold four numbers: start x, start y, end x, end y.
            var coords = m_oDict[KEY_COORDS] as PDFArray;
            PDFNumber x1 = coords[0] as PDFNumber;
            PDFNumber y1 = coords[1] as PDFNumber;
            PDFNumber x2 = coords[2] as PDFNumber;
            PDFNumber y2 = coords[3] as PDFNumber;
            m_oStartPoint = new BBPointF(x1.ValueFloat, y1.ValueFloat);
            m_oEndPoint = new BBPointF(x2.ValueFloat, y2.ValueFloat);

            m_fDomain = new float[2];
            var domain = m_oDict[KEY_DOMAIN] as PDFArray;
            if (domain != null)
            {
                m_fDomain[0] = (domain[0] as PDFNumber).ValueFloat;
                m_fDomain[1] = (domain[1] as PDFNumber).ValueFloat;
                //domain[0] and domain[1] can be anything but are supposed to be 0 and 1 by default.
            }
            else
            {
                m_fDomain[0] = 0f;
                m_fDomain[1] = 1f;
            }

            // Function is either one function returning all colour components, or an array of
            // functions, one per component. Exactly one of m_oFunction and m_oFunctions is set
            // afterwards.
            PDFObject functionObj = m_oDict[KEY_FUNCTION];
            if (functionObj is PDFArray) //Array of functions
            {
                m_oFunction = null;
                var functionArray = functionObj as PDFArray;
                m_oFunctions = new AFunction[functionArray.Length];
                for (int i = 0; i < functionArray.Length; ++i)
                {
                    m_oFunctions[i] = AFunction.FromPDFObject(m_oPtrResolver, functionArray[i]);
                }
            }
            else
            {
                m_oFunction = AFunction.FromPDFObject(m_oPtrResolver, functionObj);
                m_oFunctions = null;
            }
            // Extend defaults to false at both ends, so points outside the axis get the background
            // colour.
            m_bExtend = new bool[2];
            var extend = m_oDict[KEY_EXTEND] as PDFArray;
            if (extend != null)
            {
                m_bExtend[0] = (extend[0] as PDFBool).Value;
                m_bExtend[1] = (extend[1] as PDFBool).Value;
            }
            else
            {
                m_bExtend[0] = false;
                m_bExtend[1] = false;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// End colours are read back only when the function is FuncExpo; any other function gives
        /// null. The end parameter expression equals Domain[1].
        /// </summary>
        internal override List<BBColor> GetColors()
        {
            if (m_oFunction is FuncExpo)
            {
                int startColorCode = Calculate(m_fDomain[0]);
                int endColorCode = Calculate(m_fDomain[0] + (m_fDomain[1] - m_fDomain[0]));
                return new List<BBColor>() { BBColor.FromArgb(startColorCode), BBColor.FromArgb(endColorCode) };
            }
            return null;
        }

        /// <summary>
        /// Replaces the function with a linear FuncExpo over 0 to 1 holding the colours as RGB
        /// fractions, e.g. 255 becomes 1 and 51 becomes 0.2, and resets the shading's Domain to 0
        /// to 1 to match. The editor is told about the owning object before the dictionary changes.
        /// m_oFunctions is cleared so Calculate uses the new function.
        /// </summary>
        internal override void SetColors(IDocumentEditor pEditor, BBColor pColorStart, BBColor pColorEnd)
        {
            if (m_oFunction is FuncExpo)
            {
                m_oFunctions = null;
                m_oFunction = new FuncExpo(m_oPtrResolver, new float[] { 0f, 1f }, new float[] { pColorStart.R / 255f, pColorStart.G / 255f, pColorStart.B / 255f }, new float[] { pColorEnd.R / 255f, pColorEnd.G / 255f, pColorEnd.B / 255f }, 1f);
                pEditor.Edit(this.m_oDict.PDFXRefPtrParentRoot);
                this.m_oDict[KEY_FUNCTION] = m_oFunction.Dict;
                this.m_oDict.Remove(KEY_DOMAIN);
                m_fDomain = new float[] { 0f, 1f };
            }
        }

        /// <summary>
        /// Evaluates the colour at domain value pT and returns it as ARGB. With a function array,
        /// each function supplies one component from its first output.
        /// </summary>
        protected int Calculate(float pT)
        {
            float[] retVal = null;
            if (m_oFunction != null)
            {
                retVal = m_oFunction.Calculate(new float[] { pT });
            }
            else
            {
                retVal = new float[m_oFunctions.Length];
                for (int i = 0; i < m_oFunctions.Length; ++i)
                {
                    retVal[i] = m_oFunctions[i].Calculate(new float[] { pT })[0];
                }
            }
            return m_oColorSpace.ParseColor(retVal).ToArgb();
        }

        #endregion

        #region AShading Overrides
        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, DimParams pDimParams)
        {
            Fill(g, pBaseMatrix, pBounds, pDimParams);
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, DimParams pDimParams)
        {
            Fill(g, pBaseMatrix, pGraphicsPath.GetBounds(), pDimParams);
        }

        private void Fill(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, DimParams pDimParams)
        {
            // A zero width or height would give an image with no pixels, so nothing is drawn.
            if (pBounds.Width == 0 || pBounds.Height == 0) { return; }

            // Three corners of the bounds are mapped to device space. The two edge lengths, halved
            // and rounded up, give the image size, e.g. an edge 301 device pixels long gives 151
            // columns.
            var pts = new BBPointF[3]
            {
                new BBPointF(pBounds.X, pBounds.Y),
                new BBPointF(pBounds.X + pBounds.Width, pBounds.Y),
                new BBPointF(pBounds.X, pBounds.Y + pBounds.Height)
            };
            Util.GraphicUtil.TransformPoints(g.TransformElements, pts);
            float scaledWidth = (float)Math.Ceiling(Util.GraphicUtil.LineLength(pts[0], pts[1]) / 2f);
            float scaledHeight = (float)Math.Ceiling(Util.GraphicUtil.LineLength(pts[0], pts[2]) / 2f);
            int scWidth = (int)scaledWidth;
            int scHeight = (int)scaledHeight;

            // Axis vector from start to end. A zero component means the colour varies along one
            // image axis only, so the other axis needs one pixel.
            float xConstScaler = m_oEndPoint.X - m_oStartPoint.X;
            float yConstScaler = m_oEndPoint.Y - m_oStartPoint.Y;

            //The most common axial shading is horizontal. Use a height of 1 so we only process it
            //once. For rotated shadings, the rotation is handled by pattern transformation, so
            //no need to check for non-axis aligned transformation.
            if (yConstScaler == 0f)
            {
                scHeight = 1;

                // if there is an extreme case where the width is still too large, scale it down.
                // there is a limit on how big an image can be to be cached (this affects the rendering of some large files)
                if (scaledWidth > 1000000f)
                {
                    scWidth = MAX_SINGLE_LINE; // this should be plenty of resolution for desirable colors. Could be dropped down more
                }
            }
            else if (xConstScaler == 0f)
            {
                // The axis is vertical, so every column is the same and one column is enough.
                scWidth = 1;

                if (scaledHeight > 1000000f)
                {
                    scHeight = MAX_SINGLE_LINE; // this should be plenty of resolution for desirable colors. Could be dropped down more
                }

            }
            else if (scaledWidth > 1024f || scaledHeight > 1024f)
            {
                //images bigger than 1024x1024 hit renderer dimension constraints, and are also more expensive to render.
                //the larger side is scaled down to 1024.
                float tmp = 1024f / (scaledHeight > scaledWidth ? scaledHeight : scaledWidth);
                // Both sides shrink by the same factor to keep the aspect ratio, e.g. 2048 by 512
                // becomes 1024 by 256.
                scHeight = Math.Max(1, (int)(scaledHeight * tmp));
                scWidth = Math.Max(1, (int)(scaledWidth * tmp));
            }

            //Colors at both ends of the function domain, used for the extended areas.
            int startColor = Calculate(m_fDomain[0]);
            int endColor = Calculate(m_fDomain[0] + (m_fDomain[1] - m_fDomain[0]));

            //The parameter of a point P on the axis from the start point S to the end point E is
            //the projection of P - S onto E - S, divided by the squared length of E - S.

            float xStep = pBounds.Width / scWidth;
            // User-space distance covered by one image column or row, e.g. a width of 100 over 50
            // columns gives 2.
            float yStep = pBounds.Height / scHeight;
            float[] xValue = new float[scWidth];
            float yValue;
            float xPrime;
            // Reciprocal of the squared axis length, so each pixel multiplies instead of divides.
            // E.g. S = (0,0), E = (10,0), P = (5,3) gives 50 × 0.01 = 0.5.
            float denom = 1f / (xConstScaler * xConstScaler + yConstScaler * yConstScaler);
            int c = BBColor.Black.ToArgb();
            // Keyed by the exact parameter value. It stores the final pixel colour, after dimming,
            // so a cache hit must not be dimmed again. Values before the start or past the end are
            // cached only when dimming applies.
            var colorCache = new Dictionary<float, int>();

            //instead of writing pixels one at a time, the axial shading renders an image
            //and draws that as one piece, then transforms it to the pBounds.
            var bitmap = g.PDFGraphicsFactory.CreateRenderableBitmapNoInterpolation(scWidth, scHeight, new StripeBitsHandler((IntPtr scan0Fixed, int stride, int height) =>
            {
                unsafe
                {
                    int* scan0 = (int*)scan0Fixed;
                    //the x part of the projection is computed once per column and stored,
                    //rather than recalculated for each pixel.
                    for (int x_ind = 0; x_ind < scWidth; ++x_ind)
                    {
                        // Samples are taken at each pixel's top-left corner in user space, not at
                        // its centre.
                        xValue[x_ind] = xConstScaler * ((x_ind * xStep + pBounds.X) - m_oStartPoint.X) * denom;
                    }

                    for (int i = 0; i < scHeight; ++i)
                    {
                        yValue = yConstScaler * ((i * yStep + pBounds.Y) - m_oStartPoint.Y) * denom;
                        // stride is in bytes; each 32-bit ARGB pixel takes four, so a row is
                        // stride / 4 ints.
                        scan0 = (int*)scan0Fixed + (i * (stride / 4));
                        for (int j = 0; j < scWidth; j++)
                        {
                            xPrime = xValue[j] + yValue;
                            if (!colorCache.TryGetValue(xPrime, out c))
                            {
                                if (xPrime < 0)
                                {
                                    //before the start point
                                    c = m_bExtend[0] ? startColor : m_oBackgroundColor;
                                }

                                //past the end point
                                else if (xPrime > 1)
                                {
                                    c = m_bExtend[1] ? endColor : m_oBackgroundColor;
                                }

                                //between the start and end points
                                else
                                {
                                    c = Calculate(m_fDomain[0] + (m_fDomain[1] - m_fDomain[0]) * xPrime);
                                    colorCache[xPrime] = c;
                                }
                                // Dimming runs after the colour is chosen and overwrites any
                                // in-range entry cached above, so the cache keeps holding the
                                // final colour.
                                if (pDimParams.DimType != DimType.ColorBased)
                                {
                                    c = pDimParams.GetColorRGB(c);
                                    colorCache[xPrime] = c;
                                }
                            }
                            scan0[j] = c;//write the destination pixel
                        }
                    }
                }
            }));
            // Clips to the shading's BBox when it has one. The push here and the pop below use the
            // same test, so the graphics state stack stays balanced.
            if (!m_rBBox.IsEmpty)
            {
                g.PushGS(GSCloneEnum.Matrix);
                g.IntersectClip(m_rBBox);
            }
            // The bitmap is stretched to pBounds, so a one-pixel strip still covers the whole
            // area.
            g.DrawImage(bitmap, pBounds, null, null, PixelSnapMode.Grow);
            if (!m_rBBox.IsEmpty)
            {
                g.PopGS();
            }
        }
        #endregion
    }
}
