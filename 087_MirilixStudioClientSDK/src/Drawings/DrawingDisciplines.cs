/*
 * Holds the drawing disciplines of one filing cabinet as an enumerable list. Initialize asks the
 * provider for the discipline records of the cabinet's Id and wraps each one in a
 * DrawingDiscipline. The list is empty until Initialize completes, so callers must await it before
 * enumerating.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Providers;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public class DrawingDisciplines : IEnumerable<IDrawingDiscipline>
    {
        private List<IDrawingDiscipline> _disciplines;

        public DrawingDisciplines(IStudioLogger logger, IFilingCabinet filingCabinet
                                 , IDrawingDisciplinesProvider drawingDisciplinesProvider)
        {
            DrawingDisciplinesProvider = drawingDisciplinesProvider;
            Logger = logger;
            FilingCabinet = filingCabinet;
            _disciplines = new List<IDrawingDiscipline>();
        }

        public IFilingCabinet FilingCabinet { get; }
        public IDrawingDisciplinesProvider DrawingDisciplinesProvider { get; }
        public IStudioLogger Logger { get; }

        public async Task Initialize()
        {
            // Clearing first means a repeated Initialize replaces the list instead of appending
            // duplicates; if the provider call then throws, the list stays empty and the exception
            // reaches the caller.
            _disciplines.Clear();

            IEnumerable<IDrawingDisciplineInfo> disciplineInfos = await DrawingDisciplinesProvider.GetDisciplines(FilingCabinet.FilingCabinetId);

            foreach (IDrawingDisciplineInfo disciplineInfo in disciplineInfos)
            {
                // Every discipline gets the shared logger and derives its own named sub-logger
                // from it.
                _disciplines.Add(new DrawingDiscipline(Logger, disciplineInfo));
            }
        }

        public IEnumerator<IDrawingDiscipline> GetEnumerator()
        {
            // This enumerates the live list, so calling Initialize during an enumeration makes the
            // List enumerator throw InvalidOperationException.
            return _disciplines.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
