/*
 * Read-only flags for viewing, creating, editing and deleting markups.
 */
namespace Mirilix.Studio.Services.Permissions
{
    public interface IMarkupPermissions
    {
        bool ViewMarkup { get; }
        bool DeleteMarkup { get; }
        bool EditMarkup { get; }
        bool CreateMarkup { get; }
    }
}
