/*
 * Represents one text-showing command in an editable content stream and rewrites it from the
 * edited state of its text command. Edit turns the command into a TJ array. It puts operators in
 * front of it (sub commands) for each changed property, and operators after it (post commands)
 * that restore the original values. When a string is split between objects, AddSplitCommand hangs
 * extra items off this one, and the newline and matrix positioning moves to them. WriteData, Draw,
 * Edit and GatherCharsets each handle this item first and then every split item in list order.
 * Edit reads the charset dictionary that GatherCharsets fills, and a font item missing from it
 * gets a null charset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    /// <summary>
    /// This class represents an item in a PDF parse.
    /// </summary>
    internal class ParseCommandItemTextEdit : ParseCommandItemText
    {
        /// <summary>
        /// Operator codes are packed one character per byte, so ('T' &lt;&lt; 8) | 'J' is 0x544A
        /// for TJ, and the three-letter SCN packs 'S' into the third byte.
        /// </summary>
        private const int CMD_NEXT_LINE_SHOW_SPACED = '"';
        private const int CMD_NEXT_LINE_SHOW = '\'';
        private const int CMD_NEXT_LINE = ('T' << 8) | '*';
        private const int CMD_SHOW_TEXT_ARRAY = ('T' << 8) | 'J';
        private const int CMD_FONT = ('T' << 8) | 'f';
        private const int CMD_HORIZONTAL_SCALE = ('T' << 8) | 'z';
        private const int CMD_CHAR_SPACE = ('T' << 8) | 'c';
        private const int CMD_WORD_SPACE = ('T' << 8) | 'w';
        private const int CMD_RISE = ('T' << 8) | 's';
        private const int CMD_RENDER_MODE = ('T' << 8) | 'r';
        private const int CMD_LINE_WIDTH = 'w';
        private const int CMD_STROKE_GRAY = 'G';
        private const int CMD_FILL_GRAY = 'g';
        private const int CMD_STROKE_RGB = ('R' << 8) | 'G';
        private const int CMD_FILL_RGB = ('r' << 8) | 'g';
        private const int CMD_STROKE_CMYK = 'K';
        private const int CMD_FILL_CMYK = 'k';
        private const int CMD_STROKE_COLOR_SPACE = ('C' << 8) | 'S';
        private const int CMD_FILL_COLOR_SPACE = ('c' << 8) | 's';
        private const int CMD_STROKE_COLOR_N = ('S' << 16) | ('C' << 8) | 'N';
        private const int CMD_FILL_COLOR_N = ('s' << 16) | ('c' << 8) | 'n';

        /// <summary>
        /// Supplies the document object that Edit uses to create and register fonts.
        /// </summary>
        private PDFContentCleanseBase m_oCleanser;

        /// <summary>
        /// Newline that follows this text. WriteData and Draw act on it only when it was newly
        /// created (New). AddSplitCommand hands it on to the last split item.
        /// </summary>
        private ParseCommandItemTextNewline m_oCommandNewLine;

        /// <summary>
        /// Matrix command tied to this text. Here it only feeds PrecedesPositioningCommand and is
        /// handed on to split items.
        /// </summary>
        private ParseCommandItemTextMatrix m_oCommandTextMatrix;

        /// <summary>
        /// Set and read only by callers through EndOfBlock, and not used inside this class.
        /// </summary>
        private bool m_bEndOfBlock;

        /// <summary>
        /// Pieces of this text moved into their own items, kept in output order and written and
        /// drawn right after this item's restoring commands.
        /// </summary>
        private List<ParseCommandItemTextEdit> m_oSplitCommands;

        /// <summary>
        /// Commands written right after this item that put back the original font, spacing, color
        /// and other values, so later text is not affected by the edit.
        /// </summary>
        private List<ParseCommandItem> m_oPostCommands;

        /// <summary>
        /// Passes a null include region to the base and gives the text command its starting fill
        /// color and outline settings, with this item as its parse command.
        /// </summary>
        public ParseCommandItemTextEdit(PDFContentCleanseBase pCleanser, PDFTextData pTextData, int pCmd, int pIndexTop, int pCount, PDFBlockStream[] pData,
            PDFTextState pTextState, BBMatrix pCTM, PDFContentCleanseEditText.ColorSpaceEdit pColor, float pOutlineWidth, PDFContentCleanseEditText.ColorSpaceEdit pOutlineColor)
            : base(pTextData, pCmd, pIndexTop, pCount, pData, pTextState, pCTM, null)
        {
            m_oCleanser = pCleanser;

            m_oCommandNewLine = null;
            m_oCommandTextMatrix = null;

            m_bEndOfBlock = false;

            m_oSplitCommands = null;

            if(m_oTextCommand != null)
            {
                (m_oTextCommand as PDFTextCommandEdit).SetCommandItemText(this, pColor, pOutlineWidth, pOutlineColor);
            }
        }

        private ParseCommandItemTextEdit(PDFContentCleanseBase pCleanser, PDFTextData pTextData, APDFTextCommand pTextCommand, int pCmd, string pData, float pHorizontalScaling, BBMatrix pCTM)
            : base(pTextData, pTextCommand, pCmd, pData, pHorizontalScaling, pCTM)
        {
            //This constructor is used to construct "split" commands that occur when a text string is split between two objects

            m_oCleanser = pCleanser;

            m_oCommandNewLine = null;
            m_oCommandTextMatrix = null;
            m_oSplitCommands = null;

            if (m_oTextCommand != null)
            {
                (m_oTextCommand as PDFTextCommandEdit).SetCommandItemText(this);
            }
        }

        /// <summary>
        /// Null when no newline is tied to this item, including after AddSplitCommand has handed it
        /// to a split item.
        /// </summary>
        internal ParseCommandItemTextNewline CommandNewLine
        {
            get { return m_oCommandNewLine; }
        }

        internal ParseCommandItemTextMatrix CommandTextMatrix
        {
            get { return m_oCommandTextMatrix; }
        }

        internal bool EndOfBlock
        {
            get { return m_bEndOfBlock; }
            set { m_bEndOfBlock = value; }
        }

        internal PDFContentCleanseBase Cleanser
        {
            get { return m_oCleanser; }
        }

        /// <summary>
        /// Becomes false for this item once AddSplitCommand has moved both positioning commands
        /// onto a split item.
        /// </summary>
        public bool PrecedesPositioningCommand
        {
            get { return m_oCommandNewLine != null || m_oCommandTextMatrix != null; }
        }

        internal void SetCommandNewLine(ParseCommandItemTextNewline pCommandNewLine)
        {
            m_oCommandNewLine = pCommandNewLine;
        }

        internal void SetCommandMatrix(ParseCommandItemTextMatrix pCommandTextMatrix)
        {
            m_oCommandTextMatrix = pCommandTextMatrix;
        }

        /// <summary>
        /// Changes only the stored scaling, which AddSplitCommand passes to new split items. It
        /// does not touch the text command's own HoriScale.
        /// </summary>
        internal void UpdateHorizontalScaling(float pNewScaling)
        {
            m_fHorizontalScaling = pNewScaling;
        }

        /// <summary>
        /// Output order is: this command through the base, then the restoring post commands, then a
        /// newly created newline, then each split item with its own full chain. A newline that was
        /// parsed from the stream is not written here.
        /// </summary>
        internal override void WriteData(Stream pOutStream)
        {
            base.WriteData(pOutStream);

            if (m_oPostCommands != null)
            {
                foreach (var oPostCommand in m_oPostCommands)
                {
                    oPostCommand.WriteData(pOutStream);
                }
            }

            if (m_oCommandNewLine != null && m_oCommandNewLine.New)
            {
                m_oCommandNewLine.WriteData(pOutStream);
            }

            if (m_oSplitCommands != null)
            {
                foreach (ParseCommandItemTextEdit item in m_oSplitCommands)
                {
                    item.WriteData(pOutStream);
                }
            }
        }

        /// <summary>
        /// Turns the command into a TJ array rebuilt from the current characters. It also fills the
        /// sub and post command lists with every property the text command marks dirty, resolving
        /// non-PDF font items to PDF fonts through the shared lookup.
        /// </summary>
        internal void Edit(Dictionary<AFontItem, PDFFontItem> pFontLookup, Dictionary<AFontItem, HashSet<char>> pFontItemCharsetsDict)
        {
            bool bFontDirty = false;
            bool bScaleDirty = false;
            bool bCharSpaceDirty = false;
            bool bWordSpaceDirty = false;
            bool bRiseDirty = false;
            bool bTextColorDirty = false;
            bool bRenderModeDirty = false;
            bool bOutlineWidthDirty = false;
            bool bOutlineColorDirty = false;

            // Items without a text command are left exactly as parsed, keeping their original
            // operator and parameters.
            if (m_oTextCommand == null)
            {
                return;
            }

            //Necessary if command was modified
            switch (m_iCmd)
            {
                case CMD_NEXT_LINE_SHOW_SPACED:
                    string sWordSpace = m_oParams[0].ToString();
                    string sCharSpace = m_oParams[1].ToString();

                    m_oSubCmds = new List<ParseCommandItem>();
                    m_oSubCmds.Add(new ParseCommandItem(CMD_WORD_SPACE, new string[1] { sWordSpace }));
                    m_oSubCmds.Add(new ParseCommandItem(CMD_CHAR_SPACE, new string[1] { sCharSpace }));
                    m_oSubCmds.Add(new ParseCommandItem(CMD_NEXT_LINE));
                    break;
                case CMD_NEXT_LINE_SHOW:
                    m_oSubCmds = new List<ParseCommandItem>();
                    m_oSubCmds.Add(new ParseCommandItem(CMD_NEXT_LINE));
                    break;
            }

            // From here on the item is always written as TJ, whichever operator it was parsed as.
            m_iCmd = CMD_SHOW_TEXT_ARRAY;

            // Takes the first split item's dirty flags before the split items are edited. A
            // property that the split changes again gets no restoring post command here, because
            // the split sets its own value.
            if (m_oSplitCommands != null && m_oSplitCommands.Count > 0)
            {
                PDFTextCommandEdit oSplitCommand;

                oSplitCommand = m_oSplitCommands[0].TextCommand as PDFTextCommandEdit;

                bFontDirty = oSplitCommand.FontSizeDirty || oSplitCommand.FontItemDirty;
                bScaleDirty = oSplitCommand.HoriScaleDirty;
                bCharSpaceDirty = oSplitCommand.CharSpaceDirty;
                bWordSpaceDirty = oSplitCommand.WordSpaceDirty;
                bRiseDirty = oSplitCommand.RiseDirty;
                bTextColorDirty = oSplitCommand.TextColorDirty;
                bRenderModeDirty = oSplitCommand.RenderModeDirty;
                bOutlineWidthDirty = oSplitCommand.OutlineWidthDirty;
                bOutlineColorDirty = oSplitCommand.OutlineColorDirty;

                foreach (ParseCommandItemTextEdit oSplitCommandItem in m_oSplitCommands)
                {
                    oSplitCommandItem.Edit(pFontLookup, pFontItemCharsetsDict);
                }
            }

            PDFTextCommandEdit oCommand = m_oTextCommand as PDFTextCommandEdit;

            // Sub commands are appended after any Tw/Tc/T* created above, so the property changes
            // follow the line move.
            if (oCommand.PropertiesDirty)
            {
                if (m_oSubCmds == null)
                {
                    m_oSubCmds = new List<ParseCommandItem>();
                }

                if (m_oPostCommands == null)
                {
                    m_oPostCommands = new List<ParseCommandItem>();
                }

                // A font item that is not already a PDF font is looked up in pFontLookup. If
                // absent, it is created through the font catalog with its gathered charset and
                // cached, so every item sharing the lookup reuses one PDF font per font item.
                if (oCommand.FontSizeDirty || oCommand.FontItemDirty)
                {
                    AFontItem oFontItem = oCommand.FontItem;

                    PDFFontItem oFontItemEdit = null;

                    if (oFontItem is PDFFontItem)
                    {
                        oFontItemEdit = oFontItem as PDFFontItem;
                    }
                    else if (pFontLookup.TryGetValue(oFontItem, out oFontItemEdit) == false)
                    {
                        var oDocObject = m_oCleanser.DocObject;

                        HashSet<char> oCharset;
                        if (!pFontItemCharsetsDict.TryGetValue(oFontItem, out oCharset))
                        {
                            oCharset = null;
                        }

                        PDFFont.FontEmbedStatusEnu oEmbedStatus;
                        oFontItemEdit = new PDFFontItem(oDocObject.Document.FontCatalog.CreateFontFromItem(oDocObject.Document, oDocObject, oFontItem, oCharset, out oEmbedStatus));

                        pFontLookup[oFontItem] = oFontItemEdit;
                    }

                    m_oSubCmds.Add(new ParseCommandItem(CMD_FONT, new PDFName(oFontItemEdit.ResourceName, false), new PDFNumberFloat(oCommand.FontSize)));

                    // If only the size changed, the text command keeps its current font item.
                    if (oCommand.FontItemDirty)
                    {
                        //We need the new font to be a PDF font and a Hyperlink item doesn't know that.  
                        oCommand.SetFontItem(oFontItemEdit, false);
                    }

                    // The original font is resolved the same way for the restoring Tf, except that
                    // a newly created font gets a null charset.
                    if (bFontDirty == false)
                    {
                        AFontItem oFontItemOriginal = oCommand.FontItemOriginal;

                        oFontItemEdit = null;

                        if (oFontItemOriginal is PDFFontItem)
                        {
                            oFontItemEdit = oFontItemOriginal as PDFFontItem;
                        }
                        else if (pFontLookup.TryGetValue(oFontItemOriginal, out oFontItemEdit) == false)
                        {
                            var oDocObject = m_oCleanser.DocObject;

                            PDFFont.FontEmbedStatusEnu oEmbedStatus;
                            oFontItemEdit = new PDFFontItem(oDocObject.Document.FontCatalog.CreateFontFromItem(oDocObject.Document, oDocObject, oFontItemOriginal, null, out oEmbedStatus));

                            pFontLookup[oFontItemOriginal] = oFontItemEdit;
                        }

                        m_oPostCommands.Add(new ParseCommandItem(CMD_FONT, new PDFName(oFontItemEdit.ResourceName, false), new PDFNumberFloat(oCommand.FontSizeOriginal)));
                    }
                }

                if (oCommand.HoriScaleDirty)
                {
                    // Tz takes a percentage while HoriScale is a fraction: 0.8 is written as 80.
                    m_oSubCmds.Add(new ParseCommandItem(CMD_HORIZONTAL_SCALE, new PDFNumberFloat(oCommand.HoriScale * 100f)));

                    if (bScaleDirty == false)
                    {
                        m_oPostCommands.Add(new ParseCommandItem(CMD_HORIZONTAL_SCALE, new PDFNumberFloat(oCommand.HoriScaleOriginal * 100f)));
                    }
                }

                if (oCommand.CharSpaceDirty)
                {
                    m_oSubCmds.Add(new ParseCommandItem(CMD_CHAR_SPACE, new PDFNumberFloat(oCommand.CharSpace)));

                    if (bCharSpaceDirty == false)
                    {
                        m_oPostCommands.Add(new ParseCommandItem(CMD_CHAR_SPACE, new PDFNumberFloat(oCommand.CharSpaceOriginal)));
                    }
                }

                if (oCommand.WordSpaceDirty)
                {
                    m_oSubCmds.Add(new ParseCommandItem(CMD_WORD_SPACE, new PDFNumberFloat(oCommand.WordSpace)));

                    if (bWordSpaceDirty == false)
                    {
                        m_oPostCommands.Add(new ParseCommandItem(CMD_WORD_SPACE, new PDFNumberFloat(oCommand.WordSpaceOriginal)));
                    }
                }

                if (oCommand.RiseDirty)
                {
                    m_oSubCmds.Add(new ParseCommandItem(CMD_RISE, new PDFNumberFloat(oCommand.Rise)));

                    if (bRiseDirty == false)
                    {
                        m_oPostCommands.Add(new ParseCommandItem(CMD_RISE, new PDFNumberFloat(oCommand.RiseOriginal)));
                    }
                }

                if (oCommand.TextColorDirty)
                {
                    // Text color is written with fill operators (false), while the outline color
                    // below uses the stroking operators (true).
                    m_oSubCmds.AddRange(CreateColorCommandItems(oCommand.TextColorCommand, false));

                    if (bTextColorDirty == false)
                    {
                        m_oPostCommands.AddRange(CreateColorCommandItems(oCommand.TextColorOriginal, false));
                    }
                }

                if (oCommand.RenderModeDirty)
                {
                    m_oSubCmds.Add(new ParseCommandItem(CMD_RENDER_MODE, new PDFNumberInt(oCommand.RenderMode)));

                    if (bRenderModeDirty == false)
                    {
                        m_oPostCommands.Add(new ParseCommandItem(CMD_RENDER_MODE, new PDFNumberInt(oCommand.RenderModeOriginal)));
                    }
                }

                if (oCommand.OutlineWidthDirty)
                {
                    // The outline width is written as the general line width, the value that
                    // stroked text render modes use.
                    m_oSubCmds.Add(new ParseCommandItem(CMD_LINE_WIDTH, new PDFNumberFloat(oCommand.OutlineWidth)));

                    if (bOutlineWidthDirty == false)
                    {
                        m_oPostCommands.Add(new ParseCommandItem(CMD_LINE_WIDTH, new PDFNumberFloat(oCommand.OutlineWidthOriginal)));
                    }
                }

                if (oCommand.OutlineColorDirty)
                {
                    m_oSubCmds.AddRange(CreateColorCommandItems(oCommand.OutlineColorCommand, true));

                    if (bOutlineColorDirty == false)
                    {
                        m_oPostCommands.AddRange(CreateColorCommandItems(oCommand.OutlineColorOriginal, true));
                    }
                }
            }

            // Runs last so the array reflects the text command after any font swap. The rebuilt
            // string becomes the only parameter of the TJ.
            string sData = GeneratePDFArrayFromCommand(m_oTextCommand);

            m_oParams = new PDFBlockStream[1];
            m_oParams[0] = new PDFBlockStream(sData);
        }

        /// <summary>
        /// Builds the operators that set a fill or stroke color. Components become float operands,
        /// or null operands when there are no components.
        /// </summary>
        private List<ParseCommandItem> CreateColorCommandItems(PDFContentCleanseEditText.ColorSpaceEdit pColor, bool pStroke)
        {
            PDFObject[] oParams = null;
            if (pColor.Components != null)
            {
                oParams = new PDFObject[pColor.Components.Length];
                for (int i = 0; i < oParams.Length; i++)
                {
                    oParams[i] = new PDFNumberFloat(pColor.Components[i]);
                }
            }

            List<ParseCommandItem> oCommandItems = new List<ParseCommandItem>();

            // Device spaces use the shorthand g/G, rg/RG and k/K with components. Pattern selects
            // /Pattern as the color space and passes only the pattern name to scn/SCN. Any other
            // name selects that color space and passes the components to scn/SCN.
            switch (pColor.Name)
            {
                case "DeviceGray":
                    oCommandItems.Add(new ParseCommandItem(pStroke ? CMD_STROKE_GRAY : CMD_FILL_GRAY, oParams));
                    break;
                case "DeviceRGB":
                    oCommandItems.Add(new ParseCommandItem(pStroke ? CMD_STROKE_RGB : CMD_FILL_RGB, oParams));
                    break;
                case "DeviceCMYK":
                    oCommandItems.Add(new ParseCommandItem(pStroke ? CMD_STROKE_CMYK : CMD_FILL_CMYK, oParams));
                    break;
                case "Pattern":
                    oCommandItems.Add(new ParseCommandItem(pStroke ? CMD_STROKE_COLOR_SPACE : CMD_FILL_COLOR_SPACE, new PDFName("Pattern", false)));

                    // When the name is "Pattern", pColor is cast to the pattern edit type to get
                    // the pattern name.
                    oCommandItems.Add(new ParseCommandItem(pStroke ? CMD_STROKE_COLOR_N : CMD_FILL_COLOR_N, 
                        new PDFName(((pColor as PDFContentCleanseEditText.ColorSpacePatternEdit).Pattern), false)));

                    break;

                default:
                    oCommandItems.Add(new ParseCommandItem(pStroke ? CMD_STROKE_COLOR_SPACE : CMD_FILL_COLOR_SPACE, new PDFName(pColor.Name, false)));
                    oCommandItems.Add(new ParseCommandItem(pStroke ? CMD_STROKE_COLOR_N : CMD_FILL_COLOR_N, oParams));
                    break;
            }

            return oCommandItems;
        }

        /// <summary>
        /// Creates a TJ item for pSplitCommand with this item's scaling and CTM and puts it in the
        /// split list. It hands this item's positioning to the new item, so the line break is
        /// written and drawn after the split text instead of before it.
        /// </summary>
        internal ParseCommandItemTextEdit AddSplitCommand(PDFTextCommandEdit pSourceCommand, PDFTextCommandEdit pSplitCommand)
        {
            string sData = GeneratePDFArrayFromCommand(pSplitCommand);

            ParseCommandItemTextEdit oSplitCommandItem = new ParseCommandItemTextEdit(m_oCleanser, m_oTextData, pSplitCommand,
                CMD_SHOW_TEXT_ARRAY, sData, m_fHorizontalScaling, m_oCTM);

            oSplitCommandItem.m_oCommandNewLine = m_oCommandNewLine;
            m_oCommandNewLine = null;

            oSplitCommandItem.m_oCommandTextMatrix = m_oCommandTextMatrix;
            m_oCommandTextMatrix = null;

            if (m_oSplitCommands == null)
            {
                m_oSplitCommands = new List<ParseCommandItemTextEdit>();
                m_oSplitCommands.Add(oSplitCommandItem);
            }
            else
            {
                // A source not found in the list, such as this item itself, puts the new item
                // first. A source in the list puts the new item right after it.
                int iIndex = m_oSplitCommands.IndexOf(pSourceCommand.ParseCommand);
                int iCount = m_oSplitCommands.Count;

                if (iIndex < 0)
                {
                    m_oSplitCommands.Insert(0, oSplitCommandItem);
                }
                else if (iIndex == iCount - 1)
                {
                    ParseCommandItemTextEdit oLast = m_oSplitCommands[iIndex];
                    if (oSplitCommandItem.m_oCommandNewLine == null)
                    {
                        oSplitCommandItem.m_oCommandNewLine = oLast.m_oCommandNewLine;
                        oLast.m_oCommandNewLine = null;
                    }
                    if (oSplitCommandItem.m_oCommandTextMatrix == null)
                    {
                        oSplitCommandItem.m_oCommandTextMatrix = oLast.m_oCommandTextMatrix;
                        oLast.m_oCommandTextMatrix = null;
                    }
                    m_oSplitCommands.Add(oSplitCommandItem);
                }
                else
                {
                    m_oSplitCommands.Insert(iIndex + 1, oSplitCommandItem);
                }
            }

            return oSplitCommandItem;
        }

        /// <summary>
        /// Draws the edited glyphs with the current text matrix, with optional fill and stroke
        /// overrides. It then applies a new newline and draws the split items, which continue from
        /// the text state this call leaves behind.
        /// </summary>
        internal void Draw(APDFGraphics g, CancellationToken cancel, DimParams pDim)
        {
            PDFTextCommandEdit oTextCommand = m_oTextCommand as PDFTextCommandEdit;

            BBMatrix oTransformOriginal;

            BBMatrix oCharTransform;

            float fFontSize;

            if (oTextCommand != null)
            {
                oTransformOriginal = g.Transform;

                g.MultiplyTransform(g.CurrentTextState.TM);

                // Hands the text matrix in effect at draw time to the text command.
                oTextCommand.UpdateTextMatrix(g.CurrentTextState.TM);

                fFontSize = oTextCommand.FontSize * oTextCommand.HoriScale;

                // Horizontal scaling stretches only x: font size 12 with HoriScale 0.5 gives an x
                // scale of 6 and a y scale of 12. Rise shifts the glyphs up in y.
                oCharTransform = new BBMatrix(fFontSize, 0, 0, oTextCommand.FontSize, 0, oTextCommand.Rise);

                g.MultiplyTransform(oCharTransform);

                if (oTextCommand.TextColorDirty)
                {
                    g.OverrideFillBrush(g.CreateBrush(BBColor.FromArgb(oTextCommand.TextColor)));
                }

                //0 == Fill, 1 == Stroke, 2 == FillStroke
                if (oTextCommand.RenderMode != 0)
                {
                    // Uses the outline color and width for the stroke override only when the
                    // render mode strokes.
                    g.OverrideStrokePen(g.CreatePen(BBColor.FromArgb(oTextCommand.OutlineColor), oTextCommand.OutlineWidth));
                }

                // Only horizontal writing mode draws glyphs. For other modes no glyphs are drawn
                // and the text state does not advance, but the overrides and transform are still
                // reset.
                switch (m_oTextCommand.WritingMode)
                {
                    case DradeZa.Fonts.WritingModeEnum.Horizontal:

                        foreach (PDFTextChar oChar in oTextCommand.Chars)
                        {
                            // Spacing and DeltaX move the graphics in glyph units. The text state
                            // moves by the same amount times the scaled size, so DeltaX 0.5 at
                            // fFontSize 6 advances it by 3.
                            g.TranslateTransform(oChar.Spacing, 0);
                            g.CurrentTextState.TextTranslate(oChar.Spacing * fFontSize, 0);

                            IGlyphDrawable oGlyphDrawable = oChar.Glyph as IGlyphDrawable;

                            if (oGlyphDrawable != null)
                            {
                                oGlyphDrawable.Draw(g, 0, oCharTransform, oTextCommand.RenderMode, pDim, cancel, null);
                            }

                            g.TranslateTransform(oChar.DeltaX, 0);
                            g.CurrentTextState.TextTranslate(oChar.DeltaX * fFontSize, 0);
                        }

                        break;
                }

                g.OverrideFillBrushReset();
                g.OverrideStrokePenReset();

                // Puts back the transform saved before the text matrix was applied, so later
                // drawing is not affected by these glyph transforms.
                g.Transform = oTransformOriginal;
            }

            if (m_oCommandNewLine != null && m_oCommandNewLine.New)
            {
                g.CurrentTextState.TextNewLine(m_oCommandNewLine.XOffset, m_oCommandNewLine.YOffset);
            }

            if (m_oSplitCommands != null)
            {
                foreach (ParseCommandItemTextEdit oCommandItem in m_oSplitCommands)
                {
                    oCommandItem.Draw(g, cancel, pDim);
                }
            }
        }

        /// <summary>
        /// Adds every character of this item's text, and of each split item, to the set for its
        /// font item, creating the set the first time a font item is seen.
        /// </summary>
        public void GatherCharsets(Dictionary<AFontItem, HashSet<char>> pFontItemCharsetDict)
        {
            if (m_oTextCommand is PDFTextCommandEdit oTextCommand)
            {
                if (!pFontItemCharsetDict.TryGetValue(oTextCommand.FontItem, out HashSet<char> oCharset))
                {
                    oCharset = new HashSet<char>();
                    pFontItemCharsetDict.Add(oTextCommand.FontItem, oCharset);
                }

                foreach (PDFTextChar oChar in oTextCommand.Chars)
                {
                    oCharset.Add(oChar.Char);
                }
            }

            if (m_oSplitCommands != null)
            {
                foreach (ParseCommandItemTextEdit oCommandItem in m_oSplitCommands)
                {
                    oCommandItem.GatherCharsets(pFontItemCharsetDict);
                }
            }
        }
    }
}
