/*
 * Combines the markup of several documents into one markup list. ReadMarkupSynchronous creates the
 * combined model with the default columns plus a File Name column. It then builds a separate model
 * for each PageRangeDoc, newest modified first, and folds each one in with MergeMarkup. Merging
 * reconciles columns and rekeys every merged item's data to the combined model's columns. It drops
 * items whose ID is already present and records in each MultiDocColumn which files use it and
 * which top-level values it holds for filtering. Detach runs only once per model, guarded by
 * _detached.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Columns;
using DradeZa.Security;
using DradeZa.Spaces;
using Mirilix.Revu.Model.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.Application.BatchSummary
{
    public class MultiDocMarkupList : MarkupListDataModel
    {
        public List<MultiDocColumn> MultiDocumentColumns
        {
            get { return _multiDocColumns; }
            set { _multiDocColumns = value; }
        }

        // Initializable Constructor
        public MultiDocMarkupList()
        {
        }

        // Revu Constructor
        public MultiDocMarkupList(IAppUnitConverter pIAppUnitConverter) : base(pIAppUnitConverter)
        {
        }

        public void Detach(Document tempDoc)
        {
            // Later calls return at once, so repeated merges with detach set detach the combined
            // model only the first time.
            if(_detached == true)
                return;

            foreach (var listItem in _rawListItems)
            {
                listItem.Detach(this, tempDoc);
            }
            _customColumns.Clear();
            _document = null;
            _detached = true;
        }

        #region Private Members

        private List<MultiDocColumn> _multiDocColumns = new List<MultiDocColumn>();


        #endregion

        /// <summary>
        /// Merges the markup of otherModel into this datamodel
        /// </summary>
        /// <param name="tempDoc">The document the markup items are detached into</param>
        /// <param name="otherModel">The model with the markup items to be merged</param>
        public bool MergeMarkup(Document tempDoc, MultiDocMarkupList otherModel, string fileName, bool detach, bool measureOnly = false)
        {
            if (detach)
            {
                Detach(tempDoc);
                otherModel.Detach(tempDoc);
            }

            // We can't add columns until we know which ones are missing
            Dictionary<string, MultiDocColumn> multiDocColumnIndex = new Dictionary<string, MultiDocColumn>();
            // The index is rebuilt from _multiDocColumns on each call, so columns added by earlier
            // merges are found.
            _multiDocColumns.ForEach(i => multiDocColumnIndex.Add(i.ColumnDescription.Key, i));

            // Add any columns that don't exist
            Dictionary<string, MarkupListColumnDefinition> otherKeys = new Dictionary<string, MarkupListColumnDefinition>();
            foreach (var column in otherModel.Columns)
            {
                if (column is MarkupListUserDefinedColumnDefinition)
                {
                    // A user-defined column is matched by its Text and BSIColumnType, not its Key,
                    // because columns added from other files carry file-prefixed keys.
                    var addedColumn = this.Columns.FirstOrDefault(i =>
                    {
                        var dest = i as MarkupListUserDefinedColumnDefinition;
                        if (dest != null)
                        {
                            var src = column as MarkupListUserDefinedColumnDefinition;
                            if (src.Text == dest.Text && src.BSIColumnType == dest.BSIColumnType)
                                return true;
                        }
                        return false;
                    });

                    // If Column exists
                    if (addedColumn != null)
                    {
                        // When two source columns match, only the first mapping is kept.
                        if (!otherKeys.ContainsKey(column.Key))
                            otherKeys.Add(column.Key, addedColumn);
                        MultiDocColumn activeMultiDocColumn;
                        if (multiDocColumnIndex.TryGetValue(addedColumn.Key, out activeMultiDocColumn))
                            activeMultiDocColumn.UsedByDocuments.Add(fileName);
                    }
                    else
                    {
                        // Create a new key for the column that is unique to the file it came from
                        var originalKey = column.Key;
                        // For example, file "a.pdf" and key "Cost" give "a.pdf|Cost"; if that is
                        // taken it becomes "a.pdf|Cost|+", then "a.pdf|Cost|+|+".
                        var key = fileName + "|" + originalKey;
                        while (multiDocColumnIndex.ContainsKey(key))
                        {
                            key = key + "|+";
                        }

                        // The source column object itself is rekeyed and moved into this model, so
                        // otherKeys stores it under the original key that the items' data still
                        // uses.
                        column.Key = key;
                        if (!otherKeys.ContainsKey(originalKey))
                            otherKeys.Add(originalKey, column);
                        this.Columns.Add(column);
                        MultiDocColumn cloumnDescription = new MultiDocColumn(column, new List<string>() { fileName });
                        _multiDocColumns.Add(cloumnDescription);
                        multiDocColumnIndex.Add(cloumnDescription.ColumnDescription.Key, cloumnDescription);
                    }
                }
                else
                {
                    // Other columns are mapped to this model's column with the same key.
                    otherKeys.Add(column.Key, this.Columns[column.Key]);
                }
            }

            // Add the new items if they don't already exist
            // Also rebind any columns that may have been defined in a different document
            foreach (var listItem in otherModel.RawItems)
            {
                // Only items that have an annotation and are not measurements are skipped; items
                // without an annotation are kept.
                if (measureOnly && listItem.Annotation != null && !listItem.Annotation.IsMeasure)
                    continue;

                // Remove duplicates by detaching them from their parent item.
                if (_nodeIDMap.ContainsKey(listItem.ID))
                {
                    if (listItem.ParentItem != null)
                        listItem.ParentItem.Children.Remove(listItem);
                    continue;
                }

                // Add the new item
                this._rawListItems.Add(listItem);
                this._nodeIDMap.Add(listItem.ID, listItem);

                // Rebind view
                listItem.RefreshView = null;

                // Rebind dataModel
                listItem.FindParent = this.FindParent;
                listItem.FindChildren = this.FindChildren;
                listItem.ApplySort = this.ApplySort;
                listItem.GetSortProperty = this.GetSortProperty;
                listItem.GetColumns = this.GetColumns;

                // Show the file name of the source for multi-doc
                if (!detach)
                {
                    // ReadMarkupSynchronous passes detach as false, so its items get the source
                    // file name under the column added in LoadColumns.
                    listItem.Data["File Name"] = new MarkupTextDataItem(listItem.Annotation.GetDocumentFileName(), this.Columns["File Name"]);
                }

                // Child items are merged but add nothing to the filter values.
                bool isChildItem = listItem.ParentItem != null;
                // Bind columns
                var data = new Dictionary<string, AMarkupDataItem>();
                // The data dictionary is rebuilt under the combined keys. When two source keys map
                // to the same column, only the first data item is kept.
                foreach (var kvp in listItem.Data)
                {
                    var dataItem = kvp.Value;
                    dataItem.Column = otherKeys[kvp.Key];
                    if (!data.ContainsKey(dataItem.Column.Key))
                    {
                        data.Add(dataItem.Column.Key, dataItem);

                        MultiDocColumn colDesc = multiDocColumnIndex[dataItem.Column.Key];

                        // Only top-level items with an annotation are added, and each data item is
                        // added once.
                        if (listItem.Annotation != null && !isChildItem && !colDesc.FilterData.Contains(dataItem))
                        {
                            colDesc.FilterData.Add(dataItem);
                        }
                    }
                }

                listItem.Data = data;
            }

            if (this._spaces == null)
            {
                this._spaces = new List<Space>();
            }

            // Spaces from each merged document are appended, and none are removed as duplicates.
            if (otherModel.Spaces != null)
            {
                this._spaces.AddRange(otherModel.Spaces);
            }

            // Every path that completes returns true.
            return true;
        }


        public static MultiDocMarkupList ReadMarkupSynchronous(List<PageRangeDoc> documents, Document tempDoc, bool filter, ref bool pCancelled, System.Action<double> pProgress, IAppUnitConverter pIAppUnitConverter)
        {
            MultiDocMarkupList batchSummaryDataModel = new MultiDocMarkupList(pIAppUnitConverter);
            var documentPaths = documents.Select(i => i.Document.FileName).ToList();
            batchSummaryDataModel.ShowDefaultColumns();
            // Each default column is tied to every requested path, including documents whose
            // markup turns out empty.
            batchSummaryDataModel.MultiDocumentColumns = batchSummaryDataModel.Columns.Select(i => new MultiDocColumn(i, documentPaths)).ToList();

            int docIndex = 0;
            // Documents are merged newest modified first, and those without DocumentInfo sort last
            // by using DateTime.MinValue.
            foreach (var docThing in documents.OrderByDescending(i => i.Document.DocumentInfo != null ? i.Document.ModifyDate: DateTime.MinValue))
            {
                // The flag is checked before each document. A set flag yields null rather than a
                // partial model.
                if (pCancelled)
                    return null;
                // Fraction reported before each document: with 4 documents it reports 0.25, 0.5,
                // 0.75 and 1.0.
                pProgress((double)(++docIndex) / documents.Count);

                MultiDocMarkupList document = new MultiDocMarkupList(pIAppUnitConverter);
                document.RebuildMarkupList(docThing.Document, docThing.Pages, filter, true, true, false);
                batchSummaryDataModel.MergeMarkup(tempDoc, document, docThing.Document.FileName, false);
            }
            // Group headers left without children, for instance after duplicates were removed from
            // them, are dropped.
            batchSummaryDataModel.RawItems.RemoveAll(i => i.IsGroupHeader && i.Children.Count == 0);
            return batchSummaryDataModel;
        }

        protected override void LoadColumns()
        {
            base.LoadColumns();
            // The base columns load first. "File Name" is the key the merge writes source file
            // names under.
            AddStandardColumn(_columnDefinitions, "File Name", MarkupListColumnType.Text, CoreLoc.Translated.StrFileName, false);
            _columnDefinitions["File Name"].Visible = true;
        }
    }
}
