using System.Collections.Generic;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.Annotations;

namespace Mirilix.Framework.Tabs.Markup.Summary
{
    /// <summary>
    /// Base class for summary exports
    /// </summary>
    public abstract class ASummarizer
    {
        #region Events

        /// <summary>
        /// Fired during tree processing
        /// </summary>
        /// <param name="pProgress">Progress % between 0 and 1</param>
        public delegate void ProgressHandler(float pProgress);

        /// <summary>
        /// Fires after each markup is summarized, pProgress is the complete percentage [0f 1f]
        /// </summary>
        public event ProgressHandler OnProgress;

        #endregion

        #region Private Fields

        /// <summary>
        /// List of pages to restrict output to
        /// </summary>
        List<int> _pages;

        /// <summary>
        /// A value indicating whether or not filtered markups should be summarized
        /// </summary>
        bool _excludeFilteredMarkups;

        /// <summary>
        /// value indicating whether or not hidden tl table columns should be summarized
        /// </summary>
        bool _excludeHiddenColumns;

        /// <summary>
        /// Step for progress event
        /// </summary>
        float _progressStep;
            
        /// <summary>
        /// Current progress
        /// </summary>
        float _progress;

        #endregion

        #region Public Methods

        /// <summary>
        /// Process the entire tree
        /// </summary>
        public abstract void ProcessTree(TLView pTLView, TLTree pTree, List<TLNode> pNodes, ISummaryCancelWatcher pCancelWatcher);

        /// <summary>
        /// Cancel the summary
        /// </summary>
        public abstract void Cancel();

        /// <summary>
        /// Completed the summary
        /// </summary>
        public abstract bool End();

        #endregion

        #region Constructors

        /// <summary>
        /// Ctor
        /// </summary>
        public ASummarizer(List<int> pPages)
        {
            _pages = pPages;
            _excludeFilteredMarkups = false;
            _excludeHiddenColumns = false;
            _progressStep = 0f;
        }
        #endregion
    
        #region Public Properties

        /// <summary>
        /// The pages to limit exported to if any
        /// </summary>
        public List<int> Pages 
        {
            get { return _pages; }
        }

        /// <summary>
        /// Exclude filtered markups from output when true
        /// </summary>
        public bool ExcludeFilteredMarkups
        {
            get { return _excludeFilteredMarkups; }
            set { _excludeFilteredMarkups = value; }
        }

        /// <summary>
        /// Exclude columns hidden in the tl table
        /// </summary>
        public bool ExcludeHiddenColumns
        {
            get { return _excludeHiddenColumns; }
            set { _excludeHiddenColumns = value; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called prior to summarize, inheriting class may override for any intialization needed
        /// Here inheriting class should call the base implementation
        /// </summary>
        public virtual bool Begin(TLView pTLView)
        {
            // A tree with no AutoNodes makes this 1f/0, which is infinity, so progress events
            // report infinity. With 4 root nodes the step is 0.25.
            _progressStep = 1f / pTLView.AutoNodes.Count;
            _progress = 0f;
            return true;
        }

        /// <summary>
        /// Add any missing XML graphs here
        /// </summary>
        public virtual bool PostProcessTree(ISummaryCancelWatcher pCancelWatcher)
        {
            return true;
        }

        /// <summary>
        /// Update the progress
        /// </summary>
        protected void UpdateProgress()
        {
            // The callers decide when to call this; reaching 1 takes one call per step unit.
            _progress += _progressStep;
            if (OnProgress != null)
                OnProgress(_progress);
        }

        /// <summary>
        /// pFactor is the step per call, not a count; for example, 0.1f reaches 1 after 10 updates.
        /// </summary>
        protected void ResetProgress(float pFactor)
        {
            _progress = 0f;
            _progressStep = pFactor;
        }

        /// <summary>
        /// Return a list of headers for the tl view, respects ExcludeHiddenColumns
        /// </summary>
        protected List<string> GetColumnHeaders(TLView pTLView)
        {
            List<string> headers = new List<string>();
            List<TLColumn> fields = pTLView.TLColumns;
            foreach (TLColumn col in fields)
            {
                // When hidden columns are kept, every column is listed. Stay in the same order as
                // GetSubItems so headers and values line up.
                if (!_excludeHiddenColumns || col.Visible)
                    headers.Add(col.Text);
            }
            return headers;
        }

        /// <summary>
        /// Return a list of subitems, respects ExcludeHiddenColumns
        /// </summary>
        protected List<ATLSubItem> GetSubItems(TLView pTLView, TLNode pNode)
        {
            List<ATLSubItem> items = new List<ATLSubItem>();
            List<TLColumn> columns  = pTLView.TLColumns;
            // Indexes by column position, since subitems are stored in column order.
            for (int i = 0; i < columns.Count; i++)
            {
                TLColumn col = columns[i];
                if (!_excludeHiddenColumns || col.Visible)
                    items.Add(pNode.GetSubItem(i));
            }
            return items;
        }

        /// <summary>
        /// Find the node asssociated with an annotation
        /// </summary>
        protected TLNode FindNode(TLView pTLView, Annotation pAnnotation)
        {
            foreach (TLNode rootNodes in pTLView.AutoNodes)
            {
                TLNode node = search(pAnnotation, rootNodes);
                if (node != null)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Returns the first node in depth-first order whose tag is the annotation. Nodes that
        /// carry a GroupTag are skipped, so only the annotation's own row matches.
        /// </summary>
        private TLNode search(Annotation pAnnotation, TLNode pNode)
        {
            if (pNode.Tag == pAnnotation && pNode.GroupTag == null)
                return pNode;
            foreach (TLNode child in pNode.Children)
            {
                TLNode node = search(pAnnotation, child);
                if (node != null)
                    return node;
            }
            return null;
        }

        #endregion
    }
}
