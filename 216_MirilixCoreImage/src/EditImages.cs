/*
 * Embedded resource paths for the editing icons, each themed by the <theme> token that a theme
 * loader swaps for its own suffix.
 */
namespace Mirilix.Core.Image
{
    public class EditImages
    {
        public const string AutosizeTextBox = "Resources/Edit/autosize_text_box<theme>.svg";
        /// <summary>
        /// Under the dark loader this resolves to Resources/Edit/edit_text_dark.svg, and then the
        /// slashes become dots for the manifest lookup.
        /// </summary>
        public const string EditText = "Resources/Edit/edit_text<theme>.svg";
        public const string AddBookmark = "Resources/Edit/add_bookmark<theme>.svg";
        public const string AddHyperlink = "Resources/Edit/add_hyperlink<theme>.svg";
        public const string AddHighlight = "Resources/Edit/add_highlight<theme>.svg";
        public const string AddSquiggly = "Resources/Edit/add_squiggly<theme>.svg";
        public const string AddStrikethrough = "Resources/Edit/add_strikethrough<theme>.svg";
        public const string AddUnderline = "Resources/Edit/add_underline<theme>.svg";
        public const string MarkForRedaction = "Resources/Edit/mark_for_redaction<theme>.svg";
    }
}
