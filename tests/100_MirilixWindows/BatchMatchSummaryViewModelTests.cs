extern alias revu100;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.BatchMatch;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The summary step of a batch match: its OK and the report it may create.
    public class BatchMatchSummaryViewModelTests
    {
        [Fact]
        public void OKIsEnabledWhenTheHiddenReportOptionsHaveNoFolderOrTitle()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            bool enabledBefore = keg.CompareReportEnabled;
            string folderBefore = keg.CompareReportSaveFolder;
            string titleBefore = keg.CompareReportTitle;
            try
            {
                keg.CompareReportEnabled = true;
                keg.CompareReportSaveFolder = "";
                keg.CompareReportTitle = "";
                var manager = new BatchMatchManager(BatchOperationEnu.Overlay, null, null);
                manager.InitBatchMatchManager(null, null, BatchMatchTypeEnu.PageLabel);

                var vm = new BatchMatchSummaryViewModel(BatchOperationEnu.Overlay, manager, null, false);

                Assert.True(vm.WillCreateReport);
                Assert.True(vm.OkCommand.CanExecute(null));
            }
            finally
            {
                keg.CompareReportEnabled = enabledBefore;
                keg.CompareReportSaveFolder = folderBefore;
                keg.CompareReportTitle = titleBefore;
            }
        }
    }
}
