using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// Joins an auto-complete manager's sources to the custom column dialogs' dropdowns: the
    /// dropdown offers the history of a key, and a confirmed value goes into that history.
    /// </summary>
    public static class AutoCompleteManagerExtensions
    {
        /// <summary>
        /// Adds every history string of the key's source to the dropdown, in the source's order.
        /// Nothing is added while auto-complete is turned off.
        /// </summary>
        public static void PopulateAutoCompleteDropdown(this IAutoCompleteManager pManager,
                                                        AutoCompleteDropdownViewModel pDropdown,
                                                        string pKey)
        {
            if (!pManager.AutoCompleteEnabled)
            {
                return;
            }

            foreach (var text in pManager.GetAutoCompleteSource(pKey).GetHistoryStrings())
            {
                pDropdown.AddDropdownItem(text);
            }
        }

        /// <summary>
        /// Adds the text to the key's history; empty text and a turned-off auto-complete add
        /// nothing.
        /// </summary>
        public static void Add(this IAutoCompleteManager pManager, string pKey, string pText)
        {
            if (!pManager.AutoCompleteEnabled || string.IsNullOrEmpty(pText))
            {
                return;
            }

            pManager.GetAutoCompleteSource(pKey).AddHistory(pText);
        }
    }
}
