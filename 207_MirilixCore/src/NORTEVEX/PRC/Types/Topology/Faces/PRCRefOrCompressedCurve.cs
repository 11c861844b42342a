/*
 * Reads a curve that is either stored in full or given as an index into curves already held by the
 * body data. It returns the index, the curve, or both, depending on which form was stored.
 */
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCRefOrCompressedCurve
    {
        public bool CurveNotAlreadyStored { get; private set; } = false;
        public uint? Index { get; private set; } = null;
        public APRCCompressedCurve Curve { get; private set; } = null;

        public PRCRefOrCompressedCurve()
        {
        }

        internal static PRCRefOrCompressedCurve Read(PRCReader prcReader, TopoBodyData pBodyData, bool pOrientationWithSurface, bool pIsIsoFace)
        {
            prcReader.Indent("RefOrCompressedCurve");
            PRCRefOrCompressedCurve pRCRefOrCompressedCurve = new PRCRefOrCompressedCurve();
            // When true, a full curve follows in the stream. Otherwise a reference index follows.
            pRCRefOrCompressedCurve.CurveNotAlreadyStored = prcReader.ReadBoolean("curveNotAlreadyStored");
            if (pRCRefOrCompressedCurve.CurveNotAlreadyStored)
            {
                pRCRefOrCompressedCurve.Curve =
                    APRCCompressedCurve.Read(prcReader, pBodyData, true, false, pIsIsoFace, pOrientationWithSurface);
                // A null result is turned into an exception rather than being stored.
                if (pRCRefOrCompressedCurve.Curve == null)
                {
                    throw new Exception("error reading compressed curve");
                }
                int num;
                // The curve as read is added to the iso or the analytic list, depending on the
                // face kind. The returned index is used only for logging.
                if (pIsIsoFace)
                {
                    num = pBodyData.AddIsoCurve(pRCRefOrCompressedCurve.Curve);
                }
                else
                {
                    num = pBodyData.AddAnaCurve(pRCRefOrCompressedCurve.Curve);
                }
                // When pOrientationWithSurface is set, Curve becomes a reversed clone. The object
                // added to the body data is the one as read.
                if (pOrientationWithSurface)
                {
                    pRCRefOrCompressedCurve.Curve = pRCRefOrCompressedCurve.Curve.GetReversedClone();
                }
                if (pRCRefOrCompressedCurve.Curve != null)
                {
                    prcReader.WriteString("NewCurve["
                        + num + "]: " + pRCRefOrCompressedCurve.Curve);
                }
            }
            else
            {
                // The index is read with ReferenceBitCount bits. The reference branch reverses on
                // the opposite condition to the new-curve branch, that is, when
                // pOrientationWithSurface is false.
                pRCRefOrCompressedCurve.Index = prcReader.ReadUnsignedIntegerWithVariableBitNumber(pBodyData.ReferenceBitCount, "Index");
                pRCRefOrCompressedCurve.Curve = pBodyData.GetCurve(pRCRefOrCompressedCurve.Index.Value);
                if (!pOrientationWithSurface)
                {
                    pRCRefOrCompressedCurve.Curve = pRCRefOrCompressedCurve.Curve.GetReversedClone();
                }
                prcReader.WriteString("Curve[" + pRCRefOrCompressedCurve.Index + "]: " + pRCRefOrCompressedCurve.Curve);
            }
            prcReader.Dedent("RefOrCompressedCurve");
            return pRCRefOrCompressedCurve;
        }
    }
}
