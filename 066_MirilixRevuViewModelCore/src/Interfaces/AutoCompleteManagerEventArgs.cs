using System;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// EventArgs for sending state of whether or not to manage the AutoComplete of the TextBox
    /// </summary>
    public class AutoCompleteManagerEventArgs : System.EventArgs
    {
        /// <summary>
        /// Set to tell the listener whether it should manage the text box's autocomplete.
        /// </summary>
        public bool IsAutoCompleteEnabled { get; set; }
    }
}
