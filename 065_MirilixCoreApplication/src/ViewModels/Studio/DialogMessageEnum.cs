namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// The kind of a message the dialog service presents (its icon): None for a plain message,
    /// Err for an error, Warn for a warning, Msg and Info for a notice.
    /// </summary>
    public enum DialogMessageEnum {
        None,
        Err,
        Warn,
        Msg,
        Info
    }
}
