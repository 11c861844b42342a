using System;
using System.Linq;
using System.Text;
using DradeZa;
using Mirilix.Framework;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.DocComponents;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects
{
    using static Mirilix.Framework.Redline;
    using StudioManager = Mirilix.Studio.Client.StudioManager;
    using UIState = Mirilix.Studio.Client.UIState;
    using ProjectPermissionType = Mirilix.Studio.Client.SDK.Data.ProjectPermissionType;

    /// <summary>
    /// Context under which a Studio Project is active
    /// This object will correspond one-to-one with a ConferenceForProject 
    /// Can be used interchangably with questions such as:
    /// - Is the current StudioSession going on in a project? What project?
    /// </summary>
    public class ProjectContext : AProjectContext
    {
        /// <summary>
        /// Constructs a contest for the specified project
        /// </summary>
        /// <param name="credentials"> Credentials to use</param>
        /// <param name="project"> The project to enter </param>
        /// <param name="webService"> The web service to use for project items </param>
        public ProjectContext(ICredentialsProvider credentials, IStudioProject project, IStudioWebService webService) :
 			base(credentials, project, webService)
        {
            m_oCredentials = credentials;
        }

        private readonly ICredentialsProvider m_oCredentials;

        private IPendingChangesService m_oPendingChangesService;

        public override string Email
        {
            get { return m_oCredentials.Email; }
        }

        /// <summary>
        /// Made by the container on first use (the program's, over its pending-changes cache).
        /// </summary>
        public override IPendingChangesService PendingChangesService
        {
            get { return m_oPendingChangesService ?? (m_oPendingChangesService = StudioContainer.Instance.CreatePendingChangesService(this)); }
            set { m_oPendingChangesService = value; }
        }

        public override Mirilix.Studio.Client.Cache.IStudioCacheService CacheService
        {
            get { return StudioManager.StudioCacheService; }
        }

        /// <summary>
        /// The project and working copies of the files, at the user's cache paths for this server.
        /// </summary>
        public override IStudioProjectFileSystem GetFileSystem()
        {
            return new Mirilix.Studio.Client.Projects.Services.HierarchicalProjectFileSystem(
                new HierarchicalPathProvider(PendingChangesService, StudioManager.UserCodeProvider, m_oCredentials, StudioManager.HostnameProvider));
        }

        /// <summary>
        /// The new session's id, or null when the server did not make it.
        /// </summary>
        public override string CreateSessionAndJoin(string pSessionName)
        {
            try
            {
                return StudioManager.Client.CreateProjectSession(PublicID, pSessionName, false, true).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Puts the project file into the session on the server; when this user is in that session,
        /// its documents are listed again.
        /// </summary>
        public override void CheckoutFileToSession(IStudioProjectFile pProjectFile, string pSessionID)
        {
            m_oStudioWebService.CheckoutProjectFileToSession(PublicID, pProjectFile.ID, pSessionID);
            if (StudioManager.Client.ActivelyInSession(pSessionID))
            {
                StudioManager.Client.RefreshDocuments();
            }
        }

        /// <summary>
        /// Sends every setting of each entry marked for creating or updating (the project-wide
        /// entry, a group, a user); a group or user marked for deleting has its settings put back to
        /// Default. Clean entries are not sent.
        /// </summary>
        public override bool UpdatePermissions(System.Collections.Generic.Dictionary<OrganizationUnit, object> pPermissions)
        {
            var types = new[] { ProjectPermissionType.Invite, ProjectPermissionType.ManageParticipants, ProjectPermissionType.ManagePermissions, ProjectPermissionType.CreateSessions,
                                ProjectPermissionType.UndoCheckouts, ProjectPermissionType.ShareItems, ProjectPermissionType.ManageDrawings, ProjectPermissionType.FullControl };
            foreach (var entry in pPermissions.Where(p => p.Key.State != UIState.Clean))
            {
                bool reset = entry.Key.State == UIState.MarkedForDelete;
                foreach (var type in types)
                {
                    // the settings objects name their properties after the permission types
                    object setting = reset ? null : entry.Value.GetType().GetProperty(type.ToString()).GetValue(entry.Value);
                    switch (entry.Key.Type)
                    {
                        case OrganizationUnitType.ProjectGroup:
                            if (!reset)
                                m_oStudioWebService.UpdateProjectPermission(PublicID, type, (RootPermissionSetting)setting);
                            break;
                        case OrganizationUnitType.Group:
                            m_oStudioWebService.UpdateProjectGroupPermission(PublicID, entry.Key.Name, type, reset ? PermissionSetting.Default : (PermissionSetting)setting);
                            break;
                        case OrganizationUnitType.User:
                            m_oStudioWebService.UpdateProjectUserPermission(PublicID, entry.Key.Name, type, reset ? PermissionSetting.Default : (PermissionSetting)setting);
                            break;
                    }
                }
            }

            return true;
        }

        public override void CopyInvitation()
        {
            string invitationPath = StudioManager.HostnameProvider.RedirectHostname;

            // For example, host "h" and PublicID 42 give "h?ProjectID=42".
            string projectUrlWithIdentifier = invitationPath + "?ProjectID=" + this.PublicID;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(Properties.Resources.StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject , StudioManager.Credentials.Email));
            sb.AppendLine();
            sb.AppendLine(string.Format("{0}: {1}",Properties.Resources.StrProjectName, this.Name));
            sb.AppendLine(string.Format("{0}: {1}",Properties.Resources.StrProjectID, this.PublicID));
            sb.AppendLine(string.Format("{0}: {1}", Properties.Resources.StrProjectURL, projectUrlWithIdentifier));
            // Clipboard.SetText needs an STA thread.
            System.Windows.Forms.Clipboard.SetText(sb.ToString());
        }

        /////// <summary>
        /////// checks if session can be exited, and exits if so
        /////// </summary>
        /////// <returns> True if project can be exited </returns>
        public override bool Leave()
        {
            // While the application is shutting down, leaving is refused and nothing is closed.
            if (Core.Closing)
            {
                return false;
            }

            // Only documents backed by a Studio project are closed. Other open documents stay
            // open.
            var projects = (from Document doc in Core.Documents where doc.DMSDocument is DMSStudioProjectDocument select doc).ToList();

            // If the user cancels the unsaved-files prompt, nothing is closed and no left event is
            // raised.
            if (!Revu.Application.CheckClosingFiles(false, projects))
                return false;

            foreach (Document doc in projects)
            {
                Core.Documents.Close(doc, false);
            }

            base.RaiseProjectLeftEvent(new ProjectLeftEventArgs(this));

            if (Core != null)
            {
                Core.RaiseOnLeftProject();
            }

            // This is true only if every project document actually closed. With no project
            // documents it is true.
            return projects.All(x => x.IsClosed);
        }
        
        public override void SaveChangesAndLeaveAbruptly()
        {
            if (Core.Closing)
            {
                return;
            }

            // Clipboard and document closing must run on the UI thread. Invoke blocks until the
            // re-entered call has finished, and the return stops this body from also running on
            // the calling thread.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke((Action)this.SaveChangesAndLeaveAbruptly);
                return;
            }

            var docs = Core.Documents.Where(x => x.DMSDocument is DMSStudioProjectDocument).ToList();

            var dmsDocs = docs.Select(x => x.DMSDocument as DMSStudioProjectDocument).ToList();

            var files = dmsDocs.Select(x => FindFileByID(x.ProjectFile.Id)).Where(x => x != null).ToList();

            // Each project file is looked up by state in the order WIP, StudioOnly, Markup,
            // StudioOnlyMarkup, and only the first match is closed.
            foreach(var pf in files)
            {
                var open_doc = GetOpenDocumentFor(pf, AStudioProjectDocComponent.DocType.WIP);
                if(open_doc == null)
                {
                    open_doc = GetOpenDocumentFor(pf, AStudioProjectDocComponent.DocType.StudioOnly);
                }
                if (open_doc == null)
                {
                    open_doc = GetOpenDocumentFor(pf, AStudioProjectDocComponent.DocType.Markup);
                }
                if (open_doc == null)
                {
                    open_doc = GetOpenDocumentFor(pf, AStudioProjectDocComponent.DocType.StudioOnlyMarkup);
                }
                if (open_doc != null && open_doc.Document != null)
                {
                    // The flag is set on the project document before Close is called, so it is
                    // already in place while that document closes.
                    open_doc.SkipClose = true;
                    Core.Documents.Close(open_doc.Document, false);
                }
            }
        }

        public override bool IsOpen(IStudioProjectFile targetFile)
        {
            // This is true if the file is open in any of the four document states.
            return GetOpenDocumentFor(targetFile) != null;
        }

        public virtual DMSStudioProjectDocument GetOpenDocumentFor(IStudioProjectFile projectFile)
        {
            return GetOpenDocumentFor(projectFile, Core.Documents);
        }

        public virtual DMSStudioProjectDocument GetOpenDocumentFor(IStudioProjectFile projectFile, Documents documents)
        {
            // The lookup order here is Markup, WIP, StudioOnlyMarkup, StudioOnly, and the first
            // state that matches wins.
            DMSStudioProjectDocument docToReturn = GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.Markup, documents);
            if (docToReturn == null)
            {
                docToReturn = GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.WIP, documents);
            }
            if (docToReturn == null)
            {
                docToReturn = GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.StudioOnlyMarkup, documents);
            }
            if (docToReturn == null)
            {
                docToReturn = GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.StudioOnly, documents);
            }
            return docToReturn;
        }

        public virtual DMSStudioProjectDocument GetOpenDocumentFor(IStudioProjectFile targetFile, AStudioProjectDocComponent.DocType docType)
        {
            return GetOpenDocumentFor(targetFile, docType, Core.Documents);
        }

        /// <summary>
        /// Whether the document's Studio project component reports the state.
        /// </summary>
        private static bool IsOfType(DMSStudioProjectDocument pDocument, AStudioProjectDocComponent.DocType pDocType)
        {
            return pDocument.CreateDocComponentFactory().CreateStudioProjectComponent(pDocument.Document) is AStudioProjectDocComponent component && component.DocumentType == pDocType;
        }

        public virtual DMSStudioProjectDocument GetOpenDocumentFor(IStudioProjectFile targetFile, AStudioProjectDocComponent.DocType docType, Documents documents)
        {
            DMSStudioProjectDocument validDocument = null;

            // The document shown in the "Sets" tab is checked before the open documents. The cast
            // yields null when that tab is missing or of another type.
            var sets = Core.DockTabs["Sets"] as DockTabPageSet;
            if (sets != null)
            {
                validDocument = sets.PageSetDMSDocument as DMSStudioProjectDocument;
                // A match needs both the same project file ID and the requested state, so one file
                // open in two states is found separately per state.
                if (validDocument != null && validDocument.ProjectFile.Id == targetFile.ID && IsOfType(validDocument, docType))
                {
                    return validDocument;
                }
            }
            
            // find open DMSStudioProjectDocument objects representing the specified projectFile
            var dmsDocs = documents.GetActiveAndInactiveDocuments().Where(x => x.DMSDocument is DMSStudioProjectDocument).Select(x => x.DMSDocument as DMSStudioProjectDocument).ToList();

            // Inactive documents count too. With several matches, the first in the collection's
            // order is returned.
            validDocument = dmsDocs.FirstOrDefault(p => p.ProjectFile.Id == targetFile.ID && IsOfType(p, docType));
            return validDocument;
        }
    }
}
