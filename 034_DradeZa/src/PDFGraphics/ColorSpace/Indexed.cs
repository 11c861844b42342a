/*
 * Resolves an indexed color space array of the form [Indexed base hival lookup] into a base color
 * space and a byte lookup table holding one entry of base components per index. Parsing runs in
 * the constructor. Colors are then found by multiplying an index by the base component count and
 * reading that many bytes, clamped to the last entry. RevserseLookupTable and CondidionForMask
 * rewrite the table in place, so their changes are seen by later ParseColor calls and by readers
 * of LookupTable. The class supplies no converter of its own: GetConverter and ParseColorSimpleInt
 * throw.
 */
using System.IO;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace
{
    /// <summary>
    /// We don't treat indexed colorspaces as simple colorspaces, because they take up 2 components for the look up,
    /// although this should be revisited.
    /// </summary>
    public class Indexed : AColorSpace
    {
        /// <summary>
        /// One index component whose decoded range spans 0 to 255.
        /// </summary>
        private static float[] DEFAULT_DECODEARRAY = new float[] { 0, 255 };

        public override float[] DEFAULT_DECODE_ARRAY => DEFAULT_DECODEARRAY;

        private IXRefPtrResolver m_oPtrResolver;
        private PDFArray m_oArray;
        /// <summary>
        /// Packed entries of the base ComponentCount bytes each; an RGB entry at index k starts at
        /// byte 3k.
        /// </summary>
        private byte[] m_oLookupTable;
        protected AColorSpace m_oAlternateColorSpace;

        public override bool CanBeSimple => false;

        internal Indexed(IXRefPtrResolver pPtrResolver, PDFArray pArray)
        {
            m_oPtrResolver = pPtrResolver;
            m_oArray = pArray;
            // Each sample carries a single index, however many components the base needs.
            m_iComponentCount = 1;
            Parse();
        }

        /// <summary>
        /// Joins the Indexed constant and the base name with a dot; with no base the result ends at
        /// the dot.
        /// </summary>
        public override string Name
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(CS_SPECIAL_INDEXED);
                sb.Append('.');

                if (m_oAlternateColorSpace != null)
                {
                    sb.Append(m_oAlternateColorSpace.Name);
                }

                return sb.ToString();
            }
        }

        private void Parse()
        {
            // Element 1 is the base color space and may be an indirect reference.
            PDFObject oColorSpace = m_oArray[1];
            IColorspaceFactory csFactory = PDFFactory.Internal.GetColorSpaceFactory();
            oColorSpace = m_oPtrResolver.GetXRefItem(oColorSpace);
            if (oColorSpace is PDFName)
            {
                var sTypeString = (oColorSpace as PDFName).Value;
                switch (sTypeString)
                {
                    case CS_DEVICE_RGB_INLINE:
                    case CS_DEVICE_RGB:
                        m_oAlternateColorSpace = csFactory.CreateDeviceRGB();
                        break;
                    case CS_DEVICE_CMYK_INLINE:
                    case CS_DEVICE_CMYK:
                        m_oAlternateColorSpace = csFactory.CreateDeviceCMYK();
                        break;
                    // The single letter G is accepted alongside the full gray name, as the inline
                    // names are for RGB and CMYK.
                    case "G":
                    case CS_DEVICE_GRAY:
                        m_oAlternateColorSpace = csFactory.CreateDeviceGray();
                        break;
                }
            }
            else if (oColorSpace is PDFArray)
            {
                var oColorSpaceArray = oColorSpace as PDFArray;
                if (oColorSpaceArray.Length > 0)
                {
                    var sTypeString = (oColorSpaceArray[0] as PDFName).Value;
                    switch (sTypeString)
                    {
                        case CS_DEVICE_RGB_INLINE:
                        case CS_DEVICE_RGB:
                            m_oAlternateColorSpace = csFactory.CreateDeviceRGB();
                            break;
                        case CS_DEVICE_CMYK_INLINE:
                        case CS_DEVICE_CMYK:
                            m_oAlternateColorSpace = csFactory.CreateDeviceCMYK();
                            break;
                        case CS_DEVICE_GRAY:
                        case "G":
                            m_oAlternateColorSpace = csFactory.CreateDeviceGray();
                            break;
                        case CS_CIE_CALRGB:
                            var oDictRGB = m_oPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFDictionary;
                            m_oAlternateColorSpace = csFactory.CreateCIECalRGB(oDictRGB);
                            break;
                        case CS_CIE_LAB:
                            var oDictLAB = m_oPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFDictionary;
                            m_oAlternateColorSpace = csFactory.CreateCIELab(oDictLAB);
                            break;
                        case CS_CIE_CALGRAY:
                            var oDictGray = m_oPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFDictionary;
                            m_oAlternateColorSpace = csFactory.CreateCIECalGray(oDictGray);
                            break;
                        case CS_CIE_ICCBASED:
                            var oICCBase = m_oPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFStream;
                            m_oAlternateColorSpace = csFactory.CreateICCBased(m_oPtrResolver, oICCBase);
                            break;
                        case CS_SPECIAL_DEVICEN:
                            m_oAlternateColorSpace = csFactory.CreateDeviceN(m_oPtrResolver, oColorSpaceArray);
                            break;
                        // Any other family name in an array is built as a Separation from the
                        // whole array.
                        default:
                            m_oAlternateColorSpace = csFactory.CreateSeparation(m_oPtrResolver, oColorSpaceArray);
                            break;
                    }
                }
                else
                {
                    PDFUtil.Report.Err("Empty Indexed Colorspace Array");
                }
            }
            else
            {
                PDFUtil.Report.Err("Indexed Colorspace Is Not Array or Name");
            }

            // Element 2 is hival, the largest valid index; it stays 0 unless it resolves to a
            // number.
            PDFObject oHiVal = m_oArray[2];
            int iHiVal = 0;
            oHiVal = m_oPtrResolver.GetXRefItem(oHiVal);
            if (oHiVal is PDFNumber)
            {
                iHiVal = (int)(oHiVal as PDFNumber).ValueInt;
            }

            PDFObject oLookupTable = m_oArray[3];
            oLookupTable = m_oPtrResolver.GetXRefItem(oLookupTable);
            if (oLookupTable is PDFString)
            {
                var lookup = (oLookupTable as PDFString).Value;
                // Sized from hival rather than from the string: RGB with hival 255 gives 3 * 256 =
                // 768 bytes. This reads the base ComponentCount, so a base must have been chosen
                // above.
                var length = (m_oAlternateColorSpace.ComponentCount * (iHiVal + 1));
                m_oLookupTable = new byte[length];

                var t = m_oLookupTable.Length;
                var l = lookup.Length;
                var i = 0;
                // A mismatch is only reported. A short string leaves the tail zeroed, and a long
                // one is cut off by the Min bound.
                if (t != l)
                {
                    PDFUtil.Report.Msg("Image\\Indexed", "Source and Dest lengths don't match");
                }

                for (int j = 0, len = System.Math.Min(m_oLookupTable.Length, lookup.Length); j < len; j++)
                {
                    // Each string character is narrowed to its low byte.
                    m_oLookupTable[i++] = (byte)lookup[j];
                }

                return;
            }
            // A stream table keeps its decompressed length and is not checked against hival.
            if (oLookupTable is PDFStream)
            {
                var oStream = (oLookupTable as PDFStream).DeCompress(m_oPtrResolver);
                MemoryStream oNewString = null;
                // A writable MemoryStream is used as it is; any other stream is copied out byte by
                // byte and then disposed.
                if (oStream is MemoryStream && oStream.CanWrite)
                {
                    oNewString = (MemoryStream)oStream;
                }
                else
                {
                    oNewString = new MemoryStream();

                    int c = 0;

                    while (true)
                    {
                        c = oStream.ReadByte();
                        if (c == -1)
                            break;

                        oNewString.WriteByte((byte)c);
                    }
                    oStream.Dispose();
                }
                m_oLookupTable = oNewString.ToArray();
            }
        }

        /// <summary>
        /// Reverses the order of entries while keeping the bytes within each entry in order, so RGB
        /// entries A, B, C become C, B, A. With an odd count the middle entry stays put, and bytes
        /// past the last whole entry are untouched.
        /// </summary>
        public void RevserseLookupTable()
        {
            int iSrc;
            int iDest;
            var iComponents = m_oAlternateColorSpace.ComponentCount;
            var iLength = m_oLookupTable.Length / iComponents;

            int iMax = (iLength / 2);

            for (var i = 0; i < iMax; i++)
            {
                iSrc = i * iComponents;
                iDest = (iLength - i - 1) * iComponents;
                for (var j = 0; j < iComponents; j++)
                {
                    var iSrc1 = iSrc + j;
                    var iDest2 = iDest + j;
                    var bTmp = m_oLookupTable[iSrc1];
                    m_oLookupTable[iSrc1] = m_oLookupTable[iDest2];
                    m_oLookupTable[iDest2] = bTmp;
                }
            }
        }

        /// <summary>
        /// Gives every index in the mask range [min, max] one packed color that no entry in the
        /// table holds, so those indexes all share a color distinct from every other entry. Only 3-
        /// and 4-component bases are handled; other counts, a mask array without exactly two
        /// elements, or a missing base change nothing.
        /// </summary>
        internal void CondidionForMask(PDFArray pMaskArr)
        {
            if (pMaskArr != null && m_oAlternateColorSpace != null)
            {
                if (pMaskArr.Length == 2)
                {
                    var iComponents = m_oAlternateColorSpace.ComponentCount;
                    // Byte offsets of the first and last masked entries. Long arithmetic avoids
                    // int overflow on large indexes, and a negative min starts at 0.
                    long lStart = System.Math.Max(0, (int)(pMaskArr[0] as PDFNumber).ValueInt) * (long)iComponents;
                    long lMaxRange = (int)(pMaskArr[1] as PDFNumber).ValueInt * (long)iComponents;
                    var iStart = (int)System.Math.Min(lStart, int.MaxValue);
                    var iMaxRange = -1;
                    // Holds every color present, packed big-endian into an int; bytes 1, 2, 3 give
                    // 0x010203.
                    var sColorSet = new System.Collections.Generic.HashSet<int>();
                    var iLength = m_oLookupTable.Length;
                    var iColor = 0;

                    switch (iComponents)
                    {
                        case 3:
                            for (var i = 0; i + 2 < iLength; i += 3)
                            {
                                iColor = (((m_oLookupTable[i] << 8) | m_oLookupTable[i + 1]) << 8) | m_oLookupTable[i + 2];
                                if (!(sColorSet.Contains(iColor)))
                                {
                                    sColorSet.Add(iColor);
                                }
                            }
                            iColor = 0;
                            // Searches upward from 0 for the smallest packed value that is not in
                            // the set.
                            for (; sColorSet.Contains(iColor); iColor++)
                            {
                            }
                            // Pulls the last offset down by whole entries until that entry fits.
                            // With 768 bytes and max 300, lMaxRange 900 drops by ((900 + 3 - 768 +
                            // 2) / 3) * 3 = 135 to 765, the start of the last entry.
                            if (lMaxRange + 3 > iLength)
                            {
                                lMaxRange -= ((lMaxRange + 3 - iLength + 2) / 3) * 3;
                            }
                            // A negative max becomes -1, so the write loop runs zero times.
                            iMaxRange = (int)System.Math.Max(lMaxRange, -1L);
                            for (var i = iStart; i <= iMaxRange; i += 3)
                            {
                                m_oLookupTable[i] = (byte)(iColor >> 16);
                                m_oLookupTable[i + 1] = (byte)(iColor >> 8);
                                m_oLookupTable[i + 2] = (byte)iColor;
                            }
                            break;
                        case 4:
                            for (var i = 0; i + 3 < iLength; i += 4)
                            {
                                iColor = (((((m_oLookupTable[i] << 8) | m_oLookupTable[i + 1]) << 8) | m_oLookupTable[i + 2]) << 8) | m_oLookupTable[i + 3];
                                if (!(sColorSet.Contains(iColor)))
                                {
                                    sColorSet.Add(iColor);
                                }
                            }
                            iColor = 0;
                            for (; sColorSet.Contains(iColor); iColor++)
                            {
                            }
                            // The same fitting rule, in four-byte steps for four-component
                            // entries.
                            if (lMaxRange + 4 > iLength)
                            {
                                lMaxRange -= ((lMaxRange + 4 - iLength + 3) / 4) * 4;
                            }
                            iMaxRange = (int)System.Math.Max(lMaxRange, -1L);
                            for (var i = iStart; i <= iMaxRange; i += 4)
                            {
                                m_oLookupTable[i] = (byte)(iColor >> 24);
                                m_oLookupTable[i + 1] = (byte)(iColor >> 16);
                                m_oLookupTable[i + 2] = (byte)(iColor >> 8);
                                m_oLookupTable[i + 3] = (byte)iColor;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the field's array itself, so changes made by the two rewriting methods show
        /// through it.
        /// </summary>
        public byte[] LookupTable => m_oLookupTable;

        public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
        {
            // Always throws InvalidOperationException; this class resolves colors only through its
            // ParseColor methods and LookupTable.
            throw new System.InvalidOperationException();
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            // Math.Round rounds halves to even, so index 2.5 reads entry 2, which is offset 6 for
            // RGB.
            int indexValue = m_oAlternateColorSpace.ComponentCount * (int)System.Math.Round(pComponents[0]);
            // Indexes beyond the table are clamped to the last whole entry.
            if (indexValue > m_oLookupTable.Length - m_oAlternateColorSpace.ComponentCount)
            {
                indexValue = m_oLookupTable.Length - m_oAlternateColorSpace.ComponentCount;
            }
            int[] specVal = new int[m_oAlternateColorSpace.ComponentCount];
            for (int j = 0; j < m_oAlternateColorSpace.ComponentCount; j++)
            {
                specVal[j] = m_oLookupTable[j + indexValue];
            }
            // Raw bytes 0-255 go to the base's integer path without being scaled to 0-1.
            return m_oAlternateColorSpace.ParseColorSimpleInt(specVal);
        }

        public override BBColor ParseColor(params float[] pComponents)
        {
            float indexFloat = pComponents[0];
            // Values strictly between 0 and 1 are treated as normalized: 0.5 becomes 128, which is
            // offset 384 for RGB. Exactly 0 and exactly 1 stay as indexes 0 and 1.
            if (indexFloat < 1f && indexFloat > 0)
            {
                // This has been normalized, so scale it back up to the byte range
                indexFloat = indexFloat * 256f;
            }

            int indexValue = m_oAlternateColorSpace.ComponentCount * (int)System.Math.Round(indexFloat);
            if (indexValue > m_oLookupTable.Length - m_oAlternateColorSpace.ComponentCount)
            {
                indexValue = m_oLookupTable.Length - m_oAlternateColorSpace.ComponentCount;
            }
            float[] comps = new float[m_oAlternateColorSpace.ComponentCount];
            for (int j = 0; j < m_oAlternateColorSpace.ComponentCount; j++)
            {
                // Bytes are scaled to 0-1 floats for the base's float parser.
                comps[j] = (float)(m_oLookupTable[j + indexValue] / 255f);
            }
            return m_oAlternateColorSpace.ParseColor(comps);
        }

        public override BBColor ParseColor(params string[] pComponents)
        {
            // Parses the index text with PDFUtil.NFI and then follows the float path, including
            // its scaling of normalized values.
            return ParseColor( new float[] { float.Parse(pComponents[0], Util.PDFUtil.NFI) });
        }

        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            throw new System.InvalidOperationException();
        }

        public AColorSpace AlternateColorSpace => m_oAlternateColorSpace;
    }
}
