extern alias revu100;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelMarkupsTabTests
    {
        /// <summary>
        /// The preferences' markups list panel: it opens on the stored choices, turning rich text
        /// on turns word wrap on and locks it, and on OK the choices are stored.
        /// </summary>
        [Fact]
        public void RichTextTurnsWordWrapOnAndOKStoresTheChoices()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            bool richTextBefore = APreferences.Keg.MarkupTabUseRichText;
            bool wrapBefore = APreferences.Keg.MarkupTabWordWrap;
            int dimBefore = APreferences.Keg.MarkupDimPercent;
            try
            {
                APreferences.Keg.MarkupTabUseRichText = false;
                APreferences.Keg.MarkupTabWordWrap = false;
                APreferences.Keg.MarkupDimPercent = 40;

                var panel = new PreferencePanelMarkupsTabViewModel();
                Assert.False(panel.WordWrap);
                Assert.True(panel.IsWordWrapEnabled);
                Assert.Equal(40, panel.DimPercent);

                panel.UseRichText = true;
                Assert.True(panel.WordWrap);
                Assert.False(panel.IsWordWrapEnabled);

                panel.DimPercent = 60;
                panel.UpdateSettings();

                Assert.True(APreferences.Keg.MarkupTabUseRichText);
                Assert.True(APreferences.Keg.MarkupTabWordWrap);
                Assert.Equal(60, APreferences.Keg.MarkupDimPercent);
            }
            finally
            {
                APreferences.Keg.MarkupTabUseRichText = richTextBefore;
                APreferences.Keg.MarkupTabWordWrap = wrapBefore;
                APreferences.Keg.MarkupDimPercent = dimBefore;
            }
        }
    }
}
