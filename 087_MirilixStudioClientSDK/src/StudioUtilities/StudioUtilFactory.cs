namespace Mirilix.Studio.Client.SDK.StudioUtilities
{
    /// <summary>
    /// Abstract base class for any factory creator, contains the static accessor that allows us to circumvent reflection.
    /// </summary>
    public abstract class StudioUtilFactory
    {
        /// <summary>
        /// Gets the worker.
        /// </summary>
        /// <value>The worker.</value>
        public static IStudioUtilFactory Worker { get; private set; }

        /// <summary>
        /// Creates the specified p factory.
        /// </summary>
        /// <param name="pFactory">The p factory.</param>
        public static void Create(IStudioUtilFactory pFactory)
        {
            // Replaces any earlier factory with no check; Worker stays null until Create runs, and
            // later calls overwrite it for every caller.
            Worker = pFactory;
        }
    }
}
