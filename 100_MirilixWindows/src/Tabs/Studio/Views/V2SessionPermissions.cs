/*
 * Session permissions fetched from the studio web service, with the session cache as a fallback.
 * The constructor and every refresh call GetPrivileges. It derives full control from the user's
 * FullControl entry and fills a DTO, all true for a host or full controller, then caches it. If
 * the server refuses with SessionPermissionRefused, the cached copy is returned instead.
 * SessionUpdated ignores the mask it receives and refetches.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Sessions;
using PermissionSetting = Mirilix.Core.Utilities.Collaboration.PermissionSetting;
using SessionPrivilegesDTO = Mirilix.Studio.Client.SessionPrivilegesDTO;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    public class V2SessionPermissions : SessionPermissionBase
    {
        public V2SessionPermissions(IStudioSession pSession, bool pHost) : base(pSession, pHost)
        {
            Privileges = GetPrivileges();
            // This overwrites the flag with the DTO's value. A host's DTO has FullControl true, so
            // the flag ends true even if the server denied it. On the cached path, only this line
            // sets the flag.
            m_bFullControlPermission = Privileges.FullControl;
        }

        public override void SessionUpdated(int Permissions)
        {
            RefreshSessionPrivileges();
        }

        public override void RefreshSessionPrivileges()
        {
            Privileges = GetPrivileges();
        }

        private IStudioWebService ws => StudioManager.Client.StudioWebService;

        private SessionPrivilegesDTO GetPrivileges()
        {
            MirilixCollaborationResponse privilegesResponse;

            try
            {
                // Only SessionPermissionRefused falls back to the cache, which gives an all-false
                // DTO if nothing was saved. Other codes and other exception types propagate.
                privilegesResponse = ws.GetSessionPrivileges(m_oSession.SessionID);
            }
            catch (StudioException ex)
            {
                if (ex.ErrorCode == (int) StudioErrorCode.SessionPermissionRefused)
                {
                    return LoadPrivileges();
                }
                throw;
            }

            // Determine if the current user has FC (we need to know this to properly decode our actual privileges)
            var DTO = new SessionPrivilegesDTO();

            // Only the first UserPermissions entry is read. If FullControl appears twice the last
            // one wins; if it is absent, the flag keeps its earlier value.
            foreach (var aPermission in privilegesResponse.UserPermissions[0].Permissions)
            {
                if (aPermission.Type == (int) SessionPermissionType.FullControl)
                {
                    m_bFullControlPermission = aPermission.Allow;
                }
            }

            if (HostOrFullControl)
            {
                // User is our host or a Full Controller, set all permissions automatically to allow
                DTO.AddDocuments = true;
                DTO.Markup = true;
                DTO.MarkupAlert = true;
                DTO.Print = true;
                DTO.SaveAs = true;
                DTO.FullControl = true;
            }
            else
            {
                // Go through the permissions and set the cached values appropriately
                foreach (var aPermission in privilegesResponse.UserPermissions[0].Permissions)
                {
                    // Types without a case are skipped, and flags with no matching entry keep the
                    // value a new DTO starts with.
                    var PermissionType = (SessionPermissionType)aPermission.Type;
                    switch (PermissionType)
                    {
                        case SessionPermissionType.Markup:
                            DTO.Markup = aPermission.Allow;
                            break;
                        case SessionPermissionType.MarkupAlert:
                            DTO.MarkupAlert = aPermission.Allow;
                            break;
                        case SessionPermissionType.PrintCopy:
                            DTO.Print = aPermission.Allow;
                            break;
                        case SessionPermissionType.SaveCopy:
                            DTO.SaveAs = aPermission.Allow;
                            break;
                        case SessionPermissionType.AddDocuments:
                            DTO.AddDocuments = aPermission.Allow;
                            break;
                        case SessionPermissionType.FullControl:
                            DTO.FullControl = aPermission.Allow;
                            break;
                    }
                }
            }

            // cache the current state of Privileges so that we can use them offline
            SavePrivileges(DTO);

            return DTO;
        }
    }
}
