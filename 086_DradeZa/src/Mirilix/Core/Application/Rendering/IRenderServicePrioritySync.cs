namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    ///     Application specific Interface can be passed in as a PriorityUpdate class 
    ///     to allow the Application and thread to receive pauses in the thread for higher priority work.
    /// </summary>
    public interface IRenderServicePrioritySync
    {
        /// <summary> Only should be called by a Higher priority task (can call multiple times and must be balanced by some point in the task) </summary>
        void YieldToHigherPriorityTasks();
    }
}
