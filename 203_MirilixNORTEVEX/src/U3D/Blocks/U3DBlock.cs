/*
 * Base type for every U3D block. ParseBlock reads a 32-bit block type and builds the matching
 * subclass, whose constructor chains here to read data size, metadata size, payload and metadata.
 * The class also acts as its own reader and writer: a private BinaryReader or BinaryWriter exists
 * only while ParseBlockData or SerializeBlockData/SerializeMetaData runs. During that window,
 * subclass ParseData/WriteData and nested objects given `this` read and write the payload through
 * it. WriteBlock serializes first so sizes are known, then writes header, payload and padding.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlock : IU3DReader, IU3DWriter
	{
		/// <summary>
		/// Flag values where FrontAndBack is Front and Back combined.
		/// </summary>
		public enum ModelVisible : uint
		{
			NotVisible = 0x00000000,
			Front = 0x00000001,
			Back = 0x00000002,
			FrontAndBack = 0x00000003
		};

		/// <summary>
		///  LOW LEVEL BLOCKS
		/// </summary>
		protected const uint BLOCK_HEADER = 0x00443355;					// 'U3D'

		// Auxiliary Data Blocks
		protected const uint BLOCK_FILE_REFERENCE = 0xFFFFFF12;			// 0xFFFFFF12
		protected const uint BLOCK_MODIFIER_CHAIN = 0xFFFFFF14;			// 0xFFFFFF14
		protected const uint BLOCK_PRIORITY_UPDATE = 0xFFFFFF15;		// 0xFFFFFF15
		protected const uint BLOCK_NEW_OBJECT_TYPE = 0xFFFFFF16;		// 0xFFFFFF16
		/// <summary>
		/// Type ids inside this inclusive range are treated by ParseBlock as newly declared object
		/// types.
		/// </summary>
		protected const uint BLOCK_NEW_OBJECT_START = 0x00000100;		// 0x00000100
		protected const uint BLOCK_NEW_OBJECT_END = 0x00FFFFFF;			// 0x00FFFFFF

		/// <summary>
		///  MID LEVEL BLOCKS
		/// </summary>
		// Group and Model Node declaration Blocks
		protected const uint BLOCK_GROUP_NODE = 0xFFFFFF21;				// 0xFFFFFF21
		protected const uint BLOCK_MODEL_NODE = 0xFFFFFF22;
		protected const uint BLOCK_Light_Node = 0xFFFFFF23;
		protected const uint BLOCK_View_Node = 0xFFFFFF24;

		// Resource Declaration Blocks
		// Geometry Declaration Blocks
		protected const uint BLOCK_CLOD_Mesh_Generator1 = 0xFFFFFF31;	// 0xFFFFFF31
		protected const uint BLOCK_CLOD_Mesh_Generator2 = 0xFFFFFF3B;	// 0xFFFFFF3B
		protected const uint BLOCK_CLOD_Mesh_Generator3 = 0xFFFFFF3C;	// 0xFFFFFF3C
		protected const uint BLOCK_Point_Set1 = 0xFFFFFF36;				// 0xFFFFFF36
		protected const uint BLOCK_Point_Set2 = 0xFFFFFF3E;
		protected const uint BLOCK_Line_Set1 = 0xFFFFFF37;				// 0xFFFFFF37
		protected const uint BLOCK_Line_Set2 = 0xFFFFFF3F;

		// Modifier Declaration Blocks
		protected const uint BLOCK_2D_Glyph_Modifier = 0xFFFFFF41;		// 0xFFFFFF41
		protected const uint BLOCK_Subdivision_Modifier = 0xFFFFFF42;	// 0xFFFFFF42
		protected const uint BLOCK_Animation_Modifier = 0xFFFFFF43;		// 0xFFFFFF43
		protected const uint BLOCK_Bone_Weight_Modifier = 0xFFFFFF44;	// 0xFFFFFF44
		protected const uint BLOCK_Shading_Modifier = 0xFFFFFF45;		// 0xFFFFFF45
		protected const uint BLOCK_CLOD_Modifier = 0xFFFFFF46;			// 0xFFFFFF46

		// Generator Resource Declaration Blocks
		protected const uint BLOCK_Light_Resource = 0xFFFFFF51;			// 0xFFFFFF51		
		protected const uint BLOCK_View_Resource = 0xFFFFFF52;			// 0xFFFFFF52	
		// Modifier Resource Declaration Blocks
		protected const uint BLOCK_Lit_Texture_Shader = 0xFFFFFF53;		// 0xFFFFFF53
		protected const uint BLOCK_Material_Resource = 0xFFFFFF54;		// 0xFFFFFF54
		// Texture Declaration Blocks
		protected const uint BLOCK_Texture_Resource1 = 0xFFFFFF55;		// 0xFFFFFF55
		protected const uint BLOCK_Texture_Resource2 = 0xFFFFFF5C;		// 0xFFFFFF5C

		// Shader Declaration Resource Declaratin Blocks
		protected const uint BLOCK_Motion_Resource = 0xFFFFFF56;		// 0xFFFFFF56

		/// <summary>
		/// Owning file; ParseBlock reads its RightHemisphereType to choose a subclass.
		/// </summary>
		protected U3DFile		m_oU3DFile;
		protected uint			m_uType;
		/// <summary>
		/// Byte counts taken from the block header on read, or recomputed from serialized output in
		/// WriteBlock; Size is derived from them.
		/// </summary>
		protected int			m_iDataSize;
		protected int			m_iMetaDataSize;
		/// <summary>
		/// Set only while ParseBlockData runs; the Read* members work only inside that window.
		/// </summary>
		protected BinaryReader	m_oBinaryReader;
		protected Dictionary<string, U3DMetaData> m_oMetaData;

		/// <summary>
		/// Set only inside SerializeBlockData or SerializeMetaData; the Write* members work only
		/// inside those calls.
		/// </summary>
		private BinaryWriter m_oBinaryWriter;

		private string _name;

        /// <summary>
        /// The type is read here, and the chosen constructor consumes the rest of the block. Any
        /// exception is logged and null is returned, so callers must check for null. The reader is
        /// then left wherever the failed read stopped. Subdivision modifiers and unrecognised types
        /// become a plain U3DBlock, whose payload is read but not interpreted.
        /// </summary>
        public static U3DBlock ParseBlock(U3DFile pU3DFile, IU3DReader pU3DReader)
		{
            try
            {
                uint m_uType = pU3DReader.ReadU32();

                switch (m_uType)
                {
                    case BLOCK_HEADER: return new U3DBlockHeader(pU3DFile, m_uType, pU3DReader);
                    //
                    case BLOCK_FILE_REFERENCE: return new U3DBlockFileReference(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_MODIFIER_CHAIN: return new U3DBlockModifierChain(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_PRIORITY_UPDATE: return new U3DBlockPriority(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_NEW_OBJECT_TYPE: return new U3DBlockNewObjectType(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_GROUP_NODE: return new U3DBlockGroupNode(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_MODEL_NODE: return new U3DBlockModelNode(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_Light_Node: return new U3DBlockLightNode(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_View_Node: return new U3DBlockViewNode(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_CLOD_Mesh_Generator1: return new U3DBlockCLODMesh(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_CLOD_Mesh_Generator2: return new U3DBlockCLODMeshContinuation(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_CLOD_Mesh_Generator3: return new U3DBlockCLODMeshProgressiveContinuation(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_Point_Set1: return new U3DBlockPointSet(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_Point_Set2: return new U3DBlockPointSetContinuation(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_Line_Set1: return new U3DBlockLineSet(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_Line_Set2: return new U3DBlockLineSetContinuation(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_2D_Glyph_Modifier: return new U3DBlock2DGlyphModifier(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_Subdivision_Modifier: return new U3DBlock(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_Animation_Modifier: return new U3DBlockAnimationModifier(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_Bone_Weight_Modifier: return new U3DBlockBoneWeightModifier(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_Shading_Modifier: return new U3DBlockShadingModifier(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_CLOD_Modifier: return new U3DBlockCLODModifier(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_Light_Resource: return new U3DBlockLightResource(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_View_Resource: return new U3DBlockViewResource(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_Lit_Texture_Shader: return new U3DBlockLitTextureShader(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_Material_Resource: return new U3DBlockMaterialResource(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_Texture_Resource1: return new U3DBlockTextureResource(pU3DFile, m_uType, pU3DReader);
                    case BLOCK_Texture_Resource2: return new U3DBlockTextureContinuation(pU3DFile, m_uType, pU3DReader);

                    case BLOCK_Motion_Resource: return new U3DBlockMotionResource(pU3DFile, m_uType, pU3DReader);

                    default:
                        if (m_uType >= BLOCK_NEW_OBJECT_START && m_uType <= BLOCK_NEW_OBJECT_END)
                        {
                            // Inside the new-object range, only the id the file registered as
                            // RightHemisphereType gets a dedicated parser.
                            if (m_uType == pU3DFile.RightHemisphereType)
                            {
                                return new U3DBlockRightHemisphere(pU3DFile, m_uType, pU3DReader);
                            }
                            else
                            {
                                return new U3DBlock(pU3DFile, m_uType, pU3DReader);
                            }
                        }
                        else
                        {
                            return new U3DBlock(pU3DFile, m_uType, pU3DReader);
                        }
                }
            }
            catch (Exception ex)
            {
                Logging.Err("U3D:Error Parsing Block!", ex);
            }
            return null;
        }

		public string Name
		{
			get
			{
				return _name;
			}
			protected set
			{
				_name = value;
			}
		}

		public Dictionary<string, U3DMetaData> MetaData
		{
			get
			{
				return m_oMetaData;
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, whereas parsing uses the indexer and lets
		/// later entries replace earlier ones.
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
		/// Writes, in order, the type, data size, metadata size, payload, padding, and then
		/// metadata with its own padding. Both serializations run before the sizes are written
		/// because the sizes come from their lengths. This also overwrites any m_iDataSize estimate
		/// a subclass stored.
		/// </summary>
		public virtual void WriteBlock(IU3DWriter pU3DWriter)
		{
			pU3DWriter.WriteU32(m_uType);

			m_iDataSize = 0;
			byte[] serialData = null;
			serialData = SerializeBlockData();
			if (serialData != null)
			{
				m_iDataSize = serialData.Length;
			}

			m_iMetaDataSize = 0;
			byte[] serialMetaData = null;
			serialMetaData = SerializeMetaData();
			if (serialMetaData != null)
			{
				m_iMetaDataSize = serialMetaData.Length;
			}

			pU3DWriter.WriteU32((uint)m_iDataSize);		// Data Size
			pU3DWriter.WriteU32((uint)m_iMetaDataSize);	// Metadata Size

			if (m_iDataSize > 0)
			{
				pU3DWriter.WriteBytes(serialData);
			}
			// Padding depends on the target writer's position, so it is written even when the
			// payload is empty.
			pU3DWriter.WriteAlignTo4Byte();

			if (m_iMetaDataSize > 0)
			{
				pU3DWriter.WriteBytes(serialMetaData);
				pU3DWriter.WriteAlignTo4Byte();
			}
		}

		/// <summary>
		/// Builds an in-memory block of the given type, with no file and nothing parsed.
		/// </summary>
		public U3DBlock(uint pType)
		{
			m_uType = pType;
		}

		/// <summary>
		/// A null reader leaves the block empty. Otherwise the layout is the two sizes, payload,
		/// padding, then an optional attribute count and that many metadata entries. Overridden
		/// ParseData runs from this constructor, so it executes before the derived constructor's
		/// body.
		/// </summary>
		public U3DBlock(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
		{
			m_oU3DFile = pU3DFile;
			m_uType = pType;

			if (pU3DReader != null)
			{
				m_iDataSize = (int)pU3DReader.ReadU32();
				m_iMetaDataSize = (int)pU3DReader.ReadU32();

				ParseBlockData(pU3DReader);
				pU3DReader.AlignTo4Byte();

				if (m_iMetaDataSize > 0)
				{
					m_oMetaData = new Dictionary<string, U3DMetaData>();
					uint anAttributeCount = pU3DReader.ReadU32();
					for (int attributeCount = 0; attributeCount < anAttributeCount; attributeCount++)
					{
						U3DMetaData metaData = new U3DMetaData(pU3DReader);
						m_oMetaData[metaData.Key] = metaData;
					}
					pU3DReader.AlignTo4Byte();
				}
			}
		}

		/// <summary>
		/// 12 covers the three uint header fields, and each section is padded to 4 bytes. For
		/// example, data 10 and metadata 0 gives 12 + 10 + 2 = 24.
		/// </summary>
		public int Size
		{
			get
			{
				int size = 12 + m_iDataSize + m_iMetaDataSize;
				int align = m_iDataSize % 4;
				if (align > 0)
				{
					size += (4 - align);
				}
				align = m_iMetaDataSize % 4;
				if (align > 0)
				{
					size += (4 - align);
				}
				return size;
			}
		}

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
		/// The u16 prefix is a byte count. The bytes go into their own stream so ReadChars cannot
		/// run past them when multi-byte characters yield fewer chars. Nulls at either end are
		/// trimmed.
		/// </summary>
		public virtual string ReadString()
		{
			ushort size = ReadU16();
			if (size > 0)
			{
				MemoryStream temp = new MemoryStream(m_oBinaryReader.ReadBytes(size));
				BinaryReader binaryReader = new BinaryReader(temp);

				string inputString = new string(binaryReader.ReadChars(size));
				return inputString.Trim('\0');
			}

			return string.Empty;
		}

		/// <summary>
		/// Same as ReadString but also hands back the prefixed byte length.
		/// </summary>
		public virtual string ReadString(out ushort pLength)
		{
			pLength = ReadU16();
			if (pLength > 0)
			{
				MemoryStream temp = new MemoryStream(m_oBinaryReader.ReadBytes(pLength));
				BinaryReader binaryReader = new BinaryReader(temp);

				string inputString = new string(binaryReader.ReadChars(pLength));
				return inputString.Trim('\0');
			}
			return string.Empty;
		}

		/// <summary>
		/// The compressed and static-context read and write members throw here; only a subclass
		/// that overrides them can use them.
		/// </summary>
		public virtual byte ReadCompressedU8(U3DContexts pContext)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual ushort ReadCompressedU16(U3DContexts pContext)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual uint ReadCompressedU32(U3DContexts pContext)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual byte ReadCompressedStaticU8(uint pContext)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual ushort ReadCompressedStaticU16(uint pContext)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual uint ReadCompressedStaticU32(uint pContext)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		/// <summary>
		/// Position is relative to the block's private payload stream, so alignment is per block.
		/// Position 10 skips 2 bytes.
		/// </summary>
		public virtual void AlignTo4Byte()
		{
			int align = ((int)m_oBinaryReader.BaseStream.Position) % 4;
			if (align > 0)
			{
				m_oBinaryReader.ReadBytes(4 - align);
			}
		}

		public virtual void WriteCompressedU8(U3DContexts pContext, byte u8)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual void WriteCompressedU16(U3DContexts pContext, ushort u16)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual void WriteCompressedU32(U3DContexts pContext, uint u32)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual void WriteCompressedStaticU8(uint pContext, byte u8)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual void WriteCompressedStaticU16(uint pContext, ushort u16)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual void WriteCompressedStaticU32(uint pContext, uint u32)
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		public virtual void WriteCompressedAlignTo4Byte()
		{
			throw new System.Exception("Extend U3DBlockCompressed instead of U3DBlock");
		}

		/// <summary>
		/// S == 1 means negative. Converting 0 to long before subtracting keeps the unsigned QPD
		/// from wrapping. For example, P = 1, S = 1, QPD = 3, IQF = 0.5 gives -0.5.
		/// </summary>
		public double InverseQuantization(double P, byte S, uint QPD, double IQF)
		{
			if (S == 1)
			{
				return P + ((long)0 - QPD) * IQF;
			}
			return P + QPD * IQF;
		}

		/// <summary>
		/// Returns null when there are no entries, so WriteBlock writes a metadata size of 0.
		/// Otherwise it writes the count as an I32, then each entry writes itself through this
		/// block's Write* methods in dictionary enumeration order.
		/// </summary>
		protected virtual byte[] SerializeMetaData()
		{
			if (m_oMetaData == null || m_oMetaData.Count == 0)
			{
				return null;
			}

			byte[] result = null;
			MemoryStream mStream = new MemoryStream();
			m_oBinaryWriter = new BinaryWriter(mStream, Encoding.UTF8);

			int attributeCount = 0;
			attributeCount = m_oMetaData.Count;
			WriteI32(attributeCount);

			foreach (string key in m_oMetaData.Keys)
			{
				U3DMetaData metaDataItem = m_oMetaData[key];
				metaDataItem.WriteMetaData(this);
			}

			result = mStream.ToArray();
			m_oBinaryWriter.Close();
			m_oBinaryWriter = null;
			return result;
		}

		/// <summary>
		/// The returned array can be empty, as with the base WriteData that writes nothing, which
		/// gives a data size of 0.
		/// </summary>
		protected virtual byte[] SerializeBlockData()
		{
			byte[] result = null;
			MemoryStream mStream = new MemoryStream();
			m_oBinaryWriter = new BinaryWriter(mStream, Encoding.UTF8);

			WriteData();
			result = mStream.ToArray();
			m_oBinaryWriter.Close();
			m_oBinaryWriter = null;
			return result;
		}

		protected virtual void WriteData()
		{
		}

		/// <summary>
		/// Exactly m_iDataSize bytes are taken from the outer reader and parsed from a private
		/// copy. ParseData therefore cannot read into the next block, and any bytes it leaves
		/// unread are dropped. With a size of 0, ParseData is not called.
		/// </summary>
		protected virtual void ParseBlockData(IU3DReader pU3DReader)
		{
			if (m_iDataSize > 0)
			{
				byte[] blockData = pU3DReader.ReadBytes(m_iDataSize);

                m_oBinaryReader = new BinaryReader(new MemoryStream(blockData.Clone() as byte[]));

				{
					ParseData();
				}
                m_oBinaryReader.Close();
                m_oBinaryReader = null;
			}
		}

		protected virtual void ParseData()
		{
		}

		public override string ToString()
		{
			return "*";
		}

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
		/// Writes a u16 prefix holding the UTF-8 byte count, then the bytes. Null or empty strings
		/// write only a 0 prefix, which ReadString reads back as an empty string.
		/// </summary>
		public virtual void WriteString(string inputString)
		{
			ushort length = 0;
			byte[] bytes = null;

			if (!string.IsNullOrEmpty(inputString))
			{
				bytes = Encoding.UTF8.GetBytes(inputString);
				if (bytes != null)
				{
					length = (ushort)bytes.Length;
				}
			}

			m_oBinaryWriter.Write(length);
			if (length > 0)
			{
				m_oBinaryWriter.Write(bytes);
			}
		}

		/// <summary>
		/// Pads with zero bytes based on the writer's current stream position, mirroring
		/// AlignTo4Byte on read.
		/// </summary>
		public virtual void WriteAlignTo4Byte()
		{
			int align = ((int)m_oBinaryWriter.BaseStream.Position) % 4;
			if (align > 0)
			{
				byte[] zeroData = new byte[4 - align];
				m_oBinaryWriter.Write(zeroData);
			}
		}
	}
}
