/*
 * Reads a compressed iso-NURBS face: two orientation flags, three sense flags, a compressed NURBS
 * surface and four trim curves that bound it. Each trim curve is either a reference into the
 * body's curve table or is built in place as a line, a circle or a Hermite B-spline. Read then
 * links the corner points between neighbouring curves and registers the locally built curves,
 * reversed, in the body data. AddToMesh joins the four curves' tessellations into one loop for a
 * NURBS builder. GetEdgeId maps a loop position to an edge through the sense flags, and two
 * private helpers build line geometry for display.
 */
using Mirilix.Util._3D;
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using Mirilix.Util;
using Mirilix.PRC;
using Mirilix.PRC.Types;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Tools;
using Mirilix.PRC.Types.Surface;

namespace Mirilix.PRC.Types.Topology.Faces
{
    public class PRCIsoNurbs : APRCCompressedFace
    {
        /// <summary>
        /// Shared sequence counter. Each Read gives its value to the new face and then increments
        /// it.
        /// </summary>
        public static int isoNurbsCount = 0;
        private int __count;

        public bool OrientationSurfaceWithShell { get; private set; }

        public bool OrientationLoopWithSurface { get; private set; }

        /// <summary>
        /// Three direction flags. GetEdgeId uses [2] to swap positions 1 and 3, then uses [1] and
        /// [0] to rotate the result.
        /// </summary>
        public bool[] SenseArray { get; private set; }

        public PRCCompressedNurbs CompressedNurbs { get; private set; }

        /// <summary>
        /// The arrays IsReferenced, ReferenceIndex and TrimCurves run in parallel and are indexed
        /// by trim slot 0–3. ReferenceIndex only holds a value where IsReferenced is true.
        /// </summary>
        public bool[] IsReferenced { get; private set; }

        public uint[] ReferenceIndex { get; private set; }

        public PRCCompressedCircle CompressedCircle { get; private set; }

        public APRCCompressedCurve[] TrimCurves { get; private set; }

        public PRCIsoNurbs(PRCCompressedShell pShell)
            : base(PRCFaceType.IsoNurbs, pShell)
        {

        }

