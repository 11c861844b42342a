using System.Collections.Generic;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// Meant to hold a single (and nested) messages, for both recording and formatting reasons. 
    /// </summary>
    public interface IMessageItem
    {
        /// <summary>
        /// The message type (e.g. Error).
        /// </summary>
        FormatterMessageType MessageType { get; }

        /// <summary>
        /// A list of child messages.
        /// </summary>
        IReadOnlyList<IMessageItem> Children { get; }

        /// <summary>
        /// Add a range of messages to the list of messages.
        /// </summary>
        void AddRange(List<IMessageItem> pMessages);

        /// <summary>
        /// Whether the messages are expanded by default or not when formatted as an HTML string. 
        /// </summary>
        void Expand();

        /// <summary>
        /// Format the message to an HTML string.
        /// </summary>
        string ToFormattedString();

        /// <summary>
        /// Determine whether or not an error exists.
        /// </summary>
        /// <returns>True if an error message exists, otherwise false.</returns>
        bool CheckForErrors();
    }
}
