/*
 * Wraps one IIssue snapshot and exposes its fields as properties that are read from the current
 * snapshot on every access. It adds an overdue flag with a matching badge icon and tooltip. The
 * Issue setter swaps in a newer snapshot of the same issue and raises one property change for
 * Issue.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Services.IssuesCache;
using Mirilix.Studio.Services.Issues.IssuesCache;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <inheritdoc cref="IIssueItemViewModel" />
    public class IssueItemViewModel : StudioItemViewModel, IIssueItemViewModel
    {
        /// <summary>
        /// Setup this viewmodel
        /// </summary>
        public IssueItemViewModel(IIssue issue)
        {
            _issue = issue;
        }

        /// <inheritdoc />
        public string Key => Issue.Id;

        /// <inheritdoc />
        public string Number => Issue.Number;

        /// <inheritdoc />
        public string Title => Issue.Title;

        /// <inheritdoc />
        public IAssignee Assignee => Issue.Assignee;

        /// <inheritdoc />
        public IStatus Status => Issue.Status;

        /// <inheritdoc />
        public IPriority Priority => Issue.Priority;

        /// <inheritdoc />
        public DateTimeOffset? DueDate => Issue.DueOn;

        /// <inheritdoc />
        public string DueDateText => DueDate?.ToLocalTime().ToString("d") ?? string.Empty;

        /// <inheritdoc />
        public string Location => Issue.Location;

        /// <inheritdoc />
        public string Description => Issue.Description;

        /// <inheritdoc />
        public IEnumerable<string> Tags => Issue.Tags;

        /// <inheritdoc />
        public string BadgeIcon => IsOverdue ? "Resources/Studio/studio_issues_overdue<theme>.svg" : string.Empty;

        /// <inheritdoc />
        public string BadgeToolTip => IsOverdue ? CoreLoc.Translated.StrOverdue : string.Empty;

        /// <inheritdoc />
        public bool IsOverdue
        {
            get
            {
                // Compares calendar dates in local time, so the time of day does not matter; a
                // null DueDate stays null through to the last step, where null < 0 is false.
                var dueDate = DueDate?.ToLocalTime().Date;
                var today = DateTime.Now.Date;

                var daysLeft = dueDate - today;

                // A due date of yesterday gives -1 and counts as overdue, while today gives 0 and
                // does not.
                return daysLeft?.Days < 0;
            }
        }

        /// <inheritdoc />
        public IIssue Issue
        {
            get => _issue;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // The Id must stay fixed because Key is read from Issue.Id, and a keyed collection
                // holding this item would otherwise find it under a stale key.
                if (value.Id != Issue.Id)
                {
                    throw new ArgumentException($"{nameof(value)} cannot have different Id");
                }

                // This is a reference comparison, so assigning the same instance raises no change.
                if (_issue == value)
                {
                    return;
                }

                _issue = value;
                RaisePropertyChanged(nameof(Issue));
            }
        }

        private IIssue _issue;
    }
}
