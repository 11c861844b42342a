/*
 * Draws underline and squiggly text markup over the quads from AnnotationTextMarkup. ParseData
 * maps the dictionary's Subtype onto a mode, and RebuildData writes the mode back to Subtype and
 * IT. RebuildData then produces appearance content: for each quad, either a straight line or a
 * wave along its 2–3 edge. BuildSquiggly computes the wave's vertices and passes them to move-to
 * and line-to callbacks, so the content builder and the renderer used without an appearance stream
 * share the same geometry. NoApStreamRendererUnderline copies the annotation's color, opacity,
 * border width, quads, mode and rect when constructed, and draws with APDFGraphics.
 */
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591
namespace DradeZa.Annotations
{
    public class AnnotationUnderline : AnnotationTextMarkup
    {
        public const string NAME = "DradeZa.Annotations.AnnotationUnderline";

        private const string KEY_UNDERLINE = "Underline";
        private const string KEY_SQUIGGLY = "Squiggly";
        private const string KEY_IT_UNDERLINE = "Underline"; // underline can be used with squiggly
        /// <summary>
        /// Public field also exposed through Mode. For a dictionary-based instance it keeps the
        /// enum default, Underline, unless ParseData recognises the Subtype.
        /// </summary>
        public UnderlineModeEnum m_eUnderlineMode;

