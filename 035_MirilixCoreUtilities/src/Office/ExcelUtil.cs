using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Xml;
using System.Text;
using Mirilix.Core.Localization;

namespace Mirilix.Core.Utilities.Office
{
	public static class ExcelUtil
	{
		#region Local Variables
		// consts to allow efficiency in operations keyed by link ID vs in vs keyed by PDF guid
		private static Dictionary<string, string> _pdfGUIDs = new Dictionary<string, string>();
		private static Dictionary<string, List<string>> _pdfGUIDsRevu = new Dictionary<string, List<string>>();
		private static Dictionary<string, DateTime> _lastXmlUpdateList = null;
		private static Dictionary<string, DateTime> _lastNetworkPdfUpdateList = null;
		private static Dictionary<string, List<string>> _validatedLinks = new Dictionary<string, List<string>>();
		private static Dictionary<string, DateTime> _lastLinksXmlUpdate = new Dictionary<string, DateTime>();
		private static List<BbLiveLinkItem> _currentLinksList = null; // this is really a static value waiting for Revu to respond
		private static Dictionary<string, bool> _pdfsOnNetwork = null; // tracks whether we have to poll to find modification on any pdf

		private static List<string> _ignoreColumnKeys = null;
		public static Dictionary<string, string> IntlColumnLookup = new Dictionary<string, string>();
		public static Dictionary<string, string> IntlColumnReverseLookup = new Dictionary<string, string>();
		#endregion

		#region Local Constants  
		private const int LINKS_XML_VERSION = 3;

		private const string LINKS_TEMP_XML_FOLDER = "Excel"; // hardcoded to avoid circular reference on BbProductSpecific
		// preferences saved in %programdata%\ - don't include a directory separator at the end
		private const string PREFERENCES_FOLDER = @"Mirilix Software\Mirilix Revu\{0}\Excel";
		private const string PREFERENCES_FILE = "LinksPreferences.xml";
		public const string LINKS_IDENTIFIER = "BbQuantityLink"; // this prefix distinguishes the other xml stored in the temp directory viz drc

		// web requests from xl to revu process - can't be modified without updating Excel and Bbproduct
		public const string REVU_REQUEST_FILTERS_UPDATE = @"/ellfiltersrequest";
		public const string REVU_REQUEST_DATA_UPDATE = @"/elldatarequest";
		public const string SIGNAL_FILENAME = @"drc.xml";
		#endregion

		#region Error messages
		private const string MISSING_MAIN_ERROR = "Error - unable to open main links XML file";
		#endregion

		#region XML tags
		// revu xml tags
		private const string REVU_EXCEL_TAG = "QuantityLinks";
		private const string REVU_EXCEL_DATA_TAG = "QuantityLinksData";
		private const string LINKS_TAG = "Links";
		private const string LINK_TAG = "Link";
		private const string GUIDS_TAG = "Guids";
		private const string GUID_TAG = "Guid";
		private const string FILESETS_TAG = "Filesets";
		private const string FILESET_TAG = "Fileset";
		private const string FILESET_GUID = "FilesetGuid";
		private const string FILE_TAG = "File";

		// links xml attributes
		private const string VERSION = "Version";
		private const string MEASURE_TYPE = "MeasureType";
		private const string PAGE_RANGE = "PageRange";
		private const string CELL_NAME = "CellName";
		private const string LINK_GUID = "LinkGUID";
		private const string PDF_PATH = "PdfPath";
		private const string PDF_GUID = "PdfGUID";
		private const string FORMATTING = "Formatting";
		private const string PENDING_DELETE = "PendingDelete";
		private const string PENDING_EDIT = "PendingEdit";
		private const string CELL_VALUE = "Value";
		private const string PAGE_COUNT = "PageCount";

		private const string DATA_TAG = "Data";
		private const string DATA_VALUE_TAG = "DataValue";
		private const string DATA_UNITS = "Units";
		private const string DATA_COUNT = "Quantity";

		private const string FILTERS_TAG = "Filters";
		private const string FILTER = "Filter";
		private const string FILTER_TYPE = "FilterType";
		private const string FILTER_DATA = "FilterData";
		private const string NAME_ATTRIBUTE = "Name";

		// preferences
		private const string PREFERENCES_TAG = "LinksPreferences";
		private const string CELL_SHADING = "CellShading";
		private const string SHOW_UNITS = "ShowUnits";
		private const string SHOW_QUANTITIES = "ShowQuantities";
		private const string ENABLED = "Enabled";
		private const string COLOR = "Color";
		private const string CUSTOM_COLORS = "CustomColors";
		#endregion

		#region Properties
		// These are for the UI to identify links to a given PDF in Revu
		public static List<BbLiveLinkItem> CurrentLinksList { get { return _currentLinksList; } }

		/// <summary>
		/// This is built lazily from _pdfGUIDs, so PDFs cached after the build are not polled until
		/// ClearEfficiencyCaches resets it. Any error leaves the map partly filled.
		/// </summary>
		private static Dictionary<string, bool> PDFsOnNetwork
		{
			get
			{
				if (_pdfsOnNetwork == null)
				{
					_pdfsOnNetwork = new Dictionary<string, bool>();
					try
					{
						foreach (string path in _pdfGUIDs.Keys)
						{
							FileSource dirSource = new FileSource(System.IO.Path.GetDirectoryName(path));
							if (dirSource.IsPathLocal())
							{
								_pdfsOnNetwork.Add(path, false);
							}
							else
							{
								_pdfsOnNetwork.Add(path, true);
							}
						}
					}
					catch { }
				}
				return _pdfsOnNetwork;
			}
		}

		public static List<string> IgnoreColumnKeys
		{
			get
			{
				if (_ignoreColumnKeys == null)
				{
					_ignoreColumnKeys = new List<string>();
					// page, page index, lock, checkmark - not so hot codewise
					_ignoreColumnKeys.Add("Page");
					_ignoreColumnKeys.Add("Page Index");
					_ignoreColumnKeys.Add("Lock");
					_ignoreColumnKeys.Add("Checkmark");
					// date and dates like creation date
					_ignoreColumnKeys.Add("Date");
					_ignoreColumnKeys.Add("Creation Date");
					// Position width height length spacing
					_ignoreColumnKeys.Add("X");
					_ignoreColumnKeys.Add("Y");
					_ignoreColumnKeys.Add("Width");
					_ignoreColumnKeys.Add("Height");
					_ignoreColumnKeys.Add("Comments");
					_ignoreColumnKeys.Add("Length");
					_ignoreColumnKeys.Add("Measurement Width");
					_ignoreColumnKeys.Add("Measurement Height");
					_ignoreColumnKeys.Add(DATA_UNITS);
					_ignoreColumnKeys.Add("Area");
					_ignoreColumnKeys.Add("Wall Area");
					_ignoreColumnKeys.Add("Depth");
					_ignoreColumnKeys.Add("Volume");
					_ignoreColumnKeys.Add("Count");
					_ignoreColumnKeys.Add("Measurement");
					_ignoreColumnKeys.Add("Capture");
					_ignoreColumnKeys.Add("File Name");
					_ignoreColumnKeys.Add("Sequence");
					// Measurement subject
					_ignoreColumnKeys.Add("View3D");
					_ignoreColumnKeys.Add("Legend");
					_ignoreColumnKeys.Add("Slope");
					_ignoreColumnKeys.Add("RiseDrop");
				}
				return _ignoreColumnKeys;
			}
		}

		public static void SafeAddToLookup(bool pReverse, string pKey, string pText)
		{
			try
			{
				Dictionary<string, string> lookup = IntlColumnLookup;
				if (pReverse) 
				{
					lookup = IntlColumnReverseLookup;
				}

				// The first text added for a key wins, and later duplicates are ignored. A null
				// key throws, and the catch swallows it.
				if (!lookup.ContainsKey(pKey))
				{
					lookup.Add(pKey, pText);
				}
			}
			catch (System.Exception)
			{ // do nothing
			}
		}

		public static void ClearLookups()
		{
			IntlColumnLookup.Clear();
			IntlColumnReverseLookup.Clear();
		}

