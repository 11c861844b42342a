/*
 * Remote operations on markups and their links. Both list queries page with pLimit (default 100)
 * and pOffset (default 0), and take optional checkpoint, status and type filters. Posts, edits and
 * deletes report their outcome as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.Services.Markups.DtoModels;

namespace Mirilix.Studio.Services
{
    public interface IMarkupsClient
    {
        Task<IEnumerable<MarkupDto>> GetMarkupsForSheet(string pSheetVersionId, string pCheckpoint = null, IEnumerable<string> pStatus = null, IEnumerable<string> pType = null, int pLimit = 100, int pOffset = 0, bool pIncludeCheckpoint = true);

        Task<IEnumerable<MarkupDto>> GetMarkupsForProject(string pProjectId, string pCheckpoint = null, string pSheetVersionId = null, IEnumerable<string> pStatus = null, IEnumerable<string> pType = null, int pLimit = 100, int pOffset = 0, bool pIncludeCheckpoint = true);

        Task<bool> PostMarkupForProject(string pProjectId, string pSheetVersionId, MarkupDto pBody);

        /// <summary>
        /// Edit bodies are typed as object, so their shape is not checked at compile time; the same
        /// holds for the link edit below.
        /// </summary>
        Task<bool> PatchMarkupEditForProject(string pProjectId, string pSheetVersionId, string pMarkupId, object pBody);

        Task<bool> PatchLinkEditForProject(string pProjectId, string pLinkId, object pBody);

        Task<bool> DeleteMarkupForProject(string pProjectId, string pSheetVersionId, string pMarkupId);

        Task<IEnumerable<MarkupLinkDto>> GetMarkupLinks(string pProjectId);

        Task<MarkupLinkDto> GetMarkupLink(string pLinkId);
    }
}
