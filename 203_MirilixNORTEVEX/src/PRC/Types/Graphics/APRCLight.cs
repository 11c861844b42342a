/*
 * Base for light sources: ReadBase reads the fields every light shares, and Read consumes a type
 * code and dispatches to the matching subclass reader. The subclass readers shown here call
 * ReadBase before reading any fields of their own.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
  using System;
  using Mirilix.NORTEVEX.PRC.Types.Topology;

  public abstract class APRCLight : PRCDataType
  {
    #region Properties

    public PRCContentPRCBase ContentPRCBase { get; protected set; }

    /// <summary>
    /// Base 1 ambientIndex. null for no index.
    /// </summary>
    public Nullable<uint> AmbientIndex { get; protected set; }

    /// <summary>
    /// Base 1 diffuseIndex. -1 for no index.
    /// </summary>
    public uint DiffuseIndex { get; protected set; }

    /// <summary>
    /// Base 1 emissiveIndex. -1 for no index.
    /// </summary>
    public uint EmissiveIndex { get; protected set; }

    /// <summary>
    /// Base 1 specularIndex. -1 for no index.
    /// </summary>
    public uint SpecularIndex { get; protected set; }
    #endregion Properties

    public APRCLight(uint pType)
        : base(pType, true)
    {
      this.ContentPRCBase = null;
      this.AmbientIndex = null;
      this.DiffuseIndex = 0;
      this.EmissiveIndex = 0;
      this.SpecularIndex = 0;
    }

    protected void ReadBase(PRCReader prcReader)
    {
      this.ContentPRCBase = PRCContentPRCBase.Read(prcReader, this.IsReferenceable, this);

      // The ambient index is present only when this flag is true; otherwise AmbientIndex stays
      // null.
      if (prcReader.ReadBoolean())
      {
        // Stored indices are 1-based in the stream and kept 0-based here; a stored 0 subtracts to
        // uint.MaxValue, the uint form of the -1 no-index value.
        this.AmbientIndex = prcReader.ReadUnsignedInteger() - 1;
      }

      // The three remaining indices are always present and shifted the same way, in the fixed
      // order diffuse, emissive, specular.
      this.DiffuseIndex = prcReader.ReadUnsignedInteger() - 1;
      this.EmissiveIndex = prcReader.ReadUnsignedInteger() - 1;
      this.SpecularIndex = prcReader.ReadUnsignedInteger() - 1;
    }

    /// <remarks>Ref PDF 2.2</remarks>
    internal static APRCLight Read(PRCReader prcReader)
    {
      var type = prcReader.ReadUnsignedInteger();
      switch (type)
      {
        case (uint)PRCTypeCodes.PRCAmbientLight: return PRCAmbientLight.Read(prcReader);
        case (uint)PRCTypeCodes.PRCPointLight: return PRCPointLight.Read(prcReader);
        case (uint)PRCTypeCodes.PRCDirectionalLight: return PRCDirectionalLight.Read(prcReader);
        case (uint)PRCTypeCodes.PRCSpotLight: return PRCSpotLight.Read(prcReader);
        // Unknown codes give null with the code consumed.
        default: return null;
      }
    }

    internal abstract void Write(PRCWriter pWriter);
  }
}