		private static string _shadowExcelFolder = null;
		private static string ShadowExcelFolder
		{
			get
			{
				if (string.IsNullOrEmpty(_shadowExcelFolder))
				{
					_shadowExcelFolder = System.IO.Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBUserData), LINKS_TEMP_XML_FOLDER);
				}
				// The folder is checked on every access, so it is recreated if it is deleted at
				// runtime.
				if (!Directory.Exists(_shadowExcelFolder))
				{ // In case the directory is deleted while Revu is active
					Directory.CreateDirectory(_shadowExcelFolder);
				}
				return _shadowExcelFolder;
			}
		}

		private static string _prefsXmlFile = null;
		private static string PrefsXmlFile
		{
			get
			{
				if (string.IsNullOrEmpty(_prefsXmlFile))
				{
					// Preferences are stored per product year under ProgramData, so each year
					// keeps its own file.
					string directory = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(PREFERENCES_FOLDER, UtilitiesFactory.Worker.GetBrand().ProductYear));
					if (!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}
					_prefsXmlFile = System.IO.Path.Combine(directory, PREFERENCES_FILE);
				}
				return _prefsXmlFile;
			}
		}
		#endregion

		#region Public methods

		// @pExcelFileName The name of the Excel file including the extension
		private static string GetLinksFileName(string pExcelFileName)
		{
			// we save a separate file for each Excel file, named after the Excel file without its extension
			return System.IO.Path.Combine(ShadowExcelFolder, string.Format("{0}_{1}.xml", LINKS_IDENTIFIER, System.IO.Path.GetFileNameWithoutExtension(pExcelFileName)));
		}

		// Is there a main links XML (enough to scan for valid sheets and, if needed, create new links)
		public static bool MainLinksFilesExist
		{
			get
			{
				try
				{
					return GetAllMainLinksFilenames().Length != 0;
				}
				catch { return false; }
			}
		}

		// Optionally sort the resulting files by most recently modified first
		public static String[] GetAllMainLinksFilenames(bool pSortedByMostRecent=false)
		{
			String[] arrFiles = BBDirectory.GetFilesSafe(ShadowExcelFolder, LINKS_IDENTIFIER + "_*", SearchOption.TopDirectoryOnly);
			// Sorting happens only on request. Each file's write time is read once, and the newest
			// file comes first.
			if (pSortedByMostRecent && arrFiles.Length > 1)
			{
				List<Tuple<string,DateTime>> timedFiles = new List<Tuple<string,DateTime>>();
				foreach (string file in arrFiles)
				{
					timedFiles.Add(new Tuple<string,DateTime>(file, File.GetLastWriteTime(file)));
				}
				timedFiles.Sort((a, b) => b.Item2.CompareTo(a.Item2));
				List<string> sortedFilesList = new List<string>();
				foreach (Tuple<string, DateTime> timedFile in timedFiles)
				{
					sortedFilesList.Add(timedFile.Item1);
				}
				return sortedFilesList.ToArray();
			}
			return arrFiles;
		}

		/// <summary>
		/// pClearAllGuids false keeps the PDF path to GUID map, while the change-tracking and
		/// validation caches are still reset.
		/// </summary>
		public static void ClearEfficiencyCaches(bool pClearAllGuids=true)
		{ // clear the static caches that track modifications every SignalEx and send
			_lastXmlUpdateList = null; // the static lookup for checking on modified excel xml in the above
			_lastNetworkPdfUpdateList = null;
			_pdfsOnNetwork = null;
			// it is possible a PDF guid changes in the main XML file - let's clear that up to avoid a big stream of weird bugs
			if (pClearAllGuids)
			{
				_pdfGUIDs.Clear();
			}
			_validatedLinks.Clear();
		}

		public static string CreateLink(string pExcelFileName, BbLiveLinkItem pLinkItem)
		{
			try
			{
				string linksFilePath = GetLinksFileName(pExcelFileName);
				XmlDocument docLinks = GetMainLinksXml(linksFilePath);
				if (docLinks == null)
				{
					return MISSING_MAIN_ERROR;
				}

				// get filesets node
				XmlNode links = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, LINKS_TAG));
				XmlNode filesets = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, FILESETS_TAG));

				// Get file set node
				XmlNode nodeFileset = null;
				foreach (XmlNode node in filesets.ChildNodes)
				{
					// The first fileset with a matching GUID is used. Fileset nodes without the
					// attribute throw, and the catch returns that as text.
					if (node.Attributes[FILESET_GUID].Value == pLinkItem.FileSetGUID)
					{
						nodeFileset = node;
						break;
					}
				}
				if (nodeFileset == null)
				{
					return @"Error - unable to locate file set in XML files";
				}

				// Get cached guids for the PDFs
				foreach (XmlNode childNode in nodeFileset.ChildNodes)
				{
					string pdfPath = childNode.Attributes[PDF_PATH].Value;
					string pdfGuid = string.Empty;
					if (_pdfGUIDs.ContainsKey(pdfPath))
					{
						pdfGuid = _pdfGUIDs[pdfPath];
						// add record of this link valid at the pdfGUID level
						AddValidatedLink(pLinkItem.LinkGUID, pdfGuid);
					}
				}

				// Add link for all the shared pdfs
				XmlNode nodeLink = docLinks.CreateNode(XmlNodeType.Element, LINK_TAG, null);
				PopulateLink(docLinks, nodeLink, pLinkItem);
				links.AppendChild(nodeLink);
				SaveXml(docLinks, linksFilePath);

				return string.Empty;
			}
			catch (System.Exception ex)
			{
				return ex.ToString();
			}
		}

		private static void PopulateLink(XmlDocument pDoc, XmlNode pLinkNode, BbLiveLinkItem pLinkItem)
		{
			pLinkNode.Attributes.Append(pDoc.CreateAttribute(PDF_PATH));
			pLinkNode.Attributes.Append(pDoc.CreateAttribute(LINK_GUID));
			pLinkNode.Attributes.Append(pDoc.CreateAttribute(FILESET_GUID));
			pLinkNode.Attributes.Append(pDoc.CreateAttribute(CELL_NAME));
			pLinkNode.Attributes.Append(pDoc.CreateAttribute(MEASURE_TYPE));
			pLinkNode.Attributes.Append(pDoc.CreateAttribute(FORMATTING));
			pLinkNode.Attributes.Append(pDoc.CreateAttribute(SHOW_UNITS));
			pLinkNode.Attributes.Append(pDoc.CreateAttribute(SHOW_QUANTITIES));
			pLinkNode.Attributes[PDF_PATH].Value = pLinkItem.PdfPath;
			pLinkNode.Attributes[LINK_GUID].Value = pLinkItem.LinkGUID;
			pLinkNode.Attributes[FILESET_GUID].Value = pLinkItem.FileSetGUID;
			pLinkNode.Attributes[CELL_NAME].Value = pLinkItem.CellName;
			pLinkNode.Attributes[MEASURE_TYPE].Value = pLinkItem.MeasureType;
			pLinkNode.Attributes[FORMATTING].Value = pLinkItem.BbFormatting.ToString();
			pLinkNode.Attributes[SHOW_UNITS].Value = pLinkItem.ShowUnits.ToString();
			pLinkNode.Attributes[SHOW_QUANTITIES].Value = pLinkItem.ShowQuantities.ToString();

			// Add a sub node for each filter
			if (pLinkItem.Filters != null)
			{
				foreach (string filterType in pLinkItem.Filters.Keys)
				{
					XmlNode filterNode = pDoc.CreateNode(XmlNodeType.Element, FILTER, null);
					filterNode.Attributes.Append(pDoc.CreateAttribute(FILTER_TYPE));
					filterNode.Attributes[FILTER_TYPE].Value = filterType;
					filterNode.Attributes.Append(pDoc.CreateAttribute(FILTER_DATA));
					filterNode.Attributes[FILTER_DATA].Value = pLinkItem.Filters[filterType];
					pLinkNode.AppendChild(filterNode);
				}
			}
		}

		public static string EditLink(string pExcelFileName, BbLiveLinkItem pLinkItem)
		{
			try
			{	// given that we've already established a valid link PDFs can change but the LinkGUID cannot
				string linksFilePath = GetLinksFileName(pExcelFileName);
				XmlDocument docLinks = GetMainLinksXml(linksFilePath);
				if (docLinks == null)
				{
					return MISSING_MAIN_ERROR;
				}

				// get links node
				XmlNode links = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, LINKS_TAG));

				// Get link node
				XmlNode nodeLink = null;
				foreach (XmlNode node in links.ChildNodes)
				{
					if (node.Attributes[LINK_GUID].Value == pLinkItem.LinkGUID)
					{
						nodeLink = node;
						break;
					}
				}
				if (nodeLink != null)
				{
					links.RemoveChild(nodeLink);
				}

				// Add link for all the shared pdfs
				nodeLink = docLinks.CreateNode(XmlNodeType.Element, LINK_TAG, null);
				PopulateLink(docLinks, nodeLink, pLinkItem);
				links.AppendChild(nodeLink);
				SaveXml(docLinks, linksFilePath);

				// We're not going to change any of the data in the secondary xml data files for pdfs - all of the settings are
				// on the main string.

				return string.Empty;
			}
			catch (System.Exception ex)
			{
				return ex.ToString();
			}
		}

		public static string DeleteLink(string pExcelFileName, string pLinkGuid)
		{
			// the secondary xml (that cached data) can't change with links change - the secondary files don't even 
			// know whether they correspond to active links
			try
			{
				string linksFilePath = GetLinksFileName(pExcelFileName);
				XmlDocument docLinks = GetMainLinksXml(linksFilePath);
				if (docLinks == null)
				{
					return MISSING_MAIN_ERROR;
				}

				// get links node
				XmlNode links = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, LINKS_TAG));

				// Get link node
				XmlNode nodeLink = null;
				foreach (XmlNode node in links.ChildNodes)
				{
					if (node.Attributes[LINK_GUID].Value == pLinkGuid)
					{
						nodeLink = node;
						break;
					}
				}
				// An unknown link GUID is not an error. The file is saved only when a node was
				// removed.
				if (nodeLink != null)
				{
					links.RemoveChild(nodeLink);
					SaveXml(docLinks, linksFilePath);
				}
				return string.Empty;
			}
			catch (System.Exception ex)
			{
				return ex.ToString();
			}
		}

		public static bool RefreshLinkData(string pExcelFileName, BbLiveLinkItem pLinkItem, out CompleteDataItem pNewCompleteDataItem, out string pError)
		{	// this method doesn't apply filters.  Excel-side graphs can apply filters to the data
			pNewCompleteDataItem = null;
			decimal dDataTotal = 0;
			// careful not to get confused here: DataUnits is the string that pertains to Measremt.Subjects rather than BbLiveLinkItem.Units
			string dataExplanation = string.Empty;
			string dataUnits = string.Empty;
			int quantity = 0;
			string detectedUnits = string.Empty;

			bool bErrorAdded = false;

			pError = string.Empty;
			try
			{
				// _validatedLinks acts as a cache. Once a link GUID has PDF GUIDs recorded, the
				// main links file is not read again until ClearEfficiencyCaches empties it.
				if (!_validatedLinks.ContainsKey(pLinkItem.LinkGUID))
				{
					string linksFilePath = GetLinksFileName(pExcelFileName);
					XmlDocument docLinks = GetMainLinksXml(linksFilePath);
					if (docLinks == null)
					{
						pError = MISSING_MAIN_ERROR;
						return false;
					}

					// Get file set node
					foreach (XmlNode node in docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, FILESETS_TAG)))
					{
						if (node.Attributes[FILESET_GUID].Value == pLinkItem.FileSetGUID)
						{ // do nested loops to verify that the data xml exists for the appropriate links
							foreach (XmlNode childNode in node.ChildNodes)
							{
								// With pCreateIfMissing set to false, a PDF that has no Guid entry
								// adds nothing. A link whose fileset PDFs all lack GUIDs therefore
								// fails the check below.
								GetPdfGuidHelper(docLinks, childNode.Attributes[PDF_PATH].Value, pLinkItem.LinkGUID, false);
							}
							break;
						}
					}
				}
				// now that we have established the guids to use, sum the cell values in all the PDF guids
				if (!_validatedLinks.ContainsKey(pLinkItem.LinkGUID))
				{
					pError = "Error - unable to locate link GUID in Links XML file.";
					return false;
				}
				foreach (string validatedLinkPdfGuid in _validatedLinks[pLinkItem.LinkGUID])
				{
					string guidXmlFile = System.IO.Path.Combine(ShadowExcelFolder, validatedLinkPdfGuid + ".xml");
					string pdfPath = GetPathFromGuid(validatedLinkPdfGuid);
					XmlDocument doc = new XmlDocument();
					if (LoadOrGenerateLinkDataXmlFile(doc, guidXmlFile, pdfPath, true))
					{
						XmlNode xmlAllData = doc.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_DATA_TAG, DATA_TAG));
						foreach (XmlNode node in xmlAllData.ChildNodes)
						{
							if (node.Attributes[LINK_GUID].Value != pLinkItem.LinkGUID)
							{
								continue;
							}
							
							// add the cell's value to our tally
							if (string.IsNullOrWhiteSpace(dataExplanation))
							{
								decimal cellValue;
								// Values are parsed with the current culture. For example, "1,5"
								// means 1.5 under a comma-decimal culture, and something else
								// under an invariant one.
								if (decimal.TryParse(node.Attributes[CELL_VALUE].Value, out cellValue))
								{
									dDataTotal += cellValue;	
								}
								else
								{ // the value couldn't be added because it's a string (or null)
									dataExplanation = node.Attributes[CELL_VALUE].Value;
									bErrorAdded = true;	
								}
								dataUnits = node.Attributes[DATA_UNITS].Value;
							}
							// int.Parse throws on a missing or non-integer Quantity. The outer
							// catch then turns that into pError and a false return.
							quantity += int.Parse(node.Attributes[DATA_COUNT].Value);
							// Only the first data node matching this link GUID in each PDF file is
							// counted.
							break; // end inner loop once the correct link guid is matched
						} // foreach inner
						// add the units to the link item
						if (!bErrorAdded && !string.IsNullOrEmpty(dataUnits))
						{
							if (string.IsNullOrEmpty(detectedUnits))
							{	// we don't know the units - yet
								detectedUnits = dataUnits;
								pLinkItem.Units = dataUnits;
							}
							else if (dataUnits != detectedUnits)
							{	// whoops we've found a conflict
								dataExplanation = CoreLoc.Translated.StrInvalidMixedUnits;
								bErrorAdded = true;
								pLinkItem.Units = string.Empty;
							}
						}
					} // if loaded doc
				} // foreach validated link target guid

				// update the link item quantity - we're the only ones who can unambiguously summate the quantities
				// across many fileset pdfs
				pLinkItem.Quantity = quantity.ToString();

				// The -1 total marks an error result. dataExplanation then holds either the first
				// non-numeric value or the mixed-units message, and the units are left empty.
				if (bErrorAdded)
				{	// we cover the following cases:
					// datatotal < 0: we had mixed units or we encountered non-numerics
					pNewCompleteDataItem = new CompleteDataItem(-1M, dataExplanation, string.Empty, quantity);
				}
				else
				{	// normal result
					pNewCompleteDataItem = new CompleteDataItem(dDataTotal, string.Empty, detectedUnits, quantity);
				}
				return true;
			}
			catch (System.Exception ex)
			{
				pError = ex.ToString();
				return false;
			}
		}
		
		public static Dictionary<string, List<string>> RefreshLiveFilters(string pExcelFileName, string pFilesetGuid, out string pError)
		{	// we need to check for all pdfs in the first get all the guids for the fileset
			pError = string.Empty;
			Dictionary<string, List<string>> dctMarkupProperties = new Dictionary<string, List<string>>();
			try
			{
				List<string> relevantPdfGuids = new List<string>();
				Dictionary<string, string> defaultPdfPathsGuids = null;
				// avoid the slow data lookups by checking if we already have any fileset link items
				if (_validatedLinks != null && _validatedLinks.Count > 0)
				{
					KeyValuePair<string, List<string>> firstItem = _validatedLinks.First(); // LINQ
					relevantPdfGuids = firstItem.Value;
				}
				else
				{	// there are no validated links yet - look up the fileset pdfs now
					Dictionary<string, string> defaultPdfList = GetDefaultFileList(pExcelFileName, pFilesetGuid, out pError);
					defaultPdfPathsGuids = new Dictionary<string, string>(); // we are going from guids to paths this time - no exc link lookup is needed
					XmlDocument docLinks = GetMainLinksXml(GetLinksFileName(pExcelFileName));
					if (docLinks == null)
					{
						pError = MISSING_MAIN_ERROR;
						return null;
					}
					// Get all pdf guids for this filesetGuid
					foreach (XmlNode node in docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, GUIDS_TAG)))
					{
						string pdfPath = node.Attributes[PDF_PATH].Value;
						string pdfGuid = node.Attributes[PDF_GUID].Value;
						if (!string.IsNullOrEmpty(pdfPath) && !string.IsNullOrEmpty(pdfGuid) && defaultPdfList.ContainsKey(pdfPath))
						{
							relevantPdfGuids.Add(pdfGuid);
							defaultPdfPathsGuids.Add(pdfGuid, pdfPath);
						}
					}
				}

				// now that we have established the guids to use, collect the filter values in all the PDF guids
				foreach (string validatedPdfGuid in relevantPdfGuids)
				{
					string guidXmlFile = System.IO.Path.Combine(ShadowExcelFolder, validatedPdfGuid + ".xml");
					// The guid-to-path map is built only on the slow path. On the fast path the
					// path is looked up in reverse through _pdfGUIDs instead.
					string pdfPath = defaultPdfPathsGuids==null? GetPathFromGuid(validatedPdfGuid) : defaultPdfPathsGuids[validatedPdfGuid];
					XmlDocument doc = new XmlDocument();
					if (LoadOrGenerateLinkDataXmlFile(doc, guidXmlFile, pdfPath, true))
					{	// LoadOrGenerate will return false if we risk stepping on Revu's toes
						XmlNode xmlAllData = doc.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_DATA_TAG, FILTERS_TAG));
						if (xmlAllData == null)
						{ // if an older version of Revu wrote this xml there will be no filters tag
							continue;
						}
						foreach (XmlNode node in xmlAllData.ChildNodes)
						{
							string attType = node.Attributes[FILTER_TYPE].Value;
							List<string> attValues = new List<string>();
							// get the filter 
							foreach (XmlNode attvalue in node.ChildNodes)
							{
								attValues.Add(attvalue.Attributes[CELL_VALUE].Value);
							}

							// Values are merged per filter type across PDFs, and duplicates are
							// dropped. Example: "A,B" from one PDF and "B,C" from another give
							// "A,B,C".
							if (dctMarkupProperties.ContainsKey(attType))
							{ // there are already some values for this key from earlier 
								List<string> attValuesExisting = dctMarkupProperties[attType];
								foreach (string attValue in attValues)
								{
									if (!attValuesExisting.Contains(attValue))
									{
										attValuesExisting.Add(attValue);
									}
								}
							}
							else
							{
								dctMarkupProperties.Add(attType, attValues);
							}
						} // foreach inner
					} // if loaded doc
				} // foreach pdfGuid tied to my fileset
			}
			catch (System.Exception ex)
			{
				pError = ex.ToString();
			}
			return dctMarkupProperties;
		}

		public static List<BbLiveLinkItem> BuildLinkList(string pExcelFileName, string pSheetName, Dictionary<string, string> pLinkGuids, out string pError)
		{
			pError = string.Empty;
			try
			{
				List<BbLiveLinkItem> lstLinkItems = new List<BbLiveLinkItem>();
				List<string> linksToFromExcel = new List<string>(pLinkGuids.Keys);
				List<string> pdfsInFileset = new List<string>();

				// get main file
				XmlDocument docLinks = GetMainLinksXml(GetLinksFileName(pExcelFileName));
				if (docLinks == null)
				{
					pError = MISSING_MAIN_ERROR;
					return null;
				}
				XmlNode nodeGuids = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, GUIDS_TAG));
				XmlNode nodeLinks = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, LINKS_TAG));
				XmlNode filesets = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, FILESETS_TAG));

				string pdfPath = string.Empty;
				string filesetGuid = string.Empty;
				string pdfGuid = string.Empty;
				string linkGuid = string.Empty;
				string cellName = string.Empty;
				string measureType = string.Empty;
				bool bFormatting = false;
				bool bShowQuantities = false;
				bool bShowUnits = false;

				// build lookup for pdf guids
				foreach (XmlNode node in nodeGuids)
				{
					pdfPath = node.Attributes[PDF_PATH].Value;
					pdfGuid =node.Attributes[PDF_GUID].Value;
					// Existing cache entries win, so a GUID that has changed in the file is seen
					// only after the cache is cleared.
					if (!_pdfGUIDs.ContainsKey(pdfPath) && !string.IsNullOrEmpty(pdfPath) && !string.IsNullOrEmpty(pdfGuid))
					{
						_pdfGUIDs.Add(pdfPath, pdfGuid);
					}
				}
				// go through links in file (valid guids)
				foreach (XmlNode node in nodeLinks.ChildNodes)
				{
					linkGuid = node.Attributes[LINK_GUID].Value;
					if (linksToFromExcel.Contains(linkGuid))
					{
						foreach (XmlAttribute att in node.Attributes)
						{
							switch (att.Name)
							{
								case FILESET_GUID:
									filesetGuid = att.Value;
									break;
								case CELL_NAME:
									cellName = att.Value;
									break;
								case MEASURE_TYPE:
									measureType = att.Value;
									break;
								case FORMATTING:
									bFormatting = bool.Parse(att.Value);
									break;
								case SHOW_UNITS:
									bShowUnits = bool.Parse(att.Value);
									break;
								case SHOW_QUANTITIES:
									bShowQuantities = bool.Parse(att.Value);
									break;
								case PDF_PATH:
									pdfPath = att.Value;
									break;
							}
						}
						// Remove the guid from the list
						if (linksToFromExcel.Contains(linkGuid))
						{
							linksToFromExcel.Remove(linkGuid);
						}

						Dictionary<string, string> filters = new Dictionary<string, string>();
						if (node.ChildNodes.Count > 0)
						{	// mandatory measurement.subject is now a filter instead of a stored link attribute
							// for the pertinent one in this file.  If present, we still refer to it separately, but in the link item, it's on the same
							// list as all the other filters to ease future coding.
							foreach (XmlNode filterNode in node.ChildNodes)
							{
								string filterType = ExcelUtil.ShortenUserDefinedKey(filterNode.Attributes[FILTER_TYPE].Value);
								string strFilterData = filterNode.Attributes[FILTER_DATA].Value;
								if (!string.IsNullOrWhiteSpace(filterType))
								{
									filters.Add(filterType, strFilterData);
								}
							}
						}
						// Add new link item
						BbLiveLinkItem linkItem = new BbLiveLinkItem(pSheetName, pdfPath, measureType, cellName,
							linkGuid, filesetGuid, filters, bFormatting, bShowUnits, bShowQuantities);
						lstLinkItems.Add(linkItem);

						// identify the other pdfs in fileset only for processing load limits
						if (pdfsInFileset.Count == 0)
						{
							foreach (XmlNode filesetNode in filesets.ChildNodes)
							{
								if (filesetNode.Attributes[FILESET_GUID].Value == filesetGuid)
								{
									foreach (XmlNode fileNode in filesetNode.ChildNodes)
									{
										pdfsInFileset.Add(fileNode.Attributes[PDF_PATH].Value);
									}
									break;
								}
							}
						}
						// add our link+pdf pair to the validated link list
						foreach (string pdf in pdfsInFileset)
						{	// _pdfGUIDs will already be populated by the guid lookup built above
							// This throws KeyNotFoundException if a fileset PDF has no Guid entry.
							// The outer catch then returns null.
							AddValidatedLink(linkGuid, _pdfGUIDs[pdf]);
						}

						// The loop stops early once every requested link GUID has been matched.
						if (lstLinkItems.Count == pLinkGuids.Count)
						{
							break;
						}
					}
				} // foreach link node

				// sometimes the guid+link row remains but the fileset is missing - cover this case so the UI isn't confused
				if (linksToFromExcel.Count > 0) 
				{
					foreach (string unmatchedLinkGuid in linksToFromExcel)
					{
						BbLiveLinkItem linkItem = new BbLiveLinkItem(pSheetName, string.Empty, string.Empty, pLinkGuids[unmatchedLinkGuid],
							unmatchedLinkGuid, string.Empty, null, false, false, false);
						lstLinkItems.Add(linkItem);
					}
				}
				return lstLinkItems;
			}
			catch (System.Exception ex)
			{
				pError = ex.ToString();
				return null;
			}
		}

		// Get the fileset pdf path and page ranges
		public static Dictionary<string, string> GetDefaultFileList(string pExcelFileName, string pFilesetGuid, out string pError)
		{
			Dictionary<string, string> defaultPdfPathsPages = new Dictionary<string, string>();
			pError = string.Empty;
			try
			{
				// get the file
				XmlDocument docLinks = GetMainLinksXml(GetLinksFileName(pExcelFileName));

				// Get file set node
				XmlNode nodeFilesetPdfs = null;
				XmlNode filesets = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, FILESETS_TAG));
				nodeFilesetPdfs = null;
				foreach (XmlNode node in filesets.ChildNodes)
				{
					if (node.Attributes[FILESET_GUID].Value == pFilesetGuid)
					{
						nodeFilesetPdfs = node;
						break;
					}
				}

				if (nodeFilesetPdfs == null)
				{
					pError = @"Fileset GUID not found in XML";
					return defaultPdfPathsPages;
				}

				// Fill table off file set node
				foreach (XmlNode node in nodeFilesetPdfs)
				{
					// Dictionary.Add throws on a duplicate PdfPath within the fileset. The catch
					// then records the error, and the partly filled table is still returned.
					defaultPdfPathsPages.Add(node.Attributes[PDF_PATH].Value, node.Attributes[PAGE_RANGE].Value);
				}

				// Setup guid data
				foreach (XmlNode node in docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, GUIDS_TAG)))
				{
					string pdfPath = node.Attributes[PDF_PATH].Value;
					string pdfGuid = node.Attributes[PDF_GUID].Value;
					if (!_pdfGUIDs.ContainsKey(pdfPath) && defaultPdfPathsPages.ContainsKey(pdfPath) && !string.IsNullOrEmpty(pdfPath) && !string.IsNullOrEmpty(pdfGuid))
					{
						_pdfGUIDs.Add(pdfPath, pdfGuid);
					}
				}
			}
			catch (System.Exception ex)
			{
				pError = ex.ToString();
			}

			return defaultPdfPathsPages;
		}

		public static bool SaveDefaultFileList(string pExcelFileName, string pFilesetGuid, Dictionary<string, string> pPdfPathsAndPages, bool pOverwrite, out string pErrorMsg)
		{
			try
			{
				pErrorMsg = string.Empty;
				string linksFilePath = GetLinksFileName(pExcelFileName);
				XmlDocument docLinks = GetMainLinksXml(linksFilePath);
				if (docLinks == null)
				{
					pErrorMsg = MISSING_MAIN_ERROR;
					return false;
				}

				// Check for existing fileset
				XmlNode filesets = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, FILESETS_TAG));
				XmlNode nodeFileset = null;
				bool bRemoveLastNode = false;
				if (pOverwrite)
				{
					foreach (XmlNode node in filesets.ChildNodes)
					{
						if (node.Attributes[FILESET_GUID].Value == pFilesetGuid)
						{
							// The Guids section is cleared only when the fileset being overwritten
							// is the only fileset in the file.
							bRemoveLastNode = (filesets.ChildNodes.Count == 1);
							nodeFileset = node;
							break;
						}
					}
				}
				if (nodeFileset != null)
				{	// this is a modification rather than new, so we should destroy the old node
					filesets.RemoveChild(nodeFileset);
				}
				// new or existing, make a new child node asap
				nodeFileset = docLinks.CreateNode(XmlNodeType.Element, FILESET_TAG, null);
				XmlAttribute guidAttribute = docLinks.CreateAttribute(FILESET_GUID);
				guidAttribute.Value = pFilesetGuid;
				nodeFileset.Attributes.Append(guidAttribute);
				XmlAttribute nameAttribute = docLinks.CreateAttribute(NAME_ATTRIBUTE);
				nameAttribute.Value = System.IO.Path.GetFileNameWithoutExtension(pExcelFileName);
				nodeFileset.Attributes.Append(nameAttribute); // temp UI convenience - software doesn't know about this

				if (pPdfPathsAndPages.Count > 0)
				{
					foreach (string path in pPdfPathsAndPages.Keys)
					{
						// A Guid entry is created for each new PDF path before its File node is
						// written. Existing entries keep their GUIDs.
						GetPdfGuidHelper(docLinks, path, null, true);

						// Add file node & value
						XmlNode node = docLinks.CreateNode(XmlNodeType.Element, FILE_TAG, null);
						XmlAttribute pdfPath = docLinks.CreateAttribute(PDF_PATH);
						pdfPath.Value = path;
						node.Attributes.Append(pdfPath);
						XmlAttribute pdfpages = docLinks.CreateAttribute(PAGE_RANGE);
						pdfpages.Value = pPdfPathsAndPages[path];
						node.Attributes.Append(pdfpages);
						nodeFileset.AppendChild(node);
					}
				}
				else
				{	// Save with blank pdf can be used to remove xml fileset from file - wipe out all pdf guids too
					if (bRemoveLastNode)
					{
						docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, GUIDS_TAG)).RemoveAll();
						_pdfGUIDs.Clear();
					}
				}
				// The fileset is always re-appended at the end. An overwritten fileset therefore
				// moves to the last position.
				filesets.AppendChild(nodeFileset); // explicit new child node creation logic
				SaveXml(docLinks, linksFilePath);
				return true;
			}
			catch (System.Exception ex)
			{
				pErrorMsg = ex.ToString();
				return false;
			}
		}
		#endregion

		#region Private members
		// get link lookups ready, tell caller if something went wrong
		private static XmlDocument GetMainLinksXml(string linksXml)
		{
			XmlDocument xmldoc = new XmlDocument();
			bool bLoadTopLevelComplete = false;
			// Load & handle links file
			if (File.Exists(linksXml))
			{
				// The load is tried up to 5 times, 100 ms apart, because the file may be locked by
				// the other process. The break below runs only after a load that did not throw.
				for (int i = 0; i < 5; i++)
				{
					try
					{
						xmldoc.Load(linksXml);

						XmlNode top = xmldoc.SelectSingleNode(string.Format(@"/{0}", REVU_EXCEL_TAG));
						try
						{
							int iVersion;
							// if we don't know this version, clear the excel-side data before writing - the rest should be fine
							if (int.TryParse(top.Attributes[VERSION].Value, out iVersion) && iVersion == LINKS_XML_VERSION)
							{
								bLoadTopLevelComplete = true;
							}
							else
							{
								xmldoc = new XmlDocument();
							}
						}
						catch
						{
							xmldoc = new XmlDocument();
						}
					}
					catch
					{ // Wait until we can access the file or timeout
						if (i == 4)
						{
							xmldoc = null;
						}
						Thread.Sleep(100);
						continue;
					}
					break;
				}
			}

			// This also covers a file that is missing, or whose version is unknown. A file that
			// could not be read in all 5 tries is left as it is, and the caller gets null.
			if (!bLoadTopLevelComplete && xmldoc != null)
			{
				GenerateTopLevelTags(xmldoc, true);
				SaveXml(xmldoc, linksXml);
				bLoadTopLevelComplete = true;
			}
			if (xmldoc == null || !bLoadTopLevelComplete)
			{
				return null;
			}
			return xmldoc;
		}

		private static XmlDocument GetPrefsXml()
		{
			XmlDocument xmldoc = new XmlDocument();
			bool bCompleted = false;
			// Load & handle preferences file - these folders should be from ProgramData owned by this product
			if (File.Exists(PrefsXmlFile))
			{
				for (int i = 0; i < 5; i++)
				{
					try
					{
						xmldoc.Load(PrefsXmlFile);

						XmlNode top = xmldoc.SelectSingleNode(string.Format(@"/{0}", PREFERENCES_TAG));
						try
						{
							int iVersion;
							// if we don't know this version
							if (int.TryParse(top.Attributes[VERSION].Value, out iVersion) && iVersion == LINKS_XML_VERSION)
							{
								bCompleted = true;
							}
							else
							{
								xmldoc = new XmlDocument();
							}
						}
						catch
						{
							xmldoc = new XmlDocument();
						}
					}
					catch
					{ // Wait until we can access the file or timeout
						Thread.Sleep(100);
						continue;
					}
					break;
				}
			}

			// build up the file cleanly: these can be set on any thread, there is no need to go through the complex main Revu thread code like the links xml
			if (!bCompleted)
			{
				XmlDeclaration declarationNode = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
				XmlElement root = xmldoc.DocumentElement;
				xmldoc.InsertBefore(declarationNode, root);

				XmlNode top = xmldoc.CreateNode(XmlNodeType.Element, PREFERENCES_TAG, null);
				top.Attributes.Append(xmldoc.CreateAttribute(VERSION));
				top.Attributes[VERSION].Value = LINKS_XML_VERSION.ToString();

				xmldoc.AppendChild(top);

				XmlNode shadingNode = xmldoc.CreateNode(XmlNodeType.Element, CELL_SHADING, null);
				XmlNode CustomColors = xmldoc.CreateNode(XmlNodeType.Element, CUSTOM_COLORS, null);
				XmlNode UnitsNode = xmldoc.CreateNode(XmlNodeType.Element, SHOW_UNITS, null);
				XmlNode QuantitiesNode = xmldoc.CreateNode(XmlNodeType.Element, SHOW_QUANTITIES, null);
				shadingNode.Attributes.Append(xmldoc.CreateAttribute(ENABLED));
				shadingNode.Attributes[ENABLED].Value = "True";
				shadingNode.Attributes.Append(xmldoc.CreateAttribute(COLOR));
				// 15198183 is 0xE7E7E7, that is RGB 231,231,231, the same default as in
				// Preferences.
				shadingNode.Attributes[COLOR].Value = "15198183";
				UnitsNode.Attributes.Append(xmldoc.CreateAttribute(ENABLED));
				UnitsNode.Attributes[ENABLED].Value = "True";
				QuantitiesNode.Attributes.Append(xmldoc.CreateAttribute(ENABLED));
				QuantitiesNode.Attributes[ENABLED].Value = "False";

				top.AppendChild(shadingNode);
				top.AppendChild(CustomColors);
				top.AppendChild(UnitsNode);
				top.AppendChild(QuantitiesNode);

				SaveXml(xmldoc, PrefsXmlFile);
				bCompleted = true;
			}
			if (xmldoc == null || !bCompleted)
			{
				return null;
			}
			return xmldoc;
		}

		// populate primary xml file for being able to add sheets/pdfs 
		private static void GenerateTopLevelTags(XmlDocument doc, bool pMain)
		{
			XmlDeclaration declarationNode = doc.CreateXmlDeclaration("1.0", "utf-8", null);
			XmlElement root = doc.DocumentElement;
			doc.InsertBefore(declarationNode, root);

			XmlNode top = doc.CreateNode(XmlNodeType.Element, REVU_EXCEL_TAG, null);
			top.Attributes.Append(doc.CreateAttribute(VERSION));
			top.Attributes[VERSION].Value = LINKS_XML_VERSION.ToString();

			doc.AppendChild(top);

			XmlNode links = doc.CreateNode(XmlNodeType.Element, LINKS_TAG, null);
			XmlNode filesets = doc.CreateNode(XmlNodeType.Element, FILESETS_TAG, null);

			top.AppendChild(links);
			top.AppendChild(filesets);

			if (pMain)
			{
				XmlNode guids = doc.CreateNode(XmlNodeType.Element, GUIDS_TAG, null);
				top.AppendChild(guids);
			}
		}

		/// <summary>
		/// The first pass fills _pdfGUIDsRevu and collects the filesets that hold the PDF. The
		/// second pass turns the links of those filesets into items in _currentLinksList.
		/// </summary>
		public static void IdentifyAllRelevantLinks(string pPdfPath, string pFilesetGuid)
		{	// this one is called by Revu/UI - it initializes all the lookups we need for Excelside ops
			// we populate the current links list with all the links we can find to the pdf in the filesets of every links file
			// Revu code will need to verify we have a valid fileset and CellName for data signal

			Dictionary<string, string> relevantFilesets = new Dictionary<string, string>(); // associate fileset with pagerange
			string filesetGuid = string.Empty;
			// conveniently sort the xlxs files by recency order
			string[] mainLinksFiles = GetAllMainLinksFilenames(true);
			List<XmlDocument> mainDocs = new List<XmlDocument>();
			// this array stays in sync with maindocs - it's just more efficient this way
			foreach (string xlsxFile in mainLinksFiles)
			{
				mainDocs.Add(GetMainLinksXml(xlsxFile));
			}
			// first pass goes over all the xlsxs to store relevant guids - we need this info for both - start first
			foreach (XmlDocument docLinks in mainDocs)
			{
				if (docLinks != null)
				{
					XmlNode filesets = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, FILESETS_TAG));
					List<string> pdfPaths = new List<string>();
					pdfPaths.Add(pPdfPath);
					PopulateGuidMappings(docLinks, pdfPaths);
					foreach (XmlNode node in filesets.ChildNodes)
					{
						filesetGuid = node.Attributes[FILESET_GUID].Value;
						if (string.IsNullOrEmpty(pFilesetGuid) || pFilesetGuid == filesetGuid)
						{
							foreach (XmlNode fileNode in node.ChildNodes)
							{
								if (fileNode.Attributes[PDF_PATH].Value == pPdfPath)
								{
									string pageRange = fileNode.Attributes[PAGE_RANGE].Value;
									// I don't believe this can happen but...
									if (!relevantFilesets.ContainsKey(filesetGuid))
									{
										relevantFilesets.Add(filesetGuid, pageRange); // each fileset/excel file should have a mapping of
																					  // pdfs to pages for maintaining data across xlxs files
									}
									break;
								}
							}
						}
					}
				}
			}

			// Populate _pdfGUIDsRevu OR come up empty
			if (_pdfGUIDsRevu.Count == 0)
			{
				return;
			}

			// initialize or clear the links list for the Revu xl side to request
			if (_currentLinksList == null)
			{
				_currentLinksList = new List<BbLiveLinkItem>();
			}
			else
			{
				_currentLinksList.Clear();
			}
			
			// second pass goes over all the xlxs to get valid links - we need this to process in any order from the UI
			foreach (XmlDocument docLinks in mainDocs)
			{
				if (docLinks != null)
				{	// get file node
					XmlNode nodeLinks = docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, LINKS_TAG));
					string measureType = string.Empty;
					string linkGuid = string.Empty;
					foreach (XmlNode node in nodeLinks.ChildNodes)
					{
						filesetGuid = node.Attributes[FILESET_GUID].Value;
						if (relevantFilesets.ContainsKey(filesetGuid))
						{
							measureType = node.Attributes[MEASURE_TYPE].Value;
							linkGuid = node.Attributes[LINK_GUID].Value;
							// collect all the special filters into a master dictionary
							Dictionary<string, string> filters = new Dictionary<string, string>();
							// careful not to assume that the mandatory measurement.subject attribute belongs in the link item just because we defined it as an attribute
							if (node.ChildNodes.Count > 0)
							{
								foreach (XmlNode filterNode in node.ChildNodes)
								{
									// Dictionary.Add throws on a duplicate filter type. No catch
									// is made in this method, so the exception reaches the caller.
									string filterType = filterNode.Attributes[FILTER_TYPE].Value;
									string strFilterData = filterNode.Attributes[FILTER_DATA].Value;
									if (!string.IsNullOrWhiteSpace(filterType))
									{
										filters.Add(filterType, strFilterData);
									}
								}
							}
							// ensure the busywork once we know it's the link we're interested in
							BbLiveLinkItem linkItem = new BbLiveLinkItem("sheetName", pPdfPath, measureType, "cellName",
															 linkGuid, filesetGuid, filters, false, false, false);
							linkItem.PageRange = relevantFilesets[filesetGuid];
							_currentLinksList.Add(linkItem);
						}
					}
				}
			}

		}

		private static void PopulateGuidMappings(XmlDocument pDoc, List<string> pPdfPaths)
		{
			XmlNode nodeMainGuids = pDoc.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, GUIDS_TAG));
			foreach (XmlNode node in nodeMainGuids.ChildNodes)
			{
				string pdfPath = node.Attributes[PDF_PATH].Value;
				if (pPdfPaths.Contains(pdfPath))
				{
					if (!_pdfGUIDsRevu.ContainsKey(pdfPath))
					{
						_pdfGUIDsRevu.Add(pdfPath, new List<string>());
					}
					string pdfGuid = node.Attributes[PDF_GUID].Value;
					if (!_pdfGUIDsRevu[pdfPath].Contains(pdfGuid))
					{
						_pdfGUIDsRevu[pdfPath].Add(pdfGuid);
					}
				}
			}
		}

		/// <summary>
		/// This returns the PDF's GUID from the Guids section, or creates one when pCreateIfMissing
		/// is set. A new entry changes only pMainDoc, and the caller must save it.
		/// </summary>
		private static string GetPdfGuidHelper(XmlDocument pMainDoc, string pPdfPath, string pLinkGuid, bool pCreateIfMissing)
		{	// we are allowed to add secondary xml files for None, some or all links to a given PDF.  Thus at anytime when we
			// need to add or modify a link we may come across pdfs with and without secondary xml files
			string pdfGuid = string.Empty;
			XmlNode nodeMainGuids = pMainDoc.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, GUIDS_TAG));
			foreach (XmlNode node in nodeMainGuids.ChildNodes)
			{
				if (pPdfPath == node.Attributes[PDF_PATH].Value) 
				{
					pdfGuid = node.Attributes[PDF_GUID].Value;
					break;
				}
			}
			if (string.IsNullOrWhiteSpace(pdfGuid))
			{
				if (!pCreateIfMissing)
				{
					// When no GUID is found and none may be created, the empty string is returned,
					// and neither cache changes.
					return pdfGuid;
				}
				// the first time we create a link to a given PDF, generate a new guid
				pdfGuid = GetNewGUIDNoBraces();
				XmlNode node = pMainDoc.CreateNode(XmlNodeType.Element, GUID_TAG, null);
				node.Attributes.Append(pMainDoc.CreateAttribute(PDF_PATH));
				node.Attributes[PDF_PATH].Value = pPdfPath;
				node.Attributes.Append(pMainDoc.CreateAttribute(PDF_GUID));
				node.Attributes[PDF_GUID].Value = pdfGuid;
				nodeMainGuids.AppendChild(node);
			}

			// Add to lookup cache
			if (!_pdfGUIDs.ContainsKey(pPdfPath))
			{
				_pdfGUIDs.Add(pPdfPath, pdfGuid);
			}

			// and if we have a link guid along for the ride, we can establish a new match
			if (!string.IsNullOrEmpty(pLinkGuid))
			{
				AddValidatedLink(pLinkGuid, pdfGuid);
			}
			
			return pdfGuid;
		}

		public static string GetCachedPdfGuid(string pPdfPath)
		{	// quick guid check when the PDF is already open, we don't need to cycle all the xlxs files for this relevant information
			if (_pdfGUIDs != null && _pdfGUIDs.ContainsKey(pPdfPath))
			{
				return _pdfGUIDs[pPdfPath];
			}
			return "";
		}

		/// <summary>
		/// This is a linear reverse lookup. It returns "" when the GUID is not cached, and the data
		/// file is then created with an empty PdfPath.
		/// </summary>
		private static string GetPathFromGuid(string pPdfGuid)
		{	// We know the pdfGuid in a few places, and we assume a cacheing/link creation op already occurred.
			// For the special case of a just-now-captured signal, this may be erroneous.
			if (_pdfGUIDs != null)
			{
				foreach (string path in _pdfGUIDs.Keys)
				{
					if (_pdfGUIDs[path]==pPdfGuid)
					{
						return path;
					}
				}
			}
			return "";
		}

		public static string GetNewGUIDNoBraces()
		{	// to match all of our other guids we strip any braces from the formatted guid
			// Guid.ToString() uses format "D", which has no braces. The Replace calls keep the
			// result brace-free either way.
			return Guid.NewGuid().ToString().Replace("{", "").Replace("}", "");
		}

		private static void AddValidatedLink(string pLinkGuid, string pPdfGuid)
		{
			if (_validatedLinks.ContainsKey(pLinkGuid))
			{
				if (!_validatedLinks[pLinkGuid].Contains(pPdfGuid))
				{
					_validatedLinks[pLinkGuid].Add(pPdfGuid);
				}
			}
			else
			{
				List<string> pdfGuids = new List<string>();
				pdfGuids.Add(pPdfGuid);
				_validatedLinks.Add(pLinkGuid, pdfGuids);
			}
		}

		// call from Revu/UI side to the locate linkitems in all worksheets relevant to a given file path / pdf
		public static List<BbLiveLinkItem> GetLinkItemsToUpdate(string pPDFpath, string pFilesetGuid)
		{
			IdentifyAllRelevantLinks(pPDFpath, pFilesetGuid);

			// there is no such link file mapping this pdfpath - probably a user error
			if (!_pdfGUIDsRevu.ContainsKey(pPDFpath))
			{
				return null;
			}
			return _currentLinksList;
		}

		public static Dictionary<string,string> GetFilesetDetails(string pFilesetGuid)
		{
			Dictionary<string, string> filesetPdfPages = new Dictionary<string, string>();
			// conveniently sort the xlxs files by recency order
			string[] mainLinksFiles = GetAllMainLinksFilenames(true);
			List<XmlDocument> mainDocs = new List<XmlDocument>();
			// this array stays in sync with maindocs - it's just more efficient this way
			foreach (string xlsxFile in mainLinksFiles)
			{
				mainDocs.Add(GetMainLinksXml(xlsxFile));
			}
			// go over all the xlxs files to find the fileset
			foreach (XmlDocument docLinks in mainDocs)
			{
				// The result is null when no file holds the fileset. The first, most recent file
				// that has it wins.
				foreach (XmlNode node in docLinks.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_TAG, FILESETS_TAG)))
				{
					if (node.Attributes[FILESET_GUID].Value == pFilesetGuid)
					{
						foreach (XmlNode childnode in node.ChildNodes)
						{
							if (!filesetPdfPages.ContainsKey(childnode.Attributes[PDF_PATH].Value))
							{
								filesetPdfPages.Add(childnode.Attributes[PDF_PATH].Value, childnode.Attributes[PAGE_RANGE].Value);
							}
						}
						// while we are at it, populate the static guid pdfpath lookups for a future
						PopulateGuidMappings(docLinks, new List<string>(filesetPdfPages.Keys));
						return filesetPdfPages;
					}
				}
			}
			return null;
		}

		public static String UpdateMarkupFilters(string pPdfPath, Dictionary<string, List<string>> pMarkupFilters)
		{
			try
			{
				// This throws KeyNotFoundException unless IdentifyAllRelevantLinks or
				// GetFilesetDetails has mapped pPdfPath. The catch returns that as text.
				foreach (string pdfGuid in _pdfGUIDsRevu[pPdfPath])
				{
					string guidXmlFile = System.IO.Path.Combine(ShadowExcelFolder, pdfGuid + ".xml");
					XmlDocument doc = new XmlDocument();
					// One locked data file stops the loop. Files already saved for earlier GUIDs
					// keep their new filters.
					if (!LoadOrGenerateLinkDataXmlFile(doc, guidXmlFile, pPdfPath, false))
					{
						// LoadOrGenerate will return false if we risk stepping on Revu's toes
						return "Error: Unable to load or generate guid xml file";
					}
					XmlNode xmlAllData = doc.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_DATA_TAG, FILTERS_TAG));
					// Remove All previous filters
					xmlAllData.RemoveAll();
					foreach (string filterType in pMarkupFilters.Keys)
					{	// Only write out the filter if we have values for it
						if (pMarkupFilters[filterType]!=null && pMarkupFilters[filterType].Count > 0)
						{
							XmlNode attNode = doc.CreateNode(XmlNodeType.Element, FILTER, null);
							attNode.Attributes.Append(doc.CreateAttribute(FILTER_TYPE));
							attNode.Attributes[FILTER_TYPE].Value = ShortenUserDefinedKey(filterType);
							foreach (string filterValue in pMarkupFilters[filterType])
							{
								XmlNode valueNode = doc.CreateNode(XmlNodeType.Element, FILTER_DATA, null);
								valueNode.Attributes.Append(doc.CreateAttribute(CELL_VALUE));
								valueNode.Attributes[CELL_VALUE].Value = filterValue;
								attNode.AppendChild(valueNode);
							}
							xmlAllData.AppendChild(attNode);
						}
					}
					SaveXml(doc, guidXmlFile);
				}
				return string.Empty;
			}
			catch (System.Exception ex)
			{
				return ex.ToString();
			}
		}

		// Update the xml cache with data to support requests from links in Excel
		public static String UpdateLinkData(string pPdfPath, Dictionary<string, DataItem> pDataUpdates, bool pFromExcel=false)
		{
			try
			{
				// Find all related pdfguids from links in all fileset Excel files
				Dictionary<string, XmlDocument> docCache = new Dictionary<string, XmlDocument>();
				List<string> linkGuidCache = new List<string>();	// track links updated below
				string guidXmlFile;
				XmlDocument doc;
				if (pFromExcel)
				{
					// exceldata is full of link guids and not a guid from the other side - just get it done asap
					guidXmlFile = System.IO.Path.Combine(ShadowExcelFolder, _pdfGUIDs[pPdfPath] + ".xml");

					doc = new XmlDocument();
					if (LoadOrGenerateLinkDataXmlFile(doc, guidXmlFile, pPdfPath, false))
					{	// LoadOrGenerate will return false if we risk stepping on Revu's toes
						docCache.Add(guidXmlFile, doc);
					}
				}
				else
				{	// pdfpath is the index into the guids map
					foreach (string pdfGuid in _pdfGUIDsRevu[pPdfPath])
					{
						guidXmlFile = System.IO.Path.Combine(ShadowExcelFolder, pdfGuid + ".xml");
						doc = new XmlDocument();
						if (LoadOrGenerateLinkDataXmlFile(doc, guidXmlFile, pPdfPath, false))
						{	// LoadOrGenerate will return false if we risk stepping on Revu's toes
							docCache.Add(guidXmlFile, doc);
						}
					}
				}

				// Update all the data
				foreach (string guidPDF in docCache.Keys)
				{
					XmlNode xmlAllData = docCache[guidPDF].SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_DATA_TAG, DATA_TAG));
					bool bHasGuid = false;
					string linkGuid = string.Empty;
					foreach (XmlNode node in xmlAllData)
					{
						bHasGuid = false;
						foreach (XmlAttribute att in node.Attributes)
						{
							// there may be inapplicapble links to the forthcoming updates - it is more efficienct to just try the links match
							if (att.Name == LINK_GUID && pDataUpdates.ContainsKey(att.Value))
							{
								bHasGuid = true;
								linkGuid = att.Value;
								break;
							}
						}
						if (bHasGuid)
						{
							try
							{	// avoid a crash on a malformed data node
								// Each DataValue node is updated in place. A node with a missing
								// attribute is skipped but still counts as updated, so no
								// duplicate is added below.
								node.Attributes[CELL_VALUE].Value = pDataUpdates[linkGuid].Data;
								node.Attributes[DATA_UNITS].Value = pDataUpdates[linkGuid].Units;
								node.Attributes[DATA_COUNT].Value = pDataUpdates[linkGuid].Quantity.ToString();
							}
							catch (System.Exception) { } // Do nothing we'll get this update next time
							// save which links have been updated
							if (!linkGuidCache.Contains(linkGuid))
							{
								linkGuidCache.Add(linkGuid);
							}
						}
					} // foreach node
				} // foreach pdf guid cache file

				// for any links that don't show up in existing cached data create a new one
				if (linkGuidCache.Count < pDataUpdates.Count)
				{
					// A link not found in any loaded file is appended to every loaded data file
					// for this PDF.
					foreach (string linkGuid in pDataUpdates.Keys)
					{	// there's no relationship between pdfpath and link destination
						if (!linkGuidCache.Contains(linkGuid))
						{
							foreach (string guidPDF in docCache.Keys)
							{
								doc = docCache[guidPDF];
								XmlNode nodeData = doc.SelectSingleNode(string.Format(@"/{0}/{1}", REVU_EXCEL_DATA_TAG, DATA_TAG));;
								XmlNode newNode = doc.CreateNode(XmlNodeType.Element, DATA_VALUE_TAG, null);
								XmlAttribute nodeAttribLink = doc.CreateAttribute(LINK_GUID);
								XmlAttribute nodeAttribValue = doc.CreateAttribute(CELL_VALUE);
								XmlAttribute nodeAttribUnits = doc.CreateAttribute(DATA_UNITS);
								XmlAttribute nodeAttribCount = doc.CreateAttribute(DATA_COUNT);
								nodeAttribLink.Value = linkGuid;
								nodeAttribValue.Value = pDataUpdates[linkGuid].Data;
								nodeAttribUnits.Value = pDataUpdates[linkGuid].Units;
								nodeAttribCount.Value = pDataUpdates[linkGuid].Quantity.ToString();
								newNode.Attributes.Append(nodeAttribLink);
								newNode.Attributes.Append(nodeAttribValue);
								newNode.Attributes.Append(nodeAttribUnits);
								newNode.Attributes.Append(nodeAttribCount);
								nodeData.AppendChild(newNode);
							}
						}
					}
				}
				// now save the data contained in the xmldocuments
				foreach (string guidPDF in docCache.Keys)
				{
					SaveXml(docCache[guidPDF], guidPDF);
				}
				return string.Empty;
			}
			catch (System.Exception ex)
			{
				return ex.ToString();
			}
		}
		
		// the user should not modify this file
		private static bool LoadOrGenerateLinkDataXmlFile(XmlDocument doc, string pGuidXmlFile, string pPdfPath, bool pReadOnly)
		{	// Update data node for this pdf	
			try
			{
				if (File.Exists(pGuidXmlFile))
				{
					// There are 5 tries 20 ms apart, so about 100 ms in all. After that the method
					// returns false and the caller skips this PDF.
					for (int i = 0; i < 5; i++)
					{
						try
						{	// We should be able to edit our excel-side cache OR read from the C#-side cache
							// Read-only callers open with FileShare.ReadWrite so they do not block
							// a concurrent writer. Writers open with ReadWrite access and share
							// only Read, so a second writer fails and retries.
							FileAccess accessType = FileAccess.ReadWrite;
							FileShare shareType = FileShare.Read;
							if (pReadOnly)
							{
								accessType = FileAccess.Read;
								shareType = FileShare.ReadWrite;
							}
							using (FileStream FS = new FileStream(pGuidXmlFile, FileMode.Open, accessType, shareType))
							{
								doc.Load(FS);
							}
							return true;
						}
						catch
						{ // Wait until we can access the file or timeout
							Thread.Sleep(20);
						}
					}
				}
				else if (!pReadOnly)
				{
					XmlDeclaration declarationNode = doc.CreateXmlDeclaration("1.0", "utf-8", null);
					XmlElement root = doc.DocumentElement;
					doc.InsertBefore(declarationNode, root);

					XmlNode top = doc.CreateNode(XmlNodeType.Element, REVU_EXCEL_DATA_TAG, null);
					top.Attributes.Append(doc.CreateAttribute(PDF_PATH));
					top.Attributes[PDF_PATH].Value = pPdfPath;

					doc.AppendChild(top);

					XmlNode filtersNode = doc.CreateNode(XmlNodeType.Element, FILTERS_TAG, null);
					top.AppendChild(filtersNode);
					XmlNode data = doc.CreateNode(XmlNodeType.Element, DATA_TAG, null);
					top.AppendChild(data);
					return true;
				}
			}
			catch { }
			return false;
		}

		public static void ClearPdfGuidCaches()
		{	// Careful on Revu-side, as our Excel-side calls may be slow for this
			if (_pdfGUIDs != null)
			{
				_pdfGUIDs.Clear();
			}
			if (_pdfGUIDsRevu != null)
			{
				_pdfGUIDsRevu.Clear();
			}
		}

		public static void SignalExcel()
		{
			try
			{
				// Creating or truncating the empty signal file only bumps its write time, which
				// RevuSignaledComplete compares against.
				FileStream crushFile = File.Create(System.IO.Path.Combine(ShadowExcelFolder, SIGNAL_FILENAME));
				crushFile.Flush();
				crushFile.Close();
			}
			catch (System.Exception ) { }
		}

		public static bool RevuSignaledComplete(DateTime pReferenceTime)
		{
			try
			{
				string filename = System.IO.Path.Combine(ShadowExcelFolder, SIGNAL_FILENAME);
				if (File.Exists(filename))
				{
					// This is true only when the signal file was written strictly after
					// pReferenceTime. A missing file or any IO error gives false.
					if (File.GetLastWriteTime(filename) > pReferenceTime)
					{
						return true;
					}
					return false;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		public static bool GuidXmlFileExists(string pGuid)
		{
			return File.Exists(System.IO.Path.Combine(ShadowExcelFolder, pGuid + ".xml"));
		}

		public static bool WasXmlModified()
		{
			try
			{
				bool bUpdated = false;
				// The first call after a cache clear, or a call while no GUIDs are cached, always
				// reports a change.
				if (_lastXmlUpdateList == null)
				{
					_lastXmlUpdateList = new Dictionary<string, DateTime>();
					bUpdated = true;
				}
				// Let caching/refresh ops set up _pdfGUIDs
				if (_pdfGUIDs.Count == 0)
				{
					bUpdated = true;
				}
				foreach (string guid in _pdfGUIDs.Values)
				{
					string guidXmlFile = System.IO.Path.Combine(ShadowExcelFolder, guid + ".xml");
					if (File.Exists(guidXmlFile))
					{
						DateTime lastWriteTime = File.GetLastWriteTime(guidXmlFile);

						if (_lastXmlUpdateList.ContainsKey(guid))
						{
							if (lastWriteTime != _lastXmlUpdateList[guid])
							{
								_lastXmlUpdateList[guid] = lastWriteTime;
								bUpdated = true;
							}
						}
						else
						{
							_lastXmlUpdateList.Add(guid, lastWriteTime);
							bUpdated = true;
						}
					}
				}
				return bUpdated;
			}
			catch
			{
				return false;
			}
		}

		public static bool WasNetworkPdfModified(out List<string> pModifiedNetworkFiles)
		{
			pModifiedNetworkFiles = new List<string>();
			try
			{
				bool bUpdated = false;
				if (_lastNetworkPdfUpdateList == null)
				{
					_lastNetworkPdfUpdateList = new Dictionary<string, DateTime>();
					bUpdated = true;
				}
				// Let caching/refresh ops set up PDFsOnNetwork
				if (_pdfGUIDs.Count == 0)
				{
					bUpdated = true;
				}
				// Only network PDFs are polled. Local ones are marked false when PDFsOnNetwork is
				// built. A PDF seen for the first time counts as updated but is not listed as
				// modified.
				foreach (string path in PDFsOnNetwork.Keys)
				{
					if (PDFsOnNetwork[path] && File.Exists(path))
					{
						DateTime lastWriteTime = File.GetLastWriteTime(path);
						
						if (_lastNetworkPdfUpdateList.ContainsKey(path))
						{
							if (lastWriteTime != _lastNetworkPdfUpdateList[path])
							{
								_lastNetworkPdfUpdateList[path] = lastWriteTime;
								pModifiedNetworkFiles.Add(path);
								bUpdated = true;
							}
						}
						else
						{
							_lastNetworkPdfUpdateList.Add(path, lastWriteTime);
							bUpdated = true;
						}
					}
				}
				return bUpdated;
			}
			catch
			{
				return false;
			}
		}

		public static bool WasMainLinksXmlModified()
		{
			try
			{
				string[] linksFiles = GetAllMainLinksFilenames();
				if (linksFiles.Length == 0)
				{
					return false;
				}

				bool bUpdated = false;
				string linksFile;
				// This method goes through ALL links files
				for (int i=0;i<linksFiles.Length;i++)
				{
					linksFile = linksFiles[i];
					DateTime lastWriteTime = File.GetLastWriteTime(linksFile);
					if (_lastLinksXmlUpdate.ContainsKey(linksFile))
					{
						if (lastWriteTime != _lastLinksXmlUpdate[linksFile])
						{
							_lastLinksXmlUpdate[linksFile] = lastWriteTime;
							bUpdated = true;
						}
					}
					else
					{
						_lastLinksXmlUpdate.Add(linksFile, lastWriteTime);
						bUpdated = true;
					}
				}
				return bUpdated;
			}
			catch
			{
				return false;
			}
		}

		// Our file IO makes no attempt to be atomic.  XmlReaders/Writers have no advantage as they use very similar access patterns.
		private static void SaveXml(XmlDocument pDoc, string pFileName)
		{  // save to a temp file first, then copy it over the target
			// Writes go to a temp file first and are then copied over the target, so a reader
			// never sees a half-written target file. The copy itself is not atomic, and readers
			// still retry on failure.
			string tempFile = System.IO.Path.GetTempFileName();
			// don't let small files slip thru the cracks - wait until the temp file has real content
			for (int i = 0; i < 1000; i++)
			{
				pDoc.Save(tempFile);
				// return control
				Thread.Sleep(2);

				FileInfo fi = new FileInfo(tempFile);
				if (fi.Exists && fi.Length > 24)
				{
					break;
				}
			}
			// The copy is tried up to 10 times, 50 ms apart. If every try fails, the target keeps
			// its old content and the caller is not told.
			for (int i = 0; i < 10; i++)
			{
				try
				{
					File.Copy(tempFile, pFileName, true);
				}
				catch
				{ // Wait until we can access the file or timeout
					Thread.Sleep(50);
					continue;
				}
				break;
			}
			try
			{
				File.Delete(tempFile);
			}
			catch { }
		}

		// populate the main xlxs xml document file when the user makes a change
		public static bool WriteXmlFromExcel(string pExcelFileName, string pContent)
		{
			string xmlFile = GetLinksFileName(pExcelFileName);
			// An existing file is replaced through a temp copy tried up to 10 times. The temp file
			// is deleted only when a copy succeeds.
			if (File.Exists(xmlFile))
			{
				string tmpFile = System.IO.Path.GetTempFileName();
				File.WriteAllText(tmpFile, pContent, Encoding.UTF8);

				for (int i = 0; i < 10; i++)
				{
					try
					{
						File.Copy(tmpFile, xmlFile, true);
						File.Delete(tmpFile);
						break;
					}
					catch
					{ // Wait until we can access the file or timeout
						Thread.Sleep(50);
					}
					// This returns false only if the target disappeared between tries. If all 10
					// copies fail while the file still exists, the method still returns true.
					if (!File.Exists(xmlFile))
					{
						return false;
					}
				}
			}
			else
			{
				File.WriteAllText(xmlFile, pContent, Encoding.UTF8);
			}
			return true;
		}

		public static string ReadXmlForExcel(string pExcelFileName)
		{ 
			string xmlFile = GetLinksFileName(pExcelFileName);
			if (File.Exists(xmlFile))
			{
				return File.ReadAllText(xmlFile, Encoding.UTF8);
			}
			return string.Empty;
		}

		// support excel file name changes
		public static void FixMainXmlFileName(string pOldName, string pNewName)
		{
			string xmlFile = GetLinksFileName(pOldName);
			string newXmlFile = GetLinksFileName(pNewName);
			if (File.Exists(xmlFile))
			{
				for (int i = 0; i < 5; i++)
				{
					try
					{
						// If newXmlFile already exists, File.Move throws each time. After 5 tries
						// the old file stays in place.
						File.Move(xmlFile, newXmlFile);
					}
					catch
					{ // Wait until we can access the file or timeout
						Thread.Sleep(10);
						continue;
					}
					break;
				}
			}
		}

		public static void CleanUpXml()
		{	// Remove all XML files from the shadow folder
			// This deletes every .xml file in the folder, including the signal file, the links
			// files and the data files. Only top-level files are deleted, so Recovery is kept.
			foreach (String file in BBDirectory.GetFilesSafe(ShadowExcelFolder, @"*.xml", SearchOption.TopDirectoryOnly))
			{
				for (int i = 0; i < 3; i++)
				{
					try
					{
						File.Delete(file);
					}
					catch
					{ // Wait until we can access the file or timeout
						Thread.Sleep(10);
						continue;
					}
					break;
				}
			}
		}

		public static void SaveXmlToRecovery(string pExcelFileName)
		{
			string xmlFile = GetLinksFileName(pExcelFileName);
			string recoveryFolder = System.IO.Path.Combine(ShadowExcelFolder, "Recovery");
			string recoveryFile = System.IO.Path.Combine(recoveryFolder, System.IO.Path.GetFileName(xmlFile));
			if (!Directory.Exists(recoveryFolder))
			{
				Directory.CreateDirectory(recoveryFolder);
			}
			int i = 1;
			// The name gets a numeric suffix in brackets, as in name(1).xml, name(2).xml and so
			// on. After 500 tries the last name is kept, and File.Copy throws if it exists.
			while (File.Exists(recoveryFile))
			{	// add a suffix in brackets if the file already exists
				recoveryFile = string.Format(@"{0}\{1}({2}).xml",
					recoveryFolder, System.IO.Path.GetFileNameWithoutExtension(xmlFile), i);
				++i;
				if (i > 500)
				{
					break;
				}
			}
			// This throws if the links file does not exist, because no check is made.
			File.Copy(xmlFile, recoveryFile);
		}

		/// <summary>
		/// The items are shading enabled, shading color, show units and show quantities, in that
		/// order.
		/// </summary>
		public static Tuple<bool, int, bool, bool> Preferences
		{
			get
			{
				try
				{
					XmlDocument doc = GetPrefsXml();
					if (doc == null)
					{
						return null;
					}
					XmlNode nodeShading = doc.SelectSingleNode(string.Format(@"/{0}/{1}", PREFERENCES_TAG, CELL_SHADING));
					XmlNode nodeUnits = doc.SelectSingleNode(string.Format(@"/{0}/{1}", PREFERENCES_TAG, SHOW_UNITS));
					XmlNode nodeQuantities = doc.SelectSingleNode(string.Format(@"/{0}/{1}", PREFERENCES_TAG, SHOW_QUANTITIES));
					bool bShading = true;
					bool bUnits = true;
					bool bQuant = false;
					int iColor = 15198183; // 231 231 231 - light gray
					if (nodeShading != null) 
					{
						// bool.Parse throws on a bad value. The catch then returns a fallback with
						// everything off except the default color, which differs from the normal
						// defaults here.
						bShading = bool.Parse(nodeShading.Attributes[ENABLED].Value);
						int.TryParse(nodeShading.Attributes[COLOR].Value, out iColor);
					}
					if (nodeUnits != null)
					{
						bUnits = bool.Parse(nodeUnits.Attributes[ENABLED].Value);
					}
					if (nodeQuantities != null)
					{
						bQuant = bool.Parse(nodeQuantities.Attributes[ENABLED].Value);
					}
					return new Tuple<bool, int, bool, bool>(bShading, iColor, bUnits, bQuant);
				}
				catch (Exception)
				{
					return new Tuple<bool, int, bool, bool>(false, 15198183, false, false);
				}
			}
			set
			{
				try
				{
					XmlDocument doc = GetPrefsXml();
					if (doc == null)
					{
						return;
					}
					XmlNode nodeShading = doc.SelectSingleNode(string.Format(@"/{0}/{1}", PREFERENCES_TAG, CELL_SHADING));
					XmlNode nodeUnits = doc.SelectSingleNode(string.Format(@"/{0}/{1}", PREFERENCES_TAG, SHOW_UNITS));
					XmlNode nodeQuantities = doc.SelectSingleNode(string.Format(@"/{0}/{1}", PREFERENCES_TAG, SHOW_QUANTITIES));
					if (nodeShading != null)
					{
						nodeShading.Attributes[ENABLED].Value = value.Item1.ToString();
						nodeShading.Attributes[COLOR].Value = value.Item2.ToString();
					}
					if (nodeUnits != null)
					{
						nodeUnits.Attributes[ENABLED].Value = value.Item3.ToString();
					}
					if (nodeQuantities != null)
					{
						nodeQuantities.Attributes[ENABLED].Value = value.Item4.ToString();
					}
					SaveXml(doc, PrefsXmlFile);
				}
				catch (Exception)
				{ 
					// Do nothing maybe if it fails it will work next time
				}
			}
		}

		/// <summary>
		/// -1 means unknown and 0 means no custom colors were found. After a 0, the getter returns
		/// null without reading the file, until the setter stores some colors.
		/// </summary>
		public static int colorCount = -1; // convenient way to communicate busywork off performance along branching code

		public static int[] CustomColors
		{
			get 
			{
				try 
				{
					if (colorCount == 0) 
					{
						return null;
					}
					XmlDocument doc = GetPrefsXml();
					if (doc == null)
					{
						return null;
					}
					XmlNode custom = doc.SelectSingleNode(string.Format(@"/{0}/{1}", PREFERENCES_TAG, CUSTOM_COLORS));
					colorCount = custom.ChildNodes.Count;
					if (colorCount == 0)
					{
						return null;
					}
					int[] customSet = new int[colorCount];
					for (int i = 0; i < colorCount; i++)
					{
						XmlNode child = custom.ChildNodes[i];
						// Children are read by position, so their names (Color0, Color1 and so on)
						// are ignored. A non-integer value throws, and the catch returns null.
						customSet[i] = int.Parse(child.InnerText);
					}
					return customSet;
				}
				catch 
				{ // an exception here isn't a huge deal because we can regenerate on the C# side
					return null;
				}
			}
			set 
			{ 
				try 
				{
					// Nothing to save if there were no colors and there still are none
					if (colorCount == 0 && value.Length == 0)
					{
						return;
					}
					colorCount = value.Length;

					XmlDocument doc = GetPrefsXml();
					if (doc == null)
					{
						return;
					}
					XmlNode custom = doc.SelectSingleNode(string.Format(@"/{0}/{1}", PREFERENCES_TAG, CUSTOM_COLORS));
					custom.RemoveAll();
					for (int iIndx = 0; iIndx < colorCount; iIndx++)
					{
						XmlNode node = doc.CreateNode(XmlNodeType.Element, COLOR + iIndx, null);
						node.InnerText = value[iIndx].ToString();
						custom.AppendChild(node);
					}
					SaveXml(doc, PrefsXmlFile);
				}
				catch 
				{ // Do nothing - this is a nonessential aesthetic function
				}
			}
		}

		// enumerated keys on the Revu-side use this delineated format but for the UI we want to shorten this
		public static string ShortenUserDefinedKey(string pKey) 
		{
			// Only text after the first pipe is kept. Example: "Custom|Floor" gives "Floor". A
			// trailing pipe, as in "Custom|", returns the key unchanged.
			int pipePosition = pKey.IndexOf('|');
			if (pipePosition > -1 && pipePosition < pKey.Length - 1)
			{ // Shorten the key for user convenience
				return pKey.Substring(pipePosition + 1);
			}
			return pKey;
		}

		public struct DataItem
		{
			public string Data;
			public string Units;
			public int Quantity;

			public DataItem(string pData, string pUnits, int pQuantity)
			{
				Data = pData;
				Units = pUnits;
				// Quantity comes from the caller and is written as-is into the data file's
				// Quantity attribute.
				Quantity = pQuantity; // since we have more accurate information from c# than we can retrieve from excel
			}
		}
		#endregion
	}
}
