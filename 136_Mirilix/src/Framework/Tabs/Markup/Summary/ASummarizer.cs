using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Annotations;
using Mirilix.Utilities;
using DradeZa.Util.Report;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Tabs.Markup.Summary
{
    /// <summary>
    /// Base for report generators that walk a markup tree view. The order of calls is Begin, then
    /// the processing calls, then End, and PostProcess after the report.
    /// </summary>
    public abstract class ASummarizer
    {
        protected IReportTracker m_oSummaryTracker;

        /// <summary>
        /// The list is kept by reference, so later changes by the caller show through Pages.
        /// </summary>
        private List<Int32> m_oPages;
        private Boolean m_bExcludeFilteredMarkups;
        private Boolean m_bExcludeHiddenColumns;
        private Boolean m_bFormatNumbers;

        public abstract void ProcessTree(TLView pTLView, TLTree pTree, List<TLNode> pNodes);

        public abstract void Cancel();

        public abstract bool End();

        public ASummarizer(IReportTracker pSummaryTracker, List<Int32> pPages)
        {
            m_oSummaryTracker = pSummaryTracker;
            m_oPages = pPages;
            m_bExcludeFilteredMarkups = false;
            m_bExcludeHiddenColumns = false;
            m_bFormatNumbers = true;
        }

        public List<Int32> Pages
        {
            get { return m_oPages; }
        }

        /// <summary>
        /// Indicates whether the user has chosen to exclude filtered markups from the summary
        /// </summary>
        public Boolean ExcludeFilteredMarkups
        {
            get { return m_bExcludeFilteredMarkups; }
            set { m_bExcludeFilteredMarkups = value; } // not readonly because summary dialog will set the property when the markup selection changes
        }

        /// <summary>
        /// Inidicates whether to exclude columns not visible to the user in the summary
        /// </summary>
        public Boolean ExcludeHiddenColumns
        {
            get { return m_bExcludeHiddenColumns; }
            set { m_bExcludeHiddenColumns = value; }
        }

       /// <summary>
        /// Indicates whether or not to use locale number formatting.
        /// </summary>
        public Boolean FormatNumbers
        {
            get { return m_bFormatNumbers; }
            set { m_bFormatNumbers = value; }
        }

        /// <summary>
        /// Has the Summarizer follow special procedures when dealing with internationalized TLViews
        /// </summary>
        public virtual Boolean UseInternationalVersion
        {
            get { return false; }
        }

        /// <summary>
        /// This method gets called before calling the Report method. In some cases the
        /// summarizer needs to do some work before calling the first ProcessTree. If the
        /// summary process should be aborted, the return value should be 'false'. The
        /// Summarizer is then responsible for showing an error message. Default behavior
        /// gets the number of nodes of the TLView and divides it by the total progress bar
        /// to find out the progress amount for each tree processed.
        /// </summary>
        public virtual Boolean Begin(TLView pTLView)
        {
            // Each node's share of the progress bar: 4 nodes give 0.25 each. With no nodes the
            // division gives positive infinity rather than throwing.
            float fInc = 1.0f / (float)(pTLView.AutoNodes.Count);
            m_oSummaryTracker.ResetProgress(fInc);


            return true;
        }

        /// <summary>
        /// This method gets called after calling the Report method. In some cases
        /// the summarizer has to do some work after the report has been generated.
        /// If an error occurs the method shall return false. 
        /// </summary>
        public virtual bool PostProcess()
        {
            return true;
        }

        /// <summary>
        /// Gets called by the Report method if the TLView is internationalized and
        /// UseInternationalVersion returns true. This method gets called when a tree
        /// needs to be processed. The first call to the method will have the parameter
        /// pNodes equal to null, which means that you will have to call GetAutoNodes()
        /// on the TLView. In the second call pNodes will not be null. In the second call
        /// each node should be processed. 
        /// </summary>
        public virtual void ProcessTreeInternationalized(TLView pTLView, TLTree pTree, List<TLNode> pNodes)
        {
        }

        /// <summary>
        /// Gets a list with the column headers for all the visible columns
        /// </summary>
        protected List<string> GetColumnHeaders(TLView pTLView)
        {
            List<string> oHeaders = new List<string>();

            List<TLColumn> oColumns = pTLView.TLColumns;
            foreach (TLColumn oColumn in oColumns)
            {
                // Hidden columns are kept unless the exclusion flag is set. This filter matches
                // GetSubItems so headers and values stay aligned.
                if (!m_bExcludeHiddenColumns || oColumn.Visible)
                {
                    oHeaders.Add(oColumn.Text);
                }
            }

            return oHeaders;
        }

        /// <summary>
        /// Gets a list of subitems for all the columns
        /// Removes SubItemListBox subitems at the same time
        /// </summary>
        protected List<ATLSubItem> GetSubItems(TLView pTLView, TLNode pNode)
        {
            List<ATLSubItem> oSubItems = new List<ATLSubItem>();

            List<TLColumn> oColumns = pTLView.TLColumns;
            for (int i = 0; i < oColumns.Count; i++)
            {
                TLColumn pColumn = oColumns[i];
                if (!m_bExcludeHiddenColumns || pColumn.Visible)
                {
                    // The subitem is looked up by the column's position in TLColumns, not by its
                    // place in the filtered list.
                    oSubItems.Add(pNode.GetSubItem(i));
                }
            }

            return oSubItems;
        }

        /// <summary>
        /// Depth-first search over the view's top-level nodes; returns the first matching node, or
        /// null.
        /// </summary>
        protected TLNode FindNode(TLView pTLView, Annotation pAnnotation)
        {
            foreach (TLNode pNode in pTLView.AutoNodes)
            {
                TLNode pTempNode = FindNode(pAnnotation, pNode);
                if (pTempNode != null)
                {
                    return pTempNode;
                }
            }

            return null;
        }

        private TLNode FindNode(Annotation pAnnotation, TLNode pNode)
        {
            if (pNode.Tag == pAnnotation)
            {
                // A group node with this tag and real children is skipped, and the search goes on
                // into its children so a leaf can match instead.
                if (pNode.GroupTag == null || pNode.ChildCount == 0) // group nodes are sometimes populated with dummy children
                {
                    return pNode;
                }
            }

            foreach (TLNode pChildNode in pNode.Children)
            {
                TLNode pTempNode = FindNode(pAnnotation, pChildNode);
                if (pTempNode != null)
                {
                    return pTempNode;
                }
            }

            return null;
        }

    }
}
