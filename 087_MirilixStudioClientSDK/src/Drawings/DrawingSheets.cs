/*
 * A dictionary of the sheets in one filing cabinet, keyed by each sheet's own id. Initialize
 * fetches the sheet records from the provider and wraps each one in a DrawingSheet. The same
 * provider object also serves as each sheet's source of version data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public class DrawingSheets : Dictionary<string, IDrawingSheet>
    {
        public DrawingSheets(IStudioLogger logger, IFilingCabinet filingCabinet
                            , ISheetsProvider sheetsProvider)
        {
            Logger             = logger;
            FilingCabinet      = filingCabinet;
            SheetsProvider     = sheetsProvider;
        }

        public IStudioLogger Logger { get; }
        public IFilingCabinet FilingCabinet { get; }
        public ISheetsProvider SheetsProvider { get; }

        public async Task Initialize()
        {
            // Nothing is cleared first, so a second Initialize call reaches Add with keys that are
            // already present.
            IEnumerable<IDrawingSheetInfo> sheets = await SheetsProvider.GetSheets(FilingCabinet.FilingCabinetId);

            foreach (IDrawingSheetInfo sheet in sheets)
            {
                var drawingSheet = new DrawingSheet(FilingCabinet, sheet, SheetsProvider, Logger);
                // Dictionary.Add throws ArgumentException on a duplicate key, so a repeated sheet
                // id stops the loop partway and leaves the earlier sheets in place.
                Add(drawingSheet.Id.Id, drawingSheet);
            }
        }
    }
}
