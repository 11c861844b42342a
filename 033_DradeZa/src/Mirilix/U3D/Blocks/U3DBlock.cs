/*
 * Reads and writes the blocks of a U3D stream. ParseBlock reads a block's type word and picks a
 * subclass. The shared constructor then reads the data and metadata sizes, copies exactly the data
 * bytes into a private reader for the subclass's ParseData, and reads the metadata entries.
 * Writing runs the other way: WriteBlock serializes data and metadata into memory streams through
 * this block's own Write methods, then emits the type, both sizes and the two padded sections. The
 * base Read and Write methods only work while one of these in-memory readers or writers is open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using DradeZa.Util;
using Mirilix.U3D.Blocks.Compression;

namespace Mirilix.U3D.Blocks
{
    /// <summary>
    /// Serves both as the base for typed blocks and as the plain block used for unknown or
    /// unsupported types, whose data bytes are read and dropped while any metadata is kept.
    /// </summary>
    public class U3DBlock : IU3DReader, IU3DWriter
    {
        #region Constants

        protected const uint BLOCK_HEADER = 0x00443355;                 // "U3D\0" - File Header
        protected const uint BLOCK_FILE_REFERENCE = 0xFFFFFF12;         // File Reference
        protected const uint BLOCK_MODIFIER_CHAIN = 0xFFFFFF14;         // Modifier Chain
        protected const uint BLOCK_PRIORITY_UPDATE = 0xFFFFFF15;        // Priority Update
        protected const uint BLOCK_NEW_OBJECT_TYPE = 0xFFFFFF16;        // New Object Type for declaring a block.
        protected const uint BLOCK_NEW_OBJECT_START = 0x00000100;       // New Object Start Byte with type ID.
        protected const uint BLOCK_NEW_OBJECT_END = 0x00FFFFFF;         // New Object End

        protected const uint BLOCK_GROUP_NODE = 0xFFFFFF21;             // Group Node Block
        protected const uint BLOCK_MODEL_NODE = 0xFFFFFF22;             // Model Node Block
        protected const uint BLOCK_Light_Node = 0xFFFFFF23;             // Light Node Block
        protected const uint BLOCK_View_Node = 0xFFFFFF24;              // View Node Block

        protected const uint BLOCK_CLOD_Mesh_Generator1 = 0xFFFFFF31;   // CLOD Mesh Generator Block Type
        protected const uint BLOCK_CLOD_Mesh_Generator2 = 0xFFFFFF3B;   // CLOD Mesh Continuation
        protected const uint BLOCK_CLOD_Mesh_Generator3 = 0xFFFFFF3C;   // CLOD Mesh Progressive Continuation

        protected const uint BLOCK_Point_Set1 = 0xFFFFFF36;             // PointSet Generator
        protected const uint BLOCK_Point_Set2 = 0xFFFFFF3E;             // PointSet Continuation
        protected const uint BLOCK_Line_Set1 = 0xFFFFFF37;              // LineSet Generator
        protected const uint BLOCK_Line_Set2 = 0xFFFFFF3F;              // LineSet Continuation

        protected const uint BLOCK_2D_Glyph_Modifier = 0xFFFFFF41;      // 2D Glyph Modifier
        protected const uint BLOCK_Subdivision_Modifier = 0xFFFFFF42;   // Subdivision Modifier
        protected const uint BLOCK_Animation_Modifier = 0xFFFFFF43;     // Animation Modifier
        protected const uint BLOCK_Bone_Weight_Modifier = 0xFFFFFF44;   // Bone Weight Modifier
        protected const uint BLOCK_Shading_Modifier = 0xFFFFFF45;       // Shading Modifier
        protected const uint BLOCK_CLOD_Modifier = 0xFFFFFF46;          // CLOD Modifier

        protected const uint BLOCK_Light_Resource = 0xFFFFFF51;         // Light Resource
        protected const uint BLOCK_View_Resource = 0xFFFFFF52;          // View Resource
        protected const uint BLOCK_Lit_Texture_Shader = 0xFFFFFF53;     // Lit Texture Shader Resource
        protected const uint BLOCK_Material_Resource = 0xFFFFFF54;     // Material Resource
        protected const uint BLOCK_Texture_Resource1 = 0xFFFFFF55;     // Texture Resource
        protected const uint BLOCK_Texture_Resource2 = 0xFFFFFF5C;     // Texture Continuation Resource
        protected const uint BLOCK_Motion_Resource = 0xFFFFFF56;        // Motion Resource
        #endregion

        #region Protected Fields

        /// <summary>
        /// Set by the reading constructor from ParseBlock's argument; stays null for blocks built
        /// with the type-only constructor.
        /// </summary>
        protected U3DFile m_oU3DFile;

        /// <summary>
        /// Sizes come from the header on read, and WriteBlock recomputes both from the serialized
        /// bytes, so Size reflects the last read or write. Neither size counts padding.
        /// </summary>
        protected uint m_uType;
        protected int m_iDataSize;
        protected int m_iMetaDataSize;

        /// <summary>
        /// Open only while ParseBlockData runs. The base Read methods and AlignTo4Byte go through
        /// it, so they fail if called outside ParseData and what it calls.
        /// </summary>
        private BinaryReader m_oBinaryReader;

        #endregion
        #region Static Methods

        /// <summary>
        /// Reads one whole block. The leading u32 selects the class, and that class's constructor
        /// reads the rest. Any exception while reading is reported and turned into a null return,
        /// so callers must check for null; the reader is then left wherever reading stopped.
        /// </summary>
        public static U3DBlock ParseBlock(U3DFile pU3DFile, IU3DReader pU3DReader)
        {
            U3DBlock oU3DBlock;
            uint type = 0;
            try
            {
                // Only the type word is read here; each constructor below goes on to read the two
                // size words.
                type = pU3DReader.ReadU32();
                switch (type)
                {
                    case BLOCK_HEADER:
                        oU3DBlock = new U3DBlockHeader(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_FILE_REFERENCE:
                        oU3DBlock = new U3DBlockFileReference(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_MODIFIER_CHAIN:
                        oU3DBlock = new U3DBlockModifierChain(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_PRIORITY_UPDATE:
                        oU3DBlock = new U3DBlockPriority(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_NEW_OBJECT_TYPE:
                        oU3DBlock = new U3DBlockNewObjectType(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_NEW_OBJECT_START:
                        oU3DBlock = new U3DBlockNewObject(pU3DFile, type, pU3DReader);
                        break;

                    // The end marker, like the subdivision modifier below, gets a plain U3DBlock,
                    // which skips its data and keeps any metadata.
                    case BLOCK_NEW_OBJECT_END:
                        oU3DBlock = new U3DBlock(pU3DFile, type, pU3DReader);
                        break;


                    case BLOCK_GROUP_NODE:
                        oU3DBlock = new U3DBlockGroupNode(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_MODEL_NODE:
                        oU3DBlock = new U3DBlockModelNode(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Light_Node:
                        oU3DBlock = new U3DBlockLightNode(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_View_Node:
                        oU3DBlock = new U3DBlockViewNode(pU3DFile, type, pU3DReader);
                        break;


                    case BLOCK_CLOD_Mesh_Generator1:
                        oU3DBlock = new U3DBlockCLODMesh(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_CLOD_Mesh_Generator2:
                        oU3DBlock = new U3DBlockCLODMeshContinuation(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_CLOD_Mesh_Generator3:
                        oU3DBlock = new U3DBlockCLODMeshProgressiveContinuation(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Point_Set2:
                        oU3DBlock = new U3DBlockPointSetContinuation(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Line_Set2:
                        oU3DBlock = new U3DBlockLineSetContinuation(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Point_Set1:
                        oU3DBlock = new U3DBlockPointSet(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Line_Set1:
                        oU3DBlock = new U3DBlockLineSet(pU3DFile, type, pU3DReader);
                        break;


                    case BLOCK_2D_Glyph_Modifier:
                        oU3DBlock = new U3DBlock2DGlyphModifier(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Subdivision_Modifier: // No support
                        oU3DBlock = new U3DBlock(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Animation_Modifier:
                        oU3DBlock = new U3DBlockAnimationModifier(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Bone_Weight_Modifier:
                        oU3DBlock = new U3DBlockBoneWeightModifier(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Shading_Modifier:
                        oU3DBlock = new U3DBlockShadingModifier(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_CLOD_Modifier:
                        oU3DBlock = new U3DBlockCLODModifier(pU3DFile, type, pU3DReader);
                        break;


                    case BLOCK_Light_Resource:
                        oU3DBlock = new U3DBlockLightResource(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_View_Resource:
                        oU3DBlock = new U3DBlockViewResource(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Lit_Texture_Shader:
                        oU3DBlock = new U3DBlockLitTextureShader(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Material_Resource:
                        oU3DBlock = new U3DBlockMaterialResource(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Texture_Resource1:
                        oU3DBlock = new U3DBlockTextureResource(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Texture_Resource2:
                        oU3DBlock = new U3DBlockTextureContinuation(pU3DFile, type, pU3DReader);
                        break;

                    case BLOCK_Motion_Resource:
                        oU3DBlock = new U3DBlockMotionResource(pU3DFile, type, pU3DReader);
                        break;


                    default:
                        // Types strictly between the start and end codes are also object blocks;
                        // the two bounds themselves are caught by their own cases above.
                        if (type > BLOCK_NEW_OBJECT_START && type < BLOCK_NEW_OBJECT_END)
                        {
                            oU3DBlock = new U3DBlockNewObject(pU3DFile, type, pU3DReader);
                        }
                        else
                        {
                            // Any other type falls back to a plain block, so an unknown block is
                            // stepped over by its declared sizes instead of stopping the parse.
                            oU3DBlock = new U3DBlock(pU3DFile, type, pU3DReader);
                        }
                        break;
                }
            }
            catch (Exception oException)
            {
                PDFUtil.Report.Err("U3D:Error Parsing Block!", oException);
                oU3DBlock = null;
            }
            return oU3DBlock;
        }

        #endregion

        /// <summary>
        /// Friendly name for the block type.
        /// </summary>
        public string Name
        {
            get
            {
                return m_oName;
            }
            protected set
            {
                m_oName = value;
            }
        }

        #region Public Fields

        /// <summary>
        /// Backs Name and is null until a subclass sets it, as the animation modifier does from the
        /// first string of its data.
        /// </summary>
        private string m_oName;

        /// <summary>
        /// Null when the block was parsed without metadata and nothing was added.
        /// </summary>
        public Dictionary<string, U3DMetaData> MetaData
        {
            get
            {
                return m_oMetaData;
            }
        }

        protected Dictionary<string, U3DMetaData> m_oMetaData;

        /// <summary>
        /// Creates the dictionary on first use. It uses Add, so a second entry with the same key
        /// throws ArgumentException, whereas parsing lets a later entry replace an earlier one.
        /// </summary>
        public void AddMetaData(U3DMetaData metaData)
        {
            if (m_oMetaData == null)
            {
                m_oMetaData = new Dictionary<string, U3DMetaData>();
            }
            m_oMetaData.Add(metaData.Key, metaData);
        }

        /// <summary>
        /// The sizes must be written before the bytes, so both sections are serialized to memory
        /// first. Example: 6 data bytes and no metadata give type, 6, 0, the 6 bytes and then 2
        /// zero padding bytes when the writer starts aligned. The metadata section and its padding
        /// are written only when it is non-empty.
        /// </summary>
        public virtual void WriteBlock(IU3DWriter pU3DWriter)
        {
            pU3DWriter.WriteU32(m_uType);

            // Zeroed first so that a null result from SerializeBlockData writes a size of 0
            // instead of a stale value.
            m_iDataSize = 0;
            byte[] dataBlock = null;
            dataBlock = SerializeBlockData();
            if (dataBlock != null)
            {
                m_iDataSize = dataBlock.Length;
            }

            m_iMetaDataSize = 0;
            byte[] metaDataBlock = null;
            metaDataBlock = SerializeMetaData();
            if (metaDataBlock != null)
            {
                m_iMetaDataSize = metaDataBlock.Length;
            }

            pU3DWriter.WriteU32((uint)m_iDataSize);
            pU3DWriter.WriteU32((uint)m_iMetaDataSize);
            if (m_iDataSize > 0)
            {
                pU3DWriter.WriteBytes(dataBlock);
            }
            // Runs even for an empty data section; with an aligned writer it then adds nothing.
            pU3DWriter.WriteAlignTo4Byte();

            if (m_iMetaDataSize > 0)
            {
                pU3DWriter.WriteBytes(metaDataBlock);
                pU3DWriter.WriteAlignTo4Byte();
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Used for blocks built in memory and written with WriteBlock. Nothing is read and the
        /// file reference stays null.
        /// </summary>
        public U3DBlock(uint pType)
        {
            m_uType = pType;
        }

        /// <summary>
        /// Runs the subclass's ParseData from inside this constructor, before the subclass
        /// constructor body executes, so any assignment in that body would overwrite parsed values.
        /// A null reader leaves both sizes at 0 and the metadata null.
        /// </summary>
        public U3DBlock(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
        {
            m_oU3DFile = pU3DFile;
            m_uType = pType;

            if (pU3DReader != null)
            {
                m_iDataSize = (int)pU3DReader.ReadU32();
                m_iMetaDataSize = (int)pU3DReader.ReadU32();

                // Consumes exactly m_iDataSize bytes from pU3DReader however much ParseData reads,
                // which keeps the outer stream on the block boundary.
                ParseBlockData(pU3DReader);

                // align to 4 byte
                pU3DReader.AlignTo4Byte();

                // The metadata section begins with its own entry count. m_iMetaDataSize is only
                // tested for being positive and does not bound the reads.
                if (m_iMetaDataSize > 0)
                {
                    m_oMetaData = new Dictionary<string, U3DMetaData>();
                    int count = (int)pU3DReader.ReadU32();
                    for (int i = 0; i < count; i++)
                    {
                        U3DMetaData oMetaData = new U3DMetaData(pU3DReader);
                        // Indexer assignment, so a repeated key keeps the last entry read.
                        m_oMetaData[oMetaData.Key] = oMetaData;
                    }
                    // align to 4 byte
                    pU3DReader.AlignTo4Byte();
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the complete size of the block.
        /// </summary>
        public int Size
        {
            // Counts the three u32 header words (12 bytes) plus both sections, each rounded up to
            // 4. Example: data 10 and metadata 5 give 12 + 10 + 2 + 5 + 3 = 32.
            get
            {
                int iSize = 12 + m_iDataSize + m_iMetaDataSize;

                // align to 4 byte
                int iRemainder = m_iDataSize % 4;
                if (iRemainder > 0)
                {
                    iSize += 4 - iRemainder;
                }

                iRemainder = m_iMetaDataSize % 4;
                if (iRemainder > 0)
                {
                    iSize += 4 - iRemainder;
                }

                return iSize;
            }
        }



        #region IU3DReader Members

        /// <summary>
        /// These read from the block's private data buffer, so they are meant for ParseData and the
        /// helpers it passes this block to. BinaryReader reads little-endian, and its fixed-size
        /// reads throw EndOfStreamException when the data runs out.
        /// </summary>
        public virtual byte ReadU8()
        {
            return m_oBinaryReader.ReadByte();
        }

        public virtual ushort ReadU16()
        {
            return m_oBinaryReader.ReadUInt16();
        }

        public virtual uint ReadU32()
        {
            return m_oBinaryReader.ReadUInt32();
        }

        public virtual ulong ReadU64()
        {
            return m_oBinaryReader.ReadUInt64();
        }

        public virtual short ReadI16()
        {
            return m_oBinaryReader.ReadInt16();
        }

        public virtual int ReadI32()
        {
            return m_oBinaryReader.ReadInt32();
        }

        public virtual long ReadI64()
        {
            return m_oBinaryReader.ReadInt64();
        }

        public virtual float ReadF32()
        {
            return m_oBinaryReader.ReadSingle();
        }

        public virtual double ReadF64()
        {
            return m_oBinaryReader.ReadDouble();
        }

        public virtual byte[] ReadBytes(int pCount)
        {
            return m_oBinaryReader.ReadBytes(pCount);
        }

        /// <summary>
        /// The u16 prefix counts bytes. Those bytes are wrapped in a second reader and decoded as
        /// UTF-8, the BinaryReader default, and NUL characters at either end are then trimmed. A
        /// zero length returns an empty string without further reads.
        /// </summary>
        public virtual string ReadString()
        {
            ushort pLength = this.ReadU16();
            if (pLength <= 0)
            {
                return string.Empty;
            }

            var oMemoryStream = new MemoryStream(m_oBinaryReader.ReadBytes(pLength));
            BinaryReader oCodeBinaryReader = new BinaryReader(oMemoryStream);
            char[] chararray = oCodeBinaryReader.ReadChars(pLength);

            char[] trimChrs = { '\0' };
            return (new string(chararray)).Trim(trimChrs);
        }

        /// <summary>
        /// Same as ReadString, but also hands back the byte-length prefix that was read.
        /// </summary>
        public virtual string ReadString(out ushort pLength)
        {
            pLength = this.ReadU16();
            if (pLength <= 0)
            {
                return string.Empty;
            }

            var oMemoryStream = new MemoryStream(m_oBinaryReader.ReadBytes(pLength));
            BinaryReader oCodeBinaryReader = new BinaryReader(oMemoryStream);
            char[] chararray = oCodeBinaryReader.ReadChars(pLength);

            char[] trimChrs = { '\0' };
            return (new string(chararray)).Trim(trimChrs);
        }

        /// <summary>
        /// The compressed reads have no plain-block implementation: every call throws here, and
        /// only an override in a subclass gives them meaning.
        /// </summary>
        public virtual byte ReadCompressedU8(U3DContexts pContext)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual ushort ReadCompressedU16(U3DContexts pContext)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual uint ReadCompressedU32(U3DContexts pContext)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual byte ReadCompressedStaticU8(uint pContext)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual ushort ReadCompressedStaticU16(uint pContext)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual uint ReadCompressedStaticU32(uint pContext)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        /// <summary>
        /// Position is relative to the start of this block's data buffer. Example: at position 6
        /// the remainder is 2, so 2 bytes are read and discarded; at 8 nothing is read.
        /// </summary>
        public virtual void AlignTo4Byte()
        {
            int iPosition = (int)m_oBinaryReader.BaseStream.Position;
            int iRemainder = iPosition % 4;
            if (iRemainder > 0)
            {
                byte[] bytes = m_oBinaryReader.ReadBytes(4 - iRemainder);
            }
        }

        #endregion

        #region IU3DWriter Members

        /// <summary>
        /// Like the compressed reads, every compressed write throws unless a subclass overrides it.
        /// </summary>
        public virtual void WriteCompressedU8(U3DContexts pContext, byte u8)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual void WriteCompressedU16(U3DContexts pContext, ushort u16)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual void WriteCompressedU32(U3DContexts pContext, uint u32)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual void WriteCompressedStaticU8(uint pContext, byte u8)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual void WriteCompressedStaticU16(uint pContext, ushort u16)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual void WriteCompressedStaticU32(uint pContext, uint u32)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual void WriteCompressedAlignTo4Byte()
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }
        #endregion

        /// <summary>
        /// Returns the Inverse quantization of a quantized value using the equations from section 8.4
        /// </summary>
        /// <param name="P">Previous quantized value (before scaling)</param>
        /// <param name="S">Sign of Difference (0 = positive, 1 = negative)</param>
        /// <param name="QPD">Quantized Positive Difference</param>
        /// <param name="IQF">Inverse Quantization factor</param>
        /// <returns>The value represented by the quantized P/S/QPC with inverse quantization factor IQF</returns>
        public float InverseQuantization(float P, byte S, uint QPD, float IQF)
        {
            // Any S other than 1 is treated as positive. Example: P 1.0, QPD 3 and IQF 0.5 give
            // 2.5 for S 0 and -0.5 for S 1.
            if (S != 1)
            {
                return P + (QPD * IQF);
            }
            return P - (QPD * IQF);
        }

        #region Protected Fields

        /// <summary>
        /// Open only during SerializeBlockData or SerializeMetaData. The base Write methods go
        /// through it and fail outside those calls.
        /// </summary>
        private BinaryWriter m_oBinaryWriter;

        #endregion

        #region Protected Methods and Operators

        /// <summary>
        /// Returns null rather than an empty array when there is nothing to write, and WriteBlock
        /// treats that as size 0. Otherwise it writes the entry count as an I32 and lets each entry
        /// write itself through this block's Write methods, in dictionary enumeration order.
        /// </summary>
        protected virtual byte[] SerializeMetaData()
        {
            if (this.m_oMetaData == null || this.m_oMetaData.Count == 0)
            {
                return null;
            }

            byte[] metaDataBlock = null;

            MemoryStream ms = new MemoryStream();
            m_oBinaryWriter = new BinaryWriter(ms, Encoding.UTF8);

            int count = 0;
            count = m_oMetaData.Count;
            this.WriteI32(count);
            foreach (string key in m_oMetaData.Keys)
            {
                U3DMetaData metaData = m_oMetaData[key];
                metaData.WriteMetaData(this);
            }

            metaDataBlock = ms.ToArray();

            m_oBinaryWriter.Close();
            m_oBinaryWriter = null;

            return metaDataBlock;
        }

        /// <summary>
        /// Routes the subclass's WriteData output into a fresh memory stream. It returns an empty,
        /// non-null array when WriteData writes nothing, so WriteBlock then writes a data size of
        /// 0.
        /// </summary>
        protected virtual byte[] SerializeBlockData()
        {
            byte[] dataBlock = null;

            MemoryStream ms = new MemoryStream();
            m_oBinaryWriter = new BinaryWriter(ms, Encoding.UTF8);

            this.WriteData();

            dataBlock = ms.ToArray();

            m_oBinaryWriter.Close();
            m_oBinaryWriter = null;

            return dataBlock;
        }

        /// <summary>
        /// Writes nothing here; overrides supply the block's data bytes through the Write methods.
        /// </summary>
        protected virtual void WriteData()
        {
        }

        /// <summary>
        /// Reads nothing when the declared size is 0, so ParseData is not called for an empty data
        /// section.
        /// </summary>
        protected virtual void ParseBlockData(IU3DReader pU3DReader)
        {
            if (m_iDataSize > 0)
            {
                var bytes = pU3DReader.ReadBytes(m_iDataSize);
                // From here until the reader is closed, the base Read methods read from this copy.
                m_oBinaryReader = new BinaryReader(new MemoryStream(bytes.Clone() as byte[]));
                // The actual block specific parsing code.
                this.ParseData();
                m_oBinaryReader.Close();
                m_oBinaryReader = null;
            }
        }

        /// <summary>
        /// The data bytes were already consumed by ParseBlockData, so a plain block simply drops
        /// them.
        /// </summary>
        protected virtual void ParseData()
        {
            // not much that we can do here...
        }

        #endregion

        #region Object Methods

        /// <summary>
        /// Returns a placeholder description (overridden by derived blocks).
        /// </summary>
        /// <returns>The placeholder description.</returns>
        public override string ToString()
        {
            return "*";
        }
        #endregion

        #region IU3DWriter Members

        /// <summary>
        /// The base writers all go to the in-memory stream opened by a serialize method, in
        /// little-endian order.
        /// </summary>
        public virtual void WriteU8(byte u8)
        {
            m_oBinaryWriter.Write(u8);
        }

        public virtual void WriteU16(ushort u16)
        {
            m_oBinaryWriter.Write(u16);
        }

        public virtual void WriteU32(uint u32)
        {
            m_oBinaryWriter.Write(u32);
        }

        public virtual void WriteU64(ulong u64)
        {
            m_oBinaryWriter.Write(u64);
        }

        public virtual void WriteI16(short i16)
        {
            m_oBinaryWriter.Write(i16);
        }

        public virtual void WriteI32(int i32)
        {
            m_oBinaryWriter.Write(i32);
        }

        public virtual void WriteI64(long i64)
        {
            m_oBinaryWriter.Write(i64);
        }

        public virtual void WriteF32(float f32)
        {
            m_oBinaryWriter.Write(f32);
        }

        public virtual void WriteF64(double f64)
        {
            m_oBinaryWriter.Write(f64);
        }

        public virtual void WriteBytes(byte[] byteArray)
        {
            m_oBinaryWriter.Write(byteArray);
        }

        /// <summary>
        /// Writes a u16 byte count and then UTF-8 bytes without a byte order mark. Null and empty
        /// strings both write just a zero count, which ReadString reads back as an empty string.
        /// </summary>
        public virtual void WriteString(string inputString)
        {
            ushort usStringLen = 0;
            byte[] oBytes = null;

            if (!string.IsNullOrEmpty(inputString))
            {
                var oEncoding = new UTF8Encoding(false);
                oBytes = oEncoding.GetBytes(inputString);
                if (oBytes != null)
                {
                    usStringLen = (ushort)oBytes.Length;
                }
            }

            m_oBinaryWriter.Write(usStringLen);

            if (usStringLen > 0)
            {
                m_oBinaryWriter.Write(oBytes);
            }
        }

        /// <summary>
        /// Pads with zero bytes based on the position in the in-memory stream. Example: at position
        /// 5, 3 zero bytes are written.
        /// </summary>
        public virtual void WriteAlignTo4Byte()
        {
            int iPosition = (int)m_oBinaryWriter.BaseStream.Position;
            int iRemainder = iPosition % 4;
            if (iRemainder > 0)
            {
                var paddingBytes = new byte[4 - iRemainder];
                m_oBinaryWriter.Write(paddingBytes);
            }
        }

        #endregion
    }

    /// <summary>
    /// Adds the chain index that modifier subclasses such as the animation modifier read in their
    /// ParseData; this class parses nothing itself.
    /// </summary>
    public class U3DBlockModifier : U3DBlock
    {
        #region Protected Fields

        /// <summary>
        /// Stays 0 until a subclass's ParseData sets it.
        /// </summary>
        protected uint m_iChainIndex;

        #endregion

        #region Constructors and Destructors

        public U3DBlockModifier(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        public U3DBlockModifier(uint pType)
            : base(pType)
        {
        }
        #endregion
    }
}
