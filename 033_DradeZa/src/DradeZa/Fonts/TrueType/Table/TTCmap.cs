/*
 * Reads a TrueType cmap table into per-subtable maps from character code to glyph index, and
 * answers lookups against them. The constructor reads the subtable directory, then parses each
 * subtable at its offset. Each parse fills a Hashtable and records how many bytes it consumed.
 * Lookup methods pick a subtable by platform ID and platform-specific ID, and FindEncoding walks a
 * fixed fallback chain between encodings. Reduce writes a one-subtable cmap by copying the chosen
 * subtable's raw bytes from the read stream, using the recorded length, so it relies on parsing
 * having already run.
 */
using System;
using System.Collections;

namespace Mirilix.Fonts.TrueType.Table
{
    internal class TTCmap : ATTTable
    {
        /// <summary>
        /// Filled by ReadTable in directory order. PlatformID and PlatformSpecificID report entry
        /// 0, so they need at least one subtable.
        /// </summary>
        private TTCmap.EncodingTable[] m_oEncodingTables;

        internal TTCmap(TTReadStream pReadStream, TTFont.TDE pTde)
          : base(pReadStream, pTde)
        {
            this.m_oEncodingTables = (TTCmap.EncodingTable[])null;
            // ReadTable runs here, so every instance has parsed lookups and lengths before any
            // query or Reduce.
            this.ReadTable();
        }

        internal TTCmap.EncodingTable[] EncodingTables
        {
            get
            {
                return this.m_oEncodingTables;
            }
        }

        internal int PlatformID
        {
            get
            {
                return (int)this.m_oEncodingTables[0].PlatformID;
            }
        }

        internal int PlatformSpecificID
        {
            get
            {
                return (int)this.m_oEncodingTables[0].PlatformSpecificID;
            }
        }

        /// <summary>
        /// Looks for a replacement along the chain (3,1) to (3,0) to (1,0) to (0,0). It returns the
        /// first pair after the request that has a non-empty subtable; the requested pair itself is
        /// never checked. Example: asking for (3,1) in a font holding only a (1,0) subtable finds
        /// (3,0) empty, recurses with (3,0), then finds (1,0) and returns true with 1 and 0. Any
        /// pair outside the first three, including (0,0), ends the chain with false and both
        /// outputs at -1.
        /// </summary>
        internal bool FindEncoding(int pPlatformID, int pPlatformSpecificID, out int pFoundPlatformID, out int pFoundPlatformSpecificID)
        {
            pFoundPlatformID = -1;
            pFoundPlatformSpecificID = -1;
            int fallbackPlatformID = -1;
            int fallbackSpecificID = -1;
            if (pPlatformID == 3 && pPlatformSpecificID == 1)
            {
                fallbackPlatformID = 3;
                fallbackSpecificID = 0;
            }
            else if (pPlatformID == 3 && pPlatformSpecificID == 0)
            {
                fallbackPlatformID = 1;
                fallbackSpecificID = 0;
            }
            else if (pPlatformID == 1 && pPlatformSpecificID == 0)
            {
                fallbackPlatformID = 0;
                fallbackSpecificID = 0;
            }
            else
                return false;
            if (this.HasEncoding(fallbackPlatformID, fallbackSpecificID))
            {
                pFoundPlatformID = fallbackPlatformID;
                pFoundPlatformSpecificID = fallbackSpecificID;
                return true;
            }
            else
            {
                // Recursion moves one step down the chain and stops because (0,0) has no
                // successor.
                return this.FindEncoding(fallbackPlatformID, fallbackSpecificID, out pFoundPlatformID, out pFoundPlatformSpecificID);
            }
        }

        /// <summary>
        /// Returns the glyph from the first subtable with this platform pair that contains the
        /// code. It returns 0 when no such subtable maps the code, so an unmapped character and
        /// glyph 0 look the same to callers.
        /// </summary>
        internal int GetIndex(int pCharCode, int pPlatformID, int pPlatformSpecificID)
        {
            for (int index = 0; index < this.m_oEncodingTables.Length; ++index)
            {
                if ((int)this.m_oEncodingTables[index].PlatformID == pPlatformID && (int)this.m_oEncodingTables[index].PlatformSpecificID == pPlatformSpecificID && this.m_oEncodingTables[index].Lookup.ContainsKey((object)pCharCode))
                    return (int)this.m_oEncodingTables[index].Lookup[(object)pCharCode];
            }
            return 0;
        }

