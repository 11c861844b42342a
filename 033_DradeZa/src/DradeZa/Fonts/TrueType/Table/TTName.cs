// TrueType 'name' table reader: 033's TTFont (compiled in the core) reads the family, subfamily, unique, full and
// PostScript names from it and rewrites it when it saves a font subset. Layout as in the TrueType/OpenType
// specification ('name', format 0 records).
using System.Collections.Generic;
using System.Text;

namespace Mirilix.Fonts.TrueType.Table
{
    internal class TTName : ATTTable
    {
        internal class NameRecord
        {
            public ushort PlatformID;
            public ushort EncodingID;
            public ushort LanguageID;
            public ushort NameID;
            public byte[] Data;
        }

        private List<NameRecord> m_oRecords;

        internal TTName(TTReadStream pReadStream, TTFont.TDE pTde)
          : base(pReadStream, pTde)
        {
            this.ReadTable();
        }

        internal List<NameRecord> Records { get { return m_oRecords; } }

        // the English (or language-neutral) string of a name ID: Windows US English first, then Macintosh Roman
        // English, then Unicode platform, then any Windows language; null if the font has no such name
        public string LookupEnglishString(int pNameID)
        {
            NameRecord lRecord = Find(pNameID, 3, 0x0409) ?? Find(pNameID, 1, 0) ?? Find(pNameID, 0, -1) ?? Find(pNameID, 3, -1);
            if (lRecord == null)
                return null;
            return Decode(lRecord);
        }

        // writes a name table holding only the records of the platform / encoding the font is read with (as
        // TTCmap.Reduce does for the cmap); all records are kept if none belongs to it
        public void RemakeTable(TTWriteStream pWriteStream, int pPlatformID, int pPlatformSpecificID, out uint pLength)
        {
            List<NameRecord> lKeep = m_oRecords.FindAll(r => r.PlatformID == pPlatformID && r.EncodingID == pPlatformSpecificID);
            if (lKeep.Count == 0)
                lKeep = m_oRecords;

            ushort lStringOffset = (ushort)(6 + 12 * lKeep.Count);
            pWriteStream.WriteUShort(0);
            pWriteStream.WriteUShort((ushort)lKeep.Count);
            pWriteStream.WriteUShort(lStringOffset);
            uint lOffset = 0;
            foreach (NameRecord lRecord in lKeep)
            {
                pWriteStream.WriteUShort(lRecord.PlatformID);
                pWriteStream.WriteUShort(lRecord.EncodingID);
                pWriteStream.WriteUShort(lRecord.LanguageID);
                pWriteStream.WriteUShort(lRecord.NameID);
                pWriteStream.WriteUShort((ushort)lRecord.Data.Length);
                pWriteStream.WriteUShort((ushort)lOffset);
                lOffset += (uint)lRecord.Data.Length;
            }
            foreach (NameRecord lRecord in lKeep)
                pWriteStream.WriteBytes(lRecord.Data, lRecord.Data.Length);
            pLength = lStringOffset + lOffset;
        }

        private NameRecord Find(int pNameID, int pPlatformID, int pLanguageID)
        {
            foreach (NameRecord lRecord in m_oRecords)
            {
                if (lRecord.NameID == pNameID && lRecord.PlatformID == pPlatformID && (pLanguageID < 0 || lRecord.LanguageID == pLanguageID) && lRecord.Data.Length > 0)
                    return lRecord;
            }
            return null;
        }

        private static string Decode(NameRecord pRecord)
        {
            // Windows and Unicode platform strings are UTF-16 big-endian; Macintosh strings one byte a character
            if (pRecord.PlatformID == 3 || pRecord.PlatformID == 0)
                return Encoding.BigEndianUnicode.GetString(pRecord.Data);
            StringBuilder lBuilder = new StringBuilder(pRecord.Data.Length);
            foreach (byte b in pRecord.Data)
                lBuilder.Append((char)b);
            return lBuilder.ToString();
        }

        private void ReadTable()
        {
            long lStart = (long)m_oTde.Offset;
            m_oTTStream.Position = lStart;
            m_oTTStream.ReadUShort();   // format
            int lCount = m_oTTStream.ReadUShort();
            int lStringOffset = m_oTTStream.ReadUShort();
            m_oRecords = new List<NameRecord>(lCount);
            int[] lLengths = new int[lCount];
            int[] lOffsets = new int[lCount];
            for (int i = 0; i < lCount; i++)
            {
                NameRecord lRecord = new NameRecord();
                lRecord.PlatformID = m_oTTStream.ReadUShort();
                lRecord.EncodingID = m_oTTStream.ReadUShort();
                lRecord.LanguageID = m_oTTStream.ReadUShort();
                lRecord.NameID = m_oTTStream.ReadUShort();
                lLengths[i] = m_oTTStream.ReadUShort();
                lOffsets[i] = m_oTTStream.ReadUShort();
                m_oRecords.Add(lRecord);
            }
            for (int i = 0; i < lCount; i++)
            {
                m_oTTStream.Position = lStart + lStringOffset + lOffsets[i];
                m_oRecords[i].Data = new byte[lLengths[i]];
                if (lLengths[i] > 0)
                    m_oTTStream.Read(m_oRecords[i].Data, 0, lLengths[i]);
            }
        }
    }
}
