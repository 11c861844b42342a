/*
 * Walks a page's or form's PDF content stream and records which resources it uses, so a later
 * file-size pass knows what to keep and what to compress. Every graphics state, font, color space,
 * image and form named by an operator is passed to a shared ReduceFileSizeData object, together
 * with the current transform for images. The walk keeps a running matrix that follows the q, Q and
 * cm operators. Each form drawn with Do is walked by a child of this class that shares the same
 * data object, user unit and set of parent form references. RunProcess sets up the state and runs
 * the walk, and CleanseData then finishes the kept child walks and removes compression from small
 * inline images.
 */
#region includes
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
#endregion


namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// This is the PDF content cleanse for removing content streams. 
    /// This will barely parse data. It is mainly used as a parameterized walker to step through the document.
    /// This will mark images that need compression.
    /// This will mark fonts for compression.
    /// This will mark forms for compression.
    /// </summary>
    internal class PDFContentCleanseReduceFileSize : PDFContentCleanseBase
    {
        /// <summary>
        /// This is the reduce file size data to add objects to sweep
        /// </summary>
        private ReduceFileSizeData m_oReduceFileSizeData;

        /// <summary>
        /// User unit can only be set during construtor
        /// </summary>
        private float m_fUserUnit;

        #region Constructors

        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        /// <param name="pDocObject">Document object</param>
        /// <param name="pPDFStreamList">List of streams</param>
        /// <param name="pReduceFileSizeData">Information we need to cleanse rest of the docment objects</param>
        /// <param name="pUserUnit">User unit is the form scaling factor</param>
        /// <param name="pProgressID">This is the progress id, or think of them as the phase number</param>
        /// <param name="pParentFormPtrs">This is a list of references to loop arround if one is found... for xforms.</param>
        internal PDFContentCleanseReduceFileSize(DocObject pDocObject,
                                                 List<PDFStream> pPDFStreamList,
                                                 ReduceFileSizeData pReduceFileSizeData,
                                                 float pUserUnit,
                                                 int pProgressID,
                                                 HashSet<PDFXRefPtr> pParentFormPtrs = null)
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs)
        {
            // The user unit is kept so RunProcess can scale the starting matrix by it and so each
            // child form walk gets the same value. The data object is shared rather than copied,
            // so resources found in nested forms are added to the same collection as those found
            // on the page.
            m_fUserUnit = pUserUnit;
            m_oReduceFileSizeData = pReduceFileSizeData;
        }

        #endregion


        #region Helpers

        /// <summary>
        /// This will create a cleanse object that cleanses the contents of the form.
        /// </summary>
        /// <param name="formObject">The form object</param>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            // The child walk gets this walk's data object, user unit, progress id and parent form
            // set, so nested forms add to the same results and a form already being walked higher
            // up can be spotted and skipped.
            PDFContentCleanseReduceFileSize returnValue = new PDFContentCleanseReduceFileSize(formObject,
                                                                                              formObject.StreamList,
                                                                                              m_oReduceFileSizeData,
                                                                                              m_fUserUnit,
                                                                                              m_iProgressID,
                                                                                              m_oParentFormPtrs);
            
            //Makes sure it has image and font references 
            returnValue.SetResourcePtrManager(m_oResourcePtrManager);
            
            // The caller is given the child unstarted; it is begun with RunProcessBeginForm.
            return returnValue;
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Walks the content stream and records the graphics states, fonts, color spaces, images and forms it uses.
        /// </summary>
        /// <returns>True if the stream contains an inline image</returns>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            // Resources are set up for this object before parsing starts, so the Add calls below
            // can record entries against it.
            m_oReduceFileSizeData.InitializeResourses(m_oDocObject);

            // Returns false with nothing recorded when there is no content stream or it fails to
            // load; false here means only that no inline image was found.
            if (!m_oContentStream.HasDataStream() || !m_oContentStream.DataStreamLoad(this._cancellationToken))
            {
                return false;
            }

            //True if found an inline image
            bool bNeedToCleanseImages = false;

            //Counter used to throttle progress updates
            int iCountCounter = 0;

            //
            // Initalize graphics state matrix stack
            //
            Stack<BBMatrix> oMatrixPdfGSRecordStack = new Stack<BBMatrix>(64);
            // The running matrix starts from the current matrix, which RunProcess sets to a scale
            // by the user unit; cm changes it and q, Q and Do save and restore it through the
            // stack above.
            BBMatrix oRunningMatrix = m_oCurrentMatrix;

            //
            // Initalize buffer
            //
            int iStackCount = 0;
            // Operand tokens pile up in this buffer until an operator arrives, and the operator
            // reads its operands backwards from iStackCount.
            PDFBlockStream[] aCmdbuf = PDFContentStream.BuildBlockDataArray();
            // This cancel check comes before the try block, so an early exit here skips the
            // cleanup in finally; the stream is released by RunProcess in that case.
            if (m_bCancelParseUser)
            {
                return false;
            }

            try
            {
                // The try starts here so that the timer, the progress state, the loaded stream and
                // the parent form entry added below are always released or removed in finally.
                PDFUtil.Report.TimerStart("Cleanse.ParseData");
                // Added to stop sub form references looping
                m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);
                // Progress is measured in stream bytes, from the stream length here and the stream
                // position in each update.
                m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);

                while (true)
                {
                    // The counter only goes up after an operator is handled, so progress is
                    // reported about once per 100 operators. Operand tokens read while the counter
                    // sits on a multiple of 100 each report again.
                    if (iCountCounter % 100 == 0)
                    {
                        m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
                    }

                    // The parse-complete flag is checked at the top of each pass, and only this
                    // flag, a cancel or a thrown exception ever leaves the loop.
                    if (m_bParseComplete)
                    {
                        break;
                    }

                    if (m_bCancelParseUser)
                    {
                        return false;
                    }

                    PDFBlockStream pdfBlockStream = GetToken();
                    // Null or empty tokens carry no operator or operand and are skipped without
                    // touching the buffer.
                    if (pdfBlockStream == null) continue;

                    int pdfBlockStreamCount = pdfBlockStream.Count;
                    if (pdfBlockStreamCount == 0) continue;
                    // No operator handled here is longer than three bytes, so any longer token is
                    // stored as an operand without being tested as an operator.
                    if (pdfBlockStreamCount > 3)
                    {
                        aCmdbuf[iStackCount++] = pdfBlockStream;
                        continue;
                    }

                    try
                    {
                        // The case labels are each operator's ASCII bytes read as one big-endian
                        // number. For example, ri gives 114*256+105 = 29289, and single-letter
                        // operators are just their character code, such as w = 119.
                        int iCmdCode = pdfBlockStream.ToIntBin4();
                        switch (iCmdCode)
                        {
                            case 119: // w
                                AddCmdItem(119, iStackCount, 1, aCmdbuf);
                                break;
                            case 74: // J
                                AddCmdItem(74, iStackCount, 1, aCmdbuf);
                                break;
                            case 106: // j
                                AddCmdItem(106, iStackCount, 1, aCmdbuf);
                                break;
                            case 77: // M
                                AddCmdItem(77, iStackCount, 1, aCmdbuf);
                                break;
                            case 100: // d
                                AddCmdItem(100, iStackCount, 2, aCmdbuf);
                                break;
                            case 29289: // ri
                                AddCmdItem(29289, iStackCount, 1, aCmdbuf);
                                break;
                            case 105: // i
                                AddCmdItem(105, iStackCount, 1, aCmdbuf);
                                break;
                            case 26483: // gs
                                AddCmdItem(26483, iStackCount, 1, aCmdbuf);
                                // The graphics state name is the last operand before gs. It is
                                // looked up in this object's ExtGState resources, and the
                                // dictionary, its owning object and the name are recorded. If the
                                // entry is not a dictionary, null is passed on.
                                PDFName oName = new PDFName(aCmdbuf[iStackCount - 1].ToString(), true);
                                PDFDictionary pPDFGSRecord = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ExtGState", oName.Value)) as PDFDictionary;
                                DocObject oPDFGSRecordDoc = m_oDocObject.GetResourceDocObject("ExtGState", oName.Value);
                                m_oReduceFileSizeData.AddGraphicsState(oPDFGSRecordDoc, oName.Value, pPDFGSRecord);
                                break;

                            //Special graphics state
                            case 113: // q
                                // m_iStackCount counts how deep the q/Q nesting is, separately
                                // from the operand count iStackCount. A clone of the matrix is
                                // pushed so that later cm operators cannot change the saved copy.
                                m_iStackCount++;
                                AddCmdItem(113);
                                oMatrixPdfGSRecordStack.Push(oRunningMatrix.Clone());
                                break;
                            case 81: // Q
                                // An unmatched Q is logged and not recorded as a command. The
                                // matrix is still restored whenever a saved one exists, so the two
                                // counts can differ in a badly formed stream.
                                if (m_iStackCount > 0)
                                {
                                    m_iStackCount--;
                                    AddCmdItem(81);
                                }
                                else
                                {
                                    PDFUtil.Report.Msg("ParseCleanseGraphicsStack", "Missmatch push pop");
                                }

                                if (oMatrixPdfGSRecordStack.Count > 0)
                                {
                                    oRunningMatrix = oMatrixPdfGSRecordStack.Pop();
                                }
                                break;
                            case 25453: // cm
                                // The six operands a b c d e f are the last six in the buffer, so
                                // value1 is six back and value6 is the last. For example, 2 0 0 2
                                // 10 20 cm scales by 2 and moves by (10, 20). The new matrix is
                                // prepended, so images drawn afterwards are placed with the
                                // combined transform.
                                AddCmdItem(25453, iStackCount, 6, aCmdbuf);
                                float value6 = aCmdbuf[iStackCount - 1].ToFloat();
                                float value5 = aCmdbuf[iStackCount - 2].ToFloat();
                                float value4 = aCmdbuf[iStackCount - 3].ToFloat();
                                float value3 = aCmdbuf[iStackCount - 4].ToFloat();
                                float value2 = aCmdbuf[iStackCount - 5].ToFloat();
                                float value1 = aCmdbuf[iStackCount - 6].ToFloat();
                                BBMatrix matrix = new BBMatrix(value1, value2, value3, value4, value5, value6);
                                oRunningMatrix.MultiplyPrepend(matrix);
                                break;

                            //Path Construction
                            case 109: // m
                                // Path construction operators are recorded as sub-items, each with
                                // its fixed operand count; h takes no operands.
                                AddSubCmdItem(109, iStackCount, 2, aCmdbuf);
                                break;
                            case 108: // l
                                AddSubCmdItem(108, iStackCount, 2, aCmdbuf);
                                break;
                            case 99: // c
                                AddSubCmdItem(99, iStackCount, 6, aCmdbuf);
                                break;
                            case 118: // v
                                AddSubCmdItem(118, iStackCount, 4, aCmdbuf);
                                break;
                            case 121: // y
                                AddSubCmdItem(121, iStackCount, 4, aCmdbuf);
                                break;
                            case 104: // h
                                AddSubCmdItem(104);
                                break;
                            case 29285: // re
                                AddSubCmdItem(29285, iStackCount, 4, aCmdbuf);
                                break;

                            //Path Painting
                            case 83: // S
                                // Path painting and clipping operators take no operands. The true
                                // flag marks them differently from the operators above that carry
                                // operands.
                                AddCmdItem(83, true);
                                break;
                            case 115: // s
                                AddCmdItem(115, true);
                                break;
                            case 70: // F
                            case 102: // f
                                // F and f are both recorded under f's code, so later steps only
                                // need to handle one of them.
                                AddCmdItem(102, true);
                                break;
                            case 26154: // f*
                                AddCmdItem(26154, true);
                                break;
                            case 66: // B
                                AddCmdItem(66, true);
                                break;
                            case 16938: // B*
                                AddCmdItem(16938, true);
                                break;
                            case 98: // b
                                AddCmdItem(98, true);
                                break;
                            case 25130: // b*
                                AddCmdItem(25130, true);
                                break;
                            case 110: // n
                                AddCmdItem(110, true);
                                break;
                            case 87: // W
                                AddCmdItem(87, true);
                                break;
                            case 22314: // W*
                                AddCmdItem(22314, true);
                                break;

                            //Color Path Painting
                            case 29539: // sc
                            case 7562094: // scn
                                // sc and scn take a variable number of operands, so the whole
                                // buffer, all iStackCount entries, is passed as their operands.
                                // The same applies to SC and SCN below.
                                AddCmdItem(iCmdCode, iStackCount, iStackCount, aCmdbuf);
                                break;

                            case 21315: // SC
                            case 5456718: // SCN
                                AddCmdItem(iCmdCode, iStackCount, iStackCount, aCmdbuf);
                                break;

                            case 71: // G
                                AddCmdItem(71, iStackCount, 1, aCmdbuf);
                                break;
                            case 103: // g
                                AddCmdItem(103, iStackCount, 1, aCmdbuf);
                                break;
                            case 21063: // RG
                                AddCmdItem(21063, iStackCount, 3, aCmdbuf);
                                break;
                            case 29287: // rg
                                AddCmdItem(29287, iStackCount, 3, aCmdbuf);
                                break;
                            case 75: // K
                                AddCmdItem(75, iStackCount, 4, aCmdbuf);
                                break;
                            case 107: // k
                                AddCmdItem(107, iStackCount, 4, aCmdbuf);
                                break;

                            //Shading
                            case 29544: // sh
                                AddCmdItem(29544, iStackCount, 1, aCmdbuf);
                                break;

                            //Text Object
                            case 16980: // BT
                                AddCmdItem(16980);
                                break;
                            case 17748: // ET
                                AddCmdItem(17748);
                                break;

                            //Text state:
                            case 21603: // Tc
                                AddCmdItem(21603, iStackCount, 1, aCmdbuf);
                                break;
                            case 21623: // Tw
                                AddCmdItem(21623, iStackCount, 1, aCmdbuf);
                                break;
                            case 21626: // Tz
                                AddCmdItem(21626, iStackCount, 1, aCmdbuf);
                                break;
                            case 21580: // TL
                                AddCmdItem(21580, iStackCount, 1, aCmdbuf);
                                break;
                            case 21618: // Tr
                                AddCmdItem(21618, iStackCount, 1, aCmdbuf);
                                break;
                            case 21619: // Ts
                                AddCmdItem(21619, iStackCount, 1, aCmdbuf);
                                break;

                            //Text Positioning
                            case 21572: // TD
                                AddCmdItem(21572, iStackCount, 2, aCmdbuf);
                                break;
                            case 21604: // Td
                                AddCmdItem(21604, iStackCount, 2, aCmdbuf);
                                break;
                            case 21546: // T*
                                AddCmdItem(21546);
                                break;
                            case 21613: // Tm
                                AddCmdItem(21613, iStackCount, 6, aCmdbuf);
                        		break;

                            //Text Showing
                            case 34: // "
                                AddCmdItem(34, iStackCount, 3, aCmdbuf);
                                break;
                            case 39: // '
                                AddCmdItem(39, iStackCount, 1, aCmdbuf);
                                break;
                            case 21610: // Tj
                                AddCmdItem(21610, iStackCount, 1, aCmdbuf);
                                break;
                            case 21578: // TJ
                                // TJ is only recorded when at least one operand is in the buffer
                                // and the count fits inside it. Otherwise nothing is recorded, and
                                // the buffer is still cleared below.
                                if (iStackCount >= 1 && iStackCount <= aCmdbuf.Length)
                                {
                                    AddCmdItem(21578, iStackCount, 1, aCmdbuf);
                                }
                                break;

                            //Type 3 Fonts
                            case 25648: // d0
                                AddCmdItem(25648, iStackCount, 2, aCmdbuf);
                                break;
                            case 25649: // d1
                                AddCmdItem(25649, iStackCount, 6, aCmdbuf);
                                break;

                            case 21606: // Tf
                                AddCmdItem(21606, iStackCount, 2, aCmdbuf);
                            	// Tf takes a font name and a size, so the name is second from the
                            	// end. For example, in /F1 12 Tf it sits at iStackCount - 2. The
                            	// font dictionary and its owner are recorded so the font can be
                            	// marked for compression.
                            	PDFName oFonts = new PDFName(aCmdbuf[iStackCount - 2].ToString(), true);
                                PDFDictionary pPDFFontRecord = m_oDoc.GetXRefItem(m_oDocObject.GetResource("Font", oFonts.Value)) as PDFDictionary;
                                DocObject oPDFGSRecordDocFonts = m_oDocObject.GetResourceDocObject("Font", oFonts.Value);
                                m_oReduceFileSizeData.AddFont(oPDFGSRecordDocFonts, oFonts.Value, pPDFFontRecord);
                                break;

                            //Colorspace because colorspace can have its own compression
                            case 17235: // CS
                                // CS and cs record the named color space resource, because a color
                                // space can carry its own compressed data. A color space that does
                                // not resolve is still passed on as whatever GetXRefItem returns.
                                AddCmdItem(17235, iStackCount, 1, aCmdbuf);
                                PDFName oCS = new PDFName(aCmdbuf[iStackCount - 1].ToString(), true);
                                PDFObject pPDFColorSpaceRecord = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ColorSpace", oCS.Value));
                                DocObject oPDFGSRecordDocCS = m_oDocObject.GetResourceDocObject("ColorSpace", oCS.Value);
                                m_oReduceFileSizeData.AddColorspace(oPDFGSRecordDocCS, oCS.Value, pPDFColorSpaceRecord);
                                break;
                            case 25459: // cs
                                AddCmdItem(25459, iStackCount, 1, aCmdbuf);
                                PDFName oCSColor = new PDFName(aCmdbuf[iStackCount - 1].ToString(), true);
                                PDFObject pPDFColorSpaceRecordColor = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ColorSpace", oCSColor.Value));
                                DocObject oPDFGSRecordDocCSColor = m_oDocObject.GetResourceDocObject("ColorSpace", oCSColor.Value);
                                m_oReduceFileSizeData.AddColorspace(oPDFGSRecordDocCSColor, oCSColor.Value, pPDFColorSpaceRecordColor);
                                break;

                            //XForm Cmds:
                            case 17519: // Do
                                // The XObject is looked up by the last operand. Only streams are
                                // handled. An Image is recorded with the current running matrix,
                                // and a Form is walked by a child. Any other subtype, or anything
                                // that is not a stream, is only logged.
                                AddCmdItem(17519, iStackCount, 1, aCmdbuf);
                                
                                PDFName collectedPdfName = new PDFName(aCmdbuf[iStackCount - 1].ToString(), true);
                                PDFObject pdfObject = m_oDocObject.GetResource("XObject", collectedPdfName.Value);
                                DocObject pdfObjectFormContainer = m_oDocObject.GetResourceDocObject("XObject", collectedPdfName.Value);
                                if (pdfObject is PDFStream)
                                {
                                    PDFStream pdfStream = pdfObject as PDFStream;
                                    // If the stream has no Subtype name, the cast gives null, this
                                    // line throws, and the catch below logs the error and clears
                                    // the buffer.
                                    string sSubtype = (pdfStream["Subtype"] as PDFName).Value;
                                    switch (sSubtype)
                                    {
                                        case "Image":
                                            m_oReduceFileSizeData.AddImage(pdfObjectFormContainer, collectedPdfName.Value, pdfStream, oRunningMatrix);
                                            break;

                                        //Parse the xform got the appropriate value
                                        case "Form":
                                            // A form already being walked higher up the chain, or
                                            // this object itself, is skipped to stop endless
                                            // recursion.
                                            if (m_oParentFormPtrs.Contains(pdfStream.PDFXRefPtr))
                                            {
                                                PDFUtil.Report.Debug("PDFContentCleanseReduceFileSize.ParseCleanseData", "XObject reference loop found");
                                                break;
                                            }

                                            //
                                            // Save to stack
                                            //
                                            oMatrixPdfGSRecordStack.Push(oRunningMatrix.Clone());

                                            //
                                            // Process form
                                            //
                                            pdfStream.TrimToLength(m_oDoc, false); //Optimize to save some space

                                            //Also add this form just incase later stream says to draw it.
                                            m_oReduceFileSizeData.AddFormObject(pdfObjectFormContainer, collectedPdfName.Value, pdfStream);

                                            // The form is wrapped with this object as its owner
                                            // and handed to a child walk that shares this walk's
                                            // data object. The child is begun with the running
                                            // matrix at this point, so images inside the form are
                                            // placed correctly.
                                            FormObject oForm = new FormObject(m_oDocObject, pdfStream);
                                            PDFContentCleanseBase pdfContentCleanseFormObject = GetFormCleanse(oForm);

                                            if (pdfContentCleanseFormObject != null)
                                            {
                                                // A child that begins successfully is kept, and its
                                                // RunProcessEnd is called later in CleanseData. One
                                                // that fails to begin is finished right away.
                                                if (pdfContentCleanseFormObject.RunProcessBeginForm(oForm, oRunningMatrix, m_fUserUnit))
                                                {
                                                    m_oPDFContentCleanseSubForms.Add(pdfContentCleanseFormObject);
                                                }
                                                else
                                                {
                                                    pdfContentCleanseFormObject.RunProcessEnd(false, true);
                                                }
                                            }

                                            //Restore
                                            if (oMatrixPdfGSRecordStack.Count > 0)
                                            {
                                                // The matrix saved before the form is restored, so
                                                // the form's own transforms do not leak into the
                                                // rest of this stream.
                                                oRunningMatrix = oMatrixPdfGSRecordStack.Pop();
                                            }
                                            break;

                                        default:
                                            PDFUtil.Report.Msg("XObject//Found", "Found : " + sSubtype);
                                            break;
                                    }
                                }
                                else
                                {
                                    PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                }
                                break;

                            //Embedded Image Cmds:
                            case 16969: // BI
                                // An inline image makes the method return true. GetInlineImage
                                // reads the image from the stream, so the walk continues after it.
                                bNeedToCleanseImages = true;
                                
                                PDFInlineImage tempInlineImage = m_oContentStream.GetInlineImage();
                                
                                //Add colorspace for cleansing on final phase drop 
                                PDFObject pdfObjectInlineImageCS = tempInlineImage.ColorSpace;
                                // Only a color space given as a name is looked up in the resources
                                // and recorded. An inline array color space has no resource entry
                                // to record.
                                if (pdfObjectInlineImageCS is PDFName)
                                {
                                    collectedPdfName = pdfObjectInlineImageCS as PDFName;
                                    PDFObject pdfColorSpaceRecord = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ColorSpace", collectedPdfName.Value));
                                    DocObject pdfColorSpaceDoc = m_oDocObject.GetResourceDocObject("ColorSpace", collectedPdfName.Value);
                                    m_oReduceFileSizeData.AddColorspace(pdfColorSpaceDoc, collectedPdfName.Value, pdfColorSpaceRecord);
                                }
                                
                                // The inline image is stored with its current matrix, so
                                // CleanseData can later check its size and remove its compression.
                                ParseCommandItemInLine pdfParseCommandItemInLine = new ParseCommandItemInLine(tempInlineImage, oRunningMatrix, m_oHitTester);
                                m_oParseCmdItemList.Add(pdfParseCommandItemInLine);
                                break;

                            //Marked Content Cmds:
                            case 19792: // MP
                                AddCmdItem(19792, iStackCount, 1, aCmdbuf);
                                break;
                            case 17488: // DP
                                AddCmdItem(17488, iStackCount, 2, aCmdbuf);
                                break;
                            case 4345155: // BMC
                                AddCmdItem(4345155, iStackCount, 1, aCmdbuf);
                                break;
                            case 4342851: // BDC
                                AddCmdItem(4342851, iStackCount, 2, aCmdbuf);
                                break;
                            case 4541763: // EMC
                                AddCmdItem(4541763);
                                break;

                            // Compatibility Cmds:
                            case 16984: // BX
                                AddCmdItem(16984);
                                break;
                            case 17752: // EX
                                AddCmdItem(17752);
                                break;

                            // Tokens of three bytes or fewer that match no operator, such as short
                            // numbers like 12 or names like /F1, are operands. They go into the
                            // buffer and skip the clear and the counter step.
                            default:
                                // Unknown token, treat as argument
                                aCmdbuf[iStackCount++] = pdfBlockStream;
                                continue;
                        }
                        // The buffer is cleared after every recognised operator, so each operator
                        // sees only the operands written since the previous one. If an operator
                        // throws, the catch below clears it as well.
                        iStackCount = 0;
                    }
                    catch (Exception ex)
                    {
                        // Any exception while handling one operator is logged, and the buffer is
                        // cleared, so the walk goes on with the next token instead of stopping.
                        PDFUtil.Report.Err(ex);
                        iStackCount = 0;
                    }

                    // Only tokens that reach an operator case, or throw, get here. Operand tokens
                    // leave through the continue statements above.
                    iCountCounter++;
                }

            }
            finally
            {                
                // The cleanup runs on every way out of the loop: a normal end, a cancel return or
                // a thrown exception. It reports the final position, releases the stream and takes
                // off this object's parent mark, so sibling forms that use the same parent set are
                // not wrongly skipped.
                m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
                m_oContentStream.DataStreamRelease();
                aCmdbuf = null;
                m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);
                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }

            // Returns true only when at least one BI operator was met.
            return bNeedToCleanseImages;
        }

        /// <summary>
        /// Call into sub documents objects to sweep and update. 
        /// </summary>
        /// <returns>True if compressable</returns>
        protected internal override bool CleanseData()
        {
            //Sweep Sub Docs into this document
            PDFUtil.Report.TimerStart("Cleanse.CleanseData");

            // The result is true if any kept child form walk reports true, or if any inline image
            // below has its compression removed.
            bool returnValue = false;
            foreach (PDFContentCleanseBase oSubDoc in m_oPDFContentCleanseSubForms)
            {
                // Child walks are ended here, after the whole parent stream has been read, so all
                // of them have recorded into the shared data first.
                returnValue |= oSubDoc.RunProcessEnd(false, true);
            }

            //Remove compression from inline images that are too small
            int iCount = m_oParseCmdItemList.Count;
            for (int i = 0; i < iCount; i++)
            {
                // A cancel stops the inline image pass and returns false, even if child walks
                // already returned true.
                if (m_bCancelParseUser)
                {
                    return false;
                }

                ParseCommandItem oCmdItem = m_oParseCmdItemList[i];
                // Only inline image items that are not marked droppable are checked. Parse is
                // called first so that Width and Height are read from the image before they are
                // used.
                if (!oCmdItem.Droppable && oCmdItem.Command == 16969)
                {
                    ParseCommandItemInLine oCmdItemInline = oCmdItem as ParseCommandItemInLine;
                    oCmdItemInline.PDFInlineImage.Parse();

                    // The limit compares pixel area with 400. A 20x20 image has an area of exactly
                    // 400 and keeps its compression, while a 19x21 image has an area of 399 and
                    // loses it.
                    if (oCmdItemInline.PDFInlineImage.Width*oCmdItemInline.PDFInlineImage.Height < 400) //20x20
                    {
                        oCmdItemInline.RemoveCompression();
                        returnValue = true;
                    }
                }
            }

            PDFUtil.Report.TimerEnd("Cleanse.CleanseData");
            return returnValue;
        }

        /// <summary>
        /// Runs the process needed to reduce file size for this document.
        /// </summary>
        /// <param name="pDoUnload">True if the document need to be unloaded after running the reduce size, that is the default behavior.</param>
        /// <returns> True if the action resulted in a compress</returns>
        public override bool RunProcess(bool pDoUnload = true)
        {
            try
            {
                PDFUtil.Report.TimerStart("Cleanse.FullProcess");

                // The flags and the q/Q depth are reset so the same object can be run again from a
                // clean state.
                ResetCancel();
                //Set up graphics state
                m_bParseComplete = false;
                m_iStackCount = 0;
                m_bRequiresPageReload = false;

                //Graphics state
                m_oCurrentMatrix = BBMatrix.Identity;
                // The walk starts from the identity matrix scaled by the user unit. For example, a
                // user unit of 2 makes every later cm and image placement twice as large.
                m_oCurrentMatrix.Scale(m_fUserUnit, m_fUserUnit);

                // No default stroke or fill color space is passed. The result is
                // ParseCleanseData's true when an inline image was found.
                return ParseCleanseData(null, null);
            }
            catch (Exception ex)
            {
                // An exception is logged and the method falls through to return false. The finally
                // block still runs first.
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                // The stream is released here too, which also covers the early returns in
                // ParseCleanseData that happen before its own finally.
                m_oContentStream.DataStreamRelease();
                m_oProgressUpdate.ProgressReset();

                // A page is unloaded and told it needs reloading only when a reload was flagged,
                // the object is a Page, and the caller allowed unloading through pDoUnload.
                if ((m_bRequiresPageReload && (m_oDocObject is Page) && pDoUnload))
                {
                    (m_oDocObject as Page).UnloadPage(true);
                    (m_oDocObject as Page).OnReloadRequired();
                }
                
                // The command item lists are dropped once the run ends, so any use of them has to
                // happen during the run.
                m_oParseCmdItemList = null;   
                m_oParseCmdItemSubList = null;
                
                PDFUtil.Report.TimerEnd("Cleanse.FullProcess");
            }

            // Reached only after an exception, since a normal run returns from inside the try
            // block.
            return false;
        }

        #endregion
    }
}
