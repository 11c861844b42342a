/*
 * Runs a multi-step invitation window that gathers attendee email addresses for a session or
 * project model, lets the user review and prune them, attach an optional message, and then sends
 * the invitations. ActivePanel works as a small state machine: commands switch between the
 * getting-started, typed entry, group selection, loading, message and review panels, and Back and
 * Finish return to review when Emails is non-empty or to getting-started otherwise. Addresses from
 * the address book, the entry box and groups all go through IncludeEmailHelper, and the Emails
 * change handler keeps the OK command and the too-many warning in step. An analytics accumulator
 * collects interaction events throughout and is finalized by the OK and Cancel paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities;
using static DradeZa.APreferences;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Progress;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

    /// <summary>
    /// View model for one invitation dialog; it receives the studio view model and the item model
    /// being invited to, and reads all limits from the server configuration at construction.
    /// </summary>
    public class AttendeeMultiInvitationViewModel : WindowViewModel
    {
        #region Constants

        /// <summary>
        /// Group count at or below which each group's members are fetched eagerly during
        /// LoadGroupsData; with 5 groups all five member lists load before the groups appear, while
        /// with 6 no member load is started there.
        /// </summary>
        private const int GROUPS_INIT_LOAD_THRESHOLD = 5;

        #endregion

        #region Fields

        private string _message;

        /// <summary>
        /// Stays null until the first GetGroups call returns; AddFromGroupsCommandExecute treats
        /// null as "fetch needed" and an empty list as the EmptyGroups case.
        /// </summary>
        private List<StudioGroup> _studioGroups;

        /// <summary>
        /// Held weakly so this dialog does not keep the studio view model alive; the
        /// StudioViewModel property returns null once the target has been collected.
        /// </summary>
        private readonly WeakReference<StudioViewModel> _studioViewModelRef;
        private readonly IStudioItemModel _model;
        private readonly IStudioLogger _logger;
        /// <summary>
        /// Used only to filter address-book results; typed entries are validated by EmailStyler
        /// instead.
        /// </summary>
        private readonly EmailAddressAttribute _emailAttribute;
        private readonly AnalyticsEventAccumulator _analyticsAccumulator;

        /// <summary>
        /// Stops LoadGroupsData from starting a second fetch while one is running, and makes
        /// AddFromGroupsCommandExecute show the Loading panel in the meantime.
        /// </summary>
        private bool _loadingGroups;
        private bool _isEmailCountTooHigh;
        private bool _invitationCopied;

        private InvitePanel _activePanel;
        /// <summary>
        /// Native window handle supplied by OnViewLoaded and passed to
        /// EmailAttachment.GetAddresses; it is IntPtr.Zero until OnViewLoaded runs.
        /// </summary>
        private IntPtr _currentWindow;

        private bool _emailEntryHasText;
        private bool _emailEntryHasErrors;
        private string _emailEntryNote;

        /// <summary>
        /// Upper bound on Emails.Count, taken from the session or project limit in the server
        /// configuration; going above it sets IsEmailCountTooHigh and disables OK.
        /// </summary>
        private readonly int _maxInvitees;

        private readonly bool _isEnterprise;

        /// <summary>
        /// Result of the last entry include attempt; these counts are only reported in the
        /// cancel_input analytics event when the user backs out of the entry panel.
        /// </summary>
        private int _validCount;
        private int _invalidCount;

        #endregion

        #region Constructor

        /// <summary>
        /// pIsOnCreated only changes the triggered_by analytics tag. Server configuration and the
        /// logger are read from pViewModel here, so pViewModel must be non-null even though only a
        /// weak reference is kept afterwards.
        /// </summary>
        public AttendeeMultiInvitationViewModel(StudioViewModel pViewModel, IStudioItemModel pModel, bool pIsOnCreated = false)
        {
            _studioViewModelRef = new WeakReference<StudioViewModel>(pViewModel);
            _isEnterprise = pViewModel.ServerConfiguration.IsEnterprise;
            _model = pModel;
            _logger = pViewModel.StudioLogger;
            _loadingGroups = false;

            EmailGroups = new RangeObservableCollection<EmailGroup>();
            SelectedEmails = new RangeObservableCollection<DomainEmail>();
            Emails = new RangeObservableCollection<DomainEmail>();

            _message = string.Empty;
            _emailAttribute = new EmailAddressAttribute();

            // The analytics category follows the model kind; IsSession reads _model, so _model has
            // to be assigned before this point.
            _analyticsAccumulator = new AnalyticsEventAccumulator(this.IsSession
               ? AnalyticsCategory.StudioSessions
               : AnalyticsCategory.StudioProjects, "invitation");

            // Started at construction so the measured interaction covers the whole dialog lifetime
            // up to FinalizeAnalytics.
            _analyticsAccumulator.TimerStart("interaction_duration_ms");
            // user_role is recorded only when both addresses are known; the static string.Equals
            // is ordinal and case-sensitive, so the same address in different casing is tagged as
            // attendee.
            if (!_model.MyEmail.IsNullOrEmpty() && !_model.HostEmail.IsNullOrEmpty())
            {
                _analyticsAccumulator.Add("user_role", string.Equals(_model.MyEmail, _model.HostEmail) ? "host" : "attendee", false);
            }

            _analyticsAccumulator.Add("can_manage_attendees", CanManageAttendees.ToString(), false);
            _analyticsAccumulator.Add("triggered_by", pIsOnCreated ? "on_creation" : "user_triggered", false);

            EmailEntryNote = CoreLoc.Translated.StrTakeEmailsAndRemoveExtraCharacters;
            // Sessions and projects have separate server limits, both for the invitee count here
            // and for the message length below.
            _maxInvitees = this.IsSession
                ? pViewModel.ServerConfiguration.SessionInviteMaxEmailCount
                : pViewModel.ServerConfiguration.ProjectInviteMaxEmailCount;
            // The limit is formatted into the warning once, and both it and _maxInvitees are fixed
            // for the life of the dialog.
            MaxNumberOfParticipantsMessage = string.Format(CoreLoc.Translated.StrMaxNumberOfParticipantsWarningPleaseRemoveSome, _maxInvitees);
            IsEmailCountTooHigh = false;
            InvitationCopied = false;
            ActivePanel = InvitePanel.GettingStarted;

            int maxCharLength = this.IsSession
               ? pViewModel.ServerConfiguration.SessionInviteMaxMessageLength
               : pViewModel.ServerConfiguration.ProjectInviteMaxMessageLength;
            // CharLimitedVM holds a draft of the message; Message itself only changes when
            // FinishMessageCommand runs or Back is used on the message panel.
            CharLimitedVM = new CharacterLimitedMessageViewModel(maxCharLength, CoreLoc.Translated.StrAddAnOptionalMessageForParticipants, true);
            // Keeps FinishMessageCommand's enabled state in step with typing and with the
            // over-limit flag.
            CharLimitedVM.PropertyChanged += CharLimitedVM_PropertyChanged;

            EmailStyler = new TextEmailStyler(TextColorEnum.Red, TextColorEnum.Black);

            CopyInvitationCommand = new RelayCommand<object>(CopyInvitationCommandExecute);
            TypePasteEmailsCommand = new RelayCommand<object>(TypePasteEmailsCommandExecute);
            AddFromGroupsCommand = new RelayCommand<object>(AddFromGroupsCommandExecute);
            AddressBookCommand = new RelayCommand<object>(AddressBookCommandExecute);
            // Only the remove, finish-message and two include commands have CanExecute checks; the
            // event handlers below raise CanExecuteChanged when their inputs change.
            RemoveEmailsCommand = new RelayCommand<object>(RemoveEmailsCommandExecute, CanRemoveEmailsCommandExecute);
            RemoveDomainCommand = new RelayCommand<object>(RemoveDomainCommandExecute);
            BackCommand = new RelayCommand<object>(BackCommandExecute);
            AddMessageCommand = new RelayCommand<object>(AddMessageCommandExecute);
            FinishMessageCommand = new RelayCommand<object>(FinishMessageCommandExecute, CanFinishMessageCommandExecute);
            IncludeFromGroupsCommand = new RelayCommand<object>(IncludeFromGroupsCommandExecute, CanIncludeFromGroupsCommandExecute);
            IncludeFromEntryCommand = new RelayCommand<object>(IncludeFromEntryCommandExecute, CanIncludeFromEntryCommandExecute);

            //monitor count for can launch dialog
            Emails.CollectionChanged += Emails_CollectionChanged;
            // Selection changes re-query whether the remove button is enabled.
            SelectedEmails.CollectionChanged += SelectedEmails_CollectionChanged;
        }

        #endregion

        #region Properties
        public override string Title => CoreLoc.Translated.StrInviteUsers;

        public CharacterLimitedMessageViewModel CharLimitedVM { get; }

        public TextEmailStyler EmailStyler { get; }

        /// <summary>
        /// Returns null once the weakly held view model has been collected.
        /// </summary>
        private StudioViewModel StudioViewModel
        {
            get
            {
                _studioViewModelRef.TryGetTarget(out var vm);
                return vm;
            }
        }

        public bool CanManageAttendees => _model.CanManageAttendees();
        public bool IsSession => _model is SessionModel;

        /// <summary>
        /// Until this runs, AddressBookCommandExecute passes IntPtr.Zero to the address-book
        /// picker.
        /// </summary>
        public void OnViewLoaded(IntPtr pWindowHandle)
        {
            _currentWindow = pWindowHandle;
        }

        public RangeObservableCollection<DomainEmail> SelectedEmails { get; }
        private void SelectedEmails_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RemoveEmailsCommand.RaiseCanExecuteChanged();
        }

        public RangeObservableCollection<DomainEmail> Emails { get; }
        private void Emails_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Recomputed on every change; e.g. with a limit of 50, adding the 51st address sets
            // IsEmailCountTooHigh and OnOkCanExecute then returns false.
            IsEmailCountTooHigh = Emails.Count > _maxInvitees;
            OkCommand.RaiseCanExecuteChanged();
        }

        public RangeObservableCollection<EmailGroup> EmailGroups { get; }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (value != _message)
                {
                    // Line endings are normalised to CRLF: existing CRLF is first collapsed to LF
                    // so it is not doubled, then every LF becomes CRLF, e.g. "a\r\nb\nc" becomes
                    // "a\r\nb\r\nc". A null value makes Replace throw a NullReferenceException.
                    _message = value.Replace("\r\n", "\n").Replace("\n", "\r\n");
                    RaisePropertyChanged();
                    // CanFinishMessageCommandExecute also reads Message.Length, so a non-empty
                    // committed message lets the user finish with an empty draft, which clears the
                    // message.
                    FinishMessageCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsEmailCountTooHigh
        {
            get { return _isEmailCountTooHigh; }
            set
            {
                if (value != _isEmailCountTooHigh)
                {
                    _isEmailCountTooHigh = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string MaxNumberOfParticipantsMessage { get; }

        /// <summary>
        /// Set to true only by CopyInvitationCommandExecute and not reset afterwards.
        /// </summary>
        public bool InvitationCopied
        {
            get { return _invitationCopied; }
            set
            {
                if (value != _invitationCopied)
                {
                    _invitationCopied = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Current wizard step that the view switches on; both include commands accept execution
        /// only while their own panel is active.
        /// </summary>
        public InvitePanel ActivePanel
        {
            get { return _activePanel; }
            set
            {
                if (value != _activePanel)
                {
                    _activePanel = value;
                    RaisePropertyChanged();
                }
            }
        }
        public bool EmailEntryHasText
        {
            get => _emailEntryHasText;
            set
            {
                if (_emailEntryHasText != value)
                {
                    _emailEntryHasText = value;
                    // Only the change to empty triggers cleanup; adding more text keeps any error
                    // note until the next include attempt.
                    if(!_emailEntryHasText)
                    {
                        CleanupEmailEntry();//reset errors and can execute of ok
                    }
                    RaisePropertyChanged();
                    // CanIncludeFromEntryCommandExecute reads this flag, so the command is
                    // re-queried on each change.
                    IncludeFromEntryCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public bool EmailEntryHasErrors
        {
            get => _emailEntryHasErrors;
            set
            {
                if (_emailEntryHasErrors != value)
                {
                    _emailEntryHasErrors = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string EmailEntryNote
        {
            get => _emailEntryNote;
            set
            {
                if (_emailEntryNote != value)
                {
                    _emailEntryNote = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region ICommands

        public IBBCommand CopyInvitationCommand { get; }

        public IBBCommand AddFromGroupsCommand { get; }

        public IBBCommand TypePasteEmailsCommand { get; }

        public IBBCommand AddressBookCommand { get; }

        public IBBCommand AddMessageCommand { get; }

        public IBBCommand RemoveEmailsCommand { get; }

        public IBBCommand RemoveDomainCommand { get; }

        public IBBCommand BackCommand { get; }

        public IBBCommand FinishMessageCommand { get; }

        public IBBCommand IncludeFromGroupsCommand { get; }
        public IBBCommand IncludeFromEntryCommand { get; }

        /// <summary>
        /// OK is enabled only for 1 to _maxInvitees addresses; with a limit of 50, counts 1 through
        /// 50 enable it, while 0 and 51 disable it.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            return Emails.Count > 0 && !IsEmailCountTooHigh;
        }

        /// <summary>
        /// Awaits the invite flow; analytics are finalized and the base OK handling runs only after
        /// success. On failure the dialog stays put, a non-empty exception message is shown as a
        /// warning, and the exception is logged and recorded. The catch is needed because an
        /// exception escaping an async void method would be raised on the synchronization context.
        /// </summary>
        protected override async void OnOkExecute(object arg)
        {
            try
            {
                await InviteAttendeesTask();

                FinalizeAnalytics();
                base.OnOkExecute(arg);
            }
            catch (Exception e)
            {
                if (!e.Message.IsNullOrEmpty())
                {
                    this.StudioViewModel.Descriptor.DialogService.PresentMessage(e.Message, DialogMessageEnum.Warn);
                }
                _logger.ErrorException("Exception " + e.GetType().Name + " attempting to invite attendees", e);
                _analyticsAccumulator.AddOrAppend("exception", e.GetType().Name);

            }
        }

        /// <summary>
        /// With no addresses gathered, Cancel proceeds at once; with addresses pending, a modal
        /// asks for confirmation first. Declining appends the pending count to cancel_aborted, so
        /// repeated aborts build up a list of counts.
        /// </summary>
        protected override void OnCancelExecute(object arg)
        {
            bool okToCancel = true;
            if (Emails.Count > 0)
            {
                string[] buttons = new string[]{      CoreLoc.Translated.StrNoKeepInviting,
                                                                CoreLoc.Translated.StrYesStopInviting  };

                MessageBoxViewModel vm = new MessageBoxViewModel(CoreLoc.Translated.StrStopInviting,
                                                                CoreLoc.Translated.StrStopInvitingUsersQuestion,
                                                                this.IsSession
                                                                ? CoreLoc.Translated.StrNoOneIncludedAddedToSession
                                                                : CoreLoc.Translated.StrNoOneIncludedAddedToProject,
                                                                AlertIcons.Warning,
                                                                false,
                                                                buttons,
                                                                null,
                                                                CoreLoc.Translated.StrYesStopInviting);

                vm.DialogService.ShowModal(vm);
                // The choice is matched by its localized button text, so this string must be
                // identical to the entry in the buttons array.
                okToCancel = (vm.ResultText == CoreLoc.Translated.StrYesStopInviting);
            }

            if (okToCancel)
            {
                _analyticsAccumulator.Add("cancelled", Emails.Count.ToString(), false);
                FinalizeAnalytics();
                base.OnCancelExecute(arg);
            }
            else
            {
                _analyticsAccumulator.AddOrAppend("cancel_aborted", Emails.Count.ToString());
            }
        }

        /// <summary>
        /// Removes the current user's and the host's addresses from Emails before sending, then
        /// shows one of four confirmation dialogs depending on which of them were found. The
        /// removal changes Emails itself, so after a failed send those addresses are no longer in
        /// the list.
        /// </summary>
        private async Task InviteAttendeesTask()
        {
            if (Emails.Any())
            {
                var hostEmail = string.Empty;
                switch (_model)
                {
                    // The host address comes from the session's attendee host or the project
                    // owner; other model kinds leave it empty, and a session without a host yields
                    // null.
                    case SessionModel s: hostEmail = s.Session.Attendees.Host?.Email; break;
                    case ProjectModel p: hostEmail = p.Project.Info.OwnerEmail; break;
                }

                bool containsMyEmail = false;
                bool containsHostEmail = false;
                try
                {
                    Emails.SuspendNotification(); //to stop count check possibly causing remove all button to render

                    // Loops over a snapshot because entries are removed from Emails inside the
                    // loop.
                    var emailList = Emails.ToList();
                    foreach (DomainEmail e in emailList)
                    {
                        // MyEmail is checked first, so if the user is also the host, that entry
                        // only sets containsMyEmail.
                        if (e.MatchesEmail(_model.MyEmail))
                        {
                            Emails.Remove(e);
                            containsMyEmail = true;
                        }
                        else if (e.MatchesEmail(hostEmail))
                        {
                            Emails.Remove(e);
                            containsHostEmail = true;
                        }

                        // Stops scanning once both have been found.
                        if (containsMyEmail & containsHostEmail)
                        {
                            break;
                        }
                    }

                    // If self or host were the only addresses, nothing is sent, but the matching
                    // confirmation dialog still appears.
                    if (Emails.Count > 0)
                    {
                        // Non-enterprise servers and all sessions get one batched Invite call;
                        // only enterprise projects send one call per address behind a progress
                        // dialog.
                        if (!_isEnterprise || this.IsSession)
                        {
                            await _model.Invite(Message, Emails.Select(e => e.Email).ToList());
                        }
                        else
                        {
                            var progressVm = new ProgressViewModel(CoreLoc.Translated.StrSendingInvitations)
                            {
                                SecondaryMessageTruncation = ProgressMessageTruncation.MiddleSpecial
                            };

                            // Queued to the main thread with BeginInvoke, so this method goes on
                            // to the send loop without waiting for the modal.
                            MainThreadInvoker.BeginInvoke((Action)(() =>
                            {
                                DialogService.ShowModal(progressVm);
                            }));

                            double progressCount = 0;
                            try
                            {
                            foreach (DomainEmail email in Emails)
                            {
                                MainThreadInvoker.BeginInvoke((Action)(() =>
                                {
                                    // Progress is the share already done before the current
                                    // address: for 4 addresses, the first queued update shows 0%
                                    // and "1/4", the last shows 75% and "4/4".
                                    progressVm.Progress = (progressCount++) / Emails.Count * 100d;
                                    progressVm.SecondaryMessage = email.Email;
                                    progressVm.ProgressBarMessage = $"{progressCount}/{Emails.Count}";
                                }));

                                // Checked before each send, so a cancel lets the address in flight
                                // finish and skips the rest.
                                if (progressVm.CancellationToken.IsCancellationRequested)
                                {
                                    break;
                                }

                                await _model.Invite(Message, email.Email);
                            }
                            }
                            finally
                            {
                                // Closes the progress dialog whether the loop finishes, is
                                // cancelled or an Invite call throws.
                                progressVm.CloseProgress();
                            }
                        }

                        // Recorded only when something was sent; custom_message holds the message
                        // length, which is 0 when no message was added.
                        _analyticsAccumulator.Add("custom_message", Message.Length, false);
                        _analyticsAccumulator.Add("completed", Emails.Count.ToString(), false);
                    }

                    // Both found: the host is named along with the user; host only: the host is
                    // named; self only: a fixed text; neither: a plain confirmation message.
                    if (containsHostEmail && containsMyEmail)
                    {
                        this.StudioViewModel.Descriptor.DialogService.ShowMessageBox(string.Format(IsSession
                                                                                                ? CoreLoc.Translated.StrYouAndOwnerXAlreadyJoinedSession
                                                                                                : CoreLoc.Translated.StrYouAndOwnerXAlreadyJoinedProject, hostEmail),
                                                                                     CoreLoc.Regional.StrMirilixStudio,
                                                                                     CoreLoc.Translated.StrEmailConfirmation,
                                                                                     AlertButtons.Ok,
                                                                                     AlertIcons.None,
                                                                                     null,
                                                                                     YesNoDialogType.None,
                                                                                     null);
                    }
                    else if (containsHostEmail && !containsMyEmail)
                    {
                        this.StudioViewModel.Descriptor.DialogService.ShowMessageBox(string.Format(IsSession
                                                                                                ? CoreLoc.Translated.StrOwnerXAlreadyJoinedSession
                                                                                                : CoreLoc.Translated.StrOwnerXAlreadyJoinedProject, hostEmail),
                                                                                     CoreLoc.Regional.StrMirilixStudio,
                                                                                     CoreLoc.Translated.StrEmailConfirmation,
                                                                                     AlertButtons.Ok,
                                                                                     AlertIcons.None,
                                                                                     null,
                                                                                     YesNoDialogType.None,
                                                                                     null);
                    }
                    else if (!containsHostEmail && containsMyEmail)
                    {
                        this.StudioViewModel.Descriptor.DialogService.ShowMessageBox(IsSession
                                                                                                ? CoreLoc.Translated.StrYouAlreadyJoinedSession
                                                                                                : CoreLoc.Translated.StrYouAlreadyJoinedProject,
                                                                                     CoreLoc.Regional.StrMirilixStudio,
                                                                                     CoreLoc.Translated.StrEmailConfirmation,
                                                                                     AlertButtons.Ok,
                                                                                     AlertIcons.None,
                                                                                     null,
                                                                                     YesNoDialogType.None,
                                                                                     null);
                    }
                    else
                    {
                        this.StudioViewModel.Descriptor.DialogService.PresentMessage(CoreLoc.Translated.StrEmailConfirmation, DialogMessageEnum.Msg);
                    }
                }
                catch (Exception e)
                {
                    // The type name is recorded and the exception rethrown so OnOkExecute can show
                    // and log it.
                    _analyticsAccumulator.AddOrAppend("exception", e.GetType().Name);
                    throw;
                }
                finally
                {
                    // Runs on every exit path, so Emails notifications resume even after a failed
                    // send.
                    Emails.ResumeNotification();
                }
            }
        }

        /// <summary>
        /// Builds the invitation text from the model's attendee name, name, ID and full ID plus the
        /// localized word for session or project, then places it on the clipboard.
        /// </summary>
        private void CopyInvitationCommandExecute(object pObject)
        {
            string toCopy = string.Format(CoreLoc.Translated.StrInvitation, _model.AttendeeName, _model.Name, _model.ID, _model.FullID,
                this.IsSession ? CoreLoc.Translated.StrSession : CoreLoc.Translated.StrProject);
            this.StudioViewModel.Descriptor.DialogService.SetClipboardText(toCopy);
            InvitationCopied = true; // so the copy combobox changes

            _analyticsAccumulator.Add("copy_invite", "multi_invite", false);
        }

        /// <summary>
        /// First use starts a background fetch, which switches to Loading itself; a fetch in
        /// progress just shows Loading; loaded data picks AddFromGroups or EmptyGroups.
        /// _studioGroups is only set once the fetch returns, so a quick second click can start
        /// another task, which returns at once through the _loadingGroups check.
        /// </summary>
        private void AddFromGroupsCommandExecute(object pObject)
        {
            if (_studioGroups == null)
            {
                Task.Run(LoadGroupsData); //since groups maybe doesnt exist (post on created case), it needs to be fetched;
            }
            else if (_loadingGroups)
            {
                ActivePanel = InvitePanel.Loading;
            }
            else
            {
                ActivePanel = _studioGroups.Count > 0 ? InvitePanel.AddFromGroups : InvitePanel.EmptyGroups;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It fetches the group list once, wraps each StudioGroup in
        /// an EmailGroup that is subscribed to selection and loading changes, loads members eagerly
        /// for small group counts, and adds the groups to EmailGroups on the main thread. The early
        /// return before the try skips the finally block, so a concurrent call does not clear the
        /// running call's flag.
        /// </summary>
        private async Task LoadGroupsData()
        {
            if (_loadingGroups)
                return;
            try
            {
                _loadingGroups = true;
                // Returns early if groups are already built or the user cannot manage attendees;
                // for such a user on first use, the finally block then shows EmptyGroups because
                // _studioGroups is still null.
                if (EmailGroups.Count > 0 || !CanManageAttendees)
                {
                    return;
                }

                // Sessions pass a null project ID both to GetGroups and to each EmailGroup.
                string projectId = IsSession ? null : _model.ID;

                ActivePanel = InvitePanel.Loading;
                if (_studioGroups == null)
                {
                    _studioGroups = await StudioViewModel.GetGroups(projectId, true);
                    _analyticsAccumulator.Add("has_groups", (!_studioGroups.IsNullOrEmpty()).ToString(), false);
                }

                if (_studioGroups.Count == 0)
                {
                    return;
                }

                List<EmailGroup> tempGroups = new List<EmailGroup>();
                var emailGroupTask = new List<Task>();
                bool hasSmallGroupData = _studioGroups.Count <= GROUPS_INIT_LOAD_THRESHOLD;

                foreach (StudioGroup g in _studioGroups)
                {
                    EmailGroup group = new EmailGroup(g.Name, g.Count, StudioViewModel, projectId, _logger);
                    // These subscriptions let IncludeFromGroupsCommand re-evaluate as members are
                    // selected or a group finishes loading.
                    group.SelectedMembers.CollectionChanged += EmailGroupSelectedMembers_CollectionChanged;
                    group.PropertyChanged += EmailGroup_PropertyChanged;
                    tempGroups.Add(group);
                    if (hasSmallGroupData)
                    {
                        emailGroupTask.Add(group.LoadGroupData());
                    }
                    // Appends one size per group, so the event holds the sizes of every group.
                    _analyticsAccumulator.AddOrAppend("group_sizes", g.Count.ToString());
                }

                if (hasSmallGroupData)
                {
                    await Task.WhenAll(emailGroupTask);
                }

                // EmailGroups is filled on the main thread in one AddRange; because BeginInvoke
                // only queues it, the finally block can run before the groups appear.
                MainThreadInvoker.BeginInvoke((Action)(() => { EmailGroups.AddRange(tempGroups); }));
            }
            catch (Exception e)
            {
                // Fetch failures are only logged; if GetGroups threw, _studioGroups is still null,
                // so the finally block shows EmptyGroups and the next AddFromGroups click fetches
                // again.
                StudioViewModel.StudioLogger.ErrorException("Unable to load groups", e);
            }
            finally
            {
                _loadingGroups = false;
                if (this.ActivePanel == InvitePanel.Loading || !CanManageAttendees)
                {
                    // Synchronous Invoke settles the panel before the task completes; only a panel
                    // still on Loading is replaced, so a panel the user moved to in the meantime
                    // is kept, except for users who cannot manage attendees.
                    MainThreadInvoker.Invoke((Action)(() => { this.ActivePanel = _studioGroups?.Count > 0 ? InvitePanel.AddFromGroups : InvitePanel.EmptyGroups; }));
                }
            }
        }

        private void EmailGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // IsLoading is one of the inputs to CanIncludeFromGroupsCommandExecute.
            if (e.PropertyName == "IsLoading")
            {
                IncludeFromGroupsCommand.RaiseCanExecuteChanged();
            }
        }

        private void EmailGroupSelectedMembers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IncludeFromGroupsCommand.RaiseCanExecuteChanged();
        }

        private void TypePasteEmailsCommandExecute(object obj)
        {
            ActivePanel = InvitePanel.EmailEntry;
        }

        private void AddressBookCommandExecute(object obj)
        {
            var emails = new List<string>();
            try
            {
                emails = EmailAttachment.GetAddresses(_currentWindow, Keg.ExchangeDomain, _logger.GetSubsystemLogger("EmailAttachment"));
            }
            catch (Exception e)
            {
                StudioViewModel.StudioLogger.ErrorException("Unable to add emails from address book", e);
            }

            if (emails.IsNullOrEmpty())
            {
                return;
            }

            var valid = emails.Where(e => _emailAttribute.IsValid(e))
                              .Select(e => new DomainEmail(e))
                              .ToList();

            _analyticsAccumulator.AddOrAppend("from_addressbook", valid.Count.ToString());

            IncludeEmailHelper(valid);

        }

        /// <summary>
        /// Seeds the editor with the committed message so reopening the panel starts from the
        /// current Message.
        /// </summary>
        private void AddMessageCommandExecute(object obj)
        {
            CharLimitedVM.RawText = _message; //Otherwise it keeps trailing spaces
            ActivePanel = InvitePanel.AddMessage;
        }
        /// <summary>
        /// Enabled while at least one reviewed address is selected.
        /// </summary>
        private bool CanRemoveEmailsCommandExecute(object obj)
        {
            return SelectedEmails?.Count > 0;
        }
        /// <summary>
        /// Removes the selected addresses from Emails and then clears the selection;
        /// RemoveEmailHelper moves back to GettingStarted if nothing is left.
        /// </summary>
        private void RemoveEmailsCommandExecute(object obj)
        {
            _analyticsAccumulator.AddOrAppend("delete_emails", SelectedEmails?.Count.ToString());
            RemoveEmailHelper(SelectedEmails);
            SelectedEmails.Clear();
        }

        /// <summary>
        /// obj is expected to be the domain string from the view; a non-string or empty value is
        /// ignored. The match uses ordinal ==, and the prompt is worded for one match or formatted
        /// with the count, e.g. 3 matches use the plural text. Yes is the default button, and
        /// declining leaves Emails untouched.
        /// </summary>
        private void RemoveDomainCommandExecute(object obj)
        {
            string domain = obj as string;
            if (string.IsNullOrEmpty(domain))
            {
                return;
            }

            int numRemove = Emails.Count(e => e.Domain == domain);
            if (this.StudioViewModel.Descriptor.DialogService.ShowMessageBox(numRemove == 1 ? string.Format(CoreLoc.Translated.StrConfirmRemoveOneEmailUnderXDomain, domain)
                                                                 : string.Format(CoreLoc.Translated.StrConfirmRemoveXEmailsUnderXDomain, numRemove, domain),
                                             CoreLoc.Translated.StrRemoveDomain,
                                             null,
                                             AlertButtons.YesNo,
                                             AlertIcons.Warning,
                                             null,
                                             YesNoDialogType.None,
                                             BBDialogResult.Yes)
                != BBDialogResult.Yes)
            {
                _analyticsAccumulator.AddOrAppend("delete_domains_cancel", numRemove.ToString());
                return;
            }

            RemoveEmailHelper(Emails.Where(e => e.Domain == domain).ToList()); //note that the collection doesnt clear (just removes), only way to clear is removing everything
            _analyticsAccumulator.AddOrAppend("delete_domains", numRemove.ToString());
        }

        /// <summary>
        /// Shared removal path; emptying the list sends the wizard back to GettingStarted.
        /// </summary>
        private void RemoveEmailHelper(IEnumerable<DomainEmail> emailsToRemove)
        {
            Emails.RemoveRange(emailsToRemove);
            if (Emails.Count == 0)
            {
                ActivePanel = InvitePanel.GettingStarted;
            }
        }

        /// <summary>
        /// Enabled only on the entry panel while the box has text.
        /// </summary>
        private bool CanIncludeFromEntryCommandExecute(object obj)
        {
            return this.ActivePanel == InvitePanel.EmailEntry && this.EmailEntryHasText;
        }

        /// <summary>
        /// OnStyleText fills emailArgs with the valid addresses and an invalid count. Any invalid
        /// address blocks the whole batch: 3 valid plus 1 invalid shows the one-error note and adds
        /// nothing. Only an error-free entry with at least one valid address is converted, merged
        /// and cleaned up.
        /// </summary>
        private void IncludeFromEntryCommandExecute(object obj)
        {
            var emailArgs = new EmailStylerEventArgs();
            EmailStyler.OnStyleText(emailArgs);

            _validCount = emailArgs.ValidEmails.Count;
            _invalidCount = emailArgs.InvalidCount;

            if (_invalidCount > 0)
            {
                EmailEntryHasErrors = true;
                // _invalidCount is above zero here, so the two branches cover every case.
                if (_invalidCount == 1)
                {
                    EmailEntryNote = CoreLoc.Translated.StrOneEmailErrorFound;
                }
                else if (_invalidCount > 1)
                {
                    EmailEntryNote = string.Format(CoreLoc.Translated.StrXEmailErrorsFound, _invalidCount);
                }
                _analyticsAccumulator.AddOrAppend("input_errors", _invalidCount.ToString());
                return;
            }

            // Since we do not clear on every key press, we need to be sure if the color highlighting made all email fields invalid
            // to generate an error/accept our workaround to *not* clear on every key press
            if (!emailArgs.ValidEmails.Any())
            {
                EmailEntryHasErrors = true;
                EmailEntryNote = CoreLoc.Translated.ErrStrEmailIsRequired;
                return;
            }

            var validDomainEmails = new List<DomainEmail>();
            foreach (var validEmail in emailArgs.ValidEmails)
            {
                validDomainEmails.Add(new DomainEmail(validEmail));
            }
            IncludeEmailHelper(validDomainEmails);
            _analyticsAccumulator.AddOrAppend("from_input", validDomainEmails.Count.ToString());

            CleanupEmailEntry();
        }

        /// <summary>
        /// != false lets both true and null through, so any group not fully deselected counts; the
        /// command still stays disabled while any group reports IsLoading.
        /// </summary>
        private bool CanIncludeFromGroupsCommandExecute(object obj)
        {
            if (this.ActivePanel == InvitePanel.AddFromGroups)
            {
                return EmailGroups.Any(e => (e.AreAllSelected != false)) //some not null
                    && !EmailGroups.Any(e => e.IsLoading);
            }
            return false;
        }

        /// <summary>
        /// Merges the selected members of every group into Emails and moves to review. Analytics
        /// record the group count for fully selected groups and the selected count for partial
        /// ones, and then all selections are reset.
        /// </summary>
        private void IncludeFromGroupsCommandExecute(object obj)
        {
            IncludeEmailHelper(EmailGroups.SelectMany(group => group.SelectedMembers).ToList());

            foreach (EmailGroup g in EmailGroups)
            {
                if ((g.AreAllSelected).IsNotNullAndTrue())
                {
                    _analyticsAccumulator.AddOrAppend("from_group_all", g.GroupCount.ToString());

                }
                else if (g.SelectedMembers.Any())
                {
                    _analyticsAccumulator.AddOrAppend("from_group_some", g.SelectedMembers.Count.ToString());
                }
            }

            ClearGroupSelections();
        }
        /// <summary>
        /// Appends the existing addresses after the new batch, clears Emails and re-adds the
        /// Distinct result, which keeps first occurrences: existing [a, b] plus new [b, c] gives
        /// [b, c, a]. The caller's list is changed in place, and the panel moves to EmailReview
        /// even if nothing new was added.
        /// </summary>
        private void IncludeEmailHelper(List<DomainEmail> emailsToAdd)
        {
            if (Emails.Count > 0)
            {
                emailsToAdd.AddRange(Emails);
            }
            Emails.Clear();
            Emails.AddRange(emailsToAdd.Distinct());
            ActivePanel = InvitePanel.EmailReview;
        }
        /// <summary>
        /// Called after a successful include, on Back from the entry panel and when the entry box
        /// becomes empty; it restores the default note and clears the error flag.
        /// </summary>
        private void CleanupEmailEntry()
        {
            EmailEntryHasErrors = false;
            EmailEntryNote = CoreLoc.Translated.StrTakeEmailsAndRemoveExtraCharacters;
            EmailStyler.OnCleanup(); //resets colors
        }

        private void CharLimitedVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOverLimit" || e.PropertyName == "RawText")
            {
                FinishMessageCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Enabled when there is a draft or a committed message to replace, and the draft is within
        /// the limit.
        /// </summary>
        private bool CanFinishMessageCommandExecute(object obj)
        {
            return (CharLimitedVM.RawText.Length > 0 || Message.Length > 0) && !CharLimitedVM.IsOverLimit;
        }
        /// <summary>
        /// Committing through the Message setter normalises the draft's line endings; the panel
        /// then returns to review or GettingStarted depending on whether any addresses exist.
        /// </summary>
        private void FinishMessageCommandExecute(object obj)
        {
            Message = CharLimitedVM.RawText;
            ActivePanel = Emails.Count > 0 ? InvitePanel.EmailReview : InvitePanel.GettingStarted;
        }

        /// <summary>
        /// Backing out of the message panel commits the draft just as Finish does. The entry panel
        /// records cancel_input as "hasText;valid;invalid", e.g. "True;3;1", from the last include
        /// attempt. The groups panel clears selections, and leaving Loading means the fetch's
        /// finally block will not override the chosen panel.
        /// </summary>
        private void BackCommandExecute(object obj)
        {
            switch (ActivePanel)
            {
                case InvitePanel.AddMessage:
                    Message = CharLimitedVM.RawText;
                    break;
                case InvitePanel.EmailEntry:
                    _analyticsAccumulator.AddOrAppend("cancel_input", $"{this.EmailEntryHasText};{_validCount};{_invalidCount}");
                    CleanupEmailEntry(); //Unlike the group panel, we need to manually close the target email entry
                    break;
                case InvitePanel.AddFromGroups:
                    ClearGroupSelections();
                    break;
                case InvitePanel.Loading:
                    break;
            }
            ActivePanel = Emails.Count > 0 ? InvitePanel.EmailReview : InvitePanel.GettingStarted;
        }

        /// <summary>
        /// Deselects every group by setting AreAllSelected to false; used after an include and on
        /// Back from the groups panel.
        /// </summary>
        private void ClearGroupSelections()
        {
            foreach (EmailGroup g in EmailGroups)
            {
                g.AreAllSelected = false;
            }
        }

        /// <summary>
        /// Hands the logger's analytics sink, or null when there is no logger, to the accumulator;
        /// called from the successful OK path and the confirmed Cancel path.
        /// </summary>
        private void FinalizeAnalytics()
        {
            _analyticsAccumulator.Finalize(_logger?.Analytics);
        }
        #endregion
    }
}
