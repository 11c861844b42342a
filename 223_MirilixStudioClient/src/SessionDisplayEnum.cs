/*
 * Four display states valued 0 to 3, Initial through InProject.
 */
namespace Mirilix.Studio.Client
{
    public enum SessionDisplayEnum
    {
        Initial,
        Recents,
        InSession,
        InProject
    }
}
