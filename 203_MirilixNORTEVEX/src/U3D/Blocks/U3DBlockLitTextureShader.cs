/*
 * Reads, writes and sizes a lit texture shader block: a name, attribute flags, alpha test and
 * blend settings, render pass and channel masks, a material name, and up to eight texture entries.
 * Bit i of ShaderChannels marks slot i of TextureInformation as present. GetSize, WriteData and
 * ParseData all walk the same eight bits in ascending order, so the three agree. The name setters
 * refresh m_iDataSize through GetSize.
 */
using System;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
  public class U3DBlockLitTextureShader : U3DBlock
  {
    /// <summary>
    /// Flags can be combined; for example, lighting plus vertex color is 5.
    /// </summary>
    [Flags]
    public enum AttributeFlags : uint
    {
      LightingEnabled = 1u,
      AlphaTestEnabled = 2u,
      UseVertexColor = 4u
    }

    /// <summary>
    /// The members after NEVER take consecutive values, so LESS is 1553 and ALWAYS is 1559.
    /// </summary>
    public enum AlphaTestFunctionType : uint
    {
      NEVER = 1552u,
      LESS,
      GREATER,
      EQUAL,
      NOT_EQUAL,
      LEQUAL,
      GEQUAL,
      ALWAYS
    }

    /// <summary>
    /// Likewise, FB_MULTIPLY is 1541 and FB_INV_ALPHA_BLEND is 1543.
    /// </summary>
    public enum ColorBlendFunctionType : uint
    {
      FB_ADD = 1540u,
      FB_MULTIPLY,
      FB_ALPHA_BLEND,
      FB_INV_ALPHA_BLEND
    }

    private U3DBlockLitTextureShader.AttributeFlags attributes;

    private float alphaTestReference;

    private U3DBlockLitTextureShader.AlphaTestFunctionType alphaTestFunction;

    private U3DBlockLitTextureShader.ColorBlendFunctionType colorBlendFunction;

    private uint renderPassEnabledFlags;

    private uint shaderChannels;

    private uint alphaTextureChannels;

    private string materialName;

    private U3DTextureInformation[] textureInformation;

    public U3DBlockLitTextureShader.AttributeFlags Attributes
    {
      get
      {
        return this.attributes;
      }
      private set
      {
        this.attributes = value;
      }
    }

    public float AlphaTestReference
    {
      get
      {
        return this.alphaTestReference;
      }
      private set
      {
        this.alphaTestReference = value;
      }
    }

    public U3DBlockLitTextureShader.AlphaTestFunctionType AlphaTestFunction
    {
      get
      {
        return this.alphaTestFunction;
      }
      private set
      {
        this.alphaTestFunction = value;
      }
    }

    public U3DBlockLitTextureShader.ColorBlendFunctionType ColorBlendFunction
    {
      get
      {
        return this.colorBlendFunction;
      }
      private set
      {
        this.colorBlendFunction = value;
      }
    }

    public uint RenderPassEnabledFlags
    {
      get
      {
        return this.renderPassEnabledFlags;
      }
      private set
      {
        this.renderPassEnabledFlags = value;
      }
    }

    public uint ShaderChannels
    {
      get
      {
        return this.shaderChannels;
      }
      private set
      {
        this.shaderChannels = value;
      }
    }

    public uint AlphaTextureChannels
    {
      get
      {
        return this.alphaTextureChannels;
      }
      private set
      {
        this.alphaTextureChannels = value;
      }
    }

    public string MaterialName
    {
      get
      {
        return this.materialName;
      }
      private set
      {
        this.materialName = value;
      }
    }

    public U3DTextureInformation[] TextureInformation
    {
      get
      {
        return this.textureInformation;
      }
      private set
      {
        this.textureInformation = value;
      }
    }

    public static U3DBlockLitTextureShader GetDefault(U3DFile pU3DFile)
    {
      return new U3DBlockLitTextureShader(pU3DFile, U3DBlock.BLOCK_Lit_Texture_Shader, null);
    }

    public U3DBlockLitTextureShader(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
    {
      if (pU3DReader == null)
      {
        this.Name = string.Empty;
        this.Attributes = U3DBlockLitTextureShader.AttributeFlags.LightingEnabled;
        this.AlphaTestReference = 0f;
        this.AlphaTestFunction = U3DBlockLitTextureShader.AlphaTestFunctionType.ALWAYS;
        this.ColorBlendFunction = U3DBlockLitTextureShader.ColorBlendFunctionType.FB_ALPHA_BLEND;
        this.RenderPassEnabledFlags = 1u;
        this.ShaderChannels = 0u;
        this.AlphaTextureChannels = 0u;
        this.MaterialName = string.Empty;
        // Eight empty slots with ShaderChannels 0, so no texture entry is sized or written yet;
        // m_iDataSize is computed last so it reflects these defaults.
        this.TextureInformation = new U3DTextureInformation[8];
        this.m_iDataSize = this.GetSize();
      }
    }

    public void SetName(string name)
    {
      this.Name = name;
      this.m_iDataSize = this.GetSize();
    }

    public void SetMaterialName(string materialName)
    {
      this.MaterialName = materialName;
      this.m_iDataSize = this.GetSize();
    }

    /// <summary>
    /// The 30 fixed bytes are the seven 4-byte U32 and F32 fields (28) plus the 2-byte overhead of
    /// the material name, matching the leading 2 for the block name. Example: name "S" and material
    /// "M" with no channels give 2 + 1 + 30 + 1 = 34.
    /// </summary>
    public int GetSize()
    {
      int size = 2;
      if (this.Name != null)
      {
        size += this.Name.Length;
      }
      size += 30;
      if (this.MaterialName != null)
      {
        size += this.MaterialName.Length;
      }
      if (this.ShaderChannels > 0u)
      {
        for (int i = 0; i < 8; i++)
        {
          // Each set bit needs a non-null entry in its slot, or GetSize and WriteData throw.
          if ((this.ShaderChannels & (uint)(1 << i)) > 0u)
          {
            size += this.TextureInformation[i].GetSize();
          }
        }
      }
      return size;
    }

    /// <summary>
    /// Uses the same field order as ParseData; texture entries follow the material name in slot
    /// order.
    /// </summary>
    protected override void WriteData()
    {
      this.WriteString(this.Name);
      this.WriteU32((uint)this.Attributes);
      this.WriteF32(this.AlphaTestReference);
      this.WriteU32((uint)this.AlphaTestFunction);
      this.WriteU32((uint)this.ColorBlendFunction);
      this.WriteU32(this.RenderPassEnabledFlags);
      this.WriteU32(this.ShaderChannels);
      this.WriteU32(this.AlphaTextureChannels);
      this.WriteString(this.MaterialName);
      if (this.ShaderChannels > 0u)
      {
        for (int i = 0; i < 8; i++)
        {
          if ((this.ShaderChannels & (uint)(1 << i)) > 0u)
          {
            this.TextureInformation[i].Write(this);
          }
        }
      }
    }

    protected override void ParseData()
    {
      this.Name = this.ReadString();
      this.Attributes = (U3DBlockLitTextureShader.AttributeFlags)this.ReadU32();
      this.AlphaTestReference = this.ReadF32();
      this.AlphaTestFunction = (U3DBlockLitTextureShader.AlphaTestFunctionType)this.ReadU32();
      this.ColorBlendFunction = (U3DBlockLitTextureShader.ColorBlendFunctionType)this.ReadU32();
      this.RenderPassEnabledFlags = this.ReadU32();
      this.ShaderChannels = this.ReadU32();
      this.AlphaTextureChannels = this.ReadU32();
      this.MaterialName = this.ReadString();
      // Always eight slots; bits above 7 in ShaderChannels are ignored here, in GetSize and in
      // WriteData.
      this.TextureInformation = new U3DTextureInformation[8];
      if (this.ShaderChannels > 0u)
      {
        for (int i = 0; i < 8; i++)
        {
          // Bit test example: with ShaderChannels 5, slots 0 and 2 are read.
          if ((this.ShaderChannels & (uint)(1 << i)) > 0u)
          {
            this.TextureInformation[i] = new U3DTextureInformation(this);
          }
        }
      }
    }

    public override string ToString()
    {
      return "Block LitTextureShader";
    }

    /// <summary>
    /// Rebuilds ShaderChannels from which of the first eight entries are non-null, so the array
    /// needs at least eight entries. Example: entries at 0 and 2 only give ShaderChannels 5.
    /// </summary>
    public void SetTextureInformation(U3DTextureInformation[] pTextureInformation)
    {
      this.ShaderChannels = 0u;
      for (int i = 0; i < 8; i++)
      {
        this.TextureInformation = pTextureInformation;
        if (pTextureInformation[i] != null)
        {
          this.ShaderChannels |= 1u << i;
        }
      }
    }
  }
}
