/*
 * Builds a markup list from a document's annotations and turns it into a filtered, sorted and
 * grouped view. A rebuild clears _nodeIDMap and _rawListItems, then walks each page's markup
 * annotations. It creates one MarkupListItem per accepted markup plus one header item per nested
 * group node, and fills each item's Data dictionary by column key, with custom columns read from
 * the document catalog. ApplyFilter then marks items through Filter, and ApplySort orders the
 * unfiltered ones with this class as the IComparer, inserts sort header rows through
 * GroupBySortHeaders and publishes the visible rows as Items. Items call back into FindParent,
 * FindChildren, ApplySort, GetSortProperty and GetColumns, and changes are announced through three
 * delegates that run on a worker thread when a rebuild is asynchronous.
 */
namespace Mirilix.Core.Application.MarkupList
{
    using Mirilix.Core.Application.Annotations.Measurements;
    using Mirilix.Core.Application.MarkupList.Filter;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities.Text;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Annotations.Status;
    using DradeZa.Columns;
    using DradeZa.Legend;
    using DradeZa.Sequences;
    using DradeZa.Spaces;
    using DradeZa.Util;
    using Mirilix.Revu.Model.Core.Interfaces;
    using Mirilix.Types.Core.Interfaces;
    using Mirilix.Types.Core.Measurements;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using NORLANIAColumnItem = DradeZa.Columns.BSIColumnItem;
    using NORLANIAColumnItemChoice = DradeZa.Columns.BSIColumnItemChoice;
    using NORLANIAColumnItemDate = DradeZa.Columns.BSIColumnItemDate;
    using NORLANIAColumnItemNumber = DradeZa.Columns.BSIColumnItemNumber;
    using NORLANIAColumnItemText = DradeZa.Columns.BSIColumnItemText;
    using NORLANIAColumns = DradeZa.Columns.BSIColumns;
    using NORLANIASequenceItem = DradeZa.Sequences.BSISequenceItem;
    using IColumnItem = Mirilix.Types.Core.Interfaces.IColumnItem;

    /// <summary>
    /// This class is the 'backing' data model for the markups list.
    /// </summary>
    public class MarkupListDataModel : IComparer<MarkupListItem>
    {
        //used to ensure consistent formatting of layout location and size
        private const string LAYOUT_FORMAT = "0.0000";

        #region Properties: Public

        /// <summary>
        /// Change callback: null is passed for general changes, and a name such as Columns for
        /// specific ones. The constructors install a no-op delegate, so calls need no null check.
        /// It has to be assigned before LoadColumns runs, because ShowDefaultColumns calls it.
        /// </summary>
        public Action<string> NotifyPropertyChanged;
        /// <summary>
        /// Invoked at the start of every rebuild, inside lockObject, before the old items are
        /// removed from _nodeIDMap and _rawListItems.
        /// </summary>
        public Action ClearSelectedNodes;
        /// <summary>
        /// Called at the end of ApplySort after Items has been replaced. DoFilter,
        /// FilterByAuthorToggle and ClearFilters also call it directly right after they start a
        /// rebuild.
        /// </summary>
        public Action RefreshView;

        #endregion Properties: Public

        #region Properties: Protected

        //member fields

        private readonly IAppUnitConverter _unitConverter;
        /// <summary>
        /// Document the current items were built from. The rebuild assigns it only after
        /// RebuildCustomColumns has compared it with the incoming document. ValidateAnnotation
        /// rejects every annotation while it is null.
        /// </summary>
        protected DradeZa.Document _document;

        //internal dictionary member fields
        protected Dictionary<string, MarkupListItem> _nodeIDMap = new Dictionary<string, MarkupListItem>();
        /// <summary>
        /// Every created item, including filtered ones, group header items and items hidden under
        /// collapsed parents; sort header rows are never added here. ApplyFilter and the refresh
        /// methods walk this list. AddNode and RemoveFromList change it together with _nodeIDMap
        /// under _itemsListLock.
        /// </summary>
        protected List<MarkupListItem> _rawListItems;
        /// <summary>
        /// Rows actually shown: unfiltered raw items in sort order, with sort header rows inserted,
        /// minus rows whose parent or sort header is collapsed. ApplySort replaces the whole
        /// collection through the Items setter instead of editing it in place.
        /// </summary>
        protected ObservableCollection<MarkupListItem> _sortedListItems;

        /// <summary>
        /// Standard column definitions by key, filled by AddStandardColumn. Filter looks every
        /// standard column up here with the indexer, so each key it reads must have been registered
        /// by LoadColumns, or the lookup throws.
        /// </summary>
        protected Dictionary<string, MarkupListColumnDefinition> _defaultColumnDefinitions = new Dictionary<string, MarkupListColumnDefinition>();

        //helpers for sorting and filtering
        protected List<Tuple<string, bool>> _sortProperties;

        //column definition member fields
        protected MarkupColumnCollection _columnDefinitions = new MarkupColumnCollection();
        /// <summary>
        /// Column keys in the user's order. ReOrderColumns builds the column collection from this
        /// list, and columns whose keys are not listed follow in their current relative order.
        /// </summary>
        protected List<string> _columnDisplayOrder = new List<string>();
        /// <summary>
        /// Created lazily by the FilterInfo getter, so code reads it through that getter rather
        /// than the field.
        /// </summary>
        protected MarkupFilterInfo _filterInfo;

        //is this detached?
        protected bool _detached;

        //list of doc spaces
        protected List<Space> _spaces;

        //do we display markup rich text or plain text?
        protected bool _useRichText;

        //CustomColumns
        protected Dictionary<string, NORLANIAColumnItem> _customColumns = new Dictionary<string, NORLANIAColumnItem>();

        //Alphanumeric Comparer used for sorting
        protected AlphanumericComparerPlus _alphanumericComparer = new AlphanumericComparerPlus();

        #endregion Properties: Protected

        #region Properties: Private

        /// <summary>
        /// Static, so rebuilds of every MarkupListDataModel instance in the process take turns on
        /// it while they clear and refill their item lists.
        /// </summary>
        private static object lockObject = new object();
        /// <summary>
        /// Guards _nodeIDMap and _rawListItems in AddNode, RemoveFromList and the empty-document
        /// clear. It is exposed to callers through ItemsLock.
        /// </summary>
        private object _itemsListLock;
        /// <summary>
        /// Per-instance lock held for a whole rebuild, covering the custom column rebuild,
        /// filtering and sorting. Two rebuilds of the same model therefore never interleave, even
        /// when they were started as separate tasks.
        /// </summary>
        private object _rebuildMarkupLock = new object();

        /// <summary>
        /// Set by Sort while it runs, so that a nested Sort call made during the sort returns at
        /// once instead of toggling the direction a second time.
        /// </summary>
        private bool _sorting;

        #endregion Properties: Private

        #region Constructors/Destructors

        /// <summary>
        /// Starts with a single ascending Subject sort, no-op callbacks and no unit converter, so
        /// layout values are left unconverted. LoadColumns runs last because it calls
        /// ShowDefaultColumns, which raises NotifyPropertyChanged.
        /// </summary>
        public MarkupListDataModel()
        {
            this._itemsListLock = new object();
            this._rawListItems = new List<MarkupListItem>();
            this._sortedListItems = new ObservableCollection<MarkupListItem>();
            this._sortProperties = new List<Tuple<string, bool>>();
            this._sortProperties.Add(new Tuple<string, bool>("Subject", true));
            this.NotifyPropertyChanged = (s) => { };
            this.ClearSelectedNodes = () => { };
            this.RefreshView = () => { };
            this.LoadColumns();
        }

        /// <summary>
        /// Same initial state as the parameterless constructor. The given converter is used by
        /// ConvertPointsToUnits for layout coordinates and sizes, and a null converter behaves like
        /// the parameterless form.
        /// </summary>
        public MarkupListDataModel(IAppUnitConverter pIAppUnitConverter)
        {
            this._itemsListLock = new object();
            this._rawListItems = new List<MarkupListItem>();
            this._sortedListItems = new ObservableCollection<MarkupListItem>();
            this._sortProperties = new List<Tuple<string, bool>>();
            this._sortProperties.Add(new Tuple<string, bool>("Subject", true));
            this.NotifyPropertyChanged = (s) => { };
            this.ClearSelectedNodes = () => { };
            this.RefreshView = () => { };
            this._unitConverter = pIAppUnitConverter;
            this.LoadColumns();
        }

        #endregion Constructors/Destructors

        #region Public Methods

        /// <summary>
        /// Ordered sort keys, each paired with an ascending flag. Earlier tuples decide first and
        /// later ones only break ties in Compare. The setter ignores null or empty lists and only
        /// raises a change notice; it does not resort.
        /// </summary>
        public List<Tuple<string, bool>> SortProperties
        {
            get
            {
                return this._sortProperties;
            }

            set
            {
                if (value == null || value.Count == 0)
                {
                    return;
                }
                _sortProperties = value;
                this.NotifyPropertyChanged(null);
            }
        }

        /// <summary>
        /// Key of the first sort tuple, or Subject when the list is empty. Setting it discards
        /// every secondary key and starts ascending: setting Author on [(Subject, false), (Page,
        /// true)] leaves [(Author, true)]. Null or empty values are ignored.
        /// </summary>
        public string PrimarySortProperty
        {
            get
            {
                if (_sortProperties.Count <= 0)
                    return "Subject";

                return _sortProperties[0].Item1;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                _sortProperties.Clear();
                _sortProperties.Add(new Tuple<string, bool>(value, true));

                NotifyPropertyChanged(null);
            }
        }

