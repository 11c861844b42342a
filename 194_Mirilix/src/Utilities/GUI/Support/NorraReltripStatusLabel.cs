namespace Mirilix.Utilities.GUI.Support
{
    using System.Windows.Forms;

    /// <summary>
    /// Customizes ToolStripStatusLabel to have AutoEllipses enabled by default.
    /// </summary>
    public class NorraReltripStatusLabel : ToolStripStatusLabel
    {
        /// <summary>
        /// This field hides the base property of the same name, so its value stays within this
        /// class and does not reach the base label.
        /// </summary>
        private bool autoEllipses = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="NorraReltripStatusLabel"/> class
        /// </summary>
        public NorraReltripStatusLabel()
            : base()
        {
            // Set in the constructor so every instance starts with the flag on, although the field
            // itself defaults to false.
            AutoEllipses = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to add ellipsis to text that overflows UI boundaries.
        /// </summary>
        public bool AutoEllipses { get { return autoEllipses; } set { autoEllipses = value; } }
    }
}
