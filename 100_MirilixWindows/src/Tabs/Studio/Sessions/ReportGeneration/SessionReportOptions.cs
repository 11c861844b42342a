using DradeZa;

namespace Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration
{
	/// <summary>
	/// Class for capturing report options/parameters
	/// </summary>
	public class SessionReportOptions
	{
		/// <summary>
		/// The ID written to preferences by SaveToPreferences. It is the key FromPreferences
		/// matches against.
		/// </summary>
		private string _savedSessionID;
		/// <summary>
		/// The ID the options were loaded for. It is not written back by SaveToPreferences.
		/// </summary>
		private string _sessionID;
		/// <summary>
		/// TempPath, Enabled, FullPath and SessionName are never read from or written to
		/// preferences, so they must be set by the caller for each report.
		/// </summary>
		private string _tempPath;
		private bool _enabled;
		private string _fullPath;
		private Mirilix.Studio.Client.ReportTypeEnum _reportType;
		private string _title;
		private string _sessionName;
		private string _notesTitle;
		private string _notes;
		private Mirilix.Studio.Client.PageSizeEnum _pageSize;
		private bool _landscape;
		private bool _showAttendees;
		private bool _showDocuments;
		private bool _includeFilteredReportItems;
		private bool _columnDate;
		private bool _columnTime;
		private bool _columnDocument;
		private bool _columnPage;

		/// <summary>
		/// Generates a <see cref="SessionReportOptions"/> instance using the default values from User Preferences
		/// </summary>
		/// <returns>New SessionReportOptions</returns>
		public static SessionReportOptions FromDefaultPreferences()
		{
			// The string values are coalesced to empty so callers can bind them without null
			// checks. SessionID is not coalesced here and may be null.
			var result = new SessionReportOptions()
			{
				SessionID = APreferences.Keg.StudioSessionReportSessionID_Default,
				Title = APreferences.Keg.StudioSessionReportTitle_Default ?? string.Empty,
				NotesTitle = APreferences.Keg.StudioSessionReportNotesTitle_Default ?? string.Empty,
				Notes = APreferences.Keg.StudioSessionReportNotes_Default ?? string.Empty,
				Landscape = APreferences.Keg.StudioSessionReportLandscape_Default,
				ShowAttendees = APreferences.Keg.StudioSessionReportShowAttendees_Default,
				ShowDocuments = APreferences.Keg.StudioSessionReportShowDocuments_Default,
				IncludeFilteredReportItems = APreferences.Keg.StudioSessionReportIncludeFilteredReportItems_Default,
				ColumnDate = APreferences.Keg.StudioSessionReportColumnDate_Default,
				ColumnTime = APreferences.Keg.StudioSessionReportColumnTime_Default,
				ColumnDocument = APreferences.Keg.StudioSessionReportColumnDocument_Default,
				ColumnPage = APreferences.Keg.StudioSessionReportColumnPage_Default,
			};

			// The default report type is kept as an int. Only the three listed values are mapped,
			// and any other value leaves ReportType at the enum's zero value.
			switch (APreferences.Keg.StudioSessionReportReportType_Default)
			{
				case (int)Mirilix.Studio.Client.ReportTypeEnum.SummaryOnly:
					result.ReportType = Mirilix.Studio.Client.ReportTypeEnum.SummaryOnly;
					break;
				case (int)Mirilix.Studio.Client.ReportTypeEnum.Package:
					result.ReportType = Mirilix.Studio.Client.ReportTypeEnum.Package;
					break;
				case (int)Mirilix.Studio.Client.ReportTypeEnum.CombineFiles:
					result.ReportType = Mirilix.Studio.Client.ReportTypeEnum.CombineFiles;
					break;
			}

			// The default page size is also an int. Only the six listed sizes are mapped, and
			// anything else leaves PageSize at the enum's zero value.
			switch (APreferences.Keg.StudioSessionReportPageSize_Default)
			{
				case (int)Mirilix.Studio.Client.PageSizeEnum.Legal:
					result.PageSize = Mirilix.Studio.Client.PageSizeEnum.Legal;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.Letter:
					result.PageSize = Mirilix.Studio.Client.PageSizeEnum.Letter;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.Tabloid:
					result.PageSize = Mirilix.Studio.Client.PageSizeEnum.Tabloid;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.A3:
					result.PageSize = Mirilix.Studio.Client.PageSizeEnum.A3;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.A4:
					result.PageSize = Mirilix.Studio.Client.PageSizeEnum.A4;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.Color:
					result.PageSize = Mirilix.Studio.Client.PageSizeEnum.Color;
					break;
			}

			return result;
		}

