using DradeZa;

namespace Mirilix.Core.Application.StudioRemote.Reporting
{
	/// <summary>
	/// This class contains the properties relevent to a <see cref="StudioSessionReport" />
	/// </summary>
	public class SessionReportOptions
	{
		/// <summary>
		/// Create a new <see cref="SessionReportOptions" /> object using the default preference settings
		/// </summary>
		/// <returns>New <see cref="SessionReportOptions" /> object based on default preferences</returns>
		public static SessionReportOptions FromDefaultPreferences()
		{
			// These default values replace every saved setting, including the title and notes,
			// whenever the saved ID does not match.
			return new SessionReportOptions
			{
				SessionID = APreferences.Keg.StudioSessionReportSessionID_Default,
				Title = APreferences.Keg.StudioSessionReportTitle_Default ?? string.Empty,
				NotesTitle = APreferences.Keg.StudioSessionReportNotesTitle_Default ?? string.Empty,
				Notes = APreferences.Keg.StudioSessionReportNotes_Default ?? string.Empty,
				Landscape = APreferences.Keg.StudioSessionReportLandscape_Default,
				ShowAttendees = APreferences.Keg.StudioSessionReportShowAttendees_Default,
				ShowDocuments = APreferences.Keg.StudioSessionReportShowDocuments_Default,
				ShowRecord = APreferences.Keg.StudioSessionReportShowRecord_Default,
				FilteredItemsOnly = APreferences.Keg.StudioSessionReportFilteredItemsOnly_Default,
				ColumnDate = APreferences.Keg.StudioSessionReportColumnDate_Default,
				ColumnTime = APreferences.Keg.StudioSessionReportColumnTime_Default,
				ColumnDocument = APreferences.Keg.StudioSessionReportColumnDocument_Default,
				ColumnPageNumber = APreferences.Keg.StudioSessionReportColumnPage_Default,
				ReportType = (ReportTypeEnum)APreferences.Keg.StudioSessionReportReportType_Default,
				PageSize = (PageSizeEnum)APreferences.Keg.StudioSessionReportPageSize_Default
			};
		}

		/// <summary>
		/// Create a new <see cref="SessionReportOptions" /> object using the previously saved settings
		/// if the previously saved Session ID matches the provided session id
		/// </summary>
		/// <param name="pSessionID">The session ID we are currently looking to create the report from</param>
		/// <returns>New <see cref="SessionReportOptions" /> object created from user preferences</returns>
		public static SessionReportOptions FromPreferences(string pSessionID)
		{
			// The stored ID is treated as empty when it is null, so a null or empty saved ID
			// matches only an empty pSessionID. A null pSessionID never matches and always gets
			// defaults. The comparison is ordinal and case-sensitive, so IDs differing only in
			// case fall back to defaults.
			if (pSessionID != (APreferences.Keg.StudioSessionReportSessionID ?? ""))
			{
				// The defaults carry their own default SessionID rather than pSessionID, so
				// callers should set SessionID themselves before generating the report.
				return FromDefaultPreferences();
			}

			// The four text fields are coalesced to empty, so callers never get null for them.
			// SavedSessionID, TempPath, FullPath, SessionName and Enabled are not loaded here and
			// keep their type defaults until the caller sets them.
			return new SessionReportOptions
			{
				SessionID = APreferences.Keg.StudioSessionReportSessionID ?? string.Empty,
				Title = APreferences.Keg.StudioSessionReportTitle ?? string.Empty,
				NotesTitle = APreferences.Keg.StudioSessionReportNotesTitle ?? string.Empty,
				Notes = APreferences.Keg.StudioSessionReportNotes ?? string.Empty,
				Landscape = APreferences.Keg.StudioSessionReportLandscape,
				ShowAttendees = APreferences.Keg.StudioSessionReportShowAttendees,
				ShowDocuments = APreferences.Keg.StudioSessionReportShowDocuments,
				ShowRecord = APreferences.Keg.StudioSessionReportShowRecord,
				FilteredItemsOnly = APreferences.Keg.StudioSessionReportFilteredItemsOnly,
				ColumnDate = APreferences.Keg.StudioSessionReportColumnDate,
				ColumnTime = APreferences.Keg.StudioSessionReportColumnTime,
				ColumnDocument = APreferences.Keg.StudioSessionReportColumnDocument,
				ColumnPageNumber = APreferences.Keg.StudioSessionReportColumnPage,
				ReportType = (ReportTypeEnum)APreferences.Keg.StudioSessionReportReportType,
				PageSize = (PageSizeEnum)APreferences.Keg.StudioSessionReportPageSize
			};
		}

