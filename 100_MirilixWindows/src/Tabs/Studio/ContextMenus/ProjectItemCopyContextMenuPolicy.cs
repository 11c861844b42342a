/*
 * Wraps another project-item context-menu policy and switches off almost every action while the
 * associated document is a project copy. Each gated method evaluates IsNotProjectCopy first.
 * Because && short-circuits, the wrapped policy is asked only when the document is not a copy;
 * otherwise the method returns false without consulting it. ShowHistory, ShowProperties and
 * ShareLink skip the check and return the wrapped policy's answer unchanged, so those entries stay
 * available on a copy.
 */
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using IProjectItem = Mirilix.Studio.Client.IStudioProjectItem;
using IProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
using IProjectFolder = Mirilix.Studio.Client.IStudioProjectFolder;


namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    public class ProjectItemCopyContextMenuPolicy : IProjectItemContextMenuPolicy
    {
        /// <summary>
        /// Policy whose answer is returned whenever the copy check passes, and always for the three
        /// ungated actions.
        /// </summary>
        private readonly IProjectItemContextMenuPolicy m_oSource;
        /// <summary>
        /// Document whose IsProjectCopy flag is read on each query rather than cached, so a change
        /// to it takes effect on the next menu evaluation.
        /// </summary>
        private readonly DMSStudioProjectDocument m_oDocument;

        /// <summary>
        /// Neither argument is checked here. A null document surfaces as a NullReferenceException
        /// on the first gated call, and a null source on the first call that reaches it.
        /// </summary>
        public ProjectItemCopyContextMenuPolicy(IProjectItemContextMenuPolicy pSource, DMSStudioProjectDocument pDMSDocument)
        {
            m_oSource = pSource;
            m_oDocument = pDMSDocument;
        }
        /// <summary>
        /// True when the document is an ordinary project; every gated method below puts this first
        /// in its &amp;&amp; chain.
        /// </summary>
        protected bool IsNotProjectCopy { get { return !m_oDocument.IsProjectCopy; } }
       
        /// <summary>
        /// Example: if IsProjectCopy is true, this returns false and the wrapped
        /// AddToExistingSession is not called at all; if false, the result is whatever the wrapped
        /// policy returns.
        /// </summary>
        public bool AddToExistingSession(IEnumerable<IProjectFile> targets) { return IsNotProjectCopy && m_oSource.AddToExistingSession(targets); }
        public bool AddToNewSession(IEnumerable<IProjectFile> targets) { return IsNotProjectCopy && m_oSource.AddToNewSession(targets); }
        public bool CheckIn(IEnumerable<IProjectFile> targets) { return IsNotProjectCopy && m_oSource.CheckIn(targets); }
        public bool CheckOut(IEnumerable<IProjectFile> targets) { return IsNotProjectCopy && m_oSource.CheckOut(targets); }
        public bool Copy(IEnumerable<IProjectItem> targets) { return IsNotProjectCopy && m_oSource.Copy(targets); }
        public bool Cut(IEnumerable<IProjectItem> targets) { return IsNotProjectCopy && m_oSource.Cut(targets); }
        public bool Delete(IEnumerable<IProjectItem> targets) { return IsNotProjectCopy && m_oSource.Delete(targets); }
        public bool DiscardChanges(IEnumerable<IProjectFile> targets) { return IsNotProjectCopy && m_oSource.DiscardChanges(targets); }
        public bool DownloadCopy(IProjectFolder target) { return IsNotProjectCopy && m_oSource.DownloadCopy(target); }
        public bool DownloadCopy(IProjectFile target) { return IsNotProjectCopy && m_oSource.DownloadCopy(target); }
        public bool EditOffline(IProjectFile target) { return IsNotProjectCopy && m_oSource.EditOffline(target); }
        public bool JoinSession(IProjectFile target) { return IsNotProjectCopy && m_oSource.JoinSession(target); }
        public bool NewFolder(IProjectFolder target) { return IsNotProjectCopy && m_oSource.NewFolder(target); }
        public bool Open(IEnumerable<IProjectFile> targets) { return IsNotProjectCopy && m_oSource.Open(targets); }
        /// <summary>
        /// OpenProjectCopy is gated too, so opening a further copy is unavailable from inside a
        /// copy.
        /// </summary>
        public bool OpenProjectCopy(IEnumerable<IProjectFile> targets) {return IsNotProjectCopy && m_oSource.OpenProjectCopy(targets); }
        public bool Paste(IProjectViewContext view, IProjectFolder target) { return IsNotProjectCopy && m_oSource.Paste(view, target); }
        public bool Refresh(IProjectFolder target) { return IsNotProjectCopy && m_oSource.Refresh(target); }
        public bool Rename(IProjectItem target) { return IsNotProjectCopy && m_oSource.Rename(target); }
        public bool ReplaceFile(IProjectFile target) { return IsNotProjectCopy && m_oSource.ReplaceFile(target); }
        public bool RevertChanges(IEnumerable<IProjectFile> targets) { return IsNotProjectCopy && m_oSource.RevertChanges(targets); }
        public bool RevokeCheckOut(IProjectFile target) { return IsNotProjectCopy && m_oSource.RevokeCheckOut(target); }
        public bool ShowCheckOutReview(IProjectFolder target) { return IsNotProjectCopy && m_oSource.ShowCheckOutReview(target); }
        /// <summary>
        /// Ungated: history is offered on a project copy exactly when the wrapped policy allows it.
        /// </summary>
        public bool ShowHistory(IProjectFile target) { return m_oSource.ShowHistory(target); }
        /// <summary>
        /// Ungated like ShowHistory, so properties remain viewable on a project copy.
        /// </summary>
        public bool ShowProperties(IProjectItem target) { return m_oSource.ShowProperties(target); }
        /// <summary>
        /// Not gated: a project copy's file can still be shared by link when the wrapped policy
        /// allows it.
        /// </summary>
        public bool ShareLink(IProjectFile target) { return m_oSource.ShareLink(target); }
        public bool ShowSessions(IProjectFolder target) { return IsNotProjectCopy && m_oSource.ShowSessions(target); }
        public bool UndoCheckOut(IEnumerable<IProjectFile> targets) { return IsNotProjectCopy && m_oSource.UndoCheckOut(targets); }
        public bool UpdateServerCopy(IEnumerable<IProjectFile> targets) { return IsNotProjectCopy && m_oSource.UpdateServerCopy(targets); }
        public bool UploadFiles(IProjectFolder target) { return IsNotProjectCopy && m_oSource.UploadFiles(target); }
        public bool UploadFolder(IProjectFolder target) { return IsNotProjectCopy && m_oSource.UploadFolder(target); }
    }
}
