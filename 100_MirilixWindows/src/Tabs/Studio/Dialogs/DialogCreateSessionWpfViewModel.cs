/*
 * Backs the create-session dialog: it collects a session name, an optional expiry date and time,
 * attendee restriction, notification and permission switches, and documents chosen through a
 * FileSelectorViewModel. OK first recomputes the expiry and checks the name, then starts
 * CreateSessionCommand. That command creates the session through StudioViewModel, joins it,
 * applies the permission switches, uploads the documents, dismisses the dialog and opens the
 * attendee invitation dialog. Expiry input flows from ExpirationDate and ExpirationTime through
 * ValidateUserTime into SessionExpirationDate, which also gates the OK button. An
 * AnalyticsEventAccumulator started in the constructor gathers timings and choices and is
 * finalized when the create command ends.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Windows.DMS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Windows.Dialogs.PagesManagement;
using System.Collections.Specialized;
using Mirilix.Core.Utilities.Studio.Log;
using System.Windows.Threading;
using Mirilix.Windows.Tabs.Studio.Models;
using RESTPermissionSetting = Mirilix.Studio.API.Model.RESTPermissionSetting;
using SessionCreateDto = Mirilix.Studio.API.Model.SessionCreateDto;
using SessionModel = Mirilix.Core.Application.SessionModel;
using SaveAsType = Mirilix.Framework.SaveAsType;
using SessionPrivileges = Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
	public class DialogCreateSessionWpfViewModel : WindowViewModel
	{
		/// <summary>
		/// Expiry moment kept in local time; seeded from the studio default and rewritten whenever
		/// an expiring session's date and time are validated or OK is pressed.
		/// </summary>
		private DateTime _sessionExpirationDate;

		/// <summary>
		/// Wires the commands and builds the file selector with CreateSessionValidator, so
		/// documents that failed to open, are dirty or are packages are refused. It subscribes to
		/// DocItems so the OK state and the save prompt follow changes to the list. The analytics
		/// accumulator starts timing the whole interaction here.
		/// </summary>
		public DialogCreateSessionWpfViewModel(StudioViewModel sViewModel, DradeZa.Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dMSManager, List<string> fileNames)
		{
			CreateSessionCommand = new RelayCommandAsync<object>(o => CreateSessionCommandExecute(o));
			ValidateUserTimeCommand = new RelayCommand<object>(
				e => ValidateUserTime());

			_dmsManager = dMSManager;
			_studioViewModel = sViewModel;

			var rangeFlags = Types.Core.Enums.RangeGroups.Default;
			var validator = new CreateSessionValidator(BatchOperationEnu.NotUsed);
			FileSelectorViewModel = new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages, rangeFlags, BatchOperationEnu.NotUsed, _dmsManager, Title, null, validator, false, false, true, false, false, fileNames);
			FileSelectorViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;

			// Seeds the expiry before LoadTimeCombo picks the default time slot; ValidateUserTime
			// later replaces it from the chosen date and time.
			_sessionExpirationDate = StudioViewModel.GetDefaultSessionExpirationDate();
			LoadTimeCombo();

			_logger = _studioViewModel.StudioLogger.GetSubsystemLogger("Create Session");

			_eventAccumulator = new AnalyticsEventAccumulator(AnalyticsCategory.MeetingSessionCreateUpdate, "create_new");
			_eventAccumulator.Add("create_from", "new_session");
			_eventAccumulator.TimerStart("interaction_duration_ms");
		}

		public override string Title => CoreLoc.Translated.StrCreateSession;

		public IAsyncCommand CreateSessionCommand { get; }

		public IBBCommand ValidateUserTimeCommand { get; }

		public IStudioDescriptor Descriptor { get; }

		private string _sessionName;

		#region Properties
		public string SessionName
		{
			get { return _sessionName; }
			set
			{
				if (_sessionName != value)
				{
					_sessionName = value;
					RaisePropertyChanged(nameof(SessionName));
					// OK is enabled only for a non-empty name, so each name change re-queries it.
					OkCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// SaveAs, Print, Markup, MarkupAlert and AddDocuments feed UpdatePermissions, which turns
		/// each into Allow or Deny on the matching global permission; all but AddDocuments start as
		/// allowed.
		/// </summary>
		private bool _saveAs = true;
		public bool SaveAs
		{
			get { return _saveAs; }
			set
			{
				if (_saveAs != value)
				{
					_saveAs = value;
					RaisePropertyChanged(nameof(SaveAs));
				}
			}
		}

		private bool _print = true;
		public bool Print
		{
			get { return _print; }
			set
			{
				if (_print != value)
				{
					_print = value;
					RaisePropertyChanged(nameof(Print));
				}
			}
		}

		private bool _markup = true;
		public bool Markup
		{
			get { return _markup; }
			set
			{
				if (_markup != value)
				{
					_markup = value;
					RaisePropertyChanged(nameof(Markup));
				}
			}
		}

		private bool _markupAlert = true;
		public bool MarkupAlert
		{
			get { return _markupAlert; }
			set
			{
				if (_markupAlert != value)
				{
					_markupAlert = value;
					RaisePropertyChanged(nameof(MarkupAlert));
				}
			}
		}

		private bool _notifications = true;
		/// <summary>
		/// Whether the session's attendees get e-mail notices of its activity.
		/// </summary>
		public bool Notifications
		{
			get { return _notifications; }
			set
			{
				if (_notifications != value)
				{
					_notifications = value;
					RaisePropertyChanged(nameof(Notifications));
				}
			}
		}

		private bool _addDocuments;
		public bool AddDocuments
		{
			get { return _addDocuments; }
			set
			{
				if (_addDocuments != value)
				{
					_addDocuments = value;
					RaisePropertyChanged(nameof(AddDocuments));
				}
			}
		}

		/// <summary>
		/// Sent as the session Type: 1 when restricted, 0 otherwise.
		/// </summary>
		private bool _restrictAttendees = true;
		public bool RestrictAttendees
		{
			get => _restrictAttendees;
			set
			{
				if (_restrictAttendees != value)
				{
					_restrictAttendees = value;
					RaisePropertyChanged(nameof(RestrictAttendees));
				}
			}
		}

		private bool _sessionExpires = false;
		public bool SessionExpires
		{
			get { return _sessionExpires; }
			set
			{
				if (_sessionExpires != value)
				{
					_sessionExpires = value;
					RaisePropertyChanged(nameof(SessionExpires));

					// Toggling expiry recomputes SessionExpirationDate and the OK state, since a
					// past expiry blocks OK only while expiry is on.
					ValidateUserTime();
				}
			}
		}

		/// <summary>
		/// Only the date part is used; ValidateUserTime and OnOkExecute join it with
		/// ExpirationTime.
		/// </summary>
		private DateTime _expirationDate = DateTime.Now;

		public FileSelectorViewModel FileSelectorViewModel { get; }
		public DateTime ExpirationDate
		{
			get => _expirationDate;
			set
			{
				if (_expirationDate != value)
				{
					_expirationDate = value;
					RaisePropertyChanged(nameof(ExpirationDate));

					ValidateUserTime();
				}
			}
		}

		public DateTime SessionExpirationDate
		{
			get => _sessionExpirationDate;
			set
			{
				// Stored as local time whatever the incoming kind: ValidateUserTime passes a UTC
				// value, so 17:00 local in UTC+1 arrives as 16:00 UTC and is kept as 17:00 local.
				// Unlike the other setters it raises the change even when the value is unchanged.
				_sessionExpirationDate = value.ToLocalTime();
				RaisePropertyChanged(nameof(SessionExpirationDate));
			}
		}

		private List<string> _timeItems;
		public List<string> TimeItems
		{
			get => _timeItems;
			set
			{
				if (_timeItems != value)
				{
					_timeItems = value;
					RaisePropertyChanged(nameof(TimeItems));
				}
			}
		}

		private string _expirationTime;
		/// <summary>
		/// Holds the text of the time box, which may be a value not in TimeItems until
		/// ValidateUserTime normalises it; setting it does not revalidate.
		/// </summary>
		public string ExpirationTime
		{
			get => _expirationTime;
			set
			{
				if (_expirationTime != value)
				{
					_expirationTime = value;
					RaisePropertyChanged(nameof(ExpirationTime));
				}
			}
		}
		#endregion //Properties


		/// <summary>
		/// Set as soon as the server returns the new session, before joining, so it is filled even
		/// if later steps throw.
		/// </summary>
		public StudioSessionId CreatedSessionId { get; private set; }


		protected override bool OnOkCanExecute(object arg)
		{
			// Blocks OK when an expiring session's moment is already past; SessionExpirationDate
			// is local, so it compares directly with DateTime.Now.
			if (DateTime.Now > SessionExpirationDate && SessionExpires)
				return false;
			return !string.IsNullOrEmpty(SessionName);
		}

		/// <summary>
		/// Builds 48 half-hour slots from 00:00 to 23:30 of today. The pattern is the current
		/// culture's short time pattern, but the text is formatted with the invariant culture, so
		/// designators such as AM and PM come from the invariant culture.
		/// </summary>
		private void LoadTimeCombo()
		{
			TimeItems = new List<string>();
			DateTime startTime = DateTime.Today;
			DateTime endTime = DateTime.Today.AddDays(1);
			string timeFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

			while (endTime > startTime)
			{
				TimeItems.Add(startTime.ToString(timeFormat, System.Globalization.CultureInfo.InvariantCulture));
				startTime = startTime.AddMinutes(30);
			}

			// Index 34 is 34 × 30 minutes after midnight, the 17:00 slot, used as the default
			// time.
			ExpirationTime = TimeItems[34];
		}

		private void ValidateUserTime()
		{
			if (SessionExpires)
			{
				// Typed times not in the list are re-parsed and shown in short time form; text
				// that does not parse falls back to the 17:00 slot.
				if (!string.IsNullOrEmpty(ExpirationTime) && !TimeItems.Contains(ExpirationTime))
				{
					try
					{
						ExpirationTime = DateTime.Parse(ExpirationTime).ToShortTimeString();
					}
					catch
					{
						ExpirationTime = TimeItems[34];
					}
				}

				// Date and time text are joined and parsed with the current culture, then stored
				// through the setter, which converts the UTC value back to local.
				DateTime expirationDateTime = DateTime.Parse(ExpirationDate.ToShortDateString() + " " + ExpirationTime);
				SessionExpirationDate = expirationDateTime.ToUniversalTime();

				if (DateTime.Now > SessionExpirationDate)
				{
					// The past-date warning is shown at most once per dialog; the flag is set only
					// after the message has been presented.
					if (!_expirationErrMessageDisplayed)
					{
						// The message is posted through a one-shot 100 ms DispatcherTimer, so it
						// appears after the current input handling rather than inside a property
						// setter.
						DispatcherTimer timer = new DispatcherTimer();
						timer.Interval = TimeSpan.FromMilliseconds(100);
						timer.Tick += (sender, args) =>
						{
							timer.Stop();
							_studioViewModel.Descriptor.DialogService.PresentMessage(CoreLoc.Translated.StrPastExpirationDate);
							_expirationErrMessageDisplayed = true;
						};
						timer.Start();
					}
				}
			}

			// Runs whether or not expiry is on, so switching expiry off re-enables OK for a past
			// date.
			OkCommand?.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Refuses documents that failed to open, have unsaved changes or are packages, setting
		/// ErrorMessage for the selector to report.
		/// </summary>
		internal class CreateSessionValidator : BaseEditActionFileValidator
		{
			public CreateSessionValidator(BatchOperationEnu pOperation) : base(pOperation)
			{
			}

			public override bool Validate(DradeZa.Document pDoc)
			{
				if (pDoc == null)
				{
					ErrorMessage = CoreLoc.Translated.BatchErrMsgCouldNotOpenFile;
					return false;
				}

				if (pDoc.IsDirty)
				{
					ErrorMessage = CoreLoc.Translated.WarnStrBatchSummaryNewFiles;
					return false;
				}

				if (pDoc.IsPackage)
				{
					ErrorMessage = CoreLoc.Translated.StrCanNotAddPackageToSession;
					return false;
				}

				return true;
			}
		}

		#region Private data
		private readonly IWinDMSManager _dmsManager;
		private readonly IStudioLogger _logger;
		private readonly StudioViewModel _studioViewModel;
		private readonly AnalyticsEventAccumulator _eventAccumulator;

		private bool _expirationErrMessageDisplayed;
		#endregion Private data


		/// <summary>
		/// Runs the full creation sequence. Any exception is recorded in analytics by type name and
		/// shown to the user; the finally block closes the file selector and finalizes analytics on
		/// every path, including the early return for a null session.
		/// </summary>
		private async Task CreateSessionCommandExecute(object pObject) 
		{
			try
			{
				_studioViewModel.IsBusy = false;

				_eventAccumulator.TimerStart("process_duration_ms");

				if (SessionExpires)
				{
					// Records hours until expiry with at most one decimal, so 48 hours gives "48"
					// and 36.5 gives "36.5".
					_eventAccumulator.Add("expiration", $"{(SessionExpirationDate - DateTime.Now).TotalHours:0.#}");
				}

				// Expiry is sent as UTC ticks, or null when the session does not expire; Type and
				// Notification are sent as 1 or 0.
				var newSession = new SessionCreateDto
				{
					ExpirationDate = SessionExpires ? SessionExpirationDate.ToUniversalTime().Ticks : (long?)null,
					Name = SessionName,
					Version = 2,
					Type = RestrictAttendees ? 1 : 0,
					Notification = Notifications ? 1 : 0,
				};

				var studioSessionInfo = await _studioViewModel.CreateSession(newSession);
				// A null result ends creation without joining; the failure is recorded only as
				// unknown_error.
				if (studioSessionInfo == null)
				{
					_eventAccumulator.Add("exception", "unknown_error");
					return;
				}

				CreatedSessionId = studioSessionInfo.Id;

				// The permission and document steps work on SessionViewModel.Session as it stands
				// after this join.
				await _studioViewModel.JoinStudioSession(studioSessionInfo.Id, _studioViewModel.StudioUser, true);

				_eventAccumulator.TimerFinalize("process_duration_ms");

				//Update permissions settings
				var pSession = _studioViewModel.SessionViewModel.Session;
				// If no session is current after joining, permissions, documents, dismissal and
				// invitation are all skipped.
				if (pSession != null)
				{
					var permissions = await pSession.GetPermissionsManager();
					// Permissions are applied before any document is uploaded.
					await UpdatePermissions(permissions);

					//Add docs
					await AddDocumentsTask(FileSelectorViewModel);

					// Close dialog first because while CreatedSessionId is unique, the name may not be
					// and we risk failing lookup by name when we wait for attendee invite dialog to close
					_studioViewModel.Descriptor.DialogService.DismissCreateSessionDialog();

					_eventAccumulator.Add("restricted", RestrictAttendees ? "yes" : "no");
					_eventAccumulator.Add("docs_count",
						FileSelectorViewModel?.DocItems.Count.ToString() ?? "0");
					_eventAccumulator.Add("name_length", SessionName?.Length.ToString());
					_eventAccumulator.Add("permission_add_docs", AddDocuments ? "allow" : "deny");
					_eventAccumulator.Add("permission_markup", Markup ? "allow" : "deny");
					_eventAccumulator.Add("permission_markup_alert", MarkupAlert ? "allow" : "deny");
					_eventAccumulator.Add("permission_save_copy", SaveAs ? "allow" : "deny");
					_eventAccumulator.Add("permission_print_copy", Print ? "allow" : "deny");
					_eventAccumulator.Add("status", "success");

					//auto-open invite attendee dialog if we're the "initiator" of this joined session
					if (pSession == _studioViewModel.SessionViewModel.Session)
					{
						_studioViewModel.Descriptor.DialogService.PresentAttendeeInvitationDialog(
							new AttendeeMultiInvitationViewModel(_studioViewModel,
								new SessionModel(pSession), true));
					}
				}

				_studioViewModel.IsBusy = true;
			}
			catch (Exception ex)
			{
				_eventAccumulator.Add("exception", ex.GetType().Name);
				_studioViewModel.Descriptor.DialogService.PresentMessage(ex.Message);
				_studioViewModel.IsBusy = false;
			}
			finally
			{
				// Closing the selector here covers success, early return and failure alike;
				// OnCancelExecute does the same for cancel.
				FileSelectorViewModel.Close(false);

				_eventAccumulator.Finalize(_logger?.Analytics);
			}
		}

		/// <summary>
		/// Uploads each selected item to the current session and runs synchronously, returning an
		/// already completed task. Items with no Directory exist only in memory, so each is saved
		/// to a temporary file named by a new GUID, uploaded from a read stream and deleted; an
		/// error on such an item is shown and the loop moves on.
		/// </summary>
		private Task AddDocumentsTask(FileSelectorViewModel fileSelectorViewModel)
		{
			foreach (var docItem in fileSelectorViewModel.DocItems)
			{
				if (string.IsNullOrEmpty(docItem.Directory))
				{
					string file = string.Empty;
					try
					{
						file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
						bool success = docItem.Document.SaveAsTempFile(file, DradeZa.APreferences.Keg.DocumentSaveMode);

						if (success)
						{
							using var fs = new FileStream(file, FileMode.Open, FileAccess.Read);
							_studioViewModel.SessionViewModel.Session.AddDocument(docItem.ShortFileName, file, fs, docItem.Document.Password);
						}
					}
					catch (Exception ex)
					{
						_studioViewModel.Descriptor.DialogService.PresentMessage(ex.Message);
					}
					finally
					{
						// The stream is disposed at the end of the using block, before this
						// deletion runs whether the save or upload worked or not.
						if (File.Exists(file))
						{
							File.Delete(file);
						}
					}
				}
				else
				{
					// Files on disk are streamed directly; an error here propagates to
					// CreateSessionCommandExecute and stops the remaining items.
					using var fs = new FileStream(docItem.FileName, FileMode.Open, FileAccess.Read);
					string fileName = docItem.FileName;
					// For a DMS document the remote path, rather than the local copy's path, is
					// sent as the document's file name.
					if (docItem is PageRangeDocItemWPF docItemWpf && docItemWpf.Document.DMSDocument != null)
						fileName = ((DradeZa.Dependencies.IDMSDocumentPaths)docItemWpf.Document.DMSDocument).RemoteFilePath;

					_studioViewModel.SessionViewModel.Session.AddDocument(docItem.ShortFileName, fileName, fs, docItem.Document.Password);
				}
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Checks the name against StudioSessionInfo's rules and, when it fails, shows a modal
		/// warning that quotes the name; OnOkExecute then stops before creating anything.
		/// </summary>
		private bool Validate()
		{
			if (!StudioSessionInfo.validSessionName(SessionName))
			{
				string err = string.Format(CoreLoc.Translated.StrInvalidSessionOrProjectName, "\"" + SessionName + "\"");
				var msgBox = new MessageBoxViewModel(CoreLoc.Regional.StrMirilixStudio, CoreLoc.Translated.ErrStrTheChosenNameContainsInvalidCharacters,
								err, AlertButtons.Ok, AlertIcons.Warning, false);

				DialogService.ShowModal(msgBox);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sets every global permission the session reports, one awaited update at a time; a type
		/// not matched by the switch is set to Deny.
		/// </summary>
		private async Task UpdatePermissions(SessionPermissions pPermissions)
		{
			foreach (var perm in pPermissions.GlobalPermissions)
			{
				RESTPermissionSetting newValue = RESTPermissionSetting.Deny;

				switch (perm.Type)
				{
					case SessionPrivileges.SessionPermissionType.SaveCopy:
						newValue = SaveAs ? RESTPermissionSetting.Allow : RESTPermissionSetting.Deny;
						break;
					case SessionPrivileges.SessionPermissionType.Markup:
						newValue = Markup ? RESTPermissionSetting.Allow : RESTPermissionSetting.Deny;
						break;
					case SessionPrivileges.SessionPermissionType.MarkupAlert:
						newValue = MarkupAlert ? RESTPermissionSetting.Allow : RESTPermissionSetting.Deny;
						break;
					case SessionPrivileges.SessionPermissionType.PrintCopy:
						newValue = Print ? RESTPermissionSetting.Allow : RESTPermissionSetting.Deny;
						break;
					case SessionPrivileges.SessionPermissionType.AddDocuments:
						newValue = AddDocuments ? RESTPermissionSetting.Allow : RESTPermissionSetting.Deny;
						break;
				}


				await perm.Update(newValue);
			}
		}

		/// <summary>
		/// Recomputes the expiry from the current inputs, since the time text can change without
		/// passing through ValidateUserTime, then validates the name. Only a valid name starts the
		/// create command, and the base OK action runs once Execute returns.
		/// </summary>
		protected override void OnOkExecute(object arg)
		{
			if (SessionExpires)
			{
				DateTime expirationDateTime = DateTime.Parse(ExpirationDate.ToShortDateString() + " " + ExpirationTime);
				SessionExpirationDate = expirationDateTime.ToUniversalTime();
			}

			if (!Validate())
				return;

			CreateSessionCommand.Execute(this);

			base.OnOkExecute(arg);
		}

		protected override void OnCancelExecute(object arg)
		{
			// Releases the file selector the same way the create path's finally block does.
			FileSelectorViewModel.Close(false);
			base.OnCancelExecute(arg);
		}

		/// <summary>
		/// Keeps OK in step with the document list and, when items arrive or the list is reset,
		/// offers to save any with unsaved changes so they can be uploaded in their current state.
		/// </summary>
		private void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
			{
				OkCommand.RaiseCanExecuteChanged();
			}

			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Reset)
			{
				if (sender is FileSelectorCollection docItems)
				{
					// The filter is lazy, so Any and the save loop each evaluate it.
					var modifiedDocs = docItems.Where(f => f.Document.IsDirty);
					if (modifiedDocs.Any())
					{
						if (DialogService.ShowAlert(CoreLoc.Translated.StrCreateSession, CoreLoc.Translated.StrFilesHaveBeenModifiedQuestion, AlertButtons.YesNo, AlertIcons.Question) == BBDialogResult.Yes)
						{
							foreach (PageRangeDocItemWPF docItem in modifiedDocs)
							{
								// Items without a Directory have never been saved, so they go
								// through Save As to PDF; Directory is then set from ParentFolder
								// so AddDocumentsTask reads them from disk rather than via a
								// temporary copy.
								if (string.IsNullOrEmpty(docItem.Directory))
								{
									var saveAsSettings = new SaveAsSettings(true, null);
									Revu.Application.SaveAs(docItem.Document, SaveAsType.PDF, saveAsSettings);
									docItem.RefreshDisplay();

									docItem.Directory = docItem.ParentFolder;
								}
								else
								{
									// Documents already on disk are saved in place with the
									// preferred save mode.
									docItem.Document.Save(DradeZa.APreferences.Keg.DocumentSaveMode, -1);
								}
							}
						}
					}
				}
			}
		}
	}
}
