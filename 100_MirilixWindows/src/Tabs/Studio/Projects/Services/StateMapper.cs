/*
 * Translates a project file's server status into the DMS check-out state. Checked out by another
 * or an offline user becomes NotMe, checked out by me becomes ToMe, and Available or any other
 * status becomes None.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Windows.DMS;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    public class StateMapper : IStateMapper
    {
        public ADMSCheckoutState GetADMSState(IProjectFileNode pProjectFile)
        {
            switch (pProjectFile.ProjectFile.Info.Status)
            {
                case ProjectFileState.CheckedOut:
                case ProjectFileState.CheckedOutByOfflineUser:
                    {
                        return ADMSCheckoutState.NotMe;
                    }
                case ProjectFileState.CheckedOutByMe:
                    {
                        return ADMSCheckoutState.ToMe;
                    }
                // Unlike DocTypeCalculator, an unlisted status falls back to None instead of
                // throwing.
                case ProjectFileState.Available:
                default:
                    {
                        return ADMSCheckoutState.None;
                    }
            }
        }
    }
}
