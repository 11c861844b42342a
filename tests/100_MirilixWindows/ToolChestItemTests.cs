extern alias revu100;
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using DradeZa;
using DradeZa.Util;
using Mirilix.Tests.Framework;
using Mirilix.Windows.View.Input;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // The classic tool chest's items (ToolChestItem, internal to its part).
    [Collection("Redline.Core")]
    public class ToolChestItemTests
    {
        /// <summary>
        /// An item a newer version wrote (version 3) is kept as read through a refresh, and saved
        /// back with its version and its XML unchanged.
        /// </summary>
        [Fact]
        public void An_item_of_a_newer_version_is_saved_back_as_it_was_read_after_a_refresh()
        {
            Assert.NotNull(RedlineContainer.Host);
            // The item pastes into a temporary document of its own, as the tool chest's view gives it.
            Document document = Redline.Core.Documents.CreateTempDocument(Guid.NewGuid().ToString("N") + ".pdf");
            var node = new XmlDocument();
            string square = PDFUtil.StringToZippedHexString("<< /Subtype /Square /Rect [10 10 20 20] >>");
            string inner = "<Type>DradeZa.Annotations.AnnotationSquare</Type><Raw>" + square + "</Raw><Mode>drawing</Mode><Stamp3D>kept</Stamp3D>";
            node.LoadXml("<Item Version=\"3\">" + inner + "</Item>");
            Type type = typeof(revu100::Mirilix.Windows.Properties.Resources).Assembly.GetType("Mirilix.Windows.Tabs.ToolChest.ToolChestItem", true);
            object item = type.GetMethod("FromXML", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { node.DocumentElement, new BBCopyItemContext(document), null });

            Assert.NotNull(item);
            Internals.Call(item, "Refresh", false);

            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
            {
                writer.WriteStartElement("Item");
                Internals.Call(item, "SaveUserSettings", writer);
                writer.WriteEndElement();
            }
            Assert.Equal("<Item Version=\"3\">" + inner + "</Item>", text.ToString());
            Internals.Call(item, "DisposeItem");
            Redline.Core.Documents.Close(document);
        }
    }
}
