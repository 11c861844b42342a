/*
 * Four display categories, numbered zero to three; each IProjectFileRevision exposes one.
 */
namespace Mirilix.Studio.Client
{
    public enum DisplayKey
    {
        Revision = 0,
        Rogue = 1,
        Compliant = 2,
        Conflict = 3
    }
}
