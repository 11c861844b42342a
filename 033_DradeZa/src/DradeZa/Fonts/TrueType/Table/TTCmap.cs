using System;
using System.Collections;

namespace Mirilix.Fonts.TrueType.Table
{
    internal class TTCmap : ATTTable
    {
        private TTCmap.EncodingTable[] m_oEncodingTables;

        internal TTCmap(TTReadStream pReadStream, TTFont.TDE pTde)
          : base(pReadStream, pTde)
        {
            this.m_oEncodingTables = (TTCmap.EncodingTable[])null;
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

        internal bool FindEncoding(int pPlatformID, int pPlatformSpecificID, out int pFoundPlatformID, out int pFoundPlatformSpecificID)
        {
            pFoundPlatformID = -1;
            pFoundPlatformSpecificID = -1;
            int num1 = -1;
            int num2 = -1;
            if (pPlatformID == 3 && pPlatformSpecificID == 1)
            {
                num1 = 3;
                num2 = 0;
            }
            else if (pPlatformID == 3 && pPlatformSpecificID == 0)
            {
                num1 = 1;
                num2 = 0;
            }
            else if (pPlatformID == 1 && pPlatformSpecificID == 0)
            {
                num1 = 0;
                num2 = 0;
            }
            else
                return false;
            if (this.HasEncoding(num1, num2))
            {
                pFoundPlatformID = num1;
                pFoundPlatformSpecificID = num2;
                return true;
            }
            else
            {
                return this.FindEncoding(num1, num2, out pFoundPlatformID, out pFoundPlatformSpecificID);
            }
        }

        internal int GetIndex(int pCharCode, int pPlatformID, int pPlatformSpecificID)
        {
            for (int index = 0; index < this.m_oEncodingTables.Length; ++index)
            {
                if ((int)this.m_oEncodingTables[index].PlatformID == pPlatformID && (int)this.m_oEncodingTables[index].PlatformSpecificID == pPlatformSpecificID && this.m_oEncodingTables[index].Lookup.ContainsKey((object)pCharCode))
                    return (int)this.m_oEncodingTables[index].Lookup[(object)pCharCode];
            }
            return 0;
        }

        internal bool HasEncoding(int pPlatformID, int pPlatformSpecificID)
        {
            for (int index = 0; index < this.m_oEncodingTables.Length; ++index)
            {
                if ((int)this.m_oEncodingTables[index].PlatformID == pPlatformID && (int)this.m_oEncodingTables[index].PlatformSpecificID == pPlatformSpecificID)
                    return this.m_oEncodingTables[index].Lookup.Count > 0;
            }
            return false;
        }

        internal int HighByte(int pPlatformID, int pPlatformSpecificID)
        {
            for (int index = 0; index < this.m_oEncodingTables.Length; ++index)
            {
                if ((int)this.m_oEncodingTables[index].PlatformID == pPlatformID && (int)this.m_oEncodingTables[index].PlatformSpecificID == pPlatformSpecificID)
                {
                    Array instance = Array.CreateInstance(typeof(int), this.m_oEncodingTables[index].Lookup.Count);
                    this.m_oEncodingTables[index].Lookup.Keys.CopyTo(instance, 0);
                    Array.Sort(instance);
                    int num = instance.Length > 0 ? (int)instance.GetValue(0) : 0;
                    return num >> 8;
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

        private void ReadTable()
        {
            this.m_oTTStream.Position = (long)this.m_oTde.Offset;
            this.m_oTTStream.ReadUShort();
            ushort num1 = this.m_oTTStream.ReadUShort();
            this.m_oEncodingTables = new TTCmap.EncodingTable[(int)num1];
            for (int index = 0; index < (int)num1; ++index)
            {
                ushort num2 = this.m_oTTStream.ReadUShort();
                ushort pPlatformSpecificID = this.m_oTTStream.ReadUShort();
                uint pOffset = this.m_oTTStream.ReadULong();
                this.m_oEncodingTables[index] = new TTCmap.EncodingTable(this.m_oTTStream, num2, pPlatformSpecificID, pOffset);
            }
            for (int index = 0; index < (int)num1; ++index)
            {
                this.m_oTTStream.Position = (long)(this.m_oTde.Offset + this.m_oEncodingTables[index].Offset);
                this.m_oEncodingTables[index].Parse();
            }
        }

        public void Reduce(TTWriteStream pWriteStream, int pPlatformID, int pPlatformSpecificID, out uint pLength)
        {
            pLength = 0U;
            pWriteStream.WriteUShort((ushort)0);
            pWriteStream.WriteUShort((ushort)1);
            uint num1 = pLength + 4U;
            pLength = num1;
            foreach (TTCmap.EncodingTable encodingTable in this.m_oEncodingTables)
            {
                if ((int)encodingTable.PlatformID == pPlatformID && (int)encodingTable.PlatformSpecificID == pPlatformSpecificID)
                {
                    pWriteStream.WriteUShort((ushort)pPlatformID);
                    pWriteStream.WriteUShort((ushort)pPlatformSpecificID);
                    uint num2 = pLength + 8U;
                    pLength = num2;
                    pWriteStream.WriteULong(pLength);
                    uint length = encodingTable.Length;
                    uint num3 = pLength + length;
                    pLength = num3;
                    this.m_oTTStream.Position = (long)(this.m_oTde.Offset + encodingTable.Offset);
                    byte[] numArray = new byte[256];
                    while (length > 0U)
                    {
                        int pLength1 = this.m_oTTStream.Read(numArray, 0, (int)Math.Min((long)length, (long)numArray.Length));
                        length -= (uint)pLength1;
                        if (pLength1 > 0)
                            pWriteStream.WriteBytes(numArray, pLength1);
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

        internal class EncodingTable
        {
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

            public void Parse()
            {
                uint position = (uint)this.m_oStream.Position;
                try
                {
                    this.m_nFormat = this.m_oStream.ReadUShort();
                    this.m_oLookup = new Hashtable();
                    switch (this.m_nFormat)
                    {
                        case 0:
                            {
                                this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                byte[] numArray = this.m_oStream.ReadBytes(256U);
                                for (int index = 0; index < numArray.Length; ++index)
                                    this.m_oLookup.Add((object)index, (object)(int)numArray[index]);
                                break;
                            }
                        case 4:
                            {
                                ushort num1 = this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                ushort num2 = this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                int num3 = (int)num2 / 2;
                                ushort[] numArray1 = new ushort[num3];
                                int index2 = 0;
                                while (index2 < num3)
                                {
                                    numArray1[index2] = this.m_oStream.ReadUShort();
                                    ++index2;
                                }
                                this.m_oStream.ReadUShort();
                                ushort[] numArray2 = new ushort[num3];
                                int index3 = 0;
                                while (index3 < num3)
                                {
                                    numArray2[index3] = this.m_oStream.ReadUShort();
                                    ++index3;
                                }
                                ushort[] numArray3 = new ushort[num3];
                                int index4 = 0;
                                while (index4 < num3)
                                {
                                    numArray3[index4] = this.m_oStream.ReadUShort();
                                    ++index4;
                                }
                                ushort[] numArray4 = new ushort[num3];
                                int index5 = 0;
                                while (index5 < num3)
                                {
                                    numArray4[index5] = this.m_oStream.ReadUShort();
                                    ++index5;
                                }
                                int[] numArray5 = new int[(int)num1 / 2 - 8 - num3 * 4];
                                int index6 = 0;
                                while (index6 < numArray5.Length)
                                {
                                    numArray5[index6] = (int)this.m_oStream.ReadUShort();
                                    ++index6;
                                }
                                for (int index7 = 0; index7 < num3; ++index7)
                                {
                                    for (int index8 = (int)numArray2[index7]; index8 <= (int)numArray1[index7]; ++index8)
                                    {
                                        if (index8 == (int)ushort.MaxValue)
                                            break;
                                        int num4;
                                        if ((int)numArray4[index7] == 0)
                                        {
                                            num4 = index8 + (int)numArray3[index7] & (int)ushort.MaxValue;
                                        }
                                        else
                                        {
                                            int index9 = index7 + (int)numArray4[index7] / 2 - num3 + index8 - (int)numArray2[index7];
                                            if (index9 < 0 || index9 >= numArray5.Length)
                                                continue;
                                            num4 = numArray5[index9] == 0 ? 0 : numArray5[index9] + (int)numArray3[index7] & (int)ushort.MaxValue;
                                        }
                                        int codeMask = (int)ushort.MaxValue;
                                        if ((int)this.m_nPlatformID == 3 && (int)this.m_nPlatformSpecificID == 0)
                                            codeMask = (int)byte.MaxValue;
                                        this.m_oLookup[(object)(index8 & codeMask)] = (object)num4;
                                    }
                                }
                                break;
                            }
                        case 5:
                            break;
                        case 6:
                            {
                                this.m_oStream.ReadUShort();
                                this.m_oStream.ReadUShort();
                                ushort pStartCharIndex = this.m_oStream.ReadUShort();
                                ushort num5 = this.m_oStream.ReadUShort();
                                for (int index7 = 0; index7 < (int)num5; ++index7)
                                {
                                    ushort num4 = this.m_oStream.ReadUShort();
                                    this.m_oLookup.Add((object)(index7 + (int)pStartCharIndex), (object)(int)num4);
                                }
                                break;
                            }
                    }
                }
                finally
                {
                    this.m_nLength = (uint)((long)this.m_oStream.Position - (long)position);
                }
            }
        }
    }
}
