namespace Mirilix.Windows.Controls.MeasureInput
{
    /// <summary>
    /// What a measure input field holds: a length in the measurement's units, or an angle in
    /// degrees.
    /// </summary>
    public enum ScaleValueType
    {
        Length,
        Angle
    }
}
