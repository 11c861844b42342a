/*
 * Overlays a double with two uints, i on its first four bytes and i2 on the last four; u1 fills i2
 * and u2 fills i.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Double
{
  using System.Runtime.InteropServices;

  [StructLayout(LayoutKind.Explicit)]
  public struct PRCDouble
  {
    [FieldOffset(0)]
    public double Value;

    [FieldOffset(0)]
    public uint i;

    [FieldOffset(4)]
    public uint i2;

    public PRCDouble(uint u1, uint u2)
    {
      this.Value = 0;
      this.i2 = u1;
      this.i = u2;
    }
  }
}
