/*
 * Draws a highlight annotation as one filled, rounded shape for each quad in m_oQuadPoints.
 * RebuildData draws into the annotation's form appearance, while the private no-appearance
 * renderer draws straight onto graphics. Both walk the corners of each quad in the order 0, 1, 3,
 * 2 and close the 1–3 and 2–0 sides with Bezier curves whose control points are offset by a radius
 * taken from the 0–2 diagonal. Both use Multiply blending at m_fOpacity, so whatever lies under
 * the highlight shows through darkened rather than covered. The renderer takes its own copies of
 * color, opacity, quads and Rect when it is created.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using System.Collections.Generic;
using System.Linq;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    public class AnnotationHighlight : AnnotationTextMarkup
    {
        public const string NAME = "DradeZa.Annotations.AnnotationHighlight";
        public override AnnotationTypeEnu TYPE { get { return AnnotationTypeEnu.Highlight; } }

        internal AnnotationHighlight(Page pParent, PDFDictionary pDict) : base(pParent, pDict) { }

        internal AnnotationHighlight(Page pParent) : base(pParent) { }

        public override BBColor DefaultTextColor
        {
            get
            {
                return BBColor.Yellow;
            }
        }

        /// <summary>
        /// Stores the localized subject in m_sSubject and, encoded as a PDF text string, under
        /// KEY_SUBJ, so the field and the dictionary hold the same text.
        /// </summary>
        public override void SetSubject()
        {
            m_sSubject = Resources.MsgSubjectHighlight;
            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }

        /// <summary>
        /// The same resource text that SetSubject writes, readable without an instance.
        /// </summary>
        public static string DefaultSubject
        {
            get
            {
                return Resources.MsgSubjectHighlight;
            }
        }

        /// <summary>
        /// The subtype is written after base.CreateDefault, so it replaces any subtype the base
        /// sets.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();
            m_oDict[KEY_SUBTYPE] = new PDFName(ANNOT_HIGHLIGHT);
        }

        protected override void RebuildData()
        {
            // The subtype is rewritten on every rebuild as well as in CreateDefault, so the
            // dictionary is a highlight whatever it held before.
            m_oDict[KEY_SUBTYPE] = new PDFName(ANNOT_HIGHLIGHT);
            FormObject lMainForm;
            FormObject lMainFormRef;
            bool lFormExists;
            bool lExtGsExists;
            // The outputs go unchanged to RebuildFormObject below, and lExtGsExists also gates the
            // resource change that follows.
            GetGroupFormObjects(true, out lMainForm, out lMainFormRef, out lFormExists, out lExtGsExists);
            PDFContentBuilder lBuilder = new PDFContentBuilder();

            if (lExtGsExists && lMainForm.GetResource(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
            {
                //The ExtGState needs to be moved to a different dictionary if we reuse the main form object
                lMainForm.SetResourcePtr(Annotation.RES_KEY_EXTGSTATE, Annotation.EXTENDED_GRAPHICS_STATE_NAME, null);
            }

            // One fill color serves every quad; each quad is filled on its own by the Fill at the
            // end of its loop pass.
            lBuilder.SetFillRGB(Color);

            //These need to be put in nice points drawn so that each one appears to be an oval highlight characteristic of Adobe and MSFT Word highlights
            foreach (BBPointF[] lPoints in m_oQuadPoints)
            {
                // Corner radius from the 0–2 diagonal: a diagonal of 42.426 gives lEdgeR = 10, so
                // larger quads get larger curves.
                float lEdgeR = GraphicUtil.LineLength(lPoints[0], lPoints[2]) / 4.2426f;
                // The path runs 0→1 straight, 1→3 curved, 3→2 straight and 2→0 curved, so the
                // straight runs are the 0–1 and 3–2 sides and the curves close the other two.
                lBuilder.MoveTo(lPoints[0]);
                lBuilder.LineTo(lPoints[1]);

                //Get bezier control points for the corner
                BBPointF lCurveC1 = GraphicUtil.GetNormalFromLine(GraphicUtil.GetNormalFromLine(lPoints[1], lPoints[0], -lEdgeR), lPoints[1], lEdgeR);
                // Each control point comes from two nested GetNormalFromLine offsets of ±lEdgeR
                // around a corner; the second curve below repeats this with the corners swapped
                // and the signs mirrored.
                BBPointF lCurveC2 = GraphicUtil.GetNormalFromLine(GraphicUtil.GetNormalFromLine(lPoints[3], lPoints[2], lEdgeR), lPoints[3], -lEdgeR);
                lBuilder.CurveTo(lCurveC1, lCurveC2, lPoints[3]);
                lBuilder.LineTo(lPoints[2]);

                lCurveC1 = GraphicUtil.GetNormalFromLine(GraphicUtil.GetNormalFromLine(lPoints[2], lPoints[3], -lEdgeR), lPoints[2], lEdgeR);
                lCurveC2 = GraphicUtil.GetNormalFromLine(GraphicUtil.GetNormalFromLine(lPoints[0], lPoints[1], lEdgeR), lPoints[0], -lEdgeR);
                lBuilder.CurveTo(lCurveC1, lCurveC2, lPoints[0]);

                lBuilder.Fill();
            }

            // Box around everything drawn, passed with the content stream to RebuildFormObject.
            BBRectangleF lBBox = lBuilder.GetBoundingBox(0.0f);
            // The appearance is rebuilt with Multiply blending at m_fOpacity before
            // base.RebuildData runs.
            RebuildFormObject(lMainForm, lMainFormRef, lFormExists, lExtGsExists, lBuilder, lBBox, "N", Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply, m_fOpacity, 1f);
            base.RebuildData();
        }

        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            return new NoApStreamRendererHighlight(this);
        }

        private class NoApStreamRendererHighlight : INoApStreamRenderer
        {
            private BBColor Color;
            private float m_fOpacity;
            private List<BBPointF[]> m_oQuadPoints;

            public NoApStreamRendererHighlight(AnnotationHighlight ann)
            {
                this.Color = ann.Color;
                this.m_fOpacity = ann.m_fOpacity;
                // Each quad array is copied, so later changes to the annotation's point arrays or
                // list don't alter what this renderer draws.
                this.m_oQuadPoints = ann.m_oQuadPoints.Select(points => points.ToArray()).ToList();
                this.Rect = ann.Rect;
            }

            public BBRectangleF Rect {get; private set;}

            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                BBColor lColor = pDrawParams.GetColor(this.Color);

                g.EnableBlendMode();
                // Opacity goes to both alpha arguments as a byte: 0.5 gives (byte)127.5 = 127.
                g.SetTransparencyState(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply, (byte)(m_fOpacity * 255), (byte)(m_fOpacity * 255));

                // set the opacity
                if (m_fOpacity < 1)
                {
                    lColor = BBColor.FromArgb((int)((byte)(m_fOpacity * 255)), lColor);
                }

                IPDFBrush lBrush = g.CreateBrush(lColor);
                // One brush and one path serve all quads; the path is filled and Reset on each
                // pass, so every quad is filled as its own figure rather than joined to the
                // previous ones.
                IPDFGraphicsPath lPath = g.CreateGraphicsPath();

                //These need to be put in nice points drawn so that each one appears to be an oval highlight characteristic of Adobe and MSFT Word highlights
                foreach (BBPointF[] lPoints in m_oQuadPoints)
                {
                    float lEdgeR = GraphicUtil.LineLength(lPoints[0], lPoints[2]) / 4.2426f;
                    lPath.AddLine(lPoints[0], lPoints[1]);

                    //Get bezier control points for the corner
                    BBPointF lCurveC1 = GraphicUtil.GetNormalFromLine(GraphicUtil.GetNormalFromLine(lPoints[1], lPoints[0], -lEdgeR), lPoints[1], lEdgeR);
                    BBPointF lCurveC2 = GraphicUtil.GetNormalFromLine(GraphicUtil.GetNormalFromLine(lPoints[3], lPoints[2], lEdgeR), lPoints[3], -lEdgeR);
                    // AddBezier names its start corner explicitly, matching the CurveTo in
                    // RebuildData that starts from the current point.
                    lPath.AddBezier(lPoints[1], lCurveC1, lCurveC2, lPoints[3]);
                    lPath.AddLine(lPoints[3], lPoints[2]);

                    lCurveC1 = GraphicUtil.GetNormalFromLine(GraphicUtil.GetNormalFromLine(lPoints[2], lPoints[3], -lEdgeR), lPoints[2], lEdgeR);
                    lCurveC2 = GraphicUtil.GetNormalFromLine(GraphicUtil.GetNormalFromLine(lPoints[0], lPoints[1], lEdgeR), lPoints[0], -lEdgeR);
                    lPath.AddBezier(lPoints[2], lCurveC1, lCurveC2, lPoints[0]);

                    g.FillPath(lBrush, lPath);

                    lPath.Reset();
                }

                lPath.Dispose();
                lBrush.Dispose();
            }
        }
    }
}
