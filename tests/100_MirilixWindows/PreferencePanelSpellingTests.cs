extern alias revu100;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Framework.Support.SpellCheck;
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

        /// <summary>
        /// A word added to one dictionary's list is still there after another dictionary is shown
        /// and the first is chosen again.
        /// </summary>
        [Fact]
        public void WordsAddedToADictionaryStayAfterSwitchingAwayAndBack()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "t100-spelling-" + Guid.NewGuid().ToString("N"));
            try
            {
                SpellDictionary english = NewDictionary(dir, "en-US");
                SpellDictionary german = NewDictionary(dir, "de-DE");
                var panel = new PreferencePanelSpellingViewModel();

                panel.SelectedDictionary = english;
                panel.CustomWords.Add("redlinex");
                panel.SelectedDictionary = german;
                panel.SelectedDictionary = english;

                Assert.Contains("redlinex", panel.CustomWords);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        internal static SpellDictionary NewDictionary(string pDir, string pCulture)
        {
            string path = Path.Combine(pDir, pCulture);
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, pCulture + ".aff"), "SET UTF-8\n");
            File.WriteAllText(Path.Combine(path, pCulture + ".dic"), "1\nword\n");
            return (SpellDictionary)Activator.CreateInstance(typeof(SpellDictionary), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { new CultureInfo(pCulture), path }, null);
        }
    }
}
