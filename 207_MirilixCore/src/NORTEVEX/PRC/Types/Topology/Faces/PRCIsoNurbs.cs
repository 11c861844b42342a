/*
 * Decodes a compressed NURBS face bounded by four trim curves. Read takes the orientation and
 * sense flags and the surface first. Each side is then either a reference to a curve already in
 * the shell's body data, or a new circle, line or Hermite B-spline. Corners shared by adjacent
 * sides are resolved next, reading a vertex only where neither side was referenced. Finally every
 * new side is registered in the body data as a reversed clone. GetEdgeId later uses the sense
 * flags to map a side index to an edge number.
 */
using Mirilix.Core.Utilities;
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCIsoNurbs : APRCCompressedFace
    {
        /// <summary>
        /// Shared by all instances. Each Read copies it into m_iCount and then increments it, so
        /// faces are numbered in read order. Nothing here resets it.
        /// </summary>
        public static int isoNurbsCount = 0;
        public bool OrientationSurfaceWithShell { get; private set; } = false;
        public bool OrientationLoopWithSurface { get; private set; } = false;
        public bool[] SenseArray { get; private set; } = null;
        public PRCCompressedNurbs CompressedNurbs { get; private set; } = null;
        public bool[] IsReferenced { get; private set; } = null;
        public uint[] ReferenceIndex { get; private set; } = null;
        public PRCCompressedCircle CompressedCircle { get; private set; } = null;
        public APRCCompressedCurve[] TrimCurves { get; private set; } = null;

        public PRCIsoNurbs(PRCCompressedShell pShell) : base(7, pShell)
        {
        }

        internal static PRCIsoNurbs Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            // When pReadType is false, the caller has already consumed the entity type.
            if (pReadType && prcReader.ReadCompressedEntityType() != 7)
                return null;
            PRCIsoNurbs pRCIsoNurbs = new PRCIsoNurbs(pShell);
            pRCIsoNurbs.m_iCount = isoNurbsCount;
            isoNurbsCount++;
            prcReader.Indent("IsoNurbs " + pRCIsoNurbs.m_iCount);
            pRCIsoNurbs.OrientationSurfaceWithShell = prcReader.ReadBoolean(
                "OrientationSurfaceWithShell");
            pRCIsoNurbs.OrientationLoopWithSurface = prcReader.ReadBoolean(
                "OrientationLoopWithSurface");
            pRCIsoNurbs.SenseArray = new bool[3];
            pRCIsoNurbs.SenseArray[0] = prcReader.ReadBoolean(
                "Sense[0]");
            pRCIsoNurbs.SenseArray[1] = prcReader.ReadBoolean(
                "Sense[1]");
            pRCIsoNurbs.SenseArray[2] = prcReader.ReadBoolean(
               "Sense[2]");
            // Reads the surface itself, using the shell's shared data for its encoding parameters.
            pRCIsoNurbs.CompressedNurbs = PRCCompressedNurbs.Read(prcReader,
                pShell.CyrariaData, pReadType: true);
            pRCIsoNurbs.IsReferenced = new bool[4];
            pRCIsoNurbs.ReferenceIndex = new uint[4];
            pRCIsoNurbs.TrimCurves = new APRCCompressedCurve[4];
            try
            {
                // Each of the four sides is handled in turn. Per side, the stream holds an
                // IsReferenced flag and then either a reference index or further flags that pick
                // the curve kind.
                for (int i = 0; i < 4; i++)
                {
                    prcReader.WriteString("___isotrimcurve " + i);
                    pRCIsoNurbs.IsReferenced[i] = prcReader.ReadBoolean("IsReferenced");
                    if (pRCIsoNurbs.IsReferenced[i])
                    {
                        // The index is read with the body data's ReferenceBitCount bits. It
                        // selects an existing curve, which is used as it is stored.
                        pRCIsoNurbs.ReferenceIndex[i] =
                            prcReader.ReadUnsignedIntegerWithVariableBitNumber(
                                pShell.CyrariaData.ReferenceBitCount,
                                "ReferenceIndex[" + i + "]");
                        pRCIsoNurbs.TrimCurves[i] = pShell.CyrariaData.BodyData.GetCurve(
                            pRCIsoNurbs.ReferenceIndex[i]);
                        prcReader.WriteString("Curve["
                            + pRCIsoNurbs.ReferenceIndex[i] + "]: "
                            + pRCIsoNurbs.TrimCurves[i].ToString());
                    }
                    else if (!prcReader.ReadBoolean("isoBoundary"))
                    {
                        // Reached only when isoBoundary is false. A circle is read with the
                        // endpoints that a line on the same side would have. Otherwise the side
                        // becomes that line.
                        if (prcReader.ReadBoolean("isCircle"))
                        {
                            // This line is used only to supply the circle's start and end points.
                            PRCCompressedLine pRCCompressedLine =
                                new PRCCompressedLine(pRCIsoNurbs, i);
                            pRCIsoNurbs.TrimCurves[i] = PRCCompressedCircle.Read(prcReader,
                                pShell.CyrariaData.BodyData,
                                pReadType: true, pHasTransfo: true,
                                pIsIsoCurve: true, pHasReverseOrientation:
                                pRCIsoNurbs.OrientationSurfaceWithShell,
                                pIsTrimCurve: false, new PRCStartEndData(pRCCompressedLine.Start,
                                pRCCompressedLine.End));
                        }
                        else
                        {
                            pRCIsoNurbs.TrimCurves[i] = new PRCCompressedLine(pRCIsoNurbs, i);
                        }
                    }
                    else
                    {
                        // When isoBoundary is true, the side is a Hermite B-spline built from the
                        // face and the side index.
                        pRCIsoNurbs.TrimCurves[i] = new PRCCompressedBSplineHermite(
                            pRCIsoNurbs,
                            i);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is logged and the exception rethrown, so a failed side aborts the
                // whole face.
                prcReader.WriteString(ex.Message);
                throw;
            }
            // j runs 3 to 6, giving the corner pairs (3,0), (0,1), (1,2) and (2,3). In each pair,
            // side num's Start meets side num2's End. A vertex is read from the stream only when
            // both sides are unreferenced. When exactly one side is referenced, its endpoint is
            // copied to the other side. When both are referenced, nothing is read. With sides 0
            // and 2 referenced, for example, no vertex is read at all.
            for (int j = 3; j < 7; j++)
            {
                int num = j % 4;
                int num2 = (j + 1) % 4;
                if (!pRCIsoNurbs.IsReferenced[num] && !pRCIsoNurbs.IsReferenced[num2])
                {
                    BBVector3 position = PRCCompressedVertex
                        .Read(prcReader, pShell.CyrariaData.BodyData, true).Position;
                    pRCIsoNurbs.TrimCurves[num].Start = position;
                    prcReader.WriteString(
                        "set trimcurves[" + num + "].Start to new vertex");
                    pRCIsoNurbs.TrimCurves[num2].End = position;
                    prcReader.WriteString(
                        "set trimcurves[" + num2 + "].End to new vertex");
                }
                else if (!pRCIsoNurbs.IsReferenced[num] && pRCIsoNurbs.IsReferenced[num2])
                {
                    pRCIsoNurbs.TrimCurves[num].Start = pRCIsoNurbs.TrimCurves[num2].End;
                    prcReader.WriteString("set trimcurves["
                        + num + "].Start to trimcurves["
                        + num2 + "].End");
                }
                else if (pRCIsoNurbs.IsReferenced[num] && !pRCIsoNurbs.IsReferenced[num2])
                {
                    pRCIsoNurbs.TrimCurves[num2].End = pRCIsoNurbs.TrimCurves[num].Start;
                    prcReader.WriteString("set trimcurves["
                        + num2 + "].End to trimcurves["
                        + num + "].Start");
                }
            }
            // Only sides built here are added, as reversed clones, so later references through
            // GetCurve can find them. Their new indices are logged.
            for (int k = 0; k < 4; k++)
            {
                if (pRCIsoNurbs.TrimCurves[k] != null && !pRCIsoNurbs.IsReferenced[k])
                {
                    int num3 = pShell.CyrariaData.BodyData.AddIsoCurve(pRCIsoNurbs.TrimCurves[k]
                        .GetReversedClone());
                    prcReader.WriteString("New Curve["
                        + num3 + "]: " + pRCIsoNurbs.TrimCurves[k]);
                }
            }
            prcReader.Dedent("IsoNurbs " + pRCIsoNurbs.m_iCount);
            return pRCIsoNurbs;
        }

        /// <summary>
        /// Sides 0 and 2 keep their index. Sides 1 and 3 swap unless SenseArray[2] is set.
        /// SenseArray[1] then shifts the result by 2, and SenseArray[0] then shifts it by 1, both
        /// modulo 4. For example, index 1 with Sense[2] false gives 3. Sense[1] true then gives 1,
        /// and Sense[0] true then gives 2.
        /// </summary>
        public int GetEdgeId(int pIndex)
        {
            int num = pIndex;
            switch (pIndex)
            {
                case 0:
                    num = 0;
                    break;
                case 1:
                    num = ((SenseArray[2]) ? 1 : 3);
                    break;
                case 2:
                    num = 2;
                    break;
                case 3:
                    num = ((SenseArray[2]) ? 3 : 1);
                    break;
            }
            if (SenseArray[1])
            {
                num = (num + 2) % 4;
            }
            if (SenseArray[0])
            {
                num = (num + 1) % 4;
            }
            return num;
        }
    }
}
