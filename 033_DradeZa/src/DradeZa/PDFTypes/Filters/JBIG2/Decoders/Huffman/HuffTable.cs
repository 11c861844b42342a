/*
 * Builds Huffman decoding tables as arrays of HuffLine entries, each holding a range low value, a
 * prefix length, a count of extra range bits and lower-range and out-of-band flags. The lines come
 * from one of the predefined tables loaded by Init, from an array of prefix lengths with one line
 * per index, or from a caller's list. Every constructor ends in CreateCodes, which assigns
 * canonical codes from the prefix lengths and fills BeforeLines, a lookup array of 2^MaxPRefLen
 * entries. Init has to run before CreateCodes for predefined kinds, because it is what fills
 * vLines. The same HuffLine objects are referenced from Lines and BeforeLines and carry the Code
 * assigned to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman
{
    public class HuffTable
    {
        #region HuffTableEnu

        /// <summary>
        /// Enumerates the Predefined Huffman Tables
        /// </summary>
        public enum HuffTableEnu
        {
            B0,
            B1,
            B2,
            B3,
            B4,
            B5,
            B6,
            B7,
            B8,
            B9,
            B10,
            B11,
            B12,
            B13,
            B14,
            B15,
            /// <summary>
            /// Kind set by the constructor that takes an array of prefix lengths.
            /// </summary>
            SymbolTable,
            /// <summary>
            /// Kind set by the constructor that takes a list of HuffLine entries.
            /// </summary>
            UserDefined,
        };

        #endregion

        #region Private fields

        /// <summary>
        /// Selects which predefined line set Init loads; for SymbolTable and UserDefined it only
        /// records where the lines came from.
        /// </summary>
        private HuffTableEnu bKindHuffmanTable;
        /// <summary>
        /// Table lines in the order given; among lines with equal prefix length, this order decides
        /// which gets the smaller code.
        /// </summary>
        private HuffLine[] vLines;
        /// <summary>
        /// Lookup array indexed by a MaxPRefLen-bit value; each slot refers to the line whose code
        /// is a prefix of that value, or stays null if no code covers it.
        /// </summary>
        private HuffLine[] vBeforeLines;
        /// <summary>
        /// Longest prefix length among the lines; it fixes the size of vBeforeLines at 1 &lt;&lt;
        /// vMaxPRefLen.
        /// </summary>
        private int vMaxPRefLen;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pTable">Standard Table B1 - B15</param>
        public HuffTable(int pTable)
        {
            // Maps 0 to 15 onto B0 to B15; any other value matches no case and leaves the field at
            // its default, B0, the first enum member.
            switch (pTable)
            {
                case 0:
                    bKindHuffmanTable = HuffTableEnu.B0;
                    break;
                case 1:
                    bKindHuffmanTable = HuffTableEnu.B1;
                    break;
                case 2:
                    bKindHuffmanTable = HuffTableEnu.B2;
                    break;
                case 3:
                    bKindHuffmanTable = HuffTableEnu.B3;
                    break;
                case 4:
                    bKindHuffmanTable = HuffTableEnu.B4;
                    break;
                case 5:
                    bKindHuffmanTable = HuffTableEnu.B5;
                    break;
                case 6:
                    bKindHuffmanTable = HuffTableEnu.B6;
                    break;
                case 7:
                    bKindHuffmanTable = HuffTableEnu.B7;
                    break;
                case 8:
                    bKindHuffmanTable = HuffTableEnu.B8;
                    break;
                case 9:
                    bKindHuffmanTable = HuffTableEnu.B9;
                    break;
                case 10:
                    bKindHuffmanTable = HuffTableEnu.B10;
                    break;
                case 11:
                    bKindHuffmanTable = HuffTableEnu.B11;
                    break;
                case 12:
                    bKindHuffmanTable = HuffTableEnu.B12;
                    break;
                case 13:
                    bKindHuffmanTable = HuffTableEnu.B13;
                    break;
                case 14:
                    bKindHuffmanTable = HuffTableEnu.B14;
                    break;
                case 15:
                    bKindHuffmanTable = HuffTableEnu.B15;
                    break;
            }

            // Init must fill vLines first, because CreateCodes reads them to build codes and the
            // lookup array.
            Init();
            CreateCodes();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pHuffTableEnu">Which Standard Table B1 - B15</param>
        public HuffTable(HuffTableEnu pHuffTableEnu)
        {
            bKindHuffmanTable = pHuffTableEnu;

            Init();
            CreateCodes();
        }

        /// <summary>
        /// Constructor used for huffman coded IAID
        /// </summary>
        /// <param name="pPrefLen">Array of symbol preflen's</param>
        public HuffTable(int[] pPrefLen)
        {
            int vCount, i;

            // Init is not called here, since the lines are built directly from the array below.
            bKindHuffmanTable = HuffTableEnu.SymbolTable;

            vCount = pPrefLen.Length;
            // One line per array entry; a prefix length of 0 gives a line that receives no code
            // and never appears in BeforeLines.
            vLines = new HuffLine[vCount];
            for (i = 0; i < vCount; i++)
                vLines[i] = new HuffLine(0, pPrefLen[i], i, false, false);

            CreateCodes();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pLines">List of HuffLine structs</param>
        internal HuffTable(List<HuffLine> pLines)
        {
            bKindHuffmanTable = HuffTableEnu.UserDefined;
            // ToArray copies the list into a new array, so later changes to the list do not alter
            // the table, though the HuffLine objects themselves are shared.
            vLines = pLines.ToArray();
            CreateCodes();
        }

        #endregion

        #region Internal properties
        /// <summary>
        /// Returns the internal array itself, so changes made through it affect this table.
        /// </summary>
        internal HuffLine[] Lines
        { get { return vLines; } }

        internal int MaxPRefLen
        { get { return vMaxPRefLen; } }

        internal HuffLine[] BeforeLines
        { get { return vBeforeLines; } }
        #endregion

        #region Private methods

        /// <summary>
        /// Method to calculate brefore code lines and fast lookup tables
        /// </summary>
        private void CreateCodes()
        {
            // Assigns canonical Huffman codes and then builds the prefix lookup. Every line's
            // PRefLen must lie in 0..255 because it indexes a 256-slot count array.
            int vHuffLineCount = vLines.Length;
            // vLenCount[n] counts how many lines have prefix length n.
            int[] vLenCount = new int[256];
            vMaxPRefLen = 0;
            foreach (HuffLine hl in vLines)
            {
                vLenCount[hl.PRefLen]++;
                if (hl.PRefLen > vMaxPRefLen)
                    vMaxPRefLen = hl.PRefLen;
            }

            // Number of slots in the lookup array: 2^vMaxPRefLen, e.g. 8 for a longest prefix of 3
            // bits.
            int vMaxCodeLen = 1 << vMaxPRefLen;
            int code = 1;
            int[] vCurLenType = new int[vMaxPRefLen + 1];

            // Lines of length 0 are excluded from counting, so they do not push the first code of
            // length 1 upward.
            vLenCount[0] = 0;
            // The loop variable here runs over prefix lengths 1..vMaxPRefLen, not over codes.
            for (code = 1; code <= vMaxPRefLen; code++)
            {
                // First code of each length is (first code of previous length + number of
                // previous-length lines) shifted left one bit. For B1 (lengths 1, 2, 3, 0, 3) this
                // gives first codes 0, 2 and 6.
                vCurLenType[code] = (vCurLenType[code - 1] + vLenCount[code - 1]) << 1;
                int _code = vCurLenType[code];
                // Lines of the current length are numbered consecutively from the first code, in
                // vLines order. In B1, line C gets 110 and line E gets 111.
                for (int i = 0; i < vHuffLineCount; i++)
                {
                    if (vLines[i].PRefLen == code)
                    {
                        vLines[i].Code = _code;
                        _code++;
                    }
                }
            }

            // Slots not reached by any line stay null.
            vBeforeLines = new HuffLine[vMaxCodeLen];
            for (int i = 0; i < vLines.Length; i++)
            {
                HuffLine line = vLines[i];
                // Lines without a prefix length have no code and are left out of the lookup.
                if (line.PRefLen != 0)
                {
                    // A code shorter than the maximum is padded on the right with every possible
                    // m-bit suffix, so it fills 2^m consecutive slots.
                    int m = vMaxPRefLen - line.PRefLen;
                    int k = 1 << m;
                    for (int j = 0; j < k; j++)
                    {
                        // In B1 (maximum length 3), line A's code 0 with m = 2 fills slots 0 to 3,
                        // line B's code 10 fills slots 4 and 5, and lines C and E fill slots 6 and
                        // 7.
                        int c = (line.Code << m) | j;
                        vBeforeLines[c] = line;
                    }
                }
            }
        }

        #region Init Predefined Huffman Tables into Structures

        /// <summary>
        /// Method to initialise the huffman decoding tables from JBIG2 spec into structures
        /// </summary>
        private void Init()
        {
            // Loads the fixed line set for the selected standard kind into vLines; CreateCodes
            // later turns their prefix lengths into codes.
            switch (bKindHuffmanTable)
            {
                case HuffTableEnu.UserDefined:
                case HuffTableEnu.SymbolTable:
                    // These kinds get their lines from their own constructors, so nothing is
                    // loaded here.
                    return;

                #region B1

                // Line D has prefix length 0 and so gets no code; lines A, B, C and E get 0, 10,
                // 110 and 111.
                case HuffTableEnu.B1:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(0, 1, 4, false, false), // line A
                        new HuffLine(16, 2, 8, false, false), // line B
                        new HuffLine(272, 3, 16, false, false), // line C
                        new HuffLine(-1, 0, 32, true, false), // line D
                        new HuffLine(65808, 3, 32, false, false) // line E
                    };
                    break;

                #endregion

                #region B2

                case HuffTableEnu.B2:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(0, 1, 0, false, false),
                        new HuffLine(1, 2, 0, false, false),
                        new HuffLine(2, 3, 0, false, false),
                        new HuffLine(3, 4, 3, false, false),
                        new HuffLine(11, 5, 6, false, false),
                        new HuffLine(-1, 0, 6, true, false),
                        new HuffLine(75, 6, 32, false, false),
                        new HuffLine(0, 6, 0, false, true)
                    };
                    break;

                #endregion

                #region B3

                // The first line is listed first but has length 8, so it sorts by length, not
                // position. The out-of-band line (length 6) gets 111110, the line with low value
                // 75 (length 7) gets 1111110, and the two length-8 lines get 11111110 and 11111111
                // in listed order.
                case HuffTableEnu.B3:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(-256, 8, 8, false, false),
                        new HuffLine(0, 1, 0, false, false),
                        new HuffLine(1, 2, 0, false, false),
                        new HuffLine(2, 3, 0, false, false),
                        new HuffLine(3, 4, 3, false, false),
                        new HuffLine(11, 5, 6, false, false),
                        new HuffLine(-257, 8, 32, true, false),
                        new HuffLine(75, 7, 32, false, false),
                        new HuffLine(0, 6, 0, false, true)
                    };
                    break;

                #endregion

                #region B4

                case HuffTableEnu.B4:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(1, 1, 0, false, false),
                        new HuffLine(2, 2, 0, false, false),
                        new HuffLine(3, 3, 0, false, false),
                        new HuffLine(4, 4, 3, false, false),
                        new HuffLine(12, 5, 6, false, false),
                        new HuffLine(-1, 0, 32, true, false),
                        new HuffLine(76, 5, 32, false, false)
                    };
                    break;

                #endregion

                #region B5

                case HuffTableEnu.B5:

                    vLines = new HuffLine[]
                    {
                        new HuffLine(-255, 7, 8, false, false),
                        new HuffLine(1, 1, 0, false, false),
                        new HuffLine(2, 2, 0, false, false),
                        new HuffLine(3, 3, 0, false, false),
                        new HuffLine(4, 4, 3, false, false),
                        new HuffLine(12, 5, 6, false, false),
                        new HuffLine(-256, 7, 32, true, false),
                        new HuffLine(76, 6, 32, false, false)
                    };
                    break;

                #endregion

                #region B6

                case HuffTableEnu.B6:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(-2048, 5, 10, false, false),
                        new HuffLine(-1024, 4, 9, false, false),
                        new HuffLine(-512, 4, 8, false, false),
                        new HuffLine(-256, 4, 7, false, false),
                        new HuffLine(-128, 5, 6, false, false),
                        new HuffLine(-64, 5, 5, false, false),
                        new HuffLine(-32, 4, 5, false, false),
                        new HuffLine(0, 2, 7, false, false),
                        new HuffLine(128, 3, 7, false, false),
                        new HuffLine(256, 3, 8, false, false),
                        new HuffLine(512, 4, 9, false, false),
                        new HuffLine(1024, 4, 10, false, false),
                        new HuffLine(-2049, 6, 32, true, false),
                        new HuffLine(2048, 6, 32, false, false)
                    };
                    break;

                #endregion

                #region B7

                case HuffTableEnu.B7:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(-1024, 4, 9, false, false),
                        new HuffLine(-512, 3, 8, false, false),
                        new HuffLine(-256, 4, 7, false, false),
                        new HuffLine(-128, 5, 6, false, false),
                        new HuffLine(-64, 5, 5, false, false),
                        new HuffLine(-32, 4, 5, false, false),
                        new HuffLine(0, 4, 5, false, false),
                        new HuffLine(32, 5, 5, false, false),
                        new HuffLine(64, 5, 6, false, false),
                        new HuffLine(128, 4, 7, false, false),
                        new HuffLine(256, 3, 8, false, false),
                        new HuffLine(512, 3, 9, false, false),
                        new HuffLine(1024, 3, 10, false, false),
                        new HuffLine(-1025, 5, 32, true, false),
                        new HuffLine(2048, 5, 32, false, false)
                    };
                    break;

                #endregion

                #region B8

                case HuffTableEnu.B8:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(-15, 8, 3, false, false),
                        new HuffLine(-7, 9, 1, false, false),
                        new HuffLine(-5, 8, 1, false, false),
                        new HuffLine(-3, 9, 0, false, false),
                        new HuffLine(-2, 7, 0, false, false),
                        new HuffLine(-1, 4, 0, false, false),
                        new HuffLine(0, 2, 1, false, false),
                        new HuffLine(2, 5, 0, false, false),
                        new HuffLine(3, 6, 0, false, false),
                        new HuffLine(4, 3, 4, false, false),
                        new HuffLine(20, 6, 1, false, false),
                        new HuffLine(22, 4, 4, false, false),
                        new HuffLine(38, 4, 5, false, false),
                        new HuffLine(70, 5, 6, false, false),
                        new HuffLine(134, 5, 7, false, false),
                        new HuffLine(262, 6, 7, false, false),
                        new HuffLine(390, 7, 8, false, false),
                        new HuffLine(646, 6, 10, false, false),
                        new HuffLine(-16, 9, 32, true, false),
                        new HuffLine(1670, 9, 32, false, false),
                        new HuffLine(0, 2, 0, false, true)
                    };
                    break;

                #endregion

                #region B9

                case HuffTableEnu.B9:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(-31, 8, 4, false, false),
                        new HuffLine(-15, 9, 2, false, false),
                        new HuffLine(-11, 8, 2, false, false),
                        new HuffLine(-7, 9, 1, false, false),
                        new HuffLine(-5, 7, 1, false, false),
                        new HuffLine(-3, 4, 1, false, false),
                        new HuffLine(-1, 3, 1, false, false),
                        new HuffLine(1, 3, 1, false, false),
                        new HuffLine(3, 5, 1, false, false),
                        new HuffLine(5, 6, 1, false, false),
                        new HuffLine(7, 3, 5, false, false),
                        new HuffLine(39, 6, 2, false, false),
                        new HuffLine(43, 4, 5, false, false),
                        new HuffLine(75, 4, 6, false, false),
                        new HuffLine(139, 5, 7, false, false),
                        new HuffLine(267, 5, 8, false, false),
                        new HuffLine(523, 6, 8, false, false),
                        new HuffLine(779, 7, 9, false, false),
                        new HuffLine(1291, 6, 11, false, false),
                        new HuffLine(-32, 9, 32, true, false),
                        new HuffLine(3339, 9, 32, false, false),
                        new HuffLine(0, 2, 0, false, true)
                    };
                    break;

                #endregion

                #region B10

                case HuffTableEnu.B10:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(-21, 7, 4, false, false),
                        new HuffLine(-5, 8, 0, false, false),
                        new HuffLine(-4, 7, 0, false, false),
                        new HuffLine(-3, 5, 0, false, false),
                        new HuffLine(-2, 2, 2, false, false),
                        new HuffLine(2, 5, 0, false, false),
                        new HuffLine(3, 6, 0, false, false),
                        new HuffLine(4, 7, 0, false, false),
                        new HuffLine(5, 8, 0, false, false),
                        new HuffLine(6, 2, 6, false, false),
                        new HuffLine(70, 5, 5, false, false),
                        new HuffLine(102, 6, 5, false, false),
                        new HuffLine(134, 6, 6, false, false),
                        new HuffLine(198, 6, 7, false, false),
                        new HuffLine(326, 6, 8, false, false),
                        new HuffLine(582, 6, 9, false, false),
                        new HuffLine(1094, 6, 10, false, false),
                        new HuffLine(2118, 7, 11, false, false),
                        new HuffLine(-22, 8, 32, true, false),
                        new HuffLine(4166, 8, 32, false, false),
                        new HuffLine(0, 2, 0, false, true)
                    };
                    break;

                #endregion

                #region B11

                case HuffTableEnu.B11:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(1, 1, 0, false, false),
                        new HuffLine(2, 2, 1, false, false),
                        new HuffLine(4, 4, 0, false, false),
                        new HuffLine(5, 4, 1, false, false),
                        new HuffLine(7, 5, 1, false, false),
                        new HuffLine(9, 5, 2, false, false),
                        new HuffLine(13, 6, 2, false, false),
                        new HuffLine(17, 7, 2, false, false),
                        new HuffLine(21, 7, 3, false, false),
                        new HuffLine(29, 7, 4, false, false),
                        new HuffLine(45, 7, 5, false, false),
                        new HuffLine(77, 7, 6, false, false),
                        new HuffLine(-1, 0, 32, true, false),
                        new HuffLine(141, 7, 32, false, false)
                    };
                    break;

                #endregion

                #region B12

                case HuffTableEnu.B12:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(1, 1, 0, false, false),
                        new HuffLine(2, 2, 0, false, false),
                        new HuffLine(3, 3, 1, false, false),
                        new HuffLine(5, 5, 0, false, false),
                        new HuffLine(6, 5, 1, false, false),
                        new HuffLine(8, 6, 1, false, false),
                        new HuffLine(10, 7, 0, false, false),
                        new HuffLine(11, 7, 1, false, false),
                        new HuffLine(13, 7, 2, false, false),
                        new HuffLine(17, 7, 3, false, false),
                        new HuffLine(25, 7, 4, false, false),
                        new HuffLine(41, 8, 5, false, false),
                        new HuffLine(-1, 0, 32, true, false),
                        new HuffLine(73, 8, 32, false, false)
                    };
                    break;

                #endregion

                #region B13

                case HuffTableEnu.B13:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(1, 1, 0, false, false),
                        new HuffLine(2, 3, 0, false, false),
                        new HuffLine(3, 4, 0, false, false),
                        new HuffLine(4, 5, 0, false, false),
                        new HuffLine(5, 4, 1, false, false),
                        new HuffLine(7, 3, 3, false, false),
                        new HuffLine(15, 6, 1, false, false),
                        new HuffLine(17, 6, 2, false, false),
                        new HuffLine(21, 6, 3, false, false),
                        new HuffLine(29, 6, 4, false, false),
                        new HuffLine(45, 6, 5, false, false),
                        new HuffLine(77, 7, 6, false, false),
                        new HuffLine(-1, 0, 32, true, false),
                        new HuffLine(141, 7, 32, false, false)
                    };
                    break;

                #endregion

                #region B14

                case HuffTableEnu.B14:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(-2, 3, 0, false, false),
                        new HuffLine(-1, 3, 0, false, false),
                        new HuffLine(0, 1, 0, false, false),
                        new HuffLine(1, 3, 0, false, false),
                        new HuffLine(2, 3, 0, false, false),
                        new HuffLine(-1, 0, 32, true, false),
                        new HuffLine(-1, 0, 32, false, false)
                    };
                    break;

                #endregion

                #region B15

                case HuffTableEnu.B15:
                    vLines = new HuffLine[]
                    {
                        new HuffLine(-24, 7, 4, false, false),
                        new HuffLine(-8, 6, 2, false, false),
                        new HuffLine(-4, 5, 1, false, false),
                        new HuffLine(-2, 4, 0, false, false),
                        new HuffLine(-1, 3, 0, false, false),
                        new HuffLine(0, 1, 0, false, false),
                        new HuffLine(1, 3, 0, false, false),
                        new HuffLine(2, 4, 0, false, false),
                        new HuffLine(3, 5, 1, false, false),
                        new HuffLine(5, 6, 2, false, false),
                        new HuffLine(9, 7, 4, false, false),
                        new HuffLine(-25, 7, 32, true, false),
                        new HuffLine(25, 7, 32, false, false)
                    };
                    break;

                #endregion

                default:
                    break;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Class for describing a Huffman table
        /// </summary>
        internal class HuffLine
        {
            #region private fields
            /// <summary>
            /// Value the decoded range starts from.
            /// </summary>
            private int vRangeLow;
            /// <summary>
            /// Number of extra bits after the prefix, per the constructor's documentation; the
            /// symbol-index constructor stores the index here instead.
            /// </summary>
            private int vRangeLen;
            /// <summary>
            /// Prefix code length in bits; 0 means the line gets no code.
            /// </summary>
            private int vPRefLen;
            /// <summary>
            /// Marks the line passed true as pLowVal, one per predefined table that has such a
            /// line.
            /// </summary>
            private bool vIsLowVal;
            /// <summary>
            /// Marks the out-of-band line; those in the predefined tables have RangeLow 0 and
            /// RangeLen 0.
            /// </summary>
            private bool vIsOOB;
            /// <summary>
            /// Canonical code written by CreateCodes through the Code setter.
            /// </summary>
            private int vCode;
            #endregion

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="pRangeLow">Lower Value of the range</param>
            /// <param name="pPRefLen">Code length</param>
            /// <param name="pRangeLen">Count extra bits to add to lower value of range</param>
            /// <param name="pLowVal">Is it the lower value</param>
            /// <param name="pOOB">Is Out Of Band</param>
            public HuffLine(int pRangeLow, int pPRefLen, int pRangeLen, bool pLowVal, bool pOOB)
            {
                vRangeLow = pRangeLow;
                vPRefLen = pPRefLen;
                vRangeLen = pRangeLen;
                vIsLowVal = pLowVal;
                vIsOOB = pOOB;
                // The code stays 0 until CreateCodes assigns one, and it remains 0 for lines with
                // prefix length 0.
                vCode = 0;
            }

            /// <summary>
            /// Lower Value of the range
            /// </summary>
            public int RangeLow { get { return vRangeLow; } }

            /// <summary>
            /// Prefix Code Length
            /// </summary>
            public int PRefLen { get { return vPRefLen; } }

            /// <summary>
            /// Count extra bits to add to lower value of range
            /// </summary>
            public int RangeLen { get { return vRangeLen; } }

            /// <summary>
            /// Lower Range is Lower Value
            /// </summary>
            public bool LowVal { get { return vIsLowVal; } }

            /// <summary>
            /// Is Out Of Band
            /// </summary>
            public bool OOB { get { return vIsOOB; } }

            /// <summary>
            /// Huffman Code
            /// </summary>
            public int Code { get { return vCode; } set { vCode = value; } }

            /// <summary>
            /// Override ToString function for debugging (converts the Huffman code to binary) 
            /// </summary>
            /// <returns>String</returns>
            public override string ToString()
            {
                // Convert.ToString with base 2 drops leading zeros, so a 3-bit code 001 prints as
                // "1"; PRefLen is needed to read the full width.
                return Convert.ToString(vCode, 2);
            }
        }
    }
}
