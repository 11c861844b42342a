/*
 * Treats an inclusive range [start, end] of a byte array as a read-only, seekable Stream and adds
 * string-like search, compare, number parsing, trimming and encryption helpers over it. Public
 * indexes are relative to start. Sub-blocks, Trim results and Clone share the backing array, so
 * in-place writes through the indexer, DecryptNoPos or DecodeData show in every view over that
 * array; SubBlockCopy, CloneFull, AppendArray and the copying path of EncodeData give a block its
 * own array. The absolute cursor pos moves with ReadByte, Read and Seek, and SubBlockBeginPos,
 * SubBlockEndPos and GetDictionary build on it. DecodeData sets the decoded state that
 * GetSaltAndResetStream and the in-place path of EncodeData require.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Mirilix.Framework.Support.Undo.Recovery;
using Mirilix.Properties;
using Mirilix.Utilities.Cryptography;
using System.Security.Cryptography;

namespace DradeZa.PDFTypes
{
    public class PDFBlock : Stream, IComparable, IEnumerable
    {
        /// <summary>
        /// Backing array, shared with every block made by SubBlock, Trim or Clone, and not copied
        /// on construction.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// start and end are absolute, inclusive indexes into data; end == start - 1 means an empty
        /// block, so Count is end - start + 1.
        /// </summary>
        private int start;
        private int end;
        /// <summary>
        /// Absolute read cursor, kept in start..end + 1; end + 1 means end of stream.
        /// </summary>
        private int pos;
        /// <summary>
        /// Set by DecodeData; when true, the 16 bytes just before start are the ones DecodeData
        /// skipped, which GetSaltAndResetStream and EncodeData rely on.
        /// </summary>
        private bool decoded = false;

        private bool bLongCheck = false;
        public bool LongCheck
        {
            get { return bLongCheck; }
            set { bLongCheck = value; }
        }

        public PDFBlock(byte[] pData, int pStart, int pEnd)
        {   
            // pEnd may equal pStart - 1, which gives an empty block (for example pStart 5, pEnd 4
            // gives Count 0); both indexes must lie inside pData.
            if (pData == null || pStart < 0 || pData.Length <= pStart || pData.Length <= pEnd || pEnd < pStart - 1)
                throw new ArgumentException();
            data = pData;
            start = pStart;
            end = pEnd;
            pos = pStart;
            decoded = false;
            bLongCheck = false;
        }

        /// <summary>
        /// Shares the same array and range but starts its cursor at start, whatever the cursor of
        /// pBlock is.
        /// </summary>
        private PDFBlock(PDFBlock pBlock)
        {
            data = pBlock.data;
            start = pBlock.start;
            end = pBlock.end;
            pos = start;
            decoded = pBlock.decoded;
            bLongCheck = pBlock.bLongCheck;
        }

        public PDFBlock(byte[] pData, int pStart)
        {
            if (pData == null || pStart < 0 || pData.Length <= pStart)
                throw new ArgumentException();
            data = pData;
            start = pStart;
            // Covers every byte from pStart to the last byte of the array.
            end = (data.Length - 1);
            pos = pStart;
            decoded = false;
            bLongCheck = false;
        }

        public PDFBlock(byte[] pData)
        {
            if (pData == null)
                throw new ArgumentException();
            data = pData;
            start = 0;
            // An empty array gives end = -1 and Count 0.
            end = (data.Length - 1);
            pos = start;
            decoded = false;
            bLongCheck = false;
        }

        public PDFBlock(string pData)
        {
            // A null string throws NullReferenceException from pData.Length rather than
            // ArgumentException.
            start = 0;
            end = pData.Length - 1;
            data = new byte[pData.Length];
            for (int i = start; i <= end; i++)
                data[i] = (byte)pData[i];
            pos = start;
            decoded = false;
            bLongCheck = false;
        }

        internal byte this[int pIndex]
        {
            get
            {   
                // Only the upper bound is checked here; a negative index is left to the array's
                // own bounds check.
                if (pIndex > (end - start))
                    throw new IndexOutOfRangeException();
                return this.data[start + pIndex];
            }
            set
            {
                if (pIndex > (end - start))
                    throw new IndexOutOfRangeException();
                this.data[start + pIndex] = value;
            }
        }

        /// <summary>
        /// Moves start by pVal bytes, keeping it in 0..end, and drags the cursor forward if it
        /// would fall before the new start. Returns false and changes nothing when the result is
        /// out of range; DecodeData uses +16 and EncodeData -16.
        /// </summary>
        private bool ModifyStartPos(int pVal)
        {   
            int tmp = pVal + start;
            if (tmp <= end && tmp >= 0)
            {   
                start = tmp;
                if (pos < start)
                    pos = start;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Moves end by pVal bytes, where the new end may grow into array bytes past the current
        /// view but not past the array; the cursor is pulled back if it now lies after end. Returns
        /// false and changes nothing when out of range.
        /// </summary>
        private bool ModifyEndPos(int pVal)
        {   
            int tmp = pVal + end;
            if (tmp >= start && tmp < data.Length)
            {   
                end = tmp;
                if (pos > end)
                    pos = end;
                return true;
            }
            else
                return false;
        }

        internal void ReAssignData(byte[] pData)
        {
            // Unlike the string overload, this leaves decoded as it was.
            data = pData;
            start = 0;
            pos = 0;
            end = (data.Length - 1);
        }

        internal void ReAssignData(string pData)
        {
            start = 0;
            end = (pData.Length - 1);
            data = new byte[pData.Length];
            for (int i = start; i <= end; i++)
                data[i] = (byte)pData[i];
            pos = start;
            decoded = false;
        }

        public string GetID()
        {
            // Hashes only the bytes inside the view, then turns each hash byte into one char
            // through AsString, so the ID has one char per hash byte.
            byte[] md5data = BBMD5.ComputeHash(this.data, this.start, this.end - this.start + 1);
            PDFBlock md5block = new PDFBlock(md5data);
            return md5block.AsString();
        }

        public int Count { get { return end - start + 1; } }

        /// <summary>
        /// Returns the first position of value that comes after at least one byte differing from
        /// value; leading bytes equal to value are skipped. For value 'a' over "abca", index 0 is
        /// skipped, 'b' sets passedOne and the 'a' at 3 is returned; over "aaa" the result is -1.
        /// </summary>
        public int IndexOfAfterChange(byte value, int startIndex, int count)
        {   
            int tStart = start + startIndex;
            int tStop = tStart + count - 1;
            // The window must lie wholly inside the block, else this throws; count 0 makes tStop
            // fall below tStart and the loop runs zero times.
            if (tStart < start || tStop > end)
                throw new IndexOutOfRangeException();
            bool passedOne = false;
            for (int i = tStart; i <= tStop; i++)
            {   
                if (passedOne)
                {
                    if (this.data[i] == value)
                        return (i - start);
                }
                else
                {
                    if (this.data[i] != value)
                        passedOne = true;
                }
            }
            return -1;
        }

        /// <summary>
        /// Linear forward scan of count bytes from startIndex; the result is relative to start, or
        /// -1 when absent.
        /// </summary>
        public int IndexOf(byte value, int startIndex, int count)
        {   
            int tStart = start + startIndex;
            int tStop = tStart + count - 1;
            if (tStart < start || tStop > end)
                throw new IndexOutOfRangeException();

            for (int i = tStart; i <= tStop; i++)
                if (this.data[i] == value)
                    return i - start;
            return -1;
        }

        public int IndexOf(byte value, int startIndex)
        {
            // Searches from startIndex to the last byte.
            return this.IndexOf(value, startIndex, Count - startIndex);
        }

        public int IndexOf(byte value)
        {
            return this.IndexOf(value, 0, Count);
        }

        /// <summary>
        /// Forward search for a byte pattern whose whole match lies inside the window; the first
        /// byte is matched, then the rest are compared in order.
        /// </summary>
        public int IndexOf(byte[] value, int startIndex, int count)
        {   
            int len = value.Length;
            if (len == 0)
                return -1;

            int tStart = start + startIndex;
            // tStop is the last place a match may begin: with Count 10, startIndex 0, count 10 and
            // a 3-byte pattern, tStop is start + 7, covering bytes 7, 8 and 9.
            int tStop = tStart + count - len;
            if (tStart < start || tStop > end)
                throw new IndexOutOfRangeException();
            // Clamps tStop so data[i + j] never runs past end; when count is less than the pattern
            // length tStop drops below tStart and -1 is returned.
            if (tStop > end - len + 1)
                tStop = end - len + 1;

            bool found = false;
            for (int i = tStart; i <= tStop; i++)
            {   
                if (this.data[i] == value[0])
                {
                    found = true;
                    for (int j = 1; j < len; j++)
                    {   
                        if (this.data[i + j] != value[j])
                        {
                            found = false;
                            break;
                        }
                    }
                    if (found)
                        return i - start;
                }
            }
            return -1;
        }

        /// <summary>
        /// Walks forward and returns the position of pFind only if every byte before it in the
        /// window is one of values. The first byte that is neither pFind nor in values ends the
        /// search with -1, so with pFind '/' and values a space, "  /a" gives 2 and " x/" gives -1.
        /// </summary>
        internal int IndexOfAnyAndBefore(byte pFind, int startIndex, int count, params byte[] values)
        {

            int tStart = start + startIndex;
            int tStop = tStart + count - 1;
            if (tStart < start || tStop > end)
                throw new IndexOutOfRangeException();

            bool found;
            for (int i = tStart; i <= tStop; i++)
            {
                if (this.data[i] == pFind)
                    return i - start;
                found = false;
                foreach (byte b in values)
                    found |= (this.data[i] == b);

                if (found == false)
                    return -1;
            }
            return -1;
        }

        /// <summary>
        /// Skips leading whitespace bytes from startIndex, then searches for value within count
        /// bytes measured from the first non-whitespace byte. The match does not have to sit right
        /// at that byte; the search runs on forward from it.
        /// </summary>
        public int IndexOfIgnoreWS(byte[] value, int startIndex, int count)
        {
            int len = value.Length;
            if (len == 0)
                return -1;
            // Form Feed 0x0C * Carriage return 0x0D * Horizontal Tab 0x09 * Line Feed 0x0A * Space 0x20 * NUL 0x00.
            int tStart = start + startIndex;
            // A negative startIndex is clamped to the block start instead of throwing.
            if (tStart < start)
                tStart = start;
            bool whiteSpace = false;
            // The skip stops at end, so the last byte is never skipped even when it is whitespace.
            while (tStart < end && !whiteSpace)
            {
                switch (this.data[tStart])
                {
                    case 0x00:
                    case 0x09:
                    case 0x0A:
                    case 0x0C:
                    case 0x0D:
                    case 0x20:
                        tStart += 1;
                        // continue here reaches the while loop, so the skip goes on with the next
                        // byte; a non-whitespace byte sets the flag and the break after the switch
                        // leaves the loop.
                        continue;
                    default:
                        whiteSpace = true;
                        break;
                }
                break;
            }

            int tStop = tStart + count - len;
            // Returns -1 instead of throwing when the window runs past the block.
            if (tStop > end)
                return -1;

            bool found = false;
            for (int i = tStart; i <= tStop; i++)
            {   
                if (this.data[i] == value[0])
                {
                    found = true;
                    for (int j = 1; j < len; j++)
                    {   
                        if (this.data[i + j] != value[j])
                        {
                            found = false;
                            break;
                        }
                    }
                    if (found)
                        return i - start;
                }
            }
            return -1;
        }

        public int IndexOf(byte[] pVal, int startIndex)
        {
            return this.IndexOf(pVal, startIndex, Count - startIndex);
        }

        public int IndexOf(byte[] pVal)
        {
            return this.IndexOf(pVal, 0, Count);
        }

        /// <summary>
        /// Returns the first position whose byte equals any byte in pVal; an empty pVal gives -1.
        /// </summary>
        public int IndexOfAny(byte[] pVal, int startIndex, int count)
        {
            int len1 = (pVal.Length);
            if (len1 == 0)
                return -1;

            int tStart = start + startIndex;
            int tStop = tStart + count - 1;
            // Unlike IndexOf, a window running past the end is clamped to end; only a start before
            // the block throws.
            if (tStop > end)
                tStop = end;
            if (tStart < start)
                throw new IndexOutOfRangeException();

            for (int i = tStart; i <= tStop; i++)
            {   
                foreach (byte b in pVal)
                {
                    if (this.data[i] == b)
                        return i - start;
                }
            }
            return -1;
        }

        public int IndexOfAny(byte[] pVal, int startIndex)
        {
            return this.IndexOfAny(pVal, startIndex, Count - startIndex);
        }
    
        public int IndexOfAny(byte[] pVal)
        {
            return this.IndexOfAny(pVal, 0, Count);
        }

        /// <summary>
        /// Searches backward from startIndex. The scan checks count bytes, down to tStart -
        /// count + 1. tStop is never checked against start.
        /// </summary>
        public int LastIndexOf(byte value, int startIndex, int count)
        {   
            // With startIndex 9 and count 10 the scan checks 9 down to 0; the result is relative
            // to start.
            int tStart = start + startIndex;
            int tStop = tStart - count + 1;
            if(tStart < start || tStop > end)
                throw new IndexOutOfRangeException();

            for (int i = tStart; i >= tStop; i--)
            {
                if(this.data[i] == value)
                    return i - start;
            }
            return -1;
        }

        public int LastIndexOf(byte value, int startIndex)
        {
            // count is startIndex + 1 so the scan runs from startIndex back to index 0.
            return this.LastIndexOf(value, startIndex, startIndex + 1);
        }

        public int LastIndexOf(byte value)
        {
            int c = this.Count;
            // Scans the whole block from its last byte.
            return this.LastIndexOf(value, c - 1, c);
        }

        /// <summary>
        /// Backward search for a byte pattern: each candidate i is where the pattern's last byte
        /// would sit, and the earlier pattern bytes are compared going back from it. The returned
        /// index is that of the pattern's first byte.
        /// </summary>
        public int LastIndexOf(byte[] value, int startIndex, int count)
        {   
            int len = value.Length - 1;
            if (len == -1)
                return -1;

            int tStart = start + startIndex;
            // Raising tStop by the pattern's last index keeps the whole match inside the count
            // bytes ending at startIndex. For pattern "ab", startIndex 5 and count 6, tStop is
            // start + 1 and the earliest match begins at 0.
            int tStop = tStart - count + len + 1;
            if (tStart < start || tStop > end)
                throw new IndexOutOfRangeException();

            bool found = false;
            for (int i = tStart; i >= tStop; i--)
            {
                if (this.data[i] == value[len])
                {
                    found = true;
                    for (int j = len - 1; j >= 0; j--)
                    {
                        if (this.data[i - (len - j)] != value[j])
                        {
                            found = false;
                            break;
                        }
                    }
                    if (found)
                        return i - start - len;
                }
            }
            return -1;
        }

        public int LastIndexOf(byte[] value, int startIndex)
        {
            return LastIndexOf(value, startIndex, startIndex + 1);
        }

        public int LastIndexOf(byte[] value)
        {
            int c = Count;
            return this.LastIndexOf(value, c - 1, c);
        }

        /// <summary>
        /// Backward scan returning the first position, counting down from startIndex, whose byte is
        /// in value; an empty value scans all bytes and gives -1.
        /// </summary>
        public int LastIndexOfAny(byte[] value, int startIndex, int count)
        {   
            int tStart = start + startIndex;
            int tStop = tStart - count + 1;
            if (tStart < start || tStop > end)
                throw new IndexOutOfRangeException();

            for (int i = tStart; i >= tStop; i--)
            {
                for (int j = 0; j < value.Length; j++)
                {   
                    if (this.data[i] == value[j])
                        return i - start;
                }
            }
            return -1;
        }
        public int LastIndexOfAny(byte[] value, int startIndex)
        {
            return LastIndexOfAny(value, startIndex, startIndex + 1);
        }

        public int LastIndexOfAny(byte[] value)
        {
            int c = Count;
            return this.LastIndexOfAny(value, c - 1, c);
        }

        /// <summary>
        /// Returns a view over the same array from startIndex for length bytes; the constructor
        /// rejects windows outside the array, and length 0 gives an empty block.
        /// </summary>
        public PDFBlock SubBlock(int startIndex, int length)
        {   
            int nStart = start + startIndex;
            int nEnd = nStart + length - 1;
            return new PDFBlock(data, nStart, nEnd);
        }

        public PDFBlock SubBlock(int startIndex)
        {
            return this.SubBlock(startIndex, Count - startIndex);
        }

        /// <summary>
        /// Copies the bytes into a new array, so later writes to either block do not reach the
        /// other; length 0 or less returns null instead of an empty block.
        /// </summary>
        public PDFBlock SubBlockCopy(int startIndex, int length)
        {
            int nStart = start + startIndex;
            int nEnd = nStart + length - 1;
            if (nStart <= nEnd)
            {
                int bytesToCopy = nEnd - nStart + 1;
                byte[] nBuf = new byte[bytesToCopy];
                System.Buffer.BlockCopy(data, nStart, nBuf, 0, bytesToCopy);
                return new PDFBlock(nBuf);
            }
            else
                return null;
        }

        /// <summary>
        /// Index, relative to start, of the byte last returned by ReadByte: after reading index 3
        /// the cursor is start + 4 and this gives 3.
        /// </summary>
        public int SubBlockBeginPos()
        {
            return pos - start - 1;
        }

        /// <summary>
        /// View from startIndex up to and including the last byte read: with the cursor at start +
        /// 6, SubBlockEndPos(2) covers indexes 2 to 5.
        /// </summary>
        public PDFBlock SubBlockEndPos(int startIndex)
        {   
            return new PDFBlock(data, start + startIndex, pos - 1);
        }

        /// <summary>
        /// Like SubBlockEndPos but stops one byte earlier, leaving out the last byte read; with the
        /// cursor at start + 6, startIndex 2 gives 2 to 4.
        /// </summary>
        public PDFBlock SubBlockEndPos2(int startIndex)
        {   
            return new PDFBlock(data, start + startIndex, pos - 2);
        }

        /// <summary>
        /// Counts one for each byte up to 127 and two for each byte above, which is the UTF-8 size
        /// of the text when each byte is taken as a char from U+0000 to U+00FF, as WriteDataUTF8
        /// passes them.
        /// </summary>
        public int GetLengthUTF8()
        {   
            int size = 0;
            byte b;
            for (int i = start; i <= end; i++)
            {   
                b = this.data[i];
                size++;
                if (b > 127)
                    size++;
            }
            return size;
        }

        public void WriteDataUTF8(TransactionWriter pBW)
        {   
            // Each byte goes to the writer as one char of the same value.
            for (int i = start; i <= end; i++)
                pBW.Write((char)this.data[i]);
        }

        /// <summary>
        /// Copies only the view, so the returned array is independent of the shared backing array.
        /// </summary>
        public byte[] ToByteArray()
        {
            int size = Count;
            byte[] data = new byte[size];
            Buffer.BlockCopy(this.data, start, data, 0, size);
            return data;
        }

        /// <summary>
        /// Copies Count bytes to unmanaged memory; pPointer must point to at least that many
        /// writable bytes.
        /// </summary>
        public void ToMemory(IntPtr pPointer)
        {
            int size = Count;
            Marshal.Copy(this.data, start, pPointer, size);
        }

        public char[] ToCharArray()
        {
            char[] data = new char[Count];
            int j = 0;
            // Maps each byte to the char of the same code, so bytes 0x80 to 0xFF become U+0080 to
            // U+00FF.
            for (int i = start; i <= end; i++)
                data[j++] = (char)(this.data[i]);
            return data;
        }

        public override string ToString()
        {
            int size = Count;
            if (size > 0)
            {
                // Capacity and maximum are both Count, which is enough since each byte adds
                // exactly one char.
                StringBuilder sb = new StringBuilder(size, size);
                for (int i = start; i <= end; i++)
                    sb.Append((char)(this.data[i]));
                return sb.ToString();
            }
            else
                return "";
        }

        internal string AsString()
        {
            return this.ToString();
        }

        /// <summary>
        /// Parses a decimal integer: digits are accumulated, a '-' or '+' anywhere sets the sign
        /// with the last one winning, bytes in PDFObject.dnd are skipped and any other byte throws
        /// FormatException. "-42" gives 42 with mult -1, so -42; skipped bytes between digits join
        /// them into one number.
        /// </summary>
        public int ToInt()
        {   
            int val = 0;
            int mult = 1;
            byte b;
            for (int i = start; i <= end; i++)
            {
                b = this.data[i];
                switch (b)
                {
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        // No overflow check is made in this code; long digit runs go past int
                        // range.
                        val *= 10;
                        val += (b - (byte)'0');
                        break;
                    case (byte)'-':
                        mult = -1;
                        break;
                    case (byte)'+':
                        mult = 1;
                        break;
                    default:
                        if (Array.IndexOf(PDFObject.dnd, b) > -1)
                            break;

                        throw new FormatException();
                }
            }
            if (mult > 0)
                return val;
            else
                return -val;
        }
        /// <summary>
        /// Same rules as ToInt, accumulated in a long for larger values.
        /// </summary>
        public long ToLong()
        {   
            long val = 0;
            int mult = 1;
            byte b;
            for (int i = start; i <= end; i++)
            {
                b = this.data[i];
                switch (b)
                {
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        val *= 10;
                        val += (b - (byte)'0');
                        break;
                    case (byte)'-':
                        mult = -1;
                        break;
                    case (byte)'+':
                        mult = 1;
                        break;
                    default:
                        if (Array.IndexOf(PDFObject.dnd, b) > -1)
                            break;
                        
                        throw new FormatException();
                }
            }
            if (mult > 0)
                return val;
            else
                return -val;
        }

        /// <summary>
        /// Same rules as ToInt, but an unexpected byte returns -1, which a caller cannot tell from
        /// a parsed "-1".
        /// </summary>
        public int ToIntNOE()
        {   // No exception variant
            int val = 0;
            int mult = 1;
            byte b;
            for (int i = start; i <= end; i++)
            {
                b = this.data[i];
                switch (b)
                {
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        val *= 10;
                        val += (b - (byte)'0');
                        break;
                    case (byte)'-':
                        mult = -1;
                        break;
                    case (byte)'+':
                        mult = 1;
                        break;
                    default:
                        if (Array.IndexOf(PDFObject.dnd, b) > -1)
                            break;
                        
                        return -1;
                }
            }
            return val *mult;
        }

        /// <summary>
        /// Parses digits, an optional '.' and fraction digits: fraction digits keep being added
        /// into val, and the total is scaled by PDFNumber.GetInvPow10d of the fraction digit count.
        /// For "-3.25", val becomes 325 with 2 fraction digits and mult -1. Unlike ToInt, any
        /// unexpected byte ends parsing and returns the value so far, with no exception.
        /// </summary>
        public double ToDouble()
        {   
            double mult = 1;
            double val = 0;
            byte b;
            for (int i = start; i <= end; i++)
            {
                b = this.data[i];
                switch (b)
                {
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        val *= 10;
                        val += (b - (byte)'0');
                        break;
                    case (byte)'.':
                        int j;
                        for (j = i+1; j <= end; j++)
                        {   
                            b = this.data[j];
                            switch (b)
                            {
                                case (byte)'0':
                                case (byte)'1':
                                case (byte)'2':
                                case (byte)'3':
                                case (byte)'4':
                                case (byte)'5':
                                case (byte)'6':
                                case (byte)'7':
                                case (byte)'8':
                                case (byte)'9':
                                    val *= 10;
                                    val += (b - (byte)'0');
                                    break;
                                default:
                                    // j - i - 1 is the count of fraction digits read before the
                                    // stopping byte.
                                    return val * PDFNumber.GetInvPow10d(j - i - 1) * mult;
                            }
                        }
                        // Reached when the fraction runs to the end of the block; j is end + 1
                        // here.
                        return val * PDFNumber.GetInvPow10d(j - i - 1) * mult;
                    case (byte)'-':
                        mult = -1;
                        break;
                    case (byte)'+':
                        mult = 1;
                        break;
                    default:
                        // A sign after digits still counts, so "5-" gives -5, but any other byte
                        // stops parsing.
                        return val * mult;
                }
            }
            return val*mult;
        }

        public float ToFloat()
        {   
            float mult = 1;
            float val = 0;
            byte b;
            for (int i = start; i <= end; i++)
            {
                b = this.data[i];
                switch (b)
                {
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        val *= 10;
                        val += (b - (byte)'0');
                        break;
                    case (byte)'.':
                        int j;
                        for (j = i+1; j <= end; j++)
                        {   
                            b = this.data[j];
                            switch (b)
                            {
                                case (byte)'0':
                                case (byte)'1':
                                case (byte)'2':
                                case (byte)'3':
                                case (byte)'4':
                                case (byte)'5':
                                case (byte)'6':
                                case (byte)'7':
                                case (byte)'8':
                                case (byte)'9':
                                    val *= 10;
                                    val += (b - (byte)'0');
                                    break;
                                default:
                                    return val * PDFNumber.GetInvPow10f(j - i - 1) * mult;
                            }
                        }
                        return val * PDFNumber.GetInvPow10f(j - i - 1) * mult;
                    case (byte)'-':
                        mult = -1;
                        break;
                    case (byte)'+':
                        mult = 1;
                        break;
                    default:
                        return val*mult;
                }
            }
            return val*mult;
        }

        /// <summary>
        /// Reads a one- or two-byte big-endian unsigned value: bytes 0x01 0x02 give 258. Any other
        /// length, empty included, gives -1.
        /// </summary>
        public int ToIntBin2()
        {
            switch (end - start)
            {
                case 0: return this.data[start];
                case 1: return (this.data[start] << 8) + this.data[start + 1];
                default: return -1;
            }
        }

        /// <summary>
        /// Reads one to four bytes big-endian; other lengths give -1. Four bytes with the top bit
        /// set come out negative, so 0xFF 0xFF 0xFF 0xFF also gives -1.
        /// </summary>
        public int ToIntBin4()
        {   
            switch (end - start)
            {
                case 0: return this.data[start];
                case 1: return (this.data[start] << 8) | this.data[start + 1];
                case 2: return (this.data[start] << 16) | (this.data[start + 1] << 8) | this.data[start + 2];
                case 3: return (this.data[start] << 24) | (this.data[start + 1] << 16) | (this.data[start + 2] << 8) | this.data[start + 3];
                default: return -1;
            }
        }

        /// <summary>
        /// Removes bytes found in PDFObject.dnd from the front, then from the back, and returns a
        /// view over the same array. Each loop stops once the two indexes meet, so a block made
        /// only of such bytes can come out empty.
        /// </summary>
        public PDFBlock Trim()
        {   
            int lStart = start;
            int lEnd = end;
            bool done = true;
            while (done)
            {   
                done = false; 
                for(int i = 0; i < PDFObject.dnd.Length; i++)
                {   
                    if(this.data[lStart] == PDFObject.dnd[i])
                    {
                        done = true;
                        lStart++;
                        break;
                    }
                }
                if (lStart >= lEnd )
                    break;
            }
            done = true;
            while (done)
            {   
                done = false;
                for (int i = 0; i < PDFObject.dnd.Length; i++)
                {   
                    if (this.data[lEnd] == PDFObject.dnd[i])
                    {
                        done = true;
                        lEnd--;
                        break;
                    }
                }
                if (lStart >= lEnd)
                    break;
            }
            return new PDFBlock(this.data, lStart, lEnd);
        }

        /// <summary>
        /// Trims only the front; the loop stops when lStart reaches lEnd, so the last byte is
        /// always kept.
        /// </summary>
        public PDFBlock TrimStart()
        {   
            int lStart = start;
            int lEnd = end;
            bool done = true;
            while (done)
            {   
                done = false;
                for (int i = 0; i < PDFObject.dnd.Length; i++)
                {   
                    if (this.data[lStart] == PDFObject.dnd[i])
                    {
                        done = true;
                        lStart++;
                        break;
                    }
                }
                if (lStart >= lEnd)
                    break;
            }
            return new PDFBlock(this.data, lStart, lEnd);
        }

        /// <summary>
        /// Trims only the back; the loop stops when lEnd reaches lStart, so the first byte is
        /// always kept.
        /// </summary>
        public PDFBlock TrimEnd()
        {   
            int lStart = start;
            int lEnd = end;
            bool done = true;
            while (done)
            {   
                done = false;
                for (int i = 0; i < PDFObject.dnd.Length; i++)
                {   
                    if (this.data[lEnd] == PDFObject.dnd[i])
                    {
                        done = true;
                        lEnd--;
                        break;
                    }
                }
                if (lStart >= lEnd)
                    break;
            }
            return new PDFBlock(this.data, lStart, lEnd);
        }

        public bool StartsWith(byte[] value)
        {
            // The window is value.Length bytes from index 0, so a match can only be at 0; a value
            // longer than the block, or an empty one, gives false.
            return this.IndexOf(value, 0, value.Length) == 0;
        }

        /// <summary>
        /// Looks back only value.Length bytes from the end, so any match is the suffix.
        /// </summary>
        public bool EndsWith(byte[] value)
        {
            return this.LastIndexOf(value, Count - 1, value.Length) > -1;
        }

        public int CompareTo(object obj)
        {
            // null sorts before this block; the type must be exactly PDFBlock, byte[] or string,
            // so a subclass of PDFBlock throws ArgumentException.
            if (obj == null)
                return 1;
            Type t = obj.GetType();
            if (t == typeof(PDFBlock))
                return this.CompareTo(obj as PDFBlock);
            else if (t == typeof(byte[]))
                return this.CompareTo((byte[])obj);
            else if (t == typeof(string))
                return this.CompareTo((string)obj);
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// Compares byte by byte and returns 1 when the other block's byte is larger and -1 when it
        /// is smaller. If this block is longer than value the result is -1; if it runs out first,
        /// as a prefix of value, the result is 0, so "abc" against "ab" gives -1 and "ab" against
        /// "abc" gives 0.
        /// </summary>
        public int CompareTo(PDFBlock value)
        {   
            int valStart = value.start;
            for (int myStart = start; myStart <= end; myStart++)
            {   
                if (valStart > value.end)
                    return -1;
                else
                {
                    if (value.data[valStart] > this.data[myStart])
                        return 1;
                    else if (value.data[valStart++] < this.data[myStart])
                        return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same rules as the PDFBlock overload, with the array as the other side.
        /// </summary>
        public int CompareTo(byte[] value)
        {   
            int iVal = 0;
            int todo = value.Length;
            for (int myStart = start; myStart <= end; myStart++)
            {   
                if (iVal == todo)
                    return -1;
                else
                {
                    if (value[iVal] > this.data[myStart])
                        return 1;
                    else if (value[iVal++] < this.data[myStart])
                        return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Compares count bytes from startIndex with the string's chars cast to byte; the string
        /// running out first gives -1, and an exhausted window gives 0 even when the string is
        /// longer, so 0 means the window equals the string's first count chars.
        /// </summary>
        public int CompareTo(string value, int startIndex, int count)
        {   
            int valueLen = value.Length;
            int tStart = start + startIndex;
            int tStop = tStart + count - 1;
            int valueCnt = 0;
            if (tStart < start || tStop > end)
                throw new IndexOutOfRangeException();

            for (int i = tStart; i <= tStop; i++)
            {   
                if (valueCnt >= valueLen)
                    return -1;
                byte temp = (byte)value[valueCnt++];
                if (temp > this.data[i])
                    return 1;
                if (temp < this.data[i])
                    return -1;
            }
            return 0;
        }

        public int CompareTo(string pVal, int startIndex)
        {
            return this.CompareTo(pVal, startIndex, Count - startIndex);
        }

        public int CompareTo(string pVal)
        {
            // Compares the whole block.
            return this.CompareTo(pVal, 0, Count);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates the view's bytes as boxed byte values.
            return new PDFBlockEnumerator(this);
        }

        public override bool CanRead { get { return true; } }
        public override bool CanWrite { get { return false; } }
        public override bool CanSeek { get { return true; } }
        /// <summary>
        /// Only rewinds the cursor; the block stays usable and nothing is released.
        /// </summary>
        public override void Close()
        {
            pos = start;
        }

        public override void Flush()
        {

        }

        public override long Length
        {
            get { return Count; }
        }

        public int PositionInt { 
            get { return (pos - start);}
        }

        /// <summary>
        /// Relative to start; the setter accepts values 0 to Count, where Count means end of
        /// stream.
        /// </summary>
        public override long Position
        {
            get
            {   
                return pos - start;
            }
            set
            {   
                pos = start + (int)value;
                if (pos > end + 1 || pos < start)
                    throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Copies at most the bytes left between the cursor and end and moves the cursor past them;
        /// at the end of the stream this copies nothing and returns 0.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {   
            int toCopy = (end - pos + 1);
            if (toCopy > count)
                toCopy = count;
            Buffer.BlockCopy(data, pos, buffer, offset, toCopy);

            pos += toCopy;
            return toCopy;
        }

        public override int ReadByte()
        {
            if (pos > end)
                return -1;
            return (int)data[pos++];
        }

        /// <summary>
        /// Offsets are applied to absolute cursor values; with SeekOrigin.End an offset of 0 lands
        /// on the last byte and 1 lands on end of stream.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {   
            switch (origin)
            {
                case SeekOrigin.Begin:
                    pos = start + (int)offset;
                    break;
                case SeekOrigin.Current:
                    pos += (int)offset;
                    break;
                case SeekOrigin.End: 
                    pos = end + (int)offset;
                    break;
                default:
                    break;
            }
            // The result must lie in start..end + 1; the return value is relative to start.
            if (pos > end + 1 || pos < start)
                throw new IndexOutOfRangeException();
            return pos - start;
        }

        /// <summary>
        /// Sets end to start + value - 1, so the length may grow into array bytes past the view; 0
        /// gives an empty block. The cursor is not adjusted.
        /// </summary>
        public override void SetLength(long value)
        {   
            int tmp = (int)value + start - 1;
            if (tmp >= data.Length || tmp < -1)
                throw new ArgumentException();
            end = tmp;
        }

        /// <summary>
        /// Same as SetLength, but an out-of-range length is ignored and the block stays unchanged.
        /// </summary>
        public void SetLengthSafe(long value)
        {   
            int tmp = (int)value + start - 1;
            if (tmp >= (data.Length) || tmp < -1)
                return;
            end = tmp;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException(Resources.ErrMsgPDFBlockDoesNotSupportWrite);
        }

        public override void WriteByte(byte value)
        {
            throw new NotSupportedException(Resources.ErrMsgPDFBlockDoesNotSupportWrite);
        }

        internal void WriteTo(System.IO.Stream pStream)
        {
            // Writes only the view's bytes, not the whole backing array.
            pStream.Write(data, start, Count);
        }

        public PDFBlock Clone()
        {
            // Shares the backing array and range with a new cursor at start, so in-place changes
            // show in both blocks.
            return new PDFBlock(this);
        }

        public PDFBlock CloneFull()
        {
            PDFBlock o = new PDFBlock(this);
            // Copies the whole backing array, bytes outside the view included, so in-place
            // decryption of one block does not touch the other.
            o.data = (byte[])data.Clone();
            return o;
        }

        /// <summary>
        /// Reads a name token: skips to the first '/', then collects bytes until whitespace or a
        /// delimiter, turning '#' plus two hex digits into one char. pos is relative to start on
        /// entry and on return, and it shadows the field. For "/A#20B " the result is "A B" and pos
        /// ends just after the space.
        /// </summary>
        internal string AsString(ref int pos)
        {   
            StringBuilder s = new StringBuilder();
            int ch1 = 0;
            int cnt1 = 0;
            bool done = true;
            bool hex = false;

            byte b;
            int objectStart = pos + start;
            // Count + start is end + 1, an exclusive bound.
            int objectEnd = Count + start;

            while (objectStart < objectEnd)
            {   
                if (this.data[objectStart++] == (byte)'/')
                    break; 
            }

            while (objectStart < objectEnd && done)
            {   
                b = this.data[objectStart];
                switch (b)
                {
                    case (byte)'\0':
                    case (byte)'\t':
                    case (byte)'\n':
                    case (byte)'\f':
                    case (byte)'\r':
                    case (byte)' ':
                        done = false;
                        break;
                    case (byte)'/':
                    case (byte)'<':
                    case (byte)'>':
                    case (byte)'[':
                    case (byte)']':
                    case (byte)'{':
                    case (byte)'}':
                    case (byte)'(':
                    case (byte)')':
                    case (byte)'%':
                        // Steps back so the increment below leaves the index on the delimiter, so
                        // the caller's next read sees it; whitespace is consumed instead.
                        objectStart -= 1;
                        done = false;
                        break;
                    case (byte)'#':
                        hex = true;
                        break;
                    default:
                        if (hex)
                        {
                            if (b >= (byte)'0' && b <= (byte)'9')
                            {
                                ch1 = ((ch1 << 4) + (b - (byte)'0'));
                            }
                            else if (b >= (byte)'A' && b <= (byte)'F')
                            {
                                ch1 = ((ch1 << 4) + (b - (byte)'A' + 10));
                            }
                            else if (b >= (byte)'a' && b <= (byte)'f')
                            {
                                ch1 = ((ch1 << 4) + (b - (byte)'a' + 10));
                            }
                            // A byte that is not a hex digit still counts toward the two after
                            // '#', leaving ch1 unchanged for that step.
                            cnt1++;
                            if (cnt1 == 2)
                            {
                                hex = false;
                                s.Append((char)ch1);
                                ch1 = 0;
                                cnt1 = 0;
                                break;  
                            }
                        }
                        else
                            s.Append((char)b);
                        break;
                }
                objectStart++;
            }
            pos = objectStart - start;
            return s.ToString();
        }

        internal PDFDictionary GetDictionary()
        {   
            // Starts the parse two bytes before the cursor, relative to start, so a caller that
            // has just read two bytes gives the parser the first of them; ParseData moves cStart
            // and the cursor is set from it.
            int cStart = pos - start - 2;
            PDFDictionary obj = (PDFDictionary.ParseData(this, ref cStart));
            pos = cStart + start;
            return obj;
        }

        /// <summary>
        /// Runs an RC4-style output loop over the view, XORing each byte in place with the next
        /// keystream byte. pBin is used as an already-filled state table and must hold at least 256
        /// bytes, since it is indexed by byte values. The copy keeps pBin unchanged, so each call
        /// starts from the same state.
        /// </summary>
        internal void DecryptNoPos(byte[] pBin)
        {   
            byte a = 0, b = 0;
            byte[] key = new byte[pBin.Length];
            pBin.CopyTo(key, 0);
            for (int i = start, j = end; i <= j; i++)
            {   
                a++;
                b += key[a];
                byte t = key[a];
                key[a] = key[b];
                key[b] = t;
                byte temp = this.data[i];
                byte temp2 = key[(byte)(key[a] + key[b])];
                this.data[i] = (byte)(temp ^ temp2);
            }
        }

        internal byte[] GetSaltAndResetStream()
        {
            // Only after DecodeData, when 16 bytes lie before start, are those 16 bytes copied
            // out; otherwise the result comes from DocSecurityHandler.ouw().
            if (decoded && start >= 16)
            {
                byte[] salt = new byte[16];
                int sp = start - 16;
                int index = 0;
                while (sp < start)
                {
                    salt[index] = data[sp];
                    sp++;
                    index++;
                }
                return salt;
            }
            else
                return DocSecurityHandler.ouw();
        }

        /// <summary>
        /// Encrypts with pTransform. After DecodeData, with 16 bytes before start, it transforms in
        /// place and widens the view back over those 16 bytes. Otherwise it builds a new array of
        /// pIV, the data and padding, transforms all but the first 16 bytes and takes that array as
        /// the block's own.
        /// </summary>
        internal void EncodeData(ICryptoTransform pTransform, byte[] pIV)
        {
            if (decoded && start >= 16)
            {
                int length = (int)this.Length;
                // A length already a multiple of 16 gets a full 16 more bytes; ModifyEndPos only
                // grows end when the array has room.
                int fillNeeded = 16 - (length % 16);
                ModifyEndPos(fillNeeded);
                length += fillNeeded;
                int actualStart = start;
                int counter = 0;
                int bytes;
                while (counter != length)
                {
                    bytes = pTransform.TransformBlock(this.data, actualStart, (end - actualStart + 1), this.data, actualStart);
                    actualStart += bytes;
                    counter += bytes;
                }
                // Takes the 16 bytes before the data back into the view, so the result begins with
                // them.
                ModifyStartPos(-16);
                return;

            }



            int old_length = (int)this.Length;
            // Always adds 1 to 16 bytes: old_length 20 gives new_length 32 with 12 padding bytes,
            // and a 48-byte buffer whose bytes 36 to 47 each hold 12.
            int new_length = ((old_length / 16) + 1) * 16;
            byte[] out_buffer = new byte[new_length + 16];

            int padding_length = new_length - old_length;
            int padding_start = new_length + 16 - padding_length;

            for (int i = new_length + 16, j = padding_start; j < i; j++)
                out_buffer[j] = (byte)padding_length;

            // pIV must hold at least 16 bytes; it becomes the first 16 bytes of the output and is
            // left out of the transform.
            for (int i = 0; i < 16; i++)
                out_buffer[i] = pIV[i];

            int pos = start;
            int buffStart = 16;
            while (pos <= end)
            {
                out_buffer[buffStart] = this.data[pos];
                pos++;
                buffStart++;
            }

            int actualStartTemp = 0;
            int counterTemp = 0;
            int bytesTemp;
            // TransformBlock may handle fewer bytes than offered, so the loop repeats until
            // new_length bytes are done.
            while (counterTemp != new_length)
            {
                bytesTemp = pTransform.TransformBlock(out_buffer, (actualStartTemp + 16), (new_length - actualStartTemp), out_buffer, actualStartTemp + 16);
                actualStartTemp += bytesTemp;
                counterTemp += bytesTemp;
            }

            // The block now owns the new array and drops any sharing with other views; decoded is
            // cleared.
            this.data = out_buffer;
            this.start = 0;
            this.end = new_length + 16 - 1;
            this.pos = 0;
            this.decoded = false;
        }

        /// <summary>
        /// Decrypts in place: the first 16 bytes are skipped by moving start, the rest is
        /// transformed, and the last byte is read as the padding length and trimmed when it is 1 to
        /// 16. A final byte of 0x05 moves end back 5. Writes go to the shared array, so views over
        /// it see plaintext.
        /// </summary>
        internal void DecodeData(ICryptoTransform pTransform)
        {   
            this.decoded = true;
            // These 16 skipped bytes are what GetSaltAndResetStream later returns and what
            // EncodeData takes back into the view.
            ModifyStartPos(16);
            //Decrypt
            int length = (int)this.Length;
            int actualStart = start;
            int counter = 0;
            int bytes = 0;
            while (counter != length)
            {
                bytes = pTransform.TransformBlock(this.data, actualStart, (end - actualStart + 1), this.data, actualStart);
                actualStart += bytes;
                counter += bytes;
            }
            //Remove padding
            byte padding_length = this[Count - 1];
            // A padding value of 0 or over 16 is left in place and the data is kept whole.
            if ((padding_length > 0) && (padding_length <= 16))
                ModifyEndPos(-padding_length);
        }

        public string ComputeChecksum()
        {
            // Same hash input as GetID, but returned as Base64 text instead of one char per byte.
            byte[] md5data = BBMD5.ComputeHash(this.data, this.start, Count);
            return Convert.ToBase64String(md5data);
        }

        /// <summary>
        /// Builds a new array holding the view followed by pVal, so bytes outside the old view are
        /// dropped and blocks sharing the old array are not affected. The cursor returns to 0 and
        /// decoded is unchanged.
        /// </summary>
        internal void AppendArray(byte[] pVal)
        {
            int len = ((int)Length) + pVal.Length;
            byte[] buf = new byte[len];
            Buffer.BlockCopy(data, start, buf, 0, (int)Length);
            Buffer.BlockCopy(pVal, 0, buf, (int)Length, pVal.Length);
            data = buf;
            start = 0;
            end = len - 1;
            pos = 0;
        }
        #region ENUM
        /// <summary>
        /// Walks the block's live start and end, so changes to the range during enumeration change
        /// what is returned.
        /// </summary>
        internal class PDFBlockEnumerator : IEnumerator 
        {
            int pos;
            PDFBlock block;

            internal PDFBlockEnumerator(PDFBlock pBlock)
            {
                block = pBlock;
                // Starts one before the first byte, so the first MoveNext moves onto it.
                pos = block.start - 1;
            }
            public void Reset()
            {
                pos = block.start - 1;
            }
            public object Current
            {
                get
                {
                    if(pos > block.end)
                        throw new InvalidOperationException();
                    return block.data[pos];
                }
            }

            public bool MoveNext()
            {
                // Once MoveNext has returned false, another call throws instead of returning false
                // again.
                if (pos > block.end)
                    throw new InvalidOperationException();
                return ++pos <= block.end;
            }
        }
        #endregion
    }
}