		/// <summary>
		/// The Session ID for which the report is saved in preferences
		/// </summary>
		public string SavedSessionID { get; set; }
		/// <summary>
		/// ID for the Studio Session that this report is generated for
		/// If the is <see cref="string.Empty" />, no report will be generated
		/// </summary>
		public string SessionID { get; set; }
		/// <summary>
		/// Temporary path that the report will be stored on disk
		/// </summary>
		public string TempPath { get; set; }


		/// <summary>
		/// True if we should generate a Studio Session Report, false otherwise
		/// </summary>
		public bool Enabled { get; set; }
		/// <summary>
		/// Full path to the PDF generated from the database
		/// </summary>
		public string FullPath { get; set; }

		/// <summary>
		/// Report Type used when generating the report
		/// </summary>
		public ReportTypeEnum ReportType { get; set; }


		/// <summary>
		/// Custom Title for the Report.  This will be used when generating the report
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// The name of the Session this Session Report is being generated for.
		/// </summary>
		public string SessionName { get; set; }
		/// <summary>
		/// Custom Notes Title for the Report.  This will be used when generating the report
		/// </summary>
		public string NotesTitle { get; set; }
		/// <summary>
		/// Custom Notes Content for the Report.  This will be used when generating the report
		/// </summary>
		public string Notes { get; set; }
		/// <summary>
		/// The PageSize the report will be made for
		/// </summary>
		public PageSizeEnum PageSize { get; set; }
		/// <summary>
		/// True if we should generate a Landscape oriented report
		/// False if we should generate a Portrait oriented report
		/// </summary>
		public bool Landscape { get; set; }
		/// <summary>
		/// True to show the Attendees list
		/// </summary>
		public bool ShowAttendees { get; set; }
		/// <summary>
		/// True to show the Documents list/sharing history
		/// </summary>
		public bool ShowDocuments { get; set; }
		/// <summary>
		/// True to show the Session Record
		/// </summary>
		public bool ShowRecord { get; set; }
		/// <summary>
		/// True to show Filtered Items only (Record only)
		/// </summary>
		public bool FilteredItemsOnly { get; set; }

		/// <summary>
		/// Save session report settings to preferences
		/// </summary>
		public void SaveToPreferences()
		{
			// This writes SavedSessionID, not SessionID. FromPreferences compares against this
			// stored value, so unless the caller sets SavedSessionID to the session's ID first,
			// the saved settings will not be reloaded for that session.
			APreferences.Keg.StudioSessionReportSessionID = SavedSessionID;
			APreferences.Keg.StudioSessionReportTitle = Title;
			APreferences.Keg.StudioSessionReportNotesTitle = NotesTitle;
			APreferences.Keg.StudioSessionReportNotes = Notes;
			APreferences.Keg.StudioSessionReportLandscape = Landscape;
			APreferences.Keg.StudioSessionReportShowAttendees = ShowAttendees;
			APreferences.Keg.StudioSessionReportShowDocuments = ShowDocuments;
			APreferences.Keg.StudioSessionReportShowRecord = ShowRecord;
			APreferences.Keg.StudioSessionReportFilteredItemsOnly = FilteredItemsOnly;
			APreferences.Keg.StudioSessionReportColumnDate = ColumnDate;
			APreferences.Keg.StudioSessionReportColumnTime = ColumnTime;
			APreferences.Keg.StudioSessionReportColumnDocument = ColumnDocument;
			APreferences.Keg.StudioSessionReportColumnPage = ColumnPageNumber;
			// Enums are stored as their integer values. Renumbering or reordering ReportTypeEnum
			// or PageSizeEnum members changes what previously saved numbers mean.
			APreferences.Keg.StudioSessionReportReportType = (int)ReportType;
			// On load this number is cast back without a range check, so any stored integer
			// becomes a PageSizeEnum, even one no member defines.
			APreferences.Keg.StudioSessionReportPageSize = (int)PageSize;
		}

		/// <summary>
		/// True to show Column Date (Record only)
		/// </summary>
		public bool ColumnDate { get; set; }
		/// <summary>
		/// True to show Column Time (Record only)
		/// </summary>
		public bool ColumnTime { get; set; }
		/// <summary>
		/// True to show Column Document (Record only)
		/// </summary>
		public bool ColumnDocument { get; set; }
		/// <summary>
		/// True to show Column Page Number (Record only)
		/// </summary>
		public bool ColumnPageNumber { get; set; }
	}
}
