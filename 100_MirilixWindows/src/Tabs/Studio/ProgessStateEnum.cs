/*
 * Three progress display states, none, progress or spin, valued zero to two.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum ProgessStateEnum
    {
        None,
        Progress,
        Spin
    }
}
