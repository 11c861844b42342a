namespace Mirilix.Windows.Dialogs.Tags
{
    /// <summary>
    /// The add-tags dialog of the page set: the user's answer when a page gives no tag for a field.
    /// </summary>
    public class DialogAddTag
    {
        /// <summary>
        /// What the tagging passes over when it goes on: nothing, the items of the current page,
        /// the items of the current document, or the current tag.
        /// </summary>
        public enum SkipTypeEnum
        {
            None,
            SkipPage,
            SkipDocument,
            SkipTag,
        }
    }
}
