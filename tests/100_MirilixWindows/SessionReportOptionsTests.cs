extern alias revu100;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class SessionReportOptionsTests
    {
        /// <summary>
        /// The session report's options: saved for one session they come back for that session
        /// (the filtered-items choice through the stored FilteredItemsOnly setting), and another
        /// session gets the defaults.
        /// </summary>
        [Fact]
        public void SavedOptionsComeBackForTheirSessionOnly()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string idBefore = APreferences.Keg.StudioSessionReportSessionID;
            string titleBefore = APreferences.Keg.StudioSessionReportTitle;
            bool landscapeBefore = APreferences.Keg.StudioSessionReportLandscape;
            bool filteredOnlyBefore = APreferences.Keg.StudioSessionReportFilteredItemsOnly;
            try
            {
                var options = SessionReportOptions.FromPreferences("111-222-333");
                options.SavedSessionID = "111-222-333";
                options.Title = "Review of level 2";
                options.Landscape = !APreferences.Keg.StudioSessionReportLandscape_Default;
                options.IncludeFilteredReportItems = true;
                options.SaveToPreferences();

                Assert.False(APreferences.Keg.StudioSessionReportFilteredItemsOnly);

                var again = SessionReportOptions.FromPreferences("111-222-333");
                Assert.Equal("Review of level 2", again.Title);
                Assert.Equal(!APreferences.Keg.StudioSessionReportLandscape_Default, again.Landscape);
                Assert.True(again.IncludeFilteredReportItems);

                var other = SessionReportOptions.FromPreferences("444-555-666");
                Assert.Equal(APreferences.Keg.StudioSessionReportTitle_Default ?? string.Empty, other.Title);
                Assert.Equal(APreferences.Keg.StudioSessionReportLandscape_Default, other.Landscape);
                Assert.Equal(!APreferences.Keg.StudioSessionReportFilteredItemsOnly_Default, other.IncludeFilteredReportItems);
            }
            finally
            {
                APreferences.Keg.StudioSessionReportSessionID = idBefore;
                APreferences.Keg.StudioSessionReportTitle = titleBefore;
                APreferences.Keg.StudioSessionReportLandscape = landscapeBefore;
                APreferences.Keg.StudioSessionReportFilteredItemsOnly = filteredOnlyBefore;
            }
        }
    }
}
