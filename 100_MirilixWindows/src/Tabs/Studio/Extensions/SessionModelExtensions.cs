/*
 * Builds a ListViewItem for a session with public ID, name and owner email, in that order, keeping
 * the DTO in Tag.
 */
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class SessionModelExtensions
    {
        public static ListViewItem ToListViewItem(this SessionDTO pSessionModel)
        {
            var item = new ListViewItem(new[]
                {
                    pSessionModel.PublicID,
                    pSessionModel.Name,
                    pSessionModel.OwnerEmail
                }, StudioIcons.SessionImageKey);

            item.Tag = pSessionModel;

            return item;
        }
    }
}
