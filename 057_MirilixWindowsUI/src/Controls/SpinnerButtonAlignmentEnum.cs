namespace Mirilix.Windows.UI.Controls
{
    /// <summary>
    /// The side of a NumericSpinner on which its up and down buttons sit.
    /// </summary>
    public enum SpinnerButtonAlignmentEnum
    {
        Right
    }
}
