/*
 * Builds the column list for a set of documents, pairing each markup-list column definition with
 * the paths of the documents that use it, a list of data items for filtering, and one sample
 * value. ReadColumns starts from the default columns of a new MultiDocMarkupList, each tied to the
 * full list of documents. On a worker task it then opens each file in turn and adds one column for
 * each distinct user-defined column name in the file's catalog. A later file that repeats a name
 * is appended to that column's document list. Cancellation and progress are handled once per file.
 */
using Mirilix.Core.Application.MarkupList;
using DradeZa;
using DradeZa.Columns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.BatchSummary
{
    public class MultiDocColumn
    {
        public MarkupListColumnDefinition ColumnDescription
        {
            get { return _columnDescription; }
            set { _columnDescription = value; }
        }

        public List<string> UsedByDocuments
        {
            get { return _documents; }
            set { _documents = value; }
        }

        public List<AMarkupDataItem> FilterData
        {
            get { return _filterData; }
        }

        public AMarkupDataItem SampleData
        {
            get { return _sampleData; }
            set { _sampleData = value; }
        }

        /// <summary>
        /// The constructor stores the list reference it is given without copying it, so every
        /// default column built by ReadColumns shares the caller's documents list.
        /// </summary>
        private List<string> _documents = new List<string>();
        private MarkupListColumnDefinition _columnDescription;
        /// <summary>
        /// The property exposes this list itself; MultiDocMarkupList.MergeMarkup appends top-level
        /// annotation data items to it.
        /// </summary>
        private List<AMarkupDataItem> _filterData = new List<AMarkupDataItem>();

        private AMarkupDataItem _sampleData;

        public MultiDocColumn(MarkupListColumnDefinition columnDescription, List<string> documents)
        {
            _columnDescription = columnDescription;
            _documents = documents;
        }

        public static async Task<List<MultiDocColumn>> ReadColumns(List<string> documents, IProgress<Tuple<int, string>> progress, System.Threading.CancellationToken cancellationToken)
        {
            MultiDocMarkupList dataModel = new MultiDocMarkupList();
            dataModel.ShowDefaultColumns();
            var columns = dataModel.Columns.Select(i => new MultiDocColumn(i, documents)).ToList();

            int docIndex = 0;
            await Task.Run(() =>
            {
                Dictionary<string, MultiDocColumn> userDefinedColumnIndex = new Dictionary<string, MultiDocColumn>();
                foreach (var file in documents)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Integer percentage reported before each file is opened: with 4 files it
                    // reports 0, 25, 50 and 75, never 100.
                    progress.Report(new Tuple<int, string>((docIndex++ * 100) / documents.Count, file));
                    Documents docs = new Documents(null);
                    Documents.DocumentOpenResultEnu result;
                    Document doc = docs.Open(file, true, out result);
                    // A file that fails to open contributes no columns but still stays in the
                    // default columns' document lists.
                    if (result == Documents.DocumentOpenResultEnu.Success && doc != null)
                    {
                        var userDefinedColumts = doc.DocCatalog.BSIColumns;
                        if (userDefinedColumts != null)
                        {
                            foreach (var userDefinedColumn in userDefinedColumts)
                            {
                                // Columns are matched across files by name alone, so the first
                                // file's definition stands for every later file using that name.
                                if (userDefinedColumnIndex.ContainsKey(userDefinedColumn.Name))
                                {
                                    userDefinedColumnIndex[userDefinedColumn.Name].UsedByDocuments.Add(file);
                                }
                                else
                                {
                                    var newColumn = new MultiDocColumn(new MarkupListUserDefinedColumnDefinition() { ColumnItem = userDefinedColumn, Editable = true, Visible = true }, new List<string>() { file });
                                    columns.Add(newColumn);
                                    userDefinedColumnIndex.Add(userDefinedColumn.Name, newColumn);
                                }
                            }
                        }
                        docs.Close(doc, false);
                    }
                }
            }, cancellationToken);

            return columns;
        }
    }
}
