namespace Mirilix.Revu.ViewModel.Core.Studio {
        /// <summary>
        /// One entry of the docked Studio panel's lists and trees (a project or a session): its id,
        /// name and icon come from the entry, and the panel marks the entry its menus act on as
        /// selected.
        /// </summary>
        public abstract class DockTabStudioItemBaseViewModel : ViewModel {
                private bool _isSelected;

                public abstract string Id { get; }

                public abstract string Name { get; }

                public abstract string Icon { get; }

                public bool IsSelected {
                        get { return _isSelected; }
                        set {
                                if ( _isSelected != value ) {
                                        _isSelected = value;
                                        RaisePropertyChanged( nameof( IsSelected ) );
                                }
                        }
                }
        }
}
