/*
 * Static WinForms drawing helpers built on TextRenderer and GDI+: filled triangles drawn line by
 * line, text measured and placed (bottom-aligned, right-justified, clipped, or shortened with a
 * leading ellipsis), a lock image placed in a box, header and text heights derived from screen
 * DPI, and a gray rendition of disabled images. DoWordWrap breaks text into lines that fit a pixel
 * width, first at line returns, then at spaces, and hands words too wide for a line to
 * ProcessWholeWordWrap, which cuts them by character. Measured widths are cached per font in a
 * static dictionary, and the disabled-image attributes are built once and reused, so both are
 * shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Support {
    public static class DrawingUtil {
        /// <summary>
        /// an odd default size for vertical margin
        /// </summary>
        public readonly static int TEXT_BORDER = FormsUtil.ScaleUIHiRes(2);  
        public readonly static int BUTTON_SPACER = FormsUtil.ScaleUIHiRes(8);  
        /// <summary>
        /// A default size to use for the header's height
        /// </summary>
        public readonly static int HEADER_HEIGHT = FormsUtil.ScaleUIHiRes(27);
        public readonly static int COLLAPSE_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(10);

        /// <summary>
        /// Normal text leading is about 17 pixels at 1440p (dpi 120) using 12 point Helvetica or Arial (13.6, 11.3, etc.)
        /// </summary>
        public const float LEADING = 1.15f;

        /// <summary>
        /// Per-font cache of measured widths keyed by the exact string, created on the first
        /// DoWordWrap call; only strings under 128 characters are stored, and a font's table is
        /// cleared once it grows past 16000 entries.
        /// </summary>
        private static Dictionary<Font, Dictionary<string, int>> s_oWordWrapLookup;
        /// <summary>
        /// Built on the first DrawImageDisabled call and reused by every later one.
        /// </summary>
        private static ImageAttributes s_oDisabledAttributes = null;

        public static void DrawTriangle(System.Drawing.Graphics pGraphics, Color pColor, TriangleDirectionEnu pDirection, Point pTip, int pLength) {
            DrawTriangle(pGraphics, pColor, pDirection, pTip, pLength, false);
        }
        /// <summary>
        /// The scalable flag can only enlarge the triangle: the scaled length replaces pLength only
        /// when it is larger. Each case draws pLength parallel lines, line i being i pixels from
        /// the tip and running from -i to +i across it, so pLength 4 gives lines covering 1, 3, 5
        /// and 7 pixels, a filled isosceles triangle.
        /// </summary>
        public static void DrawTriangle(System.Drawing.Graphics pGraphics, Color pColor, TriangleDirectionEnu pDirection, Point pTip, int pLength, bool pScalable) {
            Pen lPen = new Pen(pColor);

            if (pScalable) {
                int lScaled = FormsUtil.ScaleUIHiRes(pLength);
                if (lScaled > pLength) {
                    pLength = lScaled;
                }
            }

            switch (pDirection) {
                case TriangleDirectionEnu.Left:
                    for (int i = 0; i < pLength; i++) {
                        // The 0.1 pixel nudge keeps the first line, where i is 0, from having zero
                        // length.
                        pGraphics.DrawLine(lPen, pTip.X + i, pTip.Y - i - 0.1f, pTip.X + i, pTip.Y + i);
                    }
                    break;
                // Right mirrors Left by stepping columns leftward from the tip; Up steps rows
                // downward and Down steps rows upward, so the tip always points in the named
                // direction.
                case TriangleDirectionEnu.Right:
                    for (int i = 0; i < pLength; i++) {
                        pGraphics.DrawLine(lPen, pTip.X - i, pTip.Y - i - 0.1f, pTip.X - i, pTip.Y + i);
                    }
                    break;
                case TriangleDirectionEnu.Up:
                    for (int i = 0; i < pLength; i++) {
                        pGraphics.DrawLine(lPen, pTip.X - i - 0.1f, pTip.Y + i, pTip.X + i, pTip.Y + i);
                    }
                    break;
                case TriangleDirectionEnu.Down:
                    for (int i = 0; i < pLength; i++) {
                        pGraphics.DrawLine(lPen, pTip.X - i - 0.1f, pTip.Y - i, pTip.X + i, pTip.Y - i);
                    }
                    break;
                // DownRight steps columns leftward from the tip, each rising from the tip's row by
                // pLength-1-i pixels, so the first column is full height and the last is a single
                // point, giving a right triangle with its square corner at the tip.
                case TriangleDirectionEnu.DownRight:
                    for (int i = 0; i < pLength; i++) {
                        pGraphics.DrawLine(lPen, pTip.X - i, pTip.Y, pTip.X - i, (pTip.Y - (pLength - 1)) + i - .1f);
                    }
                    break;
            }
            lPen.Dispose();
        }

        /// <summary>
        /// Text starts at X = offset and is bottom-aligned to headerSize.Height; the header width
        /// never limits the text rectangle. With a header 27 tall and text measuring 17, the text
        /// is drawn at Y = 10.
        /// </summary>
        public static void DrawHeaderTextLeft(System.Drawing.Graphics g,Font font, string text, Size headerSize, int offset, Color color) {
            Rectangle oBounding = new Rectangle(new Point(offset,0),headerSize);
            Size s = TextRenderer.MeasureText(text, font);
            Rectangle lTextRect = new Rectangle(oBounding.X, oBounding.Height - s.Height, s.Width, s.Height);

            TextRenderer.DrawText(g, text, font, lTextRect, color);
        }


        /// <summary>
        /// NoPrefix makes '&amp;' measure as a literal character instead of a mnemonic marker, and
        /// the unbounded size leaves nothing to constrain the result.
        /// </summary>
        public static Size MeasureText(Font pFont, string pString) {
            return TextRenderer.MeasureText(pString, pFont, new Size(int.MaxValue, int.MaxValue),  TextFormatFlags.NoPrefix);
        }
        /// <param name="pAdditionalFlags">No flags by default, TextFormatFlags.NoPadding, for instance, would allow for more compact sizing</param>
        public static Size MeasureText(Font pFont, string pString, int pWidth, TextFormatFlags pAdditionalFlags = 0) {
            // Height stays unbounded, so pWidth is the only limit on the measured block.
            return TextRenderer.MeasureText(pString, pFont, new Size(pWidth, int.MaxValue), TextFormatFlags.NoPrefix | pAdditionalFlags);
        }
        /// <param name="pAdditionalFlags">No flags by default, TextFormatFlags.NoPadding, for instance, would allow for more compact sizing</param>
        public static Size MeasureText(System.Drawing.Graphics g, Font pFont, string pString, int pWidth, TextFormatFlags pAdditionalFlags = 0) {
            // Same as the previous overload but measures against the given Graphics rather than
            // the screen.
            return TextRenderer.MeasureText(g, pString, pFont, new Size(pWidth, int.MaxValue), TextFormatFlags.NoPrefix | pAdditionalFlags);
        }

        /// <summary>
        /// location is the right edge of the text: the rectangle starts the measured width to its
        /// left, and the Right flag keeps the text against that edge.
        /// </summary>
        public static void DrawTextRightJustified(System.Drawing.Graphics g, Font font, string text, Point location, Color color) {
            Size s = TextRenderer.MeasureText(text, font);
            Rectangle lTextBounding = new Rectangle(location.X - s.Width, location.Y, s.Width, s.Height);

            TextRenderer.DrawText(g, text, font, lTextBounding, color, TextFormatFlags.NoPrefix | TextFormatFlags.Right);
        }

        public static void DrawText(System.Drawing.Graphics g, Font font, string text, Point location, Color color) {
            // The rectangle is exactly the measured size at location, and default flags are used,
            // so '&' is handled as a prefix here.
            Size s = TextRenderer.MeasureText(text, font);
            Rectangle lTextBounding = new Rectangle(location, s);

            TextRenderer.DrawText(g, text, font, lTextBounding, color);
        }

        public static void DrawText(System.Drawing.Graphics g, Font font, string text, Rectangle pBounding, Color color, TextFormatFlags pFlags) {
            TextRenderer.DrawText(g, text, font, pBounding, color, pFlags);
        }

        /// <summary>
        /// Keeps the end of the text and replaces its start with "...", which is why the three
        /// built-in ellipsis flags are rejected. Text that already fits the box is drawn unchanged
        /// through DrawText.
        /// </summary>
        public static void DrawTextStartEllipses(System.Drawing.Graphics g, Font font, string text, Rectangle pBounding, Color color, TextFormatFlags pFlags) {
            if ((pFlags & TextFormatFlags.EndEllipsis) == TextFormatFlags.EndEllipsis) {
                throw new ArgumentException("TextFormatFlags.EndEllipsis is not valid for DrawTextStartEllipses");
            }
            if ((pFlags & TextFormatFlags.PathEllipsis) == TextFormatFlags.PathEllipsis) {
                throw new ArgumentException("TextFormatFlags.PathEllipsis is not valid for DrawTextStartEllipses");
            }
            if ((pFlags & TextFormatFlags.WordEllipsis) == TextFormatFlags.WordEllipsis) {
                throw new ArgumentException("TextFormatFlags.WordEllipsis is not valid for DrawTextStartEllipses");
            }

            Size lMeasured = TextRenderer.MeasureText(g, text, font, pBounding.Size, pFlags);
            if (lMeasured.Width <= pBounding.Width) {
                DrawText(g, font, text, pBounding, color, pFlags);
                return;
            }
            // The ellipsis is measured with NoPadding; lRemaining is the width left for the kept
            // tail. When the ellipsis alone fills the box, nothing at all is drawn.
            Size lEllipsisSize = TextRenderer.MeasureText(g,"...", font, pBounding.Size, pFlags | TextFormatFlags.NoPadding);
            
            int lEllipsisWidth = (int)(lEllipsisSize.Width * 1f);
            int lRemaining = pBounding.Width - lEllipsisWidth;
            if (lRemaining > 0) {
                string lToDraw = text;
                // Search for where the kept tail should start: begin at the middle, jump forward
                // by half the current tail while it is too wide, then step back one character at a
                // time once it fits. For 40 characters: start 20; if 20 characters are too wide,
                // start 30; if those 10 fit, try 29, 28 and so on.
                int lStart = text.Length / 2;
                int lMeasuredWidth = 0;
                while (lToDraw.Length > 0) {
                    lToDraw = text.Substring(lStart);
                    Size lToMeasure = TextRenderer.MeasureText(g, lToDraw, font, pBounding.Size, pFlags);
                    lMeasuredWidth = lToMeasure.Width;
                    // Strictly narrower than lRemaining counts as fitting.
                    if (lToMeasure.Width < lRemaining) {
                        // too small, go back one, this is kind of annoying, but measuring
                        // using the characters length doesn't work for this
                        while (lStart > 0) {
                            lStart--;
                            string t = text.Substring(lStart);
                            lToMeasure = TextRenderer.MeasureText(g, t, font, pBounding.Size, pFlags);
                            // Stops before the first tail that reaches lRemaining, so lToDraw and
                            // lMeasuredWidth keep the widest tail that still fits.
                            if (lToMeasure.Width >= lRemaining) {
                                break;
                            }
                            lToDraw = t;
                            lMeasuredWidth = lToMeasure.Width;
                        }
                        break;
                    } else {
                        // Still too wide: skip half of the current tail, or one character when
                        // only one remains, so the loop always moves toward the end of the text.
                        if (lToDraw.Length > 1) {
                            lStart += lToDraw.Length / 2;
                        } else {
                            lStart++;
                        }
                    }
                }                

                // If the start ran past the end, the tail is empty and nothing is drawn.
                if (lToDraw.Length > 0) {
                    // The ellipsis sits just left of where the right-aligned tail begins; the tail
                    // is drawn right-aligned in the box area after the ellipsis width.
                    TextRenderer.DrawText(g, "...", font, new Rectangle(pBounding.X + (pBounding.Width - lMeasuredWidth - lEllipsisWidth), pBounding.Y, lEllipsisSize.Width, pBounding.Height), color, pFlags | TextFormatFlags.NoPadding);
                    TextRenderer.DrawText(g, lToDraw, font, new Rectangle(pBounding.X + lEllipsisWidth, pBounding.Y, lRemaining, pBounding.Height), color, pFlags | TextFormatFlags.Right);
                }
            }
        }

        public static void DrawText(System.Drawing.Graphics g, Font pFont, string pString, Rectangle pBoundingBox, Color pColor, bool pEndEllipses, bool pVerticalCenter) {
            DrawText(g, pFont, pString, pBoundingBox, pColor, pEndEllipses, pVerticalCenter, false);
        }

        /// <summary>
        /// PreserveGraphicsTranslateTransform and PreserveGraphicsClipping make TextRenderer honour
        /// the Graphics translation and clip region.
        /// </summary>
        public static void DrawText(System.Drawing.Graphics g, Font pFont, string pString, Rectangle pBoundingBox, Color pColor, bool pEndEllipses, bool pVerticalCenter, bool pRight) {
            TextFormatFlags lFlags = TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsTranslateTransform;
            if (pEndEllipses) {
                lFlags |= TextFormatFlags.EndEllipsis;
            }
            lFlags |= TextFormatFlags.PreserveGraphicsClipping;
            // Without vertical centering the text is moved down TEXT_BORDER pixels, but the
            // rectangle keeps its full height, so its bottom can reach past the box by that
            // amount.
            int rVertTextAdjust = TEXT_BORDER;
            if (pVerticalCenter) {
                lFlags |= TextFormatFlags.VerticalCenter;
                rVertTextAdjust = 0;
            }
            if (pRight) {
                lFlags |= TextFormatFlags.Right;
            } else {
                lFlags |= TextFormatFlags.Left;
            }
            Region lSaveClip = null;

            // Without an end ellipsis, text wider than the box would spill out, so the clip is
            // narrowed to the box for the draw and the saved region is put back and disposed
            // afterwards.
            if (!pEndEllipses) {
                lSaveClip = g.Clip;
                g.IntersectClip(pBoundingBox);
            }
            TextRenderer.DrawText(g, pString, pFont, new Rectangle(pBoundingBox.X, pBoundingBox.Y + rVertTextAdjust, pBoundingBox.Width, pBoundingBox.Height), pColor, lFlags);
            if (!pEndEllipses) {
                g.Clip = lSaveClip;
                lSaveClip.Dispose();
            }
        }

        /// <summary>
        /// The 20 by 20 image is vertically centred in the box. For a box at X 0 that is 200 wide,
        /// an indent of 5 and an unscaled size of 20: Left gives X 25 (one image width plus
        /// indent), Center X 90, Right X 155 (200 - 40 - 5). The rounded rectangle is returned so
        /// callers know where the image was drawn.
        /// </summary>
        public static Rectangle DrawLockButton(System.Drawing.Graphics g, RectangleF pBoundingBox, DrawingJustificationEnu pJustification, Image pImage, int pIndent) {
            int lWidth = FormsUtil.ScaleUIHiRes(20);
            int lHeight = FormsUtil.ScaleUIHiRes(20);
            float lX = 0;
            float lY = 0;
            switch (pJustification) {
                case DrawingJustificationEnu.Left:
                    lX = lWidth + pIndent + pBoundingBox.X;
                    lY = pBoundingBox.Y + (pBoundingBox.Height - lHeight) / 2f;
                    break;
                case DrawingJustificationEnu.Center:
                    lX = (pBoundingBox.Width - lWidth) / 2f + pBoundingBox.X;
                    lY = pBoundingBox.Y + (pBoundingBox.Height - lHeight) / 2f;
                    break;
                case DrawingJustificationEnu.Right:
                    lX = pBoundingBox.Width - lWidth*2 - pIndent + pBoundingBox.X;
                    lY = pBoundingBox.Y + (pBoundingBox.Height - lHeight) / 2f;
                    break;
            }
            Rectangle lTarget = new Rectangle((int)Math.Round(lX), (int)Math.Round(lY), lWidth, lHeight);
            g.DrawImage(pImage, lTarget);
            return lTarget;
        }

        /// <summary>
        /// Only performs word wrap operations for \r line returns
        /// </summary>
        public static string[] DoWordWrapLineReturnsOnly(string pString) {
            // Null or empty input yields a single empty line, so callers always get at least one
            // entry. Only '\r' splits, so any '\n' stays inside the returned lines.
            if (string.IsNullOrEmpty(pString)) {
                return new string[] { "" };
            }

            return pString.Split('\r');
        }

        public static string[] DoWordWrap(Font pFont, string pString, int pWidth) {
            return DoWordWrap(pFont, pString, pWidth, 0, 0, 0);
        }

        /// <summary>
        /// pFirstLineOffset narrows only the first line, pOffset every later one. A non-zero
        /// pRecursiveIndex makes every line, the first included, use pOffset, and makes the early
        /// fit check compare against the full pWidth.
        /// </summary>
        public static string[] DoWordWrap(Font pFont, string pString, int pWidth, int pFirstLineOffset, int pOffset, int pRecursiveIndex) {
            if (string.IsNullOrEmpty(pString)) {
                return new string[] { "" };
            }
            List<string> rReturnValue = new List<string>();
            // RemoveEmptyEntries means "\r\n" counts as one break and blank lines vanish:
            // "a\r\n\r\nb" gives two segments.
            string[] lStart = pString.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            if (lStart.Length == 1) {
                if (s_oWordWrapLookup == null) {
                    s_oWordWrapLookup = new Dictionary<Font, Dictionary<string, int>>();
                }
                if (!s_oWordWrapLookup.TryGetValue(pFont, out Dictionary<string, int> rFontLookup)) {
                    rFontLookup = new Dictionary<string, int>();
                    s_oWordWrapLookup[pFont] = rFontLookup;
                }
                // A cached width is reused; new widths are stored only for strings under 128
                // characters.
                if (!rFontLookup.TryGetValue(lStart[0], out int lMeasure)) {
                    lMeasure = TextRenderer.MeasureText(lStart[0], pFont).Width;
                    if (lStart[0].Length < 128) {
                        rFontLookup[lStart[0]] = lMeasure;
                    }
                }
                // Fast path: a segment strictly narrower than its allowed width comes back as a
                // single line.
                if (pRecursiveIndex == 0) {
                    if (lMeasure < pWidth - pFirstLineOffset) {
                        return new string[] { lStart[0] };
                    }
                } else {
                    if (lMeasure < pWidth) {
                        return new string[] { lStart[0] };
                    }
                }
                // Splits on single spaces, so runs of spaces give empty elements that are joined
                // back in with their spaces.
                string[] lElements = lStart[0].Split((char)' ');
                string lRemaining = "";
                // True while the pending line, if any, was started by one word not yet checked
                // against the width, so it may still need cutting by character.
                bool lWholeWord = true;
                for (int i = 0; i < lElements.Length; i++) {
                    string lElement = lElements[i];
                    string lTest = lRemaining;
                    if (!string.IsNullOrEmpty(lTest)) {
                        lTest += " ";
                    }
                    lTest += lElement;
                    if (!rFontLookup.TryGetValue(lTest, out lMeasure)) {
                        lMeasure = TextRenderer.MeasureText(lTest, pFont).Width;
                        if (lTest.Length < 128) {
                            rFontLookup[lTest] = lMeasure;
                        }
                    }
                    int lEffectiveWidth = pWidth;
                    if (rReturnValue.Count == 0 && pRecursiveIndex == 0) {
                        lEffectiveWidth -= pFirstLineOffset;
                    } else {
                        lEffectiveWidth -= pOffset;
                    }
                    // The candidate line overflows. If the pending text came from a single word it
                    // goes to ProcessWholeWordWrap, which cuts it if needed; otherwise the pending
                    // line is emitted and the current word starts the next one.
                    if (lMeasure > lEffectiveWidth) {
                        if (lWholeWord) {
                            bool lContinue = false;
                            string lToMeasure;
                            // this is a long word, break it up 
                            if (string.IsNullOrEmpty(lRemaining)) {
                                lToMeasure = lTest;
                            } else {
                                lToMeasure = lRemaining;
                                lContinue = true;
                            }
                            lRemaining = ProcessWholeWordWrap(lToMeasure, rReturnValue, pFont, pWidth, pOffset, ref lEffectiveWidth);

                            // The pending word was processed instead of the current one, so the
                            // same word is retried with lWholeWord false, which sends it down the
                            // normal wrap branch.
                            if (lContinue) {
                                lWholeWord = false;
                                i--;
                                continue;
                            }                            
                        } else {
                            if (!string.IsNullOrEmpty(lRemaining)) {
                                rReturnValue.Add(lRemaining);
                            }
                            lRemaining = lElement;
                        }
                        lWholeWord = true;
                    } else {
                        lRemaining = lTest;
                        lWholeWord = false;
                    }
                    // Keeps each font's cache bounded during long texts.
                    if (rFontLookup.Count > 16000) {
                        rFontLookup.Clear();
                    }
                }
                // A last line that is a single word left unchecked is cut by character as well,
                // using the same first-line or later-line width rule.
                if (lWholeWord && !string.IsNullOrEmpty(lRemaining)) {
                    // this is a long word, break it up 
                    int lEffectiveWidth = pWidth;
                    if (rReturnValue.Count == 0 && pRecursiveIndex == 0) {
                        lEffectiveWidth -= pFirstLineOffset;
                    } else {
                        lEffectiveWidth -= pOffset;
                    }
                    lRemaining = ProcessWholeWordWrap(lRemaining, rReturnValue, pFont, pWidth, pOffset, ref lEffectiveWidth);                
                }
                if (!string.IsNullOrEmpty(lRemaining)) {
                    rReturnValue.Add(lRemaining);
                }
            } else {
                // Each segment is wrapped on its own with the same offsets, so with
                // pRecursiveIndex 0 every segment's first line is narrowed by pFirstLineOffset.
                int lIndex = 0;
                foreach (string lStartElement in lStart) {
                    rReturnValue.AddRange(DoWordWrap(pFont, lStartElement, pWidth, pFirstLineOffset, pOffset, pRecursiveIndex));
                    lIndex++;
                }
            }

            return rReturnValue.ToArray();
        }

        /// <summary>
        /// Cuts pWholeWord into chunks that each fit pTargetWidth, appending them to pLines, and
        /// returns the leftover that fits a continuation line, or the whole word untouched if it
        /// never exceeds the target.
        /// </summary>
        private static string ProcessWholeWordWrap(string pWholeWord, List<string> pLines, Font pFont, int pWidth, int pOffset, ref int pTargetWidth) {
            while (true) {
                if (pWholeWord.Length == 0) {
                    return string.Empty;
                }
                // When lines already exist, the chunk is seeded with the first character, so each
                // chunk holds at least one character and the word always shrinks.
                int lSplit = pLines.Count > 0 ? 1 : 0;
                string lSplitWord = lSplit > 0 ? new string(pWholeWord[0], 1) : string.Empty;
                bool lWordFound = false;
                for (; lSplit < pWholeWord.Length; lSplit++) {
                    char lTestChar = pWholeWord[lSplit];
                    string lTestString = lSplitWord + lTestChar;
                    Size lTestStringSize = TextRenderer.MeasureText(lTestString, pFont);
                    if (lTestStringSize.Width > pTargetWidth) {
                        lWordFound = true;
                        break;
                    }
                    lSplitWord = lTestString;
                }
                if (lWordFound) {
                    // Add the found sub-word and remove it from the current word to process
                    pLines.Add(lSplitWord);
                    pWholeWord = pWholeWord.Substring(lSplit);
                    // After the first chunk, later chunks are continuation lines, so the target
                    // becomes pWidth - pOffset and is written back to the caller through ref.
                    pTargetWidth = pWidth;
                    pTargetWidth -= pOffset;
                    Size lToTest = TextRenderer.MeasureText(pWholeWord, pFont);
                    // With pWidth 100, no offset and a word measuring 250, chunks are cut until
                    // the rest, about 50, is under 100 and is returned as the pending line.
                    if (lToTest.Width < pTargetWidth) {
                        return pWholeWord;
                    }
                } else {
                    return pWholeWord;
                }
            }
        }

        /// <summary>
        /// Reports the standard text height based on DPI.
        /// </summary>
        public static int GetStandardTextHeight(Font pFont) {
            int lScreenDPIWidth = FormsUtil.ScreenDPI.Width;
            // With a DPI of 96 the divisor is 72; a 12-point font with TEXT_BORDER at 2 gives
            // 96/72 × (13.8 + 4) ≈ 23.7, rounded up to 24.
            float lDivisor = (lScreenDPIWidth > 120) ? 96f : 72f;
            return (int)Math.Ceiling(lScreenDPIWidth / lDivisor * (pFont.Size * DrawingUtil.LEADING + 2 * DrawingUtil.TEXT_BORDER));
        }

        public static int GetHeaderHeight(Font pFont, int pImageHeight) {
            // The header is the taller of the standard text height and the image plus a scaled
            // 4-pixel margin.
            int lTextHeight = GetStandardTextHeight(pFont);
            int lImageHeight = pImageHeight + FormsUtil.ScaleUIHiRes(4);
            return Math.Max(lTextHeight, lImageHeight);
        } 

        public static int GetHeaderHeightSmall(Font pFont) {
            return GetHeaderHeight(pFont, FormsUtil.ImageScalingSizeSmall.Height);
        }

        public static void DrawImageDisabled(System.Drawing.Graphics pGraphics, Image pImage, Rectangle pBounds) {
            if (s_oDisabledAttributes == null) {
                // Under the ColorMatrix row layout, each output red, green and blue is the same
                // weighted sum of the input channels plus 0.38, so colours turn gray and lighter
                // while alpha passes through unchanged.
                float[][] lDisabledMatrix = {
                    new float[] {0.2125f, 0.2125f, 0.2125f, 0, 0},  
                    new float[] {0.2577f, 0.2577f, 0.2577f, 0, 0},  
                    new float[] {0.0361f, 0.0361f, 0.0361f, 0, 0},  
                    new float[] {0, 0, 0, 1, 0},
                    new float[] {0.38f, 0.38f, 0.38f, 0, 1}  
                };

                ColorMatrix lColorMatrix = new ColorMatrix(lDisabledMatrix);
                s_oDisabledAttributes = new ImageAttributes();
                s_oDisabledAttributes.ClearColorKey();
                s_oDisabledAttributes.SetColorMatrix(lColorMatrix);
            }

            Size lSize = pImage.Size;
            // The whole source image is scaled into pBounds.
            pGraphics.DrawImage(pImage, pBounds, 0, 0, lSize.Width, lSize.Height, GraphicsUnit.Pixel, s_oDisabledAttributes);
        }

        public enum DrawingJustificationEnu {
            Left,
            Right,
            Center
        }

        /// <summary>
        /// Extension mapping from the WinForms ArrowDirection; any other value falls back to Right,
        /// and DownRight is never produced.
        /// </summary>
        public static TriangleDirectionEnu ToTriangleDirectionEnu(this ArrowDirection dir) {
            switch (dir) {
                case ArrowDirection.Up: return TriangleDirectionEnu.Up;
                case ArrowDirection.Down: return TriangleDirectionEnu.Down;
                case ArrowDirection.Left: return TriangleDirectionEnu.Left;
                case ArrowDirection.Right: return TriangleDirectionEnu.Right;
                default: return TriangleDirectionEnu.Right;
            }
        }
    }
}