        /// <summary>
        /// Only the first subtable with this pair is checked. A matching subtable with an empty
        /// lookup, such as format 5 or an unhandled format, gives false even if a later subtable
        /// with the same pair has entries.
        /// </summary>
        internal bool HasEncoding(int pPlatformID, int pPlatformSpecificID)
        {
            for (int index = 0; index < this.m_oEncodingTables.Length; ++index)
            {
                if ((int)this.m_oEncodingTables[index].PlatformID == pPlatformID && (int)this.m_oEncodingTables[index].PlatformSpecificID == pPlatformSpecificID)
                    return this.m_oEncodingTables[index].Lookup.Count > 0;
            }
            return false;
        }

        /// <summary>
        /// Returns the high byte of the lowest character code in the first subtable with this pair,
        /// found by copying the keys into an int array and sorting it. Example: keys 0xF020 to
        /// 0xF0FF give 0xF0. An empty lookup or no matching subtable gives 0.
        /// </summary>
        internal int HighByte(int pPlatformID, int pPlatformSpecificID)
        {
            for (int index = 0; index < this.m_oEncodingTables.Length; ++index)
            {
                if ((int)this.m_oEncodingTables[index].PlatformID == pPlatformID && (int)this.m_oEncodingTables[index].PlatformSpecificID == pPlatformSpecificID)
                {
                    Array instance = Array.CreateInstance(typeof(int), this.m_oEncodingTables[index].Lookup.Count);
                    this.m_oEncodingTables[index].Lookup.Keys.CopyTo(instance, 0);
                    Array.Sort(instance);
                    int lowestCode = instance.Length > 0 ? (int)instance.GetValue(0) : 0;
                    return lowestCode >> 8;
                }
            }
            return 0;
        }

        // the glyph index of a character in the font's Unicode cmap (Windows, Unicode BMP)
        internal int GetIndexFromUnicode(char pChar)
        {
            return this.GetIndex((int)pChar, 3, 1);
        }

        // the reverse: the character that the Unicode cmap maps to a glyph index ('\0' if none)
        internal char GetUnicodeFromIndex(int pIndex)
        {
            // Scans every (3,1) subtable for an entry whose glyph is pIndex. Hashtable enumeration
            // order is not defined, so when several codes share a glyph, any one of them may come
            // back.
            for (int index = 0; index < this.m_oEncodingTables.Length; ++index)
            {
                if ((int)this.m_oEncodingTables[index].PlatformID == 3 && (int)this.m_oEncodingTables[index].PlatformSpecificID == 1)
                {
                    foreach (DictionaryEntry entry in this.m_oEncodingTables[index].Lookup)
                    {
                        if (Convert.ToInt32(entry.Value) == pIndex)
                            return (char)Convert.ToInt32(entry.Key);
                    }
                }
            }
            return '\0';
        }

        /// <summary>
        /// Directory layout: a skipped version field, a subtable count, then one 8-byte record per
        /// subtable. Each record holds platform ID, platform-specific ID and a 32-bit offset
        /// measured from the start of the cmap table.
        /// </summary>
        private void ReadTable()
        {
            this.m_oTTStream.Position = (long)this.m_oTde.Offset;
            this.m_oTTStream.ReadUShort();
            ushort tableCount = this.m_oTTStream.ReadUShort();
            this.m_oEncodingTables = new TTCmap.EncodingTable[(int)tableCount];
            for (int index = 0; index < (int)tableCount; ++index)
            {
                ushort pPlatformID = this.m_oTTStream.ReadUShort();
                ushort pPlatformSpecificID = this.m_oTTStream.ReadUShort();
                uint pOffset = this.m_oTTStream.ReadULong();
                this.m_oEncodingTables[index] = new TTCmap.EncodingTable(this.m_oTTStream, pPlatformID, pPlatformSpecificID, pOffset);
            }
            // Parsing happens in a second pass because each parse moves the shared stream. Seeking
            // to table offset plus subtable offset before each parse keeps the first pass's
            // directory reading intact.
            for (int index = 0; index < (int)tableCount; ++index)
            {
                this.m_oTTStream.Position = (long)(this.m_oTde.Offset + this.m_oEncodingTables[index].Offset);
                this.m_oEncodingTables[index].Parse();
            }
        }

