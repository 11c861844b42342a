// The CFF Top DICT INDEX (Adobe TN #5176) that 033's Type1CFF reads: each entry is parsed with
// CFFFontDictionary, and the offsets that dictionary holds (CharStrings, charset, Encoding,
// Private, FDArray, FDSelect) are read from the font stream and replaced by the data 024's
// Type1Font reads (CharStrings by glyph name, CharStringList by GID, Encoding as 256 names, Private
// with Subrs, FDArray, FDSelect by CID and FDSelectList by GID, CharSetCIDs by GID for CID-keyed
// fonts). Offsets count from the stream's start, where Type1CFF reads the CFF header.
using System;
using System.Collections;
using System.IO;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Support;

namespace Mirilix.Fonts.Type1.CFF
{
    internal class CFFTopIndex : CFFIndex
    {
        private Type1CFF m_oOwner;
        private ArrayList m_oFontDicts;
        private CFFStringIndex m_oStringIndex;

        public CFFTopIndex(Type1CFF pOwner, PSInterpreter pInterpreter, Stream pStream, long pPosition)
            : base(pInterpreter, pStream, pPosition)
        {
            m_oOwner = pOwner;
            m_oFontDicts = new ArrayList();
        }

        public ArrayList FontDicts
        {
            get { return m_oFontDicts; }
        }

        public void ParseDictionaries(CFFStringIndex pStringIndex)
        {
            m_oStringIndex = pStringIndex;
            m_oFontDicts.Clear();
            foreach (string sData in m_oData)
            {
                CFFFontDictionary oDict = new CFFFontDictionary(m_oInterpreter, sData, pStringIndex);
                ResolveTopDict(oDict.PSDict, oDict.ContainsCIDOperators);
                m_oFontDicts.Add(oDict);
            }
        }

        private void ResolveTopDict(PSDictionary pDict, bool pCID)
        {
            int iCharStringsOffset = GetInt(pDict, "CharStrings", -1);
            if (iCharStringsOffset < 0)
                throw new InvalidDataException("CFF Top DICT has no CharStrings offset.");
            CFFIndex oCharStrings = new CFFIndex(m_oInterpreter, m_oStream, iCharStringsOffset);
            int iGlyphs = oCharStrings.Data.Count;

            int[] charset = ReadCharset(GetInt(pDict, "charset", 0), iGlyphs, pCID);

            PSArray oList = new PSArray(iGlyphs);
            PSDictionary oCharStringDict = new PSDictionary();
            for (int gid = 0; gid < iGlyphs; gid++)
            {
                PSString oCharString = new PSString(oCharStrings.Data[gid]);
                oList.Add(oCharString);
                // CID-keyed fonts name their glyphs by CID; GID 0 is always .notdef.
                string sName = gid == 0 ? ".notdef" : (pCID ? charset[gid].ToString() : m_oStringIndex.GetString(charset[gid]));
                oCharStringDict[sName] = oCharString;
            }
            pDict["CharStrings"] = oCharStringDict;
            pDict["CharStringList"] = oList;

            if (pCID)
            {
                PSArray oCIDs = new PSArray(iGlyphs);
                for (int gid = 0; gid < iGlyphs; gid++)
                    oCIDs.Add(new PSNumber(charset[gid]));
                pDict["CharSetCIDs"] = oCIDs;
                // CID-keyed fonts have no Encoding (TN #5176, section 19).
                pDict.Remove("Encoding");

                int iFDArrayOffset = GetInt(pDict, "FDArray", -1);
                if (iFDArrayOffset >= 0)
                {
                    CFFIndex oFDIndex = new CFFIndex(m_oInterpreter, m_oStream, iFDArrayOffset);
                    PSArray oFDArray = new PSArray(oFDIndex.Data.Count);
                    foreach (string sFD in oFDIndex.Data)
                    {
                        CFFFontDictionary oFD = new CFFFontDictionary(m_oInterpreter, sFD, m_oStringIndex);
                        ResolvePrivate(oFD.PSDict);
                        oFDArray.Add(oFD.PSDict);
                    }
                    pDict["FDArray"] = oFDArray;
                }
                else
                {
                    pDict.Remove("FDArray");
                }

                int iFDSelectOffset = GetInt(pDict, "FDSelect", -1);
                if (iFDSelectOffset >= 0)
                {
                    int[] fds = ReadFDSelect(iFDSelectOffset, iGlyphs);
                    PSArray oFDSelectList = new PSArray(iGlyphs);
                    PSDictionary oFDSelect = new PSDictionary();
                    for (int gid = 0; gid < iGlyphs; gid++)
                    {
                        oFDSelectList.Add(new PSNumber(fds[gid]));
                        oFDSelect[charset[gid].ToString()] = new PSNumber(fds[gid]);
                    }
                    pDict["FDSelectList"] = oFDSelectList;
                    pDict["FDSelect"] = oFDSelect;
                }
                else
                {
                    pDict.Remove("FDSelect");
                }
            }
            else
            {
                pDict["Encoding"] = ReadEncoding(GetInt(pDict, "Encoding", 0), charset, iGlyphs);
            }

            ResolvePrivate(pDict);
        }

