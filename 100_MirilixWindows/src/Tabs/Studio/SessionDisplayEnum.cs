/*
 * Four display states for the session view, valued zero to three.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum SessionDisplayEnum
    {
        Initial,
        Recents,
        InSession,
        InProject
    }
}
