using System.Collections.Generic;

namespace DradeZa.Fonts.RichText
{
    /// <summary>
    /// Represents a rich text copy item.
    /// </summary>
    public interface IRichTextCopyItem
    {
        /// <summary>
        /// Gets the length of the text.
        /// </summary>
        int TextLength { get; }

        /// <summary>
        /// Gets the groups.
        /// </summary>
        List<IRichTextCopyItemItem> Groups { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is space char.
        /// </summary>
        bool IsSpaceChar { get; }

        /// <summary>
        /// Adds the group.
        /// </summary>
        /// <param name="group">The group.</param>
        void AddGroup(IRichTextCopyItemItem group);

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <returns>Text in string format.</returns>
        string GetText();

        /// <summary>
        /// Gets the rich text format.
        /// </summary>
        /// <returns>Text in rich text format.</returns>
        string GetRTF();

        /// <summary>
        /// Adds the RTF.
        /// </summary>
        /// <param name="rtf">The RTF.</param>
        void AddRTF(string rtf);
    }
}
