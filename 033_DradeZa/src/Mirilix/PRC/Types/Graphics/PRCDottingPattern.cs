/*
 * Dotting fill pattern, read field by field after ReadFillPattern has consumed its tag: content
 * base, next-pattern index, spacing, odd-row flag and colour index.
 */
using System;

namespace Mirilix.PRC.Types.Graphics
{
    internal class PRCDottingPattern : APRCFillPattern
    {
        #region Properties

        public Double SpacingPitch { get; private set; }
        public Boolean OddRowOffset { get; private set; }
        public Int32 ColorIndex { get; private set; }

        #endregion

        #region Constructor

        public PRCDottingPattern()
            : base((uint)PRCType.DottingPattern)
        {
            this.SpacingPitch = 0.0f;
            this.OddRowOffset = false;
            this.ColorIndex = 0;
        }

        #endregion

        #region Methods

        internal static PRCDottingPattern ReadDottingPattern(PRCReader a)
        {
            var dottingPattern = new PRCDottingPattern();
            dottingPattern.ContentPRCBase = PRCContentPRCBase.Read(a, dottingPattern.IsReferenceable, dottingPattern);
            // Stored one-based; as an unsigned value, a stored 0 wraps to UInt32.MaxValue in an
            // unchecked context.
            dottingPattern.NextPatternIndex = a.ReadUnsignedInteger() - 1;
            dottingPattern.SpacingPitch = a.ReadDouble();
            dottingPattern.OddRowOffset = a.ReadBoolean();
            // Read as a signed integer, so a stored 0 becomes -1 here, unlike NextPatternIndex.
            dottingPattern.ColorIndex = a.ReadInteger() - 1;

            return dottingPattern;
        }

        #endregion
    }
}
