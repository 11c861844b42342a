using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// What the host hands the Studio view model besides its descriptor: the session's follow and markup filters, the
    /// alert dialogs and the recent alerts lists, which the host's document views and dialogs carry out.
    /// </summary>
    public partial class StudioViewModel
    {
        /// <summary>
        /// Raised with an attendee's name to select that attendee's markups in the active document.
        /// </summary>
        public event Action<string> FollowAttendee;

        /// <summary>
        /// Raised with an attendee's name to toggle the markups list's filter on that author.
        /// </summary>
        public event Action<string> ApplyToolChestFilter;

        /// <summary>
        /// Raised once the signed-in user follows an attendee of the joined session: the host turns its follow mode on.
        /// </summary>
        public event Action EnableFollow;

        /// <summary>
        /// Raised to alert attendees or groups of the joined session.
        /// </summary>
        public event Action AlertAttendees;

        /// <summary>
        /// Raised with the attendee or group to alert, to show the alert dialog for it.
        /// </summary>
        public event Action<object> ShowAlertDialog;

        /// <summary>
        /// The attendees of the joined session alerted last, newest first (set by the host).
        /// </summary>
        public Func<List<StudioSessionAttendee>> AttendeeRecentAlerts { get; set; }

        /// <summary>
        /// The signed-in user's groups alerted last, newest first (set by the host).
        /// </summary>
        public Func<List<StudioGroup>> GroupRecentAlerts { get; set; }

        private IBBCommand _alertAttendeeOrGroupCommand;

        /// <summary>
        /// Opens the dialog that alerts attendees or groups of the joined session.
        /// </summary>
        public IBBCommand AlertAttendeeOrGroupCommand => _alertAttendeeOrGroupCommand ?? (_alertAttendeeOrGroupCommand = new RelayCommand<object>(
            pArg => Descriptor.DialogService.PresentAlertAttendeeDialog(new AlertAttendeeOrGroupViewModel(this)), pArg => IsLoggedInSession));

        internal void RaiseEnableFollow()
        {
            EnableFollow?.Invoke();
        }
    }
}
