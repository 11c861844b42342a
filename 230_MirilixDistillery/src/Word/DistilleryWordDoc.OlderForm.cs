/*
 * Loads a Word document with Aspose.Words, reshapes its content and page setup from the conversion
 * settings, and renders it to PDF, either whole or as separately rendered page ranges joined
 * together. The constructor does all the preparation in a fixed order: load (asking for a password
 * if needed), insert an optional start bookmark, update file-name fields, adjust page breaks, fix
 * hidden paragraphs, columns and list labels, drop markup, apply page settings, and only then
 * build the section table and page list. Every method works on the shared `_doc` field, which
 * `Authenticate` replaces on a correct password. `WriteAsPdf` edits the document further before
 * saving, so its changes remain for later calls. The page-name methods turn a name into page
 * indices through `_pages` and call the index-based base overloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Framework;
using Mirilix.Plugin.Localization;
using SelviDex;
using Drawing = Aspose.Words.Drawing;
using Fields = Aspose.Words.Fields;
using Layout = Aspose.Words.Layout;
using Lists = Aspose.Words.Lists;
using Loading = Aspose.Words.Loading;
using MessageBox = System.Windows.Forms.MessageBox;
using PageSetup = Aspose.Words.PageSetup;
using Media = SelviDex.Media;
using Aspose.Words;
using Aspose.Words.Saving;
using PaperSize = Aspose.Words.PaperSize;

namespace Mirilix.Distillery.Word
{
    /// <summary>
    /// Holds one prepared document for its whole lifetime; after construction the public members
    /// only render it or place annotations by page.
    /// </summary>
    public class DistilleryWordDoc : ADistilleryDoc
    {
        /// <summary>
        /// The loaded document, null until a load succeeds. The constructor, `Authenticate` and
        /// `WriteAsPdf` all change it in place.
        /// </summary>
        Aspose.Words.Document _doc = null;
        /// <summary>
        /// Built from the fully prepared document at the end of the constructor; `_pages` is then
        /// built on it with the requested page ranges.
        /// </summary>
        DocSectionTable _sectTable = null;
        Pages _pages = null;
        /// <summary>
        /// Name of the empty bookmark placed at the document start, or null when none was asked
        /// for; `GetAsposeOptions` puts it into the PDF outline at level 1.
        /// </summary>
        string _bookmarkName = null;

        /// <summary>
        /// Number of password attempts allowed before the prompt gives up.
        /// </summary>
        const int PASSWORD_RETRY_COUNT = 3;

        /// <summary>
        /// False when settings or their page setup are missing; otherwise true only when the stored
        /// `DrawingColor` integer equals the black-and-white value.
        /// </summary>
        protected override bool BlackAndWhite
        {
            get
            {
                if (this._settings == null || this._settings.PageSetup == null)
                {
                    return false;
                }

                return this._settings.PageSetup.GetInt("DrawingColor") == (int) PageSetupDrawingColor.BlackAndWhite;
            }
        }

        /// <summary>
        /// Starts true but is always overwritten in the constructor from `showMarkup`, whose
        /// default is false.
        /// </summary>
        bool _showMarkup = true;

        public DistilleryWordDoc(string pathPdf, string pathWordFile, ConversionSettings conversionSettings,
            PageRangeSetting rangesSettings = null, bool showMarkup = false, string filenameBookmark = "",
            string fileName = "")
            : base(pathPdf, conversionSettings)
        {
            // Page ranges are parsed before the file is opened, so a bad range string throws
            // `DistilleryException` without loading anything.
            PageRanges pageRanges = GetPageRanges(rangesSettings);

            try
            {
                // Snapping every paragraph to the grid is the first edit, done right after loading
                // and before any other change.
                _doc = new Aspose.Words.Document(pathWordFile);
                ReducePagesContentDiscrepancies();

                // The bookmark name is the file name without its extension, so "report.docx" gives
                // "report". Start and end are placed together at the document start, making an
                // empty bookmark that only marks that position.
                if (!string.IsNullOrEmpty(filenameBookmark))
                {
                    var builder = new Aspose.Words.DocumentBuilder(_doc);
                    var bm = Path.GetFileNameWithoutExtension(filenameBookmark);

                    builder.MoveToDocumentStart();
                    builder.StartBookmark(bm);
                    builder.EndBookmark(bm);

                    _bookmarkName = bm;
                }
            }
            catch (Aspose.Words.IncorrectPasswordException)
            {
                // After a cancel or three wrong passwords this returns with no document loaded.
                // The constructor stops there, since every step after it uses that document.
                PromtForPassword(pathWordFile, pathWordFile);
                // On the password path the snap-to-grid pass and the bookmark insertion inside the
                // try block do not run, because they come after the load that threw.
                if (_doc == null)
                {
                    throw new OperationCanceledException();
                }
            }

            // Must run after loading and before the page-break and layout passes, so file-name
            // fields already show `fileName`.
            UpdateFields(fileName);

            // Page breaks are adjusted against the settings before the content fixes below, which
            // read the resulting layout.
            PageBreaks pageBreaks = new PageBreaks();
            pageBreaks.AdjustAsposePagesToFitWordDoc(_doc, _settings);

            // Hidden-paragraph handling is optional and runs only when the setting asks for it.
            if (_settings.FormatHiddenParagraphs)
                FixHiddenParagraphsProblems(_doc);

            // Both passes catch and log their own exceptions, so a failure in either leaves the
            // document partly changed but does not stop construction.
            FixMultipleColumnsFormatting();
            FixListLabelsFormatting();

            _showMarkup = showMarkup;

            // With markup hidden, tracked changes are accepted into the text and all comments are
            // removed before rendering.
            if (!this._showMarkup)
            {
                _doc.AcceptAllRevisions();

                _doc.GetChildNodes(Aspose.Words.NodeType.Comment, true)
                    .Clear(); // clear comments, because there is a bug in aspose where we can't get rid of them in the PDF without crashing in some cases 
            }

            // Page size, margins and gutter are set per section last, after all content edits, and
            // right before the section table is built.
            ApplyPageSettings();

            _sectTable = new DocSectionTable(_doc);
            _pages = new Pages(_sectTable, pageRanges);
        }

        /// <summary>
        /// Points the field options at `fileName`, then walks every header and footer in every
        /// section and updates only their FILENAME fields. Body fields are left as they are here;
        /// `WriteAsPdf` later flattens FILENAME fields through `FixFieldCodes`.
        /// </summary>
        private void UpdateFields(string fileName)
        {
            _doc.FieldOptions.FileName = fileName;
            foreach (Aspose.Words.Section section in _doc.Sections)
            {
                foreach (Aspose.Words.Node headerFooter in section.HeadersFooters)
                {
                    foreach (Fields.Field field in headerFooter.Range.Fields)
                    {
                        if (field.Type == Fields.FieldType.FieldFileName)
                        {
                            field.Update();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a password dialog up to three times. On OK it tries to reload through
        /// `Authenticate`; a correct password ends the loop with `_doc` set, a wrong one shows a
        /// message and retries. Cancel ends the loop at once. In every case the dialog is disposed
        /// at the end, and success can only be seen as a non-null `_doc`. `fileName` is used only
        /// in the dialog text.
        /// </summary>
        private void PromtForPassword(string pathWordFile, string fileName)
        {
            DialogInputBoxWinForms passwordForm =
                new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword);

            passwordForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

            passwordForm.Statement =
                Path.GetFileName(fileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword;
            passwordForm.Prompt = CoreLoc.Translated.StrPassword + ":";
            passwordForm.UseSystemPasswordChar = true;
            passwordForm.Image = DialogWinForms.DialogBoxImageEnu.iUser;
            // Example: wrong, wrong, then right loads the document on the third pass; three wrong
            // answers leave `_doc` null.
            for (var i = 0; i < PASSWORD_RETRY_COUNT; ++i)
            {
                if (passwordForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (Authenticate(pathWordFile, passwordForm.Value))
                    {
                        break;
                    }

                    MessageBox.Show(passwordForm, CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
                    if (i == PASSWORD_RETRY_COUNT - 1)
                    {
                        break;
                    }
                }
                else
                {
                    break; /* Password prompt is cancelled. */
                }
            }
            passwordForm.Dispose();
        }

        /// <summary>
        /// Reloads the file with the given password. On success it replaces `_doc` and returns
        /// true. On a wrong password it returns false and leaves `_doc` as it was. Any other load
        /// error is not caught here.
        /// </summary>
        private bool Authenticate(string pathWordFile, String password)
        {
            try
            {
                Loading.LoadOptions opts = new Loading.LoadOptions();
                opts.Password = password;
                _doc = new Aspose.Words.Document(pathWordFile, opts);
            }
            catch (Aspose.Words.IncorrectPasswordException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the settings to each section separately; see `ApplyPageSettingsToSection` for
        /// when nothing changes.
        /// </summary>
        private void ApplyPageSettings()
        {
            foreach (Aspose.Words.Section section in _doc.Sections)
            {
                ApplyPageSettingsToSection(section);
            }
        }

        /// <summary>
        /// Builds fresh PDF options from the settings on each call. JPEG compression is used only
        /// when the setting asks for it, otherwise Auto. Anti-aliasing is turned off only when both
        /// graphics and text anti-aliasing are None. Images are always downsampled to
        /// `ImageResolution`, and rendering is always high quality.
        /// </summary>
        private PdfSaveOptions GetAsposeOptions()
        {
            PdfSaveOptions opts = new PdfSaveOptions();

            opts.SaveFormat = Aspose.Words.SaveFormat.Pdf;
            opts.JpegQuality = _settings.JpegQuality;
            opts.ImageCompression = _settings.ImageCompression == ConverterImageCompression.JpegCompression
                ? PdfImageCompression.Jpeg
                : PdfImageCompression.Auto;
            opts.UseAntiAliasing =
                !(_settings.AliasGraphics == ConverterAntiAliasing.None && _settings.AliasText == ConverterAntiAliasing.None);
            opts.DownsampleOptions.Resolution = _settings.ImageResolution;
            opts.DownsampleOptions.DownsampleImages = true;
            opts.CustomPropertiesExport =
                _settings.TransferProperties ? PdfCustomPropertiesExport.Standard : PdfCustomPropertiesExport.None;
            opts.PreserveFormFields = _settings.TransferFormFields;
            opts.UseHighQualityRendering = true;
            if (!string.IsNullOrEmpty(_bookmarkName))
                opts.OutlineOptions.BookmarksOutlineLevels.Add(_bookmarkName, 1);
            return opts;
        }

        /// <summary>
        /// Renders with the base options only. The bookmark, hyperlink and field-code steps of
        /// `WriteAsPdf` are not applied here, and output always goes through the per-range path.
        /// </summary>
        public override Aspose.Pdf.Document GenerateAsposePdf()
        {
            Log.Begin("DistilleryWordDoc GenerateAsposePdf");
            Log.Log(null, "Settings:\r\n" + _settings.ToString());

            return GeneratePdfFromPageRanges(GetAsposeOptions());
        }

        /// <summary>
        /// Changes `_doc` before saving: it removes PAGEREF fields and rewrites hyperlink targets
        /// when hyperlinks are transferred, and it always flattens FILENAME fields. A second call
        /// therefore sees the already changed document. It always returns true, because failures
        /// surface as exceptions.
        /// </summary>
        public override bool WriteAsPdf(string pathPdf)
        {
            Log.Begin("DistilleryWordDoc WriteAsPdf");
            Log.Log(null, "Settings:\r\n" + _settings.ToString());

            PdfSaveOptions opts = GetAsposeOptions(); // Create PDF from scratch

            if (_settings.TransferBookmarks)
            {
                TransferBookmarks(opts);
            }

            if (_settings.TransferHyperlinks)
            {
                // PAGEREF fields are removed before the hyperlink pass, leaving their displayed
                // text as plain runs.
                RemoveFields(new List<Fields.FieldType> {Fields.FieldType.FieldPageRef});

                FixHyperlinks();
            }

            FixFieldCodes();

            // Sets `_hasImages` as soon as one shape carries an image and stops scanning there; it
            // is never cleared here.
            var shapes = _doc.GetChildNodes(Aspose.Words.NodeType.Shape, true);
            foreach (Drawing.Shape drawing in shapes)
            {
                if (drawing.HasImage)
                {
                    _hasImages = true;
                    break;
                }
            }

            // When all pages are wanted the document is saved directly; otherwise each range is
            // rendered and the results are concatenated.
            if (_pages.IsAllPages)
            {
                _doc.Save(pathPdf, opts);
            }
            else
            {
                GeneratePdfFromPageRanges(opts).Save(pathPdf);
            }

            return true;
        }

        /// <summary>
        /// Range bounds are 1-based and inclusive, and they are turned into a 0-based start and a
        /// count: From=3, To=5 gives `ExtractPages(2, 3)`. Each range is saved to its own memory
        /// stream with a cloned copy of the options and loaded as a PDF. The PDFs are then
        /// concatenated in the order of `PageRangeIndices`.
        /// </summary>
        private Aspose.Pdf.Document GeneratePdfFromPageRanges(PdfSaveOptions options)
        {
            List<Aspose.Pdf.Document> pdfs =
                _pages.PageRangeIndices.Select(range =>
                {
                    MemoryStream pdfStream = new MemoryStream();
                    PdfSaveOptions opts = options.Clone();
                    int index = range.From - 1;
                    int numPages = range.To - range.From + 1;

                    _doc.ExtractPages(index, numPages).Save(pdfStream, opts);
                    return new Aspose.Pdf.Document(pdfStream);
                }).ToList();

            return Util.ConcatenatePdfs(pdfs);
        }

        /// <summary>
        /// Only changes the options. Headings become outline entries up to the configured level,
        /// with every level collapsed. Named Word bookmarks get outline level 1, so they are
        /// exported without one entry per paragraph.
        /// </summary>
        private void TransferBookmarks(PdfSaveOptions opts)
        {
            if (_settings.TransferWordHeadings)
            {
                opts.OutlineOptions.HeadingsOutlineLevels = _settings.HeadingBookmarkLevels;
                opts.OutlineOptions.ExpandedOutlineLevels = 0;
            }

            // Named word bookmarks become PDF bookmarks;
            // Word Aspose creates a bookmark for each paragraph, so we transfer default level PDF bookmarks only for the Word named bookmarks     
            if (_settings.TransferWordBookmarks)
            {
                opts.OutlineOptions.DefaultBookmarksOutlineLevel = 1;
            }
        }

        /// <summary>
        /// Any exception from building the hyperlink is logged as a warning and turned into null,
        /// which callers skip.
        /// </summary>
        private Hyperlink CreateHyperlink(Fields.FieldStart fieldStart)
        {
            try
            {
                return new Hyperlink(fieldStart);
            }
            catch
            {
                Log.Warn("CreateHyperlink", "Skipping malformed hyperlink.");
                return null;
            }
        }

        /// <summary>
        /// For each external hyperlink field, replaces every "%20" in the target with a space, so
        /// "my%20file.pdf" becomes "my file.pdf", and records that external links exist. Local
        /// links are left unchanged.
        /// </summary>
        private void FixHyperlinks()
        {
            var fields = _doc.SelectNodes("//FieldStart");
            foreach (Fields.FieldStart fieldStart in fields)
            {
                if (fieldStart.FieldType.Equals(Fields.FieldType.FieldHyperlink))
                {
                    Hyperlink hlink = CreateHyperlink(fieldStart);
                    if (hlink != null && !hlink.IsLocal)
                    {
                        hlink.Target = hlink.Target.Replace("%20", " ");
                        _hasExternalHyperlinks = true;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on the exact sibling sequence FieldStart, Run, FieldSeparator, Run, FieldEnd.
        /// The first run holds the field code and the second holds the shown result. Any other
        /// shape, such as a code split over several runs or a nested field, is left untouched. With
        /// `removeRun` false only the result run stays, as plain text.
        /// </summary>
        private void RemoveField(Fields.FieldStart fieldStart, bool removeRun)
        {
            Aspose.Words.Node resultRun = fieldStart.NextSibling;
            Aspose.Words.Node separator = resultRun != null ? resultRun.NextSibling : null;
            Aspose.Words.Node run = separator != null ? separator.NextSibling : null;
            Aspose.Words.Node end = run != null ? run.NextSibling : null;

            if (resultRun != null && resultRun.NodeType == Aspose.Words.NodeType.Run &&
                separator != null && separator.NodeType == Aspose.Words.NodeType.FieldSeparator &&
                run != null && run.NodeType == Aspose.Words.NodeType.Run &&
                end != null && end.NodeType == Aspose.Words.NodeType.FieldEnd)
            {
                fieldStart.Remove();
                resultRun.Remove();
                separator.Remove();

                if (removeRun)
                {
                    run.Remove();
                }

                end.Remove();
            }
        }

        /// <summary>
        /// Turns every FILENAME field that has the simple five-node shape into plain text showing
        /// its current result.
        /// </summary>
        private void FixFieldCodes()
        {
            var fields = _doc.SelectNodes("//FieldStart");
            foreach (Fields.FieldStart fieldStart in fields)
            {
                if (fieldStart.FieldType == Fields.FieldType.FieldFileName)
                {
                    RemoveField(fieldStart, false);
                }
            }
        }

        /// <summary>
        /// Same flattening as `FixFieldCodes`, but for every field whose type is in the given list.
        /// </summary>
        private void RemoveFields(List<Fields.FieldType> fieldTypesToRemove)
        {
            var fields = _doc.SelectNodes("//FieldStart");
            foreach (Fields.FieldStart fieldStart in fields)
            {
                if (fieldTypesToRemove.Contains(fieldStart.FieldType))
                {
                    RemoveField(fieldStart, false);
                }
            }
        }

        /// <summary>
        /// Works on a snapshot array so that removing paragraphs does not disturb the loop. A
        /// paragraph with a hidden mark records its outline level and starts a tracking state. If
        /// it is not a list item, its hidden runs are removed, and the paragraph too once no runs
        /// are left; hidden list items stay intact. While tracking, the first visible list item at
        /// a different outline level gets `NoSpaceBetweenParagraphsOfSameStyle` switched off, and
        /// tracking stops. Visible non-list paragraphs do not change the state.
        /// </summary>
        private void FixHiddenParagraphsProblems(Aspose.Words.Document doc)
        {
            string lastHiddenParagraphOutlineMode = null;
            bool continueFormatHiddenParagraphs = false;

            // Work with all paragraphs in the document.
            foreach (Aspose.Words.Paragraph paragraph in doc.GetChildNodes(Aspose.Words.NodeType.Paragraph, true).ToArray())
            {
                // Check if this paragraph is hidden.
                if (paragraph.ParagraphBreakFont.Hidden)
                {
                    lastHiddenParagraphOutlineMode = paragraph.ParagraphFormat.OutlineLevel.ToString();
                    continueFormatHiddenParagraphs = true;

                    if (!paragraph.IsListItem)
                    {
                        // Remove hidden text in this paragraph.
                        foreach (Aspose.Words.Run run in paragraph.Runs.ToArray())
                        {
                            if (run.Font.Hidden)
                            {
                                run.Remove();
                            }
                        }

                        // Remove paragraph without any runs (empty) after text removal.
                        if (paragraph.Runs.Count == 0)
                        {
                            paragraph.Remove();
                        }
                    }
                }
                else
                {
                    if (continueFormatHiddenParagraphs && paragraph.IsListItem)
                    {
                        // Outline levels are compared as their enum names, which gives the same
                        // result as comparing the values.
                        if (paragraph.ParagraphFormat.OutlineLevel.ToString() != lastHiddenParagraphOutlineMode)
                        {
                            paragraph.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = false;
                            continueFormatHiddenParagraphs = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In each multi-column section, walks the body paragraphs from the first one. It counts
        /// those that are one line high, have the same line height as the first paragraph and do
        /// not start with a column break. Padding happens only if every paragraph qualifies and at
        /// least one has text that is not part of "page break + CR LF". It then happens only when
        /// the count is above the column count and not a multiple of it.
        /// </summary>
        private void FixMultipleColumnsFormatting()
        {
            try
            {
                char extraParagraphMark = '\r';
                string importantRunTexts = ControlChar.PageBreak + ControlChar.CrLf;

                // Instantiate the LayoutCollector and LayoutEnumerator classes.
                Layout.LayoutCollector collector = new Layout.LayoutCollector(_doc);
                // Both layout helpers are built once from the layout as it stands now, so they
                // reflect the document after the page-break adjustment.
                Layout.LayoutEnumerator enumerator = new Layout.LayoutEnumerator(_doc);

                foreach (Aspose.Words.Section section in _doc.Sections)
                {
                    Aspose.Words.PageSetup pageSetup = section.PageSetup;

                    // Process paragraphs only for sections with multiple text columns.
                    int numberOfColumns = pageSetup.TextColumns.Count;
                    if (numberOfColumns > 1)
                    {
                        Aspose.Words.ParagraphCollection paragraphs =
                            section.Body.Paragraphs;
                        Aspose.Words.ParagraphFormat currentParagraphFormat = null;
                        int paragraphsCount = 0;
                        bool continueChecking = true;

                        foreach (Aspose.Words.Paragraph paragraph in paragraphs)
                        {
                            currentParagraphFormat = currentParagraphFormat ?? paragraph.ParagraphFormat;

                            // Check paragraph is one-line (text with same font settings).
                            if (
                                WordUtil.GetNumberOfLinesInParagraph(collector, enumerator, paragraph) == 1
                                && WordUtil.ParagraphLinesEqualHeight(currentParagraphFormat, paragraph.ParagraphFormat)
                                && paragraph.Range.Text.StartsWith(ControlChar.ColumnBreak) == false
                            )
                            {
                                if (continueChecking)
                                {
                                    // `Contains` checks whether the paragraph text is a substring
                                    // of the break string, so paragraphs holding only break or
                                    // line-end characters do not count as real content.
                                    if (!importantRunTexts.Contains(paragraph.Range.Text))
                                    {
                                        continueChecking = false;
                                    }
                                }

                                paragraphsCount++;
                            }
                            else
                            {
                                // A paragraph that does not qualify ends the walk and marks the
                                // section as not to be padded.
                                continueChecking = true;
                                break;
                            }
                        }

                        if (continueChecking == false && paragraphsCount > numberOfColumns)
                        {
                            if (paragraphsCount % numberOfColumns > 0)
                            {
                                // Example: 3 columns and 7 paragraphs give 7 % 3 = 1, so 2
                                // paragraph marks are added and the total becomes 9, filling the
                                // columns evenly.
                                int chars2add = numberOfColumns - (paragraphsCount % numberOfColumns);
                                Aspose.Words.Run extraParagraphRun =
                                    new Aspose.Words.Run(_doc, new string(extraParagraphMark, chars2add));

                                // Starts at the next-to-last paragraph, leaving the final one
                                // alone, and appends to the nearest earlier paragraph that has
                                // runs; if none has any, nothing is added.
                                for (int index = paragraphs.Count - 2; index >= 0; index--)
                                {
                                    if (paragraphs[index].Runs?.Count > 0)
                                    {
                                        paragraphs[index].AppendChild(extraParagraphRun);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SelviDex.PushbuttonPub.log.Debug("DistilleryWordDoc.FixMultipleColumnsFormatting",
                    "Error: " + e.Message);
            }
        }

        /// <summary>
        /// Nothing happens when the document defines no lists. An exception on one paragraph stops
        /// the whole pass and is only logged at debug level.
        /// </summary>
        private void FixListLabelsFormatting()
        {
            try
            {
                if (_doc.Lists == null || _doc.Lists.Count == 0)
                {
                    return;
                }

                foreach (Aspose.Words.Paragraph paragraph in _doc.GetChildNodes(Aspose.Words.NodeType.Paragraph, true))
                {
                    if (paragraph.IsListItem)
                    {
                        ConvertLabelAtFirstPositionToText(paragraph);
                    }
                }
            }
            catch (Exception e)
            {
                SelviDex.PushbuttonPub.log.Debug("DistilleryWordDoc.FixListLabelsFormatting",
                    "Error: " + e.Message);
            }
        }

        /// <summary>
        /// Replaces an automatic list label with real text in the paragraph. It acts only when the
        /// level's number position is 0 and the label is not empty. It also returns early when the
        /// paragraph's level equals the list's own level at that level number. The label is
        /// inserted before the first run that is not a page or column break, or at the end if all
        /// runs are breaks. The level's number format is then cleared so the list no longer draws
        /// its own label.
        /// </summary>
        private void ConvertLabelAtFirstPositionToText(Aspose.Words.Paragraph paragraph)
        {
            Aspose.Words.Lists.ListFormat listFormat = paragraph.ListFormat;
            Aspose.Words.Lists.ListLevel listLevel = listFormat?.ListLevel;
            if (listLevel == null || listLevel.NumberPosition != 0 || string.IsNullOrEmpty(paragraph.ListLabel?.LabelString))
            {
                return;
            }

            Aspose.Words.Lists.ListLevelCollection levels = listFormat.List?.ListLevels;
            if (levels != null && listFormat.ListLevelNumber < levels.Count &&
                listLevel.Equals(levels[listFormat.ListLevelNumber]))
            {
                return;
            }

            int indx = 0;
            for (; indx < paragraph.Runs.Count; indx++)
            {
                string text = paragraph.Runs[indx].Text;
                if (!text.Equals(ControlChar.PageBreak) && !text.Equals(ControlChar.ColumnBreak))
                {
                    break;
                }
            }

            string suffix = string.Empty;
            // The suffix follows the level's trailing character: a label "1." becomes "1.\t" for
            // Tab, "1. " for Space and plain "1." for nothing.
            if (listLevel.TrailingCharacter == Lists.ListTrailingCharacter.Tab)
            {
                suffix = ControlChar.Tab;
                // For keeping same indentation after creating run.
                paragraph.ParagraphFormat.TabStops.Add(new Aspose.Words.TabStop(0));
            }
            else if (listLevel.TrailingCharacter == Lists.ListTrailingCharacter.Space)
            {
                suffix = " ";
            }

            Aspose.Words.Run labelRun = new Aspose.Words.Run(_doc, paragraph.ListLabel.LabelString + suffix);
            Aspose.Words.Font runFont = labelRun.Font;
            // The new run takes its font properties from the label's font, so the text looks like
            // the former automatic label.
            WordUtil.CopyPropertiesTo(paragraph.ListLabel.Font, runFont);
            paragraph.Runs.Insert(indx, labelRun);
            // Removes list symbol before list item.
            listLevel.NumberFormat = string.Empty;
        }

        /// <summary>
        /// Adds encryption only when permissions or an owner password are enabled. With
        /// permissions, it starts from nothing allowed and adds each granted right. High-quality
        /// printing also grants ordinary printing. With only an owner password, every right is
        /// allowed.
        /// </summary>
        private void SetSecurityOptions(PdfSaveOptions opts)
        {
            if (_settings.HasPermissionsEnable || _settings.HasOwnerEnable)
            {
                opts.EncryptionDetails =
                    new PdfEncryptionDetails(_settings.OwnerPassword, _settings.PermissionsPassword);
                if (_settings.HasPermissionsEnable)
                {
                    opts.EncryptionDetails.Permissions = PdfPermissions.DisallowAll;

                    if (_settings.HasAnnotationsPermission)
                    {
                        opts.EncryptionDetails.Permissions |= PdfPermissions.ModifyAnnotations;
                    }

                    if (_settings.HasCopyPermission)
                    {
                        opts.EncryptionDetails.Permissions |= PdfPermissions.ContentCopy;
                    }

                    if (_settings.HasCopyForAccessPermission)
                    {
                        opts.EncryptionDetails.Permissions |= PdfPermissions.ContentCopyForAccessibility;
                    }

                    if (_settings.HasEnablePrintingPermission)
                    {
                        opts.EncryptionDetails.Permissions |= PdfPermissions.Printing;
                    }

                    if (_settings.HasPrintQualityPermission)
                    {
                        opts.EncryptionDetails.Permissions |= PdfPermissions.HighResolutionPrinting | PdfPermissions.Printing;
                    }

                    if (_settings.HasModifyPermission)
                    {
                        opts.EncryptionDetails.Permissions |= PdfPermissions.ModifyContents;
                    }

                    if (_settings.HasInsertPermission)
                    {
                        opts.EncryptionDetails.Permissions |= PdfPermissions.DocumentAssembly;
                    }

                    if (_settings.HasSignPermission)
                    {
                        opts.EncryptionDetails.Permissions |= PdfPermissions.FillIn;
                    }
                }
                else
                {
                    opts.EncryptionDetails.Permissions = PdfPermissions.AllowAll;
                }
            }
        }

        /// <summary>
        /// No settings and the All type both mean every page. A single page becomes a one-page
        /// range. A range string that the parser rejects throws `DistilleryException`. Any other
        /// type returns null.
        /// </summary>
        internal static PageRanges GetPageRanges(PageRangeSetting rangesSettings)
        {
            if (rangesSettings == null)
            {
                return new PageRanges(null, false);
            }

            switch (rangesSettings.Type)
            {
                case PageRangeSettingType.Page:
                    return new PageRanges(rangesSettings.Page);

                case PageRangeSettingType.All:
                    return new PageRanges(null, false);

                case PageRangeSettingType.Ranges:
                    PageRangesParser parser = new PageRangesParser();
                    List<PageRangeSpecifier> rangeSpecs = parser.Parse(rangesSettings.PageRangesString);
                    if (rangeSpecs == null)
                    {
                        throw new DistilleryException(DistilleryResult.InvalidPageRanges);
                    }

                    bool useAbsolutePageNums =
                        rangesSettings
                            .UseAbsolutePageNumbers;
                    return new PageRanges(rangeSpecs, useAbsolutePageNums);
            }

            return null;
        }

        /// <summary>
        /// Both come from the page specifiers that `_pages` builds, so they reflect the requested
        /// page ranges.
        /// </summary>
        public override List<string> Pages => _pages.PageSpecifiers.Select(spec => spec.Name).ToList();

        public override int NumPages => _pages.PageSpecifiers.Count();

        /// <summary>
        /// Expects exactly four tokens split on single spaces, with integers at positions 1 and 3;
        /// tokens 0 and 2 are not checked. "Page 3 Section 2" gives page 3, section 2. A double
        /// space creates an empty token and makes the name invalid.
        /// </summary>
        private static PageSpecifier ParsePageName(string pPageName)
        {
            string[] tokens = pPageName.Trim().Split(' ');

            if (tokens.Length != 4)
            {
                return null;
            }

            int page;
            if (!int.TryParse(tokens[1], out page))
            {
                return null;
            }

            int section;
            if (!int.TryParse(tokens[3], out section))
            {
                return null;
            }

            return new PageSpecifier(page, section);
        }

        /// <summary>
        /// Returns false when the name does not parse or maps to no index list. An empty list
        /// returns true without adding anything. The attachment is added once for each matching
        /// page index.
        /// </summary>
        public override bool DoAddFileAttach(string pPageName, double pX, double pY, string pFileName, bool pIsHidden)
        {
            PageSpecifier pageSpec = ParsePageName(pPageName);
            if (pageSpec == null)
            {
                return false;
            }

            List<int> indices = _pages.GetPageIndices(pageSpec.Page, pageSpec.Section);
            if (indices != null)
            {
                foreach (int index in indices)
                {
                    DoAddFileAttach(index, pX, pY, pFileName, pIsHidden);
                }
            }

            return indices != null;
        }

        /// <summary>
        /// Same lookup as `DoAddFileAttach`; the stamp is placed on every page index that matches
        /// the name.
        /// </summary>
        public override bool DoAddStamp(string pFileName, string pPage, float pX, float pY, float pOpacity,
            int pBlendMode,
            float pRotation, float pScale)
        {
            PageSpecifier pageSpec = ParsePageName(pPage);
            if (pageSpec == null)
            {
                return false;
            }

            List<int> indices = _pages.GetPageIndices(pageSpec.Page, pageSpec.Section);
            if (indices != null)
            {
                foreach (int index in indices)
                {
                    DoAddStamp(pFileName, index, pX, pY, pOpacity, pBlendMode, pRotation, pScale);
                }
            }

            return indices != null;
        }

        /// <summary>
        /// Same lookup again; one signature field is added on every matching page index.
        /// </summary>
        public override bool DoAddDigSig(string pageName, double x1, double y1, double x2, double y2, string name,
            string description)
        {
            PageSpecifier pageSpec = ParsePageName(pageName);
            if (pageSpec == null)
            {
                return false;
            }

            List<int> indices = _pages.GetPageIndices(pageSpec.Page, pageSpec.Section);
            if (indices != null)
            {
                foreach (int index in indices)
                {
                    DoAddDigSig(index, x1, y1, x2, y2, name, description);
                }
            }

            return indices != null;
        }

        /// <summary>
        /// True for the use-export setup type, or when the plot size is set to use the Word page
        /// size.
        /// </summary>
        private bool UseNativePageSize()
        {
            if (_settings.PageSetup.PageSetupType == pbPageSetupTypeEnu.pbPageSetupTypeUseExport)
            {
                return true;
            }

            return _settings.PageSetup.GetInt("PlotSizeType") == (int) PageSetupPlotSizeType.UseWordPageSize;
        }

        /// <summary>
        /// Leaves the section unchanged when there is no page setup or its type is use-export. The
        /// stored orientation is shifted by one before the cast, so a stored 0 becomes enum value
        /// 1. For the use-printer type the media name is not looked up, so that type always takes
        /// the custom-size branch.
        /// </summary>
        private void ApplyPageSettingsToSection(Aspose.Words.Section section)
        {
            if (_settings.PageSetup == null ||
                _settings.PageSetup.PageSetupType == pbPageSetupTypeEnu.pbPageSetupTypeUseExport)
            {
                return;
            }

            PageSetup pageSetup = section.PageSetup;

            double paperWidth = _settings.PageSetup.GetDouble("PaperWidth");
            double paperHeight = _settings.PageSetup.GetDouble("PaperHeight");
            double paperMarginTop = _settings.PageSetup.GetDouble("PaperMarginTop");
            double paperMarginBottom = _settings.PageSetup.GetDouble("PaperMarginBottom");
            double paperMarginLeft = _settings.PageSetup.GetDouble("PaperMarginLeft");
            double paperMarginRight = _settings.PageSetup.GetDouble("PaperMarginRight");
            Aspose.Words.Orientation newOrientation =
                (Aspose.Words.Orientation) (_settings.PageSetup.GetInt("PageOrientation") + 1);

            Media currentMedia = null;

            if (_settings.PageSetup.PageSetupType != pbPageSetupTypeEnu.pbPageSetupTypeUsePrinter)
            {
                var currentPaperSize = _settings.PageSetup.GetString("MediaName");
                currentMedia = OfficePageSettings.WordPaperSizes.Where(x => x.MediaName == currentPaperSize)
                    .FirstOrDefault();
            }

            // A known, non-custom paper size sets size and orientation together. Otherwise width
            // and height are swapped to match the orientation, so portrait with 842 × 595 becomes
            // 595 × 842, and the result is set as a custom size.
            if (currentMedia != null && currentMedia.ID != (int) PaperSize.Custom)
            {
                pageSetup.PaperSize = (PaperSize) currentMedia.ID;
                pageSetup.Orientation = newOrientation;
            }
            else
            {
                if (newOrientation == Aspose.Words.Orientation.Portrait && paperWidth > paperHeight ||
                    newOrientation == Aspose.Words.Orientation.Landscape && paperWidth < paperHeight)
                {
                    var tmp = paperWidth;
                    paperWidth = paperHeight;
                    paperHeight = tmp;
                }

                pageSetup.PaperSize = PaperSize.Custom;
                pageSetup.PageWidth = (float) paperWidth;
                pageSetup.PageHeight = (float) paperHeight;
            }

            if (_settings.PageSetup.GetBool("UseStandardMargins") == false)
            {
                // The two branches set the same margins and differ only in which side is assigned
                // first. The choice depends on whether the new width exceeds the section's current
                // margin sum. The same applies to top and bottom below.
                if (paperWidth > pageSetup.LeftMargin + pageSetup.RightMargin)
                {
                    pageSetup.LeftMargin = (float) paperMarginLeft;
                    pageSetup.RightMargin = (float) paperMarginRight;
                }
                else
                {
                    pageSetup.RightMargin = (float) paperMarginRight;
                    pageSetup.LeftMargin = (float) paperMarginLeft;
                }

                if (paperHeight > pageSetup.TopMargin + pageSetup.BottomMargin)
                {
                    pageSetup.TopMargin = (float) paperMarginTop;
                    pageSetup.BottomMargin = (float) paperMarginBottom;
                }
                else
                {
                    pageSetup.BottomMargin = (float) paperMarginBottom;
                    pageSetup.TopMargin = (float) paperMarginTop;
                }
            }

            // The gutter is set even when standard margins are used. It goes to the right side
            // only when the stored position is exactly "Right".
            pageSetup.Gutter = (float) _settings.PageSetup.GetDouble("PaperGutter");
            pageSetup.RtlGutter = _settings.PageSetup.GetString("PaperGutterPosition") == "Right";
        }

        /// <summary>
        /// Turns on grid snapping for every paragraph in the document. Errors are only logged at
        /// debug level, and loading continues.
        /// </summary>
        private void ReducePagesContentDiscrepancies()
        {
            try
            {
                NodeCollection paragraphs = _doc?.GetChildNodes(Aspose.Words.NodeType.Paragraph, true);

                if (paragraphs != null && paragraphs.Count > 0)
                {
                    foreach (Aspose.Words.Paragraph paragraph in paragraphs)
                    {
                        paragraph.ParagraphFormat.SnapToGrid = true;
                    }
                }
            }
            catch (Exception e)
            {
                SelviDex.PushbuttonPub.log.Debug("DistilleryWordDoc.ReducePageCountDiscrepancies",
                    "Error: " + e.Message);
            }
        }
    }
}
