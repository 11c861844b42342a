/*
 * Turns a Word form field into the data needed to draw a PDF form field: type, value, font format,
 * alignment, size and indent. Two static factories handle content controls and legacy form fields.
 * Each maps the Word type to Text, Combobox or Checkbox, or returns null, and numbers fields per
 * type through a caller-supplied dictionary. This yields ids such as "cc__Text_1" and
 * "lf__Checkbox_2". Combobox values are an option list whose last item holds the chosen index as
 * text. After creation, GetSizeInWord sets RangeSize and EraseWidth and needs Format for its text
 * measurements. GetWordIndent then adds to those same properties, so it has to run second.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Forms;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.PDF;

namespace Mirilix.DistilleryMS.Word
{
    using Word = Microsoft.Office.Interop.Word;

    /// <summary>
    /// Holds one field's data, filled by a factory and later adjusted by the measuring methods.
    /// </summary>
    public class FormFieldInfo
    {
        public string Id { get; set; }

        public int WordPage { get; set; }

        public int PDFPage { get; set; }

        public FormFieldTypeEnu Type { get; set; }

        public string Title { get; set; }

        public AcroFormFieldButtonCheckBox.CheckStyleEnum CheckStyle { get; set; }

        /// <summary>
        /// This is a string for text fields, a bool for check boxes, and an option list ending in
        /// the chosen index for comboboxes.
        /// </summary>
        public object Value { get; set; }

        public bool MultiLine { get; set; }

        /// <summary>
        /// The width in points to blank out on the page: the measured width plus type-specific
        /// padding.
        /// </summary>
        public float EraseWidth { get; set; }

        public float Indent { get; set; }

        public BBSizeF RangeSize { get; set; }

        public FieldFormat Format { get; set; }

        public HorizontalAlignmentEnum HorizontalAlignment { get; set; }

        public bool ReadOnly { get; set; }

        /// <summary>
        /// Word returns manual line breaks as this character. Replacing it with '\r' lets
        /// AddListString split all lines on one separator.
        /// </summary>
        private const char VERTICAL_TAB = '\u000B';
        public const string ARIAL = "Arial";

        internal static FormFieldInfo GetFormFieldInfo(Word.ContentControl control, int wordPage, int pdfPage,
            Dictionary<FormFieldTypeEnu, int> fieldNumbers)
        {
            var wordType = control.Type;
            FormFieldTypeEnu type;
            var checkStyle = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
            // The first non-whitespace character supplies the check symbol and the font used for
            // Format.
            var firstChar = GetControlFirstChar(control.Range);
            Object value = null;
            var choice = new List<AcroFormFieldChoice.ChoiceOptionItem>();
            var chosenIdx = -1;
            var optionIdx = 0;
            var hor = HorizontalAlignmentEnum.Left;

            switch (wordType)
            {
                case Word.WdContentControlType.wdContentControlText:
                case Word.WdContentControlType.wdContentControlRichText:
                    type = FormFieldTypeEnu.Text;
                    value = control.Range.Text.Replace(VERTICAL_TAB, '\r');
                    var alignment = control.Range.ParagraphFormat.Alignment;
                    if (alignment == Word.WdParagraphAlignment.wdAlignParagraphCenter)
                        hor = HorizontalAlignmentEnum.Center;
                    else if (alignment == Word.WdParagraphAlignment.wdAlignParagraphRight)
                        hor = HorizontalAlignmentEnum.Right;
                    break;
                case Word.WdContentControlType.wdContentControlDropdownList:
                case Word.WdContentControlType.wdContentControlComboBox:
                    type = FormFieldTypeEnu.Combobox;
                    var controlText = control.Range.Text;
                    // With entries A, B, C and control text "B", chosenIdx is 1, giving options A,
                    // B, C and then "1".
                    foreach (Word.ContentControlListEntry item in control.DropdownListEntries)
                    {
                        var display = item.Text ?? string.Empty;
                        value = value ?? string.Empty;
                        if (display == controlText)
                            chosenIdx = optionIdx;
                        choice.Add(new AcroFormFieldChoice.ChoiceOptionItem(pExport: display, pOption: display));
                        optionIdx += 1;
                    }
                    // If the text matches no entry, index 0 is used. A non-empty text such as "Z"
                    // is put first, giving Z, A, B, C, "0"; empty text adds nothing.
                    if (chosenIdx == -1)
                    {
                        chosenIdx = 0;
                        if (!string.IsNullOrEmpty(controlText))
                            choice.Insert(0, new AcroFormFieldChoice.ChoiceOptionItem(pExport: controlText, pOption: controlText));
                    }
                    choice.Add(new AcroFormFieldChoice.ChoiceOptionItem(pExport: chosenIdx.ToString(), pOption: chosenIdx.ToString()));
                    value = choice;
                    break;
                case Word.WdContentControlType.wdContentControlCheckBox:
                    var text = firstChar?.Text;
                    // An unchecked box, or one without a visible symbol, keeps the Check style.
                    if (control.Checked && !string.IsNullOrEmpty(text))
                    {
                        checkStyle = GetCheckStyle(text);
                    }
                    type = FormFieldTypeEnu.Checkbox;
                    value = control.Checked;
                    break;
                // Returning here leaves fieldNumbers unchanged, so skipped controls consume no
                // number.
                case Word.WdContentControlType.wdContentControlRepeatingSection:
                default:
                    return null;
            }

            // A missing key leaves count at 0, so the first Text field becomes "Text_1", the next
            // "Text_2", and so on, per dictionary passed in.
            fieldNumbers.TryGetValue(type, out int count);
            fieldNumbers[type] = ++count;
            var typeName = Enum.GetName(typeof(FormFieldTypeEnu), type) + string.Format("_{0}", count);

            // An untitled control falls back to its generated type name.
            string title = control.Title;
            if (string.IsNullOrEmpty(title))
                title = typeName;

            var info = new FormFieldInfo
            {
                Id = @"cc__" + typeName,
                WordPage = wordPage,
                PDFPage = pdfPage,
                Type = type,
                Title = title,
                Value = value,
                MultiLine = wordType == Word.WdContentControlType.wdContentControlRichText,
                CheckStyle = checkStyle,
                HorizontalAlignment = hor,
                ReadOnly = control.LockContents,
            };

            // Format stays null when the range has no visible character.
            if (firstChar?.Font != null)
            {
                info.Format = GetFormFieldFormat(firstChar);
            }

            return info;
        }

        /// <summary>
        /// The same for a legacy form field (text input, check box, drop-down); other fields return null.
        /// </summary>
        internal static FormFieldInfo GetFormFieldInfo(Word.FormField field, int wordPage, int pdfPage,
            Dictionary<FormFieldTypeEnu, int> fieldNumbers)
        {
            FormFieldTypeEnu type;
            var firstChar = GetControlFirstChar(field.Range);
            Object value = null;
            var hor = HorizontalAlignmentEnum.Left;

            switch (field.Type)
            {
                case Word.WdFieldType.wdFieldFormTextInput:
                    type = FormFieldTypeEnu.Text;
                    value = field.Result?.Replace(VERTICAL_TAB, '\r');
                    var alignment = field.Range.ParagraphFormat.Alignment;
                    if (alignment == Word.WdParagraphAlignment.wdAlignParagraphCenter)
                        hor = HorizontalAlignmentEnum.Center;
                    else if (alignment == Word.WdParagraphAlignment.wdAlignParagraphRight)
                        hor = HorizontalAlignmentEnum.Right;
                    break;
                case Word.WdFieldType.wdFieldFormDropDown:
                    type = FormFieldTypeEnu.Combobox;
                    var choice = new List<AcroFormFieldChoice.ChoiceOptionItem>();
                    foreach (Word.ListEntry entry in field.DropDown.ListEntries)
                    {
                        var display = entry.Name ?? string.Empty;
                        choice.Add(new AcroFormFieldChoice.ChoiceOptionItem(pExport: display, pOption: display));
                    }
                    // Word's drop-down Value is one-based and 0 when nothing is selected. Value 3
                    // gives index 2, and 0 is clamped to index 0.
                    var chosenIdx = Math.Max(field.DropDown.Value - 1, 0);
                    choice.Add(new AcroFormFieldChoice.ChoiceOptionItem(pExport: chosenIdx.ToString(), pOption: chosenIdx.ToString()));
                    value = choice;
                    break;
                case Word.WdFieldType.wdFieldFormCheckBox:
                    type = FormFieldTypeEnu.Checkbox;
                    value = field.CheckBox.Value;
                    break;
                default:
                    return null;
            }

            fieldNumbers.TryGetValue(type, out int count);
            fieldNumbers[type] = ++count;
            var typeName = Enum.GetName(typeof(FormFieldTypeEnu), type) + string.Format("_{0}", count);

            // Legacy fields always use the generated name as title, a plain Check style, and the
            // default false for ReadOnly and MultiLine.
            var info = new FormFieldInfo
            {
                Id = @"lf__" + typeName,
                WordPage = wordPage,
                PDFPage = pdfPage,
                Type = type,
                Title = typeName,
                Value = value,
                CheckStyle = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check,
                HorizontalAlignment = hor,
            };

            if (firstChar?.Font != null)
            {
                info.Format = GetFormFieldFormat(firstChar);
            }

            return info;
        }

        #region Private Methods

        /// <summary>
        /// Creating a FontFamily returns the installed family's own spelling of the name. If
        /// creation throws, the document's font itself is switched to Arial, and any error from
        /// that is ignored.
        /// </summary>
        private static string GetFontName(Word.Font font)
        {
            try
            {
                using var fontFamily = new System.Drawing.FontFamily(font.Name);
                // normalize font name
                return fontFamily.Name;
            }
            catch
            {
                try
                {
                    font.Name = ARIAL;          // if font does not exist in font library then use Arial
                }
                catch
                {
                }

                return ARIAL;
            }
        }
        /// <summary>
        /// Goes from a ColorIndex value to a WdColor by enum name: "wdRed" loses its "wd" and
        /// becomes "wdColorRed". An index with no name, or no matching WdColor, stays 0.
        /// </summary>
        private static BBColor GetFontBBColor(Word.Range range)
        {
            int code = 0; // black

            var wordColorIndex = range.Font.ColorIndex;
            string name = Enum.GetName(typeof(Word.WdColorIndex), wordColorIndex);
            if (!string.IsNullOrEmpty(name))
            {
                name = @"wdColor" + name.Substring(2); // remove wd prefix and add wdColor prefix
                if (Enum.TryParse(name, out Word.WdColor wordColor))
                {
                    code = (int)wordColor;
                }
            }

            // transform code in ARGB color
            var red = (code & 0xFF);
            var green = (code >> 8) & 0xFF;
            var blue = (code >> 16) & 0xFF;
            return BBColor.FromArgb(alpha: (code >> 24) & 0xFF, red: red, green: green, blue: blue);
        }
        /// <summary>
        /// Only the listed symbols map to their matching styles; any other symbol becomes Cross.
        /// </summary>
        private static AcroFormFieldButtonCheckBox.CheckStyleEnum GetCheckStyle(string checkSymbol)
        {
            var style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
            switch (checkSymbol)
            {
                case "●":
                    style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle;
                    break;
                case "■":
                    style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Square;
                    break;
                case "★":
                    style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star;
                    break;
                case "♦":
                    style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond;
                    break;
                case "☑":
                case "✅":
                case "✓":
                    style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
                    break;
                default: // V, X and different types we mark like X
                    style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross;
                    break;
            }

            return style;
        }

        /// <summary>
        /// Word character collections are one-based. The result is null when the range is empty or
        /// holds only whitespace.
        /// </summary>
        private static Word.Range GetControlFirstChar(Word.Range controlRange)
        {
            Word.Range firstChar = null;
            if (controlRange.Characters != null)
            {
                int numChars = controlRange.Characters.Count;
                for (int idxChar = 1; idxChar <= numChars; ++idxChar)
                {
                    if (!string.IsNullOrWhiteSpace(controlRange.Characters[idxChar].Text))
                    {
                        firstChar = controlRange.Characters[idxChar];
                        break;
                    }
                }
            }
            return firstChar;
        }

        private static FieldFormat GetFormFieldFormat(Word.Range firstChar)
        {
            // Word reports a true Bold or Italic as -1. Any other value, including mixed
            // formatting, counts as false.
            return new FieldFormat
            {
                FontName = FormFieldInfo.GetFontName(firstChar.Font),
                Bold = firstChar.Font.Bold == -1,
                Italic = firstChar.Font.Italic == -1,
                Underline = firstChar.Font.Underline != Word.WdUnderline.wdUnderlineNone,
                FontSize = firstChar.Font.Size,
                Color = FormFieldInfo.GetFontBBColor(firstChar),
            };
        }

        #endregion

        /// <summary>
        /// Check boxes start with a 3-point indent. The method stops early when either text is
        /// missing, or when the range does not begin its paragraph, which means IndexOf is greater
        /// than 0.
        /// </summary>
        internal void GetWordIndent(Word.Range range, bool isOffice365)
        {
            Indent = 0f;
            if (Type == FormFieldTypeEnu.Checkbox)
            {
                Indent = 3f;
            }

            string paraText = range.Paragraphs?.First?.Range?.Text;
            string rangeText = range.Text;
            if (paraText == null || rangeText == null)
            {
                return;
            }
            int paraStartIdx = paraText.IndexOf(rangeText);
            if (paraStartIdx > 0)
            {
                return;
            }
            // Only rich-text fields spanning several lines get list prefixes and hanging-indent
            // handling. The paragraph is also left-aligned in the document itself.
            if (MultiLine && range.ComputeStatistics(Word.WdStatistic.wdStatisticLines) > 1)
            {
                range.Paragraphs.First.Alignment = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                AddListString(range.Paragraphs);
                // A FirstLineIndent of -18 gives an indentSize of 18. Indent then drops by 18, and
                // RangeSize and EraseWidth widen by 18.
                var indentSize = -range.Paragraphs.First.FirstLineIndent;
                Indent -= Math.Abs(indentSize);
                if (indentSize > 0f)
                {
                    RangeSize = new BBSizeF(RangeSize.Width + indentSize, RangeSize.Height);
                    EraseWidth += indentSize;
                }
            }
            // The range's horizontal page position is added to the indent only for Office 365.
            if (isOffice365)
            {
                Indent += (float)(object)range.get_Information(Word.WdInformation.wdHorizontalPositionRelativeToPage);
            }
        }

        /// <summary>
        /// Prefixes each value line with its paragraph's list string and two spaces, so "Apples"
        /// under "1." becomes "1.  Apples". Lines beyond the paragraph count stay unchanged.
        /// </summary>
        private void AddListString(Word.Paragraphs paragraphs)
        {
            var valueLines = Value.ToString().Split('\r');
            var max = Math.Min(valueLines.Length, paragraphs.Count);
            var added = false;
            for (var i = 1; i <= max; i++)
            {
                var listStr = paragraphs[i].Range.ListFormat?.ListString;
                if (!string.IsNullOrEmpty(listStr))
                {
                    added = true;
                    valueLines[i - 1] = listStr + "  " + valueLines[i - 1];
                }
            }
            // Value is rebuilt only when at least one prefix was added.
            if (added)
            {
                Value = string.Join("\r", valueLines);
            }
        }

        /// <summary>
        /// Sets EraseWidth and RangeSize from scratch, so it must precede GetWordIndent. Format
        /// must already be set for the text measurements.
        /// </summary>
        internal void GetSizeInWord(Word.Window window, Word.Range range)
        {
            // Figure out range coords on screen and convert to points
            window.GetPoint(out int screenLeftX, out _, out int screenWidth, out int screenHeight, range);
            var dpi = FormsUtil.ScreenDPI;
            // Screen pixels become points as pixels × 72 / DPI, so 120 pixels at 96 DPI is 90.
            var wordWidthInInches = (screenWidth * 72f) / dpi.Width;
            var wordHeightInInches = (screenHeight * 72f) / dpi.Height;

            EraseWidth = wordWidthInInches;

            float defaultWidth;

            switch (Type)
            {
                case FormFieldTypeEnu.Checkbox:
                    // Check boxes are padded to at least 7 points: a 5-point box gets 2 more, and
                    // boxes of 7 or wider get none.
                    defaultWidth = Math.Max(7f - wordWidthInInches, 0);
                    EraseWidth += defaultWidth;
                    break;
                case FormFieldTypeEnu.Text:
                    defaultWidth = GetTextWidth("W");
                    EraseWidth += defaultWidth;
                    break;
                // Comboboxes get two W widths added to their size, but only a period's width added
                // to the erased area.
                default:
                    defaultWidth = GetTextWidth("WW");
                    EraseWidth += GetTextWidth(".");
                    break;
            }

            RangeSize = new BBSizeF((float)wordWidthInInches + defaultWidth, (float)wordHeightInInches);
        }

        /// <summary>
        /// Measures text with the font size treated as pixels on the foreground window's graphics,
        /// then converts to points through the screen DPI. On any error, it returns the font size
        /// instead.
        /// </summary>
        private float GetTextWidth(string text)
        {
            try
            {
                using var fontFamily = new System.Drawing.FontFamily(Format.FontName);

                var fontStyle = Format.Bold ? System.Drawing.FontStyle.Bold : 0;
                if (Format.Italic)
                {
                    fontStyle |= System.Drawing.FontStyle.Italic;
                }

                using var font = new System.Drawing.Font(fontFamily, Format.FontSize, fontStyle, System.Drawing.GraphicsUnit.Pixel);

                using System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(User32.GetForegroundWindow());

                g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
                var ts = g.MeasureString(text, font);
                
                var dpi = FormsUtil.ScreenDPI;

                return (ts.Width * 72f) / dpi.Width;

            }
            // any unknown error should not stop the process
            catch
            {
                return Format.FontSize;
            }
        }
    }

    /// <summary>
    /// Font attributes copied from a field's first visible character and used to measure and draw
    /// the field.
    /// </summary>
    public class FieldFormat
    {
        public string FontName { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public float FontSize { get; set; }
        public BBColor Color { get; set; }
    }

    public class HeadingOutlineInfo
    {
        public int Id { get; set; }

        public int Level { get; set; }

        public string Title { get; set; }
    }

    /// <summary>
    /// Word view options handed through to DistilleryWordDoc by CreateWordDocOperation.
    /// </summary>
    public class WordAppSettings
    {
        public bool ShowComments { get; set; }
        public bool ShowInsertions { get; set; }
        public bool ShowFormatChanges { get; set; }
        public bool ShowInkAnnotations { get; set; }
        public bool ShowRevisions { get; set; }
        public int RevisionsView { get; set; }
        public int RevisionsMode { get; set; }
    }

}
