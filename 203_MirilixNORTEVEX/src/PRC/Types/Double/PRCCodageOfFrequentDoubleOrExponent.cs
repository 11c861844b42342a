namespace Mirilix.NORTEVEX.PRC.Types.Double
{
  /// <summary>
  /// Holds a type, a bit count, a bit pattern and a PRCDouble together; a Type of -1 marks the
  /// entry as empty, which IsEmpty tests.
  /// </summary>
  public struct PRCCodageOfFrequentDoubleOrExponent
  {
    public short Type;
    public short NumberOfBits;
    public uint Bits;
    public PRCDouble u2uod;

    public PRCCodageOfFrequentDoubleOrExponent(short type, short numberOfBits, uint bits, PRCDouble u2)
    {
      this.Type = type;
      this.NumberOfBits = numberOfBits;
      this.Bits = bits;
      this.u2uod = u2;
    }

    public bool IsEmpty()
    {
      if (this.Type == -1)
        return true;
      return false;
    }
  }
}
