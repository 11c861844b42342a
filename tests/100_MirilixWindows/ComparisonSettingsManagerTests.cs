extern alias revu100;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core.Interfaces;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The compare documents' presets: the three built-in ones and the user's, kept in the
    // preferences and restored at start.
    public class ComparisonSettingsManagerTests
    {
        public ComparisonSettingsManagerTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
        }

        // The program makes the manager before its preferences load, registering it with them; the
        // test makes it without that registration, with the fields its constructor sets.
        private static IComparisonSettingsManager NewManager()
        {
            var type = typeof(revu100::Mirilix.Windows.Revu).Assembly.GetType("Mirilix.Windows.Dialogs.CompareDocuments.ComparisonSettingsManager", true);
            object manager = FormatterServices.GetUninitializedObject(type);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(WeakPropertyChangedNotifier).GetField("_eventManager", flags).SetValue(manager, new WeakEventManager());
            FieldInfo presets = type.GetField("_savedConfigsDict", flags);
            presets.SetValue(manager, System.Activator.CreateInstance(presets.FieldType));
            type.GetField("<HardCodedConfigNames>k__BackingField", flags).SetValue(manager, new List<string>
            {
                CoreLoc.Translated.StrCompareConfigPrintedSame, CoreLoc.Translated.StrCompareConfigPrintedDifferent, CoreLoc.Translated.StrCompareConfigScanned
            });
            return (IComparisonSettingsManager)manager;
        }

        private static string Saved(IComparisonSettingsManager pManager)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
            {
                pManager.SaveUserSettings(writer);
            }
            return text.ToString();
        }

        /// <summary>
        /// A stored preset name that is no longer among the presets falls back to the stored
        /// index; an index naming the last preset restores that preset.
        /// </summary>
        [Fact]
        public void StoredIndexOfTheLastPresetRestoresThatPreset()
        {
            var keg = APreferences.Keg;
            string nameBefore = keg.CompareConfigName;
            int indexBefore = keg.ComparePresetIndex;
            bool modifiedBefore = keg.CompareSettingsModified;
            try
            {
                keg.CompareConfigName = "Renamed preset";
                keg.ComparePresetIndex = 2;
                keg.CompareSettingsModified = false;
                IComparisonSettingsManager manager = NewManager();

                manager.Initialize();

                Assert.Equal(CoreLoc.Translated.StrCompareConfigScanned, manager.Active.Name);
            }
            finally
            {
                keg.CompareConfigName = nameBefore;
                keg.ComparePresetIndex = indexBefore;
                keg.CompareSettingsModified = modifiedBefore;
            }
        }

        /// <summary>
        /// A preset deleted after the preset list was shown stays deleted when the settings are
        /// saved.
        /// </summary>
        [Fact]
        public void DeletedPresetIsNotSavedAgain()
        {
            var keg = APreferences.Keg;
            string nameBefore = keg.CompareConfigName;
            try
            {
                IComparisonSettingsManager manager = NewManager();
                manager.LoadUserSettings(XElement.Parse("<ComparisonSettings><ComparisonSettingsItem><Name>Mine</Name></ComparisonSettingsItem></ComparisonSettings>"));
                manager.Initialize();
                Assert.Contains(manager.Presets, p => p.Name == "Mine");

                var type = manager.GetType();
                type.GetProperty("PresetSelected").SetValue(manager, manager.Presets.First(p => p.Name == "Mine"));
                Assert.True((bool)Internals.Call(manager, "DeletePreset"));

                Assert.DoesNotContain("<Name>Mine</Name>", Saved(manager));
            }
            finally
            {
                keg.CompareConfigName = nameBefore;
            }
        }
    }
}
