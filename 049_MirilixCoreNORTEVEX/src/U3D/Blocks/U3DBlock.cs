/*
 * Reads and writes one U3D block. The constructor reads the block's type-specific sizes, then
 * hands the payload to a subclass's ParseData through a private BinaryReader, then reads the
 * metadata records. On output, WriteBlock rebuilds the payload through WriteData and a private
 * BinaryWriter, then writes header, payload and metadata, each padded to 4 bytes. ParseBlock reads
 * a block type and picks the subclass. Subclasses read and write their fields through this block's
 * own IU3DReader and IU3DWriter methods, which work only while the matching private reader or
 * writer field is set. Blocks of unknown type keep their sizes and metadata but leave their
 * payload undecoded.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Base for every block kind and the fallback for unrecognised ones. It is its own reader and
    /// writer, so description objects built with `this` read from and write to the block's payload
    /// buffer rather than the file stream.
    /// </summary>
    public class U3DBlock : IU3DReader, IU3DWriter
    {
        #region Block Types
        /// <summary>
        /// Visibility values; FrontAndBack is numerically Front | Back (1 | 2 = 3).
        /// </summary>
        public enum ModelVisible : uint
        {
            NotVisible = 0,
            Front = 1,
            Back = 2,
            FrontAndBack = 3
        }
        /// <summary>
        /// Block type identifiers compared against the first U32 of each block in ParseBlock.
        /// </summary>
        protected const UInt32 BLOCK_HEADER = 0x00443355;
        protected const UInt32 BLOCK_FILE_REFERENCE = 0xFFFFFF12;
        protected const UInt32 BLOCK_MODIFIER_CHAIN = 0xFFFFFF14;
        protected const UInt32 BLOCK_PRIORITY_UPDATE = 0xFFFFFF15;
        protected const UInt32 BLOCK_NEW_OBJECT_TYPE = 0xFFFFFF16;
        /// <summary>
        /// Types from BLOCK_NEW_OBJECT_START to BLOCK_NEW_OBJECT_END inclusive form the range
        /// ParseBlock checks before comparing against the file's RightHemisphereType. This one is
        /// internal, so it is visible across the assembly and not only to subclasses.
        /// </summary>
        internal const UInt32 BLOCK_NEW_OBJECT_START = 0x00000100;
        protected const UInt32 BLOCK_NEW_OBJECT_END = 0x00FFFFFF;

        protected const UInt32 BLOCK_GROUP_NODE = 0xFFFFFF21;
        protected const UInt32 BLOCK_MODEL_NODE = 0xFFFFFF22;
        protected const UInt32 BLOCK_Light_Node = 0xFFFFFF23;
        protected const UInt32 BLOCK_View_Node = 0xFFFFFF24;

        /// <summary>
        /// Several geometry kinds have a declaration type and one or more continuation types, each
        /// mapped to its own class in ParseBlock.
        /// </summary>
        protected const UInt32 BLOCK_CLOD_Mesh_Generator1 = 0xFFFFFF31;
        protected const UInt32 BLOCK_CLOD_Mesh_Generator2 = 0xFFFFFF3B;
        protected const UInt32 BLOCK_CLOD_Mesh_Generator3 = 0xFFFFFF3C;

        protected const UInt32 BLOCK_Point_Set1 = 0xFFFFFF36;
        protected const UInt32 BLOCK_Point_Set2 = 0xFFFFFF3E;

        protected const UInt32 BLOCK_Line_Set1 = 0xFFFFFF37;
        protected const UInt32 BLOCK_Line_Set2 = 0xFFFFFF3F;

        protected const UInt32 BLOCK_2D_Glyph_Modifier = 0xFFFFFF41;
        protected const UInt32 BLOCK_Subdivision_Modifier = 0xFFFFFF42;
        protected const UInt32 BLOCK_Animation_Modifier = 0xFFFFFF43;
        protected const UInt32 BLOCK_Bone_Weight_Modifier = 0xFFFFFF44;
        protected const UInt32 BLOCK_Shading_Modifier = 0xFFFFFF45;
        protected const UInt32 BLOCK_CLOD_Modifier = 0xFFFFFF46;

        protected const UInt32 BLOCK_Light_Resource = 0xFFFFFF51;
        protected const UInt32 BLOCK_View_Resource = 0xFFFFFF52;
        protected const UInt32 BLOCK_Lit_Texture_Shader = 0xFFFFFF53;
        protected const UInt32 BLOCK_Material_Resource = 0xFFFFFF54;
        protected const UInt32 BLOCK_Texture_Resource1 = 0xFFFFFF55;
        protected const UInt32 BLOCK_Texture_Resource2 = 0xFFFFFF5C;
        protected const UInt32 BLOCK_Motion_Resource = 0xFFFFFF56;
        #endregion

        /// <summary>
        /// Consumes the type U32 from pU3DReader, then the chosen constructor consumes the rest of
        /// the block. Any exception from reading or parsing is logged and turned into a null
        /// return, so callers must check for null. After a failure, the reader stays wherever
        /// reading stopped.
        /// </summary>
        public static U3DBlock ParseBlock(U3DFile pU3DFile, IU3DReader pU3DReader)
        {
            UInt32 type;
            try
            {
                type = pU3DReader.ReadU32();

                switch (type)
                {
                    case BLOCK_HEADER:
                        return new U3DBlockHeader(pU3DFile, type, pU3DReader);
                    case BLOCK_FILE_REFERENCE:
                        return new U3DBlockFileReference(pU3DFile, type, pU3DReader);
                    case BLOCK_MODIFIER_CHAIN:
                        return new U3DBlockModifierChain(pU3DFile, type, pU3DReader);
                    case BLOCK_PRIORITY_UPDATE:
                        return new U3DBlockPriority(pU3DFile, type, pU3DReader);
                    case BLOCK_NEW_OBJECT_TYPE:
                        return new U3DBlockNewObjectType(pU3DFile, type, pU3DReader);
                    case BLOCK_GROUP_NODE:
                        return new U3DBlockGroupNode(pU3DFile, type, pU3DReader);
                    case BLOCK_MODEL_NODE:
                        return new U3DBlockModelNode(pU3DFile, type, pU3DReader);
                    case BLOCK_Light_Node:
                        return new U3DBlockLightNode(pU3DFile, type, pU3DReader);
                    case BLOCK_View_Node:
                        return new U3DBlockViewNode(pU3DFile, type, pU3DReader);
                    case BLOCK_CLOD_Mesh_Generator1:
                        return new U3DBlockCLODMesh(pU3DFile, type, pU3DReader);
                    case BLOCK_CLOD_Mesh_Generator2:
                        return new U3DBlockCLODMeshContinuation(pU3DFile, type, pU3DReader);
                    case BLOCK_CLOD_Mesh_Generator3:
                        return new U3DBlockCLODMeshProgressiveContinuation(pU3DFile, type, pU3DReader);
                    case BLOCK_Point_Set1:
                        return new U3DBlockPointSet(pU3DFile, type, pU3DReader);
                    case BLOCK_Point_Set2:
                        return new U3DBlockPointSetContinuation(pU3DFile, type, pU3DReader);
                    case BLOCK_Line_Set1:
                        return new U3DBlockLineSet(pU3DFile, type, pU3DReader);
                    case BLOCK_Line_Set2:
                        return new U3DBlockLineSetContinuation(pU3DFile, type, pU3DReader);
                    case BLOCK_2D_Glyph_Modifier:
                        return new U3DBlock2DGlyphModifier(pU3DFile, type, pU3DReader);
                    // Subdivision modifiers get the generic block: their payload is stepped over
                    // but not interpreted.
                    case BLOCK_Subdivision_Modifier:
                        return new U3DBlock(pU3DFile, type, pU3DReader);
                    case BLOCK_Animation_Modifier:
                        return new U3DBlockAnimationModifier(pU3DFile, type, pU3DReader);
                    case BLOCK_Bone_Weight_Modifier:
                        return new U3DBlockBoneWeightModifier(pU3DFile, type, pU3DReader);
                    case BLOCK_Shading_Modifier:
                        return new U3DBlockShadingModifier(pU3DFile, type, pU3DReader);
                    case BLOCK_CLOD_Modifier:
                        return new U3DBlockCLODModifier(pU3DFile, type, pU3DReader);
                    case BLOCK_Light_Resource:
                        return new U3DBlockLightResource(pU3DFile, type, pU3DReader);
                    case BLOCK_View_Resource:
                        return new U3DBlockViewResource(pU3DFile, type, pU3DReader);
                    case BLOCK_Lit_Texture_Shader:
                        return new U3DBlockLitTextureShader(pU3DFile, type, pU3DReader);
                    case BLOCK_Material_Resource:
                        return new U3DBlockMaterialResource(pU3DFile, type, pU3DReader);
                    case BLOCK_Texture_Resource1:
                        return new U3DBlockTextureResource(pU3DFile, type, pU3DReader);

                    case BLOCK_Texture_Resource2:
                        return new U3DBlockTextureContinuation(pU3DFile, type, pU3DReader);
                    case BLOCK_Motion_Resource:
                        return new U3DBlockMotionResource(pU3DFile, type, pU3DReader);

                    default:
                        // Example: type 0x00000100 lies inside the range, so it becomes a
                        // U3DBlockRightHemisphere only if it equals pU3DFile.RightHemisphereType;
                        // otherwise it becomes a generic block.
                        if(type >= U3DBlock.BLOCK_NEW_OBJECT_START && type <= U3DBlock.BLOCK_NEW_OBJECT_END)
                        {
                            if(type == pU3DFile.RightHemisphereType)
                            {
                                return new U3DBlockRightHemisphere(pU3DFile, type, pU3DReader);
                            }
                            else
                            {
                                // Unknown new object.
                                 return new U3DBlock(pU3DFile, type, pU3DReader);
                            }
                        }
                        else
                        {
                            // Unknown block type.
                            return new U3DBlock(pU3DFile, type, pU3DReader);
                        }
                }
            }
            catch (Exception ex)
            {
                // The null return lets a caller skip or stop on a bad block instead of unwinding
                // through the exception.
                Logging.Err("U3D:Error Parsing Block!", ex);
                return null;
            }
        }
        #region Protected Members
        /// <summary>
        /// Block type as read or as passed to a constructor; WriteBlock writes it first.
        /// </summary>
        protected UInt32 m_uType;
        /// <summary>
        /// Payload and metadata byte counts, excluding padding. They are taken from the stream when
        /// parsing, recomputed by WriteBlock, and used by Size.
        /// </summary>
        protected Int32 m_iDataSize;
        protected Int32 m_iMetaDataSize;
        /// <summary>
        /// Set only while ParseBlockData runs ParseData; the Read* methods of this class read from
        /// it and fail outside that window.
        /// </summary>
        protected BinaryReader m_oBinaryReader;
        /// <summary>
        /// Null until metadata is parsed or added; entries are keyed by each item's Key.
        /// </summary>
        protected Dictionary<string, U3DMetaData> m_oMetaData;
        /// <summary>
        /// Stays null for blocks built with the type-only constructor.
        /// </summary>
        protected U3DFile m_oU3DFile;
        #endregion
        #region Pointer Members
        /// <summary>
        /// Gets the u3d file.
        /// </summary>
        /// <value>The u3d file.</value>
        public U3DFile File { get { return m_oU3DFile; } }
        /// <summary>
        /// Gets the name of the block.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; protected set; }
        /// <summary>
        /// Gets a value indicating whether this block has no name.
        /// </summary>
        /// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
        public bool IsDefault { get { return Name == ""; } }
        /// <summary>
        /// Gets the meta data.
        /// </summary>
        /// <value>The meta data.</value>
        public Dictionary<string, U3DMetaData> MetaData { get { return m_oMetaData; } }
        /// <summary>
        /// Gets the pointer.
        /// </summary>
        /// <value>The pointer.</value>
        public U3DBlockPointer Pointer { get { return m_oPointer; } }
        /// <summary>
        /// Sets the block pointer.
        /// </summary>
        /// <param name="pointer">The pointer.</param>
        public void SetBlockPointer(U3DBlockPointer pointer)
        {
            m_oPointer = pointer;
        }
        /// <summary>
        /// Sets the name of the block.
        /// </summary>
        /// <param name="name">New name of the block.</param>
        public virtual void SetName(string name)
        {
            Name = name;
        }
        /// <summary>
        /// Adds the meta data.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        public void AddMetaData(U3DMetaData metaData)
        {
            // Created lazily, because blocks without metadata keep a null dictionary, which
            // SerializeMetaData treats as empty.
            if (m_oMetaData == null)
            {
                m_oMetaData = new Dictionary<string, U3DMetaData>();
            }
            // Dictionary.Add throws ArgumentException on a key already present, unlike parsing,
            // which overwrites duplicates.
            m_oMetaData.Add(metaData.Key, metaData);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Writes the block.
        /// </summary>
        /// <param name="pU3DWriter">The p u3d writer.</param>
        public virtual void WriteBlock(IU3DWriter pU3DWriter)
        {
            // The payload and metadata are serialized before anything else is written because
            // their sizes precede them in the output. Padding is measured on pU3DWriter's own
            // position, just as the constructor's AlignTo4Byte calls measure on the reader's
            // position.
            pU3DWriter.WriteU32(m_uType);

            // Sizes restart at 0, so an empty or null serialization is written as size 0.
            m_iDataSize = 0;
            byte[] data = null;
            data = SerializeBlockData();
            if (data != null)
            {
                m_iDataSize = data.Length;
            }

            m_iMetaDataSize = 0;
            byte[] metaData = null;
            metaData = SerializeMetaData();
            if (metaData != null)
            {
                m_iMetaDataSize = metaData.Length;
            }

            pU3DWriter.WriteU32((UInt32)m_iDataSize);
            pU3DWriter.WriteU32((UInt32)m_iMetaDataSize);
            if (m_iDataSize > 0)
            {
                pU3DWriter.WriteBytes(data);
            }
            // Padding after the payload is written even when there is no payload; at a 4-aligned
            // position it adds nothing.
            pU3DWriter.WriteAlignTo4Byte();
            // Metadata and its padding appear only for a positive size, matching the constructor,
            // which reads and aligns the metadata area only when its size is positive.
            if (m_iMetaDataSize > 0)
            {
                pU3DWriter.WriteBytes(metaData);
                pU3DWriter.WriteAlignTo4Byte();
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBlock"/> class.
        /// </summary>
        /// <param name="pType">Type of the p.</param>
        public U3DBlock(uint pType)
        {
            // Builds a block with no file, reader or data; its sizes stay 0 until WriteBlock
            // computes them.
            m_uType = pType;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBlock"/> class.
        /// </summary>
        /// <param name="pU3DReader">The p u3d reader.</param>
        /// <param name="pType">Type of the p.</param>
        public U3DBlock(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
        {
            // With a null reader nothing is read, which subclasses use to build default instances.
            m_oU3DFile = pU3DFile;
            m_uType = pType;
            if (pU3DReader != null)
            {
                m_iDataSize = (int)pU3DReader.ReadU32();
                m_iMetaDataSize = (int)pU3DReader.ReadU32();

                // Subclass ParseData runs here, inside the base constructor and before the
                // subclass constructor body, so fields that body assigns are not yet set.
                ParseBlockData(pU3DReader);
                pU3DReader.AlignTo4Byte();
                if (m_iMetaDataSize > 0)
                {
                    m_oMetaData = new Dictionary<string, U3DMetaData>();
                    // The record count is the first U32 of the metadata area; m_iMetaDataSize
                    // itself only decides whether the area is read.
                    int attributeCount = (int)pU3DReader.ReadU32();
                    for (int index = 0; index < attributeCount; index++)
                    {
                        U3DMetaData item = new U3DMetaData(pU3DReader);
                        // Indexer assignment means a repeated key keeps the last record read.
                        m_oMetaData[item.Key] = item;
                    }
                    pU3DReader.AlignTo4Byte();
                }
            }
        }
        #endregion
        #region Public
        /// <summary>
        /// Gets the size of data.
        /// </summary>
        /// <value>The size of the data.</value>
        public int Size
        {
            get
            {
                // Total bytes the block occupies: 12 header bytes plus payload and metadata, each
                // rounded up to a multiple of 4. Example: data size 10 and metadata size 0 give 12
                // + 10 + 2 = 24.
                int size = 3 * 4;// Type, MetaDataSize, DataSize
                size += m_iDataSize;
                size += m_iMetaDataSize;
                var tmp = m_iDataSize % 4;
                if (tmp > 0)
                {
                    size += 4 - tmp;
                }
                tmp = m_iMetaDataSize % 4;
                if (tmp > 0)
                {
                    size += 4 - tmp;
                }
                return size;
            }
        }
        #endregion

        #region IU3DReader'

        /// <summary>
        /// These readers take values from the payload buffer set up by ParseBlockData, in
        /// BinaryReader's little-endian order.
        /// </summary>
        public virtual byte ReadU8()
        {
            return m_oBinaryReader.ReadByte();
        }

        public virtual UInt16 ReadU16()
        {
            return m_oBinaryReader.ReadUInt16();
        }

        public virtual UInt32 ReadU32()
        {
            return m_oBinaryReader.ReadUInt32();
        }

        public virtual UInt64 ReadU64()
        {
            return m_oBinaryReader.ReadUInt64();
        }

        public virtual Int16 ReadI16()
        {
            return m_oBinaryReader.ReadInt16();
        }

        public virtual Int32 ReadI32()
        {
            return m_oBinaryReader.ReadInt32();
        }

        public virtual Int64 ReadI64()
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

        public virtual string ReadString()
        {
            // Reads a U16 byte count, then that many bytes, and decodes up to that many characters
            // with BinaryReader's default UTF-8, trimming NUL characters at both ends. A zero
            // count returns an empty string after consuming only the two length bytes. Example:
            // count 3 followed by the bytes of "Box" returns "Box".
            ushort len = ReadU16(); // string length
            if (len <= 0)
            {
                return String.Empty;
            }
            else
            {
                return new string((new System.IO.BinaryReader(
                                    new System.IO.MemoryStream(m_oBinaryReader.ReadBytes(len)))).ReadChars(len)).Trim('\0');
            }
        }

        public virtual string ReadString(out UInt16 pLength)
        {
            // Behaves like ReadString(), but also returns the raw byte count. That count differs
            // from the returned string's length when NULs are trimmed or characters take more than
            // one byte.
            pLength = ReadU16(); // string length
            if (pLength <= 0)
            {
                return String.Empty;
            }
            else
            {
                return new string((new System.IO.BinaryReader(
                                    new System.IO.MemoryStream(m_oBinaryReader.ReadBytes(pLength)))).ReadChars(pLength)).Trim('\0');
            }
        }

        /// <summary>
        /// Plain blocks have no compression contexts. Every compressed read and write here throws,
        /// so only a subclass that overrides them can handle compressed values.
        /// </summary>
        public virtual byte ReadCompressedU8(U3DContexts pContext)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual UInt16 ReadCompressedU16(U3DContexts pContext)
        {
            throw new Exception("Extend U3DBlockCompressed instead of U3DBlock");
        }

        public virtual UInt32 ReadCompressedU32(U3DContexts pContext)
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

        public virtual void AlignTo4Byte()
        {
            // Skips to the next multiple of 4, measured from the start of the payload buffer, not
            // the file. Example: position 6 gives 6 % 4 = 2, so 4 - 2 = 2 bytes are skipped.
            int iSkip = (int)(m_oBinaryReader.BaseStream.Position % 4);
            if (iSkip > 0)
            {
                m_oBinaryReader.ReadBytes(4 - iSkip);
            }
        }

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
        /// S equal to 1 subtracts QPD * IQF from P; any other S adds it. Example: P = 1.0, QPD = 3,
        /// IQF = 0.5 gives 2.5 for S = 0 and -0.5 for S = 1.
        /// </summary>
        public double InverseQuantization(double P, byte S, uint QPD, double IQF)
        {
            if (S != 1)
            {
                return P + ((double)QPD * IQF);
            }
            else
            {
                return P - ((long)QPD * IQF);
            }
        }

        #region Serialization Utilities
        /// <summary>
        /// Serializes the meta data.
        /// </summary>
        /// <returns></returns>
        protected virtual byte[] SerializeMetaData()
        {
            // Returns null when there is no metadata, so WriteBlock writes size 0 and no metadata
            // area. Otherwise it writes the count as I32, followed by each record. Each record
            // writes itself back through this block's Write* methods while m_oBinaryWriter is set.
            if (m_oMetaData == null || m_oMetaData.Count == 0)
            {
                return null;
            }

            MemoryStream stream = new MemoryStream();
            m_oBinaryWriter = new BinaryWriter(stream, Encoding.UTF8);
            Int32 attributes = 0;
            attributes = (Int32)m_oMetaData.Count;
            WriteI32(attributes);
            foreach (var key in m_oMetaData.Keys)
            {
                m_oMetaData[key].WriteMetaData(this);
            }
            // Convert the writer data to an array and return it            
            var outData = stream.ToArray();
            // The writer is cleared afterwards, so Write* calls made outside serialization fail.
            m_oBinaryWriter.Dispose();
            m_oBinaryWriter = null;
            return outData;
        }

        protected virtual byte[] SerializeBlockData()
        {
            // Runs the subclass's WriteData against a fresh memory buffer and returns its bytes,
            // or an empty array when WriteData writes nothing. It shares m_oBinaryWriter with
            // SerializeMetaData, so the two must not run at the same time.
            MemoryStream stream = new MemoryStream();
            m_oBinaryWriter = new BinaryWriter(stream, Encoding.UTF8);
            WriteData();

            // Convert the writer data to an array and return it
            var data = stream.ToArray();
            m_oBinaryWriter.Dispose();
            m_oBinaryWriter = null;
            return data;
        }

        /// <summary>
        /// Subclasses write their payload here, in the same field order their ParseData reads it.
        /// </summary>
        protected virtual void WriteData()
        {
            // overwrite this method!
        }

        /// <summary>
        /// Parses the block data.
        /// </summary>
        /// <param name="pU3DReader">The p u3d reader.</param>
        protected virtual void ParseBlockData(IU3DReader pU3DReader)
        {
            // Reads exactly m_iDataSize bytes from the outer reader, so the outer position lands
            // right after the payload however many bytes ParseData consumes. ParseData then reads
            // a copy of those bytes through m_oBinaryReader. A zero or negative size skips
            // ParseData entirely, leaving subclass fields at their defaults.
            if (m_iDataSize > 0)
            {
                byte[] data = pU3DReader.ReadBytes(m_iDataSize);
                m_oBinaryReader = new BinaryReader(new MemoryStream(data.Clone() as byte[]));

                ParseData();

                m_oBinaryReader.Dispose();
                m_oBinaryReader = null;
            }
        }

        /// <summary>
        /// Subclasses decode payload fields here using this block's Read* methods.
        /// </summary>
        protected virtual void ParseData()
        {
            // overwrite this method!
        }
        #endregion
        public override string ToString()
        {
            // Generic blocks describe themselves only as an asterisk.
            return "*";
        }
        public virtual void ToJSON(JsonTextWriter writer)
        {
            // The base JSON form is an empty object; subclasses override ToJSON and ParseJson to
            // carry their fields.
            writer.WriteStartObject();
            writer.WriteEndObject();
        }
        public virtual void ParseJson(JObject obj)
        {

        }
        public virtual void WriteU8(byte u8)
        {
            // The Write* methods need m_oBinaryWriter, which exists only during SerializeBlockData
            // or SerializeMetaData.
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

        public virtual void WriteBytes(byte[] byteBuffer, int index, int count)
        {
            m_oBinaryWriter.Write(byteBuffer, index, count);
        }

        public virtual void WriteString(string inputString)
        {
            // Writes a U16 count of UTF-8 bytes, then the bytes. Null and empty strings both write
            // a count of 0 and nothing else, which ReadString reads back as an empty string.
            // Example: "Box" writes 3, then three bytes.
            UInt16 len = 0;
            byte[] rawBytes = null;
            if ((string.IsNullOrEmpty(inputString) == false))
            {
                rawBytes = Encoding.UTF8.GetBytes(inputString);
                if (rawBytes != null)
                {
                    len = (UInt16)rawBytes.Length;
                }
            }
            m_oBinaryWriter.Write(len);
            if (len > 0 && rawBytes != null)
            {
                m_oBinaryWriter.Write(rawBytes);
            }
        }

        public virtual void WriteAlignTo4Byte()
        {
            // Pads with zero bytes up to the next multiple of 4 of the writer's stream position.
            // Example: position 13 gives 13 % 4 = 1, so 3 zero bytes are written.
            int iSkip = (int)(m_oBinaryWriter.BaseStream.Position % 4);
            if (iSkip > 0)
            {
                byte[] align = new byte[4 - iSkip];
                m_oBinaryWriter.Write(align);
            }
        }

        /// <summary>
        /// Set only through SetBlockPointer and null until then.
        /// </summary>
        private U3DBlockPointer m_oPointer;

        /// <summary>
        /// Write Binary.
        /// </summary>
        private BinaryWriter m_oBinaryWriter;
    }
}