		/// <summary>
		/// Generates a <see cref="SessionReportOptions"/> instance using the saved values from User Preferences
		/// </summary>
		/// <param name="pSessionID">Session ID</param>
		/// <returns>New SessionReportOptions</returns>
		public static SessionReportOptions FromPreferences(string pSessionID)
		{
			//if the values aren't for this session, generate defaults instead
			if (pSessionID != (APreferences.Keg.StudioSessionReportSessionID ?? ""))
			{
				// This branch reads only the _Default preference keys. Values saved for another
				// session are ignored, not merged.
				var result = FromDefaultPreferences();
				result.SessionID = result.SessionID ?? string.Empty;

				return result;
			}

			//return saved values
			var opt = new SessionReportOptions()
			{
				SessionID = APreferences.Keg.StudioSessionReportSessionID ?? string.Empty,
				Title = APreferences.Keg.StudioSessionReportTitle ?? string.Empty,
				NotesTitle = APreferences.Keg.StudioSessionReportNotesTitle ?? string.Empty,
				Notes = APreferences.Keg.StudioSessionReportNotes ?? string.Empty,
				Landscape = APreferences.Keg.StudioSessionReportLandscape,
				ShowAttendees = APreferences.Keg.StudioSessionReportShowAttendees,
				ShowDocuments = APreferences.Keg.StudioSessionReportShowDocuments,
				IncludeFilteredReportItems = APreferences.Keg.StudioSessionReportIncludeFilteredReportItems,
				ColumnDate = APreferences.Keg.StudioSessionReportColumnDate,
				ColumnTime = APreferences.Keg.StudioSessionReportColumnTime,
				ColumnDocument = APreferences.Keg.StudioSessionReportColumnDocument,
				ColumnPage = APreferences.Keg.StudioSessionReportColumnPage,
			};

			// The report type is stored as an int, so it is mapped back case by case. A stored
			// value matching no case leaves ReportType at the enum's zero value instead of
			// throwing.
			switch (APreferences.Keg.StudioSessionReportReportType)
			{
				case (int)Mirilix.Studio.Client.ReportTypeEnum.SummaryOnly:
					opt.ReportType = Mirilix.Studio.Client.ReportTypeEnum.SummaryOnly;
					break;
				case (int)Mirilix.Studio.Client.ReportTypeEnum.Package:
					opt.ReportType = Mirilix.Studio.Client.ReportTypeEnum.Package;
					break;
				case (int)Mirilix.Studio.Client.ReportTypeEnum.CombineFiles:
					opt.ReportType = Mirilix.Studio.Client.ReportTypeEnum.CombineFiles;
					break;
			}

			// This mapping works like the report type mapping. An unknown stored int leaves
			// PageSize at the enum's zero value.
			switch (APreferences.Keg.StudioSessionReportPageSize)
			{
				case (int)Mirilix.Studio.Client.PageSizeEnum.Legal:
					opt.PageSize = Mirilix.Studio.Client.PageSizeEnum.Legal;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.Letter:
					opt.PageSize = Mirilix.Studio.Client.PageSizeEnum.Letter;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.Tabloid:
					opt.PageSize = Mirilix.Studio.Client.PageSizeEnum.Tabloid;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.A3:
					opt.PageSize = Mirilix.Studio.Client.PageSizeEnum.A3;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.A4:
					opt.PageSize = Mirilix.Studio.Client.PageSizeEnum.A4;
					break;
				case (int)Mirilix.Studio.Client.PageSizeEnum.Color:
					opt.PageSize = Mirilix.Studio.Client.PageSizeEnum.Color;
					break;
			}

			return opt;
		}

		/// <summary>
		/// Gets or sets the saved session ID
		/// </summary>
		public string SavedSessionID
		{
			get
			{
				return _savedSessionID;
			}
			set
			{
				_savedSessionID = value;
			}
		}

		/// <summary>
		/// Gets or sets the session ID
		/// </summary>
		public string SessionID
		{
			get
			{
				return _sessionID;
			}
			set
			{
				_sessionID = value;
			}
		}

		/// <summary>
		/// Gets or sets the temp path
		/// </summary>
		public string TempPath
		{
			get
			{
				return _tempPath;
			}
			set
			{
				_tempPath = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not the session report is enabled
		/// </summary>
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
			}
		}

