/*
 * Walks a straight segment in steps of a requested length, returning one end point per step until
 * the whole length is used; its angle is fixed at construction because the direction never
 * changes.
 */
using Mirilix.Core.Graphics;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line.Iterators
{
    internal class LineIterator : ASegIterator
    {
        private BBPointF m_oP1;
        private BBPointF m_oP2;

        private float m_fLastLength;

        private float m_fTotalLength;

        private float m_fAngle;


        public LineIterator(BBPointF p1, BBPointF p2)
        {
            m_oP1 = p1;
            m_oP2 = p2;

            m_fTotalLength = GraphicUtil.LineLength(p1, p2);

            m_fAngle = GraphicUtil.CircleATan(p1, p2);

            m_fLastLength = 0;
        }

        public override bool TryGetNext(float pLength, out BBPointF[] pPoints, out float pActualLength)
        {
            pPoints = null;
            pActualLength = 0;
            if (m_fLastLength >= m_fTotalLength)
            {
                return false;
            }

            float fLeftOver = (m_fTotalLength - m_fLastLength);

            if (fLeftOver > pLength)
            {
                pActualLength = pLength;
            }
            else
            {
                pActualLength = fLeftOver;
            }
            m_fLastLength += pActualLength;

            // The step's end point comes from GraphicUtil.GetLineIndent, given both ends and the
            // negated running distance.
            pPoints = new BBPointF[] { GraphicUtil.GetLineIndent(m_oP1, m_oP2, -m_fLastLength) };
            return true;
        }

        public override float CurrentAngle
        {
            get { return this.m_fAngle; }
        }
    }
}
