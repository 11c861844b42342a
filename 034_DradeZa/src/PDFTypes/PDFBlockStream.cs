/*
 * Exposes an inclusive byte window [_start, _end] of a byte array as a read-only, seekable Stream,
 * and adds search, comparison, number-parsing, name-decoding and AES helpers over that window.
 * Several instances can share one array: SubBlock, Clone, Trim, the PDFBlock and copy constructors
 * all reuse it, so in-place writes through the indexer, ProcessDataInOrder or AES decryption show
 * through every view of that array. Search and compare methods take and return indexes relative to
 * _start, while the numeric parsers and GetChar take absolute array positions. The stream position
 * is kept as an absolute array index and reported relative to _start. AES decryption works in
 * place, leaves the 16-byte vector just before the window and sets a flag; GetAESInitialVector and
 * DocSecurityHandlerAESEncrypt read that flag to re-encrypt into the same array, and otherwise
 * encryption builds a new array.
 */
using Mirilix.Utilities.Cryptography;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.Properties;
using DradeZa.Security;

namespace DradeZa.PDFTypes
{
	/// <summary>
	/// PDFBlockStream is used by the interpreter to parse commands and streams.  Target Move and target
	/// stay with the original stream so that it can be moved in the block.  Parse position cannot be
	/// before Target start or after the end of the block.
	/// </summary>
    public class PDFBlockStream : Stream, IComparable, IEnumerable
    {
        /// <summary>
        /// AES block size in bytes; also the width of the vector kept in front of encrypted data
        /// and the largest padding count that decryption strips.
        /// </summary>
        private const int IV_LENGTH = 16;

        /// <summary>
        /// Backing array, possibly shared with other PDFBlockStream instances; every position in
        /// _start, _end and _streamPosition is an absolute index into it.
        /// </summary>
        private byte[] _data;
        /// <summary>
        /// Absolute index of the first byte in the window.
        /// </summary>
        private int _start;
        /// <summary>
        /// Absolute index of the last byte in the window, inclusive; _end == _start - 1 means an
        /// empty window.
        /// </summary>
        private int _end;
        /// <summary>
        /// Absolute index of the next byte ReadByte returns; it ranges from _start to _end + 1,
        /// where _end + 1 means end of stream.
        /// </summary>
        private int _streamPosition;

        /// <summary>
        /// Set by DocSecurityHandlerAESDecrypt; tells GetAESInitialVector and
        /// DocSecurityHandlerAESEncrypt that the 16 bytes before _start still hold the vector the
        /// data was decrypted with.
        /// </summary>
        private bool _aesHasBeenDecrypted;

		/// <summary>
		/// Inclusive length; for example _start = 10 and _end = 14 give 5, and _end = _start - 1
		/// gives 0.
		/// </summary>
		public int Count
        {
            get { return _end - _start + 1; }
        }

        /// <summary>
        /// Text form of the window, one char per byte, via ToString.
        /// </summary>
        public string Value
        {
            get { return ToString(); }
        }

		/// <summary>
		/// To enable occasionaly checks with larger lookahead.
		/// The buffer can be bigger than the desired length 
		/// </summary>
		public bool LongCheck { get; set; }

        /// <summary>
        /// Takes absolute positions in pData and keeps a reference to it. pEnd may be pStart - 1 to
        /// make an empty window, but pStart must still index an existing byte, so an empty array is
        /// rejected here; for example, a 10-byte array accepts (3, 2) and (3, 9) and rejects (3,
        /// 10) or (3, 1).
        /// </summary>
        public PDFBlockStream(byte[] pData, int pStart, int pEnd)
        {
            if (pData == null || pStart < 0 || pData.Length <= pStart || pData.Length <= pEnd || pEnd < pStart - 1)
            {
                throw new ArgumentException();
            }
			
            this._data = pData;
            this._start = pStart;
            this._end = pEnd;
            this._streamPosition = pStart;
            this._aesHasBeenDecrypted = false;
			LongCheck = false;
        }

        /// <summary>
        /// Adopts the block's array and bounds as they are, with no range checks, and shares the
        /// array with the block.
        /// </summary>
        public PDFBlockStream(PDFBlock pPDFBlock)
        {
            this._data = pPDFBlock.Data;
            this._start = pPDFBlock.Start;
            this._end = pPDFBlock.End;
            this._streamPosition = this._start;
            this._aesHasBeenDecrypted = false;
			LongCheck = false;
        }

        /// <summary>
        /// Create a sub PDFBlockStream.  Duplicates state except for stream position is reset.
        /// </summary>
        /// <param name="pBlock"></param>
        private PDFBlockStream(PDFBlockStream pBlock)
        {
            // Used by Clone and CloneFull; the array is shared, not copied, and only the position
            // goes back to the start.
            this._data = pBlock._data;
            this._start = pBlock._start;
            this._end = pBlock._end;
            this._streamPosition = this._start;
            this._aesHasBeenDecrypted = pBlock._aesHasBeenDecrypted;
			LongCheck = pBlock.LongCheck;
        }

        /// <summary>
        /// Window runs from pStart to the last byte of pData.
        /// </summary>
        public PDFBlockStream(byte[] pData, int pStart)
        {
            if (pData == null || pStart < 0 || pData.Length <= pStart)
            {
                throw new ArgumentException();
            }

            this._data = pData;
            this._start = pStart;
            this._end = pData.Length - 1;
            this._streamPosition = pStart;
            this._aesHasBeenDecrypted = false;
			LongCheck = false;
        }

        /// <summary>
        /// An empty array is accepted here and gives _start = 0, _end = -1, Count = 0.
        /// </summary>
        public PDFBlockStream(byte[] pData)
        {
            if(pData == null)
            {
                throw new ArgumentException();
            }

            this._data = pData;
            this._start = 0;
            this._end = pData.Length - 1;
            this._streamPosition = this._start;
            this._aesHasBeenDecrypted = false;
			LongCheck = false;
        }

        /// <summary>
        /// Each char is cast to byte, so only its low 8 bits are kept; chars above 255 do not
        /// round-trip through ToString.
        /// </summary>
        public PDFBlockStream(string pData)
        {
            this._start = 0;
            this._end = pData.Length - 1;

            this._data = new byte[pData.Length];
            for (int i = this._start; i <= this._end; i++)
            {
                this._data[i] = (byte)pData[i];
            }

            this._streamPosition = this._start;
            this._aesHasBeenDecrypted = false;
			LongCheck = false;
        }

        /// <summary>
        /// Unlike the string constructor above, the bytes come from the given encoding, so one char
        /// may take several bytes.
        /// </summary>
        public PDFBlockStream(String data, Encoding encoding)
        {
            this._start = 0;

            this._data = encoding.GetBytes(data);
            this._end = this._data.Length - 1;

            this._streamPosition = this._start;
            this._aesHasBeenDecrypted = false;
			LongCheck = false;
        }

		/// <summary>
        /// THIS CANNOT BE UNSAFE.  IT IS POSSIBLE THAT THE PARSER CAN BE USING THE BYTES ITERATIVELY AND CHANGING
        /// THEM.
        /// Array addressor.  This will seek to the index +target start of the array.
        /// This will also check whether the index will be outside the target range and if so throw an exception
        /// </summary>
        /// <param name="pIndex">index to seek from the start of the targer range</param>
        /// <returns></returns>
        internal byte this[int pIndex]
        {
            get
            {
                // pIndex is relative to _start; an index past the last byte of the window throws,
                // so index Count - 1 is the last valid one.
                if (pIndex > this._end - this._start)
                {
                    // This is seeking from the start, so the error is if the index is greater than the target end
                    // not the target start.
                    throw new IndexOutOfRangeException();
                }
                return this._data[this._start + pIndex];
            }

            set
            {
                if (pIndex > this._end - this._start)
                {
                    // This is seeking from the start, so the error is if the index is greater than the target end
                    // not the target start.
                    throw new IndexOutOfRangeException();
                }
                this._data[this._start + pIndex] = value;
            }
        }

