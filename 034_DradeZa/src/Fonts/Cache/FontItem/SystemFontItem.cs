// SystemFontItem is the font cache's record of one face of an installed font file
// (SystemFontItemCollection holds the faces of one collection file). It is filled through
// IFontMatchItem by the font readers, saved to and read back from the cache's XML as a "Record"
// element, and loads its font from the file on first use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Fonts;

namespace DradeZa.Fonts.Cache.FontItem
{
    public class SystemFontItem : AFontItem, IFontMatchItem
    {
        #region Class members
        protected string m_sFileName;
        protected DateTime m_oTimeStamp;
        private int m_iCollectionIndex;
        private bool m_bCorrupt;
        private UnicodeCoverage m_oCoverage;
        private readonly Dictionary<FontLanguageEnu, string> m_oFamilyNames = new Dictionary<FontLanguageEnu, string>();
        #endregion

        #region Constructors
        public SystemFontItem(string pFileName, DateTime pTimeStamp)
        {
            m_sFileName = pFileName;
            m_oTimeStamp = pTimeStamp;
        }

        internal SystemFontItem(XElement pXElement)
        {
            Parse(pXElement);
            BuildKeywords();
        }
        #endregion

        #region Properties
        public string FileName { get { return m_sFileName; } }

        /// <summary>
        /// Set by the font cache while it syncs with the font folder: the file is still there.
        /// </summary>
        internal bool Found { get; set; }
        public DateTime TimeStamp { get { return m_oTimeStamp; } }
        public bool Corrupt { get { return m_bCorrupt; } set { m_bCorrupt = value; } }
        public int CollectionIndex { get { return m_iCollectionIndex; } set { m_iCollectionIndex = value; } }
        public UnicodeCoverage Coverage { get { return m_oCoverage; } set { m_oCoverage = value; } }

        public void SetFamilyName(FontLanguageEnu pLang, string pRawString)
        {
            m_oFamilyNames[pLang] = pRawString;
        }

        /// <summary>
        /// The family name stored for a language, else null.
        /// </summary>
        public string GetFamilyName(FontLanguageEnu pLang)
        {
            string sName;
            return m_oFamilyNames.TryGetValue(pLang, out sName) ? sName : null;
        }

        /// <summary>
        /// Records, for each CJK language, how many code points of its main Unicode blocks the
        /// face covers.
        /// </summary>
        public void AnalyzeCJKCoverage()
        {
            if (m_oCoverage == null)
                return;
            AddBlockCoverage(FontLanguageEnu.Japanese, 0x3040, 0x30FF);
            AddBlockCoverage(FontLanguageEnu.Korean, 0xAC00, 0xD7A3);
            AddBlockCoverage(FontLanguageEnu.ChineseSimplified, 0x4E00, 0x9FA5);
            AddBlockCoverage(FontLanguageEnu.ChineseTraditional, 0x4E00, 0x9FA5);
        }

        private void AddBlockCoverage(FontLanguageEnu pLang, int pFirst, int pLast)
        {
            int iCovered = 0;
            for (int i = pFirst; i <= pLast; i++)
            {
                if (m_oCoverage.IsCovered(i))
                    iCovered++;
            }
            m_oCoverage.AddCMapCoverage(pLang, iCovered, pLast - pFirst + 1);
        }
        #endregion

        #region The font
        /// <summary>
        /// The face as a TrueType font (null when it did not load as one).
        /// </summary>
        internal Mirilix.Fonts.TrueType.TTFont TTFont
        {
            get { return Font as Mirilix.Fonts.TrueType.TTFont; }
        }

