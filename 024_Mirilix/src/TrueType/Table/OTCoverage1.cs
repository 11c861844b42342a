using System;
using Mirilix.Fonts.TrueType;

namespace Mirilix.TrueType.Table
{
    /// <summary>
    ///   Provides Gpos/Gsub coverage functionality
    /// </summary>
    internal class OTCoverage1 : IOTCoverage
    {
        #region Privates

        /// <summary>
        /// Glyph IDs in file order; GetGIDindex relies on them being ascending, which only
        /// ValidateCoverage checks.
        /// </summary>
        private int[] _glyphID;

        #endregion Privates

        #region Constructor

        public OTCoverage1(TTReadStream pReadStream, long pOffset)
        {
            // The format word is read again here, so the constructor can be handed the table start
            // directly.
            pReadStream.Position = pOffset;
            var coverageFormat = pReadStream.ReadUShort();

            // A wrong format is only logged; the rest is still parsed as a glyph list.
            if (coverageFormat != 1)
            {
                Fonts.FontUtil.DebugMessage("OTCoverage1: ", $"OTCoverage1: Unexpected coverage format: {coverageFormat}");
            }

            var glyphCount = pReadStream.ReadUShort();
            // A glyph count of zero gives an empty array, and every lookup then returns a negative
            // value.
            _glyphID = new int[glyphCount];

            for (var i = 0; i < glyphCount; i++)
            {
                _glyphID[i] = pReadStream.ReadUShort();
            }
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        ///   Returns the index into the GlyphID table if found,
        ///   or a negative number otherwise
        /// </summary>
        /// <param name="pGID"></param>
        /// <returns></returns>
        public int GetGIDindex(int pGID)
        {
            // Use array binary search method instead of ours
            return Array.BinarySearch<int>(_glyphID, pGID);
        }

        // This is implemented for debugging and documentation purposes
        public bool ValidateCoverage()
        {
            // Zero or one entry is always sorted.
            if (_glyphID.Length > 1)
            {
                for (var i = 1; i < _glyphID.Length; ++i)
                {
                    if (_glyphID[i] < _glyphID[i - 1])
                    {
                        throw new Exception("Coverage IDs are not sorted in numerical order");
                    }
                }
            }

            return true;
        }
    }

    #endregion Public Methods
}
