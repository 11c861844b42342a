using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DradeZa;
using Microsoft.Office.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Office;
using Excel = Microsoft.Office.Interop.Excel;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// The workbook's live links to PDF quantities: the Excel side of the links whose values Revu measures.
	/// <para>The workbook keeps its links itself: the file set's GUID and each link's GUID (under "BbLiveLink|cell name")
	/// in its custom document properties, the cell a link fills as a defined name, and the links XML that it shares
	/// with Revu (ExcelUtil's main links file in the user-data folder) in further custom properties, so that the
	/// links travel with the workbook. Revu watches that XML, measures the linked markups and writes each PDF's data
	/// file beside it; the live-link timer reads those files back into the linked cells.</para>
	/// </summary>
	public class NorveRelAPIManager
	{
		#region Constants
		internal const string FILESET_PROPERTY = "BbFileSetGUID";
		internal const string LIVE_REFRESH_PROPERTY = "BbLiveRefresh";
		/// <summary>Prefix of the properties that hold the links XML, 255 characters each (Excel's limit for a text property).</summary>
		internal const string LINKS_XML_PROPERTY = "BbLiveLinksXml";
		private const int PROPERTY_TEXT_LIMIT = 255;
		private const string LINK_PROPERTY_PREFIX = BbLiveLinkItem.BB_LIVE_LINK + BbLiveLinkItem.BB_LINK_DELIMITER_STR;
		private const int LIVE_LINK_INTERVAL = 1000;
		private const string REVU_PROCESS_NAME = "Revu";
		private const string EXCEL_PROG_ID = "Excel.Application";
		private const string GENERAL_FORMAT = "General";

		/// <summary>The measurements a link can total; Revu's link data knows these columns.</summary>
		private static readonly string[] PRIMARY_MEASURE_TYPES = { "Length", "Area", "Volume", "Wall Area", "Measurement Width", "Measurement Height", "Count" };
		#endregion

		#region Workbook state
		private static Excel.Application _excelApp;
		private static ILogger _log;
		private static Documents _tempDocuments;

		/// <summary>The workbook whose links are loaded.</summary>
		public static Excel.Workbook _excelBook;

		private static readonly List<BbLiveLinkItem> _liveLinks = new List<BbLiveLinkItem>();
		private static readonly List<PageRangeLiteDocItem> _workbookPdfFiles = new List<PageRangeLiteDocItem>();
		private static Dictionary<string, List<string>> _filterData;
		#endregion

		private readonly Timer _liveLinkTimer;

		public NorveRelAPIManager()
		{
			_liveLinkTimer = new Timer { Interval = LIVE_LINK_INTERVAL };
			_liveLinkTimer.Tick += LiveLinkTimer_Tick;

			Excel.Application app = ExcelApplication;
			if (app == null)
			{
				throw new InvalidOperationException("Excel is not running.");
			}
			app.WorkbookActivate += ExcelApp_WorkbookActivate;
			LoadWorkbook(app.ActiveWorkbook);
		}

		#region Static members

		public static ILogger log
		{
			get { return _log ?? (_log = UtilitiesFactory.Worker.GetLogger()); }
			set { _log = value; }
		}

		/// <summary>
		/// The Excel that runs the add-in: the running Excel registered with the system, unless it was handed over.
		/// </summary>
		public static Excel.Application ExcelApplication
		{
			get
			{
				if (_excelApp == null)
				{
					try
					{
						_excelApp = Marshal.GetActiveObject(EXCEL_PROG_ID) as Excel.Application;
					}
					catch (Exception ex)
					{
						log.Err("ExcelApplication", "No running Excel found", ex);
					}
				}
				return _excelApp;
			}
			set { _excelApp = value; }
		}

		/// <summary>The links of the loaded workbook, one a linked cell.</summary>
		public static List<BbLiveLinkItem> LiveLinks
		{
			get { return _liveLinks; }
		}

		/// <summary>The PDFs of the workbook's file set, opened in the temporary documents.</summary>
		public static List<PageRangeLiteDocItem> WorkbookPdfFiles
		{
			get { return _workbookPdfFiles; }
		}

		/// <summary>The documents the file set's PDFs are opened in, apart from any that Revu shows.</summary>
		public static Documents TempDocuments
		{
			get { return _tempDocuments ?? (_tempDocuments = new Documents()); }
		}

		/// <summary>
		/// The markup properties a link can filter on, with the values the file set's markups have, keyed by the
		/// name shown (translated where the column lookup knows it). Null until they are read.
		/// </summary>
		public static Dictionary<string, List<string>> FilterData
		{
			get { return _filterData; }
		}

		public static IEnumerable<string> PrimaryMeasureTypes
		{
			get { return PRIMARY_MEASURE_TYPES; }
		}

		public static bool IsRevuRunning
		{
			get
			{
				try
				{
					return Process.GetProcessesByName(REVU_PROCESS_NAME).Length > 0;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		private static string WorkbookName
		{
			get { return _excelBook?.FullName; }
		}

		private static string FileSetGUID
		{
			get { return GetProperty(FILESET_PROPERTY); }
		}

		/// <summary>
		/// Reads the filter values of the file set's markups from the PDFs' data files and adds those not known yet.
		/// True when any were added.
		/// </summary>
		public static bool AugmentLiveFilterData()
		{
			bool added = false;
			if (_filterData == null)
			{
				_filterData = new Dictionary<string, List<string>>();
				added = true;
			}
			if (_excelBook == null || string.IsNullOrEmpty(FileSetGUID))
			{
				return added;
			}

			string error;
			Dictionary<string, List<string>> filters = ExcelUtil.RefreshLiveFilters(WorkbookName, FileSetGUID, out error);
			if (!string.IsNullOrEmpty(error))
			{
				log.Err("AugmentLiveFilterData", error, null);
			}
			if (filters == null)
			{
				return added;
			}

			foreach (KeyValuePair<string, List<string>> filter in filters)
			{
				string key = ExcelUtil.ShortenUserDefinedKey(filter.Key);
				if (ExcelUtil.IgnoreColumnKeys.Contains(key) || PRIMARY_MEASURE_TYPES.Contains(key))
				{
					continue;
				}
				key = DisplayKey(key);

				List<string> values;
				if (!_filterData.TryGetValue(key, out values))
				{
					values = new List<string>();
					_filterData.Add(key, values);
					added = true;
				}
				foreach (string value in filter.Value)
				{
					string shown = string.IsNullOrEmpty(value) ? CoreLoc.Translated.FilterBlank : value;
					if (!values.Contains(shown))
					{
						values.Add(shown);
						added = true;
					}
				}
			}
			return added;
		}

		/// <summary>
		/// Whether the workbook defines the name already (Excel's names ignore case).
		/// </summary>
		public static bool CellNameExists(string pCellName)
		{
			return FindName(pCellName) != null;
		}

		/// <summary>
		/// Names the active cell; false when Excel refuses the name (a cell reference, spaces, a leading digit, ...).
		/// </summary>
		public static bool TrySetCellName(string pCellName)
		{
			try
			{
				Excel.Range cell = ExcelApplication?.ActiveCell;
				if (cell == null || string.IsNullOrWhiteSpace(pCellName))
				{
					return false;
				}
				cell.Name = pCellName;
				return FindName(pCellName) != null;
			}
			catch (Exception ex)
			{
				log.Err("TrySetCellName", pCellName, ex);
				return false;
			}
		}

		/// <summary>
		/// The cell the link's name refers to when it is on the given sheet, else null; the link shows its address.
		/// </summary>
		public static Excel.Range LocateRange(BbLiveLinkItem pLinkItem, Excel.Worksheet pSheet)
		{
			if (pLinkItem == null || pSheet == null)
			{
				return null;
			}
			try
			{
				Excel.Name name = FindName(pLinkItem.CellName);
				Excel.Range range = name?.RefersToRange;
				if (range == null || range.Worksheet == null || range.Worksheet.Name != pSheet.Name)
				{
					return null;
				}
				pLinkItem.SetCellCoordinates(Address(range));
				return range;
			}
			catch (Exception ex)
			{
				log.Err("LocateRange", pLinkItem.CellName, ex);
				return null;
			}
		}

		/// <summary>
		/// Opens a PDF of the file set in the temporary documents, with its page range ("type|pages" as the file set
		/// keeps it; null or empty for all pages).
		/// </summary>
		public static PageRangeLiteDocItem OpenDocument(string pFileName, string pPageRange)
		{
			Documents.DocumentOpenResultEnu result;
			Document doc = TempDocuments.Open(pFileName, true, out result);
			if (doc == null || result != Documents.DocumentOpenResultEnu.Success)
			{
				log.Err("OpenDocument", pFileName + ": " + result, null);
				if (doc != null)
				{
					TempDocuments.Close(doc, false, false, false);
				}
				return null;
			}

			var item = new PageRangeLiteDocItem(doc, null, -1, false);
			item.UNCFilename = WebUtilInfo.GetUNCPath(Path.GetFullPath(pFileName));
			ApplyPageRange(item, pPageRange);
			return item;
		}

		/// <summary>
		/// Closes a document of the file set and drops it from the file set. With pPrompt, a document with unsaved
		/// changes is closed only if the user agrees.
		/// </summary>
		public static void CloseWorkbookDocument(PageRangeLiteDocItem pItem, bool pPrompt)
		{
			if (pItem == null)
			{
				return;
			}
			Document doc = pItem.Document;
			if (pPrompt && doc != null && doc.IsDirty &&
			    MessageBox.Show(CoreLoc.Translated.StrRemoveConfirm, CoreLoc.Translated.StrRemoveCaption, MessageBoxButtons.YesNo) != DialogResult.Yes)
			{
				return;
			}

			_workbookPdfFiles.Remove(pItem);
			// Another row may show the same document; it stays open then.
			if (doc != null && !_workbookPdfFiles.Any(i => i.Document == doc))
			{
				(doc.Documents ?? TempDocuments).Close(doc, false, false, false);
			}
		}

		#endregion

		#region Live refresh

		/// <summary>Whether the timer that reads Revu's data into the linked cells runs.</summary>
		public bool LiveRefreshEnabled
		{
			get { return _liveLinkTimer.Enabled; }
		}

		/// <summary>
		/// Starts reading Revu's data into the linked cells. pRefreshNow reads it at once; pKeepWorkbookSetting leaves
		/// links that the workbook keeps suspended as they are (on opening), otherwise the workbook keeps them live.
		/// </summary>
		public void StartLiveLinkTimer(bool pRefreshNow, bool pKeepWorkbookSetting)
		{
			if (_excelBook == null)
			{
				return;
			}
			if (pKeepWorkbookSetting && GetProperty(LIVE_REFRESH_PROPERTY) == bool.FalseString)
			{
				return;
			}
			if (!pKeepWorkbookSetting)
			{
				SetProperty(LIVE_REFRESH_PROPERTY, bool.TrueString);
			}

			ExcelUtil.ClearEfficiencyCaches(false);
			_liveLinkTimer.Start();
			if (pRefreshNow)
			{
				RefreshAllLinks();
			}
		}

		/// <summary>
		/// Suspends the links: the cells keep their values, and the workbook keeps them suspended.
		/// </summary>
		public void StopLiveLinkTimer()
		{
			_liveLinkTimer.Stop();
			if (_excelBook != null)
			{
				SetProperty(LIVE_REFRESH_PROPERTY, bool.FalseString);
			}
		}

		/// <summary>
		/// Stops the timer and lets go of Excel's events when the add-in unloads; the workbook keeps its setting.
		/// </summary>
		public void Release()
		{
			_liveLinkTimer.Stop();
			_liveLinkTimer.Dispose();
			Excel.Application app = ExcelApplication;
			if (app != null)
			{
				app.WorkbookActivate -= ExcelApp_WorkbookActivate;
			}
		}

		private void LiveLinkTimer_Tick(object sender, EventArgs e)
		{
			List<string> modifiedPdfs;
			bool networkPdfChanged = ExcelUtil.WasNetworkPdfModified(out modifiedPdfs);
			if (ExcelUtil.WasXmlModified() || networkPdfChanged)
			{
				RefreshAllLinks();
			}
		}

		/// <summary>
		/// Writes each link's total from the PDFs' data files into its cell.
		/// </summary>
		internal static void RefreshAllLinks()
		{
			foreach (BbLiveLinkItem link in _liveLinks.ToList())
			{
				Excel.Range range = LocateRange(link, GetSheet(link.SheetName));
				if (range != null)
				{
					RefreshLink(link, range);
				}
			}
		}

		private static void RefreshLink(BbLiveLinkItem pLinkItem, Excel.Range pRange)
		{
			if (pLinkItem.IsLinkBroken || _excelBook == null)
			{
				return;
			}
			CompleteDataItem data;
			string error;
			if (!ExcelUtil.RefreshLinkData(WorkbookName, pLinkItem, out data, out error) || data == null)
			{
				if (!string.IsNullOrEmpty(error))
				{
					log.Err("RefreshLink", pLinkItem.CellName + ": " + error, null);
				}
				return;
			}

			if (!string.IsNullOrEmpty(data.ErrorMessage))
			{
				pRange.Value2 = data.ErrorMessage;
				return;
			}

			// The cell keeps the number, for formulas; units and quantity are shown by its number format.
			var suffix = new StringBuilder();
			if (pLinkItem.ShowUnits && !string.IsNullOrEmpty(data.Units))
			{
				suffix.Append(' ').Append(data.Units);
			}
			if (pLinkItem.ShowQuantities)
			{
				suffix.Append(" (").Append(data.Quantity.ToString(CultureInfo.InvariantCulture)).Append(')');
			}
			pRange.NumberFormat = suffix.Length == 0 ? GENERAL_FORMAT : GENERAL_FORMAT + "\"" + suffix.Replace("\"", string.Empty) + "\"";
			pRange.Value2 = (double)data.DecimalDataValue;
			pLinkItem.RefreshDisplay();
		}

		#endregion

		#region Workbook

		private void ExcelApp_WorkbookActivate(Excel.Workbook pWorkbook)
		{
			if (pWorkbook == null || ReferenceEquals(pWorkbook, _excelBook))
			{
				return;
			}
			try
			{
				_liveLinkTimer.Stop();
				LoadWorkbook(pWorkbook);
				if (bbWorkbookPropertiesExists() && _liveLinks.Count > 0 && ReconnectOpenDocuments())
				{
					StartLiveLinkTimer(false, true);
				}
			}
			catch (Exception ex)
			{
				log.Err("WorkbookActivate", "", ex);
			}
		}

		/// <summary>
		/// Takes the workbook's links: its links XML goes back to the links file that Revu reads, and a link is
		/// listed for each link property.
		/// </summary>
		private static void LoadWorkbook(Excel.Workbook pWorkbook)
		{
			CloseFileSet();
			_liveLinks.Clear();
			_filterData = null;
			_excelBook = pWorkbook;
			ExcelUtil.ClearEfficiencyCaches();
			if (_excelBook == null)
			{
				return;
			}

			string linksXml = ReadChunkedProperty(LINKS_XML_PROPERTY);
			if (!string.IsNullOrEmpty(linksXml))
			{
				ExcelUtil.WriteXmlFromExcel(WorkbookName, linksXml);
			}
			LoadLinks();
		}

		private static void LoadLinks()
		{
			_liveLinks.Clear();
			// the link GUIDs by sheet, each with its cell name
			var linksBySheet = new Dictionary<string, Dictionary<string, string>>();
			foreach (DocumentProperty property in Properties())
			{
				if (property.Name == null || !property.Name.StartsWith(LINK_PROPERTY_PREFIX, StringComparison.Ordinal))
				{
					continue;
				}
				string cellName = property.Name.Substring(LINK_PROPERTY_PREFIX.Length);
				string linkGuid = Convert.ToString(property.Value, CultureInfo.InvariantCulture);
				Excel.Range range = FindName(cellName)?.RefersToRange;
				string sheetName = range?.Worksheet?.Name ?? string.Empty;

				Dictionary<string, string> links;
				if (!linksBySheet.TryGetValue(sheetName, out links))
				{
					links = new Dictionary<string, string>();
					linksBySheet.Add(sheetName, links);
				}
				links[linkGuid] = cellName;
			}

			foreach (KeyValuePair<string, Dictionary<string, string>> sheetLinks in linksBySheet)
			{
				string error;
				List<BbLiveLinkItem> items = ExcelUtil.BuildLinkList(WorkbookName, sheetLinks.Key, sheetLinks.Value, out error);
				if (items == null)
				{
					log.Err("LoadLinks", error, null);
					continue;
				}
				foreach (BbLiveLinkItem item in items)
				{
					if (string.IsNullOrEmpty(sheetLinks.Key))
					{
						item.IsLinkBroken = true;
						item.RefreshDisplay();
					}
					else
					{
						LocateRange(item, GetSheet(item.SheetName));
					}
					_liveLinks.Add(item);
				}
			}
		}

		/// <summary>
		/// Copies the links file that Revu shares into the workbook's properties, so that the workbook keeps it.
		/// </summary>
		private static void StoreLinksXml()
		{
			if (_excelBook == null)
			{
				return;
			}
			WriteChunkedProperty(LINKS_XML_PROPERTY, ExcelUtil.ReadXmlForExcel(WorkbookName));
		}

		/// <summary>Whether the workbook has a file set of live links.</summary>
		public bool bbWorkbookPropertiesExists()
		{
			return _excelBook != null && !string.IsNullOrEmpty(FileSetGUID);
		}

		/// <summary>
		/// Opens the PDFs of the workbook's file set that are not open yet. Files that are gone are offered to be
		/// located or removed. True when the file set has PDFs open.
		/// </summary>
		public bool ReconnectOpenDocuments()
		{
			if (!bbWorkbookPropertiesExists())
			{
				return false;
			}

			string error;
			Dictionary<string, string> files = ExcelUtil.GetDefaultFileList(WorkbookName, FileSetGUID, out error);
			if (!string.IsNullOrEmpty(error))
			{
				log.Err("ReconnectOpenDocuments", error, null);
			}

			var missing = new List<string>();
			foreach (KeyValuePair<string, string> file in files)
			{
				if (IsInFileSet(file.Key))
				{
					continue;
				}
				if (!File.Exists(file.Key))
				{
					missing.Add(file.Key);
					continue;
				}
				PageRangeLiteDocItem item = OpenDocument(file.Key, file.Value);
				if (item != null)
				{
					_workbookPdfFiles.Add(item);
				}
			}

			if (missing.Count > 0)
			{
				ReconcileFiles(missing, files);
			}

			_filterData = null;
			AugmentLiveFilterData();
			return _workbookPdfFiles.Count > 0;
		}

		private void ReconcileFiles(List<string> pMissing, Dictionary<string, string> pPageRanges)
		{
			using (var dialog = new DialogReconcileFiles(pMissing, true))
			{
				dialog.ShowDialog(Owner);
				if (!dialog.FileListDirty)
				{
					return;
				}
				foreach (string path in dialog.ReplacementPaths)
				{
					string old = pMissing.FirstOrDefault(m => string.Compare(Path.GetFileName(m), Path.GetFileName(path), true) == 0);
					PageRangeLiteDocItem item = OpenDocument(path, old != null ? pPageRanges[old] : null);
					if (item != null)
					{
						_workbookPdfFiles.Add(item);
					}
				}
				// The file set is rewritten only when every missing file was located or removed, so that none is
				// dropped unasked.
				if (dialog.AddressedAllFiles)
				{
					SaveFileSet();
				}
			}
		}

		private static bool IsInFileSet(string pPath)
		{
			string unc = WebUtilInfo.GetUNCPath(pPath);
			return _workbookPdfFiles.Any(i => string.Compare(i.UNCFilename, unc, true) == 0);
		}

		private static void CloseFileSet()
		{
			foreach (PageRangeLiteDocItem item in _workbookPdfFiles.ToList())
			{
				CloseWorkbookDocument(item, false);
			}
			_workbookPdfFiles.Clear();
		}

		/// <summary>
		/// Writes the file set (each PDF with its page range) to the links file and into the workbook.
		/// </summary>
		private static bool SaveFileSet()
		{
			string fileSetGuid = FileSetGUID;
			if (string.IsNullOrEmpty(fileSetGuid))
			{
				fileSetGuid = ExcelUtil.GetNewGUIDNoBraces();
				SetProperty(FILESET_PROPERTY, fileSetGuid);
			}

			var files = new Dictionary<string, string>();
			foreach (PageRangeLiteDocItem item in _workbookPdfFiles)
			{
				files[item.UNCFilename] = PageRangeText(item);
				item.IsDirty = false;
			}

			string error;
			bool saved = ExcelUtil.SaveDefaultFileList(WorkbookName, fileSetGuid, files, true, out error);
			if (!saved)
			{
				log.Err("SaveFileSet", error, null);
			}
			StoreLinksXml();
			ExcelUtil.ClearEfficiencyCaches();
			_filterData = null;
			AugmentLiveFilterData();
			return saved;
		}

		#endregion

		#region Commands

		/// <summary>
		/// The file set's PDFs and their page ranges.
		/// </summary>
		public void SelectFiles()
		{
			SelectFiles(true);
		}

		private bool SelectFiles(bool pZeroFilesAllowable)
		{
			if (_excelBook == null)
			{
				return false;
			}
			using (var dialog = new DialogCreateFileSet(pZeroFilesAllowable))
			{
				if (dialog.ShowDialog(Owner) != DialogResult.OK)
				{
					return false;
				}
				if (dialog.FileListDirty || _workbookPdfFiles.Any(i => i.IsDirty))
				{
					SaveFileSet();
				}
			}
			return _workbookPdfFiles.Count > 0;
		}

		/// <summary>
		/// Links the active cell to a total of the file set's markups; the file set is chosen first if the workbook
		/// has none.
		/// </summary>
		public void CreateWorksheetPropertyLink()
		{
			try
			{
				Excel.Range cell = ExcelApplication?.ActiveCell;
				if (cell == null || _excelBook == null)
				{
					return;
				}
				if (!bbWorkbookPropertiesExists() || _workbookPdfFiles.Count == 0)
				{
					if (!(bbWorkbookPropertiesExists() && ReconnectOpenDocuments()) && !SelectFiles(false))
					{
						return;
					}
				}
				if (_filterData == null)
				{
					AugmentLiveFilterData();
				}

				using (var dialog = new DialogCreateNewLink(CellNameOf(cell), false))
				{
					if (dialog.ShowDialog(Owner) != DialogResult.OK)
					{
						return;
					}

					Tuple<bool, int, bool, bool> preferences = ExcelUtil.Preferences;
					var link = new BbLiveLinkItem(cell.Worksheet.Name, FileSetPdfPaths(), EnglishKey(dialog.MeasureType), dialog.CellName,
						ExcelUtil.GetNewGUIDNoBraces(), FileSetGUID, dialog.Filters,
						preferences != null && preferences.Item1, preferences != null && preferences.Item3, preferences != null && preferences.Item4);
					AddLink(link, cell);
				}
			}
			catch (Exception ex)
			{
				log.Err("CreateWorksheetPropertyLink", "", ex);
			}
		}

		/// <summary>
		/// Changes the measurement and filters of the active cell's link.
		/// </summary>
		public void EditWorksheetPropertyLink()
		{
			try
			{
				Excel.Range cell = ExcelApplication?.ActiveCell;
				BbLiveLinkItem link = LinkAt(cell);
				if (link == null)
				{
					return;
				}
				if (_filterData == null)
				{
					AugmentLiveFilterData();
				}

				using (var dialog = new DialogCreateNewLink(link.CellName, true))
				{
					dialog.LoadExistingLinkData(link);
					if (dialog.ShowDialog(Owner) != DialogResult.OK)
					{
						return;
					}
					link.EditLinkItem(link.PdfPath, EnglishKey(dialog.MeasureType), link.CellName, dialog.Filters,
						link.BbFormatting, link.ShowUnits, link.ShowQuantities);
				}

				string error = ExcelUtil.EditLink(WorkbookName, link);
				if (!string.IsNullOrEmpty(error))
				{
					log.Err("EditWorksheetPropertyLink", error, null);
					return;
				}
				StoreLinksXml();
				RefreshLink(link, cell);
			}
			catch (Exception ex)
			{
				log.Err("EditWorksheetPropertyLink", "", ex);
			}
		}

		/// <summary>
		/// Removes the active cell's link; the cell keeps its last value.
		/// </summary>
		public void RemoveWorksheetPropertyLink()
		{
			try
			{
				Excel.Range cell = ExcelApplication?.ActiveCell;
				BbLiveLinkItem link = LinkAt(cell);
				if (link != null)
				{
					RemoveLinkHelper(link, cell, false, true);
				}
			}
			catch (Exception ex)
			{
				log.Err("RemoveWorksheetPropertyLink", "", ex);
			}
		}

		/// <summary>
		/// Removes a link: from the links file, the workbook's properties and the list. Its cell (null when the link
		/// is broken) loses the link's shading, and its name unless pKeepCellName; pStoreLinks writes the changed
		/// links file into the workbook.
		/// </summary>
		public void RemoveLinkHelper(BbLiveLinkItem pLinkItem, Excel.Range pRange, bool pKeepCellName, bool pStoreLinks)
		{
			if (pLinkItem == null || _excelBook == null)
			{
				return;
			}

			string error = ExcelUtil.DeleteLink(WorkbookName, pLinkItem.LinkGUID);
			if (!string.IsNullOrEmpty(error))
			{
				log.Err("RemoveLinkHelper", error, null);
			}
			DeleteProperty(pLinkItem.LinkKeyName);
			_liveLinks.Remove(pLinkItem);

			if (pRange != null && pLinkItem.BbFormatting)
			{
				pRange.Interior.ColorIndex = (int)Excel.XlColorIndex.xlColorIndexNone;
			}
			if (!pKeepCellName)
			{
				FindName(pLinkItem.CellName)?.Delete();
			}
			if (pStoreLinks)
			{
				StoreLinksXml();
			}
		}

		/// <summary>
		/// Lists the workbook's links, to edit or remove them.
		/// </summary>
		public void ManageLiveLinks()
		{
			if (_excelBook == null)
			{
				return;
			}
			using (var dialog = new DialogManageLinks(this))
			{
				dialog.ShowDialog(Owner);
			}
		}

		/// <summary>
		/// The links' preferences (shading of linked cells and its colour, units and quantities of new links); the
		/// linked cells take the shading chosen.
		/// </summary>
		public void ShowPreferences()
		{
			using (var dialog = new DialogLinksPreferences())
			{
				if (dialog.ShowDialog(Owner) != DialogResult.OK)
				{
					return;
				}
			}

			foreach (BbLiveLinkItem link in _liveLinks)
			{
				Excel.Range range = LocateRange(link, GetSheet(link.SheetName));
				if (range != null && link.BbFormatting)
				{
					ApplyShading(range);
				}
			}
		}

		/// <summary>
		/// Whether the range is a linked cell.
		/// </summary>
		public bool IsLinkHere(Excel.Range pRange)
		{
			return LinkAt(pRange) != null;
		}

		#endregion

		#region Helpers

		/// <summary>Excel's main window, which the dialogs belong to.</summary>
		private static IWin32Window Owner
		{
			get
			{
				try
				{
					int hwnd = ExcelApplication?.Hwnd ?? 0;
					return hwnd == 0 ? null : new ExcelWindow(new IntPtr(hwnd));
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		private class ExcelWindow : IWin32Window
		{
			public ExcelWindow(IntPtr pHandle)
			{
				Handle = pHandle;
			}

			public IntPtr Handle { get; }
		}

		private void AddLink(BbLiveLinkItem pLinkItem, Excel.Range pCell)
		{
			string error = ExcelUtil.CreateLink(WorkbookName, pLinkItem);
			if (!string.IsNullOrEmpty(error))
			{
				log.Err("CreateLink", error, null);
				MessageBox.Show(CoreLoc.Translated.ErrStrFailedToOpenFiles);
				return;
			}

			SetProperty(pLinkItem.LinkKeyName, pLinkItem.LinkValue);
			_liveLinks.Add(pLinkItem);
			pLinkItem.SetCellCoordinates(Address(pCell));
			StoreLinksXml();

			if (pLinkItem.BbFormatting)
			{
				ApplyShading(pCell);
			}
			RefreshLink(pLinkItem, pCell);
		}

		private static void ApplyShading(Excel.Range pRange)
		{
			Tuple<bool, int, bool, bool> preferences = ExcelUtil.Preferences;
			if (preferences == null || !preferences.Item1)
			{
				pRange.Interior.ColorIndex = (int)Excel.XlColorIndex.xlColorIndexNone;
			}
			else
			{
				pRange.Interior.Color = preferences.Item2;
			}
		}

		/// <summary>The link whose cell is the range, if any.</summary>
		private static BbLiveLinkItem LinkAt(Excel.Range pRange)
		{
			if (pRange == null || pRange.Worksheet == null)
			{
				return null;
			}
			string address = Address(pRange);
			foreach (BbLiveLinkItem link in _liveLinks)
			{
				Excel.Range linked = LocateRange(link, pRange.Worksheet);
				if (linked != null && Address(linked) == address)
				{
					return link;
				}
			}
			return null;
		}

		private static string CellNameOf(Excel.Range pRange)
		{
			try
			{
				return (pRange.Name as Excel.Name)?.Name;
			}
			catch (COMException)
			{
				// Excel reports a cell with no name this way.
				return null;
			}
		}

		private static string Address(Excel.Range pRange)
		{
			return pRange.get_Address(false, false, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
		}

		private static Excel.Name FindName(string pName)
		{
			if (_excelBook == null || string.IsNullOrEmpty(pName))
			{
				return null;
			}
			foreach (Excel.Name name in _excelBook.Names)
			{
				string defined = name.Name ?? string.Empty;
				// a name of one sheet reads "Sheet1!Name"
				int bang = defined.LastIndexOf('!');
				if (bang >= 0)
				{
					defined = defined.Substring(bang + 1);
				}
				if (string.Compare(defined, pName, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return name;
				}
			}
			return null;
		}

		private static Excel.Worksheet GetSheet(string pSheetName)
		{
			if (_excelBook == null || string.IsNullOrEmpty(pSheetName))
			{
				return null;
			}
			foreach (object sheet in _excelBook.Sheets)
			{
				var worksheet = sheet as Excel.Worksheet;
				if (worksheet != null && worksheet.Name == pSheetName)
				{
					return worksheet;
				}
			}
			return null;
		}

		/// <summary>The file set's PDFs in one text, as a link keeps them.</summary>
		private static string FileSetPdfPaths()
		{
			return BbLiveLinkItem.MultiPdfFileDisplay(_workbookPdfFiles.Select(i => i.UNCFilename));
		}

		/// <summary>"type|pages": the page range type's value and the pages typed (1-based), as Revu reads them.</summary>
		private static string PageRangeText(PageRangeLiteDocItem pItem)
		{
			string pages = string.Empty;
			switch (pItem.PageRangeType)
			{
				case PageRangeEnum.SelectedPages:
				case PageRangeEnum.Custom:
					pages = pItem.SelectedPagesText;
					break;
				case PageRangeEnum.CurrentPage:
					pages = (pItem.CurrentPageIndex + 1).ToString(CultureInfo.InvariantCulture);
					break;
			}
			return ((int)pItem.PageRangeType).ToString(CultureInfo.InvariantCulture) + BbLiveLinkItem.BB_LINK_DELIMITER_STR + pages;
		}

		private static void ApplyPageRange(PageRangeLiteDocItem pItem, string pPageRange)
		{
			if (string.IsNullOrEmpty(pPageRange) || !pPageRange.Contains(BbLiveLinkItem.BB_LINK_DELIMITER_STR))
			{
				return;
			}
			string[] parts = pPageRange.Split(BbLiveLinkItem.BB_LINK_PROPERTY_DELIMITER, 2);
			int type;
			if (!int.TryParse(parts[0], out type) || !Enum.IsDefined(typeof(PageRangeEnum), (byte)type))
			{
				return;
			}
			var rangeType = (PageRangeEnum)type;
			if (rangeType == PageRangeEnum.SelectedPages || rangeType == PageRangeEnum.Custom)
			{
				pItem.SelectedPagesText = parts[1];
				pItem.PageRangeType = PageRangeEnum.SelectedPages;
			}
			else if (rangeType == PageRangeEnum.AllPages)
			{
				pItem.PageRangeType = PageRangeEnum.AllPages;
			}
		}

		/// <summary>The name shown for a markup column: its translation where the column lookup has one.</summary>
		private static string DisplayKey(string pKey)
		{
			string shown;
			return ExcelUtil.IntlColumnLookup.TryGetValue(pKey, out shown) ? shown : pKey;
		}

		/// <summary>The column name that the links file keeps for a name shown.</summary>
		private static string EnglishKey(string pShown)
		{
			string key;
			return ExcelUtil.IntlColumnReverseLookup.TryGetValue(pShown, out key) ? key : pShown;
		}

		#endregion

		#region Workbook properties

		private static IEnumerable<DocumentProperty> Properties()
		{
			var properties = _excelBook?.CustomDocumentProperties as DocumentProperties;
			if (properties == null)
			{
				return Enumerable.Empty<DocumentProperty>();
			}
			return properties.Cast<DocumentProperty>().ToList();
		}

		private static DocumentProperty FindProperty(string pName)
		{
			return Properties().FirstOrDefault(p => p.Name == pName);
		}

		private static string GetProperty(string pName)
		{
			DocumentProperty property = FindProperty(pName);
			return property == null ? null : Convert.ToString(property.Value, CultureInfo.InvariantCulture);
		}

		private static void SetProperty(string pName, string pValue)
		{
			DocumentProperty property = FindProperty(pName);
			if (property != null)
			{
				property.Value = pValue;
				return;
			}
			var properties = _excelBook?.CustomDocumentProperties as DocumentProperties;
			properties?.Add(pName, false, MsoDocProperties.msoPropertyTypeString, pValue, Type.Missing);
		}

		private static void DeleteProperty(string pName)
		{
			FindProperty(pName)?.Delete();
		}

		/// <summary>A text longer than a property holds, kept in properties "name|0", "name|1", ...</summary>
		private static string ReadChunkedProperty(string pName)
		{
			var text = new StringBuilder();
			for (int i = 0; ; i++)
			{
				string chunk = GetProperty(pName + BbLiveLinkItem.BB_LINK_DELIMITER_STR + i.ToString(CultureInfo.InvariantCulture));
				if (chunk == null)
				{
					break;
				}
				text.Append(chunk);
			}
			return text.ToString();
		}

		private static void WriteChunkedProperty(string pName, string pText)
		{
			string prefix = pName + BbLiveLinkItem.BB_LINK_DELIMITER_STR;
			foreach (DocumentProperty property in Properties().Where(p => p.Name != null && p.Name.StartsWith(prefix, StringComparison.Ordinal)))
			{
				property.Delete();
			}
			pText = pText ?? string.Empty;
			for (int i = 0, start = 0; start < pText.Length; i++, start += PROPERTY_TEXT_LIMIT)
			{
				SetProperty(prefix + i.ToString(CultureInfo.InvariantCulture), pText.Substring(start, Math.Min(PROPERTY_TEXT_LIMIT, pText.Length - start)));
			}
		}

		#endregion
	}
}
