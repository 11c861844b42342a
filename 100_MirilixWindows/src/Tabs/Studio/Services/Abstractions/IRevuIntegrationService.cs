using DradeZa;
using Mirilix.Framework.DMS;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    /// <summary>
    /// Connects Studio workflows to the open documents in the main application window.
    /// </summary>
    public interface IRevuIntegrationService
    {
        void ActivateDocument(Document document);

        void ActivateDocument(ADMSDocument dmsDocument);

        void CloseDMSDocument(ADMSDocument dmsDocument);

        /// <summary>
        /// Updates the checked-out flag shown for a project document.
        /// </summary>
        void RefreshCheckedOutFlag(DMSStudioProjectDocument dmsDocument);

        void RefreshDMSStatus(ADMSDocument dmsDocument);

        void SetDefaultInteraction();

        /// <summary>
        /// Both paths are passed so that the thumbnails of both copies of one file can be cleared.
        /// </summary>
        void ClearThumbnailCache(string pProjectCopyPath, string pWorkingCopyPath);
    }
}
