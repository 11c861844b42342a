/*
 * Reads a material by consuming its type code and then passing false to the subclass reader, so
 * that reader does not read the code a second time; any other code returns null.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
  using Mirilix.NORTEVEX.PRC.Types.Topology;

  #pragma warning disable 1591

  public abstract class APRCMaterial : PRCDataType
  {
    public APRCMaterial(uint pType)
        : base(pType, true)
    {
    }

    /// <remarks>Ref PDF 2.2</remarks>
    internal static APRCMaterial Read(PRCReader prcReader)
    {
      var type = prcReader.ReadUnsignedInteger();
      switch (type)
      {
        case (uint)PRCTypeCodes.PRCGenericMaterial: return PRCGenericMaterial.Read(prcReader, false);
        case (uint)PRCTypeCodes.PRCTextureApplication: return PRCTextureApplication.Read(prcReader, false);
        default: return null;
      }
    }

    internal abstract void Write(PRCWriter pWriter);
  }
}
