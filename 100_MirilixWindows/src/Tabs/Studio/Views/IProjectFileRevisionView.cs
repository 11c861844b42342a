using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Studio.Client;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    public interface IProjectFileRevisionView : IView<IProjectFileRevisionController>
    {
        void InitializeHeaders();

        void AutoAdjustColumnWidths();

        /// <summary>
        /// The Open and Restore buttons each have their own update call.
        /// </summary>
        void UpdateOpenRevisionButton();

        void UpdateRestoreRevisionButton();

        /// <summary>
        /// Highlighting the latest revision and greying absent ones is a separate pass over the
        /// listed items.
        /// </summary>
        void BoldLatestAndGreyOutAbsentRevisions();

        /// <summary>
        /// Create an Item from the given IProjectFileRevision, which is not tied to any List View,
        /// meaning that you are supposed to call AddItem explicitly later on if desired.
        /// </summary>
        ListViewItem CreateFrom(IProjectFileRevision pSource);
    }
}
