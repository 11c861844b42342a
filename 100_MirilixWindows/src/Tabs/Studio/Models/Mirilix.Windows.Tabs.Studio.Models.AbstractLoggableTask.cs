namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Base class for abstract, loggable tasks.
    /// </summary>
    public abstract class AbstractLoggableTask : AbstractDualProgressTask
    {
        /// <summary>
        /// Constructs a new LoggableTask.
        /// </summary>
        protected AbstractLoggableTask() : base()
        {
            
        }
    }
}