        /// <summary>
        /// SetSubject, RebuildData and both drawing paths branch only on Underline and Squiggly;
        /// for PDF or Classic their switches take no case.
        /// </summary>
        public enum UnderlineModeEnum
        {
            Underline, Squiggly, PDF, Classic
        }

        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.Underline; }
        }

        internal AnnotationUnderline(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
        }

        internal AnnotationUnderline(Page pParent, UnderlineModeEnum pMode)
            : base(pParent)
        {
            // Sets the mode for a new annotation; RebuildData later derives Subtype and IT from
            // it.
            m_eUnderlineMode = pMode;
        }

        public override BBColor DefaultTextColor
        {
            get { return BBColor.FromArgb(0, 255, 0); }
        }

        public UnderlineModeEnum Mode
        {
            get { return m_eUnderlineMode; }
            set { m_eUnderlineMode = value; }
        }

        public override void SetSubject()
        {
            // For modes other than Underline and Squiggly, the current m_sSubject is kept and
            // still written to the dictionary.
            switch (m_eUnderlineMode)
            {
                case UnderlineModeEnum.Underline:
                    m_sSubject = Resources.MsgSubjectUnderline;
                    break;

                case UnderlineModeEnum.Squiggly:
                    m_sSubject = Resources.MsgSubjectSquiggly;
                    break;
            }
            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }

        // Creates default but not fully functional annotation
        protected override void CreateDefault()
        {
            base.CreateDefault();
            // Subtype starts as Underline; RebuildData replaces it with Squiggly when that mode is
            // set.
            m_oDict[KEY_SUBTYPE] = new PDFName(KEY_UNDERLINE, false);
        }

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // A Subtype other than these two names leaves the mode unchanged.
            switch (m_sSubType)
            {
                case KEY_UNDERLINE:
                    m_eUnderlineMode = UnderlineModeEnum.Underline;
                    break;

                case KEY_SQUIGGLY:
                    m_eUnderlineMode = UnderlineModeEnum.Squiggly;
                    break;
            }
        }

        protected override void RebuildData()
        {
            // Underline mode removes IT, while Squiggly mode writes Subtype Squiggly together with
            // IT Underline.
            switch (m_eUnderlineMode)
            {
                case UnderlineModeEnum.Underline:
                    m_oDict[KEY_SUBTYPE] = new PDFName(KEY_UNDERLINE, false);
                    m_oDict.Remove(KEY_IT);
                    break;

                case UnderlineModeEnum.Squiggly:
                    m_oDict[KEY_SUBTYPE] = new PDFName(KEY_SQUIGGLY, false);
                    m_oDict[KEY_IT] = new PDFName(KEY_IT_UNDERLINE, false); // tell acrobat that it is really a squiggly underline
                    break;
            }

            bool lbNoAp;
            // lbNoAp comes back from GetAppearanceStream and is passed on to RebuildFormObject
            // together with the new content.
            FormObject lfoAppearance = GetAppearanceStream(out lbNoAp).FormObject;

            PDFContentBuilder lContent = new PDFContentBuilder();
            // just graphics state should be necessary
            if (m_fOpacity != 1.0f)
            {
                // Opacity below or above 1 is stored as both fill and stroke alpha in the form's
                // extended graphics state, which the content then selects by name.
                PDFExtendedGraphicsState lExtGraphicsState = Annotation.GetExtendedGraphicsState(lfoAppearance);
                lExtGraphicsState.AlphaFill = m_fOpacity;
                lExtGraphicsState.AlphaStroke = m_fOpacity;
                lContent.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }

            // Set stroke color
            lContent.SetStrokeRGB(Color);

            foreach (BBPointF[] points in m_oQuadPoints)
            {
                // The quad height is the distance from corner 0 to corner 2, and the depth offset
                // is about one seventh of it. For example, a height of 14 gives an offset of about
                // 2.0 and an underline width of 14·4/64 = 0.875.
                float lHeight = GraphicUtil.LineLength(points[0], points[2]);
                float lDepthOffsetFactor = lHeight * 0.1428f; // units of depth offset

                switch (m_eUnderlineMode)
                {
                    case UnderlineModeEnum.Underline:
                        float lLineWidth = lHeight * LINE_WIDTH_RATIO;
                        lContent.SetLineWidth(lLineWidth);

                        // Both line ends are taken at the depth offset from corners 3 and 2, with
                        // the sign flipped for the swapped direction.
                        BBPointF lPoint1 = GraphicUtil.GetNormalFromLine(points[3], points[2], lDepthOffsetFactor);
                        BBPointF lPoint2 = GraphicUtil.GetNormalFromLine(points[2], points[3], -(lDepthOffsetFactor));

                        lContent.MoveTo(lPoint1);
                        lContent.LineTo(lPoint2);
                        lContent.Stroke();
                        break;

                    case UnderlineModeEnum.Squiggly:
                        // just 1/3 of line width as there are 3 chained lines belonging together
                        float lValue = lHeight * LINE_WIDTH_RATIO * (1.0f / 3.0f);
                        // For example, a height of 14 gives a wave stroke width of about 0.29.
                        lContent.SetLineWidth(lValue);
                        lContent.SetLineJoin(1); // line joints set to round
                        lContent.SetLineCap(1); // line_cap set to round
                        lContent.SetMiterLimit(10);

                        // The callbacks forward BuildSquiggly's vertices to the content builder,
                        // and each quad's wave is stroked once after all its vertices.
                        BuildSquiggly(points, lHeight, lDepthOffsetFactor,
                            pPoint =>
                            {
                                lContent.MoveTo(pPoint);
                            }, pPoint =>
                            {
                                lContent.LineTo(pPoint);
                            });
                        lContent.Stroke();

                        break;
                }
            }

            // The form's bounding box is taken from the drawn content, with a margin of 0.
            BBRectangleF lBoundingBox = lContent.GetBoundingBox(0f);

            RebuildFormObject(lfoAppearance, lbNoAp, lContent, lBoundingBox);

            // The base rebuild runs after the appearance form has been rebuilt.
            base.RebuildData();
        }

        /// <summary>
        /// Walks the 2–3 edge of one quad in steps of a quarter of pHeight. GetLineIndent places
        /// the points along the edge. Each step emits a point near the edge (pm0), a peak offset by
        /// frequency plus amplitude (pm1), and usually a point back near the edge (pm2). For height
        /// 16, line weight is 0.222, wavelength 4, frequency 0.5 and amplitude 2.222. An edge of
        /// length 10 gives full waves at 0 and 4 and a half-length final wave at 8. pOffset is not
        /// read in this method.
        /// </summary>
        public static void BuildSquiggly(BBPointF[] pQuadPoints, float pHeight, float pOffset, HandlerPointF pMoveToHandler, HandlerPointF pLineToHandler)
        {
            float lLineWeight = pHeight / 72.0f;
            float lWaveLength = 0.25f * pHeight;

            float lFrequency = lLineWeight * 2 + lLineWeight / 4;
            float lAmplitude = 0.16666667f * pHeight - (lLineWeight * 2);

            float lLength = GraphicUtil.LineLength(pQuadPoints[2], pQuadPoints[3]);
            float lX = 0f;
            // A zero or negative edge length or wave step draws nothing.
            while (lX < lLength && lWaveLength > 0f)
            {
                // A positive lDiff means a full wave would overrun the edge end. It is then turned
                // into the remaining length, for example 8+4−10 = 2 overrun and 4−2 = 2 left.
                float lDiff = lX + lWaveLength - lLength;
                bool lFinalPeak = lDiff > 0;

                bool lOneTampWave = false;
                BBPointF p0 = GraphicUtil.GetLineIndent(pQuadPoints[2], pQuadPoints[3], -lX);
                BBPointF p1, p2;
                if (lFinalPeak)
                {
                    lDiff = lWaveLength - lDiff;
                    // With less than half a wave left, the step draws a single segment that ends
                    // at corner 3 side. Its height is scaled by the remaining fraction, so an edge
                    // of 9 leaves 1/4 and reaches half the amplitude.
                    if (lDiff < (lWaveLength / 2))
                    {
                        p1 = pQuadPoints[3];
                        p2 = BBPointF.Empty;
                        lOneTampWave = true;
                    }
                    else
                    {
                        p1 = GraphicUtil.GetLineIndent(pQuadPoints[2], pQuadPoints[3], -(lX + lWaveLength / 2));
                        p2 = pQuadPoints[3];
                    }
                }
                else
                {
                    p1 = GraphicUtil.GetLineIndent(pQuadPoints[2], pQuadPoints[3], -(lX + lWaveLength / 2));
                    p2 = GraphicUtil.GetLineIndent(pQuadPoints[2], pQuadPoints[3], -(lX + lWaveLength));
                }

                BBPointF pm0 = GraphicUtil.GetNormalFromLine(p0, pQuadPoints[3], -lFrequency);
                BBPointF pm1 = BBPointF.Empty;
                BBPointF pm2 = BBPointF.Empty;
                if (lFinalPeak)
                {
                    if (lOneTampWave)
                    {
                        /* final peaks work slightly differently. Draw from p1 up to p0 */
                        float lFactor = lDiff / lWaveLength;
                        pm1 = GraphicUtil.GetNormalFromLine(p1, pQuadPoints[2], lFrequency + lAmplitude * lFactor * 2);
                    }
                    else
                    {
                        // lFactor is one minus the remaining fraction. For example, 2 of 4
                        // remaining gives 0.5, so the final point sits at frequency plus the full
                        // amplitude.
                        float lFactor = 1.0f - (lDiff / lWaveLength);
                        /* draw from p0 to p1 */
                        pm1 = GraphicUtil.GetNormalFromLine(p1, pQuadPoints[3], -(lFrequency + lAmplitude));
                        pm2 = GraphicUtil.GetNormalFromLine(p2, pQuadPoints[2], lFrequency + lAmplitude * lFactor * 2);
                    }
                }
                else // normal wave
                {
                    pm1 = GraphicUtil.GetNormalFromLine(p1, pQuadPoints[3], -(lFrequency + lAmplitude));
                    pm2 = GraphicUtil.GetNormalFromLine(p2, pQuadPoints[3], -lFrequency);
                }

                // lX is exactly 0 only on the first pass, because it starts at 0 and grows by a
                // positive wavelength, so only the first vertex is a move-to.
                if (lX == 0.0f)
                {
                    pMoveToHandler(pm0);
                }
                else
                {
                    pLineToHandler(pm0);
                }
                pLineToHandler(pm1);

                bool lNaNPoint = float.IsNaN(pm2.X) || float.IsNaN(pm2.Y);
                // pm2 is skipped for the single-segment final wave and whenever it holds NaN
                // coordinates.
                if (!lOneTampWave && lNaNPoint == false)
                {
                    pLineToHandler(pm2);
                }

                // shift p0 to next waveform
                lX += lWaveLength;
            } // while lX < lLength
        }

        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory,
            IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            // The renderer takes a copy of the annotation's current state, so it draws what the
            // annotation held when this call was made.
            return new NoApStreamRendererUnderline(this);
        }

        class NoApStreamRendererUnderline : Annotation.INoApStreamRenderer
        {
            public BBRectangleF Rect { get; private set; }

            private BBColor Color;
            private float m_fOpacity;
            private float m_fBorderWidth;
            private List<BBPointF[]> m_oQuadPoints;
            private UnderlineModeEnum m_eUnderlineMode;

            public NoApStreamRendererUnderline(AnnotationUnderline ann)
            {
                Color = ann.Color;
                m_fOpacity = ann.m_fOpacity;
                m_fBorderWidth = ann.m_fBorderWidth;
                // Each quad array is copied with ToArray, so later in-place edits of the
                // annotation's quads do not change this renderer's points.
                m_oQuadPoints = ann.m_oQuadPoints.Select(points => points.ToArray()).ToList();
                m_eUnderlineMode = ann.m_eUnderlineMode;
                Rect = ann.Rect;
            }

            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF,
                int pProgressID, DrawParams pDrawParams)
            {
                BBColor lMergedColor = pDrawParams.GetColor(Color);
                if (m_fOpacity < 1.0f)
                {
                    // Opacity below 1 becomes the alpha byte; for example, 0.5 gives (byte)127.5,
                    // which is 127.
                    lMergedColor = BBColor.FromArgb((byte)(m_fOpacity * 255), lMergedColor);
                }
                // A zero border width is replaced by 0.01. In both modes the pen width is then
                // overwritten for each quad from its height.
                IPDFPen lPen = g.CreatePen(lMergedColor, m_fBorderWidth == 0 ? 0.01f : m_fBorderWidth);

                foreach (BBPointF[] points in m_oQuadPoints)
                {
                    float lHeight = GraphicUtil.LineLength(points[0], points[2]);
                    float lDepthOffsetFactor = lHeight * 0.1428f; // units of depth offset

                    switch (m_eUnderlineMode)
                    {
                        case UnderlineModeEnum.Underline:
                            float lLineWidth = lHeight * LINE_WIDTH_RATIO;
                            lPen.Width = lLineWidth;

                            BBPointF lPoint1 = GraphicUtil.GetNormalFromLine(points[3], points[2], lDepthOffsetFactor);
                            BBPointF lPoint2 = GraphicUtil.GetNormalFromLine(points[2], points[3], -(lDepthOffsetFactor));

                            g.DrawLine(lPen, lPoint1, lPoint2);
                            break;

                        case UnderlineModeEnum.Squiggly:
                            // just 1/3 of line width as there are 3 chained lines belonging together
                            float lValue = lHeight * LINE_WIDTH_RATIO * (1.0f / 3.0f);
                            lPen.Width = lValue;
                            lPen.MiterLimit = 10;
                            lPen.StrokeLineJoin = PDFLineJoin.Round;
                            lPen.StrokeLineCap = PDFLineCap.Round;

                            IPDFGraphicsPath lPath = g.CreateGraphicsPath();
                            // The move callback closes the previous figure, except on the first
                            // vertex, and remembers the point. The line callback adds a segment
                            // from the remembered point. Each quad gets its own path, which is
                            // disposed after drawing.
                            bool first = true;
                            BBPointF cachePoint = BBPointF.Empty;

                            BuildSquiggly(points, lHeight, lDepthOffsetFactor,
                                pPoint =>
                                {
                                    if (!first)
                                        lPath.CloseFigure();
                                    first = false;
                                    cachePoint = pPoint;
                                },
                                pPoint =>
                                {
                                    lPath.AddLine(cachePoint, pPoint);
                                    cachePoint = pPoint;
                                });
                            g.DrawPath(lPen, lPath);
                            lPath.Dispose(); // dispose unmanaged resources

                            break;
                    }
                }
                // dispose unmanaged resources
                lPen.Dispose();
            }
        }
    }
}
#pragma warning restore 1591