        /// <summary>
        /// Direction of the first sort tuple. Because Tuple is immutable, the setter replaces the
        /// first entry. The setter does nothing while the list is empty, and the getter then
        /// reports true.
        /// </summary>
        public bool PrimarySortAscending
        {
            get
            {
                if (_sortProperties.Count <= 0)
                    return true;

                return _sortProperties[0].Item2;
            }
            set
            {
                if (_sortProperties.Count > 0)
                {
                    _sortProperties[0] = new Tuple<string, bool>(_sortProperties[0].Item1, value);

                    NotifyPropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// Returns the live raw list, so callers that change it should hold ItemsLock, as AddNode
        /// and RemoveFromList do.
        /// </summary>
        public List<MarkupListItem> RawItems
        {
            get
            {
                return this._rawListItems;
            }
        }

        /// <summary>
        /// Visible rows. Assigning replaces the collection object and raises a general change
        /// notice; anything still holding the old collection sees no further changes.
        /// </summary>
        public ObservableCollection<MarkupListItem> Items
        {
            get
            {
                return this._sortedListItems;
            }
            set
            {
                this._sortedListItems = value;
                this.NotifyPropertyChanged(null);
            }
        }

        /// <summary>
        /// Lock object guarding _rawListItems and _nodeIDMap, exposed so outside code can
        /// synchronize on the same object.
        /// </summary>
        public object ItemsLock
        {
            get
            {
                return this._itemsListLock;
            }
        }

        /// <summary>
        /// Top-level rows of the visible list, recomputed from Items on every read by selecting
        /// Level 0.
        /// </summary>
        public List<MarkupListItem> RootNodes
        {
            get
            {
                return this._sortedListItems.Where(n => n.Level == 0).ToList();
            }
        }

        /// <summary>
        /// Column collection that FillNodeData and FillGroupData index by key for every data item.
        /// Replacing it, as ReOrderColumns does, raises a general change notice.
        /// </summary>
        public MarkupColumnCollection Columns
        {
            get
            {
                return this._columnDefinitions;
            }
            set
            {
                this._columnDefinitions = value;
                this.NotifyPropertyChanged(null);
            }
        }

        /// <summary>
        /// The setter replaces the list as a whole. ColumnDragged and SetColumnData edit the
        /// existing list in place instead.
        /// </summary>
        public List<string> ColumnDisplayOrder
        {
            get
            {
                return this._columnDisplayOrder;
            }
            set
            {
                _columnDisplayOrder = value;
                this.NotifyPropertyChanged(null);
            }
        }

        /// <summary>
        /// When none has been set, it is created on first read, sized with the current column
        /// count.
        /// </summary>
        public MarkupFilterInfo FilterInfo
        {
            get
            {
                if (this._filterInfo == null)
                    this._filterInfo = new MarkupFilterInfo(this.Columns.Count);

                return this._filterInfo;
            }
            set
            {
                this._filterInfo = value;
            }
        }

        /// <summary>
        /// Assigning a different dictionary changes which definitions Filter compares against, so
        /// it needs an entry for every standard key that Filter reads.
        /// </summary>
        public Dictionary<string, MarkupListColumnDefinition> DefaultColumns
        {
            get
            {
                return this._defaultColumnDefinitions;
            }
            set
            {
                this._defaultColumnDefinitions = value;
            }
        }

        /// <summary>
        /// Header text of the primary sort column, which is the column GroupBySortHeaders groups
        /// by. It falls back to the literal Subject when the key is missing from the collection,
        /// for example a key naming a removed custom column.
        /// </summary>
        public string CurrentGroupColumn
        {
            get
            {
                if (Columns.ContainsKey(this.PrimarySortProperty))
                {
                    return Columns[this.PrimarySortProperty].Text;
                }
                return "Subject";
            }
        }

        /// <summary>
        /// FillNodeData and the root case of FillGroupData overwrite this from the preference, with
        /// no change notice. A value set through this setter therefore lasts only until the next
        /// fill.
        /// </summary>
        public bool UseRichText
        {
            get
            {
                return _useRichText;
            }
            set
            {
                this._useRichText = value;
                this.NotifyPropertyChanged(null);
            }
        }

        #endregion Public Methods

        #region Unsorted

        /// <summary>
        /// The rebuild assigns the field directly without a notice; only this setter raises one.
        /// </summary>
        public List<Space> Spaces
        {
            get
            {
                return this._spaces;
            }
            set
            {
                this._spaces = value;
                this.NotifyPropertyChanged(null);
            }
        }

        /// <summary>
        /// Builds the visible list in three steps: it sorts the unfiltered raw items with Compare,
        /// groups them under sort headers, then keeps only rows whose parents are expanded.
        /// </summary>
        public void ApplySort()
        {
            // A tie-breaker is added only when the sole sort key is Subject, Page or Page Index.
            // For example, [(Subject, false)] becomes [(Subject, false), (Creation Date, false)]
            // for this pass, so equal subjects follow creation date in the same direction.
            // [(Author, true)] stays unchanged.
            bool addCreationDate = _sortProperties.Count == 1 && this.SortProperties.Count(x => x.Item1 == "Subject" || x.Item1 == "Page" || x.Item1 == "Page Index") == 1;
            Tuple<string, bool> addedSort = null;

            if (addCreationDate)
            {
                addedSort = new Tuple<string, bool>("Creation Date", _sortProperties[0].Item2);
                _sortProperties.Add(addedSort);
            }

            // OrderBy is deferred, so the comparisons run only when GroupBySortHeaders enumerates
            // the sequence. The temporary Creation Date entry must therefore stay in
            // _sortProperties until grouping has finished.
            var sortedItems = this._rawListItems.Where(x => !x.Filtered).OrderBy(x => x, this);
            var groupedItems = this.GroupBySortHeaders(sortedItems);

            if (addCreationDate)
            {
                // Removing the temporary key leaves SortProperties as the user set it, so the next
                // ApplySort sees a single key again and adds the tie-breaker afresh.
                _sortProperties.Remove(addedSort);
            }

            // GroupBySortHeaders reads the previous Items to reuse its sort headers, so Items is
            // replaced only after grouping. ParentExpanded then drops rows under collapsed sort
            // headers, groups or replies.
            this.Items = new ObservableCollection<MarkupListItem>(groupedItems.Where(y => this.ParentExpanded(y)));

            if (null != this.RefreshView)
            {
                this.RefreshView();
            }
        }

        /// <summary>
        /// Handed to every MarkupListItem as a callback, so an item can ask which key the list is
        /// sorted by.
        /// </summary>
        public string GetSortProperty()
        {
            return this.PrimarySortProperty;
        }

        /// <summary>
        /// Callback given to each MarkupListItem so it can reach the current column collection.
        /// </summary>
        public MarkupColumnCollection GetColumns()
        {
            return this.Columns;
        }

        public void DumpList()
        {
            foreach (MarkupListItem item in this.Items)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Starts an asynchronous rebuild of every page without forcing processing.
        /// </summary>
        public void RebuildMarkupList(DradeZa.Document doc, bool filter)
        {
            this.RebuildMarkupList(doc, filter, false);
        }

        public void RebuildMarkupList(DradeZa.Document doc, bool filter, bool forceProcess)
        {
            this.RebuildMarkupList(doc, null, filter, forceProcess, false, false);
        }

        /// <summary>
        /// With synchronous false, the rebuild runs on a task started with Task.Factory.StartNew
        /// and this call returns at once. Items, the callbacks and the change notice then all
        /// happen later on a worker thread. A null or empty pages list means every page.
        /// </summary>
        public void RebuildMarkupList(DradeZa.Document doc, List<int> pages, bool filter, bool forceProcess, bool synchronous, bool notifyChanged = false)
        {
            if (synchronous)
            {
                RebuildMarkupListSynchronous(doc, pages, filter, forceProcess, notifyChanged);
            }
            else
            {
                Task.Factory.StartNew(() =>
                {
                    RebuildMarkupListSynchronous(doc, pages, filter, forceProcess, notifyChanged);
                });
            }
        }

        /// <summary>
        /// Holds _rebuildMarkupLock for the whole rebuild, and lockObject only while the item lists
        /// are cleared and refilled. The order matters: custom columns are rebuilt before _document
        /// changes, annotations are validated after it changes, and filtering and sorting run last
        /// over the finished raw list.
        /// </summary>
        private void RebuildMarkupListSynchronous(DradeZa.Document doc, List<int> pages, bool filter, bool forceProcess, bool notifyChanged)
        {
            lock (_rebuildMarkupLock)
            {
                // A detached model keeps its current custom column definitions and does not read
                // them from the document.
                if (!_detached)
                {
                    RebuildCustomColumns(doc);
                }

                lock (lockObject)
                {
                    // Selections are cleared before the items they refer to are removed from the
                    // map and the list.
                    this.ClearSelectedNodes();
                    this._nodeIDMap.Clear();
                    this._rawListItems.Clear();

                    // Assigned before the page loop, because ValidateAnnotation returns false
                    // while _document is null. It is assigned after RebuildCustomColumns, so that
                    // method could still compare against the previous document.
                    _document = doc;

                    if (this._document != null && this._document.DocCatalog != null)
                    {
                        // force load of annotations so spaces work correctly
                        foreach (Page p in this._document.DocCatalog.Pages)
                        {
                            // Every page loads its annotations, including pages excluded by the
                            // pages argument. This happens before the legend refresh and before
                            // any node reads space or legend data.
                            p.Annotations.Load(false, true);
                        }

                        // Runs once every page's annotations are loaded and before any node is
                        // filled, so FillNodeData reads legend titles after the refresh.
                        this._document.LegendCollection.Refresh(this._document, null);

                        foreach (Page p in this._document.DocCatalog.Pages)
                        {
                            // Pages are matched on the zero-based p.Index. For example, pages [0,
                            // 2] builds nodes only for the first and third pages.
                            if (pages == null || pages.Count == 0 || pages.Contains(p.Index))
                            {
                                // Only markups that pass ValidateAnnotation with replies allowed
                                // become nodes. Replies therefore get their own items, which
                                // FindChildren later finds by UniqueID.
                                foreach (Annotation annot in p.Annotations.AnnotationsWithRemote)
                                {
                                    AnnotationMarkup markup = annot as AnnotationMarkup;
                                    if (markup != null && ValidateAnnotation(annot, true, false))
                                    {
                                        this.CreateNode(markup);
                                    }
                                }

                                // A new list is made for each page that passes the page check, so
                                // after the loop _spaces holds the spaces of the last such page.
                                _spaces = new List<Space>();
                                _spaces.AddRange(p.Spaces);
                            }
                        }
                    }
                    else
                    {
                        // With no document, the raw list is emptied under _itemsListLock, and
                        // ApplySort then publishes an empty Items.
                        lock (this._itemsListLock)
                        {
                            this._rawListItems.Clear();
                        }
                    }
                }

                // Filter and sort run outside lockObject but inside _rebuildMarkupLock. ApplyFilter
                // reads _rawListItems without _itemsListLock.
                ApplyFilter(filter);
                // Sorting must follow the filter step, because ApplySort drops every item whose
                // Filtered flag is set.
                this.ApplySort();
            }

            // Raised only after both locks have been released.
            if (notifyChanged)
            {
                this.NotifyPropertyChanged(null);
            }
        }

        /// <summary>
        /// Rebuilds _customColumns from the document catalog and makes sure each catalog column has
        /// a user-defined column definition. Definitions are matched to catalog columns by
        /// DisplayOrder, which equals the column's position in the catalog.
        /// </summary>
        private void RebuildCustomColumns(DradeZa.Document doc)
        {
            // Cleared on every call, so with a null document or catalog FillNodeData afterwards
            // finds no custom column entries and adds no custom data.
            this._customColumns.Clear();

            NORLANIAColumns cols = null;

            // _document still holds the previous document here. When the document changes,
            // user-defined definitions from the old one are dropped. A ToList copy is iterated
            // because the loop removes from the collection.
            if (this._document != doc)
            {
                //get rid of custom columns from old docs
                foreach (MarkupListColumnDefinition col in this._columnDefinitions.ToList())
                {
                    if (col is MarkupListUserDefinedColumnDefinition)
                    {
                        this._columnDefinitions.Remove(col);
                    }
                }
            }

            if (doc != null && doc.DocCatalog != null)
            {
                // The catalog supplies the columns. A document without a catalog leaves cols null,
                // and no definitions are added or updated.
                cols = doc.DocCatalog.BSIColumns;
                bool isRemote = doc.IsRemote;
            }

            if (cols != null)
            {
                int len = cols.Count;
                for (int i = 0; i < len; i++)
                {
                    NORLANIAColumnItem col = cols[i];

                    // Keyed by SerializationKey. A second catalog column with the same key leaves
                    // the first entry in the map, but it still gets its own definition below.
                    if (!this._customColumns.ContainsKey(col.SerializationKey))
                        this._customColumns.Add(col.SerializationKey, col);

                    bool found = false;
                    // Every definition whose DisplayOrder equals i is pointed at this catalog
                    // column. Definitions kept from an earlier rebuild of the same document are
                    // therefore updated in place rather than duplicated.
                    foreach (MarkupListColumnDefinition def in this._columnDefinitions)
                    {
                        MarkupListUserDefinedColumnDefinition customDef = def as MarkupListUserDefinedColumnDefinition;
                        if (customDef != null && customDef.DisplayOrder == i)
                        {
                            found = true;
                            customDef.ColumnItem = col;
                        }
                    }
                    // A catalog column with no matching definition gets a new editable, visible
                    // one. For example, an unmatched third catalog column gets DisplayOrder 2.
                    if (!found)
                    {
                        _columnDefinitions.Add(new MarkupListUserDefinedColumnDefinition() { DisplayOrder = i, ColumnItem = col, Editable = true, Visible = true });
                    }
                }
            }

            // Applies the saved display order to the collection, which now includes any new custom
            // definitions.
            ReOrderColumns();

            // The Columns notice is raised on every call, whether or not any definition changed.
            if (this.NotifyPropertyChanged != null)
            {
                NotifyPropertyChanged("Columns");
            }
        }

        /// <summary>
        /// Sets Filtered on every raw item. With filterEnabled false, every item is unhidden
        /// without evaluating Filter. With true, an item is hidden when Filter returns true for it.
        /// </summary>
        public void ApplyFilter(bool filterEnabled)
        {
            // Run the filter for all raw items
            this._rawListItems.ForEach((i) => { i.Filtered = filterEnabled && this.Filter(_document, i); });
        }

        /// <summary>
        /// Decides which annotations become list items. Every annotation is rejected while no
        /// document is loaded, status-change markups are rejected, and replies are rejected unless
        /// allowReplyTo is true. With doDocumentCheck, the annotation must also belong to the
        /// current document, either directly or through a PhantomDocument whose RealDocument is the
        /// current one.
        /// </summary>
        public bool ValidateAnnotation(Annotation annotation, bool allowReplyTo, bool doDocumentCheck)
        {
            if (this._document == null)
                return false;

            if (doDocumentCheck)
            {
                if (annotation.Document != this._document &&
                    !(annotation.Document is PhantomDocument && ((PhantomDocument)annotation.Document).RealDocument == this._document))
                {
                    return false;
                }
            }

            if (DradeZa.Annotations.AnnotationText.IsStatusMarkup(annotation))
                return false; // get out in case this annotation is a status change

            AnnotationMarkup markup = annotation as AnnotationMarkup;
            if (markup == null)
                return false;

            // A set InReplyTo marks a reply. With allowReplyTo false, a reply returns false while
            // the markup it answers returns true.
            if (markup.InReplyTo == null || allowReplyTo)
                return true;

            return false;
        }

        /// <summary>
        /// Creates the item for one markup, registers it under the markup's UniqueID and, for a
        /// markup treated as a group, creates header items for its nested group nodes. It returns
        /// null for grouped members that are neither group parent nor treated as a group, so those
        /// members get no item of their own here.
        /// </summary>
        public MarkupListItem CreateNode(AnnotationMarkup annMarkup)
        {
            if (annMarkup.IsGrouped && !annMarkup.IsGroupedParent && !annMarkup.TreatAsGroup)
            {
                return null;
            }

            // Each item receives this model's lookup and sort methods as callbacks, which it uses
            // to reach its parent, its children, the sort key and the columns.
            MarkupListItem item = new MarkupListItem(annMarkup, this.FindParent, this.FindChildren, this.ApplySort, this.GetSortProperty, this.GetColumns);
            item.ID = annMarkup.UniqueID;
            FillNodeData(item);
            // Data is filled before AddNode, so the item is complete by the time it enters the raw
            // list.
            AddNode(item);

            // create icons for children of group too
            if (annMarkup.GroupNesting != null && annMarkup.TreatAsGroup)
            {
                // Nested group nodes start from an empty path, so the first header's NodePath is
                // just its nesting ID.
                CreateGroupNodes(annMarkup, annMarkup.GroupNesting, "");
            }

            return item;
        }

        /// <summary>
        /// Adds an item to both the ID map and the raw list. An existing item with the same ID is
        /// removed first, so a later node with a repeated ID replaces the earlier one instead of
        /// making Dictionary.Add throw.
        /// </summary>
        private void AddNode(MarkupListItem node)
        {
            if (_nodeIDMap.ContainsKey(node.ID))
                this.RemoveFromList(_nodeIDMap[node.ID]);

            lock (this._itemsListLock)
            {
                _nodeIDMap.Add(node.ID, node);
                _rawListItems.Add(node);
            }
        }

        /// <summary>
        /// Recursively creates one header item per nesting node that is not itself a markup. A node
        /// holding a markup stops the recursion together with its subtree. Each item's NodePath is
        /// its ancestors' nesting IDs joined with slashes, which FindParent later splits.
        /// </summary>
        public void CreateGroupNodes(AnnotationMarkup annotation, DradeZa.Annotations.GroupNestingNode nesting, string path)
        {
            // is this node actually a markup...
            if (nesting.Markup != null)
                return;

            // Header items carry the group's root annotation as both Annotation and
            // GroupParentAnnotation, and are keyed by the nesting ID instead of an annotation ID.
            MarkupListItem item = new MarkupListItem(annotation, this.FindParent, this.FindChildren, this.ApplySort, this.GetSortProperty, this.GetColumns);
            item.GroupNesting = nesting;
            item.ID = nesting.ID;
            item.IsGroupHeader = true;
            item.GroupParentAnnotation = annotation;
            // FillGroupData runs before the path is set and before AddNode, so it cannot rely on
            // NodePath or on finding this item in the map.
            this.FillGroupData(item);

            // Worked example: a root nesting node G with a child H gives G the path G and H the
            // path G/H. The separator is added only after a non-empty prefix.
            if (path.Length > 0)
            {
                path += "/";
            }

            path += item.ID;
            item.NodePath = path;
            AddNode(item);

            // Children get the extended path, and a null ChildNodes ends the branch.
            if (nesting.ChildNodes != null)
            {
                foreach (DradeZa.Annotations.GroupNestingNode childnode in nesting.ChildNodes)
                {
                    CreateGroupNodes(annotation, childnode, path);
                }
            }
        }

        /// <summary>
        /// Walks already sorted items and inserts a sort header row before each run of level-1
        /// items sharing the primary sort value, returning headers and items in display order. Each
        /// header stores the run length in SortHeaderCount, column sums from AddColumnSumData, and
        /// the shared value both in SortHeaderData and in its first column. With
        /// preserveExpandedState, a header from the current Items with an equal SortHeaderData is
        /// reused and keeps its expanded state.
        /// </summary>
        public List<MarkupListItem> GroupBySortHeaders(IOrderedEnumerable<MarkupListItem> sortedItems, bool preserveExpandedState = true)
        {
            var groupedItems = new List<MarkupListItem>();
            // Existing headers are read from the current Items, so this must run before ApplySort
            // replaces Items.
            List<MarkupListItem> sortGroups = this.Items.Where(i => i.IsSortHeader).ToList();

            MarkupListItem group = null;
            AMarkupDataItem sortValue = null;
            int cnt = 0;

            var columns = this.GetColumns();

            // The keys that FillNodeData fills with MarkupMeasureDataItem values. They are passed
            // to AddColumnSumData for each top-level item.
            var measureKeys = new List<string>()
            {
                "Area",
                "Count",
                "Length",
                "Volume",
                "Wall Area",
                "Measurement",
                "Measurement Width",
                "Measurement Height"
            };

            foreach (var item in sortedItems)
            {
                // Only level-1 items start a header or count toward one. Items at other levels are
                // attached to the current header without changing its count.
                if (item.Level == 1)
                {
                    AMarkupDataItem dataItem;
                    // A level-1 item without the primary key in Data never opens a new header, but
                    // it is still counted under the current one.
                    if (item.Data.TryGetValue(this.PrimarySortProperty, out dataItem))
                    {
                        // A new header starts at the first keyed item or whenever the value
                        // differs by Equals; after the first header, a null data item never starts
                        // one. Example with Subject values A, A, B: headers for A and B, with
                        // counts 2 and 1.
                        if (group == null || (dataItem != null && !dataItem.Equals(sortValue)))
                        {
                            if (group != null)
                            {
                                group.SortHeaderCount = cnt;
                                // The caption is stored under the key of whichever column is
                                // currently first, so the header text appears in the leftmost
                                // column.
                                group.Data[this.Columns[0].Key] = new MarkupTextDataItem(sortValue != null ? sortValue.GetSortString() : "", this.Columns[0]);
                                group.SortHeaderData = sortValue;
                            }

                            sortValue = dataItem;

                            if (preserveExpandedState)
                            {
                                // Reuses the header object from the previous Items whose
                                // SortHeaderData equals the new value, so a header the user
                                // collapsed stays collapsed after a resort.
                                group = sortGroups.FirstOrDefault(i => i.SortHeaderData.Equals(sortValue));
                            }
                            else
                            {
                                group = null;
                            }

                            // New headers get a fresh Guid ID and no annotation. They are never
                            // added to _nodeIDMap or _rawListItems, so FindNode cannot find them.
                            if (group == null)
                            {
                                group = new MarkupListItem(null, this.FindParent, this.FindChildren, this.ApplySort, this.GetSortProperty, this.GetColumns);
                                group.ID = Guid.NewGuid().ToString();
                                group.IsGroupHeader = true;
                                group.IsSortHeader = true;
                            }

                            // Sums are cleared because a reused header still holds the totals from
                            // the previous pass.
                            group.ClearColumnSumData(columns);

                            cnt = 0;
                            groupedItems.Add(group);
                        }
                    }
                    // Counts every level-1 item in the current run, including items that lack the
                    // primary key.
                    cnt++;
                }

                // Only items whose ParentItem is null add to the header's column sums. Children
                // are attached to the header but add nothing here.
                if (group != null && item.ParentItem == null)
                {
                    group.AddColumnSumData(item, columns, measureKeys);
                }

                // Every item records its header, which ParentExpanded uses. The value is null for
                // items that come before the first keyed level-1 item.
                item.SortHeaderNode = group;
                groupedItems.Add(item);
            }

            //Set the data in the last 
            if (group != null)
            {
                // The loop only closes a header when the next one opens, so the last header is
                // completed here.
                group.SortHeaderCount = cnt;
                group.Data[this.Columns[0].Key] = new MarkupTextDataItem(sortValue != null ? sortValue.GetSummaryString(true, true) : "", this.Columns[0]);
                group.SortHeaderData = sortValue;
            }

            return groupedItems;
        }

        /// <summary>
        /// Rebuilds pNode.Data from its annotation, or from GroupParentAnnotation when it has none.
        /// It adds one entry per standard column key plus one per custom column with a catalog
        /// entry. Every standard key must exist in Columns, because each is read with the indexer.
        /// An item with neither annotation keeps its old Data and raises nothing.
        /// </summary>
        private void FillNodeData(MarkupListItem pNode)
        {
            AnnotationMarkup annMarkup = pNode.Annotation;
            if (annMarkup == null)
                annMarkup = pNode.GroupParentAnnotation;

            if (annMarkup != null)
            {
                // Cleared first because the values are added with Dictionary.Add, which throws on
                // a key that is already present.
                pNode.Data.Clear();

                // compute Layout Location and Layout Size displays
                string displayX = null;
                string displayY = null;
                string displayXCenter = null;
                string displayYCenter = null;
                string displayWidth = null;
                string displayHeight = null;

                // The layout strings come back empty when the annotation type does not support the
                // matching layout properties, and those cells then show blank.
                GetLayoutLocationDisplay(annMarkup, out displayX, out displayY);
                GetLayoutSizeDisplay(annMarkup, out displayWidth, out displayHeight);
                GetLayoutLocationCenterDisplay(annMarkup, out displayXCenter, out displayYCenter);

                // compute Measurement Length display
                string lengthUnit;
                int unitHundreths;
                float fltMeasureLinearLength;
                // Each measure helper returns a unit string, a float value and a precision. The
                // unit string is matched against a unit table to build a DecimalValue, and the raw
                // unit string is also kept in the data item.
                MarkupData.GetMeasureLength(annMarkup, out lengthUnit, out fltMeasureLinearLength, out unitHundreths);
                var lengthValue = new DecimalValue(fltMeasureLinearLength, MeasureUnitHelper.FindMatchingUnit(lengthUnit, MeasureUnitHelper.TargetMeasureUnits), unitHundreths);

                string widthUnit;
                float fltMeasureWidth;
                int widthPrec;
                MarkupData.GetMeasureWidthOrHeight(annMarkup, true, out widthUnit, out fltMeasureWidth, out widthPrec);
                var widthValue = new DecimalValue(fltMeasureWidth, MeasureUnitHelper.FindMatchingUnit(widthUnit, MeasureUnitHelper.TargetMeasureUnits), widthPrec);

                string heightUnit;
                float fltMeasureHeight;
                int heightPrec;
                MarkupData.GetMeasureWidthOrHeight(annMarkup, false, out heightUnit, out fltMeasureHeight, out heightPrec);
                var heightValue = new DecimalValue(fltMeasureHeight, MeasureUnitHelper.FindMatchingUnit(heightUnit, MeasureUnitHelper.TargetMeasureUnits), heightPrec);

                // compute Measurement Area display
                string areaUnit;
                int unitHundredsArea;
                float fltMeasureArea;
                MarkupData.GetMeasureArea(annMarkup, out areaUnit, out fltMeasureArea, out unitHundredsArea);
                // Area and Wall Area use the area unit table, and Volume uses the volume table.
                // Length, Width, Height, Depth and RiseDrop use the length table.
                var areaValue = new DecimalValue(fltMeasureArea, MeasureUnitHelper.FindMatchingUnit(areaUnit, MeasureUnitHelper.AreaMeasureUnits), unitHundredsArea);

                // compute Measurement Volume display
                string volumeUnit;
                int unitHundredsVolume;
                float fltMeasureVolume;
                MarkupData.GetMeasureVolume(annMarkup, out volumeUnit, out fltMeasureVolume, out unitHundredsVolume);
                var volumeValue = new DecimalValue(fltMeasureVolume, MeasureUnitHelper.FindMatchingUnit(volumeUnit, MeasureUnitHelper.VolumeMeasureUnits), unitHundredsVolume);

                // compute Measurement Count display
                string countUnit;
                int unitNoHundreths;
                float fltMeasureCount;
                MarkupData.GetMeasureCount(annMarkup, out countUnit, out fltMeasureCount, out unitNoHundreths);
                // Count has no unit, so its DecimalValue is built with a null unit.
                var countValue = new DecimalValue(fltMeasureCount, null, unitNoHundreths);

                string units;
                float value;
                int hundreds;
                MarkupData.GetMeasure(annMarkup, out units, out value, out hundreds);
                // The general Measurement can be a length, area or volume. The unit string is
                // tried against the length, area and volume tables in that order, the first match
                // wins, and with no match the unit stays null.
                MeasureUnit unit = MeasureUnitHelper.FindMatchingUnit(units, MeasureUnitHelper.TargetMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(units, MeasureUnitHelper.AreaMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(units, MeasureUnitHelper.VolumeMeasureUnits);
                var measurementValue = new DecimalValue(value, unit, hundreds);

                string unitWallArea;
                int unitWallAreaHundreds;
                float fltMeasureWallArea;
                MarkupData.GetMeasureWallArea(annMarkup, out unitWallArea, out fltMeasureWallArea, out unitWallAreaHundreds);
                var wallAreaValue = new DecimalValue(fltMeasureWallArea, MeasureUnitHelper.FindMatchingUnit(unitWallArea, MeasureUnitHelper.AreaMeasureUnits), unitWallAreaHundreds);

                string measureDepthUnit;
                float fltMeasureDepth;
                int measureDepthPrecision;
                MarkupData.GetMeasureDepth(annMarkup, out measureDepthUnit, out fltMeasureDepth, out measureDepthPrecision);
                var depthValue = new DecimalValue(fltMeasureDepth, MeasureUnitHelper.FindMatchingUnit(measureDepthUnit, MeasureUnitHelper.TargetMeasureUnits), measureDepthPrecision);

                string measureRiseDropUnit;
                float fltMeasureRiseDrop;
                int measureRiseDropPrecision;
                MarkupData.GetMeasureRiseDrop(annMarkup, out measureRiseDropUnit, out fltMeasureRiseDrop, out measureRiseDropPrecision);
                var riseDropValue = new DecimalValue(fltMeasureRiseDrop, MeasureUnitHelper.FindMatchingUnit(measureRiseDropUnit, MeasureUnitHelper.TargetMeasureUnits), measureRiseDropPrecision);

                string slopeString = MarkupData.GetMeasureSlope(annMarkup);
                SlopeValue slopeValue = FilterUtilities.GetSlopeFilterValue(annMarkup);

                string label = "";

                // Only measure markups show their Label; all others get an empty string.
                if (annMarkup.IsMeasure)
                {
                    label = annMarkup.Label;
                }

                //get sequence
                string sequence = "";
                int sequenceDigits = -1;
                NORLANIASequenceItem seq = annMarkup.Sequence;
                if (seq != null)
                {
                    int sequenceIndex = annMarkup.SequenceIndex;
                    // A negative SequenceIndex leaves the sequence text empty and the digit count
                    // at -1.
                    if (sequenceIndex >= 0)
                    {
                        // Format also reports the digit count, which MarkupSequenceDataItem
                        // receives along with the text.
                        sequence = seq.Format(sequenceIndex, out sequenceDigits);
                    }
                }

                string layer = annMarkup.GetLayerName();

                pNode.Data.Add("Subject", new MarkupTextDataItem(annMarkup.Subject, this.Columns["Subject"]));
                // Page shows the page label, while Page Index shows the zero-based Index plus one.
                // For example, a page with Index 0 shows 1.
                pNode.Data.Add("Page", new MarkupTextDataItem(annMarkup.Page.PageLabel(true), this.Columns["Page"]));
                pNode.Data.Add("Page Index", new MarkupNumberDataItem((decimal)(annMarkup.Page.Index + 1), this.Columns["Page Index"]));
                pNode.Data.Add("Lock", new MarkupLockDataItem(annMarkup.Locked, this.Columns["Lock"]));
                pNode.Data.Add("Status", new MarkupStatusHistoryDataItem(annMarkup, this.Columns["Status"]));
                pNode.Data.Add("Checkmark", new MarkupCheckDataItem(annMarkup.Checked, this.Columns["Checkmark"]));
                pNode.Data.Add("Author", new MarkupTextDataItem(annMarkup.Author, this.Columns["Author"]));
                pNode.Data.Add("Date", new MarkupDateDataItem(annMarkup.ModDate, this.Columns["Date"]));
                pNode.Data.Add("Creation Date", new MarkupDateDataItem(annMarkup.CreationDate, this.Columns["Creation Date"]));
                pNode.Data.Add("Color", new MarkupColorDataItem(annMarkup.FilterColor, this.Columns["Color"]));
                pNode.Data.Add("X", new MarkupTextDataItem(displayX, this.Columns["X"]));
                pNode.Data.Add("Y", new MarkupTextDataItem(displayY, this.Columns["Y"]));
                pNode.Data.Add("X_Center", new MarkupTextDataItem(displayXCenter, this.Columns["X_Center"]));
                pNode.Data.Add("Y_Center", new MarkupTextDataItem(displayYCenter, this.Columns["Y_Center"]));
                pNode.Data.Add("Width", new MarkupTextDataItem(displayWidth, this.Columns["Width"]));
                pNode.Data.Add("Height", new MarkupTextDataItem(displayHeight, this.Columns["Height"]));

                // Re-read on every fill, so the preference, not the UseRichText setter, decides
                // which Comments text is stored.
                this._useRichText = APreferences.Keg.MarkupTabUseRichText;

                if (this._useRichText)
                {
                    // Richtext
                    pNode.Data.Add("Comments", new MarkupTextDataItem(annMarkup.RichText.GetFlatText(), this.Columns["Comments"]));
                }
                else
                {
                    // Plain text - special label text
                    // i.e. "Height: 25in Area: 900in2" is hidden.
                    var plainText = annMarkup.ContentsWithoutLabel;
                    pNode.Data.Add("Comments", new MarkupTextDataItem(plainText, this.Columns["Comments"]));
                }

                pNode.Data.Add("Length", new MarkupMeasureDataItem(lengthValue, lengthUnit, this.Columns["Length"]));
                pNode.Data.Add("Measurement Width", new MarkupMeasureDataItem(widthValue, widthUnit, this.Columns["Measurement Width"]));
                pNode.Data.Add("Measurement Height", new MarkupMeasureDataItem(heightValue, heightUnit, this.Columns["Measurement Height"]));
                pNode.Data.Add("RiseDrop", new MarkupMeasureDataItem(riseDropValue, measureRiseDropUnit, this.Columns["RiseDrop"]));
                pNode.Data.Add("Slope", new MarkupSlopeDataItem(slopeString, slopeValue, this.Columns["Slope"]));

                pNode.Data.Add("Units", new MarkupTextDataItem(annMarkup.FormattedMeasureUnit, this.Columns["Units"]));
                pNode.Data.Add("Area", new MarkupMeasureDataItem(areaValue, areaUnit, this.Columns["Area"]));
                pNode.Data.Add("Wall Area", new MarkupMeasureDataItem(wallAreaValue, unitWallArea, this.Columns["Wall Area"]));

                // Annotations that support depth get a measure item for Depth, and the rest get a
                // read-only empty text item, so every row has a Depth key.
                if (annMarkup.SupportsDepth)
                {
                    var depthMDI = new MarkupMeasureDataItem(depthValue, measureDepthUnit, this.Columns["Depth"]);

                    // Depth is editable only on area and perimeter measures. Other
                    // depth-supporting markups show it read-only.
                    if (annMarkup is AnnotationMeasureArea || annMarkup is AnnotationMeasurePerimeter)
                        depthMDI.IsReadOnly = false;
                    else
                        depthMDI.IsReadOnly = true;

                    pNode.Data.Add("Depth", depthMDI);
                }
                else
                {
                    var mToID = new MarkupTextDataItem("", this.Columns["Depth"]);
                    mToID.IsReadOnly = true;
                    pNode.Data.Add("Depth", mToID);
                }

                pNode.Data.Add("Volume", new MarkupMeasureDataItem(volumeValue, volumeUnit, this.Columns["Volume"]));
                pNode.Data.Add("Count", new MarkupMeasureDataItem(countValue, null, this.Columns["Count"]));
                pNode.Data.Add("Measurement", new MarkupMeasureDataItem(measurementValue, units, this.Columns["Measurement"]));
                pNode.Data.Add("Label", new MarkupTextDataItem(label, this.Columns["Label"]));
                pNode.Data.Add("Sequence", new MarkupSequenceDataItem(sequenceDigits, sequence, this.Columns["Sequence"]));
                pNode.Data.Add("View3D", new MarkupTextDataItem(annMarkup.View3DName, this.Columns["View3D"]));
                pNode.Data.Add("Layer", new MarkupTextDataItem(layer, this.Columns["Layer"]));
                pNode.Data.Add("Legend", new MarkupTextDataItem(annMarkup.ContainingLegendTitle, this.Columns["Legend"]));
                pNode.Data.Add("Space", new MarkupTextDataItem(annMarkup.GetSpace(), this.Columns["Space"]));
                pNode.Data.Add("Capture", new MarkupCaptureDataItem((annMarkup.Attachments.Count > 0), this.Columns["Capture"]));

                // Custom values come as a list indexed by each definition's DisplayOrder, which
                // RebuildCustomColumns set to the column's position in the catalog.
                List<string> customData = annMarkup.BSIColumnData;
                foreach (MarkupListColumnDefinition def in this._columnDefinitions)
                {
                    MarkupListUserDefinedColumnDefinition customDef = def as MarkupListUserDefinedColumnDefinition;
                    // Only definitions whose SerializationKey is in _customColumns get a value.
                    // Other user-defined definitions leave no entry under their key.
                    if (customDef != null && this._customColumns.ContainsKey(customDef.SerializationKey))
                    {
                        // A key already present in Data is skipped, which also keeps
                        // Dictionary.Add from throwing when two definitions share a key.
                        if (!pNode.Data.ContainsKey(customDef.Key))
                        {
                            string customKeyData = "";
                            // A stored list too short for the position falls back to an empty
                            // string. For example, DisplayOrder 3 with only two stored values
                            // reads as empty.
                            if (customData != null && customDef.DisplayOrder < customData.Count)
                                customKeyData = customData[customDef.DisplayOrder];
                            NORLANIAColumnItem col = this._customColumns[customDef.SerializationKey];
                            // Each column type maps to its own data item, and a type not listed
                            // here adds no entry.
                            switch (col.Type)
                            {
                                case NORLANIAColumnItem.BSIColumnItemType.Checkmark:
                                    {
                                        bool data = false;
                                        // Only text that bool.TryParse accepts counts, and it
                                        // ignores case. True or false parse, while yes or 1 leave
                                        // the box unchecked.
                                        if (!string.IsNullOrEmpty(customKeyData))
                                        {
                                            bool x;
                                            if (bool.TryParse(customKeyData, out x))
                                            {
                                                data = x;
                                            }
                                        }

                                        pNode.Data.Add(customDef.Key, new MarkupCheckDataItem(data, customDef) { IsReadOnly = false });
                                    }
                                    break;

                                case NORLANIAColumnItem.BSIColumnItemType.Choice:
                                    NORLANIAColumnItemChoice choice = col as NORLANIAColumnItemChoice;

                                    List<string> labels;
                                    List<string> values;
                                    choice.GetItems(annMarkup.Subject, out labels, out values);

                                    // IndexOf returns -1 when the stored text is not one of the
                                    // labels, for example free text kept where custom text is
                                    // allowed. The raw text is passed along as well.
                                    int customDimSel = labels.IndexOf(customKeyData);

                                    pNode.Data.Add(customDef.Key, new MarkupComboDataItem(customDef, labels, customDimSel, choice.AllowCustomText, customKeyData));
                                    break;

                                case NORLANIAColumnItem.BSIColumnItemType.Date:
                                    NORLANIAColumnItemDate colDate = col as NORLANIAColumnItemDate;
                                    // DecodeDate turns the stored string into a date value, and
                                    // the column's own Format is copied onto the item.
                                    MarkupDateDataItem date = new MarkupDateDataItem(NORLANIAColumnItemDate.DecodeDate(customKeyData), customDef);
                                    date.Format = colDate.Format;

                                    pNode.Data.Add(customDef.Key, date);
                                    break;

                                case NORLANIAColumnItem.BSIColumnItemType.Formula:
                                    {
                                        decimal decimalValue;
                                        // Parsed with the invariant culture and
                                        // NumberStyles.Number, so 1,234.5 reads as 1234.5 whatever
                                        // the user's locale. Text that does not parse is kept as a
                                        // string, and both forms are read-only.
                                        if (decimal.TryParse(customKeyData, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalValue))
                                        {
                                            pNode.Data.Add(customDef.Key, new MarkupNumberDataItem(decimalValue, customDef) { IsReadOnly = true });
                                        }
                                        else
                                        {
                                            pNode.Data.Add(customDef.Key, new MarkupNumberDataItem(customKeyData, customDef) { IsReadOnly = true });
                                        }
                                        break;
                                    }
                                case NORLANIAColumnItem.BSIColumnItemType.Number:
                                {
                                    var colNum = col as NORLANIAColumnItemNumber;
                                    if (colNum != null)
                                    {
                                        // An empty stored value takes the column's DefaultValue
                                        // before parsing: an empty cell with default 10 shows 10.
                                        // Text that still does not parse gives an empty editable
                                        // cell.
                                        if (!string.IsNullOrEmpty(colNum.DefaultValue) && string.IsNullOrEmpty(customKeyData))
                                        {
                                            customKeyData = colNum.DefaultValue;
                                        }

                                        decimal decimalValue;
                                        if (decimal.TryParse(customKeyData, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalValue))
                                        {
                                            pNode.Data.Add(customDef.Key, new MarkupNumberDataItem(decimalValue, customDef) { IsReadOnly = false });
                                        }
                                        else
                                        {
                                            pNode.Data.Add(customDef.Key, new MarkupNumberDataItem(string.Empty, customDef) { IsReadOnly = false });
                                        }
                                    }
                                    else
                                    {
                                        pNode.Data.Add(customDef.Key, new MarkupNumberDataItem(string.Empty, customDef) { IsReadOnly = false });
                                    }
                                    
                                    break;
                                }
                                case NORLANIAColumnItem.BSIColumnItemType.Text:
                                    NORLANIAColumnItemText colText = col as NORLANIAColumnItemText;

                                    pNode.Data.Add(customDef.Key, new MarkupTextDataItem(customKeyData, customDef) { Multiline = colText.Multiline, IsReadOnly = false });
                                    break;
                            }
                        }
                    }
                }

                pNode.RaiseDataUpdated();
            }
        }

        /// <summary>
        /// Fills a group header item. When the preference asks for dominant columns, or the group
        /// root has a sequence, the item is filled like an ordinary node and only Subject is
        /// replaced by GroupSubject. Otherwise Data is rebuilt from the group root with group
        /// measure values for the nesting node. In that case only the root header also gets the
        /// per-markup columns and the non-numeric custom values.
        /// </summary>
        public void FillGroupData(MarkupListItem pNode)
        {
            if (APreferences.Keg.MarkupGroupColumnsFromDominant || pNode.Annotation.Sequence != null)
            {
                // Use dominant props to fill in group data
                FillNodeData(pNode);

                // Uses the indexer when Subject is present, so the existing entry is replaced
                // rather than added twice.
                if (!string.IsNullOrEmpty(pNode.GroupSubject))
                {
                    if (pNode.Data.ContainsKey("Subject"))
                    {
                        pNode.Data["Subject"] = new MarkupTextDataItem(pNode.GroupSubject, this.Columns["Subject"]);
                    }
                    else
                    {
                        pNode.Data.Add("Subject", new MarkupTextDataItem(pNode.GroupSubject, this.Columns["Subject"]));
                    }
                }
            }
            else
            {
                // Cleared because this branch fills Data with Add instead of going through
                // FillNodeData.
                pNode.Data.Clear();
                AnnotationMarkup mark = pNode.GroupParentAnnotation;
                if (mark != null)
                {
                    // Only the root header takes the per-annotation columns. Nested headers show
                    // Subject, the measure columns, Units and summed numeric custom columns.
                    bool isRoot = pNode.IsRootGroupHeader;

                    // compute Layout Location and Layout Size displays
                    string displayX = null;
                    string displayY = null;
                    string displayXCenter = null;
                    string displayYCenter = null;
                    string displayWidth = null;
                    string displayHeight = null;

                    GetLayoutLocationDisplay(mark, out displayX, out displayY);
                    GetLayoutSizeDisplay(mark, out displayWidth, out displayHeight);
                    GetLayoutLocationCenterDisplay(mark, out displayXCenter, out displayYCenter);

                    string unitGroupDistance;
                    float fltGroupDistance;
                    int hundredsGroupDistance;
                    // The group helpers take the nesting node and return its value, which is
                    // matched to a unit table in the same way FillNodeData does for a single
                    // markup.
                    MarkupData.GetGroupMeasureLength(mark, pNode.GroupNesting, out unitGroupDistance, out fltGroupDistance, out hundredsGroupDistance);
                    var distanceValue = new DecimalValue(fltGroupDistance, MeasureUnitHelper.FindMatchingUnit(unitGroupDistance, MeasureUnitHelper.TargetMeasureUnits), hundredsGroupDistance);

                    string groupWidthUnit;
                    float fltGroupWidth;
                    int groupWidthHundreds;
                    MarkupData.GetGroupMeasureWidthOrHeight(mark, pNode.GroupNesting, true, out groupWidthUnit, out fltGroupWidth, out groupWidthHundreds);
                    var widthValue = new DecimalValue(fltGroupWidth, MeasureUnitHelper.FindMatchingUnit(groupWidthUnit, MeasureUnitHelper.TargetMeasureUnits), groupWidthHundreds);

                    string groupHeightUnit;
                    float fltGroupHeight;
                    int groupHeightHundreds;
                    MarkupData.GetGroupMeasureWidthOrHeight(mark, pNode.GroupNesting, false, out groupHeightUnit, out fltGroupHeight, out groupHeightHundreds);
                    var heightValue = new DecimalValue(fltGroupHeight, MeasureUnitHelper.FindMatchingUnit(groupHeightUnit, MeasureUnitHelper.TargetMeasureUnits), groupHeightHundreds);

                    string groupMeasureRiseDropUnit;
                    float fltGroupMeasureRiseDrop;
                    int groupMeasureRiseDropHundreds;
                    MarkupData.GetGroupMeasureRiseDrop(mark, pNode.GroupNesting, out groupMeasureRiseDropUnit, out fltGroupMeasureRiseDrop, out groupMeasureRiseDropHundreds);
                    var riseDropValue = new DecimalValue(fltGroupMeasureRiseDrop, MeasureUnitHelper.FindMatchingUnit(groupMeasureRiseDropUnit, MeasureUnitHelper.TargetMeasureUnits), groupMeasureRiseDropHundreds);

                    string areaUnit;
                    float fltGroupArea;
                    int hundredsGroupArea;
                    MarkupData.GetGroupMeasureArea(mark, pNode.GroupNesting, out areaUnit, out fltGroupArea, out hundredsGroupArea);
                    var areaValue = new DecimalValue(fltGroupArea, MeasureUnitHelper.FindMatchingUnit(areaUnit, MeasureUnitHelper.AreaMeasureUnits), hundredsGroupArea);

                    string volumeUnit;
                    float fltGroupVolume;
                    int hundredsGroupVolume;
                    MarkupData.GetGroupMeasureVolume(mark, pNode.GroupNesting, out volumeUnit, out fltGroupVolume, out hundredsGroupVolume);
                    var volumeValue = new DecimalValue(fltGroupVolume, MeasureUnitHelper.FindMatchingUnit(volumeUnit, MeasureUnitHelper.VolumeMeasureUnits), hundredsGroupVolume);

                    string units = null;
                    float value = 0;
                    int hundreds;
                    MarkupData.GetGroupMeasureCount(mark, pNode.GroupNesting, out units, out value, out hundreds);
                    var countValue = new DecimalValue(value, null, hundreds);

                    string unit;
                    float fltMeasure;
                    int hundredsMeasure;
                    MarkupData.GetGroupMeasure(mark, pNode.GroupNesting, out unit, out fltMeasure, out hundredsMeasure);
                    MeasureUnit gUnit = MeasureUnitHelper.FindMatchingUnit(unit, MeasureUnitHelper.TargetMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(unit, MeasureUnitHelper.AreaMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(unit, MeasureUnitHelper.VolumeMeasureUnits);
                    var measurementValue = new DecimalValue(fltMeasure, gUnit, hundredsMeasure);

                    // compute Measurement Wall Area display
                    string groupWallUnit;
                    float fltGroupWall;
                    int hundredsGroupWall;
                    MarkupData.GetGroupMeasureWallArea(mark, pNode.GroupNesting, out groupWallUnit, out fltGroupWall, out hundredsGroupWall);
                    var wallAreaValue = new DecimalValue(fltGroupWall, MeasureUnitHelper.FindMatchingUnit(groupWallUnit, MeasureUnitHelper.AreaMeasureUnits), hundredsGroupWall);

                    string label = "";

                    if (mark.IsMeasure)
                    {
                        label = mark.Label;
                    }

                    //get sequence
                    string sequence = "";
                    int sequenceDigits = -1;
                    NORLANIASequenceItem seq = mark.Sequence;
                    if (seq != null)
                    {
                        int sequenceIndex = mark.SequenceIndex;
                        if (sequenceIndex >= 0)
                        {
                            sequence = seq.Format(sequenceIndex, out sequenceDigits);
                        }
                    }

                    string layer = mark.GetLayerName();

                    if (isRoot)
                    {
                        string subj = "";
                        // An already known GroupSubject wins, so the subject computation below
                        // runs only once per header.
                        if (pNode.GroupSubject != "")
                        {
                            subj = pNode.GroupSubject;
                        }
                        else
                        {
                            // SetSubject is called only to see what subject it would assign, and
                            // the original subject is restored right away. If the subject is
                            // unchanged, the translated generic group name is shown; otherwise the
                            // annotation's own subject is kept. Either choice is cached in
                            // GroupSubject.
                            string oldsubj = mark.Subject;
                            mark.SetSubject();
                            string newsubj = mark.Subject;
                            mark.Subject = oldsubj;
                            if (oldsubj == newsubj)
                            {
                                subj = CoreLoc.Translated.StrGroup;
                            }
                            else
                            {
                                subj = oldsubj;
                            }
                            pNode.GroupSubject = subj;
                        }
                        pNode.Data.Add("Subject", new MarkupTextDataItem(subj, this.Columns["Subject"]));
                    }
                    else if (pNode.GroupSubject != "")
                    {
                        pNode.Data.Add("Subject", new MarkupTextDataItem(pNode.GroupSubject, this.Columns["Subject"]));
                    }
                    else
                    {
                        pNode.Data.Add("Subject", new MarkupTextDataItem(mark.Subject, this.Columns["Subject"]));
                    }

                    // The root header's per-markup columns come from the group root annotation, as
                    // in FillNodeData, except that plain-text Comments use Contents here.
                    if (isRoot)
                    {
                        pNode.Data.Add("Page", new MarkupTextDataItem(mark.Page.PageLabel(true), this.Columns["Page"]));
                        pNode.Data.Add("Page Index", new MarkupNumberDataItem((decimal)(mark.Page.Index + 1), this.Columns["Page Index"]));
                        pNode.Data.Add("Lock", new MarkupLockDataItem(mark.Locked, this.Columns["Lock"]));
                        pNode.Data.Add("Status", new MarkupStatusHistoryDataItem(mark, this.Columns["Status"]));
                        pNode.Data.Add("Checkmark", new MarkupCheckDataItem(mark.Checked, this.Columns["Checkmark"]));
                        pNode.Data.Add("Author", new MarkupTextDataItem(mark.Author, this.Columns["Author"]));
                        pNode.Data.Add("Date", new MarkupDateDataItem(mark.ModDate, this.Columns["Date"]));
                        pNode.Data.Add("Creation Date", new MarkupDateDataItem(mark.CreationDate, this.Columns["Creation Date"]));
                        pNode.Data.Add("Color", new MarkupColorDataItem(mark.FilterColor, this.Columns["Color"]));
                        pNode.Data.Add("X", new MarkupTextDataItem(displayX, this.Columns["X"]));
                        pNode.Data.Add("Y", new MarkupTextDataItem(displayY, this.Columns["Y"]));
                        pNode.Data.Add("X_Center", new MarkupTextDataItem(displayXCenter, this.Columns["X_Center"]));
                        pNode.Data.Add("Y_Center", new MarkupTextDataItem(displayYCenter, this.Columns["Y_Center"]));
                        pNode.Data.Add("Width", new MarkupTextDataItem(displayWidth, this.Columns["Width"]));
                        pNode.Data.Add("Height", new MarkupTextDataItem(displayHeight, this.Columns["Height"]));

                        this._useRichText = APreferences.Keg.MarkupTabUseRichText;

                        if (this._useRichText)
                        {
                            // Richtext
                            pNode.Data.Add("Comments", new MarkupTextDataItem(mark.RichText.GetFlatText(), this.Columns["Comments"]));
                        }
                        else
                        {
                            // Plain text
                            pNode.Data.Add("Comments", new MarkupTextDataItem(mark.Contents, this.Columns["Comments"]));
                        }

                        pNode.Data.Add("Label", new MarkupTextDataItem(label, this.Columns["Label"]));
                        pNode.Data.Add("Sequence", new MarkupSequenceDataItem(sequenceDigits, sequence, this.Columns["Sequence"]));
                        pNode.Data.Add("View3D", new MarkupTextDataItem(mark.View3DName, this.Columns["View3D"]));
                        pNode.Data.Add("Layer", new MarkupTextDataItem(layer, this.Columns["Layer"]));
                        pNode.Data.Add("Legend", new MarkupTextDataItem(mark.ContainingLegendTitle, this.Columns["Legend"]));
                        pNode.Data.Add("Space", new MarkupTextDataItem(mark.GetSpace(), this.Columns["Space"]));
                        pNode.Data.Add("Capture", new MarkupCaptureDataItem((mark.Attachments.Count > 0), this.Columns["Capture"]));
                    }

                    // The measure columns are filled at every header level.
                    pNode.Data.Add("Length", new MarkupMeasureDataItem(distanceValue, unitGroupDistance, this.Columns["Length"]));
                    pNode.Data.Add("Measurement Width", new MarkupMeasureDataItem(widthValue, groupWidthUnit, this.Columns["Measurement Width"]));
                    pNode.Data.Add("Measurement Height", new MarkupMeasureDataItem(heightValue, groupHeightUnit, this.Columns["Measurement Height"]));
                    pNode.Data.Add("RiseDrop", new MarkupMeasureDataItem(riseDropValue, groupMeasureRiseDropUnit, this.Columns["RiseDrop"]));
                    pNode.Data.Add("Units", new MarkupTextDataItem(mark.FormattedMeasureUnit, this.Columns["Units"]));
                    pNode.Data.Add("Area", new MarkupMeasureDataItem(areaValue, areaUnit, this.Columns["Area"]));
                    pNode.Data.Add("Wall Area", new MarkupMeasureDataItem(wallAreaValue, groupWallUnit, this.Columns["Wall Area"]));
                    pNode.Data.Add("Volume", new MarkupMeasureDataItem(volumeValue, volumeUnit, this.Columns["Volume"]));
                    // The group count is stored as a plain number item built from the
                    // DecimalValue, not as a measure item as on ordinary nodes.
                    pNode.Data.Add("Count", new MarkupNumberDataItem((double)countValue.NumericValue, this.Columns["Count"]));
                    pNode.Data.Add("Measurement", new MarkupMeasureDataItem(measurementValue, unit, this.Columns["Measurement"]));

                    // The root annotation's custom values feed the Checkmark, Choice, Date and
                    // Text columns, which only the root header shows.
                    List<string> customData = mark.BSIColumnData;
                    foreach (MarkupListColumnDefinition def in this._columnDefinitions)
                    {
                        MarkupListUserDefinedColumnDefinition customDef = def as MarkupListUserDefinedColumnDefinition;
                        if (customDef != null && this._customColumns.ContainsKey(customDef.SerializationKey))
                        {
                            if (!pNode.Data.ContainsKey(customDef.Key))
                            {
                                string customKeyData = "";
                                if (customData != null && customDef.DisplayOrder < customData.Count)
                                    customKeyData = customData[customDef.DisplayOrder];
                                NORLANIAColumnItem col = this._customColumns[customDef.SerializationKey];

                                switch (col.Type)
                                {
                                    case NORLANIAColumnItem.BSIColumnItemType.Checkmark:
                                        if (isRoot)
                                        {
                                            bool data = false;
                                            if (!string.IsNullOrEmpty(customKeyData))
                                            {
                                                bool x;
                                                if (bool.TryParse(customKeyData, out x))
                                                {
                                                    data = x;
                                                }
                                            }

                                            pNode.Data.Add(customDef.Key, new MarkupCheckDataItem(data, customDef));
                                        }
                                        break;

                                    case NORLANIAColumnItem.BSIColumnItemType.Choice:
                                        if (isRoot)
                                        {
                                            NORLANIAColumnItemChoice choice = col as NORLANIAColumnItemChoice;

                                            List<string> labels;
                                            List<string> values;
                                            choice.GetItems(mark.Subject, out labels, out values);

                                            // Array.IndexOf gives -1 for text not among the
                                            // labels, as in FillNodeData.
                                            int customDimSel = Array.IndexOf(labels.ToArray(), customKeyData);

                                            pNode.Data.Add(customDef.Key, new MarkupComboDataItem(customDef, labels, customDimSel, choice.AllowCustomText, customKeyData));
                                        }
                                        break;

                                    case NORLANIAColumnItem.BSIColumnItemType.Date:
                                        if (isRoot)
                                        {
                                            NORLANIAColumnItemDate colDate = col as NORLANIAColumnItemDate;
                                            MarkupDateDataItem date = new MarkupDateDataItem(NORLANIAColumnItemDate.DecodeDate(customKeyData), customDef);
                                            date.Format = colDate.Format;

                                            pNode.Data.Add(customDef.Key, date);
                                        }
                                        break;

                                    // Number and Formula columns are summed over every markup
                                    // beneath this nesting node at any depth, at every header
                                    // level. Example: child values 2, 3.5 and an empty cell sum to
                                    // 5.5, because text that does not parse is skipped. The sum is
                                    // read-only.
                                    case NORLANIAColumnItem.BSIColumnItemType.Formula:
                                    case NORLANIAColumnItem.BSIColumnItemType.Number:
                                        {
                                            decimal sum = 0;
                                            var children = pNode.GroupNesting.GetChildMarkupsDeep();

                                            foreach (var child in children)
                                            {
                                                List<string> childData = child.BSIColumnData;

                                                string childValue = "";
                                                if (childData != null && customDef.DisplayOrder < childData.Count)
                                                    childValue = childData[customDef.DisplayOrder];

                                                decimal decimalValue;
                                                if (decimal.TryParse(childValue, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalValue))
                                                {
                                                    sum += decimalValue;
                                                }
                                            }

                                            pNode.Data.Add(customDef.Key,
                                                new MarkupNumberDataItem(sum, customDef) { IsReadOnly = true });
                                            break;
                                        }
                                    case NORLANIAColumnItem.BSIColumnItemType.Text:
                                        if (isRoot)
                                        {
                                            NORLANIAColumnItemText colText = col as NORLANIAColumnItemText;

                                            pNode.Data.Add(customDef.Key, new MarkupTextDataItem(customKeyData, customDef) { Multiline = colText.Multiline });
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts an asynchronous rebuild with no document. It clears the items, sets _document to
        /// null and publishes an empty Items.
        /// </summary>
        public void ClearMarkupsList()
        {
            this.RebuildMarkupList(null, false);
        }

        /// <summary>
        /// Returns the value unchanged when the model was built without a converter.
        /// </summary>
        private float ConvertPointsToUnits(float value)
        {
            if (this._unitConverter != null)
            {
                return this._unitConverter.ConvertPointsToUnits(value);
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Formats the top-left layout location with LAYOUT_FORMAT and the application unit
        /// abbreviation. Both outputs stay empty unless the annotation supports LayoutLocation or
        /// LayoutSize, or is a group parent. Example: an X of 1.5 after conversion becomes 1.5000,
        /// a space and the abbreviation.
        /// </summary>
        private void GetLayoutLocationDisplay(AnnotationMarkup pAnnMarkup, out string pDisplayX, out string pDisplayY)
        {
            pDisplayX = "";
            pDisplayY = "";

            // Read from the preference on every call, so a change of application units shows on
            // the next fill.
            string unitAbbrev = " " + APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits);

            if (pAnnMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LayoutLocation)
                || pAnnMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LayoutSize)
                || pAnnMarkup.IsGroupedParent)
            {
                BBPointF topLeft = pAnnMarkup.LayoutLocation;

                float x = this.ConvertPointsToUnits(topLeft.X);
                float y = this.ConvertPointsToUnits(topLeft.Y);

                // ToString with a format uses the current culture, so the decimal separator
                // follows the user's locale.
                pDisplayX = x.ToString(LAYOUT_FORMAT) + unitAbbrev;
                pDisplayY = y.ToString(LAYOUT_FORMAT) + unitAbbrev;
            }
        }

        /// <summary>
        /// Size strings are produced only for annotations that support LayoutSize or are group
        /// parents. A location-only annotation gets empty Width and Height.
        /// </summary>
        private void GetLayoutSizeDisplay(AnnotationMarkup pAnnMarkup, out string pDisplayWidth, out string pDisplayHeight)
        {
            pDisplayWidth = "";
            pDisplayHeight = "";

            string unitAbbrev = " " + APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits);

            if (pAnnMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LayoutSize)
                || pAnnMarkup.IsGroupedParent)
            {
                BBSizeF size = pAnnMarkup.LayoutSize;

                float width = this.ConvertPointsToUnits(size.Width);
                float height = this.ConvertPointsToUnits(size.Height);

                pDisplayWidth = width.ToString(LAYOUT_FORMAT) + unitAbbrev;
                pDisplayHeight = height.ToString(LAYOUT_FORMAT) + unitAbbrev;
            }
        }

        /// <summary>
        /// For sized annotations and group parents, the center is the top-left location plus half
        /// the size; for a line that supports only a location, it is the midpoint of both
        /// endpoints. Example: location (2, 4) with size (6, 2) gives 5.0000 and 5.0000, and a line
        /// from (0, 0) to (4, 2) gives 2.0000 and 1.0000. Other annotations leave both strings
        /// empty.
        /// </summary>
        private void GetLayoutLocationCenterDisplay(AnnotationMarkup pAnnMarkup, out string pDisplayXCenter, out string pDisplayYCenter)
        {
            pDisplayXCenter = "";
            pDisplayYCenter = "";

            string unitAbbrev = " " + APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits);

            if (pAnnMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LayoutSize)
                || pAnnMarkup.IsGroupedParent)
            {
                BBPointF topLeft = pAnnMarkup.LayoutLocation;

                float x = this.ConvertPointsToUnits(topLeft.X);
                float y = this.ConvertPointsToUnits(topLeft.Y);

                BBSizeF size = pAnnMarkup.LayoutSize;

                float width = this.ConvertPointsToUnits(size.Width);
                float height = this.ConvertPointsToUnits(size.Height);

                // Width and height are converted before halving, so the center is in the same
                // units as the location.
                pDisplayXCenter = ((x + (width / 2)).ToString(LAYOUT_FORMAT)) + unitAbbrev;
                pDisplayYCenter = ((y + (height / 2)).ToString(LAYOUT_FORMAT)) + unitAbbrev;
            }
            else if (pAnnMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.LayoutLocation) && pAnnMarkup is AnnotationLine)
            {
                BBPointF point1 = pAnnMarkup.LayoutLocation;
                BBPointF point2 = (pAnnMarkup as AnnotationLine).LayoutLocation2;

                float x1 = this.ConvertPointsToUnits(point1.X);
                float y1 = this.ConvertPointsToUnits(point1.Y);
                float x2 = this.ConvertPointsToUnits(point2.X);
                float y2 = this.ConvertPointsToUnits(point2.Y);

                pDisplayXCenter = ((x1 + x2) / 2).ToString(LAYOUT_FORMAT) + unitAbbrev;
                pDisplayYCenter = ((y1 + y2) / 2).ToString(LAYOUT_FORMAT) + unitAbbrev;
            }
        }

        #region CachedNodeIndex Property

        public int CachedNodeLocationIndex { get; set; }

        #endregion CachedNodeIndex Property

        #region Left Over Junk

        /// <summary>
        /// Removes the item from the map and the raw list under _itemsListLock. Items stays
        /// unchanged until the next ApplySort.
        /// </summary>
        public void RemoveFromList(MarkupListItem pNode)
        {
            lock (this._itemsListLock)
            {
                this._nodeIDMap.Remove(pNode.ID);
                this._rawListItems.Remove(pNode);
            }
        }

        /// <summary>
        /// Decides whether a row stays in Items. Sort headers are always kept. Other rows are
        /// hidden under a collapsed sort header. Grouped or reply items are also hidden when any
        /// ancestor reached through ParentItem is collapsed, while items without an annotation skip
        /// that ancestor check.
        /// </summary>
        public bool ParentExpanded(MarkupListItem item)
        {
            bool isExpanded = true;

            if (!item.IsSortHeader)
            {
                if (item.SortHeaderNode != null && !item.SortHeaderNode.Expanded)
                {
                    isExpanded = false;
                }
                else if (item.Annotation != null)
                {
                    if (item.Annotation.IsGrouped || item.IsReply)
                    {
                        var parentItem = item.ParentItem;
                        // Walks up until the first collapsed ancestor. A chain of expanded
                        // ancestors leaves isExpanded true.
                        while (parentItem != null)
                        {
                            isExpanded = parentItem.Expanded;
                            if (isExpanded == false)
                            {
                                break;
                            }
                            parentItem = parentItem.ParentItem;
                        }
                    }
                }
            }

            return isExpanded;
        }

        /// <summary>
        /// Finds the parent through NodePath by looking up its second-to-last segment in the ID
        /// map. Example: G/H/K gives parent H. A single-segment path has no parent and returns
        /// null.
        /// </summary>
        protected MarkupListItem FindParent(MarkupListItem node)
        {
            // Given a node, returns the node's parent.
            MarkupListItem parent = null;

            string[] path = node.NodePath.Split(new char[] { '/' });
            if (path.Length > 1)
            {
                parent = this.FindNode(path[path.Length - 2]);
            }

            return parent;
        }

        /// <summary>
        /// Returns an item's children. For a sort header, they are the visible level-1 non-header
        /// rows assigned to it, taken from Items. Any other item lists its nested group nodes first
        /// and then, unless it is a group header, the items of its replies. IDs missing from the
        /// map are skipped.
        /// </summary>
        protected List<MarkupListItem> FindChildren(MarkupListItem node)
        {
            // Given a node, return its children

            if (node.IsSortHeader)
            {
                // Headers are matched by ID rather than by reference. Rows hidden under a
                // collapsed parent are not in Items and so are not returned.
                return this.Items.Where(i => !i.IsSortHeader && !i.Filtered && i.SortHeaderNode != null && i.SortHeaderNode.ID == node.ID && i.Level == 1).ToList();
            }

            List<MarkupListItem> children = new List<MarkupListItem>();

            var annot = node.GroupNesting;

            // Find group children
            if (annot != null && annot.HasChildren)
            {
                foreach (DradeZa.Annotations.GroupNestingNode gne in annot.ChildNodes)
                {
                    MarkupListItem newNode = FindNode(gne.ID);
                    if (newNode != null)
                    {
                        children.Add(newNode);
                    }
                }
            }

            // Find reply children
            if (!node.IsGroupHeader && node.Annotation != null)
            {
                // Replies are listed only for markup rows, not for group headers, even though
                // headers carry the group root annotation.
                foreach (AnnotationMarkup replyAnnotation in node.Annotation.Replies)
                {
                    MarkupListItem newNode = FindNode(replyAnnotation.UniqueID);
                    if (newNode != null)
                    {
                        children.Add(newNode);
                    }
                }
            }

            return children;
        }

        /// <summary>
        /// Looks up the header item of the annotation's own nesting node by its ID. It returns null
        /// when the annotation has no nesting or no header was created for it.
        /// </summary>
        public MarkupListItem FindGroupNode(AnnotationMarkup annotation)
        {
            MarkupListItem node = null;

            if (annotation != null && annotation.GroupNesting != null)
                this._nodeIDMap.TryGetValue(annotation.GroupNesting.ID, out node);

            return node;
        }

        /// <summary>
        /// Map lookup that returns null for unknown IDs and for sort headers, which are never put
        /// in the map.
        /// </summary>
        public MarkupListItem FindNode(string id)
        {
            MarkupListItem node = null;
            this._nodeIDMap.TryGetValue(id, out node);
            return node;
        }

        /// <summary>
        /// Uses the annotation's UniqueID, which is the ID CreateNode gives markup items.
        /// </summary>
        public MarkupListItem FindNode(Annotation annotation)
        {
            return this.FindNode(annotation.UniqueID);
        }

        /// <summary>
        /// Annotations without an item are skipped, so the result keeps input order but can be
        /// shorter than the input.
        /// </summary>
        public List<MarkupListItem> FindNodes(List<Annotation> pAnnotations)
        {
            List<MarkupListItem> lmli = new List<MarkupListItem>();

            foreach (Annotation an in pAnnotations)
            {
                MarkupListItem mli = this.FindNode(an);
                if (mli != null)
                {
                    lmli.Add(mli);
                }
            }

            return lmli;
        }

        /// <summary>
        /// For a grouped markup, returns the item of the group root: the markup itself when it is
        /// the group parent, otherwise its GroupParent. Non-markups and ungrouped markups give
        /// null.
        /// </summary>
        public MarkupListItem FindGroupRootNode(Annotation pAnnotation)
        {
            MarkupListItem node = null;

            AnnotationMarkup am = pAnnotation as AnnotationMarkup;
            if ((am != null) && am.IsGrouped)
            {
                Annotation anRoot;
                if (am.IsGroupedParent)
                {
                    anRoot = am;
                }
                else
                {
                    anRoot = am.GroupParent;
                }

                // The root markup item is found under its UniqueID, since CreateNode uses that as
                // the ID of markup items.
                this._nodeIDMap.TryGetValue(anRoot.UniqueID, out node);
            }

            return node;
        }

        /// <summary>
        /// Position of the group root item in the visible Items, or -1 when it has no item or is
        /// currently hidden.
        /// </summary>
        public int FindGroupNodeIndex(AnnotationMarkup pAnnMarkup)
        {
            MarkupListItem node = this.FindGroupRootNode(pAnnMarkup);
            if (node != null)
            {
                return this._sortedListItems.IndexOf(node);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Recurses up through ParentItem, so ancestors are removed first and the given item last.
        /// A null item ends the recursion. Only the raw list and the map change.
        /// </summary>
        public void DeleteParentNodes(MarkupListItem node)
        {
            if (node == null)
            {
                return;
            }

            DeleteParentNodes(node.ParentItem);

            this.RemoveFromList(node);
        }

        #region IComparer

        // sorting

        private bool UseAlphanumericComparer(string key)
        {
            // Only Page uses the alphanumeric comparer on the raw Data values; every other key
            // uses the data item's own CompareTo.
            return key == "Page";
        }

        /// <summary>
        /// Compares one column for two items. When both have a non-null value, the comparer's
        /// result is returned, negated for descending. When only one has a value, ascending puts
        /// that item first: X present with Y absent gives -1, the reverse gives 1, and descending
        /// swaps both. If neither has a value the result is 0, so the next sort key decides.
        /// </summary>
        private int CompareProperties(MarkupListItem nodeX, MarkupListItem nodeY, string key, bool ascending)
        {
            if ((nodeX.Data.ContainsKey(key) && nodeX.Data[key] != null) &&
                (nodeX.Data[key].Data != null))
            {
                if ((nodeY.Data.ContainsKey(key) && nodeY.Data[key] != null) &&
                    (nodeY.Data[key].Data != null))
                {
                    int compare = 0;

                    if (UseAlphanumericComparer(key))
                    {
                        compare = _alphanumericComparer.Compare(nodeX.Data[key].Data, nodeY.Data[key].Data);
                    }
                    else
                    {
                        compare = nodeX.Data[key].CompareTo(nodeY.Data[key]);
                    }

                    if (!ascending)
                    {
                        return compare * -1;
                    }
                    else
                    {
                        return compare;
                    }
                }
                else
                {
                    // Y doesn't have key
                    if (!ascending)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            else if ((nodeY.Data.ContainsKey(key) && nodeY.Data[key] != null) &&
                (nodeY.Data[key].Data != null))
            {
                // X does not have key
                if (!ascending)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                // Neither have the key
                return 0;
            }
        }

        /// <summary>
        /// IComparer used by ApplySort. Items are compared through their RootItem, so a child
        /// compares equal to its root and sorts by the root's values. Sort keys are tried in order
        /// until one differs; with [(Subject, true), (Creation Date, true)], two items with Subject
        /// A are ordered by creation date. A null argument gives 0.
        /// </summary>
        public int Compare(MarkupListItem nodeX, MarkupListItem nodeY)
        {
            int compare = 0;

            if ((nodeX == null) || (nodeY == null))
                return 0;

            MarkupListItem itemX = nodeX.RootItem;
            MarkupListItem itemY = nodeY.RootItem;

            foreach (Tuple<string, bool> property in this._sortProperties)
            {
                compare = this.CompareProperties(itemX, itemY, property.Item1, property.Item2);
                if (compare != 0)
                {
                    break;
                }
            }

            return compare;
        }

        public void Sort(object parameter)
        {
            this.Sort(parameter, false);
        }

        /// <summary>
        /// Handles a column click. The same key, or an empty parameter, flips the primary
        /// direction, and a new key becomes the only sort key, ascending. ApplySort then rebuilds
        /// Items on the calling thread.
        /// </summary>
        public void Sort(object parameter, bool doSyncronous)
        {
            if (this._sorting)
            {
                return;
            }

            try
            {
                this._sorting = true;

                // ToString is called on parameter, so it must not be null; an empty string stands
                // for the current primary key.
                if (parameter.ToString() == "")
                {
                    parameter = this.PrimarySortProperty;
                }

                string key = parameter.ToString();

                if (this.PrimarySortProperty == key)
                {
                    this.PrimarySortAscending = !this.PrimarySortAscending;
                }
                else
                {
                    this.PrimarySortProperty = key;
                }

                this.ApplySort();
            }
            finally
            {
                // Reset in finally, so an exception from ApplySort does not block later sorts.
                this._sorting = false;
            }
        }

        #endregion IComparer

        #region ColumnDefinitions

        /// <summary>
        /// Checks the key of the column at position 0 in the current order, which ReOrderColumns
        /// can change. The collection must not be empty.
        /// </summary>
        public bool IsFirstColumn(string pKey)
        {
            if (_columnDefinitions[0].Key.Equals(pKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An unknown key is treated as Text.
        /// </summary>
        public MarkupListColumnType GetColumnType(string pColumnKey)
        {
            if (this._columnDefinitions.ContainsKey(pColumnKey))
            {
                return this._columnDefinitions[pColumnKey].ColumnType;
            }
            return MarkupListColumnType.Text;
        }

        /// <summary>
        /// Registers a standard column in the new collection and also in _defaultColumnDefinitions,
        /// which Filter uses. New columns are hidden and 80 wide until ShowDefaultColumns makes
        /// some visible. Keys must be unique per model, because Dictionary.Add throws on
        /// duplicates.
        /// </summary>
        protected void AddStandardColumn(MarkupColumnCollection pDefs, string pKey, MarkupListColumnType pType, string pHeader, bool bEditable)
        {
            var markupListColumnDefinition = new MarkupListColumnDefinition()
            {
                Text = pHeader,
                ColumnType = pType,
                Width = 80,
                Editable = bEditable,
                Key = pKey,
                Visible = false
            };
            pDefs.Add(markupListColumnDefinition);
            this._defaultColumnDefinitions.Add(pKey, markupListColumnDefinition);
        }

        /// <summary>
        /// Makes Subject, Page, Label, X, Y, Width and Height visible. All seven keys must exist in
        /// the collection.
        /// </summary>
        public void ShowDefaultColumns()
        {
            this._columnDefinitions["Subject"].Visible = true;
            this._columnDefinitions["Page"].Visible = true;
            this._columnDefinitions["Label"].Visible = true;
            this._columnDefinitions["X"].Visible = true;
            this._columnDefinitions["Y"].Visible = true;
            this._columnDefinitions["Width"].Visible = true;
            this._columnDefinitions["Height"].Visible = true;
            this.NotifyPropertyChanged("Columns");
        }

        /// <summary>
        /// Rebuilds the column collection in _columnDisplayOrder order, then appends unlisted
        /// columns in their existing order and skips keys that have no column. Example: order
        /// [Page, Subject] over Subject, Page, Author gives Page, Subject, Author. An empty order
        /// leaves the collection unchanged and raises no notice.
        /// </summary>
        public void ReOrderColumns()
        {
            if (this._columnDisplayOrder.Count > 0)
            {
                MarkupColumnCollection newCols = new MarkupColumnCollection();
                foreach (string key in this._columnDisplayOrder)
                {
                    if (this._columnDefinitions.ContainsKey(key))
                    {
                        newCols.Add(this._columnDefinitions[key]);
                    }
                }
                foreach (MarkupListColumnDefinition col in this._columnDefinitions)
                {
                    if (!newCols.Contains(col))
                    {
                        newCols.Add(col);
                    }
                }

                // Assigning through Columns raises the general change notice.
                this.Columns = newCols;
            }
        }

        /// <summary>
        /// Moves a column key within _columnDisplayOrder only. The column collection takes the new
        /// order when ReOrderColumns next runs, for example during a custom column rebuild.
        /// </summary>
        public void ColumnDragged(object pParam)
        {
            ColumnReorderInfo rInfo = pParam as ColumnReorderInfo;
            if (rInfo != null)
            {
                if (this._columnDisplayOrder.Contains(rInfo.Key))
                {
                    this._columnDisplayOrder.Remove(rInfo.Key);
                }

                if (this._columnDisplayOrder.Count > rInfo.NewIndex)
                {
                    this._columnDisplayOrder.Insert(rInfo.NewIndex, rInfo.Key);
                }
            }
        }

        /// <summary>
        /// Applies saved column settings. Every column is hidden first, listed keys get their
        /// stored visibility, unknown keys get a new user-defined definition of default width, and
        /// the display order becomes the list's key order. An asynchronous filtered rebuild then
        /// starts, so the Columns notice raised next can arrive before the new rows.
        /// </summary>
        public void SetColumnData(List<IColumnItem> pColumnData)
        {
            foreach (MarkupListColumnDefinition def in this._columnDefinitions)
            {
                def.Visible = false;
            }

            this._columnDisplayOrder.Clear();
            for (int i = 0; i < pColumnData.Count; i++)
            {
                IColumnItem item = pColumnData[i];
                if (this._columnDefinitions.ContainsKey(item.Key))
                {
                    _columnDefinitions[item.Key].Visible = item.Visible;
                }
                else
                {
                    MarkupListUserDefinedColumnDefinition def = new MarkupListUserDefinedColumnDefinition(item.Key, MarkupListColumnDefinition.DefaultWidth, item.Visible);
                    this._columnDefinitions.Add(def);
                }
                this._columnDisplayOrder.Add(item.Key);
            }

            this.RebuildMarkupList(this._document, true);
            this.NotifyPropertyChanged("Columns");
        }

        /// <summary>
        /// Flips the visibility of the named column. An unknown name changes nothing, but Update
        /// and the Columns notice still run.
        /// </summary>
        public void ToggleColumn(object pSender)
        {
            string strColumnName = pSender.ToString();

            if (this._columnDefinitions.ContainsKey(strColumnName))
            {
                this._columnDefinitions[strColumnName].Visible = !this._columnDefinitions[strColumnName].Visible;
            }

            this._columnDefinitions.Update();
            this.NotifyPropertyChanged("Columns");
        }

        #endregion ColumnDefinitions

        #region Filter

        public enum SummaryTypeEnum
        {
            CSV = 0,
            XML = 1,
            PDF = 2,
            Print = 3,
            XMLTOBBCLOUD = 4,
            XLSX = 5
        }

        /// <summary>
        /// Lists the distinct values of one column among the visible non-header rows as filter
        /// choices, sorted by the data items' default comparison. Rows hidden by filters or
        /// collapsed parents are not in Items and add nothing. Every visible row must have the
        /// column key.
        /// </summary>
        public List<FilterSelection> GetFilterSelections(MarkupListColumnDefinition pColumn)
        {
            List<AMarkupDataItem> tmp = new List<AMarkupDataItem>();

            foreach (MarkupListItem item in this._sortedListItems)
            {
                // Contains relies on the data items' Equals, so equal values from different rows
                // collapse into one choice.
                if (!item.IsGroupHeader && !tmp.Contains(item.Data[pColumn.Key]))
                {
                    tmp.Add(item.Data[pColumn.Key]);
                }
            }

            tmp.Sort();

            List<FilterSelection> ret = new List<FilterSelection>();

            for (int i = 0; i < tmp.Count; i++)
            {
                ret.Add(new FilterSelection() { Column = pColumn, Data = tmp[i] });
            }

            return ret;
        }

        /// <summary>
        /// Applies one filter choice. It marks the column filtered and builds a MarkupFilter from
        /// the latest state for status items, or from the raw value otherwise. It then starts a
        /// filtered asynchronous rebuild. RefreshView runs right away and again when the rebuild's
        /// ApplySort finishes.
        /// </summary>
        public void DoFilter(object pParam)
        {
            FilterSelection fSel = pParam as FilterSelection;
            if (fSel != null)
            {
                // ColumnsFiltered is keyed by the column definition, and HasFilter is set on the
                // definition itself as well.
                this.FilterInfo.ColumnsFiltered[fSel.Column] = true;
                fSel.Column.HasFilter = true;
                MarkupFilter filter;

                if (fSel.Data is MarkupStatusHistoryDataItem)
                {
                    filter = new MarkupFilter(((MarkupStatusHistoryDataItem)fSel.Data).StateLatest);
                }
                else
                {
                    filter = new MarkupFilter(((AMarkupDataItem)fSel.Data).Data);
                }
                this.FilterInfo.SetFilter3(fSel.Column, filter);
                this.RebuildMarkupList(this._document, true);
                if (this.RefreshView != null)
                {
                    this.RefreshView();
                }
            }
        }

        /// <summary>
        /// Wrapper used by ApplyFilter: any exception is reported and the item counts as not
        /// filtered, so it stays visible.
        /// </summary>
        public bool Filter(DradeZa.Document document, MarkupListItem item)
        {
            try
            {
                return this.Filter(document, item, null);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true when the item should be hidden. FilterAll hides everything; otherwise the
        /// first filtered column whose MarkupFilter returns true for the item's value hides it.
        /// pIgnoreColumn, compared by reference, skips one column, and a null item returns false.
        /// Most values are recomputed from the annotation rather than read from Data.
        /// </summary>
        public bool Filter(DradeZa.Document document, MarkupListItem item, MarkupListColumnDefinition pIgnoreColumn)
        {
            if (item == null)
                return false;

            if (FilterInfo.FilterAll)
                return true;

            //The checks are sorted by the probability of the user using them.
            //The items the user is more likely to search on are first.
            if (pIgnoreColumn != this._defaultColumnDefinitions["Subject"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Subject"]))
            {
                // Subject is tested against GroupSubject. A filtered Subject column with no filter
                // object does not hide the item.
                MarkupFilter Subject =
                    FilterInfo.GetFilter3(this._defaultColumnDefinitions["Subject"]);
                // for grouped annotations get subject from group root
                //      (group root's subject can be different from the item subject)
                if (Subject != null && Subject.Filter(item.GroupSubject))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Page"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Page"]))
            {
                // Page is tested on its label text and Page Index on the one-based number, the
                // same values the two columns display.
                string pageNum = item.Annotation.Page.PageLabel(true);
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Page"]).Filter(pageNum))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Page Index"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Page Index"]))
            {
                decimal pageNum = item.Annotation.Page.Index + 1;
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Page Index"]).Filter(pageNum))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Lock"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Lock"]))
            {
                // A read-only annotation counts as locked for this filter.
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Lock"]).Filter(item.Annotation.Locked || item.Annotation.ReadOnly))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Status"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Status"]))
            {
                // Status is compared by display text. The latest state is translated through its
                // state model, or the raw state name is used when the model is missing. With no
                // state, the default state of the preferred state model is used, or an empty
                // string when that model is missing.
                AnnotationText an = item.Annotation.StateLatest;
                //Use the UI string version of the state.
                string state = "";
                if (an != null)
                {
                    // Check the state an annotation is relative to.
                    var anModel = ((DocObject)item.Annotation).Document.StateModels[an.StateModel];
                    state = anModel != null ? anModel.LookupUIText(an.State) : an.State;
                }
                else
                {
                    // Check the active state model if there's no state data on annot.
                    string stateModel = APreferences.Keg.DefaultStateModel;
                    var docModel = ((DocObject)item.Annotation).Document.StateModels[stateModel];
                    state = docModel != null ? docModel.LookupUIText(docModel.DefaultState) : string.Empty;
                }

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Status"]).Filter(state))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Checkmark"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Checkmark"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Checkmark"]).Filter(item.Annotation.Checked))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Author"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Author"]))
            {
                // Author is matched against the annotation's Title.
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Author"]).Filter(item.Annotation.Title))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Date"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Date"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Date"]).Filter(item.Annotation.ModDate))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Creation Date"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Creation Date"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Creation Date"]).Filter(item.Annotation.CreationDate))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Color"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Color"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Color"]).Filter(item.Annotation.FilterColor))
                    return true;
            }

            // Layout strings are computed on demand and shared between paired columns. X and Y,
            // X_Center and Y_Center, and Width and Height each compute their values once when both
            // columns of a pair are filtered.
            string xVal = null;
            string yVal = null;
            string xCenterValue = null;
            string yCenterValue = null;

            if (pIgnoreColumn != this._defaultColumnDefinitions["X"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["X"]))
            {
                GetLayoutLocationDisplay(item.Annotation, out xVal, out yVal);
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["X"]).Filter(xVal))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Y"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Y"]))
            {
                if (xVal == null)
                {
                    GetLayoutLocationDisplay(item.Annotation, out xVal, out yVal);
                }
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Y"]).Filter(yVal))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["X_Center"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["X_Center"]))
            {
                GetLayoutLocationCenterDisplay(item.Annotation, out xCenterValue, out yCenterValue);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["X_Center"]).Filter(xCenterValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Y_Center"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Y_Center"]))
            {
                if (xCenterValue == null)
                {
                    GetLayoutLocationCenterDisplay(item.Annotation, out xCenterValue, out yCenterValue);
                }

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Y_Center"]).Filter(yCenterValue))
                    return true;
            }

            string widthValue = null;
            string heightValue = null;

            if (pIgnoreColumn != this._defaultColumnDefinitions["Width"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Width"]))
            {
                GetLayoutSizeDisplay(item.Annotation, out widthValue, out heightValue);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Width"]).Filter(widthValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Height"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Height"]))
            {
                if (widthValue == null)
                {
                    GetLayoutSizeDisplay(item.Annotation, out widthValue, out heightValue);
                }

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Height"]).Filter(heightValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Comments"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Comments"]))
            {
                // Comments are matched against the full Contents, whatever the rich text
                // preference.
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Comments"]).Filter(item.Annotation.Contents))
                    return true;
            }

            //filter the length column
            if (pIgnoreColumn != this._defaultColumnDefinitions["Length"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Length"]))
            {
                string unitMeasureLength;
                float fltMeasureLength;
                int unitHundredsLength;
                MarkupData.GetMeasureLength(item.Annotation, out unitMeasureLength, out fltMeasureLength, out unitHundredsLength);
                var lengthValue = new DecimalValue(fltMeasureLength, MeasureUnitHelper.FindMatchingUnit(unitMeasureLength, MeasureUnitHelper.TargetMeasureUnits), unitHundredsLength);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Length"]).Filter(lengthValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Measurement Width"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Measurement Width"]))
            {
                string widthUnit;
                float fltMeasureWidth;
                int unitHundredsWidth;
                MarkupData.GetMeasureWidthOrHeight(item.Annotation, true, out widthUnit, out fltMeasureWidth, out unitHundredsWidth);
                var measureWidthValue = new DecimalValue(fltMeasureWidth, MeasureUnitHelper.FindMatchingUnit(widthUnit, MeasureUnitHelper.TargetMeasureUnits), unitHundredsWidth);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Measurement Width"]).Filter(measureWidthValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Measurement Height"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Measurement Height"]))
            {
                string heightUnit;
                float fltMeasureHeight;
                int unitHundredsHeight;
                MarkupData.GetMeasureWidthOrHeight(item.Annotation, false, out heightUnit, out fltMeasureHeight, out unitHundredsHeight);
                var measureHeightValue = new DecimalValue(fltMeasureHeight, MeasureUnitHelper.FindMatchingUnit(heightUnit, MeasureUnitHelper.TargetMeasureUnits), unitHundredsHeight);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Measurement Height"]).Filter(measureHeightValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["RiseDrop"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["RiseDrop"]))
            {
                string unitRiseDrop;
                float fltRiseDrop;
                int unitHundredsRiseDrop;
                MarkupData.GetMeasureRiseDrop(item.Annotation, out unitRiseDrop, out fltRiseDrop, out unitHundredsRiseDrop);
                var riseDropValue = new DecimalValue(fltRiseDrop, MeasureUnitHelper.FindMatchingUnit(unitRiseDrop, MeasureUnitHelper.TargetMeasureUnits), unitHundredsRiseDrop);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["RiseDrop"]).Filter(riseDropValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Slope"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Slope"]))
            {
                MarkupFilter filter = FilterInfo.GetFilter3(this._defaultColumnDefinitions["Slope"]);
                var annot = item.Annotation;
                // With the Slope column filtered, annotations that do not support slope are hidden
                // without consulting the filter.
                if (!item.Annotation.SupportsSlope)
                {
                    return true;
                }

                if (filter.Filter(FilterUtilities.GetSlopeFilterValue(annot)))
                    return true;
            }

            //filter the area
            if (pIgnoreColumn != this._defaultColumnDefinitions["Area"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Area"]))
            {
                string unitMeasureArea;
                float fltMeasureArea;
                int unitHundredsArea;
                MarkupData.GetMeasureArea(item.Annotation, out unitMeasureArea, out fltMeasureArea, out unitHundredsArea);
                var areaValue = new DecimalValue(fltMeasureArea, MeasureUnitHelper.FindMatchingUnit(unitMeasureArea, MeasureUnitHelper.AreaMeasureUnits), unitHundredsArea);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Area"]).Filter(areaValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Wall Area"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Wall Area"]))
            {
                string unitWallArea;
                float fltMeasureWallArea;
                int unitHundredsWallArea;
                MarkupData.GetMeasureWallArea(item.Annotation, out unitWallArea, out fltMeasureWallArea, out unitHundredsWallArea);
                var wallAreaValue = new DecimalValue(fltMeasureWallArea, MeasureUnitHelper.FindMatchingUnit(unitWallArea, MeasureUnitHelper.AreaMeasureUnits), unitHundredsWallArea);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Wall Area"]).Filter(wallAreaValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Volume"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Volume"]))
            {
                string unitMeasureVolume;
                float fltMeasureVolume;
                int unitHundredsVolume;
                MarkupData.GetMeasureVolume(item.Annotation, out unitMeasureVolume, out fltMeasureVolume, out unitHundredsVolume);
                var volumeValue = new DecimalValue(fltMeasureVolume, MeasureUnitHelper.FindMatchingUnit(unitMeasureVolume, MeasureUnitHelper.VolumeMeasureUnits), unitHundredsVolume);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Volume"]).Filter(volumeValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Count"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Count"]))
            {
                string unitMeasureCount;
                float fltMeasureCount;
                int unitNoHundredsCount;
                MarkupData.GetMeasureCount(item.Annotation, out unitMeasureCount, out fltMeasureCount, out unitNoHundredsCount);
                var countValue = new DecimalValue(fltMeasureCount, null, unitNoHundredsCount);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Count"]).Filter(countValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Measurement"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Measurement"]))
            {
                string units;
                float value;
                int hundreds;
                MarkupData.GetMeasure(item.Annotation, out units, out value, out hundreds);
                MeasureUnit unit = MeasureUnitHelper.FindMatchingUnit(units, MeasureUnitHelper.TargetMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(units, MeasureUnitHelper.AreaMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(units, MeasureUnitHelper.VolumeMeasureUnits);
                var measurementValue = new DecimalValue(value, unit, hundreds);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Measurement"]).Filter(measurementValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Label"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Label"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Label"]).Filter(item.Annotation.Label))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Sequence"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Sequence"]))
            {
                MarkupFilter filter = FilterInfo.GetFilter3(this._defaultColumnDefinitions["Sequence"]);
                string sequence = string.Empty;
                NORLANIASequenceItem seq = item.Annotation.Sequence;
                if (seq != null)
                {
                    int sequenceIndex = item.Annotation.SequenceIndex;
                    if (sequenceIndex >= 0)
                    {
                        // The sequence text is formatted without the digit count, and a negative
                        // index gives an empty string, as in FillNodeData.
                        sequence = seq.Format(sequenceIndex);
                    }
                }

                if (filter.Filter(sequence))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["View3D"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["View3D"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["View3D"]).Filter(item.Annotation.View3DName))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Layer"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Layer"]))
            {
                // Layer is matched against GetOptionalContentGroup, while the Layer column
                // displays GetLayerName.
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Layer"]).Filter(item.Annotation.GetOptionalContentGroup()))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Legend"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Legend"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Legend"]).Filter(item.Annotation.ContainingLegendTitle))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Space"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Space"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Space"]).Filter(item.Annotation.GetSpace()))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Capture"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Capture"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Capture"]).Filter((item.Annotation.Attachments.Count > 0)))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Depth"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Depth"]))
            {
                string depthUnit;
                float fltMeasureDepth;
                int precisionMeasureDepth;
                MarkupData.GetMeasureDepth(item.Annotation, out depthUnit, out fltMeasureDepth, out precisionMeasureDepth);
                var depthValue = new DecimalValue(fltMeasureDepth, MeasureUnitHelper.FindMatchingUnit(depthUnit, MeasureUnitHelper.TargetMeasureUnits), precisionMeasureDepth);

                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Depth"]).Filter(depthValue))
                    return true;
            }

            if (pIgnoreColumn != this._defaultColumnDefinitions["Units"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["Units"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["Units"]).Filter(item.Annotation.FormattedMeasureUnit))
                    return true;
            }

            // Evaluated only when a File Name entry has been registered in the default columns,
            // which LoadColumns here does not do. The value tested is the row's File Name data as
            // text, or an empty string.
            if (_defaultColumnDefinitions.ContainsKey("File Name") && pIgnoreColumn != this._defaultColumnDefinitions["File Name"] && FilterInfo.IsColumnFiltered(this._defaultColumnDefinitions["File Name"]))
            {
                if (FilterInfo.GetFilter3(this._defaultColumnDefinitions["File Name"]).Filter(item.Data.ContainsKey("File Name") ? item.Data["File Name"].ToString() : ""))
                    return true;
            }

            //Filter user defined columns
            foreach (MarkupListUserDefinedColumnDefinition colDef in this._columnDefinitions.OfType<MarkupListUserDefinedColumnDefinition>().Where(i => i != pIgnoreColumn && this.FilterInfo.IsColumnFiltered(i)))
            {
                MarkupFilter filter = FilterInfo.GetFilter3(colDef);
                object val = "";
                if (item.Data.ContainsKey(colDef.Key))
                {
                    // User-defined columns test the row's stored data item through
                    // GetFilterObject, or an empty string when the row has no value for the
                    // column.
                    val = item.Data[colDef.Key].GetFilterObject();
                }

                if (filter.Filter(val))
                    return true;
            }

            // No filtered column matched, so the item stays visible.
            return false;
        }

        /// <summary>
        /// Returns true only when a document is loaded, filtering is enabled, the Author column is
        /// filtered and its filter returns false for the given author; every other case returns
        /// false.
        /// </summary>
        public bool IsFilteredByAuthor(string pAuthor)
        {
            if (this._document == null)
            {
                return false;
            }

            if (!this.FilterInfo.FilteringEnabled)
            {
                return false;
            }

            if (!this.FilterInfo.IsColumnFiltered(this._columnDefinitions["Author"]))
            {
                return false;
            }

            if (this.FilterInfo.GetFilter3(this._columnDefinitions["Author"]).Filter(pAuthor))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Switches between no filtering and an Author-only filter for one author. Both branches
        /// first clear every existing column filter, and both end with an asynchronous filtered
        /// rebuild.
        /// </summary>
        public void FilterByAuthorToggle(string pAuthor)
        {
            if (this._document == null)
            {
                return;
            }

            if (this.IsFilteredByAuthor(pAuthor))
            {
                this.FilterInfo.Clear();
                this.FilterInfo.FilteringEnabled = false;
            }
            else
            {
                this.FilterInfo.Clear();

                //set filter for author
                this.FilterInfo.FilteringEnabled = true;
                this.FilterInfo.ColumnsFiltered[this._columnDefinitions["Author"]] = true;
                MarkupFilter filter = new MarkupFilter(pAuthor);
                this.FilterInfo.SetFilter3(this._columnDefinitions["Author"], filter);
            }

            this.RebuildMarkupList(this._document, true);
            if (this.RefreshView != null)
            {
                this.RefreshView();
            }
        }

        /// <summary>
        /// Clears all column filters and rebuilds; without a document nothing happens.
        /// </summary>
        public void ClearFilters()
        {
            if (this._document != null)
            {
                this.FilterInfo.Clear();
                this.RebuildMarkupList(this._document, true);
                if (this.RefreshView != null)
                {
                    this.RefreshView();
                }
            }
        }

        /// <summary>
        /// For every raw item with an annotation, updates the Space value when the annotation now
        /// reports a different space. SetData is used so the item can announce the change. Items
        /// are neither refiltered nor resorted.
        /// </summary>
        public void RefreshSpaces()
        {
            foreach (var item in this._rawListItems)
            {
                var annot = item.Annotation;
                if (annot != null)
                {
                    string spaceOld = "";
                    if (item.Data.ContainsKey("Space"))
                    {
                        spaceOld = item.Data["Space"].Data.ToString();
                    }

                    string spaceNew = annot.GetSpace();
                    if (spaceNew != spaceOld)
                    {
                        item.SetData("Space", new MarkupTextDataItem(spaceNew, this.Columns["Space"]));
                    }
                }
            }
        }

        /// <summary>
        /// Same as RefreshSpaces, but limited to items whose annotation is on the given page,
        /// compared by reference.
        /// </summary>
        public void RefreshSpaces(Page pPage)
        {
            foreach (var item in this._rawListItems)
            {
                var annot = item.Annotation;
                if (annot != null && pPage == annot.Page)
                {
                    string spaceOld = "";
                    if (item.Data.ContainsKey("Space"))
                    {
                        spaceOld = item.Data["Space"].Data.ToString();
                    }

                    string spaceNew = annot.GetSpace();
                    if (spaceNew != spaceOld)
                    {
                        item.SetData("Space", new MarkupTextDataItem(spaceNew, this.Columns["Space"]));
                    }
                }
            }
        }

        /// <summary>
        /// Updates the View3D value of each raw item with an annotation when its view name has
        /// changed. Like RefreshSpaces, it does not refilter or resort.
        /// </summary>
        public void RefreshView3D()
        {
            foreach (var item in this._rawListItems)
            {
                var annot = item.Annotation;
                if (annot != null)
                {
                    string viewOld = "";
                    if (item.Data.ContainsKey("View3D"))
                    {
                        viewOld = item.Data["View3D"].Data.ToString();
                    }

                    string viewNew = annot.View3DName;
                    if (viewNew != viewOld)
                    {
                        item.SetData("View3D", new MarkupTextDataItem(viewNew, this.Columns["View3D"]));
                    }
                }
            }
        }

        public void GetData(AnnotationMarkup pAnnMarkup, string pKey, bool pGetGroupDataIfAvailable, out string pColumnName, out string pMarkupData)
        {
            pColumnName = "";
            pMarkupData = "";
        }

        #endregion Filter

        #endregion Left Over Junk

        #endregion Unsorted

        #region DataModel Loading

        /// <summary>
        /// Creates the standard columns in their default order, all hidden at first, replaces the
        /// column collection, and then shows the default set. Every standard key that FillNodeData,
        /// FillGroupData and Filter read is registered here. It is virtual and both constructors
        /// call it before any document is loaded.
        /// </summary>
        protected virtual void LoadColumns()
        {
            MarkupColumnCollection dNewColDefs = new MarkupColumnCollection();

            AddStandardColumn(dNewColDefs, "Subject", MarkupListColumnType.Text, CoreLoc.Translated.StrSubject, true);
            AddStandardColumn(dNewColDefs, "Page", MarkupListColumnType.Text, CoreLoc.Translated.StrPageLabel, false);
            AddStandardColumn(dNewColDefs, "Page Index", MarkupListColumnType.Number, CoreLoc.Translated.StrPageIndex, false);
            AddStandardColumn(dNewColDefs, "Lock", MarkupListColumnType.CheckBox, CoreLoc.Translated.StrLock, true);
            AddStandardColumn(dNewColDefs, "Status", MarkupListColumnType.Choice, CoreLoc.Translated.StrStatus, true);
            AddStandardColumn(dNewColDefs, "Checkmark", MarkupListColumnType.CheckBox, CoreLoc.Translated.StrCheckmark, true);
            AddStandardColumn(dNewColDefs, "Author", MarkupListColumnType.Text, CoreLoc.Translated.StrAuthor, true);
            AddStandardColumn(dNewColDefs, "Date", MarkupListColumnType.Text, CoreLoc.Translated.StrColumnDate, false);
            AddStandardColumn(dNewColDefs, "Creation Date", MarkupListColumnType.Text, CoreLoc.Translated.StrCreationDate, false);
            AddStandardColumn(dNewColDefs, "Color", MarkupListColumnType.Color, CoreLoc.Translated.StrBlendModeColor, true);
            AddStandardColumn(dNewColDefs, "X", MarkupListColumnType.Text, "X", false);
            AddStandardColumn(dNewColDefs, "Y", MarkupListColumnType.Text, "Y", false);
            AddStandardColumn(dNewColDefs, "X_Center", MarkupListColumnType.Text, CoreLoc.Translated.StrXCenter, false);
            AddStandardColumn(dNewColDefs, "Y_Center", MarkupListColumnType.Text, CoreLoc.Translated.StrYCenter, false);
            AddStandardColumn(dNewColDefs, "Width", MarkupListColumnType.Text, CoreLoc.Translated.StrDocumentWidth, false);
            AddStandardColumn(dNewColDefs, "Height", MarkupListColumnType.Text, CoreLoc.Translated.StrDocumentHeight, false);
            AddStandardColumn(dNewColDefs, "Comments", MarkupListColumnType.Text, CoreLoc.Translated.StrComments, false);
            AddStandardColumn(dNewColDefs, "Length", MarkupListColumnType.Measure, CoreLoc.Translated.StrLength, false);
            AddStandardColumn(dNewColDefs, "Measurement Width", MarkupListColumnType.Measure, CoreLoc.Translated.StrWidth, false);
            AddStandardColumn(dNewColDefs, "Measurement Height", MarkupListColumnType.Measure, CoreLoc.Translated.StrHeight, false);
            AddStandardColumn(dNewColDefs, "RiseDrop", MarkupListColumnType.Measure, CoreLoc.Translated.StrRiseDrop, false);
            AddStandardColumn(dNewColDefs, "Slope", MarkupListColumnType.Number, CoreLoc.Translated.StrSlope, true);
            AddStandardColumn(dNewColDefs, "Units", MarkupListColumnType.Text, CoreLoc.Translated.StrUnit, false);
            AddStandardColumn(dNewColDefs, "Area", MarkupListColumnType.Measure, CoreLoc.Translated.StrArea, false);
            AddStandardColumn(dNewColDefs, "Wall Area", MarkupListColumnType.Measure, CoreLoc.Translated.StrWallArea, false);
            AddStandardColumn(dNewColDefs, "Depth", MarkupListColumnType.Number, CoreLoc.Translated.StrDepth, true);
            AddStandardColumn(dNewColDefs, "Volume", MarkupListColumnType.Measure, CoreLoc.Translated.StrVolume, false);
            AddStandardColumn(dNewColDefs, "Count", MarkupListColumnType.Number, CoreLoc.Translated.StrCount, false);
            AddStandardColumn(dNewColDefs, "Measurement", MarkupListColumnType.Measure, CoreLoc.Translated.StrMeasurement, false);
            AddStandardColumn(dNewColDefs, "Label", MarkupListColumnType.Text, CoreLoc.Translated.StrLabel, false);
            AddStandardColumn(dNewColDefs, "Sequence", MarkupListColumnType.Text, CoreLoc.Translated.StrSequence, false);
            AddStandardColumn(dNewColDefs, "View3D", MarkupListColumnType.Text, CoreLoc.Translated.Str3DView, false);
            AddStandardColumn(dNewColDefs, "Layer", MarkupListColumnType.Layer, CoreLoc.Translated.StrLayer, false);
            AddStandardColumn(dNewColDefs, "Legend", MarkupListColumnType.Text, CoreLoc.Translated.StrFeatureMarkupLegend, false);
            AddStandardColumn(dNewColDefs, "Space", MarkupListColumnType.Text, CoreLoc.Translated.StrSpace, false);
            AddStandardColumn(dNewColDefs, "Capture", MarkupListColumnType.Capture, CoreLoc.Translated.StrCapture, true);

            // Assigned to the field directly, so the replacement itself raises no notice;
            // ShowDefaultColumns raises the Columns notice next.
            this._columnDefinitions = dNewColDefs;

            this.ShowDefaultColumns();
        }

        #endregion DataModel Loading
    }
}
