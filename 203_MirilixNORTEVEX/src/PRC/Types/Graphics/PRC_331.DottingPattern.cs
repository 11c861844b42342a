/*
 * Reads a dotting pattern whose type code the dispatcher has already consumed: the content base, a
 * next-pattern index shifted to 0-based, a spacing pitch, an odd-row flag and a color index.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
  internal class PRCDottingPattern : APRCFillPattern
  {
    #region Properties

    public double SpacingPitch { get; private set; }

    public bool OddRowOffset { get; private set; }

    public int ColorIndex { get; private set; }
    #endregion Properties

    public PRCDottingPattern()
        : base((uint)PRCTypeCodes.dotting_pattern)
    {
      this.SpacingPitch = 0;
      this.OddRowOffset = false;
      this.ColorIndex = 0;
    }

    internal static PRCDottingPattern Read(PRCReader prcReader)
    {
      var p = new PRCDottingPattern();
      p.ContentPRCBase = PRCContentPRCBase.Read(prcReader, p.IsReferenceable, p);
      p.NextPatternIndex = prcReader.ReadUnsignedInteger() - 1;
      p.SpacingPitch = prcReader.ReadDouble();
      p.OddRowOffset = prcReader.ReadBoolean();
      // The color index is a signed int, so a stored 0 becomes -1 here rather than wrapping to
      // uint.MaxValue as the next-pattern index does.
      p.ColorIndex = prcReader.ReadInteger() - 1;
      return p;
    }
  }
}
