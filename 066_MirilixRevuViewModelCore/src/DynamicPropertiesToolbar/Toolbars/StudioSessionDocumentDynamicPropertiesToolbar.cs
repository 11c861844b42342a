/*
 * Builds the property toolbar shown for a studio session document. It has a fixed row of read-only
 * information components bound to the document and its page collection, plus one share button. The
 * button's command asks the studio view model to invite session attendees. Both lists are filled
 * once in the constructor, and the two properties expose those same lists afterwards.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class StudioSessionDocumentDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        private readonly List<BaseDynamicPropertiesToolbarComponent> _components;
        private readonly List<BaseDynamicPropertiesToolbarComponent> _addons;
        private readonly IStudioVM _studioVM;

        public ICommand InviteAttendeesCommand { get; }

        public StudioSessionDocumentDynamicPropertiesToolbar(IStudioSessionDocumentModel document, IStudioVM studioVM, bool canInviteAttendees)
        {
            _studioVM = studioVM;
            // The can-execute predicate returns the flag captured here, so the share button's
            // enabled state stays fixed for the toolbar's lifetime; a changed permission needs a
            // new toolbar.
            InviteAttendeesCommand = new RelayCommand<object>(InviteAttendeesCommandExecute, x => canInviteAttendees);
            // Each labeled text component gets a source object and a property name as a plain
            // string. Renaming SessionName, SessionId, FileName or the pages' Count breaks the
            // binding without any compile error.
            _components = new List<BaseDynamicPropertiesToolbarComponent>
            {
                new LocalOrNetworkPDFDocumentInfoComponent(document.DocumentInfo, "TODO"),
                new LabeledTextDynamicPropertiesToolbarComponent(document, "SessionName", CoreLoc.Translated, "StrSessionColon", false),
                new LabeledTextDynamicPropertiesToolbarComponent(document, "SessionId", CoreLoc.Translated, "StrIDColon", false),
                new LabeledTextDynamicPropertiesToolbarComponent(document, "FileName", CoreLoc.Translated, "StrNameColon", false),
                new LabeledTextDynamicPropertiesToolbarComponent(document.Pages, "Count", CoreLoc.Translated, "StrPagesColon", false)
            };
            // The button is given this toolbar and the string name of its command property, so
            // that name must match InviteAttendeesCommand exactly.
            _addons = new List<BaseDynamicPropertiesToolbarComponent>
            {
                new ButtonDynamicPropertiesToolbarComponent(this, "InviteAttendeesCommand", null, CoreLoc.Translated.StrShare, CoreLoc.Translated.StrShare, "BlueButton")
            };
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components => _components;
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns => _addons;

        private void InviteAttendeesCommandExecute(object pObject)
        {
            _studioVM.InviteSessionAttendees();
        }
    }
}
