/*
 * Checks a project file out in three steps. Checkout refreshes the file's info and, when needed,
 * downloads the latest project copy to the token's temp path. TaskSpecificWork then swaps the
 * local copies. AfterUpdateActiveDocument registers the checkout with the server using the token's
 * CRC. The m_bCheckoutCausedChange flag carries Checkout's decision into TaskSpecificWork, so
 * Checkout must run first.
 */
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class ActiveCheckoutFileTransition
        : FileTransition
        , ICheckoutFileTransition
    {
        /// <summary>
        /// Stays false until Checkout sets it, so if TaskSpecificWork runs without Checkout, the
        /// working copy is left alone.
        /// </summary>
        private bool m_bCheckoutCausedChange;

        public ActiveCheckoutFileTransition(IProjectContext pProjectContext)
            : base(pProjectContext)
        {
        }

        public void Checkout(IProjectFileToken pToken)
        {
            bool bDownloadRequired = false;

            // State is read before UpdateProjectFileInfo, so the decision reflects the file as it
            // was before the refresh: only an Available file with no pending change gets a fresh
            // working copy.
            if (pToken.ProjectFile.State == ProjectFileState.Available)
            {
                bDownloadRequired = !m_oProjectContext.HasPendingChange(pToken.ProjectFile);
            }

            m_oProjectContext.UpdateProjectFileInfo(pToken.ProjectFile);

            if (!m_oProjectContext.HasPendingChange(pToken.ProjectFile))
            {
                var strProjFilePath = m_oProjectContext.GetProjectCopyPathFor(pToken.ProjectFile);
                if (pToken.ProjectFile.DownloadRequired(strProjFilePath))
                {
                    m_oProjectContext.DownloadProjectFileTo(pToken.TempFilePath, pToken.ProjectFile);
                }
            }

            m_bCheckoutCausedChange = bDownloadRequired;
        }

        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            if (pToken.UpdateRequired)
            {
                Marshal.DeleteProjectCopy(pToken.ProjectFile);
                // The project copy is refreshed first so that the working copy replacement below
                // copies the downloaded content.
                Marshal.ReplaceProjectCopyWithSpecifiedPath(pToken.ProjectFile, pToken.TempFilePath);
            }

            if (m_bCheckoutCausedChange)
            {
                Marshal.DeleteWorkingCopy(pToken.ProjectFile);
                Marshal.ReplaceWorkingCopyWithProjectCopy(pToken.ProjectFile);
            }
        }

        protected override void AfterUpdateActiveDocument(IProjectFileToken pToken)
        {
            m_oProjectContext.CheckOut(pToken.ProjectFile, 
                                       pToken.GetCRC(m_oProjectContext));
        }

        protected override ITransition CreateTransition(IProjectFile pProjectFile)
        {
            return new CheckoutTransition(m_oProjectContext, pProjectFile);
        }
    }
}
