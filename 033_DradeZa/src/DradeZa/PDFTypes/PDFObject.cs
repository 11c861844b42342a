using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using DradeZa.Util;
using Mirilix.Framework.Support.Undo.Recovery;
using Mirilix.Properties;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// PDFObject is the base class for defining a PDF element such as:
    /// PDFBool, PDFString, PDFStream, etc.
    /// 
    /// This class also contains some static methods to help in object manipulation
    /// and conversion.
    /// </summary>
    public class PDFObject
    {
        internal PDFObject() {}

        #region ParentObject Handeling

        internal virtual PDFObject PDFParentObj { get
            {
                PDFUtil.Report.Err("Attempting to retrieve PDFObject parent from unsupported type"); return null;
            }
            set { }
        }

        internal virtual bool SupportsParentTracking { get { return false; } }

        internal void SetParentObj(PDFObject pParent)
        {
            if (SupportsParentTracking)
            {
                PDFObject parent = pParent;
                if (parent is PDFXRef) parent = ((PDFXRef)parent).GetXRefPtr();
                PDFParentObj = parent;
            }
        }

        internal PDFXRefPtr ParentXRefPtr { get { PDFObject parent = PDFParentObj; if (parent == null) return null; if (parent is PDFXRefPtr) return parent as PDFXRefPtr; return parent.PDFXRefPtrRoot; } }

        internal PDFXRefPtr OwnerXRefPtr { get { if (this is PDFXRefPtr) return this as PDFXRefPtr; if (this is PDFXRef) return (this as PDFXRef).GetXRefPtr(); return PDFParentObj as PDFXRefPtr; } }

        internal virtual PDFXRefPtr PDFXRefPtrRoot { get
            {
                if (this is PDFXRefPtr) return this as PDFXRefPtr;
                PDFObject parent = PDFParentObj;
                if (parent == null) return null;
                if (parent is PDFXRefPtr) return parent as PDFXRefPtr;
                return parent.PDFXRefPtrRoot;
            }
        }

        #endregion ParentObject Handeling

        /// <summary>
        /// This should only be used internally to Clone PDF data.
        /// </summary>
        /// <returns>A deep copy of the PDFObject</returns>
        public virtual PDFObject Clone()
        {
            return null;
        }

        /// <summary>
        /// This should only be used internally to Clone PDF data.
        /// The difference between CloneFull and Clone is that CloneFull will also
        /// Clone a PDFXRef/PDFXRefPtr if applicable. By default it returns the
        /// result of Clone.
        /// </summary>
        /// <returns>A deep copy of the PDFObject</returns>
        public virtual PDFObject CloneFull()
        {
            return Clone();
        }

        /// <summary>
        /// ToPDFString returns a string representing how this object would be
        /// represented inside a PDF file.
        /// </summary>
        /// <returns>PDF String</returns>
        public virtual string ToPDFString()
        {
            throw new NotSupportedException(Resources.ErrMsgPDFObjectDoesNotSupportToPDFString);
        }

        /// <summary>
        /// WriteData converts the object into data to be written out
        /// for document backup.  By default it uses ToPDFString, but this
        /// method should be overriden if any performance increase can be
        /// attained.  If a character based format is used then
        /// <see cref="WriteDataStringLength"/> and <see cref="WriteDataString"/> can be used.
        /// </summary>
        /// <param name="pBW">The writer that receives the data.</param>
        public virtual void WriteData(TransactionWriter pBW)
        {
            pBW.Write(ToPDFString());
        }

        /// <summary>
        /// Returns the size of this object.
        /// </summary>
        public virtual long GetSize()
        {
            return ToPDFString().Length;
        }

        /// <summary>
        /// WriteDataStringLength and WriteDataString make it easier to write PDFObjects that
        /// can be represented with a simple string.
        /// 
        /// An example use is:
        /// <code>
        /// public override void WriteData(TransactionWriter pBW)
        /// {
        ///    WriteDataStringLength(pBW, ToPDFString().Length);
        ///    WriteDataString(pBW, ToPDFString());
        /// }
        /// </code>
        /// </summary>
        protected void WriteDataStringLength(TransactionWriter pBW, int pLength)
        {
            pBW.Write7BitInt(pLength);
        }

        /// <summary>
        /// See <see cref="WriteDataStringLength"/>.
        /// </summary>
        protected void WriteDataString(TransactionWriter pBW, string pString)
        {
            foreach (Char c in pString)
                pBW.Write(c);
        }

        /// <summary>
        /// ToPDFStream writes the PDFObject data directly to the targeted stream
        /// removing the need to create an ToPDFString just so that it can be put
        /// into the stream.
        /// </summary>
        public virtual void ToPDFStream(Document pDoc, Stream pStream)
        {
            throw new NotSupportedException(Resources.ErrMsgPDFObjectDoesNotSupportToPDFStream);
        }

        /// <summary>
        /// ToFormatedPDFString returns a string that can be used for development
        /// purposes to represent the data inside of a PDF object.
        /// 
        /// This method is similar to ToPDFString, however, the data outputted by
        /// this method might not be PDF_Compliant and should not be written into
        /// a PDF file as is.
        /// </summary>
        public virtual string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
        {
            if (pIndent > 0)
            {
                StringBuilder SB = new StringBuilder();
                SB.Append(' ', pIndent);
                SB.Append(ToPDFString());
                return SB.ToString();
            }

            return ToPDFString();
        }

        /// <summary>
        /// CompareData compares this PDFObject with the passed PDFObject and returns
        /// a boolean with the result of this check.  By default it compares references.
        /// </summary>
        public virtual bool CompareData(PDFObject pData)
        {
            return this == pData;
        }

        /// <summary>
        /// This is a PDF-Operator.  It reads a whole complete raw
        /// object including stream data from a given stream.
        /// </summary>
        /// <param name="pEndPos">If pEndPos is zero or less then the slower GetObject_OLD is used.</param>
        public static PDFBlock GetObject(Stream pStream, long pStartPos, int pIndex, ushort pGeneration, long pEndPos)
        {
            if (pEndPos <= 0)
                return GetObject_OLD(pStream, pStartPos, pIndex, pGeneration, pEndPos);
            //
            long Len = pEndPos - pStartPos + 1;
            long Avail = pStream.Length - pStartPos;
            if (Len > Avail)
                Len = Avail;
            // A non-positive count means the start lies at or past the end of the stream, and
            // ReadBlock takes an int count, so anything above int.MaxValue is refused rather than
            // truncated.
            if (Len <= 0 || Len > int.MaxValue)
                return null;
            int T = (int)Len;
            pStream.Seek(pStartPos, SeekOrigin.Begin);
            PDFBlock Data = ReadBlock(pStream, T);
            if (Data == null) return null;
            //
            int ObjSeq = -1;
            int ObjGenSeq = -1;

            int E = Data.IndexOfAny(Data_NullSpace);

            // Leading separators make the first match sit at index 0, so the search moves on to
            // where the run of spaces stops and the object number ends there.
            if (E == 0)
                E = Data.IndexOfAfterChange(32, E, Data.Count);
            //
            if (E > -1)
            {
                PDFBlock P = Data.SubBlock(0, E);
                ObjSeq = P.ToIntNOE();
            }
            //
            if (E == -1 || pIndex != -1 && pIndex != ObjSeq)
                return null;

            int S = E + 1;
            E = Data.IndexOfAny(Data_NullSpace, S);
            //
            if (E > -1)
            {
                // Extra separators between the number and the generation leave E equal to S; each
                // pass steps S forward until a space lies past it.
                while (E == S)
                    E = Data.IndexOf((byte)32, ++S);

                PDFBlock P = Data.SubBlock(S, E - S + 1);
                ObjGenSeq = P.ToIntNOE();
                // E is moved back to one byte before the "obj" keyword, so a generation glued to
                // the keyword still lands at the right place.
                E = Data.IndexOf(PDF_ObjStart[0], E + 1) - 1;
                //have to account for broken files that don't have whitespace between
                //the objectnumber, generation, and type.
            }
            //
            if (E < 0 || pIndex != -1 && pGeneration != ObjGenSeq)
                return null;

            // Skips the three keyword letters plus one separator byte, so the body starts at E + 4
            // whether or not a space came before the keyword.
            E = E + 4; //Object type should be 2 or 3 characters + one space 3 + 1 =4
            //
            int M = Data.LastIndexOf(PDF_ObjEnd);
            //
            if (M == -1)
            {
                //There is no ending endobj this is inefficient
                //and can indicate some with errors.
                PDFObject O = null;
                PDFBlock PB = null;

                // Without an "endobj" the block is parsed as it stands to test whether it holds a
                // usable object; a throw is reported and treated the same as a failed parse.
                try
                {
                    PB = Data.SubBlock(E);
                    O = ParseData(PB);// try data first... probably better than OLD
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }

                // A null or PDFNull result falls back to the byte-by-byte reader, which may return
                // null if the stream ends inside the header.
                if (O == null || O is PDFNull)
                    PB = GetObject_OLD(pStream, pStartPos, pIndex, pGeneration, pEndPos);
                else
                if (O is PDFStream)
                {
                    //faulty PDFs may be missing EndObj tags.
                    PDFBlock oldB = GetObject_OLD(pStream, pStartPos, pIndex, pGeneration, pEndPos);

                    // A stream object that lost its "endobj" can run past pEndPos; the byte reader
                    // does not stop at pEndPos, so the longer of the two results is kept.
                    if (PB != null && oldB != null && oldB.Length > PB.Length) //seems to be an unclosed object - use older method.
                        PB = oldB;
                }

                return PB;

            }
            //
            return Data.SubBlock(E, M - E + 1);
        }

        /// <summary>
        /// GetObject_OLD reads a PDFObject from a stream object.  It starts at
        /// the pStartPos and then reads until it has reached the endobj token
        /// or the end of the stream.
        /// </summary>
        public static PDFBlock GetObject_OLD(Stream pStream, long pStartPos, int pIndex, ushort pGeneration, long pEndPos)
        {
            pStream.Seek(pStartPos, SeekOrigin.Begin);
            //
            StringBuilder SB = new StringBuilder();
            //
            bool typeRead = false;
            bool endobjFound = false;
            //
            int I;
            int PC = 0;
            // Reads the header one byte at a time, using spaces alone as separators, until the
            // number and generation have both been seen.
            do
            {
                I = pStream.ReadByte();
                if (I == -1)
                {
                    return null;
                }
                //
                if (I == 32)
                {
                    SB.ToString().Trim();
                    //
                    switch (PC)
                    {
                        // A number that fails to parse does not reject the object; only a parsed
                        // number that differs from pIndex does.
                        case 0:
                            //Checking the Obj Index
                            {
                                int parOut = 0;
                                //
                                if (pIndex != -1 && int.TryParse(SB.ToString(), out parOut)
                                    && pIndex != parOut)
                                    return null;
                                break;
                            }
                        case 1:
                            //Checking the Obj Generation
                            {
                                ushort parOut = 0;
                                //
                                if (pIndex != -1 && ushort.TryParse(SB.ToString(), out parOut)
                                    && pGeneration != parOut)
                                    return null;
                                //
                                pStream.Position += PDF_ObjStart.Length;
                                //We are ignoring the obj type.
                                typeRead = true;
                                break;
                            }
                        // A third space before the generation check marks a header with more than
                        // two numbers, so no object is returned.
                        default:
                            //in case there are more than three data elements.
                            //this sometimes occurs on fault document with non
                            //spaces between key items.
                            return null;
                    }
                    //
                    SB.Length = 0;
                    PC = PC + 1;
                }
                else
                    SB.Append((char)I);
            }
            while (!typeRead);
            //
            MemoryStream MS = new MemoryStream();
            //
            bool checkedFinalObjEnd = false;
            //
            int I2;
            // Copies bytes until "endobj" is matched or the stream ends; a missing end marker
            // yields everything up to the end of the stream.
            do
            {
                I2 = pStream.ReadByte();
                if (I2 == -1)
                {
                    checkedFinalObjEnd = true;
                    continue;
                }
                //
                MS.WriteByte((byte)I2);
                // The match is checked only when a "j" arrives, by stepping back six bytes and
                // comparing the five before it, then restoring the write position so the copy
                // continues.
                if (I2 == 'j' && MS.Position >= PDF_ObjEnd.Length)
                {
                    int curPos = (int)MS.Position;
                    MS.Position -= PDF_ObjEnd.Length;

                    endobjFound = ((MS.ReadByte() == 'e') &&
                                   (MS.ReadByte() == 'n') &&
                                   (MS.ReadByte() == 'd') &&
                                   (MS.ReadByte() == 'o') &&
                                   (MS.ReadByte() == 'b'));

                    checkedFinalObjEnd = endobjFound;
                    MS.Position = curPos;
                }
            }
            while (!checkedFinalObjEnd);
            //
            return new PDFBlock(MS.ToArray());
        }

        /// <summary>
        /// This static method returns a pdf object that is parsed
        /// from the given string.
        /// </summary>
        public static PDFObject ParseData(string pData)
        {
            return ParseData(new PDFBlock(pData));
        }

        /// <summary>
        /// This method parses a PDF object from a PDFBlock data sequence.
        /// </summary>
        public static PDFObject ParseData(PDFBlock pData)
        {
            int I = 0;
            if (pData != null)
                return ParseData(pData, ref I);

            // A null block yields the shared null object instead of throwing, so callers always
            // get a non-null result.
            return PDFNull.PDF_NULL;
        }

        /// <summary>
        /// Covers the six PDF white-space bytes; the byte is cast to char, so only these exact
        /// codes match.
        /// </summary>
        public static bool IsWhiteSpace(byte pVal)
        {
            switch ((char)pVal)
            {
                case ' ': case '\0': case '\t': case '\n': case '\r': case '\f':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// ParseData parses PDF object data from a PDFBlock, starting at
        /// a given PDFBlock index.  It then returns a PDFObject and also
        /// passes back the index at which it stopped processing at.
        /// </summary>
        public static PDFObject ParseData(PDFBlock pData, ref int pMarker)
        {
            if (pData != null)
            {
                if (pData.Count > 0)
                {
                    // Skips leading white space so the switch below sees the first significant
                    // byte; the marker is left pointing at that byte.
                    while (IsWhiteSpace(pData.ByteAt(pMarker)))
                        pMarker++;

                    switch (pData.ByteAt(pMarker))
                    {
                        // A sign or a dot begins a number too, so values such as "-3" or ".5"
                        // reach the number parser.
                        case (byte)'+': case (byte)'-': case (byte)'.': case (byte)'0': case (byte)'1': case (byte)'2': case (byte)'3':
                        case (byte)'4': case (byte)'5': case (byte)'6': case (byte)'7': case (byte)'8': case (byte)'9':
                            return PDFNumber.ParseData(pData, ref pMarker);
                        case (byte)'(':
                            return PDFString.ParseData(pData, ref pMarker);
                        case (byte)'<':
                            // "<<" begins a dictionary, and a single "<" is handed to the string
                            // parser.
                            if (pData.Count > pMarker + 1 && pData.ByteAt(pMarker + 1) == '<')
                            {
                                PDFDictionary PD = PDFDictionary.ParseData(pData, ref pMarker);

                                // A dictionary becomes a stream only when more than ten bytes
                                // follow, no ">" appears within the next four bytes, and "stream"
                                // is found within seven bytes allowing white space.
                                if (pData.Count > pMarker + 10 &&
                                    pData.IndexOf((byte)'>', pMarker, 4) == -1 &&
                                    pData.IndexOfIgnoreWS(PDF_StreamStart, pMarker, 7) > -1)
                                    return PDFStream.ParseData(pData, ref pMarker, PD);

                                return PD;
                            }
                            return PDFString.ParseData(pData, ref pMarker);
                        case (byte)'[':
                            return PDFArray.ParseData(pData, ref pMarker);
                        // A brace is not valid at object level; the marker still moves forward one
                        // byte so a caller that loops over the data cannot stall on it.
                        case (byte)'{':
                            PDFUtil.Report.Err("PDFObject: Invalid Token '{'");
                            pMarker++;
                            return PDFNull.PDF_NULL;
                        case (byte)'/':
                            return PDFName.ParseData(pData, ref pMarker);
                        // A comment runs to the next line break; the object is parsed from the
                        // byte after it, and with no break the marker moves to the end of the data.
                        case (byte)'%':
                            int R = pData.IndexOfAny(Data_LineEnd, pMarker);

                            if (R > pMarker)
                                pMarker = R + 1;
                            else
                            {
                                pMarker = pData.Count;
                                return PDFNull.PDF_NULL;
                            }

                            return ParseData(pData, ref pMarker);
                        case (byte)'f': case (byte)'t':
                            return PDFBool.ParseData(pData, ref pMarker);
                        case (byte)'n':
                            return PDFNull.ParseData(pData, ref pMarker);
                        // An uppercase "T" is passed to the name parser with false as its third
                        // argument.
                        case (byte)'T':
                            return PDFName.ParseData(pData, ref pMarker, false);
                        // Any other byte is reported and skipped by one so parsing can go on with
                        // the next byte.
                        default:
                            PDFUtil.Report.Err("Parse", "PDFObject: Default Invalid Token '" + pData.ByteAt(pMarker) + "'");
                            pMarker++;
                            return PDFNull.PDF_NULL;
                    }
                }
                else
                    PDFUtil.Report.Err("Parse", "PDFObject: Invalid data length");

                return PDFNull.PDF_NULL;
            }

            // The marker moves forward even for null data so a caller that loops on the marker
            // still makes progress.
            pMarker++;
            return PDFNull.PDF_NULL;
        }

        /// <summary>
        /// Writes the string to the stream followed by a line feed.
        /// </summary>
        internal static void WriteLine(Stream S, string Str)
        {
            // Each char is written as its low byte, so only single-byte text such as ASCII is
            // written as it stands.
            if (S != null && S.CanWrite)
            {
                foreach (char C in Str)
                    S.WriteByte((byte)C);

                foreach (char C in "\n")
                    S.WriteByte((byte)C);
            }
        }

        /// <summary>
        /// Writes the string to the stream.
        /// </summary>
        internal static void WriteString(Stream S, string Str)
        {
            if (S != null && S.CanWrite)
            {
                foreach (char C in Str)
                    S.WriteByte((byte)C);
            }
        }

        /// <summary>
        /// CR and LF both end a line; empty lines are skipped, so "a\r\nb" reads as "a" then "b".
        /// Null comes back only when the stream ends with nothing read.
        /// </summary>
        internal static string ReadLine(Stream S)
        {
            if (S != null && S.CanRead)
            {
                StringBuilder SB = new StringBuilder();

                while (true)
                {
                    int I = S.ReadByte();
                    switch (I)
                    {
                        case -1:
                            if (SB.Length > 0)
                                return SB.ToString();

                            return null;
                        case 10: case 13:
                            if (SB.Length != 0)
                                return SB.ToString();
                            continue;
                        default:
                            SB.Append((char)I);
                            break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Stops after Len bytes have been read whether or not a line break was reached; skipped
        /// line breaks count toward Len.
        /// </summary>
        internal static string ReadLine(Stream S, int Len)
        {
            if (S != null && S.CanRead)
            {
                StringBuilder SB = new StringBuilder();

                for (int J = 0; J < Len; J++)
                {
                    int I = S.ReadByte();
                    switch (I)
                    {
                        case -1:
                            if (SB.Length > 0)
                                return SB.ToString();

                            return null;
                        case 10: case 13:
                            if (SB.Length != 0)
                                return SB.ToString();
                            continue;
                        default:
                            SB.Append((char)I);
                            break;
                    }
                }
                return SB.ToString();
            }
            return null;
        }

        /// <summary>
        /// This method doesn't normalize currently
        /// </summary>
        internal static string ReadWord(Stream S)
        {
            if (S != null && S.CanRead)
            {
                bool WSOnce = false;
                StringBuilder SB = new StringBuilder();
                while (true)
                {
                    int I = S.ReadByte();
                    switch (I)
                    {
                        case -1:
                            return SB.ToString();
                        case 0: case 9: case 10: case 12: case 13: case 32:
                            if (WSOnce)
                                return SB.ToString();

                            SB.Append((char)I);
                            break;
                        default:
                            WSOnce = true;
                            SB.Append((char)I);
                            break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Trailing white space is kept in the result. On a seekable stream the first word byte
        /// after it is stepped back over so it can be read again.
        /// </summary>
        internal static string ReadWordWithTrailingSpace(Stream S)
        {
            if (S != null && S.CanRead)
            {
                bool WSOnce = false;
                bool SeekStream = false;
                StringBuilder SB = new StringBuilder();
                while (true)
                {
                    int I = S.ReadByte();
                    switch (I)
                    {
                        case -1:
                            return SB.ToString();
                        case 0: case 9: case 10: case 12: case 13: case 32:
                            SB.Append((char)I);
                            SeekStream = WSOnce;

                            // Seekable streams keep taking white space until a word byte shows up;
                            // a non-seekable stream returns at the first white-space byte after
                            // the word.
                            if (S.CanSeek)
                                continue;

                            if (!SeekStream)
                                continue;

                            return SB.ToString();
                        default:
                            WSOnce = true;

                            if (SeekStream)
                            {
                                S.Position -= 1;
                                return SB.ToString();
                            }

                            SB.Append((char)I);
                            break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ReadBlock reads pSize number of bytes from
        /// a stream and returns that data in a PDFBlock.
        /// </summary>
        public static PDFBlock ReadBlock(Stream pStream, int pSize)
        {
            // A stream that cannot be read, or a negative size, gives null rather than an empty
            // block.
            if (pStream != null && pStream.CanRead)
            {
                if (pSize < 0)
                    return null;

                // The size is capped at what the stream still holds, so a request past its end
                // does not allocate more than can be read.
                if (pStream.CanSeek)
                {
                    long Remaining = pStream.Length - pStream.Position;
                    if (Remaining < pSize)
                        pSize = (int)Math.Max(0L, Remaining);
                }

                byte[] D = null;
                try {
                    D = new byte[pSize];
                } catch (OutOfMemoryException) {
                    GC.Collect();
                    D = new byte[pSize];
                }

                int B = -1;
                int J = 0;

                // Read may return fewer bytes than asked, so it is called again until the count is
                // reached or a call returns zero at the end of the stream.
                while (J != pSize && B != 0)
                {
                    B = pStream.Read(D, J, pSize - J);
                    J = J + B;
                }

                // The block's last argument is the inclusive end index, hence J - 1; zero bytes
                // read gives null.
                if (J > 0)
                    return new PDFBlock(D, 0, J - 1);
            }

            return null;
        }

        /// <summary>
        /// ReadBlock reads the data from the current position in pStream
        /// until the end of the stream.  It then returns that data inside
        /// of a PDFBlock.
        /// </summary>
        public static PDFBlock ReadBlock(Stream pStream)
        {
            if (pStream != null && pStream.CanRead)
            {
                MemoryStream MS = new MemoryStream();

                while (true)
                {
                    int I = pStream.ReadByte();
                    if (I == -1)
                        break;
                    MS.WriteByte((byte)I);
                }

                // The buffer is passed without copying and bounded by the written length, since it
                // can be longer than the data.
                if (MS.Position > 0)
                    return new PDFBlock(MS.GetBuffer(), 0, (int)MS.Position - 1);
            }

            return null;
        }

        /// <summary>
        /// Returns the number of bytes that would be consumed if the given
        /// object were marked dirty including any dependents of this object.
        /// Note: This method should be called before getting the size of the
        /// object that you wish to update, as setting an object dirty can remove
        /// objects that are only referenced from that object.
        /// </summary>
        internal static int GetDirtySize(Document pDoc, PDFObject pObj)
        {
            return GetDirtySize(pDoc, pObj, new HashSet<PDFXRefPtr>());
        }

        internal static int GetDirtySize(Document pDoc, PDFObject pObj, HashSet<PDFXRefPtr> pVisited)
        {
            if (pObj == null)
                return 0;

            if (pObj is PDFDictionary || pObj is PDFArray)
            {
                // Only dictionaries and arrays are tracked, keyed by the reference that roots
                // them.
                if (pVisited.Contains(pObj.PDFXRefPtrRoot))
                    return 0;

                pVisited.Add(pObj.PDFXRefPtrRoot);
            }
            //

            int Size = 0;

            if (pObj is PDFStream)
            {
                PDFStream PS = pObj as PDFStream;
                foreach (string K in PS.GetKeys())
                {
                    PDFObject PO = PS[K];

                    if (PO is PDFXRefPtr)
                        Size += GetDirtySize(pDoc, pDoc.ResolveObject(PO), pVisited);
                }

                // A stream counts its data, its dictionary text, and 18 further bytes.
                Size += (int)PS.GetStreamData().Length + PS.ToPDFStringDictOnly().Length + 18;
            }
            else if (pObj is PDFDictionary)
            {
                PDFDictionary PD = pObj as PDFDictionary;
                foreach (string K in PD.GetKeys())
                {
                    PDFObject PO = PD[K];

                    if (PO is PDFXRefPtr)
                        Size += GetDirtySize(pDoc, pDoc.ResolveObject(PO), pVisited);
                }

                Size += PD.ToPDFString().Length;
            }
            else if (pObj is PDFArray)
            {
                PDFArray PA = pObj as PDFArray;
                foreach (PDFObject PO in PA)
                {
                    if (PO is PDFXRefPtr)
                        Size += GetDirtySize(pDoc, pDoc.ResolveObject(PO), pVisited);
                }

                Size += PA.ToPDFString().Length;
            }
            else if (pObj != null)
                Size += pObj.ToPDFString().Length;

            return Size;
        }

        /// <summary>
        /// Returns a list of references within a given PDFObject
        /// </summary>
        public static List<PDFXRefPtr> GetReferences(PDFObject pObj)
        {
            List<PDFXRefPtr> L = new List<PDFXRefPtr>();

            CollectReferences(pObj, L);

            return L;
        }

        /// <summary>
        /// Adds the references within a given PDFObject to pList
        /// </summary>
        private static void CollectReferences(PDFObject pObj, List<PDFXRefPtr> pList)
        {
            if (pObj != null)
            {
                if (pObj is PDFDictionary)
                {
                    PDFDictionary PD = pObj as PDFDictionary;
                    foreach (string K in PD.GetKeys())
                    {
                        PDFObject PO = PD[K];
                        if (PO is PDFXRefPtr)
                            pList.Add(PO as PDFXRefPtr);
                        else
                            CollectReferences(PO, pList);
                    }
                }
                else if (pObj is PDFArray)
                {
                    PDFArray PAr = pObj as PDFArray;
                    foreach (PDFObject R in PAr)
                    {
                        if (R is PDFXRefPtr)
                            pList.Add(R as PDFXRefPtr);
                        else
                            CollectReferences(R, pList);
                    }
                }
            }
        }

        /// <summary>
        /// This method will join all the refereces in a given PDFObject containg XRefPtrs
        /// to the objects in the hash passed through the pObjHash parameter. If no match in
        /// the hash is found then the given reference will be set to PDFNull.
        /// </summary>
        public static void RemapPointers(Dictionary<PDFXRefPtr, PDFObject> pObjHash, PDFObject pBaseObject)
        {
            RemapPointers(pObjHash, pBaseObject, true);
        }

        /// <summary>
        /// pObjHash must hold PDFXRef values, since the pointer is taken from each match; when
        /// pSetPtrUnhashedPtrToNull is false, a reference with no match is left as it is.
        /// </summary>
        public static void RemapPointers(Dictionary<PDFXRefPtr, PDFObject> pObjHash, PDFObject pBaseObject, bool pSetPtrUnhashedPtrToNull)
        {
            if (pBaseObject is PDFArray)
            {
                PDFArray PAr = pBaseObject as PDFArray;
                for (int I = 0; I < PAr.Length; I++)
                {
                    PDFObject RawData = PAr[I];

                    if (RawData is PDFXRefPtr)
                    {
                        PDFObject PO = null;
                        if (pObjHash.TryGetValue(RawData as PDFXRefPtr, out PO))
                            PAr[I] = (PO as PDFXRef).GetXRefPtr();
                        else if (pSetPtrUnhashedPtrToNull)
                            PAr[I] = PDFNull.PDF_NULL;
                    }
                    else if (RawData is PDFArray || RawData is PDFDictionary)
                        RemapPointers(pObjHash, RawData, pSetPtrUnhashedPtrToNull);
                }
            }
            else if (pBaseObject is PDFDictionary)
            {
                PDFDictionary PDict = pBaseObject as PDFDictionary;

                // The keys are copied first because entries are replaced while the loop runs.
                List<string> keys = new List<string>(PDict.GetKeys());

                for (int I = 0; I < keys.Count; I++)
                {
                    string K = keys[I];
                    PDFObject RawData = PDict[K];

                    if (RawData is PDFXRefPtr)
                    {
                        PDFObject PO = null;
                        if (pObjHash.TryGetValue(RawData as PDFXRefPtr, out PO))
                            PDict[K] = (PO as PDFXRef).GetXRefPtr();
                        else if (pSetPtrUnhashedPtrToNull)
                            PDict[K] = PDFNull.PDF_NULL;
                    }
                    else if (RawData is PDFArray || RawData is PDFDictionary)
                        RemapPointers(pObjHash, RawData, pSetPtrUnhashedPtrToNull);
                }
            }
        }

        /// <summary>
        /// CreateObjectHash() recursively visits all the PDFObjects refered to by pObj.  It creates a Dictionary
        /// of the visited PDFObjects.
        /// </summary>
        /// <param name="pBackUp">When false a page dictionary stops the recursion.</param>
        internal static bool CreateObjectHash(Document pDoc, PDFObject pObj, Dictionary<PDFXRefPtr, PDFObject> pHash, bool pBackUp)
        {
            return CreateObjectHash(pDoc.GetXRefList(), pDoc.GetStream(), pObj, pHash, pBackUp, false, false, null);
        }

        internal static bool CreateObjectHash(Document pDoc, PDFObject pObj, Dictionary<PDFXRefPtr, PDFObject> pHash, bool pBackUp, List<PDFXRefPtr> pSkipList)
        {
            return CreateObjectHash(pDoc.GetXRefList(), pDoc.GetStream(), pObj, pHash, pBackUp, false, false, pSkipList);
        }

        /// <summary>
        /// The recusive call for CreateObjectHash.
        /// The AllowDescending is used to control what sort of dependants are reachable given one object.
        /// </summary>
        /// <param name="pBackUp">When false a page dictionary stops the recursion.</param>
        /// <param name="pAllowDescending">Value of pBackUp for the dependants.</param>
        /// <param name="pRemoveFailed">Removes entries whose object stopped the recursion instead of setting them to null.</param>
        /// <param name="pSkipList">References that are not visited.</param>
        internal static bool CreateObjectHash(XRefList pXRefList, Stream pStream, PDFObject pObj, Dictionary<PDFXRefPtr, PDFObject> pHash, bool pBackUp, bool pAllowDescending, bool pRemoveFailed, List<PDFXRefPtr> pSkipList)
        {
            if (pObj is PDFXRefPtr)
            {
                PDFXRefPtr PXP = pObj as PDFXRefPtr;

                // Skipped references are not added to the hash, so anything reached only through
                // them is left out.
                if (pSkipList != null && pSkipList.Contains(PXP))
                    return true;
                //
                if (!pHash.ContainsKey(PXP))
                {
                    try
                    {
                        PDFObject PO = pXRefList.GetObjItemDataChecked(PXP, pStream);
                        pHash[PXP] = PO;
                        //
                        if (!CreateObjectHash(pXRefList, pStream, PO, pHash, pAllowDescending, pAllowDescending, pRemoveFailed, pSkipList))
                        {
                            if (pRemoveFailed)
                                pHash.Remove(PXP);
                            else
                                pHash[PXP] = null;
                        }
                    }
                    catch (Exception Error)
                    {
                        PDFUtil.Report.Err(Error);
                    }
                }
            }
            else if (pObj is PDFArray)
            {
                foreach (PDFObject P in pObj as PDFArray)
                {
                    if (P is PDFXRefPtr || P is PDFArray || P is PDFDictionary)
                        CreateObjectHash(pXRefList, pStream, P, pHash, pAllowDescending, pAllowDescending, pRemoveFailed, pSkipList);
                }
            }
            else if (pObj is PDFDictionary)
            {
                PDFDictionary PD = pObj as PDFDictionary;
                //
                PDFName RawData = PD["Type"] as PDFName;
                bool IsPageDictionary = RawData != null && RawData.Value == "Page";

                if (!pBackUp)
                {
                    if (IsPageDictionary)
                        return false;
                }

                // An indirect stream length is replaced by the direct number it points to, or
                // dropped when it does not resolve to a number.
                if (pObj is PDFStream)
                {
                    PDFObject V = PD["Length"];

                    if (V is PDFXRefPtr)
                    {
                        V = pXRefList.GetObjItemData(V as PDFXRefPtr, pStream);

                        if (V is PDFNumber)
                            PD["Length"] = V.Clone();
                        else
                            PD.Remove("Length"); //can't have a bad stream length.
                    }
                }

                foreach (string K in PD.GetKeys())
                {
                    // "Parent" and "B" on a page are not followed, so a page does not pull in its
                    // page tree or other pages.
                    if (IsPageDictionary && (K == "Parent" || K == "B"))
                        continue;

                    PDFObject RawData2 = PD[K];
                    if (RawData2 is PDFXRefPtr || RawData2 is PDFArray || RawData2 is PDFDictionary)
                        CreateObjectHash(pXRefList, pStream, RawData2, pHash, pAllowDescending, pAllowDescending, pRemoveFailed, pSkipList);
                }
            }

            return true;
        }

        /// <summary>
        /// This method acts as a reverse of CreateObjectHash kind of.
        /// It removes pointers that had been referenced in PDFObjects
        /// that are destroyed.
        /// 
        /// NOTE:
        /// Call this before destroying a pdf object.
        /// </summary>
        internal static void RemoveObjectHash(Document pDoc, PDFObject pObj, Dictionary<PDFXRefPtr, PDFObject> pHash)
        {
            if (pObj is PDFXRefPtr)
            {
                PDFXRefPtr PXP = pObj as PDFXRefPtr;

                if (pHash.ContainsKey(PXP))
                    pHash[PXP] = null;

                PDFObject RawData = pDoc.LookupObject(PXP);

                RemoveObjectHash(pDoc, RawData, pHash);
            }
            else if (pObj is PDFArray)
            {
                foreach (PDFObject R in pObj as PDFArray)
                    RemoveObjectHash(pDoc, R, pHash);
            }
            else if (pObj is PDFDictionary)
            {
                PDFDictionary D = pObj as PDFDictionary;
                foreach (string K in D.GetKeys())
                {
                    RemoveObjectHash(pDoc, D[K], pHash);
                }
            }
        }

        #region Data Token and Misc Variables

        /// <summary>White space characters of a PDF file.</summary>
        internal static char[] Data_WhiteSpaceChars = " \n\r\t\f\0".ToCharArray();
        /// <summary>White space characters of a PDF file.</summary>
        internal static byte[] Data_WhiteSpace = PDFUtil.StrToByte(" \n\r\t\f\0");

        /// <summary>Space and line separators.</summary>
        internal static char[] Data_NullSpaceChars = " \n\r".ToCharArray();
        /// <summary>Space and line separators.</summary>
        internal static byte[] Data_NullSpace = PDFUtil.StrToByte(" \n\r");

        /// <summary>Defines line enders.</summary>
        internal static char[] Data_LineEndChars = "\n\r".ToCharArray();
        /// <summary>Defines line enders.</summary>
        internal static byte[] Data_LineEnd = PDFUtil.StrToByte("\n\r");

        /// <summary>Delimiter characters of a PDF file.</summary>
        internal static char[] Data_DelimiterChars = "()<>[]{}%/".ToCharArray();
        /// <summary>Delimiter characters of a PDF file.</summary>
        internal static byte[] Data_Delimiters = PDFUtil.StrToByte("()<>[]{}%/");

        /// <summary>White space and delimiter characters of a PDF file.</summary>
        internal static char[] Data_SeparatorChars = " \n\r\t\f\0()<>[]{}%/".ToCharArray();
        /// <summary>White space and delimiter characters of a PDF file.</summary>
        internal static byte[] Data_Separators = PDFUtil.StrToByte(" \n\r\t\f\0()<>[]{}%/");

        /// <summary>PDFStreamStart is the character sequence "stream" that represents the beginning of a PDF stream.</summary>
        internal static byte[] PDF_StreamStart = PDFUtil.StrToByte("stream");

        /// <summary>PDFObjStart is the character sequence "obj" that represents the beginning of a PDF object.</summary>
        internal static byte[] PDF_ObjStart = PDFUtil.StrToByte("obj");

        /// <summary>PDFObjEnd is the character sequence "endobj" that represents the end of a PDF object.</summary>
        internal static byte[] PDF_ObjEnd = PDFUtil.StrToByte("endobj");

        #endregion
    }

    /// <summary>
    /// PDFNumberLong is a temporary class until PDFNumber handles
    /// long numbers correctly.
    /// </summary>
    internal class PDFNumberLong : PDFObject
    {
        private long fVal;

        /// <summary>
        /// Constructor that takes a long value given as input.
        /// </summary>
        public PDFNumberLong(long pVal)
        {
            fVal = pVal;
        }

        /// <summary>
        /// Clones data
        /// </summary>
        /// <returns>Clone of object.</returns>
        public override PDFObject Clone()
        {
            return new PDFNumberLong(fVal);
        }

        /// <summary>
        /// Returns the value of the number
        /// </summary>
        public long Value
        {
            get { return fVal; }
        }

        /// <summary>
        /// Returns the number as a PDF string.
        /// </summary>
        public override string ToPDFString()
        {
            return fVal.ToString(PDFUtil.NFI);
        }

        /// <summary>
        /// Optimized Stream Writing
        /// </summary>
        public override void ToPDFStream(Document pDoc, Stream pStream)
        {
            PDFObject.WriteString(pStream, fVal.ToString(PDFUtil.NFI));
        }

        /// <summary>
        /// This function overrides the compare object function in PDFObject and
        /// compares two objects to see if they are the same.
        /// </summary>
        public override bool CompareData(PDFObject pData)
        {
            if (pData is PDFNumberLong)
                return fVal == (pData as PDFNumberLong).fVal;

            // An integer is compared exactly, and a real value is equal when within 0.003 of this
            // long.
            if (pData is PDFNumber)
            {
                PDFNumber PN = pData as PDFNumber;
                if (PN.IsInteger)
                    return fVal == PN.ValueInt;
                else
                    return Math.Abs(fVal - PN.ValueFloat) <= 0.003f;
            }

            return false;
        }

        /// <summary>
        /// Converts this object to type string.
        /// </summary>
        public override string ToString()
        {
            return fVal.ToString(PDFUtil.NFI);
        }
    }
}
