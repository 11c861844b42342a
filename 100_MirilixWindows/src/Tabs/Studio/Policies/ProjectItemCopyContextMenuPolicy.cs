using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Policies;

/// <summary>
/// A policy that adds in additional checks on items that are project copies
/// </summary>
public class ProjectItemCopyContextMenuPolicy : IProjectItemContextMenuPolicy
{
   /// <summary>
   /// Re-read on every call rather than cached, so a document that changes its IsProjectCopy state
   /// is reflected the next time a menu is built.
   /// </summary>
   protected bool IsNotProjectCopy => !m_oDMSDocument.IsProjectCopy;

   /// <summary>
   /// Construct a ProjectItemCopyContextMenuPolicy over a ProjectItemContextMenuPolicy
   /// </summary>
   /// <param name="pSource">ProjectItemContextMenuPolicy to base this on</param>
   /// <param name="pDMSDocument">DMSStudioProjectDocument for this policy</param>
   public ProjectItemCopyContextMenuPolicy(IProjectItemContextMenuPolicy pSource, DMSStudioProjectDocument pDMSDocument)
   {
      // Every check is delegated here, so this policy can only narrow what the wrapped policy
      // allows and never widen it.
      this.m_oSource = pSource;
      this.m_oDMSDocument = pDMSDocument;
   }

   #region IProjectItemContextMenuPolicy members
   /// <summary>
   /// Is AddToExistingSession allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool AddToExistingSession(IEnumerable<IProjectFileNode> targets)
   {
      // The && short-circuits, so for a project copy the wrapped policy is never asked and any
      // side effects of its checks do not run.
      return this.IsNotProjectCopy && this.m_oSource.AddToExistingSession(targets);
   }

   /// <summary>
   /// Is AddToNewSession allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool AddToNewSession(IEnumerable<IProjectFileNode> targets)
   {
      // A project copy is a local snapshot, so starting a session from it is refused whatever the
      // wrapped policy says.
      return this.IsNotProjectCopy && this.m_oSource.AddToNewSession(targets);
   }

   /// <summary>
   /// Is CheckIn allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool CheckIn(IEnumerable<IProjectFileNode> targets)
   {
      // Checking in from a project copy is refused regardless of the targets.
      return this.IsNotProjectCopy && this.m_oSource.CheckIn(targets);
   }

   /// <summary>
   /// Is CheckOut allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool CheckOut(IEnumerable<IProjectFileNode> targets)
   {
      // Checking out is refused for project copies.
      return this.IsNotProjectCopy && this.m_oSource.CheckOut(targets);
   }

   /// <summary>
   /// Is Copy allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool Copy(IEnumerable<IProjectItemNode> targets)
   {
      // Clipboard and structural edits (Copy, Cut, Delete) are all blocked for project copies.
      return this.IsNotProjectCopy && this.m_oSource.Copy(targets);
   }

   /// <summary>
   /// Is Cut allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool Cut(IEnumerable<IProjectItemNode> targets)
   {
      return this.IsNotProjectCopy && this.m_oSource.Cut(targets);
   }

   /// <summary>
   /// Is Delete allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool Delete(IEnumerable<IProjectItemNode> targets)
   {
      return this.IsNotProjectCopy && this.m_oSource.Delete(targets);
   }

   /// <summary>
   /// Is DiscardChanges allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool DiscardChanges(IEnumerable<IProjectFileNode> targets)
   {
      // Discarding changes is not offered on a project copy.
      return this.IsNotProjectCopy && this.m_oSource.DiscardChanges(targets);
   }

   /// <summary>
   /// Is DownloadCopy allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool DownloadCopy(IProjectFolderNode target)
   {
      // Both DownloadCopy overloads, folder and file, apply the same project-copy block.
      return this.IsNotProjectCopy && this.m_oSource.DownloadCopy(target);
   }

   /// <summary>
   /// Is DownloadCopy allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool DownloadCopy(IProjectFileNode target)
   {
      return this.IsNotProjectCopy && this.m_oSource.DownloadCopy(target);
   }

   /// <summary>
   /// Is EditOffline allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool EditOffline(IProjectFileNode target)
   {
      // Offline editing needs a real project item, so it is refused on copies.
      return this.IsNotProjectCopy && this.m_oSource.EditOffline(target);
   }

   /// <summary>
   /// Is JoinSession allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool JoinSession(IProjectFileNode target)
   {
      return this.IsNotProjectCopy && this.m_oSource.JoinSession(target);
   }

