// TrueType 'OS/2' table reader, written for the build: 033's TTFont (compiled in the core) reads the weight,
// width, fsType/fsSelection flags and the Unicode / code page range bits from it; no copy of this table stands in
// the tree. Layout as in the TrueType/OpenType specification ('OS/2'; the code page ranges exist from version 1).
namespace Mirilix.Fonts.TrueType.Table
{
    internal class TTOS_2 : ATTTable
    {
        private ushort m_usVersion;
        private short m_sXAvgCharWidth;
        private ushort m_usWeightClass;
        private ushort m_usWidthClass;
        private short m_sFsType;
        private uint m_ulUnicodeRange1;
        private uint m_ulUnicodeRange2;
        private uint m_ulUnicodeRange3;
        private uint m_ulUnicodeRange4;
        private ushort m_usFsSelection;
        private uint m_ulCodePageRange1;
        private uint m_ulCodePageRange2;

        internal TTOS_2(TTReadStream pReadStream, TTFont.TDE pTde)
          : base(pReadStream, pTde)
        {
            this.ReadTable();
        }

        public ushort Version { get { return m_usVersion; } }
        public short XAvgCharWidth { get { return m_sXAvgCharWidth; } }
        public ushort UsWeightClass { get { return m_usWeightClass; } }
        public ushort UsWidthClass { get { return m_usWidthClass; } }
        public short FsType { get { return m_sFsType; } }
        public uint UlUnicodeRange1 { get { return m_ulUnicodeRange1; } }
        public uint UlUnicodeRange2 { get { return m_ulUnicodeRange2; } }
        public uint UlUnicodeRange3 { get { return m_ulUnicodeRange3; } }
        public uint UlUnicodeRange4 { get { return m_ulUnicodeRange4; } }
        public ushort FsSelection { get { return m_usFsSelection; } }
        public uint UlCodePageRange1 { get { return m_ulCodePageRange1; } }
        public uint UlCodePageRange2 { get { return m_ulCodePageRange2; } }

        private void ReadTable()
        {
            m_oTTStream.Position = (long)m_oTde.Offset;
            m_usVersion = m_oTTStream.ReadUShort();
            m_sXAvgCharWidth = m_oTTStream.ReadShort();
            m_usWeightClass = m_oTTStream.ReadUShort();
            m_usWidthClass = m_oTTStream.ReadUShort();
            m_sFsType = m_oTTStream.ReadShort();
            // ySubscriptXSize .. yStrikeoutPosition (10 shorts), sFamilyClass, panose (10 bytes)
            for (int i = 0; i < 11; i++)
                m_oTTStream.ReadShort();
            m_oTTStream.ReadBytes(10);
            m_ulUnicodeRange1 = m_oTTStream.ReadULong();
            m_ulUnicodeRange2 = m_oTTStream.ReadULong();
            m_ulUnicodeRange3 = m_oTTStream.ReadULong();
            m_ulUnicodeRange4 = m_oTTStream.ReadULong();
            m_oTTStream.ReadBytes(4);   // achVendID
            m_usFsSelection = m_oTTStream.ReadUShort();
            // usFirstCharIndex, usLastCharIndex, sTypoAscender, sTypoDescender, sTypoLineGap, usWinAscent, usWinDescent
            for (int i = 0; i < 7; i++)
                m_oTTStream.ReadUShort();
            if (m_usVersion >= 1 && m_oTde.Length >= 86)
            {
                m_ulCodePageRange1 = m_oTTStream.ReadULong();
                m_ulCodePageRange2 = m_oTTStream.ReadULong();
            }
        }
    }
}
