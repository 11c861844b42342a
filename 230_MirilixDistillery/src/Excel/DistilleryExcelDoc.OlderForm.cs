/*
 * Loads an Excel workbook with Aspose.Cells and applies the batch page settings to the sheets
 * chosen by a sheet selection. It then saves the workbook as PDF, optionally with a bookmark tree
 * and with hyperlinks stripped. If the first load reports a wrong password, the user is prompted
 * up to three times, and the constructor throws if no attempt opens the workbook. ApplyPageSizes
 * must run before the page-name overloads of stamp, attachment and signature, because it hides
 * unselected sheets and fills the map from sheet name to first page index. WriteAsPdf and
 * GenerateAsposePdf then render the prepared workbook.
 */
using System.Collections.Generic;
using System.Linq;

using SelviDex.Interfaces;


namespace Mirilix.Distillery.Excel
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using Mirilix.Core.Utilities.UI.Framework;
	using Aspose.Cells;
	using Aspose.Cells.Charts;
	using Aspose.Cells.Drawing;
	using Aspose.Cells.Properties;
	using Aspose.Cells.Rendering;
	using Aspose.Cells.Rendering.PdfSecurity;
	using Aspose.Cells.Vba;
	using SelviDex;
	using Mirilix.Plugin.Localization.CoreLoc;

	/// <summary>
	/// DistilleryExcelDoc handles the building and export of the Office documents converted to PDFs and adding bookmarks.
	/// </summary>
	public class DistilleryExcelDoc : ADistilleryDoc
	{
		private Workbook _doc;
		/// <summary>
		/// Fallback image resolution and JPEG quality, used by SaveToPdf when a save fails with a
		/// file-format error.
		/// </summary>
		private const int MINIMUM_DESIRED_PPI = 300; //Dpi measurement
		private const int MINIMUM_JPEG_QUALITY = 70;
		private SheetSelection _sheetSelection;
		private string _fileName;

		/// <summary>
		/// True only when the page setup's DrawingColor value is 1; with no settings or page setup
		/// it is false.
		/// </summary>
		protected override bool BlackAndWhite
		{
			get
			{
				if (_settings == null || _settings.PageSetup == null) return false;
				return _settings.PageSetup.GetInt("DrawingColor") == 1;
			}
		}

		/// <summary>
		/// Maps each visible sheet's name to the zero-based index of its first PDF page.
		/// CalculateSheetPageNumbers fills it, so until then every page-name lookup returns false.
		/// </summary>
		private Dictionary<string, int> _sheetPageNumber = new Dictionary<string, int>();

		private const int PASSWORD_RETRY_COUNT = 3;

		/// <summary>
		/// The first load uses no password. An IncorrectPassword error switches to prompting, and
		/// any other Cells error is rethrown.
		/// </summary>
		public DistilleryExcelDoc(string pathPdf, string pathExcelFile, ConversionSettings conversionSettings, SheetSelection sheetSelection, string fileName = null)
			: base(pathPdf, conversionSettings)
		{
			var opts = new LoadOptions();
			bool isPasswordProtected = false;
			opts.MemorySetting = MemorySetting.MemoryPreference; // Take up less memory

			try
			{
				_doc = new Workbook(pathExcelFile, opts);
			}
			catch (CellsException ex)
			{
				if (ex.Code == ExceptionType.IncorrectPassword)
				{
					isPasswordProtected = true;
				}
				else
				{
					throw ex;
				}
			}

			if (isPasswordProtected)
			{
				// If every prompt is cancelled or fails, _doc stays null and the constructor stops.
				PromtForPassword(pathExcelFile, fileName);
				if (_doc == null)
				{
					throw new CellsException(ExceptionType.IncorrectPassword, "The workbook could not be opened.");
				}
			}
			_sheetSelection = sheetSelection;
			_fileName = fileName;
		}
		/// <summary>
		/// Shows the password dialog up to PASSWORD_RETRY_COUNT times. Cancel returns at once, a
		/// correct password leaves the opened workbook in _doc, and each wrong one shows a warning.
		/// The dialog is disposed on every path.
		/// </summary>
		private void PromtForPassword(string pathExcelFile, string fileName)
		{
			var dialog = new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword);
			dialog.Statement = System.IO.Path.GetFileName(fileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword;
			dialog.Prompt = CoreLoc.Translated.StrPassword + ":";
			dialog.UseSystemPasswordChar = true;
			dialog.Image = Core.Utilities.UI.Framework.DialogWinForms.DialogBoxImageEnu.Question;
			dialog.StartPosition = FormStartPosition.CenterScreen;

			try
			{
				for (int i = 0; i < PASSWORD_RETRY_COUNT; ++i)
				{

					if (dialog.ShowDialog() == DialogResult.OK)
					{
						if (Authenticate(pathExcelFile, dialog.Value))
						{
							break;
						}
						else
						{
							// Tell the user that the password is incorrect and to verify the keyboard.
							MessageBox.Show(dialog, CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
							// on 3rd attempt, abandon.
							if (i == 2) return;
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
		/// Reopens the workbook with the given password and replaces _doc only on success. A wrong
		/// password returns false, and other Cells errors propagate.
		/// </summary>
		private bool Authenticate(string pathExcelFile, string password)
		{
			try
			{
				var opts = new LoadOptions();
				opts.MemorySetting = MemorySetting.MemoryPreference; // Take up less memory
				opts.Password = password;
				_doc = new Workbook(pathExcelFile, opts);
			}
			catch (CellsException ex)
			{
				// Being thrown by cells controls output. Look at code to see reasons for this exception
				if (ex.Code == ExceptionType.IncorrectPassword) // File is protected
				{
					return false;
				}
				throw ex;
			}
			return true;
		}

		/// <summary>
		/// Renders to a memory stream using only the image resampling settings, without the
		/// bookmark, hyperlink or size options WriteAsPdf applies, and wraps the result as an
		/// Aspose.Pdf document.
		/// </summary>
		public override Aspose.Pdf.Document GenerateAsposePdf()
		{
			Log.Begin("DistilleryExcelDoc GenerateAsposePdf");
			Log.Log(null, "Settings:" + "\r\n" + _settings.ToString().Replace("\r\n", "\r\n\t"));

			var opts = new PdfSaveOptions();
			opts.SetImageResample(_settings.ImageResolution, _settings.JpegQuality);
			_doc.CalculateFormula(); //update the values bug 15134
			MemoryStream temp = new MemoryStream();
			_doc.Save(temp, opts);

			return new Aspose.Pdf.Document(temp);
		}

		public override bool WriteAsPdf(string pathPdf)
		{
			Log.Begin("DistilleryExcelDoc WriteAsPdf");
			Log.Log(null, "Settings:" + "\r\n" + _settings.ToString().Replace("\r\n", "\r\n\t"));

			var opts = new PdfSaveOptions();
			// LineQuality selects the minimum-size PDF optimization.
			if (_settings.LineQuality)
			{
				opts.OptimizationType = PdfOptimizationType.MinimumSize;
			}

			opts.SetImageResample(_settings.ImageResolution, _settings.JpegQuality);

			if (_settings.TransferBookmarks || _settings.BookmarkHyperlinks)
			{
				var bookmark = new PdfBookmarkEntry();
				bookmark.SubEntry = new System.Collections.ArrayList();
				// The root entry points at the first sheet's first cell, or at A1 when that sheet
				// has no cells.
				bookmark.Destination = _doc.Worksheets[0].Cells.FirstCell;
				if (bookmark.Destination == null)
				{
					bookmark.Destination = _doc.Worksheets[0].Cells[0, 0];
				}

				// This blank "Bookmark" is needed, as well as the contents of the tree being "subs" of this parent node.
				// It provides a lot of the indexing scheme used to properly find nodes and compute size and the likes.
				bookmark.Text = "";
				if (_settings.TransferBookmarks)
				{
					CreateBookmarksForContent(bookmark);
				}
				if (_settings.BookmarkHyperlinks)
				{
					CreateBookmarksForHyperlinks(bookmark);
				}

				// The tree is attached only when content or hyperlink bookmarks added at least one
				// child, so an empty root never reaches the PDF.
				if (bookmark.SubEntry.Count > 0)
				{
					opts.Bookmark = bookmark;
				}
			}

			if (!_settings.TransferHyperlinks)
			{
				RemoveHyperlinks();
			}

			// Records in the base class whether any sheet holds pictures; the scan stops at the
			// first one found.
			foreach (Worksheet sheet in _doc.Worksheets)
			{
				if (sheet.Pictures != null && sheet.Pictures.Count > 0)
				{
					_hasImages = true;
					break;
				}
			}
			_doc.FileName = _fileName; // for title mose
			// Formulas are recalculated only when the VBA project has no references.
			if (_doc.VbaProject.References.Count == 0) _doc.CalculateFormula(); //update the values
			try
			{
				// Only file-format errors go to the fallback save; other Cells errors
				// report failure.
				_doc.Save(pathPdf, opts);
			}
			catch (CellsException ex)
			{
				// Being thrown by cells controls output. Look at code to see reasons for this exception
				// Doc 13415
				if (ex.Code == ExceptionType.FileFormat)
				{
					//update to possible most compatible settings
					SaveToPdf(pathPdf, opts);
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Saves the workbook as PDF, retrying with the minimum image resampling settings if the save fails.
		/// </summary>
		/// <param name="pathPdf">The path where the PDF is stored.</param>
		/// <param name="opts">The PDF save options.</param>
		private void SaveToPdf(string pathPdf, PdfSaveOptions opts)
		{
			try
			{
				_doc.Save(pathPdf, opts);
			}
			catch (CellsException ex)
			{
				if (ex.Code == ExceptionType.FileFormat)
				{
					opts.SetImageResample(MINIMUM_DESIRED_PPI, MINIMUM_JPEG_QUALITY);
					_doc.Save(pathPdf, opts);
				}
				else
				{
					throw;
				}
			}
		}


		/// <summary>
		/// Applies settings from batch to actual excel objects
		/// </summary>
		public void ApplyPageSizes()
		{
			WhatToSave whatToSave = _sheetSelection.WhatToSave;
			switch (whatToSave)
			{
				case WhatToSave.AllSheets:
					foreach (Worksheet sheet in _doc.Worksheets)
					{
						ApplyPageSettingsToSheet(sheet, _doc.Worksheets.Count);
					}
					break;
				case WhatToSave.SelectedSheets:
				case WhatToSave.SelectedRange:
					foreach (Worksheet worksheet in _doc.Worksheets)
					{
						if (_sheetSelection.SelectedSheets.Contains(worksheet.Name))
						{
							ApplyPageSettingsToSheet(worksheet, _sheetSelection.SelectedSheets.Count);
						}
						else
						{
							worksheet.SetVisible(false, true);
						}
					}
					break;
			}

			CalculateSheetPageNumbers();
		}

		/// <summary>
		/// Builds root → "Worksheets" → one entry per visible sheet, and root → "Charts" → one
		/// entry per chart pointing at its upper-left cell. Each parent is created on first need,
		/// so the root's children appear in the order first met.
		/// </summary>
		private void CreateBookmarksForContent(PdfBookmarkEntry rootBookmark)
		{
			PdfBookmarkEntry worksheetParent = null;
			PdfBookmarkEntry chartParent = null;
			foreach (Worksheet worksheet in _doc.Worksheets)
			{
				if (worksheet.IsVisible)
				{
					Cell sheetDestination = FindFirstVisibleCell(worksheet);

					var bookmark = new PdfBookmarkEntry();
					bookmark.Text = worksheet.Name;
					bookmark.Destination = sheetDestination;

					if (worksheetParent == null)
					{
						worksheetParent = new PdfBookmarkEntry();
						worksheetParent.Text = "Worksheets";
						worksheetParent.Destination = sheetDestination;
						worksheetParent.SubEntry = new System.Collections.ArrayList();
						rootBookmark.SubEntry.Add(worksheetParent);
					}
					worksheetParent.SubEntry.Add(bookmark);

					foreach (Chart chart in worksheet.Charts)
					{
						var subBookmark = new PdfBookmarkEntry();
						subBookmark.Text = chart.Name;
						subBookmark.Destination = worksheet.Cells[chart.ChartObject.UpperLeftRow, chart.ChartObject.UpperLeftColumn];

						if (bookmark.SubEntry == null)
						{
							bookmark.SubEntry = new System.Collections.ArrayList();
						}

						if (chartParent == null)
						{
							chartParent = new PdfBookmarkEntry();
							chartParent.Text = "Charts";
							chartParent.Destination = sheetDestination;
							chartParent.SubEntry = new System.Collections.ArrayList();
							rootBookmark.SubEntry.Add(chartParent);
						}
						chartParent.SubEntry.Add(subBookmark);
					}
				}
			}
		}

		/// <summary>
		/// Links whose address resolves to a cell in this workbook become entries under a lazily
		/// created "Hyperlinks" parent. Every other link is queued as a (display text, address)
		/// pair for later processing.
		/// </summary>
		private void CreateBookmarksForHyperlinks(PdfBookmarkEntry rootBookmark)
		{
			PdfBookmarkEntry parent = null;
			foreach (Worksheet worksheet in _doc.Worksheets)
			{
				if (worksheet.IsVisible)
				{
					Cell sheetDestination = FindFirstVisibleCell(worksheet);

					foreach (Hyperlink link in worksheet.Hyperlinks)
					{
						Cell dest = CellFromAddress(link.Address);
						if (dest == null)
						{
							//Hyperlink wasn't referring to a local worksheet, mark it for postprocessing
							_hyperlinksToBookmark.Add(new Tuple<string, string>(link.TextToDisplay, link.Address));
						}
						else
						{
							if (parent == null)
							{
								parent = new PdfBookmarkEntry();
								parent.Text = "Hyperlinks";
								parent.Destination = sheetDestination;
								parent.SubEntry = new System.Collections.ArrayList();
								rootBookmark.SubEntry.Add(parent);
							}

							var bookmark = new PdfBookmarkEntry();
							bookmark.Text = link.TextToDisplay;
							bookmark.Destination = dest;
							parent.SubEntry.Add(bookmark);
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts at the first used cell and moves right past hidden columns, then down past hidden
		/// rows, at most six steps each. For example, with first cell B2, columns B and C hidden
		/// and row 2 hidden, the result is D3. An empty sheet gives A1.
		/// </summary>
		private Cell FindFirstVisibleCell(Worksheet sheet)
		{
			Cell firstCell = sheet.Cells.FirstCell;
			if (firstCell == null) return sheet.Cells[0, 0];

			int cnt = 6;  // skip at most six hidden columns
			for (; sheet.Cells.Columns[firstCell.Column].IsHidden && cnt-- > 0; firstCell = sheet.Cells[firstCell.Row, firstCell.Column + 1]) { }

			cnt = 6;      // and at most six hidden rows
			for (; sheet.Cells.Rows[firstCell.Row].IsHidden && cnt-- > 0; firstCell = sheet.Cells[firstCell.Row + 1, firstCell.Column]) { }

			return firstCell;
		}

		/// <summary>
		/// For example, "'Sheet 1'!B4" splits into "'Sheet 1'" and "B4", the quotes are trimmed and
		/// cell B4 of Sheet 1 is returned. An address with no '!' or more than one '!' gives null.
		/// </summary>
		private Cell CellFromAddress(string address)
		{
			//Split the address into sheet name and the locator "FOO!BAR"
			string[] parts = address.Split('!');
			if (parts.Length != 2)
			{
				return null;
			}

			//Trim quotes from the worksheet name
			Worksheet sheet = _doc.Worksheets[parts[0].Trim('\'')];
			//If not a local worksheet, can't mark up this address
			if (sheet == null)
			{
				return null;
			}

			//Otherwise get the range
			return sheet.Cells[parts[1]];
		}

		/// <summary>
		/// Delete hyperlinks in the excel doc
		/// </summary>
		private void RemoveHyperlinks()
		{
			// Clears the hyperlink collections in place, so this also affects any later use of the
			// workbook.
			foreach (Worksheet sheet in _doc.Worksheets)
			{
				sheet.Hyperlinks.Clear();
			}
		}

		/// <summary>
		/// Leaves the options untouched unless permissions or owner protection is enabled. With
		/// permissions enabled each flag comes from the settings; with only owner protection every
		/// permission is granted.
		/// </summary>
		private void SetSecurityOptions(PdfSaveOptions opts)
		{
			if (_settings.HasPermissionsEnable || _settings.HasOwnerEnable)
			{
				opts.SecurityOptions = new PdfSecurityOptions();
				opts.SecurityOptions.OwnerPassword = _settings.PermissionsPassword;
				if (_settings.HasPermissionsEnable)
				{
					opts.SecurityOptions.UserPassword = _settings.OwnerPassword;
					opts.SecurityOptions.AnnotationsPermission = _settings.HasAnnotationsPermission;
					opts.SecurityOptions.ExtractContentPermission = _settings.HasCopyPermission;
					opts.SecurityOptions.PrintPermission = _settings.HasEnablePrintingPermission;
					opts.SecurityOptions.FullQualityPrintPermission = _settings.HasPrintQualityPermission;
					opts.SecurityOptions.ModifyDocumentPermission = _settings.HasModifyPermission;
					opts.SecurityOptions.AssembleDocumentPermission = _settings.HasInsertPermission;
					opts.SecurityOptions.FillFormsPermission = _settings.HasSignPermission;
				}
				else
				{
					opts.SecurityOptions.AnnotationsPermission = true;
					opts.SecurityOptions.ExtractContentPermission = true;
					opts.SecurityOptions.PrintPermission = true;
					opts.SecurityOptions.FullQualityPrintPermission = true;
					opts.SecurityOptions.ModifyDocumentPermission = true;
					opts.SecurityOptions.AssembleDocumentPermission = true;
					opts.SecurityOptions.FillFormsPermission = true;
				}

			}
		}

		/// <summary>
		/// Maps 0 to Displayed, 1 to Blank, 2 to Dashes and 3 to NA; any other value falls back to
		/// Blank.
		/// </summary>
		private PrintErrorsType OfficeToAsposePrintErrorType(int officePrintErrorType)
		{
			PrintErrorsType asposePrintErrorType = PrintErrorsType.PrintErrorsBlank;
			switch (officePrintErrorType)
			{
				case 0: // Displayed
					asposePrintErrorType = PrintErrorsType.PrintErrorsDisplayed;
					break;
				case 1: // Blank
					asposePrintErrorType = PrintErrorsType.PrintErrorsBlank;
					break;
				case 2: // Dashes
					asposePrintErrorType = PrintErrorsType.PrintErrorsDash;
					break;
				case 3: // NA
					asposePrintErrorType = PrintErrorsType.PrintErrorsNA;
					break;
			}

			return asposePrintErrorType;
		}

		/// <summary>
		/// With more than one sheet, key becomes " (Sheet1)" for a sheet named Sheet1. When
		/// UsePageSetup is 0, suffix takes the same value, so per-sheet entries such as
		/// "PaperMarginTop (Sheet1)" are read instead of the shared ones. Page-break entries always
		/// use key, and with a single sheet both key and suffix are empty.
		/// </summary>
		private void ApplyPageSettingsToSheet(Worksheet sheet, int sheetsCount)
		{
			string suffix = string.Empty;
			string key = string.Empty;
			if (sheetsCount > 1)
			{
				key = " (" + sheet.Name + ")";
				if (_settings != null && _settings.PageSetup != null && _settings.PageSetup.GetInt("UsePageSetup") == 0)
				{
					suffix = key;
				}
			}

			// Panes are unfrozen and splits removed even when the method returns early below.
			sheet.UnFreezePanes();
			sheet.RemoveSplit();

			PageSetup pageSetup = sheet.PageSetup;
			if (pageSetup == null) return;
			if (_settings == null || _settings.PageSetup == null) return;

			int paperSize = _settings.PageSetup.GetInt("UndefinedPaperSize" + suffix);

			// A negative value keeps the sheet's own paper size.
			if (paperSize >= 0)
			{
				pageSetup.PaperSize = (PaperSizeType)paperSize;
			}

			// Margins are stored in points, so 36 becomes 0.5 inch.
			pageSetup.BottomMarginInch = _settings.PageSetup.GetDouble("PaperMarginBottom" + suffix) / 72.0;
			pageSetup.TopMarginInch = _settings.PageSetup.GetDouble("PaperMarginTop" + suffix) / 72.0;
			pageSetup.RightMarginInch = _settings.PageSetup.GetDouble("PaperMarginRight" + suffix) / 72.0;
			pageSetup.LeftMarginInch = _settings.PageSetup.GetDouble("PaperMarginLeft" + suffix) / 72.0;
			pageSetup.FooterMarginInch = _settings.PageSetup.GetDouble("PaperMarginFooter" + suffix) / 72.0;
			pageSetup.HeaderMarginInch = _settings.PageSetup.GetDouble("PaperMarginHeader" + suffix) / 72.0; ;

			int printComments = _settings.PageSetup.GetInt("PrintComments" + suffix);

			// -4142 prints no comments and also deletes the sheet's comments, 1 prints them at the
			// sheet end and 16 prints them in place; any other value keeps the sheet's setting.
			switch (printComments)
			{
				case -4142: // No comments
					pageSetup.PrintComments = PrintCommentsType.PrintNoComments;
					sheet.Comments?.Clear();
					break;
				case 1: //end of sheet
					pageSetup.PrintComments = PrintCommentsType.PrintSheetEnd;
					break;
				case 16: // as displayed on sheet
					pageSetup.PrintComments = PrintCommentsType.PrintInPlace;
					break;
				default:
					break;
			}

			var printErrors = OfficeToAsposePrintErrorType(_settings.PageSetup.GetInt("PrintCellErrors" + suffix));

			pageSetup.PrintErrors = printErrors;
			pageSetup.PrintGridlines = _settings.PageSetup.GetBool("PrintGridlines" + suffix);

			if (_sheetSelection.WhatToSave == WhatToSave.SelectedRange)
			{
				pageSetup.PrintArea = _sheetSelection.SelectedRange;
			}
			#region Paper Size


			// A custom plot size overrides the paper size set above, but only when MediaName
			// matches an entry in ExcelPaperSizes. Orientation changes only for values 1
			// (portrait) and 2 (landscape).
			if (_settings.PageSetup.GetInt("PlotSizeType") == 1)
			{
				#region Custom Paper Size
				int pageOrientation = _settings.PageSetup.GetInt("PageOrientation");

				string currentPaperSize = _settings.PageSetup.GetString("MediaName");

				//Aspose cells does not support owt settings of landscape. In this case
				//need to map the current paper size to aspose constant and set that
				//Owt uses landscape tall paper sizes

				var size = OfficePageSettings.ExcelPaperSizes
										.Where(x => x.MediaName == currentPaperSize)
										.FirstOrDefault();

				if (size != null)
				{
					pageSetup.PaperSize = (PaperSizeType)size.ID;


					switch (pageOrientation)
					{
						case 1:
							pageSetup.Orientation = PageOrientationType.Portrait;
							break;
						case 2:
							pageSetup.Orientation = PageOrientationType.Landscape;
							break;
					}
				}
			}
			#endregion
			#endregion

			// Zoom mode zeroes the fit-to-page counts and uses the percentage. Fit mode resets
			// zoom to 100, so only one scaling method is active.
			if (_settings.PageSetup.GetBool("UseZoom" + suffix))
			{
				pageSetup.FitToPagesWide = 0;
				pageSetup.FitToPagesTall = 0;
				pageSetup.Zoom = _settings.PageSetup.GetInt("Zoom" + suffix);
				pageSetup.IsPercentScale = true;
			}
			else
			{
				pageSetup.FitToPagesWide = _settings.PageSetup.GetInt("FitToPagesWide" + suffix);
				pageSetup.FitToPagesTall = _settings.PageSetup.GetInt("FitToPagesTall" + suffix);
				pageSetup.Zoom = 100;
				pageSetup.IsPercentScale = false;
			}

			object horzBreaks = _settings.PageSetup.Get("HorizonatalBreaks" + key);
			object vertBreaks = _settings.PageSetup.Get("VerticalBreaks" + key);

			var pageSetter = new ZoomManager(horzBreaks, vertBreaks);
			pageSetter.FitAsposeSheetToExcelPages(sheet);
			// A header or footer failure is logged and ignored, so the page settings already
			// applied to the sheet are kept.
			try
			{
				var headerFooterManager = new HeaderFooterManager();
				headerFooterManager.AdjustHeaderFooter(sheet);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Debug("HeaderFooterManager.AdjustHeaderFooter", "Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Lists each custom document property's name and its value as text.
		/// </summary>
		protected override List<Tuple<string, string>> CustomProperties
		{
			get
			{
				var properties = new List<Tuple<string, string>>();
				foreach (DocumentProperty property in _doc.CustomDocumentProperties)
				{
					properties.Add(new Tuple<string, string>(property.Name, property.Value.ToString()));
				}
				return properties;
			}
		}

		/// <summary>
		/// Returns false for a sheet missing from the page map; otherwise it forwards to the
		/// page-index overload with that sheet's first page.
		/// </summary>
		public override bool DoAddFileAttach(string pageName, double x, double y, string fileName, bool isHidden)
		{
			return _sheetPageNumber.ContainsKey(pageName) && DoAddFileAttach(_sheetPageNumber[pageName], x, y, fileName, isHidden);
		}

		public override bool DoAddStamp(string fileName, string pageName, float x, float y, float opacity, int blendMode, float rotation, float scale)
		{
			return _sheetPageNumber.ContainsKey(pageName) && DoAddStamp(fileName, _sheetPageNumber[pageName], x, y, opacity, blendMode, rotation, scale);
		}

		public override bool DoAddDigSig(string pageName, double x1, double y1, double x2, double y2, string name, string description)
		{
			return _sheetPageNumber.ContainsKey(pageName) && DoAddDigSig(_sheetPageNumber[pageName], x1, y1, x2, y2, name, description);
		}

		/// <summary>
		/// Builds a running total of printed pages. For example, visible Sheet1 with 3 print pages
		/// maps to 0, hidden Sheet2 is skipped and Sheet3 maps to 3. Existing entries are
		/// overwritten on a repeat call, not cleared.
		/// </summary>
		private void CalculateSheetPageNumbers()
		{
			int index = 0;
			foreach (Worksheet sheet in _doc.Worksheets)
			{
				if (sheet.IsVisible)
				{
					_sheetPageNumber[sheet.Name] = index;

					ImageOrPrintOptions printOpts = new ImageOrPrintOptions();
					CellArea[] pageBreaks = sheet.GetPrintingPageBreaks(printOpts);
					index += pageBreaks.Count();
				}
			}
		}

		/// <summary>
		/// Counts worksheets, hidden ones included, not rendered PDF pages.
		/// </summary>
		public override int NumPages
		{
			get { return _doc.Worksheets.Count(); }
		}

		/// <summary>
		/// Names of all worksheets in workbook order, hidden ones included.
		/// </summary>
		public override List<string> Pages
		{
			get { return _doc.Worksheets.Select(ws => ws.Name).ToList(); }
		}

		/// <summary>
		/// Native value 1 maps to 0, and every other value maps to 1.
		/// </summary>
		protected override int NativeToBBOrientation(int orientation)
		{
			switch (orientation)
			{
				case 1:
					return 0;
				default:
					return 1;
			}
		}
	}
}
