/*
 * Converts a Word document to PDF by driving Word through COM interop. The constructor starts a
 * visible Word instance with macros forced off and opens the file. If opening or unprotecting
 * fails, it falls back to a password prompt that calls back into OpenDocument or Authenticate.
 * Callers can then apply view and page settings and collect form fields; each field is stored in
 * _formFieldInfos with its page and covered by a Word bookmark. WriteAsPdf reads those infos,
 * picks bookmark and markup modes, and uses Word's own PDF export; Close restores the printer that
 * ApplyPageSettings replaced, then closes the document and quits Word without saving.
 */
using Mirilix.Brewery;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using DradeZa.Forms;
using SelviDex;
using Mirilix.Distillery;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Mirilix.DistilleryMS.Word
{
    using Word = Microsoft.Office.Interop.Word;
    using IBBRegistryKey = SelviDex.IBBRegistryKey;
    using BBRegistryFactory = SelviDex.BBRegistryFactory;

    public class DistilleryWordDoc : ADistilleryDoc
    {
        /// <summary>
        /// Use default view
        /// </summary>
        private const int USE_DEFAULT = 0;
        
        /// <summary>
        /// Hide mark up
        /// </summary>
        private const int HIDE_MARKUP = 2;

        #region Fields

        /// <summary>
        /// Private w/app.
        /// </summary>
        private Word.Application _app;
        
        /// <summary>
        /// The path word file.
        /// </summary>
        private readonly string _pathWordFile;
        
        /// <summary>
        /// The word document.
        /// </summary>
        private Word.Document _doc;

        /// <summary>
        /// The page ranges settings.
        /// </summary>
        private readonly PageRangeSetting _pageRangeSettings;
        
        /// <summary>
        /// The _pages.
        /// </summary>
        private Pages _pages;

        /// <summary>
        /// The show markup.
        /// </summary>
        private int _showMarkup;

        /// <summary>
        /// The default printer.
        /// </summary>
        private string _defaultPrinter;

        /// <summary>
        /// The word app settings.
        /// </summary>
        private readonly WordAppSettings _wordAppSettings;
        #endregion

        /// <summary>
        /// The same dictionary is passed to every FormFieldInfo.GetFormFieldInfo call from both
        /// AddContentControls and AddLegacyForms, so whatever counts it holds carry over between
        /// the two loops; the setter replaces it wholesale.
        /// </summary>
        public Dictionary<FormFieldTypeEnu, int> FieldNumbers
        {
        	get { return _fieldNumbers; }
        	set { _fieldNumbers = value; }
        }
        
        /// <summary>
        /// Returns a list of indexes to word documents where each index represents the last range.End+1 in the last page that
        /// the range belongs to.
        /// </summary>
        /// <returns></returns>
        private int[] GetEndOfWordPages()
        {
            // Moves the window selection as a side effect, because Word gives no direct
            // page-boundary list; each GoTo lands on the start of a page, and that start is the
            // exclusive end of the previous page.
            int count = _doc.ActiveWindow.ActivePane.Pages.Count;
            var pagesEnds = new int[count];
            count--;
            for (int i = 0; i < count; i++)
            {
                // Entry i holds the start of page i+2, i.e. the first position past page i+1; with
                // three pages this fills indices 0 and 1 from pages 2 and 3.
                Word.Range range = _doc.ActiveWindow.Selection.GoTo(Word.WdGoToItem.wdGoToPage, Type.Missing, i + 2, Type.Missing);
                pagesEnds[i] = range.Start;
            }
            // The last page has no following page, so int.MaxValue makes any position past the
            // final boundary resolve to the last page in FindLeastGreaterIndex.
            pagesEnds[count] = int.MaxValue;

            return pagesEnds;
        }
        
        /// <summary>
        /// Does a binary-search for the least index in the array that is greater than target. If all elements are < target, then
        /// the length of the array is returned.
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private static int FindLeastGreaterIndex(int[] arr, int target)
        {
            // Works with 1-based indices so the result is a Word page number: returns the smallest
            // k in 1..Length with arr[k-1] > target. Example: arr {100, 250, MaxValue}, target
            // 120: mid=2, 250>120 so high=2; mid=1, 100<=120 so low=2; returns page 2.
            int low = 1;
            int high = arr.Length;

            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (arr[mid - 1] <= target)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            // Because GetEndOfWordPages ends with int.MaxValue, high never needs to exceed Length
            // for any int target.
            return high;
        }
        
        private static bool IsOffice365()
        {
        	// Checks three LocalMachine registry keys in order and returns true on the first one
        	// whose ProductReleaseIds contains "O365" or whose VersionToReport contains "365";
        	// missing keys or values are skipped, and false means no key matched. The result is
        	// only passed on to FormFieldInfo.GetWordIndent.
        	var keys = new []
			{
				@"SOFTWARE\Microsoft\Office\ClickToRun\Configuration",
				@"SOFTWARE\Microsoft\Office\16.0\Common\Licensing", 
				@"SOFTWARE\Microsoft\Office\16.0\Registration",
			};
        	foreach (string key in keys) {
	        	// The key is opened inside using so it is disposed even when the method returns
	        	// from within the loop.
	        	using (IBBRegistryKey regOfficeCTR = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(key)) {
					if (regOfficeCTR != null) {
						string productReleaseIds = regOfficeCTR.GetValue("ProductReleaseIds")?.ToString();
						if (!string.IsNullOrEmpty(productReleaseIds) && productReleaseIds.Contains("O365")) {
							return true;
						}
						string vtr = regOfficeCTR.GetValue("VersionToReport")?.ToString();
						if (!string.IsNullOrEmpty(vtr) && vtr.Contains("365")) {
							return true;
						}
					}
				}
			}
        	return false;
        }
        protected override bool BlackAndWhite
        {
            get
            {
                // Without settings or a page setup the document is treated as colour.
                if (_settings == null || _settings.PageSetup == null)
                    return false;

                return _settings.PageSetup.GetInt(@"DrawingColor") == 3;
            }
        }

	    /// <summary>
	    /// Shared numbering state handed to FormFieldInfo through the FieldNumbers property.
	    /// </summary>
	    private Dictionary<FormFieldTypeEnu, int> _fieldNumbers = new Dictionary<FormFieldTypeEnu, int>();
	    /// <summary>
	    /// First password tried when opening and unprotecting; OpenDocument and Authenticate
	    /// overwrite it with the password that worked, so the later unprotect and any later use
	    /// reuse it.
	    /// </summary>
	    private string _password = "_";

		/// <summary>
        /// Converting Word to PDF
        /// </summary>
        /// <param name="pathPdf"></param>
        /// <param name="pathWordFile"></param>
        /// <param name="conversionSettings"></param>
        /// <param name="rangesSettings"></param>
        /// <param name="showMarkup"></param>
        /// <param name="fileName"></param>
        /// <param name="wordAppSettings"></param>
		public DistilleryWordDoc(string pathPdf, string pathWordFile, ConversionSettings conversionSettings, PageRangeSetting rangesSettings, int showMarkup,
			string fileName, WordAppSettings wordAppSettings)
			: base(pathPdf, conversionSettings)
		{
            _pathWordFile = pathWordFile;
			
            _pageRangeSettings = rangesSettings;

            _showMarkup = showMarkup;

			_wordAppSettings = wordAppSettings;
			
			// Word is made visible and forced to disable automation macros, so opening the file
			// runs none of its macros.
			_app = new Word.ApplicationClass {
					Visible = true,
					AutomationSecurity = Microsoft.Office.Core.MsoAutomationSecurity.msoAutomationSecurityForceDisable
				};
			
			try {
				// The first open attempt passes the stored password; if Word rejects it, the catch
				// hands OpenDocument to PromptForPassword as the callback that retries with the
				// user's input.
				_doc = _app.Documents.Open(pathWordFile, PasswordDocument: _password);
			}
			catch {
				PromptForPassword(fileName, OpenDocument);
			}
			try {
				// Runs after opening, so a password accepted by OpenDocument is tried first for
				// unprotecting; only a failure here prompts again, with Authenticate as the
				// callback.
				if (_doc.ProtectionType != Word.WdProtectionType.wdNoProtection) _doc.Unprotect(_password);
			} catch {
				PromptForPassword(fileName, Authenticate);
			}
		}

		/// <summary>
		/// Callback for PromptForPassword; the password is stored only after Open returns, so a
		/// rejected password leaves _password unchanged.
		/// </summary>
		private void OpenDocument(string password) {
			_doc = _app.Documents.Open(_pathWordFile, PasswordDocument: password);
			_password = password;
		}

		/// <summary>
		/// Callback for PromptForPassword; as in OpenDocument, _password is updated only when
		/// Unprotect does not throw.
		/// </summary>
		private void Authenticate(string password) {
			_doc.Unprotect(password);
			_password = password;
		}

        /// <summary>
        /// We need to set view type to Normal and then to Print in order to release Highlighted text (in search) from document.
        /// </summary>
        public void ApplyWordSettings()
        {
            var document = _doc;
            try
            {
                document.ActiveWindow.View.Type = Word.WdViewType.wdNormalView;
                document.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;

                if (_wordAppSettings == null)
                    return;
                
                // The view settings come from _wordAppSettings; a null value leaves Word's own
                // view settings untouched after the view-type reset above.
                Word.View v = this._app.ActiveWindow.View;
                v.ShowComments = _wordAppSettings.ShowComments;
                v.ShowInsertionsAndDeletions = _wordAppSettings.ShowInsertions;
                v.ShowFormatChanges = _wordAppSettings.ShowFormatChanges;
                v.ShowInkAnnotations = _wordAppSettings.ShowInkAnnotations;
                document.ShowRevisions = _wordAppSettings.ShowRevisions;
                // RevisionsView and RevisionsMode are stored as integers and cast straight to
                // Word's enums, so they must hold valid WdRevisionsView and WdRevisionsMode
                // values.
                v.RevisionsView = (Word.WdRevisionsView)_wordAppSettings.RevisionsView;
                v.MarkupMode = (Word.WdRevisionsMode)_wordAppSettings.RevisionsMode;
                
                // An unchosen markup mode becomes HIDE_MARKUP when revisions are hidden;
                // WriteAsPdf then exports content only instead of content with markup.
                if (_showMarkup == USE_DEFAULT && !_wordAppSettings.ShowRevisions)
                {
                    this._showMarkup = HIDE_MARKUP;
                }
            }
            catch (COMException ce)
            {
                // If Word refuses any view setting, markup is hidden for the export rather than
                // left in an unknown state.
                _showMarkup = HIDE_MARKUP;
                PushbuttonPub.log.Err("DistilleryWordDoc", "Cannot set Word settings", ce);
            }
        }

        /// <summary>
        /// Close the Word server.
        /// </summary>
        public override void Close()
        {
            try
            {
                // A null _app means Close already ran (the finally block clears it), so repeated
                // calls do nothing.
                if (_app != null)
                {
                	try {
						// _defaultPrinter was captured by ActivateMirilixPrinter; the printer is
						// restored only if it was changed, and a failure here does not stop the
						// document and Word from closing.
						if (_defaultPrinter != null && !_defaultPrinter.Equals(_app.ActivePrinter)) {
							_app.ActivePrinter = _defaultPrinter;
						}
                	}
                	catch {}
                    if (_doc != null)
                    {
                        // The path is read before Close because the document object cannot be
                        // queried once it is closed; it is then passed to Util.Delete.
                        string name = _doc.FullName;
                        // Closes without saving, so changes made for the export (bookmarks, page
                        // setup, inserted spaces before legacy fields) are never written back.
                        _doc.Close(false, Type.Missing, Type.Missing);
                        ReleaseObject(_doc, 1000);
                        Util.Delete(name);
                    }
                	// Quit is also told not to save, so no save dialog can block the COM call.
                	object saveChanges = Word.WdSaveOptions.wdDoNotSaveChanges;
                    _app.Quit(ref saveChanges, Type.Missing, Type.Missing);
                    ReleaseObject(_app, 1000);
                }
            }
            catch
            {
            }
            finally
            {
                // Cleared in finally so that even after a swallowed exception the object is never
                // reused against a closed document or quit application.
                _doc = null;
                _app = null;
            }
        }

        public override bool WriteAsPdf(string pathPdf)
        {
            Log.Begin("DistilleryWordDoc WriteAsPdf");
            Log.Log(null, "Settings:\r\n" + _settings.ToString());

            Word.WdExportCreateBookmarks wdBookmarks = Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks;
            
            // Word bookmarks are exported when document bookmarks are requested and present, or
            // when any form field was collected, since AddContentControls and AddLegacyForms cover
            // each field with a bookmark named after its Id.
            if ((_settings.TransferBookmarks && _settings.TransferWordBookmarks && _doc.Bookmarks.Count > 0) || _formFieldInfos.Count > 0)
                wdBookmarks = Word.WdExportCreateBookmarks.wdExportCreateWordBookmarks;
            
            // Word's export takes one bookmark mode: with no Word bookmarks in play it can build
            // heading bookmarks itself; otherwise headings are added as ordinary Word bookmarks so
            // both kinds appear. Example: TransferBookmarks, TransferWordBookmarks and
            // TransferWordHeadings all set and a document with 3 bookmarks gives
            // wdExportCreateWordBookmarks plus hh__1, hh__2, and so on.
            if (_settings.TransferBookmarks && _settings.TransferWordHeadings)
            {
                if (wdBookmarks == Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks)
                    wdBookmarks = Word.WdExportCreateBookmarks.wdExportCreateHeadingBookmarks;
                else
                    TransferWordHeadingsToBookmarks();
            }

            // Only HIDE_MARKUP drops markup; USE_DEFAULT and any other value export the document
            // with markup.
            Word.WdExportItem item = _showMarkup == HIDE_MARKUP ? Word.WdExportItem.wdExportDocumentContent : Word.WdExportItem.wdExportDocumentWithMarkup;

            switch (_pageRangeSettings.Type)
            {
                case PageRangeSettingType.Page:
                    int page = _pageRangeSettings.PageSpecifier.Page;
                    // The arguments follow ExportAsFixedFormat's positional order: no opening
                    // afterwards, print optimisation, range with from and to pages, item, document
                    // properties off, IRM kept, bookmark mode, structure tags on, bitmaps for
                    // missing fonts on, ISO 19005-1 off.
                    _doc.ExportAsFixedFormat(pathPdf, Word.WdExportFormat.wdExportFormatPDF, false,
                        Word.WdExportOptimizeFor.wdExportOptimizeForPrint,
                        Word.WdExportRange.wdExportFromTo, page, page, item,
                        false, true, wdBookmarks, true, true, false, Type.Missing);
                    break;
                case PageRangeSettingType.All:
                    // From and to are passed but ignored by Word when the whole document is
                    // exported.
                    _doc.ExportAsFixedFormat(pathPdf, Word.WdExportFormat.wdExportFormatPDF, false,
                        Word.WdExportOptimizeFor.wdExportOptimizeForPrint,
                        Word.WdExportRange.wdExportAllDocument, 1, 1, item,
                        false, true, wdBookmarks, true, true, false, Type.Missing);
                    break;
                case PageRangeSettingType.Ranges:
                    PageRangesParser parser = new PageRangesParser();
                    List<PageRangeSpecifier> ranges = parser.Parse(_pageRangeSettings.PageRangesString);
                    // A null parse result means the range string was invalid, and the whole export
                    // fails with InvalidPageRanges.
                    if (ranges == null)
                        throw new DistilleryException(DistilleryResult.InvalidPageRanges);
                    // pdfStart is the zero-based PDF page where the current range begins, summed
                    // across ranges in the order they are listed.
                    int pdfStart = 0;
                    foreach (PageRangeSpecifier range in ranges)
                    {
                        // Moves form fields from their Word page to their PDF page. Example:
                        // ranges "2-3,5": Word pages 2 and 3 map to PDF pages 0 and 1, pdfStart
                        // becomes 2, and Word page 5 maps to PDF page 2.
                        for (int pdfPage = pdfStart, wordPage = range.Start.Page; wordPage <= range.End.Page; pdfPage++, wordPage++)
                        {
                            foreach (FormFieldInfo info in _formFieldInfos.Where(f => f.WordPage == wordPage))
                                info.PDFPage = pdfPage;   
                        }
                        pdfStart = pdfStart + range.End.Page - range.Start.Page + 1;
                        // Each range is exported separately with the same path and settings.
                        _doc.ExportAsFixedFormat(pathPdf, Word.WdExportFormat.wdExportFormatPDF, false,
                            Word.WdExportOptimizeFor.wdExportOptimizeForPrint,
                            Word.WdExportRange.wdExportFromTo, range.Start.Page, range.End.Page, item,
                            false, true, wdBookmarks, true, true, false, Type.Missing);
                    }
                    break;
            }

            // Image detection runs after the export and counts only picture shapes, floating or
            // inline.
            _hasImages = _doc.Shapes.Cast<Word.Shape>().Any(shape => shape.Type == Microsoft.Office.Core.MsoShapeType.msoPicture)
                || _doc.InlineShapes.Cast<Word.InlineShape>().Any(shape => shape.Type == Word.WdInlineShapeType.wdInlineShapePicture);

            return true;
        }
        
        /// <summary>
        /// Adds bookmarks for the Word headings up to the configured heading level.
        /// </summary>
        private void TransferWordHeadingsToBookmarks()
        {
            // Ids start at 1 and increase only when a bookmark is actually added, so skipped
            // paragraphs leave no gaps.
            int id = 1;

            foreach (Word.Paragraph paragraph in _doc.Paragraphs)
            {
                // Body text has no heading level; heading paragraphs carry outline levels 1 to 9.
                if (paragraph.OutlineLevel == Word.WdOutlineLevel.wdOutlineLevelBodyText)
                    continue;

                int level = (int)paragraph.OutlineLevel;
                // HeadingBookmarkLevels caps the depth, so a value of 2 keeps only level 1 and 2
                // headings.
                if (level > _settings.HeadingBookmarkLevels)
                    continue;
                var range = paragraph.Range;
                string listString = range.ListFormat?.ListString;
                // Paragraph text ends with a carriage return, which is stripped; list numbering is
                // not part of the text and is prefixed separately, so numbering "1.2" with text
                // "Scope\r" gives "1.2 Scope".
                string text = range.Text?.Replace("\r", "") ?? string.Empty;
                
                if (!string.IsNullOrEmpty(listString))
                    text = listString + " " + text;

                // Headings with neither text nor numbering get no outline entry or bookmark.
                if (string.IsNullOrEmpty(text))
                    continue;

                // Level is stored zero-based, and the Id matches the hh__ bookmark added next,
                // which links the outline entry to its place in the document.
                _headingOutlines.Add(new HeadingOutlineInfo() { Id = id, Title = text, Level = level - 1 });
                _doc.Bookmarks.Add($"hh__{id}", range);

                id++;
            }
        }
        
        public void ApplyPageSettings()
        {
        	// The printer is switched before the page-setup check, so it changes even when no page
        	// setup is applied; the previous printer is saved for Close.
        	ActivateMirilixPrinter();
            if (_settings.PageSetup == null || _settings.PageSetup.PageSetupType == pbPageSetupTypeEnu.pbNoPageSetup)
                return;

            try{

                // Every section carries its own page setup, so each one is overwritten with the
                // same values.
                foreach (Word.Section section in _doc.Sections)
                {
                    ApplyPageSettingsToSection(section);
                }

            }catch (COMException ce){
                PushbuttonPub.log.Err("ApplyPageSettings", "Cannot apply custom page settings", ce);
                throw new DistilleryException(DistilleryResult.UnsupportedFunctionality);
            }
        }

        private void ApplyPageSettingsToSection(Word.Section section)
        {
            // All values are read from the page setup under fixed keys and handed to Word without
            // unit conversion; Word's PageSetup uses points.
            Word.PageSetup wordSetup = section.PageSetup;
            
            double width = _settings.PageSetup.GetDouble("PaperWidth");
            double height = _settings.PageSetup.GetDouble("PaperHeight");
            double marginTop = _settings.PageSetup.GetDouble("PaperMarginTop");
            double marginBottom = _settings.PageSetup.GetDouble("PaperMarginBottom");
            double marginLeft = _settings.PageSetup.GetDouble("PaperMarginLeft");
            double marginRight = _settings.PageSetup.GetDouble("PaperMarginRight");
            
            // Orientation is set before the paper size and dimensions, so the explicit width and
            // height are the last values written to the section.
            wordSetup.Orientation = (Word.WdOrientation)_settings.PageSetup.GetInt("PageOrientation");

            // Switching to a custom paper size lets the arbitrary width and height below take
            // effect.
            wordSetup.PaperSize = Word.WdPaperSize.wdPaperCustom;
            wordSetup.PageWidth = (float)width;
            wordSetup.PageHeight = (float) height;

            // With standard margins requested, the section's existing margins are kept; the gutter
            // below is set in both cases.
            if (!_settings.PageSetup.GetBool("UseStandardMargins"))
            {
                wordSetup.LeftMargin = (float)marginLeft;
                wordSetup.RightMargin = (float)marginRight;
                wordSetup.TopMargin = (float)marginTop;
                wordSetup.BottomMargin = (float)marginBottom;
            }

            wordSetup.Gutter = (float)_settings.PageSetup.GetDouble("PaperGutter");
            wordSetup.GutterOnTop = _settings.PageSetup.GetString("PaperGutterPosition") == "Right";
        }

        private void ActivateMirilixPrinter()
        {
            try {
				// The current printer is saved before any check, so Close compares against it and
				// restores it only if it was changed.
				_defaultPrinter = _app.ActivePrinter;
				string bbPrinterName = OfficePageSettings.MirilixPrinter;
				// Nothing changes if no printer is configured or it is already active.
				if (bbPrinterName == null ||
					(_defaultPrinter != null && _defaultPrinter.Equals(bbPrinterName)))
				{
					return; // already the required printer.
				}
				// Any failure, including an unknown printer name, is swallowed and leaves Word's
				// active printer as it was.
				_app.ActivePrinter = bbPrinterName;
            } catch {}
        }

        #region ADistilleryDoc Overrides

        public override List<string> Pages
        {
            get
            {
                // Page names come from the specifiers in _pages.
                return _pages.PageSpecifiers.Select(spec => spec.Name).ToList();
            }
        }

        public override int NumPages
        {
            // Counts pages without footnote and endnote content; the count follows Word's current
            // layout.
            get { return _doc.ComputeStatistics(Word.WdStatistic.wdStatisticPages, false); }
        }

        protected override List<Tuple<string, string>> CustomProperties
        {
            get
            {
                var properties = new List<Tuple<string,string>>();
                // Custom properties are read late-bound through dynamic; each value is turned into
                // text with ToString.
                dynamic customProperties = _doc.CustomDocumentProperties;
                foreach (dynamic property in customProperties)
                    properties.Add(new Tuple<string, string>(property.Name, property.Value.ToString()));
                return properties;
            }
        }

        protected override List<Tuple<string, string>> DocumentProperties
        {
            get
            {
                var properties = new List<Tuple<string, string>>();
                
                var docProperties = _doc.BuiltInDocumentProperties;
                var propertyNames = new List<string> { "Title", "Author", "Subject", "Project", "Revisor", "Client", "Locale" };
                // Built-in properties are read through reflection InvokeMember on the COM object
                // rather than typed interop members.
                Type docType = docProperties.GetType();

                // The collection is 1-based, hence Item(i + 1) below.
                int docPropertiesCount = (int) docType.InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, docProperties, null);
                for (int i = 0; i < docPropertiesCount; i++)
                {
                    try
                    {
                        dynamic property = docType.InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, docProperties, new object[] { i + 1 });
                        Type propertyType = property.GetType();
                        // Values that are not strings fail this cast, and Word throws for some
                        // properties it cannot supply; both are caught and only that property is
                        // skipped.
                        string value = (string) propertyType.InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, property, null);
                        string name = (string) propertyType.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, property, null);
                        // Only names in propertyNames with a non-empty string value are returned.
                        if (name != null && 
                            name != "" &&
                            propertyNames.Contains(name) &&
                            value != null &&
                            value != "")
                        {
                            properties.Add(new Tuple<string, string>(name, value));
                        }
                    }catch (Exception){
                        //just skip the property which can not be retrieved
                        continue;
                    }
                }
                return properties;
            }
        }

        private static PageSpecifier ParsePageName(string pPageName)
        {
            // Expects four tokens separated by single spaces, such as "Page 3 Section 2", which
            // gives page 3 in section 2; the first and third tokens are not checked, and doubled
            // inner spaces create empty tokens that fail the count check.
            string[] parts = pPageName.Trim().Split(' ');
            if (parts.Length != 4)
                return null;

            int page;
            if (!int.TryParse(parts[1], out page))
                return null;

            int section;
            if (!int.TryParse(parts[3], out section))
                return null;

            return new PageSpecifier(page, section);
        }

        public override bool DoAddFileAttach(string pPageName, double pX, double pY, string pFileName, bool pIsHidden)
        {
            // A name that fails to parse returns false before _pages is consulted.
            var spec = ParsePageName(pPageName);
            if (spec == null)
                return false;

            // One Word page and section can map to several PDF page indices, and the attachment is
            // added to each of them through the overload taking a page index.
            var pages = _pages.GetPageIndices(spec.Page, spec.Section);
            if (pages != null)
            {
                foreach (var page in pages)
                {
                    DoAddFileAttach(page, pX, pY, pFileName, pIsHidden);
                }
            }
            // True means the page was found, even if the index collection is empty.
            return pages != null;
        }

        public override bool DoAddStamp(string pFileName, string pPage, float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale)
        {
            // Same resolution as DoAddFileAttach: parse the name, look up its PDF page indices,
            // and stamp each one.
            var spec = ParsePageName(pPage);
            if (spec == null)
                return false;

            var pages = _pages.GetPageIndices(spec.Page, spec.Section);
            if (pages != null)
            {
                foreach (var page in pages)
                {
                    DoAddStamp(pFileName, page, pX, pY, pOpacity, pBlendMode, pRotation, pScale);
                }
            }
            return pages != null;
        }

        public override bool DoAddDigSig(string pageName, double x1, double y1, double x2, double y2, string name, string description)
        {
            // Same resolution as DoAddFileAttach: parse the name, look up its PDF page indices,
            // and add the signature field on each one.
            var spec = ParsePageName(pageName);
            if (spec == null)
                return false;

            var pages = _pages.GetPageIndices(spec.Page, spec.Section);
            if (pages != null)
            {
                foreach (var page in pages)
                {
                    DoAddDigSig(page, x1, y1, x2, y2, name, description);
                }
            }
            return pages != null;
        }

        /// <summary>
        /// If forms should be generated then loop over the content controls and create form fields info.
        /// </summary>
        public void AddContentControls()
        {
            if (!_settings.TransferFormFields)
                return;

            // pageNumber starts at 0, so the first control always moves the selection to its page.
            int pageNumber = 0;
            // Page boundaries are computed once, before the loop, and reused for every control's
            // binary search.
            int[] pagesEnds = GetEndOfWordPages();
            bool isOffice365 = IsOffice365();
            foreach (Word.ContentControl control in _doc.ContentControls)
            {
                try
                {
                    // The control's start position gives its 1-based Word page, e.g. with
                    // boundaries {100, 250, MaxValue} a control starting at 120 is on page 2.
                    int page = FindLeastGreaterIndex(pagesEnds, control.Range.Start);
                    // The selection is moved only when the page changes, so controls in a row on
                    // the same page share one GoTo.
                    if (page != pageNumber)
                    {
                        object what = Word.WdGoToItem.wdGoToPage;
                        object missing = Type.Missing;
                        object name = page;
                        object missing2 = Type.Missing;
                        _doc.ActiveWindow.Selection.GoTo(ref what, ref missing, ref name, ref missing2);
                        pageNumber = page;
                    }
                    // With the whole document exported, PDF pages are Word pages minus one;
                    // otherwise 0 is set here, and the Ranges case in WriteAsPdf later rewrites
                    // PDFPage from the Word page.
                    int pdfPage = _pageRangeSettings.Type == PageRangeSettingType.All ? pageNumber - 1 : 0;
                    FormFieldInfo info = FormFieldInfo.GetFormFieldInfo(control, page, pdfPage, FieldNumbers);
                    // A null info means GetFormFieldInfo produced nothing for this control, and it
                    // is skipped without a bookmark.
                    if (info != null)
                    {
                        Word.Range range = control.Range;
                        info.GetSizeInWord(_doc.ActiveWindow, range);
                        info.GetWordIndent(range, isOffice365);
                        _formFieldInfos.Add(info);
                        // The bookmark named after the field's Id marks its range, and a non-empty
                        // _formFieldInfos makes WriteAsPdf export Word bookmarks.
                        _doc.Bookmarks.Add(info.Id, range);
                    }
                }
                catch (Exception e)
                {
                    Log.Err("Distillery.Word", $"ContentControl {control.Type} cannot be processed", e);
                }
            }
        }

        /// <summary>
        /// If forms should be generated then loop over the form fields and create form fields info.
        /// </summary>
        public void AddLegacyForms()
        {
            if (!_settings.TransferFormFields)
                return;

            // Uses the same page lookup and selection handling as AddContentControls.
            int pageNumber = 0;
            int[] pagesEnds = GetEndOfWordPages();
            bool isOffice365 = IsOffice365();
            foreach (Word.FormField field in _doc.FormFields)
            {
                try
                {
                    int page = FindLeastGreaterIndex(pagesEnds, field.Range.Start);
                    if (page != pageNumber)
                    {
                        object what = Word.WdGoToItem.wdGoToPage;
                        object which = page;
                        object missing = Type.Missing;
                        object name = which;
                        object missing2 = Type.Missing;
                        _doc.ActiveWindow.Selection.GoTo(ref what, ref missing, ref name, ref missing2);
                        pageNumber = page;
                    }
                    // Same PDF page rule as for content controls: Word page minus one for
                    // whole-document export, else 0 until WriteAsPdf remaps it.
                    int pdfPage = _pageRangeSettings.Type == PageRangeSettingType.All ? pageNumber - 1 : 0;
                    FormFieldInfo info = FormFieldInfo.GetFormFieldInfo(field, page, pdfPage, FieldNumbers);
                    if (info != null)
                    {
                        // Inserts a space into the document just before the field; the range used
                        // below is then widened by one character at each end.
                        field.Range.InsertBefore(" ");
                        Word.Range range = field.Range;
                        range.Start -= 1;
                        range.End += 1;

                        //x-visual size should be used to compute coordinate values
                        info.GetSizeInWord(field.Application.ActiveWindow, range);
                        info.GetWordIndent(range, isOffice365);

                        //Form fields are usually 5 points wider and higher. We need to remove this extra space.
                        info.RangeSize = new BBSizeF(info.RangeSize.Width - 5, info.RangeSize.Height - 5);

                        //Indent has to be reinitialized after range size have been set
                        info.Indent = info.Indent;
                        // The info and the bookmark use the widened range, and the document is
                        // closed without saving, so the inserted space never reaches the source
                        // file.
                        _formFieldInfos.Add(info);
                        _doc.Bookmarks.Add(info.Id, range);
                    }
                }
                catch (Exception e)
                {
                    Log.Err("Distillery.Word", $"LegacyForm {field.Type} cannot be processed", e);
                }
            }
        }

        #endregion
    }
}
