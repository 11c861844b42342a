/*
 * Groups a sequence of compressed curves into one curve. Read reads the start and end data and a
 * header, then reads each sub-curve through the shared curve dispatcher with the same flags.
 * Length, points and tangents are all taken from the children. Inversion rebuilds the sequence in
 * reverse order, chaining each child's new start to the previous child's end.
 */
using System;
using System.Collections.Generic;
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCCompositeCurve : APRCCompressedCurve
    {
        public uint Dimension { get; private set; }
        public bool IsClosed { get; private set; }
        public uint CurveCount { get; private set; }
        public APRCCompressedCurve[] Curves { get; private set; }

        public PRCCompositeCurve() : base(13)
        {
        }

        internal static new PRCCompositeCurve Read(PRCReader prcReader, TopoBodyData pBodyData, bool pCurveTrimmingFace, bool pCompressedIsoSpline, bool pIsIsoFace, bool pOrientationWithSurface)
        {
            // The type code is read and discarded only in the compressed iso spline case.
            // Otherwise the caller has already read it.
            if(pCompressedIsoSpline)
                prcReader.ReadCompressedEntityType();
            prcReader.Indent("CompositeCurve");
            PRCCompositeCurve curve = new PRCCompositeCurve();
            curve.m_oStartEndData = PRCStartEndData.Read(prcReader, pBodyData, pCurveTrimmingFace, pIsIsoFace);
            curve.Dimension = prcReader.ReadUnsignedInteger("Dimension");
            curve.IsClosed = prcReader.ReadBoolean("IsClosed");
            curve.CurveCount = prcReader.ReadUnsignedInteger("CurvesCount");
            // Counts above 2000 are rejected with an exception before any array is allocated from
            // the stream value.
            if (curve.CurveCount > 2000)
            {
                throw new Exception("composite curve: curve count > 2000");
            }
            curve.Curves = new APRCCompressedCurve[curve.CurveCount];
            for (int i = 0; i < curve.CurveCount; i++)
            {
                // Each child can itself be any compressed curve type, including another composite.
                curve.Curves[i] = APRCCompressedCurve.Read(prcReader, pBodyData, pCurveTrimmingFace, pCompressedIsoSpline, pIsIsoFace, pOrientationWithSurface);
            }
            // Set after the children are read. Each child already received the same flag through
            // its own Read.
            curve.OrientationWithSurface = pOrientationWithSurface;
            prcReader.Dedent("CompositeCurve");
            return curve;
        }

        internal override double GetLength()
        {
            double length = 0;
            for (int i = 0; i < CurveCount; i++)
            {
                length += this.Curves[i].GetLength();
            }
            return length;
        }

        /// <summary>
        /// Concatenates the children's point lists without merging them, so each joint point
        /// appears once from each neighbor. Reverse order walks the children from last to first and
        /// reverses each one.
        /// </summary>
        internal override List<BBVector3> GetPoints(bool pReverse = false)
        {
            List<BBVector3> points = new List<BBVector3>();
            if(pReverse)
                for (int i = (int)CurveCount - 1; i >= 0; i--)
                    points.AddRange(Curves[i].GetPoints(true));
            else
                for (int i = 0; i < CurveCount; i++)
                    points.AddRange(Curves[i].GetPoints());
            return points;
        }

        /// <summary>
        /// Children are visited from last to first. Each is inverted so that it starts where the
        /// previous inverted child ended. For example, with children A then B, B' starts at
        /// pNewStart and A' starts at B'.End.
        /// </summary>
        internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart)
        {
            PRCCompositeCurve curve = new PRCCompositeCurve();
            curve.Dimension = Dimension;
            curve.IsClosed = IsClosed;
            curve.CurveCount = CurveCount;
            curve.Curves = new APRCCompressedCurve[CurveCount];
            BBVector3 newStart = pNewStart;
            for (int i = 0; i < CurveCount; i++)
            {
                curve.Curves[i] = Curves[(int)CurveCount - 1 - i].GetInvertedCloneWithNewStartPosition(newStart);
                newStart = curve.Curves[i].End;
            }
            return curve;
        }

        internal override APRCCompressedCurve GetReversedClone()
        {
            throw new NotImplementedException("aprcCompressedcurve.getreversedclone");
        }

        /// <summary>
        /// Taken from the last child. A composite with no children makes this index throw, and the
        /// same holds for the start tangent below.
        /// </summary>
        internal override BBVector3 GetEndTangent()
        {
            return this.Curves[this.Curves.Length - 1].GetEndTangent();
        }
        internal override BBVector3 GetStartTangent()
        {
            return this.Curves[0].GetStartTangent();
        }

        public override string ToString()
        {
            return "Composite: Start<" + m_oStartEndData.Start.ToString() + "> End<" + m_oStartEndData.End.ToString() + ">";
        }
    }
}
