/*
 * Reads a triangle-mesh resource block from a binary stream and turns it into vertex attribute
 * arrays and per-face index arrays. ParseData reads the name, a chain count whose byte width comes
 * from the top two bits of a flag byte, and one shading description per chain. A data-size byte
 * then says which counts follow. Positions, normals, colours and texture coordinates come next,
 * each as raw floats, quantized floats or sphere angles. Last come the face index arrays, which
 * ReadCompressed decodes with fixed-width, nibble-packed, run-length, bitstream or history-based
 * schemes. Every helper reads straight from the block's stream, so the order of calls in ParseData
 * must match the byte layout exactly.
 */
using Mirilix.NORTEVEX.U3D.Blocks.Compression;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
  /// <summary>
  /// U3D Block for the RightHemisphere resource. This resource defines a triangle mesh.
  /// </summary>
  public class U3DBlockRightHemisphere : U3DBlock
  {
    #region Member Variables

    /// <summary>
    /// Each attribute array is filled once by ParseData and starts as an empty array. It stays
    /// empty when the matching count in the data-size byte is zero.
    /// </summary>
    private BBVector3[] m_Positions;
    private BBVector3[] m_Normals;
    private BBColor4[] m_Diffuse;
    private BBColor4[] m_Specular;
    private BBColor4[] m_TexCoords;

    /// <summary>
    /// Number of triangles. It is read only when bit 0x01 of the data-size byte is set, and
    /// otherwise keeps its default of zero.
    /// </summary>
    private uint m_uiFaceCount;
    /// <summary>
    /// The per-face arrays below hold decoded indices into the attribute arrays. The face index
    /// arrays hold three entries per face, in face order.
    /// </summary>
    private uint[] m_FaceMaterialIDs;
    private uint[] m_PositionFaceIndices;
    private uint[] m_NormalFaceIndices;
    private uint[] m_DiffuseFaceIndices;
    private uint[] m_SpecularFaceIndices;
    private uint[] m_TexCoordFaceIndices;

    /// <summary>
    /// One entry per modifier chain, in the order the chains appear in the stream.
    /// </summary>
    private List<U3DShadingDescription> m_ShadingDescriptions;

    #endregion

    #region Properties

    /// <summary>
    /// Array of 3D vectors
    /// </summary>
    public BBVector3[] Positions
    {
      get { return m_Positions; }
      private set { m_Positions = value; }
    }

    /// <summary>
    /// Array of 3D vectors
    /// </summary>
    public BBVector3[] Normals
    {
      get { return m_Normals; }
      private set { m_Normals = value; }
    }

    /// <summary>
    /// Array of colors
    /// </summary>
    public BBColor4[] Diffuse
    {
      get { return m_Diffuse; }
      private set { m_Diffuse = value; }
    }

    /// <summary>
    /// Array of colors
    /// </summary>
    public BBColor4[] Specular
    {
      get { return m_Specular; }
      private set { m_Specular = value; }
    }

    /// <summary>
    /// Array of colors
    /// </summary>
    public BBColor4[] TexCoords
    {
      get { return m_TexCoords; }
      private set { m_TexCoords = value; }
    }

    /// <summary>
    /// Count of the number of faces.
    /// </summary>
    public uint FaceCount
    {
      get { return m_uiFaceCount; }
      private set { m_uiFaceCount = value; }
    }

    /// <summary>
    /// One entry per face. It is all zeros when the block declares a single chain, and otherwise it
    /// is decoded with the chain count as the symbol range.
    /// </summary>
    public uint[] FaceMaterialIDs
    {
      get { return m_FaceMaterialIDs; }
      private set { m_FaceMaterialIDs = value; }
    }

    /// <summary>
    /// Holds FaceCount * 3 entries, three per triangle, each indexing into Positions.
    /// </summary>
    public uint[] PositionFaceIndices
    {
      get { return m_PositionFaceIndices; }
      private set { m_PositionFaceIndices = value; }
    }

    /// <summary>
    /// List of unsigned 32-bit integers representing the normal indices for this right-hemisphere mesh.
    /// </summary>
    public uint[] NormalFaceIndices
    {
      // Left unassigned by ParseData when the block declares no normals.
      get { return m_NormalFaceIndices; }
      private set { m_NormalFaceIndices = value; }
    }

    /// <summary>
    /// Indexes into Diffuse, three per face. Left unassigned when no diffuse colours were declared.
    /// </summary>
    public uint[] DiffuseFaceIndices
    {
      get { return m_DiffuseFaceIndices; }
      private set { m_DiffuseFaceIndices = value; }
    }

    /// <summary>
    /// Indexes into Specular, three per face. Left unassigned when no specular colours were
    /// declared.
    /// </summary>
    public uint[] SpecularFaceIndices
    {
      get { return m_SpecularFaceIndices; }
      private set { m_SpecularFaceIndices = value; }
    }

    /// <summary>
    /// Indexes into TexCoords. It is read only when a shading description carries texture
    /// coordinates and the texture coordinate count is non-zero.
    /// </summary>
    public uint[] TexCoordFaceIndices
    {
      get { return m_TexCoordFaceIndices; }
      private set { m_TexCoordFaceIndices = value; }
    }

    /// <summary>
    /// Built fresh on each parse, with one description per modifier chain.
    /// </summary>
    public List<U3DShadingDescription> ShadingDescriptions
    {
      get { return m_ShadingDescriptions; }
      private set { m_ShadingDescriptions = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Create a right hemisphere resource block from parsing a u3d file.
    /// </summary>
    /// <param name="pU3DFile">U3D File that references a u3d file</param>
    /// <param name="pType">Block type.</param>
    /// <param name="pU3DReader">Datasource for this block.</param>
    public U3DBlockRightHemisphere(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
    {
    }

    #endregion

    #region Implementorized Methods

    /// <summary>
    /// Each read step here consumes bytes in stream order, so reordering or skipping a step
    /// misaligns every later field.
    /// </summary>
    protected override void ParseData()
    {
      // Name
      Name = ReadString();

      byte flags = ReadU8();
      // The top two bits select how the chain count is stored. For flags 0x80, (0x80 & 0xC0) >> 6
      // = 2, so the count is read as a 16-bit value. An encoding of 0 means exactly one chain,
      // with no bytes read.
      int modifierChainTypeCountEncoding = (flags & 0xC0) >> 6;

      uint modifierChainTypeCount = 0;
      switch (modifierChainTypeCountEncoding)
      {
        case 0:
          modifierChainTypeCount = 1;
          break;
        case 1:
          modifierChainTypeCount = ReadU8();
          break;
        case 2:
          modifierChainTypeCount = ReadU16();
          break;
        case 3:
          modifierChainTypeCount = ReadU32();
          break;
        default:
          break;
      }

      // Shading Descriptions
      this.ShadingDescriptions = new List<U3DShadingDescription>();
      // Reads one shading description per chain. Its bits give the tangent dimensions (bits 0-1),
      // the byte width of the original shading id (bits 2-3), the byte width of the texture
      // coordinate count (bits 4-5), and the diffuse and specular flags (bits 6-7).
      for (int modifierChainIndex = 0; modifierChainIndex < modifierChainTypeCount; modifierChainIndex++)
      {
        U3DShadingDescription shadingDescription = new U3DShadingDescription();

        byte shadingAttributes = ReadU8();
        // Example: 0xD2 has bits 7, 6, 4 and 1 set. That gives tangent dimensions 2, both Diffuse
        // and Specular flags, a 2-byte texture coordinate count and a 1-byte original shading id.
        int tangentDimensions = shadingAttributes & 3;
        if ((shadingAttributes & 64) > 0)
        {
          shadingDescription.Attributes |= U3DShadingDescription.ShadingFlags.Diffuse;
        }
        if ((shadingAttributes & 128) > 0)
        {
          shadingDescription.Attributes |= U3DShadingDescription.ShadingFlags.Specular;
        }
        if (tangentDimensions > 0)
        {
          // A non-zero dimension is raised to at least 2. A stored 1 becomes 2, while 2 and 3 stay
          // as they are.
          tangentDimensions = Math.Max(2, tangentDimensions);
        }
        // Bits 4-5 plus one give a width of 1 to 4 bytes for the compressed count.
        int textureCoordCountEncoding = ((shadingAttributes & 48) >> 4) + 1;

        uint textureCoordCount = 0;
        textureCoordCount = ReadCompressed(textureCoordCountEncoding);

        shadingDescription.TextureCoordDimensions = new List<uint>();

        // At most one dimension is recorded per description, so each TextureCoordDimensions list
        // ends up with zero or one entry.
        if (textureCoordCount > 0)
        {
          // the texture coordinate dimensionality
          shadingDescription.TextureCoordDimensions.Add((uint)tangentDimensions);
        }

        // original shading id
        int originalShadingIDEncoding = ((shadingAttributes & 12) >> 2) + 1;
        shadingDescription.OriginalShadingID = ReadCompressed(originalShadingIDEncoding);

        // The dimensions of any extra texture coordinate sets are skipped and not kept. They take
        // one byte per four sets, rounded up. For a count of 6 there are 5 extras, so 5 / 4 = 1
        // plus 1 for the remainder, and 2 bytes are consumed.
        int extraTextureCoordDimensions = (int)textureCoordCount - 1;
        if (textureCoordCount > 0)
        {
          if (extraTextureCoordDimensions > 0)
          {
            // Texture coordinate dimension
            int textureCoordListSize = extraTextureCoordDimensions / 4;
            if (extraTextureCoordDimensions % 4 > 0)
            {
              textureCoordListSize++;
            }
            ReadBytes(textureCoordListSize);
          }
        }

        this.ShadingDescriptions.Add(shadingDescription);
      }

      // The top two bits plus one give the byte width, from 1 to 4, shared by every count below.
      // The low six bits each say whether one count is present.
      byte dataSize = ReadU8();
      // Example: 0x43 gives width (0x40 >> 6) + 1 = 2. Bits 0x01 and 0x02 are set, so only
      // FaceCount and the position count are read, and the other counts stay zero.
      int dataSizeEncoding = ((dataSize & 0xC0) >> 6) + 1;

      uint resourceCount = 0, normalResourceCount = 0, diffuseResourceCount = 0, specularResourceCount = 0, texCoordResourceCount = 0;
      if ((dataSize & 0x01) > 0)
      {
        this.FaceCount = ReadCompressed(dataSizeEncoding);
      }
      if ((dataSize & 0x02) > 0)
      {
        resourceCount = ReadCompressed(dataSizeEncoding);
      }
      if ((dataSize & 0x04) > 0)
      {
        normalResourceCount = ReadCompressed(dataSizeEncoding);
      }
      if ((dataSize & 0x08) > 0)
      {
        diffuseResourceCount = ReadCompressed(dataSizeEncoding);
      }
      if ((dataSize & 0x10) > 0)
      {
        specularResourceCount = ReadCompressed(dataSizeEncoding);
      }
      if ((dataSize & 0x20) > 0)
      {
        texCoordResourceCount = ReadCompressed(dataSizeEncoding);
      }

      // The arrays are reset to empty first, so every absent attribute becomes an empty array.
      this.Positions = new BBVector3[0];
      this.Normals = new BBVector3[0];
      this.Diffuse = new BBColor4[0];
      this.Specular = new BBColor4[0];
      this.TexCoords = new BBColor4[0];

      if (resourceCount > 0)
      {
        // Normals use the same reader as positions, so they may also arrive in the sphere-angle
        // form (compression 3).
        this.Positions = ReadPositions(resourceCount);
      }
      if (normalResourceCount > 0)
      {
        this.Normals = ReadPositions(normalResourceCount);
      }
      if (diffuseResourceCount > 0)
      {
        this.Diffuse = ReadColors(diffuseResourceCount);
      }
      if (specularResourceCount > 0)
      {
        this.Specular = ReadColors(specularResourceCount);
      }
      if (texCoordResourceCount > 0)
      {
        this.TexCoords = ReadColors(texCoordResourceCount);
      }

      // Default the Material ids to 0 since they are not included in the file.
      if (modifierChainTypeCount > 1)
      {
        // With more than one chain, material ids are decoded with the chain count as the symbol
        // range. Otherwise every face gets id 0.
        this.FaceMaterialIDs = this.ReadCompressed(this.FaceCount, modifierChainTypeCount);
      }
      else
      {
        this.FaceMaterialIDs = new uint[this.FaceCount];
      }

      // The position indices are read unconditionally. The other index arrays are present only
      // when their attribute count is non-zero.
      this.PositionFaceIndices = this.ReadCompressed(this.FaceCount * 3, resourceCount);
      if (normalResourceCount > 0)
      {
        this.NormalFaceIndices = this.ReadCompressed(this.FaceCount * 3, normalResourceCount);
      }
      if (diffuseResourceCount > 0)
      {
        this.DiffuseFaceIndices = this.ReadCompressed(this.FaceCount * 3, diffuseResourceCount);
      }
      if (specularResourceCount > 0)
      {
        this.SpecularFaceIndices = this.ReadCompressed(this.FaceCount * 3, specularResourceCount);
      }

      // Each description holds at most one dimension entry, so this maximum is 0 or 1. Texture
      // indices therefore take FaceCount * 3 entries when present.
      int shaderID = this.ShadingDescriptions.Max(sd => sd.TextureCoordDimensions.Count);
      if (shaderID > 0 && texCoordResourceCount > 0)
      {
        TexCoordFaceIndices = ReadCompressed(this.FaceCount * 3 * (uint)shaderID, texCoordResourceCount);
      }
    }

    /// <summary>
    /// The stream stores channels in planes: all red values, then all green, blue and alpha. A
    /// leading byte of 0 means raw floats and 2 means quantized floats. Any other code reads
    /// nothing more and leaves the colours at their default value.
    /// </summary>
    private BBColor4[] ReadColors(uint numElements)
    {
      BBColor4[] colors = new BBColor4[numElements];
      byte compression = ReadU8();
      switch (compression)
      {
        case 0:
          {
            float[] r = ReadF32ElementArray(numElements);
            float[] g = ReadF32ElementArray(numElements);
            float[] b = ReadF32ElementArray(numElements);
            float[] a = ReadF32ElementArray(numElements);
            for (int i = 0; i < numElements; i++)
            {
              // The constructor here is passed alpha first, then red, green and blue.
              colors[i] = new BBColor4(a[i], r[i], g[i], b[i]);
            }
          }
          break;
        case 2:
          {
            float[] r = ReadQuantifiedF32ElementArray(numElements);
            float[] g = ReadQuantifiedF32ElementArray(numElements);
            float[] b = ReadQuantifiedF32ElementArray(numElements);
            float[] a = ReadQuantifiedF32ElementArray(numElements);
            for (int i = 0; i < numElements; i++)
            {
              colors[i] = new BBColor4(a[i], r[i], g[i], b[i]);
            }
          }
          break;
        default:
          break;
      }
      return colors;
    }

    /// <summary>
    /// Like ReadColors but with three planes. Code 3 stores each vector as two quantized angles
    /// instead of coordinates.
    /// </summary>
    private BBVector3[] ReadPositions(uint numElements)
    {
      BBVector3[] positions = new BBVector3[numElements];
      byte compression = ReadU8();
      switch (compression)
      {
        case 0:
          {
            float[] x = ReadF32ElementArray(numElements);
            float[] y = ReadF32ElementArray(numElements);
            float[] z = ReadF32ElementArray(numElements);
            for (int i = 0; i < numElements; i++)
            {
              positions[i] = new BBVector3(x[i], y[i], z[i]);
            }
          }
          break;
        case 2:
          {
            float[] x = ReadQuantifiedF32ElementArray(numElements);
            float[] y = ReadQuantifiedF32ElementArray(numElements);
            float[] z = ReadQuantifiedF32ElementArray(numElements);
            for (int i = 0; i < numElements; i++)
            {
              positions[i] = new BBVector3(x[i], y[i], z[i]);
            }
          }
          break;
        case 3:
          {
            // The first numElements angles are the azimuths and the next numElements are the polar
            // angles. Each pair becomes the unit vector (sin θ cos φ, sin θ sin φ, cos θ). For
            // example, θ = π/2 and φ = 0 give (1, 0, 0).
            float[] norms = ReadNorms(numElements * 2);
            int sin_cos_offset = (int)numElements;
            for (int i = 0; i < numElements; i++)
            {
              positions[i] = new BBVector3(Math.Sin(norms[sin_cos_offset + i]) * Math.Cos(norms[i]),
                                           Math.Sin(norms[sin_cos_offset + i]) * Math.Sin(norms[i]),
                                           Math.Cos(norms[sin_cos_offset + i]));
            }
          }
          break;
        default:
          break;
      }

      return positions;
    }

    /// <summary>
    /// Reads pElements consecutive 32-bit floats with the base reader.
    /// </summary>
    private float[] ReadF32ElementArray(uint pElements)
    {
      float[] f32s = new float[pElements];
      for (int i = 0; i < pElements; i++)
      {
        f32s[i] = ReadF32();
      }
      return f32s;
    }

    /// <summary>
    /// Reads a min/max range. When the two are equal, every element is that value and no more bytes
    /// are read. Otherwise it reads a quantum and decodes integer steps in [0, quantum], each
    /// mapped linearly into the range.
    /// </summary>
    private float[] ReadQuantifiedF32ElementArray(uint pElements)
    {
      float[] f32s = new float[pElements];
      float dmin = ReadF32();
      float dmax = ReadF32();
      if (dmin == dmax)
      {
        for (int i = 0; i < pElements; i++)
        {
          f32s[i] = dmin;
        }
      }
      else
      {
        float range = dmax - dmin;
        uint quantum = ReadU32();
        uint[] inverseQuantizedValues = ReadCompressed(pElements, quantum + 1);
        for (int i = 0; i < pElements; i++)
        {
          // Example: dmin 0, dmax 10, quantum 4 and step 3 give 0 + 3 * 10 / 4 = 7.5.
          f32s[i] = (float)(dmin + (inverseQuantizedValues[i] * range / quantum));
        }
      }
      return f32s;
    }

    /// <summary>
    /// Decodes angles as steps of a full turn. With a resolution of 8, step 2 gives 2 * 2π / 8 =
    /// π/2.
    /// </summary>
    private float[] ReadNorms(uint numElements)
    {
      float[] f32s = new float[numElements];
      uint sphereImageResolution = ReadU32();
      uint[] idx = ReadCompressed(numElements, sphereImageResolution + 1);
      for (int i = 0; i < numElements; i++)
      {
        f32s[i] = ((float)idx[i] * 2 * (float)Math.PI) / sphereImageResolution;
      }
      return f32s;
    }

    /// <summary>
    /// Decodes pResourceCount unsigned symbols. pModifierTypes is the symbol range, used only by
    /// the bitstream schemes. The low six bits of the header byte pick the algorithm. The top two
    /// bits plus one give the byte width of the payload length that follows. For example, 0x46
    /// means algorithm 6 with a 2-byte length.
    /// </summary>
    private uint[] ReadCompressed(uint pResourceCount, uint pModifierTypes)
    {
      uint[] idxlist = new uint[pResourceCount];

      byte compression = ReadU8();
      int algorithmCode = compression & 0x3F;
      int bytesPerSymbol = ((compression & 0xC0) >> 6) + 1;
      // The payload length is read for every algorithm, even for 0 and 1, which then read no
      // payload.
      uint count = ReadCompressed(bytesPerSymbol);

      switch (algorithmCode)
      {
        // Algorithm 0 leaves all symbols at zero.
        case 0:
          //no symbols
          return idxlist;
        case 1:
          // Algorithm 1 reads one 32-bit symbol from the main stream and repeats it for every
          // entry.
          uint constantsymbol = ReadU32();
          for (int i = 0; i < pResourceCount; i++)
          {
            idxlist[i] = constantsymbol;
          }
          return idxlist;
        default:
          // The remaining algorithms decode from a separate buffer of exactly count bytes. The
          // main stream therefore advances by count, however many bytes the decoder actually uses.
          byte[] raw = ReadBytes((int)count);
          MemoryStream ms = new MemoryStream(raw);
          BinaryReader reader = new BinaryReader(ms);
          switch (algorithmCode)
          {
            // Holds two symbols per byte, low nibble first. Byte 0xA3 yields 3 and then 10.
            case 2://4bit packed, 2 symbols/byte
              byte twobytes = 0;
              for (int i = 0; i < pResourceCount; i++)
              {
                if (i % 2 == 0)
                {
                  twobytes = reader.ReadByte();
                }
                else
                {
                  twobytes >>= 4;
                }
                idxlist[i] = (uint)(twobytes & 0x0F);
              }
              break;
            case 3:
              for (int i = 0; i < pResourceCount; i++)
              {
                idxlist[i] = reader.ReadByte();
              }
              break;
            case 4:
              for (int i = 0; i < pResourceCount; i++)
              {
                idxlist[i] = reader.ReadUInt16();
              }
              break;
            case 5:
              // Three bytes are copied into a zeroed 4-byte buffer, so the top byte stays zero and
              // each symbol is at most 24 bits.
              byte[] tripleByte = new byte[4];
              for (int i = 0; i < pResourceCount; i++)
              {
                reader.ReadBytes(3).CopyTo(tripleByte, 0);
                idxlist[i] = BitConverter.ToUInt32(tripleByte, 0);
              }
              break;
            case 6:
              for (int i = 0; i < pResourceCount; i++)
              {
                idxlist[i] = reader.ReadUInt32();
              }
              break;
            case 7:
              ReadMPEG4Symbols(idxlist, reader);
              break;
            case 8:
              {
                // The symbol width is chosen from the largest possible symbol, pModifierTypes - 1.
                // The context passed is 1024 + pModifierTypes, so it depends on the range.
                BitStreamRead bsr = new BitStreamRead(raw, new ContextManager());
                if (pModifierTypes - 1 <= 0xFF)
                {
                  for (int i = 0; i < pResourceCount; i++)
                  {
                    idxlist[i] = bsr.ReadCompressedU8(1024 + pModifierTypes);
                  }
                }
                else if (pModifierTypes - 1 <= 0xFFFF)
                {
                  for (int i = 0; i < pResourceCount; i++)
                  {
                    idxlist[i] = bsr.ReadCompressedU16(1024 + pModifierTypes);
                  }
                }
                else
                {
                  for (int i = 0; i < pResourceCount; i++)
                  {
                    idxlist[i] = bsr.ReadCompressedU32(1024 + pModifierTypes);
                  }
                }
              }
              break;
            case 9:
              {
                // Same width choice as algorithm 8, but every symbol uses context 1 whatever the
                // range.
                BitStreamRead bsr = new BitStreamRead(raw, new ContextManager());
                if (pModifierTypes - 1 <= 0xFF)
                {
                  for (int i = 0; i < pResourceCount; i++)
                  {
                    idxlist[i] = bsr.ReadCompressedU8(1);
                  }
                }
                else if (pModifierTypes - 1 <= 0xFFFF)
                {
                  for (int i = 0; i < pResourceCount; i++)
                  {
                    idxlist[i] = bsr.ReadCompressedU16(1);
                  }
                }
                else
                {
                  for (int i = 0; i < pResourceCount; i++)
                  {
                    idxlist[i] = bsr.ReadCompressedU32(1);
                  }
                }
              }
              break;
            case 10:
              {
                ReadUICI1Symbols(idxlist, reader);
              }
              break;
          }
          reader.Close();
          return idxlist;
      }
    }

    /// <summary>
    /// Reads pByteCount bytes (1 to 4) into the low end of a zeroed 4-byte buffer. Example: a width
    /// of 2 reads two bytes and leaves the upper two at zero.
    /// </summary>
    private uint ReadCompressed(int pByteCount)
    {
      byte[] data = new byte[4];
      ReadBytes(pByteCount).CopyTo(data, 0);
      return BitConverter.ToUInt32(data, 0);
    }

    /// <summary>
    /// A run-length scheme. Each control byte holds a mode in bits 4-6, a run length in bits 0-3
    /// and an extension flag in bit 7. Modes 1-3 and 5 add the current base value, which starts at
    /// 0 and is replaced by mode 7.
    /// </summary>
    private void ReadMPEG4Symbols(uint[] pSymbols, BinaryReader pReader)
    {
      uint baseValue = 0;
      int index = 0;
      while (index < pSymbols.Length)
      {
        byte control = pReader.ReadByte();
        byte mode = (byte)((control & 0x70) >> 4);
        int runLength = control & 0x0F;
        // Short runs store length minus one, so 0x23 means mode 2 with a run of 4. Extended runs
        // add a second byte and start at 17: 0x83 followed by 0x05 gives 17 + (3 << 8) + 5 = 790.
        if ((control & 0x80) > 0)
        {
          runLength = 17 + (runLength << 8) + pReader.ReadByte();
        }
        else
        {
          runLength++;
        }

        switch (mode)
        {
          case 0: // 32 bit values
            for (int i = 0; i < runLength; i++)
            {
              pSymbols[index + i] = pReader.ReadUInt32();
            }
            index += runLength;
            break;
          case 1: // base + 4 bit packed, 2 symbols/byte
            byte packed = 0;
            for (int i = 0; i < runLength; i++)
            {
              if (i % 2 == 0)
              {
                packed = pReader.ReadByte();
              }
              else
              {
                packed >>= 4;
              }
              pSymbols[index + i] = baseValue + (uint)(packed & 0x0F);
            }
            index += runLength;
            break;
          case 2: // base + 8 bit values
            for (int i = 0; i < runLength; i++)
            {
              pSymbols[index + i] = baseValue + pReader.ReadByte();
            }
            index += runLength;
            break;
          case 3: // base + 16 bit values
            for (int i = 0; i < runLength; i++)
            {
              pSymbols[index + i] = baseValue + pReader.ReadUInt16();
            }
            index += runLength;
            break;
          case 4: // 16 bit values
            for (int i = 0; i < runLength; i++)
            {
              pSymbols[index + i] = pReader.ReadUInt16();
            }
            index += runLength;
            break;
          case 5: // repeated base
            for (int i = 0; i < runLength; i++)
            {
              pSymbols[index + i] = baseValue;
            }
            index += runLength;
            break;
          case 6: // 8 bit values
            for (int i = 0; i < runLength; i++)
            {
              pSymbols[index + i] = pReader.ReadByte();
            }
            index += runLength;
            break;
          case 7: // new base value
            // Mode 7 writes no symbols and does not advance the index. Its run length, from 1 to
            // 4, is the byte width of the new base.
            switch (runLength)
            {
              case 1:
                baseValue = pReader.ReadByte();
                break;
              case 2:
                baseValue = pReader.ReadUInt16();
                break;
              case 3:
                byte[] tripleByte = new byte[4];
                pReader.ReadBytes(3).CopyTo(tripleByte, 0);
                baseValue = BitConverter.ToUInt32(tripleByte, 0);
                break;
              case 4:
                baseValue = pReader.ReadUInt32();
                break;
              default:
                break;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Each symbol is decoded from the previous symbol and the one three places back. For arrays
    /// holding three indices per face, that is the same corner of the previous face. Before the
    /// fourth symbol the vertical reference is 0.
    /// </summary>
    private void ReadUICI1Symbols(uint[] pSymbols, BinaryReader pReader)
    {
      uint prevVertical = 0;
      uint prevValue = 0;
      UICI1Decoder decoder = new UICI1Decoder(pReader);
      for (int i = 0; i < pSymbols.Length; i++)
      {
        if (i >= 3)
        {
          prevVertical = pSymbols[i - 3];
        }
        pSymbols[i] = decoder.ReadValue(prevValue, prevVertical);
        prevValue = pSymbols[i];
      }
    }

    /// <summary>
    /// Keeps a 32-entry ring of recent values and a 32-entry ring of recent non-zero differences
    /// between consecutive values. Most symbols are coded relative to these or to the previous and
    /// vertical values, using one control byte split into two nibbles.
    /// </summary>
    private class UICI1Decoder
    {
      private uint[] m_ValueArray = new uint[32];
      private int[] m_DeltaArray = new int[32];
      private int m_ValueArrayIndex;
      private int m_DeltaArrayIndex = 31;
      private int m_RepeatCount = 0;
      private byte m_RepeatWord = 0;
      private BinaryReader m_oArrayReader;

      public UICI1Decoder(BinaryReader pArrayReader)
      {
        for (int i = 0; i < 32; i++)
        {
          // The history starts so that offset k from the newest slot returns k. Slot 31 holds 0,
          // so GetValue(0) = 0 and GetValue(1) = 1 before anything is stored.
          m_ValueArray[i] = (uint)(31 - i);
        }

        m_ValueArrayIndex = 31;
        m_oArrayReader = pArrayReader;
      }

      private uint GetValue(int pOffset)
      {
        // The offset counts back from the newest entry and wraps. With the index at 2 and an
        // offset of 5, slot 32 + 2 - 5 = 29 is read.
        return m_ValueArray[m_ValueArrayIndex >= pOffset ? m_ValueArrayIndex - pOffset : 32 + m_ValueArrayIndex - pOffset];
      }

      private int GetDelta(int pOffset)
      {
        return m_DeltaArray[m_DeltaArrayIndex >= pOffset ? m_DeltaArrayIndex - pOffset : 32 + m_DeltaArrayIndex - pOffset];
      }

      /// <summary>
      /// Advances the ring before writing, so index 0 after 31 overwrites the oldest value.
      /// </summary>
      private void StoreValue(uint pValue)
      {
        m_ValueArrayIndex++;
        if (m_ValueArrayIndex == 32)
        {
          m_ValueArrayIndex = 0;
        }
        m_ValueArray[m_ValueArrayIndex] = pValue;
      }

      private void StoreDelta(int pDelta)
      {
        m_DeltaArrayIndex++;
        if (m_DeltaArrayIndex == 32)
        {
          m_DeltaArrayIndex = 0;
        }

        m_DeltaArray[m_DeltaArrayIndex] = pDelta;
      }

      /// <summary>
      /// Reads the next symbol.
      /// </summary>
      public uint ReadValue(uint pPrevValue, uint pPrevVertical)
      {
        // Values that no case assigns, including the triangle-reference and reserved codes, come
        // out as 0 and still enter the history.
        uint uiValue = 0;

        // While repeating, the next value is one of the old values pulled from the 32 entry queue.
        if (m_RepeatCount > 0)
        {
          m_RepeatCount--;
          // The repeat offset is taken from the newest entry, which was stored by the previous
          // call. Offset 0 therefore repeats the value just emitted.
          uiValue = GetValue(m_RepeatWord);
        }
        else
        {
          byte uiOneByte = m_oArrayReader.ReadByte();
          byte uiNibble1 = (byte)(uiOneByte & 15);
          byte uiNibble2 = (byte)(uiOneByte >> 4);

          // The low nibble picks the coding case and the high nibble is its parameter.
          switch (uiNibble1)
          {
            case 0: // use old value
              uiValue = GetValue(uiNibble2);
              break;
            case 1: // -prev: + ej
              // An odd parameter adds and an even one subtracts (parameter >> 1) + 1. Parameter 5
              // gives +3 and parameter 4 gives -3.
              if ((uiNibble2 & 1) > 0)
              {
                uiValue = pPrevValue + (uint)((uiNibble2 >> 1) + 1);
              }
              else
              {
                uiValue = pPrevValue - (uint)((uiNibble2 >> 1) + 1);
              }
              break;
            case 2: // normal triangle reference
              break;
            case 3: // vprev + nj
              uiValue = pPrevVertical + ((uint)uiNibble2 + 1);
              break;
            case 4: // vprev-nj
              uiValue = pPrevVertical - ((uint)uiNibble2 + 1);
              break;
            case 5: // use old value + 16 (6 bit)
              uiValue = GetValue((int)(16 + uiNibble2));
              break;
            case 6: // hdelta
              // Reuses one of the recent stored differences, selected by the parameter, and
              // applies it to the previous value.
              int delta = GetDelta(uiNibble2);
              if (delta < 0)
              {
                uiValue = pPrevValue - (uint)(-delta);
              }
              else
              {
                uiValue = pPrevValue + (uint)(delta);
              }
              break;
            case 7: // vprev + nj + 17
              uiValue = pPrevVertical + ((uint)uiNibble2 + 17);
              break;
            case 8: // vprev - nj - 17
              uiValue = pPrevVertical - ((uint)uiNibble2 + 17);
              break;
            case 9: // prev + nj (12 bit) + 3
              // One extra byte supplies the high 8 bits of a 12-bit step. Parameter 3 with byte
              // 0x12 gives prev + (3 + 0x120 + 3) = prev + 294.
              uint nibble8bit = (uint)m_oArrayReader.ReadByte() << 4;
              uiValue = pPrevValue + (uiNibble2 + nibble8bit + 3);
              break;
            case 10: // prev - nj (12 bit) - 3
              nibble8bit = (uint)m_oArrayReader.ReadByte() << 4;
              uiValue = pPrevValue - (uiNibble2 + nibble8bit + 3);
              break;
            case 11: // nj, 8 bit long (0 - 4095)
              nibble8bit = (uint)m_oArrayReader.ReadByte() << 4;
              // An absolute value from 0 to 4095, with the nibble as its low 4 bits.
              uiValue = uiNibble2 + nibble8bit;
              break;
            case 12: // nj, 16 bit long
              // A following 16-bit word supplies the upper bits, giving an absolute value of up to
              // 20 bits.
              nibble8bit = (uint)m_oArrayReader.ReadUInt16() << 4;
              uiValue = uiNibble2 + nibble8bit;
              break;
            case 13: // Constant value window
              // Emits the history value at offset parameter >> 2 now. The next call then emits the
              // value at offset parameter & 3 without reading a byte.
              uiValue = GetValue((int)(uiNibble2 >> 2));
              Byte ExtRepWord = (Byte)(uiNibble2 & 3);
              m_RepeatWord = ExtRepWord;
              m_RepeatCount = 1;
              break;
            case 14: // Next (n+2) same symbol
              uiValue = GetValue(0);
              ExtRepWord = 0;
              m_RepeatWord = ExtRepWord;
              // Emits the newest history value now and repeats it for the next parameter + 2
              // calls.
              m_RepeatCount = uiNibble2 + 2;
              break;
            case 15: // Select esc path
              switch (uiNibble2)
              {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                  // Escape parameters 0-4 give that small number directly. Parameters 5-10 give
                  // fixed large values, and 11 and 12 read a 24-bit or 32-bit literal.
                  uiValue = uiNibble2;
                  break;
                case 5:
                  uiValue = 255;//8 bits
                  break;
                case 6:
                  uiValue = 0xFF00;//16 bits
                  break;
                case 7:
                  uiValue = 0xFF0000;//24 bits
                  break;
                case 8:
                  uiValue = 0xFF000000;//32 bits
                  break;
                case 9:
                  uiValue = 0xFFFFFF;//24 bits
                  break;
                case 10:
                  uiValue = 0xFFFFFFFF;//32 bits
                  break;
                case 11:
                  uint lowByte = m_oArrayReader.ReadByte();
                  // The low byte comes first, then 16 bits shifted above it, giving a 24-bit
                  // value.
                  uiValue = ((uint)m_oArrayReader.ReadUInt16() << 8) + lowByte;
                  break;
                case 12:
                  uiValue = m_oArrayReader.ReadUInt32();
                  break;
                case 13:
                  uiValue = GetValue(0);
                  ExtRepWord = 0;
                  m_RepeatWord = ExtRepWord;
                  // A long repeat of the newest value, lasting 36 plus a 16-bit count.
                  m_RepeatCount = m_oArrayReader.ReadUInt16() + 36;
                  break;
                default: // reserved
                  break;
              }
              break;
            default:
              break;
          }
        }

        // Every emitted value, repeated ones included, goes into the history, so later offsets
        // count from it.
        StoreValue(uiValue);
        // Differences are stored only when the value changes and the gap is below 0x7FFFFFFF, so
        // each one fits in an int with its sign.
        if (uiValue != pPrevValue)
        {
          if (uiValue > pPrevValue)
          {
            uint val = uiValue - pPrevValue;
            if (val < 0x7FFFFFFF)
            {
              StoreDelta((int)val);
            }
          }
          else
          {
            uint val = pPrevValue - uiValue;
            if (val < 0x7FFFFFFF)
            {
              StoreDelta(-(int)val);
            }
          }
        }

        return uiValue;
      }
    }

    #endregion

    #region Overridden Methods

    /// <summary>
    /// Reports the block kind followed by the parsed name.
    /// </summary>
    public override string ToString()
    {
      return "Block RightHemisphere: " + Name;
    }


    #endregion Methods

  }
}
