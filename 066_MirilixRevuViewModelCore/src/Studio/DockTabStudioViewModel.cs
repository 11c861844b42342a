using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.Studio {
        /// <summary>
        /// View model of the docked Studio panel: the projects of the signed-in user, the project or
        /// session its menus act on, and the Studio view model's session commands.
        /// </summary>
        public class DockTabStudioViewModel : ViewModel {
                private readonly IStudioViewModel _studioViewModel;
                private List<DockTabStudioItemProjectViewModel> _projectList = new List<DockTabStudioItemProjectViewModel>();
                private DockTabStudioItemBaseViewModel _selectedProject;
                private DockTabStudioItemBaseViewModel _selectedSession;
                private Boolean _isDockedOnBottom;

                public DockTabStudioViewModel(IStudioViewModel pStudioViewModel) {
                        _studioViewModel = pStudioViewModel;
                        _studioViewModel.ProjectListUpdated += StudioViewModel_ProjectListUpdated;
                }

                #region Properties
                public List<DockTabStudioItemProjectViewModel> ProjectList {
                        get { return _projectList; }
                        private set {
                                _projectList = value;
                                RaisePropertyChanged( nameof( ProjectList ) );
                        }
                }
                public DockTabStudioItemBaseViewModel SelectedProject {
                        get { return _selectedProject; }
                        set {
                                if ( _selectedProject != value ) {
                                        _selectedProject = value;
                                        RaisePropertyChanged( nameof( SelectedProject ) );
                                }
                        }
                }
                public DockTabStudioItemBaseViewModel SelectedSession {
                        get { return _selectedSession; }
                        set {
                                if ( _selectedSession != value ) {
                                        _selectedSession = value;
                                        RaisePropertyChanged( nameof( SelectedSession ) );
                                }
                        }
                }
                public Boolean IsDockedOnBottom {
                        get { return _isDockedOnBottom; }
                        set {
                                if ( _isDockedOnBottom != value ) {
                                        _isDockedOnBottom = value;
                                        RaisePropertyChanged( nameof( IsDockedOnBottom ) );
                                }
                        }
                }
                public IAsyncCommand FinishSessionCommand {
                        get { return _studioViewModel.FinishSessionCommand; }
                }
                public IBBCommand CopySessionInviteCommand {
                        get { return _studioViewModel.CopySessionInviteCommand; }
                }
                #endregion

                private void StudioViewModel_ProjectListUpdated(object sender, List<StudioProjectInfo> pProjects) {
                        ProjectList = ( pProjects ?? new List<StudioProjectInfo>() ).Select( info => new DockTabStudioItemProjectViewModel( info, this ) ).ToList();
                }
        }
}
