/*
 * Reads and writes one tessellated face record of a PRC stream. After the face's header fields it
 * turns the shared triangulated index array of the owning PRCTess3D into PRCTriangleFace corners.
 * ExtractPRCTessFace reads the fields in stream order. It then walks Tess3D.TriangulatedIndices
 * from TriangulatedDataStart, guided by the bits set in UsedEntitiesFlag and the counts in
 * TriangulatedData, and fills TriangleFaces. Last it reads the optional vertex colours and
 * Behavior. ParsePRCTessFace writes the same fields back in the same order. It writes none of the
 * derived TriangleFaces, so a round trip depends only on the stored fields.
 */
using System.Collections.Generic;
using Mirilix.PRC.Content.Data;

using Mirilix.PRC.Types.Base;

namespace Mirilix.PRC.Types.Tess
{
    public class PRCTessFace : PRCDataType
    {
        /// <summary>
        /// Single-bit flags that are combined in UsedEntitiesFlag. Extraction visits the set bits
        /// from the lowest upward, so this bit order decides which TriangulatedData entry is
        /// matched to which kind of data.
        /// </summary>
        public const uint PRC_FACETESSDATA_Polyface = 0x00000001;
        public const uint PRC_FACETESSDATA_Triangle = 0x00000002;
        public const uint PRC_FACETESSDATA_TriangleFan = 0x00000004;
        public const uint PRC_FACETESSDATA_TriangleStripe = 0x00000008;
        public const uint PRC_FACETESSDATA_PolyfaceOneNormal = 0x00000010;
        public const uint PRC_FACETESSDATA_TriangleOneNormal = 0x00000020;
        public const uint PRC_FACETESSDATA_TriangleFanOneNormal = 0x00000040;
        public const uint PRC_FACETESSDATA_TriangleStripeOneNormal = 0x00000080;
        public const uint PRC_FACETESSDATA_PolyfaceTextured = 0x00000100;
        public const uint PRC_FACETESSDATA_TriangleTextured = 0x00000200;
        public const uint PRC_FACETESSDATA_TriangleFanTextured = 0x00000400;
        public const uint PRC_FACETESSDATA_TriangleStripeTextured = 0x00000800;
        public const uint PRC_FACETESSDATA_PolyfaceOneNormalTextured = 0x00001000;
        public const uint PRC_FACETESSDATA_TriangleOneNormalTextured = 0x00002000;
        public const uint PRC_FACETESSDATA_TriangleFanOneNormalTextured = 0x00004000;
        public const uint PRC_FACETESSDATA_TriangleStripeOneNormalTextured = 0x00008000;

        public const uint PRC_FACETESSDATA_WIRE_IsNotDrawn = 0x00004000; // The polygonal wire is not drawn.
        public const uint PRC_FACETESSDATA_WIRE_IsClosing = 0x00008000; // The last segment of the polygonal wire is closing.

        public int AttributeIndex;

        #region properties

        public uint LineAttributeCount { get; private set; }

        /// <summary>
        /// Each entry holds the value stored in the file minus one. ParsePRCTessFace adds the one
        /// back when writing.
        /// </summary>
        public int[] LineAttributes { get; private set; }

        public uint WireDataStart { get; private set; }

        public uint WireSizeCount { get; private set; }

        public uint[] WireSizes { get; private set; }

        public uint UsedEntitiesFlag { get; private set; }

        public uint TriangulatedDataStart { get; private set; }

        public uint TriangulatedDataCount { get; private set; }

        /// <summary>
        /// During extraction, entry i is read as the triangle count for the i-th set bit of
        /// UsedEntitiesFlag. This applies only to the plain and textured triangle kinds.
        /// </summary>
        public uint[] TriangulatedData { get; private set; }

        public uint TextureCoordIndexCount { get; private set; }

        public bool HasVertexColors { get; private set; }

        public PRCVertexColors VertexColorData { get; private set; }

        public uint Behavior { get; private set; }

        public PRCTess3D Tess3D { get; private set; }

        /// <summary>
        /// Derived from Tess3D during extraction and never written back. It stays empty when a face
        /// is built through the PRCTess3D constructor.
        /// </summary>
        public List<PRCTriangleFace> TriangleFaces { get; private set; }

        #endregion properties

        #region constructor / destructor

        /// <summary>
        /// Starts with empty defaults. ExtractPRCTessFace overwrites every stored field afterwards.
        /// </summary>
        public PRCTessFace()
            : base(PRCObjType.PRC_TYPE_TESS_Face, false)
        {
            this.LineAttributeCount = 0;
            this.LineAttributes = null;
            this.WireDataStart = 0;
            this.WireSizeCount = 0;
            this.WireSizes = null;
            this.UsedEntitiesFlag = 0;
            this.TriangulatedDataStart = 0;
            this.TriangulatedDataCount = 0;
            this.TriangulatedData = null;
            this.TextureCoordIndexCount = 0;
            this.HasVertexColors = false;
            this.VertexColorData = null;
            this.Behavior = 0;

            this.Tess3D = null;

            this.TriangleFaces = new List<PRCTriangleFace>();
        }