   /// <summary>
   /// Is NewFolder allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool NewFolder(IProjectFolderNode target)
   {
      return this.IsNotProjectCopy && this.m_oSource.NewFolder(target);
   }

   /// <summary>
   /// Is Open allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool Open(IEnumerable<IProjectFileNode> targets)
   {
      // Open and OpenProjectCopy are both blocked, so a project copy cannot be opened again from
      // its own menu.
      return this.IsNotProjectCopy && this.m_oSource.Open(targets);
   }

   /// <summary>
   /// Is OpenProjectCopy allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool OpenProjectCopy(IEnumerable<IProjectFileNode> targets)
   {
      return this.IsNotProjectCopy && this.m_oSource.OpenProjectCopy(targets);
   }

   /// <summary>
   /// Is Refresh allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool Refresh(IProjectFolderNode target)
   {
      return this.IsNotProjectCopy && this.m_oSource.Refresh(target);
   }

   /// <summary>
   /// Is Rename allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool Rename(IProjectItemNode target)
   {
      // Renaming and replacing are refused because they would change server-side state from a
      // local copy.
      return this.IsNotProjectCopy && this.m_oSource.Rename(target);
   }

   /// <summary>
   /// Is ReplaceFile allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool ReplaceFile(IProjectFileNode target)
   {
      return this.IsNotProjectCopy && this.m_oSource.ReplaceFile(target);
   }

   /// <summary>
   /// Is RevertChanges allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool RevertChanges(IEnumerable<IProjectFileNode> targets)
   {
      return this.IsNotProjectCopy && this.m_oSource.RevertChanges(targets);
   }

   /// <summary>
   /// Is RevokeCheckOut allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool RevokeCheckOut(IProjectFileNode target)
   {
      // Revoking or undoing a checkout is refused for project copies.
      return this.IsNotProjectCopy && this.m_oSource.RevokeCheckOut(target);
   }

   /// <summary>
   /// Is ShowCheckOutReview allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool ShowCheckOutReview(IProjectFolderNode target)
   {
      return this.IsNotProjectCopy && this.m_oSource.ShowCheckOutReview(target);
   }

   /// <summary>
   /// Is ShowHistory allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool ShowHistory(IProjectFileNode target)
   {
      // Read-only actions such as ShowHistory, ShowProperties and ShareLink skip the project-copy
      // check and stay available exactly when the wrapped policy allows them.
      return this.m_oSource.ShowHistory(target);
   }

   /// <summary>
   /// Is ShowProperties allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool ShowProperties(IProjectItemNode target)
   {
      return this.m_oSource.ShowProperties(target);
   }

   /// <summary>
   /// Is ShowSessions allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool ShowSessions(IProjectFolderNode target)
   {
      // ShowSessions is blocked, unlike the other read-only Show actions.
      return this.IsNotProjectCopy && this.m_oSource.ShowSessions(target);
   }

   /// <summary>
   /// Is UndoCheckOut allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool UndoCheckOut(IEnumerable<IProjectFileNode> targets)
   {
      return this.IsNotProjectCopy && this.m_oSource.UndoCheckOut(targets);
   }

   /// <summary>
   /// Is UpdateServerCopy allowed for the passed targets
   /// </summary>
   /// <param name="targets">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool UpdateServerCopy(IEnumerable<IProjectFileNode> targets)
   {
      // Uploads and server-copy updates are refused from a project copy.
      return this.IsNotProjectCopy && this.m_oSource.UpdateServerCopy(targets);
   }

   /// <summary>
   /// Is UploadFiles allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool UploadFiles(IProjectFolderNode target)
   {
      return this.IsNotProjectCopy && this.m_oSource.UploadFiles(target);
   }

   /// <summary>
   /// Is UploadFolder allowed for the passed targets
   /// </summary>
   /// <param name="target">Targets to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool UploadFolder(IProjectFolderNode target)
   {
      return this.IsNotProjectCopy && this.m_oSource.UploadFolder(target);
   }

   /// <summary>
   /// Is ShareLink allowed for the passed target
   /// </summary>
   /// <param name="target">Target to check</param>
   /// <returns>True if allowed, False if not</returns>
   public bool ShareLink(IProjectFileNode target)
   {
      return this.m_oSource.ShareLink(target);
   }
   #endregion IProjectItemContextMenuPolicy members

   #region member variables
   /// <summary>
   /// The wrapped policy that decides everything not ruled out by the project-copy check.
   /// </summary>
   private readonly IProjectItemContextMenuPolicy m_oSource;
   private readonly DMSStudioProjectDocument m_oDMSDocument;
   #endregion member variables
}
