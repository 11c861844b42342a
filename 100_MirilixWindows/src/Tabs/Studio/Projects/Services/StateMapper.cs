using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Windows.DMS;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    public class StateMapper : IStateMapper
    {
        /// <summary>
        /// Unlike DocTypeCalculator, an unrecognised status falls back to None instead of throwing.
        /// </summary>
        public ADMSCheckoutState GetADMSState(IProjectFileNode pProjectFile)
        {
            switch (pProjectFile.ProjectFile.Info.Status)
            {
                case ProjectFileState.CheckedOutByOther:
                case ProjectFileState.CheckedOutByOfflineUser:
                    {
                        return ADMSCheckoutState.NotMe;
                    }
                case ProjectFileState.CheckedOutByUser:
                    {
                        return ADMSCheckoutState.ToMe;
                    }
                case ProjectFileState.OriginalFile:
                default:
                    {
                        return ADMSCheckoutState.None;
                    }
            }
        }
    }
}
