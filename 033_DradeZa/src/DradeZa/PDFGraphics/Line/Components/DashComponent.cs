/*
 * Draws a solid stretch of a custom line style as a PDF path, turning each TryWrite call's
 * segments into move, line and curve operators. For a closed path the first call's segments are
 * held back and appended after the last call's segments, so the path runs on through the start
 * point. If no later last call uses them, Flush draws and strokes them on their own. Init clears
 * the held-back state before each drawing, and the width round-trips through XML and a PDF number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Mirilix.Properties;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line.Components
{
    public class DashComponent : ALineComponent
    {
        /// <summary>
        /// Dash length, written by Encode as a number that ALineComponent.Create turns back into a
        /// DashComponent when it is positive.
        /// </summary>
        private float mWidth;

        // Instance Data To Keep In Sync With Backend
        private PointF mFirstPoint;
        /// <summary>
        /// Non-null only between a closed first TryWrite and the last TryWrite or Flush that draws
        /// it; it holds the caller's list itself.
        /// </summary>
        private List<LineRunLengthItem> mFirstSegments;

        internal DashComponent(float pWidth)
        {
            mWidth = pWidth;
            mFirstPoint = PointF.Empty;
            mFirstSegments = null;
        }

        internal DashComponent(XmlNode pNode)
        {
            // Only the width attribute is read, so the held-back fields keep their defaults; a
            // missing attribute makes GetNamedItem return null and this line throws.
            mWidth = float.Parse(pNode.Attributes.GetNamedItem(KEY_WIDTH).Value, PDFUtil.NFI);
        }
        
        public override void Init(FormObject pFormObject)
        {
            mFirstPoint = PointF.Empty;
            mFirstSegments = null;
        }

        public override LineStyleCustomComponentEnu Type
        {
            get { return LineStyleCustomComponentEnu.Dash; }
        }

        public override string Key
        {
            get { return "Dash"; }
        }

        public override float Width
        {
            get { return mWidth; }
        }

        public void SetWidth(float pWidth)
        {
            mWidth = pWidth;
        }
        
        internal override PDFObject Encode()
        {
            return new PDFNumber(mWidth);
        }

        internal override void Save(XmlTextWriter pXmlTextWriter)
        {
            // Uses the same number format as the XML constructor, so the value parses back
            // unchanged.
            pXmlTextWriter.WriteAttributeString(KEY_WIDTH, mWidth.ToString(PDFUtil.NFI));
        }

        internal override void DrawPreview(System.Drawing.Graphics pGraphics, Pen pPen, 
            PointF pStartPoint, PointF pEndPoint, float pScale)
        {
            pGraphics.DrawLine(pPen, pStartPoint, pEndPoint);
        }

        internal override bool TryWrite(
            PDFContentBuilder pPCB, 
            PointF pStartPoint, 
            List<LineRunLengthItem> pSegments,
            float pAngle,
            bool pIsFirst, 
            bool pIsLast, 
            bool pClosed, 
            float pScale,
            out PointF pNewLastPoint
        )
        {
            // If first, and not the last, save starting information off, as the corner opening might alter the 
            // first segments in the closed/last case
            if (pIsFirst)
            {
                // The first piece of a closed path is not drawn yet; its start and segments are
                // kept so the last call can continue through them.
                if (pClosed)
                {
                    mFirstPoint = pStartPoint;
                    mFirstSegments = pSegments;

                    if (pSegments.Count > 0)
                    {
                        PointF[] lastPoints = pSegments[pSegments.Count - 1].Points;
                        // The returned end point is the last point of the last held segment, so
                        // the next component starts where this piece would have ended.
                        pNewLastPoint = lastPoints[lastPoints.Length - 1];
                        return true;
                    }
                    else
                    {
                        pNewLastPoint = pStartPoint;
                        return true;
                    }
                }
            }

            PointF lastSeg = pStartPoint;
            pPCB.MoveTo(pStartPoint);
            
            // One point is a line end, and three points are the two control points and end of a
            // Bézier curve; other counts draw nothing but still move the tracked end point.
            for (int i = 0; i < pSegments.Count; i++)
            {
                PointF[] seg = pSegments[i].Points;
                switch (seg.Length)
                {
                    case 1:
                        pPCB.LineTo(seg[0]);
                        break;
                    case 3:
                        pPCB.CurveTo(seg[0], seg[1], seg[2]);
                        break;
                }
                lastSeg = seg[seg.Length - 1];
            }

            // If the last, need to draw the temporary segs from above in the closed case
            if (pIsLast && mFirstSegments != null)
            {
                // When the first and last call are the same, the early return above skips this
                // join and Flush draws the stored piece instead.
                for (int i = 0; i < mFirstSegments.Count; i++)
                {
                    PointF[] seg = mFirstSegments[i].Points;
                    switch (seg.Length)
                    {
                        // A line to the point already reached is skipped, which avoids a
                        // zero-length segment at the join.
                        case 1:
                            // If the last segment ended at the same place this one starts, skip it
                            if (GraphicUtil.ComparePoints(lastSeg, seg[0]))
                                continue;
                            pPCB.LineTo(seg[0]);
                            break;
                        case 3:
                            pPCB.CurveTo(seg[0], seg[1], seg[2]);
                            break;
                    }
                    lastSeg = seg[seg.Length - 1];
                }
                // Clearing the list stops Flush from drawing the same piece a second time.
                mFirstSegments = null;
            }

            pNewLastPoint = lastSeg;
            // Every path through TryWrite returns true.
            return true;
        }

        public override void Flush(Page pPage, FormObject pFormObject, PDFContentBuilder pPCB, 
            Color pColor, bool pClosed, float pScale)
        {
            // Stored segments remain here only when no last TryWrite used them; the piece then
            // gets its own MoveTo and Stroke.
            if (mFirstSegments != null)
            {
                pPCB.MoveTo(mFirstPoint);
                for (int i = 0; i < mFirstSegments.Count; i++)
                {
                    PointF[] seg = mFirstSegments[i].Points;
                    switch (seg.Length)
                    {
                        case 1:
                            pPCB.LineTo(seg[0]);
                            break;
                        case 3:
                            pPCB.CurveTo(seg[0], seg[1], seg[2]);
                            break;
                    }
                }
                pPCB.Stroke();
            }
        }


        protected override ALineComponent CloneData()
        {
            // Only the width is copied, so the clone starts with no stored segments.
            return new DashComponent(mWidth);
        }
    }
}
