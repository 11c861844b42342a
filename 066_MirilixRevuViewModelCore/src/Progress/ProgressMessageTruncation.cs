namespace Mirilix.Revu.ViewModel.Core.Progress
{
    /// <summary>
    /// Which end of a progress message is cut when it is too long to show; None keeps the whole
    /// text.
    /// </summary>
    public enum ProgressMessageTruncation
    {
        Left,
        Middle,
        Right,
        None,
        // Cut in the middle, as the invitation progress shows the addresses it is sending to
        MiddleSpecial
    }
}
