/*
 * Holds one sheet's versions in a SortedSet ordered newest first by creation time. After
 * construction, Initialize must be awaited to fill the set from the supplied delegate, keyed by
 * the sheet's id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Providers;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public class DrawingSheetVersions : SortedSet<IDrawingSheetVersion>
    {
        internal async Task Initialize(Func<IDrawingSheetId, Task<IEnumerable<IDrawingSheetVersionInfo>>> getSheetsCollection)
        {
            var sheets = await getSheetsCollection(Sheet.Id);
            foreach (var sheet in sheets)
            {
                var drawingSheet = new DrawingSheetVersion(Sheet, sheet, Logger);
                // SortedSet.Add returns false when the comparer gives 0, so two versions with
                // equal Created values make Initialize throw.
                if (!Add(drawingSheet)) throw new OperationFailedException($"Failed to add version {sheet.PrepublishVersion}");
            }

        }

        private class DrawingSheetVersionCreatedComparer : IComparer<IDrawingSheetVersion>
        {
            public int Compare(IDrawingSheetVersion left, IDrawingSheetVersion right)
            {
                if (left == null && right == null) return 0;
                if (left == null) return 1;
                if (right == null) return -1;

                // Comparing right to left reverses the order: if t1 is earlier than t2, the t2
                // version sorts before the t1 version. Null entries sort last.
                return right.Info.Created.CompareTo(left.Info.Created);

            }


        }
        public DrawingSheetVersions(IStudioLogger logger, IDrawingSheet sheet, ISheetVersionsProvider sheetVersionsProvider) : base(new DrawingSheetVersionCreatedComparer())
        {
            SheetVersionsProvider = sheetVersionsProvider;
            Logger = logger;
            Sheet = sheet;
        }


        public IDrawingSheet Sheet { get; }
        public ISheetVersionsProvider SheetVersionsProvider { get; }
        public IStudioLogger Logger { get; }
    }
}