		/// <summary>
        /// THIS CANNOT BE UNSAFE.  It makes it possible to iterate the array without having to loop rebuild all the masses
        /// of code when things change.
        /// THE PARSER IS ALREADY USING THIS UNSAFELY!!!!
        /// </summary>
        internal byte[] Data
        {
            get
            {
                // Returns the whole shared array, so callers must add Start to window-relative
                // indexes and writes reach every view of the array.
                return this._data;
            }
        }

        internal int Start
        {
            get
            {
                // Lets callers convert between window-relative indexes and the absolute positions
                // used by Data and the numeric parsers.
                return _start;
            }
        }

        /// <summary>
        /// Shifts the window start by pOffset, which may be negative; an out-of-range start leaves
        /// everything unchanged and returns false. The position is pulled forward if it would fall
        /// before the new start. The new start may equal _end but never exceed it, so the window
        /// keeps at least one byte.
        /// </summary>
        private bool MoveStart(int pOffset)
        {
            int newStart = pOffset + this._start;
            if (newStart <= this._end && newStart >= 0)
            {
                this._start = newStart;
                if (this._streamPosition < this._start)
                {
                    this._streamPosition = this._start;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Shifts the window end by pOffset and keeps it within the array and at or after _start,
        /// returning false without change otherwise; the position is pulled back onto the new end
        /// if it lay beyond it.
        /// </summary>
        private bool MoveEnd(int pOffset)
        {

            int newEnd = pOffset + this._end;
            if (newEnd >= this._start && newEnd < this._data.Length)
            {
                this._end = newEnd;
                if (this._streamPosition > this._end)
                {
                    this._streamPosition = this._end;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The whole underlying block must be overwritten since streams use raw data positions.
        /// </summary>
        /// <param name="pData"></param>
        internal void SetData(byte[] pData)
        {
            // Replaces the array and widens the window to all of it, but leaves the AES flag as it
            // was, unlike the string overload below.
            this._data = pData;
            this._start = 0;
            this._streamPosition = 0;
            this._end = this._data.Length - 1;
        }

        /// <summary>
        /// Same low-byte conversion as the string constructor; also clears the AES flag.
        /// </summary>
        internal void SetData(string pData)
        {
            this._start = 0;
            this._end = pData.Length - 1;

            this._data = new byte[pData.Length];
            for (int i = this._start; i <= this._end; i++)
            {
                this._data[i] = (byte)pData[i];
            }

            this._streamPosition = this._start;
            this._aesHasBeenDecrypted = false;
        }

        public string GetID()
        {
            // Hashes only the window bytes with BBMD5.ComputeHash and turns the hash bytes into a
            // string, one char per byte, through a temporary PDFBlockStream.
            PDFBlockStream id = new PDFBlockStream(BBMD5.ComputeHash(this._data, this._start, this._end-this._start+1));

            return id.Value;
        }

        #region StreamFunctions

        /// <summary>
        /// Finds value only after at least one byte that differs from it has been seen, so a
        /// leading run of value is skipped. For value = space and window "  a b", bytes 0 and 1 are
        /// skipped, 'a' sets the flag and the result is 3. Indexes are window-relative and the
        /// whole range must lie inside the window.
        /// </summary>
        public int IndexOfAfterChange(byte value, int startIndex, int count)
        {
            int start = this._start + startIndex;
            int end = start + count - 1;
            if(start < this._start || end > this._end)
            {
                throw new IndexOutOfRangeException();
            }
            bool flag = false;
            for (int i = start; i <= end; i++)
            {
                if (flag)
                {
                    if (this._data[i] == value)
                    {
                        return i-this._start;
                    }
                }
                else if (this._data[i] != value)
                {
                    flag = true;
                }
            }
            return -1;
        }
        /// <summary>
        /// Relative start and count are turned into absolute bounds; a range reaching past _end or
        /// starting before _start throws rather than being clipped.
        /// </summary>
        public int IndexOf(byte value, int startIndex, int count)
        {
            int start = this._start + startIndex;
            int end = start + count - 1;
            if (start < this._start || end > this._end)
            {
                throw new IndexOutOfRangeException();
            }
            for (int i = start; i <= end; i++)
            {
                if (this._data[i] == value)
                {
                    return i - this._start;
                }
            }
            return -1;
        }
        public int IndexOf(byte value, int startIndex)
        {
            // Searches from startIndex to the end of the window.
            return this.IndexOf(value, startIndex, Count-startIndex);
        }
        public int IndexOf(byte value)
        {
            return this.IndexOf(value, 0, Count);
        } 

        /// <summary>
        /// Returns the relative index where the whole byte sequence first starts. The range is
        /// checked using end = start + count - valLength, so for a 10-byte window, value of length
        /// 3, startIndex 0 and count 10, end is absolute 7 and candidate positions 0 to 7 are
        /// tried. An empty value returns -1.
        /// </summary>
        public int IndexOf(byte[] value, int startIndex, int count)
        {
            int valLength = value.Length;
            if (valLength == 0)
            {
                return -1;
            }
            int start = this._start + startIndex;
            int end = start + count - valLength;
            if (start < this._start || end > this._end)
            {
                throw new IndexOutOfRangeException();
            }
            // Keeps i + j inside the window when the last byte of value is compared, so the match
            // never reads past _end.
            if (end > this._end - valLength + 1)
            {
                end = this._end - valLength + 1;
            }
            for (int i = start; i <= end; i++)
            {
                if (this._data[i] == value[0])
                {
                    bool match = true;
                    for (int j = 1; j < valLength; j++)
                    {
                        if (this._data[i+j] != value[j])
                        {
                            match = false;
                            break;
                        }
                    }
                    if(match)
                    {
                        return i - this._start;
                    }
                }
            }
            return -1;
        }


        /// <summary>
        /// Scans forward for pVal, letting only bytes listed in pAllowChars come before it; the
        /// first byte that is neither pVal nor allowed ends the search with -1. For pVal '/' and
        /// allowed space, "  /A" gives 2 while " x/A" gives -1.
        /// </summary>
        internal int IndexOfAllowChars(byte pVal, int startIndex, int count, params byte[] pAllowChars)
        {
            int start = this._start + startIndex;
            int end = start + count - 1;
            if (start < this._start || end > this._end)
            {
                throw new IndexOutOfRangeException();
            }
            for (int i = start; i <= end; i++)
            {
                if (this._data[i] == pVal)
                {
                    return i - this._start;
                }
                else
                {
                    bool match = false;
                    foreach (var item in pAllowChars)
                    {
                        match |= this._data[i] == item;
                    }

                    if(!match)
                    {
                        return -1;
                    }
                }
            }

            return -1;
        }

		/// <summary>
		/// Returns the relative index of the first byte that is not NUL, tab, line feed, form feed,
		/// carriage return or space, starting at startIndex; a negative startIndex is treated as 0.
		/// </summary>
		internal int IndexAfterWS(int startIndex)
        {
			int start = this._start + startIndex;
			if (start < this._start) start = this._start;

            // The loop stops before _end, so the last byte of the window is never tested; if every
            // earlier byte is whitespace the result is Count - 1.
            while (start < this._end)
            {
                switch (this._data[start])
                {
                case 0:
                case 9:
                case 10:
                case 12:
                case 13:
                case 32:
                    start++;
                    break;
                default:
                	return start-this._start;
                }
            }
			
			return start-this._start;
        }

        /// <summary>
        /// Skips whitespace the same way as IndexAfterWS, then searches for value from there. The
        /// match may start anywhere in the remaining range, not only at the first non-whitespace
        /// byte.
        /// </summary>
        public int IndexOfIgnoreWS(byte[] value, int startIndex, int count)
        {
            int valLength = value.Length;
            if (valLength == 0)
            {
                return -1;
            }
            int start = this._start + startIndex;
            if (start < this._start) start = this._start;

            bool found = false;
            while (start < this._end && !found)
            {
                switch (this._data[start])
                {
                    case 0:
                    case 9:
                    case 10:
                    case 12:
                    case 13:
                    case 32:
                        start++;
                        break;
                    default:
                        found = true;
                        break;
                }
            }

            // count is measured from the first non-whitespace byte, not from startIndex; a range
            // that runs past the window returns -1 instead of throwing.
            int end = start + count - valLength;
            if (end > this._end)
            {
                return -1;
            }
            for (int i = start; i <= end; i++)
            {
                if (this._data[i] == value[0])
                {
                    bool match = true;
                    for (int j = 1; j < valLength; j++)
                    {
                        if (this._data[i + j] != value[j])
                        {
                            match = false;
                            break;
                        }
                    }
                    if (match)
                    {
                        return i - this._start;
                    }
                }
            }
            return -1;
        }

        public int IndexOf(byte[] pVal, int startIndex)
        {
            return this.IndexOf(pVal, startIndex, Count-startIndex);
        }
        public int IndexOf(byte[] pVal)
        {
            return this.IndexOf(pVal, 0, Count);
        } 
        /// <summary>
        /// Unlike IndexOf, an end past the window is clipped to _end instead of throwing; only a
        /// start before the window throws. An empty pVal returns -1.
        /// </summary>
        public int IndexOfAny(byte[] pVal, int startIndex, int count)
        {
            if(pVal.Length == 0)
            {
                return -1;
            }
            int start = this._start + startIndex;
            int end = start + count - 1;
            if (end > this._end)
            {
                end = this._end;
            }
            if(start < this._start)
            {
                throw new IndexOutOfRangeException();
            }
            for (int i = start; i <= end; i++)
            {
                foreach (byte t in pVal)
                {
                    if(this._data[i]== t)
                    {
                        return i - this._start;
                    }
                }
            }
            return -1;
        }
        public int IndexOfAny(byte[] pVal, int startIndex)
        {
            return this.IndexOfAny(pVal, startIndex, Count-startIndex);
        }
        public int IndexOfAny(byte[] pVal)
        {
            return this.IndexOfAny(pVal, 0, Count);
        }
        /// <summary>
        /// startIndex is the last relative position searched and the search moves backward over
        /// count bytes; for startIndex 9 and count 4 positions 9, 8, 7 and 6 are tried.
        /// </summary>
        public int LastIndexOf(byte value, int startIndex, int count)
        {
            int start = this._start + startIndex;
            int end = start - count + 1;
            if (start < this._start || end > this._end)
            {
                throw new IndexOutOfRangeException();
            }
            for (int i = start; i >= end; i--)
            {
                if (this._data[i] == value)
                {
                    return i - this._start;
                }
            }
            return -1;
        }
        public int LastIndexOf(byte value, int startIndex)
        {
            // count = startIndex + 1 makes the backward search reach the first byte of the window.
            return this.LastIndexOf(value, startIndex, startIndex+1);
        }
        public int LastIndexOf(byte value)
        {
            int count = Count;
            return this.LastIndexOf(value, count-1, count);
        }
        /// <summary>
        /// Searches backward for a position i where the last byte of value sits and returns where
        /// the whole match begins, so for value "ab" in window "xabab", starting at 4 with count 5,
        /// i = 4 matches and the result is 3. valLength here is value.Length - 1.
        /// </summary>
        public int LastIndexOf(byte[] value, int startIndex, int count)
        {
            int valLength = value.Length-1;
            if (valLength == -1)
            {
                return -1;
            }
            int start = this._start + startIndex;
            // Lowest position that may hold the last byte of value while the whole match still
            // fits inside the count bytes being searched.
            int end = start - count + valLength + 1;
            if (start < this._start || end > this._end)
            {
                throw new IndexOutOfRangeException();
            }
            for (int i = start; i >= end; i--)
            {
                if (this._data[i] == value[valLength])
                {
                    bool match = true;
                    for (int j = valLength-1; j >= 0; j--)
                    {
                        if (this._data[i-(valLength-j)] != value[j])
                        {
                            match = false;
                            break;
                        }
                    }
                    if(match)
                    {
                        return i - this._start - valLength;
                    }
                }
            }
            return -1;
        }
        public int LastIndexOf(byte[] value, int startIndex)
        {
            return this.LastIndexOf(value, startIndex, startIndex + 1);
        }
        public int LastIndexOf(byte[] value)
        {
            int count = Count;
            return this.LastIndexOf(value, count-1, count);
        }
        /// <summary>
        /// Backward scan for any byte of value, returning the relative index of the highest match
        /// within the range.
        /// </summary>
        public int LastIndexOfAny(byte[] value, int startIndex, int count)
        {
            int start = this._start + startIndex;
            int end = start - count + 1;
            if (start < this._start || end > this._end)
            {
                throw new IndexOutOfRangeException();
            }
            for (int i = start; i >= end; i--)
            {
                for (int j = 0; j < value.Length; j++)
                {
                    if (this._data[i] == value[j])
                    {
                        return i - this._start;
                    }
                }
            }
            return -1;
        }
        public int LastIndexOfAny(byte[] value, int startIndex)
        {
            return this.LastIndexOfAny(value, startIndex, startIndex + 1);
        }
        public int LastIndexOfAny(byte[] value)
        {
            int count = Count;
            return this.LastIndexOfAny(value, count-1, count);
        }







        /// <summary>
        /// Shares the array with this stream; startIndex is relative, and a range outside the array
        /// or of negative length is rejected by the constructor with ArgumentException.
        /// </summary>
        public PDFBlockStream SubBlock(int startIndex, int length)
        {
            int start = this._start + startIndex;
            return new PDFBlockStream(this._data, start, start + length - 1);
        }

        public PDFBlockStream SubBlock(int startIndex)
        {
            return this.SubBlock(startIndex, Count - startIndex);
        }

        /// <summary>
        /// Copies the range into a new array, so later writes do not affect this stream; a length
        /// of 0 or less returns null.
        /// </summary>
        public PDFBlockStream SubBlockCopy(int startIndex, int length)
        {
            int newStart = this._start + startIndex;
            int newEnd = newStart + length - 1;
            if (newStart <= newEnd)
            {

                int lengthBlock = newEnd - newStart + 1;
                byte[] block = new byte[lengthBlock];
                Buffer.BlockCopy(this._data, newStart, block, 0, lengthBlock);

                return new PDFBlockStream(block);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This will result in the block that would represent the Stream's current position as the begining position for a block
        /// subsequently ended by a call to the end function.  As no stream pointer is incremented this is accomplished by
        /// returning the position minus the start variable, as this prevents the indexer from indexing out of bounds. 
        /// </summary>
        /// <returns></returns>
        public int SubBlockBeginPos()
        {
            // Since ReadByte leaves the position one past the byte it returned, this is the
            // relative index of the byte just read.
            return this._streamPosition - this._start - 1;
        }

        /// <summary>
        /// This results in a sub block from the Begining pos provided from the SubBlockBeginPos function that sames the 
        /// existing stream from progressing.
        /// </summary>
        /// <returns></returns>
        public PDFBlock SubBlockEndPos(int startIndex)
        {
            // Passes absolute array positions: startIndex converted from relative, and the end set
            // to the byte just before the current position, i.e. the last byte read.
            return new PDFBlock(this._data, this._start + startIndex, this._streamPosition - 1);
        }

        public PDFBlock SubBlockEndPos2(int startIndex)
        {
            // Like SubBlockEndPos, but the end stops one byte earlier, leaving out the last byte
            // read.
            return new PDFBlock(this._data, this._start + startIndex, this._streamPosition - 2);
        }

		/// <summary>
		/// Counts the UTF-8 size of the window when each byte is taken as the char with the same
		/// value: bytes up to 127 take one byte, bytes 128 to 255 take two. For bytes 0x41 0xE9 the
		/// result is 3.
		/// </summary>
		public int GetLengthUTF8 ()
        {
			int ret = 0;
			for (int i = this._start; i <= this._end; i++)
            {
				Byte ch = this._data[i];
				ret++;
				if (ch > 127) ret++;
			}
			return ret;
		}

		/// <summary>
		/// Writes each byte as the char with the same value, matching the char mapping that
		/// GetLengthUTF8 counts.
		/// </summary>
		public void WriteDataUTF8(TransactionWriter pBW)
        {
            for (int i = this._start; i <= this._end; i++)
            {
                pBW.Write((Char)(this._data[i]));
            }
        }

        /// <summary>
        /// Returns a new array holding only the window bytes.
        /// </summary>
        public byte[] ToByteArray()
        {
            int length = Count;
            byte[] rValue = new byte[length];
            Buffer.BlockCopy(this._data, this._start, rValue, 0, length);
            return rValue;
        }

        /// <summary>
        /// Copies Count bytes starting at the window start to unmanaged memory; the caller must
        /// supply at least Count writable bytes at pPointer.
        /// </summary>
        public void ToMemory(IntPtr pPointer)
        {
            int length = Count;
            Marshal.Copy(this._data, this._start, pPointer, length);
        }

        /// <summary>
        /// Widens each byte to the char of the same value.
        /// </summary>
        public char[] ToCharArray()
        {
            char[] rValue = new char[Count];
            int j = 0;
            for (int i = this._start; i <= this._end; i++)
            {
                rValue[j++] = (char)this._data[i];
            }
            return rValue;
        }

        /// <summary>
        /// Builds a string one char per byte with capacity and maximum capacity both set to Count;
        /// an empty window gives "".
        /// </summary>
        public override string ToString()
        {
			int count = Count;
			if(count>0)
			{
				StringBuilder sb = new StringBuilder(count, count);
				for (int i = this._start; i <= this._end; i++)
				{
					sb.Append((char)this._data[i]);
				}
				return sb.ToString();
			}
			return "";
		}

        public int ToInt()
        {
            return this.ToInt(this._start, this._end);
        }

        /// <summary>
        /// pStart and pEnd are absolute array positions, inclusive. Digits accumulate, '-' or '+'
        /// anywhere set the sign, whitespace is skipped, and any other byte throws FormatException.
        /// For "-12" the digits give 12 and the sign makes -12; "1-2" also gives -12 because the
        /// sign is applied at the end.
        /// </summary>
        public int ToInt(int pStart, int pEnd)
        {
            int rtnInt = 0;
            int state = 1;
            for (int i = pStart; i <= pEnd; i++)
            {
                byte item = this._data[i];
                switch (item)
                {
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57: // 9
                        rtnInt = ((rtnInt * 10) + (item - 48));
                        break;

                    case 45: // -
                        state = -1;
                        break;

                    case 43: // +
                        state = 1;
                        break;

                    default:
                        // Whitespace is whatever PDFObject.WHITE_SPACE lists.
                        if (Array.IndexOf(PDFObject.WHITE_SPACE, item) > -1)
                        {
                            //everything is fine let's continue
                        }
                        else
                        {
                            throw new FormatException();
                        }
                        break;
                }
            }

            if (state > 0)
            {
                return rtnInt;
            }
            else
            {
                return -rtnInt;
            }
        }

        /// <summary>
        /// Absolute positions, digits and whitespace only; a sign byte is not accepted and throws
        /// FormatException.
        /// </summary>
        public uint ToUint(int pStart, int pEnd)
        {
            int rtnInt = 0;
            for (int i = pStart; i <= pEnd; i++)
            {
                byte ch = this._data[i];
                // Subtracting '0' and casting to uint wraps bytes below '0' to large values, so
                // one comparison tests for '0' to '9'.
                if ((uint)(ch - 48) <= 9u)
                {
                    rtnInt = ((rtnInt * 10) + (ch - 48));
                }
                else if (Array.IndexOf(PDFObject.WHITE_SPACE, ch) > -1)
                {
                }
                else
                {
                    throw new FormatException();
                }
            }
            return (uint)rtnInt;
        }

        /// <summary>
        /// pIndex is an absolute array position, not relative to the window.
        /// </summary>
        public char GetChar(int pIndex)
        {
            return (char)this._data[pIndex];
        }

        public long ToLong()
        {
            return this.ToLong(this._start, this._end);
        }

        /// <summary>
        /// Same rules as ToInt(int, int) but accumulates in a long.
        /// </summary>
        public long ToLong(int pStart, int pEnd)
        {
            long rtnInt = 0;
            int state = 1;
            for (int i = pStart; i <= pEnd; i++)
            {
                byte item = this._data[i];
                switch (item)
                {
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57: // 9
                        rtnInt = ((rtnInt * 10) + (item - 48));
                        break;

                    case 45: // -
                        state = -1;
                        break;

                    case 43: // +
                        state = 1;
                        break;

                    default:
                        if(Array.IndexOf(PDFObject.WHITE_SPACE,item) > -1)
                        {
                            //everything is fine let's continue
                        }
                        else
                        {
                            throw new FormatException();
                        }
                        break;
                }
            }

            if (state > 0)
            {
                return rtnInt;
            }
            else
            {
                return -rtnInt;
            }
        }

        public int ToIntNOE()
        {
            return this.ToIntNOE(this._start, this._end);
        }

        /// <summary>
        /// Same parsing as ToInt(int, int), but an invalid byte returns -1 instead of throwing, so
        /// the text "-1" and invalid input give the same result.
        /// </summary>
        public int ToIntNOE(int pStart, int pEnd)
        {
            int rtnInt = 0;
            int state = 1;
            for (int i = pStart; i <= pEnd; i++)
            {
                byte item = this._data[i];
                switch (item)
                {
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57: // 9
                        rtnInt = ((rtnInt * 10) + (item - 48));
                        break;

                    case 45: // -
                        state = -1;
                        break;

                    case 43: // +
                        state = 1;
                        break;
                    default:
                        if (Array.IndexOf(PDFObject.WHITE_SPACE, item) > -1)
                        {
                            //do nothing we'e ok
                        }
                        else
                        {
                            return -1;
                        }
                        break;
                }
            }
            return rtnInt * state;
        }

        public double ToDouble()
        {
            return this.ToDouble(this._start, this._end);
        }

        /// <summary>
        /// Absolute positions. Integer and fraction digits go into one number that is scaled by
        /// BBMath.GetInvPow10d of the fraction digit count. For "-3.25": '-' sets kzd to -1, '3'
        /// gives 3, and at '.' the digits 2 and 5 make 325 with j ending at pEnd + 1, so the count
        /// j - i - 1 is 2.
        /// </summary>
        public double ToDouble(int pStart, int pEnd)
        {
            double kzd = 1;
            double rtnDbl = 0;
            for (int i = pStart; i <= pEnd; i++)
            {
                byte item = this._data[i];
                switch (item)
                {
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57: // 9    
                        rtnDbl = ((rtnDbl * 10) + (item - 48));
                        break;

                    case 46: // 46	0x2E; decimal	KEY: "."
                        int j;
                        for (j = i + 1; j <= pEnd; j++)
                        {
                            item = this._data[j];
                            if ((uint)(item - 48) <= 9u)
                            {
                                rtnDbl = ((rtnDbl * 10) + (item - 48));
                            }
                            else
                            {
                                return rtnDbl * BBMath.GetInvPow10d(j - i - 1) * kzd;
                            }
                        }
                        return rtnDbl * BBMath.GetInvPow10d(j - i - 1) * kzd;

                    case 45: // 45	0x2D; hyphen-minus	KEY: "-"
                        kzd = -1;
                        break;

                    case 43: // 43	0x2B; plus sign	KEY: "+"
                        kzd = 1;
                        break;

                    default:
                        // Any byte other than a digit, sign or '.' ends parsing and returns the
                        // value so far, whitespace included, so a leading space yields 0 and
                        // nothing throws.
                        return rtnDbl * kzd;
                }
            }
            return rtnDbl * kzd;
        }

        public float ToFloat()
        {
            return this.ToFloat(this._start, this._end);
        }

        public float ToFloat(int pStart, int pEnd)
        {
            float kzd = 1;
            float rtnDbl = 0;
            for (int i = pStart; i <= pEnd; i++)
            {
                byte item = this._data[i];
                switch (item)
                {
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57: // 9    
                        rtnDbl = ((rtnDbl * 10) + (item - 48));
                        break;

                    case 46: // 46	0x2E; decimal	KEY: "."
                        for (int j = i + 1; j <= pEnd; j++)
                        {
                            item = this._data[j];
                            if ((uint)(item - 48) <= 9u)
                            {
                                rtnDbl = ((rtnDbl * 10) + (item - 48));
                            }
                            else
                            {
                                return rtnDbl * BBMath.GetInvPow10f(j - i - 1) * kzd;
                            }
                        }

                        // Here the loop ran to pEnd, so pEnd - i is the fraction digit count, the
                        // same value j - i - 1 gives in the early return.
                        return rtnDbl * BBMath.GetInvPow10f(pEnd - i) * kzd;

                    case 45: // 45	0x2D; hyphen-minus	KEY: "-"
                        kzd = -1;
                        break;

                    case 43: // 43	0x2B; plus sign	KEY: "+"
                        kzd = 1;
                        break;

                    default:
                        return rtnDbl * kzd;
                }
            }
            return rtnDbl * kzd;
        }

        public int ToIntBin2()
        {
            return this.ToIntBin2(this._start, this._end);
        }

        /// <summary>
        /// Big-endian value of a 1- or 2-byte span given by absolute positions; bytes 0x01 0x02
        /// give 258, and any other length gives -1.
        /// </summary>
        public int ToIntBin2(int pStart, int pEnd)
        {
            switch (pEnd - pStart)
            {
                case 0:
                    return this._data[pStart];

                case 1:
                    return (this._data[pStart] << 8) +
                            this._data[pStart + 1];

                default:
                    return -1;
            }
        }

        public int ToIntBin4()
        {
            return this.ToIntBin4(this._start, this._end);
        }
        /// <summary>
        /// Big-endian value of a 1- to 4-byte span; bytes 0x00 0x01 0x00 0x00 give 65536. With four
        /// bytes and a first byte of 0x80 or more the result is negative, and 0xFF 0xFF 0xFF 0xFF
        /// gives -1 like the invalid-length case.
        /// </summary>
        public int ToIntBin4(int pStart, int pEnd)
        {
            switch (pEnd - pStart)
            {
                case 0:
                    return this._data[pStart];

                case 1:
                    return (this._data[pStart] << 8) +
                            this._data[pStart + 1];

                case 2:
                    return (this._data[pStart] << 16) +
                            (this._data[pStart + 1] << 8) +
                            this._data[pStart + 2];

                case 3:
                    return (this._data[pStart] << 24) +
                            (this._data[pStart + 1] << 16) +
                            (this._data[pStart + 2] << 8) +
                            this._data[pStart + 3];

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns a new view over the same array with PDFObject.WHITE_SPACE bytes removed from
        /// both ends; this stream keeps its bounds.
        /// </summary>
        public PDFBlockStream Trim()
        {
            int newStart = this._start;
            int newEnd = this._end;

            bool flag = true;
            while (flag)
            {
                flag = false;
                for (int i = 0; i < PDFObject.WHITE_SPACE.Length; i++)
                {
                    if (this._data[newStart] == PDFObject.WHITE_SPACE[i])
                    {
                        flag = true;
                        newStart++;
                        break;
                    }
                }
				// Stops when the two ends meet, so a window of only whitespace shrinks to one byte
				// rather than becoming empty.
				if (newStart >= newEnd) break;
            }

            flag = true;
            while (flag)
            {
                flag = false;
                for (int i = 0; i < PDFObject.WHITE_SPACE.Length; i++)
                {
                    if (this._data[newEnd] == PDFObject.WHITE_SPACE[i])
                    {
                        flag = true;
                        newEnd--;
                        break;
                    }
                }
				if (newStart >= newEnd) break;
            }
            return new PDFBlockStream(this._data, newStart, newEnd);
        }

        /// <summary>
        /// Leading whitespace only; the same stop rule leaves at least one byte.
        /// </summary>
        public PDFBlockStream TrimStart()
        {
            int newStart = this._start;
            int newEnd = this._end;

            bool flag = true;
            while (flag)
            {
                flag = false;
                for (int i = 0; i < PDFObject.WHITE_SPACE.Length; i++)
                {
                    if (this._data[newStart] == PDFObject.WHITE_SPACE[i])
                    {
                        flag = true;
                        newStart++;
                        break;
                    }
                }
				if (newStart >= newEnd) break;
            }
            return new PDFBlockStream(this._data, newStart, newEnd);
        }

        /// <summary>
        /// Trailing whitespace only; the same stop rule leaves at least one byte.
        /// </summary>
        public PDFBlockStream TrimEnd()
        {
            int newStart = this._start;
            int newEnd = this._end;

            bool flag = true;
            while (flag)
            {
                flag = false;
                for (int i = 0; i < PDFObject.WHITE_SPACE.Length; i++)
                {
                    if (this._data[newEnd] == PDFObject.WHITE_SPACE[i])
                    {
                        flag = true;
                        newEnd--;
                        break;
                    }
                }
				if (newStart >= newEnd) break;
            }
            return new PDFBlockStream(this._data, newStart, newEnd);
        }

        /// <summary>
        /// With count equal to value.Length only relative position 0 is tried; a value longer than
        /// the window clips the search to nothing and gives false.
        /// </summary>
        public bool StartsWith(byte[] value)
        {
            return this.IndexOf(value, 0, value.Length) == 0;
        }

        public bool EndsWith(byte[] value)
        {
            // The backward search range is exactly value.Length bytes ending at the last byte, so
            // only a match ending on the last byte counts.
            return this.LastIndexOf(value, Count - 1, value.Length) > -1;
        }

        /// <summary>
        /// Dispatches on the exact runtime type, so only PDFBlockStream, byte[] and string are
        /// accepted; null returns 1 and any other type throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            Type type = obj.GetType();
            if (type == typeof(PDFBlockStream))
            {
                return this.CompareTo((PDFBlockStream)obj);
            }
            if (type == typeof(byte[]))
            {
                return this.CompareTo((byte[])obj);
            }
            if (type == typeof(string))
            {
                return this.CompareTo((string)obj);
            }
            throw new ArgumentException();
        }

        /// <summary>
        /// Walks both windows byte by byte. It returns 1 at the first byte where the other stream's
        /// byte is larger, and -1 where this one's is larger or where the other stream runs out
        /// first. When this window ends first, or both are equal, it returns 0.
        /// </summary>
        public int CompareTo(PDFBlockStream value)
        {
            int j = value._start;
            for (int i = this._start; i <= this._end; i++)
            {
                if (j > value._end)
                {
                    return -1;
                }
                if (value._data[j] > this._data[i])
                {
                    return 1;
                }
                if (value._data[j++] < this._data[i])
                {
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same rules as the stream overload, against the whole byte array.
        /// </summary>
        public int CompareTo(byte[] value)
        {
            int cnt = 0;
            int valcenst = value.Length;
            for (int i = this._start; i <= this._end; i++)
            {
                if (cnt == valcenst)
                {
                    return -1;
                }
                if (value[cnt] > this._data[i])
                {
                    return 1;
                }
                if (value[cnt++] < this._data[i])
                {
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Compares the relative range against the string's chars, each cast to byte; the range
        /// must lie in the window, and if the string is shorter than count the result is -1.
        /// </summary>
        public int CompareTo(string value, int startIndex, int count)
        {
            int valcenst = value.Length;
            int start = this._start + startIndex;
            int end = start + count - 1;
            int cnt = 0;
            if (start < this._start || end > this._end)
            {
                throw new IndexOutOfRangeException();
            }
            for (int i = start; i <= end; i++)
            {
                byte val;
                if (cnt >= valcenst)
                {
                    return -1;
                }
                val = (byte)value[cnt++];
                if (val > this._data[i])
                {
                    return 1;
                }
                if (val < this._data[i])
                {
                    return -1;
                }
            }
            return 0;
        }

        public int CompareTo(string pVal, int startIndex)
        {
            return this.CompareTo(pVal, startIndex, Count - startIndex);
        }
        public int CompareTo(string pVal)
        {
            return this.CompareTo(pVal, 0, Count);
        }

        public bool Equals(PDFBlockStream value)
        {
            return value._data.SequenceEqual(this._data);
        }
        #endregion

        #region streamMembers

        public override bool CanRead
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The stream is read-only; Write and WriteByte throw NotSupportedException, while changes
        /// go through the indexer, SetData, Append or the AES methods.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Enumerates the window bytes as boxed bytes read live from the shared array.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new PDFBlockEnumerator(this);
        }

        /// <summary>
        /// Keeps an absolute index, starting one before _start so the first MoveNext lands on the
        /// first window byte.
        /// </summary>
        internal class PDFBlockEnumerator : IEnumerator
        {
            private int m_iCurrentIndex;
            private PDFBlockStream m_oBlock;

            internal PDFBlockEnumerator(PDFBlockStream pBlock)
            {
                this.m_oBlock = pBlock;
                this.m_iCurrentIndex = m_oBlock._start - 1;
            }

            public void Reset()
            {
                this.m_iCurrentIndex = m_oBlock._start - 1;
            }

            public object Current
            {
                get
                {
                    if (this.m_iCurrentIndex > m_oBlock._end)
                    {
                        throw new InvalidOperationException();
                    }
                    return m_oBlock._data[m_iCurrentIndex];
                }
            }

            /// <summary>
            /// Returns false once on stepping past _end; calling MoveNext again after that throws
            /// InvalidOperationException.
            /// </summary>
            public bool MoveNext()
            {
                if (this.m_iCurrentIndex > m_oBlock._end)
                {
                    throw new InvalidOperationException();
                }
                else
                {
                    return (++m_iCurrentIndex) <= m_oBlock._end;
                }
            }
        }

        /// <summary>
        /// Disposing only moves the position back to the start; the array and window stay usable.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this._streamPosition = this._start;
        }

        public override void Flush()
        {
        }

        public override long Length
        {
            get
            {
                return Count;
            }
        }

        /// <summary>
        /// Relative position as an int, without the long conversion of Position.
        /// </summary>
        public int PositionInt
        {
            get
            {
                return this._streamPosition - this._start;
            }
        }

        /// <summary>
        /// Relative to the window start; valid values are 0 to Count, where Count is the
        /// end-of-stream position.
        /// </summary>
        public override long Position
        {
            get
            {
                return this._streamPosition - this._start;
            }
            set
            {
                this._streamPosition = this._start + (int)value;
                if(this._streamPosition > this._end+1 || this._streamPosition < this._start)
                {
                    // This is seeking from the start, so the error is if the index is greater than the target end
                    // not the target start.
                    throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Copies up to count bytes from the current position and advances by the amount copied; at
        /// end of stream it copies and returns 0.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int lenRead = this._end - this._streamPosition + 1;
            if(lenRead > count)
            {
                lenRead = count;
            }
            Buffer.BlockCopy(this._data, this._streamPosition, buffer, offset, lenRead);
            this._streamPosition+=lenRead;

            return lenRead;
        }

        /// <summary>
        /// Returns -1 once the position is past _end, otherwise the byte, and advances one.
        /// </summary>
        public override int ReadByte()
        {
            if(this._streamPosition > this._end)
            {
                return -1;
            }
            return this._data[this._streamPosition++];
        }

        /// <summary>
        /// Offsets are applied to absolute positions and the resulting position is returned
        /// relative to _start.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    this._streamPosition = this._start + (int)offset;
                    break;
                case SeekOrigin.Current:
                    this._streamPosition += (int)offset;
                    break;
                case SeekOrigin.End:
                    // SeekOrigin.End is measured from the last byte rather than from one past it,
                    // so offset 0 lands on the last byte and offset 1 on the end-of-stream
                    // position.
                    this._streamPosition = this._end + (int)offset;
                    break;
            }

            // Note that seeking to the end + 1 is a valid stop we should be allowing this
            // and returning -1 from the ReadByte function..
            if (this._streamPosition > this._end + 1 || this._streamPosition < this._start)
            {
                // This is seeking from the start, so the error is if the index is greater than the target end
                // not the target start.
                throw new IndexOutOfRangeException();
            }
            return this._streamPosition - this._start;
        }

        /// <summary>
        /// Moves only _end, counting value from _start: SetLength(0) makes the window empty. An end
        /// at or past the array length throws ArgumentException; the position is left unchanged.
        /// </summary>
        public override void SetLength(long value)
        {
            int newEnd = (int)value + this._start - 1;
            if (newEnd >= this._data.Length || newEnd < -1)
            {
                throw new ArgumentException();
            }
            this._end = newEnd;
        }

		// Unlike SetLength, a length outside the data is ignored instead of failing.
		public void SetLengthSafe(long value)
		{
			int newEnd = (int)value + this._start - 1;
			if (newEnd < this._data.Length && newEnd >= -1)
			{
				this._end = newEnd;
			}
		}

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException(Resources.ErrMsgPDFBlockDoesNotSupportWrite);
        }

        public override void WriteByte(byte value)
        {
            throw new NotSupportedException(Resources.ErrMsgPDFBlockDoesNotSupportWrite);
        }
        #endregion

        /// <summary>
        /// Writes only the window bytes to the target stream.
        /// </summary>
        internal void ToPDFStream(Stream pStream)
        {
            pStream.Write(_data, this._start, Count);
        }

        /// <summary>
        /// Shares the same array; only the position is reset.
        /// </summary>
        public PDFBlockStream Clone()
        {
            return new PDFBlockStream(this);
        }

        /// <summary>
        /// Copies the whole backing array, including bytes outside the window, and keeps the same
        /// bounds, so the copy no longer shares writes with this stream.
        /// </summary>
        public PDFBlockStream CloneFull()
        {
            PDFBlockStream oBlockStream = new PDFBlockStream(this);
            oBlockStream._data = (byte[])oBlockStream._data.Clone();
            return oBlockStream;
        }

        /// <summary>
        /// Reads a name token starting at relative position pMarker and returns it without the
        /// leading '/'. For "/A#20B " the result is "A B", because "#20" is decoded as the char
        /// with hex value 20. On return pMarker is the relative position just past the consumed
        /// whitespace, or on the delimiter that ended the name.
        /// </summary>
        internal string DecodeName(ref int pMarker)
        {
            StringBuilder sb = new StringBuilder();
            int hexValue = 0;
            int hexCount = 0;

            int pos = pMarker + this._start;
            int end = Count + this._start;

            bool isRunning = true;
            bool isHex = false;

            // Skips forward to the first '/' and past it; if none is found, pos reaches the end
            // and an empty string is returned.
            while (pos < end && this._data[pos++] != 0x2F)
            {
            }

            while (pos < end && isRunning)
            {
                byte nameByte = this._data[pos];
                switch (nameByte)
                {
                    case 0:     // Null (NUL)
                    case 9:     // Horizontal Tab (HT)
                    case 10:    // Line feed ("\n")
                    case 12:    // Form feed (FF)
                    case 13:    // Carriage return ("\r")
                    case 32:    // Space (SP)
                        isRunning = false;
                        break;
                    case 0x25:  // %
                    case 0x28:  // (
                    case 0x29:  // )
                    case 0x2F:  // /
                    case 0x3C:  // <
                    case 0x3E:  // >
                    case 0x5B:  // [
                    case 0x5D:  // ]
                    case 0x7B:  // {
                    case 0x7D:  // }
                        // The pos++ at the bottom of the loop cancels this step back, so the
                        // delimiter is left for the next token.
                        pos--;
                        isRunning = false;
                        break;
                    case 0x23:  // #
                        isHex = true;
                        break;
                    default:
                        // After '#', any two following bytes finish the escape; a byte that is not
                        // a hex digit still counts toward the two but adds nothing to the value.
                        if (isHex)
                        {
                            if (nameByte >= 48 && nameByte <= 57) // 0 to 9
                                hexValue = (hexValue << 4) + nameByte - 48;
                            else if (nameByte >= 65 && nameByte <= 70) // A to F
                                hexValue = (hexValue << 4) + nameByte - 55;
                            else if (nameByte >= 97 && nameByte <= 102) // a to f
                                hexValue = (hexValue << 4) + nameByte - 87;

                            hexCount++;

                            if (hexCount == 2)
                            {
                                isHex = false;
                                sb.Append((char)hexValue);
                                hexValue = 0;
                                hexCount = 0;
                            }
                        }
                        else
                        {
                            sb.Append((char)nameByte);
                        }
                        break;
                }
                pos++;
            }

            // Converted back to a relative index for the caller.
            pMarker = pos - this._start;

            return sb.ToString();
        }

        /// <summary>
        /// Starts the dictionary parse two bytes before the current position, i.e. at the
        /// second-to-last byte already read, then moves the position to the relative marker that
        /// PDFDictionary.ParseData hands back.
        /// </summary>
        internal PDFDictionary ReadParsePDFDictionary()
        {
            int markerPos = this._streamPosition - this._start - 2;
            PDFDictionary oParsedDict = PDFDictionary.ParseData(this, ref markerPos);

            this._streamPosition = markerPos + this._start;
            return oParsedDict;
        }

        internal delegate void ProcessDataByte(ref byte dataByte);

        /// <summary>
        /// Passes each window byte by reference, so the delegate can rewrite bytes in place in the
        /// shared array, in order from _start to _end.
        /// </summary>
        internal void ProcessDataInOrder(ProcessDataByte byteAction)
        {
            for (int j = this._start; j <= this._end; j++)
            {
                byteAction.Invoke(ref this._data[j]);
            }
        }

        /// <summary>
        /// After an in-place decrypt with at least 16 bytes before the window, returns a copy of
        /// those 16 bytes, the vector that preceded the ciphertext; otherwise returns
        /// DocSecurityManager.GenerateRandomInitialVector().
        /// </summary>
        internal byte[] GetAESInitialVector()
        {
            if(this._aesHasBeenDecrypted && this._start >= 16)
            {
                byte[] vector = new byte[16];
                for (int i = this._start - 16, j = 0; i < this._start; i++, j++)
                {
                    vector[j] = this._data[i];
                }
                return vector;
            }
            return DocSecurityManager.GenerateRandomInitialVector();
        }

        /// <summary>
        /// There are two modes. If the block was decrypted in place, has at least 16 bytes
        /// before it and room for the padding after it, it is padded and encrypted in place, and the start moves back over the
        /// vector. Otherwise a new buffer is built in the form vector, data, padding.
        /// </summary>
        internal void DocSecurityHandlerAESEncrypt(ICryptoTransform pTransform, byte[] pInitialVector)
        {
            // The last test checks that the end after padding still falls inside the array: for
            // Length 20, IV_LENGTH - 20 % 16 is 12, so _end + 12 must stay below _data.Length.
            if(this._aesHasBeenDecrypted && this._start >= 16 && this._end + IV_LENGTH - (int)this.Length % IV_LENGTH < this._data.Length)
            {
                //////////////////////////////////////////////////////////////////////////////////////////////////
                // This block is for re-encrypting a stream that has already been decrypted once...
                // Just be aware that this path will be used if the present vector is used with the previous data and the new data

                int unpaddedLength = (int) this.Length;

                // Padding is 1 to 16 bytes, each holding the count; Length 20 gives 12 and Length
                // 32 gives 16, so a full block of padding is added when the length is already a
                // multiple of 16.
                int paddingCount = IV_LENGTH - unpaddedLength%IV_LENGTH;

                // This extends over bytes that lie past the old end in the shared array. The pad
                // values are written over those bytes before they are encrypted.
                this.MoveEnd(paddingCount);
                for (int i = this._end - paddingCount + 1; i <= this._end; i++)
                {
                    this._data[i] = (byte)paddingCount;
                }

                int paddedLength = unpaddedLength + paddingCount;

                int inputOffset = this._start;

                int totalBytes = 0;
                // TransformBlock may handle fewer bytes than offered, so the loop repeats from the
                // new offset until all padded bytes are encrypted in place.
                while (totalBytes != paddedLength)
                {
                    int amountOfBytesEncrypted = pTransform.TransformBlock(this._data, inputOffset, this._end - inputOffset + 1, this._data, inputOffset);
                    inputOffset += amountOfBytesEncrypted;
                    totalBytes += amountOfBytesEncrypted;
                }

                // Widens the window back over the 16 bytes in front, so the output is vector
                // followed by ciphertext. In this path pInitialVector is not written; whatever
                // those 16 bytes hold becomes the prefix.
                this.MoveStart(-16);
                //////////////////////////////////////////////////////////////////////////////////////////////////
            }
            else
            {
                //////////////////////////////////////////////////////////////////////////////////////////////////
                // This block is for encrypting a stream with AES, prefixing the initial vector and padding the data
                
                int unpaddedLength = (int)this.Length;

                // Rounds up to the next multiple of 16 and always adds at least one byte: Length
                // 20 gives 32 with 12 padding bytes, Length 32 gives 48 with 16.
                int fnwholedBlocksLength = (unpaddedLength/IV_LENGTH + 1) * IV_LENGTH;
                int totalNumberOfBytesToEncrypt = fnwholedBlocksLength + IV_LENGTH;
                byte[] paddedData = new byte[totalNumberOfBytesToEncrypt];

                int paddingByte = fnwholedBlocksLength - unpaddedLength;
                // Fills the last paddingByte positions of the buffer, whose total size is the
                // padded data plus the 16-byte vector in front.
                for (int i = fnwholedBlocksLength + IV_LENGTH, j = totalNumberOfBytesToEncrypt - paddingByte; j < i; j++)
                {
                    paddedData[j] = (byte) paddingByte;
                }

                for (int i = 0; i < IV_LENGTH; i++)
                {
                    paddedData[i] = pInitialVector[i];
                }

                for (int i = this._start, j = IV_LENGTH; i <= this._end; i++, j++)
                {
                    paddedData[j] = this._data[i];
                }

                int inputOffset = 0;
                int totalBytes = 0;
                while (totalBytes != fnwholedBlocksLength)
                {
                    // Encryption starts after the vector, so the 16-byte prefix stays in plain
                    // form ahead of the ciphertext.
                    int amountOfBytesEncrypted = pTransform.TransformBlock(paddedData, inputOffset + IV_LENGTH, fnwholedBlocksLength - inputOffset, paddedData, inputOffset + IV_LENGTH);
                    inputOffset += amountOfBytesEncrypted;
                    totalBytes += amountOfBytesEncrypted;
                }

                // The stream now owns a new array and no longer shares writes with earlier views;
                // the AES flag is cleared because no vector sits in front of _start any more.
                this._data = paddedData;
                this._start = 0;
                this._end = fnwholedBlocksLength + IV_LENGTH - 1;
                this._streamPosition = 0;
                this._aesHasBeenDecrypted = false;
                //////////////////////////////////////////////////////////////////////////////////////////////////
            }
        }

        /// <summary>
        /// Decrypts in place in the shared array and trims padding. For 16 bytes of vector and 32
        /// of ciphertext ending in a decrypted 0x05, the window ends up as 27 bytes starting just
        /// after the vector.
        /// </summary>
        internal void DocSecurityHandlerAESDecrypt(ICryptoTransform pTransform)
        {
            this._aesHasBeenDecrypted = true;

            // Skips the vector, which stays in the array before _start for GetAESInitialVector and
            // re-encryption.
            this.MoveStart(IV_LENGTH);

            int totalBytesToDecrypt = (int) this.Length;

            int Sp = this._start;

            int totalBytesDecrypted = 0;

            // Bytes left over after the last whole block of the transform's input size; they are
            // decrypted separately below.
            int fnNotAlgorithmicLen = totalBytesToDecrypt % pTransform.InputBlockSize;

            int fnWholeBlocksEnd = (this._end - fnNotAlgorithmicLen);
            int fnWholeBlocksLen = totalBytesToDecrypt - fnNotAlgorithmicLen;
            
            // TransformBlock may return fewer bytes than given, so decryption repeats from the
            // advanced offset until every whole block is done.
            while (totalBytesDecrypted != fnWholeBlocksLen)
            {
                int bytesDecrypted = pTransform.TransformBlock(this._data, Sp, fnWholeBlocksEnd - Sp + 1, this._data, Sp);
                Sp += bytesDecrypted;
                totalBytesDecrypted += bytesDecrypted;
            }

            if (fnWholeBlocksLen < totalBytesToDecrypt)
            {
                int Sn = Sp;
                // The leftover bytes are copied into a zero-filled block of full size, since the
                // transform works on whole blocks.
                byte[] tempDataBlock = new byte[pTransform.InputBlockSize];
                Array.Copy(this._data, Sp, tempDataBlock, 0, fnNotAlgorithmicLen);

                Sp       = 0;
                totalBytesDecrypted = 0;

                while (totalBytesDecrypted != pTransform.InputBlockSize)
                {
                    int bytesDecrypted = pTransform.TransformBlock(tempDataBlock, Sp, pTransform.InputBlockSize - Sp, tempDataBlock, Sp);
                    Sp += bytesDecrypted;
                    totalBytesDecrypted += bytesDecrypted;
                }

                // Only the trailing bytes are written back starting at Sn, so nothing past _end
                // is touched.
                Array.Copy(tempDataBlock, 0, this._data, Sn, fnNotAlgorithmicLen);
            }

            // Only the last decrypted byte is read as the padding count; a value from 1 to 16
            // trims that many bytes, and any other value leaves the end alone. MoveEnd refuses to
            // move the end before _start, so a count that would trim below that leaves the window
            // as is.
            byte lastDecrByte = this[this.Count - 1];
            if (lastDecrByte > 0 && lastDecrByte <= IV_LENGTH)
            {
                MoveEnd(-lastDecrByte);
            }
        }

        /// <summary>
        /// Base64 of the BBMD5.ComputeHash result over the window bytes only.
        /// </summary>
        public String ComputeChecksum()
        {
            return Convert.ToBase64String(BBMD5.ComputeHash(this._data, this._start, Count));
        }

        /// <summary>
        /// Builds a new array holding the window followed by pAppendData and resets the window and
        /// position to cover it; views sharing the old array are not changed.
        /// </summary>
        internal void Append(byte[] pAppendData)
        {
            int newLength = (int)Length + pAppendData.Length;
            byte[] newData = new byte[newLength];
            Buffer.BlockCopy(this._data, this._start, newData, 0, (int)Length);
            Buffer.BlockCopy(pAppendData, 0, newData, (int)Length, pAppendData.Length);
            this._data = newData;
            this._start = 0;
            this._end = newLength - 1;
            this._streamPosition = 0;
        }

        /// <summary>
        /// Maps each byte to a char, wraps the text as unencoded, then builds a HEX-encoded
        /// PDFString from its EncodeHexValue; an empty window gives a default PDFString.
        /// </summary>
        internal PDFString ToPDFStringHex()
        {
            int count = Count;
            if (count > 0)
            {
                StringBuilder sb = new StringBuilder(count, count);
                for (int i = this._start; i <= this._end; i++)
                {
                    sb.Append((char)this._data[i]);
                }

                //This string will always be based on encoded hex values when written to file, so we need to just encode/decode that string
                //Call the following two lines instead of PDFString.EncodeString to avoid any chance of premature string manipulation
                PDFString tempString = new PDFString(sb.ToString(), PDFStringEncodeEnum.NotEncoded);
                return new PDFString(tempString.EncodeHexValue, PDFStringEncodeEnum.HEX);
            }
            return new PDFString();
        }
    }
}