        /// <summary>
        /// Writes a cmap header of version 0 and count 1, then, for each subtable matching the
        /// pair, an 8-byte record followed by that subtable's bytes copied from the source. pLength
        /// counts the bytes written so far, so the offset written into the first record is 12,
        /// placing the subtable right after the header and record. Example: a 500-byte subtable
        /// leaves pLength at 512.
        /// </summary>
        public void Reduce(TTWriteStream pWriteStream, int pPlatformID, int pPlatformSpecificID, out uint pLength)
        {
            pLength = 0U;
            pWriteStream.WriteUShort((ushort)0);
            pWriteStream.WriteUShort((ushort)1);
            pLength = pLength + 4U;
            foreach (TTCmap.EncodingTable encodingTable in this.m_oEncodingTables)
            {
                if ((int)encodingTable.PlatformID == pPlatformID && (int)encodingTable.PlatformSpecificID == pPlatformSpecificID)
                {
                    pWriteStream.WriteUShort((ushort)pPlatformID);
                    pWriteStream.WriteUShort((ushort)pPlatformSpecificID);
                    pLength = pLength + 8U;
                    pWriteStream.WriteULong(pLength);
                    // Length is the byte count that Parse consumed, so exactly the bytes Parse
                    // read are copied.
                    uint length = encodingTable.Length;
                    pLength = pLength + length;
                    this.m_oTTStream.Position = (long)(this.m_oTde.Offset + encodingTable.Offset);
                    // Copies in chunks of at most 256 bytes until the recorded length is used up.
                    byte[] buffer = new byte[256];
                    while (length > 0U)
                    {
                        int bytesRead = this.m_oTTStream.Read(buffer, 0, (int)Math.Min((long)length, (long)buffer.Length));
                        length -= (uint)bytesRead;
                        if (bytesRead > 0)
                            pWriteStream.WriteBytes(buffer, bytesRead);
                    }
                }
            }
        }

        private struct RangeOffsetItem
        {
            public ushort Value;
            public long FilePosition;

            public RangeOffsetItem(ushort pValue, long pFilePosition)
            {
                this.Value = pValue;
                this.FilePosition = pFilePosition;
            }
        }

        /// <summary>
        /// One cmap subtable: its directory record, the number of bytes its parse consumed, and a
        /// Hashtable from int character code to int glyph index.
        /// </summary>
        internal class EncodingTable
        {
            /// <summary>
            /// Shared with the owning TTCmap; Parse reads from wherever the caller has positioned
            /// it.
            /// </summary>
            private TTReadStream m_oStream;
            private ushort m_nFormat;
            private ushort m_nPlatformID;
            private ushort m_nPlatformSpecificID;
            private uint m_nOffset;
            private uint m_nLength;
            private Hashtable m_oLookup;

            public EncodingTable(TTReadStream pTTStream, ushort pPlatformID, ushort pPlatformSpecificID, uint pOffset)
            {
                this.m_oStream = pTTStream;
                this.m_nPlatformID = pPlatformID;
                this.m_nPlatformSpecificID = pPlatformSpecificID;
                this.m_nOffset = pOffset;
                this.m_nLength = 0U;
            }

            public ushort Format
            {
                get
                {
                    return this.m_nFormat;
                }
            }

            public ushort PlatformID
            {
                get
                {
                    return this.m_nPlatformID;
                }
            }

            public ushort PlatformSpecificID
            {
                get
                {
                    return this.m_nPlatformSpecificID;
                }
            }

            public uint Offset
            {
                get
                {
                    return this.m_nOffset;
                }
            }

            public uint Length
            {
                get
                {
                    return this.m_nLength;
                }
            }

            public Hashtable Lookup
            {
                get
                {
                    return this.m_oLookup;
                }
            }

