using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs.Preferences.Panels;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // Job of Mirilix.Framework (136): the spelling preferences page keeps the custom words of each
    // dictionary while the user moves between dictionaries.
    public class PreferencePanelSpellingTests
    {
        [Fact]
        public void Words_added_to_a_dictionary_stay_after_switching_away_and_back()
        {
            WinUtilitiesFactory.Create(true);
            DradeZa.Dependencies.WinPDFFactoryBase.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "t136-spelling-" + Guid.NewGuid().ToString("N"));
            try
            {
                SpellDictionary english = Mirilix.Tests.Part100.PreferencePanelSpellingTests.NewDictionary(dir, "en-US");
                SpellDictionary german = Mirilix.Tests.Part100.PreferencePanelSpellingTests.NewDictionary(dir, "de-DE");
                using (var panel = new PreferencePanelSpelling())
                {
                    var combo = (ComboBox)Field(panel, "mDictionaryCombo");
                    var list = (ListView)Field(panel, "mListViewCustomWords");
                    combo.Items.Add(english);
                    combo.Items.Add(german);

                    combo.SelectedItem = english;
                    list.Items.Add("redlinex");
                    combo.SelectedItem = german;
                    combo.SelectedItem = english;

                    Assert.Contains("redlinex", list.Items.Cast<ListViewItem>().Select(i => i.Text));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private static object Field(object pTarget, string pName)
        {
            return pTarget.GetType().GetField(pName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pTarget);
        }
    }
}
