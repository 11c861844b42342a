using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;

namespace Mirilix.Studio.Client.SDK.ServiceCache
{
    /// <summary>
    /// Keeps discipline infos by integer id so they need not be fetched again; ids here are plain
    /// ints rather than IDrawingDisciplineId.
    /// </summary>
    public interface IDisciplineCache
    {
        /// <summary>
        /// Adds the discipline info to the cache
        /// </summary>
        /// <param name="drawingDisciplineId"></param>
        /// <param name="drawingDisciplineInfo"></param>
        void PutDiscipline(int drawingDisciplineId, DrawingDisciplineInfo drawingDisciplineInfo);

        /// <summary>
        /// Get discipline from given id.
        /// </summary>
        /// <param name="drawingDisciplineId"></param>
        /// <returns></returns>
        DrawingDisciplineInfo GetDiscipline(int drawingDisciplineId);
    }
}
