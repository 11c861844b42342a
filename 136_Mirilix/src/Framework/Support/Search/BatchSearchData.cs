namespace Mirilix.Framework.Support.Search
{
    using Mirilix.Framework.DMS;
    using Mirilix.Windows.Support.Search;
    using DradeZa;
    using DradeZa.Util;
    using Mirilix.Framework.Tabs.PageSet;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using Mirilix.Properties;

    /// <summary>
    /// Holds the settings for one batch search: the locations to search or a page set, the query
    /// list with per-query actions, and the hyperlink and matching options. Query uniqueness is
    /// tracked in a map from query text to every action that uses it, and the IsUnique flag on each
    /// action follows from that map.
    /// </summary>
    public class BatchSearchData
    {
        /// <summary>
        /// Maps query text to the set of actions with that query. A set with more than one member
        /// means each of its actions has IsUnique false.
        /// </summary>
        private Dictionary<String, HashSet<BatchSearchAction>> _sActions;
        private List<BatchSearchAction> cacheActions;
        private SortableBindingList<BatchSearchLocation> _sLocations;
        private SortableBindingList<BatchSearchAction> _sActions2;
        private Boolean _sUseRelativePaths;

        /// <summary>
        /// The document-store manager the caller hands in, given to the locations and actions read
        /// here; without one the program's own is used.
        /// </summary>
        private Mirilix.Windows.DMS.IWinDMSManager m_oDMSManager;
        private Boolean _sHighlightLinks;
        private Color _sHighlightColor;
        private Boolean _sCaseSensitive;
        private Boolean _sWholeWordsOnly;
        private HyperlinkBehaviorEnum _sHyperlinkBehavior;
        private Dictionary<String, int> _sHyperlinkBehaviorTypeList;
        private PageSetBEXFile _sPageSet;

        public SortableBindingList<BatchSearchLocation> SearchLocations
        {
            get { return _sLocations; }
            set { _sLocations = value; }
        }

        public SortableBindingList<BatchSearchAction> SearchActions
        {
            get { return _sActions2; }
            set { _sActions2 = value; }
        }

        [Bindable(true)]
        public Boolean UseRelativePaths
        {
            get { return _sUseRelativePaths; }
            set { _sUseRelativePaths = value; }
        }

        [Bindable(true)]
        public Boolean HighlightLinks
        {
            get { return _sHighlightLinks; }
            set { _sHighlightLinks = value; }
        }

        public Color HighlightColor
        {
            get { return _sHighlightColor; }
            set { _sHighlightColor = value; }
        }

        public Boolean CaseSensitive
        {
            get { return _sCaseSensitive; }
            set { _sCaseSensitive = value; }
        }

        public Boolean WholeWordsOnly
        {
            get { return _sWholeWordsOnly; }
            set { _sWholeWordsOnly = value; }
        }

        /// <summary>
        /// Exposes HyperlinkBehavior as an int for data binding. The values match those in
        /// HyperlinkBehaviorTypeList.
        /// </summary>
        public int HyperlinkBehaviorBinder
        {
            get { return (int)HyperlinkBehavior; }
            set { HyperlinkBehavior = (HyperlinkBehaviorEnum)value; }
        }

        public HyperlinkBehaviorEnum HyperlinkBehavior
        {
            get { return _sHyperlinkBehavior; }
            set { _sHyperlinkBehavior = value; }
        }

        public Dictionary<String, int> HyperlinkBehaviorTypeList
        {
            get { return _sHyperlinkBehaviorTypeList; }
            set { _sHyperlinkBehaviorTypeList = value; }
        }

        /// <summary>
        /// If null, use SearchLocations instead.
        /// When a new batch search is created, something is eventually
        /// passed in to Documents_GetActiveDoc. Here's the current behavior.
        /// 1) If you are in Batch Search (no file) mode, and have the page sets method selected, and you've selected a page set in the list, PageSet will be non-null.
        /// 2.A) If you are not in Batch Search (no file) mode, or you haven't selected the page set method, then even if a page set is selected in Workbench, PageSet will be null.
        /// 2.B) If a page set is selected, or you are in batch search mode, but you DID NOT use page set as the search method, PageSet will be null.
        /// </summary>
        public PageSetBEXFile PageSet
        {
            get { return _sPageSet; }
            set { _sPageSet = value; }
        }

        public decimal LineWidth { get; set; }

        public int BorderStyle { get; set; }

        public bool FlattenLinks { get; set; }

        public BatchSearchData()
        {
            SearchLocations = new SortableBindingList<BatchSearchLocation>();
            SearchActions = new SortableBindingList<BatchSearchAction>();
            UseRelativePaths = true;
            HighlightLinks = false;
            HighlightColor = Color.Yellow;
            LineWidth = 1;
            BorderStyle = 0;
            FlattenLinks = false;

            // Maps each display string to a HyperlinkBehaviorEnum value for a bound list control.
            HyperlinkBehaviorTypeList = new Dictionary<string, int>();
            HyperlinkBehaviorTypeList.Add(Resources.StrOverwriteExisting, (int)HyperlinkBehaviorEnum.OverwriteExisting);
            HyperlinkBehaviorTypeList.Add(Resources.StrMaintainExisting, (int)HyperlinkBehaviorEnum.MaintainExisting);

            SearchActions.ListChanged += new ListChangedEventHandler(this.ObSearchActionList);

            _sActions = new Dictionary<String, HashSet<BatchSearchAction>>();

            // Null means the search runs over SearchLocations.
            PageSet = null;

            CaseSensitive = false;
            WholeWordsOnly = true;
        }

        public BatchSearchData(Mirilix.Windows.DMS.IWinDMSManager pDMSManager) : this()
        {
            m_oDMSManager = pDMSManager;
        }

        /// <summary>
        /// Location and action entries are cloned one by one so edits on the copy do not reach this
        /// instance. PageSet is shared, not copied. The constructor already rebuilds the hyperlink
        /// display list and the uniqueness map, which fills as actions are added.
        /// </summary>
        internal BatchSearchData Clone()
        {
            BatchSearchData data = new BatchSearchData(m_oDMSManager);

            data.SearchLocations = new SortableBindingList<BatchSearchLocation>();
            foreach (BatchSearchLocation loc in SearchLocations)
            {
                data.SearchLocations.Add(loc.Clone());
            }

            data.SearchActions = new SortableBindingList<BatchSearchAction>();
            data.SearchActions.ListChanged += new ListChangedEventHandler(data.ObSearchActionList);
            foreach (BatchSearchAction act in SearchActions)
            {
                data.SearchActions.Add(act.Clone());
            }

            data.UseRelativePaths = UseRelativePaths;
            data.HyperlinkBehavior = HyperlinkBehavior;
            data.PageSet = PageSet;
            data.CaseSensitive = CaseSensitive;
            data.WholeWordsOnly = WholeWordsOnly;
            data.HighlightColor = HighlightColor;
            data.HighlightLinks = HighlightLinks;
            data.LineWidth = LineWidth;
            data.BorderStyle = BorderStyle;
            data.FlattenLinks = FlattenLinks;
            return data;
        }

        /// <summary>
        /// Clearing the list raises a Reset that rebuilds an empty map, and the map is then cleared
        /// again directly.
        /// </summary>
        public void ClearSearchActions()
        {
            _sActions2.Clear();
            _sActions.Clear();
        }

        public void ClearSearchLocations()
        {
            _sLocations.Clear();
        }

        public void Clear()
        {
            ClearSearchActions();
            ClearSearchLocations();
        }

        void ObSearchActionList(object pO, ListChangedEventArgs pEvent)
        {
            // Guards the indexer below. Reset events carry -1 as NewIndex, so this test also means
            // a Reset is only handled when it arrives with an index inside the list.
            if (pEvent.NewIndex < 0 || pEvent.NewIndex > SearchActions.Count)
                return;

            BatchSearchAction pNewlyAdded;

            switch (pEvent.ListChangedType)
            {
                // A deleted item is no longer in the list, so its map entry cannot be found by
                // index. The whole map is rebuilt from the remaining actions instead.
                case ListChangedType.Reset:
                case ListChangedType.ItemDeleted:
                    _sActions.Clear();
                    foreach (BatchSearchAction sAction in SearchActions)
                    {
                        AddAndCheckQueryUniqueness(sAction);
                    }
                    break;

                // Only additions, deletions and resets touch the map. Other change types, such as
                // an edited item, leave the map and the IsUnique flags as they are.
                case ListChangedType.ItemAdded:
                    pNewlyAdded = SearchActions[pEvent.NewIndex];
                    AddAndCheckQueryUniqueness(pNewlyAdded);
                    break;
            }
        }

        public static ADMSDocument LoadDMSDocument(Documents pTempDocuments, ADMSDocument pDMSDoc)
        {
            Boolean lWasOpen;
            return LoadDMSDocument(pTempDocuments, pDMSDoc, out lWasOpen);
        }

        /// <summary>
        /// Opens a PDF document corresponding to the specified DMS document.
        /// </summary>
        /// <param name="pTempDocuments">Documents object used to open the PDF document.</param>
        /// <param name="pDMSDoc">DMS document to open.</param>
        /// <returns>Opened ADMSDocument.</returns>
        public static ADMSDocument LoadDMSDocument(Documents pTempDocuments, ADMSDocument pDMSDoc, out Boolean pWasOpen)
        {
            pWasOpen = false;
            try
            {
                // Check GDI documents
                Document lGdiDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(pDMSDoc.RemoteFilePathDisplay);
                if (lGdiDoc == null)
                {
                    // Look for the document in the already open but temp doc collection otherwise create it
                    Documents.DocumentOpenResultEnu pOpenResult;
                    lGdiDoc = pTempDocuments.Open(pDMSDoc.LocalFileName, true, out pOpenResult);
                    if (pOpenResult != Documents.DocumentOpenResultEnu.Success)
                        return null;
                    lGdiDoc.SetDMSDocument(pDMSDoc);
                }
                else
                {
                    pWasOpen = true;
                    var lDmsDoc = lGdiDoc.DMSDocument as ADMSDocument;
                    //we need to handle the case where the server is being used but the document is open under workbench.
                    lDmsDoc.UpdateCheckOut(pDMSDoc);
                }

                if (!lGdiDoc.IsPackage)
                    return lGdiDoc.DMSDocument as ADMSDocument;
            }
            catch (PDFFileFormateException pleEx)
            {
                PDFUtil.Report.Err(pleEx);
                Redline.Core.DoErrorMessage(pleEx.Message);
            }

            return null;
        }

        /// <summary>
        /// Gets one sample search item for testing purposes.
        /// </summary>
        /// <param name="pTempDocuments"></param>
        /// <returns></returns>
        public ASearchItem GetSampleSearchItem(Documents pTempDocuments)
        {
            if (PageSet != null)
            {
                Document firstDoc = PageSet.GetLatestRevisionsPageSetItems(false).Select(psi => psi.GetDocument(false, true)).FirstOrDefault(d => d != null);
                //It's a null doc, that way we don't just report it as "0/0/0", and we will correctly
                //report an error. Also, it shouldn't be a virtual document. If we do that, when
                //GetSampleSearchItem is called, we will login to Studio Server if we are currently logged out,
                //and GetDocument(false, true) loads the document as offline. As a result, it might not load
                //the latest revision.
                if (firstDoc != null)
                    return new SearchItemDocument(firstDoc, true);
                else
                    return null;
            }

            foreach (BatchSearchLocation loc in SearchLocations.Where(x => x.DoSearch))
            {
                switch (loc.Type)
                {
                    case BatchSearchLocation.LocationType.File:
                        if (File.Exists(loc.Path))
                            return new SearchItemFilePath(loc.Path);

                        break;

                    case BatchSearchLocation.LocationType.Folder:
                        if (Directory.Exists(loc.Path))
                        {
                            try
                            {
                                // EnumerateFiles lists only the top level of the folder. Matching
                                // on .pdf ignores case. Errors during enumeration are logged, and
                                // the search moves on to the next location.
                                foreach (String filename in Directory.EnumerateFiles(loc.Path))
                                {
                                    // A file listed on its own with DoSearch false is excluded
                                    // even though its folder is searched.
                                    if (SearchLocations.Any(x => x.Path == filename && !x.DoSearch))
                                        continue;

                                    if (filename.ToLower().EndsWith(".pdf"))
                                        return new SearchItemFilePath(filename);
                                }
                            }
                            catch (Exception pleEx)
                            {
                                PDFUtil.Report.Err(pleEx.Message);
                            }
                        }

                        break;

                    case BatchSearchLocation.LocationType.DMSFile:
                        ADMSDocument fileDmsDoc = LoadDMSDocument(pTempDocuments, loc.DMSDocument);
                        if (fileDmsDoc != null)
                            return new SearchItemDocument(fileDmsDoc.Document, false);

                        break;

                    case BatchSearchLocation.LocationType.DMSFolder:
                        ADMSDocument[] folderDocs = loc.DMSFolderDocs;
                        if (folderDocs != null)
                        {
                            foreach (ADMSDocument pdsFolderDoc in folderDocs)
                            {
                                ADMSDocument folderDmsDoc = LoadDMSDocument(pTempDocuments, pdsFolderDoc);

                                if (folderDmsDoc != null)
                                    return new SearchItemDocument(folderDmsDoc.Document, false);
                            }
                        }

                        break;

                    case BatchSearchLocation.LocationType.NewDocument:
                        //Using batch search locations, none of these are valid options, and we will also get them in GetSearchList if we do use batch search locations, so go to the next location.
                        //Only options here are file, folder, or DMS file or folder.
                        break;

                    default:
                        //If for some reason the enum type of this location is anything else
                        //Then just try to use it either as a file or as a folder...
                        if (File.Exists(loc.Path))
                            return new SearchItemFilePath(loc.Path);

                        if (Directory.Exists(loc.Path))
                        {
                            try
                            {
                                foreach (String filename in Directory.EnumerateFiles(loc.Path))
                                {
                                    if (SearchLocations.Any(x => x.Path == filename && !x.DoSearch))
                                        continue;

                                    if (filename.ToLower().EndsWith(".pdf"))
                                        return new SearchItemFilePath(filename);
                                }
                            }
                            catch (Exception pleEx)
                            {
                                PDFUtil.Report.Err(pleEx.Message);
                            }
                        }

                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// With a page set, only page-set documents are searched. Otherwise each location with
        /// DoSearch on adds its items, and anything that cannot be found or opened is listed in
        /// pSummary when one is given. pProgress, when given, is told the share done (0 to 1) before
        /// each page-set item or location, and a false answer cancels: the list is then empty.
        /// </summary>
        public List<ASearchItem> GetSearchList(Documents pTempDocuments, BatchSearchSummary pSummary = null, Func<double, bool> pProgress = null)
        {
            if (PageSet != null)
            {
                // Groups pages by document so each document is searched once. For example, items
                // (A,0), (B,2) and (A,3) give A with pages 0 and 3, and B with page 2.
                Dictionary<Document, List<int>> searchCollection = new Dictionary<Document, List<int>>();
                var latestRevisionOfPageSet = PageSet.GetLatestRevisionsPageSetItems(false);
                double progress = 0.0;

                // Batch connect page sets by document
                foreach (PageSetItem item in latestRevisionOfPageSet)
                {
                    progress += 1.0 / latestRevisionOfPageSet.Count;
                    if (pProgress != null && !pProgress(progress))
                        return new List<ASearchItem>();

                    Document doc = item.GetDocument(false, true);
                    if (doc == null)
                        continue;

                    List<int> pageIndicies;
                    if (!searchCollection.TryGetValue(doc, out pageIndicies))
                    {
                        pageIndicies = new List<int>();
                        searchCollection.Add(doc, pageIndicies);
                    }

                    // Each index must be below that document's page count.
                    pageIndicies.Add(item.PageIndex);//pIndicies have to be less than the document's page count
                }

                return searchCollection.Select(kvp => new SearchItemDocument(kvp.Key, kvp.Value, true)).Cast<ASearchItem>().ToList();
            }

            List<ASearchItem> alItems = new List<ASearchItem>();

            //Unfortunately we still need the follwing code block just in case somebody uses the API with search locations as an option.
            //And then we need to obtain all of the documents as well since they have not been opened in any way whatsoever.

            double locationProgress = 0.0;
            foreach (BatchSearchLocation loc in SearchLocations.Where(x => x.DoSearch))
            {
                locationProgress += 1.0 / SearchLocations.Count;
                if (pProgress != null && !pProgress(locationProgress))
                    return new List<ASearchItem>();

                switch (loc.Type)
                {
                    case BatchSearchLocation.LocationType.File:
                        if (File.Exists(loc.Path))
                            alItems.Add(new SearchItemFilePath(loc.Path));
                        else if (pSummary != null)
                            pSummary.UnableToOpen.Add(loc.Path);

                        break;

                    case BatchSearchLocation.LocationType.Folder:
                        if (Directory.Exists(loc.Path))
                        {
                            try
                            {
                                foreach (String filename in Directory.EnumerateFiles(loc.Path))
                                {
                                    if (SearchLocations.Any(x => x.Path == filename && !x.DoSearch))
                                        continue;

                                    if (filename.ToLower().EndsWith(".pdf"))
                                        alItems.Add(new SearchItemFilePath(filename));
                                }
                            }
                            catch (Exception pleEx)
                            {
                                PDFUtil.Report.Err(pleEx.Message);
                            }
                        }
                        else if (pSummary != null)
                            pSummary.UnableToOpen.Add(loc.Path);

                        break;

                    case BatchSearchLocation.LocationType.DMSFile:
                        ADMSDocument fileDmsDoc = LoadDMSDocument(pTempDocuments, loc.DMSDocument);
                        if (fileDmsDoc != null)
                        {
                            if (loc.DoSearch)
                                alItems.Add(new SearchItemDocument(fileDmsDoc.Document, false));
                        }
                        else if (pSummary != null)
                        {
                            pSummary.UnableToOpen.Add(loc.Path);
                        }
                        break;

                    case BatchSearchLocation.LocationType.DMSFolder:
                        ADMSDocument[] folderDocs = loc.DMSFolderDocs;
                        if (folderDocs != null)
                        {
                            foreach (ADMSDocument pdsFolderDoc in folderDocs)
                            {
                                ADMSDocument folderDmsDoc = LoadDMSDocument(pTempDocuments, pdsFolderDoc);

                                if (folderDmsDoc != null)
                                {
                                    if (loc.DoSearch)
                                        alItems.Add(new SearchItemDocument(folderDmsDoc.Document, false));
                                }
                                else if (pSummary != null)
                                    pSummary.UnableToOpen.Add(pdsFolderDoc.RemoteFilePathDisplay);
                            }
                        }
                        else if (pSummary != null)
                            pSummary.UnableToOpen.Add(loc.Path);

                        break;

                    case BatchSearchLocation.LocationType.NewDocument:
                        //Using batch search locations, none of these are valid options, and we will also get them in GetSampleSearchItem if we do use batch search locations, so go to the next location.
                        //Only options here are file, folder, or DMS file or folder.
                        break;

                    default:
                        //If for some reason the enum type of this location is anything else
                        //Then just try to use it either as a file or as a folder...
                        if (File.Exists(loc.Path))
                        {
                            alItems.Add(new SearchItemFilePath(loc.Path));
                        }
                        else if (Directory.Exists(loc.Path))
                        {
                            try
                            {
                                foreach (String filename in Directory.EnumerateFiles(loc.Path))
                                {
                                    if (SearchLocations.Any(x => x.Path == filename && !x.DoSearch))
                                        continue;

                                    if (filename.ToLower().EndsWith(".pdf"))
                                        alItems.Add(new SearchItemFilePath(filename));
                                }
                            }
                            catch (Exception pleEx)
                            {
                                PDFUtil.Report.Err(pleEx.Message);
                            }
                        }
                        else if (pSummary != null)
                            pSummary.UnableToOpen.Add(loc.Path);

                        break;
                }
            }

            return alItems;
        }

        /// <summary>
        /// Reads children by position, not by name. Each Location must hold the DoSearch value and
        /// then the path. Each SearchAction must hold DoSearch, the query and the action, with an
        /// optional saved path as a fourth child. Values are appended to the current lists.
        /// </summary>
        internal void ReadXml(XmlNode xmlNode)
        {
            XmlElement rootElement = xmlNode as XmlElement;

            if (rootElement == null)
                return;

            // GetElementsByTagName matches at any depth, so Location elements are found inside the
            // Locations wrapper that WriteXml emits.
            XmlNodeList locationNodeList = rootElement.GetElementsByTagName("Location");

            foreach (XmlNode locationNode in locationNodeList)
            {
                XmlNode childNode = locationNode.FirstChild;
                bool lDoSearch = bool.Parse(childNode.FirstChild.Value);

                childNode = childNode.NextSibling;
                string lPath = childNode.FirstChild.Value;

                this.SearchLocations.Add(new BatchSearchLocation(lDoSearch, lPath, m_oDMSManager, true));
            }


            XmlNodeList actionNodeList = rootElement.GetElementsByTagName("SearchAction");

            foreach (XmlNode actionNode in actionNodeList)
            {
                XmlNode childNode = actionNode.FirstChild;

                bool lDoSearch = bool.Parse(childNode.FirstChild.Value);
                childNode = childNode.NextSibling;

                string lQuery = childNode.FirstChild.Value;
                childNode = childNode.NextSibling;

                string lActionString = childNode.FirstChild.Value;

                BatchSearchAction lAction = new BatchSearchAction(lDoSearch, lQuery, lActionString, m_oDMSManager, null);

                childNode = childNode.NextSibling;
                // The saved path is optional, so files without the fourth child still load.
                if (childNode != null)
                    lAction.SetSavedPath(childNode.FirstChild.Value);

                this.SearchActions.Add(lAction);
            }

            XmlNodeList useRelativePathNode = rootElement.GetElementsByTagName("UseRelativePaths");
            if (useRelativePathNode.Count > 0)
                UseRelativePaths = bool.Parse(useRelativePathNode.Item(0).FirstChild.Value);

            // SelectSingleNode with a bare name looks only at direct children of the root. A
            // missing option element keeps the current value.
            XmlNode hyperlinkBehaviorNode = rootElement.SelectSingleNode("HyperlinkBehavior");
            if (hyperlinkBehaviorNode != null)
                HyperlinkBehavior = (HyperlinkBehaviorEnum)int.Parse(hyperlinkBehaviorNode.FirstChild.Value);

            XmlNode highlightListNode = rootElement.SelectSingleNode("HighlightHyperlinks");
            if (highlightListNode != null)
                HighlightLinks = bool.Parse(highlightListNode.FirstChild.Value);

            highlightListNode = rootElement.SelectSingleNode("HighlightColor");
            // The colour is stored as a signed ARGB integer. For example, Yellow is 0xFFFFFF00,
            // which is -256.
            if (highlightListNode != null)
                HighlightColor = Color.FromArgb(int.Parse(highlightListNode.FirstChild.Value));

            XmlNode linkStyleNode = rootElement.SelectSingleNode("LineWidth");
            if (linkStyleNode != null)
                LineWidth = decimal.Parse(linkStyleNode.FirstChild.Value);

            linkStyleNode = rootElement.SelectSingleNode("BorderStyle");
            if (linkStyleNode != null)
                BorderStyle = int.Parse(linkStyleNode.FirstChild.Value);

            linkStyleNode = rootElement.SelectSingleNode("FlattenHyperlinks");
            if (linkStyleNode != null)
                FlattenLinks = bool.Parse(linkStyleNode.FirstChild.Value);

            XmlNode caseSensitiveNode = rootElement.SelectSingleNode("CaseSensitive");
            if (caseSensitiveNode != null)
                CaseSensitive = bool.Parse(caseSensitiveNode.FirstChild.Value);

            caseSensitiveNode = rootElement.SelectSingleNode("WholeWordsOnly");
            if (caseSensitiveNode != null)
                WholeWordsOnly = bool.Parse(caseSensitiveNode.FirstChild.Value);
        }

        /// <summary>
        /// Existing settings are cleared first, so the file replaces the current settings rather
        /// than merging with them.
        /// </summary>
        public bool ImportFromXML(String pPath)
        {
            Clear();

            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs and external entities referenced by the file are not fetched
            // while loading.
            doc.XmlResolver = null;

            try
            {
                doc.Load(pPath);
                XmlElement root = doc.DocumentElement;
                this.ReadXml(root);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                ClearSearchActions();
                SearchLocations.Clear();
                return false;
            }

            return true;
        }

        /// <summary>
        /// The Locations and SearchActions wrappers are written only when non-empty. ReadXml treats
        /// a missing wrapper as an empty list.
        /// </summary>
        internal void WriteXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("BatchSearchData");
            if (this.SearchLocations.Count > 0)
            {
                writer.WriteStartElement("Locations");
                foreach (BatchSearchLocation location in this.SearchLocations)
                {
                    location.ToXML(writer); 
                }
                writer.WriteEndElement();
            }

            if (this.SearchActions.Count > 0)
            {
                writer.WriteStartElement("SearchActions");
                foreach (BatchSearchAction action in this.SearchActions)
                {
                    action.ToXml(writer);
                }
                writer.WriteEndElement();
            }

            writer.WriteStartElement("UseRelativePaths");
            writer.WriteValue(UseRelativePaths);
            writer.WriteEndElement();

            writer.WriteStartElement("HyperlinkBehavior");
            writer.WriteValue((int)HyperlinkBehavior);
            writer.WriteEndElement();

            // Bool.ToString gives True or False, which bool.Parse in ReadXml accepts.
            writer.WriteElementString("HighlightHyperlinks", HighlightLinks.ToString());
            writer.WriteElementString("HighlightColor", HighlightColor.ToArgb().ToString());
            writer.WriteElementString("LineWidth", LineWidth.ToString());
            writer.WriteElementString("BorderStyle", BorderStyle.ToString());
            writer.WriteElementString("FlattenHyperlinks", FlattenLinks.ToString());

            writer.WriteElementString("CaseSensitive", CaseSensitive.ToString());
            writer.WriteElementString("WholeWordsOnly", WholeWordsOnly.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes UTF-8 with an indent of two. The writer is closed even if WriteXml throws.
        /// </summary>
        public void ExportToXML(String pPath)
        {
            using XmlTextWriter xmlWriter = new XmlTextWriter(pPath, Encoding.UTF8);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.Indentation = 2;

            xmlWriter.WriteStartDocument();

            this.WriteXml(xmlWriter);

            xmlWriter.WriteEndDocument();
            xmlWriter.Close();
        }

        /// <summary>
        /// Replaces only the queries. Locations and options stay as they were.
        /// </summary>
        public void ImportFromCSV(String pPath)
        {
            ClearSearchActions();

            try
            {
                using (CsvReader lCsvReader = new CsvReader(pPath))
                foreach (IEnumerable<String> lCsvRow in lCsvReader.RowEnumerator)
                {

                    String[] lRow = lCsvRow.ToArray();
                    // The first column is the query and the second is the action. Rows with fewer
                    // than two fields are skipped, and any extra columns are ignored.
                    if (lRow.Length > 1)
                        SearchActions.Add(new BatchSearchAction(lRow[0], lRow[1], m_oDMSManager));
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Writes one line per action as query,action, in the same column order that ImportFromCSV
        /// reads.
        /// </summary>
        public void ExportToCSV(String pPath)
        {
            List<String> pWriteOut = new List<String>(this.SearchActions.Count);
            foreach (BatchSearchAction x in SearchActions)
                pWriteOut.Add(Csv.Escape(x.Query) + "," + Csv.Escape(x.ActionString));

            File.WriteAllLines(pPath, pWriteOut);
        }

        /// <summary>
        /// Reverses AddAndCheckQueryUniqueness. When one member is left, it becomes unique again,
        /// and an empty set is dropped so the key does not linger.
        /// </summary>
        public void RemoveQueryUniqueness(BatchSearchAction bsa)
        {
            if (bsa.Query == null)
                return;

            HashSet<BatchSearchAction> sSet = null;

            if (_sActions.TryGetValue(bsa.Query, out sSet))
            {
                sSet.Remove(bsa);
                if (sSet.Count == 1)
                    sSet.First().IsUnique = true;
                else if (sSet.Count == 0)
                    _sActions.Remove(bsa.Query);
            }
        }

        /// <summary>
        /// Registers an action under its query and updates IsUnique. For example, with "abc" on one
        /// action, adding a second "abc" action sets IsUnique false on both. A null query is never
        /// registered.
        /// </summary>
        public void AddAndCheckQueryUniqueness(BatchSearchAction bsa)
        {
            if (bsa.Query == null)
                return;

            HashSet<BatchSearchAction> sSet = null;

            if (!_sActions.TryGetValue(bsa.Query, out sSet))  //if the entry does not exist)
            {
                sSet = new HashSet<BatchSearchAction>() { bsa };
                _sActions.Add(bsa.Query, sSet);
                bsa.IsUnique = true;
                return;
            }

            bsa.IsUnique = false;

            // Only the first duplicate has to flip the existing member. With two or more members
            // already present, all of them are already false.
            if (sSet.Count == 1)
                sSet.First().IsUnique = false;

            sSet.Add(bsa);
        }

        /// <summary>
        /// Keeps a snapshot of the current action objects, not copies of them. Edits made to those
        /// objects later also show up in the snapshot.
        /// </summary>
        public void CacheSearchActions()
        {
            cacheActions = new List<BatchSearchAction>(SearchActions);
        }

        /// <summary>
        /// Restoring re-adds each cached action, so ItemAdded recomputes uniqueness. The cache is
        /// dropped either way.
        /// </summary>
        public void ResetSearchActionsCache(bool pRestore)
        {
            if (pRestore)
            {
                ClearSearchActions();
                foreach (BatchSearchAction action in cacheActions)
                {
                    SearchActions.Add(action);
                }
            }
            cacheActions = null;
        }

        public static class Csv
        {
            private static readonly char[] CsvSpecialChars = new[] { ',', '\"', '\n' };
            
            /// <summary>
            /// Quotes are doubled before the field is wrapped. For example, a"b becomes "a""b", and
            /// x,y becomes "x,y". A field with none of the special characters comes back unchanged.
            /// </summary>
            public static string Escape(string s)
            {
                if (s.Contains("\""))
                    s = s.Replace("\"", "\"\"");
                if (s.IndexOfAny(CsvSpecialChars) > -1)
                    s = "\"" + s + "\"";
                return s;
            }
            /// <summary>
            /// Undoes Escape, but only when the text both starts and ends with a quote. Inner
            /// doubled quotes are collapsed only in that case.
            /// </summary>
            public static string Unescape(string s)
            {
                if (s.StartsWith("\"") && s.EndsWith("\""))
                {
                    s = s.Substring(1, s.Length - 2);
                    if (s.Contains("\"\""))
                        s = s.Replace("\"\"", "\"");
                }
                return s;
            }
        }
        /// <summary>
        /// Reads comma (or other delimiters) separated files.
        /// Can be handy for reading .csv files.
        /// <para>
        /// csv files can, but rarely contain delimiters inside their fields.
        /// So, we can't just use "some string".split(",").
        /// http://en.wikipedia.org/wiki/Comma_separated_values
        /// </para>
        /// </summary>
        public sealed class CsvReader : IDisposable
        {
            /// <summary>
            /// Splits on commas that are followed by an even number of quote characters up to the
            /// end of the line, so commas inside a quoted field stay part of that field. For
            /// example, a,"b,c" gives a and "b,c".
            /// </summary>
            private static Regex _sRxDelimArray = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
            /// <summary>
            /// Matches text with an odd number of quote characters, meaning a quoted field is still
            /// open and the row carries on onto the next physical line.
            /// </summary>
            private static Regex _sRxCurrentLineHasOddQuotes = new Regex(
                "^[^\"]*(?:\"[^\"]*\"[^\"]*)*\"[^\"]*$");

            private long currentRowIndex;
            private TextReader textReader;
            private readonly Regex _rxDelim = _sRxDelimArray;

            /// <summary>
            /// Opens a file for reading CSV values.
            /// </summary>
            public CsvReader(String fileName)
                : this(new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
            }

            /// <summary>
            /// Opens a file for reading values split on the given delimiter (as the culture's list
            /// separator), with the same quoting rule as the comma.
            /// </summary>
            public CsvReader(String fileName, char delimiter)
                : this(fileName)
            {
                _rxDelim = new Regex(Regex.Escape(delimiter.ToString()) + "(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
            }

            /// <summary>
            /// Reads CSV values from a stream.
            /// </summary>
            public CsvReader(Stream stream)
            {
                textReader = new StreamReader(stream);
            }

            /// <summary>
            /// Gets an enumerator that enumerates the rows of the CSV text.
            /// </summary>
            public IEnumerable<string[]> RowEnumerator
            {
                // This is an iterator, so nothing is read until enumeration starts. The reader is
                // closed after the last row, so the rows can be enumerated only once per reader.
                get
                {
                    if (textReader == null) { throw new ApplicationException("I can't start reading without CSV input."); }
                    currentRowIndex = 0;
                    string currentLine, currentFullLine;
                    while ((currentLine = textReader.ReadLine()) != null)
                    {
                        currentFullLine = currentLine;
                        // Keeps joining lines with "\n" until the quotes balance. If the end of
                        // the file comes first, the unbalanced text is split as it stands.
                        while (_sRxCurrentLineHasOddQuotes.IsMatch(currentFullLine))
                        {
                            if ((currentLine = textReader.ReadLine()) == null) { break; }
                            currentFullLine += "\n" + currentLine;
                        }
                        // RowIndex counts logical rows, so a quoted field spanning three lines
                        // still adds one.
                        currentRowIndex++;
                        string[] currentRow = _rxDelim.Split(currentFullLine);
                        for (int i = 0; i < currentRow.Length; i++)
                        {
                            currentRow[i] = Csv.Unescape(currentRow[i]);
                        }
                        yield return currentRow;
                    }
                    textReader.Close();
                }
            }

            /// <summary>
            /// Index of the current row.
            /// </summary>
            public long RowIndex
            {
                get { return currentRowIndex; }
            }

            /// <summary>
            /// Closes the reader, releasing any resources it was using.
            /// </summary>
            public void Dispose()
            {
                if (textReader != null) { textReader.Dispose(); }
            }
        }
    }
}
