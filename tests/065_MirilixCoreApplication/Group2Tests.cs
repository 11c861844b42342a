using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    public class Group2Tests
    {
        /// <summary>
        /// The session report's options saved for one session do not carry over to another: that one
        /// gets the default page size.
        /// </summary>
        [Fact]
        public void Another_session_gets_the_default_report_page_size()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            string idBefore = keg.StudioSessionReportSessionID;
            int pageSizeBefore = keg.StudioSessionReportPageSize;
            try
            {
                keg.StudioSessionReportSessionID = "111-222-333";
                keg.StudioSessionReportPageSize = keg.StudioSessionReportPageSize_Default + 3;

                Assert.Equal(keg.StudioSessionReportPageSize_Default + 3, (int)SessionReportOptions.FromPreferences("111-222-333").PageSize);
                Assert.Equal(keg.StudioSessionReportPageSize_Default, (int)SessionReportOptions.FromPreferences("444-555-666").PageSize);
            }
            finally
            {
                keg.StudioSessionReportSessionID = idBefore;
                keg.StudioSessionReportPageSize = pageSizeBefore;
            }
        }
    }
}
