/*
 * Reads a compressed B-rep body. After the base body data it reads a tolerance and a bit width,
 * then the vertex and edge reference counts at that width. It builds a TopoBodyData from these
 * values before any shell data is read. A boolean then selects either one compressed shell or a
 * set of compressed connexes; their readers receive this body, and whichever is read supplies the
 * face count. Finally one PRCBaseTopology record is read per face.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Exceptions;

namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    /// <summary>
    /// Defines a compressed cyraria.
    /// </summary>
    public class PRCTopoCyrariaDataCompress : APRCTopoBody
    {

        private Double m_compressedTolerance;
        private UInt32 m_vertexReferenceCount;
        private UInt32 m_edgeReferenceCount;
        private UInt32 m_referenceBitCount;

        /// <summary>
        /// Decides which of CompressedShell and CompressedConnexes Read fills; the other stays
        /// null.
        /// </summary>
        private Boolean m_singleShell;
        private PRCCompressedShell m_compressedShell;
        private PRCMultipleCompressedConnex m_compressedConnexes;

        /// <summary>
        /// One entry per face, read at the end of Read. It can be shorter than the face count if
        /// reading stopped on an exception.
        /// </summary>
        private PRCBaseTopology[] m_faceTopoData;

        private TopoBodyData m_bodyData;


        /// <summary>
        /// Compressed tolerance.
        /// </summary>
        public Double CompressedTolerance
        {
            get { return m_compressedTolerance; }
            private set { m_compressedTolerance = value; }
        }

        /// <summary>
        /// Number of vertex references in this body.
        /// </summary>
        public UInt32 VertexReferenceCount
        {
            get { return m_vertexReferenceCount; }
            private set { m_vertexReferenceCount = value; }
        }

        /// <summary>
        /// Number of edge references in this body.
        /// </summary>
        public UInt32 EdgeReferenceCount
        {
            get { return m_edgeReferenceCount; }
            private set { m_edgeReferenceCount = value; }
        }

        /// <summary>
        /// Number of bits used to encode vertex and edge counts.
        /// </summary>
        public UInt32 ReferenceBitCount
        {
            get { return m_referenceBitCount; }
            private set { m_referenceBitCount = value; }
        }

        /// <summary>
        /// Whether this body is composed of a single shell.
        /// </summary>
        public Boolean IsSingleShell
        {
            get { return m_singleShell; }
            private set { m_singleShell = value; }
        }

        /// <summary>
        /// The single compressed shell.
        /// </summary>
        public PRCCompressedShell CompressedShell
        {
            get { return m_compressedShell; }
            private set { m_compressedShell = value; }
        }

        /// <summary>
        /// The multiple compressed connexes.
        /// </summary>
        public PRCMultipleCompressedConnex CompressedConnexes
        {
            get { return m_compressedConnexes; }
            private set { m_compressedConnexes = value; }
        }

        /// <summary>
        /// Data for each face.
        /// </summary>
        public PRCBaseTopology[] FaceTopoData
        {
            get { return m_faceTopoData; }
            private set { m_faceTopoData = value; }
        }

        /// <summary>
        /// Data for this body.
        /// </summary>
        public TopoBodyData BodyData
        {
            get { return m_bodyData; }
            private set { m_bodyData = value; }
        }

        /// <summary>
        /// Creates empty PRCTopoCyrariaDataCompress
        /// </summary>
        public PRCTopoCyrariaDataCompress()
            : base(156)
        {
        }

        internal static PRCTopoCyrariaDataCompress Read(PRCReader reader, PRCTopoContext context, bool typeId = true)
        {
            // With typeId true, a type identifier other than 156 returns null after it has been
            // consumed.
            if (typeId && reader.ReadUnsignedInteger(null) != 156)
            {
                return null;
            }

            reader.Indent("TopoCyrariaDataCompress");

            PRCTopoCyrariaDataCompress cyraria = new PRCTopoCyrariaDataCompress();

            cyraria.ReadBase(reader, context);
            cyraria.CompressedTolerance = reader.ReadDouble("CompressedTolerance");
            // The bit count is read with its own width prefix, and it then fixes how many bits
            // each of the two reference counts takes.
            cyraria.ReferenceBitCount = reader.ReadNumberOfBitsThenUnsignedInteger("ReferenceBitCount");
            cyraria.VertexReferenceCount = reader.ReadUnsignedIntegerWithVariableBitNumber(cyraria.ReferenceBitCount, "VertexReferenceCount");
            cyraria.EdgeReferenceCount = reader.ReadUnsignedIntegerWithVariableBitNumber(cyraria.ReferenceBitCount, "EdgeReferenceCount");

            // Both counts are cast to Int32, so in an unchecked context a count above
            // Int32.MaxValue becomes negative. BodyData is created here so it already exists when
            // the shell or connex readers run with this body.
            cyraria.BodyData = new TopoBodyData(context, cyraria.CompressedTolerance, cyraria.ReferenceBitCount,
                (Int32)cyraria.VertexReferenceCount, (Int32)cyraria.EdgeReferenceCount);

            cyraria.IsSingleShell = reader.ReadBoolean("IsSingleShell");

            UInt32 faceCount = 0;

            if (cyraria.IsSingleShell)
            {
                cyraria.CompressedShell = PRCCompressedShell.Read(reader, cyraria);
                faceCount = cyraria.CompressedShell.FaceCount;
            }
            else
            {
                cyraria.CompressedConnexes = PRCMultipleCompressedConnex.Read(reader, cyraria);
                faceCount = cyraria.CompressedConnexes.TotalFaceCount;
            }

            reader.WriteString("faceCount: " + faceCount);
            List<PRCBaseTopology> faceTopoData = new List<PRCBaseTopology>();
            // Any exception while reading per-face data is caught and its message written to the
            // console. The faces read so far are kept, and Read still returns the body.
            try
            {
                for (UInt32 i = 0; i < faceCount; i++)
                {
                    faceTopoData.Add(PRCBaseTopology.Read(reader));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("caught in topobrepdatacompress: " + e.Message);
            }
            cyraria.FaceTopoData = faceTopoData.ToArray();
            reader.Dedent("TopoCyrariaDataCompress");

            return cyraria;
        }
    }
}
