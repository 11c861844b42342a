extern alias revu100;
using System.Drawing;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelSpellingTests
    {
        /// <summary>
        /// The preferences' spelling panel: it opens on the stored spell-check choices and colour
        /// and on OK stores the new ones.
        /// </summary>
        [Fact]
        public void OpensOnTheStoredChoicesAndOKStoresTheNewOnes()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            bool enableBefore = APreferences.Keg.SpellingEnableSpellCheck;
            bool uppercaseBefore = APreferences.Keg.SpellingCheckUppercase;
            int colorBefore = APreferences.Keg.SpellingSpellCheckColor;
            try
            {
                APreferences.Keg.SpellingEnableSpellCheck = true;
                APreferences.Keg.SpellingCheckUppercase = false;
                APreferences.Keg.SpellingSpellCheckColor = Color.Red.ToArgb();

                var panel = new PreferencePanelSpellingViewModel();
                Assert.True(panel.EnableSpellCheck);
                Assert.False(panel.CheckUppercase);
                Assert.Equal(Color.Red.ToArgb(), panel.SpellCheckColor.ToArgb());

                panel.EnableSpellCheck = false;
                panel.CheckUppercase = true;
                panel.SpellCheckColor = Color.Blue;
                panel.UpdateSettings();

                Assert.False(APreferences.Keg.SpellingEnableSpellCheck);
                Assert.True(APreferences.Keg.SpellingCheckUppercase);
                Assert.Equal(Color.Blue.ToArgb(), APreferences.Keg.SpellingSpellCheckColor);
            }
            finally
            {
                APreferences.Keg.SpellingEnableSpellCheck = enableBefore;
                APreferences.Keg.SpellingCheckUppercase = uppercaseBefore;
                APreferences.Keg.SpellingSpellCheckColor = colorBefore;
            }
        }
    }
}
