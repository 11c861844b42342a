/*
 * Models one page entry in a page set view and keeps its document file name, page index, label,
 * category and tags. UpdatePosition lays out the item's rectangles in either a thumbnail layout or
 * a single list row, and Draw paints those rectangles. HitTest, SelectAt, UpdateMouseOver and
 * HandleStackArrowClick all read those rectangles, so UpdatePosition has to run before any of
 * them, and OffsetY only shifts what it produced. The owning PageSetBEXFile is shared by every
 * item and supplies sort and display settings, fonts, documents and pages. When that file stacks
 * addenda, an item holds its own copy of a stack list plus an index that chooses the member on
 * show, and an index equal to the list count means the item itself is on show.
 */
namespace Mirilix.Framework.Tabs.PageSet {
    public class PageSetItem : System.IComparable<PageSetItem> {
        protected const int PAGE_LABEL_SPACING = 4;
        /// <summary>
        /// Format for page labels in the thumbnail layout, and the base format that MeasureLabel
        /// uses for page label sizes.
        /// </summary>
        protected static System.Windows.Forms.TextFormatFlags PAGE_FORMAT;
        private static System.Windows.Forms.TextFormatFlags DOCUMENT_LABEL_FORMAT;
        private static System.Windows.Forms.TextFormatFlags LISTVIEW_PAGE_FORMAT;
        protected static System.Windows.Forms.TextFormatFlags LISTVIEW_DOCUMENT_FORMAT;
        /// <summary>
        /// Size of "8888" in the font given to InitLabelSize. MeasureLabel uses its width as the
        /// minimum label width, and until InitLabelSize runs it stays empty, so no minimum applies.
        /// </summary>
        protected static System.Drawing.Size LABEL_SIZE;
        /// <summary>
        /// Owning page set file. Sorting, category mode, addendum and previous-revision actions,
        /// fonts, documents and pages are all read through it each time they are needed.
        /// </summary>
        protected PageSetBEXFile m_oPageSetBEXFile;
        protected string m_sCategory;
        /// <summary>
        /// Primary sort key when categories are active: CompareCategory orders by this value before
        /// anything else.
        /// </summary>
        protected int m_iCategoryIndex;
        /// <summary>
        /// Marks an item that stands for a category header rather than a page. Such an item sorts
        /// before the pages with the same category index and never counts as a selected page.
        /// </summary>
        protected bool m_bCategoryItem;
        /// <summary>
        /// When false, HitTest and SelectAt in stack mode return null, and SelectAt returns null in
        /// every mode.
        /// </summary>
        public bool m_bIsVisible;
        /// <summary>
        /// Set by MarkDirty when a draw finds that the document's pages no longer match the items
        /// for its file; Initialize clears it.
        /// </summary>
        private bool m_bIsDirty;
        /// <summary>
        /// Reentrancy guard for Draw. It is false only while DrawItem is running.
        /// </summary>
        private bool m_bDrawEnabled;
        public bool m_bCanBatchMatch;
        /// <summary>
        /// Page size in page units, where -1 means not known yet. UpdatePosition then reads the
        /// size from the Page and keeps it.
        /// </summary>
        private float m_fPageWidth;
        private float m_fPageHeight;
        /// <summary>
        /// Index of the page within its document, or -1 from the protected constructor.
        /// </summary>
        private int m_iPageIndex;
        private string m_sPageLabel;
        private string m_sFileName;
        /// <summary>
        /// Key for grouping revisions. CompareTo sorts on it first, and CheckPreviousRevision
        /// requires it to be equal between two items.
        /// </summary>
        private string m_sMatchKey;
        /// <summary>
        /// Key of the addendum stack this item belongs to. Items with an equal key are compared in
        /// ascending order inside a stack.
        /// </summary>
        private string m_sStackKey;
        private bool m_bIsAddendum;
        private bool m_bIsPreviousRevision;
        /// <summary>
        /// Position in m_oStack of the member on show. A value equal to m_oStack.Count means this
        /// item itself, and the value is -1 until SetStack runs.
        /// </summary>
        private int m_iStackIndex;
        /// <summary>
        /// This item's own copy of its stack list, made by SetStack; null when the item has no
        /// stack.
        /// </summary>
        private System.Collections.Generic.List<PageSetItem> m_oStack;
        /// <summary>
        /// Arrow tips and click boxes for stepping through a stack. UpdatePosition fills them only
        /// for addenda in Stack mode and leaves them empty otherwise, so their Contains tests fail.
        /// </summary>
        private System.Drawing.Point m_oPrevArrowPoint;
        private System.Drawing.Point m_oNextArrowPoint;
        private System.Drawing.Rectangle m_oPrevArrowBox;
        private System.Drawing.Rectangle m_oNextArrowBox;
        private bool m_bMouseOverPrev;
        private bool m_bMouseOverNext;
        /// <summary>
        /// Layout rectangles in unscrolled content coordinates. Draw subtracts the scroll offset
        /// from copies and never from these fields.
        /// </summary>
        private System.Drawing.Rectangle m_oThumbnailBox;
        protected System.Drawing.Rectangle m_oSelectionBox;
        private System.Drawing.Rectangle m_oPageImageBox;
        private System.Drawing.Rectangle m_oPageLabelBox;
        private System.Drawing.Rectangle m_oDocumentLabelBox;
        private PageSetItemImageCache m_oImageCache;
        /// <summary>
        /// Written by MeasureLabel through its out parameter whenever UpdatePosition measures a
        /// label.
        /// </summary>
        private bool m_bPageLabelTruncated;
        private bool m_bDocumentLabelTruncated;
        protected bool m_bSelected;
        protected bool m_bMouseOver;
        /// <summary>
        /// A previewed item counts as hovered in list view (see UpdateMouseOver).
        /// </summary>
        private bool m_bPreviewed;
        /// <summary>
        /// Every shared format is single line and shows &amp; literally. The thumbnail page label
        /// is centred horizontally, the list formats are centred vertically with an end ellipsis,
        /// and the list page format is right aligned.
        /// </summary>
        static PageSetItem() {
            PAGE_FORMAT = System.Windows.Forms.TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.NoClipping | System.Windows.Forms.TextFormatFlags.NoPrefix | System.Windows.Forms.TextFormatFlags.SingleLine | System.Windows.Forms.TextFormatFlags.WordEllipsis;
            DOCUMENT_LABEL_FORMAT = System.Windows.Forms.TextFormatFlags.NoClipping | System.Windows.Forms.TextFormatFlags.NoPrefix | System.Windows.Forms.TextFormatFlags.SingleLine | System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.WordEllipsis;
            LISTVIEW_PAGE_FORMAT = System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.NoPrefix | System.Windows.Forms.TextFormatFlags.Right | System.Windows.Forms.TextFormatFlags.SingleLine | System.Windows.Forms.TextFormatFlags.VerticalCenter;
            LISTVIEW_DOCUMENT_FORMAT = System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.NoPrefix | System.Windows.Forms.TextFormatFlags.SingleLine | System.Windows.Forms.TextFormatFlags.VerticalCenter;
        }
        /// <summary>
        /// Measures "8888" without a size limit using PAGE_FORMAT. The result becomes the minimum
        /// label width for every item, since LABEL_SIZE is static.
        /// </summary>
        internal static void InitLabelSize(System.Drawing.Graphics pGraphics, System.Drawing.Font pFont) {
            LABEL_SIZE = System.Windows.Forms.TextRenderer.MeasureText(pGraphics, "8888", pFont, System.Drawing.Size.Empty, PAGE_FORMAT);
        }
        private bool m_bDrawFileName = true;
        private bool m_bDrawPageLabel = true;
        /// <summary>The tags of the page.</summary>
        private System.Collections.Generic.List<DradeZa.Tags.Tag> _tags;
        /// <summary>Gets the Tags of this item.</summary>
        public System.Collections.Generic.List<DradeZa.Tags.Tag> Tags {
            // Reading never returns null: an empty list is created on the first read, and again
            // after a null has been assigned.
            get {
                if (_tags == null)
                    _tags = new System.Collections.Generic.List<DradeZa.Tags.Tag>();
                return _tags;
            }
            set { _tags = value; }
        }
        /// <summary>
        /// Gets first Tag of the page by tag id
        /// </summary>
        public DradeZa.Tags.Tag GetTag(DradeZa.Tags.TagId id) {
            // Linear scan of Tags that yields the first tag with a matching ID, or the default
            // value when none matches, which SheetNumberTag checks against null.
            return System.Linq.Enumerable.FirstOrDefault(Tags, t => t.ID == id);
        }
        /// <summary>Gets the Sheet Number for this document: the text of its sheet number tag, or empty without one.</summary>
        public string SheetNumberTag {
            get {
                var tag = GetTag(DradeZa.Tags.TagId.SheetNumber);
                if (tag == null) return string.Empty;
                return tag.ToString();
            }
        }
        /// <summary>
        /// Determines whether the tag already exists in the tags of the PageSet Item
        /// </summary>
        public bool HasTag(DradeZa.Tags.TagId id) {
            // True when any tag in Tags has the given ID. It is false for an empty list.
            return System.Linq.Enumerable.Any(Tags, t => t.ID == id);
        }
        /// <summary>
        /// Determines whether a tag of the tag's key already exists in the tags of the PageSet Item
        /// </summary>
        public bool HasTag(DradeZa.Tags.Tag tag) {
            // Matches on Key rather than on ID or identity. With an empty tag list the lambda
            // never runs, so the result is false.
            return System.Linq.Enumerable.Any(Tags, t => t.Key == tag.Key);
        }
        /// <summary>
        /// Used by derived items. It sets only the index and the strings before Initialize, so the
        /// category, page and tags stay unset.
        /// </summary>
        protected PageSetItem() {
            m_iPageIndex = -1;
            m_sPageLabel = string.Empty;
            m_sFileName = string.Empty;
            Initialize();
        }
        /// <summary>
        /// A default of -1 or null means the value comes from the page or the document. For
        /// example, pPageIndex -1 takes pPage.Index and a null pPageLabel takes
        /// pPage.PageLabel(true).
        /// </summary>
        public PageSetItem(PageSetBEXFile pPageSetBEXFile, PageSetDocument pPageSetDocument, DradeZa.Page pPage, int pPageIndex = -1, string pPageLabel = null, string pFileName = null, string pCategory = null, int pCategoryIndex = -1, float pPageWidth = -1f, float pPageHeight = -1f) {
            m_oPageSetBEXFile = pPageSetBEXFile;
            m_iPageIndex = pPageIndex == -1 ? pPage.Index : pPageIndex;
            m_sPageLabel = pPageLabel == null ? pPage.PageLabel(true) : pPageLabel;
            // Assigns the page's own tag list by reference, so adding a tag through Tags also
            // changes the page's list.
            if (pPage != null && pPage.Tags != null) {
                _tags = pPage.Tags;
            }
            // File name choice: a non-empty pFileName wins, then the document's DMS remote file
            // path, then the page set document's file name.
            if (!string.IsNullOrEmpty(pFileName)) {
                m_sFileName = pFileName;
            } else if (pPage.Document.DMSDocument != null) {
                m_sFileName = pPage.Document.DMSDocument.RemoteFilePath;
            } else {
                m_sFileName = pPageSetDocument.FileName;
            }
            // A null category or a -1 category index falls back to the page set document's values.
            m_sCategory = pCategory == null ? pPageSetDocument.Category : pCategory;
            m_iCategoryIndex = pCategoryIndex == -1 ? pPageSetDocument.CategoryIndex : pCategoryIndex;
            m_bCategoryItem = false;
            // Initialize resets the page size to -1, so the passed width and height are assigned
            // only after it; in the other order they would be lost.
            Initialize();
            m_fPageWidth = pPageWidth;
            m_fPageHeight = pPageHeight;
        }
        /// <summary>
        /// Calls Initialize first, so none of the values assigned after it are overwritten.
        /// m_bCategoryItem keeps its default of false.
        /// </summary>
        public PageSetItem(PageSetBEXFile pPageSetBEXFile, int pPageIndex, string pLabel, string pFileName, string pCategory, int pCategoryIndex, float pPageWidth, float pPageHeight) {
            Initialize();
            m_oPageSetBEXFile = pPageSetBEXFile;
            m_iPageIndex = pPageIndex;
            m_sPageLabel = pLabel;
            m_sFileName = pFileName;
            m_sCategory = pCategory;
            m_iCategoryIndex = pCategoryIndex;
            m_fPageWidth = pPageWidth;
            m_fPageHeight = pPageHeight;
        }
        /// <summary>
        /// Resets stack, layout, selection and flag state and gives the item a new image cache
        /// bound to this item. It leaves the index, label, file name, category, tags, hover,
        /// preview and thumbnail box as they are.
        /// </summary>
        private void Initialize() {
            m_bIsAddendum = false;
            m_bIsPreviousRevision = false;
            m_iStackIndex = -1;
            m_oStack = null;
            m_oPrevArrowPoint = System.Drawing.Point.Empty;
            m_oNextArrowPoint = System.Drawing.Point.Empty;
            m_oPrevArrowBox = System.Drawing.Rectangle.Empty;
            m_oNextArrowBox = System.Drawing.Rectangle.Empty;
            m_bMouseOverPrev = false;
            m_bMouseOverNext = false;
            m_oSelectionBox = System.Drawing.Rectangle.Empty;
            m_oPageImageBox = System.Drawing.Rectangle.Empty;
            m_oPageLabelBox = System.Drawing.Rectangle.Empty;
            m_oDocumentLabelBox = System.Drawing.Rectangle.Empty;
            m_oImageCache = new PageSetItemImageCache(this);
            m_bSelected = false;
            m_bIsVisible = true;
            m_bIsDirty = false;
            m_bDrawEnabled = true;
            m_bCanBatchMatch = false;
            m_fPageWidth = -1f;
            m_fPageHeight = -1f;
        }
        /// <summary>
        /// Carries the stack position, image cache and selection of pSource over to this item. The
        /// stack index is taken only when this item has a non-empty stack. For example, a source
        /// showing itself (index 3 in a stack of 3) makes this item show itself (index 5 in a stack
        /// of 5). A source index that lies outside this stack leaves this item's own index
        /// unchanged.
        /// </summary>
        public void CopyState(PageSetItem pSource) {
            if (m_oStack != null && m_oStack.Count > 0) {
                if (pSource.m_oStack != null && pSource.m_iStackIndex == pSource.m_oStack.Count) {
                    m_iStackIndex = m_oStack.Count;
                } else if (pSource.m_iStackIndex >= 0 && pSource.m_iStackIndex < m_oStack.Count) {
                    m_iStackIndex = pSource.m_iStackIndex;
                }
            }
            // The source cache is adopted only when its scale matches, so no rendered image is
            // reused at the wrong size. In both cases the cache that is kept is bound back to this
            // item.
            if (m_oImageCache.HasSameScale(pSource.m_oImageCache)) {
                m_oImageCache = pSource.m_oImageCache;
            }
            m_oImageCache.SetPageSetItem(this);
            m_bSelected = pSource.m_bSelected;
        }
        /// <summary>
        /// Text follows the sort mode and is prefixed with the category when categories are active.
        /// For example, with FileNamePageLabel, document "A101", page label "3" and category
        /// "Arch", the result is "Arch + A101 + 3".
        /// </summary>
        public override string ToString() {
            string sText = string.Empty;
            switch (m_oPageSetBEXFile.SortBy) {
            case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.FileNamePageLabel:
                sText = DocumentLabel + " + " + PageLabel;
                break;
            case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.FileNamePageIndex:
                sText = DocumentLabel + " + " + m_iPageIndex.ToString();
                break;
            default:
                sText = PageLabel;
                break;
            }
            if (m_oPageSetBEXFile.GetCategoryType() != Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.CategoryType.None) {
                sText = m_sCategory + " + " + sText;
            }
            return sText;
        }
        /// <summary>
        /// Delegates to the owning file by file name and always passes false as its third argument.
        /// </summary>
        public DradeZa.Document GetDocument(bool pAllowTemp, bool pIgnoreCacheFlag = false, int pFlags = int.MaxValue) {
            return m_oPageSetBEXFile.GetDocument(m_sFileName, pAllowTemp, false, pIgnoreCacheFlag, pFlags);
        }
        public PageSetBEXFile PageSetBEXFile {
            get {
                return m_oPageSetBEXFile;
            }
        }
        public int PageIndex {
            get {
                return m_iPageIndex;
            }
        }
        /// <summary>
        /// Looked up through the owning file on every read, not stored on the item.
        /// </summary>
        public DradeZa.Page Page {
            get {
                return m_oPageSetBEXFile.GetPage(m_sFileName, m_iPageIndex, false);
            }
        }
        /// <summary>
        /// File name with the directory and extension removed; for example, "plans\A101.pdf" gives
        /// "A101".
        /// </summary>
        public string DocumentLabel {
            get {
                return System.IO.Path.GetFileNameWithoutExtension(m_sFileName);
            }
        }
        public string DocumentFileName {
            get {
                return m_sFileName;
            }
        }
        public string PageLabel {
            get {
                return m_sPageLabel;
            }
        }
        public bool IsAddendum {
            get {
                return m_bIsAddendum;
            }
        }
        public bool IsPreviousRevision {
            get {
                return m_bIsPreviousRevision;
            }
        }
        public bool IsMouseOver {
            get {
                return m_bMouseOver;
            }
        }
        public virtual bool IsPreviewed {
            get {
                return m_bPreviewed;
            }
            set {
                m_bPreviewed = value;
            }
        }
        public bool DrawFileName {
            get {
                return m_bDrawFileName;
            }
            set {
                m_bDrawFileName = value;
            }
        }
        public bool DrawPageLabel {
            get {
                return m_bDrawPageLabel;
            }
            set {
                m_bDrawPageLabel = value;
            }
        }
        public bool IsDirty {
            get {
                return m_bIsDirty;
            }
        }
        public virtual bool Selected {
            get {
                return m_bSelected;
            }
            set {
                m_bSelected = value;
            }
        }
        public PageSetItemImageCache ImageCache {
            get {
                return m_oImageCache;
            }
        }
        /// <summary>
        /// Returns the internal list itself, not a copy, and returns null until SetStack runs.
        /// </summary>
        public System.Collections.Generic.List<PageSetItem> PageSetStack {
            get {
                return m_oStack;
            }
        }
        public DradeZa.Page GetPage(bool pIgnoreCacheFlag) {
            return m_oPageSetBEXFile.GetPage(m_sFileName, m_iPageIndex, pIgnoreCacheFlag);
        }
        /// <summary>
        /// Reports this item as a previous revision of pPageSetItem when both keys are non-null
        /// here and equal to the other item's keys, and the other item is an addendum. With
        /// pUpdateLocal false the result is only returned, and this item's flag stays as it is.
        /// </summary>
        public bool CheckPreviousRevision(PageSetItem pPageSetItem, bool pUpdateLocal = true) {
            bool bPrevious = m_sMatchKey != null && m_sMatchKey.Equals(pPageSetItem.m_sMatchKey) && m_sStackKey != null && m_sStackKey.Equals(pPageSetItem.m_sStackKey) && pPageSetItem.IsAddendum;
            if (pUpdateLocal) {
                m_bIsPreviousRevision = bPrevious;
            }
            return bPrevious;
        }
        public void SetPreviousRevision(bool pNewValue) {
            m_bIsPreviousRevision = pNewValue;
        }
        /// <summary>
        /// Only sets the fields. The new keys take effect on the next sort, revision check or
        /// layout.
        /// </summary>
        internal void SetAddendumInfo(bool pIsAddendum, string pMatchKey, string pStackKey) {
            m_bIsAddendum = pIsAddendum;
            m_sMatchKey = pMatchKey;
            m_sStackKey = pStackKey;
        }
        /// <summary>
        /// Copies the caller's list, so later changes to that list don't reach this item. The index
        /// is set to Count, so the item first shows itself.
        /// </summary>
        internal void SetStack(System.Collections.Generic.List<PageSetItem> pStack) {
            m_oStack = new System.Collections.Generic.List<PageSetItem>(pStack);
            m_iStackIndex = m_oStack.Count;
        }
        internal int StackCount {
            get {
                if (m_oStack == null) {
                    return 0;
                }
                return m_oStack.Count;
            }
        }
        /// <summary>
        /// Moves every layout rectangle and arrow point vertically by pOffset without changing any
        /// size, for example when items above change height.
        /// </summary>
        internal void OffsetY(int pOffset) {
            m_oThumbnailBox.Y += pOffset;
            m_oSelectionBox.Y += pOffset;
            m_oDocumentLabelBox.Y += pOffset;
            m_oPageLabelBox.Y += pOffset;
            m_oPageImageBox.Y += pOffset;
            m_oPrevArrowPoint.Y += pOffset;
            m_oNextArrowPoint.Y += pOffset;
            m_oPrevArrowBox.Y += pOffset;
            m_oNextArrowBox.Y += pOffset;
        }
        /// <summary>
        /// Full-scale page label height, measured against a width limit of 200, plus 10. For
        /// example, a 16-pixel text height gives 26.
        /// </summary>
        public int GetCategoryHeight() {
            bool bTruncated;
            System.Drawing.Rectangle oLabelRect = MeasureLabel(PageLabel, 1f, PAGE_FORMAT, 200, out bTruncated);
            int iHeight = oLabelRect.Height;
            iHeight = iHeight + 12 - 2;
            return iHeight;
        }
        /// <summary>
        /// Uses the same margin rule as UpdatePosition: 25 pixels on each side from a width of 250
        /// upwards, scaled down below it. For example, width 200 gives scale 0.8, a margin of 20
        /// and a result of 160; width 300 gives 250.
        /// </summary>
        protected int GetSelectionWidth(int thumbnailWidth) {
            int iMargin = 25;
            float fScale;
            if (thumbnailWidth < 250) {
                fScale = thumbnailWidth / 250f;
                iMargin = (int)(25f * fScale);
            }
            int iSelectionWidth = thumbnailWidth - iMargin * 2;
            return iSelectionWidth;
        }
        /// <summary>
        /// Fills every layout rectangle from pThumbnailBox and returns that box with its height set
        /// to the laid-out height. pShowPageImage false selects the single-row list layout, and
        /// true selects the thumbnail layout.
        /// </summary>
        public virtual System.Drawing.Rectangle UpdatePosition(bool pShowDocumentLabel, System.Drawing.Rectangle pThumbnailBox, bool pShowPageImage = true) {
            m_oThumbnailBox = pThumbnailBox;
            // A previous revision with Hide, while addenda aren't stacked, gets zero height and
            // empty boxes. DrawItem then skips it, and every Contains test on its boxes fails.
            if (m_bIsPreviousRevision && m_oPageSetBEXFile.PreviousRevisionActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PreviousRevisionAction.Hide && m_oPageSetBEXFile.AddendumActionValue != Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack) {
                m_oThumbnailBox.Height = 0;
                m_oSelectionBox = System.Drawing.Rectangle.Empty;
                m_oPageLabelBox = System.Drawing.Rectangle.Empty;
                m_oPageImageBox = System.Drawing.Rectangle.Empty;
                m_oDocumentLabelBox = System.Drawing.Rectangle.Empty;
                return m_oThumbnailBox;
            }
            int iMargin = 25;
            float fScale;
            // Worked example: a width of 250 or more keeps the margin at 25, while a width of 200
            // scales it to 20.
            if (m_oThumbnailBox.Width < 250) {
                fScale = m_oThumbnailBox.Width / 250f;
                iMargin = (int)(25f * fScale);
            }
            int iSelectionWidth = m_oThumbnailBox.Width - iMargin * 2;
            int iLabelHeight = 0;
            // iLabelHeight keeps the height from this first full-scale measure. It later sets the
            // arrow size and the list row height.
            System.Drawing.Rectangle oLabelRect = MeasureLabel(PageLabel, 1f, PAGE_FORMAT, iSelectionWidth, out m_bPageLabelTruncated);
            iLabelHeight = oLabelRect.Height;
            // The document label uses 80% of the font in thumbnails and the full font in list
            // rows.
            float fDocumentFontScale = 0.8f;
            if (!pShowPageImage) {
                fDocumentFontScale = 1f;
            }
            m_oDocumentLabelBox = MeasureLabel(DocumentLabel, fDocumentFontScale, DOCUMENT_LABEL_FORMAT, iSelectionWidth - 6, out m_bDocumentLabelTruncated);
            // The label sits 12 pixels below the top of the box and gains 8 pixels of height only
            // while the document label preference is on.
            if (pShowDocumentLabel) {
                if (Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetShowDocumentLabel) {
                    DrawFileName = true;
                    m_oDocumentLabelBox.Height += 8;
                } else {
                    DrawFileName = false;
                }
                m_oDocumentLabelBox.Location = new System.Drawing.Point(iMargin, m_oThumbnailBox.Y + 12);
            } else {
                DrawFileName = false;
            }
            DradeZa.Page oPage = null;
            // The page is loaded only when a dimension is still -1. The sizes are stored
            // afterwards, so later layouts don't fetch the page again.
            if (m_fPageWidth == -1f || m_fPageHeight == -1f) {
                oPage = Page;
            }
            if (m_fPageWidth == -1f) {
                m_fPageWidth = oPage.Width;
            }
            if (m_fPageHeight == -1f) {
                m_fPageHeight = oPage.Height;
            }
            // Fits the page width into the selection width less 2. For example, a selection width
            // of 200 and a 612×792 page give scale 198/612 ≈ 0.3235 and an image of 198×256.
            float fPageScale = (iSelectionWidth - 2) / m_fPageWidth;
            float fImageWidth = m_fPageWidth * fPageScale;
            float fImageHeight = m_fPageHeight * fPageScale;
            // Centres the image horizontally in the thumbnail. With a thumbnail width of 250 and
            // an image width of 198, the left edge is 26 pixels right of the thumbnail's X.
            m_oPageImageBox = new System.Drawing.Rectangle((int)((m_oThumbnailBox.Width - fImageWidth) / 2f) + m_oThumbnailBox.X, m_oThumbnailBox.Y + m_oDocumentLabelBox.Height + (pShowDocumentLabel ? 12 : 0), (int)fImageWidth, (int)fImageHeight);
            System.Drawing.Size oCacheSize;
            // In list mode the cache is scaled to a width of 300 whatever the box size; for
            // example, a 612×792 page gives a 300×388 cache image.
            if (pShowPageImage) {
                m_oImageCache.UpdateScale(this, fPageScale, m_oPageImageBox.Size);
            } else {
                fPageScale = 300f / m_fPageWidth;
                oCacheSize = new System.Drawing.Size((int)(m_fPageWidth * fPageScale), (int)(m_fPageHeight * fPageScale));
                m_oImageCache.UpdateScale(this, fPageScale, oCacheSize);
            }
            if (!pShowPageImage) {
                m_oPageImageBox.Height = 0;
            }
            if (pShowPageImage) {
                m_oPageLabelBox = MeasureLabel(PageLabel, 1f, PAGE_FORMAT, iSelectionWidth, out m_bPageLabelTruncated);
            } else {
                // In list mode the page label shrinks to 80% when the document label is shown on
                // the same row.
                m_oPageLabelBox = MeasureLabel(PageLabel, Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetShowDocumentLabel ? 0.8f : 1f, PAGE_FORMAT, iSelectionWidth, out m_bPageLabelTruncated);
            }
            if (Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetShowPageLabel) {
                DrawPageLabel = true;
            } else {
                DrawPageLabel = false;
            }
            int iArrowHeight = 0;
            float fPageFontScale;
            // Stacked addenda get a left and a right arrow just under the image, each as tall as a
            // label line. The page label is remeasured 30 pixels narrower so it fits between them.
            if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack && m_bIsAddendum) {
                iArrowHeight = iLabelHeight;
                m_oPrevArrowPoint = new System.Drawing.Point(iMargin + 4, m_oPageImageBox.Bottom + 4 + iArrowHeight / 2);
                m_oNextArrowPoint = new System.Drawing.Point(m_oThumbnailBox.Width - iMargin - 4, m_oPageImageBox.Bottom + 4 + iArrowHeight / 2);
                fPageFontScale = 1f;
                if (!pShowPageImage && Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetShowDocumentLabel) {
                    fPageFontScale = 0.8f;
                }
                m_oPageLabelBox = MeasureLabel(PageLabel, fPageFontScale, PAGE_FORMAT, iSelectionWidth - 16 - 14, out m_bPageLabelTruncated);
                // Each arrow box is half as wide as it is tall. The previous box starts at its
                // tip, and the next box ends at its tip.
                m_oPrevArrowBox = new System.Drawing.Rectangle(m_oPrevArrowPoint.X, m_oPageImageBox.Bottom + 4, iArrowHeight / 2, iArrowHeight);
                m_oNextArrowBox = new System.Drawing.Rectangle(m_oNextArrowPoint.X - iArrowHeight / 2, m_oPageImageBox.Bottom + 4, iArrowHeight / 2, iArrowHeight);
            } else {
                m_oPrevArrowPoint = System.Drawing.Point.Empty;
                m_oNextArrowPoint = System.Drawing.Point.Empty;
                m_oPrevArrowBox = System.Drawing.Rectangle.Empty;
                m_oNextArrowBox = System.Drawing.Rectangle.Empty;
            }
            // Centres the page label within the selection width, 4 pixels below the image.
            m_oPageLabelBox.Location = new System.Drawing.Point((iSelectionWidth - m_oPageLabelBox.Width) / 2 + iMargin, m_oPageImageBox.Bottom + 4);
            int iTopMargin = pShowDocumentLabel ? 12 : 0;
            // Worked example: top margin 12 + document label 20 + image 256 + 4 + page label 16 +
            // 8 gives a thumbnail height of 316.
            m_oThumbnailBox.Height = iTopMargin + m_oDocumentLabelBox.Height + m_oPageImageBox.Height + 4 + m_oPageLabelBox.Height + 8;
            // The selection box starts below the top margin and is 1 pixel wider than the
            // selection width.
            m_oSelectionBox = new System.Drawing.Rectangle(iMargin, m_oThumbnailBox.Y + iTopMargin, iSelectionWidth + 1, m_oThumbnailBox.Height - iTopMargin);
            // List layout: both labels share one row, with the document label 15 pixels in from
            // the left, the page label 15 pixels in from the right, and a row height of one label
            // line plus 8.
            if (!pShowPageImage) {
                m_oDocumentLabelBox.X = iMargin + 15;
                m_oDocumentLabelBox.Y = m_oPageLabelBox.Y = m_oSelectionBox.Y + 4;
                m_oDocumentLabelBox.Height = iLabelHeight;
                m_oPageLabelBox.X = iMargin + iSelectionWidth - m_oPageLabelBox.Width - 15;
                m_oPageLabelBox.Height = iLabelHeight;
                m_oSelectionBox.Height = iLabelHeight + 8;
                m_oPageImageBox.Height = (int)fImageHeight;
                m_oThumbnailBox.Height = m_oSelectionBox.Height + iTopMargin;
                // Centres the arrows vertically on the row instead of placing them below an image.
                if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack && m_bIsAddendum) {
                    m_oPrevArrowPoint.Y = m_oSelectionBox.Top + m_oSelectionBox.Height / 2;
                    m_oNextArrowPoint.Y = m_oSelectionBox.Top + m_oSelectionBox.Height / 2;
                    m_oPrevArrowBox.Y = m_oSelectionBox.Top;
                    m_oNextArrowBox.Y = m_oSelectionBox.Top;
                }
                int iAvailableWidth, iWidthDelta;
                // When one label is hidden by preference, the visible label's box stretches from
                // the document label's left edge to the page label's right edge.
                if (!Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetShowDocumentLabel) {
                    m_oPageLabelBox = new System.Drawing.Rectangle(m_oDocumentLabelBox.Left, m_oPageLabelBox.Top, m_oPageLabelBox.Right - m_oDocumentLabelBox.Left, iLabelHeight);
                } else if (!Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetShowPageLabel) {
                    m_oDocumentLabelBox = new System.Drawing.Rectangle(m_oDocumentLabelBox.Left, m_oPageLabelBox.Top, m_oPageLabelBox.Right - m_oDocumentLabelBox.Left, m_oDocumentLabelBox.Height);
                } else {
                    // The width left after the two arrow allowances of 14 and 16. Each label may
                    // take half of it when they collide.
                    iAvailableWidth = m_oSelectionBox.Width - 14 - 16;
                    // Worked example with an available width of 171 (half is 85): document 150 and
                    // page 60 give a delta of 90. The document shrinks to 60, which is under 85,
                    // so the page label moves 90 pixels left and widens to 150. A document width
                    // that stays at 85 or more instead splits the row into two halves of 85.
                    if (m_oDocumentLabelBox.IntersectsWith(m_oPageLabelBox)) {
                        iWidthDelta = System.Math.Abs(m_oDocumentLabelBox.Width - m_oPageLabelBox.Width);
                        if (m_oDocumentLabelBox.Width > m_oPageLabelBox.Width) {
                            m_oDocumentLabelBox.Width -= iWidthDelta;
                            if (m_oDocumentLabelBox.Width < iAvailableWidth / 2) {
                                m_oPageLabelBox.X -= iWidthDelta;
                                m_oPageLabelBox.Width += iWidthDelta;
                            } else {
                                m_oDocumentLabelBox.Width = iAvailableWidth / 2;
                                m_oPageLabelBox.X = m_oDocumentLabelBox.Right;
                                m_oPageLabelBox.Width = iAvailableWidth / 2;
                            }
                        } else {
                            m_oDocumentLabelBox.Width += iWidthDelta;
                            if (m_oDocumentLabelBox.Width < iAvailableWidth / 2) {
                                m_oPageLabelBox.X += iWidthDelta;
                                m_oPageLabelBox.Width -= iWidthDelta;
                            } else {
                                m_oDocumentLabelBox.Width = iAvailableWidth / 2;
                                m_oPageLabelBox.X = m_oDocumentLabelBox.Right;
                                m_oPageLabelBox.Width = iAvailableWidth / 2;
                            }
                        }
                    }
                    // Keeps the page label from starting left of the selection box plus 15. When
                    // it is clamped, it takes the whole available width.
                    if (m_oPageLabelBox.Left < m_oSelectionBox.Left + 7 + 8) {
                        m_oPageLabelBox.X = m_oSelectionBox.Left + 7 + 8;
                        m_oPageLabelBox.Width = iAvailableWidth;
                    }
                }
                // Drops the list-row page label 4 pixels; DrawItem subtracts those 4 pixels again
                // before drawing.
                m_oPageLabelBox.Y += 4;
            }
            return m_oThumbnailBox;
        }
        /// <summary>
        /// Same measure as GetCategoryHeight, returned as a rectangle at the origin.
        /// </summary>
        public System.Drawing.Rectangle GetLabelSize() {
            bool bTruncated;
            return MeasureLabel(PageLabel, 1f, PAGE_FORMAT, 200, out bTruncated);
        }
        /// <summary>
        /// Returns a rectangle at the origin sized for pText, and sets pTruncated when the text is
        /// wider than pMaxWidth. A scaled font is created and disposed here, while the base font
        /// from the owning file is left alone.
        /// </summary>
        private System.Drawing.Rectangle MeasureLabel(string pText, float pFontScale, System.Windows.Forms.TextFormatFlags pFormat, int pMaxWidth, out bool pTruncated) {
            System.Drawing.Font oFont = m_oPageSetBEXFile.GetFont();
            if (pFontScale != 1f) {
                oFont = new System.Drawing.Font(oFont.FontFamily, pFontScale * oFont.Size);
            }
            System.Drawing.Rectangle oRect = System.Drawing.Rectangle.Empty;
            pTruncated = false;
            System.Drawing.Size oSize = System.Drawing.Size.Empty;
            // Empty or null text is measured as "8888", so an empty label still gets a normal line
            // height.
            if (string.IsNullOrEmpty(pText)) {
                oSize = System.Windows.Forms.TextRenderer.MeasureText("8888", oFont, new System.Drawing.Size(pMaxWidth, int.MaxValue), pFormat ^ System.Windows.Forms.TextFormatFlags.WordEllipsis);
            } else {
                // Both formats passed here include WordEllipsis, so the XOR clears it and the
                // measure returns the full text width, which is what the truncation test compares.
                oSize = System.Windows.Forms.TextRenderer.MeasureText(pText, oFont, new System.Drawing.Size(pMaxWidth, int.MaxValue), pFormat ^ System.Windows.Forms.TextFormatFlags.WordEllipsis);
            }
            // Worked example: with a limit of 160, a measured width of 210 gives width 160 and
            // pTruncated true. A width below LABEL_SIZE is raised to that minimum.
            if (oSize.Width > pMaxWidth) {
                pTruncated = true;
                oRect.Width = pMaxWidth;
            } else if (oSize.Width < LABEL_SIZE.Width) {
                oRect.Width = LABEL_SIZE.Width;
            } else {
                oRect.Width = oSize.Width;
            }
            oRect.Height = oSize.Height;
            if (pFontScale != 1f) {
                oFont.Dispose();
            }
            return oRect;
        }
        public System.Drawing.Rectangle ThumbnailBox {
            get {
                return m_oThumbnailBox;
            }
        }
        public System.Drawing.Rectangle PageImageBox {
            get {
                return m_oPageImageBox;
            }
        }
        public System.Drawing.Rectangle PageLabelBox {
            get {
                return m_oPageLabelBox;
            }
            set {
                m_oPageLabelBox = value;
            }
        }
        /// <summary>
        /// Spans the selection box inset 4 pixels on each side, at the page label's vertical
        /// position and height.
        /// </summary>
        public System.Drawing.Rectangle PageLabelEditBox {
            get {
                return new System.Drawing.Rectangle(m_oSelectionBox.X + 4, m_oPageLabelBox.Y, m_oSelectionBox.Width - 8, m_oPageLabelBox.Height);
            }
        }
        public System.Drawing.Rectangle SelectionBox {
            get {
                return new System.Drawing.Rectangle(m_oSelectionBox.Location, m_oSelectionBox.Size);
            }
        }
        public System.Drawing.Rectangle DocumentLabelBox {
            get {
                return m_oDocumentLabelBox;
            }
            set {
                m_oDocumentLabelBox = value;
            }
        }
        /// <summary>
        /// A lower category index comes first. Within the same index a category item precedes the
        /// page items, and two items of the same kind compare equal.
        /// </summary>
        private int CompareCategory(PageSetItem pOther) {
            if (m_iCategoryIndex < pOther.m_iCategoryIndex) {
                return -1;
            }
            if (m_iCategoryIndex > pOther.m_iCategoryIndex) {
                return 1;
            }
            if (IsCategoryItem() && !pOther.IsCategoryItem()) {
                return -1;
            }
            if (!IsCategoryItem() && pOther.IsCategoryItem()) {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Order of keys: category when categories are active, then the match key, then the labels
        /// or page index chosen by SortBy. The direction comes from SortType.
        /// </summary>
        public int CompareTo(PageSetItem pOther) {
            int iCategoryCompare;
            if (m_oPageSetBEXFile.GetCategoryType() != Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.CategoryType.None) {
                iCategoryCompare = CompareCategory(pOther);
                if (iCategoryCompare != 0) {
                    return iCategoryCompare;
                }
            }
            int iDirection = 1;
            bool bNumeric = false;
            // A SortType value not listed here keeps the ascending alphanumeric order.
            switch (m_oPageSetBEXFile.SortType) {
            case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortType.AlphaNumericAscending:
                iDirection = 1;
                break;
            case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortType.AlphaNumericDescending:
                iDirection = -1;
                break;
            case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortType.NumericAscending:
                iDirection = 1;
                bNumeric = true;
                break;
            case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortType.NumericDescending:
                iDirection = -1;
                bNumeric = true;
                break;
            }
            // When this check is reached, a null pOther returns -1 times the direction.
            if (pOther == null) {
                return -1 * iDirection;
            }
            int iCompare = 0;
            int iLabelCompare = 0;
            int iStackDirection;
            if (bNumeric) {
                // Match keys take part only when both are non-empty; otherwise the comparison goes
                // straight to the label keys.
                if (!string.IsNullOrEmpty(m_sMatchKey) && !string.IsNullOrEmpty(pOther.m_sMatchKey)) {
                    iCompare = DradeZa.Util.PDFUtil.NumericCompareTo(m_sMatchKey, pOther.m_sMatchKey) * iDirection;
                }
                if (iCompare != 0) {
                    return iCompare;
                }
                // Members of the same addendum stack are always compared ascending, even in a
                // descending sort. The PageLabelOnly case below still uses iDirection.
                iStackDirection = iDirection;
                if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack && !string.IsNullOrEmpty(m_sStackKey) && m_sStackKey.Equals(pOther.m_sStackKey)) {
                    iStackDirection = 1;
                }
                switch (m_oPageSetBEXFile.SortBy) {
                case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.PageLabelOnly:
                    iLabelCompare = DradeZa.Util.PDFUtil.NumericCompareTo(PageLabel, pOther.PageLabel);
                    if (iLabelCompare == 0) {
                        iLabelCompare = DradeZa.Util.PDFUtil.NumericCompareTo(DocumentLabel, pOther.DocumentLabel);
                    }
                    // Equal page labels fall back to the document labels before the direction is
                    // applied.
                    iCompare = iLabelCompare * iDirection;
                    break;
                case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.FileNamePageLabel:
                    iLabelCompare = DradeZa.Util.PDFUtil.NumericCompareTo(DocumentLabel, pOther.DocumentLabel);
                    iCompare = iLabelCompare * iStackDirection;
                    if (iCompare == 0) {
                        iLabelCompare = DradeZa.Util.PDFUtil.NumericCompareTo(PageLabel, pOther.PageLabel);
                        iCompare = iLabelCompare * iStackDirection;
                    }
                    break;
                case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.FileNamePageIndex:
                    iLabelCompare = DradeZa.Util.PDFUtil.NumericCompareTo(DocumentLabel, pOther.DocumentLabel);
                    iCompare = iLabelCompare * iStackDirection;
                    if (iCompare == 0) {
                        iCompare = m_iPageIndex.CompareTo(pOther.m_iPageIndex) * iStackDirection;
                    }
                    break;
                }
                return iCompare;
            }
            // string.Compare with two arguments uses the current culture.
            if (!string.IsNullOrEmpty(m_sMatchKey) && !string.IsNullOrEmpty(pOther.m_sMatchKey)) {
                iCompare = string.Compare(m_sMatchKey, pOther.m_sMatchKey) * iDirection;
            }
            // Worked example: in a descending FileNamePageIndex sort, two items in stack "S1" of
            // the same document with page indexes 2 and 5 get iStackDirection 1. Index 2 therefore
            // sorts first.
            if (iCompare == 0) {
                iStackDirection = iDirection;
                if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack && !string.IsNullOrEmpty(m_sStackKey) && m_sStackKey.Equals(pOther.m_sStackKey)) {
                    iStackDirection = 1;
                }
                // A SortBy value not listed here leaves iCompare at 0, so the items compare equal.
                switch (m_oPageSetBEXFile.SortBy) {
                case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.PageLabelOnly:
                    iCompare = PageLabel.CompareTo(pOther.PageLabel) * iStackDirection;
                    if (iCompare == 0) {
                        iCompare = DocumentLabel.CompareTo(pOther.DocumentLabel) * iStackDirection;
                    }
                    if (iCompare == 0) {
                        iCompare = m_iPageIndex.CompareTo(pOther.m_iPageIndex) * iStackDirection;
                    }
                    break;
                case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.FileNamePageLabel:
                    iCompare = DocumentLabel.CompareTo(pOther.DocumentLabel) * iStackDirection;
                    if (iCompare == 0) {
                        iCompare = PageLabel.CompareTo(pOther.PageLabel) * iStackDirection;
                    }
                    break;
                case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.FileNamePageIndex:
                    iCompare = DocumentLabel.CompareTo(pOther.DocumentLabel) * iStackDirection;
                    if (iCompare == 0) {
                        iCompare = m_iPageIndex.CompareTo(pOther.m_iPageIndex) * iStackDirection;
                    }
                    break;
                }
            }
            return iCompare;
        }
        /// <summary>
        /// Widens the fill by 1 pixel and shortens it by 1 pixel on each side. The Rectangle is
        /// passed by value, so the later Inflate changes only the local copy.
        /// </summary>
        protected void DrawMouseOverRectangle(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle pSelectionBox) {
            pSelectionBox.Inflate(1, -1);
            e.Graphics.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_BLUE10_BRUSH, pSelectionBox);
            pSelectionBox.Inflate(-1, 1);
        }
        /// <summary>
        /// While DrawItem is running, any nested Draw returns true at once without painting. The
        /// finally block re-enables drawing even when DrawItem throws.
        /// </summary>
        internal virtual bool Draw(System.Windows.Forms.PaintEventArgs e, System.Drawing.Font pFont, int pOffset, bool pDrawCursor, bool pDrawPageImage) {
            if (!m_bDrawEnabled) {
                return true;
            }
            bool bDrawn = false;
            m_bDrawEnabled = false;
            try {
                bDrawn = DrawItem(e, pFont, pOffset, pDrawCursor, pDrawPageImage);
            } finally {
                m_bDrawEnabled = true;
            }
            return bDrawn;
        }
        /// <summary>
        /// Marks this item and its document dirty, then each stacked item and each of their
        /// documents. A stacked item whose document isn't found is still marked.
        /// </summary>
        private void MarkDirty(PageSetDocument pDocument) {
            m_bIsDirty = true;
            pDocument.IsDirty = true;
            if (m_oStack != null) {
                PageSetDocument oDocument;
                foreach (PageSetItem oItem in m_oStack) {
                    oItem.m_bIsDirty = true;
                    oDocument = m_oPageSetBEXFile.GetPageSetDocument(oItem.DocumentFileName);
                    if (oDocument != null) {
                        oDocument.IsDirty = true;
                    }
                }
            }
        }
        /// <summary>
        /// Paints the item with its rectangles shifted up by the scroll offset pOffset. It returns
        /// true only when the shifted thumbnail meets the clip rectangle and has non-zero height.
        /// </summary>
        private bool DrawItem(System.Windows.Forms.PaintEventArgs pArgs, System.Drawing.Font pFont, int pOffset, bool pDrawCursor, bool pDrawPageImage) {
            bool bVisible = false;
            System.Drawing.Rectangle oSelectionBox;
            oSelectionBox = default(System.Drawing.Rectangle);
            PageSetItem oDisplayItem = this;
            System.Drawing.Rectangle oThumbnailBox = m_oThumbnailBox;
            oThumbnailBox.Offset(0, -pOffset);
            PageSetDocument oPageSetDocument;
            bool bWasCached;
            DradeZa.Document oDocument;
            bool bSelected;
            System.Drawing.Pen oSelectedPen, oAddendumPen, oCursorPen;
            System.Drawing.Color oPrevArrowColor;
            System.Drawing.Point oPrevArrowPoint;
            System.Drawing.Color oNextArrowColor;
            System.Drawing.Point oNextArrowPoint;
            System.Drawing.Color oTextColor;
            System.Drawing.Rectangle oPageLabelBox, oDocumentLabelBox;
            int iCombinedWidth;
            float fDocumentFontScale;
            System.Drawing.Font oDocumentFont;
            DradeZa.Document oItemDocument;
            System.Drawing.Rectangle oDirtyBox;
            System.Windows.Forms.TextFormatFlags ePageFormat;
            float fPageFontScale;
            System.Drawing.Font oPageFont;
            System.Drawing.Pen oCrossOutPen;
            if (pArgs.ClipRectangle.IntersectsWith(oThumbnailBox) && oThumbnailBox.Height != 0) {
                bVisible = true;
                // The document is compared only when m_bIsCached was false on entry. The flag is
                // cleared before GetDocument, so that call sees it as false.
                oPageSetDocument = m_oPageSetBEXFile.GetPageSetDocument(m_sFileName);
                if (oPageSetDocument != null) {
                    bWasCached = oPageSetDocument.m_bIsCached;
                    oPageSetDocument.m_bIsCached = false;
                    oDocument = oPageSetDocument.GetDocument(true, false, int.MaxValue - 1);
                    if (oDocument != null && !bWasCached) {
                        // The item is marked dirty when the number of items for this file differs
                        // from the document's page count, or when PagesMatch reports a difference.
                        if (m_oPageSetBEXFile.GetPageSetItemCount(m_sFileName) != oDocument.DocCatalog.Pages.Count || !m_oPageSetBEXFile.PagesMatch(oDocument, m_sFileName)) {
                            MarkDirty(oPageSetDocument);
                        }
                    }
                }
                oSelectionBox = m_oSelectionBox;
                oSelectionBox.Offset(0, -pOffset);
                // Thumbnails always get the plain dark background. Their selection shows through
                // the image border drawn in DrawPageImage, not through this box.
                if (pDrawPageImage) {
                    pArgs.Graphics.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushControlDark, oSelectionBox);
                } else {
                    bSelected = m_bSelected;
                    // With a stack, the row shows the selection of the member on show. An index
                    // equal to Count keeps this item's own selection.
                    if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack && m_oStack != null && m_oStack.Count > 0 && m_iStackIndex < m_oStack.Count) {
                        bSelected = m_oStack[m_iStackIndex].Selected;
                    }
                    // Hover takes precedence, so a hovered row shows neither its selection frame
                    // nor the addendum highlight.
                    if (m_bMouseOver) {
                        DrawMouseOverRectangle(pArgs, oSelectionBox);
                    } else if (bSelected) {
                        pArgs.Graphics.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushControlDark, oSelectionBox);
                        oSelectedPen = new System.Drawing.Pen(Mirilix.Utilities.GUI.Support.ColorUtil.BB_BLUE10, 2f);
                        oSelectionBox.Inflate(0, -1);
                        pArgs.Graphics.DrawRectangle(oSelectedPen, oSelectionBox);
                        oSelectionBox.Inflate(0, 1);
                        oSelectedPen.Dispose();
                    } else {
                        pArgs.Graphics.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushControlDark, oSelectionBox);
                        if (!m_bIsPreviousRevision && m_bIsAddendum && m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Highlight) {
                            oAddendumPen = new System.Drawing.Pen(Mirilix.Utilities.GUI.Support.ColorUtil.BB_ORANGE, 2f);
                            oSelectionBox.Inflate(0, -1);
                            pArgs.Graphics.DrawRectangle(oAddendumPen, oSelectionBox);
                            oSelectionBox.Inflate(0, 1);
                            oAddendumPen.Dispose();
                        }
                    }
                    // The cursor is a dotted vertical line along the row's left edge.
                    if (pDrawCursor) {
                        oCursorPen = new System.Drawing.Pen(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor, 1f);
                        oCursorPen.DashPattern = new float[]{1f, 1f};
                        oSelectionBox.Inflate(2, -1);
                        pArgs.Graphics.DrawLine(oCursorPen, new System.Drawing.Point(oSelectionBox.Left, oSelectionBox.Top + 1), new System.Drawing.Point(oSelectionBox.Left, oSelectionBox.Bottom));
                        oSelectionBox.Inflate(-2, 1);
                        oCursorPen.Dispose();
                    }
                }
                // Neighbours are drawn first, 10 pixels left and right, so the image on show
                // covers them. Stack of 2: index 0 shows member 0 with member 1 on the right.
                // Index 1 shows member 1, with member 0 on the left and this item on the right.
                // Index 2 shows this item with member 1 on the left.
                if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack && m_oStack != null && m_oStack.Count > 0) {
                    if (m_iStackIndex < m_oStack.Count) {
                        oDisplayItem = m_oStack[m_iStackIndex];
                    }
                    if (pDrawPageImage) {
                        if (m_iStackIndex > 0) {
                            m_oStack[m_iStackIndex - 1].DrawPageImage(pArgs, -10, pOffset, false);
                        }
                        if (m_iStackIndex < m_oStack.Count - 1) {
                            m_oStack[m_iStackIndex + 1].DrawPageImage(pArgs, 10, pOffset, false);
                        } else if (m_iStackIndex < m_oStack.Count) {
                            DrawPageImage(pArgs, 10, pOffset, false);
                        }
                        oDisplayItem.DrawPageImage(pArgs, 0, pOffset, pDrawCursor);
                    }
                    // The previous arrow appears only when index > 0, and the next arrow only
                    // while a member rather than this item is on show. A hovered arrow turns
                    // orange, and on a hovered list row it otherwise turns ControlDark.
                    if (m_iStackIndex > 0) {
                        if (pDrawPageImage) {
                            oPrevArrowColor = m_bMouseOverPrev ? Mirilix.Utilities.GUI.Support.ColorUtil.BB_ORANGE : Mirilix.Utilities.GUI.Support.ColorUtil.BB_BLUE10;
                        } else {
                            oPrevArrowColor = m_bMouseOverPrev ? Mirilix.Utilities.GUI.Support.ColorUtil.BB_ORANGE : m_bMouseOver ? Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ControlDark : Mirilix.Utilities.GUI.Support.ColorUtil.BB_BLUE10;
                        }
                        oPrevArrowPoint = new System.Drawing.Point(m_oPrevArrowPoint.X, m_oPrevArrowPoint.Y - pOffset);
                        Mirilix.Utilities.GUI.Support.DrawingUtil.DrawTriangle(pArgs.Graphics, oPrevArrowColor, Mirilix.Utilities.GUI.Support.TriangleDirectionEnu.Left, oPrevArrowPoint, 7);
                    }
                    if (m_iStackIndex < m_oStack.Count) {
                        if (pDrawPageImage) {
                            oNextArrowColor = m_bMouseOverNext ? Mirilix.Utilities.GUI.Support.ColorUtil.BB_ORANGE : Mirilix.Utilities.GUI.Support.ColorUtil.BB_BLUE10;
                        } else {
                            oNextArrowColor = m_bMouseOverNext ? Mirilix.Utilities.GUI.Support.ColorUtil.BB_ORANGE : m_bMouseOver ? Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ControlDark : Mirilix.Utilities.GUI.Support.ColorUtil.BB_BLUE10;
                        }
                        oNextArrowPoint = new System.Drawing.Point(m_oNextArrowPoint.X, m_oNextArrowPoint.Y - pOffset);
                        Mirilix.Utilities.GUI.Support.DrawingUtil.DrawTriangle(pArgs.Graphics, oNextArrowColor, Mirilix.Utilities.GUI.Support.TriangleDirectionEnu.Right, oNextArrowPoint, 7);
                    }
                } else if (pDrawPageImage) {
                    DrawPageImage(pArgs, 0, pOffset, pDrawCursor);
                }
                oTextColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;
                // In list view under GrayOut, the text is a translucent gray for a previous
                // revision, and also whenever a stack member rather than this item is on show.
                if (!pDrawPageImage && m_oPageSetBEXFile.PreviousRevisionActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PreviousRevisionAction.GrayOut) {
                    if (m_bIsPreviousRevision) {
                        oTextColor = System.Drawing.Color.FromArgb(128, 108, 98, 100);
                    } else if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack && m_oStack != null && m_oStack.Count > 0 && m_iStackIndex < m_oStack.Count) {
                        oTextColor = System.Drawing.Color.FromArgb(128, 108, 98, 100);
                    }
                }
                // The page label box comes from the item on show, but the document label box
                // always comes from this item.
                oPageLabelBox = oDisplayItem.m_oPageLabelBox;
                oDocumentLabelBox = m_oDocumentLabelBox;
                // Overlapping list labels split their combined span evenly. For example, a
                // document left edge of 40 and a page right edge of 200 give each label 80 pixels,
                // with the page label starting at 120.
                if (!pDrawPageImage && DrawFileName && DrawPageLabel && oPageLabelBox.IntersectsWith(oDocumentLabelBox)) {
                    iCombinedWidth = oPageLabelBox.Right - oDocumentLabelBox.Left;
                    oDocumentLabelBox.Width = iCombinedWidth / 2;
                    oPageLabelBox.X = oDocumentLabelBox.Right;
                    oPageLabelBox.Width = oDocumentLabelBox.Width;
                }
                if (DrawFileName) {
                    fDocumentFontScale = 0.8f;
                    if (!pDrawPageImage) {
                        fDocumentFontScale = 1f;
                    }
                    oDocumentFont = new System.Drawing.Font(pFont.FontFamily, pFont.Size * fDocumentFontScale);
                    oDocumentLabelBox.Offset(0, -pOffset);
                    System.Windows.Forms.TextRenderer.DrawText(pArgs.Graphics, oDisplayItem.DocumentLabel, oDocumentFont, oDocumentLabelBox, oTextColor, pDrawPageImage ? DOCUMENT_LABEL_FORMAT : LISTVIEW_DOCUMENT_FORMAT);
                    oDocumentFont.Dispose();
                    // The asterisk sits at the right edge of the selection box when the document
                    // reports IsDirty, 10 pixels further left in list view.
                    oItemDocument = GetDocument(true, false, int.MaxValue - 1);
                    if (oItemDocument != null && oItemDocument.IsDirty) {
                        oDirtyBox = new System.Drawing.Rectangle(oSelectionBox.Right - 12, oDocumentLabelBox.Y, 12, oDocumentLabelBox.Height);
                        if (!pDrawPageImage) {
                            oDirtyBox.X -= 10;
                        }
                        System.Windows.Forms.TextRenderer.DrawText(pArgs.Graphics, "*", pFont, oDirtyBox, oTextColor, pDrawPageImage ? DOCUMENT_LABEL_FORMAT : LISTVIEW_DOCUMENT_FORMAT);
                    }
                }
                if (DrawPageLabel) {
                    // Removes the 4 pixels added in the list layout. In thumbnails the 5 pixels
                    // added below make a net shift of 1 pixel down.
                    oPageLabelBox.Y -= 4;
                    oPageLabelBox.Offset(0, -pOffset);
                    ePageFormat = PAGE_FORMAT;
                    // In list rows the page label is right aligned beside a document label and
                    // left aligned when it is alone on the row.
                    if (!pDrawPageImage) {
                        if (Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetShowDocumentLabel) {
                            ePageFormat = LISTVIEW_PAGE_FORMAT;
                        } else {
                            ePageFormat = LISTVIEW_DOCUMENT_FORMAT;
                        }
                    } else {
                        oPageLabelBox.Offset(0, 5);
                    }
                    fPageFontScale = 1f;
                    if (!pDrawPageImage && Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetShowDocumentLabel) {
                        fPageFontScale = 0.8f;
                    }
                    oPageFont = new System.Drawing.Font(pFont.FontFamily, pFont.Size * fPageFontScale);
                    System.Windows.Forms.TextRenderer.DrawText(pArgs.Graphics, oDisplayItem.PageLabel, oPageFont, oPageLabelBox, oTextColor, ePageFormat);
                    oPageFont.Dispose();
                }
                // In list view under CrossOut, a red line runs across the middle of the row, inset
                // 14 pixels, for this item or for a stack member on show that is a previous
                // revision.
                if (!pDrawPageImage && m_oPageSetBEXFile.PreviousRevisionActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PreviousRevisionAction.CrossOut) {
                    oCrossOutPen = new System.Drawing.Pen(System.Drawing.Color.Red, 1f);
                    if (m_bIsPreviousRevision) {
                        pArgs.Graphics.DrawLine(oCrossOutPen, oSelectionBox.Left + 14, oSelectionBox.Top + oSelectionBox.Height / 2, oSelectionBox.Right - 14, oSelectionBox.Top + oSelectionBox.Height / 2);
                    } else if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack && m_oStack != null && m_oStack.Count > 0 && m_iStackIndex < m_oStack.Count) {
                        oDisplayItem = m_oStack[m_iStackIndex];
                        if (oDisplayItem.IsPreviousRevision) {
                            pArgs.Graphics.DrawLine(oCrossOutPen, oSelectionBox.Left + 14, oSelectionBox.Top + oSelectionBox.Height / 2, oSelectionBox.Right - 14, oSelectionBox.Top + oSelectionBox.Height / 2);
                        }
                    }
                    oCrossOutPen.Dispose();
                }
            }
            return bVisible;
        }
        /// <summary>
        /// Draws the cached page image shifted horizontally by pOffsetX and vertically by the
        /// scroll offset, then adds revision marks, the addendum frame, the border and the cursor
        /// on top.
        /// </summary>
        private void DrawPageImage(System.Windows.Forms.PaintEventArgs pArgs, int pOffsetX, int pOffsetY, bool pDrawCursor) {
            System.Drawing.Rectangle oImageBox = m_oPageImageBox;
            oImageBox.Offset(pOffsetX, -pOffsetY);
            m_oImageCache.Draw(pArgs.Graphics, oImageBox);
            System.Drawing.Pen oCrossPen;
            System.Drawing.SolidBrush oGrayBrush;
            if (m_bIsPreviousRevision) {
                // CrossOut draws a red X from corner to corner. Hide and GrayOut both draw a
                // translucent gray wash over the image.
                switch (m_oPageSetBEXFile.PreviousRevisionActionValue) {
                case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PreviousRevisionAction.CrossOut:
                    pArgs.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    oCrossPen = new System.Drawing.Pen(System.Drawing.Color.Red, 2f);
                    pArgs.Graphics.DrawLine(oCrossPen, oImageBox.Left, oImageBox.Top, oImageBox.Right, oImageBox.Bottom);
                    pArgs.Graphics.DrawLine(oCrossPen, oImageBox.Left, oImageBox.Bottom, oImageBox.Right, oImageBox.Top);
                    oCrossPen.Dispose();
                    // Smoothing is set to None afterwards; the Graphics' earlier mode is not
                    // restored.
                    pArgs.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    break;
                case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PreviousRevisionAction.Hide:
                case Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PreviousRevisionAction.GrayOut:
                    oGrayBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, 108, 98, 100));
                    pArgs.Graphics.FillRectangle(oGrayBrush, oImageBox);
                    oGrayBrush.Dispose();
                    break;
                }
            }
            System.Drawing.Pen oAddendumPen;
            // The addendum highlight is a 4-pixel orange frame drawn 2 pixels outside the image.
            if (!m_bIsPreviousRevision && m_bIsAddendum && m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Highlight) {
                oAddendumPen = new System.Drawing.Pen(Mirilix.Utilities.GUI.Support.ColorUtil.BB_ORANGE, 4f);
                oImageBox.Inflate(2, 2);
                pArgs.Graphics.DrawRectangle(oAddendumPen, oImageBox);
                oAddendumPen.Dispose();
                oImageBox.Inflate(-2, -2);
            }
            System.Drawing.Color oBorderColor;
            // The border follows this item's own selection: a 1-pixel gray border normally, a
            // 3-pixel blue border when selected.
            if (!m_bSelected) {
                oBorderColor = System.Drawing.Color.FromArgb(120, 120, 120);
            } else {
                oBorderColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_BLUE10;
            }
            System.Drawing.Pen oBorderPen = new System.Drawing.Pen(oBorderColor, m_bSelected ? 3f : 1f);
            pArgs.Graphics.DrawRectangle(oBorderPen, oImageBox);
            oBorderPen.Dispose();
            if (pDrawCursor) {
                System.Drawing.Pen oCursorPen = new System.Drawing.Pen(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor, 1f);
                oCursorPen.DashPattern = new float[]{1f, 1f};
                System.Drawing.Rectangle oCursorBox = oImageBox;
                // The dotted cursor frame sits 3 pixels outside the image.
                oCursorBox.Inflate(3, 3);
                pArgs.Graphics.DrawRectangle(oCursorPen, oCursorBox);
                oCursorPen.Dispose();
            }
        }
        /// <summary>
        /// pPoint is compared with unscrolled layout boxes, so it must be in content coordinates.
        /// Previous revisions ignore clicks in stack mode. A click on either arrow returns true
        /// even at the end of the stack where the index doesn't change. Next can step up to Count,
        /// which shows this item.
        /// </summary>
        internal bool HandleStackArrowClick(System.Drawing.Point pPoint) {
            if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack) {
                if (m_bIsPreviousRevision) {
                    return false;
                }
                if (m_oStack != null) {
                    if (m_oPrevArrowBox.Contains(pPoint)) {
                        if (m_iStackIndex > 0) {
                            m_iStackIndex--;
                        }
                        return true;
                    }
                    if (m_oNextArrowBox.Contains(pPoint)) {
                        if (m_iStackIndex < m_oStack.Count) {
                            m_iStackIndex++;
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// In stack mode, an addendum with a member on show is hit only through that member's
        /// selection box and never through its own. Visibility is checked only in stack mode.
        /// </summary>
        internal PageSetItem HitTest(System.Drawing.Point pPoint) {
            if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack) {
                if (m_bIsPreviousRevision || !m_bIsVisible) {
                    return null;
                }
                if (m_oStack != null && m_bIsAddendum && m_iStackIndex < m_oStack.Count) {
                    PageSetItem oStackItem = m_oStack[m_iStackIndex];
                    if (oStackItem.m_oSelectionBox.Contains(pPoint)) {
                        return oStackItem;
                    }
                    return null;
                }
            }
            if (m_oSelectionBox.Contains(pPoint)) {
                return this;
            }
            return null;
        }
        /// <summary>
        /// Returns the item hit at pPoint, or null. A plain click selects the hit item and clears
        /// the others, while pToggle flips only the hit item.
        /// </summary>
        internal PageSetItem SelectAt(System.Drawing.Point pPoint, bool pToggle) {
            if (m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack) {
                if (m_bIsPreviousRevision || !m_bIsVisible) {
                    return null;
                }
                if (m_oStack != null) {
                    // When a member is on show, a miss clears every stack member and this item,
                    // even while toggling.
                    if (m_bIsAddendum && m_iStackIndex < m_oStack.Count) {
                        PageSetItem oStackItem = m_oStack[m_iStackIndex];
                        if (oStackItem.m_oSelectionBox.Contains(pPoint)) {
                            if (pToggle) {
                                oStackItem.m_bSelected = !oStackItem.m_bSelected;
                            } else {
                                oStackItem.m_bSelected = true;
                            }
                            if (!pToggle) {
                                foreach (PageSetItem oItem in m_oStack) {
                                    if (oItem != oStackItem) {
                                        oItem.Selected = false;
                                    }
                                }
                                m_bSelected = false;
                            }
                            return oStackItem;
                        }
                        foreach (PageSetItem oItem in m_oStack) {
                            oItem.Selected = false;
                        }
                        m_bSelected = false;
                        return null;
                    }
                    // With this item on show or no addendum, a plain click first clears all stack
                    // members and then tests this item's own box.
                    if (!pToggle) {
                        foreach (PageSetItem oItem in m_oStack) {
                            oItem.Selected = false;
                        }
                    }
                }
            }
            if (!m_bIsVisible) {
                return null;
            }
            if (m_oSelectionBox.Contains(pPoint)) {
                if (pToggle) {
                    m_bSelected = !m_bSelected;
                } else {
                    m_bSelected = true;
                }
                return this;
            }
            // A plain click outside this item deselects it, while a toggle click leaves its
            // selection as it was.
            if (!pToggle) {
                m_bSelected = false;
            }
            return null;
        }
        /// <summary>
        /// Returns true when the row is hovered, or when the hover state of either arrow changed,
        /// so a caller can tell whether a repaint is needed. Row hover is tracked only when
        /// thumbnails are hidden, and being previewed also counts as hovered.
        /// </summary>
        internal bool UpdateMouseOver(System.Drawing.Point pPoint) {
            bool bWasOverPrev = m_bMouseOverPrev;
            bool bWasOverNext = m_bMouseOverNext;
            if (m_bIsAddendum && m_oPageSetBEXFile.AddendumActionValue == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumAction.Stack) {
                m_bMouseOverPrev = m_oPrevArrowBox.Contains(pPoint);
                m_bMouseOverNext = m_oNextArrowBox.Contains(pPoint);
            } else {
                m_bMouseOverPrev = false;
                m_bMouseOverNext = false;
            }
            m_bMouseOver = false;
            if (!this.PageSetBEXFile.ShowPageThumbnails) {
                m_bMouseOver = m_oSelectionBox.Contains(pPoint) || m_bPreviewed;
            }
            return m_bMouseOver || bWasOverPrev != m_bMouseOverPrev || bWasOverNext != m_bMouseOverNext;
        }
        /// <summary>
        /// Uses the same bounds as the arrows. It returns false at index 0, or when there is no
        /// stack, without changing anything.
        /// </summary>
        internal bool StackPrevious() {
            if (m_oStack != null && m_iStackIndex > 0) {
                m_iStackIndex--;
                return true;
            }
            return false;
        }
        internal bool StackNext() {
            // Can step up to Count, which shows this item, and returns false once there.
            if (m_oStack != null && m_iStackIndex < m_oStack.Count) {
                m_iStackIndex++;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Passing this item selects Count; passing a stack member selects its index; an item not
        /// in the stack leaves the index unchanged.
        /// </summary>
        internal void SetCurrentStackItem(PageSetItem pItem) {
            if (m_oStack != null) {
                if (pItem == this) {
                    m_iStackIndex = m_oStack.Count;
                    return;
                }
                int iIndex = m_oStack.IndexOf(pItem);
                if (iIndex > -1) {
                    m_iStackIndex = iIndex;
                }
            }
        }
        public PageSetItem CurrentStackItem {
            get {
                // Returns this item when there is no stack or when the index equals the stack
                // count.
                if (m_oStack == null || m_oStack.Count == m_iStackIndex) {
                    return this;
                }
                return m_oStack[m_iStackIndex];
            }
        }
        /// <summary>
        /// Builds a ".bxc" file name from the hex hash of the directory, the hex length of the
        /// directory, the hex hash of the base name and the decimal page index. Items with the same
        /// file path and page index therefore get the same name.
        /// </summary>
        public string TempImageFileName {
            get {
                string sDirectory = System.IO.Path.GetDirectoryName(m_sFileName);
                string sName = System.IO.Path.GetFileNameWithoutExtension(m_sFileName);
                System.Text.StringBuilder oBuilder = new System.Text.StringBuilder();
                oBuilder.Append(Mirilix.Core.SharedUtilities.StringUtil.GetHashCode(sDirectory).ToString("X"));
                oBuilder.Append('-');
                oBuilder.Append(sDirectory.Length.ToString("X"));
                oBuilder.Append('-');
                oBuilder.Append(Mirilix.Core.SharedUtilities.StringUtil.GetHashCode(sName).ToString("X"));
                oBuilder.Append('-');
                oBuilder.Append(m_iPageIndex.ToString());
                oBuilder.Append(".bxc");
                return oBuilder.ToString();
            }
        }
        internal bool IsDocumentLoaded() {
            PageSetDocument oPageSetDocument = m_oPageSetBEXFile.GetPageSetDocument(m_sFileName);
            // True only when a page set document for this file exists and reports itself open.
            return oPageSetDocument != null && oPageSetDocument.IsOpen();
        }
        public string Category {
            get {
                return m_sCategory;
            }
            set {
                m_sCategory = value;
            }
        }
        public int CategoryIndex {
            get {
                return m_iCategoryIndex;
            }
            set {
                m_iCategoryIndex = value;
            }
        }
        public float PageWidth {
            get {
                return m_fPageWidth;
            }
        }
        public float PageHeight {
            get {
                return m_fPageHeight;
            }
        }
        public bool IsCategoryItem() {
            return m_bCategoryItem;
        }
        /// <summary>
        /// Number of selected pages this item stands for: an item is one page.
        /// </summary>
        internal int GetPageSelectionCount() {
            // Counts 1 for a selected page item and 0 for a category item or an unselected page.
            return m_bSelected && !m_bCategoryItem ? 1 : 0;
        }
        /// <summary>
        /// True when a page of this item's category is selected.
        /// </summary>
        internal bool HasSelectedCategory() {
            return HasCategoryPage(true);
        }
        /// <summary>
        /// True when a page of this item's category is not selected.
        /// </summary>
        internal bool HasUnselectedCategory() {
            return HasCategoryPage(false);
        }
        /// <summary>
        /// Linear scan of the file's whole PageSetList, this item included, for a non-category item
        /// whose category string matches and whose selection equals pSelected. It returns false
        /// when the list is null or empty.
        /// </summary>
        private bool HasCategoryPage(bool pSelected) {
            System.Collections.Generic.List<PageSetItem> items = m_oPageSetBEXFile.PageSetList;
            if (items != null) {
                foreach (PageSetItem item in items) {
                    if (!item.IsCategoryItem() && item.m_sCategory == m_sCategory && item.Selected == pSelected)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Has no body in this class, so calling it on a base item changes nothing; derived items
        /// may override it.
        /// </summary>
        public virtual void Update(PageSetItem pPageSetItem, PageSetItem pCategoryItemPrev, bool pUpdateY) {
        }
    }
}
