using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Services.IssuesCache;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Defines an issue item view model.
    /// </summary>
    public interface IIssueItemViewModel : IStudioItemViewModel, Mirilix.Revu.ViewModel.Core.Interfaces.IViewModel, INotifyPropertyChanged, IKeyed
    {
        /// <summary>
        /// Gets or sets the issue.
        /// </summary>
        IIssue Issue { get; set; }

        /// <summary>
        /// Gets the issue number.
        /// </summary>
        string Number { get; }

        /// <summary>
        /// Gets the issue title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the issue assigned to.
        /// </summary>
        Mirilix.Studio.Services.Issues.IssuesCache.IAssignee Assignee { get;  }

        /// <summary>
        /// Gets the issue status.
        /// </summary>
        IStatus Status { get; }

        /// <summary>
        /// Gets the issue priority;
        /// </summary>
        IPriority Priority { get; }

        /// <summary>
        /// Gets the issue due date.
        /// </summary>
        DateTimeOffset? DueDate { get; }

        /// <summary>
        /// Due date text for display, kept apart from DueDate so a view need not format it.
        /// </summary>
        string DueDateText { get; }

        /// <summary>
        /// Gets the issue location path.
        /// </summary>
        string Location { get; }

        /// <summary>
        /// Gets the issue description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the collection of tags.
        /// </summary>
        IEnumerable<string> Tags { get; }

        /// <summary>
        /// Icon and tooltip for an optional badge, as on drawing items.
        /// </summary>
        string BadgeIcon { get; }
        string BadgeToolTip { get; }

        /// <summary>
        /// Marks issues whose due date has passed, so views can highlight them.
        /// </summary>
        bool IsOverdue { get; }
    }
}
