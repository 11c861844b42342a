namespace Mirilix.Converters
{
    /// <summary>
    /// The stages a job passes through
    /// </summary>
    public enum JobStageEnum
    {
        /// <summary>
        /// Values ascend in stage order, Acquisition 0 through Notification 3, so stages compare by
        /// value.
        /// </summary>
        Acquisition = 0,
        Interpretation = 1,
        Conversion = 2,
        Notification = 3,
        /// <summary>
        /// Job lies outside the four ordered stages named in the event remarks.
        /// </summary>
        Job = 4,
        QueuedJobs = 5,
        NotifyingEnd = 6,
        FINISHED = 7
    }

    /// <summary>
    /// Triggered right before a job stage starts
    /// </summary>
    /// <param name="job">The job object</param>
    /// <param name="stage">The stage starting</param>
    public delegate bool JobBeforeStageEventHandler(IJob job, JobStageEnum stage);

    /// <summary>
    /// Triggered right after a job stage ends
    /// </summary>
    /// <param name="job">The job object</param>
    /// <param name="stage">The stage that ended</param>
    public delegate void JobAfterStageEventHandler(IJob job, JobStageEnum stage);
}
