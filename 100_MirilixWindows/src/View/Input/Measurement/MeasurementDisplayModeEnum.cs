namespace Mirilix.Windows.View.Input.Measurement
{
    /// <summary>
    /// Label set of a polygon measurement's display (its index in the display's sets): Dims shows
    /// width and height in place of angle and segment, AreaVolume the volume in place of the area.
    /// </summary>
    public enum MeasurementDisplayModeEnum
    {
        None = 0,
        Dims = 1,
        AreaVolume = 2,
        DimsAreaVolume = Dims | AreaVolume
    }
}
