namespace Mirilix.Revu.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Represents the arguments passed when an event's value
    /// changes.
    /// </summary>
    /// <typeparam name="T">The type of the value that has changed.</typeparam>
    public class ValueChangedEventArgs<T> : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueChangedEventArgs{T}"/>
        /// class.
        /// </summary>
        /// <param name="oldValue">
        /// The value before the value changed.
        /// </param>
        /// <param name="newValue">
        /// The value after the value changed.
        /// </param>
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            // Both are stored as passed. From TextFieldViewModel, OldValue is the value the setter
            // replaced and NewValue the one now stored.
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the value before the value changed.
        /// </summary>
        public T OldValue { get; }

        /// <summary>
        /// Gets the value after the value changed.
        /// </summary>
        public T NewValue { get; }
    }
}
