/*
 * Immutable event data for a single markup notification: notification type, markup, document and
 * page identity, size, CRC string, modification time, user, type string, a ResCount value and a
 * double sort key, all copied into readonly fields by the constructor and exposed through getters.
 */
using System;
using static Mirilix.Utilities.Collaboration.CCommands;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class MarkupNotificationEventArgs: EventArgs
    {
        private readonly MarkupNotifyTypeEnum _notifyType;
        private readonly int _markupID;
        private readonly int _documentID;
        /// <summary>
        /// This class has PageNumber where the order and popup notifications have PageIndex; no
        /// conversion between the two is done here.
        /// </summary>
        private readonly int _pageNumber;
        private readonly int _markupSize;
        /// <summary>
        /// The CRC arrives as a string, unlike the integer CRC override on CheckedOutFileEventArgs,
        /// and is not parsed here.
        /// </summary>
        private readonly string _crc;
        private readonly DateTime _modified;
        private readonly int _userID;
        private readonly string _type;
        private readonly int _resCount;
        /// <summary>
        /// Kept as a double, the same value type the order cache in
        /// MarkupOrderUpdateNotificationEventArgs holds.
        /// </summary>
        private readonly double _sortKey;

        public MarkupNotificationEventArgs(MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pDocumentID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
        {
            _notifyType = pNotifyType;
            _markupID = pMarkupID;
            _documentID = pDocumentID;
            _pageNumber = pPageNumber;
            _markupSize = pMarkupSize;
            _crc = pCRC;
            _modified = pModified;
            _userID = pUserID;
            _type = pType;
            _resCount = pResCount;
            _sortKey = pSortKey;
        }

        public MarkupNotifyTypeEnum NotifyType { get { return _notifyType; } }
        public int MarkupID { get { return _markupID; } }
        public int DocumentID { get { return _documentID; } }
        public int PageNumber { get { return _pageNumber; } }
        public int MarkupSize { get { return _markupSize; } }
        public string CRC { get { return _crc; } }
        public DateTime Modified { get { return _modified; } }
        public int UserID { get { return _userID; } }
        public string Type { get { return _type; } }
        public int ResCount { get { return _resCount; } }
        public double SortKey { get { return _sortKey; } }
    }
}
