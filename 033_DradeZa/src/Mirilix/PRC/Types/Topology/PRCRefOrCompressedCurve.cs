/*
 * Reads a curve that is either stored inline or given as an index into the body's curve table. An
 * inline curve is read, registered in the iso or analytic table, and reversed when bFlipped is
 * true. A referenced curve is looked up and reversed when bFlipped is false, so the two paths use
 * opposite flip conventions.
 */
using System;
using System.Linq;
using Mirilix.PRC;

namespace Mirilix.PRC.Types.Topology
{
    public class PRCRefOrCompressedCurve
    {
        /// <summary>
        /// True when the curve follows inline, in which case Index stays null.
        /// </summary>
        public bool CurveNotAlreadyStored { get; private set; }

        /// <summary>
        /// Set only on the reference path.
        /// </summary>
        public uint? Index { get; private set; }

        public APRCCompressedCurve Curve { get; private set; }
        
        public PRCRefOrCompressedCurve()
        {
            this.CurveNotAlreadyStored = false;
            this.Index = null;
            this.Curve = null;
        }

        internal static PRCRefOrCompressedCurve Read(PRCReader pReader, TopoBodyData pTopoBodyData, bool bFlipped, bool bIsoCurve)
        {
            pReader.Indent("RefOrCompressedCurve");
            PRCRefOrCompressedCurve newRefOrCompressedCurve = new PRCRefOrCompressedCurve();
            newRefOrCompressedCurve.CurveNotAlreadyStored = pReader.ReadBoolean("curveNotAlreadyStored");
            if (newRefOrCompressedCurve.CurveNotAlreadyStored)
            {
                newRefOrCompressedCurve.Curve = APRCCompressedCurve.Read(pReader, pTopoBodyData, true, false, bIsoCurve, bFlipped);
                if (newRefOrCompressedCurve.Curve == null) throw new Exception("error reading compressed curve");
                int index;
                // Registration happens before any reversal. The table therefore keeps the curve in
                // the orientation it was read, while Curve may hold the reversed result.
                if (bIsoCurve)
                    index = pTopoBodyData.AddIsoCurve(newRefOrCompressedCurve.Curve);
                else
                    index = pTopoBodyData.AddAnaCurve(newRefOrCompressedCurve.Curve);
                if (bFlipped)
                    newRefOrCompressedCurve.Curve = newRefOrCompressedCurve.Curve.GetReversedClone();
                if (newRefOrCompressedCurve.Curve != null)
                    pReader.WriteString("NewCurve[" + index + "]: " + newRefOrCompressedCurve.Curve);
            }
            else
            {
                // The index bit width is the body data's ReferenceBitCount.
                newRefOrCompressedCurve.Index = pReader.ReadUnsignedIntegerWithVariableBitNumber(pTopoBodyData.ReferenceBitCount, "Index");
                newRefOrCompressedCurve.Curve = pTopoBodyData.GetCurve((uint)newRefOrCompressedCurve.Index);
                
                // A referenced curve is used as stored only when bFlipped is true. Otherwise Curve
                // holds the reversed curve from GetReversedClone.
                if (!bFlipped)
                    newRefOrCompressedCurve.Curve = newRefOrCompressedCurve.Curve.GetReversedClone();
             
                pReader.WriteString("Curve[" + newRefOrCompressedCurve.Index + "]: " + newRefOrCompressedCurve.Curve);
            }
            pReader.Dedent("RefOrCompressedCurve");
            return newRefOrCompressedCurve;
        }
    }
}
