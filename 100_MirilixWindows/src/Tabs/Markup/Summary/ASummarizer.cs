using System.Collections.Generic;
using System.Threading;

using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.Util.Report;
using Mirilix.Core.Graphics;
using System.IO;

namespace Mirilix.Windows.Tabs.Markup.Summary
{
    /// <summary>
    /// Base for writing a markup summary. It keeps the page list, output options, progress
    /// tracking, and the output file name that subclasses write to.
    /// </summary>
    public abstract class ASummarizer
    {
        protected MarkupListDataModel _model;
        protected IReportTracker m_oSummaryTracker;
        private List<int> m_oPages;

        private bool m_bExcludeFilteredMarkups;
        private bool m_bExcludeHiddenColumns;
        private bool m_bFormatNumbers;
        private bool m_bIncludeFullStatusHistory;
        private bool m_bIncludeStatusAuthorAndTime;

        protected string m_sFileName;
        protected bool m_bUniqueFileName;
        protected bool m_bIncludeUnits;

        /// <summary>
        /// Process the specified node.  The nodes are grouped and have been previously filtered so that
        /// we don't need to worry about this.  The specified node corresponds to either an annotation or
        /// or virtual group.  The callee should write out all of the nodes subitems, and call this function again
        /// for any immediate child nodes.
        /// </summary>
        /// <param name="model">The model with the spreadsheet data.</param>
        /// <param name="node">The node to process.</param>
        /// <param name="nodes">The nodes in the tree.</param>
        public abstract void ProcessTree(MarkupListDataModel model, MarkupListItem node, List<MarkupListItem> nodes);

        /// <summary>
        /// Request the cancellation of the current operation.
        /// </summary>
        public abstract void RequestCancel();

        /// <summary>
        /// Called when summarizer operations are cancelled.
        /// </summary>
        public abstract void Cancel();

        /// <summary>
        /// Called when the processing of the tree is complete.
        /// </summary>
        /// <returns>Whether or not the generation was successful.</returns>
        public abstract bool End();

        /// <summary>
        /// Defaults: all columns and markups are included, numbers are formatted, a unique file
        /// name is used, and units are left off.
        /// </summary>
        public ASummarizer(IReportTracker pSummaryTracker, List<int> pPages)
        {
            m_oSummaryTracker = pSummaryTracker;
            m_oPages = pPages;
            
            m_bExcludeFilteredMarkups = false;
            m_bExcludeHiddenColumns = false;
            m_bFormatNumbers = true;
            m_bIncludeFullStatusHistory = false;
            m_bUniqueFileName = true;
            m_bIncludeUnits = false;

            this.Retry = false;
        }

        /// <summary>
        /// Gets the list of pages that we are going to output.
        /// </summary>
        public List<int> Pages
        {
            get { return m_oPages; }
        }

        /// <summary>
        /// Gets the name of the currently active output file.
        /// </summary>
        public string FileName
        {
            get { return m_sFileName; }
        }

        /// <summary>
        /// Gets or sets whether we should do a unique filed named or not.
        /// </summary>
        public bool UniqueFileName
        {
            get { return this.m_bUniqueFileName; }
            set { this.m_bUniqueFileName = value; }
        }

        /// <summary>
        /// Gets or sets whether excluding filtered markups is enabled or not.
        /// </summary>
        public bool ExcludeFilteredMarkups
        {
            get { return m_bExcludeFilteredMarkups; }
            set { m_bExcludeFilteredMarkups = value; }
        }

        /// <summary>
        /// Gets and sets whether hidden columns should be excluded.
        /// </summary>
        public bool ExcludeHiddenColumns
        {
            get { return m_bExcludeHiddenColumns; }
            set { m_bExcludeHiddenColumns = value; }
        }

        /// <summary>
        /// Gets or sets whether or not we're formatting numbers.
        /// </summary>
        public bool FormatNumbers
        {
            get { return m_bFormatNumbers; }
            set { m_bFormatNumbers = value; }
        }

        public bool IncludeFullStatusHistory
        {
            get { return m_bIncludeFullStatusHistory; }
            set { m_bIncludeFullStatusHistory = value; }
        }

        public bool IncludeStatusAuthorAndTime
        {
            get { return m_bIncludeStatusAuthorAndTime; }
            set { m_bIncludeStatusAuthorAndTime = value; }
        }

        public bool Retry { get; set; }

        public virtual bool UseInternationalVersion { get { return false; } }

        /// <summary>
        /// Called to signal the beginning of the processing of the model.
        /// </summary>
        /// <remarks>
        /// This method might want to consider going through all of the nodes in the model to group visible columns, 
        /// for instance
        /// 
        /// Pages.Count will be the number of pages in the document if we do not filter pages
        /// </remarks>
        /// <param name="model">The spreadsheet model.</param>
        /// <param name="template">The custom template</param>
        /// <returns>Whether the operation was successful.</returns>
        public virtual bool Begin(MarkupListDataModel model, DradeZa.Document template, BBRectangleF contentBounds)
        {
            return Begin(model);
        }

