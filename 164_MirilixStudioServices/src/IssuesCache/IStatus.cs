/*
 * Issue status whose Name is a StatusName enum value; every member is settable.
 */
namespace Mirilix.Studio.Services.IssuesCache
{
    public interface IStatus
    {
        int Id { get; set; }
        Issues.IssuesCache.StatusName Name { get; set; }
        int Rank { get; set; }
        string Color { get; set; }
    }
}
