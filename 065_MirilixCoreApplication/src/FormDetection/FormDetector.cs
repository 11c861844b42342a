/*
 * Detects likely form fields on PDF pages from their text and graphics, and turns chosen
 * suggestions into AcroForm widgets. For each page, SuggestFormFieldsForPage runs ParsePageText,
 * which builds text elements that carry underscore runs, box characters and bracket pairs. It then
 * runs SuggestFieldsForPageText and SuggestFieldsForPageElements to propose fields, and
 * PostProcessSuggestions to retype, split, merge and group them row by row.
 * AddSuggestedFormFieldsToPage later takes a suggestion list, makes the names unique and creates
 * text, checkbox, radio or signature fields, skipping any that overlap. Rectangles move from PDF
 * space to page space at the end of parsing and back to PDF space when widgets are placed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Forms;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Fonts;
using Mirilix.Windows.Utilities;

namespace Mirilix.Core.Application.FormDetection
{
    public class FormDetector
    {
        /// <summary>
        /// _steps is the progress denominator, pageCount times STEPS_PER_PAGE. Each per-page stage
        /// reports (page.Index * STEPS_PER_PAGE + its step number) * 100 / _steps, capped at 100.
        /// With 2 pages, page index 1 adding fields (step 5) gives (5 + 5) * 100 / 10 = 100, and
        /// page index 0 parsing text (step 1) gives 10.
        /// </summary>
        private FormDetectionOptions _options;
        private int _pageCount;
        private int _steps;
        /// <summary>
        /// Stays null when no display-priority language exists or no font is found for it; text
        /// fields then keep the font their widget already has.
        /// </summary>
        private AFontItem _localFont = null;
        private static int STEPS_PER_PAGE = 5;
        private static int STEP_PARSE_TEXT = 1;
        private static int STEP_SUGGEST_TEXT_FIELDS = 2;
        private static int STEP_SUGGEST_RECTANGLES = 3;
        private static int STEP_ADD_FIELDS = 5;
        /// <summary>
        /// Used as the median text height when a page yields no text elements, so row splitting and
        /// the size thresholds still have a scale.
        /// </summary>
        private static int DEFAULT_TEXT_HEIGHT = 12;

        /// <summary>
        /// Filled once by InitializeKeywords from the constructor. PostProcessSuggestions matches
        /// SignatureVariations and DateVariations against lowercased suggestion names, so their
        /// entries must stay lowercase.
        /// </summary>
        public HashSet<string> Keywords { get; }
        public HashSet<string> SignatureVariations { get; }
        public HashSet<string> DateVariations { get; }

        /// <summary>
        /// pageCount must be positive, because _steps becomes the divisor in every progress report.
        /// The options object is kept by reference and read by every detection stage.
        /// </summary>
        public FormDetector(int pageCount, FormDetectionOptions options)
        {
            _pageCount = pageCount;
            _options = options;

            _steps = _pageCount * STEPS_PER_PAGE;

            Keywords = new HashSet<string>();
            SignatureVariations = new HashSet<string>();
            DateVariations = new HashSet<string>();
            InitializeKeywords();

            var fontDisplayPriority = LocalizationUtil.FontDisplayPriority;

            // Only the first entry of the display priority list is used. The font lookup runs
            // first with its second flag false and, only when that returns null, runs again with
            // the flag set to true.
            if (fontDisplayPriority.Count > 0)
            {
                var fontCache = PDFFactory.Worker.GetFontCache();

                _localFont = fontCache.GetDefaultFontForLanguage(fontDisplayPriority[0], false, true);

                if (_localFont == null)
                {
                    _localFont = fontCache.GetDefaultFontForLanguage(fontDisplayPriority[0], true, true);
                }
            }
        }

        /// <summary>
        /// Adds a single field to a PDF page corresponding to a single form suggestion.
        /// </summary>
        public void AddSuggestedFormFieldsToPage(Page page, List<FormSuggestion> suggestions,
            IProgress<Tuple<int, string>> progress, CancellationToken ct)
        {
            // Step 5 of the page's progress band, the last one, since adding fields follows all
            // suggestion stages.
            progress.Report(new Tuple<int, string>(Math.Min(100, (page.Index * STEPS_PER_PAGE + STEP_ADD_FIELDS) * 100
                / _steps), string.Format(CoreLoc.Translated.StrAutoFormsAddingFields, page.Index + 1)));

            // Existing widgets serve two purposes: their full names seed the uniqueness check, and
            // their rectangles block overlapping suggestions.
            var existingWidgets = page.Annotations.OfType<AnnotationWidget>().ToList();
            var addedSuggestions = new List<FormSuggestion>();

            //Make suggestions names unique
            var existingNames = new HashSet<string>(existingWidgets.Select(a => a.FormField.NameFull));
            // Within each group of equal names, a counter appends " (n)" until the name is free.
            // With an existing field "Name" and two suggestions named "Name", the first becomes
            // "Name (1)" and the second "Name (2)". Without the existing field, the first keeps
            // "Name" and the second becomes "Name (1)". Empty or null names are not touched.
            foreach (var group in suggestions.Where(g => !string.IsNullOrEmpty(g.Name)).GroupBy(a => a.Name))
            {
                var ct1 = 1;
                // Radio button suggestions keep their shared name so that several widgets can
                // belong to one field.
                foreach (var item in group.Where(item => item.Kind != FormFieldTypeEnu.Radiobutton))
                {
                    while (existingNames.Contains(item.Name))
                    {
                        item.Name = $"{group.Key} ({ct1++})";
                    }
                    existingNames.Add(item.Name);
                }
            }

            //The suggestions are ordered from top to bottom, but the fields will be drawn from bottom to top
            foreach (var suggestion in suggestions.OrderByDescending(i => i.Rect.Y))
            {
                //Add text boxes for remaining suggestions (these are guaranteed without underline or parenthesis - we can safely put text box where the underline was)
                if (existingWidgets.Any(i => i.Rect.IntersectsWith(suggestion.Rect)) || addedSuggestions.Any(i => i != suggestion && i.Rect.IntersectsWith(suggestion.Rect)))
                    continue;

                // A suggestion is skipped when it intersects an existing widget or any suggestion
                // already handled in this loop, so of two overlapping suggestions only the one
                // with the larger Y is created. Only Text, Checkbox and Signature kinds create
                // fields; a Checkbox with a GroupName becomes a radio button inside
                // AddCheckBoxField.
                if (suggestion.Kind == FormFieldTypeEnu.Text)
                    AddTextField(page, suggestion);
                else if (suggestion.Kind == FormFieldTypeEnu.Checkbox)
                    AddCheckBoxField(page, suggestion);
                else if (suggestion.Kind == FormFieldTypeEnu.Signature)
                    AddSignature(page, suggestion);

                // Any kind that passed the overlap test is recorded, including kinds that created
                // nothing, so it still blocks later overlapping suggestions.
                addedSuggestions.Add(suggestion);
            }
        }

        /// <summary>
        /// Adds a new text box form field to the given page with the given suggestion properties.
        /// </summary>
        /// <param name="page">Page to add the field to.</param>
        /// <param name="suggestion">Suggestion properties from Form Detection.</param>
        public AnnotationWidget AddTextField(Page page, FormSuggestion suggestion)
        {
            // Returns the created widget. The field is added through the document catalog's
            // AcroForm, and the cast assumes AddField returns a text field for the Text type.
            AnnotationWidget widget = null;

            //Create a text field and set its raw font size to the same size our preview is
            var formFieldText = page.Document.DocCatalog.CreateAcroForm().AddField(FormFieldTypeEnu.Text, page) as
                AcroFormFieldText;
            formFieldText.Multiline = suggestion.IsMultiline; //Set whether this should be a multilined text box

            widget = formFieldText.Widget;
            // The raw font size is set before Edit. Geometry, orientation and name are then
            // changed inside the Edit and Rebuild bracket that every Add method here uses.
            widget.SetFontSizeRaw(9f, true);

            widget.Edit();
            // Suggestion rectangles are in page space, so RotateToPage converts them to PDF
            // coordinates for the widget.
            widget.RectangleF = RotateToPage(page, suggestion.Rect);
            widget.Orientation = (int)suggestion.Rotation;

            //Give the field a specific unique name
            if (!string.IsNullOrEmpty(suggestion.Name))
            {
                // Full and partial names both get the suggestion name, which
                // AddSuggestedFormFieldsToPage has already made unique against existing fields and
                // other non-radio suggestions.
                formFieldText.NameFull = suggestion.Name;
                formFieldText.NamePartial = suggestion.Name;
            }

            //Set the font to our local font so this text box can support multiple languages
            if (_localFont != null)
            {
                // The display-priority font, when one was found, replaces the widget font so the
                // box can show text in that language.
                widget.FontItem = _localFont;
            }

            //If this is a date format, set the appropriate acrobat script
            if (suggestion.IsDateFormat)
            {
                // First installs Date format and keystroke actions and clears validation. Then it
                // rewrites their JavaScript using the current culture's short date pattern,
                // converted into the action's own date format. Any exception is swallowed, leaving
                // a usable text field that may lack some or all of the date handling.
                try
                {
                    formFieldText.NewFormatAction(AcroFormField.FormatCategory.Date);
                    formFieldText.NewKeystrokeAction(AcroFormField.FormatCategory.Date);
                    formFieldText.ResetValidationAction();

                    var fieldFormat = formFieldText.ActionFieldFormat;
                    var fieldKeyStroke = formFieldText.ActionFieldKeyStroke;

                    var actionFormatDate = ActionFormatDate.CreateFromAction(fieldFormat);

                    // When the format action cannot be read as a date action, the actions
                    // installed above stay as they are.
                    if (actionFormatDate != null)
                    {
                        actionFormatDate.DateFormat =
                            actionFormatDate.ConvertFromDotNetFormatting(CultureInfo.CurrentCulture.DateTimeFormat
                                .ShortDatePattern);

                        var newJSFormat = actionFormatDate.ToString();
                        var newJSKeyStroke = actionFormatDate.ToStringKeyStroke();

                        fieldFormat.EditJavaScriptCode(newJSFormat, true);
                        fieldKeyStroke.EditJavaScriptCode(newJSKeyStroke, true);
                    }
                }
                catch (Exception)
                {
                }
            }

            // Rebuild closes the Edit opened before the geometry was set; every property change
            // above sits between the two calls.
            widget.Rebuild();

            return widget;
        }

        /// <summary>
        ///     Adds a new checkbox form field to the given page with the given suggestion properties.
        /// </summary>
        /// <param name="page">Page to add the field to.</param>
        /// <param name="suggestion">Suggestion properties from Form Detection.</param>
        public AnnotationWidget AddCheckBoxField(Page page, FormSuggestion suggestion)
        {
            AnnotationWidget widget = null;
            AcroFormFieldButtonCheckBox formFieldCheckBox = null;
            // A non-empty GroupName, which PostProcessSuggestions sets for Yes/No pairs, makes
            // this a radio button field. Both field kinds go through the checkbox class, so the
            // cast relies on AddField returning that type for either one.
            var form = page.Document.DocCatalog.CreateAcroForm();

            if (!string.IsNullOrEmpty(suggestion.GroupName))
            {
                formFieldCheckBox = form.AddField(FormFieldTypeEnu.Radiobutton, page) as AcroFormFieldButtonCheckBox;
            }
            else
            {
                formFieldCheckBox = form.AddField(FormFieldTypeEnu.Checkbox, page) as AcroFormFieldButtonCheckBox;
            }

            widget = formFieldCheckBox.Widget;
            widget.FontItem = null;

            //Give the widget the correct size and name
            widget.Edit();
            widget.RectangleF = RotateToPage(page, suggestion.Rect);
            widget.Orientation = (int)suggestion.Rotation;
            if (!string.IsNullOrEmpty(suggestion.Name))
            {
                // The name doubles as the export value, so a Yes/No radio pair exports its Yes or
                // No label. Unnamed boxes export the localized Yes.
                widget.ExportValue = suggestion.Name;
                formFieldCheckBox.NameFull = suggestion.Name;
                formFieldCheckBox.NamePartial = suggestion.Name;
            }
            else //Default the export value to "Yes"
            {
                widget.ExportValue = CoreLoc.Translated.StrYes;
            }
            widget.Rebuild();

            //Move the widget and field to a checkbox group, if it has one
            widget.Edit();
            // Grouping runs in a second Edit/Rebuild pass, after the widget is placed and named.
            // MoveFieldToGroup joins the field to the group named by GroupName on the same form.
            if (!string.IsNullOrEmpty(suggestion.GroupName))
            {
                int widgetIndex = 0;
                formFieldCheckBox.MoveFieldToGroup(form, suggestion.GroupName, out widgetIndex);
            }
            widget.Rebuild();

            return widget;
        }

        /// <summary>
        /// Adds a new signature form field to the given page with the given suggestion properties.
        /// </summary>
        /// <param name="page">Page to add the field to.</param>
        /// <param name="suggestion">Suggestion properties from Form Detection.</param>
        public AnnotationWidget AddSignature(Page page, FormSuggestion suggestion)
        {
            AcroFormFieldSignature signature = null;

            signature = page.Document.DocCatalog.CreateAcroForm().AddField(FormFieldTypeEnu.Signature, page) as
                AcroFormFieldSignature;

            AnnotationWidget widget = signature.Widget;
            // Follows the same order as AddTextField: font size first, then geometry, orientation
            // and name inside Edit/Rebuild. No font item, export value or action is set.
            widget.SetFontSizeRaw(9f, true);
            widget.Edit();
            widget.RectangleF = RotateToPage(page, suggestion.Rect);
            widget.Orientation = (int)suggestion.Rotation;
            if (!string.IsNullOrEmpty(suggestion.Name))
            {
                signature.NameFull = suggestion.Name;
                signature.NamePartial = suggestion.Name;
            }
            widget.Rebuild();

            return widget;
        }

        /// <summary>
        ///     Parses text for a specific page and determines where field text and fields occur
        /// </summary>
        /// <param name="page">Page to find suggestions for</param>
        public List<FormSuggestion> SuggestFormFieldsForPage(Page page, IProgress<Tuple<int, string>> progress,
            CancellationToken ct, RenderService renderService)
        {
            // parse text to identify potential field names and locations
            var docText = ParsePageText(page, progress, ct);
            // Cancellation is checked only between stages. A cancelled run returns null rather
            // than a partial list, so callers must handle null.
            if (ct.IsCancellationRequested) return null;

            // analyze text to produce suggestions for location of text fields and checkboxes
            var suggestions = SuggestFieldsForPageText(page, docText, progress, ct);
            // Graphic suggestions are appended after the text suggestions, and post-processing
            // sees both sets. A square or space found graphically can therefore pair with
            // underline or parenthesis suggestions in the same row.
            if (ct.IsCancellationRequested) return null;

            // analyze the page to identify field locations that need more detailed interpretation (i.e. not just text based)
            suggestions.AddRange(SuggestFieldsForPageElements(page, docText, progress, ct, renderService));
            if (ct.IsCancellationRequested) return null;

            // perform actions based on multiple suggestions being near one another
            PostProcessSuggestions(page, suggestions, docText);
            if (ct.IsCancellationRequested) return null;

            return suggestions;
        }

        #region Private Functions

        /// <summary>
        /// Strips the listed punctuation and spaces from both ends only. For example, "(Date):"
        /// becomes "Date", while "First_Name" keeps its inner underscore.
        /// </summary>
        private string GetNameFromText(string text)
        {
            return text.Trim(' ', ':', '"', '\'', '(', ')', '[', ']', '.', '_', '{', '}');
        }

        /// <summary>
        /// We do some more refinements before completing the suggestions:
        /// 1. Use keywords to infer a type for the field based on words like Date or Signature
        /// </summary>
        private void PostProcessSuggestions(Page page, List<FormSuggestion> suggestions, List<TextElement> docText)
        {
            // Median text height: 12 with no text, the single height with one element, otherwise
            // the height at index Count / 2 after sorting. With heights 8, 10, 12 and 14 this
            // picks index 2, giving 12, the upper middle value for even counts.
            var medianTextHeight = docText.Count == 0
                ? DEFAULT_TEXT_HEIGHT
                : docText[0].Rect.Height;
            if (docText.Count > 1)
                medianTextHeight = docText.OrderBy(t => t.Rect.Height).ElementAt(docText.Count / 2).Rect.Height;

            // Each row holds suggestions ordered left to right. The checks below look only at the
            // next one or two entries of the same row.
            var rows = SplitElementsIntoRows(suggestions, medianTextHeight);
            var suggestionsToRemove = new List<FormSuggestion>();

            foreach (var rowElements in rows)
            {
                for (var iElement = 0; iElement < rowElements.Count; iElement++)
                {
                    if (!(rowElements[iElement] is FormSuggestion suggestion))
                        continue;

                    // Unnamed suggestions skip keyword typing and the three-box date split, but
                    // still take part in the parenthesis merge and checkbox pairing below.
                    if (suggestion.Name != null)
                    {
                        //Check for any keywords that will denote something as a checkbox or date
                        var name = suggestion.Name.ToLower();

                        // Only text suggestions are retyped. A signature word must be the whole
                        // name, end the name after a space, or be followed by a space, so
                        // "applicant signature" becomes a Signature field. Date words only need to
                        // end the name or be followed by a space, so "birthdate" is flagged as a
                        // date. Signature takes precedence when both match.
                        if (suggestion.Kind == FormFieldTypeEnu.Text &&
                            SignatureVariations.FirstOrDefault(variation => name.Equals(variation) || name.EndsWith(" " + variation) || name.Contains(variation + " ")) != null)
                            suggestion.Kind = FormFieldTypeEnu.Signature;
                        else if (DateVariations.FirstOrDefault(variation => name.EndsWith(variation) || name.Contains(variation + " ")) != null &&
                                 suggestion.Kind == FormFieldTypeEnu.Text)
                            suggestion.IsDateFormat = true;

                        //Locate three consecutive short text boxes side by side (possibly composing a text date input)
                        if (suggestion.Source == FormSuggestionSource.Underline && iElement + 2 < rowElements.Count)
                        {
                            // Detects an underline box followed by two more Underline or Space
                            // boxes that are unnamed or named only "\", "/" or "-". Each gap must
                            // be at most half the median text height. With a median of 12, a box
                            // ending at X 130 and the next starting at 134 (gap 4, limit 6)
                            // qualifies.
                            var slash1 = rowElements[iElement + 1] as FormSuggestion;
                            var slash2 = rowElements[iElement + 2] as FormSuggestion;
                            if (slash1 != null && (slash1.Source == FormSuggestionSource.Underline || slash1.Source == FormSuggestionSource.Space))
                            {
                                if (string.IsNullOrWhiteSpace(slash1.Name) || slash1.Name.Equals("\\") || slash1.Name.Equals("/") || slash1.Name.Equals("-"))
                                {
                                    //check they are three consecutive squares
                                    if ((slash1.Rect.X - suggestion.Rect.Right) <= medianTextHeight * 0.5)
                                    {
                                        if (slash2 != null && (slash2.Source == FormSuggestionSource.Underline || slash2.Source == FormSuggestionSource.Space))
                                        {
                                            if (string.IsNullOrWhiteSpace(slash2.Name) || slash2.Name.Equals("\\") || slash2.Name.Equals("/") || slash2.Name.Equals("-"))
                                            {
                                                if ((slash2.Rect.X - slash1.Rect.Right) <= medianTextHeight * 0.5)
                                                {
                                                    // Each box gets its own name with a 1, 2 or 3
                                                    // suffix, and all three are forced to text fields;
                                                    // only the first one's date flag is cleared.
                                                    slash2.Name = suggestion.Name + "3";
                                                    slash2.Kind = FormFieldTypeEnu.Text;
                                                    slash1.Name = suggestion.Name + "2";
                                                    slash1.Kind = FormFieldTypeEnu.Text;
                                                    suggestion.Name = suggestion.Name + "1";
                                                    suggestion.Kind = FormFieldTypeEnu.Text;
                                                    suggestion.IsDateFormat = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Merge parentheses followed by text boxes (the first pass will likely produce one small text box and one medium text box)
                    if (suggestion.Source == FormSuggestionSource.Parenthesis && iElement + 1 < rowElements.Count)
                    {
                        // A parenthesis suggestion absorbs the next text suggestion in the row
                        // when the gap is at most AdjacentFieldDistance median heights. Their
                        // rectangles are unioned into one text field. For example, with a distance
                        // of 1 and a median of 12, a gap of 10 merges.
                        if (rowElements[iElement + 1] is FormSuggestion textFieldNext &&
                            textFieldNext.Kind == FormFieldTypeEnu.Text)
                        {
                            if ((textFieldNext.Rect.X - suggestion.Rect.Right) <= _options.AdjacentFieldDistance *
                                medianTextHeight)
                            {
                                suggestion.Rect = BBRectangleF.Union(suggestion.Rect, textFieldNext.Rect);
                                suggestion.Kind = FormFieldTypeEnu.Text;
                                // Absorbed suggestions are removed only after every row is
                                // scanned, so the row lists being indexed stay unchanged; an
                                // absorbed entry can still be visited later in its row.
                                suggestionsToRemove.Add(textFieldNext);
                            }
                        }
                    }

                    //Locate Yes/No pairs of adjacent checkboxes and make them radio buttons
                    if (suggestion.Kind == FormFieldTypeEnu.Checkbox && iElement + 1 < rowElements.Count)
                    {
                        // Pairs two adjacent checkboxes in a row. Names are compared with the
                        // localized Yes and No, ignoring case under the current culture; a pair
                        // with either name null is left alone.
                        if (rowElements[iElement + 1] is FormSuggestion second &&
                            second.Kind == FormFieldTypeEnu.Checkbox)
                        {
                            if (suggestion.Name != null && second.Name != null)
                            {
                                if ((suggestion.Name.Equals(CoreLoc.Translated.StrYes, StringComparison.CurrentCultureIgnoreCase) && second.Name.Equals(CoreLoc.Translated.StrNo, StringComparison.CurrentCultureIgnoreCase))
                                    || (suggestion.Name.Equals(CoreLoc.Translated.StrNo, StringComparison.CurrentCultureIgnoreCase) && second.Name.Equals(CoreLoc.Translated.StrYes, StringComparison.CurrentCultureIgnoreCase)))
                                {
                                    //Find the closest text to use as the radio button field name (note that we don't allow "Yes" or "No")
                                    foreach (var text in docText
                                        .Where(t => t.Rect.CenterPoint.Y > suggestion.Rect.Top &&
                                                    t.Rect.CenterPoint.Y < suggestion.Rect.Bottom &&
                                                    t.Rect.CenterPoint.X <= suggestion.Rect.CenterPoint.X)
                                        .OrderByDescending(t => t.Rect.Right))
                                    {
                                        // Candidates have their centre inside the first box's
                                        // vertical span and left of its centre, and are checked
                                        // nearest right edge first. The first whose trimmed text
                                        // is neither Yes nor No names the group. If none
                                        // qualifies, GroupName stays null and both remain plain
                                        // checkboxes.
                                        if (text == null || text.Text == null || text.Text.Trim().Equals(CoreLoc.Translated.StrYes, StringComparison.CurrentCultureIgnoreCase) ||
                                            text.Text.Trim().Equals(CoreLoc.Translated.StrNo, StringComparison.CurrentCultureIgnoreCase))
                                            continue;
                                        suggestion.GroupName = text.Text;
                                        second.GroupName = text.Text;
                                        break;
                                    }
                                }
                                else if ((!suggestion.Name.Equals(CoreLoc.Translated.StrYes, StringComparison.CurrentCultureIgnoreCase) && !suggestion.Name.Equals(CoreLoc.Translated.StrNo, StringComparison.CurrentCultureIgnoreCase))
                                         && second.Name.Equals(CoreLoc.Translated.StrYes, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // Here the first box carries the question text and the second
                                    // a Yes label. The question becomes the group name, and the
                                    // boxes are relabelled Yes then No; for example, "Smoker" and
                                    // "Yes" become group "Smoker" with buttons "Yes" and "No".
                                    suggestion.GroupName = suggestion.Name;
                                    second.GroupName = suggestion.Name;
                                    suggestion.Name = CoreLoc.Translated.StrYes;
                                    second.Name = CoreLoc.Translated.StrNo;
                                }
                                else if ((!suggestion.Name.Equals(CoreLoc.Translated.StrYes, StringComparison.CurrentCultureIgnoreCase) && !suggestion.Name.Equals(CoreLoc.Translated.StrNo, StringComparison.CurrentCultureIgnoreCase))
                                         && second.Name.Equals(CoreLoc.Translated.StrNo, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // Mirror case when the second box reads No: the question names
                                    // the group, the first box becomes No and the second Yes.
                                    suggestion.GroupName = suggestion.Name;
                                    second.GroupName = suggestion.Name;
                                    suggestion.Name = CoreLoc.Translated.StrNo;
                                    second.Name = CoreLoc.Translated.StrYes;
                                }
                            }
                        }
                    }
                }
            }

            // Runs after the row scan so no merged-away suggestion reaches field creation.
            foreach (var suggestion in suggestionsToRemove)
            {
                // remove this element from the list so we don't double report it
                suggestions.Remove(suggestion);
            }
        }

        /// <summary>
        /// Appends one or more text suggestions for an underline-like rectangle to the caller's
        /// list. It either splits the line by labels found at its start, or makes one field named
        /// from adjacentText or from the nearest surrounding text.
        /// </summary>
        private void SuggestFieldForUnderline(List<FormSuggestion> suggestions, List<TextElement> docText,
            BBRectangleF underlineRect, string adjacentText, float rotation, FormSuggestionSource source)
        {
            // try to locate underneath text that is close to the same x location
            var underTexts = FindTextBelowRectangle(docText, underlineRect);
            if (underTexts.Count > 0)
            {
                // Splitting happens only when labels lie along the line and the passed label does
                // not end with a colon; a colon label names the whole line as one field.
                if (string.IsNullOrEmpty(adjacentText) || !adjacentText.Trim().EndsWith(":"))
                {
                    var lineX = underlineRect.X;
                    var width = underlineRect.Width;
                    // Each label starts a segment that runs to the next label's X, and the last
                    // segment runs to the line's right edge. Example: a line from X 100 to 400
                    // with labels at X 110 and 250 gives fields 100–250 and 250–400, named from
                    // those labels. The first segment starts at the line's X, not at the first
                    // label.
                    for (var i = 0; i < underTexts.Count; i++)
                    {
                        if (i < underTexts.Count - 1)
                            width = underTexts[i + 1].Rect.X - lineX;

                        var underlineSplitRect = new BBRectangleF(lineX, underlineRect.Y, width, underlineRect.Height);
                        var suggestion = new FormSuggestion
                        {
                            Rect = underlineSplitRect,
                            Rotation = rotation,
                            Kind = FormFieldTypeEnu.Text,
                            Source = source,
                            Name = GetNameFromText(underTexts[i].Text),
                        };
                        suggestions.Add(suggestion);

                        lineX += width;
                        width = underlineRect.Right - lineX;
                    }

                    // Returning here keeps the single-field fallback below from duplicating the
                    // split fields.
                    return;
                }
            }

            // try to locate text adjacent to the left or right of the text
            if (string.IsNullOrEmpty(adjacentText))
            {
                // Used only when no label was passed. If no nearby text exists, adjacentText stays
                // empty and the field name trims to an empty string.
                var textBeyond = FindAdjacentText(underlineRect, docText);
                if (textBeyond != null) adjacentText = textBeyond.Text;
            }

            // suggest a single text field that underlies the underline
            var sgst = new FormSuggestion
            {
                Rect = underlineRect,
                Rotation = rotation,
                Kind = FormFieldTypeEnu.Text,
                Source = source,
                Name = GetNameFromText(adjacentText),
            };
            suggestions.Add(sgst);
        }

        /// <summary>
        ///     Suggest text field or checkboxes using the parsed text.
        /// </summary>
        private List<FormSuggestion> SuggestFieldsForPageText(Page page, List<TextElement> docText,
            IProgress<Tuple<int, string>> progress, CancellationToken ct)
        {
            // Step 2 of the page's progress band.
            progress.Report(new Tuple<int, string>(Math.Min(100, (page.Index * STEPS_PER_PAGE + STEP_SUGGEST_TEXT_FIELDS) * 100 / _steps), string.Format(CoreLoc.Translated.StrAutoFormsAnalyzingText, page.Index + 1)));
            var suggestions = new List<FormSuggestion>();

            // use text elements with underlines to locate text fields
            foreach (var text in docText)
            {
                // text fields are harder to recognize if they are short and don't have an underline, but this is probably uncommon

                // add suggestions based on underlines - this case takes priority over parenthesis because the squares may not be
                // classified as parentheses if they are close together and the size of a square changes with the text size
                var textSize = text.Rotation == 90 || text.Rotation == 270 ? text.Rect.Width : text.Rect.Height;
                // Text size is measured across the text direction (width for 90 or 270 degree
                // text, height otherwise) and underline length along it, so one ratio serves every
                // rotation. Example: if MinTextFieldWidth were 3 and text were 10 high, a 25-unit
                // underline becomes a checkbox and a 40-unit one a text field.
                foreach (var u in text.Underlines)
                {
                    if (!((text.Rotation == 90 || text.Rotation == 270 ? u.Rect.Height : u.Rect.Width) >=
                          _options.MinTextFieldWidth * textSize))
                    {
                        // this is probably a checkbox and not an intentionally underlined text field
                        var sgst = new FormSuggestion
                        {
                            Rect = u.Rect,
                            Rotation = u.Rotation,
                            Kind = FormFieldTypeEnu.Checkbox,
                            Source = FormSuggestionSource.Underline,
                            Name = GetNameFromText(u.Text),
                        };
                        suggestions.Add(sgst);
                    }
                    else
                    {
                        // An underline flagged IsTextToRight passes no label, so
                        // SuggestFieldForUnderline searches the surrounding text instead of using
                        // the text recorded with the underline.
                        SuggestFieldForUnderline(suggestions, docText, u.Rect, u.IsTextToRight ? "" : u.Text, u.Rotation,
                            FormSuggestionSource.Underline);
                    }
                }

                // add suggestions based on groupings of text that were detected with an opening and closing parenthesis
                foreach (var p in text.Parenthesis)
                {
                    // A bracket pair or box character whose size is within [MinSquareRatio,
                    // MaxSquareRatio] times the text size becomes a checkbox; anything smaller or
                    // larger becomes a text field. Example: with ratios of 0.5 and 1.5 and text 10
                    // high, a size of 8 is a checkbox and 30 a text field.
                    var parenthesisSize = text.Rotation == 90 || text.Rotation == 270 ? p.Rect.Height : p.Rect.Width;
                    if (!(parenthesisSize >= _options.MinSquareRatio * textSize &&
                          parenthesisSize <= _options.MaxSquareRatio * textSize))
                    {
                        var sgst = new FormSuggestion
                        {
                            Rect = p.Rect,
                            Rotation = p.Rotation,
                            Kind = FormFieldTypeEnu.Text,
                            Source = FormSuggestionSource.Parenthesis,
                            Name = GetNameFromText(p.Text),
                        };
                        suggestions.Add(sgst);
                    }
                    else
                    {
                        var sgst = new FormSuggestion
                        {
                            Rect = p.Rect,
                            Rotation = p.Rotation,
                            Kind = FormFieldTypeEnu.Checkbox,
                            Source = FormSuggestionSource.Parenthesis,
                            Name = GetNameFromText(p.Text),
                        };
                        suggestions.Add(sgst);
                    }
                }
            }

            return suggestions;
        }

        /// <summary>
        /// Proposes text fields and checkboxes from graphic page elements (lines, spaces,
        /// rectangles) found by FieldDetectorGraphic. All size limits are scaled by the median text
        /// height, and element labels are found with FindAdjacentText.
        /// </summary>
        private List<FormSuggestion> SuggestFieldsForPageElements(Page page, List<TextElement> docText,
            IProgress<Tuple<int, string>> progress, CancellationToken ct, RenderService renderService)
        {
            // Step 3 of the page's progress band.
            progress.Report(new Tuple<int, string>(Math.Min(100,
                    (page.Index * STEPS_PER_PAGE + STEP_SUGGEST_RECTANGLES) * 100 / _steps),
                string.Format(CoreLoc.Translated.StrAutoFormsAnalyzingTables, page.Index + 1)));

            var suggestions = new List<FormSuggestion>();

            var fieldDetectorGraphic = new FieldDetectorGraphic(_options, renderService);

            // analyze the page and identify lines, rectangles, spaces, etc
            List<PageElement> pageElements = new List<PageElement>();

            // Same median text height rule as PostProcessSuggestions, so both stages use one scale
            // for a page.
            var medianTextHeight = docText.Count == 0
                ? DEFAULT_TEXT_HEIGHT
                : docText[0].Rect.Height;
            if (docText.Count > 1)
                medianTextHeight = docText.OrderBy(i => i.Rect.Height)
                    .ElementAt(docText.Count / 2).Rect.Height;

            try
            {
                // Any exception leaves pageElements empty, so this page contributes no graphic
                // suggestions while the text-based ones are kept.
                pageElements = fieldDetectorGraphic.FindPageElements(page, docText, medianTextHeight, progress, ct);
            }
            catch (Exception)
            {
                // occasionally there is an exception thrown when we instantiate the image of this page
                // just catch any exceptions here so the user gets something that doesn't include this page
            }

            // Option ratios become absolute sizes here. For example, with a median of 12 and a
            // MinTextFieldWidth of 3, text boxes must be wider than 36.
            var minTextFieldWidth = medianTextHeight * _options.MinTextFieldWidth;
            var minCheckBoxWidth = medianTextHeight * _options.MinSquareRatio;
            var maxCheckBoxWidth = medianTextHeight * _options.MaxSquareRatio;
            var minMultilineFieldHeight = medianTextHeight * _options.MinRectangleContentHeight;

            var rows = SplitElementsIntoRows(pageElements, medianTextHeight);

            foreach (var rowElements in rows)
            {
                for (var iElement = 0; iElement < rowElements.Count; iElement++)
                {
                    // determine if this is a graphic we can examine for form properties
                    var element = rowElements[iElement] as GraphicElement;
                    // Rows may hold non-graphic page elements; only graphic ones are examined.
                    if (element == null)
                        continue;
                    
                    // Is this at least a text field as a wide underline or small rectangle?
                    if (element is SpaceElement && ((SpaceElement)element).AdjacentToLine && IsTextBoxDimension(element, minTextFieldWidth, minMultilineFieldHeight))
                    {
                        // A space next to a line and large enough for a text box is treated like
                        // an underline, named from the element's own adjacent text and using the
                        // page rotation. The continue keeps it from also becoming a rectangle or
                        // checkbox suggestion.
                        SuggestFieldForUnderline(suggestions, docText, element.Rect,
                            element.AdjacentText != null ? element.AdjacentText.Text : "",
                            page.Rotate, FormSuggestionSource.Space);
                        continue;
                    }

                    // check if this appears to be a multiline text field or a blank space with label text above it (SOP style)
                    if (IsTextBoxDimension(element, minTextFieldWidth, minMultilineFieldHeight) &&
                        !pageElements.Any(i => i != element && i.Rect.Contains(element.Rect)))
                    {
                        // Only elements not contained in another page element reach this point.
                        // The rectangle is shrunk by 2 on each side so text touching its border is
                        // ignored, then grown back by 2 before use.
                        var blankRect = element.Rect;
                        blankRect.Inflate(-2, -2);
                        var textIsValid = true;

                        // look for text that has whitespace behind it but is blocked from the bottom of this rect
                        foreach (var t in docText
                            .Where(i => !string.IsNullOrWhiteSpace(i.Text) && i.Rect.IntersectsWith(blankRect)))
                        {
                            // Text starting in the upper half of the box rejects it. Text lower
                            // down crops the box to end at that text's Y. Example: a box at Y 100,
                            // 60 high, has its midpoint at 130; text at Y 140 crops it to 40 high,
                            // while text at Y 120 rejects it.
                            if (t.Rect.Y <= blankRect.Bottom - blankRect.Height / 2)
                            {
                                // heuristic no. 2: majority of the text is sitting on top of the rect, so ignore it
                                textIsValid = false;
                                break;
                            }

                            // trim down our suggested field box because we found text sitting on top of it
                            blankRect = new BBRectangleF(blankRect.X, blankRect.Y,
                                blankRect.Width, t.Rect.Y - blankRect.Y);

                            // if we are squeeezing too much until we get the box to make a valid suggestion, quit
                            if (blankRect.Height < _options.MinTextFieldHeight * medianTextHeight)
                            {
                                // Rejects boxes cropped below MinTextFieldHeight median heights,
                                // since the remainder is too short to be a field.
                                textIsValid = false;
                                break;
                            }

                            // The last cropping text becomes the element's label. This also writes
                            // to the shared element, which the next element in the row can read as
                            // previousElement.
                            element.AdjacentText = t;
                        }

                        if (!textIsValid)
                            continue;

                        if (element.AdjacentText == null)
                            element.AdjacentText = FindAdjacentText(element.Rect, docText);

                        blankRect.Inflate(2, 2);
                        var suggestion = new FormSuggestion
                        {
                            Kind = FormFieldTypeEnu.Text,
                            Source = FormSuggestionSource.Rectangle,
                            Rect = blankRect,
                            Rotation = page.Rotate,
                        };

                        if (element.AdjacentText != null)
                            suggestion.Name = GetNameFromText(element.AdjacentText.Text);

                        //If there is enough height, make this text box multilined by default
                        suggestion.IsMultiline = suggestion.Rect.Height >= medianTextHeight * 2;

                        suggestions.Add(suggestion);
                    }

                    // check if this appears to be a checkbox
                    else if (IsCheckboxDimension(element, minCheckBoxWidth, maxCheckBoxWidth, minTextFieldWidth) &&
                             !docText
                                .Any(i => !string.IsNullOrWhiteSpace(i.Text) && i.Rect.IntersectsWith(element.Rect)) &&
                             element.Rect.Y >= page.Height * _options.PageMargin &&
                             element.Rect.Y <= page.Height - page.Height * (_options.PageMargin * 2))
                    {
                        // Checkbox candidates need a width strictly between the square limits, no
                        // non-blank text on them, and a Y from PageMargin of the page height to
                        // twice PageMargin from its end. Example: on an 800-high page with a
                        // margin of 0.05, Y must lie from 40 to 720.
                        if (element.AdjacentText == null)
                        {
                            // suggested a field that doesn't have any text associated with it - likely a checkbox
                            GraphicElement previousElement = null;
                            if (iElement > 0)
                                previousElement = rowElements[iElement - 1] as GraphicElement;
                            // When the previous element in the row is a graphic, its label is
                            // excluded as the left candidate, so a run of boxes does not all take
                            // the same left-hand label.
                            if (previousElement != null && IsCheckboxDimension(element, minCheckBoxWidth, maxCheckBoxWidth,
                                minTextFieldWidth))
                                element.AdjacentText = FindAdjacentText(element.Rect, docText, previousElement.AdjacentText);
                            else
                                element.AdjacentText = FindAdjacentText(element.Rect, docText);
                        }

                        var suggestion = new FormSuggestion
                        {
                            Kind = FormFieldTypeEnu.Checkbox,
                            Source = FormSuggestionSource.Square,
                            Rect = element.Rect,
                            Rotation = page.Rotate,
                        };

                        if (element.AdjacentText != null)
                            suggestion.Name = GetNameFromText(element.AdjacentText.Text);

                        suggestions.Add(suggestion);
                    }
                }
            }

            return suggestions;
        }

        /// <summary>
        /// Height may equal its minimum but width must exceed its minimum. Callers pass the
        /// multiline content height as the height bound.
        /// </summary>
        private bool IsTextBoxDimension(GraphicElement element, float minTextFieldWidth, float minTextFieldHeight)
        {
            // text box mush be more than N1 px wide and N2 px tall
            return element.Rect.Height >= minTextFieldHeight && element.Rect.Width > minTextFieldWidth;
        }

        /// <summary>
        /// Only the width is compared, against an exclusive range; the height plays no part.
        /// </summary>
        private bool IsCheckboxDimension(GraphicElement element, float minCheckBoxWidth, float maxCheckBoxWidth, float minTextFieldWidth)
        {
            // rect must not be too big or too small to be checkbox
            return element.Rect.Width > minCheckBoxWidth && element.Rect.Width < maxCheckBoxWidth;
        }

        /// <summary>
        /// Sorts by Y descending and starts a row at each element more than half a median height
        /// from the row's first element, not the previous one. Example with a median of 12: Y 300
        /// and 296 share a row (difference 4), while 293 starts a new row (difference 7 &gt; 6).
        /// Null entries are skipped, and each row is returned sorted by X.
        /// </summary>
        private List<List<PageElement>> SplitElementsIntoRows(IEnumerable<PageElement> elements,
            float medianTextHeight)
        {
            var allRows = new List<List<PageElement>>();
            List<PageElement> rowElements = null;
            PageElement startElement = null;

            foreach (var e in elements.Where(i => i != null).OrderByDescending(g => g.Rect.Y))
            {
                // if the next element is roughly aligned on the Y axis, consider it to be the same row
                if (startElement != null && Math.Abs(startElement.Rect.Y - e.Rect.Y) > medianTextHeight / 2)
                {
                    if (rowElements != null && rowElements.Count > 0)
                        allRows.Add(rowElements.OrderBy(i => i.Rect.X).ToList());

                    rowElements = null;
                }

                if (rowElements == null)
                {
                    startElement = e;
                    rowElements = new List<PageElement>();
                }

                rowElements.Add(e);
            }

            if (rowElements != null && rowElements.Count > 0)
                allRows.Add(rowElements.OrderBy(i => i.Rect.X).ToList());

            return allRows;
        }

        /// <summary>
        /// Keeps text whose bottom edge lies between rect.Y minus its own height and rect.Y plus
        /// FieldMarginPx, with its left edge no further than the margin before rect.X and its right
        /// edge at least the margin inside rect.Right. Results are ordered by X.
        /// </summary>
        private List<TextElement> FindTextBelowRectangle(List<TextElement> docText, BBRectangleF rect)
        {
            // ignore small amounts of margin where the text might align to either element (MIN_OVERLAP)
            return docText
                .Where(text => (text.Rect.Bottom - _options.FieldMarginPx) <= rect.Y && (text.Rect.Bottom + text.Rect.Height) >= rect.Y &&
                               (text.Rect.X + _options.FieldMarginPx) >= rect.X && text.Rect.Right <= rect.Right - _options.FieldMarginPx).OrderBy(i => i.Rect.X).ToList();
        }


        /// <summary>
        /// Find text above, left or right of this form field and return it
        /// </summary>
        /// <param name="rect">rectangle of form field</param>
        /// <param name="docText">text for this form field</param>
        /// <param name="textForPreviousItem">text that was used previously to decide the name of this form field</param>
        /// <returns>text that best describes this form field</returns>
        private TextElement FindAdjacentText(BBRectangleF rect, List<TextElement> docText, TextElement textForPreviousItem = null)
        {
            // Returns the best label text next to rect, or null when nothing qualifies.
            TextElement adjacentText = null;

            // Left candidates have their centre strictly inside the rectangle's vertical span and
            // at or left of its centre, within two of their own heights of its left edge; the
            // nearest right edge comes first. Right candidates mirror this on the other side,
            // nearest left edge first.
            IEnumerable<TextElement> leftText = docText
                        .Where(t => t.Rect.CenterPoint.Y > rect.Top &&
                               t.Rect.CenterPoint.Y < rect.Bottom &&
                               t.Rect.CenterPoint.X <= rect.CenterPoint.X &&
                               Math.Abs(rect.Left - t.Rect.Right) < t.Rect.Height * 2)
                          .OrderByDescending(t => t.Rect.Right);
            IEnumerable<TextElement> rightText = docText
                        .Where(t => t.Rect.CenterPoint.Y > rect.Top &&
                            t.Rect.CenterPoint.Y < rect.Bottom &&
                            t.Rect.CenterPoint.X > rect.CenterPoint.X &&
                            Math.Abs(t.Rect.Left - rect.Right) < t.Rect.Height * 2)
                      .OrderBy(t => t.Rect.Left);
            // Candidates whose top lies within two of their heights of the rectangle's bottom and
            // whose centre is horizontally inside it; the smallest top comes first.
            IOrderedEnumerable<TextElement> topText = docText
                        .Where(t => Math.Abs(t.Rect.Top - rect.Bottom) < t.Rect.Height * 2 &&
                            t.Rect.CenterPoint.X > rect.Left && t.Rect.CenterPoint.X < rect.Right)
                      .OrderBy(t => t.Rect.Top);
            TextElement nearestLeftText = leftText.FirstOrDefault();
            TextElement nearestRightText = rightText.FirstOrDefault();
            TextElement nearestTopText = topText.FirstOrDefault();

            // Stops neighbouring boxes from reusing the label already taken by the previous box.
            if (nearestLeftText == textForPreviousItem)
                nearestLeftText = null;

            if (nearestLeftText != null && nearestRightText != null)
            {
                // With both sides present, left wins unless its gap exceeds twice the right gap.
                // Example: a left gap of 6 and a right gap of 4 picks left (6 ≤ 8); a left gap of
                // 10 falls through to the top text check.
                if (Math.Abs(rect.X - nearestLeftText.Rect.Right) <= Math.Abs(nearestRightText.Rect.X - rect.Right) * 2)
                {
                    adjacentText = nearestLeftText;
                }
                else
                {
                    if (nearestTopText != null)
                    {
                        // Top text is picked only if its gap is no larger than the right gap. When
                        // top text exists but is farther, nothing is chosen here and the fallback
                        // below returns the left text.
                        if (nearestTopText.Rect.Top - rect.Bottom <= nearestRightText.Rect.X - rect.Right)
                            adjacentText = nearestTopText;
                    }
                    else
                    {
                        adjacentText = nearestRightText;
                    }
                }
            }
            // Fallback order is left, then top, then right, so a single available candidate is
            // always returned.
            if (adjacentText == null)
                adjacentText = nearestLeftText;
            if (adjacentText == null)
                adjacentText = nearestTopText;
            if (adjacentText == null)
                adjacentText = nearestRightText;

            return adjacentText;
        }

        /// <summary>
        /// A break ends one text element: an end of line, a tab, three spaces or phantom spaces in
        /// a row starting at c, or a jump to the next character in the same text command.
        /// </summary>
        private bool IsBreak(PDFTextChar c)
        {
            if (c.IsEOL)
                return true;

            if (c.IsTab)
                return true;

            // 3 spaces, or spaces(X) mixed with phantom-spaces (Y) == one break
            if ((c.IsSpace || c.IsPhantomSpace) &&
                c.Next != null &&
                (c.Next.IsSpace || c.Next.IsPhantomSpace) &&
                c.Next.Next != null &&
                (c.Next.Next.IsSpace || c.Next.Next.IsPhantomSpace))
                return true;

            if (c.Next != null && c.Next.TextCommand == c.TextCommand)
            {
                // text that is on the same Y location but a distance away also counts as a break
                if ((c.Next.OffsetX - c.OffsetX) > (c.TextCommand.GetSpaceWidth(c.Width) * 5))
                {
                    return true;
                }

                var currentBounds = c.GetBounds();
                var nextBounds = c.Next.GetBounds();
            }

            return false;
        }

        /// <summary>
        /// Drops runs whose rotation is not a multiple of 90. The rectangle ends at the last
        /// non-space character, while Text keeps everything appended to sb, including the break
        /// character.
        /// </summary>
        private void AddTextElement(int pageRotation, List<TextElement> pageText, TextElement txt, PDFTextChar start,
            PDFTextChar end, StringBuilder sb)
        {
            // heuristic - avoid text that is not horizontal to page (90-left, 180-upside down, 270-right)
            if (txt.Rotation != 0 && txt.Rotation != 90 && txt.Rotation != 180 && txt.Rotation != 270)
                return;

            // trim spaces
            while (end != null && end.IsSpace)
                end = end.Previous;
            // A run made only of spaces has no end character and is dropped.
            if (end == null) return;

            txt.Text = sb.ToString();
            txt.Rotation = start.TextCommand.Rotation;
            txt.Rect = GetCharacterRunRect(start.TextCommand.GetBounds(0f), start.GetBounds(),
                end.GetBounds(), txt.Rotation);

            // don't track whitespace
            if (!string.IsNullOrWhiteSpace(txt.Text))
            {
                // save all text found
                pageText.Add(txt);
            }
        }

        /// <summary>
        ///     Extract continuous lines of text from a page
        /// </summary>
        /// <param name="page">Page to parse</param>
        public List<TextElement> ParsePageText(Page page, IProgress<Tuple<int, string>> progress,
            CancellationToken ct)
        {
            // Step 1 of the page's progress band. Pages without text data or commands yield an
            // empty list.
            progress.Report(new Tuple<int, string>(Math.Min(100, (page.Index * STEPS_PER_PAGE + STEP_PARSE_TEXT) * 100 / _steps), string.Format(CoreLoc.Translated.StrAutoFormsAnalyzingText, page.Index + 1)));
            var unfilteredText = new List<TextElement>();
            if (page.TextData == null)
                return unfilteredText;

            var textCommand = page.TextData.FirstCommand;
            if (textCommand == null)
                return unfilteredText;

            // Walks the page's characters as one linked list across text commands, collecting
            // elements separated by IsBreak. Each element also records box characters and closed
            // bracket pairs in Parenthesis and underscore runs in Underlines.
            var current = textCommand.First;
            TextElement pageText = null;
            PDFTextChar beginChar = null;
            PDFTextChar endChar = null;
            var sb = new StringBuilder();

            // pageRect is the sub-element being extended, lastRect the latest one created, and
            // squareText the text since it. A sub-element takes the text gathered before it. When
            // that is empty, it receives the text that follows instead, filled in when the next
            // sub-element, element or end of page arrives.
            TextSubElement pageRect = null;
            TextSubElement lastRect = null;
            var squareText = new StringBuilder();

            PDFTextChar squareStart = null;

            // Box-like characters treated as checkbox squares. An exclamation mark in a font whose
            // family name contains the symbol-font name tested below is treated the same way.
            var supportedBlankCharacters = new[] {'□', '⃞', '◻', '☐', '⬜', '▣', '\uF0A8'};

            while (current != null)
            {
                endChar = current;

                // The break character is appended before flushing, and the element ends at it.
                if (IsBreak(current))
                {
                    sb.Append(current.Unicode);
                    if (pageText != null)
                    {
                        AddTextElement(page.Rotate, unfilteredText, pageText, beginChar, current, sb);
                    }

                    pageText = null;
                    current = current.Next;
                    continue;
                }

                // Starting a new element first hands any pending text to an unlabeled sub-element
                // from the previous element. Then it resets the builders and skips leading spaces.
                if (pageText == null)
                {
                    if (lastRect != null && string.IsNullOrEmpty(lastRect.Text))
                    {
                        lastRect.Text = squareText.ToString();
                        lastRect = null;
                    }

                    pageRect = null;
                    squareText = new StringBuilder();

                    sb = new StringBuilder();
                    pageText = new TextElement {Rotation = current.TextCommand.Rotation};
                    // trim leading whitespace
                    while (current != null && current.IsSpace)
                        current = current.Next;
                    if (current == null)
                        break; // no more characters to parse, ignore this

                    beginChar = current;
                }

                // extract all square and italic parentheses from contiguous text
                if (supportedBlankCharacters.Contains(current.Char) || (current.Char == '!' && current.TextCommand.FontItem != null && current.TextCommand.FontItem.FamilyName.ToLower().Contains("wingdings")))
                {
                    // A box character closes the text run for a still-unlabeled previous
                    // sub-element and starts its own sub-element, covering that single character.
                    if (lastRect != null && string.IsNullOrEmpty(lastRect.Text))
                    {
                        lastRect.Text = squareText.ToString();
                        squareText = new StringBuilder();
                    }

                    pageRect = new TextSubElement {Text = squareText.ToString(), Rotation = pageText.Rotation};
                    squareText = new StringBuilder();

                    pageText.Parenthesis.Add(pageRect);
                    pageRect.Rect = GetCharacterRunRect(current.TextCommand.GetBounds(0f), current.GetBounds(),
                        current.GetBounds(), pageText.Rotation);

                    // Tall box glyphs are cut to a square of their width, centred vertically.
                    // Example: 10 wide and 14 tall becomes 10 by 10, moved down 2.
                    if (pageRect.Rect.Height > pageRect.Rect.Width)
                    {
                        // account for vertical text, which could use the same square, so fix the rect sometimes
                        pageRect.Rect = new BBRectangleF(pageRect.Rect.X,
                            pageRect.Rect.Y + (pageRect.Rect.Height - pageRect.Rect.Width) / 2, pageRect.Rect.Width,
                            pageRect.Rect.Width);
                    }

                    lastRect = pageRect;

                    sb.Append(current.Unicode);
                    current = current.Next;

                    // Processing continues with the following character in this same pass, through
                    // the bracket and underscore checks.
                    if (current == null)
                        break; // no more characters to parse, ignore this
                }

                // account for italics - used to determine if next text above/below the italic is text to the right of this field
                if (current.Char == '(' || current.Char == '[')
                {
                    // An opener followed only by spaces, apostrophes or underscores and then its
                    // matching closer counts as a blank, such as "( )" or "[__]". Otherwise the
                    // consumed characters stay in sb but not in squareText, and scanning resumes
                    // at the first other character.
                    var closer = ')';
                    if (current.Char == '[') closer = ']';

                    sb.Append(current.Unicode);
                    var newParenStart = current;

                    current = current.Next;

                    while (current != null && ((current.Char == ' ') || (current.Char == '\'') ||
                                               (current.Char == '_')))
                    {
                        sb.Append(current.Unicode);
                        current = current.Next;
                    }

                    if (current == null)
                        break; // no more characters to parse, ignore this
                    // The closed pair becomes a Parenthesis sub-element spanning opener to closer.
                    // If the previous sub-element was unlabeled, it takes the text since then and
                    // is flagged IsTextToRight.
                    if (current.Char == closer)
                    {
                        if (lastRect != null && string.IsNullOrEmpty(lastRect.Text))
                        {
                            lastRect.Text = squareText.ToString();
                            lastRect.IsTextToRight = true; // this is probably a italiced parenthesis with a field to the right
                            squareText = new StringBuilder();
                        }

                        pageRect = new TextSubElement {Text = squareText.ToString(), Rotation = pageText.Rotation};
                        squareText = new StringBuilder();

                        pageText.Parenthesis.Add(pageRect);
                        pageRect.Rect = GetCharacterRunRect(newParenStart.TextCommand.GetBounds(0f),
                            newParenStart.GetBounds(), current.GetBounds(), pageText.Rotation);
                        lastRect = pageRect;
                    }
                }

                // extract all underscored text and keep track of the position of it
                if (current.Char == '_')
                {
                    // The first underscore of a run creates an Underlines sub-element starting at
                    // squareStart; later underscores widen it to the current character.
                    if (pageRect == null)
                    {
                        // urdu fonts don't always generate complete "rect" elements for whitespace
                        if (lastRect != null && string.IsNullOrEmpty(lastRect.Text))
                        {
                            lastRect.Text = squareText.ToString();
                            lastRect.IsTextToRight = true; // this is probably a italicized parenthesis with a field to the right
                            squareText = new StringBuilder();
                        }

                        pageRect = new TextSubElement {Text = squareText.ToString(), Rotation = pageText.Rotation};
                        squareText = new StringBuilder();

                        pageText.Underlines.Add(pageRect);

                        squareStart = current;
                        pageRect.Rect = GetCharacterRunRect(squareStart.TextCommand.GetBounds(0f),
                            squareStart.GetBounds(), squareStart.GetBounds(), pageText.Rotation);
                        lastRect = pageRect;
                    }
                    else
                    {
                        pageRect.Rect = GetCharacterRunRect(squareStart.TextCommand.GetBounds(0f),
                            squareStart.GetBounds(), current.GetBounds(), pageText.Rotation);
                    }
                }
                else
                {
                    // Any other character ends an underscore run and becomes label text for the
                    // next sub-element.
                    squareText.Append(current.Char);
                    pageRect = null;
                }

                sb.Append(current.Unicode);
                current = current.Next;
            }

            // Text left at the end of the page labels the last sub-element if it is still
            // unlabeled, flagged as text to its right.
            if (lastRect != null && string.IsNullOrEmpty(lastRect.Text) && squareText != null)
            {
                lastRect.Text = squareText.ToString();
                lastRect.IsTextToRight = true;
            }

            if (pageText != null)
            {
                AddTextElement(page.Rotate, unfilteredText, pageText, beginChar, endChar, sb);
            }

            // when two squares are adjacent, combine them as a single form field to create
            var elementsToRemove = new List<TextElement>();
            // Merges each element into another element on the same line whose far edge is within
            // AdjacentFieldDistance times its height (its width for vertical text). The merged
            // element's rectangle and sub-elements move into the survivor, but its Text does not.
            foreach (var element in unfilteredText)
            {
                if (elementsToRemove.Contains(element))
                    continue;

                TextElement next = null;
                switch (element.Rotation)
                {                       
                    case 0:
                        // Same-line tests need exactly equal Y for 0 and 180 degree text, or
                        // exactly equal X for 90 and 270. Example at 0 degrees, with a distance of
                        // 1 and height 10: an element at X 200 merges into one ending at X 195.
                        next = unfilteredText.FirstOrDefault(i => i != element &&!elementsToRemove.Contains(i) &&
                            i.Rect.Y == element.Rect.Y &&
                            Math.Abs(element.Rect.X - i.Rect.Right) <= (_options.AdjacentFieldDistance * element.Rect.Height));
                        break;
                    case 90:
                        next = unfilteredText.FirstOrDefault(i => i != element && !elementsToRemove.Contains(i) &&
                                                                  i.Rect.X == element.Rect.X &&
                                                                  Math.Abs(element.Rect.Top - i.Rect.Bottom) <=
                                                                  (_options.AdjacentFieldDistance *
                                                                   element.Rect.Width));
                        break;
                    case 180:
                        next = unfilteredText.FirstOrDefault(i => i != element &&!elementsToRemove.Contains(i) &&
                            i.Rect.Y == element.Rect.Y &&
                            Math.Abs(i.Rect.X - element.Rect.Right) <= (_options.AdjacentFieldDistance * element.Rect.Height));
                        break;
                    case 270:
                        next = unfilteredText.FirstOrDefault(i => i != element && !elementsToRemove.Contains(i) &&
                                                                  i.Rect.X == element.Rect.X &&
                                                                  Math.Abs(element.Rect.Top - i.Rect.Bottom) <=
                                                                  (_options.AdjacentFieldDistance *
                                                                   element.Rect.Width));
                        break;
                }

                if (next != null)
                {
                    next.Rect = BBRectangleF.Union(next.Rect, element.Rect);
                    next.Parenthesis.AddRange(element.Parenthesis);
                    next.Underlines.AddRange(element.Underlines);
                    elementsToRemove.Add(element);
                }
            }

            // Merging runs on the PDF-space rectangles the rotation cases expect; only afterwards
            // is every rectangle converted to page space.
            foreach (var element in elementsToRemove)
                unfilteredText.Remove(element);

            // convert all rect data into page-space from pdf-space (the coordinates are different between pdf and on the page)
            foreach (var element in unfilteredText)
                element.Rect = UnrotateFromPage(page, element.Rect);

            return unfilteredText; // all extracted text elements
        }

        /// <summary>
        /// Spans the run along its reading direction, between corner points of its first and last
        /// characters, and takes the cross extent from the text command's bounds. For 180 and 270
        /// degrees the last character supplies the lower coordinate, because text runs backwards.
        /// Any rotation other than 90, 180 or 270 uses the 0-degree layout.
        /// </summary>
        private BBRectangleF GetCharacterRunRect(BBRectangleF textRect, BBPointF[] beginBounds, BBPointF[] endBounds,
            float rotation)
        {
            BBRectangleF result;
            if (rotation == 90)
            {
                result = new BBRectangleF(
                    textRect.X, beginBounds[1].Y,
                    textRect.Width, endBounds[0].Y - beginBounds[1].Y);
            }
            else if (rotation == 180)
            {
                result = new BBRectangleF(
                    endBounds[2].X, textRect.Y,
                    beginBounds[3].X - endBounds[2].X, textRect.Height);
            }
            else if (rotation == 270)
            {
                result = new BBRectangleF(
                    textRect.X, endBounds[2].Y,
                    textRect.Width, beginBounds[3].Y - endBounds[2].Y);
            }
            else
            {
                result = new BBRectangleF(
                    beginBounds[0].X, textRect.Y,
                    endBounds[1].X - beginBounds[0].X, textRect.Height);
            }

            return result;
        }

        /// <summary>
        /// Converts a page-space rectangle to PDF space from its converted top-left point. At 90
        /// and 270 degrees width and height swap, and the origin shifts by the original height or
        /// width. A Rotate value outside 0, 90, 180 and 270 returns the rectangle unconverted.
        /// </summary>
        private BBRectangleF RotateToPage(Page page, BBRectangleF r)
        {
            var topLeft = page.ConvertToPDF(r.X, r.Y);
            switch (page.Rotate)
            {
                case 0:
                    r = new BBRectangleF(topLeft.X, topLeft.Y, r.Width, r.Height);
                    break;
                case 90:
                    r = new BBRectangleF(topLeft.X - r.Height, topLeft.Y, r.Height, r.Width);
                    break;
                case 180:
                    r = new BBRectangleF(topLeft.X, topLeft.Y, r.Width, r.Height);
                    break;
                case 270:
                    r = new BBRectangleF(topLeft.X, topLeft.Y - r.Width, r.Height, r.Width);
                    break;
            }

            return r;
        }

        /// <summary>
        /// Inverse of RotateToPage. Example at 90 degrees: a PDF rectangle 20 wide and 100 high
        /// becomes 100 wide and 20 high, with Y moved 20 above the converted point.
        /// </summary>
        private BBRectangleF UnrotateFromPage(Page page, BBRectangleF r)
        {
            var topLeft = page.ConvertFromPDF(r.X, r.Y);
            switch (page.Rotate)
            {
                case 0:
                    r = new BBRectangleF(topLeft.X, topLeft.Y, r.Width, r.Height);
                    break;
                case 90:
                    r = new BBRectangleF(topLeft.X, topLeft.Y - r.Width, r.Height, r.Width);
                    break;
                case 180:
                    r = new BBRectangleF(topLeft.X, topLeft.Y, r.Width, r.Height);
                    break;
                case 270:
                    r = new BBRectangleF(topLeft.X - r.Height, topLeft.Y, r.Height, r.Width);
                    break;
            }

            return r;
        }

        /// <summary>
        /// Keywords mixes currency symbols with lowercased localized field words; being a set, it
        /// keeps one copy of any words that lowercase alike. The signature and date lists are fixed
        /// lowercase words in several languages. Together they make up the keyword sets exposed by
        /// the public properties.
        /// </summary>
        private void InitializeKeywords()
        {
            // general keywords
            Keywords.Add("#");
            Keywords.Add("$");
            Keywords.Add("£");
            Keywords.Add("¥");
            Keywords.Add("€");
            Keywords.Add("kr");
            Keywords.Add("₩");
            Keywords.Add("rs");
            Keywords.Add("chf");
            Keywords.Add("руб");
            Keywords.Add(CoreLoc.Translated.StrFieldAddress.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldCity.ToLower());
            Keywords.Add(CoreLoc.Translated.StrCode.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldCompany.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldContact.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldCountry.ToLower());
            Keywords.Add(CoreLoc.Translated.StrColumnDate.ToLower());
            Keywords.Add(CoreLoc.Translated.StrEmailWithDash.ToLower());
            Keywords.Add(CoreLoc.Translated.StrEmail.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldFax.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldFirstName.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldFrom.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldLastName.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldMiddle.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldName.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldNumberAbbr.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldNotes.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldNumber.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldPercent.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldPhone.ToLower());
            Keywords.Add(CoreLoc.Translated.StrSignature.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldSigned.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldSSN.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldState.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldTel.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldTelephone.ToLower());
            Keywords.Add(CoreLoc.Translated.StrDocPropTitle.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldTo.ToLower());
            Keywords.Add(CoreLoc.Translated.StrFieldTotal.ToLower());
            Keywords.Add(CoreLoc.Regional.StrFieldZip.ToLower());

            // Signature variations (Bug 114094)
            SignatureVariations.Add("signature");
            SignatureVariations.Add("signed");
            SignatureVariations.Add("underskrift");
            SignatureVariations.Add("unterschrift");
            SignatureVariations.Add("firma");
            SignatureVariations.Add("allekirjoitus");
            SignatureVariations.Add("署名");
            SignatureVariations.Add("서명");
            SignatureVariations.Add("handtekening");
            SignatureVariations.Add("signatur");

            // Date variations (Bug 114094)
            DateVariations.Add("date");
            DateVariations.Add("dated");
            DateVariations.Add("dato");
            DateVariations.Add("datum");
            DateVariations.Add("fecha");
            DateVariations.Add("päivämäärä");
            DateVariations.Add("data");
            DateVariations.Add("日付");
            DateVariations.Add("날짜");
        }

        #endregion
    }
}
