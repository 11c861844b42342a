/*
 * Holds the settings of a batch search: the locations to search, the search actions to apply, and
 * the options for link handling, highlighting, case and whole-word matching. GetSearchList and
 * GetSampleSearchItem turn either the assigned page set or the enabled locations into search
 * items. DMS documents are opened through LoadDMSDocument, and files that cannot be opened are
 * recorded in an optional summary. A ListChanged handler on the action list keeps a map from query
 * text to actions current, so each action's IsUnique flag shows whether another action shares its
 * query. The whole object round-trips through XML, and the action list alone round-trips through a
 * two-column CSV using the nested CsvReader and Csv helpers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using System.Xml;
using System.Xml.Linq;

using CoreLoc = Mirilix.Core.Localization.CoreLoc;
using Mirilix.Core.Utilities.Extensions;
using DradeZa;
using Mirilix.Windows.DMS;
using DradeZa.Util;

using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Tabs.PageSet;

namespace Mirilix.Windows.Support.Search
{
	public class BatchSearchData
	{
		 /// <summary>
		 /// Element names written by ExportToXMLNode and read back by ImportFromXML, so renaming
		 /// one stops files written under the old name from loading that value.
		 /// </summary>
		 private const string KEY_BATCHSEARCHDATA = "BatchSearchData";
		 private const string KEY_LOCATIONS = "Locations";
		 private const string KEY_SEARCHACTIONS = "SearchActions";
		 private const string KEY_USERELATIVEPATHS = "UseRelativePaths";
		 private const string KEY_HYPERLINKBEHAVIOR = "HyperlinkBehavior";
		 private const string KEY_HIGHLIGHTHYPERLINKS = "HighlightHyperlinks";
		 private const string KEY_LINEWIDTH = "LineWidth";
		 private const string KEY_BORDERSTYLE = "BorderStyle";
		 private const string KEY_FLATTENHYPERLINKS = "FlattenHyperlinks";
		 private const string KEY_HIGHLIGHTCOLOR = "HighlightColor";
		 private const string KEY_CASESENSITIVE = "CaseSensitive";
		 private const string KEY_WHOLEWORDSONLY = "WholeWordsOnly";

		 /// <summary>
		 /// Maps each query string to the set of actions that use it, compared with the default
		 /// case-sensitive string comparer, and is kept in step with SearchActions so IsUnique can
		 /// be set on the members of each set.
		 /// </summary>
		 private readonly System.Collections.Generic.Dictionary<string, HashSet<BatchSearchAction>> m_oActionUniquenessDict;
		 private readonly IWinDMSManager _dmsManager;
		 /// <summary>
		 /// Sets the defaults for a new search. The ListChanged handler is attached to the list
		 /// created here only, so any list later assigned through the SearchActions setter gets no
		 /// uniqueness tracking unless the handler is attached again, as Clone does.
		 /// </summary>
		 public BatchSearchData(IWinDMSManager dmsManager)
		 {
			_dmsManager = dmsManager;
            SearchLocations = new SortableBindingList<BatchSearchLocation>();
            SearchActions = new SortableBindingList<BatchSearchAction>();
            UseRelativePaths = true;
            HighlightLinks = false;
            HighlightColor = System.Drawing.Color.Yellow;
            LineWidth = 1;
            BorderStyle = 0;
            FlattenLinks = false;
            //get translated strings and pair with enum types
            HyperlinkBehaviorTypeList = new System.Collections.Generic.Dictionary<string, int>();
            // The keys are localized labels, so they vary with the active language, while the
            // values are the enum numbers that are stored.
            HyperlinkBehaviorTypeList.Add(CoreLoc.Translated.StrOverwriteExisting, (int)HyperlinkBehaviorEnum.Overwrite);
            HyperlinkBehaviorTypeList.Add(CoreLoc.Translated.StrMaintainExisting, (int)HyperlinkBehaviorEnum.MaintainExisting);

            SearchActions.ListChanged += SearchActions_ListChanged;
            m_oActionUniquenessDict = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<BatchSearchAction>>();
            PageSet = null;
            CaseSensitive = false;
            WholeWordsOnly = true;
		 }

		 /// <summary>
		 /// Builds an independent copy: each location and action is cloned into new lists. Settings
		 /// are copied one by one, and the behavior label map is rebuilt by the constructor rather
		 /// than copied.
		 /// </summary>
		 internal BatchSearchData Clone()
		 {
			 BatchSearchData bsOther = new BatchSearchData(_dmsManager);
			 bsOther.SearchLocations = new SortableBindingList<BatchSearchLocation>();
			 foreach (BatchSearchLocation location in this.SearchLocations)
				bsOther.SearchLocations.Add(location.Clone());
 			 bsOther.SearchActions = new SortableBindingList<BatchSearchAction>();
			 // The constructor's handler was on the list just replaced, so it is attached to the
			 // new list here; each cloned action added below then registers in the copy's
			 // uniqueness map.
			 bsOther.SearchActions.ListChanged += bsOther.SearchActions_ListChanged;
			 foreach (BatchSearchAction action in this.SearchActions)
				bsOther.SearchActions.Add(action.Clone());
			bsOther.UseRelativePaths = this.UseRelativePaths;
			bsOther.HyperlinkBehavior = this.HyperlinkBehavior;
			// The page set object itself is shared between the original and the copy, not cloned.
			bsOther.PageSet = this.PageSet;
			bsOther.CaseSensitive = this.CaseSensitive;
			bsOther.WholeWordsOnly = this.WholeWordsOnly;
			bsOther.HighlightColor = this.HighlightColor;
			bsOther.HighlightLinks = this.HighlightLinks;
			bsOther.LineWidth = this.LineWidth;
			bsOther.BorderStyle = this.BorderStyle;
			bsOther.FlattenLinks = this.FlattenLinks;
			return bsOther;
		 }

		 public void ClearSearchActions()
		 {
			 SearchActions.Clear();
			 // The uniqueness map is cleared along with the list, so no query groups from removed
			 // actions survive.
			 m_oActionUniquenessDict.Clear();
		 }

		 public void ClearSearchLocations()
		 {
			 SearchLocations.Clear();
		 }

		 /// <summary>
		 /// Empties both lists but leaves every option property at its current value.
		 /// </summary>
		 public void Clear()
		 {
			 ClearSearchActions();
			 ClearSearchLocations();
		 }

		 /// <summary>
		 /// Marked bindable so data-binding code can treat these option flags as bindable
		 /// properties.
		 /// </summary>
		 [Bindable(true)]
		 public bool UseRelativePaths { get; set; }
		 [Bindable(true)]
		 public bool HighlightLinks { get; set; }
		 public SortableBindingList<BatchSearchLocation> SearchLocations { get; set; }
		 public SortableBindingList<BatchSearchAction> SearchActions { get; set; }

         /// <summary>
         /// Persisted as a signed ARGB integer, so any alpha value is kept through export and
         /// import.
         /// </summary>
         public System.Drawing.Color HighlightColor { get; set; }
		 public decimal LineWidth { get; set; }
		 public int BorderStyle { get; set; }
		 public bool FlattenLinks { get; set; }

		 public bool CaseSensitive { get; set; }
		 public bool WholeWordsOnly { get; set; }

		// This data gets stored, so do not change without updating the old settings
		public int HyperlinkBehaviorBinder
		{
			get
			{
				return (int)HyperlinkBehavior;
			}
			set
			{
				HyperlinkBehavior = (HyperlinkBehaviorEnum)value;
			}
		}
		
		public HyperlinkBehaviorEnum HyperlinkBehavior { get; set; }
		
		public System.Collections.Generic.Dictionary<string, int> HyperlinkBehaviorTypeList { get; set; }

		 public PageSetBEXFile PageSet { get; set;}

         #region Operation
		 /// <summary>
		 /// Snapshot taken by CacheSearchActions and consumed by ResetSearchActionsCache; it stays
		 /// null when no snapshot is taken.
		 /// </summary>
		 private List<BatchSearchAction> m_oCachedActions;

		 /// <summary>
		 /// Keeps the uniqueness map and IsUnique flags in step with SearchActions as items are
		 /// added or removed.
		 /// </summary>
		 void SearchActions_ListChanged(object sender, ListChangedEventArgs e)
		 {
			 if (e.NewIndex < 0 || e.NewIndex > SearchActions.Count)
			 {
				 return;
			 }

			 ListChangedType lct = e.ListChangedType;
			 switch (lct)
			 {
				 case ListChangedType.ItemAdded:
					 {
						 // An addition registers only the new item; the flags of the actions
						 // already in its query group are updated incrementally by
						 // AddAndCheckQueryUniqueness.
						 BatchSearchAction itemToAdd = SearchActions[e.NewIndex];
						 AddAndCheckQueryUniqueness(itemToAdd);
						 break;
					 }
				 case ListChangedType.Reset:
				 // When an item is deleted it is already gone from the list, so the map is rebuilt
				 // from scratch by re-adding every remaining action in list order, which
				 // recomputes every flag.
				 case ListChangedType.ItemDeleted:
					 {
						 m_oActionUniquenessDict.Clear();
						 foreach (BatchSearchAction bsa in SearchActions)
						 {
							 AddAndCheckQueryUniqueness(bsa);
						 }
						 break;
					 }
				 default:
					 {
						 break;
					 }
			 }
		 }

		 /// <summary>
		 /// Convenience overload for callers that do not need to know whether the document was
		 /// already open.
		 /// </summary>
		 public static ADMSDocument LoadDMSDocument(Documents pTempDocuments, ADMSDocument pDMSDoc, BatchSearchSummary pSummary, IWinDMSManager dmsManager)
		 {
			 bool temp;
			 return LoadDMSDocument(pTempDocuments, pDMSDoc, pSummary, out temp, dmsManager);
		 }

		 /// <summary>
		 /// Returns the DMS document for pDMSDoc, reusing one already loaded under the same remote
		 /// path or opening its local file otherwise. It returns null when the file is password
		 /// protected, fails to open, is a package, or throws a PDF format error, and each of these
		 /// cases is listed in pSummary when one is given. Exceptions other than the PDF format
		 /// error propagate to the caller.
		 /// </summary>
		 public static ADMSDocument LoadDMSDocument(Documents pTempDocuments, ADMSDocument pDMSDoc, BatchSearchSummary pSummary, out bool pWasOpen, IWinDMSManager dmsManager)
		 {
			 pWasOpen = false;
			 try
			 {
				 Documents.DocumentOpenResultEnu openResult;
				 //DMS can have more than one availiable file with the same name, we need to open the specific one we are useing, not just one that matches the file name.
				 Document currentDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(pDMSDoc.RemoteFilePathDisplay);
				 // Only documents that are not already loaded are opened from the local file
				 // through the temporary document collection.
				 if (currentDoc == null)
				 {
					 currentDoc = pTempDocuments.Open(pDMSDoc.LocalFileName, true, out openResult, false, pDMSDoc);
					 // Password-protected files go only into PasswordProtected and return at once,
					 // so they are never also counted as unable to open.
					 if (openResult == Documents.DocumentOpenResultEnu.DocumentPasswordRequired)
					 {
						 if (pSummary != null)
						 {
							 pSummary.PasswordProtected.Add(pDMSDoc.RemoteFilePathDisplay);
						 }
						 return null;
					 }
					 else if (openResult != Documents.DocumentOpenResultEnu.DocumentOpened)
					 {
						 if (pSummary != null)
						 {
							 pSummary.UnableToOpen.Add(pDMSDoc.RemoteFilePathDisplay);
						 }
						 return null;
					 }
				 }
				 else
				 {
					 // An already loaded document is reused, and its check-out state is updated
					 // from the requested DMS record.
					 pWasOpen = true;
					 (currentDoc.DMSDocument as ADMSDocument).UpdateCheckOut(pDMSDoc);
				 }

				 // Package documents fall through to the code below and are reported as unable to
				 // open.
				 if (!currentDoc.IsPackage)
				 {
					 return (currentDoc.DMSDocument as ADMSDocument);
				 }
			 }
			 catch (DradeZa.PDFFileFormateException pffe)
			 {
				 // A format error is logged and shown to the user, then handled like any other
				 // failure below.
				 PDFUtil.Report.Err(pffe);
				 dmsManager.MessageManager.DoErrorMessage(pffe.Message);
			 }

			 // Reached for packages and for format errors.
			 if (pSummary != null)
			 {
				 pSummary.UnableToOpen.Add(pDMSDoc.RemoteFilePathDisplay);
			 }
			 return null;
		 }

		 /// <summary>
		 /// Returns the first item a search would produce, or null, so that no more than one
		 /// document is opened. With a page set, that is the first page set item that yields a
		 /// document. Otherwise the enabled locations are tried in list order, and the first
		 /// location that gives a result ends the scan. DMS loads pass a null summary, so failures
		 /// here are not recorded anywhere.
		 /// </summary>
		 public ASearchItem GetSampleSearchItem(Documents pTempDocuments)
		 {
			 if (PageSet != null)
			 {
				 var document = PageSet.PageSetItemList.Select(psi => psi.GetDocument(false, install: true, int.MaxValue)).FirstOrDefault(d => d != null);
				 return document == null ? null : new SearchItemDocument(document, true);
			 }

			 foreach (BatchSearchLocation location in SearchLocations.Where(x=>x.DoSearch))
			 {
				 switch (location.Type)
				 {
					 case BatchSearchLocation.LocationType.File:
                     {
                         if (File.Exists(location.Path))
						 {
							 return new SearchItemFilePath(location.Path, _dmsManager);
						 }
                         break;
                     }
                     case BatchSearchLocation.LocationType.Folder:
                     {
                         if (Directory.Exists(location.Path))
                         {
                             try
                             {
                                 // Directory.EnumerateFiles with no pattern lists only the
                                 // folder's top level. A file is skipped when it is itself listed
                                 // as a disabled location or its name fails IsPdfFileName.
                                 foreach (string filename in Directory.EnumerateFiles(location.Path))
                                 {
                                     // Backup sessions (in .cpk files) are not repairable by PDFLibrary
                                     if (!SearchLocations.Any(x => x.Path == filename && x.DoSearch == false) && filename.IsPdfFileName())
                                     {
                                         return new SearchItemFilePath(filename, _dmsManager);
                                     }
                                 }
                             }
                             catch (Exception e)
                             {
                                 PDFUtil.Report.Err(e.Message);
                             }
                         }
                         break;
                     }
					 case BatchSearchLocation.LocationType.DMSFile:
					 {
						 ADMSDocument doc = LoadDMSDocument(pTempDocuments, location.DMSDocument, null, _dmsManager);
						 if (doc != null)
						 {
							 return new SearchItemDocument(doc.Document, false);
						 }
						 break;
					 }
					 case BatchSearchLocation.LocationType.DMSFolder:
					 {
						 foreach (ADMSDocument pDMSDoc in location.DMSFolderDocs)
						 {
							 ADMSDocument doc = LoadDMSDocument(pTempDocuments, pDMSDoc, null, _dmsManager);
							 if (doc != null)
							 {
								 return new SearchItemDocument(doc.Document, false);
							 }
						 }
						 break;
					 }
					 case BatchSearchLocation.LocationType.NewDocument:
					 {
						 break;
					 }
					 // Other location types are treated as a file path first and then as a folder
					 // path, whichever exists on disk.
					 default:
					 {
                         // This is currently implemented to search for valid files when searching a file or a folder. We can change this if we update the
                         // options to scan a folder rather than a selected file.
                         if (File.Exists(location.Path))
                         {
                             return new SearchItemFilePath(location.Path, _dmsManager);
                         }
                         if (Directory.Exists(location.Path))
				         {
                             try
                             {
                                 foreach (string filename in Directory.EnumerateFiles(location.Path))
                                 {
                                     // Backup sessions (in .cpk files) are not repairable by PDFLibrary
                                     if (!SearchLocations.Any(x => x.Path == filename && x.DoSearch == false) && filename.IsPdfFileName())
                                     {
                                         return new SearchItemFilePath(filename, _dmsManager);
                                     }
                                 }
                             }
                             catch (Exception e)
                             {
                                 PDFUtil.Report.Err(e.Message);
                             }
				         }
                         break;
					 }
				 }
			 }
			return null;
		 }

		 /// <summary>
		 /// Builds the full list of items to search. A page set, when assigned, replaces the
		 /// location list entirely. Progress, when a view model is given, rises by a fixed step per
		 /// entry, and a cancel returns an empty list, discarding any items already collected.
		 /// </summary>
		 public List<ASearchItem> GetSearchList(Documents pTempDocuments, BatchSearchSummary pSummary = null, DialogProgressViewModel pProgress = null)
		 {
            // If batch searching a pageset, retrieve the latest revision paths and process.
            if (PageSet != null)
            {
                // Groups the page indices of each page set item under its document, so that each
                // document is searched once. For example, items (A, page 0), (B, page 2) and (A,
                // page 5) give A with [0, 5] and B with [2].
                var pdfToPageIndices = new Dictionary<Document, List<int>>();
                var pageSetItems = PageSet.GetLatestRevisionsPageSetItems(false);
                float progress = 0.0f;
                // With three page set items the step is one third, so progress reads about 0.33,
                // 0.67 and 1.0.
                float progressStep = 1.0f / pageSetItems.Count;
                foreach (PageSetItem psi in pageSetItems)
                {
                    if (pProgress != null)
                    {
                        if (pProgress.UserCanceled)
                        {
                            return new List<ASearchItem>();
                        }
                        progress += progressStep;
                        pProgress.Progress = progress;
                    }

                    var document = psi.GetDocument(false, install: true, int.MaxValue);
                    if (document == null) continue;

                    if (!pdfToPageIndices.TryGetValue(document, out var pageIndices))
                    {
                        pageIndices = new List<int>();
                        pdfToPageIndices.Add(document, pageIndices);
                    }
                    
                    pageIndices.Add(psi.PageIndex);
                }

                return pdfToPageIndices.Select(kvp => new SearchItemDocument(kvp.Key, kvp.Value, true)).Cast<ASearchItem>().ToList();
            }

            float thisProgress = 0.0f;
            // The step is one over the count of all locations, enabled or not, while only the
            // enabled ones advance it.
            float thisProgressStep = 1.0f / SearchLocations.Count;
            System.Collections.Generic.List<ASearchItem> returnList = new System.Collections.Generic.List<ASearchItem>();
			foreach (BatchSearchLocation location in SearchLocations.Where(x=>x.DoSearch))
			{
                if (pProgress != null)
                {
                    if (pProgress.UserCanceled)
                    {
                        return new System.Collections.Generic.List<ASearchItem>();
                    }
                    thisProgress += thisProgressStep;
                    pProgress.Progress = thisProgress;
                }
				
				switch (location.Type)
				{
                    case BatchSearchLocation.LocationType.File:
                    {
                        if (File.Exists(location.Path))
					    {
						    returnList.Add(new SearchItemFilePath(location.Path, _dmsManager));
					    }
                        else if (pSummary != null)
                        {
                            // Missing files and folders are recorded under UnableToOpen by their
                            // path when a summary is given.
                            pSummary.UnableToOpen.Add(location.Path);
                        }
    					break;
					}
				    case BatchSearchLocation.LocationType.Folder:
                    {
                        if (Directory.Exists(location.Path))
                        {
                            try
                            {
                                // Same folder filter as in GetSampleSearchItem. An enumeration
                                // error is logged and keeps any files already added from that
                                // folder.
                                foreach (string filename in Directory.EnumerateFiles(location.Path))
                                {
                                    // Backup sessions (in .cpk files) are not repairable by PDFLibrary
                                    if (!SearchLocations.Any(x => x.Path == filename && x.DoSearch == false) && filename.IsPdfFileName())
                                    {
                                        returnList.Add(new SearchItemFilePath(filename, _dmsManager));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                PDFUtil.Report.Err(e.Message);
                            }
                        }
                        else if (pSummary != null)
                        {
                            pSummary.UnableToOpen.Add(location.Path);
                        }
						break;
					}
					case BatchSearchLocation.LocationType.DMSFile:
					{
						ADMSDocument doc = LoadDMSDocument(pTempDocuments, location.DMSDocument, pSummary, _dmsManager);
                        if (doc != null && location.DoSearch)
						{
							returnList.Add(new SearchItemDocument(doc.Document, false));
						}
						break;
					}
					case BatchSearchLocation.LocationType.DMSFolder:
					{
						// A DMS folder with no documents is reported by its folder path as unable
						// to open.
						if (location.DMSFolderDocs.Length == 0)
						{
							if (pSummary != null)
							{
								pSummary.UnableToOpen.Add(location.Path);
							}
						}
						else
						{
							foreach (ADMSDocument pDMSDoc in location.DMSFolderDocs)
							{
								ADMSDocument doc = LoadDMSDocument(pTempDocuments, pDMSDoc, pSummary, _dmsManager);
                                if (doc != null && location.DoSearch)
								{
									returnList.Add(new SearchItemDocument(doc.Document, false));
								}
							}
						}
						break;
					}
					case BatchSearchLocation.LocationType.NewDocument:
					{
						break;
					}
					default:
					{
                        // This is currently implemented to search for valid files when searching a file or a folder. We can change this if we update the
                        // options to scan a folder rather than a selected file.
                        if (File.Exists(location.Path))
                        {
                            returnList.Add(new SearchItemFilePath(location.Path, _dmsManager));
                        }
                        else if (Directory.Exists(location.Path))
						{
                            try
                            {
                                foreach (string filename in Directory.EnumerateFiles(location.Path))
                                {
                                    // Backup sessions (in .cpk files) are not repairable by PDFLibrary
                                    if (!SearchLocations.Any(x => x.Path == filename && x.DoSearch == false) && filename.IsPdfFileName())
                                    {
                                        returnList.Add(new SearchItemFilePath(filename, _dmsManager));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                PDFUtil.Report.Err(e.Message);
                            }
						}
						else if (pSummary != null)
						{
							pSummary.UnableToOpen.Add(location.Path);
						}
						break;
					}
				}
			}
			return returnList;
		 }

		#endregion Operation

		#region I/O
		/// <summary>
		/// Appends the locations and actions found anywhere below pXel, then applies each option
		/// element that is present. Missing option elements keep their current values. A Location
		/// or SearchAction lacking a required child, or holding a value that fails to parse, throws
		/// a NullReferenceException or a FormatException here.
		/// </summary>
		internal void ImportFromXML(XElement pXel)
		{
            if (pXel == null)
            {
                return;
            }
            // Descendants matches at any depth, so these are found whether or not they sit inside
            // Locations or SearchActions wrapper elements.
            foreach (XElement xel in pXel.Descendants("Location"))
            {
                var t = xel.Element("DoSearch");
                bool pDoSearch = bool.Parse(t.Value);
                t = xel.Element("Path");
                string pPath = t.Value;

                this.SearchLocations.Add(new BatchSearchLocation(pDoSearch, pPath, _dmsManager, true));
            }

            foreach (XElement xel in pXel.Descendants("SearchAction"))
            {
                var t = xel.Element("DoAction");
                bool pDoAction = bool.Parse(t.Value);
                t = xel.Element("Query");
                string pQuery = t.Value;
                t = xel.Element("Action");
                string pAction = t.Value;
                BatchSearchAction pSearchAction = new BatchSearchAction(pDoAction, pQuery, pAction, _dmsManager, null);
                // The saved file path is optional for each action.
                t = xel.Element("Filepath");
                if (t != null)
                {
                    pSearchAction.SetSavedPath(t.Value);
                }
                // Each Add raises ListChanged, which registers the action in the uniqueness map.
                this.SearchActions.Add(pSearchAction);
            }

			var pXelTemp = pXel.Element(KEY_USERELATIVEPATHS);
			if (pXelTemp != null)
			{
				this.UseRelativePaths = bool.Parse(pXelTemp.Value);
			}

			pXelTemp = pXel.Element(KEY_HYPERLINKBEHAVIOR);
			if (pXelTemp != null)
			{
				this.HyperlinkBehavior = (HyperlinkBehaviorEnum)int.Parse(pXelTemp.Value);
			}

			pXelTemp = pXel.Element(KEY_HIGHLIGHTHYPERLINKS);
			if (pXelTemp != null)
			{
				this.HighlightLinks = bool.Parse(pXelTemp.Value);
			}

            pXelTemp = pXel.Element(KEY_HIGHLIGHTCOLOR);
            if (pXelTemp != null)
            {
                // Reverses the ToArgb value written by ExportToXMLNode.
                this.HighlightColor = System.Drawing.Color.FromArgb(int.Parse(pXelTemp.Value));
            }

			pXelTemp = pXel.Element(KEY_LINEWIDTH);
			if (pXelTemp != null)
			{
				this.LineWidth = decimal.Parse(pXelTemp.Value);
			}
			pXelTemp = pXel.Element(KEY_BORDERSTYLE);
			if (pXelTemp != null)
			{
				this.BorderStyle = int.Parse(pXelTemp.Value);
			}
			pXelTemp = pXel.Element(KEY_FLATTENHYPERLINKS);
			if (pXelTemp != null)
			{
				this.FlattenLinks = bool.Parse(pXelTemp.Value);
			}

			pXelTemp = pXel.Element(KEY_CASESENSITIVE);
			if (pXelTemp != null)
			{
				this.CaseSensitive = bool.Parse(pXelTemp.Value);
			}
			pXelTemp = pXel.Element(KEY_WHOLEWORDSONLY);
			if (pXelTemp != null)
			{
				this.WholeWordsOnly = bool.Parse(pXelTemp.Value);
			}
		}

		/// <summary>
		/// Replaces the current locations and actions with those in the file, returning false on
		/// any load or parse error.
		/// </summary>
		public bool ImportFromXML(string pPath)
		{
		 	this.Clear();
			try
			{
                XDocument xd = XDocument.Load(pPath);
			 	this.ImportFromXML(xd.Root);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				// On failure, both lists are emptied again so a partial import is not kept, while
				// option values already parsed before the error are not reverted.
				this.ClearSearchActions();
				this.SearchLocations.Clear();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes one BatchSearchData element. Each location and action writes its own XML through
		/// WriteXMLNode.
		/// </summary>
		internal void ExportToXMLNode(XmlWriter xmlTextWriter)
		{
			xmlTextWriter.WriteStartElement(KEY_BATCHSEARCHDATA);
			// The Locations and SearchActions wrappers are written only when their list has items,
			// and import finds the child elements either way.
			if (this.SearchLocations.Count > 0)
			{
				xmlTextWriter.WriteStartElement(KEY_LOCATIONS);
				foreach(BatchSearchLocation bsl in this.SearchLocations)
				{
					bsl.WriteXMLNode(xmlTextWriter);
				}
				xmlTextWriter.WriteEndElement();
			}
			if (this.SearchActions.Count > 0)
			{
				xmlTextWriter.WriteStartElement(KEY_SEARCHACTIONS);
				foreach(BatchSearchAction bsa in this.SearchActions)
				{
					 bsa.WriteXMLNode(xmlTextWriter);
				}
				xmlTextWriter.WriteEndElement();
			}
			xmlTextWriter.WriteStartElement(KEY_USERELATIVEPATHS);
			// WriteValue writes booleans as lower-case true and false, while the ToString calls
			// below write True and False; bool.Parse accepts both, so import reads either form.
			xmlTextWriter.WriteValue(this.UseRelativePaths);
			xmlTextWriter.WriteEndElement();

			xmlTextWriter.WriteStartElement(KEY_HYPERLINKBEHAVIOR);
			xmlTextWriter.WriteValue((int)this.HyperlinkBehavior);
			xmlTextWriter.WriteEndElement();

			xmlTextWriter.WriteElementString(KEY_HIGHLIGHTHYPERLINKS, this.HighlightLinks.ToString());
			// For example, the default yellow has ARGB value 0xFFFFFF00, which is written as -256.
			xmlTextWriter.WriteElementString(KEY_HIGHLIGHTCOLOR, this.HighlightColor.ToArgb().ToString());
			xmlTextWriter.WriteStartElement(KEY_LINEWIDTH);
			xmlTextWriter.WriteValue(this.LineWidth);
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteStartElement(KEY_BORDERSTYLE);
			xmlTextWriter.WriteValue(this.BorderStyle);
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteElementString(KEY_FLATTENHYPERLINKS, this.FlattenLinks.ToString());
			xmlTextWriter.WriteElementString(KEY_CASESENSITIVE, this.CaseSensitive.ToString());
			xmlTextWriter.WriteElementString(KEY_WHOLEWORDSONLY, this.WholeWordsOnly.ToString());
			xmlTextWriter.WriteEndElement();
		}
		
		/// <summary>
		/// Writes a whole XML document to pPath in UTF-8 with two-space indentation.
		/// </summary>
		public void ExportToXML(string pPath)
		{
			using XmlTextWriter xmlTextWriter = new XmlTextWriter(pPath, System.Text.Encoding.UTF8);
			xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
			xmlTextWriter.Indentation = 2;
			xmlTextWriter.WriteStartDocument();
			ExportToXMLNode(xmlTextWriter);
			xmlTextWriter.WriteEndDocument();
			xmlTextWriter.Close();
		}

		#region CSV Import/Export

		/// <summary>
		/// Reads a CSV file row by row, joining physical lines that fall inside a quoted field and
		/// unescaping each field.
		/// </summary>
		public sealed class CsvReader : IDisposable
		{
			/// <summary>
			/// Splits on commas followed by an even number of quote characters up to the end of the
			/// line, which is exactly the commas outside quoted fields. For example, a,"b,c",d
			/// splits into a, "b,c" and d, because after the inner comma only one quote remains.
			/// </summary>
			private static Regex rexCsvSplitter = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
			/// <summary>
			/// Matches a line holding an odd number of quote characters, which means a quoted field
			/// is still open at the end of the line.
			/// </summary>
			private static Regex rexRunOnLine = new Regex(@"^[^""]*(?:""[^""]*""[^""]*)*""[^""]*$");

			private long __rowno = 0;
			private TextReader __reader;

			/// <summary>
			/// FileStream opened this way allows other readers only, so it throws an IOException
			/// when another process holds the file for writing; ImportFromCSV handles that case by
			/// copying the file first.
			/// </summary>
			public CsvReader(string fileName) : this(new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
			}

			public CsvReader(Stream stream)
			{
				__reader = new StreamReader(stream);
			}

			/// <summary>
			/// Lazily yields one string array per logical row. It resets the row counter when
			/// enumeration starts and closes the reader once the last row is read.
			/// </summary>
			public System.Collections.IEnumerable RowEnumerator
			{
				get
				{
					if (null == __reader)
						throw new ApplicationException("I can't start reading without CSV input.");

					__rowno = 0;
					string sLine;
					string sNextLine;

					while (null != (sLine = __reader.ReadLine()))
					{
						// ReadLine drops the line break, so one newline is put back for each
						// joined line. For example, "x followed by y",z becomes "x\ny",z, which is
						// one row of two fields; at end of file the open line is used as it is.
						while (rexRunOnLine.IsMatch(sLine) && null != (sNextLine = __reader.ReadLine()))
							sLine += "\n" + sNextLine;

						// Counts logical rows, so a row spanning several physical lines counts
						// once, and RowIndex gives the number of the row most recently yielded.
						__rowno++;
						string[] values = rexCsvSplitter.Split(sLine);

						for (int i = 0; i < values.Length; i++)
							values[i] = BatchSearchData.Csv.Unescape(values[i]);

						yield return values;
					}
					__reader.Close();
				}
			}

			public long RowIndex
			{
				get { return __rowno; }
			}

			public void Dispose()
			{
				if (null != __reader) __reader.Dispose();
			}
		}

		/// <summary>
		/// Quote handling for single CSV fields, used by ExportToCSV and CsvReader.
		/// </summary>
		public static class Csv
		{
			 private const string QUOTE = @"""";
			 private const string ESCAPED_QUOTE = @"""""";
			 static char[] CHARACTERS_THAT_MUST_BE_QUOTED = { ',', '"', '\n' };

			 /// <summary>
			 /// Doubles every quote, then wraps the field in quotes if it contains a comma, a quote
			 /// or a newline. For example, He said "hi" becomes "He said ""hi""", while plain text
			 /// is returned unchanged.
			 /// </summary>
			 public static string Escape(string s)
			 {
			     if (s.Contains(QUOTE))
			         s = s.Replace(QUOTE, ESCAPED_QUOTE);

			     if (s.IndexOfAny(CHARACTERS_THAT_MUST_BE_QUOTED) > -1)
			         s = QUOTE + s + QUOTE;

			     return s;
			 }
			 /// <summary>
			 /// Only fields both starting and ending with a quote are altered: the outer quotes are
			 /// removed and each doubled quote becomes one quote. Other fields, including any
			 /// surrounding spaces, are returned as they are.
			 /// </summary>
			 public static string Unescape(string s)
			 {
			     if (s.StartsWith(QUOTE) && s.EndsWith(QUOTE))
			     {
			         s = s.Substring(1, s.Length - 2);
			 
			         if (s.Contains(ESCAPED_QUOTE))
			             s = s.Replace(ESCAPED_QUOTE, QUOTE);
			 
			     }
			 
			     return s;
			 }
		}
		
		/// <summary>
		/// Replaces the search actions with one action per CSV row, leaving locations and option
		/// values unchanged. Any error is logged rather than thrown, and actions added before the
		/// error remain.
		/// </summary>
		public void ImportFromCSV(string pPath)
		{
			this.ClearSearchActions();
			string pFileToDelete = null;
			try
			{
				CsvReader csvReader;
				try
				{
		 			csvReader = new CsvReader(pPath);
				}
				catch(System.IO.IOException)
				// Breowsefind has the file open with ExclusiveAccess, we must make a copy and open it
				{
					// The copy gets a random name in the temp folder and is deleted in the finally
					// block.
					pFileToDelete = System.IO.Path.Combine(System.IO.Path.GetTempPath(),System.IO.Path.GetRandomFileName()+".csv");
					System.IO.File.Copy(pPath, pFileToDelete, true);
					csvReader = new CsvReader(pFileToDelete);
				}

				using (csvReader)
		 		foreach(object row in csvReader.RowEnumerator)
				{
					string[] columns = (string[])row;
					// Rows with fewer than two fields are skipped and extra fields are ignored;
					// the first field is the query and the second is the action, the same order
					// that ExportToCSV writes.
					if (columns.Length > 1)
					{
						this.SearchActions.Add(new BatchSearchAction(columns[0], columns[1], _dmsManager, null));
					}
				}
			}
			catch (Exception e)
			{
				DradeZa.Util.PDFUtil.Report.Err(e);
			}
			finally
			{
				// Deletion failures are swallowed, so a copy that cannot be deleted stays in the
				// temp folder.
				if (pFileToDelete != null && System.IO.File.Exists(pFileToDelete))
				{
					try
					{
						System.IO.File.Delete(pFileToDelete);
					}
					catch
					{
						// Ignore errors if we can't delete here.
					}
				}
			}
		}
		
		/// <summary>
		/// Writes one line per action as escaped query, a comma, and the escaped action string,
		/// overwriting pPath; fields containing newlines are quoted, so CsvReader rejoins them on
		/// import.
		/// </summary>
		public void ExportToCSV(string pPath)
		{
			List<string> lstCSVS = new List<string>(SearchActions.Count);
			foreach (BatchSearchAction bsa in this.SearchActions)
			{
				lstCSVS.Add(Csv.Escape(bsa.Query) + ","+Csv.Escape(bsa.ActionString));
			}
			System.IO.File.WriteAllLines(pPath, lstCSVS);

		}
		#endregion CSV
		

		#endregion

		/// <summary>
		/// Takes bsa out of its query group. If one action is left in the group it becomes unique
		/// again, and an emptied group is removed from the map. For example, removing B from the
		/// group {A, B} for the query foo leaves {A} and sets A.IsUnique to true.
		/// </summary>
		public void RemoveQueryUniqueness(BatchSearchAction bsa)
		{
			if (bsa.Query == null)
			{
				return;
			}

			System.Collections.Generic.HashSet<BatchSearchAction> bsas = null;
			if (m_oActionUniquenessDict.TryGetValue(bsa.Query, out bsas))
			{
				bsas.Remove(bsa);
				if (bsas.Count == 1)
				{
					(bsas.First()).IsUnique = true;
				}
				else if (bsas.Count == 0)
				{
					m_oActionUniquenessDict.Remove(bsa.Query);
				}
			}
		}
		
		/// <summary>
		/// Registers bsa under its query and sets IsUnique for it and its peers; actions with a
		/// null query are skipped. For example, adding A with query foo creates {A} and marks A
		/// unique. Adding B with the same query marks B not unique and, because the group held one
		/// action, marks A not unique too, leaving {A, B}.
		/// </summary>
		public void AddAndCheckQueryUniqueness(BatchSearchAction bsa)
		{
			if (bsa.Query == null)
			{
				return;
			}

			System.Collections.Generic.HashSet<BatchSearchAction> bsas = null;
			if (!m_oActionUniquenessDict.TryGetValue(bsa.Query, out bsas))
			{
				bsas = new HashSet<BatchSearchAction>(){ bsa };
				m_oActionUniquenessDict.Add(bsa.Query, bsas);
				bsa.IsUnique = true;
			}
			else
			{
				bsa.IsUnique = false;
				// Only when the group held one action can its member still be marked unique, so
				// only then does it need to change.
				if (bsas.Count == 1)
				{
					bsas.First().IsUnique = false;
				}
				bsas.Add(bsa);
			}
		}
		
		/// <summary>
		/// Takes a shallow snapshot: the list is new but holds the same action objects, so edits
		/// made to those actions afterwards are not undone by a restore.
		/// </summary>
		public void CacheSearchActions()
		{
			m_oCachedActions = new List<BatchSearchAction>(this.SearchActions);
		}
		
		/// <summary>
		/// With pRestore true, the list is replaced by the snapshot, and each re-added action
		/// raises ItemAdded, which rebuilds the uniqueness flags; this path needs a prior call to
		/// CacheSearchActions. In both cases the snapshot is dropped.
		/// </summary>
		public void ResetSearchActionsCache(bool pRestore)
		{
			if (pRestore)
			{
                ClearSearchActions();
                foreach (BatchSearchAction bsa in m_oCachedActions)
                {
                    this.SearchActions.Add(bsa);
                }
			}
			m_oCachedActions = null;
		}
	}
}
