namespace DradeZa.Dependencies
{
    /// <summary>
    /// Platform independent key press event data.
    /// </summary>
    public class BBKeyPressEventArgs
    {
        /// <summary>
        /// Handled starts false unless given, and receivers may set it to stop further handling.
        /// </summary>
        public BBKeyPressEventArgs(char keyChar, bool pHandled = false)
        {
            KeyChar = keyChar;
            Handled = pHandled;
        }

        public bool Handled { get; set; }

        public char KeyChar { get; set; }
    }
}
