/*
 * Exposes the current room extraction tool, a write-only color and whether a stroke is in
 * progress; also lists output kinds, and tools where None is -1, so WallLine is 0.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.Support.RoomExtraction
{
    public interface IRoomExtractionInteraction
    {
        RexToolType RoomExtractionToolType { get; }
        BBColor Color { set; }
        bool IsStrokeInProgress { get; }
    }

    public enum RexOutputType
    {
        Space,
        Polygon,
        AreaMeasurement,
        PolylengthMeasurement,
        PerimeterMeasurement,
        VolumeMeasurement,
        Cutout
    }

    public enum RexToolType
    {
        None = -1,
        WallLine,
        Extract
    }
}
