namespace Mirilix.Windows.View.Input.Measurement
{
    /// <summary>
    /// Label set of an ellipse measurement's display (its index in the display's sets): width,
    /// height and area, or width, height and volume.
    /// </summary>
    public enum MeasurementViewLabels
    {
        AreaOnly = 0,
        AreaAndVolume = 1
    }
}
