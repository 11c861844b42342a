/*
 * Loads a Word document with Aspose.Words, asking for a password when needed, and reshapes its
 * content so the PDF rendering matches the Word layout. It then writes the PDF through the
 * ADistilleryDoc base. The constructor runs a fixed sequence of steps: load, optional page-count
 * fitting with a reload if that fails, macro button text, a file-name bookmark, header field
 * updates, repairs to hidden paragraphs, columns, the table of contents and list labels, markup
 * removal and page setup. Last, it builds the section table and the page set. WriteAsPdf applies
 * output options and more field and hyperlink edits, then either saves the whole document or
 * renders each page range separately and concatenates the results. The plug-in methods turn "Page
 * N Section S" names into output page indices through _pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Layout;
using Aspose.Words.Lists;
using Aspose.Words.Loading;
using Aspose.Words.Saving;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Framework;
using Mirilix.DistilleryMS;
using Mirilix.Plugin.Localization;
using SelviDex;
using Orientation = Aspose.Words.Orientation;

namespace Mirilix.Distillery.Word
{
	public class DistilleryWordDoc : ADistilleryDoc
	{
        private Document _doc;
        /// <summary>
        /// Holds the password once Authenticate has set it, so the reload in the constructor can
        /// open a protected file again with the same credentials.
        /// </summary>
        private LoadOptions _options;
        private DocSectionTable _sectTable;
        /// <summary>
        /// Built last in the constructor from the section table and the requested ranges;
        /// WriteAsPdf, GeneratePdfFromPageRanges and the plug-in methods all read it.
        /// </summary>
        private Pages _pages;
        private bool _showMarkup = true;
        /// <summary>
        /// Set only when a file-name bookmark was inserted; GetAsposeOptions then gives that
        /// bookmark outline level 1.
        /// </summary>
        private string _bookmarkName;
        /// <summary>
        /// Number of password attempts the dialog allows before giving up.
        /// </summary>
        private const int PASSWORD_RETRY_COUNT = 3;

        /// <summary>
        /// Reports false when settings or their page setup are missing, so reading it never needs a
        /// configured page setup.
        /// </summary>
        protected override bool BlackAndWhite
        {
            get
            {
                if (_settings == null || _settings.PageSetup == null)
                    return false;

                return _settings.PageSetup.GetInt("DrawingColor") == 3;
            }
        }

		public DistilleryWordDoc(string pathPdf, string pathWordFile, Mirilix.DistilleryMS.ConversionSettings conversionSettings, PageRangeSetting rangesSettings = null, bool showMarkup = false, string filenameBookmark = "", string fileName = "")
			: base(pathPdf, conversionSettings)
		{
            _options = new LoadOptions();

            try
            {
                // A password-protected file throws here, and the catch hands control to the
                // interactive prompt.
                _doc = new Document(pathWordFile);
                SetTextBoxesWrapType();
            }
            catch (IncorrectPasswordException)
            {
                // PromtForPassword assigns _doc only on a successful attempt, so a null _doc
                // afterwards means the user cancelled or ran out of attempts.
                PromtForPassword(pathWordFile, pathWordFile);
                if (_doc == null)
                {
                    throw new OperationCanceledException();
                }
            }
            // A false result means the page-count fitting changed the document without reaching
            // the target count, so the file is loaded again from disk with _options to discard
            // those partial edits.
            if (!AdjustedAsposePagesToFitWordDoc())
            {
                _doc = new Document(_doc.OriginalFileName, _options);
                SetTextBoxesWrapType();
            }

            // Every MACROBUTTON field in each section body gets its display text rebuilt from its
            // result, with double quotes turned into single quotes and spaces into non-breaking
            // spaces.
            _doc?
				.Sections?
				.OfType<Section>()?
				.ToList()?
				.ForEach(s =>
				{
					s?.Body?.Range?.Fields?.OfType<FieldMacroButton>()?
						.ToList()?
						.ForEach(f =>
						{
							f.DisplayText = f.DisplayResult?.Replace("\"", "'")?.Replace(" ", ControlChar.NonBreakingSpace);
						});
				});

            // A zero-length bookmark at the very start of the document, named after the file
            // without its extension, so the PDF outline can point at the document start.
            if (!String.IsNullOrEmpty(filenameBookmark))
            {
                DocumentBuilder builder = new DocumentBuilder(_doc);
                String name = System.IO.Path.GetFileNameWithoutExtension(filenameBookmark);

                builder.MoveToDocumentStart();
                builder.StartBookmark(name);
                builder.EndBookmark(name);

                _bookmarkName = name;
            }

            // Must run before the repair steps; the FILENAME results it refreshes are later kept
            // as plain text when WriteAsPdf calls FixFieldCodes.
            UpdateFields(fileName);

			if (_settings.FormatHiddenParagraphs)
				FixHiddenParagraphsProblems(_doc);

            FixMultipleColumnsFormatting();

            FixTableOfContentsTableColumns();

			FixListLabelsFormatting();

            // The field initializer is overwritten here, so the parameter (default false) decides;
            // without markup, revisions are accepted and every comment node is removed before
            // layout.
            _showMarkup = showMarkup;
            if (!_showMarkup)
            {
                _doc.AcceptAllRevisions();
                _doc.GetChildNodes(NodeType.Comment, true).Clear();
            }

            // Page size and margins are applied after all content edits, and before the section
            // table is built from the final layout.
            ApplyPageSettings();

			_sectTable = new DocSectionTable(_doc);

			// specifying which pages should be converted
			PageRanges pageRanges = GetPageRanges(rangesSettings);
			// Page ranges are resolved against the section table, so pages can be addressed both
			// by absolute number and by section.
			_pages = new Pages(_sectTable, pageRanges);
		}


        #region Fix TextBoxes formatiing
        /// <summary>
        /// Changes the wrap of two kinds of shapes to Tight. The first kind is a square-wrapped
        /// text box anchored to its paragraph and followed by a whitespace-only run. The second is
        /// a page-anchored image whose paragraph sits directly in a header. Any exception is logged
        /// and swallowed, and shapes handled before the error keep their changes.
        /// </summary>
        private void SetTextBoxesWrapType()
        {
            try
            {
                var shps = _doc?.GetChildNodes(NodeType.Shape, true);
                if (shps != null && shps.Count > 0)
                {
                    foreach (Shape shp in shps)
                    {
                        // True when the shape is not the text-box case, which sends it on to the
                        // header-image test below.
                        if (shp.ShapeType != ShapeType.TextBox || shp.WrapType != WrapType.Square || shp.RelativeVerticalPosition != RelativeVerticalPosition.Paragraph
                            || shp.NextSibling?.NodeType != NodeType.Run || !string.IsNullOrEmpty(shp.NextSibling.GetText()?.Trim()))
                        {
                            // Only shapes whose paragraph sits directly in a HeaderFooter can
                            // pass; shapes nested deeper, as in tables, are skipped.
                            if (shp.ParentNode?.ParentNode?.NodeType != NodeType.HeaderFooter)
                                continue;

                            // Footers, non-image shapes and images not positioned relative to the
                            // page are left unchanged.
                            if (!(shp.ParentNode?.ParentNode as HeaderFooter).IsHeader || shp.ShapeType != ShapeType.Image
                                || shp.RelativeVerticalPosition != RelativeVerticalPosition.Page)
                                continue;
                        }
                        shp.WrapType = WrapType.Tight;

                        if (shp.ParentNode?.ParentNode?.NodeType == NodeType.HeaderFooter)
                        {
                            // In a header, a shape more than 10 points down that follows a text
                            // run is moved up to a Top of -3 points.
                            if ((shp.ParentNode?.ParentNode as HeaderFooter).IsHeader
                                && shp.Top > 10 && shp.PreviousSibling != null && shp.PreviousSibling.NodeType == NodeType.Run)
                                shp.Top = -3;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Debug("DistilleryWordDoc.SetTextBoxesWrapType", $"Error: {ex.Message}");
            }
        }
        #endregion // Fix TextBoxes formatiing

        #region Macro

        private void UpdateFields(string fileName)
        {
			_doc.FieldOptions.FileName = fileName;

			foreach (Section section in _doc.Sections)
            {
                foreach (HeaderFooter hf in section.HeadersFooters)
                {
                    foreach (Field field in hf.Range.Fields)
                    {
                        if (field.Type == FieldType.FieldFileName)
                        {
                            field.Update();
                        }
                    }

                    FixMergedTextInHeader(hf);
                }
            }
        }

        #endregion // Macro

        #region Document Authentication

        /// <summary>
        /// Shows a masked input dialog up to PASSWORD_RETRY_COUNT times. It returns on the first
        /// successful Authenticate, on Cancel, or after the last wrong password. On Cancel or
        /// failure _doc stays null, and the constructor turns that into OperationCanceledException.
        /// The dialog is disposed in the finally block on every path.
        /// </summary>
        private void PromtForPassword(string pathWordFile, string fileName)
		{
            DialogInputBoxWinForms dialog = new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword);
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.Statement = Path.GetFileName(fileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword;
            dialog.Prompt = CoreLoc.Translated.StrPassword + ":";
            dialog.UseSystemPasswordChar = true;
            dialog.Image = DialogWinForms.DialogBoxImageEnu.QUESTION;

            try
            {
                for (int i = 0; i < PASSWORD_RETRY_COUNT; i++)
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        if (Authenticate(pathWordFile, dialog.Value))
                        {
                            return;
                        }

                        MessageBox.Show(dialog, CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);

                        // After the third wrong password the loop would end anyway; returning here
                        // simply leaves _doc null.
                        if (i == PASSWORD_RETRY_COUNT - 1)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            finally
            {
                dialog.Dispose();
            }
        }

		/// <summary>
		/// The password is stored in _options before the load and stays there, so the constructor's
		/// later reload reuses it. Only IncorrectPasswordException maps to false; other load errors
		/// propagate.
		/// </summary>
		private bool Authenticate(string pathWordFile, string password)
		{
            try
            {
                _options.Password = password;
                _doc = new Aspose.Words.Document(pathWordFile, _options);
            }
            catch (IncorrectPasswordException)
            {
                return false;
            }

            return true;
        }

		#endregion

		private void ApplyPageSettings()
		{
			foreach (Section section in _doc.Sections)
				ApplyPageSettingsToSection(section);
		}

        /// <summary>
        /// Builds a new set of PDF options on each call from the conversion settings. Images are
        /// downsampled to ImageResolution and use JPEG compression only when that is selected,
        /// otherwise Auto. Form fields and custom properties follow their transfer flags.
        /// </summary>
        private PdfSaveOptions GetAsposeOptions()
        {
            PdfSaveOptions opts = new PdfSaveOptions();
            opts.SaveFormat = SaveFormat.Pdf;

            // reduce file size
            opts.JpegQuality = _settings.JpegQuality;
            opts.ImageCompression =
                (_settings.ImageCompression == ConverterImageCompression.JPEG) ?
                    PdfImageCompression.Jpeg : PdfImageCompression.Auto;

            // Anti-aliasing is turned on if either the graphics or the text aliasing level is
            // anything other than None.
            opts.UseAntiAliasing = _settings.AliasGraphics != Mirilix.DistilleryMS.AliasLevel.None || _settings.AliasText != Mirilix.DistilleryMS.AliasLevel.None;
            opts.DownsampleOptions.Resolution = _settings.ImageResolution;
            opts.DownsampleOptions.DownsampleImages = true;

            opts.CustomPropertiesExport =
                _settings.TransferProperties ? PdfCustomPropertiesExport.Standard : PdfCustomPropertiesExport.None;

            opts.PreserveFormFields = _settings.TransferFormFields;
            opts.UseHighQualityRendering = true;
            // Places the start-of-document bookmark from the constructor at outline level 1,
            // whether or not other bookmarks are transferred.
            if (!String.IsNullOrEmpty(_bookmarkName))
                opts.OutlineOptions.BookmarksOutlineLevels.Add(_bookmarkName, 1);
            return opts;
        }

        /// <summary>
        /// Always renders through the page-range path with the base options. It does not apply the
        /// bookmark, hyperlink and field-code steps that WriteAsPdf performs.
        /// </summary>
        public override Aspose.Pdf.Document GenerateAsposePdf()
		{
			Log.Begin("DistilleryWordDoc GenerateAsposePdf");
			Log.Log(null, "Settings:\r\n" + this._settings.ToString());

			return GeneratePdfFromPageRanges(GetAsposeOptions());
		}

		/// <summary>
		/// Edits _doc in place before saving. PAGEREF fields are unwrapped and external hyperlink
		/// targets are rewritten when hyperlinks are transferred, FILENAME fields are unwrapped,
		/// and _hasImages is set if any shape carries an image. It returns true whenever no
		/// exception is thrown.
		/// </summary>
		public override bool WriteAsPdf(string pathPdf)
		{
			Log.Begin("DistilleryWordDoc WriteAsPdf");
			Log.Log(null, "Settings:\r\n" + this._settings.ToString());

            PdfSaveOptions opts = GetAsposeOptions();

            if (_settings.TransferBookmarks)
				TransferBookmarks(opts);

			if (_settings.TransferHyperlinks)
			{
				// When hyperlinks are transferred, PAGEREF fields are reduced to their result text
				// through RemoveField.
				RemoveFields(new List<FieldType>() { FieldType.FieldPageRef });
				FixHyperlinks();
			}

            // Runs on every save, so FILENAME fields end up as the plain text that UpdateFields
            // produced.
            FixFieldCodes();

            // The loop stops at the first image, since one is enough to set the flag.
            foreach (Shape shape in _doc.GetChildNodes(NodeType.Shape, true))
            {
                if (shape.HasImage)
                {
                    _hasImages = true;
                    break;
                }
            }

            // specifying which pages should be converted
            if (_pages.IsAllPages)
			{
				// With all pages requested, the document is saved directly without splitting.
				_doc.Save(pathPdf, opts);
			}
			else
			{
				Aspose.Pdf.Document newDoc = GeneratePdfFromPageRanges(opts);
				newDoc.Save(pathPdf);
            }

            return true;
		}

        /// <summary>
        /// Renders each page range to its own in-memory PDF using a clone of the options, then
        /// concatenates the results in range order. Ranges are 1-based and inclusive; for example
        /// From=3 and To=5 give startIndex 2 and pagesToCopy 3. Select is lazy, so the rendering
        /// happens at ToList.
        /// </summary>
        private Aspose.Pdf.Document GeneratePdfFromPageRanges(PdfSaveOptions options)
		{
			IEnumerable<Aspose.Pdf.Document> docs = _pages.PageRangeIndices.Select(range =>
			{
				var ms = new MemoryStream();
				var pdfOptions = options.Clone();
				int startIndex = range.From - 1;
				int pagesToCopy = range.To - range.From + 1;
				_doc.ExtractPages(startIndex, pagesToCopy).Save(ms, pdfOptions);
				return new Aspose.Pdf.Document(ms);
			});

			// Building the list runs every extraction before the PDFs are merged.
			return Util.ConcatenatePdfs(docs.ToList());
		}

		/// <summary>
		/// Heading levels come from the settings, and ExpandedOutlineLevels of 0 leaves every
		/// outline entry collapsed. Word bookmarks without an explicit level default to outline
		/// level 1.
		/// </summary>
		private void TransferBookmarks(PdfSaveOptions opts)
		{
			if (_settings.TransferWordHeadings)
			{
				opts.OutlineOptions.HeadingsOutlineLevels = _settings.HeadingBookmarkLevels;
				opts.OutlineOptions.ExpandedOutlineLevels = 0;
			}

			if (_settings.TransferWordBookmarks)
			{
				opts.OutlineOptions.DefaultBookmarksOutlineLevel = 1;
			}
		}

        /// <summary>
        /// A constructor exception becomes a logged warning and a null result, so FixHyperlinks can
        /// skip that one field and go on.
        /// </summary>
        private Hyperlink CreateHyperlink(FieldStart fieldStart)
        {
            try
            {
                return new Hyperlink(fieldStart);
            }
            catch
            {
                Log.Warn(nameof(CreateHyperlink), "Skipping malformed hyperlink.");
                return null;
            }
        }

        /// <summary>
        /// Visits every field start in the document. For each HYPERLINK field that parses and is
        /// not local, "%20" in the target becomes a space, and _hasExternalHyperlinks is set for
        /// the base class.
        /// </summary>
        private void FixHyperlinks()
		{
			NodeCollection fieldsStarts = _doc.SelectNodes("//FieldStart");
			foreach (FieldStart fieldStart in fieldsStarts)
			{
				if (fieldStart.FieldType.Equals(FieldType.FieldHyperlink))
				{
                    var hyperlink = CreateHyperlink(fieldStart);
                    if ((hyperlink != null) && (!hyperlink.IsLocal))
					{
						hyperlink.Target = hyperlink.Target.Replace("%20", " ");
						
						_hasExternalHyperlinks = true;
					}
				}
			}
        }

		/// <summary>
		/// Removes the field structure only when the nodes match exactly: start, one code run,
		/// separator, one result run, end. Any other layout, such as a code split over several
		/// runs, leaves the field unchanged. With removeRun false, only the result run remains, as
		/// ordinary text.
		/// </summary>
		private void RemoveField(FieldStart fieldStart, bool removeRun)
		{
			Node runNode = fieldStart.NextSibling;

			Node fieldMtyNode = runNode?.NextSibling;
			Node fieldRunNode = fieldMtyNode?.NextSibling;
			Node fieldEndNode = fieldRunNode?.NextSibling;

			if (runNode != null && runNode.NodeType == NodeType.Run &&
				fieldMtyNode != null && fieldMtyNode.NodeType == NodeType.FieldSeparator &&
				fieldRunNode != null && fieldRunNode.NodeType == NodeType.Run &&
				fieldEndNode != null && fieldEndNode.NodeType == NodeType.FieldEnd)
			{
				fieldStart.Remove();
				runNode.Remove();
				fieldMtyNode.Remove();
				if (removeRun)
					fieldRunNode.Remove();
				fieldEndNode.Remove();
			}
		}

        /// <summary>
        /// Unwraps every FILENAME field that has the simple five-node shape, keeping its result
        /// text.
        /// </summary>
        private void FixFieldCodes()
        {
            NodeCollection fieldsStarts = _doc.SelectNodes("//FieldStart");
            foreach (FieldStart fieldStart in fieldsStarts)
            {
                if (fieldStart.FieldType == FieldType.FieldFileName)
                    RemoveField(fieldStart, false);
            }
        }

		/// <summary>
		/// Each listed field type is unwrapped the same way, keeping its result run.
		/// </summary>
		private void RemoveFields(List<FieldType> fieldTypesToRemove)
		{
			NodeCollection fieldsStarts = _doc.SelectNodes("//FieldStart");
			foreach (FieldStart fieldStart in fieldsStarts)
			{
				if (fieldTypesToRemove.Contains(fieldStart.FieldType))
					RemoveField(fieldStart, false);
			}
		}

		/// <summary>
		/// Handles paragraphs whose paragraph mark is hidden. If such a paragraph is not a list
		/// item, its hidden runs are deleted, and the paragraph too if no runs remain. Its outline
		/// level is recorded either way. The first later list item with a different outline level
		/// gets NoSpaceBetweenParagraphsOfSameStyle cleared, and the tracking resets.
		/// </summary>
		private void FixHiddenParagraphsProblems(Document doc)
		{
			// bottom problem existing at hidden paragraphs in Word files.

			string outLineLevelForRunWithHiddenText = null;
			bool isListWithLabel = false;
			// The paragraph list is copied first because paragraphs are removed while the loop
			// runs.
			foreach (Paragraph paragraph in doc.GetChildNodes(NodeType.Paragraph, true).OfType<Paragraph>().ToList())
			{
				if (paragraph.ParagraphBreakFont.Hidden)
				{
					outLineLevelForRunWithHiddenText = paragraph.ParagraphFormat.OutlineLevel.ToString();
					isListWithLabel = true;
					if (!paragraph.IsListItem)
					{
						foreach (Run run in paragraph.Runs.OfType<Run>().ToList())
						{
							if (run.Font.Hidden)
								run.Remove();
						}
						// A paragraph whose runs were all hidden is deleted entirely.
						if (paragraph.Runs.Count == 0)
							paragraph.Remove();
					}
				}
				else if (isListWithLabel && paragraph.IsListItem)
				{
					// Outline levels are compared as enum strings; only a change of level ends the
					// tracking.
					if (paragraph.ParagraphFormat.OutlineLevel.ToString() != outLineLevelForRunWithHiddenText)
					{
						paragraph.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = false;
						isListWithLabel = false;
					}
				}
			}
		}

        /// <summary>
        /// Works on sections with more than one text column whose body paragraphs are all
        /// single-line, have the same line height as the first paragraph and do not start with a
        /// column break. If any paragraph fails the test, the section is skipped. If all paragraphs
        /// pass but some have real text, filler line breaks are added so the count divides evenly
        /// into the columns. Errors are logged and ignored.
        /// </summary>
        private void FixMultipleColumnsFormatting()
        {
            try
            {
                char spaceChar = '\r';
                // A paragraph whose whole text is found inside this string, such as a bare
                // paragraph mark, counts as blank.
                string controlCharsString = $"{ControlChar.PageBreak}{ControlChar.CrLf}";

                LayoutCollector lc = new LayoutCollector(_doc);
                LayoutEnumerator enumerator = new LayoutEnumerator(_doc);

                foreach (Section section in _doc.Sections)
                {
                    int columnsAmount = section.PageSetup.TextColumns.Count;
                    if (columnsAmount > 1)
                    {
                        ParagraphCollection paragraphs = section.Body.Paragraphs;
                        ParagraphFormat firstParFormat = null;
                        int blankNodesOfPageCount = 0;
                        bool onlyBlank = true;
                        foreach (Paragraph par in paragraphs)
                        {
                            firstParFormat = firstParFormat ?? par.ParagraphFormat;
                            // Decides whether the paragraph can be counted as a one-line entry;
                            // the layout collector supplies the line count.
                            if (WordUtil.GetNumberOfLinesInParagraph(lc, enumerator, par) == 1 && WordUtil.ParagraphLinesEqualHeight(firstParFormat, par.ParagraphFormat) && !(par.Range.Text.StartsWith(ControlChar.ColumnBreak + "")) )
                            {
                                if (onlyBlank && !controlCharsString.Contains(par.Range.Text))
                                    onlyBlank = false;
                                blankNodesOfPageCount++;
                            }
                            else
                            {
                                // Resetting onlyBlank makes the check below fail, so a single
                                // non-qualifying paragraph leaves the whole section unchanged.
                                onlyBlank = true;
                                break;
                            }
                        }
                        // Example: 3 columns and 7 counted paragraphs give 7 % 3 = 1, so 3 - 1 = 2
                        // carriage returns are added, which brings the count to the next multiple
                        // of 3.
                        if (!onlyBlank && blankNodesOfPageCount > columnsAmount && blankNodesOfPageCount % columnsAmount > 0)
                        {
                            int spacesToAddLeft = columnsAmount - blankNodesOfPageCount % columnsAmount;

                            Run repairSpaces = new Run(_doc, new String(spaceChar, spacesToAddLeft));
                            // The search starts at the second-to-last paragraph and goes
                            // backwards, and the padding run is added to the first paragraph found
                            // with runs.
                            for (int i = paragraphs.Count - 2; i >= 0; i--)
                            {
                                if (paragraphs[i].Runs?.Count > 0)
                                {
                                    paragraphs[i].AppendChild(repairSpaces);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Debug("DistilleryWordDoc.FixMultipleColumnsFormatting", $"Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Runs only when the document defines lists. Every list paragraph is passed on for
        /// possible label conversion, and any exception is logged rather than thrown.
        /// </summary>
        private void FixListLabelsFormatting()
        {
            try
            {
                if (_doc.Lists == null || _doc.Lists.Count == 0)
                    return;

                foreach (Paragraph paragraph in _doc.GetChildNodes(NodeType.Paragraph, true))
                {
                    if (paragraph.IsListItem)
                    {
                        ConvertLabelAtFirstPositionToText(paragraph);
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Debug("DistilleryWordDoc.FixListLabelsFormatting", $"Error: {ex.Message}");
            }
        }
		
		/// <summary>
		/// Turns an automatic list label into literal text. This applies only when the paragraph's
		/// level has NumberPosition 0 and a non-empty label, and the level does not compare equal
		/// to the list's own entry at that level number. The label plus its trailing tab or space
		/// is inserted as a run with the label's font. The level's NumberFormat is then emptied so
		/// the label is not drawn twice.
		/// </summary>
		private void ConvertLabelAtFirstPositionToText(Paragraph paragraph)
        {
            ListFormat listFormat = paragraph.ListFormat;
            ListLevel listLevel = listFormat?.ListLevel;
            if (listLevel == null || listLevel.NumberPosition != 0 || String.IsNullOrEmpty(paragraph.ListLabel?.LabelString))
                return;

            ListLevelCollection currList = listFormat.List?.ListLevels;
            if (currList != null && listFormat.ListLevelNumber < currList.Count && listLevel.Equals(currList[listFormat.ListLevelNumber]))
                return;

            int i = 0;
            // Skips leading runs that are exactly a page break or column break, so the label goes
            // after them; if every run is a break, i ends at the run count and the label is
            // appended.
            for (; i < paragraph.Runs.Count; i++)
            {
                string inlineText = paragraph.Runs[i].Text;
                if (!inlineText.Equals(ControlChar.PageBreak) && !inlineText.Equals(ControlChar.ColumnBreak))
                    break;
            }
            string listTrailingCharacter = String.Empty;
            if (listLevel.TrailingCharacter == ListTrailingCharacter.Tab)
            {
                listTrailingCharacter = ControlChar.Tab;
                // A tab stop at position 0 gives the inserted tab a defined place, since the
                // number sits at position 0.
                paragraph.ParagraphFormat.TabStops.Add(new TabStop(0));
            }
            else if (listLevel.TrailingCharacter == ListTrailingCharacter.Space)
            {
                listTrailingCharacter = ' '.ToString();
            }
            Run listRun = new Run(_doc, paragraph.ListLabel.LabelString + listTrailingCharacter);
            Font listRunFont = listRun.Font;
            WordUtil.CopyPropertiesTo(paragraph.ListLabel.Font, listRunFont);
            paragraph.Runs.Insert(i, listRun);

            listLevel.NumberFormat = String.Empty;
        }

		/// <summary>
		/// Encryption is added when either the permissions or the owner password is enabled. With
		/// permissions enabled, access starts from DisallowAll and each granted right is added with
		/// OR. With only the owner password, AllowAll is used.
		/// </summary>
		private void SetSecurityOptions(PdfSaveOptions opts)
		{
			if (_settings.HasPermissionsEnable || _settings.HasOwnerEnable)
			{
				opts.EncryptionDetails = new PdfEncryptionDetails(_settings.OwnerPassword, _settings.PermissionsPassword);
				if (_settings.HasPermissionsEnable)
				{
					opts.EncryptionDetails.Permissions = PdfPermissions.DisallowAll;

					if (_settings.HasAnnotationsPermission)
						opts.EncryptionDetails.Permissions |= PdfPermissions.ModifyAnnotations;

					if (_settings.HasCopyPermission)
						opts.EncryptionDetails.Permissions |= PdfPermissions.ContentCopy;

					if (_settings.HasCopyForAccessPermission)
						opts.EncryptionDetails.Permissions |= PdfPermissions.ContentCopyForAccessibility;

					if (_settings.HasEnablePrintingPermission)
						opts.EncryptionDetails.Permissions |= PdfPermissions.Printing;

					if (_settings.HasPrintQualityPermission)
						opts.EncryptionDetails.Permissions |= PdfPermissions.HighResolutionPrinting;

					if (_settings.HasModifyPermission)
						opts.EncryptionDetails.Permissions |= PdfPermissions.ModifyContents;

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
		/// A null setting or the All type means every page, and Page means a single page. For
		/// Ranges, the parsed list is used with the absolute-numbering flag. A failed parse raises
		/// InvalidPageRanges, and any other type yields null.
		/// </summary>
		internal static PageRanges GetPageRanges(PageRangeSetting rangesSettings)
		{
            if (rangesSettings == null)
            {
                return new PageRanges();
            }

			Mirilix.DistilleryMS.PageRangeSettingType rangeType = (Mirilix.DistilleryMS.PageRangeSettingType)rangesSettings.Type;
			switch (rangeType)
			{
				case Mirilix.DistilleryMS.PageRangeSettingType.Page:
					return new PageRanges(rangesSettings.Page);

				case Mirilix.DistilleryMS.PageRangeSettingType.All:
					return new PageRanges();

				case Mirilix.DistilleryMS.PageRangeSettingType.Ranges:
					PageRangesParser rangesParser = new PageRangesParser();
					List<PageRangeSpecifier> ranges = rangesParser.Parse(rangesSettings.PageRangesString);
					if (ranges == null)
					{
						throw new Mirilix.DistilleryMS.DistilleryException(Mirilix.DistilleryMS.DistilleryResult.InvalidPageRanges);
					}
					bool absolute = rangesSettings.UseAbsolutePageNumbers;

					return new PageRanges(ranges, absolute);
			}

			return null;
		}

		#region Methods for PDF Plug-Ins

		/// <summary>
		/// Returns a list of page names in this document
		/// </summary>
		public override List<string> Pages
		{
			get
			{
				return _pages.PageSpecifiers.Select(spec => spec.Name).ToList();
			}
		}

		public override int NumPages
		{
			get { return _pages.PageSpecifiers.Count(); }
		}

		/// <summary>
		/// Example: "Page 2 Section 1" splits into four words and gives page 2, section 1. The
		/// first and third words are not checked. Extra spaces change the word count, and the
		/// result is then null, like a non-numeric page or section.
		/// </summary>
		private static PageSpecifier ParsePageName(string pPageName)
		{
			// expected pPageName format: 'Page N Section S'
			string[] pageNameComponents = pPageName.Trim().Split(' ');
			if (pageNameComponents.Length != 4)
			{
				return null;
			}
			int page;
			if (!Int32.TryParse(pageNameComponents[1], out page))
			{
				return null;
			}
			int section;
			if (!Int32.TryParse(pageNameComponents[3], out section))
			{
				return null;
			}

			return new PageSpecifier(page, section);
		}

		/// <summary>
		/// Returns false when the name does not parse or no indices are found. Otherwise the
		/// attachment goes onto each output page matching that page and section, and the result is
		/// true even for an empty list.
		/// </summary>
		public override bool DoAddFileAttach(string pPageName, double pX, double pY, string pFileName, bool pIsHidden)
		{
			PageSpecifier spec = ParsePageName(pPageName);
			if (spec == null)
			{
				return false;
			}
			List<int> pageIndices = _pages.GetPageIndices(spec.Page, spec.Section);
			if (pageIndices != null)
			{
				foreach (int index in pageIndices)
				{
					DoAddFileAttach(index, pX, pY, pFileName, pIsHidden);
				}
			}

			return (pageIndices != null);
		}

		/// <summary>
		/// Uses the same name-to-indices mapping as DoAddFileAttach and stamps each matching output
		/// page.
		/// </summary>
		public override bool DoAddStamp(string pFileName, string pPage, float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale)
		{
			PageSpecifier spec = ParsePageName(pPage);
			if (spec == null)
			{
				return false;
			}
			List<int> pageIndices = _pages.GetPageIndices(spec.Page, spec.Section);
			if (pageIndices != null)
			{
				foreach (int index in pageIndices)
				{
					DoAddStamp(pFileName, index, pX, pY, pOpacity, pBlendMode, pRotation, pScale);
				}
			}

			return (pageIndices != null);
		}

		/// <summary>
		/// Uses the same name-to-indices mapping and places the signature field on each matching
		/// output page.
		/// </summary>
		public override bool DoAddDigSig(string pageName, double x1, double y1, double x2, double y2, string name, string description)
		{
			PageSpecifier spec = ParsePageName(pageName);
			if (spec == null)
			{
				return false;
			}
			List<int> pageIndices = _pages.GetPageIndices(spec.Page, spec.Section);
			if (pageIndices != null)
			{
				foreach (int index in pageIndices)
				{
					DoAddDigSig(index, x1, y1, x2, y2, name, description);
				}
			}

			return (pageIndices != null);
		}

		#endregion // Methods for PDF Plug-Ins

		/// <summary>
		/// The page size counts as native if the setup type is native or if the plot size type is
		/// NATIVE.
		/// </summary>
		private bool UseNativePageSize()
		{
			if (_settings.PageSetup.PageSetupType == pbPageSetupTypeEnu.pbNativePageSetup)
				return true;

			return _settings.PageSetup.GetInt("PlotSizeType") == (int)pbPlotSizeTypeEnu.NATIVE;
		}

        /// <summary>
        /// Does nothing for a native or missing page setup. Otherwise the section gets the
        /// configured paper, orientation, margins unless standard margins are chosen, and gutter,
        /// with sizes read as doubles and stored as floats.
        /// </summary>
        private void ApplyPageSettingsToSection(Section section)
        {
            if (_settings.PageSetup == null || _settings.PageSetup.PageSetupType == pbPageSetupTypeEnu.pbNativePageSetup)
                return;

            PageSetup pageSetup = section.PageSetup;

            double width = _settings.PageSetup.GetDouble("PaperWidth");
            double height = _settings.PageSetup.GetDouble("PaperHeight");
            double top = _settings.PageSetup.GetDouble("PaperMarginTop");
            double bottom = _settings.PageSetup.GetDouble("PaperMarginBottom");
            double left = _settings.PageSetup.GetDouble("PaperMarginLeft");
            double right = _settings.PageSetup.GetDouble("PaperMarginRight");
            // The stored orientation value is shifted up by one before the cast to the Aspose
            // Orientation enum.
            Orientation oriPlot = (Orientation)_settings.PageSetup.GetInt("PageOrientation") + 1;
            Orientation oriNative = pageSetup.Orientation;

            Media paper = null;
            if (_settings.PageSetup.PageSetupType != pbPageSetupTypeEnu.FULLSIZE)
            {
                String currentPaperSize = _settings.PageSetup.GetString("MediaName");
                paper = OfficePageSettings.WordPaperSizes.Where(x => x.MediaName == currentPaperSize).FirstOrDefault();
            }
            // A named paper size other than ID 17 sets PaperSize and orientation directly.
            // Full-size setups, unknown names and ID 17 fall through to a custom width and height.
            if (paper != null && paper.ID != 17 /*USER*/)
            {
                pageSetup.PaperSize = (PaperSize)paper.ID;
                pageSetup.Orientation = oriPlot;
            }
            else
            {
                // Width and height are swapped to agree with the orientation; for example,
                // portrait with width 842 and height 595 becomes width 595 and height 842.
                if ((oriPlot == Orientation.Portrait && width > height) ||
                    (oriPlot == Orientation.Landscape && width < height))
                {
                    var tmp = width;
                    width = height;
                    height = tmp;
                }
                pageSetup.PaperSize = PaperSize.Custom;
                pageSetup.PageWidth = (float)width;
                pageSetup.PageHeight = (float)height;
            }

            // The order in which each margin pair is assigned depends on whether the configured
            // width or height is larger than the section's current pair of margins.
            if (!_settings.PageSetup.GetBool("UseStandardMargins"))
            {
                if (width > pageSetup.LeftMargin + pageSetup.RightMargin)
                {
                    pageSetup.LeftMargin = (float)left;
                    pageSetup.RightMargin = (float)right;
                }
                else
                {
                    pageSetup.RightMargin = (float)right;
                    pageSetup.LeftMargin = (float)left;
                }

                if (height > pageSetup.TopMargin + pageSetup.BottomMargin)
                {
                    pageSetup.TopMargin = (float)top;
                    pageSetup.BottomMargin = (float)bottom;
                }
                else
                {
                    pageSetup.BottomMargin = (float)bottom;
                    pageSetup.TopMargin = (float)top;
                }
            }

            pageSetup.Gutter = (float)_settings.PageSetup.GetDouble("PaperGutter");
            // The gutter goes on the right only when the position string is exactly "Right".
            pageSetup.RtlGutter = _settings.PageSetup.GetString("PaperGutterPosition") == "Right";
        }

        /// <summary>
        /// Works only on paragraphs that sit directly in a header. If a paragraph's text contains
        /// both STYLEREF and "* MERGEFORMAT", every run except the field-code runs is trimmed and
        /// joined with paragraph breaks, and the paragraph's runs are replaced by one run with that
        /// text.
        /// </summary>
        private void FixMergedTextInHeader(HeaderFooter header)
        {
            foreach (Paragraph par in header.Paragraphs)
            {
                if ((par.ParentNode as HeaderFooter).IsHeader == true)
                {
                    if (par.Runs?.Count > 0 && par.GetText().Contains("STYLEREF") && par.GetText().Contains("* MERGEFORMAT"))
                    {
                        string sResult = "";
                        foreach (Run run in par.Runs)
                        {
                            if (!run.Text.StartsWith("STYLEREF") && !run.Text.Contains("* MERGEFORMAT"))
                            {
                                sResult += run.Text.Trim() + ControlChar.Cr;
                            }
                        }
                        par.Runs.Clear();
                        par.AppendChild(new Run(_doc, sResult));
                    }
                }
            }
        }

        /// <summary>
        /// Works on sections whose text starts with a TOC field and that have more than one text
        /// column. It sets top baseline alignment on each paragraph until it finds one containing a
        /// column break. If none is found, it inserts column breaks at evenly spaced paragraphs.
        /// Errors are logged and ignored.
        /// </summary>
        private void FixTableOfContentsTableColumns()
        {
            try
            {
                DocumentBuilder builder = new DocumentBuilder(_doc);

                foreach (Section section in _doc.Sections)
                {
                    int columnsAmount = section.PageSetup.TextColumns.Count;
                    int blankNodesOfPageCount = 0;
                    // The text must begin with the field-start character followed by " TOC", so
                    // only sections that open with a table of contents field qualify.
                    if (section.Range.Text.StartsWith("\u0013 TOC") && columnsAmount > 1)
                    {
                        bool tocContainsColumns = false;
                        ParagraphCollection paragraphs = section.Body.Paragraphs;
                        foreach (Paragraph par in paragraphs)
                        {
                            par.ParagraphFormat.BaselineAlignment = BaselineAlignment.Top;

                            if (par.Range.Text.Contains(ControlChar.ColumnBreak + ""))
                            {
                                tocContainsColumns = true;
                                break;
                            }
                            else if (par.Runs?.Count > 0)
                            {
                                blankNodesOfPageCount++;
                            }
                        }
                        if (!tocContainsColumns && blankNodesOfPageCount > 0)
                        {
                            // Example: 10 paragraphs with runs and 3 columns give 3 per column, so
                            // breaks are written at paragraphs[2] and paragraphs[5]; the index
                            // counts all paragraphs, not just those with runs.
                            int nodesOfPageCount = blankNodesOfPageCount / columnsAmount;
                            int nextParagraphIndex = nodesOfPageCount - 1;
                            for (int i = 1; i < columnsAmount; i++)
                            {
                                builder.MoveTo(paragraphs[nextParagraphIndex]);
                                builder.Write(ControlChar.ColumnBreak);
                                nextParagraphIndex += nodesOfPageCount;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Debug("DistilleryWordDoc.FixTableOfContentsTableColumns", $"Error: {ex.Message}");
            }
        }

        #region Page count
        /// <summary>
        /// Returns true when no fitting applies, meaning a non-native or missing page setup or a
        /// target count of zero or less, and when fitting reaches the exact Word page count.
        /// Returns false when the count is not met or an exception occurs, and the constructor then
        /// reloads the file.
        /// </summary>
        public bool AdjustedAsposePagesToFitWordDoc()
        {
            try
            {
                if (_settings.PageSetup == null || _settings.PageSetup.PageSetupType != pbPageSetupTypeEnu.pbNativePageSetup)
                    return true;

                int pageCount = _settings.PageSetup.GetInt("WordDocPageCount");
                if (pageCount <= 0)
                    return true;

                string bookmarkBreakBeforePrefix = "PageBreakBefore_";
                if (string.IsNullOrEmpty(bookmarkBreakBeforePrefix))
                    return true;


                // Page breaks are inserted first so that shrinking is measured against the forced
                // breaks.
                SetBreaksBeforeParagraphs(bookmarkBreakBeforePrefix);

                if (PagesAdjusted(pageCount))
                    return true;

            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Debug("AdjustAsposePagesToFitWordDoc()", $"Error: {ex.Message}");
            }
            return false;
        }

        /// <summary>
        /// Shrinks content until the page count drops to the target, and reports success only on an
        /// exact match. A document already shorter than the target returns false without changes.
        /// </summary>
        private bool PagesAdjusted(int pageCount)
        {
            FontChanger fontChanger = new FontChanger() { WidthScalingPercent = 100 };
            List<Shape> imageShapesList = new List<Shape>();

            imageShapesList.AddRange(_doc.GetChildNodes(NodeType.Shape, true).Cast<Shape>().Where(s => s.HasImage));

            // Example: the check compares first and then decrements, so the first pass runs at 99
            // and images scale by 99/100, the next at 98 with 98/99. After n passes images are at
            // (100-n)% of their width, and at most 20 passes run, ending at 80%.
            while (_doc.PageCount > pageCount && fontChanger.WidthScalingPercent-- > 80)
            {
                _doc.Accept(fontChanger);
                foreach (Shape imageShape in imageShapesList)
                {
                    // Scaling by p/(p+1) each pass keeps image width in step with the percentage
                    // applied to text.
                    imageShape.Width = imageShape.Width * (fontChanger.WidthScalingPercent / (fontChanger.WidthScalingPercent + 1d));
                }
                _doc.UpdatePageLayout();
            }

            // The target must be hit exactly; ending up with fewer pages also counts as failure.
            if (_doc.PageCount == pageCount)
                return true;

            return false;
        }

        /// <summary>
        /// Each bookmark whose name starts with the prefix is removed, and its paragraph, or the
        /// next visible paragraph, is given PageBreakBefore. The loop goes backwards because
        /// removal shrinks the bookmark collection.
        /// </summary>
        private void SetBreaksBeforeParagraphs(string bookmarkBreakBeforePrefix)
        {
            for (int i = _doc.Range.Bookmarks.Count - 1; i >= 0; i--)
            {
                Bookmark bookmark = _doc.Range.Bookmarks[i];

                if (bookmark.Name.StartsWith(bookmarkBreakBeforePrefix))
                {
                    Paragraph par = bookmark.BookmarkStart?.ParentNode as Paragraph;
                    bookmark.Remove();
                    if (par == null)
                        continue;

                    // Skips forward past paragraphs whose mark is hidden, stepping over
                    // non-paragraph siblings such as tables; if no later paragraph exists, par
                    // becomes null and nothing is changed.
                    while (par?.ParagraphBreakFont?.Hidden ?? false)
                    {
                        Node nextNode = par;
                        while ((nextNode != null) && !(nextNode.NextSibling is Paragraph))
                        {
                            nextNode = nextNode.NextSibling;
                        }
                        par = nextNode?.NextSibling as Paragraph;
                    }

                    if ((par != null) && !par.ParagraphFormat.PageBreakBefore)
                        par.ParagraphFormat.PageBreakBefore = true;
                }
            }

            // Rebuilds the layout so the PageCount that PagesAdjusted reads includes the new
            // breaks.
            _doc.UpdatePageLayout(); // update paragraph line count properties
        }
        #endregion
    }

}