        internal static PRCIsoNurbs Read(PRCReader pReader, PRCCompressedShell pShell, bool bReadType = true)
        {
            if (bReadType == true)
            {
                if (pReader.ReadCompressedEntityType() != (uint)(PRCFaceType.IsoNurbs))
                {
                    return null;
                }
            }

            PRCIsoNurbs newFace = new PRCIsoNurbs(pShell);
            newFace.m_iCount = isoNurbsCount++;
            pReader.Indent("IsoNurbs " + newFace.m_iCount);
            // The fields are read in a fixed stream order: orientation flags, sense flags,
            // compressed surface, then the four trim curves.
            newFace.OrientationSurfaceWithShell = pReader.ReadBoolean("OrientationSurfaceWithShell");
            newFace.OrientationLoopWithSurface = pReader.ReadBoolean("OrientationLoopWithSurface");
            newFace.SenseArray = new bool[3];
            newFace.SenseArray[0] = pReader.ReadBoolean("Sense[0]");
            newFace.SenseArray[1] = pReader.ReadBoolean("Sense[1]");
            newFace.SenseArray[2] = pReader.ReadBoolean("Sense[2]");
            newFace.CompressedNurbs = PRCCompressedNurbs.Read(pReader, pShell.CyrariaData);
            newFace.IsReferenced = new bool[4];
            newFace.ReferenceIndex = new uint[4];
            newFace.TrimCurves = new APRCCompressedCurve[4];
            // An exception while reading the curves is logged and passed on to the caller, since
            // the slots not yet read would stay null.
            try
            {
                for (int i = 0; i < 4; i++)
                {
                    pReader.WriteString("___isotrimcurve " + i);
                    newFace.IsReferenced[i] = pReader.ReadBoolean("IsReferenced");
                    // A referenced curve is fetched from the body's curve table by an index whose
                    // bit width is ReferenceBitCount. It is used in its stored orientation.
                    if (newFace.IsReferenced[i])
                    {
                        newFace.ReferenceIndex[i] = pReader.ReadUnsignedIntegerWithVariableBitNumber(pShell.CyrariaData.ReferenceBitCount, "ReferenceIndex[" + i + "]");
                        newFace.TrimCurves[i] = pShell.CyrariaData.BodyData.GetCurve(newFace.ReferenceIndex[i]);
                        pReader.WriteString("Curve[" + newFace.ReferenceIndex[i] + "]: " + newFace.TrimCurves[i].ToString());
                    }
                    else
                    {
                        // For a local curve, a flag chooses its kind. True builds a Hermite
                        // B-spline from this face and slot. False reads one more flag that chooses
                        // between a circle and a straight line.
                        if (pReader.ReadBoolean("isoBoundary") == false)
                        {
                            if (pReader.ReadBoolean("isCircle") == true)
                            {
                                // This line is built only to supply its Start and End as the
                                // circle's start/end data. It is not stored in the face.
                                PRCCompressedLine noise = new PRCCompressedLine(newFace, i);
                                newFace.TrimCurves[i] = PRCCompressedCircle.Read(pReader, pShell.CyrariaData.BodyData, true, true, true, newFace.OrientationSurfaceWithShell, false, new PRCStartEndData(noise.Start, noise.End));
                            }
                            else
                            {
                                newFace.TrimCurves[i] = new PRCCompressedLine(newFace, i);
                            }
                        }
                        else
                        {
                            newFace.TrimCurves[i] = new PRCCompressedBSplineHermite(newFace, i);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                pReader.WriteString(ex.Message);
                throw;
            }

            // Visits the four corners between slot p and the next slot q, with wrap-around. For o
            // = 3..6 the pairs (p,q) are (3,0), (0,1), (1,2), (2,3). When both curves are local, a
            // new vertex is read and becomes p's Start and q's End. When exactly one is
            // referenced, the local curve takes the referenced curve's matching endpoint. When
            // both are referenced, nothing is read. Vertices come from the stream in this corner
            // order.
            for (int o = 3; o < 3 + 4; o++)
            {
                int p = o % 4;
                int q = (o + 1) % 4;
                if (!newFace.IsReferenced[p] && !newFace.IsReferenced[q])
                {
                    PRCVector3d position = PRCCompressedVertex.Read(pReader, pShell.CyrariaData.BodyData, true).Position;
                    newFace.TrimCurves[p].Start = position;
                    pReader.WriteString("set trimcurves[" + p + "].Start to new vertex");
                    newFace.TrimCurves[q].End = position;
                    pReader.WriteString("set trimcurves[" + q + "].End to new vertex");
                }
                else if (!newFace.IsReferenced[p] && newFace.IsReferenced[q])
                {
                    newFace.TrimCurves[p].Start = newFace.TrimCurves[q].End;
                    pReader.WriteString("set trimcurves[" + p + "].Start to trimcurves[" + q + "].End");
                }
                else if (newFace.IsReferenced[p] && !newFace.IsReferenced[q])
                {
                    newFace.TrimCurves[q].End = newFace.TrimCurves[p].Start;
                    pReader.WriteString("set trimcurves[" + q + "].End to trimcurves[" + p + "].Start");
                }
            }
            // Every locally built curve goes into the body's iso-curve table in reversed form, so
            // later references can find it by index. Referenced curves are already in the table.
            // The index logged is the one AddIsoCurve returns.
            for (int o = 0; o < 4; o++)
            {
                if (newFace.TrimCurves[o] != null && !newFace.IsReferenced[o])
                {
                    int num3 = pShell.CyrariaData.BodyData.AddIsoCurve(newFace.TrimCurves[o].GetReversedClone());
                    pReader.WriteString("New Curve[" + num3 + "]: " + newFace.TrimCurves[o].ToString());
                }
            }
            pReader.Dedent("IsoNurbs " + newFace.m_iCount);
            return newFace;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex)
        {
            PRCSurfaceNURBS surface = CompressedNurbs.Reconstruct();

            // create a single Loop with all trimcurves.           
            List<List<int>> llPoints = new List<List<int>>(1);
            List<int> lPoints = new List<int>();
                        
            // trim curves
            for (int i = 3; i >= 0; i--)
            {
                List<int> piloLineIndexList = TrimCurves[i].GetCurveLineIndex(pMeshInfo, false);
                lPoints.AddRange(piloLineIndexList.GetRange(0, piloLineIndexList.Count - 1));                                
            }
            llPoints.Add(lPoints);

            // build NURBS surface with all trimcurves.
            try
            {
                // Any exception from the builder is caught and discarded. The method then returns
                // normally, and the caller goes on with the next face.
                NurbsBuilder NB = new NurbsBuilder(this);
                NB.AddToMesh(pMeshInfo, llPoints, pShaderIndex);
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds a closed polyline through the trim-curve points. Each vertex's grey level rises
        /// with its position, and one extra white vertex repeats the first point to close the loop.
        /// For example, 4 points get shades 0, 0.25, 0.5 and 0.75, then 1. With no points, an empty
        /// group is returned.
        /// </summary>
        private APart3D AddPRCTrimCurve3D(SlimDX.Direct3D9.Device pDevice, Annotation3D pAnnot3D, Matrix pMatBasis, string pName, List<PRCVector3d> trimCurvePoints)
        {
            List<APart3D> pPart3D = new List<APart3D>(1);
            if (trimCurvePoints.Count > 0)
            {
                PositionColored[] points = new PositionColored[trimCurvePoints.Count + 1];
                for (int i = 0; i < trimCurvePoints.Count; i++)
                {
                    float z = ((float)i) / ((float)trimCurvePoints.Count);
                    points[i] = new PositionColored((Vector3)trimCurvePoints[i], new Color4(z, z, z));
                }
                points[trimCurvePoints.Count] = new PositionColored((Vector3)trimCurvePoints[0], new Color4(1f, 1f, 1f));


                
                APart3D part3d = new Part3DLines(pDevice, pAnnot3D, pName + "errorlines", points, pMatBasis, ModelVisible.Front, true);
                if (part3d != null)
                {
                    pPart3D.Add(part3d);
                }
                
            }
            return new Part3DGroup(pDevice, pAnnot3D, pName + "loopLines", pPart3D, pMatBasis);
        }

        /// <summary>
        /// Maps loop position 0–3 to an edge number. Positions 1 and 3 swap when SenseArray[2] is
        /// false. After that, SenseArray[1] adds 2 and SenseArray[0] adds 1, both modulo 4. For
        /// example, index 1 with senses {true, true, false} becomes 3, then 1, then 2. An index
        /// outside 0–3 skips the switch and is only shifted.
        /// </summary>
        public int GetEdgeId(int pIndex)
        {
            int v1 = pIndex;
            int v2 = pIndex;
            switch (v2)
            {
                case 0:
                    v1 = 0;
                    break;
                case 1:
                    v1 = (SenseArray[2]) ? 1 : 3;
                    break;
                case 2:
                    v1 = 2;
                    break;
                case 3:
                    v1 = (SenseArray[2]) ? 3 : 1;
                    break;
            }
            if (SenseArray[1])
            {
                v1 = (v1 + 2) % 4;
            }
            if (SenseArray[0])
            {
                v1 = (v1 + 1) % 4;
            }
            return v1;
        }

        /// <summary>
        /// Samples the reconstructed surface on a 21×21 grid at u, v = 0, 0.05, …, 1. It returns
        /// black grid lines along both parameter directions. At every sample it also adds a red
        /// segment along the normalized normal and a green segment along the normalized derivative,
        /// each 1/15 unit long.
        /// </summary>
        private APart3D AddPRCNurbs3D(SlimDX.Direct3D9.Device pDevice, Annotation3D pAnnot3D, string s, Matrix pMatBasis)
        {
            PRCSurfaceNURBS surface = CompressedNurbs.Reconstruct();
            List<APart3D> pPart3D = new List<APart3D>(1);
            int tessSize = 21;
            Vector3[,] positions1 = new Vector3[tessSize, tessSize];
            Vector3[,] normFun = new Vector3[tessSize, tessSize];
            Vector3[,] normDiff = new Vector3[tessSize, tessSize];
            for (int a = 0; a < tessSize; a++)
            {
                for (int b = 0; b < tessSize; b++)
                {
                    double u = ((double)a) / ((double)(tessSize - 1));
                    double v = ((double)b) / ((double)(tessSize - 1));
                    positions1[a, b] = (Vector3)surface.Evaluate(u, v);
                    normFun[a, b] = (Vector3)surface.GetNormal(u, v);
                    normFun[a, b].Normalize();
                    normDiff[a, b] = (Vector3)surface.GetDerivative(u, v);
                    normDiff[a, b].Normalize();
                }
            }

            List<PositionColored> pointList = new List<PositionColored>();

            Color4 c0 = new Color4(0, 0, 0);
            Color4 ci = new Color4(1, 0, 0);
            Color4 cj = new Color4(0, 1, 0);

            for (int i = 0; i < tessSize; i++)
            {
                // Each pass adds one segment in each parameter direction, so the grid gets 21 × 20
                // × 2 = 840 black segments.
                for (int j = 0; j < tessSize - 1; j++)
                {
                    pointList.Add(new PositionColored(positions1[i, j], c0));
                    pointList.Add(new PositionColored(positions1[i, j + 1], c0));

                    pointList.Add(new PositionColored(positions1[j, i], c0));
                    pointList.Add(new PositionColored(positions1[j + 1, i], c0));
                }
            }
            for (int i = 0; i < tessSize; i++)
            {
                for (int j = 0; j < tessSize; j++)
                {
                    pointList.Add(new PositionColored(positions1[i, j], ci));
                    pointList.Add(new PositionColored((positions1[i, j] + normFun[i, j] / 15f), ci));
                    pointList.Add(new PositionColored(positions1[i, j], cj));
                    pointList.Add(new PositionColored((positions1[i, j] + normDiff[i, j] / 15f), cj));
                }
            }

            pPart3D.Add(new Part3DLines(pDevice, pAnnot3D, s + "testlines", pointList.ToArray(), pMatBasis));

            return new Part3DGroup(pDevice, pAnnot3D, s + "group", pPart3D, pMatBasis);
        }              
    }
}
