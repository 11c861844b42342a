namespace Mirilix.Studio.Client.SDK.Providers
{
    /// <summary>
    /// Represents progress of a queue
    /// </summary>
    public class QueueProgress
    { 
        /// <summary>
        /// Constructs an immutable representation of a queue's progress
        /// </summary>
        /// <param name="completed">Items of the queue successfully completed</param>
        /// <param name="total">The total size of the queue</param>
        public QueueProgress(int completed, int total)
        {
            // No range check is made, so Completed may exceed Total or either may be negative.
            Completed = completed;
            Total = total;
        }

        /// <summary>
        /// An empty queue
        /// </summary>
        public static readonly QueueProgress Empty = new QueueProgress(0, 0);

        /// <summary>
        /// The amount of operations that have completed
        /// </summary>
        public int Completed { get; }

        /// <summary>
        /// The total amount of operations requested
        /// </summary>
        public int Total { get; }
    }
}
