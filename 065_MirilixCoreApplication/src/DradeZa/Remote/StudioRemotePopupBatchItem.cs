/*
 * Carries a popup change for one markup: the ID and page number held by the base class, plus the
 * popup text.
 */
using Mirilix.Studio.Client.SDK.Sessions;

namespace DradeZa.Remote
{
    public class StudioRemotePopupBatchItem : AStudioRemoteBatchItem
    {
        public StudioRemotePopupBatchItem(SessionMarkupId pMarkupID, int pPageNumber, string pPopupData) : base(pMarkupID, pPageNumber)
        {
            PopupData = pPopupData;
        }

        public string PopupData { get; private set; }
    }
}
