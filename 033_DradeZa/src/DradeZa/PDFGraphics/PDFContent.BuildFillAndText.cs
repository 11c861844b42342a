/*
 * Folds a group's transformation matrix into the single path or image that the group draws, marks
 * the group's style commands, and turns a text-showing array into per-glyph advances. Both group
 * builders get nCommandListLength, the index in m_oCommandList where the current group starts.
 * They look only at commands added after that index and edit them in place through Invalidate,
 * AddCgm, CommandEnum changes, Insert and an appended RecoverState or LWReset. True means the
 * group fitted one of the accepted patterns and was rewritten or accepted; false means it did not
 * fit. Text building reads the current font and text state, hands vertical writing to
 * BuildShowTextVertical, and leaves either drawable glyph data (ShowTextH) or a single total
 * advance (SkipTextH) in the command.
 */
namespace DradeZa.PDFGraphics
{
    using Mirilix.Fonts;
    using DradeZa.Fonts;
    using DradeZa.Fonts.Type0;
    using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
    using DradeZa.PDFTypes;
    using DradeZa.Util;
    using System;
    using System.Collections.Generic;

    internal partial class PDFContent : APDFContent, IDisposable
    {
        /// <summary>
        /// Tries three patterns on the group in order. First, exactly two commands after a
        /// SaveState, where the matrix moves onto the path or image. Second, fewer than 12 commands
        /// holding one drawable, with any matrices before it and only style or reset commands
        /// around it. Third, when GSCloneType is Value and the whole list has fewer than 100
        /// entries, a longer group whose style commands can all be marked. Returns false when none
        /// applies or when the state is to be drawn as a bitmap.
        /// </summary>
        private bool BuildFillStrokingPath(BuildGraphicsStates oState, bool bDoSimplify, int nCommandListLength)
        {
            // Used as a moving cursor that walks backwards from the end of the list.
            int nCommandCount = m_oCommandList.Count;

            // Marks the true end of the group, so a scan can restart from it and the marking pass
            // knows where to begin; it is raised by one when a LineWidth is inserted.
            int nCommandEndCount = nCommandCount;

            // Fast case: the group is exactly a matrix followed by one command. The command just
            // before the group, at index nCommandListLength - 1, must be SaveState.
            if (nCommandCount - nCommandListLength == 2)
            {
                GCommand oGCommand1 = m_oCommandList[--nCommandCount];

                GCommand oGCommand2 = m_oCommandList[--nCommandCount];

                if (m_oCommandList[--nCommandCount].CommandEnum == GCommandEnum.SaveState && oGCommand2.CommandEnum == GCommandEnum.CGMatrix)
                {
                    switch (oGCommand1.CommandEnum)
                    {
                        case GCommandEnum.ImageDo:
                        case GCommandEnum.ImageBI:

                            if (oState.IsFillOrStroke(bDoSimplify))
                            {
                                // The matrix travels with the image and the separate CGMatrix is
                                // invalidated. When the image is neither filled nor stroked, the
                                // matrix stays where it is, yet the group still counts as handled.
                                oGCommand1.AddCgm((float[])oGCommand2.CommandData[0]);
                                oGCommand2.Invalidate();
                            }
                            return true;
                        case GCommandEnum.PDFPathBuilder:
                            if (oState.IsRenderAsBitmap())
                            {
                                return false;
                            }
                            if (oState.IsFillOrStroke(bDoSimplify))
                            {
                                float[] fCTM = (float[])oGCommand2.CommandData[0];
                                // A scale of exactly 1 means the line width needs no change, so
                                // the matrix can simply move onto the path.
                                float fCSF = GraphicUtil.GetScale(fCTM);
                                if (fCSF == 1.0)
                                {
                                    oGCommand2.Invalidate();
                                    oGCommand1.AddCgm(fCTM);
                                }
                                else
                                {
                                    // Otherwise AddCgm gives the matrix command a LineWidth of the
                                    // current width times the scale, e.g. width 2 under scale 0.5
                                    // gives 1. The path carries the full matrix and a RecoverState
                                    // closes the group.
                                    oGCommand2.AddCgm(GCommandEnum.LineWidth, (object)(oState.LineWidth * fCSF));
                                    oGCommand1.AddCgm(fCTM);
                                    m_oCommandList.Add(new GCommand(GCommandEnum.RecoverState));
                                }
                            }
                            return true;
                    }
                }
                // Any other pair restores the cursor so the general scan below starts from the
                // true end.
                nCommandCount = nCommandEndCount;
            }

            // Small group, scanned backwards. At most one path or image may appear, every matrix
            // must come before it in list order, and only the commands listed below may sit around
            // it; anything else rejects the group.
            if (nCommandCount - nCommandListLength < 12)
            {
                GCommand oPathBuilderCommand = null, oCTMCommand = null;
                bool bRet = false, bIsDroppable = false;
                int nPathBuilerPos = -1;

                while (nCommandCount > nCommandListLength)
                {
                    // Walking from the last command towards nCommandListLength means later
                    // commands are seen first.
                    GCommand oCommand = m_oCommandList[--nCommandCount];

                    switch (oCommand.CommandEnum)
                    {
                        case GCommandEnum.PDFPathBuilder:
                        case GCommandEnum.ImageDo:
                        case GCommandEnum.ImageBI:

                            // A second drawable means the group cannot be reduced to one
                            // transformed draw.
                            if (oPathBuilderCommand != null)
                            {
                                return false;
                            }
                            else
                            {
                                oPathBuilderCommand = oCommand;
                                nPathBuilerPos = nCommandCount;
                            }
                            break;
                        case GCommandEnum.CGMatrix:
                            // No drawable seen yet means this matrix comes after the drawable in
                            // list order and so would not apply to it.
                            if (oPathBuilderCommand == null)
                            {
                                return false;
                            }
                            if (oCTMCommand == null)
                            {
                                oCTMCommand = oCommand;
                            }
                            else
                            {
                                // Earlier matrices are merged into the one nearest the drawable as
                                // MatrixMultiply(earlier, nearer). For example, A then B then the
                                // path leaves MatrixMultiply(A, B) in B's command and A
                                // invalidated.
                                oCTMCommand.CommandData[0] = GraphicUtil.MatrixMultiply((float[])oCommand.CommandData[0],
                                                                                        (float[])oCTMCommand.CommandData[0]);
                                oCommand.Invalidate();
                            }
                            break;
                        case GCommandEnum.LineWidth:
                        case GCommandEnum.LineCap:
                        case GCommandEnum.LineJoin:
                        case GCommandEnum.MiterLimit:
                        case GCommandEnum.FillColor:
                        case GCommandEnum.StrokeColor:
                            // A plain style change means the group's commands must be marked and
                            // the group closed with a RecoverState below.
                            bIsDroppable = true;
                            break;
                        case GCommandEnum.FillColor_R:
                        case GCommandEnum.StrokeColor_R:
                        case GCommandEnum.LineWidth_R:
                        case GCommandEnum.LineCap_R:
                        case GCommandEnum.LineJoin_R:
                        case GCommandEnum.MiterLimit_R:
                        // Commands that are already marked, plus flatness, RecoverState and
                        // dropped commands, are allowed and change nothing.
                        case GCommandEnum.FlattnessTolerance:
                        case GCommandEnum.RecoverState:
                        case GCommandEnum.DroppedCommand:
                            break;
                        default:
                            return false;
                    }
                }
                // A group with only style and matrix commands has nothing to fold the matrix into.
                if (oPathBuilderCommand == null)
                {
                    return false;
                }

                switch (oPathBuilderCommand.CommandEnum)
                {
                    case GCommandEnum.ImageDo:
                    case GCommandEnum.ImageBI:

                        if (oState.IsFillOrStroke(bDoSimplify, true))
                        {
                            if (oCTMCommand != null)
                            {
                                // An image with two data entries has no matrix yet and gets one
                                // appended. Otherwise entry 2 already holds one, and the group
                                // matrix is multiplied in front of it.
                                if (oPathBuilderCommand.CommandData.Length == 2)
                                {
                                    oPathBuilderCommand.AddCgm((float[])oCTMCommand.CommandData[0]);
                                }
                                else
                                {
                                    oPathBuilderCommand.CommandData[2] =
                                        GraphicUtil.MatrixMultiply((float[])oCTMCommand.CommandData[0],
                                                                   (float[])oPathBuilderCommand.CommandData[2]);
                                }
                                oCTMCommand.Invalidate();
                            }
                        }
                        else
                        {
                            // When the image is neither filled nor stroked, the style commands
                            // stay unmarked and no RecoverState is added, though true is still
                            // returned.
                            bIsDroppable = false;
                        }
                        bRet = true;
                        break;
                    case GCommandEnum.PDFPathBuilder:
                        if (oState.IsRenderAsBitmap())
                        {
                            return false;
                        }
                        if (oState.IsFillOrStroke(bDoSimplify, true))
                        {
                            float[] fCTM = null;
                            float fCSF = 1.0f;

                            if (oCTMCommand != null)
                            {
                                fCTM = ((float[])(oCTMCommand.CommandData[0]));
                                fCSF = GraphicUtil.GetScale(fCTM);
                            }
                            // With no matrix at all fCSF stays 1, so an untransformed path is
                            // accepted without edits.
                            if (fCSF == 1.0)
                            {
                                if (oCTMCommand == null)
                                {
                                    bRet = true;
                                    break;
                                }
                                oCTMCommand.Invalidate();
                                // A path with one data entry has no matrix of its own. Otherwise
                                // entry 1 holds one, and the group matrix is multiplied in front
                                // of it.
                                if (oPathBuilderCommand.CommandData.Length == 1)
                                {
                                    oPathBuilderCommand.AddCgm(fCTM);
                                }
                                else
                                {
                                    oPathBuilderCommand.CommandData[1] = GraphicUtil.MatrixMultiply(fCTM,
                                                                                                    (float[])oPathBuilderCommand.CommandData[1]);
                                }
                            }
                            else
                            {
                                // A scale other than 1 means a matrix was found, since fCSF starts
                                // at 1 and only changes when oCTMCommand is set.
                                oCTMCommand.Invalidate();
                                if (oPathBuilderCommand.CommandData.Length == 1)
                                {
                                    oPathBuilderCommand.AddCgm(fCTM);
                                }
                                else
                                {
                                    fCTM = GraphicUtil.MatrixMultiply(fCTM, (float[])oPathBuilderCommand.CommandData[1]);
                                    oPathBuilderCommand.CommandData[1] = fCTM;
                                }

                                // The scale is taken again from the combined matrix, because the
                                // path's own matrix can change it.
                                fCSF = GraphicUtil.GetScale(fCTM);

                                // The command just before the path is checked for a width that can
                                // be reused. If none is there, a new LineWidth is inserted before
                                // the path. The insert shifts the path and the end of the group
                                // one place later.
                                GCommand oLWCommand = m_oCommandList[nPathBuilerPos - 1];
                                switch (oLWCommand.CommandEnum)
                                {
                                    case GCommandEnum.LineWidth_R:
                                        // A marked width just before the path gets the scaled
                                        // value but leaves bIsDroppable as it was.
                                        oLWCommand.AddCgm(GCommandEnum.LineWidth, (object)(oState.LineWidth * fCSF));
                                        break;
                                    // A dropped command or a plain width in that place is reused
                                    // for the scaled width, and the marking pass is then required.
                                    case GCommandEnum.DroppedCommand:
                                    case GCommandEnum.LineWidth:
                                        oLWCommand.AddCgm(GCommandEnum.LineWidth, (object)(oState.LineWidth * fCSF));
                                        bIsDroppable = true;
                                        break;
                                    default:
                                        // For example, with the path at index 7 the new width is
                                        // inserted at index 6, the command that was there moves to
                                        // 7 and the path to 8.
                                        m_oCommandList.Insert(nPathBuilerPos - 1,
                                                              new GCommand(GCommandEnum.LineWidth, (object)(oState.LineWidth * fCSF)));
                                        nCommandEndCount++;
                                        bIsDroppable = true;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            bIsDroppable = false;
                        }
                        bRet = true;
                        break;
                    case GCommandEnum.ImageBIPattern:
                        break;
                }

                // Marking pass: each plain style command in the group, including one just
                // inserted, is switched to its _R form, and a RecoverState is then appended after
                // the group.
                if (bIsDroppable)
                {
                    // Starts from nCommandEndCount rather than the cursor, so an inserted
                    // LineWidth shifts nothing out of range.
                    nCommandCount = nCommandEndCount;
                    while (nCommandCount > nCommandListLength)
                    {
                        GCommand oCommand = m_oCommandList[--nCommandCount];

                        switch (oCommand.CommandEnum)
                        {
                            case GCommandEnum.FillColor:
                                oCommand.CommandEnum = GCommandEnum.FillColor_R;
                                break;
                            case GCommandEnum.StrokeColor:
                                oCommand.CommandEnum = GCommandEnum.StrokeColor_R;
                                break;
                            case GCommandEnum.LineWidth:
                                oCommand.CommandEnum = GCommandEnum.LineWidth_R;
                                break;
                            case GCommandEnum.LineCap:
                                oCommand.CommandEnum = GCommandEnum.LineCap_R;
                                break;
                            case GCommandEnum.LineJoin:
                                oCommand.CommandEnum = GCommandEnum.LineJoin_R;
                                break;
                            case GCommandEnum.MiterLimit:
                                oCommand.CommandEnum = GCommandEnum.MiterLimit_R;
                                break;
                            case GCommandEnum.LineWidth_R:
                            case GCommandEnum.LineCap_R:
                            case GCommandEnum.LineJoin_R:
                                break;
                        }
                    }
                    m_oCommandList.Add(new GCommand(GCommandEnum.RecoverState));
                }

                return bRet;
            }

            // Larger group: tried only when GSCloneType is Value and the whole command list, not
            // just the group, has fewer than 100 entries.
            if (oState.GSCloneType == GSCloneEnum.Value && nCommandCount < 100)
            {
                // Index of the last command, the upper bound when marks are undone.
                int nOldCount = nCommandCount - 1;
                bool bHasMarked = false;
                while (nCommandCount > nCommandListLength)
                {
                    // Unlike the small case, commands not named below are passed over rather than
                    // rejecting the group.
                    GCommand oCommand = m_oCommandList[--nCommandCount];

                    switch (oCommand.CommandEnum)
                    {
                        case GCommandEnum.FillColor:
                            oCommand.CommandEnum = GCommandEnum.FillColor_R;
                            bHasMarked = true;
                            break;
                        case GCommandEnum.StrokeColor:
                            oCommand.CommandEnum = GCommandEnum.StrokeColor_R;
                            bHasMarked = true;
                            break;
                        case GCommandEnum.LineWidth:
                            oCommand.CommandEnum = GCommandEnum.LineWidth_R;
                            bHasMarked = true;
                            break;
                        case GCommandEnum.LineCap:
                            oCommand.CommandEnum = GCommandEnum.LineCap_R;
                            bHasMarked = true;
                            break;
                        case GCommandEnum.LineJoin:
                            oCommand.CommandEnum = GCommandEnum.LineJoin_R;
                            bHasMarked = true;
                            break;
                        case GCommandEnum.MiterLimit:
                            oCommand.CommandEnum = GCommandEnum.MiterLimit_R;
                            bHasMarked = true;
                            break;
                        // Reaching a marked command or a RecoverState rejects the group. The
                        // forward walk starts just after it and restores every _R command up to
                        // the end to its plain form. This undoes only this call's marks, because
                        // the backward walk stops at the first _R it meets.
                        case GCommandEnum.LineWidth_R:
                        case GCommandEnum.LineCap_R:
                        case GCommandEnum.LineJoin_R:
                        case GCommandEnum.MiterLimit_R:
                        case GCommandEnum.StrokeColor_R:
                        case GCommandEnum.FillColor_R:
                        case GCommandEnum.RecoverState:
                            while (bHasMarked && nCommandCount < nOldCount)
                            {
                                oCommand = m_oCommandList[++nCommandCount];
                                switch (oCommand.CommandEnum)
                                {
                                    case GCommandEnum.FillColor_R:
                                        oCommand.CommandEnum = GCommandEnum.FillColor;
                                        break;
                                    case GCommandEnum.StrokeColor_R:
                                        oCommand.CommandEnum = GCommandEnum.StrokeColor;
                                        break;
                                    case GCommandEnum.LineWidth_R:
                                        oCommand.CommandEnum = GCommandEnum.LineWidth;
                                        break;
                                    case GCommandEnum.LineCap_R:
                                        oCommand.CommandEnum = GCommandEnum.LineCap;
                                        break;
                                    case GCommandEnum.LineJoin_R:
                                        oCommand.CommandEnum = GCommandEnum.LineJoin;
                                        break;
                                    case GCommandEnum.MiterLimit_R:
                                        oCommand.CommandEnum = GCommandEnum.MiterLimit;
                                        break;
                                }
                            }
                            return false;
                    }
                }
                // The result is ignored, so this group is accepted and closed with a RecoverState
                // whether or not it is filled or stroked.
                oState.IsFillOrStroke(bDoSimplify, true);
                m_oCommandList.Add(new GCommand(GCommandEnum.RecoverState));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles only the two-command group after a SaveState in which a matrix is followed by an
        /// image or a path. Unlike BuildFillStrokingPath there is no bitmap check, and an
        /// ImageBIPattern or any other kind returns false. When the path's matrix has a scale other
        /// than 1, line width is set with LWReset commands rather than a RecoverState.
        /// </summary>
        private bool BuildImageMaskPattern(BuildGraphicsStates oState, bool bDoSimplify, int nCommandListLength)
        {
            int nCommandCount = m_oCommandList.Count;

            if (nCommandCount - nCommandListLength == 2)
            {
                GCommand oGCommand1 = m_oCommandList[--nCommandCount];

                GCommand oGCommand2 = m_oCommandList[--nCommandCount];

                // Reads index nCommandListLength - 1, the command just before the group, which
                // must be SaveState.
                if (m_oCommandList[--nCommandCount].CommandEnum == GCommandEnum.SaveState && oGCommand2.CommandEnum == GCommandEnum.CGMatrix)
                {
                    GCommandEnum oCommandEnum = oGCommand1.CommandEnum;

                    if (oCommandEnum == GCommandEnum.ImageBIPattern)
                    {
                        return false;
                    }

                    if (oCommandEnum == GCommandEnum.ImageBI || oCommandEnum == GCommandEnum.ImageDo)
                    {
                        // Returns true even when the image is neither filled nor stroked; the
                        // matrix is then left in place.
                        if (oState.IsFillOrStroke(bDoSimplify))
                        {
                            oGCommand1.AddCgm((float[])oGCommand2.CommandData[0]);
                            oGCommand2.Invalidate();
                        }
                    }
                    else if (oCommandEnum == GCommandEnum.PDFPathBuilder)
                    {
                        if (oState.IsFillOrStroke(bDoSimplify))
                        {
                            float[] fCTM = (float[])oGCommand2.CommandData[0];
                            float fCSF = GraphicUtil.GetScale(fCTM);
                            // Exact comparison: only a scale of precisely 1 lets the matrix move
                            // onto the path unchanged.
                            if ((fCSF - 1.0f) == 0.0f)
                            {
                                oGCommand2.Invalidate();
                                oGCommand1.AddCgm(fCTM);
                            }
                            else
                            {
                                // For example, scale 2 with width 1.5 puts LWReset 3 on the matrix
                                // command and appends LWReset 1.5 after the path.
                                oGCommand2.AddCgm(GCommandEnum.LWReset, (object)(oState.LineWidth * fCSF));
                                oGCommand1.AddCgm(fCTM);
                                m_oCommandList.Add(new GCommand(GCommandEnum.LWReset, (object)oState.LineWidth));
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the horizontal width dx, the vertical advance dy and the position vector vx, vy for
        /// one code of a vertically written font. Only Type0 fonts are accepted; any other font
        /// throws.
        /// </summary>
        internal static void GetVerticalCharacterDisplacement(PDFFont font, int charCode,
                                                                out float dx, out float dy, out float vx, out float vy)
        {
            Type0Font type0font = font.AFont as Type0Font;
            if ((object)type0font == null)
            {
                throw new Exception("CID font required for Vertical Characters");
            }

            dx = font.GetWidth(charCode);

            float[] defaults = type0font.DefaultDisplacement;

            Type0Font.VerticalDisplacementItem single = type0font.GetDisplacement(charCode);
            // If they explicitly supplied a metric for the CID, grab it

            if (single != null)
            {
                dy = single.Displacement;
                vx = -single.PositionX;
                // Position values are stored negated.
                vy = -single.PositionY;
            }
            else
            {
                // Otherwise, assume something reasonable
                dy = defaults[1];
                // For example, dx of 1000 gives vx of -500, half the width. dy comes from the
                // second default entry and vy from the negated first.
                vx = -dx / 2.0f;
                vy = -defaults[0];
            }
        }

        /// <summary>
        /// Turns a text array of strings and numbers into one ShowTextChar per character code,
        /// holding its glyph, its advance and the offset pending before it, then rewrites oCommand
        /// in place. A missing font or an empty array drops the command, and vertical fonts go to
        /// BuildShowTextVertical.
        /// </summary>
        private void BuildShowText(GCommand oCommand, PDFTextState oState, PDFArray oPDFArray)
        {
            PDFFont oPDFFont = oState.CurrentFont;

            if (oPDFFont == null)
            {
                oCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }

            int nCount = oPDFArray.Length;
            if (nCount == 0)
            {
                oCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }

            if (oPDFFont.WritingMode == WritingModeEnum.Vertical)
            {
                BuildShowTextVertical(oCommand, oState, oPDFArray);
                return;
            }

            float fTOffset = 0.0f;
            float fAdvance;

            // Scale for glyph-space offsets, the product of m_fTm and m_fSy; a value of zero
            // forces the skip form below.
            float fSynthetic = oState.m_fTm * oState.m_fSy;

            List<ShowTextChar> chars = new List<ShowTextChar>();

            int nCharCode;

            foreach (PDFObject oObject in oPDFArray)
            {
                if (oObject is PDFString)
                {
                    PDFString oPDFString = oObject as PDFString;
                    string strValue = oPDFString.Value;
                    int cStrLength = strValue.Length;

                    // Each character of the string is used as one byte value of a code, and
                    // GetByteStyle decides how many bytes form one code.
                    switch (oState.CurrentFont.GetByteStyle())
                    {
                        case PDFFont.FontByteStyleEnu.One:
                            for (int nIndex = 0; nIndex < cStrLength; ++nIndex)
                            {
                                nCharCode = strValue[nIndex];

                                float cGlyphWidth = (float)oPDFFont.GetWidth(nCharCode);

                                IGlyph glyph = oPDFFont.GetGlyf(nCharCode);

                                float fExtraSpace = 0;

                                // Word spacing m_fWs is added only for code 32, in every byte
                                // style.
                                if (nCharCode == 32)
                                {
                                    fExtraSpace = oState.m_fWs;
                                }

                                float fOffset = 0.0f;

                                // A centred glyph is shifted by half the difference between its
                                // reported and internal widths, times fSynthetic. For example,
                                // widths 600 and 500 with fSynthetic 0.012 give 0.6; the shift is
                                // taken off this advance and added to the offset before the glyph.
                                if (glyph.CenterGlyph)
                                {
                                    float fCharSynthetic = (float)cGlyphWidth;

                                    float cWidthInternal = (float)oState.CurrentFont.GetFontInternalWidth(nCharCode);
                                    fOffset = (fCharSynthetic - cWidthInternal) / 2.0f * fSynthetic;
                                }

                                // For example, width 0.5 with m_fTm 12, m_fCs 0, no extra space
                                // and m_fSy 1 gives an advance of 6.
                                fAdvance = ((float)cGlyphWidth * oState.m_fTm +
                                            (float)oState.m_fCs + (float)fExtraSpace) * oState.m_fSy;

                                chars.Add(new ShowTextChar(glyph, fAdvance - fOffset, fTOffset + fOffset));
                                // The offset collected from numbers is used up by the first
                                // character after them.
                                fTOffset = 0.0f;
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Two:
                            // A trailing odd byte cannot form a two-byte code and is dropped.
                            if ((cStrLength % 2) == 1)
                            {
                                cStrLength--;
                            }
                            for (int nIndex = 0; nIndex < cStrLength; nIndex += 2)
                            {
                                // High byte first, e.g. 0x01 followed by 0x41 gives 321.
                                nCharCode = (strValue[nIndex] * 256) + strValue[nIndex + 1];

                                float cGlyphWidth = (float)oPDFFont.GetWidth(nCharCode);

                                IGlyph glyph = oPDFFont.GetGlyf(nCharCode);

                                float fExtraSpace = 0;
                                if (nCharCode == 32)
                                {
                                    fExtraSpace = oState.m_fWs;
                                }

                                float fOffset = 0.0f;
                                if (glyph.CenterGlyph)
                                {
                                    float fCharSynthetic = (float)cGlyphWidth;

                                    float cWidthInternal = (float)oState.CurrentFont.GetFontInternalWidth(nCharCode);
                                    fOffset = (fCharSynthetic - cWidthInternal) / 2.0f * fSynthetic;
                                }
                                fAdvance = ((float)cGlyphWidth * oState.m_fTm +
                                            (float)oState.m_fCs + (float)fExtraSpace) * oState.m_fSy;

                                chars.Add(new ShowTextChar(glyph, fAdvance - fOffset, fTOffset + fOffset));
                                fTOffset = 0.0f;
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Variable:
                            int nNumberToParse = 0;
                            int nByteCount = 1;
                            int nTempres = 0;
                            // Bytes are gathered until TestVariableByteCode accepts the code at
                            // its current length. A byte rejected at length 1 is joined with the
                            // next one into a two-byte code, and bytes still pending at the end of
                            // the string are dropped.
                            for (; nNumberToParse < cStrLength; nNumberToParse++)
                            {
                                if (nByteCount == 1)
                                {
                                    nTempres = strValue[nNumberToParse];
                                }
                                else
                                {
                                    nTempres = (nTempres << 8) + strValue[nNumberToParse];
                                }
                                bool bCorrectCode = oState.CurrentFont.TestVariableByteCode(nTempres, nByteCount);
                                if (!bCorrectCode)
                                {
                                    nByteCount++;
                                    continue;
                                }

                                float cGlyphWidth = (float)oPDFFont.GetWidth(nTempres);

                                IGlyph glyph = oPDFFont.GetGlyf(nTempres);

                                float fExtraSpace = 0;

                                if (nTempres == 32)
                                {
                                    fExtraSpace = oState.m_fWs;
                                }

                                float fOffset = 0.0f;
                                if (glyph.CenterGlyph)
                                {
                                    float fCharSynthetic = (float)cGlyphWidth;

                                    float cWidthInternal = (float)oState.CurrentFont.GetFontInternalWidth(nTempres);
                                    fOffset = (fCharSynthetic - cWidthInternal) / 2.0f * fSynthetic;
                                }

                                fAdvance = ((float)cGlyphWidth * oState.m_fTm +
                                            (float)oState.m_fCs + (float)fExtraSpace) * oState.m_fSy;

                                chars.Add(new ShowTextChar(glyph, fAdvance - fOffset, fTOffset + fOffset));
                                fTOffset = 0.0f;
                                // Reset so the next byte starts a fresh code.
                                nByteCount = 1;
                            }
                            break;
                    }
                }
                else if (oObject is PDFNumber)
                {
                    PDFNumber oPDFNumber = oObject as PDFNumber;
                    float fValue = oPDFNumber.ValueFloat;

                    // A number moves the next glyph by thousandths times fSynthetic, backwards for
                    // positive values. For example, 250 with fSynthetic 12 gives -3; consecutive
                    // numbers add up.
                    fTOffset += -(fValue / 1000.0f) * fSynthetic;
                }
            }

            ShowTextChar[] characters = chars.ToArray();

            // The drawable form keeps the characters, fSynthetic, m_fTm, m_fCTM, m_iTr and the
            // offset left after the last character. When fSynthetic is zero or m_iTr is 3, only
            // the summed advance is kept.
            if ((fSynthetic != 0.0) && (oState.m_iTr != 3))
            {
                oCommand.CommandEnum = GCommandEnum.ShowTextH;
                oCommand.CommandData = new object[] { characters, fSynthetic, oState.m_fTm, oState.m_fCTM, oState.m_iTr, fTOffset };
            }
            else
            {
                oCommand.CommandEnum = GCommandEnum.SkipTextH;
                float fTotalAdvance = 0.0f;

                // Both stored values of each character are summed, then the offset from numbers
                // after the last string is added.
                for (int nJ = 0; nJ < characters.Length; nJ++)
                {
                    ShowTextChar character = characters[nJ];

                    fTotalAdvance += character.Spacing;
                    fTotalAdvance += character.Offset;
                }
                fTotalAdvance = fTotalAdvance + fTOffset;
                oCommand.CommandData = new object[] { fTotalAdvance };
            }
        }
    }
}