            /// <summary>
            /// Reads the subtable at the stream's current position, which the caller must set
            /// first. Formats 0, 4 and 6 fill the lookup; format 5 and any other format leave it
            /// empty. The finally block records the bytes consumed even when reading throws.
            /// </summary>
            public void Parse()
            {
                uint position = (uint)this.m_oStream.Position;
                try
                {
                    this.m_nFormat = this.m_oStream.ReadUShort();
                    this.m_oLookup = new Hashtable();
                    switch (this.m_nFormat)
                    {
                        // Format 0 skips length and language, then reads 256 one-byte glyph
                        // indices, one for each code from 0 to 255.
                        case 0:
                            {
                                this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                byte[] glyphIds = this.m_oStream.ReadBytes(256U);
                                for (int index = 0; index < glyphIds.Length; ++index)
                                    this.m_oLookup.Add((object)index, (object)(int)glyphIds[index]);
                                break;
                            }
                        // Format 4 header: subtable length, then language, doubled segment count
                        // and three search fields, all skipped.
                        case 4:
                            {
                                ushort subtableLength = this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                ushort segCountX2 = this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                int segCount = (int)segCountX2 / 2;
                                ushort[] endCodes = new ushort[segCount];
                                int endCodeIndex = 0;
                                while (endCodeIndex < segCount)
                                {
                                    endCodes[endCodeIndex] = this.m_oStream.ReadUShort();
                                    ++endCodeIndex;
                                }
                                // Reserved padding between the end code and start code arrays.
                                this.m_oStream.ReadUShort();
                                ushort[] startCodes = new ushort[segCount];
                                int startCodeIndex = 0;
                                while (startCodeIndex < segCount)
                                {
                                    startCodes[startCodeIndex] = this.m_oStream.ReadUShort();
                                    ++startCodeIndex;
                                }
                                ushort[] idDeltas = new ushort[segCount];
                                int deltaIndex = 0;
                                while (deltaIndex < segCount)
                                {
                                    idDeltas[deltaIndex] = this.m_oStream.ReadUShort();
                                    ++deltaIndex;
                                }
                                ushort[] idRangeOffsets = new ushort[segCount];
                                int rangeOffsetIndex = 0;
                                while (rangeOffsetIndex < segCount)
                                {
                                    idRangeOffsets[rangeOffsetIndex] = this.m_oStream.ReadUShort();
                                    ++rangeOffsetIndex;
                                }
                                // The glyph index array fills the rest of the subtable. Its size
                                // is the length in 16-bit words, minus 8 header and padding words,
                                // minus four arrays of segCount words. Example: length 40 with
                                // segCount 2 gives 20 - 8 - 8 = 4 entries.
                                int[] glyphIds = new int[(int)subtableLength / 2 - 8 - segCount * 4];
                                int glyphIdIndex = 0;
                                while (glyphIdIndex < glyphIds.Length)
                                {
                                    glyphIds[glyphIdIndex] = (int)this.m_oStream.ReadUShort();
                                    ++glyphIdIndex;
                                }
                                for (int segIndex = 0; segIndex < segCount; ++segIndex)
                                {
                                    for (int charCode = (int)startCodes[segIndex]; charCode <= (int)endCodes[segIndex]; ++charCode)
                                    {
                                        // Code 0xFFFF is never entered; the segment loop stops at
                                        // it.
                                        if (charCode == (int)ushort.MaxValue)
                                            break;
                                        int glyphId;
                                        if ((int)idRangeOffsets[segIndex] == 0)
                                        {
                                            // With a zero range offset, the glyph is code plus
                                            // delta modulo 65536. Example: code 0x41 with delta
                                            // 0xFFE3 gives 0x24.
                                            glyphId = charCode + (int)idDeltas[segIndex] & (int)ushort.MaxValue;
                                        }
                                        else
                                        {
                                            // idRangeOffset is a byte distance measured from this
                                            // segment's own idRangeOffset entry. That entry sits
                                            // segCount - segIndex words before the glyph array
                                            // begins, hence this index. Example: segCount 2,
                                            // segIndex 1 and offset 4 give 1 + 2 - 2 = 1, plus the
                                            // code minus the start code.
                                            int rangeGlyphIndex = segIndex + (int)idRangeOffsets[segIndex] / 2 - segCount + charCode - (int)startCodes[segIndex];
                                            // An index outside the glyph array leaves the code
                                            // unmapped.
                                            if (rangeGlyphIndex < 0 || rangeGlyphIndex >= glyphIds.Length)
                                                continue;
                                            // A zero entry stays glyph 0; any other entry gets the
                                            // delta added modulo 65536.
                                            glyphId = glyphIds[rangeGlyphIndex] == 0 ? 0 : glyphIds[rangeGlyphIndex] + (int)idDeltas[segIndex] & (int)ushort.MaxValue;
                                        }
                                        int codeMask = (int)ushort.MaxValue;
                                        // For the (3,0) encoding, only the low byte of the code
                                        // becomes the key, so 0xF041 is stored as 0x41. The
                                        // indexer lets a later segment overwrite an earlier key
                                        // instead of throwing as Add would.
                                        if ((int)this.m_nPlatformID == 3 && (int)this.m_nPlatformSpecificID == 0)
                                            codeMask = (int)byte.MaxValue;
                                        this.m_oLookup[(object)(charCode & codeMask)] = (object)glyphId;
                                    }
                                }
                                break;
                            }
                        case 5:
                            break;
                        // Format 6 skips length and language, then reads a first code and a count,
                        // followed by one glyph for each consecutive code from the first code
                        // onward.
                        case 6:
                            {
                                this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                ushort pStartCharIndex = this.m_oStream.ReadUShort();
                                ushort entryCount = this.m_oStream.ReadUShort();
                                for (int entryIndex = 0; entryIndex < (int)entryCount; ++entryIndex)
                                {
                                    ushort glyphId = this.m_oStream.ReadUShort();
                                    this.m_oLookup.Add((object)(entryIndex + (int)pStartCharIndex), (object)(int)glyphId);
                                }
                                break;
                            }
                    }
                }
                finally
                {
                    // Example: a format 0 subtable consumes 2 + 4 + 256 = 262 bytes.
                    this.m_nLength = (uint)((long)this.m_oStream.Position - (long)position);
                }
            }
        }
    }
}
