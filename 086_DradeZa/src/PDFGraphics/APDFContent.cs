/*
 * Tokenizes PDF content data for subclasses that parse and draw it. DataStreamLoad turns the
 * owner's streams, decompressing as needed, into one byte block, and GetToken then walks that
 * block, using the Get...Token helpers to pass over strings, hex strings, dictionaries, arrays and
 * comments as whole units. DataStreamSave writes edited content back with Flate compression, and
 * the Progress methods throttle progress events sent through the document's Documents.
 * InitializeFromGroup reads a form's transparency group settings. Cancel flags, set through the
 * properties or by Dispose, stop loading and parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mirilix.Core.Graphics;

using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.HeaderFooter;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// This class is a base class that should be extended by any class that
    /// needs to parse/draw a PDF object. This class really just sets up a common basis for
    /// the parsing that all of our objects will then use.
    /// </summary>
    public class APDFContent 
    {
        #region timer tags
        protected const string TIMER_PARSE_FORM = "ParseForm";
        protected const string TIMER_PARSE_PAGE = "ParsePage";
        protected const string TIMER_PARSE_COMMAND = "Parse.Command";
        #endregion

        #region data types
        /// <summary>
        /// Document whose xref table streams are edited in, released from and added to, and which
        /// receives progress events through Documents.
        /// </summary>
        protected Document              m_oDoc;
        /// <summary>
        /// Nearest Page found by walking up from the owning object, counting the owner itself; null
        /// when no ancestor is a Page.
        /// </summary>
        protected Page                  m_oPage;

        /// <summary>
        /// the pdf object that this data stream belongs to can be a 
        /// ContentsStream, the PDF appearance, etc..
        /// </summary>
        protected DocObject             m_oDocObject;
        /// <summary>
        /// Source streams for the content; the list may be null and may hold null entries, which
        /// the loading and length methods skip.
        /// </summary>
        private List<DradeZa.PDFTypes.PDFStream>      m_oDataStreamList;


        /// <summary>
        /// Joined, decoded content that the tokenizer reads; set by DataStreamLoad, null before
        /// that and after DataStreamRelease.
        /// </summary>
        private PDFBlockStream          m_oDataBlock;

        protected int                   m_iDrawProgress;
        protected bool                  m_bCancelable;
        /// <summary>
        /// A draw cancel only stops drawing; a parse cancel, set by CancelAll or Dispose, also
        /// stops DataStreamLoad and makes CancelDraw read true.
        /// </summary>
        protected bool                  m_bCancelDrawUser;
        protected bool                  m_bCancelParseUser;
        /// <summary>
        /// When set, each source stream is released from the document's xref table once its bytes
        /// have been read.
        /// </summary>
        protected bool                  m_bReleaseStream;

        /// <summary>
        /// Set by the tokenizers when they reach the end of the data; it ends GetToken's loop and
        /// makes later DataStreamLoad calls return false.
        /// </summary>
        protected bool                  m_bParseComplete;
        protected bool                  m_bDisposed;

        /// <summary>
        /// Filled by InitializeFromGroup from a Group dictionary; all stay false unless the group
        /// subtype is Transparency.
        /// </summary>
        protected bool                  m_bFormGroupTransparency;
        protected bool                  m_bFormGroupIsolated;
        protected bool                  m_bFormGroupKnockout;

        /// <summary>
        /// m_rClippy holds the clip rectangle passed in; m_rTmpClippy starts as Empty.
        /// </summary>
        protected BBRectangleF          m_rClippy;
        protected BBRectangleF          m_rTmpClippy;
        #endregion

        /// <summary>
        /// Only stores state; no stream is read until DataStreamLoad is called.
        /// </summary>
        internal APDFContent(Document pDoc, DocObject pDocObject, List<DradeZa.PDFTypes.PDFStream> pPDFStreamList, BBRectangleF pClipRect, bool pCancelable, bool pReleaseStream)
        {
            m_oDoc = pDoc;
            m_oDocObject = pDocObject;
            m_iDrawProgress = 0;
            m_bCancelable = pCancelable;
            m_bReleaseStream = pReleaseStream;

            DocObject lParent = pDocObject;
            // The walk stops at the first Page, so a Page owner becomes its own m_oPage.
            while (lParent != null && !(lParent is Page))
            {
                lParent = lParent.m_oParent;
            }
            m_oPage = lParent as Page;
            m_rClippy = pClipRect;
            m_rTmpClippy = BBRectangleF.Empty;

            m_oDataStreamList = pPDFStreamList;
            m_oDataBlock = null;

            m_bCancelDrawUser = false;
            m_bCancelParseUser = false;

            m_bParseComplete = false;
            m_bDisposed = false;

            m_bFormGroupTransparency = false;
            m_bFormGroupIsolated = false;
            m_bFormGroupKnockout = false;
        }

        #region Public/Internal Methods

        /// <summary>
        /// Reads true when either drawing or parsing was cancelled, but setting it changes only the
        /// draw flag, so assigning false cannot undo a parse cancel.
        /// </summary>
        public bool CancelDraw 
        {
            get { return m_bCancelDrawUser || m_bCancelParseUser; }
            set { m_bCancelDrawUser = value; }
        }

        /// <summary>
        /// Write-only; sets or clears both cancel flags together.
        /// </summary>
        public bool CancelAll
        {
            set { m_bCancelParseUser = value; m_bCancelDrawUser = value; }
        }

        public DocObject DocObject
        {
            get { return m_oDocObject; }
        }

        public bool FormGroupIsolated
        {
            get { return m_bFormGroupIsolated; }
        }

        #endregion

        #region Token Parsing Methods
        // The following methods are used to skip over various subsets of the PDF data.
        // For a given character, it picks the correct subset and skips over it, returns
        // a decision as to what object it found, and parses the object.
        // The top level programs build off of these methods.

        // Static Method to parse through a String
        // IN:  Buffer Stream
        // OUT: BufPtr will be left on the First Char after close of string
        protected void GetStringToken() 
        {
            // Expects the opening parenthesis to be consumed already, hence the nest count starts
            // at 1. For the remaining bytes a(b)c\)) the count goes to 2 at the inner open and
            // back to 1 at its close, the escaped close is passed over, and the last close brings
            // it to 0 and returns.
            int iChar = 0;
            int iNestCount = 1;
            bool bEscape = false;
            while (true)
            {
                iChar = this.m_oDataBlock.ReadByte();
                // Running out of bytes inside a string ends the whole parse, not just this token.
                if (iChar == -1)
                {
                    m_bParseComplete = true;
                    //Only during abnormal states can you get here.
                    PDFUtil.Report.Err("Token", "GetStringToken Invalid Token!");
                    break;
                }

                // The byte after a backslash is passed over whatever it is, including a second
                // backslash.
                if (!bEscape)
                {
                    switch (iChar)
                    {
                        case 0x5C: //'\' == 92
                            bEscape = true;
                            break;
                        case 0x28: //'(' == 40
                            iNestCount++;
                            break;
                        case 0x29: //')' == 41
                            iNestCount--;
                            if (iNestCount == 0)
                            {
                                return;
                            }
                            break;
                    }
                }
                else
                {
                    bEscape = false;
                }                
            }
        }

        /// <summary>
        /// Called after the first '&lt;' has been consumed.
        /// </summary>
        protected void GetHexToken()
        {

            int iChar = this.m_oDataBlock.ReadByte();
            // A second '<' marks a dictionary, whose reading is handed to the block's own
            // dictionary parser instead of scanning for '>'.
            if (iChar == 0x3C) //'<' == 60
            {
                //This is a PDFDictionary!
                m_oDataBlock.ReadParsePDFDictionary();
                return;
            }
            // The byte already read is tested first, so an empty hex string <> ends on that first
            // '>'; the digits are neither checked nor decoded here.
            while (true)
            {
                switch (iChar)
                {
                    case -1:
                        m_bParseComplete = true;
                        //Only during abnormal states can you get here.
                        PDFUtil.Report.Err("Token", "GetHexToken Invalid Token!");
                        return;

                    case 0x3E: //'>' == 62
                        return;

                    default:
                        iChar = this.m_oDataBlock.ReadByte();
                        break;
                }
            }
        }

        /// <summary>
        /// Called after '[' has been consumed. Strings, hex strings or dictionaries, curly groups
        /// and nested arrays go through their own helpers, so a ']' inside a string such as [(a]b)]
        /// does not end the array early; recursion depth follows array nesting.
        /// </summary>
        protected void GetArrayToken()
        {

            int iChar = 0;
            while (true)
            {
                iChar = this.m_oDataBlock.ReadByte();               
                switch (iChar)
                {
                    case -1:
                        m_bParseComplete = true;
                        //Only during abnormal states can you get here.
                        PDFUtil.Report.Err("Token", "GetArrayToken Invalid Token!");
                        return;
                    case 40: //'(' == 40
                        GetStringToken();
                        break;
                    case 60: //'<' == 60
                        GetHexToken();
                        break;
                    case 123: //'{' == 123
                        GetCurlyToken();
                        break;
                    case 91: //'[' == 91
                        GetArrayToken();
                        break;
                    case 93: //']' == 93
                        return;
                }
            }
        }

        /// <summary>
        /// Consumes bytes through the first CR or LF, so the line ending is eaten along with the
        /// comment.
        /// </summary>
        protected void GetCommentToken()
        {
            int iChar = 0;
            while (true)
            {
                iChar = this.m_oDataBlock.ReadByte();
                switch (iChar)
                {
                    case -1:
                        m_bParseComplete = true;
                        //Only during abnormal states can you get here.
                        PDFUtil.Report.Err("Token", "GetCommentToken Invalid Token!");
                        return;
                    case 0x0D: //'\r'
                    case 0x0A: //'\n'
                        return;
                }
            }
        }

        /// <summary>
        /// Reads no bytes and only reports.
        /// </summary>
        protected void GetCurlyToken()
        {
            PDFUtil.Report.Err("Token", "Curly Token");
            //PostScript or invalid
            //We're not supporting postscript so we there's no need
            //to include this object / or skip it.
            //Given the way this is parsed -- the } will be automatically
            //skipped.
            //This is not an efficient method of ignoring postscript.
        }

        /// <summary>
        /// Returns the next token as a sub-block of the data. bNormalChar stays true while
        /// separators are skipped before a token, and the first other byte decides the kind.
        /// Delimited kinds are returned whole by their helpers, while bare tokens such as numbers,
        /// names and operators run until a separator or the start of a delimited token. A comment
        /// yields default(PDFBlock) rather than the token after it, as does end of data with no
        /// token in progress.
        /// </summary>
        protected PDFBlock GetToken()
        {
            // iStart starts at the current position; every token kind resets it through
            // SubBlockBeginPos once its first byte is read.
            int iStart = this.m_oDataBlock.PositionInt;
            int iChar = 0;
            bool bNormalChar = true;
            
            while (!m_bParseComplete)
            {
                iChar = this.m_oDataBlock.ReadByte();
                if (iChar == -1)
                {
                    m_bParseComplete = true;
                    // At end of data a bare token still in progress is returned, so a final
                    // operator with no trailing separator, as at the end of the joined data, is
                    // kept.
                    if (!bNormalChar && iStart < m_oDataBlock.PositionInt)
                    {
                        return m_oDataBlock.SubBlockEndPos(iStart);
                    }
                    break;
                }

                if (bNormalChar)
                {
                    bNormalChar = false;
                    switch (iChar)
                    {
                        case 0x3C: //'<' == 60
                            iStart = this.m_oDataBlock.SubBlockBeginPos();
                            GetHexToken();
                            return m_oDataBlock.SubBlockEndPos(iStart);
                        case 0x28: //'(' == 40
                            iStart = this.m_oDataBlock.SubBlockBeginPos();
                            GetStringToken();
                            return m_oDataBlock.SubBlockEndPos(iStart);
                        case 0x5B: //'[' == 91
                            iStart = this.m_oDataBlock.SubBlockBeginPos();
                            GetArrayToken();
                            return m_oDataBlock.SubBlockEndPos(iStart);
                        case 0x7B: //'{' == 123
                            iStart = this.m_oDataBlock.SubBlockBeginPos();
                            GetCurlyToken();
                            return m_oDataBlock.SubBlockEndPos(iStart);
                        case 0x25: //'%' == 37
                            iStart = this.m_oDataBlock.SubBlockBeginPos();
                            GetCommentToken();
                            return default(PDFBlock);
                        // q and Q come back at once as one-byte tokens, so qQ or q1 split apart
                        // without needing whitespace.
                        case 113: //"q" == 113
                            iStart = this.m_oDataBlock.SubBlockBeginPos();
                            return m_oDataBlock.SubBlockEndPos(iStart);
                        case 81: //'Q' == 81
                            iStart = this.m_oDataBlock.SubBlockBeginPos();
                            return m_oDataBlock.SubBlockEndPos(iStart);
                        default:
                            // Space, every byte below 14 (which covers NUL, tab, LF, FF and CR)
                            // and bytes above 128 count as separators.
                            if (iChar == 32 || (int) iChar < 14 || (int) iChar > 128)
                            {
                                // Skip new line / space / etc..
                                bNormalChar = true;
                            }
                            else
                            {
                                iStart = this.m_oDataBlock.SubBlockBeginPos();

                            }
                            break;
                    }
                }
                else
                {
                    // Inside a bare token, a delimiter ends it and the position steps back one
                    // byte so the next call starts at that delimiter; for /F1/F2 the first call
                    // returns /F1 and the second starts at the second '/'.
                    switch (iChar)
                    {
                        case 0x28: //'(' == 40
                        case 0x2F: //'/' == 47
                        case 0x3C: //'<' == 60
                        case 0x5B: //'[' == 91
                        case 0x7B: //'{' == 123
                            //We need to back up one
                            m_oDataBlock.Position--;
                            return m_oDataBlock.SubBlockEndPos(iStart);
                        default:
                            // A separator ends the token through SubBlockEndPos2 and is consumed,
                            // with no step back.
                            if (iChar == 32 || (int) iChar < 14 || (int) iChar > 128)
                            {
                                return m_oDataBlock.SubBlockEndPos2(iStart);
                            }
                            break;
                    }
                }
            }
            return default(PDFBlock);
        }


        /// <summary>
        /// True only for a non-null list with at least one entry; the entries themselves may still
        /// be null.
        /// </summary>
        protected bool HasDataStream()
        {
            return m_oDataStreamList != null && m_oDataStreamList.Count > 0;
        }

        /// <summary>
        /// Every non-null stream is checked because |= does not short-circuit; the result is true
        /// if any stream reported true.
        /// </summary>
        protected bool CheckRebuildLength(Document pDocument)
        {
            bool bFoundData = false;
            foreach (PDFStream lDataStream in m_oDataStreamList)
            {
                if (lDataStream != null)
                {
                    bFoundData |= lDataStream.CheckRebuildLength(pDocument);
                }
            }
            return bFoundData;
        }

        /// <summary>
        /// DataStreamLoad will examine the filter type of the stream and either
        /// return the data as is or apply the filter and return inflated data.
        /// After DataStreamLoad you can generically call GetToken to begin parsing
        /// content.
        /// </summary>
        /// <returns></returns>
        protected bool DataStreamLoad()
        {
            // A finished or parse-cancelled instance never reloads.
            if (m_bParseComplete || m_bCancelParseUser)
            {
                return false;
            }

            // Fast path: a single uncompressed stream is copied as is, with no separator appended
            // and no buffering.
            if (m_oDataStreamList.Count == 1 && m_oDataStreamList[0] != null && !m_oDataStreamList[0].IsCompressed())
            {
                m_oDataStreamList[0].TrimToLength(m_oDoc, false);

                m_oDataBlock = new PDFBlockStream(m_oDataStreamList[0].DataBlock.ToByteArray());
                if (this.m_bReleaseStream)
                {
                    this.m_oDoc.ReleaseXRefItem(m_oDataStreamList[0]);
                }
                return true;
            }
            // General path: decoded bytes go into a first 64 KB buffer and then 1 MB buffers.
            // iByteArraySizeTotal counts the bytes in buffers already moved to lByteArray, while
            // bData and iByteArrayPos hold the current one. For 100,000 decoded bytes, the first
            // buffer takes 65,536, the remaining 34,464 go into a 1 MB buffer, and once the
            // separator is added and removed again the final array holds 65,536 + 34,464 bytes.
            List<byte[]> lByteArray = new List<byte[]>();
            int iByteArraySize = 1024 * 64;
            int iByteArrayPos = 0;
            int iByteArraySizeTotal = 0;
            byte[] bData = new byte[iByteArraySize];

            try
            {
                #region Read in all Data Streams
                foreach (DradeZa.PDFTypes.PDFStream lDataStream in m_oDataStreamList)
                {
                    if (lDataStream != null)
                    {
                        // Each stream is trimmed to its length before decoding.
                        lDataStream.TrimToLength(m_oDoc, false);
                        using (Stream lSteam = lDataStream.DeCompress(this.m_oDoc))
                        {
                            int iLen = -1;
                            while (iLen != 0)
                            {
                                try
                                {
                                    // buffer is full, 64K max buffer
                                    if (iByteArrayPos == iByteArraySize)
                                    {
                                        // The check runs before each read, so a buffer is moved to
                                        // the list only when another read is about to happen.
                                        iByteArraySizeTotal += iByteArraySize;
                                        lByteArray.Add(bData);
                                        iByteArrayPos = 0;
                                        iByteArraySize = 1024 * 1024;
                                        try
                                        {
                                            bData = new byte[iByteArraySize];
                                        }
                                        catch (OutOfMemoryException)
                                        {
                                            // One collection is forced and the allocation retried
                                            // once; a second OutOfMemoryException is reported and
                                            // false is returned.
                                            GC.Collect();
                                            try
                                            {
                                                bData = new byte[iByteArraySize];
                                            }
                                            catch (OutOfMemoryException lOutOfMemory)
                                            {
                                                PDFUtil.Report.Err(lOutOfMemory);
                                                return false;
                                            }
                                        }
                                    }
                                    // read into the byte array buffer 32k at a time.
                                    iLen = lSteam.Read(bData, iByteArrayPos, Math.Min(32 * 1024, iByteArraySize - iByteArrayPos));
                                    // A Read returning 0 ends this stream's loop; no single read
                                    // exceeds 32 KB or the space left in the buffer.
                                    iByteArrayPos += iLen;
                                }
                                catch (Exception lExcept)
                                {
                                    // this is a hack, but there is really no other way to detect a trailing
                                    // 0 only data stream after the length fix so we will check manually
                                    // for this case instead of getting rid of whats good, if we have unexpected
                                    // eof, at the end of the data stream we should check for lots of trailing 0
                                    // to the end
                                    int iDataBlockArrayLen = bData.Length;
                                    while (iDataBlockArrayLen > 0 && bData[iDataBlockArrayLen - 1] == 0) iDataBlockArrayLen--;
                                    // The position is recomputed from the whole buffer with
                                    // trailing zero bytes dropped, not from the bytes counted so
                                    // far.
                                    iByteArrayPos = iDataBlockArrayLen;
                                    // Any exception whose message is not Unexpected EOF is
                                    // reported and ends this stream. For Unexpected EOF,
                                    // RestoreLength decides: false ends the stream without a
                                    // report, and true keeps reading the same stream.
                                    bool bReReport = !lExcept.Message.Equals("Unexpected EOF");
                                    if (bReReport || !lDataStream.RestoreLength())
                                    {
                                        if (bReReport)
                                        {
                                            PDFUtil.Report.Err(lExcept);
                                        }
                                        break;
                                    }
                                }
                                // Checked after every read or failure; returning here leaves
                                // m_oDataBlock as it was.
                                if (m_bCancelParseUser)
                                {
                                    return false;
                                }
                            }
                            // A space follows each stream so the last token of one stream and the
                            // first of the next cannot run together; when the buffer has no room
                            // left, it is moved to the list and the space opens a new buffer.
                            if (iByteArrayPos == iByteArraySize)
                            {// need space for the space padding required
                                iByteArraySizeTotal += iByteArraySize;
                                lByteArray.Add(bData);
                                iByteArrayPos = 1;
                                iByteArraySize = 1024 * 1024;
                                bData = new byte[iByteArraySize];
                                bData[0] = (byte)' ';
                            }
                            else
                            {
                                bData[iByteArrayPos++] = (byte)' ';
                            }
                            // Released only after the stream has been fully read.
                            if (this.m_bReleaseStream)
                            {
                                this.m_oDoc.ReleaseXRefItem(lDataStream);
                            }
                        }
                    }
                }
                #endregion
                // Drops the separator after the last stream, so the joined data ends with that
                // stream's own bytes. When no non-null stream was read, this leaves -1 with an
                // empty list, and false is returned.
                iByteArrayPos--;

                if (iByteArrayPos < 0 && lByteArray.Count <= 0)
                {
                    return false; // return false for failure, we did not parse anything
                }

                #region Clean up the data and set the copy the data to the one big byte array
                int iByteArrayDataPos = 0;
                // The final array is sized exactly: every buffer in the list is copied whole, then
                // the first iByteArrayPos bytes of the current buffer.
                byte[] bBigData = new byte[iByteArraySizeTotal + iByteArrayPos];
                foreach (byte[] lData in lByteArray)
                {
                    System.Buffer.BlockCopy(lData, 0, bBigData, iByteArrayDataPos, lData.Length);
                    iByteArrayDataPos += lData.Length;
                }

                if (iByteArrayPos > 0)
                {
                    System.Buffer.BlockCopy(bData, 0, bBigData, iByteArrayDataPos, iByteArrayPos);
                }

                #endregion

                // The joined block is stored before the cancel check, so a late cancel still
                // replaces m_oDataBlock even though false is returned.
                this.m_oDataBlock = new PDFBlockStream(bBigData);
                if (m_bParseComplete || m_bCancelParseUser)
                {
                    return false;
                }

                return true;
            }
            catch (Exception lException)
            {
                // Any other failure is reported and yields false.
                PDFUtil.Report.Err(lException);
                return false;
            }
            finally
            {
                // Runs on every exit, dropping the references to the partial buffers.
                lByteArray.Clear();
                bData = null;
            }
        }

        protected void ResetDataStreamPosition()
        {
            // Rewinds so the loaded data can be tokenized again; needs a block already loaded.
            this.m_oDataBlock.Position = 0;
        }

        protected void DataStreamRelease()
        {
            // After this, GetToken, ResetDataStreamPosition and the position-based progress
            // methods need another DataStreamLoad.
            m_oDataBlock = null;
        }

        protected bool DataStreamSave(MemoryStream pStream)
        {
            // The whole of pStream is compressed, starting from its beginning.
            pStream.Position = 0;
            // For a page, a new Flate stream is built and the page's Contents entry is replaced
            // with whatever DataStreamSavePostProcess returns, so one stream takes the place of
            // however many the page had.
            if (m_oDocObject is Page)
            {
                Page lPage = m_oDocObject as Page;
                m_oDoc.Edit(lPage.PDFXRefPtr);

                PDFStream lPDFStream = new PDFStream();
                lPDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                lPDFStream.Compress(m_oDoc, pStream);
                lPage.Dict["Contents"] = DataStreamSavePostProcess(lPDFStream, m_oDataStreamList);
                return true;
            }
            // For any other owner, only a single stream can be rewritten, recompressed in place
            // with Flate after its xref entry is marked for editing; a null entry gives false and
            // any other count throws InvalidDataException.
            if (m_oDataStreamList.Count == 1)
            {
                DradeZa.PDFTypes.PDFStream lPDFStream = m_oDataStreamList[0];
                if (lPDFStream == null)
                {
                    return false;
                }
                m_oDoc.Edit(lPDFStream.PDFXRefPtr);
                
                lPDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                lPDFStream.Compress(m_oDoc, pStream);
                return true;   
            }
            throw new InvalidDataException();
        }

        /// <summary>
        /// Receives the new stream and the old list; this version ignores the list, adds the stream
        /// to the document and returns its reference for the Contents entry.
        /// </summary>
        internal virtual PDFObject DataStreamSavePostProcess(PDFStream pPDFStream, List<PDFStream> pDataStreamList)
        {
            return m_oDoc.Add(pPDFStream).PDFXRefPtr;
        }

        #endregion

        #region Progress Update Code
        // A complex set of code to ensure that progress updates are frequent enough

        /// <summary>
        /// the ID used in order to notify the user through document observer which type of 
        /// progress this is.  This type of progress can also be canceled, ie thumbnail or 
        /// pulling text 
        /// </summary>
        private int m_iProgressID;
        /// <summary>
        /// Smallest position change that triggers a report: 1% of the maximum, but never below 5.
        /// </summary>
        private int m_iProgressMinDiff;
        private int m_iProgressLast;
        /// <summary>
        /// Multiplies a position into a fraction of the maximum; it is 1/max, or 1 when the maximum
        /// is not positive.
        /// </summary>
        private float m_fProgressMaxFactor;

        /// <summary>
        /// Time of the last report, used to keep reports more than REFRESH_LIMITER milliseconds
        /// apart.
        /// </summary>
        private DateTime m_dProgressLastTime;
        protected PDFTextData m_oTextData;
        const int REFRESH_LIMITER = 100;

        /// <summary>
        /// Uses the loaded block's length as the maximum, so it must follow a successful
        /// DataStreamLoad.
        /// </summary>
        protected void ProgressInitalize(int pProgressID)
        {
            ProgressInitalize((int)(this.m_oDataBlock.Length), pProgressID);
        }

        /// <summary>
        /// For a 200,000 byte maximum the factor is 1/200,000 and the minimum step 2,000, so
        /// position 50,000 reports 0.25; for a 300 byte maximum the 1% step of 3 is raised to 5.
        /// </summary>
        protected void ProgressInitalize(int pMaxProgressSize, int pProgressID)
        {
            m_iProgressID = pProgressID;
            m_iProgressLast = 0;
            m_dProgressLastTime = DateTime.Now;
            if (pMaxProgressSize > 0)
            {
                m_fProgressMaxFactor = 1.0f / (float)pMaxProgressSize;
            }
            else
            {
                m_fProgressMaxFactor = 1.0f;
            }
            m_iProgressMinDiff = (int)(pMaxProgressSize * 0.01f); //1%
            if (m_iProgressMinDiff <= 5)
            {
                m_iProgressMinDiff = 5;
            }
        }

        /// <summary>
        /// Only page owners report. Progress 0 always reports; otherwise the step must reach the
        /// minimum or pForceUpdate must be set, and in both cases more than 100 ms must have
        /// passed, so forcing does not bypass the time limit.
        /// </summary>
        public void ProgressUpdateDraw(int pProgress, bool pForceUpdate)
        {
            Page lPage = m_oDocObject as Page;
            if (lPage != null)
            {
                // update at least once when showing a message
                if (pProgress == 0 ||
                    ((pProgress - m_iProgressLast >= m_iProgressMinDiff || pForceUpdate) && (DateTime.Now - m_dProgressLastTime).TotalMilliseconds > REFRESH_LIMITER) //Limit refresh to at worst 10 times per second
                    )
                {
                    m_dProgressLastTime = DateTime.Now;
                    m_iProgressLast = pProgress;
                    float fPercentage = m_iProgressLast * m_fProgressMaxFactor;
                    m_oDoc.Documents.DoProgressDraw(lPage, fPercentage, m_iProgressID);
                }
            }
        }

        /// <summary>
        /// Reports for pages and for objects with no parent, using the read position of the loaded
        /// block, and pUpdateLoad picks a load or a draw event; for a parentless owner that is not
        /// a Page, the page argument passed is null.
        /// </summary>
        protected void ProgressUpdateLoad(bool pUpdateLoad)
        {
            if (m_oDocObject is Page || m_oDocObject.Parent == null)
            {
                int iPos = (int)this.m_oDataBlock.Position;
                if (iPos == 0 ||
                    (iPos - m_iProgressLast >= m_iProgressMinDiff &&
                     (DateTime.Now - m_dProgressLastTime).TotalMilliseconds > REFRESH_LIMITER))
                {
                    m_dProgressLastTime = DateTime.Now;
                    m_iProgressLast = iPos;
                    float fPercentage = m_iProgressLast * m_fProgressMaxFactor;
                    if (pUpdateLoad)
                    {
                        m_oDoc.Documents.DoProgressLoad(m_oDocObject as Page, fPercentage, m_iProgressID);
                    }
                    else
                    {
                        m_oDoc.Documents.DoProgressDraw(m_oDocObject as Page, fPercentage, m_iProgressID);
                    }
                }
            }
        }

        protected void ProgressReset()
        {
            // Only page or parentless owners send a reset event, but every owner has its counters
            // reset.
            if (m_oDocObject is Page || m_oDocObject.Parent == null)
            {
                m_oDoc.Documents.DoProgressReset(m_oDoc, m_iProgressID);
            }
            m_iProgressID = -1;
            m_iProgressLast = 0;
            m_iProgressMinDiff = 5;
            m_dProgressLastTime = System.DateTime.Now;
            // With this factor and no new initialization, positions are read as out of 100, so
            // position 50 reports 0.5.
            m_fProgressMaxFactor = 0.01f; // 1/100
        }
        #endregion

        #region Group
        /// <summary>
        /// Clears the three group flags, then looks up pDocObject's Group dictionary through the
        /// xref table. Only a Transparency group sets the flags. Its CS entry, if present, replaces
        /// both ref color spaces, which are resolved against m_oDocObject; without CS they keep the
        /// values passed in.
        /// </summary>
        internal void InitializeFromGroup(DocObject pDocObject, ref AColorSpace pCAStroke, ref AColorSpace pCAFill)
        {
            m_bFormGroupTransparency = false;
            m_bFormGroupIsolated = false;
            m_bFormGroupKnockout = false;

            PDFDictionary lGroup = m_oDoc.GetXRefItem(pDocObject.Dict["Group"]) as PDFDictionary;
            if (lGroup != null)
            {
                PDFName lSubType = lGroup["S"] as PDFName;
                if (lSubType != null && lSubType.Value == "Transparency")
                {
                    PDFObject lPDFObj = lGroup["CS"];
                    if (lPDFObj != null)
                    {
                        // A name and any other object go through different factories, and each
                        // color space argument gets its own call.
                        if (lPDFObj is PDFName)
                        {
                            pCAStroke = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, lPDFObj as PDFName);
                            pCAFill = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, lPDFObj as PDFName);
                        }
                        else //An Array.
                        {
                            pCAStroke = AColorSpace.FromPDFObject(m_oDoc, m_oDocObject, lPDFObj);
                            pCAFill = AColorSpace.FromPDFObject(m_oDoc, m_oDocObject, lPDFObj);
                        }
                    }
                    m_bFormGroupTransparency = true;
                    m_bFormGroupIsolated = lGroup["I"] != null ? (lGroup["I"] as PDFBool).Value : false;
                    m_bFormGroupKnockout = lGroup["K"] != null ? (lGroup["K"] as PDFBool).Value : false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Both inline image helpers are given the block the tokenizer is reading.
        /// </summary>
        internal PDFInlineImage GetInlineImage()
        {
            return new PDFInlineImage(m_oDocObject, m_oDataBlock);
        }

        internal PDFInlineImageData GetInlineImageData()
        {
            return new PDFInlineImageData(this.m_oDataBlock);
        }

        /// <summary>
        /// Returns 64 slots that all hold the same empty block over a one-byte buffer, so no slot
        /// is left at its default value.
        /// </summary>
        protected PDFBlock[] BuildBlockDataArray()
        {
            PDFBlock[] lDataBlocks = new PDFBlock[64];
            PDFBlock Empty = new PDFBlock(new byte[1], 0, 0);
            for (int i = 0; i < lDataBlocks.Length; i++)
            {
                lDataBlocks[i] = Empty;
            }
            return lDataBlocks;
        }

        public bool IsHeaderFooter()
        {
            // Only content made of exactly one stream is tested; anything else is reported as not
            // a header or footer.
            if (m_oDataStreamList != null && m_oDataStreamList.Count == 1)
            {
                return PageHeaderFooter.IsHeaderFooter(m_oDataStreamList[0]);
            }
            return false;
        }

        #region PERFORMANCE COUNTERS
        /// <summary>
        /// Operator codes: a one-character operator is its ASCII code, and longer ones add each
        /// further character as another byte, so cm is 0x63 then 0x6D, giving 0x636D, or 25453.
        /// </summary>
        internal const int CMD_dlbquote = 34;   // 22h '"'
        internal const int CMD_quote = 39;      // 27h '''
        internal const int CMD_B = 66;          // 42h 'B'
        internal const int CMD_F = 70;          // 46h 'F'
        internal const int CMD_G = 71;          // 47h 'G'
        internal const int CMD_J = 74;          // 4Ah 'J'
        internal const int CMD_K = 75;          // 4Bh 'K'
        internal const int CMD_M = 77;          // 4Dh 'M'
        internal const int CMD_Q = 81;          // 51h 'Q'
        internal const int CMD_S = 83;          // 53h 'S'
        internal const int CMD_W = 87;          // 57h 'W'
        internal const int CMD_b = 98;          // 62h 'b'
        internal const int CMD_c = 99;          // 63h 'c'
        internal const int CMD_d = 100;         // 64h 'd'
        internal const int CMD_f = 102;         // 66h 'f'
        internal const int CMD_g = 103;         // 67h 'g'
        internal const int CMD_h = 104;         // 68h 'h'
        internal const int CMD_i = 105;         // 69h 'i'
        internal const int CMD_j = 106;         // 6Ah 'j'
        internal const int CMD_k = 107;         // 6Bh 'k'
        internal const int CMD_l = 108;         // 6Ch 'l'
        internal const int CMD_m = 109;         // 6Dh 'm'
        internal const int CMD_n = 110;         // 6Eh 'n'
        internal const int CMD_q = 113;         // 71h 'q'
        internal const int CMD_s = 115;         // 73h 's'
        internal const int CMD_v = 118;         // 76h 'v'
        internal const int CMD_w = 119;         // 77h 'w'
        internal const int CMD_y = 121;         // 79h 'y'


        internal const int CMD_Bstar = 16938;   // 422Ah 'B*'
        internal const int CMD_BI = 16969;      // 4249h 'BI'
        internal const int CMD_BT = 16980;      // 4254h 'BT'
        internal const int CMD_BX = 16984;      // 4258h 'BX'
        internal const int CMD_CS = 17235;      // 4353h 'CS'
        internal const int CMD_DP = 17488;      // 4450h 'DP'
        internal const int CMD_Do = 17519;      // 446Fh 'Do'
        internal const int CMD_ET = 17748;      // 4554h 'ET'
        internal const int CMD_EX = 17752;      // 4558h 'EX'
        internal const int CMD_MP = 19792;      // 4D50h 'MP'
        internal const int CMD_RG = 21063;      // 5247h 'RG'
        internal const int CMD_SC = 21315;      // 5343h 'SC'
        internal const int CMD_Tstar = 21546;   // 542Ah 'T*'
        internal const int CMD_TD = 21572;      // 5444h 'TD'
        internal const int CMD_TJ = 21578;      // 544Ah 'TJ'
        internal const int CMD_TL = 21580;      // 544Ch 'TL'
        internal const int CMD_Tc = 21603;      // 5463h 'Tc'
        internal const int CMD_Td = 21604;      // 5464h 'Td'
        internal const int CMD_Tf = 21606;      // 5466h 'Tf'
        internal const int CMD_Tj = 21610;      // 546Ah 'Tj'
        internal const int CMD_Tm = 21613;      // 546Dh 'Tm'
        internal const int CMD_Tr = 21618;      // 5472h 'Tr'
        internal const int CMD_Ts = 21619;      // 5473h 'Ts'
        internal const int CMD_Tw = 21623;      // 5477h 'Tw'
        internal const int CMD_Tz = 21626;      // 547Ah 'Tz'
        internal const int CMD_Wstar = 22314;   // 572Ah 'W*'
        internal const int CMD_bstar = 25130;   // 622Ah 'b*'
        internal const int CMD_cm = 25453;      // 636Dh 'cm'
        internal const int CMD_cs = 25459;      // 6373h 'cs'
        internal const int CMD_d0 = 25648;      // 6430h 'd0'
        internal const int CMD_d1 = 25649;      // 6431h 'd1'
        internal const int CMD_fstar = 26154;   // 662Ah 'f*'
        internal const int CMD_gs = 26483;      // 6773h 'gs'
        internal const int CMD_re = 29285;      // 7265h 're'
        internal const int CMD_rg = 29287;      // 7267h 'rg'
        internal const int CMD_ri = 29289;      // 7269h 'ri'
        internal const int CMD_sc = 29539;      // 7363h 'sc'
        internal const int CMD_sh = 29544;      // 7368h 'sh'

        /// <summary>
        /// Three-character operators use three bytes the same way; BDC is 0x42, 0x44, 0x43, giving
        /// 0x424443.
        /// </summary>
        internal const int CMD_BMC = 4345155;   // 424D43h 'BMC'
        internal const int CMD_BDC = 4342851;   // 424443h 'BDC'
        internal const int CMD_EMC = 4541763;   // 454D43h 'EMC'
        internal const int CMD_SCN = 5456718;   // 53434Eh 'SCN'
        internal const int CMD_scn = 7562094;   // 73636Eh 'scn'
        #endregion

        #region CONSTANTS
        protected const string CMD_DO_SUBTYPE = "Subtype";
        protected const string CMD_DO_OC = "OC";
        protected const float TEXT_MATRIX_EPSILON = 0.0005f;
        #endregion

        /// <summary>
        /// Sets both cancel flags, so CancelDraw then reads true and DataStreamLoad returns false;
        /// the loaded block and the streams are not released here.
        /// </summary>
        public virtual void Dispose()
        {
            m_bCancelDrawUser = true;
            m_bCancelParseUser = true;

            m_bDisposed = true;
        }
    }
}
