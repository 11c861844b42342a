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

        /// <summary>
        /// Opens a page set file of the document; returns false if it is none or does not open.
        /// </summary>
        bool OpenBexFile(ADMSDocument dmsDocument);

        /// <summary>
        /// Saves all the given documents; returns false if saving fails.
        /// </summary>
        bool AutoSave(System.Collections.Generic.IEnumerable<Document> documents);

        /// <summary>
        /// Opens a web tab that posts the given bytes to the URL.
        /// </summary>
        void AddWebTabPost(string pUrl, byte[] pPostData);

        /// <summary>
        /// Pair each call with DisplayDefaultCursor, or the wait cursor stays on.
        /// </summary>
        void DisplayWaitCursor();

        void DisplayDefaultCursor();

        /// <summary>
        /// Shows the message of an error that ended a workflow.
        /// </summary>
        void DisplayError(System.Exception exception);
    }
}
