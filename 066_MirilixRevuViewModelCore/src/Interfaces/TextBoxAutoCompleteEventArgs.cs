using System;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Carries entered text together with an autocomplete-enabled flag for event handlers.
    /// </summary>
    public class TextBoxAutocompleteEventArgs : System.EventArgs
    {
        public string EnteredText { get; set; }
        public bool IsAutocompleteEnabled { get; set; }
    }
}