        /// <summary>
        /// Replaces the [size offset] pair of the Private operator by the Private DICT, with its
        /// local Subrs INDEX (offset relative to the Private DICT) read into an array.
        /// </summary>
        private void ResolvePrivate(PSDictionary pDict)
        {
            PSArray oPair = pDict["Private"] as PSArray;
            if (oPair == null || oPair.Count < 2)
            {
                pDict.Remove("Private");
                return;
            }
            // CFFDictionary keeps the operands in their DICT order: size, then offset.
            int iSize = ((PSNumber)oPair[0]).ValueInt;
            int iOffset = ((PSNumber)oPair[1]).ValueInt;

            byte[] data = new byte[iSize];
            m_oStream.Position = iOffset;
            int iRead = 0;
            while (iRead < iSize)
            {
                int n = m_oStream.Read(data, iRead, iSize - iRead);
                if (n <= 0)
                    throw new EndOfStreamException("Unexpected end of CFF Private DICT.");
                iRead += n;
            }
            char[] chars = new char[iSize];
            for (int i = 0; i < iSize; i++)
                chars[i] = (char)data[i];

            CFFPrivateDictionary oPrivate = new CFFPrivateDictionary(m_oInterpreter, new string(chars), m_oStringIndex);
            PSDictionary oPrivateDict = oPrivate.PSDict;
            int iSubrs = GetInt(oPrivateDict, "Subrs", 0);
            if (iSubrs > 0)
            {
                oPrivateDict["Subrs"] = new CFFIndex(m_oInterpreter, m_oStream, iOffset + iSubrs).ToPSArray();
            }
            else
            {
                oPrivateDict.Remove("Subrs");
            }
            pDict["Private"] = oPrivateDict;
        }

        /// <summary>
        /// GID to SID (or to CID for CID-keyed fonts). Offset 0 is the predefined ISOAdobe
        /// charset, whose SIDs are 0..228 in order.
        /// </summary>
        private int[] ReadCharset(int pOffset, int pGlyphs, bool pCID)
        {
            int[] result = new int[pGlyphs];
            if (pOffset == 0 && !pCID)
            {
                for (int gid = 0; gid < pGlyphs; gid++)
                    result[gid] = gid <= 228 ? gid : 0;
                return result;
            }
            if ((pOffset == 1 || pOffset == 2) && !pCID)
                throw new NotSupportedException("The predefined Expert and ExpertSubset CFF charsets are not supported.");
            if (pOffset == 0)
            {
                // A CID-keyed font without a charset maps each GID to the same CID.
                for (int gid = 0; gid < pGlyphs; gid++)
                    result[gid] = gid;
                return result;
            }

            m_oStream.Position = pOffset;
            int iFormat = ReadByte();
            int g = 1;
            if (iFormat == 0)
            {
                for (; g < pGlyphs; g++)
                    result[g] = ReadCard16();
            }
            else if (iFormat == 1 || iFormat == 2)
            {
                while (g < pGlyphs)
                {
                    int iFirst = ReadCard16();
                    int iLeft = iFormat == 1 ? ReadByte() : ReadCard16();
                    for (int i = 0; i <= iLeft && g < pGlyphs; i++, g++)
                        result[g] = iFirst + i;
                }
            }
            else
            {
                throw new InvalidDataException("Invalid CFF charset format: " + iFormat);
            }
            return result;
        }

