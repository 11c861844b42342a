/*
 * Holds the metadata of one markup change notification, fixed at construction, and turns it into
 * the SDK Markup data object. The markup ID and page number are passed to the base class.
 * BuildData copies them together with the other fields and uses the ID's numeric value.
 */
using DradeZa.Annotations;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.SDK.Sessions;
using System;

namespace DradeZa.Remote
{
    public class StudioRemoteMarkupBatchItem : AStudioRemoteBatchItem
    {
        public StudioRemoteMarkupBatchItem(MarkupNotifyTypeEnum pNotifyType, SessionMarkupId pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey) : base(pMarkupID, pPageNumber)
        {
            NotifyType = pNotifyType;
            MarkupSize = pMarkupSize;
            CRC = pCRC;
            Modified = pModified;
            UserID = pUserID;
            Type = pType;
            ResourceCount = pResCount;
            SortKey = pSortKey;
        }

        public MarkupNotifyTypeEnum NotifyType { get; private set; }

        public int MarkupSize { get; private set; }

        public string CRC { get; private set; }

        public DateTime Modified { get; private set; }

        public int UserID { get; private set; }

        public string Type { get; private set; }

        public int ResourceCount { get; private set; }

        public double SortKey { get; private set; }

        /// <summary>
        /// NotifyType is not carried into the result. Popup is not set, so it keeps the Markup
        /// type's default.
        /// </summary>
        public Mirilix.Studio.Client.SDK.Data.Markup BuildData()
        {
            return new Mirilix.Studio.Client.SDK.Data.Markup()
            {
                MarkupID = MarkupID.value,
                PageNumber = PageNumber,
                Size = MarkupSize,
                CRC = CRC,
                Modified = Modified,
                UserID = UserID,
                Type = Type,
                ResourceCount = ResourceCount,
                SortKey = SortKey
            };
        }
    }
}
