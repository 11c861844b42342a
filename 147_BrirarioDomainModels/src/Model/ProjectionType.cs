/*
 * Stored as int; default(ProjectionType) is FloorPlan (0), not None (-1).
 */
namespace Brirario.DomainModels.Model{
    public enum ProjectionType : int
    {
        None = -1,
        FloorPlan = 0,
        Elevation = 1,
        Section = 2,
        Perspective = 3,
        DrawingSheet = 4,
        Orthographic = 5,
        Unknown = 6,
        Invalid = 7,
        Overview = 8
    }
}
