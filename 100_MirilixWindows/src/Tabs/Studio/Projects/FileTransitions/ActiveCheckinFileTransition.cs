using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Dispatch = System.Windows.Threading.Dispatcher;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    /// <summary>
    /// Check-in does nothing special before the active document is updated; the transition object
    /// carries the work.
    /// </summary>
    public class ActiveCheckinFileTransition : FileTransition
    {
        public ActiveCheckinFileTransition(IStudioLogger pLogger)
            : base(pLogger.GetSubsystemLogger("ActiveCheckinFileTransition"))
        {
        }

        protected override void BeforeUpdateActiveDocument(IProjectFileToken pToken)
        {
        }

        protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
        {
            return new CheckinTransition(pProjectFile);
        }
    }
}
