/*
 * Reads and writes a generic material: the content base, four 1-based color indices kept 0-based
 * in memory, a shininess and four alpha values. Read shifts each index down by one and Write
 * shifts it back up, so a stored 0 becomes uint.MaxValue on reading and wraps back to 0 on
 * writing.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
  using Mirilix.NORTEVEX.PRC.Types.Topology;

  public class PRCGenericMaterial : APRCMaterial
  {
    #region Properties

    public PRCContentPRCBase ContentPRCBase { get; private set; }

    /// <summary> -1 for no ambient. </summary>
    public uint AmbientIndex { get; private set; }

    /// <summary> -1 for no diffuse. </summary>
    public uint DiffuseIndex { get; private set; }

    /// <summary> -1 for no emissive. </summary>
    public uint EmissiveIndex { get; private set; }

    /// <summary> -1 for no specular. </summary>
    public uint SpecularIndex { get; private set; }

    public double Shininess { get; private set; }

    public double AmbientAlpha { get; private set; }

    public double DiffuseAlpha { get; private set; }

    public double EmissiveAlpha { get; private set; }

    public double SpecularAlpha { get; private set; }
    #endregion Properties

    public PRCGenericMaterial()
        : base((uint)PRCTypeCodes.PRCGenericMaterial)
    {
      this.ContentPRCBase = null;
      this.AmbientIndex = 0;
      this.DiffuseIndex = 0;
      this.EmissiveIndex = 0;
      this.SpecularIndex = 0;
      this.Shininess = 0;
      this.AmbientAlpha = 0;
      this.DiffuseAlpha = 0;
      this.EmissiveAlpha = 0;
      this.SpecularAlpha = 0;
    }

    internal static PRCGenericMaterial Read(PRCReader prcReader, bool pReadType = true)
    {
      // APRCMaterial.Read passes false because it has already consumed the code; a direct call
      // with true rejects any other code by returning null.
      if (pReadType
          && prcReader.ReadUnsignedInteger() != (uint)PRCTypeCodes.PRCGenericMaterial)
      {
        return null;
      }

      prcReader.Indent("GenericMaterial");

      // ----------------------------------------------
      var m = new PRCGenericMaterial();
      // FileStructure is set from the reader's current file structure before anything else is
      // read; Write does not emit it.
      m.FileStructure = prcReader.CurrentFileStructure;
      m.ContentPRCBase = PRCContentPRCBase.Read(prcReader, m.IsReferenceable, m);
      m.AmbientIndex = prcReader.ReadUnsignedInteger() - 1;
      // Each index goes to WriteString after the shift, so the 0-based value is what appears; a
      // stored 3 shows as 2.
      prcReader.WriteString("AmbientIndex: " + m.AmbientIndex);
      m.DiffuseIndex = prcReader.ReadUnsignedInteger() - 1;
      prcReader.WriteString("DiffuseIndex: " + m.DiffuseIndex);
      m.EmissiveIndex = prcReader.ReadUnsignedInteger() - 1;
      prcReader.WriteString("EmissiveIndex: " + m.EmissiveIndex);
      m.SpecularIndex = prcReader.ReadUnsignedInteger() - 1;
      prcReader.WriteString("SpecularIndex: " + m.SpecularIndex);
      m.Shininess = prcReader.ReadDouble("Shininess");
      m.AmbientAlpha = prcReader.ReadDouble("AmbientAlpha");
      m.DiffuseAlpha = prcReader.ReadDouble("DiffuseAlpha");
      m.EmissiveAlpha = prcReader.ReadDouble("EmissiveAlpha");
      m.SpecularAlpha = prcReader.ReadDouble("SpecularAlpha");

      prcReader.Dedent("GenericMaterial");

      return m;
    }

    internal override void Write(PRCWriter pWriter)
    {
      // Write always emits the type code, matching what APRCMaterial.Read expects to consume
      // first.
      pWriter.WriteUnsignedInteger((uint)PRCTypeCodes.PRCGenericMaterial);
      this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
      // Adding 1 undoes the shift made in Read: 2 is written as 3, and uint.MaxValue wraps to 0.
      pWriter.WriteUnsignedInteger(this.AmbientIndex + 1);
      pWriter.WriteUnsignedInteger(this.DiffuseIndex + 1);
      pWriter.WriteUnsignedInteger(this.EmissiveIndex + 1);
      pWriter.WriteUnsignedInteger(this.SpecularIndex + 1);
      pWriter.Write(this.Shininess);
      pWriter.Write(this.AmbientAlpha);
      pWriter.Write(this.DiffuseAlpha);
      pWriter.Write(this.EmissiveAlpha);
      pWriter.Write(this.SpecularAlpha);
    }
  }
}
