/*
 * Base for fill patterns: Read consumes the type code from the stream and hands the rest to the
 * reader of the matching subclass, which receives the stream positioned just after that code.
 * Subclasses fill ContentPRCBase and NextPatternIndex through the protected setters.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
  using System;
  using Mirilix.NORTEVEX.PRC.Types.Topology;

  public abstract class APRCFillPattern : PRCDataType
  {
    #region Properties

    public PRCContentPRCBase ContentPRCBase { get; protected set; }

    /// <summary>
    /// Base 1 nextPatternIndex. -1 for no index.
    /// </summary>
    public uint NextPatternIndex { get; protected set; }
    #endregion Properties

    public APRCFillPattern(uint pType)
        : base(pType, true)
    {
      this.ContentPRCBase = null;
      this.NextPatternIndex = 0;
    }

    /// <remarks>Ref PDF 2.2</remarks>
    internal static APRCFillPattern Read(PRCReader prcReader)
    {
      var type = prcReader.ReadUnsignedInteger();
      switch (type)
      {
        case (uint)PRCTypeCodes.dotting_pattern: return PRCDottingPattern.Read(prcReader);
        case (uint)PRCTypeCodes.hatching_pattern: return PRCHatchingPattern.Read(prcReader);
        case (uint)PRCTypeCodes.solid_pattern: return PRCSolidPattern.Read(prcReader);
        case (uint)PRCTypeCodes.vpicture_pattern: return PRCVPicturePattern.Read(prcReader);
        // An unknown code yields null, with the code already consumed.
        default: return null;
      }
    }

    internal void Write(PRCWriter pWriter)
    {
      throw new NotImplementedException();
    }
  }
}
