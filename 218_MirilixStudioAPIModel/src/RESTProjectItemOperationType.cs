/*
 * Operation codes for a project item: add, check in, copy or move.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTProjectItemOperationType
    {
        Add = 0,
        CheckIn = 1,
        Copy = 2,
        Move = 3
    }
}
