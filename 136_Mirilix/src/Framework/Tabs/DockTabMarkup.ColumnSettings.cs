namespace Mirilix.Framework.Tabs
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml;

    using Mirilix.Framework.Dock;
    using Mirilix.Framework.Support.Annotations;
    using Mirilix.Framework.Tabs.Markup;
    using Mirilix.Framework.View;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Columns;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.GUI.TreeListView;

    public partial class DockTabMarkup : DockTab
    {
        /// <summary>
        /// Recursively update node icons
        /// </summary>
        private void UpdateNodeImages(TLNode pNode)
        {
            // Update this node
            if (pNode.Tag != null)
            {
                Annotation pAnnotation = pNode.Tag as Annotation;
                pNode.Image = AnnotationImages.GetImage(pAnnotation);
                pNode.ImageSelected = AnnotationImages.GetImage(pAnnotation, true, false);
            }

            // Update child nodes
            foreach (TLNode pChild in pNode.Children)
            {
                this.UpdateNodeImages(pChild);
            }
        }

        /// <summary>
        /// Read user data columns from xml
        /// </summary>
        private void LoadColumnWidths(XmlNode pColumnsNode)
        {
            XmlNodeList pColumnNodes = pColumnsNode.SelectNodes("Column");

            foreach (XmlNode pColumnNode in pColumnNodes)
            {
                XmlNode pNode;
                pNode = pColumnNode.Attributes.GetNamedItem("Index");
                // Missing Index or Width elements, or text that is not a number, throw here. Only
                // Visible is optional and defaults to true.
                int iIndex = int.Parse(pNode.FirstChild.Value);
                pNode = pColumnNode.SelectSingleNode("Width");
                int iWidth = int.Parse(pNode.FirstChild.Value);
                pNode = pColumnNode.SelectSingleNode("Visible");
                bool bVisible = (pNode != null) ? bool.Parse(pNode.FirstChild.Value) : true;
                this.tlView.SetColumnProperties(iIndex, iWidth, bVisible);

                // The index comes from the settings file and may be outside the current column
                // list. Out-of-range entries still go to SetColumnProperties, but they are not
                // cached.
                if (iIndex >= 0 && iIndex < this.tlView.TLColumns.Count)
                {
                    TLColumn pColumn = this.tlView.TLColumns[iIndex];
                    this.SetColumnWidthCache(pColumn.SerializationKey, iWidth);
                }
            }
        }

        /// <summary>
        /// Load the settings from xml
        /// </summary>
        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNode pNode = pXmlNode.SelectSingleNode("ActiveColumn");
            // When no ActiveColumn setting exists, the column at index 1 becomes active.
            this.tlView.ActiveColumnIndex = (pNode != null) ? int.Parse(pNode.FirstChild.Value) : 1;
            pNode = pXmlNode.SelectSingleNode("ColumnWidths");

            // If the old ColumnWidths element is present, it takes priority. The Columns and
            // DisplayOrder elements are then ignored even if they are also there.
            if (pNode != null)
            {
                // Used in 11.3.* releases
                this.LoadColumnWidths(pNode);
            }
            else
            {
                Dictionary<string, TLColumn> oSerializationKeyToColumn;
                XmlNodeList pColumnNodes;

                // This is the preferred way to save column settings. Unlike the old way, the new format will also save
                // and preserve how many columns are available and match up their settings with the serialization key.
                pNode = pXmlNode.SelectSingleNode("Columns");

                if (pNode != null)
                {
                    oSerializationKeyToColumn = new Dictionary<string, TLColumn>();

                    foreach (TLColumn pColumn in this.tlView.TLColumns)
                    {
                        oSerializationKeyToColumn[pColumn.SerializationKey] = pColumn;
                    }

                    pColumnNodes = pNode.SelectNodes("Column");

                    foreach (XmlNode pColumnNode in pColumnNodes)
                    {
                        string strKey;
                        int iWidth;
                        bool bVisible;
                        TLColumn pColumn;

                        pNode = pColumnNode.Attributes.GetNamedItem("Key");
                        strKey = pNode.FirstChild.Value;
                        pNode = pColumnNode.SelectSingleNode("Width");
                        // Widths are stored unscaled and scaled up on load for high-DPI. This is
                        // the reverse of the division in SaveUserSettings.
                        iWidth = FormsUtil.ScaleUIHiRes(int.Parse(pNode.FirstChild.Value));
                        pNode = pColumnNode.SelectSingleNode("Visible");
                        bVisible = (pNode != null) ? bool.Parse(pNode.FirstChild.Value) : true;

                        if (oSerializationKeyToColumn.TryGetValue(strKey, out pColumn))
                        {
                            pColumn.Width = iWidth;
                            pColumn.Visible = bVisible;
                        }

                        // Keys that match no current column are still cached. A custom column
                        // created later with that key picks up its saved width and visibility in
                        // RebuildMarkupList.
                        this.SetColumnWidthCache(strKey, iWidth);
                        this.SetColumnVisibleCache(strKey, bVisible);
                    }
                }

                pNode = pXmlNode.SelectSingleNode("DisplayOrder");

                if (pNode != null)
                {
                    // The saved order replaces the current order completely. Keys it does not list
                    // are appended by key when RebuildColumnOrder runs.
                    this.columnOrder.Clear();
                    pColumnNodes = pNode.SelectNodes("Column");

                    foreach (XmlNode pColumnNode in pColumnNodes)
                    {
                        string strKey;

                        pNode = pColumnNode.Attributes.GetNamedItem("Key");
                        strKey = pNode.FirstChild.Value;
                        this.columnOrder.Add(strKey);
                    }
                }
            }

            pNode = pXmlNode.SelectSingleNode("CustomColumns");

            if (pNode != null)
            {
                BSIColumns pCols = Redline.Core.TempDocument.DocCatalog.BSIColumns;

                if (pCols == null)
                {
                    pCols = Redline.Core.TempDocument.DocCatalog.CreateBSIColumns();
                }

                pCols.LoadFromXml(System.Xml.Linq.XElement.Parse(pNode.OuterXml));
            }
            else
            {
                // If the settings contain no custom columns, any existing ones are removed, so the
                // restored column set matches the saved one.
                Redline.Core.TempDocument.DocCatalog.ClearBSIColumns();
            }

            // Load base settings too.
            base.LoadUserSettings(pXmlNode);

            // Rebuild
            if (this.m_oDocContext != null)
            {
                this.RebuildMarkupList(this.m_oDocContext);
            }
            else
            {
                this.RebuildMarkupList(null);
                this.tlView.RebuildLocations(true);
            }
        }

        /// <summary>
        /// Write user settings
        /// </summary>
        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("ActiveColumn", this.tlView.ActiveColumnIndex.ToString());

            // This dictionary is filled but not read while saving.
            Dictionary<string, TLColumn> oSerializationKeyToColumn = new Dictionary<string, TLColumn>();

            foreach (TLColumn pColumn in this.tlView.TLColumns)
            {
                oSerializationKeyToColumn[pColumn.SerializationKey] = pColumn;
            }

            pXmlTextWriter.WriteStartElement("Columns");

            foreach (TLColumn pColumn in this.tlView.TLColumns)
            {
                // Remember, the column's Width and Visible properties are the source of truth.
                // The ColumnWidths and ColumnVisible dictionaries are a vestige from 11.3 builds
                // before the next format (pColumn.Width and pColumn.Visible) was introduced.

                string strKeyForSerialization = pColumn.SerializationKey;
                int iWidth, iWidthToSave;
                bool bVisible;

                // The default of 100 is used only when a column is null. It is scaled first so
                // that dividing by the scale factor gives back 100.
                iWidth = 100;

                if (FormsUtil.IsHiRes)
                {
                    iWidth = FormsUtil.ScaleUIHiRes(iWidth);
                    // Example: at a scale factor of 1.5, a 150-pixel column is saved as 100. The
                    // cast truncates, so a width of 151 is also saved as 100.
                    iWidthToSave = (int)((pColumn?.Width ?? iWidth) / FormsUtil.ScaleFactorHiRes);
                }
                else
                {
                    iWidthToSave = pColumn?.Width ?? iWidth;
                }

                bVisible = pColumn?.Visible ?? true;

                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", strKeyForSerialization);
                pXmlTextWriter.WriteElementString("Width", iWidthToSave.ToString());
                pXmlTextWriter.WriteElementString("Visible", bVisible.ToString());
                pXmlTextWriter.WriteEndElement(); //Column
            }

            pXmlTextWriter.WriteEndElement(); //Columns

            pXmlTextWriter.WriteStartElement("DisplayOrder");
            // The display order is written as a separate list of keys, so the order survives even
            // for columns that do not exist when the settings are loaded.
            foreach (string strKey in this.columnOrder)
            {
                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", strKey);
                pXmlTextWriter.WriteEndElement(); //Column
            }

            pXmlTextWriter.WriteEndElement(); //DisplayOrder

            BSIColumns pColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;

            if (pColumns != null)
            {
                pXmlTextWriter.WriteStartElement("CustomColumns");
                pColumns.SaveToXml(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement(); //CustomColumns
            }

            // Call the base class to allow it to write its settings
            base.SaveUserSettings(pXmlTextWriter);
        }

        /// <summary>
        /// RefreshDisplay and refresh the main display.
        /// </summary>
        public void RefreshDisplayAll()
        {
            this.RefreshDisplay();
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Enable/disable controls on dockable markup tab based on active document.
        /// </summary>
        /// <remarks>
        /// The caller should call <see cref="RebuildMarkupList"/> to rebuild markup list.
        /// </remarks>
        public void RefreshDisplay()
        {
            Boolean bDocLoadAnnotationsComplete;

            // With no active context, or with no open documents, the stale context is dropped and
            // the whole tab is disabled before any controls are updated.
            if (this.m_oDocContext == null || Redline.Core.Documents.Count == 0)
            {
                this.m_oDocContext = null;
                Redline.Core.FeatureManager["Markup.Hide"].Enabled = false;

                this.Enabled = false;
                return;
            }
            else
            {
                // If there is an outstanding LoadAnnotations request, then the annotations have not been loaded.  In this case, we need to disable the markup tab.
                bDocLoadAnnotationsComplete = Redline.Core.AnnotationManager.GetLoadStatus(this.m_oDocContext.Document) == AnnotationManager.LoadStatus.Complete;
                Redline.Core.FeatureManager["Markup.Hide"].Enabled = bDocLoadAnnotationsComplete;
                this.Enabled = bDocLoadAnnotationsComplete;
            }

            // The previous and next buttons are enabled only when the view reports a neighbouring
            // node in that direction.
            this.m_oPrevious.Enabled = this.tlView.PrevNode != null;
            this.m_oNext.Enabled = this.tlView.NextNode != null;
            this.m_oClear.Enabled = this.m_oFilter.Checked;

            // Set column check marks in dropdown menu
            foreach (ToolStripItem pSubItem in this.m_oColumnsBtn.DropDownItems)
            {
                ToolStripMenuItem pToolStripMenu = pSubItem as ToolStripMenuItem;

                if (pToolStripMenu != null)
                {
                    TLColumn pColumn = pToolStripMenu.Tag as TLColumn;

                    if (pColumn != null)
                    {
                        pToolStripMenu.Checked = pColumn.Visible;
                    }
                }
            }

            if (m_oExtender != null)
            {
                m_oExtender.RefreshDisplay();
            }

            // Make sure controls are repainted since RefreshDisplay should be called in response to changes
            this.Refresh();
        }

        /// <summary>
        /// Sets the columns display order and visibility. Does not add them.
        /// </summary>
        public void SetColumnData(List<IColumnItem> pData)
        {
            // Consolidate columns based on Key
            Dictionary<string, TLColumn> htyColumns = new Dictionary<string, TLColumn>();

            foreach (TLColumn pColumn in this.tlView.TLColumns)
            {
                htyColumns[pColumn.SerializationKey] = pColumn;
            }

            // Clear out the display order
            this.columnOrder.Clear();

            // Set the display order
            for (int i = 0; i < pData.Count; i++)
            {
                IColumnItem pColumnItem = pData[i];
                String strKey = pColumnItem.Key;

                // Every key is kept in the order list, even one with no current column, so that a
                // column created later is placed by it.
                this.columnOrder.Add(strKey);

                // Set visibility
                bool bVisible = pColumnItem.Visible;
                TLColumn pColumn;

                if (htyColumns.TryGetValue(strKey, out pColumn))
                {
                    pColumn.Visible = bVisible;
                }
                else
                {
                    // Visibility for a column that does not exist yet is cached, and
                    // RebuildMarkupList applies it when the column is created.
                    this.SetColumnVisibleCache(strKey, bVisible);
                }
            }

            this.RebuildMarkupList(this.m_oDocContext);
            Redline.Core.RefreshDisplay();
        }

        private void SetColumnWidthCache(string strKey, int iWidth)
        {
            this.dNodeIndex[strKey] = iWidth;
        }

        private int GetColumnWidthCache(string strKey)
        {
            int iWidth;

            if (this.dNodeIndex.TryGetValue(strKey, out iWidth))
            {
                return iWidth;
            }

            // A key with no cached width gets the same default of 100 that SaveUserSettings uses.
            return 100;
        }

        private void SetColumnVisibleCache(string strKey, bool bVisible)
        {
            this.dNodeCollapsed[strKey] = bVisible;
        }

        /// <summary>
        /// Gets the visibility state of a column by its serialization key from the cached dictionary. Returns true if
        /// the dictionary does not contain the key yet.
        /// </summary>
        public bool GetColumnVisibleCache(string pKey)
        {
            bool bVisible;

            if (this.dNodeCollapsed.TryGetValue(pKey, out bVisible))
            {
                return bVisible;
            }

            return true;
        }

        public void RebuildColumnDropDown()
        {
            this.m_oColumnsBtn.DropDownItems.Clear();

            foreach (TLColumn pColumn in this.tlView.TLColumns)
            {
                ToolStripMenuItem pMenuItem = new ToolStripMenuItem(pColumn.Text, null, this.OnColumnMenuItemClick);
                pMenuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                pMenuItem.Tag = pColumn;
                pMenuItem.Checked = pColumn.Visible;
                this.m_oColumnsBtn.DropDownItems.Add(pMenuItem);
            }
        }

        /// <summary>
        /// Click handler for column visibility dropdown
        /// </summary>
        private void OnColumnMenuItemClick(object pSender, EventArgs pE)
        {
            ToolStripMenuItem pMenuItem = pSender as ToolStripMenuItem;
            TLColumn pColumn = pMenuItem.Tag as TLColumn;

            // Can't Hide active column
            if (this.tlView.ActiveColumn == pColumn)
            {
                // Change active column
                foreach (TLColumn pTLColumn in this.tlView.TLColumns)
                {
                    if (pTLColumn != pColumn && pTLColumn.Visible)
                    {
                        this.tlView.ActiveColumn = pTLColumn;
                        break;
                    }
                }
            }

            // Recheck for active
            if (this.tlView.ActiveColumn != pColumn)
            {
                // This toggles the column. The same click shows a hidden column, in which case the
                // check above never matches.
                pColumn.Visible = !pColumn.Visible;

                this.tlView.RebuildLocations(true);
                this.RefreshDisplayAll();
            }
            else
            {
                // Can't hide only column
                Redline.Core.DoErrorMessage(Properties.Resources.ErrStrAtLeastOneColumnMustBeVisible);
            }
        }

        /// <summary>
        /// Rebuild column order, appending missing columns if any.
        /// </summary>
        public void RebuildColumnOrder()
        {
            // Consolidate columns based on Key
            Dictionary<string, TLColumn> htyColumns = new Dictionary<string, TLColumn>();

            foreach (TLColumn pColumn in this.tlView.TLColumns)
            {
                htyColumns[pColumn.SerializationKey] = pColumn;
            }

            // Set the display order
            List<TLColumn> colSortedColumns = new List<TLColumn>();
            TLColumn pkColumn;

            // Keys that appear more than once, or that match no column, are skipped: a key is
            // removed from the lookup after its first use.
            foreach (String key in this.columnOrder)
            {
                if (htyColumns.TryGetValue(key, out pkColumn))
                {
                    colSortedColumns.Add(pkColumn);
                    htyColumns.Remove(key);
                }
            }

            // Handle missing columns by appending
            if (htyColumns.Count > 0)
            {
                List<TLColumn> pColumns = new List<TLColumn>(htyColumns.Values);
                // Columns not listed in the order are appended in key order, so that their
                // position does not change from one rebuild to the next.
                pColumns.Sort(this.CompareColumnsByKey);
                colSortedColumns.AddRange(pColumns);
            }

            this.tlView.TLColumns = colSortedColumns;
        }

        /// <summary>
        /// The display order is rebuilt from the view's current column order, and the dropdown is
        /// refreshed to match.
        /// </summary>
        private void UpdateDisplayOrderFromColumns()
        {
            this.columnOrder.Clear();

            foreach (TLColumn pColumn in this.tlView.TLColumns)
            {
                this.columnOrder.Add(pColumn.SerializationKey);
            }

            this.RebuildColumnDropDown();
        }

        /// <summary>
        /// TLColumn sorter
        /// </summary>
        private int CompareColumnsByKey(TLColumn pColumn1, TLColumn pColumn2)
        {
            // Sorts it into Key order
            return pColumn1.SerializationKey.CompareTo(pColumn2.SerializationKey);
        }

        /// <summary>
        /// Rebuild the markup list.
        /// </summary>
        /// <param name="pDocumentContext">may be null if no documents are open.</param>
        public void RebuildMarkupList(DocumentContext pDocumentContext)
        {
            // Check if currently rebuilding
            if (this.bDeletingAnnot)
            {
                // Set pending
                this.bUpdateMarkupList = true;
                return;
            }

            // Save the nodes that are expanded so that we can try to restore this state later on
            List<TLNode> oExpandedNodes = this.tlView.GetExpandedNodes(null);

            HashSet<int> oExpandedGroupHashes = new HashSet<int>();

            foreach (TLNode oNode in oExpandedNodes)
            {
                if (oNode.NestingNode != null)
                {
                    oExpandedGroupHashes.Add((oNode.NestingNode as GroupNestingNode).GetHashCode());
                }
            }

            // Clean out root nodes
            this.tlView.ClearAutoNodes(false);

            // Clear out the markup Array list.
            this.lMarkups.Clear();

            // (Possibly) clear the search box.
            if (!this.bInSearchMode && !string.IsNullOrEmpty(this.m_oSearchBox.Text))
            {
                this.m_oSearchBox.Text = string.Empty;
            }

            //store the last know width values of the columns
            foreach (TLColumn oTLColumn in this.tlView.TLColumns)
            {
                this.SetColumnWidthCache(oTLColumn.SerializationKey, oTLColumn.Width);
                this.SetColumnVisibleCache(oTLColumn.SerializationKey, oTLColumn.Visible);
            }

            TLColumnUserDefined pUserDefColumn;

            int iUserDefWidth;
            bool bVisible;

            TLColumnUserDefined pUserColumn;
            AnnotationMarkup pAnnMarkup;

            TLNode pGroupNode;

            bool bHidden;
            int iHashCode;

            TLNode pNode;

            bool bHid;

            MarkupFilterInfo oMarkupFilterInfo = pDocumentContext != null ? this.GetMarkupFilterInfo(pDocumentContext) : null;
            {
                BSIColumns pColumns = null;
                bool bRemote = false;

                if (pDocumentContext != null)
                {
                    pColumns = pDocumentContext.Document.DocCatalog.BSIColumns;
                    bRemote = pDocumentContext.Document.IsRemote;
                }

                // A remote document without its own custom columns shows none. A local one falls
                // back to the columns in the temporary document's catalog, which is where
                // LoadUserSettings stores them.
                if (pColumns == null && !bRemote)
                {
                    pColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
                }

                if (pColumns != null)
                {
                    // Get number of user columns
                    int iMarkupListCount = pColumns.Count;
                    // User-defined columns are matched to catalog entries by position
                    // (DisplayOrder == i), not by key. When the catalog shrinks, only the trailing
                    // columns are dropped and the remaining ones are re-pointed at their new
                    // items.
                    if (this.lastVisible.Count > iMarkupListCount)
                    {
                        // Remove cols from the end of the list.
                        for (int i = this.lastVisible.Count - 1; i >= iMarkupListCount; i--)
                        {
                            TLColumn pRemoveCol = this.lastVisible[i];
                            this.lastVisible.RemoveAt(i);
                            this.tlView.DeleteColumn(pRemoveCol);
                            if (oMarkupFilterInfo != null)
                            {
                                // Filter data for a deleted column is dropped with the column, so
                                // a column added later at the same place does not inherit old
                                // filter values.
                                oMarkupFilterInfo.OnPreRemoveColumn(pRemoveCol); // Ensures any stored data is thrown away.
                            }
                        }
                    }

                    // Add new ones to the list.
                    for (int i = 0; i < iMarkupListCount; i++)
                    {
                        BSIColumnItem pColumnItem = pColumns[i];

                        //check to see if the column was already added
                        bool bAlreadyAdded = false;
                        foreach (TLColumn oTLColumn in this.tlView.TLColumns)
                        {
                            pUserDefColumn = oTLColumn as TLColumnUserDefined;
                            if (pUserDefColumn != null && pUserDefColumn.DisplayOrder == i)
                            {
                                bAlreadyAdded = true;
                                //update the column item
                                pUserDefColumn.ColumnItem = pColumnItem;
                                break;
                            }
                        }
                        if (!bAlreadyAdded)
                        {
                            iUserDefWidth = GetColumnWidthCache(pColumnItem.SerializationKey);
                            bVisible = GetColumnVisibleCache(pColumnItem.SerializationKey);

                            //add the data to the column list
                            pUserColumn = new TLColumnUserDefined(i, pColumnItem, iUserDefWidth, bVisible, false);
                            this.tlView.AddColumn(pUserColumn);
                            this.lastVisible.Add(pUserColumn);

                            if (oMarkupFilterInfo != null)
                            {
                                oMarkupFilterInfo.OnPreUpdateColumn(pUserColumn); //init the filter values to switched off.
                            }
                        }
                    }
                }
                else if (this.lastVisible != null) // No columns
                {
                    foreach (TLColumn pCol in this.lastVisible)
                    {
                        this.tlView.DeleteColumn(pCol);
                    }

                    this.lastVisible.Clear(); //forget the user data columns
                }

                // This must run after the user columns are added or removed, so that newly added
                // columns are placed by the saved display order and columns with no saved position
                // are appended.
                this.RebuildColumnOrder(); // make sure the column display matches the order.
                this.RebuildColumnDropDown(); // and the drop down matches the column display order.

                // With no document, the column set is still rebuilt above so that the header and
                // dropdown stay valid for an empty list; only the rows are cleared.
                if (pDocumentContext == null)
                {
                    // No context? Clear out markup list into empty list
                    this.tlView.ClearAutoNodes(true);
                    return;
                }

                // The selection is captured before the nodes are rebuilt, so that it can be
                // reapplied to the new nodes once Rebuild has run.
                List<Annotation> oSelectedAnnotations = pDocumentContext.ActiveAnnotations;

                this.tlView.FilteringEnabled = oMarkupFilterInfo.FilteringEnabled;
                this.m_oFilter.Checked = oMarkupFilterInfo.FilteringEnabled;
                this.m_oFilter.Enabled = !oMarkupFilterInfo.FilterAll;
                Redline.Core.FeatureManager["Markup.Hide"].Checked = oMarkupFilterInfo.FilterAll;

                foreach (TLColumn oColumn in this.tlView.TLColumns)
                {
                    if (oMarkupFilterInfo.FilteringEnabled)
                    {
                        oColumn.Filtered = oMarkupFilterInfo.IsColumnFiltered(oColumn);
                    }
                    else
                    {
                        oColumn.Filtered = false;
                    }
                }

                Document pDoc = pDocumentContext.Document;

                // Only allow the annotation markup list to use the document content.
                if (Redline.Core.AnnotationManager.LoadAnnotationsStart(pDoc) == AnnotationManager.LoadStatus.Complete)
                {
                    this.StopRefreshTimer();

                    foreach (Page pPage in pDoc.DocCatalog.Pages)
                    {
                        pPage.Annotations.Load(false);

                        foreach (Annotation iAnnot in pPage.Annotations.AnnotationsWithRemote)
                        {
                            pAnnMarkup = iAnnot as AnnotationMarkup;

                            if (this.Matches(iAnnot, false, false)) // out of filtering
                            {
                                // A grouped parent becomes one expandable row only when it is
                                // flagged to be treated as a group. Any other annotation,
                                // including a grouped parent that is not, gets a plain row through
                                // CreateNode.
                                if (iAnnot.IsGroupedParent && pAnnMarkup.TreatAsGroup)
                                {
                                    pGroupNode = new TLNode()
                                    {
                                        GroupTag = pAnnMarkup,
                                        Tag = pAnnMarkup,
                                        NestingNode = pAnnMarkup.GroupNesting,
                                        Image = AnnotationImages.GetImage(pAnnMarkup),
                                        ImageSelected = AnnotationImages.GetImage(pAnnMarkup, true, false)
                                    };

                                    // Example: a group whose nesting subject is null or "" shows
                                    // the resource text for a group subject instead of a blank
                                    // cell.
                                    if (pAnnMarkup.GroupNesting != null && pAnnMarkup.GroupNesting.Subject != null && pAnnMarkup.GroupNesting.Subject != "")
                                    {
                                        pGroupNode.GroupSubject = pAnnMarkup.GroupNesting.Subject;
                                    }
                                    else
                                    {
                                        pGroupNode.GroupSubject = Properties.Resources.MsgSubjectGroup;
                                    }

                                    // Fill in the cells
                                    if (this.CheckCreateGroupSubItems(pAnnMarkup))
                                    {
                                        this.AddGroupSubItems(pGroupNode, pAnnMarkup.GroupNesting, pAnnMarkup, true);
                                    }
                                    else
                                    {
                                        this.AddSubItems(pGroupNode, pAnnMarkup);
                                    }

                                    // Filter
                                    bHidden = this.Filter(pDocumentContext, pGroupNode);
                                    pGroupNode.Hidden = bHidden;

                                    // Filter all grouped children too.
                                    this.SetAnnotationFiltered(pAnnMarkup, bHidden);

                                    // Add to list
                                    this.tlView.AddAutoNode(pGroupNode);

                                    iHashCode = (pGroupNode.NestingNode as GroupNestingNode).GetHashCode();

                                    this.AddNestedChildNodes(pAnnMarkup.GroupNesting.ChildNodes, pGroupNode, oExpandedGroupHashes);

                                    // A group whose nesting node was expanded before the rebuild
                                    // is reopened. All other groups keep the collapsed state the
                                    // new node has by default.
                                    if (oExpandedGroupHashes.Contains(iHashCode))
                                    {
                                        pGroupNode.SetCollapse(false);
                                    }
                                }
                                else
                                {
                                    pNode = this.CreateNode(pAnnMarkup, true);
                                    if (pNode != null)
                                    {
                                        // Filter
                                        bHid = this.Filter3(pDocumentContext, pAnnMarkup);
                                        pNode.Hidden = bHid;
                                        this.SetAnnotationFiltered(pAnnMarkup, bHid);

                                        this.tlView.AddAutoNode(pNode);
                                    }
                                }

                                // Every annotation that passes the first check is recorded,
                                // including rows that were then hidden by a column filter and rows
                                // for which CreateNode returned null.
                                this.lMarkups.Add(pAnnMarkup);
                            }
                        }
                    }
                }
                else
                {
                    this.StartRefreshTimer();
                }

                this.tlView.Rebuild(false);

                if (oSelectedAnnotations == null || oSelectedAnnotations.Count == 0)
                {
                    this.tlView.UpdateSelectedNode(null, false);
                }
                else
                {
                    this.tlView.UpdateSelectedNodes(this.FindNodes(oSelectedAnnotations), false);
                }

                // Finish rebuild
                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// Handler for document load complete. Refreshes display if the sender document is the active document.
        /// </summary>
        /// <param name="pDocument">The document that loaded</param>
        private void OnDocumentLoaded(DradeZa.Document pDocument)
        {
            // Auto refresh markups
            if (this.m_oDocContext != null && this.m_oDocContext.Document == pDocument)
            {
                this.RebuildMarkupList(this.m_oDocContext);
                // RebuildMarkupList already ends with RefreshDisplay, except when it returns early
                // because a rebuild is in progress; this call still refreshes the controls in that
                // case.
                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// Sets the filtered state of pInnerAnnot and, when it has been grouped, of its grouped children.
        /// </summary>
        private void SetAnnotationFiltered(AnnotationMarkup pInnerAnnot, bool pHide)
        {
            // Both branches set the annotation's own filtered state; a grouped parent also passes
            // that state on to each of its grouped children.
            if (pInnerAnnot.IsGroupedParent)
            {
                // Filter itself
                pInnerAnnot.Filtered = pHide;

                // Filter all grouped children
                IReadOnlyList<AnnotationMarkup> oGroupedChildren = pInnerAnnot.GetGroupChildren();
                foreach (AnnotationMarkup oGroupChildAnnot in oGroupedChildren)
                {
                    oGroupChildAnnot.Filtered = pHide;
                }
            }
            else
            {
                // Filter itself
                pInnerAnnot.Filtered = pHide;
            }
        }

        /// <summary>
        /// Get markup filter info for document. If it doesn't exist create a new one set to default settings.
        /// </summary>
        private MarkupFilterInfo GetMarkupFilterInfo(DocumentContext pDocumentContext)
        {
            MarkupFilterInfo pMarkupFilterInfo = pDocumentContext.GetData("MarkupTabFilters") as MarkupFilterInfo;

            if (pMarkupFilterInfo == null)
            {
                // The new filter info is sized to the column count at creation time and is stored
                // on the context, so each document keeps its own filters between rebuilds.
                pMarkupFilterInfo = new MarkupFilterInfo(this.tlView.TLColumns.Count);

                pDocumentContext.SetData("MarkupTabFilters", pMarkupFilterInfo);
            }

            return pMarkupFilterInfo;
        }

        /// <summary>
        /// Filter function
        /// </summary>
        /// <param name="pDocumentContext">The document context</param>
        /// <param name="pAnnMarkup">The annotation to filter</param>
        /// <returns>True if the annotation is filtered out.</returns>
        public bool Filter3(DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup)
        {
            // Pass null in for "except for this column" to signify not to check that filter
            return this.Filter(pDocumentContext, pAnnMarkup, null);
        }
    }
}
