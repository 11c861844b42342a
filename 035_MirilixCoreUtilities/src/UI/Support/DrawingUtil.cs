/*
 * Static drawing helpers for owner-drawn WinForms controls: triangle glyphs built from stacked pen
 * lines, TextRenderer-based measuring and drawing of text (right-justified, clipped, or trimmed
 * with a leading ellipsis), a word wrapper, header height math and a grayscale image drawer. Sizes
 * come from FormsUtil scaling, so they follow screen DPI. DoWordWrap and ProcessWholeWordWrap work
 * as a pair: words are packed greedily per line, and any single word too wide for a line is broken
 * character by character. Text widths measured during wrapping are kept in a static per-Font cache
 * shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Support
{
    public static class DrawingUtil
    {
        /// <summary>
        /// These are scaled once, when the class is first used; as static readonly fields they keep
        /// that value for the rest of the process even if the scale reported by FormsUtil changes
        /// later.
        /// </summary>
        public static readonly int TEXT_BORDER = FormsUtil.ScaleUIHiRes(2);
        public static readonly int BUTTON_SPACER = FormsUtil.ScaleUIHiRes(8);
        public static readonly int HEADER_HEIGHT = FormsUtil.ScaleUIHiRes(27);
        public static readonly int COLLAPSE_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(10);

        /// <summary>
        /// Line-spacing factor applied to the font size in GetStandardTextHeight.
        /// </summary>
        public const float LEADING = 1.15f;

        /// <summary>
        /// Per-Font cache of measured pixel widths for strings, filled by DoWordWrap. It is created
        /// lazily and keyed by the Font object itself, and each inner dictionary is emptied once it
        /// passes 16000 entries.
        /// </summary>
        private static Dictionary<Font, Dictionary<string, int>> s_oWordWrapLookup;
        /// <summary>
        /// Built on first use by DrawImageDisabled and reused for every later call.
        /// </summary>
        private static ImageAttributes s_oDisabledAttributes; 

        public enum DrawingJustificationEnu
        {
            Left,
            Right,
            Center
        }

        public static void DrawTriangle(Graphics pGraphics, Color pColor, TriangleDirectionEnu pDirection, Point pTip, int pLength)
        {
            DrawTriangle(pGraphics, pColor, pDirection, pTip, pLength, false);
        }

        /// <summary>
        /// Each direction is drawn as pLength one-pixel lines that grow by one pixel per side as
        /// they move away from the tip. For example, Left with pLength 4 and tip (10,20) draws
        /// vertical lines at x 10 to 13 spanning y 20±0, ±1, ±2 and ±3, a triangle 4 wide and 7
        /// tall. A direction with no case draws nothing.
        /// </summary>
        public static void DrawTriangle(Graphics pGraphics, Color pColor, TriangleDirectionEnu pDirection, Point pTip, int pLength, bool pScalable)
        {
            Pen oPen = new Pen(pColor);

            // When scalable, the scaled length replaces pLength only if it is larger, so scaling
            // never shrinks the triangle below the requested size.
            if (pScalable)
            {
                int iScaledLength = FormsUtil.ScaleUIHiRes(pLength);
                if (iScaledLength > pLength)
                    pLength = iScaledLength;
            }

            switch (pDirection)
            {
                case (TriangleDirectionEnu.Left):
                    for (int ii = 0; ii < pLength; ii++)
                    {
                        pGraphics.DrawLine(oPen, pTip.X + ii, pTip.Y - ii - 0.1f, pTip.X + ii, pTip.Y + ii);
                    }
                    break;
                case (TriangleDirectionEnu.Right):
                    for (int ii = 0; ii < pLength; ii++)
                    {
                        pGraphics.DrawLine(oPen, pTip.X - ii, pTip.Y - ii - 0.1f, pTip.X - ii, pTip.Y + ii);
                    }
                    break;
                case (TriangleDirectionEnu.Up):
                    for (int ii = 0; ii < pLength; ii++)
                    {
                        pGraphics.DrawLine(oPen, pTip.X - ii - 0.1f, pTip.Y + ii, pTip.X + ii, pTip.Y + ii);
                    }
                    break;
                case (TriangleDirectionEnu.Down):
                    for (int ii = 0; ii < pLength; ii++)
                    {
                        pGraphics.DrawLine(oPen, pTip.X - ii - 0.1f, pTip.Y - ii, pTip.X + ii, pTip.Y - ii);
                    }
                    break;
                // DownRight draws a right triangle. The first line at the tip's X is pLength
                // pixels tall, rising from the tip, and each line one pixel further left is one
                // pixel shorter, so the right angle sits at pTip.
                case (TriangleDirectionEnu.DownRight):
                    for (int ii = 0; ii < pLength; ii++)
                    {
                        pGraphics.DrawLine(oPen, pTip.X - ii, pTip.Y, pTip.X - ii, pTip.Y - (pLength - 1) + ii - 0.1f);
                    }
                    break;

            }

            oPen.Dispose();
        }

        /// <summary>
        /// Bottom-aligns the text inside the header: its box starts at x = offset and y = header
        /// height minus measured text height, so a 27-high header with 15-high text puts the text
        /// at y 12. Only the height is used from headerSize.
        /// </summary>
        public static void DrawHeaderTextLeft(Graphics g, Font font, string text, Size headerSize, int offset,
            Color color)
        {
            Rectangle oHeaderTextBounding = new Rectangle(new Point(offset, 0), headerSize);

            Size oTextSize = TextRenderer.MeasureText(text, font);

            Rectangle oBoundary = new Rectangle(oHeaderTextBounding.X, oHeaderTextBounding.Height - oTextSize.Height, oTextSize.Width,
                oTextSize.Height);
            TextRenderer.DrawText(g, text, font, oBoundary, color);
        }

        /// <summary>
        /// NoPrefix makes '&amp;' count as a literal character instead of a mnemonic marker, so the
        /// measured width matches text drawn with the same flag.
        /// </summary>
        public static Size MeasureText(Font pFont, string pString)
        {
            //Ensures dimensions will be max size if parameters are not defined
            return TextRenderer.MeasureText(pString, pFont, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPrefix);
        }

        /// <summary>
        /// Width is bounded by pWidth and height is left open, so with a wrapping flag in
        /// pAdditionalFlags the returned height grows with the number of wrapped lines.
        /// </summary>
        public static Size MeasureText(Font pFont, string pString, int pWidth, TextFormatFlags pAdditionalFlags = TextFormatFlags.Default)
        {
            return TextRenderer.MeasureText(pString, pFont, new Size(pWidth, int.MaxValue), TextFormatFlags.NoPrefix | pAdditionalFlags);
        }

        /// <summary>
        /// Same as the overload above, but measures against the given Graphics device context.
        /// </summary>
        public static Size MeasureText(Graphics g, Font pFont, string pString, int pWidth, TextFormatFlags pAdditionalFlags = TextFormatFlags.Default)
        {
            return TextRenderer.MeasureText(g, pString, pFont, new Size(pWidth, int.MaxValue), TextFormatFlags.NoPrefix | pAdditionalFlags);
        }


        /// <summary>
        /// location marks the right edge of the text: the box is placed its measured width to the
        /// left of location.X. For example, location.X 200 and a width of 60 give a box from x 140
        /// to 200.
        /// </summary>
        public static void DrawTextRightJustified(Graphics g, Font font, string text, Point location, Color color)
        {
            Size oTextSize = TextRenderer.MeasureText(text, font);
            Rectangle oBoundary = new Rectangle(location.X - oTextSize.Width, location.Y, oTextSize.Width, oTextSize.Height);
            TextRenderer.DrawText(g, text, font, oBoundary, color, TextFormatFlags.NoPrefix | TextFormatFlags.Right);
        }

        public static void DrawText(Graphics g, Font font, string text, Point location, Color color)
        {
            Size oTextSize = TextRenderer.MeasureText(text, font);
            Rectangle oBoundary = new Rectangle(location, oTextSize);
            TextRenderer.DrawText(g, text, font, oBoundary, color);
        }

        public static void DrawText(Graphics g, Font font, string text, Rectangle pBounding, Color color, TextFormatFlags pFlags)
        {
            TextRenderer.DrawText(g, text, font, pBounding, color, pFlags);
        }

        /// <summary>
        /// Trims the start of text instead of the end, so the tail stays visible after a leading
        /// "...". The three TextRenderer ellipsis flags are rejected with ArgumentException because
        /// this method does its own trimming.
        /// </summary>
        public static void DrawTextStartEllipses(Graphics g, Font font, string text, Rectangle pBounding, Color color, TextFormatFlags pFlags)
        {
            if ((pFlags & TextFormatFlags.EndEllipsis) == TextFormatFlags.EndEllipsis)
                throw new ArgumentException("TextFormatFlags.EndEllipsis is not valid for DrawTextStartEllipses");

            if ((pFlags & TextFormatFlags.PathEllipsis) == TextFormatFlags.PathEllipsis)
                throw new ArgumentException("TextFormatFlags.PathEllipsis is not valid for DrawTextStartEllipses");

            if ((pFlags & TextFormatFlags.WordEllipsis) == TextFormatFlags.WordEllipsis)
                throw new ArgumentException("TextFormatFlags.WordEllipsis is not valid for DrawTextStartEllipses");

            //Test if it required any text trimming
            Size oFullSize = TextRenderer.MeasureText(g, text, font, pBounding.Size, pFlags);
            // Text that already fits the bounding width is drawn unchanged with the given flags.
            if(oFullSize.Width <= pBounding.Width)
            {
                //No trimming required, just draw it
                DrawText(g, font, text, pBounding, color, pFlags);
                return;
            }

            //Measure ... (including no padding) so we know how much we need to inset the actual text by
            Size oEllipsesSize = TextRenderer.MeasureText(g, "...", font, pBounding.Size, pFlags | TextFormatFlags.NoPadding);
            // Room for the kept text is the bounding width minus the width of "..." measured
            // without padding; if no room is left, the method draws nothing.
            int iEllipsesWidthDelta = (int)(((float)oEllipsesSize.Width) * 1f);
            int iTextWidth = pBounding.Width - iEllipsesWidthDelta;
            if (iTextWidth > 0)
            {
                string sTextToKeep = text;

                //Algorithm performs a binary treading process (optimised slightly due to no real GDI+ measureing call being required) we are seeing if the start & end are trimmed as we go
                int iStartCharIndex = text.Length / 2;
                // The search starts with the suffix from the middle of text. A suffix that is too
                // wide moves the start forward by half its own length, or by one character once
                // only one remains. The first suffix that fits is then grown backwards one
                // character at a time until the next character would reach iTextWidth. For
                // example, with 40 characters: start 20 is too wide, start 30 fits, then 29, 28
                // and so on are tried, and the last fitting start is kept.
                int iFullSize = 0;
                //When the trim will not work this will eventually becomes 0 and we need to handle that
                while (sTextToKeep.Length > 0)
                {
                    sTextToKeep = text.Substring(iStartCharIndex);

                    Size oTestSize = TextRenderer.MeasureText(g, sTextToKeep, font, pBounding.Size, pFlags);
                    // iFullSize tracks the width of the suffix currently kept; it is used later to
                    // place the "..." just left of that suffix.
                    iFullSize = oTestSize.Width;
                    if (oTestSize.Width < iTextWidth)
                    {
                        //start trimming forwards (the amount we ened to move is volsile in the beginning)
                        while (iStartCharIndex > 0)
                        {
                            iStartCharIndex--;
                            //We can pass this to .Substring
                            string sTestText = text.Substring(iStartCharIndex);
                            //Test
                            Size oTestSizeNew = TextRenderer.MeasureText(g, sTestText, font, pBounding.Size, pFlags);
                            if (oTestSizeNew.Width >= iTextWidth)
                            {
                                //if we are too big then we succeeded
                                break;
                            }

                            //We are still fine so save the values and continue
                            sTextToKeep = sTestText;
                            iFullSize = oTestSizeNew.Width;
                        }
                        break;
                    }

                    //We need to move further into the text
                    if (sTextToKeep.Length > 1)
                    {
                        iStartCharIndex += sTextToKeep.Length / 2;
                    }
                    else
                    {
                        iStartCharIndex++;
                    }
                }

                // The "..." box starts iFullSize plus the ellipsis width to the left of the
                // bounding right edge. The suffix is right-aligned in the strip after the ellipsis
                // width, so the two end up adjacent at the right side.
                if (sTextToKeep.Length > 0)
                {
                    //Its a little bit shifted to the left because GDI+ text insists on being padded	
                    TextRenderer.DrawText(g, "...", font, new Rectangle(pBounding.X + (pBounding.Width - iFullSize - iEllipsesWidthDelta), pBounding.Y, oEllipsesSize.Width, pBounding.Height), color, pFlags | TextFormatFlags.NoPadding);
                    TextRenderer.DrawText(g, sTextToKeep, font, new Rectangle(pBounding.X + iEllipsesWidthDelta, pBounding.Y, iTextWidth, pBounding.Height), color, pFlags | TextFormatFlags.Right);
                }
            }
        }

        public static void DrawText(Graphics g, Font pFont, string pString, Rectangle pBoundingBox, Color pColor, bool pEndEllipses, bool pVerticalCenter)
        {
            DrawText(g, pFont, pString, pBoundingBox, pColor, pEndEllipses, pVerticalCenter, false);
        }

        /// <summary>
        /// Without end ellipses, the text is clipped to pBoundingBox by intersecting the Graphics
        /// clip, and the saved clip is restored afterwards. With end ellipses, TextRenderer trims
        /// to the box instead, so the clip is left alone.
        /// </summary>
        public static void DrawText(Graphics g, Font pFont, string pString, Rectangle pBoundingBox, Color pColor, bool pEndEllipses, bool pVerticalCenter, bool pRight)
        {
            TextFormatFlags eFlags = TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsTranslateTransform;

            if (pEndEllipses)
                eFlags |= TextFormatFlags.EndEllipsis;

            eFlags |= TextFormatFlags.PreserveGraphicsClipping;

            // Top-aligned text is pushed down by TEXT_BORDER, while vertically centred text needs
            // no offset, so the buffer drops to 0. The box height is not reduced by the offset, so
            // the drawing box extends TEXT_BORDER below pBoundingBox.
            int iTextBuffer = TEXT_BORDER;

            if (pVerticalCenter)
            {
                eFlags |= TextFormatFlags.VerticalCenter;
                iTextBuffer = 0;
            }

            if (pRight)
                eFlags |= TextFormatFlags.Right;
            else
                eFlags |= TextFormatFlags.Default;

            Region r = null;
            if (!pEndEllipses)
            {
                r = g.Clip;
                g.IntersectClip(pBoundingBox);
            }
            TextRenderer.DrawText(g, pString, pFont, new Rectangle(pBoundingBox.X, pBoundingBox.Y + iTextBuffer, pBoundingBox.Width, pBoundingBox.Height), pColor, eFlags);
            if (!pEndEllipses)
            {
                g.Clip = r;
                r.Dispose();
            }
        }

        /// <summary>
        /// Draws pImage in a 20x20 box scaled by FormsUtil, vertically centred in pBoundingBox, and
        /// returns that box. Left places it one button width plus pIndent in from the left edge,
        /// Right places it two button widths plus pIndent in from the right edge, and Center
        /// centres it horizontally.
        /// </summary>
        public static Rectangle DrawLockButton(Graphics g, RectangleF pBoundingBox, DrawingJustificationEnu pJustification, Image pImage, int pIndent)
        {
            int iButtonWidth = FormsUtil.ScaleUIHiRes(20);
            int iButtonHeight = FormsUtil.ScaleUIHiRes(20);
            float iX = 0;
            float iY = 0;

            switch (pJustification)
            {
                case (DrawingJustificationEnu.Left):
                    iX = iButtonWidth + pIndent + pBoundingBox.X;
                    iY = pBoundingBox.Y + ((pBoundingBox.Height - iButtonHeight) / 2);
                    break;
                case (DrawingJustificationEnu.Center):
                    iX = pBoundingBox.X + ((pBoundingBox.Width - iButtonWidth) / 2);
                    iY = pBoundingBox.Y + ((pBoundingBox.Height - iButtonHeight) / 2);
                    break;
                case (DrawingJustificationEnu.Right):
                    iX = pBoundingBox.Width - (iButtonWidth * 2) - pIndent + pBoundingBox.X;
                    iY = pBoundingBox.Y + ((pBoundingBox.Height - iButtonHeight) / 2);
                    break;
            }

            // The float position is rounded to whole pixels; Math.Round's default rounds a halfway
            // value to even, so a centred X of 10.5 becomes 10.
            Rectangle oButtonRect = new Rectangle((int)Math.Round(iX), (int)Math.Round(iY), iButtonWidth, iButtonHeight);
            g.DrawImage(pImage, oButtonRect);
            return oButtonRect;
        }

        /// <summary>
        /// Splits on '\r' only, so a CR LF pair leaves the LF at the start of the next piece. Null
        /// or empty input yields one empty line.
        /// </summary>
        public static string[] DoWordWrapLineReturnsOnly(string pString)
        {
            if (string.IsNullOrEmpty(pString))
                return new string[] {""};

            return pString.Split(new[] { '\r' });
        }

        public static string[] DoWordWrap(Font pFont, string pString, int pWidth)
        {
            return DoWordWrap(pFont, pString, pWidth, 0, 0, 0);
        }
        
        // I would certainly rather have a line break inside of an existing line than overlapping text... Yikes
        public static string[] DoWordWrap(Font pFont, string pString, int pWidth, int pFirstLineOffset, int pOffset, int pRecursiveIndex)
        {
            // Null or empty input returns one empty line rather than none.
            if (string.IsNullOrEmpty(pString))
                return new string[] { "" };

            List<string> arrOutput = new List<string>();

            // Text is split on CR and LF with empty pieces dropped, so blank lines vanish. Several
            // pieces are each wrapped by a recursive call, so only a single piece reaches the word
            // packing below.
            string[] arrChunks = pString.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

            if (arrChunks.Length == 1)
            {
                if (s_oWordWrapLookup == null)
                {
                    s_oWordWrapLookup = new Dictionary<Font, Dictionary<string, int>>();
                }
                Dictionary<string, int> oFontDict;
                if (!s_oWordWrapLookup.TryGetValue(pFont, out oFontDict))
                {
                    oFontDict = new Dictionary<string, int>();
                    s_oWordWrapLookup[pFont] = oFontDict;
                }
                int iLength;

                // Widths come from the cache when present. New measurements are stored only for
                // strings under 128 characters, which keeps long lines out of the cache.
                if (!oFontDict.TryGetValue(arrChunks[0], out iLength))
                {
                    iLength = TextRenderer.MeasureText(arrChunks[0], pFont).Width;
                    if (arrChunks[0].Length < 128)
                    {
                        oFontDict[arrChunks[0]] = iLength;
                    }
                }

                // Fast path: the whole piece is returned as one line when it is narrower than the
                // available room. With pRecursiveIndex 0 that room is pWidth minus
                // pFirstLineOffset; otherwise it is the full pWidth. For example, with width 300,
                // first-line offset 40 and a measured 250, 250 < 260, so no wrapping happens.
                if (pRecursiveIndex == 0)
                {
                    if (iLength < (pWidth - pFirstLineOffset))
                    {
                        return new[] {arrChunks[0]};
                    }
                }
                else
                {
                    if (iLength < pWidth)
                    {
                        return new[] {arrChunks[0]};
                    }
                }

                // Splitting on single spaces keeps empty words for runs of spaces, so the joined
                // test string keeps their spacing: "a  b" rebuilds as "a", then "a ", then "a  b".
                string[] arrWords = arrChunks[0].Split(new[] { ' ' });

                string sTempString = "";
                // bNewLine is true at the start and right after a line is flushed, meaning
                // sTempString holds at most one word whose own width has not yet been checked
                // against the line.
                bool bNewLine = true;

                // For example, with room for about 10 characters, "one two three" builds "one
                // two", overflows on "three", outputs "one two" and carries "three". After the
                // loop, the carried word is checked and then added.
                for (int ii = 0; ii < arrWords.Length; ii++)
                {
                    string sWordToAdd = arrWords[ii];

                    string sTestString = sTempString;
                    if (!string.IsNullOrEmpty(sTestString))
                        sTestString += " ";
                    sTestString += sWordToAdd;

                    if (!oFontDict.TryGetValue(sTestString, out iLength))
                    {
                        iLength = TextRenderer.MeasureText(sTestString, pFont).Width;
                        if (sTestString.Length < 128)
                        {
                            oFontDict[sTestString] = iLength;
                        }
                    }

                    // The first output line of a top-level call loses pFirstLineOffset. Every
                    // later line, and every line of a call with a non-zero pRecursiveIndex, loses
                    // pOffset instead.
                    int iTargetLength = pWidth;
                    if (arrOutput.Count == 0 && pRecursiveIndex == 0)
                        iTargetLength -= pFirstLineOffset;
                    else
                        iTargetLength -= pOffset;

                    // On overflow right after words were accepted (bNewLine false), the current
                    // line goes to output and the word starts the next line. When bNewLine is set,
                    // the pending text is a single unchecked word that may be too wide on its own,
                    // so ProcessWholeWordWrap breaks it into character chunks and returns the
                    // leftover.
                    if (iLength > iTargetLength)
                    {
                        if (bNewLine)
                        {
                            bool bSkipOutput = false;
                            string sSplittingText;
                            // An empty sTempString means the current word alone overflows an empty
                            // first line, so that word itself is split. Otherwise the carried word
                            // is split, and --ii retries the current word against the leftover
                            // with bNewLine cleared, so the retry takes the normal path.
                            if (string.IsNullOrEmpty(sTempString))
                            {
                                sSplittingText = sTestString;
                            }
                            else
                            {
                                sSplittingText = sTempString;
                                bSkipOutput = true;
                            }
                            sTempString = ProcessWholeWordWrap(sSplittingText, arrOutput, pFont, pWidth, pOffset,
                                ref iTargetLength);

                            if (bSkipOutput)
                            {
                                bNewLine = false;
                                --ii;
                                continue;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(sTempString))
                                arrOutput.Add(sTempString);

                            sTempString = sWordToAdd;
                        }
                        bNewLine = true;
                    }
                    else
                    {
                        sTempString = sTestString;
                        bNewLine = false;
                    }
                    // This font's dictionary is cleared once it holds more than 16000 entries,
                    // which bounds the cache size.
                    if (oFontDict.Count > 16000)
                    {
                        oFontDict.Clear();
                    }
                }
                
                // A word carried over by the last overflow was never checked on its own, so it is
                // passed through ProcessWholeWordWrap before the remaining text becomes the final
                // line.
                if (bNewLine && !string.IsNullOrEmpty(sTempString))
                {
                    int iTargetLength = pWidth;
                    if (arrOutput.Count == 0 && pRecursiveIndex == 0)
                        iTargetLength -= pFirstLineOffset;
                    else
                        iTargetLength -= pOffset;

                    sTempString = ProcessWholeWordWrap(sTempString, arrOutput, pFont, pWidth, pOffset, ref iTargetLength);
                }
                if (!string.IsNullOrEmpty(sTempString))
                    arrOutput.Add(sTempString);

            }
            else
            {
                // Each piece gets the same pRecursiveIndex, so with index 0 every piece applies
                // pFirstLineOffset to its own first line. The results are concatenated in order.
                int iLineIndex = 0;
                foreach (string sString in arrChunks)
                {
                    arrOutput.AddRange(DoWordWrap(pFont, sString, pWidth, pFirstLineOffset, pOffset, pRecursiveIndex));
                    iLineIndex++;
                }
            }

            return arrOutput.ToArray();
        }

        /// <summary>
        /// Breaks pWholeWord into lines of characters that fit, appends each full line to pLines,
        /// and returns the leftover (or string.Empty). pTargetWidth starts as the room for the
        /// current line and is reset to pWidth minus pOffset after each break, and the caller sees
        /// that reset value.
        /// </summary>
        private static string ProcessWholeWordWrap(string pWholeWord, List<string> pLines, Font pFont, int pWidth, int pOffset, ref int pTargetWidth)
        {
            //This could either be >1 world or a word that is just too long in which case we need to do a character by character wordwrap in order to fit it.
            int iStartingPoint;
            Size oSize;

            do
            {
                if (pWholeWord.Length == 0)
                    return string.Empty;

                // When pLines already has lines, the first character is taken without measuring,
                // so each pass puts at least one character on a line and the loop always advances.
                // With an empty pLines, a first character wider than the room yields an empty
                // line, and the next pass then starts at 1.
                iStartingPoint = pLines.Count != 0 ? 1 : 0;
                string sTempString = iStartingPoint > 0 ? new string(pWholeWord[0], 1) : string.Empty;
                bool bNewLine = false;
                for (; iStartingPoint < pWholeWord.Length; iStartingPoint++)
                {
                    string sTestString = sTempString + pWholeWord[iStartingPoint];
                    oSize = TextRenderer.MeasureText(sTestString, pFont);
                    // Characters are added while the measured width stays within pTargetWidth; the
                    // first character that would exceed it ends the line before it.
                    if (oSize.Width > pTargetWidth)
                    {
                        bNewLine = true;
                        break;
                    }
                    sTempString = sTestString;
                }

                if (bNewLine)
                {
                    pLines.Add(sTempString);
                    pWholeWord = pWholeWord.Substring(iStartingPoint);
                    pTargetWidth = pWidth;
                    pTargetWidth -= pOffset;
                    // The loop repeats only while the leftover is at least as wide as the
                    // continuation room. A narrower leftover is returned to the caller as the
                    // start of its next line.
                    oSize = TextRenderer.MeasureText(pWholeWord, pFont);
                }
                else
                {
                    // If every character fits, the word is returned whole and nothing is added to
                    // pLines.
                    return pWholeWord;
                }
            } while (oSize.Width >= pTargetWidth);

            return pWholeWord;
        }

        /// <summary>
        /// Scales a height based on font size by the screen DPI: above 120 DPI the divisor is 96,
        /// otherwise it is 72. For example, 144 DPI gives a factor of 1.5, so a 10 pt font yields
        /// ceil(1.5 × (10 × 1.15 + 2 × TEXT_BORDER)), while 96 DPI gives 96/72, about 1.33.
        /// </summary>
        public static int GetStandardTextHeight(Font pFont)
        {
            int g_resolution = FormsUtil.ScreenDPI.Width;
            // set the resolution on a per monitor basis
            float g_dpi = g_resolution > 120 ? 96.0f : 72.0f;

            return (int)Math.Ceiling((g_resolution / g_dpi) * (pFont.Size * LEADING + (2 * TEXT_BORDER)));
        }
        /// <summary>
        /// The header is as tall as the larger of the standard text height and the image height
        /// plus a scaled 4-pixel margin.
        /// </summary>
        public static int GetHeaderHeight(Font pFont, int pImageHeight)
        {
            int iFontHeight = GetStandardTextHeight(pFont);
            int iImageHeight = pImageHeight + FormsUtil.ScaleUIHiRes(4);
            return (Math.Max(iFontHeight, iImageHeight));
        }
        /// <summary>
        /// Uses the small image size from FormsUtil as the image height.
        /// </summary>
        public static int GetHeaderHeightSmall(Font pFont)
        {
            return GetHeaderHeight(pFont, FormsUtil.ImageScalingSizeSmall.Height);
        }

        public static void DrawImageDisabled(Graphics pGraphics, Image pImage, Rectangle pBounds)
        {
            if ( s_oDisabledAttributes == null ){

                // In this ColorMatrix, the first three rows give the R, G and B inputs the same
                // weight in each of the R, G and B outputs, so every output pixel has equal
                // channels (gray). Alpha passes through unchanged, and the last row adds the same
                // offset to each colour channel.
                float[][] array = 
                    {
                    new float[] { 0.2125f, 0.2125f, 0.2125f, 0.0f, 0.0f },
                    new float[] { 0.2577f, 0.2577f, 0.2577f, 0.0f, 0.0f },
                    new float[] { 0.0361f, 0.0361f, 0.0361f, 0.0f, 0.0f },
                    new float[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.0f },
                    new float[] { 0.38f, 0.38f, 0.38f, 0.0f, 1.0f }
                };
 
                ColorMatrix colorMatrix = new ColorMatrix(array);
                s_oDisabledAttributes = new ImageAttributes();
                s_oDisabledAttributes.ClearColorKey();
                s_oDisabledAttributes.SetColorMatrix(colorMatrix);
            }

            //Could have caching but the other ways of doing this are all dependent on DPI and its a lot of painting code to actually manage
            Size oSize = pImage.Size;
            // The whole source image, measured in pixels, is drawn scaled into pBounds through the
            // cached attributes.
            pGraphics.DrawImage(pImage, pBounds, 0, 0, oSize.Width, oSize.Height, GraphicsUnit.Pixel, s_oDisabledAttributes);
        }

        /// <summary>
        /// ArrowDirection values without a matching case map to Right.
        /// </summary>
        public static TriangleDirectionEnu ToTriangleDirectionEnu(this ArrowDirection dir)
        {
            switch (dir)
            {
                case ArrowDirection.Up:     
                    return TriangleDirectionEnu.Up;
                case ArrowDirection.Down:   
                    return TriangleDirectionEnu.Down;
                case ArrowDirection.Left:  
                    return TriangleDirectionEnu.Left;
                case ArrowDirection.Right:
                    return TriangleDirectionEnu.Right;
                default:
                    return TriangleDirectionEnu.Right;
            }
        }
    }
}