        /// <summary>
        /// Builds a face that describes all of pTess3D's triangulated indices as one block of plain
        /// triangles, starting at index 0.
        /// </summary>
        public PRCTessFace(PRCTess3D pTess3D)
            : base(PRCObjType.PRC_TYPE_TESS_Face, false)
        {
            LineAttributeCount = 0;
            LineAttributes = null;

            WireDataStart = 0;
            WireSizeCount = 0;
            WireSizes = null;

            UsedEntitiesFlag = PRC_FACETESSDATA_Triangle;

            TriangulatedDataStart = 0;
            TriangulatedDataCount = 1;
            TriangulatedData = new uint[TriangulatedDataCount];
            // One triangle per three indices; for example, a TriangulatedIndexCount of 36 gives
            // 12.
            TriangulatedData[0] = pTess3D.TriangulatedIndexCount / 3;
            TextureCoordIndexCount = 0;

            HasVertexColors = false;

            // With LineAttributeCount at 0, ParsePRCTessFace does not write this Behavior value.
            Behavior = 1;

            Tess3D = pTess3D;

            TriangleFaces = new List<PRCTriangleFace>();
        }

        #endregion constructor / destructor

        #region methods

        #region static

        #region extract

        /// <summary>
        /// Consumes the type token even when it does not match, and returns null in that case.
        /// Otherwise it reads the face fields, derives TriangleFaces from the indices of
        /// pPRCTess3D, and leaves the reader after the optional Behavior field.
        /// </summary>
        internal static PRCTessFace ExtractPRCTessFace(PRCReader pPRCReader, PRCTess3D pPRCTess3D)
        {
            if (pPRCReader.ReadUnsignedInteger(null) != PRCObjType.PRC_TYPE_TESS_Face) return null;
            pPRCReader.Indent("TessFace");

            PRCTessFace r_Tess = new PRCTessFace();

            r_Tess.Tess3D = pPRCTess3D;

            // ReadUnsignedInteger whose value is > 0 then, to build the array LineAttributeCount of indices,
            // the algorithm proceeds as follows: for each index of the array LineAttributes, 
            // ReadUnsignedInteger and LineAttributes[i] is set to the ReadUnsignedInteger value minus 1. 
            // Otherwise (LineAttributeCount equals 0), the array LineAttributes is set to NULL.
            r_Tess.LineAttributeCount = pPRCReader.ReadUnsignedInteger("LineAttributeCount");
            // A count of 0 gives an empty array, not null, because ToArray is always called.
            List<int> r_LineAttributes = new List<int>();

            for (int i = 0; i < r_Tess.LineAttributeCount; i++)
            {
                // The stored value is cast to int and then reduced by one, so 5 becomes 4 and 0
                // becomes -1.
                r_LineAttributes.Add((int)pPRCReader.ReadUnsignedInteger("LineAttributes[" + i + "]+1") - 1);
            }
            r_Tess.LineAttributes = r_LineAttributes.ToArray();

            /// WireStartIndex
            r_Tess.WireDataStart = pPRCReader.ReadUnsignedInteger("WireStartIndex");
            // WireSizeCount
            r_Tess.WireSizeCount = pPRCReader.ReadUnsignedInteger("WireSizeCount");

            // ReadUnsignedInteger whose value is > 0 then, to build the array WireSizes of indices, 
            // the algorithm proceeds as follows: for each index of the array WireSizes, ReadUnsignedInteger. 
            // Otherwise (WireSizeCount equals 0), the array WireSizes is set to NULL.
            List<uint> r_WireSizes = new List<uint>();

            for (int i = 0; i < r_Tess.WireSizeCount; i++)
            {
                // Unlike the other reads here, this one passes no label to the reader.
                r_WireSizes.Add(pPRCReader.ReadUnsignedInteger());
            }
            r_Tess.WireSizes = r_WireSizes.ToArray();

            /// UsedEntitiesFlag
            r_Tess.UsedEntitiesFlag = pPRCReader.ReadUnsignedInteger("UsedEntitiesFlag");

            // used to count number of triangles
            uint r_TriangleCount = 0;

            // put the constants used in the file into a queue
            Queue<uint> r_Queue = new Queue<uint>(16);
            // Queues the set bits of the low 16 in ascending order; for example, a flag of 0x202
            // queues 0x002 and then 0x200. Higher bits are never queued.
            for (int i = 0; i < 16; i++)
            {
                if (((0x01 << i) & (r_Tess.UsedEntitiesFlag)) > 0) { r_Queue.Enqueue((uint)(0x01 << i)); }
            }

            /// TriangulatedStartIndex
            r_Tess.TriangulatedDataStart = pPRCReader.ReadUnsignedInteger("TriangulatedStartIndex");
            // TriangulatedDataCount
            r_Tess.TriangulatedDataCount = pPRCReader.ReadUnsignedInteger("TriangulatedDataCount");

            // Read before the index walk below, which indexes this array by the same i.
            List<uint> r_TriangulatedData = new List<uint>();

            for (int i = 0; i < r_Tess.TriangulatedDataCount; i++)
            {
                r_TriangulatedData.Add(pPRCReader.ReadUnsignedInteger("TriangulatedData[" + i + "]"));
            }
            r_Tess.TriangulatedData = r_TriangulatedData.ToArray();

            // answers the question "Are triangulated texture coordinates indices stored after the triangulated vertex position indices?"
            r_Tess.TextureCoordIndexCount = pPRCReader.ReadUnsignedInteger("TextureCoordIndexCount");

            // HasVertexColors will be true if there is valid color data, Page 97 has some more detailed PRC tess data
            r_Tess.HasVertexColors = pPRCReader.ReadBoolean("HasVertexColors");

            // Set to false once the index walk would read past Tess3D.TriangulatedIndexCount. No
            // further faces are added after that.
            bool isPointerValid = true; // if this goes false, we messed something up and need to stop reading the face
            // A single cursor shared by every data kind, so each block continues where the
            // previous block stopped.
            uint r_CurrentTriStripOffset = r_Tess.TriangulatedDataStart;
            
            // keep track of things...
            for (int i = 0; i < r_Tess.TriangulatedDataCount; i++)
            {
                if (r_Queue.Count == 0) { break; }
                if ((r_Tess.UsedEntitiesFlag & r_Queue.Peek()) > 0)
                {
                    // pop the "active" off of the queue
                    uint r_Active = r_Queue.Dequeue();

                    switch (r_Active)
                    {
                        case 0x00000002: // triangle
                            {
                                // Counts corners, not triangles; for example, 4 triangles add 12.
                                // The total later sizes the vertex colour read.
                                r_TriangleCount += r_Tess.TriangulatedData[i] * 3;

                                #region triangle

                                for (int j = 0; j < r_Tess.TriangulatedData[i]; j++)
                                {

                                    PRCTriangleFace r_PRCTriangleFace = new PRCTriangleFace();

                                    for (int k = 0; k < 3; k++)
                                    {
                                        // The colour index takes the cursor value before this
                                        // corner's normal and position indices are consumed.
                                        if (r_Tess.HasVertexColors) { r_PRCTriangleFace.Corners[k].DiffuseIndex = r_CurrentTriStripOffset; }
                                        if (r_CurrentTriStripOffset >= r_Tess.Tess3D.TriangulatedIndexCount) { isPointerValid = false; break; }

                                        // When normals must be calculated, no normal index is
                                        // stored, so each corner uses one index instead of two.
                                        if (!pPRCTess3D.MustCalculateNormals)
                                        {
                                            // Integer division by 3, so a stored 12 or 13 both
                                            // become 4.
                                            r_PRCTriangleFace.Corners[k].NormalIndex = r_Tess.Tess3D.TriangulatedIndices[r_CurrentTriStripOffset++] / 3;
                                        }

                                        if (r_CurrentTriStripOffset >= r_Tess.Tess3D.TriangulatedIndexCount) { isPointerValid = false; break; }

                                        r_PRCTriangleFace.Corners[k].PositionIndex = r_Tess.Tess3D.TriangulatedIndices[r_CurrentTriStripOffset++] / 3;
                                    }

                                    // A corner that failed the bounds check leaves the triangle
                                    // unfinished, so it is dropped and the rest of this block is
                                    // skipped.
                                    if (!isPointerValid) { break; }

                                    r_Tess.TriangleFaces.Add(r_PRCTriangleFace);
                                }
                                break;
                                #endregion triangle
                            }

                        // Per corner the order is optional normal, then TextureCoordIndexCount
                        // texture indices, then position. Texture indices are kept undivided.
                        case 0x00000200: // triangle textured
                            {
                                r_TriangleCount += r_Tess.TriangulatedData[i] * 3;

                                #region triangle textured

                                for (int j = 0; j < r_Tess.TriangulatedData[i]; j++)
                                {
                                    PRCTriangleFace r_PRCTriangleFace = new PRCTriangleFace();
                                    for (int k = 0; k < 3; k++)
                                    {
                                        if (!pPRCTess3D.MustCalculateNormals)
                                        {
                                            if (r_CurrentTriStripOffset >= r_Tess.Tess3D.TriangulatedIndexCount) { isPointerValid = false; break; }
                                            r_PRCTriangleFace.Corners[k].NormalIndex = r_Tess.Tess3D.TriangulatedIndices[r_CurrentTriStripOffset++] / 3;
                                        }

                                        // Each corner consumes TextureCoordIndexCount indices
                                        // here, so a count of 2 with normals uses 4 indices per
                                        // corner.
                                        for (int l = 0; l < r_Tess.TextureCoordIndexCount; l++)
                                        {
                                            if (r_CurrentTriStripOffset >= r_Tess.Tess3D.TriangulatedIndexCount) { isPointerValid = false; break; }
                                            r_PRCTriangleFace.Corners[k].TextureIndex[l] = r_Tess.Tess3D.TriangulatedIndices[r_CurrentTriStripOffset++];
                                        }

                                        if (r_CurrentTriStripOffset >= r_Tess.Tess3D.TriangulatedIndexCount) { isPointerValid = false; break; }

                                        r_PRCTriangleFace.Corners[k].PositionIndex = r_Tess.Tess3D.TriangulatedIndices[r_CurrentTriStripOffset++] / 3;
                                    }

                                    if (!isPointerValid) { break; }

                                    r_Tess.TriangleFaces.Add(r_PRCTriangleFace);
                                }
                                break;
                                #endregion triangle textured
                            }

                        // These cases, and any kind without a case, consume a flag and a data
                        // entry but do not move the index cursor.
                        case 0x00000003: { break; }
                        case 0x00000004: { break; }
                        case 0x00000008: { break; }
                    }
                }
            }

            // The index walk reads nothing from the stream, so the fields below are still read at
            // the right position after this message.
            if (!isPointerValid)
            {
                pPRCReader.WriteString("messed up in tess face");
            }

            // Passes the corner total collected above; for example, 10 plain triangles pass 30.
            if (r_Tess.HasVertexColors) { r_Tess.VertexColorData = PRCVertexColors.ExtractPRCVertexColors(pPRCReader, r_TriangleCount); }

            // Present in the stream only when line attributes exist. ParsePRCTessFace writes it
            // under the same condition.
            if (r_Tess.LineAttributeCount > 0)
                r_Tess.Behavior = pPRCReader.ReadUnsignedInteger("Behavior"); // page 188

            pPRCReader.Dedent("TessFace");

            return r_Tess;
        }

