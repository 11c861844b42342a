/*
 * Base for fill patterns, holding the shared content base and the next-pattern index. It also has
 * a factory that reads a type tag and hands the rest of the stream to the matching subclass
 * reader.
 */
using System;

namespace Mirilix.PRC.Types.Graphics
{
    public abstract class APRCFillPattern : PRCDataType
    {
        #region Properties

        public PRCContentPRCBase ContentPRCBase { get; protected set; }
        public UInt32 NextPatternIndex { get; protected set; }

        #endregion

        #region Constructor

        public APRCFillPattern(UInt32 pType)
            : base(pType, true)
        {
            this.ContentPRCBase = null;
            this.NextPatternIndex = 0;
        }

        #endregion

        # region Methods

        internal static APRCFillPattern ReadFillPattern(PRCReader a)
        {
            // The tag is consumed before the switch, so the subclass readers start right after it;
            // an unknown tag returns null with the tag already read.
            uint type = a.ReadUnsignedInteger();
            switch (type)
            {
                case (uint)PRCType.DottingPattern:
                    return PRCDottingPattern.ReadDottingPattern(a);
                case (uint)PRCType.HatchingPattern:
                    return PRCHatchingPattern.ReadHatchingPattern(a);
                case (uint)PRCType.SolidPattern:
                    return PRCSolidPattern.ReadSolidPattern(a);
                case (uint)PRCType.VPicturePattern:
                    return PRCVPicturePattern.ReadVPicturePattern(a);
                default:
                    return null;
            }
        }

        internal void Write(PRCWriter pWriter)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
