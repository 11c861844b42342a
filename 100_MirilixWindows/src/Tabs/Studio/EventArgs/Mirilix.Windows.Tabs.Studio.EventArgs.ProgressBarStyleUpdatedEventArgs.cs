namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Represents the data for the ProgressBarStyleUpdatedEvent.
    /// </summary>
    public class ProgressBarStyleUpdatedEventArgs : System.EventArgs
    {
        // Backing field
        private readonly System.Windows.Forms.ProgressBarStyle m_oProgressBarStyle;

        /// <summary>
        /// Constructs a new ProgressBarStyleUpdatedEventArgs instance.
        /// </summary>
        /// <param name="pProgressBarStyle">The progress bar style of the event instance.</param>
        public ProgressBarStyleUpdatedEventArgs(System.Windows.Forms.ProgressBarStyle pProgressBarStyle)
        {
            // The style is captured once at construction and cannot change afterwards, so every
            // handler of the same event instance sees the same value.
            this.m_oProgressBarStyle = pProgressBarStyle;
        }

        /// <summary>
        /// Gets the progress bar style of the event instance.
        /// </summary>
        public System.Windows.Forms.ProgressBarStyle ProgressBarStyle => m_oProgressBarStyle;
    }
}
