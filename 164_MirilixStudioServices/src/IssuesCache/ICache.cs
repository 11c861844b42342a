/*
 * Read-only issue model and the cache that serves it. IIssue holds both a Number string and a
 * NumberInt, plus a nested assignee, status and priority. IIssueCache extends IServiceCache with
 * update events and returns either every cached issue or those for one sheet version.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Services.IssuesCache
{
    public interface IIssue
    {
        string Id { get; }

        string Title { get; }

        DateTimeOffset? Created { get; }

        string CreatedBy { get; }

        string Description { get; }

        DateTimeOffset? Modified { get; }

        string ModifiedBy { get; }

        string Number { get; }

        int NumberInt { get; }

        DateTimeOffset? DueOn { get; }

        string User { get; }

        string AssignedTo { get; }

        /// <summary>
        /// Assignee comes from the Issues.IssuesCache namespace, unlike IStatus and IPriority,
        /// which are declared here.
        /// </summary>
        Issues.IssuesCache.IAssignee Assignee { get; }

        string Location { get; }

        string Checkpoint { get; }

        IEnumerable<string> Tags { get; }

        IStatus Status { get; }

        IPriority Priority { get; }
    }

    public interface IIssueCache : IServiceCache
    {
        event EventHandler<UpdateInitiatedEventArgs> UpdateInitiated;
        event EventHandler<UpdateCompletedEventArgs> UpdateCompleted;

        IReadOnlyList<IIssue> GetIssues();

        IReadOnlyList<IIssue> GetIssues(string sheetVersionId);
    }
}
