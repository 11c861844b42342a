/*
 * Pairs a current-revision page with its new-revision counterpart, records whether processing the
 * pair succeeded, and carries compare or overlay output details. Each instance takes a sequence
 * number from a static counter shared by all instances. CompareTo uses that number as the last
 * tie-breaker, so equal items keep their creation order. Sorting reads only the current-revision
 * page, by file name or display label depending on the match type given at construction.
 */
namespace Mirilix.Windows.Dialogs.BatchMatch
{
    using System;
    using Mirilix.Windows.Dialogs.CompareDocuments;
    using Mirilix.Redline.Dialogs.PagesManagement;

    public class BatchPageMatchItem : Core.Utilities.Eventing.Weak.WeakPropertyChangedNotifier, IComparable
    {
        public ICompareDocsItem CompareDocumentsItem { get; set; }

        public int CompareDocumentTargetPage { get; set; }

        public string OverlayCompareOutputDocPathFull { get; set; }

        public string OverlayCompareOutputDocShortFilename { get; set; }

        #region MEMBERS

        private BatchSinglePageItem m_oNewRevPageItem;

        private BatchSinglePageItem m_oCurrentRevPageItem;

        private BatchMatchTypeEnu m_eBatchMatchType;

        private int m_iID;

        /// <summary>
        /// Shared counter, so the first item created gets ID 0, the next gets 1, and so on.
        /// </summary>
        private static int BASEID = 0;

        private bool m_bProcessSucceeded;

        private string m_sErrorString;
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Item to hold a pair of pages
        /// </summary>
        public BatchPageMatchItem(
            BatchSinglePageItem pCurrentRevPageItem,
            BatchSinglePageItem pNewRevPageItem,
            BatchMatchTypeEnu pMatchType)
        {
            m_oCurrentRevPageItem = pCurrentRevPageItem;
            m_oNewRevPageItem = pNewRevPageItem;
            m_eBatchMatchType = pMatchType;
            // Post-increment, so this item takes the current value and the next item gets one
            // more.
            m_iID = BASEID++;
            m_bProcessSucceeded = false;
            m_sErrorString = "";
            this.CompareDocumentsItem = null;
            // Stays -1, with both output paths empty, until a caller sets them.
            this.CompareDocumentTargetPage = -1;
            this.OverlayCompareOutputDocPathFull = "";
            this.OverlayCompareOutputDocShortFilename = "";
        }
        #endregion

        #region PROPERTIES

        public BatchSinglePageItem CurrentRevPageItem
        {
            get { return m_oCurrentRevPageItem; }
        }

        public BatchSinglePageItem NewRevPageItem
        {
            get { return m_oNewRevPageItem; }
        }

        public bool ProcessSucceeded
        {
            get { return m_bProcessSucceeded; }
        }

        public string ProcessFailErrorString
        {
            get { return m_sErrorString; }
        }

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Only the new-revision side changes, and sorting never reads this side.
        /// </summary>
        public void SetNewPageItem(BatchSinglePageItem pReplacementNewRevPageItem)
        {
            m_oNewRevPageItem = pReplacementNewRevPageItem;
        }

        /// <summary>
        /// Replacing this side can move the item when sorting, since every comparison reads it.
        /// </summary>
        public void SetCurrentPageItem(BatchSinglePageItem pReplacementCurrentRevPageItem)
        {
            m_oCurrentRevPageItem = pReplacementCurrentRevPageItem;
        }

        /// <summary>
        /// Overwrites any earlier result, and the error string is stored as given.
        /// </summary>
        public void SetProcessResult(bool pSucceeded, string pErrorString)
        {
            m_bProcessSucceeded = pSucceeded;
            m_sErrorString = pErrorString;
        }

        #endregion

        #region PRIVATE_METHODS

        /// <summary>
        /// Compares the current-revision short file names with string.CompareTo, which is
        /// culture-sensitive.
        /// </summary>
        private Int32 CompareToFilename(BatchPageMatchItem pOther)
        {
            string currFname = m_oCurrentRevPageItem.ShortFileName;
            string newFname = pOther.m_oCurrentRevPageItem.ShortFileName;
            return currFname.CompareTo(newFname);
        }

        private Int32 CompareToDisplayLabel(BatchPageMatchItem pOther)
        {
            string currLbl = m_oCurrentRevPageItem.DisplayLabel;
            string newLbl = pOther.m_oCurrentRevPageItem.DisplayLabel;
            return currLbl.CompareTo(newLbl);
        }

        #endregion

        #region CONTRACTS_IMPLEMENTATION

        /// <summary>
        /// Throws ArgumentException for null or for any other type. This item's match type, not the
        /// other item's, picks the rule.
        /// </summary>
        public Int32 CompareTo(object obj)
        {
            if (obj is BatchPageMatchItem)
            {
                BatchPageMatchItem oPageMatchItemOther = (obj as BatchPageMatchItem);
                Int32 iCompareResult = 0;
                switch (m_eBatchMatchType)
                {
                    // Sorts by file name, then by ID, so two pages of the same file keep their
                    // creation order.
                    case BatchMatchTypeEnu.FileName:
                        iCompareResult = this.CompareToFilename(oPageMatchItemOther);
                        if (iCompareResult == 0)
                        {
                            return m_iID.CompareTo(oPageMatchItemOther.m_iID);
                        }
                        else
                        {
                            return iCompareResult;
                        }

                    // Sorts by display label, then file name, then ID, so two "A1" labels from
                    // "x.pdf" and "y.pdf" put the "x.pdf" item first.
                    case BatchMatchTypeEnu.PageLabel:
                    case BatchMatchTypeEnu.PageRegion:
                        iCompareResult = this.CompareToDisplayLabel(oPageMatchItemOther);
                        if (iCompareResult == 0)
                        {
                            iCompareResult = this.CompareToFilename(oPageMatchItemOther);
                            if (iCompareResult == 0)
                            {
                                return m_iID.CompareTo(oPageMatchItemOther.m_iID);
                            }
                        }

                        return iCompareResult;
                    // Manual pairs keep creation order only.
                    case BatchMatchTypeEnu.ManualCorrelation:
                        return m_iID.CompareTo(oPageMatchItemOther.m_iID);
                    // Any other match type reports every pair as equal.
                    default:
                        return 0;
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }
        #endregion
    }
}
