namespace DradeZa.Dependencies
{
    /// <summary>
    /// Contains methods that check preview client pipes for active preview renderers.
    /// </summary>
    public interface IPreviewClientPipeChecker
    {
        /// <summary>
        /// Checks preview client registered pipes for active preview renderers.
        /// </summary>
        bool CheckPipes();

        /// <summary>
        /// Performs final actions to clear all pipe client objects from memory.
        /// </summary>
        void FinializePipes();
    }
}
