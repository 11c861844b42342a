/*
 * Default settings for the issues explorer: details pane shown, six issue columns visible, sorted
 * by issue number.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Projects
{
    [DataContract]
    public class IssuesExplorerPreferences : ExplorerPreferences,IIssuesExplorerPreferences
    {
        /// <summary>
        /// Details start shown here, unlike the drawings explorer, which keeps the inherited value.
        /// </summary>
        public override bool ShowDetails { get; set; } = true;

        /// <summary>
        /// These defaults match ColumnOrder, so a new instance shows every ordered column.
        /// </summary>
        public override List<ColumnKeys> VisibleColumns { get; set; } = new List<ColumnKeys>
        {
            ColumnKeys.IssueNumber,
            ColumnKeys.IssueTitle,
            ColumnKeys.IssueAssignee,
            ColumnKeys.IssueStatus,
            ColumnKeys.IssuePriority,
            ColumnKeys.IssueDueDate,
        };

        public override ColumnKeys SortedColumn { get; set; } = ColumnKeys.IssueNumber;

        /// <summary>
        /// Kept as a separate list from VisibleColumns, so reordering one does not change the
        /// other.
        /// </summary>
        public override List<ColumnKeys> ColumnOrder { get; set; } = new List<ColumnKeys>
        {
            ColumnKeys.IssueNumber,
            ColumnKeys.IssueTitle,
            ColumnKeys.IssueAssignee,
            ColumnKeys.IssueStatus,
            ColumnKeys.IssuePriority,
            ColumnKeys.IssueDueDate
        };
    }
}
