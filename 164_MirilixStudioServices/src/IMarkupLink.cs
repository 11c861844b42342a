using System;

namespace Mirilix.Studio.Services
{
    /// <summary>
    /// Shared fields of every markup link kind; Type tells which derived interface applies.
    /// </summary>
    public interface IMarkupLink
    {
        string Id { get; }
        MarkupLinkType Type { get; }
        MarkupLinkStatus Status { get; }
        string MarkupId { get; }
        DateTimeOffset? Created { get; }
        string CreatedBy { get; }
        DateTimeOffset? Modified { get; }
        string ModifiedBy { get; }
    }

    /// <summary>
    /// returns link to a different sheet i.e. "A.01" not "A.01 - Rev. 01"
    /// </summary>
    public interface ISheetLink : IMarkupLink
    {
        string SheetNumber { get;}
    }

    /// <summary>
    /// returns link to a different sheet version i.e. "A.01 - Rev. 01"
    /// </summary>
    public interface ISheetVersionLink : IMarkupLink
    {
        string SheetVersionId { get; }
    }

    /// <summary>
    /// link to an issue
    /// </summary>
    public interface IIssueLink : IMarkupLink
    {
        string IssueId { get; }
    }


    /// <summary>
    /// Link to an external web address.
    /// </summary>
    public interface IWebLink : IMarkupLink
    {
        string Url { get; }
    }

    /// <summary>
    /// Filing Cabinet file, e.g. PDF, not a Drawing in Filing Cabinet
    /// </summary>
    public interface IProjectDocumentLink : IMarkupLink
    {
        string Path { get; }
    }

    /// <summary>
    /// Numbers follow declaration order from zero; reordering would change stored or sent values.
    /// </summary>
    public enum MarkupLinkType
    {
        Sheet=0,
        SheetVersion,
        Issue,
        Url,
        Markup,
        ProjectDocument
    }

    /// <summary>
    /// Numbers follow declaration order from zero; reordering would change stored or sent values.
    /// </summary>
    public enum MarkupLinkStatus
    {
        Active=0,
        Deleted,
        Archived
    }
}
