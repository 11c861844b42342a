using System;
using System.Linq;
using Mirilix.Fonts.TrueType;
using System.Diagnostics;

namespace Mirilix.TrueType.Table
{
    /// <summary>
    ///   Provides Gpos/Gsub coverage functionality
    /// </summary>
    internal class OTCoverage2 : IOTCoverage
    {
        #region Privates

        /// <summary>
        /// One run of consecutive glyph IDs; StartCoverageIndex is the coverage index of StartGID.
        /// </summary>
        [DebuggerDisplay("RangeRecord {StartCoverageIndex}: {StartGID}-{EndGID}")]
        private struct RangeRecord
        {
            internal int StartGID { get; set; }
            internal int EndGID { get; set; }
            internal int StartCoverageIndex { get; set; }
        }

        private RangeRecord[] _rangeRecord;

        #endregion Privates

        #region Constructor

        public OTCoverage2(TTReadStream pReadStream, long pOffset)
        {
            pReadStream.Position = pOffset;
            var coverageFormat = pReadStream.ReadUShort();

            if (coverageFormat != 2)
            {
                Fonts.FontUtil.DebugMessage("OTCoverage2: ", $"OTCoverage1: Unexpected coverage format: {coverageFormat}");
            }

            var rangeCount = pReadStream.ReadUShort();
            _rangeRecord = new RangeRecord[rangeCount];

            for (var i = 0; i < rangeCount; i++)
            {
                // Each record is three ushorts in order: start glyph, end glyph, start coverage
                // index.
                _rangeRecord[i].StartGID = pReadStream.ReadUShort();
                _rangeRecord[i].EndGID = pReadStream.ReadUShort();
                _rangeRecord[i].StartCoverageIndex = pReadStream.ReadUShort();
            }
        }

        #endregion Constructor

        #region Public Methods

        public int GetGIDindex(int pGID)
        {
            int StartRec = 0;
            // With zero records no glyph is covered, so an empty range list returns -1 here.
            if (_rangeRecord.Length == 0)
                return -1;
            int EndRec = _rangeRecord.Length - 1;
            int MidRec = (StartRec + EndRec) / 2;

            // Glyphs below the first start or above the last end are rejected before the search.
            if (pGID < _rangeRecord[StartRec].StartGID || pGID > _rangeRecord[EndRec].EndGID)
                return -1;

            // Using binary search to find the necessary record
            // that contains the glyph ID. The glyph list does not
            // need to be contiguous in GID numbering
            while (MidRec > StartRec)
            {
                // Keeps the invariant that StartRec's StartGID is at or below pGID.
                if (pGID >= _rangeRecord[MidRec].StartGID)
                    StartRec = MidRec;
                else
                    EndRec = MidRec;

                // The loop ends once StartRec and EndRec are adjacent or equal, since the midpoint
                // then equals StartRec.
                MidRec = (StartRec + EndRec) / 2;
            }

            // Still have 3 items to chose from: StartRec, MidRec, EndRec
            if (pGID >= _rangeRecord[EndRec].StartGID)
                StartRec = EndRec;

            // A glyph that falls in a gap between ranges ends here and returns -1; e.g. range
            // 10-14 at index 3 maps glyph 12 to 3 + 2 = 5.
            if (pGID >= _rangeRecord[StartRec].StartGID && pGID <= _rangeRecord[StartRec].EndGID)
                return _rangeRecord[StartRec].StartCoverageIndex + (pGID - _rangeRecord[StartRec].StartGID);

            return -1;
        }

        public bool ValidateCoverage()
        {
            if (_rangeRecord.Length > 1)
            {
                // RangeRecords need to be in increasing order and there should be no
                // intersections between any RangeRecord
                for (var i = 1; i < _rangeRecord.Length; ++i)
                {
                    // Using less-or-equal also rejects ranges that share one glyph, such as 5-8
                    // followed by 8-9.
                    if (_rangeRecord[i].StartGID <= _rangeRecord[i - 1].EndGID)
                    {
                        throw new Exception("Coverage ranges are not ordered and/or intersecting");
                    }
                }
            }

            // Each RangeRecord need to be well defined with StartGlyphID <= EndGlyphID
            // and their StartCoverageIndex needs to match the glyph count up to that record
            var GlyphCount = 0;
            foreach (var range in _rangeRecord)
            {
                if (range.EndGID < range.StartGID)
                {
                    throw new Exception("Coverage range is not well defined");
                }

                // E.g. ranges 10-14 and 20-21 must carry start indexes 0 and 5.
                if (GlyphCount != range.StartCoverageIndex)
                {
                    throw new Exception("Coverage Index of first glyph is not correct");
                }

                // increment number of glyph in this range
                GlyphCount += range.EndGID - range.StartGID + 1;
            }

            return true;
        }
    }

    #endregion Public Methods
}
