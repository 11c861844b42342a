/*
 * An ambient light adds no fields of its own, so Read creates the light and fills only the shared
 * base fields.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
  using System;

  public class PRCAmbientLight : APRCLight
  {
    public PRCAmbientLight()
        : base((uint)PRCTypeCodes.PRCAmbientLight)
    {
    }

    internal static PRCAmbientLight Read(PRCReader prcReader)
    {
      var l = new PRCAmbientLight();
      l.ReadBase(prcReader);
      return l;
    }

    internal override void Write(PRCWriter pWriter)
    {
      throw new NotImplementedException();
    }
  }
}
