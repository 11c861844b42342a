using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Tags;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.Tabs.PageSet
{
    /// <summary>This class represents a page in the page set.</summary>
    public class PageSetItem : IComparable<PageSetItem>
    {
        #region variables

        /// <summary>The minimum width of a label.</summary>
        private static int MINIMUM_LABEL_WIDTH {
            get { return FormsUtil.ScaleUIHiRes(10); }
        }

        /// <summary>The height of a label.</summary>
        internal static int LABEL_HEIGHT {
            get { return FormsUtil.ScaleUIHiRes(30); }
        }

        /// <summary>The offset for the arrow buttons.</summary>
        private static int ARROW_SPACING {
            get { return FormsUtil.ScaleUIHiRes(5); }
        }

        /// <summary>The size of the arrow button.</summary>
        private static int ARROW_SIZE {
            get { return FormsUtil.ScaleUIHiRes(30); }
        }

        /// <summary>The offset of non active stacked pages.</summary>
        private static int PAGE_STACK_OFFSET {
            get { return FormsUtil.ScaleUIHiRes(10); }
        }

        /// <summary>The text format flags for the page label.</summary>
        protected static TextFormatFlags PAGE_FORMAT = TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis;

        private static TextFormatFlags DOCUMENT_FORMAT = TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis;

        private static TextFormatFlags LISTVIEW_PAGE_FORMAT = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

        protected static TextFormatFlags LISTVIEW_DOCUMENT_FORMAT = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

        protected static int PAGE_LABEL_SPACING {
            get { return FormsUtil.ScaleUIHiRes(4); }
        }

        protected static int PAGE_IMAGE_SPACING {
            get { return FormsUtil.ScaleUIHiRes(15); }
        }

        /// <summary>The File Manager offset for the border.</summary>
        internal static int SIDE_SPACING {
            get { return FormsUtil.ScaleUIHiRes(12); }
        }

        /// <summary>The width of the page set thumbnail border.</summary>
        internal static int BORDER_WIDTH {
            get { return FormsUtil.ScaleUIHiRes(1); }
        }

        /// <summary> The width of the small red asterisk.</summary>
        private static int STAR_WIDTH {
            get { return FormsUtil.ScaleUIHiRes(12); }
        }

        /// <summary>The value used to display invalid dms status.</summary>
        private const int NO_DMS_DISPLAY_ERROR = 2147483646;

        /// <summary>The PageSetBEXFile for this item.</summary>
        protected PageSetBEXFile m_oPageSetBEXFile;
        
        protected string m_sCategory;

        /// <summary>The category index for this item.</summary>
        protected int m_iCategoryIndex;

        /// <summary>Item's category item state.</summary>
        protected bool m_bCategoryItem;

        /// <summary>Is this item visible.</summary>
        public bool m_bIsVisible;

        /// <summary>Is this item dirty (need's to be redrawn).</summary>
        private bool m_bIsDirty;

        /// <summary>Can this item be drawn or does something else, like an outside update, need to be completed.</summary>
        private bool m_bCanDraw;

        /// <summary>Can't get the page width into the PageSetItem anytime before adding it to the page set. This boolean keeps track of the first call to update when the width hasn't been read yet.</summary>
        public bool m_bCanBatchMatch;

        /// <summary>The page width for the page this item represents.</summary>
        private float m_fPageWidth;

        /// <summary>The page height for the page this item represents.</summary>
        private float m_fPageHeight;

        /// <summary>The index of the Page in the original document.</summary>
        private int m_iPageIndex;

        /// <summary>The label for this Page.</summary>
        private string m_sPageLabel;

        /// <summary>The file name of the document this is a page of.</summary>
        private string m_sFileName;

        /// <summary>The sorting key for this item.</summary>
        private string m_sSortKey;

        /// <summary>The revision key for this item.</summary>
        private string m_sRevisionKey;

        /// <summary>Is this page a revision to a previous set. This has been determined by comparing page numbers and revision numbers.</summary>
        private bool m_bIsAddendum;

        /// <summary>This page an addendum or previous revision. Determined by comparing Sheet Numbers.</summary>
        private bool m_bIsPreviousRevision;

        /// <summary>Is this PageSetItem part of a multi page pdf file.</summary>
        private bool m_bIsInMultiPageDocStack;

        /// <summary>The index of this item in the page set.</summary>
        private int m_iPageSetStackIndex;

        /// <summary>A reference to all the pages representing this Page (addendums, revisions, etc.).</summary>
        private List<PageSetItem> m_oPageSetStack;

        /// <summary>The revision count of the page.</summary>
        private int m_nRevisionCount;

        /// <summary>The rectangle for the left arrow stack button.</summary>
        private Rectangle m_oPageSetStackArrowLeftBox;

        /// <summary>The rectangle for the right arrow stack button.</summary>
        private Rectangle m_oPageSetStackArrowRightBox;

        /// <summary>Determines if the mouse is over the left arrow stack button.</summary>
        private bool m_bPageSetStackOverArrowLeft;

        /// <summary>Determines if the mouse is over the right arrow stack button.</summary>
        private bool m_bPageSetStackOverArrowRight;

        /// <summary>The rectangle that defines the space where the item, including page image and label, resides.</summary>
        private Rectangle m_oThumbnailBox;

        /// <summary>The rectangle that defines the space where the item selection box resides.</summary>
        protected Rectangle m_oSelectionBox;

        /// <summary>The rectangle that defines the space where the page image resides.</summary>
        private Rectangle m_oPageImageBox;

        /// <summary>The rectangle that defines the space where the page label resides.</summary>
        private Rectangle m_oPageLabelBox;

        /// <summary>The rectangle that defines the space where the document label resides.</summary>
        private Rectangle m_oDocumentLabelBox;

        /// <summary>The PageSetItemImageCache for this item.</summary>
        private PageSetItemImageCache m_oPageSetItemImageCache;

        /// <summary>True if the page label is shrinked (like it does when it's too long).</summary>
        private bool m_bPageEllipsed;

        /// <summary>True if the document label is shrinked (like it does when it's too long).</summary>
        private bool m_bDocumentEllipsed;

        /// <summary>True if the item is selected to take an action, else false.</summary>
        protected bool m_bSelected;

        /// <summary>True if the mouse is over the selection box, else false.</summary>
        protected bool m_bMouseOver;

        /// <summary>True if the thumbnail is being previewed in a grid view, else false.</summary>
        private bool m_bIsPreviewed;
        private bool m_bDrawFileName = true;
        private bool m_bDrawPageLabel = true;

        /// <summary>The tags of the page.</summary>
        private List<Tag> _tags;

        /// <summary>The scaling size of the page image.</summary>
        private int PREVIEW_WIDTH {
            get { return FormsUtil.ScaleUIHiRes(300); }
        }
        #endregion

        #region properties
        /// <summary>Gets the Sheet Number for this document.</summary>
        public string SheetNumberTag {
            get {
                var tag = Tags.Find(item => item.ID == TagId.PDFDocumentSheetNumber);
                if (tag == null) return string.Empty;
                return tag.ToString();
            }
        }
        internal bool HasTag(Tag tag)
        {
            return HasTag(tag.Key);
        }
        /// <summary>
        /// Gets first Tag of the page by tag key
        /// </summary>
        internal Tag GetTag(string key)
        {
            return Tags.FirstOrDefault(t => t.Key == key);
        }
        /// <summary>
        /// Gets first Tag of the page by tag id
        /// </summary>

        internal Tag GetTag(TagId id)
        {
            return Tags.FirstOrDefault(t => t.ID == id);
        }
        /// <summary>
        /// Determines whether the tag already exists in the tags of the PageSet Item
        /// </summary>
        internal bool HasTag(string key)
        {
            return Tags.Any(t => t.Key == key);
        }
        /// <summary>
        /// Determines whether the tag already exists in the tags of the PageSet Item
        /// </summary>
        internal bool HasTag(TagId id)
        {
            return Tags.Any(t => t.ID == id);
        }
        /// <summary>Gets the Sheet Name for this document.</summary>
        private string SheetNameTag {
            get {
                var tag = Tags.Find(item => item.ID == TagId.Sheet);
                if (tag == null) return string.Empty;
                return tag.ToString();
            }
        }
        /// <summary>Gets the revision number for this document.</summary>
        public string RevisionNumberTag {
            get {
                var tag = Tags.Find(item => item.ID == TagId.Revision);
                if (tag == null) return string.Empty;
                return tag.ToString();
            }
        }

        /// <summary>With just this constructor Tags are NULL and the rest are initialized.</summary>
        protected PageSetItem() {                          
            m_iPageIndex = -1;
            m_sPageLabel = string.Empty;
            m_sFileName = string.Empty;
            _tags = null;
            InitCommon();

        }

        /// <summary>Use this constructor when creating a page set item.</summary>
        public PageSetItem(PageSetBEXFile pPageSetBEXFile, PageSetDocument pPageSetDocument, DradeZa.Page pPage, int pPageIndex = -1, string pPageLabel = null, string pFileName = null, string pCategory = null, int pCategoryIndex = -1, float pPageWidth = (-1f), float pPageHeight = (-1f), List<Tag> tags = null) {
            m_oPageSetBEXFile = pPageSetBEXFile;
            // When no index or label is passed, both come from pPage. In that case pPage has to be
            // given.
            m_iPageIndex = (pPageIndex == -1) ? pPage.Index : pPageIndex;
            m_sPageLabel = (pPageLabel == null) ? pPage.PageLabel(true) : pPageLabel;
            if (pPage != null && pPage.Tags != null)
            {
                this._tags = pPage.Tags;
            }
            else
            {
                this._tags = tags;
            }
            // The file name is chosen in order: the explicit argument, then the DMS remote path of
            // the page's document, then the page set document's file name.
            if (!string.IsNullOrEmpty(pFileName)) {
                m_sFileName = pFileName;
            } else if (pPage?.Document?.DMSDocument != null) {
                m_sFileName = pPage.Document.DMSDocument.RemoteFilePath;
            } else {
                m_sFileName = pPageSetDocument.FileName;
            }
            m_sCategory = (pCategory == null) ? pPageSetDocument.Category : pCategory;
            m_iCategoryIndex = (pCategoryIndex == -1) ? pPageSetDocument.CategoryIndex : pCategoryIndex;
            // A category is read from the sheet-number tag only when no category index was passed
            // in.
            if (pCategoryIndex == -1) {
                UpdateCategoryFromTag();
            }
            m_bCategoryItem = false;
            // InitCommon runs before the width and height are stored for the same reason: called
            // later, it would overwrite them with -1.
            InitCommon();
            m_fPageWidth = pPageWidth;
            m_fPageHeight = pPageHeight;
        }

        /// <summary>Used for the serializer. DO NOT USE! It's not intended to be used by anyone other than the serializer. It is the caller's responsibility to initialize and update the variables set to default values in InitCommon().</summary>
        public PageSetItem(PageSetBEXFile pPageSetBEXFile, int pPageIndex, string pLabel, string pFileName, string pCategory, int pCategoryIndex, float pPageWidth, float pPageHeight, List<Tag> tags)
        {
            // InitCommon resets the page width and height to -1, so it must run before the fields
            // below are assigned, or the serialized sizes would be lost.
            InitCommon();

            m_oPageSetBEXFile = pPageSetBEXFile;
            m_iPageIndex = pPageIndex;
            m_sPageLabel = pLabel;
            this._tags = tags;
            m_sFileName = pFileName;
            m_sCategory = pCategory;
            m_iCategoryIndex = pCategoryIndex;
            m_fPageWidth = pPageWidth;
            m_fPageHeight = pPageHeight;
        }

        /// <summary>Common initialization code.</summary>
        private void InitCommon() {
            m_bIsAddendum = false;
            m_bIsPreviousRevision = false;
            m_bIsInMultiPageDocStack = false;
            m_iPageSetStackIndex = -1;
            m_oPageSetStack = null;
            m_oPageSetStackArrowLeftBox = Rectangle.Empty;
            m_oPageSetStackArrowRightBox = Rectangle.Empty;
            m_bPageSetStackOverArrowLeft = false;
            m_bPageSetStackOverArrowRight = false;
            m_oSelectionBox = Rectangle.Empty;
            m_oPageImageBox = Rectangle.Empty;
            m_oPageLabelBox = Rectangle.Empty;
            m_oDocumentLabelBox = Rectangle.Empty;
            m_oPageSetItemImageCache = new PageSetItemImageCache(this);
            m_bSelected = false;
            m_bIsVisible = true;
            m_bIsDirty = false;
            m_bCanDraw = true;
            m_bCanBatchMatch = false;
            m_fPageWidth = (-1f);
            m_fPageHeight = (-1f);
        }

        /// <summary>Update the stack index so that the displayed item is the one that was last viewed.</summary>
        private void UpdatePageSetStackIndex() {
            // When the stack holds pages of one multi-page file, -1 shows this item, the file's
            // first page. A revision stack instead sets the index to Count, which also means "show
            // this item", the newest revision. CurrentStackItem treats both values as this item.
            if (m_oPageSetStack.Count > 0 && m_oPageSetStack[0].IsInMultiPageDocStack) {
                m_iPageSetStackIndex = -1;
            } else {
                m_iPageSetStackIndex = m_oPageSetStack.Count;
            }
        }

        public void CopyState(PageSetItem pSource) {
            if (m_oPageSetStack != null && m_oPageSetStack.Count > 0) {
                // If the source was showing itself through the Count value, the index is
                // recomputed, because this item's stack may have a different length. Otherwise the
                // index is copied only when it is a valid position in this stack, and is left
                // unchanged when it is not.
                if (pSource.m_oPageSetStack != null && pSource.m_iPageSetStackIndex == pSource.m_oPageSetStack.Count) {
                    UpdatePageSetStackIndex();
                } else if (pSource.m_iPageSetStackIndex >= 0 && pSource.m_iPageSetStackIndex < m_oPageSetStack.Count) {
                    m_iPageSetStackIndex = pSource.m_iPageSetStackIndex;
                }
            }
            // The source's cached images are reused only when their scales match; otherwise this
            // item keeps its own cache. Either way, UpdateParent must run afterwards so the cache
            // refers to this item and not to the source.
            if (m_oPageSetItemImageCache.CheckScales(pSource.m_oPageSetItemImageCache)) {
                m_oPageSetItemImageCache = pSource.m_oPageSetItemImageCache;
            }
            m_oPageSetItemImageCache.UpdateParent(this);
            m_bSelected = pSource.m_bSelected;
        }

        public override string ToString() {
            string tString = string.Empty;
            switch (m_oPageSetBEXFile.SortBy) {
            case PageSetBEXFile.PageSortBy.PageLabelOnly:
                tString = PageLabel;
                break;
            case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                tString = DocumentLabel + " + " + PageLabel;
                break;
            case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                tString = DocumentLabel + " + " + m_iPageIndex;
                break;
            }
            if (m_oPageSetBEXFile.CatType != PageSetBEXFile.CategoryType.CategoryTypeNone) {
                tString = m_sCategory + " + " + tString;
            }
            return tString;
        }

        /// <summary>Gets the page set item's PDF document.</summary>
        public DradeZa.Document GetDocument(bool pAllowTemp, bool pIgnoreCacheFlag = false, int pFlags = int.MaxValue) {
            return m_oPageSetBEXFile.GetDocument(m_sFileName, pAllowTemp, false, pIgnoreCacheFlag, pFlags);
        }
        #endregion

        #region properties

        /// <summary>Gets a reference to the PageSetBEXFile.</summary>
        public PageSetBEXFile PageSetBEXFile {
            get { return m_oPageSetBEXFile; }
        }

        /// <summary>Gets the page index.</summary>
        public int PageIndex {
            get { return m_iPageIndex; }
        }

        /// <summary>Gets the PDF page for this page set item.</summary>
        public DradeZa.Page Page {
            get { return m_oPageSetBEXFile.GetPage(m_sFileName, m_iPageIndex, false); }
        }

        /// <summary>Gets the document's file name without extension.</summary>
        public string ForcedDocumentLabel {
            get { return Path.GetFileNameWithoutExtension(m_sFileName); }
        }

        /// <summary>Gets the document label: the sheet name tag if sheet names are shown, else the file name.</summary>
        public string DocumentLabel {
            get {
                if (!m_oPageSetBEXFile.PageSetShowSheetName) {
                    return Path.GetFileNameWithoutExtension(m_sFileName);
                }
                return SheetNameTag;
            }
        }

        /// <summary>Gets the document's file name.</summary>
        public string DocumentFileName {
            get { return m_sFileName; }
        }

        /// <summary>Gets the stored page label of this item.</summary>
        public string ForcedPageLabel {
            get { return m_sPageLabel; }
        }

        /// <summary>Gets the PDF page label for this page.</summary>
        public string PageLabel {
            get {
                if (!m_oPageSetBEXFile.PageSetShowSheetNumber) {
                    return m_sPageLabel;
                }
                return SheetNumberTag;
            }
        }

        /// <summary>Gets the Tags of this item.</summary>
        public List<Tag> Tags {
            get {
                if (_tags == null)
                    _tags = new List<Tag>();
                return this._tags;
            }
            set { this._tags = value; }
        }

        /// <summary>Gets a bool that determines if this page an addendum.</summary>
        public bool IsAddendum {
            get { return m_bIsAddendum; }
        }

        /// <summary>Gets a bool that determines if this page a previous revision.</summary>
        public bool IsPreviousRevision {
            get { return m_bIsPreviousRevision; }
        }

        /// <summary>Gets a bool that determines if this item is a page of a multi-page document stack.</summary>
        public bool IsInMultiPageDocStack {
            get { return m_bIsInMultiPageDocStack; }
            set { m_bIsInMultiPageDocStack = value; }
        }

        /// <summary>Gets a bool that determines if the mouse is over the page set item.</summary>
        public bool IsMouseOver {
            get { return m_bMouseOver; }
        }

        /// <summary>Gets or sets a bool that determines if this thumbnail is being previewed in a grid view.</summary>
        public virtual bool IsPreviewed {
            get { return m_bIsPreviewed; }
            set { m_bIsPreviewed = value; }
        }

        /// <summary>Gets or sets a bool that determines if this thumbnail should draw the label for the DradeZa.Document this thumbnail item belongs to.</summary>
        public bool DrawFileName {
            get { return m_bDrawFileName; }
            set { m_bDrawFileName = value; }
        }
        /// <summary>Gets or sets a bool that determines if this thumbnail should draw the page label for the page this thumbnail item represents.</summary>
        public bool DrawPageLabel {
            get { return m_bDrawPageLabel; }
            set { m_bDrawPageLabel = value; }
        }

        /// <summary>Gets a bool that determines if this page is dirty (needs to be redrawn).</summary>
        public bool IsDirty {
            get { return m_bIsDirty; }
        }

        /// <summary>Gets or sets a boolean that determines if this item should be drawn as selected.</summary>
        public virtual bool Selected {
            get { return m_bSelected; }
            set { m_bSelected = value; }
        }

        /// <summary>Gets the PageSetItemImageCache for this item.</summary>
        public PageSetItemImageCache ImageCache {
            get { return m_oPageSetItemImageCache; }
        }

        /// <summary>Gets a reference to all the pages representing this Page (addendums, revisions, etc.).</summary>
        public List<PageSetItem> PageSetStack {
            get { return m_oPageSetStack; }
        }

        /// <summary>Gets the revision count for this item.</summary>
        public int RevisionCount {
            get {
                // In Highlight mode the count is whatever was assigned through the setter. In
                // every other mode it is the live stack length, or 0 when there is no stack.
                if (this.PageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Highlight) {
                    return m_nRevisionCount;
                } else if (m_oPageSetStack != null) {
                    return m_oPageSetStack.Count;
                } else {
                    return 0;
                }
            }
            set { m_nRevisionCount = value; }
        }
        #endregion

        #region get page
        /// <summary>Gets the PDF page this item represents.</summary>
        /// <param name="pIgnoreCacheFlag">ignore document cache flag.</param>
        public DradeZa.Page GetPage(bool pIgnoreCacheFlag) {
            return m_oPageSetBEXFile.GetPage(m_sFileName, m_iPageIndex, pIgnoreCacheFlag);
        }
        #endregion

        #region check previous revision
        /// <summary>Determines whether the this PageSetItem represents a page that is a previous revision of the item passed in (a page that has the same page number but a revision count greater than the revision count of the item passed.)</summary>
        public bool CheckPreviousRevision(PageSetItem pPageSetItem, bool pUpdateLocal = true) {
            // A page counts as a previous revision only when both sort keys match, the revision
            // key is non-empty and equal, and the other item is an addendum. An empty revision key
            // therefore never marks anything superseded.
            bool tResult = m_sSortKey != null && m_sSortKey.Equals(pPageSetItem.m_sSortKey) && !String.IsNullOrEmpty(m_sRevisionKey) && m_sRevisionKey.Equals(pPageSetItem.m_sRevisionKey) && pPageSetItem.IsAddendum;
            // Passing false lets callers test the relation without changing this item's flag.
            if (pUpdateLocal) {
                m_bIsPreviousRevision = tResult;
            }
            return tResult;
        }
        #endregion

        #region set previous revision
        /// <summary>Sets the page set item to be previous revision.</summary>
        public void SetPreviousRevision(bool pNewValue) {
            m_bIsPreviousRevision = pNewValue;
        }
        #endregion

        #region set is addendum
        /// <summary>Sets the page set item to be an addendum.</summary>
        internal void SetIsAddendum(bool pIsAddendum, string pSortKey, string pRevisionKey) {
            m_sSortKey = pSortKey;
            // When multi-page files are stacked and this file has more than one page, the file is
            // never marked as an addendum and its revision key is cleared. Its pages then stack
            // only by file, not by revision.
            if (!PageSetBEXFile.StackMultiPageDocs || PageSetBEXFile.GetPageSetItemCount(DocumentFileName) <= 1) {
                m_bIsAddendum = pIsAddendum;
                m_sRevisionKey = pRevisionKey;
            } else {
                m_bIsAddendum = false;
                m_sRevisionKey = string.Empty;
            }
        }
        #endregion

        #region add stack
        internal void AddStack(List<PageSetItem> pStackedPageSetItems) {
            m_oPageSetStack = new List<PageSetItem>(pStackedPageSetItems);
            UpdatePageSetStackIndex();
        }

        internal int RevisionStackCount {
            get {
                if (m_oPageSetStack == null) {
                    return 0;
                } else {
                    return m_oPageSetStack.Count;
                }
            }
        }
        #endregion

        #region offset item
        /// <summary>Offset this page item and all its components.</summary>
        internal void OffsetItem(int pOffset) {
            // Only vertical positions shift, so this fits re-flowing items up or down without a
            // new layout pass.
            m_oThumbnailBox.Y += pOffset;
            m_oSelectionBox.Y += pOffset;
            m_oDocumentLabelBox.Y += pOffset;
            m_oPageLabelBox.Y += pOffset;
            m_oPageImageBox.Y += pOffset;
            m_oPageSetStackArrowLeftBox.Y += pOffset;
            m_oPageSetStackArrowRightBox.Y += pOffset;
        }
        #endregion

        #region get selection width
        /// <summary>Gets the width of the selection box based on the thubmnail width.</summary>
        protected int GetSelectionWidth(int thumbnailWidth) {
            int offset = SIDE_SPACING;
            return thumbnailWidth - (offset * 2);
        }
        #endregion

        #region get layout positions 
        /// <summary>Gets this item's label, image scale, and page image sizes, including width, height.</summary>
        public virtual Rectangle UpdatePosition(bool pShowDocumentLabel, Rectangle pThumbnailBox, bool pShowPageImage = true) {
            m_oThumbnailBox = pThumbnailBox;
            // Hidden previous revisions keep their position but get zero height and empty boxes.
            // DoDraw skips zero-height thumbnails, and the empty boxes prevent hit tests from
            // matching.
            if (m_bIsPreviousRevision && m_oPageSetBEXFile.PreviousRevisionActionValue == PageSetBEXFile.PreviousRevisionAction.Hide) {
                m_oThumbnailBox.Height = 0;
                m_oSelectionBox = Rectangle.Empty;
                m_oPageLabelBox = Rectangle.Empty;
                m_oPageImageBox = Rectangle.Empty;
                m_oDocumentLabelBox = Rectangle.Empty;
                return m_oThumbnailBox;
            }
            int offset = SIDE_SPACING;
            int selectionWidth = m_oThumbnailBox.Width - (offset * 2);
            //preload the revu label box, to set width with
            m_oDocumentLabelBox = LabelSize(DocumentLabel, PageSetItem.DOCUMENT_FORMAT, selectionWidth - (STAR_WIDTH / 2), out m_bDocumentEllipsed);
            //set labels and dupe state
            if (pShowDocumentLabel) {
                if (m_oPageSetBEXFile.PageSetShowDocumentLabel || m_oPageSetBEXFile.PageSetShowSheetName) {
                    this.DrawFileName = true;
                } else {
                    m_oDocumentLabelBox.Height = 0;
                    this.DrawFileName = false;
                }
                m_oDocumentLabelBox.Location = new Point(offset + PAGE_IMAGE_SPACING, m_oThumbnailBox.Y);
            } else {
                m_oDocumentLabelBox.Height = 0;
                this.DrawFileName = false;
            }
            //preload the image scale
            //preload width and height for scaling
            PDF.Page tPage = null;
            // The page is loaded only when a size is still unknown (-1). Stored sizes avoid
            // opening the document during layout.
            if (m_fPageWidth == -1f || m_fPageHeight == -1f) {
                tPage = Page;
            }
            if (m_fPageWidth == -1f && tPage != null) {
                m_fPageWidth = tPage.Width;
            }
            if (m_fPageHeight == -1f && tPage != null) {
                m_fPageHeight = tPage.Height;
            }
            // The page is fitted to the selection width minus image spacing on both sides. For
            // example, at 100% scaling with a 200 px thumbnail, the selection width is 176, and
            // 176 - 30 = 146 px. A 612 by 792 page then gets scale 146 / 612 ≈ 0.239, giving an
            // image of 146 by 189.
            float scale = (selectionWidth - 2 * PAGE_IMAGE_SPACING) / m_fPageWidth;
            float width = m_fPageWidth * scale;
            float height = m_fPageHeight * scale;
            // The image is centred horizontally in the thumbnail and placed directly under the
            // document label.
            m_oPageImageBox = new Rectangle((int)((m_oThumbnailBox.Width - width) / 2) + m_oThumbnailBox.X, m_oThumbnailBox.Y + m_oDocumentLabelBox.Height, (int)width, (int)height);
            //call object for changes in scale
            if (pShowPageImage) {
                m_oPageSetItemImageCache.UpdateScale(this, scale, m_oPageImageBox.Size);
            } else {
                // In list mode no image is shown inline, but the cache is still scaled to a fixed
                // preview width, for use by the hover preview.
                scale = PREVIEW_WIDTH / m_fPageWidth;
                Size size = new Size((int)(m_fPageWidth * scale), (int)(m_fPageHeight * scale));
                m_oPageSetItemImageCache.UpdateScale(this, scale, size);
            }
            // The image height is zeroed after the scale call, so the cache above still received
            // the real size.
            if (!pShowPageImage) {
                m_oPageImageBox.Height = 0;
            }
            //generate the label location
            m_oPageLabelBox = LabelSize(PageLabel, PageSetItem.PAGE_FORMAT, (int)width, out m_bPageEllipsed);
            DrawPageLabel = m_oPageSetBEXFile.PageSetShowPageLabel || m_oPageSetBEXFile.PageSetShowSheetNumber;
            //generate the stack arrow locations
            bool multiPageTabSheets = PageSetBEXFile.StackMultiPageDocs && m_oPageSetBEXFile.GetPageSetItemCount(this.DocumentFileName) > 1;
            // Stacked items reserve room for two arrows and four spacings, so the page label is
            // measured narrower. Both arrows sit on the row just below the image.
            if ((m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack && m_bIsAddendum) || multiPageTabSheets) {
                m_oPageLabelBox = LabelSize(PageLabel, PageSetItem.PAGE_FORMAT, selectionWidth - (ARROW_SPACING * 4) - (ARROW_SIZE * 2), out m_bPageEllipsed);
                m_oPageSetStackArrowLeftBox = new Rectangle(offset, m_oPageImageBox.Bottom, ARROW_SIZE, ARROW_SIZE);
                m_oPageSetStackArrowRightBox = new Rectangle(m_oThumbnailBox.Width - offset - ARROW_SIZE, m_oPageImageBox.Bottom, ARROW_SIZE, ARROW_SIZE);
            } else {
                m_oPageSetStackArrowLeftBox = Rectangle.Empty;
                m_oPageSetStackArrowRightBox = Rectangle.Empty;
            }
            // The page label is centred within the selection width, then shifted right by the side
            // offset.
            m_oPageLabelBox.Location = new Point((selectionWidth - m_oPageLabelBox.Width) / 2 + offset, m_oPageImageBox.Bottom);
            //determine overall box
            m_oThumbnailBox.Height = m_oDocumentLabelBox.Height + m_oPageImageBox.Height + m_oPageLabelBox.Height;
            m_oSelectionBox = new Rectangle(offset, m_oThumbnailBox.Y, selectionWidth + 1, m_oThumbnailBox.Height);
            // List mode lays everything out on one LABEL_HEIGHT row. The document label goes on
            // the left after the left arrow, and the page label is right-aligned before the right
            // arrow.
            if (!pShowPageImage) {
                m_oDocumentLabelBox.X = offset + ARROW_SIZE;
                m_oDocumentLabelBox.Y = m_oPageLabelBox.Y = m_oSelectionBox.Y;
                m_oPageLabelBox.X = offset + selectionWidth - m_oPageLabelBox.Width - ARROW_SIZE;
                m_oPageLabelBox.Height = LABEL_HEIGHT;
                m_oSelectionBox.Height = LABEL_HEIGHT;
                // The real image height is restored after the row is laid out, though the row
                // itself stays LABEL_HEIGHT tall.
                m_oPageImageBox.Height = (int)height;
                m_oThumbnailBox.Height = m_oSelectionBox.Height;
                if ((m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack && m_bIsAddendum) || multiPageTabSheets) {
                    m_oPageSetStackArrowLeftBox.Y = m_oSelectionBox.Top;
                    m_oPageSetStackArrowRightBox.Y = m_oSelectionBox.Top;
                }
                // When only one of the two labels is shown, it takes the whole span between the
                // document label's left edge and the page label's right edge.
                if (!(m_oPageSetBEXFile.PageSetShowDocumentLabel || m_oPageSetBEXFile.PageSetShowSheetName)) {
                    m_oPageLabelBox = new Rectangle(m_oDocumentLabelBox.Left, m_oPageLabelBox.Top, m_oPageLabelBox.Right - m_oDocumentLabelBox.Left, PageSetItem.LABEL_HEIGHT);
                } else if (!(m_oPageSetBEXFile.PageSetShowPageLabel || m_oPageSetBEXFile.PageSetShowSheetNumber)) {
                    m_oDocumentLabelBox = new Rectangle(m_oDocumentLabelBox.Left, m_oPageLabelBox.Top, m_oPageLabelBox.Right - m_oDocumentLabelBox.Left, m_oDocumentLabelBox.Height);
                } else {
                    int labelWidth = m_oSelectionBox.Width - (ARROW_SIZE * 2) - (ARROW_SPACING * 4);
                    // When both labels are shown and overlap, the document label is cut at the
                    // page label. If that leaves it no wider than the page label, the two split
                    // their combined width evenly. For example, 60 + 100 gives 80 each.
                    if (m_oDocumentLabelBox.IntersectsWith(m_oPageLabelBox)) {
                        m_oDocumentLabelBox.Width = m_oPageLabelBox.X - m_oDocumentLabelBox.X;
                        if (m_oDocumentLabelBox.Width <= m_oPageLabelBox.Width) {
                            int sharedWidth = m_oDocumentLabelBox.Width + m_oPageLabelBox.Width;
                            sharedWidth /= 2;
                            m_oDocumentLabelBox.Width = sharedWidth;
                            m_oPageLabelBox.X = m_oDocumentLabelBox.Width + m_oDocumentLabelBox.X;
                            m_oPageLabelBox.Width = sharedWidth;
                        }
                    }
                    // The page label is never allowed to start under the left arrow. If it does,
                    // it is pushed past the arrow and given the full width between the arrows.
                    if (m_oPageLabelBox.Left < m_oSelectionBox.Left + ARROW_SIZE + (ARROW_SPACING * 2)) {
                        m_oPageLabelBox.X = m_oSelectionBox.Left + ARROW_SIZE + (ARROW_SPACING * 2);
                        m_oPageLabelBox.Width = labelWidth;
                    }
                }
            }
            return m_oThumbnailBox;
        }
        #endregion

        #region update dimensions
        /// <summary>Used to update page set item dimensions while page autofit is going.</summary>
        public void UpdateDimensions(float pWidth, float pHeight) {
            m_fPageWidth = pWidth;
            m_fPageHeight = pHeight;
        }
        #endregion

        #region get page label size
        /// <summary>Gets the size of the sheet label.</summary>
        public Rectangle GetLabelSize() {
            bool labelTruncated;
            // 200 is an unscaled maximum width, in pixels, used for measuring.
            return LabelSize(PageLabel, PageSetItem.PAGE_FORMAT, 200, out labelTruncated);
        }
        #endregion

        #region label size
        /// <summary>Gets the page label string dimensions.</summary>
        private Rectangle LabelSize(string pLabel, TextFormatFlags pFomat, int pMaxWidth, out bool pEllipsed) {
            Font tFont = m_oPageSetBEXFile.GetFont();
            Rectangle tReturn = Rectangle.Empty;
            pEllipsed = false;
            Size tProposedSize = Size.Empty;
            if (String.IsNullOrEmpty(pLabel)) {
                // An empty label is measured as four digits, so blank labels still keep a usable
                // width.
                tProposedSize = TextRenderer.MeasureText("8888", tFont, new Size(pMaxWidth, Int32.MaxValue), (pFomat ^ TextFormatFlags.WordEllipsis));
            } else {
                // XOR removes WordEllipsis, which every format passed here contains. Measuring
                // without ellipsis gives the label's full width, so overflow can be detected.
                tProposedSize = TextRenderer.MeasureText(pLabel, tFont, new Size(pMaxWidth, Int32.MaxValue), (pFomat ^ TextFormatFlags.WordEllipsis));
            }
            // The result is clamped between MINIMUM_LABEL_WIDTH and pMaxWidth. Only the width and
            // height are set; the location stays at 0,0 for the caller to place.
            if (tProposedSize.Width > pMaxWidth) {
                pEllipsed = true;
                tReturn.Width = pMaxWidth;
            } else if (tProposedSize.Width < PageSetItem.MINIMUM_LABEL_WIDTH) {
                tReturn.Width = PageSetItem.MINIMUM_LABEL_WIDTH;
            } else {
                tReturn.Width = tProposedSize.Width;
            }
            tReturn.Height = PageSetItem.LABEL_HEIGHT;
            return tReturn;
        }
        #endregion

        #region update box positions
        /// <summary>Gets the rectangle bound for the label.</summary>
        public Rectangle ThumbnailBox {
            get { return m_oThumbnailBox; }
        }

        /// <summary>Gets the rectangle bound for the image.</summary>
        public Rectangle PageImageBox {
            get { return m_oPageImageBox; }
        }

        /// <summary>Gets or sets the rectangle bound for the label.</summary>
        public Rectangle PageLabelBox {
            get { return m_oPageLabelBox; }
            set { m_oPageLabelBox = value; }
        }

        /// <summary>Gets the rectangle bound for the page label edit box.</summary>
        public Rectangle PageLabelEditBox {
            get { return new Rectangle(m_oSelectionBox.X + PageSetItem.PAGE_LABEL_SPACING, m_oPageLabelBox.Y, m_oSelectionBox.Width - (PageSetItem.PAGE_LABEL_SPACING * 2), m_oPageLabelBox.Height); }
        }

        /// <summary>Gets the rectangle bound for the selection box.</summary>
        public Rectangle SelectionBox {
            get { return new Rectangle(m_oSelectionBox.Location, m_oSelectionBox.Size); }
        }

        /// <summary>Gets or sets the rectangle bound for the file name.</summary>
        public Rectangle DocumentLabelBox {
            get { return m_oDocumentLabelBox; }
            set { m_oDocumentLabelBox = value; }
        }
        #endregion

        #region sort
        /// <summary>Compare by the category indexes.</summary>
        private int CompareCategoryIndex(PageSetItem pOther) {
            if (m_iCategoryIndex < pOther.m_iCategoryIndex) {
                return -1;
            } else if (m_iCategoryIndex > pOther.m_iCategoryIndex) {
                return 1;
            } else {
                if (IsCategoryItem() && !pOther.IsCategoryItem()) {
                    return -1;
                } else if (!IsCategoryItem() && pOther.IsCategoryItem()) {
                    return 1;
                } else {
                    return 0;
                }
            }
        }

        /// <summary>Compares page by the page label using a numeric algorithm.</summary>
        private int NumericComparePageLabels(string pPageLabel, string pOtherPageLabel, string pDocumentLabel, string pOtherDocumentLabel, int pDirection, int pStackDirection) {
            int tReturn = PDFUtil.NumericCompareTo(pPageLabel, pOtherPageLabel);
            if (tReturn == 0) {
                tReturn = PDFUtil.NumericCompareTo(pDocumentLabel, pOtherDocumentLabel);
                // With a stack direction of 1 or -1, this is the same as testing tReturn for zero.
                if (tReturn * pStackDirection == 0) {
                    tReturn = PDFUtil.NumericCompareTo(pPageLabel, pOtherPageLabel);
                }
            }
            return tReturn * pDirection;
        }

        /// <summary>Compares the page by file name, then by page label using a numeric algorithm.</summary>
        private int NumericCompareFileNamePageLabel(string pPageLabel, string pOtherPageLabel, string pDocumentLabel, string pOtherDocumentLabel, int pStackDirection) {
            int tReturn = PDFUtil.NumericCompareTo(pDocumentLabel, pOtherDocumentLabel) * pStackDirection;
            if (tReturn == 0) {
                tReturn = PDFUtil.NumericCompareTo(pPageLabel, pOtherPageLabel) * pStackDirection;
            }
            return tReturn;
        }

        /// <summary>Compares the page by file name, then by page index using a numeric algorithm.</summary>
        private int NumericCompareFileNamePageIndex(string pDocumentLabel, string pOtherDocumentLabel, int pPageIndex, int pOtherPageIndex, int pStackDirection) {
            int tReturn = PDFUtil.NumericCompareTo(pDocumentLabel, pOtherDocumentLabel) * pStackDirection;
            if (tReturn == 0) {
                tReturn = pPageIndex.CompareTo(pOtherPageIndex) * pStackDirection;
            }
            return tReturn;
        }

        /// <summary>Compare the page by the String CompareTo methodology/></summary>
        private int ComparePageLabels(string pPageLabel, string pOtherPageLabel, string pDocumentLabel, string pOtherDocumentLabel, int pPageIndex, int pOtherPageIndex, int pStackDirection) {
            int tReturn = pPageLabel.CompareTo(pOtherPageLabel) * pStackDirection;
            if (tReturn == 0) {
                tReturn = pDocumentLabel.CompareTo(pOtherDocumentLabel) * pStackDirection;
                if (tReturn == 0) {
                    tReturn = pPageIndex.CompareTo(pOtherPageIndex) * pStackDirection;
                }
            }
            return tReturn;
        }

        /// <summary>Compares the page by file name, then by page label using the String CompareTo methodology.</summary>
        private int CompareFileNamePageLabel(string pPageLabel, string pOtherPageLabel, string pDocumentLabel, string pOtherDocumentLabel, int pStackDirection) {
            int tReturn = pDocumentLabel.CompareTo(pOtherDocumentLabel) * pStackDirection;
            if (tReturn == 0) {
                tReturn = pPageLabel.CompareTo(pOtherPageLabel) * pStackDirection;
            }
            return tReturn;
        }

        /// <summary>Compares the page by file name, then by page index using the String CompareTo methodology.</summary>
        private int CompareFileNamePageIndex(string pDocumentLabel, string pOtherDocumentLabel, int pPageIndex, int pOtherPageIndex, int pStackDirection) {
            int tReturn = pDocumentLabel.CompareTo(pOtherDocumentLabel) * pStackDirection;
            if (tReturn == 0) {
                tReturn = pPageIndex.CompareTo(pOtherPageIndex) * pStackDirection;
            }
            return tReturn;
        }

        private int CompareMultiPageDocs(PageSetItem pOther, int pStackDirection) {
            int tReturn = 0;
            if (PageSetBEXFile.StackMultiPageDocs && this.DocumentFileName == pOther.DocumentFileName) {
                // Within a stacked multi-page file, page index 0 always sorts first, because it is
                // the item that carries the stack. The remaining pages follow in index order.
                if (m_iPageIndex == 0 && PageSetBEXFile.GetPageSetItemCount(this.DocumentFileName) > 1) {
                    tReturn = -1 * pStackDirection;
                } else if (pOther.PageIndex == 0 && PageSetBEXFile.GetPageSetItemCount(this.DocumentFileName) > 1) {
                    tReturn = pStackDirection;
                } else if (m_iPageIndex > 0) {
                    tReturn = m_iPageIndex.CompareTo(pOther.PageIndex) * pStackDirection;
                }
            }
            return tReturn;
        }

        public int CompareTo(PageSetItem pOther) {
            int tSortDirection = 1;
            bool tSortType = false;
            // Categories sort before anything else, by index, and a category item comes before the
            // pages of its category.
            if (m_oPageSetBEXFile.CatType != PageSetBEXFile.CategoryType.CategoryTypeNone) {
                int tReturn = CompareCategoryIndex(pOther);
                if (tReturn != 0) {
                    return tReturn;
                }
            }
            switch (m_oPageSetBEXFile.SortType) {
            case PageSetBEXFile.PageSortType.AlphaNumericAscending:
                tSortDirection = 1;
                break;
            case PageSetBEXFile.PageSortType.AlphaNumericDescending:
                tSortDirection = -1;
                break;
            case PageSetBEXFile.PageSortType.NumericAscending:
                tSortDirection = 1;
                tSortType = true;
                break;
            case PageSetBEXFile.PageSortType.NumericDescending:
                tSortDirection = -1;
                tSortType = true;
                break;
            }
            // The null check comes after the switch so that a null item is placed according to the
            // sort direction.
            if (pOther == null) {
                return -1 * tSortDirection;
            }
            
            int tResult = 0;
            if (tSortType) {
                // The sort key is compared only when both keys are non-empty. If either is empty,
                // the tie-breakers below decide the order.
                if (!string.IsNullOrEmpty(m_sSortKey) && !string.IsNullOrEmpty(pOther.m_sSortKey)) {
                    tResult = PDFUtil.NumericCompareTo(m_sSortKey, pOther.m_sSortKey) * tSortDirection;
                }
                int tStackDirection = tSortDirection;
                if (tResult == 0) {
                    // Pages sharing a revision key in Stack mode keep ascending order even in a
                    // descending sort, so each revision stack stays in revision order.
                    if (m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack && m_sRevisionKey != string.Empty && m_sRevisionKey.Equals(pOther.m_sRevisionKey)) {
                        tStackDirection = 1;
                    }
                    tResult = CompareMultiPageDocs(pOther, tStackDirection);
                }
                if (tResult == 0 && m_oPageSetBEXFile.SortByTag) {
                    // The revision tag breaks ties after the sort key and the multi-page order.
                    tResult = tResult = PDFUtil.NumericCompareTo(this.RevisionNumberTag, pOther.RevisionNumberTag) * tStackDirection;
                }
                // The numeric path returns as soon as any earlier step has decided the order. The
                // alphanumeric path below reaches the same outcome by guarding each step instead.
                if (tResult != 0) {
                    return tResult;
                }
                switch (m_oPageSetBEXFile.SortBy) {
                case PageSetBEXFile.PageSortBy.PageLabelOnly:
                    // The comparisons here use the stored file name and page label rather than the
                    // displayed sheet name and number, so changing the display options does not
                    // reorder pages.
                    tResult = NumericComparePageLabels(ForcedPageLabel, pOther.ForcedPageLabel, ForcedDocumentLabel, pOther.ForcedDocumentLabel, tSortDirection, tStackDirection);
                    break;
                case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                    tResult = NumericCompareFileNamePageLabel(ForcedPageLabel, pOther.ForcedPageLabel, ForcedDocumentLabel, pOther.ForcedDocumentLabel, tStackDirection);
                    break;
                case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                    tResult = NumericCompareFileNamePageIndex(ForcedDocumentLabel, pOther.ForcedDocumentLabel, m_iPageIndex, pOther.PageIndex, tStackDirection);
                    break;
                }
            } else {
                if (!string.IsNullOrEmpty(m_sSortKey) && !string.IsNullOrEmpty(pOther.m_sSortKey)) {
                    tResult = string.Compare(m_sSortKey, pOther.m_sSortKey) * tSortDirection;
                }
                int tStackDirection = tSortDirection;
                if (tResult == 0) {
                    if (m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack && m_sRevisionKey != string.Empty && m_sRevisionKey.Equals(pOther.m_sRevisionKey)) {
                        tStackDirection = 1;
                    }
                    tResult = CompareMultiPageDocs(pOther, tStackDirection);
                }
                if (tResult == 0 && m_oPageSetBEXFile.SortByTag) {
                    tResult = PDFUtil.NumericCompareTo(this.RevisionNumberTag, pOther.RevisionNumberTag) * tStackDirection;
                }
                if (tResult == 0) {
                    switch (m_oPageSetBEXFile.SortBy) {
                        case PageSetBEXFile.PageSortBy.PageLabelOnly:
                            tResult = ComparePageLabels(ForcedPageLabel, pOther.ForcedPageLabel, ForcedDocumentLabel, pOther.ForcedDocumentLabel, m_iPageIndex, pOther.PageIndex, tStackDirection);
                            break;
                        case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                            tResult = CompareFileNamePageLabel(ForcedPageLabel, pOther.ForcedPageLabel, ForcedDocumentLabel, pOther.ForcedDocumentLabel, tStackDirection);
                            break;
                        case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                            tResult = CompareFileNamePageIndex(ForcedDocumentLabel, pOther.ForcedDocumentLabel, m_iPageIndex, pOther.PageIndex, tStackDirection);
                            break;
                    }
                }
            }
            return tResult;
        }
        #endregion

        #region draw
        ///<summary>Draw mouse over rectangle.</summary>
        protected void DrawMouseOverRectangle(PaintEventArgs e, Rectangle pSelectionBox) {
            using (SolidBrush tBrush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity))) {
                e.Graphics.FillRectangle(tBrush, pSelectionBox);
            }
        }

        /// <summary>Draws the PageSetItem unless a draw of it is already in progress.</summary>
        internal virtual bool Draw(PaintEventArgs e, Font pFont, int pOffset, bool pDrawCursor, bool pDrawPageImage) {
            // If a draw is already in progress, this returns true without drawing. The try/finally
            // makes sure drawing is allowed again even if DoDraw throws.
            if (!m_bCanDraw) {
                return true;
            }
            bool tIsVisible = false;
            m_bCanDraw = false;
            try {
                tIsVisible = DoDraw(e, pFont, pOffset, pDrawCursor, pDrawPageImage);
            } finally {
                m_bCanDraw = true;
            }
            return tIsVisible;
        }

        private void MarkDirty(PageSetDocument pPsd) {
            m_bIsDirty = true;
            // The owning document is marked dirty along with every page in this item's stack, so
            // the whole stack is refreshed together.
            pPsd.IsDirty = true;
            if (m_oPageSetStack != null) {
                foreach (PageSetItem tPageSetItem in m_oPageSetStack) {
                    tPageSetItem.m_bIsDirty = true;
                    PageSetDocument tPageSetDocument = m_oPageSetBEXFile.GetPageSetDocument(tPageSetItem.DocumentFileName);
                    if (tPageSetDocument != null) {
                        tPageSetDocument.IsDirty = true;
                    }
                }
            }
        }

        private bool DoDraw(PaintEventArgs e, Font pFont, int pOffset, bool pDrawCursor, bool pDrawPageImage) {
            bool tIsVisible = false;
            Rectangle tRectangle = new Rectangle();
            PageSetItem tItem = this;
            Rectangle tThumb = m_oThumbnailBox;
            tThumb.Offset(0, -pOffset);
            // Zero-height items are hidden previous revisions and are never painted. Items outside
            // the clip rectangle are skipped as well.
            if (e.ClipRectangle.IntersectsWith(tThumb) && tThumb.Height != 0) {
                tIsVisible = true;
                bool multiPageTabSheets = PageSetBEXFile.StackMultiPageDocs && m_oPageSetBEXFile.GetPageSetItemCount(this.DocumentFileName) > 1;
                PageSetDocument tPageSetDoc = m_oPageSetBEXFile.GetPageSetDocument(m_sFileName);
                if (tPageSetDoc != null) {
                    // The cached flag is cleared before the document is fetched. Its old value
                    // decides whether the page-count check runs: only when the document was not
                    // cached before.
                    bool tOldCacheState = tPageSetDoc.m_bIsCached;
                    tPageSetDoc.m_bIsCached = false;
                    if (pDrawPageImage) {
                        PDF.Document tCacheDoc = tPageSetDoc.GetDocument(true, false, PageSetItem.NO_DMS_DISPLAY_ERROR, true);
                        if (tCacheDoc != null && !tOldCacheState) {
                            // If the page count or the page list no longer matches the open
                            // document, this item, its stack and their documents are marked dirty
                            // so they can be refreshed.
                            if (m_oPageSetBEXFile.GetPageSetItemCount(m_sFileName) != tCacheDoc.DocCatalog.Pages.Count || !m_oPageSetBEXFile.PagesMatch(tCacheDoc, m_sFileName)) {
                                MarkDirty(tPageSetDoc);
                            }
                        }
                    }
                }
                tRectangle = m_oSelectionBox;
                tRectangle.Offset(0, -pOffset);
                if (pDrawPageImage) {
                    //draw unscaled page
                    tRectangle.Inflate(BORDER_WIDTH, BORDER_WIDTH);
                    using (Pen tOutlinePen = new Pen(BBTheme.Theme.ControlOutlineColor, BORDER_WIDTH)) {
                        e.Graphics.DrawRectangle(tOutlinePen, tRectangle);
                    }
                    tRectangle.Inflate(-BORDER_WIDTH, -BORDER_WIDTH);
                    if (!DrawFileName) {
                        //when using overlaps on pages that do not have thumbnails, erase the background
                        using (SolidBrush tDarker = new SolidBrush(BBTheme.Theme.UIBackgroundColor)) {
                            // The strip covers four border widths around the top edge, hiding the
                            // outline where thumbnails without a file label overlap.
                            e.Graphics.FillRectangle(tDarker, tRectangle.X, tRectangle.Y - BORDER_WIDTH * 2, tRectangle.Width + BORDER_WIDTH, BORDER_WIDTH * 4);
                        }
                    }
                } else {
                    bool tSelected = m_bSelected;
                    bool tPageIsMouseOver = m_bMouseOver;
                    if (m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack || multiPageTabSheets) {
                        // For a stack, the highlight follows the selection state of the page being
                        // shown, not this item.
                        if (m_oPageSetStack != null && m_oPageSetStack.Count > 0 && m_iPageSetStackIndex < m_oPageSetStack.Count && m_iPageSetStackIndex >= 0) {
                            tSelected = m_oPageSetStack[m_iPageSetStackIndex].Selected;
                        }
                        // While the pointer is over an arrow, the row hover is suppressed so that
                        // only the arrow appears highlighted.
                        if (m_bPageSetStackOverArrowLeft || m_bPageSetStackOverArrowRight) {
                            tPageIsMouseOver = false;
                        }
                    }
                    if (tPageIsMouseOver && tSelected) {
                        //selected highlight
                        using (SolidBrush tBrush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.SelectedHoverOpacity))) {
                            e.Graphics.FillRectangle(tBrush, tRectangle);
                        }
                    } else if (tPageIsMouseOver) {
                        //hover highlight
                        DrawMouseOverRectangle(e, tRectangle);
                    } else if (tSelected) {
                        //selected highlight
                        using (SolidBrush tBrush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.SelectedOpacity))) {
                            e.Graphics.FillRectangle(tBrush, tRectangle);
                        }
                    } else {
                        //normal background
                        using (SolidBrush tBrush = new SolidBrush(BBTheme.Theme.UIBackgroundColor)) {
                            e.Graphics.FillRectangle(tBrush, tRectangle);
                        }
                        if (!m_bIsPreviousRevision && m_bIsAddendum && m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Highlight) {
                            Pen tPen = new Pen(BBTheme.Theme.OrangeColor, FormsUtil.ScaleUIHiRes(2));
                            e.Graphics.DrawRectangle(tPen, tRectangle);
                            tPen.Dispose();
                        }
                    }
                    tRectangle.Inflate(BORDER_WIDTH, BORDER_WIDTH);
                    using (Pen tOutlinePen = new Pen(BBTheme.Theme.ControlOutlineColor, BORDER_WIDTH)) {
                        e.Graphics.DrawRectangle(tOutlinePen, tRectangle);
                    }
                    tRectangle.Inflate(-BORDER_WIDTH, -BORDER_WIDTH);
                    if (pDrawCursor) {
                        Pen tPenSelection = new Pen(BBTheme.Theme.RecessedUIColor, BORDER_WIDTH);
                        tPenSelection.DashPattern = new float[] {BORDER_WIDTH, BORDER_WIDTH};
                        tRectangle.Inflate(BORDER_WIDTH, BORDER_WIDTH);
                        e.Graphics.DrawLine(tPenSelection, new Point(tRectangle.Left, tRectangle.Top), new Point(tRectangle.Left, tRectangle.Bottom));
                        tRectangle.Inflate(-BORDER_WIDTH, -BORDER_WIDTH);
                        tPenSelection.Dispose();
                    }
                }
                //if the item is in a stack then update the item to be drawn (for images)
                if (m_oPageSetStack != null && m_oPageSetStack.Count > 0 && (m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack || multiPageTabSheets)) {
                    if (m_iPageSetStackIndex < m_oPageSetStack.Count && m_iPageSetStackIndex >= 0) {
                        tItem = m_oPageSetStack[m_iPageSetStackIndex];
                    }                
                    // The left arrow shows when a stacked page other than the first is displayed.
                    // For multi-page files it also shows at index 0.
                    if (m_iPageSetStackIndex > 0 || (multiPageTabSheets && m_iPageSetStackIndex >= 0)) {
                        //draw left arrow background
                        Color tColor;
                        if (m_bPageSetStackOverArrowLeft) {
                            tColor = ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity);
                        } else {
                            tColor = BBTheme.Theme.UIBackgroundColor;
                        }
                        Rectangle tPSSAL = new Rectangle(m_oPageSetStackArrowLeftBox.X, m_oPageSetStackArrowLeftBox.Y - pOffset, m_oPageSetStackArrowLeftBox.Width, m_oPageSetStackArrowLeftBox.Height);
                        Rectangle tPSSAImageL = new Rectangle(m_oPageSetStackArrowLeftBox.X + ARROW_SPACING, m_oPageSetStackArrowLeftBox.Y - pOffset + ARROW_SPACING, FormsUtil.ImageScalingSize.Width, FormsUtil.ImageScalingSize.Height);
                        using (SolidBrush tBrush = new SolidBrush(tColor)) {
                            e.Graphics.FillRectangle(tBrush, tPSSAL);
                        }
                        e.Graphics.DrawImage(BBTheme.Theme.Images.LeftArrow, tPSSAImageL);

                    }
                    // For multi-page files the right arrow disappears at the last entry. For
                    // revision stacks it disappears only at Count, when this item is shown.
                    int stackCount = multiPageTabSheets ? m_oPageSetStack.Count - 1 : m_oPageSetStack.Count;
                    if (m_iPageSetStackIndex < stackCount) {
                        //draw right arrow background
                        Color tColor;
                        if (m_bPageSetStackOverArrowRight) {
                            tColor = ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity);
                        } else {
                            tColor = BBTheme.Theme.UIBackgroundColor;
                        }
                        Rectangle tPSSAR = new Rectangle(m_oPageSetStackArrowRightBox.X, m_oPageSetStackArrowRightBox.Y - pOffset, m_oPageSetStackArrowRightBox.Width, m_oPageSetStackArrowRightBox.Height);
                        Rectangle tPSSAImageR = new Rectangle(m_oPageSetStackArrowRightBox.X + ARROW_SPACING, m_oPageSetStackArrowRightBox.Y - pOffset + ARROW_SPACING, FormsUtil.ImageScalingSize.Width, FormsUtil.ImageScalingSize.Height);
                        using (SolidBrush tBrush = new SolidBrush(tColor)) {
                            e.Graphics.FillRectangle(tBrush, tPSSAR);
                        }
                        e.Graphics.DrawImage(BBTheme.Theme.Images.RightArrow, tPSSAImageR);
                    }

                    if (pDrawPageImage) {
                        //draw previous and next pages of the current item under that item so that the images show that there are more items for the user to see
                        if (m_iPageSetStackIndex > 0) {
                            //draw the previous stack item before-hand
                            m_oPageSetStack[m_iPageSetStackIndex - 1].DrawPage(e, -PAGE_STACK_OFFSET, pOffset, false);
                        } else if (m_oPageSetBEXFile.StackMultiPageDocs && tItem.PageIndex > this.PageIndex) {
                            PageSetItem tDrawItem = m_iPageSetStackIndex >= 1 ? m_oPageSetStack[m_iPageSetStackIndex - 1] : this;
                            tDrawItem.DrawPage(e, -PAGE_STACK_OFFSET, pOffset, false);
                        }
                        if (m_iPageSetStackIndex < m_oPageSetStack.Count - 1) {
                            //draw the next stack item before-hand
                            m_oPageSetStack[m_iPageSetStackIndex + 1].DrawPage(e, PAGE_STACK_OFFSET, pOffset, false);
                        } else if (m_iPageSetStackIndex < m_oPageSetStack.Count) {
                            // When a multi-page stack is showing a later page, this item is not
                            // drawn again as the "next" page.
                            if (!m_oPageSetBEXFile.StackMultiPageDocs || tItem.PageIndex <= this.PageIndex) {
                                DrawPage(e, PAGE_STACK_OFFSET, pOffset, false);
                            }
                        }
                        tItem.DrawPage(e, 0, pOffset, pDrawCursor);
                    }

                } else {
                    if (pDrawPageImage) {
                        DrawPage(e, 0, pOffset, pDrawCursor);
                    }
                }
                //find a color for the text
                Color tColorText = BBTheme.Theme.PrimaryTextColor;
                if (!pDrawPageImage && m_oPageSetBEXFile.PreviousRevisionActionValue == PageSetBEXFile.PreviousRevisionAction.GrayOut) {
                    if (m_bIsPreviousRevision) {
                        // Alpha 128 shows the text at half opacity, greying out superseded rows.
                        tColorText = Color.FromArgb(128, tColorText);
                    } else if (m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack && m_oPageSetStack != null && m_oPageSetStack.Count > 0 && m_iPageSetStackIndex < m_oPageSetStack.Count) {
                        //Comparing entire page stack to just this Page here
                        tColorText = Color.FromArgb(128, tColorText);
                    }
                }

                Rectangle tTextBoxPage = tItem.m_oPageLabelBox;
                Rectangle tTextBoxRevu = m_oDocumentLabelBox;
                if (pDrawPageImage) {
                    // In thumbnail mode the document label is clipped to the selection box's right
                    // edge.
                    tTextBoxRevu.Width = Math.Min(tTextBoxRevu.Width, tRectangle.Right - tTextBoxRevu.Left);
                }
                //if we need to draw a label for open file dupes then draw it
                if (DrawFileName) {
                    bool drawStar = false;
                    if (IsDocumentOpened()) {
                        var tDoc = GetDocument(true, false, PageSetItem.NO_DMS_DISPLAY_ERROR);
                        if (tDoc != null && tDoc.IsDirty) {
                            drawStar = true;
                            // When the open document has unsaved changes, the label gives up
                            // STAR_WIDTH so the asterisk fits before the image edge, or before the
                            // page label in list mode.
                            if ((pDrawPageImage && tTextBoxRevu.Right + STAR_WIDTH > tRectangle.Right) || (!pDrawPageImage && tTextBoxRevu.Right + STAR_WIDTH > tTextBoxPage.Left)) {
                                tTextBoxRevu.Width -= STAR_WIDTH;
                            }
                        }
                    }
                    tTextBoxRevu.Offset(0, -pOffset);
                    TextRenderer.DrawText(e.Graphics, tItem.DocumentLabel, pFont, tTextBoxRevu, tColorText, pDrawPageImage ? PageSetItem.DOCUMENT_FORMAT : PageSetItem.LISTVIEW_DOCUMENT_FORMAT);
                    if (drawStar) {
                        Rectangle tRectStar = new Rectangle(tTextBoxRevu.Right, tTextBoxRevu.Y, STAR_WIDTH, tTextBoxRevu.Height);
                        TextRenderer.DrawText(e.Graphics, "*", pFont, tRectStar, tColorText, pDrawPageImage ? PageSetItem.DOCUMENT_FORMAT : PageSetItem.LISTVIEW_DOCUMENT_FORMAT);
                    }
                }
                if (DrawPageLabel) {
                    tTextBoxPage.Offset(0, -pOffset);
                    TextFormatFlags tMuchWiderTextBoxes = PageSetItem.PAGE_FORMAT;
                    if (!pDrawPageImage){
                        if (m_oPageSetBEXFile.PageSetShowDocumentLabel || m_oPageSetBEXFile.PageSetShowSheetName) {
                            // This inner check reads the global preferences rather than this page
                            // set's settings, so the two can pick different alignments.
                            if (WinPreferences.Keg.PageSetShowDocumentLabel || WinPreferences.Keg.PageSetShowSheetName) {
                                tMuchWiderTextBoxes = PageSetItem.LISTVIEW_PAGE_FORMAT;
                            } else {
                                tMuchWiderTextBoxes = PageSetItem.LISTVIEW_DOCUMENT_FORMAT;
                            }
                        }
                    } else {
                        // The page label is moved down by 5 scaled pixels in thumbnail mode.
                        tTextBoxPage.Offset(0, FormsUtil.ScaleUIHiRes(5));
                    }
                    TextRenderer.DrawText(e.Graphics, tItem.PageLabel, pFont, tTextBoxPage, tColorText, tMuchWiderTextBoxes);
                }

                // In list mode, crossed-out rows get a strike line between the arrows. Multi-page
                // stacks are excluded.
                if (!pDrawPageImage && m_oPageSetBEXFile.PreviousRevisionActionValue == PageSetBEXFile.PreviousRevisionAction.CrossOut && !multiPageTabSheets) {
                    Pen tBluePen = new Pen(BBTheme.Theme.LightRedColor, FormsUtil.ScaleUIHiRes(1));
                    if (m_bIsPreviousRevision) {
                        e.Graphics.DrawLine(tBluePen, tRectangle.Left + ARROW_SIZE, tRectangle.Top + tRectangle.Height / 2, tRectangle.Right - ARROW_SIZE, tRectangle.Top + tRectangle.Height / 2);
                    } else if (m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack && m_oPageSetStack != null && m_oPageSetStack.Count > 0 && m_iPageSetStackIndex < m_oPageSetStack.Count) {
                        //Comparing entire page stack to just this Page here
                        tItem = m_oPageSetStack[m_iPageSetStackIndex];
                        if (tItem.IsPreviousRevision) {
                            e.Graphics.DrawLine(tBluePen, tRectangle.Left + ARROW_SIZE, tRectangle.Top + tRectangle.Height / 2, tRectangle.Right - ARROW_SIZE, tRectangle.Top + tRectangle.Height / 2);
                        }
                    }
                    tBluePen.Dispose();
                }
            }
            return tIsVisible;
        }

        /// <summary>Draw the image of this page.</summary>
        private void DrawPage(PaintEventArgs e, int pOffsetX, int pOffsetY, bool pDrawCursor) {
            Rectangle tPageBox = m_oPageImageBox;
            tPageBox.Offset(pOffsetX, -pOffsetY);
            m_oPageSetItemImageCache.DrawImage(e.Graphics, tPageBox);
            if (m_bIsPreviousRevision) {
                switch (m_oPageSetBEXFile.PreviousRevisionActionValue) {
                    case PageSetBEXFile.PreviousRevisionAction.Hide:
                    // Hide also gets the grey fill here, because a hidden item can still be drawn
                    // as a neighbour in a stack.
                    case PageSetBEXFile.PreviousRevisionAction.GrayOut:
                        using (SolidBrush tStriper = new SolidBrush(BBTheme.Theme.DisabledColor)) {
                            e.Graphics.FillRectangle(tStriper, tPageBox);
                        }
                        break;
                    case PageSetBEXFile.PreviousRevisionAction.CrossOut:
                        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        Pen tPens = new Pen(BBTheme.Theme.LightRedColor, FormsUtil.ScaleUIHiRes(2));
                        e.Graphics.DrawLine(tPens, tPageBox.Left, tPageBox.Top, tPageBox.Right, tPageBox.Bottom);
                        e.Graphics.DrawLine(tPens, tPageBox.Left, tPageBox.Bottom, tPageBox.Right, tPageBox.Top);
                        tPens.Dispose();
                        e.Graphics.SmoothingMode = SmoothingMode.None;
                        break;
                }
            }
            if (!m_bIsPreviousRevision && m_bIsAddendum && m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Highlight) {
                Pen tPen = new Pen(BBTheme.Theme.OrangeColor, 4);
                tPageBox.Inflate(2, 2);
                e.Graphics.DrawRectangle(tPen, tPageBox);
                tPen.Dispose();
                tPageBox.Inflate(-2, -2);
            }
            // Selected pages get a 3 px focus-coloured outline; other pages get a 1 px outline.
            Pen tPageBoxRectangle = new Pen((m_bSelected ? BBTheme.Theme.ItemFocusedColor : BBTheme.Theme.ControlOutlineColor), (m_bSelected ? 3 : 1));
            e.Graphics.DrawRectangle(tPageBoxRectangle, tPageBox);
            tPageBoxRectangle.Dispose();
            if (pDrawCursor) {
                Pen tPenSelection = new Pen(BBTheme.Theme.RecessedUIColor, BORDER_WIDTH);
                tPenSelection.DashPattern = new float[] {1f, 1f};
                Rectangle tFocus = tPageBox;
                tFocus.Inflate(BORDER_WIDTH, BORDER_WIDTH);
                e.Graphics.DrawRectangle(tPenSelection, tFocus);
                tPenSelection.Dispose();
            }
        }
        #endregion

        #region user commands
        /// <summary>Determines if the page set item should change it's page stack index. Also, when hovering over a preview item, this function gets called and sets the image preview window to appear on a different page in the stack.</summary>
        internal bool CheckPageSetStackArrows(Point pMouseLocation) {
            bool multiPageTabSheets = PageSetBEXFile.StackMultiPageDocs && m_oPageSetBEXFile.GetPageSetItemCount(this.DocumentFileName) > 1;
            // && binds tighter than ||, so in a multi-page stack only the first page, index 0,
            // responds to the arrows unless Stack mode is on.
            if (m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack || multiPageTabSheets && m_iPageIndex == 0) {
                if (m_bIsPreviousRevision) {
                    return false;
                }
                if (m_oPageSetStack != null) {
                    if (m_oPageSetStackArrowLeftBox.Contains(pMouseLocation)) {
                        // Multi-page stacks may step left down to -1, which returns to this item.
                        // Revision stacks stop at 0, because Count rather than -1 is what stands
                        // for this item there.
                        int leftStackCnt = multiPageTabSheets ? -1 : 0;
                        if (m_iPageSetStackIndex > leftStackCnt) {
                            m_iPageSetStackIndex--;
                        }
                        // A click inside an arrow box counts as handled even at the end of the
                        // stack, so it never falls through to selection.
                        return true;
                    } else if (m_oPageSetStackArrowRightBox.Contains(pMouseLocation)) {
                        // The right limit mirrors the left one. Multi-page stacks stop at the last
                        // entry, Count - 1. Revision stacks may reach Count, which shows this item
                        // again.
                        int rightStackCnt = multiPageTabSheets ? m_oPageSetStack.Count - 1 : m_oPageSetStack.Count;
                        if (m_iPageSetStackIndex < rightStackCnt) {
                            m_iPageSetStackIndex++;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Gets the PageSetItem that resides at the point the user clicked. This function is only called if the mouse is released and no page label editing is occurring.</summary>
        internal PageSetItem GetPageSetItem(Point pMouseLocation) {
            //first check to see if the item is in a stack
            bool multiPageTabSheets = PageSetBEXFile.StackMultiPageDocs && m_oPageSetBEXFile.GetPageSetItemCount(this.DocumentFileName) > 1;
            if (m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack || multiPageTabSheets) {
                if (m_bIsPreviousRevision || !m_bIsVisible) {
                    return null;
                }
                // In a stack, only the page currently shown can be hit. Index -1 resolves to this
                // item.
                if (m_oPageSetStack != null && (m_bIsAddendum || multiPageTabSheets) && m_iPageSetStackIndex < m_oPageSetStack.Count) {
                    PageSetItem tPageSetItem = (m_iPageSetStackIndex >= 0) ? m_oPageSetStack[m_iPageSetStackIndex] : this;
                    if (tPageSetItem.m_oSelectionBox.Contains(pMouseLocation)) {
                        return tPageSetItem;
                    }
                    return null;
                }
            }
            if (m_oSelectionBox.Contains(pMouseLocation)) {
                return this;
            }
            return null;
        }

        /// <summary>Determines the page box that was clicked - Drops page selection if a different page was clicked (except when shift key was not pressed down). This function is only called if the mouse is released and no page label editing is occurring.</summary>
        internal PageSetItem CheckPageBox(Point pMouseLocation, bool pToggleSelect) {
            //first check to see if the item is in a stack
            bool multiPageTabSheets = PageSetBEXFile.StackMultiPageDocs && m_oPageSetBEXFile.GetPageSetItemCount(this.DocumentFileName) > 1;
            if (m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack || multiPageTabSheets) {
                if (m_bIsPreviousRevision || !m_bIsVisible) {
                    return null;
                }
                if (m_oPageSetStack != null) {
                    if ((m_bIsAddendum || multiPageTabSheets) && m_iPageSetStackIndex < m_oPageSetStack.Count) {
                        PageSetItem tPageSetItem = (m_iPageSetStackIndex >= 0) ? m_oPageSetStack[m_iPageSetStackIndex] : this;
                        if (tPageSetItem.m_oSelectionBox.Contains(pMouseLocation)) {
                            // A toggle click flips only the clicked page. A plain click selects it
                            // and clears every other page in the stack, including this item when
                            // it is not the clicked page.
                            if (pToggleSelect) {
                                tPageSetItem.m_bSelected = !tPageSetItem.m_bSelected;
                            } else {
                                tPageSetItem.m_bSelected = true;
                            }
                            if (!pToggleSelect) {
                                foreach (PageSetItem tPsi in m_oPageSetStack) {
                                    if (tPsi != tPageSetItem) {
                                        tPsi.Selected = false;
                                    }
                                }
                                if (tPageSetItem != this) {
                                    m_bSelected = false;
                                }
                            }
                            return tPageSetItem;
                        }
                        // A click that misses the shown page of a stack clears the selection of
                        // the whole stack.
                        foreach (PageSetItem tStackItem in m_oPageSetStack) {
                            tStackItem.Selected = false;
                        }
                        m_bSelected = false;
                        return null;
                    } else if (!pToggleSelect) {
                        foreach (PageSetItem tPageSetItem in m_oPageSetStack) {
                            tPageSetItem.Selected = false;
                        }
                    }
                }
            }
            // Hidden items never take a click.
            if (!m_bIsVisible) {
                return null;
            }
            if (m_oSelectionBox.Contains(pMouseLocation)) {
                if (pToggleSelect) {
                    m_bSelected = !m_bSelected;
                } else {
                    m_bSelected = true;
                }
                return this;
            } else if (!pToggleSelect) {
                m_bSelected = false;
            }
            return null;
        }
        #endregion

        internal virtual bool CheckMouseOverState(Point pMouseLocation) {
            bool tOldLeft = m_bPageSetStackOverArrowLeft;
            bool tOldRight = m_bPageSetStackOverArrowRight;
            // Arrow hover is tracked only for addenda in Stack mode.
            if (m_bIsAddendum && m_oPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack) {
                m_bPageSetStackOverArrowLeft = m_oPageSetStackArrowLeftBox.Contains(pMouseLocation);
                m_bPageSetStackOverArrowRight = m_oPageSetStackArrowRightBox.Contains(pMouseLocation);
            } else {
                m_bPageSetStackOverArrowLeft = false;
                m_bPageSetStackOverArrowRight = false;
            }
            bool tOldMouse = m_bMouseOver;
            m_bMouseOver = false;
            // Row hover is tracked only in list mode. An item being previewed counts as hovered
            // even when the pointer is elsewhere.
            if (!this.PageSetBEXFile.ShowPageThumbnails) {
                m_bMouseOver = m_oSelectionBox.Contains(pMouseLocation) | m_bIsPreviewed;
            }
            // True means the hover or arrow state changed and the item needs repainting.
            return (m_bMouseOver != tOldMouse) || ((tOldLeft != m_bPageSetStackOverArrowLeft || tOldRight != m_bPageSetStackOverArrowRight));
        }

        /// <summary>This function sets the index to display one page less than the currently displayed stack item.</summary>
        internal bool ArrowLeft() {
            // Unlike the arrow click, this never steps below 0, so keyboard stepping cannot return
            // a multi-page stack to this item at -1.
            if (m_oPageSetStack != null && m_iPageSetStackIndex > 0) {
                m_iPageSetStackIndex--;
                return true;
            }
            return false;
        }

        /// <summary>This function sets the index to display one page greater than the currently displayed stack item.</summary>
        internal bool ArrowRight() {
            if (m_oPageSetStack == null) {
                return false;
            }
            // This uses the same right-hand limit as CheckPageSetStackArrows, so keyboard stepping
            // and arrow clicks end on the same page.
            int stackCount = PageSetBEXFile.StackMultiPageDocs && m_oPageSetBEXFile.GetPageSetItemCount(this.DocumentFileName) > 1 ? m_oPageSetStack.Count - 1 : m_oPageSetStack.Count;
            if (m_oPageSetStack != null && m_iPageSetStackIndex < stackCount) {
                m_iPageSetStackIndex++;
                return true;
            }
            return false;
        }

        /// <summary>Sets the stack index to the specified PageSetItem.</summary>
        internal void SetCurrentStackItem(PageSetItem pPageSetItem) {
            if (m_oPageSetStack != null) {
                if (pPageSetItem == this) {
                    //this is the current item
                    m_iPageSetStackIndex = m_oPageSetStack.Count;
                    return;
                }
                int tIndex = m_oPageSetStack.IndexOf(pPageSetItem);
                if (tIndex > -1) {
                    m_iPageSetStackIndex = tIndex;
                }
            }
        }

        /// <summary>Gets the page set item in this item's stack that is currently displayed.</summary>
        public PageSetItem CurrentStackItem {
            get {
                // An index equal to the stack count, or -1, means this item itself is shown rather
                // than one of its stacked pages. Any index in between selects that entry of the
                // stack.
                if (m_oPageSetStack == null || m_oPageSetStack.Count == m_iPageSetStackIndex || m_iPageSetStackIndex == -1) {
                    return this;
                }
                return m_oPageSetStack[m_iPageSetStackIndex];
            }
        }

        /// <summary>Gets the temporary image filename to be used by this page set item.</summary>
        public string TempImageFileName {
            get {
                string tFolder;
                // DMS and URL names are used whole as the folder part, because
                // Path.GetDirectoryName does not fit them.
                if (DMSManager.IsSharePoint(m_sFileName) || DMSManager.IsProjectWise(m_sFileName) || DMSManager.IsStudioProject(m_sFileName) || WebUtil.IsUrl(m_sFileName)) {
                    tFolder = m_sFileName;
                } else {
                    tFolder = Path.GetDirectoryName(m_sFileName);
                }
                string tName = Path.GetFileNameWithoutExtension(m_sFileName);
                StringBuilder tFullName = new StringBuilder();
                // The cache name is made of hex segments: the folder hash, the folder length, the
                // file-name hash, and then the decimal page index. Each page of each file gets its
                // own name.
                tFullName.Append(StringUtil.GetHashCode(tFolder).ToString("X"));
                tFullName.Append("-");
                tFullName.Append(tFolder.Length.ToString("X"));
                tFullName.Append("-");
                tFullName.Append(StringUtil.GetHashCode(tName).ToString("X"));
                tFullName.Append("-");
                tFullName.Append(m_iPageIndex.ToString());
                tFullName.Append(".bxc");
                return tFullName.ToString();
            }
        }

        /// <summary>Determines whether this page is open in Revu as a tab.</summary>
        internal bool IsDocumentOpened() {
            return m_oPageSetBEXFile.IsDocumentOpened(m_sFileName);
        }

        /// <summary>Gets or sets this item's category.</summary>
        public string Category {
            get {
                return m_sCategory;
            }
            set {
                 m_sCategory = value;
            }
        }

        /// <summary>Gets or sets this item's category index.</summary>
        public int CategoryIndex {
            get {
                return m_iCategoryIndex;
            }
            set {
                m_iCategoryIndex = value;
            }
        }

        public int PageSetStackIndex {
            get {
                return m_iPageSetStackIndex;
            }
            set {
                m_iPageSetStackIndex = value;
            }
        }

        /// <summary>Gets the page width.</summary>
        public float PageWidth {
            get { return m_fPageWidth; }
        }

        /// <summary>Gets the page height.</summary>
        public float PageHeight {
            get { return m_fPageHeight; }
        }

        /// <summary>Gets whether this item is a category item.</summary>
        public bool IsCategoryItem() {
            return m_bCategoryItem;
        }

        public virtual void Update(PageSetItem pPageSetItem, PageSetItem pCategoryItemPrev, bool pUpdateY) { }

        /// <summary>init Category from PageSetItem tag.</summary>
        public void UpdateCategoryFromTag() {
            //the sort type of category is alphaNum, make sure that tags are up-to-date
            if (!m_bCategoryItem) {
                PageSetDocument tPageSetDocument = m_oPageSetBEXFile.GetPageSetDocument(this.DocumentFileName);
                m_oPageSetBEXFile.UpdateCategoryFromTag(SheetNumberTag, tPageSetDocument, ref m_sCategory, ref m_iCategoryIndex);
            }
        }
    }	// end class
} // end namespace