		/// <summary>
		/// Gets or sets the full path
		/// </summary>
		public string FullPath
		{
			get
			{
				return _fullPath;
			}
			set
			{
				_fullPath = value;
			}
		}

		/// <summary>
		/// Gets or sets the report type
		/// </summary>
		public Mirilix.Studio.Client.ReportTypeEnum ReportType
		{
			get
			{
				return _reportType;
			}
			set
			{
				_reportType = value;
			}
		}

		/// <summary>
		/// Gets or sets the Title
		/// </summary>
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}

		/// <summary>
		/// Gets or sets the SessionName
		/// </summary>
		public string SessionName
		{
			get
			{
				return _sessionName;
			}
			set
			{
				_sessionName = value;
			}
		}

		/// <summary>
		/// Gets or sets the NotesTitle
		/// </summary>
		public string NotesTitle
		{
			get
			{
				return _notesTitle;
			}
			set
			{
				_notesTitle = value;
			}
		}

		/// <summary>
		/// Gets or sets the Notes
		/// </summary>
		public string Notes
		{
			get
			{
				return _notes;
			}
			set
			{
				_notes = value;
			}
		}

		/// <summary>
		/// Gets or sets the PageSize
		/// </summary>
		public Mirilix.Studio.Client.PageSizeEnum PageSize
		{
			get
			{
				return _pageSize;
			}
			set
			{
				_pageSize = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not to enable landscape mode
		/// </summary>
		public bool Landscape
		{
			get
			{
				return _landscape;
			}
			set
			{
				_landscape = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not to show the session attendees
		/// </summary>
		public bool ShowAttendees
		{
			get
			{
				return _showAttendees;
			}
			set
			{
				_showAttendees = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not to show the session documents
		/// </summary>
		public bool ShowDocuments
		{
			get
			{
				return _showDocuments;
			}
			set
			{
				_showDocuments = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not to include filtered report items
		/// </summary>
		public bool IncludeFilteredReportItems
		{
			get
			{
				return _includeFilteredReportItems;
			}
			set
			{
				_includeFilteredReportItems = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not to include the Date column
		/// </summary>
		public bool ColumnDate
		{
			get
			{
				return _columnDate;
			}
			set
			{
				_columnDate = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not to include the Time column
		/// </summary>
		public bool ColumnTime
		{
			get
			{
				return _columnTime;
			}
			set
			{
				_columnTime = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not to include the Document column
		/// </summary>
		public bool ColumnDocument
		{
			get
			{
				return _columnDocument;
			}
			set
			{
				_columnDocument = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not to include the Page column
		/// </summary>
		public bool ColumnPage
		{
			get
			{
				return _columnPage;
			}
			set
			{
				_columnPage = value;
			}
		}

		/// <summary>
		/// Saves the session report options to User Preferences
		/// </summary>
		public void SaveToPreferences()
		{
			// The stored session ID comes from SavedSessionID, not SessionID. FromPreferences
			// restores the saved values only when this stored ID equals the ID it is given, so
			// SavedSessionID must be set before saving. If it is not set, null is stored, and
			// every later load gets defaults.
			APreferences.Keg.StudioSessionReportSessionID = SavedSessionID;
			APreferences.Keg.StudioSessionReportTitle = Title;
			APreferences.Keg.StudioSessionReportNotesTitle = NotesTitle;
			APreferences.Keg.StudioSessionReportNotes = Notes;
			APreferences.Keg.StudioSessionReportLandscape = Landscape;
			APreferences.Keg.StudioSessionReportShowAttendees = ShowAttendees;
			APreferences.Keg.StudioSessionReportShowDocuments = ShowDocuments;
			APreferences.Keg.StudioSessionReportIncludeFilteredReportItems = IncludeFilteredReportItems;
			APreferences.Keg.StudioSessionReportColumnDate = ColumnDate;
			APreferences.Keg.StudioSessionReportColumnTime = ColumnTime;
			APreferences.Keg.StudioSessionReportColumnDocument = ColumnDocument;
			APreferences.Keg.StudioSessionReportColumnPage = ColumnPage;

			// Enums are stored as ints so that the switch blocks in the factory methods can read
			// them back. Renumbering ReportTypeEnum or PageSizeEnum would change what earlier
			// saved preferences load as.
			APreferences.Keg.StudioSessionReportReportType = (int)ReportType;
			APreferences.Keg.StudioSessionReportPageSize = (int)PageSize;
		}
	}
}
