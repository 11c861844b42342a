namespace Mirilix.Core.Application
{
    /// <summary>
    /// Lets the collaboration view models hold back the host's screen refreshes around a long batch
    /// of changes (StudioDescriptor.SuspendResumeRefresh); every suspend is followed by a resume.
    /// </summary>
    public interface ISuspendResumeRefresh
    {
        void DoSuspendRefresh();

        void DoResumeRefresh();
    }
}
