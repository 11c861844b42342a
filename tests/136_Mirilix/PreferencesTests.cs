using System.Text;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Framework;
using Mirilix.Framework.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // Job of Mirilix.Framework (136): the program's Windows preferences (WinPreferences) keep the tab truncation
    // and page-set settings in the user-settings store, which is saved to and read back from the settings XML.
    public class PreferencesTests
    {
        [Fact]
        public void Tab_truncation_and_page_set_settings_are_saved_and_read_back_from_the_settings_xml()
        {
            // The program's start sets the utilities and PDF factories before any preference is made.
            WinUtilitiesFactory.Create(true);
            DradeZa.Dependencies.WinPDFFactoryBase.Create(true);
            var prefs = new WinPreferences();
            int changed = 0;
            prefs.OnTabTruncationChanged += () => changed++;

            prefs.TabTruncation = TabTruncationEnum.End;
            prefs.PageSetShowDocumentLabel = false;
            Assert.Equal(1, changed);

            var xml = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(xml))
            {
                w.WriteStartElement("Settings");
                prefs.SaveUserSettings(w);
                w.WriteEndElement();
            }
            XElement saved = XElement.Parse(xml.ToString());
            // Stored under section "General" as the enum's number, the page-set flag under "PageSet".
            Assert.Equal("1", saved.Element("General").Element("TabTruncation").Value);
            Assert.Equal("False", saved.Element("PageSet").Element("ShowDocumentLabel").Value);

            prefs.TabTruncation = TabTruncationEnum.Start;
            prefs.PageSetShowDocumentLabel = true;
            Assert.Equal(TabTruncationEnum.Start, prefs.TabTruncation);

            // Importing the saved settings (merged) reloads the cache, so the cached tab truncation is read again.
            prefs.LoadUserSettings(saved, true, true);
            Assert.Equal(TabTruncationEnum.End, prefs.TabTruncation);
            Assert.False(prefs.PageSetShowDocumentLabel);
            Assert.True(prefs.PageSetShowPageLabel);
        }
    }
}
