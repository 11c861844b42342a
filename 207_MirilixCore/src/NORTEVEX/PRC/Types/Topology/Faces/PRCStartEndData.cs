/*
 * Holds the start and end points of a curve. Read takes them either as two compressed vertices,
 * for trimming faces, or as two compressed points quantised by the body data's tolerance.
 */
using Mirilix.Core.Utilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCStartEndData
    {
        /// <summary>
        /// Both points default to zero when the parameterless constructor is used.
        /// </summary>
        public BBVector3 Start { get; set; } = BBVector3.Zero;
        public BBVector3 End { get; set; } = BBVector3.Zero;

        public PRCStartEndData()
        {
        }

        public PRCStartEndData(BBVector3 pStart, BBVector3 pEnd)
        {
            Start = pStart;
            End = pEnd;
        }

        internal static PRCStartEndData Read(PRCReader prcReader, TopoBodyData pBodyData,
            bool pCurveTrimmingFace, bool pIsIsoFace)
        {
            prcReader.Indent("StartEndData");
            PRCStartEndData pRCStartEndData = new PRCStartEndData();
            // The start point is always read before the end point. Vertices pass pIsIsoFace on to
            // the vertex reader.
            if (pCurveTrimmingFace)
            {
                PRCCompressedVertex pRCCompressedVertex =
                    PRCCompressedVertex.Read(prcReader, pBodyData, pIsIsoFace);
                PRCCompressedVertex pRCCompressedVertex2 =
                    PRCCompressedVertex.Read(prcReader, pBodyData, pIsIsoFace);
                pRCStartEndData.Start = pRCCompressedVertex.Position;
                pRCStartEndData.End = pRCCompressedVertex2.Position;
            }
            else
            {
                // Points use CompressedTolerance for decoding, so the same tolerance must be in
                // effect as when the points were written.
                PRCCompressedPoint pRCCompressedPoint =
                    PRCCompressedPoint.Read(prcReader, pBodyData.CompressedTolerance);
                PRCCompressedPoint pRCCompressedPoint2 =
                    PRCCompressedPoint.Read(prcReader, pBodyData.CompressedTolerance);
                pRCStartEndData.Start = pRCCompressedPoint.Position;
                pRCStartEndData.End = pRCCompressedPoint2.Position;
            }
            prcReader.Dedent("StartEndData");
            return pRCStartEndData;
        }
    }   
}
