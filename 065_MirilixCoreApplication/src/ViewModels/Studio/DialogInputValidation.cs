namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// The check an input dialog of the dialog service (PresentInputDialog) applies to the text
    /// typed: None takes any text, SessionName the rules of a session's name.
    /// </summary>
    public enum DialogInputValidation {
        None,
        SessionName
    }
}
