/*
 * Holds the settings for a session report and moves them to and from a shared preference store
 * reached through PDF.APreferences.Keg. FromPreferences returns the stored values only when the
 * stored session ID matches the one passed in. Otherwise it falls back to FromDefaultPreferences,
 * which reads the matching _Default entries. SaveToPreferences writes the values back and records
 * SavedSessionID as the session key, so a later FromPreferences call with that ID gets them again.
 * Report type and page size are kept as ints in the store and cast to and from their enums.
 */
namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    using PDF = DradeZa;
    public class SessionReportOptions
    {
        /// <summary>
        /// Null strings from the store become empty strings here, except SessionID, which is copied
        /// as is and may stay null. SavedSessionID, TempPath, Enabled, FullPath and SessionName are
        /// left at their type defaults.
        /// </summary>
        public static SessionReportOptions FromDefaultPreferences()
        {
            return new SessionReportOptions
            {
                SessionID = PDF.APreferences.Keg.StudioSessionReportSessionID_Default,

                Title = PDF.APreferences.Keg.StudioSessionReportTitle_Default ?? string.Empty,

                NotesTitle = PDF.APreferences.Keg.StudioSessionReportNotesTitle_Default ?? string.Empty,
                Notes = PDF.APreferences.Keg.StudioSessionReportNotes_Default ?? string.Empty,

                Landscape = PDF.APreferences.Keg.StudioSessionReportLandscape_Default,

                ShowAttendees= PDF.APreferences.Keg.StudioSessionReportShowAttendees_Default,
                ShowDocuments = PDF.APreferences.Keg.StudioSessionReportShowDocuments_Default,
                ShowRecord = PDF.APreferences.Keg.StudioSessionReportShowRecord_Default,
                FilteredItemsOnly = PDF.APreferences.Keg.StudioSessionReportFilteredItemsOnly_Default,

                ColumnDate = PDF.APreferences.Keg.StudioSessionReportColumnDate_Default,
                ColumnTime = PDF.APreferences.Keg.StudioSessionReportColumnTime_Default,
                ColumnDocument = PDF.APreferences.Keg.StudioSessionReportColumnDocument_Default,
                ColumnPage = PDF.APreferences.Keg.StudioSessionReportColumnPage_Default,

                ReportType = (ReportTypeEnum)PDF.APreferences.Keg.StudioSessionReportReportType_Default,
                PageSize = (PageSizeEnum)PDF.APreferences.Keg.StudioSessionReportPageSize_Default
            };
        }

        /// <summary>
        /// A null stored ID counts as "", so pSessionID "" matches an unset store and loads its
        /// stored values. A null pSessionID never equals "", so it always gets the defaults.
        /// </summary>
        public static SessionReportOptions FromPreferences(string pSessionID)
        {
            // If current session ID option is different use default options
            if (pSessionID != (PDF.APreferences.Keg.StudioSessionReportSessionID ?? ""))
                return FromDefaultPreferences();

            // Unlike the defaults path, SessionID is coerced to an empty string here, so options
            // built this way never carry a null SessionID.
            return new SessionReportOptions
            {
                SessionID = PDF.APreferences.Keg.StudioSessionReportSessionID ?? string.Empty,

                Title = PDF.APreferences.Keg.StudioSessionReportTitle ?? string.Empty,

                NotesTitle = PDF.APreferences.Keg.StudioSessionReportNotesTitle ?? string.Empty,
                Notes = PDF.APreferences.Keg.StudioSessionReportNotes ?? string.Empty,

                Landscape = PDF.APreferences.Keg.StudioSessionReportLandscape,

                ShowAttendees = PDF.APreferences.Keg.StudioSessionReportShowAttendees,
                ShowDocuments = PDF.APreferences.Keg.StudioSessionReportShowDocuments,
                ShowRecord = PDF.APreferences.Keg.StudioSessionReportShowRecord,
                FilteredItemsOnly = PDF.APreferences.Keg.StudioSessionReportFilteredItemsOnly,

                ColumnDate = PDF.APreferences.Keg.StudioSessionReportColumnDate,
                ColumnTime = PDF.APreferences.Keg.StudioSessionReportColumnTime,
                ColumnDocument = PDF.APreferences.Keg.StudioSessionReportColumnDocument,
                ColumnPage = PDF.APreferences.Keg.StudioSessionReportColumnPage,

                ReportType = (ReportTypeEnum)PDF.APreferences.Keg.StudioSessionReportReportType,
                PageSize = (PageSizeEnum)PDF.APreferences.Keg.StudioSessionReportPageSize
            };
        }

        /// <summary>
        /// Only SaveToPreferences reads this, as the session key to store. Neither factory sets it,
        /// so a caller must assign it before saving or null is stored as the key.
        /// </summary>
        public string SavedSessionID { get; set; }
        /// <summary>
        /// Filled on load but not written by SaveToPreferences; the stored key comes from
        /// SavedSessionID instead.
        /// </summary>
        public string SessionID { get; set; }
        public string TempPath { get; set; }
        public bool Enabled { get; set; }
        public string FullPath { get; set; }

        public ReportTypeEnum ReportType { get; set; }

        public string Title { get; set; }
        public string SessionName { get; set; }

        public string NotesTitle { get; set; }
        public string Notes { get; set; }

        public PageSizeEnum PageSize { get; set; }
        public bool Landscape { get; set; }

        public bool ShowAttendees { get; set; }
        public bool ShowDocuments { get; set; }
        public bool ShowRecord { get; set; }
        public bool FilteredItemsOnly { get; set; }

        public bool ColumnDate { get; set; }
        public bool ColumnTime { get; set; }
        public bool ColumnDocument { get; set; }
        public bool ColumnPage { get; set; }

        /// <summary>
        /// Writes back the fields the factories read, except SessionID. SessionName, TempPath,
        /// Enabled and FullPath are not persisted.
        /// </summary>
        public void SaveToPreferences()
        {
            // This key is what FromPreferences compares against, so the values saved below come
            // back only when it is loaded with this same ID.
            PDF.APreferences.Keg.StudioSessionReportSessionID = SavedSessionID;

            PDF.APreferences.Keg.StudioSessionReportTitle= Title;
            PDF.APreferences.Keg.StudioSessionReportNotesTitle= NotesTitle;
            PDF.APreferences.Keg.StudioSessionReportNotes= Notes;

            PDF.APreferences.Keg.StudioSessionReportLandscape = Landscape;

            PDF.APreferences.Keg.StudioSessionReportShowAttendees = ShowAttendees;
            PDF.APreferences.Keg.StudioSessionReportShowDocuments = ShowDocuments;
            PDF.APreferences.Keg.StudioSessionReportShowRecord = ShowRecord;
            PDF.APreferences.Keg.StudioSessionReportFilteredItemsOnly = FilteredItemsOnly;

            PDF.APreferences.Keg.StudioSessionReportColumnDate = ColumnDate;
            PDF.APreferences.Keg.StudioSessionReportColumnTime = ColumnTime;
            PDF.APreferences.Keg.StudioSessionReportColumnDocument = ColumnDocument;
            PDF.APreferences.Keg.StudioSessionReportColumnPage = ColumnPage;

            // Stored as ints, the reverse of the casts in the two factory methods.
            PDF.APreferences.Keg.StudioSessionReportReportType = (int)ReportType;
            PDF.APreferences.Keg.StudioSessionReportPageSize = (int)PageSize;
        }
    }
}
