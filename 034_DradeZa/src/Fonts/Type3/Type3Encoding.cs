/*
 * Builds the code-to-glyph-name table of a Type 3 font from its Encoding entry. That entry is
 * either an encoding name or a dictionary with an optional BaseEncoding and a Differences array. A
 * recognised base encoding fills all 256 codes from the Standard, WinAnsi, MacRoman or PDFDoc name
 * table; a dictionary without BaseEncoding starts from the Standard table. Differences then
 * overwrite single entries. The table and GlyphHash, a per-name glyph cache that Type3Font fills
 * as glyphs are requested, are read through the properties until Dispose drops both.
 */
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.PDFTypes;
using System;
using System.Collections.Generic;

namespace DradeZa.Fonts.Type3
{
    internal class Type3Encoding : AEncoding
    {
        private List<String> m_oEncodings;
        private Dictionary<String, IGlyph> m_oGlypHash;

        public Type3Encoding(Document pDoc, PDFFont pPDFFont)
            : base(pDoc, pPDFFont.Encoding)
        {
            m_oEncodings = new List<String>();
            m_oGlypHash = new Dictionary<String, IGlyph>();
            UpdateEncoding();
        }

        public List<String> Encodings
        {
            get { return m_oEncodings; }
        }

        public Dictionary<String, IGlyph> GlyphHash
        {
            get { return m_oGlypHash; }
        }

        public override void Dispose()
        {
            m_oEncodings = null;
            m_oGlypHash = null;
            return;
        }

        private void UpdateEncoding()
        {
            String enc;
            // An encoding name other than the four recognised ones, or an Encoding that is neither
            // a name nor a dictionary, leaves the table empty, so every code falls outside it
            // later.
            if (m_oPDFEncoding is PDFName)
            {
                enc = AEncoding.NormalizeEncoding((m_oPDFEncoding as PDFName).Value);

                if (enc == AEncoding.ENCODING_STANDARD)
                {
                    for (Int32 i = 0; i < 256; i++)
                    {
                        m_oEncodings.Add(CharCatalog.GetStdCharName((Byte)i));
                    }
                }
                else if (enc == AEncoding.ENCODING_WIN_ANSI)
                {
                    for (Int32 i = 0; i < 256; i++)
                    {
                        m_oEncodings.Add(CharCatalog.GetWinCharName((Byte)i));
                    }
                }
                else if (enc == AEncoding.ENCODING_MAC_ROMAN)
                {
                    for (Int32 i = 0; i < 256; i++)
                    {
                        m_oEncodings.Add(CharCatalog.GetMacCharName((Byte)i));
                    }
                }
                else if (enc == AEncoding.ENCODING_PDF_DOC)
                {
                    for (Int32 i = 0; i < 256; i++)
                    {
                        m_oEncodings.Add(CharCatalog.GetPdfCharName((Byte)i));
                    }
                }
            }
            else if (m_oPDFEncoding is PDFDictionary)
            {
                PDFDictionary encDict = (m_oPDFEncoding as PDFDictionary);
                // BaseEncoding is read as a direct name, while Differences is first resolved
                // through the cross-reference table.
                PDFName encBaseEncName = encDict["BaseEncoding"] as PDFName;
                PDFArray encDifferences = m_oDoc.GetXRefItem(encDict["Differences"]) as PDFArray;

                if (encBaseEncName == null)
                {
                    for (Int32 i = 0; i < 256; i++)
                    {
                        m_oEncodings.Add(CharCatalog.GetStdCharName((Byte)i));
                    }
                }
                else
                {
                    // A BaseEncoding name that is not recognised leaves the table empty, so the
                    // Differences below find no entry to overwrite.
                    enc = AEncoding.NormalizeEncoding(encBaseEncName.Value);

                    if (enc == AEncoding.ENCODING_STANDARD)
                    {
                        for (Int32 i = 0; i < 256; i++)
                        {
                            m_oEncodings.Add(CharCatalog.GetStdCharName((Byte)i));
                        }
                    }
                    else if (enc == AEncoding.ENCODING_WIN_ANSI)
                    {
                        for (Int32 i = 0; i < 256; i++)
                        {
                            m_oEncodings.Add(CharCatalog.GetWinCharName((Byte)i));
                        }
                    }
                    else if (enc == AEncoding.ENCODING_MAC_ROMAN)
                    {
                        for (Int32 i = 0; i < 256; i++)
                        {
                            m_oEncodings.Add(CharCatalog.GetMacCharName((Byte)i));
                        }
                    }
                    else if (enc == AEncoding.ENCODING_PDF_DOC)
                    {
                        for (Int32 i = 0; i < 256; i++)
                        {
                            m_oEncodings.Add(CharCatalog.GetPdfCharName((Byte)i));
                        }
                    }
                }

                if (encDifferences != null)
                {
                    // A number sets the current code, and each name after it is written at that
                    // code and moves it on by one. For [32 /space /a 65 /A], codes 32, 33 and 65
                    // get space, a and A. A code outside the table is skipped but still moves on.
                    Int32 cc = 0;
                    for (Int32 i = 0; i < encDifferences.Length; i++)
                    {
                        PDFObject o = encDifferences[i];
                        if (o is PDFNumber)
                        {
                            cc = (o as PDFNumber).ValueInt;
                        }
                        else if (o is PDFName)
                        {
                            if (cc >= 0 && cc < m_oEncodings.Count)
                            {
                                m_oEncodings[cc] = (o as PDFName).Value;
                            }
                            cc++;
                        }
                    }
                }
            }
        }
    }
}
