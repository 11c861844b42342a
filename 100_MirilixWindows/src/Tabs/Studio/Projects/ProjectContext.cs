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
 			base(credentials, project, webService) { }  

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

            var files = dmsDocs.Select(x => x.ProjectFile).ToList();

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
                if (validDocument != null && validDocument.ProjectFile.ID == targetFile.ID && validDocument.DocumentState == docType)
                {
                    return validDocument;
                }
            }
            
            // find open DMSStudioProjectDocument objects representing the specified projectFile
            var dmsDocs = documents.GetActiveAndInactiveDocuments().Where(x => x.DMSDocument is DMSStudioProjectDocument).Select(x => x.DMSDocument as DMSStudioProjectDocument).ToList();

            // Inactive documents count too. With several matches, the first in the collection's
            // order is returned.
            validDocument = dmsDocs.FirstOrDefault(p => p.ProjectFile.ID == targetFile.ID && p.DocumentState == docType);
            return validDocument;
        }
    }
}
