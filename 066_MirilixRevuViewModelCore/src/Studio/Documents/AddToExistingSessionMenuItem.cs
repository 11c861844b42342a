/*
 * One entry in the "add to existing session" submenu, bound to a single session. Its label is the
 * session name and public ID joined by three spaces. CanExecute and Execute both read the
 * selection at call time and pass it to the project with this session.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Eventing;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Mirilix.Studio.API.Model;

    public class AddToExistingSessionMenuItem : ADocumentMenuItemViewModel
    {
        /// <summary>
        /// Not null-checked here. Text dereferences it, so the creator must supply a session.
        /// </summary>
        private readonly ProjectSessionsResponseDto _sessionDto;

        public AddToExistingSessionMenuItem(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext, ProjectSessionsResponseDto sessionDto)
            : base(pProject, pSelectionContext)
        {
            _sessionDto = sessionDto;
        }

        public override string Text
        {
            get { return _sessionDto.Name + "   " + _sessionDto.PublicID; }
        }

        public override string Icon
        {
            get { return null; }
        }

        public override string ToolTip
        {
            get { return null; }
        }

        /// <summary>
        /// Availability is left entirely to the project's check on the current selection.
        /// </summary>
        protected override bool OnCanExecute(object obj)
        {
            return this.Project.CanAddFilesToExistingSession(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            this.Project.AddFilesToExistingSession(GetSelectedProjectItems(), _sessionDto);
        }
    }
}