        /// <summary>
        /// Called to signal the beginning of the processing of the model.
        /// </summary>
        /// <remarks>
        /// This method might want to consider going through all of the nodes in the model to group visible columns, 
        /// for instance
        /// </remarks>
        /// <param name="model">The spreadsheet model.</param>
        /// <returns>Whether the operation was successful.</returns>
        public virtual bool Begin(MarkupListDataModel model)
        {
            _model = model;
            // Progress advances by one item's share per step. With 4 items each step adds 0.25. An
            // empty model divides by zero and gives an infinite float increment.
            float fIncrement = 1.0f / (float)model.Items.Count;
            m_oSummaryTracker.ResetProgress(fIncrement);
            return true;
        }

        /// <summary>
        /// Do any post processing.
        /// </summary>
        /// <returns>Whether the operation was successful.</returns>
        public virtual bool PostProcess()
        {
            return true;
        }

        public virtual void ProcessTreeInternationalized(MarkupListDataModel model, MarkupListItem node, List<MarkupListItem> modes)
        {
        }

        /// <summary>
        /// Attempts to process spaces for summary outputs.
        /// This function has no effect in non-Internationalized versions of ASummarizer.
        /// </summary>
        /// <param name="ct">Allows for aborting while awaiting async operations.</param>
        public virtual void ProcessSpaces(MarkupListDataModel model, CancellationToken ct)
        {
        }
        /// <summary>
        /// Columns are listed in model order, and hidden ones are skipped only when
        /// ExcludeHiddenColumns is set. With unit columns turned on, each Measure column and the
        /// column keyed "Depth" gets an extra "&lt;text&gt; &lt;unit&gt;" header right after it.
        /// Callers must add the matching values in the same places.
        /// </summary>
        protected List<string> GetColumnHeaders(MarkupListDataModel model, bool addMeasureUnitColumns = false)
        {
            
            List<string> columnHeaders = new List<string>();
            foreach(MarkupListColumnDefinition columnDef in model.Columns)
            {
                if (m_bExcludeHiddenColumns == false || columnDef.Visible == true)
                {
                    columnHeaders.Add(columnDef.Text);
                    if (addMeasureUnitColumns)
                    {
                        if (columnDef.ColumnType == MarkupListColumnType.Measure || columnDef.Key == "Depth")
                        {
                            columnHeaders.Add($"{columnDef.Text} {CoreLoc.Translated.StrUnit}");
                        }
                    }
                }
            }

            return columnHeaders;
        }

        /// <summary>
        /// Uses the same visibility filter as GetColumnHeaders, so keys and headers line up by
        /// index unless unit columns are added.
        /// </summary>
        protected List<string> GetColumnKeys(MarkupListDataModel model)
        {
            List<string> columnKeys = new List<string>();
            foreach (MarkupListColumnDefinition columnDef in model.Columns)
            {
                if (m_bExcludeHiddenColumns == false || columnDef.Visible == true)
                {
                    columnKeys.Add(columnDef.Key);
                }
            }
            return columnKeys;
        }

        /// <summary>
        /// Returns one item per kept column, in the same order as GetColumnKeys. A column with no
        /// data for this node gets an empty text item, so rows stay aligned.
        /// </summary>
        protected List<AMarkupDataItem> GetSubItems(MarkupListDataModel model, MarkupListItem node)
        {
            List<AMarkupDataItem> items = new List<AMarkupDataItem>();
            MarkupColumnCollection columns = model.Columns;
            for (int i = 0; i < columns.Count; ++i)
            {
                MarkupListColumnDefinition columnDef = columns[i];
                if (m_bExcludeHiddenColumns == false || columnDef.Visible == true)
                {
                    if (node.Data.ContainsKey(columnDef.Key))
                    {
                        items.Add(node.Data[columnDef.Key]);
                    }
                    else
                    {
                        items.Add(new MarkupTextDataItem("", columnDef));
                    }
                }
            }

            return items;
        }

        protected MarkupListItem FindNode(MarkupListDataModel model, Annotation annotation)
        {
            return model.FindNode(annotation);
        }

        /// <summary>
        /// Tries "name.ext" first, then "name2.ext", "name3.ext" and so on until no file exists
        /// with that name. If File.Exists throws, the name is treated as free.
        /// </summary>
        protected void GenerateUniqueName()
        {
            if (m_bUniqueFileName)
            {
                string sDir = System.IO.Path.GetDirectoryName(m_sFileName);
                string sFile = System.IO.Path.GetFileNameWithoutExtension(m_sFileName);
                string sExt = System.IO.Path.GetExtension(m_sFileName);

                int iIndex = 1;
                bool bExists = false;
                string sNewName;

                do
                {
                    if (iIndex > 1)
                        sNewName = System.IO.Path.Combine(sDir, sFile + iIndex.ToString() + sExt);
                    else
                        sNewName = System.IO.Path.Combine(sDir, sFile + sExt);

                    bExists = false;
                    try
                    {
                        bExists = System.IO.File.Exists(sNewName);
                    }
                    catch
                    {
                    }

                    ++iIndex;

                } while (bExists);

                // Set out filename to the unique name.
                m_sFileName = sNewName;
            }
        }
    }
    
}
