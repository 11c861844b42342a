using System;
using System.Collections.Generic;
using DradeZa.Fonts.TextData;
using DradeZa.Util;
using DradeZa.Util.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.ColorSpace;
using System.Drawing;
using System.IO;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Common content stream for various objects.
    /// </summary>    
    internal class APDFContent
    {
        protected const string TIMER_PARSE_FORM = "ParseForm";
        protected const string TIMER_PARSE_PAGE = "ParsePage";
        protected const string TIMER_PARSE_COMMAND = "Parse.Command";

        /// <summary>
        /// Const name for the command Do to skip if it is an image and global image rendering is turned off.
        /// </summary>
        protected const string CMD_DO_SUBTYPE = "Subtype";

        /// <summary>
        /// Const name for the command Do to skip if it is an OCG and global ocg rendering is turned off.
        /// </summary>
        protected const string CMD_DO_OC = "OC";
        
        /// <summary>
        /// Modify this to tweak how precise the match is for detecting if a font match occurs
        /// </summary>
        protected const float TEXT_MATRIX_EPSILON = 0.0005f;

        protected Document m_oDoc;
        protected Page m_oPage;
        protected DocObject m_oDocObject;
        private List<PDFStream> m_oStreamList;
        private PDFBlock m_oDataStream;
        protected int m_iDrawProgress = 0;

        protected bool m_bCancelable;
        protected bool m_bCancelDrawUser;
        protected bool m_bCancelParseUser;
        protected bool m_bReleaseStream; // Release the stream once we're done with it.
        protected bool m_bParseComplete;
        protected bool m_bDisposed;

        protected bool m_bFormGroupTransparency;
        protected bool m_bFormGroupIsolated;
        protected bool m_bFormGroupKnockout;

        /// <summary>
        /// Clipping rectangle set in a text box annotation
        /// </summary>
        protected RectangleF m_rClippy;

        /// <summary>
        /// Temporary clipping rectangle computed from annotation clipping rectangle intersected with current clipping path.
        /// </summary>
        protected RectangleF m_rTmpClippy;

        /// <summary>
        /// progress id of the add progress bar on the parent document
        /// </summary>
        private int m_iProgressID;

        /// <summary>
        /// minimum value for which updates in progress are reported.
        /// </summary>
        private int m_iProgressMinStep;

        /// <summary>
        /// last value of progress update.
        /// </summary>
        private int m_iProgressLast = 0;

        /// <summary>
        /// Factor converting a data stream position to 0-1 progress.
        /// </summary>
        private float m_fProgressFactor;
        private DateTime m_dtProgressLast = DateTime.MinValue;

        protected PDFTextData m_oTextData = null;

        /// <summary>
        /// Initializes a new instance of APDFContent to be only used by this assembly.
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pDocObject"></param>        
        /// <param name="pPDFStreamList"></param>        
        /// <param name="pClipRect"></param>
        /// <param name="pCancelable">If this PageContext is cancelable</param>
        /// <param name="pReleaseStream">If the PDFStream should be removed from the cache while parsing</param>
        internal APDFContent(Document pDoc, DocObject pDocObject, List<PDFStream> pPDFStreamList, RectangleF pClipRect, bool pCancelable, bool pReleaseStream)
        {            
            m_oDoc = pDoc;
            m_oDocObject = pDocObject;
            m_iDrawProgress = 0;        
            m_bCancelable = pCancelable;
            m_bReleaseStream = pReleaseStream;

            DocObject lParentPage = pDocObject;
            while (lParentPage != null && !(lParentPage is Page))
            {
                // Follows bmd links up to the owning page; for an object with no page above it
                // m_oPage stays null.
                lParentPage = lParentPage.bmd;
            }
            m_oPage = lParentPage as Page;


            m_rClippy = pClipRect;
            m_rTmpClippy = RectangleF.Empty;
            m_oStreamList = pPDFStreamList; 
            m_oDataStream = null;
                     
            m_bCancelDrawUser = false;
            m_bCancelParseUser = false;
            m_bParseComplete = false;
            m_bDisposed = false;

            m_bFormGroupTransparency = false;
            m_bFormGroupIsolated = false;
            m_bFormGroupKnockout = false;
        }

        /// <summary>
        /// Use at your own risk.
        /// </summary>
        public bool CancelDraw
        {
            // Cancelling the parse also cancels drawing, but setting CancelDraw clears only the
            // draw flag, never a parse cancel.
            get { return m_bCancelDrawUser || m_bCancelParseUser; }
            set { m_bCancelDrawUser = value; }
        }

        /// <summary>
        /// Use at your own risk.
        /// </summary>
        public bool CancelAll
        {
            set
            {
                m_bCancelParseUser = value;
                m_bCancelDrawUser = value;
            }
        }

        public DocObject DocObject
        {
            get { return m_oDocObject; }
        }

        // public for testing.
        public bool FormGroupIsolated
        {
            get
            {
                return m_bFormGroupIsolated;
            }
        }

        /// <summary>
        /// Read a PDF string token from the data stream.
        /// </summary>
        protected void GetStringToken()
        {            
            int curChar = 0;
            // Starts at 1 because the opening parenthesis was already read; nested balanced
            // parentheses are part of the string, e.g. "(a(b)c)" ends only at the last ")".
            int iPCount = 1;
            bool isEscaped = false;
            do
            {
                curChar = m_oDataStream.ReadByte();
                if (curChar == -1)
                {
                    m_bParseComplete = true;
                    PDFUtil.Report.Err("Token", "GetStringToken Invalid Token!");
                    break;
                }

                if (isEscaped)
                {
                    // An escaped byte is skipped, so "\)" does not close the string.
                    isEscaped = false;
                    continue;
                }

                switch (curChar)
                {
                    case '(':
                        iPCount++;
                        break;
                    case ')':
                        iPCount--;
                        break;
                    case '\\':
                        isEscaped = true;
                        break;
                }

            } while (iPCount > 0);
        }	

        /// <summary>
        /// Read a PDF hex token from the data stream.
        /// </summary>
        protected void GetHexToken()
        {            
            int curChar = m_oDataStream.ReadByte();

            // A second "<" means a dictionary opener "<<"; it is passed to ᐂ() on the block
            // instead of being read as hex digits.
            if (curChar == '<') // no token, this is a dictionary token
            {                
                m_oDataStream.ᐂ();
            }
            else
            {
                while (curChar != -1 && curChar != '>')
                {
                    curChar = m_oDataStream.ReadByte();
                }

                if (curChar == -1)
                {
                    m_bParseComplete = true;
                    PDFUtil.Report.Err("Token", "GetHexToken Invalid Token!");
                }
            }
        }	

        /// <summary>
        /// Read a PDF array token from the data stream.  Could be of mixed data types.
        /// </summary>
        protected void GetArrayToken()
        {            
            int curChar = 0;

            do
            {
                curChar = m_oDataStream.ReadByte();
                switch (curChar)
                {
                    // Running out of data inside an array marks the parse complete, so the
                    // caller's loop stops.
                    case -1:
                        m_bParseComplete = true;
                        PDFUtil.Report.Err("Token", "GetArrayToken Invalid Token!");
                        return;
                    case '(':
                        GetStringToken();
                        break;
                    case '<':
                        GetHexToken();
                        break;
                    case '[':
                        GetArrayToken();
                        break;
                    case '{':
                        GetCurlyToken();
                        break;
                    case ']':
                        // Nested arrays return at their own "]", so only the matching bracket ends
                        // this call.
                        return;
                }

            } while (true);
        }		

        /// <summary>
        /// Read a PDF comment token from the data stream.
        /// </summary>
        protected void GetCommentToken()
        {            
            int curChar = 0;

            do
            {
                curChar = m_oDataStream.ReadByte();
                if (curChar == -1)
                {
                    m_bParseComplete = true;
                    PDFUtil.Report.Err("Token", "GetCommentToken Invalid Token!");
                    break;
                }                

            } while (curChar != 10 && curChar != 13);

        }		

        /// <summary>
        /// Read a PDF Curly token from the data stream, not used by PDF.
        /// </summary>
        protected void GetCurlyToken()
        {
            // Braces are only reported; no bytes are consumed, so the token that follows is just
            // the opening brace.
            PDFUtil.Report.Err("Token", "Curly Token");
        }

        /// <summary>
        /// Get the next token from the content data stream.
        /// </summary>
        /// <returns>A PDF data block of the token</returns>
        protected PDFBlock GetToken()
        {            
            // lBeginBlockPos is moved to each token's start as it is found; it starts at the
            // current position only so the end-of-data case below has a start to compare with.
            int lBeginBlockPos = m_oDataStream.PositionInt;
            int curChar = 0;
            bool lIsWhitespaceEncountered = true;

            while (!m_bParseComplete)
            {
                curChar = m_oDataStream.ReadByte();

                if (curChar == -1)
                {
                    m_bParseComplete = true;

                    // We want to yield the token even if the block is incomplete.  This handles the Quick Crl cases that are missing the
                    // newlines, e.g. if inlining a comment, the stream is extracted, so the "Q" in the content stream is not read, next page read fails.
                    if (!lIsWhitespaceEncountered && lBeginBlockPos < m_oDataStream.PositionInt)
                    {
                        return m_oDataStream.SubBlockEndPos(lBeginBlockPos);
                    }
                    break;
                }

                if (lIsWhitespaceEncountered)
                {
                    lIsWhitespaceEncountered = false;

                    switch (curChar)
                    {
                        case '<':
                            lBeginBlockPos = m_oDataStream.SubBlockBeginPos();
                            GetHexToken();
                            return m_oDataStream.SubBlockEndPos(lBeginBlockPos);
                        case '(':
                            lBeginBlockPos = m_oDataStream.SubBlockBeginPos();
                            GetStringToken();                            
                            return m_oDataStream.SubBlockEndPos(lBeginBlockPos);
                        case '[':
                            lBeginBlockPos = m_oDataStream.SubBlockBeginPos();
                            GetArrayToken();
                            return m_oDataStream.SubBlockEndPos(lBeginBlockPos);
                        case '{':
                            lBeginBlockPos = m_oDataStream.SubBlockBeginPos();
                            GetCurlyToken();
                            return m_oDataStream.SubBlockEndPos(lBeginBlockPos);
                        case '%':
                            lBeginBlockPos = m_oDataStream.SubBlockBeginPos();
                            GetCommentToken();
                            //We ignore the tokens and continue with the next one.
                            return null;
                        // Single-character save and restore operators are returned at once without
                        // reading the next byte.
                        case 'q': // Optimization hack to prevent a dip into this call when 'q' token detected
                            lBeginBlockPos = m_oDataStream.SubBlockBeginPos();
                            return m_oDataStream.SubBlockEndPos(lBeginBlockPos);
                        case 'Q': //ditto
                            lBeginBlockPos = m_oDataStream.SubBlockBeginPos();
                            return m_oDataStream.SubBlockEndPos(lBeginBlockPos);
                        default:

                            // See PDF32000_2008.pdf section 7.2 "Lexical Conventions" for a comprehensive list of valid whitespace and delimiter characters
                            if (curChar == ' ' || curChar < 14 || curChar > 128)
                            {
                                // If we've encountered whitespace, we need to set our flag so that we can modify our tact while processing the next character
                                lIsWhitespaceEncountered = true;
                            }
                            else
                            {
                                // Found the start of a new token. Mark the beginning of it so that we yield only it or give it more.
                                lBeginBlockPos = m_oDataStream.SubBlockBeginPos();
                            }

                            continue;
                    }
                }
                else
                {
                    //Whitespace has been encountered, check if the current character signals end of token currently being parsed
                    switch (curChar)
                    {
                        case '/':
                        case '(': // For file names
                        case '[':
                        case '{':
                        case '<':
                            // A delimiter ends the current bare token; stepping back one byte
                            // leaves it to begin the next token, e.g. "/F1/F2" gives "/F1" then
                            // "/F2".
                            m_oDataStream.Position--;
                            return m_oDataStream.SubBlockEndPos(lBeginBlockPos);
                        default:
                            // Check to see if the current character is a different whitespace or a delimiter - if the token is followed by whitespace it signals the token is complete
                            // See PDF32000_2008.pdf section 7.2 "Lexical Conventions" for a comprehensive list of valid whitespace and delimiter characters
                            if (curChar == ' ' || curChar < 14 || curChar > 128)
                            {
                                // The whitespace byte that ends the token is consumed;
                                // SubBlockEndPos2 is used here, while SubBlockEndPos is used when
                                // the position was stepped back.
                                return m_oDataStream.SubBlockEndPos2(lBeginBlockPos);
                            }
                            break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Check to see if there are any available datastream.
        /// </summary>
        /// <returns></returns>
        protected bool HasDataStream()
        {            
            return m_oStreamList != null && m_oStreamList.Count > 0;
        }

        /// <summary>
        /// Check to see if any of our pdf streams need their length rebuilt.        
        /// </summary>
        /// <param name="pDocument"></param>
        /// <returns>Bool, were any streams modified?</returns>
        protected bool CheckRebuildLength(Document pDocument)
        {
            bool retVal = false;
            foreach (PDFStream stream in m_oStreamList)
            {
                if (stream != null)
                {
                    retVal |= stream.CheckRebuildLength(pDocument);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Read all the data into the data stream.
        /// </summary>
        protected bool DataStreamLoad()
        {            
            // A finished or cancelled parse loads nothing, so callers must treat false as "stop
            // parsing".
            if (m_bParseComplete || m_bCancelParseUser)
            {
                return false; // exit early                
            }

            // A single stream for which ᐂ() returns false is read straight into the data block
            // without the chunk copying below.
            if (m_oStreamList.Count == 1 && m_oStreamList[0] != null && !m_oStreamList[0].ᐂ())
            {
                // handle the simple case that we are really efficient for.                
                m_oStreamList[0].TrimToLength(m_oDoc, false);
                m_oDataStream = new PDFBlock(m_oStreamList[0].ᐁ().ToByteArray());
                if (m_bReleaseStream)
                {
                    m_oDoc.ᐃ((PDFObject)m_oStreamList[0]);                    
                }

                return true;
            }
            List<byte[]> fTotalBytes = new List<byte[]>();            

            int chunkLength = 64 * 1024;
            int curPointer = 0;
            int totalLength = 0;
            byte[] fByteArray = new byte[chunkLength];

            try
            {
                foreach (PDFStream lPDFStream in m_oStreamList)
                {
                    if (lPDFStream != null)
                    {
                        lPDFStream.TrimToLength(m_oDoc, false);

                        Stream lCurrentDataStream = lPDFStream.DeCompress(m_oDoc);

                        int nBytesRead = -1;
                        while (nBytesRead != 0)
                        {
                            try
                            {
                                // The first chunk is 64K and later chunks are 1M, so small pages
                                // stay small and large ones need fewer chunks.
                                if (curPointer == chunkLength)
                                {
                                    totalLength += chunkLength;
                                    fTotalBytes.Add(fByteArray);
                                    curPointer = 0;

                                    chunkLength = 1024 * 1024;
                                    try
                                    {
                                        fByteArray = new byte[chunkLength];
                                    }
                                    catch (OutOfMemoryException)
                                    {
                                        // Allocation is retried once after a full collection; a
                                        // second failure is reported and false is returned.
                                        GC.Collect();
                                        try
                                        {
                                            fByteArray = new byte[chunkLength];
                                        }
                                        catch (OutOfMemoryException outOfMemory)
                                        {
                                            PDFUtil.Report.Err(outOfMemory);
                                            return false;
                                        }
                                    }
                                }

                                // Patch for bug 6134 files that call deflate filter but are not deflated
                                // Parser crashed when it encountered 0x0d character in the middle of a content stream
                                // This patch requires a maximum data buffer size (version 11.2 is 32K.)
                                nBytesRead = lCurrentDataStream.Read(fByteArray, curPointer, Math.Min(32 * 1024, chunkLength - curPointer));
                                curPointer += nBytesRead;
                            }
                            catch (Exception exc)
                            {
                                // On a read error, treat the buffer as filled up to its last
                                // non-zero byte, so data read before the failure is kept; zero
                                // bytes that were real data at the end are dropped as well.
                                int last = fByteArray.Length;
                                while (last > 0 && (fByteArray[last - 1] == '\0')) last--;
                                curPointer = last;

                                // Only an "Unexpected EOF" on a stream for which ozp() returns
                                // true lets the read loop go on; any other error is reported and
                                // ends reading of this stream, while the bytes already read are
                                // kept.
                                bool bReport = !exc.Message.Equals("Unexpected EOF");
                                // this is a bug in the data.  If the user can modify it, they can fix this problem
                                if (bReport || !lPDFStream.ozp())
                                {
                                    if (bReport)
                                    {
                                        PDFUtil.Report.Err(exc);
                                    }
                                    break;
                                }
                            }

                            if (m_bCancelParseUser)
                            {
                                return false;
                            }
                        }

                        if (curPointer == chunkLength)
                        {
                            totalLength += chunkLength;
                            fTotalBytes.Add(fByteArray);
                            curPointer = 1;
                            chunkLength = 1024 * 1024;
                            fByteArray = new byte[chunkLength];
                            fByteArray[0] = (byte)' ';
                        }
                        else
                        {
                            fByteArray[curPointer++] = (byte)' ';
                        }

                        if (m_bReleaseStream)
                        {
                            m_oDoc.ᐃ((PDFObject)lPDFStream);
                        }
                    }
                }

                // Removes the trailing space added after the last stream, so curPointer becomes
                // the count of bytes to keep from the final chunk; with no streams read it drops
                // from 0 to -1 and nothing is built.
                curPointer--;

                if (curPointer >= 0 || fTotalBytes.Count > 0)
                {
                    int curOffset = 0;
                    // Size is all full chunks plus the used part of the last one, e.g. one full
                    // 64K chunk and 100 bytes left after the trim gives 65536 + 100 bytes.
                    byte[] totalBytes = new byte[totalLength + curPointer];
                    foreach (byte[] chunk in fTotalBytes)
                    {
                        Buffer.BlockCopy(chunk, 0, totalBytes, curOffset, chunk.Length);
                        curOffset += chunk.Length;
                    }
                    if (curPointer > 0)
                    {
                        Buffer.BlockCopy(fByteArray, 0, totalBytes, curOffset, curPointer);
                    }
                    m_oDataStream = new PDFBlock(totalBytes);
                    // The block is set even when parsing ended or was cancelled during the load,
                    // but false tells the caller not to go on.
                    return !m_bParseComplete && !m_bCancelParseUser;
                }

            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                return false;
            }
            finally
            {
                fTotalBytes.Clear();
                fByteArray = null;
            }
            

            return false;
        }
                
        protected void ResetDataStreamPosition()
        {
            m_oDataStream.Position = 0;
        }

        /// <summary>
        /// Release the data stream, need to be able to load a new one to view this page again
        /// </summary>
        protected void DataStreamRelease()
        {            
            m_oDataStream = null;
        }

        /// <summary>
        /// This takes the MemoryStream and copies it into a single stream for all the appropriate drawing commands on this page.
        /// </summary>
        /// <param name="pStream"></param>
        /// <returns></returns>
        protected bool DataStreamSave(MemoryStream pStream)
        {
            // The whole memory stream is compressed from the start, whatever its position was
            // before.
            pStream.Position = 0;

            if (m_oDocObject is Page)
            {
                Page lPage = m_oDocObject as Page;

                // Squash all the content streams to one.
                m_oDoc.ᐁ(((DocObject)lPage).ᐁ());

                PDFStream lPSCopy = new PDFStream();        
                lPSCopy.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                lPSCopy.Compress(m_oDoc, pStream);

                ((DocObject)lPage).ᐁ()["Contents"] = DataStreamSavePostProcess(lPSCopy, m_oStreamList);
                return true;
            }
                
            // A form is compressed back into its own single stream; any other case cannot be saved
            // and throws.
            if (m_oStreamList.Count == 1)
            {
                // form, just a single datastream.
                PDFStream sdsCopy = m_oStreamList[0];
                if (sdsCopy == null) return false;

                m_oDoc.ᐁ(((PDFObject)sdsCopy).ᐂ());

                sdsCopy.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                sdsCopy.Compress(m_oDoc, pStream);
                return true;
            }

            throw new InvalidDataException();
        }        

        /// <summary>
        /// Closes up the data streams that are no longer needed and adds other attributes to the object.
        /// 
        /// This is separated from ParsePage so images can write directly to a data stream before this is decided.
        /// </summary>
        /// <param name="pPDFStream"></param>
        /// <returns></returns>
        protected virtual PDFObject DataStreamSavePostProcess(PDFStream pPDFStream, List<PDFStream> pDataStreamList)
        {
            return ((PDFObject)m_oDoc.ᐂ((PDFObject)pPDFStream)).ᐂ();
        }

        #region progress report helpers 

        // pProgressID must be >= 0
        protected void ProgressInitalize(int pProgressID)
        {
            this.ProgressInitalize((int)m_oDataStream.Length, pProgressID);            
        }

        protected void ProgressInitalize(int pMaxProgressSize, int pProgressID)
        {
            m_iProgressID = pProgressID;
            m_iProgressLast = 0;
            m_dtProgressLast = DateTime.Now;

            if (pMaxProgressSize > 0)
            {
                // Turns a byte position into a 0-1 fraction, e.g. 2000 bytes gives 0.0005 per
                // byte, so position 1000 reports 0.5.
                m_fProgressFactor = 1.0f / pMaxProgressSize;
            }
            else
            {
                m_fProgressFactor = 1.0f;
            }

            // One percent of the size, with a floor of 5 bytes, limits a load to about 100
            // updates, e.g. 20000 bytes gives a step of 200.
            m_iProgressMinStep = (int)(pMaxProgressSize * 0.01f);
            //reduced from fixed value of 5 to be distribute over the a maximum of 100 progress updates
            if (m_iProgressMinStep <= 5)
            {
                m_iProgressMinStep = 5;
            }
        }

        internal void ProgressUpdate(int pPosition, bool pForce)
        {
            Page lPage = this.m_oDocObject as Page;
            if (lPage != null)
            {
                // Position 0 is always reported; otherwise an update needs the step size or
                // pForce, and in both cases more than 100 ms since the last one.
                if (pPosition == 0 || ((pPosition - m_iProgressLast >= m_iProgressMinStep) || pForce) && (DateTime.Now - m_dtProgressLast).TotalMilliseconds > 100)
                {
                    m_dtProgressLast = DateTime.Now;
                    m_iProgressLast = pPosition;
                    float fFloat = pPosition * m_fProgressFactor;
                    m_oDoc.Documents.ᐂ(lPage, fFloat, m_iProgressID);
                }
            }
        }

        // throttles the updates to the ui so that we do not make an api callback on every single read.
        protected void ProgressUpdateLoad(bool pUpdateLoad)
        {
            // we only do real updates if we are loading the page content (not form or annotation).
            if (!(m_oDocObject is Page) && m_oDocObject.ᐁ() != null)
            {
                return; // abort
            }
            int iCurrentPosition = (int) m_oDataStream.Position;

            if ((iCurrentPosition == 0) || (iCurrentPosition - m_iProgressLast >= m_iProgressMinStep && (DateTime.Now - m_dtProgressLast).TotalMilliseconds > 100))
            {
                // only update if we have to.
                m_dtProgressLast = DateTime.Now;
                m_iProgressLast = iCurrentPosition;
                float fFloat = m_iProgressLast * m_fProgressFactor;
                if (pUpdateLoad)
                {
                    // This will free up much more memory than just updating the progress bar.
                    this.m_oDoc.Documents.ᐁ(m_oDocObject as Page, fFloat, m_iProgressID);
                }
                else
                {
                    m_oDoc.Documents.ᐂ(m_oDocObject as Page, fFloat, m_iProgressID);
                }
            }
        }

        protected void ProgressReset()
        {
            // The progress entry is cleaned only under the same condition that allows reporting,
            // so a form reset during rendering does not clear the page's bar.
            if (m_oDocObject is Page || m_oDocObject.ᐁ() == null)
            {
                // Only clean when doing a page change, filters do a reset during rendering.
                this.m_oDoc.Documents.ᐁ(this.m_oDoc, this.m_iProgressID);
            }

            // -1 marks that no progress entry is active until ProgressInitalize is called again.
            m_iProgressID = -1;
            m_iProgressLast = 0;
            m_iProgressMinStep = 5;
            m_dtProgressLast = DateTime.Now;
            m_fProgressFactor = 0.01f;
        }
        #endregion

        protected void InitializeFromGroup(DocObject pDocObject, ref AColorSpace pCAStroke, ref AColorSpace pCAFill)
        {
            this.m_bFormGroupTransparency = false;
            this.m_bFormGroupIsolated = false;
            this.m_bFormGroupKnockout = false;

            var lGroup = m_oDoc.ovo(pDocObject.ᐁ()["Group"]) as PDFDictionary;
            if (lGroup != null)
            {
                var lSubType = lGroup["S"] as PDFName;
                // Only groups with subtype Transparency set the flags and colour spaces; otherwise
                // all three flags stay false and the colour spaces are left as passed in.
                if (lSubType != null && lSubType.Value == "Transparency")
                {
                    var lColorSpace = lGroup["CS"];
                    if (lColorSpace != null)
                    {
                        // Default value is nothing.  It is invalid not to be an array or a name.
                        if (lColorSpace is PDFName)
                        {
                            pCAStroke = AColorSpace.FromPDFName(this.m_oDoc, this.m_oDocObject, lColorSpace as PDFName);
                            pCAFill = AColorSpace.FromPDFName(this.m_oDoc, this.m_oDocObject, lColorSpace as PDFName);
                        }
                        else
                        {
                            // Array colour spaces are built and initialised separately for stroke
                            // and fill so the two never share an object.
                            pCAStroke = AColorSpace.FromPDFObject(this.m_oDoc, this.m_oDocObject, lColorSpace, null, 8);
                            pCAStroke.InitializeSimple();
                            pCAFill = AColorSpace.FromPDFObject(this.m_oDoc, this.m_oDocObject, lColorSpace, null, 8);
                            pCAFill.InitializeSimple();
                        }
                    }

                    this.m_bFormGroupTransparency = true;
                    this.m_bFormGroupIsolated = (lGroup["I"] != null) ? (lGroup["I"] as PDFBool).Value : false;
                    this.m_bFormGroupKnockout = (lGroup["K"] != null) ? (lGroup["K"] as PDFBool).Value : false;
                }
            }
        }

        protected PDFInlineImage GetInlineImage()
        {
            return new PDFInlineImage(m_oPage, m_oDocObject, m_oDataStream);
        }
        protected PDFInlineImageData GetInlineImageData()
        {
            return new PDFInlineImageData(m_oDataStream);
        }

        /// <summary>
        /// Builds a data block array of 64 entries.  All entries are set to an empty block.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        protected PDFBlock[] BuildBlockDataArray(int p)
        {
            PDFBlock[] aBlock = new PDFBlock[64];
            PDFBlock lBlock = new PDFBlock(new byte[1], 0, 0);
            for (int i = 0; i < 64; i++)
            {
                aBlock[i] = lBlock;
            }
            return aBlock;
        }

        public bool IsHeaderFooter()
        {
            // Only content made of exactly one stream can be a header or footer.
            return m_oStreamList != null && m_oStreamList.Count == 1 && 
                PageHeaderFooter.ᐁ(m_oStreamList[0]);
        }

        /// <summary>
        /// Cancels drawing and parsing and marks this content as disposed.
        /// </summary>
        /// <remarks>
        /// This is virtual so the header footer layer can hook it up and do some modifications to the file.
        /// </remarks>
        public virtual void Dispose()
        {
            // Dispose only sets flags, so parsing and drawing loops see the cancel at their next
            // check; nothing is freed here.
            m_bCancelDrawUser = true;
            m_bCancelParseUser = true;
            m_bDisposed = true;
        }
    }

}
