namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// A text value of a column (also dates and status histories, shown as text).
    /// </summary>
    public class TextFilterViewModel : FilterViewModel
    {
        public TextFilterViewModel(object pFilterValue, string pDisplayText, bool pMultiline, bool forceReadOnly)
            : base(pFilterValue, pDisplayText, forceReadOnly)
        {
            Multiline = pMultiline;
        }

        /// <summary>
        /// True when the column's text can run over several lines.
        /// </summary>
        public bool Multiline { get; }
    }
}