        /// <summary>
        /// Reads the TrueType/OpenType face from the font file.
        /// </summary>
        protected internal override AFont LoadAFont()
        {
            if (m_bCorrupt || string.IsNullOrEmpty(m_sFileName) || !File.Exists(m_sFileName))
                return null;
            try
            {
                using (FileStream oStream = new FileStream(m_sFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    MemoryStream oMemory = new MemoryStream();
                    oStream.CopyTo(oMemory);
                    oMemory.Position = 0;
                    return Mirilix.Fonts.TrueType.TTFont.FromStream(new FontServiceProvider(), oMemory);
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                m_bCorrupt = true;
                return null;
            }
        }
        #endregion

        #region XML
        /// <summary>
        /// Reads a "Record" element written by WriteXml.
        /// </summary>
        protected virtual void Parse(XElement pXElement)
        {
            m_sFileName = (string)pXElement.Attribute("FileName");
            string sTimeStamp = (string)pXElement.Attribute("TimeStamp");
            if (sTimeStamp != null)
                m_oTimeStamp = DateTime.Parse(sTimeStamp, PDFUtil.ENGLISH_CULTURE_INFO);
            m_iCollectionIndex = ReadInt(pXElement, "CollectionIndex");
            m_bCorrupt = ReadBool(pXElement, "Corrupt");

            m_sPostscriptName = (string)pXElement.Attribute("PostscriptName");
            m_sAlternateName = (string)pXElement.Attribute("AlternateName");
            m_sFamilyName = (string)pXElement.Attribute("FamilyName");
            m_sSubFamilyName = (string)pXElement.Attribute("SubFamilyName");

            m_bBold = ReadBool(pXElement, "Bold");
            m_bItalic = ReadBool(pXElement, "Italic");
            m_bForceBold = ReadBool(pXElement, "ForceBold");
            m_bForceItalic = ReadBool(pXElement, "ForceItalic");
            m_bSymbol = ReadBool(pXElement, "Symbol");
            m_bLatin = pXElement.Attribute("Latin") == null || ReadBool(pXElement, "Latin");
            m_iStemV = ReadInt(pXElement, "StemV");
            SerifFamilyEnu eSerif;
            if (Enum.TryParse((string)pXElement.Attribute("SerifFamily"), out eSerif))
                m_eSerifFamily = eSerif;

            m_fAverageWidth = ReadFloat(pXElement, "AverageWidth");
            m_fBBoxLowerLeftX = ReadFloat(pXElement, "BBoxLowerLeftX");
            m_fBBoxLowerLeftY = ReadFloat(pXElement, "BBoxLowerLeftY");
            m_fBBoxUpperRightX = ReadFloat(pXElement, "BBoxUpperRightX");
            m_fBBoxUpperRightY = ReadFloat(pXElement, "BBoxUpperRightY");
            m_fAscent = ReadFloat(pXElement, "Ascent");
            m_fDescent = ReadFloat(pXElement, "Descent");

            foreach (XElement oName in pXElement.Elements("FamilyName"))
            {
                FontLanguageEnu eLang;
                if (Enum.TryParse((string)oName.Attribute("Lang"), out eLang))
                    m_oFamilyNames[eLang] = oName.Value;
            }

            XElement oCoverage = pXElement.Element("Coverage");
            if (oCoverage != null)
            {
                var oCMaps = new Dictionary<FontLanguageEnu, int[]>();
                foreach (XElement oCMap in oCoverage.Elements("CMap"))
                {
                    FontLanguageEnu eLang;
                    if (Enum.TryParse((string)oCMap.Attribute("Lang"), out eLang))
                        oCMaps[eLang] = ReadInts(oCMap.Value);
                }
                m_oCoverage = new UnicodeCoverage(ReadInts((string)oCoverage.Attribute("Ranges")),
                    ReadInts((string)oCoverage.Attribute("Includes")), ReadInts((string)oCoverage.Attribute("Excludes")),
                    ReadInts((string)oCoverage.Attribute("Blocks")), oCMaps);
            }
        }

        /// <summary>
        /// Writes this face as a "Record" element.
        /// </summary>
        internal virtual void WriteXml(XmlWriter pXmlWriter)
        {
            pXmlWriter.WriteStartElement("Record");
            pXmlWriter.WriteAttributeString("FileName", m_sFileName ?? "");
            pXmlWriter.WriteAttributeString("TimeStamp", m_oTimeStamp.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
            pXmlWriter.WriteAttributeString("CollectionIndex", m_iCollectionIndex.ToString(CultureInfo.InvariantCulture));
            pXmlWriter.WriteAttributeString("Corrupt", m_bCorrupt.ToString());
            pXmlWriter.WriteAttributeString("PostscriptName", m_sPostscriptName ?? "");
            pXmlWriter.WriteAttributeString("AlternateName", m_sAlternateName ?? "");
            pXmlWriter.WriteAttributeString("FamilyName", m_sFamilyName ?? "");
            pXmlWriter.WriteAttributeString("SubFamilyName", m_sSubFamilyName ?? "");
            pXmlWriter.WriteAttributeString("Bold", m_bBold.ToString());
            pXmlWriter.WriteAttributeString("Italic", m_bItalic.ToString());
            pXmlWriter.WriteAttributeString("ForceBold", m_bForceBold.ToString());
            pXmlWriter.WriteAttributeString("ForceItalic", m_bForceItalic.ToString());
            pXmlWriter.WriteAttributeString("Symbol", m_bSymbol.ToString());
            pXmlWriter.WriteAttributeString("Latin", m_bLatin.ToString());
            pXmlWriter.WriteAttributeString("StemV", m_iStemV.ToString(CultureInfo.InvariantCulture));
            pXmlWriter.WriteAttributeString("SerifFamily", m_eSerifFamily.ToString());
            pXmlWriter.WriteAttributeString("AverageWidth", m_fAverageWidth.ToString("R", CultureInfo.InvariantCulture));
            pXmlWriter.WriteAttributeString("BBoxLowerLeftX", m_fBBoxLowerLeftX.ToString("R", CultureInfo.InvariantCulture));
            pXmlWriter.WriteAttributeString("BBoxLowerLeftY", m_fBBoxLowerLeftY.ToString("R", CultureInfo.InvariantCulture));
            pXmlWriter.WriteAttributeString("BBoxUpperRightX", m_fBBoxUpperRightX.ToString("R", CultureInfo.InvariantCulture));
            pXmlWriter.WriteAttributeString("BBoxUpperRightY", m_fBBoxUpperRightY.ToString("R", CultureInfo.InvariantCulture));
            pXmlWriter.WriteAttributeString("Ascent", m_fAscent.ToString("R", CultureInfo.InvariantCulture));
            pXmlWriter.WriteAttributeString("Descent", m_fDescent.ToString("R", CultureInfo.InvariantCulture));

            foreach (KeyValuePair<FontLanguageEnu, string> oName in m_oFamilyNames)
            {
                pXmlWriter.WriteStartElement("FamilyName");
                pXmlWriter.WriteAttributeString("Lang", oName.Key.ToString());
                pXmlWriter.WriteString(oName.Value ?? "");
                pXmlWriter.WriteEndElement();
            }

            if (m_oCoverage != null)
            {
                pXmlWriter.WriteStartElement("Coverage");
                pXmlWriter.WriteAttributeString("Ranges", WriteInts(m_oCoverage.ExportCodeRanges));
                pXmlWriter.WriteAttributeString("Includes", WriteInts(m_oCoverage.ExportSingleIncludes));
                pXmlWriter.WriteAttributeString("Excludes", WriteInts(m_oCoverage.ExportSingleExcludes));
                pXmlWriter.WriteAttributeString("Blocks", WriteInts(m_oCoverage.UnicodeRangesCoverage));
                if (m_oCoverage.CMapCoverages != null)
                {
                    foreach (KeyValuePair<FontLanguageEnu, int[]> oCMap in m_oCoverage.CMapCoverages)
                    {
                        pXmlWriter.WriteStartElement("CMap");
                        pXmlWriter.WriteAttributeString("Lang", oCMap.Key.ToString());
                        pXmlWriter.WriteString(WriteInts(oCMap.Value));
                        pXmlWriter.WriteEndElement();
                    }
                }
                pXmlWriter.WriteEndElement();
            }
            pXmlWriter.WriteEndElement();
        }

        private static bool ReadBool(XElement pXElement, string pName)
        {
            bool bValue;
            return bool.TryParse((string)pXElement.Attribute(pName), out bValue) && bValue;
        }

        private static int ReadInt(XElement pXElement, string pName)
        {
            int iValue;
            return int.TryParse((string)pXElement.Attribute(pName), NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue) ? iValue : 0;
        }

        private static float ReadFloat(XElement pXElement, string pName)
        {
            float fValue;
            return float.TryParse((string)pXElement.Attribute(pName), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) ? fValue : 0f;
        }

        private static int[] ReadInts(string pText)
        {
            if (string.IsNullOrEmpty(pText))
                return new int[0];
            return pText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        private static string WriteInts(int[] pValues)
        {
            return pValues == null ? "" : string.Join(" ", pValues.Select(i => i.ToString(CultureInfo.InvariantCulture)));
        }
        #endregion
    }
}
