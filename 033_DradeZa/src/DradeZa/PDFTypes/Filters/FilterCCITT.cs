/*
 * Converts images to CCITT fax-coded data and decodes such data back into packed pixel rows.
 * Encode either has GDI+ write a CCITT4-compressed TIFF and pulls its image data out with
 * TiffReader, or walks the image row by row and emits mode and run codes through WriteNewRun and
 * WriteNewBits. Decode reads the input one bit at a time with GetBits, matches codes in nested
 * switch trees inside a small mode machine, and writes each run through WriteNewBit, while
 * LineData keeps the run ends of the current and previous rows for two-dimensional codes. The bit
 * reader and writer state lives in instance fields, so an instance runs one Encode or Decode at a
 * time.
 */
using System;
using System.IO;
using System.Text;

using System.Drawing;
using System.Drawing.Imaging;

using Mirilix.Utilities.IO;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFTypes.Filters.TIFF;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// A PDF stream filter whose parameters come from the explicit constructor, from a parameter
    /// dictionary or from the defaults, and which GetParms turns back into a dictionary. Encode and
    /// Decode both write through memStream, outBuf and outMask; Decode also uses stream, buf,
    /// bitCounts and part1Count, and each call resets the fields it needs before use.
    /// </summary>
    internal class FilterCCITT : APDFFilter
    {
        #region Consts
        /// <summary>
        /// Run bookkeeping for Decode. curLine collects the end offsets of the runs of the row
        /// being decoded and refLine holds those of the previous row. Even indexes close white runs
        /// and odd indexes close black runs, so a row that starts black gets a zero at index 0.
        /// Example: a 10-pixel row that is white 0..3, black 3..5 and white 5..10 is stored as 3,
        /// 5, 10. Switch turns the finished row into the reference row, and LengthOf answers
        /// run-length questions about the reference row for DecodeVR and pass mode.
        /// </summary>
        private class LineData
        {
            #region Private fields
            /// <summary>
            /// Row width in pixels; LengthOf treats any offset at or beyond it as outside the row
            /// and returns 0.
            /// </summary>
            private int    length;
            /// <summary>
            /// Run ends of the row being decoded, filled by Write up to curDataIndex. It has one
            /// slot more than the width because a row of alternating single pixels that starts
            /// black needs the leading zero plus one end per pixel; width 3 with black, white,
            /// black stores 0, 1, 2, 3.
            /// </summary>
            private int[]  curLine;
            /// <summary>
            /// Run ends of the previous row, searched by LengthOf; only the first refCount entries
            /// are valid.
            /// </summary>
            private int[]  refLine;
            /// <summary>
            /// Number of valid entries in refLine; later entries are leftovers from older rows,
            /// since Switch reuses the arrays instead of clearing them.
            /// </summary>
            private int    refCount;
            /// <summary>
            /// Next free slot in curLine and also the count of entries written for this row; 0
            /// means no run has been recorded yet, which Decode checks to skip an EOL at the start
            /// of a row.
            /// </summary>
            private int    curDataIndex;
            #endregion


            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="LineData" /> class.
            /// </summary>
            /// <param name="pLength">The length.</param>
            public LineData(int pLength)
            {
                this.length = pLength;

                // Both arrays get the same size because Switch swaps them and either may become
                // the current line.
                this.curLine = new int[pLength + 1];
                this.refLine = new int[pLength + 1];

                // The reference row starts as one white run spanning the whole width, so the first
                // decoded row is coded against an all-white line and PreviousLine is true for it.
                this.refLine[0] = pLength;
                this.refCount = 1;

                this.curDataIndex = 0;
            }
            #endregion


            #region Public properties
            /// <summary>
            /// Gets the index of the current data.
            /// </summary>
            /// <value>The index of the current data.</value>
            public int CurDataIndex
            {
                // Decode reads this after an EOL in a white run: when it is 0, no run has been
                // recorded for the row yet and the EOL is passed over at once.
                get
                {
                    return this.curDataIndex;
                }
            }

            /// <summary>
            /// Gets the length.
            /// </summary>
            /// <value>The length.</value>
            public int Length
            {
                get
                {
                    return this.length;
                }
            }
            #endregion


            #region Methods
            /// <summary>
            /// Determines whether the reference line holds data.
            /// </summary>
            /// <returns></returns>
            public bool PreviousLine()
            {
                // True when the reference row's first white run is non-empty, that is, its first
                // pixel is white. DecodeVR uses a false result at offset 0 to keep a leading black
                // run of the reference row, so b1 can be found at position 0.
                return refLine[0] != 0;
            }

            /// <summary>
            /// Switches this instance.
            /// </summary>
            public void Switch()
            {
                // The arrays are swapped rather than copied: the finished row becomes the
                // reference, and the old reference array is reused for the next row, whose stale
                // entries do no harm because curDataIndex restarts at 0 and refCount bounds every
                // search.
                int[] temp = refLine;
                this.refLine = curLine;
                this.curLine = temp;
                // The number of entries written for the finished row becomes the search bound for
                // LengthOf on the next row.
                this.refCount = curDataIndex;
                this.curDataIndex = 0;
            }

            /// <summary>
            /// Writes the specified value.
            /// </summary>
            /// <param name="pValue">if set to <c>true</c> [pValue].</param>
            /// <param name="pOffset">The p offset.</param>
            /// <param name="pEndOffset">The p end offset.</param>
            public void Write(bool pValue, int pOffset, int pEndOffset)
            {
                // Empty runs are ignored, so zero-length runs from the decoder leave the list
                // unchanged. The same happens to the first call of LoadLine when the row starts
                // with a zero byte.
                if (pOffset != pEndOffset)
                {
                    // First run of the row. A white run takes slot 0; a black run first stores a
                    // zero-length white run at slot 0, so that even slots stay white and odd slots
                    // stay black.
                    if (curDataIndex == 0)
                    {
                        if (pValue)
                        {
                            curLine[0] = pEndOffset;
                            curDataIndex = 1;
                        }
                        else
                        {
                            curLine[0] = 0;
                            curLine[1] = pEndOffset;
                            curDataIndex = 2;
                        }
                    }
                    else if (((curDataIndex % 2) == 0) != pValue)
                    {
                        // The parity of the next free slot tells which color it must hold, an even
                        // slot being white. When that differs from pValue, the new run has the
                        // same color as the last entry, so that entry's end is moved out instead
                        // of adding an entry. Example: with entries 3, 5 (index 2), Write(false,
                        // 5, 7) finds an even slot and a black run, so entry 1 becomes 7 and the
                        // list is 3, 7.
                        curLine[curDataIndex - 1] = pEndOffset;
                    }
                    else
                    {
                        // The colors alternate here, so the run end is appended and the count
                        // grows by one.
                        curLine[curDataIndex++] = pEndOffset;
                    }
                }
            }

            /// <summary>
            /// Lengths the of.
            /// </summary>
            /// <param name="pOffset">The p offset.</param>
            /// <param name="pValue">if set to <c>true</c> [pValue].</param>
            /// <returns></returns>
            public int LengthOf(int pOffset, bool pValue)
            {
                // Returns how many pixels of color pValue the reference row holds from pOffset to
                // the end of the run that contains pOffset, or 0 when the pixel at pOffset has the
                // other color or pOffset is at or past the width. Run i of the reference row
                // covers refLine[i-1] up to refLine[i], with run 0 starting at 0, so the method
                // looks for the index of the run that contains pOffset and then checks its parity.
                int retLength;

                int findIndex = 0;

                // Offsets at or beyond the width lie outside the row, so no run is reported.
                if (pOffset >= length)
                {
                    retLength = 0;
                }
                else
                {
                    // At offset 0 the containing run is index 0, unless the reference row starts
                    // black and index 0 holds a zero-length white run, in which case the black run
                    // at index 1 is the one.
                    if (pOffset == 0)
                    {
                        if (refLine[0] == 0)
                        {
                            findIndex++;
                        }
                    }
                    else
                    {
                        // Binary search over the used entries: low only moves to entries below
                        // pOffset and high only to entries above it, until the two are adjacent or
                        // an entry equal to pOffset is found.
                        int low = 0;
                        int high = refCount - 1;

                        while ((high - low) > 1)
                        {
                            findIndex = ((high - low) / 2) + low;
                            int findValue = refLine[findIndex];

                            // An entry equal to pOffset ends a run exactly at the pixel, so the
                            // search can stop; the step below moves on to the next run.
                            if (findValue == pOffset)
                            {
                                high = low = findIndex;
                                break;
                            }

                            if (findValue > pOffset)
                            {
                                high = findIndex;
                            }
                            else if (findValue < pOffset)
                            {
                                low = findIndex;
                            }
                        }

                        // Without an exact hit inside the loop, the bracketing entry equal to
                        // pOffset is taken if there is one, otherwise low, the last entry known to
                        // lie below pOffset, or index 0 when the loop never ran.
                        if (high != low)
                        {
                            if (refLine[high] == pOffset)
                            {
                                findIndex = high;
                            }
                            else if (refLine[low] == pOffset)
                            {
                                findIndex = low;
                            }
                            else
                            {
                                findIndex = low;
                            }
                        }

                        // An entry at or below pOffset ends its run before the pixel, so the
                        // containing run is the next index; index 0 is kept only when pOffset lies
                        // before the first run end. Example with entries 3, 5, 10: offset 4 leaves
                        // low at 0, refLine[0] = 3 is not above 4, so the index becomes 1, the
                        // black run 3..5, and LengthOf(4, false) returns 1. Offset 5 hits index 1
                        // exactly and moves to 2, so LengthOf(5, true) returns 10 - 5 = 5.
                        if (findIndex != 0 || pOffset >= refLine[findIndex])
                        {
                            findIndex++;
                        }
                    }

                    if (findIndex == 0)
                    {
                        // Run 0 is always white, so it only counts for a white request, from
                        // pOffset up to its end.
                        retLength = pValue ? refLine[0] - pOffset : 0;
                    }
                    else
                    {
                        // An even index is a white run and an odd one a black run; only a run
                        // whose color equals pValue contributes its remaining length, any other
                        // gives 0.
                        retLength = (findIndex % 2) == 0 == pValue ? refLine[findIndex] - pOffset : 0;
                    }
                }

                return retLength;
            }

            /// <summary>
            /// Fills the current line from a byte row by scanning alternating stretches of nonzero
            /// and zero bytes and passing each stretch's bounds to Write, nonzero stretches with
            /// color pValue and zero stretches with !pValue. When the row starts with a zero byte,
            /// the first nonzero stretch is empty and Write ignores it.
            /// </summary>
            internal void LoadLine(byte[] pLine, bool pValue)
            {
                int start = 0;
                int end = 0;

                int len = pLine.Length;
                int i = 0;

                while (i < len)
                {
                    while (i < len && (pLine[i++] > 0))
                    {
                        end++;
                    }

                    Write(pValue, start, end);
                    start = end = i;

                    if (i < len)
                    {
                        while (i < len && (pLine[i++] == 0))
                        {
                            end++;
                        }

                        Write(!pValue, start, end);
                        start = end = i;
                    }
                }
            }
            #endregion
        }



        /// <summary>
        /// One code word as the encoder sends it. WriteNewBits sends BitCount bits of Value
        /// starting from bit 0, so the first bit on the wire is the least significant one. Example:
        /// (4, 3) sends 0, 0, 1, the bit sequence that the decoder's horizontal-mode branch reads
        /// as a 0 followed by the two bits 01.
        /// </summary>
        private struct CodeItem
        {
            /// <summary>
            /// Code bits, lowest bit first; bits above BitCount are not sent.
            /// </summary>
            public int Value;
            /// <summary>
            /// Number of low bits of Value that WriteNewBits sends.
            /// </summary>
            public int BitCount;

            public CodeItem(int pValue, int pBitCount)
            {
                this.Value = pValue;
                this.BitCount = pBitCount;
            }
        }


        /// <summary>
        /// Keys of the CCITT parameter dictionary, used both by the dictionary constructor and by
        /// GetParms, so both sides always agree on the names.
        /// </summary>
        public const string KEY_K =                    "K";
        public const string KEY_ENDOFLINE =            "EndOfLine";
        public const string KEY_ENCODEDBYTEALIGN =    "EncodedByteAlign";
        public const string KEY_COLUMNS =            "Columns";
        public const string KEY_ROWS =                "Rows";
        public const string KEY_ENDOFBLOCK =        "EndOfBlock";
        public const string KEY_BLACKIS1 =            "BlackIs1";
        public const string KEY_DAMAGEDROWSBEFOREERROR = "DamagedRowsBeforeError";

        /// <summary>
        /// Run codes indexed by run: slots 0..63 hold the codes for lengths 0..63 and slot 63 + n
        /// holds the code for n times 64, with n from 1 to 40, so slot 103 is 2560. WriteNewRun
        /// takes codes from this array when whiteRun is false.
        /// </summary>
        private static CodeItem[] pnTerminatingCodesWhite;
        /// <summary>
        /// Same layout as the other table; WriteNewRun takes codes from this array when whiteRun is
        /// true. Keep that pairing when editing either table.
        /// </summary>
        private static CodeItem[] pnTerminatingCodesBlack;
        /// <summary>
        /// Written after each row when EndOfLine is set, and repeated at the end of the block.
        /// </summary>
        private static CodeItem   pnEOLCode;
        /// <summary>
        /// Mode codes for two-dimensional coding. Encode writes a VR code when a1 lies 1 to 3
        /// pixels right of b1, a VL code when it lies 1 to 3 pixels left, and V0 when they
        /// coincide; pass and horizontal codes cover the other cases.
        /// </summary>
        private static CodeItem   pnPassModeCode;
        private static CodeItem   pnHorizontalModeCode;
        private static CodeItem   pnVerticalM0Code;
        private static CodeItem   pnVR1;
        private static CodeItem   pnVR2;
        private static CodeItem   pnVR3;
        private static CodeItem   pnVL1;
        private static CodeItem   pnVL2;
        private static CodeItem   pnVL3;

        //Enum Constants for cccitt State machine
        private enum CcittModeEnum
        {
            /// <summary>
            /// The next bits are a two-dimensional mode code.
            /// </summary>
            Mode,
            /// <summary>
            /// The next bits are white or black run-length codes, either the pair after a
            /// horizontal-mode code or the runs of a whole one-dimensional row.
            /// </summary>
            HMode,
            /// <summary>
            /// A pass code was handled; the loop turns this back into Mode at the top of the next
            /// iteration.
            /// </summary>
            PMode,
            /// <summary>
            /// A vertical code was handled; like PMode it reverts to Mode at the next iteration,
            /// but unlike a pass it also flips the run color.
            /// </summary>
            VMode
        }

        /// <summary>
        /// Shared pools of 2560 zero bytes and, after the static constructor, 2560 0xFF bytes.
        /// WriteNewBit copies the whole bytes of a long run from them in chunks of at most 2560, so
        /// they are only read after setup.
        /// </summary>
        private static byte[]        bLine0 = new byte[2560];
        private static byte[]        bLine1 = new byte[2560];

        //Uncompress variables
        private int                    bitCounts;
        /// <summary>
        /// Counts rows ended by an EOL with runLength exactly -1 as negative numbers and is reset
        /// to 0 after a normally ended row. Decode stops when it reaches -6, and GetBits also sets
        /// it to -6 when the input ends.
        /// </summary>
        private int                    part1Count;
        /// <summary>
        /// In Decode, skips to the next input byte after each row; in Encode, pads each row's
        /// output to a whole byte when K &lt;= 0.
        /// </summary>
        private bool                   byteAlign;
        /// <summary>
        /// Row width in pixels; Decode sizes LineData with it and clamps runs to it, and the
        /// built-in encoder path overwrites it with the image width.
        /// </summary>
        private int                    columnCount;
        /// <summary>
        /// Number of rows, 0 meaning unknown; Decode stops after this many rows only when
        /// EndOfBlock is false.
        /// </summary>
        private int                    rowCount;
        private int                    damagedRowsBeforeError;
        /// <summary>
        /// Negative selects purely two-dimensional rows, 0 one-dimensional rows, and a positive
        /// value rows each preceded in Decode by a tag bit after the row end that picks the coding.
        /// </summary>
        private int                    K;
        /// <summary>
        /// When true, Encode appends EOL codes after the last row; when false, Decode may stop once
        /// rowCount rows are done.
        /// </summary>
        private bool                   endOfBlock;
        /// <summary>
        /// In Encode, an EOL code follows each row; in Decode, zeros up to the next 1 are skipped
        /// at each row end. Decode turns it on when K &gt; 0 data starts with an EOL.
        /// </summary>
        private bool                   endOfLine;
        /// <summary>
        /// Chooses which output bit value black pixels get in Decode, through blackBit and
        /// whiteBit.
        /// </summary>
        private bool                   blackIs1;
        /// <summary>
        /// Bit values written for black and white pixels; Decode sets them from blackIs1 before
        /// reading any row.
        /// </summary>
        private int                    blackBit;
        private int                    whiteBit;
        /// <summary>
        /// Input of the current Decode call, read one byte at a time by GetBits.
        /// </summary>
        private System.IO.Stream       stream;
        /// <summary>
        /// Output of the current Encode or Decode call; the methods that return it set this field
        /// back to null, except the built-in encoder path.
        /// </summary>
        private BBMemoryStream         memStream;
        /// <summary>
        /// Input byte being consumed, shifted left once per bit so that bit 0x80 always holds the
        /// next unread bit. bitCounts tells how many of its eight bits are used up; 8 means GetBits
        /// must read a new byte.
        /// </summary>
        private int                    buf;
        /// <summary>
        /// Bits collected for the next output byte, with the earliest bit ending up highest.
        /// </summary>
        private int                    outBuf;
        /// <summary>
        /// Number of bits pending in outBuf, from 0 to 7 between calls; reaching 8 writes the byte
        /// and resets both fields.
        /// </summary>
        private int                    outMask;
        #endregion


        #region Static Constructor
        /// <summary>
        /// Builds the shared lookup data once per process: bLine1 becomes 2560 bytes of 0xFF,
        /// replacing the zero array made by its field initializer, and the two 104-entry run tables
        /// and the single mode codes are filled in.
        /// </summary>
        static FilterCCITT()
        {
            #region Initilize lookup tables
            FilterCCITT.bLine1 = new byte[2560];
            for (int i = 0; i < 2560; i++)
            {
                FilterCCITT.bLine1[i] = 0xFF;
            }

            pnTerminatingCodesWhite = new CodeItem[104];
            pnTerminatingCodesBlack = new CodeItem[104];

            // With lowest bit first, 0x800 in 12 bits sends eleven zeros and then a one, the
            // pattern Decode recognises as eleven zeros followed by a closing 1.
            pnEOLCode =					    new CodeItem(0x800, 12);
            pnHorizontalModeCode =			new CodeItem( 4, 3);
            pnPassModeCode =				new CodeItem( 8, 4);
            pnVL3 =							new CodeItem(32, 7);
            pnVL2 =							new CodeItem(16, 6);
            pnVL1 =							new CodeItem( 2, 3);
            pnVerticalM0Code =				new CodeItem( 1, 1);
            pnVR1 =							new CodeItem( 6, 3);
            pnVR2 =							new CodeItem(48, 6);
            pnVR3 =							new CodeItem(96, 7);

            // Slots 0..63 are codes for runs of that length and 64..103 for multiples of 64,
            // matching the index WriteNewRun computes; this table is the one used for white runs.
            pnTerminatingCodesBlack[0] =	new CodeItem(172, 8);
            pnTerminatingCodesBlack[1] =	new CodeItem( 56, 6);
            pnTerminatingCodesBlack[2] =	new CodeItem( 14, 4);
            pnTerminatingCodesBlack[3] =	new CodeItem(  1, 4);
            pnTerminatingCodesBlack[4] =	new CodeItem( 13, 4);
            pnTerminatingCodesBlack[5] =	new CodeItem(  3, 4);
            pnTerminatingCodesBlack[6] =	new CodeItem(  7, 4);
            pnTerminatingCodesBlack[7] =	new CodeItem( 15, 4);
            pnTerminatingCodesBlack[8] =	new CodeItem( 25, 5);
            pnTerminatingCodesBlack[9] =	new CodeItem(  5, 5);
            pnTerminatingCodesBlack[10] =	new CodeItem( 28, 5);
            pnTerminatingCodesBlack[11] =	new CodeItem(  2, 5);
            pnTerminatingCodesBlack[12] =	new CodeItem(  4, 6);
            pnTerminatingCodesBlack[13] =	new CodeItem( 48, 6);
            pnTerminatingCodesBlack[14] =	new CodeItem( 11, 6);
            pnTerminatingCodesBlack[15] =	new CodeItem( 43, 6);
            pnTerminatingCodesBlack[16] =	new CodeItem( 21, 6);
            pnTerminatingCodesBlack[17] =	new CodeItem( 53, 6);
            pnTerminatingCodesBlack[18] =	new CodeItem(114, 7);
            pnTerminatingCodesBlack[19] =	new CodeItem( 24, 7);
            pnTerminatingCodesBlack[20] =	new CodeItem(  8, 7);
            pnTerminatingCodesBlack[21] =	new CodeItem(116, 7);
            pnTerminatingCodesBlack[22] =	new CodeItem( 96, 7);
            pnTerminatingCodesBlack[23] =	new CodeItem( 16, 7);
            pnTerminatingCodesBlack[24] =	new CodeItem( 10, 7);
            pnTerminatingCodesBlack[25] =	new CodeItem(106, 7);
            pnTerminatingCodesBlack[26] =	new CodeItem(100, 7);
            pnTerminatingCodesBlack[27] =	new CodeItem( 18, 7);
            pnTerminatingCodesBlack[28] =	new CodeItem( 12, 7);
            pnTerminatingCodesBlack[29] =	new CodeItem( 64, 8);
            pnTerminatingCodesBlack[30] =	new CodeItem(192, 8);
            pnTerminatingCodesBlack[31] =	new CodeItem( 88, 8);
            pnTerminatingCodesBlack[32] =	new CodeItem(216, 8);
            pnTerminatingCodesBlack[33] =	new CodeItem( 72, 8);
            pnTerminatingCodesBlack[34] =	new CodeItem(200, 8);
            pnTerminatingCodesBlack[35] =	new CodeItem( 40, 8);
            pnTerminatingCodesBlack[36] =	new CodeItem(168, 8);
            pnTerminatingCodesBlack[37] =	new CodeItem(104, 8);
            pnTerminatingCodesBlack[38] =	new CodeItem(232, 8);
            pnTerminatingCodesBlack[39] =	new CodeItem( 20, 8);
            pnTerminatingCodesBlack[40] =	new CodeItem(148, 8);
            pnTerminatingCodesBlack[41] =	new CodeItem( 84, 8);
            pnTerminatingCodesBlack[42] =	new CodeItem(212, 8);
            pnTerminatingCodesBlack[43] =	new CodeItem( 52, 8);
            pnTerminatingCodesBlack[44] =	new CodeItem(180, 8);
            pnTerminatingCodesBlack[45] =	new CodeItem( 32, 8);
            pnTerminatingCodesBlack[46] =	new CodeItem(160, 8);
            pnTerminatingCodesBlack[47] =	new CodeItem( 80, 8);
            pnTerminatingCodesBlack[48] =	new CodeItem(208, 8);
            pnTerminatingCodesBlack[49] =	new CodeItem( 74, 8);
            pnTerminatingCodesBlack[50] =	new CodeItem(202, 8);
            pnTerminatingCodesBlack[51] =	new CodeItem( 42, 8);
            pnTerminatingCodesBlack[52] =	new CodeItem(170, 8);
            pnTerminatingCodesBlack[53] =	new CodeItem( 36, 8);
            pnTerminatingCodesBlack[54] =	new CodeItem(164, 8);
            pnTerminatingCodesBlack[55] =	new CodeItem( 26, 8);
            pnTerminatingCodesBlack[56] =	new CodeItem(154, 8);
            pnTerminatingCodesBlack[57] =	new CodeItem( 90, 8);
            pnTerminatingCodesBlack[58] =	new CodeItem(218, 8);
            pnTerminatingCodesBlack[59] =	new CodeItem( 82, 8);
            pnTerminatingCodesBlack[60] =	new CodeItem(210, 8);
            pnTerminatingCodesBlack[61] =	new CodeItem( 76, 8);
            pnTerminatingCodesBlack[62] =	new CodeItem(204, 8);
            pnTerminatingCodesBlack[63] =	new CodeItem( 44, 8);
            pnTerminatingCodesBlack[64] =	new CodeItem( 27, 5);
            pnTerminatingCodesBlack[65] =	new CodeItem(  9, 5);
            pnTerminatingCodesBlack[66] =	new CodeItem( 58, 6);
            pnTerminatingCodesBlack[67] =	new CodeItem(118, 7);
            pnTerminatingCodesBlack[68] =	new CodeItem(108, 8);
            pnTerminatingCodesBlack[69] =	new CodeItem(236, 8);
            pnTerminatingCodesBlack[70] =	new CodeItem( 38, 8);
            pnTerminatingCodesBlack[71] =	new CodeItem(166, 8);
            pnTerminatingCodesBlack[72] =	new CodeItem( 22, 8);
            pnTerminatingCodesBlack[73] =	new CodeItem(230, 8);
            pnTerminatingCodesBlack[74] =	new CodeItem(102, 9);
            pnTerminatingCodesBlack[75] =	new CodeItem(358, 9);
            pnTerminatingCodesBlack[76] =	new CodeItem(150, 9);
            pnTerminatingCodesBlack[77] =	new CodeItem(406, 9);
            pnTerminatingCodesBlack[78] =	new CodeItem( 86, 9);
            pnTerminatingCodesBlack[79] =	new CodeItem(342, 9);
            pnTerminatingCodesBlack[80] =	new CodeItem(214, 9);
            pnTerminatingCodesBlack[81] =	new CodeItem(470, 9);
            pnTerminatingCodesBlack[82] =	new CodeItem( 54, 9);
            pnTerminatingCodesBlack[83] =	new CodeItem(310, 9);
            pnTerminatingCodesBlack[84] =	new CodeItem(182, 9);
            pnTerminatingCodesBlack[85] =	new CodeItem(438, 9);
            pnTerminatingCodesBlack[86] =	new CodeItem( 50, 9);
            pnTerminatingCodesBlack[87] =	new CodeItem(306, 9);
            pnTerminatingCodesBlack[88] =	new CodeItem(178, 9);
            pnTerminatingCodesBlack[89] =	new CodeItem(  6, 6);
            pnTerminatingCodesBlack[90] =	new CodeItem(434, 9);
            pnTerminatingCodesBlack[91] =	new CodeItem(128, 11);
            pnTerminatingCodesBlack[92] =	new CodeItem(384, 11);
            pnTerminatingCodesBlack[93] =	new CodeItem(1408, 11);
            pnTerminatingCodesBlack[94] =	new CodeItem(1152, 12);
            pnTerminatingCodesBlack[95] =	new CodeItem(3200, 12);
            pnTerminatingCodesBlack[96] =	new CodeItem(640, 12);
            pnTerminatingCodesBlack[97] =	new CodeItem(2688, 12);
            pnTerminatingCodesBlack[98] =	new CodeItem(1664, 12);
            pnTerminatingCodesBlack[99] =	new CodeItem(3712, 12);
            pnTerminatingCodesBlack[100] =	new CodeItem(896, 12);
            pnTerminatingCodesBlack[101] =	new CodeItem(2944, 12);
            pnTerminatingCodesBlack[102] =	new CodeItem(1920, 12);
            pnTerminatingCodesBlack[103] =	new CodeItem(3968, 12);

            // Same index layout as the table above; WriteNewRun uses this one for black runs.
            pnTerminatingCodesWhite[0] =	new CodeItem(944, 10);
            pnTerminatingCodesWhite[1] =	new CodeItem(  2,  3);
            pnTerminatingCodesWhite[2] =	new CodeItem(  3,  2);
            pnTerminatingCodesWhite[3] =	new CodeItem(  1,  2);
            pnTerminatingCodesWhite[4] =	new CodeItem(  6,  3);
            pnTerminatingCodesWhite[5] =	new CodeItem( 12,  4);
            pnTerminatingCodesWhite[6] =	new CodeItem(  4,  4);
            pnTerminatingCodesWhite[7] =	new CodeItem( 24,  5);
            pnTerminatingCodesWhite[8] =	new CodeItem( 40,  6);
            pnTerminatingCodesWhite[9] =	new CodeItem(  8,  6);
            pnTerminatingCodesWhite[10] =	new CodeItem( 16,  7);
            pnTerminatingCodesWhite[11] =	new CodeItem( 80,  7);
            pnTerminatingCodesWhite[12] =	new CodeItem(112,  7);
            pnTerminatingCodesWhite[13] =	new CodeItem( 32,  8);
            pnTerminatingCodesWhite[14] =	new CodeItem(224,  8);
            pnTerminatingCodesWhite[15] =	new CodeItem( 48,  9);
            pnTerminatingCodesWhite[16] =	new CodeItem(928, 10);
            pnTerminatingCodesWhite[17] =	new CodeItem( 96, 10);
            pnTerminatingCodesWhite[18] =	new CodeItem( 64, 10);
            pnTerminatingCodesWhite[19] =	new CodeItem( 1840, 11);
            pnTerminatingCodesWhite[20] =	new CodeItem( 176, 11);
            pnTerminatingCodesWhite[21] =	new CodeItem( 432, 11);
            pnTerminatingCodesWhite[22] =	new CodeItem( 1888, 11);
            pnTerminatingCodesWhite[23] =	new CodeItem( 160, 11);
            pnTerminatingCodesWhite[24] =	new CodeItem( 1856, 11);
            pnTerminatingCodesWhite[25] =	new CodeItem( 192, 11);
            pnTerminatingCodesWhite[26] =	new CodeItem( 1328, 12);
            pnTerminatingCodesWhite[27] =	new CodeItem( 3376, 12);
            pnTerminatingCodesWhite[28] =	new CodeItem(  816, 12);
            pnTerminatingCodesWhite[29] =	new CodeItem( 2864, 12);
            pnTerminatingCodesWhite[30] =	new CodeItem(  352, 12);
            pnTerminatingCodesWhite[31] =	new CodeItem( 2400, 12);
            pnTerminatingCodesWhite[32] =	new CodeItem( 1376, 12);
            pnTerminatingCodesWhite[33] =	new CodeItem( 3424, 12);
            pnTerminatingCodesWhite[34] =	new CodeItem( 1200, 12);
            pnTerminatingCodesWhite[35] =	new CodeItem( 3248, 12);
            pnTerminatingCodesWhite[36] =	new CodeItem(  688, 12);
            pnTerminatingCodesWhite[37] =	new CodeItem( 2736, 12);
            pnTerminatingCodesWhite[38] =	new CodeItem( 1712, 12);
            pnTerminatingCodesWhite[39] =	new CodeItem( 3760, 12);
            pnTerminatingCodesWhite[40] =	new CodeItem(  864, 12);
            pnTerminatingCodesWhite[41] =	new CodeItem( 2912, 12);
            pnTerminatingCodesWhite[42] =	new CodeItem( 1456, 12);
            pnTerminatingCodesWhite[43] =	new CodeItem( 3504, 12);
            pnTerminatingCodesWhite[44] =	new CodeItem(  672, 12);
            pnTerminatingCodesWhite[45] =	new CodeItem( 2720, 12);
            pnTerminatingCodesWhite[46] =	new CodeItem( 1696, 12);
            pnTerminatingCodesWhite[47] =	new CodeItem( 3744, 12);
            pnTerminatingCodesWhite[48] =	new CodeItem(  608, 12);
            pnTerminatingCodesWhite[49] =	new CodeItem( 2656, 12);
            pnTerminatingCodesWhite[50] =	new CodeItem( 1184, 12);
            pnTerminatingCodesWhite[51] =	new CodeItem( 3232, 12);
            pnTerminatingCodesWhite[52] =	new CodeItem(  576, 12);
            pnTerminatingCodesWhite[53] =	new CodeItem( 3776, 12);
            pnTerminatingCodesWhite[54] =	new CodeItem(  448, 12);
            pnTerminatingCodesWhite[55] =	new CodeItem( 3648, 12);
            pnTerminatingCodesWhite[56] =	new CodeItem(  320, 12);
            pnTerminatingCodesWhite[57] =	new CodeItem(  416, 12);
            pnTerminatingCodesWhite[58] =	new CodeItem( 2464, 12);
            pnTerminatingCodesWhite[59] =	new CodeItem( 3392, 12);
            pnTerminatingCodesWhite[60] =	new CodeItem(  832, 12);
            pnTerminatingCodesWhite[61] =	new CodeItem( 1440, 12);
            pnTerminatingCodesWhite[62] =	new CodeItem( 1632, 12);
            pnTerminatingCodesWhite[63] =	new CodeItem( 3680, 12);
            // Slot 64 is the first multiple-of-64 code, for a run of 64, reached by (64 / 64) +
            // 63.
            pnTerminatingCodesWhite[64] =	new CodeItem(  960, 10);
            pnTerminatingCodesWhite[65] =	new CodeItem(  304, 12);
            pnTerminatingCodesWhite[66] =	new CodeItem( 2352, 12);
            pnTerminatingCodesWhite[67] =	new CodeItem( 3488, 12);
            pnTerminatingCodesWhite[68] =	new CodeItem( 3264, 12);
            pnTerminatingCodesWhite[69] =	new CodeItem(  704, 12);
            pnTerminatingCodesWhite[70] =	new CodeItem( 2752, 12);
            pnTerminatingCodesWhite[71] =	new CodeItem( 1728, 13);
            pnTerminatingCodesWhite[72] =	new CodeItem( 5824, 13);
            pnTerminatingCodesWhite[73] =	new CodeItem( 2624, 13);
            pnTerminatingCodesWhite[74] =	new CodeItem( 6720, 13);
            pnTerminatingCodesWhite[75] =	new CodeItem( 1600, 13);
            pnTerminatingCodesWhite[76] =	new CodeItem( 5696, 13);
            pnTerminatingCodesWhite[77] =	new CodeItem( 2496, 13);
            pnTerminatingCodesWhite[78] =	new CodeItem( 6592, 13);
            pnTerminatingCodesWhite[79] =	new CodeItem( 1472, 13);
            pnTerminatingCodesWhite[80] =	new CodeItem( 5568, 13);
            pnTerminatingCodesWhite[81] =	new CodeItem( 3520, 13);
            pnTerminatingCodesWhite[82] =	new CodeItem( 7616, 13);
            pnTerminatingCodesWhite[83] =	new CodeItem( 2368, 13);
            pnTerminatingCodesWhite[84] =	new CodeItem( 6464, 13);
            pnTerminatingCodesWhite[85] =	new CodeItem( 1344, 13);
            pnTerminatingCodesWhite[86] =	new CodeItem( 5440, 13);
            pnTerminatingCodesWhite[87] =	new CodeItem( 2880, 13);
            pnTerminatingCodesWhite[88] =	new CodeItem( 6976, 13);
            pnTerminatingCodesWhite[89] =	new CodeItem( 1216, 13);
            pnTerminatingCodesWhite[90] =	new CodeItem( 5312, 13);
            // Slots 91 to 103 hold the same values in both tables, so runs of 1792 (slot 63 + 28)
            // and up use one code set for both colors, as the decoder's two code trees also do.
            pnTerminatingCodesWhite[91] =	new CodeItem(  128, 11);
            pnTerminatingCodesWhite[92] =	new CodeItem(  384, 11);
            pnTerminatingCodesWhite[93] =	new CodeItem( 1408, 11);
            pnTerminatingCodesWhite[94] =	new CodeItem( 1152, 12);
            pnTerminatingCodesWhite[95] =	new CodeItem( 3200, 12);
            pnTerminatingCodesWhite[96] =	new CodeItem(  640, 12);
            pnTerminatingCodesWhite[97] =	new CodeItem( 2688, 12);
            pnTerminatingCodesWhite[98] =	new CodeItem( 1664, 12);
            pnTerminatingCodesWhite[99] =	new CodeItem( 3712, 12);
            pnTerminatingCodesWhite[100] =	new CodeItem(  896, 12);
            pnTerminatingCodesWhite[101] =	new CodeItem( 2944, 12);
            pnTerminatingCodesWhite[102] =	new CodeItem( 1920, 12);
            pnTerminatingCodesWhite[103] =	new CodeItem( 3968, 12);
            #endregion
        }
        #endregion


        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterCCITT"/> class.
        /// </summary>
        /// <param name="pK">The p K.</param>
        /// <param name="pEndOfLine">if set to <c>true</c> [p end of line].</param>
        /// <param name="pEncodedByteAlign">if set to <c>true</c> [p encoded byte align].</param>
        /// <param name="pColumns">The p columns.</param>
        /// <param name="pRows">The p rows.</param>
        /// <param name="pEndOfBlock">if set to <c>true</c> [p end of block].</param>
        /// <param name="pBlackIs1">if set to <c>true</c> [p black is1].</param>
        /// <param name="pDamagedRowsBeforeError">The p damaged rows before error.</param>
        public FilterCCITT(int pK, bool pEndOfLine, bool pEncodedByteAlign, int pColumns, int pRows, bool pEndOfBlock, bool pBlackIs1, int pDamagedRowsBeforeError)
        {
            // Takes every parameter as given, without range checks and without calling
            // InitilizeDefaultValues.
            this.K = pK;
            this.endOfLine = pEndOfLine;
            this.byteAlign = pEncodedByteAlign;
            this.columnCount = pColumns;
            this.rowCount = pRows;
            this.endOfBlock = pEndOfBlock;
            this.blackIs1 = pBlackIs1;
            this.damagedRowsBeforeError = pDamagedRowsBeforeError;

            this.stream = null;
            this.memStream = null;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="FilterCCITT"/> class.
        /// </summary>
        /// <param name="pDoc">The p doc.</param>
        /// <param name="pParams">The p params.</param>
        public FilterCCITT(Document pDoc, PDFDictionary pParams)
        {
            // Starts from the defaults and then overrides each parameter whose dictionary entry
            // resolves to the expected PDF type; entries that are missing or of another type keep
            // the default.
            InitilizeDefaultValues();

            // With no parameter dictionary the defaults stand.
            if (pParams != null)
            {
                PDFObject o = null;

                o = pDoc.ResolveObject(pParams[KEY_K]);
                if (o != null && o is PDFNumber)
                    this.K = (o as PDFNumber).ValueInt;
                
                o = pDoc.ResolveObject(pParams[KEY_ENDOFLINE]);
                if (o != null && o is PDFBool)
                    this.endOfLine = (o as PDFBool).Value;

                o = pDoc.ResolveObject(pParams[KEY_COLUMNS]);
                // Columns is taken only when positive, so zero or negative widths keep 1728.
                if (o != null && o is PDFNumber && (o as PDFNumber).ValueInt > 0) 
                    this.columnCount = (o as PDFNumber).ValueInt;

                o = pDoc.ResolveObject(pParams[KEY_ROWS]);
                if (o != null && o is PDFNumber) 
                    this.rowCount = (o as PDFNumber).ValueInt;

                o = pDoc.ResolveObject(pParams[KEY_ENDOFBLOCK]);
                if (o != null && o is PDFBool) 
                    this.endOfBlock = (o as PDFBool).Value;

                o = pDoc.ResolveObject(pParams[KEY_BLACKIS1]);
                if (o != null && o is PDFBool) 
                    this.blackIs1 = (o as PDFBool).Value;

                o = pDoc.ResolveObject(pParams[KEY_DAMAGEDROWSBEFOREERROR]);
                if (o != null && o is PDFNumber) 
                    this.damagedRowsBeforeError = (o as PDFNumber).ValueInt;


                // EncodedByteAlign is read only for K < 0, or for K = 0 when the width or
                // EndOfBlock differs from the defaults; otherwise it stays false. Example: K = 0
                // with Columns 1728 and EndOfBlock true ignores the entry, while K = 0 with
                // Columns 2048 reads it. For K > 0 it is never read.
                if (this.K < 0 || (this.K == 0 && (this.columnCount != 1728 || !this.endOfBlock)))
                {
                    o = pDoc.ResolveObject(pParams[KEY_ENCODEDBYTEALIGN]);
                    if (o != null && o is PDFBool)
                        this.byteAlign = (o as PDFBool).Value;
                }
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="FilterCCITT"/> class.
        /// </summary>
        public FilterCCITT()
        {
            // Used when the filter is created without parameters, for example before encoding.
            InitilizeDefaultValues();
        }

        /// <summary>
        /// Initilizes the default values.
        /// </summary>
        private void InitilizeDefaultValues()
        {
            // Defaults: one-dimensional coding, no EOLs and no byte alignment, 1728 columns,
            // unknown row count, EOLs at the end of the block, black decoded as 0, and no
            // damaged-row limit.
            this.K = 0;
            this.endOfLine = false;
            this.byteAlign = false;
            this.columnCount = 1728;
            this.rowCount = 0;
            this.endOfBlock = true;
            this.blackIs1 = false;
            this.damagedRowsBeforeError = 0;

            this.stream = null;
            this.memStream = null;
        }
        #endregion


        #region Methods
        /// <summary>
        /// Gets the parms.
        /// </summary>
        /// <returns></returns>
        internal override PDFDictionary GetParms()
        {
            // K and Columns are always written; the other entries only when they differ from the
            // defaults set in InitilizeDefaultValues. DamagedRowsBeforeError is never written.
            PDFDictionary dict = new PDFDictionary();
            
            dict[KEY_K] = new PDFNumber(this.K);

            if (this.endOfLine)
                dict[KEY_ENDOFLINE] = new PDFBool(true);
                        
            if (this.byteAlign)
                dict[KEY_ENCODEDBYTEALIGN] = new PDFBool(true);
                        
            dict[KEY_COLUMNS] = new PDFNumber(this.columnCount);

            if (this.rowCount > 0)
                dict[KEY_ROWS] = new PDFNumber(this.rowCount);

            if (!this.endOfBlock)
                dict[KEY_ENDOFBLOCK] = new PDFBool(false);

            if (this.blackIs1)
                dict[KEY_BLACKIS1] = new PDFBool(true);

            return dict;
        }
        #endregion


        #region Coding API
        /// <summary>
        /// Encodes the specified p draw image.
        /// </summary>
        /// <param name="pDrawImage">The p draw image.</param>
        /// <returns></returns>
        public override Stream Encode(ADrawImage pDrawImage)
        {
            // Chooses the coding path from Major + Minor / 10 of the OS version: up to 6.0 GDI+
            // writes the data, later versions use the coder below. Example: version 6.0 gives 6.0
            // and takes this branch, 6.1 gives 6.1 and takes the other.
            Version winVer = System.Environment.OSVersion.Version;
            float whatOSV = winVer.Major + (winVer.Minor / 10f);

            if (whatOSV <= 6)
            {
                // Looks for the installed image encoder whose MIME type is image/tiff.
                ImageCodecInfo tiffEncoder = null;
                foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
                {
                    if (info.MimeType == "image/tiff")
                    {
                        tiffEncoder = info;
                        break;
                    }
                }

                unsafe
                {
                    try
                    {
                        // LockBits hands over the pixels as 1-bit indexed data. fixed pins the
                        // array, so the Bitmap built over its address stays valid while it is
                        // saved, and the finally block calls UnlockBits even when saving throws.
                        fixed (byte* p = pDrawImage.LockBits(PixelFormat.Format1bppIndexed))
                        {
                            Bitmap bmp = pDrawImage.GetBitmap(new IntPtr(p));

                            EncoderParameters par = new EncoderParameters(1);
                            // The only encoder setting is the compression, set to CCITT4.
                            par.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionCCITT4);

                            this.memStream = new BBMemoryStream();
                            // The bitmap wraps the pinned pixel memory, so it is saved and
                            // disposed inside the fixed block, before the array is unpinned.
                            bmp.Save(this.memStream, tiffEncoder, par);
                            bmp.Dispose();

                            // TiffReader takes the image data out of the TIFF container, and that
                            // data replaces the whole TIFF as the result.
                            TiffReader t = new TiffReader(this.memStream);
                            this.memStream = new BBMemoryStream(t.GetData());
                            t.Close();
                        }
                    }
                    finally
                    {
                        pDrawImage.UnlockBits();
                    }
                }

                // memStream is cleared so that the instance keeps no reference to the returned
                // stream.
                BBMemoryStream retStream = this.memStream;
                this.memStream = null;
                return retStream;
            }
            else
            {
                // Built-in coder: each row is converted to one byte per pixel, where nonzero means
                // white and 0 black, and coded against the previous row.
                this.memStream = new BBMemoryStream();
                // The width is taken from the image, so GetParms afterwards reports the width that
                // was coded.
                this.columnCount = pDrawImage.Width;
                this.outBuf = 0; this.outMask = 0;
                #region Encoding function

                byte[] inLine = new byte[this.columnCount];
                byte[] refLine = new byte[this.columnCount];
                // The reference row for the first row is all white (nonzero), so the first row of
                // two-dimensional data is coded against white.
                for (int i = 0; i < columnCount; i++)
                    refLine[i] = 0xFF;

                int rows = pDrawImage.Height;

                bool whiteRun = true;
                int a0;
                int run = 0;
                // && binds tighter than ||, so this reads as (8-bit indexed with at most two
                // palette entries) or 1-bit indexed. Rows of such images are used as converted;
                // all others are thresholded below.
                bool copyImage = pDrawImage.PixelFormat == PixelFormat.Format8bppIndexed && pDrawImage.PaletteEntriesGet().Length <= 2 || pDrawImage.PixelFormat == PixelFormat.Format1bppIndexed;

                for (int currentRowIndex = 0; currentRowIndex < rows ; currentRowIndex++)
                {
                    #region Colonni per ogni riga
                    // The converted row is taken from the return value, so an array returned by
                    // the conversion replaces the buffer passed in.
                    inLine = pDrawImage.ConvertPixelFormatRow(inLine, PixelFormat.Format8bppIndexed, currentRowIndex);

                    if (!copyImage)
                    {
                        for (int c1 = 0; c1 < this.columnCount; c1++)
                        {
                            // Threshold: values above 128 become white (0xFF), the rest black (0).
                            // Example: 129 becomes white, 128 black.
                            inLine[c1] = (byte)(inLine[c1] > 128 ? 0xFF : 0x00);
                        }
                    }

                    // Every row starts with a white run, which may be empty when the first pixel
                    // is black.
                    whiteRun = true;
                    run = 0;

                    if (K < 0) //2D encoding
                    {
                        // a0 is the coding position in inLine and a0Pos the same position as used
                        // on refLine. b1 holds the distance from a0 to the next color change in
                        // inLine (a1 - a0), and b1Pos the distance from a0Pos to the reference
                        // change b1, later to b2.
                        int a0Pos = 0;
                        int b1Pos = 0;
                        a0 = 0;
                        int b1 = 0;

                        while (a0 < this.columnCount)
                        {
                            // V gives a1 - a0 on the coding row and b1 - a0Pos on the reference
                            // row, both for the current run color.
                            b1 = V(inLine, whiteRun, a0);
                            b1Pos = V(refLine, whiteRun, a0Pos);
                            
                            // At the very start of a row whose first pixel is black, vertical and
                            // pass codes are skipped and horizontal mode is used, which then
                            // begins with a zero-length white run.
                            if (a0 != 0 || inLine[0] != 0)
                            {

                                // differ is b1 - a1 in pixel positions; positive means a1 lies
                                // left of b1. Example: a0 = 10, a1 = 14 and b1 = 12 give 12 - 14 =
                                // -2 and the VR2 code.
                                int differ = a0Pos + b1Pos - (a0 + b1);
                                if (Math.Abs(differ) <= 3)
                                {
                                    switch (differ)
                                    {
                                        case -3:
                                            WriteNewBits(pnVR3);
                                            break;
                                        case -2:
                                            WriteNewBits(pnVR2);
                                            break;
                                        case -1:
                                            WriteNewBits(pnVR1);
                                            break;
                                        case 0:
                                            WriteNewBits(pnVerticalM0Code);
                                            break;
                                        case 1:
                                            WriteNewBits(pnVL1);
                                            break;
                                        case 2:
                                            WriteNewBits(pnVL2);
                                            break;
                                        case 3:
                                            WriteNewBits(pnVL3);
                                            break;
                                    }

                                    // After a vertical code a0 moves to a1 and the color flips,
                                    // because a1 is always a change of color on the coding row.
                                    a0 += b1;
                                    a0Pos = a0;
                                    whiteRun = !whiteRun;
                                    continue;
                                }

                                // From b1, reference pixels of the opposite color are skipped to
                                // reach b2, the next change back to the current color; b1Pos then
                                // holds b2 - a0Pos.
                                int lb1 = b1Pos + a0Pos;
                                while (lb1 < this.columnCount && (refLine[lb1] > 0) != whiteRun)
                                {
                                    lb1++;
                                }

                                b1Pos = lb1 - a0Pos;

                                // Pass mode when b2 lies left of a1: a0 jumps to b2 and the color
                                // stays, because the current run continues past b2.
                                if ((a0Pos + b1Pos) < (a0 + b1))
                                {
                                    this.WriteNewBits(pnPassModeCode);
                                    a0 = a0Pos + b1Pos;
                                    a0Pos = a0;
                                    continue;
                                }
                            }

                            // Horizontal mode: after its code come two run lengths starting at a0,
                            // first of the current color, then of the other.
                            this.WriteNewBits(pnHorizontalModeCode);

                            // runsLeft counts the runs of the pair still to emit; run is the
                            // length of the run being scanned.
                            int runsLeft = 2;
                            run = 0;

                            int pos = a0;
                            while (pos < this.columnCount && runsLeft > 0)
                            {
                                // A white pixel either extends a white run or, after a black run,
                                // closes it: that run is written, a0 moves past it, and the new
                                // white run starts with this pixel already counted.
                                if (inLine[pos] != 0)
                                {
                                    if (whiteRun)
                                    {
                                        run++;
                                    }
                                    else
                                    {
                                        WriteNewRun(run, whiteRun);
                                        a0 += run;
                                        run = 1;
                                        whiteRun = true;
                                        runsLeft--;
                                    }
                                }
                                else if (!whiteRun)
                                {
                                    // A black pixel during a black run extends it.
                                    run++;
                                }
                                else
                                {
                                    // A black pixel after a white run closes that run the same
                                    // way; at the start of a row whose first pixel is black this
                                    // writes the zero-length white run.
                                    WriteNewRun(run, whiteRun);
                                    a0 += run;
                                    run = 1;
                                    whiteRun = false;
                                    runsLeft--;
                                }

                                pos++;
                            }

                            // When the row ends before both runs are closed, the pending run and,
                            // where needed, a zero-length run are written so the pair is complete.
                            // Each one flips the color, so after two runs the color is back where
                            // it started. Example: a0 at the last 5 pixels, all white, writes
                            // white 5 and then black 0.
                            while (runsLeft > 0)
                            {
                                WriteNewRun(run, whiteRun);
                                a0 += run;
                                run = 0;
                                whiteRun = !whiteRun;
                                runsLeft--;
                            }

                            // The reference position follows a0 so the next V call on refLine
                            // starts at the same place.
                            a0Pos = a0;
                        }
                    }
                    else if (K == 0) //1D encoding
                    {
                        // One-dimensional coding walks the row and writes a run code at every
                        // color change; the row always starts with a white run, of length 0 when
                        // pixel 0 is black.
                        for (int c1 = 0; c1 < this.columnCount; ++c1)
                        {
                            byte column = inLine[c1];
                            if (column != 0)
                            {
                                if (whiteRun)
                                {
                                    run++;
                                }
                                else
                                {
                                    WriteNewRun(run, whiteRun);
                                    run = 1;
                                    whiteRun = true;
                                }
                            }
                            else
                            {
                                if (!whiteRun)
                                {
                                    run++;
                                }
                                else
                                {
                                    WriteNewRun(run, whiteRun);
                                    run = 1;
                                    whiteRun = false;
                                }
                            }
                        }

                        // The last run of the row has no color change after it, so it is written
                        // once the loop ends.
                        WriteNewRun(run, whiteRun);
                    }

                    //flush the Line
                    if (K <= 0 && endOfLine)
                    {
                        // An EOL closes the row when EndOfLine is set; this applies to both the
                        // one- and two-dimensional coding above.
                        WriteNewBits(pnEOLCode);
                    }

                    if (K <= 0 && byteAlign)
                    {
                        // Byte alignment pads the last partial byte of the row with zero bits, so
                        // the next row starts on a byte boundary.
                        FlushNewBits();
                    }

                    //swap line pointers
                    byte[] tempLine = refLine;
                    // The coded row becomes the reference row; the old reference array is handed
                    // to the conversion as the buffer for the next row.
                    refLine = inLine;
                    inLine = tempLine;
                    #endregion
                }


                // The block ends with six EOL codes in a row; when each row already ended with
                // one, five more make six.
                if (this.endOfBlock)
                {
                    int extraEOLs = 6;
                    if (endOfLine)
                    {
                        extraEOLs = 5;
                    }

                    for (int c1 = 0; c1 < extraEOLs; c1++)
                    {
                        WriteNewBits(pnEOLCode);
                    }
                }

                // The partial last byte is padded with zero bits and written, then the stream is
                // rewound so the caller reads from the start.
                FlushNewBits();
                // The last partial byte is written before the stream is rewound, and the caller
                // gets the stream positioned at its start.
                this.memStream.Position = 0;

                return this.memStream;
                #endregion
            }
        }

        /// <summary>
        /// Counts pixels from a0 to where the next run of pColor in pLine ends: pixels not of
        /// pColor are skipped first, then those of pColor; nonzero bytes are white. The first skip
        /// is left out only at position 0 when pixel 0 is black, so a white request there returns
        /// 0. Example: a row white 0..4 and black 4..9 gives 4 for white from 0, and 9 for black
        /// from 0, since the white pixels are skipped first.
        /// </summary>
        private int V(byte[] pLine, bool pColor, int a0)
        {
            int begin = a0;

            int length = pLine.Length;

            if (begin != 0 || pLine[0] != 0)
            {
                while (begin < length && ((pLine[begin] > 0) != pColor)) 
                {
                    begin++;
                }
            }

            while (begin < length && ((pLine[begin] > 0) == pColor)) 
            {
                begin++;
            }

            return (begin - a0);
        }

        /// <summary>
        /// Writes the codes for one run. Below 64 it is a single code; up to 2560 a code for the
        /// multiple of 64 followed by one for the remainder; longer runs send the 2560 code and
        /// recurse on the rest. Examples: 130 sends slot 65 then slot 2; 128 sends 65 then 0; 3000
        /// sends 103, then 69 for the remaining 440, then 56.
        /// </summary>
        private void WriteNewRun(int run, bool whiteRun)
        {
            if (run < 64)
            {
                if (whiteRun)
                {
                    // The table named for the other color is the one used here; the pairing is
                    // kept throughout this method.
                    WriteNewBits(pnTerminatingCodesBlack[run]);
                }
                else
                {
                    WriteNewBits(pnTerminatingCodesWhite[run]);
                }

                return;
            }

            if (run <= 2560)
            {
                // run / 64 counts the whole multiples of 64 and 63 shifts that count onto the
                // slots after the 64 single-length codes. Example: run 200 gives 3 + 63 = 66, and
                // 200 % 64 = 8 follows.
                int terminatingCode = (run / 64) + 63;
                if (whiteRun)
                {
                    WriteNewBits(pnTerminatingCodesBlack[terminatingCode]);
                }
                else
                {
                    WriteNewBits(pnTerminatingCodesWhite[terminatingCode]);
                }


                // The remainder is below 64, so the recursion ends with one more code, even when
                // the remainder is 0.
                WriteNewRun(run % 64, whiteRun);
                return;
            }

            if (whiteRun)
            {
                WriteNewBits(pnTerminatingCodesBlack[103]);
            }
            else
            {
                WriteNewBits(pnTerminatingCodesWhite[103]);
            }

            // Each pass removes 2560 pixels until the rest fits the cases above.
            WriteNewRun(run - 2560, whiteRun);
        }

        /// <summary>
        /// Decodes the specified p stream.
        /// </summary>
        /// <param name="pStream">The p stream.</param>
        /// <param name="pGetRaw">if set to <c>true</c> [p get raw].</param>
        /// <returns></returns>
        public override Stream Decode(Stream pStream, bool pGetRaw)
        {
            // Each call starts a new output stream and resets the bit reader and writer; bitCounts
            // = 8 makes the first GetBits read a byte.
            this.memStream = new BBMemoryStream(this.columnCount);

            this.stream = pStream;

            this.buf = 0;
            this.bitCounts = 8;

            this.outBuf = 0;
            this.outMask = 0;

            // Run codes are expected first by default, which covers K = 0 data and the first row
            // of K > 0 data.
            CcittModeEnum ccittMode = CcittModeEnum.HMode;
            bool runIsWhite = true;
            int runLength = 0;
            int a0 = 0;
            int rowsDecoded = 0;
            int b2;

            // Purely two-dimensional data starts with a mode code.
            if (this.K < 0)
            {
                //2DEncoding, force LineEncoding on first mode
                ccittMode = CcittModeEnum.Mode;
            }
            else if (this.K > 0)
            {
                // Counts leading zero bits up to the first 1. Eleven or more mean the data opens
                // with an EOL, which stays consumed and turns EndOfLine on; fewer mean no EOL, so
                // the saved position and the bit reader state are restored. GetBits returns -1 at
                // the end of input, which also ends the loop.
                long p = this.stream.Position;

                //check whether the data starts with an EOL
                int lookForEOL = 0;
                int EOLCount = 0;
                while (lookForEOL == 0)
                {
                    lookForEOL = GetBits(1);

                    if (lookForEOL == 0)
                    {
                        EOLCount++;
                    }
                }

                if (EOLCount < 11)
                {
                    this.stream.Position = p;
                    this.buf = 0;
                    this.bitCounts = 8;
                }
                else
                {
                    this.endOfLine = true;
                }

                // Reads the tag bit that follows; its value is not used, and the first row is read
                // as run codes.
                GetBits(1);
            }
            else if (this.K == 0 && this.endOfLine)
            {
                // Skips up to 1000 bits to pass a leading EOL, stopping at the first 1 that
                // follows eleven or more zeros; shorter stretches of zeros reset the count.
                // Nothing is rewound, so when no EOL is found the skipped bits stay consumed.
                DradeZa.Util.PDFUtil.Report.MsgSilent("CCITT", "K=0, EndOfLine=true");

                int zeroRun = 0;
                int curBits = 0;
                while (curBits < 1000)
                {
                    curBits++;
                    if (GetBits(1) == 0)
                    {
                        zeroRun++;
                    }
                    else
                    {
                        if (zeroRun >= 11)
                        {
                            break;
                        }
                        else
                        {
                            zeroRun = 0;
                        }
                    }
                }
            }

            // Runs still to read in the current horizontal pair: set to 1 by a horizontal-mode
            // code, it drops to 0 after the first run and sends the decoder back to mode codes
            // after the second. At -1 run codes go on for the whole row, which is how
            // one-dimensional rows are read.
            int activeCodingIndex = -1;

            // With BlackIs1 set black pixels become 1 bits, otherwise 0 bits, and white gets the
            // other value.
            if (this.blackIs1)
            {
                this.blackBit = 1;
                this.whiteBit = 0;
            }
            else
            {
                this.blackBit = 0;
                this.whiteBit = 1;
            }

            // Both the EOL countdown and the end-of-input marker start cleared.
            this.part1Count = 0;

            try
            {
                // The reference row of the first line is all white, as set up by LineData.
                LineData ld = new LineData(this.columnCount);

                #region Decoding LOOP
                while (true)
                {
                    // Vertical and pass codes are complete after one step, so the next step reads
                    // a mode code again.
                    switch (ccittMode)
                    {
                        case CcittModeEnum.VMode:
                            ccittMode = CcittModeEnum.Mode;
                            break;
                        case CcittModeEnum.PMode:
                            ccittMode = CcittModeEnum.Mode;
                            break;
                    }

                    if (ccittMode == CcittModeEnum.Mode)
                    {
                        #region Two dimensional code
                        // Mode codes are matched bit by bit: a leading 1 is V0; 0 then 01 is
                        // horizontal, 10 is VL1 and 11 is VR1; 000 then 1 is pass; 0000 then 10 or
                        // 11 is VL2 or VR2; 000001 then 0 or 1 is VL3 or VR3.
                        switch (GetBits(1))
                        {
                            case 0:
                                switch (GetBits(2))
                                {
                                    case 0:
                                        switch (GetBits(1))
                                        {
                                            case 0:
                                                switch (GetBits(2))
                                                {
                                                    case 1:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: //VL3
                                                                ccittMode = CcittModeEnum.VMode;
                                                                // VL codes pass a negative offset and VR codes a
                                                                // positive one, since DecodeVR returns b1 - a0 plus
                                                                // the offset, which is the run up to a1.
                                                                runLength = DecodeVR(ld, runIsWhite, a0, -3);
                                                                break;
                                                            case 1: //VR3
                                                                ccittMode = CcittModeEnum.VMode;
                                                                runLength = DecodeVR(ld, runIsWhite, a0, 3);
                                                                break;
                                                        }
                                                        break;
                                                    case 2: //VL2
                                                        ccittMode = CcittModeEnum.VMode;
                                                        runLength = DecodeVR(ld, runIsWhite, a0, -2);
                                                        break;
                                                    case 3: //VR2
                                                        ccittMode = CcittModeEnum.VMode;
                                                        runLength = DecodeVR(ld, runIsWhite, a0, 2);
                                                        break;
                                                }
                                                break;
                                            case 1: //Pass mode
                                                ccittMode = CcittModeEnum.PMode;
                                                // b1 comes from DecodeVR with offset 0; b2 is then
                                                // the end of the reference run of the opposite color
                                                // that starts at b1. The run written covers a0 up to
                                                // b2 in the current color, and a pass does not flip
                                                // the color.
                                                b2 = DecodeVR(ld, runIsWhite, a0, 0) + a0;
                                                b2 += ld.LengthOf(b2, !runIsWhite);
                                                runLength = b2 - a0;
                                                break;
                                        }
                                        break;
                                    case 1: //Horizontal mode
                                        ccittMode = CcittModeEnum.HMode;
                                        // The two run codes follow; continue skips the run write
                                        // and goes straight to reading them in HMode.
                                        activeCodingIndex = 1;
                                        continue;
                                    case 2: //VL1
                                        ccittMode = CcittModeEnum.VMode;
                                        runLength = DecodeVR(ld, runIsWhite, a0, -1);
                                        break;
                                    case 3: //VR1
                                        ccittMode = CcittModeEnum.VMode;
                                        runLength = DecodeVR(ld, runIsWhite, a0, 1);
                                        break;
                                }
                                break;
                            case 1: //V0
                                ccittMode = CcittModeEnum.VMode;
                                runLength = DecodeVR(ld, runIsWhite, a0, 0);
                                break;
                        }
                        #endregion
                    }
                    else if (ccittMode == CcittModeEnum.HMode)
                    {
                        // White run codes are matched by reading four bits and then further groups
                        // as the branches need; every leaf sets runLength. Examples: 0111 gives 2,
                        // 1000 gives 3, and 1001 followed by 1 gives 8.
                        if (runIsWhite)
                        {
                            #region White run
                            bool readAgain;
                            do
                            {
                                // Set only by an EOL that comes before any run of the row, so that
                                // one more code is read in place of the skipped EOL.
                                readAgain = false;

                                switch (GetBits(4))
                                {
                                    case 0:
                                        switch (GetBits(2))
                                        {
                                            case 0:
                                                switch (GetBits(2))
                                                {
                                                    case 0:
                                                        // Eight zeros plus three more make the eleven zeros
                                                        // of an EOL; the loop below then eats any extra
                                                        // zeros and the closing 1.
                                                        if (GetBits(3) == 0)
                                                        {
                                                            //end of line code
                                                            while (GetBits(1) == 0)
                                                            {
                                                            }

                                                            // An EOL is reported as a negative runLength: -1
                                                            // when runLength was zero or positive, otherwise one
                                                            // lower, so EOLs read one after another with no run
                                                            // between them push it further down.
                                                            if (runLength > 0)
                                                                runLength = -1;
                                                            else
                                                                runLength--;

                                                            // An EOL before any run of the row is passed over at
                                                            // once, and the next code is decoded without leaving
                                                            // this loop.
                                                            readAgain = ld.CurDataIndex == 0;
                                                        }
                                                        break;
                                                    case 1:
                                                        // 0000 0001 followed by three more bits selects the
                                                        // run codes of 1792 to 2560 pixels; the black tree
                                                        // maps the same bit sequences to the same lengths.
                                                        switch (GetBits(3))
                                                        {
                                                            case 0:
                                                                runLength = 1792;
                                                                break;
                                                            case 1:
                                                                switch (GetBits(1))
                                                                {
                                                                    case 0: runLength = 1984; break;
                                                                    case 1: runLength = 2048; break;
                                                                }
                                                                break;
                                                            case 2:
                                                                switch (GetBits(1))
                                                                {
                                                                    case 0: runLength = 2112; break;
                                                                    case 1: runLength = 2176; break;
                                                                }
                                                                break;
                                                            case 3:
                                                                switch (GetBits(1))
                                                                {
                                                                    case 0: runLength = 2240; break;
                                                                    case 1: runLength = 2304; break;
                                                                }
                                                                break;
                                                            case 4:
                                                                runLength = 1856;
                                                                break;
                                                            case 5:
                                                                runLength = 1920;
                                                                break;
                                                            case 6:
                                                                switch (GetBits(1))
                                                                {
                                                                    case 0: runLength = 2368; break;
                                                                    case 1: runLength = 2432; break;
                                                                }
                                                                break;
                                                            case 7:
                                                                switch (GetBits(1))
                                                                {
                                                                    case 0: runLength = 2496; break;
                                                                    case 1: runLength = 2560; break;
                                                                }
                                                                break;
                                                        }
                                                        break;
                                                    case 2:
                                                        runLength = 29;
                                                        break;
                                                    case 3:
                                                        runLength = 30;
                                                        break;
                                                }
                                                break;
                                            case 1:
                                                switch (GetBits(1))
                                                {
                                                    case 0:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 45; break;
                                                            case 1: runLength = 46; break;
                                                        }
                                                        break;
                                                    case 1:
                                                        runLength = 22;
                                                        break;
                                                }
                                                break;
                                            case 2:
                                                switch (GetBits(1))
                                                {
                                                    case 0:
                                                        runLength = 23;
                                                        break;
                                                    case 1:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 47; break;
                                                            case 1: runLength = 48; break;
                                                        }
                                                        break;
                                                }
                                                break;
                                            case 3:
                                                runLength = 13;
                                                break;
                                        }
                                        break;
                                    // Codes starting 0001 lead to lengths such as 20, 33 to 38, 19
                                    // and 31 or 32, and 0001 11 gives 1.
                                    case 1:
                                        switch (GetBits(2))
                                        {
                                            case 0:
                                                switch (GetBits(1))
                                                {
                                                    case 0:
                                                        runLength = 20;
                                                        break;
                                                    case 1:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 33; break;
                                                            case 1: runLength = 34; break;
                                                        }
                                                        break;
                                                }
                                                break;
                                            case 1:
                                                switch (GetBits(2))
                                                {
                                                    case 0: runLength = 35; break;
                                                    case 1: runLength = 36; break;
                                                    case 2: runLength = 37; break;
                                                    case 3: runLength = 38; break;
                                                }
                                                break;
                                            case 2:
                                                switch (GetBits(1))
                                                {
                                                    case 0:
                                                        runLength = 19;
                                                        break;
                                                    case 1:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 31; break;
                                                            case 1: runLength = 32; break;
                                                        }
                                                        break;
                                                }
                                                break;
                                            case 3:
                                                runLength = 1;
                                                break;
                                        }
                                        break;
                                    case 2:
                                        switch (GetBits(2))
                                        {
                                            case 0:
                                                runLength = 12;
                                                break;
                                            case 1:
                                                switch (GetBits(1))
                                                {
                                                    case 0:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 53; break;
                                                            case 1: runLength = 54; break;
                                                        }
                                                        break;
                                                    case 1:
                                                        runLength = 26;
                                                        break;
                                                }
                                                break;
                                            case 2:
                                                switch (GetBits(2))
                                                {
                                                    case 0: runLength = 39; break;
                                                    case 1: runLength = 40; break;
                                                    case 2: runLength = 41; break;
                                                    case 3: runLength = 42; break;
                                                }
                                                break;
                                            case 3:
                                                switch (GetBits(1))
                                                {
                                                    case 0:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 43; break;
                                                            case 1: runLength = 44; break;
                                                        }
                                                        break;
                                                    case 1:
                                                        runLength = 21;
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    case 3:
                                        switch (GetBits(1))
                                        {
                                            case 0:
                                                switch (GetBits(2))
                                                {
                                                    case 0:
                                                        runLength = 28;
                                                        break;
                                                    case 1:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 61; break;
                                                            case 1: runLength = 62; break;
                                                        }
                                                        break;
                                                    case 2:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 63; break;
                                                            // 0011 0101 is the white code for a run of length 0,
                                                            // as used when a row starts with a black pixel.
                                                            case 1: runLength = 0; break;
                                                        }
                                                        break;
                                                    case 3:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 320; break;
                                                            case 1: runLength = 384; break;
                                                        }
                                                        break;
                                                }
                                                break;
                                            case 1:
                                                runLength = 10;
                                                break;
                                        }
                                        break;
                                    case 4:
                                        switch (GetBits(1))
                                        {
                                            case 0:
                                                runLength = 11;
                                                break;
                                            case 1:
                                                switch (GetBits(2))
                                                {
                                                    case 0:
                                                        runLength = 27;
                                                        break;
                                                    case 1:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 59; break;
                                                            case 1: runLength = 60; break;
                                                        }
                                                        break;
                                                    case 2:
                                                        switch (GetBits(2))
                                                        {
                                                            case 0: runLength = 1472; break;
                                                            case 1: runLength = 1536; break;
                                                            case 2: runLength = 1600; break;
                                                            case 3: runLength = 1728; break;
                                                        }
                                                        break;
                                                    case 3:
                                                        runLength = 18;
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    case 5:
                                        switch (GetBits(2))
                                        {
                                            case 0:
                                                switch (GetBits(1))
                                                {
                                                    case 0:
                                                        runLength = 24;
                                                        break;
                                                    case 1:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 49; break;
                                                            case 1: runLength = 50; break;
                                                        }
                                                        break;
                                                }
                                                break;
                                            case 1:
                                                switch (GetBits(1))
                                                {
                                                    case 0:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 51; break;
                                                            case 1: runLength = 52; break;
                                                        }
                                                        break;
                                                    case 1:
                                                        runLength = 25;
                                                        break;
                                                }
                                                break;
                                            case 2:
                                                switch (GetBits(2))
                                                {
                                                    case 0: runLength = 55; break;
                                                    case 1: runLength = 56; break;
                                                    case 2: runLength = 57; break;
                                                    case 3: runLength = 58; break;
                                                }
                                                break;
                                            case 3:
                                                runLength = 192;
                                                break;
                                        }
                                        break;
                                    case 6:
                                        switch (GetBits(2))
                                        {
                                            case 0:
                                                runLength = 1664;
                                                break;
                                            case 1:
                                                switch (GetBits(2))
                                                {
                                                    case 0:
                                                        runLength = 448;
                                                        break;
                                                    case 1:
                                                        runLength = 512;
                                                        break;
                                                    case 2:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 704; break;
                                                            case 1: runLength = 768; break;
                                                        }
                                                        break;
                                                    case 3:
                                                        runLength = 640;
                                                        break;
                                                }
                                                break;
                                            case 2:
                                                switch (GetBits(2))
                                                {
                                                    case 0:
                                                        runLength = 576;
                                                        break;
                                                    case 1:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 832; break;
                                                            case 1: runLength = 896; break;
                                                        }
                                                        break;
                                                    case 2:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 960; break;
                                                            case 1: runLength = 1024; break;
                                                        }
                                                        break;
                                                    case 3:
                                                        switch (GetBits(1))
                                                        {
                                                            case 0: runLength = 1088; break;
                                                            case 1: runLength = 1152; break;
                                                        }
                                                        break;
                                                }
                                                break;
                                            case 3:
                                                switch (GetBits(1))
                                                {
                                                    case 0:
                                                        switch (GetBits(2))
                                                        {
                                                            case 0: runLength = 1216; break;
                                                            case 1: runLength = 1280; break;
                                                            case 2: runLength = 1344; break;
                                                            case 3: runLength = 1408; break;
                                                        }
                                                        break;
                                                    case 1:
                                                        runLength = 256;
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    // Four-bit leaves: 0111 gives 2, and the branches after it
                                    // give 3, 4, 5, 6 and 7 for 1000, 1011, 1100, 1110 and 1111.
                                    case 7:
                                        runLength = 2;
                                        break;
                                    case 8:
                                        runLength = 3;
                                        break;
                                    case 9:
                                        switch (GetBits(1))
                                        {
                                            case 0: runLength = 128; break;
                                            case 1: runLength = 8; break;
                                        }
                                        break;
                                    case 10:
                                        switch (GetBits(1))
                                        {
                                            case 0:
                                                runLength = 9;
                                                break;
                                            case 1:
                                                switch (GetBits(1))
                                                {
                                                    case 0: runLength = 16; break;
                                                    case 1: runLength = 17; break;
                                                }
                                                break;
                                        }
                                        break;
                                    case 11:
                                        runLength = 4;
                                        break;
                                    case 12:
                                        runLength = 5;
                                        break;
                                    case 13:
                                        switch (GetBits(1))
                                        {
                                            case 0:
                                                switch (GetBits(1))
                                                {
                                                    case 0: runLength = 14; break;
                                                    case 1: runLength = 15; break;
                                                }
                                                break;
                                            case 1:
                                                runLength = 64;
                                                break;
                                        }
                                        break;
                                    case 14:
                                        runLength = 6;
                                        break;
                                    case 15:
                                        runLength = 7;
                                        break;
                                }
                            } while (readAgain);
                            #endregion
                        }
                        else
                        {
                            #region Black run
                            // Black run codes start from two bits: 11 gives 2, 10 gives 3, and 01
                            // followed by 0 or 1 gives 1 or 4; longer codes start with 00.
                            switch (GetBits(2))
                            {
                                case 0:
                                    switch (GetBits(2))
                                    {
                                        case 0:
                                            switch (GetBits(3))
                                            {
                                                case 0:
                                                    switch (GetBits(4))
                                                    {
                                                        case 0:
                                                            //end of line code
                                                            GetBits(1);
                                                            if (runLength > 0)
                                                                runLength = -1;
                                                            else
                                                                runLength--;
                                                            break;
                                                        // 0000 000 followed by 1000 gives 1792, the same
                                                        // eleven bits the white tree maps to 1792, and the
                                                        // cases after it cover up to 2560.
                                                        case 8:
                                                            runLength = 1792;
                                                            break;
                                                        case 9:
                                                            switch (GetBits(1))
                                                            {
                                                                case 0: runLength = 1984; break;
                                                                case 1: runLength = 2048; break;
                                                            }
                                                            break;
                                                        case 10:
                                                            switch (GetBits(1))
                                                            {
                                                                case 0: runLength = 2112; break;
                                                                case 1: runLength = 2176; break;
                                                            }
                                                            break;
                                                        case 11:
                                                            switch (GetBits(1))
                                                            {
                                                                case 0: runLength = 2240; break;
                                                                case 1: runLength = 2304; break;
                                                            }
                                                            break;
                                                        case 12:
                                                            runLength = 1856;
                                                            break;
                                                        case 13:
                                                            runLength = 1920;
                                                            break;
                                                        case 14:
                                                            switch (GetBits(1))
                                                            {
                                                                case 0: runLength = 2368; break;
                                                                case 1: runLength = 2432; break;
                                                            }
                                                            break;
                                                        case 15:
                                                            switch (GetBits(1))
                                                            {
                                                                case 0: runLength = 2496; break;
                                                                case 1: runLength = 2560; break;
                                                            }
                                                            break;
                                                    }
                                                    break;
                                                case 1:
                                                    switch (GetBits(3))
                                                    {
                                                        case 0:
                                                            runLength = 18;
                                                            break;
                                                        case 1:
                                                            switch (GetBits(2))
                                                            {
                                                                case 0:
                                                                    runLength = 52;
                                                                    break;
                                                                case 1:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 640; break;
                                                                        case 1: runLength = 704; break;
                                                                    }
                                                                    break;
                                                                case 2:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 768; break;
                                                                        case 1: runLength = 832; break;
                                                                    }
                                                                    break;
                                                                case 3:
                                                                    runLength = 55;
                                                                    break;
                                                            }
                                                            break;
                                                        case 2:
                                                            switch (GetBits(2))
                                                            {
                                                                case 0:
                                                                    runLength = 56;
                                                                    break;
                                                                case 1:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 1280; break;
                                                                        case 1: runLength = 1344; break;
                                                                    }
                                                                    break;
                                                                case 2:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 1408; break;
                                                                        case 1: runLength = 1472; break;
                                                                    }
                                                                    break;
                                                                case 3:
                                                                    runLength = 59;
                                                                    break;
                                                            }
                                                            break;
                                                        case 3:
                                                            switch (GetBits(1))
                                                            {
                                                                case 0:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0:
                                                                            runLength = 60;
                                                                            break;
                                                                        case 1:
                                                                            switch (GetBits(1))
                                                                            {
                                                                                case 0: runLength = 1536; break;
                                                                                case 1: runLength = 1600; break;
                                                                            }
                                                                            break;
                                                                    }
                                                                    break;
                                                                case 1:
                                                                    runLength = 24;
                                                                    break;
                                                            }
                                                            break;
                                                        case 4:
                                                            switch (GetBits(1))
                                                            {
                                                                case 0:
                                                                    runLength = 25;
                                                                    break;
                                                                case 1:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0:
                                                                            switch (GetBits(1))
                                                                            {
                                                                                case 0: runLength = 1664; break;
                                                                                case 1: runLength = 1728; break;
                                                                            }
                                                                            break;
                                                                        case 1:
                                                                            runLength = 320;
                                                                            break;
                                                                    }
                                                                    break;
                                                            }
                                                            break;
                                                        case 5:
                                                            switch (GetBits(2))
                                                            {
                                                                case 0:
                                                                    runLength = 384;
                                                                    break;
                                                                case 1:
                                                                    runLength = 448;
                                                                    break;
                                                                case 2:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 512; break;
                                                                        case 1: runLength = 576; break;
                                                                    }
                                                                    break;
                                                                case 3:
                                                                    runLength = 53;
                                                                    break;
                                                            }
                                                            break;
                                                        case 6:
                                                            switch (GetBits(2))
                                                            {
                                                                case 0:
                                                                    runLength = 54;
                                                                    break;
                                                                case 1:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 896; break;
                                                                        case 1: runLength = 960; break;
                                                                    }
                                                                    break;
                                                                case 2:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 1024; break;
                                                                        case 1: runLength = 1088; break;
                                                                    }
                                                                    break;
                                                                case 3:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 1152; break;
                                                                        case 1: runLength = 1216; break;
                                                                    }
                                                                    break;
                                                            }
                                                            break;
                                                        case 7:
                                                            runLength = 64;
                                                            break;
                                                    }
                                                    break;
                                                case 2:
                                                    switch (GetBits(1))
                                                    {
                                                        case 0:
                                                            runLength = 13;
                                                            break;
                                                        case 1:
                                                            switch (GetBits(2))
                                                            {
                                                                case 0:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0:
                                                                            runLength = 23;
                                                                            break;
                                                                        case 1:
                                                                            switch (GetBits(1))
                                                                            {
                                                                                case 0: runLength = 50; break;
                                                                                case 1: runLength = 51; break;
                                                                            }
                                                                            break;
                                                                    }
                                                                    break;
                                                                case 1:
                                                                    switch (GetBits(2))
                                                                    {
                                                                        case 0: runLength = 44; break;
                                                                        case 1: runLength = 45; break;
                                                                        case 2: runLength = 46; break;
                                                                        case 3: runLength = 47; break;
                                                                    }
                                                                    break;
                                                                case 2:
                                                                    switch (GetBits(2))
                                                                    {
                                                                        case 0: runLength = 57; break;
                                                                        case 1: runLength = 58; break;
                                                                        case 2: runLength = 61; break;
                                                                        case 3: runLength = 256; break;
                                                                    }
                                                                    break;
                                                                case 3:
                                                                    runLength = 16;
                                                                    break;
                                                            }
                                                            break;
                                                    }
                                                    break;
                                                case 3:
                                                    switch (GetBits(1))
                                                    {
                                                        case 0:
                                                            switch (GetBits(2))
                                                            {
                                                                case 0:
                                                                    runLength = 17;
                                                                    break;
                                                                case 1:
                                                                    switch (GetBits(2))
                                                                    {
                                                                        case 0: runLength = 48; break;
                                                                        case 1: runLength = 49; break;
                                                                        case 2: runLength = 62; break;
                                                                        case 3: runLength = 63; break;
                                                                    }
                                                                    break;
                                                                case 2:
                                                                    switch (GetBits(2))
                                                                    {
                                                                        case 0: runLength = 30; break;
                                                                        case 1: runLength = 31; break;
                                                                        case 2: runLength = 32; break;
                                                                        case 3: runLength = 33; break;
                                                                    }
                                                                    break;
                                                                case 3:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0:
                                                                            switch (GetBits(1))
                                                                            {
                                                                                case 0: runLength = 40; break;
                                                                                case 1: runLength = 41; break;
                                                                            }
                                                                            break;
                                                                        case 1:
                                                                            runLength = 22;
                                                                            break;
                                                                    }
                                                                    break;
                                                            }
                                                            break;
                                                        case 1:
                                                            runLength = 14;
                                                            break;
                                                    }
                                                    break;
                                                case 4:
                                                    runLength = 10;
                                                    break;
                                                case 5:
                                                    runLength = 11;
                                                    break;
                                                case 6:
                                                    switch (GetBits(2))
                                                    {
                                                        case 0:
                                                            runLength = 15;
                                                            break;
                                                        case 1:
                                                            switch (GetBits(2))
                                                            {
                                                                case 0:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 128; break;
                                                                        case 1: runLength = 192; break;
                                                                    }
                                                                    break;
                                                                case 1:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 26; break;
                                                                        case 1: runLength = 27; break;
                                                                    }
                                                                    break;
                                                                case 2:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 28; break;
                                                                        case 1: runLength = 29; break;
                                                                    }
                                                                    break;
                                                                case 3:
                                                                    runLength = 19;
                                                                    break;
                                                            }
                                                            break;
                                                        case 2:
                                                            switch (GetBits(2))
                                                            {
                                                                case 0:
                                                                    runLength = 20;
                                                                    break;
                                                                case 1:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 34; break;
                                                                        case 1: runLength = 35; break;
                                                                    }
                                                                    break;
                                                                case 2:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 36; break;
                                                                        case 1: runLength = 37; break;
                                                                    }
                                                                    break;
                                                                case 3:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0: runLength = 38; break;
                                                                        case 1: runLength = 39; break;
                                                                    }
                                                                    break;
                                                            }
                                                            break;
                                                        case 3:
                                                            switch (GetBits(1))
                                                            {
                                                                case 0:
                                                                    switch (GetBits(1))
                                                                    {
                                                                        case 0:
                                                                            runLength = 21;
                                                                            break;
                                                                        case 1:
                                                                            switch (GetBits(1))
                                                                            {
                                                                                case 0: runLength = 42; break;
                                                                                case 1: runLength = 43; break;
                                                                            }
                                                                            break;
                                                                    }
                                                                    break;
                                                                case 1:
                                                                    // 0000 1101 11 is the black code for a run of length
                                                                    // 0, which closes a horizontal pair whose black run
                                                                    // is empty.
                                                                    runLength = 0;
                                                                    break;
                                                            }
                                                            break;
                                                    }
                                                    break;
                                                case 7:
                                                    runLength = 12;
                                                    break;
                                            }
                                            break;
                                        case 1:
                                            switch (GetBits(1))
                                            {
                                                case 0:
                                                    switch (GetBits(1))
                                                    {
                                                        case 0: runLength = 9; break;
                                                        case 1: runLength = 8; break;
                                                    }
                                                    break;
                                                case 1:
                                                    runLength = 7;
                                                    break;
                                            }
                                            break;
                                        case 2:
                                            runLength = 6;
                                            break;
                                        case 3:
                                            runLength = 5;
                                            break;
                                    }
                                    break;
                                case 1:
                                    switch (GetBits(1))
                                    {
                                        case 0: runLength = 1; break;
                                        case 1: runLength = 4; break;
                                    }
                                    break;
                                case 2:
                                    runLength = 3;
                                    break;
                                case 3:
                                    runLength = 2;
                                    break;
                            }
                            #endregion
                        }
                    }

                    // A left vertical code near the start of a row can leave a0 below 0; it is set
                    // back to 0 before the next run that is not an EOL is written.
                    if (runLength > -1 && a0 < 0)
                    {
                        a0 = 0;
                    }

                    #region Write the run
                    // end is clamped to the width, so a run reaching past the row writes only the
                    // pixels inside it, while a0 still moves by the full runLength, which makes a0
                    // >= columnCount close the row. Example: width 100, a0 = 90 and runLength 20
                    // write 10 pixels and leave a0 at 110.
                    int end = a0 + runLength < this.columnCount ? a0 + runLength : this.columnCount;
                    // The pixels go out as repeated bits with the value chosen from BlackIs1.
                    WriteNewBit(runIsWhite ? this.whiteBit : this.blackBit, end - a0);

                    // Recording the run keeps LineData in step with the output, so the next row's
                    // vertical and pass codes see this row as the reference.
                    ld.Write(runIsWhite, a0, end);
                    a0 += runLength;
                    #endregion

                    // The color flips only after a run code below 64 or a vertical code: a run
                    // code of 64 or more is followed by another code for the same run, and a pass
                    // keeps the color.
                    if ((ccittMode == CcittModeEnum.HMode && runLength < 64) || ccittMode == CcittModeEnum.VMode)
                    {
                        runIsWhite = !runIsWhite;

                        if (ccittMode == CcittModeEnum.HMode)
                        {
                            // In a horizontal pair, the first run lowers the counter and continue
                            // skips the end-of-row check; after the second run the decoder returns
                            // to mode codes. At -1 neither branch applies and run codes go on.
                            if (activeCodingIndex == 0)
                            {
                                //Horizontal mode done, back to two dimensional codes
                                ccittMode = CcittModeEnum.Mode;
                            }
                            else if (activeCodingIndex > 0)
                            {
                                activeCodingIndex--;
                                continue;
                            }
                        }
                    }

                    #region End of line
                    // A row ends when a0 reaches the width or an EOL was read; after a run code of
                    // 64 or more in horizontal mode, the code for the rest of that run is still
                    // pending, so the row is not closed yet.
                    if (a0 >= this.columnCount || runLength < 0)
                    {
                        if (runLength < 64 || ccittMode == CcittModeEnum.VMode || ccittMode == CcittModeEnum.PMode)
                        {
                            // With EndOfLine set, zeros up to the next 1 are skipped to consume
                            // the EOL that follows the row. This is not done when an EOL was
                            // already read as a negative runLength, except for K = 0.
                            if (this.endOfLine)
                            {
                                if (runLength >= 0 || this.K == 0)
                                {
                                    while (GetBits(1) == 0)
                                    {
                                    }
                                }
                            }

                            // In two-dimensional rows the next row starts with a mode code and a
                            // white run.
                            if (ccittMode != CcittModeEnum.HMode && this.K != 0)
                            {
                                ccittMode = CcittModeEnum.Mode;
                                runIsWhite = true;
                            }

                            // One-dimensional rows always start with a white run.
                            if (this.K == 0)
                            {
                                runIsWhite = true;
                            }

                            a0 = 0;
                            // An EOL with runLength exactly -1 adds to the EOL countdown; any
                            // other row end counts as a decoded row and clears the countdown,
                            // unless the input has already ended and part1Count holds -6.
                            if (runLength == -1)
                            {
                                this.part1Count--;
                            }
                            else if (this.part1Count != -6)
                            {
                                rowsDecoded++;
                                this.part1Count = 0;
                            }

                            // runLength is cleared so the EOL test at the next code starts again
                            // from -1.
                            runLength = 0;

                            // For K > 0 the tag bit after each row decides its coding: 0 makes the
                            // next row two-dimensional and 1 one-dimensional, read with run codes
                            // for the whole row.
                            if (this.K > 0)
                            {
                                if (GetBits(1) == 0)
                                {
                                    ccittMode = CcittModeEnum.Mode;
                                }
                                else
                                {
                                    activeCodingIndex = -1;
                                    ccittMode = CcittModeEnum.HMode;
                                }
                                runIsWhite = true;
                            }

                            // The rest of the current input byte is dropped, so the next row
                            // starts on a byte boundary.
                            if (this.byteAlign)
                            {
                                AlignToByte();
                            }

                            // Each output row is padded to a whole byte before the finished row
                            // becomes the reference row.
                            FlushNewBits();
                            ld.Switch();
                        }
                    }
                    #endregion

                    // The row count ends decoding only when no end-of-block EOLs are expected.
                    if (this.rowCount != 0 && rowsDecoded == this.rowCount && !this.endOfBlock)
                    {
                        break;
                    }

                    // -6 comes either from six counted EOL rows or from GetBits at the end of
                    // input.
                    if (this.part1Count == -6)
                    {
                        break;
                    }
                }
                #endregion

                // The stream is rewound for the caller and the field cleared so the instance keeps
                // no reference to it.
                this.memStream.Position = 0;
                BBMemoryStream returnStream = this.memStream;
                this.memStream = null;
                return returnStream;
            }
            catch(Exception exc)
            {
                // Any exception is reported and null returned, so callers get no partial output.
                DradeZa.Util.PDFUtil.Report.Err("Filter\\CCITT\\Exception", exc);
                return null;
            }
        }

        /// <summary>
        /// Decodes the VR.
        /// </summary>
        /// <param name="pLineData">The p line data.</param>
        /// <param name="pIsWhite">if set to <c>true</c> [p is white].</param>
        /// <param name="pOffset">The p offset.</param>
        /// <param name="pLength">The p length.</param>
        /// <returns></returns>
        private int DecodeVR(LineData pLineData, bool pIsWhite, int pOffset, int pLength)
        {
            // Returns b1 - a0 plus pLength, which is a1 - a0 for vertical codes. From pOffset it
            // skips the reference run of the opposite color if the pixel there has it, then the
            // run of the current color, and lands on b1, the next change to the opposite color. At
            // offset 0 with a reference row that starts black, the first skip is left out so b1
            // can be 0. Example: reference runs ending at 3, 5, 10, a white run, a0 = 0 and VR1
            // give 3 - 0 + 1 = 4.
            int start = pOffset;
            
            if (start != 0 || pLineData.PreviousLine())
            {
                start += pLineData.LengthOf(start, !pIsWhite);
            }

            start += pLineData.LengthOf(start, pIsWhite);

            return start - pOffset + pLength;
        }

        /// <summary>
        /// Aligns to byte.
        /// </summary>
        /// <returns></returns>
        private void AlignToByte()
        {
            //Skip the remaining bits of the current byte
            bitCounts = 8;
        }

        /// <summary>
        /// Gets the bits.
        /// </summary>
        /// <param name="bits">The bits.</param>
        /// <returns></returns>
        private int GetBits(int bits)
        {
            // Returns the next bits with the first read bit highest. Example: GetBits(3) on bits
            // 1, 0, 1 returns 5.
            int u;

            int val = 0;

            for (int i=0;i<bits;i++)
            {
                // bitCounts at 8 means the current byte is used up, so the next one is read.
                if (bitCounts == 8)
                {
                    buf = this.stream.ReadByte();
                    bitCounts = 0;
                    // At the end of input part1Count is set to -6, which ends Decode, and -1 is
                    // returned, dropping any bits already collected. -1 matches no case in the
                    // code trees and ends every loop that waits for a 1 bit.
                    if (buf == -1)
                    {
                        part1Count = -6;
                        return -1;
                    }
                }
                bitCounts++;

                //masks first bit of buf
                if ((buf & 0x80) == 0)
                {
                    u = 0;
                }
                else
                {
                    u = 1;
                }
                // buf is shifted rather than masked down, so bit 0x80 always holds the next unread
                // bit and any higher bits are ignored.
                buf = buf << 1;

                val = (val << 1) | u;
            }
            return val;
        }

        /// <summary>
        /// Writes the new bit.
        /// </summary>
        /// <param name="pBit">The p bit.</param>
        private void WriteNewBit(int pBit)
        {			
            //Shift this.outBuf left 1 bit, and add the new bit in.
            this.outBuf = (this.outBuf << 1) + pBit;

            //Count the bit
            this.outMask += 1;

            //Write the byte once it is full
            if (this.outMask == 8)
            {
                // Bits enter outBuf from the low end, so the first bit written lands in the byte's
                // highest position.
                this.memStream.WriteByte((byte)this.outBuf);
                this.outBuf = 0;
                this.outMask = 0;
            }
        }

        /// <summary>
        /// Writes the new bit.
        /// </summary>
        /// <param name="pBit">The p bit.</param>
        /// <param name="pCount">The p count.</param>
        private void WriteNewBit(int pBit, int pCount)
        {			
            //Fill up the current byte first
            int need = Math.Min((8 - this.outMask) % 8, pCount);

            // (8 - outMask) % 8 is the room left in a started byte and 0 when none is started, in
            // which case whole bytes go straight to the bulk copy. pBit is added as a number, so
            // callers pass 0 or 1. Example: outMask 5, pBit 1 and pCount 20: 3 bits complete the
            // byte, 2 bytes of 0xFF come from bLine1, and 1 bit stays in outBuf.
            for (int c1 = 0; c1 < need; c1++)
                //Shift this.outBuf left 1 bit, and add the new bit in.
                this.outBuf = (this.outBuf << 1) + pBit;

            this.outMask += need;
            pCount -= need;

            //Write the byte once it is full
            if (this.outMask == 8)
            {
                this.memStream.WriteByte((byte)this.outBuf);
                this.outBuf = 0;
                this.outMask = 0;
            }
            
            // A run that fit into the started byte is done here.
            if (pCount == 0)
                return;

            // Whole bytes are copied from the shared pools in chunks of at most 2560, the size of
            // the pools.
            need = pCount / 8;
            while (need > 0)
            {
                int writeBytes = need < 2560 ? need : 2560;

                if (pBit == 0)
                    this.memStream.Write(bLine0, 0, writeBytes);
                else
                    this.memStream.Write(bLine1, 0, writeBytes);
                    
                need -= writeBytes;
            }

            // The leftover 0 to 7 bits start a new byte in outBuf.
            pCount = pCount % 8;

            this.outMask += pCount;

            while (pCount > 0)
            {
                this.outBuf = (this.outBuf << 1) + pBit;
                pCount--;
            }

            //Write the byte once it is full
            if (this.outMask == 8)
            {
                // This can only happen when the earlier steps left outMask at 8, which they reset,
                // so the leftover bits never fill a byte here on their own.
                this.memStream.WriteByte((byte)this.outBuf);
                this.outBuf = 0;
                this.outMask = 0;
            }
        }
        /// <summary>
        /// Writes the new bits.
        /// </summary>
        /// <param name="pBitArray">The p bit array.</param>
        private void WriteNewBits(CodeItem pBitArray)
        {
            // Sends BitCount bits of Value from bit 0 upward, writing each full byte as it
            // completes. The cast to byte loses nothing, since at most eight bits are pending
            // before a write.
            for (int c1 = 0; c1 < pBitArray.BitCount; c1++)
            {
                //Shift this.outBuf left 1 bit, and add the new bit in.
                this.outBuf = (byte)((this.outBuf << 1) + ((pBitArray.Value >> c1) & 1));

                //Count the bit
                this.outMask += 1;

                //Write the byte once it is full
                if (outMask == 8)
                {
                    this.memStream.WriteByte((byte)this.outBuf);
                    this.outBuf = 0;
                    this.outMask = 0;
                }
            }
        }

        /// <summary>
        /// Flushes the new bits.
        /// </summary>
        private void FlushNewBits()
        {
            // A started byte is padded with zero bits at the low end and written; with no pending
            // bits nothing is written. Example: the three pending bits 1, 0, 1 are written as 1010
            // 0000.
            if (this.outMask > 0)
            {
                this.outBuf <<= (8 - this.outMask);
                this.memStream.WriteByte((byte)this.outBuf);
                this.outBuf = 0;
                this.outMask = 0;
            }
        }
        #endregion
    }
}
