/*
 * Turns one text-showing command from a content stream into an item that knows which glyphs it
 * draws and can rewrite itself to drop some of them. The public constructor copies the command's
 * operands from the operand stack and records the horizontal scaling and a CTM clone. It then
 * calls Parse, which asks the text data object for a text command with per-glyph bounds and
 * discards it when those bounds fall outside the include region. Redact later uses the glyph
 * bounds to choose which characters to remove. It re-emits the survivors as one array-form command
 * whose numeric offsets keep the kept glyphs in place.
 */
using System.Collections.Generic;
using System.Text;
using DradeZa.PDFTypes;
using System.Drawing.Drawing2D;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData.TextCommand;
using System.Drawing;
using DradeZa.Util;
namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    /// <summary>
    /// Entity class encapsulating parsings for text ocmmands'  data of text based graphics
    /// </summary>
    internal class ParseCommandItemText : ParseCommandItemShape
    {
        /// <summary>
        /// Source of glyph metrics; Parse hands it the text state and operands to build
        /// m_oTextCommand.
        /// </summary>
        protected PDFTextData m_oTextData;
        /// <summary>
        /// Clone of the CTM at the point the command appears; set to null when Parse yields no
        /// usable text command.
        /// </summary>
        protected Matrix m_oCTM;
        /// <summary>
        /// Multiplier applied to the offsets Redact emits; the protected constructor fills it from
        /// its font-scale argument instead of from a text state.
        /// </summary>
        protected float m_fHorizontalScaling;
        /// <summary>
        /// Stays null when the command is not one Parse handles or lies outside the include region,
        /// and Redact then leaves the item untouched.
        /// </summary>
        protected APDFTextCommand m_oTextCommand = null;

        public ParseCommandItemText(PDFTextData pTextData, int pCmd, int pIndexTop, int pCount, PDFBlock[] pData, PDFTextState pTextState, Matrix pCTM, Region pIncludeRegion)
            : base(pCmd, RectangleF.Empty)
        {
            m_oTextData = pTextData;
            m_iCmd = pCmd;
            if (pCount > 0 && pData != null)
            {
                m_oParams = new PDFBlock[pCount];
                for (int i = pCount; i > 0; i--)
                {
                    // Copies the pCount blocks that sit just below pIndexTop, oldest first: with
                    // pIndexTop 10 and pCount 3, operands 0, 1 and 2 come from blocks 7, 8 and 9.
                    m_oParams[pCount - i] = pData[pIndexTop - i].Clone();
                }
            }
            else
            {
                m_oParams = null;
            }
            m_fHorizontalScaling = pTextState.HorizontalScaling;
            m_oCTM = pCTM.Clone();
            // Parse runs last because it reads the m_oParams and m_oCTM values set above.
            Parse(pTextState, pIncludeRegion);
        }

        /// <summary>
        /// Builds an item around an already-parsed text command with a single ready-made operand
        /// string; it skips Parse, so no include-region check or bounds computation happens here.
        /// </summary>
        protected ParseCommandItemText(PDFTextData pTextData, APDFTextCommand pTextCommand, int pCmd, string pData, float pFontScale, Matrix pCtm)
            : base(pCmd, RectangleF.Empty)
        {
            m_oTextData = pTextData;
            m_oTextCommand = pTextCommand;
            m_iCmd = pCmd;
            m_oParams = new PDFBlock[1];
            m_oParams[0] = new PDFBlock(pData);
            m_fHorizontalScaling = pFontScale;
            m_oCTM = pCtm.Clone();
        }

        public APDFTextCommand TextCommand
        {
            get { return m_oTextCommand; }
        }
        /// <summary>
        /// Serializes a text command as an array operand: each nonzero per-char spacing becomes a
        /// number equal to -spacing times 1000 (spacing 0.012 gives -12), emitted after flushing
        /// the pending run of encoded chars. A run is written as hex once any char in it takes more
        /// than one byte, and the encoding resets to normal after each flush.
        /// </summary>
        protected string GeneratePDFArrayFromCommand(APDFTextCommand pTextCommand)
        {
            PDFArray oArray = new PDFArray();
            StringBuilder oBuilder = new StringBuilder();
            PDFStringEncodeEnum eEncodeEnum = PDFStringEncodeEnum.NORMAL;
            PDFString oTempString = null;
            foreach (PDFTextChar cTextChar in pTextCommand.Chars)
            {
                float fDelta = -cTextChar.Spacing * 1000f;
                if (fDelta != 0)
                {
                    if (oBuilder.Length != 0)
                    {
                        oTempString = new PDFString(oBuilder.ToString());
                        oTempString.EncodeEnum = eEncodeEnum;
                        oArray.Add(oTempString);
                        oBuilder.Length = 0;
                        eEncodeEnum = PDFStringEncodeEnum.NORMAL;
                    }
                    oArray.Add(new PDFNumber(fDelta));
                }
                int iLength = cTextChar.ByteLength;
                if (iLength > 1)
                {
                    eEncodeEnum = PDFStringEncodeEnum.HEX;
                }
                oBuilder.Append(cTextChar.GetEncodedString(iLength));
            }
            if (oBuilder.Length != 0)
            {
                oTempString = new PDFString(oBuilder.ToString());
                oTempString.EncodeEnum = eEncodeEnum;
                oArray.Add(oTempString);
            }
            return oArray.ToPDFString();
        }
        /// <summary>
        /// Decides which glyphs to remove and rewrites this item into array form. A glyph is
        /// removed when any redact item covers more than a third of its bounding box, or when a
        /// non-empty clip rectangle does not intersect it at all; if no glyph qualifies, the item
        /// is left as it was.
        /// </summary>
        internal override void Redact(List<ParseCommandItem> pCmdList, int pCmdIndex, List<RedactItem> pRedactList, RectangleF pClipRect)
        {
            if (m_oTextCommand == null)
            {
                return;
            }
            bool bNeedChange = false;
            // Holds only removed glyphs; a glyph with no key is kept.
            Dictionary<PDFTextChar, bool> oDict = new Dictionary<PDFTextChar, bool>();
            if (pRedactList != null)
            {
                foreach (RedactItem oRedactItem in pRedactList)
                {
                    foreach (PDFTextChar cTextChars in m_oTextCommand.Chars)
                    {
                        RectangleF rGlyph = GraphicUtil.FindBoundingBoxPoints(cTextChars.GetBounds());
                        if (oRedactItem.GetIntersectPercentage(rGlyph, 0.33f) > 0.33f)
                        {
                            oDict[cTextChars] = true;
                            bNeedChange = true;
                        }
                    }
                }
            }
            if (!pClipRect.IsEmpty)
            {
                foreach (PDFTextChar oTextChars in m_oTextCommand.Chars)
                {
                    RectangleF rGlyph = GraphicUtil.FindBoundingBoxPoints(oTextChars.GetBounds());
                    if (!pClipRect.IntersectsWith(rGlyph))
                    {
                        oDict[oTextChars] = true;
                        bNeedChange = true;
                    }
                }

            }
            if (!bNeedChange)
            {
                return;
            }
            switch (m_iCmd)
            {
                // Operands 0 and 1 are the word and char spacing this command also sets, and Parse
                // reads its string from operand 2; the sub-commands replay those settings plus
                // command 21546, so rewriting the item into array form loses none of them.
                case 34:
                    //Process double quote
                    string strWordSpace = m_oParams[0].ToString();
                    string strCharSpace = m_oParams[1].ToString();
                    m_oSubCmds = new List<ParseCommandItem>();
                    m_oSubCmds.Add(new ParseCommandItem(21623, new string[] { strWordSpace }));
                    m_oSubCmds.Add(new ParseCommandItem(21603, new string[] { strCharSpace }));
                    m_oSubCmds.Add(new ParseCommandItem(21546));
                    break;
                // Parse takes this command's string from operand 0, so only the extra step 21546
                // needs replaying.
                case 39:
                    m_oSubCmds = new List<ParseCommandItem>();
                    m_oSubCmds.Add(new ParseCommandItem(21546));
                    break;
                default:
                    break;
            }
            // From here on the item is written in array form, whatever its original command was.
            m_iCmd = (int)PDFOperators.cTJ;
            bool bString;

            PDFArray oArray = new PDFArray();
            // Running advance of consecutively removed glyphs, in text space before scaling.
            float fCharOffset = 0f;
            StringBuilder oBuilder = new StringBuilder();
            PDFStringEncodeEnum eEncodeEnum = PDFStringEncodeEnum.NORMAL;
            PDFString oTempString = null;
            foreach (PDFTextChar cTextChar in m_oTextCommand.Chars)
            {
                bString = false;
                if (!oDict.TryGetValue(cTextChar, out bString))
                {
                    bString = false;
                }
                if (bString)
                {
                    if (oBuilder.Length > 0)
                    {
                        oTempString = new PDFString(oBuilder.ToString());
                        oTempString.EncodeEnum = eEncodeEnum;
                        oArray.Add(oTempString);
                        oBuilder.Length = 0;
                        eEncodeEnum = PDFStringEncodeEnum.NORMAL;
                    }
                    // A removed glyph still contributes its spacing and its advance, DeltaX in
                    // horizontal mode and DeltaY in vertical mode, so the next kept glyph can be
                    // shifted to where it originally stood; vertical mode requires chars of type
                    // PDFTextCharVertical.
                    fCharOffset += cTextChar.Spacing; ;
                    switch (m_oTextCommand.WritingMode)
                    {
                        case WritingModeEnum.Horizontal:
                            fCharOffset += cTextChar.DeltaX;
                            break;
                        case WritingModeEnum.Vertical:
                            fCharOffset += ((PDFTextCharVertical)cTextChar).DeltaY;
                            break;
                        default:
                            break;
                    }
                    continue;
                }

                float fDelta = 0;
                // With no pending removal the offset is just this glyph's spacing; otherwise the
                // pending advance is folded in and truncated to an integer, e.g. pending 5,
                // spacing 0.5 and scaling 1 give -5500.
                if (PDFNumber.Compare(fCharOffset, 0) == 0)
                {
                    fDelta = -cTextChar.Spacing * m_fHorizontalScaling * 1000f;
                }
                else
                {
                    fDelta = (int)(-(fCharOffset + cTextChar.Spacing) * m_fHorizontalScaling * 1000f);
                }
                // Reset so the next run of removed glyphs starts counting from zero.
                fCharOffset = 0;
                if (fDelta != 0)
                {
                    if (oBuilder.Length != 0)
                    {
                        oTempString = new PDFString(oBuilder.ToString());
                        oTempString.EncodeEnum = eEncodeEnum;
                        oArray.Add(oTempString);
                        oBuilder.Length = 0;
                        eEncodeEnum = PDFStringEncodeEnum.NORMAL;
                    }
                    oArray.Add(new PDFNumber(fDelta));
                }
                int iLength = cTextChar.ByteLength;
                if (iLength > 1)
                {
                    eEncodeEnum = PDFStringEncodeEnum.HEX;
                }
                oBuilder.Append(cTextChar.GetEncodedString(iLength));
            }
            if (oBuilder.Length != 0)
            {
                oTempString = new PDFString(oBuilder.ToString());
                oTempString.EncodeEnum = eEncodeEnum;
                oArray.Add(oTempString);
            }
            else if (fCharOffset != 0) // Reserve char offset at the end of display area
            {
                oArray.Add(new PDFNumber((int)(-fCharOffset * m_fHorizontalScaling * 1000f)));
            }
            // Every glyph was removed and only a positioning number remains, so the following
            // commands are scanned. Another of the text commands Parse handles (34, 39, 21578,
            // 21610) ends the scan and the number is kept for that text's position. Any of 17748,
            // 21546, 21572, 21604 or 21613 first swaps this item for its sub-commands when there
            // are any, and otherwise marks it droppable.
            if (oArray.Length == 1 && oArray[0] is PDFNumber)
            {
                for (int i = pCmdIndex + 1; i < pCmdList.Count; i++)
                {
                    int iCmd = pCmdList[i].Command;
                    switch (iCmd)
                    {
                        case 34:
                        case 39:
                        case 21578:
                        case 21610:
                            i = pCmdList.Count;
                            break;
                        case 17748:
                        case 21546:
                        case 21572:
                        case 21604:
                        case 21613:
                            if (m_oSubCmds != null && m_oSubCmds.Count > 0)
                            {
                                // The replacement holds only the sub-commands, so the early return
                                // skips writing this item's own array below.
                                pCmdList[pCmdIndex] = new ParseCommandItemInsertCmds(m_oSubCmds);
                                return;
                            }
                            Droppable = true;
                            i = pCmdList.Count;
                            break;
                        default:
                            break;
                    }
                }
            }
            // Replaces all original operands with the single serialized array.
            string strTemp = oArray.ToPDFString();
            m_oParams = new PDFBlock[1];
            m_oParams[0] = new PDFBlock(strTemp);
        }

        /// <summary>
        /// Builds the per-glyph text command from the operand that carries the text: operand 2 for
        /// 34, operand 0 for 39 and 21610, and operand 0 wrapped as an array for 21578; any other
        /// command leaves m_oTextCommand null.
        /// </summary>
        protected virtual void Parse(PDFTextState pTextState, Region pIncludeRegion)
        {
            switch (m_iCmd)
            {
                case 34:
                    m_oTextCommand = m_oTextData.Parse(pTextState, PDFString.ParseData(m_oParams[2].ToString()), m_oCTM);
                    break;
                case 39:
                    m_oTextCommand = m_oTextData.Parse(pTextState, PDFString.ParseData(m_oParams[0].ToString()), m_oCTM);
                    break;
                case 21610:
                    m_oTextCommand = m_oTextData.Parse(pTextState, PDFString.ParseData(m_oParams[0].ToString()), m_oCTM);
                    break;
                case 21578:
                    m_oTextCommand = m_oTextData.Parse(pTextState, new PDFArray(m_oParams[0]), m_oCTM);
                    break;
                default:
                    break;
            }
            if (m_oTextCommand != null)
            {
                // Bounds of the whole command; an item whose bounds are not visible in the include
                // region is emptied so that Redact skips it.
                m_oBBox = m_oTextCommand.GetBounds(0f);
                if (pIncludeRegion != null && !pIncludeRegion.IsVisible(m_oBBox))
                {
                    // Do not add this text glyph into the content list for following modification
                    m_oTextCommand = null;
                    m_oCTM = null;
                    return;
                }
            }
            else { m_oCTM = null; }
        }
    }
}
