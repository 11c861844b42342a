namespace Mirilix.Core.Application
{
    /// <summary>
    /// The measurement flags a measurement kind shows: one measurement, or all it has.
    /// </summary>
    public interface IMeasurementType
    {
        uint SingleMeasurementValue { get; }

        uint AllMeasurementsValue { get; }
    }
}
