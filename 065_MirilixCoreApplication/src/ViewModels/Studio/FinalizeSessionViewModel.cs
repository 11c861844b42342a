/*
 * Backs the dialog that finalizes a studio session: it gathers the output folder, whether and
 * where to write a PDF report, whether to close files and the attendee user ids, then packs them
 * into a FinalizeSessionConfig through CreateFinalizeOptions. The constructor seeds both paths
 * from the user's Documents folder and starts loading attendee rows. The folder and report pickers
 * go through the dialog service, insert each confirmed choice at index 1 of their path lists
 * behind the default, and raise change notifications. The output folder is stored without the
 * per-session subfolder, and the getter appends that subfolder while SessionSubfolderEnabled is
 * on.
 */
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class FinalizeSessionViewModel : AStudioBaseViewModel
    {
        public readonly StudioSession Session;
        /// <summary>
        /// Filled by RefreshAttendeesList with attendee UserIDs as strings; a HashSet drops
        /// repeats, and ids are only ever added, so an attendee seen once stays in both sets.
        /// </summary>
        public readonly HashSet<string> UserIds = new HashSet<string>();
        public readonly HashSet<string> AllUserIds = new HashSet<string>();

        /// <summary>
        /// Base folder as last set, without the session subfolder; SpecifiedFolderPath adds that
        /// subfolder when it is read.
        /// </summary>
        private SaveOption m_oSaveOption = SaveOption.SaveToSpecifiedFolder;
        private string m_sSpecifiedFolderPath;
        private bool m_bReportEnabled = true;
        private bool m_bSessionSubfolderEnabled = false;
        private string m_sReportPath;
        /// <summary>
        /// Remembered choice that only takes effect while SaveOption is not SaveAndOverwrite; see
        /// CloseFiles.
        /// </summary>
        private bool m_bCloseFiles = false;

        public FinalizeSessionViewModel(StudioSession pSession, StudioViewModel pViewModel)
            : base(pViewModel)
        {
            Session = pSession;

            // SessionSubfolderEnabled is still false here, so BuildSpecifiedFolderPath returns the
            // Documents folder unchanged.
            string sDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            DirectoryPathList = new List<string>();
            ReportPathList = new List<string>();
            m_sSpecifiedFolderPath = BuildSpecifiedFolderPath(sDocumentsFolder);
            // Index 0 of each path list is this default; the pickers insert at index 1, which
            // relies on this entry being present.
            DirectoryPathList.Add(m_sSpecifiedFolderPath);
            m_sReportPath = BuildReportFullPath(sDocumentsFolder);
            ReportPathList.Add(m_sReportPath);

            ShowReportSettingsOptions = new RelayCommand(ShowReportSettings, this);
            SelectReportPath = new RelayCommandAsync<object>(SelectReportPathExecute, null);
            SelectOutputFolder = new RelayCommandAsync<object>(SelectOutputFolderExecute, null);
            // AttendeeList must exist before SetAttendeeList adds to it. That call is not awaited,
            // so rows may arrive after the constructor returns, and the "Attendees" notification
            // signals when they do.
            AttendeeList = new List<SessionAttendeeRow>();

            SetAttendeeList();
        }

        private async Task SelectOutputFolderExecute(object o)
        {
            var oFileDialogResult = await StudioViewModel.Descriptor.DialogService.PresentSaveFolderDialog(CoreLoc.Translated.StrFeatureSelect);
            if (!oFileDialogResult.OK)
            {
                NotifyPropertyChanged("OutputFolder");
                return;
            }

            // Setting this through the property strips a trailing session folder, and the value
            // inserted next is read back through the getter with the subfolder added when enabled.
            SpecifiedFolderPath = oFileDialogResult.FileName;
            // The newest choice goes just after the default, pushing earlier choices down;
            // repeated choices are not removed.
            DirectoryPathList.Insert(1, SpecifiedFolderPath);
            NotifyPropertyChanged("OutputFolderChanged");
        }

        private bool CanCreateFileInDirectory(string path)
        {
            // The GUID name keeps the probe file from clashing with an existing file. Any failure
            // in creating or deleting it counts as not writable.
            var filePath = Path.Combine(path, Guid.NewGuid() + ".tmp");
            try
            {
                using (File.Create(filePath)) { }
                File.Delete(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private async Task SelectReportPathExecute(object o)
        {
            var oFileDialogResult = await StudioViewModel.Descriptor.DialogService.PresentSaveFileDialog(Path.GetFileName(ReportPath), "pdf", Path.GetDirectoryName(ReportPath), CoreLoc.Translated.StrFeatureSelect);
            var sDirectory = Path.GetDirectoryName(oFileDialogResult.FileName);

            // OK is tested first, so the directory of a cancelled result is never probed. The loop
            // repeats until the user cancels or picks a writable directory.
            while (oFileDialogResult.OK && !CanCreateFileInDirectory(sDirectory))
            {
                await StudioViewModel.Descriptor.DialogService.PresentMessage(CoreLoc.Translated.StrDirectoryPermissionDenied, DialogMessageEnum.None);
                oFileDialogResult = await StudioViewModel.Descriptor.DialogService.PresentSaveFileDialog(Path.GetFileName(ReportPath), "pdf", Path.GetDirectoryName(ReportPath), CoreLoc.Translated.StrFeatureSelect);
                sDirectory = Path.GetDirectoryName(oFileDialogResult.FileName);
            }

            if (!oFileDialogResult.OK)
            {
                NotifyPropertyChanged("ReportPath");
                return;
            }

            ReportPath = oFileDialogResult.FileName;
            ReportPathList.Insert(1, ReportPath);
            NotifyPropertyChanged("ReportPathChanged");
        }

        private void ShowReportSettings(object o)
        {
            var oViewModel = new SessionReportViewModel(StudioViewModel, Session);
            // Report settings are written to preferences only when the dialog returns true;
            // otherwise the edited options are dropped.
            if (StudioViewModel.Descriptor.DialogService.PresentSessionReportDialog(oViewModel))
            {
                oViewModel.Options.SaveToPreferences();
            }
        }

        public async Task SetAttendeeList(IEnumerable<StudioSessionAttendee> pAttendees = null)
        {
            // With no attendees passed in, they are fetched from the session. Rows are appended,
            // not replaced, so callers that reload must clear AttendeeList first, as
            // RefreshAttendeesList does.
            if(pAttendees == null)
            {
                pAttendees = await Session.Attendees.GetAttendees();
            }

            foreach (var sAttendee in pAttendees)
            {
                // Each new row starts Checked.
                AttendeeList.Add(new SessionAttendeeRow(sAttendee));
            }
            NotifyPropertyChanged("Attendees");
        }

        public async Task<bool> RefreshAttendeesList()
        {
            await Session.Attendees.Refresh();
            var sAttendees = await Session.Attendees.GetAttendees();
            UserIds.UnionWith(sAttendees.Select(p => p.UserID.ToString()));
            AllUserIds.UnionWith(sAttendees.Select(p => p.UserID.ToString()));
            NotifyPropertyChanged("Attendees");
            AttendeeList.Clear();
            // Because attendees are passed in, SetAttendeeList reaches no await and fills the rows
            // before this line completes, even though the task is not awaited.
            SetAttendeeList(sAttendees);
            return true;
        }

        /// <summary>
        /// For example, a session named "Review" with id 42 gives "Review - 42", and the default
        /// report file becomes "Review - 42.pdf".
        /// </summary>
        public string SessionIdentity => $"{Session.Info.Name} - {Session.Id.Value}";
        public string SessionFolder => String.Format(CoreLoc.Translated.StrSessionDASHX, Session.Id.Value);

        public SaveOption SaveOption
        {
            get
            {
                return m_oSaveOption;
            }
            set
            {
                bool bNotify = m_oSaveOption != value;
                m_oSaveOption = value;
                if (bNotify)
                {
                    NotifyPropertyChanged("SaveOption");
                }
            }
        }

        public string SpecifiedFolderPath
        {
            get
            {
                // The field holds the base folder. With the subfolder on, a stored C:\Out reads
                // back as C:\Out joined with SessionFolder.
                return BuildSpecifiedFolderPath(m_sSpecifiedFolderPath);
            }
            set
            {
                // The comparison is against the built path. While SessionSubfolderEnabled is on, a
                // value that already ends in the session folder is stored without it, so the
                // getter appends it only once.
                if (!(BuildSpecifiedFolderPath(m_sSpecifiedFolderPath) == value))
                {
                    // Only the last path segment is compared, ignoring case.
                    if (SessionSubfolderEnabled && String.Equals(Path.GetFileName(value), SessionFolder, StringComparison.OrdinalIgnoreCase))
                        value = Path.GetDirectoryName(value);
                    m_sSpecifiedFolderPath = value;
                    NotifyPropertyChanged("SpecifiedFolderPath");
                }
            }
        }

        private string BuildSpecifiedFolderPath(string pFolderPath)
        {
            if (SessionSubfolderEnabled) pFolderPath = Path.Combine(pFolderPath, SessionFolder);
            return pFolderPath;
        }

        private string BuildReportFullPath(string pFolderPath)
        {
            var sFileName = String.Format("{0}.pdf", SessionIdentity);
            // Only the file name is cleaned, before combining, so the separators in the folder
            // part are kept.
            Win32Util.RemoveInvalidFilenameCharacters(ref sFileName);
            return Path.Combine(pFolderPath, sFileName);
        }

        public bool SessionSubfolderEnabled
        {
            get
            {
                return m_bSessionSubfolderEnabled;
            }
            set
            {
                bool bNotify = m_bSessionSubfolderEnabled != value;
                m_bSessionSubfolderEnabled = value;
                if (bNotify)
                {
                    NotifyPropertyChanged("SessionSubfolderEnabled");
                    // SpecifiedFolderPath depends on this flag, so bound views are told to re-read
                    // it even though the stored folder is unchanged.
                    NotifyPropertyChanged("SpecifiedFolderPath");
                }
            }
        }

        public bool ReportEnabled
        {
            get
            {
                return m_bReportEnabled;
            }
            set
            {
                bool bNotify = m_bReportEnabled != value;
                m_bReportEnabled = value;
                if (bNotify)
                {
                    NotifyPropertyChanged("ReportEnabled");
                }
            }
        }

        public bool OverwriteExistingEnabled
        {
            get
            {
                // Overwriting needs full control and requires every session document to have been
                // uploaded by the current user; a session with no documents passes the All check.
                if (!Session.MyPermissions.FullControl)
                    return false;

                return this.Session.Documents.All(d => d.Info.data.UploaderID == this.Session.UserID);
            }
        }

        public List<string> DirectoryPathList { get; }

        public string ReportPath
        {
            get
            {
                return m_sReportPath;
            }
            set
            {
                bool bNotify = m_sReportPath != value;
                m_sReportPath = value;
                if (bNotify)
                {
                    NotifyPropertyChanged("ReportPath");
                }
            }
        }

        public List<string> ReportPathList { get; }

        public bool CloseFiles
        {
            get
            {
                // SaveAndOverwrite forces this to true regardless of the stored choice.
                return SaveOption == SaveOption.SaveAndOverwrite || m_bCloseFiles;
            }
            set
            {
                // In SaveAndOverwrite mode writes are ignored, so the earlier choice is back once
                // another mode is selected.
                if (SaveOption != SaveOption.SaveAndOverwrite)
                {
                    m_bCloseFiles = value;
                }
            }
        }

        public ICommand ShowReportSettingsOptions { get; set; }
        public IAsyncCommand SelectReportPath { get; set; }
        public IAsyncCommand SelectOutputFolder { get; set; }

        public List<SessionAttendeeRow> AttendeeList { get; set; }

        public FinalizeSessionConfig CreateFinalizeOptions()
        {
            // Values are read through the property getters, so the folder includes the session
            // subfolder when enabled and CloseFiles reflects the overwrite rule.
            return new FinalizeSessionConfig(UserIds, AllUserIds, SaveOption, SpecifiedFolderPath, CloseFiles, CreateReportOptions());
        }

        private SessionReportOptions CreateReportOptions()
        {
            // Starts from the saved report preferences for this session id and overrides only the
            // fields set below.
            var options = SessionReportOptions.FromPreferences(Session.Id.Value);
            options.Enabled = ReportEnabled;

            // A disabled report keeps whatever paths the preferences held; the paths below are set
            // only when the report is enabled.
            if (!ReportEnabled) return options;

            options.FullPath = ReportPath;
            // For example, a ReportPath of C:\Docs\Review - 42.pdf gives a TempPath of Review -
            // 42.pdf inside the system temp folder.
            options.TempPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(ReportPath));

            return options;
        }

        /// <summary>
        /// Wraps one attendee for the attendee list with a check state that starts true.
        /// </summary>
        public class SessionAttendeeRow
        {
            public SessionAttendeeRow(StudioSessionAttendee pSessionAttendee)
            {
                SessionAttendee = pSessionAttendee;
                Checked = true;
            }
            public StudioSessionAttendee SessionAttendee { get;}
            public bool Checked { get; set; }
        }
    }

    /// <summary>
    /// Carries whether a file dialog was confirmed and the chosen path; a default instance has OK
    /// false and FileName null.
    /// </summary>
    public struct SaveFileDialogResult
    {
        public bool OK { get; set; }
        public string FileName { get; set; }
    }
}
