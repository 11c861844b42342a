/*
 * Three progress display states, None, Progress and Spin, numbered zero to two.
 */
namespace Mirilix.Studio.Client
{
    public enum ProgessStateEnum
    {
        None = 0,
        Progress = 1,
        Spin = 2
    }
}
