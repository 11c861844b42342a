/*
 * Revision list view driven by a revision controller. It covers header and column setup, open and
 * restore button updates, styling of latest and absent revisions, and ListViewItem creation from a
 * revision.
 */
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Controllers.Abstractions;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Views.Abstractions
{
    public interface IProjectFileRevisionView : IView<IProjectFileRevisionController>
    {
        void InitializeHeaders();
        void AutoAdjustColumnWidths();
        void UpdateOpenRevisionButton();
        void UpdateRestoreRevisionButton();
        void BoldLatestAndGreyOutAbsentRevisions();
        ListViewItem CreateFrom(IProjectFileRevision pSource);
    }
}
