extern alias revu100;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.Bookmarks;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The batch match report's CSV options: read from the preferences and saved back on OK.
    public class BatchMatchOptionsTests
    {
        [Fact]
        public void CsvSettingsAreSavedOnOKAndTheHiddenHeaderOptionIsLeft()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            bool[] before = { keg.CompareReportOpenFile, keg.CompareReportOverwrite, keg.CompareReportCreateHyperlinks, keg.CompareReportUseHeaders };
            try
            {
                keg.CompareReportUseHeaders = true;
                var vm = new DialogCSVSettingsViewModel(false);
                Assert.Equal(keg.CompareReportOpenFile, vm.OpenFileAfterCreation);
                vm.OpenFileAfterCreation = !before[0];
                vm.IncludeColumnHeaders = false;
                vm.OkCommand.Execute(null);
                Assert.Equal(!before[0], keg.CompareReportOpenFile);
                Assert.True(keg.CompareReportUseHeaders);

                vm = new DialogCSVSettingsViewModel(true);
                vm.IncludeColumnHeaders = false;
                vm.OkCommand.Execute(null);
                Assert.False(keg.CompareReportUseHeaders);
            }
            finally
            {
                keg.CompareReportOpenFile = before[0];
                keg.CompareReportOverwrite = before[1];
                keg.CompareReportCreateHyperlinks = before[2];
                keg.CompareReportUseHeaders = before[3];
            }
        }
    }
}
