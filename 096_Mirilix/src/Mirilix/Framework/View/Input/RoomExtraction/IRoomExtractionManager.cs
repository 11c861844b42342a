namespace Mirilix.Framework.View.Input.RoomExtraction
{
    /// <summary>
    /// The room extraction manager that a document container offers to its views (the preview offers none).
    /// </summary>
    public interface IRoomExtractionManager
    {
    }
}
