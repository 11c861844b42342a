namespace Mirilix.Framework.Support.Search
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using Mirilix.Framework.DMS;
    using Mirilix.Framework.Support.Search;
    using Mirilix.Framework.Tabs.PageSet;
    using DradeZa;
    using DradeZa.Util;
    using Mirilix.Properties;

    public class BatchSearchData
    {
        #region Misc

        private Dictionary<string, HashSet<BatchSearchAction>> _searchActionUniqueness;

        #endregion Misc

        public BatchSearchData()
        {
            this.SearchLocations = new SortableBindingList<BatchSearchLocation>();
            this.SearchActions = new SortableBindingList<BatchSearchAction>();
            this.UseRelativePaths = true;
            this.HighlightLinks = false;
            this.HighlightColor = Color.Yellow;

            this.HyperlinkBehaviorTypeList = new Dictionary<string, int>();
            this.HyperlinkBehaviorTypeList.Add(Resources.StrOverwriteExisting, (int)HyperlinkBehaviorEnum.OverWriteExisting);
            this.HyperlinkBehaviorTypeList.Add(Resources.StrMaintainExisting, (int)HyperlinkBehaviorEnum.MaintainExisting);

            // The handler is attached only to the list that this constructor creates. If
            // SearchActions is replaced through its setter, the uniqueness map stops following the
            // list.
            this.SearchActions.ListChanged += new ListChangedEventHandler(this.SearchActionsListChanged);
            // ClearSearchActions clears this map as well as the list, so the two stay in step even
            // if the Reset event returns early.
            this._searchActionUniqueness = new Dictionary<string, HashSet<BatchSearchAction>>();

            this.PageSet = null;

            this.CaseSensitive = false;
            this.WholeWordsOnly = true;
        }

        #region Serialized Properties

        /// <summary>
        /// A list of search locations to search within
        /// </summary>
        public SortableBindingList<BatchSearchLocation> SearchLocations { get; set; }

        /// <summary>
        /// A list of search actions to perform
        /// </summary>
        public SortableBindingList<BatchSearchAction> SearchActions { get; set; }

        /// <summary>
        /// Indicates whether links made from relative paths should be relative or not
        /// </summary>
        [Bindable(true)]
        public bool UseRelativePaths { get; set; }

        /// <summary>
        /// Indicates whether newly added links should be highlighted
        /// </summary>
        [Bindable(true)]
        public bool HighlightLinks { get; set; }

        /// <summary>
        /// The highlight color of the newly added links
        /// </summary>
        public Color HighlightColor { get; set; }

        /// <summary>
        /// Indicates whether the search is to be case sensitive or not
        /// </summary>
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// Indicates whether the query of each search operation is to treated as
        /// query of whole words or as a string of characters
        /// </summary>
        public bool WholeWordsOnly { get; set; }

        /// <summary>
        /// For binding
        /// </summary>
        public int HyperlinkBehaviorBinder
        {
            get
            {
                return (int)this.HyperlinkBehavior;
            }

            set
            {
                this.HyperlinkBehavior = (HyperlinkBehaviorEnum)value;
            }
        }

        /// <summary>
        /// Indicates how the link added will behave in the situation when there already
        /// are existing hyperlinks
        /// </summary>
        public HyperlinkBehaviorEnum HyperlinkBehavior { get; set; }

        /// <summary>
        /// Contains the text value of HyperlinkBehaviors to store
        /// </summary>
        public Dictionary<string, int> HyperlinkBehaviorTypeList { get; set; }

        /// <summary>
        /// Gets or sets the specific PageSet, if there is one, to restrict the scope of the search to
        /// </summary>
        public PageSetBEXFile PageSet { get; set; }

        #endregion Serialized Properties

        /// <summary>
        /// Clones the current instance of BatchSearchData
        /// </summary>
        /// <returns>A clone of the current instance of BatchSearchData</returns>
        internal BatchSearchData Clone()
        {
            // The new instance already has its own lists and a handler attached to its own
            // SearchActions, so the actions added below are checked against the copy's uniqueness
            // map.
            var copy = new BatchSearchData();

            copy.SearchLocations = new SortableBindingList<BatchSearchLocation>();
            foreach (var item in this.SearchLocations)
            {
                copy.SearchLocations.Add(item.Clone());
            }
            // A new list is assigned here, so the ListChanged handler is attached to it as well.
            copy.SearchActions = new SortableBindingList<BatchSearchAction>();
            copy.SearchActions.ListChanged += new ListChangedEventHandler(copy.SearchActionsListChanged);
            foreach (var item in this.SearchActions)
            {
                copy.SearchActions.Add(item.Clone());
            }
            copy.UseRelativePaths = this.UseRelativePaths;
            copy.HyperlinkBehavior = this.HyperlinkBehavior;
            // PageSet is shared by reference and not cloned. HyperlinkBehaviorTypeList is not
            // copied because the constructor rebuilds it.
            copy.PageSet = this.PageSet;
            copy.CaseSensitive = this.CaseSensitive;
            copy.WholeWordsOnly = this.WholeWordsOnly;
            copy.HighlightColor = this.HighlightColor;
            copy.HighlightLinks = this.HighlightLinks;
            return copy;
        }

        /// <summary>
        /// Clears search actions
        /// </summary>
        public void ClearSearchActions()
        {
            this.SearchActions.Clear();
            this._searchActionUniqueness.Clear();
        }

        /// <summary>
        /// Clears search locations
        /// </summary>
        public void ClearSearchLocations()
        {
            this.SearchLocations.Clear();
        }

        /// <summary>
        /// Clears search actions and locations
        /// </summary>
        public void Clear()
        {
            this.ClearSearchActions();
            this.ClearSearchLocations();
        }

        /// <summary>
        /// React to changes in SearchActions to validate
        /// Query uniqueness of all the BatchSearchActions.
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">List changed event args</param>
        private void SearchActionsListChanged(object sender, ListChangedEventArgs e)
        {
            // NewIndex can be -1 for a Reset, and the bound here is Count rather than Count - 1.
            // Because of this, a Reset that reports -1 returns early and does not rebuild the
            // uniqueness map.
            if (e.NewIndex < 0 || e.NewIndex > this.SearchActions.Count)
            {
                return;
            }

            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    // For ItemAdded, NewIndex is the position of the new item, so the item is
                    // already in the list when its query is checked.
                    var addedAction = this.SearchActions[e.NewIndex];
                    this.AddAndCheckQueryUniqueness(addedAction);
                    break;
                // After a delete the event no longer carries the removed item, so the map is
                // rebuilt from every remaining action instead of removing just one entry. An
                // edited Query (ItemChanged) is not rechecked here.
                case ListChangedType.Reset:
                case ListChangedType.ItemDeleted:
                    this._searchActionUniqueness.Clear();
                    foreach (var action in this.SearchActions)
                    {
                        this.AddAndCheckQueryUniqueness(action);
                    }

                    break;
                case ListChangedType.ItemChanged:
                case ListChangedType.ItemMoved:
                case ListChangedType.PropertyDescriptorAdded:
                case ListChangedType.PropertyDescriptorChanged:
                case ListChangedType.PropertyDescriptorDeleted:
                default:
                    break;
            }
        }

        #region Serialization

        /// <summary>
        /// Loads DMS document if it's currently not loaded
        /// Note: checks for both loaded and inactive documents
        /// </summary>
        /// <param name="pTempDocuments">Document manager object</param>
        /// <param name="pDMSDoc">DMS dcument to load</param>
        /// <returns>The document that is loaded or on failure, null</returns>
        public static ADMSDocument LoadDMSDocument(Documents pTempDocuments, ADMSDocument pDMSDoc)
        {
            bool wasOpen; // not used
            return LoadDMSDocument(pTempDocuments, pDMSDoc, out wasOpen);
        }

        /// <summary>
        /// Loads DMS document if it's currently not loaded
        /// Note: checks for both loaded and inactive documents
        /// </summary>
        /// <param name="pTempDocuments">Document manager object</param>
        /// <param name="pDMSDoc">DMS dcument to load</param>
        /// <param name="pWasOpen">returns true if the document was already loaded</param>
        /// <returns>The document that is loaded or on failure, null</returns>
        public static ADMSDocument LoadDMSDocument(Documents pTempDocuments, ADMSDocument pDMSDoc, out bool pWasOpen)
        {
            // Set first so that every return path, including the exception path, leaves the out
            // value defined.
            pWasOpen = false;
            try
            {
                // A document that is already open, active or inactive, is reused, and its
                // check-out state is refreshed from pDMSDoc instead of opening a second copy.
                var doc = Redline.Core.Documents.GetActiveAndInactiveDocument(pDMSDoc.RemoteFilePathDisplay);
                if (doc == null)
                {
                    Documents.DocumentOpenResultEnu result;
                    doc = pTempDocuments.Open(
                        pDMSDoc.LocalFileName,
                        true,
                        out result,
                        false,
                        pDMSDoc);
                    if (result != Documents.DocumentOpenResultEnu.Successful)
                    {
                        return null;
                    }
                }
                else
                {
                    pWasOpen = true;
                    doc.DMSDocument.UpdateCheckOut(pDMSDoc);
                }

                // A package returns null even though it opened, so callers treat it the same as a
                // failed open.
                if (!doc.IsPackage)
                {
                    return doc.DMSDocument;
                }
            }
            catch (PDFFileFormateException ex)
            {
                PDFUtil.Report.Err(ex);
                Redline.Core.DoErrorMessage(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Gets a <see cref="ASearchItem"/> created from the first item of the
        /// <see cref="BatchSearchData.SearchLocations"/> or <see cref="PageSet"/> depending on which one is specified.
        /// If the first item of the search locations points to a directory,
        /// then track down the first file, and get it from there.
        /// </summary>
        /// <param name="pTempDocuments">Document manager object</param>
        /// <returns>A sample search item created from the first item of the search locations/page set</returns>
        public ASearchItem GetSampleSearchItem(Documents pTempDocuments)
        {
            // When a page set is set, it replaces SearchLocations completely. An empty page set
            // returns null.
            if (this.PageSet != null)
            {
                var pageSetDocs = this.PageSet.GetDocuments(false);

                return pageSetDocs.Count > 0 ? new SearchItemDocument(pageSetDocs[0]) : null;
            }

            // Returns the first readable document in list order. It opens DMS documents through
            // pTempDocuments as a side effect.
            foreach (var searchLocation in this.SearchLocations.Where(a => a.DoSearch))
            {
                switch (searchLocation.Type)
                {
                    case BatchSearchLocation.LocationType.File:
                        if (File.Exists(searchLocation.Path))
                        {
                            return new SearchItemFilePath(searchLocation.Path);
                        }

                        break;
                    case BatchSearchLocation.LocationType.Folder:
                        if (Directory.Exists(searchLocation.Path))
                        {
                            try
                            {
                                foreach (var filename in Directory.EnumerateFiles(searchLocation.Path))
                                {
                                    // double check to make sure the file itself won't also be subsequently added by a folder selection
                                    // we also know that if a folder is in this list that any files matching the folder have not yet been added
                                    // since we're processing this list sequentially
                                    if (!this.SearchLocations.Any(x => x.Path == filename && !x.DoSearch)
                                        && filename.ToLower().EndsWith(".pdf"))
                                    {
                                        return new SearchItemFilePath(filename);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                PDFUtil.Report.Err(ex.Message);
                            }
                        }

                        break;
                    case BatchSearchLocation.LocationType.DMSFile:

                        var dmsDoc = LoadDMSDocument(pTempDocuments, searchLocation.DMSDocument);
                        if (dmsDoc != null)
                        {
                            return new SearchItemDocument(dmsDoc.Document);
                        }

                        break;
                    case BatchSearchLocation.LocationType.DMSFolder:
                        var dmsDocs = searchLocation.DMSFolderDocs;
                        if (dmsDocs != null)
                        {
                            foreach (var unloadedDMSDoc in dmsDocs)
                            {
                                var loadedDMSDoc = LoadDMSDocument(pTempDocuments, unloadedDMSDoc);
                                if (loadedDMSDoc != null)
                                {
                                    return new SearchItemDocument(loadedDMSDoc.Document);
                                }
                            }
                        }

                        break;
                    case BatchSearchLocation.LocationType.NewDocument:
                        break;
                    default:

                        // Put the method below in the default as well, so that the "guessed" types are not repopulated as explicit typed objects
                        // due to popping
                        if (File.Exists(searchLocation.Path))
                        {
                            return new SearchItemFilePath(searchLocation.Path);
                        }
                        else if (Directory.Exists(searchLocation.Path))
                        {
                            try
                            {
                                foreach (var filename in Directory.EnumerateFiles(searchLocation.Path))
                                {
                                    // double check to make sure the file itself won't also be subsequently added by a folder selection
                                    // we also know that if a folder is in this list that any files matching the folder have not yet been added
                                    // since we're processing this list sequentially
                                    if (!this.SearchLocations.Any(x => x.Path == filename && !x.DoSearch)
                                        && filename.ToLower().EndsWith(".pdf"))
                                    {
                                        return new SearchItemFilePath(filename);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                PDFUtil.Report.Err(ex.Message);
                            }
                        }

                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets a <see cref="ASearchItem"/> created from the <see cref="BatchSearchData.SearchLocations"/>
        /// or <see cref="PageSet"/> depending on which one is specified
        /// </summary>
        /// <param name="pTempDocuments">Document manager object</param>
        /// <param name="pSummary">An optional BatchSearchSummary to track failture to open locations</param>
        /// <returns>
        /// A list of search item goten from converting the <see cref="BatchSearchData.SearchLocations"/> or
        /// <see cref="PageSet"/> depending on which one is specified
        /// </returns>
        public List<ASearchItem> GetSearchList(Documents pTempDocuments, BatchSearchSummary pSummary = null)
        {
            // As in GetSampleSearchItem, a page set replaces all locations, and pSummary is not
            // used.
            if (this.PageSet != null)
            {
                var pageSetDocs = this.PageSet.GetDocuments(false);

                return pageSetDocs.Select(a => new SearchItemDocument(a)).Cast<ASearchItem>().ToList();
            }

            var searchItems = new List<ASearchItem>();

            // Locations with DoSearch off are skipped here. They still act as exclusions during
            // folder expansion.
            foreach (var searchLocation in this.SearchLocations.Where(a => a.DoSearch))
            {
                switch (searchLocation.Type)
                {
                    case BatchSearchLocation.LocationType.File:
                        if (File.Exists(searchLocation.Path))
                        {
                            searchItems.Add(new SearchItemFilePath(searchLocation.Path));
                        }
                        else
                        {
                            if (pSummary != null)
                            {
                                // A missing path is recorded in pSummary and does not stop the
                                // rest of the batch.
                                pSummary.UnableToOpen.Add(searchLocation.Path);
                            }
                        }

                        break;
                    case BatchSearchLocation.LocationType.Folder:
                        if (Directory.Exists(searchLocation.Path))
                        {
                            try
                            {
                                foreach (var filename in Directory.EnumerateFiles(searchLocation.Path))
                                {
                                    // double check to make sure the file itself won't also be subsequently added by a folder selection
                                    // we also know that if a folder is in this list that any files matching the folder have not yet been added
                                    // since we're processing this list sequentially
                                    if (!this.SearchLocations.Any(x => x.Path == filename && !x.DoSearch)
                                        && filename.ToLower().EndsWith(".pdf"))
                                    {
                                        searchItems.Add(new SearchItemFilePath(filename));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                PDFUtil.Report.Err(ex.Message);
                            }
                        }
                        else
                        {
                            if (pSummary != null)
                            {
                                pSummary.UnableToOpen.Add(searchLocation.Path);
                            }
                        }

                        break;
                    case BatchSearchLocation.LocationType.DMSFile:

                        var dmsDoc = LoadDMSDocument(pTempDocuments, searchLocation.DMSDocument);
                        if (dmsDoc != null)
                        {
                            if (searchLocation.DoSearch)
                            {
                                searchItems.Add(new SearchItemDocument(dmsDoc.Document));
                            }
                        }
                        else
                        {
                            if (pSummary != null)
                            {
                                pSummary.UnableToOpen.Add(searchLocation.Path);
                            }
                        }

                        break;
                    case BatchSearchLocation.LocationType.DMSFolder:
                        var dmsDocs = searchLocation.DMSFolderDocs;
                        if (dmsDocs != null)
                        {
                            foreach (var unloadedDMSDoc in dmsDocs)
                            {
                                var loadedDMSDoc = LoadDMSDocument(pTempDocuments, unloadedDMSDoc);
                                if (loadedDMSDoc != null)
                                {
                                    if (searchLocation.DoSearch)
                                    {
                                        searchItems.Add(new SearchItemDocument(loadedDMSDoc.Document));
                                    }
                                }
                                else
                                {
                                    if (pSummary != null)
                                    {
                                        // For a failed DMS folder item, the item's remote path is
                                        // recorded instead of the folder's path.
                                        pSummary.UnableToOpen.Add(unloadedDMSDoc.RemoteFilePathDisplay);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (pSummary != null)
                            {
                                pSummary.UnableToOpen.Add(searchLocation.Path);
                            }
                        }

                        break;
                    case BatchSearchLocation.LocationType.NewDocument:
                        break;
                    default:

                        // Put the method below in the default as well, so that the "guessed" types are not repopulated as explicit typed objects
                        // due to popping
                        if (File.Exists(searchLocation.Path))
                        {
                            searchItems.Add(new SearchItemFilePath(searchLocation.Path));
                        }
                        else if (Directory.Exists(searchLocation.Path))
                        {
                            try
                            {
                                foreach (var filename in Directory.EnumerateFiles(searchLocation.Path))
                                {
                                    // double check to make sure the file itself won't also be subsequently added by a folder selection
                                    // we also know that if a folder is in this list that any files matching the folder have not yet been added
                                    // since we're processing this list sequentially
                                    if (!this.SearchLocations.Any(x => x.Path == filename && !x.DoSearch)
                                        && filename.ToLower().EndsWith(".pdf"))
                                    {
                                        searchItems.Add(new SearchItemFilePath(filename));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                PDFUtil.Report.Err(ex.Message);
                            }
                        }
                        else
                        {
                            if (pSummary != null)
                            {
                                pSummary.UnableToOpen.Add(searchLocation.Path);
                            }
                        }

                        break;
                }
            }

            return searchItems;
        }

        #region XML

        /// <summary>
        /// Imports all batch search data from the given XMLNode
        /// </summary>
        /// <param name="pNode">An XML node from which to import</param>
        internal void ImportFromXML(XmlNode pNode)
        {
           // Anything that is not an element is ignored without an error. Parse errors inside the
           // element throw to the caller.
           if (!(pNode is XmlElement))
            {
                return;
            }

            var batchSearchDataElement = (XmlElement)pNode; // should be top BatchSearchData just read

            // GetElementsByTagName searches all descendants. Each Location is read by position:
            // its first child is DoSearch and the next child is the path.
            var locationNodes = batchSearchDataElement.GetElementsByTagName("Location");
            XmlNode inner;
            foreach (XmlNode locationNode in locationNodes)
            {
                inner = locationNode.FirstChild;
                var doSearch = bool.Parse(inner.FirstChild.Value);
                inner = inner.NextSibling;
                var location = inner.FirstChild.Value;

                this.SearchLocations.Add(new BatchSearchLocation(doSearch, location));
            }

            var actionNodes = batchSearchDataElement.GetElementsByTagName("SearchAction");
            foreach (XmlNode actionNode in actionNodes)
            {
                // Each SearchAction child is read by position in the order enabled, query, action.
                // A missing or empty child throws a NullReferenceException.
                inner = actionNode.FirstChild;

                var actionEnabled = bool.Parse(inner.FirstChild.Value);
                inner = inner.NextSibling;
                var query = inner.FirstChild.Value;
                inner = inner.NextSibling;
                var action = inner.FirstChild.Value;

                this.SearchActions.Add(new BatchSearchAction(actionEnabled, query, action, null));
            }

            var useRelativePathsNodes = batchSearchDataElement.GetElementsByTagName("UseRelativePaths");
            if (useRelativePathsNodes.Count > 0)
            {
                this.UseRelativePaths = bool.Parse(useRelativePathsNodes.Item(0).FirstChild.Value);
            }

            // SelectSingleNode looks only at direct children. A missing element keeps the current
            // value, which is the constructor default when this is called on a fresh instance.
            var overwriteNode = batchSearchDataElement.SelectSingleNode("HyperlinkBehavior");
            if (overwriteNode != null)
            {
                this.HyperlinkBehavior = (HyperlinkBehaviorEnum)int.Parse(overwriteNode.FirstChild.Value);
            }

            var highlightLinksNode = batchSearchDataElement.SelectSingleNode("HighlightHyperlinks");
            if (highlightLinksNode != null)
            {
                this.HighlightLinks = bool.Parse(highlightLinksNode.FirstChild.Value);
            }

            var highlightColorNode = batchSearchDataElement.SelectSingleNode("HighlightColor");
            if (highlightColorNode != null)
            {
                // The color is stored as a signed ARGB integer, so it can be negative. For
                // example, opaque yellow is -256.
                this.HighlightColor = Color.FromArgb(int.Parse(highlightColorNode.FirstChild.Value));
            }

            var caseSensitiveNode = batchSearchDataElement.SelectSingleNode("CaseSensitive");
            if (caseSensitiveNode != null)
            {
                this.CaseSensitive = bool.Parse(caseSensitiveNode.FirstChild.Value);
            }

            var wholeWordsOnlyNode = batchSearchDataElement.SelectSingleNode("WholeWordsOnly");
            if (wholeWordsOnlyNode != null)
            {
                this.WholeWordsOnly = bool.Parse(wholeWordsOnlyNode.FirstChild.Value);
            }
        }

        /// <summary>
        /// Imports all batch search data from the XML file at the given path
        /// </summary>
        /// <param name="pPath">The XMLfile from which to import</param>
        /// <returns>Returns true if successful</returns>
        public bool ImportFromXML(string pPath)
        {
            // Clear comes first so that an import replaces the existing settings instead of adding
            // to them. The scalar settings are not reset, and a failure leaves the lists empty.
            this.Clear();
            var doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file loads.
            doc.XmlResolver = null;

            try
            {
                doc.Load(pPath);
                var batchSearchDataElement = doc.DocumentElement; // should be top BatchSearchData just read
                this.ImportFromXML(batchSearchDataElement);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                this.ClearSearchActions();
                this.SearchLocations.Clear();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exports all batch search data into an XML structure
        /// </summary>
        /// <param name="pTw">An XMLTextWriter into which the batch search data will be exported to</param>
        internal void ExportToXML(XmlTextWriter pTw)
        {
            pTw.WriteStartElement("BatchSearchData");

            // Empty lists write no wrapper element. The importer searches by tag name and does not
            // depend on the wrapper.
            if (this.SearchLocations.Count > 0)
            {
                pTw.WriteStartElement("Locations");
                foreach (var location in this.SearchLocations)
                {
                    location.ExportToXML(pTw);
                }

                pTw.WriteEndElement();
            }

            if (this.SearchActions.Count > 0)
            {
                pTw.WriteStartElement("SearchActions");
                foreach (var action in this.SearchActions)
                {
                    action.ExportToXML(pTw);
                }

                pTw.WriteEndElement();
            }

            pTw.WriteStartElement("UseRelativePaths");
            pTw.WriteValue(this.UseRelativePaths);
            pTw.WriteEndElement();

            pTw.WriteStartElement("HyperlinkBehavior");
            pTw.WriteValue((int)this.HyperlinkBehavior);
            pTw.WriteEndElement();

            // The values are written with bool.ToString as True or False, which bool.Parse reads
            // back without regard to case.
            pTw.WriteElementString("HighlightHyperlinks", this.HighlightLinks.ToString());
            pTw.WriteElementString("HighlightColor", this.HighlightColor.ToArgb().ToString());
            pTw.WriteElementString("CaseSensitive", this.CaseSensitive.ToString());
            pTw.WriteElementString("WholeWordsOnly", this.WholeWordsOnly.ToString());

            pTw.WriteEndElement(); // </BatchSearchData>
        }

        /// <summary>
        /// Exports all batch search data into an XML file at the given path
        /// </summary>
        /// <param name="pPath">The XML file to which to export the batch search data to</param>
        public void ExportToXML(string pPath)
        {
            using var tw = new XmlTextWriter(pPath, Encoding.UTF8);
            tw.Formatting = Formatting.Indented;
            tw.Indentation = 2;

            tw.WriteStartDocument();
            this.ExportToXML(tw);
            tw.WriteEndDocument();

            tw.Close();
        }

        #endregion XML

        #region CSV

        /// <summary>
        /// Reads a CSV file and converts it into batch search actions.
        /// </summary>
        /// <param name="pPath">The path of the file to read</param>
        public void ImportFromCSV(string pPath)
        {
            // The existing actions are cleared before reading. A failure partway through keeps the
            // rows already added and only logs the error.
            this.ClearSearchActions();
            try
            {
                using var csv = new CsvReader(pPath);
                foreach (IEnumerable<string> line in csv.RowEnumerator)
                {
                    var lineArr = line.ToArray();
                    // Rows with fewer than two fields are skipped, and any columns after the
                    // second are ignored.
                    if (lineArr.Length > 1)
                    {
                        this.SearchActions.Add(new BatchSearchAction(lineArr[0], lineArr[1], null));
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Exports the batch search actions into a CSV file.
        /// </summary>
        /// <param name="pPath">The path of the file to export</param>
        public void ExportToCSV(string pPath)
        {
            var lines = new List<string>(this.SearchActions.Count);
            foreach (var act in this.SearchActions)
            {
                // The rows are written without a header, in the same query-then-action order that
                // ImportFromCSV reads.
                lines.Add(Csv.Escape(act.Query) + "," + Csv.Escape(act.ActionString));
            }

            File.WriteAllLines(pPath, lines);
        }

        #region CSV functionality

        public sealed class CsvReader : IDisposable
        {
            private long _rowIndex;
            private TextReader _reader;

            public CsvReader(string fileName) :
                this(new FileStream(fileName, FileMode.Open, FileAccess.Read))
            { }

            public CsvReader(Stream stream)
            {
                _reader = new StreamReader(stream);
            }

            public IEnumerable RowEnumerator
            {
                get
                {
                    if (null == _reader)
                        throw new ApplicationException("I can't start reading without CSV input.");

                    _rowIndex = 0;

                    // initialize to first line
                    string sLine = _reader.ReadLine();

                    while (sLine != null)
                    {
                        // collect all lines of the record
                        string sNextLine = sLine;
                        // Joins physical lines with "\n" until the quotes balance, so a field with
                        // an embedded newline comes back as one row. If the file ends while a
                        // quote is still open, the loop stops and the partial record is returned
                        // as it stands.
                        while (unclosedQuotes.IsMatch(sLine))
                        {
                            if ((sNextLine = _reader.ReadLine()) == null)
                                break;

                            sLine += "\n" + sNextLine;
                        }

                        _rowIndex++;

                        // split line and return the row
                        string[] splitLine = commaSplitter.Split(sLine);
                        for (int i = 0; i < splitLine.Length; i++)
                        {
                            splitLine[i] = Csv.Unescape(splitLine[i]);
                        }

                        // The getter is an iterator, so nothing is read until the caller
                        // enumerates it, and _rowIndex is reset only when enumeration starts. The
                        // reader is closed only when enumeration runs to the end, and a second
                        // enumeration reads from a reader that is already closed.
                        yield return splitLine;

                        // get next line and continue
                        sLine = _reader.ReadLine();
                    }

                    // close
                    _reader.Close();
                }
            }

            public long RowIndex
            {
                get { return _rowIndex; }
            }

            public void Dispose()
            {
                if (null != _reader)
                    _reader.Dispose();
            }

            /// <summary>
            /// Splits only on commas that are followed by an even number of double quotes up to the
            /// end of the line, so commas inside a quoted field stay in the field. For example
            /// a,"b,c",d splits into a, "b,c" and d, and the quotes are then removed by
            /// Csv.Unescape.
            /// </summary>
            private static Regex commaSplitter = new Regex(@",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))");
            /// <summary>
            /// Matches a line that holds an odd number of double quotes, which means a quoted field
            /// is still open and the record goes on in the next physical line.
            /// </summary>
            private static Regex unclosedQuotes = new Regex("^[^\"]*(?:\"[^\"]*\"[^\"]*)*\"[^\"]*$");
        }

        public static class Csv
        {
            private static char[] _doEscape = new char[] { ',', '"', '\n' };

            public static string Escape(string s)
            {
                // Inner quotes are doubled before the field is wrapped, so that Unescape can
                // reverse both steps. For example, the input say "hi" becomes "say ""hi""".
                if (s.Contains("\""))
                {
                    s = s.Replace("\"", "\"\"");
                }

                // A field is wrapped in quotes only when it holds a comma, a quote or a newline,
                // so plain fields are written unchanged. A null string here throws an exception.
                if (s.IndexOfAny(_doEscape) > -1)
                {
                    s = "\"" + s + "\"";
                }

                return s;
            }

            public static string Unescape(string s)
            {
                // Only a field that both starts and ends with a quote is unwrapped. A single
                // character " also passes this test, and Substring(1, -1) then throws an
                // exception.
                if (s.StartsWith("\"") && s.EndsWith("\""))
                {
                    s = s.Substring(1, s.Length - 2);

                    if (s.Contains("\"\""))
                    {
                        s = s.Replace("\"\"", "\"");
                    }
                }

                return s;
            }
        }

        #endregion CSV functionaliity

        #endregion CSV

        /// <summary>
        /// This is the reverse of AddAndCheckQueryUniqueness. When only one action is left for a
        /// query, that action becomes unique again, and the key is dropped once no action is left.
        /// It must be called with the query that the action had when it was added, or the lookup
        /// misses.
        /// </summary>
        public void RemoveQueryUniqueness(BatchSearchAction bsa)
        {
            if (bsa.Query == null)
            {
                return;
            }

            HashSet<BatchSearchAction> searchActions = null;
            if (this._searchActionUniqueness.TryGetValue(bsa.Query, out searchActions))
            {
                searchActions.Remove(bsa);
                if (searchActions.Count == 1)
                {
                    searchActions.First().IsUnique = true;
                }
                else if (searchActions.Count == 0)
                {
                    this._searchActionUniqueness.Remove(bsa.Query);
                }
            }
        }

        /// <summary>
        /// Keeps _searchActionUniqueness, which maps each query to the actions that share it, and
        /// sets IsUnique on every action in that set. The key is an ordinal match that is case
        /// sensitive, whatever CaseSensitive is set to. Actions with a null query are never
        /// tracked.
        /// </summary>
        public void AddAndCheckQueryUniqueness(BatchSearchAction bsa)
        {
            if (bsa.Query == null)
            {
                return;
            }

            HashSet<BatchSearchAction> searchActions = null;
            if (!this._searchActionUniqueness.TryGetValue(bsa.Query, out searchActions))
            {
                searchActions = new HashSet<BatchSearchAction> { bsa };
                this._searchActionUniqueness.Add(bsa.Query, searchActions);
                bsa.IsUnique = true;
                return;
            }

            // Once a second action with the same query arrives, the first holder is also marked
            // not unique. With three or more actions they were already all marked, so only the new
            // action needs to change.
            bsa.IsUnique = false; // as we've added it anyways
            if (searchActions.Count == 1)
            {
                searchActions.First().IsUnique = false;
            }

            searchActions.Add(bsa);
        }

        #endregion Serialization
    }
}
