using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using DocumentsExplorerPreferences = Mirilix.Core.Application.ViewModels.Studio.DocumentsExplorerPreferences;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    public class StudioExplorerPreferencesTests
    {
        /// <summary>
        /// The documents explorer keeps its columns on the engine's preferences as names joined by commas:
        /// they read back in order, a stored name that is no column is skipped, and a sort column that is
        /// no column reads as Name.
        /// </summary>
        [Fact]
        public void ColumnsReadBackFromTheEnginePreferencesAndUnknownNamesAreSkipped()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            string columnsBefore = keg.StudioDocumentsExplorerVisibleColumns;
            string sortedBefore = keg.StudioDocumentsExplorerSortedColumn;
            try
            {
                IExplorerPreferences preferences = new DocumentsExplorerPreferences();
                preferences.VisibleColumns = new List<ColumnKeys> { ColumnKeys.Size, ColumnKeys.Name };
                Assert.Equal("Size,Name", keg.StudioDocumentsExplorerVisibleColumns);
                Assert.Equal(new[] { ColumnKeys.Size, ColumnKeys.Name }, new DocumentsExplorerPreferences().VisibleColumns.ToArray());

                keg.StudioDocumentsExplorerVisibleColumns = "Type,Shoe,DateModified";
                keg.StudioDocumentsExplorerSortedColumn = "Shoe";
                Assert.Equal(new[] { ColumnKeys.Type, ColumnKeys.DateModified }, preferences.VisibleColumns.ToArray());
                Assert.Equal(ColumnKeys.Name, preferences.SortedColumn);
            }
            finally
            {
                keg.StudioDocumentsExplorerVisibleColumns = columnsBefore;
                keg.StudioDocumentsExplorerSortedColumn = sortedBefore;
            }
        }
    }
}
