using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.HeaderFooter;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Wraps the content streams of a page or form object: joins them into one byte block for the
    /// tokenizer and writes edited content back as one Flate stream.
    /// </summary>
    public class PDFContentStream
    {
        // Note that the numeric value of a command packs the ASCII codes of its letters,
        // one byte per letter, with the first letter in the highest byte.

        // one letter
        internal const int CMD_dlbquote = 0x22;    // ["]
        internal const int CMD_quote = 0x27;       // [']

        internal const int CMD_B = 0x42;           // fill and stroke path
        internal const int CMD_F = 0x46;           // fill the path
        internal const int CMD_G = 0x47;           // stroke color dev gray
        internal const int CMD_J = 0x4A;           // set line cap style
        internal const int CMD_K = 0x4B;           // stroke color dev cmyk
        internal const int CMD_M = 0x4D;           // set miter limit
        internal const int CMD_Q = 0x51;           // restore graph state
        internal const int CMD_S = 0x53;           // stroke the path
        internal const int CMD_W = 0x57;           // intersect clipping region

        internal const int CMD_b = 0x62;           // close and fill and stroke path
        internal const int CMD_c = 0x63;           // curveto
        internal const int CMD_d = 0x64;           // set dash pattern
        internal const int CMD_f = 0x66;           // close and fill path
        internal const int CMD_g = 0x67;           // fill color dev gray
        internal const int CMD_h = 0x68;           // close path
        internal const int CMD_i = 0x69;           // set flatness
        internal const int CMD_j = 0x6A;           // set line join style
        internal const int CMD_k = 0x6B;           // fill color dev cmyk
        internal const int CMD_l = 0x6C;           // lineto
        internal const int CMD_m = 0x6D;           // moveto
        internal const int CMD_n = 0x6E;           // end path without filling or stroking
        internal const int CMD_q = 0x71;           // save graph state
        internal const int CMD_s = 0x73;           // close and stroke path
        internal const int CMD_v = 0x76;           // curveto
        internal const int CMD_w = 0x77;           // set line width
        internal const int CMD_y = 0x79;           // curveto

        // two letters
        internal const int CMD_Bstar = 0x422A;  // fill and stroke path - complex
        internal const int CMD_BI = 0x4249;  // begin inline image object
        internal const int CMD_BT = 0x4254;  // textblock begin
        internal const int CMD_BX = 0x4258;  // compat begin
        internal const int CMD_CS = 0x4353;   // stroke colorspace
        internal const int CMD_DP = 0x4450;   // set marked content with property list
        internal const int CMD_Do = 0x446F;   // call named xobject - form, image or postscript
        internal const int CMD_ET = 0x4554;   // textblock end
        internal const int CMD_EX = 0x4558;   // compat end
        internal const int CMD_MP = 0x4D50;   // set marked content point
        internal const int CMD_RG = 0x5247;   // stroke color dev rgb
        internal const int CMD_SC = 0x5343;   // set stroke color
        internal const int CMD_Tstar = 0x542A;   // next line
        internal const int CMD_TD = 0x5444;   // next line with spacing and leading
        internal const int CMD_TJ = 0x544A;   // show glyphs with positions
        internal const int CMD_TL = 0x544C;   // set leading
        internal const int CMD_Tc = 0x5463;   // set char spacing
        internal const int CMD_Td = 0x5464;   // next line
        internal const int CMD_Tf = 0x5466;   // set font
        internal const int CMD_Tj = 0x546A;   // show glyphs
        internal const int CMD_Tm = 0x546D;   // set textmatrix
        internal const int CMD_Tr = 0x5472;   // set text rendering mode
        internal const int CMD_Ts = 0x5473;   // set text rise
        internal const int CMD_Tw = 0x5477;   // set word spacing
        internal const int CMD_Tz = 0x547A;   // set horizontal scaling
        internal const int CMD_Wstar = 0x572A;        // intersect clipping region - complex
        internal const int CMD_bstar = 0x622A;        // close and fill and stroke path - complex
        internal const int CMD_cm = 0x636D;   // set ctm
        internal const int CMD_cs = 0x6373;   // fill color space
        internal const int CMD_d0 = 0x6430;   // stream may hold Type3 glyph
        internal const int CMD_d1 = 0x6431;   // stream may hold Type3 glyph
        internal const int CMD_fstar = 0x662A;   // fill path - complex
        internal const int CMD_gs = 0x6773;   // set graphics state from extGState
        internal const int CMD_re = 0x7265;   // add rect to path
        internal const int CMD_rg = 0x7267;   // fill color dev rgb
        internal const int CMD_ri = 0x7269;   // set rendering intent
        internal const int CMD_sc = 0x7363;   // set fill color
        internal const int CMD_sh = 0x7368;   // paint shading

        // three letters
        internal const int CMD_BMC = 0x424D43;    // begin marked-content
        internal const int CMD_BDC = 0x424443;    // begin marked-content sequence with property list
        internal const int CMD_EMC = 0x454D43;    // end marked-content

        internal const int CMD_SCN = 0x53434E;   // stroke color with space
        internal const int CMD_scn = 0x73636E;    // fill color with space

        internal const string CMD_DO_SUBTYPE = "Subtype";
        internal const string CMD_DO_OC = "OC";

        /// <summary>
        /// Defines minimum state change in a command stream for feedback to be posted
        /// </summary>
        internal const float TEXT_MATRIX_EPSILON = 0.0005f;

        #region Attributes
        private Document _doc;                                  // Document where the DocObject exists if any
        private Page _page;                                     // Page
        private DocObject _docObject;                           // identifier of parent
        private List<PDFStream> _dataStreamList;                // list used for parsing
        private PDFBlockStream _dataBlock;                      // the full resolved command stream

        private bool _releaseStream;                            // releasing Stream after draw
        private bool _reachedEndOfStream;
        #endregion

        #region Properties
        internal bool ReleaseStream
        {
            get { return _releaseStream; }
        }

        internal bool ReachedEndOfStream
        {
            get { return _reachedEndOfStream; }
        }

        #endregion

        /// <summary>
        /// The document, page and parent are taken from pDocObject, so it must not be null; the
        /// stream list is kept by reference, not copied.
        /// </summary>
        internal PDFContentStream(DocObject pDocObject, List<PDFStream> pPDFStreamList, bool pReleaseStream)
        {
            //Init parent
            _doc = pDocObject.Document;
            _docObject = pDocObject;
            _releaseStream = pReleaseStream;
            _page = _docObject.GetPage();
            _dataStreamList = pPDFStreamList;
            _dataBlock = null;

            _reachedEndOfStream = false;
        }

        public Document Document
        {
            get { return _doc; }
        }

        public Page Page
        {
            get { return _page; }
        }

        public DocObject DocObject
        {
            get { return _docObject; }
        }

        public long Length
        {
            get
            {
                if (_dataBlock == null)
                {
                    return 0;
                }
                else
                {
                    return _dataBlock.Length;
                }
            }
        }

        public long Position
        {
            get
            {
                if (_dataBlock == null)
                {
                    return 0;
                }
                else
                {
                    return _dataBlock.Position;
                }
            }
        }

        /// <summary>
        /// Each call moves through the joined block; pParseComplete mirrors the end-of-stream flag
        /// that the tokenizer sets.
        /// </summary>
        internal PDFBlock GetToken(ref bool pParseComplete)
        {
            PDFBlock oToken =PDFContentTokenizer.GetToken(this._dataBlock, ref _reachedEndOfStream);
            pParseComplete = _reachedEndOfStream;
            return oToken;
        }

        internal bool HasDataStream()
        {
            return (_dataStreamList != null && _dataStreamList.Count > 0);
        }

        /// <summary>
        /// All streams are checked even after one reports true, because |= does not stop early;
        /// null entries are skipped.
        /// </summary>
        internal bool CheckRebuildLength(Document pDocument)
        {
            bool ret = false;
            foreach (PDFStream oStreamObj in _dataStreamList)
            { 
                if(oStreamObj != null)
                {
                    ret |= oStreamObj.CheckRebuildLength(pDocument);
                }
            }
            return ret;
        }

        internal bool DataStreamLoad(System.Threading.CancellationToken cancel)
        {
            // Once the tokenizer has reached the end, loading again does nothing until BeginParse
            // clears the flag.
            if (_reachedEndOfStream) return false;
            // In case the content stream is uncompressed, we can just use the byte[] to create the block and be done.
            if (_dataStreamList.Count == 1 && _dataStreamList[0] != null && !_dataStreamList[0].IsCompressed())
            {
                _dataStreamList[0].TrimToLength(_doc);
                _dataBlock = new PDFBlockStream(_dataStreamList[0].DataBlock.ToByteArray());
                // The stream is released only after its bytes are copied into the block, so the
                // block does not depend on it.
                if (_releaseStream) _doc.ReleaseXRefItem(_dataStreamList[0]);
                return true;
            }

            List<byte[]> oContents = new List<byte[]>();
            // 65536 bytes initial buffer size
            int iBufferSize = 65536, iCount = 0, iOffset = 0;
            byte[] oBuffer = new byte[iBufferSize];

            try
            {
                foreach (var oStreamObj in _dataStreamList)
                {
                    if (oStreamObj != null)
                    {
                        oStreamObj.TrimToLength(_doc);
                        using (Stream oDataStream = oStreamObj.DeCompress(_doc))
                        {
                            int iRead = -1;

                            while (iRead != 0)
                            {
                                try
                                {
                                    // The buffer is moved into the chunk list only when full, so
                                    // every kept chunk is exactly its full size, which the final
                                    // copy relies on.
                                    if (iCount == iBufferSize)
                                    {
                                        iOffset += iBufferSize;
                                        oContents.Add(oBuffer);
                                        iCount = 0;

                                        //We need a new larger buffer
                                        iBufferSize = 1048576; //increasing buffer size to 1MB(just increasing it by multiplying the old one by 4 conflict with the 85KB rule in .NET for the heap leading to memory explosion)
                                        try
                                        {
                                            oBuffer = new byte[iBufferSize];
                                        }
                                        catch (OutOfMemoryException)
                                        {
                                            GC.Collect(); //CG can be forced to collect unused instances even if they are to be deleted(That's a bit extreme approach though)
                                            try
                                            {
                                                oBuffer = new byte[iBufferSize];
                                            }
                                            catch (OutOfMemoryException oOutOfMemory)
                                            {
                                                PDFUtil.Report.Err(oOutOfMemory);
                                                return false;
                                            }
                                        }
                                    }

                                    // Reads are capped at 32 KB and never run past the current
                                    // buffer's end.
                                    iRead = oDataStream.Read(oBuffer, iCount, (int)Math.Min(32768, iBufferSize - iCount));
                                    iCount += iRead;
                                }
                                catch (Exception ex)
                                {
                                    // count might exceed real data size. So we have to set it to the buffer length 
                                    // (- number of trailing 0s) in case decompression fails with EOF exception. count depends on chunk size in data block
                                    int iPos = oBuffer.Length;
                                    while (iPos > 0 && oBuffer[iPos - 1] == 0)
                                        iPos--;
                                    iCount = iPos;

                                    //BLUE-111898 Unable to open a pdf which was generated by iText and containing embedded files on a linux OS 
                                    bool bOtherError = !ex.Message.Equals("Unexpected EOF");
                                    if (bOtherError || !oStreamObj.RestoreLength())
                                    {
                                        // Well the rest of the content stream was useful up to where it got shifted
                                        if (bOtherError)
                                        {
                                            PDFUtil.Report.Err(ex);
                                        }
                                        break;
                                    }
                                    //Cool we may still carry on
                                }

                                if (cancel.IsCancellationRequested)
                                {
                                    // Cancelling returns false without setting _dataBlock; the
                                    // finally block still drops the buffers.
                                    return false;
                                }
                            }

                            // A space after each stream keeps the last token of one stream from
                            // joining the first token of the next, since PDF lets a page split its
                            // content over several streams.
                            if (iCount == iBufferSize) // add a space after a buffer in the case a command is divided in between of 2 buffers
                            {
                                iOffset += iBufferSize;
                                oContents.Add(oBuffer);
                                iCount = 1;
                                iBufferSize = 1048576;
                                oBuffer = new byte[iBufferSize];
                                oBuffer[0] = (byte)(' ');
                            }
                            else
                            {
                                oBuffer[iCount++] = (byte)' '; // add a space at the end of a content stream
                            }

                            if (_releaseStream)
                            {
                                _doc.ReleaseXRefItem(oStreamObj); // release content stream, if not needed
                            }
                        }
                    }
                }

                // The last separator space is dropped; if nothing was read, iCount goes from 1 to
                // 0 and an empty block is still built.
                iCount--;//last empty space
                // iCount is at least 0 after any stream has been read; with no usable streams it
                // is -1 and the method returns false.
                if (iCount >= 0 || oContents.Count > 0)
                {
                    int iPos = 0;
                    // The joined size is the full chunks plus the bytes used in the last buffer;
                    // for example one 64 KB chunk plus 10 bytes gives 65546.
                    byte[] oContentBuffer = new byte[iOffset + iCount];
                    foreach (byte[] oBytes in oContents)
                    {
                        Buffer.BlockCopy(oBytes, 0, oContentBuffer, iPos, oBytes.Length);
                        iPos += oBytes.Length;
                    }
                    if (iCount > 0)
                    {
                        Buffer.BlockCopy(oBuffer, 0, oContentBuffer, iPos, iCount);
                    }
                    _dataBlock = new PDFBlockStream(oContentBuffer);
                    // A block may be stored even when false is returned, so callers must check the
                    // result and not whether _dataBlock is set.
                    if (_reachedEndOfStream || cancel.IsCancellationRequested) return false;
                    return true;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
            finally
            {
                oContents.Clear();
                oBuffer = null;
            }
            return false;
        }

        protected void ResetDataStreamPosition()
        {
            _dataBlock.Position = 0;
        }

        internal void DataStreamRelease()
        {
            _dataBlock = null;
        }

        /// <summary>
        /// Pages always get a fresh Flate stream passed through the post-process callback; other
        /// objects must have exactly one content stream, which is recompressed in place.
        /// </summary>
        internal bool DataStreamSave(MemoryStream pStream, Func<PDFStream, List<PDFStream>, PDFObject> pDataStreamSavePostProcess)
        {
            // The caller's stream is rewound so compression reads all of it, whatever its position
            // was.
            pStream.Position = 0;
            if (_docObject is Page)
            {
                Page oPage = _docObject as Page;
                _doc.Edit(oPage.PDFXRefPtr);
                PDFStream oNewStream = new PDFStream();
                oNewStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                oNewStream.Compress(_doc, pStream);
                oPage.Dict["Contents"] = pDataStreamSavePostProcess(oNewStream, _dataStreamList);
                return true;
            }
            else if (_dataStreamList.Count == 1)
            {
                PDFStream oCurrStream = _dataStreamList[0];
                if (oCurrStream == null) return false;
                _doc.Edit(oCurrStream.PDFXRefPtr);
                oCurrStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                oCurrStream.Compress(_doc, pStream);
                return true;
            }
            // A non-page object with several or no content streams cannot be saved, and throws.
            throw new InvalidDataException();
        }

        #region helper

        /// <summary>
        /// Determines properties for a group PDFContent
        /// </summary>
        internal static void InitializeFromGroup(PDFContent parsedContent, DocObject pDocObject, ref AColorSpace pCAStroke, ref AColorSpace pCAFill)
        {
            if (parsedContent != null)
            {
                parsedContent.FormGroupTransparency = false;
                parsedContent.FormGroupIsolated = false;
                parsedContent.FormGroupKnockout = false;
            }

            {
                PDFDictionary oGroup = pDocObject.Document.GetXRefItem(pDocObject.Dict["Group"]) as PDFDictionary; // BOC PDF-6234
                if (oGroup != null && (oGroup["S"] as PDFName) != null && (oGroup["S"] as PDFName).Value == "Transparency")
                {
                    // Stroke and fill colour spaces are replaced only when the group gives CS;
                    // otherwise the caller's values stay.
                    if (oGroup["CS"] != null)
                    {
                        if (oGroup["CS"] is PDFName)
                        {
                            pCAStroke = AColorSpace.FromPDFName(pDocObject.Document, pDocObject, (oGroup["CS"] as PDFName));
                            pCAFill = AColorSpace.FromPDFName(pDocObject.Document, pDocObject, (oGroup["CS"] as PDFName));
                        }
                        else
                        {
                            pCAStroke = AColorSpace.FromPDFObject(pDocObject.Document, pDocObject, oGroup["CS"]);
                            pCAFill = AColorSpace.FromPDFObject(pDocObject.Document, pDocObject, oGroup["CS"]);
                        }
                    }

                    if (parsedContent != null)
                    {
                        parsedContent.FormGroupTransparency = true;
                        parsedContent.FormGroupIsolated = oGroup["I"] != null ? (oGroup["I"] as PDFBool).Value : false;
                        parsedContent.FormGroupKnockout = oGroup["K"] != null ? (oGroup["K"] as PDFBool).Value : false;
                    }
                }
            }
        }

        internal PDFInlineImage GetInlineImage()
        {
            return new PDFInlineImage(_docObject, _dataBlock);
        }

        internal PDFInlineImageData GetInlineImageData()
        {
            return new PDFInlineImageData(_dataBlock);
        }

        /// <summary>
        /// All 64 slots share one empty block, so none of them is null before it is filled.
        /// </summary>
        internal static PDFBlockStream[] BuildBlockDataArray()
        {
            PDFBlockStream[] aDataBlockArray = new PDFBlockStream[64];
            PDFBlockStream oEmpty = new PDFBlockStream(new byte[1], 0, 0);
            for (int i = 0; i < 64; i++)
            {
                aDataBlockArray[i] = oEmpty;
            }
            return aDataBlockArray;
        }
        #endregion

        #region checks
        public bool IsHeaderFooter()
        {
            // Only a single-stream content can count as a header/footer.
            bool isHF = (_dataStreamList != null &&
                   _dataStreamList.Count == 1 &&
                   PageHeaderFooter.IsHeaderFooter(_dataStreamList[0]));
            return isHF;
        }
        #endregion

        public void BeginParse()
        {
            // Clearing the flag lets DataStreamLoad and GetToken run again after an earlier pass
            // hit the end.
            _reachedEndOfStream = false;
        }

    } // end PDFContentStream
} // end DradeZa.PDFGraphics
