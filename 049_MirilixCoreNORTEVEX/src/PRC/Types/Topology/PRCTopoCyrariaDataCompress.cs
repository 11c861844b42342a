/*
 * Reads a compressed topology body: base fields, a tolerance, a reference bit width with vertex
 * and edge reference counts, then either one compressed shell or several compressed connexes, and
 * finally one base topology block per face. The face total from the shell or connexes sizes the
 * final array, so a shell that gave up reports 0 and no per-face blocks are read. The body passes
 * itself to the shell and connex readers, and each shell keeps it as CyrariaData.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
    public class PRCTopoCyrariaDataCompress : APRCTopoBody
    {

        #region Properties

        public double CompressedTolerance { get; private set; }

        public uint VertexReferenceCount { get; private set; }
        public uint EdgeReferenceCount { get; private set; }
        public uint ReferenceBitCount { get; private set; }

        public bool IsSingleShell { get; private set; }
        public PRCCompressedShell CompressedShell { get; private set; }
        public PRCMultipleCompressedConnex CompressedConnexes { get; private set; }

        public PRCBaseTopology[] FaceTopoData { get; private set; }

        public TopoBodyData BodyData { get; private set; }
        #endregion
        
        public PRCTopoCyrariaDataCompress() : base(156) { }
        internal static PRCTopoCyrariaDataCompress Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadUnsignedInteger(null) != 156) return null;
            prcReader.Indent("TopoCyrariaDataCompress");
            PRCTopoCyrariaDataCompress currentType = new PRCTopoCyrariaDataCompress();
            currentType.ReadBase(prcReader, pContext);
            currentType.CompressedTolerance = prcReader.ReadDouble("CompressedTolerance");
            // The bit width is read first because the two reference counts that follow are read
            // with that width.
            currentType.ReferenceBitCount = prcReader.ReadNumberOfBitsThenUnsignedInteger("ReferenceBitCount");
            currentType.VertexReferenceCount = prcReader.ReadUnsignedIntegerWithVariableBitNumber(currentType.ReferenceBitCount, "VertexReferenceCount");
            currentType.EdgeReferenceCount = prcReader.ReadUnsignedIntegerWithVariableBitNumber(currentType.ReferenceBitCount, "EdgeReferenceCount");
            // BodyData is built before any shell is read, so it is already in place on this body
            // while faces are being read.
            currentType.BodyData = new TopoBodyData(pContext, currentType.CompressedTolerance, currentType.ReferenceBitCount, (int)currentType.VertexReferenceCount, (int)currentType.EdgeReferenceCount);
            currentType.IsSingleShell = prcReader.ReadBoolean("IsSingleShell");
            uint faces = 0;

            if (currentType.IsSingleShell)
            {
                currentType.CompressedShell = PRCCompressedShell.Read(prcReader, currentType);
                faces = currentType.CompressedShell.FaceCount;
            }
            else
            {
                currentType.CompressedConnexes = PRCMultipleCompressedConnex.Read(prcReader, currentType);
                faces = currentType.CompressedConnexes.TotalFaceCount;
            }
            prcReader.WriteString("faceCount: " + faces);

            // A failure while reading the per-face blocks is swallowed: the array keeps its
            // length, entries after the failure stay null, and the method still returns the body.
            try
            {
                currentType.FaceTopoData = new PRCBaseTopology[faces];
                for (int i = 0; i < faces; i++)
                {
                    currentType.FaceTopoData[i] = PRCBaseTopology.Read(prcReader); //faceAttr
                }
            }
            catch (Exception)
            {

            }
            prcReader.Dedent("TopoCyrariaDataCompress");
            return currentType;
        }
    }
}
