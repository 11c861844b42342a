/*
 * Read-only issue priority: integer id, name and rank.
 */
namespace Mirilix.Studio.Services.IssuesCache
{
    public interface IPriority
    {
        int Id { get; }

        string Name { get; }

        int Rank { get; }
    }
}
