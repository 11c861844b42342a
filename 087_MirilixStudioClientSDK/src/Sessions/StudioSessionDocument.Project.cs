using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Services.Interfaces;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// What finalizing a session reads of a document: its file, markups and views on disk, and
    /// the Studio Project file it was brought in from, as the server keeps the link (the
    /// project's public ID and the item's ID in the document's data).
    /// </summary>
    public partial class StudioSessionDocument
    {
        /// <summary>
        /// The project file's ID and the server's info of it (its path, its lock ...).
        /// </summary>
        public class SessionDocumentProjectInformation
        {
            public SessionDocumentProjectInformation(StudioProjectItemId id, GetProjectItemInfoResponseDto info)
            {
                Id = id;
                Info = info;
            }

            public StudioProjectItemId Id { get; }

            public GetProjectItemInfoResponseDto Info { get; }
        }

        /// <summary>
        /// Downloads the document's file, markups, markup resources and views where what is on
        /// disk is not as the server has it.
        /// </summary>
        public async Task EnsureDownloaded()
        {
            if (await IsDownloaded())
            {
                return;
            }

            await documents.Downloader.DownloadFile(Info);
            await documents.Downloader.DownloadAllMarkupsAndResourcesOnDocument(Info);
            await documents.Downloader.DownloadAllViewsOnDocument(Info);
        }

        /// <summary>
        /// Reads the info of the project file the document came from; null when the document has
        /// no project file (it was not brought in from a project, or the link was dropped).
        /// </summary>
        public async Task<SessionDocumentProjectInformation> RetrieveProjectFileInfo()
        {
            var data = GetData();
            if (string.IsNullOrEmpty(data.PublicProjectID) || data.ProjectItemID <= 0)
            {
                return null;
            }

            var connection = documents.Session.user.AuthenticatedConnection;
            if (connection == null)
            {
                throw new StudioOfflineException("The project file of a session document cannot be read offline");
            }

            var id = new StudioProjectItemId(new StudioProjectId(connection.Endpoint, data.PublicProjectID), data.ProjectItemID);
            var info = await connection.GetProjectItemInfo(id);
            return info == null ? null : new SessionDocumentProjectInformation(id, info);
        }
    }
}
