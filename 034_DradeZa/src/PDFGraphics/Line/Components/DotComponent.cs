using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.Line.Components
{
    /// <summary>
    /// Represents a draw operation: dot size.
    /// Always a float.
    /// </summary>
    public class DotComponent : ALineComponent 
    {
        /// <summary>
        /// Dot component of a custom line style: collects the points where dots fall while the line
        /// is written and fills them as circles in Flush.
        /// </summary>
        internal const String KEY_DOT = "Dot";

        private List<BBPointF> m_oDotPoints;

        internal DotComponent()
        {
            m_oDotPoints = new List<BBPointF>();
        }

        public override void Init(FormObject pFormObject)
        {
            // Points from any earlier form object are dropped, so each Init starts with an empty
            // dot list.
            m_oDotPoints = new List<BBPointF>();
        }

        //
        // Static for all the Components
        //

        public override LineStyleCustomComponentEnu Type
        {
            get { return LineStyleCustomComponentEnu.Dot; }
        }
        
        public override String Key
        {
            get { return KEY_DOT; }
        }

        //
        // PDF processing.
        //

        internal override PDFObject Encode()
        {
            // Dot always eval to 0
            return new PDFNumberFloat(0.0f);
        }

        //
        // XML processing.
        //

        internal override void Save(XmlWriter pXmlTextWriter)
        {
        }

        //
        // Drawing values
        //
        public override float Width { get { return 0.0f; } }

        //
        // Draw control.
        //
        internal override void DrawPreview(APDFGraphics pGraphics, IPDFPen pPen, BBPointF pStartPoint, BBPointF pEndPoint, float pScale)
        {
            // The caller's smoothing mode is saved here and restored after the fill, so the
            // preview leaves the graphics state as it found it.
            PDFSmoothingMode oSave = pGraphics.SmoothingMode;
            pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;

            using (IPDFBrush oBrush = pGraphics.CreateBrush(pPen.Color))
            {
                // Half of pScale is the radius, so a dot spans one scale unit; at pScale 4 the
                // ellipse is the 4 by 4 box centred on the start point.
                float fSize = 0.5f * pScale;
                pGraphics.FillEllipse(oBrush, new BBRectangleF(pStartPoint.X - fSize, pStartPoint.Y - fSize, fSize *2, fSize * 2));
            }

            pGraphics.SmoothingMode = oSave;
        }

        //
        // Content stream processing
        //

        internal override bool TryWrite(PDFContentBuilder pPCB, BBPointF pStartPoint, List<LineRunLengthItem> pSegments, float pAngle, bool pIsFirst, bool pIsLast, bool pClosed, float pScale, out BBPointF pNewLastPoint)
        {
            // Nothing is drawn here; the point is queued for Flush, and a dot never consumes
            // segment length, so the line continues from the same point.
            m_oDotPoints.Add(pStartPoint);
            pNewLastPoint = pStartPoint;
            return true;
        }

        public override void Flush(int pPageRotation, FormObject pFormObject, PDFContentBuilder pPCB, BBColor pColor, bool pClosed, float pScale)
        {
            // Push and Pop keep the fill colour set here from leaking into later drawing in the
            // content stream.
            pPCB.Push();
            pPCB.SetFillRGB(pColor);

            foreach (BBPointF oLoc in m_oDotPoints)
            {
                // Draw the ellipse
                float fRadius = pScale / 2.0f;
                // Each dot is filled on its own, one Fill per ellipse, so dots never merge into a
                // single path.
                pPCB.Ellipse(oLoc, fRadius);
                pPCB.Fill();
            }

            pPCB.Pop();
        }

        // So we can use this component over and over, create 'clone' here 
        // which we actually use to build the final style.
        // So we can use the LineStyle1 over and over. 
        internal override ALineComponent Clone()
        {
            // The clone starts with no queued points, because the dot has no settings to copy.
            return new DotComponent();
        }
    }
}
