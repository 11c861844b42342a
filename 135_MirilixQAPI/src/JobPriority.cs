namespace Mirilix.Q.API
{
    /// <summary>
    /// Represents the priority of the job to the Job Server being used to process the job.
    /// </summary>
    public enum JobPriority
    {
        /// <summary>
        /// Low priority job.
        /// </summary>
        Low = -10,
        /// <summary>
        /// Below Normal priority job.
        /// </summary>
        BelowNormal = -5,
        /// <summary>
        /// Normal priority job.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Above Normal priority job.
        /// </summary>
        AboveNormal = 5,
        /// <summary>
        /// High priority job.
        /// </summary>
        High = 10
    }
}
