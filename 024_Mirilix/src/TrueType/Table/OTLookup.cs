using Mirilix.Fonts.TrueType;
using System.Linq;

namespace Mirilix.TrueType.Table
{
    /// <summary>
    /// Parses the OpenType font's GPOS/GSUB lookups
    /// </summary>
    internal class OTLookup
    {
        #region Lookup flag

        /// <summary>
        /// Only UseMarkFilteringSet is tested in this class.
        /// </summary>
        private enum Flag
        {
            RightToLeft             = 0x0001,
            IgnoreBaseGlyphs        = 0x0002,
            IgnoreLigatures         = 0x0008,
            UseMarkFilteringSet     = 0x0010,
            MarkAttachmentType      = 0xFF00,
        }

        #endregion Lookup flag

        #region Properties

        internal ushort MarkFilteringSet
        {
            get;
            private set;
        }

        internal ushort LookupType
        {
            get;
            private set;
        }

        internal ushort LookupFlag
        {
            get;
            private set;
        }

        internal long[] SubTableOffset
        {
            get;
            private set;
        }

        #endregion Properties

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pReadStream"></param>
        /// <param name="pOffset"></param>
        internal OTLookup(TTReadStream pReadStream, long pOffset)
        {
            pReadStream.Position = pOffset;
            LookupType = pReadStream.ReadUShort();
            LookupFlag = pReadStream.ReadUShort();

            var subTableCount = pReadStream.ReadUShort();
            SubTableOffset = new long[subTableCount];
            for (var i = 0; i < subTableCount; i++)
            {
                // Subtable offset is in index from the root offset plus
                // the offset of this lookup table
                SubTableOffset[i] = pOffset + pReadStream.ReadUShort();
            }

            // The filtering-set word comes after the subtable offsets and exists only when this
            // flag is set, so this read must stay last.
            if ((LookupFlag & (int) Flag.UseMarkFilteringSet) > 0)
            {
                MarkFilteringSet = pReadStream.ReadUShort();
            }
        }

        /// <summary>
        /// Returns the number of subtables that this lookup index represents
        /// </summary>
        internal int SubTableCount
        {
            get
            {
                return SubTableOffset.Length;
            }
        }
    }
}
