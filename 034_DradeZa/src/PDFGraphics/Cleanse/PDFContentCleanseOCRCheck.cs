/*
 * Reads a content stream token by token without changing it and decides whether it holds only
 * images and operators that do not paint: any painted path or shown text returns false at once.
 * Along the way it tracks the CTM through q, Q, cm and nested forms. Each inline or XObject image
 * is passed with the current CTM to UpdateResterOptions, which writes resolution, width and type
 * into the shared OCRCheckOptions. Form XObjects are checked by a child of the same class sharing
 * the options and the form chain, and a failing child fails the parent.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse {
    /// <summary>
    /// Parses the content without changing it to check whether it can be OCR'd, collecting the image resolution and image type it holds.
    /// </summary>
    internal class PDFContentCleanseOCRCheck : PDFContentCleanseBase {
        /// <summary>
        /// One options object is shared with every child created for nested forms, so DPI, size,
        /// type and AllInline accumulate over the whole content tree.
        /// </summary>
        private OCRCheckOptions m_oOCRCheckOptions;

        internal PDFContentCleanseOCRCheck(DocObject pDocObject, List<PDFStream> pPDFStreamList, OCRCheckOptions pCleanseOCROptions, int pProgressID, HashSet<PDFXRefPtr> pParentFormPtrs = null)
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs) {

            m_oOCRCheckOptions = pCleanseOCROptions;
        }

        /// <summary>
        /// Nested forms get a checker with the same options instance, progress id and parent-form
        /// set, plus the shared resource pointer manager.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject) {
            PDFContentCleanseOCRCheck lFormSubstitue = new PDFContentCleanseOCRCheck(formObject, formObject.StreamList, m_oOCRCheckOptions, m_iProgressID, m_oParentFormPtrs);
            lFormSubstitue.SetResourcePtrManager(m_oResourcePtrManager);
            return lFormSubstitue;
        }

        /// <summary>
        /// Returns true only when m_bParseComplete becomes set inside the loop. It returns false
        /// when there is no stream, loading fails, parsing was already complete or cancelled, the
        /// user cancels, a path is painted, text is shown, or a nested form fails the check.
        /// </summary>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS) {
            if (!m_oContentStream.HasDataStream() || !m_oContentStream.DataStreamLoad(_cancellationToken)) {
                // No filters mean no data stream to passthought
                return false;
            }

            int lTotalTokenCount = 0;
            int lTokenCount = 0;
            // Operand buffer: each non-operator token is stored at lTokenCount, and an operator
            // reads its operands backwards from there before resetting lTokenCount to 0.
            PDFBlockStream[] lBlockDataArray = PDFContentStream.BuildBlockDataArray();

            //For Each Command Sequence parse data

            if (m_bParseComplete || m_bCancelParseUser) {
                m_oContentStream.DataStreamRelease();
                return false;
            }

            // Saved CTMs, pushed at q and around each nested form.
            Stack<BBMatrix> lGraphicsStack = new Stack<BBMatrix>(64);
            BBMatrix lCurrentMatrix = m_oCurrentMatrix;

            try {
                //Start the timer!
                PDFUtil.Report.TimerStart("Cleanse.ParseData");

                m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);
                // Progress is measured in stream bytes, Length here against Position below.
                m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);

                while (true) {
                    //THis just makes it so we don't keep trying to udpate the 
                    //Every loop just every 100 loops
                    if (lTotalTokenCount % 100 == 0) {
                        m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
                    }

                    if (m_bParseComplete) {
                        break;
                    }
                    else if (m_bCancelParseUser) {
                        // Returning from inside the try still runs the finally block, which
                        // releases the stream and takes this object off the form chain.
                        return false;
                    }

                    PDFBlockStream lBlockDataItem = GetToken();
                    if (!(lBlockDataItem == null)) {
                        int lBlockDataSize = lBlockDataItem.Count;
                        if (lBlockDataSize != 0) {
                            // Only tokens of one to three bytes can be operators; ToIntBin4 packs
                            // their bytes into an int, e.g. cm gives 0x636D and BDC gives
                            // 0x424443. Longer tokens go straight to the operand buffer.
                            if (lBlockDataSize <= 3) {
                                try {
                                    switch (lBlockDataItem.ToIntBin4()) // Faster at reading strings
                                    {
                                        #region PDFOpsQ_q
                                        case 0x71:      // q
                                            // A clone is pushed because cm changes lCurrentMatrix
                                            // in place through MultiplyPrepend.
                                            lGraphicsStack.Push(lCurrentMatrix.Clone());
                                            lTokenCount = 0;
                                            break;
                                        #endregion
                                        #region PDFOpsQ_Q
                                        // An unmatched Q is logged and the matrix stays as it is.
                                        case 0x51:      // Q
                                            if (lGraphicsStack.Count > 0) {       // Restore from stack
                                                lCurrentMatrix = lGraphicsStack.Pop();
                                            }
                                            else {
                                                PDFUtil.Report.Msg("ParseCleanseGraphicsStack", "Missmatch push pop");
                                            }
                                            lTokenCount = 0;
                                            break;
                                        #endregion
                                        #region PDFOpsCM
                                        // The six cm operands are the last six buffered tokens, so
                                        // 2 0 0 2 10 20 cm gives la=2, lb=0, lc=0, ld=2, le=10,
                                        // lf=20; prepending applies the new matrix before the
                                        // current CTM.
                                        case 0x636D:    // cm
                                            float lf = lBlockDataArray[lTokenCount - 1].ToFloat();
                                            float le = lBlockDataArray[lTokenCount - 2].ToFloat();
                                            float ld = lBlockDataArray[lTokenCount - 3].ToFloat();
                                            float lc = lBlockDataArray[lTokenCount - 4].ToFloat();
                                            float lb = lBlockDataArray[lTokenCount - 5].ToFloat();
                                            float la = lBlockDataArray[lTokenCount - 6].ToFloat();

                                            lCurrentMatrix.MultiplyPrepend(new BBMatrix(la, lb, lc, ld, le, lf));
                                            lTokenCount = 0;
                                            break;
                                        #endregion
                                        #region Painted paths and shown text
                                        // Painting any path ends the check with false at once;
                                        // path construction, clipping, n and sh are only skipped
                                        // further down.
                                        case 0x42:      // B
                                        case 0x46:      // F
                                        case 0x53:      // S
                                        case 0x62:      // b
                                        case 0x66:      // f
                                        case 0x73:      // s
                                        case 0x422A:    // B*
                                        case 0x622A:    // b*
                                        case 0x662A:    // f*
                                            return false;
                                        // Showing text also fails the check straight away.
                                        case 0x22:      // "
                                        case 0x27:      // '
                                        case 0x544A:    // TJ
                                        case 0x546A:    // Tj
                                            return false;
                                        #endregion
                                        #region PDFOpsBI
                                        case 0x4249:    // BI
                                            // Inline images are measured with the CTM in force at
                                            // BI.
                                            PDFInlineImage lFormObjectInlineImage = m_oContentStream.GetInlineImage();
                                            UpdateResterOptions(lCurrentMatrix, lFormObjectInlineImage);
                                            lTokenCount = 0;
                                            break;
                                        #endregion
                                        #region PDFOpsXFormObj
                                        case 0x446F:    // Do
                                            #region XObject from resources
                                            // The XObject name is the last buffered operand before
                                            // Do.
                                            PDFName lXObjectName = new PDFName(lBlockDataArray[lTokenCount - 1].ToString(), true);
                                            //Find XObject in resource
                                            PDFObject lXObject = m_oDocObject.GetResource("XObject", lXObjectName.Value);

                                            //If Null don't do anything
                                            if (lXObject is PDFStream) {
                                                //Check XObject Subtype
                                                PDFStream lXObjectStream = lXObject as PDFStream;
                                                string lXObjectSubType = (lXObjectStream["Subtype"] as PDFName).Value;
                                                PDFImage lXObjectImage;
                                                switch (lXObjectSubType) {
                                                    // Image XObjects are measured with the current CTM.
                                                    case "Image":
                                                        lXObjectImage = new PDFImage(m_oDocObject, lXObjectStream);
                                                        UpdateResterOptions(lCurrentMatrix, lXObjectImage);
                                                        break;
                                                    case "Form":


                                                        // A form already on the chain being checked is
                                                        // skipped to stop reference loops.
                                                        if (m_oParentFormPtrs.Contains(lXObjectStream.PDFXRefPtr)) {
                                                            PDFUtil.Report.Debug("PDFContentCleanseOCRCheck.ParseCleanseData", "XObject reference loop found");
                                                            break;
                                                        }

                                                        // The CTM is saved before the child runs with
                                                        // lCurrentMatrix and restored after, so whatever the
                                                        // child does to that matrix does not carry over into
                                                        // this stream.
                                                        lGraphicsStack.Push(lCurrentMatrix.Clone());
                                                        lXObjectStream.TrimToLength(m_oDoc, false);

                                                        FormObject lFormObjectResource = new FormObject(m_oDocObject, lXObjectStream);
                                                        //------------------
                                                        PDFContentCleanseBase lPDFContentCleanse = GetFormCleanse(lFormObjectResource);
                                                        // A nested form that paints or shows text makes this
                                                        // whole check fail; a null child is simply skipped.
                                                        if (lPDFContentCleanse != null && !lPDFContentCleanse.RunProcessBegin(lCurrentMatrix, false)) {
                                                            return false;
                                                        }

                                                        if (lGraphicsStack.Count > 0) {       // Restore from stack
                                                        lCurrentMatrix = lGraphicsStack.Pop();
                                                        }
                                                        break;
                                                    default:
                                                        PDFUtil.Report.Msg("XObject//Found", "Found : " + lXObjectSubType);
                                                        break;
                                                }
                                            }
                                            else {
                                                PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                            }
                                            #endregion
                                            lTokenCount = 0;
                                            break;
                                        #endregion
                                        #region OP_NOTHING_MULTIPLE_PARAM
                                        // These operators cannot make the check fail; they only
                                        // discard their buffered operands.
                                        case 0x47:      // G
                                        case 0x4A:      // J
                                        case 0x4B:      // K
                                        case 0x4D:      // M
                                        case 0x57:      // W
                                        case 0x63:      // c
                                        case 0x64:      // d
                                        case 0x67:      // g
                                        case 0x68:      // h
                                        case 0x69:      // i
                                        case 0x6A:      // j
                                        case 0x6B:      // k
                                        case 0x6C:      // l
                                        case 0x6D:      // m
                                        case 0x6E:      // n
                                        case 0x76:      // v
                                        case 0x77:      // w
                                        case 0x79:      // y
                                        case 0x4254:    // BT
                                        case 0x4258:    // BX
                                        case 0x4353:    // CS
                                        case 0x4450:    // DP
                                        case 0x4554:    // ET
                                        case 0x4558:    // EX
                                        case 0x4D50:    // MP
                                        case 0x5247:    // RG
                                        case 0x5343:    // SC
                                        case 0x542A:    // T*
                                        case 0x5444:    // TD
                                        case 0x544C:    // TL
                                        case 0x5463:    // Tc
                                        case 0x5464:    // Td
                                        case 0x546D:    // Tm
                                        case 0x5472:    // Tr
                                        case 0x5473:    // Ts
                                        case 0x5477:    // Tw
                                        case 0x547A:    // Tz
                                        case 0x572A:    // W*
                                        case 0x6373:    // cs
                                        case 0x6430:    // d0
                                        case 0x6431:    // d1
                                        case 0x6773:    // gs
                                        case 0x7265:    // re
                                        case 0x7267:    // rg
                                        case 0x7269:    // ri
                                        case 0x7363:    // sc
                                        case 0x7368:    // sh
                                        case 0x424443:  // BDC
                                        case 0x424D43:  // BMC
                                        case 0x454D43:  // EMC
                                        case 0x53434E:  // SCN
                                        case 0x73636E:  // scn
                                            lTokenCount = 0;
                                            break;
                                        #endregion
                                        #region UnknownToken
                                        // Short tokens that match no operator, such as a number
                                        // like 12 or a short name, are kept as operands.
                                        default:
                                            lBlockDataArray[lTokenCount++] = lBlockDataItem;
                                            continue;
                                        #endregion
                                    }//end switch
                                }
                                catch (Exception lEx) {
                                    // An exception, e.g. from too few buffered operands before cm,
                                    // is logged and parsing goes on with the next token.
                                    PDFUtil.Report.Err(lEx);
                                }
                            }
                            else {
                                lBlockDataArray[lTokenCount++] = lBlockDataItem;
                                continue;
                            }
                            lTotalTokenCount++;
                        }
                    }
                }//End While
            }
            finally {
                // Runs on every exit, including the early false returns, so the stream is released
                // and this object leaves the form chain.
                m_oContentStream.DataStreamRelease();
                lBlockDataArray = null;
                m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);
                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }

            return true;
        }

        /// <summary>
        /// Folds one image into the shared options: AllInline, the widest displayed width with its
        /// DPI, and the preferred image type.
        /// </summary>
        private void UpdateResterOptions(BBMatrix pCTM, PDFImage pPDFImage) {
            //If the image is inline we don't do the area calcudation
            m_oOCRCheckOptions.AllInline = m_oOCRCheckOptions.AllInline && pPDFImage is PDFInlineImage;
            ImageTypeEnum lImageType;
            float lWidth = 0;
            // GetDPI works from the CTM and also returns the displayed width and the image's type.
            float lDPI = pPDFImage.GetDPI(pCTM, out lWidth, out lImageType);

            // Size and DPI are updated while all images are inline, or for XObject images; once an
            // XObject image has been seen, later inline images no longer change them.
            if (m_oOCRCheckOptions.AllInline || !(pPDFImage is PDFInlineImage)) {
                // MaxImageSize keeps the widest displayed width seen so far.
                if (m_oOCRCheckOptions.MaxImageSize < lWidth) {
                    // A wider image takes over the DPI only if its DPI is higher or the old width
                    // is below 20% of the new one. From -1, an image 600 wide at 300 DPI sets 300
                    // and 600. A second image 1000 wide at 150 DPI keeps 300, since 150 is lower
                    // and 600 is not below 200, but raises the width to 1000.
                    if (m_oOCRCheckOptions.MaxDPI < lDPI || m_oOCRCheckOptions.MaxImageSize < lWidth * 0.2f) {
                        m_oOCRCheckOptions.MaxDPI = (int)Math.Round(lDPI);
                        //Used as a threshold
                        //Larger then max or visual size is larger then 20%
                    }
                    m_oOCRCheckOptions.MaxImageSize = (int)Math.Round(lWidth);
                }
                else if (m_oOCRCheckOptions.MaxImageSize * 0.2f < lWidth * 0.2f) {
                    m_oOCRCheckOptions.MaxDPI = (int)Math.Round(lDPI);
                }
            }

            // Each incoming type may replace only the stored types listed under it: a JPEG after a
            // mono bitmap is stored, a later mono bitmap does not displace it, and a JPEG does not
            // displace a stored TIFF or PNG bitmap. Types with no case leave the stored type
            // unchanged.
            switch (lImageType) {
                case ImageTypeEnum.JPEG:
                    switch (m_oOCRCheckOptions.ImageType) {
                        case ImageTypeEnum.None:
                        case ImageTypeEnum.BitmapMono:
                        case ImageTypeEnum.Bitmap:
                            m_oOCRCheckOptions.ImageType = lImageType;
                            break;
                    }
                    break;
                case ImageTypeEnum.JPEG2000:
                    switch (m_oOCRCheckOptions.ImageType) {
                        case ImageTypeEnum.None:
                        case ImageTypeEnum.BitmapMono:
                            m_oOCRCheckOptions.ImageType = lImageType;
                            break;
                    }
                    break;
                case ImageTypeEnum.BitmapMono:
                    switch (m_oOCRCheckOptions.ImageType) {
                        case ImageTypeEnum.None:
                            m_oOCRCheckOptions.ImageType = lImageType;
                            break;
                    }
                    break;

                case ImageTypeEnum.Bitmap:
                case ImageTypeEnum.Bitmap_TIFF:
                    switch (m_oOCRCheckOptions.ImageType) {
                        case ImageTypeEnum.None:
                        case ImageTypeEnum.JPEG:
                        case ImageTypeEnum.JPEG2000:
                        case ImageTypeEnum.BitmapMono:
                        case ImageTypeEnum.Bitmap:
                            m_oOCRCheckOptions.ImageType = lImageType;
                            break;
                    }
                    break;

                case ImageTypeEnum.Bitmap_PNG:
                    // A PNG bitmap replaces whatever type is stored.
                    m_oOCRCheckOptions.ImageType = lImageType;
                    break;
            }
        }
    }
}
