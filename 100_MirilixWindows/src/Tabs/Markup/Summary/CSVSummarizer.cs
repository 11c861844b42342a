/*
 * Exports a markup list to a CSV file, one row per markup and optionally one totals row per group,
 * with optional ID/Parent and unit columns. Begin builds the header row and creates the
 * CsvSerializer. ProcessTree is then called for each group and writes that group's totals row, its
 * markup rows, or both, according to IncludeTotalsStyle. Rows build up in the serializer's
 * Content, and End writes them all to the file as UTF-8 with a byte order mark. The header builder
 * and both row writers test the same ID and unit conditions, so that every row has as many cells
 * as the header row.
 */
namespace Mirilix.Windows.Tabs.Markup.Summary
{
    using Mirilix.Core.Application.MarkupList;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using DradeZa.Annotations;
    using DradeZa.Util;
    using DradeZa.Util.Report;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class CSVSummarizer : ASummarizer
    {
        /// <summary>
        /// Holds every serialized row in memory until End writes them out; Cancel sets it to null,
        /// after which End has nothing to write.
        /// </summary>
        private CsvSerializer m_oCsv;
        /// <summary>
        /// None writes only markup rows, Totals writes only group totals rows, and any other value,
        /// such as the Markups default, writes both.
        /// </summary>
        private IncludeTotals _mIncludeTotalsStyle;
        private bool m_bIncludeColumnHeaders;
        private bool m_bIncludeIDColumns;
        /// <summary>
        /// Matches a single carriage return or line feed, so a "\r\n" pair in a text value becomes
        /// two spaces and the value stays on one CSV line.
        /// </summary>
        private Regex m_oRegex;
        private readonly IShowMessage _messageManager;

        private string NoCarriageReturnsOrNewLines = @"[\r\n]";

        /// <summary>
        /// The defaults are column headers on, ID columns off and Markups totals style; callers can
        /// change them through the properties before Begin.
        /// </summary>
        public CSVSummarizer(IReportTracker pSummaryTracker, string pFileName,
            List<int> pPages, IShowMessage messageManager) : base(pSummaryTracker, pPages)
        {
            m_sFileName = pFileName;

            // set the default values
            m_bIncludeColumnHeaders = true;
            m_bIncludeIDColumns = false;
            _mIncludeTotalsStyle = IncludeTotals.Markups;
            m_oRegex = new Regex(NoCarriageReturnsOrNewLines);

            _messageManager = messageManager;
        }

        #region Properties

        /// <summary>
        /// Gets/Sets whether or not the summary will include column headers.
        /// </summary>
        public bool IncludeColumnHeaders
        {
            get { return m_bIncludeColumnHeaders; }
            set { m_bIncludeColumnHeaders = value; }
        }

        /// <summary>
        /// Gets/Sets whether or not the summary will include IDs.
        /// </summary>
        public bool IncludeIDColumns
        {
            get { return m_bIncludeIDColumns; }
            set { m_bIncludeIDColumns = value; }
        }

        /// <summary>
        /// The ID and Parent columns are never written in Totals style, whatever IncludeIDColumns
        /// says, because totals rows have no markup to take an ID from.
        /// </summary>
        public IncludeTotals IncludeTotalsStyle
        {
            get { return _mIncludeTotalsStyle; }
            set { _mIncludeTotalsStyle = value; }
        }
        // include unit columns
        public bool IncludeUnits
        {
            get { return m_bIncludeUnits; }
            set { m_bIncludeUnits = value; }
        }
        #endregion // Properties

        /// <summary>
        /// Always returns true. When headers are turned off, the serializer still gets an empty
        /// header list.
        /// </summary>
        public override bool Begin(MarkupListDataModel model)
        {
            base.Begin(model);
            GenerateUniqueName();

            List<string> lColumnHeaders = new List<string>();
            // add column headers
            if (m_bIncludeColumnHeaders)
            {
                // This is the same condition under which ProcessNode and WriteTotals add their two
                // leading ID cells, so the header row keeps the same width as the data rows.
                if (m_bIncludeIDColumns && _mIncludeTotalsStyle != IncludeTotals.Totals)
                {
                    lColumnHeaders.Add("ID");
                    lColumnHeaders.Add("Parent");
                }
                lColumnHeaders.AddRange(GetColumnHeaders(model, m_bIncludeUnits));
                UpdateColumnHeaders(model, lColumnHeaders);

            }
            // The culture's list separator is the delimiter, so it is a comma under en-US and a
            // semicolon under many European cultures.
            m_oCsv = new CsvSerializer(Application.CurrentCulture.TextInfo.ListSeparator, lColumnHeaders);
            return true;
        }

        /// <summary>
        /// Blanks the headers of columns that are not in model.Columns, matching totals rows to the
        /// column layout of the first item. It is only used in Totals style, where no ID columns
        /// shift the positions, and it expects model.Items to hold at least one item.
        /// </summary>
        private void UpdateColumnHeaders(MarkupListDataModel model, List<string> pColumnHeaders)
        {
            if (_mIncludeTotalsStyle != IncludeTotals.Totals)
                return;

            List<AMarkupDataItem> lDataItems = GetSubItems(model, model.Items[0]);
            int lHeaderIndex = 0;
            for (int i = 0; i < lDataItems.Count; i++)
            {
                // For example, if the sub items are Subject, Length (a measure) and Comments and
                // units are on, the header positions are 0, 1, 2 (Length's unit) and 3; if
                // Length's column is missing, only position 1 is blanked.
                if (model.Columns.IndexOf(lDataItems[i].Column) == -1)
                {
                    pColumnHeaders[lHeaderIndex] = string.Empty;
                }
                lHeaderIndex++;
                // Measure and Depth columns take an extra unit slot in the header row, so the
                // index skips it to stay aligned.
                if (m_bIncludeUnits && (lDataItems[i].Column.ColumnType == MarkupListColumnType.Measure || lDataItems[i].Column.Key == "Depth"))
                {
                    lHeaderIndex++;
                }
            }
        }

        /// <summary>
        /// The first column's cell shows the group header instead of the first sub item, which is
        /// why the loop below starts at index 1.
        /// </summary>
        private void WriteTotals(MarkupListDataModel model, MarkupListItem pNode)
        {
            AMarkupDataItem lHeaderItem = pNode.Data[model.Columns[0].Key];
            string lGroupHeaderStr = GetGroupHeaderStr(lHeaderItem, pNode);
            List<string> lValues = new List<string>();

            // Two blank cells take the place of the ID and Parent columns, so the totals row lines
            // up with the markup rows.
            if (m_bIncludeIDColumns && _mIncludeTotalsStyle != IncludeTotals.Totals)
            {
                lValues.Add(string.Empty);
                lValues.Add(string.Empty);
            }

            lValues.Add(lGroupHeaderStr);

            List<AMarkupDataItem> lDataItems = GetSubItems(model, pNode);
            for (int i = 1; i < lDataItems.Count; i++)
            {
                AMarkupDataItem lDataItem = lDataItems[i];
                string lDataItemCopyString = lDataItem.GetCopyString(FormatNumbers);
                if (!string.IsNullOrEmpty(lDataItemCopyString))
                {
                    lValues.Add(lDataItemCopyString);
                }
                else
                {
                    lValues.Add(string.Empty);
                }
                // The unit cell is added whenever the column is a measure or Depth, even if it
                // stays blank, so the column count never changes.
                if (m_bIncludeUnits) // add unit column
                {
                    if (lDataItem.Column.ColumnType == MarkupListColumnType.Measure || lDataItem.Column.Key == "Depth")
                    {
                        MarkupMeasureDataItem lMeasureDataItem = lDataItem as MarkupMeasureDataItem;
                        if (lMeasureDataItem != null)
                        {
                            lValues.Add(lMeasureDataItem.UnitStr);
                        }
                        else
                        {
                            lValues.Add(string.Empty);
                        }
                    }
                }
            }

            m_oCsv.SerializeToCsv(lValues);
        }

        /// <summary>
        /// Handles one group: pNode is the group node and pNodes are the items whose markup rows
        /// are written under its totals row.
        /// </summary>
        public override void ProcessTree(MarkupListDataModel model, MarkupListItem pNode, List<MarkupListItem> pNodes)
        {
            if (_mIncludeTotalsStyle != IncludeTotals.None)
            {
                WriteTotals(model, pNode);
            }

            // In Totals style, no markup rows are written, so UpdateProgress is never called from
            // ProcessNode.
            if (_mIncludeTotalsStyle != IncludeTotals.Totals)
            {
                foreach (MarkupListItem lChildNode in pNodes)
                {
                    ProcessNode(model, lChildNode);
                }
            }
        }

        /// <summary>
        /// Writes one markup row, then recurses into that markup's reply children, so replies
        /// appear right after the markup they answer.
        /// </summary>
        private void ProcessNode(MarkupListDataModel model, MarkupListItem pNode)
        {
            AnnotationMarkup lMarkup = pNode.Annotation;
            // A node without an annotation is skipped, and so are its children.
            if (lMarkup != null)
            {
                List<string> lValues = new List<string>();

                // add the ID, is reply?
                if (m_bIncludeIDColumns && _mIncludeTotalsStyle != IncludeTotals.Totals)
                {
                    string lLastNameID = lMarkup.NameID;
                    // A markup that is not a reply gets an empty Parent cell.
                    string lInReplyToNameID = lMarkup.InReplyTo != null ? lMarkup.InReplyTo.NameID : "";
                    lValues.Add(lLastNameID);
                    lValues.Add(lInReplyToNameID);
                }

                string lValue = null;
                // add columns
                foreach (AMarkupDataItem lDataItem in GetSubItems(model, pNode))
                {
                    if (lDataItem.Data != null)
                    {
                        if (lDataItem is MarkupTextDataItem)
                        {
                            // Newlines are removed only from text items, since other value types
                            // are written as their summary strings unchanged.
                            lValue = m_oRegex.Replace(lDataItem.GetSummaryString(FormatNumbers), " ");
                        }
                        else if (lDataItem is MarkupStatusHistoryDataItem && !IncludeFullStatusHistory)
                        {
                            // Unless the full history is wanted, only the latest state is written,
                            // with or without its author and time.
                            if (IncludeStatusAuthorAndTime)
                            {
                                lValue = (lDataItem as MarkupStatusHistoryDataItem).StateLatestWithAuthorAndTime;
                            }
                            else
                            {
                                lValue = (lDataItem as MarkupStatusHistoryDataItem).StateLatest;
                            }
                        }
                        else
                        {
                            lValue = lDataItem.GetSummaryString(FormatNumbers);
                        }

                        lValues.Add(lValue);

                        if (m_bIncludeUnits && // add unit column
                            (lDataItem.Column.ColumnType == MarkupListColumnType.Measure ||
                            lDataItem.Column.Key == "Depth"))
                        {
                            MarkupMeasureDataItem lMeasureDataItem = lDataItem as MarkupMeasureDataItem;
                            if (lMeasureDataItem != null)
                            {
                                lValues.Add(lMeasureDataItem.UnitStr);
                            }
                            else
                            {
                                lValues.Add("");
                            }
                        }
                    }
                    else
                    {
                        // A sub item with no data still gets an empty cell, plus an empty unit
                        // cell where one applies, so later values are not shifted into the wrong
                        // columns.
                        lValues.Add("");
                        if (m_bIncludeUnits &&
                            (lDataItem.Column.ColumnType == MarkupListColumnType.Measure ||
                            lDataItem.Column.Key == "Depth"))
                        {
                            lValues.Add("");
                        }
                    }
                }

                m_oCsv.SerializeToCsv(lValues);
                // Progress is counted once per markup row written.
                m_oSummaryTracker.UpdateProgress();

                // For a grouped parent, the node to walk for replies is looked up again with
                // FindNode; if none is found, no replies are written.
                if (lMarkup.IsGroupedParent)
                {
                    pNode = FindNode(model, lMarkup);
                }

                if (pNode != null)
                {
                    foreach (MarkupListItem lChildNode in pNode.Children)
                    {
                        // Only reply children outside any group nesting are written here, so other
                        // children are not written twice.
                        if (lChildNode.GroupNesting == null && lChildNode.IsReply)
                        {
                            ProcessNode(model, lChildNode);
                        }
                    }
                }
            }
        }

        public override void RequestCancel() { }

        /// <summary>
        /// Drops the serializer and every row buffered in it; nothing is written to the file.
        /// </summary>
        public override void Cancel()
        {
            m_oCsv = null;
        }

        /// <summary>
        /// FileMode.Create creates the file or overwrites one that already exists, and
        /// FileShare.Read lets other processes read it while it is being written.
        /// </summary>
        public override bool End()
        {
            try
            {
                using (FileStream lOutput = new FileStream(m_sFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                {
                    // The UTF-8 preamble is written ahead of the content so that readers can tell
                    // the file is UTF-8.
                    byte[] lBom = Encoding.UTF8.GetPreamble();
                    byte[] lBytes = Encoding.UTF8.GetBytes(m_oCsv.Content.ToString());
                    lOutput.Write(lBom, 0, lBom.Length);
                    lOutput.Write(lBytes, 0, lBytes.Length);
                    lOutput.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                // Every exception is logged and then shown as the localized file-in-use message,
                // whatever its real cause, and End returns false.
                PDFUtil.Report.Err(e);
                _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrFileInUse,
                    Path.GetFileName(m_sFileName)));
                return false;
            }
        }

        /// <summary>
        /// Builds the group's label for the first cell of its totals row from the group's header
        /// data item.
        /// </summary>
        private string GetGroupHeaderStr(AMarkupDataItem pHeaderItem, MarkupListItem pNode)
        {
            string lHeaderStr = pHeaderItem.GetSummaryString(true, true);
            MarkupTextDataItem lHeaderTextItem = pHeaderItem as MarkupTextDataItem;
            if (_mIncludeTotalsStyle != IncludeTotals.None && lHeaderTextItem != null && !lHeaderTextItem.Multiline)
            {
                // For example, a single-line header "Cloud" on a group with 3 children becomes
                // "Cloud (3)"; multiline text headers and headers that are not text get no count.
                lHeaderStr += " (" + pNode.Children.Count.ToString() + ")";
            }
            return lHeaderStr;
        }
    }
}
