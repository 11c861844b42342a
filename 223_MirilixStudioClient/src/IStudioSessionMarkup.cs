using System.Collections.Generic;
using DradeZa.Remote;
using Mirilix.Studio.Client.Properties;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// A session markup, whether uploaded or still pending, ordered against other session markups.
    /// </summary>
    public interface IStudioSessionMarkup : System.IComparable<IStudioSessionMarkup>
    {
        /// <summary>
        /// Settable so the flag can be cleared once the pending upload completes.
        /// </summary>
        bool IsPendingUpload { get; set; }

        // Current local Markup ID, not guaranteed to == Session MarkupID. Pending markups have localIDs.
        int MarkupID { get; set; }
        // Remote markup representation, not backed by PDF insertion.
        StudioRemoteMarkup RemoteMarkup { get; }
        // References a document; not guaranteed to be non-null.
        IStudioSessionDocument Document { get; }
        // Tests if markup has resources attached.
        bool HasResources { get; }

        void UpdatePopup(string pPopup);
        void Update(Mirilix.Studio.Data.ResponseObjects.Markup pData);
        Mirilix.Studio.Data.ResponseObjects.Markup GetData();

        string GetPopupString();
        int GetSize();
        void Download();
        /// <summary>
        /// Takes markup bytes that have already been downloaded.
        /// </summary>
        void Process(byte[] markupData);
        bool DownloadResources();
        /// <summary>
        /// The overload downloads only the resources passed in rtn.
        /// </summary>
        bool DownloadResources(IEnumerable<Mirilix.Studio.Data.ResponseObjects.MarkupResource> rtn);
        bool DownloadRequired();
        StudioRemoteMarkupResource FindRemoteResource(string pID);
        /// <summary>
        /// Registers a resource from its server metadata; the CRC and size let a later download be
        /// checked.
        /// </summary>
        StudioRemoteMarkupResource AddMarkupResource(int pResourceID, int pDataSize, string pCRC, System.DateTime pModified, string pName);
        /// <summary>
        /// Updates the markup from server data but keeps its current resource list.
        /// </summary>
        void UpdateExceptResources(Mirilix.Studio.Data.ResponseObjects.Markup pData);
        bool DownloadResource(StudioRemoteMarkupResource item2);
    }
}
