/*
 * Turns a string operand of a text-showing operator into per-glyph records, sets the command's
 * kind and stores them as its data. The font's byte style picks how the string's characters become
 * character codes: one character per code, two per code, or a variable length checked byte by byte
 * against the font. Horizontal fonts get ShowTextChar records with an advance and a centering
 * offset. Vertical fonts are handed to a ShowTextV overload that builds ShowTextCharVertical
 * records instead. LoadTextData builds a scaling matrix from the page and passes it with the text
 * data to another method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using BBUtil;
using BBUtil.Images.Decode;
using BB3D.BBCISRenderers.D2D1;
using Mirilix.Encryption;
using Mirilix.BBCIS;
using Mirilix.Fonts;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.CMaps;
using DradeZa.Images;
using Mirilix.Imaging.Decode;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.Applications.MarkupSummary;
using DradeZa.PDFTypes;
using BBUtil.Lang;

namespace DradeZa.PDFGraphics
{
	partial class PDFContent : APDFContent, IDisposable
	{
		#region Private Text Rendering
        /// <summary>
        /// Fills Command from one string operand, or drops the command when the text state has no
        /// font; a vertical font is routed to the PDFString overload of ShowTextV, so nothing below
        /// runs for it.
        /// </summary>
        private void ShowText(GCommand Command, PDFTextState TextState, PDFString Value)
        {
        #region Create Chars
            PDFFont Font = TextState.ᐁ;
            if (Font == null)
            {
                Command.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }
            // The check is on the font's writing mode, so the same operator can end up as either a
            // ShowTextH/SkipTextH or a ShowTextV command.
            if (Font.WritingMode == WritingModeEnum.Vertical)
            {
                ShowTextV(Command, TextState, Value);
                return;
            }
            string s = Value.Value;
            int l = s.Length;
            ShowTextChar[] chars = null;
            // PointSize is the product of the two text state values; it scales the centering
            // offset here and later decides whether the text is drawn or only skipped.
            float PointSize = TextState.ᐅ * TextState.ᐃ;

            // The byte style decides how many characters of s form one character code; for any
            // other value of the enum no case matches and chars stays null.
            PDFFont.FontByteStyleEnu FontByteStyle = TextState.ᐁ.ᐁ();
            switch (FontByteStyle)
            {
                case PDFFont.FontByteStyleEnu.One:
                    chars = new ShowTextChar[l];
                    for (int index = 0; index < l; index++)
                    {
                        // Each character is taken as one code, so chars has exactly one entry per
                        // character of s.
                        int code = (int)s[index];
                        float width = Font.GetWidth(code);
                        IGlyph glyf = Font.GetGlyf(code);

                        // Only code 32 gets the extra ᐂ amount; any other code, including other
                        // whitespace codes, gets none.
                        float wordSpacing = 0;
                        if (code == 32)
                            wordSpacing = TextState.ᐂ;

                        float Offset = 0;
                        // For a centered glyph the offset is half the gap between the font's width
                        // and the internal width, scaled by PointSize; with width 1.0, internal
                        // width 0.6 and PointSize 10 the offset is (1.0 - 0.6) / 2 * 10 = 2.
                        if (glyf.CenterGlyph)
                        {
                            float fwidth = TextState.ᐁ.GetFontInternalWidth(code);
                            Offset = (width - fwidth) / 2 * PointSize;
                        }

                        // The advance adds ixc and the word spacing to the width scaled by ᐅ, and
                        // then scales the whole sum by ᐃ.
                        float Spacing = (width * TextState.ᐅ + TextState.ixc + wordSpacing) * TextState.ᐃ;

                        // The offset is taken out of the stored spacing and kept separately, so
                        // spacing plus offset still equals the full advance.
                        chars[index] = new ShowTextChar(glyf, Spacing - Offset, Offset);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Two:
                    // An odd length drops the last character, so a trailing half code is ignored
                    // rather than read past the end of the string.
                    if (l % 2 == 1)
                        l--;
                    chars = new ShowTextChar[l / 2];
                    for (int index = 0; index < l; index += 2)
                    {
                        // The first character is the high byte; the characters 0 and 32 give code
                        // 0 * 256 + 32 = 32, which gets the word spacing below.
                        int code = (int)s[index] * 256 + (int)s[index + 1];
                        float width = Font.GetWidth(code);
                        IGlyph glyf = Font.GetGlyf(code);

                        float wordSpacing = 0;
                        if (code == 32)
                            wordSpacing = TextState.ᐂ;;

                        float Offset = 0;
                        if (glyf.CenterGlyph)
                        {
                            float fwidth2 = TextState.ᐁ.GetFontInternalWidth(code);
                            Offset = (width - fwidth2) / 2 * PointSize;
                        }

                        float Spacing = (width * TextState.ᐅ + TextState.ixc + wordSpacing) * TextState.ᐃ;

                        chars[index / 2] = new ShowTextChar(glyf, Spacing - Offset, Offset);
                    }
                    break;
                // Codes are built one byte at a time, and a record is emitted only once the font
                // accepts the code, so the count of records is not known ahead and a list is used.
                case PDFFont.FontByteStyleEnu.Variable:
                    {
                        List<ShowTextChar> listChars = new List<ShowTextChar>();
                        // flag holds how many bytes the code under test has; it starts at 1 and
                        // goes back to 1 after each accepted code.
                        int flag = 1;
                        int code = 0;
                        for (int index = 0; index < l; index++)
                        {
                            if (flag == 1)
                                code = (int)s[index];
                            else
                                code = (code << 8) + (int)s[index];
                            // The font decides whether the bytes read so far form a full code;
                            // with bytes 0x81 and 0x40, if 0x81 is refused with length 1, the next
                            // step tests (0x81 << 8) + 0x40 = 0x8140 with length 2.
                            bool flag2 = TextState.ᐁ.TestVariableByteCode(code, flag);
                            if (!flag2)
                                flag++;
                            else
                            {
                                float width = Font.GetWidth(code);
                                IGlyph glyf = Font.GetGlyf(code);

                                float wordSpacing = 0;
                                if (code == 32)
                                    wordSpacing = TextState.ᐂ; ;

                                float Offset = 0;
                                if (glyf.CenterGlyph)
                                {
                                    float fwidth3 = TextState.ᐁ.GetFontInternalWidth(code);
                                    Offset = (width - fwidth3) / 2 * PointSize;
                                }

                                float Spacing = (width * TextState.ᐅ + TextState.ixc + wordSpacing) * TextState.ᐃ;

                                listChars.Add(new ShowTextChar(glyf, Spacing - Offset, Offset));

                                flag = 1;
                            }
                        }
                        // Bytes left at the end that never form an accepted code produce no
                        // record.
                        chars = listChars.ToArray();
                    }
                    break;
            }
        #endregion
            // Text is drawn only when PointSize is not zero and the blend mode is not
            // AlphaPreserve; otherwise only the advance is kept.
            bool alphaPreserve = false;
            if (TextState.ixd == BlendModeEnum.AlphaPreserve)
                alphaPreserve = true;
            if (PointSize != 0 && !alphaPreserve)
            {
            #region Fire Event
                Command.CommandEnum = GCommandEnum.ShowTextH;
                // The data array holds the records, PointSize, three text state values and a
                // trailing 0f, the same six-slot layout the vertical commands use.
                Command.CommandData = new object[] { chars, PointSize, TextState.ᐅ, TextState.ᐆ, TextState.ixd, 0f };
            #endregion
            }
            else
            {
            #region Fire Event
                Command.CommandEnum = GCommandEnum.SkipTextH;
                // Each record holds spacing minus offset and the offset, so the sum gives back the
                // full advance per glyph; a glyph with spacing 8 and offset 2 stores 6 and 2 and
                // adds 8.
                float Skiped = 0f;
                foreach (ShowTextChar c in chars)
                {
                    Skiped += c.Spacing;
                    Skiped += c.Offset;
                }
                Command.CommandData = new object[] { Skiped };
            #endregion
            }
        }


        /// <summary>
        /// Builds vertical glyph records from an array of strings and numbers, dropping the command
        /// when there is no font or the array is empty.
        /// </summary>
        private void ShowTextV(GCommand Command, PDFTextState TextState, PDFArray Value)
        {
        #region Create chars
             PDFFont Font = TextState.ᐁ;
            if (Font == null)
            {
                Command.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }
            if (Value.Length == 0)
            {
                Command.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }
        
            // Spacing2 collects the number entries met since the last glyph and is handed to the
            // next glyph record, then reset to zero.
            float Spacing2 = 0.0f;
            List<ShowTextCharVertical> ShowChars = new List<ShowTextCharVertical>();

            foreach (PDFObject PDFObject in Value)
            {
                if(PDFObject is PDFString)
                {
                    PDFString PDFString = PDFObject as PDFString;
                    string s = PDFString.Value;

                    int l = s.Length;
                    // Each string entry is split into codes with the same byte-style rules as the
                    // horizontal path, but every code goes into one shared list.
                    switch (TextState.ᐁ.ᐁ())
                    {

                        case PDFFont.FontByteStyleEnu.One:
                            {
                                for (int index = 0; index < l; index++)
                                {
                                    int code = (int)s[index];

                                    IGlyph glyf = Font.GetGlyf(code);
                                    float wordSpacing = 0;
                                    if (code == 32)
                                        wordSpacing = TextState.ᐂ;

                                    float Offset;
                                    float Advance;
                                    float VOX;
                                    float VOY;

                                    // The out values come from the font and code; VOX and VOY go
                                    // straight into the record and Advance feeds yPos.
                                    ᐁ(Font, code, out Offset, out Advance, out VOX, out VOY);

                                    // Unlike the horizontal advance, yPos here is not multiplied
                                    // by ᐃ.
                                    float yPos = Advance * TextState.ᐅ + TextState.ixc + wordSpacing;
                                    ShowChars.Add(new ShowTextCharVertical(glyf, VOX, VOY, yPos, Spacing2));

                                    // Only the first glyph after a run of numbers carries their
                                    // spacing; later glyphs in the same string get zero.
                                    Spacing2 = 0f;
                                }
                                break;
                            }
                        case PDFFont.FontByteStyleEnu.Two:
                            {
                                if (l % 2 == 1)
                                    l--;
                                for (int index = 0; index < l; index += 2)
                                {
                                    int code = (int)s[index] * 256 + (int)s[index + 1];

                                    IGlyph glyf = Font.GetGlyf(code);
                                    float wordSpacing = 0;
                                    if (code == 32)
                                        wordSpacing = TextState.ᐂ;

                                    float Offset;
                                    float Advance;
                                    float VOX;
                                    float VOY;
                                    ᐁ(Font, code, out Offset, out Advance, out VOX, out VOY);

                                    float yPos = Advance * TextState.ᐅ + TextState.ixc + wordSpacing;
                                    ShowChars.Add(new ShowTextCharVertical(glyf, VOX, VOY, yPos, Spacing2));

                                    Spacing2 = 0f;
                                }
                                break;
                            }
                        case PDFFont.FontByteStyleEnu.Variable:
                            {
                                // j counts the bytes of the code k being built, the same scheme as
                                // the horizontal variable-length case.
                                int i = 0;
                                int j = 1;
                                int k = 0;
                                for (; i < l; i++)
                                {
                                    if (j == 1)
                                        k = (int)s[i];
                                    else
                                        k = (k << 8) + (int)s[i];
                                    bool flag2 = TextState.ᐁ.TestVariableByteCode(k, j);
                                    if (!flag2)
                                        j++;
                                    else
                                    {
                                        IGlyph glyf = Font.GetGlyf(k);
                                        float wordSpacing = 0;
                                        if (k == 32)
                                            wordSpacing = TextState.ᐂ;

                                        float Offset;
                                        float Advance;
                                        float VOX;
                                        float VOY;
                                        ᐁ(Font, k, out Offset, out Advance, out VOX, out VOY);

                                        float yPos = Advance * TextState.ᐅ + TextState.ixc + wordSpacing;
                                        ShowChars.Add(new ShowTextCharVertical(glyf, VOX, VOY, yPos, Spacing2));

                                        Spacing2 = 0f;

                                        j = 1;
                                    }
                                }
                            }
                            break;
                    }
                }
                // A number entry adds nothing to the list; with n = 500 and ᐅ = 12 it adds -(500 /
                // 1000) * 12 = -6 to the pending spacing.
                if(PDFObject is PDFNumber)
                {
                    PDFNumber Number = PDFObject as PDFNumber;

                    float n = Number.ValueFloat;
                    Spacing2 += -(n / 1000f) * TextState.ᐅ;
                }
            }
            #endregion

        #region fire event

            // Spacing that follows the last glyph is not attached to any record and goes into the
            // last slot of the data array instead.
            ShowTextCharVertical[] chars = ShowChars.ToArray();
            float pSize = TextState.ᐅ * TextState.ᐃ;

            Command.CommandEnum = GCommandEnum.ShowTextV;
            // An array made only of numbers still gives a ShowTextV command, with no records and
            // the summed spacing in the last slot.
            Command.CommandData = new object[] {chars, pSize, TextState.ᐅ, TextState.ᐆ, TextState.ixd, Spacing2};
        #endregion
        }
        
        /// <summary>
        /// Builds vertical records for a single string, so no record carries extra spacing and the
        /// last data slot is 0f.
        /// </summary>
        private void ShowTextV(GCommand Command, PDFTextState TextState, PDFString Value)
        {
        #region Create chars
            PDFFont Font = TextState.ᐁ;
            if (Font == null)
            {
                Command.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }
            string s = Value.Value;
            int l = s.Length;
            ShowTextCharVertical[] chars = null;
        #region Create Chars

            PDFFont.FontByteStyleEnu FontByteStyle = TextState.ᐁ.ᐁ();
            switch (FontByteStyle)
            {
                case PDFFont.FontByteStyleEnu.One:
                    chars = new ShowTextCharVertical[l];
                    for (int index = 0; index < l; index++)
                    {
                        int code = (int)s[index];
                        
                        IGlyph glyf = Font.GetGlyf(code);
                        float wordSpacing = 0;
                        if (code == 32)
                            wordSpacing = TextState.ᐂ;

                        float Offset;
                        float Advance;
                        float VOX;
                        float VOY;

                        ᐁ(Font, code, out Offset, out Advance, out VOX, out VOY);

                        float yPos = Advance * TextState.ᐅ + TextState.ixc + wordSpacing;
                        // The records are stored by position because the One style gives exactly
                        // one code per character.
                        chars[index] = new ShowTextCharVertical(glyf, VOX, VOY, yPos, 0f);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Two:
                    if (l % 2 == 1)
                        l--;
                    // The array length is half the even-trimmed length, matching the one record
                    // per pair of characters.
                    chars = new ShowTextCharVertical[l / 2];
                    for (int index = 0; index < l; index += 2)
                    {
                        int code = (int)s[index] * 256 + (int)s[index + 1];

                        IGlyph glyf = Font.GetGlyf(code);
                        float wordSpacing = 0;
                        if (code == 32)
                            wordSpacing = TextState.ᐂ;

                        float Offset;
                        float Advance;
                        float VOX;
                        float VOY;
                        ᐁ(Font, code, out Offset, out Advance, out VOX, out VOY);

                        float yPos = Advance * TextState.ᐅ + TextState.ixc + wordSpacing;
                        chars[index / 2] = new ShowTextCharVertical(glyf, VOX, VOY, yPos, 0f);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Variable:
                    {
                        int i = 0;
                        int j = 1;
                        int k = 0;
                        List<ShowTextCharVertical> listChars = new List<ShowTextCharVertical>();
                        // A code is emitted only when TestVariableByteCode accepts it, and bytes
                        // left over at the end produce nothing.
                        for (; i < l; i++)
                        {
                            if (j == 1)
                                k = (int)s[i];
                            else
                                k = (k << 8) + (int)s[i];
                            bool flag2 = TextState.ᐁ.TestVariableByteCode(k, j);
                            if (!flag2)
                                j++;
                            else
                            {
                                IGlyph glyf = Font.GetGlyf(k);
                                float wordSpacing = 0;
                                if (k == 32)
                                    wordSpacing = TextState.ᐂ;

                                float Offset;
                                float Advance;
                                float VOX;
                                float VOY;
                                ᐁ(Font, k, out Offset, out Advance, out VOX, out VOY);

                                float yPos = Advance * TextState.ᐅ + TextState.ixc + wordSpacing;
                                listChars.Add(new ShowTextCharVertical(glyf, VOX, VOY, yPos, 0f));

                                j = 1;
                            }
                        }
                        chars = listChars.ToArray();
                    }
                    break;
            }
        #endregion
            #endregion

        #region fire event

            // The vertical path always sets ShowTextV, with no skip variant for a zero product or
            // the AlphaPreserve blend mode.
            float pSize = TextState.ᐅ * TextState.ᐃ;

            Command.CommandEnum = GCommandEnum.ShowTextV;
            Command.CommandData = new object[] { chars, pSize, TextState.ᐅ, TextState.ᐆ, TextState.ixd, 0f };
        #endregion
        }
		#endregion

        /// <summary>
        /// Builds the matrix passed along with the text data and returns whatever the called method
        /// returns.
        /// </summary>
        internal bool LoadTextData(PDFTextData TextData)
        {
            // With no page the matrix stays the identity; with a page both axes are scaled by its
            // UserUnit, so a UserUnit of 2 doubles x and y.
            Matrix matrix = new Matrix();
            if (TextData.Page != null)
                matrix.Scale(TextData.Page.UserUnit, TextData.Page.UserUnit);
            return this.ᐁ(TextData, matrix);
        }
	}
}
