using System;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Exceptions;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Functions;
using DradeZa.PDFTypes.Matrices;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Class representing an axial shading, i.e. a shading of type 2 as described in <see cref="ShadingTypes"/>. This shading
    /// fills its background color with a gradient interpolated between two specified coordinates calculated by a <see cref="AFunction"/>.
    /// </summary>
    internal class ShadingAxial : AShading
    {
        private const string KEY_COORDS = "Coords";
        private const string KEY_DOMAIN = "Domain";
        private const string KEY_EXTEND = "Extend";
        /// <summary>
        /// Upper bound on the long side of the one-pixel-thick bitmap used when the gradient runs
        /// purely along one axis.
        /// </summary>
        private const int MAX_SINGLE_LINE = 1000000;

        /// <summary>
        /// An array of coordinates, in the form [x0 y0 x1 y1] assigned in the shading dictionary to the key Coords
        /// where the color is assigned 0 at (x0, y0) and one at (x1, y1)
        /// </summary>
        protected BBPointF m_oStartPoint;
        protected BBPointF m_oEndPoint;

        /// <summary>
        /// An array of two numbers, [t0, t1], in the shading dictionary which determines the range of values of parameter t
        /// which ultimately determines the colors. The value follows the notation of <see cref="AFunction"/>, i.e. the value
        /// is first assumed to be in the range t0 &lt; t &lt; t1, and the a linear mapping takes place in calculating the value
        /// which works out to D[0] + (D[1]-D[0])t instead of just D[0]+t
        /// </summary>
        protected float[] m_fDomain;

        /// <summary>
        /// A function from the PDF specification which governs the color changing as the t changes. If the function is not given as a
        /// single function then the array of functions they represent is given in m_oFunctions
        /// </summary>
        protected AFunction m_oFunction;
        protected AFunction[] m_oFunctions;

        /// <summary>
        /// Associated with the Extend key is an array of two values, possibly containing the values 
        /// true or false. Index 0 correspnds to the start of the color gradient, and an implied
        /// false value means that there will be no color change outside the range defined by m_oStartPoint.
        /// A value of true means that the color beyond the specified boundary will all just be the color at 
        /// the boundary (i.e. the color of m_oStartPoint or m_oEndPoint)
        /// </summary>
        protected bool[] m_bExtend;

        /// <summary>
        /// Initialize the axial shading with the given shading dictionary and shading stream.
        /// </summary>
        /// <param name="pPtrResolver"></param>
        /// <param name="pResourceResolver"></param>
        /// <param name="pDict">The axial shading dictionary</param>
        /// <param name="pStream">The axial shading stream</param>
        public ShadingAxial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver,
			PDFTypes.PDFDictionary pDict, PDFTypes.PDFStream pStream)
            : base(pPtrResolver, pResourceResolver, pDict, pStream)
        {

        }

        /// <summary>
        /// Construct an axial shading with the given function over the area defined by
        /// the given points
        /// <param name="pPtrResolver"></param>
        /// <param name="pResourceResolver"></param>
        /// <param name="pFunction">The function used for determing color</param>
        /// <param name="pStartPoint">The start point for the shading coordinates</param>
        /// <param name="pEndPoint">The end point for the shading coodinates</param>
        /// </summary>
        public ShadingAxial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, AFunction pFunction, BBPointF pStartPoint, BBPointF pEndPoint)
            : base(pPtrResolver, pResourceResolver)
        {
            // A shading built this way owns a fresh dictionary and has no stream, so Parse reads
            // back only what is written below.
            m_oDict = new PDFTypes.PDFDictionary();
			m_oStream = null;
            // Set up shading dictionary
            m_oDict["Type"] = new PDFTypes.PDFName(KEY_SHADING, false);
            m_oDict[KEY_SHADINGTYPE] = new PDFTypes.PDFNumberInt((int)ShadingTypes.Axial);
            m_oDict[KEY_COLORSPACE] = new PDFTypes.PDFName("DeviceRGB", false);

            // Only the function's dictionary is stored, so Parse rebuilds the function from it
            // rather than reusing pFunction.
            m_oDict[KEY_FUNCTION] = pFunction.Dict;

            // Both ends are extended, so areas outside the gradient line take the end colours
            // instead of the background.
            PDFTypes.PDFArray extend = new PDFTypes.PDFArray();
            extend.Add(new PDFTypes.PDFBool(true));
            extend.Add(new PDFTypes.PDFBool(true));
            m_oDict[KEY_EXTEND] = extend;

            PDFTypes.PDFArray arrCoords = new PDFTypes.PDFArray();
            arrCoords.Add(new PDFTypes.PDFNumberFloat(pStartPoint.X));
            arrCoords.Add(new PDFTypes.PDFNumberFloat(pStartPoint.Y));
            arrCoords.Add(new PDFTypes.PDFNumberFloat(pEndPoint.X));
            arrCoords.Add(new PDFTypes.PDFNumberFloat(pEndPoint.Y));
            m_oDict[KEY_COORDS] = arrCoords;

            // Parse must run last, after every key it reads has been written into the dictionary.
            Parse();
        }

        /// <summary>
        /// Parse the axial shading dictionary and stream
        /// </summary>
        protected override void Parse()
        {
            // The base parse runs first; the colour space and background used later are set up
            // there.
            base.Parse();

            //Coords
            var arrCoords = (PDFTypes.PDFArray)m_oDict[KEY_COORDS];
            var sx0 = (PDFTypes.PDFNumber)arrCoords[0];
            var sy0 = (PDFTypes.PDFNumber)arrCoords[1];
            var sx1 = (PDFTypes.PDFNumber)arrCoords[2];
            var sy1 = (PDFTypes.PDFNumber)arrCoords[3];
            m_oStartPoint = new BBPointF(sx0.ValueFloat, sy0.ValueFloat);
            m_oEndPoint = new BBPointF(sx1.ValueFloat, sy1.ValueFloat);

            //Domain
            m_fDomain = new float[2];
            var arrDomain = m_oDict[KEY_DOMAIN] as PDFTypes.PDFArray;
            // A missing Domain falls back to [0 1], so t runs from 0 at the start point to 1 at
            // the end point.
            if (arrDomain != null)
            {
                m_fDomain[0] = ((PDFTypes.PDFNumber)arrDomain[0]).ValueFloat;
                m_fDomain[1] = ((PDFTypes.PDFNumber)arrDomain[1]).ValueFloat;
            }
            else
            {
                m_fDomain[0] = 0f;
                m_fDomain[1] = 1f;
            }

            //Function
            var f = m_oDict[KEY_FUNCTION];
            // An array of functions means one function per colour component, each giving a single
            // output; exactly one of m_oFunction and m_oFunctions is non-null after this.
            if (f is PDFTypes.PDFArray)
            {
                m_oFunction = null;
                var array = (PDFTypes.PDFArray)f;
                m_oFunctions = new AFunction[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    m_oFunctions[i] = AFunction.FromPDFObject(m_oPtrResolver, array[i]);
                }
            }
            else
            {
                m_oFunction = AFunction.FromPDFObject(m_oPtrResolver, f);
                m_oFunctions = null;
            }

            //Extend
            m_bExtend = new bool[2];
            // A missing Extend means neither end is extended, so pixels beyond either end get the
            // background colour.
            var arrExtend = m_oDict[KEY_EXTEND] as PDFTypes.PDFArray;
            if (arrExtend != null)
            {
                m_bExtend[0] = ((PDFTypes.PDFBool)arrExtend[0]).Value;
                m_bExtend[1] = ((PDFTypes.PDFBool)arrExtend[1]).Value;
            }
            else
            {
                m_bExtend[0] = false;
                m_bExtend[1] = false;
            }
        }

        /// <summary>
        /// Try to extract two colors as in the start and end color of the axial shading.
        /// This only works if the shading is using an exponential function
        /// otherwise it returns null;
        /// </summary>
        internal override List<BBColor> GetColors()
        {
            // Only a single exponential function is handled; an array of functions or any other
            // function type yields null.
            var f = m_oFunction as FuncExpo;
            if (f != null)
            {
                int c0 = Calculate(m_fDomain[0]);
                // This sum reduces to m_fDomain[1], the end of the domain.
                int c1 = Calculate(m_fDomain[0] + (m_fDomain[1] - (m_fDomain[0])));
                
                return new List<BBColor>() {
                    BBColor.FromArgb(c0),
                    BBColor.FromArgb(c1)
                };
            }
            return null;
        }

        /// <summary>
        /// Set the color endpoints for an axial shading which uses an exponential function. Otherwise
        /// this does nothing.
        /// </summary>
        /// <param name="pEditor"></param>
        /// <param name="pColorStart"></param>
        /// <param name="pColorEnd"></param>
        internal override void SetColors(IDocumentEditor pEditor, BBColor pColorStart, BBColor pColorEnd)
        {
            // The replacement is written only when the current function is exponential, so other
            // shadings are left unchanged.
            var f = m_oFunction as FuncExpo;
            if (f != null)
            {
                // The new function maps [0 1] linearly (exponent 1) from the start RGB to the end
                // RGB, each channel scaled from 0..255 to 0..1; for example R 255 becomes 1.0. The
                // shading's Domain is reset to [0 1] to match.
                m_oFunctions = null;
                m_oFunction = new FuncExpo(
                    m_oPtrResolver,
                    new float[] { 0f, 1f },
                    new float[] { pColorStart.R / 255f, pColorStart.G / 255f, pColorStart.B / 255f },
                    new float[] { pColorEnd.R / 255f, pColorEnd.G / 255f, pColorEnd.B / 255f },
                    1
                );
                // The object is marked as edited before the dictionary changes, so the editor
                // records the change against its parent root.
                pEditor.Edit(m_oDict.PDFXRefPtrParentRoot);
                m_oDict[KEY_FUNCTION] = m_oFunction.Dict;
                m_oDict.Remove(KEY_DOMAIN);
                m_fDomain = new float[] { 0f, 1f };
            }
        }

        /// <summary>
        /// Calculate the single, unclamped ARGB int representation of the color at the given
        /// point in the shading gradient depending on the function used
        /// </summary>
        /// <param name="pT">The unclamped position pT between the start and end points of the gradient line</param>
        /// <returns>The ARGB int representation of the color, calculated by the underlying function of this shading</returns>
        protected int Calculate(float pT)
        {
            float[] results = null;
            if (m_oFunction != null)
            {
                results = m_oFunction.Calculate(new[] { pT });
            }
            else
            {
                // Each per-component function is called with the same t, and only its first output
                // is kept.
                results = new float[m_oFunctions.Length];
                for (int i = 0; i < m_oFunctions.Length; i++)
                {
                    results[i] = m_oFunctions[i].Calculate(new[] { pT })[0];
                }
            }
            return m_oColorSpace.ParseColor(results).ToArgb();
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            Fill(g, pBaseMatrix, pBounds, pDim, pDimValue);
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue)
        {
            Fill(g, pBaseMatrix, pGraphicsPath.GetBounds(), pDim, pDimValue);
        }

        /// <summary>
        /// Fill a given path using the color gradient in this axial shading
        /// </summary>
        /// <param name="g">The APDFGraphics into which the result is rendered.</param>
        /// <param name="pBounds">The bounding box within which the shading is to be painted.</param>
        /// <param name="pDim">Whether or not the pattern is to be filled dimmed or not</param>
        /// <param name="pBaseMatrix">The default coordinate system in effect when the Pattern is installed.</param>
        /// <param name="pDimValue">The value with which to dim the shading</param>
        private void Fill(APDFGraphics g, BBMatrix pBaseMatrix,
            BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            // check to see if the bounds are empty. 
            if (pBounds.Width == 0 || pBounds.Height == 0)
                return;

            //Figure out how big this needs to be. 1024 is the maximum the compensation algorithm can deal with
            BBPointF[] points = {new BBPointF(pBounds.X, pBounds.Y), 
                new BBPointF(pBounds.X + pBounds.Width, pBounds.Y), 
                new BBPointF(pBounds.X, pBounds.Y + pBounds.Height)
            };
            GraphicUtil.TransformPoints(g.TransformElements, points);
            // The size is half the device-space length of each side, rounded up; for example a
            // 3000-unit side gives 1500 pixels.
            float fWidth = (float)Math.Ceiling(GraphicUtil.LineLength(points[0], points[1]) / 2f);
            float fHeight = (float)Math.Ceiling(GraphicUtil.LineLength(points[0], points[2]) / 2f);

            int scaledWidth = (int)fWidth;
            int scaledHeight = (int)fHeight;
            float xConstScaler = m_oEndPoint.X - m_oStartPoint.X;
            float yConstScaler = m_oEndPoint.Y - m_oStartPoint.Y;
            IRenderableBitmap cache;
            // A gradient with no change in y is constant down each column, so one row is enough; a
            // gradient with no change in x likewise needs one column.
            if (yConstScaler == 0)
            {
                scaledHeight = 1;
                if (fWidth > MAX_SINGLE_LINE)
                {
                    scaledWidth = MAX_SINGLE_LINE;
                }
            }
            else if (xConstScaler == 0)
            {
                scaledWidth = 1;
                if (fHeight > MAX_SINGLE_LINE)
                {
                    scaledHeight = MAX_SINGLE_LINE;
                }
            }
            //If the iamge is too wide or too tall, we have to scale it down before we resize, interpolate, and plot the pixels
            else if (fWidth > 1024f || fHeight > 1024f)
            {
                float scaler = 1024f / (fHeight > fWidth ? fHeight : fWidth);
                scaledHeight = Math.Max(1, (int)(fHeight * scaler));
                scaledWidth = Math.Max(1, (int)(fWidth * scaler));
            }

            int startColor = Calculate(m_fDomain[0]);
            int endColor = Calculate(m_fDomain[0] + (m_fDomain[1] - (m_fDomain[0])));

            // scale bounds and pass to draw image
            var fScaleX = pBounds.Width / scaledWidth;
            var fScaleY = pBounds.Height / scaledHeight;

            var xValue = new float[scaledWidth];
            // The reciprocal squared length of the gradient vector; projecting a point onto the
            // vector and multiplying by this gives t, which is 0 at the start point and 1 at the
            // end.
            float denom = 1f / (xConstScaler * xConstScaler + yConstScaler * yConstScaler);

            // Holds the colour for each projected t value, so pixels on the same line of equal t
            // reuse one function call.
            int color = BBColor.Black.ToArgb();
            var colorCache = new Dictionary<float, int>();
            cache = g.PDFGraphicsFactory.CreateRenderableBitmapNoInterpolation(scaledWidth, scaledHeight,
                new StripeBitsHandler((scan0Fixed, stride, height) =>
                {
                    unsafe
                    {
                        int* ptr = (int*)(void*)scan0Fixed;

                        // The x part of the projection depends only on the column, so it is worked
                        // out once and reused for every row.
                        for (int x = 0; x < scaledWidth; x++)
                        {
                            xValue[x] = xConstScaler * (((x * (fScaleX)) + pBounds.X - m_oStartPoint.X)) * denom;
                        }
                        //Work out all the colors needed for the picture
                        for (int y = 0; y < scaledHeight; y++)
                        {
                            float yValue = yConstScaler * ((y * (fScaleY) + pBounds.Y - m_oStartPoint.Y)) * denom;

                            // The stride is in bytes, so dividing by 4 gives the row length in
                            // 32-bit pixels.
                            ptr = ((int*)(void*)scan0Fixed) + (y * (stride / 4));
                            for (int x = 0; x < scaledWidth; x++)
                            {
                                //Cache the colors as necessary to speed up drawing
                                float xPrime = xValue[x] + yValue;
                                if (!colorCache.TryGetValue(xPrime, out color))
                                {
                                    // Values below 0 lie before the start point and values above 1
                                    // lie past the end; neither is stored in colorCache, so they
                                    // are worked out again each time.
                                    if (xPrime < 0)
                                    {
                                        //If we are extended then use the start color because we are perpindicular to the start segment
                                        color = m_bExtend[0] ? startColor : m_oBackgroundColor;
                                    }
                                    else if (xPrime > 1)
                                    {
                                        //If we are extended then use the end color because we are perpindicular to the end segment
                                        color = m_bExtend[1] ? endColor : m_oBackgroundColor;
                                    }
                                    else
                                    {
                                        // t is mapped from 0..1 into the domain: D0 + (D1 - D0) *
                                        // t.
                                        color = colorCache[xPrime] =
                                            Calculate(m_fDomain[0] + (m_fDomain[1] - (m_fDomain[0])) * xPrime);
                                    }
                                    if (pDim)
                                    {
                                        //Dim the color if we are shading a dim path
                                        var c = (byte)(((DeviceGray.ToGrayScale(color) * pDimValue) >> 8) +
                                                (0xff - pDimValue));
                                        color = colorCache[xPrime] = unchecked((int)0xff000000 | ((c << 8 | c) << 8 | c));
                                    }
                                }
                                ptr[x] = color;
                            }
                        }
                    }
                }));
            // The shading's own BBox clips the drawing; the graphics state is pushed first so the
            // clip is removed again by PopGS.
            if (!m_rBBox.IsEmpty)
            {
                g.PushGS(GSCloneEnum.Matrix);
                g.IntersectClip(m_rBBox);
            }
            g.DrawImage(cache, pBounds, (Action)null, default(CancellationToken?), PixelSnapMode.Grow);
            if (!m_rBBox.IsEmpty)
            {
                g.PopGS();
            }
        }
    }
}
