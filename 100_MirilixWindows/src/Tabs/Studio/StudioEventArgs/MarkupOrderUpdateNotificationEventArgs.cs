/*
 * Immutable event data for a markup order update on one page of one document, carrying a
 * dictionary from int keys to double values.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class MarkupOrderUpdateNotificationEventArgs : EventArgs
    {
        private readonly int _documentID;
        private readonly int _pageIndex;
        /// <summary>
        /// Kept by reference, so readonly only fixes which dictionary is held; handlers can still
        /// add, change or remove its entries.
        /// </summary>
        private readonly Dictionary<int, double> _orderCache;

        public MarkupOrderUpdateNotificationEventArgs(int pDocumentID, int pPageIndex, Dictionary<int,double> pOrderCache)
        {
            _documentID = pDocumentID;
            _pageIndex = pPageIndex;
            _orderCache = pOrderCache;
        }

        public int DocumentID { get { return _documentID; } }
        public int PageIndex { get { return _pageIndex; } }
        public Dictionary<int, double> OrderCache { get { return _orderCache; } }
    }
}
