/*
 * Holds the settings for a session report as plain settable properties: report type, titles and
 * notes, page size and orientation, which sections to show, and which columns to print.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class SessionReportOptions
    {
        public ReportTypeEnum ReportType { get; set; }

        public string Title { get; set; }

        public string NotesTitle { get; set; }

        public string Notes { get; set; }

        public PageSizeEnum PageSize { get; set; }

        public Boolean Landscape { get; set; }

        public Boolean ShowAttendees { get; set; }

        public Boolean ShowDocuments { get; set; }

        public Boolean IncludeFilteredReportItems { get; set; }

        /// <summary>
        /// No defaults are set, so each column flag starts false and the strings start null until a
        /// caller assigns them.
        /// </summary>
        public bool ColumnDate { get; set; }
        public bool ColumnTime { get; set; }
        public bool ColumnDocument { get; set; }
        public bool ColumnPage { get; set; }
    }
}