        /// <summary>
        /// The 256 glyph names by code. Offset 0 is the Standard encoding; a custom encoding
        /// (format 0 or 1, with supplements when bit 7 of the format is set) assigns codes to
        /// GIDs, named through the charset.
        /// </summary>
        private PSArray ReadEncoding(int pOffset, int[] pCharset, int pGlyphs)
        {
            PSArray result = new PSArray(256);
            if (pOffset == 0)
            {
                for (int code = 0; code < 256; code++)
                    result.Add(Encodings.StandardEncoding[code]);
                return result;
            }
            if (pOffset == 1)
                throw new NotSupportedException("The predefined Expert CFF encoding is not supported.");

            string[] names = new string[256];
            m_oStream.Position = pOffset;
            int iFormat = ReadByte();
            if ((iFormat & 0x7F) == 0)
            {
                int nCodes = ReadByte();
                for (int gid = 1; gid <= nCodes; gid++)
                {
                    int code = ReadByte();
                    if (gid < pGlyphs)
                        names[code] = m_oStringIndex.GetString(pCharset[gid]);
                }
            }
            else if ((iFormat & 0x7F) == 1)
            {
                int nRanges = ReadByte();
                int gid = 1;
                for (int r = 0; r < nRanges; r++)
                {
                    int first = ReadByte();
                    int nLeft = ReadByte();
                    for (int i = 0; i <= nLeft; i++, gid++)
                    {
                        if (gid < pGlyphs && first + i < 256)
                            names[first + i] = m_oStringIndex.GetString(pCharset[gid]);
                    }
                }
            }
            else
            {
                throw new InvalidDataException("Invalid CFF encoding format: " + iFormat);
            }

            if ((iFormat & 0x80) != 0)
            {
                int nSups = ReadByte();
                for (int s = 0; s < nSups; s++)
                {
                    int code = ReadByte();
                    int sid = ReadCard16();
                    names[code] = m_oStringIndex.GetString(sid);
                }
            }

            for (int code = 0; code < 256; code++)
                result.Add(new PSName(names[code] ?? ".notdef", false));
            return result;
        }

        /// <summary>
        /// FD index by GID: format 0 (one byte per glyph) or format 3 (ranges and a sentinel).
        /// </summary>
        private int[] ReadFDSelect(int pOffset, int pGlyphs)
        {
            int[] result = new int[pGlyphs];
            m_oStream.Position = pOffset;
            int iFormat = ReadByte();
            if (iFormat == 0)
            {
                for (int gid = 0; gid < pGlyphs; gid++)
                    result[gid] = ReadByte();
            }
            else if (iFormat == 3)
            {
                int nRanges = ReadCard16();
                int first = ReadCard16();
                for (int r = 0; r < nRanges; r++)
                {
                    int fd = ReadByte();
                    int next = ReadCard16();
                    for (int gid = first; gid < next && gid < pGlyphs; gid++)
                        result[gid] = fd;
                    first = next;
                }
            }
            else
            {
                throw new InvalidDataException("Invalid CFF FDSelect format: " + iFormat);
            }
            return result;
        }

        private static int GetInt(PSDictionary pDict, string pKey, int pDefault)
        {
            PSNumber oNum = pDict[pKey] as PSNumber;
            return oNum != null ? oNum.ValueInt : pDefault;
        }

        private int ReadByte()
        {
            int b = m_oStream.ReadByte();
            if (b == -1)
                throw new EndOfStreamException("Unexpected end of CFF data.");
            return b;
        }

        private int ReadCard16()
        {
            int hi = ReadByte();
            return (hi << 8) | ReadByte();
        }
    }
}
