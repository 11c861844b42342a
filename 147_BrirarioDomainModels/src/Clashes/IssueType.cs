/*
 * Separates general issues from clash issues; General is 0 and Clash is 1.
 */
namespace Brirario.DomainModels.Clashes
{
    public enum IssueType
    {
        General, Clash
    }
}
