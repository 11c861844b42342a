/*
 * Holds the choices a user makes when finalizing a studio session and turns them into the
 * configuration objects used to finalize it and to build its report. Each settable property stores
 * its value and raises its own change event only when the value actually differs. The event
 * accessors at the end route subscribers to the private delegate fields. The save folder is stored
 * without the per-session subfolder, and the subfolder is added on every read while that option is
 * on, so toggling the option changes the path that is read without rewriting the stored one.
 * Attendee IDs are gathered through the refresh callback into a set that CreateFinalizeOptions
 * later passes on.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Mirilix.Core.Utilities;
    using Mirilix.Studio.Client;
    using Mirilix.Windows.Properties;
    using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
    using Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration;

    public class FinalizeSessionViewModel : IFinalizeSessionViewModel, IModel
    {
        private readonly IStudioSession _session;
        /// <summary>
        /// Accumulates attendee user IDs as strings; refreshes only add to it, and the set
        /// collapses repeats.
        /// </summary>
        private readonly ISet<string> _userIds;
        private bool _attendeesLoaded;
        private SaveOption _saveOption;
        /// <summary>
        /// Folder chosen for saving, stored without the session subfolder; SpecifiedFolderPath adds
        /// the subfolder on read.
        /// </summary>
        private string _specifiedPath;
        private bool _sessionFolderEnabled;
        private bool _reportOptionEnabled;
        private string _reportPath;
        private bool _closefiles;
        private EventHandler<AttendeesLoadedEventArgs> _attendeesLoadedEvent;
        private EventHandler<EventArgs> _saveOptionChangedEvent;
        private EventHandler<EventArgs> _sessionFolderEnabledEvent;
        private EventHandler<EventArgs> _reportOptionEnabledEvent;
        private EventHandler<EventArgs> _reportPathChangedEvent;
        private EventHandler<EventArgs> _specifiedPathChangedEvent;

        public FinalizeSessionViewModel(IStudioSession pSession)
        {
            // Both default paths start from the user's documents folder. _session must be assigned
            // first because CreateReportPath reads it through SessionIdentity.
            // _sessionFolderEnabled is still false here, so CreateSavePathWithOptions returns the
            // documents path unchanged.
            var userDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            _session = pSession;
            _saveOption = SaveOption.SaveToSpecifiedFolder;
            _specifiedPath = CreateSavePathWithOptions(userDocumentsPath);
            _reportOptionEnabled = true;
            _reportPath = CreateReportPath(userDocumentsPath);
            _userIds = new HashSet<string>();
        }

        #region Implementation of IModel

        public bool AttendeesLoaded()
        {
            return _attendeesLoaded;
        }

        public bool RefreshAttendeesList()
        {
            // Returns the flag as it stands right after the request: true only if
            // HandleAttendeesRefreshed has already run, from this call or from an earlier refresh.
            _session.SessionAttendees.RefreshSessionAttendeeList(callback: HandleAttendeesRefreshed);
            return AttendeesLoaded();
        }

        public void HandleAttendeesRefreshed()
        {
            // The flag is set before notifying, so handlers that call AttendeesLoaded see true.
            // UnionWith keeps IDs from earlier refreshes and ignores repeats.
            _attendeesLoaded = true;
            UserIds.UnionWith(_session.SessionAttendees.Select(pAttendee => pAttendee.UserID.ToString()));

            if (_attendeesLoadedEvent != null)
            {
                _attendeesLoadedEvent(this, new AttendeesLoadedEventArgs(_session.SessionAttendees));
            }
        }

        #endregion

        #region Implementation of IFinalizeSessionModel

        public string SessionIdentity => string.Format("{0} - {1}", _session.SessionName, _session.SessionID);

        /// <summary>
        /// Subfolder name is built from a resource format and the session ID; the setter of
        /// SpecifiedFolderPath compares against it ignoring case.
        /// </summary>
        public string SessionFolder => string.Format(Resources.StrSessionDASHX, _session.SessionID);

        public SaveOption SaveOption
        {
            get { return _saveOption; }
            set
            {
                var notify = !_saveOption.Equals(value);
                _saveOption = value;

                if (notify)
                {
                    this.RaiseEvent(_saveOptionChangedEvent);
                }
            }
        }

        public string SpecifiedFolderPath
        {
            get
            {
                return CreateSavePathWithOptions(_specifiedPath);
            }

            set
            {
                // The check compares against the path with the subfolder included. While the option
                // is on, a value that already ends in the subfolder is stored without it, so the
                // next read adds it only once.
                var notify = CreateSavePathWithOptions(_specifiedPath) != value;
                
                if (notify)
                {
                    // Example with the option on: setting D:\Out followed by the SessionFolder
                    // name stores D:\Out, and the next read returns the value that was set. With
                    // the option off, the value is stored exactly as given, even if it ends in the
                    // subfolder name.
                    if (SessionSubfolderEnabled && string.Equals(Path.GetFileName(value), SessionFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        value = Path.GetDirectoryName(value);
                    }

                    _specifiedPath = value;
                    this.RaiseEvent(_specifiedPathChangedEvent);
                }
            }
        }

        private string CreateSavePathWithOptions(string pPath)
        {
            if (SessionSubfolderEnabled)
            {
                pPath = Path.Combine(pPath, SessionFolder);
            }

            return pPath;
        }

        private string CreateReportPath(string pPath)
        {
            var fileName = string.Format("{0}.pdf", SessionIdentity);
            Win32Util.RemoveInvalidFilenameCharacters(ref fileName);
            return Path.Combine(pPath, fileName);
        }

        public bool SessionSubfolderEnabled
        {
            get
            {
                return _sessionFolderEnabled;
            }

            set
            {
                var notify = !_sessionFolderEnabled.Equals(value);

                _sessionFolderEnabled = value;

                if (notify)
                {
                    // Both events fire because flipping the option changes what
                    // SpecifiedFolderPath returns, even though the stored path stays the same.
                    this.RaiseEvent(_sessionFolderEnabledEvent);
                    this.RaiseEvent(_specifiedPathChangedEvent);
                }
            }
        }

        public bool ReportEnabled
        {
            get
            {
                return _reportOptionEnabled;
            }

            set
            {
                var notify = !_reportOptionEnabled.Equals(value);
                _reportOptionEnabled = value;

                if (notify)
                {
                    this.RaiseEvent(_reportOptionEnabledEvent);
                }
            }
        }

        public bool OverwriteExistingEnabled
        {
            get
            {
                // Overwriting needs host or full-control permission and requires every session
                // document to have been uploaded by the current user. With no documents at all,
                // All returns true, so permission alone decides.
                if (!_session.SessionPermissions.HostOrFullControl)
                {
                    return false;
                }

                var currentUserID = StudioManager.Client.UserID;
                return _session.SessionDocuments.All(d => d.UploaderID == currentUserID);
            }
        }

        public string ReportPath
        {
            get
            {
                return _reportPath;
            }

            set
            {
                // Stored as given; unlike the default built in the constructor, a value set here
                // is not stripped of invalid file name characters.
                var notify = _reportPath != value;

                _reportPath = value;

                if (notify)
                {
                    this.RaiseEvent(_reportPathChangedEvent);
                }
            }
        }

        public bool CloseFiles
        {
            get
            {
                // Closing without saving always reports true, and writes are ignored in that mode.
                // The last value set in another mode returns once the option changes back.
                return SaveOption == SaveOption.CloseWithoutSaving ? true : _closefiles;
            }

            set
            {
                if (SaveOption != SaveOption.CloseWithoutSaving)
                {
                    _closefiles = value;
                }
            }
        }

        public ISet<string> UserIds
        {
            get { return _userIds; }
        }

        public IStudioSession Session
        {
            get { return _session; }
        }

        public FinalizeSessionConfig CreateFinalizeOptions()
        {
            // Passes the live UserIds set, along with the folder path with the subfolder applied
            // as it reads at this moment.
            return new FinalizeSessionConfig(UserIds, SaveOption, SpecifiedFolderPath, CloseFiles);
        }

        public SessionReportOptions CreateReportOptions()
        {
            // Starts from stored preferences for this session. FullPath and TempPath are only
            // overwritten when the report is enabled. For example, a ReportPath of C:\Docs\A -
            // 7.pdf gives a TempPath of the system temp folder plus A - 7.pdf.
            var reportOptions = SessionReportOptions.FromPreferences(_session.SessionID);

            reportOptions.Enabled = ReportEnabled;

            if (ReportEnabled)
            {
                reportOptions.FullPath = ReportPath;
                reportOptions.TempPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(ReportPath));
            }

            return reportOptions;
        }

        #endregion

        /// <summary>
        /// Shared by all the plain change events; sends EventArgs.Empty and does nothing when no
        /// handler is subscribed.
        /// </summary>
        protected virtual void RaiseEvent(EventHandler<EventArgs> pEvent)
        {
            if (pEvent != null)
            {
                pEvent(this, EventArgs.Empty);
            }
        }

        public event EventHandler<AttendeesLoadedEventArgs> AttendeesLoadedEvent
        {
            add { _attendeesLoadedEvent += value; }
            remove { _attendeesLoadedEvent -= value; }
        }

        public event EventHandler<EventArgs> SaveOptionChangedEvent
        {
            add { _saveOptionChangedEvent += value; }
            remove { _saveOptionChangedEvent -= value; }
        }

        public event EventHandler<EventArgs> SessionSubfolderEnabledChangedEvent
        {
            add { _sessionFolderEnabledEvent += value; }
            remove { _sessionFolderEnabledEvent -= value; }
        }

        public event EventHandler<EventArgs> ReportEnabledChangedEvent
        {
            add { _reportOptionEnabledEvent += value; }
            remove { _reportOptionEnabledEvent -= value; }
        }

        public event EventHandler<EventArgs> ReportPathChangedEvent
        {
            add { _reportPathChangedEvent += value; }
            remove { _reportPathChangedEvent -= value; }
        }

        public event EventHandler<EventArgs> SpecifiedFolderPathChangedEvent
        {
            add { _specifiedPathChangedEvent += value; }
            remove { _specifiedPathChangedEvent -= value; }
        }
    }
}
