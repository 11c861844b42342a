/*
 * Gives byte-level access to a double by overlaying it with eight single bytes, b0 on its first
 * byte up to b7 on its last. Callers build or inspect a value through SetByte, OrByte and
 * GetByteAt, which all address the same storage as d, and Negative sets the sign.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Double
{
  using System;
  using System.Runtime.InteropServices;

  [StructLayout(LayoutKind.Explicit)]
  public struct PRCIEEE754_Double
  {
    [FieldOffset(0)]
    public double d;

    [FieldOffset(0)]
    public byte b0;

    [FieldOffset(1)]
    public byte b1;

    [FieldOffset(2)]
    public byte b2;

    [FieldOffset(3)]
    public byte b3;

    [FieldOffset(4)]
    public byte b4;

    [FieldOffset(5)]
    public byte b5;

    [FieldOffset(6)]
    public byte b6;

    [FieldOffset(7)]
    public byte b7;

    public void Negative(byte sign)
    {
      if (sign == 0)
      {
        return;
      }

      // Bit 7 of b7 is the IEEE 754 sign bit when doubles are stored little-endian; a zero sign
      // leaves the value untouched rather than clearing the bit.
      this.b7 |= 128; // 1 << 7;
    }

    public byte GetByteAt(int byteIndex)
    {
      byte result = 0;
      // Any index outside 0 to 7 falls through every case and returns 0.
      switch (byteIndex)
      {
        case 0:
          result = this.b0;
          break;
        case 1:
          result = this.b1;
          break;
        case 2:
          result = this.b2;
          break;
        case 3:
          result = this.b3;
          break;
        case 4:
          result = this.b4;
          break;
        case 5:
          result = this.b5;
          break;
        case 6:
          result = this.b6;
          break;
        case 7:
          result = this.b7;
          break;
      }

      return result;
    }

    /// <summary>
    /// Sets the byte to be the bitwise or 
    /// of the current value of the byte at 
    /// the given index and the parameter. 
    /// b = b | value
    /// </summary>
    public void OrByte(int byteIndex, byte val)
    {
      // Indices outside 0 to 7 match no case, so the call does nothing; SetByte behaves the same
      // way.
      switch (byteIndex)
      {
        case 0:
          this.b0 |= val;
          break;
        case 1:
          this.b1 |= val;
          break;
        case 2:
          this.b2 |= val;
          break;
        case 3:
          this.b3 |= val;
          break;
        case 4:
          this.b4 |= val;
          break;
        case 5:
          this.b5 |= val;
          break;
        case 6:
          this.b6 |= val;
          break;
        case 7:
          this.b7 |= val;
          break;
      }
    }

    /// <summary>
    /// Sets the byte at the given index to the value.
    /// b = value
    /// </summary>
    public void SetByte(int byteIndex, byte val)
    {
      switch (byteIndex)
      {
        case 0:
          this.b0 = val;
          break;
        case 1:
          this.b1 = val;
          break;
        case 2:
          this.b2 = val;
          break;
        case 3:
          this.b3 = val;
          break;
        case 4:
          this.b4 = val;
          break;
        case 5:
          this.b5 = val;
          break;
        case 6:
          this.b6 = val;
          break;
        case 7:
          this.b7 = val;
          break;
      }
    }

    /// <summary>
    /// Checks up to pCount bytes from pStartByteIndex and returns the 1-based position of the first
    /// match counted from the start; for example, with b2 equal to the value, a search from index 1
    /// checks b1, then b2, and returns 2. It returns -1 if none match, and indices past 7 read as 0
    /// through GetByteAt.
    /// </summary>
    public int SearchByte(byte pValue, int pStartByteIndex, int pCount)
    {
      for (var i = 0; i < pCount; i++)
      {
        var val = GetByteAt(pStartByteIndex);
        if (val == pValue)
        {
          return i + 1;
        }

        ++pStartByteIndex;
      }

      return -1;
    }
  }
}
