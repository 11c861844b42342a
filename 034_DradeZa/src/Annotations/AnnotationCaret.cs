/*
 * Models a caret (text insertion) markup annotation whose drawn glyph sits in a caret box held
 * separately from the annotation rectangle. SetCaret, MoveTo and MoveToBoundingBox set the caret
 * box and then call UpdateRectFromCaret to rebuild the rectangle around it. ParseData recovers the
 * caret box from the RD insets when the dictionary is read, and RebuildData writes them back and
 * draws the glyph into the appearance stream. The nested renderer draws the same glyph directly
 * when the annotation has no appearance stream, so the caret box and the page rotation must be
 * current before either runs.
 */
using System;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;
using DradeZa.Properties;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Represents a text insertion annotation.
    /// </summary>
    public class AnnotationCaret : AnnotationMarkup
    {
        public const string NAME = "DradeZa.Annotations.AnnotationCaret";
        private const string KEY_RD = "RD";
        private const string KEY_SY = "Sy";
        private const string KEY_IT_REPLACE = "Replace";

        /// <summary>
        /// Box that the caret glyph is drawn in; every method that changes it also recomputes
        /// m_rRectBox from it, except ParseData, which derives it from the rectangle instead.
        /// </summary>
        private BBRectangleF m_rCaretBox;

        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.Caret; }
        }

        internal AnnotationCaret(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
        }

        internal AnnotationCaret(Page pParent)
            : base(pParent)
        {
        }

        /// <summary>
        /// Passes the Sy key to GetDataItem every time, but the RD key only when the flags include
        /// IncludeDrawingData; the base class then adds its own entries.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_SY);
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                GetDataItem(pDict, KEY_RD);
            }
            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Unlike GetData, hands both Sy and RD to SetDataItem without checking any flag.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_SY);
            SetDataItem(pDict, KEY_RD);
            base.SetData(pDict);
        }

        /// <summary>
        /// Sets the caret box from a location and a text height, taking the page rotation into account.
        /// </summary>
        /// <param name="pLocation">The location.</param>
        /// <param name="pHeight">The height.</param>
        public void SetCaret(BBPointF pLocation, float pHeight)
        {
            float hght = pHeight / 18.245f * 10;
            float wth = hght * 1.2727f; // 14/11 pixels wide for units of 10 height

            float fLeft = 0.0f, fBottom = 0.0f;
            // Any remainder other than 90, 180 or 270, negative ones included, falls to the
            // unrotated branch.
            switch (m_oPage.Rotate%360)
            {
                case 0:
                default:
                    fLeft = pLocation.X - (wth / 2.0f);
                    fBottom = pLocation.Y;
                    m_rCaretBox = new BBRectangleF(fLeft, fBottom, wth, hght);
                    break;
                case 90:
                    fLeft = pLocation.X - hght;
                    fBottom = pLocation.Y - (wth / 2.0f);
                    m_rCaretBox = new BBRectangleF(fLeft, fBottom, hght, wth);
                    break;
                case 180:
                    fLeft = pLocation.X - (wth / 2.0f);
                    fBottom = pLocation.Y - hght;
                    m_rCaretBox = new BBRectangleF(fLeft, fBottom, wth, hght);
                    break;
                case 270:
                    fLeft = pLocation.X;
                    fBottom = pLocation.Y - (wth / 2.0f);
                    m_rCaretBox = new BBRectangleF(fLeft, fBottom, hght, wth);
                    break;
            }
            UpdateRectFromCaret();
        }

        /// <summary>
        /// Gets the caret box.
        /// </summary>
        public BBRectangleF CaretBox
        {
            get { return m_rCaretBox; }
        }

        public BBColor DefaultTextColor
        {
            get { return BBColor.Blue; }
        }

        /// <summary>
        /// Sets the subject to Inserted Text.
        /// </summary>
        public override void SetSubject()
        {
            m_oDict[KEY_SUBJ] = new DradeZa.PDFTypes.Extended.PDFTextString(Resources.MsgSubjectInsertedText).Encode();
        }

        /// <summary>
        /// Unlike SetSubject, also keeps the subject in m_sSubject and sets the IT entry to the
        /// name Replace.
        /// </summary>
        public void SetReplacement()
        {
            m_sSubject = Resources.MsgSubjectReplacementText;
            m_oDict[KEY_SUBJ] = new DradeZa.PDFTypes.Extended.PDFTextString(m_sSubject).Encode();
            m_oDict[KEY_IT] = new PDFName(KEY_IT_REPLACE, false);
        }

        /// <summary>
        /// Subtype is written after the base defaults so the dictionary is marked as a Caret
        /// annotation.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();
            m_oDict[KEY_SUBTYPE] = new PDFName("Caret", false);
        }


        public override bool IsTextMarkup
        {
            get { return true; }
        }

        public override AnnotationPropertyEnu SupportedProperties
        {
            get { return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.Opacity; }
        }

        /// <summary>
        /// Only for rotations whose remainder modulo 180 is 90, such as 90 or 270, are both boxes
        /// passed through PDFRectangle.Rotate before MoveToAdjustRotation places the annotation at
        /// the point.
        /// </summary>
        public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
        {
            int rotation = Page.Rotate;
            if (rotation % 180 == 90)
            {
                m_rCaretBox = PDFRectangle.Rotate(m_rCaretBox, rotation, true);
                m_rRectBox = PDFRectangle.Rotate(m_rRectBox, rotation, true);
            }
            MoveToAdjustRotation(pPoint);
        }

        /// <summary>
        /// For an original rotation of 90 or 270, each box is transposed by swapping X with Y and
        /// Width with Height, then MoveTo with BBPoint.Empty rebuilds the rectangle and the
        /// appearance.
        /// </summary>
        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            if (pOriginalRotation % 180 == 90)
            {
                float swap = m_rCaretBox.Width;
                m_rCaretBox.Width = m_rCaretBox.Height;
                m_rCaretBox.Height = swap;

                swap = m_rCaretBox.X;
                m_rCaretBox.X = m_rCaretBox.Y;
                m_rCaretBox.Y = swap;

                swap = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = swap;

                swap = m_rRectBox.X;
                m_rRectBox.X = m_rRectBox.Y;
                m_rRectBox.Y = swap;
            }
            MoveTo(BBPoint.Empty, false, true);
        }

        /// <summary>
        /// Works out the offset that carries the rectangle's origin to pPoint and shifts the caret
        /// box by that offset, so the rectangle follows when it is recomputed. The group centre
        /// moves by the same offset only when pMoveGroupCenter is set and this annotation is a
        /// grouped parent.
        /// </summary>
        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();

            // Move rectangle and Caret          
            float x = m_rRectBox.X - pPoint.X;
            float y = m_rRectBox.Y - pPoint.Y;
            if (pMoveGroupCenter && IsGroupedParent)
            {
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - x, m_pGroupCenter.Y - y);
            }
            m_rCaretBox = new BBRectangleF(m_rCaretBox.X - x, m_rCaretBox.Y - y, m_rCaretBox.Width, m_rCaretBox.Height);
            UpdateRectFromCaret();
            Rebuild();
        }

        /// <summary>
        /// Each caret corner is placed relative to the group box origin, scaled, offset and shifted
        /// back. Example: group box at (0,0), caret (10,10,12,10), scale 2 and offset 5 give
        /// corners (25,25) and (49,45). Property scaling, when asked for, uses the smaller of the
        /// two scale factors.
        /// </summary>
        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            Edit();

            BBPointF newTL = new BBPointF((m_rCaretBox.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X, (m_rCaretBox.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
            BBPointF newBR = new BBPointF((m_rCaretBox.X + m_rCaretBox.Width - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X, (m_rCaretBox.Y + m_rCaretBox.Height - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);

            m_rCaretBox = PDFRectangle.GetRectangle(newTL, newBR);
            UpdateRectFromCaret();

            if (pScaleProperties)
            {
                ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }
            Rebuild();
        }

        /// <summary>
        /// The rectangle is a copy of the caret box inflated by a tenth of the caret height, which
        /// leaves room for the stroke RebuildData draws with that same width.
        /// </summary>
        private void UpdateRectFromCaret()
        {
            float fRectInfl = m_rCaretBox.Height / 10.0f;
            m_rRectBox = m_rCaretBox;
            m_rRectBox.Inflate(fRectInfl, fRectInfl);
        }

        /// <summary>
        /// RD holds four insets (left, bottom, right, top) of the caret box inside the rectangle.
        /// Example: rectangle (0,0,14,12) with RD [1,1,1,1] gives caret box (1,1,12,10). With no RD
        /// array the caret box equals the rectangle.
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale = true)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);
            PDFArray arr = m_oDoc.GetXRefItem(m_oDict[KEY_RD]) as PDFArray;
            if (arr != null)
            {
                float left = (arr[0] as PDFNumber).ValueFloat;
                float bottom = (arr[1] as PDFNumber).ValueFloat;
                float right = (arr[2] as PDFNumber).ValueFloat;
                float top = (arr[3] as PDFNumber).ValueFloat;
                m_rCaretBox = new BBRectangleF(m_rRectBox.X + left, m_rRectBox.Y + bottom, m_rRectBox.Width - left - right, m_rRectBox.Height - bottom - top);
            }
            else
            {
                m_rCaretBox = m_rRectBox;
            }
        }

        /// <summary>
        /// RD is rewritten first as the insets of the caret box inside the rectangle, the inverse
        /// of the reconstruction in ParseData, so the pair round-trips the caret box.
        /// </summary>
        protected override void RebuildData()
        {
            float fLeft = m_rCaretBox.X - m_rRectBox.X;
            float fBottom = m_rCaretBox.Y - m_rRectBox.Y;
            float fRight = m_rRectBox.Width - fLeft - m_rCaretBox.Width;
            float fTop = m_rRectBox.Height - fBottom - m_rCaretBox.Height;
            PDFArray arr = new PDFArray();
            arr.Add(new PDFNumberFloat(fLeft));
            arr.Add(new PDFNumberFloat(fBottom));
            arr.Add(new PDFNumberFloat(fRight));
            arr.Add(new PDFNumberFloat(fTop));
            m_oDict[KEY_RD] = arr;

            bool bIsOC;
            FormObject fmAP = GetAppearanceStream(out bIsOC).FormObject;

            PDFContentBuilder contentw = new PDFContentBuilder();

            // Opacity is applied to both fill and stroke through the extended graphics state that
            // the content selects next by name.
            PDFExtendedGraphicsState gsP = GetExtendedGraphicsState(fmAP);
            gsP.AlphaFill = m_fOpacity;
            gsP.AlphaStroke = m_fOpacity;
            gsP.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

            contentw.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);

            contentw.SetStrokeRGB(Color);
            contentw.SetFillRGB(Color);

            // Stroke width is a tenth of the caret height, matching the inflation that
            // UpdateRectFromCaret adds around the box.
            float fStrokeThreshold = (m_rCaretBox.Height / 10.0f);
            contentw.SetLineWidth(fStrokeThreshold);

            BBPointF pStart;
            float fHalfWidth = m_rCaretBox.Width / 2.0f;
            float fHalfHeight = m_rCaretBox.Height / 2.0f;

            // At rotation 0 the path runs from the bottom-left corner, curves up to the apex at
            // the top centre and back down to the bottom-right corner. Example: caret box
            // (0,0,12,10) gives apex (6,10), end (12,0) and control points on x = 6. The other
            // branches draw the same shape turned to point along the rotated page.
            switch (m_oPage.Rotate%360)
            {
                case 0:
                default:
                    //default
                    pStart = m_rCaretBox.Location;
                    contentw.MoveTo(pStart);
                    contentw.CurveTo(new BBPointF(pStart.X + fHalfWidth, pStart.Y), new BBPointF(pStart.X + fHalfWidth, pStart.Y + fHalfHeight), new BBPointF(pStart.X + fHalfWidth, pStart.Y + m_rCaretBox.Height));
                    contentw.CurveTo(new BBPointF(pStart.X + fHalfWidth, pStart.Y + fHalfHeight), new BBPointF(pStart.X + fHalfWidth, pStart.Y), new BBPointF(pStart.X + m_rCaretBox.Width, pStart.Y));
                    break;
                case 90:
                    //rotated 90
                    pStart = new BBPointF(m_rCaretBox.Location.X + m_rCaretBox.Width, m_rCaretBox.Location.Y);
                    contentw.MoveTo(pStart);
                    contentw.CurveTo(new BBPointF(pStart.X, pStart.Y + fHalfHeight), new BBPointF(pStart.X - fHalfWidth, pStart.Y + fHalfHeight), new BBPointF(pStart.X - m_rCaretBox.Width, pStart.Y + fHalfHeight));
                    contentw.CurveTo(new BBPointF(pStart.X - fHalfWidth, pStart.Y + fHalfHeight), new BBPointF(pStart.X, pStart.Y + fHalfHeight), new BBPointF(pStart.X, pStart.Y + m_rCaretBox.Height));
                    break;
                case 180:
                    //rotated 180
                    pStart = new BBPointF(m_rCaretBox.Location.X + m_rCaretBox.Width, m_rCaretBox.Location.Y + m_rCaretBox.Height);
                    contentw.MoveTo(pStart);
                    contentw.CurveTo(new BBPointF(pStart.X - fHalfWidth, pStart.Y), new BBPointF(pStart.X - fHalfWidth, pStart.Y - fHalfHeight), new BBPointF(pStart.X - fHalfWidth, pStart.Y - m_rCaretBox.Height));
                    contentw.CurveTo(new BBPointF(pStart.X - fHalfWidth, pStart.Y - fHalfHeight), new BBPointF(pStart.X - fHalfWidth, pStart.Y), new BBPointF(pStart.X - m_rCaretBox.Width, pStart.Y));
                    break;
                case 270:
                    //rotated 270
                    pStart = new BBPointF(m_rCaretBox.Location.X, m_rCaretBox.Location.Y + m_rCaretBox.Height);
                    contentw.MoveTo(pStart);
                    contentw.CurveTo(new BBPointF(pStart.X, pStart.Y - fHalfHeight), new BBPointF(pStart.X + fHalfWidth, pStart.Y - fHalfHeight), new BBPointF(pStart.X + m_rCaretBox.Width, pStart.Y - fHalfHeight));
                    contentw.CurveTo(new BBPointF(pStart.X + fHalfWidth, pStart.Y - fHalfHeight), new BBPointF(pStart.X, pStart.Y - fHalfHeight), new BBPointF(pStart.X, pStart.Y - m_rCaretBox.Height));
                    break;
            }

            // Closing the path adds the base line back to the start, so the fill covers the whole
            // caret shape.
            contentw.ClosePath();
            contentw.FillStroke();

            // The appearance form's bounding box is the inflated rectangle rather than the caret
            // box, so the stroke drawn on the box edges is not clipped.
            BBRectangleF bbAp = m_rRectBox;
            RebuildFormObject(fmAP, bIsOC, contentw, bbAp);
            base.RebuildData();
        }

        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            return new NoApStreamRendererCaret(this);
        }

        /// <summary>
        /// Draws the caret with the graphics layer for annotations that have no appearance stream,
        /// using the colour, opacity, caret box, page rotation and rectangle read from the
        /// annotation when it was built.
        /// </summary>
        private class NoApStreamRendererCaret : INoApStreamRenderer
        {
            private BBColor Color;
            private float m_fOpacity;
            private BBRectangleF m_rCaretBox;
            private int m_iPageRotation;

            public BBRectangleF Rect { get; private set; }

            public NoApStreamRendererCaret(AnnotationCaret ann)
            {
                Color = ann.Color;
                m_fOpacity = ann.m_fOpacity;
                m_rCaretBox = ann.m_rCaretBox;
                m_iPageRotation = ann.Page.Rotate;
                Rect = ann.Rect;
            }

            /// <summary>
            /// Opacity below 1 becomes the colour's alpha, for example 0.5 gives alpha 127. A zero
            /// caret height would give a zero-width pen, so 0.01 is used instead.
            /// </summary>
            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                BBColor color = pDrawParams.GetColor(Color);
                if (m_fOpacity < 1)
                    color = BBColor.FromArgb((int)(byte)(m_fOpacity * 255.0f), color);

                float strokeWidth = (m_rCaretBox.Height / 10.0f);
                IPDFPen pPen = g.CreatePen(color, strokeWidth == 0 ? .01f: strokeWidth);
                IPDFBrush pBrush = g.CreateBrush(color);

                BBPointF pStart;
                float halfWidth = m_rCaretBox.Width / 2.0f;
                float halfHeight = m_rCaretBox.Height / 2.0f;

                IPDFGraphicsPath path = g.CreateGraphicsPath();

                switch (m_iPageRotation % 360)
                {
                    case 0:
                    default:
                        //default
                        pStart = m_rCaretBox.Location;
                        // Each AddBezier takes its start point again, so the second curve begins
                        // at the apex where the first ends, tracing the same two curves as
                        // RebuildData for each rotation.
                        path.AddBezier(pStart, new BBPointF(pStart.X + halfWidth, pStart.Y), new BBPointF(pStart.X + halfWidth, pStart.Y + halfHeight), new BBPointF(pStart.X + halfWidth, pStart.Y + m_rCaretBox.Height));
                        path.AddBezier(new BBPointF(pStart.X + halfWidth, pStart.Y + m_rCaretBox.Height), new BBPointF(pStart.X + halfWidth, pStart.Y + halfHeight), new BBPointF(pStart.X + halfWidth, pStart.Y), new BBPointF(pStart.X + m_rCaretBox.Width, pStart.Y));
                        break;
                    case 90:
                        //rotated 90
                        pStart = new BBPointF(m_rCaretBox.Location.X + m_rCaretBox.Width, m_rCaretBox.Location.Y);
                        path.AddBezier(pStart, new BBPointF(pStart.X, pStart.Y + halfHeight), new BBPointF(pStart.X - halfWidth, pStart.Y + halfHeight), new BBPointF(pStart.X - m_rCaretBox.Width, pStart.Y + halfHeight));
                        path.AddBezier(new BBPointF(pStart.X - m_rCaretBox.Width, pStart.Y + halfHeight), new BBPointF(pStart.X - halfWidth, pStart.Y + halfHeight), new BBPointF(pStart.X, pStart.Y + halfHeight), new BBPointF(pStart.X, pStart.Y + m_rCaretBox.Height));
                        break;
                    case 180:
                        //rotated 180
                        pStart = new BBPointF(m_rCaretBox.Location.X + m_rCaretBox.Width, m_rCaretBox.Location.Y + m_rCaretBox.Height);
                        path.AddBezier(pStart, new BBPointF(pStart.X - halfWidth, pStart.Y), new BBPointF(pStart.X - halfWidth, pStart.Y - halfHeight), new BBPointF(pStart.X - halfWidth, pStart.Y - m_rCaretBox.Height));
                        path.AddBezier(new BBPointF(pStart.X - halfWidth, pStart.Y - m_rCaretBox.Height), new BBPointF(pStart.X - halfWidth, pStart.Y - halfHeight), new BBPointF(pStart.X - halfWidth, pStart.Y), new BBPointF(pStart.X - m_rCaretBox.Width, pStart.Y));
                        break;
                    case 270:
                        //rotated 270
                        pStart = new BBPointF(m_rCaretBox.Location.X, m_rCaretBox.Location.Y + m_rCaretBox.Height);
                        path.AddBezier(pStart, new BBPointF(pStart.X, pStart.Y - halfHeight), new BBPointF(pStart.X + halfWidth, pStart.Y - halfHeight), new BBPointF(pStart.X + m_rCaretBox.Width, pStart.Y - halfHeight));
                        path.AddBezier(new BBPointF(pStart.X + m_rCaretBox.Width, pStart.Y - halfHeight), new BBPointF(pStart.X + halfWidth, pStart.Y - halfHeight), new BBPointF(pStart.X, pStart.Y - halfHeight), new BBPointF(pStart.X,pStart.Y - m_rCaretBox.Height));
                        break;
                }
                // The path is stroked before it is filled, so the fill is painted over the inner
                // half of the stroke; the pen, brush and path are disposed once drawing ends.
                path.CloseFigure();
                g.DrawPath(pPen, path);
                g.FillPath(pBrush, path);
                pPen.Dispose();
                pBrush.Dispose();
                path.Dispose();
            }
        }

    }
}
