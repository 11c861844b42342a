using Mirilix.Core.Localization;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio {
        /// <summary>
        /// List entry for one Studio project in the docked Studio panel.
        /// </summary>
        public class DockTabStudioItemProjectViewModel : DockTabStudioItemBaseViewModel {
                public DockTabStudioItemProjectViewModel(StudioProjectInfo pProjectInfo, DockTabStudioViewModel pDockTabViewModel) {
                        ProjectInfo = pProjectInfo;
                        DockTab = pDockTabViewModel;
                }
                #region Properties
                public override string Id {
                        get { return ProjectInfo?.Id?.Value; }
                }
                public override string Name {
                        get { return ProjectInfo?.Name; }
                }
                public override string Icon {
                        get { return CoreLoc.Const.StrStudioProjectImage; }
                }
                public StudioProjectInfo ProjectInfo { get; }
                public DockTabStudioViewModel DockTab { get; }
                #endregion
        }
}
