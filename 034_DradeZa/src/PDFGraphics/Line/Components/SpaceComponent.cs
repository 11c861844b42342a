using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphics.Line.Components
{
    /// <summary>
    /// Space component of a custom line style: a gap of fixed width that draws nothing and only
    /// moves the line position forward.
    /// </summary>
    public class SpaceComponent : ALineComponent
    {
        internal const String KEY_SPACE = "Space";
        
        private float m_fWidth;

        internal SpaceComponent(float pWidth) 
        {
            m_fWidth = pWidth;
        }

        internal SpaceComponent(XElement pXel)
        {
            // Parsing uses PDFUtil.NFI, the same format Save writes with, so the value round-trips
            // whatever the current culture; a missing Width attribute throws.
            m_fWidth = float.Parse(pXel.Attribute(KEY_WIDTH).Value, DradeZa.Util.PDFUtil.NFI);
        }

        //
        // Static for all the Components
        //
        public override LineStyleCustomComponentEnu Type
        {
            get { return LineStyleCustomComponentEnu.Space; }
        }
        
        public override String Key
        {
            get { return KEY_SPACE; }
        }

        //
        // PDF processing.
        //
        
        internal override PDFObject Encode()
        {
            // Space is negative in the PDF spec.
            return new PDFNumberFloat(-m_fWidth);
        }

        //
        // XML processing.
        //

        internal override void Save(XmlWriter pXmlTextWriter)
        {
            // Only the width is stored; Type and Key are fixed by the class.
            pXmlTextWriter.WriteAttributeString(KEY_WIDTH, m_fWidth.ToString(Util.PDFUtil.NFI));
        }

        //
        // Drawing values
        //
        public override float Width { get { return m_fWidth; } }
        public void SetWidth(float pWidth) { m_fWidth = pWidth; }

        //
        // Draw control.
        //
        internal override void DrawPreview(APDFGraphics pGraphics, IPDFPen pPen, BBPointF pStartPoint, BBPointF pEndPoint, float pScale)
        {
            // This does nothing to the preview.
        }

        //
        // Content stream processing
        //

        internal override bool TryWrite(PDFContentBuilder pPCB, BBPointF pStartPoint, List<LineRunLengthItem> pSegments, float pAngle, bool pIsFirst, bool pIsLast, bool pClosed, float pScale, out BBPointF pNewLastPoint)
        {
            // The gap consumes whatever segments it was given, so the line continues from the last
            // point of the last segment.
            if (pSegments.Count > 0)
            {
                BBPointF[] oSegment = pSegments[pSegments.Count - 1].Points;
                pNewLastPoint = oSegment[oSegment.Length - 1];
            }
            else
            {
                // With no segments there is nothing to skip, so the position stays at the start
                // point.
                pNewLastPoint = pStartPoint;
            }

            return true;
        }

        // So we can use this component over and over, create 'clone' here 
        // which we actually use to build the final style.
        // So we can use the LineStyle1 over and over. 
        internal override ALineComponent Clone()
        {
            return new SpaceComponent(m_fWidth);
        }
    }
}
