/*
 * Says whether a tile belongs to a session item or a project item.
 */
namespace Mirilix.Studio.Data.QRequests
{
    public enum TileType
    {
        SessionItem = 0,
        ProjectItem = 1
    }
}
