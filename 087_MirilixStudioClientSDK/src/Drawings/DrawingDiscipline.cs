/*
 * Wraps one discipline record from the filing cabinet. The constructor turns the record's Id into
 * a typed discipline identifier, keeps the record as Info, and creates a child logger whose
 * subsystem name includes that Id.
 */
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public class DrawingDiscipline : IDrawingDiscipline
    {
        public DrawingDiscipline(IStudioLogger logger, IDrawingDisciplineInfo drawingDisciplineInfo)
        {
            DisciplineId = new DrawingDisciplineId(drawingDisciplineInfo.Id);
            Info = drawingDisciplineInfo;
            Logger = logger.GetSubsystemLogger($"Discipline-{drawingDisciplineInfo.Id}");
        }

        public IDrawingDisciplineId DisciplineId { get; }

        public IDrawingDisciplineInfo Info { get; }
        /// <summary>
        /// Settable only within this assembly, so internal code can swap out the per-discipline
        /// logger after construction.
        /// </summary>
        internal IStudioLogger Logger { get; set; }
    }
}
