using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Application.BatchSummary;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Framework.Tabs;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.View.Input;
using IAnalytics = Mirilix.Core.Utilities.Interfaces.IAnalytics;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// Reads the markups of the summary's documents into one multi-document markup list, keeps
    /// the summary configuration and writes the summary report from the list.
    /// </summary>
    public class BatchSummaryManager
    {
        #region Fields

        private readonly IAnalytics _analytics;
        private readonly AnalyticsCategory _analyticsCategory;
        private readonly IAppUnitConverter _unitsManager;
        private readonly DockTabMarkup _markupsTab;
        private readonly IShowMessage _messageManager;
        private Documents _tempDocuments;
        private Document _tempDocument;
        private bool _readCancelled;

        #endregion

        #region Properties

        public BatchSummaryConfiguration Configuration { get; set; }

        public MultiDocMarkupList Model { get; private set; }

        public Document ActiveDocument { get; }

        public List<IPageRangeDocItem> Documents { get; set; }

        public List<MarkupListColumnDefinition> EmptyColumns { get; set; }

        /// <summary>
        /// The markups of the active document that the markups list's search hides.
        /// </summary>
        public List<AnnotationMarkup> DockTabSearchFilteredMarkups { get; }

        public Action AfterReadMarkups;

        /// <summary>
        /// The documents the summary opens itself; the temp document they merge into is created
        /// with them.
        /// </summary>
        public Documents TempDocuments
        {
            get
            {
                if (_tempDocuments == null)
                {
                    _tempDocuments = new Documents();
                    _tempDocument = _tempDocuments.CreateTempDocument("temp.pdf");
                }
                return _tempDocuments;
            }
        }

        #endregion

        #region Initialization

        public BatchSummaryManager(IAnalytics pAnalytics, AnalyticsCategory pAnalyticsCategory, IAppUnitConverter pUnitsManager, Document pActiveDocument,
                                   DockTabMarkup pMarkupsTab, IShowMessage pMessageManager, InputManager pInputManager, IWinDMSManager pDMSManager)
        {
            _analytics = pAnalytics;
            _analyticsCategory = pAnalyticsCategory;
            _unitsManager = pUnitsManager;
            _markupsTab = pMarkupsTab;
            _messageManager = pMessageManager;
            ActiveDocument = pActiveDocument;
            Documents = new List<IPageRangeDocItem>();
            DockTabSearchFilteredMarkups = new List<AnnotationMarkup>();

            Configuration = new BatchSummaryConfiguration();
            Configuration.LoadKegSettings();

            Model = new MultiDocMarkupList(_unitsManager);
            Model.ShowDefaultColumns();
            Model.MultiDocumentColumns = Model.Columns.Select(c => new MultiDocColumn(c, new List<string>())).ToList();
        }

        #endregion

        #region Reading markups

        /// <summary>
        /// Reads the markups of the documents behind a progress dialog, then raises AfterReadMarkups.
        /// Returns false when the user cancelled the read.
        /// </summary>
        public bool ReadMarkup()
        {
            var dlgVM = new DialogProgressViewModel(CoreLoc.Translated.StrBatchSummary, false);
            dlgVM.OnProgressProcess += DoReadMarkup;
            dlgVM.OnProgressCancel += p => _readCancelled = true;
            dlgVM.RunProgressTask();
            if (_readCancelled || dlgVM.UserCanceled)
                return false;

            AfterReadMarkups?.Invoke();
            return true;
        }

        public void DoReadMarkup(DialogProgressViewModel pDialogProgress)
        {
            _readCancelled = false;
            var documents = Documents.Where(d => d.Document != null).Select(d => new PageRangeDoc(d.Document, d.Pages)).ToList();
            int count = TempDocuments.Count;
            var model = MultiDocMarkupList.ReadMarkupSynchronous(documents, _tempDocument, false, ref _readCancelled,
                                                                 p => pDialogProgress.Progress = p * (pDialogProgress.Maximum - pDialogProgress.Minimum) + pDialogProgress.Minimum,
                                                                 _unitsManager);
            if (model == null)
                return;

            FillSampleData(model);
            model.FilterInfo = Model.FilterInfo ?? model.FilterInfo;
            Model = model;
        }

        /// <summary>
        /// Each column takes the first non-empty value of the read markups as its sample.
        /// </summary>
        private static void FillSampleData(MultiDocMarkupList pModel)
        {
            foreach (var multiDocColumn in pModel.MultiDocumentColumns)
            {
                string key = multiDocColumn.ColumnDescription.Key;
                foreach (var item in pModel.RawItems)
                {
                    if (item.IsGroupHeader || !item.Data.ContainsKey(key) || item.Data[key] == null)
                        continue;

                    if (!string.IsNullOrEmpty(item.Data[key].ToString()))
                    {
                        multiDocColumn.SampleData = item.Data[key];
                        break;
                    }
                }
            }
        }

        #endregion

        #region Markups list settings

        /// <summary>
        /// Starts the summary's filter from the markups list's filter, and keeps the markups the
        /// list's search hides.
        /// </summary>
        public void SetMarkupsListFilterFromMarkupsList()
        {
            if (_markupsTab == null || Model == null)
                return;

            var filterInfo = _markupsTab.ConvertTreeFilterToDataFilter(Model);
            if (filterInfo != null)
                Model.FilterInfo = filterInfo;

            DockTabSearchFilteredMarkups.Clear();
            foreach (var item in Model.RawItems)
            {
                if (item.Annotation != null && _markupsTab.AnnotationIsSearchFiltered(_markupsTab.DocumentContext, item.Annotation))
                    DockTabSearchFilteredMarkups.Add(item.Annotation);
            }
        }

        /// <summary>
        /// Hides the columns the markups list hides.
        /// </summary>
        public void ExcludeHiddenColumns()
        {
            if (_markupsTab == null || Model == null)
                return;

            foreach (var column in Model.Columns)
            {
                column.Visible = column.Visible && _markupsTab.GetColumnVisibleCache(column.SerializationKey);
            }
        }

        /// <summary>
        /// Takes the widths of the markups list's columns for the columns both have.
        /// </summary>
        public void SetColumnWidths()
        {
            if (_markupsTab?.TLView == null || Model == null)
                return;

            foreach (var column in Model.Columns)
            {
                var tlColumn = _markupsTab.TLView.TLColumns.FirstOrDefault(c => c.SerializationKey == column.SerializationKey);
                if (tlColumn != null && tlColumn.Width > 0)
                    column.Width = tlColumn.Width;
            }
        }

        /// <summary>
        /// Sorts the markups by the configuration's sort levels.
        /// </summary>
        public void ApplySort()
        {
            if (Model == null || Configuration.Sorts == null || Configuration.Sorts.Count == 0)
                return;

            Model.SortProperties = Configuration.Sorts.Where(s => Model.Columns[s.Item1] != null).ToList();
            Model.ApplySort();
        }

        #endregion

        #region Output

        /// <summary>
        /// The report's file: the title, dated when the configuration says so, in the output folder.
        /// </summary>
        public string OutputFileName
        {
            get
            {
                string title = string.IsNullOrWhiteSpace(Configuration.Title) ? CoreLoc.Translated.StrBatchSummary : Configuration.Title;
                if (Configuration.AppendDateToTitle)
                    title += " " + DateTime.Now.ToString("yyyy-MM-dd");

                foreach (char c in Path.GetInvalidFileNameChars())
                    title = title.Replace(c, '_');

                return Path.Combine(Configuration.Location ?? string.Empty, title + GetExtension(Configuration.ExportFormat));
            }
        }

        private static string GetExtension(MarkupListDataModel.SummaryTypeEnum pFormat)
        {
            switch (pFormat)
            {
                case MarkupListDataModel.SummaryTypeEnum.CSV: return ".csv";
                case MarkupListDataModel.SummaryTypeEnum.XML:
                case MarkupListDataModel.SummaryTypeEnum.XMLTOBBCLOUD: return ".xml";
                case MarkupListDataModel.SummaryTypeEnum.XLSX: return ".xlsx";
                default: return ".pdf";
            }
        }

        /// <summary>
        /// True, after telling the user, when the report file exists and another program holds it.
        /// </summary>
        public bool OutputFileInUse()
        {
            if (Configuration.ExportFormat == MarkupListDataModel.SummaryTypeEnum.Print)
                return false;

            string fileName = OutputFileName;
            if (!File.Exists(fileName))
                return false;

            try
            {
                using (new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                _messageManager?.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStrFileXIsCurrentlyLockedByAnotherProcess, fileName));
                return true;
            }
        }

        /// <summary>
        /// The rows of the report: the markups the filter keeps, replies only when the
        /// configuration includes them.
        /// </summary>
        private List<MarkupListItem> GetReportItems()
        {
            return Model.RawItems.Where(i => !i.IsGroupHeader && !i.Filtered &&
                                             (Configuration.IncludeReplies || i.Annotation == null || !AnnotationMarkup.IsReplyMarkup(i.Annotation)))
                                 .ToList();
        }

        private List<MarkupListColumnDefinition> GetReportColumns()
        {
            var columns = new List<MarkupListColumnDefinition>();
            foreach (var config in Configuration.Columns.Where(c => !c.FilterOnly))
            {
                var column = Model.Columns[config.Key];
                if (column != null)
                    columns.Add(column);
            }
            return columns;
        }

        private static string GetCellText(MarkupListItem pItem, MarkupListColumnDefinition pColumn)
        {
            AMarkupDataItem data;
            if (!pItem.Data.TryGetValue(pColumn.Key, out data) || data == null)
                return string.Empty;

            return data.GetDisplayString() ?? string.Empty;
        }

        /// <summary>
        /// Writes the report in the configured format. Returns false, after telling the user, when
        /// nothing was written, so the dialog is shown again.
        /// </summary>
        public bool ExecuteBatchSummary()
        {
            if (Model == null)
                return false;

            if (OutputFileInUse())
                return false;

            _analytics?.EventTrack(_analyticsCategory, "BatchSummary", Configuration.ExportFormat.ToString());

            string fileName = OutputFileName;
            try
            {
                switch (Configuration.ExportFormat)
                {
                    case MarkupListDataModel.SummaryTypeEnum.CSV:
                        WriteCSV(fileName);
                        break;
                    case MarkupListDataModel.SummaryTypeEnum.XML:
                        WriteXML(fileName);
                        break;
                    default:
                        _messageManager?.DoErrorMessage(CoreLoc.Translated.ErrStrUnexpectedError);
                        return false;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                _messageManager?.DoErrorMessage(e.Message);
                return false;
            }

            Configuration.SaveKegSettings();
            return true;
        }

        private void WriteCSV(string pFileName)
        {
            var columns = GetReportColumns();
            var builder = new StringBuilder();
            if (Configuration.IncludeHeaders)
                builder.AppendLine(string.Join(",", columns.Select(c => EscapeCSV(c.Text))));

            foreach (var item in GetReportItems())
                builder.AppendLine(string.Join(",", columns.Select(c => EscapeCSV(GetCellText(item, c)))));

            File.WriteAllText(pFileName, builder.ToString(), Encoding.UTF8);
        }

        private static string EscapeCSV(string pText)
        {
            if (pText.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return pText;

            return "\"" + pText.Replace("\"", "\"\"") + "\"";
        }

        private void WriteXML(string pFileName)
        {
            var columns = GetReportColumns();
            var settings = new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 };
            using (var writer = XmlWriter.Create(pFileName, settings))
            {
                writer.WriteStartElement("MarkupSummary");
                writer.WriteAttributeString("Title", Configuration.Title ?? string.Empty);
                foreach (var item in GetReportItems())
                {
                    writer.WriteStartElement("Markup");
                    foreach (var column in columns)
                    {
                        writer.WriteStartElement("Column");
                        writer.WriteAttributeString("Name", column.Text ?? column.Key);
                        writer.WriteString(GetCellText(item, column));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        #endregion

        #region Clean up

        /// <summary>
        /// Closes the documents the summary opened itself.
        /// </summary>
        public void CleanUp()
        {
            if (_tempDocuments != null)
            {
                _tempDocuments.CloseAll();
                _tempDocuments = null;
                _tempDocument = null;
            }
            Documents.Clear();
        }

        #endregion
    }
}
