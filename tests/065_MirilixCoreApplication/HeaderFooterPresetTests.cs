using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The header and footer presets kept in the user's settings (065's HeaderFooterManagerBase over
    // HeaderFooterItem): read from the settings, chosen by name, and written back.
    public class HeaderFooterPresetTests
    {
        [Fact]
        public void A_saved_preset_is_read_chosen_by_name_and_written_back()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var manager = new HeaderFooterManagerBase(() => null);
            manager.LoadUserSettings(XElement.Parse(
                "<HeaderFooter><HeaderFooterItem><Font PostscriptName=\"Helvetica\" /><MarginTop>36</MarginTop><HeaderLeft>Page &lt;&lt;1&gt;&gt;</HeaderLeft>" +
                "<HeaderFooterName>Stamp</HeaderFooterName></HeaderFooterItem></HeaderFooter>"));

            Assert.Equal(new[] { "", "Stamp" }, manager.HeaderFooterItemNames);
            manager.SetItem(1, "Stamp");
            Assert.Equal("Stamp", manager.CurrentItem.Name);
            Assert.Equal(36f, manager.CurrentItem.GetMarginsTop(false));

            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
            {
                manager.SaveUserSettings(writer);
            }
            XElement saved = XElement.Parse("<HeaderFooter>" + text + "</HeaderFooter>").Elements("HeaderFooterItem").Single();
            Assert.Equal("Page <<1>>", saved.Element("HeaderLeft").Value);
            Assert.Equal("Stamp", saved.Element("HeaderFooterName").Value);
            Assert.Null(saved.Element("FooterLeft"));
        }

        [Fact]
        public void EditingATemplateOfAChosenPresetLeavesTheSavedPresetUnchanged()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var manager = new HeaderFooterManagerBase(() => null);
            manager.LoadUserSettings(XElement.Parse(
                "<HeaderFooter><HeaderFooterItem><Font PostscriptName=\"Helvetica\" /><HeaderLeft>Page &lt;&lt;1&gt;&gt;</HeaderLeft>" +
                "<HeaderFooterName>Stamp</HeaderFooterName></HeaderFooterItem></HeaderFooter>"));

            manager.SetItem(1, "Stamp");
            manager.CurrentItem.SetPageHeadersTemplete(0, "Draft");
            manager.SetItem(1, "Stamp");

            Assert.Equal("Page <<1>>", manager.CurrentItem.PageHeaders[0].Template);
        }
    }
}