        #endregion extract

        #region parse

        /// <summary>
        /// Writes the type token and the stored fields in the order ExtractPRCTessFace reads them.
        /// The arrays must hold at least as many entries as their counts.
        /// </summary>
        internal void ParsePRCTessFace(PRCWriter pPRCWriter)
        {
            pPRCWriter.WriteUnsignedInteger(PRCObjType.PRC_TYPE_TESS_Face);
            pPRCWriter.WriteUnsignedInteger(LineAttributeCount);
            for (int i = 0; i < LineAttributeCount; i++)
            {
                // Restores the stored form, so an entry of 4 is written as 5.
                pPRCWriter.WriteUnsignedInteger((uint)(LineAttributes[i] + 1));
            }

            pPRCWriter.WriteUnsignedInteger(WireDataStart);
            pPRCWriter.WriteUnsignedInteger(WireSizeCount);
            for (int i = 0; i < WireSizeCount; i++)
            {
                pPRCWriter.WriteUnsignedInteger(WireSizes[i]);
            }

            pPRCWriter.WriteUnsignedInteger(UsedEntitiesFlag);

            pPRCWriter.WriteUnsignedInteger(TriangulatedDataStart);
            pPRCWriter.WriteUnsignedInteger(TriangulatedDataCount);
            for (int i = 0; i < TriangulatedDataCount; i++)
            {
                pPRCWriter.WriteUnsignedInteger(TriangulatedData[i]);
            }

            pPRCWriter.WriteUnsignedInteger(TextureCoordIndexCount);
            pPRCWriter.Write(HasVertexColors);
            
            if (HasVertexColors)
            {
                // VertexColorData must be set whenever HasVertexColors is true, or this call
                // fails.
                VertexColorData.ParsePRCVertexColors(pPRCWriter);
            }

            // Must mirror the read condition exactly, or a later reader would misread the
            // following fields.
            if (LineAttributeCount > 0)
            {
                pPRCWriter.WriteUnsignedInteger(Behavior);
            }
        }

        #endregion parse

        #endregion static

        #endregion methods
    }
}
