/*
 * Declares the calls the Studio tab makes into the host application: activating and closing
 * documents, refreshing DMS status, autosaving, posting to a web tab and switching the cursor.
 */
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// Describes a contract for the Studio Tab to function with Revu Core.
    /// </summary>
    public interface IRevuIntegrationService
    {
        #region Instance Methods
        /// <summary>
        /// Overloaded so a caller can activate either a plain Document or an ADMSDocument.
        /// </summary>
        void ActivateDocument(Document document);

        void ActivateDocument(ADMSDocument dmsDocument);

        void CloseDMSDocument(ADMSDocument dmsDocument);

        void RefreshCheckedOutFlag(DMSStudioProjectDocument dmsDocument);

        void RefreshDMSStatus(ADMSDocument dmsDocument);

        bool OpenBexFile(ADMSDocument dmsDocument);

        int GetProgressIDFor(Document document);

        bool AutoSave(System.Collections.Generic.IEnumerable<Document> documents);

        void AddWebTabPost(string pUrl, byte[] pPostData);

        void DisplayWaitCursor();

        void DisplayDefaultCursor();

        #endregion Instance Methods
    }
}
