/*
 * Holds a start and an end point and reads them as a pair. They come either as two compressed
 * vertices resolved through the body data or as two compressed points read with the body's
 * compressed tolerance.
 */
using Mirilix.PRC;

namespace Mirilix.PRC.Types.Topology
{
    public class PRCStartEndData
    {
        public PRCVector3d Start { get; set; }

        public PRCVector3d End { get; set; }

        /// <summary>
        /// Both ends start at the zero vector.
        /// </summary>
        public PRCStartEndData()
        {
            this.Start = PRCVector3d.Zero;
            this.End = PRCVector3d.Zero;
        }

        public PRCStartEndData(PRCVector3d pStart, PRCVector3d pEnd)
        {
            this.Start = pStart;
            this.End = pEnd;
        }

        internal static PRCStartEndData Read(PRCReader pReader, TopoBodyData pTopoBodyData, bool bReadCurveData, bool bIsIsoData)
        {
            pReader.Indent("StartEndData");
            PRCStartEndData newStartEndData = new PRCStartEndData();
            // Start is read before End in both branches, matching the fixed stream order.
            // bIsIsoData only affects the vertex branch.
            if (bReadCurveData)
            {
                var cv1 = PRCCompressedVertex.Read(pReader, pTopoBodyData, bIsIsoData);
                var cv2 = PRCCompressedVertex.Read(pReader, pTopoBodyData, bIsIsoData);
                newStartEndData.Start = cv1.Position;
                newStartEndData.End = cv2.Position;
            }
            else
            {
                PRCCompressedPoint cp1 = PRCCompressedPoint.Read(pReader, pTopoBodyData.CompressedTolerance);
                PRCCompressedPoint cp2 = PRCCompressedPoint.Read(pReader, pTopoBodyData.CompressedTolerance);
                newStartEndData.Start = cp1.Position;
                newStartEndData.End = cp2.Position;
            }            
            pReader.Dedent("StartEndData");
            return newStartEndData;
        }
    }
}
