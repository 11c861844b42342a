/*
 * Holds a material block's attribute flags, four colors, reflectivity and opacity. ParseData
 * clamps the two scalars to the range 0 to 1 and copies opacity into the alpha of three of the
 * colors. WriteData stores each color through WriteRGB and writes opacity as its own float.
 * GetSize depends only on the name, so the public color and scalar setters leave m_iDataSize
 * valid.
 */
using System;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
  public class U3DBlockMaterialResource : U3DBlock
  {
    [Flags]
    public enum MaterialAttributesType
    {
      Ambient = 1,
      Diffuse = 2,
      Specular = 4,
      Emissive = 8,
      Reflectivity = 16,
      Opacity = 32
    }

    private U3DBlockMaterialResource.MaterialAttributesType attributes;

    private BBColor4 ambientColor;

    private BBColor4 diffuseColor;

    private BBColor4 specularColor;

    private BBColor4 emissiveColor;

    private float reflectivity;

    private float opacity;

    public BBColor4 AmbientColor
    {
      get
      {
        return this.ambientColor;
      }
      set
      {
        this.ambientColor = value;
      }
    }

    public BBColor4 DiffuseColor
    {
      get
      {
        return this.diffuseColor;
      }
      set
      {
        this.diffuseColor = value;
      }
    }

    public BBColor4 SpecularColor
    {
      get
      {
        return this.specularColor;
      }
      set
      {
        this.specularColor = value;
      }
    }

    public BBColor4 EmissiveColor
    {
      get
      {
        return this.emissiveColor;
      }
      set
      {
        this.emissiveColor = value;
      }
    }

    public float Reflectivity
    {
      get
      {
        return this.reflectivity;
      }
      set
      {
        this.reflectivity = value;
      }
    }

    public float Opacity
    {
      get
      {
        return this.opacity;
      }
      set
      {
        this.opacity = value;
      }
    }

    public static U3DBlockMaterialResource GetDefault(U3DFile pU3DFile)
    {
      return new U3DBlockMaterialResource(pU3DFile, U3DBlock.BLOCK_Material_Resource, null);
    }

    public U3DBlockMaterialResource(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
    {
      if (pU3DReader == null)
      {
        this.Name = string.Empty;
        // Ambient and Diffuse together give the flag value 3.
        this.attributes = (U3DBlockMaterialResource.MaterialAttributesType.Ambient | U3DBlockMaterialResource.MaterialAttributesType.Diffuse);
        this.ambientColor = new BBColor4(0.075f, 0.075f, 0.075f);
        this.diffuseColor = new BBColor4(0f, 0f, 0f);
        this.specularColor = new BBColor4(0f, 0f, 0f);
        this.emissiveColor = new BBColor4(0f, 0f, 0f);
        this.reflectivity = 0f;
        this.opacity = 1f;
        this.m_iDataSize = this.GetSize();
      }
    }

    public void SetName(string name)
    {
      this.Name = name;
      this.m_iDataSize = this.GetSize();
    }

    /// <summary>
    /// The 60 fixed bytes fit 4 for the attributes, four RGB colors at 12 bytes each and two 4-byte
    /// floats; the leading 2 goes with the name. Example: name "Mat" gives 2 + 3 + 60 = 65.
    /// </summary>
    public int GetSize()
    {
      int size = 2;
      if (this.Name != null)
      {
        size += this.Name.Length;
      }
      size += 60;
      return size;
    }

    protected override void ParseData()
    {
      this.Name = this.ReadString();
      this.attributes = (U3DBlockMaterialResource.MaterialAttributesType)((int)this.ReadU32());
      this.ambientColor = U3DColor.ReadRGB(this);
      this.diffuseColor = U3DColor.ReadRGB(this);
      this.specularColor = U3DColor.ReadRGB(this);
      this.emissiveColor = U3DColor.ReadRGB(this);
      this.reflectivity = this.ReadF32();
      // Example: 1.3 becomes 1 and -0.2 becomes 0, while in-range values pass unchanged; opacity
      // below is clamped the same way.
      if (this.reflectivity > 1f)
      {
        this.reflectivity = 1f;
      }
      else if (this.reflectivity < 0f)
      {
        this.reflectivity = 0f;
      }
      this.opacity = this.ReadF32();
      if (this.opacity > 1f)
      {
        this.opacity = 1f;
      }
      else if (this.opacity < 0f)
      {
        this.opacity = 0f;
      }
      // Emissive keeps its own alpha, and the other three colors get their alpha from opacity
      // again on every parse.
      this.ambientColor.Alpha = this.opacity;
      this.diffuseColor.Alpha = this.opacity;
      this.specularColor.Alpha = this.opacity;
    }

    protected override void WriteData()
    {
      this.WriteString(this.Name);
      this.WriteU32((uint)this.attributes);
      U3DColor.WriteRGB(this.ambientColor, this);
      U3DColor.WriteRGB(this.diffuseColor, this);
      U3DColor.WriteRGB(this.specularColor, this);
      U3DColor.WriteRGB(this.emissiveColor, this);
      this.WriteF32(this.reflectivity);
      this.WriteF32(this.opacity);
    }

    public override string ToString()
    {
      return "Block MaterialResource";
    }
  }
}
