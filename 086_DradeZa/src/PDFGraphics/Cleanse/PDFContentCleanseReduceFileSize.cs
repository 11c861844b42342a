/*
 * Scans a page or form content stream, records its drawing commands and reports every resource it
 * uses so that file size can later be reduced. ParseCleanseData reads the stream one token at a
 * time. It gathers operands until a known command code arrives, turns each command into an item
 * through the base class, and passes graphics states, fonts, colour spaces, images and form
 * XObjects to the shared ReduceFileSizeData. While it scans, it keeps a matrix and a stack of
 * saved matrices so that images and forms are recorded with the transform in force where they are
 * drawn. Each form XObject is handed to a child instance that shares the same data object,
 * parent-form set and resource pointer manager. CleanseData runs after the scan: it finishes the
 * child forms, strips compression from tiny inline images and replaces solid-colour image draws
 * with a short inserted command sequence.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.Cleanse;

/// <summary>
/// Content cleanser for file-size reduction; RunProcess only performs the parse, and CleanseData
/// consumes the command item list that the parse filled.
/// </summary>
internal class PDFContentCleanseReduceFileSize : PDFContentCleanseBase
{
    /// <summary>
    /// Collects the resources found during the scan; the same instance is passed to every child
    /// form cleanser, so one object holds the data for the page and all nested forms.
    /// </summary>
    private ReduceFileSizeData m_oReduceFileSizeData;

    /// <summary>
    /// User unit of the owning page; RunProcess scales the starting matrix by it, and child forms
    /// receive it through RunProcessBeginForm.
    /// </summary>
    private float m_fUserUnit;

    /// <summary>
    /// The base receives an empty rectangle; pParentFormPtrs may be null here, and the code relies
    /// on the base to supply the set that ParseCleanseData adds to.
    /// </summary>
    internal PDFContentCleanseReduceFileSize(DocObject pDocObject, List<PDFStream> pPDFStreamList, ReduceFileSizeData pReduceFileSizeData, float pUserUnit, int pProgressID, HashSet<PDFXRefPtr> pParentFormPtrs = null)
        : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs)
    {
        m_fUserUnit = pUserUnit;
        m_oReduceFileSizeData = pReduceFileSizeData;
    }

    /// <summary>
    /// Builds the cleanser for a nested form XObject. It shares the reduce-file-size data, user
    /// unit, progress ID and parent-form set with this instance, so loop detection and resource
    /// collection span the whole nesting.
    /// </summary>
    protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
    {
        PDFContentCleanseReduceFileSize pDFContentCleanseReduceFileSize = new PDFContentCleanseReduceFileSize(formObject, formObject.StreamList, m_oReduceFileSizeData, m_fUserUnit, m_iProgressID, m_oParentFormPtrs);
        // Gives the child the same resource pointer manager, so resource references resolved in a
        // nested form go through the manager the parent uses.
        pDFContentCleanseReduceFileSize.SetResourcePtrManager(m_oResourcePtrManager);
        return pDFContentCleanseReduceFileSize;
    }

    /// <summary>
    /// Walks the content stream token by token and returns true if the stream contains at least one
    /// inline image or image XObject. It returns false when there is no data stream, when loading
    /// fails or when the user cancels. The default colour space parameters are not used here.
    /// </summary>
    protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
    {
        // Resources are initialised before the stream check, so this runs even when the method
        // returns false because the stream is absent.
        m_oReduceFileSizeData.InitializeResourses(m_oDocObject);
        if (!m_oContentStream.HasDataStream() || !m_oContentStream.DataStreamLoad(_cancellationToken))
        {
            return false;
        }
        bool result = false;
        int commandCount = 0;
        // Holds saved matrices. Case 113 pushes and case 81 pops, and a form XObject pushes before
        // its child is processed and pops afterwards, so the current matrix is restored after the
        // form.
        Stack<BBMatrix> matrixStack = new Stack<BBMatrix>(64);
        // Starts from the matrix that RunProcess set up, which is the identity scaled by the user
        // unit; with a user unit of 2 the starting scale is 2 on both axes.
        BBMatrix currentMatrix = m_oCurrentMatrix;
        int operandCount = 0;
        // Operand slots that fill up from index 0 as non-command tokens arrive; each handled
        // command reads its operands from the end (operandCount - 1 is the last operand).
        PDFBlockStream[] operands = PDFContentStream.BuildBlockDataArray();
        if (m_bCancelParseUser)
        {
            return false;
        }
        try
        {
            PDFUtil.Report.TimerStart("Cleanse.ParseData");
            // Marks this object as an ancestor for the duration of the scan so that any nested
            // form that points back to it is skipped; the finally block removes it again.
            m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);
            m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);
            while (true)
            {
                // Progress is reported on the first command and then on every hundredth; for
                // example, updates happen when commandCount is 0, 100, 200 and so on.
                if (commandCount % 100 == 0)
                {
                    m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, pUpdateLoad: true);
                }
                if (m_bParseComplete)
                {
                    break;
                }
                if (m_bCancelParseUser)
                {
                    return false;
                }
                PDFBlockStream token = GetToken();
                if (token == null || token.Count == 0)
                {
                    continue;
                }
                // A token with a count above three can't match any of the command codes below, so
                // it is stored as an operand without a lookup.
                if (token.Count > 3)
                {
                    operands[operandCount++] = token;
                    continue;
                }
                try
                {
                    // The token is packed into an integer, and that integer selects the case. Any
                    // value that matches no case falls to the default and is kept as an operand.
                    switch (token.ToIntBin4())
                    {
                        case 119:
                            AddCmdItem(119, operandCount, 1, operands);
                            break;
                        case 74:
                            AddCmdItem(74, operandCount, 1, operands);
                            break;
                        case 106:
                            AddCmdItem(106, operandCount, 1, operands);
                            break;
                        case 77:
                            AddCmdItem(77, operandCount, 1, operands);
                            break;
                        case 100:
                            AddCmdItem(100, operandCount, 2, operands);
                            break;
                        case 29289:
                            AddCmdItem(29289, operandCount, 1, operands);
                            break;
                        case 105:
                            AddCmdItem(105, operandCount, 1, operands);
                            break;
                        case 26483:
                            {
                                AddCmdItem(26483, operandCount, 1, operands);
                                // The last operand becomes the resource name. The name is looked
                                // up in the ExtGState resources and registered with the data
                                // object together with the DocObject that owns it.
                                PDFName resourcePtr = new PDFName(operands[operandCount - 1].ToString(), pEncoded: true);
                                PDFDictionary extGStateDict = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ExtGState", resourcePtr.Value)) as PDFDictionary;
                                DocObject resourceDocObject = m_oDocObject.GetResourceDocObject("ExtGState", resourcePtr.Value);
                                m_oReduceFileSizeData.AddGraphicsState(resourceDocObject, resourcePtr.Value, extGStateDict);
                                break;
                            }
                        case 113:
                            // The push depth is counted here so that case 81 can refuse to pop
                            // below zero.
                            m_iStackCount++;
                            AddCmdItem(113);
                            matrixStack.Push(currentMatrix.Clone());
                            break;
                        case 81:
                            // An unmatched pop is logged and emits no command item. The matrix
                            // stack is checked on its own, so an empty stack leaves the current
                            // matrix unchanged.
                            if (m_iStackCount > 0)
                            {
                                m_iStackCount--;
                                AddCmdItem(81);
                            }
                            else
                            {
                                PDFUtil.Report.Msg("ParseCleanseGraphicsStack", "Missmatch push pop");
                            }
                            if (matrixStack.Count > 0)
                            {
                                currentMatrix = matrixStack.Pop();
                            }
                            break;
                        case 25453:
                            {
                                // Takes six operands. The first pushed becomes the first matrix
                                // element and the last becomes fF, and the result is prepended to
                                // the current matrix, so later image and form positions include
                                // it.
                                AddCmdItem(25453, operandCount, 6, operands);
                                float fF = operands[operandCount - 1].ToFloat();
                                float fE = operands[operandCount - 2].ToFloat();
                                float fD = operands[operandCount - 3].ToFloat();
                                float fC = operands[operandCount - 4].ToFloat();
                                float fB = operands[operandCount - 5].ToFloat();
                                BBMatrix pBBMatrix = new BBMatrix(operands[operandCount - 6].ToFloat(), fB, fC, fD, fE, fF);
                                currentMatrix.MultiplyPrepend(pBBMatrix);
                                break;
                            }
                        case 109:
                            // Cases 109 to 29285 record their operands through AddSubCmdItem,
                            // which keeps them pending until one of the commands that sets
                            // pCheckSubList claims them.
                            AddSubCmdItem(109, operandCount, 2, operands);
                            break;
                        case 108:
                            AddSubCmdItem(108, operandCount, 2, operands);
                            break;
                        case 99:
                            AddSubCmdItem(99, operandCount, 6, operands);
                            break;
                        case 118:
                            AddSubCmdItem(118, operandCount, 4, operands);
                            break;
                        case 121:
                            AddSubCmdItem(121, operandCount, 4, operands);
                            break;
                        case 104:
                            AddSubCmdItem(104);
                            break;
                        case 29285:
                            AddSubCmdItem(29285, operandCount, 4, operands);
                            break;
                        case 83:
                            // Painting operators take the pending path segments (m, l, re...) along, as the written AddCmdItem(int, bool pCheckSubList) does.
                            AddCmdItem(83, pCheckSubList: true);
                            break;
                        case 115:
                            AddCmdItem(115, pCheckSubList: true);
                            break;
                        // Codes 70 and 102 are recorded under the same code, 102.
                        case 70:
                        case 102:
                            AddCmdItem(102, pCheckSubList: true);
                            break;
                        case 26154:
                            AddCmdItem(26154, pCheckSubList: true);
                            break;
                        case 66:
                            AddCmdItem(66, pCheckSubList: true);
                            break;
                        case 16938:
                            AddCmdItem(16938, pCheckSubList: true);
                            break;
                        case 98:
                            AddCmdItem(98, pCheckSubList: true);
                            break;
                        case 25130:
                            AddCmdItem(25130, pCheckSubList: true);
                            break;
                        case 110:
                            AddCmdItem(110, pCheckSubList: true);
                            break;
                        case 87:
                            AddCmdItem(87, pCheckSubList: true);
                            break;
                        case 22314:
                            AddCmdItem(22314, pCheckSubList: true);
                            break;
                        case 16980:
                            AddCmdItem(16980);
                            break;
                        case 17748:
                            AddCmdItem(17748);
                            break;
                        case 21603:
                            AddCmdItem(21603, operandCount, 1, operands);
                            break;
                        case 21623:
                            AddCmdItem(21623, operandCount, 1, operands);
                            break;
                        case 21626:
                            AddCmdItem(21626, operandCount, 1, operands);
                            break;
                        case 21580:
                            AddCmdItem(21580, operandCount, 1, operands);
                            break;
                        case 21618:
                            AddCmdItem(21618, operandCount, 1, operands);
                            break;
                        case 21619:
                            AddCmdItem(21619, operandCount, 1, operands);
                            break;
                        case 21572:
                            AddCmdItem(21572, operandCount, 2, operands);
                            break;
                        case 21604:
                            AddCmdItem(21604, operandCount, 2, operands);
                            break;
                        case 21546:
                            AddCmdItem(21546);
                            break;
                        case 21613:
                            AddCmdItem(21613, operandCount, 6, operands);
                            break;
                        case 34:
                            AddCmdItem(34, operandCount, 3, operands);
                            break;
                        case 39:
                            AddCmdItem(39, operandCount, 1, operands);
                            break;
                        case 21610:
                            AddCmdItem(21610, operandCount, 1, operands);
                            break;
                        case 21578:
                            // Recorded only when at least one operand is pending and the count is
                            // within the array; otherwise the command is dropped, and its operands
                            // are cleared.
                            if (operandCount >= 1 && operandCount <= operands.Length)
                            {
                                AddCmdItem(21578, operandCount, 1, operands);
                            }
                            break;
                        case 25648:
                            AddCmdItem(25648, operandCount, 2, operands);
                            break;
                        case 25649:
                            AddCmdItem(25649, operandCount, 6, operands);
                            break;
                        case 21606:
                            {
                                AddCmdItem(21606, operandCount, 2, operands);
                                // This command has two operands, and the resource name is the
                                // first of them (operandCount - 2), unlike the other resource
                                // commands, which use the last operand.
                                PDFName resourcePtr = new PDFName(operands[operandCount - 2].ToString(), pEncoded: true);
                                PDFDictionary fontDict = m_oDoc.GetXRefItem(m_oDocObject.GetResource("Font", resourcePtr.Value)) as PDFDictionary;
                                DocObject resourceDocObject = m_oDocObject.GetResourceDocObject("Font", resourcePtr.Value);
                                m_oReduceFileSizeData.AddFont(resourceDocObject, resourcePtr.Value, fontDict);
                                break;
                            }
                        case 17235:
                            {
                                AddCmdItem(17235, operandCount, 1, operands);
                                PDFName resourcePtr = new PDFName(operands[operandCount - 1].ToString(), pEncoded: true);
                                // Colour space entries are passed on as a plain PDFObject, not
                                // cast to a dictionary, because any object type is accepted for
                                // them.
                                PDFObject xRefItem = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ColorSpace", resourcePtr.Value));
                                DocObject resourceDocObject = m_oDocObject.GetResourceDocObject("ColorSpace", resourcePtr.Value);
                                m_oReduceFileSizeData.AddColorspace(resourceDocObject, resourcePtr.Value, xRefItem);
                                break;
                            }
                        case 25459:
                            {
                                AddCmdItem(25459, operandCount, 1, operands);
                                PDFName resourcePtr = new PDFName(operands[operandCount - 1].ToString(), pEncoded: true);
                                PDFObject xRefItem = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ColorSpace", resourcePtr.Value));
                                DocObject resourceDocObject = m_oDocObject.GetResourceDocObject("ColorSpace", resourcePtr.Value);
                                m_oReduceFileSizeData.AddColorspace(resourceDocObject, resourcePtr.Value, xRefItem);
                                break;
                            }
                        case 21315:
                        case 5456718:
                            // The operand count is passed as both the count and the required
                            // number, so every pending operand goes to the item whatever their
                            // number.
                            AddCmdItem(token.ToIntBin4(), operandCount, operandCount, operands);
                            break;
                        case 29539:
                        case 7562094:
                            AddCmdItem(token.ToIntBin4(), operandCount, operandCount, operands);
                            break;
                        case 71:
                            AddCmdItem(71, operandCount, 1, operands);
                            break;
                        case 103:
                            AddCmdItem(103, operandCount, 1, operands);
                            break;
                        case 21063:
                            AddCmdItem(21063, operandCount, 3, operands);
                            break;
                        case 29287:
                            AddCmdItem(29287, operandCount, 3, operands);
                            break;
                        case 75:
                            AddCmdItem(75, operandCount, 4, operands);
                            break;
                        case 107:
                            AddCmdItem(107, operandCount, 4, operands);
                            break;
                        case 29544:
                            AddCmdItem(29544, operandCount, 1, operands);
                            break;
                        case 16969:
                            {
                                // Setting result here makes the method report true as soon as the
                                // stream contains an inline image, whether or not it is later
                                // changed.
                                result = true;
                                PDFInlineImage pDFInlineImage = m_oContentStream.GetInlineImage();
                                PDFObject colorSpace = pDFInlineImage.ColorSpace;
                                // Only a colour space given by name is registered as a resource;
                                // an inline colour space given in another form is left on the
                                // image.
                                if (colorSpace is PDFName name)
                                {
                                    PDFObject xRefItem = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ColorSpace", name.Value));
                                    DocObject resourceDocObject = m_oDocObject.GetResourceDocObject("ColorSpace", name.Value);
                                    m_oReduceFileSizeData.AddColorspace(resourceDocObject, name.Value, xRefItem);
                                }
                                // The item captures the current matrix and hit tester, so the
                                // inline image's position is fixed when it is read.
                                ParseCommandItemInLine pICmdItem = new ParseCommandItemInLine(pDFInlineImage, currentMatrix, m_oHitTester);
                                m_oParseCmdItemList.Add(pICmdItem);
                                break;
                            }
                        case 17519:
                            {
                                AddCmdItem(17519, operandCount, 1, operands);
                                PDFName resourcePtr = new PDFName(operands[operandCount - 1].ToString(), pEncoded: true);
                                // The XObject is taken from the resources directly. Both image and
                                // form XObjects must be streams with a Subtype name; a non-stream
                                // is only logged.
                                PDFObject pXObject = m_oDocObject.GetResource("XObject", resourcePtr.Value);
                                DocObject resourceDocObject = m_oDocObject.GetResourceDocObject("XObject", resourcePtr.Value);
                                if (!(pXObject is PDFStream pDFStream))
                                {
                                    PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                }
                                else
                                {
                                    string subtype = (pDFStream["Subtype"] as PDFName).Value;
                                    switch (subtype)
                                    {
                                        default:
                                            PDFUtil.Report.Msg("XObject//Found", "Found : " + subtype);
                                            break;
                                        case "Image":
                                            // Images are registered with the matrix in force where
                                            // they are drawn, which lets the data object relate
                                            // the image to its placement on the page.
                                            m_oReduceFileSizeData.AddImage(resourceDocObject, resourcePtr.Value, pDFStream, currentMatrix);
                                            result = true;
                                            break;
                                        case "Form":
                                            // If the form is already on the current ancestor
                                            // chain, it is skipped; for example, a form that draws
                                            // itself is logged once and not processed again.
                                            if (m_oParentFormPtrs.Contains(pDFStream.PDFXRefPtr))
                                            {
                                                PDFUtil.Report.Debug("PDFContentCleanseReduceFileSize.ParseCleanseData", "XObject reference loop found");
                                            }
                                            else
                                            {
                                                matrixStack.Push(currentMatrix.Clone());
                                                // The stream is trimmed and registered before the
                                                // child cleanser runs, so the data object holds the
                                                // form before any of its content is scanned.
                                                pDFStream.TrimToLength(m_oDoc, false);
                                                m_oReduceFileSizeData.AddFormObject(resourceDocObject, resourcePtr.Value, pDFStream);
                                                FormObject formObject = new FormObject(m_oDocObject, pDFStream);
                                                PDFContentCleanseBase formCleanse = GetFormCleanse(formObject);
                                                if (formCleanse != null)
                                                {
                                                    // A child that starts successfully is kept and
                                                    // finished in CleanseData; one that fails to start
                                                    // is ended at once with the same arguments
                                                    // CleanseData uses.
                                                    if (formCleanse.RunProcessBeginForm(formObject, currentMatrix, m_fUserUnit))
                                                    {
                                                        m_oPDFContentCleanseSubForms.Add(formCleanse);
                                                    }
                                                    else
                                                    {
                                                        formCleanse.RunProcessEnd(false, true);
                                                    }
                                                }
                                                if (matrixStack.Count > 0)
                                                {
                                                    currentMatrix = matrixStack.Pop();
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                            }
                        case 19792:
                            AddCmdItem(19792, operandCount, 1, operands);
                            break;
                        case 17488:
                            AddCmdItem(17488, operandCount, 2, operands);
                            break;
                        case 4345155:
                            AddCmdItem(4345155, operandCount, 1, operands);
                            break;
                        case 4342851:
                            AddCmdItem(4342851, operandCount, 2, operands);
                            break;
                        case 4541763:
                            AddCmdItem(4541763);
                            break;
                        case 16984:
                            AddCmdItem(16984);
                            break;
                        case 17752:
                            AddCmdItem(17752);
                            break;
                        default:
                            // Any other token is kept as an operand; the continue skips both the
                            // operand reset and the command counter, so only handled commands
                            // count toward progress.
                            operands[operandCount++] = token;
                            continue;
                    }
                    // Operands belong to exactly one command, so the slots are reused from index 0
                    // for the next command.
                    operandCount = 0;
                }
                catch (Exception exc)
                {
                    // If one command fails, the error is logged and the scan moves on to the next
                    // token, so a single malformed command does not abort the whole stream. The
                    // operand count is reset on this path as well.
                    PDFUtil.Report.Err(exc);
                    operandCount = 0;
                }
                commandCount++;
            }
            return result;
        }
        finally
        {
            // Runs on every exit path, cancellation included: it reports final progress, releases
            // the loaded stream data and removes this object from the ancestor set so sibling
            // forms can use it again.
            m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, pUpdateLoad: true);
            m_oContentStream.DataStreamRelease();
            operands = null;
            m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);
            PDFUtil.Report.TimerEnd("Cleanse.ParseData");
        }
    }

    /// <summary>
    /// Second pass over the collected items, returning true if anything was changed. Child forms
    /// are finished first, then each item is checked in order.
    /// </summary>
    protected internal override bool CleanseData()
    {
        PDFUtil.Report.TimerStart("Cleanse.CleanseData");
        bool result = false;
        foreach (PDFContentCleanseBase pDFContentCleanseSubForm in m_oPDFContentCleanseSubForms)
        {
            // The non-short-circuit |= makes every child form run even after one has already
            // returned true.
            result |= pDFContentCleanseSubForm.RunProcessEnd(false, true);
        }
        // The count is read once. Items are only replaced in place and never inserted or removed,
        // so indexes stay valid.
        int count = m_oParseCmdItemList.Count;
        for (int i = 0; i < count; i++)
        {
            if (m_bCancelParseUser)
            {
                return false;
            }
            ParseCommandItem parseCommandItem = m_oParseCmdItemList[i];
            // Droppable items are skipped and left as they are.
            if (parseCommandItem.Droppable)
            {
                continue;
            }
            switch (parseCommandItem.Command)
            {
                case 16969:
                    {
                        ParseCommandItemInLine parseCommandItemInLine = parseCommandItem as ParseCommandItemInLine;
                        parseCommandItemInLine.PDFInlineImage.Parse();
                        // Images with fewer than 400 pixels have their compression removed; for
                        // example, 19 by 21 (399 pixels) qualifies, while 20 by 20 (400) does not.
                        if (parseCommandItemInLine.PDFInlineImage.Width * parseCommandItemInLine.PDFInlineImage.Height < 20 * 20)
                        {
                            parseCommandItemInLine.RemoveCompression();
                            result = true;
                        }
                        break;
                    }
                case 17519:
                    try
                    {
                        // The first parameter is the XObject name, which is resolved to its
                        // reference so that the image data recorded during parsing can be found.
                        PDFName pDFName = new PDFName(parseCommandItem.GetParameter(0).Value, pEncoded: true);
                        PDFXRefPtr resourcePtr = m_oDocObject.GetResourcePtr("XObject", pDFName.Value);
                        ResourceItemImage resourceItemImage = m_oReduceFileSizeData.GetResourceItemImage(resourcePtr);
                        // The null-conditional check means an unknown image, or one that is not a
                        // single colour, is left unchanged.
                        if (resourceItemImage?.IsSolidColor(out var pColor) == true)
                        {
                            List<ParseCommandItem> list = new List<ParseCommandItem>();
                            // If the next item is already case 81, the replacement does not add
                            // its own 113 and 81 pair. Codes 113 and 81 are the ones the parser
                            // treats as matrix save and restore.
                            bool flag = m_oParseCmdItemList.Count > i + 1 && m_oParseCmdItemList[i + 1].Command == 81;
                            if (!flag)
                            {
                                list.Add(new ParseCommandItem(113));
                            }
                            // The colour bytes are scaled to the range 0 to 1; for example, R =
                            // 255 gives 1.0 and R = 128 gives about 0.502.
                            list.Add(new ParseCommandItem(29287, new PDFNumberFloat(pColor.R / 255f), new PDFNumberFloat(pColor.G / 255f), new PDFNumberFloat(pColor.B / 255f)));
                            // Four integer operands 0, 0, 1, 1 are given in the coordinate space
                            // in force where the image was drawn, and command 102 follows them.
                            list.Add(new ParseCommandItem(29285, new PDFNumberInt(0), new PDFNumberInt(0), new PDFNumberInt(1), new PDFNumberInt(1)));
                            list.Add(new ParseCommandItem(102));
                            if (!flag)
                            {
                                list.Add(new ParseCommandItem(81));
                            }
                            // The draw item is replaced in the same slot by one item that holds
                            // the whole sequence, so the list length does not change.
                            m_oParseCmdItemList[i] = new ParseCommandItemInsertCmds(list);
                            DocObject resourceDocObject = m_oDocObject.GetResourceDocObject("XObject", pDFName.Value);
                            // Lowers the recorded usage of this image for this owner and name,
                            // since this reference no longer draws it.
                            resourceItemImage.ReduceUsage(resourceDocObject, pDFName.Value);
                            result = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one image is logged, and the loop goes on to the next item.
                        PDFUtil.Report.Err(ex);
                    }
                    break;
            }
        }
        PDFUtil.Report.TimerEnd("Cleanse.CleanseData");
        return result;
    }

    /// <summary>
    /// Resets the per-run state, builds the starting matrix from the user unit and runs only the
    /// parse pass; it returns the parse result, or false if an exception was logged.
    /// </summary>
    public override bool RunProcess(bool pDoUnload = true)
    {
        try
        {
            PDFUtil.Report.TimerStart("Cleanse.FullProcess");
            ResetCancel();
            m_bParseComplete = false;
            m_iStackCount = 0;
            m_bRequiresPageReload = false;
            m_oCurrentMatrix = BBMatrix.Identity;
            // Scaling the identity by the user unit makes every matrix recorded afterwards include
            // the page's user unit.
            m_oCurrentMatrix.Scale(m_fUserUnit, m_fUserUnit);
            return ParseCleanseData(null, null);
        }
        catch (Exception ex)
        {
            PDFUtil.Report.Err(ex);
        }
        finally
        {
            // The stream is released here as well as inside ParseCleanseData, because an exception
            // can be thrown before that method's own finally block is reached.
            m_oContentStream.DataStreamRelease();
            m_oProgressUpdate.ProgressReset();
            // A page is unloaded and told to reload only when a reload was flagged, the owner is a
            // Page and the caller allows unloading.
            if (m_bRequiresPageReload && m_oDocObject is Page && pDoUnload)
            {
                (m_oDocObject as Page).UnloadPage(true);
                (m_oDocObject as Page).OnReloadRequired();
            }
            // Both command item lists are cleared after every run, whether or not it succeeded.
            m_oParseCmdItemList = null;
            m_oParseCmdItemSubList = null;
            PDFUtil.Report.TimerEnd("Cleanse.FullProcess");
        }
        return false;
    }
}
