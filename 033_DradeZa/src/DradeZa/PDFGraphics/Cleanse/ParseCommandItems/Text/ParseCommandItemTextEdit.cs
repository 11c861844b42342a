/*
 * Wraps one text-showing content command whose text can be edited, turning the edits back into
 * content-stream commands and drawing a preview of them. The edit command and this item point at
 * each other through SetParseItem. AddFollowingItem chains extra text items after this one and
 * passes the newline and text-matrix items along toward the last of them. GenerateCommands
 * rewrites the operator and parameters, adds state-setting sub-commands and fills the restore
 * list. WriteData then writes the restore list after the text. WriteData and Draw both handle this
 * item first, then its newline, then each following item in list order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.PDFFont;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GraphicsState;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    internal class ParseCommandItemTextEdit : ParseCommandItemText
    {
        /// <summary>
        /// Supplies the DocObject used for font embedding in GenerateCommands; exposed through
        /// Cleanser.
        /// </summary>
        private PDFContentCleanseBase m_oCleanser;
        /// <summary>
        /// Newline item owned by this item, written and applied after its text only when its New
        /// flag is set; AddFollowingItem hands it on to the new item.
        /// </summary>
        private ParseCommandItemTextNewline m_oNewline;
        /// <summary>
        /// Text-matrix item, handed on to following items the same way as the newline.
        /// </summary>
        private ParseCommandItemTextMatrix m_oTextMatrix;
        /// <summary>
        /// Set and read by callers through IsHandled; nothing in this class reads it.
        /// </summary>
        private bool m_bHandled;
        /// <summary>
        /// Extra text items chained after this one, null until AddFollowingItem first runs; list
        /// order is the order they are written and drawn.
        /// </summary>
        private List<ParseCommandItemTextEdit> m_oFollowingItems;
        /// <summary>
        /// Commands written after this item's text to put edited text state back to its original
        /// values; null until GenerateCommands finds an edit.
        /// </summary>
        private List<ParseCommandItem> m_oRestoreCmds;
        /// <summary>
        /// Passes null as the base's last argument and forwards the fill color and outline settings
        /// to the edit command instead.
        /// </summary>
        public ParseCommandItemTextEdit(PDFContentCleanseBase pCleanser, PDFTextData pTextData, int pCmd, int pIndexTop, int pCount, PDFBlock[] pData, PDFTextState pTextState, Matrix pCTM, PDFContentCleanseEditText.ColorSpaceEdit pColor, float pOutlineWidth, PDFContentCleanseEditText.ColorSpaceEdit pOutlineColor)
        : base(pTextData, pCmd, pIndexTop, pCount, pData, pTextState, pCTM, null)
        {
            m_oCleanser = pCleanser;
            m_oNewline = null;
            m_oTextMatrix = null;
            m_bHandled = false;
            m_oFollowingItems = null;
            // Without a text command there is nothing to link; the cast expects the command to be
            // a PDFTextCommandEdit.
            if (m_oTextCommand != null)
            {
                (m_oTextCommand as PDFTextCommandEdit).SetParseItem(this, pColor, pOutlineWidth, pOutlineColor);
            }
        }

        /// <summary>
        /// Called only from AddFollowingItem, which supplies already generated array data; the
        /// command is linked without color or outline values.
        /// </summary>
        private ParseCommandItemTextEdit(PDFContentCleanseBase pCleanser, PDFTextData pTextData, APDFTextCommand pTextCommand, int pCmd, string pData, float pHorizontalScaling, Matrix pCTM)
        : base(pTextData, pTextCommand, pCmd, pData, pHorizontalScaling, pCTM)
        {
            m_oCleanser = pCleanser;
            m_oNewline = null;
            m_oTextMatrix = null;
            m_oFollowingItems = null;
            if (m_oTextCommand != null)
            {
                (m_oTextCommand as PDFTextCommandEdit).SetParseItem(this);
            }
        }

        internal ParseCommandItemTextNewline NewlineItem
        {
            get
            {
                return m_oNewline;
            }
        }

        internal ParseCommandItemTextMatrix TextMatrixItem
        {
            get
            {
                return m_oTextMatrix;
            }
        }

        internal bool IsHandled
        {
            get
            {
                return m_bHandled;
            }
            set
            {
                m_bHandled = value;
            }
        }

        internal PDFContentCleanseBase Cleanser
        {
            get
            {
                return m_oCleanser;
            }
        }

        internal void SetNewlineItem(ParseCommandItemTextNewline pNewline)
        {
            m_oNewline = pNewline;
        }

        internal void SetTextMatrixItem(ParseCommandItemTextMatrix pTextMatrix)
        {
            m_oTextMatrix = pTextMatrix;
        }

        /// <summary>
        /// Changes the scaling that AddFollowingItem passes to items created afterwards; items
        /// already created keep theirs.
        /// </summary>
        internal void SetHorizontalScaling(float pHorizontalScaling)
        {
            m_fHorizontalScaling = pHorizontalScaling;
        }

        /// <summary>
        /// Order is the base output, then restore commands, then the newline if it is new, then
        /// each following item recursively, so restores land before the line move and the following
        /// text.
        /// </summary>
        internal override void WriteData(Stream pOutStream)
        {
            base.WriteData(pOutStream);
            if (m_oRestoreCmds != null)
            {
                foreach (ParseCommandItem item in m_oRestoreCmds)
                {
                    item.WriteData(pOutStream);
                }
            }
            if (m_oNewline != null && m_oNewline.New)
            {
                m_oNewline.WriteData(pOutStream);
            }
            if (m_oFollowingItems != null)
            {
                foreach (ParseCommandItemText child in m_oFollowingItems)
                {
                    child.WriteData(pOutStream);
                }
            }
        }

        /// <summary>
        /// Rewrites this item into one array-style command, adds state-setting sub-commands for
        /// every edited property and collects matching restore commands, recursing into following
        /// items. pFontMap caches embedded fonts across calls, so each non-PDF font is embedded
        /// once per map.
        /// </summary>
        internal void GenerateCommands(Dictionary<AFontItem, PDFFontItem> pFontMap)
        {
            // Items without a text command keep their original operator and parameters.
            if (m_oTextCommand == null)
            {
                return;
            }
            // Opcodes 34 and 39 are split into sub-commands placed before the text: 34 becomes
            // 21623 from its first parameter, 21603 from its second, then 21546; 39 becomes 21546
            // alone.
            switch (m_iCmd)
            {
            case 34:
                {
                    string wordSpace = m_oParams[0].ToString();
                    string charSpace = m_oParams[1].ToString();
                    m_oSubCmds = new List<ParseCommandItem>();
                    m_oSubCmds.Add(new ParseCommandItem(21623, new string[]
                    {
                        wordSpace
                    }));
                    m_oSubCmds.Add(new ParseCommandItem(21603, new string[]
                    {
                        charSpace
                    }));
                    m_oSubCmds.Add(new ParseCommandItem(21546));
                    break;
                }
            case 39:
                m_oSubCmds = new List<ParseCommandItem>();
                m_oSubCmds.Add(new ParseCommandItem(21546));
                break;
            }
            // Whatever the original opcode, the text is now emitted as opcode 21578 with a single
            // parameter, the array string generated from the possibly edited command.
            m_iCmd = 21578;
            string data = GeneratePDFArrayFromCommand(m_oTextCommand);
            m_oParams = new PDFBlock[1];
            m_oParams[0] = new PDFBlock(data);
            // Change flags of the first following item. When that item also changes a property, no
            // restore is emitted here for it, since the following item emits its own setting.
            bool nextFontChanged = false;
            bool nextHoriScaleChanged = false;
            bool nextCharSpaceChanged = false;
            bool nextWordSpaceChanged = false;
            bool nextRiseChanged = false;
            bool nextTextColorChanged = false;
            bool nextRenderModeChanged = false;
            bool nextOutlineWidthChanged = false;
            bool nextOutlineColorChanged = false;
            if (m_oFollowingItems != null && m_oFollowingItems.Count > 0)
            {
                PDFTextCommandEdit nextCommand = m_oFollowingItems[0].TextCommand as PDFTextCommandEdit;
                nextFontChanged = (nextCommand.FontChanged || nextCommand.FontSizeChanged);
                nextHoriScaleChanged = nextCommand.HoriScaleChanged;
                nextCharSpaceChanged = nextCommand.CharSpaceChanged;
                nextWordSpaceChanged = nextCommand.WordSpaceChanged;
                nextRiseChanged = nextCommand.RiseChanged;
                nextTextColorChanged = nextCommand.TextColorChanged;
                nextRenderModeChanged = nextCommand.RenderModeChanged;
                nextOutlineWidthChanged = nextCommand.OutlineWidthChanged;
                nextOutlineColorChanged = nextCommand.OutlineColorChanged;
                // Following items are generated here as well, so one call on the head item covers
                // the whole chain.
                foreach (ParseCommandItemTextEdit following in m_oFollowingItems)
                {
                    following.GenerateCommands(pFontMap);
                }
            }
            PDFTextCommandEdit command = m_oTextCommand as PDFTextCommandEdit;
            // Unedited commands keep only the split sub-commands, if any, and get no restore list.
            if (command.IsEdited)
            {
                // Sub-commands from the 34/39 split stay ahead of the edited-state commands added
                // below.
                if (m_oSubCmds == null)
                {
                    m_oSubCmds = new List<ParseCommandItem>();
                }
                if (m_oRestoreCmds == null)
                {
                    m_oRestoreCmds = new List<ParseCommandItem>();
                }
                // Font and size go out together in one 21606 command with resource name and size,
                // so a change to either re-emits both.
                if (command.FontChanged || command.FontSizeChanged)
                {
                    AFontItem fontItem = command.FontItem;
                    PDFFontItem pdfFontItem = null;
                    // A font already in the PDF is used as is; any other font is looked up in
                    // pFontMap and embedded through the document's font catalog only on a miss,
                    // then cached.
                    if (fontItem is PDFFontItem)
                    {
                        pdfFontItem = (fontItem as PDFFontItem);
                    }
                    else if (!pFontMap.TryGetValue(fontItem, out pdfFontItem))
                    {
                        DocObject docObject = m_oCleanser.DocObject;
                        FontEmbedStatusEnu embedStatus;
                        pdfFontItem = new PDFFontItem(docObject.Document.FontCatalog.EmbedFont(docObject.Document, docObject, fontItem, null, out embedStatus));
                        pFontMap[fontItem] = pdfFontItem;
                    }
                    m_oSubCmds.Add(new ParseCommandItem(21606, new PDFObject[]
                    {
                        new PDFName(pdfFontItem.ResourceName, false),
                        new PDFNumber(command.FontSize)
                    }));
                    // The original font for the restore is resolved the same way, so restoring can
                    // also trigger an embed.
                    if (!nextFontChanged)
                    {
                        AFontItem originalFontItem = command.OriginalFontItem;
                        pdfFontItem = null;
                        if (originalFontItem is PDFFontItem)
                        {
                            pdfFontItem = (originalFontItem as PDFFontItem);
                        }
                        else if (!pFontMap.TryGetValue(originalFontItem, out pdfFontItem))
                        {
                            DocObject docObject2 = m_oCleanser.DocObject;
                            FontEmbedStatusEnu embedStatus2;
                            pdfFontItem = new PDFFontItem(docObject2.Document.FontCatalog.EmbedFont(docObject2.Document, docObject2, originalFontItem, null, out embedStatus2));
                            pFontMap[originalFontItem] = pdfFontItem;
                        }
                        m_oRestoreCmds.Add(new ParseCommandItem(21606, new PDFObject[]
                        {
                            new PDFName(pdfFontItem.ResourceName, false),
                            new PDFNumber(command.OriginalFontSize)
                        }));
                    }
                }
                // Horizontal scale is held as a fraction and written as a percentage: 0.8 becomes
                // 80.
                if (command.HoriScaleChanged)
                {
                    m_oSubCmds.Add(new ParseCommandItem(21626, new PDFObject[]
                    {
                        new PDFNumber(command.HoriScale * 100f)
                    }));
                    if (!nextHoriScaleChanged)
                    {
                        m_oRestoreCmds.Add(new ParseCommandItem(21626, new PDFObject[]
                        {
                            new PDFNumber(command.OriginalHoriScale * 100f)
                        }));
                    }
                }
                // Character spacing, word spacing and rise follow the same pattern: set the new
                // value, then restore the original unless the next item changes it too.
                if (command.CharSpaceChanged)
                {
                    m_oSubCmds.Add(new ParseCommandItem(21603, new PDFObject[]
                    {
                        new PDFNumber(command.CharSpace)
                    }));
                    if (!nextCharSpaceChanged)
                    {
                        m_oRestoreCmds.Add(new ParseCommandItem(21603, new PDFObject[]
                        {
                            new PDFNumber(command.OriginalCharSpace)
                        }));
                    }
                }
                if (command.WordSpaceChanged)
                {
                    m_oSubCmds.Add(new ParseCommandItem(21623, new PDFObject[]
                    {
                        new PDFNumber(command.WordSpace)
                    }));
                    if (!nextWordSpaceChanged)
                    {
                        m_oRestoreCmds.Add(new ParseCommandItem(21623, new PDFObject[]
                        {
                            new PDFNumber(command.OriginalWordSpace)
                        }));
                    }
                }
                if (command.RiseChanged)
                {
                    m_oSubCmds.Add(new ParseCommandItem(21619, new PDFObject[]
                    {
                        new PDFNumber(command.Rise)
                    }));
                    if (!nextRiseChanged)
                    {
                        m_oRestoreCmds.Add(new ParseCommandItem(21619, new PDFObject[]
                        {
                            new PDFNumber(command.OriginalRise)
                        }));
                    }
                }
                // A color may need two commands, color space then value, so whole lists from
                // CreateColorCommands are appended; false selects the fill variants.
                if (command.TextColorChanged)
                {
                    m_oSubCmds.AddRange(CreateColorCommands(command.TextColorSpace, false));
                    if (!nextTextColorChanged)
                    {
                        m_oRestoreCmds.AddRange(CreateColorCommands(command.OriginalTextColorSpace, false));
                    }
                }
                // Render mode, outline width (opcode 119) and outline color follow the same
                // set-and-restore pattern; outline color uses the stroke variants.
                if (command.RenderModeChanged)
                {
                    m_oSubCmds.Add(new ParseCommandItem(21618, new PDFObject[]
                    {
                        new PDFNumber(command.RenderMode)
                    }));
                    if (!nextRenderModeChanged)
                    {
                        m_oRestoreCmds.Add(new ParseCommandItem(21618, new PDFObject[]
                        {
                            new PDFNumber(command.OriginalRenderMode)
                        }));
                    }
                }
                if (command.OutlineWidthChanged)
                {
                    m_oSubCmds.Add(new ParseCommandItem(119, new PDFObject[]
                    {
                        new PDFNumber(command.OutlineWidth)
                    }));
                    if (!nextOutlineWidthChanged)
                    {
                        m_oRestoreCmds.Add(new ParseCommandItem(119, new PDFObject[]
                        {
                            new PDFNumber(command.OriginalOutlineWidth)
                        }));
                    }
                }
                if (command.OutlineColorChanged)
                {
                    m_oSubCmds.AddRange(CreateColorCommands(command.OutlineColorSpace, true));
                    if (!nextOutlineColorChanged)
                    {
                        m_oRestoreCmds.AddRange(CreateColorCommands(command.OriginalOutlineColorSpace, true));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the commands that select a color: DeviceGray, DeviceRGB and DeviceCMYK set the
        /// components with one opcode, Pattern selects the Pattern space and then names the
        /// pattern, and any other named space is selected and then given the components. pStroke
        /// picks the stroking opcode of each pair.
        /// </summary>
        private List<ParseCommandItem> CreateColorCommands(PDFContentCleanseEditText.ColorSpaceEdit pColorSpace, bool pStroke)
        {
            PDFObject[] array = null;
            // With no components the parameter array stays null and is passed unchanged to the
            // device and default cases.
            if (pColorSpace.Components != null)
            {
                array = new PDFObject[pColorSpace.Components.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = new PDFNumber(pColorSpace.Components[i]);
                }
            }
            List<ParseCommandItem> list = new List<ParseCommandItem>();
            switch (pColorSpace.Name)
            {
            case "DeviceGray":
                list.Add(new ParseCommandItem(pStroke ? 71 : 103, array));
                break;
            case "DeviceRGB":
                list.Add(new ParseCommandItem(pStroke ? 21063 : 29287, array));
                break;
            case "DeviceCMYK":
                list.Add(new ParseCommandItem(pStroke ? 75 : 107, array));
                break;
            // Only ColorSpacePatternEdit carries the pattern name, so a Pattern space here must be
            // of that type; its components are not written.
            case "Pattern":
                list.Add(new ParseCommandItem(pStroke ? 17235 : 25459, new PDFObject[]
                {
                    new PDFName("Pattern", false)
                }));
                list.Add(new ParseCommandItem(pStroke ? 5456718 : 7562094, new PDFObject[]
                {
                    new PDFName((pColorSpace as PDFContentCleanseEditText.ColorSpacePatternEdit).Pattern, false)
                }));
                break;
            default:
                list.Add(new ParseCommandItem(pStroke ? 17235 : 25459, new PDFObject[]
                {
                    new PDFName(pColorSpace.Name, false)
                }));
                list.Add(new ParseCommandItem(pStroke ? 5456718 : 7562094, array));
                break;
            }
            return list;
        }

        /// <summary>
        /// Creates a text item for pCommand, places it after pPrevious's item in the chain and
        /// returns it. The newline and text matrix move from this item to the new one, so after the
        /// first call this item holds neither.
        /// </summary>
        internal ParseCommandItemTextEdit AddFollowingItem(PDFTextCommandEdit pPrevious, PDFTextCommandEdit pCommand)
        {
            string data = GeneratePDFArrayFromCommand(pCommand);
            ParseCommandItemTextEdit parseCommandItemTextEdit = new ParseCommandItemTextEdit(m_oCleanser, m_oTextData, pCommand, 21578, data, m_fHorizontalScaling, m_oCTM);
            parseCommandItemTextEdit.m_oNewline = m_oNewline;
            m_oNewline = null;
            parseCommandItemTextEdit.m_oTextMatrix = m_oTextMatrix;
            m_oTextMatrix = null;
            // First follower: the list is created holding just the new item.
            if (m_oFollowingItems == null)
            {
                m_oFollowingItems = new List<ParseCommandItemTextEdit>();
                m_oFollowingItems.Add(parseCommandItemTextEdit);
            }
            else
            {
                int index = m_oFollowingItems.IndexOf(pPrevious.ParseItem);
                int count = m_oFollowingItems.Count;
                // pPrevious's item is not in the list, for instance when it is this head item, so
                // the new item goes first.
                if (index < 0)
                {
                    m_oFollowingItems.Insert(0, parseCommandItemTextEdit);
                }
                else if (index == count - 1)
                {
                    ParseCommandItemTextEdit last = m_oFollowingItems[index];
                    if (parseCommandItemTextEdit.m_oNewline == null)
                    {
                        parseCommandItemTextEdit.m_oNewline = last.m_oNewline;
                        last.m_oNewline = null;
                    }
                    if (parseCommandItemTextEdit.m_oTextMatrix == null)
                    {
                        parseCommandItemTextEdit.m_oTextMatrix = last.m_oTextMatrix;
                        last.m_oTextMatrix = null;
                    }
                    m_oFollowingItems.Add(parseCommandItemTextEdit);
                }
                else
                {
                    m_oFollowingItems.Insert(index + 1, parseCommandItemTextEdit);
                }
            }
            return parseCommandItemTextEdit;
        }

        /// <summary>
        /// Draws the edited text with its edited size, scale, rise, color and render mode while
        /// advancing the current text state, then applies the newline and draws following items, in
        /// the same order as WriteData. pDrawFlag is passed through to each glyph.
        /// </summary>
        internal void Draw(APDFGraphics pGraphics, bool pDrawFlag)
        {
            PDFTextCommandEdit pDFTextCommandEdit = m_oTextCommand as PDFTextCommandEdit;
            if (pDFTextCommandEdit != null)
            {
                // Saved so the transform can be reset after the glyphs; disposed at the end.
                Matrix transform = pGraphics.Transform;
                pGraphics.MultiplyTransform(pGraphics.CurrentTextState.TextMatrix);
                pDFTextCommandEdit.SetTextMatrix(pGraphics.CurrentTextState.TextMatrix);
                // Glyph space to text space: x scaled by size times horizontal scale, y by size,
                // shifted up by rise. Example: size 12, scale 0.5 and rise 2 give (6, 0, 0, 12, 0,
                // 2).
                float scaledFontSize = pDFTextCommandEdit.FontSize * pDFTextCommandEdit.HoriScale;
                Matrix matrix = new Matrix(scaledFontSize, 0f, 0f, pDFTextCommandEdit.FontSize, 0f, pDFTextCommandEdit.Rise);
                pGraphics.MultiplyTransform(matrix);
                // The brush is replaced only for an edited color; otherwise the current brush
                // stays.
                if (pDFTextCommandEdit.TextColorChanged)
                {
                    pGraphics.SetBrush(pGraphics.CreateBrush(Color.FromArgb(pDFTextCommandEdit.TextColor)));
                }
                // Non-zero render modes get a pen built from the outline color and width.
                if (pDFTextCommandEdit.RenderMode != 0)
                {
                    pGraphics.SetPen(pGraphics.CreatePen(Color.FromArgb(pDFTextCommandEdit.OutlineColor), pDFTextCommandEdit.OutlineWidth));
                }
                switch (pDFTextCommandEdit.WritingMode)
                {
                case WritingModeEnum.Horizontal:
                    foreach (PDFTextChar textChar in pDFTextCommandEdit.Chars)
                    {
                        // Spacing and DeltaX are in glyph units: the graphics transform moves by
                        // them directly, while the text state moves by them times scaledFontSize.
                        // Example: DeltaX 0.5 at scaledFontSize 6 advances the text state by 3.
                        pGraphics.TranslateTransform(textChar.Spacing, 0f);
                        pGraphics.CurrentTextState.TextTranslate(textChar.Spacing * scaledFontSize, 0f);
                        // Glyphs that cannot draw themselves still advance the position.
                        IGlyphDrawable glyphDrawable = textChar.Glyph as IGlyphDrawable;
                        if (glyphDrawable != null)
                        {
                            glyphDrawable.Draw(pGraphics, 0f, matrix, pDFTextCommandEdit.RenderMode, pDrawFlag);
                        }
                        pGraphics.TranslateTransform(textChar.DeltaX, 0f);
                        pGraphics.CurrentTextState.TextTranslate(textChar.DeltaX * scaledFontSize, 0f);
                    }
                    break;
                case WritingModeEnum.Vertical:
                    foreach (PDFTextChar textChar in pDFTextCommandEdit.Chars)
                    {
                    }
                    break;
                }
                // Pen, brush and transform are put back so the next item starts from the same
                // graphics state.
                pGraphics.RestorePen();
                pGraphics.RestoreBrush();
                pGraphics.Transform = transform;
                matrix.Dispose();
                transform.Dispose();
            }
            // The newline moves the text state after this item's glyphs and before the following
            // items draw.
            if (m_oNewline != null && m_oNewline.New)
            {
                pGraphics.CurrentTextState.TextNewLine(m_oNewline.XOffset, m_oNewline.YOffset);
            }
            if (m_oFollowingItems != null)
            {
                foreach (ParseCommandItemTextEdit following in m_oFollowingItems)
                {
                    following.Draw(pGraphics, pDrawFlag);
                }
            }
        }
    }
}
