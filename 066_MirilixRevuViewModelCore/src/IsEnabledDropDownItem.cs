namespace Mirilix.Revu.ViewModel.Core
{
    /// <summary>
    /// Generic Drop Down Item that includes the option to disable the item as an option.
    /// </summary>
    public class IsEnabledDropDownItem<T> : DropDownItem<T>
    {
        /// <summary>
        /// Items are enabled by default. A disabled item is still listed but should not be
        /// selectable.
        /// </summary>
        public IsEnabledDropDownItem(T pValue, bool isEnabled = true) : base(pValue)
        {
            this.IsEnabled = isEnabled;
        }

        public IsEnabledDropDownItem(T pValue, string pDisplayValue, bool isEnabled = true) : base(pValue, pDisplayValue)
        {
            this.IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }
    }
}
