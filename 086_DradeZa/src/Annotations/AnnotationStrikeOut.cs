/*
 * Builds and draws a PDF strikeout text-markup annotation. RebuildData writes the subtype and IT
 * entries, then builds an appearance stream with one stroked line per quad in m_oQuadPoints, saves
 * it through RebuildFormObject and only then runs the base rebuild. GetNoApStreamRenderer returns
 * a nested renderer that copies the annotation's state when it is created and draws the same lines
 * straight onto a graphics surface. Both paths place each line with GraphicUtil.GetNormalFromLine,
 * using an offset of 0.4286 times the distance from quad point 0 to quad point 2.
 */
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Strikes out text annotation
    /// </summary>
    public class AnnotationStrikeOut : AnnotationTextMarkup
    {
        /// <summary>
        /// Constants
        /// </summary>
        public const string NAME = "DradeZa.Annotations.AnnotationStrikeOut";
        /// <summary>
        /// Name written to the IT entry only when this annotation replies to an AnnotationCaret.
        /// </summary>
        private const string KEY_IT_STRIKEOUTTEXTEDIT = "StrikeOutTextEdit";

        #region Properties

        /// <summary>
        ///     Overridden. Gets the association type for this annotation (strikeout).
        /// </summary>
        public override AnnotationTypeEnu TYPE { get { return AnnotationTypeEnu.StrikeOut; } }

        #endregion Properties

        #region Constructors

        internal AnnotationStrikeOut(Page pParent, PDFDictionary pDict) : base(pParent, pDict) {}

        internal AnnotationStrikeOut(Page pParent) : base(pParent) {}

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Overridden. Gets the default text color for the strikeout text annotation. (Red)
        /// </summary>
        public override BBColor DefaultTextColor { get { return BBColor.Red; } }

        /// <summary>
        /// Sets the subject of the annotation
        /// </summary>
        public override void SetSubject()
        {
            // The subject is kept in the field and also written, encoded as a PDF text string,
            // under KEY_SUBJ.
            m_sSubject = Properties.Resources.MsgSubjectCrossOut;
            m_oDict[KEY_SUBJ] = new PDFTypes.Extended.PDFTextString(m_sSubject).Encode();
        }
        #endregion Methods

        protected override void CreateDefault()
        {
            base.CreateDefault();
            // Runs after base.CreateDefault, so the strikeout subtype is the value left in the
            // dictionary.
            m_oDict[KEY_SUBTYPE] = new PDFTypes.PDFName(ANNOT_STRIKEOUT, false);
        }

        protected override void RebuildData()
        {
            // Written again on every rebuild, so a dictionary loaded from a file also ends up with
            // this subtype.
            m_oDict[KEY_SUBTYPE] = new PDFTypes.PDFName(ANNOT_STRIKEOUT, false);

            // Adds strikeoutTextEdit as its IT property if it is in reply to a Caret annotation
            if (m_oInReplyTo is AnnotationCaret)
                m_oDict[KEY_IT] = new PDFTypes.PDFName(KEY_IT_STRIKEOUTTEXTEDIT, false);
            else
                m_oDict.Remove(KEY_IT);

            // bIndirect is passed on to RebuildFormObject when the changes are saved.
            FormObject oFormObject = GetAppearanceStream(out var bIndirect).FormObject;

            var builder = new PDFContentBuilder();

            // Exact comparison: only a fully opaque annotation skips the graphics state. Otherwise
            // both fill and stroke alpha are set on the form's extended state, and the content
            // refers to that state by name.
            if (m_fOpacity != 1f)
            {
                // Makes annotation translucent.
                var extGstate = GetExtendedGraphicsState(oFormObject);
                extGstate.AlphaFill = m_fOpacity;
                extGstate.AlphaStroke = m_fOpacity;
                
                builder.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }

            // One stroke color is used for every quad's line.
            builder.SetStrokeRGB(Color);

            foreach (var oQuad in m_oQuadPoints)
            {
                // Example: if points 0 and 2 are 12 units apart, lineOffset is 12 × 0.4286 =
                // 5.1432.
                var width       = GraphicUtil.LineLength(oQuad[0], oQuad[2]);
                var lineWidth   = width * LINE_WIDTH_RATIO;
                var lineOffset  = width * 0.4286f; //This this offset used to scale the layout of the strikethrough. ex. *0 = none / *1 = whole line.

                builder.SetLineWidth(lineWidth);
                // The start is taken from edge 3→2 with +offset, and the end from edge 2→3 with
                // −offset.
                var tlStart = GraphicUtil.GetNormalFromLine(oQuad[3], oQuad[2], lineOffset);
                var brEnd   = GraphicUtil.GetNormalFromLine(oQuad[2], oQuad[3], -lineOffset);
                builder.MoveTo(tlStart);
                builder.LineTo(brEnd);
                builder.Stroke();
            }

            // The box is measured from the built content and passed with it to RebuildFormObject.
            var cBBox = builder.GetBoundingBox(0);

            //Save Form Object Changes
            RebuildFormObject(oFormObject, bIndirect, builder, cBBox);
            
            base.RebuildData();
        }

        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            // The renderer holds a snapshot, so later edits to the annotation do not reach it.
            return new NoApStreamRendererStrikeOut(this);
        }

        private class NoApStreamRendererStrikeOut : INoApStreamRenderer
        {
            public BBRectangleF Rect { get; private set; }

            private BBColor Color;
            private float m_fOpacity;
            private float m_fBorderWidth;
            private List<BBPointF[]> m_oQuadPoints;

            public NoApStreamRendererStrikeOut(AnnotationStrikeOut ann)
            {
                Color           = ann.Color;
                m_fOpacity      = ann.m_fOpacity;
                m_fBorderWidth  = ann.m_fBorderWidth;
                // Each quad is copied into a new array, so changes to the annotation's list are
                // not shared with the renderer.
                m_oQuadPoints   = ann.m_oQuadPoints.Select(points => points.ToArray()).ToList();
                Rect            = ann.Rect;
            }

            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                var c = pDrawParams.GetColor(Color);
                // Opacity is turned into the alpha byte, e.g. 0.5 × 255 = 127.5, which is
                // truncated to 127.
                if (m_fOpacity < 1f) c = BBColor.FromArgb((int)(byte)(m_fOpacity * 255f), c);
                // A zero border width becomes 0.01 when the pen is created.
                var pen = g.CreatePen(c, m_fBorderWidth == 0f ? .01f : m_fBorderWidth);
                foreach (var oQuad in m_oQuadPoints)
                {
                    var width       = GraphicUtil.LineLength(oQuad[0], oQuad[2]);
                    // Uses a fixed 0.0625 ratio, e.g. width 12 gives a 0.75 pen.
                    var lineWidth   = width * 0.0625f;
                    var lineOffset  = width * 0.4286f; //This this offset used to scale the layout of the strikethrough. ex. *0 = none / *1 = whole line.

                    pen.Width       = (float)lineWidth;
                    var tlStart     = GraphicUtil.GetNormalFromLine(oQuad[3], oQuad[2], lineOffset);
                    var brEnd       = GraphicUtil.GetNormalFromLine(oQuad[2], oQuad[3], -lineOffset);
                    g.DrawLine(pen, tlStart, brEnd);
                }
                // One pen is reused for all quads and disposed after the loop.
                pen.Dispose();
            }
        }
    }
}
