extern alias revu100;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using revu100::Mirilix.Windows.Dialogs.BatchHyperlink;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The batch link settings: saved into the user settings file and read back at the next start.
    public class BatchHyperlinkManagerTests
    {
        private static BatchHyperlinkManager Manager()
        {
            var manager = (BatchHyperlinkManager)FormatterServices.GetUninitializedObject(typeof(BatchHyperlinkManager));
            typeof(BatchHyperlinkManager).GetProperty("RecentBatchConfigs").SetValue(manager, new List<string>());
            manager.FilterCharacter = ' ';
            return manager;
        }

        private static XElement Save(BatchHyperlinkManager pManager)
        {
            var text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("BatchHyperlinkSettings");
                pManager.SaveUserSettings(writer);
                writer.WriteEndElement();
            }
            return XElement.Parse(text.ToString());
        }

        [Fact]
        public void ALineWidthSavedUnderACommaDecimalCultureIsReadUnderADotDecimalCulture()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var saved = Manager();
                saved.LineWidth = 1.5m;
                saved.FlattenHyperlinks = true;
                XElement settings = Save(saved);

                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                var loaded = Manager();
                loaded.LoadUserSettings(settings);

                Assert.Equal(1.5m, loaded.LineWidth);
                Assert.True(loaded.FlattenHyperlinks);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
